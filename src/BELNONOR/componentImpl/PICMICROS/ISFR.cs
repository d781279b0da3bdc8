/*
 * Reads and writes by address, plus getRegisterAddresses, which returns the addresses as an int
 * array.
 */
namespace belnonor.componentImpl.PICMICROS
{
  public interface ISFR
  {
    int read(int address);

    void write(int address, int value);

    int[] getRegisterAddresses();
  }
}
