/*
 * Register reads, writes and address calculation, plus setting the program counter, all on long
 * values.
 */
namespace belnonor.componentImpl.PICMICROS
{
  public interface ICPUCore
  {
    void writeRAM(long f, long writeVal);

    long readRAM(long f);

    long calcRegister(long registerLB);

    void setPC(long currentPC);
  }
}
