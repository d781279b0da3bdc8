/*
 * Models a schematic wire as an ordered list of LINK_JOINT points running from a source pin to a
 * destination pin, and handles its drawing, hit-testing, dragging, undo, XML round-tripping and
 * export of the pins it joins. Each joint keeps absolute coordinates and screen coordinates; a
 * joint stuck to a pin takes its position from the pin, and the drawing and coordinate helpers
 * write that position back into the joint. Picking computes a distance weight and also records
 * which joint or segment lies under the cursor in myMoveIndex and the move flags, so the last pick
 * decides what move and MoveEnd act on. snapToPin attaches joints to pins found at their snapped
 * screen positions and sets Connected, which thickens the drawn line. mapOpenBELNONOR and
 * SerialiseLinkInfo collect the component/pin pairs of this link and of any fused links, the first
 * into deduplicated arrays for a model and the second into a compact byte stream.
 */
using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.parameters;
using System;
using System.Collections.Generic;
using System.IO;
using ZalraTro.Interfaces;

namespace ZalraTro
{

    /** dxLink represents a wire - an abstraction of a collection of links attached to pins
     *  on components
     */
    public class dxLink : DrawPrimitive, IUndoActionListener
    {
        /// <summary>
        /// Alpha given to every color set through ColorName, so links are drawn partly transparent.
        /// </summary>
        private const int LINK_ALPHA = 128;
        /// <summary>
        /// Half-width in screen pixels of the square drawn around each joint by createSelectionBox;
        /// it is divided by the zoom so the boxes keep the same on-screen size at any zoom.
        /// </summary>
        private const short SELECTION_BOX_WIDTH = 3;
        // if two links are fused, store them here
        private Dictionary<string, dxLink> myFusedLinks;
        private int myShape;

        private string _ColorName;
        private IColor _Color;
        /// <summary>
        /// Distance from the last picked point to the nearest segment, as computed by
        /// getLinkWeight; pick compares it with half the grid margin and getLastPickweight reports
        /// it.
        /// </summary>
        private double myPickedWeight;
        /// <summary>
        /// Index into _Joints chosen by getLinkWeight: the joint under the cursor, or the first
        /// joint of the segment under it when a move flag is set, or -1 when nothing matched. move,
        /// MoveEnd, CurrentX and CurrentY act on it.
        /// </summary>
        private int myMoveIndex;
        /// <summary>
        /// Set with myMoveIndex when the cursor lies on a near-vertical segment; move then shifts
        /// both ends of that segment sideways only.
        /// </summary>
        private bool myMoveVertical;
        /// <summary>
        /// Set with myMoveIndex when the cursor lies on a near-horizontal segment; move then shifts
        /// both ends of that segment up or down only.
        /// </summary>
        private bool myMoveHorizontal;
        private bool myDirectEnd;
        private int myWidth;
        private string myLayer;
        private static IBitmap joinSurf;
        private static BELNONORDirectXSprite horSprite;
        private static BELNONORDirectXSprite verSprite;
        private static BELNONORDirectXSprite joinLeftDown;
        private static BELNONORDirectXSprite joinLeftUp;
        private static BELNONORDirectXSprite joinRightUp;
        private static BELNONORDirectXSprite joinRightDown;
        /// <summary>
        /// Zoom stored with the link and written as czoom; joint snapping passes it to
        /// snapToScaledGrid instead of the engine's current zoom.
        /// </summary>
        private double linkZoom;
        /// <summary>
        /// Set by snapToPin when both end joints are stuck to pins; drawLines doubles the pen width
        /// and draw may choose the decorated path for connected links.
        /// </summary>
        private bool connected_;
        /// <summary>
        /// Point array reused by drawLines between frames; pointCount records its length so it is
        /// reallocated only when the number of joints changes.
        /// </summary>
        private IPoint[] points;
        private int pointCount;

        /// <summary>
        /// Reverses one recorded action. For LinkMove the current joints are first recorded through
        /// UndoSnapShot, so the manager also receives the state being replaced, and then the saved
        /// x and y are copied back joint by joint; only positions are restored, not the pin fields,
        /// and the loop expects the joint count to match the snapshot. For LinkColor the current
        /// name is recorded the same way before the saved name is reapplied through ColorName,
        /// which also recomputes the color.
        /// </summary>
        public void Undo(IUndoManager manager, IUndoAction action)
        {
            switch (action.ActionToUndo)
            {
                case UndoableAction.LinkMove:
                    UndoSnapShot(manager);
                    List<LINK_JOINT> joints = (List<LINK_JOINT>)action.ActionParam;
                    for (int i = 0; i < joints.Count; i++)
                    {
                        _Joints[i].x = joints[i].x;
                        _Joints[i].y = joints[i].y;
                    }
                    break;
                case UndoableAction.LinkColor:
                    manager.AppendUndo(UndoableAction.LinkColor, this, ColorName);
                    ColorName = (string)action.ActionParam;
                    break;
            }
        }

        /// <summary>
        /// Each joint is cloned so later edits leave the saved positions unchanged, and the pin
        /// each stuck joint holds records its own snapshot with the same manager before the link's
        /// entry is appended.
        /// </summary>
        public void UndoSnapShot(IUndoManager undoManager)
        {
            List<LINK_JOINT> jointList = new List<LINK_JOINT>();
            foreach (LINK_JOINT joint in _Joints)
            {
                jointList.Add(joint.Clone());
                if (joint.pin != null)
                {
                    joint.pin.getPin().UndoSnapShot(undoManager);
                }
            }
            undoManager.AppendUndo(UndoableAction.LinkMove, this, jointList);
        }

        /// <summary>
        /// Setting the net name also sets isGND and isVDD by exact, case-sensitive comparison with
        /// GND and VDD; drawLines uses those flags to draw virtual supply links as dots.
        /// </summary>
        public string NetName
        {
            get
            {
                return netName_;
            }
            set
            {
                netName_ = value;
                isGND = value == "GND";
                isVDD = value == "VDD";       
            }
        }

        public bool IsLinkHidden { get; set; }

        
        /// <summary>
        /// Virtual links are the ones drawLines may draw as dots when their net is GND or VDD; the
        /// flag is read from and written to the XML virtual attribute.
        /// </summary>
        public bool IsVirtuaLink
        {
            get
            {
                return virtualLink;
            }
            set
            {
                virtualLink = value;
            }
        }


