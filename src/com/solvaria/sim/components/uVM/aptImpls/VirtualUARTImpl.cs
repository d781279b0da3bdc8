/*
 * Emulates up to four serial channels on simulator pins. Each outgoing byte becomes a
 * transmitStateMachine, which Step advances bit by bit on that channel's TX pin. Incoming RX
 * levels are packed into a 4-bit value and passed to SerialPortVirtualImpl on every pin change and
 * also on a one-millisecond poll. Step returns the time until the next poll or bit edge. The most
 * recently constructed instance becomes the static default that transmitByte uses.
 */
using System;
using com.lornedex;
using com.lornedex.apt;
using com.lornedex.aptLornedex;
using com.solvaria.interfaces;
namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class VirtualUARTImpl : IPeripheral
	{
		private int myEventPriority;
		private IOpenBELNONORVoltage[] myTXPin;
		private IOpenBELNONORVoltage[] myRXPin;
		/// <summary>
		/// Reads the four RX pins into bits 0..3, with pin i landing in bit i; each pass shifts
		/// right and adds 8 for a high pin. With only pin 0 high the value goes 8, 4, 2, 1. A
		/// missing pin counts as low.
		/// </summary>
		private int PortBPins
		{
			get
			{	
				int r = 0;
				for (int i = 0; i < 4; i += 1)
	            {
	                r = (r >> 1);
	                if (myRXPin[i] != null)
	                {
	                    if (myRXPin[i].isHigh()) r += 8;
	                }
	            }
				return r;
			}
		}
		private byte[] myBitStreamBuffer;
		private int lastPortBPins;
		private double currentTime;

		private bool myReceiving;
		private bool myActivated = false;
		private double OneMilliSecondPoll;

		private transmitStateMachine[] myTXChannels;
		internal SerialPortVirtualPortImpl[] mySerialPorts;
		internal static VirtualUARTImpl defaultImpl;
		private ISleepController _sleeper;
		
		
		public VirtualUARTImpl(IOpenBELNONORVoltage[] TXPins, IOpenBELNONORVoltage[] RXPins, ISleepController sleeper)
		{
			myTXPin = TXPins;
			myRXPin = RXPins;
			myTXChannels = new transmitStateMachine[4];
			mySerialPorts = new SerialPortVirtualPortImpl[4];
			defaultImpl = this;
			_sleeper = sleeper;
		}
		
		/// <summary>
		/// Blocks the calling thread, sleeping 10 ms at a time, until Step has cleared the channel
		/// after its previous byte, so bytes on one channel never overlap.
		/// </summary>
		public virtual void transmitPortByte(byte b, int channel, int baud)
		{
			while ( myTXChannels[channel] != null)
			{				
				try
				{
					System.Threading.Thread.Sleep(new System.TimeSpan(100000));
				}
				catch (System.Exception)
				{
				}
			}
			myTXChannels[channel] = new transmitStateMachine(this, b, baud, myTXPin[channel]);
		}
		
		public static void  transmitByte(byte b, int channel, int baud)
		{
			defaultImpl.transmitPortByte(b, channel, baud);
		}
		
		public virtual SerialPort createSerialPort(SerialPortListener listener, int channel, int baud, int priority)
		{
			myEventPriority = priority;
			// Passes on the integer 156000/baud, so 9600 gives 16; a baud of 0 throws a
			// divide-by-zero exception.
			SerialPortVirtualImpl.createSerialPort(_sleeper, listener, channel, 156000/baud, priority);
			mySerialPorts[channel] = new SerialPortVirtualPortImplEm(_sleeper, this, listener, channel, 156000/baud, priority);
			
			return mySerialPorts[channel];
		}
		
		public virtual bool requiresStep()
		{
			return true;
		}
		
		private void updateVirtualUART()
		{
			 // Scales the position within the current millisecond to the range 100..256; for
			 // example, currentTime 0.0105 gives 100 + 78 = 178.
			 int timeIntoPoll = (int) (100d + ((156d*(currentTime % 0.001))/0.001));
             SerialPortVirtualImpl.processEvent(PortBPins, timeIntoPoll);
             SerialPortVirtualImpl.bitStreamDataArrived();
		}
		
		
		public virtual void sweepPins(double elapsedTime)
		{
			 int t = PortBPins;
             // Only a change in the RX bits triggers an update here; while the lines are steady,
             // updates come only from the poll in Step.
             if (t != lastPortBPins)
             {
                 updateVirtualUART();
                 lastPortBPins = t;
             }
		}
		
		public virtual double Step(double elapsedTime)
		{
			currentTime += elapsedTime;
			OneMilliSecondPoll -= elapsedTime;
			
			if (OneMilliSecondPoll <= 0)
			{
				OneMilliSecondPoll = 0.001;
				updateVirtualUART();
			}
			
			// The result is the smallest wait among the poll countdown and the active
			// transmitters; a transmitter that returns -1 has finished, and its channel is freed.
			double r = OneMilliSecondPoll;
			
			for (int i = 0; i < 4; i += 1)
			{
				if ( myTXChannels[i] != null )
				{
					double s = myTXChannels[i].Step(elapsedTime);
					
					if (s == -1)
					{
						myTXChannels[i] = null;
					}
					else
					{
						r = System.Math.Min(r, s);
					}
				}
			}
			return r;
		}
		
		private class transmitStateMachine
		{
			private VirtualUARTImpl enclosingInstance;
			private void InitBlock(VirtualUARTImpl enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			virtual public VirtualUARTImpl Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			private int[] myTXChannels;
			private bool myTransmitting = false;
			private double myTXBitTime; // Time in seconds for this bit
			private int myTXByte;
			private double myBaudTime; // Time in seconds per bit at the curent baud
			private IOpenBELNONORVoltage myTXPin;
            private int myTXBit;
            private bool myLSBFirst = true;
            
            public transmitStateMachine(VirtualUARTImpl enclosingInstance, int txByte, int baud, IOpenBELNONORVoltage pin)
			{
				InitBlock(enclosingInstance);
				myBaudTime = 1.0d / baud;
				this.myTXByte = txByte;
				this.myTXPin = pin;
				
				// The first edge fires one bit time after the machine is created.
				this.myTXBitTime = myBaudTime;
				
				this.myTXBit = 0;
			}
			
			public virtual double Step(double elapsedTime)
			{
				// With no pin on this channel the machine reports completion at once, so Step
				// frees the channel.
				if (myTXPin == null) return -1.0d;
				
				// When a bit time runs out, the next of 13 stages runs: stage 0 drives the start
				// bit low, stages 1–8 send the data bits, stages 9–11 hold the line high, and
				// stage 12 reports completion.
				myTXBitTime -= elapsedTime;
				
				if (myTXBitTime <= 0)
				{
					switch (this.myTXBit)
					{
						case 0:
							// Send start bit
							myTXPin.setLow();
							break;
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 7:
						case 8:
							// LSB-first order sends bit 0 and shifts right; the other order sends
							// bit 7 and shifts left.
							if (myLSBFirst)
							{
								if ((myTXByte & 1) == 0)
								{
									myTXPin.setLow();
								}
								else
								{
									myTXPin.setHigh();
								}
								myTXByte >>= 1;
							}
							else
							{
								if ((myTXByte & 128) == 0)
								{
									myTXPin.setLow();
								}
								else
								{
									myTXPin.setHigh();
								}
								myTXByte <<= 1;
							}
							break;
						case 9:
						case 10:
						case 11:
							myTXPin.setHigh();
							break;
						case 12:
							return -1.0d; // Signal Transmit Complete
					}
					
					
					this.myTXBit += 1;
					this.myTXBitTime = myBaudTime;
				}
				// Returns the time left in the current bit, which is the full bit time just after
				// an edge; at 9600 baud a bit lasts about 104 µs.
				return myTXBitTime;
			}
		}
	}
}
