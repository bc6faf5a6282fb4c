/*
 * Lets the user browse a ServerInfo built from the design core in a property grid without its
 * toolbar, closed by a button docked below.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MasterOpc.Engine;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Shows ServerInfo of the core in a property grid.
	/// </summary>
	public class ServerInfoDialog : Form
	{
		private PropertyGrid propertyGrid;

		public ServerInfoDialog( IDesignCore core )
		{
			this.Text = "Информация о сервере";
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size( 480, 420 );

			this.propertyGrid = new PropertyGrid();
			this.propertyGrid.Dock = DockStyle.Fill;
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.SelectedObject = new ServerInfo( core );
			Button close = new Button();
			close.Text = "Закрыть";
			close.Dock = DockStyle.Bottom;
			// The button has no DialogResult; Close ends the form, which for a modal dialog gives
			// Cancel.
			close.Click += delegate { this.Close(); };
			this.Controls.Add( this.propertyGrid );
			this.Controls.Add( close );
		}
	}
}
