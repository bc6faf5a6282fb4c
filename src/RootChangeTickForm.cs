/*
 * Builds a fully expanded tree of the core's scheme, naming each node and finding its children
 * through TreeBrowserWithChangeTicks. The tree is built in the constructor and rebuilt from
 * scratch on every Refresh click, so it shows a snapshot rather than live changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MasterOpc.Engine;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Debug view of the scheme's change ticks: the core's root browsed through
	/// TreeBrowserWithChangeTicks.
	/// </summary>
	public class RootChangeTickForm : Form
	{
		private IDesignCore core;
		private TreeView tree;
		private TreeBrowserWithChangeTicks browser = new TreeBrowserWithChangeTicks();

		public RootChangeTickForm( IDesignCore core )
		{
			this.core = core;
			this.Text = "Тики изменений конфигурации";
			this.ClientSize = new Size( 420, 480 );

			this.tree = new TreeView();
			this.tree.Dock = DockStyle.Fill;
			Button refresh = new Button();
			refresh.Text = "Обновить";
			refresh.Dock = DockStyle.Bottom;
			refresh.Click += new EventHandler( refresh_Click );
			this.Controls.Add( this.tree );
			this.Controls.Add( refresh );

			FillTree();
		}

		private void FillTree()
		{
			// BeginUpdate holds repainting until EndUpdate, so the clear and the rebuild appear as
			// one change.
			this.tree.BeginUpdate();
			this.tree.Nodes.Clear();
			this.tree.Nodes.Add( CreateNode( core.Root ) );
			this.tree.ExpandAll();
			this.tree.EndUpdate();
		}

		private TreeNode CreateNode( object member )
		{
			TreeNode node = new TreeNode( browser.Name( member ) );
			// A null member still gets a node, but its children are not asked for.
			if ( member != null )
			{
				foreach ( object child in browser.Childs( member ) )
				{
					node.Nodes.Add( CreateNode( child ) );
				}
			}
			return node;
		}

		private void refresh_Click( object sender, EventArgs e )
		{
			FillTree();
		}
	}
}
