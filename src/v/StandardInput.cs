namespace v
{
	using IopenBELNONORExec = com.solvaria.interfaces.IopenBELNONORExec;
	using InputStream = java.io.InputStream;
	using ComVisibleAttribute = System.Runtime.InteropServices.ComVisibleAttribute;

	/// <summary>
	/// StandardInput wraps BELNONOR and allows the java program to read data written to standard input.
	/// <para>
	/// It is like linking a PrintStream and an InputStream together.
	/// </para>
	/// </summary>
	[ComVisible(true)]
	public class StandardInput : InputStream, IopenBELNONORExec
	{
		private IopenBELNONORExec _exec;
		private System.Collections.Generic.Queue<int> _queue;

		/// <summary>
		/// Registers with exec as a stdin listener so text sent to the program lands in this queue;
		/// a null exec gives a stream that only ever reads -1.
		/// </summary>
		public StandardInput(IopenBELNONORExec exec)
		{
			_exec = exec;
			_queue = new System.Collections.Generic.Queue<int>();
			if (exec != null)
			{
				exec.addStdInListener(this);
			}

		}

		/// <summary>
		/// The other IopenBELNONORExec members are empty because this object only consumes standard
		/// input.
		/// </summary>
		public void addStdInListener(IopenBELNONORExec listener)
		{
		}

		public void addStdOutListener(IopenBELNONORExec listener)
		{
		}

		public void clear()
		{
		}

		public void playTone(int frequency)
		{
		}

		public override int available()
		{
			int returnValue = _queue.Count;

			return returnValue;
		}

		/// <summary>
		/// Returns -1 at once on an empty queue instead of blocking, so callers see end of stream
		/// until more text is written.
		/// </summary>
		public override int read()
		{
			int returnValue;
			if (_queue.Count == 0)
			{
				returnValue = -1;
			}
			else
			{
				returnValue = _queue.Dequeue();
			}

			return returnValue;
		}

		public void RemoveStdOutListener(IopenBELNONORExec listener)
		{
		}

		/// <summary>
		/// Each UTF-16 char is queued as one int, so a char above 255 is read back whole, not as
		/// bytes.
		/// </summary>
		public void writeStdIn(string dataToRecieve)
		{
			int index = 0;
			int length = dataToRecieve.Length;
			while (index < length)
			{
				_queue.Enqueue(dataToRecieve[index]);
				index++;
			}
		}

		public void writeStdOut(string dataToSend)
		{
		}

		public void writeSystemOut(int b)
		{
		}

		public void writeSystemOut(string out_Renamed)
		{
		}

		public void writeWebResponse(string out_Renamed)
		{
		}
	}

}
