/*
 * The kinds of edit an undo record can hold, numbered from 0 in declared order; Max comes last at
 * 16, which equals the number of members before it.
 */
namespace com.solvaria.parameters
{
  public enum UndoableAction
  {
    ComponentMoveXY,
    ComponentRotate,
    ComponentScale,
    ComponentDelete,
    ComponentPlace,
    ComponentZOrder,
    SetProperty,
    LinkMove,
    LinkColor,
    LinkPlace,
    LinkDelete,
    JunctionPlace,
    JunctionDelete,
    PinMove,
    PinsDelete,
    PinsAppend,
    /// <summary>
    /// New kinds must go before Max for its value to keep matching that count.
    /// </summary>
    Max,
  }
}
