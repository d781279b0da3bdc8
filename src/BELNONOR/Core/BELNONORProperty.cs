/*
 * Holds one named setting with a value, a description, a list of options and an optional custom
 * editor, and converts it to and from a small <property> XML element. parseXML fills the fields
 * from XML, shortening some description wordings and building the options. xml writes the name,
 * value and description back out, escaped. Once constructor has linked a Properties owner, changes
 * made through Value notify that owner. UpdateValue and the custom editor path change the value
 * without that notice.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

using com.solvaria.openBELNONOR.svg;

namespace BELNONOR.Core
{
    public class BELNONORProperty : IopenBELNONORProperty {
        private string myName;
        private string myValue;
        private string myDescription;
        private string myCustomEditor;
        private string myInitialiser;
        /// <summary>
        /// Free-form tag/value store kept apart from Name and Value; xml never writes it, so its
        /// contents are not part of the saved XML.
        /// </summary>
        Dictionary<string, string> propertyBag = new Dictionary<string, string>();

        IVBBApp BELNONORApp;
        private BELNONORList myOptions = new BELNONORList();
        /// <summary>
        /// Owning collection, set only through constructor; while it is null, Value changes notify
        /// nobody.
        /// </summary>
        private Properties myProperties;

        /// <summary>
        /// Keeps a reference to the given dictionary rather than copying it, so tags set through
        /// either holder are seen by both.
        /// </summary>
        private BELNONORProperty(IVBBApp BELNONORApp, Dictionary<string, string> propertyBag) {
            this.BELNONORApp = BELNONORApp;
            this.propertyBag = propertyBag;
        }


        public BELNONORProperty(IVBBApp BELNONORApp) { 
            this.BELNONORApp = BELNONORApp;
        }
            
        /// <summary>
        /// Clears the bag and the options in place, so any other holder of those same objects, such
        /// as a list passed to constructorDirect, sees them emptied too.
        /// </summary>
        public void Dispose() {
            propertyBag.Clear();
            myOptions.IopenBELNONORList_clear();
            myProperties = null;
            BELNONORApp = null;
        }

        public void constructorDirect(String Name, String value, String description, BELNONORList options) {
            myName = Name;
            myValue = value;
            myDescription = description;
            myOptions = options;
        }
        public String getCustomEditor() {
            return myCustomEditor;
        }

        /// <summary>
        /// Copies only name, value and description; the clone gets a fresh empty options list, no
        /// custom editor, no owner and an empty bag.
        /// </summary>
        public BELNONORProperty clone() {
            BELNONORProperty result = new BELNONORProperty(BELNONORApp);
            result.constructorDirect(myName, myValue, myDescription, new BELNONORList());
            return result;
        }
        public void constructor(Properties props) {
            myProperties = props;
        }

        private Boolean IopenBELNONORProperty_hasCustomEditor()
        {
            return !String.IsNullOrEmpty(myCustomEditor);
        }

        Boolean IopenBELNONORProperty.hasCustomEditor() {
            return IopenBELNONORProperty_hasCustomEditor();
        }

         private void IopenBELNONORProperty_setCustomEditor(String editor, String initialiser) {
            myCustomEditor= editor;
            myInitialiser = initialiser;
        }

        void IopenBELNONORProperty.setCustomEditor(String editor, String initialiser) {
            IopenBELNONORProperty_setCustomEditor(editor, initialiser);
        }

        /// <summary>
        /// Returns the text of the first child of the named element; a null child gives an empty
        /// string through noNullValue, and any exception raised during the lookup also gives an
        /// empty string, so parsing carries on.
        /// </summary>
        private String getTag(IopenBELNONORXmlNode xml, String name) {
            String result;
            try {
                result = noNullValue(xml.SelectSingleNode(name).FirstChild);
            }
            catch (Exception) {
                result = "";
            }
            return result;
        }

        public void parseXML(IopenBELNONORXmlNode xml) {
            IopenBELNONORXmlNode n = null;
            myName = getTag(xml, "name");
            myValue = getTag(xml, "value");
            myDescription = getTag(xml, "description");
            // Longer description wordings are folded into short forms, e.g. '(level variable)' and
            // '(use analog variable)' both become '(level)'.
            switch (myDescription) {
                case "(time variable)":
                    myDescription = "(time)";
                    break;
                case "(level variable)":
                case "(use analog variable)":
                    myDescription = "(level)";
                    break;
            }
            // Options are rebuilt on every parse, so parsing twice does not pile up entries.
            myOptions = new BELNONORList();
            IopenBELNONORList m = (myOptions);
            n = xml.SelectSingleNode("options");
            if ((n != null)) {
                // NamedPins adds generated names D0 through Dmax inclusive, so NamedPins="3" gives
                // D0, D1, D2, D3; Convert.ToInt32 throws on a value that is not a whole number.
                if (n.Attributes.GetNamedItem("NamedPins") != null) {
                    int ii;
                    int max = Convert.ToInt32(n.Attributes.GetNamedItem("NamedPins").Value);
                    for (ii = 0; ii <= max; ii++) {
                        m.AddItem("D" + Convert.ToString(ii));
                    }
                }
            }
            // Explicit option elements are appended after any generated pin names, in document
            // order; each one needs a first child.
            foreach (IopenBELNONORXmlNode o in xml.SelectNodes("options/option")) {
                    m.AddItem(o.FirstChild.Value);
            }
        }
        private String noNullValue(IopenBELNONORXmlNode v) {
            String result = null;
            if (v == null) {
                result = "";
            } else {
                result = v.Value;
            }
            return result;
        }
        public String xml(int tabDepth) {
            String value = null;
            String sResult = "";
            if (myDescription == null) {
                myDescription = "";
            }
            // The value is left out only when '(breadboard)' appears after the first character:
            // 'Pin (breadboard)' gives index 4, so an empty <value></value> is written, while
            // index 0 or -1 keeps the value. A null description is also replaced in the field
            // itself.
            if (myDescription.IndexOf("(breadboard)") <= 0) {
                    value = myValue;
            }
            sResult = sResult + new string('\t', tabDepth) + "<property>\r\n";
            sResult = sResult + new string('\t', (tabDepth + 1)) + "<name>" + formatXML(myName) + "</name>\r\n";
            sResult = sResult + new string('\t', (tabDepth + 1)) + "<value>" + formatXML(value) + "</value>\r\n";
            sResult = sResult + new string('\t', (tabDepth + 1)) + "<description>" + formatXML(myDescription) + "</description>\r\n";
            sResult = sResult + new string('\t', tabDepth) + "</property>\r\n";
            return sResult;
        }

        private IopenBELNONORProperty getIProperty() {
            return (this);
        }

        /// <summary>
        /// Ampersand is escaped first so the ampersands added by the later replacements are not
        /// escaped again; 'a&lt;b &amp; c' becomes 'a&amp;lt;b &amp;amp; c'.
        /// </summary>
        private string formatXML(String value) {
            if (value == null) {
                return "";
            } else {
                return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
            }
        }
        /// <summary>
        /// Stores the editor's result straight into the field, skipping the Value setter's trimming
        /// and owner notice; with no editor set, nothing happens.
        /// </summary>
        private void IopenBELNONORProperty_doCustomEdit() {
            if (IopenBELNONORProperty_hasCustomEditor()) {
                myValue = BELNONORApp.PlatformToolkit.EditProperty(myCustomEditor, myInitialiser, myName, myValue);
            }
        }

        void IopenBELNONORProperty.doCustomEdit() {
            IopenBELNONORProperty_doCustomEdit();
        }

        public String CustomEditorParams {
            get { return myInitialiser; }
        }

        public String DescriptionEnglish {
            get {
                return myDescription;
            }
        }

        /// <summary>
        /// Null gives an empty string; otherwise the stored text goes through the application's
        /// translation, while DescriptionEnglish returns it raw.
        /// </summary>
        public String Description {
            get {
                if (myDescription == null)
                    return "";
                return BELNONORApp.Options.Translate(myDescription);
            }
            set {
                myDescription = value;
            }
        }

        public String Name {
            get{
                return myName;
            }
            set{
                myName = value;
            }
        }

        public IopenBELNONORList Options {
            get { return myOptions; }
        }

        public String Value {
            get {
                return myValue;
            }
            // Null is ignored. Trimming happens before the comparison, so assigning ' 5 ' to a
            // property holding '5' counts as unchanged and sends no notice.
            set {
                if (value != null) {
                    value = value.Trim();
                    bool changed = myValue != value;
                    myValue = value;
                    if (changed && myProperties != null)
                    {
                        myProperties.propertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Trims and stores without notifying the owner; the value must not be null.
        /// </summary>
        public String UpdateValue
        {
            set
            {
                myValue = value.Trim();
            }
        }
        public override String ToString() {
            return myValue;
        }

        public string GetProperty(string tag) {
            if (propertyBag.ContainsKey(tag))
                return propertyBag[tag];
            return null;
        }

        /// <summary>
        /// Dictionary.Add throws on a tag already present, so each tag can be set once per bag;
        /// GetProperty returns null for an unknown tag.
        /// </summary>
        public void SetProperty(string tag, string value) {
            propertyBag.Add(tag, value);
        }
    }
}
