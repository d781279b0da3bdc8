/*
 * Keeps the ordered list of placed components and provides lookup, placement, deletion, reordering
 * and XML reading and writing over it. List order is the drawing and z-order. Editing calls that
 * take an undo manager first record a shallow copy of the list, and Undo swaps such a copy back
 * in. Because of this, the same Component objects are shared between the live list and saved
 * copies. Drawing, resetting, visibility, publishing and disposal simply pass on to each component
 * in list order.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using com.solvaria.parameters;

namespace BELNONOR.Core
{
    public class Components : IOpenBELNONORCollection, IUndoActionListener  {
        /// <summary>
        /// draw and xml walk this list from index 0 upward, so index 0 comes first and the last
        /// element last; the z-order methods only move items within it.
        /// </summary>
        protected List<Component> myComponents;
        protected double myAutozoom;
        protected int myAutoLeft;
        protected int myAutoTop;

        IVBBApp BELNONORApp;
        public Components(IVBBApp BELNONORApp) {
            this.BELNONORApp = BELNONORApp;
            myComponents = new List<Component>();
        }

        /// <summary>
        /// Disposes each component and empties the list, whereas destructor only unloads each one
        /// and leaves the list filled.
        /// </summary>
        public void Dispose() {
            foreach (Component comp in myComponents) {
                comp.Dispose();
            }
            myComponents.Clear();
        }

        public void Finalise() {
            foreach (Component comp in myComponents) {
                comp.Finalise();
            }
        }

        public bool IsPublishing {
            set {
                foreach (Component comp in myComponents) {
                    comp.IsPublishing = value;
                }
            }
        }
        public List<Component> getNamedComponent(String name) {
            return getNamedComponent(new String[] { name });
        }

        /// <summary>
        /// Results are grouped by the order of names, then by list order; a name given twice adds
        /// its matches twice, and no match gives an empty list rather than null.
        /// </summary>
        public List<Component> getNamedComponent(string[] names) {
            var result = new List<Component>();
            foreach (String s in names ) {
                foreach (Component w in myComponents) {
                    if (w.Name == s) {
                        result.Add(w);
                    }
                }
            }
            return result;
        }

        public virtual Properties getContainerProperties() {
            return null;
        }

        public List<Component> ComponentList {
            get { return myComponents; }
        }
        public List<IopenBELNONORInterface> getIComponents() {
            var result = new List<IopenBELNONORInterface>();
            foreach (Component comp in myComponents) {
                result.Add(comp.BELNONORComponent);
            }
            return result;
        }
        /// <summary>
        /// The snapshot is recorded before the move, even when the component is not in the list, so
        /// such a call still leaves an undo entry.
        /// </summary>
        public void ChangeZorder(IUndoManager manager, ZOrderAction action, Component o)
        {
            manager.AppendUndo(UndoableAction.ComponentZOrder, this, CloneComponents());
            switch (action)
            {
                case ZOrderAction.BringToFront:
                    BringToFront(o);
                    break;
                case ZOrderAction.SendToBack:
                    SendToBack(o);
                    break;
                case ZOrderAction.BringForward:
                    BringForward(o);
                    break;
                case ZOrderAction.SendBackward:
                    SendBackward(o);
                    break;
            }
        }
        /// <summary>
        /// Moves one slot toward the end: [A,B,C] with A at index 0 becomes [B,C] after the remove,
        /// then [B,A,C] after inserting at 1. The last item stays where it is.
        /// </summary>
        private void BringForward(Component o)
        {
            if (myComponents.Contains(o))
            {
                int i = myComponents.IndexOf(o);
                if (i < myComponents.Count - 1)
                {
                    myComponents.Remove(o);
                    myComponents.Insert(i + 1, o);
                }
            }
        }
        /// <summary>
        /// Moves one slot toward index 0: [A,B,C] with C at index 2 becomes [A,C,B]; an item at
        /// index 0 stays put.
        /// </summary>
        private void SendBackward(Component o)
        {
            if (myComponents.Contains(o))
            {
                int i = myComponents.IndexOf(o);
                if (i != 0)
                {
                    myComponents.Remove(o);
                    myComponents.Insert(i - 1, o);
                }
            }
        }
        /// <summary>
        /// Moves the component to index 0, the first drawn position; a component not in the list is
        /// ignored.
        /// </summary>
        private void SendToBack(Component o)
        {
            if (myComponents.Contains(o))
            {
                myComponents.Remove(o);
                myComponents.Insert(0, o);
            }
        }
        /// <summary>
        /// Moves the component to the end, the last drawn position.
        /// </summary>
        private void BringToFront(Component o)
        {
            if (myComponents.Contains(o))
            {
                myComponents.Remove(o);
                myComponents.Add(o);
            }
        }

        /// <summary>
        /// Returns the first component in list order whose value for the named property equals the
        /// given string, or null when none does.
        /// </summary>
        public Component matchComponentPropertyValue(string propertyName, string propertyValue) {
            foreach (Component c in myComponents) {
                if (c.getPropertyValue(propertyName) == propertyValue)
                    return c;
            }
            return null;
        }
        /// <summary>
        /// Unlike Delete and DeleteComponents, this also unloads the component; it records no undo
        /// entry.
        /// </summary>
        public void removeMe(Component c) {

            myComponents.Remove(c);
            c.UnloadComponent();

        }

        /// <summary>
        /// New list holding the same Component objects, so it captures membership and order but not
        /// later changes inside a component.
        /// </summary>
        private ComponentsEdit CloneComponents() {
            ComponentsEdit clone = new ComponentsEdit();
            clone.Components = new List<Component>();
            clone.Components.AddRange(myComponents);
            return clone;
        }

        /// <summary>
        /// The foreach casts each entry to Component, so an entry of another type throws. Nothing
        /// is recorded for an empty list, and removed components are neither unloaded nor disposed.
        /// </summary>
        public void DeleteComponents(IUndoManager manager, List<IDXComponentCallback> deleteMe)
        {
            if (deleteMe.Count > 0)
            {
                manager.AppendUndo(UndoableAction.ComponentDelete, this, CloneComponents());
                foreach (Component comp in deleteMe)
                {
                    myComponents.Remove(comp);
                }
            }
        }

        public void resetAll() {
            foreach (Component comp in myComponents) {
                comp.reset_Renamed();
            }
        }

        public void draw() {
            foreach (Component comp in myComponents) {
                comp.draw();
            }
        }
        /// <summary>
        /// Each component writes itself one tab deeper inside a &lt;components&gt; element, in list
        /// order.
        /// </summary>
        public String xml(int tabDepth) {
            String sResult = new string('\t', tabDepth) + "<components>\r\n";
            foreach (Component comp in myComponents) {
                sResult += comp.xml(tabDepth + 1);
            }
            sResult += new string('\t', tabDepth) + "</components>\r\n";
            return sResult;
        }
        protected virtual Component createComponent() {
            return new Component(BELNONORApp);
        }
        /// <summary>
        /// A null manager adds the component without recording an undo entry.
        /// </summary>
        public void add(IUndoManager manager, Component addme)
        {
            if (manager != null)
            {
                manager.AppendUndo(UndoableAction.ComponentPlace, this, CloneComponents());
            }
            myComponents.Add(addme);
        }

        /// <summary>
        /// '//component' is an absolute XPath, so it matches component elements anywhere in the
        /// document that holds the node, not only beneath it. Only components whose constructorXML
        /// returns true are added, with an undo record through the breadboard's DesignSheet, and
        /// returned. The same offset is passed for both offset arguments.
        /// </summary>
        public List<IDXComponentCallback> parseXML(BreadBoard b, IopenBELNONORXmlNode components, IReferences refs, double offset, com.solvaria.interfaces.IDesignMods mods) {
            var result = new List<IDXComponentCallback>();
            foreach (IopenBELNONORXmlNode n in components.SelectNodes("//component")) {
                Component c = createComponent();
                if (c.constructorXML(this, b, n, refs, offset, offset, mods)) {
                    add(b.DesignSheet, c);
                    result.Add(c);
                }
            }
            return result;
        }

        public void updateAllRotateCoords() {
            foreach (Component c in myComponents) {
                c.doRotate();
            }
        }

        public int getAutoLeft { get { return myAutoLeft; } }

        public int getAutoTop { get { return myAutoTop; } }

        public double getAutoZoom { get { return myAutozoom; } }
        public bool Visible {
            set {
                foreach (Component c in myComponents) {
                    c.Visible = value;
                }
            }
        }

        /// <summary>
        /// The argument is a list position, not a stable id; it shifts when components are
        /// reordered, added or removed, and an index out of range throws.
        /// </summary>
        public Component GetComponent(int componentId) {
            return myComponents[componentId];
        }

        private IopenBELNONORInterface IOpenBELNONORCollection_item(int Index) {
            return myComponents[Index].BELNONORComponent;
        }

        IopenBELNONORInterface IOpenBELNONORCollection.getItem(int Index) {
            return IOpenBELNONORCollection_item(Index);
        }


        public void computeAutoZoom(int width, int height) {
        }

        /// <summary>
        /// -1 when the component is not in the list.
        /// </summary>
        public int getComponentId(Component c) {
            return myComponents.IndexOf(c);
        }


        /// <summary>
        /// Removes the component without unloading it or recording undo; an absent component is
        /// ignored.
        /// </summary>
        public void Delete(Component c) {
            myComponents.Remove(c);
        }

        public void destructor() {
            foreach (Component c in myComponents) {
                c.UnloadComponent();
            }
        }

        /// <summary>
        /// For the four component actions, the current list is recorded, under ComponentDelete in
        /// each case, and then replaced by the saved list object. A list obtained earlier from
        /// ComponentList therefore no longer reflects this collection. Other action kinds are
        /// ignored.
        /// </summary>
        public void Undo(IUndoManager manager, IUndoAction action)
        {
            switch (action.ActionToUndo)
            {
                case UndoableAction.ComponentPlace:
                case UndoableAction.ComponentDelete:
                case UndoableAction.ComponentMoveXY:
                case UndoableAction.ComponentZOrder:
                    manager.AppendUndo(UndoableAction.ComponentDelete, this, CloneComponents());
                    myComponents = ((ComponentsEdit)action.ActionParam).Components;
                    break;
            }
        }

        public int Count
        {
            get { return myComponents.Count; }
        }

        public string[] Devices
        {
            get { return null; }
        }

        /// <summary>
        /// Undo payload holding a list copy whose components are the same objects as in the live
        /// list, so disposing it disposes components that may still be placed.
        /// </summary>
        private class ComponentsEdit : IDisposable
        {
            public List<Component> Components { get; set; }
            public void Dispose()
            {
                foreach (Component comp in Components)
                {
                    comp.Dispose();
                }
                Components = null;
            }
        }
    }
}
