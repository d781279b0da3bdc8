namespace SourceGrid.Cells.Models
{
	/// <summary>
	/// Model used to get the check checked state of a CheckBox
	/// </summary>
	public interface ICheckBox : IModel
	{
		/// <summary>
		/// Returns the boolean value getted from the grid if any from the cellContext.
		/// Returns null if the cell is undetermined
		/// </summary>
		/// <param name="cellContext"></param>
		/// <returns></returns>
		CheckBoxStatus GetCheckBoxStatus(CellContext cellContext);

		/// <summary>
		/// Sets the value of a CheckBox
		/// </summary>
		/// <param name="cellContext"></param>
		/// <param name="pChecked"></param>
		void SetCheckedValue(CellContext cellContext, bool? pChecked);

	}
}
