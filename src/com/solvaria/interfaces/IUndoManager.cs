/*
 * Appends an undo record made from an action, a source and state data, and takes an undo snapshot.
 */
using com.solvaria.parameters;

namespace com.solvaria.interfaces
{
  public interface IUndoManager
  {
    void AppendUndo(UndoableAction action, IUndoActionListener source, object stateData);

    void UndoSnapshot();
  }
}
