/*
 * A COM-visible event sink with plain and unique raising, each taking an untyped event object.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM
{
  [ComVisible(true)]
  public interface EventListener
  {
    void raiseEvent(object event_Renamed);

    void raiseUniqueEvent(object event_Renamed);
  }
}
