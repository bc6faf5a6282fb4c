/*
 * Supplies fixed default layout values through IGuiPersistance: a normal window at (100,100) sized
 * 500×400, no redocking, and preset column widths for three grids. Every setter discards its
 * value, so each get returns the same default, as a new array for the width properties.
 */
using System.Drawing;
using System.Windows.Forms;
using MasterOpc.Engine;

namespace MasterOpc_Gui
{
    public class DefaultGui : IGuiPersistance
    {
        public FormWindowState MainWindowState
        {
            get { return FormWindowState.Normal; }
            set { }
        }

        public bool AllowRedocking
        {
            get { return false; }
            set {  }
        }

        public System.Drawing.Rectangle MainWindowPosition
        {
            get { return new Rectangle(100, 100, 500, 400); }
            set { }
        }

        public int[] ItemValuesGridColumns
        {
            get { return new int[]{100, 100, 50, 100, 100, 100}; }
            set {  }
        }

        public int[] FramesGridColumns
        {
            get { return new int[]{30, 100, 100, 200, 200}; }
            set { }
        }

        public int[] MessagesGridColumns
        {
            get { return new int[]{30, 100, 200}; }
            set { }
        }
    }
}
