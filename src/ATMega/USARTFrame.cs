using System;
using garvalin;

namespace ATMega
{
    /// <summary>
    /// Definition of a singe USARTFrame.
    /// </summary>
    public class USARTFrame
    {
        /// <summary>
        /// Amount of data bits transfered in this frame.
        /// </summary>
        public int numbits { get; set; }
        /// <summary>
        /// Actual data transfered.
        /// </summary>
        public UInt16 data { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public USARTFrame()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">The data to be attached to this frame.</param>
        /// <param name="numbits">The depth of data in bits.</param>
        public USARTFrame(UInt16 data, int numbits)
        {
            // No check is made that data fits within numbits bits.
            this.data = data;
            this.numbits = numbits;
        }
    }
}
