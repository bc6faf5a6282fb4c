using System;
using MasterOpc.Engine;
using NineRays.Windows.Shortcuts;
using NineRays.Windows.Actions;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Контекст приложения. Здесь собраны все ключевые для приложения объекты.
	/// </summary>
	public class AppContext
	{
        public MainForm Form;
		public IDesignCore Core;
        /// <summary>
        /// Defaults to the built-in DA server ProgId; Items_View reads it for its OPC client.
        /// </summary>
        public string OpcServerProgid = MasterOpc.MasterOpc_BuildConfig.DaServer_ProgId;

	}
}
