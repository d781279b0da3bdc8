/*
 * Hosts a tab control in which each tab belongs to an IDebugView, stored in the views table under
 * the view's uniqueKey. Views are added through attachView and dropped only all at once by
 * ClearViews. A halt reported from any thread is marshalled to the UI thread and refreshes the
 * selected tab's view with true, while a tab switch refreshes it with false. createAsserts gathers
 * every view's asserts into one array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using com.solvaria.interfaces;
using DebugViewer.AssertModels;

namespace DebugViewer
{
	[DesignerGenerated()]
	public partial class DebugViewCtrl : UserControl
	{
        #region variables

        private string theStdOut;
		private IDebugee debugee = null;
		private IDebugSourceInfoProvider sourceInfoProvider = null;
		private Hashtable symbolTable;
		private UnitTestModel unitTestAsserts;
		private LornedexRuntimeModel lornedexModelAsserts;
		private bool isXMLDocCurrent;
		private Hashtable views;
		/// <summary>
		/// Set only while ClearViews runs, so DebugViewTab1_SelectedIndexChanged skips the refresh
		/// while pages are being removed.
		/// </summary>
		private bool clearing;
		public delegate void clearViewsCallback();
		public delegate void doNotifyCallCallback(IDebugee debugee);
		public delegate void doViewStdOutCallback();
		public delegate void showLocalsCallback();

        #endregion

		public DebugViewCtrl()
		{

			//This call is required by the Windows Form Designer.
			InitializeComponent();
			// This also creates the views table, which attachView and createAsserts need.
			this.ClearViews();
		}

		public void ClearViews()
		{
			this.clearing = true;
			this.DebugViewTab1.TabPages.Clear();
			this.views = new Hashtable();
			this.clearing = false;
		}

		public void attachView(IDebugView view)
		{
			// A second view with a key already present is ignored, and its createTab is never
			// called.
			if (!this.views.ContainsKey(RuntimeHelpers.GetObjectValue(view.uniqueKey))) {
				NewLateBinding.LateCall(this.DebugViewTab1.TabPages, null, "Add", new object[] {
					view.createTab()
				}, null, null, null, true);
				this.views.Add(RuntimeHelpers.GetObjectValue(view.uniqueKey), view);
			}

		}

		public int SelectedIndex
		{
			get
			{
				return this.DebugViewTab1.SelectedIndex;
			}

			set
			{
				this.DebugViewTab1.SelectedIndex = value;
			}
		}

		public void notifyHalt(IDebugee debugee)
		{
			//is this call made from outside of our thread?
			if (this.InvokeRequired) {
				//use a delegate to execute a call to set the focus. note: InvokeRequired method causes it to execute this call
				// in the owner thread for this control.
				DebugViewCtrl.doNotifyCallCallback ddel = notifyHalt;
				try {
					// Invoke runs notifyHalt again on the control's thread, where InvokeRequired
					// is false, so the refresh branch runs there.
					this.Invoke(ddel, new object[] {
						debugee
					});
				} catch (Exception ex) {
					ProjectData.SetProjectError(ex);
					ProjectData.ClearProjectError();
				}

			} else {
				// If no tab is selected or its Tag is not an IDebugView, the exception is recorded
				// and cleared, so the caller sees nothing.
				try {
					((IDebugView)this.DebugViewTab1.SelectedTab.Tag).refreshView(true);
				} catch (Exception ex) {
					ProjectData.SetProjectError(ex);
					ProjectData.ClearProjectError();
				}

			}

		}

		public IDebugAssert[] createAsserts()
		{
			int count = 0;
			IDictionaryEnumerator enu = this.views.GetEnumerator();
			while (enu.MoveNext()) {
				List<IDebugAssert> x = ((IDebugView)enu.Value).getAsserts();
				if (x != null) {
					count = checked(count + x.Count);
				}
			}

			// The first pass sizes the array, and the second fills it, so getAsserts must return
			// the same list both times. For example, views with 3 and 2 asserts give length 5, and
			// no asserts give an empty array.
			IDebugAssert[] asserts = new IDebugAssert[checked(count - 1 + 1)];
			enu = this.views.GetEnumerator();
			int i = 0;
			while (enu.MoveNext()) {
				List<IDebugAssert> x = ((IDebugView)enu.Value).getAsserts();
				if (x != null) {
					foreach (IDebugAssert z in x) {
						asserts[i] = z;
						// Each assert is cleared as it is copied out.
						z.clear();
						i = checked(i + 1);
					}
				}
			}
			return asserts;
		}

		private void grids_Enter(object sender, EventArgs e)
		{
		}

		private void LocalsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{

		}

		private void txtImmediate_TextChanged(object sender, EventArgs e)
		{

		}

		private void gridUnitTest_Paint(object sender, PaintEventArgs e)
		{

		}

		private void DebugViewTab1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.clearing) {
				((IDebugView)this.DebugViewTab1.SelectedTab.Tag).refreshView(false);
			}

		}
	}
}
