#pragma warning disable CS0108, CS0114
namespace belnonor.componentImpl.PICMICROS
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class PicMicroTestBench : global::System.Windows.Forms.Form
    {

        //Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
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
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.Button1 = new global::System.Windows.Forms.Button();
            this.Button2 = new global::System.Windows.Forms.Button();
            this.Button3 = new global::System.Windows.Forms.Button();
            this.Button4 = new global::System.Windows.Forms.Button();
            this.lstLOG = new global::System.Windows.Forms.ListBox();
            this.pass = new global::System.Windows.Forms.ProgressBar();
            this.fail = new global::System.Windows.Forms.ProgressBar();
            this.Label1 = new global::System.Windows.Forms.Label();
            this.Label2 = new global::System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //Button1
            //
            this.Button1.Location = new global::System.Drawing.Point(217, 328);
            this.Button1.Name = "Button1";
            this.Button1.Size = new global::System.Drawing.Size(99, 48);
            this.Button1.TabIndex = 0;
            this.Button1.Text = "GO";
            this.Button1.UseVisualStyleBackColor = true;
            //
            //Button2
            //
            this.Button2.Location = new global::System.Drawing.Point(6, 325);
            this.Button2.Name = "Button2";
            this.Button2.Size = new global::System.Drawing.Size(104, 51);
            this.Button2.TabIndex = 1;
            this.Button2.Text = "Performance";
            this.Button2.UseVisualStyleBackColor = true;
            //
            //Button3
            //
            this.Button3.Location = new global::System.Drawing.Point(116, 328);
            this.Button3.Name = "Button3";
            this.Button3.Size = new global::System.Drawing.Size(95, 48);
            this.Button3.TabIndex = 2;
            this.Button3.Text = "Launching MPLAB";
            this.Button3.UseVisualStyleBackColor = true;
            //
            //Button4
            //
            this.Button4.Location = new global::System.Drawing.Point(6, 5);
            this.Button4.Name = "Button4";
            this.Button4.Size = new global::System.Drawing.Size(130, 32);
            this.Button4.TabIndex = 3;
            this.Button4.Text = "Gen Samples";
            this.Button4.UseVisualStyleBackColor = true;
            //
            //lstLOG
            //
            this.lstLOG.FormattingEnabled = true;
            this.lstLOG.Location = new global::System.Drawing.Point(6, 43);
            this.lstLOG.Name = "lstLOG";
            this.lstLOG.Size = new global::System.Drawing.Size(350, 173);
            this.lstLOG.TabIndex = 4;
            //
            //pass
            //
            this.pass.ForeColor = global::System.Drawing.Color.Lime;
            this.pass.Location = new global::System.Drawing.Point(6, 242);
            this.pass.Name = "pass";
            this.pass.Size = new global::System.Drawing.Size(350, 21);
            this.pass.TabIndex = 5;
            //
            //fail
            //
            this.fail.ForeColor = global::System.Drawing.Color.Red;
            this.fail.Location = new global::System.Drawing.Point(6, 279);
            this.fail.Name = "fail";
            this.fail.Size = new global::System.Drawing.Size(350, 21);
            this.fail.TabIndex = 6;
            //
            //Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Location = new global::System.Drawing.Point(3, 226);
            this.Label1.Name = "Label1";
            this.Label1.Size = new global::System.Drawing.Size(30, 13);
            this.Label1.TabIndex = 7;
            this.Label1.Text = "Pass";
            //
            //Label2
            //
            this.Label2.AutoSize = true;
            this.Label2.Location = new global::System.Drawing.Point(3, 263);
            this.Label2.Name = "Label2";
            this.Label2.Size = new global::System.Drawing.Size(23, 13);
            this.Label2.TabIndex = 8;
            this.Label2.Text = "Fail";
            //
            //PicMicroTestBench
            //
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(567, 388);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.fail);
            this.Controls.Add(this.pass);
            this.Controls.Add(this.lstLOG);
            this.Controls.Add(this.Button4);
            this.Controls.Add(this.Button3);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Button1);
            this.Name = "PicMicroTestBench";
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("Button1")]
        private global::System.Windows.Forms.Button _Button1;

        internal virtual global::System.Windows.Forms.Button Button1
        {
            get
            {
                return _Button1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler obj = Button1_Click;
                var tmp = _Button1;
                if (tmp != null)
                    tmp.Click -= obj;
                _Button1 = value;
                tmp = _Button1;
                if (tmp != null)
                    tmp.Click += obj;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("Button2")]
        private global::System.Windows.Forms.Button _Button2;

        internal virtual global::System.Windows.Forms.Button Button2
        {
            get
            {
                return _Button2;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler obj = Button2_Click;
                var tmp = _Button2;
                if (tmp != null)
                    tmp.Click -= obj;
                _Button2 = value;
                tmp = _Button2;
                if (tmp != null)
                    tmp.Click += obj;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("Button3")]
        private global::System.Windows.Forms.Button _Button3;

        internal virtual global::System.Windows.Forms.Button Button3
        {
            get
            {
                return _Button3;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler obj = Button3_Click;
                var tmp = _Button3;
                if (tmp != null)
                    tmp.Click -= obj;
                _Button3 = value;
                tmp = _Button3;
                if (tmp != null)
                    tmp.Click += obj;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("Button4")]
        private global::System.Windows.Forms.Button _Button4;

        internal virtual global::System.Windows.Forms.Button Button4
        {
            get
            {
                return _Button4;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler obj = Button4_Click;
                var tmp = _Button4;
                if (tmp != null)
                    tmp.Click -= obj;
                _Button4 = value;
                tmp = _Button4;
                if (tmp != null)
                    tmp.Click += obj;
            }
        }

        internal virtual global::System.Windows.Forms.ListBox lstLOG { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        internal virtual global::System.Windows.Forms.ProgressBar pass { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        internal virtual global::System.Windows.Forms.ProgressBar fail { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        internal virtual global::System.Windows.Forms.Label Label1 { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        internal virtual global::System.Windows.Forms.Label Label2 { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }
    }
}
