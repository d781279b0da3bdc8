/*
 * A write-only GlobalInterrupt switch; nothing here can read it back.
 */
namespace belnonor.componentImpl.PICMICROS
{
  public interface IInterrupt
  {
    bool GlobalInterrupt { set; }
  }
}