        public bool Connected
        {
            get
            {
                return connected_;
            }
            set
            {
                connected_ = value;
            }
        }

        /// <summary>
        /// Compares full ARGB values, so the alpha set by ColorName takes part: a color with equal
        /// RGB but a different alpha does not match.
        /// </summary>
        public bool MatchColor(IColor color)
        {
            return LinkColor.ToArgb() == color.ToArgb();
        }


        public static void ConfigureDecorations()
        {
        }

        public static void ReleaseDecorations()
        {
        }

        /// <summary>
        /// Ordered joints of the wire; First is the source end and Last the destination end, and
        /// each pair of neighbours forms one drawn segment. The XML constructor can leave it empty
        /// when the node has no line children, a case drawLines checks for.
        /// </summary>
        private List<LINK_JOINT> _Joints = new List<LINK_JOINT>();

        /// <summary>
        /// Creates a straight two-joint link between two pins; both joints start stuck and linked
        /// to their pin, with screen coordinates computed from the pin positions through g.
        /// </summary>
        public dxLink(GraphicEngine g, pinRef SrcPin, pinRef dstPin, string color, int shape, double zoom, int width)
            : base(g)
        {
            _Joints.Add(new LINK_JOINT(this, SrcPin.X, SrcPin.Y, g.getScreenX(SrcPin.X), g.getScreenY(SrcPin.Y)));
            _Joints.Add(new LINK_JOINT(this, dstPin.X, dstPin.Y, g.getScreenX(dstPin.X), g.getScreenY(dstPin.Y)));
            First.LinkPins = SrcPin;
            Last.LinkPins = dstPin;
            linkZoom = zoom;
            myShape = shape;
            ColorName = color;
            myWidth = width;
        }

        /// <summary>
        /// Both joints start at the same given point while the pins are attached to the first and
        /// last joint; pinned joints take the pins' positions once drawing reads their coordinates.
        /// </summary>
        public dxLink(GraphicEngine g, double xAbs, double yAbs, double xScreen, double yScreen, pinRef SrcPin, pinRef dstPin, string color, int shape, double zoom, int width)
            : base(g)
        {
            _Joints.Add(new LINK_JOINT(this, xAbs, yAbs, xScreen, yScreen));
            _Joints.Add(new LINK_JOINT(this, xAbs, yAbs, xScreen, yScreen));
            First.LinkPins = SrcPin;
            Last.LinkPins = dstPin;
            linkZoom = zoom;
            myShape = shape;
            ColorName = color;
            myWidth = width;
        }

        /// <summary>
        /// Starts an unpinned link with both joints at (x, y); this joint constructor copies the
        /// absolute point into the screen fields, so those stay equal until drawing recomputes
        /// them. AddLink, SetEndCoord and EndLink then grow, drag and trim the end.
        /// </summary>
        public dxLink(GraphicEngine g, double x, double y, string color, int width, int shape, double zoom)
            : base(g)
        {
            _Joints.Add(new LINK_JOINT(this, x, y));
            _Joints.Add(new LINK_JOINT(this, x, y));
            myWidth = width;
            myShape = shape;
            ColorName = color;
            linkZoom = zoom;
        }

        /// <summary>
        /// Rebuilds a link from a group node in the form exportXML writes. Missing attributes
        /// default to zoom 1.0, color blue, not virtual and width 1; virtual is parsed by
        /// Convert.ToBoolean, so the True or False written by exportXML reads back.
        /// </summary>
        public dxLink(GraphicEngine g, IopenBELNONORXmlNode parent)
            : base(g)
        {
            linkZoom = 1.0;
            if (parent.Attributes.GetNamedItem("czoom") != null) { linkZoom = BELNONORConverter.ToDouble(parent.Attributes.GetNamedItem("czoom").Value); }
            if (parent.Attributes.GetNamedItem("stroke") != null)
            {
                ColorName = parent.Attributes.GetNamedItem("stroke").Value;
            }
            else
            {
                ColorName = "blue";
            }
            if (parent.Attributes.GetNamedItem("virtual") != null)
            {
                IsVirtuaLink = Convert.ToBoolean(parent.Attributes.GetNamedItem("virtual").Value);
            }
            else
            {
                IsVirtuaLink = false;
            }

            // Child lines are taken as contiguous: the first line supplies both ends and the
            // width, and each later line adds only its x2,y2 because its x1,y1 repeat the previous
            // end. Lines (0,0)-(10,0) and (10,0)-(10,5) give joints (0,0), (10,0), (10,5);
            // children with other names are skipped.
            bool first = true;
            foreach (IopenBELNONORXmlNode node in parent.ChildNodes)
            {
                if (node.Name.Equals("line"))
                {
                    if (first)
                    {
                        if (node.Attributes.GetNamedItem("width") != null)
                        {
                            myWidth = System.Convert.ToInt32(node.Attributes.GetNamedItem("width").Value);
                        }
                        else
                        {
                            myWidth = 1;
                        }
                        _Joints.Add(new LINK_JOINT(this, BELNONORConverter.ToDouble(node.Attributes.GetNamedItem("x1").Value), BELNONORConverter.ToDouble(node.Attributes.GetNamedItem("y1").Value)));
                        _Joints.Add(new LINK_JOINT(this, BELNONORConverter.ToDouble(node.Attributes.GetNamedItem("x2").Value), BELNONORConverter.ToDouble(node.Attributes.GetNamedItem("y2").Value)));
                        first = false;
                    }
                    else
                    {
                        _Joints.Add(new LINK_JOINT(this, BELNONORConverter.ToDouble(node.Attributes.GetNamedItem("x2").Value), BELNONORConverter.ToDouble(node.Attributes.GetNamedItem("y2").Value)));
                    }
                }
            }
        }

        /// <summary>
        /// coords holds flat x,y pairs, so its length must be even; the loop advances i once in its
        /// body and once in its header. The first joint is stuck and linked to start and the last
        /// to finish. For {0,0, 10,0, 10,5} the joints are (0,0), (10,0), (10,5).
        /// </summary>
        public dxLink(GraphicEngine g, double[] coords, pinRef start, pinRef finish, double zoom)
            : base(g)
        {
            ColorName = "blue";
            myWidth = 1;
            linkZoom = zoom;
            _Joints = new List<LINK_JOINT>();
            for (int i = 0; i < coords.Length; i++)
            {
                double x = coords[i++], y = coords[i];
                _Joints.Add(new LINK_JOINT(this, x, y, g.getScreenX(x), g.getScreenY(y)));
            }
            First.LinkPins = start;
            Last.LinkPins = finish;
        }

