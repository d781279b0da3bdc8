using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace DebugViewer
{
	public partial class DebugViewCtrl
	{
		private IContainer components;

		[AccessedThroughProperty("ImageList1")]
		private System.Windows.Forms.ImageList _ImageList1;
		[AccessedThroughProperty("TabPage1")]
		private System.Windows.Forms.TabPage _TabPage1;
		[AccessedThroughProperty("TabPage2")]
		private System.Windows.Forms.TabPage _TabPage2;
		[AccessedThroughProperty("DebugViewTab1")]
		private DebugViewer.DebugViewTab _DebugViewTab1;
		[AccessedThroughProperty("TreeViewImages")]
		private System.Windows.Forms.ImageList _TreeViewImages;
		[AccessedThroughProperty("ToolTip1")]
		private System.Windows.Forms.ToolTip _ToolTip1;

		// UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
					components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		// Required by the Windows Form Designer
		// Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DebugViewCtrl));
			this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
			this.TabPage1 = new System.Windows.Forms.TabPage();
			this.TabPage2 = new System.Windows.Forms.TabPage();
			this.TreeViewImages = new System.Windows.Forms.ImageList(this.components);
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);

			this.DebugViewTab1 = new DebugViewTab();
			this.SuspendLayout();
			//
			//ImageList1
			//
			this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
			this.ImageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.ImageList1.Images.SetKeyName(0, "LocalVariables.bmp");
			this.ImageList1.Images.SetKeyName(1, "immediate.bmp");
			this.ImageList1.Images.SetKeyName(2, "errorList.bmp");
			this.ImageList1.Images.SetKeyName(3, "UnitTests.bmp");
			this.ImageList1.Images.SetKeyName(4, "Watch.bmp");
			this.ImageList1.Images.SetKeyName(5, "FileRegisters.bmp");
			this.ImageList1.Images.SetKeyName(6, "SFR.bmp");
			this.ImageList1.Images.SetKeyName(7, "UpArrow.bmp");
			this.ImageList1.Images.SetKeyName(8, "DownArrow.bmp");
			this.ImageList1.Images.SetKeyName(9, "Tree_Xml.bmp");
			this.ImageList1.Images.SetKeyName(10, "Performance.bmp");
			this.ImageList1.Images.SetKeyName(11, "Console.png");
			//
			//TabPage1
			//
			this.TabPage1.Location = new System.Drawing.Point(4, 19);
			this.TabPage1.Name = "TabPage1";
			this.TabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.TabPage1.Size = new System.Drawing.Size(192, 77);
			this.TabPage1.TabIndex = 0;
			this.TabPage1.Text = "TabPage1";
			this.TabPage1.UseVisualStyleBackColor = true;
			//
			//TabPage2
			//
			this.TabPage2.Location = new System.Drawing.Point(4, 19);
			this.TabPage2.Name = "TabPage2";
			this.TabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.TabPage2.Size = new System.Drawing.Size(192, 77);
			this.TabPage2.TabIndex = 1;
			this.TabPage2.Text = "TabPage2";
			this.TabPage2.UseVisualStyleBackColor = true;
			//
			//TreeViewImages
			//
			this.TreeViewImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeViewImages.ImageStream")));
			this.TreeViewImages.TransparentColor = System.Drawing.Color.Magenta;
			this.TreeViewImages.Images.SetKeyName(0, "LocalVariable.bmp");
			this.TreeViewImages.Images.SetKeyName(1, "Class.bmp");
            //
            //DebugViewTab1
            //
            this.DebugViewTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DebugViewTab1.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DebugViewTab1.ImageList = this.ImageList1;
			this.DebugViewTab1.ItemSize = new System.Drawing.Size(0, 18);
			this.DebugViewTab1.Location = new System.Drawing.Point(0, 0);
			this.DebugViewTab1.Name = "DebugViewTab1";
			this.DebugViewTab1.Padding = new System.Drawing.Point(9, 0);
			this.DebugViewTab1.SelectedIndex = 0;
			this.DebugViewTab1.Size = new System.Drawing.Size(462, 462);
			this.DebugViewTab1.TabIndex = 0;
            //
			//DebugViewCtrl
			//
			this.Controls.Add(this.DebugViewTab1);
			this.Name = "DebugViewCtrl";
			this.Size = new System.Drawing.Size(462, 462);
			this.ResumeLayout(false);

		}

		internal virtual System.Windows.Forms.ImageList ImageList1
		{
			get
			{
				return this._ImageList1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ImageList1 = value;
			}
		}
		internal virtual System.Windows.Forms.TabPage TabPage1
		{
			get
			{
				return this._TabPage1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TabPage1 = value;
			}
		}
		internal virtual System.Windows.Forms.TabPage TabPage2
		{
			get
			{
				return this._TabPage2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TabPage2 = value;
			}
		}
		internal virtual DebugViewer.DebugViewTab DebugViewTab1
		{
			get
			{
				return this._DebugViewTab1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler val = this.DebugViewTab1_SelectedIndexChanged;
				if (this._DebugViewTab1 != null) {
					this._DebugViewTab1.SelectedIndexChanged -= val;
				}

				this._DebugViewTab1 = value;
				if (this._DebugViewTab1 != null) {
					this._DebugViewTab1.SelectedIndexChanged += val;
				}
			}
		}
        internal virtual System.Windows.Forms.ImageList TreeViewImages
		{
			get
			{
				return this._TreeViewImages;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TreeViewImages = value;
			}
		}
		internal virtual System.Windows.Forms.ToolTip ToolTip1
		{
			get
			{
				return this._ToolTip1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ToolTip1 = value;
			}
        }
    }
}
