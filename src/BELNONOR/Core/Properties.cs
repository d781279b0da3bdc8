/*
 * Holds a component's or breadboard's properties in a dictionary keyed by name, with at most one
 * property per name. The properties are loaded from a <properties> XML element and written back
 * out in the same form. They can be overridden by values from XML or from another collection.
 * Value changes reach propertyChanged, which forwards to the owning component or breadboard only
 * after ResumeChange, only when an owner is set and only while the application is not running.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
    public class Properties : IopenNorroTo, IDisposable{
        private String myCustomEditor;
        private String myInitialiser;
        /// <summary>
        /// Keyed by each property's Name at the moment it was added; renaming a property later does
        /// not re-key it.
        /// </summary>
        private Dictionary<string, IopenBELNONORProperty> myProperties = new Dictionary<string, IopenBELNONORProperty>();
        private Component myComponent;
        private BreadBoard myBreadboard;

        IVBBApp BELNONORApp;
        /// <summary>
        /// Starts false, so propertyChanged does nothing until ResumeChange has been called.
        /// </summary>
        private bool _changeEventActive;

        public Properties(IVBBApp BELNONORApp, String xml, com.solvaria.interfaces.IPlatformToolkit toolkit) {
            this.BELNONORApp = BELNONORApp;
            constructFromXML(xml, toolkit);
        }

        public Properties(IVBBApp BELNONORApp) {
            this.BELNONORApp = BELNONORApp;
        }
        public void ResumeChange() {
            _changeEventActive = true;
        }

        public void SuspendChange() {
            _changeEventActive = false;
        }

        public void constructorBB(BreadBoard bb) {
            myBreadboard = bb;
        }
        public void constructor(Component comp) {
            myComponent = comp;
        }
        /// <summary>
        /// When both a component and a breadboard are set, both are notified; while the application
        /// is running nothing is forwarded.
        /// </summary>
        public void propertyChanged() {
            if (!_changeEventActive)
                return;
            if ((myComponent == null) && ( myBreadboard == null))
                return;
            if (!BELNONORApp.isRunning) {
                if (myComponent != null) {
                    myComponent.propertyChanged();
                } 
                if (myBreadboard != null) {
                    myBreadboard.propertyChanged();
                }
            }
        }
        /// <summary>
        /// True when the name contains '(level)', '(time)' or '(int)' after its first character; a
        /// name that starts with one of them, at index 0, or contains none gives false.
        /// </summary>
        private Boolean isAInheritedProperty(IopenBELNONORProperty p) {
            Boolean result = false;
            String s = null;
            s = p.Name;
            if (s.IndexOf("(level)") > 0) {
                result = true;
            } else if (s.IndexOf("(time)") > 0) {
                result = true;
            } else if (s.IndexOf("(int)") > 0) {
                result = true;
            } else {
                result = false;
            }
            return result;
        }
        private IopenBELNONORProperty cloneProperty(IopenBELNONORProperty p) {
            return ((BELNONORProperty)p).clone();
        }
        private void IopenNorroTo_add(IopenBELNONORProperty property) {
            // A name already present is replaced by the new property.
            removeIfAdded(property);
            myProperties.Add(property.Name, property);

        }

        void IopenNorroTo.add(IopenBELNONORProperty property) {
            IopenNorroTo_add(property);
        }

        private void IopenNorroTo_remove(IopenBELNONORProperty prop) {
            removeIfAdded(prop);
        }

        void IopenNorroTo.remove(IopenBELNONORProperty prop) {
            IopenNorroTo_remove(prop);
        }
        /// <summary>
        /// Matches on the given property's Name, so whatever property holds that name is removed,
        /// not necessarily the same object.
        /// </summary>
        private bool removeIfAdded(IopenBELNONORProperty prop) {
            if (myProperties.ContainsKey(prop.Name)) {
                myProperties.Remove(prop.Name);
                return true;
            }
            return false;
        }
        public String xml(int tabDepth) {
            String sResult = null;
            sResult = new String('\t', tabDepth) + "<properties>\r\n";
            // Writes in the dictionary's enumeration order. Each value must be a BELNONORProperty or
            // the cast throws.
            foreach (IopenBELNONORProperty p in myProperties.Values) {
                sResult += castProperty(p).xml(tabDepth + 1);
            }
            sResult = sResult + (new String('\t', tabDepth) + "</properties>\r\n");
            return sResult;
        }

        /// <summary>
        /// The new property is linked to this collection, so its Value changes call
        /// propertyChanged, but it is not stored; the caller must add it.
        /// </summary>
        private IopenBELNONORProperty IopenNorroTo_createProperty(String Name) {
            BELNONORProperty result = new BELNONORProperty(BELNONORApp);
            result.constructor(this);
            result.Name = Name;
            return result;
        }

        IopenBELNONORProperty IopenNorroTo.createProperty(String Name) {
            return IopenNorroTo_createProperty(Name);
        }

        private void IopenNorroTo_doCustomEdit() {
        }

        void IopenNorroTo.doCustomEdit() {
            IopenNorroTo_doCustomEdit();
        }

        private IopenBELNONORProperty IopenNorroTo_getNamedProperty(String propertyName) {
            if (myProperties.ContainsKey(propertyName))
                return myProperties[propertyName];
            else
                return null;
        }

        public IopenBELNONORProperty getNamedProperty(String propertyName) {
            return IopenNorroTo_getNamedProperty(propertyName);
        }

        IopenBELNONORProperty IopenNorroTo.getNamedProperty(String propertyName) {
            return IopenNorroTo_getNamedProperty(propertyName);
        }

        public Boolean IopenNorroTo_hasCustomEditor() {
            return false;
        }

        Boolean IopenNorroTo.hasCustomEditor() {
            return IopenNorroTo_hasCustomEditor();
        }
        
        /// <summary>
        /// '//properties' searches the whole document and takes the first match; if that lookup
        /// gives null, parseXML leaves the collection unchanged.
        /// </summary>
        public void constructFromXML(String xml, IPlatformToolkit toolkit) {
            IopenBELNONORXmlDocument tmp = null;
            tmp = toolkit.createXmlDocument();
            tmp.LoadXml(xml);
            parseXML(tmp.DocumentElement.SelectSingleNode("//properties"));
        }
        /// <summary>
        /// A non-null parent replaces the whole dictionary, dropping earlier entries without
        /// disposing them. Properties built here get no owner link, so their Value changes do not
        /// reach propertyChanged.
        /// </summary>
        public void parseXML(IopenBELNONORXmlNode parent) {
            BELNONORProperty tmp = null;
            if ((parent != null)) {
                myProperties = new Dictionary<String, IopenBELNONORProperty>();
                foreach (IopenBELNONORXmlNode x in parent.SelectNodes("property")) {
                    tmp = new BELNONORProperty(BELNONORApp);
                    tmp.parseXML(x);
                    // Goes through the add path, so if two entries share a name the later one
                    // is kept.
                    castIProperties().add(tmp);
                }
            }
        }
        /// <summary>
        /// Empty string for a missing element or one without a child; otherwise the first child's
        /// value.
        /// </summary>
        private String getValue(IopenBELNONORXmlNode x) {
            if (x == null)
                return "";
            if (x.FirstChild == null)
                return "";
            return x.FirstChild.Value;
        }

        /// <summary>
        /// Only names already present are updated and unknown names are skipped. Values and
        /// descriptions go through the property's own setters, and an exception for one entry is
        /// swallowed so that the remaining entries still apply.
        /// </summary>
        public void overrideXML(IopenBELNONORXmlNode parent) {
            if ((parent != null)) {
                foreach (IopenBELNONORXmlNode x in parent.SelectNodes("property")) {
                    try {
                        string sName = getValue(x.SelectSingleNode("name"));
                        string sValue = getValue(x.SelectSingleNode("value"));
                        string sDescr = getValue(x.SelectSingleNode("description"));
                        IopenBELNONORProperty p = IopenNorroTo_getNamedProperty(sName);
                        if (p != null) {
                            p.Value = sValue;
                            p.Description = sDescr;
                        }
                    }
                    catch (Exception) {
                    }
                }
            }
        }

        private BELNONORProperty castProperty(IopenBELNONORProperty p) {
            return ((BELNONORProperty)p);
        }

        private IopenNorroTo castIProperties() {
            return (this);
        }

        private void IopenNorroTo_propertyChanged() {
            propertyChanged();
        }

        void IopenNorroTo.propertyChanged() {
            IopenNorroTo_propertyChanged();
        }

        private void IopenNorroTo_setCustomEditor(String editor, String initialiser) {
            myCustomEditor = editor;
            myInitialiser = initialiser;
        }

        void IopenNorroTo.setCustomEditor(String editor, String initialiser) {
            IopenNorroTo_setCustomEditor(editor, initialiser);
        }

        /// <summary>
        /// First copies the value of every property here that the other collection also names. With
        /// append, properties found only in the other collection are added as the same objects, not
        /// clones, so both collections then hold them.
        /// </summary>
        public void overrideValues(IopenNorroTo overrideValues, Boolean append) {
            if (overrideValues != null) {
                foreach (IopenBELNONORProperty p in myProperties.Values) {
                    IopenBELNONORProperty val = overrideValues.getNamedProperty(p.Name);
                    if (val != null) {
                        p.Value = val.Value;
                    }
                }
                if (append) {
                    foreach (IopenBELNONORProperty p in overrideValues.getProperties()) {
                        if (IopenNorroTo_getNamedProperty(p.Name) == null) {
                            IopenNorroTo_add((p));
                        }
                    }
                }
            }
        }

        public int Count {
            get { return myProperties.Count; }
        }

        /// <summary>
        /// Returns an array in dictionary enumeration order; later additions or removals do not
        /// change it.
        /// </summary>
        public IopenBELNONORProperty[] getProperties() {
            IopenBELNONORProperty[] result = new IopenBELNONORProperty[myProperties.Values.Count];
            int i = 0;

            foreach (IopenBELNONORProperty p in myProperties.Values) {
                result[i++] = p;
            }
            return result;
        }


        /// <summary>
        /// Same output as xml with no indentation at the outer level.
        /// </summary>
        public String ToXml() {
            return xml(0);
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes every stored property, including any shared with another collection through
        /// overrideValues, then empties the dictionary.
        /// </summary>
        public void Dispose() {
            foreach (IopenBELNONORProperty p in myProperties.Values) {
                p.Dispose();
            }
            myProperties.Clear();
        }

        #endregion
    }
}
