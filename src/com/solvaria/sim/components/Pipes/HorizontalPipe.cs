/*
 * A pipe part that passes "Horizontal" to the Pipe base constructor.
 */
namespace com.solvaria.sim.components.Pipes
{
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public class HorizontalPipe : Pipe
	{
		public HorizontalPipe() : base("Horizontal")
		{
		}
	}
}
