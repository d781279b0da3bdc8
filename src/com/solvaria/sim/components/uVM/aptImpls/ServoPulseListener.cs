/*
 * A COM-visible callback that reports a pulse width as a double and its int channel.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM.aptImpls
{
  [ComVisible(true)]
  public interface ServoPulseListener
  {
    void servoPulseChanged(double pulseWidth, int channel);
  }
}
