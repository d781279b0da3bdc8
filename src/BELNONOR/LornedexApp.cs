/*
 * Runs one simulated sketch through a JVM runner with its debugger, a remote debug server, or a
 * runnable on a worker thread. StartSim sets up the debugger or debug server and the peripheral
 * factory, start launches them, and StopSim shuts each one down. A runnable runs on a runner
 * thread next to a watchdog thread. The watchdog starts checking only once the runnable stops
 * reporting that it is running. Elapsed time grows through StepTime only while Started is true.
 */
using System;
using System.Diagnostics;
using System.Threading;
using static BELNONOR.BELNONORCore;
using BELNONOR;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using DebugViewer;
using com.solvaria.sim.components.uVM;
using com.lornedex.apt;
using com.solvaria.interfaces;
using AlriTor.DebugServer;
namespace BELNONOR
{
	public class LornedexApp
	{
		private lornedex.LornedexRunnable uvmRunnable;
		private v.JVMRunner myJVM;
		private v.MicroJVMDebugger theDebugger;
		private String _debuggerPlatform = null;
		private uVM _BelnonorHost = null;
		private IopenBELNONORExec stdOut;
		private double elapsedTime_;
		private bool started_;
		private StdOutputView standardOut;
		private AlriTor.DebugServer.DebugServer _debugServer;
		public LornedexApp()
		{
		}
		/// <summary>
		/// StartSim reads this setting; "VSCode@host:4711" gives port 4711.
		/// </summary>
		public LornedexApp(String RemoteDebugger)
		{
			_debuggerPlatform = RemoteDebugger;
		}
		public LornedexApp(v.JVMRunner jvm, IopenBELNONORExec stdOut)
		{
			this.myJVM = jvm;
			this.stdOut = stdOut;
		}
		/// <summary>
		/// The running sketch's board: the JVM's, where the app runs on the micro JVM.
		/// </summary>
		public lornedex.LornedexRunnable RunnableApp
		{
			get
			{
				return myJVM != null ? myJVM._lornedexRunnable : uvmRunnable;
			}
		}
		public uVM Host
		{
			get
			{
				return _BelnonorHost;
			}
			set
			{
				_BelnonorHost = value;
			}
		}
		public double ElapsedTime
		{
			get
			{
				return elapsedTime_;
			}
		}
		/// <summary>
		/// Adds t only while started: from 1.5, StepTime(0.25) returns 1.75; when not started the
		/// total comes back unchanged.
		/// </summary>
		public double StepTime(double t)
		{
			if (Started)
			    elapsedTime_ = elapsedTime_ + t;
			return ElapsedTime;
		}
		public bool Started
		{
			get
			{
				return started_;
			}
			// Setting true restarts the clock at zero; setting false keeps the total.
			set
			{
				if (value)
				{
					elapsedTime_ = 0;
				}
				started_ = value;
			}
		}
		/// <summary>
		/// Uses theDebugger and _debugServer, which StartSim assigns, so StartSim comes first.
		/// </summary>
		public void start()
		{
			if (myJVM != null)
			{
				myJVM.Start();
				theDebugger.go();
			}
			if (_debugServer != null)
			{
			    _debugServer.StartService();
			}
			if (uvmRunnable != null) {
				runner = new Thread(new ThreadStart(threadRunner));
				runner.Start();
				}
		}
		/// <summary>
		/// Marks itself alive, then waits until the runnable reports it has stopped running.
		/// </summary>
		private void threadWatchDog() {
			uvmRunnable.watchdog_ = true;
			while (uvmRunnable._running)
			{
			    Thread.Sleep(100);
			}
			while (runWatchDog)
			{
				Thread.Sleep(1000);
				// Each second the runnable must set watchdog_ back to true, or the runner thread
				// is aborted.
				if (!uvmRunnable.watchdog_) {
				    runner.Abort();
				    return;
				}
				uvmRunnable.watchdog_ = false;
				}
			}
		/// <summary>
		/// Shared by the runner and watchdog threads; clearing it ends the watchdog loop.
		/// </summary>
		bool runWatchDog;
		Thread runner;
		private void threadRunner()
		{
			runWatchDog = true;
			new Thread(new ThreadStart(threadWatchDog)).Start();
			try
			{
				uvmRunnable.Run();
			}
			catch (Exception ex)
			{
				// Records and then clears the error, so a run ending in an exception still reaches
				// the line that stops the watchdog.
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			runWatchDog = false;
		}
		public void StartSim(PeripheralFactory apt, IDebugController master, IDebugger debugger, ISerialisedFirmware programmer, Collection fields, ILicenseProvider provider, string BelnonorIO)
		{
			// A remote-debugger setting takes precedence, so the JVM debugger is only created when
			// none was given.
			if (_debuggerPlatform != null)
			{
			    if (_debuggerPlatform.StartsWith("VSCode@"))
			    {
			        int port = int.Parse(_debuggerPlatform.Split(':')[1]);
			        // The port is passed both as a number and as text.
			        _debugServer = new AlriTor.DebugServer.DebugServer(BELNONORApp, provider, apt, BelnonorIO, port, Conversions.ToString(port),null, BELNONORApp.Exec);
			    }
			}
			else if (this.myJVM != null)
			    this.theDebugger = myJVM.getDebuggerInstance(apt, master, debugger);
			if (uvmRunnable != null)
				uvmRunnable.setPeripheralFactory(apt, uvmRunnable, BELNONORCore.BELNONORApp.Exec);
			}
		public void StopSim()
		{
		    if(_debugServer != null)
		        _debugServer.StopService();
		    if (myJVM != null)
			{
				myJVM.stopSim();
				theDebugger = null;
			}
			if (uvmRunnable != null)
			    uvmRunnable._running = false;
		}

		public void ThreadStopper()
		{
			Thread.Sleep(2000);
		}

		public v.MicroJVMDebugger Debugger
		{
			get
			{
				return theDebugger;
			}
		}
	}
}
