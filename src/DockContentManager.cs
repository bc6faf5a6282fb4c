/*
 * Wraps WinForms controls in dock adapters, keyed by the control, and lets one DockPanel show,
 * close, save and restore them. AddControl has to run for a control before Show or
 * LoadConfiguration can reach it, because restoring a layout finds each saved entry by matching
 * its persist string against the registered adapters. Both load overloads first close every
 * adapter by detaching it from the panel.
 */
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;
using WeifenLuo.WinFormsUI;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Summary description for DockContentManager.
	/// </summary>
	public class DockContentManager
	{
        public DockContentManager(DockPanel dockPanel)
        {
            this.dockPanel = dockPanel;
            // The callback is built once and shared by both LoadConfiguration overloads.
            deserializeDockContent = new DeserializeDockContent(FindDocContenet);
		}

        /// <summary>
        /// Returns the first registered adapter whose persist string equals the saved one, or null
        /// when none matches.
        /// </summary>
        DockContent FindDocContenet(string persistString)
        {
            foreach (DockControlAdapter adapter in Adapters)
            {
                if (adapter.PersistString == persistString) return adapter;
            }
            return null;
        }
        
        #region Data...
        private DockPanel dockPanel;
        /// <summary>
        /// Holds one adapter per control; adding the same control again replaces its earlier
        /// adapter.
        /// </summary>
        Hashtable ControlsAndAdapters = new Hashtable();
        DeserializeDockContent deserializeDockContent;

        ICollection Adapters { get { return ControlsAndAdapters.Values; } }
        #endregion Data...

        #region DockContentManager.AddControl
        public void AddControl(Control c, Icon icon)
        {
            DockControlAdapter adapter = new DockControlAdapter();

            adapter.InnerControl = c;
            if (icon != null)
            {
                adapter.Icon = icon;
            }

            // Uses indexer assignment, so re-adding a control overwrites the entry instead of
            // throwing.
            ControlsAndAdapters[c] = adapter;
        }
        public void AddControl(Control c)
        {
            AddControl(c, null);
        }
        #endregion

        #region DockContentManager.Show
        /// <summary>
        /// A control never passed to AddControl is ignored without error.
        /// </summary>
        public void Show(Control c)
        {
            if (ControlsAndAdapters.ContainsKey(c))
            {
                DockControlAdapter adapter = (DockControlAdapter)ControlsAndAdapters[c];
                adapter.Show(dockPanel);
            }
        }
        public void ShowAll()
        {
            foreach (DockControlAdapter adapter in Adapters)
            {
                adapter.Show(dockPanel);
            }
        }
        #endregion

        #region CloseAll
        public void CloseAll()
        {
            foreach (DockControlAdapter adapter in Adapters)
            {
                // Adapters stay in the table after closing, so a later Show or load can reuse
                // them.
                adapter.DockPanel = null;           // => CloseCommand(delayInvoke = false)
            }
        }
        #endregion

        #region LoadConfiguration
        public void LoadConfiguration(Stream xmlStream)
        {
            CloseAll();

            dockPanel.LoadFromXml(xmlStream, deserializeDockContent);
        }

        /// <summary>
        /// When the file is missing, every adapter stays closed and no layout is loaded.
        /// </summary>
        public void LoadConfiguration(string xmlFileName)
        {
            CloseAll();

            if (File.Exists(xmlFileName))
            {
                dockPanel.LoadFromXml(xmlFileName, deserializeDockContent);
            }
        }
        #endregion

        #region SaveConfiguration
        public void SaveConfiguration(string xmlFileName)
        {
            dockPanel.SaveAsXml(xmlFileName);
        }
        #endregion

        #region AllowRedocking
        public bool AllowRedocking
        {
            get { return dockPanel.AllowRedocking; }
            set { dockPanel.AllowRedocking = value; }
        } 
        #endregion AllowRedocking
	}
}
