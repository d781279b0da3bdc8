using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace BELNONOR
{
	/// <summary>
	/// The options dialog: the Java location and the editor, analysis and proxy switches, kept
	/// in the settings (the registry, or Mono's settings file).
	/// </summary>
	public class BELNONOROptions : Form
	{
		private TextBox txtJavaLocation;
		private CheckBox chkStaticAnalysis;
		private CheckBox chkShowLines;
		private CheckBox chkProxy;
		private Button butOK;
		private Button butCancel;

		public BELNONOROptions()
		{
			Text = "Options";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new System.Drawing.Size(420, 170);
			Label lbl = new Label { Text = "Java", Left = 10, Top = 14, Width = 60 };
			txtJavaLocation = new TextBox { Left = 80, Top = 10, Width = 320 };
			chkStaticAnalysis = new CheckBox { Text = "Static analysis", Left = 10, Top = 40, Width = 300 };
			chkShowLines = new CheckBox { Text = "Show line numbers in editors", Left = 10, Top = 64, Width = 300 };
			chkProxy = new CheckBox { Text = "Compile through the BELNONOR proxy", Left = 10, Top = 88, Width = 300 };
			butOK = new Button { Text = "OK", Left = 240, Top = 130, DialogResult = DialogResult.OK };
			butCancel = new Button { Text = "Cancel", Left = 325, Top = 130, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lbl, txtJavaLocation, chkStaticAnalysis, chkShowLines, chkProxy, butOK, butCancel });
			AcceptButton = butOK;
			CancelButton = butCancel;
			// The controls are filled from the saved settings as the form loads.
			Load += (s, e) =>
			{
				txtJavaLocation.Text = JavaLocation;
				chkStaticAnalysis.Checked = IsStaticAnalysisEnabled;
				chkShowLines.Checked = IsEditorShowLinesEnabled;
				chkProxy.Checked = IsBELNONORProxyEnabled;
			};
			// The settings are written only on OK, before the dialog closes; Cancel leaves the
			// saved values unchanged.
			butOK.Click += (s, e) =>
			{
				JavaLocation = txtJavaLocation.Text;
				IsStaticAnalysisEnabled = chkStaticAnalysis.Checked;
				IsEditorShowLinesEnabled = chkShowLines.Checked;
				IsBELNONORProxyEnabled = chkProxy.Checked;
			};
		}

		internal static string GetOption(string key, string defaultValue)
		{
			// Under Mono the key becomes "Options.<key>" in the settings file; elsewhere it is
			// stored in the registry under the "BELNONOR.NET" application and the "Options"
			// section.
			if (BELNONORCore.IsRunningOnMono())
				return Mono.GetSetting("Options." + key, defaultValue);
			return Interaction.GetSetting("BELNONOR.NET", "Options", key, defaultValue);
		}

		internal static void SaveOption(string key, string value)
		{
			if (BELNONORCore.IsRunningOnMono())
				Mono.SaveSetting("Options." + key, value);
			else
				Interaction.SaveSetting("BELNONOR.NET", "Options", key, value);
		}

		/// <summary>
		/// The interface is in English; text is shown as it is written.
		/// </summary>
		public static string Translate(string translateMe)
		{
			return translateMe;
		}

		/// <summary>
		/// Switches are saved with bool.ToString, as "True" or "False", and only the exact text
		/// "True" reads as on. Static analysis and line numbers default to on, the proxy to off.
		/// </summary>
		public static bool IsStaticAnalysisEnabled
		{
			get { return GetOption("StaticAnalysis", "True") == "True"; }
			set { SaveOption("StaticAnalysis", value.ToString()); }
		}

		public static bool IsEditorShowLinesEnabled
		{
			get { return GetOption("ShowLines", "True") == "True"; }
			set { SaveOption("ShowLines", value.ToString()); }
		}

		public static bool IsBELNONORProxyEnabled
		{
			get { return GetOption("Proxy", "False") == "True"; }
			set { SaveOption("Proxy", value.ToString()); }
		}

		/// <summary>
		/// Where no location is saved, the java of the PATH.
		/// </summary>
		public string JavaLocation
		{
			// The default depends on the platform: "java" under Mono, "javaw.exe" elsewhere.
			get { return GetOption("JavaLocation", BELNONORCore.IsRunningOnMono() ? "java" : "javaw.exe"); }
			set { SaveOption("JavaLocation", value); }
		}

		/// <summary>
		/// Passes the text of the panel's controls through Translate.
		/// </summary>
		public void CustomiseLanguage(Panel panel)
		{
			CustomiseControls(panel.Controls);
		}

		private void CustomiseControls(Control.ControlCollection controls)
		{
			foreach (Control c in controls)
			{
				// Controls with empty text are left alone. The call recurses so that controls
				// inside nested containers are reached too.
				if (!String.IsNullOrEmpty(c.Text))
					c.Text = Translate(c.Text);
				CustomiseControls(c.Controls);
			}
		}
	}
}
