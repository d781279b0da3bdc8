/*
 * A COM-visible scheduler that takes events as untyped objects.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM
{
  [ComVisible(true)]
  public interface IScheduler
  {
    void registerEvent(object event_Renamed);
  }
}
