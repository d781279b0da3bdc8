using System.Windows.Forms;

namespace DebugViewer
{
    /// <summary>
    /// The tab strip that holds the debug views (DebugViewCtrl) and the source tabs of a source
    /// project sheet.
    /// </summary>
    public class DebugViewTab : TabControl
    {
    }
}
