/*
 * Declares an internal class that holds no state and whose constructor does no work.
 */
namespace BELNONOR
{
    using System.CodeDom.Compiler;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic;
    using BELNONOR.My;
    using static BELNONOR.BELNONORCore;

    class PicMicroTestBench
    {
        public PicMicroTestBench()
        {


        }
    }
}
