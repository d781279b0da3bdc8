/*
 * Reuses all CMOS4019 behaviour and changes only ClassName to "4519".
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4519 : CMOS4019
    {
        public CMOS4519(IVBBApp solutionInfo) : base(solutionInfo)
        {
            ClassName = "4519";
        }
    }
}
