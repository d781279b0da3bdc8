using System;
using System.Collections.Generic;
using use = com.solvaria.interfaces;
using System.Threading;
using System.IO;
using com.solvaria.exceptions;
using System.Diagnostics;
using System.Text;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR
{
	/// <summary>
	/// Main controller for the open simulation runtime.
	/// Performs all functions of the runtime engine not related to 
	/// scheduling of components
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class OpenBELNONORModel : use.IopenBELNONORModel 
	{

		#region Private Data

		/// <summary>
		/// Collection of all pins in the simulation and their respective voltage
		/// nodes.
		/// </summary>
		private OpenBELNONORPins myPins;

		/// <summary>
		/// Collection of all voltage nodes in the simulation - may be decided
		/// once a step is taken, i.e. A static analysis is done before 
		/// the PWM? driver is configured.
		/// </summary>
		private OpenBELNONORVoltages myVoltageNodes;

		/// <summary>
		/// The scheduler instance.
		/// </summary>
		private OpenBELNONORSchedular myScheduler;

		/// <summary>
		/// Indication of run status. If true the run loop is running.
		/// Set to false to stop the simulation.
		/// </summary>
		private bool running;

		/// <summary>
		/// Need to update whole screen, not just component
		/// </summary>
		private use.IDirty graphic;

		/// <summary>
		/// Standard handler for runtimeUI communications.
		/// </summary>
		private use.IopenVBBRTIStatusViewer statusNotifier;

		/// <summary>
		/// True if the run loop has been finished and the model has been
		/// stopped.
		/// </summary>
		private bool stopped;

		/// <summary>
		/// total elapsed simtime - that advanced - based on up to run and steps
		/// </summary>
		private double elapsedTime_;

		/// <summary>
		/// Used to indicate whether the model has already been destroyed.
		/// </summary>
		private bool IsDiposed = false;
		#endregion
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="g">a class that implements the interface g</param>
		/// <param name="componentCount">the number of components</param>
		public OpenBELNONORModel(use.IDirty g, int componentCount)
		{
			graphic = g;
			// The scheduler is made first because the voltage node collection takes it in its
			// constructor.
			myScheduler = new OpenBELNONORSchedular(componentCount);
			statusNotifier = null;

			myVoltageNodes = new OpenBELNONORVoltages(myScheduler);
			// This constructor has no debugger and an empty property map, so components see
			// default properties only.
			myPins = new OpenBELNONORPins(null, new Dictionary<string,use.IRuntimeProperty>());

		}

		public OpenBELNONORModel(use.IDirty g, int componentCount, use.IopenVBBRTIStatusViewer status, use.IDebugger debugger, Dictionary<string, use.IRuntimeProperty> properties)
		{
			
			graphic = g;
			myScheduler = new OpenBELNONORSchedular(componentCount);
			statusNotifier = status;

			myVoltageNodes = new OpenBELNONORVoltages(myScheduler);
			myPins = new OpenBELNONORPins(debugger, properties);
			
		}

		#endregion
		#region Central Dispose semantics

		/// <summary>
		/// The isDisposed flag should be set by users of the OpenBELNONORModel after
		/// they call stopSim and OpenBELNONOR has reported finshed. Those users include
		/// the com wrapper.
		/// If the runtime user interface crashes - i.e. register is removed or 
		/// something happens in the graphics or sim thread, its not good to take 
		/// this thread down, so user interface code should catch errors and move 
		/// on. 
		/// Dispose is called at the end of run(). RTIUI code should get called 
		/// back from IOpenVBBRTIViewer etal - and it should check the isDisposed 
		/// flag if it might still be using OpenBELNONOR code in that callback.
		/// </summary>
		public void Dispose()
		{
			// The flag makes repeated calls do nothing, so the scheduler and voltage nodes are
			// disposed once.
			if (!IsDiposed)
			{
				IsDiposed = true;
				myScheduler.Dispose();
				myVoltageNodes.Dispose();
			}
		}

		#endregion
		#region IopenBELNONORModel Interface Functions

		/// <summary>
		/// For Fasty Smart
		/// </summary>
		/// <param name="componentId"></param>
		/// <param name="pinId"></param>
		/// <returns></returns>
		public use.IOpenBELNONORVoltage GetNet(int componentId, int pinId)
		{
			return myPins.GetNet(componentId, pinId);

		}
		public List<use.IOpenBELNONORVoltage> VoltageNodes
		{
			get { return myVoltageNodes.VoltageNodes; }
		}

		/// <summary>
		/// Any failure in the lookup, including an unknown pin or one with no net, reports the net
		/// as "?".
		/// </summary>
		public String getVoltageNode(int componentId, int pinId)
		{


			String v;

			try
			{
				v = myPins.getPin(componentId, pinId).VoltageNode.Key;
			}
			catch (System.Exception)
			{
				v = ("?");
			}
			return v;
		}

		public static void resetAutoInc()
		{
			OpenBELNONORVoltage.resetAutoInc();
		}



		public String generateNetlist()
		{
			return myVoltageNodes.generateNetList();
		}

		/// <summary>
		/// Returns the scheduler
		/// </summary>

		/// <returns>scheduler</returns>
		public OpenBELNONORSchedular getScheduler
		{
			get { return myScheduler; }
		}

		/// <summary>
		/// Add a link between two pins. Each component and pin number must be
		/// specified.
		/// </summary>
		/// <param name="srcComp">The source component</param>
		/// <param name="srcPin">The source pin</param>
		/// <param name="dstComp">The destination component</param>
		/// <param name="dstPin">The destination pin</param>
		public void addLink(int srcComp, int srcPin, int dstComp, int dstPin)
		{
			// addPin returns the existing pin when the key is already known, so linking the same
			// pin twice joins one pin object to both nets.
			myVoltageNodes.addNode(
				myPins.addPin(srcComp, srcPin, ""),
				myPins.addPin(dstComp, dstPin, ""));
		}



		/// <summary>
		/// Get the Wire Net string for the component including connections
		/// </summary>
		/// <param name="componentid">the id of the component</param>
		/// <param name="pinCount">the number of pins of the component</param>
		/// <returns>The net list comma seperated</returns>
		public String getComponentNets(int componentid, int pinCount)
		{
			return myPins.getNets(componentid, pinCount);
		}
		/// <summary>
		/// Used by the individual components to retrieve voltages.
		/// It just returns the pins for the specific component.
		/// </summary>
		/// <param name="componentid">the id of the component</param>
		/// <returns>The port with the voltages on it.</returns>
		public use.IopenBELNONORPortInterface getComponentPins(int componentid, use.IopenBELNONORInterface component, int pinCount)
		{
			use.IopenBELNONORPortInterface result = myPins.getPins(componentid, pinCount);


			// Fetching a component's pins also records it with the scheduler as dependent on those
			// voltages.
			myScheduler.AddComponentDependencies(componentid, component, result);

			return result;

		}

		/// <summary>
		/// Used by the <code> OpenBELNONORSchedular </code> to request that all 
		/// dependent components be recalculated.
		/// 
		/// </summary>
		public void computeDependencies()
		{
			myScheduler.computeDependencies();

		}

		/// <summary>
		/// Used by a certain experimental component.
		/// </summary>
		/// <param name="componentid">the id of the component</param>
		/// <returns>List of List of PinInfo</returns>
		public List<List<OpenBELNONORPin>> getBoundPins(int componentid)
		{
			Dictionary<string, OpenBELNONORVoltage> voltageCollection = null;
			OpenBELNONORPin thePin;
			List<List<OpenBELNONORPin>> result = new List<List<OpenBELNONORPin>>();

			// Each result entry starts with the pin itself, followed by every other pin sharing
			// one of its voltages.
			foreach (OpenBELNONORPin pin in myPins.getComponentPins(componentid))
			{
				voltageCollection = new Dictionary<string, OpenBELNONORVoltage>();
				myVoltageNodes.appendVoltagesByPin(voltageCollection, pin);

				//Add each voltage found to the list.
				result.Add(myPins.getPinsAssociatedWithVoltages(voltageCollection, pin));
			}
			return result;

		}

		public void printTree(int componentid)
		{
		}
		#endregion
		#region Model Control Functions (Start Stop)



		/// <summary>
		/// start the run loop in a seperate thread;
		/// </summary>
		public void startSim()
		{

			Thread runLoop;

			//Create a new thread for the model to run in
			runLoop = new Thread(new
				ThreadStart(this.run));
			// Set before the thread starts, so a stopSim that comes first is not undone by it.
			running = true;
			runLoop.Start();

		}

		/// <summary>
		/// stops simulation
		/// </summary>
		public void stopSim()
		{
			// Clears stopped, asks the run loop to exit, then waits for it to set stopped.
			stopped = false;
			running = false;
			// The loop does no sleeping, so this wait ends after at most five passes whether or
			// not the run loop has finished.
			for (int t = 0; (!(stopped | (t >= 50))); t = t + 10)
			{
			}
		}

		public double ElapsedTime
		{
			get { return elapsedTime_; }
		}

		#endregion
		#region IOpenBELNONORModel - Run Loop

		private use.IopenBELNONORInterface[] RemoveSchematics(use.IopenBELNONORInterface[] components)
		{
			List<use.IopenBELNONORInterface> result = new List<use.IopenBELNONORInterface>();

			foreach (use.IopenBELNONORInterface component in components)
				if (!component.IsSchematic)
					result.Add(component);

			return result.ToArray();
		}

		private ScheduleComponent[] RemoveSchematics(ScheduleComponent[] components)
		{
			List<ScheduleComponent> result = new List<ScheduleComponent>();

			foreach (ScheduleComponent component in components)
				if (!component.component.IsSchematic)
					result.Add(component);

			return result.ToArray();

		}

		/// <summary>
		/// The main simulation loop - called by Run button.
		/// It processes the components.
		/// This loop should probably be moved to schedular.
		/// </summary>
		public void run()
		{

			// Runs on the thread made by startSim; leaves by setting stopped once running is
			// cleared.
			var schedule = myScheduler;

			var exeComponents = schedule.createRuntimeComponents();
			var rtiComponents = schedule.getIComponents();
			ScheduleComponent[] deletedComponents = null;

			ScheduleComponent microExe = schedule.getMicroComponent();

			if (microExe != null)
			{

				// The microcontroller is stepped separately and sets the step size, so it is taken
				// out of the ordinary component array.
				exeComponents = remove(exeComponents, microExe);
			}

			schedule.initStep();


			var graphicClock = Stopwatch.StartNew();
			var updateClock = Stopwatch.StartNew();
			var frameCount = 0;

			double stepTime = 0.0;

			var nextChange = 0.1;


			elapsedTime_ = 0.0;

			var runClock = Stopwatch.StartNew();

			var schedClock = Stopwatch.StartNew();
			var stepClock = Stopwatch.StartNew();

			runClock.Stop();
			schedClock.Stop();
			stepClock.Stop();

			while (running)
			{
				stepClock.Start();
				frameCount++;

				// Components removed last step take effect here, before the next pass.
				if (deletedComponents != null)
				{
					exeComponents = deletedComponents;
				}



				schedule.initStep();

				// With nothing to step, the loop sleeps 90 ms and advances simulated time by a
				// fixed 0.1.
				if ((microExe == null) & (exeComponents.Length == 0))
				{

					Thread.Sleep(Convert.ToInt32(90.0));

					nextChange = 0.1;
					stepTime = nextChange;

				}
				else
				{
					if (microExe != null)
					{
						try
						{
							// The microcontroller steps first; its actual elapsed time becomes the
							// step for all other components.
							var stepInfo = microExe.stepMicro(nextChange);

							stepTime = stepInfo.ActualElapsedTime;
							nextChange = stepInfo.NextChangeForecast;
						}
						catch (OpenBELNONORIllegalStepException)
						{
							// A microcontroller that throws an illegal step is dropped and never
							// stepped again.
							microExe = null;
						}

					}
					else
					{
						stepTime = nextChange;
						nextChange = 0.1;

					}

					List<ScheduleComponent> failedComponents = null;

					foreach (ScheduleComponent component in exeComponents)
					{
						try
						{
							// Each component can shorten the next step; the smallest forecast from
							// any of them wins.
							nextChange = Math.Min(nextChange, component.stepComponent(stepTime));


						}
						catch (Exception e)
						{
							// Exceptions other than illegal step are swallowed and the component
							// stays in the schedule.
							if (e is OpenBELNONORIllegalStepException)
							{
								if (failedComponents == null)
								{
									failedComponents = new List<ScheduleComponent>();
								}

								failedComponents.Add(component);
							}
						}
					}

					if (failedComponents != null)
					{
						//Need to remove failed components

						deletedComponents = exeComponents;
						foreach (ScheduleComponent failed in failedComponents)
						{
							deletedComponents = remove(deletedComponents, failed);
						}

						failedComponents = null;
					}

				}

				elapsedTime_ = elapsedTime_ + stepTime;

				stepClock.Stop();


				schedClock.Start();
				// If the sweep reports a change, the next step is cut to 1e-12 so components react
				// almost at once.
				if (schedule.Sweep(elapsedTime_))
				{
					nextChange = 1.0e-12;
				}

				schedClock.Stop();


				// Display work runs about every 25 ms of real time, not every simulation step.
				if (graphicClock.ElapsedMilliseconds > 25)
				{
					runClock.Start();

					use.IopenBELNONORInterface[] deleted = null;
					bool somethingIsdirty = false;

					if (schedule.RuntimeNotification)
					{
						somethingIsdirty = true;
						schedule.RuntimeNotification = false;
						graphic.RuntimeNotifications();
					}

					// Every frame update the status text in the runtime UI.
					if (statusNotifier != null)
					{
						if (microExe != null)
							statusNotifier.notifySimulationStatus(microExe.stepInfo.LocalElapsedTime, microExe.stepInfo.RealElapsedTime / 1000.0);
						else
							statusNotifier.notifySimulationStatus(elapsedTime_, updateClock.ElapsedMilliseconds / 1000.0);
					}

					frameCount = 0;

					foreach (use.IopenBELNONORInterface component in rtiComponents)
					{
						try
						{
							if (component.draw())
							{
								((use.IDirty)component.BELNONORComponent).Dirty();
								somethingIsdirty = true;
							}
						}
						catch (Exception bad)
						{
							if (bad is OpenBELNONORNoDrawException)
							{
								// Each removal copies from the original array, so if two
								// components fail to draw in one frame only the last is removed.
								deleted = remove(rtiComponents, component);
							}
						}
					}



					if (deleted != null)
						rtiComponents = deleted;

					if (somethingIsdirty || graphic.CheckDirty())
					{
						graphic.Dirty();
					}

					graphicClock.Reset();
					graphicClock.Start();

					runClock.Stop();
				}


				// Throttles the loop: when simulated seconds get ahead of real seconds it sleeps 5
				// ms and takes tiny steps. Example: 2.0 s simulated after 1.5 s real causes a
				// sleep.
				double c = (updateClock.ElapsedMilliseconds / 1000.0);
				if (elapsedTime_ > c)
				{
					nextChange = 1.0e-12;
					Thread.Sleep(5);
				}

			}


			// All components are ripped up before any is marked dirty, so the redraw sees them all
			// torn down.
			foreach (use.IopenBELNONORInterface component in rtiComponents)
				component.ripUp();

			foreach (use.IopenBELNONORInterface component in rtiComponents)
			{
				try
				{
					((use.IDirty)component.BELNONORComponent).Dirty();
				}
				catch (Exception)
				{
					//Do nothing
				}
			}

			graphic.Dirty();

			//set myScheduler was stopped ready for garbage collect by rti viewer
			try
			{
				myScheduler.Dispose();

			}
			catch (Exception)
			{
			}

			// Set last so stopSim sees the loop finished only after cleanup.
			stopped = true;
		}

		/// <summary>
		/// Return a new array that is a copy of the provided array but with 
		/// removeMe removed.
		/// </summary>
		/// <param name="removeFrom">an array of all the components</param>
		/// <param name="removeMe">the component to remove</param>
		/// <returns>a new array of all componets - removeMe</returns>
		private use.IopenBELNONORInterface[] remove(use.IopenBELNONORInterface[] removeFrom, use.IopenBELNONORInterface removeMe)
		{
			int j = 0;
			// Assumes removeMe occurs exactly once; if it is absent the copy overruns the shorter
			// array.
			use.IopenBELNONORInterface[] newComponents = new use.IopenBELNONORInterface[removeFrom.Length - 1];


			foreach (use.IopenBELNONORInterface z in removeFrom)
				if (z != removeMe)
				{
					newComponents[j] = z;
					j++;
				}

			return newComponents;
		}

		private ScheduleComponent[] remove(ScheduleComponent[] removeFrom, ScheduleComponent removeMe)
		{
			// A dual micro component is never removed, so a failing one stays in the schedule.
			if (removeMe.IsDualMicro)
			{
				return removeFrom;
			}


			int j = 0;
			ScheduleComponent[] newComponents = new ScheduleComponent[removeFrom.Length - 1];


			foreach (ScheduleComponent z in removeFrom)
				if (z != removeMe)
				{
					newComponents[j] = z;
					j++;
				}

			return newComponents;
		}
		#endregion
		#region VisIJ PAL Interface


		public void addLinks(int[] component, int[] pinNumber, String[] pinNets)
		{

			OpenBELNONORPin[] pins = null;

			//the pins on the components
			int z;

			// The three arrays are parallel; entry z of each describes one pin, and all pins in
			// the call go into one net.
			pins = new OpenBELNONORPin[component.Length];
			for (z = 0; z < pins.Length; z++)
			{

				pins[z] = myPins.addPin(component[z], pinNumber[z], pinNets[z]);

			}

			//The pins on the breadboard
			myVoltageNodes.addNodes(pins);
		}

		public void Resolve(byte[] pinMap)
		{
			// Format: repeated groups of a 24-bit count, then per pin a 24-bit component, 24-bit
			// pin and length-prefixed string.
			Stream dataStream = new MemoryStream(pinMap);

			while (dataStream.Position != dataStream.Length)
			{
				int len = ReadInt24(dataStream);
				int[] c = new int[len];
				int[] p = new int[len];
				String[] n = new String[len];


				for (int i = 0; i < len; i++)
				{
					c[i] = ReadInt24(dataStream);
					p[i] = ReadInt24(dataStream);
					n[i] = ReadASCIIString(dataStream);
				}
				addLinks(c, p, n);
			}

		}

		private int ReadInt24(Stream o)
		{
			// Reads three bytes big-endian; example bytes 0x00 0x01 0x02 give 258.
			return ((o.ReadByte() << 8 | o.ReadByte()) << 8) | o.ReadByte();
		}

		private int ReadASCIIStream(Stream o)
		{
			return ((o.ReadByte() << 8 | o.ReadByte()) << 8) | o.ReadByte();
		}

		private String ReadASCIIString(Stream o)
		{
			// The length is one byte, so a string holds at most 255 bytes.
			int len = o.ReadByte();

			byte[] stringBytes = new byte[len];

			int pos = 0;
			while (len > 0)
			{

				// Read may return fewer bytes than asked, so this loops until the buffer is full;
				// at stream end Read returns 0 and the loop never ends.
				int actualstringLength = (o.Read(stringBytes, pos, len));
				len = len - actualstringLength;
				pos = pos + actualstringLength;
			}


			return Encoding.UTF8.GetString(stringBytes, 0, stringBytes.Length);

		}

		public List<use.IOpenBELNONORVoltage> Voltages
		{
			get { return myVoltageNodes.VoltageNodes; }
		}


		#endregion

	}

}
