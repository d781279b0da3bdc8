/*
 * A COM-visible contract with a quit call and a Tick.
 */
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
  [ComVisible(true)]
  public interface IQuit
  {
    void quit();

    void Tick();
  }
}
