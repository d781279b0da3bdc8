/*
 * Fans out executor output to two listener lists: playTone, writeStdOut, both writeSystemOut
 * overloads and writeWebResponse go to the stdout list, while writeStdIn goes to the stdin list.
 * Listeners join through the add methods, which skip an entry already present. clear forwards
 * clear to every listener on both lists and then empties them, so sinks must be added again after
 * each clear. Because ExecImpl itself implements the listener interface, it can be handed to the
 * executor as a single sink.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BELNONOR
{
	[Serializable()]

    public class ExecImpl : com.solvaria.interfaces.IopenBELNONORExec
    {
        /// <summary>
        /// Receives stdout, system output, tones, web responses and clear; the constructor creates
        /// it, and addStdOutListener recreates it if it is null.
        /// </summary>
        List<com.solvaria.interfaces.IopenBELNONORExec> listeners;
        /// <summary>
        /// Receives only writeStdIn data and clear.
        /// </summary>
        List<com.solvaria.interfaces.IopenBELNONORExec> stdInlisteners;

        public ExecImpl()
        {
            listeners = new List<com.solvaria.interfaces.IopenBELNONORExec>();
            stdInlisteners = new List<com.solvaria.interfaces.IopenBELNONORExec>();
        }


        #region Methods invoked by Executor to Send data to the Listeners 
        /// <summary>
        /// Explicit interface implementation: this method and the other forwarding methods below
        /// can be called only through an IopenBELNONORExec reference, not through an ExecImpl
        /// variable; writeStdIn is public and is the exception.
        /// </summary>
        void com.solvaria.interfaces.IopenBELNONORExec.playTone(int frequency)
        {
            foreach (com.solvaria.interfaces.IopenBELNONORExec listener in listeners)
            {
                listener.playTone(frequency);
            }
        }

                
        void com.solvaria.interfaces.IopenBELNONORExec.writeStdOut(string @out)
        {
            foreach (com.solvaria.interfaces.IopenBELNONORExec listener in listeners)
            {
                listener.writeStdOut(@out);
            }
        }

        void com.solvaria.interfaces.IopenBELNONORExec.writeSystemOut(string @out)
        {
            if (null != listeners)
            {
                foreach (com.solvaria.interfaces.IopenBELNONORExec listener in listeners)
                {
                    {
                        listener.writeSystemOut(@out);
                    }
                }
            }
        }

        void com.solvaria.interfaces.IopenBELNONORExec.writeSystemOut(int @out)
        {
            if (null != listeners)
            {
                foreach (com.solvaria.interfaces.IopenBELNONORExec listener in listeners)
                {
                    {
                        listener.writeSystemOut(@out);
                    }
                }
            }
        }

        void com.solvaria.interfaces.IopenBELNONORExec.writeWebResponse(string @out)
        {
            foreach (com.solvaria.interfaces.IopenBELNONORExec listener in listeners)
            {
                listener.writeWebResponse(@out);
            }
        }
        #endregion 

        void com.solvaria.interfaces.IopenBELNONORExec.clear()
        {
            foreach (com.solvaria.interfaces.IopenBELNONORExec listener in listeners)
            {
                listener.clear();
            }
            foreach (com.solvaria.interfaces.IopenBELNONORExec listener in stdInlisteners)
            {
                listener.clear();
            }
            // The lists are emptied only after forwarding, so each listener still gets the clear
            // call; after this, later output reaches no listener until listeners are added again.
            this.listeners.Clear();
            this.stdInlisteners.Clear();
        }

        #region Methods invoked by Executor to send data to the StdIn Listeners "Stdin PropertyView"
        public void writeStdIn(string dataToRecieve)
        {
            if (null != this.stdInlisteners)
            {
                foreach (com.solvaria.interfaces.IopenBELNONORExec listener in stdInlisteners)
                {
                    listener.writeStdIn(dataToRecieve);
                }
            }
        }

   
        #endregion
       

        #region ListenerManagement Members

        public void addStdInListener(com.solvaria.interfaces.IopenBELNONORExec listener)
        {
            if (stdInlisteners == null)
            {
                this.stdInlisteners = new List<com.solvaria.interfaces.IopenBELNONORExec>();
            }
            // Contains compares with Equals, so adding the same listener twice leaves one entry,
            // and that listener gets each message once.
            if (!stdInlisteners.Contains(listener))
            {
                stdInlisteners.Add(listener);
            }
        }

        public void addStdOutListener(com.solvaria.interfaces.IopenBELNONORExec listener)
        {
            if (listeners == null)
            {
                listeners = new List<com.solvaria.interfaces.IopenBELNONORExec>();
            }
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }

        }

        /// <summary>
        /// Only the stdout list is searched; stdin listeners leave only through clear.
        /// </summary>
        public void RemoveStdOutListener(com.solvaria.interfaces.IopenBELNONORExec listener)
        {
            if (listeners.Contains(listener))
            {
                listeners.Remove(listener);
            }
        }

        #endregion
    }
}
