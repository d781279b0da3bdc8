#pragma warning disable CS1591

namespace BELNONOR.Languages.AnyEditor
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()] public partial class BELNONOREditor : global::System.Windows.Forms.UserControl
    {

        // UserControl overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private global::System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new global::System.ComponentModel.Container();
            this.SyntaxEdit1 = new global::VelneNo.Editor.SyntaxEdit(components);
            this.SuspendLayout();
            // 
            // SyntaxEdit1
            // 
            this.SyntaxEdit1.BackColor = global::System.Drawing.SystemColors.Window;
            this.SyntaxEdit1.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.SyntaxEdit1.Font = new global::System.Drawing.Font("Courier New", 10.0f);
            this.SyntaxEdit1.Location = new global::System.Drawing.Point(11, 11);
            this.SyntaxEdit1.Name = "SyntaxEdit1";
            this.SyntaxEdit1.Size = new global::System.Drawing.Size(330, 377);
            this.SyntaxEdit1.TabIndex = 1;
            this.SyntaxEdit1.Text = "";
            // 
            // BELNONOREditor
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SyntaxEdit1);
            this.Name = "BELNONOREditor";
            this.Size = new global::System.Drawing.Size(441, 413);
            this.ResumeLayout(false);
        }

        private global::VelneNo.Editor.SyntaxEdit _SyntaxEdit1;

        internal virtual global::VelneNo.Editor.SyntaxEdit SyntaxEdit1
        {
            get
            {
                return _SyntaxEdit1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler obj1 = new global::System.EventHandler(SyntaxEdit1_GotFocus);
                global::System.Windows.Forms.KeyEventHandler obj2 = new global::System.Windows.Forms.KeyEventHandler(SyntaxEdit1_KeyDown);
                global::System.Windows.Forms.KeyPressEventHandler obj3 = new global::System.Windows.Forms.KeyPressEventHandler(SyntaxEdit1_KeyPress);
                global::System.EventHandler obj4 = new global::System.EventHandler(SyntaxEdit1_Click);
                global::System.Windows.Forms.MouseEventHandler obj5 = new global::System.Windows.Forms.MouseEventHandler(SyntaxEdit1_MouseDown);
                global::System.Windows.Forms.MouseEventHandler obj6 = new global::System.Windows.Forms.MouseEventHandler(SyntaxEdit1_MouseUp);
                if (_SyntaxEdit1 is object)
                {
                    _SyntaxEdit1.GotFocus -= obj1;
                    _SyntaxEdit1.KeyDown -= obj2;
                    _SyntaxEdit1.KeyPress -= obj3;
                    _SyntaxEdit1.Click -= obj4;
                    _SyntaxEdit1.MouseDown -= obj5;
                    _SyntaxEdit1.MouseUp -= obj6;
                }

                _SyntaxEdit1 = value;
                if (_SyntaxEdit1 is object)
                {
                    _SyntaxEdit1.GotFocus += obj1;
                    _SyntaxEdit1.KeyDown += obj2;
                    _SyntaxEdit1.KeyPress += obj3;
                    _SyntaxEdit1.Click += obj4;
                    _SyntaxEdit1.MouseDown += obj5;
                    _SyntaxEdit1.MouseUp += obj6;
                }
            }
        }
    }
}
#pragma warning restore CS1591
