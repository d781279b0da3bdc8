using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
  /// <summary>
  /// The Adafruit library classes a sketch may name; the Java editor registers them for completion.
  /// </summary>
  [ComVisible(true)]
  public class Adafruit_GFX_Button
  {
  }

  [ComVisible(true)]
  public class Adafruit_NeoMatrix
  {
  }

  [ComVisible(true)]
  public class Adafruit_NeoPixel
  {
  }
}
