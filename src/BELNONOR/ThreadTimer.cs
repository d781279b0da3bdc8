/*
 * Wraps a Thread supplied at construction and keeps it in a private field.
 */
using System.Threading;
using System.Windows.Forms;

using System.Runtime.CompilerServices;


namespace BELNONOR
{
    public class ThreadTimer
    {
        private Thread thread;

        public ThreadTimer(Thread t) {
            this.thread = t;  
        }
    }
}
