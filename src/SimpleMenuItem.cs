using System;
using System.Windows.Forms;
using INSATSystem.Library;
using MasterOpc.Configurator;
using PrilaNo.Diagnostics;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Menu item that runs a driver method of a scheme element.
	/// </summary>
	public class SimpleMenuItem : MenuItem
	{
		private MainForm form;
		private ISchemeElement element;
		private ISchemeElementMethod method;

		public SimpleMenuItem( MainForm form, ISchemeElement element, ISchemeElementMethod method )
			: base( method.DisplayName )
		{
			this.form = form;
			this.element = element;
			this.method = method;
		}

		/// <summary>
		/// Errors of the method are logged and reported in the messages.
		/// </summary>
		protected override void OnClick( EventArgs e )
		{
			base.OnClick( e );
			try
			{
				using ( new ShowWaitCursor( form ) )
				{
					method.Execute( element );
				}
			}
			catch ( Exception exc )
			{
				TraceHlp.WriteException( exc );
				form.Core.AddMessage( exc.Message );
			}
		}
	}
}
