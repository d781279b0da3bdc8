/*
 * Manages one source-code project sheet. The constructor reads the project's XML design file
 * (language, library flag, code generator, classpath, development mode, design objects and the
 * source list), builds the sheet's property entries, and assembles the editor panel, source tabs,
 * debug views and breadboard toolbox. Source files live in a keyed VB Collection of SourceEditor
 * objects, each paired with a TabPage whose Tag points back to it, and most operations walk that
 * collection. BuildRuntime picks a local compile, a PIC code generator or no build by Language,
 * and doDownload uploads a sketch on a worker thread. After a debugee is attached, halt and line
 * notifications move markers across editors, and ToXml writes the structure the constructor reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Xml;
using AppEngine;
using BELNONOR.Core;
using BELNONOR;
using BELNONOR.Languages.AnyEditor;
using ZalraTro.Platform.Flyout;
using DebugViewer;
using USB.LornedexIO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using com.solvaria.interfaces;
using System.Linq;
using System.Globalization;

namespace BELNONOR
{
	public class SourceProjectSheet : BELNONOR.Core.SourceProjectSheetX, IHighlightError, ISourceViewer
	{
		private string _MODE_EMU;
		/// <summary>
		/// Open editors keyed by file name as passed to AddEditor, or by lower-cased display name
		/// in addMPASM. The VB Collection is 1-based, which remove and getRunnable rely on.
		/// </summary>
		protected Microsoft.VisualBasic.Collection sourceFiles;
		/// <summary>
		/// Runtime panel returned by getRuntime; configureDesigntime and InitialiseRuntime clear it
		/// and rebuild its children for the two layouts.
		/// </summary>
		private System.Windows.Forms.Panel editor;
		private System.Windows.Forms.TextBox text;
		private System.Windows.Forms.ToolStrip toolbar_;
		/// <summary>
		/// Tab control with one TabPage per source file, each tagged with its SourceEditor.
		/// highlightError selects a tab by the file's position in sourceFiles, so pages are added
		/// in the same order as collection entries.
		/// </summary>
		private DebugViewer.DebugViewTab srcTab;
		private DebugViewer.DebugViewCtrl theDebugViewer;
		private BELNONOREditor theCurrentEditor;
		/// <summary>
		/// Set together with currentSource whenever addMPASM adds an editor.
		/// </summary>
		private SourceEditor sourceMain;
		private SourceEditor currentSource;
		/// <summary>
		/// Set of program-counter values that carry a source line, stored with the same int as key
		/// and value so repeats are dropped. appendSourceCodeLine2PC fills it and GetSourceCode2PC
		/// reads it back.
		/// </summary>
		private Hashtable sourceLinePCMarkers;
		private ErrorListView messageView;
		private StdOutputView stdOutputView;
		private LornedexCompiledClassesView lornedexClasses;
		private LornedexStatisticsView lornedexStats;
		/// <summary>
		/// Set by buildMPASM from the breadboard PIC component, or to DisplayName by BuildRuntime
		/// for ARDUINO projects; generateCode and buildMPASM pass it to the code generator as the
		/// target.
		/// </summary>
		private string theTargetName;
		private string debugPackageSource;
		private BELNONORDebugToolbar debugToolbar;
		private string userConnection;
		private IDebugSourceInfoProvider myDebugProvider;
		/// <summary>
		/// Assigned only in buildMPASM; stepping, halting and DebugProvider test its runtime type
		/// before using it.
		/// </summary>
		private CodeGenSheet theCodeGenerator;
		/// <summary>
		/// Design objects read from the DesignObjects section, each rebuilt from its class
		/// template; ToXml and ConfigurationXml write them back out.
		/// </summary>
		private List<Core.Properties> theDesignObjects = new List<Core.Properties>();
		/// <summary>
		/// Shown at design time only when the language is "VBA"; each item's Tag holds the design
		/// object's Properties.
		/// </summary>
		private System.Windows.Forms.ListView objectList = new System.Windows.Forms.ListView();
		private string terminator = ";";
		/// <summary>
		/// Compiler service. programDevice creates one when none exists, build replaces it on every
		/// call, and getRunnable and ExportBELNONORProxy pass the current instance on.
		/// </summary>
		private AppEngine.JavaCompilerService appEngine;
		private Toolbox toolbox;
		/// <summary>
		/// Read by prog_NotifyProgrammingStatusEvent to decide whether "Device Closed OK" also
		/// opens the terminal.
		/// </summary>
		private bool openTerminalOnCloseDevice;
		/// <summary>
		/// Created in ProgramSketch on the UI thread before the upload thread starts, then handed
		/// to the uploader.
		/// </summary>
		private ProgrammerFlyout _programmerFlyout;
		/// <summary>
		/// Strip of breadboard toolbox buttons, filled by createBreadboardToolbox for the languages
		/// that have one.
		/// </summary>
		private System.Windows.Forms.FlowLayoutPanel panelBreadboard;
		private System.Windows.Forms.Panel panelWidgets;
		/// <summary>
		/// Design-time container returned by getEditor; the constructor docks the editor panel, the
		/// vertical splitter and the toolbox panel into it.
		/// </summary>
		private System.Windows.Forms.Panel gxPanel;
		private System.Windows.Forms.Splitter splitHorizontal;
		/// <summary>
		/// Selected design object list item and its properties; propertyChanged keeps the item's
		/// text equal to the Name property.
		/// </summary>
		private System.Windows.Forms.ListViewItem currentItem;
		private IopenNorroTo currentproperty;

		private string MODE_EMU
		{
			get
			{
				return _MODE_EMU;
			}
			set
			{
				_MODE_EMU = value;
			}
		}

		//**********************************

		public SourceProjectSheet(BELNONORProjectX parent, System.Uri filename, string languageType) : base(parent)
		{
			// languageType is only a starting value: when the design file loads, its language
			// attribute replaces it.
			this.Language = languageType;
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			// With no resolver the load cannot fetch external DTDs or entities named in the file.
			doc.XmlResolver = null;
			// A missing or malformed design file is not an error here: doc becomes null and the
			// sheet starts with default properties and no sources.
			try
			{
				doc.Load(filename.LocalPath);
			}
			catch (Exception ex)
			{
				doc = null;
			}
			// Created before any debugee can attach, since AttachDebugee and GetSourceCode2PC read
			// it.
			sourceLinePCMarkers = new Hashtable();
            // load up the icons..
			System.Windows.Forms.ImageList images = createImageListResource();

            // The toolbar belongs to the solution and is shared between sheets; the cast requires
            // it to be a BELNONORDebugToolbar.
            debugToolbar = (BELNONORDebugToolbar)this.Solution.DebugToolbar;

			// Properties show in the property editor in the order added: Code Generator,
			// Development Mode, then ClassPath.
			ptySheetProperties = new Core.Properties(BELNONORApp);
			this.myIProperties = ptySheetProperties;
			this.ptyCodeGenerator = myIProperties.createProperty("Code Generator");
			this.ptyCodeGenerator.Description = "(CodeGen)";
			this.myIProperties.add(ptyCodeGenerator);

			ptyDebugReleaseMode = this.myIProperties.createProperty("Development Mode");
			myIProperties.add(ptyDebugReleaseMode);
          	this.DebugMode = false; // this is the default ;



			ptyClassPath = this.myIProperties.createProperty("ClassPath");
			ptyClassPath.Description = "The classpath to locate libary files";
			myIProperties.add(ptyClassPath);


			if (doc != null)
			{
				// A saved DROIDINO language is read as ARDUINO, so a sheet loaded from file takes
				// the ARDUINO paths throughout.
				this.Language = doc.DocumentElement.GetAttribute("language");
				if (String.Compare(Language, LANGUAGE_DROIDINO, false) == 0)
				{
					this.Language = LANGUAGE_ARDUINO;
				}

				// The library flag is true only for the exact, case-sensitive text "True"; any
				// other value, including a missing attribute, gives false.
				this.ptyOpenBELNONORProject = (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(doc.DocumentElement.GetAttribute("library"), "True", false) == 0);

				// GetAttribute returns an empty string for a missing attribute, so these
				// properties become empty rather than null.
				ptyCodeGenerator.Value = doc.DocumentElement.GetAttribute("codegen");
				ptyClassPath.Value = doc.DocumentElement.GetAttribute("classpath");
                // Development mode is on when devmode equals MODE_DEBUG or "True"; ToXml writes
                // DebugMode as a Boolean, which reads back as "True" or "False".
                this.DebugMode = doc.DocumentElement.GetAttribute("devmode").Equals(MODE_DEBUG) | doc.DocumentElement.GetAttribute("devmode").Equals("True");

				// The click handler is wired only when a design file loaded, so without one the
				// list never opens the property editor.
				objectList.Click += this.selectDesignObject;
				objectList.HideSelection = false;
				// The XPath is absolute, so properties nodes under a DesignObjects element
				// anywhere in the document are read.
				foreach (XmlNode node in doc.DocumentElement.SelectNodes("//DesignObjects/properties"))
				{
					Core.Properties props1 = new Core.Properties(BELNONORApp);
					props1.parseXML(new com.solvaria.openBELNONOR.xml.OpenBELNONORXmlNode(node));
					// Each saved object starts from a fresh copy of its class template, looked up
					// by the Class property, and overrideValues then applies the saved properties
					// to that copy.
					Core.Properties clonedProps = getObjectProperties(props1.getNamedProperty("Class").Value);
					clonedProps.overrideValues(props1, false);
					theDesignObjects.Add(clonedProps);
				}
			}
			editor = new System.Windows.Forms.Panel();
			editor.Dock = System.Windows.Forms.DockStyle.Fill;
			editor.AutoSize = true;
			editor.BackColor = Color.White;
			// set up the source code tab
			srcTab = new DebugViewer.DebugViewTab();
			srcTab.ImageList = images;
			srcTab.Font = new System.Drawing.Font("Tahoma", 8F);
			srcTab.ItemSize = new Size(0, 18);
			// DesignFile must be set before the source files are added below, since addSourceFile
			// and ToXml resolve names against it.
			this.DesignFile = filename;


			sourceFiles = new Microsoft.VisualBasic.Collection();

			// the debug views 
			theDebugViewer = new DebugViewer.DebugViewCtrl();
			theDebugViewer.Dock = System.Windows.Forms.DockStyle.Fill;

            // The error list gets the language, and the output view is bound to the application's
            // Exec.
            messageView = new ErrorListView(this, Language);
            stdOutputView = new StdOutputView(null, BELNONORApp.Exec, null);
			lornedexClasses = new LornedexCompiledClassesView();
			lornedexStats = new LornedexStatisticsView();
			// Losing the standard-output connection tells the shared toolbar that the connection
			// exited.
			stdOutputView.NotifyConnectionLost += this.NotificationLostEventHandler;

			// The design-time views are the error list and standard output; configureDesigntime
			// attaches the same pair again.
			theDebugViewer.ClearViews();
			theDebugViewer.attachView(messageView);
			theDebugViewer.attachView(stdOutputView);

			if (doc != null)
			{
				// Each SOURCE element's text is a path relative to the design file, as ToXml
				// writes it, so each element must hold text for FirstChild to exist.
				foreach (XmlNode src in doc.DocumentElement.SelectNodes("//SOURCE-FILES/SOURCE"))
				{
					addSourceFile(src.FirstChild.Value);
				}
			}
			// configureDesigntime needs srcTab, the debug viewer, messageView and stdOutputView,
			// all created above.
			configureDesigntime();
			debugToolbar.setEnables(0);
			configureDebugToolbar();
            debugToolbar.SourceProject = (this);
			// createToolbox creates gxPanel and toolboxPanel on its first call; the Controls.Add
			// calls below depend on both.
			createToolbox();
			// Docking follows reverse add order, so the toolbox panel, docked left and added last,
			// claims its edge before the filling editor panel.
			this.gxPanel.Controls.Add(this.editor);
			gxPanel.Controls.Add(this.splitVertical);
			gxPanel.Controls.Add(this.toolboxPanel);
			this.AddTitle(this.gxPanel);
		}

		/// <summary>
		/// Handler for the output view's NotifyConnectionLost event.
		/// </summary>
		private void NotificationLostEventHandler()
		{
			Solution.DebugToolbar.notifyConnectionExited();
		}

		public override void Show()
		{
            // Showing a sheet makes it the toolbar's source project, so the shared toolbar points
            // at the sheet shown last.
            if (debugToolbar != null)
			debugToolbar.SourceProject = this;
		}

		//**********************************
		public override void doStepOver()
		{
			// A Lornedex code generator does its own stepping; otherwise the debugee steps
			// directly.
			if (theCodeGenerator != null && theCodeGenerator is LornedexCodeGen)
			{
				LornedexCodeGen codegen = (LornedexCodeGen) theCodeGenerator;
				codegen.doStepOver(this.thedebugee);
			}
			else if (thedebugee != null)
			{
				thedebugee.stepOver();
			}
		}

		public BELNONORDebugToolbar Toolbar 
		{
			get
			{
				return debugToolbar;
			}
		}

		//**********************************

		public SourceProjectSheet(BELNONORProjectX parent, System.Uri filename) : this(parent, filename, "")
		{
		}

		//**********************************
		public override void LaunchRuntime(IDebugController master)
		{
			// MPASM projects and development-mode projects start with the toolbar at level 2,
			// everything else at level 1; state_ always mirrors the chosen level, and with no
			// toolbar nothing changes.
			if (debugToolbar != null)
			{
				//check for MPASM ...
                                if (String.Compare(this.Language, LANGUAGE_MPASM, false) == 0)
                                {
					state_ = 2;
					debugToolbar.setEnables(2);
                                }
                                else if (DebugMode)
                                {
                                    state_ = 2;
                                    debugToolbar.setEnables(2);
                                }
                                else
                                {
                                    state_ = 1;
                                    debugToolbar.setEnables(1);
                                }
			}
		}

		//**********************************
		public override void Close()
		{
			// Closing the sheet closes only the standard output view.
			if (stdOutputView != null)
			{
				stdOutputView.Close();
			}
		}

		//**********************************
		public void PopulateDevOptions(ToolStripButton devOptions)
		{
			// The button is shown for ARDUINO, DROIDINO and MPASM, hidden for BELNONOR and left as
			// it was for any other language; its checked state always follows DebugMode.
			string dev = this.Language;
			if (String.Compare(dev, LANGUAGE_ARDUINO, false) == 0)
			{
                devOptions.Visible = true;
			}
			else if (String.Compare(dev, LANGUAGE_DROIDINO, false) == 0)
			{
                devOptions.Visible = true;
			}
			else if (String.Compare(dev, LANGUAGE_BELNONOR, false) == 0)
			{
                devOptions.Visible = false;
			}
			else if (String.Compare(dev, LANGUAGE_MPASM, false) == 0)
			{
                devOptions.Visible = true;
			}
            devOptions.Checked = this.DebugMode;
		}
		//**********************************
		/// <summary>
		/// create a toolbox using the breadboard widget in its XML file 
		/// </summary>
		private void createToolbox()
		{
			// gxPanel is reused across calls; once cleared, the caller must add its children back,
			// as the constructor does.
			if (gxPanel == null)
			{
				gxPanel = new System.Windows.Forms.Panel();
			}
			else
			{
				gxPanel.Controls.Clear();
			}

			// The toolbox is built once; later calls keep the existing toolboxPanel, widgets and
			// breadboard strip.
			if (toolboxPanel == null)
			{
				toolboxPanel = new System.Windows.Forms.Panel();
				panelBreadboard = new System.Windows.Forms.FlowLayoutPanel();
				panelWidgets = new System.Windows.Forms.Panel();
				toolbox = Toolbox.createToolbox(BELNONORCore.BELNONORApp.skin, SheetType, panelWidgets, this);
				panelBreadboard.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;

                // Only BELNONOR, ARDUINO and DROIDINO get breadboard buttons, each from its own
                // toolbox XML; other languages leave the strip empty. Button clicks go to
                // AddComponentBreadboard.
                switch (Language) {
                    case LANGUAGE_BELNONOR:
                        BELNONORCore.createBreadboardToolbox(AddComponentBreadboard, panelBreadboard, BELNONORCore.BELNONORApp.MainForm.ToolTip, "VBBRTTOOLBOX.XML");
                        break;

                    case LANGUAGE_ARDUINO:
                        BELNONORCore.createBreadboardToolbox(AddComponentBreadboard, panelBreadboard, BELNONORCore.BELNONORApp.MainForm.ToolTip, "ARDUINOCODETOOLBOX.XML");
                        break;

                    case LANGUAGE_DROIDINO:
                        BELNONORCore.createBreadboardToolbox(AddComponentBreadboard, panelBreadboard, BELNONORCore.BELNONORApp.MainForm.ToolTip, "WELVINEXTOOLBOX.XML");
                        break;

                }

				panelBreadboard.BackColor = System.Drawing.SystemColors.ControlLight;
				splitHorizontal = new System.Windows.Forms.Splitter();
				splitHorizontal.Cursor = System.Windows.Forms.Cursors.HSplit;
				splitHorizontal.Width = 6;
				splitHorizontal.Dock = System.Windows.Forms.DockStyle.Top;
				panelBreadboard.Dock = System.Windows.Forms.DockStyle.Top;
				panelWidgets.Dock = System.Windows.Forms.DockStyle.Fill;
                
				toolboxPanel.Controls.Add(splitHorizontal);
				toolboxPanel.Controls.Add(panelWidgets);
				toolboxPanel.Controls.Add(panelBreadboard);
				toolboxPanel.Dock = System.Windows.Forms.DockStyle.Left;
			}

			gxPanel.Dock = System.Windows.Forms.DockStyle.Fill;

		}
		//**********************************
		//**********************************
		public void RegisterDynamicType(string name, string dll)
		{
			// Only Java editors take dynamic type registration; other editors in the collection
			// are skipped.
			foreach (SourceEditor srcCode in sourceFiles)
			{
				if (srcCode is JavaEditor)
				{
                    ((JavaEditor)srcCode).RegisterDynamicType(name, dll);
				}
			}

		}
        //***************************

        public string ConfigurationXml
		{
			get
			{
                // Wraps each design object's XML in an xml root, one object per line; with no
                // design objects it returns just the empty root element.
                string xml = "<xml>\r\n";
                foreach (Core.Properties comp in theDesignObjects)
                {
                    xml += comp.xml(1) + "\r\n";
                }
                xml += "</xml>";
				return xml;
			}
		}
		// ********************************************************************
		public override void propertyChanged()
		{
			base.propertyChanged();
			// currentproperty and currentItem are set together in selectDesignObject, so a
			// non-null property implies an item whose text is brought back in line with Name after
			// each change.
			if (this.currentproperty != null)
			{
				string a = this.currentproperty.getNamedProperty("Name").Value;
				string b = this.currentItem.Text;
				if (String.Compare(a, b, false) != 0)
				{
					this.currentItem.Text = this.currentproperty.getNamedProperty("Name").Value;
				}
			}
		}

		// ********************************************************************
		private void selectDesignObject(object sender, System.EventArgs e)
		{
			// Multiple selections and clicks that clear the selection are ignored. The default
			// MODE_DEBUG item has no Tag, so selecting it opens no property editor.
			if (this.objectList.SelectedItems.Count == 1)
			{
				this.currentItem = objectList.SelectedItems[0];
				this.currentproperty = (IopenNorroTo) currentItem.Tag;
				if (this.currentproperty != null)
				{
					BELNONORCore.BELNONORApp.PropertyEditor.setProperties(this.currentproperty, this, "Design Object");
				}
			}
		}

		private string getAttribute(System.Xml.XmlDocument xml, string attribute)
		{
			return null;
		}

		public string ClassPath
		{
			get
			{
				// Appends one ';' when it is missing: "lib\a.jar" becomes "lib\a.jar;", while
				// "lib\a.jar;" is unchanged and null or empty is returned as is. ToXml saves this
				// form, so a reloaded classpath already ends in ';'.
				string path = this.ptyClassPath.Value;
				string retPath;
				if (String.IsNullOrEmpty(path))
				{
					retPath = path;
				}
				else if (!(path.EndsWith(";")))
				{
					retPath = path + ";";
				}
				else
				{
					retPath = path;
				}
				return retPath;
			}
			set
			{
				ptyClassPath.Value = value;
			}
		}
        /// <summary>
        /// configure the debug toolbar
        /// </summary>
        private void configureDebugToolbar()
		{
			debugToolbar.TraceEnabled = true;
		}

        public string getSourceLine(string filename, int line)
		{
			// Line -1 returns an empty string. Otherwise the first editor whose local path equals
			// filename (case-sensitive) is indexed by the line number as text; no matching file
			// also gives an empty string.
			if (line != -1)
			{
				foreach (SourceEditor src in sourceFiles)
				{
					if (String.Compare(src.SourceURI.LocalPath, filename, false) == 0)
					{
						return src[System.Convert.ToString(line)];
					}
				}
			}
			return "";
		}

		//**********************************
		public void highlightError(string filename, int line, int pos)
		{

			// Every editor's current-line marker is cleared first, while n tracks each editor's
			// position so its tab can be selected; when several editors share the path, the last
			// one wins.
			int n = 0;
			int target = 0;
			SourceEditor sourceCodeForErrorsMarke = null;
			foreach (SourceEditor src in sourceFiles)
			{
				src.setCurrentLine(-1);
				if (String.Compare(src.SourceURI.LocalPath, filename, false) == 0)
				{
					target = n;
					sourceCodeForErrorsMarke = src;
				}
				n += 1;
			}

			// A negative line or an unknown file leaves all markers cleared and the selected tab
			// unchanged.
			if ((line >= 0) && (sourceCodeForErrorsMarke != null))
			{
				sourceCodeForErrorsMarke.setCurrentLine(line);
				srcTab.SelectedIndex = target;
			}

		}

		//**********************************
		public override void doStep()
		{
			// Exceptions thrown while stepping are swallowed, so a failed step leaves the debugger
			// UI as it was.
			try
			{
				if (thedebugee != null)
				{
					if (currentSource is MPASMEditor)
					{
						thedebugee.step();
					}
					else if (theCodeGenerator != null)
					{
						if (theCodeGenerator.isSourceLevelProject())
						{
							thedebugee.step();
						}
						else
						{
							thedebugee.step();
						}
					}
					else
					{
						thedebugee.step();
					}
				}
			}
			catch (Exception ex)
			{
			}
		}





		// ********************************************************************
		private void ProgramSketchThread()
		{
			// ProgramSketch sets TargetBuildInfo before starting this thread; its Binary text is
			// split into lines, the form UploadSketch takes.
			var reader = new StringReader(TargetBuildInfo.Binary);
			var sketch = new List<String>();
			while(true)
			{
				String line = reader.ReadLine();
				if(line == null) break;
				sketch.Add(line);
			}

			var opts = new ArduinoUploader.ArduinoSketchUploaderOptions();
            // Device is matched against full component class names: the Nano and MEGA names pick
            // their models, and any other value, null included, falls back to UnoR3.
            switch (Device)
			{
				case "com.solvaria.sim.components.uVM.containers.ArduinoNano":
					opts.ArduinoModel = ArduinoUploader.Hardware.ArduinoModel.NanoR3;
					break;

				case "com.solvaria.sim.components.uVM.containers.ArduinoMEGA":
					opts.ArduinoModel = ArduinoUploader.Hardware.ArduinoModel.Mega2560;
					break;

				default:
					opts.ArduinoModel = ArduinoUploader.Hardware.ArduinoModel.UnoR3;
					break;
			}
			opts.PortName = this.BootloaderCOM;

			// The uploader reports to the flyout created in ProgramSketch and opens the bootloader
			// port at BootloaderBaud.
			var programmer = new ArduinoUploader.ArduinoSketchUploader(opts, _programmerFlyout, BootloaderBaud);
			try
			{
				programmer.UploadSketch(sketch);
			}
			catch (Exception ex)
			{
				// Upload errors go to the message list instead of escaping, since an unhandled
				// exception on a worker thread ends the process.
				DebugMessages.AppendError(ex.Message);
			}

			// Runs on the worker thread once the upload returns or fails, so the toolbar leaves its
			// connected state; the toolbar and the message list pass the call to the UI thread.
			Solution.DebugToolbar.notifyConnectionExited();
		}
		// ********************************************************************
		private void ProgramSketch()
		{
			// The licence is checked first, so without it the user sees only the error and nothing
			// is saved or built.
			if(!((BELNONOR.Core.BELNONORApplicationX)BELNONORApp).LicenseManager.IsAVRLicensed)
			{
				DebugMessages.AppendError("Programming a Sketch requires an 'AVR' license");
				return;
			}
			// Editors are written to disk so the build reads their current text.
			this.saveChangesBeforeBuild();

			this.TargetBuildInfo = new BELNONOR.Core.BuildInfo(BELNONORApp, Target, 128);
            // A failed build resets the toolbar's connected state here, since no upload thread
            // will start to do it.
            if (!BuildRuntime(TargetBuildInfo))
			{
				Solution.DebugToolbar.notifyConnectionExited();
				return;
			}


			// The flyout is created and shown on the UI thread before the worker starts, then
			// receives progress from the uploader.
			_programmerFlyout = new ProgrammerFlyout(Target);
			_programmerFlyout.Show();

			// The upload runs on its own thread so the UI stays responsive; nothing waits for it,
			// and the thread resets the toolbar when it finishes.
			var thread = new Thread(ProgramSketchThread);
			thread.Start();
		}
		// ********************************************************************
		private void ProgramLornedex()
		{
		}
		//**********************************
		public override void doDownload()
		{
            // Sketch projects upload and return at once.
            if (String.Compare(Language, LANGUAGE_ARDUINO_SKETCH, false) == 0)
            {
                ProgramSketch();
                return;
            }

            // An ARDUINO project downloads nothing unless its Device is exactly "Droidino"; every
            // other case goes on to ProgramLornedex.
            if (String.Compare(Language, LANGUAGE_ARDUINO, false) == 0 && String.Compare(Device, "Droidino", false) != 0)
			{
				// nothing to download to an machine...
				return;
			}

			ProgramLornedex();
		}

		//**********************************
		public override void doStepOut()
		{
			// Same dispatch as doStepOver: a LornedexCodeGen steps out itself, otherwise the
			// debugee steps out directly.
			if (theCodeGenerator != null && theCodeGenerator is LornedexCodeGen)
			{
				LornedexCodeGen codegen = (LornedexCodeGen) theCodeGenerator;
				codegen.doStepOut(this.thedebugee);
			}
			else if (thedebugee != null)
			{
				thedebugee.stepOut();
			}
		}

		//**********************************
		public override void doHalt()
		{
			// With no debugee attached, halting does nothing.
			if (thedebugee != null)
			{
				thedebugee.halt();

				// After halting, a source-level project also calls stepSourceLine on the debugee;
				// other projects stay where halt left them.
				if (theCodeGenerator != null)
				{
					if (theCodeGenerator.isSourceLevelProject())
					{
						thedebugee.stepSourceLine();
					}
				}
			}
		}

		public IopenBELNONORExec StandardOut
		{
			get
			{
				return stdOutputView;
			}
		}

		//**********************************
		//**********************************


		public override bool Rename(string newName)
		{
			// The old name is taken before base.Rename changes DisplayName, so the project can
			// rewrite references from the old name to the new one.
			string oldSrcProjectName = this.DisplayName;
			bool success;
			if (base.Rename(newName))
			{
				Project.updateSourceProjectPointers(newName, oldSrcProjectName);
				success = true;
			}
			else
			{
				success = false;
			}
			return success;
		}

		public bool Library
		{
			get
			{
				return ptyOpenBELNONORProject;
			}
			set
			{
				ptyOpenBELNONORProject = value;
			}
		}

		public string TargetName
		{
			get
			{
				return theTargetName;
			}
		}

		public override string getTreeImage
		{
			get
			{
				string image;
				// The image key is the language plus "PROJLIB" for a library or "PROJ" otherwise,
				// so a library in language X gives "XPROJLIB".
				if (ptyOpenBELNONORProject)
				{
					image = theLanguage + "PROJLIB";
				}
				else
				{
					image = theLanguage + "PROJ";
				}
				return image;
			}
		}

		private string createSuggestedSourceFilename(string name, string extension)
		{
			// Keys are tested as name plus extension. If that is free, the bare name is returned
			// without its extension; otherwise the first free numbered name is returned with it,
			// e.g. with "Main.java" and "Main1.java" taken, "Main" and ".java" give "Main2.java".
			int i = 1;
			string soureName;
			if (!this.sourceFiles.Contains(name + extension))
			{
				soureName = name;
			}
			else
			{
				while (true)
				{
					string newName = name + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(i) + extension;
					if (!this.sourceFiles.Contains(newName))
					{
						soureName = newName;
						break;
					}

					i += 1;
				}
			}
			return soureName;
		}
		//**********************************
		public string GetSourceFileName(string DefaultName, string fileExtension)
		{
			// The dialog is set up per extension with a suggested name and one source file type.
			AddNewItem addNewItemForm = new AddNewItem(null, null);
            switch (fileExtension)
			{
				case ".h":
					addNewItemForm.AddHeader();
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".h");
					addNewItemForm.AddSourceFileProject(LANGUAGE_ARDUINO_SKETCH, "*.h");
					break;

				case ".cpp":
					addNewItemForm.AddCPP();
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".cpp");
					addNewItemForm.AddSourceFileProject(LANGUAGE_ARDUINO_SKETCH, "*.cpp");
					break;

				case ".belnonor":
					addNewItemForm.AddAlriTorAppCode();
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".belnonor");
					addNewItemForm.AddSourceFileProject(LANGUAGE_BELNONOR, "*.belnonor");
					break;
				case ".ino":
					addNewItemForm.AddInoCode();
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".ino");
					addNewItemForm.AddSourceFileProject(LANGUAGE_ARDUINO_SKETCH, "*.ino");
					break;

				// Java files and the ARDUINO or DROIDINO language keys share this case; the file
				// type follows this sheet's Language, not the argument.
				case ".java":
				case LANGUAGE_ARDUINO:
				case LANGUAGE_DROIDINO:
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".java");
					if (String.Compare(this.Language, LANGUAGE_ARDUINO, false) == 0)
					{
						addNewItemForm.AddSourceFileProject("Java", "*.java");
					}
					else
					{
						addNewItemForm.AddSourceFileProject(LANGUAGE_DROIDINO, "*.java");
					}
					break;

				case LANGUAGE_MPASM:
				case ".asm":
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".asm");
					addNewItemForm.AddSourceFileProject(LANGUAGE_MPASM, "*.asm");
					break;

				case ".lst":
					addNewItemForm.defaultName = createSuggestedSourceFilename(DefaultName, ".lst");
					addNewItemForm.AddSourceFileProject(LANGUAGE_MPASM, "*.lst");
					break;
			}

			addNewItemForm.ShowDialog();
			string newSourceName;
			// Cancel or close returns null, which AddNewSourceFile treats as nothing to add.
			if (addNewItemForm.DialogResult == DialogResult.OK)
			{
				newSourceName = addNewItemForm.defaultName;
			}
			else
			{
				newSourceName = null;

			}
			return newSourceName;
		}

		public void AddNewSourceFile(string DefaultName, string fileExtension)
		{
			string sourceName = GetSourceFileName(DefaultName, fileExtension);
			if (sourceName != null)
			{
				// The dialog may return the name with or without its extension; it is added only
				// when missing, so "Blink" with ".java" becomes "Blink.java".
				if (!sourceName.EndsWith(fileExtension))
				{
					sourceName = sourceName + fileExtension;
				}
				addSourceFile(sourceName);
			}
		}
		//**********************************
		public void addSourceFile(string sourceFile)
		{

			new System.Uri(DesignFile, sourceFile);

			SourceEditor srcCode = null;

			// The editor type is picked by extension, ignoring case: .java goes to an ARDUINO or
			// WelviNex Java editor by Language, .asm and .lst to MPASM editors, .uvm to
			// attachLornedexDebugProvider, and any other extension adds no editor.
			bool java = sourceFile.EndsWith(".java", System.StringComparison.CurrentCultureIgnoreCase);
			bool asm = sourceFile.EndsWith(".asm", System.StringComparison.CurrentCultureIgnoreCase);
			bool lst = sourceFile.EndsWith(".lst", System.StringComparison.CurrentCultureIgnoreCase);
			bool uvm = sourceFile.EndsWith(".uvm", System.StringComparison.CurrentCultureIgnoreCase);

			SourceEditor newSourceEditor = null;
			// Java sources are opened relative to the solution directory.
			if (java)
			{
				if (String.Compare(Language, LANGUAGE_ARDUINO, false) == 0)
				{
					newSourceEditor = AddArduinoJavaSource(BELNONORApp.SolutionDirectory, sourceFile);
				}
				else
				{
					newSourceEditor = AddWelviNexJavaSource(BELNONORApp.SolutionDirectory, sourceFile);
				}
			}
			else if (asm)
			{
				newSourceEditor = AddEditor(new MPASMEditor(this, BELNONORApp.SolutionDirectory, sourceFile), sourceFile, ".asm");
			}
			else if (lst)
			{
				newSourceEditor = AddEditor(new MPASMEditor(this, BELNONORApp.SolutionDirectory, sourceFile), sourceFile, ".lst");
			}
			else if (uvm)
			{
				attachLornedexDebugProvider(sourceFile);
			}
			UpdatePreference(newSourceEditor);
			if(newSourceEditor != null)
				newSourceEditor.TextEditor.ShowLines = BELNONOROptions.IsEditorShowLinesEnabled;
			if (theTreeNode != null & srcCode != null)
			{
				addFileToSourceProjectTreeNode(srcCode);
			}
		}

		/// <summary>
		/// Receives Line numbers option from preferences and applies to sources editors.
		/// </summary>
		/// <param name="editor"></param>
		private void UpdatePreference(SourceEditor editor)
		{
			// AddEditor returns null for a name already in the project, so a null editor can reach
			// this method.
			if (editor != null)
			{
				editor.TextEditor.ShowLines = BELNONOROptions.IsEditorShowLinesEnabled;
			}
		}

		//**********************************
		private void addMPASM(string sourceFile, bool assemblySource, bool debugListSource)
		{
			// Keys the editor by its lower-cased display name, unlike AddEditor, and makes it the
			// main, current and active source. A key already in the collection makes
			// Collection.Add throw.
			SourceEditor srcCode = null;
			srcCode = new MPASMEditor(this, Solution.SolutionDirectory, sourceFile);

			sourceMain = srcCode;
			this.sourceFiles.Add(srcCode, (srcCode.getDisplayName()).ToLower() , null, null);
			theCurrentEditor = srcCode.TextEditor;

			sourceMain = srcCode;
			currentSource = srcCode;

			TabPage sourceTab = new TabPage();
            sourceTab.Text = srcCode.getDisplayName() + "    ";
			// When both flags are set the ".lst" icon wins, as it is assigned last.
			if (assemblySource)
			{
                sourceTab.ImageKey = ".asm";
			}
			if (debugListSource)
			{
                sourceTab.ImageKey = ".lst";
			}
			sourceTab.Controls.Add(srcCode.getEditor());
			srcTab.TabPages.Add(sourceTab);
			sourceTab.Tag = srcCode;
		}
		//**********************************
		public void update(SourceEditor src)
		{
			// Every tab tagged with src gets the editor's current display name.
			foreach (TabPage tp in srcTab.TabPages)
			{
				if (tp.Tag == src)
				{
					tp.Text = src.getDisplayName() + "    "; // add space to list
				}
			}
		}
		//**********************************
		public void remove(SourceEditor editor)
		{
			// VB Collection indices start at 1, so i counts from 1 to match the entry; the loop
			// stops right after Remove because the collection just changed.
			int i = 1;
			foreach (SourceEditor srcCode in sourceFiles)
			{
				if (srcCode == editor)
				{
					sourceFiles.Remove(i);
					break;
				}
				i += 1;
			}
			i = 1;

			// The first tab tagged with this editor is removed from the tab control.
			foreach (TabPage page in srcTab.TabPages)
			{
				if (page.Tag == editor)
				{
					srcTab.TabPages.Remove(page);
					break;
				}
			}
		}
		//**********************************



		public BELNONOREditor CurrentEditor
		{
			get
			{
				return theCurrentEditor;
			}
			set
			{
				// Setting the same editor does nothing. A new editor, which must not be null,
				// updates currentSource from its Source, brings its tab forward and, unless an
				// undo is being replayed, makes this sheet the current design sheet.
				if (theCurrentEditor != value)
				{
					theCurrentEditor = value;
					currentSource = (SourceEditor) theCurrentEditor.Source;
					ShowSourceEditor(currentSource);
					if (!(BELNONORCore.BELNONORApp.Undoing))
					{
						BELNONORApp.SelectCurrentDesignSheet(this, null);
					}
				}
			}
		}
		public ErrorListView DebugMessages
		{
			get
			{
				return messageView;
			}
		}
		//**********************************
		private LornedexApp createDebugJVM()
		{
			// getRunnable runs as the first constructor argument, so a successful load sets
			// thedebugee and myDebugProvider before the document, local-variable and stack-trace
			// views read them.
			LornedexApp mrunner;
			mrunner = new LornedexApp(getRunnable(), stdOutputView);
			this.DebugViewer.attachView(new DebugViewer.LornedexDebugDocView(this.DebugProvider, this.Debugee, Solution.SolutionDirectory.LocalPath));
			// The local-variable view is kept in a variable so the stack-trace view can be given
			// it as well.
			DebugViewer.LornedexLocalVariableView localView = new DebugViewer.LornedexLocalVariableView(this.DebugProvider, this.Debugee);
			this.DebugViewer.attachView(localView);
			this.DebugViewer.attachView(new DebugViewer.LornedexStackTraceView(this.DebugProvider, this.Debugee, this, localView));
			return mrunner;
		}
		//**********************************
		public LornedexApp createLornedexApp()
		{
			LornedexApp mrunner;
			// MPASM projects only hook standard output into Exec and get a parameterless
			// LornedexApp; ARDUINO gets the debug JVM; BELNONOR and DROIDINO get the debug JVM
			// plus a connection view; any other language gets null.
			switch (Language)
			{
				case LANGUAGE_MPASM:
					BELNONORApp.Exec.addStdOutListener(stdOutputView);
					mrunner = new LornedexApp();
					//use stub runner
					break;

				case LANGUAGE_ARDUINO:

					mrunner = createDebugJVM();
					break;

				case LANGUAGE_BELNONOR:
				case LANGUAGE_DROIDINO:
					{
						LornedexApp locRunner;
						locRunner = createDebugJVM();
                        this.DebugViewer.attachView(new DebugViewer.WelviNexConnectionView(null, null));
						mrunner = locRunner;
						break;
					}
				default:
					mrunner = null;
					break;
			}

			return mrunner;
		}
		//**********************************
		public v.JVMRunner getRunnable()
		{
			// The runner is given every source path, the project's extended name, the solution
			// directory, DebugMode and the current compiler service.
			v.JVMRunner runnable = new v.JVMRunner(this.BELNONORApp, this.getSourceFiles().ToArray(), this.getProjectExtendedName, Solution.SolutionDirectory.LocalPath, this.BELNONORApp.Exec, DebugMode, appEngine);
            // Only a successful Load publishes the debugee and source-info provider; on failure
            // both fields keep their previous values and null is returned.
            if (runnable.Load())
            {
                // After the fields are set, only the first editor in the 1-based collection,
                // sourceFiles[1], is handed the debugee and the debug viewer here.
                thedebugee = runnable.Debugee;
                this.myDebugProvider = runnable.DebugSourceInfo;
                ((SourceEditor)this.sourceFiles[1]).attachDebugee(this.thedebugee, theDebugViewer);
                return runnable;
            }
			return null;
		}
		//**********************************
		public IDebugSourceInfoProvider DebugProvider
		{
			get
			{
				IDebugSourceInfoProvider res;
				// A MicrochipCodeGen, created by buildMPASM, supplies source info; otherwise the
				// provider set by getRunnable or AttachDebugee is returned, which may be null.
				if (theCodeGenerator != null && theCodeGenerator is MicrochipCodeGen)
				{
					res = ((MicrochipCodeGen) theCodeGenerator).DebugProvider();
				}
				else
				{
					res = myDebugProvider;
				}
				return res;
			}
		}

		private void deleteSelectedDesignObjects()
		{
            // Items are gathered first and removed after the loop, since removing from Items while
            // enumerating SelectedItems would change the collection being walked. Items with no
            // Tag, such as the default MODE_DEBUG entry, stay.
            ArrayList removeThese = new ArrayList();
			foreach (System.Windows.Forms.ListViewItem item in objectList.SelectedItems)
			{
				Core.Properties props = (Core.Properties) item.Tag;
				if (props != null)
				{
					removeThese.Add(item);
					theDesignObjects.Remove(props);
				}
			}
			foreach (System.Windows.Forms.ListViewItem item in removeThese)
			{
				objectList.Items.Remove(item);
			}

		}

		public override void Delete()
		{
			// While the design object list has focus, Delete removes objects rather than editing
			// source text.
			if (objectList.Focused)
			{
				deleteSelectedDesignObjects();
			}
			else if (theCurrentEditor != null)
			{
				theCurrentEditor.Delete();
			}
		}


		public override void Copy()
		{
			if (theCurrentEditor != null)
			{
				theCurrentEditor.Copy();
			}
		}

		public override void Paste()
		{
			if (theCurrentEditor != null)
			{
				theCurrentEditor.Paste();
			}
		}

      public void UpdateAutoApp(string srcPre, string srcPost)
      {
         // Only BELNONOR projects, and only when the current editor is empty or holds exactly
         // srcPre; any other text is left as it is. A current editor must be set.
         if (String.Compare(Language, LANGUAGE_BELNONOR, false) == 0)
         {
            var src = theCurrentEditor.SourceText;
            if (String.Compare(src, "", false) == 0 | String.Compare(src, srcPre, false) == 0)
            {
               theCurrentEditor.SourceText = srcPost;
            }
         }
      }

        public override void Cut()
		{
			if (theCurrentEditor != null)
			{
				theCurrentEditor.Cut();
			}
		}

		public override void SelectAll()
		{
			if (theCurrentEditor != null)
			{
				theCurrentEditor.SelectAll();
			}
		}

		public override void Undo()
		{
			if (theCurrentEditor != null)
			{
				theCurrentEditor.Undo();
			}
		}

		public override void Redo()
		{
			if (theCurrentEditor != null)
			{
				theCurrentEditor.Redo();
			}
		}
        //**********************************
        public override string Extension
		{
			get
			{
				// SourceCodeProjectName strips this suffix from DisplayName.
				return ".SRC";
			}
		}
		//**********************************
		private System.Windows.Forms.ImageList createImageListResource()
		{

			System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
			imageList.TransparentColor = Color.Magenta; // pink replaces transparent

			// Keys are file extensions; AddEditor and addMPASM set each TabPage's ImageKey to the
			// same strings to pick these icons.
			imageList.Images.Add(".java", BELNONORCore.getEmbeddedBitmap("Tree_JavaSourceFile.bmp"));
			imageList.Images.Add(".asm", BELNONORCore.getEmbeddedBitmap("Tree_MPASMSourceFile.bmp"));
			imageList.Images.Add(".lst", BELNONORCore.getEmbeddedBitmap("Tree_MPASMLST.bmp"));
			imageList.Images.Add(".vb", BELNONORCore.getEmbeddedBitmap("Tree_VBSourceFile.bmp"));
			imageList.Images.Add(".ino", BELNONORCore.getEmbeddedBitmap("Tree_ARDUINOSourceFile.bmp"));
			imageList.Images.Add(".h", BELNONORCore.getEmbeddedBitmap("Tree_CHEADERSourceFile.bmp"));
			return imageList;
		}
		//**********************************
		public delegate void notifyHaltCallback();

		public override void notifyHalt()
		{
			// Halt notices can arrive from a debugee thread, so the call is re-run synchronously
			// on the thread that owns the editor panel and this invocation returns.
			if (editor.InvokeRequired)
			{
				notifyHaltCallback d = notifyHalt;
				editor.Invoke(d, new object[] { });
				return;
			}
			// Nothing is shown unless both a debugee and a source-info provider are present.
			if ((thedebugee != null) & (myDebugProvider != null))
			{
				IDebugSourceInfoProvider sourceInfoProvider = DebugProvider;
				theDebugViewer.notifyHalt(thedebugee);
				// The PC is mapped to a source file path, then reduced to the bare file name that
				// keys sourceFiles.
				string sourceFile = sourceInfoProvider.SourceFileFromPC(thedebugee.PC);
				sourceFile = BELNONORCore.removePath(ref sourceFile);
				BELNONORCore.BELNONORApp.SelectCurrentDesignSheet(this, null);
				debugToolbar.SourceProject = (this);
				state_ = 2;
				debugToolbar.setEnables(2);
				// A PC inside a file outside the project still selects the sheet and enables the
				// toolbar, but no line is marked.
				if (sourceFiles.Contains(sourceFile))
				{
					var nextEditor = ((SourceEditor) sourceFiles[sourceFile]).TextEditor;
					if (nextEditor != theCurrentEditor)
					{
						// Changing CurrentEditor also updates currentSource, which the marker
						// calls below use.
						this.CurrentEditor = nextEditor;
					}
					if ((SourceEditor) theCurrentEditor.Source != null)
					{
						currentSource.notifyHalt();
						currentSource.setCurrentLineToPC(thedebugee.PC);
						debugToolbar.setEnables(2);
					}
				}
			}
		}

		//****************************
		public override void updateNewProjectPointers(string newSrcProjectName, string oldSrcProjectName)
		{
			// Failures while rewriting are ignored and leave the value as it was.
			if (ptyCodeGenerator != null)
			{
				try
				{
					if (ptyCodeGenerator.Value != null)
					{
						// Every "[old]" in the code generator value becomes "[new]", e.g. a value
						// holding "[Motor]" becomes "[Drive]" when Motor is renamed to Drive.
						string text = ptyCodeGenerator.Value.Replace("[" + oldSrcProjectName + "]", "[" + newSrcProjectName + "]");
						ptyCodeGenerator.Value = text;
					}
				}
				catch (Exception ex)
				{
				}
			}
		}

		public delegate void ShowSourceEditorCallback(SourceEditor src);

		private void ShowSourceEditor(SourceEditor src)
		{
			// Calls from other threads are re-run on the tab control's thread before touching the
			// tabs.
			if (srcTab.InvokeRequired)
			{
				ShowSourceEditorCallback d = ShowSourceEditor;
				srcTab.Invoke(d, new object[] {src});
				return;
			}

			// A tab control's Controls are its TabPages; the page tagged with src is selected only
			// when it is not already selected.
			foreach (TabPage tab in srcTab.Controls)
			{
				if (tab.Tag == src)
				{
					if (tab != srcTab.SelectedTab)
					{
						srcTab.SelectedTab = (tab);
					}
				}
			}

		}

		//*****************************************

		public override void StopSim()
		{
			// The debugee is stopped before the views are cleared and each editor detached, and
			// the field is nulled last because detachDebugee still needs it; without a debugee
			// nothing happens.
			if (thedebugee != null)
			{
				thedebugee.stop();
				theDebugViewer.ClearViews();
				foreach (SourceEditor editor in sourceFiles)
				{
					editor.detachDebugee(thedebugee, this.theDebugViewer);
				}
				thedebugee = null;
			}
		}

		public DebugViewer.DebugViewCtrl DebugViewer
		{
			get
			{
				return theDebugViewer;
			}
		}


		public IDebugee Debugee
		{
			get
			{
				return thedebugee;
			}
		}

        public override void AttachDebugee(IDebugee debugee)
        {
            // A null debugee is ignored and leaves the current one in place.
            if (debugee != null)
            {
                thedebugee = debugee;
                theDebugViewer.ClearViews();
				// MPASM projects need a code generator to map lines: without one the debugee is
				// stored and the views cleared, but no editor is attached and the toolbar is left
				// as it was.
				if (String.Compare(Language, LANGUAGE_MPASM, false) == 0)
                {
					if (theCodeGenerator == null)
					{
						return;
					}
					theCodeGenerator.AttachDebugee(debugee, theDebugViewer, this);
					myDebugProvider = theCodeGenerator.DebugProvider();
					// The generator's line-to-PC table is merged into sourceLinePCMarkers, where
					// repeated PCs are skipped.
					appendSourceCodeLine2PC(myDebugProvider.AllSourceLinePC);
					foreach (SourceEditor editor in sourceFiles)
					{
						editor.attachDebugee(debugee, theDebugViewer);
					}
					appendSourceCodeLine2PC(myDebugProvider.AllSourceLinePC);
				}
				else
				{
					// Other languages attach the debugee to every editor without touching the PC
					// set.
					foreach (SourceEditor editor in sourceFiles)
					{
						editor.attachDebugee(debugee, this.theDebugViewer);
					}
				}
                // Every language that gets here gives the debugee the collected PC set and enables
                // the toolbar at level 2.
                debugee.SourceMap = GetSourceCode2PC();
                debugToolbar.SourceProject = (this);
                this.debugToolbar.Debugee = (debugee);
                debugToolbar.setEnables(2);
			}
		}

		private string DLLName
		{
			get
			{
				// A sheet named "Proj.SRC" gives "OpenBELNONOR_Proj".
				return "OpenBELNONOR_" + SourceCodeProjectName;
			}
		}

		public string LinkedCodeGenerator
		{
			get
			{
				return ptyCodeGenerator.Value;
			}
		}

		private bool generateCode()
		{
			bool outOk;
			// Only ARDUINO projects with a code generator build here; every other case returns
			// false.
			if (String.Compare(Language, LANGUAGE_ARDUINO, false) == 0)
			{
				if (theCodeGenerator != null)
				{
					outOk = theCodeGenerator.Build(getSourceFiles(), "", new IDebugView[]{DebugMessages, lornedexClasses, lornedexStats}, new string[] {theTargetName});
				}
				else
				{
					outOk = false;
				}
			}
			else
			{
				outOk = false;
			}
			return outOk;

		}
		private string createTargetJavaClassNames(List<string> files, List<string> targetClasseNames, Microsoft.VisualBasic.Collection targetJavaSourceFiles)
		{
			string src = "";
			// For each source: record the file, record the expected class file, delete any old
			// class file, and append the path in quotes with a trailing space, so ["a.java",
			// "b.java"] gives "\"a.java\" \"b.java\" ".
			foreach (string file in files)
			{
				targetJavaSourceFiles.Add(file);
				string classFile = "";
                // Boogie sources compile from .belnonor, other projects from .java. Each yields a
                // .class file beside the source.
                if (IsBoogie)
				{
					classFile = file.Replace(".belnonor", ".class");
				}
				else
				{

                    classFile = file.Replace(".java", ".class");
				}
				targetClasseNames.Add(classFile);
				// Removing the stale class file lets showErrors treat a class file that exists
				// after compiling as proof that compile produced it.
				if (File.Exists(classFile))
				{
					File.Delete(classFile);
				}
				src = src + "\"" + file + "\" ";
			}

			return src;
		}
		private bool showErrors(List<string> targetClassFile, Microsoft.VisualBasic.Collection targetJavaSourceFiles, string output, Core.BuildInfo info, ISourceMap srcmap)
		{
			// The source map is built from the compiled sources in order, and the error list is
			// cleared before checking.
			SourceMap srcmapImpl = new SourceMap();
			srcmapImpl.append(targetJavaSourceFiles);
			messageView.clear();
			bool errorShown = false;
			// Any expected class file missing after the compile marks a failure and shows the
			// parsed compiler output; the return value is true when any is missing.
			foreach (string classFile in targetClassFile)
			{
				if (!File.Exists(classFile))
				{
					messageView.ShowErrors(parseJaninio(output, srcmap), srcmapImpl);
					errorShown = true;
				}
			}
			return errorShown;
		}


		/// <summary>
		/// Cached result of the .NET check; checkedDotNet makes the registry read and its message
		/// box happen at most once per sheet.
		/// </summary>
		bool dotNetOK = false;
		bool checkedDotNet = false;

        /// <returns>does the users .net installation meet requirements?
        /// </returns>
        private bool CheckIfBoojayDotNetRequirementsOk()
		{
			if (!checkedDotNet)
			{

				// The first three characters of the Version value are parsed with the invariant
				// culture, e.g. "4.8.03761" gives 4.8 and passes, while "4.0.30319" gives 4.0 and
				// fails. A missing key leaves dotNetOK false.
				var regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client");
				if (regKey != null)
				{
					var version = regKey.GetValue("Version").ToString();
					var versionString = version.Substring(0, 3);

					double ver = Convert.ToDouble(versionString, System.Globalization.CultureInfo.InvariantCulture);
					dotNetOK = ver >= 4.5;
				}
				if (!dotNetOK)
				{
					Interaction.MsgBox("Boojay requires .NET 4.5 to be installed", MsgBoxStyle.Information, "Boojay Dependencies");
				}
				checkedDotNet = true;
			}
			return dotNetOK;
		}

		public bool programDevice(string lornedex, List<string> files, Core.BuildInfo info)
		{
			// A compiler service is created only when none exists; for BELNONOR projects build,
			// called just below, replaces it with its own instance, which CompileBinary then uses.
			if (appEngine == null)
			{
				appEngine = new AppEngine.JavaCompilerService();
			}
			// BELNONOR projects are compiled locally first; a local failure stops before cloud
			// compiling.
			if ((String.Compare(this.Language, LANGUAGE_BELNONOR, false) == 0) && (build(BELNONORApp.Options.LornedexSDK, files, info) == null))
			{
				return false;
			}

			// Status label text tracks each stage of the compile.
			BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel("Cloud Compiling..");

			List<string> targetBinaryFiles = new List<string>();
			var jitFiles = new Microsoft.VisualBasic.Collection();
			// Expected class names are gathered and old class files deleted, so showErrors can
			// tell which outputs the compile produced.
			createTargetJavaClassNames(files, targetBinaryFiles, jitFiles);
			// Status 1 is success, 2 compiler errors, 3 unlicensed and anything else an unknown
			// failure; each failure sets the status label and returns false before the device is
			// touched.
			int status = appEngine.CompileBinary(files, BELNONORApp.Token, BELNONORApp.Licenses);
			if (status == 2)
			{
				BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel("Compiler Errors");
				showErrors(targetBinaryFiles, jitFiles, appEngine.CompilerErrors, info, appEngine.SourceMap);
				return false;
			}
			else if (status == 3)
			{
				BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel("Compiler Unlicensed");
				this.DebugMessages.AppendError("Unlicensed");
				return false;
			}
			else if (status != 1)
			{
				BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel("Uknown Error Compiling");
				this.DebugMessages.AppendError("Uknown Error Compiling");
				return false;
			}
			BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel("Compiled OK.");


			// Programming starts only after a successful compile; its status events update the
			// status label or progress bar through prog_NotifyProgrammingStatusEvent.
			USB.LornedexIO.LornedexProgrammer prog = new USB.LornedexIO.LornedexProgrammer();
			prog.NotifyProgrammingStatusEvent += this.prog_NotifyProgrammingStatusEvent;
			prog.Program();
			messageView.ShowErrors(null, null);
			return true;


		}

		public void prog_NotifyProgrammingStatusEvent(object sender, System.EventArgs e)
		{
			// process Programming status...
			ProgrammingNotificationEventArgs progStatus = (ProgrammingNotificationEventArgs) e;
			// e must be a ProgrammingNotificationEventArgs. A non-null StatusUpdate goes to the
			// status label, and only "Device Closed OK" with openTerminalOnCloseDevice set opens
			// the terminal; a null StatusUpdate means a progress report.
			int progress = progStatus.Progress;
			string statusString = progStatus.StatusUpdate;
			if (statusString != null)
			{
				BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel(statusString);
				if ((String.Compare(statusString, "Device Closed OK", false) == 0) & openTerminalOnCloseDevice)
				{
					BELNONORCore.BELNONORApp.MainForm.UpdateStatusLabel("Opening Terminal..");
					this.stdOutputView.OpenTerminal();
				}
			}
			else
			{
				BELNONORCore.BELNONORApp.MainForm.UpdateProgress(progress);
			}
		}

		private List<string> ReadLines(string source)
		{
			// StringReader.ReadLine splits on \r\n, \n or \r and returns null at the end, so
			// "a\r\nb\n" gives ["a", "b"] and an empty string gives an empty list.
			var reader = new StringReader(source);
			var lines = new List<string>();
			while(true)
			{
				string line = reader.ReadLine();
				if(line == null) break;
				lines.Add(line);
			}
			return lines;
		}

		public List<AppEngine.SourceInfo> CreateFileInfo()
		{
			getSourceFiles();
			var fileInfo = new List<AppEngine.SourceInfo>();

			foreach (SourceEditor srcEditor in sourceFiles)
			{
                var info = new AppEngine.SourceInfo();
                // Name is the text before the first '.', so "Blink.test.java" gives "Blink";
                // Source is the editor's current text split into lines, not the file on disk.
                info.Name = srcEditor.SourceName.Split('.')[0];
                info.FileLocation = srcEditor.SourceURI.LocalPath;
				string source = srcEditor.TextEditor.SourceText;
                info.Source = ReadLines(source);
                fileInfo.Add(info);
			}

			return fileInfo;
		}

		public void HighlightSyntaxErrors(System.CodeDom.Compiler.CompilerErrorCollection compilerErrors)
		{
			// Only Boogie editors mark errors in their own text; the full list still goes to the
			// message view.
			foreach (SourceEditor srcEditor in sourceFiles)
			{
				if (srcEditor is BoogieEditor)
				{
					((BoogieEditor) srcEditor).HighlightSyntaxErrors(compilerErrors);
				}
			}

			messageView.ShowErrors(compilerErrors, null);

		}

		public void ExportBELNONORProxy()
		{
			// Builds first and returns quietly on failure, since BuildRuntime has already reported
			// its errors.
			var info = new BELNONOR.Core.BuildInfo(BELNONORApp, Target, 8);
			if (!BuildRuntime(info))
			{
				// there are several reasons why this may fail.
				return;
			}

			// ExportRPC gets the compiler service, every source path, the solution directory and
			// "115200"; a returned path to an existing file is opened by the desktop, and anything
			// else does nothing.
			string msg = v.JVMRunner.ExportRPC(BELNONORApp, appEngine, getSourceFiles().ToArray(), Solution.SolutionDirectory.LocalPath, "115200");
			if (msg != null && File.Exists(msg))
			{
				BELNONORCore.OpenWithDesktop(msg);
			}


		}

		public List<string> build(string lornedex, List<string> files, BELNONOR.Core.BuildInfo info)
		{
			List<string> targetBinaryFiles;
			// Boogie projects are not compiled here; returning null reads as a failure to callers
			// that test for null.
			if (isBoogieProject)
			{
				return null;
			}
			targetBinaryFiles = new List<string>();

			var jitFiles = new Microsoft.VisualBasic.Collection();


            // A DROIDINO project also compiles R.java from the solution directory when it exists;
            // the path is added to the caller's own list, so the caller sees it too.
            if ((String.Compare(Language, LANGUAGE_DROIDINO, false) == 0) && System.IO.File.Exists(BELNONORApp.SolutionDirectory.LocalPath + "R.java"))
            {
                files.Add(BELNONORApp.SolutionDirectory.LocalPath + "R.java");
            }

            string targetJavaSources = createTargetJavaClassNames(files, targetBinaryFiles, jitFiles);

			// lornedex gains a trailing backslash, e.g. "C:\sdk" becomes "C:\sdk\"; only the local
			// copy changes.
			if (!lornedex.EndsWith((@"\")))
			{
				lornedex = lornedex + @"\";
			}

			// A fresh compiler service per build, so CompilerErrors and SourceMap below belong to
			// this compile.
			appEngine = new AppEngine.JavaCompilerService();

			// Status codes match programDevice: 1 success, 2 compiler errors, 3 unlicensed,
			// anything else unknown.
			int status = appEngine.CompileJavaClassFile(files, BELNONORCore.BELNONORApp.LicenseManager.DefaultProvider, BELNONOROptions.IsBELNONORProxyEnabled, null);
			if (status == 2)
			{
				showErrors(targetBinaryFiles, jitFiles, appEngine.CompilerErrors, info, appEngine.SourceMap);
				return null;
			}
			else if (status == 3)
			{
				this.DebugMessages.AppendError("Unlicensed");
				return null;
			}
			else if (status != 1)
			{
				this.DebugMessages.AppendError("Uknown Error Compiling");
				return null;
			}
			messageView.ShowErrors(null, null);
			// On success the expected class file paths come back in the same order as files.
			return targetBinaryFiles;
		}

		private string getAndroidResource()
		{
			return "";
		}

		private string getAndroidWelvinexAppId()
		{
			return "";
		}
		private System.CodeDom.Compiler.CompilerErrorCollection parseJikesMessage(string output)
		{
			// Reads the output line by line, remembering the last file name and line number seen;
			// lines starting with "***" become errors at that file and line, column 1.
			System.CodeDom.Compiler.CompilerErrorCollection errors = new System.CodeDom.Compiler.CompilerErrorCollection();
			StringReader reader = new StringReader(output);
			string fname = "";
			string[] typeNames = new string[]{"semantic errors compiling ", "semantic error compiling "};
			string message;
			int line = 0;
			do
			{
				message = reader.ReadLine();
				if (message == null)
				{
					break;
				}

				if (message.StartsWith("***"))
				{
					System.CodeDom.Compiler.CompilerError error = new System.CodeDom.Compiler.CompilerError(fname, line, 1, System.Convert.ToString(1), message);
					errors.Add(error);

				}
				else
				{
					int i = 0;
					do
					{
						// A line containing either phrase after its first character sets fname
						// from the text after it, dropping one leading and two trailing
						// characters: "... semantic error compiling \"Blink.java\":" gives
						// "Blink.java".
						int n = message.IndexOf(typeNames[i]);
						if (n > 0)
						{
							fname = message.Substring(n + typeNames[i].Length);
							fname = fname.Substring(1, fname.Length - 3);
						}
						i += 1;
					} while (i <= 1);
					// A line whose seventh character is '.' and whose first six are spaces or
					// digits sets the line number, e.g. "    12. x = 1;" gives 12.
					if (message.IndexOf(".") == 6)
					{
						bool linenumber = true;
						int x = 0;
						do
						{
							char c = message[x];
							// Each character is compared as a one-character string, so a digit is
							// anything sorting between "0" and "9".
							if (String.Compare(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(c), " ", false) != 0 && !((String.Compare(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(c), "0", false) >= 0) & (String.Compare(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(c), "9", false) <= 0)))
							{
								linenumber = false;
								break;
							}
							x += 1;
						} while (x <= 5);
						if (linenumber)
						{
							line = System.Convert.ToInt32(Math.Round(Conversion.Val(message.Substring(0, 6))));
						}
					}
				}
			} while (true);
			return errors;
		}

		private System.CodeDom.Compiler.CompilerErrorCollection createErrorCollection(string msg)
		{
			System.CodeDom.Compiler.CompilerErrorCollection errors = new System.CodeDom.Compiler.CompilerErrorCollection();
			System.CodeDom.Compiler.CompilerError error = new System.CodeDom.Compiler.CompilerError("", 0, 0, System.Convert.ToString(0), msg);
			errors.Add(error);
			return errors;
		}

		private System.CodeDom.Compiler.CompilerErrorCollection ConvertErrors(List<ICompilerError> errorMap)
		{
			// One CodeDom error per compiler error, keeping file, line, column and description,
			// each with error number "1".
			var errors = new System.CodeDom.Compiler.CompilerErrorCollection();

			foreach (ICompilerError compilerError in errorMap)
			{
				var error = new System.CodeDom.Compiler.CompilerError(compilerError.File, compilerError.Line, compilerError.Column, System.Convert.ToString(1), compilerError.Description);
				errors.Add(error);
			}

			return errors;
		}

		private System.CodeDom.Compiler.CompilerErrorCollection parseJaninio(string output, ISourceMap sourceMap)
		{
			System.CodeDom.Compiler.CompilerErrorCollection errors = new System.CodeDom.Compiler.CompilerErrorCollection();
			StringReader reader = new StringReader(output);
			string fname = "";
			int line = -1;
			string errorMessage = "";
			do
			{
				string temp = reader.ReadLine();
				if (temp == null)
				{
					break;
				}

				// Only lines starting with the CompileException prefix become errors; other output
				// lines are skipped.
				if (temp.StartsWith("org.codehaus.commons.compiler.CompileException:"))
				{


					temp = temp.Substring("org.codehaus.commons.compiler.CompileException:".Length);

					int n = temp.IndexOf(":");
					int column;
					if (n == -1)
					{
						line = 1;
						column = 1;
						errorMessage = temp;
					}
					else
					{
						try
						{
							errorMessage = temp.Substring(n + 1);
							temp = temp.Substring(0, n);
							string[] pieces = temp.Split(new char[]{','});
							line = System.Convert.ToInt32(pieces[1].Substring(6));
							column = System.Convert.ToInt32(pieces[2].Substring(8));
						}
						catch (Exception ex)
						{
							line = 0;
							column = 0;
						}
					}
					// The reported line refers to the compiled source; the source map turns it
					// back into the original file and line, and a null file name becomes empty.
					fname = sourceMap.getOriginalSourceFileFromJavaSourceLine(line);
					line = sourceMap.getOriginalSourceLineFromJavaSourceLine(line);
					if (string.Compare(fname, null, false) == 0)
					{
						fname = "";
					}
					System.CodeDom.Compiler.CompilerError error = new System.CodeDom.Compiler.CompilerError(fname, line, column, System.Convert.ToString(1), errorMessage);
					errors.Add(error);
				}
			} while (true);
			return errors;
		}
		private System.CodeDom.Compiler.CompilerErrorCollection parseECJMessage(string output)
		{
			System.CodeDom.Compiler.CompilerErrorCollection errors = new System.CodeDom.Compiler.CompilerErrorCollection();
			StringReader reader = new StringReader(output);
			string fname = "";
			int line = -1;

			string[] typeNames = new string[]{"semantic errors compiling ", "semantic error compiling "};
			string errorMessage = "";
			string message;
			do
			{
				message = reader.ReadLine();
				if (message == null)
				{
					break;
				}

				if (message.StartsWith("----------"))
				{
					message = reader.ReadLine();
					if (message.Contains("ERROR in "))
					{
						int n = message.IndexOf("ERROR in ") + 9;
						int m = message.IndexOf(".java");
						fname = message.Substring(n, m - n + 5);
						n = message.IndexOf("at line ") + 8;
						m = message.IndexOf(")", n);
						line = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(message.Substring(n, m - n));
						// Three lines are read and only the third is kept as the message.
						errorMessage = reader.ReadLine();
						errorMessage = reader.ReadLine();
						errorMessage = reader.ReadLine();
						System.CodeDom.Compiler.CompilerError error = new System.CodeDom.Compiler.CompilerError(fname, line, 1, System.Convert.ToString(1), errorMessage);
						errors.Add(error);
					}
				}
			} while (true);
			return errors;
		}
		private string[] getBreakPointFilesNames()
		{
			// One break source name per editor, in collection order.
			string[] files = new string[sourceFiles.Count - 1 + 1];
			int i = 0;
			foreach (SourceEditor editor in sourceFiles)
			{
				files[i] = editor.BreakSourceName;
				i = i + 1;
			}
			return files;
		}

        private string BuildDirectory()
        {
            return BELNONORCore.BELNONORApp.TempDirectory.LocalPath + "build";
        }

        private List<string> getSourceFiles()
        {
            // Local paths of every editor's source in collection order; build, getRunnable and
            // ExportBELNONORProxy take their file lists from here.
            var files = new List<string>();
            foreach (SourceEditor fn in sourceFiles)
            {
                files.Add(fn.SourceURI.LocalPath);
            }

            return files;
        }

		private bool IsBoogie
		{
			get
			{
				return isBoogieProject;
			}
		}
		private string getTargetName()
		{
			string microName = DisplayName;
			// Looks for a breadboard component whose Project property is "[project]sheet", e.g.
			// "[Robot]Motor"; only the first match is used.
			string designV = "[" + Project.DisplayName + "]" + microName;
			var target = Solution.FindComponentProperty(DESIGN_SHEET_TYPE_BREADBOARD, "Project", designV);
			string Constraints = null;
			if (target.Count != 0)
			{
                string temp = ((Core.Component) target[0]).Name;
				// Only PIC micro components give a target, e.g.
				// "belnonor.componentImpl.PICMICROS.PIC16F84_x" becomes "16F84". Anything else leaves
				// null.
				if (temp.StartsWith("belnonor.componentImpl.PICMICROS"))
				{
					temp = temp.Substring("belnonor.componentImpl.PICMICROS.PIC".Length);
					int c = temp.IndexOf("_");
					if (c > 0)
					{
						temp = temp.Substring(0, c);
					}
					Constraints = temp;
				}
			}
			return Constraints;
		}

        private string[] getLibraries(string[] srcFiles, ref string constants)
        {

            return null;
        }

		private void saveChangesBeforeBuild()
		{
            // With a debug package as source nothing is saved.
            if (debugPackageSource == null)
            {
                System.Uri projectDirectory = Project.ProjectDirectory;
                // Template solutions and projects without a directory save their sources to the
                // temp directory instead.
                if (BELNONORCore.BELNONORApp.CurrentSolution.Template | projectDirectory == null)
                {
                    projectDirectory = BELNONORCore.BELNONORApp.TempDirectory;
                }
                foreach (SourceEditor item in sourceFiles)
                {
                    item.save(projectDirectory);
                }
            }
		}

		bool IsPicMicroLicensed(string target)
		{
			bool function;
			// A null or one-character target is reported as "Unknown Target" without consulting
			// any licence.
			if (target == null)
			{
				target = "Unknown Target";
			}
			else if (target.Length < 2)
			{
				target = "Unknown Target";
			}
			else
			{
				// The first two characters of theTargetName pick the licence, e.g. "16F84" checks
				// the PIC16 licence; any other prefix is reported as "Unknown? " plus the target.
				string picType = theTargetName.Substring(0, 2);

				switch (picType)
				{
					case "12":
						if (((BELNONOR.Core.BELNONORApplicationX)BELNONORApp).LicenseManager.IsPIC12Licensed)
						{
							function = true;
						}
						else
						{
							// Every refusal clears the message view and shows one error naming the
							// target.
							messageView.clear();
							messageView.ShowErrors(createErrorCollection("Runtime not licensed for PICMicro : " + target), null);
							function = false;
						}
						return function;
					case "16":
						if (((BELNONOR.Core.BELNONORApplicationX)BELNONORApp).LicenseManager.IsPIC16Licensed)
						{
							function = true;
						}
						else
						{
							messageView.clear();
							messageView.ShowErrors(createErrorCollection("Runtime not licensed for PICMicro : " + target), null);
							function = false;
						}
						return function;
					case "18":
						if (((BELNONOR.Core.BELNONORApplicationX)BELNONORApp).LicenseManager.IsPIC18Licensed)
						{
							function = true;
						}
						else
						{
							messageView.clear();
							messageView.ShowErrors(createErrorCollection("Runtime not licensed for PICMicro : " + target), null);
							function = false;
						}
						return function;
				}
				target = "Unknown? " + target;
			}
			messageView.clear();
			messageView.ShowErrors(createErrorCollection("Runtime not licensed for PICMicro : " + target), null);
			return false;
		}
		bool buildMPASM()
		{
			bool buildOk;
			// No PIC component on the breadboard means nothing to build and counts as success.
			theTargetName = getTargetName();
			if (theTargetName == null)
			{
				buildOk = true;
			}
			else if (IsPicMicroLicensed(theTargetName))
			{
				// A licensed target gets a new MicrochipCodeGen, which afterwards also supplies
				// DebugProvider and line-to-PC tables for AttachDebugee.
				theCodeGenerator = new MicrochipCodeGen(Project);
				buildOk = theCodeGenerator.Build(getSourceFiles(), "", new IDebugView[] {DebugMessages, lornedexClasses, lornedexStats}, new string[] {theTargetName});
			}
			else
			{
				buildOk = false;
			}
			return buildOk;
		}
		//**********************************
		public override bool BuildRuntime(BELNONOR.Core.BuildInfo info)
		{
			// Sources are saved before the pass check, so every pass writes the editors to disk.
			saveChangesBeforeBuild();
			bool success = true;
			bool outOk;
			if (!info.IsFirstPass)
			{
				// we assume java compiler can sort them out
				outOk = true;
			}
			else
			{
				List<string> files = getSourceFiles();
				string a = this.Language;
				// MASM or MPASM use the PIC build; BELNONOR, DROIDINO and ARDUINO compile locally;
				// sketch and other languages succeed without building. String.Compare here is
				// case-sensitive and culture-sensitive.
				if (String.Compare(a, "MASM") == 0 || String.Compare(a, LANGUAGE_MPASM) == 0)
				{
					outOk = buildMPASM();
				}
				else if (String.Compare(a, LANGUAGE_BELNONOR) == 0)
				{
					outOk = build(BELNONORApp.Options.LornedexSDK, files, info) != null;
				}
				else if (String.Compare(a, LANGUAGE_DROIDINO) == 0)
				{
					outOk = build(BELNONORApp.Options.LornedexSDK, files, info) != null;
				}
				else if (String.Compare(a, LANGUAGE_ARDUINO_SKETCH) == 0)
				{
					outOk = success;
				}
                else if (String.Compare(a, LANGUAGE_ARDUINO) == 0)
                {
                    // ARDUINO builds use the sheet's display name as the target name.
                    theTargetName = DisplayName;
                    outOk = build(BELNONORApp.Options.LornedexSDK, files, info) != null;
                }
				else
				{
                    outOk = success;
				}
			}
			return outOk;

		}

		private string stripPackage(string name)
		{
			// Keeps the text after the last '.', so "a.b.Motor" gives "Motor"; a name without dots
			// is returned as is.
			int n = name.LastIndexOf(".");
			if (n >= 0)
			{
				name = name.Substring(n + 1);
			}
			return name;
		}

		private string SourceCodeProjectName
		{
			get
			{
				string DisplayName = this.DisplayName;
				// Removes a trailing ".SRC", case-sensitive: "Robot.SRC" gives "Robot", while
				// "Robot.src" stays whole.
				if (DisplayName.EndsWith(".SRC"))
				{
					DisplayName = DisplayName.Substring(0, DisplayName.Length - 4);
				}
				return DisplayName;
			}
		}
		private string createButton(string button)
		{
			// One BUTTON element per component, all with the same icon key.
			string xml = "<BUTTON>\r\n";
			xml = xml + "<ICON>CMOS4K</ICON>\r\n";
			xml = xml + "<DESCRIPTION>" + button + "</DESCRIPTION>\r\n";
			// The display text is the short class name; the class is qualified with the DLL name,
			// e.g. "OpenBELNONOR_Proj.a.B".
			xml = xml + "<CLASS display=\"" + stripPackage(button) + "\">" + DLLName + "." + button + "</CLASS>\r\n";
			xml = xml + "</BUTTON>\r\n";
			return xml;
		}

		private void refreshLibraryXml(Microsoft.VisualBasic.Collection components)
		{
			// The library file sits in AppData and is named after the project, e.g. "Robot.xml";
			// it holds a library header and one toolbox button per component.
			string appDataDir = BELNONORCore.AppData;
			string projectName = SourceCodeProjectName;
			string fname = appDataDir + projectName + ".xml";
			string xml = "<BELNONOR-XML>\r\n";
			xml = xml + "<BELNONOR-LIB name=\"" + projectName + "\" sheetType=\"Breadboard\" />";
			xml = xml + "<TOOLBOX>";
			foreach (object component in components)
			{
				string button = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(component);
				xml = xml + createButton(button);
			}
			xml = xml + "</TOOLBOX>";
			xml = xml + "</BELNONOR-XML>";
			// The file is rewritten and references reloaded only when its text would change; the
			// breadboard sheets are reloaded on every call.
			bool different = false;
			if (File.Exists(fname))
			{
				if (String.Compare(File.ReadAllText(fname), xml, false) != 0)
				{
					different = true;
				}
			}
			else
			{
				different = true;
			}

			if (different)
			{
				File.WriteAllText(fname, xml);
				BELNONORCore.BELNONORApp.ReloadReferences();
			}
			Solution.Reload(SourceProjectSheet.DESIGN_SHEET_TYPE_BREADBOARD);
		}

		public override void ClearAllBreakpoints()
		{
			// The debugee's breakpoints are cleared only when one is attached; each editor then
			// clears its own markers either way.
			if (thedebugee != null)
			{
				thedebugee.clearBreakpoint(-1);
			}

			foreach (SourceEditor editor in this.sourceFiles)
			{
				editor.ClearBreakpoints();
			}

		}

		private void appendSourceCodeLine2PC(int[] linenumberPC)
		{
			// Adds each PC once, using it as both key and value, so [4, 8, 4] adds 4 and 8.
			int[] pcs = linenumberPC;
			int count = pcs.Length;
			for (int i = 0; i < count; i++)
			{
				int pc = pcs[i];
				if (!sourceLinePCMarkers.ContainsKey(pc))
				{
					sourceLinePCMarkers.Add(pc, pc);
				}
			}
		}

		private int[] GetSourceCode2PC()
		{
			// Values come out in Hashtable order, which is not sorted by PC.
			int[] pcarray = new int[sourceLinePCMarkers.Count + 1];
			int i = 0;
			foreach (object pcobj in sourceLinePCMarkers.Values)
			{
				int pc = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(pcobj);
				pcarray[i] = pc;
				i++;
			}
			return pcarray;
		}

		private void attachLornedexDebugProvider(string sourceFile)
		{
		}

		private System.Uri locateJavaSource(string className, System.Xml.XmlNodeList classPath)
		{
			// A dotted class name becomes a relative .java path, e.g. "a.b.Motor" gives
			// "a\b\Motor.java", tried under each class-path node's text in order; the first
			// existing file wins and none gives null.
			className = className.Replace(".", @"\") + ".java";
			foreach (System.Xml.XmlNode node in classPath)
			{
				string path = node.FirstChild.Value + @"\" + className;
				if (File.Exists(path))
				{
					return new System.Uri(path);
				}
			}

			return null;
		}

		private string verifyClassname(System.Uri root, string className, string extension)
		{
			string classText;
			// A null name returns null, which the Java add methods treat as nothing to add.
			if (className == null)
			{					
				classText = null;
			}
			else
			{
				// With no root, a file of the same name in the temp directory is deleted, then a
				// directory named without the extension; Directory.Delete without recursion only
				// removes an empty one, and failures are ignored. The name itself is returned
				// unchanged.
				if (root == null)
				{					
					root = BELNONORCore.BELNONORApp.TempDirectory;
					string fileName = root.LocalPath + className;
					if (File.Exists(fileName))
					{
						try
						{
							System.IO.File.Delete(fileName);
						}
						catch (Exception ex)
						{
						}

                        string dirName = root.LocalPath + className.Replace(extension, "");
                        try
                        {
                            if (Directory.Exists(dirName))
                            {
                                Directory.Delete(dirName);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
					}
				}
				classText = className;
			}
			return classText;
		}

		private JavaEditor AddArduinoJavaSource(System.Uri root, string className)
		{
			// verifyClassname may return null, in which case no editor is created.
			className = verifyClassname(root, className, ".java");
			JavaEditor addedEditor;
			if (className == null)
			{
				addedEditor = null;
			}
			else
			{
				var srcCode = new ArduinoEditor(this, root, className);
				srcCode.TextEditor.GotEditorFocus += this.EditorFocus;
				// AddEditor returns this same ArduinoEditor, a JavaEditor, or null when the name
				// is already in the project.
				addedEditor = (JavaEditor) AddEditor(srcCode, className, ".java");
			}
			return addedEditor;
		}

		private JavaEditor AddWelviNexJavaSource(System.Uri root, string className)
		{
			className = verifyClassname(root, className, ".java");
			JavaEditor addedEditor;
			if (className == null)
			{
				addedEditor = null;
			}
			else
			{
				var srcCode = new WelviNexEditor(this, root, className);
				srcCode.TextEditor.GotEditorFocus += this.EditorFocus;
				addedEditor = (JavaEditor) AddEditor(srcCode, className, ".java");
			}
			return addedEditor;
		}

		private void EditorFocus()
		{
			// Focusing any source editor makes this the current design sheet.
			BELNONORApp.SelectCurrentDesignSheet(this, null);
		}

		private SourceEditor AddEditor(SourceEditor srcCode, string className, string imageKey)
		{
			SourceEditor addedEditor;
			// Duplicate keys are refused with a message and null, so Collection.Add below never
			// meets an existing key.
			if (this.sourceFiles.Contains(className))
			{
				Interaction.MsgBox("File already in project", MsgBoxStyle.Information, "Add File");
				addedEditor = null;
			}
			else
			{
				this.sourceFiles.Add(srcCode, className, null, null);
				TabPage sourceTab = new TabPage();
				sourceTab.Text = srcCode.getDisplayName() + "          ";

				// The tab control's shared context menu gets one entry per file; clicking it
				// selects that file's tab through tabChanged.
				if (this.srcTab.ContextMenu == null)
				{
					this.srcTab.ContextMenu = new System.Windows.Forms.ContextMenu();
				}
				System.Windows.Forms.MenuItem contextItem = this.srcTab.ContextMenu.MenuItems.Add(srcCode.getDisplayName());
				contextItem.Tag = sourceTab;
				contextItem.Click += this.tabChanged;

				sourceTab.ImageKey = imageKey;
				sourceTab.Controls.Add(srcCode.getEditor());
				sourceTab.Tag = srcCode;

				// The page is added after its editor and Tag are set, keeping tab order equal to
				// collection order.
				srcTab.TabPages.Add(sourceTab);
				addFileToSourceProjectTreeNode(srcCode);
				srcCode.TextEditor.GotEditorFocus += this.EditorFocus;

				addedEditor = srcCode;
			}
			return addedEditor;
		}

		private void tabChanged(object sender, System.EventArgs e)
		{
            // The menu item's Tag holds the TabPage set in AddEditor.
            srcTab.SelectTab(((TabPage)((System.Windows.Forms.MenuItem)sender).Tag));
		}

		//**********************************
		public override void DisposeRuntime()
		{
			// Leaving runtime rebuilds the design-time layout.
			configureDesigntime();
		}

		//**********************************
		public override void InitialiseRuntime()
		{
			// Runtime layout: source tabs docked left, a splitter, and the debug viewer filling
			// the rest; the tab control, added last, docks first.
			this.editor.Controls.Clear();
			// Halves the current width with banker's rounding, e.g. 900 gives 450 and 901 (450.5)
			// also gives 450.
			int w = (int) Math.Round((double) srcTab.Width / 2);
			this.srcTab.Dock = System.Windows.Forms.DockStyle.Left;
			this.srcTab.Width = w;
			System.Windows.Forms.Splitter splitter = new System.Windows.Forms.Splitter();
			splitter.Dock = DockStyle.Left;

			this.theDebugViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			editor.Controls.Add(theDebugViewer);
			editor.Controls.Add(splitter);
			editor.Controls.Add(this.srcTab);

			// The toolbox is hidden at runtime; configureDesigntime shows it again.
			this.toolboxPanel.Visible = false;

			configureRuntime();
		}

        /// <summary>
        /// Constructs the SourceProject development UI
        /// </summary>
		private void configureDesigntime()
		{
			// Clears the application's Exec output, then lays out the tabs filling the panel above
			// a 150-pixel debug viewer docked at the bottom under a splitter.
			BELNONORApp.Exec.clear();
			this.editor.Controls.Clear();
            this.srcTab.Dock = System.Windows.Forms.DockStyle.Fill;
            System.Windows.Forms.Splitter splitter = new System.Windows.Forms.Splitter();
            splitter.Dock = DockStyle.Bottom;

            this.theDebugViewer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.theDebugViewer.Height = 150;
			// Runtime views are dropped and only the error list and standard output are attached.
			this.theDebugViewer.ClearViews();
			this.theDebugViewer.attachView(messageView);
			this.theDebugViewer.attachView(stdOutputView);

            editor.Controls.Add(this.srcTab);
			// The design-object strip appears only for the language "VBA", compared
			// case-sensitively.
			if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Language, "VBA", false) == 0)
			{
                this.objectList.Clear();

                // An object's icon shows only when its Class value equals one of these keys, since
                // AddDesignObjectToToolbar uses Class as the image key.
                ImageList images = new ImageList();
                images.ImageSize = new Size(48, 48);
                images.Images.Add(MODE_DEBUG, BELNONORCore.getEmbeddedBitmap("DebugObject.bmp"));
                images.Images.Add("Serial", BELNONORCore.getEmbeddedBitmap("SerialObject.png"));
                images.Images.Add("LiquidCrystal", BELNONORCore.getEmbeddedBitmap("LiquidCrystal.png"));
                images.TransparentColor = Color.Magenta; // pink replaces transparent
                this.objectList.LargeImageList = images;

				// default items..
				objectList.Items.Add(MODE_DEBUG, MODE_DEBUG);

				foreach (IopenNorroTo comp in theDesignObjects)
				{
					AddDesignObjectToToolbar((Core.Properties) comp);
				}
				objectList.View = System.Windows.Forms.View.LargeIcon;
				objectList.Height = 80;
				objectList.BackColor = Color.DarkGray;
				objectList.Dock = System.Windows.Forms.DockStyle.Bottom;
				editor.Controls.Add(objectList);
			}
            // Added in this order, the bottom-docked viewer takes the bottom edge first, then the
            // splitter above it, and the filling tab control takes what is left.
            editor.Controls.Add(splitter);
			editor.Controls.Add(this.theDebugViewer);
			// The debug toolbar is disabled while designing.
			debugToolbar.setEnables(0);
			if (this.toolboxPanel != null)
			{
				this.toolboxPanel.Visible = true;
			}

		}

		private void AddDesignObjectToToolbar(Core.Properties props)
		{
			// The item keeps the Properties in Tag, which selection, deletion and renaming read
			// back.
			IopenNorroTo prp = props;
			ListViewItem item = new ListViewItem();
			item.Tag = props;
			item.ImageKey = prp.getNamedProperty("Class").Value;
			item.Text = prp.getNamedProperty("Name").Value;
			objectList.Items.Add(item);
		}

		private void configureRuntime()
		{
			// Non-MPASM runtimes show only standard output and register it with Exec; MPASM keeps
			// the views attached by AttachDebugee.
			if (String.Compare(Language, LANGUAGE_MPASM, false) != 0)
			{
				this.DebugViewer.ClearViews();
				this.DebugViewer.attachView(stdOutputView);
				BELNONORApp.Exec.addStdOutListener(stdOutputView);
			}
		}

		private Core.Properties getObjectProperties(string className)
		{
            Core.Properties props = new Core.Properties(BELNONORApp);

			// Each call parses the embedded VBAObjects.xml again and returns a fresh Properties
			// built from the element whose objectName equals className.
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.Load(BELNONORCore.getEmbeddedStream("VBAObjects.xml"));
			System.Xml.XmlNode node = doc.SelectSingleNode("//BELNONOR[@objectName=\"" + className + "\"]/properties");
			props.parseXML(new com.solvaria.openBELNONOR.xml.OpenBELNONORXmlNode(node));
			return props;
		}

		private void addNewObject(string objectName)
		{
			// New objects start from their class template and show in the list at once.
			object clonedProps = getObjectProperties(objectName);
			theDesignObjects.Add((Core.Properties) clonedProps);
			AddDesignObjectToToolbar((Core.Properties) clonedProps);
		}

		public void AddComponentBreadboard(object sender, System.EventArgs e)
		{
			// The sender's Tag is read by late binding, so any control type with a Tag works; the
			// class name is the text before the first comma, e.g. "Led,Basic" gives "Led".
			string className = Conversions.ToString(NewLateBinding.LateGet(sender, null, "Tag", new object[0], null, null, null)).Split(',')[0];
			AddComponent(className);
		}

		public override void AddComponent(string className)
		{
			// Snippets go into the current editor's source, so a current editor must be selected
			// first.
			if (CurrentEditor == null)
			{
				Interaction.MsgBox("Select a code editor before adding a code snippet", MsgBoxStyle.OkOnly);
				return;
			}
			((SourceEditor) theCurrentEditor.Source).AddComponent(className);

		}
		public Microsoft.VisualBasic.Collection getSourceDesignSheets()
		{
			// Returns the sheet's own collection, so changes made by callers affect this sheet.
			return sourceFiles;
		}

		public override string SheetType
		{
			get
			{
				return DESIGN_SHEET_SOURCE_CODE;
			}
		}

		public override int getDefaultViewSlot()
		{
			return 1;
		}
		public void getToolbars()
		{
			debugToolbar.SourceProject = this;
		}
		public override System.Windows.Forms.Panel getEditor()
		{
			// The design-time container; getRuntime returns the editor panel whose contents the
			// runtime and design-time layouts swap.
			return gxPanel;
		}

		public override System.Windows.Forms.Panel getRuntime()
		{
			return editor;
		}

		public override System.Uri SaveToURI(System.Uri projectDirectory)
		{
			// The base class saves first and its result is returned unchanged.
			System.Uri loadName = base.SaveToURI(projectDirectory);
			// why save the sources files when in a project..
			if (debugPackageSource == null)
			{
				foreach (SourceEditor src in sourceFiles)
				{
					src.save(projectDirectory);
				}
			}
			// The design file is rewritten at DesignFile, whatever projectDirectory is; only the
			// sources go to projectDirectory.
			BELNONORApp.PlatformToolkit.WriteStringToUri(DesignFile, ToXml(false));
			return loadName;
		}
		public override string ToXml(bool snapShot)
		{
			// Attributes match what the constructor reads: language, library as "True" or "False",
			// codegen, devmode and classpath, with the classpath in its ';'-terminated form.
			string xml = "<SOURCECODE-PROJECT type=\"SourceCode\" name=\"" + System.Security.SecurityElement.Escape(this.DisplayName) + "\" language=\"" + this.Language + "\" library=\"" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(this.ptyOpenBELNONORProject) + "\" codegen=\"" + System.Security.SecurityElement.Escape(this.LinkedCodeGenerator) + "\" devmode=\"" + DebugMode + "\" classpath=\"" + System.Security.SecurityElement.Escape(this.ClassPath) + "\"" + "  > \r\n";
			if (debugPackageSource == null)
			{
				xml = xml + "\t<SOURCE-FILES>\r\n";
				foreach (SourceEditor src in sourceFiles)
				{
					// Paths are written relative to the design file, unescaped ("Blink Nine.java") and
					// XML-escaped, which the constructor reads back as the form it passes to addSourceFile.
					xml = xml + "\t\t<SOURCE>" + System.Security.SecurityElement.Escape(System.Uri.UnescapeDataString(DesignFile.MakeRelativeUri(src.SourceURI).ToString())) + "</SOURCE>\r\n";
				}
				xml = xml + "\t</SOURCE-FILES>\r\n";
			}
			else
			{
				// With a debug package as source, that single path is written instead of the
				// editors.
				xml = xml + "\t<SOURCE-FILES>\r\n";
				xml = xml + "\t\t<SOURCE>" + System.Security.SecurityElement.Escape(debugPackageSource) + "</SOURCE>\r\n";
				xml = xml + "\t</SOURCE-FILES>\r\n";
			}

			// The constructor finds both sections by absolute XPath, so their order here does not
			// matter on read.
			xml = xml + "\t<DesignObjects>\r\n";
			foreach (Core.Properties props in theDesignObjects)
			{
				xml = xml + props.xml(2);
			}
			xml = xml + "</DesignObjects>\r\n";

            xml = xml + "\t</SOURCECODE-PROJECT>\r\n";
			return xml;
		}

	
		public override void UpdatePreferences()
		{	
            // Re-applies the line-number option to every open editor.
            foreach (SourceEditor srcCode in sourceFiles)
			{
                UpdatePreference(srcCode);
			}
		}


		//**********************************
		public override System.Windows.Forms.TreeNode Node
		{
			get
			{
				return theTreeNode;
			}
			set
			{
				// Assigning a node adds one child for each editor already loaded; editors added
				// later get theirs through AddEditor.
				theTreeNode = value;
				if (theTreeNode != null)
				{
					foreach (SourceEditor srcCode in sourceFiles)
					{
						addFileToSourceProjectTreeNode(srcCode);
					}
				}
			}
		}

		private void addFileToSourceProjectTreeNode(SourceEditor src)
		{
			if (theTreeNode != null)
			{
				// MPASM editors get "MASMLST" when debug-only and "MASM" otherwise, Java editors
				// "JAV" and Boogie editors "BOO"; any other editor gets no image key.
				System.Windows.Forms.TreeNode subNode = theTreeNode.Nodes.Add(src.getDisplayName());
				if (src is MPASMEditor)
				{
					if (((MPASMEditor) src).isDebugOnly)
					{
						subNode.ImageKey = "MASMLST";
						subNode.SelectedImageKey = "MASMLST";
					}
					else
					{
						subNode.ImageKey = "MASM";
						subNode.SelectedImageKey = "MASM";
					}
				}
				else if (src is JavaEditor)
				{
					subNode.ImageKey = "JAV";
					subNode.SelectedImageKey = "JAV";
				}
				else if (src is BoogieEditor)
				{
					subNode.ImageKey = "BOO";
					subNode.SelectedImageKey = "BOO";
				}
				// The Tag links the tree node back to its editor.
				subNode.Tag = src;

			}
		}

		private void clearAllLineMarkers()
		{
			foreach (SourceEditor editor in sourceFiles)
			{
				// -1 clears both the current-line and calling-line markers in every editor.
				editor.setCurrentLine(-1);
				editor.setCurrentCallingLine(-1);
			}

		}
		public void showCallingLine(string sourceName, int sourceLine)
		{
			// All markers are cleared even when no debugee is attached.
			clearAllLineMarkers();
			if ((thedebugee != null) & (myDebugProvider != null)) // and also a debug viewer
			{
				// Source files are keyed by bare file name with its extension, so only the directory
				// is removed before the lookup.
				sourceName = BELNONORCore.removePath(ref sourceName);
				debugToolbar.setEnables(2);

				// A file outside the project leaves every marker cleared.
				if (sourceFiles.Contains(sourceName))
				{
					var nextEditor = ((SourceEditor) sourceFiles[sourceName]).TextEditor;
					if (nextEditor != theCurrentEditor)
					{
						this.CurrentEditor = nextEditor;
					}
					// currentSource is updated by the CurrentEditor setter above, so the mark
					// lands in the file just shown.
					if (currentSource != null)
					{
						currentSource.setCurrentCallingLine(sourceLine);
					}
				}
			}
		}

		public void showCurrentLine(string sourceName, int sourceLine)
		{
			// Same lookup as showCallingLine, but marks the current line instead of the calling
			// line.
			clearAllLineMarkers();
			if ((thedebugee != null) & (myDebugProvider != null)) // and also a debug viewer
			{
				sourceName = BELNONORCore.removePath(ref sourceName);
				debugToolbar.setEnables(2);

				if (sourceFiles.Contains(sourceName))
				{
					var nextEditor = ((SourceEditor) sourceFiles[sourceName]).TextEditor;
					if (nextEditor != theCurrentEditor)
					{
						this.CurrentEditor = nextEditor;
					}
					if (currentSource != null)
					{
						currentSource.setCurrentLine(sourceLine);
					}
				}
			}
		}
	}
}
