// Stand-in for the build settings of the MasterOpc server (namespace MasterOpc): the names under
// which the stand-in server registers itself and the build switches the configurator reads.
using System;

namespace MasterOpc
{
    /// <summary>
    /// Registration names of the server build.
    /// </summary>
    public static class MasterOpc_BuildConfig
    {
        public const string DaServer_ProgId = "MasterOpc.DaServer.1";
        public const string DaServer_Name = "MasterOpc DA сервер";
        public static readonly Guid Clsid_DaServer = new Guid("6E0D4B2A-3C1F-4A57-9B0E-2F7C1D5A8E01");
        public const string Server_Name = "MasterOpc сервер";
        public static readonly Guid Clsid_Server = new Guid("6E0D4B2A-3C1F-4A57-9B0E-2F7C1D5A8E02");
        /// <summary>
        /// Builds for other vendors hide the toolkit About item; this build shows it.
        /// </summary>
        public static readonly bool IsHideInsatInfo = false;
    }

    /// <summary>
    /// Defaults of the build.
    /// </summary>
    public static class MasterOpc_BuildConfig_Defaults
    {
        public static readonly bool IsEnableLogging = false;
    }
}
