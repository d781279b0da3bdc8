namespace BELNONOR.Core
{
	/// <summary>
	/// The application states the debugger commands set, in the state numbers of
	/// BELNONORApplicationX. A step leaves the simulation suspended.
	/// </summary>
	public static class BELNONORStates
	{
		public const int BELNONOR_DEBUG_RUN = BELNONORApplicationX.STATE_RUN;
		public const int BELNONOR_DEBUG_PAUSE = BELNONORApplicationX.STATE_SUSPENDED;
		public const int BELNONOR_DEBUG_STEP = BELNONORApplicationX.STATE_SUSPENDED;
	}
}
