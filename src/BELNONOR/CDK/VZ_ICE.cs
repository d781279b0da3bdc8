/*
 * Defines an ICEShield subclass whose constructor supplies the fixed label "VZ-ICE" to its base.
 */
namespace BELNONOR.CDK
{
    public class VZ_ICE : BELNONOR.Core.CDK.ICEShield
    {
        public VZ_ICE(com.solvaria.interfaces.IVBBApp BELNONORApp) : base(BELNONORApp, "VZ-ICE") { }
    }
}
