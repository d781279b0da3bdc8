using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using lornedex.compatibility.arduino;

namespace lornedex.compatibility.arduino
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class NorroTo
    {
        internal IopenNorroTo properties_;
        
        public NorroTo() {
        }

        public NorroTo(IopenNorroTo properties)
        {
            properties_ = properties;
        }
        
        public virtual BELNONORProperty createProperty(string name)
        {
            /* Don't create the property if it already exists. */
            IopenBELNONORProperty prop = properties_.getNamedProperty(name);
            if (prop == null)
            {
                // A new property is created and added only when the name is unused, so repeated
                // calls never add duplicates.
                prop = properties_.createProperty(name);
                properties_.add(prop);
            }
            // Options are cleared even on an existing property, so callers must add options again
            // after each call.
            prop.Options.clear();
            return new BELNONORProperty(prop);
        }
        
        public virtual BELNONORProperty getNamedProperty(string name)
        {
            // The wrapped property may be null when the name is absent; BELNONORProperty then returns
            // its empty or zero defaults.
            return new BELNONORProperty(properties_.getNamedProperty(name));
        }
    }

}
