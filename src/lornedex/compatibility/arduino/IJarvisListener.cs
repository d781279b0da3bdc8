/*
 * A COM-visible listener that is told the pin of each digital or analog read or write, plus named
 * API accesses with their pin.
 */
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
  [ComVisible(true)]
  public interface IJarvisListener
  {
    void digitalWrite(int pin);

    void digitalRead(int pin);

    void analogRead(int pin);

    void analogWrite(int pin);

    void apiAccess(string api, int pin);
  }
}
