/*
 * A COM-visible peripheral contract with a Step that returns a double, sweepPins, and a
 * requiresStep query.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM
{
  [ComVisible(true)]
  public interface IPeripheral
  {
    double Step(double elapsedTime);

    void sweepPins(double elapsedTime);

    bool requiresStep();
  }
}
