/*
 * A COM-visible listener that extends EventListener with drag and move callbacks, each taking a
 * MouseEvent.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.svg.events
{
  [ComVisible(true)]
  public interface MouseMotionListener : EventListener
  {
    void mouseDragged(MouseEvent e);

    void mouseMoved(MouseEvent e);
  }
}
