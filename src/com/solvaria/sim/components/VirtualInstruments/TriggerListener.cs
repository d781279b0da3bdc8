/*
 * A COM-visible interface with SweepProbes, which takes a time t, and a parameterless Display.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.VirtualInstruments
{
  [ComVisible(true)]
  public interface TriggerListener
  {
    void SweepProbes(double t);

    void Display();
  }
}
