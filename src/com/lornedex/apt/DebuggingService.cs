namespace com.lornedex.apt
{
	/// <summary> used to connect to the simulator, or breadboard, in order to control
	/// debug operations.
	/// 
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DebuggingService
	{
		/// <summary>
		/// This is a fixed value, and all the methods below are stubs returning constants.
		/// </summary>
		public static int ImageSize
		{
			get
			{
				return 4096;
			}
			
		}
		/// <summary> pauses execution
		/// 
		/// </summary>
		public static void  pause()
		{
			return ;
		}
		
		/// <summary> resumes execution
		/// 
		/// </summary>
		public static void  resume()
		{
			return ;
		}
		
		/// <summary> sets a breakpoint (an address to stop execution at)
		/// 
		/// </summary>
		/// <param name="pc">the address (in program bytes not words) to stop execution
		///          
		/// </param>
		public static bool setBreakpoint(int pc)
		{
			return false;
		}
		
		
		/// <summary> clears a breakpoint
		/// 
		/// </summary>
		/// <param name="pc">the breakpoint to clear
		/// 
		/// </param>
		public static bool clearBreakpoint(int pc)
		{
			return false;
		}
		
		/// <summary> gets the next breakpoint as you stepped through the breakpoints, useful
		/// for fast breakpoints on simulator
		/// 
		/// </summary>
		/// <param name="pc">the pc to search after (inclusive)
		/// 
		/// </param>
		/// <returns> the next breakpoint
		/// 
		/// </returns>
		public static int getNextBreakpoint(int pc)
		{
			// -1 reads as no further breakpoint.
			return - 1;
		}
		
		/// <summary> gets the array of program bytes from the simulator/hardware
		/// 
		/// </summary>
		/// <param name="address">the start address
		/// 
		/// </param>
		/// <param name="length">the length of indexes to retreive
		/// 
		/// </param>
		/// <returns> the array of program bytes
		/// 
		/// </returns>
		public static int getImage(int address)
		{
			return 0x48;
		}
		
		/// <summary> steps over a call (not into it).  Only works on simulator
		/// </summary>
		public static void  stepOver()
		{
			return ;
		}
		
		/// <summary> steps out of a call. Only works on simulator
		/// </summary>
		public static void  stepOut()
		{
			return ;
		}
	}
}
