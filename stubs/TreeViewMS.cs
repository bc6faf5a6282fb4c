// Stand-in for the TreeViewMS multi-select TreeView control (namespace TreeViewMS): a TreeView with
// SelectedNodes. A plain click (or setting SelectedNode from code) selects one node, Ctrl+click
// toggles a node in the selection, and selected nodes are drawn with the highlight colours. Written
// from the callers in src/, only the members they use.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TreeViewMS
{
    /// <summary>
    /// A TreeView whose nodes can be multi-selected with Ctrl+click.
    /// </summary>
    public class TreeViewMS : TreeView
    {
        private readonly ArrayList selectedNodes = new ArrayList();
        // node -> its own colours { BackColor, ForeColor }, restored when it is deselected
        private readonly Hashtable savedColors = new Hashtable();
        // Set while a mouse click keeps (Ctrl, or right click inside) the multi-selection.
        private bool keepSelection;

        /// <summary>
        /// The selected nodes (TreeNode items). Nodes removed from the tree are dropped; nothing is
        /// selected while SelectedNode is null.
        /// </summary>
        public ArrayList SelectedNodes
        {
            get
            {
                if (this.SelectedNode == null)
                {
                    this.ClearSelection();
                }
                for (int i = this.selectedNodes.Count - 1; i >= 0; i--)
                {
                    TreeNode node = (TreeNode)this.selectedNodes[i];
                    if (node.TreeView != this)
                    {
                        this.DeselectNode(node);
                    }
                }
                return this.selectedNodes;
            }
        }

        /// <summary>
        /// Ctrl+left click toggles the node under the mouse; a right click on a selected node keeps the
        /// selection (for the context menu); a plain left click selects just that node.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeNode node = this.GetNodeAt(e.X, e.Y);
            bool ctrl = (Control.ModifierKeys & Keys.Control) != 0;
            if (node != null && ctrl && e.Button == MouseButtons.Left)
            {
                if (this.selectedNodes.Contains(node))
                {
                    this.DeselectNode(node);
                }
                else
                {
                    this.SelectNode(node);
                }
                this.keepSelection = true;
            }
            else if (node != null && e.Button == MouseButtons.Right && this.selectedNodes.Contains(node))
            {
                this.keepSelection = true;
            }
            else if (node != null && e.Button == MouseButtons.Left)
            {
                // Also when the node is already SelectedNode and no AfterSelect follows.
                this.ClearSelection();
                this.SelectNode(node);
            }
            try
            {
                base.OnMouseDown(e);
                // A node toggled off must not stay the (highlighted) SelectedNode.
                if (this.keepSelection && node == this.SelectedNode && !this.selectedNodes.Contains(node)
                    && this.selectedNodes.Count > 0)
                {
                    this.SelectedNode = (TreeNode)this.selectedNodes[this.selectedNodes.Count - 1];
                }
            }
            finally
            {
                this.keepSelection = false;
            }
        }

        /// <summary>
        /// A selection change resets SelectedNodes to the new node, unless a Ctrl or right click keeps it.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            bool ctrlMouse = e.Action == TreeViewAction.ByMouse && (Control.ModifierKeys & Keys.Control) != 0;
            if (!this.keepSelection && !ctrlMouse)
            {
                this.ClearSelection();
                if (e.Node != null)
                {
                    this.SelectNode(e.Node);
                }
            }
            base.OnAfterSelect(e);
        }

        private void SelectNode(TreeNode node)
        {
            if (this.selectedNodes.Contains(node))
            {
                return;
            }
            this.selectedNodes.Add(node);
            this.savedColors[node] = new Color[] { node.BackColor, node.ForeColor };
            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
        }

        private void DeselectNode(TreeNode node)
        {
            this.selectedNodes.Remove(node);
            Color[] colors = (Color[])this.savedColors[node];
            this.savedColors.Remove(node);
            if (colors != null)
            {
                node.BackColor = colors[0];
                node.ForeColor = colors[1];
            }
        }

        private void ClearSelection()
        {
            while (this.selectedNodes.Count > 0)
            {
                this.DeselectNode((TreeNode)this.selectedNodes[0]);
            }
        }
    }
}
