/*
 * A COM-visible check that accepts or rejects a matched array of InstructionHandle values.
 */
using System.Runtime.InteropServices;

namespace g
{
  [ComVisible(true)]
  public interface CodeConstraint
  {
    bool checkCode(InstructionHandle[] match);
  }
}
