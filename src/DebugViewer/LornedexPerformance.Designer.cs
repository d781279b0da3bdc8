using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace DebugViewer
{

	[DesignerGenerated()]
	public partial class LornedexPerformance : UserControl
	{

		public LornedexPerformance()
		{
			Load += LornedexPerformance_Load;
			this.Resize += Resized;
			InitializeComponent();
		}

		// UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private IContainer components;
		private GroupBox _GroupBox1;

		internal virtual GroupBox GroupBox1
		{
			get { return _GroupBox1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_GroupBox1 = value;
			}
		}

		private PictureBox _picMemory;

		internal virtual PictureBox picMemory
		{
			get { return _picMemory; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PaintEventHandler PaintEventHandler = new PaintEventHandler(drawMemory);
				if (_picMemory != null)
				{
					_picMemory.Paint -= PaintEventHandler;
				}
				_picMemory = value;
				if (_picMemory != null)
				{
					_picMemory.Paint += PaintEventHandler;
				}
			}
		}

		private GroupBox _GroupBox2;

		internal virtual GroupBox GroupBox2
		{
			get { return _GroupBox2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_GroupBox2 = value;
			}
		}

		private PictureBox _picChart;

		internal virtual PictureBox picChart
		{
			get { return _picChart; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PaintEventHandler PaintEventHandler = new PaintEventHandler(drawChart);
				if (_picChart != null)
				{
					_picChart.Paint -= PaintEventHandler;
				}
				_picChart = value;
				if (_picChart != null)
				{
					_picChart.Paint += PaintEventHandler;
				}
			}
		}

		private GroupBox _GroupBox3;

		internal virtual GroupBox GroupBox3
		{
			get { return _GroupBox3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_GroupBox3 = value;
			}
		}

		private Label _lblTotal;

		internal virtual Label lblTotal
		{
			get { return _lblTotal; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler EventHandler = new EventHandler(Label4_Click);
				if (_lblTotal != null)
				{
					_lblTotal.Click -= EventHandler;
				}
				_lblTotal = value;
				if (_lblTotal != null)
				{
					_lblTotal.Click += EventHandler;
				}
			}
		}

		private Label _Label3;

		internal virtual Label Label3
		{
			get { return _Label3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label3 = value;
			}
		}

		private Label _Label2;

		internal virtual Label Label2
		{
			get { return _Label2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}

		private Label _Label1;

		internal virtual Label Label1
		{
			get { return _Label1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		private Label _lblFree;

		internal virtual Label lblFree
		{
			get { return _lblFree; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblFree = value;
			}
		}

		private Label _lblUsed;

		internal virtual Label lblUsed
		{
			get { return _lblUsed; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblUsed = value;
			}
		}

		private GroupBox _GroupBox4;

		internal virtual GroupBox GroupBox4
		{
			get { return _GroupBox4; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_GroupBox4 = value;
			}
		}

		private Label _lblFreeObjects;

		internal virtual Label lblFreeObjects
		{
			get { return _lblFreeObjects; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblFreeObjects = value;
			}
		}

		private Label _lblUsedObjects;

		internal virtual Label lblUsedObjects
		{
			get { return _lblUsedObjects; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblUsedObjects = value;
			}
		}

		private Label _lblTotalObjects;

		internal virtual Label lblTotalObjects
		{
			get { return _lblTotalObjects; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTotalObjects = value;
			}
		}

		private Label _Label7;

		internal virtual Label Label7
		{
			get { return _Label7; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label7 = value;
			}
		}

		private Label _Label8;

		internal virtual Label Label8
		{
			get { return _Label8; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label8 = value;
			}
		}

		private Label _Label9;

		internal virtual Label Label9
		{
			get { return _Label9; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label9 = value;
			}
		}

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.GroupBox1 = new GroupBox();
			this.picMemory = new PictureBox();
			this.GroupBox2 = new GroupBox();
			this.picChart = new PictureBox();
			this.GroupBox3 = new GroupBox();
			this.lblFree = new Label();
			this.lblUsed = new Label();
			this.lblTotal = new Label();
			this.Label3 = new Label();
			this.Label2 = new Label();
			this.Label1 = new Label();
			this.GroupBox4 = new GroupBox();
			this.lblFreeObjects = new Label();
			this.lblUsedObjects = new Label();
			this.lblTotalObjects = new Label();
			this.Label7 = new Label();
			this.Label8 = new Label();
			this.Label9 = new Label();
			this.GroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.picMemory).BeginInit();
			this.GroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.picChart).BeginInit();
			this.GroupBox3.SuspendLayout();
			this.GroupBox4.SuspendLayout();
			this.SuspendLayout();
			//
			//GroupBox1
			//
			this.GroupBox1.Controls.Add(this.picMemory);
			this.GroupBox1.Location = new Point(3, 3);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new Size(101, 171);
			this.GroupBox1.TabIndex = 0;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "Memory";
			//
			//picMemory
			//
			this.picMemory.BackColor = Color.Black;
			this.picMemory.Location = new Point(15, 21);
			this.picMemory.Name = "picMemory";
			this.picMemory.Size = new Size(69, 134);
			this.picMemory.TabIndex = 0;
			this.picMemory.TabStop = false;
			//
			//GroupBox2
			//
			this.GroupBox2.Controls.Add(this.picChart);
			this.GroupBox2.Location = new Point(110, 3);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new Size(327, 171);
			this.GroupBox2.TabIndex = 1;
			this.GroupBox2.TabStop = false;
			this.GroupBox2.Text = "Memory Usage History";
			//
			//picChart
			//
			this.picChart.BackColor = Color.Black;
			this.picChart.Location = new Point(15, 21);
			this.picChart.Name = "picChart";
			this.picChart.Size = new Size(297, 134);
			this.picChart.TabIndex = 0;
			this.picChart.TabStop = false;
			//
			//GroupBox3
			//
			this.GroupBox3.Controls.Add(this.lblFree);
			this.GroupBox3.Controls.Add(this.lblUsed);
			this.GroupBox3.Controls.Add(this.lblTotal);
			this.GroupBox3.Controls.Add(this.Label3);
			this.GroupBox3.Controls.Add(this.Label2);
			this.GroupBox3.Controls.Add(this.Label1);
			this.GroupBox3.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.GroupBox3.Location = new Point(3, 180);
			this.GroupBox3.Name = "GroupBox3";
			this.GroupBox3.Size = new Size(151, 85);
			this.GroupBox3.TabIndex = 2;
			this.GroupBox3.TabStop = false;
			this.GroupBox3.Text = "Dynamic  Memory (Bytes)";
			//
			//lblFree
			//
			this.lblFree.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblFree.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblFree.Location = new Point(92, 63);
			this.lblFree.Name = "lblFree";
			this.lblFree.RightToLeft = RightToLeft.Yes;
			this.lblFree.Size = new Size(53, 13);
			this.lblFree.TabIndex = 5;
			this.lblFree.Text = "2000";
			this.lblFree.TextAlign = ContentAlignment.MiddleRight;
			//
			//lblUsed
			//
			this.lblUsed.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblUsed.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblUsed.Location = new Point(92, 40);
			this.lblUsed.Name = "lblUsed";
			this.lblUsed.RightToLeft = RightToLeft.Yes;
			this.lblUsed.Size = new Size(53, 13);
			this.lblUsed.TabIndex = 4;
			this.lblUsed.Text = "2000";
			this.lblUsed.TextAlign = ContentAlignment.MiddleRight;
			//
			//lblTotal
			//
			this.lblTotal.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblTotal.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblTotal.Location = new Point(92, 19);
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.RightToLeft = RightToLeft.Yes;
			this.lblTotal.Size = new Size(53, 13);
			this.lblTotal.TabIndex = 3;
			this.lblTotal.Text = "2000";
			this.lblTotal.TextAlign = ContentAlignment.MiddleRight;
			//
			//Label3
			//
			this.Label3.AutoSize = true;
			this.Label3.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label3.Location = new Point(6, 63);
			this.Label3.Name = "Label3";
			this.Label3.Size = new Size(29, 13);
			this.Label3.TabIndex = 2;
			this.Label3.Text = "Free";
			//
			//Label2
			//
			this.Label2.AutoSize = true;
			this.Label2.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label2.Location = new Point(6, 40);
			this.Label2.Name = "Label2";
			this.Label2.Size = new Size(33, 13);
			this.Label2.TabIndex = 1;
			this.Label2.Text = "Used";
			//
			//Label1
			//
			this.Label1.AutoSize = true;
			this.Label1.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label1.Location = new Point(6, 19);
			this.Label1.Name = "Label1";
			this.Label1.Size = new Size(32, 13);
			this.Label1.TabIndex = 0;
			this.Label1.Text = "Total";
			this.Label1.TextAlign = ContentAlignment.MiddleLeft;
			//
			//GroupBox4
			//
			this.GroupBox4.Controls.Add(this.lblFreeObjects);
			this.GroupBox4.Controls.Add(this.lblUsedObjects);
			this.GroupBox4.Controls.Add(this.lblTotalObjects);
			this.GroupBox4.Controls.Add(this.Label7);
			this.GroupBox4.Controls.Add(this.Label8);
			this.GroupBox4.Controls.Add(this.Label9);
			this.GroupBox4.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.GroupBox4.Location = new Point(160, 180);
			this.GroupBox4.Name = "GroupBox4";
			this.GroupBox4.Size = new Size(151, 85);
			this.GroupBox4.TabIndex = 6;
			this.GroupBox4.TabStop = false;
			this.GroupBox4.Text = "Object References";
			//
			//lblFreeObjects
			//
			this.lblFreeObjects.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblFreeObjects.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblFreeObjects.Location = new Point(92, 63);
			this.lblFreeObjects.Name = "lblFreeObjects";
			this.lblFreeObjects.RightToLeft = RightToLeft.Yes;
			this.lblFreeObjects.Size = new Size(53, 13);
			this.lblFreeObjects.TabIndex = 5;
			this.lblFreeObjects.Text = "99";
			this.lblFreeObjects.TextAlign = ContentAlignment.MiddleRight;
			//
			//lblUsedObjects
			//
			this.lblUsedObjects.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblUsedObjects.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblUsedObjects.Location = new Point(92, 40);
			this.lblUsedObjects.Name = "lblUsedObjects";
			this.lblUsedObjects.RightToLeft = RightToLeft.Yes;
			this.lblUsedObjects.Size = new Size(53, 13);
			this.lblUsedObjects.TabIndex = 4;
			this.lblUsedObjects.Text = "26";
			this.lblUsedObjects.TextAlign = ContentAlignment.MiddleRight;
			//
			//lblTotalObjects
			//
			this.lblTotalObjects.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblTotalObjects.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblTotalObjects.Location = new Point(92, 19);
			this.lblTotalObjects.Name = "lblTotalObjects";
			this.lblTotalObjects.RightToLeft = RightToLeft.Yes;
			this.lblTotalObjects.Size = new Size(53, 13);
			this.lblTotalObjects.TabIndex = 3;
			this.lblTotalObjects.Text = "125";
			this.lblTotalObjects.TextAlign = ContentAlignment.MiddleRight;
			//
			//Label7
			//
			this.Label7.AutoSize = true;
			this.Label7.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label7.Location = new Point(6, 63);
			this.Label7.Name = "Label7";
			this.Label7.Size = new Size(29, 13);
			this.Label7.TabIndex = 2;
			this.Label7.Text = "Free";
			//
			//Label8
			//
			this.Label8.AutoSize = true;
			this.Label8.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label8.Location = new Point(6, 40);
			this.Label8.Name = "Label8";
			this.Label8.Size = new Size(33, 13);
			this.Label8.TabIndex = 1;
			this.Label8.Text = "Used";
			//
			//Label9
			//
			this.Label9.AutoSize = true;
			this.Label9.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label9.Location = new Point(6, 19);
			this.Label9.Name = "Label9";
			this.Label9.Size = new Size(32, 13);
			this.Label9.TabIndex = 0;
			this.Label9.Text = "Total";
			this.Label9.TextAlign = ContentAlignment.MiddleLeft;
			//
			//LornedexPerformance
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.GroupBox4);
			this.Controls.Add(this.GroupBox3);
			this.Controls.Add(this.GroupBox2);
			this.Controls.Add(this.GroupBox1);
			this.Name = "LornedexPerformance";
			this.Size = new Size(440, 271);
			this.GroupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.picMemory).EndInit();
			this.GroupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.picChart).EndInit();
			this.GroupBox3.ResumeLayout(false);
			this.GroupBox3.PerformLayout();
			this.GroupBox4.ResumeLayout(false);
			this.GroupBox4.PerformLayout();
			this.ResumeLayout(false);
		}
		private int theMemory;
		private int theMaxMemory;
		private Image bar;
		private ArrayList samples;
		private long lastElapsed;
		private bool refreshingChart = false;
		private bool refreshingMemory = false;
		private int maxObjects;
		private int referencesBase;
		private com.solvaria.interfaces.IDebugee debugee;
		private int[] ramBuffer;

		class History
		{
			public int memory;
			public long clock;

			public History(int memory, int clock)
			{
				this.memory = memory;
				this.clock = clock;
			}

			public void update(int memory, int clock)
			{
				this.memory = memory;
				this.clock = clock;
			}
		}

		public void Initialise(com.solvaria.interfaces.IDebugee debugee, int maxMemory, int maxObjects, int referencesBase)
		{
			this.theMaxMemory = maxMemory;
			this.debugee = debugee;
			this.maxObjects = maxObjects;
			this.referencesBase = referencesBase;
			ramBuffer = new int[2 * maxObjects + 1];

			bar = utils.getEmbeddedBitmap("DebugViewer.BAR.bmp");

			samples = new ArrayList();
		}

		public void Memory(int value, long elapsedClock)
		{
			int elapsedSample = (int)(elapsedClock - lastElapsed);
			if (elapsedSample < 0)
				samples = new ArrayList();

			lastElapsed = elapsedClock;

			lock (samples)
			{
				if (elapsedSample < 20)
				{
					if (samples.Count == 0)
					{
						samples.Insert(0, new History(value, (int)elapsedClock));
					}
					else
					{
						((History)samples[0]).update(value, (int)elapsedClock);
					}
				}
				else
				{
					samples.Insert(0, new History(value, (int)elapsedClock));
				}
			}

			this.theMemory = value;



			if (!refreshingChart && !refreshingMemory)
			{
				refreshingMemory = true;
				refreshingChart = true;
				new Thread(new ThreadStart(this.refreshRunner)).Start();
			}
		}

		private void refreshRunner()
		{
			Thread.Sleep(200);
			doRefresh();
		}

		public delegate void doRefreshCallback();

		private void doRefresh()
		{
			if (this.picMemory.InvokeRequired)
			{
				doRefreshCallback c = new doRefreshCallback(doRefresh);
				this.picMemory.Invoke(c);
				return;
			}

			this.picMemory.Refresh();
			this.picChart.Refresh();

			this.lblTotal.Text = theMaxMemory.ToString() + "\r\n";
			this.lblUsed.Text = theMemory.ToString() + "\r\n";
			this.lblFree.Text = ((theMaxMemory - theMemory)).ToString() + "\r\n";

			debugee.getRAM(ramBuffer, referencesBase, 2 * maxObjects);

			lblTotalObjects.Text = maxObjects.ToString();
			int used = 0;
			for (int i = 0; i <= maxObjects; i += 1)
			{
				if ((ramBuffer[2 * i] & 0xf) != 0)
					used += 1;
			}
			lblUsedObjects.Text = used.ToString();
			lblFreeObjects.Text = (maxObjects - used).ToString();

		}

		private void drawMemory(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(Color.Black);

			int max = this.picMemory.Height - 30;
			int theMaxBars = (int)Math.Round((this.picMemory.Height - 35) / 3.0);
			int memBars = (int)Math.Round(theMaxBars * this.theMemory / (double)this.theMaxMemory);

			int lastBar = theMaxBars - 1;
			int barWidth = bar.Width;
			int bar_x = 8;

			System.Drawing.Font f = new System.Drawing.Font("Tahoma", 8);
			string s = ((int)Math.Round((100 * this.theMemory) / (double)this.theMaxMemory)).ToString();
			e.Graphics.DrawString(s + " %", f, Brushes.Lime, 30 - s.Length * 5, max + 7);

			for (int i = 0; i <= lastBar; i += 1)
			{
				if (i < memBars)
				{
					e.Graphics.FillRectangle(Brushes.Lime, bar_x + 10, max + 1, 16, 2);
					e.Graphics.FillRectangle(Brushes.Lime, bar_x + 27, max + 1, 16, 2);
				}
				else
				{
					e.Graphics.DrawImage(bar, bar_x + 10, max, barWidth, 3);
				}

				max -= 3;
			}


			this.refreshingMemory = false;

		}

		private void LornedexPerformance_Load(object sender, EventArgs e)
		{
		}

		private void Resized(object sender, EventArgs e)
		{
			this.GroupBox2.Width = this.Width - this.GroupBox2.Left - 3;
			this.picChart.Left = 10;
			this.picChart.Width = this.GroupBox2.Width - 20;
		}

		private void drawChart(object sender, PaintEventArgs e)
		{
			ArrayList samplesClone;
			lock (samples)
			{
				samplesClone = (ArrayList)(samples.Clone());
			}

			if (samplesClone.Count > 0)
			{
				History current = (History)(samples[0]);

				const int step = 10000;

				int w = picChart.Width;
				int h = picChart.Height;
				int offset = (int)(current.clock % (12 * step));
				int fromX = 0;
				int fromY = (int)Math.Round(h * current.memory / (double)theMaxMemory);

				for (int x = (int)Math.Round(w - offset / (double)step); x > 0; x -= 12)
				{
					e.Graphics.DrawLine(Pens.Green, x, 0, x, h);
				}

				for (int y = 10; y <= h; y += 12)
				{
					e.Graphics.DrawLine(Pens.Green, 0, y, w, y);
				}

				foreach (History sample in samplesClone)
				{
					int x = (int)Math.Round((current.clock - sample.clock) / (double)step);
					int y = (int)Math.Round(h * sample.memory / (double)theMaxMemory);
					e.Graphics.DrawLine(Pens.Lime, w - fromX, h - fromY, w - x, h - y);

					fromX = x;
					fromY = y;
				}

				this.refreshingChart = false;
			}

		}

		private void Label4_Click(object sender, EventArgs e)
		{
		}

	}
}
