/*
 * The change callback a node sends, carrying the graphic update and the node.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORXmlNodeListener
  {
    void ValueChanged(IGraphicUpdate g, IopenBELNONORXmlNode node);
  }
}
