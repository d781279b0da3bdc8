/*
 * Wraps a drawing canvas in a WinForms user control: a picture box painted by a GraphicEngine, two
 * scrollbars that offset the view, a context menu that lists picked objects, and an optional
 * toolbar whose buttons are chosen by a bitmask. Setting Platform creates the UIStateImpl and
 * takes its engine, and most handlers do nothing until that has happened. Mouse, wheel, key,
 * scroll and toolbar input becomes calls on the UI state or the engine, and Dirty or a redraw then
 * repaints the picture box through picGraphic_Paint. A toolbar button's BUTTON_ index is both its
 * bitmap and its ButtonHandler branch, and the button is visible when bit 2 to that index is set
 * in the mask. Work left to the host, such as adding nets, building paths or previewing a PCB,
 * goes out through events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;

using ZalraTro.xplatform;
using com.solvaria.interfaces;
using ZalraTro.Interfaces;
using ZalraTro.Platform;

namespace ZalraTro.Control
{
    public partial class Graphic : System.Windows.Forms.UserControl, IDirty, IUIInfo
    {
        /// <summary>
        /// Button indexes serve as positions in the shared image list and as bit numbers in the
        /// toolbar mask, so BUTTON_PAN (7) uses image 7 and mask bit 0x80; loadToolbarImages must
        /// add its bitmaps in exactly this order.
        /// </summary>
        public const int BUTTON_ZOOM = 0;
        public const int BUTTON_ZOOMIN = 1;
        public const int BUTTON_ZOOMOUT = 2;
        public const int BUTTON_ZOOMWINDOW = 3;
        public const int BUTTON_ZOOMEXTENTS = 4;
        public const int BUTTON_ZOOMORIGIN = 5;
        public const int BUTTON_LOCKORIGIN = 6;
        public const int BUTTON_PAN = 7;
        public const int BUTTON_SCALEUP = 8;
        public const int BUTTON_SCALEDOWN = 9;
        public const int BUTTON_SELECT = 10;
        public const int BUTTON_PIPE = 11;
        public const int BUTTON_JUNCTION = 12;
        public const int BUTTON_NET = 13;
        public const int BUTTON_ROTATE_LEFT = 14;
        public const int BUTTON_ROTATE_RIGHT = 15;
        public const int BUTTON_ROTATE_FREE = 16;
        public const int BUTTON_MOVE = 17;
        public const int BUTTON_LINK = 18;
        public const int BUTTON_LINK_COLOR = 19;
        public const int BUTTON_LINK_WIDTH = 20;
        public const int BUTTON_SHOWNETS = 21;
        public const int BUTTON_SHOWFUNCTIONBLOCKS = 22;
        public const int BUTTON_JARVIS = 23;
        public const int BUTTON_JARVIS_ADD = 24;
        public const int BUTTON_JARVIS_ARDUINO = 25;
        public const int BUTTON_PCBPREVIEW = 26;
        /// <summary>
        /// Private, so callers can enable the clean button only through TOOLBAR_CLEAN, which is 2
        /// to the 27th and matches this index.
        /// </summary>
        private const int BUTTON_CLEAN = 27;

        /// <summary>
        /// Link colour and width images follow the 28 button images (indexes 0 to 27), so the first
        /// colour bitmap is at 28; these are read through the IMAGE_ constants and are never a
        /// button's ImageIndex.
        /// </summary>
        private const int BUTTON_OFFSET = 28;
        private const int IMAGE_BLACKLINK = BUTTON_OFFSET + 0;
        private const int IMAGE_BLUELINK = BUTTON_OFFSET + 1;
        private const int IMAGE_BROWNLINK = BUTTON_OFFSET + 2;
        private const int IMAGE_GREENLINK = BUTTON_OFFSET + 3;
        private const int IMAGE_GREYLINK = BUTTON_OFFSET + 4;
        private const int IMAGE_ORANGELINK = BUTTON_OFFSET + 5;
        private const int IMAGE_PURPLELINK = BUTTON_OFFSET + 6;
        private const int IMAGE_REDLINK = BUTTON_OFFSET + 7;
        private const int IMAGE_WHITELINK = BUTTON_OFFSET + 8;
        private const int IMAGE_YELLOWLINK = BUTTON_OFFSET + 9;
        private const int IMAGE_LINK_WIDTH_1 = BUTTON_OFFSET + 10;
        private const int IMAGE_LINK_WIDTH_2 = BUTTON_OFFSET + 11;
        private const int IMAGE_LINK_WIDTH_3 = BUTTON_OFFSET + 12;
        private const int IMAGE_LINK_WIDTH_4 = BUTTON_OFFSET + 13;
        private const int IMAGE_LINK_WIDTH_5 = BUTTON_OFFSET + 14;
        private const int IMAGE_LINK_WIDTH_6 = BUTTON_OFFSET + 15;
        private const int IMAGE_LINK_WIDTH_7 = BUTTON_OFFSET + 16;
        private const int IMAGE_LINK_WIDTH_8 = BUTTON_OFFSET + 17;
        /// <summary>
        /// 46 in all: 28 button images, 10 colours and 8 widths. ResetToolbarImages trims the list
        /// back to this length.
        /// </summary>
        private const int IMAGE_COUNT = IMAGE_LINK_WIDTH_8 + 1;

        /// <summary>
        /// Mask flags for Toolbar and createToolbar. Each flag equals 2 raised to the matching
        /// BUTTON_ index, which is what addButton tests with Math.Pow: TOOLBAR_SELECT 0x400 is bit
        /// 10, for BUTTON_SELECT. OR flags together to show several buttons.
        /// </summary>
        public const int TOOLBAR_ZOOM = 0x1;
        public const int TOOLBAR_ZOOMIN = 0x2;
        public const int TOOLBAR_ZOOMOUT = 0x4;
        public const int TOOLBAR_ZOOMWINDOW = 0x8;
        public const int TOOLBAR_ZOOMEXTENTS = 0x10;
        public const int TOOLBAR_ZOOMORIGIN = 0x20;
        public const int TOOLBAR_LOCKORIGIN = 0x40;
        public const int TOOLBAR_PAN = 0x80;
        public const int TOOLBAR_SCALEUP = 0x100;
        public const int TOOLBAR_SCALEDOWN = 0x200;
        public const int TOOLBAR_SELECT = 0x400;
        public const int TOOLBAR_PIPE = 0x800;
        public const int TOOLBAR_JUNCTION = 0x1000;
        public const int TOOLBAR_NET = 0x2000;
        public const int TOOLBAR_ROTATE_LEFT = 0x4000;
        public const int TOOLBAR_ROTATE_RIGHT = 0x8000;
        public const int TOOLBAR_ROTATE_FREE = 0x10000;
        /// <summary>
        /// The flags are not in bit order: TOOLBAR_MOVE (0x20000, bit 17) and
        /// TOOLBAR_JARVIS_FUNCTIONBLOCK (0x400000, bit 22) appear further down.
        /// </summary>
        public const int TOOLBAR_LINK = 0x40000;
        public const int TOOLBAR_LINK_COLOR = 0x80000;
        public const int TOOLBAR_LINK_WIDTH = 0x100000;
        public const int TOOLBAR_NETS = 0x200000;
        public const int TOOLBAR_JARVIS = 0x800000;
        public const int TOOLBAR_JARVIS_ADD = 0x1000000;
        public const int TOOLBAR_JARVIS_ARDUINO = 0x2000000;
        public const int TOOLBAR_JARVIS_FUNCTIONBLOCK = 0x400000;
        public const int TOOLBAR_MOVE = 0x20000;
        public const int TOOLBAR_PCB_PREVIEW = 0x4000000;
        public const int TOOLBAR_CLEAN = 0x8000000;

        /// <summary>
        /// Created by the Platform setter and null until then, so many handlers test it before use.
        /// </summary>
        private UIStateImpl uiState;

        /// <summary>
        /// Static, so setting Platform on any instance replaces the toolkit and graphics for every
        /// Graphic.
        /// </summary>
        public static IGraphics GX;
        public static IPlatformToolkit platform_;
        /// <summary>
        /// Taken from uiState.GraphicEngine in the Platform setter; it draws the canvas and answers
        /// picking, selection, net names and view offset calls.
        /// </summary>
        private GraphicEngine g;
        private static string path;

        private ToolStrip myToolbar;
        /// <summary>
        /// Static and built once by loadToolbarImages, so the toolbars of all instances share the
        /// same bitmaps.
        /// </summary>
        private static ImageList myToolbarImages;
        public bool myLockOrigin = false;

        /// <summary>
        /// Kept so setSelectMode can check it and createToolbar can tell whether select mode is
        /// offered at all.
        /// </summary>
        private ToolStripButton selectModeButton;
        private int myToolbarMask;
        private string background;

        /// <summary>
        /// ButtonHandler swaps the Image of these drop-down buttons to show the last chosen link
        /// colour or width.
        /// </summary>
        private ToolStripDropDownButton wires;
        private ToolStripDropDownButton nets;
        private ToolStripDropDownButton linkWidth;
        /// <summary>
        /// Independent toggles that selectNone never clears; showNets also backs ShowNetLines.
        /// </summary>
        private ToolStripButton showNets;
        private ToolStripButton showFunctionBlocks;
        private ToolStripButton showPCBPreview;
        private ToolStripButton butClean;

        /// <summary>
        /// Raised on each mouse down over the picture box, before focus moves and before the UI
        /// state sees the press.
        /// </summary>
        public delegate void ActivateEventHandler();
        public event ActivateEventHandler Activate;

        /// <summary>
        /// Raised from ProcessCmdKey for any command key it does not handle itself.
        /// </summary>
        public delegate void KeyPressedEventHandler(Keys KeyAscii);
        public event KeyPressedEventHandler KeyPressed;

        /// <summary>
        /// Raised by mnuShowSource_Click with the engine's picked-object name.
        /// </summary>
        public delegate void showSourceEventHandler(string sourceName);
        public event showSourceEventHandler showSource;

        /// <summary>
        /// Raised on drop with the Tag of the dragged TreeNode.
        /// </summary>
        public delegate void SelectViewEventHandler (Object view);
        public event SelectViewEventHandler SelectView;

        /// <summary>
        /// Both path events pass g.getSelectedLinks() as a string; this control builds no path
        /// itself.
        /// </summary>
        public delegate void CreateBezierEventHandler(string points);
        public event CreateBezierEventHandler CreateBezier;

        public delegate void CreatePolyLineEventHandler(string points);
        public event CreatePolyLineEventHandler CreatePolyLine;

        /// <summary>
        /// Raised by NetButtonHandler with the net name to add; with no subscriber the choice is
        /// dropped.
        /// </summary>
        public delegate void AddNetEventHandler(string netName);
        public event AddNetEventHandler AddNet;

        /// <summary>
        /// Net names cached each time the nets drop-down opens; NetButtonHandler checks
        /// auto-numbered candidates against its keys.
        /// </summary>
        private Dictionary<string,string> namedNets;

        /// <summary>
        /// Sub-menus built the first time the nets drop-down opens and reused afterwards.
        /// </summary>
        private ToolStripDropDownButton SmartNets;
        private ToolStripDropDownButton DigitalNets;
        private ToolStripDropDownButton AnalogNets;

        private bool _ctrlDown;
        private const int WM_KEYDOWN = 256;
        private const int WM_KEYUP = 257;
        private const int WM_SYSKEYDOWN = 260;

        /// <summary>
        /// Raised with the new checked state of the PCB preview button; drawing any preview is left
        /// to the subscriber.
        /// </summary>
        public delegate void PreviewPCBEventHandler(bool preview);
        public event PreviewPCBEventHandler PreviewPCB;

        /// <summary>
        /// Setting this is the required first step: it stores the toolkit in the static field,
        /// fetches the shared graphics, builds a UIStateImpl bound to picGraphic and takes its
        /// engine.
        /// </summary>
        public IPlatformToolkit Platform
        {
            get
            {
                return platform_;
            }
            set
            {
                platform_ = value;
                GX = platform_.GetGraphics();
                uiState = new UIStateImpl(value.App, this, picGraphic,platform_, true);
                g = uiState.GraphicEngine;
            }
        }

        private void Graphic_Load(object sender, EventArgs e)
        {
        }

        public string BackgroundGraphic{
            get{
                return background;
            }
            set{
                background = value;
            }
        }

        /// <summary>
        /// True only while the designer's ContextMenuStrip1 is attached. The setter also passes the
        /// flag to the engine, so Platform must be set first.
        /// </summary>
        public bool LayoutContextEnabled {
            get{
                return ContextMenuStrip == ContextMenuStrip1;
            }
            set {
                g.LayoutContextEnabled = value;
                if (value) {
                    ContextMenuStrip = ContextMenuStrip1;
                } else {
                    ContextMenuStrip = null;
                }
            }
        }

        public static string AppPath_{
            get{
                return path;
            }
            set{
                path = value;
            }
        }

        /// <summary>
        /// Disposes the UI state, then forces a full garbage collection right away.
        /// </summary>
        private void Graphic_Disposed(object sender, System.EventArgs e)
        {
            uiState.Dispose();
            GC.Collect();
        }

        /// <summary>
        /// False until the toolbar has been built; afterwards it follows the show-nets toggle.
        /// </summary>
        public bool ShowNetLines{
            get {
                if (showNets != null) {
                    return showNets.Checked;
                }
                return false;
            }
        }

        public UIState State{
            get{
                return uiState;
            }
        }

        /// <summary>
        /// Left empty, so the control paints no background of its own; what is shown comes from
        /// picGraphic_Paint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Builds the toolbar on the first call only. On later calls the mask is ignored and the
        /// same ToolStrip is returned.
        /// </summary>
        public ToolStrip Toolbar(int mask){
            if(myToolbar == null){
                createToolbar(mask);
            }
            return myToolbar;
        }

        /// <summary>
        /// Drops any images appended after the 46 built-in ones and keeps indexes 0 to 45, so
        /// existing buttons keep their bitmaps. The list is static, so this affects every instance.
        /// </summary>
        public void ResetToolbarImages(){
            if(myToolbarImages != null){
                while(myToolbarImages.Images.Count > IMAGE_COUNT){
                    myToolbarImages.Images.RemoveAt(IMAGE_COUNT);
                }
            }
        }

        /// <summary>
        /// Loads the embedded bitmaps once per process, with RGB (128, 0, 0) treated as
        /// transparent.
        /// </summary>
        private void loadToolbarImages(){
            if(myToolbarImages == null){
                myToolbarImages = new ImageList();
                Color c = Color.FromArgb(0x80, 0, 0);
                myToolbarImages.TransparentColor = c;
                // The position of each Add is the index used by the BUTTON_ and IMAGE_ constants,
                // so inserting or removing one shifts the bitmap of every later button and
                // drop-down item.
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ZOOM.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ZOOMIN.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ZOOMOUT.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ZOOMWINDOW.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ZOOMEXTENTS.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ZOOMORIGIN.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("LOCKORIGIN.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("PAN.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("SCALEUP.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("SCALEDOWN.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ARROW.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("pipe.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("JUNCTION.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("NETLABEL.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ROTATELEFT.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ROTATERIGHT.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ROTATEFREE.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("MOVE.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("link.bmp"),c);
                // Indexes 19, 20 and 21 (link colour, link width and show nets) all load the same
                // bitmap.
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ShowNets.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ShowNets.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("ShowNets.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("JARVIS_FUNCTIONBLOCK.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("JARVIS.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("JARVIS_ADD.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("JARVIS_ARDUINO.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("PCB_PREVIEW.BMP"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("CLEAN.BMP"),c);
                // Colour bitmaps start at 28 in the order of the IMAGE_ constants, and the eight
                // widths follow at 38 to 45.
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkBlack.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkBlue.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkBrown.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkGreen.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkGrey.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkOrange.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkPurple.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkRed.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWhite.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkYellow.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth1.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth2.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth3.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth4.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth5.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth6.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth7.bmp"),c);
                myToolbarImages.Images.Add(UIStateImpl.getEmbeddedBitmap("linkWidth8.bmp"),c);
            }
        }

        /// <summary>
        /// Each call builds a new ToolStrip and new buttons and replaces myToolbar and the button
        /// fields; Toolbar calls it only once. Items appear in the order added. Core buttons are
        /// created even when their bit is clear, only hidden, while function blocks, clean,
        /// J.A.R.V.I.S and PCB preview are created only when their bit is set.
        /// </summary>
        public void createToolbar(int mask){
            loadToolbarImages();

            myToolbar = new ToolStrip();
            myToolbar.ImageList = myToolbarImages;

            // Kept for setSelectMode and for the move-mode check at the end of this method.
            selectModeButton = addButton("Select", mask, BUTTON_SELECT, ToolBarButtonStyle.ToggleButton);
            addButton("Rotate Left", mask, BUTTON_ROTATE_LEFT, ToolBarButtonStyle.PushButton);
            addButton("Rotate Right", mask, BUTTON_ROTATE_RIGHT, ToolBarButtonStyle.PushButton);
            addButton("Rotate Free", mask, BUTTON_ROTATE_FREE, ToolBarButtonStyle.ToggleButton);
            addButton("Move", mask, BUTTON_MOVE, ToolBarButtonStyle.ToggleButton);
            addButton("Add Link", mask, BUTTON_LINK, ToolBarButtonStyle.ToggleButton);

            // The nets drop-down holds no fixed items; PopulateNets refills it each time it opens.
            nets = new ToolStripDropDownButton();
            nets.Visible = ((TOOLBAR_NET & mask) != 0);
            nets.Image = myToolbarImages.Images[BUTTON_NET];
            myToolbar.Items.Add(nets);

            nets.DropDownOpening += this.PopulateNets;

            addButton("Add Pipe", mask, BUTTON_PIPE, ToolBarButtonStyle.ToggleButton);
            addButton("Add Junction", mask, BUTTON_JUNCTION, ToolBarButtonStyle.ToggleButton);

            addButton("Zoom", mask, BUTTON_ZOOM, ToolBarButtonStyle.ToggleButton);
            addButton("ZoomIn", mask, BUTTON_ZOOMIN, ToolBarButtonStyle.PushButton);
            addButton("ZoomOut", mask, BUTTON_ZOOMOUT, ToolBarButtonStyle.PushButton);
            addButton("Region Zoom", mask, BUTTON_ZOOMWINDOW, ToolBarButtonStyle.ToggleButton);
            addButton("Zoom Extents", mask, BUTTON_ZOOMEXTENTS, ToolBarButtonStyle.PushButton);
            addButton("Restore Origin", mask, BUTTON_ZOOMORIGIN, ToolBarButtonStyle.PushButton);
            // A new button starts unchecked, so once Platform is set, building a toolbar sets the
            // engine's lock to false.
            ToolStripButton lockOriginButton = addButton("Lock Origin", mask, BUTTON_LOCKORIGIN, ToolBarButtonStyle.ToggleButton);
            if (g != null)
                g.LockOrigin = lockOriginButton.Checked;
            addButton("Pan", mask, BUTTON_PAN, ToolBarButtonStyle.ToggleButton);
            addButton("Scale up component", mask, BUTTON_SCALEUP, ToolBarButtonStyle.PushButton);
            addButton("Scale down component", mask, BUTTON_SCALEDOWN, ToolBarButtonStyle.PushButton);

            // Colour entries are plain menu items routed to ButtonHandler, which tells them from
            // buttons by type and uses their lower-cased text as the colour name.
            wires = new ToolStripDropDownButton();
            wires.Visible = ((TOOLBAR_LINK_COLOR & mask) != 0);
            wires.Image = myToolbarImages.Images[IMAGE_BLUELINK];
            myToolbar.Items.Add(wires);
            wires.DropDownItems.Add("Blue", myToolbarImages.Images[IMAGE_BLUELINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Red", myToolbarImages.Images[IMAGE_REDLINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Black", myToolbarImages.Images[IMAGE_BLACKLINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Yellow", myToolbarImages.Images[IMAGE_YELLOWLINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Green", myToolbarImages.Images[IMAGE_GREENLINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Grey", myToolbarImages.Images[IMAGE_GREYLINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("White", myToolbarImages.Images[IMAGE_WHITELINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Orange", myToolbarImages.Images[IMAGE_ORANGELINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Brown", myToolbarImages.Images[IMAGE_BROWNLINK]).Click += ButtonHandler;
            wires.DropDownItems.Add("Purple", myToolbarImages.Images[IMAGE_PURPLELINK]).Click += ButtonHandler;

            // Starts by showing the 3 pt bitmap. Item texts end in "pt", and that suffix is how
            // ButtonHandler recognises a width choice.
            linkWidth = new ToolStripDropDownButton();
            linkWidth.Visible = ((TOOLBAR_LINK_WIDTH & mask) != 0);
            linkWidth.Image = myToolbarImages.Images[IMAGE_LINK_WIDTH_3];
            myToolbar.Items.Add(linkWidth);
            linkWidth.DropDownItems.Add("1 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_1]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("2 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_2]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("3 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_3]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("4 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_4]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("5 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_5]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("6 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_6]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("7 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_7]).Click += ButtonHandler;
            linkWidth.DropDownItems.Add("8 pt", myToolbarImages.Images[IMAGE_LINK_WIDTH_8]).Click += ButtonHandler;

            // Added without a mask check here; addShowNets hides it when bit 21 is clear.
            addShowNets(mask);

            // These buttons are created only when their bit is set, so their fields stay null
            // otherwise.
            if ((mask & TOOLBAR_JARVIS_FUNCTIONBLOCK) != 0)
                addShowFunctionBlocks(mask);

            if ((mask & TOOLBAR_CLEAN) != 0)
                addCleanStaticAnalysis(mask);

            if ((mask & TOOLBAR_JARVIS) != 0)
                addButton("J.A.R.V.I.S", mask, BUTTON_JARVIS, ToolBarButtonStyle.ToggleButton);

            if ((mask & TOOLBAR_JARVIS_ADD) != 0)
                addButton("J.A.R.V.I.S Add", mask, BUTTON_JARVIS_ADD, ToolBarButtonStyle.PushButton);


            if ((mask & TOOLBAR_PCB_PREVIEW) != 0)
                addShowPCBPreview(mask);

            // When the mask hides select mode, move mode is switched on directly. This uses
            // uiState, so in that case Platform must be set first.
            if (!selectModeButton.Visible) {//No select mode, we're in move edit mode
                uiState.MoveMove = true;
            }
        }

        /// <summary>
        /// Tests the same mask bit as createToolbar, as the other add methods below do. The image
        /// is set directly and also through ImageIndex, and ImageIndex is what selectNone uses to
        /// leave this toggle alone.
        /// </summary>
        private void addShowFunctionBlocks(int mask)
        {
            showFunctionBlocks = new ToolStripButton();
            showFunctionBlocks.Visible = ((int)Math.Pow(2, (BUTTON_SHOWFUNCTIONBLOCKS)) & mask) != 0;
            showFunctionBlocks.CheckOnClick = true;
            showFunctionBlocks.Image = myToolbarImages.Images[BUTTON_SHOWFUNCTIONBLOCKS];
            showFunctionBlocks.ImageIndex = BUTTON_SHOWFUNCTIONBLOCKS;
            myToolbar.Items.Add(showFunctionBlocks);
            showFunctionBlocks.CheckStateChanged += new EventHandler(this.showFunctionBlocksChanged);
        }

        private void addCleanStaticAnalysis(int mask)
        {
            butClean = new ToolStripButton();
            butClean.Visible = ((int)Math.Pow(2, (BUTTON_CLEAN)) & mask) != 0;
            butClean.CheckOnClick = true;
            butClean.Image = myToolbarImages.Images[BUTTON_CLEAN];
            butClean.ImageIndex = BUTTON_CLEAN;
            myToolbar.Items.Add(butClean);
            butClean.CheckStateChanged += new EventHandler(butClean_CheckStateChanged);
        }


        /// <summary>
        /// Overlay drawing is off while the button is checked; a full refresh follows so the change
        /// shows at once.
        /// </summary>
        private void butClean_CheckStateChanged(object sender, EventArgs e)
        {
            uiState.DisableOverlay = butClean.Checked;
            uiState.RefreshAll();
        }

        private void addShowPCBPreview(int mask)
        {
            showPCBPreview = new ToolStripButton();
            showPCBPreview.Visible = ((int)Math.Pow(2, BUTTON_PCBPREVIEW) & mask) != 0;
            showPCBPreview.CheckOnClick = true;
            showPCBPreview.Image = myToolbarImages.Images[BUTTON_PCBPREVIEW];
            showPCBPreview.ImageIndex = BUTTON_PCBPREVIEW;
            myToolbar.Items.Add(showPCBPreview);
            showPCBPreview.CheckStateChanged += new EventHandler(this.previewPCBBlocksChanged);
        }

        private void addShowNets(int mask)
        {
            showNets = new ToolStripButton();
            showNets.Visible = ((int)Math.Pow(2, (BUTTON_SHOWNETS)) & mask) != 0;
            showNets.CheckOnClick = true;
            showNets.Image = myToolbarImages.Images[BUTTON_SHOWNETS];
            showNets.ImageIndex = BUTTON_SHOWNETS;
            myToolbar.Items.Add(showNets);

            showNets.CheckStateChanged += new EventHandler(this.ShowNetsChanged);
        }

        /// <summary>
        /// Switches net drawing in the engine, then marks the control dirty so it repaints.
        /// </summary>
        private void ShowNetsChanged(object sender, EventArgs e)
        {
            g.ShowNets(showNets.CheckState == CheckState.Checked);
            uiState.Dirty();
        }

        private void showFunctionBlocksChanged(object sender, EventArgs e)
        {
            g.ShowFunctionBlocks(showFunctionBlocks.CheckState == CheckState.Checked);
            uiState.Dirty();
        }

        /// <summary>
        /// Only forwards the state; nothing is drawn here.
        /// </summary>
        private void previewPCBBlocksChanged(object sender, EventArgs e)
        {
            if(PreviewPCB != null)
                PreviewPCB(showPCBPreview.CheckState == CheckState.Checked);
        }

        /// <summary>
        /// Clears the engine's runtime flags and redraws straight away.
        /// </summary>
        private void ClearRuntimeFlags(object sender, EventArgs e)
        {
            g.ClearRuntimeFlags();
            g.Redraw();
        }

        /// <summary>
        /// ImageIndex serves as both the bitmap and the ButtonHandler key. Toggle style becomes
        /// CheckOnClick, which ButtonHandler and selectNone use to treat the button as an exclusive
        /// mode. Visibility tests bit imageIndex of include: for BUTTON_PAN (7) that is 128, which
        /// is TOOLBAR_PAN.
        /// </summary>
        private ToolStripButton addButton(string tooltip, int include, int imageIndex, ToolBarButtonStyle style){
            ToolStripButton tb = new ToolStripButton();
            tb.ImageIndex = imageIndex;
            tb.ToolTipText = tooltip;
            tb.CheckOnClick = (style == ToolBarButtonStyle.ToggleButton);
            tb.Visible = ((int)Math.Pow(2, (double)imageIndex) & include)!=0;
            myToolbar.Items.Add(tb);
            tb.Click += new EventHandler(ButtonHandler);
            return tb;
        }

        /*Keep one of the toggle buttons checked at all times.*/
        public void setSelectMode(){
            if(selectModeButton == null){
                return;
            }
            // Checking first and then calling ButtonHandler directly runs the same path as a
            // click: other mode buttons are cleared and uiState.selectionMode becomes true. Before
            // the toolbar exists the method does nothing.
            selectModeButton.Checked = true;
            ButtonHandler(selectModeButton, null);
        }

        /// <summary>
        /// Clears the other modes except b, then sets the default colour before entering link mode,
        /// so the next link drawn uses col.
        /// </summary>
        public void SetLinkMode(ToolStripButton b, string col){
            selectNone(b);
            uiState.DefaultLinkColor = col;
            uiState.LinkMode = true;
        }

        /// <summary>
        /// Runs each time the nets drop-down opens. The three sub-menus are built once: DX holds D0
        /// to D13 (the loop bound is BUTTON_NET, 13), AX holds A0 to A5, and AutoInc holds the R*,
        /// C*, U* and L* patterns. The top list is then rebuilt from scratch.
        /// </summary>
        private void PopulateNets(object sender, EventArgs e)
        {
            if (DigitalNets == null)
            {
                DigitalNets = new ToolStripDropDownButton();
                DigitalNets.Text = "DX";
                for (int i = 0; i <= BUTTON_NET; i++)
                {
                    DigitalNets.DropDownItems.Add("D" + Convert.ToString(i), null, NetButtonHandler);
                }

                AnalogNets = new ToolStripDropDownButton();
                AnalogNets.Text = "AX";
                for (int i = 0; i <= 5; i++)
                {
                    AnalogNets.DropDownItems.Add("A" + Convert.ToString(i), null, NetButtonHandler);
                }

                SmartNets = new ToolStripDropDownButton();
                SmartNets.Text = "AutoInc";
                string[] optimizedChar = new string[] { "R*", "C*", "U*", "L*" };
                foreach (string character in optimizedChar)
                {
                    SmartNets.DropDownItems.Add(character, null, NetButtonHandler);
                }
            }

            // Detaches the click handler from items about to be discarded. For the reused
            // sub-menus, which never had it, removing the handler has no effect.
            foreach (ToolStripItem item in nets.DropDownItems)
            {
                item.Click -= NetButtonHandler;
            }
            nets.DropDownItems.Clear();

            nets.DropDownItems.Add("New", null, NetButtonHandler);
            nets.DropDownItems.Add(SmartNets);
            nets.DropDownItems.Add(DigitalNets);
            nets.DropDownItems.Add(AnalogNets);
            nets.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
            

            // The dictionary is cached for NetButtonHandler's collision check; the menu lists its
            // values, fetched again.
            namedNets = g.GetNetNames();
            foreach (string name in g.GetNetNames().Values)
            {
                nets.DropDownItems.Add(name, null, NetButtonHandler);
            }
        }

        /// <summary>
        /// Names ending in '*' are patterns: the star is replaced by 1, 2, 3 and so on until a name
        /// not among namedNets' keys appears, and that name is raised. With R1 and R2 taken, R*
        /// yields R3. The loop has no upper bound and ends only on a free name. Any other text,
        /// such as New, D5 or an existing net, is raised unchanged.
        /// </summary>
        void NetButtonHandler(object sender, EventArgs e)
        {
            string text = ((ToolStripMenuItem)sender).Text;
            if (text.EndsWith("*"))
            {
                for (int j = 1; true; j++)
                {
                    string name = text.Replace("*", Convert.ToString(j));
                    if (!namedNets.ContainsKey(name))
                    {
                        if (AddNet != null)
                            AddNet(name);
                        return;
                    } 
                }
            }
            else
            {
                if (AddNet != null)
                    AddNet(text);
                return;
            }
        }

        /// <summary>
        /// Control.Refresh invalidates and repaints synchronously, so picGraphic_Paint runs before
        /// this returns.
        /// </summary>
        public void RefreshGraphic(){
            this.Refresh();
        }

        /// <summary>
        /// Entry point for every toolbar button and drop-down item; it does nothing until Platform
        /// has set uiState and g.
        /// </summary>
        private void ButtonHandler(object sender, EventArgs e){
            if(uiState == null || g == null){ return; }            
            ToolStripButton source = null;

            // For drop-down items, a width text such as "3 pt" loses its last two characters to
            // give "3 ", which parses to 3 because trailing spaces are allowed; any other item is
            // a colour name such as "blue". Either way, selected links are edited, the default for
            // new links is set and the drop-down shows the chosen bitmap.
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem item = (ToolStripMenuItem)sender;
                string s = item.Text.ToLower();
                if (s.EndsWith("pt"))
                {
                    int width = Convert.ToInt32(s.Substring(0, s.Length - 2));
                    uiState.editSelectedLinksWidth(width);
                    uiState.DefaultLinkWidth = width;
                    linkWidth.Image = item.Image;
                    uiState.SelectWidth = width;
                }
                else
                {
                    uiState.editSelectedLinksColor(s);
                    uiState.DefaultLinkColor = s;
                    wires.Image = item.Image;
                    uiState.Color = s;
                }
                return;
            }

            source = (ToolStripButton)sender;
            // An exclusive mode first clears every other mode button and the selection; push
            // buttons leave the current mode alone. For a toggle button, Checked already holds the
            // state after the click, so the cases below read it as on or off.
            if (source.CheckOnClick)
            {
                selectNone(source);
            }

            // Dispatch is by ImageIndex, the BUTTON_ constant given to addButton. The show-nets,
            // function-block, clean and PCB buttons never arrive here; they have their own
            // CheckStateChanged handlers.
            switch (source.ImageIndex)
            {
                case BUTTON_ZOOM:
                    uiState.ZoomMode = source.Checked;
                    break;
                case BUTTON_ZOOMIN:
                    uiState.ZoomIn();
                    break;
                case BUTTON_ZOOMOUT:
                    uiState.ZoomOut();
                    break;
                case BUTTON_ZOOMORIGIN:
                    uiState.ZoomOrigin();
                    break;
                case BUTTON_ZOOMWINDOW:
                    uiState.ZoomWindow = source.Checked;
                    break;
                case BUTTON_ZOOMEXTENTS:
                    uiState.ZoomFit();
                    break;
                case BUTTON_LOCKORIGIN:
                    g.LockOrigin = source.Checked;
                    break;
                case BUTTON_PAN:
                    uiState.PanMode = source.Checked;
                    break;
                case BUTTON_SCALEUP:
                    uiState.growSelectedComponents();
                    break;
                case BUTTON_SCALEDOWN:
                    uiState.shrinkSelectedComponents();
                    break;
                case BUTTON_SELECT:
                    uiState.selectionMode = source.Checked;

                    break;
                // Link and pipe turn link mode on whatever the button's checked state, and the
                // engine copies its double buffer into the background before the mode starts.
                case BUTTON_LINK:
                case BUTTON_PIPE:
                    uiState.LinkMode = true;
                    g.copyDoubleBufferToBackground();
                    break;
                case BUTTON_JUNCTION:
                    uiState.JunctionMode = source.Checked;
                    g.copyDoubleBufferToBackground();
                    break;
                case BUTTON_NET:
                    uiState.NetLabelMode = source.Checked;
                    break;
                case BUTTON_ROTATE_LEFT:
                    uiState.rotateLeft();
                    break;
                case BUTTON_ROTATE_RIGHT:
                    uiState.rotateRight();
                    break;
                case BUTTON_ROTATE_FREE:
                    uiState.RotateFreeMode = source.Checked;
                    break;
                case BUTTON_MOVE:
                    uiState.MoveMove = source.Checked;
                    break;
                // Starts the J.A.R.V.I.S mode with the current default link colour.
                case BUTTON_JARVIS:
                    uiState.createJarvisMode(uiState.DefaultLinkColor,true);
                    g.copyDoubleBufferToBackground();
                    break;
                case BUTTON_JARVIS_ADD:
                    uiState.RaiseJarvisAddNew();
                    break;
                default:break;
            }
        }

        /// <summary>
        /// Clears the current selection, then unchecks every ToolStripButton except ignore and the
        /// independent toggles (lock origin, show nets, clean, PCB preview, function blocks).
        /// Drop-down buttons are not ToolStripButtons, so the type check skips them.
        /// </summary>
        private void selectNone(ToolStripButton ignore){
            if (uiState == null)
                return;
            uiState.SelectNone();
            foreach(object o in myToolbar.Items){
                if(!(o is ToolStripButton)){
                    continue;
                }
                ToolStripButton b = (ToolStripButton)o;
                if(b == ignore){
                    continue;
                }
                if(b.ImageIndex == -1 && b.CheckOnClick){
                    continue;/*Link widths and colors, uncheckable because they are dropdown boxes.*/
                }
                if(b.ImageIndex == BUTTON_LOCKORIGIN ||
                   b.ImageIndex == BUTTON_SHOWNETS ||
                   b.ImageIndex == BUTTON_CLEAN ||
                   b.ImageIndex == BUTTON_PCBPREVIEW ||
                   b.ImageIndex == BUTTON_SHOWFUNCTIONBLOCKS){/*toggle buttons*/
                    continue;
                }
                b.Checked = false;
            }
        }

        /// <summary>
        /// Opens the designer context menu at the last mouse position the UI state recorded, in
        /// this control's coordinates.
        /// </summary>
        public void ShowContextMenu()
        {
            ContextMenuStrip1.Show(this, uiState.lastX, uiState.lastY);
        }

        private void Graphic_Click(System.Object sender, System.EventArgs e)
        {
	   }

        /// <summary>
        /// Current scrollbar positions; the designer gives both bars a range of 0 to 1000.
        /// </summary>
        public int HScroll { get { return HScrollBar1.Value; } }

        public int VScroll { get { return VScrollBar1.Value; } }

        private void mnuShowSource_Click()
        {
            if(showSource != null)
                showSource(g.getPickedObjectName());
        }

        /// <summary>
        /// Sends the topmost object a synthetic left-button mouse-up, as if it had been clicked.
        /// </summary>
        private void mnuShowSubroutine_Click()
        {
            if (g != null)
            {
                g.raiseEventForTopmostObject((int)ModuleThread.ButtonValue.BUTTON_1, 1, (int)ModuleThread.EventId.ON_MOUSE_EVENT, (int)ModuleThread.MouseEvent.MOUSE_UP);
            }
        }

        private void UserControl_Initialize(){
           
        }

        public void drawHighlighter(long x, long y){
           
        }

        /// <summary>
        /// Sums Left of par and of each ancestor up to the top: a control at 10 inside one at 5
        /// with no further parent gives 15. The Y version does the same with Top.
        /// </summary>
        private int accumulateParentOffetX(System.Windows.Forms.Control par){
            if(par == null){
                return 0;
            }

            return par.Left + accumulateParentOffetX(par.Parent);

        }

        private int accumulateParentOffetY(System.Windows.Forms.Control par){
            if(par == null){
                return 0;
            }

            return par.Top + accumulateParentOffetY(par.Parent);
        }

        /// <summary>
        /// ModifierKeys is read at call time, so these report the keys held now, not when an
        /// earlier event fired.
        /// </summary>
        public bool ShiftKey{
            get{
                return (ModifierKeys & Keys.Shift) == Keys.Shift;
            }
        }

        public bool AltKey{
            get{
                return (ModifierKeys & Keys.Alt) == Keys.Alt;
            }
        }

        public bool CtrlKey{
            get{
                return (ModifierKeys & Keys.Control) == Keys.Control;
            }
        }

        //Fix for escape key not being captured with KeyPress.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Before Platform there is no engine, so every key falls through as unhandled.
            if (g == null)
                return false;

            IntPtr lParam = msg.WParam;
            int KeyMsg = lParam.ToInt32();
            switch ((int)keyData ){
                // Escape cancels the current action: the selection is cleared, select mode is
                // restored through setSelectMode, runtime flags are cleared and a redraw is
                // requested.
                case (int)Keys.Escape:
                    uiState.SelectNone();
                    setSelectMode();
                    g.ClearRuntimeFlags();
                    g.InvokeDraw(false);
                    return true;
                // In runtime mode Space goes on to normal processing. Otherwise it rotates left if
                // anything is selected, or else starts temporary panning: the state is pushed
                // once, and myKeyDown stops key repeat from pushing again until Graphic_KeyUp pops
                // it. Space is then reported as handled.
                case (int)Keys.Space:
                    if(g.RuntimeMode) {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    if(g.getSelectedComponents().Count > 0){//rotate component instead of panning.
                        uiState.rotateLeft();
                    } else {
                        if(!uiState.myKeyDown){
                            uiState.pushState();
                            uiState.PanMode = true;
                            uiState.myKeyDown = true;
                        }
                    }
                    break;
                // Each arrow key moves its scrollbar by SmallChange (14), clamped to 0 and
                // Maximum, then offsets the view by the negated bar values. With the bar at 10,
                // Left gives max(10 - 14, 0) = 0.
                case (int)Keys.Left:

                    HScrollBar1.Value = System.Math.Max((HScrollBar1.Value - HScrollBar1.SmallChange), 0);

                    g.OffsetAbs(-HScrollBar1.Value, -VScrollBar1.Value);
                    uiState.Dirty();

                    return true;
                case (int)Keys.Up:

                    VScrollBar1.Value = System.Math.Max((VScrollBar1.Value - VScrollBar1.SmallChange), 0);

                    g.OffsetAbs(-HScrollBar1.Value, -VScrollBar1.Value);
                    uiState.Dirty();
                    return true;
                case (int)Keys.Right:
                    HScrollBar1.Value = System.Math.Min(HScrollBar1.Value + HScrollBar1.SmallChange, HScrollBar1.Maximum);
                    g.OffsetAbs(-HScrollBar1.Value, -VScrollBar1.Value);
                    uiState.Dirty();
                    return true;
                case (int)Keys.Down:
                    VScrollBar1.Value = System.Math.Min(VScrollBar1.Value + VScrollBar1.SmallChange, VScrollBar1.Maximum);
                    g.OffsetAbs(-HScrollBar1.Value, -VScrollBar1.Value);
                    uiState.Dirty();
                    return true;

                // Any other key is reported through KeyPressed and then handed to the base class's
                // processing.
                default:
                    if (KeyPressed != null)
                        KeyPressed(keyData);
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            return true;
           
        }

        /// <summary>
        /// The move is ignored until Platform has created the UI state.
        /// </summary>
        private void picGraphic_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
		    int x = e.X;
            int y = e.Y;
            int button = (int)e.Button;
            e = null;
            if(uiState != null){
                uiState.MouseMove(x, y, button);
            }
        }

	    private void Graphic_MouseDoubleClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
	    {
	    }

	    private void ContextMenuStrip1_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
	    {
	    }

        /// <summary>
        /// Maps 1 to 7 to the context menu's pick slots; any other index gives null, so callers
        /// must stay within 1 to 7.
        /// </summary>
        private ToolStripMenuItem getSelection(int index){
            switch(index){
                case 1: return Select1;
                case 2: return Select2;
                case 3: return Select3;
                case 4: return Select4;
                case 5: return Select5;
                case 6: return Select6;
                case 7: return Select7;
                default: return null;
            }
        }


        /// <summary>
        /// The four z-order items call the matching engine method, then mark the control dirty;
        /// before Platform they do nothing.
        /// </summary>
        private void BringToFrontToolStripMenuItem_Click_1(System.Object sender, System.EventArgs e)
        {
            if(g != null && uiState != null){
                g.BringToFront();
                uiState.Dirty();
            }
        }

        private void SendToBackToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            if(g != null && uiState != null){
                g.SendToBack();
                uiState.Dirty();
            }
        }

        private void BringForwardToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            if(g != null && uiState != null){
                g.BringForward();
                uiState.Dirty();
            }
        }

        private void SendBackwardToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            if(g != null && uiState != null){
                g.SendBackward();
                uiState.Dirty();
            }
        }

        public void ReleaseResources()
        {
        }


        /// <summary>
        /// Keeps the engine's lock in step with the menu item, whose check the opening handler sets
        /// from g.Locked.
        /// </summary>
        private void LockControlToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            if(g != null){
                g.Locked = LockControlToolStripMenuItem.Checked;
            }
        }

        /// <summary>
        /// Hands the engine's selected links to CreateBezier; nothing happens without a subscriber
        /// or before Platform.
        /// </summary>
        private void CreateBezierToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (CreateBezier != null && g != null)
            {
                CreateBezier(g.getSelectedLinks());
            }
        }

        private void CreatePolylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CreatePolyLine != null && g != null)
            {
                CreatePolyLine(g.getSelectedLinks());
            }
        }

        /// <summary>
        /// Each Select item selects the object that the context menu's opening handler stored in
        /// its Tag.
        /// </summary>
        private void Select1_Click(System.Object sender, System.EventArgs e)
        {
            if(uiState != null){
                uiState.selectComponentFromMenu(Select1.Tag);
            }
        }

        private void Select2_Click(System.Object sender, System.EventArgs e)
        {
            if(uiState != null){
                uiState.selectComponentFromMenu(Select2.Tag);
            }
        }

        private void Select3_Click(System.Object sender, System.EventArgs e)
        {
            if(uiState != null){
                uiState.selectComponentFromMenu(Select3.Tag);
            }
        }

        private void Select4_Click(System.Object sender, System.EventArgs e)
        {
            if(uiState != null){
                uiState.selectComponentFromMenu(Select4.Tag);
            }
        }

        private void Select5_Click(System.Object sender, System.EventArgs e)
        {
            if (uiState != null)
            {
                uiState.selectComponentFromMenu(Select5.Tag);
            }
        }

        private void Select6_Click(System.Object sender, System.EventArgs e)
        {
            if (uiState != null)
            {
                uiState.selectComponentFromMenu(Select6.Tag);
            }
        }

        private void Select7_Click(System.Object sender, System.EventArgs e)
        {
            if (uiState != null)
            {
                uiState.selectComponentFromMenu(Select7.Tag);
            }
        }

        /// <summary>
        /// Both bars rebuild the full offset from both bar values. LockScrollbars is set only
        /// around OffsetAbs and cleared right after, which the keyboard and wheel paths do not do.
        /// </summary>
        private void HScrollBar1_Scroll(System.Object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if(g != null && uiState != null){
                g.LockScrollbars = true;
                g.OffsetAbs(- HScrollBar1.Value, -VScrollBar1.Value);
                g.LockScrollbars = false;
                uiState.Dirty();
            }
        }

        private void VScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            if(g != null && uiState != null){
                g.LockScrollbars = true;
                g.OffsetAbs(- HScrollBar1.Value, -VScrollBar1.Value);
                g.LockScrollbars = false;
                uiState.Dirty();
            }
        }

        /// <summary>
        /// Shows or hides both bars together; there is no getter.
        /// </summary>
        public bool ShowScrollBars{
            set{
                this.VScrollBar1.Visible = value;
                this.HScrollBar1.Visible = value;
            }
        }

        /// <summary>
        /// Hooked to the control's own MouseWheel in the constructor. With Alt held, the wheel
        /// scrolls vertically by 14 * (1 + |Delta| / 28) in integer division: one notch of 120
        /// gives 14 * 5 = 70, downward for negative Delta, clamped to 0 and Maximum. Without Alt it
        /// zooms dynamically by half the delta, 60 for one notch.
        /// </summary>
        private void picGraphic_MouseWheel(object sender, MouseEventArgs e)
        {
            if(uiState == null || g == null)
                return;
            if((ModifierKeys & Keys.Alt) != 0) {
                int rollAmnt = (14 * (1+Math.Abs(e.Delta)/0x1C));
                if(e.Delta < 0) {
                    VScrollBar1.Value = System.Math.Min(VScrollBar1.Maximum, VScrollBar1.Value + rollAmnt);
                    g.OffsetAbs(-HScrollBar1.Value, -VScrollBar1.Value);
                } else {
                    VScrollBar1.Value = System.Math.Max(0, VScrollBar1.Value - rollAmnt);
                    g.OffsetAbs(-HScrollBar1.Value, -VScrollBar1.Value);
                }
            } else {
                g.beginDynamicZoom();
                g.zoomDynamic(e.Delta / 2);
            }
            uiState.Dirty();
        }

        /// <summary>
        /// Marks the engine dirty and invalidates the picture box so the next paint redraws it;
        /// always returns false.
        /// </summary>
        bool IDirty.Dirty()
        {
            if (g != null)
            {
                g.Dirty = true;
            }
            picGraphic.Invalidate();
            return false;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool CheckDirty()
        {
            return false;
        }

        private void Timer1_Tick(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Sets the process-wide image provider; being static, it can run before any instance
        /// exists.
        /// </summary>
        public static void SetImageProvider(IPlatformToolkit p)
        {
            ImageProvider.Provider = p;
        }

        /// <summary>
        /// Wrapper around the paint Graphics, created on the first paint and reused afterwards.
        /// </summary>
        GraphicsWinImpl gx;

        /// <summary>
        /// A PaintEventArgs Graphics is valid only during its own event, so the wrapper is
        /// re-pointed on every paint, and then the engine draws the whole canvas. Before Platform
        /// nothing is drawn.
        /// </summary>
        private void picGraphic_Paint(object sender, PaintEventArgs e)
        {
            if (gx == null) {
                gx = new GraphicsWinImpl(e.Graphics, picGraphic);
            } else {
                gx.setGraphic(e.Graphics);
            }
            if (g != null)
            {
                g.draw(gx, false);
            }
        }

        
        /// <summary>
        /// Activate is raised before focus moves and before the UI state sees the press. left and
        /// right are decoded from the flags, so a press of both buttons reports both.
        /// </summary>
        private void picGraphic_MouseDown(object sender, MouseEventArgs e)
        {
            int x = e.X;
            int y = e.Y;
            int button = (int)e.Button;
            if (Activate != null)
            {
                Activate();
            }
            bool left = (e.Button & MouseButtons.Left) == MouseButtons.Left;
            bool right = (e.Button & MouseButtons.Right) == MouseButtons.Right;

            // The picture box cannot take focus. Focusing the control lets key and wheel events
            // reach it. Select makes it the active control of its containers, so the control that
            // had focus (the properties panel) gets Leave; Mono does that only on Select, and its
            // Select hands focus on to a child, so Focus follows.
            this.Select();
            this.Focus();
            if (uiState != null)
            {
               uiState.MouseDown(x, y, button, left, right);
            }
        }

        /// <summary>
        /// Forwards the release to the UI state with the raw button value.
        /// </summary>
        private void picGraphic_MouseUp(object sender, MouseEventArgs e)
        {
            int x = e.X;
            int y = e.Y;
            int button = (int)e.Button;
            if (uiState != null)
            {
                uiState.MouseUp(x, y, button);
            }
        }

        private void picGraphic_Click(object sender, EventArgs e)
        {
            if (uiState != null)
            {
                uiState.Click();
            }
        }

        private void picGraphic_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (uiState != null)
            {
                uiState.MouseDoubleClick(e.X, e.Y);
            }
        }

        /// <summary>
        /// Lets the UI state adapt to the new picture box size; ignored before Platform.
        /// </summary>
        private void picGraphic_Resize(object sender, EventArgs e)
        {
            if (uiState != null)
            {
                uiState.Resize();
            }
        }

        /// <summary>
        /// Only a TreeNode, matched by type name with conversion allowed, can be dropped; anything
        /// else shows the no-drop effect.
        /// </summary>
        private void picGraphic_DragEnter(object sender, DragEventArgs e)
        {
            
            if (e.Data.GetDataPresent(typeof(TreeNode).ToString(),true))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }

        }

        /// <summary>
        /// Drops without a TreeNode are ignored; otherwise the node's Tag is raised through
        /// SelectView.
        /// </summary>
        private void picGraphic_DragDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(TreeNode).ToString(), true))
            {
                return;
            }
            TreeNode t = (TreeNode)e.Data.GetData(typeof(TreeNode).ToString());
            if (SelectView != null)
            {
                SelectView(t.Tag);
            }
        }

        /// <summary>
        /// Fills and checks the context menu just before it shows. The menu is cancelled while a
        /// move-mode drag is in progress.
        /// </summary>
        private void ContextMenuStrip1_Opening_1(object sender, CancelEventArgs e)
        {///Cancel if it is in move mode.
            if (uiState.IsMoving && uiState.MoveMove)
            {
                e.Cancel = true;
                return;
            }



            // With a null pick list the handler stops here, leaving the items and the lock entry
            // as last set and skipping the state check below.
            List<IDXRenderable> pickList = g.PickList;
            if (pickList == null)
                return;
            // Nothing picked: all seven slots are hidden.
            if (pickList.Count == 0)
            {
                for (int i = 1; i <= 7; i++)
                {
                    getSelection(i).Visible = false;
                }
                ToolStripSeparator2.Visible = true;
            }
            else
            {
                // Walks the pick list from its end, filling slots 1 to 7 in that order and
                // stopping after seven. With three picks, Select1 to Select3 show and Select4 to
                // Select7 are hidden.
                int size = 1;
                ToolStripSeparator2.Visible = true;
                for (int i = pickList.Count - 1; i >= 0; i--)
                {
                    IDXRenderable o = pickList[i];
                    ToolStripMenuItem item = getSelection(size);
                    item.Tag = o;
                    item.Visible = true;
                    if (o is dxoFrameInstance)
                    {
                        string name = ((dxoFrameInstance)o).component.name;
                        // Shows the text after the last dot, so a.b.Part becomes Part; with no
                        // dot, LastIndexOf is -1 and the whole name is kept.
                        item.Text = name.Substring(name.LastIndexOf(".")+1);
                    }
                    else if (o is dxLink)
                    {
                        item.Text = "Link";
                    }
                    else
                    {
                        item.Text = "Element";
                    }
                    size++;
                    if (size == 8)
                        break;
                }
                for (int i = size; i <= 7; i++)
                {
                    getSelection(i).Visible = false;
                }
            }

            // The lock entry appears only for lockable objects and shows the current lock state.
            if (g.isLockable)
            {
                LockControlToolStripMenuItem.Visible = true;
                LockControlToolStripMenuItem.Checked = g.Locked;
            }
            else
            {
                LockControlToolStripMenuItem.Visible = false;
            }

            // While a link, net label or junction is being created the menu is cancelled, after
            // the items above have already been filled.
            int state = uiState.State;
            if (state == UIState.STATE_CREATE_LINK || state == UIState.STATE_CREATE_NETLABEL || state == UIState.STATE_CREATE_JUNCTION)
            {
                e.Cancel = true;
                return;
            }



            
        }

        private void VScrollBar1_Scroll_1(object sender, ScrollEventArgs e)
        {
            
        }

        /// <summary>
        /// The character goes to the topmost object first; if that object does not handle it and
        /// the key is 'q', the context menu opens at the last mouse position.
        /// </summary>
        private void Graphic_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (g != null)
            {
                if (!g.raiseEventForTopmostObject(e.KeyChar, e.KeyChar, (int)ModuleThread.EventId.ON_KEY_PRESS, 0) && e.KeyChar == 'q')
                {
                    ShowContextMenu();
                }
            }
        }

        /// <summary>
        /// Ends the temporary pan started by Space in ProcessCmdKey by restoring the pushed state,
        /// then passes the key-up to the topmost object.
        /// </summary>
        private void Graphic_KeyUp(object sender, KeyEventArgs e)
        {
            if (uiState.myKeyDown)
            {
                if(e.KeyCode == Keys.Space){
                    uiState.popState();
                    uiState.myKeyDown = false;
                }
            }
            if (g != null)
            {
                g.raiseEventForTopmostObject((int)e.KeyCode, e.KeyValue, (int)ModuleThread.EventId.ON_KEY_UP, 0);
            }

        }

        /// <summary>
        /// Passes the key code and value to the topmost object.
        /// </summary>
        private void Graphic_KeyDown(object sender, KeyEventArgs e)
        {
            if (g != null)
            {
                g.raiseEventForTopmostObject((int)e.KeyCode, e.KeyValue, (int)ModuleThread.EventId.ON_KEY_DOWN, 0);
            }

        }

        public void RuntimeNotifications()
        {
        }

        public void Render()
        {
        }

        /// <summary>
        /// With exactly one selected component the key goes straight to it; any exception it throws
        /// is swallowed, so key handling continues.
        /// </summary>
        private void Graphic_PreviewKeyDown_1(object sender, PreviewKeyDownEventArgs e)
        {
            List<IDXComponentCallback> selected = g.getSelectedComponents();
            if(selected.Count == 1) {
                try{
                    selected[0].KeyDown(Convert.ToInt32(e.KeyCode),Convert.ToInt32(e.KeyValue));
                } catch (Exception) {
                    
                }
            }
        }
    }
}
