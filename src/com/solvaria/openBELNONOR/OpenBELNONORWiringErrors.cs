/*
 * Collects critical wiring errors as one text block and stores a static-analysis flag. The
 * interface methods are implemented explicitly, so callers reach them only through an
 * IopenBELNONORWiringErrors reference, and each one forwards to a private method.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR
{
    [ComVisible(true)]
    public class OpenBELNONORWiringErrors: IopenBELNONORWiringErrors
    {
        /// <summary>
        /// Starts empty and grows by one line per critical error; adding "a" and then "b" gives
        /// "a\r\nb\r\n".
        /// </summary>
        private String theCriticalErrors = "";
        public class WiringError
        {
            private String description_ ;
            private IopenBELNONORInterface component_;
            public WiringError(String description, IopenBELNONORInterface component)
            { description_ = description;
              component_   = component;
            }
        }
        public void add(String ErrorDesciption, com.solvaria.interfaces.IopenBELNONORInterface errorComponent)
        {

        }

        #region IopenBELNONORWiringErrors Members

        private void IopenBELNONORWiringErrors_addCriticalError(string reason)
        {
            // Every entry, the last included, ends with CRLF.
            theCriticalErrors += reason + "\r\n";
        }

        public string CriticalErrors
        {
            get { return theCriticalErrors; }
        }

        void com.solvaria.interfaces.IopenBELNONORWiringErrors.addCriticalError(string reason)
	    {
		 IopenBELNONORWiringErrors_addCriticalError(reason);
	    }
        #endregion


        private bool staticAnalysis;
        #region IopenBELNONORWiringErrors Members

        /// <summary>
        /// This class only stores the flag and returns it.
        /// </summary>
        public bool IsStaticAnalysis
        {
            get { return staticAnalysis; }
            set { staticAnalysis = value; }
        }

        private void IopenBELNONORWiringErrors_addSuggestion(string reason)
        {
            
        }

        void com.solvaria.interfaces.IopenBELNONORWiringErrors.addSuggestion(string reason)
        {
            IopenBELNONORWiringErrors_addSuggestion(reason);
        }

        private void IopenBELNONORWiringErrors_addWarning(string reason)
        {
            
        }

        void com.solvaria.interfaces.IopenBELNONORWiringErrors.addWarning(string reason)
        {
            IopenBELNONORWiringErrors_addWarning(reason);
        }

        #endregion
    }
}
