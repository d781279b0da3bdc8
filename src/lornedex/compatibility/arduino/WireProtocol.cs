/*
 * Defines the byte and integer codes of a message protocol: system commands, widget types, events,
 * property get/set pairs, drawing commands, paint flags, colours and styles. Codes are unique only
 * within their group, so the same character recurs with different meanings, and a reader must know
 * which group a byte belongs to.
 */
namespace lornedex.compatibility.arduino
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WireProtocol
    {
        /// <summary>
        /// Each char constant casts to sbyte without loss because every character used is below
        /// 128.
        /// </summary>
        public const sbyte SYSTEM_RESEND = (sbyte) 'R';

        public const sbyte SYSTEM_MOUSE_MOVE = (sbyte) 'M';

        public const sbyte SYSTEM_MOUSE_PRESSED = (sbyte) 'D';

        public const sbyte SYSTEM_MOUSE_RELEASED = (sbyte) 'U';

        public const sbyte SYSTEM_MOUSE_CLICKED = (sbyte) 'K';

        public const sbyte SYSTEM_KEY_CHARACTER = (sbyte) 'C';

        public const sbyte SYSTEM_KEY_SPECIAL = (sbyte) 'E';

        public const sbyte SYSTEM_OUT = (sbyte) 'T';

        public const sbyte SYSTEM_GET_PROPERTY = (sbyte) 'G';

        public const sbyte SYSTEM_SET_PROPERTY = (sbyte) 'P';

        public const sbyte SYSTEM_ADD_APPLICATION = (sbyte) 'A';

        public const sbyte SYSTEM_START = (sbyte) 'S';
        
        public const sbyte SYSTEM_ONCREATE = (sbyte) 'O';
        
        
        /// <summary>
        /// Constants
        /// </summary>
        public const int WIDGET_UNKNOWN = - 1;

        /// <summary>
        /// Widget types run from 1 to 11 with no code 0, and -1 marks an unknown widget.
        /// </summary>
        public const int WIDGET_SERIAL_CANVAS = 1;

        public const int WIDGET_GROUPVIEW = 2;

        public const int WIDGET_BUTTON = 3;

        public const int WIDGET_LINEAR_LAYOUT = 4;

        public const int WIDGET_LISTVIEW = 5;

        public const int WIDGET_LABEL = 6;

        public const int WIDGET_EDIT_TEXT = 7;

        public const int WIDGET_CHECKBOX = 8;

        public const int WIDGET_SCROLLVIEW = 9;

        public const int WIDGET_SPINNER = 10;

        public const int WIDGET_IMAGEVIEW = 11;

        /// <summary>
        /// 'C', 'D', 'K' and 'M' also appear among the system codes with other meanings.
        /// </summary>
        public const sbyte EVENT_OnCreate = (sbyte) 'C';

        public const sbyte EVENT_OnClose = (sbyte) 'L';

        public const sbyte EVENT_OnDraw = (sbyte) 'D';

        public const sbyte EVENT_OnClick = (sbyte) 'K';

        public const sbyte EVENT_OnMenuSelect = (sbyte) 'M';

        public const sbyte EVENT_BufferAvailable = (sbyte) 'B';

        public const sbyte MOUSE_JOYSTICK = (sbyte) 1;

        public const sbyte MOUSE_PS2 = (sbyte) 2;

        public const sbyte MOUSE_TOUCH = (sbyte) 3;

        public const sbyte MOUSE_USER = (sbyte) 4;

        /// <summary>
        /// Registration codes are the lowercase forms of the matching event codes 'K' and 'D'.
        /// </summary>
        public const sbyte REGISTER_EVENT_OnClick = (sbyte) 'k';

        public const sbyte REGISTER_EVENT_OnDraw = (sbyte) 'd';

        /// <summary>
        /// Each property pair uses an uppercase letter to get and the same letter in lowercase to
        /// set.
        /// </summary>
        public const sbyte PROPERTY_GET_TEXT = (sbyte) 'T';

        public const sbyte PROPERTY_SET_TEXT = (sbyte) 't';

        public const sbyte PROPERTY_GET_CHECKED = (sbyte) 'C';

        public const sbyte PROPERTY_SET_CHECKED = (sbyte) 'c';

        public const sbyte PROPERTY_GET_SELECTEDINDEX = (sbyte) 'X';

        public const sbyte PROPERTY_SET_SELECTEDINDEX = (sbyte) 'x';

        /// <summary>
        /// Drawing codes reuse letters from the other groups, for example 'C' for a circle and 'T'
        /// for text.
        /// </summary>
        public const sbyte DRAW_Invalidate = (sbyte) 'I';

        public const sbyte DRAW_Line = (sbyte) 'L';

        public const sbyte DRAW_Rect = (sbyte) 'R';

        public const sbyte DRAW_Circle = (sbyte) 'C';

        public const sbyte DRAW_PaintInfo = (sbyte) 'P';

        public const sbyte DRAW_PaintMode = (sbyte) 'N';

        public const sbyte DRAW_Text = (sbyte) 'T';

        public const sbyte DRAW_Bitmap = (sbyte) 'B';

        public const sbyte DRAW_End = (sbyte) 'X';

        /// <summary>
        /// Paint info packs flags into one byte: 0x80 for fill and 0x40 for stroke, combinable with
        /// a colour mode, so fill plus stroke in 24-bit colour is 0x80 | 0x40 | 0x20 = 0xE0.
        /// </summary>
        public const int DRAW_PaintInfo_FILLMASK = 0x80;

        public const int DRAW_PaintInfo_STROKEMASK = 0x40;

        public const int DRAW_PaintInfo_COLORMODE_24BIT = 0x20;

        public const int DRAW_PaintInfo_COLORMODE_256_INDEXED_COLOR = 0x10;

        /// <summary>
        /// Mono is zero, meaning neither colour-mode bit 0x20 nor 0x10 is set.
        /// </summary>
        public const int DRAW_PaintInfo_COLORMODE_MONO = 0x00;

        public const int DRAW_PaintMode_SRCAND = 0x1;

        public const int DRAW_PaintMode_SRCCOPY = 0x2;

        /// <summary>
        /// 0x3 shares its bits with 0x1 and 0x2, so paint modes are told apart by comparing whole
        /// values; testing the 0x1 bit alone would also match 0x3.
        /// </summary>
        public const int DRAW_PaintMode_SRCERASE = 0x3;

        public const int DRAW_PaintMode_SRCINVERT = 0x8;

        public const int DRAW_PaintMode_SRCPAINT = 0x10;

        public const int COLOR_BLACK = 0;

        public const int COLOR_WHITE = 1;

        public const int COLOR_RED = 2;

        public const int COLOR_GREEN = 3;

        public const int COLOR_BLUE = 4;

        public const int STYLE_FILL = 0;

        public const int STYLE_STROKE = 1;

        public const int STYLE_FILL_AND_STROKE = 2;
    }
}
