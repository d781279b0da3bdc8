/*
 * Declares overridable accessors for named string, int and int-array properties; the base versions
 * keep no data, so getProperty always returns null and getPropertyInt always returns -1.
 */
using System.Runtime.InteropServices;

namespace com.lornedex.util
{
    [ComVisible(true)]
    public class PropertyBag
    {
        public virtual void addProperty(string name, string value)
        {
        }
        public virtual void addProperty(string name, int value)
        {
        }
        public virtual void addProperty(string name, int[] value)
        {
        }

        public virtual string getProperty(string name)
        {
            return null;
        }

        public virtual int getPropertyInt(string name){
            return -1;
        }
    }

}
