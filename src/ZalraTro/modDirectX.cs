/*
 * Holds the fill style codes, draw style codes and zoom limits. Fill and draw styles both use 0
 * for solid, so their code sets overlap.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;
using ZalraTro;
using ZalraTro.Interfaces;

namespace ZalraTro {
    static class modDirectX {
        public const short DX_FILLSTYLE_SOLID = 0;
        public const short DX_FILLSTYLE_TRANSPARENT = 1;
        public const short DX_DRAWSTYLE_SOLID = 0;
        public const short DX_DRAWSTYLE_DASH = 1;
        public const short DX_DRAWSTYLE_DOT = 2;
        public const short DX_DRAWSTYLE_DASH_DOT = 3;
        public const short DX_DRAWSTYLE_DASH_DOT_DOT = 4;
        public const short DX_DRAWSTYLE_TRANSPARENT = 5;
        public const short DX_DRAWSTYLE_INSIDE_SOLID = 6;
        /// <summary>
        /// The zoom bounds run from 0.01 to 100, a ratio of 10,000 between them.
        /// </summary>
        public const double ZOOM_MIN = 0.01;
        public const short ZOOM_MAX = 100;
    }
}
