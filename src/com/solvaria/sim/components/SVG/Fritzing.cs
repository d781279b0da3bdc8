using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using com.solvaria.interfaces;
using com.solvaria.svg;

namespace com.solvaria.sim.components.SVG
{
	/// <summary>
	/// A part imported from a Fritzing part file (.fzp). The part file names the breadboard
	/// drawing and the connectors; the drawing is imported once, with one pin per connector in the
	/// part file's order, and kept in the SchematicSVG property so a saved sheet does not import
	/// again. A part file given by name alone is looked up in the Fritzing library folder
	/// (Options.FritzingLocation).
	/// </summary>
	[ComVisible(true)]
	public class Fritzing : OpenBELNONORComponent
	{
		public const string PROPERTY_FZP = "fzp";
		public const string PROPERTY_SVG = "SchematicSVG";
		public const string PROPERTY_PINS = "Pins";
		private const string PLACEHOLDER = "<g><rect x=\"0\" y=\"0\" width=\"28\" height=\"28\" fill=\"red\" /></g>";

		private IopenBELNONORProperty ptyFzp;
		private IopenBELNONORProperty ptySVG;
		private IopenBELNONORProperty ptyPins;
		private IopenBELNONORXmlNode myPinout;
		private string myLoadedFzp;
		private bool initialised;

		public Fritzing()
		{
		}

		public Fritzing(IVBBApp solutionInfo) : base(solutionInfo, "com.solvaria.svg.Fritzing")
		{
		}

		public override int PinCount
		{
			get { return getPropertyValueInteger(PROPERTY_PINS, 0); }
		}

		public override void initialise()
		{
			ptyFzp = Properties.createProperty(PROPERTY_FZP);
			ptyFzp.Value = "";
			ptyFzp.Description = "The Fritzing part file (.fzp)";
			ptyFzp.setCustomEditor("FileBrowser", "Fritzing part|*.fzp;");
			Properties.add(ptyFzp);

			ptySVG = Properties.createProperty(PROPERTY_SVG);
			ptySVG.Value = "";
			ptySVG.Description = "(visible = false)";
			Properties.add(ptySVG);

			ptyPins = Properties.createProperty(PROPERTY_PINS);
			ptyPins.Value = "0";
			ptyPins.Description = "(visible = false)";
			Properties.add(ptyPins);
		}

		/// <summary>
		/// A new part file is imported; the same one is not imported twice.
		/// </summary>
		public override void propertyChanged()
		{
			string fzp = getPropertyValueString(PROPERTY_FZP, "");
			if (fzp != myLoadedFzp)
			{
				bool first = myLoadedFzp == null;
				myLoadedFzp = fzp;
				if (fzp != "" && !(first && getPropertyValueString(PROPERTY_SVG, "") != ""))
				{
					Import(fzp);
				}
				if (initialised)
					initSVGRenderer();
			}
		}

		public override void initSVGRenderer()
		{
			initialised = true;
			IopenVBBSVG svg = SVG;
			string drawing = getPropertyValueString(PROPERTY_SVG, PLACEHOLDER);
			myPinout = svg.createGroup("<g id=\"dummy\">" + drawing + "</g>");
			svg.SetActiveGraphic(myPinout);
		}

		private string Locate(string fzp)
		{
			if (System.IO.Path.IsPathRooted(fzp) || _solutionInfo == null || _solutionInfo.Options == null)
				return fzp;
			return System.IO.Path.Combine(_solutionInfo.Options.FritzingLocation, fzp);
		}

		/// <summary>
		/// Reads the part file, finds its breadboard drawing (under the library's svg folder beside
		/// the part's folder) and its connectors, and imports the drawing with those connectors as
		/// pins. A part that cannot be read or imported draws as the red placeholder.
		/// </summary>
		private void Import(string fzp)
		{
			try
			{
				string fzpFile = Locate(fzp);
				XmlDocument part = new XmlDocument();
				part.XmlResolver = null;
				part.Load(fzpFile);

				XmlNode layers = part.SelectSingleNode("//views/breadboardView/layers");
				string image = layers.Attributes["image"].Value;

				List<string> connectors = new List<string>();
				foreach (XmlNode p in part.SelectNodes("//connectors/connector/views/breadboardView/p"))
				{
					XmlAttribute svgId = p.Attributes["svgId"];
					if (svgId != null)
						connectors.Add(svgId.Value);
				}

				string partFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fzpFile));
				string library = System.IO.Path.GetDirectoryName(partFolder);
				string svgFile = System.IO.Path.Combine(library, "svg", System.IO.Path.GetFileName(partFolder), image);
				if (!File.Exists(svgFile))
					svgFile = System.IO.Path.Combine(partFolder, image);
				string svgXml = File.ReadAllText(svgFile);

				string token = _solutionInfo == null ? "" : _solutionInfo.Token;
				string licenses = _solutionInfo == null ? "" : _solutionInfo.Licenses;
				ptySVG.Value = new FritzingImporterService().ImportFritzing(svgXml, connectors.ToArray(), token, licenses);
				ptyPins.Value = Convert.ToString(connectors.Count);
			}
			catch (Exception)
			{
				ptySVG.Value = PLACEHOLDER;
				ptyPins.Value = "0";
			}
		}
	}
}
