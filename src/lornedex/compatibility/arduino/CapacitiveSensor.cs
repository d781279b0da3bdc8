/*
 * Keeps an Arduino and two pin numbers for a capacitive sensor, but both readings return 0 and the
 * timeout and autocalibration setters do nothing, so no pin is driven or read. The stream and size
 * fields are never assigned in this class.
 */
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
	[ComVisible(true)]
	public class CapacitiveSensor
	{
		internal System.IO.Stream inStream;
		internal System.IO.Stream outStream;
		internal int size_Renamed_Field;
		internal int pinA;
		internal int pinB;
		private Arduino parent;
		
		
		
		public CapacitiveSensor(Arduino arduino, int pinA, int pinB)
		{
			this.parent = arduino;
			this.pinA = pinA;
			this.pinB = pinB;
		}
		
		/// <summary>
		/// Both reading methods ignore samples, so a caller comparing the result against a
		/// threshold above zero never triggers.
		/// </summary>
		public long capacitiveSensorRaw(byte samples)
		{
			return 0;
		}
		
		public long capacitiveSensor(byte samples)
		{
			
			return 0;
		}
		
		
		public void  set_CS_Timeout_Millis(long timeout_millis)
		{
		}
		
		public void  set_CS_Timeout_Millis(int timeout_millis)
		{
		}
		
		
		public void  reset_CS_AutoCal()
		{
		}
		
		public void  set_CS_AutocaL_Millis(long autoCal_millis)
		{
		}
		
		public void  set_CS_AutocaL_Millis(int autoCal_millis)
		{
		}

	}
}
