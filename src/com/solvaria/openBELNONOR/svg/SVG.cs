/*
 * Builds and holds the SVG markup for one component's graphic as XML nodes, and hands it to the
 * drawing layer reached through IOpenVBBSVGGraphics. Markup comes in three ways. It can be a group
 * looked up by id in a resource file, which is parsed once, has its style strings split into plain
 * attributes, and is cached by file name. It can be a raw SVG string, or it can be built by
 * factory methods that create elements in XMLDoc and set attributes through the appendAttribute
 * overloads. SetActiveGraphic or SetPassiveGraphic then adopts a group, appends pin markers, lets
 * the frame parse it, and attaches it under the component's active or passive name. Many interface
 * members are explicit implementations that forward to public IopenVBBSVG_-prefixed methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.openBELNONOR.xml;

namespace com.solvaria.openBELNONOR.svg {
	/// <summary>
	/// Exposed to COM. It keeps one working XML document (_xml) per instance. Every factory method
	/// creates its nodes in that document, so those nodes can be appended to each other and to
	/// groups loaded into it.
	/// </summary>
	[ComVisible(true)]
	public class SVG : IopenVBBSVG, IDXRenderableContainer {
		
		/// <summary>
		/// Static, so parsed resource files are shared by every SVG instance and kept for the life
		/// of the process. Keys are the file names passed to loadXML, and nothing here removes
		/// entries.
		/// </summary>
		private static Dictionary<string, IopenBELNONORXmlDocument> myXMLDocCache = new Dictionary<string, IopenBELNONORXmlDocument>();
		
		public static bool builtinLoaded = false;

		// this variable allows the XML DOM manipulation of this SVG's XML object
		private IopenBELNONORXmlDocument _xml = null;
		/// <summary>
		/// The group currently adopted as this graphic. groupID and getGroup dereference it, so one
		/// of SetActiveGraphic, SetPassiveGraphic, setSVGFile or setSVGGroup must run first. Clear
		/// sets it back to null.
		/// </summary>
		private IopenBELNONORXmlNode myGroup;
		/// <summary>
		/// True only after SetActiveGraphic or an active setSVGFile call. SetPassiveGraphic and
		/// Clear set it back to false.
		/// </summary>
		private bool myIsActiveGraphic;
		private IOpenVBBSVGGraphics mydx;
		private IDXComponentCallback myComponent;
		private IDXRenderableFrame myFrame;
		private IPlatformToolkit platform;
		/// <summary>
		/// Set to true by SetActiveGraphic and SetPassiveGraphic only. Clear does not touch it, so
		/// once a graphic has been set it stays true for the instance.
		/// </summary>
		private bool _isSet;
		
		public SVG(IDXComponentCallback component, IOpenVBBSVGGraphics dx, IPlatformToolkit imageProvider) {
			platform = imageProvider;
			myComponent = component;
			mydx = dx;
			// Clear creates the working document, so XMLDoc is ready before any factory method
			// runs.
			Clear();
		}

		/// <summary>
		/// Replaces the working document rather than emptying it. Nodes created before this call
		/// belong to the old document and cannot simply be appended to nodes made afterwards. The
		/// frame link is also dropped.
		/// </summary>
		public void Clear() {
			_xml = new OpenBELNONORXmlDocument();
			myGroup = null;
			myIsActiveGraphic = false;
			myFrame = null;
		}

		public bool IsGraphicSet {
			get {
				return _isSet;
			}
		}

		/// <summary>
		/// It sets/gets this active graphic's SVGFrame
		/// </summary>
		public IDXRenderableFrame Frame {
			get {
				return myFrame;
			}
			set {
				myFrame = value;
			}
		}

		/// <summary>
		/// Retrieves XML from memory if available, loads from file if not
		/// </summary>
		/// <param name="filename">The path to load the specified XML file by</param>
		private IopenBELNONORXmlDocument loadXML(string filename) {
			// On a cache miss the file is fetched as a string through the platform, parsed,
			// expanded, and usually cached. On a hit the stored document is returned as is.
			if(!myXMLDocCache.ContainsKey(filename)) {
				try {					
					IopenBELNONORXmlDocument svgXML = platform.createXmlDocument();
					string content = platform.GetStringResource(filename);
					if (content != null) {
						// AppendDependencies and createUse read and write the reference attribute
						// under the plain name "xlink", so this rewrite has to happen before
						// parsing for those lookups to match.
						content = content.Replace("xlink:href=", "xlink=");//All such "alises" are replaced by "xlink" as Flash can not handle ':' characters
						svgXML.LoadXml(content);
					}
					// Styles are expanded once at load time, so every later lookup in a cached
					// document already sees fill, stroke and the like as separate attributes.
					InsertStylesAsAttributes(svgXML, svgXML.DocumentElement.ChildNodes);
					// Files whose names end in temp.svg are never cached, so each call reparses
					// them and picks up changes to their content.
					if (!filename.EndsWith("temp.svg")) {
						myXMLDocCache.Add(filename, svgXML);
					}
					return svgXML;
				} catch (Exception _ex) {}
			}
			// Reached on a cache hit. It is also where lookup ends after a load attempt inside the
			// try that did not return.
			return myXMLDocCache[filename];
		}

		/// <summary>
		/// Re-draws this SVG's drawing UI
		/// </summary>
		public void RefreshAll()
		{
            // Does nothing when no graphics layer was supplied to the constructor.
            if (mydx != null) {
                mydx.RefreshAll();
            }
        }

		/// <summary>
		/// Re-draws only this SVG's drawing UI
		/// </summary>
		/// 
		public void RefreshSelected()        
		{
            // Makes the same full refresh call as RefreshAll; no narrower redraw happens here.
            if (mydx != null){

                mydx.RefreshAll();
            }
        }//end method RefreshSelected()
		
		#region IopenVBBSVG Members

		public bool isActiveGraphic {
			get { return myIsActiveGraphic; }
		}

		/// <summary>
		/// Reads or writes the id attribute of myGroup. It needs myGroup to be set and to carry an
		/// id attribute.
		/// </summary>
		public string groupID {
			get { return myGroup.Attributes.GetNamedItem("id").Value; }
			set { myGroup.Attributes.GetNamedItem("id").Value = value; }
		}

        /// <summary>
        /// Renames the current group in place and returns that same node, not a copy. Any earlier
        /// holder of myGroup sees the new id too.
        /// </summary>
        public IopenBELNONORXmlNode getGroup(string groupName)
        {
			myGroup.Attributes.GetNamedItem("id").Value = groupName;
			return myGroup;
		}
		
		/// <summary>
		/// Overwrites the def's id with defName before handing it over, so the drawing layer
		/// registers it under that name. The def must already have an id attribute.
		/// </summary>
		void IopenVBBSVG.appendDef(string defName, IopenBELNONORXmlNode def) {
			def.Attributes.GetNamedItem("id").Value = defName;
			mydx.AppendSVGDef(def);
		}

		private string getName(IopenBELNONORXmlNode node) {
            return node.Attributes.GetNamedItem("id").Value;
        }

		/// <summary>
		/// Recursively pushes every def that checkMe needs into the drawing layer. For each direct
		/// &lt;use&gt; child, it takes the referenced id, skips it if the layer already has that
		/// def, and otherwise finds the g with that id anywhere in the source document. It recurses
		/// into that g before appending it, so nested dependencies reach the layer ahead of the
		/// defs that use them.
		/// </summary>
		private void AppendDependencies(IopenBELNONORXmlDocument dependencies, IopenBELNONORXmlNode checkMe) {
			string svgDefName = null;
			IopenBELNONORXmlNodeList list = checkMe.SelectNodes("use");
			IopenBELNONORXmlNode referencedNode = null;
			foreach(IopenBELNONORXmlNode useNode in list) {
				// The reference value sits in the attribute node's first child. After loadXML's
				// rewrite it looks like "#name", and createUse writes it the same way.
				svgDefName = useNode.Attributes.GetNamedItem("xlink").FirstChild.Value;
				svgDefName = svgDefName.Substring(1);//remove the leading '#' here...
				if(!mydx.SVGDefExists(svgDefName, false)) {
					// The id is spliced into the XPath between single quotes, and the search
					// covers the whole source document, not only checkMe.
					referencedNode = dependencies.DocumentElement.SelectSingleNode("//g[@id='" + svgDefName + "']");					
					if(referencedNode != null) {
						AppendDependencies(dependencies, referencedNode);
						mydx.AppendSVGDef(referencedNode);
					}
				}
			}
		}
		public void IopenVBBSVG_registerDrawingParameter(object parameter) {
			mydx.RegisterDrawingParameter(parameter);
		}
		/// <summary>
		/// Explicit interface member; it forwards to the public method, which passes the parameter
		/// to the graphics layer.
		/// </summary>
		void IopenVBBSVG.registerDrawingParameter(object parameter) {
			this.IopenVBBSVG_registerDrawingParameter(parameter);
		}
		
		/// <summary>
		/// Loads the named file through the cache, finds the group, pushes its dependencies to the
		/// drawing layer, and then copies the group into this instance's working document. Any
		/// failure yields null.
		/// </summary>
		IopenBELNONORXmlNode IopenVBBSVG.createGroup (string filename, string node) {
			IopenBELNONORXmlNode n = null;
			try{
				IopenBELNONORXmlDocument tmpDoc = loadXML(filename);
                //first try an unquoted node lookup
                try
                {
                    // The unquoted form suits numeric ids, where XPath compares the id attribute
                    // numerically. A non-numeric name is read as a child element path here,
                    // normally matches nothing, and so leaves n null for the quoted lookup.
                    n = tmpDoc.DocumentElement.SelectSingleNode("//g[@id = " + node + "]");
                }
                catch (Exception _ex) { }
                //if these results are null, try a '' quoted node lookup
                try
                {
                    if (n == null)
                    {
                        n = tmpDoc.DocumentElement.SelectSingleNode("//g[@id = '" + node + "']");
                    }
                }
                catch (Exception _ex) { }
	
                if (n == null)
					return null;
				else {
					// Dependencies must be attached before the group itself, because the group's
					// <use> elements refer to them by id.
					AppendDependencies(tmpDoc, n);
					// Reparsing the group's markup replaces whatever _xml held. The returned node
					// then belongs to this instance's document, detached from the cached file
					// document, so later edits do not touch the cache.
					_xml.LoadXml(n.OuterXml);
					n = _xml.DocumentElement;
				}
			} catch {
				return null;
			}
			return n;
		}

		/// <summary>
		/// Walks the node tree depth first and turns each style string into separate attributes.
		/// For example, style="fill:red;stroke:blue;" adds fill="red" and stroke="blue", and the
		/// empty piece after the final ';' is skipped. The style attribute itself is left in place.
		/// </summary>
		private void InsertStylesAsAttributes(IopenBELNONORXmlDocument doc, IopenBELNONORXmlNodeList nodes) {
            foreach (IopenBELNONORXmlNode currNode in nodes)
            {
				if (currNode.Attributes != null) {
					IopenBELNONORXmlNode styleNode = currNode.Attributes.GetNamedItem("style");
					if (styleNode != null) {
						string[] styleElements = styleNode.Value.Split(';');
						for (int i = 0; i < styleElements.Length; i++)
						{
							String element = styleElements[i];
							if (!String.IsNullOrEmpty(element)) {
								// Splits on every ':', so only the text before the first ':' and
								// the text between the first and second ':' are used. Each entry
								// needs at least one ':'.
								String[] keyValue = element.Split(':');
								// adds style attributes into currNode, ignoring duplicates
								currNode.AppendAttribute(keyValue[0], keyValue[1]);
							}
						}
                    }
                }
				if (currNode.HasChildNodes) {
					InsertStylesAsAttributes(doc, currNode.ChildNodes);
				}
			}
		}

		/// <summary>
		/// Parses the string into the working document, replacing its previous content, and returns
		/// the root element with styles expanded. Any parse or expansion failure returns null. This
		/// rewrite replaces "xlink:href" wherever it appears, with or without a following '='.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createGroupFromSVG(string svg) {
			IopenBELNONORXmlNode n = null;
			try{
				XMLDoc.LoadXml(replaceXLink(svg));
				InsertStylesAsAttributes(XMLDoc, XMLDoc.DocumentElement.ChildNodes);
				n = XMLDoc.DocumentElement; ;
			}catch (Exception _ex){
				n = null;
			}
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createGroup (string svg) {
			return IopenVBBSVG_createGroupFromSVG(svg);
		}

		public bool IopenVBBSVG_defExists(string defName)
		{
			return mydx.SVGDefExists(defName, false);
		}

		bool IopenVBBSVG.defExists(string defName) {
			return this.IopenVBBSVG_defExists(defName);
		}
		
		/// <summary>
		/// Builds a circle with no stroke, marked dynamic="true", and holding an empty text child
		/// so its content can be supplied at render time.
		/// </summary>
		public IopenBELNONORXmlNode createDynamicCircle(float x, float y, float radius, string fillcolor)
		{
			IopenBELNONORXmlNode circle = XMLDoc.CreateNode("circle");
			appendAttribute(XMLDoc, circle, "cx", x);
			appendAttribute(XMLDoc, circle, "cy", y);
			appendAttribute(XMLDoc, circle, "r", radius);
			appendAttribute(XMLDoc, circle, "stroke", "none");
			appendAttribute(XMLDoc, circle, "fill", fillcolor);
			appendAttribute(XMLDoc, circle, "dynamic", "true"); 
			//Create a <text> node so Flash can populate the <flashText> node at runtime...
			IopenBELNONORXmlNode text = XMLDoc.CreateTextNode("text", "");
			circle.AppendChild(text);
			return circle;
		}
        
		/// <summary>
		/// The single colour is used for both the stroke and the fill, so the outline matches the
		/// body.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createCircle(float x, float y, float radius,	string fillcolor)
		{
			IopenBELNONORXmlNode circle = XMLDoc.CreateNode("circle");
			appendAttribute(XMLDoc, circle, "cx", x);
			appendAttribute(XMLDoc, circle, "cy", y);
			appendAttribute(XMLDoc, circle, "r", radius);
			appendAttribute(XMLDoc, circle, "stroke", fillcolor);
			appendAttribute(XMLDoc, circle, "fill", fillcolor);
			return circle;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createCircle (float x, float y, float radius, string fillcolor) {
			return IopenVBBSVG_createCircle(x, y, radius, fillcolor);
		}

		public IopenBELNONORXmlNode IopenVBBSVG_createCircle(float x, float y, float radius,	string stroke, string fillcolor) {
			
			IopenBELNONORXmlNode circle = XMLDoc.CreateNode("circle");
			appendAttribute(XMLDoc, circle, "cx", x);
			appendAttribute(XMLDoc, circle, "cy", y);
			appendAttribute(XMLDoc, circle, "r", radius);
			appendAttribute(XMLDoc, circle, "stroke", stroke);
			appendAttribute(XMLDoc, circle, "fill", fillcolor);
			return circle;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createCircle(float x, float y, float radius,
				string stroke, string fillcolor) {
			return IopenVBBSVG_createCircle(x, y, radius, stroke, fillcolor);
		}

		/// <summary>
		/// The full circle variant. The stroke width and the fill opacity go through the int and
		/// float appendAttribute overloads, so they are formatted by BELNONORConverter.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createCircle(float x, float y, float radius, string stroke, int strokewidth,
				string fillcolor, float opacity) {
			
			IopenBELNONORXmlNode circle = XMLDoc.CreateNode("circle");
			appendAttribute(XMLDoc, circle, "cx", x);
			appendAttribute(XMLDoc, circle, "cy", y);
			appendAttribute(XMLDoc, circle, "r", radius);
			appendAttribute(XMLDoc, circle, "stroke", stroke);
			appendAttribute(XMLDoc, circle, "stroke-width", strokewidth);
			appendAttribute(XMLDoc, circle, "fill", fillcolor);
			appendAttribute(XMLDoc, circle, "fill-opacity", opacity);
			return circle;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createCircle(float x, float y, float radius,
				string stroke, int strokewidth, string fillcolor, float opacity) {			
			return IopenVBBSVG_createCircle(x, y, radius, stroke, strokewidth,
					fillcolor, opacity);
		}

		/// <summary>
		/// Wraps a child of the current frame. It returns null until the Frame property has been
		/// set, and after Clear.
		/// </summary>
		IopenVBBSVGFrame IopenVBBSVG.createFrame() {
			if(myFrame != null)
				return new SVGFrame(myFrame.createFrame());
			else
				return null;
		}
		
		/// <summary>
		/// Lazily recreates the working document if _xml is null. Every factory method builds its
		/// nodes through this property.
		/// </summary>
		private IopenBELNONORXmlDocument XMLDoc {
			get {
				if(_xml == null) _xml = new OpenBELNONORXmlDocument(); return _xml;
			}
		}

		/// <summary>
		/// The id "dummy" is a placeholder. SetActiveGraphic later copies the current group's id
		/// onto an incoming group, and getGroup or groupID can rename it.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createGroup(string defaultStroke,
				int defaultStrokeWidth, string defaultFont,
				int defaultFontSize) {
			
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("g");
			appendAttribute(XMLDoc, n, "id", "dummy");
			appendAttribute(XMLDoc, n, "stroke-width", defaultStrokeWidth);
			appendAttribute(XMLDoc, n, "stroke", defaultStroke);
			appendAttribute(XMLDoc, n, "font", defaultFont);
			appendAttribute(XMLDoc, n, "font-size", defaultFontSize);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createGroup(string defaultStroke,
				int defaultStrokeWidth, string defaultFont, int defaultFontSize) {
			return IopenVBBSVG_createGroup(defaultStroke, defaultStrokeWidth,
					defaultFont, defaultFontSize);
		}

		/// <summary>
		/// Default group: stroke width 1, black stroke, id "dummy".
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createGroup() {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("g");
			appendAttribute(XMLDoc, n, "id", "dummy");
			appendAttribute(XMLDoc, n, "stroke-width", 1);
			appendAttribute(XMLDoc, n, "stroke", "black");
			
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createGroup() {
			return IopenVBBSVG_createGroup();
		}
		
		/// <summary>
		/// The id "Pin-" plus the number, for example "Pin-3", is the form isPin recognises and
		/// getPinNumber parses back into 3.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createPinCircle(float cx, float cy, float r, int PinNumber) {
			IopenBELNONORXmlNode pin = XMLDoc.CreateNode("g");
			appendAttribute(XMLDoc, pin, "id", "Pin-" + BELNONORConverter.ToString(PinNumber));
			IopenBELNONORXmlNode circle = XMLDoc.CreateNode("circle");
			appendAttribute(XMLDoc, circle, "cx", cx);
			appendAttribute(XMLDoc, circle, "cy", cy);
			appendAttribute(XMLDoc, circle, "r", r);
			appendAttribute(XMLDoc, circle, "stroke-width", 1);
			appendAttribute(XMLDoc, circle, "stroke", "black");
			pin.AppendChild(circle);
			return pin;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createPinCircle (float cx, float cy, float r, int PinNumber) {
			return IopenVBBSVG_createPinCircle(cx, cy, r, PinNumber);
		}

		public IopenBELNONORXmlNode IopenVBBSVG_createPinLine(float X1, float Y1, float X2, float Y2, int PinNumber) {
			// The short form fixes the stroke width at 1 and the colour at black.
			return IopenVBBSVG_createPinLine(X1, Y1, X2, Y2, PinNumber, 1, "black");
		}

		IopenBELNONORXmlNode IopenVBBSVG.createPinLine (float X1, float Y1, float X2, float Y2, int PinNumber) {
			return IopenVBBSVG_createPinLine(X1, Y1, X2, Y2, PinNumber);
		}

		/// <summary>
		/// Line pins carry no index attribute. appendPins therefore emits their &lt;pin&gt; marker
		/// without an index and uses the line's x1,y1 end as the pin position.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createPinLine(float x1, float y1, float x2, float y2, int PinNumber, int strokewidth, string linecolor) {
			IopenBELNONORXmlNode pin = XMLDoc.CreateNode("g");
			appendAttribute(XMLDoc, pin, "id", "Pin-" + BELNONORConverter.ToString(PinNumber));
			IopenBELNONORXmlNode line = XMLDoc.CreateNode("line");
			appendAttribute(XMLDoc, line, "x1", x1);
			appendAttribute(XMLDoc, line, "y1", y1);
			appendAttribute(XMLDoc, line, "x2", x2);
			appendAttribute(XMLDoc, line, "y2", y2);
			appendAttribute(XMLDoc, line, "stroke-width", strokewidth);
			appendAttribute(XMLDoc, line, "stroke", linecolor);
			pin.AppendChild(line);
			return pin;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createPinLine(float x1, float y1, float x2, float y2,
				int PinNumber, int strokewidth, string linecolor) {
			return IopenVBBSVG_createPinLine(x1, y1, x2, y2, PinNumber, strokewidth,
					linecolor);
		}

		/// <summary>
		/// Reads points as consecutive x,y pairs, so the array must hold an even count of values.
		/// For example, the values x0,y0,x1,y1 give "x0,y0 x1,y1 ", with each number formatted by
		/// BELNONORConverter and a trailing space left after the last pair.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createPolygon(float[] points, string stroke, int strokewidth,
				string fillcolor) {
			string p = "";
			for (int i = 0; i < points.Length; i += 2) {
				p += BELNONORConverter.ToString(points[i]) + "," + BELNONORConverter.ToString(points[i + 1])
						+ " ";
			}
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("polygon");
			appendAttribute(XMLDoc, n, "points", p);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "strokewidth", strokewidth);
			appendAttribute(XMLDoc, n, "fill", fillcolor);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createPolygon(float[] points, string stroke,
				int strokewidth, string fillcolor) {
			return IopenVBBSVG_createPolygon(points, stroke, strokewidth, fillcolor);
		}
		
		/// <summary>
		/// This rectangle variant fixes the stroke width at 1.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createRectangle(float x, float y, float width, float height, string stroke, string fillcolor) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("rect");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "stroke-width", 1);
			appendAttribute(XMLDoc, n, "fill", fillcolor);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createRectangle(float x, float y, float width, float height, string stroke, string fillcolor) {
			return IopenVBBSVG_createRectangle(x, y, width, height, stroke, fillcolor);
		}

		public IopenBELNONORXmlNode IopenVBBSVG_createRectangle(float x, float y, float width, float height, string stroke, int strokeWidth,
				string fillcolor, float opacity) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("rect");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "stroke-width", strokeWidth);
			appendAttribute(XMLDoc, n, "fill", fillcolor);
			appendAttribute(XMLDoc, n, "fill-opacity", opacity);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createRectangle(float x, float y, float width, float height, string stroke, int strokeWidth, string fillcolor, float opacity) {
			return IopenVBBSVG_createRectangle(x, y, width, height, stroke, strokeWidth, fillcolor, opacity);
		}

        public IopenBELNONORXmlNode IopenVBBSVG_createLine(float x1, float y1, float x2, float y2, int strokeWidth, string stroke) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("line");
			appendAttribute(XMLDoc, n, "x1", x1);
			appendAttribute(XMLDoc, n, "y1", y1);
			appendAttribute(XMLDoc, n, "x2", x2);
			appendAttribute(XMLDoc, n, "y2", y2);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "stroke-width", strokeWidth);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createLine(float x1, float y1, float x2, float y2, int strokeWidth, string stroke) {
			return IopenVBBSVG_createLine(x1, y1, x2, y2, strokeWidth, stroke);
		}

		/// <summary>
		/// Like the plain text factory with a fixed "lr" writing mode, but it also marks the node
		/// dynamic="true" so its text can be replaced at render time.
		/// </summary>
		public IopenBELNONORXmlNode createDynamicText(float x, float y, string fontfamily, int fontsize, string stroke, string text)
		{
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("text");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "font-family", fontfamily);
			appendAttribute(XMLDoc, n, "font-size", fontsize);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "writing-mode", "lr");
			appendAttribute(XMLDoc, n, "dynamic", "true"); 
			// A null or empty text becomes the word "text", so the text child always has content.
			if (String.IsNullOrEmpty(text)) {
				text = "text";
			}
			//Create a <text> node so Flash can populate the <flashText> node at runtime...
			IopenBELNONORXmlNode child = XMLDoc.CreateTextNode("text", text);
			n.AppendChild(child);
			return n;
		}
        
		/// <summary>
		/// Builds a text element with a fixed "lr" writing mode. The content is a single text
		/// child.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createText(float x, float y, string fontfamily, int fontsize, string stroke, string text)
		{
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("text");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "font-family", fontfamily);
			appendAttribute(XMLDoc, n, "font-size", fontsize);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "writing-mode", "lr");
			if (String.IsNullOrEmpty(text)) {
                text = "text";
			}
			IopenBELNONORXmlNode child = XMLDoc.CreateTextNode("text", text);
			n.AppendChild(child);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createText(float x, float y, string fontfamily, int fontsize, string stroke, string text) {
			return IopenVBBSVG_createText(x, y, fontfamily, fontsize, stroke, text);
		}

		/// <summary>
		/// Same as the shorter text factory, except that the caller chooses the writing mode.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createText(float x, float y, string fontfamily,
				int fontsize, string stroke, string text, string writeMode) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("text");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "font-family", fontfamily);
			appendAttribute(XMLDoc, n, "font-size", fontsize);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "writing-mode", writeMode);
            if (String.IsNullOrEmpty(text))
            {
                text = "text";
            }
            IopenBELNONORXmlNode child = XMLDoc.CreateTextNode("text", text);
			n.AppendChild(child);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createText(float x, float y, string fontfamily, int fontsize, string stroke, string text, string writeMode) {
			return IopenVBBSVG_createText(x, y, fontfamily, fontsize, stroke, text, writeMode);
		}

		/// <summary>
		/// Adds text-anchor on top of the writing mode. Both strings are stored unchecked.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createText(float x, float y, string fontfamily, int fontsize, string stroke, string text, string writeMode, string anchorMode) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("text");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "font-family", fontfamily);
			appendAttribute(XMLDoc, n, "font-size", fontsize);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "writing-mode", writeMode);
			appendAttribute(XMLDoc, n, "text-anchor", anchorMode);
			if (String.IsNullOrEmpty(text)) {
                text = "text";
			}
			IopenBELNONORXmlNode child = XMLDoc.CreateTextNode("text", text);
			n.AppendChild(child);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createText(float x, float y, string fontfamily, int fontsize, string stroke, string text, string writeMode, string anchorMode) {
			return IopenVBBSVG_createText(x, y, fontfamily, fontsize, stroke, text, writeMode, anchorMode);
		}

		/// <summary>
		/// Text with a width and a height box stored as attributes. The empty-text default applies
		/// before the child node is created, so it takes effect only there.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createText(float x, float y, float width, float height,
				string fontfamily, int fontsize, string stroke, string text) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("text");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "font-family", fontfamily);
			appendAttribute(XMLDoc, n, "font-size", fontsize);
			appendAttribute(XMLDoc, n, "stroke", stroke);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "writing-mode", "lr");
            if (String.IsNullOrEmpty(text))
            {
                text = "text";
			}
			IopenBELNONORXmlNode child = XMLDoc.CreateTextNode("text", text);
            if (String.IsNullOrEmpty(text))
            {
                text = "text";
			}
			n.AppendChild(child);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createText(float x, float y, float width, float height,
				string fontfamily, int fontsize, string stroke, string text) {
			return IopenVBBSVG_createText(x, y, width, height, fontfamily, fontsize, stroke,
					text);
		}

		/// <summary>
		/// The image reference is stored in a "bitmap" attribute rather than an href.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createImage(string imageDef, float x, float y) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("image");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "bitmap", imageDef);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createImage(string imageDef, float x, float y) {
			return IopenVBBSVG_createImage(imageDef, x, y);
		}

		/// <summary>
		/// Orientation is stored as its own attribute; no transform is built from it.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createImage(string imageDef, float x, float y,
				float width, float height, float orientation) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("image");
			appendAttribute(XMLDoc, n, "orientation", orientation);
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "bitmap", imageDef);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createImage(string imageDef, float x, float y,
				float width, float height, float orientation) {
			return IopenVBBSVG_createImage(imageDef, x, y, width, height, orientation);
		}

		/// <summary>
		/// Frame and opacity arrive as strings and are stored unchanged.
		/// </summary>
		public IopenBELNONORXmlNode IopenVBBSVG_createImage(string imageDef, float x, float y,
				float width, float height, float orientation, string frame,
				string opacity) {
			
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("image");
			appendAttribute(XMLDoc, n, "orientation", orientation);
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "bitmap", imageDef);
			appendAttribute(XMLDoc, n, "frame", frame);
			appendAttribute(XMLDoc, n, "opacity", opacity);
			return n;
		}

		IopenBELNONORXmlNode IopenVBBSVG.createImage(string imageDef, float x, float y,
				float width, float height, float orientation, string frame,
				string opacity) {
			return IopenVBBSVG_createImage(imageDef, x, y, width, height, orientation, frame,
					opacity);
		}

		IopenBELNONORXmlNode IopenVBBSVG.createImage(string imageDef, float x, float y, float width, float height) {
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("image");
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "bitmap", imageDef);
			return n;
		}

		/// <summary>
		/// Marks the image dynamic and records its type and clipping values. It adds an empty text
		/// child so content can be filled in at render time.
		/// </summary>
		IopenBELNONORXmlNode IopenVBBSVG.createDynamicImage(string imageDef, float x, float y, float width, float height, string imageType, string clipping)
		{
			IopenBELNONORXmlNode n = XMLDoc.CreateNode("image");
			appendAttribute(XMLDoc, n, "dynamic", "true"); 
			appendAttribute(XMLDoc, n, "clipping", clipping); 
			appendAttribute(XMLDoc, n, "imageType", imageType); 
			appendAttribute(XMLDoc, n, "x", x);
			appendAttribute(XMLDoc, n, "y", y);
			appendAttribute(XMLDoc, n, "width", width);
			appendAttribute(XMLDoc, n, "height", height);
			appendAttribute(XMLDoc, n, "bitmap", imageDef);
			//Create a <text> node so Flash can populate the <flashText> node at runtime...
			IopenBELNONORXmlNode text = XMLDoc.CreateTextNode("text", "");
			n.AppendChild(text);
			return n;
		}

		public void IopenVBBSVG_setSVG(ref string svg, bool activeGraphic)
		{
		}

		/// <summary>
		/// Replaces the working document with the file's content and adopts its top-level g as
		/// myGroup. Unlike SetActiveGraphic, it does not append pins, touch the frame or attach
		/// anything to the drawing layer.
		/// </summary>
		public void IopenVBBSVG_setSVGFile(string filename, bool activeGraphic)
		{
			XMLDoc.LoadXml(replaceXLink(readFileAsString(filename)));
			myGroup = XMLDoc.SelectSingleNode("g");
			myIsActiveGraphic = activeGraphic;
		}

		/// <summary>
		/// A missing file gives an empty string instead of an exception. The caller decides what an
		/// empty document means.
		/// </summary>
		public string readFileAsString(string filename)
		{			
			if (File.Exists(filename)) {
				return File.ReadAllText(filename);
			}
			return "";
		}

		public void setSVGGroup(IopenBELNONORXmlNode g)
		{
			myGroup = g;
		}

		private string replaceXLink(string svg)
		{
			return svg.Replace("xlink:href", "xlink");
		}


		/// <summary>
		/// Wraps a &lt;use&gt; reference to the def Name in a g that carries the placement. For
		/// example, Name "chip" with scalor 1 gives transform "translate(x,y) rotate(r)" and
		/// xlink="#chip". The scale step is appended only when scalor is not exactly 1.0f.
		/// </summary>
		public IopenBELNONORXmlNode createUse(string Name, float x, float y, int rotate, float scalor)
		{
			IopenBELNONORXmlNode node = null;
			IopenBELNONORXmlNode use = null;
			node = XMLDoc.CreateNode("g");
			if(scalor == 1.0f) {
                appendAttribute(XMLDoc, node, "transform", "translate(" + BELNONORConverter.ToString(x) + "," + BELNONORConverter.ToString(y) + ") rotate(" + BELNONORConverter.ToString(rotate) + ")");
			} else {
				appendAttribute(XMLDoc, node, "transform", "translate(" + BELNONORConverter.ToString(x) + "," + BELNONORConverter.ToString(y) + ") rotate(" + BELNONORConverter.ToString(rotate) + ") scale(" + BELNONORConverter.ToString(scalor) + ")");
			}
			use = XMLDoc.CreateNode("use");
			appendAttribute(XMLDoc, use, "transform", "translate(0,0)");
			appendAttribute(XMLDoc, use, "xlink", "#" + Name);
			node.AppendChild(use);
			return node;
		}

		/// <summary>
		/// Creates the text node in the document passed in, not in XMLDoc, so callers can target
		/// another document.
		/// </summary>
		public IopenBELNONORXmlNode createTextChildNode(IopenBELNONORXmlDocument xmlDom, string Name, string value)
		{
			return xmlDom.CreateTextNode(Name, value);
		}

		/// <summary>
		/// Adopts value as the active graphic. A null value is ignored before any state changes, so
		/// _isSet stays as it was.
		/// </summary>
		public void SetActiveGraphic(IopenBELNONORXmlNode value)
		{
			if(value == null) return;
			_isSet = true;
            IopenBELNONORXmlNode group = value;
            
			//if this First node is a g...
			if(myGroup != null) {
                //here we copy over the id from the dummy (at index 0) node to the new node before the SVGDef is transferred to Flash
                group.Attributes.GetNamedItem("id").Value = myGroup.Attributes.GetNamedItem("id").Value;
			}
			
			myGroup = group;
			// Pins are appended to the adopted group itself before the frame parses it, so the
			// frame sees the <pin> markers.
			appendPins(myGroup);

			myIsActiveGraphic = true;
			if(myFrame != null) {
				myFrame.parseFrameXML(myGroup);
			}
			// Attaches this SVG under the component's active name only when the layer does not
			// already hold a def by that name. Re-setting the graphic therefore does not register
			// it twice.
			if (mydx != null && !mydx.SVGDefExists(myComponent.ActiveName, true)) {
				mydx.AttachSVGDef(this, myComponent.ActiveName);
			}
		}

		/// <summary>
		/// Scans only the direct g children of component and adds one &lt;pin&gt; element to
		/// component for each Pin- group that holds a circle or a line. For example, a group
		/// "Pin-7" with a circle at cx=12, cy=4 and no index attribute adds a pin with x 12, y 4,
		/// pin 7 and index 0. Each call appends a new set, and nothing removes earlier markers.
		/// </summary>
		public void appendPins(IopenBELNONORXmlNode component) {
			foreach(IopenBELNONORXmlNode node in component.SelectNodes("g")) {
				if(isPin(node)) {
					IopenBELNONORXmlNode disk = node.SelectSingleNode("circle");					
					if(disk != null) {
						// Coordinates are parsed with the invariant culture, so a value such as
						// "12.5" reads the same under any locale. The circle's centre is used as
						// the pin position.
						component.AppendChild(createSVGPin(component.OwnerDocument,
									Convert.ToDouble(disk.Attributes.GetNamedItem("cx").Value, CultureInfo.InvariantCulture),
									Convert.ToDouble(disk.Attributes.GetNamedItem("cy").Value, CultureInfo.InvariantCulture),
									getPinNumber(node),
									getPinIndex(node)));
					} else {
						disk = node.SelectSingleNode("line");
						if(disk != null) {
							component.AppendChild(createSVGPin(component.OwnerDocument,
							                                   Convert.ToDouble(disk.Attributes.GetNamedItem("x1").Value, CultureInfo.InvariantCulture),
							                                   Convert.ToDouble(disk.Attributes.GetNamedItem("y1").Value, CultureInfo.InvariantCulture),
							                                   getPinNumber(node)));
						}						
					}
				}
			}
		}

		/// <summary>
		/// Pin marker without an index, used for line-based pins. It is created in the given
		/// document, which appendPins passes as the component's owner document.
		/// </summary>
		private IopenBELNONORXmlNode createSVGPin(IopenBELNONORXmlDocument xml, double x, double y, int pinID) {
			IopenBELNONORXmlNode node = xml.CreateNode("pin");
			appendAttribute(xml, node, "x", x);
			appendAttribute(xml, node, "y", y);
			appendAttribute(xml, node, "pin", pinID);
			return node;
		}
		
		private IopenBELNONORXmlNode createSVGPin(IopenBELNONORXmlDocument xml, double x, double y, int pinID, int index) {
			IopenBELNONORXmlNode node = xml.CreateNode("pin");
			appendAttribute(xml, node, "x", x);
			appendAttribute(xml, node, "y", y);
			appendAttribute(xml, node, "pin", pinID);
			appendAttribute(xml, node, "index", index);
			return node;
		}
		
		/// <summary>
		/// Skips the four characters of "Pin-" and converts the rest. For example, "Pin-12" gives
		/// 12.
		/// </summary>
		private int getPinNumber(IopenBELNONORXmlNode pin) {
			return BELNONORConverter.ToInt32(pin.Attributes.GetNamedItem("id").Value.Substring(4));
		}
		
		/// <summary>
		/// A pin group without an index attribute counts as index 0.
		/// </summary>
		private int getPinIndex(IopenBELNONORXmlNode pin) {
			IopenBELNONORXmlNode indexNode = pin.Attributes.GetNamedItem("index");
			if(indexNode == null) {
				return 0;
			}
			return Convert.ToInt32(indexNode.Value);
		}
		
		/// <summary>
		/// A node counts as a pin only if it has an id attribute that begins with "Pin-".
		/// </summary>
		private bool isPin(IopenBELNONORXmlNode pin) {
			if(pin == null) return false;
			if(pin.Attributes.GetNamedItem("id") == null) return false;
			return pin.Attributes.GetNamedItem("id").Value.StartsWith("Pin-");
		}

		/// <summary>
		/// Passive counterpart of SetActiveGraphic. It takes value without a null check, keeps
		/// value's own id, and clears the active flag. It registers this SVG under the component's
		/// passive name when no such def exists.
		/// </summary>
		public void SetPassiveGraphic(IopenBELNONORXmlNode value)
		{
			myGroup = value;
			myIsActiveGraphic = false;
			_isSet = true;
			appendPins(myGroup);
			if(myFrame != null) {
				myFrame.parseFrameXML(myGroup);
			}
			if (!mydx.SVGDefExists(myComponent.PassiveName, false)) {
				mydx.AttachSVGDef(this, myComponent.PassiveName);
			}
		}

		/// <summary>
		/// Creates a pin with cx, cy and r.
		/// </summary>
		/// <param name="cx">The cx coordinate of the pin.</param>
		/// <param name="cy">The cy coordinate of the pin.</param>
		/// <param name="r">The radius of the pin.</param>
		/// <param name="PinNumber">The number of the pin to create.</param>
		/// <returns>A group node containing a circle representing a pin.</returns>
		public IopenBELNONORXmlNode createPinCircle(float cx, float cy, float r, int PinNumber, int PinIndex) {
			// Pin number 0 yields no node, so callers must handle a null return. Unlike the
			// four-argument pin circle, this one records the index and sets no stroke colour.
			if (PinNumber == 0)
            {
				return null;
			}
            IopenBELNONORXmlNode pin = XMLDoc.CreateNode("g");
			appendAttribute(XMLDoc, pin, "id", "Pin-" + BELNONORConverter.ToString(PinNumber));
			appendAttribute(XMLDoc, pin, "index", PinIndex);
			IopenBELNONORXmlNode circle = XMLDoc.CreateNode("circle");
			appendAttribute(XMLDoc, circle, "cx", cx);
			appendAttribute(XMLDoc, circle, "cy", cy);
			appendAttribute(XMLDoc, circle, "r", r);
			appendAttribute(XMLDoc, circle, "stroke-width", 1);
			pin.AppendChild(circle);
			return pin;
		}

		/// <summary>
		/// Pads or trims the comma-separated names to exactly pinCount entries. For example,
		/// pinCount 4 with "A,B" gives A, B, "", "", and names past pinCount are dropped.
		/// </summary>
		private string[] createPinNames(int pinCount, string namedPins)
		{
			string[] pinNames = new string[pinCount];
			string[] names = namedPins.Split(',');
			int namedLength = names.Length;
			for (int i = 0; i < pinCount; i++)
            {
				if (i < namedLength)
                {
					pinNames[i] = names[i];
				}
				else
                {
					pinNames[i] = "";
				} 
			}
			return pinNames;
		}

		/// <summary>
		/// A null map numbers pins 1 to pinCount in order. Otherwise the comma-separated entries
		/// are parsed as integers in order, so 4 pins with "3,1" give 3, 1, 0, 0, and any entry
		/// past pinCount is ignored.
		/// </summary>
		private int[] createPinMap(int pinCount, String pinMap)
		{
			int[] pinIndex = new int[pinCount];
			if (pinMap != null)
			{
				string[] indexes = pinMap.Split(',');
				int iterations = Math.Min(pinIndex.Length, indexes.Length);
                for (int i = 0; i < iterations; i++)
                {
					pinIndex[i] = int.Parse(indexes[i]);
				}
			}
			else {
				for (int i = 0; i < pinCount; i++)
				{
					pinIndex[i] = i + 1;
				}
			}
			return pinIndex;
		}

		public IopenBELNONORXmlNode createDIP(int pinCount, int pinSpacing, string label, string logo, string names, string pinsMap, bool schematic)
		{
			// The schematic branch builds the chip from pin names and the pin map, then installs
			// it as the active graphic. The breadboard branch delegates to GenericFootprint.
			if (schematic) {
				//create the schematic DIP
				string[] labels = createPinNames(pinCount, names);
				int[] index = createPinMap(pinCount, pinsMap);
				com.solvaria.svg.utils.PassiveChip pc = new com.solvaria.svg.utils.PassiveChip();
				pc.beginSVG(label, 2, pinCount, 6, 10, (pinCount/2)+1, 5);
                for (int i = 0; i < pinCount; i++)
                {
					// The first half of the pins goes on side 2 at positions 1 upward. The second
					// half goes on side 1 counting back down. With 8 pins, i=4 lands at position 4
					// and i=7 at position 1, so the numbering wraps round the package.
					if(i < (pinCount/2))
						pc.addPin(labels[i], 2, i+1, index[i]);
					else
						pc.addPin(labels[i], 1, (pinCount-(i+1))+1, index[i]);
				}
				// The schematic SVG string is parsed into the working document through the string
				// createGroup. It becomes the active graphic, which appends its pins and attaches
				// it to the drawing layer.
				IopenBELNONORXmlNode schematicDIP = ((IopenVBBSVG)this).createGroup(pc.SchematicDeviceSVG);
				this.SetActiveGraphic(schematicDIP);
				return schematicDIP;
			} 
			else {
				// create the breadboard DIP
				if(pinCount > 8)
                {
					// use the larger footprint with an IC logo
					return GenericFootprint.createDIP(this, this.platform.GetGraphics(), pinCount, pinSpacing,label, logo, names, false);
				}
                return GenericFootprint.createDIP(this, this.platform.GetGraphics(), pinCount, pinSpacing, label, "", names, false);
            }
            
		}
		#endregion addeds

		/// <summary>
		/// The numeric overloads format values with BELNONORConverter before storing them. The
		/// string overload below does the actual append.
		/// </summary>
		public void appendAttribute(IopenBELNONORXmlDocument xmlDom, IopenBELNONORXmlNode appendToMe, string attributeName, double attributeValue) {
			appendAttribute(xmlDom, appendToMe, attributeName, BELNONORConverter.ToString(attributeValue));
		}

		public void appendAttribute(IopenBELNONORXmlDocument xmlDom, IopenBELNONORXmlNode appendToMe, string attributeName, int attributeValue) {
			appendAttribute(xmlDom, appendToMe, attributeName, BELNONORConverter.ToString(attributeValue));
		}

		public void appendAttribute(IopenBELNONORXmlDocument xmlDom, IopenBELNONORXmlNode appendToMe, string attributeName, float attributeValue) {
			appendAttribute(xmlDom, appendToMe, attributeName, BELNONORConverter.ToString(attributeValue));
		}

		public void appendAttribute(IopenBELNONORXmlDocument xmlDom, IopenBELNONORXmlNode appendToMe, string attributeName, string attributeValue) {
			// Delegates to the node's own AppendAttribute. The xmlDom argument is not consulted
			// here.
			appendToMe.AppendAttribute(attributeName, attributeValue);
		}

		/// <summary>
		/// Fetched from the platform on every read; nothing is cached.
		/// </summary>
		IGraphics IopenVBBSVG.GetGraphics {
			get { return platform.GetGraphics(); }
		}
	}
}
