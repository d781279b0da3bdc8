/*
 * The Undo callback, which receives the manager and the recorded action.
 */
namespace com.solvaria.interfaces
{
  public interface IUndoActionListener
  {
    void Undo(IUndoManager manager, IUndoAction action);
  }
}
