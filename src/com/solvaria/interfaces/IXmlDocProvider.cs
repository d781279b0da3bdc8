using System.Collections.Generic;

namespace com.solvaria.interfaces
{
  /// <summary>
  /// An Xml string, and a builder that makes XML from documents keyed by name.
  /// </summary>
  public interface IXmlDocProvider
  {
    string Xml { get; }

    string createXml(Dictionary<string, IopenBELNONORXmlDocument> properties);
  }
}
