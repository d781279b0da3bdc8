/*
 * A COM-visible contract for an instruction that exposes its own InstructionList.
 */
using System.Runtime.InteropServices;

namespace g
{
  [ComVisible(true)]
  public interface CompoundInstruction
  {
    InstructionList InstructionList { get; }
  }
}
