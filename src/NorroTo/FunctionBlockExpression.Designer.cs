using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;

namespace NorroTo {
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    [ComVisible(true)]
    public class FunctionBlockExpression : Form, IEvaluatorVistor {
        public FunctionBlockExpression() : base() {
            Load += new EventHandler(FunctionBlockExpression_Load);
            InitializeComponent();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components != null) {
                    components.Dispose();
                }
            } finally {
                base.Dispose(disposing);
            }
        }
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionBlockExpression));
            this.ListBox1 = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.Button4 = new System.Windows.Forms.Button();
            this.lblExpression = new System.Windows.Forms.Label();
            this.Button1 = new System.Windows.Forms.Button();
            this.Button2 = new System.Windows.Forms.Button();
            this.Button5 = new System.Windows.Forms.Button();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.layoutPinFunctions = new System.Windows.Forms.FlowLayoutPanel();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.layoutLogicFunctions = new System.Windows.Forms.FlowLayoutPanel();
            this.GroupBox3 = new System.Windows.Forms.GroupBox();
            this.layoutMathFunctions = new System.Windows.Forms.FlowLayoutPanel();
            this.GroupBox4 = new System.Windows.Forms.GroupBox();
            this.layoutSpecialFunctions = new System.Windows.Forms.FlowLayoutPanel();
            this.GroupBox5 = new System.Windows.Forms.GroupBox();
            this.layoutPins = new System.Windows.Forms.FlowLayoutPanel();
            this.GroupBox1.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.GroupBox3.SuspendLayout();
            this.GroupBox4.SuspendLayout();
            this.GroupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListBox1
            // 
            this.ListBox1.FormattingEnabled = true;
            this.ListBox1.Location = new System.Drawing.Point(373, 164);
            this.ListBox1.Name = "ListBox1";
            this.ListBox1.Size = new System.Drawing.Size(321, 264);
            this.ListBox1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(518, 488);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 32);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // Button4
            // 
            this.Button4.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Button4.Location = new System.Drawing.Point(609, 488);
            this.Button4.Name = "Button4";
            this.Button4.Size = new System.Drawing.Size(85, 32);
            this.Button4.TabIndex = 3;
            this.Button4.Text = "Cancel";
            this.Button4.UseVisualStyleBackColor = true;
            // 
            // lblExpression
            // 
            this.lblExpression.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.lblExpression.Location = new System.Drawing.Point(373, 431);
            this.lblExpression.Name = "lblExpression";
            this.lblExpression.Size = new System.Drawing.Size(321, 48);
            this.lblExpression.TabIndex = 4;
            this.lblExpression.Text = "Label1";
            // 
            // Button1
            // 
            this.Button1.Location = new System.Drawing.Point(373, 125);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(82, 33);
            this.Button1.TabIndex = 8;
            this.Button1.Text = "Delete";
            this.Button1.UseVisualStyleBackColor = true;
            // 
            // Button2
            // 
            this.Button2.Location = new System.Drawing.Point(521, 125);
            this.Button2.Name = "Button2";
            this.Button2.Size = new System.Drawing.Size(82, 33);
            this.Button2.TabIndex = 9;
            this.Button2.Text = "Up";
            this.Button2.UseVisualStyleBackColor = true;
            // 
            // Button5
            // 
            this.Button5.Location = new System.Drawing.Point(609, 125);
            this.Button5.Name = "Button5";
            this.Button5.Size = new System.Drawing.Size(85, 33);
            this.Button5.TabIndex = 10;
            this.Button5.Text = "Down";
            this.Button5.UseVisualStyleBackColor = true;
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.layoutPinFunctions);
            this.GroupBox1.Location = new System.Drawing.Point(10, 116);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(346, 64);
            this.GroupBox1.TabIndex = 16;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "Pin Functions";
            // 
            // layoutPinFunctions
            // 
            this.layoutPinFunctions.Location = new System.Drawing.Point(8, 19);
            this.layoutPinFunctions.Name = "layoutPinFunctions";
            this.layoutPinFunctions.Size = new System.Drawing.Size(329, 33);
            this.layoutPinFunctions.TabIndex = 2;
            // 
            // GroupBox2
            // 
            this.GroupBox2.Controls.Add(this.layoutLogicFunctions);
            this.GroupBox2.Location = new System.Drawing.Point(12, 186);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(344, 82);
            this.GroupBox2.TabIndex = 17;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "Logic Functions";
            // 
            // layoutLogicFunctions
            // 
            this.layoutLogicFunctions.Location = new System.Drawing.Point(6, 19);
            this.layoutLogicFunctions.Name = "layoutLogicFunctions";
            this.layoutLogicFunctions.Size = new System.Drawing.Size(329, 57);
            this.layoutLogicFunctions.TabIndex = 3;
            // 
            // GroupBox3
            // 
            this.GroupBox3.Controls.Add(this.layoutMathFunctions);
            this.GroupBox3.Location = new System.Drawing.Point(10, 279);
            this.GroupBox3.Name = "GroupBox3";
            this.GroupBox3.Size = new System.Drawing.Size(346, 171);
            this.GroupBox3.TabIndex = 18;
            this.GroupBox3.TabStop = false;
            this.GroupBox3.Text = "Math Functions";
            // 
            // layoutMathFunctions
            // 
            this.layoutMathFunctions.Location = new System.Drawing.Point(8, 19);
            this.layoutMathFunctions.Name = "layoutMathFunctions";
            this.layoutMathFunctions.Size = new System.Drawing.Size(329, 147);
            this.layoutMathFunctions.TabIndex = 14;
            // 
            // GroupBox4
            // 
            this.GroupBox4.Controls.Add(this.layoutSpecialFunctions);
            this.GroupBox4.Location = new System.Drawing.Point(10, 456);
            this.GroupBox4.Name = "GroupBox4";
            this.GroupBox4.Size = new System.Drawing.Size(346, 64);
            this.GroupBox4.TabIndex = 19;
            this.GroupBox4.TabStop = false;
            this.GroupBox4.Text = "Special Functions";
            // 
            // layoutSpecialFunctions
            // 
            this.layoutSpecialFunctions.Location = new System.Drawing.Point(8, 19);
            this.layoutSpecialFunctions.Name = "layoutSpecialFunctions";
            this.layoutSpecialFunctions.Size = new System.Drawing.Size(329, 37);
            this.layoutSpecialFunctions.TabIndex = 16;
            // 
            // GroupBox5
            // 
            this.GroupBox5.Controls.Add(this.layoutPins);
            this.GroupBox5.Location = new System.Drawing.Point(12, 12);
            this.GroupBox5.Name = "GroupBox5";
            this.GroupBox5.Size = new System.Drawing.Size(682, 98);
            this.GroupBox5.TabIndex = 20;
            this.GroupBox5.TabStop = false;
            this.GroupBox5.Text = "Pins";
            // 
            // layoutPins
            // 
            this.layoutPins.Location = new System.Drawing.Point(6, 19);
            this.layoutPins.Name = "layoutPins";
            this.layoutPins.Size = new System.Drawing.Size(670, 73);
            this.layoutPins.TabIndex = 8;
            // 
            // FunctionBlockExpression
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(698, 526);
            this.Controls.Add(this.GroupBox5);
            this.Controls.Add(this.GroupBox4);
            this.Controls.Add(this.GroupBox3);
            this.Controls.Add(this.GroupBox2);
            this.Controls.Add(this.GroupBox1);
            this.Controls.Add(this.Button5);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.lblExpression);
            this.Controls.Add(this.Button4);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ListBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FunctionBlockExpression";
            this.Text = "FunctionBlock Expression Editor";
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox3.ResumeLayout(false);
            this.GroupBox4.ResumeLayout(false);
            this.GroupBox5.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal virtual ListBox ListBox1 {
            get { return _ListBox1; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(ListBox1_SelectedIndexChanged);
                var listBox1 = _ListBox1;
                if (listBox1 != null)
                    listBox1.SelectedIndexChanged -= handler;
                _ListBox1 = value;
                if (_ListBox1 != null)
                    _ListBox1.SelectedIndexChanged += handler;
            }
        }
        private ListBox _ListBox1;

        internal virtual Button btnOK {
            get { return _btnOK; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(Button3_Click);
                var okButton = _btnOK;
                if (okButton != null)
                    okButton.Click -= handler;
                _btnOK = value;
                if (_btnOK != null)
                    _btnOK.Click += handler;
            }
        }
        private Button _btnOK;

        internal virtual Button Button4 {
            get { return _Button4; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(Button4_Click);
                var button4 = _Button4;
                if (button4 != null)
                    button4.Click -= handler;
                _Button4 = value;
                if (_Button4 != null)
                    _Button4.Click += handler;
            }
        }
        private Button _Button4;

        internal virtual Label lblExpression {
            get { return _lblExpression; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(lblExpression_Click);
                var expressionLabel = _lblExpression;
                if (expressionLabel != null)
                    expressionLabel.Click -= handler;
                _lblExpression = value;
                if (_lblExpression != null)
                    _lblExpression.Click += handler;
            }
        }
        private Label _lblExpression;

        internal virtual Button Button1 {
            get { return _Button1; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(Button1_Click);
                var button1 = _Button1;
                if (button1 != null)
                    button1.Click -= handler;
                _Button1 = value;
                if (_Button1 != null)
                    _Button1.Click += handler;
            }
        }
        private Button _Button1;

        internal virtual Button Button2 {
            get { return _Button2; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(Button2_Click);

                var button2 = _Button2;
                if (button2 != null)
                    button2.Click -= handler;
                _Button2 = value;
                if (_Button2 != null)
                    _Button2.Click += handler;
            }
        }
        private Button _Button2;

        internal virtual Button Button5 {
            get { return _Button5; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler handler = new EventHandler(Button5_Click);

                var button5 = _Button5;
                if (button5 != null)
                    button5.Click -= handler;
                _Button5 = value;
                if (_Button5 != null)
                    _Button5.Click += handler;
            }
        }
        private Button _Button5;

        internal virtual GroupBox GroupBox1 {
            get { return _GroupBox1; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _GroupBox1 = value; }
        }
        private GroupBox _GroupBox1;

        internal virtual FlowLayoutPanel layoutPinFunctions {
            get { return _layoutPinFunctions; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _layoutPinFunctions = value; }
        }
        private FlowLayoutPanel _layoutPinFunctions;

        internal virtual GroupBox GroupBox2 {
            get { return _GroupBox2; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _GroupBox2 = value; }
        }
        private GroupBox _GroupBox2;

        internal virtual FlowLayoutPanel layoutLogicFunctions {
            get { return _layoutLogicFunctions; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _layoutLogicFunctions = value; }
        }
        private FlowLayoutPanel _layoutLogicFunctions;

        internal virtual GroupBox GroupBox3 {
            get { return _GroupBox3; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _GroupBox3 = value; }
        }
        private GroupBox _GroupBox3;

        internal virtual FlowLayoutPanel layoutMathFunctions {
            get { return _layoutMathFunctions; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _layoutMathFunctions = value; }
        }
        private FlowLayoutPanel _layoutMathFunctions;

        internal virtual GroupBox GroupBox4 {
            get { return _GroupBox4; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _GroupBox4 = value; }
        }
        private GroupBox _GroupBox4;

        internal virtual FlowLayoutPanel layoutSpecialFunctions {
            get { return _layoutSpecialFunctions; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _layoutSpecialFunctions = value; }
        }
        private FlowLayoutPanel _layoutSpecialFunctions;

        internal virtual GroupBox GroupBox5 {
            get { return _GroupBox5; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _GroupBox5 = value; }
        }
        private GroupBox _GroupBox5;

        internal virtual FlowLayoutPanel layoutPins {
            get { return _layoutPins; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _layoutPins = value; }
        }
        private FlowLayoutPanel _layoutPins;

        private List<string> verify;
        private System.ComponentModel.IContainer components;
        private Evaluator evaluator;

        private void FunctionBlockExpression_Load(object sender, EventArgs e) {
            evaluator.Visit(this, 0);
            lblExpression.Text = GenerateExpression();
            //First the Pin functions
            foreach (string f in evaluator.PinFunctions) {
                Button newb = new Button();
                newb.Text = f;
                layoutPinFunctions.Controls.Add(newb);
                newb.Click += FunctionButtonEvent;
            }
            //Then the Logic functions
            foreach (string f in evaluator.LogicFunctions) {
                Button newb = new Button();
                newb.Text = f;
                layoutLogicFunctions.Controls.Add(newb);
                newb.Click += FunctionButtonEvent;
            }
            //Then the Math functions
            foreach (string f in evaluator.MathFunctions) {
                Button newb = new Button();
                newb.Text = f;
                layoutMathFunctions.Controls.Add(newb);
                newb.Click += FunctionButtonEvent;
            }
            //Then the special functions
            foreach (string f in evaluator.SpecialFunctions) {
                Button newb = new Button();
                newb.Text = f;
                layoutSpecialFunctions.Controls.Add(newb);
                newb.Click += FunctionButtonEvent;
            }
            int pinCount = PinCount;
            for (int i = 1; i <= pinCount; i++) {
                Button newb = new Button();
                newb.Text = "P" + i;
                layoutPins.Controls.Add(newb);
                newb.Click += PinButtonEvent;
            }
        }
        private void PinButtonEvent(object src, EventArgs args) {
            PinButtonEvent(((Button)src).Text);
        }
        private void PinButtonEvent(string elment) {
            if (ListBox1.Items.Count == 0) {
                ListBox1.Items.Add(elment);
            } else {
                int i = ListBox1.Items.Count - 1;
                if (ListBox1.SelectedIndex != -1)
                    i = ListBox1.SelectedIndex;
                string depth = (calcDepth((string)ListBox1.Items[i]) + 1).ToString();
                ListBox1.Items.Insert(i + 1, new String(' ', (int)Math.Round(2 * Convert.ToDouble(depth))) + elment);
            }
            RefreshExpression();
        }
        private bool IsPin(string p) {
            if (p == null) return false;
            p = p.Trim();
            return p.StartsWith("P") && p.Length < 4;
        }
        private void FunctionButtonEvent(object src, EventArgs args) {
            string elment = ((Button)src).Text;
            bool ispin = IsPin((string)ListBox1.SelectedItem);
            if (elment.Equals("CONST")) {
                if (ispin) {
                    MessageBox.Show("Constants cannot be applied to Pins", "CONST", MessageBoxButtons.OK, MessageBoxIcon.Information);
                } else {
                    string constantVal = Microsoft.VisualBasic.Interaction.InputBox("Constant Value", "CONST", "1.0", -1, -1);
                    PinButtonEvent(com.solvaria.openBELNONOR.common.BELNONORConverter.ToString(com.solvaria.openBELNONOR.common.BELNONORConverter.ToDouble(constantVal)));
                }
                return;
            }
            if (!ispin) {
                PinButtonEvent(elment);
                return;
            }
            if (ListBox1.Items.Count == 0) {
                ListBox1.Items.Add(elment);
            } else {
                int ind = ListBox1.Items.Count - 1;
                if (ListBox1.SelectedIndex != -1)
                    ind = ListBox1.SelectedIndex;
                int depth = calcDepth((string)ListBox1.Items[ind]);
                string selectedexp = new String(' ', 2 * (depth + 1)) + ((string)ListBox1.SelectedItem).Trim();
                ListBox1.Items.RemoveAt(ind);
                ListBox1.Items.Insert(ind, selectedexp);
                ListBox1.Items.Insert(ind, new String(' ', 2 * depth) + elment);
            }
            RefreshExpression();
        }

        /// <summary>
        /// Set this value to the amount of pins in the function block
        /// </summary>
        public int PinCount { get; set; }

        private int calcDepth(string s) {
            if (s == null)
                return -1;
            if (s.Length == 0)
                return -1;
            int l = s.Length;
            for (int i = 0; i <= l; i++) {
                if (s[i] != ' ') {
                    return (int)Math.Round(i / 2.0);
                }
            }
            return 0;
        }
        private const int SPACE_COUNT = 2;
        private string GenerateExpression() {
            string NewExpression = "";
            int lastDepth = 0;
            foreach (object o in ListBox1.Items) {
                string item = (string)o;
                int depth = calcDepth(item);
                if (depth > lastDepth) {
                    NewExpression += "(";
                } else if (depth < lastDepth) {
                    if (NewExpression.EndsWith(",")) {
                        NewExpression = NewExpression.Substring(0, NewExpression.Length - 1);
                    }
                    int rc = lastDepth - depth;
                    for (int i = 2; i <= rc; i++) {
                        NewExpression += ")";
                    }
                    NewExpression += "),";
                } else if (lastDepth > 0) {
                    NewExpression += ",";
                }
                lastDepth = depth;
                NewExpression += item.Trim();
            }
            if (NewExpression.EndsWith(",")) {
                NewExpression = NewExpression.Substring(0, NewExpression.Length - 1);
            }
            int lc = lastDepth;
            for (int i = 1; i <= lc; i++) {
                NewExpression += ")";
            }
            return NewExpression;
        }
        public string Expression {
            get {
                return GenerateExpression();
            }
            set {
                evaluator = new Evaluator(null, value);
            }
        }
        public void Visit(string element) {
            if (element != null && element != "") {
                if (verify != null) {//This is the generation of the expression
                    verify.Add(element);
                    return;
                }
                ListBox1.Items.Add(element);
            }
        }
        private void Button3_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void Button4_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e) {
        }
        private void Button1_Click(object sender, EventArgs e) {
            int i = ListBox1.SelectedIndex;
            if (i != -1) {
                int depth = calcDepth((string)ListBox1.Items[i]);
                do {
                    ListBox1.Items.RemoveAt(i);
                } while (i < ListBox1.Items.Count && (calcDepth((string)ListBox1.Items[i]) > depth));
            }
            RefreshExpression();
        }
        private bool IsValid() {
            if (verify.Count != ListBox1.Items.Count) {
                return false;
            }
            int l = verify.Count - 1;
            for (int i = 0; i <= l; i++) {
                if (verify[i] != (string)ListBox1.Items[i]
                    && !((verify[i].Trim().StartsWith("CONST") & ((string)ListBox1.Items[i]).Trim().StartsWith("CONST")))
                    ) {
                    return false;
                }
            }
            return true;
        }
        private void RefreshExpression() {
            string expression = GenerateExpression();
            verify = new List<string>();
            Evaluator ev = new Evaluator(null, expression);
            ev.Visit(this, 0);
            if (IsValid()) {
                lblExpression.Text = expression;
                btnOK.Enabled = true;
            } else {
                lblExpression.Text = "INVALID EXPRESSION";
                btnOK.Enabled = false;
            }
        }
        private void lblExpression_Click(object sender, EventArgs e) {
        }
        private void Button2_Click(object sender, EventArgs e) {
            List<string> buffer = new List<string>();
            int i = ListBox1.SelectedIndex;
            if (i != -1) {
                int depth = calcDepth((string)ListBox1.Items[i]);
                do {
                    buffer.Add((string)ListBox1.Items[i]);
                    ListBox1.Items.RemoveAt(i);
                } while (i < ListBox1.Items.Count && (calcDepth((string)ListBox1.Items[i]) > depth));
                buffer.Reverse();
                for (int j = i - 1; j >= 0; j--) {
                    int j_depth = calcDepth((string)ListBox1.Items[j]);
                    if (j_depth == depth) {
                        foreach (string s in buffer) {
                            ListBox1.Items.Insert(j, s.Substring(2 * (depth - j_depth)));
                        }
                        ListBox1.SelectedIndex = j;
                        break;
                    } else if (j_depth < depth) {
                        List<string> buffer2 = new List<string>();
                        do {
                            buffer2.Add((string)ListBox1.Items[j]);
                            ListBox1.Items.RemoveAt(j);
                        } while (j < ListBox1.Items.Count && (calcDepth((string)ListBox1.Items[j]) > j_depth));
                        foreach (string s in buffer) {
                            ListBox1.Items.Insert(j, s.Substring(2 * (depth - j_depth)));
                        }
                        ListBox1.SelectedIndex = j;
                        buffer2.Reverse();
                        j = j + buffer.Count;
                        foreach (string s in buffer2) {
                            ListBox1.Items.Insert(j, "  " + s);
                        }
                        break;
                    }
                }
            }
            RefreshExpression();
        }
        private void clearMarkers() {
            int l = ListBox1.Items.Count - 1;
            for (int i = 0; i <= l; i++) {
                if (((string)ListBox1.Items[i]).EndsWith("@")) {
                    ListBox1.Items[i] = ((string)ListBox1.Items[i]).TrimEnd('@');
                    ListBox1.SelectedIndex = i;
                }
            }
            RefreshExpression();
        }
        private void Button5_Click(object sender, EventArgs e) {
            int ind = ListBox1.SelectedIndex;
            if (ind != -1 && ListBox1.Items.Count != 0 && ind < ListBox1.Items.Count - 1) {
                int depth = calcDepth((string)ListBox1.Items[ind]);
                string it = (string)ListBox1.SelectedItem;
                ListBox1.Items[ind] = it + "@";
                for (ind++; ind < ListBox1.Items.Count; ind++) {
                    if (calcDepth((string)ListBox1.Items[ind]) <= depth) {
                        ListBox1.SelectedIndex = ind;
                        Button2_Click(sender, e);
                        clearMarkers();
                        return;
                    }
                }
                ListBox1.SelectedIndex = ListBox1.SelectedIndex + 1;
                Button2_Click(sender, e);
                clearMarkers();
            } else {
                clearMarkers();
            }
        }
    }
}
