/*
 * Reads an embedded skin XML document and an embedded icon map, then answers questions from them:
 * application title and edition, sheet-type attributes, file filters, options and toolbar
 * libraries. The constructor must run LoadSkinDocuments first, because LoadIconImages reads
 * myIconDoc and populateProjectNewImageList reads myDoc. The icon image lists are built once, and
 * the indexer adds to the small list on demand. The new-project TreeView and ListView are filled
 * from example folders under AppData\EG, with the folder names taken from LicensingA and
 * per-folder ICON.txt and ORDER.TXT files setting image keys and order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{	
	public class Skin
	{
		
		private XmlDocument myDoc;
		private XmlDocument myIconDoc;
		
		private string mySamplesRoot;
		private Collection myIcons;
		private int myIconIndex;
	    private int myRobotType;
        private Collection myIconCollection;
		private ImageList myIconImageList;
		private ImageList myLargeIconImageList; 
		
		private ImageList myNewProjectImageList;
		
		private Image defaultIcon;
		/// <summary>
		/// If any step throws, the user sees a message box and the steps after it do not run, so
		/// later calls can meet null documents or image lists.
		/// </summary>
		public Skin (string name, string doc)
		{

			try {
				LoadSkinDocuments ( name,  doc);
				
                LoadIconImages();

                populateProjectNewImageList();

            }
			catch (Exception ex) {
				
				Interaction.MsgBox("Missing Skin! " + ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);

			}
			
		}
		
		/// <summary>
		/// Each colour getter builds a Color from RGB and returns it packed as a 32-bit ARGB int
		/// with alpha 255.
		/// </summary>
		public int DefaultColorArgb { get { Color c =	Color.FromArgb(((System.Int32) (164)), ((System.Int32) (198)), ((System.Int32) (57))); return c.ToArgb(); }}			
		public int TitleBarSelectedArgb { get { Color c = Color.FromArgb(148, 167, 87); return c.ToArgb(); }}
		public int TitleBarUnSelectedArgb { get { Color c = Color.FromArgb(209, 226, 156); return c.ToArgb(); }}
	    public string SolutionExtension { get { return "." + "VSM"; } }
	    public string getSolutionFilter { get { return "BELNONOR.NET Solution (*.vsm)|*.vsm"; } }

	  
		/// <summary>
		/// Loads both documents from embedded resources: IconMap.xml always, and the skin named by
		/// doc. The samples root is recorded as AppData.
		/// </summary>
		private void LoadSkinDocuments(string name, string doc)
		{
			
			
			var dom = new XmlDocument();
			myDoc = new XmlDocument();
			myIconDoc = new XmlDocument();
			
			
			
			
			System.IO.Stream str = BELNONORCore.getEmbeddedStream("IconMap.xml");
			myIconDoc.Load(str);
			
			
			myDoc.Load(BELNONORCore.getEmbeddedStream(doc));
			
			mySamplesRoot = BELNONORCore.AppData;
			
		}
		
		public string getApplicationTitle() 
		{ 
			
			// getProperty takes the text of the first node matching the XPath, so an element such
			// as <APPLICATION-TITLE>text</APPLICATION-TITLE> yields "text".
			string property = "//APPLICATION-TITLE"; return this.getProperty(ref property); }
		
		public string getEdition() { string property = "//EDITION"; string ed = this.getProperty(ref property);
			
			 return ed; }

		public bool isASupportedFileExtension(string extension)
		{
			// The comparison is exact and case-sensitive, with no leading dot, so "vsm" or ".VSM"
			// returns false.
			return extension == 	"VSM"	|| extension == "RBO";
		}
		public string getFileFilter(string sheetType)
		{
			
		// The sheet type is placed inside the XPath string. An unknown type leaves sheetNode null,
		// and reading its attributes then throws.
		XmlNode sheetNode = myDoc.SelectSingleNode("//SHEET-TYPES//SHEET[@name =\"" + sheetType + "\"]");
			
			// Builds an OpenFileDialog filter. For example, a SHEET with name "PICMICRO" and
			// extension "PIC" gives "PICMICRO (*.PIC)|*.PIC".
			string result =  sheetNode.Attributes.GetNamedItem("name").Value +  " (*." + sheetNode.Attributes.GetNamedItem("extension").Value + ")|*." + sheetNode.Attributes.GetNamedItem("extension").Value;
			
			return result; 
			
			
		}
		
		public string getSubSheetsFileFilter(string sheetType)
		{
			// e.g. //SHEET-TYPES/SHEET[@name="PICMICRO"]/SUBSHEETS/SHEET 
			
			string[]  subSheets = this.getValidSubSheets( ref sheetType);
			
			// getValidSubSheets returns one more slot than there are subsheets, so UBound is the
			// subsheet count. Looping to end-1 visits only the filled entries and skips the
			// trailing null.
			int end = Information.UBound(subSheets, 1);
			
			int n;
			string filter = null;
			for (n = 0; n <= end-1; n++) {
				
				// Filter entries are joined with "|". If there are no subsheets the loop never
				// runs and null is returned.
				if (n != 0) {filter = filter + "|";}
				filter = filter  + this.getFileFilter(subSheets[n]);
				
				
			}
			
			
			
			return filter;
			
			
		}
		
		public string[] getValidSubSheets(ref string sheetType)
		{
			
			
			XmlNodeList nodes = myDoc.SelectNodes("//SHEET-TYPES//SHEET[@name =\"" + sheetType + "\"]/SUBSHEETS/SHEET");
			
			
			// The array is sized Count+1, so the last element stays null. For example, two SHEET
			// children give {"A", "B", null}.
			string[] result = new string[nodes.Count+1]; int n = 0;
			
			 foreach (XmlNode node in nodes) {
				// Each entry holds the element's inner text, which is the subsheet name.
				result[n] = node.InnerText; n = n + 1;}
			
			return result; 
			
		}

		/// <summary>
		/// Any failure returns an empty string instead of throwing, such as a missing node (null
		/// FirstChild) or an element with no text.
		/// </summary>
		private string getProperty(ref string property)

		{
			string value;
			
			try {
				value = myDoc.SelectSingleNode(property).FirstChild.Value;
			}
			catch (Exception ex) {
				 value = "";
				 
			}
			
			return value;
		}
		
		public void AppendComponent(string library, string elementXML)
		{
			XmlDocument libDoc = new XmlDocument();
			
			// The library file is read from and later saved to the same path, AppData plus the
			// library name.
			libDoc.Load(BELNONORCore.AppData + library);
			
		// The path starts with //, so the whole document is searched for BELNONOR-LIB, not only
		// the children of the root element.
		XmlNode docRootNode = libDoc.DocumentElement.SelectSingleNode("//BELNONOR-LIB");
            

				string sheetType = docRootNode.Attributes.GetNamedItem("sheetType").Value;
				string mylibName = docRootNode.Attributes.GetNamedItem("name").Value;


				// The element XML must contain ICON, CLASS with a display attribute, and
				// properties. If one is missing, the lookups below throw before the library is
				// changed or saved.
				XmlDocument elementDoc = new XmlDocument();
				
				elementDoc.LoadXml(elementXML);
				
				string icon = elementDoc.DocumentElement.SelectSingleNode("//ICON").FirstChild.Value;
					string name = elementDoc.DocumentElement.SelectSingleNode("//CLASS").FirstChild.Value;
					string display = elementDoc.DocumentElement.SelectSingleNode("//CLASS").Attributes["display"].Value;
					
			string props = elementDoc.DocumentElement.SelectSingleNode("//properties").OuterXml;
			
			// ImportNode copies the element into libDoc's ownership. Appending a node owned by
			// elementDoc directly would throw.
			XmlNode newElement = libDoc.ImportNode(elementDoc.DocumentElement, true);

			libDoc.DocumentElement.SelectSingleNode("//TOOLBOX").AppendChild(newElement);

			
		    libDoc.Save(BELNONORCore .AppData + library);

			
		}
		

		public Collection getToolbarLibraries()
		{
			Collection result = new Collection();
			
			XmlNodeList libs = myDoc.SelectNodes("//TOOLBAR-LIBS/LIB");
			// A fixed en-US culture keeps the upper-case key the same on every system locale, so
			// it matches the keys in the exclusion table.
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
			System.Collections.Hashtable excluded = LicensingA.ExcludedLibraries;
			
			try {
				foreach (XmlNode lib in libs) {
					string toCheck = lib.FirstChild.Value;
					toCheck = toCheck.ToUpper(ci);
					if (!(excluded.ContainsKey(toCheck))) {
					// The original text is stored under its upper-case key. A second library with
					// the same key makes Collection.Add throw, and the catch ends the loop,
					// returning the libraries added so far.
					result.Add(lib.FirstChild.Value, toCheck, null, null);
					}
				}
			} 
			catch (Exception ex) {}
			
			return result;
			
			
		}
		
        
        
		private void populateProjectNewImageList()
		{
			
			myNewProjectImageList = new ImageList();
			
			ImageList imgList = this.myNewProjectImageList;
			
			XmlNodeList nodes = myDoc.SelectNodes("//NEW-PROJECT/ICONS/ICON");
			
			if (nodes.Count > 0) {
				imgList.Images.Clear();
				
				XmlNode sizeNode = myDoc.SelectSingleNode("//NEW-PROJECT/ICONS");
				
				// Image size comes from the width and height attributes of NEW-PROJECT/ICONS. It
				// is set before any image is added.
				imgList.ImageSize = new Size(Conversions.ToInteger(sizeNode.Attributes.GetNamedItem("width").Value), Conversions.ToInteger(sizeNode.Attributes.GetNamedItem("height").Value));		

			foreach (XmlNode node in nodes) {
				
	try {
				Bitmap bmp = BELNONORCore.getEmbeddedBitmap(node.FirstChild.Value) as Bitmap;
					
		        // Each image is keyed by the ICON's name attribute, which is the key the tree and
		        // list views later use as ImageKey. Icons whose resource fails to load are
		        // skipped.
		        if ((bmp != null)) {imgList.Images.Add(node.Attributes.GetNamedItem("name").Value, bmp); }
		        
	}
	catch (Exception ex) {
	}
				
				
				
			}
			}
			
			
		}



		
		
		private XmlNode getSheetTypeNode(string sheetType)	
		{
			
			// Shared lookup for the sheet getters below. An unknown sheet type returns null, and
			// those getters then throw when they read attributes.
			return myDoc.SelectSingleNode("//SHEET-TYPES//SHEET[@name =\"" + sheetType + "\"]"); }
			   
		    
		
		
		public string getNewSheetName(string sheetType)
		{
		string newSheetName = this.getSheetTypeNode(sheetType).Attributes.GetNamedItem("newname").Value; return newSheetName;
		 
		}

	    public int getSheetViewPort (string sheetType)
	    {
		
		// Conversion.Val parses the leading number of the attribute, so "2" gives 2 and
		// non-numeric text gives 0.
		var viewPort = getSheetTypeNode(sheetType).Attributes.GetNamedItem("viewPanel").Value; return (int) Math.Round(Conversion.Val(viewPort)); 
		
	    }
		
        public bool isSheetRuntimeSheet(string sheetType)
		{
			// Only the exact lowercase string "true" counts. "True" gives false.
			string runtime = getSheetTypeNode(sheetType).Attributes.GetNamedItem("runtime").Value; bool result = runtime == "true"; 
			
			
			return result;
		} 
		
	     public string getRuntimeMainSheetType()
		{
			string result = myDoc.SelectSingleNode("//SHEET-TYPES").Attributes.GetNamedItem("runtimeMain").Value; 
			
			return result;
		} 
		
	#region Populate TreeView for Main Menu Tab
	private void setImage(TreeNode rootNode, XmlNode node) 
	{ 
	try {
		// A node with no icon attribute throws here, and the catch falls back to the FOLDER image.
		rootNode.ImageKey = node.Attributes.GetNamedItem("icon").Value; rootNode.SelectedImageKey = node.Attributes.GetNamedItem("icon").Value;
			}
		catch (Exception ex) {
		rootNode.ImageKey = "FOLDER"; rootNode.SelectedImageKey = "FOLDER";
		}
	
	
	}
		
	/// <summary>
	/// Walks the XML recursively. Each child becomes a tree node named by its name attribute,
	/// tagged with its launch attribute when present, and given its own children in turn.
	/// </summary>
	private void appendChildren(TreeNode parent, XmlNodeList children)
	{
	
		TreeNode childNode;
		
	

		
			foreach (XmlNode child in children) {
				childNode = parent.Nodes.Add(child.Attributes.GetNamedItem("name").Value);
				try {
				if (child.Attributes.GetNamedItem("launch") != null) {childNode.Tag = child.Attributes.GetNamedItem("launch").Value;} 
				}
				catch (Exception ex) {
				//not important
				}
		
				setImage(childNode, child);
				appendChildren(childNode, child.ChildNodes); 
				
			}
			
		   
		
	
		
	} 
	#endregion
	
	#region Populate helper TreeView
	
	
	/// <summary>
	/// Maps known example folder names to a license flag. Any other name counts as licensed.
	/// </summary>
	private bool isLicensedExamples (string d)
	{
		
		switch (d) {
			case "Arduino Examples":
				return BELNONORCore.BELNONORApp.LicenseManager.IsArduinoLicensed;
			case "AVR Examples":
			
				return BELNONORCore.BELNONORApp.LicenseManager.IsAVRLicensed;
				
			case "COMM Examples":
				return BELNONORCore.BELNONORApp.LicenseManager.IsCommunicationsLicensed;
				
				
				
			case  "PICMICRO 12 Examples":
				return BELNONORCore.BELNONORApp.LicenseManager.IsPIC12Licensed;
				
			case  "PICMICRO 16 Examples":
				return BELNONORCore.BELNONORApp.LicenseManager.IsPIC16Licensed;
				
			case "PICMICRO 18 Examples":
				return BELNONORCore.BELNONORApp.LicenseManager.IsPIC18Licensed;
				
		}
		
		return true;
		
		
		}
	
	private void populateExampleTree(string path, TreeNode parent)
	{
		System.Collections.Generic.List<string> validFolders =  new System.Collections.Generic.List<string>();
		
		//FOLDERS
		if (System.IO.Directory.Exists(path)) {
		string[] directoryCollection = System.IO.Directory.GetDirectories(path);
		foreach (string localDirectory in directoryCollection)
		{
		string directory = localDirectory;
		string folderName = BELNONORCore.removePath(ref directory);
		validFolders.Add(folderName);
		}
		
		}
		
		int exampleNumber = 0;
		foreach (string folder in validFolders) {
			
			string fullPath = path + "\\" + folder;
			//some folders may be licensed
			if (parent.Parent == null && parent.Text == "Other" && (!(isLicensedExamples(folder)))) continue; //only get the licensed examples
			
			//only bother if there's a sub folder
			
			if (System.IO.Directory.GetDirectories(fullPath).Length == 0) continue;
			
			
			
			
			
			//add the folder node
			TreeNode folderNode = new TreeNode(folder);
			
			folderNode.Tag = fullPath;
			
			//number the examples
			 exampleNumber = exampleNumber + 1;
			
			
			
			// A folder holding a project file named after itself (for example Blink\Blink.VSM) is
			// treated as a project and gets its number prefixed. Other folders are added as
			// branches and searched recursively.
			if (System.IO.File.Exists(fullPath + "\\" + folder + ".VSM")) {
				folderNode.Text = exampleNumber.ToString() + " " + folderNode.Text;
			}else {
			//Folder node branches off
			string icon = "FOLDER";
			if (System.IO.File.Exists(fullPath + "\\ICON.txt")) {
			    // ICON.txt holds an image key. Spaces and line breaks are stripped, so "LED \r\n"
			    // becomes "LED".
			    icon = System.IO.File.ReadAllText(fullPath + "\\ICON.txt");
				
				icon = icon.Replace(" ", "");
				
                icon = icon.Replace("\r", "");
					
				icon = icon.Replace("\n", "");
				
			
				
			} 
			folderNode.ImageKey = icon; folderNode.SelectedImageKey = icon;
			
			parent.Nodes.Add(folderNode);

			populateExampleTree(fullPath, folderNode);
		}
			}
			
		
		
	}
		
private  void SelectImagePath(TreeNode node, string fromPost, string toPost)
{
	
	// Swaps the state suffix in the image key on this node and on every ancestor. For example,
	// "FOLDER-CLOSED" becomes "FOLDER-OPEN".
	node.ImageKey = node.ImageKey.Replace(fromPost, toPost);
	
	if (node.Parent != null) {SelectImagePath(node.Parent, fromPost, toPost);}
	
}

private TreeNode previousNode;	
private void selectionHandler(object sender, TreeViewEventArgs e)
{
	//handle icon images
	
	TreeNode newNode = e.Node;
	
	// Closes the previously selected path before opening the new one, so shared ancestors end up
	// with the -OPEN suffix.
	if (! (previousNode == null)) {SelectImagePath(previousNode, "-OPEN", "-CLOSED");}
	
	SelectImagePath(newNode, "-CLOSED", "-OPEN");
	
	previousNode = newNode;
		

	
}
	
    public void populateProjectNew(ref TreeView lst)
	{
		
		// The image list is attached before nodes are added, so ImageKey values resolve against
		// the new-project icons.
		lst.ImageList = this.myNewProjectImageList;
		lst.Nodes.Clear();
		
		string baseDir =  mySamplesRoot;
		baseDir = BELNONORCore.AppData + "\\EG";
		System.Collections.Hashtable excluded = LicensingA.ExcludedExamples;
		
		// The NEW root is always added first, ahead of the example folders.
		TreeNode examples = new TreeNode("NEW");
		examples.Tag = "NEW"; examples.ImageKey = "NEW"; examples.SelectedImageKey = "NEW";
		
		lst.Nodes.Add(examples);
		
		
		// Top-level folders follow the order given by LicensingA.OrderedExamples. Names in
		// ExcludedExamples are skipped.
		foreach (var dir in LicensingA.OrderedExamples) {
			
			string toBuild = baseDir + "\\" + dir;
			string name = BELNONORCore.removePath(ref toBuild);
			
			if (excluded.ContainsKey(name)) continue;
			examples = new TreeNode(name);
			examples.Tag = toBuild;
			//shortcut for the default icon
			string icon = "FOLDER";
			if (System.IO.File.Exists(toBuild + "\\ICON.txt")) {
			    icon = System.IO.File.ReadAllText(toBuild + "\\ICON.txt");
				
				icon = icon.Replace(" ", "");
				
                icon = icon.Replace("\r", "");
					
				icon = icon.Replace("\n", "");
				
			
				
			} 
			examples.ImageKey = icon; examples.SelectedImageKey = icon;
			lst.Nodes.Add(examples);
		    populateExampleTree(toBuild, examples);
			
			
			
			
			
		}
		
		
		
		
}
	
	
	
	
	
	
	private string getIcon(string example, string defaultName)
	{
		try{
		// The key is read from ICON.txt in the file's folder. A path with no backslash makes
		// Substring throw, and the catch returns the default name.
		string path = example.Substring(0, example.LastIndexOf("\\"));
		
		if (System.IO.File.Exists(path +  "\\ICON.txt")) {
		return 	System.IO.File.ReadAllText(path + "\\ICON.txt").Replace(" ","").Replace("\r", "").Replace("\n", "");
		
		
		}
		}
		catch (Exception ex) {}
		return defaultName;
	}


	public void populateProjectNew(ref ListView lst, ref string query)
	{
		lst.Items.Clear();
		
		
		// A null query leaves the list empty. "NEW" shows a single translated NEW item.
		if (query != null) {
			lst.SmallImageList = this.myNewProjectImageList;
			lst.View = System.Windows.Forms.View.List;
			
			if (query == "NEW") {
				var newOne = new ListViewItem( BELNONOROptions.Translate("NEW"), "NEW"); newOne.Tag = "NEW"; lst.Items.Add(newOne); return;
			}
			
			
			
		try {
		
		//subfolders
		bool isOrdered = false;
		int count = 1; string number;
		// Each subfolder that contains a project file named after itself becomes an item tagged
		// with that file's path.
		foreach (string example in this.GetOrderedExamples(ref isOrdered, query)) {
			
			string examplePath = example;
			
			
			string newpath = examplePath + "\\" + BELNONORCore.removePath(ref examplePath) + ".VSM";

			if (System.IO.File.Exists(newpath)) {
				number = "";
				if (isOrdered) {
				
				// Numbers appear only when ORDER.TXT exists. They are zero-padded to two digits,
				// so 3 gives "03 " and 12 gives "12 ".
				if (count < 10) {number = "0" + count.ToString();} else {number = count.ToString();}
				number = number + " ";
				count = count+1;
				}
				

				
				var newOne = new ListViewItem(number +  BELNONORCore.removePath(ref newpath), getIcon(newpath, "DEFAULTPROJECT")  ); newOne.Tag = newpath; lst.Items.Add(newOne);
			}
			
			
			
		}
		
		
		
		
		//single project
		string f = query + "\\" +  BELNONORCore.removePath(ref query) + ".VSM";
		// If the queried folder is itself a project, its own project file is added after any
		// subfolder items.
		if (System.IO.File.Exists(f)) {
			var newOne = new ListViewItem( BELNONORCore.removePath(ref f), getIcon(f, "NEW")); newOne.Tag = f; lst.Items.Add(newOne);
		}
		}
		catch (Exception ex) {}
			
			
		}
        
	
	
	
	}
	
	
	private System.Collections.Generic.List<string> GetOrderedExamples(ref bool isOrdered,string path)
	{
		System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
			
			
			// ORDER.TXT lists subfolder names one per line. Blank lines and names with no matching
			// folder are dropped, and isOrdered is set to true. Without the file, directories come
			// in the order GetDirectories returns them.
			if (System.IO.File.Exists(path + "\\ORDER.TXT")) {
							string[] example = System.IO.File.ReadAllLines(path + "\\ORDER.TXT");
							
							int n = 0;
						
							for (n =  0; n <= example.Length-1; n++) {
								string f = example[n];
								if (f != "" && System.IO.Directory.Exists(path + "\\" + f))
								{
								result.Add(path + "\\" + f);
								}
							}
							
							isOrdered = true;
						} else {
							
							string[] directoryCollection = System.IO.Directory.GetDirectories(path);
								int n = 0;
								for (n = 0; n <= directoryCollection.Length-1; n++)
								{
								string localDirectory =  directoryCollection[n];
								result.Add(localDirectory);
								}
								
								isOrdered = false;
						}
		
		
			
		
		
		return result;
		
	}
		
	
	#endregion
	
	
	#region Icon Image List		
	
	/// <summary>
	/// Lookup order: the large list (no fallback), then component identifiers ending in
	/// .BELNONORComponent, then the cached small list, then an embedded bitmap, which is resized
	/// and cached. defaultIcon is the last resort.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("getIconImage")]
	public Image this[string name, bool largeIcons]   	{  get {
					int sz = ToolbarIconSize;
					
					try {
					if (largeIcons) {
					return this.myLargeIconImageList.Images[name];
					}
					try {
						
						//special case for object identifiers used generically by loader
						if (name.EndsWith(".BELNONORComponent")) {
						return ResizeBitmap(BELNONORCore.BELNONORApp.References.GetIcon(name), sz);	
						}
						
						if (myIconImageList.Images.ContainsKey(name)) {
						return ResizeBitmap(myIconImageList.Images[name], sz); 
						}
						
					}
						
					catch(Exception ex) {
                    
							
					}
					
					
					//all embedded content
					Bitmap bmp =	BELNONORCore.getEmbeddedBitmap(name);
					
					//cache it
								if (bmp != null) {myIconImageList.Images.Add(name, ResizeBitmap(bmp, sz)); return myIconImageList.Images[name]; }
					}
					catch (Exception) {
					}
								
								return defaultIcon;
				}											  
	}
		
		
	
	public int ToolbarIconSize { get { return 25; }}
	
	
	private Bitmap ResizeBitmap(Image bmp, int size)
	{
		
		// An image that is already the target width is returned as is, without copying.
		if (bmp.Width == size) {return (Bitmap) bmp;}
		
		Bitmap resized = new Bitmap(size, size);
		Graphics gfx = Graphics.FromImage(resized);
		
		gfx.DrawImage(bmp, 0, 0, this.ToolbarIconSize, this.ToolbarIconSize);

		gfx.Dispose();
		
		return resized;
		
	}
	
	
	/// <summary>
	/// Overload for the interface bitmap type. It draws through a GraphicsWinImpl wrapper around a
	/// GDI+ Graphics, and disposes the wrapper before the underlying Graphics.
	/// </summary>
	private Bitmap ResizeBitmap(com.solvaria.interfaces.IBitmap bmp, int size)
	{
		Bitmap resized = new Bitmap(size, size);
		Graphics gfx = Graphics.FromImage(resized);
		com.solvaria.interfaces.IGraphics ingfx = new ZalraTro.Platform.GraphicsWinImpl(gfx);
		
		ingfx.DrawImage(bmp, 0, 0, this.ToolbarIconSize, this.ToolbarIconSize);

		ingfx.Dispose();
		gfx.Dispose();
		
		return resized;
		
	}
	
	
	public string DesktopName { get { return "Desktop"; }}
	
	public string getOption(string optionName){
		string option;
		try {
		// The option name goes into an XPath single-quoted attribute test. A missing option or an
		// empty element returns "".
		option = myDoc.SelectSingleNode("//OPTIONS/OPTION[@name='" + optionName + "']").FirstChild.Value;
		}
		catch (Exception ex) {
			option = "";
		}
		
		return option;
	}
	
	public string DesktopLocation { get { 
			
			return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			
		}} 
		
	public string MyComputerName { get { return "My Computer"; }}
	public string MyComputerLocation { get { 
			
			return Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);  
			
		}}
	public string getDefaultSheetType(){
		
		string SheetType = "RobotWorld"; 
		
		return SheetType;
	}

	public int getIconIndex(string Name)
	{
	Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
	int result;
	       try { 
	// myIcons maps a name to its index stored as a string. A missing key throws and is reported as
	// 0, which appendIcon treats as absent.
	int idx =(int) Math.Round(Conversion.Val(myIcons[Name]));
		result = idx;
	        }
	       catch (Exception ex) { result = 0;
	        }
		return result;
	}
	
	public void appendIcon(ref string Name, ref string filename)
	{
		
		// Adds an icon only while the index counter is nonzero and the name is not yet known. The
		// counter then advances so the next key is unique.
		if (myIconIndex != 0 && getIconIndex(Name) == 0) {
			myIconCollection.Add(Image.FromFile(filename), key(ref myIconIndex), null, null);
			myIcons.Add(Conversions.ToString(myIconIndex), Name, null, null);
			myIconIndex = myIconIndex + 1;
			
		}
	}
	
	private string key(ref int i)
	{		string result = Conversions.ToString(i) + "key"; 
	return result;
	}

    public void LoadIconImages()
	{
		myIconImageList = new ImageList();
		// Magenta pixels are treated as transparent in both icon lists.
		myIconImageList.TransparentColor = Color.FromArgb(255, 0, 255);
		myIconImageList.ImageSize = new Size( ToolbarIconSize,  ToolbarIconSize);

		XmlNodeList nodes = myIconDoc.SelectNodes("//PROJECT-ICONS/ICON");
		
		foreach (XmlNode node in nodes) {
			string name =  node.Attributes.GetNamedItem("name").Value;
			try {
				Bitmap bmp = BELNONORCore.getEmbeddedBitmap(node.FirstChild.Value) as Bitmap;
					
		        if (bmp != null) {
					// Small icons are scaled to the 25-pixel toolbar size before they are cached,
					// matching the indexer's resize of on-demand icons.
					myIconImageList.Images.Add(name, ResizeBitmap(bmp, ToolbarIconSize));
				}
	}
	catch (Exception ex) {///not important
	}
			
	}
		
		// LARGE ICONS
        myLargeIconImageList = new ImageList();
		myLargeIconImageList.TransparentColor = Color.FromArgb(255, 0, 255);
		// Large icons are stored at their loaded size in a 64x25 list. The indexer returns them
		// without resizing.
		myLargeIconImageList.ImageSize = new Size( 64,  25);
		
		 nodes = myIconDoc.SelectNodes("//PROJECT-ICONS/LARGEICON");
		
		foreach (XmlNode node in nodes) {
			 string name =  node.Attributes.GetNamedItem("name").Value;
			 try {
				 Bitmap bmp =	BELNONORCore.getEmbeddedBitmap(node.FirstChild.Value) as Bitmap;
					
		        if (bmp != null) {myLargeIconImageList.Images.Add(name, bmp);}
	}
	catch (Exception ex) {///not important
	}
			
	}
	}
	
	
	#endregion
	
	
	
	
	
	
	
	
}
}
