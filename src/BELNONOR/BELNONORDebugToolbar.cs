/*
 * Builds and drives the debugger toolbar: one ToolStrip holding build, download, debug-mode, run,
 * pause, reset and stepping buttons, whose visibility and enabled state are recomputed from the
 * current source project's State. DoEnables combines that state with per-language visibility flags
 * set in the SourceProject setter, and is marshalled onto the toolbar's UI thread when called from
 * elsewhere. Button clicks forward to the source project or to the inherited Debugee and stepping
 * methods, and then call setEnables to write the new state back. The download split button
 * rebuilds its drop-down on each opening from the Arduino-type components found on every
 * Breadboard sheet.
 */
using BELNONOR;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace BELNONOR
{
    public class BELNONORDebugToolbar : BELNONOR.Core.BELNONORDebugToolbarX
    {
        /// <summary>
        /// Parameterless callback type used to re-run a method on the toolbar's UI thread through
        /// Control.Invoke, by DoEnables and notifyConnectionExited.
        /// </summary>
        public delegate void DoEnablesCallback();
        /// <summary>
        /// Embedded resource names passed to BELNONORCore.getEmbeddedBitmap when the constructor
        /// builds each button image.
        /// </summary>
        const string IMAGE_TOOLBAR_BUILD = "toolbar-verify.png";
        const string IMAGE_TOOLBAR_RUN = "toolbar-debug-play.png";
        const string IMAGE_TOOLBAR_STEP = "toolbar-debug-step.png";
        const string IMAGE_TOOLBAR_STEPOUT = "stepOut.bmp";
        const string IMAGE_TOOLBAR_STEPOVER = "stepOver.bmp";
        const string IMAGE_TOOLBAR_RESTART = "toolbar-debug-restart.png";
        const string IMAGE_TOOLBAR_STEP_CLOCK = "stepClock.bmp";
        const string IMAGE_TOOLBAR_TRACE_BACK = "TraceBack.bmp";
        const string IMAGE_TOOLBAR_TRACE_FORWARD = "TraceForward.bmp";
        const string IMAGE_TOOLBAR_DOWNLOAD = "toolbar-upload.png";
        const string IMAGE_TOOLBAR_PAUSE = "toolbar-debug-pause.png";
        const string IMAGE_TOOLBAR_BREAKPOINT_CLEAR = "BreakpointsClear.bmp";
        const string IMAGE_TOOLBAR_DEBUG = "toolbar-debug-bug.png";
        private const string DOWNLOAD_PROGRAM_TERMINAL = "Program and connect Terminal";
        private const string DOWNLOAD_PROGRAM_ONLY = "Program only";
        private const string DOWNLOAD_TERMINAL_ONLY = "Connect Terminal Only";
        private const string DOWNLOAD_BRIDGE_ONLY = "Connect Internet Bridge Only";
        private const string DOWNLOAD_PROGRAM_BRIDGE = "Program and connect Internet Bridge";

        /// <summary>
        /// Integer codes compared against the source project's State property. DoEnables switches
        /// on these three values, and any other value leaves every button as it was.
        /// </summary>
        private const int STATE_DESIGN = 0;
        private const int STATE_RUNNING = 1;
        private const int STATE_STEPPING = 2;

        /// <summary>
        /// Static cache of board icons keyed by component type name, shared by all toolbar
        /// instances and created lazily on first use in GetBoardIcon.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> boardImages;

		private ToolStripButton buttonBuild;
        private ToolStripButton buttonRun;
        private ToolStripButton buttonStepClock;
        private ToolStripButton buttonReset;
        private ToolStripButton buttonStep;
        private ToolStripButton buttonStepOut;
        private ToolStripButton buttonStepOver;
        private ToolStripButton buttonPause;
        private ToolStripButton buttonTraceBack;
        private ToolStripButton buttonTraceForward;
        private ToolStripButton buttonDebugMode;
        private ToolStripSplitButton buttonDownload;
        private ToolStripSeparator programmerSep;

        /// <summary>
        /// Per-language visibility masks filled in by the SourceProject setter. In the running and
        /// stepping states, DoEnables shows a button only when its flag is true. Design state reads
        /// only the build, download and debug-mode flags.
        /// </summary>
        private bool buttonBuild_lang;
        private bool buttonRun_lang;
        private bool buttonStepClock_lang;
        private bool buttonReset_lang;
        private bool buttonStep_lang;
        private bool buttonStepOut_lang;
        private bool buttonStepOver_lang;
        private bool buttonPause_lang;
        private bool buttonTraceBack_lang;
        private bool buttonTraceForward_lang;
        private bool buttonClearBreakpoints_lang;
        private bool buttonDebugMode_lang;
        private bool buttonDownload_lang;

        // used for custome graphics of toolstrip items
        private Font fontConnection;
        private Brush brushConnection;
        private Font fontArduino;
        private Brush brushArduino;

        private string _device;

        private ToolStrip debugToolbar;

        /// <summary>
        /// Set through TraceEnabled. In the stepping state it decides whether the trace back and
        /// trace forward buttons are enabled.
        /// </summary>
        private bool ptyTraceFeatureEnabled;

        public BELNONORDebugToolbar()
        {
            // Fonts and brushes are created first so that the icon-drawing helpers have them
            // ready.
            setupFonts();

            debugToolbar = new ToolStrip();
            // Button images are scaled to 48x48 pixels, the same width createArduinoBoardIcon uses
            // to centre its label.
            debugToolbar.ImageScalingSize = new System.Drawing.Size(48, 48);

            buttonReset = new ToolStripButton();
            buttonReset.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_RESTART);
            buttonReset.ToolTipText = "Reset the application";

            buttonRun = new ToolStripButton();
            buttonRun.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_RUN);
            buttonRun.ToolTipText = "Run";

            buttonStepClock = new ToolStripButton();
            buttonStepClock.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_STEP_CLOCK);
            buttonStepClock.ToolTipText = "Step Clock";

            buttonStep = new ToolStripButton();
            buttonStep.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_STEP);
            buttonStep.ToolTipText = "Step Into";


            buttonStepOut = new ToolStripButton();
            buttonStepOut.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_STEPOUT);
            // Step Out, Step Over and Pause start disabled. DoEnables resets them once setEnables
            // runs at the end of the constructor.
            buttonStepOut.Enabled = false;
            buttonStepOut.ToolTipText = "Step Out";

            buttonStepOver = new ToolStripButton();
            buttonStepOver.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_STEPOVER);
            buttonStepOver.Enabled = false;
            buttonStepOver.ToolTipText = "Step Over";

            buttonPause = new ToolStripButton();
            buttonPause.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_PAUSE);
            buttonPause.Enabled = false;
            buttonPause.ToolTipText = "Pause";

            buttonTraceBack = new ToolStripButton();
            buttonTraceBack.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_TRACE_BACK);

            buttonTraceForward = new ToolStripButton();
            buttonTraceForward.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_TRACE_FORWARD);

            buttonBuild = new ToolStripButton();
            buttonBuild.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_BUILD);
            buttonBuild.ToolTipText = "Verify the application";
            // Verify builds the current source project with no target component, through
            // HandleVerify.
            buttonBuild.Click += HandleVerify;

            buttonDownload = new ToolStripSplitButton();
            buttonDownload.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_DOWNLOAD);
            buttonDownload.ToolTipText = "Build and Download to Target";
            // The drop-down list is filled only when it opens, so it reflects the boards and
            // properties present at that moment.
            buttonDownload.DropDownOpening += HandleProgrammingOptions;

            buttonDebugMode = new ToolStripButton();
            buttonDebugMode.Image = BELNONORCore.getEmbeddedBitmap(IMAGE_TOOLBAR_DEBUG);
            // With CheckOnClick, each click toggles Checked, which raises CheckedChanged and so
            // calls HandleDevModeChanged.
            buttonDebugMode.CheckOnClick = true;
            // The order of these Add calls sets the left-to-right order of the buttons on the
            // toolbar.
            this.Toolbar.Items.Add(this.buttonDebugMode);

            this.Toolbar.Items.Add(this.buttonBuild);
            programmerSep = new ToolStripSeparator();
            this.Toolbar.Items.Add(this.programmerSep);
            this.Toolbar.Items.Add(this.buttonDownload);
            this.Toolbar.Items.Add(this.buttonReset);
            this.Toolbar.Items.Add(this.buttonStepClock);
            this.Toolbar.Items.Add(this.buttonRun);
            this.Toolbar.Items.Add(this.buttonPause);
            this.Toolbar.Items.Add(this.buttonStep);
            this.Toolbar.Items.Add(this.buttonStepOut);
            this.Toolbar.Items.Add(this.buttonStepOver);
            this.Toolbar.Items.Add(this.buttonTraceBack);
            this.Toolbar.Items.Add(this.buttonTraceForward);

            // make invisible
            buttonReset.Visible = false;
            buttonStepClock.Visible = false;
            buttonRun.Visible = false;
            buttonPause.Visible = false;
            buttonStep.Visible = false;
            buttonStepOut.Visible = false;
            buttonStepOver.Visible = false;
            buttonTraceBack.Visible = false;
            buttonTraceForward.Visible = false;


            this.buttonReset.Click += this.HandleDebugReset;
            this.buttonRun.Click += this.HandleDebugRun;
            this.buttonStepClock.Click += this.HandleDebugStepClock;
            // All five stepping and trace buttons share one handler, which tells them apart by
            // reference identity.
            this.buttonStep.Click += this.HandleDebugStepping;
            this.buttonStepOut.Click += this.HandleDebugStepping;
            this.buttonStepOver.Click += this.HandleDebugStepping;
            this.buttonTraceBack.Click += this.HandleDebugStepping;
            this.buttonTraceForward.Click += this.HandleDebugStepping;
            this.buttonPause.Click += this.handleDebugPause;
            this.buttonDebugMode.CheckedChanged += this.HandleDevModeChanged;

            // Applies the design layout. If no source project is set, the state argument is
            // ignored and DoEnables falls back to design.
            this.setEnables(0);
            Toolbar.Tag = "Fixed";
        }

        /// <summary>
        /// Returns the cached board picture for a component's type name, loading it from embedded
        /// resources the first time that name is seen.
        /// </summary>
        private Image GetBoardIcon(IDXComponentCallback c)
        {
            if (boardImages == null)
            {
                boardImages = new System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap>();
            }

            // A name that is already a key skips the switch, so each bitmap is loaded once per
            // process.
            if (!boardImages.ContainsKey(c.name))
            {
                switch (c.name)
                {
                    case "ATMegaBELNONOR.ATMega328Uno":
                        boardImages.Add(c.name, BELNONORCore.getEmbeddedBitmap("Board-uno-sim.png"));
                        break;
                    case "com.solvaria.sim.components.uVM.containers.ArduinoStandard":
                        boardImages.Add(c.name, BELNONORCore.getEmbeddedBitmap("Board-uno.png"));
                        break;
                    case "com.solvaria.sim.components.uVM.containers.ArduinoNano":
                        boardImages.Add(c.name, BELNONORCore.getEmbeddedBitmap("Board-nano.png"));
                        break;
                    case "com.solvaria.sim.components.uVM.containers.ArduinoMEGA":
                        boardImages.Add(c.name, BELNONORCore.getEmbeddedBitmap("Board-mega.png"));
                        break;
                    case "com.solvaria.sim.components.uVM.containers.ArduinoProMini":
                        boardImages.Add(c.name, BELNONORCore.getEmbeddedBitmap("Board-ProMini.png"));
                        break;
                }
            }
            // The indexer needs c.name to have matched one of the switch cases. The three type
            // names searched for in HandleProgrammingOptions each have a case.
            return boardImages[c.name];
        }

        private void HandleProgrammingOptions(Object sender, System.EventArgs e)
        {
            // Rebuilds the download drop-down with one entry per supported board component. An
            // entry gets a click handler only when the board's target application (and, for the
            // download button, its COM port) is set.
            ToolStripSplitButton element = ((ToolStripSplitButton)sender);
            // Entries from the previous opening are removed, so components are not listed twice.
            element.DropDownItems.Clear();
            ToolStrip parentWi = element.GetCurrentParent();
            Rectangle loc = element.Bounds;
            // Screen point at the button's left edge and at a height equal to the button's height,
            // stored on each component as its Tag.
            Point screen = parentWi.PointToScreen(new Point(loc.X, element.Height));
            List<IDXComponentCallback> components = new List<IDXComponentCallback>();
            // Gathers matching components from every Breadboard sheet of the current solution into
            // a single list. The list holds Uno, Nano and simulated ATMega328 boards.
            foreach (BELNONOR.Core.DesignSheet sheet in BELNONORCore.BELNONORApp.CurrentSolution.FindSheetType("Breadboard"))
            {
                sheet.FindComponent("com.solvaria.sim.components.uVM.containers.ArduinoStandard", components);
                sheet.FindComponent("com.solvaria.sim.components.uVM.containers.ArduinoNano", components);
                sheet.FindComponent("ATMegaBELNONOR.ATMega328Uno", components);
            }

            foreach (IDXComponentCallback componentCallback in components)
            {
                string name = componentCallback.PropertyValue("Name");
                string app = componentCallback.PropertyValue("Java App");
                // The screen point is stored on the component before its menu item is built.
                componentCallback.Tag = screen;
                Image i = GetBoardIcon(componentCallback);
                ToolStripItem item = null;
                // A "Java App" value that does not start with "[" is treated as unset. The entry
                // is added with a null handler, so clicking it does nothing.
                if (!app.StartsWith("["))
                {
                    // property not set yet, don't know what app to be programming
                    item = element.DropDownItems.Add(name + " - Please Select Target Application Property", i, null);
                }
                else if (element == buttonDownload)
                {
                    // do the download
                    string baud = componentCallback.PropertyValue("Bootloader Baud");
                    string port = componentCallback.PropertyValue("Bootloader COM");
                    // "<select>" marks an unset port. The entry is informational and has no
                    // handler.
                    if (port == "<select>")
                    {
                        // property not set yet, don't know what coms port board is on to program it
                        item = element.DropDownItems.Add(name + " - Please Select Target Bootloader COM Property", i, null);
                    }
                    else
                    {
                        // For example, name "Uno1", port "COM3" and baud "115200" produce the text
                        // "Uno1 on COM3@115200", wired to HandleDownload.
                        item = element.DropDownItems.Add(name + " on " + port + "@" + baud, i, new System.EventHandler(this.HandleDownload));
                    }
                }
                else
                {
                    // Reached when the sender is a split button other than buttonDownload. The
                    // entry builds the board's application through HandleBuild.
                    item = element.DropDownItems.Add(name, i, new System.EventHandler(this.HandleBuild));
                }
                // Every entry carries its component, including those without a handler, so
                // HandleBuild and HandleDownload can read it back from the sender's Tag.
                item.Tag = componentCallback;

            } // end foreach
        } // end HandleProgrammingOptions



        /// <summary>
        /// Builds the current source project with a null component. Nothing happens when no project
        /// is attached.
        /// </summary>
        private void HandleVerify(Object sender, System.EventArgs e)
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.handleBuild(null);
            }
        }


        private void HandleBuild(Object sender, System.EventArgs e)
        {
            // Saves all files before building, but only when the solution has a directory and is
            // not a template.
            if (BELNONORCore.BELNONORApp.CurrentSolution.SolutionDirectory != null && !BELNONORCore.BELNONORApp.CurrentSolution.Template)
            {
                BELNONORCore.BELNONORApp.SaveAll();
            }

            // sender is actually a ToolStripMenuItem, cannot cast it, but can VB coerce it
            IDXComponentCallback mod = (IDXComponentCallback)NewLateBinding.LateGet(sender, null, "Tag", new object[] { }, null, null, null);
            // The "Java App" property names the design sheet that holds the application to build
            // for this board.
            string app = mod.PropertyValue("Java App");
            // A missing sheet leaves proj null, and the build is skipped without any message.
            SourceProjectSheet proj = (SourceProjectSheet)BELNONORCore.BELNONORApp.CurrentSolution.GetNamedDesignSheet(app);
            if (proj != null)
            {
                proj.handleBuild(mod);
            }
        }


        /// <summary>
        /// Same lookup as HandleBuild, but it downloads instead and does not save the solution
        /// first.
        /// </summary>
        private void HandleDownload(Object sender, System.EventArgs e)
        {
            // sender is actually a ToolStripMenuItem, cannot cast it, but can VB coerce it
            IDXComponentCallback mod = (IDXComponentCallback)NewLateBinding.LateGet(sender, null, "Tag", new object[] { }, null, null, null);
            string app = mod.PropertyValue("Java App");
            SourceProjectSheet proj = (SourceProjectSheet)BELNONORCore.BELNONORApp.CurrentSolution.GetNamedDesignSheet(app);
            if (proj != null)
            {
                proj.HandleDownload(mod);
            }
        }

        /// <summary>
        /// Creates the fonts and brushes used by createConnectionImage and createArduinoBoardIcon.
        /// </summary>
        private void setupFonts()
        {
            fontConnection = new Font("Courier New", 10f);
            brushConnection = new SolidBrush(Color.FromArgb(164, 199, 64));
            fontArduino = new Font("Courier New", 8f);
            brushArduino = new SolidBrush(Color.FromArgb(0, 151, 156));
        }

        /// <summary>
        /// Re-enables the download button. When called off the UI thread, it re-invokes itself on
        /// the toolbar's thread first, and Invoke blocks until that call finishes.
        /// </summary>
        public override void notifyConnectionExited()
        {
            if (debugToolbar.InvokeRequired)
            {
                DoEnablesCallback cb = new DoEnablesCallback(this.notifyConnectionExited);
                debugToolbar.Invoke(cb, new object[] { });
            }
            else
            {
                buttonDownload.Enabled = true;
            }
        }

        /// <summary>
        /// Write-only. It shows or hides the trace buttons and then recomputes the layout.
        /// DoEnables then sets their visibility again from the state and the _lang flags, and in
        /// the stepping state it uses the flag stored here for their Enabled value.
        /// </summary>
        public bool TraceEnabled
        {
            set
            {
                ptyTraceFeatureEnabled = value;
                this.buttonTraceBack.Visible = ptyTraceFeatureEnabled;
                this.buttonTraceForward.Visible = ptyTraceFeatureEnabled;
                DoEnables();
            }
        }

        public ToolStrip Toolbar
        {
            get
            {
                return debugToolbar;
            }
        }


        /// <summary>
        /// Attaching a project picks the language visibility flags and then refreshes the toolbar.
        /// Setting null keeps the previous flags and shows the design layout.
        /// </summary>
        public SourceProjectSheet SourceProject
        {
            get
            {
                return (SourceProjectSheet)ptySourceProject;
            }
            set
            {
                ptySourceProject = value;
                if (value != null)
                {
                    // The debug-mode button is handed to the project to fill in, only when the
                    // project is in the design state.
                    if (value.State == STATE_DESIGN)
                        value.PopulateDevOptions(this.buttonDebugMode);

                    // The two branches differ only in buttonDebugMode_lang: MPASM projects hide
                    // the debug-mode button, and all other languages show it.
                    if (ptySourceProject.Language == "MPASM")
                    {
                        this.buttonBuild_lang = true;
                        this.buttonRun_lang = true;
                        this.buttonStepClock_lang = false;
                        this.buttonReset_lang = true;
                        this.buttonStep_lang = true;
                        this.buttonStepOut_lang = false;
                        this.buttonStepOver_lang = false;
                        this.buttonPause_lang = true;
                        this.buttonTraceBack_lang = false;
                        this.buttonTraceForward_lang = false;
                        this.buttonClearBreakpoints_lang = false;
                        this.buttonDebugMode_lang = false;
                        this.buttonDownload_lang = false;
                    }
                    else
                    {
                        this.buttonBuild_lang = true;
                        this.buttonRun_lang = true;
                        this.buttonStepClock_lang = false;
                        this.buttonReset_lang = true;
                        this.buttonStep_lang = true;
                        this.buttonStepOut_lang = false;
                        this.buttonStepOver_lang = false;
                        this.buttonPause_lang = true;
                        this.buttonTraceBack_lang = false;
                        this.buttonTraceForward_lang = false;
                        this.buttonClearBreakpoints_lang = false;
                        this.buttonDebugMode_lang = true;
                        this.buttonDownload_lang = false;
                    }
                }
                // Runs whether or not value is null, so detaching a project also resets the
                // buttons.
                DoEnables();
            }
        }

        /// <summary>
        /// Central layout routine. It takes the project's State (design when no project is
        /// attached), sets each button's Enabled and Visible values for that state, and masks
        /// visibility with the _lang flags.
        /// </summary>
        private void DoEnables()
        {
            // The refresh is re-posted to the UI thread with a blocking Invoke, and then returns,
            // so the body below runs only on the thread that owns the toolbar.
            if (debugToolbar.InvokeRequired)
            {
                DoEnablesCallback cb = new DoEnablesCallback(DoEnables);
                debugToolbar.Invoke(cb, new object[] { });
                return;
            }

            int state = STATE_DESIGN;

            if (ptySourceProject != null)
            {
                state = ptySourceProject.State;
            }
            // The Enabled value of the step-clock, download and debug-mode buttons is not changed
            // here. Their Enabled value is set by the constructor, Windows Forms defaults and
            // notifyConnectionExited.
            switch (state)
            {
                case STATE_DESIGN:
                    this.buttonBuild.Enabled = true;
                    this.buttonRun.Enabled = false;
                    this.buttonStep.Enabled = false;
                    this.buttonStepOut.Enabled = false;
                    this.buttonStepOver.Enabled = false;
                    this.buttonTraceBack.Enabled = false;
                    this.buttonTraceForward.Enabled = false;
                    this.buttonPause.Enabled = false;
                    this.buttonReset.Enabled = false;


                    this.buttonBuild.Visible = buttonBuild_lang;
                    this.buttonRun.Visible = false;
                    this.buttonStep.Visible = false;
                    this.buttonStepOut.Visible = false;
                    this.buttonStepOver.Visible = false;
                    this.buttonStepClock.Visible = false;
                    this.buttonTraceBack.Visible = false;
                    this.buttonTraceForward.Visible = false;
                    this.buttonPause.Visible = false;
                    this.buttonReset.Visible = false;
                    this.buttonDownload.Visible = buttonDownload_lang;
                    this.buttonDebugMode.Visible = buttonDebugMode_lang;
                    break;
                // While running, only Pause and Reset are usable. Step Clock, Pause and Reset are
                // shown as their language flags allow.
                case STATE_RUNNING:
                    this.buttonBuild.Enabled = false;
                    this.buttonRun.Enabled = false;
                    this.buttonStep.Enabled = false;
                    this.buttonStepOut.Enabled = false;
                    this.buttonStepOver.Enabled = false;
                    this.buttonTraceBack.Enabled = false;
                    this.buttonTraceForward.Enabled = false;
                    this.buttonPause.Enabled = true;
                    this.buttonReset.Enabled = true;

                    this.buttonBuild.Visible = false;
                    this.buttonRun.Visible = false;
                    this.buttonStepClock.Visible = buttonStepClock_lang;
                    this.buttonStep.Visible = false;
                    this.buttonStepOut.Visible = false;
                    this.buttonStepOver.Visible = false;
                    this.buttonTraceBack.Visible = false;
                    this.buttonTraceForward.Visible = false;
                    this.buttonPause.Visible = buttonPause_lang;
                    this.buttonReset.Visible = buttonReset_lang;
                    this.buttonDownload.Visible = false;
                    this.buttonDebugMode.Visible = false;
                    break;
                // While stepping, Run, the step buttons and Reset are enabled. The trace buttons
                // are enabled only when TraceEnabled was set to true.
                case STATE_STEPPING:
                    this.buttonBuild.Enabled = false;
                    this.buttonRun.Enabled = true;
                    this.buttonStep.Enabled = true;
                    this.buttonStepOut.Enabled = true;
                    this.buttonStepOver.Enabled = true;
                    this.buttonTraceBack.Enabled = ptyTraceFeatureEnabled;
                    this.buttonTraceForward.Enabled = ptyTraceFeatureEnabled;
                    this.buttonPause.Enabled = false;
                    this.buttonReset.Enabled = true;

                    this.buttonBuild.Visible = false;
                    this.buttonRun.Visible = buttonRun_lang;
                    this.buttonStep.Visible = buttonStep_lang;
                    this.buttonStepClock.Visible = buttonStepClock_lang;
                    this.buttonStepOut.Visible = buttonStepOut_lang;
                    this.buttonStepOver.Visible = buttonStepOver_lang;
                    this.buttonTraceBack.Visible = buttonTraceBack_lang;
                    this.buttonTraceForward.Visible = buttonTraceForward_lang;
                    this.buttonPause.Visible = false;
                    this.buttonReset.Visible = buttonReset_lang;
                    this.buttonDownload.Visible = false;
                    this.buttonDebugMode.Visible = false;
                    break;
            }
            // The separator follows the build button, so it appears only in the design state with
            // buttonBuild_lang set.
            programmerSep.Visible = buttonBuild.Visible;
        }

        /// <summary>
        /// Writes the state to the source project before refreshing, because DoEnables reads it
        /// back from there. Without a project, the argument has no effect.
        /// </summary>
        public void setEnables(int state)
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.State = state;
            }
            DoEnables();
        }

        /// <summary>
        /// With a project, it resumes execution and switches to the running layout. Otherwise
        /// Debugee.go() is called, and the layout changes only when it returns true.
        /// </summary>
        private void HandleDebugRun(System.Object sender, System.EventArgs e)
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.doResume();
                setEnables(STATE_RUNNING);
            }
            else if (this.Debugee != null)
            {
                if (this.Debugee.go())
                {
                    setEnables(STATE_RUNNING);
                }
            }
        }

        /// <summary>
        /// Resets the project's application and puts the toolbar into the stepping layout. Without
        /// a project, it does nothing.
        /// </summary>
        private void HandleDebugReset(System.Object sender, System.EventArgs e)
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.doReset();
                setEnables(STATE_STEPPING);
            }
        }

        /// <summary>
        /// Passes the debug-mode button's new checked value to the project, which is raised by
        /// CheckOnClick toggling.
        /// </summary>
        private void HandleDevModeChanged(System.Object sender, System.EventArgs e)
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.DebugMode = buttonDebugMode.Checked;
            }
        }

        /// <summary>
        /// Builds a drop-down button whose Tag and Text are the given name and whose image has the
        /// name drawn on it.
        /// </summary>
        private ToolStripDropDownButton createDropDownConnectionItem(string name)
        {
            ToolStripDropDownButton t = new ToolStripDropDownButton();
            t.Tag = name;
            t.Image = createConnectionImage(name);
            t.Text = name;
            return t;
        }

        /// <summary>
        /// Draws the text onto the USB connection bitmap at x=0, y=18 in the connection font, then
        /// disposes the Graphics object and returns the bitmap.
        /// </summary>
        private Image createConnectionImage(string s)
        {
            Bitmap bm = BELNONORCore.getEmbeddedBitmap("connection-usb.png");
            Graphics g = Graphics.FromImage(bm);
            g.DrawString(s, fontConnection, brushConnection, 0, 18);
            g.Dispose();
            return bm;
        }

        /// <summary>
        /// Centres the name horizontally on a 48-pixel-wide board image at y=35. For example, a
        /// measured width of 20.4 rounds to 20, giving x = (48 - 20) / 2 = 14.
        /// </summary>
        private Image createArduinoBoardIcon(string name)
        {
            Bitmap bm = BELNONORCore.getEmbeddedBitmap("Board-arduino.png");
            Graphics g = Graphics.FromImage(bm);
            SizeF sz = g.MeasureString(name, fontArduino);
            int width = (int)Math.Round((double)sz.Width);
            g.DrawString(name, fontArduino, brushArduino, ((48 - width) / 2f), 35);
            g.Dispose();
            return bm;
        }


        /// <summary>
        /// Halts through the project if one is attached, otherwise through Debugee. It does not
        /// change the toolbar state itself.
        /// </summary>
        private void handleDebugPause(Object sender, System.EventArgs e)
        {
            if (ptySourceProject != null)
            {
                ptySourceProject.doHalt();
            }
            else if (Debugee != null)
            {
                Debugee.halt();
            }
        }



        /// <summary>
        /// Single clock step, available only through Debugee, whether or not a source project is
        /// attached.
        /// </summary>
        private void HandleDebugStepClock(Object sender, System.EventArgs e)
        {
            if (Debugee != null)
            {
                Debugee.step();
            }
        }

        /// <summary>
        /// Maps the clicked button to the matching inherited stepping method. Senders that are none
        /// of the five buttons are ignored.
        /// </summary>
        private void HandleDebugStepping(Object sender, System.EventArgs e)
        {
            if (object.ReferenceEquals(sender, buttonStep))
            {
                this.StepInto();
            }
            else if (object.ReferenceEquals(sender, buttonStepOut))
            {
                this.StepOut();
            }
            else if (object.ReferenceEquals(sender, buttonStepOver))
            {
                this.StepOver();
            }
            else if (object.ReferenceEquals(sender, buttonTraceForward))
            {
                this.TraceForward();
            }
            else if (object.ReferenceEquals(sender, buttonTraceBack))
            {
                this.TraceBack();
            }
        }
    }
}
