/*
 * Holds the editor's shared constants and a set of stateless geometry helpers. The event, action,
 * editing-state and link-selection codes are plain short values compared with each other, while
 * the FW_, DT_ and charset groups copy Win32 GDI values. Distance underlies the pick,
 * perpendicular and screen distance helpers. The rotation helpers step orientations by 90 degrees,
 * the Clone and union pairs build new dictionaries keyed by object key over the same objects, and
 * snapToGrid rounds coordinates onto a 14 unit grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.solvaria.interfaces;
using ZalraTro.Interfaces;

namespace ZalraTro
{
    static class ZalraTroEngine
    {
        /// <summary>
        /// Input event codes run from 0 to 6 in one numbering space, so each mouse or key event
        /// kind has its own distinct value.
        /// </summary>
        public const short MOUSE_EVENT_CLICK = 0;
        public const short MOUSE_EVENT_MOVE = 1;
        public const short MOUSE_EVENT_MOUSEDOWN = 2;
        public const short MOUSE_EVENT_MOUSEUP = 3;
        public const short KEYPRESS_EVENT = 4;
        public const short KEYDOWN_EVENT = 5;
        public const short KEYUP_EVENT = 6;

        public const short PASTE_OFFSET = 20; /* offset of pasted objects off original's location */

        /* actions */
        public const short ACTION_DELETE = 1;
        /// <summary>
        /// Together with ACTION_DELETE these actions run from 1 to 8 with no gaps, and none uses 0.
        /// </summary>
        public const short ACTION_UNDELETE = 2;
        public const short ACTION_MOVE = 3;
        public const short ACTION_EDIT_PROPERTIES = 4;
        public const short ACTION_ROTATE_LEFT = 5; /* rotate last selected component 90deg */
        public const short ACTION_ROTATE_RIGHT = 6; /* rotate last selected component 90deg */
        public const short ACTION_ROTATE_SHRINK = 7; /* shrink link size last selected component */
        public const short ACTION_ROTATE_GROW = 8; /* grow link size last selected component */

        /* editing state */
        public const short STATE_NONE = 1; /* no active editing */
        /// <summary>
        /// With STATE_NONE the editing states run from 1 to 14 with no gaps; a new state needs an
        /// unused value so that no two states compare equal.
        /// </summary>
        public const short STATE_PAN = 2;  /* pan */
        public const short STATE_ZOOM = 3;  /* zoom */
        public const short STATE_ZOOMWINDOW = 4;  /* zoomwindow */
        public const short STATE_MOVE = 5;
        public const short STATE_SELECT = 6;
        public const short STATE_CREATE_LINK = 7;
        public const short STATE_CREATE_WIRE = 8;
        public const short STATE_PLACING = 9;
        public const short STATE_PLACEMOVE = 10;
        public const short STATE_CREATE_NETLABEL = 11;
        public const short STATE_CREATE_JUNCTION = 12;
        public const short STATE_FREE_ROTATE = 13; /* non orthogonal rotate */
        public const short STATE_CREATE_JARVIS = 14; /* create a link as orthogonal, diagonal, orthogonal segments */

        /* link selection types */
        public const short SELECT_LINK_VER_HOR_VER = 1;
        public const short SELECT_LINK_HOR_VER_HOR = 2;
        public const short SELECT_LINK_DIAG = 3;
        public const short SELECT_LINK_HOR_UP = 4;
        public const short SELECT_LINK_UP_HOR = 5;


        /// <summary>
        /// Multiplies every result that reaches the end of the try block in
        /// CalculatePerpendicularDistanceToDiagonal, but not the early endpoint returns or the
        /// catch value.
        /// </summary>
        public const short MIN_PICK_DIST = 5;
        /// <summary>
        /// A fixed approximation of pi that is slightly short of Math.PI.
        /// </summary>
        public const double PI = 3.14159265358979;
        /* win 32 api font constants */
        public const int FW_DONTCARE = 0;
        public const int FW_THIN = 100;
        public const int FW_EXTRALIGHT = 200;
        public const int FW_LIGHT = 300;
        public const int FW_NORMAL = 400;
        public const int FW_MEDIUM = 500;
        public const int FW_SEMIBOLD = 600;
        public const int FW_BOLD = 700;
        public const int FW_EXTRABOLD = 800;
        public const int FW_HEAVY = 900;
        /// <summary>
        /// FW_BLACK repeats FW_HEAVY, and the DEMIBOLD, REGULAR, ULTRABOLD and ULTRALIGHT names
        /// below are second names for weights already listed.
        /// </summary>
        public const int FW_BLACK = 900;
        public const int FW_DEMIBOLD = 600;
        public const int FW_REGULAR = 400;
        public const int FW_ULTRABOLD = 800;
        public const int FW_ULTRALIGHT = 200;
        public const int ANSI_CHARSET = 0;
        public const int DEFAULT_CHARSET = 1;
        public const int SYMBOL_CHARSET = 2;
        public const int SHIFTJIS_CHARSET = 128;
        public const int HANGEUL_CHARSET = 129;
        public const int CHINESEBIG5_CHARSET = 136;
        public const int OEM_CHARSET = 255;

        public const int OUT_CHARACTER_PRECIS = 2;
        public const int OUT_DEFAULT_PRECIS = 0;
        public const int OUT_DEVICE_PRECIS = 5;
        public const int CLIP_DEFAULT_PRECIS = 0;
        public const int CLIP_CHARACTER_PRECIS = 1;
        public const int CLIP_STROKE_PRECIS = 2;
        public const int DEFAULT_QUALITY = 0;
        public const int DRAFT_QUALITY = 1;
        public const int PROOF_QUALITY = 2;
        public const int DEFAULT_PITCH = 0;
        public const int FIXED_PITCH = 1;
        public const int VARIABLE_PITCH = 2;

        public const int OPAQUE = 2;
        public const int LOGPIXELSY = 90;

        public const int COLOR_WINDOW = 5;

        /// <summary>
        /// The DT_ values are bit flags combined with OR; DT_TOP and DT_LEFT are 0, so they apply
        /// whenever no vertical or horizontal flag is set.
        /// </summary>
        public const int DT_TOP = 0;
        public const int DT_LEFT = 0;
        public const int DT_CENTER = 1;
        public const int DT_RIGHT = 2;
        public const int DT_VCENTER = 4;
        public const int DT_BOTTOM = 8;
        public const int DT_WORDBREAK = 16;
        public const int DT_SINGLELINE = 32;
        public const int DT_EXPANDTABS = 64;
        public const int DT_TABSTOP = 128;
        public const int DT_NOCLIP = 256;
        public const int DT_EXTERNALLEADING = 512;
        public const int DT_CALCRECT = 1024;
        public const int DT_NOPREFIX = 2048;
        public const int DT_INTERNAL = 4096;
        public const int DT_EDITCONTROL = 8192;
        public const int DT_PATH_ELLIPSIS = 16384;
        public const int DT_END_ELLIPSIS = 32768;
        public const int DT_MODIFYSTRING = 65536;
        public const int DT_RTLREADING = 131072;
        public const int DT_WORD_ELLIPSIS = 262144;
        public const int DT_NOFULLWIDTHCHARBREAK = 524288;
        public const int DT_HIDEPREFIX = 1048576;
        public const int DT_PREFIXONLY = 2097152;

        public const short QBCOLOR_GREY = 8;

        public const short R2_COPYPEN = 13;
        public const int TRANSPARENT = 1;
        public const int srccopy = 13369376;



        public const short NULL_OBJECT = -1;

        public const short QBCOLOR_MAGENTA = 5;
        public const short QBCOLOR_LIGHT_BLUE = 9;
        public const short PS_SOLID = 0;


        /// <summary>
        /// These structs hold plain integer coordinates and are copied by value on assignment.
        /// </summary>
        public struct POINTAPI
        {
             public int x;
             public int y;
        }

        public struct DRAW_RECT
        {
             public int Left;
             public int Top;
             public int Right;
             public int Bottom;
        }


        /// <summary>
        /// The entry point does nothing beyond calling modSVG.initScalor.
        /// </summary>
        public static void Main()
        {

            modSVG.initScalor();

        }


        /// <summary>
        /// The parameters come as both x values and then both y values, not as two points, so
        /// Distance(0, 3, 0, 4) measures (0,0) to (3,4) and gives 5.
        /// </summary>
        public static double Distance(double x1, double x2, double y1, double y2)
        {
            return System.Math.Sqrt(System.Math.Pow(x1 - x2, 2.0) + System.Math.Pow(y1 - y2, 2.0));
        }

        /// <summary>
        /// Gives the gap along one axis only; for a vertical line at x2 this is the distance of x1
        /// from that line.
        /// </summary>
        public static double DistanceFromVertical(double x1, double x2)
        {

            return System.Math.Abs(x1 - x2);
        }

        public static double DistanceFromHorizontal(double y1, double y2)
        {

            return System.Math.Abs(y1 - y2);
        }






        /* this function calculates pythagorus distance from a (x,y) point to the nearest point of a specified diagonal line */
        public static double CalculatePerpendicularDistanceToDiagonal(int x, int y, double x1, double y1, double x2, double y2)
            /* point to test, end points of line */
        
                {
            // The local a is the distance from the test point to the first end, d is the distance
            // to the second end, and e is the line's length.
            double a;
            double d;
            double e;

            a = Distance(x, x1, y, y1);
            d = Distance(x, x2, y, y2);
            e = Distance(x1, x2, y1, y2);

            try
            {

                /* this handles the case where the x,y test point falls outside the triangle */
                if (a > e) return d;
                if (d > e) return a;

                /* default result */
                double f = Math.Abs(e - a - d);
                // By the triangle inequality a + d is at least e, so e - a - d is zero or negative
                // and its absolute value is the excess that shrinks to 0 on the line.
                double g = 0;

                /* if our x,y falls within bounds of x1,y2 and x2,y2, we need geometry to get its position 
                along the hypotenuse */
                if ((x > Math.Min(x1, x2) && x < Math.Max(x1, x2)) || (y > Math.Min(y1, y2) && y < Math.Max(y1, y2)))
                {
                    // For a near-vertical line (ends under 2 apart in x), the horizontal offset x
                    // - x1 is used as the distance.
                    if (Math.Abs(x1 - x2) < 2)
                    { /* vertical line that we are drawing on */
                        g = x - x1; /* really simple case */
                    }
                    else
                    { /* normal diag case */
                        // A near-horizontal line uses y - y1. For example, with line (0,0)-(10,0)
                        // and point (5,3), a and d are about 5.83 and e is 10, so there is no
                        // early return; then g is 3, f is 3/2.5 = 1.2, and the final result is 6.
                        // Otherwise a times the sine of the angle between the line and the
                        // first-end-to-point direction gives the perpendicular offset.
                        if (Math.Abs(y1 - y2) < 2)
                        {
                            g = y - y1; /* also another simple case */
                        }
                        else
                        {
                            /* general case uses basic geometry */
                            g = a * Math.Sin(Math.Atan((y1 - y2) / (x1 - x2)) - Math.Atan((y1 - y) / (x1 - x)));
                        }
                    }
                    /* the diag case implies we are on the direct path between xy1 and xy2 therefore we need
                    to fudge the weighting, if we do not then we get funny results compared to horizontal
                    and vertical screen positions */
                    f = Math.Abs(g / 2.5);
                }
                else
                {
                    // Outside both coordinate ranges the triangle excess a + d - e serves as the
                    // distance.
                    f = Math.Abs(e - a - d);
                }
                // Both branches end here, so the 1/2.5 offset weighting times 5 gives twice the
                // offset.
                f = f * Convert.ToDouble(MIN_PICK_DIST);
                return f;
            }
            catch (Exception e1)
            {
                // Any exception in the try block yields the unscaled triangle excess.
                return Math.Abs(e - a - d); /* return positive even if x,y is outside of line bounds */
            }
        }

        /// <summary>
        /// Subtracts 90 degrees with wrap-around: 0 becomes 270 and 90 becomes 0. Any input other
        /// than exactly 0, 90, 180 or 270, such as 45 or 360, matches no case and returns 0.
        /// </summary>
        public static int doRotateRight(int orientation)
        {
            int saveOrientation = 0;

            switch (orientation)
            {
                case 0:
                    saveOrientation = 270;
                    break;
                case 90:
                    saveOrientation = 0;
                    break;
                case 180:
                    saveOrientation = 90;
                    break;
                case 270:
                    saveOrientation = 180;
                    break;
            }
            return saveOrientation;
        }

        /// <summary>
        /// Adds 90 degrees with wrap-around: 270 becomes 0. Unmatched inputs return 0, as in
        /// doRotateRight.
        /// </summary>
        public static int doRotateLeft(int orientation)
        {
            int saveOrientation = 0;

            switch (orientation)
            {
                case 0:
                    saveOrientation = 90;
                    break;
                case 90:
                    saveOrientation = 180;
                    break;
                case 180:
                    saveOrientation = 270;
                    break;
                case 270:
                    saveOrientation = 0;
                    break;
            }
            return saveOrientation;
        }

        /// <summary>
        /// Measures from (x, y) to the centre of the renderable's screen rectangle, taken as the
        /// mean of its left and right edges and of its top and bottom edges.
        /// </summary>
        public static double getScreenDistance(int x, int y, IDXRenderable r)
        {
            dxRECT Source = r.getScreenRECT();
            return ZalraTroEngine.Distance(x, (Source.Left + Source.Right) / 2, y, (Source.Top + Source.Bottom) / 2);
        }

        /// <summary>
        /// Copies references, not objects, so both dictionaries share the same dxLink instances.
        /// Entries are re-keyed by getObjectKey, so the copy's keys may differ from the source's
        /// keys; two values with the same object key make Add throw, and Clone does not catch that.
        /// </summary>
        public static Dictionary<String, dxLink> Clone(
                 Dictionary<String, dxLink> c)
        {
            Dictionary<String, dxLink> clonedc =
                       new Dictionary<String, dxLink>();
            foreach (dxLink r in c.Values)
            {
                clonedc.Add(r.getObjectKey(), r);
            }
            return clonedc;
        }

        /// <summary>
        /// Makes the same shallow re-keying copy as the dxLink overload, here for renderables.
        /// </summary>
        public static Dictionary<String, IDXRenderable> Clone(
                 Dictionary<String, IDXRenderable> c)
        {
            Dictionary<String, IDXRenderable> clonedc =
                       new Dictionary<String, IDXRenderable>();
            foreach (IDXRenderable r in c.Values)
            {
                clonedc.Add(r.getObjectKey(), r);
            }
            return clonedc;
        }

        /// <summary>
        /// Starts from a copy of a, then adds each value of b whose object key is not a key of a,
        /// so on a clash the entry from a wins. The check reads a, not the copy, so a duplicate
        /// object key makes Add throw, and any exception returns an empty dictionary rather than a
        /// partial one.
        /// </summary>
        public static Dictionary<String, IDXRenderable> union(
                 Dictionary<String, IDXRenderable> a,
                 Dictionary<String, IDXRenderable> b)
        {
            try
            {
                Dictionary<String, IDXRenderable> union = Clone(a);
                foreach (IDXRenderable r in b.Values)
                {
                    if (!a.ContainsKey(r.getObjectKey()))
                    {
                        union.Add(r.getObjectKey(), r);
                    }
                }
                return union;
            }
            catch (Exception e)
            {
                return new Dictionary<String, IDXRenderable>();
            }
        }

        /// <summary>
        /// Merges in the same way as the renderable overload, here for links.
        /// </summary>
        public static Dictionary<String, dxLink> union(
                 Dictionary<String, dxLink> a,
                 Dictionary<String, dxLink> b)
        {
            try
            {
                Dictionary<String, dxLink> union = Clone(a);
                foreach (dxLink r in b.Values)
                {
                    if (!a.ContainsKey(r.getObjectKey()))
                    {
                        union.Add(r.getObjectKey(), r);
                    }
                }
                return union;
            }
            catch (Exception e)
            {
                return new Dictionary<String, dxLink>();
            }
        }

        /* Here we ensure all parts stay on a grid of 14 units */
        public static int snapToGrid(double vd)
        {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
            // neighbour, so 6.5 becomes 6 and 7.5 becomes 8.
            int i = Convert.ToInt32(vd); /* snag double and cast to int */
            if (i % 14 == 0) return Convert.ToInt32(i);
            // Remainders above 7 round up and 1 to 7 round down: 20 has remainder 6 and snaps to
            // 14, while 22 has remainder 8 and snaps to 28. A negative number's remainder is
            // negative, so it never exceeds 7, and -10 gives -10 - (-10) = 0.
            if (i % 14 > 7)
            {
                return i + 14 - (i % 14);
            }
            else
            {
                return i - (i % 14);
            }
        }


    }
}
