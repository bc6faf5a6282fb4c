/*
 * Checks the main window as built at start and how its parts follow the scheme. Covered are the
 * title, menus, toolbar, the five panels and the root node; the property grid editing the selected
 * element; and the tree following an added, renamed and removed device. Also covered are the
 * Windows menu reopening each closed panel and the default-layout command. Private controls are
 * reached by field name through Gui.Field or by reflection.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MasterOpc.Configurator;
using WeifenLuo.WinFormsUI;
using Xunit;

namespace MasterOpc_Gui.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTitleMenusToolbarAndFivePanels()
        {
            using (Gui gui = new Gui())
            {
                Assert.Equal("(Новая) [ MasterOpc сервер - Имитатор устройств - Демо ]", gui.Form.Text.Trim());
                Assert.Equal(new[] { "Файл", "Правка", "Режим", "Настройки", "Утилиты", "Окна", "Помощь" },
                    gui.Form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
                // Only a lower bound on the button count is checked.
                Assert.True(gui.Field<ToolBar>("toolBar1").Buttons.Count > 20);
                // Assert.Equal on the sequences also checks the order in which the panels are
                // listed.
                Assert.Equal(new[] { "Переменные", "Свойства", "Сообщения", "Отладочная информация", "Значения переменных" },
                    gui.DockPanel.Contents.Select(c => c.Text));
                Assert.Equal("Сервер", gui.Tree.Nodes[0].Text);
            }
        }

        [Fact]
        public void SelectedNodeIsShownAndEditedInThePropertyGrid()
        {
            using (Gui gui = new Gui())
            {
                gui.Select(gui.Core.Server);
                object shown = gui.Field<PropertyGrid>("propertyGrid1").SelectedObject;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(shown);
                Assert.Equal("Сервер", properties["Name"].GetValue(shown));
                properties["Description"].SetValue(shown, "Главный сервер");
                Assert.Equal("Главный сервер", gui.Core.Server.Description);
            }
        }

        [Fact]
        public void TreeFollowsTheSchemeAndShowsTheDescriptionAsTooltip()
        {
            using (Gui gui = new Gui())
            {
                DeviceElement device = new DeviceElement("Device1");
                device.Description = "Насос";
                gui.Core.Server.Children.Add(device);
                Gui.Pump(700);
                // The node is looked up by its element, so it can be followed through the rename
                // and must be gone after the removal.
                TreeNode node = gui.Node(device);
                Assert.Equal("Device1", node.Text);

                device.Name = "Pump";
                Gui.Pump(700);
                Assert.Equal("Pump", node.Text);

                // UpdateToolTip is invoked directly with a point two pixels inside the node's
                // bounds, since no real mouse moves during the test. The tree's tooltip must then
                // show the device's Description.
                typeof(TreeEditorView).GetMethod("UpdateToolTip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(gui.Tree, new object[] { node.Bounds.X + 2, node.Bounds.Y + 2 });
                ToolTip tip = (ToolTip)typeof(TreeEditorView).GetField("toolTip2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gui.Tree);
                Assert.Equal("Насос", tip.GetToolTip(gui.Tree));

                gui.Core.Server.Children.Remove(device);
                Gui.Pump(700);
                Assert.Null(gui.Node(device));
            }
        }

        [Fact]
        public void WindowsMenuShowsEachClosedPanelAgain()
        {
            using (Gui gui = new Gui())
            {
                // The two arrays pair by index: items[i] is the Windows-menu item that reopens
                // panels[i]. The first tab-menu item closes the panel, leaving its DockArea null,
                // and the click must give it a dock area again.
                string[] items = { "menuItem39", "menuItem41", "menuItem38", "menuItem40", "menuItem29" };
                string[] panels = { "Переменные", "Свойства", "Значения переменных", "Сообщения", "Отладочная информация" };
                for (int i = 0; i < items.Length; i++)
                {
                    DockContent content = gui.DockPanel.Contents.Single(c => c.Text == panels[i]);
                    gui.DockPanel.GetTabMenu(content).MenuItems[0].PerformClick();
                    Assert.Null(content.DockArea);
                    gui.Click(items[i]);
                    Assert.NotNull(content.DockArea);
                }
            }
        }

        [Fact]
        public void DefaultLayoutPutsMovedPanelsBack()
        {
            using (Gui gui = new Gui())
            {
                DockContent tree = gui.DockPanel.Contents.Single(c => c.Text == "Переменные");
                // The fourth tab-menu item (index 3) docks the panel Right.
                gui.DockPanel.GetTabMenu(tree).MenuItems[3].PerformClick();
                Assert.Equal("Right", tree.DockArea);
                gui.Form.Size = new System.Drawing.Size(800, 600);

                // menuItem42 puts the panel back Left and sets the form to 500 by 400, whatever
                // size it had before.
                gui.Click("menuItem42");
                Assert.Equal("Left", tree.DockArea);
                Assert.Equal(new System.Drawing.Size(500, 400), gui.Form.Size);
            }
        }
    }
}
