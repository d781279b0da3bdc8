/*
 * One undo record: which UndoableAction it is, the listener that undoes it, and an untyped
 * parameter.
 */
using com.solvaria.parameters;

namespace com.solvaria.interfaces
{
  public interface IUndoAction
  {
    UndoableAction ActionToUndo { get; set; }

    IUndoActionListener ActionSource { get; set; }

    object ActionParam { get; set; }
  }
}
