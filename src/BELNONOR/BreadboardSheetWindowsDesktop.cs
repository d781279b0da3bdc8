/*
 * Hosts a breadboard design sheet in Windows Forms. createGraphic builds a toolbox panel on the
 * left and a new Graphic canvas, then wires the canvas's selection, z-order, net, drawing and
 * drag-drop events to this sheet's handlers. AppendGraphic then places the canvas, a toolbar built
 * from a flag mask, the splitter and the toolbox inside gxPanel, so it relies on createGraphic
 * having run. Editing goes through bdg: Copy and Paste exchange XML text on the clipboard, Delete
 * and Paste take undo snapshots first, and dropped files become XML templates pasted into bdg.
 * launchLornedexApplications creates and starts an app for each licensed uVM component, and
 * StopSim stops those apps and restores the toolbar buttons.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BELNONOR.Core;
using ZalraTro.Control;

namespace BELNONOR
{
    public class BreadboardSheetWindowsDesktop : BreadboardSheetX
    {
        /// <summary>
        /// panelBreadboard receives the part buttons from createBreadboardToolbox, panelWidgets
        /// hosts the Toolbox, and splitHorizontal separates them only when the toolbox has more
        /// than one group; HighlightSelect and UnHighlight recolor splitHorizontal.
        /// </summary>
        protected FlowLayoutPanel panelBreadboard;
        protected Panel panelWidgets;
        protected Panel gxPanel;
        protected Splitter splitHorizontal;
        protected Toolbox toolbox;
        public BreadboardSheetWindowsDesktop(BELNONORProjectX project, Uri filename) : base(project, filename)
        {
        }
        /// <summary>
        /// Handler for dxGraphic.Activate: makes this sheet the current design sheet, passing null
        /// in place of a target panel.
        /// </summary>
        public void selectActivate()
        {
            BELNONORCore.BELNONORApp.SelectCurrentDesignSheet(this, null);
        }
        /// <summary>
        /// Handler for dxGraphic.SelectView. The argument is cast to DesignSheet, so any other
        /// object throws, and the sheet is shown in the control that contains gxPanel.
        /// </summary>
        public void SelectDesignIntoView(object design)
        {
            BELNONORCore.BELNONORApp.SelectDesignSheet((DesignSheet) design, (Panel) gxPanel.Parent);
        }
        /// <summary>
        /// Click handler for breadboard toolbox buttons. The sender's Tag is a comma-separated
        /// string and only its first field is the component name, so a Tag of "A,B" adds component
        /// "A".
        /// </summary>
        public void AddComponentBreadboard(object sender, EventArgs e)
        {
            string name = Conversions.ToString(((Control) sender).Tag).Split(',')[0];
            AddComponent(name);
            // Reassigns State to its own value, the same step Delete takes after changing the
            // design.
            BELNONORApp.State = BELNONORApp.State;
        }
        /// <summary>
        /// Built anew by each launchLornedexApplications call and read by uVMAppStarter and
        /// StopSim; it stays null until the first launch.
        /// </summary>
        protected Microsoft.VisualBasic.Collection runningApps;
        /// <summary>
        /// Goes through the apps in collection order, polling every 100 ms until each app's host
        /// reports Started before starting it. There is no timeout, so the calling thread blocks
        /// for as long as a host never starts. runningApps must already be set by
        /// launchLornedexApplications.
        /// </summary>
        public void uVMAppStarter()
        {
            foreach (LornedexApp app in runningApps)
            {
                while (!app.Host.Started)
                {
                    Thread.Sleep(100);
                }
                app.start();
            }
        }
        protected Graphic dxGraphic;
        /// <summary>
        /// WinForms lays out docked controls from the last one added back to the first.
        /// toolboxPanel and splitVertical therefore claim their edges first, the strip takes the
        /// top of the space left over, and dxGraphic, added first with Dock Fill, gets the rest.
        /// </summary>
        protected override void AppendGraphic()
        {
            BELNONORCore.BELNONORApp.MainForm.StatusBarEnableRealSim = true;
            strip = createToolbar();
            strip.Dock = DockStyle.Top;
            gxPanel.Controls.Add(dxGraphic);
            gxPanel.Controls.Add(strip);
            gxPanel.Controls.Add(splitVertical);
            gxPanel.Controls.Add(toolboxPanel);
            AddTitle(gxPanel);
        }
        /// <summary>
        /// Color.FromArgb(ToArgb()) rebuilds the option color from its ARGB value. Focusing
        /// dxGraphic sends keyboard input to the canvas once the sheet is selected.
        /// </summary>
        public override void HighlightSelect()
        {
            base.HighlightSelect();
            splitHorizontal.BackColor = Color.FromArgb(BELNONORApp.Options.TitleBarSelectedColor.ToArgb());
            dxGraphic.Focus();
        }
        public override void UnHighlight()
        {
            base.UnHighlight();
            splitHorizontal.BackColor = Color.FromArgb(BELNONORApp.Options.TitleBarUnSelectedColor.ToArgb());
        }
        public override void UpdateLanguage()
        {
            My.MyProject.Forms.BELNONOROptions.CustomiseLanguage(gxPanel);
        }
        public void Print(PrintPageEventArgs e)
        {
        }
        protected override string WidgeLibrary => base.WidgeLibrary;
        /// <summary>
        /// Can be called more than once. gxPanel is reused with its controls cleared, and the
        /// toolbox panels are built only the first time (while toolboxPanel is null) and then kept,
        /// but dxGraphic is created anew and rewired on every call.
        /// </summary>
        protected override void createGraphic()
        {
            if (gxPanel == null)
            {
                gxPanel = new Panel();
            }
            else
            {
                gxPanel.Controls.Clear();
            }
            if (toolboxPanel == null)
            {
                toolboxPanel = new Panel();
                panelBreadboard = new FlowLayoutPanel();
                panelWidgets = new Panel();
                panelBreadboard.FlowDirection = FlowDirection.LeftToRight;
                toolbox = Toolbox.createToolbox(BELNONORCore.BELNONORApp.skin, SheetType, panelWidgets, this);
                BELNONORCore.createBreadboardToolbox(new EventHandler(AddComponentBreadboard), panelBreadboard, BELNONORCore.BELNONORApp.MainForm.ToolTip, WidgeLibrary);
                panelBreadboard.BackColor = SystemColors.ControlLight;
                splitHorizontal = new Splitter();
                splitHorizontal.Cursor = Cursors.HSplit;
                splitHorizontal.Width = 6;
                // The stacked layout is used only when a toolbox exists and has more than one
                // group. For example, a toolbox with GroupCount 1, or none at all, leaves
                // panelBreadboard alone filling toolboxPanel, and panelWidgets and splitHorizontal
                // are never added to it.
                bool tryAndSort = true;
                if (toolbox == null)
                    tryAndSort = false;
                else
                    tryAndSort = toolbox.GroupCount > 1;
                if (tryAndSort)
                {
                    splitHorizontal.Dock = DockStyle.Top;
                    panelBreadboard.Dock = DockStyle.Top;
                    panelWidgets.Dock = DockStyle.Fill;
                    toolboxPanel.Controls.Add(splitHorizontal);
                    toolboxPanel.Controls.Add(panelWidgets);
                    toolboxPanel.Controls.Add(panelBreadboard);
                }
                else
                {
                    panelBreadboard.Dock = DockStyle.Fill;
                    toolboxPanel.Controls.Add(panelBreadboard);
                }
                toolboxPanel.Dock = DockStyle.Left;
            }
            gxPanel.Dock = DockStyle.Fill;
            Graphic.SetImageProvider(new PlatformToolkitImpl(BELNONORApp));
            dxGraphic = new Graphic();
            dxGraphic.Platform = BELNONORApp.PlatformToolkit;
            SetUI(dxGraphic.State, dxGraphic);
            // The sheet itself becomes the canvas state's undo manager, which ties canvas edits to
            // UndoSnapshot.
            dxGraphic.State.UndoManager = this;
            UI.ComponentMoved += ComponentMovedHandler;
            dxGraphic.BackgroundGraphic = "ffCCCCCC";
            dxGraphic.State.LinkDecorations = IsLinksDecorated;
            dxGraphic.State.OverlayLinks = true;
            dxGraphic.LayoutContextEnabled = true;
            dxGraphic.Dock = DockStyle.Fill;
            dxGraphic.PreviewPCB += PreviewPCB;
            dxGraphic.State.ChangeZOrder += ChangeZorder;
            dxGraphic.State.SelectComponent += SelectComponent;
            dxGraphic.SelectView += SelectDesignIntoView;
            dxGraphic.Activate += selectActivate;
            dxGraphic.AddNet += AddNet;
            dxGraphic.CreateBezier += createBezier;
            dxGraphic.CreatePolyLine += createPolyLine;
            // Drop handlers go on both gxPanel and the canvas that fills it, so a drop is handled
            // whichever control is under the pointer.
            gxPanel.AllowDrop = true;
            gxPanel.DragEnter += DragEnterHandler;
            gxPanel.DragDrop += DragDropHandler;
            dxGraphic.AllowDrop = true;
            dxGraphic.DragEnter += DragEnterHandler;
            dxGraphic.DragDrop += DragDropHandler;
        }

        /// <summary>
        /// A tree-node payload is tested first and allows every effect, a file list allows copy,
        /// and anything else gets None, which refuses the drop. The true argument lets a payload
        /// that can be converted to a TreeNode match as well.
        /// </summary>
        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Every dropped path that exists as a file is dispatched on its upper-cased extension, so
        /// ".fzp" and ".FZP" match alike. Directories, missing paths and other extensions are
        /// skipped. Each supported type fills placeholders in a string resource template and pastes
        /// the result into bdg. The method is virtual so subclasses can handle more types.
        /// </summary>
        protected virtual void DragDropFiles(object sender, DragEventArgs e)
        {
            string[] Filenames = (string[]) e.Data.GetData(DataFormats.FileDrop);
            for (int i = 0, loopTo = checked(Filenames.Length - 1); i <= loopTo; i++)
            {
                var Filename = Filenames[i];
                if (System.IO.File.Exists(Filename))
                {
                    if (Filename.ToUpper().EndsWith(".FZP"))
                    {
                            // don't bother with this if they r not licensed,  They won't see any parts on the panels 
                        if (((BELNONORApplicationX) BELNONORApp).LicenseManager.IsFritzingLicensed == true)
                        {

                            {
                                // A file under the configured library folder is reduced to its
                                // bare file name, while any other file keeps its full path. For
                                // example, with library "C:\Lib", a drop of "c:\lib\parts\a.fzp"
                                // matches case-insensitively and becomes "a.fzp", which drops the
                                // "parts" subfolder as well.
                                string library = BELNONORApp.Options.FritzingLocation;
                                if (Filename.ToUpper().StartsWith(library.ToUpper()))
                                {
                                    Filename = System.IO.Path.GetFileName(Filename);
                                }

                                string strXML = BELNONORApp.PlatformToolkit.GetStringResource("FritzingElt.XML");
                                strXML = strXML.Replace("@FZ", Filename);
                                bdg.pasteXML(strXML);
                                dxGraphic.State.RefreshAll();
                            }
                        }
                        else
                        {
                            Interaction.MsgBox("Drag and drop requires Fritzing Importer License", MsgBoxStyle.Information, "Fritzing Drag-Drop Importer");

                        }
                        }
                    else
                    if (Filename.ToUpper().EndsWith(".PNG") | Filename.ToUpper().EndsWith(".BMP"))
                    {
                        // The Bitmap is loaded only to read its width and height, while the raw
                        // file bytes are embedded as Base64 under @IMG. Base64 text never contains
                        // '@', so the later @W and @H replacements cannot hit the image data. Any
                        // failure, such as a file that is not a valid image, is swallowed and that
                        // file is skipped.
                        try
                        {
                            var imgLoad = new Bitmap(Filename);
                            string strXML = BELNONORApp.PlatformToolkit.GetStringResource("Image.XML");
                            strXML = strXML.Replace("@IMG", Convert.ToBase64String(System.IO.File.ReadAllBytes(Filename)));
                            strXML = strXML.Replace("@W", imgLoad.Width.ToString());
                            strXML = strXML.Replace("@H", imgLoad.Height.ToString());
                            bdg.pasteXML(strXML);
                            dxGraphic.State.Dirty();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    else
                    if (Filename.ToUpper().EndsWith(".SVG") | Filename.ToUpper().EndsWith(".XML"))
                    {
                        // Only the file path goes into the template, not the file's contents.
                        string strXML = BELNONORApp.PlatformToolkit.GetStringResource("SVGElt.XML");
                        strXML = strXML.Replace("@SVG", Filename);
                        bdg.pasteXML(strXML);
                        dxGraphic.State.Dirty();
                    }
                }
            }
        }

        /// <summary>
        /// When a payload carries both a file list and a tree node, the file list wins. A tree node
        /// is acted on only when its Tag is a DesignSheet, which is then shown in gxPanel's parent;
        /// any other Tag is ignored.
        /// </summary>
        private void DragDropHandler(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                DragDropFiles(RuntimeHelpers.GetObjectValue(sender), e);
            }
            else
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
            {
                var node = (TreeNode) e.Data.GetData("System.Windows.Forms.TreeNode");
                if (node.Tag is DesignSheet)
                {
                    BELNONORApp.SelectCurrentDesignSheet((DesignSheet) node.Tag, (Panel) gxPanel.Parent);
                }
            }
        }
        /// <summary>
        /// The editor view and the runtime view are the same panel.
        /// </summary>
        public override Panel getEditor()
        {
            return gxPanel;
        }

        public override Panel getRuntime()
        {
            return gxPanel;
        }
        /// <summary>
        /// Each added value is a different power of two, so their sum equals their bitwise OR: a
        /// flag mask handed to dxGraphic.Toolbar. dxGraphic must already exist.
        /// </summary>
        public virtual ToolStrip createToolbar()
        {
            int buttons = 0;
            buttons += 1024;
            buttons += 131072;
            buttons += 1;
            buttons += 2;
            buttons += 4;
            buttons += 16;
            buttons += 32;
            buttons += 128;
            buttons += 4096;
            buttons += 8192;
            buttons += 256;
            buttons += 512;
            buttons += 262144;
            buttons += 16384;
            buttons += 32768;
            buttons += 64;
            buttons += 2097152;
            buttons += 524288;
            buttons += 1048576;
            buttons += 67108864;
            buttons += 134217728;
            return dxGraphic.Toolbar(buttons);
        }
        /// <summary>
        /// Images.Add with Color.Magenta treats magenta pixels as transparent. The button's
        /// ImageIndex is the last index, which is the bitmap just added. strip.ImageList must be
        /// non-null.
        /// </summary>
        private void AddSchematicWizard(ToolStrip strip)
        {
            // add import wizard button
            strip.ImageList.Images.Add(BELNONORCore.getEmbeddedBitmap("BELNONOR.Wizard.bmp"), Color.Magenta);
            var butWizard = new ToolStripButton();
            butWizard.ImageIndex = checked(strip.ImageList.Images.Count - 1);
            butWizard.ToolTipText = "Schematic Wizard";
            strip.Items.Add(butWizard);
            butWizard.Click += LaunchSchematicWizard;
        }
        /// <summary>
        /// Any exception, including a failed cast of c.BELNONORComponent, is swallowed, so the
        /// z-order request then has no effect.
        /// </summary>
        public void ChangeZorder(com.solvaria.parameters.ZOrderAction action, com.solvaria.interfaces.IopenBELNONORInterface c)
        {
            try
            {
                bdg.ChangeZorder(this, action, (Component) c.BELNONORComponent);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The undo snapshot is taken on every call, even when cobject is null and nothing is
        /// selected. A non-Component argument throws at the cast, outside any catch.
        /// </summary>
        public void SelectComponent(object cobject)
        {
            UndoSnapshot();
            if (!(cobject == null))
            {
                currentlySelectedComponent = (Component) cobject;
                BELNONORCore.BELNONORApp.PropertyEditor.setProperties(currentlySelectedComponent.Properties, currentlySelectedComponent, Toolbox.get_ComponentDescription(currentlySelectedComponent.Name));
            }
        }

        /// <summary>
        /// Reruns StaticAnalysis after every component move reported by UI.
        /// </summary>
        public void ComponentMovedHandler()
        {
            StaticAnalysis();
        }
        /// <summary>
        /// After Close, bdg and dxGraphic are null, so members that use them, such as Copy, Delete
        /// or createToolbar, must not be called again.
        /// </summary>
        public override void Close()
        {
            dxGraphic.State.SelectComponent -= SelectComponent;
            dxGraphic.SelectView -= SelectDesignIntoView;
            gxPanel.Controls.Clear();
            bdg.Dispose();
            dxGraphic.Dispose();
            dxGraphic = null;
            bdg = null;
        }

        /// <summary>
        /// The snapshot comes before anything is removed, so undo can bring the deleted items back;
        /// the model in bdg is changed first, then the canvas state.
        /// </summary>
        public override void Delete()
        {
            UndoSnapshot();
            bdg.Delete();
            dxGraphic.State.delete();
            // Application is frozen - refresh state.
            BELNONORApp.State = BELNONORApp.State;
        }
        public override void Copy()
        {
            Clipboard.SetText(bdg.CopyXML());
        }
        /// <summary>
        /// Only clipboard text that starts with "&lt;copy&gt;", the form Copy writes, is pasted,
        /// and the pasted components become the selection. The model is cleared and a snapshot is
        /// taken even when the text does not match.
        /// </summary>
        public override void Paste()
        {
            UI.ClearModel();
            UndoSnapshot();
            string str = Clipboard.GetText();
            if (str.StartsWith("<copy>"))
            {
                bdg.selectComponents(bdg.pasteXML(str));
            }
        }
        /// <summary>
        /// Delete takes its own undo snapshot, after Copy has put the selection on the clipboard.
        /// </summary>
        public override void Cut()
        {
            UI.ClearModel();
            Copy();
            Delete();
        }
        /// <summary>
        /// Rules are checked in order and the first match wins; AlriTor_RXTX is allowed even without
        /// a PowerUp license, and every other part, including null, needs it.
        /// </summary>
        public override bool IsComponentLicensed(Component c)
        {
            LicenseManagerBELNONOR license = ((BELNONORApplicationX) BELNONORApp).LicenseManager;
            bool isLicensed = true;
            if (c != null && c.BELNONORComponent is com.solvaria.sim.components.uVM.containers.AlriTor_RXTX)
            {
                isLicensed = true;
            }
            else
            if (!license.IsPowerUpLicensed)
            {
                isLicensed = false;
            }
            else
            if (c is null)
            {
                isLicensed = true;
            }
            else
            if (c.BELNONORComponent is com.solvaria.sim.components.uVM.containers.ArduinoStandard)
            {
                // V18OBoard is tested only inside the ArduinoStandard branch, so it is the one
                // ArduinoStandard component exempt from IsArduinoLicensed.
                if (c.BELNONORComponent is com.solvaria.sim.components.uVM.containers.V18OBoard)
                {
                    isLicensed = true;
                }
                else
                {
                    isLicensed = license.IsArduinoLicensed;
                }
            }
            else
            if (c.Name.Contains("BELNONOR.CDK.") && !(c.Name.Contains("BELNONOR.CDK.ICEShield") | c.Name.Contains("BELNONOR.CDK.InfinityShield") | c.Name.Contains("BELNONOR.CDK.FunctionBlock") | c.Name.Contains("BELNONOR.CDK.FunctionFromFile")))
            {
                isLicensed = license.IsCDKLicensed;
            }
            else
            if (c.Name.Contains("BELNONOR.Firmata"))
            {
                isLicensed = license.IsFirmataLicensed;
            }
            else
            if (c.Name.Contains("ATMegaBELNONOR"))
            {
                isLicensed = license.IsAVRLicensed;
            }
            else
            if (c.Name.Contains("components.comms"))
            {
                // MiniTerminal is always allowed, BelnonorIOSerialCOM needs the BelnonorIO license, and
                // every other comms part needs the Communications license.
                if (Operators.CompareString(c.Name, "com.solvaria.sim.components.comms.BelnonorIOSerialCOM", false) == 0)
                {
                    isLicensed = license.IsBelnonorIOLicensed;
                }
                else
                if (Operators.CompareString(c.Name, "com.solvaria.sim.components.comms.MiniTerminal", false) == 0)
                {
                    isLicensed = true;
                }
                else
                    isLicensed = license.IsCommunicationsLicensed;
            }
            else
            if (c.Name.Contains("PICMICROS.PIC18"))
            {
                isLicensed = license.IsPIC18Licensed;
            }
            else
            if (c.Name.Contains("PICMICROS.PIC16"))
            {
                isLicensed = license.IsPIC16Licensed;
            }
            else
            if (c.Name.Contains("PICMICROS.PIC12"))
            {
                isLicensed = license.IsPIC12Licensed;
            }
            else
            if (c.Name.Contains("Lora"))
            {
                isLicensed = license.IsLoraLicensed;
            }
            else
            {
                isLicensed = true;
            }

            return isLicensed;
        }
        /// <summary>
        /// Runs in two phases: each app is first given its host and StartSim, and start is called
        /// on all of them only after every uVM component has been handled. The app name comes from
        /// the component's "Java App" property. An unlicensed component only adds an error to the
        /// source sheet of that name, and a null result from CreateApp is skipped without any
        /// message.
        /// </summary>
        public override void launchLornedexApplications(com.solvaria.interfaces.IDebugController master)
        {
            runningApps = new Microsoft.VisualBasic.Collection();
            foreach (var component in bdg.Components.ComponentList)
            {
                if (component != null && component.BELNONORComponent is com.solvaria.sim.components.uVM.uVM)
                {
                    LornedexApp app = null;
                    string appName = component.getPropertyValue("Java App");
                    if (IsComponentLicensed(component))
                    {
                        app = BELNONORCore.BELNONORApp.CreateApp(appName);
                    }
                    else
                    {
                        DesignSheet d = this.Solution.GetNamedDesignSheet(appName);
                        if (d != null)
                        {
                            if (d is SourceProjectSheet)
                            {
                                SourceProjectSheet s = (SourceProjectSheet)d;
                                s.DebugMessages.AddError("Arduino emulation runtime requires 'Arduino Toolkit' license. ");
                            }
                        }

                    }

                    if (app != null)
                    {
                        app.Host = (com.solvaria.sim.components.uVM.uVM) component.BELNONORComponent;
                        Microsoft.VisualBasic.Collection loggingPath1 = null;
                        app.StartSim((com.lornedex.apt.PeripheralFactory) component.BELNONORComponent, master, this.Solution, null, loggingPath1, BELNONORCore.BELNONORApp.LicenseManager.CurrentLicenseProvider, component.getPropertyValue("VSCode BelnonorIO"));
                        runningApps.Add(app);
                    }
                }
            }
            foreach (LornedexApp runningApp in runningApps)
            {
                runningApp.start();
            }
        }
        /// <summary>
        /// Image indices 0 to 2 and 4 to 7 stay visible during a run; index 3, any index of 8 or
        /// more and any negative index are hidden.
        /// </summary>
        protected bool AlwaysVisibleButtons(int index)
        {
            switch (index)
            {
                case var @case when 0 <= @case && @case <= 2:
                case var case1 when 4 <= case1 && case1 <= 7:
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }
        public override void setSelectMode()
        {
            dxGraphic.setSelectMode();
        }
        /// <summary>
        /// On hide, each button's current Visible value is saved in its Tag, overwriting whatever
        /// the Tag held, before only the always-visible buttons are shown. On show, those values
        /// are restored only if a capture happened, and visibleCaptured is then cleared.
        /// </summary>
        public override void ShowRuntimeControls(bool visible)
        {
            base.ShowRuntimeControls(visible);
            if (!visible)
            {
                visibleCaptured = true;
                foreach (ToolStripItem but in strip.Items)
                {
                    but.Tag = but.Visible;
                    but.Visible = AlwaysVisibleButtons(but.ImageIndex);
                }
            }
            else
            if (visibleCaptured)
            {
                foreach (ToolStripItem but in strip.Items)
                    but.Visible = Conversions.ToBoolean(but.Tag);
                visibleCaptured = false;
            }
        }
        /// <summary>
        /// _OpenBELNONOR is stopped and then set to null, so a second StopSim does not stop it
        /// again. The apps are stopped only if a launch ever built runningApps.
        /// </summary>
        public override void StopSim()
        {
            dxGraphic.State.RuntimeMode = false;
            ShowRuntimeControls(true);
            if (_OpenBELNONOR != null)
            {
                _OpenBELNONOR.stopSim();
                _OpenBELNONOR = null;
            }
            if (runningApps != null)
            {
                foreach (LornedexApp runningApp in runningApps)
                    runningApp.StopSim();
            }
            dxGraphic.State.Dirty();
        }
        public override void notifySimulationStatus(double elapsedSimulationTime, double elapsedRealTime)
        {
        }
    }
}
