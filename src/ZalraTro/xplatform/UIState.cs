/*
 * Turns pointer input on a drawing surface into calls on a GraphicEngine held in g, choosing what
 * each MouseDown, MouseMove, MouseUp, Click or double-click does from the current State value. The
 * mode properties (PanMode, LinkMode, MoveMove and the rest) set State and MouseCursor. The State
 * setter also installs or clears a crosshair on g. MouseDown records button flags, the
 * selection-window flag and the link-in-progress flag; MouseMove reads them and MouseUp finishes
 * the gesture and clears the button flags. Selection changes reach listeners through
 * raiseSelectEvent, and the zoom commands run only when IsAwardIssued reports the ProjectNew
 * award, which it always does when no App is attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using com.solvaria.interfaces;
using com.solvaria.parameters;


using System.Diagnostics;

namespace ZalraTro.xplatform
{
    /// <summary>
    /// Almost every member forwards to g, and neither constructor assigns it, so the graphics
    /// setter must supply g before the mouse handlers or forwarding methods are used.
    /// </summary>
    public class UIState : com.solvaria.interfaces.IOpenVBBSVGGraphics
    {
        /// <summary>
        /// Event codes passed as the event-type argument of g.raiseEventForTopmostObject: Click
        /// sends MOUSE_EVENT_CLICK, MouseMove sends MOUSE_EVENT_MOVE and MouseDown sends
        /// MOUSE_EVENT_MOUSEDOWN.
        /// </summary>
        public const  short MOUSE_EVENT_CLICK = 0;
        public const  short MOUSE_EVENT_MOVE = 1;
        public const  short MOUSE_EVENT_MOUSEDOWN = 2;
        public const  short MOUSE_EVENT_MOUSEUP = 3;
        public const  short KEYPRESS_EVENT = 4;
        public const  short KEYDOWN_EVENT = 5;
        public const  short KEYUP_EVENT = 6;

        public const  short PASTE_OFFSET = 20;
        public const  short ACTION_DELETE = 1;
        public const  short ACTION_UNDELETE = 2;
        /// <summary>
        /// MouseUp in select mode passes this as the event code to raiseEventForTopmostObject. Its
        /// value 3 equals MOUSE_EVENT_MOUSEUP, so a receiver keyed on event codes sees a mouse-up
        /// code.
        /// </summary>
        public const  short ACTION_MOVE = 3;
        public const  short ACTION_EDIT_PROPERTIES = 4;
        public const  short ACTION_ROTATE_LEFT = 5;
        public const  short ACTION_ROTATE_RIGHT = 6;
        public const  short ACTION_ROTATE_SHRINK = 7;
        public const  short ACTION_ROTATE_GROW = 8;

        /// <summary>
        /// Interaction modes stored in state_. STATE_NONE is where setDefault and the false branch
        /// of most mode properties land. With the parameterless constructor state_ starts at 0,
        /// which matches no case in the mouse switches, so mouse input does nothing until a mode is
        /// set.
        /// </summary>
        public const short STATE_NONE = 1;
        public const short STATE_PAN = 2;
        public const short STATE_ZOOM = 3;
        public const short STATE_ZOOMWINDOW = 4;
        public const short STATE_MOVE = 5;
        public const short STATE_SELECT = 6;
        /// <summary>
        /// The four creation states CREATE_LINK, CREATE_NETLABEL, CREATE_JUNCTION and CREATE_JARVIS
        /// are the only states for which the State setter gives g a crosshair.
        /// </summary>
        public const short STATE_CREATE_LINK = 7;
        public const short STATE_CREATE_WIRE = 8;
        public const short STATE_PLACING = 9;
        public const short STATE_PLACEMOVE = 10;
        public const short STATE_CREATE_NETLABEL = 11;
        public const short STATE_CREATE_JUNCTION = 12;
        public const short STATE_FREE_ROTATE = 13;
        public const short STATE_CREATE_JARVIS = 14;


        /// <summary>
        /// Link routing shapes kept in myShape and handed to g.LinkBegin when a new link starts.
        /// Resize forces SELECT_LINK_DIAG (3).
        /// </summary>
        public const short SELECT_LINK_VER_HOR_VER = 1;
        public const short SELECT_LINK_HOR_VER_HOR = 2;
        public const short SELECT_LINK_DIAG = 3;
        public const short SELECT_LINK_HOR_UP = 4;
        public const short SELECT_LINK_UP_HOR = 5;

        /// <summary>
        /// Public backing field of State. Writing it directly skips the setter's crosshair and
        /// Dirty handling.
        /// </summary>
        public  int state_;
        /// <summary>
        /// myBackState and backMouseCursor form a single save slot filled by pushState and read by
        /// popState, so a second pushState overwrites the first.
        /// </summary>
        private  int myBackState;
        private int myWidth = 2;
        private string myColor;
        private int backMouseCursor;
        /// <summary>
        /// pushState copies this field, not the MouseCursor property, into backMouseCursor.
        /// </summary>
        private int mouseCursor = CURSOR_DEFAULT;
        public const int CURSOR_DEFAULT = 1;
        public const int CURSOR_CROSS = 2;
        public const int CURSOR_PAN = 3;
        public const int CURSOR_ZOOM = 4;
        public const int CURSOR_SIZEALL = 5;
        public const int CURSOR_ZOOMWINDOW = 6;
        
        
        private int myCurrentPointer;
        /// <summary>
        /// MouseDown sets myButtonDown and the two side flags from its arguments. MouseUp clears
        /// myButtonDown and myLeftMouseDown in every state but leaves myRightMouseDown until the
        /// next MouseDown.
        /// </summary>
        public bool myButtonDown = false;
        public bool myLeftMouseDown = false;
        public bool myRightMouseDown = false;
        /// <summary>
        /// True from the first left press in link mode (LinkBegin) until finaliseLink runs. While
        /// it is set, MouseMove traces the link and SelectNone or FinalizeLink end it first.
        /// </summary>
        public bool myCreatingLink;
        public int myShape;
        /// <summary>
        /// Last pointer position seen by MouseMove, also used by Click as its hit point. A lastX of
        /// 0 counts as no previous position: MouseMove stores the new point and returns without
        /// acting, and this also happens whenever the pointer is at x = 0.
        /// </summary>
        public int lastX = 0;
        public int lastY = 0;
        /// <summary>
        /// True while a rubber-band window is being dragged. MouseMove then resizes the window
        /// instead of moving objects, and MouseUp turns the window into a selection or a component
        /// resize before clearing the flag.
        /// </summary>
        public bool mySelectionWindowDrawing;
        /// <summary>
        /// Set together with mySelectionWindowDrawing when MouseDown lands on the resize corner of
        /// the single selected component. MouseUp then resizes that component instead of selecting.
        /// </summary>
        public bool myResizingWindow;
        /// <summary>
        /// Y of the press in zoom mode. MouseMove passes y - myYZoom, so pressing at y = 200 and
        /// moving to y = 230 calls g.zoomDynamic(30).
        /// </summary>
        public int myYZoom;
        /// <summary>
        /// Scroll position saved by CaptureOrigin from info.HScroll and info.VScroll and reapplied
        /// by RestoreOrigin.
        /// </summary>
        public int originX = 0;
        public int originY = 0;
        /// <summary>
        /// Set by CaptureOrigin and cleared by RestoreOrigin.
        /// </summary>
        public bool lockDraw = false;
        public double originZoom = 0;
        public bool shiftKeyState = false;
        /// <summary>
        /// Cleared by CaptureOrigin and read through IsRedrawn.
        /// </summary>
        public bool redrawn = false;
        public string myTag = null;
        public bool highlighterShowing = false;
        public long highlightX = 0;

        public bool myKeyDown = false;
        /// <summary>
        /// The Raise methods for these events check for subscribers before invoking. MouseUp also
        /// invokes ComponentMoved directly after a move.
        /// </summary>
        public event SelectLinkEventHandler SelectLink;
        public event SelectComponentsEventHandler SelectComponents;
        public event SelectComponentEventHandler SelectComponent;
        public event ZoomChangedEventHandler ZoomChanged;
        public event OriginChangedEventHandler OriginChanged;
        public event ComponentMovedEventHandler CircuitChanged;
        public event ComponentMovedEventHandler ComponentMoved;
        public event DispayRedrawnEventHandler DispayRedrawn;
        public event ChangeZorderEventHandler ChangeZOrder;


        /// <summary>
        /// Button value that Click forwards, because Click itself takes no arguments.
        /// </summary>
        public int ButtonType = 0;

        /// <summary>
        /// RaiseJarvisAddNew and RaiseJavisPlaceEvent invoke these two events. MouseDown in jarvis
        /// mode supplies the crosshair position to the place event.
        /// </summary>
        public event JarvisRequestHandler JarvisPlaceExisting;
        public event JarvisAddHandler JarvisAddNew;
        
        public long highlightY = 0;
        
        /// <summary>
        /// raiseSelectEvent passes whatever g.getSelectedComponents returns, including a null or
        /// empty list.
        /// </summary>
        public delegate void SelectComponentsEventHandler(List<com.solvaria.interfaces.IDXComponentCallback> selectedComponents);
        public delegate void SelectComponentEventHandler(object selectedObject);
        public delegate void SelectLinkEventHandler(object selectedProperties);
        public delegate void ZoomChangedEventHandler();
        public delegate void OriginChangedEventHandler();
        
        public delegate void JarvisRequestHandler(object sender, JarvisEventArgs args);
        public delegate void JarvisAddHandler(object sender, JarvisEventArgs args);
       
        public delegate void CircuitChangedEventHandler();
        
        public delegate void ComponentMovedEventHandler();

        public delegate void DispayRedrawnEventHandler();

        public delegate void ChangeZorderEventHandler(ZOrderAction action, com.solvaria.interfaces.IopenBELNONORInterface component);

        /// <summary>
        /// Component waiting to be placed. placeComponent sets it, the first MouseMove in
        /// STATE_PLACING starts dragging it, and ManualPlace or MouseUp in STATE_PLACEMOVE clear
        /// it.
        /// </summary>
        public com.solvaria.interfaces.IDXComponentCallback myComponentToPlace_;

        /// <summary>
        /// Engine that nearly every member forwards to. Only the graphics setter assigns it and
        /// Dispose nulls it.
        /// </summary>
        public GraphicEngine g;

        #region Constructors
        /// <summary>
        /// Leaves App, info, GX, notifyDirty and g null and State at 0. Dirty then returns false
        /// and IsAwardIssued returns true.
        /// </summary>
        public UIState()
        {
        }

        /// <summary>
        /// Both State assignments run while g is still null, so only state_ changes and no
        /// crosshair or Dirty call happens. The object ends in STATE_SELECT.
        /// </summary>
        public UIState(IVBBApp app, IDirty dirty, IUIInfo info, com.solvaria.interfaces.IGraphics gx)
        {
            this.App = app;
            State = STATE_NONE;
            State = STATE_SELECT;
            this.info = info;
            this.notifyDirty = dirty;
            this.GX = gx;

        }
        /// <summary>
        /// IssueAward and IsAwardIssued consult App. When it is null, awards are skipped and every
        /// award check passes.
        /// </summary>
        public com.solvaria.interfaces.IVBBApp App { get; private set; }
#endregion

        /// <summary>
        /// The _disposed flag turns later calls into no-ops. The first call expects g and GX to be
        /// set, disposes them and the model in that order, then drops info, notifyDirty and g, so
        /// forwarding members cannot be used afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                g.Dispose(true);
                GX.Dispose();
                ClearModel();
                info = null;
                notifyDirty = null;
                g = null;
            }
        }
        
        public IUndoManager UndoManager { get; set; }

        private IopenBELNONORModel _openBELNONOR = null;
        /// <summary>
        /// mapOpenBELNONOR sets this model. ClearModel disposes it, and the grow, shrink and rotate
        /// methods call ClearModel first.
        /// </summary>
        public IopenBELNONORModel OpenBELNONORModel
        {
            get { return _openBELNONOR; }
            set { _openBELNONOR = value; }
        }

        public bool LayoutContextEnabled
        {
            get { return g.LayoutContextEnabled; }
            set { g.LayoutContextEnabled = value; }
        }

        /// <summary>
        /// ZoomScrollIn and ZoomScrollOut raise DispayRedrawn through this method after their zoom
        /// event.
        /// </summary>
        public void RaiseDisplayRefreshed()
        {
            if (DispayRedrawn != null)
                DispayRedrawn();
        }

        public void RaiseCircuitChanged()
        {
            if (CircuitChanged != null)
                CircuitChanged();
        }

        public void RaiseComponentMoved()
        {
            if (ComponentMoved != null)
                ComponentMoved();
        }

        public void RaiseZorderChanged(ZOrderAction action, IopenBELNONORInterface c)
        {
            if (ChangeZOrder != null)
                ChangeZOrder(action, c);
        }

        public void RaiseZoomChanged()
        {
            if (ZoomChanged != null)
                ZoomChanged();
        }
        public void RaiseOriginChanged()
        {
            if (OriginChanged != null)
                OriginChanged();
        }

        public void RaiseJarvisAddNew()
        {
          
                JarvisAddNew(this, new JarvisEventArgs());
  
        }

        /// <summary>
        /// Wraps the given point in JarvisEventArgs. MouseDown in jarvis mode passes the crosshair
        /// position truncated to int.
        /// </summary>
        public void RaiseJavisPlaceEvent(int x, int y)
        {
        
                JarvisPlaceExisting(this, new JarvisEventArgs(x, y));
        }

        /// <summary>
        /// Builds a fixed colour from three equal components of 204 on every read. It does not
        /// reflect setBackgroundColor, which writes g.BackgroundColor instead.
        /// </summary>
        public IColor BackgroundColor
        {
            get { return GX.FromArgb(204,204,204); }
        }

        /// <summary>
        /// Redraws only when g reports that some selected link's width changed.
        /// </summary>
        public void editSelectedLinksWidth(int w)
        {
            if (g.editSelectedLinksWidth(w))
                draw();
        }

        /// <summary>
        /// The award is chosen before the edit: LinkEditedColor if any link is selected, otherwise
        /// LinkSelectedColor. RefreshAll follows only if g reports a change.
        /// </summary>
        public void editSelectedLinksColor(string color)
        {

            if (g.IsAnyLinksSelected)
                IssueAward(AwardAction.LinkEditedColor);
            else IssueAward(AwardAction.LinkSelectedColor);

            if (g.editSelectedLinksColor(color))
                RefreshAll();
        }

        /// <summary>
        /// mapOpenBELNONOR and ResolveOpenBELNONOR read info.ShowNetLines rather than this
        /// property.
        /// </summary>
        public bool ShowNetLines { get; set; }
        #region added
        public bool WaitDraw
        {
            get { return g.WaitDraw; }
            set { g.WaitDraw = value; }
        }
        public void ClearRuntimeFlags()
        {
            g.ClearRuntimeFlags();
        }
        public void drawWithSnap()
        {
            g.drawWithSnap();
        }

        public GraphicEngine GraphicEngine
        {
            get
            {
                return g;
            }
        }

        public void clear()
        {
            g.clear();
        }
        #endregion

        #region IopenBELNONORInterface Members
        /// <summary>
        /// Plain stored value written by the mode properties and popState. It is separate from the
        /// mouseCursor field.
        /// </summary>
        public virtual int MouseCursor
        {
            get;
            set;
        }
        
        /// <summary>
        /// Width and Height are 0 here, so ScreenRectangle is an empty rectangle unless a subclass
        /// overrides them.
        /// </summary>
        public virtual int Width
        {
            get { return 0; }
           
        }
        
        public virtual int Height
        {
            get { return 0; }
            
        }

        /// <summary>
        /// Plain storage. No scrolling happens when these change.
        /// </summary>
        public virtual int VerticalScroll { get; set; }

        public virtual int VerticalScrollMax { get; set; }

        public virtual int HorizontalScroll { get; set; }

        public virtual int HorizontalScrollMax { get; set; }

        /// <summary>
        /// Without a window the screen rectangle is the drawing area at the origin.
        /// </summary>
        public virtual IRectangle ScreenRectangle
        {
            get { return GX.createRectangle(0, 0, Width, Height); }
        }
#endregion


     

        /// <summary>
        /// Drops the pending component at (0, 0) through the same MovePlace and MoveBegin calls
        /// MouseMove uses, ends the move at once and forgets the component. State is left as it
        /// was, and without a pending component nothing happens.
        /// </summary>
        public void ManualPlace()
        {
            if (myComponentToPlace_ != null)
            {
                g.MovePlace(myComponentToPlace_, 0, 0);
                g.MoveBegin(false);
                g.MoveEnd();
                myComponentToPlace_ = null;
            }
        }
        
        /// <summary>
        /// Switches new links to the diagonal shape and notifies the dirty listener. No geometry is
        /// changed here.
        /// </summary>
        public void Resize()
        {
            myShape = SELECT_LINK_DIAG;
            Dirty();
        }
       

        /// <summary>
        /// A double-click ends an in-progress link at the clicked point, but only in
        /// STATE_CREATE_LINK.
        /// </summary>
        public void MouseDoubleClick(int x, int y)
        {
            if (State == STATE_CREATE_LINK)
            {
                finaliseLink(x, y);
            }
        }
      
        #region Drawing Refresh States

        public bool IsRedrawn
        {
            get { return redrawn; }
        }
        
        /// <summary>
        /// The setter stores the shape for future links and also applies it to the selected links,
        /// redrawing only if g reports that some link changed.
        /// </summary>
        public int linkShape
        {
            get
            {
                return myShape;
            }
            set
            {
                myShape = value;

                if (g.editSelectedLinksShape(value))
                    g.InvokeDraw(false);
            }
        }

#endregion
        /// <summary>
        /// Acts only in select mode when no selection window is being drawn. It hits the point
        /// stored by the last MouseMove, with ButtonType as the button.
        /// </summary>
        public void Click()
        {
            int state = State;

            if (state == STATE_SELECT && !mySelectionWindowDrawing)
            {
                g.raiseEventForTopmostObject(lastX, lastY, MOUSE_EVENT_CLICK, ButtonType);
            }
            

        }

        /// <summary>
        /// A link being drawn is ended first with the point (-100, -100), the same point
        /// finaliseLink gives the crosshair. Then the selection is cleared and listeners are told
        /// through raiseSelectEvent.
        /// </summary>
        public void SelectNone()
        {
            if (myCreatingLink)
                finaliseLink(-100, -100);
            g.ClearSelection();
            raiseSelectEvent();
        }
       
        public int SelectWidth
        {
            get { return myWidth; }
            set { myWidth = value; }
        }
        
        /// <summary>
        /// LinkMode copies this colour into myColor on entry, and LinkBegin uses that colour with
        /// DefaultLinkWidth. Changing the default during link mode takes effect only when the mode
        /// is entered again.
        /// </summary>
        private string defaultLinkColor_ = "blue";
        public int defaultLinkWidth_ = 3;
        
        public int DefaultLinkWidth
        {
            get
            {
                return defaultLinkWidth_;
            }
            set
            {
                defaultLinkWidth_ = value;
            }
        }
        
        public string DefaultLinkColor
        {
            get { return defaultLinkColor_; }
            set { defaultLinkColor_ = value; }
        }
        
        public void pushState()
        {
            myBackState = State;
            backMouseCursor = mouseCursor;
        }
        
        /// <summary>
        /// Restores through the State setter, so the crosshair and Dirty handling runs for the
        /// restored state.
        /// </summary>
        public void popState()
        {
            State = myBackState;
            MouseCursor = backMouseCursor;
        }

        bool disableOverlay_;
        bool _disposed;
    

        /// <summary>
        /// Setting true enters window zoom with its cursor. Setting false calls setDefault, which
        /// leaves any active mode, not only window zoom. The other mode properties follow the same
        /// pattern.
        /// </summary>
        public bool ZoomWindow
        {
            get
            {
                return (State == STATE_ZOOMWINDOW);
            }
            set
            {
                if (value)
                {
                    State = STATE_ZOOMWINDOW;
                    MouseCursor = CURSOR_ZOOMWINDOW;
                }
                else
                    setDefault();
            }
        }

        /// <summary>
        /// Disposes the model and nulls the field, so repeated calls after the first do nothing.
        /// </summary>
        public void ClearModel()
        {
            if (_openBELNONOR != null)
                _openBELNONOR.Dispose();
            
            _openBELNONOR = null;
        }

        /// <summary>
        /// When g is set, the creation states (7, 11, 12, 14) give g a new dxCrossHair without
        /// calling Dirty. Every other state removes the crosshair and calls Dirty. For example,
        /// LinkMode = true stores 7 and installs a crosshair, while setDefault stores 1, nulls it
        /// and notifies. When g is null only state_ is stored.
        /// </summary>
        public int State
        {
            get
            { return
            state_;
            }
            set
            {
                this.state_ = value;
                if (g != null)
                {
                    switch (this.state_)
                    {
                        case STATE_CREATE_LINK:
                        case STATE_CREATE_NETLABEL:
                        case STATE_CREATE_JUNCTION:
                        case STATE_CREATE_JARVIS:

                            g.CrossHair = new dxCrossHair();
                            break;
                        default:
                            g.CrossHair = null;
                            Dirty();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to STATE_NONE with the default cursor. Through the State setter this also
        /// removes any crosshair.
        /// </summary>
        private void setDefault()
        {
            State = STATE_NONE;
            MouseCursor = CURSOR_DEFAULT;
        }

        public bool DisableOverlay
        {
            get { return disableOverlay_; }
            set {disableOverlay_ = value; }
        }

        public bool PanMode
        {
            get
            {
                return (State == STATE_PAN);
            }
            set
            {
                if (value)
                {
                    State = STATE_PAN;
                    MouseCursor = CURSOR_PAN;
                }
                else
                    setDefault();
            }
        }

        public bool SelectMode
        {
            get
            {
                return (State == STATE_SELECT);
            }
            set
            {
                if (value)
                {
                    State = STATE_SELECT;
                    MouseCursor = CURSOR_DEFAULT;
                }
                else
                    setDefault();
            }
        }

        public bool ZoomMode
        {
            get
            {
                return (State == STATE_ZOOM);
            }
            set
            {
                if (value)
                {
                    State = STATE_ZOOM;
                    MouseCursor = CURSOR_ZOOM;
                }
                else
                    setDefault();
            }
        }

        public bool JunctionMode
        {
            get
            {
                return (State == STATE_CREATE_JUNCTION);
            }
            set
            {
                if (value)
                {
                    State = STATE_CREATE_JUNCTION;
                    MouseCursor = CURSOR_CROSS;
                }
                else
                    setDefault();
            }
        }

        public bool NetLabelMode
        {
            get
            {
                return (State == STATE_CREATE_NETLABEL);
            }
            set
            {
                if (value)
                {
                    State = STATE_CREATE_NETLABEL;
                    MouseCursor = CURSOR_CROSS;
                }
                else
                    setDefault();
            }
        }

        public string Color
        {
            get
            {
                return myColor;
            }
            set
            {
                myColor = value;
            }
        }

        /// <summary>
        /// Passing true enters jarvis placement with the given colour and a cross cursor. Passing
        /// false ignores the colour and returns to default. MouseDown calls it with false after one
        /// placement, so each placement needs a new call with true.
        /// </summary>
        public void createJarvisMode(string color, bool setState)
        {
            if (setState)
            {
                State = STATE_CREATE_JARVIS;
                myColor = color;
                MouseCursor = CURSOR_CROSS;
            }
            else
            {
                setDefault();
            }
        }

        /// <summary>
        /// Entering link mode takes the colour from DefaultLinkColor, not from Color. Leaving goes
        /// through setDefault.
        /// </summary>
        public bool LinkMode
        {

            get
            {
                return (State == STATE_CREATE_LINK);
            }
            set
            {
                if (value)
                {
                    State = STATE_CREATE_LINK;
                    myColor = DefaultLinkColor;
                    MouseCursor = CURSOR_CROSS;
                }
                else
                {
                    setDefault();
                }
            }

        }

        /// <summary>
        /// Ends an in-progress link at (-100, -100). When no link is being drawn it does nothing.
        /// </summary>
        public void FinalizeLink()
        {
            if (myCreatingLink)
                finaliseLink(-100, -100);
        }

  

        /// <summary>
        /// Unlike SelectMode, false stores STATE_NONE directly, and the cursor is reset to default
        /// in both branches.
        /// </summary>
        public bool selectionMode
        {
            get
            {
                return (State == STATE_SELECT);
            }
            set
            {
                if (value)
                    State = STATE_SELECT;
                else
                    State = STATE_NONE;

                MouseCursor = CURSOR_DEFAULT;
            }
        }

        /// <summary>
        /// Reports busy while g is moving, while in link, wire or placing state, or while a mouse
        /// button is held from MouseDown to MouseUp.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                if (IsMoving)
                    return false;

                int state = State;
                if (state == STATE_CREATE_LINK || state == STATE_CREATE_WIRE || state == STATE_PLACING) return false;
                if (myButtonDown)
                    return false;

                return true;
            }
        }

        public bool IsMoving
        {
            get
            { return g.IsMoving; }
        }

        /// <summary>
        /// Entering move mode sets the size-all cursor. Leaving sets STATE_NONE directly instead of
        /// calling setDefault, with the same result.
        /// </summary>
        public bool MoveMove
        {
            get
            {
                return (State == STATE_MOVE);
            }
            set
            {
                if (value)
                {
                    State = STATE_MOVE;
                    MouseCursor = CURSOR_SIZEALL;
                }
                else
                {
                    State = STATE_NONE;
                    MouseCursor = CURSOR_DEFAULT;
                }
            }
        }

        public bool RotateFreeMode
        {
            get
            {
                return (State == STATE_FREE_ROTATE);
            }
            set
            {
                if (value)
                {
                    State = STATE_FREE_ROTATE;
                    MouseCursor = CURSOR_SIZEALL;
                }
                else
                {
                    State = STATE_NONE;
                    MouseCursor = CURSOR_DEFAULT;
                }
            }
        }

        #region COVs
        /// <summary>
        /// Returns whatever string g.MapComponentsToBoard produces for the component.
        /// </summary>
        public string getPinsForBoardComponent(com.solvaria.interfaces.IDXComponentCallback c)
        {
            return g.MapComponentsToBoard(c);
        }

        public Dictionary<string, pinRef> getPinsForComponent(com.solvaria.interfaces.IDXComponentCallback c)
        {
            return g.getPinsForComponent(c);
        }

        /// <summary>
        /// Stores the model first so ClearModel can dispose it later, then lets g map it using the
        /// current info.ShowNetLines setting.
        /// </summary>
        public void mapOpenBELNONOR(com.solvaria.interfaces.IopenBELNONORModel openBELNONOR, bool mapComponents)
        {
            OpenBELNONORModel = openBELNONOR;            
            g.mapOpenBELNONOR(openBELNONOR, mapComponents, info.ShowNetLines);
        }

       

        /// <summary>
        /// g writes into a fresh MemoryStream, and the bytes written so far are returned. If g
        /// writes nothing, the result is an empty array.
        /// </summary>
        public byte[] ResolveOpenBELNONOR(bool mapComponents)
        {
            MemoryStream output = new MemoryStream();
            g.ResolveLinks(output, mapComponents, info.ShowNetLines);
            return output.ToArray();
        }

        public double Zoom
        {
            get { return g.Zoom; }
        }
        public double ZoomVirtual
        {
            get { return g.ZoomVirtual; }
        }

        public bool MoveRelative
        {
            get { return g.MoveRelative; }
            set { g.MoveRelative = value; }
        }
       
        public void appendLink(object src, int srcPin, object dst, int dstPin, bool pickable)
        {
            g.appendLink(src, srcPin, dst, dstPin, pickable);
        }

        public void appendLink(double[] coords, object src, object dst)
        {
        }
        

        public void setGridScale(double x, double y)
        {
            g.setGridScale(x, y);
        }

        public bool OverlayLinks
        {
            get { return g.OverlayLinks; }
            set { g.OverlayLinks = value; }
        }

        public Dictionary<string, pinRef> Pins
        {
            get { return g.Pins; }
        }
        public bool EditSingleClickMode
        {
            set { g.EditSingleClickMode = value; }
        }
        public bool RuntimeModeOnly
        {
            set { g.RuntimeMode = value; }
        }
        public bool LinkDecorations
        {
            set { g.LinkDecorations = value; }
        }

        /// <summary>
        /// Draws onto the given graphics with links switched on or off. Afterwards DrawLinks is set
        /// to true, not to its earlier value.
        /// </summary>
        public void PrintBoard(IGraphics gg, bool drawLinks)
        {
            g.DrawLinks = drawLinks;
            g.draw(gg, true);
            g.DrawLinks = true;
        }

        public string getLinksSVG(int tabDepth, bool snapshot)
        {
            return g.getNetSVG(tabDepth, snapshot);
        }

        public void setZoom(com.solvaria.interfaces.IopenBELNONORXmlNode zoom)
        {
            g.setZoom(zoom);
        }
        
        /// <summary>
        /// growSelectedComponents, rotateLeft, rotateRight and shrinkSelectedComponents all dispose
        /// and drop the stored model before changing the drawing.
        /// </summary>
        public void growSelectedComponents()
        {
            ClearModel();
            g.grow();
        }

        /// <summary>
        /// This and the other zoom commands except ZoomOrigin return silently unless the ProjectNew
        /// award is issued or no App is attached. Otherwise they zoom and raise ZoomChanged.
        /// </summary>
        public void ZoomOut()
        {

            if (!IsAwardIssued(AwardAction.ProjectNew))
                return;

            g.ZoomOut();
            RaiseZoomChanged();
        }

        public void ZoomIn()
        {
            if (!IsAwardIssued(AwardAction.ProjectNew))
                return;

            g.ZoomIn();
            RaiseZoomChanged();
        }

        /// <summary>
        /// The scroll zooms also raise DispayRedrawn after ZoomChanged.
        /// </summary>
        public void ZoomScrollIn()
        {
            if (!IsAwardIssued(AwardAction.ProjectNew))
                return;

            g.ZoomScrollIn();
            RaiseZoomChanged();
            RaiseDisplayRefreshed();
        }

        public void ZoomScrollOut()
        {
            if (!IsAwardIssued(AwardAction.ProjectNew))
                return;

            g.ZoomScrollOut();
            RaiseZoomChanged();
            RaiseDisplayRefreshed();
        }

        public void ZoomFit()
        {
            if (!IsAwardIssued(AwardAction.ProjectNew))
                return;

            g.ZoomFit();
            RaiseZoomChanged();
        }

        /// <summary>
        /// Not gated by the award check. It raises both ZoomChanged and OriginChanged.
        /// </summary>
        public void ZoomOrigin()
        {
            g.ZoomOrigin();
            RaiseZoomChanged();
            RaiseOriginChanged();
        }
        
        /// <summary>
        /// Returns g's result unchanged and notifies the dirty listener whatever that result is.
        /// </summary>
        public int Cleanup()
        {
            int result = g.Cleanup();
            this.Dirty();
            return result;
        }
        public void rotateLeft()
        {
            ClearModel();
            g.rotateLeft();
        }
        
        public void rotateRight()
        {
            ClearModel();
            g.rotateRight();
        }
        
        public void shrinkSelectedComponents()
        {
            ClearModel();
            g.shrink();
        }

        
        /// <summary>
        /// Returns the name unchanged as its own resource id.
        /// </summary>
        public string getBitmapResourceId(string name)
        {
            return name;
        }

 
        

        /// <summary>
        /// The only redraw here that passes true to InvokeDraw. RefreshAll and drawDirect pass
        /// false.
        /// </summary>
        public void RefreshAll2()
        {
            g.InvokeDraw(true);
        }
        

         public void drawDirect()
        {
            g.InvokeDraw(false);
        }

        /// <summary>
        /// Skips the redraw in STATE_MOVE and STATE_PLACEMOVE.
        /// </summary>
        public void draw()
        {
            if (State != STATE_PLACEMOVE && State != STATE_MOVE)
                g.InvokeDraw(false);
        }

        public void DeleteLinks(com.solvaria.interfaces.IColor color)
        {
            g.deleteLinks(color);
        }

        public void DeleteAllLinks()
        {
            g.deleteAllLinks();
        }

        public bool SVGDefExists(string defName, bool resetPins)
        {
            return g.SVGDefExists(defName, resetPins);
        }

        public void AppendSVGUse(com.solvaria.interfaces.IopenBELNONORXmlNode svgUse)
        {

            g.appendUse(svgUse);
        }

        public void AppendSVGDef(com.solvaria.interfaces.IopenBELNONORXmlNode svgGroup)
        {

            g.appendDef(svgGroup);
        }

        public void AttachSVGDef(com.solvaria.interfaces.IDXRenderableContainer svg, string groupName)
        {
            g.attachDef(svg, groupName, g);
        }
        /// <summary>
        /// The argument is cast to DrawParameter, so any other type throws InvalidCastException.
        /// </summary>
        public void RegisterDrawingParameter(object param)
        {

            g.registerDrawingParameter((DrawParameter)param);
        }
        public void RefreshAll()
        {
            g.InvokeDraw(false);
        }

        public void RefreshSelected()
        {
        }
        public void DeleteComponents(List<com.solvaria.interfaces.IDXComponentCallback> components)
        {
            g.deleteComponents(components);
        }

        public String getSVGXML()
        {
            return "";
        }
        public String exportSVG(bool snapshot)
        {
            return g.exportXML(snapshot);
        }

        public String exportPinDiagram(Dictionary<com.solvaria.interfaces.IDXComponentCallback, com.solvaria.interfaces.IDXComponentCallback> frame, double scale, com.solvaria.interfaces.IPoint origin)
        {
            return g.exportPinDiagramXML(frame, scale, origin);
        }

        /// <summary>
        /// A null component yields "&lt;XML /&gt;". Any other object must implement
        /// ZalraTro.Interfaces.IDXRenderable or the cast throws InvalidCastException.
        /// </summary>
        public String getSVGXml(Object comp)
        {
            if (comp == null)
                return "<XML />";

            return ((ZalraTro.Interfaces.IDXRenderable)comp).exportEmbeddedXML(0);
        }

        /// <summary>
        /// Concatenates the fixed header, the frame store's SVG at depth 1, a tab, the engine XML
        /// and the closing tag. Then every "xlink" is replaced with "xlink:href", the reverse of
        /// the rewrite loadSVGXML does before parsing.
        /// </summary>
        public String exportSVGFile(String filename, bool snapshot)
        {
            return (createSVGHeader() + g.FrameStore.exportSVG(1) + "\t" + g.exportXML(snapshot) + "</svg>").Replace("xlink", "xlink:href");

        }

        /// <summary>
        /// Fixed page size and viewBox that do not depend on the drawing's content.
        /// </summary>
        private String createSVGHeader()
        {
            return "<svg height=\"8.271in\" width=\"11.698in\" viewBox=\"0 0 1169 827\" >";
        }

        
        /// <summary>
        /// Links from the NETLIST_REPRESENTATION group come first, then junctions from the
        /// JUNCTIONS group, all in one list. The foreach variable types cast every returned item,
        /// so an item of another type throws InvalidCastException.
        /// </summary>
        public List<Object> AppendLinks(com.solvaria.interfaces.IopenBELNONORXmlNode netNode)
        {
            List<Object> links = new List<Object>();

            foreach (dxLink link in g.AppendLinks(netNode.SelectSingleNode("g[@id=\"NETLIST_REPRESENTATION\" ]")))
            
            {
                links.Add(link);
            }

            foreach (dxJunction junction in g.AppendJunctions(netNode.SelectSingleNode("g[@id=\"JUNCTIONS\"]")))
            {
                links.Add(junction);
            }

            return links;
        }

        /// <summary>
        /// Loads links and junctions from the same two groups AppendLinks reads, but returns
        /// nothing.
        /// </summary>
        public void setNetSVG(com.solvaria.interfaces.IopenBELNONORXmlNode netNode)
        {
            
            g.LoadLinks(netNode.SelectSingleNode("g[@id=\"NETLIST_REPRESENTATION\"]"));
            g.LoadJunctions(netNode.SelectSingleNode("g[@id=\"JUNCTIONS\"]"));
            
        }

        public List<com.solvaria.interfaces.IDXComponentCallback> getSelectedComponents()
        {
            return g.getSelectedComponents(); 
        }

        public string getSelectedLinksXML()
        {
            return g.getSelectedLinks();
        }
        /// <summary>
        /// Returns a new list holding one fixed suggestion on every call.
        /// </summary>
        public List<String> CodeSuggestions()
        {
            List<String> tips = new List<string>();
            tips.Add("digitalWrite(ID_LED1);");
            return tips;
        }
        /// <summary>
        /// Returns null here. Callers must handle a null point.
        /// </summary>
        public IPoint getLocation(IDXComponentCallback component)
        {
            return null;
        }

        public IPoint setRuntimeHighlightedComponent(IDXComponentCallback component, int[] drawingCommands, int yoffset)
        {
            return null;
        }

        public bool DrawGrid
        {
            set { g.DrawGrid = value; }
        }
        
        public bool DrawLinks
        {
            set { g.DrawLinks = value; }
        }
        
        public bool RuntimeMode
        {
            get { return g.RuntimeMode; }
            // Only switching runtime mode on notifies the dirty listener.
            set { g.RuntimeMode = value; if (value) Dirty(); }
        }

        /// <summary>
        /// The selection is set in g before listeners are told, so raiseSelectEvent reads the new
        /// selection.
        /// </summary>
        public void SetSelectedComponents(List<Object> components)
        {
            g.setSelectedComponents(components);
            raiseSelectEvent();
        }

        public void setMode(bool breadboardmode)
        {
            g.setMode(breadboardmode);
        }

        /// <summary>
        /// Only true has an effect: it enters select mode through selectionMode. False leaves the
        /// state unchanged.
        /// </summary>
        public void setDisplayMode(bool standalone)
        {
            if (standalone == true)
            {
                selectionMode = standalone;
            }
        }

        public String getConfigXML()
        {
            return g.getConfigXML();
        }

        /// <summary>
        /// Any parse or load failure is passed on to the caller.
        /// </summary>
        public void loadSVGXML(String xml)
        {
            IopenBELNONORXmlDocument doc = null;
            try
            {
                doc = ImageProvider.Provider.createXmlDocument();
                Stopwatch stopwatch = Stopwatch.StartNew();
                // Every "xlink:href" becomes "xlink" before parsing, mirroring exportSVGFile, so
                // ParseXMLDOM sees the short attribute name.
                xml = xml.Replace("xlink:href", "xlink");
                stopwatch.Stop();

                // Parse errors from LoadXml and errors from ParseXMLDOM reach the caller through
                // the rethrow below.
                doc.LoadXml(xml);
                

                g.ParseXMLDOM(doc);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public void AppendComponent(com.solvaria.interfaces.IDXComponentCallback component)
        {
            g.appendComponent(component);

        }

        /// <summary>
        /// Walks only the direct children. "def" elements are skipped, and a "g" with id
        /// NETLIST_REPRESENTATION goes to appendDesignLinks. Every other "g", including one without
        /// an id, goes to appendDesignUse, and elements with other names are ignored.
        /// </summary>
        public void appendSVGDesign(com.solvaria.interfaces.IopenBELNONORXmlNode designSVG)
        {
            foreach(com.solvaria.interfaces.IopenBELNONORXmlNode node in designSVG.ChildNodes)
            {
                String name = node.Name;    
                
                if (name == "def")
                {
                    continue;
                }
                else if (name == "g")
                {
                    name = getAttributeId(node);

                    if (name == "NETLIST_REPRESENTATION")
                    {
                        appendDesignLinks(node);
                    }
                    else
                    {
                        appendDesignUse(node);
                    }

                }
            }
        }

        /// <summary>
        /// Only child "g" elements become SVG uses. Other children are ignored.
        /// </summary>
        public void appendDesignUse(com.solvaria.interfaces.IopenBELNONORXmlNode designSVG)
        {
            foreach (com.solvaria.interfaces.IopenBELNONORXmlNode node in designSVG.ChildNodes)
            {
                String name = node.Name;

                if (name == "g")
                {
                    AppendSVGUse(node);
                }

            }
        }

        public void appendDesignLinks(com.solvaria.interfaces.IopenBELNONORXmlNode designSVG)
        {
            g.LoadLinks(designSVG);
        }

        /// <summary>
        /// A missing id attribute yields an empty string instead of null, so the callers'
        /// comparisons never see null.
        /// </summary>
        private String getAttributeId(com.solvaria.interfaces.IopenBELNONORXmlNode node)
        {
            String sid = null;
            if (node.Attributes.GetNamedItem("id") == null)
            {
                sid = "";
            }
            else
            {
                sid = node.Attributes.GetNamedItem("id").Value;
            }

            return sid;
        }

        public void setBackgroundColor(int c)
        {
            g.BackgroundColor = GX.FromArgb(c);
            
        }

        /// <summary>
        /// The long is cast to int. In the default unchecked context only its low 32 bits reach
        /// FromArgb.
        /// </summary>
        public void setBackgroundSheetColor(long c)
        {
            g.BackgroundSheetColor = GX.FromArgb((int)c);
        }

        public void setDrawingSheet(com.solvaria.interfaces.IopenBELNONORXmlNode svgSheet)
        {

            g.setDrawingSheet(svgSheet);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Covers link, net-label and junction creation. Jarvis placement is not included, although
        /// it also gets a crosshair.
        /// </summary>
        public bool IsLinkMode
        {
            get
            {
                return (State == STATE_CREATE_LINK || State == STATE_CREATE_NETLABEL || State == STATE_CREATE_JUNCTION);
            }
        }

        /// <summary>
        /// Moves the crosshair to (-100, -100) and ends the link at the given point before
        /// redrawing. Clearing myCreatingLink last lets the next left press in link mode start a
        /// new link.
        /// </summary>
        private void finaliseLink(int x, int y)
        {
            g.LinkCrossHair(-100, -100);
            g.LinkEnd(x, y);
            g.InvokeDraw(false);
            myCreatingLink = false;
        }

        /// <summary>
        /// MouseDown records the press position and button here.
        /// </summary>
        private int _x;
        private int _y;
        private int _button;
        
        public void MouseMove(int x, int y, int Button)
        {
            // Returns before lastX and lastY are updated, so the next handled move computes its
            // delta from the last handled point. For example, moves to 10 then 15 skipped after 5
            // give a delta of 15 - 5 = 10 for a later move to 15.
            if(g.DrawProcessing)
            {
                return;
            }

            int i = 0;
            int j = 0;

            if ((lastX == 0))
            {
                lastX = x;
                lastY = y;
                return;
            }

            // Deltas from the previous point: moving from (50, 40) to (53, 38) gives i = 3 and j =
            // -2, which scroll and move receive.
            i = x - lastX;
            j = y - lastY;
            lastX = x;
            lastY = y;

            int state = State;
            switch (state)
            {
                // Panning and dynamic zoom act only while the left button is held. Plain hovering
                // changes nothing in these states.
                case STATE_PAN:
                    if (myLeftMouseDown)
                        g.scroll(i, j);
                    break;
                case STATE_ZOOM:
                    if (myLeftMouseDown)
                        g.zoomDynamic(y - myYZoom);
                    break;
                case STATE_ZOOMWINDOW:
                    if (myLeftMouseDown)
                        g.resizeWindow(x, y);
                    break;
                // A window being drawn takes priority over dragging, and dragging takes priority
                // over hover highlighting. The right-button flag from MouseDown is passed to move,
                // and when no button is down the cursor follows whether the pointer is over a
                // selectable object.
                case STATE_MOVE:
                case STATE_PLACEMOVE:
                    if (mySelectionWindowDrawing)
                    {
                        g.resizeWindow(x, y);
                    }
                    else if (myLeftMouseDown)
                    {
                        g.move(i, j, myRightMouseDown);
                    }
                    else if (g.pick(x, y, true))
                    {
                        g.mouseOverSelectionHighlight();
                        MouseCursor = CURSOR_SIZEALL;
                    }
                    else
                    {
                        g.mouseOverSelectionUnHighlight();
                        MouseCursor = CURSOR_DEFAULT;
                    }
                    break;
                // With a button held, the left button resizes the selection window if one is open,
                // otherwise the move is forwarded to the topmost object. Without a button,
                // hovering highlights and forwards only when something is picked.
                case STATE_SELECT:
                case STATE_FREE_ROTATE:
                    if (myButtonDown)
                    {
                        if (myLeftMouseDown && mySelectionWindowDrawing)
                            g.resizeWindow(x, y);
                        else
                            g.raiseEventForTopmostObject(x, y, MOUSE_EVENT_MOVE, Button);
                    }
                    else if (g.pick(x, y, true))
                    {
                        g.mouseOverSelectionHighlight();
                        g.raiseEventForTopmostObject(x, y, MOUSE_EVENT_MOVE, Button);
                    }
                    else
                    {
                        g.mouseOverSelectionUnHighlight();
                    }
                    break;
                case STATE_CREATE_LINK:
                case STATE_CREATE_NETLABEL:
                case STATE_CREATE_JUNCTION:
                case STATE_CREATE_JARVIS:
                    // While a link is in progress the surface is cleared and the link is retraced
                    // to the new crosshair. Otherwise only the crosshair moves and the buffer is
                    // copied to screen.
                    if (myCreatingLink)
                    {
                        g.LinkCrossHair(x, y);
                        g.ClearSurface();
                        g.LinkTrace();

                    }
                    else
                    {
                        g.LinkCrossHair(x, y);
                        g.InvokeDrawDoubleBufferToScreen();
                    }
            
                    break;
                // The first move after placeComponent switches to STATE_PLACEMOVE and marks the
                // left button as down without a real press. The component is placed at the pointer
                // and a move begins, so later moves drag it through the move branch above.
                case STATE_PLACING:
                    if (myComponentToPlace_ != null)
                    {
                        State = STATE_PLACEMOVE;
                        mySelectionWindowDrawing = false;
                        myLeftMouseDown = true;
                        g.MovePlace(myComponentToPlace_, x, y);
                        g.MoveBegin(false);
                    }
                    break;
            }


        }
        /// <summary>
        /// Does nothing without an App.
        /// </summary>
        public void IssueAward(AwardAction action)
        {
            if (App != null)
                App.IssueAward(action);
        }
        /// <summary>
        /// Reports true when no App is attached, so award-gated commands such as the zooms still
        /// run.
        /// </summary>
        public bool IsAwardIssued(AwardAction action)
        {
            if (App != null)
                return App.IsAwarded(action);

            return true;
        }
        /// <summary>
        /// Each state finishes its gesture in the switch. The left and any-button flags are then
        /// cleared whatever the state.
        /// </summary>
        public void MouseUp(int x, int y, int Button)
        {
            int state = State;

            switch (state)
            {
                case STATE_PAN:
                    g.InvokeDraw(false);
                    break;
                case STATE_ZOOM:
                    break;
                // Fixes the window at the release point before zooming to it.
                case STATE_ZOOMWINDOW:
                    g.endWindow(x, y);
                    g.zoomwindow();
                    break;
                // A window drag selects its contents, extending the selection when Shift is held.
                // Otherwise the move is ended and the award follows the selection count: 1 gives
                // MovedComponent, more gives MoveGroup and 0 gives none. ComponentMoved is then
                // raised and g is marked dirty.
                case STATE_MOVE:
                    if (mySelectionWindowDrawing)
                    {
                        g.selectWindow(info.ShiftKey);
                        raiseSelectEvent();
                    }
                    else
                    {
                        var cc = g.Selection.Count;
                        if (cc == 1)
                            IssueAward(AwardAction.MovedComponent);
                        else if (cc > 1)
                            IssueAward(AwardAction.MoveGroup);
                        g.MoveEnd();
                        if (ComponentMoved != null)
                            ComponentMoved();
                        g.Dirty = true;
                    }
                    mySelectionWindowDrawing = false;
                    break;
                case STATE_SELECT:
                case STATE_FREE_ROTATE:
                    if (mySelectionWindowDrawing)
                    {
                        // The component picked at MouseDown is resized to the absolute coordinates
                        // of the release point. Exceptions from the lookup or the resize are
                        // swallowed, so the window is still ended and both window flags are reset.
                        if (myResizingWindow)
                        {
                            try
                            {
                                IDXComponentCallback c = g.getTopmostPickedObject();
                                if (c != null)
                                    c.resize((int)g.getAbsX(x), (int)g.getAbsY(y));
                            }
                            catch (Exception e)
                            {
                            }
                            g.endWindow(x, y);
                            myResizingWindow = false;
                            mySelectionWindowDrawing = false;
                        }
                        else
                        {
                            g.selectWindow(info.ShiftKey);
                        }
                    }
                    else
                    {
                        // Without a window the release is forwarded to the topmost object with
                        // ACTION_MOVE as the event code.
                        g.raiseEventForTopmostObject(x, y, ACTION_MOVE, Button);
                    }
                    // Listeners are told after every release in these modes, whether or not the
                    // selection changed.
                    raiseSelectEvent();
                    mySelectionWindowDrawing = false;
                    break;

                // A release while drawing a link or placing a jarvis only notifies selection
                // listeners and marks g dirty.
                case STATE_CREATE_LINK:
                case STATE_CREATE_JARVIS:
                    raiseSelectEvent();
                    g.Dirty = true;
                    break;
                    
                // Ending a placement drops the pending component and switches to STATE_MOVE, so
                // the placed part can be dragged further as in move mode.
                case STATE_PLACEMOVE:
                    g.MoveEnd();
                    myComponentToPlace_ = null;
                    mySelectionWindowDrawing = false;
                    State = STATE_MOVE;
                    raiseSelectEvent();
                    break;
            }
            myLeftMouseDown = false;
            myButtonDown = false;
        }

        /// <summary>
        /// Unlocks the scrollbars and returns to the scroll position saved by CaptureOrigin.
        /// Without an earlier capture originX and originY are still 0.
        /// </summary>
        public void RestoreOrigin()
        {
            lockDraw = false;
            g.LockScrollbars = false;
            g.Offset(originX, originY);
            Dirty();
        }
        /// <summary>
        /// Saves the current scroll position from info, locks the scrollbars and jumps to the
        /// absolute offset. Call RestoreOrigin afterwards to undo it.
        /// </summary>
        public void CaptureOrigin(int x, int y)
        {
            lockDraw = true;
            redrawn = false;
            originX = info.HScroll;
            originY = info.VScroll;
            g.LockScrollbars = true;
            g.OffsetAbsolute(x, y);
            Dirty();
        }

        public void delete()
        {
            g.delete();
        }

        /// <summary>
        /// Does nothing in runtime mode or when a single link is selected. SelectComponents takes
        /// precedence over SelectComponent. One selected component issues SelectedComponent, while
        /// several issue SelectedGroup only when bit 2 of SelectionOperator is set: 3 &amp; 2 = 2
        /// qualifies, but 1 &amp; 2 = 0 does not.
        /// </summary>
        private void raiseSelectEvent()
        {
            if (!g.RuntimeMode)
            {
                if (g.SingleSelectedIsLink())
                {
                }
                else
                {
                    if (SelectComponents != null)
                    {
                        List<com.solvaria.interfaces.IDXComponentCallback> components = g.getSelectedComponents();
                        if (components != null && components.Count > 0)
                        {
                            if (components.Count == 1)
                                IssueAward(AwardAction.SelectedComponent);
                            else if ((g.SelectionOperator & 2) == 2)
                                IssueAward(AwardAction.SelectedGroup);
                        }

                        SelectComponents(components);
                    }
                    else if (SelectComponent != null)
                        SelectComponent(g.getSingleSelectedComponent());
                }
            }
        }

        /// <summary>
        /// The button flags come from the caller's arguments, not from Button, and are set before
        /// the state switch so the branches below and later MouseMove calls can read them.
        /// </summary>
        public void MouseDown(int x, int y, int Button, bool leftButtonPressed, bool rightButtonPressed)
        {
            _x = x;
            _y = y;
            _button = Button;

            myButtonDown = true;
            myLeftMouseDown = leftButtonPressed;
            myRightMouseDown = rightButtonPressed;

            int state = State;
            switch (state)
            {
                case STATE_PAN:
                    g.beginScroll();
                    break;
                case STATE_ZOOM:
                    myYZoom = y;
                    g.beginDynamicZoom();
                    break;
                case STATE_ZOOMWINDOW:
                    g.beginWindow(x, y);
                    break;
                case STATE_MOVE:
                    // Shift or the right button appends the object under the pointer and forces
                    // the left flag on so that MouseMove drags. Without Ctrl, a plain press
                    // selects the object under the pointer, and with Ctrl the selection is left as
                    // it is.
                    if (info.ShiftKey || rightButtonPressed)
                    {
                        IssueAward(AwardAction.AppendedGroup);
                        myLeftMouseDown = true;
                        g.mouseOverSelectionAppend();
                    }
                    else if (!info.CtrlKey)
                        g.mouseOverSelectionSelect();
                    raiseSelectEvent();
                    // A move starts only when an object is picked and Alt is not held. Otherwise a
                    // selection window opens at the press point.
                    if ((g.getTopmostPickedObjectId() != -1) && !info.AltKey)
                    {
                        g.MoveBegin(rightButtonPressed);
                    }
                    else
                    {
                        mySelectionWindowDrawing = true;
                        g.beginWindow(x, y);
                    }
                    break;
                case STATE_SELECT:
                case STATE_FREE_ROTATE:
                    mySelectionWindowDrawing = false;
                    if (leftButtonPressed)
                    {
                        // The id picked before this press is kept, so isResizeble can require the
                        // press to land on the component that was already selected.
                        int prevPicked = g.getTopmostPickedObjectId();
                        g.pick(x, y, true);
                        if (isResizeble(prevPicked, x, y))
                        {
                            IDXComponentCallback picked = g.getTopmostPickedObject();
                            // The resize window is anchored at the component's own screen
                            // position, not at the press point, so the release point sets its new
                            // size.
                            g.beginWindow(g.getScreenX(picked.x), g.getScreenY(picked.y));
                            mySelectionWindowDrawing = true;
                            myResizingWindow = true;
                        }
                        else
                        {
                            if (info.ShiftKey)
                                g.mouseOverSelectionToggle();
                            else
                                g.mouseOverSelectionSelect();

                            // An empty spot or a held Alt starts a selection window. Otherwise the
                            // press goes to the topmost object.
                            if (g.getTopmostPickedObjectId() == -1 || info.AltKey)
                            {
                                g.beginWindow(x, y);
                                mySelectionWindowDrawing = true;
                            }
                            else
                            {
                                g.raiseEventForTopmostObject(x, y, MOUSE_EVENT_MOUSEDOWN, Button);
                            }
                        }
                    }
                    else
                    {
                        g.pick(x, y, false);
                    }
                    // Free rotation also forwards the press with the button value fixed at 2,
                    // after the selection handling above.
                    if (State == STATE_FREE_ROTATE)
                        g.raiseEventForTopmostObject(x, y, MOUSE_EVENT_MOUSEDOWN, 2);
                    break;
                case STATE_CREATE_LINK:
                    // The first left press begins a link using Color, DefaultLinkWidth and
                    // myShape. Later left presses add a point and retrace it, and any press
                    // without the left button ends the link at the press point.
                    if (myLeftMouseDown)
                    {
                        if (myCreatingLink)
                        {
                            g.LinkAdd();
                            g.LinkTrace();
                        }
                        else
                        {
                            g.LinkBegin(Color, DefaultLinkWidth, myShape);
                            myCreatingLink = true;
                        }
                    }
                    else
                        finaliseLink(x, y);
                    break;
                case STATE_CREATE_JUNCTION:
                    g.addJunction();
                    g.LinkCrossHair(x, y);
                    g.InvokeDraw(false);
                    break;
                case STATE_CREATE_JARVIS:
                    // The crosshair coordinates must be read before createJarvisMode(false),
                    // because leaving the mode goes through the State setter, which sets
                    // g.CrossHair to null.
                    int xc = (int)(g.CrossHair).getXCoord;
                    int yc = (int)(g.CrossHair).getYCoord;
                    createJarvisMode(Color, false);
                    RaiseJavisPlaceEvent(xc, yc);
                    break;
            }
        }

 

        /// <summary>
        /// Notifies only SelectComponent, directly and without raiseSelectEvent, so
        /// SelectComponents listeners and awards are not involved.
        /// </summary>
        public void setSelectedComponent(com.solvaria.interfaces.IDXComponentCallback component)
        {
            g.setSelectedComponent(component);
            if (SelectComponent != null)
                SelectComponent(component);
        }

        /// <summary>
        /// Enters STATE_PLACING and stores the component for the next MouseMove. It calls
        /// notifyDirty directly, so it needs the constructor that supplies an IDirty.
        /// </summary>
        public void placeComponent(com.solvaria.interfaces.IDXComponentCallback component)
        {
            State = STATE_PLACING;
            myComponentToPlace_ = component;

            this.notifyDirty.Dirty();
        }

        /// <summary>
        /// True only when exactly one component is selected, it is still the topmost pick after
        /// this press, it is resizable, and the press lies strictly within 10 pixels of its screen
        /// rectangle's bottom-right corner. With Right 300 and Bottom 200, a press at (295, 207)
        /// qualifies, while (289, 200) does not because 11 is not below 10. Any exception yields
        /// false.
        /// </summary>
        private bool isResizeble(int prevPicked, int xclick, int yclick)
        {
            try
            {
                if (g.getSelectedComponents().Count == 1 && prevPicked == g.getTopmostPickedObjectId())
                {
                    IDXComponentCallback c = g.getTopmostPickedObject();
                    if (c == null)
                        return false;
                    if (c.IsResizable)
                    {
                        dxRECT r = g.GraphicObjects.GetRenderableObject(prevPicked).getScreenRECT();
                        if (Math.Abs(r.Right - xclick) < 10 && Math.Abs(r.Bottom - yclick) < 10)
                            return true;
                    }
                }
            }
            catch (Exception x)
            {

            }

            return false;
        }

        /// <summary>
        /// Only a dxoFrameInstance with a non-null component changes the selection. Any other
        /// object is ignored without notifying anyone.
        /// </summary>
        public void selectComponentFromMenu(Object o)
        {
            IDXComponentCallback component = null;
            if (o is dxoFrameInstance)
                component = ((dxoFrameInstance)o).component;
            if (component != null)
            {
                g.setSelectedComponent(component);
                raiseSelectEvent();
            }
        }

        /// <summary>
        /// Returns the listener's answer, or false when no IDirty was supplied.
        /// </summary>
        public bool Dirty()
        {
            if (this.notifyDirty != null)
                return this.notifyDirty.Dirty();

            return false;
        }

        /// <summary>
        /// Supplied by the four-argument constructor. info provides the Shift, Ctrl and Alt key
        /// states, the scroll offsets and ShowNetLines.
        /// </summary>
        private IGraphics GX;
        private IUIInfo info;
        private IDirty notifyDirty;

        public void RefreshOverlay()
        {
            g.InvokeDrawDoubleBufferToScreen();
        }

        #endregion

        /// <summary>
        /// The only place g is assigned. It must be set before mouse input or forwarding calls
        /// arrive.
        /// </summary>
        public GraphicEngine graphics
        {
            get
            {
                return g;
            }

            set
            {
                this.g = value;
            }
        }

        public com.solvaria.interfaces.IDirty GetDirty()
        {
            return this.notifyDirty;
        }
    }
    
}
