/*
 * Represents a group of drawable children, built from an SVG-like XML node whose attributes set
 * id, colours, stroke width, font, transform, visibility and layers, and whose child elements
 * become shape, pin, instance or nested-group objects. The children sit in one ordered list, and
 * that order is the draw order, the z-order, the export order and the order for pick and find
 * calls. Drawing pushes this frame's call, visibility and transform onto the DrawContext, draws an
 * optional background sheet, then the children, and pops everything again. The frame stores the
 * union of the children's returned rectangles for pick weighting and window creation. Placing,
 * deleting, reordering and rotating components log undo entries through the engine's undo manager,
 * and Undo swaps saved state back in.
 */
using System;
using System.Collections.Generic;

using com.solvaria.interfaces;

using ZalraTro.Interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.parameters;
namespace ZalraTro
{
    public class dxFrame : IDXRenderableFrame, IDisposable, IDXRenderable, IDXRenderablePublic, IUndoActionListener
    {
        #region RenderableEdit
        /// <summary>
        /// Undo payload for component place and delete: a snapshot of the child list plus the
        /// instances that were edited. Dispose releases each edited instance, the pins it holds for
        /// restoring, and every renderable in the snapshot, then drops both lists.
        /// </summary>
        private class RenderableEdit: IDisposable
        {
            public List<dxoFrameInstance> Edits { get; set; }
            public List<IDXRenderable> Renderables { get; set; }
            public void Dispose()
            {
                if (Edits != null)
                {
                    foreach (dxoFrameInstance edit in Edits)
                    {
                        edit.Dispose();
                        if (edit.RestorePointPins != null)
                        {
                            foreach (pinRef pr in edit.RestorePointPins)
                                pr.Dispose();
                        }
                    }
                }
                if (Renderables != null)
                {
                    foreach (IDXRenderable render in Renderables)
                        render.Dispose();
                }
                Renderables = null;
                Edits = null;
            }

        }   
        #endregion
        /// <summary>
        /// Background group set by setDrawingSheet; it is drawn before the children and exported
        /// ahead of them.
        /// </summary>
        private IDXRenderable mySheet;
        public bool dirty = false;

        private dxPins myPins = new dxPins();
        private IGraphics _frame = null;
        private GraphicsList myGraphicsList = new GraphicsList();

        /// <summary>
        /// Child list. Index 0 is drawn first and the last entry is drawn last, so later entries
        /// are on top; the z-order methods work by moving entries within it.
        /// </summary>
        private List<IDXRenderable> _Renderables = new List<IDXRenderable>();

        private int mySpriteResourceID;
        private int myWidth;
        private int myHeight;
        private string attribute_fontFamily = null;
      
        private bool myLocalId = false;
        private String myId;

        private bool mylocalFillColor = false;
        private IColor myfillColor = null;
        private string myFill;

        private bool myLocalStrokeColor = false;
        private IColor mystrokeColor = null;
        private string myStroke;

        private bool myLocalStrokeWidth = false;
        private int myStrokeWidth = 0;

        private IFont myFont = null;
        private bool myAnyAttributes = false;

        private IMatrix myTransform = null;
        private bool myLocalTransform = false;

        private bool myLocalVisibility = false;
        private bool myHidden = false;
        private bool myVisible = true;
        private double _X;
        private double _Y;
        private int _Rotation;
        private double _ScalorX = 1.0;
        private double _ScalorY = 1.0;
        private int myObjectId;
        private double myWeight;
        /// <summary>
        /// Union of the rectangles returned by the children in the latest draw, widened by one on
        /// the right. Pick weight and createWindow read it, so both reflect the last draw, not the
        /// current state.
        /// </summary>
        private dxRECT myscreenRect = new dxRECT();
        private string myXML;
        /// <summary>
        /// Bit set filled by decodeLayers; 255 sets every bit and is the default after initialise.
        /// </summary>
        private int myLayersVector = 255;
        public Object parent = null;
        private GraphicEngine myGE;
        private string defName = null;
        /// <summary>
        /// Starts at -1 so the first top-level draw sees a zoom change and rebuilds every child
        /// cache.
        /// </summary>
        private double lastZoom = -1;
        /// <summary>
        /// Node saved by the last ParseShared; GetNamedAttribute reads from it.
        /// </summary>
        private IopenBELNONORXmlNode attributesXml;
        /// <summary>
        /// Keeps a definition name. A frame that has one returns from Dispose right after being
        /// marked disposed.
        /// </summary>
        public dxFrame(GraphicEngine g, String defname):this(g)
        {
            this.defName = defname;
        }
        public string TagName { get; set; }

