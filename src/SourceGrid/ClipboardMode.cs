using System;

namespace SourceGrid
{
	/// <summary>
	/// Specifies the clipboard commands allowed by a grid and all controllers attached to it.
	/// </summary>
	[Flags]
	public enum ClipboardMode
	{
		/// <summary>
		/// Do not Allow ClipBoard Operations.
		/// </summary>
		None = 0,
		/// <summary>
		/// Allow Copy Command.
		/// </summary>
		Copy = 1,
		/// <summary>
		/// Allow CutCommand.
		/// </summary>
		Cut = 2,
		/// <summary>
		/// Allow paste command.
		/// </summary>
		Paste = 4,
		/// <summary>
		/// Allow Delete command.
		/// </summary>
		Delete = 8,
		/// <summary>
		/// Allow Copy,Cut,Paste and Delete command.
		/// </summary>
		All = Copy | Cut | Paste | Delete
	}
}
