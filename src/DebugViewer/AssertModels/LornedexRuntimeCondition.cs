using com.solvaria.interfaces;

namespace DebugViewer.AssertModels
{
    /// <summary>
    /// Base of the per-bytecode runtime checks (ALOAD, ILOAD): preCondition runs before the
    /// instruction and records the state, postCondition runs after it and checks the operand
    /// stack. A failed check halts the debugee.
    /// </summary>
    public abstract class LornedexRuntimeCondition
    {
        protected LornedexRuntimeModel lornedex;
        protected LornedexConstants constants;
        protected int byteCode;
        protected int myparam;
        protected int myparam2;

        protected int preSizeOfStack;
        protected bool preIsSet;

        public LornedexRuntimeCondition(LornedexRuntimeModel lornedex, LornedexConstants constants,
            int byteCode, int param1, int param2)
        {
            this.lornedex = lornedex;
            this.constants = constants;
            this.byteCode = byteCode;
            myparam = param1;
            myparam2 = param2;
        }

        public abstract void preCondition(IDebugee debugee);

        public abstract void postCondition(IDebugee debugee);

        /// <summary>
        /// Base address of the current page's operand stack (its saved pointer word).
        /// </summary>
        protected int getOperandStackBase(IDebugee debugee)
        {
            return lornedex.CurrentFramePage == 0 ? constants.operandStackPointerBAK0 : constants.operandStackPointerBAK1;
        }

        /// <summary>
        /// Entries on the current page's operand stack: the live pointer (low byte first) less the
        /// base, as LornedexRuntimeModel.createStack counts them.
        /// </summary>
        protected int getOperandStackSize(IDebugee debugee)
        {
            int pointerAddress = lornedex.CurrentFramePage == 0 ? constants.operandStackPointerBank0 : constants.operandStackPointerBank1;
            int pointer = debugee.getRAM(pointerAddress) + (debugee.getRAM(pointerAddress + 1) << 8);
            return pointer - getOperandStackBase(debugee);
        }

        protected bool postStackIncreaseByExactly(IDebugee debugee, int n)
        {
            return getOperandStackSize(debugee) - preSizeOfStack == n;
        }

        /// <summary>
        /// True when the stack entry m down from the top holds the value of local variable n of
        /// the current frame.
        /// </summary>
        protected bool postStackMEqualsLocalVariableN(IDebugee debugee, int n, int m)
        {
            int[] frame = lornedex.peekFrameBytes();
            if (frame == null || n >= frame.Length)
                return false;
            int top = getOperandStackBase(debugee) + getOperandStackSize(debugee);
            return debugee.getRAM(top - m) == frame[n];
        }

        protected void AssertPre(bool condition, IDebugee debugee)
        {
            preIsSet = condition;
            if (!condition)
                debugee.halt();
        }

        protected void AssertPost(bool condition, IDebugee debugee)
        {
            preIsSet = false;
            if (!condition)
                debugee.halt();
        }
    }
}
