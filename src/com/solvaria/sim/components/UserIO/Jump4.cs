/*
 * A four-switch Jump8, giving four bottom and four top pins.
 */
using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.userio
{
	
	///<summary> *
	/// 4 pin switch 
	///*
	/// </summary>
	[ComVisible(true)]
	public class Jump4:Jump8
	{
		public Jump4():base(4)
		{
		}
	}
}
