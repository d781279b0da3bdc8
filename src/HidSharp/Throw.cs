/*
 * Gives argument checks a fluent form: Throw.If always returns null, and the extension methods
 * accept that null receiver, so Throw.If.Null(x, "x") simply runs the check, throwing the matching
 * argument exception or returning null.
 */
using System;
using System.Collections.Generic;

namespace HidSharp
{
    sealed class Throw
    {
        Throw()
        {
        }

        public static Throw If
        {
            get { return null; }
        }
    }

    static class ThrowExtensions
    {
        public static Throw Null<T>(this Throw self, T value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
            return null;
        }

        public static Throw OutOfRange<T>(this Throw self, IList<T> buffer, int offset, int count)
        {
            Throw.If.Null(buffer, "buffer");
            if (offset < 0 || offset > buffer.Count)
                throw new ArgumentOutOfRangeException("offset");
            // Comparing count with buffer.Count - offset keeps offset + count in range without an
            // overflowing addition; e.g. Count 10 and offset 8 allow count 0 to 2.
            if (count < 0 || count > buffer.Count - offset)
                throw new ArgumentOutOfRangeException("count");
            return null;
        }
    }
}
