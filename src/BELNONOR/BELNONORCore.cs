using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace BELNONOR
{
	/// <summary>
	/// The application's globals: the running application, its data folder, and the data
	/// embedded in the assembly (each resource under the exact name the code asks for).
	/// </summary>
	public static class BELNONORCore
	{
		public static BELNONORApplication BELNONORApp;

		/// <summary>
		/// The per-user data folder (its temp folder, settings, SDKs); created on first use.
		/// </summary>
		public static string AppData
		{
			get
			{
				string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BELNONOR");
				if (!Directory.Exists(Path.Combine(dir, "temp")))
					Directory.CreateDirectory(Path.Combine(dir, "temp"));
				return dir;
			}
		}

		public static bool IsRunningOnMono()
		{
			return Type.GetType("Mono.Runtime") != null;
		}

		/// <summary>
		/// Opens a document or address with the desktop's opener. Mono's shell execute finds the
		/// opener for it but never runs it, so under Mono the opener (xdg-open) is started with it.
		/// </summary>
		public static void OpenWithDesktop(string document)
		{
			if (IsRunningOnMono())
				System.Diagnostics.Process.Start("xdg-open", "\"" + document + "\"");
			else
				System.Diagnostics.Process.Start(document);
		}

		public static Stream getEmbeddedStream(string name)
		{
			return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
		}

		/// <summary>
		/// Null when there is no such resource.
		/// </summary>
		public static byte[] getEmbeddedBytes(string name)
		{
			using (Stream s = getEmbeddedStream(name))
			{
				if (s == null)
					return null;
				MemoryStream m = new MemoryStream();
				s.CopyTo(m);
				return m.ToArray();
			}
		}

		public static Bitmap getEmbeddedBitmap(string name)
		{
			Stream s = getEmbeddedStream(name);
			if (s == null)
				return null;
			return new Bitmap(s);
		}

		public static IopenBELNONORXmlDocument getEmbeddedXMLDocument(string name)
		{
			IopenBELNONORXmlDocument doc = BELNONORApp.PlatformToolkit.createXmlDocument();
			using (StreamReader r = new StreamReader(getEmbeddedStream(name)))
			{
				doc.LoadXml(r.ReadToEnd());
			}
			return doc;
		}

		/// <summary>
		/// The file name without its folder: "C:\P\Blink.VSM" gives "Blink.VSM".
		/// </summary>
		public static string removePath(ref string filename)
		{
			if (filename == null)
				return null;
			int i = filename.LastIndexOfAny(new char[] { '\\', '/' });
			return filename.Substring(i + 1);
		}

		/// <summary>
		/// A relative path resolved against a folder; an absolute path is returned as it is.
		/// </summary>
		public static string getAbsoluteFilename(string directory, string relative)
		{
			if (Path.IsPathRooted(relative))
				return relative;
			return Path.GetFullPath(Path.Combine(directory, relative));
		}

		/// <summary>
		/// One button per BUTTON of the library; its Tag is "class,description", which the click
		/// handler splits to add the part. The panel scrolls when the buttons outgrow it.
		/// </summary>
		public static void createBreadboardToolbox(EventHandler handler, FlowLayoutPanel panel, ToolTip tip, string libXml)
		{
			if (getEmbeddedStream(libXml) == null)
				return;
			IopenBELNONORXmlDocument doc = getEmbeddedXMLDocument(libXml);
			panel.AutoScroll = true;
			// Mono works out the scroll bars only in a layout made once the handle exists; a list
			// that gets its handle at its final size (a reopened sheet) is laid out again then.
			panel.HandleCreated += (s, e) => panel.PerformLayout();
			foreach (IopenBELNONORXmlNode comp in doc.DocumentElement.SelectNodes("//BUTTON"))
			{
				IopenBELNONORXmlNode clsNode = comp.SelectSingleNode("CLASS");
				if (clsNode == null || clsNode.FirstChild == null)
					continue;
				string cName = clsNode.FirstChild.Value;
				string description = "";
				IopenBELNONORXmlNode descriptionNode = comp.SelectSingleNode("DESCRIPTION");
				if (descriptionNode != null && descriptionNode.FirstChild != null)
					description = descriptionNode.FirstChild.Value;

				Button but = new Button();
				but.Tag = cName + "," + description;
				but.Size = new Size(36, 36);
				IopenBELNONORXmlNode iconNode = comp.SelectSingleNode("ICON");
				Bitmap icon = null;
				if (iconNode != null && iconNode.FirstChild != null)
					icon = getEmbeddedBitmap(iconNode.FirstChild.Value);
				if (icon != null)
					but.Image = icon;
				else
					but.Text = cName.Substring(cName.LastIndexOf('.') + 1);
				but.Click += handler;
				if (tip != null)
					tip.SetToolTip(but, description);
				panel.Controls.Add(but);
			}
		}
	}
}
