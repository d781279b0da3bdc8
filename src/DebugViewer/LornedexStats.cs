using System.Windows.Forms;
using System.Xml;

namespace DebugViewer
{
    /// <summary>
    /// Allocation statistics pane: the compiler's allocation profile (XML) shown as a tree, one
    /// node per element with its attributes.
    /// </summary>
    public class LornedexStats : UserControl
    {
        private TreeView tree;

        public LornedexStats()
        {
            tree = new TreeView();
            tree.Dock = DockStyle.Fill;
            Controls.Add(tree);
        }

        public void setProfile(string profile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Malformed XML throws here, before the tree is cleared, so the previous profile stays.
            doc.LoadXml(profile);
            tree.BeginUpdate();
            tree.Nodes.Clear();
            tree.Nodes.Add(createNode(doc.DocumentElement));
            tree.ExpandAll();
            tree.EndUpdate();
        }

        private TreeNode createNode(XmlElement element)
        {
            string text = element.Name;
            foreach (XmlAttribute a in element.Attributes)
                text = text + " " + a.Name + "=" + a.Value;
            TreeNode node = new TreeNode(text);
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                    node.Nodes.Add(createNode((XmlElement)child));
                else if (child is XmlText)
                    node.Text = node.Text + " " + child.Value.Trim();
            }
            return node;
        }
    }
}
