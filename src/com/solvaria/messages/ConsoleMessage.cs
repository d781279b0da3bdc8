/*
 * Holds the text and up to two icon paths for one toast-style console message. Each constructor
 * sets the title and any icons given, and leaves the rest null.
 */
namespace com.solvaria.messages
{
    /// <summary>
    /// It bubbles out but is a Toast per message
    /// </summary>
    public class ConsoleMessage
    {

        /// <summary>
        /// Asset image paths meant for Icon1 or Icon2, one for each kind of message.
        /// </summary>
        public const string TOAST_ERROR = "/Assets/Toasts/Error.png";
        public const string TOAST_SUCCESS = "/Assets/Toasts/Sucess.png";
        public const string TOAST_WARNING = "/Assets/Toasts/Warning.png";
        public const string TOAST_TIP = "/Assets/Toasts/Tip.png";
        public const string TOAST_JVM = "/Assets/Toasts/JVM.png";
        public const string TOAST_AVR = "/Assets/Toasts/AVR.png";
        public const string TOAST_STORE = "/Assets/Toasts/Store.png";
        public const string TOAST_DISK = "/Assets/Toasts/SaveHS.png";
        public const string TOAST_DEVICE = "/Assets/Toasts/USB_16x16.png";
        public const string TOAST_NETWORK = "/Assets/Toasts/Web.png";
        public const string TOAST_POWERON = "/Assets/Toasts/PowerOn.png";
        public const string TOAST_POWEROFF = "/Assets/Toasts/PowerOff.png";
        public const string TOAST_RELOAD = "/Assets/Toasts/Reload.png";
        public const string TOAST_AWARD = "/Assets/Toasts/Award.png";

        /// <summary>
        /// Title-only message; Icon1 and Icon2 stay null.
        /// </summary>
        public ConsoleMessage(string txt)
        { Title = txt; }

        public ConsoleMessage(string txt, string icon1)
        { Title = txt; Icon1 = icon1; }

        public ConsoleMessage(string txt, string icon1, string icon2)
        { Title = txt; Icon1 = icon1; Icon2 = icon2; }


        public string Title  //Text displayed in a toast window
        { get; set; }

        public string Icon1   // 16px X 16px
        { get; set; }

        public string Icon2  // Help or Extra icon
        { get; set; }

    }

}
