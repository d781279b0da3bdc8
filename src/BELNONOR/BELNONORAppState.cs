using BELNONOR.Core;

namespace BELNONOR
{
	/// <summary>
	/// The application's states in the numbers of BELNONORApplicationX: started with no solution,
	/// a solution open, the simulation running or paused (both count as running).
	/// </summary>
	public static class BELNONORAppState
	{
		public const int BELNONORAppSTART = BELNONORApplicationX.STATE_CLOSED;
		public const int BELNONORAppOPEN = BELNONORApplicationX.STATE_DESIGN;
		public const int BELNONORAppRUNNING = BELNONORApplicationX.STATE_RUN;
		public const int BELNONORAppPAUSED = BELNONORApplicationX.STATE_SUSPENDED;
	}
}
