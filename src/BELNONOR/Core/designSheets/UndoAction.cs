/*
 * Holds one undoable step: the action to reverse, the listener it came from and an untyped
 * parameter, all set by the constructor and left writable through public properties.
 */
using Microsoft.VisualBasic;
using com.solvaria.parameters;
using com.solvaria.interfaces;

namespace BELNONOR.Core.designSheets
{
    public class UndoAction : com.solvaria.interfaces.IUndoAction
    {        
        public com.solvaria.parameters.UndoableAction ActionToUndo { get; set; }
        public com.solvaria.interfaces.IUndoActionListener ActionSource { get; set; }
        public object ActionParam { get; set; }

        public UndoAction(UndoableAction action, IUndoActionListener src, object param)
        {
            ActionToUndo = action;
            ActionSource = src;
            ActionParam = param;
        }
    }
}
