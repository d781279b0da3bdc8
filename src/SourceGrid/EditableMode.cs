using System;

namespace SourceGrid
{
	/// <summary>
	/// Specifies all supported editable modes.
	/// </summary>
	[Flags]
	public enum EditableMode
	{
		/// <summary>
		/// Permit not editable.
		/// </summary>
		None = 0,
		/// <summary>
		/// Permit the edit of the cells when cursor is on it and key F2 has been pressed.
		/// </summary>
		F2Key = 1,
		/// <summary>
		/// Permit the edit of the cells on mouse double click.
		/// </summary>
		DoubleClick = 2,
		/// <summary>
		/// Permit the edit of the cells on mouse single click.
		/// </summary>
		SingleClick = 4,
		/// <summary>
		/// Permit the edit of the cells when cursor is on it and any key has been pressed.
		/// </summary>
		AnyKey = 8,
		/// <summary>
		/// Permit the edit of the cells when cell receive focus, for example on tab key.
		/// </summary>
		Focus = 16,
		/// <summary>
		/// Default: F2Key + DoubleClick + AnyKey
		/// </summary>
		Default = F2Key | DoubleClick | AnyKey
	}
}
