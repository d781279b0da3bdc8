/*
 * Builds and runs the solution explorer: a sorted tree with the solution as root, projects beneath
 * it and design sheets and source editors beneath those, plus a right-click menu whose items are
 * shown according to the kind of object in the clicked node's Tag. CreateExistingSolution must run
 * before any project is added, because it calls CreateSolution, which creates the tree, the root
 * node and the menu that AddNode and the handlers rely on. On every mouse press, selectTreeNode
 * stores the node under the pointer in theContextSelectedNode, and every ContextAction handler
 * reads that shared field. Loading reads the solution XML for project paths and a pane layout,
 * saving copies the solution folder to a new location, and Close asks about unsaved changes before
 * it tears the tree down.
 */
#pragma warning disable 436
using System;
using System.Diagnostics;
using System.Timers;
using com.solvaria.interfaces;
using System.IO;
using System.Windows.Forms;
using BELNONOR;
using BELNONOR.Core;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using com.solvaria;
namespace BELNONOR
{
	/// <summary>
	/// A solution shown as a tree view inside a panel. Every tree node's Tag holds the object it
	/// stands for, or null for the root, and both menu visibility and every context action dispatch
	/// on that Tag's type.
	/// </summary>
	public class  BELNONORSolution :  BELNONORSolutionX
	{
		/// <summary>
		/// egregious hack. .NET Treeview is buggy, when you resize the window with an open tree and 
		/// icons it redraws the icons in the wrong place each time you do this. Sharing occurs
		/// between native .net forms and dynamic CLR loaded assemblies (Perhaps the resource of a 
		/// shared image store used by the CLR informs the native .NET treeview where the apparent problem).
		/// A possible work around is to ensure only one 16 bit image list is ever used, and that all 
		/// instances share the same handle (which is not the case when icon sizes are readjusted, which 
		/// default to 16 bit colour dependent upon current screen resolution being 16 or 32 bit resulting 
		/// in different handles and hence sharing the same image store between form and native app.
		/// </summary>
		private static ImageList ImagesTreeview;
		
		/// <summary>
		/// Hosts the tree view and the view strip; getControl hands it out for placement in the
		/// main window.
		/// </summary>
		private System.Windows.Forms.Panel theSolutionPanel;
		private System.Windows.Forms.TreeView theSolutionTreeView;
		/// <summary>
		/// The only node created with a null Tag, which is how selectTreeNode and the root-only
		/// actions recognise it.
		/// </summary>
		private System.Windows.Forms.TreeNode theRootNode;
		protected Skin theSkin;
		
		
		// context menu
		ContextMenuStrip myContextMenuStrip;
        /// the node selected when a context menu is displayed ..act upon it..
        TreeNode theContextSelectedNode;
		
		/// <summary>
		/// Stays null unless the perspective test in CreateSolution passes; selectTreeNode checks
		/// for null before it walks it.
		/// </summary>
		List<ToolStripMenuItem> allGroups;
		ToolStripMenuItem groupInstruments;
		
		// MPASMSourceProject
		ToolStripItem menuAddMPASMSourceProject;
		/// <summary>
		/// These license-gated items, like the others assigned conditionally in CreateSolution,
		/// stay null when their license is absent, so every use of them is guarded by a null check.
		/// </summary>
		ToolStripItem menuAddMPASMSourceFile;
		ToolStripItem menuAddMPASMNewSourceFile;
		ToolStripItem menuAddMPASMListFile;
		
        ToolStripItem menuAddMicrochipCodeGen;
        ToolStripItem menuAddArduinoCodeGen;
		
        // Boogie
        ToolStripItem menuAddBoogieSourceProject;
        ToolStripItem menuAddBoogieSourceFile;
		
		//Arduino
		ToolStripMenuItem groupArduino;
		ToolStripItem menuAddArduinoJavaSourceProject;
		
		ToolStripItem menuAddArduinoJavaSourceFile;
		
		//Wave Raster
		ToolStripMenuItem groupWelviNex;
		ToolStripItem menuAddAndroidResource;		
		
		ToolStripItem menuAddWelviNexDesignSheet;

        //SEQ
        ToolStripItem menuAddSequencer;

		
		
		// documents

		ToolStripItem menuAddFlowCode;
		ToolStripItem menuAddExistingProject;
		ToolStripItem menuAddReference;			
		ToolStripItem menuPublishComponent;		
		ToolStripItem menuAddPinDiagram;
		
		ToolStripItem menuAddXMLSourceFile;
		ToolStripItem menuAddLCD;

		ToolStripItem menuAddLogicAnalyser;
		ToolStripItem menuAddPinTraceLogger;
		ToolStripItem menuAddAutoFAB;
		ToolStripItem menuAddBELNONOR;
		
		
		ToolStripItem menuEditCopy;
		ToolStripItem menuEditPaste;
		ToolStripItem menuDelete;
		ToolStripItem menuRename;

		/// <summary>
		/// Every item created through AddToolstrip is listed here so selectTreeNode can hide them
		/// all before it shows the ones that fit the clicked node.
		/// </summary>
		Microsoft.VisualBasic.Collection activeToolstrips;
		
		ToolStripItem menuAddArduinoSourceFile;
		
		/// <summary>
		/// Creates the debug toolbar only when the base property has none yet and docks it in the
		/// fixed toolbar panel; Close clears that panel again.
		/// </summary>
		public BELNONORSolution(IVBBApp BELNONORApp) : base(BELNONORApp)
		{
			if ( ptyDebugToolbar == null)
			{
				BELNONORDebugToolbar t = new BELNONORDebugToolbar();
				ptyDebugToolbar = t;
				BELNONORCore.BELNONORApp.MainForm.panelFixedToolbars.Controls.Add(t.Toolbar);
			}
		}
		
        /// <summary>
        /// Takes the base XML and swaps its empty APP element for the view manager's XML, so the
        /// saved solution carries the view state alongside the project list.
        /// </summary>
        public  override string ToXml()
        {
            return base.ToXml().Replace("<APP />", BELNONORCore.BELNONORApp.GetViewManager.ToXml() );
        }
		
