/*
 * Keeps three stacked layouts of design sheets, with one, two and three panes separated by
 * splitters, and tracks which layout is current. The nested DesignView holds, for one layout, the
 * sheet in each pane and each pane's panel. ViewManager forwards selection, panel and
 * default-sheet requests to the current layout, while removal and default placement reach several
 * layouts. A three-button toolbar picks a layout by zero-based index through
 * BELNONORApp.SelectView, and the CurrentView setter keeps its checked button in step. Panes
 * accept tree nodes dragged onto them, show a placeholder message while empty, and ToXml writes
 * the current layout index and each pane's sheet name.
 */
namespace BELNONOR
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Xml.Serialization;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using BELNONOR.Core;

    public class ViewManager : ViewManagerX
    {
        /// <summary>
        /// Layouts at indices 0 to 2 hold one, two and three panes; the fourth array slot is never
        /// filled, so a valid view index is 0 to 2.
        /// </summary>
        private DesignView[] views;
        /// <summary>
        /// The layout that getPanel, SelectDesign, GetDefaultDesign, View and ShowAll act on.
        /// </summary>
        private DesignView theCurrentView;
        /// <summary>
        /// Null until createViewStip runs; until then CurrentView does not touch button checks.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolbar = null;
        /// <summary>
        /// Zero-based index of the layout the current perspective chooses; it sets the initial
        /// layout and pre-checks that layout's button.
        /// </summary>
        private int defaultView;

        public ViewManager(int panelHeight)
        {
            this.defaultView = BELNONORCore.BELNONORApp.CurrentPerspective.DefaultViews;

            // View holders
            this.views = new DesignView[4];
            this.views[0] = new DesignView(1, panelHeight);
            this.views[1] = new DesignView(2, panelHeight);
            this.views[2] = new DesignView(3, panelHeight);

            // Runs before any toolbar exists, so it only sets the current layout.
            this.CurrentView = this.defaultView;
        }

        /// <summary>
        /// Position of the current layout, found by reference; -1 when no entry matches.
        /// </summary>
        private int getCurrentViewIndex()
        {
            for (int i = 0, upper = this.views.Length - 1; i <= upper; ++i)
            {
                if (this.theCurrentView == this.views[i])
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A sheet may sit in several layouts at once, so it is cleared from all three.
        /// </summary>
        public void Remove(DesignSheet design)
        {
            this.views[0].removeDesign(design);
            this.views[1].removeDesign(design);
            this.views[2].removeDesign(design);

        }

        /// <summary>
        /// The pane panel showing the sheet in the current layout, or null when that layout does
        /// not show it.
        /// </summary>
        public Panel getPanel(DesignSheet design)
        {
            return this.theCurrentView.getPanel(design);
        }

        /// <summary>
        /// viewId is the zero-based layout index; the sheets fill its panes from the first, in
        /// collection order.
        /// </summary>
        public void LayoutDesign(int viewId, Collection designs)
        {
            this.views[viewId].SelectViews(designs);
        }

        public DesignSheet GetDefaultDesign()
        {
            return this.theCurrentView.GetDefaultDesign();
        }

        /// <summary>
        /// split is the 1-based pane count that names the bitmap, while the tag stores the
        /// zero-based layout index: split 2 loads SplitWindow2.bmp and gets tag 1.
        /// </summary>
        private ToolStripButton createViewButton(int split)
        {
            ToolStripButton viewButton = new ToolStripButton();
            viewButton.Image = BELNONORCore.getEmbeddedBitmap("SplitWindow" + split + ".bmp");

            split = (split - 1) + 0;
            viewButton.Tag = split;
            viewButton.Checked = (split == this.defaultView);

            viewButton.Click += this.HandleViewSelect;

            return viewButton;
        }

        /// <summary>
        /// Passes the zero-based layout index from the button tag to BELNONORApp.SelectView.
        /// </summary>
        private void HandleViewSelect(object sender, EventArgs e)
        {
            BELNONORCore.BELNONORApp.SelectView((int)((ToolStripButton)sender).Tag);
        }

        /// <summary>
        /// Buttons are added for one, two and three panes in that order, so an item's index equals
        /// its layout index, which the CurrentView setter relies on.
        /// </summary>
        public ToolStrip createViewStip()
        {
            this.toolbar = new ToolStrip();
            toolbar.Dock = DockStyle.Top;

            toolbar.Items.Add(this.createViewButton(1));
            toolbar.Items.Add(this.createViewButton(2));
            toolbar.Items.Add(this.createViewButton(3));
            return toolbar;
        }

        public void SelectDesign(DesignSheet design, Panel panel)
        {
            this.theCurrentView.SelectView(design, panel);
        }

        /// <summary>
        /// Places a sheet by type: a breadboard sheet goes into all three layouts, a source project
        /// sheet into the two- and three-pane layouts, and a notes sheet only into the three-pane
        /// layout. With no panel, each layout uses the sheet's default slot and leaves a sheet it
        /// already shows where it is.
        /// </summary>
        public void SelectDefaultDesign(DesignSheet design)
        {

            if (design is BreadboardSheetWindowsDesktop)
            {
                this.views[0].SelectView(design, null);
                this.views[1].SelectView(design, null);
                this.views[2].SelectView(design, null);
            }

            if (design is SourceProjectSheet)
            {
                this.views[1].SelectView(design, null);
                this.views[2].SelectView(design, null);
            }

            if (design is NotesDesignSheet)
            {
                this.views[2].SelectView(design, null);
            }
        }

        /// <summary>
        /// value must be 0 to 2. It sets the current layout and, once the toolbar exists, leaves
        /// only the button at that index checked.
        /// </summary>
        public int CurrentView
        {
            set
            {
                this.theCurrentView = this.views[value];

                if (this.toolbar != null)
                {
                    foreach (ToolStripButton but in this.toolbar.Items)
                    {
                        but.Checked = false;
                    }
                    ((ToolStripButton)this.toolbar.Items[value]).Checked = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the current layout's pane contents before returning its outer panel.
        /// </summary>
        public Panel View
        {
            get { return this.theCurrentView.getPanel(); }
        }

        public void ShowAll()
        {
            this.theCurrentView.ShowViews();
        }

        /// <summary>
        /// Writes the current layout as a zero-based currentView attribute and each layout as a
        /// VIEW with a 1-based id; for example, current layout 1 gives currentView="1" followed by
        /// VIEW ids 1, 2 and 3.
        /// </summary>
        public override string ToXml()
        {
            int viewNo;
            string xml = "\t<LAYOUT currentView=\"" + this.getCurrentViewIndex() + "\" >\r\n";
            for (viewNo = 0; viewNo <= 2; ++viewNo)
            {
                xml = xml + "\t<VIEW id=\"" + Conversions.ToString(viewNo + 1) + "\">\r\n";
                xml = xml + this.views[viewNo].getXml();
                xml = xml + "\t</VIEW>\r\n";
            }
            return (xml + "\t</LAYOUT>\r\n");
        }
        /// <summary>
        /// One layout: view[i] is the sheet in pane i and viewPanels[i] is that pane's panel. Both
        /// arrays have one more slot than there are panes, and the pane loops stop at
        /// GetUpperBound(0) - 1, so they visit only the real panes.
        /// </summary>
        public class DesignView
        {
            private DesignSheet[] view;
            private Panel viewPanel;
            private Panel[] viewPanels;

            public DesignView(int sheets, int panelHeight)
            {
                this.view = new DesignSheet[sheets + 1];
                this.viewPanels = new Panel[sheets + 1];

                this.viewPanel = new Panel();

                this.viewPanel.Dock = DockStyle.Fill;
                this.viewPanel.AutoSize = true;
                this.viewPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                // Controls are added in reverse screen order because WinForms docks the last-added
                // control first: pane 0 takes the top edge, the splitter sits under it, and the
                // fill pane takes the rest.
                switch (sheets - 1)
                {
                    case 0:
                        this.viewPanels[0] = this.createPanel(DockStyle.Fill);
                        this.viewPanel.Controls.Add(this.viewPanels[0]);
                        break;
                    case 1:
                        this.viewPanels[0] = this.createPanel(DockStyle.Top);
                        this.viewPanels[1] = this.createPanel(DockStyle.Fill);

                        Splitter sp1 = new Splitter();
                        sp1.Dock = DockStyle.Top;

                        this.viewPanel.Controls.Add(this.viewPanels[1]);
                        this.viewPanel.Controls.Add(sp1);
                        this.viewPanel.Controls.Add(this.viewPanels[0]);

                        // The top pane starts at half the given height, 300 for 600, and the fill
                        // pane gets what remains below the splitter.
                        this.viewPanels[0].Height = (int)Math.Round(panelHeight / 2d);
                        break;
                    case 2:
                        this.viewPanels[0] = this.createPanel(DockStyle.Top);
                        this.viewPanels[1] = this.createPanel(DockStyle.Top);
                        this.viewPanels[2] = this.createPanel(DockStyle.Fill);

                        Splitter splitter = new Splitter();
                        splitter.Dock = DockStyle.Top;
                        Splitter splitter2 = new Splitter();
                        splitter2.Dock = DockStyle.Top;

                        this.viewPanel.Controls.Add(this.viewPanels[2]);
                        this.viewPanel.Controls.Add(splitter2);
                        this.viewPanel.Controls.Add(this.viewPanels[1]);
                        this.viewPanel.Controls.Add(splitter);
                        this.viewPanel.Controls.Add(this.viewPanels[0]);

                        // The two top panes start at a third each, 200 for a height of 600,
                        // rounded to the nearest pixel.
                        this.viewPanels[0].Height = (int)Math.Round(panelHeight / 3d);
                        this.viewPanels[1].Height = (int)Math.Round(panelHeight / 3d);
                        break;
                    default:
                        break;
                }
            }

            public string getXml()
            {
                string xml = "";
                bool filled = false;
                // Runs over panes 0 to sheets-1 only, skipping the extra array slot.
                for (int i = 0, upper = this.view.GetUpperBound(0) - 1; i <= upper; ++i)
                {
                    // Every pane is written, an empty one as an empty PANE, so each sheet keeps
                    // its position on reload.
                    xml = xml + "\t\t<PANE>" + (this.view[i] != null ? view[i].getProjectExtendedName : "") + "</PANE>\r\n";
                    filled = filled || this.view[i] != null;
                }
                // A view without sheets writes no PANE, so it is left to its default sheets on
                // reload.
                return filled ? xml : "";
            }

            /// <summary>
            /// Returns null when no slot holds a sheet. DefaultViewPanel must be below view.Length,
            /// which is the pane count plus one.
            /// </summary>
            public DesignSheet GetDefaultDesign()
            {
                // The perspective's pane, or where that pane is empty the first pane with a sheet.
                DesignSheet design = this.view[BELNONORCore.BELNONORApp.CurrentPerspective.DefaultViewPanel];
                for (int i = 0; design == null && i < this.view.Length; i++)
                {
                    design = this.view[i];
                }
                return design;
            }

            /// <summary>
            /// Every pane accepts drops and routes them through the handlers below, so any pane can
            /// receive a dragged sheet.
            /// </summary>
            private Panel createPanel(DockStyle dock)
            {
                Panel viewPanel = new Panel();
                viewPanel.BackColor = Color.FromArgb(217, 231, 250);
                viewPanel.AllowDrop = true;
                viewPanel.Dock = dock;
                viewPanel.DragEnter += this.DragEnterHandler;
                viewPanel.DragDrop += this.DragDropHandler;
                return viewPanel;
            }

            /// <summary>
            /// Only data available as a TreeNode, with conversion allowed, gets a drop effect;
            /// anything else is refused.
            /// </summary>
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
            /// Only tree nodes whose Tag is a DesignSheet are used; the sheet and the pane it was
            /// dropped on go to BELNONORApp.SelectDesignSheet.
            /// </summary>
            private void DragDropHandler(object sender, DragEventArgs e)
            {
                if ((e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true)))
                {
                    TreeNode tn = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                    if (tn.Tag is DesignSheet)
                    {
                        BELNONORCore.BELNONORApp.SelectDesignSheet((DesignSheet)tn.Tag, (Panel)sender);
                    }
                }
            }

            /// <summary>
            /// Matches by reference, not by Equals.
            /// </summary>
            public Panel getPanel(DesignSheet design)
            {
                for (int i = 0, upper = this.view.GetUpperBound(0) - 1; i <= upper; ++i)
                {
                    if ((object)this.view[i] == (object)design)
                    {
                        return this.viewPanels[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// Placeholder shown in a pane that holds no sheet.
            /// </summary>
            private Panel createDragAndDropMessage()
            {
                Panel returnValue = new Panel();
                returnValue.Dock = DockStyle.Fill;
                Label message = new Label();
                message.Text =
                    "Drag and drop design sheets from the Project explorer into this view pane to view it here";
                message.Width = 500;
                returnValue.Controls.Add(message);
                return returnValue;
            }

            /// <summary>
            /// Rebuilds every pane on each call, with the sheet's editor or the placeholder. A
            /// WinForms control has one parent, so adding an editor here takes it out of any other
            /// layout that showed it.
            /// </summary>
            public Panel getPanel()
            {
                for (int i = 0, upper = this.view.GetUpperBound(0) - 1; i <= upper; ++i)
                {
                    this.viewPanels[i].Controls.Clear();
                    if (this.view[i] != null)
                    {
                        this.viewPanels[i].Controls.Add(this.view[i].getEditor());
                    }
                    else
                    {
                        this.viewPanels[i].Controls.Add(this.createDragAndDropMessage());
                    }
                }
                return this.viewPanel;
            }

            /// <summary>
            /// Unlike the pane loops, this checks every slot, the extra one included.
            /// </summary>
            private bool isDesignViewable(DesignSheet design)
            {
                DesignSheet[] designSheetArray = this.view;
                checked
                {
                    for (int i = 0; i < designSheetArray.Length; i++)
                    {
                        if (designSheetArray[i] == design)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// With no panel, the sheet is placed in its default slot, and only if this layout does
            /// not show it yet; with a panel, as after a drop, it always moves there. The sheet
            /// first leaves its old pane, the target slot's previous occupant has its ViewPanel
            /// cleared, and the sheet records the panel, which is null for a default placement. For
            /// example, dropping sheet A from pane 0 onto pane 1 holding B empties pane 0, clears
            /// B.ViewPanel and puts A in pane 1.
            /// </summary>
            public void SelectView(DesignSheet sheet, Panel panel)
            {
                if ((panel != null) || !this.isDesignViewable(sheet))
                {
                    this.removeDesign(sheet);

                    int slot;
                    if (panel == null)
                    {
                        slot = this.getSlot(sheet);
                    }
                    else
                    {
                        slot = this.getSlot(panel);
                    }

                    if (this.view[slot] != null)
                    {
                        this.view[slot].ViewPanel = null;
                    }
                    this.view[slot] = sheet;

                    sheet.ViewPanel = panel;
                }
            }

            /// <summary>
            /// Overwrites slots from 0 in collection order and leaves later slots as they were; the
            /// panels change only on the next getPanel().
            /// </summary>
            public void SelectViews(Collection sheets)
            {
                int i = 0;
                foreach (DesignSheet sheet in sheets)
                {
                    this.view[i++] = sheet;
                }
            }

            /// <summary>
            /// Calls Show on the sheet in each occupied pane.
            /// </summary>
            public void ShowViews()
            {
                for (int i = 0, upper = this.view.GetUpperBound(0) - 1; i <= upper; ++i)
                {
                    if (this.view[i] != null)
                    {
                        this.view[i].Show();
                    }
                }
            }

            /// <summary>
            /// Empties every pane that holds the sheet and removes that pane's controls, the
            /// sheet's editor included.
            /// </summary>
            public void removeDesign(DesignSheet sheet)
            {
                for (int i = 0, upper = this.viewPanels.GetUpperBound(0) - 1; i <= upper; ++i)
                {
                    if (this.view[i] == sheet)
                    {
                        this.view[i] = null;
                        this.viewPanels[i].Controls.Clear();
                    }
                }
            }

            /// <summary>
            /// Index of the given pane panel; a panel that is not in this layout maps to pane 0.
            /// </summary>
            private int getSlot(Panel panel)
            {
                for (int i = 0, upper = this.viewPanels.GetUpperBound(0) - 1; i <= upper; ++i)
                {
                    if (this.viewPanels[i] == panel)
                    {
                        return i;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Lowers the sheet's default slot to the last pane when it exceeds it, so slot 2 in
            /// the two-pane layout becomes 1; smaller slots are kept.
            /// </summary>
            private int getSlot(DesignSheet sheet)
            {
                int viewSlot = sheet.getDefaultViewSlot();
                while (viewSlot > (this.view.GetUpperBound(0) - 1))
                {
                    viewSlot--;
                }
                return viewSlot;
            }
        }
    }
}
