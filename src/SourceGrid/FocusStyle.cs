using System;

namespace SourceGrid
{
	/// <summary>
	/// Indicate the behavior when the grid receive or lost focus.
	/// </summary>
	[Flags]
	public enum FocusStyle
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// When grid lost focus, remove the FocusCell
		/// </summary>
		RemoveFocusCellOnLeave = 1,
		/// <summary>
		/// When grid lost focus, remove the SelectedCells
		/// </summary>
		RemoveSelectionOnLeave = 2,
		/// <summary>
		/// When grid received focus, focus the first available cell if any cells are not focusable.
		/// </summary>
		FocusFirstCellOnEnter = 4,
		/// <summary>
		/// RemoveFocusCellOnLeave | FocusFirstCellOnEnter
		/// </summary>
		Default = RemoveFocusCellOnLeave | FocusFirstCellOnEnter
	}
}