		/// <summary>
		/// Acts only when the right-clicked node holds a project; the root and other node kinds are
		/// ignored.
		/// </summary>
		private void ContextActionAddNewAndroidResource(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewAndroidResource((BELNONORProject)theContextSelectedNode.Tag);
					}
				}
			}
		}
		
		/// <summary>
		/// Registers the item and returns it unchanged, so creating a menu item, storing it in its
		/// field and registering it fit in one expression.
		/// </summary>
		private ToolStripItem AddToolstrip(ToolStripItem t)
		{
			activeToolstrips.Add(t);
			return t;
		}
		
		/// <summary>
		/// Null entries are skipped because license-gated items may never have been created; the
		/// "visible" tag is what AnyVisibleInGroup later reads.
		/// </summary>
		private void ShowMenus(ToolStripItem[] t)
		{
			foreach (ToolStripItem e in t)
			{
				if (e != null)
				{
					e.Visible = true;
					e.Tag = "visible";
				}
			}
		}
		
		
		/// <summary>
		/// Reports whether any child of a group was tagged "visible" by ShowMenus, so a group
		/// submenu is shown only when it would not be empty. A null group counts as having nothing
		/// visible.
		/// </summary>
		private bool AnyVisibleInGroup(ToolStripMenuItem menu)
		{
			if (menu == null)
			{
				return false;
			}
			else
			{
				foreach (ToolStripItem e in menu.DropDownItems)
				{
					if (e.Tag.ToString() == "visible")
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Every group made here is recorded in allGroups, so selectTreeNode can recompute its
		/// visibility after each click.
		/// </summary>
		private ToolStripMenuItem createGroup(string name, string image)
		{
			ToolStripMenuItem theGroup = new ToolStripMenuItem(name, (Image) BELNONORCore.getEmbeddedBitmap(image));
			allGroups.Add(theGroup);
			return theGroup;
		}
		
		/// <summary>
		/// Both instrument items use the same bitmap and add sheets to the right-clicked project
		/// through separate handlers.
		/// </summary>
		private void createInstruments()
		{
			//Instruments
            menuAddLogicAnalyser = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Logic Analyser", (Image) BELNONORCore.getEmbeddedBitmap("Tree_LogicAnalyser.bmp"), new System.EventHandler(this.ContextActionAddLogicAnalyser)));
            menuAddPinTraceLogger = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Pin Trace Logger", (Image) BELNONORCore.getEmbeddedBitmap("Tree_LogicAnalyser.bmp"), new System.EventHandler(this.ContextActionAddPinTraceLogger)));
		}
        
		
		/// <summary>
		/// All source-project items share ContextActionAddSourceProject, which tells them apart by
		/// comparing the sender with these fields. The new-source-file item goes to
		/// ContextActionAddNewSourceFile, which picks the extension from the project's language.
		/// </summary>
		private void createSourceProjects()
		{
			if (BELNONORCore.BELNONORApp.LicenseManager.IsPICMicroLicensed)
			{
				menuAddMPASMSourceProject = AddToolstrip(this.myContextMenuStrip.Items.Add("Add MPASM Source Project", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMProject.bmp"), new System.EventHandler(this.ContextActionAddSourceProject)));
			}
			menuAddArduinoJavaSourceProject = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Java Source Project", (Image) BELNONORCore.getEmbeddedBitmap("Tree_JavaProject.bmp"), new System.EventHandler(this.ContextActionAddSourceProject)));
			menuAddArduinoJavaSourceFile = AddToolstrip(this.myContextMenuStrip.Items.Add("Add New Java Source File", (Image) BELNONORCore.getEmbeddedBitmap("Tree_JavaSourceFile.bmp"), new System.EventHandler(this.ContextActionAddNewSourceFile)));
		}
		
		
		
		
		/// <summary>
		/// Resets the element and project lists and builds the panel, the tree and the context
		/// menu. Menu items appear in the order they are added here, and separators go in between
		/// groups. Any item not created here stays null and is skipped by the visibility code.
		/// </summary>
		private void CreateSolution()
		{
			
			
			
			solutionElements = new List<BELNONORSolutionElement>();
			Projects = new List<BELNONORProjectX>();
			theSolutionPanel = new Panel();
			theSolutionPanel.Dock = DockStyle.Fill;
			
			theSolutionTreeView = new TreeView();
			// Node image keys such as "SOL" and those returned by getTreeImage must exist in this
			// shared list, or the node shows no icon.
			theSolutionTreeView.ImageList = TreeImageList;
			
			theSolutionTreeView.Dock = DockStyle.Fill;
			// With Sorted on, children appear in alphabetical order of their text, whatever order
			// they were added in.
			theSolutionTreeView.Sorted = true;
			// Renaming completes in handleTreeNodeLabelEdit, which can cancel the edit to keep the
			// old label.
			theSolutionTreeView.AfterLabelEdit += handleTreeNodeLabelEdit;
			
			activeToolstrips = new Microsoft.VisualBasic.Collection();
			myContextMenuStrip = new ContextMenuStrip();
			
			
			// Everything except the edit items is added only for this perspective; otherwise the
			// menu offers just copy, paste, delete and rename.
			if (BELNONORCore.BELNONORApp.CurrentPerspective is SolvaRiaPerspective)
			{
				allGroups = new List<ToolStripMenuItem>();
				menuAddExistingProject = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Existing Project", (Image) BELNONORCore.getEmbeddedBitmap("Tree_BELNONORProject.bmp"), new System.EventHandler(this.ContextActionAddExistingProject)));
                createInstruments();
				
				createSourceProjects();
				// When a license check fails, the items inside its block are never created and
				// their fields stay null.
				if (BELNONORCore.BELNONORApp.LicenseManager.IsCDKLicensed)
				{
					menuAddPinDiagram = AddToolstrip(this.myContextMenuStrip.Items.Add("Add New Pin Diagram Sheet", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Schematic.bmp"), new System.EventHandler(this.ContextActionAddFootprint)));
				
					menuPublishComponent = AddToolstrip(this.myContextMenuStrip.Items.Add("Publish Component", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Schematic.bmp"), new System.EventHandler(this.ContextActionPublishComponent)));
					
					menuAddPinDiagram = AddToolstrip(this.myContextMenuStrip.Items.Add("Add New Pin Diagram Sheet", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Schematic.bmp"), new System.EventHandler(this.ContextActionAddFootprint)));
				}
				if (BELNONORCore.BELNONORApp.LicenseManager.IsPICMicroLicensed)
				{
					menuAddMPASMNewSourceFile = AddToolstrip(this.myContextMenuStrip.Items.Add("Add New Assembler Source File", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMSourceFileNew.bmp"), new System.EventHandler(this.ContextActionAddMPASMNewSourceFile)));
					menuAddMPASMSourceFile = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Assembler Source File", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMSourceFile.bmp"), new System.EventHandler(this.ContextActionAddNewSourceFile)));
					menuAddMPASMListFile = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Debug (.LST) File", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMLST.bmp"), new System.EventHandler(this.ContextActionAddNewSourceFile)));
				}
				menuAddBELNONOR = AddToolstrip(this.myContextMenuStrip.Items.Add("Add SolvaRia", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Breadboard.bmp"), new System.EventHandler(this.ContextActionAddBELNONOR)));
				
				myContextMenuStrip.Items.Add(new ToolStripSeparator());
				
				// PIC have own project
				if (BELNONORCore.BELNONORApp.LicenseManager.IsPICMicroLicensed)
				{
					menuAddMicrochipCodeGen = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Microchip Code Generator", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Microchip.bmp"), new System.EventHandler(this.ContextActionAddNewMicrochipCodeGenerator)));
				}
				if (BELNONORCore.BELNONORApp.LicenseManager.IsANDROIDLicensed)
				{
					menuAddAndroidResource = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Android Resource", (Image) BELNONORCore.getEmbeddedBitmap("Tree_AndroidResource.bmp"), new System.EventHandler(this.ContextActionAddNewAndroidResource)));
				}
				
				// This item uses the same handler as the code generator item above, so both call
				// AddNewMicrochipCodeGenerator on the right-clicked project.
				menuAddArduinoCodeGen = AddToolstrip(this.myContextMenuStrip.Items.Add("Add Arduino Code Generator", (Image) BELNONORCore.getEmbeddedBitmap("Tree_ARDUINOCodeGen.bmp"), new System.EventHandler(this.ContextActionAddNewMicrochipCodeGenerator)));
				
				// Add XML document
				myContextMenuStrip.Items.Add(new ToolStripSeparator());
				menuAddXMLSourceFile = AddToolstrip(this.myContextMenuStrip.Items.Add("Add New XML Source", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Xml.bmp"), new System.EventHandler(this.ContextActionAddXmlSourceFile)));
				
				myContextMenuStrip.Items.Add(new ToolStripSeparator());
			}			
			
			
			
			myContextMenuStrip.Items.Add(new ToolStripSeparator());
			menuEditCopy = AddToolstrip(this.myContextMenuStrip.Items.Add("Copy", (Image) BELNONORCore.getEmbeddedBitmap("CopyHS.png"), new System.EventHandler(this.ContextActionCopy)));
			menuEditPaste = AddToolstrip(this.myContextMenuStrip.Items.Add("Paste", (Image) BELNONORCore.getEmbeddedBitmap("PasteHS.png"), new System.EventHandler(this.ContextActionPaste)));
			// Delete is not passed through AddToolstrip, so the reset loop does not hide it;
			// selectTreeNode sets its visibility directly instead.
			menuDelete = myContextMenuStrip.Items.Add("Delete", (Image) BELNONORCore.getEmbeddedBitmap("DeleteHS.png"), new System.EventHandler(this.ContextActionDelete));
			menuRename = AddToolstrip(myContextMenuStrip.Items.Add("Rename", null, new System.EventHandler(this.ContextActionRename)));
			
			
			// DoubleClick gets two handlers, this one and selectSolutionElementDoubleClicked
			// further down, and they run in the order they were subscribed.
			theSolutionTreeView.DoubleClick += showTreNode;
			// MouseDown fires before the context menu opens, so theContextSelectedNode and the
			// item visibility are already set when the menu shows.
			theSolutionTreeView.MouseDown += selectTreeNode;
			theSolutionTreeView.ContextMenuStrip = myContextMenuStrip;
			
			theSolutionTreeView.ItemDrag += BeginDragDrop;
			// The root keeps a null Tag; Save rewrites this text after DisplayName changes.
			theRootNode = theSolutionTreeView.Nodes.Add("Solution '" + DisplayName + "'");
			theRootNode.ImageKey = "SOL";
			
			theSolutionPanel.Controls.Add(theSolutionTreeView);
			theSolutionPanel.Controls.Add(BELNONORCore.BELNONORApp.GetViewManager.createViewStip());
			
			theSolutionTreeView.DoubleClick += selectSolutionElementDoubleClicked;
			// Called once the empty tree and menu exist and before CreateExistingSolution adds any
			// project.
			BELNONORCore.BELNONORApp.ReloadReferences();
			

		}//createSolution
		
		/// <summary>
		/// On a double-click on a design sheet, forces that sheet into a pane and loads its
		/// properties into the property editor; other node kinds do nothing here.
		/// </summary>
		private void showTreNode(object sender, System.EventArgs e)
		{
			TreeNode n = theSolutionTreeView.SelectedNode;
			if (n.Tag is DesignSheet)
			{
				DesignSheet d = (DesignSheet) n.Tag;
				// Forced, so the sheet shows in its pane even where another sheet is shown.
				BELNONORCore.BELNONORApp.SelectDesignSheet(d, null, true);
				
				BELNONORCore.BELNONORApp.PropertyEditor.setProperties(d.SheetProperties, d,"Design Sheet Properties");
			}
		}
		
		
		/// <summary>
		/// Hit-tests the pointer, hides every registered item, then shows only the items that fit
		/// the clicked object's type. For example, right-clicking a project shows its add items,
		/// plus Paste only when the copied node holds a breadboard sheet. A click on empty space
		/// leaves theContextSelectedNode null and every registered item hidden.
		/// </summary>
		private void selectTreeNode(object Sender, MouseEventArgs e)
		{	
			
			theContextSelectedNode = theSolutionTreeView.GetNodeAt(e.X, e.Y);
			foreach (ToolStripItem t in activeToolstrips)
			{
				t.Visible = false;
				t.Tag = "invisible";
			}

		

			//Show MenuItems
			if (theContextSelectedNode != null)
			{
				
				
				// Any node whose Tag is null is treated as the solution root.
				bool isSolutionRootNode = theContextSelectedNode.Tag == null;
				bool isProject = theContextSelectedNode.Tag is BELNONORProject;
				
				
				if (menuAddReference != null)
				{
					menuAddReference.Visible = isSolutionRootNode;
				}
				if (menuAddExistingProject != null)
				{
					menuAddExistingProject.Visible = isSolutionRootNode;
				}
				
				// Rename is offered for everything except the root and projects; Delete for
				// everything except the root.
				menuRename.Visible = ! (isSolutionRootNode | isProject);
				menuRename.Visible = ! (isSolutionRootNode | isProject);
				menuDelete.Visible = ! isSolutionRootNode;
				menuDelete.Visible = ! isSolutionRootNode;
				
				
				
				//Switch on Selected Type
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
                        // ShowMenus skips the null entries, so only the items created for the
                        // current perspective and licenses appear.
                        ShowMenus(new ToolStripItem[]{menuAddAndroidResource, menuAddWelviNexDesignSheet, menuAddBELNONOR, menuAddFlowCode, menuAddMPASMSourceProject, menuAddArduinoJavaSourceProject, menuAddBoogieSourceProject, menuAddSequencer, menuAddLogicAnalyser, menuAddPinTraceLogger, menuAddLCD, menuAddAutoFAB, menuAddAndroidResource, menuAddMicrochipCodeGen, menuAddArduinoCodeGen, menuAddXMLSourceFile, menuAddPinDiagram});
						// The non-short-circuit & evaluates both operands, so neither side may
						// throw; both are plain null comparisons.
						if (menuEditPaste != null & copiedNode != null)
						{
							if (copiedNode.Tag is BreadboardSheetWindowsDesktop)
							{
								menuEditPaste.Visible = true;
							}
						}
					}
					else if (theContextSelectedNode.Tag is SourceProjectSheet)
					{
						// The language key decides which add-file item appears; a key not listed
						// in the cases adds nothing beyond rename and delete.
						string lang = ((SourceProjectSheet) theContextSelectedNode.Tag).Language;
						switch (lang)
						{
							case "BELNONOR":
								
								if (menuAddBoogieSourceFile != null)
								{
									menuAddBoogieSourceFile.Visible = true;
								}
								
								if (menuEditPaste != null & copiedNode != null)
								{
									if (copiedNode.Tag is BoogieEditor)
									{
										menuEditPaste.Visible = true;
									}
								}
								
								
								break;
							case "ARDUINO":
								
								if (menuAddArduinoJavaSourceFile != null)
								{
									menuAddArduinoJavaSourceFile.Visible = true;
								}
								if (menuEditPaste != null & copiedNode != null)
								{
									if (copiedNode.Tag is JavaEditor)
									{
                                        menuEditPaste.Visible = true;
									}
								}
								
								
								break;
							case "MPASM":
								
								// The list-file item is created in the same license block as the
								// source-file item, so checking one for null covers both.
								if (menuAddMPASMSourceFile != null)
								{
									menuAddMPASMSourceFile.Visible = true;
									menuAddMPASMListFile.Visible = true;
								}
								
								break;
						}
					}
					else if (theContextSelectedNode.Tag is PinDiagramSheet)
					{
						if (menuPublishComponent != null)
						{
							menuPublishComponent.Visible = true;
						}
						menuRename.Visible = true;
					}
					else 
					{
						// Copy is offered only for breadboard sheets, which matches Paste being
						// offered only on projects when such a sheet was copied.
						if (theContextSelectedNode.Tag is BreadboardSheetWindowsDesktop)
						{
							if (menuEditCopy != null)
							{
								menuEditCopy.Visible = true;
							}
						}
					}
				}
			
				// Group submenus are recomputed last, after every child item has its final
				// "visible" or "invisible" tag.
				if (allGroups != null)
				{
					foreach (ToolStripMenuItem menu in allGroups)
					{
						menu.Visible = AnyVisibleInGroup(menu);
					}
				}
			}//if selected
			
		}
		
		/// <summary>
		/// Returns true when filename is null, which creates a new empty solution; otherwise loads
		/// the file, and loadXml throws if it cannot. loadXml sets SolutionDirectory before the
		/// loop below resolves project paths against it.
		/// </summary>
		public bool CreateExistingSolution(string filename)
		{

			// If no filename supplied, create and return an empty solution 
			bool newSolution = false;
			IopenBELNONORXmlDocument xml;
			if (filename == null)
			{
				newSolution = true;
				xml = BELNONORCore.BELNONORApp.PlatformToolkit.createXmlDocument();
			}
			else
			{
				xml = loadXml(filename);
				this._solutionFile = new Uri(filename);
			}
			
			CreateSolution();
			
			// This is reached for new solutions too, with a null filename.
			BELNONORCore.BELNONORApp.MostRecentlyUsed.Append(filename);
			
			
			if (! newSolution)
			{
				foreach (IopenBELNONORXmlNode projXml in xml.DocumentElement.SelectNodes("//PROJECT"))				

				{
					// Each PROJECT element's first child text is a path relative to the solution
					// folder in which "%20" is turned back into spaces; for example
					// "My%20Board/My%20Board.SIM" becomes "My Board/My Board.SIM". Strings.Replace
					// with start 1 and count -1 replaces every occurrence. The startup project
					// ends up as the last PROJECT listed.
					theStartupProject = AddProject(new Uri(this.SolutionDirectory, Strings.Replace(projXml.FirstChild.Value, "%20", " ", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary)));
				}
			}
			foreach (BELNONORProject project in Projects)
			{
				// PostLoad runs only once every project listed in the file is in Projects.
				project.PostLoad();
			}
			
			
			if (newSolution)
			{
				// When creating a new solution create from XML, to create a replica xml in solution
				string xmlstring = ToXml();
				// A new solution has no file to read a layout from, so its own serialised XML is
				// loaded into the empty document to give LayoutSolution something to read.
				xml.LoadXml(xmlstring);
			}
			
			LayoutSolution(xml);
			
			return newSolution;
		}
		
		
		/// <summary>
		/// Returns the parsed document or throws "Failed to open solution". A missing file shows a
		/// message and falls through to the throw, and a load error shows "Invalid Solution File"
		/// first and then throws.
		/// </summary>
		private IopenBELNONORXmlDocument loadXml(string filename)
		{
			bool repairFlag = true;
			string xmlCode;
			try
			{
				FileInfo fileinfo = new FileInfo(filename);
				if (!fileinfo.Exists)
				{
					Interaction.MsgBox("Solution doesn't exist " + filename + "\r\n", MsgBoxStyle.Critical);
				}
				else
				{
					IopenBELNONORXmlDocument temp;
                    temp = BELNONORCore.BELNONORApp.PlatformToolkit.createXmlDocument(new Uri(filename));
					if (repairFlag)
					{
						// The trailing separator matters because a relative Uri resolves against
						// the base's last folder only when the base ends in a separator; for
						// example "C:\Sols\A\A.sol" gives "C:\Sols\A\".
						SolutionDirectory = new Uri(fileinfo.Directory.FullName + Conversions.ToString(Path.DirectorySeparatorChar));
						return temp;
					}
				}
			}
			catch (Exception ex)
			{
                
				Interaction.MsgBox("Invalid Solution File", MsgBoxStyle.Critical);
			}
			throw new Exception("Failed to open solution");
		}
		
		/// <summary>
		/// View n (1 to 3) has n panes. Each view's PANE elements are turned into design sheets
		/// looked up by name and padded with nulls up to n entries, then passed to the view manager
		/// with a zero-based index. For example, view 3 with one PANE gives [sheet, null, null] at
		/// index 2. Views without PANE elements are left untouched, and more PANEs than n are all
		/// passed on unpadded.
		/// </summary>
		private void LayoutSolution(IopenBELNONORXmlDocument xml)
		{
			// Now load the files in each view, and layout the design sheets according to XML
			for (int viewCount=1; viewCount <= 3; viewCount++)
			{
				IopenBELNONORXmlNodeList sheets = xml.SelectNodes("//LAYOUT/VIEW[@id=\"" + Conversions.ToString(viewCount) + "\"]/PANE");
				Collection designList = new Collection();
				int panes = viewCount;
				if (sheets.Count > 0)
				{
					foreach (IopenBELNONORXmlNode design in sheets)
					{
						// An empty PANE is an empty pane.
						DesignSheet designSheet = design.FirstChild == null ? null : BELNONORCore.BELNONORApp.CurrentSolution.GetNamedDesignSheet(design.FirstChild.Value);
						designList.Add(designSheet);
						panes--;
					}
					while (panes > 0)
					{
						designList.Add(null);
						panes--;
					}
					BELNONORCore.BELNONORApp.GetViewManager.LayoutDesign(viewCount - 1, designList);
				}
			}
			try
			{
				IopenBELNONORXmlNode viewSheet = xml.SelectSingleNode("//LAYOUT");
				if (viewSheet != null)
				{
					// With at most one design sheet, the first view is forced whatever the file
					// says; otherwise the currentView attribute is used. A missing or non-numeric
					// attribute throws, the catch swallows it and the current view stays as it
					// was.
					if (TotalDesignSheets <= 1)
					{
						BELNONORCore.BELNONORApp.GetViewManager.CurrentView = 0;
					}
					else
					{
						int view = Conversions.ToInteger(viewSheet.Attributes.GetNamedItem("currentView").Value);
						BELNONORCore.BELNONORApp.GetViewManager.CurrentView = view;
					}
				}
			}
			catch (Exception ex)
			{				
			}
		}
		
		
		
		/// <summary>
		/// Passes the simulation and wall-clock times, together with the inherited debug message,
		/// to the main window's status display.
		/// </summary>
		public override void notifySimulationStatus(double simTime, double realTime)
		{
			BELNONORCore.BELNONORApp.MainForm.UpdateStatus(simTime, realTime, debugMsg);
		}
		
		
		/// <summary>
		/// Works only on the root node. The chosen .SIM file must still exist before it is handed
		/// to the app to add as a project.
		/// </summary>
		private void ContextActionAddExistingProject(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag == null)
				{
					OpenFileDialog theOpenDialog = new OpenFileDialog();
					theOpenDialog.Filter = @"BELNONOR Project | *.SIM";
					
					if (theOpenDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						string proj = theOpenDialog.FileName;
						if (File.Exists(proj))
						{
							BELNONORCore.BELNONORApp.AddExistingBELNONORProject(proj);
						}
					}
				}
			}
			
		}
		
		/// <summary>
		/// The new file's kind comes from the project's language and, for some languages, from the
		/// clicked item's text, because ToolStripItem.ToString returns Text. For example, "Add
		/// Debug (.LST) File" matches "(.LST)" and adds a .lst file, while "Add Assembler Source
		/// File" adds .asm. The Contains checks are case-sensitive.
		/// </summary>
		private void ContextActionAddNewSourceFile(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is SourceProjectSheet)
					{
						SourceProjectSheet theSheet = (SourceProjectSheet) theContextSelectedNode.Tag;
						string menutext = sender.ToString();
						switch (theSheet.Language)
						{
							case "ARDUINO":
							case "DROIDINO":
								
								theSheet.AddNewSourceFile("Class", ".java");
								
								break;
							case "SKETCH":
								
								// ".h" is tested before ".cpp", and text that matches neither adds
								// an .ino sketch.
								if (menutext.Contains(".h"))
								{
									theSheet.AddNewSourceFile("Header", ".h");
								}
								else if (menutext.Contains(".cpp"))
								{
									theSheet.AddNewSourceFile("Class", ".cpp");
								}
								else
								{
									theSheet.AddNewSourceFile("Sketch", ".ino");
								}
								break;
							case "BELNONOR":
								
								theSheet.AddNewSourceFile("App", ".belnonor");
								
								break;
							case "MPASM":
								if (menutext.Contains("(.LST)"))
								{
									theSheet.AddNewSourceFile("Debug", ".lst");
								}
								else if (menutext.Contains("Assembler"))
								{
									theSheet.AddNewSourceFile("Assem", ".asm");
								}
								break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Adds a new sheet to the right-clicked project; any other node kind is ignored.
		/// </summary>
		private void ContextActionAddBELNONOR(object sender, System.EventArgs e)
		{
			
			
			
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewBELNONORSheet((BELNONORProjectX) theContextSelectedNode.Tag);
					}
				}
			}
		}

        /// <summary>
        /// Wired to the "Add Logic Analyser" item; adds a logic analyser sheet to the right-clicked
        /// project.
        /// </summary>
        private void ContextActionAddLogicAnalyser(object sender, System.EventArgs e)
        {
            if (theContextSelectedNode != null)
            {
                if (theContextSelectedNode.Tag != null)
                {
                    if (theContextSelectedNode.Tag is BELNONORProject)
                    {
                        BELNONORCore.BELNONORApp.AddNewLogicAnalyserSheet((BELNONORProjectX)theContextSelectedNode.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Wired to the "Add Pin Trace Logger" item; adds a pin logger sheet to the right-clicked
        /// project.
        /// </summary>
        private void ContextActionAddPinTraceLogger(object sender, System.EventArgs e)
        {
            if (theContextSelectedNode != null)
            {
                if (theContextSelectedNode.Tag != null)
                {
                    if (theContextSelectedNode.Tag is BELNONORProject)
                    {
                        BELNONORCore.BELNONORApp.AddNewPinLoggerSheet((BELNONORProjectX)theContextSelectedNode.Tag);
                    }
                }
            }
        }
		
		/// <summary>
		/// Lets the user pick an .asm file and adds its path to the right-clicked source project.
		/// </summary>
		private void ContextActionAddSourceFile(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is SourceProjectSheet)
					{
						SourceProjectSheet theSheet = (SourceProjectSheet) theContextSelectedNode.Tag;
						
						OpenFileDialog theOpenDialog = new OpenFileDialog();
						theOpenDialog.Filter = @"Microchip Assembly Source File | *" + @".asm";
						
						theOpenDialog.ShowDialog();
						
						theSheet.addSourceFile(theOpenDialog.FileName);
					}
				}
			}
		}
		
		/// <summary>
		/// Same as ContextActionAddSourceFile, but the dialog filter offers .lst files.
		/// </summary>
		private void ContextActionAddListFile(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is SourceProjectSheet)
					{
						SourceProjectSheet theSheet = (SourceProjectSheet) theContextSelectedNode.Tag;
						
						OpenFileDialog theOpenDialog = new OpenFileDialog();
						theOpenDialog.Filter = @"Microchip Assembly Debug File | *" + @".lst";
						
						theOpenDialog.ShowDialog();
						
						theSheet.addSourceFile(theOpenDialog.FileName);
					}
				}
			}
		}
		
		private void ContextActionAddMPASMNewSourceFile(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is SourceProjectSheet)
					{
						if (theContextSelectedNode.Tag is SourceProjectSheet)
						{
							((SourceProjectSheet) theContextSelectedNode.Tag).AddNewSourceFile("Assem", ".asm");
						}
					}
				}
			}
		}
		
		private void ContextActionAddXmlSourceFile(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewXmlSheet((BELNONORProject) theContextSelectedNode.Tag);
					}
				}
			}
		}
		
		private void ContextActionPublishComponent(object sender, System.EventArgs e)
		{
			
		}
		
		/// <summary>
		/// Reached from the "Add New Pin Diagram Sheet" item; adds a footprint sheet to the
		/// right-clicked project.
		/// </summary>
		private void ContextActionAddFootprint(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewFootprintSheet((BELNONORProject) theContextSelectedNode.Tag);
					}
				}
			}
		}
		
		private void ContextActionAddPipingCodeSheet(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewPipingSheet((BELNONORProject) theContextSelectedNode.Tag);
					}
				}
			}
		}
		
		
		/// <summary>
		/// True only when the right-clicked node exists and holds a project.
		/// </summary>
		private bool IsSelectNodeBELNONORProject
		{
			get
			{
				if (theContextSelectedNode != null)
				{
					if (theContextSelectedNode.Tag != null)
					{
						if (theContextSelectedNode.Tag is BELNONORProject)
						{
							return true;
						}
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Handles several menu items. The clicked item is identified by reference against the
		/// stored fields and mapped to a language key passed to AddNewSource; a sender matching
		/// none of them does nothing.
		/// </summary>
		private void ContextActionAddSourceProject(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						ToolStripMenuItem clickedMenu = (ToolStripMenuItem) sender;
						if (clickedMenu == menuAddArduinoJavaSourceProject)
						{
							BELNONORCore.BELNONORApp.AddNewSource((BELNONORProject) theContextSelectedNode.Tag, "Java", "Source", false);
						}
						else if (clickedMenu == menuAddBoogieSourceProject)
						{
							BELNONORCore.BELNONORApp.AddNewSource((BELNONORProject) theContextSelectedNode.Tag, "BELNONOR", "Source", false);
						}
						else if (clickedMenu == menuAddMPASMSourceProject)
						{
							BELNONORCore.BELNONORApp.AddNewSource((BELNONORProject) theContextSelectedNode.Tag, "MPASM", "Source", false);
						}
					}
				}
			}
		}
		
		
		
		
		/// <summary>
		/// Read-only template solutions refuse every rename. A rename method returning false, or a
		/// null Label (edit left unchanged), cancels the edit so the tree keeps the old text.
		/// LabelEdit is switched off afterwards, so editing is possible only through the Rename
		/// menu item.
		/// </summary>
		private void handleTreeNodeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (BELNONORCore.BELNONORApp.CurrentSolution.Template)
			{
				Interaction.MsgBox("Cannot Rename Read-only Example Files.\r\nPlease save as your own project before renaming", MsgBoxStyle.Information, "Rename");
				e.CancelEdit = true;
				return;
			}
			
			bool itWasRenamed = false;
			
			// A label left as it was (Label null) renames nothing.
			if (e.Node != null && e.Label != null)
			{
				if (e.Node.Tag is DesignSheet)
				{
					DesignSheet vbbsheet = (DesignSheet) e.Node.Tag;
					
					itWasRenamed = vbbsheet.Rename(e.Label);
				}
				if (e.Node.Tag is SourceEditor)
				{
					itWasRenamed = ((SourceEditor) e.Node.Tag).rename(e.Label);
				}
			}
			
			if (! itWasRenamed)
			{
				e.CancelEdit = true;
			}
			
			theSolutionTreeView.LabelEdit = false;
		}

		/// <summary>
		/// Enables label editing just long enough for this node; handleTreeNodeLabelEdit switches
		/// it off again when the edit ends.
		/// </summary>
		private void ContextActionRename(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if ((theContextSelectedNode.Tag is DesignSheet | theContextSelectedNode.Tag is SourceEditor))
				{
					theSolutionTreeView.LabelEdit = true;
					theContextSelectedNode.BeginEdit();
				}
			}
		}
		
		
		/// <summary>
		/// Holds a reference to the node, not a copy, so Paste acts on whatever the node's Tag
		/// holds at paste time.
		/// </summary>
		private TreeNode copiedNode;
		private void ContextActionCopy(object sender, System.EventArgs e)
		{
			copiedNode = theContextSelectedNode;
		}
		
		/// <summary>
		/// Cuts at the last dot only: "a.b.java" gives "a.b", a name without a dot comes back
		/// unchanged and ".x" gives an empty string.
		/// </summary>
		private string stripExtension(string filename)
		{
			int ext = filename.LastIndexOf(".");
			
			if (ext>=0)
			{
				return filename.Substring(0, ext);
			}
			else 
			{
				return filename;
			}
			
		}
		
		/// <summary>
		/// A copied breadboard sheet is duplicated into the right-clicked project. A copied source
		/// file is duplicated under a new name in the solution folder, with every occurrence of the
		/// old name in its text replaced. For example, copying Foo.java as "Bar" writes Bar.java
		/// with each "Foo" changed to "Bar". An empty answer (InputBox returns "" on Cancel) or an
		/// existing target file copies nothing.
		/// </summary>
		private void ContextActionPaste(object sender, System.EventArgs e)
		{
			if (copiedNode != null)
			{
				if (copiedNode.Tag is BreadboardSheetWindowsDesktop)
				{
					BELNONORCore.BELNONORApp.CopyBELNONORSheet((BELNONORProjectX) theContextSelectedNode.Tag, (BreadboardSheetWindowsDesktop) copiedNode.Tag);
					return;
				}
				if (copiedNode.Tag is JavaEditor)
				{
					SourceEditor srcEditor = (SourceEditor) copiedNode.Tag;
					string ext = SourceEditor.FileExtension(srcEditor.Language);
					
					string oldFileName = stripExtension(srcEditor.getDisplayName());
					string newFileName = Interaction.InputBox("Copy " + oldFileName + " As.. ", "Paste Visual Basic Source", oldFileName, 1, 32);
					
					if (newFileName != "")
					{
						newFileName = stripExtension(newFileName);
						
						string previousPath = srcEditor.SourceURI.LocalPath;
						String newPath = SolutionDirectory.LocalPath + newFileName + ext;
						if (File.Exists(newPath))
						{
							Interaction.MsgBox("File " + newFileName + " Exists in project, file not copied ", MsgBoxStyle.Information, "File Exists");
							return;
						}
						string contents = File.ReadAllText(previousPath);
						contents = contents.Replace(oldFileName, newFileName);
						File.WriteAllText(newPath, contents);
						((SourceProjectSheet) theContextSelectedNode.Tag).addSourceFile(newFileName + ext);
					}
					return;
				}
			}
		}
		
		
		/// <summary>
		/// Each confirmed delete removes the object from the model, removes its tree node and
		/// deletes its file, ignoring any error from File.Delete. A project also takes every one of
		/// its design sheets out of the element list and the view manager, and deletes their files.
		/// </summary>
		private void ContextActionDelete(object sender, System.EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				// The type tests below run one after another on the right-clicked node rather
				// than as else branches.
				if (theContextSelectedNode.Tag is BELNONORProject)
				{
					if (Interaction.MsgBox("Are you sure you want to delete " + theContextSelectedNode.Text, MsgBoxStyle.OkCancel, "Delete Project") == Microsoft.VisualBasic.MsgBoxResult.Ok)
					{
						BELNONORProjectX remove = (BELNONORProjectX) theContextSelectedNode.Tag;
						Projects.Remove(remove);
						theContextSelectedNode.Remove();
						
						foreach (DesignSheet vb in remove.Designs)
						{
							solutionElements.Remove(vb);
							BELNONORCore.BELNONORApp.GetViewManager.Remove(vb);
							try
							{
								File.Delete(vb.DesignFile.LocalPath);
							}
							catch (Exception ex)
							{
							}
						}
					}
				}
				
				if (theContextSelectedNode.Tag is BELNONOR.Core.DesignSheet)
				{
					if (Interaction.MsgBox("Ard you sure you want to delete " + theContextSelectedNode.Text, MsgBoxStyle.OkCancel, "Delete Design Sheet") == Microsoft.VisualBasic.MsgBoxResult.Ok)
					{
						
						DesignSheet sheet = (DesignSheet) theContextSelectedNode.Tag;
						// A sheet is removed from every project in the list, not just its own
						// parent.
						foreach (BELNONORProject p in Projects)
						{
							p.RemoveDesign(sheet);
						}
						theContextSelectedNode.Remove();
						solutionElements.Remove(sheet);
						BELNONORCore.BELNONORApp.GetViewManager.Remove(sheet);
						try
						{
							File.Delete(sheet.DesignFile.LocalPath);
						}
						catch (Exception ex)
						{
						}
					}
				}

				if (theContextSelectedNode.Tag is BELNONOR.SourceEditor)
				{
					if (Interaction.MsgBox("Ard you sure you want to delete " + theContextSelectedNode.Text, MsgBoxStyle.OkCancel, "Delete Source Editor") == Microsoft.VisualBasic.MsgBoxResult.Ok)
					{
						
						SourceEditor sheet = (SourceEditor) theContextSelectedNode.Tag;
						sheet.SourceProject.remove(sheet);
						theContextSelectedNode.Remove();
						try 
						{
							File.Delete(sheet.SourceURI.LocalPath);
						}
						catch (Exception ex)
						{
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Only nodes with a Tag can be dragged, so the root is excluded; the node itself is the
		/// drag data.
		/// </summary>
		private void BeginDragDrop(object Sender, System.Windows.Forms.ItemDragEventArgs e)
		{			
			if (((TreeNode) e.Item).Tag != null)
			{			
				theSolutionTreeView.DoDragDrop(e.Item,DragDropEffects.All);
			}
		}
		
		
		/// <summary>
		/// Built on first use and kept in a static field, so every solution instance and tree
		/// shares one image list. The keys are the strings AddNode sets as image keys, and some
		/// keys reuse the same bitmap.
		/// </summary>
		private ImageList TreeImageList
		{
			get
			{
				if (ImagesTreeview == null)
				{
					ImagesTreeview = new ImageList();
					ImagesTreeview.Images.Add("SOL", (Image) BELNONORCore.getEmbeddedBitmap("Tree_BELNONORSolution.bmp"));
					ImagesTreeview.Images.Add("PRJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_BELNONORProject.bmp"));
					ImagesTreeview.Images.Add("RIP", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Stripboard.bmp"));
					ImagesTreeview.Images.Add("SCH", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Schematic.bmp"));
					ImagesTreeview.Images.Add("DIA", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Schematic.bmp"));
					ImagesTreeview.Images.Add("NET", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Netlist.bmp"));					
					ImagesTreeview.Images.Add("FLX", (Image) BELNONORCore.getEmbeddedBitmap("Tree_AutoFab.bmp"));				
					ImagesTreeview.Images.Add("FAB", (Image) BELNONORCore.getEmbeddedBitmap("Tree_FAB.bmp"));
					ImagesTreeview.Images.Add("LCD", (Image) BELNONORCore.getEmbeddedBitmap("Tree_LCD.bmp"));
					ImagesTreeview.Images.Add("VGA", (Image) BELNONORCore.getEmbeddedBitmap("Tree_VGA.bmp"));
					ImagesTreeview.Images.Add("WLD", (Image) BELNONORCore.getEmbeddedBitmap("Tree_World.bmp"));
					ImagesTreeview.Images.Add("FLW", (Image) BELNONORCore.getEmbeddedBitmap("Tree_FlowCode.bmp"));
					ImagesTreeview.Images.Add("GPV", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Piping.bmp"));
					ImagesTreeview.Images.Add("TXT", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Text.bmp"));
					ImagesTreeview.Images.Add("RES", (Image) BELNONORCore.getEmbeddedBitmap("Tree_AndroidResource.bmp"));
					ImagesTreeview.Images.Add("XML", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Xml.bmp"));
					ImagesTreeview.Images.Add("MUV", (Image) BELNONORCore.getEmbeddedBitmap("Tree_LornedexMetal.bmp"));
					ImagesTreeview.Images.Add("MCH", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Microchip.bmp"));
					ImagesTreeview.Images.Add("ARD", (Image) BELNONORCore.getEmbeddedBitmap("Tree_ARDUINOCodeGen.bmp"));
					ImagesTreeview.Images.Add("INO", (Image) BELNONORCore.getEmbeddedBitmap("Tree_ARDUINOSourceFile.bmp"));
					
					
					ImagesTreeview.Images.Add("BOO", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Belnonor_Source.png"));
					ImagesTreeview.Images.Add("BOOPROJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Belnonor_Project.png"));
					
					ImagesTreeview.Images.Add("JAV", (Image) BELNONORCore.getEmbeddedBitmap("Tree_JavaSourceFile.bmp"));
					ImagesTreeview.Images.Add("VB", (Image) BELNONORCore.getEmbeddedBitmap("Tree_VBSourceFile.bmp"));
					
					ImagesTreeview.Images.Add("BELNONOR", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Breadboard.bmp"));
					ImagesTreeview.Images.Add("MPASMPROJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMProject.bmp"));
					ImagesTreeview.Images.Add("ARDUINOPROJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_JavaProject.bmp"));
					ImagesTreeview.Images.Add("SKETCHPROJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_ARDUINOProject.bmp"));
					ImagesTreeview.Images.Add("WELVINEXPROJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_JavaProject.bmp"));
					ImagesTreeview.Images.Add("DROIDINOPROJ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_JavaProject.bmp"));
					ImagesTreeview.Images.Add("MASM", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMSourceFile.bmp"));
					ImagesTreeview.Images.Add("MASMLST", (Image) BELNONORCore.getEmbeddedBitmap("Tree_MPASMLST.bmp"));
					ImagesTreeview.Images.Add("SEQ", (Image) BELNONORCore.getEmbeddedBitmap("Tree_Sequencer.bmp"));
					ImagesTreeview.Images.Add("VLI", (Image) BELNONORCore.getEmbeddedBitmap("Tree_LogicAnalyser.bmp"));					
					ImagesTreeview.Images.Add("CHEADER", (Image) BELNONORCore.getEmbeddedBitmap("Tree_CHEADERSourceFile.bmp"));
					ImagesTreeview.Images.Add("CPP", (Image) BELNONORCore.getEmbeddedBitmap("Tree_CPPSourceFile.bmp"));
					ImagesTreeview.Images.Add("MON", (Image) BELNONORCore.getEmbeddedBitmap("Tree_VGA.bmp"));
				}
				
				return ImagesTreeview;
			}
		}
		
		
		
		
		
		/// <summary>
		/// Returns false, with nothing closed, when the user cancels the save prompt. Otherwise it
		/// removes the toolbars, closes every project, empties the tree and disposes the toolbox;
		/// after this the tree field is null, so tree-based members such as CurrentlySelected can
		/// no longer be used.
		/// </summary>
		public  override bool Close()
		{
			bool isChanged = false;
			
			foreach (BELNONORProject project in Projects)
			{
				isChanged = isChanged | project.IsChanged();
			}
			
			if (BELNONORCore.BELNONORApp.CurrentPerspective.SupportsSave & isChanged)
			{
				MsgBoxResult res;
				// OkCancel (1) ORed with AbortRetryIgnore (2) gives 3, the YesNoCancel style, so
				// the answers are Yes (save), No (default branch, discard) or Cancel.
				res = Interaction.MsgBox(BELNONOROptions.Translate( "Save Changes before Closing?" ), MsgBoxStyle.OkCancel | MsgBoxStyle.AbortRetryIgnore | MsgBoxStyle.Question, BELNONOROptions.Translate( "Close Application" ));

			
				
				switch (res)
				{
					case Microsoft.VisualBasic.MsgBoxResult.Cancel:
						
						return false;
					case Microsoft.VisualBasic.MsgBoxResult.Yes:
						Save();
						break;
					default: 
						//Don't save changes
						break;
				}
			}
			BELNONORCore.BELNONORApp.MainForm.panelFixedToolbars.Controls.Clear();
			
			//project needs to free its collection of subject and solution elements
			foreach (BELNONORProject project in Projects)
			{
				project.Close();
			}
			Projects.Clear();
			theSolutionTreeView.Nodes.Clear();
			theSolutionTreeView = null;
			theSolutionPanel.Controls.Clear();
			Toolbox.Dispose();
			
			System.GC.Collect();
			return true;
		}
		
		
		/// <summary>
		/// Returns the Tag of the tree's selected node, which may be null for the root, or null
		/// when nothing is selected.
		/// </summary>
		public object CurrentlySelected()
		{
			if (theSolutionTreeView.SelectedNode != null)
			{
				return theSolutionTreeView.SelectedNode.Tag;
			}
			else 
			{
				return null;
			}
		}
		
		/// <summary>
		/// The save dialog starts with the perspective's default folder and the startup project's
		/// name; only OK saves.
		/// </summary>
		public override void SaveAs()
		{
			
			FormSaveSolution theSave = new FormSaveSolution();
			theSave.txtLocation.Text = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory;
			theSave.txtName.Text = theStartupProject.Name;
			theSave.ShowDialog();

			if (theSave.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				Save(theSave);
			}
		}
		
		/// <summary>
		/// The target is location\name\, for example "C:\Work" and "Blink" give "C:\Work\Blink\".
		/// SolutionDirectory changes before the copy and the startup project save, which receive
		/// both the old and the new folder. Clearing Template lifts the rename block in
		/// handleTreeNodeLabelEdit.
		/// </summary>
		public void Save(FormSaveSolution saveForm)
		{
			string root = saveForm.txtLocation.Text + Conversions.ToString(Path.DirectorySeparatorChar) + saveForm.txtName.Text + Conversions.ToString(Path.DirectorySeparatorChar);
			if (!Directory.Exists(root))
			{
				Directory.CreateDirectory(root);
			}
			Uri prevSolutionDir = SolutionDirectory;
			SolutionDirectory = new Uri(root);
			CopySolutionFiles(prevSolutionDir, SolutionDirectory);
			theStartupProject.Save(SolutionDirectory,prevSolutionDir);
			
			SaveMe();
			
			theRootNode.Text = "Solution '" + DisplayName + "'";
			Template = false;
			BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory = saveForm.txtLocation.Text;
		}

		/// <summary>
		/// Only files directly in the old folder are copied. .vsm, .sim, .java and .src are
		/// skipped. The .ino and .ino.standard.hex files are copied only when named after the old
		/// folder, and they are renamed after the new folder: "Old\Old.ino" becomes "New\New.ino".
		/// Other .hex files are not copied. Existing target files are overwritten; nothing is
		/// copied when the target is the old folder itself.
		/// </summary>
		private void CopySolutionFiles(Uri previousSolutionDirectory, Uri targetDirectory)
		{
			// solution dir already exists
			// copy the Netlist, Stripboard and documents across to the new dir
			// ignore the vsm, src and sim extensions
			// do selectively keep the HEX files (we have been bitten!)
			// also copy any Sketch/Arduino files ino, hex
			if (previousSolutionDirectory != null && previousSolutionDirectory != targetDirectory)
			{
				DirectoryInfo previous = new DirectoryInfo(previousSolutionDirectory.LocalPath);
				DirectoryInfo target = new DirectoryInfo(targetDirectory.LocalPath);
				foreach (FileInfo file in previous.GetFiles())
				{
					// Lower-casing lets ".INO" or ".Hex" match the cases below.
					string ext = file.Extension.ToLower();
					switch (ext)
					{
						case ".vsm":
						case ".sim":
						case ".java":
						case ".src":
							//ignore
							break;
						case ".ino":
							if (file.Name == previous.Name + ".ino")
							{
								file.CopyTo(targetDirectory.LocalPath + target.Name + ".ino", true);
							}
							break;
						case ".hex":
							// Arduino Hex
							if (file.Name == previous.Name + ".ino.standard.hex")
							{
								file.CopyTo(targetDirectory.LocalPath + target.Name + ".ino.standard.hex", true);
							}
							break;
						default: 
							file.CopyTo(targetDirectory.LocalPath + file.Name, true);
							break;
					}
				}
			}
		}
		
		private void doSave(object sender, CancelEventArgs e)
		{
			SaveFileDialog theSave = (SaveFileDialog) sender;
		}
		
		
		/// <summary>
		/// Selects the tree node stored on the sheet; a null sheet is ignored.
		/// </summary>
		public void ShowSelected(DesignSheet design)
		{
			if (design != null)
			{
				theSolutionTreeView.SelectedNode = design.Node;
				
				
			}
		}
		
		/// <summary>
		/// Adds the project to Projects and registers it before CreateFromFile loads it from the
		/// file. It does not set the startup project; CreateExistingSolution does that with the
		/// returned value.
		/// </summary>
		public BELNONORProjectX AddProject(Uri file)
		{
			BELNONORProject theProject = new BELNONORProject(BELNONORCore.BELNONORApp, this);
			
			Projects.Add(theProject);
			Add(null, theProject);
			
			theProject.CreateFromFile(file, null);
			
			return theProject;
		}
		
		/// <summary>
		/// Registers the project and creates its contents before adding it to Projects, and makes
		/// it the startup project only when there is none yet.
		/// </summary>
		public BELNONORProject AddNewProject()
		{
			BELNONORProject theProject = new BELNONORProject(BELNONORCore.BELNONORApp, this);
			
			Add(null, theProject);
			theProject.CreateNew();
			Projects.Add(theProject);
			
			if (theStartupProject == null)
			{
				theStartupProject = theProject;
			}
			
			return theProject;
		}
		
		
		
		public TreeNode RootNode
		{
			get
			{
				return this.theRootNode;
			}
		}
		
		
		
		/// <summary>
		/// Places the child under the root when parent is null, otherwise under the parent's node.
		/// The Tag set here is what the context menu and the actions dispatch on, and setting the
		/// same image for the selected state keeps the icon steady when the node is clicked.
		/// EnsureVisible expands the ancestors so the new node can be seen.
		/// </summary>
		public override void AddNode(BELNONORSolutionElement parent, BELNONORSolutionElement child)
		{
			TreeNode theRoot;
			if (parent == null)
			{
				theRoot = this.theRootNode;
			}
			else
			{
				theRoot = parent.Node;
			}
			
			child.Node = theRoot.Nodes.Add(child.DisplayName);
			child.Node.EnsureVisible();
			child.Node.Tag = child;
			child.Node.ImageKey = child.getTreeImage;
			child.Node.SelectedImageKey = child.getTreeImage;
		}
		
		public Control getControl()
		{
			return this.theSolutionPanel;
		}
		
		/// <summary>
		/// Selects the double-clicked design sheet in the app. The root and an empty selection are
		/// skipped, and a Tag that is not a solution element throws on the cast, which the empty
		/// catch swallows.
		/// </summary>
		private void selectSolutionElementDoubleClicked(Object sender, EventArgs e)
		{
			
			if (theSolutionTreeView.SelectedNode != theRootNode && theSolutionTreeView.SelectedNode != null)
            {
                try
                {
                    BELNONORSolutionElement element = (BELNONORSolutionElement) theSolutionTreeView.SelectedNode.Tag;
                    if (element is DesignSheet)
                    {
                        BELNONORCore.BELNONORApp.SelectDesignSheet((DesignSheet) element);
                    }
                }
                catch (Exception ex)
                {
                }
            }
		}
		
		
		
		/// <summary>
		/// Adds a code generator to the right-clicked project; other node kinds are ignored.
		/// </summary>
		private void ContextActionAddNewLornedexCodeGenerator(Object sender, EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewLornedexCodeGenerator((BELNONORProject) theContextSelectedNode.Tag);
					}
				}
			}
		}
		
		/// <summary>
		/// Both code generator menu items call this, so each adds the same generator type to the
		/// right-clicked project.
		/// </summary>
		private void ContextActionAddNewMicrochipCodeGenerator(Object sender, EventArgs e)
		{
			if (theContextSelectedNode != null)
			{
				if (theContextSelectedNode.Tag != null)
				{
					if (theContextSelectedNode.Tag is BELNONORProject)
					{
						BELNONORCore.BELNONORApp.AddNewMicrochipCodeGenerator((BELNONORProject) theContextSelectedNode.Tag);
					}
				}
			}
		}
		
		
	}
}
