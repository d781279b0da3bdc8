/*
 * One interrupt source as three readable and writable flags: enable, flag and priority.
 */
namespace belnonor.componentImpl.PICMICROS
{
  public interface IInterruptBit
  {
    bool Enable { get; set; }

    bool InterruptFlag { get; set; }

    bool HighPriority { get; set; }
  }
}
