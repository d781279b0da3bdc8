/*
 * Internal, so only its own assembly sees it: a simulated CPU contract covering program counter,
 * stack, step count, RAM views, reset, and time advance through sweep, timestep and clock.
 */
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
  internal interface ICPU
  {
    int currentPC();

    string getName();

    int getStackDepth();

    int[] getStack();

    int getSteps();

    int readRAMView(int address);

    void reset();

    void resetStack();

    void setSteps(int steps);

    void sweep(double totalElapsedTime);

    /// <summary>
    /// Passes parent, ten port arrays and MR by ref, so an implementation may reassign the caller's
    /// variables.
    /// </summary>
    void wiredPins(
      ref IopenBELNONORInterface parent,
      ref System.Array portA,
      ref System.Array portB,
      ref System.Array portC,
      ref System.Array PORTD,
      ref System.Array PORTE,
      ref System.Array PORTF,
      ref System.Array PORTG,
      ref System.Array PORTH,
      ref System.Array PortI,
      ref System.Array PortJ,
      ref IOpenBELNONORVoltage MR);

    /// <summary>
    /// The step value is passed by ref, so the callee may change it.
    /// </summary>
    void timestep(ref double tstep);

    int calcBankedRegister(int address);

    void clock(IopenBELNONORStepInfo stepinfo);
  }
}
