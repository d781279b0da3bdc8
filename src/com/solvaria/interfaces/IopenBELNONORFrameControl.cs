/*
 * A drawing frame that can be shown or hidden, translated, shifted, scaled uniformly or per axis,
 * rotated by whole degrees, filled with XML nodes and nested.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORFrameControl
  {
    void setvisible(bool visible);

    void translate(double x, double y);

    void shiftX(double x);

    void shiftY(double y);

    void scalor(double scaled);

    void scalor(double scaleX, double scaleY);

    void rotate(int angle);

    void append(IopenBELNONORXmlNode node);

    void clearAll();

    IopenBELNONORFrameControl createFrame();

    IRectangle Bounds { get; }

    /// <summary>
    /// Dispose is declared here directly, not inherited from IDisposable, so a using block will not
    /// call it.
    /// </summary>
    void Dispose();
  }
}
