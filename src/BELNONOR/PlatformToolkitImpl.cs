using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.xml;
using ZalraTro.Platform;

namespace BELNONOR
{
	/// <summary>
	/// The platform services the model and the parts ask for on Windows Forms: XML documents,
	/// rectangles and graphics, files, the embedded resources (each under the exact name asked for),
	/// settings and messages. The application's base constructor makes it before
	/// BELNONORCore.BELNONORApp is set, so the application is looked up when first needed.
	/// </summary>
	public class PlatformToolkitImpl : IPlatformToolkit
	{
		private IVBBApp app;

		public PlatformToolkitImpl(IVBBApp app)
		{
			this.app = app;
		}

		public IVBBApp App
		{
			get
			{
				if (app == null)
					app = BELNONORCore.BELNONORApp;
				return app;
			}
		}

		private BELNONORApplication Application
		{
			get { return (BELNONORApplication)App; }
		}

		public IopenBELNONORXmlDocument createXmlDocument()
		{
			return new OpenBELNONORXmlDocument();
		}

		public IopenBELNONORXmlDocument createXmlDocument(Uri src)
		{
			IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
			doc.Load(src.LocalPath);
			return doc;
		}

		public IopenBELNONORXmlDocument CreateXmlDocument(string resourceName)
		{
			IopenBELNONORXmlDocument doc = new OpenBELNONORXmlDocument();
			doc.LoadXml(GetStringResource(resourceName));
			return doc;
		}

		public IRectangle CreateRectangle(int left, int top, int width, int height)
		{
			return new RectangleImpl(left, top, width, height);
		}

		public IGraphics GetGraphics()
		{
			return new GraphicsWinImpl();
		}

		/// <summary>
		/// The XML of a design sheet of the open solution ("[project]sheet"); empty without a CDK
		/// licence or when there is no such sheet.
		/// </summary>
		public string GetDesignSheetXml(string name)
		{
			if (!Application.LicenseManager.IsCDKLicensed || Application.CurrentSolution == null)
				return "";
			BELNONOR.Core.DesignSheet sheet = Application.CurrentSolution.GetNamedDesignSheet(name);
			if (sheet == null)
				return "";
			return sheet.ToXml(false);
		}

		public string GetDefinition(string def, bool schematic)
		{
			return ((BELNONOR.Core.References.ReferenceManagerX)Application.References).GetDefinition(def, schematic);
		}

		public IBreadboardQuery CreateBreadboardQuery(string query)
		{
			return BELNONOR.Core.BreadboardQuery.CreateBreadboardQuery(App, query);
		}

		public bool FileExists(string filename)
		{
			return File.Exists(filename);
		}

		public bool FileExists(Uri file)
		{
			return File.Exists(file.LocalPath);
		}

		public string FileReadAllText(string filename)
		{
			return File.ReadAllText(filename);
		}

		public string[] FileReadAllLines(string filename)
		{
			return File.ReadAllLines(filename);
		}

		public bool IsFontAvailable(string fontName)
		{
			using (InstalledFontCollection fonts = new InstalledFontCollection())
			{
				foreach (FontFamily f in fonts.Families)
					if (string.Equals(f.Name, fontName, StringComparison.OrdinalIgnoreCase))
						return true;
			}
			return false;
		}

		/// <summary>
		/// A device of this assembly by its class name (e.g. "Mixer"); null where there is none.
		/// </summary>
		public IopenVBBRMI CreateComponent(string name)
		{
			foreach (Type t in Assembly.GetExecutingAssembly().GetTypes())
				if (t.Name == name && typeof(IopenVBBRMI).IsAssignableFrom(t) && !t.IsAbstract)
					return (IopenVBBRMI)Activator.CreateInstance(t);
			return null;
		}

		/// <summary>
		/// A property's own editor: the value typed into a small box, or the old value on cancel.
		/// </summary>
		public string EditProperty(string editor, string initialiser, string name, string value)
		{
			string edited = Microsoft.VisualBasic.Interaction.InputBox(name, editor, value);
			return edited == "" ? value : edited;
		}

