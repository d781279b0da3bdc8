/*
 * An IElectronicComponent that can also hand out an IDebugger.
 */
namespace garvalin
{
  public interface IDebuggable : IElectronicComponent
  {
    IDebugger GetDebugger();
  }
}
