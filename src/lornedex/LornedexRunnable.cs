/*
 * Provides an abstract base for a runnable program that gathers its runtime services: port I/O
 * created from a peripheral factory, a configuration store, event and sleep controllers, UART
 * streams, registered RPC libraries and quit listeners. Running starts true, and quit() notifies
 * each listener, discards the list and sets Running to false. Sleep requests go to the assigned
 * sleep controller when one is set and otherwise block the current thread. The port property stays
 * null until setPeripheralFactory has run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using java.lang;
using java.io;
using System.Windows.Forms;
using com.solvaria.interfaces;
using System.Threading;

namespace lornedex
{
	[ComVisible(true)]
	public abstract class LornedexRunnable:ISleepController
    {
        public LornedexRunnable()
        {
        }

        public LornedexRunnable(bool v)
        {
        }

        public com.lornedex.io.IPortIO port
        {
            get
            {
                return _portIO;
            }
        }

        /// <summary>
        /// The base version returns -1 for every name.
        /// </summary>
        public virtual int LookupPin(string RB)
        {
           int pin=-1;
           
           return pin;

        }
        protected com.solvaria.interfaces.IopenBELNONOREventListener eventRegistry;
        public virtual com.solvaria.interfaces.IopenBELNONOREventListener EventRegister
        {
            get
            {
                return eventRegistry;
            }
            set
            {
                eventRegistry = value;
            }
        }

        public lornedex.target.LornedexConfig _config = new lornedex.target.LornedexConfig();

        public lornedex.target.LornedexConfig LornedexConfig
        {
            get
            {
                return _config;
            }
        }
        public bool _running=true;

        public bool watchdog_=true;
        private List<object> _rpcLib = new List<object>();

        public ISleepController SleepController
        {
            get
            {
                return _sleep;
            }
            set
            {
                _sleep = value;
            }
        }
        public void RegisterRPCLib(Object obj)
        {
            _rpcLib.Add(obj);
        }
        /// <summary>
        /// Drops the first six characters of the name and turns each $ into a dot, then returns the
        /// first registered library whose full type name equals the result, or null. For example, a
        /// six-character prefix followed by a$b$C looks for type a.b.C. A name shorter than six
        /// characters makes Substring throw.
        /// </summary>
        public object GetRPC(string obj)
        {
            obj = obj.Substring(6);
            obj = obj.Replace("$", ".");
            foreach (object lib in _rpcLib)
            {
                if (lib.GetType().ToString() == obj)
                {
                    return lib;
                }
            }
            return null;
        }
        /// <summary>
        /// Created on first registration and set back to null by quit, so a null list simply means
        /// there are no listeners.
        /// </summary>
        private List<IQuit> quitListeners;
        public void addQuitListener(IQuit listener)
        {
            if (quitListeners == null)
            {
                quitListeners = new List<IQuit>();
            }
            quitListeners.Add(listener);
        }
        public virtual void CheckTimeouts()
        {
            if (quitListeners != null)
            {
                foreach (IQuit listener in quitListeners)
                {
                    // Listeners are ticked in registration order on each call.
                    listener.Tick();
                }
            }
        }
        public virtual void quit()
        {
            if (quitListeners != null)
            {
                foreach (IQuit listener in quitListeners)
                {
                    listener.quit();
                }
            }

            // With the list dropped, later CheckTimeouts calls do nothing until a new listener is
            // added.
            quitListeners = null;

            _running = false;

        }
        public virtual void Run()
        {
        }

        public virtual bool LornedexJVM
        {
            get
            {
                return false;
            }
        }

        public virtual int StdInBufferSize
        {
            get
            {
                return 500;
            }
        }

        Stream myUART;
        Stream myUARTInputStream;
        public virtual Stream UARTOutputStream
        {
            set
            {
                myUART = value;
                // The OutputStream property later returns this same stream; the writer wraps it
                // with StreamWriter's default UTF-8 encoding.
                myPrintStream = new StreamWriter(myUART);
            }
        }
        public virtual Stream OutputStream
        {
            get
            {
                return this.myUART;
            }
        }
        public virtual Stream InputStream
        {
            get
            {
                return this.myUARTInputStream;
            }
        }

        public virtual bool Running
        {
            get
            {
                return _running;
            }
        }

        public static bool InterruptsEnable
        {
            set { }
        }
        com.lornedex.apt.PeripheralFactory myAPT;
        StreamWriter myPrintStream;
        private com.solvaria.interfaces.ISleepController _sleep;
        private object context;

        public com.lornedex.apt.PeripheralFactory getPeripheralFactory()
        {
            return this.myAPT;
        }
        public virtual void setPeripheralFactory(com.lornedex.apt.PeripheralFactory factory, LornedexRunnable runnable, com.solvaria.interfaces.IopenBELNONORExec listener)
        {
            // Requires a non-null factory, since createPortIO is called on it first; the port it
            // returns backs the port property.
            _portIO = factory.createPortIO();
            this.myAPT = factory;
            if (factory != null)
            {
                // Links the factory to the runnable argument, which need not be this instance.
                factory.UVMRunnable = runnable;
            }
        }
        
        private com.lornedex.io.IPortIO _portIO;
        public virtual void delay(long milliseconds)
        {
        }
        public void sleep(int milliseconds)
        {
            this.Sleep(milliseconds);
        }
        
        public void sleep(long milliseconds)
        {
            // Values outside the int range wrap when they are cast before sleeping.
            Sleep((int)milliseconds);
        }
        public void Sleep(int milliseconds)
        {
            // A configured controller takes over entirely; Thread.Sleep is used only when no
            // controller is set.
            if (_sleep != null)
            {
                _sleep.Sleep(milliseconds);
            }
            else
            {
                System.Threading.Thread.Sleep(milliseconds);
            }
        }
        public static void powerDown()
        {
        }
        public static void clearWatchDogTimer()
        {
        }
    }
}
