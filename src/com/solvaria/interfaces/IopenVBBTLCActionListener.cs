/*
 * A request that carries a voltage net and an action string.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBTLCActionListener
  {
    void RequestTLCAction(IOpenBELNONORVoltage net, string action);
  }
}
