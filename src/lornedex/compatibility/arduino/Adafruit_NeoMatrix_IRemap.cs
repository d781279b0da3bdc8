/*
 * A COM-visible mapping from an x, y position to a single int.
 */
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
  [ComVisible(true)]
  public interface Adafruit_NeoMatrix_IRemap
  {
    int map(int x, int y);
  }
}