		/// <summary>
		/// True when the file lies in the folder itself.
		/// </summary>
		public bool MatchDirectory(Uri directory, Uri file)
		{
			if (directory == null || file == null)
				return false;
			string dir = Path.GetFullPath(directory.LocalPath).TrimEnd('/', '\\');
			string fileDir = Path.GetDirectoryName(Path.GetFullPath(file.LocalPath)).TrimEnd('/', '\\');
			return string.Equals(dir, fileDir, StringComparison.OrdinalIgnoreCase);
		}

		public Uri GetDefaultProjectDirectory()
		{
			return new Uri(Application.CurrentPerspective.DefaultDirectory + Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// A name that is no resource is read as a file where one exists (the PIC writes its
		/// footprint to temp.svg and draws it from there); null otherwise.
		/// </summary>
		public string GetStringResource(string name)
		{
			byte[] data = GetResourceBytes(name);
			if (data == null)
				return File.Exists(name) ? File.ReadAllText(name) : null;
			return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
		}

		public Stream GetImageResource(string name)
		{
			return BELNONORCore.getEmbeddedStream(name);
		}

		public byte[] GetResourceBytes(string name)
		{
			return BELNONORCore.getEmbeddedBytes(name);
		}

		public string GetImage64Resource(string href)
		{
			byte[] data = GetResourceBytes(href);
			if (data == null)
				return null;
			return Convert.ToBase64String(data);
		}

		public byte[] ReadUriAsBytes(Uri file)
		{
			return File.ReadAllBytes(file.LocalPath);
		}

		public string ReadUriAsString(Uri file)
		{
			return File.ReadAllText(file.LocalPath);
		}

		public void WriteStringToUri(Uri file, string fileData)
		{
			File.WriteAllText(file.LocalPath, fileData);
		}

		public void WriteBytesToUri(Uri file, byte[] data)
		{
			File.WriteAllBytes(file.LocalPath, data);
		}

		public void DeleteFile(Uri file)
		{
			File.Delete(file.LocalPath);
		}

		public void DeleteDirectory(Uri directory)
		{
			Directory.Delete(directory.LocalPath, true);
		}

		/// <summary>
		/// The SVG file turned into a part drawing by the import service.
		/// </summary>
		public string ImportSVG(string fname, string token, string licenses)
		{
			return new com.solvaria.svg.FritzingImporterService().ImportSVG(File.ReadAllText(fname), token, licenses);
		}

		/// <summary>
		/// The folder's files as a zip archive in base64.
		/// </summary>
		public string BackupDirectory(Uri directory)
		{
			using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
			{
				zip.AddDirectory(directory.LocalPath);
				MemoryStream m = new MemoryStream();
				zip.Save(m);
				return Convert.ToBase64String(m.ToArray());
			}
		}

		/// <summary>
		/// Unpacks a backup into the folder; returns its solution file, or null when it holds none.
		/// </summary>
		public Uri RestoreDirectory(Uri directory, string backup)
		{
			if (string.IsNullOrEmpty(backup))
				return null;
			using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(new MemoryStream(Convert.FromBase64String(backup))))
			{
				zip.ExtractAll(directory.LocalPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
			}
			string[] solutions = Directory.GetFiles(directory.LocalPath, "*.VSM");
			if (solutions.Length == 0)
				return null;
			return new Uri(solutions[0]);
		}

		public void ShowMessage(string msg)
		{
			MessageBox.Show(msg, "BELNONOR");
		}

		public string ReadProperty(string name)
		{
			return Mono.GetSetting(name, null);
		}

		public void WriteProperty(string name, string value)
		{
			Mono.SaveSetting(name, value);
		}

		public IopenNorroTo CreateProperties()
		{
			return new BELNONOR.Core.Properties(App);
		}
	}
}
