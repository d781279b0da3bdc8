/*
 * A COM-visible contract that tests whether a handle is a target and swaps an old target handle
 * for a new one.
 */
using System.Runtime.InteropServices;

namespace g
{
  [ComVisible(true)]
  public interface InstructionTargeter
  {
    bool containsTarget(InstructionHandle ih);

    void updateTarget(InstructionHandle old_ih, InstructionHandle new_ih);
  }
}
