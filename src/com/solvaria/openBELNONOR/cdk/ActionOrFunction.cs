/*
 * Base for the actions and functions of a BreadboardComponent. It reads typed settings from an
 * IopenNorroTo property set, tracks listeners for its runtime Value, and leaves wiring, sweeping
 * and stepping to subclasses. Each getter looks a property up by name, converts its text through
 * BELNONORConverter, and returns a default (null, empty text or 0) on any failure instead of
 * throwing. Listeners are added lazily, are told the current Value when they register, and are
 * dropped by ripup or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.openBELNONOR.cdk;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;
using com.solvaria.openBELNONOR.cdk.Animation;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;


namespace com.solvaria.openBELNONOR.cdk
{
	/// <summary>
	/// An ActionOrFunction is the abstract base class for ActionFunctions.
	/// Common need properties like an Evaluator, binding to the props,
	/// and getPins methods are located here.
	/// </summary>
    [ComVisible(true)]
    public abstract class ActionOrFunction
    {
        IopenNorroTo props;

        public ActionOrFunction(BreadboardComponent parent, IopenNorroTo props)
        {
            // Assigned first because getString below reads props; the instanced name is computed
            // once, here.
            this.props = props;
            this.parent = parent;
            propertyName = parent.CreateInstancedName(getString("Name"));
		}

        public string Name
        {
            // Adds a leading @ only when it is missing: "speed" gives "@speed", while "@speed" is
            // returned unchanged.
            get { return propertyName.StartsWith("@") ? propertyName : "@" + propertyName; }
        }

        public virtual bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        { return false; }
        public virtual bool draw() { return false; }

        public virtual void ripup()
        {
            listeners = null;
        }

        protected Evaluator getEvaluator(string name)
        {
            try
            {
                string value = props.getNamedProperty(name).Value;
                // A missing property or any other exception yields null, the same result as a
                // property whose value is null.
                return value == null ? null : new Evaluator(this, value);
            }
            catch
            {
            }
			return null;
		}

		protected string getString(string name) {
			IopenBELNONORProperty p = props.getNamedProperty(name);
			// Only a missing property maps to an empty string; a present property whose Value is
			// null returns null.
			return p==null? "": p.Value;
		}

		protected double getRange(string name) {
			try {
				return BELNONORConverter.RangePropertyValue(props.getNamedProperty(name).Value);
			} catch { 
			}
			return 0;
		}

		protected double getDouble(string name) {
			try {
				return BELNONORConverter.ToDouble(props.getNamedProperty(name).Value);
			} catch {
			}
			return 0;
		}

		protected double getTime(string name) {
			try {
                // Upper-cases the text before converting it; a missing property or a null value
                // lands in the catch and returns 0.
                return BELNONORConverter.TimePropertyValue( props.getNamedProperty(name).Value.ToUpper() );
			} catch {
			}
            return 0;
        }

        protected int getPin(string name)
        {
            try
            {
                string value = props.getNamedProperty(name).Value;
                value = value.ToUpper();
                // PIN is tested before P because "PIN7" also starts with P; "pin7", "P7" and "7"
                // all give 7, while any failure gives 0, which cannot be told apart from pin 0.
                if (value.StartsWith("PIN"))
                {
                    return BELNONORConverter.ToInt32(value.Substring(3));            
                }
                if (value.StartsWith("P"))
                {
                    return BELNONORConverter.ToInt32(value.Substring(1));
                }
                return BELNONORConverter.ToInt32(value);
            }
            catch
            {}
            
            return 0;
        }

        public void Dispose()
        {
            // Unlike ripup, Dispose also empties the list and releases the parent reference.
            if (listeners != null) listeners.Clear();
            listeners = null;
            parent = null;
            }

        protected BreadboardComponent parent;
        string propertyName;
        List<IRuntimePropertyChangedListener> listeners;

        public void AddChangeListener(IRuntimePropertyChangedListener listener)
        {
            if (listeners == null) listeners = new List<IRuntimePropertyChangedListener>();

            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
                // Pushes the current Value at once so a new listener starts in sync; a listener
                // already in the list is neither added twice nor notified again.
                listener.RuntimePropertyChanged(null, Value);
            }
        }

        public void NotifyChanged(double value)
        {
            // Does nothing before the first listener is added and after ripup or Dispose.
            if (listeners != null)
                foreach (IRuntimePropertyChangedListener l in listeners) 
                    l.RuntimePropertyChanged(null, value);
        }

        public virtual double Value { get; set; }
        public abstract bool changed();
        public abstract void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<string, Widget> widgets, IopenNorroTo properties);
        public abstract bool sweepPins(double elapsedTime);
        public abstract double step(double elapsed, IopenBELNONORStepInfo info);
    }
}
