/*
 * Pairs a name with an object; the constructor passes the object through
 * RuntimeHelpers.GetObjectValue, which copies boxed value types.
 */
using System.Windows.Forms;

using System.Runtime.CompilerServices;

namespace BELNONOR
{
    public class FieldStub
    {
            public string name;
            public object field;

            public FieldStub(string name, object field)
            {
                this.name = name;
                this.field = RuntimeHelpers.GetObjectValue(field);
            }
    }
}
