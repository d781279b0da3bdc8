/*
 * An enumerable set of attribute nodes with lookup by name; implementers must supply both the
 * generic and the non-generic GetEnumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace com.solvaria.interfaces
{
  public interface IopenBELNONORXmlAttributes : IEnumerable<IopenBELNONORXmlNode>, IEnumerable
  {
    IopenBELNONORXmlNode GetNamedItem(string name);
  }
}
