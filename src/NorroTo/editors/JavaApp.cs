using System;
using System.Drawing;
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace NorroToCSharp.editors
{
    /// <summary>
    /// Chooses the application a board runs. The host fills JavaAppsList with the solution's
    /// applications (project headers carry an empty value); OK stores the chosen one in
    /// JavaProperty.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class JavaApp : Form
    {
        public ListBox JavaAppsList = new ListBox();
        private IopenBELNONORProperty javaProperty;

        public JavaApp()
        {
            Text = "Application";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 280);
            MinimizeBox = false;
            JavaAppsList.SetBounds(8, 8, 304, 230);
            JavaAppsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            JavaAppsList.DoubleClick += Ok_Click;
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(156, 246, 75, 25);
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ok.Click += Ok_Click;
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(237, 246, 75, 25);
            cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { JavaAppsList, ok, cancel });
            CancelButton = cancel;
            Shown += (s, e) => SelectCurrent();
        }

        public IopenBELNONORProperty JavaProperty
        {
            get { return javaProperty; }
            set { javaProperty = value; }
        }

        public IVBBApp AppInfo { get; set; }

        private void SelectCurrent()
        {
            foreach (object item in JavaAppsList.Items)
            {
                NorroTo.SelectionItem app = item as NorroTo.SelectionItem;
                if (app != null && app.value != "" && app.value == javaProperty.Value)
                    JavaAppsList.SelectedItem = item;
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            NorroTo.SelectionItem app = JavaAppsList.SelectedItem as NorroTo.SelectionItem;
            if (app != null && app.value != "")
            {
                javaProperty.Value = app.value;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
