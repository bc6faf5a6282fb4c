/*
 * Checks the tools, window and help commands. It covers program settings edited in the property
 * grid, the server info dialog with scheme counts and the demo licence, the state dump, the trace
 * window, and the timer and thread monitors. It also covers the layout lock kept for the next
 * start, help handed to an external viewer, the two about boxes, the change-tick viewer and an
 * XmlSerializeHlp round trip. Windows opened by a click are found through Application.OpenForms.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using INSATSystem.Library.Timing.Monitoring;
using MasterOpc.Configurator;
using Xunit;

namespace MasterOpc_Gui.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// Single throws when no open form or more than one form has type T, so this also checks
        /// that a command left exactly one such window.
        /// </summary>
        private static T OpenForm<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Single();
        }

        /// <summary>
        /// A device with two variables placed directly under it, with no group, makes three
        /// elements: the count of 3 and the category counts 1, 0 and 2 below.
        /// </summary>
        private static void AddDevice(Gui gui)
        {
            DeviceElement device = new DeviceElement("Pump");
            device.Children.Add(new VariableElement("Speed"));
            device.Children.Add(new VariableElement("Flow"));
            gui.Core.Server.Children.Add(device);
        }

        [Fact]
        public void ProgramSettingsAreShownAndEditedInThePropertyGrid()
        {
            using (Gui gui = new Gui())
            {
                gui.Click("menuItem_Tools_ShowConfig");
                object shown = gui.Field<PropertyGrid>("propertyGrid1").SelectedObject;
                PropertyDescriptor property = TypeDescriptor.GetProperties(shown)["DefaultFileName"];
                property.SetValue(shown, "/tmp/x.mopc");
                Assert.Equal("/tmp/x.mopc", gui.Core.Config.DefaultFileName);
            }
        }

        [Fact]
        public void ServerInfoShowsRegistrationPathsCountsAndTheDemoLicence()
        {
            using (Gui gui = new Gui())
            {
                AddDevice(gui);
                gui.Click("menuItem_ServerInfo");
                ServerInfoDialog dialog = OpenForm<ServerInfoDialog>();
                ServerInfo info = (ServerInfo)dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                // The info object is taken and the dialog closed before asserting, so a failed
                // assert cannot leave the dialog open.
                dialog.Close();
                Assert.Equal(MasterOpc.MasterOpc_BuildConfig.DaServer_ProgId, info.DaServerProgId);
                Assert.Equal(gui.ConfigDirectory, info.ConfigDirectory);
                Assert.Equal(3, info.SchemeElementCount);
                Assert.Equal(new[] { "Устройства(Device): 1", "Группы(Group): 0", "Переменные(Variable): 2" },
                    info.SchemeCategories.Select(c => c.ToString()));
                LicenseConstraint licence = info.Constraints.Single();
                Assert.Equal("Демо-лицензия", licence.ToString());
                Assert.Equal("Без ограничений", licence.ExpireDate);
                // Licence limits are strings: 100 elements in all and 8 devices, the same device
                // limit that Open enforces on a file.
                Assert.Equal("100", licence.SchemeElementCount);
                Assert.Equal("Устройства (Device): 8", licence.SchemeCategories[0].ToString());
            }
        }

        [Fact]
        public void DumpStateWritesTheSchemeAndSaysWhere()
        {
            using (Gui gui = new Gui())
            {
                AddDevice(gui);
                gui.Click("menuItem_DumpState");
                // Single also checks that exactly one dump file was written to the config
                // directory. The message quotes its full path.
                string file = Directory.GetFiles(gui.ConfigDirectory, "DumpState_*.txt").Single();
                Assert.Contains("Variable 'Pump.Flow'", File.ReadAllText(file));
                Assert.Contains(string.Format("Состояние сервера сохранено в файл '{0}'", file), gui.Messages);
            }
        }

        [Fact]
        public void TraceWindowShowsWhatTraceHlpWrote()
        {
            using (Gui gui = new Gui())
            {
                // The exception is written before the trace window opens, so the window must show
                // earlier trace output.
                PrilaNo.Diagnostics.TraceHlp.WriteException(new InvalidOperationException("Сбой трассировки"));
                gui.Click("menu_ShowTraceForm");
                Form trace = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Трассировка");
                Gui.Pump(500);
                Assert.Contains("Сбой трассировки", trace.Controls.Find("textBox_Trace", true)[0].Text);
                trace.Close();
            }
        }

        [Fact]
        public void TimerMonitoringListsTheRegisteredTimersInOneWindow()
        {
            using (Gui gui = new Gui())
            {
                gui.Click("menuItem_OpenTimerMonitoring");
                // Clicking twice while OpenForm's Single succeeds shows that the second click does
                // not open a second window.
                gui.Click("menuItem_OpenTimerMonitoring");
                TimingMonitoringForm form = OpenForm<TimingMonitoringForm>();
                form.RefreshList();
                Assert.Contains(form.ListView.Items.Cast<ListViewItem>(), i => i.Text == "MainForm.update_Timer");
                form.Close();
            }
        }

        [Fact]
        public void ThreadMonitoringListsTheProcessThreads()
        {
            using (Gui gui = new Gui())
            {
                gui.Click("menuItem8");
                ThreadMonitoringForm form = OpenForm<ThreadMonitoringForm>();
                // The list may have up to two fewer entries than the process thread count read
                // here.
                Assert.True(form.ListView.Items.Count >= System.Diagnostics.Process.GetCurrentProcess().Threads.Count - 2);
                form.Close();
            }
        }

        [Fact]
        public void LockLayoutFlipsTheCheckMarkAndIsKeptForTheNextStart()
        {
            string directory;
            using (Gui gui = new Gui())
            {
                directory = gui.ConfigDirectory;
                // Checked is read after each popup of the Windows menu. Locking also turns off
                // redocking in the dock panel.
                gui.Popup("menuItem_Windows");
                Assert.False(gui.Field<MenuItem>("menuItem_LockLayout").Checked);
                gui.Click("menuItem_LockLayout");
                gui.Popup("menuItem_Windows");
                Assert.True(gui.Field<MenuItem>("menuItem_LockLayout").Checked);
                Assert.False(gui.DockPanel.AllowRedocking);
                gui.Form.Close();
            }
            using (Gui gui = new Gui(directory))
            {
                gui.Popup("menuItem_Windows");
                Assert.True(gui.Field<MenuItem>("menuItem_LockLayout").Checked);
            }
        }

        [Fact]
        public void HelpHandsTheHelpFileToTheViewer()
        {
            using (Gui gui = new Gui())
            {
                string viewer = gui.File("viewer.sh");
                string output = gui.File("viewer.out");
                // The viewer is a shell script that writes its arguments to the output file. The
                // environment variable points help at it and is restored in finally, even if the
                // click throws.
                File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + output + "\n");
                System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
                string old = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
                try
                {
                    gui.Click("Help_MenuItem");
                    Gui.Pump(1000);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", old);
                }
                // StartupPath is the test host's folder; the build copies the program and its help to the test folder.
                string handed = Path.GetFileName(File.ReadAllText(output).Trim());
                Assert.Equal("MasterOpc.chm", handed);
                Assert.True(File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, handed)));
            }
        }

        [Fact]
        public void AboutBoxesTellTheToolkitAndTheDriver()
        {
            using (Gui gui = new Gui())
            {
                string text = null;
                // The handler is chosen by form type. It joins the texts of the form's controls
                // with "|" and closes the form so the click can return.
                Gui.OnDialog(f => f is MasterOpc_Gui.Gui.AboutDialog.AboutBox, f =>
                {
                    text = string.Join("|", f.Controls.Cast<Control>().Select(c => c.Text));
                    f.Close();
                });
                gui.Click("About_MenuItem");
                Assert.Contains("демо-версия", text);

                Gui.OnDialog(f => f is MasterOpc.Engine.DriverAboutForm, f =>
                {
                    text = string.Join("|", f.Controls.Cast<Control>().Select(c => c.Text));
                    f.Close();
                });
                gui.Click("menuItem13");
                Assert.Contains("Имитатор устройств", text);
            }
        }

        [Fact]
        public void ChangeTickViewerNamesTheSchemeThroughTheBrowser()
        {
            using (Gui gui = new Gui())
            {
                AddDevice(gui);
                MainForm.ShowChangeTickViewer(gui.Core);
                RootChangeTickForm form = OpenForm<RootChangeTickForm>();
                TreeNode root = form.Controls.OfType<TreeView>().Single().Nodes[0];
                form.Close();
                // The root text is a bracketed, possibly negative number followed by the server's
                // name, type and change, ending in "Add Pump". The Speed variable is four levels
                // below the root's second child.
                Assert.Matches(@"^\[-?\d+\]Сервер-ServerElement-\?-Add Pump$", root.Text);
                Assert.Equal("_Sources", root.Nodes[0].Text);
                Assert.Matches(@"\]Speed-VariableElement-", root.Nodes[1].Nodes[0].Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void XmlSerializeHlpSavesObjectsUnderRootAndLoadsThemBack()
        {
            // The serializer knows int and string. The saved objects sit under a root element, and
            // the position is reset to 0 so loading reads from the start.
            System.Xml.Serialization.XmlSerializer serializer = XmlSerializeHlp.MakeSerializer(new[] { typeof(int), typeof(string) });
            MemoryStream stream = new MemoryStream();
            XmlSerializeHlp.SaveObjects(stream, serializer, new object[] { 5, "пять" });
            Assert.Contains("<root", System.Text.Encoding.UTF8.GetString(stream.ToArray()));
            stream.Position = 0;
            Assert.Equal(new object[] { 5, "пять" }, XmlSerializeHlp.LoadObjects(stream, serializer));
        }
    }
}