        /// <summary>
        /// Same flat pair layout as the previous constructor but without pins: the link is marked
        /// virtual, gets the fixed rgb(0,180,180) color and an empty fused-link dictionary.
        /// </summary>
        public dxLink(GraphicEngine g, double[] coords, double zoom)
            : base(g)
        {
            ColorName = "rgb(0,180,180)";
            myWidth = 1;
            linkZoom = zoom;
            _Joints = new List<LINK_JOINT>();
            for (int i = 0; i < coords.Length; i++)
            {
                double x = coords[i++], y = coords[i];
                _Joints.Add(new LINK_JOINT(this, x, y, g.getScreenX(x), g.getScreenY(y)));
            }
            myFusedLinks = new Dictionary<string, dxLink>();
            virtualLink = true;
        }

        /// <summary>
        /// Both index _Joints directly, so they need at least one joint; with a single joint they
        /// return the same object.
        /// </summary>
        private LINK_JOINT First { get { return _Joints[0]; } }
        private LINK_JOINT Last { get { return _Joints[_Joints.Count - 1]; } }

        /// <summary>
        /// Write-only; the value is emitted as the layer attribute of each line in exportXML.
        /// </summary>
        public string layer
        {
            set
            {
                myLayer = value;
            }
        }

        public int width
        {
            get
            {
                return myWidth;
            }
            set
            {
                myWidth = value;
            }
        }

        public IColor LinkColor { get { return _Color; } }
        /// <summary>
        /// Setting the name looks the color up and, when the lookup returns a color, sets its alpha
        /// to LINK_ALPHA; when it returns null, LinkColor is null.
        /// </summary>
        public string ColorName
        {
            get
            {
                return _ColorName;
            }
            set
            {
                _ColorName = value;
                _Color = GraphicEngine.GX.getSVGColor(value);
                if (_Color != null) { _Color.A = LINK_ALPHA; } 
            }

        }

        public int shape
        {
            get
            {
                return myShape;
            }
            set
            {
                myShape = value;
            }
        }

        /// <summary>
        /// The getter returns the last joint's linkedPin while the setter sets both pin and
        /// linkedPin, so after snapToPin with snap false the getter can still report a pin the
        /// joint is no longer stuck to.
        /// </summary>
        public pinRef dstPin
        {
            get
            {
                return Last.linkedPin;
            }
            set
            {
                Last.LinkPins = value;
            }
        }

        /// <summary>
        /// Same split between getter and setter as dstPin, for the first joint.
        /// </summary>
        public pinRef srcPin
        {
            get
            {
                return First.linkedPin;
            }
            set
            {
                First.LinkPins = value;
            }
        }

        public double getpickweight { get { return myPickedWeight; } }


        /// <summary>
        /// True when any joint is stuck to a pin whose object key is in pins; joints that are only
        /// linked, with pin cleared, do not count.
        /// </summary>
        public bool IsAMember(Dictionary<string, pinRef> pins)
        {
            foreach (LINK_JOINT joint in _Joints)
            {
                if (joint.pin != null && pins.ContainsKey(joint.pin.getObjectKey))
                {
                    return true;
                }
            }
            return false;
        }


        public IDXRenderable IRenderable
        {
            get
            {
                return this;
            }
        }

        public void clearFusedLinks()
        {
            myFusedLinks = new Dictionary<string, dxLink>();
        }

        /// <summary>
        /// Merges fused into the existing set through ZalraTroEngine.union and keeps the result;
        /// the merged links contribute their pins in mapOpenBELNONOR and SerialiseLinkInfo.
        /// </summary>
        public void appendFusedLinks(Dictionary<string, dxLink> fused)
        {
            myFusedLinks = ZalraTroEngine.union(myFusedLinks, fused);
        }

        /// <summary>
        /// Rewrites each joint's absolute coordinates from getCoordX and getCoordY: free joints are
        /// only rounded to whole numbers, while stuck joints get their position from their screen
        /// coordinates, converted and snapped to the grid.
        /// </summary>
        public void computePinCoords(GraphicEngine g)
        {
            foreach (LINK_JOINT joint in _Joints)
            {
                joint.UpdateXY(joint.getCoordX(g), joint.getCoordY(g));
            }
        }


        /// <summary>
        /// Collects linkedPin of each joint in joint order, so a pin reached by two joints appears
        /// twice; unlike IsAMember it ignores the pin field.
        /// </summary>
        public List<pinRef> LinkedPins()
        {
            List<pinRef> pinList = new List<pinRef>();
            foreach (LINK_JOINT link in _Joints)
            {
                if (link.linkedPin != null)
                {
                    pinList.Add(link.linkedPin);
                }
            }
            return pinList;
        }