        public void ClearAll()
        {
            _Renderables.Clear();
        }
        private dxoFrameInstance _instance = null;
        private bool _isDisposed = false;
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }
        public dxoFrameInstance Instance 
        {
            get { return _instance; }
            set { _instance = value; }
        }
        public bool IsRoot {get;set;}
        /// <summary>
        /// Marks the whole engine dirty; the frame's own public dirty field is left as it is.
        /// </summary>
        public void Dirty()
        {
            myGE.Dirty = true;
        }
        /// <summary>
        /// Returns null before any XML has been parsed, and also when the saved node lacks the
        /// attribute.
        /// </summary>
        public string GetNamedAttribute(string attrib)
        {
            if (attributesXml == null)
                return null;
            if (attributesXml.Attributes.GetNamedItem(attrib) == null)
                return null;
            return attributesXml.Attributes.GetNamedItem(attrib).Value;
        }
        /// <summary>
        /// Registers this frame with the engine's object table, which hands back the object id used
        /// by getObjectId and getObjectKey. With a null engine nothing is registered and the id
        /// stays 0.
        /// </summary>
        public dxFrame(GraphicEngine g)
        {
            myGE = g;
            if (myGE != null)
                myObjectId = myGE.GraphicObjects.getUniqueKey(this);
        }
        /// <summary>
        /// Runs at most once. After the guard it disposes the graphics list, calls destructor on
        /// each child (which disposes nested frames), unregisters from the frame store and the
        /// object table, and destructs the owning instance. The engine reference is cleared, so the
        /// frame cannot be used for drawing or adding afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed) return;
            _isDisposed = true;
            if (defName != null) return; //hack: cleanup


