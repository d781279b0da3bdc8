/*
 * Reuses CMOS4030's pins and logic unchanged, relabelling the part as 4070.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4070 : CMOS4030
    {
        public CMOS4070(IVBBApp solutionInfo)
            : base(solutionInfo)
        {
            ClassName = "4070";
        }
    }
}
