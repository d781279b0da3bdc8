/*
 * Extends PushInstruction with a Value typed as ValueType, so any struct value comes back boxed.
 */
using System;
using System.Runtime.InteropServices;

namespace g
{
  [ComVisible(true)]
  public interface ConstantPushInstruction : PushInstruction
  {
    ValueType Value { get; }
  }
}
