namespace SourceGrid.Cells.Models
{
	/// <summary>
	/// Generic Interface for models that works with a value, for example the Value, and ValueInvariant models
	/// </summary>
	public interface IValueModel : IModel
	{
		/// <summary>
		/// Returns the value.
		/// See Also: ValueModel ValueInvariantModel
		/// </summary>
		/// <param name="cellContext"></param>
		/// <returns></returns>
		object GetValue(CellContext cellContext);

		/// <summary>
		/// Sets a value.
		/// </summary>
		/// <param name="cellContext"></param>
		/// <param name="p_Value"></param>
		void SetValue(CellContext cellContext, object p_Value);
	}
}
