/*
 * Holds one named property, with a name, a value, a description, an options list and an optional
 * custom editor with its parameters, and moves it to and from a small XML form. parseXML reads the
 * name, value and description child nodes and folds two description tags onto shorter ones. xml
 * writes the same three elements back with escaping. A separate string bag keyed by tag holds
 * extra entries through SetProperty and GetProperty, apart from the main fields. Dispose empties
 * both the bag and the options list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;

namespace com.solvaria.openBELNONOR { 
    [ComVisible(true)] 
public class OpenBELNONORProperty: IopenBELNONORProperty {
	private string myName;
	private string myValue;
	private string myDescription;
	private string myCustomEditor;
	private string myInitialiser;
	/// <summary>
	/// Replaced by the caller's list in the four-argument constructor and by a fresh list in
	/// parseXML.
	/// </summary>
	private OpenBELNONORList myOptions = new OpenBELNONORList();
	private Dictionary<string, string> propertyBag = new Dictionary<string, string>();
	private OpenNorroTo myProperties;

	public void Dispose() {
		propertyBag.Clear();
		myOptions.IopenBELNONORList_clear();
	}

    /// <summary>
    /// Returns null for an unknown tag, so a stored null value and a missing tag look the same to
    /// the caller.
    /// </summary>
    public string GetProperty(string tag) {
        if (propertyBag.ContainsKey(tag))
            return propertyBag[tag];

        return null;
    }



    public void SetProperty(string tag, string value) {
        // Dictionary.Add throws ArgumentException if the tag is already present, so an existing
        // entry cannot be overwritten through this method.
        propertyBag.Add(tag, value);
    }

	/// <summary>
	/// Only this constructor sets myProperties; name, value and description stay null until they
	/// are set or parsed.
	/// </summary>
	public OpenBELNONORProperty(OpenNorroTo props) {
		myProperties = props;
	}
	
	public OpenBELNONORProperty(string Name) {
		myName = Name;
	}
	
	public OpenBELNONORProperty(string Name, string value, string description, OpenBELNONORList options) {
		myName = Name;
		myValue = value;
		myDescription = description;
		myOptions = options;
	}
	
	public OpenBELNONORProperty clone() {
		// The copy gets a fresh empty options list, no custom editor or initialiser, and an empty
		// property bag.
		return new OpenBELNONORProperty(myName, myValue, myDescription, new OpenBELNONORList());
	}
	
	
	public void doCustomEdit() {
		
	}
	
	public bool HasCustomEditor() {
		return !string.IsNullOrEmpty(myCustomEditor);
	}
		
	bool IopenBELNONORProperty.hasCustomEditor() {
		return HasCustomEditor();
	}
	
	public void parseXML(IopenBELNONORXmlNode xml) {
		// When an element has no first child, noNullValue turns it into "" rather than null.
		myName = noNullValue(xml.SelectSingleNode("name").FirstChild);
		myValue = noNullValue(xml.SelectSingleNode("value").FirstChild);
		myDescription = noNullValue(xml.SelectSingleNode("description").FirstChild);
		// For example, both "(level variable)" and "(use analog variable)" become "(level)"; any
		// other description is kept as read.
		switch (myDescription) {
			case "(time variable)":
				myDescription = "(time)"; break;
			case "(level variable)":
			case "(use analog variable)":
				myDescription = "(level)"; break;
		}
		// Parsing discards any options held before.
		myOptions = new OpenBELNONORList();
	}
	
	private string noNullValue(IopenBELNONORXmlNode v) {
		string res = null;
		if (v == null) {
			res = "";
		} else {
			res = v.Value;
		}
		return res;
	}
	
	/// <summary>
	/// Example: tabDepth 1, name "A&amp;B", value "5", description "x" gives "\t&lt;property&gt;",
	/// "\t\t&lt;name&gt;A&amp;amp;B&lt;/name&gt;", "\t\t&lt;value&gt;5&lt;/value&gt;",
	/// "\t\t&lt;description&gt;x&lt;/description&gt;", "\t&lt;/property&gt;", each ending in CRLF.
	/// </summary>
	public string xml(int tabDepth) {
		string res = null;
		string valueString = "";
		// Breadboard-tagged properties are written with an empty value; a null myDescription
		// counts as untagged.
		if (myDescription == null || !myDescription.Contains("(breadboard)")) {
			valueString = myValue;
		}
		res = "";
		res += new string('\t', tabDepth) + "<property>\r\n";
		res += new string('\t', tabDepth + 1) + "<name>" + formatXML(myName) + "</name>\r\n";
		res += new string('\t', tabDepth + 1) + "<value>" + formatXML(valueString) + "</value>\r\n";
		res += new string('\t', tabDepth + 1) + "<description>" + formatXML(myDescription) + "</description>\r\n";
		res += new string('\t', tabDepth) + "</property>\r\n";
		return res;
	}

	public string CustomEditorParams {
		get {
			return myInitialiser;
		}
	}
	
	public string Description {
		get {
			return myDescription;
		}
		set {
			myDescription = value;
		}
	}

	/// <summary>
	/// Returns the same field as Description, with no translation.
	/// </summary>
	public string DescriptionEnglish {
		get {
			return myDescription;
		}
	}
	
	public string Name {
		get {
			return myName;
		}
		set {
			myName = value;
		}
	}

	private IopenBELNONORProperty getIProperty() {
		return this;
	}
	
	public IopenBELNONORList Options {
		get {
			return myOptions;
		}
	}
	
	public string Value {
		get {
			return myValue;
		}
		set {
			myValue = value;
		}
	}
	
	private string formatXML(string value) {
		// "&" is replaced first so the entities added afterwards are not escaped twice, e.g. "<"
		// becomes "&lt;" and not "&amp;lt;".
		if (value == null) {
			return "";
		}
		return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
	}
	
	public string getCustomEditor() {
		return myCustomEditor;
	}

	public void setCustomEditor(string editor, string @params) {
		// HasCustomEditor becomes true once editor is non-empty, and @params is what
		// CustomEditorParams returns.
		myCustomEditor = editor;
		myInitialiser = @params;
	}
	
	/// <summary>
	/// Write-only path to the same field that Value sets.
	/// </summary>
	public string UpdateValue {
		set {
			myValue = value;
		}
	}
}
}
