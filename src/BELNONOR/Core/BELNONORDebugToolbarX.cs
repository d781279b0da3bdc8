/*
 * Routes debugger toolbar commands to a target. Step commands go to the attached source project
 * sheet when ptySourceProject is set, and StepInto falls back to the IDebugee only when no sheet
 * is attached. Trace steps use only the IDebugee, and each command does nothing when its target is
 * null.
 */
using com.solvaria.interfaces;
using com.solvaria.parameters;

namespace BELNONOR.Core
{
    public abstract class BELNONORDebugToolbarX
    {

        public void ClearBreakpoints()
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.ClearAllBreakpoints();
            }
        }

        /// <summary>
        /// Empty, so stepping a line has no effect.
        /// </summary>
        public void StepLine()
        {

        }

        public IDebugee Debugee
        {
            get
            {
                return ptydebugee;
            }
            set
            {
                ptydebugee = value;
            }
        }

        public void StepOver()
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.doStepOver();

            }
        }

        public void StepOut()
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.doStepOut();
            }
        }

        /// <summary>
        /// The sheet takes priority. Debugee.step runs only when ptySourceProject is null.
        /// </summary>
        public void StepInto()
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.doStep();
            }
            else
            {
                if (Debugee != null)
                    Debugee.step();
            }
        }

        public void TraceBack()
        {
            if (Debugee != null)
                Debugee.traceStepBack();
        }

        public void TraceForward()
        {
            if (Debugee != null)
                Debugee.traceStepForward();
        }

        public abstract void notifyConnectionExited();

        protected BELNONORDebugToolbarX()
        {
        }

        protected IDebugee ptydebugee;
        /// <summary>
        /// Public, so callers attach or detach a sheet directly. Setting it to null routes StepInto
        /// to the debugee instead.
        /// </summary>
        public SourceProjectSheetX ptySourceProject;

    }
}
