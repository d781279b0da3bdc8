/*
 * Registers a listener that receives events through registerEvent.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONOREventGenerator
  {
    void registerListener(IopenBELNONOREventListener listener);
  }
}
