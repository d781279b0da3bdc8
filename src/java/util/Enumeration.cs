/*
 * A COM-visible enumeration that pairs hasMoreElements with nextElement, which returns an untyped
 * object.
 */
using System.Runtime.InteropServices;

namespace java.util
{
  [ComVisible(true)]
  public interface Enumeration
  {
    bool hasMoreElements();

    object nextElement();
  }
}
