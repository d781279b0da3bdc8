using System.Drawing;

namespace SourceGrid.Cells.Models
{
	/// <summary>
	/// ModelImage interface for models returning an image object
	/// </summary>
	public interface IImage : IModel
	{
		/// <summary>
		/// Returns the image().
		/// </summary>
		/// <param name="cellContext"></param>
		/// <returns></returns>
		Image GetImage(CellContext cellContext);
	}
}
