/*
 * A COM-visible hook that is handed a KeyboardEmulatedImpl and exposes the key event type as a
 * string along with the KeyEvent itself.
 */
using com.lornedex.apt;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.uVM.aptImpls
{
  [ComVisible(true)]
  public interface KeyboardBackDoor
  {
    KeyboardEmulatedImpl Keyboard { set; }

    string KeyEventType { get; }

    KeyEvent KeyEvent { get; }
  }
}
