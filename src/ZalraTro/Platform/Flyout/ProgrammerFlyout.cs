/*
 * A borderless Windows Forms flyout shows device programming progress and flash usage, then
 * becomes a serial terminal. notifyMessage stores progress, queued status lines, a flash usage
 * string and a done flag in fields guarded by a lock on the form. A form timer copies those values
 * into the controls. Once done is seen, the timer opens a serial port using properties read from
 * the target. After that, each tick appends complete received lines to the list, and Send writes
 * typed text. Deactivation closes the port and the form.
 */
namespace ZalraTro.Platform.Flyout {
    public class ProgrammerFlyout : System.Windows.Forms.Form , com.solvaria.interfaces.IMessenger {
        
        private int _progress;
        
        private string _flash;
        
        private com.solvaria.interfaces.IDXComponentCallback _target;
        
        private System.IO.Ports.SerialPort _serialPort;
        
        /// <summary>
        /// Status lines wait here from notifyMessage until the next tick dequeues them all into the
        /// list.
        /// </summary>
        private System.Collections.Generic.Queue<string> _stdin = new System.Collections.Generic.Queue<string>();
        
        /// <summary>
        /// Holds the trailing partial line between serial reads. It starts null, and concatenating
        /// null with a string gives just the string.
        /// </summary>
        private string _buffer;
        
        /// <summary>
        /// Resolved on the first Send click and reused for every later send.
        /// </summary>
        private string _terminator;
        
        /// <summary>
        /// List count at the last scroll adjustment, so TopIndex moves only when the count changes.
        /// </summary>
        private int _lastCount;
        
        private bool _done;
        
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.ProgressBar progressFLASH;
        
        private System.Windows.Forms.Label lblFlash;
        
        private System.Windows.Forms.ProgressBar progressProgramming;
        
        private System.Windows.Forms.Label label2;
        
        private System.Windows.Forms.Label label3;
        
        private System.Windows.Forms.ListBox lstMessages;
        
        private System.Windows.Forms.TextBox txtMessage;
        
        private System.Windows.Forms.Button butSend;
        
        private System.Windows.Forms.Timer timer1;
        
        public ProgrammerFlyout(com.solvaria.interfaces.IDXComponentCallback target) : 
                base() {
            this.InitializeComponent();
            this._target = target;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            // The target's Tag must hold a Point, or this cast throws.
            this.Location = ((System.Drawing.Point)(target.Tag));
        }
        
        /// <summary>
        /// Clicking anywhere outside the flyout closes the terminal port and dismisses the form.
        /// </summary>
        private void ProgrammerFlyout_Deactivate(object sender, System.EventArgs e) {
            if ((this._serialPort != null)) {
                this._serialPort.Close();
            }
            this.Close();
        }
        
        /// <summary>
        /// Unknown message types are ignored. A "progress" message must parse as an integer,
        /// because the tick assigns it to a ProgressBar with the default 0 to 100 range.
        /// </summary>
        public void notifyMessage(string messageType, string msg) {
            lock (this) {
                if ((messageType == "progress")) {
                    this._progress = System.Int32.Parse(msg);
                }
                else {
                    if ((messageType == "status")) {
                        this._stdin.Enqueue(msg);
                    }
                    else {
                        if ((messageType == "flash")) {
                            this._flash = msg;
                        }
                        else {
                            // Done forces the bar to full and tells the next tick to try starting
                            // the terminal.
                            if ((messageType == "done")) {
                                this._progress = 100;
                                this._done = true;
                            }
                        }
                    }
                }
            }
        }
        
        private void timer1_Tick(object sender, System.EventArgs e) {
            lock (this) {
                // This runs under the same lock as notifyMessage, so progress and queued lines are
                // read consistently.
                this.progressProgramming.Value = this._progress;
                for (
                ; (this._stdin.Count > 0); 
                ) {
                    this.lstMessages.Items.Add(this._stdin.Dequeue());
                }
            }
            // The flash value is expected as "used:max". For example, "12288:32768" gives
            // 100*12288/32768 = 37 by integer division. A max of 0 throws on the division.
            if ((this._flash != null)) {
                string[] parts = this._flash.Split(':');
                int flash = System.Int32.Parse(parts[0]);
                int flashMax = System.Int32.Parse(parts[1]);
                int flashPercent = (((100 * flash)
                            / flashMax));
                this.progressFLASH.Value = flashPercent;
                this.lblFlash.Text = (((("Flash Utilization: " + flash) 
                            + (" of " + (flashMax + (" bytes ( " + (flashPercent + " % )")))))));
            }
            // The flag is cleared after one attempt, so the port is opened at most once per done
            // message.
            if (this._done) {
                string baud = this._target.getPropertyValue("Terminal Baud");
                // A baud value of "Not Connected" skips the terminal, leaving Send disabled.
                if (!baud.Equals("Not Connected")) {
                    string port = this._target.getPropertyValue("Bootloader COM");
                    this._serialPort = new System.IO.Ports.SerialPort(port, System.Int32.Parse(baud));
                    try {
                        this._serialPort.Open();
                        if (!this._serialPort.IsOpen) {
                            this._serialPort = null;
                        }
                        this.lstMessages.Items.Add(("Terminal Started on " + (port + ("@" + baud))));
                        this.butSend.Enabled = true;
                    }
                    catch (System.Exception ex) {
                        this._serialPort = null;
                        this.lstMessages.Items.Add(("Terminal Failed to Start on " + (port + ("@" + baud))));
                        this.lstMessages.Items.Add(ex.ToString());
                    }
                }
                this._done = false;
            }
            if ((this._serialPort != null)) {
                // Only text ending in a newline is shown. For example, a buffer of "ab\ncd" adds
                // "ab" and keeps "cd" for the next tick.
                this._buffer = (this._buffer + this._serialPort.ReadExisting());
                var msgs = this._buffer.Split('\n');
                for (int i = 0; (i < (msgs.Length - 1)); i = (i + 1)) {
                    this.lstMessages.Items.Add(msgs[i]);
                }
                this._buffer = msgs[(msgs.Length - 1)];
            }
            this.RepositionScrollbar();
        }
        
