/*
 * An XML document that loads from a file or a string, is queried with xmlQuery strings, creates
 * element, attribute and text nodes, and turns back into a string through GetXml.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORXmlDocument
  {
    void Load(string filename);

    void LoadXml(string xml);

    IopenBELNONORXmlNodeList SelectNodes(string xmlQuery);

    IopenBELNONORXmlNode SelectSingleNode(string xmlQuery);

    IopenBELNONORXmlNode CreateNode(string name);

    IopenBELNONORXmlNode CreateAttribute(string name);

    IopenBELNONORXmlNode CreateTextNode(string name, string value);

    IopenBELNONORXmlNode DocumentElement { get; }

    string GetXml();
  }
}
