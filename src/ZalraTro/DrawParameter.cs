/*
 * Named drawing parameters carry colour, opacity and intensity, and any value left unset is
 * inherited from a child parameter. The child is found by name in a dictionary that all parameters
 * share. At the end of the chain the defaults apply: opacity 255, intensity 100 and the engine's
 * transparent colour. InsertLookups links a parameter into that shared map. Each setter then
 * notifies the parameter's own listeners, and through notifyListeners also every parameter that
 * names it as its child. DrawOptions is a plain holder of options with no behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraTro;
using com.solvaria.interfaces;

namespace ZalraTro
{
    public class DrawOptions
    {
        public bool direct;
        public bool links;
        public int offsetX;
        public int offsetY;
    }


    public class DrawParameter
    {

        private const int COLORRGB_UNSET = -1; // a value we can use to indicate the color has not been set. 
        private const int OPACITY_UNSET = -1; // HIDEUS - what we are really after is making sure something on top takes precedence over something defined lower
        /// <summary>
        /// Returned when no parameter along the child chain has set an opacity.
        /// </summary>
        private const int OPACITY_DEFAULT = 255;
        private const int INTENSITY_UNSET = -1; // HIDEUS - what we are really after is making sure something on top takes precedence over something defined lower
        /// <summary>
        /// Returned when no parameter along the child chain has set an intensity.
        /// </summary>
        private const int INTENSITY_DEFAULT = 100;
        /// <summary>
        /// Null means unset, and GetColorRGB then searches down the child chain.
        /// </summary>
        private com.solvaria.interfaces.IColor colorRGB_;
        /// <summary>
        /// The getter treats -1 as unset, so assigning -1 through Opacity makes this parameter
        /// inherit again.
        /// </summary>
        private int opacity_ = OPACITY_UNSET;
        private int intensity_ = INTENSITY_UNSET;

        private string name_;
        /// <summary>
        /// Names the parameter that unset values are inherited from; it is resolved by key in
        /// paramRepository_ on every access.
        /// </summary>
        private string child_;

        /// <summary>
        /// Receives changes made to this parameter and, through the recursion in notifyListeners,
        /// changes made to any parameter it inherits from.
        /// </summary>
        private List<IDrawParameterChanged> listenerList = new List<IDrawParameterChanged>();
        /// <summary>
        /// Shared map filled by InsertLookups. Child reads it directly, so a parameter with a
        /// non-empty child name needs InsertLookups to have run first.
        /// </summary>
        private Dictionary<string, DrawParameter> paramRepository_;

        public DrawParameter(string name, string child)
        {
            name_ = name;
            child_ = child;
        }

        public void InsertLookups(Dictionary<string, DrawParameter> @params)
        {

            // Stores the shared map and registers this parameter under its @-prefixed Name,
            // replacing any earlier entry with that key, so the last parameter inserted under a
            // name wins.
            paramRepository_ = @params;


            if (@params.ContainsKey(Name))
            {
                @params.Remove(Name);
            }
            @params.Add(Name, this);

        }

        public void addListener(IDrawParameterChanged listener)
        {
            try
            {
                this.listenerList.Add(listener);
            }
            catch (Exception)
            {
            }
        }

        public int Intensity
        {
            set
            {
                // now update me and all children
                intensity_ = value;
                this.notifyListeners();
            }

            get
            {
                // Uses the own value if set, else the child's value, else 100. For example, A
                // (unset) with child B at 70 gives 70; if B is missing from the map, A gives 100.
                if (intensity_ == INTENSITY_UNSET)
                {
                    if (Child == null)
                    {
                        return INTENSITY_DEFAULT;
                    }
                    return Child.Intensity;
                }
                else
                {
                    return intensity_;
                }
            }
        }

        public int Opacity
        {
            set
            {
                // now update me and all children
                opacity_ = value;
                this.notifyListeners();
            }

            get
            {
                // Resolves opacity along the same chain as Intensity, falling back to 255.
                if (opacity_ == OPACITY_UNSET)
                {
                    if (Child == null)
                    {
                        return OPACITY_DEFAULT;
                    }
                    return Child.Opacity;
                }
                else
                {
                    return opacity_;
                }
            }
        }

        public IColor GetColorRGB(IDrawParameterChanged colorListener)
        {
            // The listener is registered only on the parameter that actually holds the colour, so
            // later changes to that colour reach it. When no parameter in the chain holds one, the
            // transparent colour is returned and the listener is registered nowhere.
            if (colorRGB_ == null)
            {
                if (Child == null)
                {
                    return GraphicEngine.GX.ColorTransparent;
                }
                return (Child.GetColorRGB(colorListener));
            }
            else
            {
                // The Contains check stops repeated lookups from adding the same listener twice;
                // addListener makes no such check.
                if (!this.listenerList.Contains(colorListener))
                {
                    this.listenerList.Add(colorListener);
                }
                return colorRGB_;
            }
        }

        /// <summary>
        /// Write-only; reads go through GetColorRGB so that the reader can be registered as a
        /// listener.
        /// </summary>
        public IColor ColorRGB
        {
            set
            {
                colorRGB_ = value;
                this.notifyListeners();
            }
        }

        public string Name
        {
            get
            {
                // The @ prefix is added when absent, so the names x and @x give the same key.
                if (name_.StartsWith("@"))
                {
                    return name_;
                }
                return "@" + name_;
            }
        }

        public string ChildName
        {
            get
            {

                // A null or empty child name means no inheritance. It yields an empty string,
                // which never equals any Name because Name always starts with @.
                if (String.IsNullOrEmpty(child_))
                {
                    return "";
                }

                if (child_.StartsWith("@"))
                {
                    return child_;
                }
                return "@" + child_;
            }
        }

        public DrawParameter Child
        {
            get
            {
                if (String.IsNullOrEmpty(child_))
                {
                    return null;
                }

                // Looked up on every call, so a child inserted or replaced later is picked up
                // without relinking; a missing key gives null, and the defaults then apply.
                if (paramRepository_.ContainsKey(this.ChildName))
                {
                    return paramRepository_[this.ChildName];
                }

                return null;
            }
        }

        public void notifyListeners()
        {
            // Listeners of this parameter run first. The call then recurses into each parameter
            // naming this one as its child, so a change on B reaches A's listeners when A's child
            // is B, and then the listeners of anything whose child is A.
            foreach (IDrawParameterChanged d in this.listenerList)
            {
                d.parameterChanged(this);
            }

            // The parameters that inherit from this one are those of the same repository naming
            // it as their child.
            if (paramRepository_ != null)
            {
                foreach (DrawParameter dp in paramRepository_.Values)
                {
                    if (dp.ChildName == this.Name)
                    {
                        dp.notifyListeners();
                    }
                }
            }
        }
    }
}
