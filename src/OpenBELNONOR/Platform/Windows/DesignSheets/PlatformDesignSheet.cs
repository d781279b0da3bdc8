/*
 * Provides the shared base for design sheets on the Windows platform: it builds a vertical
 * splitter and an optional title bar, and tracks the sheet's backing file, tree node and host
 * application. It also switches between design-time and runtime layouts. Subclasses supply the
 * XML, file extension, key, tree image and how a sheet is brought into view. Clicking the title,
 * or the panel passed to AddTitle, calls SelectDesignIntoView, and the highlight methods recolor
 * the title and splitter from the host's option colors. Change detection compares a snapshot from
 * ToXml with the saved file after both pass through stripTransientValues.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using com.solvaria.interfaces;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using Ionic.Zlib;
using OpenBELNONOR.Platform.Windows.Fritzing;

namespace OpenBELNONOR.Platform.Windows.DesignSheets
{
    public abstract class PlatformDesignSheet
    {
        /// ABSTRACT PROPERTIES

        #region ABSTRACT PROPERTIES
        /// <summary>
        /// implemented in subclasses returns the image used for the sheet in the tree
        /// </summary>
        /// 
        public abstract string getTreeImage
        {
            get;
        }

        #endregion

        /// ABSTRACT METHODS 

        #region ABSTRACT METHODS


        public abstract void SelectDesignIntoView();
        #endregion

        /// UI COMPONENTS

        #region UI COMPONENTS

        protected System.Windows.Forms.Splitter splitVertical;
        /// <summary>
        /// Optional toolbox area; when it stays null, InitialiseRuntime and InitialiseDesignTime
        /// leave both it and the splitter untouched.
        /// </summary>
        protected System.Windows.Forms.Panel toolboxPanel;

        protected System.Windows.Forms.Label titleLabel;
        protected System.Windows.Forms.Panel titlePanel;
        protected System.Windows.Forms.Panel thePanel;
        protected System.Windows.Forms.ToolStrip strip;
        protected int strippedItemCount;
        protected int ToolbarItemCount;

        /// <summary>
        /// Backing field for Node; the DisplayName setter writes into this node's text rather than
        /// into any file name.
        /// </summary>
        protected System.Windows.Forms.TreeNode theTreeNode;

        #endregion

        /// <summary>
        /// Set by the constructor only when a non-null app is passed, otherwise it stays null until
        /// the BELNONORApp setter is used.
        /// </summary>
        protected IVBBApp _BELNONORApp;

        
        /// <summary>
        /// Null means the sheet has never been saved: DisplayName then falls back to "New" plus the
        /// extension, and IsChanged reports true.
        /// </summary>
        protected Uri designFile_;

        /// <summary>
        /// With a null app nothing is built, so splitVertical stays null and later splitter
        /// recoloring throws inside the highlight methods' catch blocks.
        /// </summary>
        public PlatformDesignSheet(IVBBApp BELNONORApp)
        {
            if (BELNONORApp != null)
            {
                
               
                    _BELNONORApp = BELNONORApp;

                    splitVertical = new System.Windows.Forms.Splitter();
                    splitVertical.Dock = System.Windows.Forms.DockStyle.Left;
                    splitVertical.Cursor = System.Windows.Forms.Cursors.VSplit;
                    // The splitter starts in the unselected color, the same state UnHighlight
                    // restores.
                    splitVertical.BackColor = System.Drawing.Color.FromArgb(BELNONORApp.Options.TitleBarUnSelectedColor.ToArgb());
                    splitVertical.Width = 6;

                
            }
            
        }

        public virtual void Close()
        {

        }                

        
        public virtual void Dispose()
        {

        }

        #region GETTERS 

        
        /// <summary>
        /// return the editor for the DesignSheet
        /// </summary>
        /// 
        public virtual System.Windows.Forms.Panel getEditor()
        {
            return null;
        }

        public virtual System.Windows.Forms.Panel getRuntime()
        {
            return null;
        }

        
        /// <summary>
        /// Clicking either the panel or the title selects this sheet into view. BELNONORApp must be
        /// set before this is called.
        /// </summary>
        public void AddTitle(object abstractPanel)
        {
            // Throws InvalidCastException if the argument is not a Panel; nothing has been built
            // at that point.
            Panel p = (Panel)abstractPanel;

            titlePanel = new Panel();
            // Goes through the virtual BELNONORApp property, so a subclass override or a value set
            // after construction is used here.
            titlePanel.BackgroundImage = new Bitmap(BELNONORApp.PlatformToolkit.GetImageResource("ToolboxTitleBackground3.bmp"));
            titlePanel.BackgroundImageLayout = ImageLayout.Stretch;
            titlePanel.Height = 18;
            titlePanel.Dock = DockStyle.Top;
            // AutoSize lets the bar grow past 18 pixels when the label needs more room.
            titlePanel.AutoSize = true;

            titleLabel = new Label();
            titleLabel.Text = DisplayName;
            titleLabel.BackColor = Color.Transparent;
            titleLabel.Height = 18;
            titleLabel.AutoSize = true;
            titleLabel.Location = new Point(2, 2);

            titlePanel.Controls.Add(titleLabel);

            p.Controls.Add(titlePanel);
            // Only the panel and the title bar are wired; the label has no handler, so a click on
            // its text does not select the sheet.
            p.Click += new EventHandler(panel_Click);
            titlePanel.Click += new EventHandler(panel_Click);
        }

        #endregion

        #region IDESIGNSHEET IMPLEMENTATION

        /// <summary>
        /// The label is refreshed from DisplayName, which reads designFile_, not newName; it only
        /// shows the new name if DesignFile already points at newName. Any exception yields false,
        /// including a null titleLabel after the file has already moved.
        /// </summary>
        public virtual bool RenameUri(Uri oldName, Uri newName)
        {
            try
            {

                File.Move(oldName.LocalPath, newName.LocalPath);
                titleLabel.Text = DisplayName;
                return true;
            }
            catch (Exception)
            {
                return false;
            }


        }

        public System.Windows.Forms.Panel ViewPanel
        {
            get { return thePanel; }
            set { thePanel = value; }
        }

        public Uri DesignFile
        {
            get { return designFile_; }
            set { designFile_ = value; }
        }


        /// <summary>
        /// Applied to both sides of the IsChanged comparison; the base version returns the text
        /// unchanged, and overrides can remove text that should not count as a change.
        /// </summary>
        public virtual string stripTransientValues(string xml)
        {
            return xml;
        }
        /// <summary>
        /// Compares a snapshot of the current XML with the saved file. Any error, including an
        /// unsaved sheet with a null DesignFile, reports the sheet as changed.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                try
                {

                    // The live side uses ToXml(true) while Save writes ToXml(false), so any
                    // difference between those two outputs reads as a change unless
                    // stripTransientValues removes it.
                    string thisXml = stripTransientValues(this.ToXml(true));
                    string readXml =stripTransientValues(File.ReadAllText(this.DesignFile.LocalPath));
                    return !(thisXml.Equals(readXml));
                }
                catch (Exception)
                {
                    return true;
                }
                
            }
        }

        public virtual IVBBApp BELNONORApp
        {
            get
            {
                return _BELNONORApp;
            }
            set
            {
                _BELNONORApp = value;
            }
        }

        void panel_Click(object sender, EventArgs e)
        {
            this.SelectDesignIntoView();
        }

        /// <summary>
        /// The title is recolored only after AddTitle has run, but the splitter is always
        /// recolored; if splitVertical is null the exception is swallowed and the method just
        /// returns.
        /// </summary>
        public virtual void HighlightSelect()
        {
            try
            {
                if (titlePanel != null)
                {
                    titlePanel.BackgroundImage = new Bitmap(BELNONORApp.PlatformToolkit.GetImageResource("ToolboxTitleBackground2.bmp"));
                    titleLabel.ForeColor = Color.White;
                    

                }
                splitVertical.BackColor = Color.FromArgb(BELNONORApp.Options.TitleBarSelectedColor.ToArgb());
                
                
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Unlike HighlightSelect there is no null check, so on a sheet without a title the first
        /// line throws and the splitter keeps its old color.
        /// </summary>
        public virtual void UnHighlight()
        {
            try
            {                
                titlePanel.BackgroundImage = new Bitmap(BELNONORApp.PlatformToolkit.GetImageResource("ToolboxTitleBackground3.bmp"));
                titleLabel.ForeColor = Color.Gray;
                splitVertical.BackColor = Color.FromArgb(BELNONORApp.Options.TitleBarUnSelectedColor.ToArgb());
            }
            catch (Exception)
            {
            }
        }


        public virtual TreeNode Node
        {
            get
            {
                return theTreeNode;
            }
            set
            {
                theTreeNode = value;
            }
        }

        public abstract string ToXml(bool snapshot);

        /// <summary>
        /// Prefers the real file name on disk; for a file that does not exist it takes the last URI
        /// segment and decodes only %20, so "My%20Sheet.x" becomes "My Sheet.x" while other escapes
        /// stay as they are.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
            
                if (designFile_ == null)
                {
                    
                    return "New" + Extension;
                }
                else
                {
                    if (File.Exists(designFile_.LocalPath))
                    {
                        return new FileInfo(designFile_.LocalPath).Name;
                    }
                    else
                    {
                        string[] arr = designFile_.Segments;
                        return arr[arr.Length - 1].Replace("%20", " ");
                    }
                   
                }

            }

            // Only the tree node text changes; the getter keeps deriving its value from
            // designFile_, and with no node the value is dropped.
            set
            {
                if (theTreeNode != null)
                    theTreeNode.Text = value;
            }
        }

        public abstract string Extension
        {
            get;
        }

        public abstract string Key
        {
            get;
        }



        /// <summary>
        /// write the xml of the sheet to the given uri
        /// </summary>

        public virtual void Save(Uri projectDirectory)
        {
            // Writes the non-snapshot XML to the given URI; the file is not set as DesignFile
            // here.
            BELNONORApp.PlatformToolkit.WriteStringToUri(projectDirectory, ToXml(false));
        }

        /// <summary>
        /// set the panel visibility etc -> edits cannot be performed from now on
        /// </summary>

        public virtual void InitialiseRuntime()
        {
            // Hides the splitter together with the toolbox, so the editing layout disappears as
            // one unit.
            if (toolboxPanel != null)
            {
                toolboxPanel.Visible = false;
                splitVertical.Visible = false;
            }

        }

        /// <summary>
        /// set the panel visibility etc -> edits can be made from now on
        /// </summary>

        public virtual void InitialiseDesignTime()
        {
            // Exact reverse of InitialiseRuntime, under the same null guard.
            if (toolboxPanel != null)
            {
                toolboxPanel.Visible = true;
                splitVertical.Visible = true;
            }
        }

        #endregion ~IDESIGNSHEET IMPLEMENTATION
    }
}
