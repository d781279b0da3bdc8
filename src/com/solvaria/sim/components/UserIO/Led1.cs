using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.userio
{
	
	///<summary> *
	/// 1 bit output port (Light Emitting Diode (LED))
	///*
	/// </summary>
	[ComVisible(true)]
	public class Led1:Led8
	{
		public Led1():base(1)
		{
		}
		
		public Led1(string colorOn, string colorOff, int x, int y):base(colorOn, colorOff, x, y, 1)
		{
		}
	}
}
