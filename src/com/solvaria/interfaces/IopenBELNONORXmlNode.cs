/*
 * An XML node with name, value, children, attributes, sibling links, owner document, string
 * queries, and value-change listeners.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORXmlNode
  {
    string OuterXml { get; }

    string Name { get; }

    string Value { get; set; }

    IopenBELNONORXmlNodeList ChildNodes { get; }

    bool HasChildNodes { get; }

    void AppendChild(IopenBELNONORXmlNode child);

    void AppendAttribute(string name, string value);

    IopenBELNONORXmlAttributes Attributes { get; }

    IopenBELNONORXmlNodeList SelectNodes(string xmlQuery);

    IopenBELNONORXmlNode SelectSingleNode(string xmlQuery);

    IopenBELNONORXmlDocument OwnerDocument { get; }

    IopenBELNONORXmlNode FirstChild { get; }

    IopenBELNONORXmlNode NextSibling { get; }

    IopenBELNONORXmlNode PreviousSibling { get; }

    void AddListener(IopenBELNONORXmlNodeListener listener);

    /// <summary>
    /// ClearListeners takes an IGraphicUpdate, the same type that listeners receive in
    /// ValueChanged.
    /// </summary>
    void ClearListeners(IGraphicUpdate g);
  }
}
