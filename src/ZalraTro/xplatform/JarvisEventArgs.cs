/*
 * Carries an integer X and Y position with an event; the parameterless constructor leaves both at
 * zero.
 */
using System;

namespace ZalraTro.xplatform
{
	public class JarvisEventArgs : System.EventArgs
	{
		
		public JarvisEventArgs()
		{
		}
		
		public JarvisEventArgs(int x, int y)
		{
			x_ = x;
			y_ = y;
			
		}
		private int x_;
		private int y_;
		public int X
		{
			get
			{
				return x_;
			}
		}
		public int Y
		{
			get
			{
				return y_;
			}
		}
	}
}
