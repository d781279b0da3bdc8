/*
 * Abstract contract for a driver that moves several servos, by raw position units or by
 * percentage, with per-servo zero offsets, power profiles and start/stop control. The two
 * constants name the implementation kinds a concrete driver can use.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class MultiServoController
	{
		abstract public int MaxPosition
		{
			get; 
			
		}
		abstract public int CenterPosition
		{
			get; 
			
		}
		abstract public int PowerOff
		{
			set; 
			
		}
		abstract public int PowerOn
		{
			set; 
			
		}
		abstract public int ServoCount
		{
			get; 
			
		}
		abstract public int CalibrationOffset
		{
			set; 
			
		}
		
		public const int IMPLEMENTATION_PWM = 1;
		public const int IMPLEMENTATION_DIRECT = 2;
		
		protected MultiServoController()
		{
		}
		
		abstract public void  setPercentage(int servo, int percentage);
		
		/// <summary>
		/// The position comes first and the servo second, the reverse of setPercentage's argument
		/// order.
		/// </summary>
		abstract public void  setPosition(int position, int servo);
		
		abstract public int  getPosition(int servo);
		
		abstract public void  start();
		
		abstract public void  stop();

		abstract public void  setPowerProfile(System.String profile, int appliesTo);
		
		abstract public void  setZeroOffset(int servo, int positionUnits);
	}
}
