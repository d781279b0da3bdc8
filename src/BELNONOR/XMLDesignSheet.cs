using com.solvaria.interfaces;
using System;
using System.Xml;
using System.Windows.Forms;
using VelneNo.Syntax.Parsers;
using VelneNo.Syntax;
using System.Runtime.CompilerServices;
using BELNONOR;
using BELNONOR.Languages.AnyEditor;

namespace BELNONOR
{
        // Everything associated with an XML View tab.
        public class XMLDesignSheet : BELNONOR.Core.DesignSheet, ILanguageProvider
        {
            private string name;
            private Panel editor;
            private ToolStrip toolbar;
            protected BELNONOREditor xmlEdit; // not const, can acces in constructor

            /// <summary>
            /// Editor tab for one XML file. A file that fails to parse is tolerated because it may
            /// be new, and the editor loads the raw text either way.
            /// </summary>
            public XMLDesignSheet(BELNONOR.Core.BELNONORProjectX parent, Uri filename) : base(parent)
            {
                XmlDocument doc = new XmlDocument();
                // try and load it, might be new file, no doc to load yet
                try
                {
                    doc.Load(filename.LocalPath);
                }
                catch (Exception ex)
                {
                    // A parse failure only clears the parsed document. The file is still opened as
                    // text below.
                    doc = null;
                }

                DesignFile = filename;
                toolbar = new ToolStrip();
                editor = new Panel();
                xmlEdit = new BELNONOREditor();
                // The sheet is the editor's language provider, supplying the XML comment lexer.
                xmlEdit.Language = this;

                xmlEdit.LoadFile(filename.LocalPath);
            
                // set the controls size and docking options to fill the parent panel
                editor.Dock = DockStyle.Fill;
                xmlEdit.Dock = DockStyle.Fill;

                // attach events for drag drop even though we are not supporting this yet
                xmlEdit.AllowDrop = true;
                xmlEdit.DragEnter += this.DragEnterHandler;
                xmlEdit.DragDrop += this.DragDropHandler;

                editor.Controls.Add(xmlEdit);

                AddTitle(editor);
            }

            public object Lexer {
                get {
                    return new XmlCommentParser();
                }
            }

            /// <summary>
            /// XML sheets produce no build output.
            /// </summary>
            public string Build(string lornedex, string[] files, Boolean targetEmbedded) {
                return null;
            }

            public override string getTreeImage {
                get
                {
                    return "XML";
                }
            }

            #region "drag and drop"
            private void DragEnterHandler(object sender, DragEventArgs e)
            {
                if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
                {
                    e.Effect = DragDropEffects.All;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }

            /// <summary>
            /// Dropping a tree node selects the design sheet given by the node's Tag, and no text
            /// is inserted.
            /// </summary>
            private void DragDropHandler(object sender, DragEventArgs e)
            {
                if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
                {
                    // We are only dealing with the scenario where a node has been selected to copy. (no drag between treeview and form)
                    TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                    BELNONORApp.SelectCurrentDesignSheet(node.Tag, editor.Parent); // Get the tag from the data di = node.Tag
                }
            }
            #endregion

            public override string SheetType {
                get 
                {
                    return DESIGN_SHEET_TYPE_XML;
                }
            }

            public override int getDefaultViewSlot()
            {
                return 2;
            }

            public override Panel getEditor()
            {
                return editor;
            }

            /// <summary>
            /// The runtime view is the same panel as the editor.
            /// </summary>
            public override Panel getRuntime()
            {
                return editor;
            }

            public override string Extension
            {
                get
                {
                    return ".XML";
                }
            }

            /// <summary>
            /// Saves the editor's current text as-is, whatever the snapShot flag.
            /// </summary>
            override public string ToXml(Boolean snapShot)
            {
                return xmlEdit.SourceText;
            }
        }
}
