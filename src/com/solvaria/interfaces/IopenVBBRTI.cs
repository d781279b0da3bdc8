/*
 * The runtime that components run in: current time, component registration, voltage node creation,
 * voltage listener notice, suspend and resume, and rip-up.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBRTI
  {
    double CurrentTime { get; }

    void notifyVoltageListener(IopenBELNONORInterface listener);

    void add(IopenBELNONORInterface openBELNONORComponent);

    IOpenBELNONORVoltage createVoltageNode();

    void suspendRTI();

    void resumeRTI();

    void ripUp();
  }
}
