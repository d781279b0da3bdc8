/*
 * An enumerable node list with a Count; there is no indexer, so items are reached by enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace com.solvaria.interfaces
{
  public interface IopenBELNONORXmlNodeList : IEnumerable<IopenBELNONORXmlNode>, IEnumerable
  {
    int Count { get; }
  }
}
