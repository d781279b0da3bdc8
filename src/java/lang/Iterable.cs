/*
 * A COM-visible interface whose iterator returns a java.util.Iterator rather than an IEnumerator.
 */
using System.Runtime.InteropServices;

namespace java.lang
{
  [ComVisible(true)]
  public interface Iterable
  {
    java.util.Iterator iterator();
  }
}
