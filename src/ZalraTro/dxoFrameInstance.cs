/*
 * Places one graphics frame in a drawing, with its own position, rotation, scale and transform,
 * built either by constructor or by parsing an SVG "use" or "g" node. Drawing pushes its
 * transform, visibility and the instance itself onto the draw context, then delegates to the
 * frame. When a component callback is attached, moves, rotations and scaling are mirrored onto the
 * component, and the previous values go to the component's undo manager, which later calls Undo to
 * restore them. For pixel renderers, createCache renders the instance once into a bitmap, and
 * drawCache then blits it, shifting the component's pins to match. Dispose releases the frame, the
 * store entry and the engine's unique key.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.parameters;
using ZalraTro.Interfaces;

namespace ZalraTro {
    public class dxoFrameInstance : IDXRenderable, IDXRenderablePublic, IDisposable, IUndoActionListener {
        private IDXRenderable _myFrame;
        private double myX;
        private double myY;
        private int myRotation;
        /// <summary>
        /// Uniform scale; parseXML passes this one field by ref for both scale outputs, so it ends
        /// up holding whichever value the parser writes last.
        /// </summary>
        private double myScalor;
        /// <summary>
        /// Local transform; draw multiplies it by the context's global transform unless
        /// myUnityTransfrom is set, and parseXML rebuilds it from myX/myY when no transform
        /// attribute produced one.
        /// </summary>
        private IMatrix myTransform;
        private int myObjectId;
        /// <summary>
        /// Pick weight stored by the last successful pick and returned by getLastPickweight.
        /// </summary>
        private double myWeight;
        private String myXML;
        private bool myMoving;
        private bool myLocked = false;
        /// <summary>
        /// Set when a "use" node was parsed; move then only shifts myX/myY, and exportEmbeddedXML
        /// resolves the frame through myXLink.
        /// </summary>
        private bool myUse;
        private String myXLink;
        private IDXComponentCallback myComponent;
        private int myLayers;
        private GraphicEngine myGE;
        /// <summary>
        /// Cached rendering of the component for pixel renderers, together with its graphics; both
        /// are read and replaced under myCacheLock.
        /// </summary>
        private IBitmap myCache;
        private IGraphics gCache;
        /// <summary>
        /// Offset, in zoomed pixels, from the zoomed component position to the cached bitmap's
        /// top-left; computed in createBitmapCache and added back in drawPixelCache.
        /// </summary>
        private int myCacheDX;
        private int myCacheDY;
        /// <summary>
        /// Screen bounds from the most recent draw or cache blit; picking tests against it, and
        /// Dispose sets it to null.
        /// </summary>
        private dxRECT myscreenRect;
        /// <summary>
        /// The component's pins captured when the bitmap cache is built, so each cache blit can
        /// shift them to where the image lands.
        /// </summary>
        private Dictionary<string, pinRef> myPinsCache = null;
        /// <summary>
        /// Result of the last isHidden call; pick and pickWindow read this stored value and do not
        /// evaluate visibility again.
        /// </summary>
        private bool myHidden = false;
        /// <summary>
        /// Set when a "use" target was found inline and parsed as a child of this node; draw then
        /// applies the global transform alone.
        /// </summary>
        private bool myUnityTransfrom;
        private bool myVisible;
        private string myCacheLock = "Lock";
        /// <summary>
        /// Copied into the context's SmallFont on each draw; the component setter derives it from
        /// the component name.
        /// </summary>
        private bool mSmallFont = false;
        private bool IsDisposed;
        /// <summary>
        /// The engine must be non-null: its GraphicObjects issues the unique id that later becomes
        /// the object key. The instance starts visible with an identity transform and a scale of 1.
        /// </summary>
        public dxoFrameInstance(GraphicEngine g) {
            this.myVisible = true;
            this.myGE = g;
            myscreenRect = new dxRECT();
            myObjectId = g.GraphicObjects.getUniqueKey(this);
            myRotation = 0;
            myTransform = new matrix();
            myTransform.setUnity();
            myScalor = 1.0;
        }
        public IDXRenderable GraphicsFrame {
            get { return _myFrame; }
            // Setting a frame links it back through Instance; the cast means any non-null frame
            // must be a dxFrame, or an InvalidCastException is thrown.
            set {
                _myFrame = value;
                if (_myFrame != null) {
                    ((dxFrame)_myFrame).Instance = this;
                }
            }
        }

        public bool IsRoot { set; get; } = false;

        public List<pinRef> RestorePointPins { set; get; } = null;

        /// <summary>
        /// Flags the whole engine for redraw, and does nothing after Dispose has cleared myGE.
        /// </summary>
        public void Dirty() {
            if (myGE != null) {
                myGE.Dirty = true;
            }
        }

        public bool Locked {
            get { return myLocked; }
            // The lock is also set on the component; move returns early while locked.
            set {
                if (myComponent != null) {
                    myComponent.Locked = value;
                }
                myLocked = value;
            }
        }
        /// <summary>
        /// An invisible instance is hidden; a visible one without a component is never hidden;
        /// otherwise the context decides by component name. The result is stored in myHidden for
        /// later picks.
        /// </summary>
        public bool isHidden(DrawContext context) {
            if (!myVisible) { myHidden = true; }
            else if (myComponent == null) {
                myHidden = false;
            }
            else { myHidden = context.IsHiddenComponent(myComponent.name); }
            return myHidden;
        }
        /// <summary>
        /// Context pushes are undone in finally, in reverse order, so the context stacks stay
        /// balanced even if the frame throws. Any exception is swallowed and the last screen rect
        /// is returned.
        /// </summary>
        dxRECT IDXRenderable.draw(DrawContext context) {
            try {
                if (myComponent != null) {
                    context.SmallFont = mSmallFont;
                    context.ClearFillRegion();
                }
                if (GraphicsFrame == null) {
                    return null;
                }
                context.pushFrameInstance(this);
                if (myUnityTransfrom) {
                    context.pushTransform(context.GlobalTransform);
                }
                else {
                    // Multiplying a clone leaves myTransform unchanged, whatever multiply does to
                    // its receiver.
                    context.pushTransform(myTransform.clone().multiply(context.GlobalTransform));
                }
                // Content is pushed as invisible when this instance's moving state differs from
                // the pass's DrawMoving, so moving and still parts draw in separate passes.
                context.pushVisible(context.visible && (context.DrawMoving == myMoving));
                try {
                    dxRECT R = GraphicsFrame.draw(context);
                    // The component draws itself into the frame's bounds only while
                    // createBitmapCache has drawCache switched on.
                    if (myComponent != null && context.drawCache) {
                        myComponent.draw(context.drawOnto,context.Zoom,R.Left,R.Top,R.Width,R.Height);
                    }
                    // The frame's bounds become this instance's screen rect, which picking and
                    // RenderedWidth use.
                    myscreenRect.setBoundary(R);
                }
                finally {
                    context.popVisible();
                    context.popTransform();
                    context.popFrameInstance();
                }
                return myscreenRect;
            }
            catch (Exception) {
            }
            return myscreenRect;
        } 
        public List<IDXRenderable> getChildren() {
            // Needs a frame; with none set this throws NullReferenceException.
            return GraphicsFrame.getChildren();
        }
        private double IDXRenderable_getLastPickweight() {
            return myWeight;
        }
        double IDXRenderable.getLastPickweight() {
            return IDXRenderable_getLastPickweight();
        }
        private double IDXRenderable_getPickweight(double XScreen, double YScreen) {
            return myscreenRect.Weight(XScreen, YScreen);
        }
        double IDXRenderable.getPickweight(double XScreen, double YScreen) {
            return IDXRenderable_getPickweight(XScreen, YScreen);
        }
        public IDXComponentCallback component {
            get { return myComponent; }
            set {
                myComponent = value;
                if(myComponent!=null) {
                    // Uses non-short-circuit |, so both names are compared; either name turns
                    // small font on.
                    mSmallFont = myComponent.name=="com.solvaria.svg.Fritzing" | myComponent.name=="OpenBELNONORLibVB.Drawing.SVGElt";
                }
            }
        }
        private bool IDXRenderable_Moving {
            get { return myMoving; }
            // Passes the flag on to the frame, so the whole subtree joins the same moving or still
            // draw pass.
            set {
                myMoving = value;
                if (GraphicsFrame != null) {
                    GraphicsFrame.IsMoving = value;
                }
            }
        }
        bool IDXRenderable.IsMoving {
            get { return IDXRenderable_Moving; }
            set { IDXRenderable_Moving = value; }
        }
        public IDXRenderable getI {
            get { return this; }
        }
        /// <summary>
        /// IsDisposed makes repeat calls do nothing. Disposal removes the component's frame from
        /// the store by its active name, destroys the frame, and frees the engine's unique key;
        /// myGE is cleared only when GraphicObjects exists.
        /// </summary>
        public void Dispose() {
            if (!IsDisposed) {
                IsDisposed = true;
                if (myComponent != null) {
                    if (myGE.FrameStore != null) {
                        myGE.FrameStore.removeFrame(myComponent.ActiveName);
                    }
                    myComponent = null;
                }
                if (GraphicsFrame != null) {
                    GraphicsFrame.destructor();
                    GraphicsFrame = null;
                }
                if (myGE != null) {
                    if (myGE.GraphicObjects != null) {
                        myGE.GraphicObjects.KillUnique(this);
                        myGE = null;
                    }
                    myComponent = null;
                    myscreenRect = null;
                }
            }
        }
        void IDXRenderable.destructor() {
            Dispose();
        }
        private int IDXRenderable_getObjectId() {
            return myObjectId;
        }
        int IDXRenderable.getObjectId() {
            return IDXRenderable_getObjectId();
        }
        private String IDXRenderable_getObjectKey() {
            // The object key is the numeric object id turned into a string, so it is unique
            // wherever the id is.
            return BELNONORConverter.ToString(myObjectId);
        }
        String IDXRenderable.getObjectKey() {
            return IDXRenderable_getObjectKey();
        }
        private dxRECT IDXRenderable_getScreenRECT() {
            return myscreenRect;
        }
        dxRECT IDXRenderable.getScreenRECT() {
            return IDXRenderable_getScreenRECT();
        }
        /// <summary>
        /// Stores the node's outer XML and clears the transform. A "use" node takes its transform,
        /// position and frame link from its attributes; a "g" node is parsed as a new dxFrame.
        /// Errors are swallowed, and the result is always true.
        /// </summary>
        bool IDXRenderable.parseXML(IopenBELNONORXmlNode xml) {
            try {
                myXML = xml.OuterXml;
                myTransform = null;
                switch (xml.Name) {
                    case "use":
                        myUse = true;
                        foreach (IopenBELNONORXmlNode att in xml.Attributes) {
                            switch (att.Name) {
                                case "transform":
                                    // Position, rotation and scale are passed by ref so the parser
                                    // can write them into the fields as well as return the matrix.
                                    myTransform = modSVG.createMatrixFromAttributeString(att.Value, ref myX, ref myY, ref myRotation, ref myScalor, ref myScalor);

                                    break;
                                case "x":
                                    myX = modSVG.calcX(att.Value);
                                    break;
                                case "y":
                                    myY = modSVG.calcY(att.Value);
                                    break;
                                // Both attribute names share one branch, and the first character
                                // is dropped, so "#a" names frame id "a".
                                case "xlink":
                                case "href":
                                    myXLink = att.Value;
                                    if (myXLink.Length > 1) {
                                        string frameName = myXLink.Substring(1);
                                        // Lookup order: a frame already in the store; otherwise
                                        // the element with that id in the owning document,
                                        // appended to this node and parsed together with it under
                                        // a unity transform; otherwise the store is asked anyway.
                                        if (myGE.FrameStore.FrameExists(frameName)) {
                                            GraphicsFrame = myGE.FrameStore.getFrameById(frameName);
                                        }
                                        else {
                                            IopenBELNONORXmlNode use = xml.OwnerDocument.DocumentElement.SelectSingleNode("//*[@id='" + frameName + "']");
                                            if (use != null) {
                                                xml.AppendChild(use);
                                                myUnityTransfrom = true;
                                                GraphicsFrame = new dxFrame(myGE);
                                                GraphicsFrame.parseXML(xml);
                                            }
                                            else {
                                                GraphicsFrame = myGE.FrameStore.getFrameById(frameName);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case "g":
                        GraphicsFrame = new dxFrame(myGE);
                        GraphicsFrame.parseXML(xml);
                        break;
                }
            }
            catch (Exception) {
            }
            // If no transform attribute produced a matrix, including after an exception, a plain
            // translation from myX/myY is used.
            if (myTransform == null)
                myTransform = modSVG.createMatrixFromXY(myX, myY);
            return true;
        }
        void IDXRenderable.updateDrawingParameter(DrawParameter param) {
            if (GraphicsFrame != null) {
                GraphicsFrame.updateDrawingParameter(param);
            }
        }
        private String IDXRenderable_exportXML(int tabDepth,
          Dictionary<IDXComponentCallback, IDXComponentCallback> filter) {
            // Components named as controls, origin, frame, grid or icon export nothing. All others
            // delegate to the frame, passing null in place of the filter.
            if (myComponent != null) {
                if (myComponent.name.StartsWith("BELNONOR.CDK.BELNONORControl")) {
                    return "";
                }
                switch (myComponent.name) {
                    case "OpenBELNONORLibVB.Drawing.Origin":
                    case "OpenBELNONORLibVB.Drawing.Frame":
                        return "";
                    case "OpenBELNONORLibVB.Drawing.Grid":
                    case "OpenBELNONORLibVB.Drawing.Icon":
                        return "";
                }
            }
            return GraphicsFrame.exportXML(tabDepth, null);
        }
        String IDXRenderable.exportXML(int tabDepth,
          Dictionary<IDXComponentCallback, IDXComponentCallback> filter) {
            return IDXRenderable_exportXML(tabDepth, filter);
        }
        private String IDXRenderable_exportEmbeddedXML(int tabDepth) {
            String xml = "";

            // A "use" instance exports its linked frame from the store one tab level deeper; any
            // other exports its own frame at the same depth.
            if (myUse) {
                if (myXLink != null) {
                    IDXRenderable frame = myGE.FrameStore.getFrameById(myXLink.Substring(1));
                    xml += frame.exportEmbeddedXML(tabDepth + 1);
                }
            }
            else {
                xml += GraphicsFrame.exportEmbeddedXML(tabDepth);
            }
            return xml;
        }
        String IDXRenderable.exportEmbeddedXML(int tabDepth) {
            return IDXRenderable_exportEmbeddedXML(tabDepth);
        }
        private void IDXRenderable_pick(double XScreen, double YScreen, List<IDXRenderable> pickList, Dictionary<String, IDXRenderable> pickLookup, GraphicEngine g) {
            IDXRenderable pick = null;
            // Relies on myHidden from the last isHidden call and on the last drawn screen rect. A
            // pickLookup that already holds this object key makes Add throw.
            if (!myHidden && myscreenRect.Contains(XScreen, YScreen)) {
                myWeight = IDXRenderable_getPickweight(XScreen, YScreen);
                pick = this;
                pickLookup.Add(IDXRenderable_getObjectKey(), pick);
                pickList.Add(pick);
            }
        }
        void IDXRenderable.pick(double XScreen, double YScreen, List<IDXRenderable> pickList, Dictionary<String, IDXRenderable> pickLookup, GraphicEngine g) {
            IDXRenderable_pick(XScreen, YScreen, pickList, pickLookup, g);
        }
        private void IDXRenderable_pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<String, IDXRenderable> pickLookup) {
            if (!myHidden) {
                // Picked only when the whole screen rect lies inside the window.
                if (window.Contains(myscreenRect)) {
                    pickLookup.Add(IDXRenderable_getObjectKey(), this);
                    pickList.Add(this);
                }
            }
        }
        void IDXRenderable.pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<String, IDXRenderable> pickLookup) {
            IDXRenderable_pickWindow(window, pickList, pickLookup);
        }
        /// <summary>
        /// Builds a rotation matrix, multiplies it by a uniform scale matrix only when myScalor is
        /// not 1.0, then multiplies the result by a translation to (myX, myY).
        /// </summary>
        private IMatrix createMatrix() {
            IMatrix m1 = null;
            IMatrix m_1 = null;
            IMatrix m_s = null;

            if (myScalor != 1.0) {
                m_s = new matrix();
                m_s.setScale(myScalor, myScalor);
                m_1 = new matrix();
                m_1.setRotateSpecial(myRotation);
                m_1 = m_1.multiply(m_s);
            }
            else {
                m_1 = new matrix();
                m_1.setRotateSpecial(myRotation);
            }

            m1 = new matrix();
            m1.setTranslate(myX, myY);
            return m_1.multiply(m1);
        }
        /// <summary>
        /// Second stage of setup after the engine constructor: stores the placement and frame, then
        /// derives myTransform from them.
        /// </summary>
        public void constructor(dxFrame frame, double x1, double y1, int orientation, double scalor) {
            myX = x1;
            myY = y1;
            myRotation = orientation;
            myScalor = scalor;
            GraphicsFrame = frame;
            myTransform = createMatrix();
        }
        public void rotateLeft() {
            dxFrame c = (dxFrame)GraphicsFrame;
            IDXComponentCallback comp = myComponent;
            if (comp != null)
                myComponent.UndoManager.AppendUndo(UndoableAction.ComponentRotate, this, c.Rotation);

            c.rotateLeft();
            if (comp != null)
                myComponent.Rotation = c.Rotation;
        }
        public int Rotation {
            get {
                // Read from the frame, not from myRotation, so it reflects rotateLeft/rotateRight
                // and undo.
                return ((dxFrame)GraphicsFrame).Rotation;
            }
        }
        public void rotateRight() {
            dxFrame c = (dxFrame)GraphicsFrame;
            IDXComponentCallback comp = myComponent;
            if (comp != null)
                comp.UndoManager.AppendUndo(UndoableAction.ComponentRotate, this, c.Rotation);

            c.rotateRight();
            if (comp != null)
                comp.Rotation = c.Rotation;
        }
        public void ExpandBoundary(dxRECT R) {
            dxFrame c = (dxFrame)GraphicsFrame;
            // Uses the frame's model coordinates, not the screen rect: a frame at (10,20) sized
            // 30x40 gives the box (10,20)-(40,60).
            R.ExpandBoundary(c.X, c.Y, c.X + c.width, c.Y + c.height);
        }
        public void SetBoundary(dxRECT R) {
            dxFrame c = (dxFrame)GraphicsFrame;
            R.setBoundary(c.X, c.Y, c.X + c.width, c.Y + c.height);
        }
        public void scale(dxRECT bounds, bool grow) {
            dxFrame f = null;
            f = (dxFrame)GraphicsFrame;
            IDXComponentCallback comp = myComponent;
            if (comp != null)
                comp.UndoManager.AppendUndo(UndoableAction.ComponentScale, this, new double[] { f.X, f.Y, f.ScalorX });

            if (grow) {
                f.grow(bounds);
            }
            else {
                f.shrink(bounds);
            }
            if (comp != null) {
                comp.scalor = (float)f.getScalor;
                comp.x = (float)f.X;
                comp.y = (float)f.Y;
            }
        }
        public void move(double x, double y, GraphicEngine g) {
            dxFrame frame = null;
            // Locked instances ignore moves. A "use" instance adds the offsets to its own position
            // and rebuilds the transform with no undo entry. Any other records the old frame
            // position, passes the offsets to the frame and copies the new position to the
            // component.
            if (myLocked) return;
            if (myUse) {
                myX += x;
                myY += y;
                myTransform = createMatrix();
                return;
            }
            frame = (dxFrame)GraphicsFrame;
            if (myComponent != null) {
                myComponent.UndoManager.AppendUndo(UndoableAction.ComponentMoveXY, this, new double[] { frame.X, frame.Y });
            }
            frame.move(x, y, g);
            if (myComponent != null) {
                myComponent.x = (float)frame.X;
                myComponent.y = (float)frame.Y;
            }
        }
        private void IDXRenderable_remove(IDXRenderable o) {
        }
        void IDXRenderable.remove(IDXRenderable o) {
            IDXRenderable_remove(o);
        }
        private static int cacheCount = 0;
        /// <summary>
        /// The first call creates a bitmap of at least 1x1 from the current canvas. Later calls
        /// reuse it, clearing it to transparent, when the size matches; on a size change or a
        /// failed clear, the old graphics are disposed and a new bitmap comes from
        /// GraphicEngine.GX.
        /// </summary>
        private void createCacheCanvas(DrawContext context, dxRECT rOriginal) {
            Monitor.Enter(myCacheLock);
            try {
                if (myCache == null) {
                    myCache = context.drawOnto.createBitmap(Math.Max(rOriginal.Width, 1), Math.Max(rOriginal.Height, 1));
                    gCache = context.drawOnto.createGraphicsFromImageAntiAliasText(myCache);
                }
                else {
                    bool yes = false;
                    if (myCache.Width == rOriginal.Width && myCache.Height == rOriginal.Height) {
                        try {
                            gCache.Clear(context.drawOnto.ColorTransparent);
                            yes = true;
                        }
                        catch (Exception) {
                        }
                    }
                    if (!yes) {
                        gCache.Dispose();
                        myCache = GraphicEngine.GX.createBitmap(Math.Max(rOriginal.Width, 1), Math.Max(rOriginal.Height, 1));
                        gCache = GraphicEngine.GX.createGraphicsFromImageAntiAliasText(myCache);
                    }
                }
            }
            finally { Monitor.Exit(myCacheLock); }        
             
        }
        /// <summary>
        /// Needs a component. The first draw measures with a zoom-only transform; createCache calls
        /// this only for pixel renderers, so visible is false and only the bounds are kept.
        /// </summary>
        private void createBitmapCache(DrawContext context) {
            myComponent.PrepareDraw();

            matrix oldTransform = (matrix)context.GlobalTransform;
            matrix m = new matrix();
            m.IMatrix_setScale(context.Zoom, context.Zoom);
            context.GlobalTransform = m;

            context.visible = !context.g.IsPixelRenderer;
            // The clone is needed because draw returns myscreenRect itself, which the second draw
            // overwrites.
            dxRECT R = ((IDXRenderable)this).draw(context).clone();

            createCacheCanvas(context, R);

            context.visible = true;
            matrix m2 = new matrix();
            // Shifts the bounds' top-left to the bitmap origin: with R.Left 120 and R.Top 80,
            // content at (120,80) is drawn at (0,0).
            m2.IMatrix_setTranslate(Convert.ToDouble(-R.Left), Convert.ToDouble(-R.Top));
            context.GlobalTransform = m.IMatrix_multiply(m2);

            IGraphics oldCanvas = context.drawOnto;

            context.drawOnto = gCache;
            context.drawCache = true;
            ((IDXRenderable)this).draw(context);
            context.drawCache = false;

            // With a component x of 50 at zoom 2 (that is 100) and R.Left 96, myCacheDX is -4.
            myCacheDX = (int)(R.Left - ((myComponent.x * context.Zoom)));
            myCacheDY = (int)(R.Top - ((myComponent.y * context.Zoom)));

            // Pins record their current place as origin so each cache blit can shift them relative
            // to it.
            myPinsCache = context.g.globalPins.getPinsForComponent(myComponent);
            foreach (pinRef pin in myPinsCache.Values) {
                pin.markOrigin();
            }
            // Restores the transform and canvas; context.visible stays true and drawCache false
            // afterwards.
            context.GlobalTransform = oldTransform;
            context.drawOnto = oldCanvas;
            cacheCount++;
            myComponent.IsDirty = false; 
        }

        private void createXamlCache(DrawContext context) {
        }
        public void createCache(DrawContext context) {
            // XOR skips instances whose moving state does not match the current pass, as drawCache
            // does.
            if (context.DrawMoving ^ myMoving) return;
            if (context.g.IsPixelRenderer) {
                createBitmapCache(context);
                return;
            } 
            createXamlCache(context);
        }
        private dxRECT drawPixelCache(DrawContext context) {
            try {
                // Bitmap position is offset plus (component x + engine XOffset) times zoom: DX -4,
                // x 50, XOffset 0 and zoom 2 give x1 = 96.
                int x1 = (int)(myCacheDX+((myComponent.x+context.g.XOffset)*context.g.Zoom));
                int y1 = (int)(myCacheDY +((myComponent.y+context.g.YOffset) * context.g.Zoom));
                int x2 = x1 + myCache.Width;
                int y2 = y1 + myCache.Height;
                dxRECT pr = new dxRECT(x1, y1, x2, y2);
                // The blit is skipped when hidden, yet pins are still shifted and the screen rect
                // updated. Any exception, such as a missing cache, returns null.
                if (!isHidden(context)) {
                    Monitor.Enter(myCacheLock);
                    try {
                        context.drawOnto.DrawImage(myCache, x1, y1);
                    }
                    finally { Monitor.Exit(myCacheLock); }
                } 
                foreach (pinRef pin in myPinsCache.Values) {
                    pin.shift(x1, y1);
                }
                myscreenRect = pr;
                return pr;
            }
            catch (Exception) {
            }
            return null;
        }
        public dxRECT drawCache(DrawContext context) {
            if (context.DrawMoving ^ myMoving) return null;
            return drawPixelCache(context);
        }
        public bool IsCached() {
            // A dirty component forces a rebuild even if a bitmap exists; otherwise the bitmap is
            // checked under the lock. Needs a component.
            if (myComponent.IsDirty) {
                return false;
            }
            bool iscache = false; 
            Monitor.Enter(myCacheLock);
            try {
                iscache = (myCache != null);
            }
            finally { Monitor.Exit(myCacheLock); }
            return iscache;
        }
        void IDXRenderable.find(String name, List<IDXComponentCallback> found) {
            if (myComponent != null) {
                String n = myComponent.name;
                // "*" matches any component.
                if (name == "*" || name == n) {
                    found.Add(myComponent);
                }
            }
        }

        public bool Visible {
            set {
                // A change marks the component dirty so IsCached reports false and the cache is
                // rebuilt; a component is needed whenever the value changes.
                if (value  != myVisible) {
                    myComponent.IsDirty = true;
                }
                myVisible = value;
            }
        }
        public int RenderedWidth {
            // Width of the last drawn or blitted screen rect.
            get { return myscreenRect.Width; }
        }

        void IDXRenderable.fillPropertyBag(int action, dxPropertyBag bag) {
        }

        void IDXRenderable.emptyPropertyBag(int action, dxPropertyBag bag) {
        }

        /// <summary>
        /// Each case first records the current state with the undo manager as a new entry, then
        /// applies the stored values and marks the component dirty so the bitmap cache is rebuilt.
        /// Without a component nothing changes.
        /// </summary>
        public void Undo(IUndoManager manager, IUndoAction action) {
            UndoableAction uAction = action.ActionToUndo;
            switch (uAction) {
                case UndoableAction.ComponentMoveXY: {
                    // The parameter layouts match what move, rotate and scale record: [x, y] for a
                    // move, an int orientation for a rotation, and [x, y, scaleX] for a scale.
                    double[] xy = (double[])action.ActionParam;
                    double xx = xy[0];
                    double yy = xy[1];
                    if (myComponent != null) {
                        dxFrame frame = (dxFrame)GraphicsFrame;
                        myComponent.UndoManager.AppendUndo(UndoableAction.ComponentMoveXY, this, new double[] { frame.X, frame.Y });
                        frame.Position(xx, yy);
                        myComponent.x = (float)xx;
                        myComponent.y = (float)yy;
                        myComponent.IsDirty = true;
                    }
                    break; }
                case UndoableAction.ComponentRotate: {
                    int orientation = (int)action.ActionParam;
                    if (myComponent != null) {
                        dxFrame frame = (dxFrame)GraphicsFrame;
                        myComponent.UndoManager.AppendUndo(UndoableAction.ComponentRotate, this, frame.Rotation);
                        frame.Rotation = orientation;
                        myComponent.Rotation = orientation;
                        myComponent.IsDirty = true;
                    }
                    break; }
                case UndoableAction.ComponentScale: {
                    double[] xyScale = (double[])action.ActionParam;
                    if (myComponent != null) {
                        dxFrame frame = (dxFrame)GraphicsFrame;
                        myComponent.UndoManager.AppendUndo(UndoableAction.ComponentScale, this, new double[] { frame.X, frame.Y, frame.ScalorX });
                        frame.Scale(xyScale[0], xyScale[1], xyScale[2]);
                        myComponent.scalor = (float)frame.getScalor;
                        myComponent.x = (float)frame.X;
                        myComponent.y = (float)frame.Y;
                        myComponent.IsDirty = true;
                    }
                    break; }
            }
        }
    }
}
