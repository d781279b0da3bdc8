/*
 * Abstract contract for a pointing device that reports to listeners between start and stop. Each
 * event-generation flag and each screen-size flag is its own bit, so several generation kinds can
 * be ORed into one mask. One implementation constant is defined.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class PointingDevice
	{
		
		public const int IMPLEMENTATION_PS2POLLED = 0x00000001;
		
		public const int POINTING_DEVICE_GEN_ALL_EVENTS = 0x00000001;
		public const int POINTING_DEVICE_GEN_BUTTON_DOWN = 0x00000002;
		public const int POINTING_DEVICE_GEN_BUTTON_UP = 0x00000004;
		public const int POINTING_DEVICE_GEN_CLICKED = 0x00000008;
		public const int POINTING_DEVICE_GEN_MOVE = 0x00000010;
		
		public const int POINTING_DEVICE_SCREENSIZE_64X64 = 0x00000001;
		public const int POINTING_DEVICE_SCREENSIZE_128X64 = 0x00000002;
		public const int POINTING_DEVICE_SCREENSIZE_128X128 = 0x00000004;
		public const int POINTING_DEVICE_SCREENSIZE_160x160 = 0x00000008;
		public const int POINTING_DEVICE_SCREENSIZE_256X128 = 0x00000010;
		public const int POINTING_DEVICE_SCREENSIZE_256X256 = 0x00000020;
		
		abstract public void  addListener(PointingDeviceListener listener);
		
		abstract public void  removeListener(PointingDeviceListener listener);
		
		abstract public void  start();
		
		abstract public void  stop();
	}
}
