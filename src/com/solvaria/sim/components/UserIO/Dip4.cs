using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.userio
{
	
	///<summary> *
	/// 4 pin dip switch (1 x jump 4) DIP stands for Dual Inline Package
	///*
	/// </summary>
	[ComVisible(true)]
	public class Dip4:Dip8
	{
		/// <summary>
		/// Four switches; all behaviour comes from Dip8.
		/// </summary>
		public Dip4():base(4)
		{
		}
		
		/// <param name="x">Left hand co-ordinate for switch box
		/// </param>
		/// <param name="y">Bottom co-ordinate for switch box
		///*
		/// </param>
		public Dip4(int x, int y):base(4, x, y)
		{
		}
	}
}
