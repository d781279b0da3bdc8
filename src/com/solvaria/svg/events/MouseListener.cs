/*
 * A COM-visible listener that extends EventListener with click, enter, exit, press and release
 * callbacks, each given a MouseEvent.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.svg.events
{
  [ComVisible(true)]
  public interface MouseListener : EventListener
  {
    void mouseClicked(MouseEvent e);

    void mouseEntered(MouseEvent e);

    void mouseExited(MouseEvent e);

    void mousePressed(MouseEvent e);

    void mouseReleased(MouseEvent e);
  }
}
