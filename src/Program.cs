using System.Windows.Forms;

using MasterOpc.Engine;
using MasterOpc;

using ALVAVIOSystem.Library;
using MasterOpc_Gui;
using PrilaNo.Diagnostics;

namespace MasterOpc_Gui
{
    #region class Program
    static class Program
    {
        /// <summary>
        /// Empty; the arguments have no effect.
        /// </summary>
        private static void Init(string[] args)
        {
        }
    }
    #endregion class Program
}
