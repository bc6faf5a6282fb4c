using System.Windows.Forms;
using WeifenLuo.WinFormsUI;

namespace MasterOpc_Gui
{
    /// <summary>
    /// A dock panel page hosting one control. The page takes its Text and Name from the control, and
    /// the control's Name is the persist string that keys the page in the saved dock layout.
    /// </summary>
    public class DockControlAdapter : DockContent
    {
        private Control innerControl;

        public DockControlAdapter()
        {
        }

        /// <summary>
        /// The hosted control, filling the page. Setting it replaces the previous control and copies
        /// the control's Text and Name to the page.
        /// </summary>
        public Control InnerControl
        {
            get { return this.innerControl; }
            set
            {
                if (this.innerControl != null)
                {
                    this.Controls.Remove(this.innerControl);
                }
                this.innerControl = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    this.Controls.Add(value);
                    this.Text = value.Text;
                    this.Name = value.Name;
                }
            }
        }

        /// <summary>
        /// The hosted control's Name ("Переменные", "Свойства", ...), or an empty string without one.
        /// </summary>
        public string PersistString
        {
            get { return this.innerControl == null ? string.Empty : this.innerControl.Name; }
        }

        /// <summary>
        /// Saves the page under its PersistString, so each of the adapters (all of one type) is found
        /// again when the layout is loaded.
        /// </summary>
        protected override string GetPersistString()
        {
            return this.PersistString;
        }
    }
}
