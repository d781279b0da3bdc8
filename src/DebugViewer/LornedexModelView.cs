/*
 * Shows a runtime-state tab of five bordered labels and passes on the asserts of the runtime model
 * built from the debuggee, unit tests and symbol table. createTab builds the labels and stores
 * them in fields, and refreshView does not change them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using com.solvaria.interfaces;
using DebugViewer.AssertModels;
namespace DebugViewer
{
    /// <summary>
    /// Status tab with a column of labels for runtime state; the assert list comes from the
    /// LornedexRuntimeModel built in the constructor.
    /// </summary>
    public class LornedexModelView : IDebugView
    {
        SourceGrid.Grid g;
        LornedexRuntimeModel lornedexAssertModel;
        IDebugee debugee;

        Label lblCurrentBank;
        Label lblStackCheck;
        Label lblStack0;
        Label lblStack1;
        Label lblAPT;
        public LornedexModelView(IDebugee debugee, Microsoft.VisualBasic.Collection unitTests, Hashtable symbolTable)
        {
            this.debugee = debugee;
            this.lornedexAssertModel = new LornedexRuntimeModel(debugee, unitTests, symbolTable);
        }
        public List<IDebugAssert> getAsserts()
        {
            return this.lornedexAssertModel.getAsserts();
        }
        /// <summary>
        /// The view instance is its own key, so each instance is a distinct key.
        /// </summary>
        public object uniqueKey
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// Stacks the five labels 10 pixels from the left, each 400 by 20, starting at y=30 and 30
        /// apart: y=30, 60, 90, 120 and 150. No label text is set here.
        /// </summary>
        public object createTab()
        {
            TabPage tab = new TabPage();
            tab.Text = "Lornedex Model            ";
            tab.ImageKey = "UnitTests.bmp";
            tab.Tag = this;
            int topPos = 30;
            int ySpace = 30;
            this.lblCurrentBank = new Label();
            this.lblCurrentBank.SetBounds(10, topPos, 400, 20);
            this.lblCurrentBank.BorderStyle = BorderStyle.Fixed3D;
            topPos = topPos + ySpace;
            this.lblStackCheck = new Label();
            this.lblStackCheck.SetBounds(10, topPos, 400, 20);
            this.lblStackCheck.BorderStyle = BorderStyle.Fixed3D;
            topPos = topPos + ySpace;
            this.lblStack0 = new Label();
            this.lblStack0.SetBounds(10, topPos, 400, 20);
            this.lblStack0.BorderStyle = BorderStyle.Fixed3D;
            topPos = topPos + ySpace;
            this.lblStack1 = new Label();
            this.lblStack1.SetBounds(10, topPos, 400, 20);
            this.lblStack1.BorderStyle = BorderStyle.Fixed3D;
            topPos = topPos + ySpace;
            this.lblAPT = new Label();
            this.lblAPT.SetBounds(10, topPos, 400, 20);
            this.lblAPT.BorderStyle = BorderStyle.Fixed3D;
            topPos = topPos + ySpace;
            tab.Controls.Add(this.lblCurrentBank);
            tab.Controls.Add(this.lblStackCheck);
            tab.Controls.Add(this.lblStack0);
            tab.Controls.Add(this.lblStack1);
            tab.Controls.Add(this.lblAPT);
            return tab;
        }
        /// <summary>
        /// The labels keep whatever text they have, whether or not the update was a step.
        /// </summary>
        public void refreshView(bool stepped)
        {
        }
    }
}
