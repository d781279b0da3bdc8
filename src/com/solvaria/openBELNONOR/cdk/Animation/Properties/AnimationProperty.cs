/*
 * Base for named animation properties that keep a list of actions to notify. notifyListeners calls
 * changed() on each registered action. Dispose disposes them, clears and drops the list and the
 * parent reference. The constructor asks the parent component for an instanced name, and Name
 * always returns it with a leading "@".
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.cdk.Animation.Properties
{
    [ComVisible(true)]
    public abstract class AnimationProperty
    {
        private String propertyName;

        private List<com.solvaria.openBELNONOR.cdk.Animation.Actions.Action> listeners = new List<com.solvaria.openBELNONOR.cdk.Animation.Actions.Action>();

        protected BreadboardComponent parent;

        public void Dispose()
        {
            if (listeners != null)
            {
                foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action ax in listeners)
                    ax.Dispose();
                listeners.Clear();
                // The list is null from here on, so addChangeListener and notifyListeners must not
                // be called after Dispose.
                listeners = null;
            }
            parent = null;

        }

        public AnimationProperty(BreadboardComponent parent, String propertyName)
        {
            
            this.propertyName = parent.CreateInstancedName(propertyName);
            this.parent = parent;
        }
        public String Name
        {
            get
            {
                // Adds the prefix only when missing: "lamp" and "@lamp" both read as "@lamp".
                if (propertyName.StartsWith("@"))
                {
                    return propertyName;
                }
                else
                {
                    return "@" + propertyName;
                }
            }
        }

        public void notifyListeners()
        {
            foreach (com.solvaria.openBELNONOR.cdk.Animation.Actions.Action a in listeners)
            {
                a.changed();
            }
        }

        public abstract void changed();

        public void addChangeListener(com.solvaria.openBELNONOR.cdk.Animation.Actions.Action listener)
        {
            listeners.Add(listener);
        }
        public abstract void linkProperty(IopenVBBSVG svg);
   }
}
