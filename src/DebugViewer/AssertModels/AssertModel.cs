/*
 * Runtime checks for two bytecode instructions. Each class runs a pre-check on the IDebugee before
 * the instruction and a post-check after it, using the base class's assertion helpers. The
 * pre-check stores the operand-stack size in the inherited preSizeOfStack field. ALOAD requires
 * the stack to have grown by exactly one entry. ILOAD combines preIsSet with a comparison of the
 * stack against a local variable selected by myparam.
 */
using com.solvaria.interfaces;

namespace DebugViewer.AssertModels
{
    public class AssertModel
    {
    }

    public class ALOAD : LornedexRuntimeCondition
    {
        public ALOAD(LornedexRuntimeModel lornedex, LornedexConstants constants, 
            int byteCode, int param1, int param2):
            base(lornedex, constants, byteCode, param1, param2)
        {
        }

        public override void preCondition(IDebugee debugee)
        {
            preSizeOfStack = getOperandStackSize(debugee);
            // The pre-check passes unconditionally; apart from AssertPre, its only effect is the
            // stack size recorded above.
            AssertPre(true,debugee);
        }

        public override void postCondition(IDebugee debugee)
        {
            AssertPost(postStackIncreaseByExactly(debugee, 1), debugee);
        }
    }

    public class ILOAD : LornedexRuntimeCondition
    {
        public ILOAD(LornedexRuntimeModel lornedex, LornedexConstants constants,
            int byteCode, int param1, int param2) :
            base(lornedex, constants, byteCode, param1, param2)
        {
        }

        public override void preCondition(IDebugee debugee)
        {
            preSizeOfStack = getOperandStackSize(debugee);
            AssertPre(true, debugee);
        }

        public override void postCondition(IDebugee debugee)
        {
            // The `&` evaluates both sides, so the stack comparison runs even when preIsSet is
            // false; the assertion passes only when both are true.
            AssertPost(preIsSet & postStackMEqualsLocalVariableN(debugee, myparam, 0), debugee);
        }
    }
    public class CallFrame
    {
    }
}
