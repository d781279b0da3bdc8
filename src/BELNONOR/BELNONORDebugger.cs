namespace BELNONOR
{
	/// <summary>
	/// Utility class for debugging
	/// </summary>
	public class BELNONORDebugger
	{
		public BELNONORDebugger()
		{
		}
	}
}
