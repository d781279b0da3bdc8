/*
 * Abstract contract for a driver that powers several DC motors, with start and stop, per-motor
 * power, braking and neutral. The constants name implementation choices and give each motor its
 * own bit, from MOTOR_A at 32 up to MOTOR_F at 1024, so motors can be combined with bitwise OR.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class MultiDCMotorController
	{
		abstract public bool AutoUpdate
		{
			set; 
			
		}
		abstract public int PowerRange
		{
			get; 
			
		}
		abstract public int Count
		{
			get; 
			
		}
		public const int IMPLEMENTATION_RCX = 1;
		public const int IMPLEMENTATION_DIRECT_MS = 2;
		public const int IMPLEMENTATION_PWM = 4;
		public const int IMPLEMENTATION_BITS = 4;
		public const int MOTOR_A = 32;
		public const int MOTOR_B = 64;
		public const int MOTOR_C = 128;
		public const int MOTOR_D = 256;
		public const int MOTOR_E = 512;
		public const int MOTOR_F = 1024;
		/// <summary>
		/// These are the named power levels for setPower, and neutral is the zero value.
		/// </summary>
		public const int POWER_BREAK = 100;
		public const int POWER_NEUTRAL = 0;
		protected MultiDCMotorController()
		{
		}
		
		abstract public void  start();
		
		abstract public void  stop();
		
		abstract public void  setPower(int powerA, int powerB, int powerC);
		
		abstract public void  setPower(int powerA, int powerB);
		
		abstract public void  setPower(sbyte id, int power);

		abstract public void setPower(sbyte id, int power, int durationA, int durationB);
		abstract public void  applyBreak(sbyte id);
		
		abstract public void  applyNeutral(sbyte id);
	}
}
