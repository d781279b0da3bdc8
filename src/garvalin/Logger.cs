using System.Diagnostics;

namespace garvalin
{
	/// <summary>
	/// The emulator's log: each message goes to the trace listeners with the time it was added.
	/// </summary>
	public static class Logger
	{
		public static void Add(string message)
		{
			Trace.WriteLine(System.DateTime.Now.ToString("HH:mm:ss.fff") + " " + message, "garvalin");
		}
	}
}
