/*
 * Data-free SystemException subclass from which the other runtime exceptions derive.
 */
using System;

namespace com.solvaria.exceptions
{
    public class OpenBELNONORRuntimeException : SystemException
    {
        public OpenBELNONORRuntimeException() : base() { }

    }
}
