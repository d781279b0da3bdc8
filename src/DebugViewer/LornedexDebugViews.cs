/*
 * Supplies the debugger's tab views for a running Lornedex target, each built through createTab
 * and updated through refreshView. The assembly view maps source lines to program counters by
 * scanning the source text for "pc=" markers. It highlights the line for the debugee's PC and
 * turns editor breakpoint lines into debugee breakpoints. The performance monitor rebuilds a
 * two-byte heap pointer from RAM write notifications and reports usage to its control.
 * LornedexDebugView subclasses receive debug XML that is fetched and parsed on each refresh; the
 * stack trace view lists frames and, on a click, moves the locals view and the source viewer to
 * that frame. createTab must run before refreshView, because the controls those refreshes write to
 * are built there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid;
using com.solvaria.interfaces;
using System.Xml;
using System.IO;


namespace DebugViewer
{
    /// <summary>
    /// Keeps two maps between source and code. pcMap is indexed by the debugee PC shifted right one
    /// bit and gives the 0-based source line; srcMap is indexed by source line and gives that
    /// halved PC back. Source must be set before breakpointsChanged is called, since srcMap is
    /// built there.
    /// </summary>
    public class LornedexAssemblyView : IDebugView, IBreakpointChangedListener
    {
        public delegate void DoUpdateText();

        private BELNONOR.Languages.AnyEditor.BELNONOREditor textEdit;

        private TabPage tab_;
        private IDebugee debugee;

        private int line;
        private String src;
        private int[] pcMap;
        private int[] srcMap;
        /// <summary>
        /// Breakpoint lines from the last breakpointsChanged call, plus a lookup keyed by each
        /// line's string form; together they show which breakpoints were added or removed.
        /// </summary>
        protected int[] previousBreakpoints;
        protected Hashtable previousBreakpointLookup;

        public LornedexAssemblyView(IDebugee debugee,String appPath)
        {
            // Allocated once at a fixed length and reused across Source assignments. Parsed PCs
            // must lie in 0..130000, and entries from an earlier source stay until a new marker
            // overwrites them.
            pcMap = new int[130001];

            textEdit = new BELNONOR.Languages.AnyEditor.BELNONOREditor();
            textEdit.Dock = DockStyle.Fill;
            textEdit.Language = new BELNONOR.Languages.MPASM.MPASM(appPath);

            this.debugee = debugee;
            previousBreakpoints = new int[0];
            previousBreakpointLookup = new Hashtable();

            // Registers this view so the editor reports breakpoint edits through
            // breakpointsChanged.
            textEdit.SetBreakpointListener(this);
        }

        public String Source
        {
            set
            {
                textEdit.SourceText = value;
                parseSourceMap(value);   // looks through source to match up source lines will pcs.
            }
        }

        private void parseSourceMap(String src)
        {

            String[] lines1 = src.Split('\n');
            // One slot longer than the line count, so every 0-based line index fits.
            srcMap = new int[lines1.Length + 1];

            String[] lines = src.Split('\n');
            int srcLine = 0;
            foreach (String L in lines)
            {
                int i = L.IndexOf("pc=");
                if (i != -1)
                {
                    int pc = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(L.Substring(i + 3)));
                    pcMap[pc] = srcLine;
                    srcMap[srcLine] = pc;
                }

                srcLine++;
            }

        }
        public Object createTab()
        {
            tab_ = new TabPage();
            tab_.Text = "Source ";
            tab_.Tag = this;

            tab_.Controls.Add(textEdit);

            return tab_;
        }

        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        public void refreshView(Boolean stepped)
        {
            try
            {
                int sourceLine = pcMap[debugee.PC >> 1];
                if (sourceLine != 0)
                {
                    textEdit.CurrentLine = (sourceLine + 1);
                }
            }
            catch (Exception e)
            {
                Exception f = e;
            }
        }
        public object uniqueKey
        {
            get
            {
                return this;
            }
        }

        public void breakpointsChanged(IBreakpointProvider provider)
        {
            int[] newBreakpoints = provider.GetBreakpoints("this filename.. ");
            Hashtable newBreakpointLookup = new Hashtable();
            int i;
            int bp;

            for (i = 0; i <= newBreakpoints.Length - 1; ++i)
            {
                bp = newBreakpoints[i];

                newBreakpointLookup.Add(bp.ToString(), bp.ToString());

                if (!previousBreakpointLookup.ContainsKey(bp.ToString()))
                {
                    if (debugee != null)
                    {
                        debugee.Breakpoint = (srcMap[bp - 1] << 1);
                    }
                }
            }
            for (i = 0; i <= previousBreakpoints.Length - 1; ++i)
            {
                bp = previousBreakpoints[i];
                if (!newBreakpointLookup.ContainsKey(bp.ToString()))
                {
                    if (debugee != null)
                    {
                        debugee.clearBreakpoint(srcMap[bp - 1] << 1);
                    }
                }
            }

            // Stored only after both passes, so the next call compares against exactly this set.
            previousBreakpoints = newBreakpoints;
            previousBreakpointLookup = newBreakpointLookup;
        }
    }

    /// <summary>
    /// Follows a 16-bit heap pointer kept in two consecutive RAM bytes. The debugee calls
    /// notifyWrite for writes to either byte, and each write sends the current heap usage and clock
    /// count to the performance control. Runtime asserts come from a LornedexRuntimeModel built
    /// from the same symbol table.
    /// </summary>
    public class LornedexPerformanceMonitor : IDebugView, IDebugRamListener
    {
        private LornedexPerformance mon;
        private DebugViewer.AssertModels.LornedexRuntimeModel lornedexAssertModel;
        private IDebugee debugee;
        /// <summary>
        /// Address and last written value of the pointer's low byte; the high byte sits at the next
        /// address.
        /// </summary>
        private int heapPointerLSB_Address;
        private int heapPointerLSB;
        private int heapPointerMSB_Address;
        private int heapPointerMSB;

        private int heapPointer;
        private int heapPointerLast;

        private int maxHeapAddress;
        private int maxAvailable;

        LornedexPerformance ui;

        public LornedexPerformanceMonitor(IDebugee debugee, Microsoft.VisualBasic.Collection unitTests, Hashtable symbolTable)
        {
            this.debugee = debugee;

            lornedexAssertModel = new DebugViewer.AssertModels.LornedexRuntimeModel(debugee, unitTests, symbolTable);

            DebugViewer.AssertModels.LornedexConstants constants = new DebugViewer.AssertModels.LornedexConstants(symbolTable);
            maxHeapAddress = Convert.ToInt32(symbolTable["MAX_HEAP_ADDRESS"]);
            heapPointerLSB_Address = constants.HeapBasePointer;
            heapPointerMSB_Address = heapPointerLSB_Address + 1;

            // notifyWrite treats any address other than the low byte's as the high byte, so these
            // two registrations are the writes it handles.
            debugee.registerRamListener(heapPointerLSB_Address, this);
            debugee.registerRamListener(heapPointerMSB_Address, this);


            // Heap space measured from the high-byte address to MAX_HEAP_ADDRESS: with a low byte
            // at 200 and MAX_HEAP_ADDRESS 1000 this is 1000 - 201 = 799.
            maxAvailable = maxHeapAddress - heapPointerMSB_Address;

            ui = new LornedexPerformance();
            ui.Dock = System.Windows.Forms.DockStyle.Fill;

            int largestObject = 107;        // totally arbitrary
            int refTablePointerAddress = 512 + Convert.ToInt32(symbolTable["uVM.REFERENCETABLE.POINTER"]);
            ui.Initialise(debugee, maxAvailable, largestObject, refTablePointerAddress);
        }
        public List<IDebugAssert> getAsserts()
        {
            return lornedexAssertModel.getAsserts();
        }

        public object uniqueKey
        {
            get
            {
                return this;
            }
        }


        public object createTab()
        {
            TabPage tab = new TabPage();
            tab.Text = "Performance      ";
            tab.ImageKey = "Performance.bmp";
            tab.Tag = this;

            tab.Controls.Add(ui);

            return tab;
        }

        public void refreshView(Boolean stepped)
        {
        }

        /// <summary>
        /// Updates whichever byte was written and recombines them as MSB*256 + LSB. A low byte of
        /// 0x34 and a high byte of 0x02 give 0x0234 = 564, which is reported to the control as 564
        /// minus the high-byte address. Each single-byte write reports at once, so while both bytes
        /// change the value sent briefly pairs one new byte with one old one.
        /// </summary>
        public void notifyWrite(int address, int value, long elapsedClocks)
        {


            if (address == heapPointerLSB_Address)
            {
                heapPointerLSB = value;
            }
            else
            {
                heapPointerMSB = value;
            }

            heapPointer = (heapPointerMSB << 8) + heapPointerLSB;
            ui.Memory(heapPointer - heapPointerMSB_Address, elapsedClocks);
        }


    }
    /// <summary>
    /// Shows allocation statistics: the Statistics string is handed to the LornedexStats control.
    /// refreshView does nothing, so the tab changes only when that property is set.
    /// </summary>
    public class LornedexStatisticsView : IDebugView
    {

        private LornedexStats stats;
        private TabPage tab_;

        public LornedexStatisticsView()
        {
            stats = new LornedexStats();
            stats.Dock = DockStyle.Fill;
        }

        public String Statistics
        {
            set
            {
                stats.setProfile(value);
            }
        }

        public Object createTab()
        {
            tab_ = new TabPage();
            tab_.Text = "Allocation ";
            tab_.Tag = this;


            tab_.Controls.Add(stats);


            return tab_;
        }


        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        public void refreshView(Boolean stepped)
        {

        }
        public object uniqueKey
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Shows compiled classes: setting ClassMap passes the string to the report control, which is
    /// the only way the tab's contents change, since refreshView does nothing.
    /// </summary>
    public class LornedexCompiledClassesView : IDebugView
    {
        public delegate void DoUpdateText();

        private LornedexClassesReport classesReport;
        private TabPage tab_;
        private IDebugee debugee;

        private int line;
        private String src;
        private int[] pcMap;
        private int[] srcMap;
        protected int[] previousBreakpoints;
        protected Hashtable previousBreakpointLookup;

        public LornedexCompiledClassesView()
        {
            pcMap = new int[130001];

            classesReport = new LornedexClassesReport();
            classesReport.Dock = DockStyle.Fill;
        }

        public String ClassMap
        {
            set
            {
                classesReport.setClasses(value);

            }
        }

        public Object createTab()
        {
            tab_ = new TabPage();
            tab_.Text = "Classes ";
            tab_.Tag = this;

            tab_.Controls.Add(classesReport);
            return tab_;
        }


        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        public void refreshView(Boolean stepped)
        {

        }
        public object uniqueKey
        {
            get
            {
                return this;
            }
        }

    }




    /// <summary>
    /// Base for views built from the debugger's XML description of the target. Each refreshView
    /// fetches the XML from the source-info provider, parses it and passes it to the subclass's
    /// ViewDebugDocument. Subclasses create their controls in InitialiseTab, which createTab calls
    /// after building the tab page, so createTab must come first.
    /// </summary>
    public abstract class LornedexDebugView : IDebugView
    {
        private Grid ListGrid;
        private int selectedFrameId;
        private XmlDocument doc;

        protected IDebugSourceInfoProvider sourceInfo;
        protected IDebugee debugee;
        protected TabPage tab;
        private String tabName;
        private String tabBitmap;

        public LornedexDebugView(String tabName, String tabBitmap, IDebugSourceInfoProvider sourceInfo, IDebugee debugee)
        {
            this.tabName = tabName;
            this.tabBitmap = tabBitmap;
            this.sourceInfo = sourceInfo;
            this.debugee = debugee;
        }
        public object uniqueKey
        {
            get
            {
                return this;
            }
        }

        public Object createTab()
        {
            tab = new TabPage();
            tab.Text = tabName;
            tab.ImageKey = tabBitmap;

            tab.Resize += new EventHandler(handleResize);

            InitialiseTab(tab);

            return tab;
        }

        private void handleResize(Object sender, EventArgs e)
        {
        }

        public abstract void InitialiseTab(TabPage tab);

        public abstract void Resize(TabPage tab);


        public void refreshView(Boolean stepped)
        {
            String doc = "";
            try
            {
                doc = sourceInfo.getDebugXML();

                this.doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources such as DTDs or
                // entities the XML refers to.
                this.doc.XmlResolver = null;

                this.doc.LoadXml(doc);

                // Any failure while fetching, parsing or displaying is swallowed by the catch
                // below, so the tab keeps whatever it showed last.
                ViewDebugDocument(this.doc, stepped);
            }
            catch (Exception e)
            {
            }
        }

        public abstract void ViewDebugDocument(XmlDocument doc, Boolean stepped);
        /// <summary>
        /// The document from the latest refresh; if parsing failed, it is the empty document
        /// created for that attempt.
        /// </summary>
        protected XmlDocument CurrentXmlDoc
        {
            get
            {
                return doc;
            }
        }


        public List<IDebugAssert> getAsserts()
        {
            return null;
        }
    }

    /// <summary>
    /// Lists call-stack frames in a two-column grid. Row 0 is the header and rows 1 onward are
    /// frames in the XML's order, with each name cell tagged with its frame PC as a string.
    /// Clicking a row records it as selectedFrameId, points the locals view at that frame and shows
    /// its line in the source viewer.
    /// </summary>
    public class LornedexStackTraceView : LornedexDebugView
    {
        private XmlNodeList frames;
        /// <summary>
        /// Grid row of the selected frame; row 1 is the top frame.
        /// </summary>
        private int selectedFrameId;
        /// <summary>
        /// Top frame's PC at the last refresh, used to notice that execution has stopped somewhere
        /// new.
        /// </summary>
        private int currentPC;
        private XmlDocument dom;
        private Grid ListGrid;
        private ISourceViewer sourceViewer;


        const int COL_ICON = 0;
        const int COL_Name = 1;
        private SourceGrid.Cells.Controllers.Button buttonClickEvent;
        private LornedexLocalVariableView localsViewer;

        public LornedexStackTraceView(IDebugSourceInfoProvider sourceInfo, IDebugee debugee, ISourceViewer sourceViewer, LornedexLocalVariableView locals)
            : base("Call Stack        ", "LocalVariables.bmp", sourceInfo, debugee)
        {
            this.sourceViewer = sourceViewer;
            localsViewer = locals;
        }


        public override void InitialiseTab(TabPage tab)
        {
            ListGrid = new Grid();
            tab.Controls.Add(ListGrid);
            ListGrid.Visible = true;
            ListGrid.Dock = DockStyle.Fill;

            tab.Tag = this;


            buttonClickEvent = new SourceGrid.Cells.Controllers.Button();

            buttonClickEvent.Executed += new EventHandler(this.navClicked);

        }
        /// <summary>
        /// Only resizes once frame rows exist, since the columns are created by ViewDebugDocument.
        /// </summary>
        public override void Resize(TabPage tab)
        {
            Grid g = ListGrid;
            if (g != null && g.Rows.Count > 1)
            {
                g.Columns[COL_ICON].Width = 20;
                g.Columns[COL_Name].Width = tab.Width - 22; // needs room for the vertical scrollbar as well.
            }
        }
        public override void ViewDebugDocument(XmlDocument doc, Boolean stepped)
        {
            try
            {
                dom = doc;
                // Selects FRAME elements of every thread in document order, so frames of several
                // threads share one list.
                frames = doc.DocumentElement.SelectNodes("//THREADS/THREAD/FRAME");

                // setup the grid
                Grid grd = ListGrid;

                grd.BackColor = Color.White;

                // The grid is rebuilt from scratch on every refresh, which drops the icons and
                // click controllers set earlier.
                grd.Rows.Clear();


                grd.SelectionMode = GridSelectionMode.Cell;
                grd.BorderStyle = BorderStyle.FixedSingle;

                grd.ColumnsCount = 2;

                grd.Rows.Insert(0);

                grd.Columns[COL_ICON].Width = 20;
                grd.Columns[COL_Name].Width = tab.Width - 22; // needs room for the vertical scrollbar as well.

                grd.FixedRows = 1;

                grd[0, COL_ICON] = new SourceGrid.Cells.ColumnHeader("");
                grd[0, COL_Name] = new SourceGrid.Cells.ColumnHeader("Call");

                if (dom != null)
                {
                    if (frames != null)
                    {
                        int frameCount = 1;

                        foreach (XmlNode frame in frames)
                        {
                            String sourceFile = frame.Attributes.GetNamedItem("class").FirstChild.Value + "." + frame.Attributes.GetNamedItem("method").FirstChild.Value + frame.Attributes.GetNamedItem("signature").FirstChild.Value;
                            String lineNumber = null;

                            int sourcePC = Convert.ToInt32(frame.Attributes.GetNamedItem("sourcePC").FirstChild.Value);
                            // Only the top frame is checked. If its PC differs from the last
                            // refresh, the selection returns to the top frame; otherwise the frame
                            // the user picked stays selected.
                            if (frameCount == 1)
                            {
                                if (sourcePC != currentPC)
                                {
                                    selectedFrameId = 1;
                                }
                                currentPC = sourcePC;
                            }

                            lineNumber = sourceInfo.SourceLineFromPC(sourcePC).ToString();

                            sourceFile = sourceFile + " Line " + lineNumber;

                            grd.Rows.Insert(frameCount);

                            grd[frameCount, COL_ICON] = new SourceGrid.Cells.Cell("");
                            grd[frameCount, COL_Name] = new SourceGrid.Cells.Cell(sourceFile);

                            grd[frameCount, COL_Name].Tag = sourcePC.ToString();
                            grd[frameCount, COL_Name].AddController(this.buttonClickEvent);
                            grd[frameCount, COL_ICON].AddController(this.buttonClickEvent);

                            frameCount++;
                        }


                        // The top frame gets the current-line icon and any other selected frame
                        // gets the caller icon.
                        if (selectedFrameId == 1)
                        {
                            ListGrid[1, COL_ICON] = new SourceGrid.Cells.Image(utils.getEmbeddedBitmap("DebugViewer.CurrentLine.gif"));
                        }
                        else
                        {
                            ListGrid[selectedFrameId, COL_ICON] = new SourceGrid.Cells.Image(utils.getEmbeddedBitmap("DebugViewer.Caller.png"));
                        }

                    }
                    else
                    {
                        return;
                    }

                }

                // Horizontal scrolling is turned off because the name column is already sized to
                // the tab width.
                grd.HorizontalScroll.Enabled = false;
                grd.HorizontalScroll.Visible = false;
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// SourceGrid passes the clicked cell's CellContext as sender. Row n maps to stack index n
        /// - 1, so the top frame is index 0. The row's tagged PC is used to find the source file
        /// and line, and a tag of 0 falls back to the debugee's live PC.
        /// </summary>
        private void navClicked(System.Object sender, System.EventArgs e)
        {

            SourceGrid.CellContext cellContext = sender == null ? default(SourceGrid.CellContext) : (SourceGrid.CellContext)sender;
            int n = cellContext.Cell.Row.Index;
            selectedFrameId = n;



            // tell the view to change the local stack index
            localsViewer.StackIndex = n - 1;


            //get the current PC
            int currentPC = Convert.ToInt32(Convert.ToString(ListGrid[n, COL_Name].Tag));
            if (currentPC == 0)
            {
                currentPC = debugee.PC;
            }

            // update the image next to the list item
            for (int i = 1; i <= ListGrid.Rows.Count - 1; i++)
            {
                if (ListGrid[i, COL_ICON] is SourceGrid.Cells.Image)
                {
                    // Every icon cell is reset to a plain cell, and the controller is added again
                    // because the new cell does not carry the old one's; this keeps the row
                    // clickable.
                    ListGrid[i, COL_ICON] = new SourceGrid.Cells.Cell("");
                    ListGrid[i, COL_ICON].AddController(this.buttonClickEvent);
                }
            }

            // display in the assembler
            if (n == 1)
            {
                // Row 1 is the executing frame and is shown as the current line; any deeper row is
                // a caller and is shown as a calling line.
                ListGrid[n, COL_ICON] = new SourceGrid.Cells.Image(utils.getEmbeddedBitmap("DebugViewer.CurrentLine.gif"));
                ListGrid[n, COL_ICON].AddController(this.buttonClickEvent);
                sourceViewer.showCurrentLine(sourceInfo.SourceFileFromPC(currentPC), sourceInfo.SourceLineFromPC(currentPC));
            }
            else
            {
                ListGrid[n, COL_ICON] = new SourceGrid.Cells.Image(utils.getEmbeddedBitmap("DebugViewer.Caller.png"));
                ListGrid[n, COL_ICON].AddController(this.buttonClickEvent);
                sourceViewer.showCallingLine(sourceInfo.SourceFileFromPC(currentPC), sourceInfo.SourceLineFromPC(currentPC));

            }
            ListGrid.Refresh();
        }
    }


    /// <summary>
    /// Shows the raw debug XML in a web browser. Each refresh writes it to DebugDoc.xml under the
    /// project path, overwriting the previous copy, and navigates the browser to that file.
    /// </summary>
    public class LornedexDebugDocView : LornedexDebugView
    {

        private System.Windows.Forms.WebBrowser webBrowser;
        private String path;

        public LornedexDebugDocView(IDebugSourceInfoProvider sourceInfo, IDebugee debugee, String projectPath)
            : base("DebugXmlDoc       ", "Tree_Xml.bmp", sourceInfo, debugee)
        {
            path = projectPath;
        }

        public override void Resize(TabPage tab)
        {
        }

        public override void InitialiseTab(TabPage tab)
        {
            webBrowser = new System.Windows.Forms.WebBrowser();
            tab.Controls.Add(this.webBrowser);
            webBrowser.Visible = true;
            webBrowser.Dock = DockStyle.Fill;

            tab.Tag = this;

        }


        /// <summary>
        /// Ignores the parsed doc and fetches the XML again from the provider. The file name is
        /// appended to path directly, so projectPath needs a trailing separator; any write or
        /// navigation failure is swallowed.
        /// </summary>
        public override void ViewDebugDocument(XmlDocument doc, Boolean stepped)
        {
            try
            {
                String tempFile = path + "DebugDoc.xml";
                String debugXml = sourceInfo.getDebugXML();

                File.WriteAllText(tempFile, debugXml);

                webBrowser.Navigate(tempFile);
            }
            catch (Exception e)
            {
            }

        }
    }


    /// <summary>
    /// Memory view for EEPROM: the size shown comes from the debugee's EEPROMSize, and ReadData
    /// passes the base view's current, 0 and ramSize to the debugee's readEEPROM.
    /// </summary>
    public class EEPROMMemoryView : DynamicMemoryView
    {
        public EEPROMMemoryView(IDebugee debugee)
            : base(debugee)
        {
        }

        public override String GetSize
        {
            get
            {
                return debugee.EEPROMSize.ToString();
            }
        }

        public override String TabName
        {
            get
            {
                return "EEEPOM  ";
            }
        }

        public override String TabImage
        {
            get
            {
                return "FileRegisters.bmp";
            }
        }

        public override void ReadData()
        {
            debugee.readEEPROM(current, 0, ramSize);
        }

    }

}