        /// <summary>
        /// Keeps only the newest 1000 items, then scrolls so the last item is visible. For example,
        /// with 24 visible lines and 100 items, TopIndex becomes 77.
        /// </summary>
        private void RepositionScrollbar() {
            for (
            ; (this.lstMessages.Items.Count > 1000); 
            ) {
                this.lstMessages.Items.RemoveAt(0);
            }
            if ((this._lastCount != this.lstMessages.Items.Count)) {
                System.Drawing.Size sz = this.lstMessages.ClientSize;
                int linesVisible = (sz.Height / this.lstMessages.ItemHeight);
                this.lstMessages.TopIndex = System.Math.Max(((this.lstMessages.Items.Count - linesVisible) + 1), 0);
                this._lastCount = this.lstMessages.Items.Count;
            }
        }
        
        private void ProgrammerFlyout_Load(object sender, System.EventArgs e) {
        }
        
        private void label2_Click(object sender, System.EventArgs e) {
        }
        
        private void butSend_Click(object sender, System.EventArgs e) {
            // Any unrecognized terminator setting falls back to LF.
            if ((this._terminator == null)) {
                string t = this._target.getPropertyValue("Terminator Character");
                if ((t == "LF(10)")) {
                    this._terminator = "\n";
                }
                else {
                    if ((t == "CR(13)")) {
                        this._terminator = "\r";
                    }
                    else {
                        if ((t == "CR+LF(13,10)")) {
                            this._terminator = "\r\n";
                        }
                        else {
                            this._terminator = "\n";
                        }
                    }
                }
            }
            // Text is written and the box cleared only while the port exists and is open.
            if (((this._serialPort != null) 
                        && this._serialPort.IsOpen)) {
                this._serialPort.Write((this.txtMessage.Text + this._terminator));
                this.txtMessage.Text = "";
            }
        }
        
        protected override void Dispose(bool disposing) {
            // Disposing components also disposes the timer, which was created inside that
            // container.
            if ((disposing 
                        && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Designer layout. The timer is enabled immediately at its default interval, and Send
        /// starts disabled until a terminal opens.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.progressFLASH = new System.Windows.Forms.ProgressBar();
            this.lblFlash = new System.Windows.Forms.Label();
            this.progressProgramming = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lstMessages = new System.Windows.Forms.ListBox();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.butSend = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // progressFLASH
            // 
            this.progressFLASH.ForeColor = System.Drawing.Color.Lime;
            this.progressFLASH.Location = new System.Drawing.Point(12, 69);
            this.progressFLASH.Name = "progressFLASH";
            this.progressFLASH.Size = new System.Drawing.Size(366, 8);
            this.progressFLASH.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressFLASH.TabIndex = 0;
            // 
            // lblFlash
            // 
            this.lblFlash.AutoSize = true;
            this.lblFlash.ForeColor = System.Drawing.Color.White;
            this.lblFlash.Location = new System.Drawing.Point(12, 53);
            this.lblFlash.Name = "lblFlash";
            this.lblFlash.Size = new System.Drawing.Size(83, 13);
            this.lblFlash.TabIndex = 1;
            this.lblFlash.Text = "Flash Utilization:";
            // 
            // progressProgramming
            // 
            this.progressProgramming.ForeColor = System.Drawing.Color.Lime;
            this.progressProgramming.Location = new System.Drawing.Point(12, 107);
            this.progressProgramming.Name = "progressProgramming";
            this.progressProgramming.Size = new System.Drawing.Size(366, 8);
            this.progressProgramming.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressProgramming.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(12, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(118, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Programming Progress :";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(12, 131);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Status:";
            // 
            // lstMessages
            // 
            this.lstMessages.FormattingEnabled = true;
            this.lstMessages.HorizontalScrollbar = true;
            this.lstMessages.Location = new System.Drawing.Point(12, 148);
            this.lstMessages.Name = "lstMessages";
            this.lstMessages.Size = new System.Drawing.Size(366, 316);
            this.lstMessages.TabIndex = 5;
            // 
            // txtMessage
            // 
            this.txtMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMessage.Location = new System.Drawing.Point(12, 469);
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.Size = new System.Drawing.Size(298, 22);
            this.txtMessage.TabIndex = 6;
            // 
            // butSend
            // 
            this.butSend.Enabled = false;
            this.butSend.Location = new System.Drawing.Point(316, 469);
            this.butSend.Name = "butSend";
            this.butSend.Size = new System.Drawing.Size(62, 25);
            this.butSend.TabIndex = 7;
            this.butSend.Text = "Send";
            this.butSend.UseVisualStyleBackColor = true;
            this.butSend.Click += new System.EventHandler(this.butSend_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ProgrammerFlyout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ClientSize = new System.Drawing.Size(390, 497);
            this.Controls.Add(this.progressFLASH);
            this.Controls.Add(this.progressProgramming);
            this.Controls.Add(this.butSend);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.lstMessages);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblFlash);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "ProgrammerFlyout";
            this.Text = "Form1";
            this.Deactivate += new System.EventHandler(this.ProgrammerFlyout_Deactivate);
            this.Load += new System.EventHandler(this.ProgrammerFlyout_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
