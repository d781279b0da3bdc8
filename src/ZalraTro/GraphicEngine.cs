/*
 * Renders a schematic canvas (a root frame of component instances, plus links, junctions and pins)
 * either into pixel bitmaps that are blitted to the screen or straight into a vector graphics
 * object with overlay layers, and maps screen coordinates to world coordinates through an offset
 * and a zoom. Requests to draw only set flags and mark uiState dirty. The host later calls draw,
 * which applies queued delta updates, presents the ready double buffer, sets up a pending move, or
 * repaints everything. A move runs MoveBegin, then repeated move calls, then MoveEnd. In the pixel
 * renderer the not-moving scene is baked into a background surface, and each grid step restores
 * that surface and paints only the moving selection and its links. Picking, selection, zoom,
 * scrolling, interactive links and XML import and export all share the offsets, the zoom and the
 * world transforms rebuilt before drawing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ZalraTro
{
    public class GraphicEngine : com.solvaria.interfaces.IGraphicUpdate
    {

        private int _renderMode = 1;

		/// <summary>
		/// When true the engine composes frames in its own bitmaps (screen, double buffer,
		/// background) and blits them. When false it draws into the graphics it is given and uses
		/// overlay marks instead of surfaces.
		/// </summary>
		public bool IsPixelRenderer = true;

		/// <summary>
		/// Only MODE_BACKGROUND_GRID is acted on, in the BorderStyle setter.
		/// </summary>
		private const int MODE_NORMAL = 0;
		private const int MODE_BACKGROUND_GRID = 1;
		/// <summary>
		/// Set when a draw is requested and cleared on each return path of draw; read through
		/// DrawProcessing.
		/// </summary>
		private bool processingDraw = false;
		private bool waitingForDraw = false;
		/// <summary>
		/// Copied into DrawContext.DrawMoving on every full repaint.
		/// </summary>
		private bool ptyDrawMovingOverride = false;
		private com.solvaria.interfaces.IColor ptySelectionBoxColor;
		private com.solvaria.interfaces.IColor ptyFrameStrokeColor;
		private com.solvaria.interfaces.IColor ptySelectedBoxColor;
		private GraphicObjects ptyGraphicObjects;
		private BELNONORDirectXRES ptyDirectXResources;
		private com.solvaria.interfaces.IColor ptyBackgroundColor;
		private com.solvaria.interfaces.IBrush ptyBackgroundColorBrush;
		private com.solvaria.interfaces.IColor ptyGridColor;
		private com.solvaria.interfaces.IColor ptyBackgroundSheetColor;
		public com.solvaria.interfaces.IColor globalSelectedBoxCOlor;
		public com.solvaria.interfaces.IColor globalFrameStrokeColor;

		public dxFrameStore globalFrameStore = new dxFrameStore();
		public object lastX;
		public object lastY;
		public bool mouseDown;
		public int ButtonType;
		public bool firstclick;
		public bool globalMouseOverHighlightEnabled;



		private dxLines myLines = new dxLines();
		public dxFrameStore ptyDefsStore;

		/// <summary>
		/// Values for myState; beginWindow sets STATE_CREATING_WINDOW, and endWindow and
		/// selectWindow return it to STATE_NONE.
		/// </summary>
		private const short STATE_NONE = 0;
		private const short STATE_CREATING_WINDOW = 1;
		private dxWindow myWindow;
		/// <summary>
		/// View captured by beginScroll and beginDynamicZoom. scroll and zoomRatio always compute
		/// from these saved values, so repeated calls during one gesture don't compound.
		/// </summary>
		private double mySaveXOffset;
		private double mySaveYOffset;
		private double myZoomSave;
		private int myState;
		private dxLinks myLinks;
		/// <summary>
		/// Built by makeMoveBuildList: links that follow the moving selection and links that stay
		/// put. The second list is painted into the background before the move.
		/// </summary>
		private belnonorMovingLinks myMovingLinks;
		private List<dxLink> myNotMovingLinks;
		private dxJunctions myJunctions;
		private List<ZalraTro.Interfaces.IDXRenderable> myMovingList;
		private List<ZalraTro.Interfaces.IDXRenderable> myNotMovingList;
		/// <summary>
		/// Pending delta operations (object arrays, format described at RenderDelta), guarded by
		/// drawListUpdatesLock; stays null until the first UpdateGraphicList call.
		/// </summary>
		private List<object[]> drawListUpdates;

		/// <summary>
		/// The surfaces below are allocated by initialise only for the pixel renderer; the double
		/// buffer rectangle is also the clip rectangle for every DrawContext.
		/// </summary>
		private com.solvaria.interfaces.IBitmap myDDScreenSurf;
		private com.solvaria.interfaces.IBitmap myDDDoubleBuffSurf;
		private dxRECT myDoubleBuffRECT;
		private com.solvaria.interfaces.IBitmap myDDBackgroundSurf;
		private dxRECT myBackgrounRECT;
		private com.solvaria.interfaces.IBitmap myGradientSurf;
		private BELNONORDirectXSprite highlightSprite;
		private dxRECT highlightRect;
		private bool drawHightlight;
		private dxRECT myRECT;
		private dxRECT emptyRect;

		/// <summary>
		/// World offsets: a world point maps to screen as (world + offset) * zoom, see getScreenX
		/// and getAbsX.
		/// </summary>
		private double myXOffset_;
		private double myYOffset_;
		private int myHeight;
		private int myWidth;
		private int myBorderStyle;
		private int BorderTop;
		private int BorderSide;
		private double myxScroll;
		private double myyScroll;
		private double myLastXScroll;
		private double myLastYScroll;
		/// <summary>
		/// Kept within 0.01 to 100 by the Zoom setter; ZoomIn, ZoomOut and ZoomOrigin write it
		/// directly.
		/// </summary>
		private double myzoom_ = 1D;

		private dxRECT[] rects = new dxRECT[2];

		/// <summary>
		/// Results of the last pick or selectWindow; getTopmostPickedObjectId chooses from this
		/// list.
		/// </summary>
		private List<ZalraTro.Interfaces.IDXRenderable> myLastPickList;
		private Dictionary<string, ZalraTro.Interfaces.IDXRenderable> myLastPickLookup;
		public PinRects globalPins = new PinRects();

		/// <summary>
		/// Link being drawn interactively between LinkBegin and LinkEnd, plus the pin it started
		/// from.
		/// </summary>
		private dxLink myDynamicLink;
		private pinRef myDynamicSrcPin;
		private pinRef myDynamicDstPin;
		private bool decorateLinks = true;
		private bool moveRelativeMode = true;


		private dxWindow mySelectionWindow;
		private bool mySelectionWindowDrawing;
		private dxWindow myMouseOverSelectionWindow;
		private int myMouseOverSelectionLastId;
		private Selection mySelectedObjects;
		private Selection myCopyBuffer;
		private com.solvaria.interfaces.IMatrix myWorldTransform;
		private com.solvaria.interfaces.IMatrix myWorldInvTransform;
		private dxRECT myBoundingRectangle;
		private dxCrossHair myCrossHair;
		private com.solvaria.interfaces.IopenBELNONORXmlDocument myDOM;
		private dxFrame myRootSVG;
		private ZalraTro.Interfaces.IDXRenderable myIRootSVG;
		private bool myGrid;
		/// <summary>
		/// Sub-grid remainder of mouse movement in world units, carried between move calls and
		/// reset by pick.
		/// </summary>
		private double myMoveDx;
		private double myMoveDy;
		/// <summary>
		/// Multipliers applied to the scaled grid to get the step size used by move.
		/// </summary>
		private double ScaleGridX = 1D;
		private double ScaleGridY = 1D;
		private bool myBreadboardMode;

		private int currentWidth;
		private int currentHeight;
		private bool myLockOrigin;
		private ZalraTro.Interfaces.IDXRenderable highlightedComponent;
        /// <summary>
        /// Names passed as one concatenated string to every DrawContext; ShowComponents,
        /// HideComponents and ShowFunctionBlocks edit it.
        /// </summary>
        private string hiddenList = "BELNONOR.CDK.FunctionBlock";
        private bool myRenewed;
		/// <summary>
		/// Set by AppendLinks and AppendJunctions so the next DoMoveBegin skips re-snapping pins
		/// and links for the pasted objects.
		/// </summary>
		private bool selectionPasted;
		public dxoFrameInstance globalCurrentFrameInstance;
		public ObjectStack globalCurrentFrameStack;
		private bool isLayoutContextEnabled;
		private bool isEditSingleClickMode;
		private bool isRuntimMode;
		private bool overlayLinks_;
		private Dictionary<string, DrawParameter> myDrawingParameters;
		private bool myExportPinDiagram;
		/// <summary>
		/// With drawFullFlag these two flags choose the path in draw: the ready flag alone means
		/// present the buffer, and the full flag forces a repaint.
		/// </summary>
		private bool doubleBufferReadyFlag;
		private bool drawFullFlag;
		private bool lockScrollbars_;
		private ZalraTro.xplatform.UIState uiState;
		private bool myIsRoboPAL;
		/// <summary>
		/// Either flag makes the next full repaint run two passes.
		/// </summary>
		private bool doZoomFit_;
		private bool doSnap_;
		private object drawListUpdatesLock = new object();
		private bool isDirty = false;
		private bool isMoving_;

		/// <summary>
		/// Vector graphics created by CreateDoubleBufferGraphics when not in pixel mode; draw hands
		/// it to DrawMoveOverlay during move setup, and MoveEnd drops it.
		/// </summary>
		private com.solvaria.interfaces.IGraphics movingDrawList;
		private com.solvaria.interfaces.IGraphics _gridDrawingList;
		/// <summary>
		/// Set by MoveBegin and RefreshSelected; draw performs the move setup once, guarded by
		/// IsMoveSetup, and MoveEnd clears it.
		/// </summary>
		private bool _movePending;
		private bool _moveRightButton;
		private static com.solvaria.interfaces.IPlatformToolkit platfom;
		/// <summary>
		/// Running totals of every delta passed to createDirtyRectanglesAndMoveComponents since
		/// DoMoveBegin reset them, added before any snap adjustment.
		/// </summary>
		private double MoveDX;
		private double MoveDY;
		/// <summary>
		/// Static, so constructing another engine replaces the graphics factory for every instance.
		/// </summary>
		public static com.solvaria.interfaces.IGraphics GX;
		private bool linkConfigured;
		/// <summary>
		/// Vertical offset reused by drawHighlight when it is called with -1.
		/// </summary>
		private int lastyOffset;
		private int drawCounter;
		private bool drawLinks_ = true;
		private bool drawGrid_ = true;
		private Queue<com.solvaria.interfaces.IAsyncRequest> _pendingAsync = new Queue<com.solvaria.interfaces.IAsyncRequest>();

		/// <summary>
		/// Sets the static toolkit and graphics factory first, because the colours and initialise
		/// use GX. It then creates the stores, the selection, the links, the junctions and an empty
		/// root frame. myWidth and myHeight start at 0, so initialise allocates surfaces unless
		/// uiState reports a 0 by 0 size.
		/// </summary>
		public GraphicEngine(ZalraTro.xplatform.UIState state, com.solvaria.interfaces.IPlatformToolkit platfom, bool rendererPixel)
		{
			IsPixelRenderer = rendererPixel;
			GraphicEngine.platfom = platfom;
			GX = platfom.GetGraphics();
			uiState = state;
			GX = platfom.GetGraphics();
			ptyGraphicObjects = new GraphicObjects();
			mySelectedObjects = new Selection(this);
			ptyDirectXResources = new BELNONORDirectXRES();
			myLinks = new dxLinks(this);
			globalFrameStore = new dxFrameStore();
			ptyDefsStore = new dxFrameStore();
			myJunctions = new dxJunctions(this);
			ptySelectionBoxColor = GX.FromArgb(91, 123, 255);
			ptySelectedBoxColor = GX.FromArgb(91, 123, 255);
			ptyBackgroundColor = GX.ColorWhite;
			// Through the property, so the value passes the 0.01 to 100 clamp.
			Zoom = 1D;
			myMouseOverSelectionLastId = -1;
			myRootSVG = new dxFrame(this);
			myIRootSVG = myRootSVG;
			// Marks the root frame; clear and ParseXMLDOM replace the root without setting this
			// flag.
			myIRootSVG.IsRoot = true;
			myState = STATE_NONE;
			myGrid = true;
			myDrawingParameters = new Dictionary<string, DrawParameter>();
			// Must run last: it reads uiState, may allocate surfaces and sets BackgroundColor,
			// which builds the background brush through GX.
			initialise();
		}

        public com.solvaria.interfaces.IUndoManager UndoManager
        {
            get { return uiState.UndoManager; }
        }



        public void AppendAsyncCallBack(com.solvaria.interfaces.IAsyncRequest resolve)
        {
            _pendingAsync.Enqueue(resolve);
        }
		public void NotifyDirty()
		{
			uiState.Dirty();
		}
		public Dictionary<string, pinRef> LinkedPins
		{
			get { return Selection.LinkedPins; }
		}
        public static com.solvaria.interfaces.IPlatformToolkit PlatformToolkit
		{
			get { return platfom; }
		}

		public bool DrawProcessing
		{
			get { return processingDraw; }
		}

		/// <summary>
		/// Guarded by a lock on the engine; draw writes isDirty directly.
		/// </summary>
		public bool Dirty
		{
			get { lock(this) { return isDirty; } }
			set { lock(this) { isDirty = value; } }
		}

		public ZalraTro.xplatform.UIState State
		{
			get { return uiState; }
			set { uiState = value; }
		}

		/// <summary>
		/// Removes every occurrence of c from the concatenated hidden-name string.
		/// </summary>
		public void ShowComponents(string c)
		{
			hiddenList = hiddenList.Replace(c, "");
		}

		/// <summary>
		/// Appends with no separator, so hiding the same name twice stores it twice, and one
		/// ShowComponents call removes both copies.
		/// </summary>
		public void HideComponents(string c)
		{
			hiddenList = hiddenList + c;
		}

		public dxCrossHair CrossHair
		{
			get { return myCrossHair; }
			set { myCrossHair = value; }
		}

		public bool IsRoboPAL
		{
			get { return myIsRoboPAL; }
			set { myIsRoboPAL = value; }
		}

		/// <summary>
		/// Queues an operation for the next draw, which applies it through RenderDelta instead of
		/// repainting. Safe to call from another thread because the list is swapped under the same
		/// lock.
		/// </summary>
		public void UpdateGraphicList(object[] op)
		{
			lock (drawListUpdatesLock)
			{
				if (drawListUpdates == null)
				{
					drawListUpdates = new List<object[]>();
				}
				drawListUpdates.Add(op);
			}
		}

		public bool LockScrollbars
		{
			set { lockScrollbars_ = value; }
		}

		public double XOffsetActual
		{
			get { return myXOffset_; }
		}

		/// <summary>
		/// The setter mirrors the offset into a scrollbar range of 0 to 2000, unless LockScrollbars
		/// is set. Offset -350 gives position 350, offset 100 gives 0, and -2500 gives 2000.
		/// </summary>
		public double XOffset
		{
			get { return myXOffset_; }
			set
			{
				myXOffset_ = value;
				if (!lockScrollbars_)
				{
					uiState.HorizontalScrollMax = 2000;
					uiState.HorizontalScroll = (int) Math.Min(Math.Max(-myXOffset_, 0), uiState.HorizontalScrollMax);
				}
			}
		}

		public double YOffsetActual
		{
			get { return myYOffset_; }
		}

		public double YOffset
		{
			get { return myYOffset_; }
			set
			{
				myYOffset_ = value;
				if (!lockScrollbars_)
				{
					uiState.VerticalScrollMax = 2000;
					uiState.VerticalScroll = (int) Math.Min(Math.Max(-myYOffset_, 0), uiState.VerticalScrollMax);
				}
			}
		}

		/// <summary>
		/// Turns a world point into a grid-snapped offset so that the point lands at the view
		/// origin. For x 100 at zoom 1 the value -100 has remainder -2 against grid 14, so XOffset
		/// becomes -98.
		/// </summary>
		public void Offset(float x, float y)
		{
			XOffset = snapToScaledGrid(-x * Zoom, Zoom);
			YOffset = snapToScaledGrid(-y * Zoom, Zoom);
		}

		public void OffsetAbs(float x, float y)
		{
			XOffset = ZalraTroEngine.snapToGrid(x);
			YOffset = ZalraTroEngine.snapToGrid(y);
		}


		/// <summary>
		/// Negates the point without snapping; OffsetAbs snaps through the engine-wide helper and
		/// doesn't negate.
		/// </summary>
		public void OffsetAbsolute(float x, float y)
		{
			XOffset = -x;
			YOffset = -y;
		}


		public List<ZalraTro.Interfaces.IDXRenderable> PickList
		{
			get { return myLastPickList; }
		}


		public bool OverlayLinks
		{
			get { return overlayLinks_; }
			set { overlayLinks_ = value; }
		}

		public dxFrameStore FrameStore
		{
			get { return ptyDefsStore; }
		}
		public GraphicObjects GraphicObjects
		{
			get { return ptyGraphicObjects; }
		}
		public BELNONORDirectXRES DirectXResources
		{
			get { return ptyDirectXResources; }
		}
		public com.solvaria.interfaces.IColor SelectionBoxColor
		{
			get { return ptySelectionBoxColor; }
			set { ptySelectionBoxColor = value; }
		}

		/// <summary>
		/// Always assign through this setter so the brush that RenderGridLine fills with stays in
		/// step with the colour.
		/// </summary>
		public com.solvaria.interfaces.IColor BackgroundColor
		{
			get { return ptyBackgroundColor; }
			set
			{
				ptyBackgroundColor = value;
				ptyBackgroundColorBrush = GX.createSolidBrush(value);
			}
		}
		/// <summary>
		/// Created lazily as light grey (216, 216, 216) on first read if nothing was set.
		/// </summary>
		public com.solvaria.interfaces.IColor GridColor
		{
			get
			{
				if (ptyGridColor == null) ptyGridColor = GX.FromArgb(216, 216, 216);
				return ptyGridColor;
			}
			set { ptyGridColor = value; }
		}

		public com.solvaria.interfaces.IColor BackgroundSheetColor
		{
			get { return ptyBackgroundSheetColor; }
			set { ptyBackgroundSheetColor = value; }
		}

		public com.solvaria.interfaces.IColor SelectedBoxColor
		{
			get { return ptySelectedBoxColor; }
			set { ptySelectedBoxColor = value; }
		}

		public com.solvaria.interfaces.IColor FrameStrokeColor
		{
			get { return ptyFrameStrokeColor; }
			set { ptyFrameStrokeColor = value; }
		}

		public void setGridScale(double x, double y)
		{
			ScaleGridX = x;
			ScaleGridY = y;
		}

		public bool LayoutContextEnabled
		{
			get { return isLayoutContextEnabled; }
			set { isLayoutContextEnabled = value; }
		}
		public bool EditSingleClickMode
		{
			get { return isEditSingleClickMode; }
			set { isEditSingleClickMode = value; }
		}
		public bool MoveRelative
		{
			get { return moveRelativeMode; }
			set { moveRelativeMode = value; }
		}

		public bool RuntimeMode
		{
			get { return isRuntimMode; }
			set { isRuntimMode = value; }
		}

		public bool LinkDecorations
		{
			get { return decorateLinks; }
			set { decorateLinks = value; }
		}

		public bool LockOrigin
		{
			get { return myLockOrigin; }
			set { myLockOrigin = value; }
		}

		/// <summary>
		/// Needs an "id" attribute on the group. An existing definition is re-parsed in place, so
		/// every instance that shares that frame object picks up the new spec. A new definition has
		/// its pins appended to the group before it is parsed and stored.
		/// </summary>
		public void appendDef(com.solvaria.interfaces.IopenBELNONORXmlNode group)
		{
			ZalraTro.Interfaces.IDXRenderable f = null;
			string id = null;
			id = group.Attributes.GetNamedItem("id").Value;
			if (FrameStore.FrameExists(id))
			{
				f = FrameStore.getFrameById(id);
				// update the group with the new specification
                f.parseXML(group);
            }
			else
			{
                modSVG.appendPins(group);
                f = new dxFrame(this, id);
                f.parseXML(group);
                FrameStore.addFrame((dxFrame) f);
			}
		}
		/// <summary>
		/// Builds a new frame from the named group of svg, attaches it as svg's frame and stores
		/// it. Unlike appendDef it doesn't look for an existing id first.
		/// </summary>
		public void attachDef(com.solvaria.interfaces.IDXRenderableContainer svg, string groupName, GraphicEngine g)
		{
			dxFrame frame = null;
			com.solvaria.interfaces.IopenBELNONORXmlNode groupElement = null;
			groupElement = svg.getGroup(groupName);
			frame = new dxFrame(this);
			svg.Frame = frame;
			((com.solvaria.interfaces.IDXRenderableFrame) frame).parseFrameXML(groupElement);
			FrameStore.addFrame(frame);
		}
		/// <summary>
		/// Dispose(false) releases only the size-dependent bitmaps, which initialise does before
		/// reallocating on a resize. Dispose(true) also releases the gradient, grid list, root,
		/// stores, resources, pins and drawing parameters. Each store release sits in its own try,
		/// so one failure doesn't stop the rest.
		/// </summary>
		public void Dispose(bool all)
		{
			// The three surfaces are created together in initialise, so a non-null screen surface
			// is taken to mean all three exist.
			if (myDDScreenSurf != null)
			{
				myDDBackgroundSurf.Dispose();
				myDDDoubleBuffSurf.Dispose();
				myDDScreenSurf.Dispose();
				myDDBackgroundSurf = null;
				myDDDoubleBuffSurf = null;
				myDDScreenSurf = null;
				if (all && myGradientSurf != null)
				{
					myGradientSurf.Dispose();
					myGradientSurf = null;
				}
			}
			if (all)
			{
				if (_gridDrawingList != null)
					_gridDrawingList.Dispose();

					if (myRootSVG != null)
					{
						myRootSVG.Dispose();
					}
					if (ptyDefsStore != null)
					{
						ptyDefsStore.Dispose();
						ptyDefsStore = null;
					}
					try
					{
						if (globalFrameStore != null)
						{
							globalFrameStore.Dispose();
							globalFrameStore = null;
						}
					}
					catch (System.Exception)
					{
					}
					try
					{
						if (ptyGraphicObjects != null)
						{
							ptyGraphicObjects.Dispose();
							ptyGraphicObjects = null;
						}
					}
					catch (System.Exception)
					{
					}
					try
					{
						if (ptyDirectXResources != null)
						{
							ptyDirectXResources.Dispose();
							ptyDirectXResources = null;
						}
					}
					catch (System.Exception)
					{
					}
					try
					{
						if (ptyDefsStore != null)
						{
							ptyDefsStore.Dispose();
							ptyDefsStore = null;
						}
					}
					catch (System.Exception)
					{
					}
					try
					{
						if (globalPins != null)
						{
							globalPins.Dispose();
							globalPins = null;
						}
					}
					catch (System.Exception)
					{
					}

					globalCurrentFrameInstance = null;

				try
				{
					if (myDrawingParameters != null)
					{
						myDrawingParameters.Clear();
						myDrawingParameters = null;
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		public bool Renewed
		{
			get { return myRenewed; }
		}

		/// <summary>
		/// Reallocates only when uiState's size differs from the stored size, which makes it cheap
		/// to call before every indirect repaint. Clearing linkConfigured makes the next full draw
		/// configure link decorations again.
		/// </summary>
		public void initialise()
		{
			if (myWidth != uiState.Width || myHeight != uiState.Height)
			{
				myRenewed = true;
				Dispose(false);
				myHeight = uiState.Height;
				myWidth = uiState.Width;
				if (IsPixelRenderer)
				{
					// Screen surface, double buffer (where frames are composed) and background
					// surface (a snapshot restored between move, window and link-trace steps).
					myDDScreenSurf = GX.createBitmap(myWidth, myHeight);
					myDoubleBuffRECT = new dxRECT(0, 0, myWidth, myHeight);
					myDDDoubleBuffSurf = GX.createBitmap(myWidth, myHeight);
					myBackgrounRECT = myDoubleBuffRECT;
					myDDBackgroundSurf = GX.createBitmap(myWidth, myHeight);
					// Load highlighter image
					System.IO.Stream resource = PlatformToolkit.GetImageResource("Highlighter.bmp");
					// The highlight sprite stays null when the image resource is missing;
					// drawHighlight then fails inside its catch.
					if (resource != null)
					{
						highlightSprite = new BELNONORDirectXSprite(null, "Highlighter.bmp", GX.createBitmap(resource));
					}
				}
				else
				{
					myDoubleBuffRECT = new dxRECT(0, 0, myWidth, myHeight);
				}
				// Through the property so the brush is rebuilt for the new size's first repaint.
				BackgroundColor = uiState.BackgroundColor;
				linkConfigured = false;
			}
		}

		/// <summary>
		/// Writes the actual offsets and zoom as XOFFSET, YOFFSET and ZOOM elements, the same names
		/// setZoom reads back.
		/// </summary>
		public string getConfigXML()
		{
			string xml = "<GX>\r\n";
			xml += "<XOFFSET>" + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(XOffsetActual) + "</XOFFSET>\r\n";
			xml += "<YOFFSET>" + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(YOffsetActual) + "</YOFFSET>\r\n";
			xml += "<ZOOM>" + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(Zoom) + "</ZOOM>\r\n";
			xml += "</GX>\r\n";
			return xml;
		}

		/// <summary>
		/// Each of the three elements must exist and have a text child. A null node leaves the view
		/// unchanged, and the zoom is applied after the offsets.
		/// </summary>
		public void setZoom(com.solvaria.interfaces.IopenBELNONORXmlNode zoomNode)
		{
			if (zoomNode != null)
			{
				XOffset = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(zoomNode.SelectSingleNode("XOFFSET").FirstChild.Value);
				YOffset = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(zoomNode.SelectSingleNode("YOFFSET").FirstChild.Value);
				Zoom = com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(zoomNode.SelectSingleNode("ZOOM").FirstChild.Value);
			}
		}

		public Selection Selection
		{
			get { return mySelectedObjects; }
		}

		/// <summary>
		/// True only when exactly one frame instance is selected, as reported by
		/// getSingleSelectedFrame.
		/// </summary>
		public bool isLockable
		{
			get
			{
				if (mySelectedObjects.getSingleSelectedFrame() != null)
				{
					return true;
				}
				return false;
			}

		}

		/// <summary>
		/// Reads and writes the lock flag of the single selected frame. Reading gives false when
		/// there is none or on any exception, and writing then does nothing.
		/// </summary>
		public bool Locked
		{
			get
			{
				try
				{
					dxoFrameInstance locked = mySelectedObjects.getSingleSelectedFrame();
					if (locked != null)
					{
						return locked.Locked;
					}
					return false;
				}
				catch (Exception)
				{
					return false;
				}
			}
			set
			{
				try
				{
					dxoFrameInstance locked = mySelectedObjects.getSingleSelectedFrame();
					if (locked != null)
					{
						locked.Locked = value;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Acts only when exactly one component is selected. A clone of the root's renderables is
		/// recorded for undo before the reorder, and uiState is told which component moved and how.
		/// </summary>
		public void ChangeZOrder(com.solvaria.parameters.ZOrderAction action)
		{
			List<com.solvaria.interfaces.IDXComponentCallback> selComps = mySelectedObjects.getSelectedComponents();
			if ((selComps != null) && (selComps.Count == 1))
			{
				UndoManager.AppendUndo(com.solvaria.parameters.UndoableAction.ComponentZOrder, myRootSVG, myRootSVG.CloneRenderables());
				myRootSVG.ChangeZOrder(mySelectedObjects.getSingleSelectedFrame(), action);
				uiState.RaiseZorderChanged(action, selComps[0].BELNONORComponent);
			}
		}

		public void BringForward()
		{
			ChangeZOrder(com.solvaria.parameters.ZOrderAction.BringForward);
		}

		public void SendToBack()
		{
			ChangeZOrder(com.solvaria.parameters.ZOrderAction.SendToBack);
		}

		public void BringToFront()
		{
			ChangeZOrder(com.solvaria.parameters.ZOrderAction.BringToFront);
		}

		public void SendBackward()
		{
			ChangeZOrder(com.solvaria.parameters.ZOrderAction.SendBackward);
		}

		/// <summary>
		/// Disposes the current defs store and gives the engine a new empty root, links and pin
		/// set; junctions and the selection are kept.
		/// </summary>
		public void clear()
		{
			FrameStore.Dispose();
			myRootSVG = new dxFrame(this);
			myIRootSVG = myRootSVG;
			myLinks = new dxLinks(this);
			globalPins = new PinRects();
		}
        public List<com.solvaria.interfaces.IDXComponentCallback> Find(string name)
		{
            List<com.solvaria.interfaces.IDXComponentCallback> results = new List<com.solvaria.interfaces.IDXComponentCallback>();
            myIRootSVG.find(name, results);
            return results;
		}

		/// <summary>
		/// Ends with both the sheet colour and the background set to (217, 231, 252).
		/// </summary>
		public void setMode(bool ByValbreadboardMode)
		{
			BackgroundColor = GX.FromArgb(255, 255, 255);
			BackgroundSheetColor = GX.FromArgb(217, 231, 252);
			BackgroundColor = BackgroundSheetColor;
		}
		public void setGrid(bool GridOnOff)
		{
			myGrid = GridOnOff;
		}

		public com.solvaria.interfaces.IopenBELNONORXmlDocument xmlDom
		{
			get { return myDOM; }
			set { myDOM = value; }
		}

		/// <summary>
		/// Only MODE_BACKGROUND_GRID sets the border sizes (top 0, side 4); any other value keeps
		/// the previous sizes.
		/// </summary>
		public int BorderStyle
		{
			get { return myBorderStyle; }
			set
			{
				myBorderStyle = value;
				switch (myBorderStyle)
				{
					case GraphicEngine.MODE_BACKGROUND_GRID:
						BorderTop = 0;
						BorderSide = 4;
						break;
				}
			}
		}
		public int height
		{
			get { return myHeight; }
		}
		public int width
		{
			get { return myWidth; }
		}
		public double ZoomVirtual
		{
			get { return myzoom_; }
		}
		/// <summary>
		/// Values are clamped, so 0.005 becomes 0.01 and 250 becomes 100.
		/// </summary>
		public double Zoom
		{
			get
			{
				return myzoom_;
			}
			set
			{
				if (value >= 0.01)
				{
					if (value <= 100)
					{
						myzoom_ = value;
					}
					else
					{
						myzoom_ = 100;
					}
				}
				else
				{
					myzoom_ = 0.01;
				}
			}
		}
		public void Redraw()
		{
			myRenewed = true;
			InvokeDraw(false);
		}


		/// <summary>
		/// When the definition exists, its registered pins are deleted as a side effect before true
		/// is returned.
		/// </summary>
		public bool SVGDefExists(string defName, object resetPins)
		{
			bool bOK = FrameStore.FrameExists(defName);
			if (bOK)
			{
				globalPins.deleteFramePins(defName);
			}
			return bOK;
		}


		public bool SingleSelectedIsLink()
		{
			return mySelectedObjects.isSingleSelectedLink();
		}
		public dxLink getSingleSelectedLink()
		{
			return mySelectedObjects.getSingleSelectedLink();
		}

		public object SingleSelectedComponent()
		{
			return mySelectedObjects.getSingleSelectedComponent();
		}

		/// <summary>
		/// Maps the component to its renderable container; if there is none, the selection ends up
		/// empty. Requests a full repaint.
		/// </summary>
		public void setSelectedComponent(com.solvaria.interfaces.IDXComponentCallback component)
		{
			ClearSelection();
            ZalraTro.Interfaces.IDXRenderable graphicsComponent = this.GraphicObjects.getGraphicContainerObject(component);
			if (graphicsComponent != null)
			{
                mySelectedObjects.add(graphicsComponent);
			}
			InvokeDraw(false);
		}

        /// <summary>
        /// Only frame instances and links are selected; anything else leaves the selection cleared.
        /// Only asks for the existing buffer to be presented, without a full repaint.
        /// </summary>
        public void setSelectedComponent(ZalraTro.Interfaces.IDXRenderable component)
		{
			ClearSelection();
			if (component != null)
			{
                if (component is dxoFrameInstance)
				{
                    mySelectedObjects.add(component);
				}
                else if (component is dxLink)
				{
                    mySelectedObjects.add(component);
				}
			}
			InvokeDrawDoubleBufferToScreen();
		}

		/// <summary>
		/// In pixel mode this returns graphics over the double buffer bitmap. In vector mode it
		/// returns a fresh graphics and also keeps it in movingDrawList for DrawMoveOverlay. The
		/// caller disposes it.
		/// </summary>
		private com.solvaria.interfaces.IGraphics CreateDoubleBufferGraphics()
		{
			if (IsPixelRenderer)
			{
				return GX.createGraphicsFromImage(myDDDoubleBuffSurf);
			}
			else
			{
				movingDrawList = GX.createGraphicsFromImage(null);
				return movingDrawList;
			}
		}
		/// <summary>
		/// Places the highlight sprite centred above the component's screen rectangle, shifted down
		/// by yoffset. For Left 100, Width 60, Top 200, a 20 by 16 sprite and yoffset 0, the sprite
		/// sits at 120,184 to 140,200. The sprite itself is painted by draw on indirect repaints
		/// while drawHightlight is set.
		/// </summary>
		private void drawHighlight(int[] drawingCommands, int yoffset)
		{
			try
			{
				dxRECT r2 = this.highlightedComponent.getScreenRECT();
				if (yoffset == -1)
				{
					yoffset = lastyOffset;
				}

				int width = highlightSprite.width;
				int height = highlightSprite.height;
				int x = r2.Left + (r2.Width - width) / 2;
				int y = r2.Top - height + yoffset;
				dxRECT left = new dxRECT(x, y, x + highlightSprite.width, y + highlightSprite.height);
				highlightRect = left;

				drawHightlight = true;
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Null clears the highlight. Otherwise the highlight is placed and the top-right corner of
		/// the component's screen rectangle is returned. Null is returned when the component has no
		/// graphic container.
		/// </summary>
		public com.solvaria.interfaces.IPoint setRuntimeHighlightedComponent(com.solvaria.interfaces.IDXComponentCallback component, int[] drawingCommands, int yoffset)
		{
			if (component == null)
			{
				highlightedComponent = null;
				drawHightlight = false;
			}
			else
			{
                highlightedComponent = GraphicObjects.getGraphicContainerObject(component);
				if (highlightedComponent != null)
				{
					try
					{
						drawHighlight(drawingCommands, yoffset);
					}
					catch (System.Exception)
					{
					}
					dxRECT r2 = highlightedComponent.getScreenRECT();
					return GX.createPoint(r2.Right, r2.Top);
				}



			}
			return null;
		}
		/// <summary>
		/// Bit flags kept by the selection; selectWindow sets 2 for a window pick and 8 when
		/// appending.
		/// </summary>
		public int SelectionOperator
		{
			get
			{
				if (mySelectedObjects != null)
				{
                    return mySelectedObjects.SelectionOperator;
				}
				return 0;
			}
		}
        public List<com.solvaria.interfaces.IDXComponentCallback> getSelectedComponents()
		{
			return mySelectedObjects.getSelectedComponents();
		}
        public com.solvaria.interfaces.IDXComponentCallback getSingleSelectedComponent()
		{
			return mySelectedObjects.getSingleSelectedComponent();
		}

        public string getSelectedLinks()
		{
			return mySelectedObjects.getSelectedLinksXML();
		}

		/// <summary>
		/// Accepts both component callbacks, which are mapped to their renderables, and
		/// renderables; other items are ignored and a null list just clears.
		/// </summary>
		public void setSelectedComponents(List<object> components)
		{
			ClearSelection();
			if (components != null)
			{
				foreach (object renderableObject in components)
				{
					if (renderableObject is com.solvaria.interfaces.IDXComponentCallback)
					{
						ZalraTro.Interfaces.IDXRenderable renderable = this.GraphicObjects.getGraphicContainerObject((com.solvaria.interfaces.IDXComponentCallback)renderableObject);
						if (renderable != null)
						{
						    mySelectedObjects.add(renderable);
						}
					}
					else
					{
						if (renderableObject is ZalraTro.Interfaces.IDXRenderable)
						{
						    mySelectedObjects.add((ZalraTro.Interfaces.IDXRenderable)renderableObject);
						}
					}
				}
			}
			InvokeDraw(false);
		}

		/// <summary>
		/// The list itself must not be null; null entries are skipped.
		/// </summary>
		public void setSelectedComponents(List<ZalraTro.Interfaces.IDXRenderable> components)
		{
			ClearSelection();
			foreach (ZalraTro.Interfaces.IDXRenderable d in components)
			{
				if (d != null)
				{
				    mySelectedObjects.add(d);
				}
			}
			InvokeDraw(false);
		}

		public void removeRenderable(object o)
		{
		}

		public void appendUse(com.solvaria.interfaces.IopenBELNONORXmlNode USE)
		{
			myRootSVG.appendUse(USE);
		}

		/// <summary>
		/// Adds the component to the root, moves its frame instance to the grid-snapped world point
		/// and makes it the only selection. The screen y is first cut down to a multiple of 28, so
		/// y 75 becomes 75 - 19 = 56 before conversion.
		/// </summary>
		public void MovePlace(com.solvaria.interfaces.IDXComponentCallback component, double x, double y)
		{
			int objId = myRootSVG.appendComponent(component);
			if (component.name.EndsWith(".BELNONORComponent"))
			{
				// Reapplies every registered drawing parameter to the tree once such a component
				// has joined it.
				registerDrawingParameter(null);
			}
            ZalraTro.Interfaces.IDXRenderable graphicsObject = this.GraphicObjects.GetGraphicObject(objId);
            {
                if (graphicsObject != null)
                {
                    if (graphicsObject is dxoFrameInstance)
                    {
                        ((dxoFrameInstance)graphicsObject).move(ZalraTroEngine.snapToGrid(getAbsX(x)),
                            ZalraTroEngine.snapToGrid(getAbsY(y - y % 28)), this);
                    }
                    mySelectedObjects.clear();
                    mySelectedObjects.add(graphicsObject);
                }
            }
        }
        /// <summary>
        /// Needs the crosshair to be set; the junction is created at the crosshair's world
        /// position.
        /// </summary>
        public void addJunction()
        {
            dxJunction junction = new dxJunction(this, getAbsX(myCrossHair.getXCoord), getAbsY(myCrossHair.getYCoord));
            myJunctions.Add(junction);
            uiState.RaiseComponentMoved();
            this.InvokeDraw(false);
        }

		/// <summary>
		/// Keeps the new component and its renderable in the two fields below.
		/// </summary>
		public void appendComponent(com.solvaria.interfaces.IDXComponentCallback component)
		{
			int objId = myRootSVG.appendComponent(component);
			_newComponent = component;
			_newComponentRenderable = GraphicObjects.GetGraphicObject(objId);
			if (component.name.EndsWith(".BELNONORComponent"))
			{
				registerDrawingParameter(null);
			}
		}

        com.solvaria.interfaces.IDXComponentCallback _newComponent = null;
        ZalraTro.Interfaces.IDXRenderable _newComponentRenderable = null;

		/// <summary>
		/// A null defs node leaves the current store untouched; otherwise a fresh store is filled
		/// from each "g" child through appendDef.
		/// </summary>
		private void CreateDefsStore(com.solvaria.interfaces.IopenBELNONORXmlNode defs)
		{
			if (defs == null)
				return;
			ptyDefsStore = new dxFrameStore();
			foreach(com.solvaria.interfaces.IopenBELNONORXmlNode group in defs.SelectNodes("g")) {
				appendDef(group);
			}
		}

		/// <summary>
		/// The "def" child is loaded into a new defs store before the root frame is replaced and
		/// parsed from the document element.
		/// </summary>
		public void ParseXMLDOM(com.solvaria.interfaces.IopenBELNONORXmlDocument xml)
		{
			CreateDefsStore(xml.DocumentElement.SelectSingleNode("def"));
			myRootSVG = new dxFrame(this);
			myIRootSVG = myRootSVG;
			myIRootSVG.parseXML(xml.DocumentElement);
		}

		public bool IsExportingPinDiagram
		{
			get { return myExportPinDiagram; }
		}

		/// <summary>
		/// Clears the pin-diagram flag set by exportPinDiagramXML, then wraps the root, links and
		/// junctions in a "Design" group. Every '|' in the assembled string, children's output
		/// included, becomes '"'.
		/// </summary>
		public string exportXML(bool snapshot)
		{
			myExportPinDiagram = false;
			ImageProvider.Provider.createXmlDocument();
			return ("<g id=|Design|>\r\n"
			        + myIRootSVG.exportXML(1, null)
			        + myLinks.exportSVG(1, snapshot)
			        + myJunctions.exportSVG(1)
			        + ("</g>")).Replace('|', '"');
		}

		/// <summary>
		/// A null parameter reapplies every registered parameter to the tree. Otherwise the
		/// parameter adds its own lookups to the dictionary and is applied alone.
		/// </summary>
		public void registerDrawingParameter(DrawParameter parameter)
		{
			if (parameter == null)
			{
				foreach (DrawParameter p in myDrawingParameters.Values)
				{
					myIRootSVG.updateDrawingParameter(p);
				}
			}
			else
			{
				parameter.InsertLookups(myDrawingParameters);
				myIRootSVG.updateDrawingParameter(parameter);
			}
		}

		/// <summary>
		/// Returns null for unknown names; a null name throws in ContainsKey and the catch also
		/// returns null.
		/// </summary>
		public DrawParameter getDrawingParameter(string name)
		{
			try
			{
				if (myDrawingParameters.ContainsKey(name))
				{
					return myDrawingParameters[name];
				}
				return null;
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sets the flag read through IsExportingPinDiagram and exports only the components
		/// accepted by the filter, plus links, inside a translate-and-scale group. Origin (10, 20)
		/// at scale 2 gives translate(-20,-40) scale(2). The flag stays set until exportXML runs.
		/// </summary>
		public string exportPinDiagramXML(Dictionary<com.solvaria.interfaces.IDXComponentCallback, com.solvaria.interfaces.IDXComponentCallback> filter,
			double scale, com.solvaria.interfaces.IPoint origin)
		{
			myExportPinDiagram = true;
			string xml = "";
            xml = myIRootSVG.exportXML(1, filter) + myLinks.exportSVG(1, false);
			xml = "<g transform=|translate(" + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(-origin.X * scale) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(-origin.Y * scale) + ") " +
				"scale(" + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(scale) + ")  |>\r\n" + xml;
			xml = "<g id=|Design|>" + xml + "</g></g>";
			xml = xml.Replace('|', '"');
			return xml;
		}

		public string exportComponentXml(object comp)
		{
			return "";
		}

		/// <summary>
		/// Adds parsed links to the existing set and flags a paste; LoadLinks below replaces the
		/// whole set.
		/// </summary>
		public List<dxLink> AppendLinks(com.solvaria.interfaces.IopenBELNONORXmlNode linksRoot)
		{
			selectionPasted = true;
			return myLinks.Parse(linksRoot);
		}

		public void LoadLinks(com.solvaria.interfaces.IopenBELNONORXmlNode linksRoot)
		{
			myLinks = new dxLinks(this);
			myLinks.Parse(linksRoot);
		}

		/// <summary>
		/// A null node keeps the current junctions.
		/// </summary>
		public void LoadJunctions(com.solvaria.interfaces.IopenBELNONORXmlNode junctions)
		{
			if (junctions != null)
			{
				myJunctions = new dxJunctions(this);
				myJunctions.Parse(junctions);
			}
		}

		public List<dxJunction> AppendJunctions(com.solvaria.interfaces.IopenBELNONORXmlNode junctions)
		{
			selectionPasted = true;
			return myJunctions.Parse(junctions);
		}

        public Dictionary<string,pinRef> getPinsForComponent(com.solvaria.interfaces.IDXComponentCallback c) {
			return globalPins.getPinsForComponent(c);
		}

		/// <summary>
		/// For each pin of c, looks for a pin of another part at the same coordinates. Matches are
		/// grouped per partner component into a MappedComponent, and each group becomes one
		/// COMPONENT element. c's own pin goes in first argument position and the partner pin's
		/// number decides pinOne.
		/// </summary>
		public string MapComponentsToBoard(com.solvaria.interfaces.IDXComponentCallback c)
		{
			Dictionary<string, pinRef> boardToComponentMap = globalPins.getPinsForComponent(c);
			Dictionary<com.solvaria.interfaces.IDXComponentCallback, MappedComponent> components = new Dictionary<com.solvaria.interfaces.IDXComponentCallback, MappedComponent>();
			foreach (pinRef localpinref in boardToComponentMap.Values)
			{
				pinRef boardPin = globalPins.getPinsAtSameCoords(localpinref);
				if (boardPin != null)
				{
					MappedComponent mc = null;
					if (components.ContainsKey(boardPin.Component))
					{
						mc = components[boardPin.Component];
					}
					else
					{
						mc = new MappedComponent(boardPin.Component);
						components.Add(boardPin.Component, mc);
					}
					mc.addPin(localpinref, boardPin);
				}
			}
			string outV = "<COMPONENTS>\r\n";
			foreach (MappedComponent m in components.Values)
			{
				outV = outV + m.Xml();
			}
			outV = outV + "</COMPONENTS>\r\n";
			return outV;
		}

		public void mapOpenBELNONOR(com.solvaria.interfaces.IopenBELNONORModel openBELNONOR, bool mapComponents, bool showNets)
		{
			myLinks.mapOpenBELNONOR(openBELNONOR, myJunctions, this, mapComponents, showNets);
		}
		public void ResolveLinks(System.IO.Stream s, bool mapComponents, bool showNets)
		{
			myLinks.ResolveLinks(s, myJunctions, this, mapComponents, showNets);
		}
		/// <summary>
		/// True builds virtual nets from the currently selected components; false strips every
		/// virtual link.
		/// </summary>
		public void ShowNets(bool showNets)
		{
			if (showNets)
			{
				myLinks.createVirtualNets(getSelectedComponents());
			}
			else
			{
				myLinks.StripVirtualLinks();
			}
		}

		/// <summary>
		/// Replaces the hidden-name string wholesale, so names hidden by HideComponents are dropped
		/// either way. Each function block is marked dirty so it redraws.
		/// </summary>
		public void ShowFunctionBlocks(bool showFB)
		{
			if (showFB)
			{
				hiddenList = "";
			}
			else
			{
				hiddenList = "BELNONOR.CDK.FunctionBlock";
			}
			foreach (com.solvaria.interfaces.IDXComponentCallback fb in Find("BELNONOR.CDK.FunctionBlock"))
			{
				fb.IsDirty = true;
			}
		}

		public void AddLine(dxLine newLine)
		{
			this.myLines.Add(newLine);
		}

		/// <summary>
		/// Collects the selected pins, marks the selection as moving, and splits every link into
		/// moving and not-moving sets. The moving set is snapshotted for undo. Must run before
		/// drawBackgroundNotMoving, which paints myNotMovingLinks.
		/// </summary>
		private void makeMoveBuildList()
		{
			Dictionary<string, pinRef> movingPins = new Dictionary<string, pinRef>();
			myMovingLinks = new belnonorMovingLinks();
			myNotMovingLinks = new List<dxLink>();
			movingPins = mySelectedObjects.getAllSelectedPins(this);
			mySelectedObjects.markAsMoving();
			myLinks.subsetFromPins(mySelectedObjects.getSelectedLinksLookup(), movingPins, myMovingLinks, myNotMovingLinks);
			myMovingLinks.UndoSnapshot(UndoManager);
		}

		public Dictionary<int, int> SelectedComponentIds
		{
			get { return Selection.SelectedComponentsLookup(); }
		}

		public List<pinRef> SelectedLinkIds
		{
			get
			{
				return Selection.SelectedLinksLookup();
			}
		}

		/// <summary>
		/// Finds how far an object sits from the 14-unit grid, through the first pin of a frame
		/// instance (converted like getAbsX) or a link's current point. The offset is returned so
		/// subtracting it lands on a grid line. World x 100 gives 2, 110 gives 12 - 14 = -2, and -3
		/// gives -3 because C# keeps the dividend's sign.
		/// </summary>
		private void calcSnapToPinOffset(ZalraTro.Interfaces.IDXRenderable o, out double x, out double y)
		{
			double xOffsetValue = 0;
			double yOffsetValue = 0;
			if (o is dxoFrameInstance)
			{
				dxoFrameInstance component = (dxoFrameInstance)o;
				Dictionary<string, pinRef> comppins = globalPins.getPinsForComponent(component.component);
				if (comppins.Count != 0)
				{
					pinRef pin = PinRects.getPin(comppins, 0);
					if (pin != null)
					{
						xOffsetValue = pin.X / Zoom - XOffset;
						yOffsetValue = pin.Y / Zoom - YOffset;
					}
				}
			}
			else
			{
				if (o is dxLink)
				{
					dxLink link = (dxLink)o;
					xOffsetValue = link.CurrentX;
					yOffsetValue = link.CurrentY;
				}
			}
			double snapLength = 14;
			xOffsetValue = xOffsetValue % snapLength;
			yOffsetValue = yOffsetValue % snapLength;
			if (xOffsetValue > snapLength / 2.0) x = xOffsetValue - snapLength; else x = xOffsetValue;
			if (yOffsetValue > snapLength / 2.0) y = yOffsetValue - snapLength; else y = yOffsetValue;
		}

		/// <summary>
		/// Moves each selected object by dx, dy and records a dirty rectangle for each. With
		/// snapToPin the object's offset is subtracted from dx and dy themselves. Each later object
		/// and the final pin shift therefore use the delta as adjusted by every earlier object.
		/// </summary>
		private void createDirtyRectanglesAndMoveComponents(Rectangles dirtyRectangles, double dx, double dy, double gridSize,
			bool rightMouseDown, bool snapToPin)
		{
			MoveDX += dx;
			MoveDY += dy;
			dxRECT clipRect = null;
			foreach (ZalraTro.Interfaces.IDXRenderable renderable in mySelectedObjects.getSelectedObjects)
			{
				if (renderable != null)
				{
					clipRect = renderable.getScreenRECT();
					if (snapToPin)
					{
						double offsetX = 0;
						double offsetY = 0;
						calcSnapToPinOffset(renderable, out offsetX, out offsetY);
						dx -= offsetX;
						dy -= offsetY;
					}
					// Each object type has its own move; a junction records its undo state before
					// every move.
					if (renderable is dxoFrameInstance)
					{
						((dxoFrameInstance)renderable).move(dx, dy, this);
					}
					else
					{
						if (renderable is dxLink)
						{
							((dxLink)renderable).move(dx, dy, this, rightMouseDown);
						}
						else if (renderable is dxNetLabel)
						{
							((dxNetLabel)renderable).move(dx, dy, this);
						}
						else if (renderable is dxJunction)
						{
							((dxJunction)renderable).UndoSnapshot(UndoManager);
							((dxJunction)renderable).move(dx, dy, this);
						}
					}
					// Grows the old screen rectangle to cover the new position plus 3 pixels and
					// clips it to the buffer. For Left 100, Right 150, dx 14 at zoom 1 this gives
					// Left 97 and Right 167.
					if (clipRect != null)
					{
						clipRect = new dxRECT(Math.Min(clipRect.Left, clipRect.Left + dx * Zoom) - 3, Math.Min(clipRect.Top, clipRect.Top + dy * Zoom) - 3,
							Math.Max(clipRect.Right, clipRect.Right + dx * Zoom) + 3, Math.Max(clipRect.Bottom, clipRect.Bottom + dy * Zoom) + 3
						);
						if (clipRect.Intersects(myDoubleBuffRECT))
							dirtyRectangles.add((dxRECT)clipRect.Intersection(myDoubleBuffRECT));
					}
				}
			}
			// Shifts the selected pins by the final delta so pin lookups match the new positions
			// without a full RefreshPinSnapCoords.
			foreach (pinRef p in mySelectedObjects.getAllSelectedPins(this).Values)
			{
				p.shiftDelta(dx, dy);
			}
		}

		/// <summary>
		/// Draws the whole root over whatever the double buffer holds, without clearing it first.
		/// </summary>
		private void DrawNewComponentOntoBuffer()
		{
			myWorldTransform = createWorldTransform();
			myWorldInvTransform = createWorldInverseTransform();
			com.solvaria.interfaces.IGraphics g = CreateDoubleBufferGraphics();
			DrawContext dc = new DrawContext(g, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, true, true, this, this, Zoom, hiddenList);
			if (myIRootSVG != null)
			{
				myIRootSVG.draw(dc);
			}
			uiState.RaiseComponentMoved();
			g.Dispose();
		}

		/// <summary>
		/// Paints the moving layer over the restored background: root and junctions with the moving
		/// flag set, then in pixel mode the moving links and pin flags. The moving links are also
		/// added to the selection, which lets it draw them.
		/// </summary>
		private void drawMovedComponentsOntoBuffer()
		{
			Stopwatch sw = Stopwatch.StartNew();
			myWorldTransform = createWorldTransform();
			myWorldInvTransform = createWorldInverseTransform();
			com.solvaria.interfaces.IGraphics g = CreateDoubleBufferGraphics();
			DrawContext dc = new DrawContext(g, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, true, true, this, this, Zoom, hiddenList);
			if (myIRootSVG != null)
			{
				myIRootSVG.draw(dc);
			}
			myJunctions.draw(dc, true);
			if (IsPixelRenderer)
			{
				myLinks.draw(dc, myMovingLinks.Links);
			}
			myMovingLinks.AppendLinks(this.Selection);
			uiState.RaiseComponentMoved();
			if (IsPixelRenderer)
				globalPins.drawRuntimeFlagOverlay(dc);
			g.Dispose();
		}

        bool IsMoveSetup = false;
		/// <summary>
		/// The undo step is opened before anything moves, so one Undo reverts the whole drag.
		/// </summary>
		public void MoveBegin(bool isRIghtButtonDown)
		{
			UndoManager.UndoSnapshot();
			_movePending = true;
			_moveRightButton = isRIghtButtonDown;
			// For the pixel renderer the move is set up here. The vector renderer sets it up
			// in draw() through _movePending, against the graphics it is given.
			if (IsPixelRenderer)
			{
				DoMoveBegin(null, isRIghtButtonDown);
				InvokeDrawDoubleBufferToScreen();
			}
			else
			{
				InvokeDraw(true);
			}
		}

		/// <summary>
		/// Resets the move totals. Unless a paste just happened, pins and link ends are re-snapped
		/// first. Locked parts are removed from the selection before the moving and not-moving sets
		/// are built. The not-moving scene is painted into the background (pixel) or into g
		/// (vector) and copied to the double buffer, then the moving layer is drawn.
		/// </summary>
		public void DoMoveBegin(com.solvaria.interfaces.IGraphics g, bool group)
		{
			MoveDY = 0;
			MoveDX = 0;
			Rectangles dirtyRects = new Rectangles();
			new dxRECT(uiState.ScreenRectangle);
			if (!selectionPasted)
			{
				globalPins.RefreshPinSnapCoords(this);
				myLinks.resolveSnapToPins(this, true);
			}
			selectionPasted = false;
			mySelectedObjects.RemoveLockedComponents();
			makeMoveBuildList();
			drawBackgroundNotMoving(g);
			copyBackgroundToDoubleBuffer();
			// A zero delta with snap-to-pin moves the selection only by its grid offset, so it
			// starts the drag aligned. A first pin at world x 100 shifts by -2 to 98.
			createDirtyRectanglesAndMoveComponents(dirtyRects, 0, 0, getScaledGrid(), group, true);
			drawMovedComponentsOntoBuffer();
		}
		private dxRECT BeginDraw()
		{
			return null;
		}


		public bool IsMoving
		{
			get { return isMoving_; }
		}

		/// <summary>
		/// Lets each selected link finish its move, clears the moving marks and moving link set,
		/// and re-resolves link ends against pins. Then it clears the pending move so the next draw
		/// does a full repaint.
		/// </summary>
		public void MoveEnd()
		{
			isMoving_ = false;
			foreach (ZalraTro.Interfaces.IDXRenderable r in mySelectedObjects.getSelectedObjects)
			{
				if (r is dxLink)
				{
					((dxLink) r).MoveEnd(this);
				}
			}
			if (mySelectedObjects != null)
			{
				mySelectedObjects.markAsNotMoving();
			}
			if (myMovingLinks != null)
			{
				myMovingLinks.Release();
			}
			if (myLinks != null)
			{
				myLinks.resolveSnapToPins(this, false);
			}
			movingDrawList = null;
			myMovingLinks = null;
			_movePending = false;
			InvokeDraw(false);
		}

		/// <summary>
		/// Distinct "Net" values of every PinNet component, each stored as both key and value.
		/// </summary>
		public Dictionary<string, string> GetNetNames()
		{
			List<com.solvaria.interfaces.IDXComponentCallback> c = Find("com.solvaria.sim.components.Drawing.PinNet");
			Dictionary<string, string> netList = new Dictionary<string, string>();
			foreach (com.solvaria.interfaces.IDXComponentCallback cm in c)
			{
				string net = cm.PropertyValue("Net");
				if (!netList.ContainsKey(net))
				{
					netList.Add(net, net);
				}
			}
			return netList;
		}


		/// <summary>
		/// Combines a translation by the offsets with a scale by Zoom; getScreenRectFromAbsRect
		/// uses it to turn world rectangles into screen rectangles.
		/// </summary>
		private com.solvaria.interfaces.IMatrix createWorldTransform()
		{
			com.solvaria.interfaces.IMatrix newTransform = null;
			com.solvaria.interfaces.IMatrix localMatrix2 = new matrix();
			newTransform = new matrix();
			localMatrix2.setTranslate(XOffset, YOffset);
			newTransform.setScale(Zoom, Zoom);
			return localMatrix2.multiply(newTransform);
		}

		/// <summary>
		/// Built from the negated offsets and 1 / Zoom. Like the forward transform, it is rebuilt
		/// before each draw, so it reflects the view as of the last one.
		/// </summary>
		private com.solvaria.interfaces.IMatrix createWorldInverseTransform()
		{
			com.solvaria.interfaces.IMatrix newTransform = null;
			newTransform = new matrix();
			com.solvaria.interfaces.IMatrix localMatrix2 = new matrix();
			newTransform.setTranslate(-XOffset, -YOffset);
			localMatrix2.setScale(1 / Zoom, 1 / Zoom);
			return localMatrix2.multiply(newTransform);
		}

		public void moveToBack(string groupId)
		{
		}

		public com.solvaria.interfaces.IBitmap DoubleBuffer
		{
			get { return myDDDoubleBuffSurf; }
		}

		public bool WaitDraw
		{
			get { return waitingForDraw; }
			set { waitingForDraw = value; }
		}

		/// <summary>
		/// Fills a fixed 3000 by 2000 area with the background brush, so BackgroundColor must have
		/// been set. Lines are 14 * Zoom apart and start at (offset % 14) * Zoom, which keeps them
		/// on world multiples of 14. With XOffset -20 at zoom 2 they start at -12 and fall at 16,
		/// 44 and so on, which is world x 28 at 16.
		/// </summary>
		private void RenderGridLine(com.solvaria.interfaces.IGraphics g)
		{
			g.FillRectangle(ptyBackgroundColorBrush, 0, 0, 3000, 2000);

				int endY = 2000;
				int endX = 3000;
				com.solvaria.interfaces.IPen pen = g.createPen(GridColor, 1.0);
				double gridSize = Zoom * 14;
				double StartLine = (XOffset % 14) * Zoom;
				double currentXOffset = StartLine;
				int count = 0;
				while (currentXOffset < endX)
				{
					count++;
					g.DrawLine(pen, Convert.ToInt32(currentXOffset), 0, Convert.ToInt32(currentXOffset), endY);
					currentXOffset += gridSize;
				}
				double currentYOffset = (YOffset % 14) * Zoom;
				while (currentYOffset < endY)
				{
					count++;
					g.DrawLine(pen, 0, Convert.ToInt32(currentYOffset), endX, Convert.ToInt32(currentYOffset));
					currentYOffset += gridSize;
				}
				pen.Dispose();
		}
		/// <summary>
		/// Skipped entirely when DrawGrid is set to false.
		/// </summary>
		private void renderGrid(com.solvaria.interfaces.IGraphics g)
		{
			if (drawGrid_)
				RenderGridLine(g);
		}

		/// <summary>
		/// Redraws pin flags on a fresh overlay mark using the transforms from the last draw.
		/// </summary>
		private void GenerateSuggestions(com.solvaria.interfaces.IGraphics g)
		{
            g.MarkOverlay();
            DrawContext dc = new DrawContext(g, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, true, true, this, this, Zoom, hiddenList);
			try
			{
				globalPins.drawRuntimeFlagOverlay(dc);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Vector-mode overlay: clears and re-marks the overlay, then draws pin flags, moving
		/// links, the link being drawn, the crosshair and the selection shifted by dx, dy. The
		/// rubber-band window goes on top. Skipped in runtime mode.
		/// </summary>
		private void drawXAMLOverlay(com.solvaria.interfaces.IGraphics g, double dx, double dy)
		{
			if (RuntimeMode)
				return;
            Stopwatch sw = Stopwatch.StartNew();
			g.ClearOverlay();
			g.MarkOverlay();
			DrawContext dc = new DrawContext(g, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, true, true, this, this, Zoom, hiddenList);
			try
			{
				globalPins.drawRuntimeFlagOverlay(dc);
			}
			catch (System.Exception)
			{
			}
			if (myMovingLinks != null)
			{
				myLinks.draw(dc, myMovingLinks.Links);
			}
			if (myDynamicLink != null)
			{
				myDynamicLink.drawDX(g, dc);
			}
			if (myCrossHair != null)
			{
				myCrossHair.drawhDC(g, myWorldTransform, this);
			}
			if (mySelectedObjects != null)
			{
                mySelectedObjects.draw(this, g, dx, dy);
			}
			if (myWindow != null)
			{
				g.DrawRectangle(g.PensDarkRed, myWindow.x1, myWindow.y1, (int) (myWindow.width), (int) (myWindow.Height));
			}
			sw.Stop();
		}

		/// <summary>
		/// Asks the next indirect draw only to present the double buffer (pixel) or redraw the
		/// overlay (vector), without a full repaint.
		/// </summary>
		public void InvokeDrawDoubleBufferToScreen()
		{
            processingDraw = true;
			doubleBufferReadyFlag = true;
			uiState.Dirty();
		}

		/// <summary>
		/// Adds the mouse delta, in world units, to the remainder and turns it into whole grid
		/// steps once it passes half a step. At zoom 1 with grid 14, dx 9 gives remainder 9 &gt; 7,
		/// so one 14-unit step with -5 left over. A following dx 3 leaves -2 and no step. With no
		/// step the method returns without redrawing.
		/// </summary>
		public void move(int dx, int dy, bool groupmove)
		{
			isMoving_ = true;
			double xMoveValue = 0;
			double yMoveValue = 0;
			double moveGridWidth = 0;
			double moveGridHeight = 0;
			Rectangles dirtyRects = new Rectangles();
			myMoveDx += Convert.ToDouble(dx) / Zoom;
			myMoveDy += Convert.ToDouble(dy) / Zoom;
			moveGridWidth = ScaleGridX * getScaledGrid();
			moveGridHeight = ScaleGridY * getScaledGrid();
			while (myMoveDx > moveGridWidth / 2)
			{
				xMoveValue += moveGridWidth;
				myMoveDx -= moveGridWidth;
			}
			while (myMoveDx < -moveGridWidth / 2)
			{
				xMoveValue -= moveGridWidth;
				myMoveDx += moveGridWidth;
			}
			while (myMoveDy > moveGridHeight / 2)
			{
				yMoveValue += moveGridHeight;
				myMoveDy -= moveGridHeight;
			}
			while (myMoveDy < -moveGridHeight / 2)
			{
				yMoveValue -= moveGridHeight;
				myMoveDy += moveGridHeight;
			}
			if (xMoveValue == 0 && yMoveValue == 0)
				return;
			// Built with the transforms from the last draw and used only to paint the moving
			// links.
			DrawContext dc = new DrawContext(this, myWorldTransform, myWorldInvTransform, true);
			createDirtyRectanglesAndMoveComponents(dirtyRects, xMoveValue, yMoveValue, getScaledGrid(), groupmove, false);
			try
			{
				// Pixel mode restores the background and paints the moving layer; vector mode only
				// notifies uiState, because draw renders the overlay.
				if (IsPixelRenderer)
				{
					copyBackgroundToDoubleBuffer();
					drawMovedComponentsOntoBuffer();
				}
				else
				{
					uiState.RaiseComponentMoved();
				}
				if ((myMovingLinks != null) && IsPixelRenderer)
				{
                    com.solvaria.interfaces.IGraphics g = GX.createGraphicsFromImage(myDDDoubleBuffSurf);
					myMovingLinks.draw(g, dc);
					g.Dispose();
				}
				InvokeDrawDoubleBufferToScreen();
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// True when delta operations are queued; unrelated to the Dirty property.
		/// </summary>
		public bool IsDirty()
		{
			if (null == drawListUpdates)
			{
				return false;
			}
			else
			{
				return drawListUpdates.Count != 0;
			}
		}

		/// <summary>
		/// Swaps the queue out under the lock, so operations added during processing wait for the
		/// next draw. Formats: ["drawOverlay"]; [graphics, "visible", bool]; [graphics,
		/// "translate", double, double]; [graphics, "rotate", int]; [brush, color]. An IDirty
		/// target whose Dirty() returns true is queued again.
		/// </summary>
		private void RenderDelta(com.solvaria.interfaces.IGraphics g)
		{
			List<object[]> updates = null;
			lock (drawListUpdatesLock)
			{
				updates = drawListUpdates;
				drawListUpdates = new List<object[]>();
			}
			foreach (object[] arr in updates)
			{
				object target = arr[0];
				if (target is string)
				{
					if ((string)target == "drawOverlay")
						drawXAMLOverlay(g, 0, 0);
				}
				else
					if (target is com.solvaria.interfaces.IGraphics)
					{
						string method = (string)arr[1];
						if (method == "visible")
						{
							((com.solvaria.interfaces.IGraphics)target).Visible = (bool)arr[2];
						}
						else
							if (method == "translate")
							{
								double dx = (double)arr[2];
								double dy = (double)arr[3];
								((com.solvaria.interfaces.IGraphics)target).TranslateTransform((float)dx, (float)dy);
							}
							else
								if (method == "rotate")
								{
									int angle = (int)arr[2];
									((com.solvaria.interfaces.IGraphics)target).RotateTransform(angle);
								}
					}
					else
						if (target is com.solvaria.interfaces.IBrush)
						{
							((com.solvaria.interfaces.IBrush)target).Color = (com.solvaria.interfaces.IColor)arr[1];
						}
						else
							if (target is com.solvaria.interfaces.IDirty && ((com.solvaria.interfaces.IDirty)target).Dirty())
							{
								// Queued in the new list, so the next draw sees pending updates
								// and runs RenderDelta again.
								lock (drawListUpdatesLock)
								{
									drawListUpdates.Add(arr);
								}
							}
			}
			uiState.RaiseDisplayRefreshed();
		}

		public void RefreshSelected()
		{
			_movePending = true;
			IsMoveSetup = false;
		}


		/// <summary>
		/// Chooses one path in order: queued delta updates; presenting the ready buffer or overlay
		/// when not direct and no full repaint was asked for; one-time move setup while a move is
		/// pending; otherwise a full repaint in one or two passes.
		/// </summary>
		public void draw(com.solvaria.interfaces.IGraphics g, bool direct)
		{
			if (drawListUpdates != null && drawListUpdates.Count > 0)
			{
				RenderDelta(g);
				processingDraw = false;
				return;
			}
			if (!direct && !drawFullFlag && doubleBufferReadyFlag)
			{
				drawCounter++;
				if (IsPixelRenderer)
				{
					g.DrawImage(myDDDoubleBuffSurf, 0, 0);
				}
				else
				{
					drawXAMLOverlay(g, 0, 0);
				}
				doubleBufferReadyFlag = false;
				isDirty = false;
                processingDraw = false;
                return;
			}
			else
			{

				// While a move is pending, any draw reaching here returns without repainting. The
				// first one clears g, draws the grid and runs DoMoveBegin against g, then hands
				// the moving draw list to the overlay. IsMoveSetup keeps this to once until
				// RefreshSelected or a full repaint resets it.
				if (_movePending)
				{
                    if (!IsMoveSetup)
                    {
                        Stopwatch sw = Stopwatch.StartNew();
                        g.Clear(BackgroundColor);
                        var cw = sw.ElapsedMilliseconds;
                        renderGrid(g);
                        var gw = sw.ElapsedMilliseconds;
                        DoMoveBegin(g, _moveRightButton);
                        var mv = sw.ElapsedMilliseconds;
                        g.DrawMoveOverlay(movingDrawList);
                        var mo = sw.ElapsedMilliseconds;
                        g.MarkOverlay();
                        var md = sw.ElapsedMilliseconds;
                        IsMoveSetup = true;
                        sw.Stop();
                        IsMoveSetup = true;
                    }
                    processingDraw = false;
                    return;
				}
				IsMoveSetup = false;
				processingDraw = true;
				// Zoom fit needs a first pass to measure the bounding rectangle. Snapping needs
				// one to resolve link ends; the second pass draws the result.
				int passCount = 1;
				if (doZoomFit_ || doSnap_)
					passCount = 2;
				try
				{
					{
						for (int p = 1; p <= passCount; p++)
						{
							// Resetting to origin at zoom 1 makes the measured screen bounds equal
							// the world extents that doZoomFit converts with absRect.
							if (doZoomFit_ && p == 1)
							{
								XOffset = 0;
								YOffset = 0;
								Zoom = 1;
							}
							PerformanceProfile.start();
							// Indirect draws reallocate the buffers if the window size changed.
							if (!direct)
							{
								new dxRECT(uiState.ScreenRectangle);
								initialise();
							}
							globalCurrentFrameInstance = null;
							globalCurrentFrameStack = new ObjectStack();
							myWorldTransform = createWorldTransform();
							myWorldInvTransform = createWorldInverseTransform();
							new dxRECT(uiState.ScreenRectangle);
							com.solvaria.interfaces.IGraphics localg = null;
							// Direct draws go into the caller's canvas. Indirect pixel draws
							// compose in the double buffer, and indirect vector draws use g
							// itself.
							if (direct)
							{
								localg = g;
							}
							else
							{
								if (IsPixelRenderer)
								{
									localg = g.createGraphicsFromImage(myDDDoubleBuffSurf);
								}
								else
								{
									localg = g;
								}
							}

							if (IsPixelRenderer)
							{
								if (myGradientSurf != null)
								{
									localg.DrawImage(myGradientSurf, 0, 0);
								}
								else
								{
									if (direct)
									{
										localg.Clear(g.ColorWhite);
									}
									else
									{
										localg.Clear(BackgroundColor);
										renderGrid(localg);
									}
								}
							}
							else
							{
								localg.Clear(BackgroundColor);
								if (!direct)
								{
									renderGrid(localg);
								}
							}
							// Decorations are configured once, until initialise clears
							// linkConfigured on a resize.
							if (drawLinks_ && decorateLinks && !linkConfigured)
							{
								linkConfigured = true;
								dxLink.ConfigureDecorations();
							}
							DrawContext dc = new DrawContext(localg, myWorldTransform, myWorldInvTransform,
								myDoubleBuffRECT, false, true, this, this, Zoom, hiddenList);
							dc.DrawMoving = ptyDrawMovingOverride;
							dc.direct = direct;
							// On the links' first draw or in overlay mode, components go down
							// first and links on top; otherwise links are drawn first and
							// components cover them.
							if ((myLinks.FirstDraw == true) || overlayLinks_)
							{
								if (myIRootSVG != null)
								{
									// The root's draw returns its screen bounding rectangle, which
									// doZoomFit uses after the first pass.
									myBoundingRectangle = myIRootSVG.draw(dc);
								}

								if (drawLinks_)
									myLinks.draw(localg, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, false, true, this, hiddenList);
							}
							else
							{
								if (drawLinks_)
									myLinks.draw(localg, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, false, true, this, hiddenList);
								if (myIRootSVG != null)
								{
									myBoundingRectangle = myIRootSVG.draw(dc);
								}
							}
							if (drawLinks_)
							{
								myJunctions.draw(dc, false);
								globalPins.drawRuntimeFlagOverlay(dc);
							}
							//draw selection
							if (IsPixelRenderer && (mySelectedObjects != null))
							{
                                mySelectedObjects.draw(this, localg, 0, 0);
							}
							// Indirect draws add the highlight sprite, then blit the double buffer
							// to g, then release the buffer graphics.
							if (!direct)
							{
								if (drawHightlight)
								{
									highlightSprite.draw(highlightRect.Rectangle, localg);
								}
								if ((myDDDoubleBuffSurf != null) && (g != null))
								{
									g.DrawImage(myDDDoubleBuffSurf, 0, 0);
								}
								if (IsPixelRenderer)
									localg.Dispose();
							}
							// In link mode the finished frame is saved as the background, which
							// LinkTrace and LinkCrossHair restore before drawing.
							if (uiState.IsLinkMode)
							{
								copyDoubleBufferToBackground();
							}
							PerformanceProfile.report();
							myRenewed = false;
							if (doZoomFit_)
							{
								doZoomFit();
								doZoomFit_ = false;
							}
							// A direct draw returns here with doSnap_ still set and skips the
							// state resets below.
							if (doSnap_)
							{
								myLinks.resolveSnapToPins(this, true);
								if (direct)
									return;
								doSnap_ = false;
							}
							if (!direct)
								g.MarkOverlay();
						}
					}
					doZoomFit_ = false;
				}
				catch (System.Exception)
				{
				}
				// Runs after every full repaint, even when an exception was swallowed above.
				waitingForDraw = false;
				isDirty = false;
				processingDraw = false;
				drawFullFlag = false;
				doubleBufferReadyFlag = false;
				uiState.RaiseDisplayRefreshed();
			}
		}
		/// <summary>
		/// In pixel mode g is replaced by graphics over the background surface, which is first
		/// filled with the gradient or the background and grid. In vector mode g is drawn into
		/// directly. The root, junctions and not-moving links are then painted, so
		/// makeMoveBuildList must have run first.
		/// </summary>
		public void drawBackgroundNotMoving(com.solvaria.interfaces.IGraphics g)
		{
			myWorldTransform = createWorldTransform();
			myWorldInvTransform = createWorldInverseTransform();
			if (IsPixelRenderer)
			{
				g = GX.createGraphicsFromImage(myDDBackgroundSurf);
				if (myGradientSurf != null)
				{
					g.DrawImage(myGradientSurf, 0, 0);
				}
				else
				{
					g.Clear(BackgroundColor);
					renderGrid(g);
				}
			}
			DrawContext dc = new DrawContext(g, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, false, true, this, this, Zoom, hiddenList);
			if (myIRootSVG != null)
			{
				myIRootSVG.draw(dc);
			}
			myJunctions.draw(dc, false);
			myLinks.draw(dc, myNotMovingLinks);
			if (IsPixelRenderer)
				g.Dispose();
		}

		private void BuildDirtyComponents(Rectangles dirtyRects, int xoffset, int yOffset)
		{
		}

		private void DrawDirtyComponents(int xoffset, int yOffset)
		{
		}



		public void reset_Renamed()
		{
			XOffset = 0;
			YOffset = 0;
		}

		/// <summary>
		/// Adds to the totals since beginScroll and sets each offset to the saved value plus total
		/// / Zoom, snapped. Saved -100 with a total of 30 at zoom 2 gives -85; grid 7 leaves
		/// remainder -1, so the offset becomes -84.
		/// </summary>
		public void scroll(float dx, float dy)
		{
			Rectangles dirtyRects = new Rectangles();
			myxScroll += dx;
			myyScroll += dy;
			XOffset = snapToScaledGrid(mySaveXOffset + myxScroll / Zoom, Zoom);
			YOffset = snapToScaledGrid(mySaveYOffset + myyScroll / Zoom, Zoom);
			uiState.RaiseOriginChanged();
			InvokeDraw(false);
		}

		public void setPCBMode(int gridSize)
		{

		}

		/// <summary>
		/// Screen to world: at zoom 2 with XOffset -50, screen 300 maps to 200, and getScreenX(200)
		/// maps back to 300.
		/// </summary>
		public double getAbsX(double screenX)
		{
			return (screenX / Zoom - XOffset);
		}
		public double getAbsY(double screenY)
		{
			return (screenY / Zoom - YOffset);
		}
		public double getScreenX(double AbsX)
		{
			return ((AbsX + XOffset) * Zoom);
		}
		public double getScreenY(double Absy)
		{
			return ((Absy + YOffset) * Zoom);
		}

		/// <summary>
		/// Starts a rubber-band window at the world point. In pixel mode the current buffer is
		/// saved as the background so resizeWindow can restore it before each redraw of the window.
		/// </summary>
		public bool beginWindow(double x, double y)
		{
			myState = STATE_CREATING_WINDOW;
			myWindow = new dxWindow();
			myWindow.constructor(getAbsX(x), getAbsY(y), getAbsX(x), getAbsY(y), this);
			if (IsPixelRenderer)
			{
				copyDoubleBufferToBackground();
				com.solvaria.interfaces.IGraphics g = GX.createGraphicsFromImage(myDDDoubleBuffSurf);
				myWindow.draw(g, XOffset, YOffset, Zoom);
				g.Dispose();
				InvokeDrawDoubleBufferToScreen();
			}

			return true;
		}
		public void beginScroll()
		{
			myxScroll = 0;
			myyScroll = 0;
			mySaveYOffset = YOffsetActual;
			mySaveXOffset = XOffsetActual;
			myLastXScroll = 0;
			myLastYScroll = 0;
		}

		/// <summary>
		/// Needs a window from beginWindow; the far corner follows the point.
		/// </summary>
		public bool resizeWindow(int x, int y)
		{
			myWindow.resize(getAbsX(x), getAbsY(y));

			if (IsPixelRenderer)
			{
				copyBackgroundToDoubleBuffer();
				com.solvaria.interfaces.IGraphics g = GX.createGraphicsFromImage(myDDDoubleBuffSurf);
				myWindow.draw(g, XOffset, YOffset, Zoom);
				g.Dispose();
			}
			InvokeDrawDoubleBufferToScreen();
			return true;
		}

		/// <summary>
		/// Drops the window; selectWindow reads myWindow, so it has to run before this.
		/// </summary>
		public void endWindow(int x, int y)
		{
			myWindow = null;

			if (IsPixelRenderer)
			{
				try
				{
					myState = STATE_NONE;
					InvokeDraw(false);
				}
				catch (System.Exception)
				{

				}
			}
			else
			{
				InvokeDrawDoubleBufferToScreen();
			}
		}

		public void zoomwindow()
		{
		}

		/// <summary>
		/// Halves or doubles the zoom unless the result leaves 0.01 to 100. Offsets are unchanged,
		/// so the world point at the top-left stays put.
		/// </summary>
		public void ZoomOut()
		{
			if (myzoom_ * 0.5 < 0.01) { return; };
			myRenewed = true;
			myzoom_ = 0.5 * myzoom_;
			InvokeDraw(false);
		}

		public void ZoomIn()
		{
			if (myzoom_ * 2 > 100) { return; };
			myzoom_ = 2 * myzoom_;
			myRenewed = true;
			InvokeDraw(false);
		}

		/// <summary>
		/// A negative distance zooms in and a positive one zooms out, both from the view saved by
		/// beginDynamicZoom.
		/// </summary>
		public void ZoomScrollIn()
		{
			beginDynamicZoom();
			zoomDynamic(-10);
			myRenewed = true;
			InvokeDraw(false);
		}

		public void ZoomScrollOut()
		{
			beginDynamicZoom();
			zoomDynamic(10);
			myRenewed = true;
			InvokeDraw(false);
		}
		/// <summary>
		/// Restores the saved view and builds a window inset by ratio of the view on every side.
		/// The zoom grows by the larger ratio of view size to window size. Unless the origin is
		/// locked, the offsets move so the window's top-left becomes the view origin. A ratio of 0,
		/// or a result outside 0.01 to 100, changes nothing further.
		/// </summary>
		public void zoomRatio(double ratio)
		{
			dxWindow window = new dxWindow();
			double newZoom = 0;
			if (ratio != 0)
			{
				newZoom = myZoomSave;
				XOffset = mySaveXOffset;
				YOffset = mySaveYOffset;
				window.constructor(getAbsX(ratio * myWidth), getAbsY(ratio * myHeight),
					getAbsX((1 - ratio) * myWidth), getAbsY((1 - ratio) * myHeight), this);
				if ((window.width != 0) && (window.Height != 0))
				{
					newZoom = newZoom * Math.Max(myWidth / window.width, myHeight / window.Height);
				}
				if ((newZoom >= 0.01) && (newZoom <= 100))
				{
					if (!myLockOrigin)
					{
						XOffset = XOffsetActual - window.left / newZoom;
						YOffset = YOffsetActual - window.top / newZoom;
					}
					Zoom = newZoom;
					myRenewed = true;
					InvokeDraw(false);
				}
			}
		}
		public void beginDynamicZoom()
		{

			mySaveXOffset = XOffsetActual;
			mySaveYOffset = YOffsetActual;
			myZoomSave = ZoomVirtual;
		}

		/// <summary>
		/// Turns a pixel distance into a fraction of the view height: 10 on a 500-pixel view gives
		/// 0.02. The zoom is reset to the saved one first, so calls during one gesture don't
		/// compound.
		/// </summary>
		public void zoomDynamic(int distance)
		{
			if (myHeight != 0)
			{
				Zoom = myZoomSave;
				zoomRatio(distance / (double)myHeight);
			}
		}
		private dxRECT absRect(dxRECT r)
		{
			return new dxRECT(getAbsX(r.Left), getAbsY(r.Top), getAbsX(r.Right), getAbsY(r.Bottom));
		}
		public void ZoomFit()
		{
			doZoomFit_ = true;
			myRenewed = true;
			InvokeDraw(false);

		}

		/// <summary>
		/// Converts the bounding rectangle to world units and fits the tighter axis with a 5
		/// percent margin, aligning that axis to the edge and centring the other. In a 1000 by 500
		/// view a 200 by 50 box at (40, 10) gives z1 4.75 and z2 9.5. So XOffset is -40 and YOffset
		/// is -10 + (500 / 4.75 - 50) / 2, about 17.6. A box with zero width or height leaves the
		/// view unchanged.
		/// </summary>
		private void doZoomFit()
		{
			dxRECT r = null;

			double z1 = 0;
			double z2 = 0;
			r = absRect(myBoundingRectangle);
			if ((r.Right - r.Left != 0) && (r.Bottom - r.Top != 0))
			{
				z1 = 0.95 * (myWidth / r.Width);
				z2 = 0.95 * (myHeight / r.Height);
				if (z1 < z2)
				{
					Zoom = z1;
					XOffset = -r.Left;
					YOffset = -r.Top + ((myHeight / Zoom) - (r.Bottom - r.Top)) / 2;
				}
				else
				{
					Zoom = z2;
					XOffset = -r.Left + ((myWidth / Zoom) - (r.Right - r.Left)) / 2;
					YOffset = -r.Top;
				}
			}
			myRenewed = true;
			doZoomFit_ = false;
		}

		public void ZoomOrigin()
		{
			XOffset = 0;
			YOffset = 0;
			myzoom_ = 1;
			myRenewed = true;
			InvokeDraw(false);
		}

		/// <summary>
		/// Resets the move remainder and collects hits from junctions, then links, then the root.
		/// With quickExit the first group that hits ends the search, so junctions win over links
		/// and links over components.
		/// </summary>
		public bool pick(int x, int y, bool quickExit)
		{
			myMoveDx = 0;
			myMoveDy = 0;
			myLastPickList = new List<ZalraTro.Interfaces.IDXRenderable>();
			myLastPickLookup = new Dictionary<string, ZalraTro.Interfaces.IDXRenderable>();
			if (quickExit && (myLastPickList.Count > 0))
			{
				return true;
			}
			myJunctions.pick(x, y, myLastPickList, myLastPickLookup, this);
			if (quickExit && (myLastPickList.Count > 0))
			{
				return true;
			}
			myLinks.pick(x, y, myLastPickList, myLastPickLookup, this);
			if (quickExit && (myLastPickList.Count > 0))
			{
				return true;
			}
			myIRootSVG.pick(x, y, myLastPickList, myLastPickLookup, this);

			
			return myLastPickList.Count > 0;
		}
		private dxoFrameInstance getPickedObject()
		{
			int pickedObjectId = getTopmostPickedObjectId();
			if (pickedObjectId != -1)
			{
				ZalraTro.Interfaces.IDXRenderable renderable = GraphicObjects.GetRenderableObject(pickedObjectId);
                if (renderable is dxoFrameInstance)
					{
						return (dxoFrameInstance)renderable;
					}
			}
			return null;
		}

		public string getPickedObjectName()
		{
			dxoFrameInstance frame = getPickedObject();
			if (frame == null) { return ""; };
			if (frame.component == null) { return ""; };
			return frame.component.name;

		}

		/// <summary>
		/// Only forwards the event when it is a key-down, in runtime mode, on an already selected
		/// object or in single-click edit mode. Coordinates become unscaled offsets inside the
		/// component's screen rectangle. Returns true when forwarded; returns false when nothing
		/// was picked or the event was held back.
		/// </summary>
		public bool raiseEventForTopmostObject(int x, int y, int eventType, int button)
		{
			bool dirty = false;
			int pickedObjectId = 0;
			dxoFrameInstance frame = null;
			ZalraTro.Interfaces.IDXRenderable renderable = null;
			dxRECT r = null;
			com.solvaria.interfaces.IDXComponentCallback c = null;
			pickedObjectId = getTopmostPickedObjectId();
			if (pickedObjectId != -1)
			{
				if ((eventType == ZalraTroEngine.KEYDOWN_EVENT) || isRuntimMode || mySelectedObjects.isPreviousSelectedSameAsCurrentlySelected() || isEditSingleClickMode)
				{
					renderable = GraphicObjects.GetRenderableObject(pickedObjectId);
					if (renderable is dxoFrameInstance)
					{

						frame = (dxoFrameInstance)renderable;
						r = renderable.getScreenRECT();
						c = frame.component;
						try
						{
							if (c != null)
							{
								// The component receives its current screen rectangle before each
								// event.
								c.setBounds(r.Left, r.Top, r.Width, r.Height);
								switch (eventType)
								{
									case ZalraTroEngine.MOUSE_EVENT_CLICK:

										// Click positions are turned back through the rotation.
										// With rectangle 100,50 to 160,110, zoom 2 and a click at
										// (130, 70), rotation 0 gives (15, 10) and 180 gives (15,
										// 20). Rotation 90 gives (10, 15), and any other rotation
										// sends no click.
										switch (frame.component.Rotation)
										{
											case 0:
												c.Click((int) ((x - r.Left) / Zoom), (int) ((y - r.Top) / Zoom), ((x - r.Left)), ((y - r.Top)), button);
												break;
											case 180:
												c.Click((int) ((r.Right - x) / Zoom), (int) ((r.Bottom - y) / Zoom), (x - r.Left), (y - r.Top), button);
												break;
											case 90:
												c.Click((int) ((y - r.Top) / Zoom), (int) ((r.Right - x) / Zoom), (x - r.Left), (y - r.Top), button);
												break;
											case 270:
												c.Click((int) ((r.Bottom - y) / Zoom), (int) ((x - r.Left) / Zoom), (x - r.Left), (y - r.Top), button);
												break;

										}
										break;
									case ZalraTroEngine.MOUSE_EVENT_MOVE:
										if (moveRelativeMode)
											c.MouseMove((int) ((x - r.Left) / Zoom), (int) ((y - r.Top) / Zoom), (x - r.Left), (y - r.Top), button);
										else
                                            c.MouseMove((int)((x / Zoom)), (int)((y / Zoom)), x, y, button);
                                        break;
									case ZalraTroEngine.MOUSE_EVENT_MOUSEDOWN:
										dirty = c.MouseDown((int) ((x - r.Left) / Zoom), (int) ((y - r.Top) / Zoom), (x - r.Left), (y - r.Top), button);
										break;
									case ZalraTroEngine.MOUSE_EVENT_MOUSEUP:
										c.MouseUp((int) ((x - r.Left) / Zoom), (int) ((y - r.Top) / Zoom), (x - r.Left), (y - r.Top), button);
										break;
									case ZalraTroEngine.KEYPRESS_EVENT:
										c.KeyPressed(x, y);
										break;
									case ZalraTroEngine.KEYDOWN_EVENT:
										// A component refusing the key-down makes the whole call
										// return false at once.
										if (!c.KeyDown(x, y)) { return false; }
										break;
									case ZalraTroEngine.KEYUP_EVENT:
										c.KeyUp(x, y);
										break;

								}
							}
						}
						catch (System.Exception)
						{
						}
					}
					// Only a mouse-down can set dirty; outside runtime mode it also reports a
					// circuit change and refreshes the overlay.
					if (dirty)
					{
						Dirty = true;
						if (!uiState.RuntimeMode)
						{
							uiState.RaiseCircuitChanged();
							uiState.RefreshOverlay();
							uiState.Dirty();
						}
					}
					return true;
				}
			}
			{
				// A mouse-down that wasn't forwarded still asks for a repaint.
				if (eventType == ZalraTroEngine.MOUSE_EVENT_MOUSEDOWN)
				{
					Dirty = true;
					uiState.Dirty();
				}
			}

			return false;
		}

		/// <summary>
		/// Below zoom 1 the grid is 14. Above that it is 14 / 2^round(log2 zoom), which keeps grid
		/// lines roughly 14 pixels apart: zoom 2 gives 7, zoom 3 gives 3.5 and zoom 1.4 gives 14.
		/// </summary>
		public double getScaledGrid()
		{
			double r = 0;
			if (Zoom < 1)
			{
				r = 14;
			}
			else
			{
				r = 14 / Math.Pow(2, Convert.ToInt32(Math.Log(Zoom) / Math.Log(2)));
			}
			return r;
		}
		public double getScaledGrid(double zoom)
		{
			if (zoom < 1)
			{
				return 14;
			}
			else
			{
				return 14 / Math.Pow(2, Convert.ToInt32(Math.Log(zoom) / Math.Log(2)));
			}
		}
        /// <summary>
        /// Returns the single selected component when the last pick hit anything, not necessarily
        /// the object that was hit.
        /// </summary>
        public com.solvaria.interfaces.IDXComponentCallback getTopmostPickedObject()
		{
			if (getTopmostPickedObjectId() == -1) { return null; };
			List<com.solvaria.interfaces.IDXComponentCallback> selected = getSelectedComponents();
			if (selected.Count == 1)
			{
				return selected[0];
			}
			return null;
		}
		/// <summary>
		/// Returns -1 for no pick. With layout context on, the first junction or net label wins,
		/// else the last hit. Otherwise the hit with the smallest pick weight wins, the earliest on
		/// ties.
		/// </summary>
		public int getTopmostPickedObjectId()
		{
			int ret = 0;
			if (myLastPickList == null)
			{
				ret = -1;
				return ret;
			}

			if (myLastPickList.Count == 0)
			{
				ret = -1;
			}
			else
			{
				if (isLayoutContextEnabled)
				{
					foreach (object obj in myLastPickList)
					{
						if (obj is dxJunction || obj is dxNetLabel)
							return ((ZalraTro.Interfaces.IDXRenderable)obj).getObjectId();
					}
					return myLastPickList[myLastPickList.Count - 1].getObjectId();
				}
				else
				{
                    ZalraTro.Interfaces.IDXRenderable smallest = null;
					int i = 0;
					smallest = myLastPickList[0];
					i = 1;
					while (i < myLastPickList.Count)
					{
						if (myLastPickList[i].getLastPickweight() < smallest.getLastPickweight())
						{
							smallest = myLastPickList[i];
						}
						i = i + 1;
					}
					ret = smallest.getObjectId();
				}
			}
			return ret;
		}

		private dxWindow createWindow(dxRECT r)
		{
			dxWindow w = new dxWindow();
			w.constructorRECT(r, this);
			return w;
		}

		/// <summary>
		/// Rebuilds the hover window only when the topmost id changes; a link supplies its own
		/// window shape.
		/// </summary>
		public void mouseOverSelectionHighlight()
		{
			if (isRuntimMode)
				return;
			int id = 0;
            ZalraTro.Interfaces.IDXRenderable renderable = null;
			id = getTopmostPickedObjectId();
			dxLink lk = null;
			if (id != myMouseOverSelectionLastId)
			{
				mouseOverSelectionUnHighlight();
				myMouseOverSelectionLastId = id;
				renderable = GraphicObjects.GetRenderableObject(id);
				if (renderable != null)
				{
					if (renderable is dxLink)
					{
						lk = (dxLink)renderable;
						myMouseOverSelectionWindow = lk.createWindow(this);
					}
					else
					{
						myMouseOverSelectionWindow = createWindow(renderable.getScreenRECT());
					}
				}
			}
		}
		public void mouseOverSelectionUnHighlight()
		{
			if (myMouseOverSelectionLastId != -1)
			{
				myMouseOverSelectionLastId = -1;
				myMouseOverSelectionWindow = null;
			}
		}
        private void appendSelection(ZalraTro.Interfaces.IDXRenderable obj)
		{
			if (obj != null)
			{
			    mySelectedObjects.add(obj);
			}
		}
		/// <summary>
		/// These three use the hovered id once and then clear it, so a second call without a new
		/// hover does nothing.
		/// </summary>
		public void mouseOverSelectionSelect()
		{
			if (myMouseOverSelectionLastId != -1)
			{
				ClearSelection();
				appendSelection(GraphicObjects.GetGraphicObject(myMouseOverSelectionLastId));
				myMouseOverSelectionLastId = -1;
			}
		}
		public void mouseOverSelectionAppend()
		{
			if (myMouseOverSelectionLastId != -1)
			{
				appendSelection(GraphicObjects.GetGraphicObject(myMouseOverSelectionLastId));
				myMouseOverSelectionLastId = -1;
			}
		}
		public void mouseOverSelectionToggle()
		{
			if (myMouseOverSelectionLastId != -1)
			{
			    mySelectedObjects.toggle(GraphicObjects.GetGraphicObject(myMouseOverSelectionLastId));
				myMouseOverSelectionLastId = -1;
			}
			InvokeDraw(false);
		}
        /// <summary>
        /// Replaces the Selection object instead of clearing it, so references to the old one keep
        /// its contents.
        /// </summary>
        public void SelectNone()
        {
            mySelectedObjects = new Selection(this);
        }

		/// <summary>
		/// Converts the window to screen space with the transform from the last draw, then collects
		/// hits from the root, links and junctions into the selection. Needs the window from
		/// beginWindow.
		/// </summary>
		public void selectWindow(bool append)
		{
			if (!append)
			{
				mySelectedObjects = new Selection(this);
			}
			else
			{
				mySelectedObjects.SelectionOperator = mySelectedObjects.SelectionOperator | 8;
			}
			mySelectedObjects.SelectionOperator = mySelectedObjects.SelectionOperator | 2;
			myLastPickList = new List<ZalraTro.Interfaces.IDXRenderable>();
			myLastPickLookup = new Dictionary<string, ZalraTro.Interfaces.IDXRenderable>();
			dxRECT r = getScreenRectFromAbsRect(myWindow.getRECT());
			myIRootSVG.pickWindow(r, myLastPickList, myLastPickLookup);
			myLinks.pickWindow(r, myLastPickList, myLastPickLookup);
			myJunctions.pickWindow(r, myLastPickList, myLastPickLookup);
            mySelectedObjects.addAll(myLastPickList);
            myWindow = null;
			myState = STATE_NONE;
			InvokeDraw(false);
		}

		/// <summary>
		/// Before the first draw there is no transform, so an empty rectangle is returned.
		/// </summary>
		public dxRECT getScreenRectFromAbsRect(dxRECT r)
		{
			if (myWorldTransform == null)
			{
				return new dxRECT();
			}
			return new dxRECT(myWorldTransform.computeX(r.Left, r.Top), myWorldTransform.computeY(r.Left, r.Top),
				myWorldTransform.computeX(r.Right, r.Bottom), myWorldTransform.computeY(r.Right, r.Bottom));
		}

		public void ClearSelection()
		{
			mySelectedObjects.clear();
		}
		/// <summary>
		/// Before a turn, as a move begins: the open undo step is closed, the wires' ends stick to
		/// the pins, and the wires on the selected pins are recorded for undo, so one Undo puts the
		/// part and its wires back.
		/// </summary>
		private void RotateBegin()
		{
			UndoManager.UndoSnapshot();
			globalPins.RefreshPinSnapCoords(this);
			myLinks.resolveSnapToPins(this, true);
			foreach (dxLink link in myLinks.dependentsubsetFromPins(mySelectedObjects.getAllSelectedPins(this)))
				link.UndoSnapShot(UndoManager);
		}
		public void rotateLeft()
		{
			if (mySelectedObjects != null)
			{
				RotateBegin();
				mySelectedObjects.rotateLeft();
				InvokeDraw(false);
			}
		}
		public void rotateRight()
		{
			if (mySelectedObjects != null)
			{
				RotateBegin();
				mySelectedObjects.rotateRight();
				InvokeDraw(false);
			}
		}

		public void shrink()
		{
			if (mySelectedObjects != null)
			{
				mySelectedObjects.scale(false);
				InvokeDraw(false);
			}
		}
		public void grow()
		{
			if (mySelectedObjects != null)
			{
				mySelectedObjects.scale(true);
				InvokeDraw(false);
			}
		}
		/// <summary>
		/// Adds a vertex at the crosshair, attached to a pin only when one sits exactly there.
		/// </summary>
		public void LinkAdd()
		{
			double x = 0;
			double y = 0;
			x = myCrossHair.getXCoord;
			y = myCrossHair.getYCoord;
			if (myDynamicLink != null)
			{
				myDynamicLink.AddLink(getAbsX(x), getAbsY(y), globalPins.getExactPinScreenCoords(x, y, this));
			}
		}
		/// <summary>
		/// In breadboard mode the link starts from the closest pin and needs at least one pin to
		/// exist. Otherwise it starts on an exact pin or free at the crosshair. The link is
		/// registered as temporary until LinkEnd.
		/// </summary>
		public void LinkBegin(string color, int width, int shape)
		{
			double x = myCrossHair.getXCoord;
			double y = myCrossHair.getYCoord;
			if (myBreadboardMode)
			{
				if (globalPins.Count > 0)
				{
					myDynamicSrcPin = globalPins.getClosestPin(x, y);
					myDynamicLink = new dxLink(this, getAbsX(x), getAbsY(y), x, y, myDynamicSrcPin, myDynamicSrcPin, color, shape, Zoom, width);
				}
			}
			else
			{
				myDynamicSrcPin = globalPins.getExactPinScreenCoords(x, y, this);
				if (myDynamicSrcPin == null)
				{
					myDynamicLink = new dxLink(this, getAbsX(x), getAbsY(y), color, width, shape, Zoom);
				}
				else
				{
					myDynamicLink = new dxLink(this, getAbsX(x), getAbsY(y), x, y, myDynamicSrcPin, myDynamicSrcPin, color, shape, Zoom, width);
				}
			}
			if (myDynamicLink != null)
			{
				myLinks.AddTemporaryLink(myDynamicLink);
			}
		}
		public double snapAbsX(double v)
		{
			return snapToScaledGrid(getAbsX(v), Zoom);
		}
		public double snapAbsY(double v)
		{
			return snapToScaledGrid(getAbsY(v), Zoom);
		}

		/// <summary>
		/// Snaps to the grid for the larger of the given and current zoom, rounding halves down.
		/// For negative values C#'s % keeps the sign, so Dx is never above half and the value moves
		/// toward zero. With grid 14, -20 gives -14, -10 gives 0 and 11 gives 14.
		/// </summary>
		public double snapToScaledGrid(double v, double zoom_)
		{
			double gridSize = 0;
			double Dx = 0;
			gridSize = getScaledGrid(Math.Max(zoom_, Zoom));
			Dx = (v % gridSize);
			if (Dx == 0) { return v; };
			if (Dx > (gridSize / 2))
			{
				return v - Dx + gridSize;
			}
			else
			{
				return v - Dx;
			}
		}

		public void ClearSurface()
		{
		}
		/// <summary>
		/// Restores the saved background and draws the crosshair at the new point, without asking
		/// for the buffer to be presented.
		/// </summary>
		public void LinkCrossHair(int x, int y)
		{
			if (myCrossHair == null)
				return;
            copyBackgroundToDoubleBuffer();
			myCrossHair.setCoords(getAbsX(x), getAbsY(y));
			{
				com.solvaria.interfaces.IGraphics g = CreateDoubleBufferGraphics();
				myCrossHair.drawhDC(g, myWorldTransform, this);
                g.Dispose();
			}
		}
		public void copyDoubleBufferToBackground()
		{
			if (myDDBackgroundSurf != null)
			{
				com.solvaria.interfaces.IGraphics g = GX.createGraphicsFromImage(myDDBackgroundSurf);
				g.DrawImage(myDDDoubleBuffSurf, 0, 0);
				g.Dispose();
			}
		}
		public void copyBackgroundToDoubleBuffer()
		{
			if (IsPixelRenderer && (myDDDoubleBuffSurf != null))
			{
				com.solvaria.interfaces.IGraphics g = GX.createGraphicsFromImage(myDDDoubleBuffSurf);
				g.DrawImage(myDDBackgroundSurf, 0, 0);
				g.Dispose();
			}
		}

		/// <summary>
		/// Restores the background and moves the dynamic link's end to the crosshair's world point,
		/// truncated to integers. It then draws the link, crosshair and pin flags and records the
		/// link's pins as linked in the selection. Finally it asks for the buffer to be presented.
		/// </summary>
		public void LinkTrace()
		{
			dxoPin p = null;
			int x = 0;
			int y = 0;
			copyBackgroundToDoubleBuffer();
			x = (int) getAbsX(myCrossHair.getXCoord);
			y = (int) getAbsY(myCrossHair.getYCoord);
			if (myDynamicLink != null)
			{
				myDynamicLink.SetEndCoord(x, y);
			}

			if (myDynamicLink != null)
			{
				com.solvaria.interfaces.IGraphics g = CreateDoubleBufferGraphics();
				DrawContext dc = new DrawContext(g, myWorldTransform, myWorldInvTransform, myDoubleBuffRECT, true, true, this, this, Zoom, hiddenList);
				myDynamicLink.drawDX(g, dc);
				myCrossHair.drawhDC(g, myWorldTransform, this);
				uiState.RaiseComponentMoved();
                this.Selection.ClearLinkedPins();
                this.Selection.AddLinks(myDynamicLink.LinkedPins());
				globalPins.drawRuntimeFlagOverlay(dc);
                g.Dispose();
			}
			if (p != null)
				((ZalraTro.Interfaces.IDXRenderable)p).destructor();
			InvokeDrawDoubleBufferToScreen();
		}

		/// <summary>
		/// Forces the next draw down the full-repaint path by setting drawFullFlag.
		/// </summary>
		public void InvokeDraw(bool moving)
		{
			drawFullFlag = true;
            processingDraw = true;
            uiState.Dirty();
		}

		/// <summary>
		/// Keeps the link only when its length is above 2; shorter ones, such as a click without a
		/// drag, are removed.
		/// </summary>
		public void LinkEnd(int x, int y)
		{
			if (myDynamicLink != null)
			{
				if (myDynamicLink.Length() > 2)
				{
					myDynamicLink.EndLink();
					myLinks.FinaliseLink(myDynamicLink);
				}
				else
				{
					myLinks.removeLink(myDynamicLink);
				}
				myDynamicLink = null;
			}
		}
		private int addLink(pinRef SrcPin, pinRef dstPin, string color, int shape, int width)
		{
			return myLinks.createLink(SrcPin, dstPin, shape, color, true, width);
		}

		public void ClearRuntimeFlags()
		{
			if (uiState.OpenBELNONORModel != null)
			{
				foreach (com.solvaria.interfaces.IOpenBELNONORVoltage v in uiState.OpenBELNONORModel.Voltages)
				{
					v.RuntimeFlags = 0;
				}
			}
		}

		/// <summary>
		/// Resolves both ends to pins and silently does nothing if either is missing; the link is
		/// red, shape 0, width 1.
		/// </summary>
		public void appendLink(object src, int srcPin, object dst, int dstPin, bool pickable)
		{
			pinRef srcP = globalPins.matchPin(this, src, srcPin);
			pinRef dstP = globalPins.matchPin(this, dst, dstPin);
			if ((srcP != null) && (dstP != null))
				myLinks.createLink(srcP, dstP, 0, "red", pickable, 1);
		}

		public void appendLink(double[] coords, pinRef src, pinRef dst)
		{
			myLinks.createLink(coords, src, dst,Zoom);
		}

		public Dictionary<string, pinRef> Pins
		{
			get
			{
				return globalPins.Pins;
			}
		}

		public void deleteLinks(com.solvaria.interfaces.IColor color)
		{
			myLinks.deleteOnColor(color);
		}
		public void deleteAllLinks()
		{
			myLinks.deleteAll();
		}
		public int Cleanup()
		{
			return myLinks.deleteUnlinked();
		}
		public void deleteLinks(string color)
		{
			deleteLinks(GX.getSVGColor(color));
		}

		public bool editSelectedLinksShape(int shape)
		{
			bool ok = false;
			if (mySelectedObjects == null)
			{
				ok = false;
			}
			else
			{
				ok = mySelectedObjects.editSelectedLinksShape(shape);
			}
			return ok;
		}

		public bool IsAnyLinksSelected
		{
			get
			{
				if (mySelectedObjects == null) { return false; };
				return mySelectedObjects.Selected<dxLink>().Count > 0;
			}
		}

		public bool editSelectedLinksColor(string color)
		{
			if (mySelectedObjects == null)
				return false;
			return mySelectedObjects.EditSelectedLinksColor(color);
		}

		public bool editSelectedLinksWidth(int w)
		{
            if (mySelectedObjects == null)
            {
                return false;
            }
            return mySelectedObjects.editSelectedLinksWidth(w);
		}

		/// <summary>
		/// Widens the selection to its dependents, then deletes root components with undo, links
		/// and junctions. The selection is replaced by a new empty one and link ends are
		/// re-resolved. The final repaint runs the extra snap pass.
		/// </summary>
		public void delete()
		{
			if (mySelectedObjects != null)
			{
				if (!mySelectedObjects.IsEmpty)
				{
					mySelectedObjects.extendSelectionToDependents(myLinks);
					myRootSVG.DeleteSelection(UndoManager,mySelectedObjects.SelectedRootComponents());
					myLinks.Delete(mySelectedObjects.Selected<dxLink>());
					myJunctions.Delete(mySelectedObjects.Selected<dxJunction>());
					mySelectedObjects = new Selection(this);
					myLinks.resolveSnapToPins(this, false);
					drawWithSnap();

				}
			}

		}

		public void drawWithSnap()
		{
			doSnap_ = true;
			InvokeDraw(false);
		}

		public bool DrawLinks
		{
			set { drawLinks_ = value; }
		}

		public bool DrawGrid
		{
			set { drawGrid_ = value; }
		}

		public void drawDirect(com.solvaria.interfaces.IGraphics canvas)
		{
			draw(canvas, true);
		}

		/// <summary>
		/// Adds matching instances to the current selection without clearing it first, so anything
		/// already selected is deleted too.
		/// </summary>
		public void deleteComponents(List<com.solvaria.interfaces.IDXComponentCallback> components)
		{
			foreach (ZalraTro.Interfaces.IDXRenderable renderable in myRootSVG.getRenderables())
			{
				if (renderable is dxoFrameInstance)
				{
					dxoFrameInstance ren = (dxoFrameInstance)renderable;
					if (components.Contains(ren.component))
					{
						mySelectedObjects.add(ren);
					}
				}
			}
			delete();
		}

		public void setDrawingSheet(com.solvaria.interfaces.IopenBELNONORXmlNode xml)
		{

			myRootSVG.setDrawingSheet(xml);
		}

		public void addPinsToDef(com.solvaria.interfaces.IopenBELNONORXmlNode xml)
		{
		}
		public void generateNetlist()
		{
		}
		public string getNetSVG(int tabDepth, bool snapshot)
		{
			return myLinks.exportSVG(tabDepth, snapshot) + myJunctions.exportSVG(tabDepth);
		}

		/// <summary>
		/// Collects one component's pins for MapComponentsToBoard. pinOne is the first pin whose
		/// partner has number 1, and the rest go in a list. Xml writes pinOne's index first, then
		/// the others after commas: indices 3, 5 and 7 give "3,5,7". Without pinOne the list starts
		/// with a comma, and PinNet components write nothing.
		/// </summary>
		public class MappedComponent
		{
			public MappedComponent(com.solvaria.interfaces.IDXComponentCallback c)
			{
				component = c;
			}

			List<pinRef> pins = new List<pinRef>();
			com.solvaria.interfaces.IDXComponentCallback component;
			pinRef pinOne;
			public void addPin(pinRef boardPin, pinRef componentPin)
			{
				if ((pinOne == null) && (componentPin.PinNumber == 1))
				{
					pinOne = boardPin;
				}
				else
				{
					pins.Add(boardPin);
				}
			}
			private string getId()
			{
				return component.PropertyValue("ID");
			}
			private static int index;
			public string Xml()
			{
				if (component.name == "com.solvaria.sim.components.Drawing.PinNet") { return ""; };
				string ret = "";
				if (pinOne != null)
				{
					ret += com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(pinOne.PinIndex);
				}
				foreach (pinRef p in pins)
				{
					ret += "," + com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(p.PinIndex);
				}
				return "\t<COMPONENT id=\"" + getId() + "\" pins=\"" + ret + "\"/>\r\n";
			}
		}


    }
}
