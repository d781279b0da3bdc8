/*
 * Base class for SVG-style drawing primitives: it turns an element's style attributes into a pen
 * and a solid brush, and it supplies hit-testing and export around the screen rectangle a subclass
 * computes in draw. parseXML resets the style fields and reads the attributes. Colour and opacity
 * values starting with "@" are resolved to DrawParameter objects through the GraphicEngine, and
 * other values are parsed as literals. A subclass's draw calls createBrushAndPen, which rebuilds
 * the pen and brush only when a parameter change has marked them dirty or the context zoom differs
 * from the zoom they were built for. Missing colour, width and opacity are inherited from
 * enclosing frames through DrawContext.GetNamedAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraTro.Interfaces;
using com.solvaria.interfaces;

using com.solvaria.openBELNONOR.common;


namespace ZalraTro
{
    /// <summary>
    /// This class handles the IDXRenderable calls this primitive implements, and provides the ability to handle SVG attributes such
    /// as fill, pen etc. It is generic because all primitives can support theml.
    /// </summary>
    public abstract class DrawPrimitive : IDXRenderable, com.solvaria.interfaces.IDXRenderablePublic, IDisposable, IDrawParameterChanged
    {
        /// <summary>
        /// Key obtained from the engine's GraphicObjects registry; getObjectKey turns it into the
        /// pick lookup key.
        /// </summary>
        private int myObjectId;
        /// <summary>
        /// -1 means no literal opacity was given. Otherwise it holds a 0..255 alpha taken from an
        /// opacity or fill-opacity attribute.
        /// </summary>
        protected int myOpacityValue = -1;
        protected string myOpacityName;
        protected int myWeight;
        protected string myXML;
        /// <summary>
        /// -1 means no explicit stroke-width; createPen then inherits one from the context.
        /// </summary>
        protected double myPenWidth;
        protected com.solvaria.interfaces.IColor myStrokeColor;
        protected DrawParameter myFillColorAttribute;
        protected DrawParameter myPenColorAttribute;
        protected string myFillColorName;
        protected com.solvaria.interfaces.IColor myFillColor;
        protected DrawParameter myOpacityAttribute;
        protected com.solvaria.interfaces.IBrush myBrush;
        protected string myPenColorName;
        protected com.solvaria.interfaces.IPen myPen;
        /// <summary>
        /// Set by a stroke or fill value of "none"; the matching create method then builds nothing.
        /// </summary>
        protected bool none_stroke;
        protected bool none_fill;

        private GraphicEngine g;
        protected com.solvaria.interfaces.IMatrix _localNodeTransform;
        protected bool circleCaps;
        /// <summary>
        /// Forces the next createBrushAndPen to rebuild even when the zoom is unchanged.
        /// </summary>
        private bool dirtyBrushPen;
        private bool _disposed;
        protected dxRECT myscreenRect = new dxRECT();
        protected bool myIsPickable = true;

        /// <summary>
        /// _zoom will always contain the zoom factor for the currently created brush and pen, so that DrawPrimitives::draw() 
        /// can monitor whether the pen and brush need to be recalculated.
        /// </summary>
        protected double _zoom = 1.0;
        protected double _penScaleFactor = 1.0;
        /// <summary>
        /// Stays -1 until createBrush resolves it; after that it keeps an alpha value across
        /// rebuilds.
        /// </summary>
        private int _opacity = -1;

        public abstract dxRECT draw(DrawContext context);

        /// <summary>
        /// If registration throws, the exception is discarded and myObjectId stays 0.
        /// </summary>
        public DrawPrimitive(GraphicEngine g)
        {

            this.g = g;
            try
            {
                myObjectId = g.GraphicObjects.getUniqueKey(this);
            }
            catch (Exception e)
            {
                ;
            }
        }

        /// <summary>
        /// Guarded by _disposed, so later calls do nothing. It removes this object from the
        /// registry and drops g, so Dirty and any attribute parsing that goes through the engine
        /// must not run after disposal.
        /// </summary>
        public virtual void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                if (g != null)
                {
                    if (g.GraphicObjects != null)
                    {
                        g.GraphicObjects.KillUnique(this);
                    }
                    g = null;
                }
                if (myBrush != null)
                {
                    myBrush.Dispose();
                    myBrush = null;
                }
                if (myPen != null)
                {
                    myPen.Dispose();
                    myPen = null;
                }
                myFillColorAttribute = null;
                myOpacityAttribute = null;
            }
        }

        public bool IsRoot
        {
            get;
            set;
        }

        public void Dirty()
        {
            this.g.Dirty = true;
        }

        /// <summary>
        /// Combines the node's own transform attribute with the context transform; without a local
        /// transform, the context's matrix object itself is returned. CreateGlobalTransform_ gives
        /// the same result, because both context properties read the same field.
        /// </summary>
        protected com.solvaria.interfaces.IMatrix CreateTransform(DrawContext context)
        {
            com.solvaria.interfaces.IMatrix transform = context.RendererTransform;
            if (_localNodeTransform != null)
            {
                return _localNodeTransform.multiply(transform);
            }
            else
                return transform;
        }

        public com.solvaria.interfaces.IMatrix LocalTransform
        {
            get { return _localNodeTransform; }
        }
        protected com.solvaria.interfaces.IMatrix CreateGlobalTransform_(DrawContext context)
        {
            com.solvaria.interfaces.IMatrix transform = context.GlobalTransform;
            if (_localNodeTransform != null)
            {
                return _localNodeTransform.multiply(transform);
            }
            else
                return transform;
        }

        #region IDXRenderable

        void IDXRenderable.destructor()
        {
            Dispose();
        }

        /// <summary>
        /// The colour comes from a bound pen-colour parameter if there is one, else from the parsed
        /// stroke colour, else from the inherited stroke attribute; with no colour, no new pen is
        /// made. A width of -1 is replaced once by the inherited stroke-width (default 1), and that
        /// value is kept. The width is scaled by _zoom and clamped to at least 0.01: 1.5 at zoom 2
        /// gives 3.0, and 0 gives 0.01.
        /// </summary>
        private void createPen(DrawContext context)
        {
            if (none_stroke)
                return;
            if (myPen != null)
                myPen.Dispose();
            if (myPenColorAttribute != null)
            {
                myStrokeColor = myPenColorAttribute.GetColorRGB(this);
            }
            if (myStrokeColor == null)
                myStrokeColor = GraphicEngine.GX.getSVGColor(context.GetNamedAttribute("stroke"));

            if (myStrokeColor != null)
            {
                if (myPenWidth == -1)
                {
                    string strWidth = context.GetNamedAttribute("stroke-width");
                    if (strWidth != null)
                        myPenWidth = BELNONORConverter.ToDouble(strWidth);
                }
                if (myPenWidth != -1)
                {
                    if (circleCaps)
                    {
                        myPen = context.drawOnto.createdPenRoundCapped(myStrokeColor, Math.Max(((myPenWidth) * this._zoom), 0.01));
                    }
                    else
                        myPen = context.drawOnto.createPen(myStrokeColor, Math.Max(((myPenWidth) * this._zoom), 0.01));
                }
            }

        }

        private void createBrush(DrawContext context)
        {
            if (none_fill)
                return;

            // Opacity and the inherited fill are resolved only on the first build after parsing,
            // while _opacity is still -1.
            if (_opacity == -1) 
            {
                if (myOpacityValue == -1) 
                {
                    // The inherited opacity defaults to "1", which gives 255. A value of "0.5"
                    // gives 127.5, which Convert.ToInt32 rounds to the even value 128.
                    _opacity = Convert.ToInt32(255.0* BELNONORConverter.ToDouble(context.GetNamedAttribute("opacity")));
                }
                else
                {
                    _opacity = myOpacityValue;
                }
                if (myFillColor == null)
                {
                    String fill = context.GetNamedAttribute("fill");
                    if (fill != null)
                        myFillColor = GraphicEngine.GX.getSVGColor(fill);
                }
            }
            com.solvaria.interfaces.IColor color = CalculateFillColor();
            if (color != null)
            {
                // An existing brush is recoloured in place rather than replaced.
                if (myBrush != null)
                {
                    myBrush.Color = color;
                }
                else
                    myBrush = GraphicEngine.GX.createSolidBrush(color);
            }
        }

        /// <summary>
        /// A bound opacity parameter overrides _opacity on every call. Masking with 255 keeps alpha
        /// in 0..255, so 256 becomes 0. A bound fill parameter supplies both the colour and a
        /// percentage intensity, so 50 halves the brightness through ModifyBrightness. Alpha is
        /// applied only when it is below 255.
        /// </summary>
        private com.solvaria.interfaces.IColor CalculateFillColor()
        {
            com.solvaria.interfaces.IColor color = null;
            double intensity = 1.0;
            if (myOpacityAttribute != null)
            {
                _opacity = myOpacityAttribute.Opacity;
            }
            _opacity = _opacity & 255;

            if (myFillColorAttribute != null)
            {
                color = myFillColorAttribute.GetColorRGB(this);
                intensity = myFillColorAttribute.Intensity / 100.0;
            }
            else
                color = myFillColor;
            if (color != null)
            {
                if (intensity != 1.0)
                    color = GraphicEngine.GX.ModifyBrightness(color, intensity);

                if (_opacity != 255)
                {
                    color = GraphicEngine.GX.FromArgb(Math.Max(0, _opacity), color.R, color.G, color.B);
                }
            }
            return color;
        }

        /// <summary>
        /// Called from a subclass's draw. _zoom records the zoom the current pen was scaled for, so
        /// a change of context zoom triggers a rebuild.
        /// </summary>
        protected void createBrushAndPen(DrawContext context)
        {
            if (dirtyBrushPen || _zoom != context.Zoom)
            {
                _zoom = context.Zoom;
                _penScaleFactor = 1.0;
                createPen(context);
                createBrush(context);
                dirtyBrushPen = false;
            }
        }

        #endregion

        #region IDrawParameterChanged Members

        /// <summary>
        /// Listener callback from DrawParameter; the rebuild happens at the next draw, not here.
        /// </summary>
        public void parameterChanged(DrawParameter param)
        {
            dirtyBrushPen = true;
        }

        #endregion

        protected GraphicEngine GraphicEngine
        {
            get { return g; }
        }

        public int getObjectId()
        {
            return myObjectId;
        }

        public string getObjectKey()
        {
            return BELNONORConverter.ToString(myObjectId);
        }


        /// <summary>
        /// Hit-tests against myscreenRect as the last draw left it. pickLookup.Add throws if the
        /// same key is already present, so each primitive can be added to a given lookup only once.
        /// </summary>
        public virtual void pick(double XScreen, double YScreen, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g)
        {
            IDXRenderable found = null;
            if (myscreenRect.Contains(XScreen, YScreen))
            {
                found = this;
                pickLookup.Add(getObjectKey(), found);
                pickList.Add(found);
            }

        }

        /// <summary>
        /// Selects the object only when the window fully contains its screen rectangle. If
        /// pickLookup.Add throws on a duplicate key, the exception is caught and the object is not
        /// added to pickList either.
        /// </summary>
        private void IDXRenderable_pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup)
        {
            try
            {
                if (window.Contains(myscreenRect))
                {
                    pickLookup.Add(getObjectKey(), this);
                    pickList.Add(this);
                }
            }
            catch (Exception e)
            {
            }
        }




        void IDXRenderable.pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup)
        {
            IDXRenderable_pickWindow(window, pickList, pickLookup);
        }

        /// <summary>
        /// One parameter may match the pen, fill and opacity names at once; each match binds it and
        /// subscribes this object as a listener. The rebuild flag is set even when nothing matched.
        /// </summary>
        public virtual void updateDrawingParameter(DrawParameter param)
        {
            if (myPenColorName == param.Name)
            {
                myPenColorAttribute = param;
                myPenColorAttribute.addListener(this);

            }
            if (myFillColorName == param.Name)
            {
                myFillColorAttribute = param;
                myFillColorAttribute.addListener(this);

            }
            if (myOpacityName == param.Name)
            {
                myOpacityAttribute = param;
                myOpacityAttribute.addListener(this);
            }
            this.dirtyBrushPen = true;
        }


        /// <summary>
        /// Returns the stored element markup indented by tabDepth tabs; depth 2 gives two tabs, the
        /// markup and CRLF. The filter is not consulted.
        /// </summary>
        public virtual string exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter)
        {
            string sOut = "";
            sOut = new string('\t', tabDepth) + myXML + "\r\n";
            return sOut;

        }

        public virtual string exportEmbeddedXML(int tabDepth)
        {
            string sOut = "";
            sOut = new string('\t', tabDepth) + myXML + "\r\n";
            return sOut;

        }







        private double IDXRenderable_getLastPickweight()
        {
            return myWeight;
        }

        double IDXRenderable.getLastPickweight()
        {
            return IDXRenderable_getLastPickweight();
        }

        private void IDXRenderable_remove(IDXRenderable o)
        {
        }

        void IDXRenderable.remove(IDXRenderable o)
        {
            IDXRenderable_remove(o);
        }

        List<IDXRenderable> IDXRenderable.getChildren()
        {
            return new List<IDXRenderable>();
        }

        private double IDXRenderable_getPickweight(double XScreen, double YScreen)
        {
            return myscreenRect.Weight(XScreen, YScreen);
        }

        double IDXRenderable.getPickweight(double XScreen, double YScreen)
        {
            return IDXRenderable_getPickweight(XScreen, YScreen);
        }

        private dxRECT IDXRenderable_getScreenRECT()
        {
            return myscreenRect;
        }

        dxRECT IDXRenderable.getScreenRECT()
        {
            return IDXRenderable_getScreenRECT();
        }

        public bool isPickable
        {
            get { return myIsPickable; }
            set { myIsPickable = value; }
        }

        public bool IsMoving
        {
            get;
            set;
        }

        public virtual void parseXmlAttribute(IopenBELNONORXmlNode xml)
        {

        }
        public virtual void setNode(IopenBELNONORXmlNode xml)
        {

        }
        /// <summary>
        /// Known style attributes set fields directly; any other name goes to the virtual
        /// parseXmlAttribute for subclasses to handle.
        /// </summary>
        private void parseAttributes(IopenBELNONORXmlAttributes attributes)
        {
            foreach (IopenBELNONORXmlNode xml in attributes)

                switch (xml.Name)
                {
                    case "czoom":
                        // czoom presets the zoom that the pen and brush are treated as already
                        // built for.
                        this._zoom = BELNONORConverter.ToDouble(xml.Value);
                        break;
                    case "fill-opacity":
                    case "opacity":
                        myOpacityName = xml.Value;
                        // A leading @ names a drawing parameter. Otherwise the value is a
                        // fraction, so 0.25 becomes 64 (63.75 rounded).
                        if (myOpacityName.StartsWith("@"))
                        {
                            myOpacityAttribute = GraphicEngine.getDrawingParameter(myOpacityName);
                        }
                        else
                            myOpacityValue = Convert.ToInt32(255.0 * BELNONORConverter.ToDouble(myOpacityName));
                        break;
                    case "stroke":
                        Stroke = xml.Value;
                        break;
                    case "stroke-width":
                        myPenWidth = BELNONORConverter.ToDouble(xml.Value);
                        break;
                    case "stroke-linecap":
                        this.circleCaps = xml.Value == "round";
                        break;
                    case "transform":
                        // The parsed matrix becomes the local transform that CreateTransform
                        // combines with the context transform.
                        _localNodeTransform = modSVG.createMatrixFromAttributeStringByVal(xml.Value);
                        break;
                    case "fill":
                        Fill = xml.Value;
                        break;
                    default:
                        parseXmlAttribute(xml);
                        break;
                }


        }
        /// <summary>
        /// "none" only sets the flag and returns, leaving the colour fields and the rebuild flag
        /// unchanged. For an @ name, both the parameter binding and a literal colour parse are
        /// attempted, and createPen prefers the parameter.
        /// </summary>
        string Stroke
        {
            set
            {
                if (value == "none")
                {
                    none_stroke = true;
                    return;
                }
                this.myPenColorName = value;
                if (myPenColorName.StartsWith("@"))
                {
                    myPenColorAttribute = GraphicEngine.getDrawingParameter(myPenColorName);
                }
                myStrokeColor = GraphicEngine.GX.getSVGColor(value);
                this.dirtyBrushPen = true;
            }
        }

        /// <summary>
        /// Mirrors Stroke for the fill colour; createBrush prefers a bound fill parameter over
        /// myFillColor.
        /// </summary>
        string Fill
        {
            set
            {
                if (value == "none")
                {
                    none_fill = true;
                    return;
                }

                myFillColorName = value;
                if (myFillColorName.StartsWith("@"))
                {
                    myFillColorAttribute = GraphicEngine.getDrawingParameter(myFillColorName);
                }
                myFillColor = GraphicEngine.GX.getSVGColor(value);
                this.dirtyBrushPen = true;
            }
        }

        /// <summary>
        /// The fields are reset before attributes are parsed so that reparsing starts clean. myPenWidth =
        /// -1 means no explicit stroke width. Any exception makes the result false, and the fields
        /// may be left half set.
        /// </summary>
        public virtual bool parseXML(IopenBELNONORXmlNode xml)
        {
            bool work = true;
            try
            {
                // setNode runs before the fields are reset, and myXML is stored before the
                // attributes are read, so export still has the markup if parsing then throws.
                setNode(xml);
                myXML = xml.OuterXml;
                myFillColorAttribute = null;
                myPenColorAttribute = null;
                myOpacityAttribute = null;
                myStrokeColor = null;
                myPenWidth = -1;
                myFillColor = null;
                myFillColorName = null;
                none_fill = false;
                none_stroke = false;
                myOpacityValue = -1;
                _opacity = -1;
                this.dirtyBrushPen = true;

                parseAttributes(xml.Attributes);
            }
            catch (Exception e)
            {
                work = false;
            }
            return work;
        }

        public void createCache(DrawContext context)
        {
            return;
        }
        public dxRECT drawCache(DrawContext context)
        {
            return null;    
        }

        public bool IsCached()
        {
            return true;
        }

        void IDXRenderable.find(String name, List<IDXComponentCallback> found)
        {
        }

        void IDXRenderable.fillPropertyBag(int action, dxPropertyBag bag)
        {
        }

        void IDXRenderable.emptyPropertyBag(int action, dxPropertyBag bag)
        {
        }

        #region IDXRenderable Members


        public bool Visible
        {
            set { return; }
        }

        public int RenderedWidth
        {
            get { return 0; }
        }

        #endregion
    }
}
