namespace garvalin
{
	/// <summary>
	/// The one crystal that drives the board. It records whether the simulation is halted (paused
	/// or stopped, e.g. after an unknown opcode) and whether a BREAK asked for a break.
	/// </summary>
	public class BoardCrystal
	{
		private static BoardCrystal instance;

		private bool halted;
		private bool breakRequested;

		public static BoardCrystal Instance()
		{
			if (instance == null)
				instance = new BoardCrystal();
			return instance;
		}

		public bool isHalted()
		{
			return halted;
		}

		public void halt(bool value)
		{
			halted = value;
		}

		/// <summary>
		/// Records a break request; it does not halt the crystal, so execution goes on past BREAK.
		/// </summary>
		public void Break(bool value)
		{
			breakRequested = value;
			if (value)
				Logger.Add("BREAK");
		}
	}
}
