using System;

namespace SourceGrid {
	/// <summary>
	/// Indicate the style of the selection mask, behavior of the cell's selection.
	/// </summary>
	[Flags]
	public enum SelectionMaskStyle 
	{
        /// <summary>
		/// None
		/// </summary>
		None = 0,
        /// <summary>
        /// The cell's selection effect are only drawn on the cell's with a View, and no controller intercepted the drawing.
        /// </summary>
        DrawOnlyInitializedCells = 1,
        /// <summary>
        /// The cell's selection effect are drawn above the cell, instead of drawing it around the cell. This parameter when attached to cells with transparent
        /// view, draw a semi-transparent rectangle above the cell.
        /// </summary>
        DrawSeletionOverCells = 2,
        /// <summary>
        /// Default: DrawSeletionOverCells
        /// </summary>
        Default = DrawSeletionOverCells
    }
}
