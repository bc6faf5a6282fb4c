using System;
using System.Linq;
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
            Pump(500);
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

        /// <summary>
        /// Runs the action on the next shown form the match finds, from a timer that ticks in the
        /// dialog's own message loop.
        /// </summary>
        public static void OnDialog(Func<Form, bool> match, Action<Form> action)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (form.Visible && match(form))
                    {
                        timer.Dispose();
                        form.BeginInvoke((MethodInvoker)delegate { action(form); });
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box; then runs after it, e.g. to answer the next dialog.
        /// </summary>
        public static void AnswerMessageBox(DialogResult result, Action then = null)
        {
            OnDialog(f => f.GetType().Name.Contains("MessageBox"), f =>
            {
                MessageBoxText = (string)Private(f, "msgbox_text");
                f.DialogResult = result;
                if (then != null)
                {
                    then();
                }
            });
        }

        /// <summary>
        /// The text of the last message box answered.
        /// </summary>
        public static string MessageBoxText;

        /// <summary>
        /// Answers the next file dialog with the file name, or cancels it when fileName is null.
        /// </summary>
        public static void AnswerFileDialog(string fileName, Action then = null)
        {
            OnDialog(f => f.GetType().Name == "DialogForm", f =>
            {
                object dialog = Private(f, "owner");
                if (fileName != null)
                {
                    ((ComboBox)Private(dialog, "fileNameComboBox")).Text = fileName;
                }
                ((Button)Private(dialog, fileName == null ? "cancelButton" : "openSaveButton")).PerformClick();
                if (then != null)
                {
                    then();
                }
            });
        }

        /// <summary>
        /// Answers the next SimpleInput with the text and OK.
        /// </summary>
        public static void AnswerInput(string text, Action then = null)
        {
            OnDialog(f => f is INSATSystem.Library.GUI.SimpleInput, f =>
            {
                f.Controls.Find("textBox_Value", true)[0].Text = text;
                ((Button)f.Controls.Find("button_OK", true)[0]).PerformClick();
                if (then != null)
                {
                    then();
                }
            });
        }

        /// <summary>
        /// Raises the menu's Popup as opening it does, so the items added on popup are there.
        /// </summary>
        public void Popup(string menuField)
        {
            Menu menu = Field<Menu>(menuField);
            menu.GetType().GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Clicks the item of the menu, found by its text.
        /// </summary>
        public void Click(string menuField, string itemText)
        {
            Field<Menu>(menuField).MenuItems.Cast<MenuItem>().Single(m => m.Text == itemText).PerformClick();
            Pump(500);
        }

        public static object Private(object obj, string name)
        {
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                {
                    return field.GetValue(obj);
                }
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// A file name in the test's settings folder.
        /// </summary>
        public string File(string name)
        {
            System.IO.Directory.CreateDirectory(ConfigDirectory);
            return Path.Combine(ConfigDirectory, name);
        }

        public string[] Messages
        {
            get { return Core.Logger.GetNewMessages(-1).Select(m => m.Message).ToArray(); }
        }

        public void Dispose()
        {
            Form.Dispose();
            Pump(100);
        }
    }
}
