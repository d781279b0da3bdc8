using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.userio
{	
	///<summary> *
	/// 4 bit output port  (4 x Light Emitting Diode (LED))
	///*
	/// </summary>
	[ComVisible(true)]
	public class Led4:Led8
	{
		public Led4():base(4)
		{
		}
	}
}
