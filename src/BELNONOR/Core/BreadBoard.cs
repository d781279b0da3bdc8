/*
 * Holds one design sheet's breadboard: its component collection, sheet properties and the drawing
 * state that renders it. LoadXML builds the board from a breadboard XML document: components
 * first, then net labels, link graphics, zoom and properties. getXML writes the same sections back
 * in a matching order. Copy, cut and paste move selected components and links through a small
 * "copy" XML fragment, and pasted items are offset so they land beside the originals. The preview
 * methods temporarily hide nets and some parts, print the board into a bitmap and then restore
 * visibility.
 */
using System;
using System.Collections.Generic;
using ZalraTro;
using BELNONOR.CDK;
using com.solvaria.interfaces;
using com.solvaria.messages;
using com.solvaria.parameters;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.common;
namespace BELNONOR.Core
{
	/// <summary>
	/// Most editing calls forward to myComponents and to the drawing state mydx, so both must be
	/// set, normally by LoadXML, before those calls are made.
	/// </summary>
	public class BreadBoard
	{
		protected ZalraTro.xplatform.UIState mydx;
		protected int refId;
		protected Components myComponents;
		protected string myFilename;
		/// <summary>
		/// False after any delete or isDirty call and true right after a load; the saved property
		/// exposes it.
		/// </summary>
		protected bool mySaved;
		protected bool myNew;
		protected short myZoom;
		protected string myPath;
		protected Properties myProperties;
		protected IopenNorroTo myIProperties;
		public bool seen;
		public BreadBoard parent;
		private int MeId;
		protected string loadedIcon;
		/// <summary>
		/// True while LoadXML runs; draw checks it so that partial loads are not repainted.
		/// </summary>
		protected bool isLoading;
		public DesignSheet DesignSheet { get; set; }
		protected string sheetName;
		IVBBApp BELNONORApp;
		public BreadBoard(IVBBApp BELNONORApp, DesignSheet design)
		{
			this.BELNONORApp = BELNONORApp;
			this.DesignSheet = design;
		}
		public BreadBoard(IVBBApp BELNONORApp)
		{
			this.BELNONORApp = BELNONORApp;
		}
		/// <summary>
		/// Returns null both for an empty string and for any failure while parsing. A null xml also
		/// ends here, because Replace throws and the catch returns null.
		/// </summary>
		private static IopenBELNONORXmlDocument CreateBreadboardXmlDoc(IVBBApp BELNONORApp, string xml)
		{
			IopenBELNONORXmlDocument xmlDom = BELNONORApp.PlatformToolkit.createXmlDocument();
			try
			{
				//Support for legacy org.openBELNONOR.design schema
				xml = xml.Replace("org.openBELNONOR.", "com.solvaria.");

				if (string.IsNullOrEmpty(xml))
				{
					xmlDom = null;
				}
				else
				{
					xmlDom.LoadXml(xml);
				}
			}
			catch (System.Exception ex)
			{
				xmlDom = null;
			}
			return xmlDom;
		}
		/// <summary>
		/// Reads the whole file through the platform toolkit and defers parsing to the string
		/// overload. Any read failure returns null, so callers must test for null rather than
		/// catch.
		/// </summary>
		public static IopenBELNONORXmlDocument CreateBreadboardXmlDoc(IVBBApp BELNONORApp, System.Uri breadboardFile, DesignMods mods)
		{
			IopenBELNONORXmlDocument xmlDom = BELNONORApp.PlatformToolkit.createXmlDocument();
			try
			{
				string xml = BELNONORApp.PlatformToolkit.ReadUriAsString(breadboardFile);
				return CreateBreadboardXmlDoc(BELNONORApp, xml);
			}
			catch (System.Exception ex)
			{
			}
			return null;
		}
		public virtual Properties getContainerProperties()
		{
			return this.Components.getContainerProperties();
		}
		public virtual Components createComponents()
		{
			return new Components(BELNONORApp);
		}
		public virtual Component createComponent()
		{
			return new Component(BELNONORApp);
		}
		/// <summary>
		/// Walks the children of the NETLABELS group in document order; a "text" node sets the
		/// current net name and each later "circle" becomes a PinNet component carrying that name.
		/// For text "VCC", circle (40,60), circle (90,60), both pins get Net "VCC".
		/// </summary>
		public void AddNets(IopenBELNONORXmlNode nodes)
		{
			string net = "";
			if (nodes != null)
			{
				foreach (IopenBELNONORXmlNode node in nodes.ChildNodes) {
					if (node.Name == "text") {
						// Only takes effect for the circles that follow it, so the order of the
						// children in the XML decides which circle gets which net.
						net = node.FirstChild.Value;
					} else if (node.Name == "circle") {
						var p = new Properties(BELNONORApp);
						IopenNorroTo props = p;
						IopenBELNONORProperty xProp = props.createProperty("left");
						xProp.Value = node.Attributes.GetNamedItem("cx").Value;
						props.add(xProp);
						IopenBELNONORProperty yProp = props.createProperty("top");
						yProp.Value = node.Attributes.GetNamedItem("cy").Value;
						props.add(yProp);
						IReferenceClass reference = BELNONORApp.References.getClass("com.solvaria.sim.components.Drawing.PinNet");
						// Placed without interactive placement (false), positioned at the circle's
						// cx/cy through the left/top properties.
						Component comp = AddComponent(reference, false, p);
						comp.Properties.getNamedProperty("Net").Value = net;
					}
				}
			}
		}
		/// <summary>
		/// Always replaces the component collection and properties with new ones, even when xmlDom
		/// is null, which leaves the board empty. The board is then treated as saved and not new.
		/// </summary>
		public void LoadXML(ZalraTro.xplatform.UIState dx, IopenBELNONORXmlDocument xmlDom, IDesignMods mods)
		{
			isLoading = true;
			mydx = dx;
			myNew = false;
			mySaved = true;
			try {
				myComponents = createComponents();
				myProperties = new Properties(BELNONORApp);
				if (xmlDom != null)
				{
					// Components are parsed before AddNets and the link graphics so that the
					// components exist before the drawing state receives the net SVG; offset 0
					// keeps their stored positions.
					myComponents.parseXML(this, xmlDom.SelectSingleNode("/breadboard/components"), BELNONORApp.References, 0, mods);
					AddNets(xmlDom.SelectSingleNode("/breadboard/links/g[@id='NETLABELS']"));
					dx.setNetSVG(xmlDom.SelectSingleNode("/breadboard/links"));
					dx.setZoom(xmlDom.SelectSingleNode("breadboard/GX"));
					myProperties.parseXML(xmlDom.SelectSingleNode("breadboard/properties"));
					dx.RegisterDrawingParameter(null);
					dx.draw();
				}
				isLoading = false;
			}
			catch (System.Exception x) {
				// A parse failure is reported as a warning toast instead of being thrown, and the
				// components loaded up to that point are still drawn below.
				BELNONORApp.SendToast(new ConsoleMessage(x.ToString(), "/Assets/Toasts/Warning.png"));
			}
			isLoading = false;
			myComponents.draw();
		}
		/// <summary>
		/// Redraws directly only if some component reports a change. Once one component returns
		/// true, the components after it are not asked to animate in this pass.
		/// </summary>
		public void Animate()
		{
			try
			{
				bool dirty = false;
				foreach (Component c in myComponents.ComponentList)
				{
					if (c != null)
					{
						if (dirty == false)
						{
							dirty = c.Animate();
						}
						else
						{
							dirty = true;
						}
					}
				}
				if (dirty)
				{
					dx.drawDirect();
				}
			}
			catch (System.Exception ex)
			{
			}
		}
		public virtual Components Components
		{
			get
			{
				return myComponents;
			}
		}
		
