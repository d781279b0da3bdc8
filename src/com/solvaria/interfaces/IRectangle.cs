/*
 * An integer rectangle with settable Left, Top, Width and Height, and read-only CenterX, CenterY,
 * Bottom and Right.
 */
namespace com.solvaria.interfaces
{
  public interface IRectangle
  {
    int Left { get; set; }

    int Top { get; set; }

    int Width { get; set; }

    int Height { get; set; }

    bool Contains(IRectangle r);

    /// <summary>
    /// This overload takes double coordinates, although the edges are ints.
    /// </summary>
    bool Contains(double x, double y);

    void ScaleXY(double x, double y);

    IRectangle Intersection(IRectangle r);

    int CenterX { get; }

    int CenterY { get; }

    int Bottom { get; }

    int Right { get; }
  }
}
