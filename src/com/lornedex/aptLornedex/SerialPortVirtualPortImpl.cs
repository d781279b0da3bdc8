/*
 * Software serial receiver that rebuilds bytes from the pin samples delivered by
 * SerialPortVirtualImpl. receiveBitStream runs a start-bit state machine over the port-state and
 * timestamp pairs and passes each finished byte to receiveByte. It keeps its progress in fields,
 * so one byte may span several buffers. Transmission and registration go through transmitBuffer,
 * start and stop.
 */
using SerialPort = com.lornedex.apt.SerialPort;
using PeripheralFactory = com.lornedex.apt.PeripheralFactory;
using SerialPortListener = com.lornedex.apt.SerialPortListener;
using PeripheralUnavailableException = com.lornedex.apt.PeripheralUnavailableException;
using ByteFIFO = com.lornedex.util.ByteFIFO;
using PortIO = com.lornedex.io.PortIO;
using IOException = System.IO.IOException;
using ISleepController = com.solvaria.interfaces.ISleepController;
namespace com.lornedex.aptLornedex
{
	[System.Runtime.InteropServices.ComVisible(true)]public class SerialPortVirtualPortImpl:SerialPortImpl
	{
		public override int Baud
		{
			get
			{
				// Here myBaud holds the bit period in timestamp ticks, and this turns it back into
				// a rate; for example, a period of 16 gives 156 * 1000 / 16 = 9750.
				return (UnitsMs * 1000 / myBaud);
			}
			
		}
		private int UnitsMs
		{
			get
			{
				int RTC2Ms = 156;
				return (RTC2Ms);
			}
			
		}
		
		private int myDeltaTime = 0;
		private byte myLastTimeStamp = 0;
		private bool myLastBit = true;
		private byte myReceiveByte = 0;
		private byte myRecieveBitState = 0;
		public SerialPortVirtualPortImpl(ISleepController sleeper):base(sleeper)
		{
		}
		
		public SerialPortVirtualPortImpl(ISleepController sleeper, SerialPortListener listener, int commPort, int baud, int priority):base(sleeper, listener, commPort, baud, priority)
		{
		}
		
		public virtual void  transmitByte(int b)
		{
		}
		
		public override void  transmitBuffer(ByteFIFO txBuf)
		{
			// Loops until txBuf reports Empty, which lets the output stream's drain wait end.
			while (!txBuf.Empty)
			{
				transmitByte(txBuf.readFifo());
			}
		}
		
		public override void  start()
		{
			SerialPortVirtualImpl.start(this, myCommPortId);
		}
		
		public override void  stop()
		{
			// Only clears the registry slot; unlike the UART port, the cached streams are kept.
			SerialPortVirtualImpl.stop(myCommPortId);
		}
		
		public virtual void  resetStateMachine()
		{
			myRecieveBitState = 0;
		}
		
		public virtual void  receiveBitStream(byte[] timeStampedBitStream, int len)
		{
			
			lock (this)
			{
				
				int deltaTime = myDeltaTime;
				int b = myReceiveByte & 0xFF;
				int recieveBitState = myRecieveBitState & 0xFF;
				int lastTimeStamp = myLastTimeStamp & 0xFF;
				bool lastBit = myLastBit;
				int bitPeriod = myBaud;
				int halfBitPeriod = bitPeriod >> 1;
				int port = myCommPortId;
				for (int index = 0; index < len; index += 2)
				{
					// Each port byte holds one level per channel, and this port reads the bit at
					// its own port number.
					bool bit = ((timeStampedBitStream[index] >> port) & 1) == 1;
					int timeStamp = (timeStampedBitStream[index+1] & 0xFF);
					if (recieveBitState == 0)
					{
						// check for start bit
						if (lastBit && !bit)
						{
							// Nine periods follow, the start bit plus eight data bits, counted
							// down to zero.
							recieveBitState = 9;
							lastTimeStamp = timeStamp;
							// Add on half a bit time since assume correct syncronisation
							deltaTime = bitPeriod >> 1;
							b = 0;
						}
					}
					else
					{
						// Accumulate the time
						if (timeStamp <= lastTimeStamp)
							deltaTime += (UnitsMs + timeStamp - lastTimeStamp);
						else
							deltaTime += (timeStamp - lastTimeStamp);
						// The delta just added treats a timestamp not above the previous one as a
						// wrap by UnitsMs; for example, 150 then 4 adds 156 + 4 - 150 = 10.
						lastTimeStamp = timeStamp;
						
						// Bits are counted only at an edge, or after more than eight quiet periods
						// so that a byte ending in a long run still completes; for example, period
						// 16 forces this past 128 ticks.
						if ((bit != lastBit) || (deltaTime > (bitPeriod << 3)))
						{
							// Each whole period beyond the half-period offset shifts in the level
							// held before this sample; for example, period 16 and deltaTime 48
							// shift two bits and leave 16.
							while (deltaTime > bitPeriod)
							{
								deltaTime -= bitPeriod;
								// LSB first: each elapsed period shifts in the level from before
								// this sample, stored as 0x80 when it is high.
								b = b >> 1;
								if (lastBit)
								b += 0x80;
								--recieveBitState;
								if (recieveBitState == 0)
								{
									receiveByte((byte) b);
									// If this is the last byte then may have start bit
									// with transitions without XMIT clock - this is kind of CR LF handshaking thing.
									if (!bit && (deltaTime > bitPeriod))
									{
										recieveBitState = 9;
										lastTimeStamp = timeStamp;
										deltaTime = bitPeriod >> 1;
										b = 0;
									}
									break;
								}
							}
							// Resynchronises to mid-bit after every counted edge, including after
							// a finished byte.
							deltaTime = bitPeriod >> 1;
						}
					}
					
					lastBit = bit;
				}
				// Saves the local copies so the next buffer resumes mid-byte.
				myDeltaTime = deltaTime;
				myReceiveByte = (byte) b;
				myRecieveBitState = (byte) recieveBitState;
				myLastTimeStamp = (byte) lastTimeStamp;
				myLastBit = lastBit;
			}
		}
	}
}
