/*
 * Exposes an IRectangle's position and size through COM-visible methods.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.svg
{
    using com.solvaria.interfaces;
    [ComVisible(true)]

    public class Bounds
    {
        /// <summary>
        /// Each call reads from this rectangle; nothing is copied at construction.
        /// </summary>
        private IRectangle r;

        public Bounds(IRectangle r)
        {
            this.r = r;
        }

        public int height()
        {
            return r.Height;
        }

        public int left()
        {
            return r.Left;
        }

        public int top()
        {
            return r.Top;
        }

        public int width()
        {
            return r.Width;
        }
    }
}
