using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MasterOpc.Configurator;
using MasterOpc.Engine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MasterOpc_Gui.Tests
{
    /// <summary>
    /// MainForm as Program.Main builds it, on a settings folder of the test's own, shown and pumped.
    /// </summary>
    public sealed class Gui : IDisposable
    {
        public readonly string ConfigDirectory;
        public readonly DesignCore Core;
        public readonly MainForm Form;

        public Gui()
            : this(Path.Combine(Path.GetTempPath(), "mopc_test_" + Guid.NewGuid().ToString("N")))
        {
        }

        public Gui(string configDirectory)
        {
            ConfigDirectory = configDirectory;
            Core = new DesignCore(configDirectory);
            Form = new MainForm(Core, new CoreLocker(Core));
            Form.Show();
            Pump(700);
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public T Field<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public WeifenLuo.WinFormsUI.DockPanel DockPanel
        {
            get { return Field<WeifenLuo.WinFormsUI.DockPanel>("panel_dock"); }
        }

        public TreeView Tree
        {
            get { return Field<TreeView>("AddressSpace_Tree"); }
        }

        /// <summary>
        /// Clicks the menu item held in the MainForm field and lets the timers run.
        /// </summary>
        public void Click(string menuItemField)
        {
            Field<MenuItem>(menuItemField).PerformClick();
            Pump(300);
        }

        public TreeNode Node(SchemeElement element)
        {
            return Find(Tree.Nodes, element);
        }

        private static TreeNode Find(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Tag == tag ? node : Find(node.Nodes, tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects the element's node as a click does and lets the timers run.
        /// </summary>
        public void Select(SchemeElement element)
        {
            Pump(600);
            Tree.SelectedNode = Node(element);
            Pump(300);
        }

        public void Dispose()
        {
            Form.Dispose();
            Pump(100);
        }
    }
}
