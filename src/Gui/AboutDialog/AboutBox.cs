/*
 * Builds a fixed-size dialog whose single label lists MainFormTitle.MasterOpc_Server, this
 * assembly's version, whether the core's toolkit is the demo or the full build, and the core's
 * driver display name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DarkGray;
using MasterOpc.Engine;

namespace MasterOpc_Gui.Gui.AboutDialog
{
	/// <summary>
	/// About the OPC toolkit: program, version, build kind and driver of the core.
	/// </summary>
	public class AboutBox : Form
	{
		public AboutBox( IDesignCore core )
		{
			this.Text = "Об OPC-инструментарии";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MaximizeBox = this.MinimizeBox = false;
			this.ClientSize = new Size( 360, 130 );

			Label label = new Label();
			label.Name = "label_About";
			label.Text = string.Format( "{0}\r\nВерсия {1}\r\nСборка: {2}\r\nДрайвер: {3}",
				MainFormTitle.MasterOpc_Server,
				typeof( AboutBox ).Assembly.GetName().Version,
				core.ToolkitFeatures.ToolkitBuildKind == ToolkitBuildKind.Demo ? "демо-версия" : "полная версия",
				core.DriverInfo.DriverDisplayName );
			label.SetBounds( 12, 12, 336, 76 );

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds( 272, 96, 76, 24 );

			this.Controls.Add( label );
			this.Controls.Add( ok );
			// OK is both the accept and the cancel button, so Enter and Esc both press it. When
			// the box is shown with ShowDialog, the button's DialogResult closes the form.
			this.AcceptButton = ok;
			this.CancelButton = ok;
		}
	}
}
