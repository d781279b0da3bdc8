/*
 * Abstract contract for a pulse-train generator that is fed byte buffers through start,
 * pushFullBuffer and popEmptyBuffer, and has a settable frequency.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class PulseTrainGen
	{
		abstract public long Frequency
		{
			set; 
			
		}
		public const int TIMER1_GENERIC_IMPLEMENTATION = 0x00000001;
		
		public const int PULSE_LOW = 0x00000002;
		public const int PULSE_HIGH = 0x00000004;
		
		abstract public void pushFullBuffer(byte[] delta);

		abstract public byte[] popEmptyBuffer();
		abstract public void  start(byte[][] buffers);
		
		abstract public void  stop();

		abstract public void flush();
	}
}
