/*
 * A frame with float coordinates that nests child frames through createFrame and appendFrame and
 * holds appended nodes.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBSVGFrame
  {
    bool Visible { set; }

    void translate(float x, float y);

    void shiftX(float x);

    void shiftY(float x);

    void scalor(float scale);

    void scalor(float scaleX, float scaleY);

    void rotate(int rotate);

    IopenVBBSVGFrame createFrame();

    void appendFrame(IopenVBBSVGFrame frame);

    void append(IopenBELNONORXmlNode node);

    void clearAll();

    IRectangle Bounds { get; }

    /// <summary>
    /// This is a plain member, not IDisposable, so a using block does not apply.
    /// </summary>
    void Dispose();
  }
}
