namespace SourceGrid
{
	/// <summary>
	/// Indicate the scroll mode for attached grids or controls
	/// </summary>
	public enum LinkedControlScrollMode
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// Scroll Only Vertical
		/// </summary>
		ScrollVertical = 1,
		/// <summary>
		/// Scroll Only Horizontal
		/// </summary>
		ScrollHorizontal = 2,
		/// <summary>
		/// Scroll Vertical and Horizontal
		/// </summary>
		ScrollBoth = 3,
		/// <summary>
		/// Based on position setting of the linked grid. (PositionOnTopLeft, PositionOnTopRight, PositionOnBottomLeft, PositionOnBottomRight)
		/// </summary>
		BasedOnPosition = 4
	}
}
