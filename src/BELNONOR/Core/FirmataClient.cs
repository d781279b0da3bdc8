/*
 * Derives from FirmataHost and passes the given app object, with the flag fixed to false, to the
 * base constructor.
 */
namespace BELNONOR.Core
{
    public class FirmataClient : FirmataHost
    {

        public FirmataClient(com.solvaria.interfaces.IVBBApp BELNONORApp)
            : base(BELNONORApp, false)
        {
        }
    }
}