            if (myGraphicsList != null)
            {
                myGraphicsList.Dispose();
                myGraphicsList = null;
            }
            if (_Renderables != null)
            {
                foreach (IDXRenderable renderable in _Renderables)
                    renderable.destructor();
            }
            if (myGE != null)
            {
                if (myGE.FrameStore != null)
                    myGE.FrameStore.removeFrame(this);
                if (myGE.GraphicObjects != null)
                    myGE.GraphicObjects.KillUnique(this);
                myGE = null;
            }
            if (_instance != null)
            {
                ((IDXRenderable)_instance).destructor();
                _instance = null;
            }

        }//Dispose()
        /// <summary>
        /// Sets myLayersVector from a comma-separated list. Example: "top,drill" gives 8 | 2 = 10.
        /// A name that is not recognised, including an empty part such as the one between the
        /// commas in "top,,drill", ORs in 255 and so sets every bit.
        /// </summary>
        private void decodeLayers(string layers)
        {
            int comma;
            int offset = 0;
            string s = null;

            myLayersVector = 0;

            // The trailing comma makes the last name end at a comma too, so the loop handles it
            // like every other name.
            layers += ',';
            comma = layers.IndexOf(',');
            while (comma >= 0)
            {
                s = layers.Substring(offset, comma - offset);
                if (s == "grid")
                    myLayersVector = myLayersVector | 1;
                else if (s == "top")
                    myLayersVector = myLayersVector | 8;
                else if (s == "bottom")
                    myLayersVector = myLayersVector | 16;
                else if (s == "silkscreen")
                    myLayersVector = myLayersVector | 4;
                else if (s == "drill")
                    myLayersVector = myLayersVector | 2;
                else
                    myLayersVector = myLayersVector | 255;

                offset = comma + 1;
                comma = layers.IndexOf(',', offset);
            }
        }//decodeLayers()
        /// <summary>
        /// The angle goes to the graphics list only once a graphics object exists. The translate
        /// call afterwards rebuilds the matrix and also marks the transform as local, so it gets
        /// exported.
        /// </summary>
        public void rotate(int angle)
        {
            if (_frame != null)
                myGE.UpdateGraphicList(new object[]{_frame, "rotate", angle}); 
            this.Rotation = angle;
            translate(X, Y);
        }
        public void setvisible(bool visible)
        {
            myVisible = visible;
        }

        /// <summary>
        /// Translate the drawing object to the given position
        /// </summary>
        public void translate( double x, double yy)
        {
            this.X = x;
            this.Y = yy;

            myLocalTransform = true;
            myTransform = createMatrix();
        }
        /// <summary>
        /// Translate the drawing object by the given delta_x
        /// </summary>
        public void shiftX(double dx)
        {
            this.X = this.X + dx;
            myLocalTransform = true;
            myTransform = createMatrix();
        }
        /// <summary>
        /// Translate the drawing object by the given delta_y
        /// </summary>
        public void shiftY(double dy)
        {
            this.Y = this.Y + dy;
            myLocalTransform = true;
            myTransform = createMatrix();
        }
        /// <summary>
        /// The scale setters do not rebuild the matrix, so translate is called with the unchanged
        /// position to rebuild it with the new scale.
        /// </summary>
        public void scalor(double scaledX, double scaledY)
        {
            this.ScalorX = scaledX;
            this.ScalorY = scaledY;
            translate(X, Y);
        }
        public void scalor(double scaled)
        {
            this.ScalorX = scaled;
            this.ScalorY = scaled;
            translate(X, Y);
        }

        /// <summary>
        /// get/set current rotation angle
        /// </summary>
        public int Rotation
        {
            get { return _Rotation; }
            // Rebuilds the matrix from the current X, Y and scale with the new angle. It does not
            // set myLocalTransform, so only a transform set some other way reaches the export.
            set
            {
                this._Rotation = value;
                myTransform = modSVG.createMatrixWithScalor(X, Y, value, ScalorX, ScalorY);
            }
        }
        public double getScalor
        {
            get { return ScalorX; }
        }
        public double ScalorX
        {
            get { return _ScalorX; }
            set { _ScalorX = value; }
        }
        public double ScalorY
        {
            get { return _ScalorY; }
            set { _ScalorY = value; }
        }

        bool IDXRenderable.IsMoving
        {
            get
            {
                return IDXRenderable_Moving;
            }
            set
            {
                IDXRenderable_Moving = value;
            }
        }
        bool IDXRenderable_Moving
        {
            get
            {
                return false;
            }
            // Passes the moving flag to every child; the frame itself keeps no moving state.
            set
            {
                foreach (IDXRenderable r in _Renderables)
                    r.IsMoving = value;
            }
        }
        public string getId
        {
            get { return myId; }
        }
        public string setId
        {
            set { myId = value; }
        }
        /// <summary>
        /// get/set frame id
        /// </summary>
        public int getObjectId
        {
            get { return myObjectId; }
        }

        /// <summary>
        /// returns id as a key value
        /// </summary>
        public string getObjectKey
        {
            // The same id as getObjectId, converted to a string for use as a lookup key.
            get { return BELNONORConverter.ToString(myObjectId); }
        }
        /// <summary>
        /// get/set current graphics list
        /// </summary>
        public GraphicsList GraphicsList
        {
            get { return myGraphicsList; }
        }
        public int resource
        {
            set
            {
                this.mySpriteResourceID = value;
            }//set

        }
        /// <summary>
        /// get/set pins
        /// </summary>
            public dxPins pins
            {
                get
                {
                    return this.myPins;
                }//get
            }
        /// <summary>
        /// get/set X value
        /// </summary>
        public double X
        {
            get { return _X; }
            set { _X = value; }
        }
        /// <summary>
        /// set/set Y value
        /// </summary>
        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        /// <summary>
        /// get width
        /// </summary>
        public int width
        {
            get { return myWidth; }
        }
        /// <summary>
        /// get height
        /// </summary>
        public int height
        {
            get { return myHeight; }
        }
        public string name
        {
            set { }//set
        }
        /// <summary>
        /// Acts only on an instance that is a direct child of this frame. The four actions map to
        /// the reorder methods below, and any other value is ignored.
        /// </summary>
        public void ChangeZOrder(dxoFrameInstance frame,ZOrderAction action)
        {
            switch (action)
            {
                case ZOrderAction.BringToFront:
                    BringToFront(frame);
                    break;
                case ZOrderAction.SendToBack:
                    SendToBack(frame);
                    break;
                case ZOrderAction.BringForward:
                    BringForward(frame);
                    break;
                case ZOrderAction.SendBackward:
                    SendBackward(frame);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Keeps the caller's list object itself rather than a copy, so later changes made through
        /// either reference affect both.
        /// </summary>
        public void UpdateZOrder(List<IDXRenderable> renderables)
        {
            _Renderables = renderables;
        }
        /// <summary>
        /// Moving the last element is a no-op.
        /// </summary>
        public void BringForward(dxoFrameInstance o)
        {
            if (_Renderables.Contains(o))
            {
                int idx = _Renderables.IndexOf(o);
                // The last element is skipped, because Insert past the end would throw.
                if (idx != _Renderables.Count - 1)
                {
                    _Renderables.Remove(o);
                    _Renderables.Insert(idx + 1, o);
                }

            }
        }
        /// <summary>
        /// Moves the instance one place earlier in the list. One at index 0 is left alone.
        /// </summary>
        public void SendBackward(dxoFrameInstance o)
        {
            if (_Renderables.Contains(o))
            {
                int idx = _Renderables.IndexOf(o);
                if (idx != 0)
                {
                    _Renderables.Remove(o);
                    _Renderables.Insert(idx - 1, o);
                }

            }
        }
        /// <summary>
        /// Moves the instance to index 0, so it is drawn first and sits at the bottom.
        /// </summary>
        public void SendToBack(dxoFrameInstance o)
        {
            if (_Renderables.Contains(o))
            {
                _Renderables.Remove(o);
                _Renderables.Insert(0, o);
            }
        }
        /// <summary>
        /// Moves the instance to the end of the list, so it is drawn last and sits on top.
        /// </summary>
        public void BringToFront(dxoFrameInstance o)
        {
            if (_Renderables.Contains(o))
            {
                _Renderables.Remove(o);
                _Renderables.Add(o);
            }
        }
        /// <summary>
        /// rotate 90 degrees left
        /// </summary>
        public void rotateLeft() 
        {
            // Only the four right angles take part. Any other current angle matches no case and
            // stays unchanged.
            switch (Rotation)
            { 
                case 0:
                    Rotation = 270;
                    break;
                case 90:
                    Rotation = 0;
                    break;
                case 180:
                    Rotation = 90;
                    break;
                case 270:
                    Rotation = 180;
                    break;
            }//switch
        }//rotateLeft()

        /// <summary>
        /// rotate 90 degrees right
        /// </summary>
        public void rotateRight() 
        {
            switch (Rotation)
            { 
                case 0:
                    Rotation = 90;
                    break;
                case 90:
                    Rotation = 180;
                    break;
                case 180:
                    Rotation = 270;
                    break;
                case 270:
                    Rotation = 0;
                    break;
            }//switch
        }//rotateRight()

        /// <summary>
        /// Sets the position and a uniform scale, then rebuilds the matrix with the current
        /// rotation. It does not mark the transform as local for export.
        /// </summary>
        public void Scale(double x,double y, double scale)
        {
            this.X = x;
            this.Y = y;
            this.ScalorX = scale;
            this.ScalorY = scale;
            myTransform = modSVG.createMatrixWithScalor(X, Y, Rotation, ScalorX, ScalorY);
        }

        /// <summary>
        /// shrink to half size
        /// </summary>
        public void shrink(dxRECT bounds) {
            // The locals shadow the properties; X and Y on the right-hand side always mean the
            // frame's current position.
            double X = this.X;
            double Y = this.Y;
            if (bounds.Width != 0)
                X = bounds.Left + bounds.Width * (this.X - bounds.Left)/ (2 * bounds.Width);
            if (bounds.Height != 0)
                Y = bounds.Top + bounds.Height * (this.Y - bounds.Top) / (2 * bounds.Height);
            Scale(X,Y,this.ScalorX/2.0);
        }//shrink()

        /// <summary>
        /// expand to double size
        /// </summary>
        public void grow(dxRECT bounds) 
        {
            double X = this.X;
            double Y = this.Y;
            if (bounds.Width != 0)
                X = bounds.Left + 2 * bounds.Width * (this.X - bounds.Left) / bounds.Width;
            if (bounds.Height != 0)
                Y = bounds.Top + 2 * bounds.Height * (this.Y - bounds.Top) / bounds.Height;
            Scale(X, Y, this.ScalorX * 2.0);
        }//grow()

        /// <summary>
        /// The new child frame shares this frame's engine and is added through addRenderable. The
        /// returned control wraps it with this frame as its parent.
        /// </summary>
        public IopenBELNONORFrameControl createFrame()
        {
            dxFrame newFrame = new dxFrame(myGE);

            addRenderable(newFrame);
            return new OpenBELNONORFrameControl(newFrame, this);
        }//createFrame()
        /// <summary>
        /// Each push below is matched by a pop before returning, in reverse order: zoom, transform,
        /// visible, call.
        /// </summary>
        dxRECT IDXRenderable_draw(DrawContext context)
        {
            bool visible = false;
            bool first = false;
        
            // Visible only when the context and this frame both are. A local visibility attribute
            // overrides this and ignores the parent's state.
            visible = context.visible & this.myVisible;
            if (this.myLocalVisibility)
                visible = !this.myHidden;

            context.pushCall(this);
            context.pushVisible(visible);
            if (myTransform != null)
            {
                // Composes this frame's transform with the global one, starting from a clone
                // rather than from myTransform itself.
                context.pushTransform(myTransform.clone().multiply(context.GlobalTransform));
            }
            if (mySheet != null)
            {
                // The sheet is left out while the context is drawing moving objects.
                if (!context.DrawMoving)
                    mySheet.draw(context);
            }
            if (_Renderables.Count > 0)
            {
                // A scaled frame draws its children at a zoom multiplied by its own X scale; the Y
                // scale does not affect zoom.
                if (ScalorX != 1.0)
                    context.pushZoom(context.Zoom * ScalorX);
                bool f = false;
                // Call depth 1 means this frame is the outermost call on the context, which is the
                // only case that uses child caches. Nested frames draw their children directly.
                if (context.CallDepth == 1)
                {
                    f = context.direct;
                    // A zoom change since the last top-level draw forces every cache to be
                    // rebuilt; otherwise only uncached children are built, unless the context asks
                    // for a direct redraw.
                    if (context.Zoom != lastZoom)
                    {
                        f = true;
                        lastZoom = context.Zoom;
                    }
                    foreach (IDXRenderable renderable in _Renderables)
                    {
                        if (f || !renderable.IsCached())
                            renderable.createCache(context);
                    }
                    first = true;
                    foreach (IDXRenderable renderable in _Renderables)
                    {
                        // The first rectangle replaces the old boundary and the rest widen it, so
                        // myscreenRect ends as the union of this draw's child rectangles.
                        if (first)
                        {
                            myscreenRect.setBoundary(renderable.drawCache(context));
                            first = false;
                        }
                        else
                            myscreenRect.ExpandBoundary(renderable.drawCache(context));
                    }
                }
                else
                {
                    first = true;
                    foreach (IDXRenderable renderable in _Renderables)
                    {
                        if (first)
                        {
                            myscreenRect.setBoundary(renderable.draw(context));
                            first = false;
                        }
                        else
                            myscreenRect.ExpandBoundary(renderable.draw(context));
                    }
                }

                if (ScalorX != 1.0)
                    context.popZoom();
                myscreenRect.Right = myscreenRect.Right + 1;
            }
            if (myTransform != null)
            {
                context.popTransform();
                
            }
            context.popVisible();
            
            context.popCall();
            // A frame with no children returns null, even when it drew a sheet, and myscreenRect
            // keeps its value from an earlier draw.
            if (Count == 0) return null;
            return myscreenRect;
    }//draw()
    private int Count
    {
        get { return _Renderables.Count; }
    }
    dxRECT IDXRenderable.draw(DrawContext context)
    {
        return IDXRenderable_draw(context);
    }//draw()
    /// <summary>
    /// Returns a new list, so changes to it do not reorder this frame's children.
    /// </summary>
    List<IDXRenderable> IDXRenderable.getChildren()
    {
        List<IDXRenderable> children = new List<IDXRenderable>();
        children.AddRange(_Renderables);
        return children;
    }
    double IDXRenderable_getLastPickweight()
    {
        return myWeight;
    }
    double IDXRenderable.getLastPickweight()
    {
        return IDXRenderable_getLastPickweight();
    }

    double IDXRenderable_getPickweight(double XScreen, double YScreen)
    {
        // Weighs the point against the rectangle stored by the last draw.
        return myscreenRect.Weight(XScreen, YScreen);
    }
    double IDXRenderable.getPickweight(double XScreen, double YScreen)
    {
        return IDXRenderable_getPickweight(XScreen, YScreen);
    }
    void IDXRenderable.destructor()
    {
        this.Dispose();
    }

    int IDXRenderable_getObjectId()
    {
        return myObjectId;
    }
    int IDXRenderable.getObjectId()
    {
        return IDXRenderable_getObjectId();
    }

    string IDXRenderable_getObjectKey()
    {
        return BELNONORConverter.ToString(myObjectId);
    }
    string IDXRenderable.getObjectKey()
    {
        return IDXRenderable_getObjectKey();
    }
    dxRECT IDXRenderable_getScreenRECT()
    {
        return myscreenRect;
    }
    dxRECT IDXRenderable.getScreenRECT()
    {
        return IDXRenderable_getScreenRECT();
    }
    /// <summary>
    /// Starts a new empty child list and clears the local colour and stroke-width flags before
    /// attributes are read again. Layers go back to all bits.
    /// </summary>
    private void initialise()
    {
        _Renderables = new List<IDXRenderable>();
        mylocalFillColor = false;
        myLocalStrokeColor = false;
        myLocalStrokeWidth = false;
        myLayersVector = 255;

    }//initialise
    /// <summary>
    /// Replaces the sheet drawn behind the frame's contents with the group parsed from xml;
    /// null removes it.
    /// </summary>
    public void setDrawingSheet(IopenBELNONORXmlNode xml)
    {
        if (mySheet != null)
            mySheet.Dispose();
        mySheet = null;
        if (xml == null)
            return;
        IDXRenderable sheet = new dxFrame(myGE);
        sheet.parseXML(xml);
        mySheet = sheet;
    }
    public void appendUse(IopenBELNONORXmlNode USE)
    {
        IDXRenderable newObject = null;
        newObject = new dxoFrameInstance(myGE);
        newObject.parseXML(USE);
        addRenderable(newObject);
    }
    /// <summary>
    /// Used through the frame interface; it runs the same parse as the renderable interface.
    /// </summary>
    bool IDXRenderableFrame.parseFrameXML(IopenBELNONORXmlNode xml)
    {
        return ((IDXRenderable)this).parseXML(xml);
    }
    /// <summary>
    /// Reads the shared attributes, then tries every child node in turn. The result is true if at
    /// least one child parsed. If none did, the child list is emptied and false is returned.
    /// </summary>
    bool IDXRenderable.parseXML(IopenBELNONORXmlNode xml)
    {
        ParseShared(xml);

        bool ok = false;

        foreach (IopenBELNONORXmlNode childNode in xml.ChildNodes)
        {
            // AppendNode is called before the || so that it runs for every node. With ok first,
            // short-circuiting would skip the remaining nodes once one had succeeded.
            ok = AppendNode(childNode) || ok;
        }
        if (!ok)
            this.ClearAll();
        return ok;
    }
    private void ParseShared(IopenBELNONORXmlNode xml)
    {
        // These font defaults are used only when at least one font attribute is present; otherwise
        // no font is created.
        string fontFamily = "arial";
        float size = 8;
        bool haveFont = false;

        attributesXml = xml;
        myXML = xml.OuterXml;
        initialise();
        // Cleared so the fallback below can tell whether a transform attribute was present.
        this.myTransform = null;

        foreach (IopenBELNONORXmlNode attribute in xml.Attributes)
        {
            string name = attribute.Name;
            switch (name)
            {
                case "id":
                    myLocalId = true;
                    myId = attribute.Value;
                    break;

                case "fill":
                    mylocalFillColor = true;
                    myFill = attribute.Value;
                    myfillColor = GraphicEngine.GX.getSVGColor(attribute.Value);
                    break;

                case "stroke":
                    myLocalStrokeColor = true;
                    myStroke = attribute.Value;
                    mystrokeColor = GraphicEngine.GX.getSVGColor(this.myStroke);
                    break;

                case "stroke-width":
                    myLocalStrokeWidth = true;
                    myStrokeWidth = Convert.ToInt32(BELNONORConverter.ToDouble(attribute.Value));
                    break;

                case "font-family":
                    fontFamily = attribute.Value;
                    haveFont = true;
                    break;

                case "font-size":
                    size = Convert.ToSingle(BELNONORConverter.FontPropertyValue(attribute.Value));
                    haveFont = true;
                    break;

                case "transform":
                    myLocalTransform = true;
                    double rx = X;
                    double ry = Y;
                    // Properties cannot be passed by ref, so X and Y go through locals and are
                    // written back. Rotation and the scale fields are updated in place through
                    // their backing fields.
                    myTransform = modSVG.createMatrixFromAttributeString(attribute.Value, ref rx, ref ry,
                        ref _Rotation, ref _ScalorX, ref _ScalorY);
                    X = rx;
                    Y = ry;
                    break;

                case "x":
                    // x and y only move the position; they do not mark the transform as local.
                    X = modSVG.calcX(attribute.Value);
                    break;

                case "y":
                    Y = modSVG.calcY(attribute.Value);
                    break;

                case "visibility":
                    myLocalVisibility = true;
                    myHidden = attribute.Value == "hidden";
                    break;

                case "layer":
                    decodeLayers(attribute.Value);
                    break;

            }//switch attribute
        }//foreach attribute

        // Without a transform attribute, the matrix is a plain translation to the parsed x and y.
        if (myTransform == null)
            myTransform = modSVG.createMatrixFromXY(this.X, this.Y);

        this.myAnyAttributes = myLocalStrokeColor || mylocalFillColor;

        if (haveFont)
            myFont = GraphicEngine.GX.createFont(fontFamily, size);
    }//ParseShared()
    /// <summary>
    /// Maps a tag name to a new object of the matching type and parses it. An unknown tag returns
    /// false without creating anything. polyline and polygon share one type and differ in the flag
    /// passed to its constructor.
    /// </summary>
    public bool AppendNode(IopenBELNONORXmlNode node)
    {
        IDXRenderable newObject = null;

        if (node == null)
            return false;

        string tagName = node.Name;
        switch (tagName)
        {
            case "image":
                newObject = new dxoImage(myGE);
                break;

            case "rect":
                newObject = new dxoRect(myGE);
                break;

            case "text":
                newObject = new dxoText(myGE);
                break;

            case "line":
                newObject = new dxoLine(myGE);
                break;

            case "circle":
                newObject = new dxoCircle(myGE);
                break;

            case "ellipse":
                newObject = new dxoEllipse(myGE);
                break;

            case "bitmap":
                newObject = new dxoBitmap(myGE);
                break;

            case "use":
                newObject = new dxoFrameInstance(myGE);
                break;

            case "grid":
                newObject = new dxoGrid(myGE);
                break;

            case "path":
                newObject = new dxoPath(myGE);
                break;

            case "polyline":
                newObject = new dxoPolygon(myGE,true);
                break;

            case "polygon":
                newObject = new dxoPolygon(myGE, false);
                break;

            case "g":
                newObject = new dxFrame(myGE);
                break;

            case "pin":
                newObject = new dxoPin(myGE);
                break;

            default:
                return false;
        }//switch
        bool ok = newObject.parseXML(node);
        if (ok)
        {
            if (newObject is dxoPin)
            {//if a pin is 'placed' it will be log by a collection in the control class.
                // A pin with pin number 0 is parsed but not added, though ok is still returned as
                // true.
                if (((dxoPin)newObject).getPinNumber != 0)
                    addRenderable(newObject);
            }
            else
            {
                addRenderable(newObject);
            }
        }

        return ok;
    }//appendNode()

    /// <summary>
    /// Only a visible frame passes the parameter on; the children of a hidden frame keep their old
    /// parameters.
    /// </summary>
    void IDXRenderable.updateDrawingParameter(DrawParameter param)
    {

        if (myVisible)
        {
            foreach (IDXRenderable renderable in _Renderables)
                renderable.updateDrawingParameter(param);
        }

    }//updateDrawingParameter()
     // **********************************************************
     // *********************** export interface ****************
     // **********************************************************
    string IDXRenderable_exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter)
    {
        string rendered = null;
        if (mySheet != null)
            rendered = mySheet.exportXML(tabDepth, filter);
        if (myVisible)
        {
            string objectXML = "";
            foreach (IDXRenderable renderable in _Renderables)
            {
                // With a filter, only frame instances whose component is a key of the filter are
                // exported; every other kind of child is left out. Without a filter, all children
                // are exported.
                if (filter != null)
                {
                    if (renderable is dxoFrameInstance)
                    {
                    
                        IDXComponentCallback component = ((dxoFrameInstance)renderable).component;
                        if (filter.ContainsKey(component))
                            objectXML += renderable.exportXML(tabDepth + 1, filter);
                    }
                }
                else 
                    objectXML += renderable.exportXML(tabDepth + 1, filter);
            }

            return new string('\t', tabDepth) + "<g " + createAttributes() + ">\r\n" + objectXML
                   + new string('\t', tabDepth) + "</g>\r\n";
        }
        return rendered;
    }
    string IDXRenderable.exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter)
    {
        return IDXRenderable_exportXML(tabDepth, filter);
    }
    /// <summary>
    /// Unlike exportXML, the sheet comes first and stays in the output. At tab depth 0 no wrapping
    /// g element is written, so the children appear at the top level.
    /// </summary>
    string IDXRenderable_exportEmbeddedXML(int tabDepth)
    {
        string embedded = "";
        if (mySheet != null)
            embedded = mySheet.exportXML(tabDepth, null);
        if (myVisible)
        {
            if (tabDepth > 0)
                embedded += new string('\t', tabDepth) + "<g " + createAttributes() + ">\r\n";
            foreach (IDXRenderable renderable in _Renderables)
            {
                embedded = embedded + renderable.exportEmbeddedXML(tabDepth + 1);
            }

            if (tabDepth > 0)
                embedded = embedded + new string('\t', tabDepth) + "</g>\r\n";
        }
        return embedded;
    }
    string IDXRenderable.exportEmbeddedXML(int tabDepth)
    {
        return IDXRenderable_exportEmbeddedXML(tabDepth);
    }
    /// <summary>
    /// create the attribute string for XML output.
    /// </summary>
    private string createAttributes()
    {
        // Values are built with '|' as the quote mark, and the final Replace turns every '|' into
        // '"'. That also includes any '|' inside an id, fill or stroke value.
        string tmp = " ";

        if (myLocalId)
            tmp = "id=|" + myId + "| ";
        if (myLocalTransform)
            tmp = tmp + " transform=|translate(" + BELNONORConverter.ToString(this.X) + "," + BELNONORConverter.ToString(this.Y)
                + ") rotate(" + BELNONORConverter.ToString(this.Rotation) + ")  scale(" + BELNONORConverter.ToString(this.ScalorX) + ")| ";
        if (mylocalFillColor)
        {
            if (string.IsNullOrEmpty(myFill))
                tmp = tmp + " fill=|none| ";
            else
                tmp = tmp + " fill=|" + myFill + "| ";
        }
        if (myLocalStrokeColor)
            tmp = tmp + " stroke=|" + myStroke + "| ";
        if (myLocalStrokeWidth)
            tmp = tmp + " stroke-width=|" + BELNONORConverter.ToString(this.myStrokeWidth) + "| ";
        if (myFont != null)
        {
            tmp = tmp + " font-family=|" + myFont.FontFamily + "| ";
            tmp = tmp + " font-size=|" + BELNONORConverter.ToString(myFont.Size) + "| ";
        }
        if (myLocalVisibility && myHidden)
            tmp = tmp + " visibility=|hidden| ";
     
        tmp=tmp.Replace('|', '"');
        return tmp;
    }//createAttributes()
    /// <summary>
    /// Links the component and its new instance both ways, copies the lock state, and parses the
    /// component's use node. The component is attached before addRenderable so that the placement
    /// is logged for undo. Returns the id the instance got when it was constructed.
    /// </summary>
    public int appendComponent(IDXComponentCallback component)
    {
        dxoFrameInstance obj=null;
        IDXRenderable io = null;
        IopenBELNONORXmlNode xml = null;
        

        xml = component.getSVGUse;

        obj = new dxoFrameInstance(myGE);
        obj.Locked = component.Locked;
        io = obj;
        obj.component = component;
        component.Renderable = obj;
        io.parseXML(xml);
        addRenderable(io);
        return io.getObjectId();

    }//appendComponent()

    // ***********************************************************
    // ******************** Pick interface ***********************
    // ***********************************************************
    private void IDXRenderable_pick(double XScreen, double YScreen, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g)
    {
        // The frame adds nothing to the pick list itself; only its children can be picked.
        foreach (IDXRenderable renderable in _Renderables)
            renderable.pick(XScreen, YScreen, pickList, pickLookup, g);
    }
    void IDXRenderable.pick(double XScreen, double YScreen, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g)
    {
         IDXRenderable_pick(XScreen, YScreen, pickList, pickLookup, g);
    }

    private void IDXRenderable_pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<string,IDXRenderable> pickLookup)
    {
        foreach (IDXRenderable renderable in _Renderables)
            renderable.pickWindow(window, pickList, pickLookup);
    }
    void IDXRenderable.pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup)
    {
        IDXRenderable_pickWindow(window, pickList, pickLookup);
    }
    /// <summary>
    /// Returns the live list, so changes made through it reorder or remove this frame's children
    /// directly.
    /// </summary>
    public List<IDXRenderable> getRenderables()
    {
        return _Renderables;
    }
    /// <summary>
    /// A new list holding the same child objects; undo snapshots use it so that later list changes
    /// do not reach them.
    /// </summary>
    public List<IDXRenderable> CloneRenderables()
    {
        List<IDXRenderable> clone = new List<IDXRenderable>();
        clone.AddRange(_Renderables);
        return clone;
    }
    public void paste(GraphicEngine g, Selection selected) { }
    void IDXRenderable.fillPropertyBag(int action, dxPropertyBag bag) { }
    void IDXRenderable.emptyPropertyBag(int action, dxPropertyBag bag) { }
    public void pick(double x, double y, List<IDXRenderable> pickedList, Dictionary<string,IDXRenderable> pickedLookup, GraphicEngine g)
      {
          foreach (IDXRenderable renderable in _Renderables)
              renderable.pick(x, y, pickedList, pickedLookup, g);
      }//pick()

      public int addPin(double x, double y, int pinID, String PinName, int orientation)
      {
          return -1;
      }//addPin()

      /// <summary>
      /// Built from the rectangle stored by the last draw.
      /// </summary>
      public dxWindow createWindow(GraphicEngine parent)
      {
          dxWindow window = new dxWindow();
          window.constructorRECT(myscreenRect, parent);
          return window;
      }//createWindow()

      public string toXML(String depth)
      {
          return "";
      }//toXML()

      /// <summary>
      /// translate the object by x,y deltas
      /// </summary>
      /// <param name="x">translate in x direction</param>
      /// <param name="y">translate in y direction</param>
      public void move(double x, double y, GraphicEngine g)
      {
          this.X = this.X + x;
          this.Y = this.Y + y;
          myTransform = modSVG.createMatrixWithScalor(X, Y, Rotation, ScalorX, ScalorY);
      }//move()

      /// <summary>
      /// Move an object to an absolute position. If the objects
      /// already has a position, its coordinates will be replaced
      /// there.
      /// </summary>

      public void Position(double x, double y)
      { 
          // Unlike translate, this does not mark the transform as local, so the new position is
          // not exported as a transform attribute.
          X = x;
          Y = y;
          myTransform = modSVG.createMatrixWithScalor(X, Y, Rotation, ScalorX, ScalorY);
      }//Position()
      
      /// <summary>
      /// create an updated transform matrix based on current values
      /// </summary>
      private IMatrix createMatrix()
      {
          return modSVG.createMatrixWithScalor(X, Y, Rotation, ScalorX, ScalorY);
      }//createMatrix()

      /// <summary>
      /// create an identity transform matrix
      /// </summary>
      private IMatrix createUnityMatrix()
      {
          return modSVG.createMatrixWithScalor(0.0, 0.0, 0, 1.0, 1.0);
      }//createUnityMatrix()

      /// <summary>
      /// Removes the child from the list without disposing it.
      /// </summary>
      void IDXRenderable.remove(IDXRenderable o)
      {
          _Renderables.Remove(o);
      }
      /// <summary>
      /// The frame keeps no cache of its own: IsCached always reports false, and drawCache draws
      /// nothing and returns null.
      /// </summary>
      public void createCache(DrawContext context) { }
      public dxRECT drawCache(DrawContext context) { return null; }
      public bool IsCached() { return false; }

      void IDXRenderable.find(string name, List<IDXComponentCallback> found)
      {
          foreach (IDXRenderable render in _Renderables)
              render.find(name, found);
      }
      #region Undo
      /// <summary>
      /// Copies the saved list into a new one, so later changes to the children do not alter the
      /// list held by the undo entry.
      /// </summary>
      private void SetRenderables(object renderables)
      {
          _Renderables = new List<IDXRenderable>();
          foreach (IDXRenderable r in (List<IDXRenderable>)renderables)
            _Renderables.Add(r);
      }
      /// <summary>
      /// An instance tied to a component is logged as a placement when the engine has an undo
      /// manager. The snapshot is taken before the Add, so undoing restores the list without the
      /// new instance.
      /// </summary>
      public void addRenderable(IDXRenderable render)
      {
		if (render is dxoFrameInstance)
		{
			dxoFrameInstance inst = (dxoFrameInstance)render;
			if (inst.component != null)
			{
                if (myGE.UndoManager != null)
                {
                    RenderableEdit param = new RenderableEdit();
                    param.Renderables = CloneRenderables();
                    param.Edits = new List<dxoFrameInstance>();
                    param.Edits.Add(inst);
                    myGE.UndoManager.AppendUndo(UndoableAction.ComponentPlace, this, param);
                }
			}
		}
          _Renderables.Add(render);
      }
      /// <summary>
      /// The snapshot is taken before any removal. Each deleted instance gives up its pins from the
      /// global pin set and keeps them in RestorePointPins, ready for undo. The manager is passed
      /// in, not read from the engine.
      /// </summary>
      public void DeleteSelection(IUndoManager manager, List<dxoFrameInstance> toDelete)
      {
          RenderableEdit param = new RenderableEdit();
          param.Renderables = CloneRenderables();
          param.Edits = toDelete;
          foreach (dxoFrameInstance d in toDelete)
          {
              _Renderables.Remove(d);
              d.RestorePointPins = myGE.globalPins.DeletePinsForComponent(d.component);
          }
          manager.AppendUndo(UndoableAction.ComponentDelete, this, param);
      }


      /// <summary>
      /// Each case logs the opposite step before applying the saved one, so undoing an undo acts as
      /// redo.
      /// </summary>
      public void Undo(IUndoManager manager,IUndoAction action)
      {
          UndoableAction what = action.ActionToUndo;
          RenderableEdit param;
          switch (what)
          {
              case UndoableAction.ComponentRotate:
                  // The current angle is logged first, so the rotation can be undone again after
                  // this one.
                  manager.AppendUndo(UndoableAction.ComponentRotate, this, this.Rotation);
                  this.Rotation = (int)action.ActionParam;
				if (_instance != null) _instance.Dirty();
                  break;
              case UndoableAction.ComponentPlace:
              case UndoableAction.ComponentDelete:
                  param = (RenderableEdit)action.ActionParam;
                  foreach (dxoFrameInstance d in param.Edits)
                  {
                      // An instance that keeps pins is off the sheet: they go back. Else it is on
                      // the sheet: its pins come out and are kept for the next replay.
                      if (d.RestorePointPins != null)
                      {
                          myGE.globalPins.RestorePinsForComponent(d.component, d.RestorePointPins);
                          d.RestorePointPins = null;
                      }
                      else
                      {

                          d.RestorePointPins = myGE.globalPins.DeletePinsForComponent(d.component);
                      }
                  }
                  // Swaps the current list with the snapshot and logs the same payload again.
                  // Example: deleting A leaves [B] with snapshot [A,B]. Undo restores [A,B] and
                  // A's pins and stores [B], and a second replay removes A again along with its
                  // pins.
                  List<IDXRenderable> current = CloneRenderables();
                  _Renderables = param.Renderables;
                  param.Renderables = current;
                  manager.AppendUndo(what, this, param);
                  break;
              case UndoableAction.ComponentZOrder:
                  {
                      // Logs the current order before restoring the saved one, so the reorder can
                      // be replayed.
                      manager.AppendUndo(UndoableAction.ComponentZOrder, this, this.CloneRenderables());
                      SetRenderables(action.ActionParam);
                      break;
                  }
              default:
                  break;
          }
      }
#endregion
        public bool Visible
        {
            // Setting false hides the frame from draw, export and parameter updates.
            set { myVisible = value; }
        }

        public int RenderedWidth
        {
            get { return 0; }
        }

        public bool IsDeleted { get; set; }
    }//dxFrame class
}//namespace
