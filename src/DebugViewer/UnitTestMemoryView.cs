/*
 * Lists the unit tests in a grid with a pass/fail column, plus two progress bars that count passes
 * and failures. createTab builds the tab, grid and bars, and records for each test the cell that
 * shows its result, so refreshView must come after it. Each refreshView walks the results that
 * changed and finds each one's cell through that lookup. It then sets a pass or fail image and
 * adds one to the matching bar. The asserts themselves come from the unit test model, which
 * getAsserts hands back to the caller.
 */
#region "imports"

using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;

using com.solvaria;
using System.Collections;

using System.Collections.Generic;
using com.solvaria.interfaces;
using System.Linq;
using DebugViewer.AssertModels;

#endregion

namespace DebugViewer
{
    public class UnitTestMemoryView : IDebugView
    {
        private SourceGrid.Grid g;
        private int[] previousPass;
        private int[] pass;
        private int[] previousFail;
        private int[] fail;
        private IDebugee debugee;
        private DebugViewer.AssertModels.UnitTestModel unitTests;
        /// <summary>
        /// Maps each unit test object to its Pass/Fail cell; refreshView finds a cell only for an
        /// assert equal to one of these keys.
        /// </summary>
        private Hashtable gridTestLookup;
        private Image imagePass;
        private Image imageFail;
        private ProgressBar passProgress;
        private ProgressBar failProgress;
        private Panel progressPanel;
        

        public UnitTestMemoryView(IDebugee debugee, Collection unitTests)
        {
            this.debugee = debugee;
            this.unitTests = new UnitTestModel(unitTests);
        }

        public List<IDebugAssert> getAsserts()
        {
            return unitTests.getAsserts();
        }

        public object createTab()
        {
            TabPage t = new TabPage();
            t.Text = "Unit Tests  ";
            t.ImageKey = "UnitTests.bmp";

            g = new SourceGrid.Grid();

            progressPanel = new Panel();
            passProgress = new ProgressBar();
            failProgress = new ProgressBar();
            passProgress.ForeColor = Color.Green;
            failProgress.ForeColor = Color.Red;

            Label lPass = new Label();
            lPass.Text = "Pass";
            lPass.SetBounds(0, 12, 50, 20);

            Label lFail = new Label();
            lFail.Text = "Fail";
            lFail.SetBounds(0, 32, 50, 20);

            progressPanel.Height = 60;
            progressPanel.Controls.Add(lPass);
            progressPanel.Controls.Add(lFail);
            progressPanel.Controls.Add(passProgress);
            progressPanel.Controls.Add(failProgress);
            progressPanel.Dock = DockStyle.Top;
            // The bars' width follows the panel and is set in resizePanel.
            progressPanel.Resize += resizePanel;

            imagePass = utils.getEmbeddedBitmap("DebugViewer.ok.gif");
            imageFail = utils.getEmbeddedBitmap("DebugViewer.error.gif");

            this.g.Rows.Clear();
            passProgress.Value = 0;
            failProgress.Value = 0;
            // Both bars count up to the number of tests; refreshView keeps them at or below that
            // maximum.
            passProgress.Maximum = unitTests.UnitTests.Count;
            failProgress.Maximum = unitTests.UnitTests.Count;

            gridTestLookup = new Hashtable();

            this.g.BorderStyle = BorderStyle.FixedSingle;
            this.g.ColumnsCount = 2;
            this.g.FixedRows = 1;
            this.g.Rows.Insert(0);
            this.g[0, 0] = new SourceGrid.Cells.ColumnHeader("Unit Test");
            this.g[0, 1] = new SourceGrid.Cells.ColumnHeader("Pass/Fail");

            int row = 1;

            foreach (var unitTest in unitTests.UnitTests)
            {
                this.g.Rows.Insert(row);
                this.g[row, 0] = new SourceGrid.Cells.Cell(unitTest.name());
                this.g[row, 1] = new SourceGrid.Cells.Cell("--");
                // Hashtable.Add throws if the same test appears twice in the list.
                gridTestLookup.Add(unitTest, g[row, 1]);
                
                row = checked(row + 1);
            }

            this.g.AutoSizeCells();
            this.g.Dock = DockStyle.Fill;
            t.Controls.Add(this.g);
            t.Controls.Add(progressPanel);

            g.Visible = true;
            t.Tag = this;
            return t;
        }

        private void resizePanel(object sender, EventArgs e)
        {
            // Bars start at x 50, right of the 50-pixel-wide labels, and leave 10 pixels at the
            // right, so a 400-pixel panel gives bars 340 wide. The y values 10 and 30 line them up
            // with the labels at 12 and 32.
            passProgress.Bounds = new Rectangle(50, 10, checked(progressPanel.Width - 60), 20);
            failProgress.Bounds = new Rectangle(50, 30, checked(progressPanel.Width - 60), 20);
        }

        private string findUnitTest(int pc)
        {
            // none are tested at the moment
            return null;
        }

        /// <summary>
        /// Maps 0 to 9 to their digit and 10 to 15 to A to F through character code 65 + i - 10,
        /// e.g. 15 gives 70, "F".
        /// </summary>
        private string getHexDigit(int i)
        {
            string res;
            if ((i < 10))
            {
                res = Conversions.ToString(i);
            }
            else
            {
                res = Conversions.ToString(Strings.Chr(checked(65 + i - 10)));
            }

            return res;
        }

        /// <summary>
        /// Builds exactly places digits, lowest first, dropping higher ones. E.g. v = 26, places =
        /// 2: 26 % 16 = 10 gives "A", v = 1; 1 % 16 = 1 gives "1A".
        /// </summary>
        private string getHex(int v, int places)
        {
            string result = "";
            int to_ = checked(places - 1);
            int i = 0;
            for (; i <= to_; i = checked(i + 1))
            {
                result = getHexDigit(v % 16) + result;
                v = v / 16;
            }

            return result;
        }

        public void refreshView(bool stepped)
        {
            // show the changes to the unit test results
            foreach (IDebugAssert assert in unitTests.UnitTestResultChanges)
            {
                // An assert with no cell in the lookup gives null and is skipped.
                SourceGrid.Cells.Cell c = (SourceGrid.Cells.Cell)gridTestLookup[assert];
                if (c != null)
                {
                    // Binary, case-sensitive comparison: only the exact text "TRUE" counts as a
                    // pass, and any other value is shown as a failure.
                    if (Operators.CompareString(assert.Value, "TRUE", false) == 0)
                    {
                        c.Image = this.imagePass;
                        c.Value = "";
                        // Math.Min keeps Value at or below Maximum, since ProgressBar rejects a
                        // larger value.
                        passProgress.Value = Math.Min(passProgress.Maximum, checked(passProgress.Value + 1));
                    }
                    else
                    {
                        c.Image = this.imageFail;
                        c.Value = "";
                        failProgress.Value = Math.Min(failProgress.Maximum, checked(failProgress.Value + 1));
                    }
                }
            }
        }

        /// <summary>
        /// The view object itself serves as its key.
        /// </summary>
        public object uniqueKey
        {
            get { return this; }
        }
    }
}
