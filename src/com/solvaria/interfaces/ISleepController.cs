/*
 * A single Sleep call that takes a duration in milliseconds.
 */
namespace com.solvaria.interfaces
{
  public interface ISleepController
  {
    void Sleep(int ms);
  }
}
