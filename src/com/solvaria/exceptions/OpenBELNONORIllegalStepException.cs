/*
 * Runtime exception with no data of its own; only its type distinguishes it.
 */
namespace com.solvaria.exceptions
{
    public class OpenBELNONORIllegalStepException : OpenBELNONORRuntimeException
    {
        public OpenBELNONORIllegalStepException() 
            : base()
        {
            
        }
    }
}
