/*
 * Carries per-pass drawing state from a renderer down through nested components: the target
 * graphics, the current transform, zoom, parent, visibility, font and stroke colour, plus frame
 * and call stacks. Components save a value with a push method and restore it with the matching
 * pop. Zoom, parent, transform and visibility all share one stack of StackParam entries, so pops
 * must mirror pushes in reverse order. GetNamedAttribute walks the call stack, so attributes such
 * as fill or stroke are inherited from enclosing frames. Fill regions let callers record brush
 * rectangles and later look up the brush under a point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.solvaria.interfaces;
using ZalraTro.Interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.parameters;
using System.IO;

namespace ZalraTro
{
    /// <summary>
    /// This class allows sending a DrawContext down the line between components.
    /// </summary>
    public class DrawContext : IDrawContext
    {


        /// <summary>
        /// One saved value for the shared stack. Each constructor fills only one field and leaves
        /// the others at their defaults, so an entry is only meaningful to the pop that matches the
        /// push that created it. For example, pushZoom followed by popTransform would restore a
        /// null matrix.
        /// </summary>
        private class StackParam
        {
            public object parent;
            public double zoom;
            public bool visible;
            public com.solvaria.interfaces.IMatrix matrix;

            /// <summary>
            ///Constructors
            /// </summary>
            public StackParam(object p)
            {
                parent = p;
            }
            public StackParam(bool v)
            {
                visible = v;
            }
            public StackParam(double z)
            {
                zoom = z;
            }
            public StackParam(com.solvaria.interfaces.IMatrix m)
            {
                this.matrix = m;
            }


        }
        /// <summary>
        /// Pairs a brush with the rectangle it covers, for point lookup by GetBrushForFillRegion.
        /// </summary>
        private class FillRegion
        {
            public FillRegion(com.solvaria.interfaces.IBrush b, com.solvaria.interfaces.IRectangle r)
            {
                this.Brush = b;
                this.Bounds = r;
            }
            public com.solvaria.interfaces.IBrush Brush { get; set; }
            public com.solvaria.interfaces.IRectangle Bounds { get; set; }

        }

        /// <summary>
        /// Shared by all contexts and stays null until the static Initialize has run.
        /// </summary>
        private static com.solvaria.interfaces.IBitmap _shortCircuit;

        public com.solvaria.interfaces.IGraphics drawOnto;
        /// <summary>
        /// Holds the saved zoom, parent, transform and visibility values; CallDepth reports its
        /// count.
        /// </summary>
        private Stack<StackParam> stack = new Stack<StackParam>();
        public dxRECT canvas;
        public bool DrawMoving;
        public bool direct;
        public bool visible;
        public object parent;
        public GraphicEngine g;
        private Stack<dxFrame> callStack = new Stack<dxFrame>();
        public dxoFrameInstance frameInstance;
        public com.solvaria.interfaces.IDXComponentCallback rootComponent;
        public com.solvaria.interfaces.IMatrix invTransform;
        public com.solvaria.interfaces.IMatrix _transform;
        public com.solvaria.interfaces.IFont currentFont;
        public System.IntPtr currentIFont;
        /// <summary>
        /// Holds the previous frameInstance values, including a null at the bottom left by the
        /// first push.
        /// </summary>
        private Stack<dxoFrameInstance> frameStack = new Stack<dxoFrameInstance>();
        public com.solvaria.interfaces.IMatrix _unityMatrix;
        public com.solvaria.interfaces.IFont rawFont;
        private int stackDepth;
        com.solvaria.interfaces.IBitmap bmp;
        public bool firstPass;
        public double zoom_;
        public string hiddenComponents;
        public bool drawCache = false;

        List<FillRegion> _fillRegions = new List<FillRegion>();

        public void AppendFillRegion(com.solvaria.interfaces.IBrush brush, com.solvaria.interfaces.IRectangle bounds)
        {
            _fillRegions.Add(new FillRegion(brush, bounds));
        }

        public void ClearFillRegion()
        {
            this._fillRegions.Clear();
        }

        /// <summary>
        /// Scans from the last appended region to the first, so a later region overlapping an
        /// earlier one wins. For example, regions A then B that both contain (5,5) give B's brush.
        /// With no containing region, or none recorded, the target's black brush is returned.
        /// </summary>
        public com.solvaria.interfaces.IBrush GetBrushForFillRegion(double x, double y)
        {
            for (int i = _fillRegions.Count - 1; i >= 0; i--)
            {
                var k = _fillRegions[i];
                if (k.Bounds.Contains(x, y))
                {
                    return k.Brush;
                }
            }
            return this.drawOnto.BrushesBlack;
        }

        /// <summary>
        /// Must run once before ImageShortCircuit is read. It loads the ShortCircuit.png resource
        /// through the platform and turns it into a bitmap with the platform graphics.
        /// </summary>
        public static void Initialize(com.solvaria.interfaces.IPlatformToolkit platform)
        {
            Stream s = platform.GetImageResource("ShortCircuit.png");
            _shortCircuit = platform.GetGraphics().createBitmap(s);
        }

        public com.solvaria.interfaces.IUndoManager UndoManager
        {
            get { return this.g.UndoManager; }
        }

        public static com.solvaria.interfaces.IBitmap ImageShortCircuit
        {
            get { return DrawContext._shortCircuit; }
        }

        /// <summary>
        /// Returns the same rectangle object unchanged; dxJunction.draw returns this result as its
        /// screen bounds.
        /// </summary>
        public dxRECT TransformToGlobalCoords(dxRECT r)
        {
            return r;
        }

        /// <summary>
        /// RendererTransform and GlobalTransform read and write the same _transform field, so
        /// setting either one changes both.
        /// </summary>
        public com.solvaria.interfaces.IMatrix RendererTransform
        {
            get { return _transform; }
            set { _transform = value; }
        }

        public com.solvaria.interfaces.IMatrix GlobalTransform
        {
            get { return _transform; }
            set { _transform = value; }
        }

        public DrawContext(com.solvaria.interfaces.IGraphics drawOnto_, com.solvaria.interfaces.IMatrix transform_, com.solvaria.interfaces.IMatrix invtransform_, dxRECT canvas_, bool DrawMoving_, bool visible_, object parent_, GraphicEngine g_, double zoom_, string hiddenList)
        {
            invTransform = invtransform_;
            drawOnto = drawOnto_;
            GlobalTransform = transform_;
            canvas = canvas_;
            DrawMoving = DrawMoving_;
            visible = visible_;
            parent = parent_;
            this.g = g_;
            this.Zoom = zoom_;
            hiddenComponents = hiddenList;
        }
        /// <summary>
        /// Leaves drawOnto, canvas, parent and hiddenComponents null and visible false. zoom_ stays
        /// 0 because the Zoom setter is not called, so Zoom reads 0 until it is assigned.
        /// </summary>
        public DrawContext(GraphicEngine g_, com.solvaria.interfaces.IMatrix transform_, com.solvaria.interfaces.IMatrix invTransform_, bool DrawMoving_)
        {
            GlobalTransform = transform_;
            invTransform = invTransform_;
            DrawMoving = DrawMoving_;
            g = g_;
        }

        /// <summary>
        /// Returns false for a null or empty list. Otherwise it tests whether n occurs anywhere in
        /// the hiddenComponents string as a substring, not against separated entries.
        /// </summary>
        public bool IsHiddenComponent(string n)
        {
            if (hiddenComponents == null)
            {
                return false;
            }
            if (hiddenComponents.Length == 0)
            {
                return false;
            }
            return hiddenComponents.Contains(n);
        }


        /// <summary>
        /// Zero is replaced by 1.0 on assignment, so sizes computed as a value times Zoom, such as
        /// pen widths and junction radii, never collapse to zero.
        /// </summary>
        public double Zoom
        {
            get { return zoom_; }
            set
            {
                if (value == 0) value = 1.0;
                zoom_ = value;
            }
        }

        public com.solvaria.interfaces.IColor strokeColor
        {
            get { return strokeColor_; }
            set { strokeColor_ = value; }
        }

        com.solvaria.interfaces.IColor strokeColor_ = GraphicEngine.GX.ColorBlue;

        /// <summary>
        /// The first push onto a context whose frameInstance is null records that frame's component
        /// as rootComponent. The current instance, null or not, is saved on frameStack so
        /// popFrameInstance can restore it. Each push needs a matching pop, because Pop on an empty
        /// stack throws.
        /// </summary>
        public void pushFrameInstance(dxoFrameInstance frame_)
        {
            if (frameInstance == null)
            {
                rootComponent = frame_.component;
            }
            frameStack.Push(frameInstance);
            frameInstance = frame_;
            stackDepth = stackDepth + 1;
        }

        public void popFrameInstance()
        {
            frameInstance = frameStack.Pop();
            stackDepth = stackDepth - 1;
        }

        /// <summary>
        /// Saves the current zoom on the shared stack; popZoom must be the next pop to get it back.
        /// </summary>
        public void pushZoom(double zoom_)
        {
            StackParam dp = new StackParam(this.Zoom);
            stack.Push(dp);
            this.Zoom = zoom_;
        }

        public void popZoom()
        {
            StackParam dp;
            dp = stack.Pop();
            this.Zoom = dp.zoom;
        }


        public void pushParent(object parent_)
        {
            StackParam dp = new StackParam(parent);
            stack.Push(dp);

            parent = parent_;
        }


        public void popParent()
        {
            StackParam dp;
            dp = stack.Pop();
            parent = dp.parent;
        }

        public void pushCall(dxFrame frame)
        {
            callStack.Push(frame);
        }

        public void popCall()
        {
            callStack.Pop();
        }

        bool mSmallFont;
        public bool SmallFont
        {
            get { return mSmallFont; }
            set { mSmallFont = value; }
        }

        /// <summary>
        /// Walks callStack from the most recently pushed frame to the oldest and returns the first
        /// non-null value, so the innermost frame overrides outer ones. If no frame defines the
        /// attribute, fill falls back to black, opacity and stroke-width fall back to 1, and every
        /// other name, including stroke, returns null.
        /// </summary>
        public string GetNamedAttribute(string attribute)
        {
            {
                var etr = callStack.GetEnumerator();
                while (etr.MoveNext())
                {
                    dxFrame dp = etr.Current;
                    if (dp != null)
                    {
                        string sattribute = dp.GetNamedAttribute(attribute);
                        if (sattribute != null)
                        {
                            return sattribute;
                        }
                    }
                }
            }

            if (attribute == "fill")
            {
                return "black";
            }
            if (attribute == "opacity")
            {
                return "1";
            }
            if (attribute == "stroke-width")
            {
                return "1";
            }
            return null;

        }
        /// <summary>
        /// Replaces the shared _transform, so RendererTransform also changes until popTransform
        /// restores the saved matrix.
        /// </summary>
        public void pushTransform(com.solvaria.interfaces.IMatrix transform_)
        {
            stack.Push(new StackParam(this.GlobalTransform));
            this.GlobalTransform = transform_;
        }

        public void popTransform()
        {
            StackParam dp;
            dp = stack.Pop();
            this.GlobalTransform = dp.matrix;
        }

        public void pushVisible(bool visible_)
        {
            stack.Push(new StackParam(visible));
            visible = visible_;
        }

        public void popVisible()
        {
            StackParam dp;
            dp = stack.Pop();
            visible = dp.visible;
        }

        /// <summary>
        /// Counts the entries on the shared parameter stack left by zoom, parent, transform and
        /// visible pushes, not the entries of callStack or frameStack.
        /// </summary>
        public int CallDepth
        {
            get { return stack.Count(); }
        }


        /// <summary>
        /// Converts a centre and radius into the bounding box DrawEllipse takes. For example, x=10,
        /// y=10, r=3 gives a 6 by 6 box at (7,7).
        /// </summary>
        public void drawCircle(com.solvaria.interfaces.IPen pen, int x, int y, int r)
        {
            drawOnto.DrawEllipse(pen, x - r, y - r, 2 * r, 2 * r);
        }


    }
}
