/*
 * A single-switch Jump8, so it has two pins.
 */
using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.userio
{
	
	/// <summary>**
	/// 1 pin  switch
	///**
	/// </summary>
	[ComVisible(true)]
	public class Jump1:Jump8
	{
		public Jump1():base(1)
		{
		}
	}
}
