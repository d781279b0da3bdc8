/*
 * Debugger control: reset, memory reads and writes by address and count, status registers as
 * bytes, breakpoints and PC as uint values, and single stepping with a stop.
 */
namespace garvalin
{
  public interface IDebugger
  {
    void Reset();

    byte[] ReadMemory(int address, int count);

    void WriteMemory(int address, int count, byte[] buf);

    void SetPC(uint address);

    byte[] GetCPUStatusRegisters();

    void ClearAllBreakPoints();

    void AddBreakPoint(uint PC);

    void RemoveBreakPoint(uint PC);

    bool HasBreakPoint(uint PC);

    void SingleStep();

    void StopSingleStep();

    uint GetPC();
  }
}
