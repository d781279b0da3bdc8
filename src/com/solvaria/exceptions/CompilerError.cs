/*
 * Exception that records where a compile error sits in the source text, as a start position and a
 * length. It also holds an optional description, which ToString returns.
 */
using System;

namespace com.solvaria.exceptions
{
    public class CompilerError : Exception
    {
        private int len;
        private int pos;
        private string description;

        public CompilerError(string description, int pos, int len)
        {
            this.description = description;
            this.len = len;
            this.pos = pos;
        }

        /// <summary>
        /// Leaves description null, so subclasses that use this constructor override ToString.
        /// </summary>
        public CompilerError(int pos, int len)
        {
            this.len = len;
            this.pos = pos;
        }

        public int Position
        {
            get
            {
                return pos;
            }
        }

        public int Length
        {
            get
            {
                return len;
            }
        }

        public override string ToString()
        {
            return description;
        }
    }
}
