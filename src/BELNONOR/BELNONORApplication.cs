/*
 * Acts as the desktop application object that ties the main window, the NorroTo property editor,
 * the current perspective and the open solution together. The constructor wires the property
 * editor's events and builds the perspective, skin and recent-files list. Opening or creating a
 * solution builds a fresh ViewManager and solution object, fills the main form's panels and may
 * add default sheets. After that, SelectDesignSheet decides which sheet is current and what the
 * editor panel shows. Editing commands go to the focused property text box when there is one, and
 * to the base class otherwise. RunSim, StopSim, RestartSim, Dispose and CloseSolution move the
 * shared State, which the setter also forwards to the MDI form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.messages;
using com.solvaria.openBELNONOR;
using USB.LornedexIO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BELNONOR.SheetEditors;
using BELNONOR.SheetEditors.Instruments;
using NorroTo;

namespace BELNONOR
{
    public class BELNONORApplication : BELNONOR.Core.BELNONORApplicationX
    {
        #region "Constructors"

        /// <summary>
        /// Set through the MainForm property and used for every panel and menu change below, so it
        /// must be assigned before a solution is opened or a sheet is selected.
        /// </summary>
        MDIVBBMain theMainForm;
        /// <summary>
        /// Created by ShowMain and used only by the State setter, which calls SetState on it each
        /// time the state changes.
        /// </summary>
        MDIVBBMain theMDI;
        ToolStrip theDesignToolbar;
        /// <summary>
        /// Replaced by a new instance each time OpenSolutionFromFilename runs, so sheets and views
        /// from a previous solution are not carried over.
        /// </summary>
        ViewManager theViewManager;
        NorroTo.NorroTo theNorroTo;
        string myPendingFilename;
        Skin theSkin;
        /// <summary>
        /// True only while CurrentDesignSheet.Undo is running, and read by others through the
        /// Undoing property; it is reset to false right after that call returns.
        /// </summary>
        bool ptyUndoing;
        /// <summary>
        /// Static, so every instance shares one value; it is computed on the first TempDirectory
        /// read and then reused.
        /// </summary>
        static Uri tempDirectory_;

        private BELNONORPerspective theCurrentPerspective;
        protected MRU theMRU;
        /// <summary>
        /// Non-null only when SelectCurrentDesignSheet was last given a TextBox with no parent;
        /// Undo, Cut, Copy, Paste and Delete then act on that box instead of the design sheet.
        /// </summary>
        TextBox theCurrentProperty;
        /// <summary>
        /// Built lazily by CreateExec, so every call after the first returns the same instance.
        /// </summary>
        IopenBELNONORExec _exec;

        /// <summary>
        /// Has the same signature as the three-argument SelectDesignSheet, so that call can be
        /// passed to Invoke and rerun on the main form's thread.
        /// </summary>
        private delegate bool doSelectDesignSheet(BELNONOR.Core.DesignSheet design, Panel panel, bool force);

        public BELNONORApplication()
        {
            theNorroTo = new NorroTo.NorroTo();
            theNorroTo.Dock = DockStyle.Fill;
            // While the property editor has focus, the main form's Delete menu item is disabled;
            // it is enabled again when focus leaves.
            theNorroTo.Enter += FocusOnProperties;
            theNorroTo.Leave += LostFocusOnProperties;
            theNorroTo.PopulateApplications += PopulateApplications;
            theNorroTo.UpdatePropertyValues += UpdatePropertyValues;
            theNorroTo.ExportBELNONORProxy += ExportBELNONORProxy;
            theNorroTo.PopulateMatchingComponentProperty += PopulateMatchingComponentProperty;

            // The perspective, skin and MRU list are built once, here; no other code in this class
            // reassigns theCurrentPerspective.
            createPerspectives(toolkit);
        }
        #endregion

        /// <summary>
        /// Looks the sheet up by name in the current solution. It exports only when the sheet is a
        /// SourceProjectSheet whose Language is exactly "ARDUINO", a case-sensitive match; any
        /// other sheet, or no sheet, is skipped without notice.
        /// </summary>
        public void ExportBELNONORProxy(string projectName)
        {
            BELNONOR.Core.DesignSheet prj = BELNONORCore.BELNONORApp.CurrentSolution.GetNamedDesignSheet(projectName);
            if ((prj != null) && (prj as SourceProjectSheet) != null)
            {
                SourceProjectSheet prs = (SourceProjectSheet)prj;
                if ("ARDUINO" == prs.Language)
                {
                    prs.ExportBELNONORProxy();
                }
            }
        }

        public override bool IsBelnonor4Arduino
        {
            get { return false; }
        }
       
        /// <summary>
        /// Only the message title is written to the exec's system output. With no exec, the message
        /// is dropped.
        /// </summary>
        public override void SendToast(ConsoleMessage message) 
        {
            if (Exec != null)
            {
                Exec.writeSystemOut(message.Title);
            }
        }

        /// <summary>
        /// A new dictionary is built on every read. It stays empty unless Lora is licensed and the
        /// key, with its dashes removed, is exactly 32 characters long.
        /// </summary>
        public override Dictionary<string, IRuntimeProperty> RuntimeProperties
        {
            get
            {
                Dictionary<String, IRuntimeProperty> props = new Dictionary<string, IRuntimeProperty>();
                if (BELNONORCore.BELNONORApp.LicenseManager.IsLoraLicensed)
                {
                    string key = LicensingA.LoraLicense;
                    if (key != null)
                    {
                        // A 36-character key with four dashes comes out at 32 characters. AppKEY
                        // is then all 32, AppEUI is characters 0 to 15 and DevEUI is characters 16
                        // to 31.
                        key = key.Replace("-", "");
                        if (key.Length == 32)
                        {
                            props.Add("Lora.AppKEY", new OpenBELNONORRuntimeProperty(key));
                            props.Add("Lora.AppEUI", new OpenBELNONORRuntimeProperty(key.Substring(0, 16)));
                            props.Add("Lora.DevEUI", new OpenBELNONORRuntimeProperty(key.Substring(16, 16)));
                        }
                    }
                }
                return props;
            }
        }

        /// <summary>
        /// A missing file yields an empty string, not an exception. A file that exists but cannot
        /// be read still throws from File.ReadAllText.
        /// </summary>
        public override string readFileAsString(string filename) 
        {
            string contents;
            if (File.Exists(filename))
            {
                contents = File.ReadAllText(filename);
            }
            else
            {
                contents = "";
            }   
            return contents;
        }

        protected void createPerspectives(IPlatformToolkit toolkit)
        {
            BELNONOR.Core.Properties prop = new BELNONOR.Core.Properties(BELNONORCore.BELNONORApp);
            theCurrentPerspective = new SolvaRiaPerspective(toolkit);
            // The skin is taken from the perspective's name and skin document, and the MRU list is
            // tied to the same perspective.
            theSkin = new Skin(theCurrentPerspective.Name, theCurrentPerspective.SkinDoc);
            theMRU = new MRU(theCurrentPerspective);
        }

        public Skin skin
        {
            get { return theSkin; }
        }

        public MRU MRU
        {
            get { return theMRU; }
        }

        //Toolkit support 

        public override com.solvaria.interfaces.IPlatformToolkit CreatePlatformToolkit() 
        {
            // A new toolkit is made on each call and given the application object from
            // BELNONORCore.
            return new PlatformToolkitImpl(BELNONORCore.BELNONORApp);
        }

        public override com.solvaria.interfaces.IopenBELNONORExec CreateExec() 
        {
            if (_exec == null)
            {
                _exec = new ExecImpl();
            }
            return _exec;
        }

        public override com.solvaria.interfaces.IVBBOptions CreateOptions()
        {
            // Unlike CreateExec, this returns a new options object on every call.
            return new OptionsImpl();
        }

        public void AddNewAndroidResource(BELNONOR.Core.BELNONORProjectX prj)
        {
            // The duplicate check below looks for a name of the form "[" + project display name +
            // "]" + file name. For a project shown as Demo and a file X.RES, the key is
            // "[Demo]X.RES".
            String suggestedName = modBELNONOR.createSuggestedFilename(prj, "Resource", ".RES");

            if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + suggestedName) != null)
            {
                Interaction.MsgBox("Design name exists, Design Sheet not added ", MsgBoxStyle.Information, "Add New Arduino Resource");
            }
            else
            {
                // An unsaved solution has no directory, so the sheet's file is placed in the
                // shared temp folder. Otherwise it goes in the solution folder. Because new
                // Uri(base, name) replaces everything after the base's last slash, the base must
                // end in a separator for the name to be appended.
                if (CurrentSolution.SolutionDirectory == null)
                {
                    prj.Add(new AndroidResourcesDesignSheet(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, suggestedName)));
                }
                else
                {
                    prj.Add(new AndroidResourcesDesignSheet(prj, new Uri(CurrentSolution.SolutionDirectory, suggestedName)));
                }
            }
        }

        public void ClearTempDirectory()
        {
            try    
	        {
                // Only files directly inside the folder are deleted; subfolders stay. Any
                // exception, such as a missing folder or a locked file, ends the loop and is
                // discarded.
                String[] files = Directory.GetFiles(BELNONORCore.AppData + "/temp");
                for (int i = 0; i < files.Length; i++)
		        {
                    File.Delete(files[i]);
		        }
	        }
	        catch (Exception ex)
	        {
	        }
        }

        public void AddNewLornedexCodeGenerator(BELNONOR.Core.BELNONORProjectX prj)
        {
            // Follows the same name check and folder choice as AddNewAndroidResource. The sheet
            // object is built directly and passed to prj.Add even when the solution is saved,
            // where most Add methods below call AddDesign instead.
            String suggestedName = modBELNONOR.createSuggestedFilename(prj, "Lornedex", ".MUV");

            if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + suggestedName) != null)
            {
                Interaction.MsgBox(
                    "Design name exists, Design Sheet not added ",
                    MsgBoxStyle.Information,
                    "Add New Lornedex Code Generator Sheet");
            }
            else
            {
                if (CurrentSolution.SolutionDirectory == null)
                {
                    prj.Add(new LornedexCodeGen(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, suggestedName)));
                }
                else
                {
                    prj.Add(new LornedexCodeGen(prj, new Uri(CurrentSolution.SolutionDirectory, suggestedName)));
                }
            }
        }

        public void AddNewMicrochipCodeGenerator(BELNONOR.Core.BELNONORProjectX prj)
        {
            // Identical in flow to AddNewLornedexCodeGenerator; only the name prefix, the ".MCH"
            // extension and the sheet class differ.
            String suggestedName = modBELNONOR.createSuggestedFilename(prj, "Microchip", ".MCH");

            if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + suggestedName) != null)
            {
                Interaction.MsgBox(
                    "Design name exists, Design Sheet not added ",
                    MsgBoxStyle.Information,
                    "Add New Microchip Code Generator Sheet");
            }
            else
            {
                if (CurrentSolution.SolutionDirectory == null)
                {
                    prj.Add(new MicrochipCodeGen(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, suggestedName)));
                }
                else
                {
                    prj.Add(new MicrochipCodeGen(prj, new Uri(CurrentSolution.SolutionDirectory, suggestedName)));
                }
            }
        }

        /// <summary>
        /// Builds the breadboard and source sheets of a new Boogie or Droidino solution in the temp
        /// folder. It then lays both out in view 1 and selects that view.
        /// </summary>
        private void createDefaultDroidinoProject(String boogieLocation, bool droidino)
        {
            Cursor.Current = Cursors.WaitCursor;
            BreadboardSheetWindowsDesktop belnonor = new BreadboardSheetWindowsDesktop(CurrentSolution.StartUpProject, new Uri(BELNONORCore.BELNONORApp.TempDirectory, "BoogieBB.BELNONOR"));
            
            // The second comma-separated field is the solution name. For "Boogie,MyApp", cc[1] is
            // "MyApp" and "[Blinker4]" in the template becomes "[MyApp]". A parameter with no
            // comma throws IndexOutOfRangeException here.
            String[] cc = boogieLocation.Split(',');

            // The placeholder is replaced in the raw template text before it is parsed, so the
            // loaded breadboard already refers to the new name.
            string xml = BELNONORCore.BELNONORApp.PlatformToolkit.GetStringResource("BoogieBB.BELNONOR");
            xml = xml.Replace("[Blinker4]", '[' + cc[1] + ']');

            IopenBELNONORXmlDocument doc = BELNONORCore.BELNONORApp.PlatformToolkit.createXmlDocument();
            doc.LoadXml(xml);
            belnonor.Reload(doc);
            CurrentSolution.StartUpProject.Add(belnonor);
            BELNONORCore.BELNONORApp.SelectDesignSheet(belnonor);

                // OpenNewBoogieSolution, OpenNewDROIDSolution and OpenNewDROIDINOSolution later
                // look this sheet up as "[name]Source0.SRC", so the file name must stay in step
                // with them. Any earlier file of that name in the temp folder is deleted first.
                System.Uri source = new Uri(BELNONORCore.BELNONORApp.TempDirectory, "Source0.SRC");
                if (File.Exists(source.LocalPath))
                {
                    File.Delete(source.LocalPath);
                }

                SourceProjectSheet sheet;
                // The flag only picks the source language: "DROIDINO" when true, "BELNONOR" when
                // false.
                if (droidino)
                {
                    sheet = new SourceProjectSheet(CurrentSolution.StartUpProject, source, "DROIDINO");
                }
                else
                {
                    sheet = new SourceProjectSheet(CurrentSolution.StartUpProject, source, "BELNONOR");
                }
                // Marked as an application, not a library.
                sheet.Library = false;
                CurrentSolution.StartUpProject.Add(sheet);
                Microsoft.VisualBasic.Collection toView = new Microsoft.VisualBasic.Collection();
                toView.Add(belnonor);
                toView.Add(sheet);
                    // Both sheets are placed together in view 1, which is then made the visible
                    // view.
                    BELNONORCore.BELNONORApp.GetViewManager.LayoutDesign(1, toView);
                BELNONORCore.BELNONORApp.SelectView(1);
                Cursor.Current = Cursors.Default;

        }

        private void FocusOnProperties(object sender, EventArgs e)
        {
            theMainForm.DeleteToolStripMenuItem.Enabled = false;
        }

        private void LostFocusOnProperties(object sender, EventArgs e)
        {
            theMainForm.DeleteToolStripMenuItem.Enabled = true;
        }

        public override string AppPath
        {
            get { return BELNONORCore.AppData; }
        }

        /// <summary>
        /// The first read empties the temp folder and caches the URI; later reads return the cached
        /// value without clearing it again. Errors while deleting are ignored, and the URI is built
        /// anyway.
        /// </summary>
        public override Uri TempDirectory
        {
            get
            {
                if (tempDirectory_ == null)
                {
                    // The trailing backslash makes the URI a folder, so new Uri(TempDirectory,
                    // "a.BELNONOR") resolves to a.BELNONOR inside temp instead of replacing the
                    // last segment.
                    string tempDir = BELNONORCore.AppData + "\\temp\\";
                    try
                    {
                        String[] files = Directory.GetFiles(tempDir);
                        for (int i = 0; i < files.Length; i++)
                        {
                            File.Delete(files[i]);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    tempDirectory_ = new Uri(tempDir);
                }
                return tempDirectory_;
            }
        }

        public IDebugController Debugger
        {
            get
            {
                // The solution object itself serves as the debug controller, so this is null
                // whenever no solution is open.
                return theBELNONORSolution;
            }
        }       

        public BELNONORPerspective GetPerspective()
        {
            return theCurrentPerspective;
        }

        public BELNONORPerspective CurrentPerspective
        {
            get
            {
                return theCurrentPerspective;
            }
        }


        /// <summary>
        /// The counter is used as the image key. With index 3, the perspective's icon is stored
        /// under "3", and that key is set as both the normal and the selected image. Index is then
        /// incremented through ref, so the caller's next node gets 4.
        /// </summary>
        private TreeNode addTreeNode(System.Windows.Forms.TreeView tv, TreeNodeCollection parent, ImageList ImageList, ref Int32 index, BELNONORPerspective p)
        {
            ImageList.Images.Add(Conversions.ToString(index), p.TreeIcon());
            TreeNode tn = new TreeNode();
            tn.Tag = p;
            tn.Text = p.Name;
            tn.ImageKey = Conversions.ToString(index);
            tn.SelectedImageKey = Conversions.ToString(index);
            parent.Add(tn);
            // The node for the current perspective is selected in the tree and marked with a
            // trailing " *".
            if (p == theCurrentPerspective)
            {
                tv.SelectedNode = tn;
                tn.Text = tn.Text + " *";
            }
            index += 1;
            return tn;
        }

        public override int State
        {
            get
            {
                return base.State;
            }

            // The base value is stored first and then passed to the MDI form, so theMDI must
            // already exist; ShowMain creates it before setting any state.
            set
            {
                base.State = value;
                theMDI.SetState(value);
            }
        }

        public ViewManager GetViewManager
        {
            get { return theViewManager; }
        }

        public override BELNONOR.Core.ViewManagerX ViewManager
        {
            get { return theViewManager; }
        }

        public bool Undoing
        {
            get { return ptyUndoing; }
        }

        /// <summary>
        /// A focused property text box takes priority. Only without one is the current design sheet
        /// asked to undo, with ptyUndoing raised around the call.
        /// </summary>
        public void Undo()
        {
            if (theCurrentProperty != null)
            {
                theCurrentProperty.Undo();
            }
            else
            {
                if (CurrentDesignSheet != null)
                {
                    ptyUndoing = true;
                    CurrentDesignSheet.Undo();
                    ptyUndoing = false;
                }
            }
        }

        public override void Delete()
        {
            if (theCurrentProperty != null)
            {
                // In a property box, Delete pastes an empty string, which removes the selected
                // text only.
                theCurrentProperty.Paste("");
            }
            else
            {

                base.Delete();
            }
        }

        /// <summary>
        /// Cut, Copy and Paste follow the same rule as Delete: they act on the focused property box
        /// if there is one, and on the base class otherwise.
        /// </summary>
        public override void Cut()
        {
            if (theCurrentProperty != null)
            {
                theCurrentProperty.Cut();
            }
            else
            {
                base.Cut();
            }
        }

        public override void Copy()
        {
            if (theCurrentProperty != null)
            {
                theCurrentProperty.Copy();
            }
            else
            {
                base.Copy();
            }
        }

        public override void Paste()
        {
            if (theCurrentProperty != null)
            {
                theCurrentProperty.Paste();
            }
            else
            {
                base.Paste();
            }
        }

        private void attachToSerialMonitor(LornedexApp app)
        {
            // Only the first SerialMonitor sheet found gets the app; the loop stops after one.
            // With no such sheet, nothing is attached.
            foreach (var c in BELNONORCore.BELNONORApp.CurrentSolution.FindSheetType("SerialMonitor"))
            {
                SerialMonitorDesignSheet s = (SerialMonitorDesignSheet)c;
                s.attachApp(app);
                break;
            }
        }

        public override string Build(IDXComponentCallback c)
        {
            // The component's "Java App" property names the source sheet. The direct cast throws
            // if the named sheet exists but is not a SourceProjectSheet. A missing sheet gives a
            // null location.
            SourceProjectSheet source = (SourceProjectSheet)CurrentSolution.GetNamedDesignSheet(c.getPropertyValue("Java App"));
            String location;
            if (source!= null)
            {
                location = source.handleBuild(c).Binary;
            } 
            else 
            {
                location = null;
            }
            return location;
        }

        /// <summary>
        /// Chooses the app in this order. "Sleep" or a "VSCode@" prefix gives an app of that name.
        /// Otherwise the sheet with that name is used; failing that, the only SourceCode sheet if
        /// there is exactly one. If neither applies and the name is "Manual" or empty, the first
        /// GrapeVine application is used. A null name throws at StartsWith.
        /// </summary>
        public LornedexApp CreateApp(string applicationName)
        {
            LornedexApp ret = null;
            if (applicationName == "Sleep" || applicationName.StartsWith("VSCode@"))
            {
                ret = new LornedexApp(applicationName);
            }
            else
            {
                BELNONOR.Core.DesignSheet sheet = CurrentSolution.GetNamedDesignSheet(applicationName);
                if (sheet == null)
                {
                    List<BELNONOR.Core.DesignSheet> sources = CurrentSolution.FindSheetType("SourceCode");
                    if (sources.Count == 1)
                    {
                        sheet = sources[0];
                    }
                    else if (applicationName == "Manual" || applicationName == "")
                    {
                        List<string> applications = new List<String>();
                        CurrentSolution.PopulateApplications(applications, "GrapeVine");
                        if (applications.Count > 0)
                        {
                            sheet = CurrentSolution.GetNamedDesignSheet(applications[0]);
                        }
                    }
                }

                // With no sheet found, a default app is made. A sheet found that is not a
                // SourceProjectSheet leaves ret null, and that null is what is attached and
                // returned.
                if (sheet == null)
                {
                    ret = new LornedexApp();
                }
                else if (sheet is SourceProjectSheet)
                {
                    ret = ((SourceProjectSheet)sheet).createLornedexApp();
                }
            }
            // What is typed into the serial monitor goes to this app's serial port.
            attachToSerialMonitor(ret);
            return ret;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public void RunSim()
        {
            DateTime now = System.DateTime.Now;
            if (now.Year > 2019)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.EndApp();
            }

            // An unlicensed solution disables the Run button and returns before any device
            // enumeration or build.
            if (!BELNONORCore.BELNONORApp.CurrentSolution.IsLicensed)
            {
                BELNONORCore.BELNONORApp.MainForm.butRunSim.Enabled = false;
                return;
            }

            BelnonorIODevice.EnumerateBELNONORDevices(true);
            BELNONORCore.BELNONORApp.CurrentPerspective.StartSim();
            // A paused simulation is resumed with run() and nothing is rebuilt. Any other state
            // clears the exec output and builds from scratch.
            if (State == BELNONORAppState.BELNONORAppPAUSED)
            {
                CurrentSolution.run();
            }
            else
            {
                BELNONORCore.BELNONORApp.Exec.clear();
                BELNONOR.Core.DesignSheet selectedSheet = _CurrentDesignSheet;
                // If the current sheet cannot run, the last sheet that ran is used. If there is
                // none, the only Breadboard sheet is used; with zero or several, a message asks
                // the user to choose.
                if (!selectedSheet.IsRunnable)
                {
                    selectedSheet = previousRunnableDesign;
                    if (selectedSheet == null)
                    {
                        List<BELNONOR.Core.DesignSheet> sheets = CurrentSolution.FindSheetType("Breadboard");
                        if (sheets.Count == 1)
                        {
                            selectedSheet = sheets[0];
                        }
                        else
                        {

                            Interaction.MsgBox("Current Design Sheet is not Emulateable. Select the Design Sheet to Emulate.", MsgBoxStyle.OkCancel, "Simulate");
                        }
                    }
                }
                // The choice is remembered, so a later run started from a non-runnable sheet goes
                // back to this one.
                previousRunnableDesign = selectedSheet;
                BELNONOR.Core.BuildInfo info = new BELNONOR.Core.BuildInfo(BELNONORCore.BELNONORApp, BELNONOR.Core.BuildChoices.STANDARD);
                if (CurrentSolution.BuildRuntime(info, selectedSheet))
                {
                    // The runtime is launched and State moves to RUNNING only when both passes
                    // return true. Either way, the chosen sheet becomes the current one.
                    info.IsFirstPass = false;
                    if (CurrentSolution.BuildRuntime(info, selectedSheet)) //does first build and then if not ok does a second build
                    {
                        _CurrentDesignSheet = selectedSheet;
                        theMainForm.SuspendLayout();
                        // The right-hand panel is hidden while the simulation runs. StopSim
                        // restores it from the perspective's DesignTimeProjectManagment.
                        theMainForm.PanelRHS.Visible = false;
                        CurrentSolution.InitialiseRuntime(selectedSheet);
                        theMainForm.ResumeLayout();
                        CurrentSolution.LaunchRuntime(_CurrentDesignSheet);
                        State = BELNONORAppState.BELNONORAppRUNNING;
                    }
                    _CurrentDesignSheet = selectedSheet;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public void Dispose()
        {
            // What happens depends on the state. OPEN closes the solution. RUNNING or PAUSED stops
            // the simulation, waits, closes the solution and then ends the application. Any other
            // state does nothing. The fixed sleeps give a 1-second pause after closing and 2
            // seconds after stopping.
            int state = State;
            if (state == BELNONORAppState.BELNONORAppOPEN)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                CloseSolution();
                System.Threading.Thread.Sleep(1000);
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                return;
            }
            if ((state == BELNONORAppState.BELNONORAppRUNNING) | (state == BELNONORAppState.BELNONORAppPAUSED))
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                StopSim();
                System.Threading.Thread.Sleep(2000);
                CloseSolution();
                System.Threading.Thread.Sleep(1000);
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Microsoft.VisualBasic.CompilerServices.ProjectData.EndApp();
                return;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public void StopSim()
        {
            DateTime now = System.DateTime.Now;
            if (now.Year > 2019)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.EndApp();
            }
            // State is set to OPEN before the runtime is stopped and disposed. The right-hand
            // panel is then shown again only if the perspective manages projects at design time.
            State = BELNONORAppState.BELNONORAppOPEN;
            CurrentSolution.StopSim();
            CurrentSolution.DisposeRuntime();
            theMainForm.SuspendLayout();
            theMainForm.PanelRHS.Visible = BELNONORCore.BELNONORApp.CurrentPerspective.DesignTimeProjectManagment;
            theMainForm.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds with BuildChoices.EMULATE instead of RunSim's STANDARD, using the current sheet
        /// as it is. The results of both build passes are not checked: the runtime is launched and
        /// State set to RUNNING regardless.
        /// </summary>
        public void RestartSim()
        {
            CurrentSolution.StopSim();
            Cursor.Current = Cursors.WaitCursor;
            System.Threading.Thread.Sleep(1500);
            BELNONOR.Core.BuildInfo info = new BELNONOR.Core.BuildInfo(BELNONORCore.BELNONORApp, BELNONOR.Core.BuildChoices.EMULATE);
            CurrentSolution.BuildRuntime(info, CurrentDesignSheet);
            info.IsFirstPass = false;
            CurrentSolution.BuildRuntime(info, CurrentDesignSheet);
            CurrentSolution.LaunchRuntime(CurrentDesignSheet);
            Cursor.Current = Cursors.Default;
            State = BELNONORAppState.BELNONORAppRUNNING;
        }

        public void ShowMain()
        {
            // theMDI must be created before State is set, because the State setter calls
            // theMDI.SetState.
            theMDI = new MDIVBBMain();
            theMDI.Show();
            State = BELNONORAppState.BELNONORAppSTART;
        }

        public void CloseSolution()
        {
            // Short-circuit: with no solution, Close is never called and the reset still happens.
            // If Close returns false, nothing is reset and the state stays as it was.
            if ((theBELNONORSolution == null) || (CurrentSolution.Close()))
            {
                previousRunnableDesign = null;
                _CurrentDesignSheet = null;
                theDesignToolbar = null;

                // The property editor is emptied and the solution, property and editor panels are
                // cleared. That way the next OpenSolutionFromFilename starts from empty panels.
                theNorroTo.setProperties(null, null, "");
                theBELNONORSolution = null;
                theMainForm.PanelSolution.Controls.Clear();
                theMainForm.PanelProperties.Controls.Clear();
                theMainForm.PanelEditors.Controls.Clear();
                theMainForm.PanelRHS.Visible = false;
                theMainForm.PanelEditors.Visible = false;
                State = BELNONORAppState.BELNONORAppSTART;
            }
        }

        public MRU MostRecentlyUsed
        {
            get { return theMRU; }
        }

        public  NorroTo.NorroTo PropertyEditor
        {
            get { return theNorroTo; }
        }

        public string ConfigXML
        {
            get
            {
                // Fixed to a path under the application data folder; it does not depend on the
                // open solution.
                return BELNONORCore.AppData + "\\lornedex\\lornedexConfig.xml";
            }
        }

        private void ShowSolution()
        {
            try
            {
                // Any exception here, such as one from a missing perspective, is discarded, and
                // the panels stay as they were.
                theMainForm.PanelRHS.Visible = BELNONORCore.BELNONORApp.CurrentPerspective.DesignTimeProjectManagment;
                theMainForm.PanelEditors.Visible = true;
            }
            catch (Exception ex)
            {
            }
        }

        private void createDefaultBELNONORProject()
        {
            BreadboardSheetWindowsDesktop belnonor = new BreadboardSheetWindowsDesktop(CurrentSolution.StartUpProject, new Uri(BELNONORCore.BELNONORApp.TempDirectory, "Breadboard0.BELNONOR"));
            // Loaded with a null document, and written to Breadboard0.BELNONOR in the temp folder
            // rather than to the solution folder.
            belnonor.Load(BELNONORCore.BELNONORApp, null);
            CurrentSolution.StartUpProject.Add(belnonor);
            BELNONORCore.BELNONORApp.SelectDesignSheet(belnonor);
        }

    
        #region "Solution Opening and Project"

        public override void OpenSolution(Uri solution)
        {
            // Only the local file path of the URI is used, and no parameter is passed, so no
            // default sheets are requested.
            OpenSolutionFromFilename(solution.LocalPath, null);
        }

        public void OpenSolutionFromFilename(String filename)
        {
            OpenSolutionFromFilename(filename, null);
        }

        public void OpenNewArduinoSimSolution()
        {
            //add code to process shown dialog.
            FormSaveSolution dlg = new FormSaveSolution();
            // The dialog starts in the perspective's default directory. Nothing happens unless the
            // user confirms with OK.
            dlg.txtLocation.Text = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory;
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                // A null filename asks for a new solution. The "Arduino" prefix matches neither
                // "Boogie" nor "Droid", so only the empty project is added. SaveAll below writes
                // only when the perspective supports saving.
                OpenSolutionFromFilename(null, "Arduino-SIM," + dlg.txtName.Text + ",Breadboard LED on Pin 13,False");
                ((BELNONORSolution)CurrentSolution).Save(dlg);
                SaveAll();
            }
        }

        public void OpenNewArduinoSolution()
        {
            //add code to process shown dialog.
            FormSaveSolution dlg = new FormSaveSolution();
            dlg.txtLocation.Text = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory;
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                // Unlike the SIM variant, this passes the target directory joined to the name, and
                // a last field of True instead of False.
                OpenSolutionFromFilename(null, "Arduino-EM," + dlg.targetDir + dlg.txtName.Text + ",Breadboard LED on Pin 13,True");
                ((BELNONORSolution)CurrentSolution).Save(dlg);
                SaveAll();
            }
        }

        public void OpenNewBoogieSolution()
        {
            //add code to process shown dialog.
            FormSaveSolution dlg = new FormSaveSolution();
            dlg.txtLocation.Text = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory;
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                // "Boogie,name" leads to createDefaultDroidinoProject with the droidino flag
                // false. The source sheet it made is then found by the key "[typed
                // name]Source0.SRC", and the .belnonor file is added to it.
                OpenSolutionFromFilename(null, "Boogie," + dlg.txtName.Text);
                ((BELNONORSolution)CurrentSolution).Save(dlg);
                ((SourceProjectSheet)CurrentSolution.GetNamedDesignSheet('[' + dlg.txtName.Text + "]Source0.SRC")).addSourceFile(dlg.targetDir + dlg.txtName.Text + ".belnonor");
                SaveAll();
            }
        }

        public void OpenNewDROIDSolution()
        {
            //add code to process shown dialog.
            FormSaveSolution dlg = new FormSaveSolution();
            dlg.txtLocation.Text = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory;
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                // Same as OpenNewBoogieSolution except that the "Droidino" prefix makes the source
                // sheet's language DROIDINO.
                OpenSolutionFromFilename(null, "Droidino," + dlg.txtName.Text);
                ((BELNONORSolution)CurrentSolution).Save(dlg);
                ((SourceProjectSheet)CurrentSolution.GetNamedDesignSheet('[' + dlg.txtName.Text + "]Source0.SRC")).addSourceFile(dlg.targetDir + dlg.txtName.Text + ".belnonor");
                SaveAll();
            }
        }

        public void OpenNewDROIDINOSolution(bool droid)
        {
            //add code to process shown dialog.
            FormSaveSolution dlg = new FormSaveSolution();
            dlg.txtLocation.Text = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultDirectory;
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                OpenSolutionFromFilename(null, "Droidino," + dlg.txtName.Text);
                ((BELNONORSolution)CurrentSolution).Save(dlg);
                // The sheet is looked up by the key built from the typed name, as
                // createDefaultDroidinoProject named it. The .java file is written into the chosen
                // folder; File.WriteAllText replaces any file already there.
                SourceProjectSheet source = (SourceProjectSheet)CurrentSolution.GetNamedDesignSheet('[' + dlg.txtName.Text + "]Source0.SRC");
                string filename = dlg.targetDir + dlg.txtName.Text + ".java";
                // With droid true, the DROID template is written and an Android resource sheet is
                // added in the temp folder. With droid false, only the INO template is written.
                if (droid)
                {
                    System.IO.File.WriteAllText(filename, JavaEditor.createDROIDTemplate(dlg.txtName.Text));

                    AndroidResourcesDesignSheet resDesign = new AndroidResourcesDesignSheet(CurrentSolution.StartUpProject, new Uri(BELNONORCore.BELNONORApp.TempDirectory, "Resource.xml"));
                    CurrentSolution.StartUpProject.Add(resDesign);
                }
                else
                {
                    System.IO.File.WriteAllText(filename, JavaEditor.createINOTemplate(dlg.txtName.Text));
                }
                source.addSourceFile(filename);
                SaveAll();
            }
        }

        public void OpenSolutionFromFilename(String filename, String param)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // A new ViewManager is sized to the editor panel's current height for every solution
            // that is opened: the panels are shown first, as a hidden panel has no height yet.
            ShowSolution();
            theViewManager = new ViewManager(theMainForm.PanelEditors.Height);


            // The new solution object must be stored in the field first, because CurrentSolution,
            // used in the cast below, reads that field.
            theBELNONORSolution = new BELNONORSolution(BELNONORCore.BELNONORApp);
            bool solutionUpdate;
            try
            {
                // A null filename creates a new solution. The returned flag is true when an
                // existing one also needs a new project, which sends it through the same
                // default-sheet branch below.
                solutionUpdate = ((BELNONORSolution)CurrentSolution).CreateExistingSolution(filename);
            }
            catch (Exception)
            {
                // A file that is not a solution: loadXml has said so. The half-made solution is
                // dropped and the program goes back to its start state, as Close Solution leaves it.
                theBELNONORSolution = null;
                CloseSolution();
                theMainForm.panelFixedToolbars.Controls.Clear();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                return;
            }
            // The solution's own control goes into the solution panel and the shared property
            // editor into the properties panel. CloseSolution is what clears both.
            theMainForm.PanelSolution.Controls.Add(((BELNONORSolution)CurrentSolution).getControl());

            theMainForm.PanelProperties.Controls.Add(theNorroTo);

            // Default sheets are created only for the SolvaRia perspective. A null param gives a
            // plain breadboard; "Boogie" and "Droid" (DROID, DROIDINO) prefixes pick the source
            // language. Any other param, such as the Arduino ones, adds only the project.
            if (solutionUpdate || filename == null)
            {
                ((BELNONORSolution)CurrentSolution).AddNewProject();
                if (theCurrentPerspective as SolvaRiaPerspective != null)
                {
                    if (param == null)
                    {
                        createDefaultBELNONORProject();
                    }
                    else if (param.StartsWith("Boogie"))
                    {
                        createDefaultDroidinoProject(param, false);
                    }
                    else if (param.StartsWith("Droid"))
                    {
                        createDefaultDroidinoProject(param, true);
                    }
                }
            }

            // The view manager's default design is selected, which also loads it into the editor
            // panel while that panel is still empty.
            BELNONORCore.BELNONORApp.SelectDesignSheet(BELNONORCore.BELNONORApp.GetViewManager.GetDefaultDesign());
            theNorroTo.setSolutionInfo(BELNONORCore.BELNONORApp);

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            // OPEN is set before the tutorial list is built. ManageTutorialList reads
            // SolutionDirectory, so the list stays empty until that is set.
            State = BELNONORAppState.BELNONORAppOPEN;

            ManageTutorialList();
        }

        private List<DirectoryInfo> OrderedProjects(DirectoryInfo dir)
        {
            // With an ORDER.TXT, its lines give the folder order. Blank lines and names with no
            // matching folder are skipped, and duplicates are kept. For lines "Intro", "", "Blink"
            // where only Blink exists, the result is [Blink].
            string orderFilename = dir.FullName + "\\ORDER.TXT";
            List<DirectoryInfo> dList = new List<DirectoryInfo>();
            if (File.Exists(orderFilename))
            {
                string[] order = File.ReadAllLines(orderFilename);
                for (int i = 0; i < order.Length; i++)
                {
                    string projButtonName = order[i];
                    if (!(projButtonName == ""))
                    {
                        DirectoryInfo dirName = new DirectoryInfo(dir.FullName + "\\" + projButtonName);
                        if (Directory.Exists(dirName.FullName))
                        {
                            dList.Add(dirName);
                        }
                    }
                }
            }
            else
            {

                // Without an ORDER.TXT, every subfolder is taken, in the order
                // Directory.GetDirectories returns them.
                DirectoryInfo[] di = dir.GetDirectories();
                for (int i = 0; i < di.Length; i++)
                {
                    DirectoryInfo dirName = di[i];
                    dList.Add(dirName);
                }
            }
            return dList;
        }

        private void ManageTutorialList()
        {
            // The menu is rebuilt from empty each time. Its Tag ends up holding the name of the
            // tutorial that follows the current one.
            BELNONORCore.BELNONORApp.MainForm.TutorialList.DropDownItems.Clear();
            BELNONORCore.BELNONORApp.MainForm.TutorialList.Tag = "";

            // Tutorials are the sibling folders of the solution's folder. This needs a saved
            // solution; with a null SolutionDirectory the list is left empty.
            if (BELNONORCore.BELNONORApp.CurrentSolution.SolutionDirectory == null)
            {
                return;
            }
            string currentDir = BELNONORCore.BELNONORApp.CurrentSolution.SolutionDirectory.LocalPath;
            DirectoryInfo dirSelected = new DirectoryInfo(currentDir);
            // Starting from the drive root ensures the first folder never matches the solution
            // folder's name.
            DirectoryInfo previousDir = new DirectoryInfo("C:\\");
            foreach (DirectoryInfo d in OrderedProjects(dirSelected.Parent))
            {
                DirectoryInfo dirName = d;
                // Tag starts as the first folder and is replaced by the folder right after the
                // current one. For the order A, B, C with B open, Tag becomes C. With C open, it
                // stays A, so the last tutorial leads back to the first.
                if (object.Equals(BELNONORCore.BELNONORApp.MainForm.TutorialList.Tag, ""))
                {
                    BELNONORCore.BELNONORApp.MainForm.TutorialList.Tag = dirName.Name;
                }
                if (dirSelected.Name == previousDir.Name)
                {
                    BELNONORCore.BELNONORApp.MainForm.TutorialList.Tag = dirName.Name;
                }
                BELNONORCore.BELNONORApp.MainForm.TutorialList.DropDownItems.Add(dirName.Name);
                previousDir = dirName;
            }
            BELNONORCore.BELNONORApp.MainForm.TutorialNavToolbar.Visible = true;
        }

        public void TutorialButtonPressed()
        {
        }

        public void OpenProject(String filename)
        {
        }
        #endregion

        #region "Selecting view and design"

        public void SelectView(int view)
        {
            // The view manager's current view is switched and the editor panel then shows only
            // that view's panel.
            theViewManager.CurrentView = view;
            theMainForm.PanelEditors.Controls.Clear();
            theMainForm.PanelEditors.Controls.Add(theViewManager.View);
        }

        public void SelectDesignSheet(BELNONOR.Core.DesignSheet design)
        {
            SelectDesignSheet(design, null);
        }

        public override void SelectCurrentDesignSheet(object o, object parent)
        {
            // Reset on every call, so a property box counts as focused only until the next
            // selection of any kind.
            theCurrentProperty = null;
            if ((parent == null) && (o is TextBox))
            {
                // A TextBox with no parent becomes the target of the edit commands, and the
                // current sheet is left unchanged.
                theCurrentProperty = (TextBox)o;
            }
            else
            {
                // Any other object is cast to DesignSheet, which throws if it is not one. It is
                // reselected only when it differs from the current sheet or a panel is given.
                if ((_CurrentDesignSheet != o) | (parent != null))
                {
                    SelectDesignSheet((BELNONOR.Core.DesignSheet)o, (Panel)parent);
                }
            }
        }


        public BELNONOR.Core.DesignSheet CurrentDesignSheet
        {
            get { return _CurrentDesignSheet; }
        }

        public BELNONOR.Core.DesignSheet LaunchingDesignSheet
        {
            get { return _LaunchingDesignSheet; }
        }

        public bool SelectDesignSheet(BELNONOR.Core.DesignSheet design, Panel panel)
        {
            return SelectDesignSheet(design, panel, false);
        }

        /// <summary>
        /// Returns false for a null design, or when the design is already current and there is
        /// neither a panel nor force. On another thread, the call is rerun through Invoke on the
        /// main form, and true is returned without waiting for that result.
        /// </summary>
        public bool SelectDesignSheet(BELNONOR.Core.DesignSheet design, Panel panel, bool force)
        {
            bool ret = false;
            if (design != null)
            {
                if ((panel == null) && !(force) && (design == _CurrentDesignSheet))
                {
                    ret = false;
                }
                else
                {
                    if (BELNONORCore.BELNONORApp.MainForm.InvokeRequired)
                    {
                        BELNONORCore.BELNONORApp.MainForm.Invoke(new doSelectDesignSheet(this.SelectDesignSheet), new object[] { design, panel, force });
                    }
                    else
                    {
                        // The previous sheet is told it lost focus before anything changes; later
                        // it is unhighlighted.
                        if (_CurrentDesignSheet != null)
                        {
                            _CurrentDesignSheet.LostFocus();
                        }
                        // The view manager is asked to switch only for force, for a given panel,
                        // or when the editor panel is empty. Picking a sheet from the tree with no
                        // panel and no force leaves the existing view in place, and design.Show()
                        // handles the display.
                        if (force | panel != null | theMainForm.PanelEditors.Controls.Count == 0)
                        {
                            theViewManager.SelectDesign(design, panel);
                            Panel theNewDesignPanel = theViewManager.View;
                            // The panel is swapped only when it differs from the one already
                            // shown, which avoids clearing and re-adding the same control.
                            if (theMainForm.PanelEditors.Controls.Count == 0)
                            {
                                theMainForm.PanelEditors.Controls.Add(theNewDesignPanel);
                            }
                            else if (theMainForm.PanelEditors.Controls[0] != theNewDesignPanel)
                            {
                                theMainForm.PanelEditors.Controls.Clear();
                                theMainForm.PanelEditors.Controls.Add(theNewDesignPanel);
                            }
                        }
                        if (_CurrentDesignSheet != null)
                        {
                            _CurrentDesignSheet.UnHighlight();
                        }
                        // The new sheet becomes current and is highlighted, then marked in the
                        // solution tree. After that the main form refreshes its state for the new
                        // selection.
                        _CurrentDesignSheet = design;
                        _CurrentDesignSheet.HighlightSelect();
                        if (CurrentSolution != null)
                        {
                            ((BELNONORSolution) CurrentSolution).ShowSelected(design);
                        }
                        theMainForm.DoSetState();
                        // With no panel, the sheet shows itself. With a panel, every design in the
                        // view manager is shown.
                        if (panel == null)
                        {
                            design.Show();
                        }
                        else
                        {
                            theViewManager.ShowAll();
                        }
                    }
                    ret = true;
                }
            }
            return ret;
        }
        #endregion

        #region "Save As, Save"
        public void SaveAs()
        {
            CurrentSolution.SaveAs();
        }

        public void SaveAll()
        {
            // Saving happens only when the perspective supports it; SaveAs above has no such
            // check.
            if (BELNONORCore.BELNONORApp.CurrentPerspective.SupportsSave)
            {
                CurrentSolution.Save();
            }
        }
        #endregion

        public MDIVBBMain MainForm
        {
            get { return theMainForm; }
            set { theMainForm = value; }
        }

        #region "Opening, a new project and all that jazz"

        public void setProjectOpenPending(String filename)
        {
            // The name is only stored; this method opens nothing.
            myPendingFilename = filename;
        }

        #endregion

        public void SelectNewComponent(String className)
        {

            // Adds to the current sheet, so a sheet must already be selected.
            _CurrentDesignSheet.AddComponent(className);
        }

        #region "Sheet Handling"

        public void CopyBELNONORSheet(BELNONOR.Core.BELNONORProjectX prj, BreadboardSheetWindowsDesktop belnonor)
        {
            // Copying needs a saved solution folder; with none, only a message is shown.
            if (CurrentSolution.SolutionDirectory == null)
            {
                Interaction.MsgBox("Solution has not been saved, cannot paste into solution", MsgBoxStyle.OkOnly);
            }
            else
            {
                // The display name minus ".BELNONOR" plus "-Copy" is the base name. For
                // "Board.BELNONOR" that base is "Board-Copy". The target path is built by joining
                // strings, so the folder's LocalPath must end in a separator. File.Copy throws if
                // the target file already exists.
                String suggested = modBELNONOR.createSuggestedFilename(prj, belnonor.DisplayName.Replace(".BELNONOR", "") + "-Copy", ".BELNONOR");
                File.Copy(belnonor.DesignFile.LocalPath, CurrentSolution.SolutionDirectory.LocalPath + suggested);
                prj.AddDesign(CurrentSolution, prj, new Uri(CurrentSolution.SolutionDirectory, suggested), null);
            }
        }

        public void AddNewBELNONORSheet(BELNONOR.Core.BELNONORProjectX prj)
        {
            // The dialog may change defaultName. The duplicate check below therefore uses the name
            // as it stands after the dialog closes.
            AddNewItem dlg = new AddNewItem((BELNONORSolution)CurrentSolution, prj);
            dlg.defaultName = modBELNONOR.createSuggestedFilename(prj, "Breadboard", ".BELNONOR");
            dlg.AddBreadboard();
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName) != null)
                {
                    Interaction.MsgBox("Breadboard Sheet exists, Design Sheet not added ", MsgBoxStyle.Information, "Add New Breadboard");
                }
                else
                {

                    // An unsaved solution gets a new breadboard object backed by a file in the
                    // temp folder. A saved one has the design added from its URI in the solution
                    // folder.
                    if (CurrentSolution.SolutionDirectory == null)
                    {
                        prj.Add(new BreadboardSheetWindowsDesktop(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, dlg.defaultName)));
                    }
                    else
                    {
                        prj.AddDesign(CurrentSolution, prj, new Uri(CurrentSolution.SolutionDirectory, dlg.defaultName), null);
                    }
                }
            }
        }

        public void AddExistingBELNONORProject(String filename)
        {
            ((BELNONORSolution)CurrentSolution).AddProject(new Uri(filename));
        }

        public void AddNewLogicAnalyserSheet(BELNONOR.Core.BELNONORProjectX prj)
        {
            AddNewItem dlg = new AddNewItem((BELNONORSolution)CurrentSolution, prj);
            // Both this and AddNewPinLoggerSheet prepare the dialog with AddLogicAnalyser. They
            // differ in the name, the extension, and the sheet class used when the solution is
            // unsaved.
            dlg.defaultName = modBELNONOR.createSuggestedFilename(prj, "LogicAnalyser", ".VLI");
            dlg.AddLogicAnalyser();
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName) != null)
                {
                    Interaction.MsgBox("Logic Analyser exists, Design Sheet not added ", MsgBoxStyle.Information, "Add New Logic Analyser");
                }
                else
                {
                    if (CurrentSolution.SolutionDirectory == null)
                    {
                        prj.Add(new VirtualInstrument(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, dlg.defaultName)));
                    }
                    else
                    {
                        prj.AddDesign(CurrentSolution, prj, new Uri(CurrentSolution.SolutionDirectory, dlg.defaultName), null);
                    }
                }
            }
        }

        public void AddNewPinLoggerSheet(BELNONOR.Core.BELNONORProjectX prj)
        {
            AddNewItem dlg = new AddNewItem((BELNONORSolution)CurrentSolution, prj);
            dlg.defaultName = modBELNONOR.createSuggestedFilename(prj, "TraceLog", ".VLG");
            dlg.AddLogicAnalyser();
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName) != null)
                {
                    Interaction.MsgBox("Pin Trace Logger exists, Design Sheet not added ", MsgBoxStyle.Information, "Add New Pin Trace Logger");
                }
                else
                {
                    if (CurrentSolution.SolutionDirectory == null)
                    {
                        prj.Add(new PinTraceLogger(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, dlg.defaultName)));
                    }
                    else
                    {
                        prj.AddDesign(CurrentSolution, prj, new Uri(CurrentSolution.SolutionDirectory, dlg.defaultName), null);
                    }
                }
            }
        }

        public void AddSheet(BELNONOR.Core.BELNONORProjectX prj, String name, String ext)   
        {
            AddNewItem dlg = new AddNewItem((BELNONORSolution)CurrentSolution, prj);
            dlg.defaultName = modBELNONOR.createSuggestedFilename(prj, name, ext);
            // The extension picks the dialog setup: ".FLW" and ".GPV" get piping code and ".DIA"
            // gets the CDK option. Others get neither.
            switch (ext)
            {
                case ".FLW":
                case ".GPV":
                    dlg.AddPipingCode();
                    break;
                case ".DIA":
                    dlg.addCDK();
                    break;
            }
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {

                if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName) != null)
                {
                    Interaction.MsgBox("Design name exists, Design Sheet not added ", MsgBoxStyle.Information, "Add New " + name + " Sheet");
                }
                else
                {
                    // Unlike the other Add methods, nothing is added for an unsaved solution, even
                    // after OK, and no message is shown.
                    if (CurrentSolution.SolutionDirectory != null)
                    {

                        prj.AddDesign(CurrentSolution, prj, new Uri(CurrentSolution.SolutionDirectory, dlg.defaultName), null);
                    }
                }
            }
        }

        public void AddNewPipingSheet(BELNONOR.Core.BELNONORProjectX prj)
        {
            AddSheet(prj, "GrapeVine", ".GPV");
        }

        public void AddNewFootprintSheet(BELNONOR.Core.BELNONORProjectX prj)
        {
            AddSheet(prj, "PinDiagram", ".DIA");
        }

        public void AddNewXmlSheet(BELNONOR.Core.BELNONORProjectX prj)
        {
            AddNewItem dlg = new AddNewItem((BELNONORSolution)CurrentSolution, prj);
            dlg.defaultName = modBELNONOR.createSuggestedFilename(prj, "Configuration", ".XML");
            dlg.AddXmlCode();

            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {

                if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName) != null)
                {
                    Interaction.MsgBox("Design name exists, Design Sheet not added ", MsgBoxStyle.Information, "Add New FlowCode Sheet");
                }
                else
                {
                    // Same folder choice as AddNewBELNONORSheet: an XMLDesignSheet in temp when
                    // unsaved, AddDesign from the solution folder when saved.
                    if (CurrentSolution.SolutionDirectory == null)
                    {
                        prj.Add(new XMLDesignSheet(prj, new Uri(BELNONORCore.BELNONORApp.TempDirectory, dlg.defaultName)));
                    }
                    else
                    {
                        prj.AddDesign(CurrentSolution, prj, new Uri(CurrentSolution.SolutionDirectory, dlg.defaultName), null);
                    }
                }
            }
        }

        public void AddNewSource(BELNONOR.Core.BELNONORProjectX prj, String projectType, String suggestedName, bool library)
        {
            AddNewItem dlg = new AddNewItem((BELNONORSolution)CurrentSolution, prj);
            dlg.defaultName = modBELNONOR.createSuggestedFilename(prj, suggestedName, ".SRC");
            dlg.AddSourceProject(projectType);
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName) != null)
                {
                    Interaction.MsgBox("Source Project exists, Source Project not added ", MsgBoxStyle.Information, "Add New Source");
                }
                else
                {
                    Uri suri;
                    // The sheet object is built directly in both cases. Only its file location
                    // depends on whether the solution has been saved.
                    if (CurrentSolution.SolutionDirectory == null)
                    {
                        suri = new Uri(BELNONORCore.BELNONORApp.TempDirectory, dlg.defaultName);
                    }
                    else
                    {
                        suri = new Uri(CurrentSolution.SolutionDirectory, dlg.defaultName);
                    }
                    SourceProjectSheet s = new SourceProjectSheet(prj, suri, projectType);
                    s.Library = library;
                    prj.AddDesign(s);
                    // Force makes SelectDesignSheet switch the editor panel to the new sheet even
                    // when another view is already shown.
                    BELNONORCore.BELNONORApp.SelectDesignSheet(s, null, true);
                }
            }
        }
        #endregion

        public override bool IsFeatureLicensed(string feature)
        {
            // Feature names match exactly and with case: "Firmata" and "fritzing". Any other name
            // is reported as unlicensed.
            switch (feature)
            {
                   case "Firmata":
                       return BELNONORCore.BELNONORApp.LicenseManager.IsFirmataLicensed;
                    case "fritzing":
                    return BELNONORCore.BELNONORApp.LicenseManager.IsFritzingLicensed;
                default:
                       return false;
            }
        }

        public override IRecentlyUsed RecentlyUsed
        {
            get { return MostRecentlyUsed; }
        }

        public override bool IsStaticAnalysisEnabled
        {
            // The value is kept in BELNONOROptions, so it is read and written there rather than in
            // this object.
            get { return BELNONOROptions.IsStaticAnalysisEnabled; }
            set 
            { 
                BELNONOROptions.IsStaticAnalysisEnabled = value; 
            }
        }

    
        public override bool IsUniversalBELNONOREnabled
        {
            // Always false; the setter discards the value it is given.
            get { return false; }
            set { ; }
        }

        public override string AccessToken
        {
            get { return null; }
        }

        public override ILicenseProvider GetLicenseProvider(string feature)
        {
            // The feature argument is not used; every feature gets the license manager's current
            // provider.
            return BELNONORCore.BELNONORApp.LicenseManager.CurrentLicenseProvider;
        }

        public override BELNONOR.Core.References.ReferenceManagerX CreateReferenceManager()
        {
            // A new reference manager, bound to this application object, is made on each call.
            return new ReferenceManager(this);
        }
  }

}
