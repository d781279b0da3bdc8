/*
 * Wraps a System.Drawing.Color behind the IColor interface and turns color text into colors.
 * getSVGColor is the main entry point. It lower-cases the name, then tries three forms in order: a
 * lazily built table of named colors, the rgb(...) and argb(...) forms through parseRGB, and '#'
 * hex forms. It returns null when none of them match. Table entries are shared, so lookups hand
 * out a Clone, because the A setter replaces the wrapped color in place. The instance members
 * expose the channels, the packed ARGB integer and two packed forms that keep red in the low byte.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using com.solvaria.interfaces;

namespace ZalraTro.Platform
{
   public class ColorImpl:IColor
    {
       /// <summary>
       /// Public and mutable: the A setter reassigns it. A ColorImpl can also wrap any existing
       /// Color, including known ones such as Color.Gray.
       /// </summary>
       public System.Drawing.Color _Color;
        /// <summary>
        /// Unpacks 0xRRGGBB and masks away the top byte, so alpha is always 255 here. For example,
        /// 0x123456 gives R=18, G=52, B=86.
        /// </summary>
        public ColorImpl(int rgb) : this((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF) { }

        public ColorImpl(int r, int g, int b)
        {
           // Color.FromArgb with three arguments sets alpha to 255 and throws ArgumentException if
           // any component lies outside 0 to 255.
           _Color=  Color.FromArgb(r, g, b);
        }

        public ColorImpl(int a, int r, int g, int b)
        {
            // Alpha comes first, and the same 0 to 255 range applies to all four components.
            _Color = Color.FromArgb(a, r, g, b);        }

       public IColor Clone()
       {
            // Builds a new wrapper from the four channel values, so setting A on the copy leaves
            // the original untouched. A copy of a known color such as Color.Gray no longer reports
            // that color's name.
            return  new ColorImpl(_Color.A, _Color.R, _Color.G, _Color.B);
       }

        public ColorImpl(System.Drawing.Color color)
        {
            // Keeps the given Color as it is, so a known color keeps its Name.
            _Color = color;
        }

    
        string IColor.Name
        {
            // Known colors report their name here. Colors built from channel values report a
            // hexadecimal form instead.
            get { return _Color.Name; }
        }

        int IColor.ToArgb()
        {
            return _Color.ToArgb();
        }

        int IColor.Color2RGB
        {
            // Packs red into the low byte and blue into the third byte, the reverse of ToArgb's
            // order, and drops alpha. For R=255, G=128, B=0 the result is 255 + (128<<8) = 33023.
            get { return _Color.R+(_Color.G<<8)+(_Color.B<<16);}
        }

        int IColor.Color2InvRGB
        {
            get {
                // Uses the same packing as Color2RGB but replaces each channel with 255 minus its
                // value. The same example color yields 0 + (127<<8) + (255<<16) = 16744192.
                return (255 - _Color.R) + ((255 - _Color.G) << 8) + ((255 - _Color.B) << 16);
                     }
        }

        int IColor.R
        {
            get { return _Color.R; }
        }

        int IColor.G
        {
            get { return _Color.G; }
        }

        int IColor.B
        {
            get { return _Color.B; }
        }

        int IColor.A
        {
            get
            {
                return _Color.A;
            }
            set
            {
                // Color is immutable, so a new value is built from the current channels. The cast
                // keeps only the low eight bits: 300 becomes 44 and -1 becomes 255.
                _Color = Color.FromArgb((byte)value, _Color.R, _Color.G, _Color.B);
            }
        }

       /// <summary>
       /// Stays null until the first getSVGColor call fills it. Keys are compared case-sensitively,
       /// while lookups use the lower-cased name.
       /// </summary>
       private static Dictionary<string,IColor> colorTable;
       public static IColor parseRGB(string colorName)
       {
           // Alpha defaults to opaque, and only the argb form overrides it.
           int a=255, r=0, g=0, b=0;
           // The rgb test runs first. Text starting with argb does not start with rgb, so it falls
           // through to the next branch.
           if (colorName.StartsWith("rgb"))
           {
               colorName = colorName.Trim();
               int idx=colorName.IndexOf('(');
               // Keeps the text between the first '(' and the final character, so "rgb(10, 20,
               // 30)" leaves "10, 20, 30". The final character is dropped without checking that it
               // is ')'.
               colorName = colorName.Substring(idx + 1, colorName.Length - (idx + 1) - 1);
               string[] rgb = colorName.Split(',');
               // Convert.ToInt32 accepts the spaces around each part. A missing part throws
               // IndexOutOfRangeException, and non-numeric text throws FormatException.
               r = System.Convert.ToInt32(rgb[0]);
               g = System.Convert.ToInt32(rgb[1]);
               b = System.Convert.ToInt32(rgb[2]);
           }
                  else if (colorName.StartsWith("argb"))
           {
               colorName = colorName.Trim();
               int idx=colorName.IndexOf('(');
               colorName = colorName.Substring(idx + 1, colorName.Length - (idx + 1) - 1);
               string[] rgb = colorName.Split(',');
               // Reads four parts with alpha first, so "argb(128,255,0,0)" gives a
               // half-transparent red.
               a = System.Convert.ToInt32(rgb[0]);
               r = System.Convert.ToInt32(rgb[1]);
               g = System.Convert.ToInt32(rgb[2]);
               b = System.Convert.ToInt32(rgb[3]);
           }

           else
           {
               // Any other text must be a decimal integer holding 0xRRGGBB, decoded as in the int
               // constructor. For example, 16711680 gives pure red.
               int col=int.Parse(colorName);
               r = (col >> 16) & 0xFF;
               g = (col >> 8) & 0xFF;
               b = col & 0xFF;
           }
           // Color.FromArgb rejects components outside 0 to 255, so "rgb(300,0,0)" throws instead
           // of clamping.
           return new ColorImpl(Color.FromArgb(a, r, g, b));
       }
       public static IColor getSVGColor(string colorName)
       {
           // A null name yields null instead of an exception.
           if (colorName == null)
               return null;
           if (colorTable == null)
           {
               // Built once, on the first call, and reused by every later lookup. Dictionary.Add
               // throws on a duplicate key, so each exact key may appear only once in this list.
               colorTable = new Dictionary<string, IColor>();
               colorTable.Add("belnonor", new ColorImpl(164, 198, 57));
               colorTable.Add("background",new ColorImpl ( 204,204, 204));
               colorTable.Add("darkvbb",new ColorImpl(120, 154, 13));
               colorTable.Add("comment", new ColorImpl(255,255, 128));
               colorTable.Add("arduino",new ColorImpl(0, 152, 158));
               colorTable.Add("darkarduino", new ColorImpl(0,120, 125));

               // Wraps the framework's known color, so this entry, and only this one, keeps a
               // color name in its Name.
               colorTable.Add("gray", new ColorImpl(Color.Gray));
               colorTable.Add("aliceblue",new ColorImpl ( 240,248, 255));
               colorTable.Add("antiquewhite",new ColorImpl(250,235, 215));
               colorTable.Add("aqua", new ColorImpl(0,255, 255)); 
               colorTable.Add("aquamarine", new ColorImpl(127,255, 212));
               colorTable.Add("azure", new ColorImpl(240,255, 255));
               colorTable.Add("beige", new ColorImpl(245,245, 220));
               colorTable.Add("bisque", new ColorImpl(255,228, 196)); 
               colorTable.Add("black", new ColorImpl(0,0, 0));
               colorTable.Add("blanchedalmond",new ColorImpl ( 255,235, 205));
               colorTable.Add("blue", new ColorImpl(0,0, 255)); 
               colorTable.Add("blueviolet",new ColorImpl ( 138,43, 226));
               colorTable.Add("brown", new ColorImpl(165,42, 42)); 
               colorTable.Add("burlywood", new ColorImpl(222,184, 135));
               colorTable.Add("cadetblue", new ColorImpl(95,158, 160));
               colorTable.Add("chartreuse", new ColorImpl(127,255, 0)); 
               colorTable.Add("chocolate",new ColorImpl(210,105, 30));
               colorTable.Add("coral", new ColorImpl(255,127, 80)); 
               colorTable.Add("cornflowerblue",new ColorImpl ( 100,149, 237));
               colorTable.Add("cornsilk", new ColorImpl(255,248, 220)); 
               colorTable.Add("crimson", new ColorImpl(220, 20, 60)); 
               colorTable.Add("cyan", new ColorImpl(0,255, 255));
               colorTable.Add("darkblue", new ColorImpl(0,0, 139));
               colorTable.Add("darkcyan", new ColorImpl(0,139, 139));
               colorTable.Add("darkgoldenrod",new ColorImpl ( 184,134, 11));
               colorTable.Add("darkgray", new ColorImpl(169,169, 169));
               colorTable.Add("darkgreen", new ColorImpl(0,100, 0));
               colorTable.Add("darkgrey", new ColorImpl(169,169, 169));
               colorTable.Add("darkkhaki", new ColorImpl(189,183, 107));
               colorTable.Add("darkmagenta", new ColorImpl(139,0, 139));
               colorTable.Add("darkolivegreen", new ColorImpl( 85,107, 47));
               colorTable.Add("darkorange", new ColorImpl(255,140, 0));
               colorTable.Add("darkorchid",new ColorImpl ( 153,50, 204));
               colorTable.Add("darkred", new ColorImpl(96,0, 0)); 
               colorTable.Add("darksalmon",new ColorImpl ( 233,150, 122));
               colorTable.Add("lightpink", new ColorImpl(255,182, 193));
               colorTable.Add("lightsalmon", new ColorImpl(255,160, 122));
               colorTable.Add("lightseagreen", new ColorImpl(32,178, 170));
               colorTable.Add("lightskyblue", new ColorImpl(135,206, 250));
               colorTable.Add("lightslategray",new ColorImpl ( 119,136, 153));
               colorTable.Add("lightslategrey",new ColorImpl ( 119,136, 153));
               colorTable.Add("lightsteelblue", new ColorImpl(176,196, 222));
               colorTable.Add("lightyellow", new ColorImpl(255,255, 224));
               colorTable.Add("lime", new ColorImpl(0,255, 0));
               colorTable.Add("limegreen", new ColorImpl( 50,205, 50));
               colorTable.Add("linen", new ColorImpl(250,240, 230));
               colorTable.Add("magenta",new ColorImpl(255,0, 255));
               colorTable.Add("maroon", new ColorImpl(128,0, 0));
               colorTable.Add("mediumaquamarine", new ColorImpl(102,205, 170));
               colorTable.Add("mediumblue", new ColorImpl(0,0, 205));
               colorTable.Add("mediumorchid", new ColorImpl(186,85, 211));
               colorTable.Add("mediumpurple", new ColorImpl(147,112, 219));
               colorTable.Add("mediumseagreen", new ColorImpl( 60,179, 113));
               colorTable.Add("mediumslateblue", new ColorImpl(123,104, 238));
               colorTable.Add("mediumspringgreen", new ColorImpl(0,250, 154));
               colorTable.Add("mediumturquoise",new ColorImpl ( 72,209, 204));
               colorTable.Add("mediumvioletred",new ColorImpl ( 199,21, 133));
               colorTable.Add("midnightblue",new ColorImpl ( 25,25, 112));
               colorTable.Add("mintcream",new ColorImpl ( 245,255,250 )); 
               colorTable.Add("mistyrose",new ColorImpl( 255,228, 225));
               colorTable.Add("moccasin",new ColorImpl ( 255,228, 181));
               colorTable.Add("navajowhite",new ColorImpl ( 255,222, 173));
               colorTable.Add("navy", new ColorImpl(0,0, 128));
               colorTable.Add("oldlace", new ColorImpl( 253,245, 230));
               colorTable.Add("olive",new ColorImpl ( 128,128, 0));
               colorTable.Add("olivedrab", new ColorImpl( 107,142, 35));
               colorTable.Add("orange",new ColorImpl ( 255,165, 0));
               colorTable.Add("orangered", new ColorImpl(255,69, 0));
               colorTable.Add("lightcoral", new ColorImpl(240,128, 128));
               colorTable.Add("lightcyan",new ColorImpl ( 224,255, 255));
               colorTable.Add("lightgoldenrodyellow", new ColorImpl(250,250, 210));
               colorTable.Add("lightgray", new ColorImpl(211,211, 211)); 
               colorTable.Add("lightgreen", new ColorImpl(144,238, 144));
               colorTable.Add("lightgrey",new ColorImpl ( 211,211, 211));
               colorTable.Add("violet",new ColorImpl ( 238,130, 238));
               colorTable.Add("wheat", new ColorImpl(245,222, 179));
               colorTable.Add("white", new ColorImpl(255,255, 255));
               colorTable.Add("whitesmoke", new ColorImpl(245,245, 245)); 
               colorTable.Add("yellow",new ColorImpl ( 255,255, 0));
               colorTable.Add("yellowgreen", new ColorImpl(154,205, 50));
               colorTable.Add("darkseagreen", new ColorImpl(143,188, 143));
               colorTable.Add("darkslateblue", new ColorImpl( 72,61, 139));
               colorTable.Add("darkslategray", new ColorImpl( 47,79, 79));
               colorTable.Add("darkslategrey",new ColorImpl ( 47,79, 79));
               colorTable.Add("darkturquoise", new ColorImpl(0,206, 209));
               colorTable.Add("darkviolet",new ColorImpl( 148,0, 211));
               colorTable.Add("deeppink", new ColorImpl(255,20, 147)); 
               colorTable.Add("deepskyblue",new ColorImpl ( 0,191, 255));
               colorTable.Add("dimgray", new ColorImpl(105,105, 105));
               colorTable.Add("dimgrey", new ColorImpl(105,105, 105));
               colorTable.Add("dodgerblue",new ColorImpl ( 30,144, 255));
               colorTable.Add("firebrick",new ColorImpl ( 178,34, 34));
               colorTable.Add("floralwhite", new ColorImpl(255,250, 240));
               colorTable.Add("forestgreen", new ColorImpl(34,139, 34));
               colorTable.Add("fuchsia", new ColorImpl(255,0, 255));
               colorTable.Add("gainsboro", new ColorImpl(220,220, 220));
               colorTable.Add("ghostwhite", new ColorImpl(248,248, 255));
               colorTable.Add("gold", new ColorImpl(255,215, 0));
               colorTable.Add("goldenrod", new ColorImpl(218,165, 32));

               colorTable.Add("Gray", new ColorImpl(128,128, 128));
               colorTable.Add("grey", new ColorImpl(128,128, 128));
               colorTable.Add("green", new ColorImpl(0,128, 0));
               colorTable.Add("greenyellow",new ColorImpl ( 173,255, 47));
               colorTable.Add("honeydew",new ColorImpl ( 240,255, 240));
               colorTable.Add("hotpink", new ColorImpl(255,105, 180));
               colorTable.Add("indianred", new ColorImpl(205,92, 92));
               colorTable.Add("indigo", new ColorImpl(75,0, 130));
               colorTable.Add("ivory", new ColorImpl(255,255, 240));
               colorTable.Add("khaki", new ColorImpl(240,230, 140));
               colorTable.Add("lavender",new ColorImpl ( 230,230, 250));
               colorTable.Add("lavenderblush",new ColorImpl ( 255,240, 245));
               colorTable.Add("lawngreen", new ColorImpl(124,252, 0));
               colorTable.Add("lemonchiffon", new ColorImpl(255,250, 205));
               colorTable.Add("lightblue", new ColorImpl(173,216, 230));

               colorTable.Add("orchid",new ColorImpl ( 218,112, 214));
               colorTable.Add("palegoldenrod", new ColorImpl(238,232, 170));
               colorTable.Add("palegreen",new ColorImpl ( 152,251, 152));
               colorTable.Add("paleturquoise",new ColorImpl ( 175,238, 238));
               colorTable.Add("palevioletred", new ColorImpl(219,112, 147));
               colorTable.Add("papayawhip",new ColorImpl ( 255,239, 213));
               colorTable.Add("peachpuff", new ColorImpl(255,218, 185));
               colorTable.Add("peru", new ColorImpl(205,133, 63));
               colorTable.Add("pink", new ColorImpl(255,192, 203));
               colorTable.Add("plum",new ColorImpl ( 221,160, 221));
               colorTable.Add("powderblue", new ColorImpl(176,224, 230));
               colorTable.Add("purple", new ColorImpl(128,0, 128));
               colorTable.Add("red", new ColorImpl(255,0, 0));
               colorTable.Add("rosybrown",new ColorImpl ( 188,143, 143));
               colorTable.Add("royalblue", new ColorImpl(65,105, 225));
               colorTable.Add("saddlebrown",new ColorImpl( 139,69, 19));
               colorTable.Add("salmon", new ColorImpl(250,128, 114));
               colorTable.Add("sandybrown", new ColorImpl(244,164, 96));
               colorTable.Add("seagreen",new ColorImpl ( 46,139, 87));
               colorTable.Add("seashell", new ColorImpl(255,245, 238));
               colorTable.Add("sienna", new ColorImpl(160,82, 45));
               colorTable.Add("silver",new ColorImpl ( 192,192, 192));
               colorTable.Add("skyblue", new ColorImpl(135,206, 235));
               colorTable.Add("slateblue", new ColorImpl(106,90, 205));
               colorTable.Add("slategray", new ColorImpl(112,128, 144));
               colorTable.Add("slategrey", new ColorImpl(112,128, 144));
               colorTable.Add("snow",new ColorImpl ( 255,250, 250));
               colorTable.Add("springgreen", new ColorImpl(0,255, 127));
               colorTable.Add("steelblue", new ColorImpl(70,130, 180));
               colorTable.Add("tan", new ColorImpl(210,180, 140));
               colorTable.Add("teal",new ColorImpl ( 0,128, 128));
               colorTable.Add("thistle", new ColorImpl(216,191, 216));
               colorTable.Add("tomato", new ColorImpl( 255,99, 71));
               colorTable.Add("turquoise",new ColorImpl ( 64,224, 208));
           }
           // Lower-casing makes the table lookup and the prefix and hex tests below independent of
           // the input's case.
           colorName = colorName.ToLower();
           // Returns a copy so that a caller who changes A cannot alter the shared table entry.
           if (colorTable.ContainsKey(colorName))
               return ((ColorImpl)colorTable[colorName]).Clone();
           else if (colorName.StartsWith("rgb")|| 
               colorName.StartsWith("argb"))
           {
               // Reached only for names not in the table. parseRGB repeats the prefix checks
               // itself.
               return parseRGB(colorName);
           }
           else if (colorName.StartsWith("#"))
           {
               int r, g, b;
               // Three-digit shorthand. Multiplying each hex digit by 17 repeats the digit, so
               // "#abc" gives 170, 187, 204.
               if (colorName.Length == 4)
               {
                   r = int.Parse(colorName.Substring(1, 1), System.Globalization.NumberStyles.HexNumber) * 17;
                   g = int.Parse(colorName.Substring(2, 1), System.Globalization.NumberStyles.HexNumber) * 17;
                   b = int.Parse(colorName.Substring(3, 1), System.Globalization.NumberStyles.HexNumber) * 17;
                   return new ColorImpl(r, g, b);

               }
               // The six-digit form reads two digits per channel, so "#1e90ff" gives 30, 144, 255.
               // Characters after the seventh are ignored, and a shorter string makes Substring
               // throw ArgumentOutOfRangeException.
               r = int.Parse(colorName.Substring(1,2), System.Globalization.NumberStyles.HexNumber);
               g = int.Parse(colorName.Substring(3,2), System.Globalization.NumberStyles.HexNumber);
               b = int.Parse(colorName.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
               return new ColorImpl(r, g, b);
           }
           // A name matching none of the forms gives null, so callers must check the result.
           return null;
           
       }
    }
}
