// Stand-in for the WeifenLuo.WinFormsUI docking library (DockPanel Suite 1.x API: DockPanel,
// DockContent, DeserializeDockContent). A plain design: the DockPanel has a Bottom area across its
// width, Left and Right areas above it (each resizable with a Splitter) and a Document area filling
// the rest. Each area is a TabControl whose tabs host the shown contents; an empty area is hidden.
// A tab's context menu closes its content or (while AllowRedocking is on) moves it to another area.
// SaveAsXml writes the area sizes and the shown contents; LoadFromXml rebuilds that layout through
// the deserializer. Written from the callers in src/, only the members they use.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace WeifenLuo.WinFormsUI
{
    /// <summary>
    /// Maps a persist string saved by <see cref="DockPanel.SaveAsXml"/> to a content; null skips it.
    /// </summary>
    public delegate DockContent DeserializeDockContent(string persistString);

    /// <summary>
    /// A form shown as a tab inside a <see cref="DockPanel"/> area.
    /// </summary>
    public class DockContent : Form
    {
        private DockPanel dockPanel;
        private string area = DockPanel.DocumentArea;
        internal TabPage Page;

        /// <summary>
        /// Shows the content in the panel, in the area it last had (first the Document area), and
        /// selects its tab.
        /// </summary>
        public void Show(DockPanel dockPanel)
        {
            if (dockPanel == null)
            {
                throw new ArgumentNullException("dockPanel");
            }
            dockPanel.ShowContent(this, this.area);
        }

        /// <summary>
        /// The panel showing the content; null when closed. Setting null closes it, setting a panel shows it.
        /// </summary>
        public DockPanel DockPanel
        {
            get { return this.dockPanel; }
            set
            {
                if (value != null)
                {
                    this.Show(value);
                }
                else if (this.dockPanel != null)
                {
                    this.dockPanel.RemoveContent(this);
                }
            }
        }

        /// <summary>
        /// The area showing the content: "Left", "Right", "Bottom" or "Document"; null when closed.
        /// </summary>
        public string DockArea
        {
            get { return this.dockPanel == null ? null : this.area; }
        }

        /// <summary>
        /// The string SaveAsXml writes for the content and LoadFromXml gives the deserializer.
        /// </summary>
        protected virtual string GetPersistString()
        {
            return this.GetType().ToString();
        }

        internal string PersistStringForPanel
        {
            get { return this.GetPersistString(); }
        }

        internal void SetPlace(DockPanel dockPanel, string area)
        {
            this.dockPanel = dockPanel;
            this.area = area;
        }

        internal string LastArea
        {
            get { return this.area; }
        }
    }

    /// <summary>
    /// The docking panel: Left, Right, Bottom and Document areas holding contents as tabs.
    /// </summary>
    public class DockPanel : Panel
    {
        internal const string LeftArea = "Left";
        internal const string RightArea = "Right";
        internal const string BottomArea = "Bottom";
        internal const string DocumentArea = "Document";

        private readonly Area left;
        private readonly Area right;
        private readonly Area bottom;
        private readonly Area document;
        private readonly ContextMenu tabMenu = new ContextMenu();
        private DockContent menuTarget;
        private bool allowRedocking = true;
        private DockContent activeAutoHideContent;

        /// <summary>Creates the panel with its four (empty, hidden) areas.</summary>
        public DockPanel()
        {
            this.left = new Area(this, LeftArea, DockStyle.Left, 240);
            this.right = new Area(this, RightArea, DockStyle.Right, 260);
            this.bottom = new Area(this, BottomArea, DockStyle.Bottom, 180);
            this.document = new Area(this, DocumentArea, DockStyle.Fill, 0);

            // The control added last is docked first: Bottom spans the width, Left and Right sit above it.
            this.SuspendLayout();
            this.document.AddTo(this.Controls);
            this.right.AddTo(this.Controls);
            this.left.AddTo(this.Controls);
            this.bottom.AddTo(this.Controls);
            this.ResumeLayout(false);

            this.tabMenu.MenuItems.Add(new MenuItem("Закрыть", new EventHandler(this.CloseItem_Click)));
            this.tabMenu.MenuItems.Add(new MenuItem("-"));
            this.AddMoveItem("Слева", LeftArea);
            this.AddMoveItem("Справа", RightArea);
            this.AddMoveItem("Снизу", BottomArea);
            this.AddMoveItem("В центре", DocumentArea);
        }

        /// <summary>The content shown as auto-hide; kept only (this panel has no auto-hide).</summary>
        public DockContent ActiveAutoHideContent
        {
            get { return this.activeAutoHideContent; }
            set { this.activeAutoHideContent = value; }
        }

        /// <summary>Whether the tab menus may move contents to other areas.</summary>
        public bool AllowRedocking
        {
            get { return this.allowRedocking; }
            set { this.allowRedocking = value; }
        }

        /// <summary>The shown contents: Left, Right, Bottom, then Document, each in tab order.</summary>
        public DockContent[] Contents
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (Area area in this.Areas)
                {
                    foreach (TabPage page in area.Tabs.TabPages)
                    {
                        list.Add(page.Tag);
                    }
                }
                return (DockContent[])list.ToArray(typeof(DockContent));
            }
        }

        /// <summary>
        /// The tab context menu, prepared for the content: «Закрыть», then «Слева», «Справа», «Снизу»,
        /// «В центре» (enabled while AllowRedocking is on; the current area is checked).
        /// </summary>
        public ContextMenu GetTabMenu(DockContent content)
        {
            this.menuTarget = content;
            foreach (MenuItem item in this.tabMenu.MenuItems)
            {
                string area = item.Tag as string;
                if (area != null)
                {
                    item.Enabled = this.allowRedocking;
                    item.Checked = content != null && content.DockArea == area;
                }
            }
            return this.tabMenu;
        }

        /// <summary>Reads a layout written by SaveAsXml from a file.</summary>
        public void LoadFromXml(string fileName, DeserializeDockContent deserializeContent)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                this.LoadFromXml(stream, deserializeContent);
            }
        }

        /// <summary>
        /// Reads a layout written by SaveAsXml: closes the shown contents, applies the area sizes and
        /// shows each content the deserializer returns (null ones are skipped) in its saved area.
        /// </summary>
        public void LoadFromXml(Stream stream, DeserializeDockContent deserializeContent)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (deserializeContent == null)
            {
                throw new ArgumentNullException("deserializeContent");
            }
            XmlDocument xml = new XmlDocument();
            xml.Load(stream);
            XmlElement root = xml.DocumentElement;
            if (root == null || root.Name != "DockPanel")
            {
                throw new XmlException("The layout XML has no DockPanel root element.");
            }

            this.SuspendLayout();
            try
            {
                foreach (DockContent content in this.Contents)
                {
                    this.RemoveContent(content);
                }
                this.left.Size = ReadSize(root, "LeftWidth", this.left.Size);
                this.right.Size = ReadSize(root, "RightWidth", this.right.Size);
                this.bottom.Size = ReadSize(root, "BottomHeight", this.bottom.Size);

                ArrayList selected = new ArrayList();
                foreach (XmlElement element in root.GetElementsByTagName("Content"))
                {
                    DockContent content = deserializeContent(element.GetAttribute("PersistString"));
                    if (content == null)
                    {
                        continue;
                    }
                    this.ShowContent(content, this.FindArea(element.GetAttribute("Area")).Name);
                    if (string.Compare(element.GetAttribute("Selected"), "true", true, CultureInfo.InvariantCulture) == 0)
                    {
                        selected.Add(content);
                    }
                }
                foreach (Area area in this.Areas)
                {
                    if (area.Tabs.TabCount > 0)
                    {
                        area.Tabs.SelectedIndex = 0;
                    }
                }
                foreach (DockContent content in selected)
                {
                    if (content.Page != null)
                    {
                        ((TabControl)content.Page.Parent).SelectedTab = content.Page;
                    }
                }
            }
            finally
            {
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Writes the layout: the area sizes and, per shown content, its persist string, area and
        /// whether its tab is selected.
        /// </summary>
        public void SaveAsXml(string fileName)
        {
            XmlTextWriter writer = new XmlTextWriter(fileName, new UTF8Encoding(false));
            try
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("DockPanel");
                writer.WriteAttributeString("FormatVersion", "1");
                writer.WriteAttributeString("LeftWidth", this.left.Size.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("RightWidth", this.right.Size.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("BottomHeight", this.bottom.Size.ToString(CultureInfo.InvariantCulture));
                foreach (Area area in this.Areas)
                {
                    foreach (TabPage page in area.Tabs.TabPages)
                    {
                        DockContent content = (DockContent)page.Tag;
                        writer.WriteStartElement("Content");
                        writer.WriteAttributeString("PersistString", content.PersistStringForPanel);
                        writer.WriteAttributeString("Area", area.Name);
                        writer.WriteAttributeString("Selected", area.Tabs.SelectedTab == page ? "true" : "false");
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            finally
            {
                writer.Close();
            }
        }

        // Shows the content in the named area (moving it out of where it is) and selects its tab.
        internal void ShowContent(DockContent content, string areaName)
        {
            if (content.DockPanel != null && content.DockPanel != this)
            {
                content.DockPanel.RemoveContent(content);
            }
            Area area = this.FindArea(areaName);
            if (content.Page != null && content.Page.Parent != area.Tabs)
            {
                this.RemoveContent(content);
            }
            if (content.Page == null)
            {
                TabPage page = new TabPage(content.Text);
                page.Tag = content;
                page.ImageIndex = area.IconIndex(content);
                // The content's controls move into the tab: Mono loops mapping a Form inside a
                // window of no height.
                while (content.Controls.Count > 0)
                {
                    page.Controls.Add(content.Controls[0]);
                }
                area.Tabs.TabPages.Add(page);
                content.Page = page;
            }
            content.SetPlace(this, area.Name);
            area.Tabs.SelectedTab = content.Page;
            area.UpdateVisible();
        }

        // Takes the content out of its tab; it stays alive and keeps its last area.
        internal void RemoveContent(DockContent content)
        {
            TabPage page = content.Page;
            if (page != null)
            {
                TabControl tabs = (TabControl)page.Parent;
                while (page.Controls.Count > 0)
                {
                    content.Controls.Add(page.Controls[0]);
                }
                if (tabs != null)
                {
                    int index = tabs.TabPages.IndexOf(page);
                    tabs.TabPages.Remove(page);
                    if (tabs.TabCount > 0)
                    {
                        // Mono leaves the page that takes over the selection hidden; select it afresh.
                        tabs.SelectedIndex = -1;
                        tabs.SelectedIndex = Math.Min(index, tabs.TabCount - 1);
                    }
                }
                page.Dispose();
                content.Page = null;
            }
            content.SetPlace(null, content.LastArea);
            foreach (Area area in this.Areas)
            {
                area.UpdateVisible();
            }
        }

        private Area[] Areas
        {
            get { return new Area[] { this.left, this.right, this.bottom, this.document }; }
        }

        private Area FindArea(string name)
        {
            foreach (Area area in this.Areas)
            {
                if (string.Compare(area.Name, name, true, CultureInfo.InvariantCulture) == 0)
                {
                    return area;
                }
            }
            return this.document;
        }

        private static int ReadSize(XmlElement root, string attribute, int current)
        {
            int value;
            if (int.TryParse(root.GetAttribute(attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                && value > 0)
            {
                return value;
            }
            return current;
        }

        private void AddMoveItem(string text, string area)
        {
            MenuItem item = new MenuItem(text, new EventHandler(this.MoveItem_Click));
            item.Tag = area;
            this.tabMenu.MenuItems.Add(item);
        }

        private void CloseItem_Click(object sender, EventArgs e)
        {
            if (this.menuTarget != null && this.menuTarget.DockPanel == this)
            {
                this.RemoveContent(this.menuTarget);
            }
        }

        private void MoveItem_Click(object sender, EventArgs e)
        {
            if (this.allowRedocking && this.menuTarget != null && this.menuTarget.DockPanel == this)
            {
                this.ShowContent(this.menuTarget, (string)((MenuItem)sender).Tag);
            }
        }

        // A right click on a tab header selects the tab and opens its menu.
        private void Tabs_MouseUp(object sender, MouseEventArgs e)
        {
            TabControl tabs = (TabControl)sender;
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            for (int i = 0; i < tabs.TabCount; i++)
            {
                if (tabs.GetTabRect(i).Contains(e.X, e.Y))
                {
                    tabs.SelectedIndex = i;
                    this.GetTabMenu((DockContent)tabs.TabPages[i].Tag).Show(tabs, new Point(e.X, e.Y));
                    return;
                }
            }
        }

        /// <summary>Disposes the tab menu with the panel.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.tabMenu.Dispose();
                foreach (Area area in this.Areas)
                {
                    area.Icons.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // One area: a panel holding a TabControl, with a Splitter unless it is the Document area.
        private sealed class Area
        {
            public readonly string Name;
            public readonly Panel Panel = new Panel();
            public readonly TabControl Tabs = new TabControl();
            public readonly Splitter Splitter;
            public readonly ImageList Icons = new ImageList();

            public Area(DockPanel owner, string name, DockStyle dock, int size)
            {
                this.Name = name;
                this.Panel.Name = name;
                this.Panel.Dock = dock;
                this.Panel.Visible = false;
                this.Tabs.Dock = DockStyle.Fill;
                this.Tabs.ImageList = this.Icons;
                this.Icons.ColorDepth = ColorDepth.Depth32Bit;
                this.Icons.ImageSize = new Size(16, 16);
                this.Tabs.MouseUp += new MouseEventHandler(owner.Tabs_MouseUp);
                this.Panel.Controls.Add(this.Tabs);
                if (dock != DockStyle.Fill)
                {
                    this.Size = size;
                    this.Splitter = new Splitter();
                    this.Splitter.Dock = dock;
                    this.Splitter.Visible = false;
                }
            }

            // Width of a Left/Right area, height of the Bottom area.
            public int Size
            {
                get { return this.Panel.Dock == DockStyle.Bottom ? this.Panel.Height : this.Panel.Width; }
                set
                {
                    if (this.Panel.Dock == DockStyle.Bottom)
                    {
                        this.Panel.Height = value;
                    }
                    else
                    {
                        this.Panel.Width = value;
                    }
                }
            }

            // The splitter goes in front of the panel so it is docked right after it.
            public void AddTo(Control.ControlCollection controls)
            {
                if (this.Splitter != null)
                {
                    controls.Add(this.Splitter);
                }
                controls.Add(this.Panel);
            }

            public void UpdateVisible()
            {
                bool visible = this.Tabs.TabCount > 0;
                this.Panel.Visible = visible;
                if (this.Splitter != null)
                {
                    this.Splitter.Visible = visible;
                }
            }

            // The tab image for the content's icon, or -1.
            public int IconIndex(DockContent content)
            {
                if (content.Icon == null)
                {
                    return -1;
                }
                string key = content.PersistStringForPanel;
                if (!this.Icons.Images.ContainsKey(key))
                {
                    this.Icons.Images.Add(key, content.Icon);
                }
                return this.Icons.Images.IndexOfKey(key);
            }
        }
    }
}
