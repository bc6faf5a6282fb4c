/*
 * Creates an Init with two fixed server-start switches; because Init ignores its arguments,
 * constructing InitOpc has no further effect.
 */
using System.Windows.Forms;

using MasterOpc.Engine;
using MasterOpc;

using INSATSystem.Library;
using MasterOpc_Gui;
using PrilaNo.Diagnostics;

namespace MasterOpc_Gui
{
    public class InitOpc
    {
        Init _masteropcservice;
        string[] arg = new string[2] { "/RegExeServer", "/StartAsExe" };
        public InitOpc()
        {
           _masteropcservice = new Init(arg);
        }

    }
}
