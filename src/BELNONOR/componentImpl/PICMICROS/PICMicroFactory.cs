using System;

using com.solvaria.interfaces;

namespace  belnonor.componentImpl.PICMICROS
{

    public class PICMicroFactory 
    {
        /// <summary>
        /// micro must be a type name that Type.GetType can resolve, and the type needs a public
        /// constructor taking (p, svg, solutioninfo) that implements IopenBELNONORInterface.
        /// </summary>
        public static IopenBELNONORInterface createMicro(String micro, IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutioninfo)
        {
            Type type = Type.GetType(micro);
            return (IopenBELNONORInterface)Activator.CreateInstance(type, p, svg, solutioninfo);
        }

    }



}
