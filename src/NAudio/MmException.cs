using System;

namespace NAudio
{
    /// <summary>
    /// Exception raised when a multimedia call returns an error result
    /// </summary>
    public class MmException : Exception
    {
        private MmResult result;
        private string function;

        /// <summary>
        /// Creates a new exception for the given result and calling function
        /// </summary>
        public MmException(MmResult result, string function)
            : base(ErrorMessage(result, function))
        {
            this.result = result;
            this.function = function;
        }

        /// <summary>
        /// Message is "&lt;result&gt; calling &lt;function&gt;", built before the fields are set
        /// because the base constructor needs it.
        /// </summary>
        private static string ErrorMessage(MmResult result, string function)
        {
            return String.Format("{0} calling {1}", result, function);
        }

        /// <summary>
        /// Throws an exception if the result is not success
        /// </summary>
        public static void Try(MmResult result, string function)
        {
            // Only NoError passes; every other result, including warnings, throws.
            if (result != MmResult.NoError)
            {
                throw new MmException(result, function);
            }
        }

        /// <summary>
        /// The result returned by the failing call
        /// </summary>
        public MmResult Result
        {
            get
            {
                return result;
            }
        }
    }
}
