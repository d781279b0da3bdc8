using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using com.solvaria.interfaces;
using com.solvaria.sim.components.VirtualInstruments;
using BELNONOR.Core;

namespace BELNONOR.SheetEditors.Instruments
{
	/// <summary>
	/// The pin trace logger's settings: the analyser functions ("X=BigInt(a,b,c)") and the filter
	/// ("RisingEdge(a)"), one per line, over the probes wired to the logger.
	/// </summary>
	public class LogControlBox : Panel
	{
		private TextBox txtFunctions;
		private TextBox txtFilter;

		public PinTraceLogger Logger;

		public LogControlBox()
		{
			Width = 200;
			Label lblFunctions = new Label { Text = "Functions", Dock = DockStyle.Top, Height = 18 };
			txtFunctions = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 120, ScrollBars = ScrollBars.Vertical };
			Label lblFilter = new Label { Text = "Filter", Dock = DockStyle.Top, Height = 18 };
			txtFilter = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 80, ScrollBars = ScrollBars.Vertical };
			// Top-docked controls dock in reverse order of adding. So, from the top, the panel
			// shows the Functions label, the functions box, the Filter label, then the filter box.
			Controls.Add(txtFilter);
			Controls.Add(lblFilter);
			Controls.Add(txtFunctions);
			Controls.Add(lblFunctions);
		}

		public void LoadXml(XmlDocument doc)
		{
			// Definitions are found at any depth; a document with no root element gives empty
			// boxes.
			txtFunctions.Lines = read(doc, "//FUNCTION");
			txtFilter.Lines = read(doc, "//FILTER");
		}

		private static string[] read(XmlDocument doc, string xpath)
		{
			List<string> lines = new List<string>();
			if (doc.DocumentElement != null)
				foreach (XmlNode n in doc.DocumentElement.SelectNodes(xpath))
					lines.Add(n.InnerText);
			return lines.ToArray();
		}

		public string ToXml()
		{
			string s = "";
			foreach (string f in definitions(txtFunctions))
				s = s + "\t<FUNCTION>" + System.Security.SecurityElement.Escape(f) + "</FUNCTION>\r\n";
			foreach (string f in definitions(txtFilter))
				s = s + "\t<FILTER>" + System.Security.SecurityElement.Escape(f) + "</FILTER>\r\n";
			return s;
		}

		private static List<string> definitions(TextBox box)
		{
			List<string> defs = new List<string>();
			// Lines are trimmed and blank lines dropped, so an empty box gives an empty list.
			foreach (string line in box.Lines)
				if (line.Trim() != "")
					defs.Add(line.Trim());
			return defs;
		}

		/// <summary>
		/// The probes whose instrument is this logger, as the logic analyser finds its own.
		/// </summary>
		public List<LogicAnalyserProbe> Probes
		{
			get
			{
				List<LogicAnalyserProbe> probes = new List<LogicAnalyserProbe>();
				// This is the name a probe stores for its instrument. For project "P" and logger
				// "L" it gives "[P]L".
				string displayName = "[" + Logger.Project.DisplayName + "]" + Logger.DisplayName;
				foreach (Component c in Logger.Solution.FindComponentProperty(DesignSheet.DESIGN_SHEET_TYPE_BREADBOARD, DesignSheet.DESIGN_SHEET_TYPE_VIRTUAL_LAB_INSTRUMENT, displayName))
					probes.Add((LogicAnalyserProbe)(object)c.BELNONORComponent);
				return probes;
			}
		}

		private Hashtable probeVoltages()
		{
			Hashtable pins = new Hashtable();
			foreach (LogicAnalyserProbe p in Probes)
				pins[p.Name] = p.VoltageNode;
			return pins;
		}

		public List<AnalyserFunction> AnalyserFunctions
		{
			get
			{
				// Each read builds new functions from the current text, over the probes wired at
				// the time of the read.
				Hashtable pins = probeVoltages();
				List<AnalyserFunction> functions = new List<AnalyserFunction>();
				foreach (string def in definitions(txtFunctions))
					functions.Add(new AnalyserFunction(def, pins));
				return functions;
			}
		}

		/// <summary>
		/// Null when no filter is set: every change is then logged.
		/// </summary>
		public AnalysisFilter Filter
		{
			get
			{
				List<string> defs = definitions(txtFilter);
				if (defs.Count == 0)
					return null;
				return new AnalysisFilter(defs.ToArray(), probeVoltages());
			}
		}
	}
}
