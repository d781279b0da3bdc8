/*
 * A Windows Forms window whose left group box, "Component Interface", holds two drop-downs, a text
 * box and a nested "Pin" group with Name and Number text boxes and "<<Previous" and "Next >>"
 * buttons. To the right is a fixed preview made of labels and a thin picture box. A static
 * DefInstance property hands out one shared window and makes a new one when there is none or the
 * old one was disposed. The constructor registers itself as that shared window before
 * InitializeComponent builds the layout. Every control is reached through a property with a
 * synchronized setter, and two Visual Basic compatibility arrays group the buttons and three
 * labels by index.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
    public class frmInterfaceEditor : Form
    {
        /// <summary>
        /// Returns the shared window and builds a new one when the stored reference is null or
        /// disposed. Assigning the property replaces the stored window, and assigning null makes
        /// the next read create a fresh one.
        /// </summary>
        public static frmInterfaceEditor DefInstance
        {
            get
            {
                if (m_vb6FormDefInstance == null || m_vb6FormDefInstance.IsDisposed)
                {
                    // With this flag set, a constructor that finds the field null stores itself
                    // before InitializeComponent runs. Any read of DefInstance during construction
                    // then returns the window being built instead of starting another constructor.
                    // The getter stores the result again afterwards, which also covers the
                    // disposed case, where the field was not null.
                    m_InitializingDefInstance = true;
                    m_vb6FormDefInstance = new frmInterfaceEditor();
                    m_InitializingDefInstance = false;
                }
                return m_vb6FormDefInstance;
            }
            set
            {
                m_vb6FormDefInstance = value;
            }
        }

        /// <summary>
        /// Every control property follows this pattern. The getter reads the field without a lock.
        /// The setter is marked Synchronized, so assignments lock on this form instance.
        /// </summary>
        public virtual System.Windows.Forms.ComboBox Combo2
        {
            get
            {
                return this._Combo2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Combo2 = value;
            }
        }

        public virtual System.Windows.Forms.ComboBox Combo1
        {
            get
            {
                return this._Combo1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Combo1 = value;
            }
        }

        public virtual System.Windows.Forms.Button _Command1_1
        {
            get
            {
                return this.__Command1_1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this.__Command1_1 = value;
            }
        }

        public virtual System.Windows.Forms.Button _Command1_0
        {
            get
            {
                return this.__Command1_0;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this.__Command1_0 = value;
            }
        }

        public virtual System.Windows.Forms.TextBox Text3
        {
            get
            {
                return this._Text3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Text3 = value;
            }
        }

        public virtual System.Windows.Forms.TextBox Text2
        {
            get
            {
                return this._Text2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Text2 = value;
            }
        }

        public virtual System.Windows.Forms.Label Label6
        {
            get
            {
                return this._Label6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label6 = value;
            }
        }

        public virtual System.Windows.Forms.Label Label5
        {
            get
            {
                return this._Label5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label5 = value;
            }
        }

        public virtual System.Windows.Forms.GroupBox Frame2
        {
            get
            {
                return this._Frame2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Frame2 = value;
            }
        }

        public virtual System.Windows.Forms.TextBox Text1
        {
            get
            {
                return this._Text1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Text1 = value;
            }
        }

        public virtual System.Windows.Forms.Label _Label4_2
        {
            get
            {
                return this.__Label4_2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this.__Label4_2 = value;
            }
        }

        public virtual System.Windows.Forms.Label _Label4_1
        {
            get
            {
                return this.__Label4_1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this.__Label4_1 = value;
            }
        }

        public virtual System.Windows.Forms.Label _Label4_0
        {
            get
            {
                return this.__Label4_0;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this.__Label4_0 = value;
            }
        }

        public virtual System.Windows.Forms.GroupBox Frame1
        {
            get
            {
                return this._Frame1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Frame1 = value;
            }
        }

        public virtual System.Windows.Forms.PictureBox Picture1
        {
            get
            {
                return this._Picture1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Picture1 = value;
            }
        }

        public virtual System.Windows.Forms.Label Label2
        {
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label2 = value;
            }
        }

        public virtual System.Windows.Forms.Label Shape1
        {
            get
            {
                return this._Shape1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Shape1 = value;
            }
        }

        public virtual System.Windows.Forms.Label Label3
        {
            get
            {
                return this._Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label3 = value;
            }
        }

        public virtual System.Windows.Forms.Label Label1
        {
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        /// <summary>
        /// Indexes come from the SetIndex calls in InitializeComponent: 0 is "Next &gt;&gt;" and 1
        /// is "&lt;&lt;Previous". Both buttons sit inside Frame2.
        /// </summary>
        public virtual Microsoft.VisualBasic.Compatibility.VB6.ButtonArray Command1
        {
            get
            {
                return this._Command1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Command1 = value;
            }
        }

        /// <summary>
        /// Indexes come from InitializeComponent: 0 is "Rows", 1 is "Footprint" and 2 is "Graphic".
        /// All three labels sit directly in Frame1.
        /// </summary>
        public virtual Microsoft.VisualBasic.Compatibility.VB6.LabelArray Label4
        {
            get
            {
                return this._Label4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label4 = value;
            }
        }

        /// <summary>
        /// The null check covers a form whose InitializeComponent never got to create the
        /// container. Disposing the container releases ToolTip1 and both control arrays, which were
        /// all created with it. The base call then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && !object.ReferenceEquals(this.components, null))
            {
                this.components.Dispose();
            }
            base.Dispose(Disposing);
        }

        /// <summary>
        /// Registration happens only when no shared window is stored yet. The getter's flag decides
        /// the first branch. Otherwise the window registers itself only when this form class
        /// declares the assembly's entry point.
        /// </summary>
        public frmInterfaceEditor()
        {
            if (object.ReferenceEquals(frmInterfaceEditor.m_vb6FormDefInstance, null))
            {
                if (frmInterfaceEditor.m_InitializingDefInstance)
                {
                    frmInterfaceEditor.m_vb6FormDefInstance = this;
                }
                else
                {
                    try
                    {
                        // EntryPoint is null when the executing assembly has no entry point, and
                        // the resulting exception is caught below. In that case the form is built
                        // but not registered.
                        if (Assembly.GetExecutingAssembly().EntryPoint.DeclaringType.Equals(base.GetType()))
                        {
                            frmInterfaceEditor.m_vb6FormDefInstance = this;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Setting and then clearing the Visual Basic error state swallows the
                        // failure. The form is not registered, but construction still goes on.
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }
                }
            }
            // This runs after registration, so a constructor that registered itself has already
            // stored the reference when the controls are built.
            this.InitializeComponent();
        }

        /// <summary>
        /// Locations are relative to each parent. Frame2's children sit inside Frame2, which is at
        /// (4,216) inside Frame1. In the preview, Shape1 is a bordered light-green box at (300,20),
        /// 241 by 305. Picture1 is a 45 by 2 black line at (256,40) that reaches one pixel into it.
        /// Controls added earlier are drawn on top, so adding Shape1 before Picture1, Label2 and Label3
        /// would cover them. The SetIndex calls must stay between BeginInit and EndInit.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            new ResourceManager(typeof(frmInterfaceEditor));
            this.components = new Container();
            this.ToolTip1 = new ToolTip(this.components);
            this.ToolTip1.Active = true;
            this.Frame1 = new GroupBox();
            this.Combo2 = new System.Windows.Forms.ComboBox();
            this.Combo1 = new System.Windows.Forms.ComboBox();
            this.Frame2 = new GroupBox();
            this._Command1_1 = new System.Windows.Forms.Button();
            this._Command1_0 = new System.Windows.Forms.Button();
            this.Text3 = new System.Windows.Forms.TextBox();
            this.Text2 = new System.Windows.Forms.TextBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.Label5 = new System.Windows.Forms.Label();
            this.Text1 = new System.Windows.Forms.TextBox();
            this._Label4_2 = new System.Windows.Forms.Label();
            this._Label4_1 = new System.Windows.Forms.Label();
            this._Label4_0 = new System.Windows.Forms.Label();
            this.Picture1 = new System.Windows.Forms.PictureBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.Shape1 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.Command1 = new Microsoft.VisualBasic.Compatibility.VB6.ButtonArray(this.components);
            this.Label4 = new Microsoft.VisualBasic.Compatibility.VB6.LabelArray(this.components);
            ((ISupportInitialize)this.Command1).BeginInit();
            ((ISupportInitialize)this.Label4).BeginInit();
            this.BackColor = Color.FromArgb(255, 255, 192);
            this.Text = "Form1";
            this.ClientSize = new Size(617, 409);
            this.Location = new Point(4, 23);
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            this.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.AutoScaleBaseSize = new Size(5, 13);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.ControlBox = true;
            this.Enabled = true;
            this.KeyPreview = false;
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Cursor = Cursors.Default;
            this.RightToLeft = RightToLeft.No;
            this.ShowInTaskbar = true;
            this.HelpButton = false;
            this.WindowState = FormWindowState.Normal;
            this.Name = "frmInterfaceEditor";
            this.Frame1.Text = "Component Interface";
            this.Frame1.Size = new Size(225, 405);
            this.Frame1.Location = new Point(0, 0);
            this.Frame1.TabIndex = 4;
            this.Frame1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Frame1.BackColor = SystemColors.Control;
            this.Frame1.Enabled = true;
            this.Frame1.ForeColor = SystemColors.ControlText;
            this.Frame1.RightToLeft = RightToLeft.No;
            this.Frame1.Visible = true;
            this.Frame1.Name = "Frame1";
            this.Combo2.Size = new Size(137, 21);
            this.Combo2.Location = new Point(76, 100);
            this.Combo2.TabIndex = 17;
            this.Combo2.Text = "Combo1";
            this.Combo2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Combo2.BackColor = SystemColors.Window;
            this.Combo2.CausesValidation = true;
            this.Combo2.Enabled = true;
            this.Combo2.ForeColor = SystemColors.WindowText;
            this.Combo2.IntegralHeight = true;
            this.Combo2.Cursor = Cursors.Default;
            this.Combo2.RightToLeft = RightToLeft.No;
            this.Combo2.Sorted = false;
            this.Combo2.DropDownStyle = ComboBoxStyle.DropDown;
            this.Combo2.TabStop = true;
            this.Combo2.Visible = true;
            this.Combo2.Name = "Combo2";
            this.Combo1.Size = new Size(137, 21);
            this.Combo1.Location = new Point(76, 72);
            this.Combo1.TabIndex = 15;
            this.Combo1.Text = "Combo1";
            this.Combo1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Combo1.BackColor = SystemColors.Window;
            this.Combo1.CausesValidation = true;
            this.Combo1.Enabled = true;
            this.Combo1.ForeColor = SystemColors.WindowText;
            this.Combo1.IntegralHeight = true;
            this.Combo1.Cursor = Cursors.Default;
            this.Combo1.RightToLeft = RightToLeft.No;
            this.Combo1.Sorted = false;
            this.Combo1.DropDownStyle = ComboBoxStyle.DropDown;
            this.Combo1.TabStop = true;
            this.Combo1.Visible = true;
            this.Combo1.Name = "Combo1";
            this.Frame2.Text = "Pin";
            this.Frame2.Size = new Size(209, 181);
            this.Frame2.Location = new Point(4, 216);
            this.Frame2.TabIndex = 7;
            this.Frame2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Frame2.BackColor = SystemColors.Control;
            this.Frame2.Enabled = true;
            this.Frame2.ForeColor = SystemColors.ControlText;
            this.Frame2.RightToLeft = RightToLeft.No;
            this.Frame2.Visible = true;
            this.Frame2.Name = "Frame2";
            this._Command1_1.TextAlign = ContentAlignment.MiddleCenter;
            this._Command1_1.Text = "<<Previous";
            this._Command1_1.Size = new Size(61, 17);
            this._Command1_1.Location = new Point(80, 156);
            this._Command1_1.TabIndex = 13;
            this._Command1_1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this._Command1_1.BackColor = SystemColors.Control;
            this._Command1_1.CausesValidation = true;
            this._Command1_1.Enabled = true;
            this._Command1_1.ForeColor = SystemColors.ControlText;
            this._Command1_1.Cursor = Cursors.Default;
            this._Command1_1.RightToLeft = RightToLeft.No;
            this._Command1_1.TabStop = true;
            this._Command1_1.Name = "_Command1_1";
            this._Command1_0.TextAlign = ContentAlignment.MiddleCenter;
            this._Command1_0.Text = "Next >>";
            this._Command1_0.Size = new Size(61, 17);
            this._Command1_0.Location = new Point(140, 156);
            this._Command1_0.TabIndex = 12;
            this._Command1_0.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this._Command1_0.BackColor = SystemColors.Control;
            this._Command1_0.CausesValidation = true;
            this._Command1_0.Enabled = true;
            this._Command1_0.ForeColor = SystemColors.ControlText;
            this._Command1_0.Cursor = Cursors.Default;
            this._Command1_0.RightToLeft = RightToLeft.No;
            this._Command1_0.TabStop = true;
            this._Command1_0.Name = "_Command1_0";
            this.Text3.AutoSize = false;
            this.Text3.Size = new Size(105, 21);
            this.Text3.Location = new Point(92, 44);
            this.Text3.TabIndex = 11;
            this.Text3.Text = "Text2";
            this.Text3.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Text3.AcceptsReturn = true;
            this.Text3.TextAlign = HorizontalAlignment.Left;
            this.Text3.BackColor = SystemColors.Window;
            this.Text3.CausesValidation = true;
            this.Text3.Enabled = true;
            this.Text3.ForeColor = SystemColors.WindowText;
            this.Text3.HideSelection = true;
            this.Text3.ReadOnly = false;
            this.Text3.MaxLength = 0;
            this.Text3.Cursor = Cursors.IBeam;
            this.Text3.Multiline = false;
            this.Text3.RightToLeft = RightToLeft.No;
            this.Text3.ScrollBars = ScrollBars.None;
            this.Text3.TabStop = true;
            this.Text3.Visible = true;
            this.Text3.BorderStyle = BorderStyle.Fixed3D;
            this.Text3.Name = "Text3";
            this.Text2.AutoSize = false;
            this.Text2.Size = new Size(105, 21);
            this.Text2.Location = new Point(92, 20);
            this.Text2.TabIndex = 8;
            this.Text2.Text = "Text2";
            this.Text2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Text2.AcceptsReturn = true;
            this.Text2.TextAlign = HorizontalAlignment.Left;
            this.Text2.BackColor = SystemColors.Window;
            this.Text2.CausesValidation = true;
            this.Text2.Enabled = true;
            this.Text2.ForeColor = SystemColors.WindowText;
            this.Text2.HideSelection = true;
            this.Text2.ReadOnly = false;
            this.Text2.MaxLength = 0;
            this.Text2.Cursor = Cursors.IBeam;
            this.Text2.Multiline = false;
            this.Text2.RightToLeft = RightToLeft.No;
            this.Text2.ScrollBars = ScrollBars.None;
            this.Text2.TabStop = true;
            this.Text2.Visible = true;
            this.Text2.BorderStyle = BorderStyle.Fixed3D;
            this.Text2.Name = "Text2";
            this.Label6.Text = "Number";
            this.Label6.Size = new Size(45, 17);
            this.Label6.Location = new Point(8, 48);
            this.Label6.TabIndex = 10;
            this.Label6.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label6.TextAlign = ContentAlignment.TopLeft;
            this.Label6.BackColor = SystemColors.Control;
            this.Label6.Enabled = true;
            this.Label6.ForeColor = SystemColors.ControlText;
            this.Label6.Cursor = Cursors.Default;
            this.Label6.RightToLeft = RightToLeft.No;
            this.Label6.UseMnemonic = true;
            this.Label6.Visible = true;
            this.Label6.AutoSize = false;
            this.Label6.BorderStyle = BorderStyle.None;
            this.Label6.Name = "Label6";
            this.Label5.Text = "Name";
            this.Label5.Size = new Size(69, 21);
            this.Label5.Location = new Point(8, 20);
            this.Label5.TabIndex = 9;
            this.Label5.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label5.TextAlign = ContentAlignment.TopLeft;
            this.Label5.BackColor = SystemColors.Control;
            this.Label5.Enabled = true;
            this.Label5.ForeColor = SystemColors.ControlText;
            this.Label5.Cursor = Cursors.Default;
            this.Label5.RightToLeft = RightToLeft.No;
            this.Label5.UseMnemonic = true;
            this.Label5.Visible = true;
            this.Label5.AutoSize = false;
            this.Label5.BorderStyle = BorderStyle.None;
            this.Label5.Name = "Label5";
            this.Text1.AutoSize = false;
            this.Text1.Size = new Size(53, 19);
            this.Text1.Location = new Point(76, 48);
            this.Text1.TabIndex = 5;
            this.Text1.Text = "Text1";
            this.Text1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Text1.AcceptsReturn = true;
            this.Text1.TextAlign = HorizontalAlignment.Left;
            this.Text1.BackColor = SystemColors.Window;
            this.Text1.CausesValidation = true;
            this.Text1.Enabled = true;
            this.Text1.ForeColor = SystemColors.WindowText;
            this.Text1.HideSelection = true;
            this.Text1.ReadOnly = false;
            this.Text1.MaxLength = 0;
            this.Text1.Cursor = Cursors.IBeam;
            this.Text1.Multiline = false;
            this.Text1.RightToLeft = RightToLeft.No;
            this.Text1.ScrollBars = ScrollBars.None;
            this.Text1.TabStop = true;
            this.Text1.Visible = true;
            this.Text1.BorderStyle = BorderStyle.Fixed3D;
            this.Text1.Name = "Text1";
            this._Label4_2.Text = "Graphic";
            this._Label4_2.Size = new Size(49, 17);
            this._Label4_2.Location = new Point(12, 104);
            this._Label4_2.TabIndex = 16;
            this._Label4_2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this._Label4_2.TextAlign = ContentAlignment.TopLeft;
            this._Label4_2.BackColor = SystemColors.Control;
            this._Label4_2.Enabled = true;
            this._Label4_2.ForeColor = SystemColors.ControlText;
            this._Label4_2.Cursor = Cursors.Default;
            this._Label4_2.RightToLeft = RightToLeft.No;
            this._Label4_2.UseMnemonic = true;
            this._Label4_2.Visible = true;
            this._Label4_2.AutoSize = false;
            this._Label4_2.BorderStyle = BorderStyle.None;
            this._Label4_2.Name = "_Label4_2";
            this._Label4_1.Text = "Footprint";
            this._Label4_1.Size = new Size(49, 17);
            this._Label4_1.Location = new Point(12, 76);
            this._Label4_1.TabIndex = 14;
            this._Label4_1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this._Label4_1.TextAlign = ContentAlignment.TopLeft;
            this._Label4_1.BackColor = SystemColors.Control;
            this._Label4_1.Enabled = true;
            this._Label4_1.ForeColor = SystemColors.ControlText;
            this._Label4_1.Cursor = Cursors.Default;
            this._Label4_1.RightToLeft = RightToLeft.No;
            this._Label4_1.UseMnemonic = true;
            this._Label4_1.Visible = true;
            this._Label4_1.AutoSize = false;
            this._Label4_1.BorderStyle = BorderStyle.None;
            this._Label4_1.Name = "_Label4_1";
            this._Label4_0.Text = "Rows";
            this._Label4_0.Size = new Size(49, 17);
            this._Label4_0.Location = new Point(12, 52);
            this._Label4_0.TabIndex = 6;
            this._Label4_0.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this._Label4_0.TextAlign = ContentAlignment.TopLeft;
            this._Label4_0.BackColor = SystemColors.Control;
            this._Label4_0.Enabled = true;
            this._Label4_0.ForeColor = SystemColors.ControlText;
            this._Label4_0.Cursor = Cursors.Default;
            this._Label4_0.RightToLeft = RightToLeft.No;
            this._Label4_0.UseMnemonic = true;
            this._Label4_0.Visible = true;
            this._Label4_0.AutoSize = false;
            this._Label4_0.BorderStyle = BorderStyle.None;
            this._Label4_0.Name = "_Label4_0";
            this.Picture1.BackColor = Color.Black;
            this.Picture1.Size = new Size(45, 2);
            this.Picture1.Location = new Point(256, 40);
            this.Picture1.TabIndex = 3;
            this.Picture1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Picture1.Dock = DockStyle.None;
            this.Picture1.CausesValidation = true;
            this.Picture1.Enabled = true;
            this.Picture1.ForeColor = SystemColors.ControlText;
            this.Picture1.Cursor = Cursors.Default;
            this.Picture1.RightToLeft = RightToLeft.No;
            this.Picture1.TabStop = true;
            this.Picture1.Visible = true;
            this.Picture1.SizeMode = PictureBoxSizeMode.Normal;
            this.Picture1.BorderStyle = BorderStyle.None;
            this.Picture1.Name = "Picture1";
            this.Label2.Text = "RB0";
            this.Label2.Size = new Size(93, 17);
            this.Label2.Location = new Point(304, 28);
            this.Label2.TabIndex = 2;
            this.Label2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label2.TextAlign = ContentAlignment.TopLeft;
            this.Label2.BackColor = SystemColors.Control;
            this.Label2.Enabled = true;
            this.Label2.ForeColor = SystemColors.ControlText;
            this.Label2.Cursor = Cursors.Default;
            this.Label2.RightToLeft = RightToLeft.No;
            this.Label2.UseMnemonic = true;
            this.Label2.Visible = true;
            this.Label2.AutoSize = false;
            this.Label2.BorderStyle = BorderStyle.None;
            this.Label2.Name = "Label2";
            this.Shape1.Size = new Size(241, 305);
            this.Shape1.Location = new Point(300, 20);
            this.Shape1.BackColor = Color.FromArgb(192, 255, 192);
            this.Shape1.BorderStyle = BorderStyle.FixedSingle;
            this.Shape1.Visible = true;
            this.Shape1.Name = "Shape1";
            this.Label3.Text = "RB0";
            this.Label3.Size = new Size(45, 17);
            this.Label3.Location = new Point(304, 36);
            this.Label3.TabIndex = 1;
            this.Label3.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label3.TextAlign = ContentAlignment.TopLeft;
            this.Label3.BackColor = SystemColors.Control;
            this.Label3.Enabled = true;
            this.Label3.ForeColor = SystemColors.ControlText;
            this.Label3.Cursor = Cursors.Default;
            this.Label3.RightToLeft = RightToLeft.No;
            this.Label3.UseMnemonic = true;
            this.Label3.Visible = true;
            this.Label3.AutoSize = false;
            this.Label3.BorderStyle = BorderStyle.None;
            this.Label3.Name = "Label3";
            this.Label1.Text = "7";
            this.Label1.Size = new Size(25, 17);
            this.Label1.Location = new Point(272, 24);
            this.Label1.TabIndex = 0;
            this.Label1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label1.TextAlign = ContentAlignment.TopLeft;
            this.Label1.BackColor = SystemColors.Control;
            this.Label1.Enabled = true;
            this.Label1.ForeColor = SystemColors.ControlText;
            this.Label1.Cursor = Cursors.Default;
            this.Label1.RightToLeft = RightToLeft.No;
            this.Label1.UseMnemonic = true;
            this.Label1.Visible = true;
            this.Label1.AutoSize = false;
            this.Label1.BorderStyle = BorderStyle.None;
            this.Label1.Name = "Label1";
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.Picture1);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Shape1);
            this.Controls.Add(this.Label1);
            this.Frame1.Controls.Add(this.Combo2);
            this.Frame1.Controls.Add(this.Combo1);
            this.Frame1.Controls.Add(this.Frame2);
            this.Frame1.Controls.Add(this.Text1);
            this.Frame1.Controls.Add(this._Label4_2);
            this.Frame1.Controls.Add(this._Label4_1);
            this.Frame1.Controls.Add(this._Label4_0);
            this.Frame2.Controls.Add(this._Command1_1);
            this.Frame2.Controls.Add(this._Command1_0);
            this.Frame2.Controls.Add(this.Text3);
            this.Frame2.Controls.Add(this.Text2);
            this.Frame2.Controls.Add(this.Label6);
            this.Frame2.Controls.Add(this.Label5);
            this.Command1.SetIndex(this._Command1_1, (short)1);
            this.Command1.SetIndex(this._Command1_0, (short)0);
            this.Label4.SetIndex(this._Label4_2, (short)2);
            this.Label4.SetIndex(this._Label4_1, (short)1);
            this.Label4.SetIndex(this._Label4_0, (short)0);
            ((ISupportInitialize)this.Label4).EndInit();
            ((ISupportInitialize)this.Command1).EndInit();
        }

        /// <summary>
        /// Owns ToolTip1 and the Command1 and Label4 arrays. Dispose releases it only when
        /// disposing is requested.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Created with the components container and set active in InitializeComponent.
        /// </summary>
        public ToolTip ToolTip1;

        /// <summary>
        /// Each backing field carries AccessedThroughProperty naming the property that wraps it.
        /// Code outside the property should assign through the property so the setter's lock
        /// applies.
        /// </summary>
        [AccessedThroughProperty("Combo2")]
        private System.Windows.Forms.ComboBox _Combo2;

        [AccessedThroughProperty("Combo1")]
        private System.Windows.Forms.ComboBox _Combo1;

        /// <summary>
        /// The doubled underscore comes from prefixing the property name _Command1_1. The three
        /// _Label4 fields follow the same pattern.
        /// </summary>
        [AccessedThroughProperty("_Command1_1")]
        private System.Windows.Forms.Button __Command1_1;

        [AccessedThroughProperty("_Command1_0")]
        private System.Windows.Forms.Button __Command1_0;

        [AccessedThroughProperty("Text3")]
        private System.Windows.Forms.TextBox _Text3;

        [AccessedThroughProperty("Text2")]
        private System.Windows.Forms.TextBox _Text2;

        [AccessedThroughProperty("Label6")]
        private System.Windows.Forms.Label _Label6;

        [AccessedThroughProperty("Label5")]
        private System.Windows.Forms.Label _Label5;

        [AccessedThroughProperty("Frame2")]
        private System.Windows.Forms.GroupBox _Frame2;

        [AccessedThroughProperty("Text1")]
        private System.Windows.Forms.TextBox _Text1;

        [AccessedThroughProperty("_Label4_2")]
        private System.Windows.Forms.Label __Label4_2;

        [AccessedThroughProperty("_Label4_1")]
        private System.Windows.Forms.Label __Label4_1;

        [AccessedThroughProperty("_Label4_0")]
        private System.Windows.Forms.Label __Label4_0;

        [AccessedThroughProperty("Frame1")]
        private System.Windows.Forms.GroupBox _Frame1;

        [AccessedThroughProperty("Picture1")]
        private System.Windows.Forms.PictureBox _Picture1;

        [AccessedThroughProperty("Label2")]
        private System.Windows.Forms.Label _Label2;

        /// <summary>
        /// Declared as a Label, but InitializeComponent gives it no text and uses it as the
        /// bordered light-green box behind the preview labels.
        /// </summary>
        [AccessedThroughProperty("Shape1")]
        private System.Windows.Forms.Label _Shape1;

        [AccessedThroughProperty("Label3")]
        private System.Windows.Forms.Label _Label3;

        [AccessedThroughProperty("Label1")]
        private System.Windows.Forms.Label _Label1;

        /// <summary>
        /// Filled only by the SetIndex calls, which must stay between BeginInit and EndInit.
        /// </summary>
        [AccessedThroughProperty("Command1")]
        private Microsoft.VisualBasic.Compatibility.VB6.ButtonArray _Command1;

        [AccessedThroughProperty("Label4")]
        private Microsoft.VisualBasic.Compatibility.VB6.LabelArray _Label4;

        /// <summary>
        /// Shared by every instance in the process. It is written only by the DefInstance getter
        /// and setter and by the constructor's registration branches.
        /// </summary>
        private static frmInterfaceEditor m_vb6FormDefInstance;

        /// <summary>
        /// True only while the DefInstance getter is running its own new frmInterfaceEditor call.
        /// At every other time it is false.
        /// </summary>
        private static bool m_InitializingDefInstance;
    }
}
