namespace ZalraTro.Control
{
	public partial class Graphic : global::System.Windows.Forms.UserControl
	{
				[global::System.Diagnostics.DebuggerNonUserCode]
		public Graphic() : base()
		{
			this.InitializeComponent();
			this.MouseWheel += new global::System.Windows.Forms.MouseEventHandler(this.picGraphic_MouseWheel);
		}

		//UserControl overrides dispose to clean up the component list.
		[global::System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private global::System.ComponentModel.IContainer components;
		internal global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
		internal global::System.Windows.Forms.ToolStripMenuItem Select1;
		internal global::System.Windows.Forms.ToolStripMenuItem Select2;
		internal global::System.Windows.Forms.ToolStripMenuItem Select3;
		internal global::System.Windows.Forms.ToolStripMenuItem Select4;
		internal global::System.Windows.Forms.ToolStripMenuItem Select5;
		internal global::System.Windows.Forms.ToolStripMenuItem Select6;
		internal global::System.Windows.Forms.ToolStripMenuItem Select7;
		internal global::System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
		internal global::System.Windows.Forms.ToolStripMenuItem BringToFrontToolStripMenuItem;
		internal global::System.Windows.Forms.ToolStripMenuItem SendToBackToolStripMenuItem;
		internal global::System.Windows.Forms.ToolStripMenuItem BringForwardToolStripMenuItem;
		internal global::System.Windows.Forms.ToolStripMenuItem SendBackwardToolStripMenuItem;
		internal global::System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
		internal global::System.Windows.Forms.ToolStripMenuItem LockControlToolStripMenuItem;
		internal global::System.Windows.Forms.ToolStripMenuItem CreateBezierToolStripMenuItem;

		internal global::System.Windows.Forms.PictureBox picGraphic;
		internal global::System.Windows.Forms.VScrollBar VScrollBar1;
		internal global::System.Windows.Forms.HScrollBar HScrollBar1;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[global::System.Diagnostics.DebuggerNonUserCode]
		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Graphic));
			this.ContextMenuStrip1 = new global::System.Windows.Forms.ContextMenuStrip(this.components);
			this.Select1 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.Select2 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.Select3 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.Select4 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.Select5 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.Select6 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.Select7 = new global::System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator2 = new global::System.Windows.Forms.ToolStripSeparator();
			this.BringToFrontToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.SendToBackToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.BringForwardToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.SendBackwardToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator1 = new global::System.Windows.Forms.ToolStripSeparator();
			this.LockControlToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			this.CreateBezierToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
			
