/*
 * Holds process-wide constants: step flag bits with their mask, sentinel results, logic voltage
 * levels, time units, grid sizes and step timing values. It also fills a list with colour names.
 * Every member is static or const, so the class is used without instances, and the mutable fields
 * globalUniqueKeyId and minTimeStep are shared by every user in the process.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.common
{
	[ComVisible(true)]
    public class OpenBELNONORConsts
    {
        /// <summary>
        /// Each STEP_ and STEPOVER_ flag is a single bit from 2^20 to 2^27 (2^22 is not used), all
        /// above STEP_MASK (2^20 - 1). A flag can therefore be ORed with a value below 2^20 and
        /// separated again: STEP_PIN_CHANGE | 5 gives 2097157, and 2097157 &amp; STEP_MASK gives 5.
        /// </summary>
        public const int STEP_PIN_NO_CHANGE = 1048576;
        public const int STEP_PIN_CHANGE = 2097152;
        public const int STEPOVER_STEP_REQUEST = 8388608;
        public const int STEPOVER_RUN_REQUEST = 16777216;
        public const int STEP_HALT_REQUEST = 33554432;
        public const int STEP_DRAW_REQUEST = 67108864;
        public const int STEP_END_REQUEST = 134217728;
        /// <summary>
        /// Keeps the low 20 bits, values 0 to 1048575, and clears every flag bit defined above.
        /// </summary>
        public const int STEP_MASK = 1048575;

        public const int DRAW_OK = 0;

        /// <summary>
        /// Two distinct negative sentinel values; code that compares against them must use these
        /// constants, because they differ by only 1.
        /// </summary>
        public const int RUNTIME_UNDETERMINED = -99999;
        public const int RUNTIME_OPEN_CIRCUIT = -99998;

        /// <summary>
        /// Lies outside the 0.0 to 1.0 range between VSS and VDD.
        /// </summary>
        public const double FLOATING_VOLTAGE = -100;
        public const double BELNONOR_VDD = 1.0;
        public const double BELNONOR_VSS = 0.0;
        /// <summary>
        /// VDD and VSS repeat the values of BELNONOR_VDD and BELNONOR_VSS.
        /// </summary>
        public const double VDD = 1.0;
        public const double VSS = 0.0;

        /// <summary>
        /// A mutable static that starts at 0. Any code in the process can read or change it, and
        /// nothing here increments it.
        /// </summary>
        public static int globalUniqueKeyId = 0;

        /// <summary>
        /// These are static readonly rather than const, so they are read at run time and can't
        /// appear in constant expressions; Passives derives its constants from microsecond for this
        /// reason.
        /// </summary>
        public readonly static double TenMicrosecond = 0.000010;
        public readonly static double FiveMicroseconds = 0.0000049999999999999996;

        public const double millisecond = 0.001;
        public const double nanoSecond = 0.000000001;
        public const double microsecond = 0.000001;

		/// <summary>
		/// Mutable, starting at millisecond (0.001). A change affects every later reader in the
		/// process.
		/// </summary>
		public static double minTimeStep = millisecond;

        public const int STEP_NEVER_CHANGES = -1;
        /// <summary>
        /// GRIDSIZE_HALF is 7, exactly half of 14.
        /// </summary>
        public const int GRIDSIZE = 14;
        public const float GRIDSIZE_HALF = 7;
        public const float GRIDSIZE_QUARTER = 2.5f;
        public const double STEP_USER_INTERACTION_TIME = 0.100;
        public const double STEP_UNKNOWN_NEXT_CHANGE = 1000;
        public const double NEXT_CHANGE_UNKNOWN = 1;

        /// <summary>
        /// Appends colour names to the given list in the order written here, keeping their case, so
        /// "Gray" and "Tan" start with a capital. The order is not alphabetical, because the light*
        /// names sit between the orange and violet entries. Nothing clears the list first, so
        /// calling this twice adds every name twice.
        /// </summary>
        public static void PopulateColors(IopenBELNONORList list)
        {
            list.AddItem("aliceblue");
            list.AddItem("antiquewhite");
            list.AddItem("aqua");
            list.AddItem("aquamarine");
            list.AddItem("azure");
            list.AddItem("beige");
            list.AddItem("bisque");
            list.AddItem("black");
            list.AddItem("blanchedalmond");
            list.AddItem("blue");
            list.AddItem("blueviolet");
            list.AddItem("brown");
            list.AddItem("burlywood");
            list.AddItem("cadetblue");
            list.AddItem("chartreuse");
            list.AddItem("chocolate");
            list.AddItem("coral");
            list.AddItem("cornflowerblue");
            list.AddItem("cornsilk");
            list.AddItem("crimson");
            list.AddItem("cyan");
            list.AddItem("darkblue");
            list.AddItem("darkcyan");
            list.AddItem("darkgoldenrod");
            list.AddItem("darkgray");
            list.AddItem("darkgreen");
            list.AddItem("darkgrey");
            list.AddItem("darkkhaki");
            list.AddItem("darkmagenta");
            list.AddItem("darkolivegreen");
            list.AddItem("darkorange");
            list.AddItem("darkorchid");
            list.AddItem("darkred");
            list.AddItem("darksalmon");
            list.AddItem("lightpink");
            list.AddItem("lightsalmon");
            list.AddItem("lightseagreen");
            list.AddItem("lightskyblue");
            list.AddItem("lightslategray");
            list.AddItem("lightslategrey");
            list.AddItem("lightsteelblue");
            list.AddItem("lightyellow");
            list.AddItem("lime");
            list.AddItem("limegreen");
            list.AddItem("linen");
            list.AddItem("magenta");
            list.AddItem("maroon");
            list.AddItem("mediumaquamarine");
            list.AddItem("mediumblue");
            list.AddItem("mediumorchid");
            list.AddItem("mediumpurple");
            list.AddItem("mediumseagreen");
            list.AddItem("mediumslateblue");
            list.AddItem("mediumspringgreen");
            list.AddItem("mediumturquoise");
            list.AddItem("mediumvioletred");
            list.AddItem("midnightblue");
            list.AddItem("mintcream");
            list.AddItem("mistyrose");
            list.AddItem("moccasin");
            list.AddItem("navajowhite");
            list.AddItem("navy");
            list.AddItem("oldlace");
            list.AddItem("olive");
            list.AddItem("olivedrab");
            list.AddItem("orange");
            list.AddItem("orangered");
            list.AddItem("lightcoral");
            list.AddItem("lightcyan");
            list.AddItem("lightgoldenrodyellow");
            list.AddItem("lightgray");
            list.AddItem("lightgreen");
            list.AddItem("lightgrey");
            list.AddItem("violet");
            list.AddItem("wheat");
            list.AddItem("white");
            list.AddItem("whitesmoke");
            list.AddItem("yellow");
            list.AddItem("yellowgreen");
            list.AddItem("darkseagreen");
            list.AddItem("darkslateblue");
            list.AddItem("darkslategray");
            list.AddItem("darkslategrey");
            list.AddItem("darkturquoise");
            list.AddItem("darkviolet");
            list.AddItem("deeppink");
            list.AddItem("deepskyblue");
            list.AddItem("dimgray");
            list.AddItem("dimgrey");
            list.AddItem("dodgerblue");
            list.AddItem("firebrick");
            list.AddItem("floralwhite");
            list.AddItem("forestgreen");
            list.AddItem("fuchsia");
            list.AddItem("gainsboro");
            list.AddItem("ghostwhite");
            list.AddItem("gold");
            list.AddItem("goldenrod");
            list.AddItem("Gray");
            list.AddItem("grey");
            list.AddItem("green");
            list.AddItem("greenyellow");
            list.AddItem("honeydew");
            list.AddItem("hotpink");
            list.AddItem("indianred");
            list.AddItem("indigo");
            list.AddItem("ivory");
            list.AddItem("khaki");
            list.AddItem("lavender");
            list.AddItem("lavenderblush");
            list.AddItem("lawngreen");
            list.AddItem("lemonchiffon");
            list.AddItem("lightblue");
            list.AddItem("orchid");
            list.AddItem("palegoldenrod");
            list.AddItem("palegreen");
            list.AddItem("paleturquoise");
            list.AddItem("palevioletred");
            list.AddItem("papayawhip");
            list.AddItem("peachpuff");
            list.AddItem("peru");
            list.AddItem("pink");
            list.AddItem("plum");
            list.AddItem("powderblue");
            list.AddItem("purple");
            list.AddItem("red");
            list.AddItem("rosybrown");
            list.AddItem("royalblue");
            list.AddItem("saddlebrown");
            list.AddItem("salmon");
            list.AddItem("sandybrown");
            list.AddItem("seagreen");
            list.AddItem("seashell");
            list.AddItem("sienna");
            list.AddItem("silver");
            list.AddItem("skyblue");
            list.AddItem("slateblue");
            list.AddItem("slategray");
            list.AddItem("slategrey");
            list.AddItem("snow");
            list.AddItem("springgreen");
            list.AddItem("steelblue");
            list.AddItem("Tan");
            list.AddItem("teal");
            list.AddItem("thistle");
            list.AddItem("tomato");
            list.AddItem("turquoise");
        }

        /// <summary>
        /// Has no body; since every other member is static or const, an instance carries no state.
        /// </summary>
        public OpenBELNONORConsts()
        {
        }
	}
}
