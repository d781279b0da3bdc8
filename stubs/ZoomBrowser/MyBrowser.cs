// Stands in for ZoomBrowser.MyBrowser, the zooming web-browser control SVGPreview shows its page in
// (a third-party control that is not served): Windows Forms' WebBrowser with the Zoom it adds.
using System.Windows.Forms;

namespace ZoomBrowser
{
	public class MyBrowser : WebBrowser
	{
		/// <summary>
		/// Scales the shown page to the given percentage through the document's zoom style.
		/// </summary>
		public void Zoom(int percent)
		{
			if (Document != null && Document.Body != null)
				Document.Body.Style = "zoom:" + percent + "%";
		}
	}
}