			this.picGraphic = new global::System.Windows.Forms.PictureBox();
			this.VScrollBar1 = new global::System.Windows.Forms.VScrollBar();
			this.HScrollBar1 = new global::System.Windows.Forms.HScrollBar();
			this.ContextMenuStrip1.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)this.picGraphic).BeginInit();
			this.SuspendLayout();
			// 
			// ContextMenuStrip1
			// 
			this.ContextMenuStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
			this.Select1,
			this.Select2,
			this.Select3,
			this.Select4,
			this.Select5,
			this.Select6,
			this.Select7,
			this.ToolStripSeparator2,
			this.BringToFrontToolStripMenuItem,
			this.SendToBackToolStripMenuItem,
			this.BringForwardToolStripMenuItem,
			this.SendBackwardToolStripMenuItem,
			this.ToolStripSeparator1,
			this.LockControlToolStripMenuItem,
			this.CreateBezierToolStripMenuItem});
			this.ContextMenuStrip1.Name = "ContextMenuStrip1";
			this.ContextMenuStrip1.Size = new global::System.Drawing.Size(155, 302);
			this.ContextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip1_Opening_1);
			// 
			// Select1
			// 
			this.Select1.Name = "Select1";
			this.Select1.Size = new global::System.Drawing.Size(154, 22);
			this.Select1.Text = "Select 1";
			this.Select1.Click += new global::System.EventHandler(this.Select1_Click);

			// 
			// Select2
			// 
			this.Select2.Name = "Select2";
			this.Select2.Size = new global::System.Drawing.Size(154, 22);
			this.Select2.Text = "Select2";
			this.Select2.Click += new global::System.EventHandler(this.Select2_Click);

			// 
			// Select3
			// 
			this.Select3.Name = "Select3";
			this.Select3.Size = new global::System.Drawing.Size(154, 22);
			this.Select3.Text = "Select3";
			this.Select3.Click += new global::System.EventHandler(this.Select3_Click);

			// 
			// Select4
			// 
			this.Select4.Name = "Select4";
			this.Select4.Size = new global::System.Drawing.Size(154, 22);
			this.Select4.Text = "Select4";
			this.Select4.Click += new global::System.EventHandler(this.Select4_Click);
			// 
			// Select5
			// 
			this.Select5.Name = "Select5";
			this.Select5.Size = new global::System.Drawing.Size(154, 22);
			this.Select5.Text = "Select5";
			this.Select5.Click += new global::System.EventHandler(this.Select5_Click);
			// 
			// Select6
			// 
			this.Select6.Name = "Select6";
			this.Select6.Size = new global::System.Drawing.Size(154, 22);
			this.Select6.Text = "Select5";
			this.Select6.Click += new global::System.EventHandler(this.Select6_Click);
			// 
			// Select7
			// 
			this.Select7.Name = "Select7";
			this.Select7.Size = new global::System.Drawing.Size(154, 22);
			this.Select7.Text = "Select7";
			this.Select7.Click += new global::System.EventHandler(this.Select7_Click);
			// 
			// ToolStripSeparator2
			// 
			this.ToolStripSeparator2.Name = "ToolStripSeparator2";
			this.ToolStripSeparator2.Size = new global::System.Drawing.Size(151, 6);
			// 
			// BringToFrontToolStripMenuItem
			// 
			this.BringToFrontToolStripMenuItem.Image = ((global::System.Drawing.Image)(resources.GetObject("BringToFrontToolStripMenuItem.Image")));
			this.BringToFrontToolStripMenuItem.Name = "BringToFrontToolStripMenuItem";
			this.BringToFrontToolStripMenuItem.Size = new global::System.Drawing.Size(154, 22);
			this.BringToFrontToolStripMenuItem.Text = "Bring to Front";
			this.BringToFrontToolStripMenuItem.Click += new global::System.EventHandler(this.BringToFrontToolStripMenuItem_Click_1);
			// 
			// SendToBackToolStripMenuItem
			// 
			this.SendToBackToolStripMenuItem.Image = ((global::System.Drawing.Image)(resources.GetObject("SendToBackToolStripMenuItem.Image")));
			this.SendToBackToolStripMenuItem.Name = "SendToBackToolStripMenuItem";
			this.SendToBackToolStripMenuItem.Size = new global::System.Drawing.Size(154, 22);
			this.SendToBackToolStripMenuItem.Text = "Send to Back";
			this.SendToBackToolStripMenuItem.Click += new global::System.EventHandler(this.SendToBackToolStripMenuItem_Click);
			// 
			// BringForwardToolStripMenuItem
			// 
			this.BringForwardToolStripMenuItem.Image = ((global::System.Drawing.Image)(resources.GetObject("BringForwardToolStripMenuItem.Image")));
			this.BringForwardToolStripMenuItem.Name = "BringForwardToolStripMenuItem";
			this.BringForwardToolStripMenuItem.Size = new global::System.Drawing.Size(154, 22);
			this.BringForwardToolStripMenuItem.Text = "Bring Forward";
			this.BringForwardToolStripMenuItem.Click += new global::System.EventHandler(this.BringForwardToolStripMenuItem_Click);
			// 
			// SendBackwardToolStripMenuItem
			// 
			this.SendBackwardToolStripMenuItem.Image = ((global::System.Drawing.Image)(resources.GetObject("SendBackwardToolStripMenuItem.Image")));
			this.SendBackwardToolStripMenuItem.Name = "SendBackwardToolStripMenuItem";
			this.SendBackwardToolStripMenuItem.Size = new global::System.Drawing.Size(154, 22);
			this.SendBackwardToolStripMenuItem.Text = "Send Backward";
			this.SendBackwardToolStripMenuItem.Click += new global::System.EventHandler(this.SendBackwardToolStripMenuItem_Click);
			// 
			// ToolStripSeparator1
			// 
			this.ToolStripSeparator1.Name = "ToolStripSeparator1";
			this.ToolStripSeparator1.Size = new global::System.Drawing.Size(151, 6);
			// 
			// LockControlToolStripMenuItem
			// 
			this.LockControlToolStripMenuItem.CheckOnClick = true;
			this.LockControlToolStripMenuItem.Image = ((global::System.Drawing.Image)(resources.GetObject("LockControlToolStripMenuItem.Image")));
			this.LockControlToolStripMenuItem.ImageTransparentColor = global::System.Drawing.Color.White;
			this.LockControlToolStripMenuItem.Name = "LockControlToolStripMenuItem";
			this.LockControlToolStripMenuItem.Size = new global::System.Drawing.Size(154, 22);
			this.LockControlToolStripMenuItem.Text = "Lock Control";
			this.LockControlToolStripMenuItem.CheckStateChanged += new global::System.EventHandler(this.LockControlToolStripMenuItem_CheckStateChanged);
			// 
			// CreateBezierToolStripMenuItem
			// 
			this.CreateBezierToolStripMenuItem.Name = "CreateBezierToolStripMenuItem";
			this.CreateBezierToolStripMenuItem.Size = new global::System.Drawing.Size(154, 22);
			this.CreateBezierToolStripMenuItem.Text = "Create Path";
			this.CreateBezierToolStripMenuItem.Click += new global::System.EventHandler(this.CreateBezierToolStripMenuItem_Click);
			// 
			// picGraphic
			// 
			this.picGraphic.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.picGraphic.Location = new global::System.Drawing.Point(0, 0);
			this.picGraphic.Name = "picGraphic";
			this.picGraphic.Size = new global::System.Drawing.Size(586, 486);
			this.picGraphic.TabIndex = 6;
			this.picGraphic.TabStop = false;
			this.picGraphic.Click += new global::System.EventHandler(this.picGraphic_Click);
			this.picGraphic.DragDrop += new global::System.Windows.Forms.DragEventHandler(this.picGraphic_DragDrop);
			this.picGraphic.DragEnter += new global::System.Windows.Forms.DragEventHandler(this.picGraphic_DragEnter);
			this.picGraphic.Paint += new global::System.Windows.Forms.PaintEventHandler(this.picGraphic_Paint);
			this.picGraphic.MouseDoubleClick += new global::System.Windows.Forms.MouseEventHandler(this.picGraphic_MouseDoubleClick);
			this.picGraphic.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.picGraphic_MouseDown);
			this.picGraphic.MouseMove += new global::System.Windows.Forms.MouseEventHandler(this.picGraphic_MouseMove);
			this.picGraphic.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.picGraphic_MouseUp);
			this.picGraphic.Resize += new global::System.EventHandler(this.picGraphic_Resize);
			// 
			// VScrollBar1
			// 
			this.VScrollBar1.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.VScrollBar1.LargeChange = 140;
			this.VScrollBar1.Location = new global::System.Drawing.Point(566, 0);
			this.VScrollBar1.Maximum = 1000;
			this.VScrollBar1.Name = "VScrollBar1";
			this.VScrollBar1.Size = new global::System.Drawing.Size(20, 486);
			this.VScrollBar1.SmallChange = 14;
			this.VScrollBar1.TabIndex = 7;
			this.VScrollBar1.Scroll += new global::System.Windows.Forms.ScrollEventHandler(this.VScrollBar1_Scroll);
			// 
			// HScrollBar1
			// 
			this.HScrollBar1.Dock = global::System.Windows.Forms.DockStyle.Bottom;
			this.HScrollBar1.LargeChange = 140;
			this.HScrollBar1.Location = new global::System.Drawing.Point(0, 466);
			this.HScrollBar1.Maximum = 1000;
			this.HScrollBar1.Name = "HScrollBar1";
			this.HScrollBar1.Size = new global::System.Drawing.Size(566, 20);
			this.HScrollBar1.SmallChange = 14;
			this.HScrollBar1.TabIndex = 8;
			this.HScrollBar1.Scroll += new global::System.Windows.Forms.ScrollEventHandler(this.HScrollBar1_Scroll);
			// 
			// Graphic
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.HScrollBar1);
			this.Controls.Add(this.VScrollBar1);
			this.Controls.Add(this.picGraphic);
			this.Name = "Graphic";
			this.Size = new global::System.Drawing.Size(586, 486);
			this.Load += new global::System.EventHandler(this.Graphic_Load);
			this.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.Graphic_KeyDown);
			this.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.Graphic_KeyPress);
			this.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.Graphic_KeyUp);
			this.PreviewKeyDown += new global::System.Windows.Forms.PreviewKeyDownEventHandler(this.Graphic_PreviewKeyDown_1);
			this.ContextMenuStrip1.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)this.picGraphic).EndInit();
			this.ResumeLayout(false);
		}
	}
}
 
#pragma warning restore 1591