		/// <summary>
		/// Builds a fresh list of the non-null components on each call; any failure while iterating
		/// yields an empty list.
		/// </summary>
		public List<IDXComponentCallback> getComponents
		{
			get
			{
				try {
					List<IDXComponentCallback> clist = new List<IDXComponentCallback> ();
					foreach (Component c in myComponents.ComponentList) {
						if (c != null) {
							clist.Add(c);
						}
					}
					return clist;
				} catch (System.Exception ex) {
				}
				return new List<IDXComponentCallback>();
			}
		}
		public void ChangeZorder(IUndoManager undoManager, ZOrderAction action, Component o)
		{
			myComponents.ChangeZorder(undoManager,action,o);
		}
		public string getDesignName()
		{
			return sheetName;
		}
		/// <summary>
		/// Reverses getFormattedFilename for the bracketed form: "[b.bb]C:\dir\b.bb" gives "b.bb",
		/// and "[untitled]*" gives "untitled".
		/// </summary>
		private string getDisplayName(string Name)
		{
			int location = 0;
			if (Name[0] == '[')
			{
				//2005-11-09 If filename is in the form "[filename]*nonfilename"
				//then trim off the filename This happens when a breadboard is 
				//loaded by the package manager and is yet to be saved in it's own file.
				location = Name.IndexOf(']');
				return Name.Substring(1, location - 1);
			}
			else
			{
				location = Name.LastIndexOf(',');
				if (location > 0)
				{
					return Name.Substring(location);
				}
				else
				{
					return Name;
				}
			}
		}
		public string DisplayName()
		{
			return getDisplayName(Name());
		}
		public bool isRootBreadboard()
		{
			return true;
		}
		private string getPreview(int tabs)
		{
			IBitmap preview = createPreview();
			if (preview == null)
			{
				return "";
			}
			return "<preview png=\"" + preview.ToBinary64() + "\" />";
		}
		public bool IsPublishing
		{
			set { myComponents.IsPublishing = value; }
		}
		/// <summary>
		/// Sections are written in the order breadboard tag, drawing config, properties,
		/// components, links. A non-snapshot save first calls Finalise on the components.
		/// </summary>
		public string getXML(string designType, bool snapshot)
		{
			string xml = null;
			int tabDepth = 0;
			if (snapshot == false)
			{
				myComponents.Finalise();
			}
			xml = new string('\t', tabDepth) + "<breadboard type=\"" + designType + "\">\r\n";
			if (dx != null)
			{
				xml = xml + dx.getConfigXML();
			}
			xml = xml + myProperties.xml(tabDepth + 1) + "\r\n";
			if (myComponents != null)
			{
				xml = xml + myComponents.xml(tabDepth + 1);
			}
			xml = xml + getLinksXML(tabDepth + 1, snapshot);
			xml = xml + new string('\t', tabDepth) + "</breadboard>\r\n";
			return xml;
		}
		public string filename
		{
			get { return myFilename; }
			set { myFilename = value; }
		}
		public ZalraTro.xplatform.UIState dx
		{
			get { return mydx; }
			set { mydx = value; }
		}
		public Component selectedComponent
		{
			get
			{
				try
				{
					// An empty selection makes the [0] index throw, and the catch turns that, or a
					// missing mydx, into null.
					return (Component)(mydx.getSelectedComponents()[0]);
				}
				catch (System.Exception ex)
				{
					return null;
				}
			}
		}
		public bool FileIsNew
		{
			get { return myNew; }
		}
		public bool saved
		{
			get { return mySaved; }
			set { mySaved = value; }
		}
		public int selectedComponentCount
		{
			get
			{
				try
				{
					return mydx.getSelectedComponents().Count;
				}
				catch (System.Exception ex)
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// Copies before deleting, because Delete removes the selected components from the board.
		/// </summary>
		public string CutXML()
		{
			string xml = CopyXML();
			Delete();
			return xml;
		}
		/// <summary>
		/// The result has the form
		/// "&lt;copy&gt;&lt;components&gt;...&lt;/components&gt;links&lt;/copy&gt;", which pasteXML
		/// reads back through its DocumentElement.
		/// </summary>
		public string CopyXML()
		{
			string Xml = null;
			List<IDXComponentCallback> selectedComponents = mydx.getSelectedComponents();
			Xml = "<copy><components>\r\n";
			foreach (Component c in selectedComponents)
			{
				Xml = Xml + c.xml(1);
			}
			Xml = Xml + "</components>\r\n";
			Xml = Xml + mydx.getSelectedLinksXML() + "</copy>";
			return Xml;
		}
		public void Delete(List<IDXComponentCallback> componentsToDelete)
		{
			myComponents.DeleteComponents(this.DesignSheet, componentsToDelete);
			mySaved = false;
		}
		public void Delete()
		{
			Delete(mydx.getSelectedComponents());
		}
		/// <summary>
		/// Adds the same offset to both ends of every line and to the centre of every circle. The
		/// queries start with "//", so they search the whole document the node belongs to.
		/// </summary>
		private IopenBELNONORXmlNode shiftLinks(IopenBELNONORXmlNode node, int offset){
			foreach (IopenBELNONORXmlNode line in node.SelectNodes("//line")) {
				line.Attributes.GetNamedItem("x1").Value = (BELNONORConverter.ToDouble(line.Attributes.GetNamedItem("x1").Value) + offset).ToString();
				line.Attributes.GetNamedItem("y1").Value = (BELNONORConverter.ToDouble(line.Attributes.GetNamedItem("y1").Value) + offset).ToString();
				line.Attributes.GetNamedItem("x2").Value = (BELNONORConverter.ToDouble(line.Attributes.GetNamedItem("x2").Value) + offset).ToString();
				line.Attributes.GetNamedItem("y2").Value = (BELNONORConverter.ToDouble(line.Attributes.GetNamedItem("y2").Value) + offset).ToString();
			}
			foreach (IopenBELNONORXmlNode line in node.SelectNodes("//circle")) {
				line.Attributes.GetNamedItem("cx").Value = (BELNONORConverter.ToDouble(line.Attributes.GetNamedItem("cx").Value) + offset).ToString();
				line.Attributes.GetNamedItem("cy").Value = (BELNONORConverter.ToDouble(line.Attributes.GetNamedItem("cy").Value) + offset).ToString();
			}
			return node;
		}
		/// <summary>
		/// Returns every pasted component and link so the caller can select them. Components and
		/// links are both shifted by 28 so the paste does not sit exactly on top of the source.
		/// </summary>
		public List<object> pasteXML(string xml)
		{
			List<object> pastedItems = new List<object>();
			if (myComponents == null)
			{
				myComponents = createComponents();
				myProperties = new Properties(BELNONORApp);
			}
			IopenBELNONORXmlDocument xmlDom = BELNONORApp.PlatformToolkit.createXmlDocument();
			// On a PinDiagram sheet, pasted Fritzing parts are switched to the schematic control
			// class and their SchematicSVG property is renamed SVG.
			if (this.DesignSheet.SheetType == "PinDiagram" && xml.Contains("<class>com.solvaria.svg.Fritzing</class>")) {
				xml = xml.Replace("<class>com.solvaria.svg.Fritzing</class>","<class>BELNONOR.CDK.BELNONORControl.Property.SchematicControl</class>");
				xml = xml.Replace("<name>SchematicSVG</name>","<name>SVG</name>");
			}
			try
			{
				xmlDom.LoadXml(xml);
				foreach (IDXComponentCallback newComponent in myComponents.parseXML(this, xmlDom.DocumentElement, BELNONORApp.References, 28, null))
				{
					pastedItems.Add(newComponent);
				}
				pastedItems.AddRange(dx.AppendLinks(shiftLinks(xmlDom.DocumentElement.SelectSingleNode("//links"),28)));
			}
			catch (System.Exception te)
			{
				BELNONORApp.SendToast(new ConsoleMessage("Error Pasting " + te.ToString(), "/Assets/Toasts/Error.png"));
			}
			return pastedItems;
		}
		public IopenNorroTo getProperties()
		{
			return myProperties;
		}
		public void propertyChanged()
		{
		}
		public void getComponentScreenCoords(object componentid, object location, int x, int y)
		{
		}
		public string Name()
		{
			return getFormattedFilename(myFilename);
		}
		// Get formatted filename
		public string getFormattedFilename(string filename)
		{
			int last = 0;
			last = filename.LastIndexOf('\\');
			if (last <= 0)
			{
				//2005-11-09
				return "[" + filename + "]*";
			}
			else
			{
				string abbr = filename.Substring(last + 1);
				return "[" + abbr + "]" + filename;
			}
		}
		public void selectComponents(List<object> selection)
		{
			mydx.SetSelectedComponents(selection);
		}
		public void editSelectedComponent()
		{
		}
		public void drawSelectedComponent()
		{
		}
		public void resetComponents()
		{
			foreach (Component c in myComponents.ComponentList)
			{
				c.BELNONORComponent.reset();
			}
		}
		public void Halt()
		{
			foreach (Component c in myComponents.ComponentList)
			{
				c.BELNONORComponent.halt();
			}
		}
		public void endRuntime()
		{
			foreach (Component c in myComponents.ComponentList)
			{
				c.BELNONORComponent.ripUp();
			}
		}
		public void selectNone()
		{
			mydx.SelectNone();
		}
		public void showSelection()
		{
		}
		public void replaceSelection(Component replacementcomponent)
		{
		}
		public void selectFreeSelect()
		{
		}
		public void selectAddNewComponent(Component comp)
		{
		}
		public void moveComponent(object componentid, object x, object y, object groupID)
		{
		}
		public void UndomoveComponent(object componentid, object x, object y)
		{
		}
		public Component AddComponent(IReferenceClass classref, bool place)
		{
			return AddComponent(classref, place, null);
		}
		/// <summary>
		/// The component is added to the collection only when its constructor succeeds; otherwise
		/// nothing is added and null is returned.
		/// </summary>
		public virtual Component AddComponent(IReferenceClass classref, bool place, Properties p)
		{
			Component c = new Component(BELNONORApp,p);
			if (c.constructor(myComponents, this, classref, place))
			{
				myComponents.add(this.DesignSheet, c);
				return c;
			}
			else
			{
				return null;
			}
		}
		public void isDirty()
		{
			mySaved = false;
		}
		public void mouseMove(object x, object y)
		{
		}
		public int getComponentId(Component c)
		{
			return myComponents.getComponentId(c);
		}
		public Component getComponent(int componentid)
		{
			return myComponents.GetComponent(componentid);
		}
		public void drawWithSnap()
		{
			dx.drawWithSnap();
		}
		/// <summary>
		/// Suppressed while LoadXML runs; LoadXML draws once at the end instead.
		/// </summary>
		public void draw()
		{
			if (!this.isLoading) {
				dx.draw();
			}
		}
		public BreadBoard()
		{
		}
		public void setPath(string path)
		{
			myPath = path;
		}
		/// <summary>
		/// The _disposed flag makes a second call do nothing; the first call disposes the
		/// collections and then drops every reference.
		/// </summary>
		public void Dispose()
		{
			if (!_disposed)
			{
				myComponents.Dispose();
				myProperties.Dispose();
				mydx = null;
				this.DesignSheet = null;
				parent = null;
				myComponents = null;
				myProperties = null;
				_disposed = true;
			}
		}
		private bool _disposed = false; // To detect redundant calls

		/// <summary>
		/// Clears the drawing state and detaches it, so later drawing calls have no dx to use until
		/// one is set again.
		/// </summary>
		public void destructor()
		{
			myComponents.destructor();
			dx.clear();
			dx = null;
		}
		/// <summary>
		/// Returns an empty string without a drawing state, so getXML then writes no links section.
		/// </summary>
		private string getLinksXML(int tabDepth, bool snapshot)
		{
			string xml = "";
			if (dx != null)
			{
				xml = new string('\t', tabDepth) + "<links>\r\n";
				xml = xml + new string('\t', tabDepth) + dx.getLinksSVG(tabDepth + 1, snapshot) + "\r\n";
				xml = xml + new string('\t', tabDepth) + "</links>\r\n";
			}
			return xml;
		}
		
		/// <summary>
		/// Closes the document that XmlHeader opens, with empty link groups. The NETLABELS group
		/// here is the one AddNets reads back on load.
		/// </summary>
		public static string XmlFooter()
		{
			return ""
			 + "<links>\r\n" 
			 + "\t<g id=\"NETLIST_REPRESENTATION\" stroke=\"blue\" stroke-width=\"1\">\r\n" 
			 + "</g>\r\n"
			 + "<g id=\"NETLABELS\" stroke=\"\" font-family=\"courier new\" font-size=\"8\" text-anchor=\"middle\">\r\n" 
			 + "</g>\r\n"
			 + "<g id=\"JUNCTIONS\" stroke=\"black\" fill=\"black\">\r\n" 
			 + "</g>\r\n" 
			 + "</links>\r\n"
			 + "</breadboard>\r\n";
		}
		/// <summary>
		/// Opens a minimal breadboard document with zero offsets and zoom 1, to be followed by
		/// components and then XmlFooter.
		/// </summary>
		public static string XmlHeader()
		{
			return ""
			 + "<breadboard type=\"Breadboard\">\r\n"
			 + " <GX>\r\n"
			 + "<XOFFSET>0</XOFFSET>\r\n"
			 + "<YOFFSET>0</YOFFSET>\r\n"
			 + "<ZOOM>1</ZOOM>\r\n"
			 + "</GX>\r\n"
			 + "    <properties>\r\n"
			 + "    </properties>\r\n"
			 + "    <projectproperties>\r\n"
			 + "        <webroot></webroot>\r\n"
			 + "       <startuppage></startuppage>\r\n"
			 + "        <launchujserver></launchujserver>\r\n"
			 + "    </projectproperties>\r\n";
		}
		/// <summary>
		/// Passing true hides the links, the nets and the uVM parts and sets Preview on shield and
		/// breadboard parts; passing false undoes each step. The board is marked dirty so that it
		/// repaints.
		/// </summary>
		public void PreviewPCB(bool b) {
			if (b) {
				dx.DrawLinks = false;
				foreach (Component c in getComponents) {
					if (c.IsNet) {
						c.Visible = false;
					}
					if (c.Name.Contains("VZ_Shield") || c.Name.Contains("VZ_BB") || c.Name.Contains("Breadboard.VZ_")) {
						c.Properties.getNamedProperty("Preview").Value = "True";
						continue;
					}
					if (c.Name.Contains("com.solvaria.sim.components.uVM")) {
						c.Visible = false;
						continue;
					}

					
				}
			} else {
				dx.DrawLinks = true;
				foreach (Component c in getComponents) {
					if (c.IsNet) {
						c.Visible = true;
					}
					if (c.Name.Contains("VZ_Shield") || c.Name.Contains("VZ_BB") || c.Name.Contains("Breadboard.VZ_")) {
						c.Properties.getNamedProperty("Preview").Value = "false";
						continue;
					}
					if (c.Name.Contains("com.solvaria.sim.components.uVM")) {
						c.Visible = true;
						continue;
					}
				}
			}
			dx.Dirty();
		}
		/// <summary>
		/// Nets, uVM parts and shields are hidden before printing and made visible again
		/// afterwards. Because of this, a preview always leaves those components visible, whatever
		/// their state was before.
		/// </summary>
		public IBitmap createPreview()
		{
			IBitmap BELNONORBitmap=null;
			foreach (Component c in getComponents) {
				if (c.IsNet) {
					c.Visible = false;
				}
				if (c.Name.Contains("com.solvaria.sim.components.uVM") || c.Name.Contains("VZ_Shield")) {
					c.Visible = false;
				}
			}
			// Only the first shield or BELNONOR30X1 found is rendered; break stops the search. With no
			// such part the result is null.
			foreach (Component c in getComponents) {
				if (c != null) {
					if (c.Name.Contains("VZ_Shield")) {
						c.IsDirty = true;
						// A shield is captured in portrait, 320 by 420 scaled by zoom, from the
						// board origin.
						BELNONORBitmap = BELNONORApp.PlatformToolkit.GetGraphics().createBitmap(Convert.ToInt32(320 * dx.Zoom), Convert.ToInt32(420 * dx.Zoom));
						IGraphics lgraph=BELNONORApp.PlatformToolkit.GetGraphics().createGraphicsFromImage(BELNONORBitmap);
						dx.CaptureOrigin(0,0);
						// Preview is set only for the duration of the print and is then turned off
						// again.
						c.Properties.getNamedProperty("Preview").Value = "True";
						dx.PrintBoard(lgraph, false);
						c.Properties.getNamedProperty("Preview").Value = "False";
						dx.RestoreOrigin();
						lgraph.Dispose();
						c.IsDirty = true;
						break;
					}
					if (c.Name.Contains("BELNONOR30X1")) {
						c.IsDirty = true;
						// A BELNONOR30X1 is captured in landscape, 420 by 320 scaled by zoom, from its
						// own position plus 7 in x.
						BELNONORBitmap = BELNONORApp.PlatformToolkit.GetGraphics().createBitmap(Convert.ToInt32(420*dx.Zoom), Convert.ToInt32(320*dx.Zoom));
						IGraphics lgraph=BELNONORApp.PlatformToolkit.GetGraphics().createGraphicsFromImage(BELNONORBitmap);
						dx.CaptureOrigin(Convert.ToInt32(c.x+7),Convert.ToInt32(c.y));
						c.Properties.getNamedProperty("Preview").Value = "True";
						// Links are printed only when the part's "Show PCB Links" property is
						// exactly "True".
						dx.PrintBoard(lgraph, c.Properties.getNamedProperty("Show PCB Links").Value == "True");
						c.Properties.getNamedProperty("Preview").Value = "False";
						dx.RestoreOrigin();
						lgraph.Dispose();
						c.IsDirty = true;
						break;
					}
				}
			}
			foreach (Component c in getComponents) {
				if (c.IsNet) {
					c.Visible = true;
				}
				if (c.Name.Contains("com.solvaria.sim.components.uVM") || c.Name.Contains("VZ_Shield")) {
					c.Visible = true;
				}
			}
			dx.Dirty();
			return BELNONORBitmap;
		}
		/// <summary>
		/// Prints the whole board, links included, into a bitmap of the requested size with only
		/// the nets hidden, then shows the nets again.
		/// </summary>
		public IBitmap createPreviewFunctionBlock(int w,int h) { 
			IBitmap bmp = null;
			foreach (Component c in getComponents) {
				if (c.IsNet) {
					c.Visible = false;
					continue;
				}
			}
			bmp = BELNONORApp.PlatformToolkit.GetGraphics().createBitmap(w,h);
			IGraphics graph = BELNONORApp.PlatformToolkit.GetGraphics().createGraphicsFromImage(bmp);
			dx.PrintBoard(graph,true);
			graph.Dispose();
			foreach (Component c in getComponents) {
				if (c.IsNet) {
					c.Visible = true;
				}
			}
			return bmp;
		}
	}
}
