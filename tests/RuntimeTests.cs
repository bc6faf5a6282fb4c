/*
 * Covers polling mode and the logs. It checks switching between runtime and design, starting a
 * device so its variables are polled into the values page, and reading a variable with a driver
 * method from the context menu. It also checks the message and frame logs, their grids, their save
 * buttons and their clear button. Device builds one device with one group of variables; Variable
 * and Table read parts back out for the asserts.
 */
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MasterOpc.Configurator;
using Xunit;

namespace MasterOpc_Gui.Tests
{
    public class RuntimeTests
    {
        /// <summary>
        /// Variable i+1 gets address i+1 and answers[i] as its simulated device value. For example,
        /// Device(gui, "12", "3.5") gives Device1.Group1.Var1 at address 1 answering 12 and Var2 at
        /// address 2 answering 3.5. With no answers the group is empty; new string[30] gives thirty
        /// variables with null values.
        /// </summary>
        private static DeviceElement Device(Gui gui, params string[] answers)
        {
            DeviceElement device = new DeviceElement("Device1");
            GroupElement group = new GroupElement("Group1");
            device.Children.Add(group);
            for (int i = 0; i < answers.Length; i++)
            {
                VariableElement variable = new VariableElement("Var" + (i + 1));
                variable.Address = i + 1;
                variable.DeviceValue = answers[i];
                group.Children.Add(variable);
            }
            gui.Core.Server.Children.Add(device);
            return device;
        }

        /// <summary>
        /// Index into the device's first child, which is Group1. The cast throws if that child is
        /// not a variable.
        /// </summary>
        private static VariableElement Variable(DeviceElement device, int index)
        {
            return (VariableElement)device.Children[0].Children[index];
        }

        private static DataTable Table(DataGrid grid)
        {
            return (DataTable)grid.DataSource;
        }

        [Fact]
        public void PollingModeDisablesOpenNewAndImport()
        {
            using (Gui gui = new Gui())
            {
                gui.Click("ToRuntime_MenuItem");
                Assert.True(gui.Core.Processing.IsRunTime);
                Assert.False(gui.Field<MenuItem>("Open_MenuItem").Enabled);
                Assert.False(gui.Field<MenuItem>("New_MenuItem").Enabled);
                Assert.False(gui.Field<MenuItem>("Import_MenuItem").Enabled);
                // ToRuntime disables itself along with Open, New and Import, so polling mode
                // cannot be entered twice until ToDesign.
                Assert.False(gui.Field<MenuItem>("ToRuntime_MenuItem").Enabled);

                gui.Click("ToDesign_MenuItem");
                Assert.False(gui.Core.Processing.IsRunTime);
                Assert.True(gui.Field<MenuItem>("Open_MenuItem").Enabled);
            }
        }

        [Fact]
        public void StartedDevicePollsItsValuesIntoTheValuesPageAndLocksItsProperties()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = Device(gui, "12", "3.5");
                gui.Click("ToRuntime_MenuItem");
                gui.Select(device);
                // With runtime on and the device selected, menuItem31 starts the device. The long
                // pump leaves room for polls before the quality is checked.
                Assert.True(gui.Field<MenuItem>("menuItem31").Enabled);
                gui.Click("menuItem31");
                Gui.Pump(1500);
                Assert.Equal("Good", Variable(device, 1).Quality);

                gui.Select(device.Children[0]);
                Gui.Pump(700);
                DataTable values = Table(((Items_View)gui.Field<DynamicControlAdapter>("itemsControl").InnerControl).DataGrid);
                // Each row is formatted as ItemId|Value|Quality, and ItemId is the dotted
                // device.group.variable path.
                Assert.Equal(new[] { "Device1.Group1.Var1|12|Good", "Device1.Group1.Var2|3.5|Good" },
                    values.Rows.Cast<DataRow>().Select(r => r["ItemId"] + "|" + r["Value"] + "|" + r["Quality"]));

