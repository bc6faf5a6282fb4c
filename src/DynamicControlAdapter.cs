/*
 * UserControl that hosts one inner control filling its whole area. Assigning a new inner control
 * first disposes the entire child tree, including the previous inner control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MasterOpc_Gui
{
    public class DynamicControlAdapter : System.Windows.Forms.UserControl
    {
        private Control _innerControl;
        public Control InnerControl
        {
            get 
            {
                return _innerControl;
            }
            set
            {
                // The old inner control is disposed, not just detached, so it cannot be reused
                // after a replacement.
                if (_innerControl != null)
                {
                    RemoveAllChilds(this);
                    _innerControl = null;
                }
                _innerControl = value;

                _innerControl.Dock = DockStyle.Fill;
                _innerControl.Location = new Point(0, 0);
                _innerControl.TabIndex = 0;

                this.Controls.Add(_innerControl);
            }
        }

        public static void RemoveAllChilds(Control ctrl)
        {
            // Children are copied to an array first because disposing a child removes it from the
            // collection being walked.
            Control[] childControls = new Control[ctrl.Controls.Count];
            ctrl.Controls.CopyTo(childControls, 0);
            foreach (Control childControl in childControls)
            {
                if (childControl != null)
                {
                    childControl.Visible = false;
                    // A control being released lays out no more: Mono's DataGrid would add its
                    // disposed scrollbars back while its children are cleared.
                    childControl.SuspendLayout();
                    // Works depth-first, so grandchildren are disposed before their parent.
                    RemoveAllChilds(childControl);
                    childControl.Dispose();
                }
            }
            // Clears any entries that are still left after the loop.
            ctrl.Controls.Clear();
        }
    }
}
