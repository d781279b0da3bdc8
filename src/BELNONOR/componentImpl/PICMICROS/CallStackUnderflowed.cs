/*
 * An exception type with no message or data beyond what System.Exception gives.
 */
using System;
namespace belnonor.componentImpl.PICMICROS
{
    
    
    public class CallStackUnderflowed : System.Exception
    {
        
        public CallStackUnderflowed()
        {
        }
    }
}
