/*
 * Base for interactive SVG widgets that hold a double Value and a set of actions keyed by name. A
 * new Value, or any Value after ripup, is flagged as changed. If a component is set through
 * parent, the actions are also passed to its evaluateActions. The handle* methods shift mouse
 * events into frame coordinates and hit-test them against the frame bounds. Hits go to the
 * overridable Mouse* hooks, and key handlers compare KeyCode with the ASCII argument.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    [ComVisible(true)]
    public abstract class Widget 
    {
        protected IopenVBBSVGFrame frame;

        public void Dispose()
        {
            if (actionListeners != null)
            {
                foreach (ActionOrFunction ax in actionListeners.Values)
                {
                    ax.Dispose();
                }
                actionListeners.Clear();
                actionListeners = null;
            }
            bb = null;
            frame = null;
        }

        public int KeyCode 
        {
            get; 
            set;
        }



        protected String _name = null;

        public Widget(String name, IopenVBBSVGFrame frame)
        {
            this._name = name;
            this.frame = frame;
            actionListeners = new Dictionary<string, ActionOrFunction>();
            // A KeyCode of -1 matches only an ASCII argument of -1.
            KeyCode = -1;

        }

        public virtual void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, IopenNorroTo properties)
        {
        }

        public String Name { get { return _name; } }


        /// <summary>
        /// Keyed by Name: adding an action whose name is already present replaces the earlier one.
        /// </summary>
        public void addActionListener(ActionOrFunction act)
        {
            if (actionListeners.ContainsKey(act.Name))
            {
                actionListeners.Remove(act.Name);
            }
            actionListeners.Add(act.Name, act);
        }

        private IRectangle r;

        private BreadboardComponent bb;
        /// <summary>
        /// Write-only. Until it is set, Value changes still flag Changed() but notify no actions.
        /// </summary>
        public BreadboardComponent parent
        {
            set { bb = value; }
        }

        private double val;

        /// <summary>
        /// Stores the value without change detection or notification; the slider subclasses
        /// override it to move their knob and also assign Value.
        /// </summary>
        public virtual double InitialValue
        {
            set
            {
                val = value;
            }
        }

        private bool _valueChanged = false;

        /// <summary>
        /// Reports a pending change once: the first call after a change returns true and clears the
        /// flag, later calls return false.
        /// </summary>
        public virtual bool Changed()
        {
            if (_valueChanged)
            {
                _valueChanged = false;
                return true;
            }
            return false;
        }

        private Dictionary<String, ActionOrFunction> actionListeners;

        /// <summary>
        /// Starts false. ripup sets it, so the next Value assignment notifies even when the number
        /// is unchanged.
        /// </summary>
        private bool isFirst;


        public double Value
        {
            get
            {
                return val;
            }
            set
            {
      
                // Exact double comparison: setting 0.5 twice notifies once, but 0.5 then 0.5000001
                // notifies twice.
                if (isFirst || (value != val))
                {
                    isFirst = false;
                    _valueChanged = true;
                    val = value;
                    if (bb != null)
                    {
                        bb.evaluateActions(actionListeners);
                    }
                }
            }
        }


        public int getHeight
        {
            get
            {
                // Reads the bounds cached by the last transposeEvent; if reading fails, as before
                // any mouse event has filled r, this returns 0.
                try
                {
                    return r.Height;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        public int getWidth
        {
            get
            {
                try
                {
                    return r.Width;
                }

                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        public virtual void MousePressed(MouseEvent e)
        {
        }

        /// <summary>
        /// Caches the frame's current bounds in r for intersects, getWidth and getHeight, and
        /// shifts the event so that (0, 0) is the frame's top-left. The bounds argument is not
        /// used. A click at (150, 80) on a frame at (100, 50) becomes (50, 30).
        /// </summary>
        private MouseEvent transposeEvent(MouseEvent e, IRectangle bounds)
        {
            r = frame.Bounds;
            return new MouseEvent((e.X - r.Left), (e.Y - r.Top), e.Button);
        }

        public virtual Boolean handleMousePressed(MouseEvent e, IRectangle bounds)
        {
            e = transposeEvent(e, bounds);
            if (intersects(e.X, e.Y))
            {
                MousePressed(e);
                return true;
            }
            return false;
        }

        public virtual Boolean handleKeyPressed(int keyCode, int ASCII)
        {
            Boolean used = false;

            if (this.KeyCode == ASCII)
            {
                KeyPressed(ASCII);
                used = true;
            }

            return used;
        }

        public virtual void KeyPressed(int ASCII)
        { }

        public virtual void KeyReleased(int ASCII)
        {
        }

        public virtual Boolean handleKeyReleased(int keyCode, int ASCII)
        {
            Boolean used = false;

            if (this.KeyCode == ASCII)
            {
                KeyReleased(ASCII);
                used = true;
            }

            return used;
        }

        public virtual void MouseReleased(MouseEvent e)
        { }

        public virtual Boolean handlemouseReleased(MouseEvent e, IRectangle bounds)
        {
            e = transposeEvent(e, bounds);
            if (intersects(e.X, e.Y))
            {
                MouseReleased(e);
                return true;
            }
            return false;
        }

        public virtual void MouseDragged(MouseEvent e)
        { }

        public virtual Boolean handlemouseDragged(MouseEvent e, IRectangle bounds)
        {
            e = transposeEvent(e, bounds);
            if (intersects(e.X, e.Y))
            {
                MouseDragged(e);
                return true;
            }
            return false;
        }

        public virtual void MouseMoved(MouseEvent e)
        { }

        public virtual Boolean handlemouseMoved(MouseEvent e, IRectangle bounds)
        {
            e = transposeEvent(e, bounds);
            if (intersects(e.X, e.Y))
            {
                MouseMoved(e);
                return true;
            }
            return false;
        }

        public Boolean intersects(int x, int y)
        {
            // Strict bounds: points on an edge, such as x 0 or x equal to the width, are misses.
            return (x > 0 && x < r.Width && y > 0 && y < r.Height);
        }

        public virtual void ripup()
        {
            isFirst = true;
        }

        public void HandleRequest(String message)
        {
            // double.Parse uses the current culture and throws on text that is not a number,
            // leaving Value unchanged.
            Value = double.Parse(message);
        }
    }
}
