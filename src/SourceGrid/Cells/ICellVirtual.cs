using System;

namespace SourceGrid.Cells
{
	/// <summary>
	/// Represents a interface of CellVirtual object.
	/// </summary>
	public interface ICellVirtual
	{
		/// <summary>
		/// The Editor for this cell
		/// </summary>
		SourceGrid.Cells.Editors.EditorBase Editor  {get;set;}
		/// <summary>
		/// Controller Container.
		/// </summary>
		SourceGrid.Cells.Controllers.ControllerContainer Controller { get; }
		/// <summary>
		/// Add a controller to this cell
		/// </summary>
		/// <param name="controller"></param>
		void AddController(SourceGrid.Cells.Controllers.IController controller);
		/// <summary>
		/// Remove a controller from this cell
		/// </summary>
		/// <param name="controller"></param>
		void RemoveController(SourceGrid.Cells.Controllers.IController controller);
		/// <summary>
		/// Find a controller.
		/// </summary>
		/// <param name="pControllerType"></param>
		/// <returns>Returns null if the controller was not found.</returns>
		SourceGrid.Cells.Controllers.IController FindController(System.Type pControllerType);
		/// <summary>
		/// The view for this cell.
		/// </summary>
		SourceGrid.Cells.Views.IView View  {get;set;}
		/// <summary>
		/// Model Container.
		/// </summary>
		SourceGrid.Cells.Models.ModelContainer Model  {get;set;}
		/// <summary>
		/// Create a new CellVirtual with the same properties of this cell.
		/// </summary>
		/// <returns></returns>
		ICellVirtual Copy();
	}
}
