/*
 * Shows the properties of one object as a two-column grid with in-place editors, so a host can
 * view and change them. setProperties takes a property set and a change listener, builds one name
 * label in Panel1 and one value label in Panel2 per visible property, and ResizeControls keeps the
 * two columns aligned as the scroll bar moves them. Clicking a row opens a text box over its value
 * plus a button that pops up either an option list or a custom editor dialog; each path ends in
 * EnterNewValue or a direct write to the property, after which the labels are refreshed and the
 * editor removed. Option lists and some editors get their entries from the host through the public
 * events, whose handlers append to the list or collection passed in. currentlySelected,
 * currentTextBox, currentOptionsSelector and currentOptionsList hold the single open editor that
 * every handler shares.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using USB.LornedexIO;
using com.solvaria.interfaces;

namespace NorroTo
{
    /// <summary>
    /// A host calls setSolutionInfo before the user selects any row, because selectProperty and
    /// several editors read the solution directory and design sheets through it, and then calls
    /// setProperties for each object to show.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class NorroTo : UserControl
    {

        // UserControl overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing) {
			// Only a managed dispose releases the designer's component container; the child
			// controls are disposed by the base class along with this control.
			if (disposing && components != null) {
				components.Dispose ();
			}

			base.Dispose (disposing);
		}

		private Panel _PanelDescription;

		/// <summary>
		/// Each of these wrapper properties moves its handlers when the control is replaced: they
		/// are detached from the old control and attached to the new one, so assigning null drops
		/// them and assigning the same control twice leaves one subscription.
		/// </summary>
		internal virtual Panel PanelDescription {
			get { return _PanelDescription; }
			set {
				PaintEventHandler evRef = PanelDescription_Paint;
				Panel tempPanel = _PanelDescription;
				if (tempPanel != null) {
					tempPanel.Paint -= evRef;
				}
				_PanelDescription = value;
				tempPanel = _PanelDescription;
				if (tempPanel != null) {
					tempPanel.Paint += evRef;
				}
			}
		}
		private Panel _PanelHeader;

		internal virtual Panel PanelHeader {
			get { return _PanelHeader; }
			set {
				PaintEventHandler evRef = PanelHeader_Paint;
				Panel tempPanel = _PanelHeader;
				if (tempPanel != null) {
					tempPanel.Paint -= evRef;
				}
				_PanelHeader = value;
				tempPanel = _PanelHeader;
				if (tempPanel != null) {
					tempPanel.Paint += evRef;
				}
			}
		}
		private Splitter _Splitter2;

		internal virtual Splitter Splitter2 {
			get { return _Splitter2; }
			set {
				SplitterEventHandler evRef = Splitter2_SplitterMoved;
				Splitter tempSplitter = _Splitter2;
				if (tempSplitter != null) {
					tempSplitter.SplitterMoved -= evRef;
				}
				_Splitter2 = value;
				tempSplitter = _Splitter2;
				if (tempSplitter != null) {
					tempSplitter.SplitterMoved += evRef;
				}
			}
		}
		private VScrollBar _VScrollBar1;

		internal virtual VScrollBar VScrollBar1 {
			get { return _VScrollBar1; }
			set {
				ScrollEventHandler evRef = VScrollBar1_Scroll;
				if (_VScrollBar1 != null) {
					_VScrollBar1.Scroll -= evRef;
				}
				_VScrollBar1 = value;
				if (_VScrollBar1 != null) {
					_VScrollBar1.Scroll += evRef;
				}
			}
		}
		private Panel _Panel1;

		private IContainer components;
		/// <summary>
		/// Panel1 holds the name column; of its four handlers, the click closes the option list and
		/// the resize relays the rows, while MouseWheel and Paint have empty bodies.
		/// </summary>
		internal virtual Panel Panel1 {
			get { return _Panel1; }
			set {
				EventHandler evRef1 = Panel1_Click;
				MouseEventHandler evRef2 = Panel1_MouseWheel;
				PaintEventHandler evRef3 = Panel1_Paint;
				EventHandler evRef4 = Panel1_SizeChanged;
				Panel tempPanel = _Panel1;
				if (tempPanel != null) {
					tempPanel.Click -= evRef1;
					tempPanel.MouseWheel -= evRef2;
					tempPanel.Paint -= evRef3;
					tempPanel.SizeChanged -= evRef4;
				}
				_Panel1 = value;
				tempPanel = _Panel1;
				if (tempPanel != null) {
					tempPanel.Click += evRef1;
					tempPanel.MouseWheel += evRef2;
					tempPanel.Paint += evRef3;
					tempPanel.SizeChanged += evRef4;
				}
			}
		}
		private Splitter _Splitter3;

		internal virtual Splitter Splitter3 {
			get { return _Splitter3; }
			set { _Splitter3 = value; }
		}
		private Panel _Panel2;

		/// <summary>
		/// Panel2 holds the value column together with whichever editor is open; a click on it
		/// closes the option list and a resize stretches every child to its width.
		/// </summary>
		internal virtual Panel Panel2 {
			get { return _Panel2; }
			set {
				EventHandler evRef1 = Panel2_Click;
				PaintEventHandler evRef2 = Panel2_Paint_1;
				EventHandler evRef3 = Panel2_SizeChanged;
				Panel tempPanel = _Panel2;
				if (tempPanel != null) {
					tempPanel.Click -= evRef1;
					tempPanel.Paint -= evRef2;
					tempPanel.SizeChanged -= evRef3;
				}
				_Panel2 = value;
				tempPanel = _Panel2;
				if (tempPanel != null) {
					tempPanel.Click += evRef1;
					tempPanel.Paint += evRef2;
					tempPanel.SizeChanged += evRef3;
				}
			}
		}
		private Label _Label1;

		internal virtual Label Label1 {
			get { return _Label1; }
			set {
				_Label1 = value;
			}
		}
		private Label _Label2;

		internal virtual Label Label2 {
			get { return _Label2; }
			set {
				_Label2 = value;
			}
		}
		private Panel _Panel3;

		internal virtual Panel Panel3 {
			get { return _Panel3; }
			set {
				_Panel3 = value;
			}
		}
		private Label _descriptionText;

		internal virtual Label descriptionText {
			get { return _descriptionText; }
			set {
				EventHandler evRef = descriptionText_Click_1;
				Label tempLabel = _descriptionText;
				if (tempLabel != null) {
					tempLabel.Click -= evRef;
				}
				_descriptionText = value;
				tempLabel = _descriptionText;
				if (tempLabel != null) {
					tempLabel.Click += evRef;
				}
			}
		}

        /// <summary>
        /// Docking is resolved from the last control added to the first, so PanelDescription takes
        /// the bottom, PanelHeader the top, Splitter2 sits just above the description, VScrollBar1
        /// takes the right edge, Panel1 the left, Splitter3 (a Splitter docks left by default) sits
        /// beside Panel1, and Panel2 fills the rest. Dragging Splitter3 therefore resizes Panel1,
        /// and dragging Splitter2 resizes PanelDescription.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.PanelDescription = new System.Windows.Forms.Panel();
            this.Panel3 = new System.Windows.Forms.Panel();
            this.descriptionText = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.PanelHeader = new System.Windows.Forms.Panel();
            this.Label1 = new System.Windows.Forms.Label();
            this.Splitter2 = new System.Windows.Forms.Splitter();
            this.VScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.Splitter3 = new System.Windows.Forms.Splitter();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.PanelDescription.SuspendLayout();
            this.Panel3.SuspendLayout();
            this.PanelHeader.SuspendLayout();
            this.SuspendLayout();
            //
            // PanelDescription
            //
            this.PanelDescription.BackColor = System.Drawing.SystemColors.Control;
            this.PanelDescription.Controls.Add(this.Panel3);
            this.PanelDescription.Controls.Add(this.Label2);
            this.PanelDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelDescription.Location = new System.Drawing.Point(0, 306);
            this.PanelDescription.Name = "PanelDescription";
            this.PanelDescription.Size = new System.Drawing.Size(400, 86);
            this.PanelDescription.TabIndex = 7;
            //
            // Panel3
            //
            this.Panel3.Controls.Add(this.descriptionText);
            this.Panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel3.Location = new System.Drawing.Point(0, 13);
            this.Panel3.Name = "Panel3";
            this.Panel3.Size = new System.Drawing.Size(400, 73);
            this.Panel3.TabIndex = 1;
            //
            // descriptionText
            //
            this.descriptionText.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.descriptionText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionText.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.descriptionText.Location = new System.Drawing.Point(0, 0);
            this.descriptionText.Name = "descriptionText";
            this.descriptionText.Size = new System.Drawing.Size(400, 73);
            this.descriptionText.TabIndex = 2;
            this.descriptionText.Text = "hj skjh khk sjd fkjh sdsdsdsdds kjsh fkj hskjdfh jks hk jshf kjsh fkjsh fk ksjdf hsd kjkljs lkj klsfj lksj lk lkj lkj lkj l jkl lkjlk  l";
            this.descriptionText.Visible = false;
            //
            // Label2
            //
            this.Label2.AutoSize = true;
            this.Label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label2.Location = new System.Drawing.Point(0, 0);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(45, 13);
            this.Label2.TabIndex = 0;
            this.Label2.Text = "Label2";
            this.Label2.Visible = false;
            //
            // PanelHeader
            //
            this.PanelHeader.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.PanelHeader.Controls.Add(this.Label1);
            this.PanelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelHeader.Location = new System.Drawing.Point(0, 0);
            this.PanelHeader.Name = "PanelHeader";
            this.PanelHeader.Size = new System.Drawing.Size(400, 21);
            this.PanelHeader.TabIndex = 8;
            //
            // Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(3, 3);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(54, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Properties";
            //
            // Splitter2
            //
            this.Splitter2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.Splitter2.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.Splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Splitter2.Location = new System.Drawing.Point(0, 303);
            this.Splitter2.Name = "Splitter2";
            this.Splitter2.Size = new System.Drawing.Size(400, 3);
            this.Splitter2.TabIndex = 10;
            this.Splitter2.TabStop = false;
            //
            // VScrollBar1
            //
            this.VScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.VScrollBar1.Location = new System.Drawing.Point(378, 21);
            this.VScrollBar1.Name = "VScrollBar1";
            this.VScrollBar1.Size = new System.Drawing.Size(22, 282);
            this.VScrollBar1.TabIndex = 11;
            this.VScrollBar1.Visible = false;
            //
            // Panel1
            //
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.Panel1.Location = new System.Drawing.Point(0, 21);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(142, 282);
            this.Panel1.TabIndex = 12;
            //
            // Splitter3
            //
            this.Splitter3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.Splitter3.Location = new System.Drawing.Point(142, 21);
            this.Splitter3.Name = "Splitter3";
            this.Splitter3.Size = new System.Drawing.Size(3, 282);
            this.Splitter3.TabIndex = 13;
            this.Splitter3.TabStop = false;
            //
            // Panel2
            //
            this.Panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel2.Location = new System.Drawing.Point(145, 21);
            this.Panel2.Name = "Panel2";
            this.Panel2.Size = new System.Drawing.Size(233, 282);
            this.Panel2.TabIndex = 14;
            //
            // NorroTo
            //
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.Panel2);
            this.Controls.Add(this.Splitter3);
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.VScrollBar1);
            this.Controls.Add(this.Splitter2);
            this.Controls.Add(this.PanelHeader);
            this.Controls.Add(this.PanelDescription);
            this.Name = "NorroTo";
            this.Size = new System.Drawing.Size(400, 392);
            this.PanelDescription.ResumeLayout(false);
            this.PanelDescription.PerformLayout();
            this.Panel3.ResumeLayout(false);
            this.PanelHeader.ResumeLayout(false);
            this.PanelHeader.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Row pitch in pixels: each name and value label is 16 high and placed every 17, leaving a
        /// one-pixel gap. ResizeControls also divides scroll positions by the literal 17, which
        /// must stay equal to this.
        /// </summary>
        private const int FONT_HEIGHT = 17;
        private const int LABEL_WIDTH = 200;
        private const int LABEL_LEFT_MARGIN = 0;

        /// <summary>
        /// Listener told after a value is entered so the owner can react; it may be null, in which
        /// case EnterNewValue updates only the edited value label itself.
        /// </summary>
        private IopenBELNONORPropertyChangedListener myPropertyContainer;
        /// <summary>
        /// The property set shown; setProperties compares it by reference with the new one to
        /// decide between refreshing values and rebuilding the rows.
        /// </summary>
        private IopenNorroTo myProperties;

        /// <summary>
        /// Name labels of the current rows, recreated by drawProperties; its Count gives the row
        /// index for the next label added.
        /// </summary>
        private Collection propertyLabels;
        /// <summary>
        /// Top of the first row in pixels, 0 or a negative multiple of 17 while scrolled.
        /// ResizeControls skips all work when the new top equals it, so drawProperties sets it to
        /// -1 to force a full relayout.
        /// </summary>
        private int previoush;

        /// <summary>
        /// Property of the open row. UnselectCurrentlySelected leaves it set, so after the editor
        /// closes it still names the last row edited.
        /// </summary>
        private IopenBELNONORProperty currentlySelected;
        /// <summary>
        /// Button shown at the right end of the open row; it opens the option list or, for
        /// properties with a custom editor, the editor dialog.
        /// </summary>
        private PictureBox currentOptionsSelector;
        /// <summary>
        /// Drop-down list open below the button, null when none is shown.
        /// </summary>
        private ListBox currentOptionsList;
        /// <summary>
        /// Text box laid over the open row's value label. Its Tag holds the text first shown or
        /// last committed, against which a focus loss is compared.
        /// </summary>
        private TextBox currentTextBox;

        /// <summary>
        /// Most events below wrap a private delegate field with explicit add and remove; each is
        /// raised only after a null check, so an event with no handlers is skipped and its list
        /// stays empty.
        /// </summary>
        private ExportBELNONORProxyEventHandler ExportBELNONORProxyEvent;

        /// <summary>
        /// Raised when the HEX editor form opened by ShowDUOAVR fires its ExportRPC event, with the
        /// value of a named property of the shown set.
        /// </summary>
        public event ExportBELNONORProxyEventHandler ExportBELNONORProxy
        {
            add { ExportBELNONORProxyEvent += value; }
            remove { ExportBELNONORProxyEvent -= value; }
        }

        public delegate void ExportBELNONORProxyEventHandler(string projectName);

        private PopulateApplicationsEventHandler PopulateApplicationsEvent;

        /// <summary>
        /// Asks the host for the entries of one application type; handlers append to the list.
        /// Callers split every entry as "[project]name", so each must start with a bracketed
        /// project name.
        /// </summary>
        public event PopulateApplicationsEventHandler PopulateApplications
        {
            add { PopulateApplicationsEvent += value; }
            remove { PopulateApplicationsEvent -= value; }
        }

        public delegate void PopulateApplicationsEventHandler(List<string> list, string applicationType);

        private PopulateVariablesEventHandler PopulateVariablesEvent;

        /// <summary>
        /// Handlers append entries to the two collections; SelectorShow strips the first 6
        /// characters of each local and the first 7 of each global, which fits names prefixed
        /// "local_" and "global_", and keeps the full text as the stored value.
        /// </summary>
        public event PopulateVariablesEventHandler PopulateVariables
        {
            add { PopulateVariablesEvent += value; }
            remove { PopulateVariablesEvent -= value; }
        }

        public delegate void PopulateVariablesEventHandler(Collection locals, Collection globals);

        /// <summary>
        /// Raised when an option from a "(Sub)" list is chosen, with the option's value and the
        /// shown property set, before that value is entered.
        /// </summary>
        public event PopulateDynamicPropertiesEventHandler PopulateDynamicProperties;

        public delegate void PopulateDynamicPropertiesEventHandler(string designName, IopenNorroTo properties);

        private PopulateUserDanceEventsEventHandler PopulateUserDanceEventsEvent;

        /// <summary>
        /// Handlers append event names, which are offered after a fixed "Next Event" entry.
        /// </summary>
        public event PopulateUserDanceEventsEventHandler PopulateUserDanceEvents
        {
            add { PopulateUserDanceEventsEvent += value; }
            remove { PopulateUserDanceEventsEvent -= value; }
        }

        public delegate void PopulateUserDanceEventsEventHandler(Collection locals);

        private PopulateClickableEventHandler PopulateClickableEvent;

        /// <summary>
        /// Handlers append the clickable names, each shown and stored as its string form.
        /// </summary>
        public event PopulateClickableEventHandler PopulateClickable
        {
            add { PopulateClickableEvent += value; }
            remove { PopulateClickableEvent -= value; }
        }

        public delegate void PopulateClickableEventHandler(Collection clickable);

        private UpdatePropertyValuesEventHandler UpdatePropertyValuesEvent;

        /// <summary>
        /// Receives the values computed by the 555 calculators; the property itself is not written
        /// by this control in that case.
        /// </summary>
        public event UpdatePropertyValuesEventHandler UpdatePropertyValues
        {
            add { UpdatePropertyValuesEvent += value; }
            remove { UpdatePropertyValuesEvent -= value; }
        }

        public delegate void UpdatePropertyValuesEventHandler(List<string> update);

        private PopulateMatchingComponentPropertyEventHandler PopulateMatchingComponentPropertyEvent;

        /// <summary>
        /// Handlers append the values of one property (third argument) found on components of one
        /// type (second argument); used for nets, frames, colour and action lists.
        /// </summary>
        public event PopulateMatchingComponentPropertyEventHandler PopulateMatchingComponentProperty
        {
            add { PopulateMatchingComponentPropertyEvent += value; }
            remove { PopulateMatchingComponentPropertyEvent -= value; }
        }

        public delegate void PopulateMatchingComponentPropertyEventHandler(List<string> names, string component, string propertyname);

        private IVBBApp mySolutionInfo;

        public NorroTo() : base()
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();

        }

        /// <summary>
        /// Must be set before any row is selected, because selectProperty calls through it; editors
        /// that read the solution directory otherwise throw or give up inside their catch blocks.
        /// </summary>
        public void setSolutionInfo(IVBBApp info)
        {
            mySolutionInfo = info;
        }

        /// <summary>
        /// Normalises text typed or chosen for the selected property according to the type tag in
        /// its description, and returns what is stored. The list headers and empty text become
        /// empty, and variable references (names prefixed "local_" or "global_", as the option
        /// lists store them) pass through unformatted so a time or level property can point at a
        /// variable.
        /// </summary>
        private string autoFormat(string v)
        {
            //--Global Variables--, --Local Variables--, --Constants-- cannot be edited

            if (v == "--Global Variables--")
            {
                return "";
            }

            if (v == "--Local Variables--")
            {
                return "";
            }

            if (v == "--Constants--")
            {
                return "";
            }

            if (v == "")
            {
                return "";
            }

            if (v.StartsWith("local_"))
            {
                return v;
            }

            if (v.StartsWith("global_"))
            {
                return v;
            }

            // The type is the last parenthesised tag in the description, e.g. "(time)". A
            // "(dynamic)" tag at the end is removed and the tag before it read instead: "Pause
            // (time)(dynamic)" gives "(time)".
            string description = currentlySelected.Description;
            string visijType = getVisijType(ref description);
            currentlySelected.Description = description;
            if (visijType == "(dynamic)")
            {
                description = currentlySelected.Description.Replace("(dynamic)", "");
                visijType = getVisijType(ref description);
            }


            // With no tag, a property named Default takes its type from the set's DataType
            // property; the tests below accept both "(time)" and "time", and both "(level)" and
            // "level", so either form of DataType value works.
            if (visijType == "") //default
            {
                if (currentlySelected.Name == "Default") //some class default values give default the missing visij type
                {
                    IopenBELNONORProperty datatype = myProperties.getNamedProperty("DataType");
                    if (datatype != null)
                    {
                        visijType = datatype.Value;
                    }
                }
            }

            // Parsing works on a lower-case copy so a suffix like "MS" matches; the unit written
            // back is always lower case.
            string s = v.ToLower();

            if (visijType == "(ssmm)" | visijType == "(time)" | visijType == "time")
            {
                if (s.EndsWith("ms"))
                {
                    // Val reads the leading number and ignores the suffix: "12.6ms" gives 12.6,
                    // rounded to 13, so "13ms". Text with no leading number gives "0ms".
                    v = System.Convert.ToString((int)System.Math.Round(Conversion.Val(s))) + "ms";
                }
                else
                {
                    // cs counts hundredths of a second: "1.5" gives 150 and "2.05" gives 205.
                    // A trailing "s", as this method writes it ("1.50s") and as option lists offer
                    // it ("1s"), is dropped first; other text that is no number throws out of this
                    // method.
                    int cs = (int)System.Math.Round(100 * double.Parse(s.EndsWith("s") ? s.Substring(0, s.Length - 1) : s, System.Globalization.CultureInfo.InvariantCulture));
                    // Pads the hundredths to two digits: 205 splits into 2 and 5 and gives "2.05s"
                    // rather than "2.5s", while 150 gives 2 digits directly as "1.50s".
                    if (cs % 100 < 10)
                    {
                        v = System.Convert.ToString(cs / 100) + ".0" + System.Convert.ToString(cs % 100) + "s";
                    }
                    else
                    {
                        v = System.Convert.ToString(cs / 100) + "." + System.Convert.ToString(cs % 100) + "s";
                    }
                }
            }

            else if (visijType == "(level)" | visijType == "level")
            {
                // Levels are whole percentages clamped to -100..100: "150%" reads as 150 and
                // becomes "100%", "-30" becomes "-30%", and text without a number becomes "0%".
                // Math.Round rounds halves to even, so "2.5" gives "2%".
                int l = (int)System.Math.Round(Conversion.Val(s));
                if (l < -100) l = -100;
                if (l > 100) l = 100;
                v = System.Convert.ToString(l) + "%";
            }
            else if (visijType == "(margin)")
            {
                // A margin may instead be the word default in any case, stored as "default";
                // anything else is handled like a level.
                if (s == "default")
                {
                    v = s;
                }
                else
                {
                    int l = (int)System.Math.Round(Conversion.Val(s));
                    if (l < -100) l = -100;
                    if (l > 100) l = 100;
                    v = System.Convert.ToString(l) + "%";
                }
            }

            // Types not matched above, including no type at all, return the text unchanged.
            return v;
        }

        /// <summary>
        /// Returns the text from the last "(" through the last ")" inclusive, or "" when there is
        /// no "(" or the last ")" comes before it. InStrRev is 1-based and returns 0 when not
        /// found: in "Delay (time)" it finds "(" at 7 and ")" at 12, and Mid(7, 6) gives "(time)".
        /// The description is passed by reference but not changed.
        /// </summary>
        public string getVisijType(ref string description)
        {
            int pos = Strings.InStrRev(description, "(", -1, Microsoft.VisualBasic.CompareMethod.Binary);
            if (pos == 0)
            {
                return "";
            }
            else
            {
                int end = Strings.InStrRev(description, ")", -1, Microsoft.VisualBasic.CompareMethod.Binary);
                if ((end != 0) & (end > pos))
                {
                    return Strings.Mid(description, pos, end - pos + 1);
                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        /// Shows property set p with listener o. When both are the same objects as before, only the
        /// value texts are refreshed, keeping the rows, the scroll position and any open editor;
        /// otherwise every row is rebuilt and the description pane shows the given text, where
        /// {CRLF} and {TAB} stand for a line break and a tab.
        /// </summary>
        public void setProperties(IopenNorroTo p, IopenBELNONORPropertyChangedListener o, string description)
        {
            if ((myPropertyContainer == o) & (myProperties == p))
            {
                updateValues();
                return;
            }

            // Layout stays suspended on both panels while rows are removed and added, and is
            // resumed at the end.
            Panel1.SuspendLayout();
            Panel2.SuspendLayout();

            // Clear only removes the controls, so the old rows' labels are disposed afterwards to
            // free their window handles.
            Control[] oldRows = new Control[Panel1.Controls.Count + Panel2.Controls.Count];
            Panel1.Controls.CopyTo(oldRows, 0);
            Panel2.Controls.CopyTo(oldRows, Panel1.Controls.Count);
            Panel1.Controls.Clear();
            Panel2.Controls.Clear();
            foreach (Control row in oldRows)
            {
                if (row is Label)
                {
                    row.Dispose();
                }
            }

            myPropertyContainer = o;
            myProperties = p;


            //Selection currently viewed in property window

            drawProperties();

            Label2.Text = "Description"; //show abstract;

            // A null description clears the text, but the pane is still made visible below.
            if (description == null)
            {
                descriptionText.Text = "";
            }
            else
            {
                string newDescription = description.Replace("{CRLF}", "\r\n");
                newDescription = newDescription.Replace("{TAB}", "\t");
                descriptionText.Text = newDescription;
            }

            Label2.Visible = true;
            descriptionText.Visible = true;

            Panel1.ResumeLayout();
            Panel2.ResumeLayout();
        }

        /// <summary>
        /// Refreshes the text of every value label from its property through getDisplayValue. The
        /// raw value is compared with the shown text, so a value displayed differently (bracket
        /// prefix, image data) is re-rendered on every call while an unchanged plain value is left
        /// alone. Only Labels are touched, so an open text box keeps its text.
        /// </summary>
        private void updateValues()
        {
            foreach (Control ctl in Panel2.Controls)
            {
                if (ctl is Label)
                {
                    Label lbl = (Label)ctl;
                    string val = ((IopenBELNONORProperty)lbl.Tag).Value;
                    string nameIs = ((IopenBELNONORProperty)lbl.Tag).Name;
                    if (val != lbl.Text)
                    {
                        lbl.Text = getDisplayValue(nameIs, val);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one name label and one value label per property, in the order getProperties
        /// returns them, skipping those whose description contains "(visible = false)". It only
        /// adds, so callers clear Panel1 and Panel2 first as setProperties does. Nothing happens
        /// when no property set is shown.
        /// </summary>
        public void drawProperties()
        {
            if (myProperties != null)
            {
                propertyLabels = new Collection();
                VScrollBar1.Visible = false;
                IopenBELNONORProperty[] l = myProperties.getProperties();
                for (int i = 0; i <= l.Length - 1; i += 1)
                {
                    IopenBELNONORProperty op = l[i];
                    if (!op.Description.Contains("(visible = false)"))
                    {
                        addPropertyName(op);
                        addPropertyValue(op);
                    }
                }

                // addPropertyValue runs after addPropertyName has grown propertyLabels, so each
                // value label starts one row lower than its name; the relayout forced here by -1
                // puts both columns at 0, 17, 34 and so on.
                previoush = -1;
                SetScrollRange();
            }
        }

        /// <summary>
        /// Sets the bar for the rows in Panel1 and shows them from the top row; Panel1_SizeChanged
        /// calls it again when the pane is resized. y is how far the rows overrun Panel1, in whole
        /// rows. A row is 16 high, so Panel1 shows (Height + 1) / 17 whole rows: 15 rows in a
        /// Panel1 164 high, which shows 9, give 255 - 153 = 102, and when all rows fit y is 0 or
        /// less and no scroll bar is shown. The user can move the bar only up to Maximum -
        /// LargeChange + 1, so with LargeChange a row Maximum is y + 16. Maximum is set even when
        /// the bar is hidden.
        /// </summary>
        private void SetScrollRange()
        {
            int y = Panel1.Controls.Count * FONT_HEIGHT - (Panel1.Height + 1) / FONT_HEIGHT * FONT_HEIGHT;
            VScrollBar1.Minimum = 0;
            VScrollBar1.SmallChange = FONT_HEIGHT;
            VScrollBar1.LargeChange = FONT_HEIGHT;
            VScrollBar1.Value = 0;
            if (y > 0)
            {
                VScrollBar1.Maximum = y + FONT_HEIGHT - 1;

                VScrollBar1.Visible = true;

            }
            else //no need for scroll bar visible = false
            {
                VScrollBar1.Maximum = y;
                VScrollBar1.Visible = false;
            }
            // Lays the rows out from the top; when previoush is already 0, nothing moves.
            ResizeControls(0, false);
        }

        /// <summary>
        /// Adds the name label for prop at the next row, at full Panel1 width. Tag links it to the
        /// property by reference, which PropertyNameLabel and UnselectCurrentlySelected search by,
        /// and a click selects the row.
        /// </summary>
        private void addPropertyName(IopenBELNONORProperty prop)
        {
            Label lbl = new Label();

            lbl.Font = this.Font;
            lbl.ForeColor = Color.Black;
            lbl.BackColor = Color.White;
            lbl.BorderStyle = BorderStyle.None;
            lbl.Name = prop.Name;
            lbl.Visible = true;
            lbl.SetBounds(0, propertyLabels.Count * FONT_HEIGHT, Panel1.Width, 16);

            lbl.Text = prop.Name; //-label name
            lbl.Tag = prop;
            lbl.Click += selectProperty;
            Panel1.Controls.Add(lbl);
            propertyLabels.Add(lbl, null, null, null);
        }

        /// <summary>
        /// Sets the description pane's height in pixels; since it docks to the bottom, the grid
        /// above shrinks or grows by the same amount.
        /// </summary>
        public void LayoutDescriptionHeight(int h)
        {
            PanelDescription.Height = h;
        }

        /// <summary>
        /// Turns a stored value into row text. With both arguments present, Image with data shows
        /// "Bitmap Data", SVG always shows "SVG Data", and values over 1000 characters show "Long
        /// Data". Null becomes "". A value beginning with a bracketed prefix loses it: "[Demo]Main"
        /// shows "Main", while "[Demo" without a closing bracket is shown as is.
        /// </summary>
        private string getDisplayValue(string name, string displayValue)
        {
            if ((displayValue != null) & (name != null))
            {
                if (name.Equals("Image") & displayValue.Length > 0)
                {
                    return "Bitmap Data";
                }
                if (name.Equals("SVG"))
                {
                    return "SVG Data";
                }
                if (displayValue.Length > 1000)
                {
                    return "Long Data";
                }
            }
            if (displayValue == null)
            {
                displayValue = "";
            }
            if (displayValue.StartsWith("["))
            {
                int idx = displayValue.IndexOf("]");
                if (idx > 0)
                {
                    return displayValue.Substring(idx + 1);
                }
            }

            return displayValue;
        }

        /// <summary>
        /// Adds the value label for prop to Panel2, tagged with the same property object as its
        /// name label, so clicking either selects the row.
        /// </summary>
        private void addPropertyValue(IopenBELNONORProperty prop)
        {
            Label txt = new Label();
            txt.Font = this.Font;
            txt.ForeColor = Color.Black;
            txt.BorderStyle = BorderStyle.None;
            txt.BackColor = Color.White;
            txt.Visible = true;

            txt.SetBounds(0, propertyLabels.Count * FONT_HEIGHT, Panel2.Width, 16);
            txt.Text = getDisplayValue(prop.Name, prop.Value);

            txt.Tag = prop;

            Panel2.Controls.Add(txt);
            txt.Click += selectProperty;
        }
        /// <summary>
        /// Puts the drop-down button at the right end of the row whose value label has the given
        /// top, one pixel down inside the 16-pixel row. Its Tag stays empty; SelectorShow works
        /// from currentlySelected instead.
        /// </summary>
        private void showComboList(IopenBELNONORProperty selectedProperty, int top)
        {
            currentOptionsSelector = new PictureBox();
            currentOptionsSelector.Image = (Image)getEmbeddedBitmap("NorroTo.comboButton.bmp");
            currentOptionsSelector.Width = 19;
            currentOptionsSelector.Height = 14;
            currentOptionsSelector.Left = Panel2.Width - 20;
            currentOptionsSelector.Top = top + 1;
            currentOptionsSelector.Visible = true;
            currentOptionsSelector.MouseEnter += SelectorEnter;
            currentOptionsSelector.MouseLeave += SelectorExit;
            currentOptionsSelector.Click += SelectorShow;
            insertAsTopmostControl(Panel2, currentOptionsSelector);
        }
        /// <summary>
        /// Same placement as showComboList, but the button's Tag carries the property so BrowseShow
        /// can read the editor name from the sender.
        /// </summary>
        private void showFileBrowser(IopenBELNONORProperty selectedProperty, int top)
        {
            currentOptionsSelector = new PictureBox();
            currentOptionsSelector.Image = (Image)getEmbeddedBitmap("NorroTo.browseButton.bmp");
            currentOptionsSelector.Width = 19;
            currentOptionsSelector.Height = 14;
            currentOptionsSelector.Left = Panel2.Width - 20;
            currentOptionsSelector.Top = top + 1;
            currentOptionsSelector.Visible = true;
            currentOptionsSelector.Tag = selectedProperty;
            currentOptionsSelector.MouseEnter += BrowseEnter;
            currentOptionsSelector.MouseLeave += BrowseExit;
            currentOptionsSelector.Click += BrowseShow;
            insertAsTopmostControl(Panel2, currentOptionsSelector);
        }
        /// <summary>
        /// Makes control the first child of panel, which is the top of its z-order, by emptying the
        /// collection and adding control before the old children in their old order. Keeping the
        /// value labels' order matters because ResizeControls lays them out by position.
        /// </summary>
        private void insertAsTopmostControl(Panel panel, Control control)
        {
            Collection buf = new Collection();
            foreach (object o in panel.Controls)
            {
                buf.Add(o, null, null, null);
            }
            panel.Controls.Clear();
            panel.Controls.Add(control);
            foreach (Control c in buf)
            {
                panel.Controls.Add(c);
            }
        }
        /// <summary>
        /// Opens the editor for the clicked row, whether its name or value label was clicked, since
        /// both carry the property in Tag. The previous row is closed first while currentlySelected
        /// still points at it, so its name label gets its colours back before the new one is
        /// highlighted.
        /// </summary>
        private void selectProperty(object sender, EventArgs e)
        {
            IopenBELNONORProperty newSelected = (IopenBELNONORProperty)((Label)sender).Tag;
            Label selectedLabel = PropertyNameLabel(newSelected);
            UnselectCurrentlySelected();

            selectedLabel.ForeColor = SystemColors.HighlightText;
            selectedLabel.BackColor = SystemColors.Highlight;

            Label propertyValueLabel = PropertyValueLabel(newSelected);
            currentTextBox = new TextBox();

            // The text box covers the value label, shifted 2 pixels right, and starts with the
            // displayed text rather than the raw value; Tag keeps that text so a focus loss
            // without edits enters nothing.
            currentTextBox.Bounds = propertyValueLabel.Bounds;
            currentTextBox.Text = propertyValueLabel.Text;
            currentTextBox.Tag = propertyValueLabel.Text;
            currentTextBox.Left = currentTextBox.Left + 2;
            currentTextBox.WordWrap = false;
            currentTextBox.BorderStyle = BorderStyle.None;
            insertAsTopmostControl(Panel2, currentTextBox);
            currentTextBox.BringToFront();
            // The caret goes to the end of the text before focus is given to the box.
            currentTextBox.Select(currentTextBox.Text.Length, 0);
            currentTextBox.Select();
            currentTextBox.KeyPress += TextEditorKeypress;
            currentTextBox.LostFocus += HandleTextEditorLostFocus;

            // Properties with a custom editor get the browse button; every other property gets the
            // drop-down button, whether or not it has options.
            if (newSelected.hasCustomEditor())
            {
                showFileBrowser(newSelected, propertyValueLabel.Top);
            }
            else
            {
                showComboList(newSelected, propertyValueLabel.Top);
            }

            currentlySelected = newSelected;

            ShowDescription();
            // Passes the text box to the host's solution interface, which must have been set
            // through setSolutionInfo.
            mySolutionInfo.SelectCurrentDesignSheet(currentTextBox, null);
        }

        /// <summary>
        /// Hover images for the browse button; each call loads a new bitmap from the assembly's
        /// resources.
        /// </summary>
        private void BrowseEnter(object sender, EventArgs e)
        {
            if (currentOptionsSelector != null)
                currentOptionsSelector.Image = (Image)getEmbeddedBitmap("NorroTo.browseButtonMouseOver.bmp");
        }

        private void BrowseExit(object sender, EventArgs e)
        {
            if (currentOptionsSelector != null)
                currentOptionsSelector.Image = (Image)getEmbeddedBitmap("NorroTo.browseButton.bmp");
        }
        /// <summary>
        /// Runs the custom editor named by the property. Most editors write prop.Value themselves
        /// without calling the listener; this method then refreshes the value labels and closes the
        /// row. The directory and file editors go through EnterNewValue, which also notifies the
        /// listener.
        /// </summary>
        private void BrowseShow(object sender, EventArgs e)
        {
            IopenBELNONORProperty s = (IopenBELNONORProperty)((Control)sender).Tag;
            string customEditor = s.getCustomEditor();
            switch (customEditor)
            {
                case "555":
                    show555Editor(s);
                    break;
                case "Expression":
                    showFunctionBlockEditor(s);
                    break;
                case "PinOut":
                    showPinOutEditor(s);
                    break;
                case "EEPROMEditor":
                    showEEPROMEditor(s, myProperties.getNamedProperty("eeprom size"));
                    break;
                case "DirectoryBrowser":
                    showDirectoryEditor();
                    break;
                case "comment":
                    showCommentEditor(s);
                    break;
                case "component":
                    showComponentSelect(s);
                    break;
                case "fritzing":
                    showFritzingSelect(s);
                    break;
                case "b64":
                    FileContentEditor(s, "Image File (*.bmp;*.jpg;*.ico;*.png) | *.bmp;*.jpg;*.ico;*.png");
                    break;
                case "belnonor":
                    FileContentEditor(s, "BELNONOR File (*.belnonor) | *.belnonor");
                    break;
                case "DUOAVR":
                    ShowDUOAVR(s);
                    break;
                case "DUOJVM":
                    ShowDUOJVM(s);
                    break;
                default:
                    // Any other editor name opens a file picker filtered by CustomEditorParams; a
                    // name containing "(absolute)" stores the full path instead of one relative to
                    // the solution.
                    showFileEditor(customEditor.Contains("(absolute)"));
                    break;
            }
            updateValues();
            UnselectCurrentlySelected();
        }

        /// <summary>
        /// Chooses the calculator by the value's prefix, ASTABLE or MONO; any other or null value
        /// opens nothing. On OK the calculated values go to the host through UpdatePropertyValues.
        /// </summary>
        private void show555Editor(IopenBELNONORProperty prop)
        {
            if (prop.Value != null)
            {
                if (prop.Value.StartsWith("ASTABLE"))
                {
                    Calculator555 form = new Calculator555();
                    form.Expression = prop.Value;
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        if (UpdatePropertyValuesEvent != null)
                        {
                            UpdatePropertyValuesEvent(form.CalculatedValues);
                        }
                    }

                }
                else if (prop.Value.StartsWith("MONO"))
                {
                    MonoStable555Calculator form = new MonoStable555Calculator();
                    form.Expression = prop.Value;
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        if (UpdatePropertyValuesEvent != null)
                        {
                            UpdatePropertyValuesEvent(form.CalculatedValues);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// CustomEditorParams gives the pin count and must be an integer, else int.Parse throws out
        /// of BrowseShow. The expression is written back only on OK.
        /// </summary>
        private void showFunctionBlockEditor(IopenBELNONORProperty prop)
        {
            FunctionBlockExpression form = new FunctionBlockExpression();
            form.Expression = prop.Value;
            form.PinCount = int.Parse(prop.CustomEditorParams);
            if (form.ShowDialog() == DialogResult.OK)
            {
                prop.Value = form.Expression;
            }
        }

        /// <summary>
        /// The dialog is loaded from the stored text and, on OK, its serialised form replaces the
        /// value.
        /// </summary>
        private void showPinOutEditor(IopenBELNONORProperty prop)
        {
            PinoutEditor form = new PinoutEditor();
            form.Deserialise(prop.Value);
            if (form.ShowDialog() == DialogResult.OK)
            {
                prop.Value = form.serialise();
            }
        }

        /// <summary>
        /// The HEX editor form gets the property itself, and its ExportRPC requests reach the host
        /// as ExportBELNONORProxy through ExportRPCHandler.
        /// </summary>
        private void ShowDUOAVR(IopenBELNONORProperty prop)
        {
            NorroToCSharp.editors.ArduinoHEX form = new NorroToCSharp.editors.ArduinoHEX();
            form.ExportRPC += ExportRPCHandler;
            form.HEXProperty = prop;
            form.ShowDialog();
        }

        /// <summary>
        /// Passes a named property's value of the shown set to the host; if getNamedProperty
        /// returns null for that name, reading Value throws.
        /// </summary>
        public void ExportRPCHandler(object sender, object args)
        {
            if (ExportBELNONORProxyEvent != null)
            {
                ExportBELNONORProxyEvent(myProperties.getNamedProperty("Java App").Value);
            }


        }
        /// <summary>
        /// The app form receives the property, the solution interface and, in its list, the
        /// GrapeVine and SourceProject applications grouped by project.
        /// </summary>
        private void ShowDUOJVM(IopenBELNONORProperty prop)
        {
            NorroToCSharp.editors.JavaApp form = new NorroToCSharp.editors.JavaApp();
            form.JavaProperty = prop;
            form.AppInfo = mySolutionInfo;
            populateApplicationList(form.JavaAppsList, true);
            form.ShowDialog();
        }


        /// <summary>
        /// Edits the value as multi-line text; stored text uses {CRLF} for line breaks, converted
        /// both ways. Values over 1000 characters are cut to 1000 plus a marker before editing, and
        /// on OK the edited text, marker included, becomes the whole value.
        /// </summary>
        private void showCommentEditor(IopenBELNONORProperty prop)
        {
            formComment form = new formComment();
            string data = prop.Value;
            if (data == null)
                data = "";
            if (data.Length > 1000)
                data = data.Substring(0, 1000) + " ... data too long to edit";
            data = data.Replace("{CRLF}", "\r\n");
            form.TextBox1.Text = data;
            if (form.ShowDialog() == DialogResult.OK)
            {
                data = form.TextBox1.Text;
                data = data.Replace("\r\n", "{CRLF}");
                prop.Value = data;
                // The text box, if still open, shows "Data" for text over 100 characters;
                // BrowseShow closes the row right afterwards.
                if (currentTextBox != null)
                {
                    if (data.Length > 100)
                    {
                        currentTextBox.Text = "Data";
                    }
                    else
                    {
                        currentTextBox.Text = data;
                    }
                }
            }
        }


        /// <summary>
        /// On OK with a part chosen, the part text replaces the value; cancelling or choosing
        /// nothing leaves it.
        /// </summary>
        private void showFritzingSelect(IopenBELNONORProperty prop)
        {
            NorroToCSharp.editors.FritzingImporter form = new NorroToCSharp.editors.FritzingImporter();
            form.Info = mySolutionInfo;
            if ((form.ShowDialog() == DialogResult.OK) && (form.selectedPart != null))
            {
                prop.Value = form.selectedPart;
            }
        }
        /// <summary>
        /// On OK with a serialised component, that text replaces the value; otherwise it is left.
        /// </summary>
        private void showComponentSelect(IopenBELNONORProperty prop)
        {
            ComponentLibrary form = new ComponentLibrary();
            if ((form.ShowDialog() == DialogResult.OK) && (form.serialised != null))
            {
                prop.Value = form.serialised;
            }
        }
        /// <summary>
        /// Stores the whole content of a chosen file in the value as Base64, so a 3-byte file
        /// becomes 4 characters. The dialog starts in the solution directory when one is known;
        /// failures setting it or reading the file are ignored and leave the value unchanged.
        /// </summary>
        private void FileContentEditor(IopenBELNONORProperty prop, string filter)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            try
            {
                openFileDialog1.InitialDirectory = mySolutionInfo.SolutionDirectory.LocalPath;
            }
            catch (Exception)
            {
            }
            openFileDialog1.Filter = filter;
            try
            {
                if ((openFileDialog1.ShowDialog() == DialogResult.OK) && File.Exists(openFileDialog1.FileName))
                {
                    string contents = System.Convert.ToBase64String(File.ReadAllBytes(openFileDialog1.FileName));
                    prop.Value = contents;
                }
            }
            catch (Exception)
            {
            }
        }
        private void showEEPROMEditor(IopenBELNONORProperty prop, IopenBELNONORProperty psize)
        {
            string val = prop.Value;

            if ((val != null) && (val != "") && (!val.Contains(",")))
            {
                Uri path = mySolutionInfo.SolutionDirectory;
                if (path != null)
                {
                    Uri absolute = new Uri(path, val);
                    if (File.Exists(absolute.LocalPath))
                    {
                        prop.Value = absolute.LocalPath;
                    }
                }
            }


            EEPROMEdit form = new EEPROMEdit(prop, psize);
            if (form.ShowDialog() == DialogResult.OK)
            {
                string value = form.PropertyValue;

                if (File.Exists(value))
                {
                    Uri path = mySolutionInfo.SolutionDirectory;
                    Uri content = new Uri(value);
                    if (path != null)
                    {
                        content = path.MakeRelativeUri(content);
                        prop.Value = Uri.UnescapeDataString(content.ToString());
                    }
                    else
                    {
                        prop.Value = value;
                    }
                }
                else
                {
                    prop.Value = value;
                }
                if (currentTextBox != null)
                {
                    currentTextBox.Text = prop.Value;
                }
            }
        }

        /// <summary>
        /// Picks a folder starting from the text box's path, or from the solution directory when
        /// the text is empty, and enters the chosen absolute path. Any exception, such as no
        /// solution interface or no open text box, ends the method with nothing entered.
        /// </summary>
        private void showDirectoryEditor()
        {
            try
            {
                FolderBrowserDialog openDialog = new FolderBrowserDialog();
                string s = currentTextBox.Text;
                Uri path = mySolutionInfo.SolutionDirectory;
                if (s == "")
                {
                    openDialog.SelectedPath = path.LocalPath;
                }
                else
                {
                    openDialog.SelectedPath = s;
                }
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    EnterNewValue(openDialog.SelectedPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens a file dialog filtered by CustomEditorParams, preset from the text box, and stores
        /// the choice. The preset tries, in order: the text as given when there is no solution
        /// directory, the solution directory for text starting with "*", the text as an existing
        /// absolute file, and the text resolved against the solution directory.
        /// </summary>
        private void showFileEditor(bool absolutePath)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = currentlySelected.CustomEditorParams;
            string s = currentTextBox.Text;
            Uri path = null;
            if ((mySolutionInfo != null))
            {
                path = mySolutionInfo.SolutionDirectory;
            }

            if (path == null)
            {
                openDialog.FileName = s;
            }
            else if (s.StartsWith(("*")))
            {
                openDialog.InitialDirectory = path.LocalPath;
            }
            else
            {
                try
                {
                    // Directory.Exists and File.Exists resolve a relative text against the
                    // process's current directory, not the solution directory; a missing file
                    // leaves InitialDirectory empty for the next step.
                    if (Directory.Exists(Path.GetDirectoryName(s)) && File.Exists(s))
                    {
                        openDialog.InitialDirectory = Path.GetDirectoryName(s);
                        openDialog.FileName = Path.GetFileName(s);
                    }
                }
                catch (Exception)
                {
                }
                // This relies on InitialDirectory reading as an empty string while it has not been
                // set.
                if (openDialog.InitialDirectory == "")
                {
                    //not an absolute path name
                    //probably a relative path name
                    try
                    {
                        Uri content = new Uri(path, s);
                        openDialog.InitialDirectory = Path.GetDirectoryName(content.LocalPath);
                        openDialog.FileName = Path.GetFileName(content.LocalPath);
                    }
                    catch (Exception)
                    {
                        //either it is not a URL
                        //or the file does not exist
                        openDialog.InitialDirectory = path.LocalPath;
                        openDialog.FileName = s;
                    }
                }
            }
            try
            {
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    // The text box, its Tag, the property and then EnterNewValue all receive the
                    // choice; EnterNewValue stores it again after autoFormat and closes the row.
                    if (absolutePath || (path == null))
                    {
                        currentTextBox.Text = openDialog.FileName;
                        currentTextBox.Tag = openDialog.FileName;
                        currentlySelected.Value = openDialog.FileName;
                        EnterNewValue(openDialog.FileName);
                    }
                    else
                    {
                        Uri content = new Uri(openDialog.FileName);
                        if (path != null)
                        {
                            content = path.MakeRelativeUri(content);
                        }
                        currentTextBox.Text = Uri.UnescapeDataString(content.ToString());
                        currentTextBox.Tag = currentTextBox.Text;
                        currentlySelected.Value = currentTextBox.Text;
                        EnterNewValue(currentTextBox.Text);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Hover images for the drop-down button, loaded anew on each call.
        /// </summary>
        private void SelectorEnter(object sender, EventArgs e)
        {
            if (currentOptionsSelector != null)
                currentOptionsSelector.Image = (Image)getEmbeddedBitmap("NorroTo.comboButtonMouseOver.bmp");
        }

        private void SelectorExit(object sender, EventArgs e)
        {
            if (currentOptionsSelector != null)
                currentOptionsSelector.Image = (Image)getEmbeddedBitmap("NorroTo.comboButton.bmp");
        }

        /// <summary>
        /// True when the description carries any tag whose properties may point at a variable;
        /// SelectorShow then offers globals and locals above the fixed options. The test is
        /// case-sensitive and SelectorShow passes a lower-cased description.
        /// </summary>
        private bool isAVariable(string description)
        {
            if (description.Contains("(int)") | description.Contains("(variable)") | description.Contains("(svariable)") | description.Contains("(time)") | description.Contains("(level)") | description.Contains("(use hash variable)"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for descriptions containing "(clickable)", compared case-sensitively.
        /// </summary>
        private bool isAClickable(string description)
        {
            if (description.Contains("(clickable)"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the text between the leading character and the first "]": "[Demo]Main" gives
        /// "Demo", and callers take Substring(p.Length + 2) to get "Main". A name with no "]" makes
        /// Substring throw ArgumentOutOfRangeException.
        /// </summary>
        private string getProject(string name)
        {
            int endOfName = name.IndexOf("]");
            return name.Substring(1, endOfName - 1);
        }

        /// <summary>
        /// Collects generator applications of five types into one list, in the order MTL, MCH, ARD,
        /// NDO, AMI, then lists them grouped under "--project--" headers. A header is added
        /// whenever the project differs from the previous entry's, so entries of one project that
        /// are not adjacent produce a repeated header.
        /// </summary>
        private void populateCodeGeneators()
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "MTL");
            }

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "MCH");
            }
            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "ARD");
            }
            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "NDO");
            }

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "AMI");
            }
            string p;
            string savedProject = "";
            foreach (var m in msgList)
            {
                p = getProject(m);
                if (p != savedProject)
                {
                    // Headers store an empty value; items show the name without its bracket prefix
                    // and store the full "[project]name", which getDisplayValue shortens again for
                    // the row.
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            currentOptionsList.Tag = "(mtl)";
        }


        /// <summary>
        /// Offers "Next Event" first, then the host's event names in the order returned.
        /// </summary>
        private void populateDanceEvents()
        {
            Collection locals = new Collection();

            if (PopulateUserDanceEventsEvent != null)
            {
                PopulateUserDanceEventsEvent(locals);
            }

            currentOptionsList.Items.Add(new SelectionItem("Next Event"));
            foreach (object local in locals)
            {
                string s = Conversions.ToString(local);
                currentOptionsList.Items.Add(new SelectionItem(s));
            }

            currentOptionsList.Tag = "(danceevent)";
        }

        /// <summary>
        /// Lists XML applications grouped by project, with the same header rule as
        /// populateCodeGeneators.
        /// </summary>
        private void populateXML()
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "XML");
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            currentOptionsList.Tag = "(xml)";
        }

        private void populateBreadboard()
        {
            populateDesignSheets("Breadboard");
        }

        /// <summary>
        /// Lists design sheets of appType grouped by project. The Tag is "(Breadboard)" for every
        /// appType, including the "Pin Diagram" sheets SelectorShow asks for.
        /// </summary>
        private void populateDesignSheets(string appType)
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, appType);
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            currentOptionsList.Tag = "(Breadboard)";
        }

        private void populateSerialPorts()
        {
            // BelnonorIO devices come first with a "BelnonorIO:" prefix, then the OS serial port names. The
            // Tag "(mpasm)" is shared with populateMPASM.
            List<BelnonorIODevice> UsbDevices = BelnonorIODevice.EnumerateBELNONORDevices(true);
            currentOptionsList.Items.Clear();
            foreach (var U in UsbDevices)
            {
                currentOptionsList.Items.Add(new SelectionItem("BelnonorIO:" + U.Name));
            }

            // Port names come from the operating system in no specified order and are shown and
            // stored as they are.
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            for (int i = 0; i <= ports.Length - 1; i += 1)
            {
                string obj = ports[i];
                currentOptionsList.Items.Add(new SelectionItem(obj));
            }
            currentOptionsList.Tag = "(mpasm)";
        }

        /// <summary>
        /// Appends sketches grouped by project after the fixed options SelectorShow has already
        /// added.
        /// </summary>
        private void populateSketches()
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "sketch");
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            currentOptionsList.Tag = "(sketch)";
        }

        /// <summary>
        /// Lists mpasm applications grouped by project, followed by one fixed final entry.
        /// </summary>
        private void populateMPASM()
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "mpasm");
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }

            currentOptionsList.Items.Add(new SelectionItem("MPLABX PLUGIN"));
            currentOptionsList.Tag = "(mpasm)";
        }

        /// <summary>
        /// GrapeVine applications grouped by project; the "(Sub)" Tag makes OptionSelected raise
        /// PopulateDynamicProperties before entering the choice.
        /// </summary>
        private void populateSubroutinePiping()
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "GrapeVine");
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            currentOptionsList.Tag = "(Sub)";
        }

        /// <summary>
        /// General form of the grouped lists: fills lst with applications of type name and tags it
        /// with the name in brackets, e.g. "(LCD)".
        /// </summary>
        private void populateApplication(string name, ListBox lst)
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, name);
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    lst.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                lst.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            lst.Tag = "(" + name + ")";
        }

        /// <summary>
        /// Fills the list with the host's matching property values, each shown and stored as is,
        /// and tags it with the name in brackets.
        /// </summary>
        private void populateComponentProperties(string name, string component, string propertyName)
        {
            List<string> msgList = new List<string>();

            if (PopulateMatchingComponentPropertyEvent != null)
            {
                PopulateMatchingComponentPropertyEvent(msgList, component, propertyName);
            }
            foreach (string m in msgList)
            {
                currentOptionsList.Items.Add(new SelectionItem(m, m));
            }
            currentOptionsList.Tag = "(" + name + ")";
        }

        /// <summary>
        /// Offers each net name once, dropping the first character of every entry. Duplicates are
        /// found through the Collection's keys, which Microsoft.VisualBasic.Collection compares
        /// without regard to case, so "N1" and "n1" appear once. An empty entry makes Substring(1)
        /// throw.
        /// </summary>
        private void populateNET()
        {
            List<string> msgList = new List<string>();
            Collection unique = new Collection();
            if (PopulateMatchingComponentPropertyEvent != null)
            {
                PopulateMatchingComponentPropertyEvent(msgList, "com.solvaria.sim.components.Drawing.PinNet", "Net");
            }
            foreach (string m in msgList)
            {
                string msg = m.Substring(1);
                if (!unique.Contains(msg))
                {
                    currentOptionsList.Items.Add(new SelectionItem(msg, msg));
                    unique.Add(msg, msg, null, null);
                }
            }
        }

        /// <summary>
        /// Lists intensity action names under "--Actions--" (added only when there are some), then
        /// "--Named Colors--" and the colour names. Headers here are ordinary items whose stored
        /// value is their own text.
        /// </summary>
        private void populateColorAction()
        {
            List<string> msgList = new List<string>();

            if (PopulateMatchingComponentPropertyEvent != null)
            {
                PopulateMatchingComponentPropertyEvent(msgList, "BELNONOR.CDK.BELNONORControl.Action.IntensityControl", "Name");
            }

            if (msgList.Count > 0)
                currentOptionsList.Items.Add(new SelectionItem("--Actions--", "--Actions--"));

            msgList.Add("--Named Colors--");
            PopulateColors(msgList);

            foreach (string m in msgList)
            {
                currentOptionsList.Items.Add(new SelectionItem(m, m));
            }
            currentOptionsList.Tag = "(ColorAction)";
        }

        /// <summary>
        /// Appends colour keyword names to list after its existing entries, without sorting or
        /// removing duplicates; being public and static, any caller can fill its own list with it.
        /// </summary>
        public static void PopulateColors(List<string> list)
        {
            /*From https://www.w3.org/TR/css3-color/#colorunits*/
            list.Add("aliceblue");
            list.Add("antiquewhite"); list.Add("aqua");
            list.Add("aquamarine"); list.Add("azure");
            list.Add("beige"); list.Add("bisque");
            list.Add("black"); list.Add("blanchedalmond");
            list.Add("blue"); list.Add("blueviolet");
            list.Add("brown"); list.Add("burlywood");
            list.Add("cadetblue"); list.Add("chartreuse"); list.Add("chocolate"); list.Add("coral"); list.Add("cornflowerblue"); list.Add("cornsilk"); list.Add("crimson"); list.Add("cyan"); list.Add("darkblue"); list.Add("darkcyan"); list.Add("darkgoldenrod"); list.Add("darkgray");
            list.Add("darkgreen"); list.Add("darkgrey");
            list.Add("darkkhaki"); list.Add("darkmagenta");
            list.Add("darkolivegreen"); list.Add("darkorange");
            list.Add("darkorchid"); list.Add("darkred"); list.Add("darksalmon"); list.Add("lightpink"); list.Add("lightsalmon"); list.Add("lightseagreen"); list.Add("lightskyblue"); list.Add("lightslategray"); list.Add("lightslategrey"); list.Add("lightsteelblue"); list.Add("lightyellow"); list.Add("lime"); list.Add("limegreen"); list.Add("linen");
            list.Add("magenta"); list.Add("maroon"); list.Add("mediumaquamarine"); list.Add("mediumblue"); list.Add("mediumorchid"); list.Add("mediumpurple"); list.Add("mediumseagreen");
            list.Add("mediumslateblue");
            list.Add("mediumspringgreen"); list.Add("mediumturquoise"); list.Add("mediumvioletred"); list.Add("midnightblue"); list.Add("mintcream"); list.Add("mistyrose"); list.Add("moccasin"); list.Add("navajowhite"); list.Add("navy"); list.Add("oldlace"); list.Add("olive"); list.Add("olivedrab");
            list.Add("orange"); list.Add("orangered"); list.Add("lightcoral"); list.Add("lightcyan"); list.Add("lightgoldenrodyellow"); list.Add("lightgray"); list.Add("lightgreen"); list.Add("lightgrey"); list.Add("violet"); list.Add("wheat"); list.Add("white"); list.Add("whitesmoke"); list.Add("yellow"); list.Add("yellowgreen");
            list.Add("darkseagreen"); list.Add("darkslateblue"); list.Add("darkslategray"); list.Add("darkslategrey"); list.Add("darkturquoise"); list.Add("darkviolet");
            list.Add("deeppink"); list.Add("deepskyblue"); list.Add("dimgray"); list.Add("dimgrey"); list.Add("dodgerblue"); list.Add("firebrick"); list.Add("floralwhite"); list.Add("forestgreen"); list.Add("fuchsia"); list.Add("gainsboro"); list.Add("ghostwhite"); list.Add("gold"); list.Add("goldenrod");
            list.Add("Gray"); list.Add("grey"); list.Add("green"); list.Add("greenyellow"); list.Add("honeydew"); list.Add("hotpink"); list.Add("indianred"); list.Add("indigo"); list.Add("ivory"); list.Add("khaki"); list.Add("lavender"); list.Add("lavenderblush"); list.Add("lawngreen"); list.Add("lemonchiffon");
            list.Add("lightblue"); list.Add("orchid");
            list.Add("palegoldenrod"); list.Add("palegreen"); list.Add("paleturquoise"); list.Add("palevioletred"); list.Add("papayawhip"); list.Add("peachpuff"); list.Add("peru"); list.Add("pink");
            list.Add("plum"); list.Add("powderblue"); list.Add("purple"); list.Add("red"); list.Add("rosybrown"); list.Add("royalblue"); list.Add("saddlebrown"); list.Add("salmon"); list.Add("sandybrown");
            list.Add("seagreen"); list.Add("seashell"); list.Add("sienna"); list.Add("silver"); list.Add("skyblue"); list.Add("slateblue"); list.Add("slategray"); list.Add("slategrey"); list.Add("snow");
            list.Add("springgreen"); list.Add("steelblue"); list.Add("Tan"); list.Add("teal"); list.Add("thistle"); list.Add("tomato"); list.Add("turquoise");

        }

        /// <summary>
        /// Lists instrument applications grouped by project, tagged "(Instrument)".
        /// </summary>
        private void populateInstruments()
        {
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "VLI");
            }

            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    currentOptionsList.Items.Add(new SelectionItem("--" + p + "--", ""));
                    savedProject = p;
                }
                currentOptionsList.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
            }
            currentOptionsList.Tag = "(Instrument)";
        }

        /// <summary>
        /// useCSharpLib is true when filling the JavaApp editor's list and false for this control's
        /// own drop-down; both lists hold SelectionItem.
        /// </summary>
        private void populateApplicationList(ListBox lst, bool useCSharpLib)
        {
            // GrapeVine applications come first and SourceProject ones after them, under one
            // shared header rule, so a project present in both types can get a header in each
            // part.
            List<string> msgList = new List<string>();

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "GrapeVine");
            }

            if (PopulateApplicationsEvent != null)
            {
                PopulateApplicationsEvent(msgList, "SourceProject");
            }


            string savedProject = "";
            foreach (string m in msgList)
            {
                string p = getProject(m);
                if (p != savedProject)
                {
                    if (useCSharpLib)
                    {
                        lst.Items.Add(new SelectionItem("--" + p + "--", ""));
                    }
                    else
                    {
                        lst.Items.Add(new SelectionItem("--" + p + "--", ""));
                    }
                    savedProject = p;
                }
                if (useCSharpLib)
                {
                    lst.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
                }
                else
                {
                    lst.Items.Add(new SelectionItem(m.Substring(p.Length + 2), m));
                }
            }
            lst.Tag = "(App)";
        }


        /// <summary>
        /// Returns the inner text of the first "(TKL_...)" tag, trimmed: "Files (TKL_HEX )" gives
        /// "TKL_HEX". Without such a tag IndexOf gives -1 and the following calls throw.
        /// </summary>
        private string getFilter(string description)
        {
            int filtstart = description.IndexOf("(TKL_");
            int filtend = description.IndexOf(")", filtstart);
            return description.Substring(filtstart + 1, filtend - filtstart - 1).Trim();
        }


        /// <summary>
        /// Builds and opens the option list for the selected row, below its button. The lower-cased
        /// English description picks the source, and the first tag found in the order tested here
        /// wins, e.g. a description with both "(sketch)" and "(comm)" gets sketches. Untagged
        /// properties get their fixed Options. Only the "(Sub)" Tag set by the fill methods is
        /// acted on later.
        /// </summary>
        private void SelectorShow(object sender, EventArgs e)
        {
            // Closes a list left open by an earlier click; if one was open, this also removes the
            // text box.
            LeaveOptionsList(null, null);
            currentOptionsList = new ListBox();
            IopenBELNONORList list = currentlySelected.Options;
            // The stored value, used to preselect the matching entry.
            string selectedItem = currentlySelected.Value;
            string description = "";
            if (currentlySelected.DescriptionEnglish != null)
            {
                description = currentlySelected.DescriptionEnglish.ToLower(); //default comparison binary method
            }
            currentOptionsList.Tag = "";
            if (description.Contains("(app)"))
            {
                populateApplicationList(currentOptionsList, false);
            }
            else if (description.Contains("(sketch)"))
            {
                // Sketch lists start with the property's fixed options, and populateSketches
                // appends the grouped sketches after them.
                int n = list.ListCount - 1;
                for (int i = 0; i <= n; i += 1)
                {
                    string item = list.getList(i);
                    currentOptionsList.Items.Add(new SelectionItem(item));
                }
                populateSketches();
            }
            else if (description.Contains("(comm)"))
            {
                populateSerialPorts();
            }
            else if (description.Contains("(sub)"))
            {
                populateSubroutinePiping();
            }
            else if (description.Contains("(mpasm)"))
            {
                populateMPASM();
            }
            else if (description.Contains("(xml)"))
            {
                populateXML();
            }
            else if (description.Contains("(net)"))
            {
                populateNET();
            }
            else if (description.Contains("(breadboard)"))
            {
                populateBreadboard();
            }
            else if (description.Contains("(pindiagram)"))
            {
                populateDesignSheets("Pin Diagram");
            }
            else if (description.Contains("(codegen)"))
            {
                populateCodeGeneators();
            }
            else if (description.Contains("(danceevent)"))
            {
                populateDanceEvents();
            }
            else if (description.Contains("(instrument)"))
            {
                populateInstruments();
            }
            else if (description.Contains("(colorproperty)"))
            {
                populateComponentProperties("ColorProperty", "BELNONOR.CDK.BELNONORControl.Property.ColorControl", "Name");
            }
            else if (description.Contains("(frame)"))
            {
                populateComponentProperties("Frame", "OpenBELNONORLibVB.Drawing.Frame", "Name");
            }
            else if (description.Contains("(intensityaction)"))
            {
                populateComponentProperties("IntensityAction", "BELNONOR.CDK.BELNONORControl.Action.IntensityControl", "Name");
            }
            else if (description.Contains("(opacityaction)"))
            {
                populateComponentProperties("OpacityAction", "BELNONOR.CDK.BELNONORControl.Action.OpacityControl", "Name");
            }
            else if (description.Contains("(coloraction)"))
            {
                populateColorAction();
            }
            else if (description.Contains("(lcd)"))
            {
                populateApplication("LCD", currentOptionsList);
            }
            else if (isAClickable(description))
            {
                // Clickables are shown and stored as their string form; none found leaves the list
                // empty.
                Collection clickables = new Collection();

                if (PopulateClickableEvent != null)
                {
                    PopulateClickableEvent(clickables);
                }

                if (clickables.Count > 0)
                {
                    foreach (object clickable in clickables)
                    {
                        string s = Conversions.ToString(clickable);
                        currentOptionsList.Items.Add(new SelectionItem(s, s));
                    }
                }
            }
            else if (isAVariable(description))
            {
                Collection locals = new Collection();
                Collection globals = new Collection();

                if (PopulateVariablesEvent != null)
                {
                    PopulateVariablesEvent(locals, globals); //return globals and locals to this object
                }

                if (globals.Count > 0)
                {
                    // Headers here are plain strings, not SelectionItem; clicking one makes
                    // OptionSelected's cast throw inside its try, so nothing is entered.
                    currentOptionsList.Items.Add("--Global Variables--");
                    foreach (object global in globals)
                    {
                        string s = Conversions.ToString(global);
                        // Shown without the 7-character "global_" prefix and stored with it, so
                        // autoFormat passes it through: "global_count" shows "count".
                        currentOptionsList.Items.Add(new SelectionItem(s.Substring(7), s));
                    }
                }
                if (locals.Count > 0)
                {
                    currentOptionsList.Items.Add("--Local Variables--");
                    foreach (object local in locals)
                    {
                        string s = Conversions.ToString(local);
                        // Locals are treated the same way with the 6-character "local_" prefix.
                        currentOptionsList.Items.Add(new SelectionItem(s.Substring(6), s));
                    }

                }
                // The property's fixed options follow the variables.
                currentOptionsList.Items.Add("--Constants--"); //bottom part is the actual fixed list
                int n = list.ListCount - 1;
                for (int i = 0; i <= n; i += 1)
                {
                    string item = list.getList(i);
                    currentOptionsList.Items.Add(new SelectionItem(item));
                }
            }
            else
            {
                // Untagged properties list only their fixed options.
                int n = list.ListCount - 1;
                for (int i = 0; i <= n; i += 1)
                {
                    string item = list.getList(i);
                    currentOptionsList.Items.Add(new SelectionItem(item));
                }
            }
            currentOptionsList.SelectedItem = selectedItem;
            currentOptionsList.ForeColor = Color.Black;
            currentOptionsList.BorderStyle = BorderStyle.FixedSingle;
            currentOptionsList.Width = Panel2.Width;
            // The list opens right under the button, which is 14 high at the row top + 1, so 15
            // pixels below the row's top.
            currentOptionsList.Top = currentOptionsSelector.Top + currentOptionsSelector.Height;
            // Losing focus or leaving closes the list; a click enters the selected option.
            currentOptionsList.LostFocus += LeaveOptionsList;
            currentOptionsList.Leave += LeaveOptionsList;
            currentOptionsList.Click += OptionSelected;
            insertAsTopmostControl(Panel2, currentOptionsList);
            if (currentOptionsList != null)
            {
                currentOptionsList.Select();
            }
        }

        /// <summary>
        /// Enters edited text when the text box loses focus, but only when its text differs from
        /// Tag, so merely opening and leaving a row writes nothing.
        /// </summary>
        private void HandleTextEditorLostFocus(object sender, EventArgs e)
        {
            if (currentTextBox != null)
            {
                string tag = "";
                if (currentTextBox.Tag != null)
                {
                    tag = Conversions.ToString(currentTextBox.Tag);
                }
                if (currentTextBox.Text != tag)
                {
                    // As with Enter, text the property's format refuses (e.g. a time that is not
                    // a number) is dropped, and the value stays as it was.
                    try
                    {
                        EnterNewValue(currentTextBox.Text);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Enter commits the text; other keys type normally. Any exception, such as text autoFormat
        /// cannot read, is ignored and the row stays open.
        /// </summary>
        private void TextEditorKeypress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (Conversions.ToString(e.KeyChar) == "\r")
                {
                    // Tag is updated first so that a LostFocus raised while the box is being
                    // removed finds Text equal to Tag and does not enter the value a second time.
                    currentTextBox.Tag = currentTextBox.Text;
                    EnterNewValue(currentTextBox.Text);
                    // Marks the key handled so the text box does not act on the Enter character
                    // itself.
                    e.Handled = true;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enters the clicked option's stored value, not its shown text. A click with nothing
        /// selected only closes the row.
        /// </summary>
        private void OptionSelected(object sender, EventArgs e)
        {

            if (currentOptionsList.SelectedItem == null)
            {
                UnselectCurrentlySelected();
                return;
            }

            if ((currentOptionsList.Tag != null) && Conversions.ToString(currentOptionsList.Tag).Contains("(Sub)"))
            {

                // For "(Sub)" lists the host first rebuilds the set's dynamic properties for the
                // chosen value, and the listener is told before the value itself is entered.
                if (PopulateDynamicProperties != null)
                {
                    PopulateDynamicProperties(((SelectionItem)currentOptionsList.SelectedItem).value, myProperties);
                }
                myPropertyContainer.propertyChanged();
            }

            try
            {
                EnterNewValue(((SelectionItem)currentOptionsList.SelectedItem).value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Commits text to the selected property unless its description has "(readonly)", then
        /// closes the row. autoFormat runs first, so an exception from it skips the close and
        /// leaves the value and the open row as they were for the caller to catch. With a listener
        /// all value labels are refreshed; without one only this row's label.
        /// </summary>
        private void EnterNewValue(string Value)
        {
            if (!currentlySelected.Description.Contains("(readonly)"))
            {
                currentlySelected.Value = autoFormat(Value);
                if (myPropertyContainer != null)
                {
                    myPropertyContainer.propertyChanged();
                    updateValues();
                }
                else
                {
                    PropertyValueLabel(currentlySelected).Text = getDisplayValue(currentlySelected.Name, currentlySelected.Value);
                }
            }
            UnselectCurrentlySelected();
        }

        /// <summary>
        /// Closes the option list and also removes the text box, nulling both; the button stays.
        /// Handlers come off before the list leaves the panel, so a LostFocus or Leave raised by
        /// the removal does not reach them. Does nothing when no list is open.
        /// </summary>
        private void LeaveOptionsList(object sender, EventArgs e)
        {
            if (currentOptionsList != null)
            {
                currentOptionsList.LostFocus -= LeaveOptionsList;
                currentOptionsList.Leave -= LeaveOptionsList;
                currentOptionsList.Click -= OptionSelected;
                Panel2.Controls.Remove(currentOptionsList);
                Panel2.Controls.Remove(currentTextBox);
                currentOptionsList = null;
                currentTextBox = null;
            }
        }

        /// <summary>
        /// Shows the selected property's name as the title and its raw Description, tags included,
        /// replacing the text setProperties put there; without a selection both are hidden.
        /// </summary>
        private void ShowDescription()
        {
            if (currentlySelected == null)
            {
                Label2.Visible = false;
                descriptionText.Visible = false;
                return;
            }
            Label2.Text = currentlySelected.Name;
            descriptionText.Text = currentlySelected.Description;
            Label2.Visible = true;
            descriptionText.Visible = true;

        }

        /// <summary>
        /// Finds the name label whose Tag is the same object as p; null if none matches.
        /// </summary>
        private Label PropertyNameLabel(IopenBELNONORProperty p)
        {
            foreach (Control x in Panel1.Controls)
            {
                if (x.Tag == p)
                {
                    return (Label)x;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first Panel2 child whose Tag is p, cast to Label. The browse button also
        /// carries the property in Tag and sits first in Panel2 while shown, so the cast then
        /// throws and the catch returns null.
        /// </summary>
        private Label PropertyValueLabel(IopenBELNONORProperty p)
        {
            try
            {
                foreach (Control x in Panel2.Controls)
                {
                    if (x.Tag == p)
                    {
                        return (Label)x;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Closes any editor, meaning the list, the text box and the button, and restores the
        /// normal colours of currentlySelected's name label; currentlySelected itself is kept.
        /// </summary>
        private void UnselectCurrentlySelected()
        {
            LeaveOptionsList(null, null);
            Panel2.Controls.Remove(currentTextBox);
            Panel2.Controls.Remove(currentOptionsSelector);
            currentOptionsSelector = null;
            currentTextBox = null;
            foreach (Control lbl in Panel1.Controls)
            {
                if (lbl.Tag == currentlySelected)
                {
                    lbl.ForeColor = Color.Black;
                    lbl.BackColor = Color.White;
                }
            }
        }

        private void Panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Moves the rows to the bar's position.
        /// </summary>
        private void VScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            ResizeControls(VScrollBar1.Value, true);
        }

        /// <summary>
        /// Lays out rows by position in each panel's Controls collection, not by property. Panel1
        /// and Panel2 rows therefore line up only while both collections hold their rows in the
        /// same order. Panel2's rows are its Labels; an open editor (text box, button, list) is
        /// moved as far as the rows, so it stays where it was opened beside its row.
        /// </summary>
        private void ResizeControls(int topcontrol, bool suspend)
        {
            // The position is rounded to whole rows and negated: a bar value of 40 gives 40 / 17 ≈
            // 2.35, rounded to 2, so the first row goes to -34 and the third row shows at the top.
            // Since 17 is odd, k / 17 is never exactly a half, so the rounding mode has no effect.
            int newTop = (int)System.Math.Round(topcontrol / 17.0) * -FONT_HEIGHT;
            if (newTop != previoush)
            {
                // Non-Label children of Panel2 (open editors) move by the difference from the last
                // top: scrolling from 0 to -34 moves a text box up 34 pixels.
                int shift = newTop - previoush;
                previoush = newTop;

                if (suspend)
                {
                    Panel1.SuspendLayout();
                    Panel2.ResumeLayout();
                }
                foreach (Control ctl in Panel1.Controls)
                {
                    ctl.Top = newTop;
                    newTop += FONT_HEIGHT;
                }
                // Restarts at the new first-row top for the value column.
                newTop = previoush;
                foreach (Control ctl in Panel2.Controls)
                {
                    if (ctl is Label)
                    {
                        ctl.Top = newTop;
                        newTop += FONT_HEIGHT;
                    }
                    else
                    {
                        ctl.Top += shift;
                    }
                }
                if (suspend)
                {
                    Panel1.ResumeLayout();
                    Panel2.ResumeLayout();
                }
            }
        }

        private void Panel2_Click(object sender, EventArgs e)
        {
            LeaveOptionsList(null, null);
        }

        private void Panel2_Paint_1(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Keeps every child as wide as the panel, then moves the open button to the right edge
        /// beside its row's value label; if no value label is found for the selected property, the
        /// row is closed.
        /// </summary>
        private void Panel2_SizeChanged(object sender, EventArgs e)
        {
            foreach (Control ctl in Panel2.Controls)
            {
                try
                {
                    ctl.Width = Panel2.Width;
                }
                catch (Exception)
                {
                }
            }

            if (currentOptionsSelector != null)
            {
                Label label = PropertyValueLabel(currentlySelected);
                if (label == null)
                {
                    UnselectCurrentlySelected();
                }
                else
                {
                    currentOptionsSelector.Left = Panel2.Width - 20;
                    currentOptionsSelector.Top = label.Top + 1;
                }
            }
        }

        private void Panel1_Click(object sender, EventArgs e)
        {
            LeaveOptionsList(null, null);
        }

        private void Panel1_MouseWheel(object sender, MouseEventArgs e)
        {

        }

        private void Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Besides matching widths, recomputing the scroll range sets the bar back to 0, so
        /// resizing always shows the rows from the top again.
        /// </summary>
        private void Panel1_SizeChanged(object sender, EventArgs e)
        {
            foreach (Control ctl in Panel1.Controls)
            {
                ctl.Width = Panel1.Width;
            }
            SetScrollRange();
        }

        private void PanelDescription_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Loads a bitmap from this assembly's manifest resources by its full name, namespace
        /// prefix included, as in "NorroTo.comboButton.bmp". A name not found gives a null stream,
        /// which the Bitmap constructor rejects with an exception, and each call makes a new
        /// Bitmap.
        /// </summary>
        public Bitmap getEmbeddedBitmap(string name)
        {
            Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            return new Bitmap(stm);
        }

        private void descriptionText_Click(object sender, EventArgs e)
        {

        }

        private void PanelHeader_Paint(object sender, PaintEventArgs e)
        {

        }

        private void descriptionText_Click_1(object sender, EventArgs e)
        {

        }

        private void Splitter2_SplitterMoved(object sender, SplitterEventArgs e)
        {

        }

        /// <summary>
        /// Edit commands from the host act on the open text box only and do nothing when no row is
        /// open.
        /// </summary>
        public void Undo()
        {
            if (currentTextBox != null)
                currentTextBox.Undo();
        }

        public void Copy()
        {
            if (currentTextBox != null)
                currentTextBox.Copy();
        }

        public void Paste()
        {
            if (currentTextBox != null)
                currentTextBox.Paste();
        }

        /// <summary>
        /// Pasting an empty string replaces the selected text with nothing, which deletes it.
        /// </summary>
        public void Delete()
        {
            if (currentTextBox != null)
                currentTextBox.Paste("");
        }
    }
}
