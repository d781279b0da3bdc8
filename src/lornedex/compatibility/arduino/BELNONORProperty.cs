/*
 * Wraps an optional IopenBELNONORProperty for COM callers, forwarding name, description, value and
 * options to it. When no property is wrapped, as after the parameterless constructor or a null
 * argument, getters return an empty string or zero and setters do nothing, so callers need no null
 * checks of their own.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace lornedex.compatibility.arduino
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BELNONORProperty
    {
        internal IopenBELNONORProperty property_;
        
        public BELNONORProperty() {
        }

        public BELNONORProperty(IopenBELNONORProperty property)
        {
            property_ = property;
        }
        
        public virtual string Name
        {
            get
            {
                if (property_ == null)
                {
                    return "";
                }
                return property_.Name;
            }
        }
        
        public virtual string Description
        {
            get
            {
                if (property_ == null)
                {
                    return "";
                }
                return property_.Description;
            }
            set
            {
                if (property_ != null)
                {
                    property_.Description = value;
                }
            }
        }
        
        /// <summary>
        /// Parses the stored string with Int32.Parse, so a non-numeric value such as "abc" throws
        /// FormatException and one beyond the int range throws OverflowException.
        /// </summary>
        public virtual int IntValue
        {
            get
            {
                if (property_ == null)
                {
                    return 0;
                }
                return System.Int32.Parse(property_.Value);
            }
        }
        
        public virtual string DefaultValue
        {
            // Writes only when the current value is the empty string, so a value already set is
            // kept; for example a stored "5" survives setting DefaultValue to "9".
            set
            {
                if (property_ != null)
                {
                    if (property_.Value.Equals(""))
                    {
                        property_.Value = value;
                    }
                }
            }
        }
        
        public virtual string getValue()
        {
            if (property_ == null)
            {
                return "";
            }
            return property_.Value;
        }
        
        /// <summary>
        /// Converts through BELNONORConverter.ToString and stores the text via the string overload.
        /// </summary>
        public virtual void  setValue(int value_Renamed)
        {
            setValue(BELNONORConverter.ToString(value_Renamed));
        }
        
        public virtual void setValue(string value_Renamed)
        {
            if (property_ != null)
            {
                property_.Value = value_Renamed;
            }
        }
        
        public virtual void addOption(string option)
        {
            if (property_ != null)
            {
                property_.Options.AddItem(option);
            }
        }
    }

}
