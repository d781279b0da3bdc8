using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.userio
{
	
	///<summary> *
	/// 1 pin dip switch (1 x jump 1) DIP stands for Dual Inline Package
	///*
	/// </summary>
	[ComVisible(true)]
	public class Dip1:Dip8
	{
		/// <summary>
		/// A single switch; Dip8 supplies all behaviour.
		/// </summary>
		public Dip1():base(1)
		{
		}
		
		public Dip1(int x, int y):base(1, x, y)
		{
		}
	}
}
