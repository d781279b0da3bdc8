/*
 * RAM reads and writes, both using int addresses and int values.
 */
namespace belnonor.componentImpl.PICMICROS
{
  public interface IRAM
  {
    int readRAM(int address);

    void writeRAM(int address, int value);
  }
}
