/*
 * Holds a pointer position and button state, plus a separate offset that lets a receiver read the
 * same event in shifted coordinates. X and Y add the offset to the stored position, shiftCoords
 * adds to the offset and restoreCoords clears it. Only the raw position and buttons pass through
 * Serializer, so the offset is never sent.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PointerEvent:EventObject
	{
		virtual public int X
		{
			get
			{
				return myX + myDx;
			}
			
		}
		virtual public int Y
		{
			get
			{
				return myY + myDy;
			}
			
		}
		virtual public int ButtonState
		{
			get
			{
				return myButtonState;
			}
			
		}
		
		public const int POINTER_BUTTON_LEFT = 1;
		
		public const int POINTER_BUTTON_RIGHT = 2;
		
		public const int POINTER_BUTTON_MIDDLE = 4;
		private int myX;
		private int myY;
		private sbyte myButtonState;
		private int myDx;
		private int myDy;
		
		public PointerEvent()
		{
			return ;
		}
		
		public PointerEvent(int x, int y, int buttonState)
		{
			setValues(x, y, buttonState);
		}
		
		public virtual void  setValues(int x, int y, int buttonState)
		{
			myX = x;
			myY = y;
			myButtonState = (sbyte) buttonState;
			return ;
		}

		public PointerEvent(Serializer ser)
		{
			myX = ser.readInt();
			myY = ser.readInt();
			// The button state travels as a single byte, written with writeByte, so both
			// sides must agree on the layout.
			myButtonState = (sbyte) ser.readByte();
		}

		public override void serialise(Serializer ser)
		{
			ser.writeInt(myX);
			ser.writeInt(myY);
			ser.writeByte(myButtonState);
		}

		public virtual PointerEvent shiftCoords(int x, int y)
		{
			// Subtracting moves the origin. With myX at 50, shiftCoords(10, 0) makes X read 40,
			// and a second call makes it 30 until restoreCoords resets it.
			myDx -= x;
			myDy -= y;
			return this;
		}

		public virtual void restoreCoords()
		{
			myDx = 0;
			myDy = 0;
		}
	}
}
