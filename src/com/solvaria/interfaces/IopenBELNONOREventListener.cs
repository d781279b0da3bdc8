/*
 * A single callback that receives an event string and any number of arguments.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONOREventListener
  {
    void registerEvent(string event_Renamed, params object[] args);
  }
}
