/*
 * NewGuiShower holds an optional CoreLocker and releases it in its finalizer; the constructor does
 * nothing.
 */
using System.Windows.Forms;

using MasterOpc.Engine;
using MasterOpc;

using INSATSystem.Library;
using MasterOpc_Gui;
using PrilaNo.Diagnostics;
namespace MasterOpc_Gui
{
    /// <summary>
    /// Summary description for NewGuiShower.
    /// </summary>
    public class NewGuiShower
    {
        #region NewGuiShower Constructor

        private CoreLocker coreLocker;
        public NewGuiShower()
        {
        }
        #endregion NewGuiShower Constructor
        #region Destructor
        /// <summary>
        /// A finalizer runs on the finalizer thread at an unpredictable time after the object
        /// becomes unreachable, so the locker is released then rather than at any fixed point.
        /// </summary>
        ~NewGuiShower()
        {
            if (coreLocker != null)
            {
                coreLocker.Dispose(); coreLocker = null;
            }
        }
        #endregion
    }
}
