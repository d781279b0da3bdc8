/*
 * A COM-visible iterator that pairs hasNext with next, which returns object; no remove is
 * declared.
 */
using System.Runtime.InteropServices;

namespace java.util
{
  [ComVisible(true)]
  public interface Iterator
  {
    bool hasNext();

    object next();
  }
}
