/*
 * Previews an SVG fragment on an A4 or A3 page, shown in an embedded browser control. On load, the
 * form fills its combo boxes and starts a one-shot timer. The timer's tick sets the loaded flag
 * and draws the first preview. After that, changing the page size, orientation or image zoom, or
 * moving either trackbar, rebuilds the whole SVG document, writes it to Preview.svg in the current
 * solution directory and points the browser at it. Page zoom is passed to the browser instead.
 * Save copies the written file, and a static default instance lets callers reuse one form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using static BELNONOR.BELNONORCore;
namespace BELNONOR
{
	public class SVGPreview : System.Windows.Forms.Form
	{
		
		#region Default Instance
		
		/// <summary>
		/// Shared default instance. DefInstance recreates it whenever it is null or the form has
		/// been disposed, so callers never get a disposed form back.
		/// </summary>
		private static SVGPreview m_vb6FormDefInstance;
		/// <summary>
		/// True only while the DefInstance getter is calling the constructor, which tells the
		/// constructor to register itself as the default.
		/// </summary>
		private static bool m_InitializingDefInstance;
		public static SVGPreview DefInstance {
			get {
				if (m_vb6FormDefInstance == null || m_vb6FormDefInstance.IsDisposed) {
					m_InitializingDefInstance = true;
					m_vb6FormDefInstance = new SVGPreview();
					m_InitializingDefInstance = false;
				}
				return m_vb6FormDefInstance;
			}
			set { m_vb6FormDefInstance = value; }
		}
		#endregion
		#region Windows Form Designer generated code 
		public SVGPreview():base()
		{
			Load += frmSVGPreview_Load;
			// Only the first eligible instance becomes the default: one built by DefInstance, or
			// the first one made when this form's type declares the assembly's entry point. The
			// empty catch covers a lookup that throws, such as a null EntryPoint.
			if (m_vb6FormDefInstance == null) {
				if (m_InitializingDefInstance) {
					m_vb6FormDefInstance = this;
				}
				else {
					try {
						//For the start-up form, the first instance created is the default instance.
						if (System.Reflection.Assembly.GetExecutingAssembly().EntryPoint.DeclaringType == this.GetType()) {
							m_vb6FormDefInstance = this;
						}
					}
					catch {
					}
				}
			}

			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool Disposing)
		{
			if (Disposing) {
				if ((components != null)) {
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip ToolTip1;
		internal System.Windows.Forms.Panel _Panel1;
		internal System.Windows.Forms.Panel Panel1 {
			get { return _Panel1; }
			set { _Panel1 = value; }
		}
		internal System.Windows.Forms.Label _Label1;
		internal System.Windows.Forms.Label Label1 {
			get { return _Label1; }
			set { _Label1 = value; }
		}
		internal ZoomBrowser.MyBrowser _MyBrowser1;
		internal ZoomBrowser.MyBrowser MyBrowser1 {
			get { return _MyBrowser1; }
			set { _MyBrowser1 = value; }
		}
		internal System.Windows.Forms.Label _Label2;
		internal System.Windows.Forms.Label Label2 {
			get { return _Label2; }
			set { _Label2 = value; }
		}
		internal System.Windows.Forms.Panel _Panel2;
		internal System.Windows.Forms.Panel Panel2 {
			get { return _Panel2; }
			set { _Panel2 = value; }
		}
		internal System.Windows.Forms.Button _Button5;
		internal System.Windows.Forms.Button Button5 {
			get { return _Button5; }
			// Replacing the button detaches Click from the old one and attaches it to the new one,
			// so the handler follows whatever button the property holds. The other wired
			// properties below work the same way.
			set {
				if (_Button5 != null) {
					_Button5.Click -= Button5_Click;
				}
				_Button5 = value;
				if (_Button5 != null) {
					_Button5.Click += Button5_Click;
				}
			}
		}
		internal System.Windows.Forms.Button _Button4;
		internal System.Windows.Forms.Button Button4 {
			get { return _Button4; }
			set {
				if (_Button4 != null) {
					_Button4.Click -= Button4_Click_1;
				}
				_Button4 = value;
				if (_Button4 != null) {
					_Button4.Click += Button4_Click_1;
				}
			}
		}
		internal System.Windows.Forms.Button _Button3;
		internal System.Windows.Forms.Button Button3 {
			get { return _Button3; }
			set {
				if (_Button3 != null) {
					_Button3.Click -= Button3_Click;
				}
				_Button3 = value;
				if (_Button3 != null) {
					_Button3.Click += Button3_Click;
				}
			}
		}
		internal System.Windows.Forms.ComboBox _lstZoomPage;
		internal System.Windows.Forms.ComboBox lstZoomPage {
			get { return _lstZoomPage; }
			set {
				if (_lstZoomPage != null) {
					_lstZoomPage.SelectedIndexChanged -= lstZoomPage_SelectedIndexChanged;
				}
				_lstZoomPage = value;
				if (_lstZoomPage != null) {
					_lstZoomPage.SelectedIndexChanged += lstZoomPage_SelectedIndexChanged;
				}
			}
		}
		internal System.Windows.Forms.Timer _Timer1;
		internal System.Windows.Forms.Timer Timer1 {
			get { return _Timer1; }
			set {
				if (_Timer1 != null) {
					_Timer1.Tick -= Timer1_Tick;
				}
				_Timer1 = value;
				if (_Timer1 != null) {
					_Timer1.Tick += Timer1_Tick;
				}
			}
		}
		internal System.Windows.Forms.ComboBox _lstZoomImage;
		internal System.Windows.Forms.ComboBox lstZoomImage {
			get { return _lstZoomImage; }
			set {
				if (_lstZoomImage != null) {
					_lstZoomImage.SelectedIndexChanged -= lstZoomImage_SelectedIndexChanged;
				}
				_lstZoomImage = value;
				if (_lstZoomImage != null) {
					_lstZoomImage.SelectedIndexChanged += lstZoomImage_SelectedIndexChanged;
				}
			}
		}
		internal System.Windows.Forms.ComboBox _lstOrientation;
		internal System.Windows.Forms.ComboBox lstOrientation {
			get { return _lstOrientation; }
			set {
				if (_lstOrientation != null) {
					_lstOrientation.SelectedIndexChanged -= lstOrientation_SelectedIndexChanged;
				}
				_lstOrientation = value;
				if (_lstOrientation != null) {
					_lstOrientation.SelectedIndexChanged += lstOrientation_SelectedIndexChanged;
				}
			}
		}
		internal System.Windows.Forms.Label _Label3;
		internal System.Windows.Forms.Label Label3 {
			get { return _Label3; }
			set { _Label3 = value; }
		}
		internal System.Windows.Forms.Label _Label4;
		internal System.Windows.Forms.Label Label4 {
			get { return _Label4; }
			set { _Label4 = value; }
		}
		internal System.Windows.Forms.ComboBox _lstPageSize;
		internal System.Windows.Forms.ComboBox lstPageSize {
			get { return _lstPageSize; }
			set {
				if (_lstPageSize != null) {
					_lstPageSize.SelectedIndexChanged -= lstPageSize_SelectedIndexChanged;
				}
				_lstPageSize = value;
				if (_lstPageSize != null) {
					_lstPageSize.SelectedIndexChanged += lstPageSize_SelectedIndexChanged;
				}
			}
		}
		internal System.Windows.Forms.TrackBar _TrackVertical;
		internal System.Windows.Forms.TrackBar TrackVertical {
			get { return _TrackVertical; }
			set {
				if (_TrackVertical != null) {
					_TrackVertical.Scroll -= TrackVertical_Scroll;
				}
				_TrackVertical = value;
				if (_TrackVertical != null) {
					_TrackVertical.Scroll += TrackVertical_Scroll;
				}
			}
		}
		internal System.Windows.Forms.TrackBar _TrackHorizontal;
		internal System.Windows.Forms.TrackBar TrackHorizontal {
			get { return _TrackHorizontal; }
			set {
				if (_TrackHorizontal != null) {
					_TrackHorizontal.Scroll -= TrackHorizontal_Scroll;
				}
				_TrackHorizontal = value;
				if (_TrackHorizontal != null) {
					_TrackHorizontal.Scroll += TrackHorizontal_Scroll;
				}
			}
		}
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SVGPreview));
			this.components = new System.ComponentModel.Container();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(components);
			this.Panel1 = new System.Windows.Forms.Panel();
			this.Label4 = new System.Windows.Forms.Label();
			this.lstPageSize = new System.Windows.Forms.ComboBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.lstOrientation = new System.Windows.Forms.ComboBox();
			this.lstZoomImage = new System.Windows.Forms.ComboBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.Panel2 = new System.Windows.Forms.Panel();
			this.Button5 = new System.Windows.Forms.Button();
			this.Button4 = new System.Windows.Forms.Button();
			this.Button3 = new System.Windows.Forms.Button();
			this.lstZoomPage = new System.Windows.Forms.ComboBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.MyBrowser1 = new ZoomBrowser.MyBrowser();
			this.Timer1 = new System.Windows.Forms.Timer(this.components);
			this.TrackVertical = new System.Windows.Forms.TrackBar();
			this.TrackHorizontal = new System.Windows.Forms.TrackBar();
			this.Panel1.SuspendLayout();
			this.Panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.TrackVertical).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.TrackHorizontal).BeginInit();
			this.SuspendLayout();
			//
			//Panel1
			//
			this.Panel1.Controls.Add(this.Label4);
			this.Panel1.Controls.Add(this.lstPageSize);
			this.Panel1.Controls.Add(this.Label3);
			this.Panel1.Controls.Add(this.lstOrientation);
			this.Panel1.Controls.Add(this.lstZoomImage);
			this.Panel1.Controls.Add(this.Label2);
			this.Panel1.Controls.Add(this.Panel2);
			this.Panel1.Controls.Add(this.lstZoomPage);
			this.Panel1.Controls.Add(this.Label1);
			this.Panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.Panel1.Location = new System.Drawing.Point(0, 0);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(969, 46);
			this.Panel1.TabIndex = 3;
			//
			//Label4
			//
			this.Label4.AutoSize = true;
			this.Label4.Font = new System.Drawing.Font("Arial", 10f);
			this.Label4.Location = new System.Drawing.Point(512, 13);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(71, 16);
			this.Label4.TabIndex = 17;
			this.Label4.Text = "Page Size";
			//
			//lstPageSize
			//
			this.lstPageSize.FormattingEnabled = true;
			this.lstPageSize.Location = new System.Drawing.Point(596, 9);
			this.lstPageSize.Name = "lstPageSize";
			this.lstPageSize.Size = new System.Drawing.Size(77, 22);
			this.lstPageSize.TabIndex = 16;
			//
			//Label3
			//
			this.Label3.AutoSize = true;
			this.Label3.Font = new System.Drawing.Font("Arial", 10f);
			this.Label3.Location = new System.Drawing.Point(345, 13);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(78, 16);
			this.Label3.TabIndex = 15;
			this.Label3.Text = "Orientation";
			//
			//lstOrientation
			//
			this.lstOrientation.FormattingEnabled = true;
			this.lstOrientation.Location = new System.Drawing.Point(429, 9);
			this.lstOrientation.Name = "lstOrientation";
			this.lstOrientation.Size = new System.Drawing.Size(77, 22);
			this.lstOrientation.TabIndex = 14;
			//
			//lstZoomImage
			//
			this.lstZoomImage.FormattingEnabled = true;
			this.lstZoomImage.Location = new System.Drawing.Point(106, 9);
			this.lstZoomImage.Name = "lstZoomImage";
			this.lstZoomImage.Size = new System.Drawing.Size(67, 22);
			this.lstZoomImage.TabIndex = 13;
			//
			//Label2
			//
			this.Label2.AutoSize = true;
			this.Label2.Font = new System.Drawing.Font("Arial", 10f);
			this.Label2.Location = new System.Drawing.Point(186, 13);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(80, 16);
			this.Label2.TabIndex = 12;
			this.Label2.Text = "Zoom Page";
			//
			//Panel2
			//
			this.Panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.Panel2.Controls.Add(this.Button5);
			this.Panel2.Controls.Add(this.Button4);
			this.Panel2.Controls.Add(this.Button3);
			this.Panel2.Location = new System.Drawing.Point(710, 2);
			this.Panel2.Name = "Panel2";
			this.Panel2.Size = new System.Drawing.Size(256, 41);
			this.Panel2.TabIndex = 11;
			//
			//Button5
			//
			this.Button5.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.Button5.Location = new System.Drawing.Point(2, 7);
			this.Button5.Name = "Button5";
			this.Button5.Size = new System.Drawing.Size(78, 26);
			this.Button5.TabIndex = 9;
			this.Button5.Text = "Save SVG";
			this.Button5.UseVisualStyleBackColor = true;
			//
			//Button4
			//
			this.Button4.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.Button4.Location = new System.Drawing.Point(86, 7);
			this.Button4.Name = "Button4";
			this.Button4.Size = new System.Drawing.Size(78, 26);
			this.Button4.TabIndex = 8;
			this.Button4.Text = "Print SVG";
			this.Button4.UseVisualStyleBackColor = true;
			//
			//Button3
			//
			this.Button3.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.Button3.Location = new System.Drawing.Point(170, 7);
			this.Button3.Name = "Button3";
			this.Button3.Size = new System.Drawing.Size(78, 26);
			this.Button3.TabIndex = 7;
			this.Button3.Text = "Close";
			this.Button3.UseVisualStyleBackColor = true;
			//
			//lstZoomPage
			//
			this.lstZoomPage.FormattingEnabled = true;
			this.lstZoomPage.Location = new System.Drawing.Point(272, 9);
			this.lstZoomPage.Name = "lstZoomPage";
			this.lstZoomPage.Size = new System.Drawing.Size(67, 22);
			this.lstZoomPage.TabIndex = 10;
			//
			//Label1
			//
			this.Label1.AutoSize = true;
			this.Label1.Font = new System.Drawing.Font("Arial", 10f);
			this.Label1.Location = new System.Drawing.Point(15, 13);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(85, 16);
			this.Label1.TabIndex = 8;
			this.Label1.Text = "Zoom Image";
			//
			//MyBrowser1
			//
			this.MyBrowser1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.MyBrowser1.Location = new System.Drawing.Point(51, 52);
			this.MyBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.MyBrowser1.Name = "MyBrowser1";
			this.MyBrowser1.Size = new System.Drawing.Size(915, 440);
			this.MyBrowser1.TabIndex = 6;
			//
			//TrackVertical
			//
			this.TrackVertical.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.TrackVertical.Location = new System.Drawing.Point(0, 52);
			this.TrackVertical.Maximum = 100;
			this.TrackVertical.Name = "TrackVertical";
			this.TrackVertical.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.TrackVertical.Size = new System.Drawing.Size(45, 461);
			this.TrackVertical.TabIndex = 7;
			this.TrackVertical.TickFrequency = 5;
			this.TrackVertical.Value = 50;
			//
			//TrackHorizontal
			//
			this.TrackHorizontal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.TrackHorizontal.Location = new System.Drawing.Point(34, 498);
			this.TrackHorizontal.Maximum = 100;
			this.TrackHorizontal.Name = "TrackHorizontal";
			this.TrackHorizontal.Size = new System.Drawing.Size(935, 45);
			this.TrackHorizontal.TabIndex = 8;
			this.TrackHorizontal.TickFrequency = 5;
			this.TrackHorizontal.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.TrackHorizontal.Value = 50;
			//
			//FormSVGPreview
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(969, 535);
			this.Controls.Add(this.TrackHorizontal);
			this.Controls.Add(this.TrackVertical);
			this.Controls.Add(this.MyBrowser1);
			this.Controls.Add(this.Panel1);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.Location = new System.Drawing.Point(4, 23);
			this.Name = "FormSVGPreview";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Text = "SVG Preview";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Panel1.ResumeLayout(false);
			this.Panel1.PerformLayout();
			this.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.TrackVertical).EndInit();
			((System.ComponentModel.ISupportInitialize)this.TrackHorizontal).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		/// <summary>
		/// Raw SVG markup, inserted as-is inside the transformed group on every redraw. It must be
		/// set before the timer's first tick for the initial preview to include it.
		/// </summary>
		public string svg;
		
		/// <summary>
		/// Written by ShowPreview and copied by the save button.
		/// </summary>
		string previewFilename;
		/// <summary>
		/// Stays false until the first timer tick, so SelectedIndexChanged events raised while Load
		/// fills and sets the combo boxes don't trigger a redraw.
		/// </summary>
		bool loaded;
		
		private void frmSVGPreview_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
			try {
				// The name is appended directly, so LocalPath must end with a directory separator
				// for the file to land inside the solution folder.
				previewFilename = BELNONORCore.BELNONORApp.CurrentSolution.SolutionDirectory.LocalPath + "Preview.svg";
				
				lstPageSize.Items.Add("A4");
				lstPageSize.Items.Add("A3");
				lstPageSize.Text = "A4";
				
				lstOrientation.Items.Add("Portrait");
				lstOrientation.Items.Add("Landscape");
				lstOrientation.Text = "Portrait";
				
				lstZoomImage.Items.Add("25%");
				lstZoomImage.Items.Add("50%");
				lstZoomImage.Items.Add("75%");
				lstZoomImage.Items.Add("100%");
				lstZoomImage.Items.Add("150%");
				lstZoomImage.Items.Add("200%");
				lstZoomImage.Items.Add("400%");
				lstZoomImage.Text = "100%";
				
				
				lstZoomPage.Items.Add("25%");
				lstZoomPage.Items.Add("50%");
				lstZoomPage.Items.Add("75%");
				lstZoomPage.Items.Add("100%");
				lstZoomPage.Items.Add("150%");
				lstZoomPage.Items.Add("200%");
				lstZoomPage.Items.Add("400%");
				lstZoomPage.Text = "100%";
				
				// No Interval is set, so the timer fires after the default 100 ms.
				Timer1.Enabled = true;
			} catch (Exception ex) {
				Interaction.MsgBox(ex.Message);
			}
		}
		
		
		double ZoomImage()
		{
			// Val reads the leading number and stops at '%', so "75%" gives 75 and this returns
			// 0.75. Text with no leading digits gives 0.
			return (Conversion.Val(lstZoomImage.Text) / 100);
		}
		
		double ZoomPage()
		{
			return (Conversion.Val(lstZoomImage.Text) / 100);
		}
		
		private void WebBrowser1_DocumentCompleted(System.Object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
		}
		
		private void ShowPreview()
		{
			int H = 0;
			int W = 0;
			int angle = 0;
			try {
				string s = "";
				// Sizes are in millimetres, and any other text leaves H and W at 0.
				switch (lstPageSize.Text) {
					case "A4":
						H = 297;
						W = 210;
						break;
					case "A3":
						H = 420;
						W = 297;
						break;
				}
				// Landscape swaps the sides, so A4 becomes 297 wide by 210 high.
				if (lstOrientation.Text == "Landscape") {
					int temp = H;
					H = W;
					W = temp;
				}
				
				// The trackbars run from 0 to 100 with 50 as the centre, and each step shifts the
				// image by one eighth of the page side. With A4 portrait and TrackHorizontal at
				// 58, Tx = 8 * 210 / 8 = 210. The vertical offset is inverted, so TrackVertical at
				// 42 gives Ty = 297, which moves the image down.
				int Tx = (int)System.Math.Round((TrackHorizontal.Value - 50) * W / 8d);
				int Ty = (int)System.Math.Round((50 - TrackVertical.Value) * H / 8d);
				s += "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?> <!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">" + '\r' + '\n';

				// Conversion.Str puts a leading space before non-negative numbers and always uses
				// '.' as the decimal separator, so a scale such as 0.5 stays valid under any
				// culture.
				s += "<svg width=\"" + Conversion.Str(W) + "mm\" height=\"" + Conversion.Str(H) + "mm\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" >" + '\r' + '\n';
				// A grey outline inset 1 mm on every side marks the page edge.
				s += "<rect x=\"1mm\" y=\"1mm\" width=\"" + Conversion.Str(W - 2) + "mm\" height=\"" + Conversion.Str(H - 2) + "mm\" stroke=\"grey\" stroke-width=\"1\" fill=\"none\"/>" + '\r' + '\n';
				// The rightmost transform applies first, so the fragment is scaled by the image
				// zoom and then shifted by Tx and Ty. Those offsets carry no unit, so they are SVG
				// user units, not millimetres.
				s += "<g transform=\"translate(" + Conversion.Str(Tx) + "," + Conversion.Str(Ty) + ") scale(" + Conversion.Str(ZoomImage()) + ") rotate(" + angle + ")\" >" + '\r' + '\n';
				s += svg;
				s += "</g>" + '\r' + '\n';
				s += "</svg>";
				// Each redraw overwrites the same file, which the save button copies.
				System.IO.File.WriteAllText(previewFilename, s);
				// Blocks the UI thread for 200 ms before navigating, on every redraw including
				// each trackbar scroll event.
				System.Threading.Thread.Sleep(200);
				MyBrowser1.Navigate(previewFilename);
			} catch (Exception) {
			}
		}
		
		private void lstZoomPage_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			try {
				if (loaded) {
					// Page zoom goes to the browser as a whole percentage, so "150%" becomes 150,
					// without rebuilding the SVG.
					MyBrowser1.Zoom((int)System.Math.Round(Conversion.Val(lstZoomPage.Text)));
				}
			} catch (Exception) {
			}
		}
		
		private void Timer1_Tick(System.Object sender, System.EventArgs e)
		{
			loaded = true;
			ShowPreview();
			// Disabling the timer here makes it one-shot, so later redraws come only from the
			// control handlers.
			Timer1.Enabled = false;
		}
		
		private void Button3_Click(System.Object sender, System.EventArgs e)
		{
			Close();
		}
		
		private void Button5_Click(System.Object sender, System.EventArgs e)
		{
			
			SaveFileDialog SaveFileDialog1 = new SaveFileDialog();
			// The dialog starts at the preview path. The copy overwrites an existing target, and a
			// failure, such as no preview file written yet, is ignored.
			SaveFileDialog1.FileName = previewFilename;
			SaveFileDialog1.Filter = "Scalor Vector Graphics|*.svg";
			if (SaveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				try {
					System.IO.File.Copy(previewFilename, SaveFileDialog1.FileName, true);
				} catch (Exception) {
				}
			}
		}
		
		
		private void lstZoomImage_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			// Image zoom, orientation, page size and both trackbars all regenerate the whole
			// document through ShowPreview once loaded is set.
			if (loaded) {
				ShowPreview();
			}
		}
		
		private void lstOrientation_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			if (loaded) {
				ShowPreview();
			}
		}
		
		private void lstPageSize_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			if (loaded) {
				ShowPreview();
			}
		}
		
		private void TrackHorizontal_Scroll(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (loaded) {
				ShowPreview();
			}
		}
		
		private void TrackVertical_Scroll(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (loaded) {
				ShowPreview();
			}
		}
		
		private void Button4_Click_1(System.Object sender, System.EventArgs e)
		{
			// The browser's own print dialog: the printer and settings chosen there are the ones
			// it prints with (a PrintDialog's choices never reach WebBrowser.Print).
			MyBrowser1.ShowPrintDialog();
		}
	}
}
