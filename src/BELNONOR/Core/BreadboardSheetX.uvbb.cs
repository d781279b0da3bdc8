/*
 * Abstract base for a breadboard design sheet: it loads a breadboard from a design file or XML,
 * edits it through a shared ui state object, and turns its components into a simulation model.
 * Load and Reload each build a fresh BreadBoard in bdg and bind it to the current ui, and most
 * other members read bdg and ui on the assumption that they exist. Each model-building walk first
 * sets every component's componentid to its position in ComponentList, because the mapping, the
 * wiring and the netlist lookups all address components by that index. BuildRuntime runs static
 * analysis and then BELNONORBuildRuntime, which stores the model in _OpenBELNONOR for
 * LaunchRuntime to start. While that build runs, a flag keeps static analysis from running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BELNONOR.Core.References;
using ZalraTro.xplatform;
using com.solvaria.interfaces;
using com.solvaria.messages;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.cdk;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.components;
using com.solvaria.sim.components.uVM;
using com.solvaria.sim.components.uVM.containers;
using System.IO;
using AppEngine;

namespace BELNONOR.Core
{
    /// <summary>
    /// Summary description for BreadboardSheet.
    /// </summary>
    public abstract class BreadboardSheetX : DesignSheet, com.solvaria.interfaces.IopenVBBRTIStatusViewer
    {


		public abstract bool IsComponentLicensed(Component c);

        /// <summary>
        /// Part of the status viewer interface this class implements; subclasses receive the
        /// elapsed simulation time and the elapsed real time.
        /// </summary>
        public abstract void notifySimulationStatus(double elapsedSimulationTime, double elapsedRealTime);

        /// <summary>
        /// When a user clicks Run, the IDE needs to allow Arduino applications loaded in BELNONOR simulations to occupy those consoles
        /// </summary>
        public abstract void launchLornedexApplications(IDebugController master);

        /// <summary>
        /// Spotlight Help
        /// </summary>
        public abstract void setSelectMode();

        /// <summary>
        /// Stores the design file for Load to read; a null filename makes Load build the breadboard
        /// from no XML document.
        /// </summary>
        public BreadboardSheetX(BELNONORProjectX parent, Uri filename) : base(parent)
        {
            DesignFile = filename;
        }

        #region private variables
        
        protected bool visibleCaptured;

        // properties of the breadboard being edited in the sheet
        protected com.solvaria.openBELNONOR.OpenBELNONORModel _OpenBELNONOR;
        protected bool running = false;
        /// <summary>
        /// Returned by Selected and set to null by Dispose.
        /// </summary>
        protected Component currentlySelectedComponent = null;

        /// <summary>
        /// Guards Dispose so that a second call does nothing.
        /// </summary>
        private bool _disposed;

        // Constants
        public const string CMD_SELECT = "Select";
        public const string CMD_MOVE = "Move";
        public const string CMD_PAN = "Pan";
        public const string CMD_JUNCTION = "Junction";
        public const string CMD_LINK = "Link";
        public const string CMD_ZOOM = "Zoom";
        public const string CMD_COPY = "Copy";
        public const string CMD_CUT = "Cut";
        public const string CMD_GROW = "Grow";
        public const string CMD_Lock_Control="Lock Control";
        public const string CMD_UnLock_Control="Unlock Control";
        public const string CMD_Paste = "Paste";
        public const string CMD_Rotate_Left = "Rotate Left";
        public const string CMD_Rotate_Right = "Rotate Right";
        public const string CMD_Send_Backward = "Send Backward";
        public const string CMD_Shrink = "Shrink";
        public const string CMD_Send_to_Back = "Send to Back";
        public const string CMD_Bring_to_Front = "Bring to Front";
        public const string CMD_Bring_Forward = "Bring Forward";
        public const string CMD_Zoom_In = "Zoom In";
        public const string CMD_Zoom_Out = "Zoom Out";
        public const string CMD_Zoom_Origin = "Zoom Origin";
        public const string CMD_Clear_Warnings = "Clear Warnings";
        public const string CMD_New_Net = "New Net";
        public const string CMD_Show_Nets = "Show Nets";
        public const string CMD_Hide_Nets = "Hide Nets";
        public const string CMD_Link_Black = "Link Black";
        public const string CMD_Link_Blue = "Link Blue";
        public const string CMD_Link_Brown = "Link Brown";
        public const string CMD_Link_Green = "Link Green";
        public const string CMD_Link_Grey = "Link Grey";
        public const string CMD_Link_Orange = "Link Orange";
        public const string CMD_Link_Purple = "Link Purple";
        public const string CMD_Link_Red = "Link Red";
        public const string CMD_Link_White = "Link White";
        public const string CMD_Link_Yellow = "Link Yellow";
        public const string CMD_Power_Off = "Power Off";
        public const string CMD_Power_On = "Power On";
        public const string CMD_Program = "Program";
        public const string CMD_Save = "Save";
        public const string CMD_Open = "Open";
        public const string CMD_Options = "Options";
        public const string CMD_New = "New";
        public const string CMD_Close = "Close";
        public const string CMD_Save_As = "Save As";
        public const string CMD_Clear = "Clear";
        public const string CMD_Connect = "Connect";
        public const string CMD_Send = "Send";
        public const string CMD_Console = "Console";
        public const string CMD_Verify = "Verify";
        public const string CMD_Undo = "Undo";
        public const string CMD_Redo = "Redo";
        #endregion private variables

        /// <summary>
        /// Releases the sheet only once. The flag is set first. Then the base sheet, the ui and any
        /// model built by BuildRuntime or generateNetlist are disposed, and their references are
        /// set to null.
        /// </summary>
        public override void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                base.Dispose();
                ui.Dispose();
                if (_OpenBELNONOR != null)
                {
                    _OpenBELNONOR.Dispose();
                    _OpenBELNONOR = null;
                }
                currentlySelectedComponent = null;
                ui = null;
                dirty = null;
            }
        }

        /// <summary>
        /// Returns True if the sheet is allowed to be placed on the Solution.
        /// This is to prevent the user from cheating by editing XML directly
        /// </summary>
        public override bool IsLicensed
        {
            get
            {
                // A sheet that has no breadboard or no component collection yet, such as one not
                // yet loaded, counts as licensed.
                if (bdg == null) return true;
                if (bdg.Components == null) return true;
                // Passing null asks whether any component is licensed at all. If none is, the
                // sheet is still allowed when its only component is the AlriTor_RXTX runtime link.
                // An empty component list counts as unlicensed in that case.
                if (!IsComponentLicensed(null))
                {
                    List<Component> cl = bdg.Components.ComponentList;
                    if ((cl.Count == 1) && (cl[0].Name.EndsWith("AlriTor_RXTX")))
                    {
                        return true;
                    }
                    return false;
                }
                // Otherwise every component must pass the check. One unlicensed component rejects
                // the whole sheet, and an empty list passes.
                foreach (Component c in bdg.Components.ComponentList)
                {
                    if (!IsComponentLicensed(c)) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Maps a command name from the constants above to the matching edit, mode or view action
        /// on the sheet or the ui. A name that matches no case changes nothing, but the display is
        /// still refreshed.
        /// </summary>
        public void ProcessCommand(string command)
        {
            switch (command)
            {
                case CMD_COPY:
                    this.Copy();
                    break;
                case CMD_CUT:
                    this.Cut();
                    break;
                case CMD_Paste:
                    this.Paste();
                    break;
                case CMD_GROW:
                    this.ui.growSelectedComponents();
                    break;
                case CMD_Shrink:
                    this.ui.shrinkSelectedComponents();
                    break;
                case CMD_Lock_Control:
                    this.ui.GraphicEngine.Locked = true;
                    break;
                case CMD_UnLock_Control:
                    this.ui.GraphicEngine.Locked = false;
                    break;
                case CMD_Rotate_Left:
                    this.ui.rotateLeft();
                    break;
                case CMD_Rotate_Right:
                    this.ui.rotateRight();
                    break;
                case CMD_Send_Backward:
                    this.ui.GraphicEngine.SendBackward();
                    break;
                case CMD_Send_to_Back:
                    this.ui.GraphicEngine.SendToBack();
                    break;
                case CMD_Bring_to_Front:
                    this.ui.GraphicEngine.BringToFront();
                    break;
                case CMD_Bring_Forward:
                    this.ui.GraphicEngine.BringForward();
                    break;
                case CMD_SELECT:
                    this.ui.SelectMode = true;
                    break;
                case CMD_MOVE:
                    this.ui.MoveMove = true;
                    break;
                case CMD_ZOOM:
                    this.ui.ZoomMode = true;
                    break;
                case CMD_PAN:
                    this.ui.PanMode = true;
                    break;
                case CMD_JUNCTION:
                    this.ui.JunctionMode = true;
                    break;
                case CMD_LINK:
                    this.ui.LinkMode = true;
                    break;
                case CMD_Zoom_In:
                    this.ui.ZoomIn();
                    break;
                case CMD_Zoom_Out:
                    this.ui.ZoomOut();
                    break;
                case CMD_Zoom_Origin:
                    this.ui.ZoomOrigin();
                    break;
                case CMD_Clear_Warnings:
                    this.ui.GraphicEngine.ClearRuntimeFlags();
                    break;
                case CMD_Show_Nets:
                    this.ui.ShowNetLines = true;
                    this.ui.GraphicEngine.ShowNets(true);
                    break;
                case CMD_Hide_Nets:
                    this.ui.ShowNetLines = false;
                    this.ui.GraphicEngine.ShowNets(false);
                    break;
                case CMD_New_Net:
                    // New Net adds a PinNet whose Net property is the text "New". If a net with
                    // that name already exists, its properties are reused.
                    this.AddNet(CMD_New);
                    break;
                case CMD_Link_Black:
                case CMD_Link_Blue:
                case CMD_Link_Brown:
                case CMD_Link_Green:
                case CMD_Link_Grey:
                case CMD_Link_Orange:
                case CMD_Link_Purple:
                case CMD_Link_Red:
                case CMD_Link_White:
                case CMD_Link_Yellow:
                    // Removes the five characters "Link " from the command, so "Link Black" gives
                    // "Black". That colour becomes the default for new links and is also applied
                    // to any links already selected.
                    string color = command.Substring(5);
                    this.ui.DefaultLinkColor = color;
                    this.ui.Color = color;
                    this.ui.editSelectedLinksColor(color);
                    break;
                case CMD_Undo:
                    this.Undo();
                    break;
                case CMD_Redo:
                    this.Redo();
                    break;
            }
            // Runs after every command, including unknown ones.
            this.ui.RefreshAll();
        }

        /// <summary>
        /// Get the current UI state for the design being simulated
        /// </summary>
        public ZalraTro.xplatform.UIState UI
        {
            get { return ui; }
        }

        #region "Graphics and drawing"

#pragma warning disable CS0108
        /// <summary>
        /// Current ui state, set by SetUI. Reload treats null as the sign that createGraphic has to
        /// be called first.
        /// </summary>
        protected ZalraTro.xplatform.UIState ui = null;
#pragma warning restore CS0108

        /// <summary>
        /// Passed into every model built here; cleared on Dispose.
        /// </summary>
        protected com.solvaria.interfaces.IDirty dirty;

        /// <summary>
        /// Stores the ui and the dirty object and subscribes to that ui's redraw event, so static
        /// analysis can run after a repaint.
        /// </summary>
        public void SetUI(ZalraTro.xplatform.UIState ui, com.solvaria.interfaces.IDirty dirty)
        {
                this.ui = ui;
                this.dirty = dirty;
            this.ui.DispayRedrawn += new UIState.DispayRedrawnEventHandler(this.UI_DispayRedrawn);
            isFirstDraw = true;
        }

        public virtual void UI_DispayRedrawn()
        {
            // Static analysis reruns on a redraw only when the application enables it and no model
            // is attached to the ui. After it runs, the ui is refreshed.
            if (BELNONORApp.IsStaticAnalysisEnabled)
            {
                if (this.ui.OpenBELNONORModel == null)
                {
                    this.StaticAnalysis();
                    this.ui.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Empty here; LaunchRuntime calls it with false when the simulation starts.
        /// </summary>
        public virtual void ShowRuntimeControls(bool visible)
        {
        }

        #endregion "Graphics and drawing"


        /// <summary>
        /// Generate a picture of the sheet
        /// </summary>
        protected virtual void createGraphic()
        {
            return;
        }

        /// <summary>
        /// Empty here. Load and Reload call createGraphic before the breadboard reads its XML and
        /// AppendGraphic after it.
        /// </summary>
        protected virtual void AppendGraphic()
        {
            return;
        }

        bool isFirstDraw;

        #region "Load and Save"

        // used when new sheet is added
        public override string stripTransientValues(string val)
        {
            // Cuts each eeprom entry out of the XML text, from its name tag up to but not
            // including the next closing value tag, and recurses until no entry remains. For
            // example, "a<name>eeprom</name><value>7</value>b" becomes "a</value>b".
            int start = val.IndexOf("<name>eeprom</name");
            if (start>0)
            {
                int end = val.IndexOf("</value>",start);
                string stripped = val.Substring(0, start) + val.Substring(end);
                return stripTransientValues(stripped);
            }
            return val;
        }


        /// <summary>
        /// Builds the sheet from its design file. The XML document is created only when DesignFile
        /// is set. The graphic hooks run before and after bdg.LoadXML, which receives the current
        /// ui. Finally Reloaded clears the undo history, so the loaded state is the earliest one
        /// that can be reached.
        /// </summary>
        public void Load(com.solvaria.interfaces.IVBBApp BELNONORApp, DesignMods mods)
        {
            com.solvaria.interfaces.IopenBELNONORXmlDocument BCDoc = null;
            if (this.DesignFile != null)
                BCDoc = BreadBoard.CreateBreadboardXmlDoc(BELNONORApp, this.DesignFile, mods);

            this.createGraphic();

            bdg = new BreadBoard(BELNONORApp, this);
            bdg.LoadXML(ui, BCDoc, mods);
            this.AppendGraphic();
            UpdateLanguage();

            Reloaded();
        }

        /// <summary>
        /// Runs after a fresh load; clearing the undo buffers keeps undo from returning to a state
        /// from before the load.
        /// </summary>
        public virtual void Reloaded()
        {
            this.ClearUndoBuffers();
        }


        #region "LOAD HOOKS"
        /// <summary>
        /// Adds a Path component whose SVG is a polygon built from the XML's line elements. The
        /// first line's start point is the origin, and each line's end point is added relative to
        /// it, after an initial "0,0". For lines (10,20)-(15,25) and (15,25)-(30,20) the points are
        /// "0,0 5,5 20,0 ". Start points are read only on every third line, and only the first one
        /// is used.
        /// </summary>
        public void createPolyLine(string xml)
        {
            Component clComponent = bdg.AddComponent(new ReferenceClass(BELNONORApp, "OpenBELNONORLibVB.Drawing.Path"), true);
            com.solvaria.interfaces.IopenBELNONORXmlDocument xmlDocument2 = BELNONORApp.PlatformToolkit.createXmlDocument();
            xmlDocument2.LoadXml(xml);
            bool isNotDrawn = true;
            int x1 = 0;
            int x2 = 0;
            int y1 = 0;
            int y2 = 0;
            string moveXMLData = "";
            int i = 0;
            int storex1 = 0;
            int storey1 = 0;
            foreach (IopenBELNONORXmlNode xMLNode in xmlDocument2.SelectNodes("//line"))
            {
                if ((i % 3) == 0)
                {
                    x1 = BELNONORConverter.ToInt32(xMLNode.Attributes.GetNamedItem("x1").Value);
                    y1 = BELNONORConverter.ToInt32(xMLNode.Attributes.GetNamedItem("y1").Value);

                    if (isNotDrawn)
                    {
                        storex1 = x1;
                        storey1 = y1;
                        isNotDrawn = false;
                        moveXMLData = "0,0 ";
                    }
                }
                i += 1;
                x2 = BELNONORConverter.ToInt32(xMLNode.Attributes.GetNamedItem("x2").Value);
                y2 = BELNONORConverter.ToInt32(xMLNode.Attributes.GetNamedItem("y2").Value);
                
                moveXMLData = moveXMLData + Convert.ToString((x2 - storex1)) + "," + Convert.ToString((y2 - storey1)) + " ";
            }
            // The points are wrapped in a fixed red-filled, black-stroked polygon element before
            // being stored in the SVG property.
            moveXMLData = "<polygon fill=\"red\" stroke-width=\"1\" stroke=\"black\" points=\"" + moveXMLData + "\"/>";
            clComponent.Properties.getNamedProperty("SVG").Value = moveXMLData;
        }

        /// <summary>
        /// This gets the nested nodes that make up the polylines
        /// </summary>
        /// <param name="xml"></param>
        public void createBezier(string xml)
        {
            // Every move in the path data is relative to the first line start found in the whole
            // document, across all //links/g/g groups.
            Component comp = this.bdg.AddComponent(new ReferenceClass(BELNONORApp, "OpenBELNONORLibVB.Drawing.Path"), true);

            string moveXMLData = "";
            com.solvaria.interfaces.IopenBELNONORXmlDocument xmlDocument2 = BELNONORApp.PlatformToolkit.createXmlDocument();
            xmlDocument2.LoadXml(xml);
            bool isNotDrawn = true;
            int x1 = 0;
            int x2 = 0;
            int y1 = 0;
            int y2 = 0;
            int i = 0;            
            int storex1 = 0;
            int storey1 = 0;
            foreach (IopenBELNONORXmlNode xMLNode in xmlDocument2.SelectNodes("//links/g/g"))
            {
                // A group whose child count is a multiple of three, including zero, is read as
                // cubic curves. Every third line starts a new segment with a move and a "c", and
                // each line's end is written relative to that segment's start. With the origin at
                // (0,0) and line ends (5,0), (10,5) and (10,10), the text is "M0,0 c5,0 10,5 10,10
                // ".
                if (ConvertToList(xMLNode.ChildNodes).Count % 3 == 0)
                {
                    i = 0;
                    foreach (IopenBELNONORXmlNode xMLNode2 in xMLNode.ChildNodes)
                    {
                        if ((i % 3) == 0)
                        {
                            x1 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("x1").Value);
                            y1 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("y1").Value);
                            if (isNotDrawn)
                            {
                                storex1 = x1;
                                storey1 = y1;
                                isNotDrawn = false;
                            }
                            moveXMLData = moveXMLData + "M" + Convert.ToString((x1 - storex1)) + "," + Convert.ToString((y1 - storey1)) + " c";
                        }
                        i += 1;
                        x2 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("x2").Value);
                        y2 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("y2").Value);
                        moveXMLData = moveXMLData + Convert.ToString((x2 - x1)) + "," + Convert.ToString((y2 - y1)) + " ";
                    }
                }
                else
                {
                    // Any other group is read as a chain of straight lines: one move to the first
                    // line's start, relative to the origin, then an " l" step for each line from
                    // the previous end to this end, which is why x1 and y1 advance each time.
                    bool isFirst = true;
                    foreach (IopenBELNONORXmlNode xMLNode2 in xMLNode.ChildNodes)
                    {
                        if (isFirst)
                        {
                            x1 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("x1").Value);
                            y1 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("y1").Value);
                            isFirst = false;
                            if (isNotDrawn)
                            {
                                storex1 = x1;
                                storey1 = y1;
                                isNotDrawn = false;
                            }
                            moveXMLData = moveXMLData + "M" + Convert.ToString((x1 - storex1)) + "," + Convert.ToString((y1 - storey1)) + " ";
                        }
                        x2 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("x2").Value);
                        y2 = BELNONORConverter.ToInt32(xMLNode2.Attributes.GetNamedItem("y2").Value);
                        moveXMLData = moveXMLData + " l" + Convert.ToString((x2 - x1)) + "," + Convert.ToString((y2 - y1)) + " ";
                        x1 = x2;
                        y1 = y2;
                    }
                }
            }
            comp.Properties.getNamedProperty("SVG").Value = moveXMLData;
        }

        /// <summary>
        /// Copies the node list into a List so its Count can be read.
        /// </summary>
        private List<IopenBELNONORXmlNode> ConvertToList(IopenBELNONORXmlNodeList nodes)
        {
            List<IopenBELNONORXmlNode> list = new List<IopenBELNONORXmlNode>();
            foreach (IopenBELNONORXmlNode node in nodes)
            {
                list.Add(node);
            }
            return list;
        }

        #endregion
        #region "SHOW HOOKS"
        /// <summary>
        /// Draws the breadboard; bdg must already have been created by Load or Reload.
        /// </summary>
        public override void Show()
        {
            bdg.draw();
        }
        #endregion
        #endregion

        /// <summary>
        /// Each call delegates to a new BreadboardQuery over the current breadboard.
        /// </summary>
        public override void    PopulateMatchingComponentProperty(List<String> names, String component, String propertyname)
        {
            new BreadboardQuery(BELNONORApp, this.bdg).PopulateMatchingComponentProperty(names, component, propertyname);
        }
        
        /// <summary>
        /// Collects sheets by type; the only type looked up is "LCD". A type is added only when the
        /// solution holds exactly one sheet of it, so none or several leave it out.
        /// </summary>
        public Dictionary<string, DesignSheet> SpecialSheets()
        {
            Dictionary<string, DesignSheet> ret = new Dictionary<string, DesignSheet>();
            foreach (string name in new string[] { "LCD" })
            {
                List<DesignSheet> matches = this.Solution.FindSheetType(name);
                if (matches.Count == 1)
                {
                    ret.Add(name, matches[0]);
                }
            }
            return ret;
        }

        public override string ExportSVG()
		{
				return this.ui.exportSVG(false);
		}

        #region "Public Methods"
        
        /// <summary>
        /// This method handles the reloading of the graphic element on a design sheet. 
        /// It usually takes in properties from the physics simulation engine (XML files) and translates them into UI drawing (XML data)
        /// </summary>
        /// <param name="belnonorXmlDoc"></param>
        public override void Reload(com.solvaria.interfaces.IopenBELNONORXmlDocument belnonorXmlDoc)
        {

            // When no ui exists, the graphic is created, appended after loading, and followed by
            // the language update and undo reset, as in Load. An existing ui is cleared and
            // reused, and the undo history is kept. The display is refreshed in both cases.
            bool shouldAppendGraph = false;
            if (ui == null)
            {
                shouldAppendGraph = true;
                this.createGraphic();
            }
            else
            {
                ui.clear();
            }

            // A new BreadBoard replaces the old one on each reload, so references held to the
            // previous bdg no longer reflect the sheet.
            bdg = new BreadBoard(BELNONORApp, this);
            bdg.LoadXML(ui, belnonorXmlDoc, null);

            if (shouldAppendGraph)
            {
                this.AppendGraphic();
                UpdateLanguage();
                Reloaded();
            }
            Refresh();
        }

        #endregion

        public BreadBoard Breadboard
        {
            get { return bdg; }
        }
        #region properties

        public override string getTreeImage
        {
            get {
				return "BELNONOR";
            }
        }
        #endregion properties

        #region "Designsheet Overrides"
        // These will be overridden in implementations...BreadboardSheetN 
        // (and in stubbed implementation for devices that do not need N versions
        public static void ResetRuntime()
        {
        }

        /// <summary>
        /// Refresh the main drawing area on the design to mirror the data in the model
        /// </summary>
        public override void Refresh()
        {
            this.ui.RefreshAll();
        }

        /// <summary>
        /// Rewrites the bracketed project name in each component's "Java App" and "Project" values.
        /// For example, "[Demo]src/Main" becomes "[Demo2]src/Main" when Demo is renamed to Demo2.
        /// Null components and null or empty values are skipped, and text without the brackets
        /// stays unchanged.
        /// </summary>
        public override void updateNewProjectPointers(string newProjectName, string oldProjectName)
        {
            if ((this.bdg != null) && (this.bdg.Components != null) && (this.bdg.Components.ComponentList != null))
            {
                foreach (Component component in this.bdg.Components.ComponentList)
                {
                    if (component != null)
                    {
                        string val = component.getPropertyValue("Java App");
                        if ((val != null) && !val.Equals(""))
                        {
                            val = val.Replace("[" + oldProjectName + "]", "[" + newProjectName + "]");
                            component.updatePropertyValue("Java App", val);
                        }
                        val = component.getPropertyValue("Project");
                        if ((val != null) && !val.Equals(""))
                        {
                            val = val.Replace("[" + oldProjectName + "]", "[" + newProjectName + "]");
                            component.updatePropertyValue("Project", val);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike updateNewProjectPointers, this replaces every plain occurrence of the old source
        /// project name in "Project", with no brackets required, and then raises propertyChanged on
        /// that component's properties.
        /// </summary>
        public override void updateSourceProjectPointers(string newSrcProjectName, string oldSrcProjectName)
        {
            if ((this.bdg != null) && (this.bdg.Components != null) && (this.bdg.Components.ComponentList != null))
            {
                foreach (Component component in this.bdg.Components.ComponentList)
                {
                    if (component != null)
                    {
                        string val = component.getPropertyValue("Project");
                        if ((val != null) && !val.Equals(""))
                        {
                            val = val.Replace(oldSrcProjectName, newSrcProjectName);
                            component.updatePropertyValue("Project", val);
                            component.Properties.propertyChanged();
                        }
                    }
                }
            }
        }


        public override void AddComponent(string className)
        {
            // The snapshot is taken before anything changes, so undo removes the new component.
            UndoSnapshot();
            this.ui.ManualPlace();
            bdg.AddComponent(new ReferenceClass(BELNONORApp, className), true);
        }

        public override string SheetType
        {
            get { return DESIGN_SHEET_TYPE_BREADBOARD; }
        }

        protected virtual string WidgeLibrary
        {
            get { return "TOOLBOX.XML"; }
        }

        protected void PreviewPCB(bool preview)
        {
            bdg.PreviewPCB(preview);
        }

        /// <summary>
        /// Event handler that builds the netlist and switches to the schematic sheet.
        /// </summary>
        protected void LaunchSchematicWizard(object sender, EventArgs e)
        {
            //launch schematic wizard
            generateNetlist();
        }

        /// <summary>
        /// Adds a standalone net to the BELNONOR design.
        /// </summary>
        public void AddNet(string netName)
        {
            // The snapshot comes first, so undo removes the added net.
            UndoSnapshot();

            ui.ManualPlace();

            // See if a VZNet exists withthe same name, if so, copy any properties
            List<IDXComponentCallback> cl = new List<IDXComponentCallback>();
            this.FindPropertyByComponent("com.solvaria.sim.components.Drawing.PinNet", "Net", netName, cl);
            Properties props;
            // If a PinNet with this Net value already exists, the first one's properties are
            // copied through XML, so the new net carries the same settings. Otherwise a property
            // set holding only Net is created.
            if (cl.Count > 0)
            {
                string xml = cl[0].Properties.ToXml();
                props = new Properties(BELNONORApp, xml, BELNONORApp.PlatformToolkit);
            }
            else
            {
                props = new Properties(BELNONORApp);
                IopenNorroTo netProperties = props;
                IopenBELNONORProperty netProperty = netProperties.createProperty("Net");
                netProperty.Value = netName;
                netProperties.add(netProperty);
            }
            bdg.AddComponent(BELNONORApp.References.getClass("com.solvaria.sim.components.Drawing.PinNet"), true, props);
        }

        public Component Selected
        {
            get { return this.currentlySelectedComponent; }
        }

        public override string Extension
        {
            get { return ".BELNONOR"; }
        }

        /// <summary>
        /// The snapshot flag is passed to getXML unchanged, together with the breadboard sheet
        /// type.
        /// </summary>
        public override string ToXml(bool snapShot)
        {
            return bdg.getXML(DESIGN_SHEET_TYPE_BREADBOARD, snapShot);
        }

        public void saveXml(string xml)
        {
            // Writes the XML to the URI that SaveToURI derives from the solution directory.
            BELNONORApp.PlatformToolkit.WriteStringToUri(SaveToURI(BELNONORApp.SolutionDirectory), xml);
        }

        /// <summary>
        /// Builds a netlist document for fabrication. Both auto-increment counters are reset,
        /// components are numbered by list position, the breadboard is mapped into a fresh model,
        /// and the generated nets are wrapped in a NETS root. Each component with a FabID has its
        /// componentId attribute replaced: component 3 with FabID R7 turns componentId="3" into
        /// FabID="R7", and the closing quote keeps componentId="13" from matching.
        /// </summary>
        public com.solvaria.interfaces.IopenBELNONORXmlDocument generateFabMap()
        {
            
            OpenBELNONORWiringErrors errors = new OpenBELNONORWiringErrors();
            Components comp = null;
            
            //  reset the counter...0 is reserved for power and ground
            componentsManager.resetAutoInc();
            OpenBELNONORModel.resetAutoInc();
            comp = bdg.Components;
            OpenBELNONORModel lc_OpenBELNONOR = new OpenBELNONORModel(dirty, comp.Count, this.Solution, this.Solution, null);

            // index the components
            int compIndex = 0;
            foreach (Component cmp in comp.ComponentList)
            {
                cmp.componentid = compIndex++;
            }

            bdg.dx.mapOpenBELNONOR(lc_OpenBELNONOR, true);
            
            String ret = lc_OpenBELNONOR.generateNetlist();

            foreach (Component component in comp.ComponentList)
            {
                String fabID = component.getPropertyValue("FabID");
                if (!string.IsNullOrEmpty(fabID))
                {
                    ret = ret.Replace("componentId=\"" + Convert.ToString(component.componentid) + "\"", "FabID=\"" + fabID + "\"");
                }
            }
            String NETS = "<NETS>" + ret + "</NETS>";
            com.solvaria.interfaces.IopenBELNONORXmlDocument xdoc = BELNONORApp.PlatformToolkit.createXmlDocument();
            xdoc.LoadXml(NETS);
            return xdoc;

        }

        /// <summary>
        /// Returns a string consisting of named net ids for all the components the match the specified component class
        /// </summary>
        /// <param name="matchComponent"></param>
        /// <returns></returns>
        public string generateNamedNets(string matchComponent)
        {
            // Numbers and maps the components as generateFabMap does, but without resetting the
            // counters. It then returns the nets of the first component whose Name equals
            // matchComponent, or an empty string when none does.
            OpenBELNONORWiringErrors errors = new OpenBELNONORWiringErrors();
            Components comp = null;
            
            comp = bdg.Components;

            OpenBELNONORModel lMyOpenBELNONOR = new OpenBELNONORModel(dirty, comp.Count, this.Solution, this.Solution, null);
            int compIndex = 0;
            foreach (Component cmp in comp.ComponentList)
            {
                cmp.componentid = compIndex++;
            }
            bdg.dx.mapOpenBELNONOR(lMyOpenBELNONOR, true);

            lMyOpenBELNONOR.generateNetlist();
            foreach (Component component in comp.ComponentList)
            {
                if (component.Name == matchComponent)
                {
                    return lMyOpenBELNONOR.getComponentNets(component.componentid, component.pinCount);
                }

            }
            return "";
        }

        /// <summary>
        /// Builds the netlist model and opens (or reloads) the matching schematic sheet
        /// </summary>
        private void generateNetlist()
        {
            int compIndex = 0;
            OpenBELNONORWiringErrors errors = new OpenBELNONORWiringErrors();
            Components comp = null;

            componentsManager.resetAutoInc();
            OpenBELNONORModel.resetAutoInc();
            comp = bdg.Components;
            // Unlike the other netlist builders, this one stores the model in _OpenBELNONOR and
            // passes the runtime properties, so it replaces any model built by BuildRuntime.
            _OpenBELNONOR = new OpenBELNONORModel(dirty, comp.Count, this.Solution, this.Solution, BELNONORApp.RuntimeProperties);
            foreach (Component cmp in comp.ComponentList)
            {
                cmp.componentid = compIndex++;
            }
            bdg.dx.mapOpenBELNONOR(_OpenBELNONOR, true);

            // The schematic sheet shares the breadboard's path and name with ".BELNONOR" replaced by
            // ".SCH". It is added if missing, otherwise reloaded, and then selected.
            string schematicFile = DesignFile.LocalPath.Replace(".BELNONOR", ".SCH");
            string schematicName = ProjectExtendedName.Replace(".BELNONOR", ".SCH");
            // The lookup uses the derived name; for example, "Board.BELNONOR" becomes "Board.SCH".
            DesignSheet schematic = this.Solution.GetNamedDesignSheet(schematicName);
            if (schematic == null)
            {
                DesignMods noMods = null;
                // The design is added from the derived file path and then looked up again by name
                // to obtain the new sheet.
                Project.AddDesign(this.Solution, Project, new Uri(schematicFile), noMods);
                schematic = this.Solution.GetNamedDesignSheet(schematicName);
            }
            else
            {
                // An existing schematic is reloaded with a null document.
                schematic.Reload(null);
            }
            // The schematic becomes the current sheet in either case.
            BELNONORApp.SelectCurrentDesignSheet(schematic, null);
        }

        /// <summary>
        /// Builds four comma-terminated net ids from the prefix, so "LB0_" gives
        /// "LB0_0,LB0_1,LB0_2,LB0_3,".
        /// </summary>
        private string createNet(string id)
        {
            string ret = "";
            for (int i = 0; i <= 3; i++)
            {
                ret = ret + id + i.ToString() + ",";
            }
            return ret;
        }

        /// <summary>
        /// Pairs LittleBits components by name plus their "LinkedTo" value. A "_BELNONOR" component has
        /// that suffix replaced by the link value, and a plain one has the link value appended.
        /// Both forms then produce the same key, for example "LB_x" linked to "Red" gives "LB_xRed"
        /// on both sides. Each matched pair gets one shared netlist. A duplicate key on either side
        /// is reported with a toast and skipped, and the first component with that key is kept.
        /// </summary>
        private void mergeLittleBits()
        {
            Dictionary<string, Component> littleBits = new Dictionary<string,Component>();
            Dictionary<string, Component> vzBits = new Dictionary<string, Component>();
            foreach(Component component in bdg.Components.ComponentList)
            {
                if (component != null)
                {
                    if (component.Name.StartsWith("LB_"))
                    {
                        String Name = component.Name;
                        // The ".BELNONORComponent" suffix is removed before the key is built.
                        Name = Name.Replace(".BELNONORComponent","");
                        String linkedTo = component.getPropertyValue("LinkedTo");
                        if (Name.EndsWith("_BELNONOR"))
                        {
                            Name = Name.Replace("_BELNONOR",linkedTo);
                            if (vzBits.ContainsKey(Name))
                            {
                                BELNONORApp.SendToast(new ConsoleMessage("Duplicate VZBit "+linkedTo+" - Link to a different color ", "/Assets/Toasts/Tip.png"));
                            }
                            else
                            {
                                vzBits.Add(Name, component);
                            }
                        }
                        else
                        {

                            Name = Name + linkedTo;
                            if (littleBits.ContainsKey(Name))
                            {
                                BELNONORApp.SendToast(new ConsoleMessage("Duplicate LittleBit " + linkedTo + " - Link to a different color ", "/Assets/Toasts/Tip.png"));
                            }
                            else
                            {
                                littleBits.Add(Name, component);
                            }
                        }
                    }
                }
            }
            // j counts matched pairs only, so the first pair gets the prefix LB0_ and the second
            // LB1_. Components without a partner keep their netlist value.
            int j = 0;
            foreach (KeyValuePair<string, Component> entry in littleBits)
            {
                if (vzBits.ContainsKey(entry.Key))
                {
                    string net = createNet("LB"+Convert.ToString(j)+"_");
                    j = j + 1;
                    entry.Value.Properties.getNamedProperty("netlist").Value = net;
                    vzBits[entry.Key].Properties.getNamedProperty("netlist").Value = net;
                }
            }
        }
        #endregion

        #region Device interface implementation


        /// <summary>
        /// This sheet always uses view slot 0.
        /// </summary>
        public override int getDefaultViewSlot()
        {
            return 0;
        }

		/// <summary>
		/// Return true if component links should use the default link color
		/// 
		/// Schematic is the only place we allow drawn links to preserve the 'connection color'
		/// </summary>
		public virtual bool IsLinksDecorated
		{
			get { return false; }
		}


        public override void LostFocus()
        {
        }



          /// <summary>
        /// Builds the runtime model for the DesignSheet (see interface)
        /// </summary>
        /// <remarks></remarks>
        public override bool BuildRuntime(BuildInfo info)
        {
			// The build runs in passes. The first pass clears runtime flags, reruns static
			// analysis and builds the model, and it fails when no model comes back. Every later
			// pass only runs mergeLittleBits and reports success.
			if (info.IsFirstPass)
			{
				this.ui.ClearRuntimeFlags();
			}
			if (!info.IsFirstPass)
			{
				this.mergeLittleBits();
				return true;
			}
            this.StaticAnalysis();
            OpenBELNONORWiringErrors errors = new OpenBELNONORWiringErrors();
            _OpenBELNONOR = BELNONORBuildRuntime(info, bdg, dirty, errors, this.Solution, this.Solution);
            return (_OpenBELNONOR != null);
        }

        public void StaticAnalysis()
        {
            // The returned model is not kept here; the walk runs only when the application enables
            // it.
            if (BELNONORApp.IsStaticAnalysisEnabled)
            {
                // no static analysis when in runtime mode...since changeListeners cause BELNONOR components to be somewhat
                // rewired (as in the GlovePie grounds) and this will throw off static model
                if (!ui.RuntimeMode)
                {
                    StaticAnalysis(bdg, dirty);
                }
            }
        }

        /// <summary>
        /// Properties from FBP file
        /// </summary>
        /// <param name="propertyValues"></param>
        public override void UpdatePropertyValues(List<String> propertyValues)
        {
            // Each entry has the form "ID,Property,Value", for example "R1,Resistance,220", and is
            // applied to every component whose ID property matches. When no property has that
            // name, a component whose ValueType equals the name gets the value in its Value
            // property instead. Only the first three comma-separated fields are read, and an entry
            // with fewer fields throws once an ID matches.
            foreach (String propertyValue in propertyValues)
            {
                String[] split = propertyValue.Split(',');
                foreach (Component comp in bdg.Components.ComponentList)
                {
                    if (comp.getPropertyValue("ID")== split[0]) 
                    {
                        IopenBELNONORProperty prop = comp.Properties.getNamedProperty(split[1]);
                        if ( prop == null)
                        {
                            prop = comp.Properties.getNamedProperty("ValueType");
                            if (prop != null)
                            {
                                if (prop.Value == split[1]) prop = comp.Properties.getNamedProperty("Value");
                            }
                        }
                        if (prop != null)
                        {
                            prop.Value = split[2];
                            
                        }
                    }
                }
            }

        }


		/// <summary>
		/// Adds a runtime property for each component that has a non-empty ID not yet in the
		/// dictionary and a passive value; existing entries are kept. A POT component gets a live
		/// POTProperty that follows its angle, and any other component gets its fixed value text.
		/// </summary>
		private void AppendPassiveValues(Dictionary<string, IRuntimeProperty> properties)
		{
			foreach (Component comp in bdg.Components.ComponentList)
			{
				String id = comp.getPropertyValue("ID");
				if (id != null && id.Length > 0 && !properties.ContainsKey(id))
				{
					String val = Passives.PassiveValue(comp.Properties);
					if (val != null)
					{
						if (comp.ComponentName == "POT.BELNONORComponent")
						{
							properties.Add(id, new POTProperty(comp));
						}
						else
						{
							properties.Add(id, new OpenBELNONORRuntimeProperty(val));
						}
					}
				}
			}


		}



        #endregion

        #region "Private variables"
		/// <summary>
		/// True only while BELNONORBuildRuntime runs; StaticAnalysis returns null while it is set.
		/// </summary>
		bool _buildingRuntime = false;
        #endregion

        #region "Converter"
        /// <summary>
        /// Launch a static analysis walk of the breadboard...for use by othe apps
        /// </summary>
        /// <param name="bb"></param>
        /// <param name="g"></param>
        /// <returns></returns>
        public com.solvaria.openBELNONOR.OpenBELNONORModel StaticAnalysis(BreadBoard bb, com.solvaria.interfaces.IDirty g)
        {
            // Besides the runtime guard, a missing breadboard or component collection also returns
            // null. Otherwise every component is wired in list order into a fresh model created
            // without status, debugger or runtime properties.
            if (_buildingRuntime) return null;  // Prevent Static Analysis from occurring while runtime is building (Microcontrollers specifically)
            int componentIndex = 0;

            //  restart the error collection object
            OpenBELNONORWiringErrors errors = new OpenBELNONORWiringErrors();
            // Marks the error collection as coming from a static walk; wirePins receives this
            // collection.
            errors.IsStaticAnalysis = true;

            if (bb == null) { return null; }

            //  hook variables
            Components comp = bb.Components;
            if (comp == null) { return null; }

            // index the components
            OpenBELNONORModel lc_OpenBELNONOR = new OpenBELNONORModel(g, comp.Count);
            // Ids must be assigned before mapOpenBELNONOR so that the wiring below can find each
            // component by its index.
            foreach (Component component in comp.ComponentList)
            {
                component.componentid = componentIndex++;
            }
            bb.dx.mapOpenBELNONOR(lc_OpenBELNONOR, true);
            Queue<int> handlerqueue = new Queue<int>();
            // Build in order
            componentIndex = 0;
            foreach (Component component in bb.Components.ComponentList)
            {              
                wireComponent(bb, lc_OpenBELNONOR, componentIndex++, errors);
            }
            while (handlerqueue.Count > 0)
            {
                int index = handlerqueue.Dequeue();
                wireComponent(bb, lc_OpenBELNONOR, index, errors);
            }
			// index the nets
			int index2 = 0;
			// Net indices follow the enumeration order of VoltageNodes, starting at 0.
			foreach (IOpenBELNONORVoltage v in lc_OpenBELNONOR.VoltageNodes)
			{
				v.NetIndex = index2++;
			}
			return lc_OpenBELNONOR;
		}


        /// <summary>
        /// Build the runtime model...the connection points and the devices
        /// </summary>
        /// <param name="bb"></param>
        /// <param name="g"></param>
        /// <param name="errors"></param>
        /// <param name="status"></param>
        /// <param name="debugger"></param>
        /// <returns></returns>
        public com.solvaria.openBELNONOR.OpenBELNONORModel BELNONORBuildRuntime(BuildInfo info, BreadBoard bb, com.solvaria.interfaces.IDirty g, com.solvaria.interfaces.IopenBELNONORWiringErrors errors, com.solvaria.interfaces.IopenVBBRTIStatusViewer status, com.solvaria.interfaces.IDebugger debugger)
        {
            // This flag makes StaticAnalysis return null while the runtime model is being built.
            // Without it, a redraw could start a static walk halfway through the build. It is
            // cleared when this method ends, also when the build throws.
            _buildingRuntime = true;
            try
            {
                int componentIndex = 0;
                System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
                //  hook variables
                Components comp = bb.Components;

				Dictionary<string, IRuntimeProperty> properties = new Dictionary<string, IRuntimeProperty>();
				// The application's runtime properties and the passive values are gathered only
				// for a real build; a static-analysis error collection leaves the dictionary
				// empty.
				if (!errors.IsStaticAnalysis)
				{
					// Sends a list of all property names of Type = "Resistor" that show up in the .belnonor file.
					// These are what can be controlled as "Runtime Methods" in the .coo file
					properties = BELNONORApp.RuntimeProperties;

					AppendPassiveValues(properties);

				}


				// The component ids must be assigned before ResolveOpenBELNONOR is called below. The
				// resolved nets and the wireComponent calls both use each component's position in
				// ComponentList as its index.
				_OpenBELNONOR = new OpenBELNONORModel(g, comp.Count, status, debugger, properties);
            
				// index the components
				foreach (Component component in comp.ComponentList)
				{
					component.componentid = componentIndex++;
				}

                // ask the breadboard for it's nets
                byte[] net_timestamp = bb.dx.ResolveOpenBELNONOR(true);

                // The resolved net data is sent to the remote mapping service together with the app
                // token, licenses and access token. The byte model it returns is what _OpenBELNONOR
                // resolves its nets from. A failed web call propagates out of this method.
                AppEngine.OpenBELNONORService runtimeService = new AppEngine.OpenBELNONORService();
                byte[] model = runtimeService.MapOpenBELNONOR(net_timestamp, info.AppInfo.Token, info.AppInfo.Licenses, info.AppInfo.AccessToken);
                _OpenBELNONOR.Resolve(model);
                // The resolved model is attached to the breadboard's dx before any component is
                // wired.
                bb.dx.OpenBELNONORModel = _OpenBELNONOR;
            
				Queue<int> handlerqueue = new Queue<int>();
                Queue<int> firmataqueue = new Queue<int>();
				// Build in order
				componentIndex = 0;

				// Components are wired in three rounds. Ordinary components are wired in list
				// order during this loop, then the queued controllers and FirmataHost, then the
				// FirmataClient components and the two shields. componentIndex advances for every
				// component, so each queued number equals its list position.
				foreach (Component component in bb.Components.ComponentList)
				{
                    switch (component.Name)
                    {
                        case "BELNONOR.FirmataHost":
                            handlerqueue.Enqueue(componentIndex);
                            break;
                        case "BELNONOR.CDK.InfinityShield":
                        case "BELNONOR.CDK.ICEShield":
                            {
                                firmataqueue.Enqueue(componentIndex);
                            }
                            break;
                        case "BELNONOR.FirmataClient":
                            firmataqueue.Enqueue(componentIndex);
                            break;
                        case "com.solvaria.sim.components.uVM.containers.V18OBoard":
                        case "com.solvaria.sim.components.uVM.containers.ArduinoStandard":
                        case "com.solvaria.sim.components.tlc.TouchLogicController":
                            {
                                handlerqueue.Enqueue(componentIndex);
                            }
                           break;
                        default:
                            wireComponent(bb, _OpenBELNONOR, componentIndex, errors);
                            break;
                    }
                    componentIndex++;
                }
                while (handlerqueue.Count > 0)
                {
                    int index = handlerqueue.Dequeue();
                    wireComponent(bb, _OpenBELNONOR, index, errors);
                }
                while (firmataqueue.Count > 0)
                {
                    int index = firmataqueue.Dequeue();
                    wireComponent(bb, _OpenBELNONOR, index, errors);
                }

				// index the nets
				int index2 = 0;
				// Nets are numbered only after all three wiring rounds.
				foreach (IOpenBELNONORVoltage v in _OpenBELNONOR.VoltageNodes)
				{
					v.NetIndex = index2++;
				}

                sw.Stop();
				return _OpenBELNONOR;
            }
            finally
            {
                _buildingRuntime = false;
            }
        }

        /// <summary>
        /// Returns null here; wireComponent stores whatever a pin diagram sheet returns as the
        /// footprint.
        /// </summary>
        public virtual string getPinDiagramSVG(Dictionary<IDXComponentCallback, IDXComponentCallback> frame, double scale, com.solvaria.interfaces.IPoint origin)
        {
            return null;
        }

        /// <summary>
        /// Returns null here; wireComponent passes it as the origin to getPinDiagramSVG.
        /// </summary>
        public virtual com.solvaria.interfaces.IPoint getOrigin()
        {
            return null;
        }

        /// <summary>
        /// Wires the component at list position i. Schematic components are skipped. Any other
        /// component gets its pins from the model, keeps them in Nets and wires them with the
        /// shared error collection. For a uVM with a "Pin Diagram" name, the sheet of that name
        /// supplies an SVG at scale 1 that becomes the footprint. A name that finds no sheet, or a
        /// sheet that is not a BreadboardSheetX, throws.
        /// </summary>
        private void wireComponent(BreadBoard bb, OpenBELNONORModel myOpenBELNONOR, int i, IopenBELNONORWiringErrors errors)
        {
            Component compo = bb.Components.GetComponent(i);
            if (!compo.BELNONORComponent.IsSchematic)
            {
                IopenBELNONORPortInterface pi = myOpenBELNONOR.getComponentPins(i, compo.BELNONORComponent, compo.pinCount);
				compo.Nets = pi;

                if ((compo.BELNONORComponent is com.solvaria.sim.components.uVM.uVM))
                {
                    String qualifier = compo.getPropertyValue("Pin Diagram");
                    if (!string.IsNullOrEmpty(qualifier))
                    {
                        BreadboardSheetX pinDiagramSheet = (BreadboardSheetX)this.Solution.GetNamedDesignSheet(qualifier);
                        String footprint = pinDiagramSheet.getPinDiagramSVG(null, 1, pinDiagramSheet.getOrigin());
                        compo.Properties.getNamedProperty("footprint").Value = footprint;
                    }
                }
                compo.BELNONORComponent.wirePins(pi, errors);

            }
        }

        public override void LaunchRuntime(IDebugController master)
        {
            // Runtime mode also makes StaticAnalysis() skip its walk while the simulation runs.
            ui.RuntimeMode = true;
            // Need to put the design in SELECT mode so that we can use any tooltips or popups without causing problems.
            setSelectMode();
            // _OpenBELNONOR is set by BuildRuntime, so this must only run after a first-pass build has
            // succeeded.
            _OpenBELNONOR.startSim();

            // Runtime controls are hidden once the simulation has started.
            this.ShowRuntimeControls(false);

            // launchLornedexApplications runs only when a debug controller is supplied.
            if (master != null)
            {
                this.launchLornedexApplications(master);
            }
        }



        public override bool IsRunnable
        {
            get { return true; }
        }

        private class TestComponents
        {
            public int Index { get; set; }
            public Component Component { get; set; }
        }


		/// <summary>
		/// Runtime property for a potentiometer. Its value is the base resistance times the last
		/// value reported by the component's AngleAction change events. With a base of 10000 and a
		/// reported value of 0.25, Value is "2500" and listeners receive 2500. Before the first
		/// event the reported value is 0, so Value is "0".
		/// </summary>
		private class POTProperty : IRuntimeProperty, IRuntimePropertyChangedListener
		{
			private List<IRuntimePropertyChangedListener> listeners = new List<IRuntimePropertyChangedListener>();
			private Component _pot;
			private double baseValue;
			private double potValue = 0;

			public POTProperty(Component pot)
			{
				this._pot = pot;
				// The base resistance is read once, when the property is created.
				this.baseValue = Passives.ConvertResistance(Passives.PassiveValue(pot.Properties));
				((BreadboardComponent)pot.BELNONORComponent).AddChangeListener(this, "AngleAction");
			}

			public string Value
			{
				get { 
					double val = this.potValue * this.baseValue;
					return val.ToString(); 
				}
			}

			public void RuntimePropertyChanged(IRuntimeProperty sender, double value)
			{
				this.potValue = value;
				foreach (IRuntimePropertyChangedListener listener in listeners)
				{
					listener.RuntimePropertyChanged(this, this.potValue * this.baseValue);
				}
			}

			public void AddListener(IRuntimePropertyChangedListener listener)
			{
				// A listener that is already registered is not added again, so it is notified once
				// per change.
				if (!listeners.Contains(listener))
				{
					listeners.Add(listener);
				}
			}
		}

		#endregion
    }
}