                gui.Select(Variable(device, 0));
                object shown = gui.Field<PropertyGrid>("propertyGrid1").SelectedObject;
                // While the device is started, its variables' Address is read-only and Delete is
                // disabled, but menuItem15 stays enabled. After menuItem32 stops the device,
                // Address is editable again.
                Assert.True(TypeDescriptor.GetProperties(shown)["Address"].IsReadOnly);
                Assert.False(gui.Field<MenuItem>("Delete_MenuItem").Enabled);
                Assert.True(gui.Field<MenuItem>("menuItem15").Enabled);

                gui.Select(device);
                gui.Click("menuItem32");
                Assert.False(((ISchemeElement)device).Data.IsStarted);
                gui.Select(Variable(device, 0));
                shown = gui.Field<PropertyGrid>("propertyGrid1").SelectedObject;
                Assert.False(TypeDescriptor.GetProperties(shown)["Address"].IsReadOnly);
            }
        }

        [Fact]
        public void ValuesPageFollowsTheSelectionAwayFromAScrolledServerPage()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = Device(gui, new string[30]);
                // Rounds 0 and 1 run in design mode; round 2 turns runtime on, so rounds 2 and 3
                // run in polling mode. Each round first shows all 30 rows on the server page, then
                // selects the group and checks the page switched to it.
                for (int round = 0; round < 4; round++)
                {
                    if (round == 2)
                    {
                        gui.Click("ToRuntime_MenuItem");
                    }
                    gui.Select(gui.Core.Server);
                    Gui.Pump(700);
                    Assert.Equal(30, Table(((Items_View)gui.Field<DynamicControlAdapter>("itemsControl").InnerControl).DataGrid).Rows.Count);
                    gui.Select(device.Children[0]);
                    Gui.Pump(700);
                    Items_View page = (Items_View)gui.Field<DynamicControlAdapter>("itemsControl").InnerControl;
                    Assert.Same(device.Children[0], page.SelectedObject);
                    // The page must still be hosted inside the items adapter after the switch.
                    Assert.Same(gui.Field<DynamicControlAdapter>("itemsControl"), page.Parent);
                }
            }
        }

        [Fact]
        public void DriverMethodFromTheContextMenuReadsTheVariable()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = Device(gui, "7");
                gui.Select(Variable(device, 0));
                // The context menu is popped up first, as a user would, before its item is clicked
                // by its text.
                gui.Popup("AddressSpaceTree_ContextMenu");
                gui.Click("AddressSpaceTree_ContextMenu", "Прочитать значение");
                Assert.Equal("7", Variable(device, 0).Value);
                // One read yields two frames, the request and the reply. Passing DateTime.MinValue
                // returns every frame kept so far.
                Assert.Equal(new[] { "->|READ 1:1", "<-|1:1=7" },
                    gui.Core.Logger.GetNewFrames(System.DateTime.MinValue).Select(f => f.Direction + "|" + f.Data));
            }
        }

        [Fact]
        public void MessagesAreListedSavedAndCleared()
        {
            // A bare MainForm on a fresh temp directory clears the log with its button before the
            // Gui test starts. The grid below is expected to hold exactly the two messages added
            // there.
            MasterOpc.Engine.DesignCore core = new MasterOpc.Engine.DesignCore(Path.Combine(Path.GetTempPath(), "mopc_test_" + System.Guid.NewGuid().ToString("N")));
            using (MainForm form = new MainForm(core, new MasterOpc.Engine.CoreLocker(core)))
            {
                form.Show();
                ((Button)Gui.Private(Gui.Private(form, "loggerControl"), "button_LogerClear")).PerformClick();
            }
            using (Gui gui = new Gui())
            {
                gui.Core.AddMessage("Первое");
                gui.Core.AddMessage("Второе");
                Gui.Pump(700);
                Logger_Control page = gui.Field<Logger_Control>("loggerControl");
                Assert.Equal(new[] { "Первое", "Второе" }, Table(page.DataGrid).Rows.Cast<DataRow>().Select(r => r["Message"]));
                ComboBox combo = gui.Field<ComboBox>("comboLogger");
                // The combo box text ends with the latest message.
                Assert.EndsWith("; Второе", combo.Text);

                string file = gui.File("messages.txt");
                Gui.AnswerFileDialog(file);
                ((Button)Gui.Private(page, "button_LoggerSave")).PerformClick();
                string[] lines = File.ReadAllLines(file);
                Assert.Equal(2, lines.Length);
                // Each saved line starts with the message number right-aligned to six characters
                // followed by ", ", and ends with ", " and the message text.
                Assert.StartsWith("     2, ", lines[1]);
                Assert.EndsWith(", Второе", lines[1]);
                Gui.MessageBoxText = null;
                // The target folder does not exist, so the save fails. The nested answer closes
                // the error box, whose text names the file.
                Gui.AnswerFileDialog(Path.Combine(gui.File("missing"), "m.txt"), () => Gui.AnswerMessageBox(DialogResult.OK));
                ((Button)Gui.Private(page, "button_LoggerSave")).PerformClick();
                Assert.Contains("m.txt", Gui.MessageBoxText);

                ((Button)Gui.Private(page, "button_LogerClear")).PerformClick();
                Gui.Pump(700);
                Assert.Empty(Table(page.DataGrid).Rows);
                // Clearing empties both the grid and the logger itself.
                Assert.Empty(gui.Core.Logger.GetNewMessages(-1));
            }
        }

        [Fact]
        public void FramesGridKeepsTheLoggersFrameLimitAndTheNewestFrames()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = Device(gui, "5");
                // menuItem29 reopens the debug information panel, which holds the frames grid.
                gui.Click("menuItem29");
                // 600 polls of two frames each give 1200 frames, more than FramesMaximum, so the
                // grid must be capped. The last poll after the value change must then be the final
                // row, showing that the newest frames are kept.
                for (int i = 0; i < 600; i++)
                {
                    gui.Core.Processing.Driver.PollDevice(device);
                }
                Gui.Pump(700);
                System.Threading.Thread.Sleep(20);
                Variable(device, 0).DeviceValue = "6";
                gui.Core.Processing.Driver.PollDevice(device);
                Gui.Pump(700);
                DataTable frames = Table(gui.Field<LogFrames_View>("framesControl").DataGrid);
                Assert.Equal(DarkGray.OpcServer.ServerLogger.FramesMaximum, frames.Rows.Count);
                Assert.Equal("1:1=6", frames.Rows[frames.Rows.Count - 1]["Data"]);
            }
        }

        [Fact]
        public void FramesAreListedWhileRecordingAndSaved()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = Device(gui, "5");
                gui.Click("menuItem29");
                LogFrames_View page = gui.Field<LogFrames_View>("framesControl");
                gui.Core.Processing.Driver.PollDevice(device);
                Gui.Pump(700);
                // One poll gives two rows, request and reply. While stopped, a poll adds none;
                // after restarting, one more poll brings the count to 4.
                Assert.Equal(2, Table(page.DataGrid).Rows.Count);

                Button startStop = (Button)Gui.Private(page, "button_StartStop");
                startStop.PerformClick();
                Assert.Equal("Старт", startStop.Text);
                System.Threading.Thread.Sleep(20);
                gui.Core.Processing.Driver.PollDevice(device);
                Gui.Pump(700);
                Assert.Equal(2, Table(page.DataGrid).Rows.Count);
                startStop.PerformClick();
                gui.Core.Processing.Driver.PollDevice(device);
                Gui.Pump(700);
                Assert.Equal(4, Table(page.DataGrid).Rows.Count);

                string file = gui.File("frames.txt");
                Gui.AnswerFileDialog(file);
                ((Button)Gui.Private(page, "button_Save")).PerformClick();
                string[] lines = File.ReadAllLines(file);
                // Four frames are saved as six lines, and the last line holds the reply of the
                // last poll.
                Assert.Equal(6, lines.Length);
                Assert.Contains("Device1 <- 1:1=5", lines[5]);
                Gui.MessageBoxText = null;
                // As with the message log, a path in a folder that does not exist makes the save
                // fail, and the error box names the file.
                Gui.AnswerFileDialog(Path.Combine(gui.File("missing"), "f.txt"), () => Gui.AnswerMessageBox(DialogResult.OK));
                ((Button)Gui.Private(page, "button_Save")).PerformClick();
                Assert.Contains("f.txt", Gui.MessageBoxText);
            }
        }
    }
}
