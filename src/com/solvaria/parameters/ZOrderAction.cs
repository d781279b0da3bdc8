/*
 * Four z-order moves, numbered 0 to 3 in declared order.
 */
namespace com.solvaria.parameters
{
  public enum ZOrderAction
  {
    BringToFront,
    SendToBack,
    BringForward,
    SendBackward,
  }
}
