using System;

namespace USB.LornedexIO
{
	/// <summary>
	/// Status of a LornedexProgrammer run: a text (StatusUpdate) or, with no text, a progress
	/// percentage. Listeners set Cancel to stop, and OutgoingMessage to send text to the terminal.
	/// </summary>
	public class ProgrammingNotificationEventArgs : EventArgs
	{
		public ProgrammingNotificationEventArgs()
		{
		}

		public ProgrammingNotificationEventArgs(string statusUpdate)
		{
			StatusUpdate = statusUpdate;
		}

		public ProgrammingNotificationEventArgs(int progress)
		{
			Progress = progress;
		}

		public string StatusUpdate { get; set; }
		public int Progress { get; set; }
		public int NotificationType { get; set; }
		public string OutgoingMessage { get; set; }
		public bool Cancel { get; set; }
	}
}
