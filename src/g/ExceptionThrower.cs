/*
 * Inherits b.ExceptionConstants and lists exceptions as System.Type values.
 */
using System;
using System.Runtime.InteropServices;

namespace g
{
  [ComVisible(true)]
  public interface ExceptionThrower : b.ExceptionConstants
  {
    System.Type[] Exceptions { get; }
  }
}