        /// <summary>
        /// Exact match of (x, y) against each joint's whole-number coordinates from getCoordX and
        /// getCoordY; points lying between joints on a segment do not match.
        /// </summary>
        public bool IsAtCoord(double x, double y, GraphicEngine g)
        {
            int qx = 0, qy = 0;
            foreach (LINK_JOINT link in _Joints)
            {
                qx = link.getCoordX(g);
                qy = link.getCoordY(g);
                if (qx == x && qy == y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only axis-aligned segments are tested: a horizontal segment matches when y equals its y
        /// and x lies between its ends inclusive, a vertical one likewise. With joints (0,0) and
        /// (0,20), the point (0,10) passes the vertical test; diagonal segments never match. The
        /// first joint only primes prevX and prevY.
        /// </summary>
        public bool intersectsCoord(double x, double y, GraphicEngine g)
        {
            int x0 = 0, y0 = 0, prevX = 0, prevY = 0;
            bool first = true;
            foreach (LINK_JOINT link in _Joints)
            {
                prevX = x0;
                prevY = y0;
                x0 = link.getCoordX(g);
                y0 = link.getCoordY(g);
                if (!first)
                {
                    if (y0 == prevY && y0 == y && Math.Min(x0, prevX) <= x && Math.Max(x0, prevX) >= x)
                    {
                        return true;
                    }
                    if (x0 == prevX && x0 == x && Math.Min(y0, prevY) <= y && Math.Max(y0, prevY) >= y)
                    {
                        return true;
                    }
                }
                first = false;
            }
            return false;
        }

        private string PointsArray(IPoint[] points)
        {
            string res = "{";
            foreach (IPoint p in points)
            {
                res = res + "[" + p.X + "," + p.Y + "] ";
            }
            res = res + "}";
            return res;
        }

        /// <summary>
        /// Draws the link as a polyline and returns its bounding box in global coordinates. Each
        /// joint's screen position comes from getScreenXCoord and getScreenYCoord, which also
        /// refresh stored coordinates, and the min/max of those positions becomes myscreenRect,
        /// which pick later widens for hit-testing. The rectangle is updated even when the link is
        /// hidden, so a hidden link can still be picked.
        /// </summary>
        private dxRECT drawLines(DrawContext context)
        {
            if (_Joints.Count == 0)
            {
                return null;
            }
            int ix = 0, iy = 0, lastx = 0, lasty = 0, i = 0;
            IGraphics surf = context.drawOnto;
            CreateTransform(context);
            int wd = myWidth;
            // Reallocate only when the joint count changed; otherwise the previous frame's array
            // is overwritten in place.
            if (pointCount != _Joints.Count)
            {
                pointCount = _Joints.Count;
                points = surf.createPointArray(pointCount);
            }
            bool first = true;
            foreach (LINK_JOINT link in _Joints)
            {
                ix = link.getScreenXCoord(context);
                iy = link.getScreenYCoord(context);
                if (first)
                {
                    myscreenRect.Left = ix;
                    myscreenRect.Top = iy;
                    myscreenRect.Right = ix;
                    myscreenRect.Bottom = iy;
                    first = false;
                }
                else
                {
                    myscreenRect.Left = Math.Min(ix, myscreenRect.Left);
                    myscreenRect.Top = Math.Min(iy, myscreenRect.Top);
                    myscreenRect.Right = Math.Max(ix, myscreenRect.Right);
                    myscreenRect.Bottom = Math.Max(iy, myscreenRect.Bottom);
                }
                points[i].X = Convert.ToInt32(ix);
                points[i].Y = Convert.ToInt32(iy);
                lastx = ix;
                lasty = iy;
                i++;
            }
            /* Connected links are drawn thicker */
            if (Connected)
            {
                wd = 2 * myWidth;
            }
            // Pen width scales with the zoom but never falls below one pixel: width 1 at zoom 0.5
            // gives 0.5, raised to 1; a connected width-1 link at zoom 1.5 gives 3.
            IPen pen = surf.createPen(LinkColor, Convert.ToSingle(Math.Max(wd * context.Zoom, 1)));
            // Virtual GND and VDD links draw a 10-pixel filled circle centred on each joint
            // instead of lines, lime for GND and red otherwise; IsLinkHidden is not consulted on
            // this path.
            if (virtualLink && (isGND || isVDD))
            {
                foreach (IPoint pt in points)
                {
                    if (isGND)
                    {
                        surf.FillEllipse(surf.BrushesLime, (int)pt.X - 5, (int)pt.Y - 5, 10, 10);
                    }
                    else
                    {
                        surf.FillEllipse(surf.BrushesRed, (int)pt.X - 5, (int)pt.Y - 5, 10, 10);
                    }
                }

            }
            else
            {
                if (!IsLinkHidden)
                {
                    surf.DrawLines(pen, points);
                }
            }
            pen.Dispose();

            return context.TransformToGlobalCoords(myscreenRect);
        }

        /// <summary>
        /// Set by NetName; read only by drawLines for virtual links.
        /// </summary>
        bool isGND;
        bool isVDD;
        /// <summary>
        /// Connected links use the decorated path only when the engine's LinkDecorations flag is
        /// on; otherwise, and for unconnected links, the plain polyline is drawn.
        /// </summary>
        public override dxRECT draw(DrawContext context)
        {
            if (context.g.LinkDecorations && Connected)
            {
                return drawPipeDecorated(context);
            }
            return drawLines(context);
        }

        /* exportXML - write the link as a group of contiguous line segments */
        public override string exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter)
        {
            // Quotes are written as | while the string is built and turned into double quotes at
            // the end. Each pair of neighbouring joints gives one line element unless both have
            // equal x and y, so zero-length segments are dropped: joints (0,0), (0,0), (10,0)
            // produce a single line from (0,0) to (10,0), which the XML constructor reads back as
            // two joints.
            string tabLead = new string('\t', tabDepth);
            string xml = tabLead + "<g czoom=|" + BELNONORConverter.ToString(linkZoom) + "| stroke=|" + ColorName + "| virtual=|" + IsVirtuaLink  + "| stroke-width=|" + BELNONORConverter.ToString(myWidth) + "|>\r\n";
            LINK_JOINT last = null;
            foreach (LINK_JOINT link in _Joints)
            {
                if (last != null)
                {
                    if (link.x != last.x || link.y != last.y)
                    {
                        xml += new string('\t', tabDepth + 1) + "<line x1=|" + BELNONORConverter.ToString(last.x) + "| y1=|" + BELNONORConverter.ToString(last.y)
                            + "| x2=|" + BELNONORConverter.ToString(link.x) + "| y2=|" + BELNONORConverter.ToString(link.y)
                            + "| width=|" + BELNONORConverter.ToString(myWidth) + "| layer=|" + this.myLayer + "| />\r\n";
                    }
                }
                last = link;
            }
            xml += new string('\t', tabDepth) + "</g>\r\n";
            xml = xml.Replace('|', '"');
            return xml;
        }

        /// <summary>
        /// Only keeps the node's outer XML in myXML; joints are rebuilt by the XML constructor, not
        /// here. Any exception while reading OuterXml is reported as false.
        /// </summary>
        public override bool parseXML(IopenBELNONORXmlNode xml)
        {
            try
            {
                myXML = xml.OuterXml;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /* pick - the pick callback - should accumulate all selected objects in both list/lookup
         */
        public override void pick(double XScreen, double YScreen, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g)
        {
            // A link already in pickLookup is skipped, so repeated calls add it once. The box from
            // the last draw is widened on every side by the scaled grid times the zoom, and a
            // point inside it is accepted when getLinkWeight's distance is under half that margin:
            // grid 10 at zoom 2 widens by 20 pixels and accepts distances below 10. getLinkWeight
            // also records which joint or segment a following move acts on.
            if (pickLookup.ContainsKey(getObjectKey()))
            {
                return;
            }
            double dbase = 0;
            dbase = g.getScaledGrid();
            dxRECT vrect = myscreenRect.clone();
            vrect.Left = Convert.ToInt32(vrect.Left - dbase * g.Zoom);
            vrect.Top = Convert.ToInt32(vrect.Top - dbase * g.Zoom);
            vrect.Right = Convert.ToInt32(vrect.Right + dbase * g.Zoom);
            vrect.Bottom = Convert.ToInt32(vrect.Bottom + dbase * g.Zoom);
            if (vrect.Contains(Convert.ToInt32(XScreen), Convert.ToInt32(YScreen)))
            {
                myPickedWeight = getLinkWeight(Convert.ToInt32(XScreen), Convert.ToInt32(YScreen), g);
                if (myPickedWeight < g.Zoom * dbase / 2.0)
                {
                    pickList.Add(this);
                    pickLookup.Add(getObjectKey(), this);
                }
            }
        }

        /// <summary>
        /// Removes the trailing joint; after AddLink that is the free joint appended at the point
        /// just fixed. Remove matches that joint object itself.
        /// </summary>
        public void EndLink()
        {
            _Joints.Remove(Last);
        }

        public int Length()
        {
            return _Joints.Count;
        }

        /// <summary>
        /// Fixes the current end at (x, y), stuck and linked to pin, which may be null, then
        /// appends a new free joint at the same point to act as the next end; SetEndCoord moves
        /// that end and EndLink removes it.
        /// </summary>
        public void AddLink(double x, double y, pinRef pin)
        {
            Last.UpdateXYPin(x, y, pin);
            _Joints.Add(new LINK_JOINT(this, x, y));
        }

        /// <summary>
        /// Moves the end joint and clears both of its pin fields, so a dragged end stays unattached
        /// until AddLink or snapToPin attaches it.
        /// </summary>
        public void SetEndCoord(double x, double y)
        {
            Last.UpdateXYPin(x, y, null);
        }

        #region IrregularBase implement selection box manipulators
        public void fillPropertyBag(int action, dxPropertyBag bag)
        {
            switch (action)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }

        public void emptyPropertyBag(int action, dxPropertyBag bag)
        {
            switch (action)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }

        /// <summary>
        /// Builds a window whose irregular outline is the set of joint selection boxes from
        /// createSelectionOverLay.
        /// </summary>
        public dxWindow createWindow(GraphicEngine parent)
        {
            dxWindow win = new dxWindow();
            win.constructorIrregular(createSelectionOverLay(parent), parent);
            return win;
        }

        private double getXCoord(dxRECT r)
        {
            return (r.Left + r.Right) / 2;
        }

        private double getYCoord(dxRECT r)
        {
            return (r.Top + r.Bottom) / 2;
        }

        /// <summary>
        /// One selection box per joint, centred on the joint's screen position converted back to
        /// absolute coordinates, so the boxes follow the last drawn positions.
        /// </summary>
        private dxLines createSelectionOverLay(GraphicEngine g)
        {
            dxLines res = null;
            res = new dxLines();
            foreach (LINK_JOINT link in _Joints)
            {
                createSelectionBox(res, g.getAbsX(link.XScreen), g.getAbsY(link.YScreen), g);
            }
            return res;
        }

        /// <summary>
        /// Draws a closed square of four lines around (x, y). Dividing SELECTION_BOX_WIDTH by the
        /// zoom keeps it 3 screen pixels each side: at zoom 2 the half-width is 1.5 absolute units.
        /// </summary>
        private void createSelectionBox(dxLines lines, double x, double y, GraphicEngine g)
        {
            double dev = 0;
            int color = this.GraphicEngine.SelectedBoxColor.Color2RGB;
            dev = SELECTION_BOX_WIDTH / g.Zoom;
            lines.Add(new dxLine(x - dev, y - dev, x + dev, y - dev, color, 1, 1));
            lines.Add(new dxLine(x + dev, y - dev, x + dev, y + dev, color, 1, 1));
            lines.Add(new dxLine(x + dev, y + dev, x - dev, y + dev, color, 1, 1));
            lines.Add(new dxLine(x - dev, y + dev, x - dev, y - dev, color, 1, 1));
        }
        #endregion

        /// <summary>
        /// Draws each segment separately with the link color, without the connected thickening or
        /// the GND/VDD dot style of drawLines; screen coordinates are refreshed through the joints
        /// as in drawLines.
        /// </summary>
        public void drawDX(IGraphics g, DrawContext context)
        {
            float fromx = 0, fromy = 0, tox = 0, toy = 0;
            IPen pen = context.drawOnto.createPen(LinkColor, Convert.ToSingle(Math.Max(myWidth * context.Zoom, 1)));
            bool first = true;
            foreach (LINK_JOINT link in _Joints)
            {
                if (first)
                {
                    fromx = link.getScreenXCoord(context);
                    fromy = link.getScreenYCoord(context);
                    first = false;
                }
                else
                {
                    tox = link.getScreenXCoord(context);
                    toy = link.getScreenYCoord(context);
                    g.DrawLine(pen, fromx, fromy, tox, toy);
                    fromx = tox;
                    fromy = toy;
                }
            }
        }

        /// <summary>
        /// True when either end's linked pin is a pipe; inner joints are not checked.
        /// </summary>
        public bool Excluded
        {
            get
            {
                pinRef srcPin = this.srcPin, dstPin = this.dstPin;
                if (srcPin != null && srcPin.IsPipe) { return true; }
                if (dstPin != null && dstPin.IsPipe) { return true; }
                return false;
            }
        }

        /// <summary>
        /// Segment-by-segment drawing with the blue pen, ignoring the link's color and width.
        /// </summary>
        public void drawg(IGraphics g, DrawContext context)
        {
            IPen pen = g.PensBlue;
            int x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            pen = g.PensBlue;
            bool first = true;
            foreach (LINK_JOINT link in _Joints)
            {
                if (first)
                {
                    x1 = link.getScreenXCoord(context);
                    y1 = link.getScreenYCoord(context);
                    first = false;
                }
                else
                {
                    x2 = link.getScreenXCoord(context);
                    y2 = link.getScreenYCoord(context);
                    g.DrawLine(pen, x1, y1, x2, y2);
                    x1 = x2;
                    y1 = y2;
                }
            }
        }

        /// <summary>
        /// Computes the pick distance and, as a side effect, the move target. The weight is the
        /// smallest perpendicular distance from (x, y) to any segment, starting at 1000, so a
        /// one-joint link weighs 1000. A joint within 7 times the zoom of the point then wins as a
        /// corner target; failing that, the first near-vertical or near-horizontal segment under
        /// the point is stored with its flag. If nothing matches, myMoveIndex stays -1 and move
        /// shifts the whole link.
        /// </summary>
        private double getLinkWeight(int x, int y, GraphicEngine g)
        {
            double weight = 0;
            int distX = 0;
            double vectorSize = g.Zoom * 7;
            myMoveVertical = false;
            myMoveHorizontal = false;
            weight = 1000;
            LINK_JOINT last = null;
            foreach (LINK_JOINT link in _Joints)
            {
                if (last != null)
                {
                    weight = Math.Min(weight, ZalraTroEngine.CalculatePerpendicularDistanceToDiagonal(x, y, last.XScreen, last.YScreen, link.XScreen, link.YScreen));
                }
                last = link;
            }
            myMoveIndex = -1;
            distX = 0;
            foreach (LINK_JOINT link in _Joints)
            {
                if (ZalraTroEngine.Distance(x, link.XScreen, y, link.YScreen) < vectorSize)
                {
                    myMoveIndex = distX;
                    return weight;
                }
                distX++;
            }
            last = null;
            // distX starts at -1 and is incremented after each joint, so when segment (last, link)
            // is tested it equals the index of last. With joints A, B, C, a hit on B-C stores 1.
            distX = -1;
            foreach (LINK_JOINT link in _Joints)
            {
                if (last != null)
                {
                    // The vertical test runs first: both ends' x within vectorSize of each other,
                    // the point's x within vectorSize of the segment and its y between the ends,
                    // so a short segment that fits both tests is treated as vertical.
                    if (Math.Abs(link.XScreen - last.XScreen) < vectorSize && Math.Abs(x - last.XScreen) < vectorSize && y <= Math.Max(last.YScreen, link.YScreen) && y >= Math.Min(last.YScreen, link.YScreen))
                    {
                        myMoveVertical = true;
                        myMoveIndex = distX;
                        break;
                    }
                    else if (Math.Abs(link.YScreen - last.YScreen) < vectorSize && Math.Abs(y - last.YScreen) < vectorSize && x <= Math.Max(last.XScreen, link.XScreen) && x >= Math.Min(last.XScreen, link.XScreen))
                    {
                        myMoveIndex = distX;
                        myMoveHorizontal = true;
                        break;
                    }
                }
                last = link;
                distX++;
            }
            return weight;
        }

        public double getLastPickweight()
        {
            return myPickedWeight;
        }

        private bool contractAllPinsMod()
        {
            return true;
        }

        /* moveSegment - move the joint at index by dx, dy. A joint stuck to a pin
         * is released from the pin instead
         */
        private void moveSegment(int index, double dx, double dy, GraphicEngine parent)
        {
            // A free joint is shifted and then snapped to the grid at linkZoom. A stuck joint is
            // not shifted on this call: it takes the absolute position of its pin's screen point
            // and both pin fields are cleared, so the next call moves it freely.
            LINK_JOINT link1 = _Joints[index];
            if (link1.pin == null)
            {
                link1.ShiftXY(dx, dy);
                link1.SnapJoint(parent);
            }
            else
            {
                link1.UpdateXY(parent.getAbsX(link1.pin.XScreen), parent.getAbsY(link1.pin.YScreen));
                link1.LinkPins = null;
            }
        }

        /// <summary>
        /// Absolute position of the joint chosen by the last pick, or 0 when none was chosen.
        /// </summary>
        public double CurrentX
        {
            get
            {
                if (myMoveIndex == -1) { return 0; }
                return _Joints[myMoveIndex].x;
            }
        }

        public double CurrentY
        {
            get
            {
                if (myMoveIndex == -1) { return 0; }
                return _Joints[myMoveIndex].y;
            }
        }

        /// <summary>
        /// Four modes, each reporting its own AwardAction to g.State: a group move or no pick
        /// target shifts and snaps every joint; a horizontal segment target moves both its ends by
        /// dy only; a vertical one moves both ends by dx only; otherwise the single target joint
        /// moves by dx and dy. getLinkWeight stores a segment's first joint, so myMoveIndex + 1 is
        /// within the list.
        /// </summary>
        public void move(double dx, double dy, GraphicEngine g, bool groupMove)
        {
            if (groupMove || myMoveIndex == -1)
            {
                g.State.IssueAward(AwardAction.LinkMove);
                foreach (LINK_JOINT link in _Joints)
                {
                    link.ShiftXY(dx, dy);
                    link.SnapJoint(g);
                }
            }
            else if (myMoveHorizontal)
            {
                g.State.IssueAward(AwardAction.LinkHorizontalMove);
                moveSegment(myMoveIndex, 0, dy, g);
                moveSegment(myMoveIndex + 1, 0, dy, g);
            }
            else if (myMoveVertical)
            {
                g.State.IssueAward(AwardAction.LinkVerticalMove);
                moveSegment(myMoveIndex, dx, 0, g);
                moveSegment(myMoveIndex + 1, dx, 0, g);
            }
            else
            {
                g.State.IssueAward(AwardAction.LinkMoveCorner);
                moveSegment(myMoveIndex, dx, dy, g);
            }

        }

        /// <summary>
        /// After a drag, the target joint is stuck and linked to whatever pin lies exactly at its
        /// screen position, or detached when none does; nothing happens when no joint was targeted.
        /// </summary>
        public void MoveEnd(GraphicEngine parent)
        {
            if (myMoveIndex != -1)
            {
                LINK_JOINT joint = _Joints[myMoveIndex];
                joint.LinkPins = parent.globalPins.getExactPinScreenCoords(joint.XScreen, joint.YScreen, parent);
            }
        }

        /// <summary>
        /// For each joint the pins at its snapped screen position are looked up. While the link is
        /// moving only linkedPin is updated, so joints keep drawing from their own coordinates;
        /// otherwise pin is set too. Connected is computed from the end joints' pin fields before
        /// snap false clears them, and with snap false and not moving every pin is cleared
        /// afterwards, leaving joints linked but not stuck.
        /// </summary>
        public void snapToPin(GraphicEngine g, bool snap)
        {
            bool updatePins = IsMoving;
            double zoom = g.Zoom;
            double xOff = g.XOffset, yOff = g.YOffset;
            foreach (LINK_JOINT link in _Joints)
            {
                string snappedCoords = dxoPin.SnappedPinCoords(zoom, link.XScreen, link.YScreen, xOff, yOff);
                List<pinRef> pins = g.globalPins.PinsAtSnappedCoords(snappedCoords);
                pinRef linkedPin = null;
                if (pins != null)
                {
                    // Only the first pin at that position is used; a null list leaves the joint
                    // without a pin.
                    linkedPin = pins[0];
                }
                if (!updatePins)
                {
                    link.LinkPins = linkedPin;

                }
                link.linkedPin = linkedPin;
            }
            Connected = (First.pin != null && Last.pin != null);
            if (!snap)
            {
                foreach (LINK_JOINT link in _Joints)
                {
                    if (!updatePins)
                    {
                        /* not snapping - clear the pin the joint is stuck to */
                        link.pin = null;
                    }
                }
            }
        }

        #region UPItoOpenBELNONOR - Entry points to UPItoOpenBELNONOR model
        /* mapOpenBELNONOR - given a model interface, provide the model with the pins
         * of this link and of any fused links
         */
        private string netName_;
        private bool virtualLink;
        public void mapOpenBELNONOR(IopenBELNONORModel openBELNONOR)
        {
            int[] component = null;
            int[] pinNumber = null;
            int count = 0;

            string[] pinNet = null;
            // The arrays start with room for 21 pins and are doubled by mergeOpenBELNONOR when
            // full. They are then trimmed to count before being handed to the model.
            component = new int[21];
            pinNumber = new int[21];
            pinNet = new string[21];
            // Pairs from this link are merged first, then those of each fused link, and a pair
            // already present keeps the net name of the link that added it first.
            mergeOpenBELNONOR(NetName, PinInfo(), ref component, ref pinNumber, ref pinNet, ref count);
            // clearFusedLinks or the coords-only constructor must have created myFusedLinks before
            // this loop runs.
            foreach (dxLink fused in myFusedLinks.Values)
            {
                mergeOpenBELNONOR(fused.NetName, fused.PinInfo(), ref component, ref pinNumber, ref pinNet, ref count);
            }
            // The model is called only when more than one distinct pair was found; a link touching
            // a single pin adds nothing.
            if (count > 1)
            {
                Array.Resize(ref component, count);
                Array.Resize(ref pinNumber, count);
                Array.Resize(ref pinNet, count);
                openBELNONOR.addLinks(component, pinNumber, pinNet);
            }
        }

        /* PinExists - have we already seen this pin before
         */
        private bool PinExists(int[] component, int[] pinNumber, int Count, int componentId, int pin)
        {
            // Linear scan of the first Count entries, so merging n pairs costs on the order of n
            // squared comparisons; entries past Count are ignored.
            int i = 0;
            for (i = 0; i < Count; i++)
            {
                if (component[i] == componentId && pinNumber[i] == pin)
                {
                    return true;
                }
            }
            return false;
        }

        /* PinInfo - return a int array of component/pin pairs that the current
         * link has touched
         */
        public int[] PinInfo()
        {
            // Flattened as component, pin, component, pin, taken from linkedPin in joint order;
            // duplicates are kept here and dropped later by mergeOpenBELNONOR. Two linked joints
            // give four ints.
            List<int> pinInfoList = new List<int>();
            foreach (LINK_JOINT link in _Joints)
            {
                pinRef linkedPin = link.linkedPin;
                if (linkedPin != null)
                {
                    pinInfoList.Add(linkedPin.ComponentId);
                    pinInfoList.Add(linkedPin.PinNumber);
                }
            }
            return pinInfoList.ToArray();
        }

        private void WriteNetString(Stream o, string s)
        {
            // Writes a length-prefixed UTF-8 string: one length byte, then the bytes. Null and the
            // empty string both produce a single zero byte, and the one-byte prefix holds lengths
            // up to 255.
            if (s == null)
            {
                o.WriteByte(0); ;
                return;
            }
            byte[] chars = System.Text.UTF8Encoding.UTF8.GetBytes(s);
            o.WriteByte((byte)chars.Length);
            o.Write(chars, 0, chars.Length);
        }

        private void WriteInt24(Stream o, int int32)
        {
            // Writes the low 24 bits big-endian: 70000 (0x011170) becomes 0x01, 0x11, 0x70. Higher
            // bits are dropped, so values must fit in 24 bits.
            o.WriteByte((byte)((int32 >> 16) & 0xff));
            o.WriteByte((byte)((int32 >> 8) & 0xff));
            o.WriteByte((byte)(int32 & 0xff));
        }

        public int SerialiseLinkPinInfo(Stream mem)
        {
            // Appends one 6-byte record per joint that has a linkedPin and returns the number of
            // records, not bytes; duplicate pins are written as they are.
            int s = 0;
            foreach (LINK_JOINT link in _Joints)
            {
                pinRef linkedPin = link.linkedPin;
                if (linkedPin != null)
                {
                    WriteInt24(mem, linkedPin.ComponentId);
                    WriteInt24(mem, linkedPin.PinNumber);
                    s++;
                }
            }
            return s;
        }

        /// <summary>
        /// Stream layout: the net name from WriteNetString, a 24-bit count of pin records summed
        /// over this link and its fused links, then the records, six bytes each. The records are
        /// buffered in a MemoryStream because the count must be written before them. A net named
        /// GND with two linked pins takes 1+3 name bytes, 3 count bytes holding 2, then 12 record
        /// bytes.
        /// </summary>
        public void SerialiseLinkInfo(Stream stream)
        {
            // serialise the link name
            WriteNetString(stream, NetName);

            // serialise a MemoryStream and then copy that to stream
            MemoryStream mem = new MemoryStream();

            // serialise the core net
            int sizeNetPins = SerialiseLinkPinInfo(mem);

            // and any flattned parts
            foreach (dxLink fused in myFusedLinks.Values)
            {
                sizeNetPins += fused.SerialiseLinkPinInfo(mem);
            }

            // write the size of the memory stream for processing
            WriteInt24(stream, sizeNetPins);
            if (sizeNetPins != 0)
            {
                byte[] content = mem.ToArray();
                stream.Write(content, 0, content.Length);
            }
        }

        /* mergeOpenBELNONOR - append the component/pin pairs in info that are not yet
         * present to the arrays, growing them when they become full
         */
        public void mergeOpenBELNONOR(string name, int[] info, ref int[] component, ref int[] pinNumber, ref string[] pinNet, ref int Count)
        {
            // info is read in component, pin pairs, so its length must be even. The arrays grow as
            // soon as Count reaches their length, keeping room for the next write: from 21 they
            // grow to 43, then 87. Because they are passed by ref, the caller sees the resized
            // arrays.
            int i = 0;
            int j = info.Length;
            for (i = 0; i < j; i += 2)
            {
                int compId = info[i];
                int pin = info[i + 1];
                if (!PinExists(component, pinNumber, Count, compId, pin))
                {
                    component[Count] = compId;
                    pinNumber[Count] = pin;
                    pinNet[Count] = name;
                    Count++;
                    if (Count >= component.Length)
                    {
                        Array.Resize(ref component, Count * 2 + 1);
                        Array.Resize(ref pinNumber, Count * 2 + 1);
                        Array.Resize(ref pinNet, Count * 2 + 1);
                    }
                }
            }
        }
        #endregion

        public void propertyChanged()
        {

        }

        private dxRECT drawPipeDecorated(DrawContext context)
        {
            return null;
        }

        /// <summary>
        /// One point of the wire. x and y are absolute coordinates and XScreen, YScreen the screen
        /// position; pin is the pin the joint is stuck to, which drives its position when drawn,
        /// while linkedPin is the pin it counts as joined for pin lists and serialisation. LinkPins
        /// and UpdateXYPin set both, while snapToPin can set them apart.
        /// </summary>
        private class LINK_JOINT
        {
            public pinRef pin;  /* if not null, the pin we stuck to */
            public pinRef linkedPin; /* if not null, the pin we linked to */
            public pinRef captureMovingPin;
            public double x;
            public double y;
            public double XScreen;
            public double YScreen;
            public int x1, y1;
            // reference to parent link
            private dxLink _parent;

            public LINK_JOINT(dxLink parent)
            {
                _parent = parent;
            }

            public LINK_JOINT(dxLink parent, double x, double y, double xScreen, double yScreen)
            {
                _parent = parent;
                this.x = x;
                this.y = y;
                XScreen = xScreen;
                YScreen = yScreen;
            }

            public LINK_JOINT(dxLink parent, double x, double y)
            {
                _parent = parent;
                this.x = x;
                this.y = y;
                XScreen = x;
                YScreen = y;
            }

            /// <summary>
            /// Sets both pin and linkedPin; assigning null detaches the joint completely.
            /// </summary>
            public pinRef LinkPins { set { pin = value; linkedPin = value; } }


            public void UpdateXYPin(double x, double y, pinRef pin)
            {
                this.x = x;
                this.y = y;
                this.pin = pin;
                this.linkedPin = pin;
            }

            /* SnapJoint - snap the joint to the scaled grid
             */
            public void SnapJoint(GraphicEngine g)
            {
                // Both axes snap with the parent link's linkZoom, not the engine's current zoom.
                x = g.snapToScaledGrid(x, _parent.linkZoom);
                y = g.snapToScaledGrid(y, _parent.linkZoom);
            }

            public void ShiftXY(double dx, double dy)
            {
                x = x + dx;
                y = y + dy;
            }

            public void UpdateXY(double x, double y)
            {
                this.x = x;
                this.y = y;
            }

            public int getYCoord(int i)
            {
                if (pin != null)
                {
                    return pin.YScreen;
                }
                return Convert.ToInt32(y);
            }

            public int getXCoord()
            {
                if (pin != null)
                {
                    return pin.XScreen;
                }
                return Convert.ToInt32(x);
            }

            /// <summary>
            /// For a stuck joint the value comes from the stored screen X, converted to absolute
            /// and snapped with the engine's zoom; a free joint returns its own x rounded. x itself
            /// is left unchanged.
            /// </summary>
            public int getCoordX(GraphicEngine g)
            {
                if (pin != null)
                {
                    return Convert.ToInt32(g.snapToScaledGrid(g.getAbsX(XScreen), g.Zoom));
                }
                else
                {
                    return Convert.ToInt32(x);
                }
            }

            public int getCoordY(GraphicEngine g)
            {
                if (pin != null)
                {
                    return Convert.ToInt32(g.snapToScaledGrid(g.getAbsY(YScreen), g.Zoom));
                }
                else
                {
                    return Convert.ToInt32(y);
                }
            }

            /// <summary>
            /// Free joints compute their screen X from (x, y) through the global transform. Stuck
            /// joints take the pin's screen X and also rewrite x from it through the inverse
            /// transform, snapped at linkZoom, so each draw keeps the stored position of pinned
            /// joints current. The result is rounded to a whole pixel.
            /// </summary>
            public int getScreenXCoord(DrawContext context)
            {
                if (pin == null)
                {
                    XScreen = context.GlobalTransform.computeX(x, y);
                }
                else
                {
                    x = context.g.snapToScaledGrid(context.invTransform.computeX(pin.XScreen, pin.YScreen), _parent.linkZoom);
                    XScreen = pin.XScreen;
                }
                return Convert.ToInt32(XScreen);
            }

            /// <summary>
            /// Same as getScreenXCoord for the Y axis, using the pin's screen Y and the transforms'
            /// Y components.
            /// </summary>
            public int getScreenYCoord(DrawContext context)
            {
                if (pin == null)
                {
                    YScreen = context.GlobalTransform.computeY(x, y);
                }
                else
                {
                    y = context.g.snapToScaledGrid(context.invTransform.computeY(pin.XScreen, pin.YScreen), _parent.linkZoom);
                    YScreen = pin.YScreen;
                }
                return Convert.ToInt32(YScreen);
            }

            /// <summary>
            /// New joint with every field copied and the same parent; UndoSnapShot stores these
            /// copies so later edits to the live joints leave the snapshot unchanged.
            /// </summary>
            public LINK_JOINT Clone()
            {
                LINK_JOINT joint = new LINK_JOINT(_parent) 
                {
                    pin = pin,
                    linkedPin = linkedPin,
                    captureMovingPin = captureMovingPin,
                    x = x,
                    y = y,
                    XScreen = XScreen,
                    YScreen = YScreen,
                    x1 = x1,
                    y1 = y1
                };
                return joint;
            }
        }

    }
}
