/*
 * Two levels, with LOW as 0 and HIGH as 1 from declared order.
 */
namespace garvalin
{
  public enum PowerLevel
  {
    LOW,
    HIGH,
  }
}
