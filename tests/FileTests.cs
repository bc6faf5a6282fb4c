/*
 * Drives the main form's file commands through the Gui harness and checks the result in the
 * scheme, the tree, the window title, the message list or the written files. Each test first
 * changes the scheme. It then queues an answer for every prompt or file dialog the next command
 * will raise, clicks the menu item and asserts. Answers are always queued before the click,
 * because the prompt comes up while the click is still running. Two tests open a second Gui on the
 * first one's config directory to see what a new start picks up. IsProjectChanged reads a
 * non-public form property through reflection.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MasterOpc.Configurator;
using Xunit;

namespace MasterOpc_Gui.Tests
{
    public class FileTests
    {
        /// <summary>
        /// Adds a named device under the server root and pumps before returning, so callers can
        /// assert on tree nodes at once. Returning the device lets callers add children to it or
        /// compare it by identity.
        /// </summary>
        private static DeviceElement AddDevice(Gui gui, string name)
        {
            DeviceElement device = new DeviceElement(name);
            gui.Core.Server.Children.Add(device);
            Gui.Pump(600);
            return device;
        }

        /// <summary>
        /// If the non-public IsProjectChanged property is renamed or made public, GetProperty
        /// returns null and GetValue throws NullReferenceException. Every test that calls this
        /// helper then fails.
        /// </summary>
        private static bool IsProjectChanged(Gui gui)
        {
            return (bool)typeof(MainForm).GetProperty("IsProjectChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gui.Form);
        }

        [Fact]
        public void NewAsksToSaveAChangedProjectAndCancelKeepsIt()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = AddDevice(gui, "Device1");
                // Cancel on the save prompt must abort New, so the very same device instance is
                // still the first child.
                Gui.AnswerMessageBox(DialogResult.Cancel);
                gui.Click("New_MenuItem");
                Assert.Same(device, gui.Core.Server.Children[0]);

                // No discards the unsaved device: the scheme is emptied and the tree keeps only
                // its root server node, with no children.
                Gui.AnswerMessageBox(DialogResult.No);
                gui.Click("New_MenuItem");
                Assert.Empty(gui.Core.Server.Children);
                Assert.Single(gui.Tree.Nodes);
                Assert.Empty(gui.Tree.Nodes[0].Nodes);
            }
        }

        [Fact]
        public void NewSelectsTheNewServerInThePropertyGridAndTheValuesPage()
        {
            using (Gui gui = new Gui())
            {
                // The device is selected first, so the asserts below show that New moves the
                // selection from it to the new server.
                gui.Select(AddDevice(gui, "Device1"));
                Gui.AnswerMessageBox(DialogResult.No);
                gui.Click("New_MenuItem");
                Gui.Pump(600);
                Assert.Same(gui.Core.Server, gui.Tree.SelectedNode.Tag);
                Assert.Same(gui.Core.Server, ((IRightPage)gui.Field<DynamicControlAdapter>("itemsControl").InnerControl).SelectedObject);
                object shown = gui.Field<PropertyGrid>("propertyGrid1").SelectedObject;
                // Setting Description through the grid's property descriptor and reading it back
                // from gui.Core.Server shows that the grid edits the live server object.
                System.ComponentModel.TypeDescriptor.GetProperties(shown)["Description"].SetValue(shown, "77");
                Assert.Equal("77", gui.Core.Server.Description);
            }
        }

        [Fact]
        public void FirstSaveAndSaveAsMakeTheWrittenFileCurrentAndExportDoesNot()
        {
            using (Gui gui = new Gui())
            {
                // Group1 under Device1 gives the reopen at the end a nested node to check.
                AddDevice(gui, "Device1").Children.Add(new GroupElement("Group1"));
                string file = gui.File("plant.mopc");
                Gui.AnswerFileDialog(file);
                gui.Click("Save_MenuItem");
                // The title is the file name without its extension, then the bracketed program
                // text, then the full path; Trim removes the padding around it.
                Assert.Equal("plant [ MasterOpc сервер - Имитатор устройств - Демо ] " + file, gui.Form.Text.Trim());
                Assert.False(IsProjectChanged(gui));
                AddDevice(gui, "Device2");
                // No dialog answer is queued, because Save on a project that already has a current
                // file writes to that file without asking.
                gui.Click("Save_MenuItem");
                Assert.Contains("Device2", File.ReadAllText(file));

                string other = gui.File("other.mopc");
                AddDevice(gui, "Device3");
                Gui.AnswerFileDialog(other);
                gui.Click("SaveAs_MenuItem");
                Assert.Equal("other [ MasterOpc сервер - Имитатор устройств - Демо ] " + other, gui.Form.Text.Trim());
                Assert.Contains("Device3", File.ReadAllText(other));
                // Save As moved the current file to other, so plant keeps its earlier contents and
                // has no Device3.
                Assert.DoesNotContain("Device3", File.ReadAllText(file));
                gui.Click("SetAsDefault_MenuItem");
                Assert.Equal(other, gui.Core.Config.DefaultFileName);

                Gui.AnswerFileDialog(gui.File("export.xml"));
                // Export writes a copy and leaves the current file as it is. The leading "!"
                // asserted below comes from SetAsDefault, which marks the current file as the
                // default.
                gui.Click("Export_MenuItem");
                Gui.Pump(500);
                Assert.Contains("Device3", File.ReadAllText(gui.File("export.xml")));
                Assert.Equal("! other [ MasterOpc сервер - Имитатор устройств - Демо ] " + other, gui.Form.Text.Trim());

                // No prompt answer is queued: nothing has changed since Save As, so New does not
                // ask.
                gui.Click("New_MenuItem");
                Gui.AnswerFileDialog(file);
                gui.Click("Open_MenuItem");
                Gui.Pump(600);
                Assert.Equal("plant [ MasterOpc сервер - Имитатор устройств - Демо ] " + file, gui.Form.Text.Trim());
                // Device1 is node 0 (with Group1 below it), and Device2 is node 1.
                Assert.Equal("Device2", gui.Tree.Nodes[0].Nodes[1].Text);
                Assert.Equal("Group1", gui.Tree.Nodes[0].Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void OpenRefusesASchemePastTheLicenceLimits()
        {
            using (Gui gui = new Gui())
            {
                // Nine devices is one more than the demo limit of 8 devices named in the expected
                // message. Children.Add and Schemer.Save accept all nine, so the limit is hit only
                // on Open.
                for (int i = 1; i <= 9; i++)
                {
                    gui.Core.Server.Children.Add(new DeviceElement("Device" + i));
                }
                Gui.Pump(600);
                string file = gui.File("big.mopc");
                gui.Core.Schemer.Save(file);
                Gui.AnswerMessageBox(DialogResult.No);
                gui.Click("New_MenuItem");
                Gui.AnswerFileDialog(file);
                gui.Click("Open_MenuItem");
                Gui.Pump(600);
                Assert.Contains("Файл '" + file + "' не загружен: Демо-лицензия: не более 8 элементов категории 'Устройства', добавление отменено", gui.Messages);
                // A refused file leaves an empty tree under the server and no current file name.
                Assert.Empty(gui.Tree.Nodes[0].Nodes);
                Assert.Equal("", gui.Core.Schemer.FileName);
            }
        }

        [Fact]
        public void CancelledSaveAsLeavesAMessage()
        {
            using (Gui gui = new Gui())
            {
                // A null answer makes the file dialog end without a file, which the form reports
                // as a cancelled save.
                Gui.AnswerFileDialog(null);
                gui.Click("SaveAs_MenuItem");
                Assert.Contains("Сохранение действие отменено", gui.Messages);
            }
        }

        [Fact]
        public void SaveWritesTheCurrentFileAndResetsTheChangeMark()
        {
            using (Gui gui = new Gui())
            {
                string file = gui.File("plant.mopc");
                // The schemer writes the file directly. Open then makes it the current file, so
                // the Save below needs no dialog.
                gui.Core.Schemer.Save(file);
                Gui.AnswerFileDialog(file);
                gui.Click("Open_MenuItem");
                Gui.Pump(600);
                AddDevice(gui, "Device7");
                // The change mark is set by the device added after Open and cleared by the next
                // Save.
                Assert.True(IsProjectChanged(gui));

                gui.Click("Save_MenuItem");
                Gui.Pump(600);
                Assert.Contains("Device7", File.ReadAllText(file));
                Assert.False(IsProjectChanged(gui));
            }
        }

        [Fact]
        public void ExportWritesCommentedXmlThatImportReadsBack()
        {
            using (Gui gui = new Gui())
            {
                AddDevice(gui, "Device1").Children.Add(new VariableElement("Var1"));
                string file = gui.File("export.xml");
                Gui.AnswerFileDialog(file);
                gui.Click("Export_MenuItem");
                Gui.Pump(500);
                Assert.Contains("<!-- Переменная «Var1» -->", File.ReadAllText(file));

                Gui.AnswerMessageBox(DialogResult.No);
                gui.Click("New_MenuItem");
                Gui.AnswerFileDialog(file);
                gui.Click("Import_MenuItem");
                Gui.Pump(600);
                Assert.Equal("Var1", gui.Tree.Nodes[0].Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void SetDefaultMarksTheTitleAndTheNextStartLoadsIt()
        {
            string directory;
            string file;
            using (Gui gui = new Gui())
            {
                // The directory is kept so the second Gui below starts on the same configuration.
                directory = gui.ConfigDirectory;
                file = gui.File("default.mopc");
                AddDevice(gui, "Device1");
                gui.Core.Schemer.Save(file);
                // Device1 is an unsaved change, so Open asks first; No skips saving.
                Gui.AnswerMessageBox(DialogResult.No);
                Gui.AnswerFileDialog(file);
                gui.Click("Open_MenuItem");
                gui.Click("SetAsDefault_MenuItem");
                Gui.Pump(600);
                Assert.StartsWith("! default [", gui.Form.Text);
                // The form is closed while this Gui still exists. The second Gui on the same
                // directory must then start with the default file loaded.
                gui.Form.Close();
            }
            using (Gui gui = new Gui(directory))
            {
                Assert.Equal(file, gui.Core.Schemer.FileName);
                Assert.Equal("Device1", gui.Tree.Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void ClosingAChangedProjectAsksAndCancelKeepsTheWindow()
        {
            using (Gui gui = new Gui())
            {
                AddDevice(gui, "Device1");
                // Cancel on the close prompt keeps the window open and logs the cancelled-save
                // message.
                Gui.AnswerMessageBox(DialogResult.Cancel);
                gui.Form.Close();
                Gui.Pump(300);
                Assert.True(gui.Form.Visible);
                Assert.Contains("Сохранение действие отменено", gui.Messages);

                // Yes on a project with no file leads to the Save As dialog; the nested null
                // answer cancels it, so the close is aborted again.
                Gui.AnswerMessageBox(DialogResult.Yes, () => Gui.AnswerFileDialog(null));
                gui.Form.Close();
                Gui.Pump(300);
                Assert.True(gui.Form.Visible);

                // Save As into a new folder makes it current. Deleting the folder after a further
                // change makes the save on close fail. The error box, answered OK, names the file,
                // and the window stays open.
                string folder = gui.File("gone");
                Directory.CreateDirectory(folder);
                Gui.AnswerFileDialog(Path.Combine(folder, "plant.mopc"));
                gui.Click("SaveAs_MenuItem");
                AddDevice(gui, "Device2");
                Directory.Delete(folder, true);
                // Cleared so the assertion below sees only text shown during this close.
                Gui.MessageBoxText = null;
                Gui.AnswerMessageBox(DialogResult.Yes, () => Gui.AnswerMessageBox(DialogResult.OK));
                gui.Form.Close();
                Gui.Pump(300);
                Assert.True(gui.Form.Visible);
                Assert.Contains("plant.mopc", Gui.MessageBoxText);

                // No closes without saving. The form is then disposed, and dockConfig.xml in the
                // config directory shows the layout was written on close.
                Gui.AnswerMessageBox(DialogResult.No);
                gui.Form.Close();
                Gui.Pump(300);
                Assert.True(gui.Form.IsDisposed);
                Assert.True(File.Exists(Path.Combine(gui.ConfigDirectory, "dockConfig.xml")));
            }
        }

        [Fact]
        public void WindowPlaceColumnWidthsAndLayoutComeBackAtTheNextStart()
        {
            string directory;
            using (Gui gui = new Gui())
            {
                directory = gui.ConfigDirectory;
                // Window bounds, the logger grid's column widths and the tree panel's dock side
                // are changed here. The tree panel is moved with the fourth tab-menu item (index
                // 3), which docks it Right; all three must be restored on the next start.
                gui.Form.Bounds = new System.Drawing.Rectangle(30, 40, 900, 650);
                DataGridColumnsHlp.SetWidthes(new[] { 44, 150, 333 }, gui.Field<Logger_Control>("loggerControl").DataGrid);
                WeifenLuo.WinFormsUI.DockContent tree = gui.DockPanel.Contents.Single(c => c.Text == "Переменные");
                gui.DockPanel.GetTabMenu(tree).MenuItems[3].PerformClick();
                Gui.Pump(700);
                gui.Form.Close();
            }
            using (Gui gui = new Gui(directory))
            {
                Assert.Equal(new System.Drawing.Rectangle(30, 40, 900, 650), gui.Form.Bounds);
                Assert.Equal(new[] { 44, 150, 333 }, DataGridColumnsHlp.GetWidthes(gui.Field<Logger_Control>("loggerControl").DataGrid));
                Assert.Equal("Right", gui.DockPanel.Contents.Single(c => c.Text == "Переменные").DockArea);
            }
        }
    }
}
