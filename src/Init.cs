/*
 * Init takes the command-line arguments in its constructor and does nothing with them.
 */
using System.Windows.Forms;

using MasterOpc.Engine;
using MasterOpc;

using INSATSystem.Library;
using MasterOpc_Gui;
using PrilaNo.Diagnostics;

namespace MasterOpc_Gui
{
    public class Init
    {
        public Init(string[] args)
        {
        }
    }
}
