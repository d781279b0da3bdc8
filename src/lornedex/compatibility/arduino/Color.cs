/*
 * Wraps an integer color code in an object; the constants name the codes, and the two static
 * instances are shared black and white values built from them.
 */
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class Color
    {
        public const int BLACK = 0;
        public const int WHITE = 1;
        public const int RED = 2;
        public const int GREEN = 3;
        public const int BLUE = 4;

        private int color;
        
        public static Color COLOR_BLACK = new Color(BLACK);
        public static Color COLOR_WHITE = new Color(WHITE);

        public Color(int c)
        {
            color = c;
        }
    }
}
