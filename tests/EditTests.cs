/*
 * Drives the configurator's edit commands through a Gui test harness and checks the resulting
 * scheme tree after each command. Each test builds a device, group and variable tree in code,
 * selects a node, and opens or clicks a menu item by its field name or caption. Input boxes,
 * message boxes, file dialogs and forms are answered in advance through static Gui hooks, so a
 * hook must be set before the click that raises its dialog. Every test disposes its own Gui, and
 * one test reopens a config directory to check startup behaviour.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MasterOpc.Configurator;
using Xunit;

namespace MasterOpc_Gui.Tests
{
    public class EditTests
    {
        /// <summary>
        /// Builds one device holding a single group named Group1, fills it with variables in the
        /// given order, and attaches the device to the server. Callers reach the device through the
        /// returned group's Parent, so two calls give two devices that both have a Group1.
        /// </summary>
        private static GroupElement Group(Gui gui, string device, params string[] variables)
        {
            DeviceElement dev = new DeviceElement(device);
            GroupElement group = new GroupElement("Group1");
            dev.Children.Add(group);
            foreach (string name in variables)
            {
                group.Children.Add(new VariableElement(name));
            }
            gui.Core.Server.Children.Add(dev);
            return group;
        }

        /// <summary>
        /// Child names in tree order, which lets the assertions compare order as well as contents.
        /// </summary>
        private static string[] Names(SchemeElement element)
        {
            return element.Children.Cast<SchemeElement>().Select(e => e.Name).ToArray();
        }

        [Fact]
        public void ContextMenuAddsDeviceGroupAndVariableUnderTheSelection()
        {
            using (Gui gui = new Gui())
            {
                gui.Select(gui.Core.Server);
                gui.Popup("AddressSpaceTree_ContextMenu");
                gui.Click("AddressSpaceTree_ContextMenu", "Добавить устройство");
                SchemeElement device = gui.Core.Server.Children[0];
                Assert.IsType<DeviceElement>(device);

                gui.Select(device);
                gui.Popup("AddressSpaceTree_ContextMenu");
                gui.Click("AddressSpaceTree_ContextMenu", "Добавить группу");
                gui.Select(device.Children[0]);
                gui.Popup("AddressSpaceTree_ContextMenu");
                // Once a group is selected, the device item is no longer in the context menu.
                Assert.DoesNotContain(gui.Field<ContextMenu>("AddressSpaceTree_ContextMenu").MenuItems.Cast<MenuItem>(), m => m.Text == "Добавить устройство");
                gui.Click("AddressSpaceTree_ContextMenu", "Добавить переменную");
                Assert.IsType<VariableElement>(device.Children[0].Children[0]);
            }
        }

        [Fact]
        public void CopyPasteCopiesAGroupAndCutPasteMovesAVariable()
        {
            using (Gui gui = new Gui())
            {
                // Device2 gets an empty Group1 of its own, so the group pasted into it has to come
                // out as Group2.
                GroupElement group = Group(gui, "Device1", "Var1", "Var2");
                SchemeElement device2 = Group(gui, "Device2").Parent;
                gui.Select(group);
                // menuItem15 copies and menuItem16 pastes; the copied group keeps Var1 and Var2
                // and stays in Device1.
                gui.Click("menuItem15");
                gui.Select(device2);
                gui.Click("menuItem16");
                Assert.Equal(new[] { "Group1", "Group2" }, Names(device2));
                Assert.Equal(new[] { "Var1", "Var2" }, Names(device2.Children[1]));

                SchemeElement var2 = group.Children[1];
                gui.Select(var2);
                // menuItem14 cuts, so the paste below moves Var2 out of Device1's group instead of
                // copying it.
                gui.Click("menuItem14");
                gui.Select(device2.Children[0]);
                gui.Click("menuItem16");
                Assert.Equal(new[] { "Var1" }, Names(group));
                Assert.Equal(new[] { "Var2" }, Names(device2.Children[0]));
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectionAndIsOffForTheServer()
        {
            using (Gui gui = new Gui())
            {
                GroupElement group = Group(gui, "Device1", "Var1", "Var2");
                gui.Select(gui.Core.Server);
                // Delete is disabled while the server node is selected and enabled for an ordinary
                // element.
                Assert.False(gui.Field<MenuItem>("Delete_MenuItem").Enabled);
                gui.Select(group.Children[0]);
                Assert.True(gui.Field<MenuItem>("Delete_MenuItem").Enabled);
                gui.Click("Delete_MenuItem");
                Assert.Equal(new[] { "Var2" }, Names(group));
            }
        }

        [Fact]
        public void DuplicateMakesTheAskedNumberOfCopiesAndNoneForZero()
        {
            using (Gui gui = new Gui())
            {
                GroupElement group = Group(gui, "Device1", "Var1");
                gui.Select(group.Children[0]);
                // The answer is queued before the click that asks for it. Three copies of Var1
                // take the next free names, Var2 to Var4, giving four children.
                Gui.AnswerInput("3");
                gui.Click("menuItem_Clone");
                Assert.Equal(new[] { "Var1", "Var2", "Var3", "Var4" }, Names(group));

                // An answer of zero leaves the count at four.
                Gui.AnswerInput("0");
                gui.Click("menuItem_Clone");
                Assert.Equal(4, group.Children.Count);
            }
        }

        [Fact]
        public void MoveAndSortChangeTheOrderOfSiblings()
        {
            using (Gui gui = new Gui())
            {
                GroupElement group = Group(gui, "Device1", "B", "A", "C");
                // Selects A, the middle child. menuItem36 moves it up one place, giving A, B, C.
                gui.Select(group.Children[1]);
                gui.Click("menuItem36");
                Assert.Equal(new[] { "A", "B", "C" }, Names(group));
                // The selection stays on A, so two moves down take it from first to last (B, C,
                // A). menuItem37 is then disabled because A has no sibling below it.
                gui.Click("menuItem37");
                gui.Click("menuItem37");
                Assert.Equal(new[] { "B", "C", "A" }, Names(group));
                Assert.False(gui.Field<MenuItem>("menuItem37").Enabled);

                gui.Select(group);
                // Sorting by name restores A, B, C, and menuItem20 gives the reverse order, C, B,
                // A.
                gui.Click("menuItem_SortByName");
                Assert.Equal(new[] { "A", "B", "C" }, Names(group));
                gui.Click("menuItem20");
                Assert.Equal(new[] { "C", "B", "A" }, Names(group));
            }
        }

        [Fact]
        public void IncrementPropertiesSetsTheSelectedAddressesWithAStep()
        {
            using (Gui gui = new Gui())
            {
                GroupElement group = Group(gui, "Device1", "Var1", "Var2", "Var3");
                gui.Select(group.Children[0]);
                TreeViewMS.TreeViewMS tree = (TreeViewMS.TreeViewMS)gui.Tree;
                // Var3 and Var2 are added to the selection after Var1. The expected addresses
                // follow child order, not the order in which nodes were selected.
                tree.SelectedNodes.Add(gui.Node(group.Children[2]));
                tree.SelectedNodes.Add(gui.Node(group.Children[1]));
                Gui.OnDialog(f => f is MasterOpc.Configurator.GUI.IncrementPropertiesDialog, f =>
                {
                    NumericUpDown[] boxes = f.Controls.OfType<NumericUpDown>().ToArray();
                    // The first numeric box holds the start value and the second holds the step:
                    // 10, 10+5 and 10+2*5 give 10, 15 and 20.
                    boxes[0].Value = 10;
                    boxes[1].Value = 5;
                    ((Button)f.AcceptButton).PerformClick();
                });
                gui.Click("menuItem12");
                Assert.Equal(new[] { 10, 15, 20 }, group.Children.Cast<VariableElement>().Select(v => v.Address));
            }
        }

        [Fact]
        public void AddVariablesFromMapInsertsTheAddressesNotYetUsed()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = (DeviceElement)Group(gui, "Device1").Parent;
                VariableElement used = new VariableElement("Used");
                // Address 2 is already taken inside this device.
                used.Address = 2;
                device.Children.Add(used);
                gui.Select(device);
                // The map item is disabled while the device has no map.
                Assert.False(gui.Field<MenuItem>("menu_AddItemsFromMap").Enabled);
                // The map 1-3 covers addresses 1, 2 and 3. Address 2 is used, so only Var_1 and
                // Var_3 are added, after the existing children.
                device.Map = "1-3";
                gui.Select(device);
                gui.Click("menu_AddItemsFromMap");
                Assert.Equal(new[] { "Group1", "Used", "Var_1", "Var_3" }, Names(device));
            }
        }

        [Fact]
        public void StoredLibraryIsListedAndInsertedBackAndANameInUseAsksAgain()
        {
            using (Gui gui = new Gui())
            {
                SchemeElement device = Group(gui, "Device1", "Var1").Parent;
                gui.Popup("menuItem_Edit_CustomLibraries");
                // With no stored libraries, the splitter item shows only the placeholder text.
                Assert.Equal("Нет", gui.Field<MenuItem>("menuItem_Edit_LibrariesFirstSplitter").Text);

                gui.Select(device);
                Gui.AnswerInput("Pump");
                // menuItem7 saves the selected device as a library file named after the entered
                // name.
                gui.Click("menuItem7");
                Assert.True(File.Exists(Path.Combine(gui.Core.Config.LibrariesFolder, "Pump.m_opc_lib")));

                // The lowercase pump clashes with the stored Pump, so the name check ignores case.
                // The chained answers pick Retry on the warning and then supply Pump2.
                Gui.AnswerInput("pump", () => Gui.AnswerMessageBox(DialogResult.Retry, () => Gui.AnswerInput("Pump2")));
                gui.Click("menuItem7");
                Assert.Equal("Библиотека с таким именем уже есть, введите другое имя", Gui.MessageBoxText);
                Assert.True(File.Exists(Path.Combine(gui.Core.Config.LibrariesFolder, "Pump2.m_opc_lib")));

                gui.Select(gui.Core.Server);
                gui.Popup("menuItem_Edit_CustomLibraries");
                gui.Click("menuItem_Edit_CustomLibraries", "Pump2");
                // The device inserted from the Pump2 library is renamed Device2 because Device1
                // already exists.
                Assert.Equal(new[] { "Device1", "Device2" }, Names(gui.Core.Server));

                Gui.AnswerFileDialog(Path.Combine(gui.Core.Config.LibrariesFolder, "Pump.m_opc_lib"));
                // menuItem22 opens a library by file path. The third device keeps the saved
                // structure, device then group then variable.
                gui.Click("menuItem22");
                Assert.Equal("Var1", gui.Core.Server.Children[2].Children[0].Children[0].Name);
            }
        }

        [Fact]
        public void DriverLibraryIsOfferedInTheEditMenu()
        {
            using (Gui gui = new Gui())
            {
                gui.Select(gui.Core.Server);
                gui.Popup("menu_Edit");
                // Libraries shipped with the program are offered in the Edit menu by their library
                // name. SimulatorDevice inserts a device with Var1 and Var2.
                gui.Click("menu_Edit", "SimulatorDevice");
                Assert.Equal(new[] { "Var1", "Var2" }, Names(gui.Core.Server.Children[0]));
            }
        }

        [Fact]
        public void ForeignFileIsRefusedAsAnIncompatibleLibrary()
        {
            using (Gui gui = new Gui())
            {
                string file = gui.File("notes.txt");
                File.WriteAllText(file, "not a library");
                gui.Select(gui.Core.Server);
                Gui.AnswerFileDialog(file);
                Gui.AnswerMessageBox(DialogResult.OK);
                gui.Click("menuItem22");
                // Lets the queued message box appear and be answered before its text is checked.
                Gui.Pump(500);
                Assert.Contains("несовместим", Gui.MessageBoxText);
                // Nothing is added when the library is refused.
                Assert.Empty(gui.Core.Server.Children);
            }
        }

        [Fact]
        public void LibrariesOfTheSameNameAreReportedAtStart()
        {
            string directory;
            using (Gui gui = new Gui())
            {
                directory = gui.ConfigDirectory;
                // The first instance only prepares the directory. A second copy of the shipped
                // library is placed under a different file name, and it must be in place before
                // the next instance starts.
                Directory.CreateDirectory(gui.Core.Config.LibrariesFolder);
                File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ServerLibraries", "SimulatorDevice.m_opc_lib"),
                    Path.Combine(gui.Core.Config.LibrariesFolder, "Copy.m_opc_lib"));
            }
            // Reopening the same config directory makes the startup scan see both files carrying
            // the same library name.
            using (Gui gui = new Gui(directory))
            {
                Assert.Contains("Найдены библиотеки с одинаковым именем 'SimulatorDevice'. Названия: 'SimulatorDevice' и 'Copy'", gui.Messages);
            }
        }

        [Fact]
        public void DemoLicenceRefusesElementsPastItsLimit()
        {
            using (Gui gui = new Gui())
            {
                SchemeElement device = Group(gui, "Device1").Parent;
                gui.Select(device);
                // Eight clones on top of the existing device would exceed the demo limit of eight
                // devices. The whole addition is cancelled, not trimmed to fit, so the server
                // still has a single device.
                Gui.AnswerInput("8");
                gui.Click("menuItem_Clone");
                Assert.Single(gui.Core.Server.Children);
                Assert.Contains("Демо-лицензия: не более 8 элементов категории 'Устройства', добавление отменено", gui.Messages);
            }
        }
    }
}
