/*
 * Named ICE shield that passes its app and "VZ-ICE" to ICEShield.
 */
using com.solvaria.interfaces;

namespace BELNONOR.Core.CDK
{
    public class VZ_ICE : ICEShield
    {
        public VZ_ICE(IVBBApp BELNONORApp)
            :
            base(BELNONORApp, "VZ-ICE")
        { }
    }

}
