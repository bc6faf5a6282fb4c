using System.Windows.Forms;

using MasterOpc.Engine;
using MasterOpc;

using INSATSystem.Library;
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

        /// <summary>
        /// Creates the server core with its settings folder and runs the main window, which owns
        /// the core's locker.
        /// </summary>
        [System.STAThread]
        static void Main(string[] args)
        {
            Init(args);
            DesignCore core = new DesignCore(DesignCore.DefaultConfigDirectory);
            Application.Run(new MainForm(core, new CoreLocker(core)));
        }
    }
    #endregion class Program
}
