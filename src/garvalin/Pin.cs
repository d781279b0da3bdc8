namespace garvalin
{
	/// <summary>
	/// A pin of a board component; Connection is the wire joined to it, or null.
	/// </summary>
	public class Pin
	{
		public Wire Connection;
	}

	/// <summary>
	/// A wire joins exactly two pins, held in Connections[0] and Connections[1].
	/// </summary>
	public class Wire
	{
		public Pin[] Connections = new Pin[2];
	}
}
