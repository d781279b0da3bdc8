/*
 * Another data-free OpenBELNONORRuntimeException, distinguished only by its type.
 */
namespace com.solvaria.exceptions
{
    public class OpenBELNONORNoDrawException : OpenBELNONORRuntimeException
    {
        public OpenBELNONORNoDrawException() : base() 
        {
        }
    }
}
