// Stand-in for the editing part of the MasterOpc server engine (namespace MasterOpc.Configurator.GUI):
// the design editor that carries out the configurator's action keys on the selected elements and
// offers the element and library menu items, the runtime editor that refuses structural edits
// inside a running device, the tree synchronizer, the tree images and the increment-properties
// dialog. Part of the plain stand-in of the server engine.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using MasterOpc.Engine;

namespace MasterOpc.Configurator.GUI
{
    public delegate ICollection GetSchemeElementsHandler();
    public delegate ISchemeElement GetSchemeElementHandler();

    #region TreeImagesManager
    /// <summary>
    /// Image indexes of the tree: server 0, device 1 (polled 2), group 3, variable 4.
    /// </summary>
    public class TreeImagesManager
    {
        private readonly ImageList images;

        public TreeImagesManager(ImageList images)
        {
            this.images = images;
        }

        public int GetImageIndex(SchemeElement element)
        {
            switch (element.Kind)
            {
                case ElementKind.Server: return 0;
                case ElementKind.Device: return ((ISchemeElement)element).Data.IsStarted ? 2 : 1;
                case ElementKind.Group: return 3;
                default: return images.Images.Count > 4 ? 4 : 0;
            }
        }
    }
    #endregion TreeImagesManager

    #region SchemeTreeSynchronizer
    /// <summary>
    /// Makes the tree's nodes follow the scheme; nodes of elements that stay are kept, so the
    /// selection and the expansion survive.
    /// </summary>
    public class SchemeTreeSynchronizer
    {
        private readonly TreeView tree;
        private readonly IRootContainer rootContainer;
        private readonly TreeImagesManager images;

        public SchemeTreeSynchronizer(TreeView tree, IRootContainer rootContainer, TreeImagesManager images)
        {
            this.tree = tree;
            this.rootContainer = rootContainer;
            this.images = images;
        }

        public void UpdateTree()
        {
            ISchemeElement root = rootContainer.Root;
            bool isNewRoot = tree.Nodes.Count == 0 || tree.Nodes[0].Tag != root;
            SyncNodes(tree.Nodes, root == null ? new object[0] : new object[] { root });
            if (isNewRoot && tree.Nodes.Count > 0)
            {
                tree.Nodes[0].Expand();
                // The old scheme's nodes are gone: the new server node takes the selection.
                tree.SelectedNode = tree.Nodes[0];
            }
        }

        private void SyncNodes(TreeNodeCollection nodes, ICollection elements)
        {
            int index = 0;
            foreach (SchemeElement element in elements)
            {
                TreeNode node = null;
                for (int i = index; i < nodes.Count; i++)
                {
                    if (nodes[i].Tag == element)
                    {
                        node = nodes[i];
                        break;
                    }
                }
                if (node == null)
                {
                    node = new TreeNode();
                    node.Tag = element;
                    nodes.Insert(index, node);
                    if (node.Parent != null)
                    {
                        node.Parent.Expand();
                    }
                }
                else if (node.Index != index)
                {
                    bool selected = tree.SelectedNode == node;
                    node.Remove();
                    nodes.Insert(index, node);
                    if (selected)
                    {
                        tree.SelectedNode = node;
                    }
                }
                int image = images == null ? 0 : images.GetImageIndex(element);
                if (node.Text != element.Name)
                {
                    node.Text = element.Name;
                }
                if (node.ImageIndex != image)
                {
                    node.ImageIndex = node.SelectedImageIndex = image;
                }
                SyncNodes(node.Nodes, element.Children);
                index++;
            }
            while (nodes.Count > index)
            {
                nodes.RemoveAt(nodes.Count - 1);
            }
        }

        public ISchemeElement GetSelectedElement()
        {
            return tree.SelectedNode == null ? null : tree.SelectedNode.Tag as ISchemeElement;
        }
    }
    #endregion SchemeTreeSynchronizer

    #region SchemeEditorHlp
    /// <summary>
    /// What both editors share: the selection helpers, the copy buffer and the library store.
    /// </summary>
    public class SchemeEditorHlp
    {
        public class EditGroupPropertiesArgs
        {
            public ISchemeEditor Editor;
            public ICollection Elements;
        }

        /// <summary>
        /// The copied elements as XML, or null.
        /// </summary>
        public static string CopyBuffer;

        /// <summary>
        /// The scheme elements of the selection in tree order, the others left out.
        /// </summary>
        public static ArrayList ToElements(ICollection objects)
        {
            ArrayList list = new ArrayList();
            foreach (object obj in objects)
            {
                if (obj is SchemeElement && !list.Contains(obj))
                {
                    list.Add(obj);
                }
            }
            list.Sort(new TreeOrderComparer());
            return list;
        }

        public static bool IsNoServer(ArrayList elements)
        {
            foreach (SchemeElement element in elements)
            {
                if (element.Parent == null)
                {
                    return false;
                }
            }
            return elements.Count > 0;
        }

        public static void Copy(ArrayList elements)
        {
            CopyBuffer = SchemeXml.ToXml("Buffer", elements);
        }

        public static void StoreLibrary(SchemeElement element, string fileName)
        {
            LibraryHeader.WriteLibrary(fileName, element);
        }

        /// <summary>
        /// "Var1" gives "Var1", or "Var2", "Var3"... when the container already holds the name.
        /// </summary>
        public static string UniqueName(SchemeElement container, string name)
        {
            string stem = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            string candidate = name;
            for (int i = 1; ; i++)
            {
                bool used = false;
                foreach (SchemeElement child in container.Children)
                {
                    used |= child.Name == candidate;
                }
                if (!used)
                {
                    return candidate;
                }
                candidate = stem + i;
            }
        }

        private class TreeOrderComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                int[] a = Path((SchemeElement)x);
                int[] b = Path((SchemeElement)y);
                for (int i = 0; i < a.Length && i < b.Length; i++)
                {
                    if (a[i] != b[i])
                    {
                        return a[i].CompareTo(b[i]);
                    }
                }
                return a.Length.CompareTo(b.Length);
            }

            private static int[] Path(SchemeElement element)
            {
                ArrayList path = new ArrayList();
                for (SchemeElement e = element; e.Parent != null; e = e.Parent)
                {
                    path.Insert(0, e.Parent.Children.IndexOf(e));
                }
                return (int[])path.ToArray(typeof(int));
            }
        }
    }

    public class NameComparer : IComparer
    {
        private readonly int sign;

        public NameComparer(bool reverse)
        {
            sign = reverse ? -1 : 1;
        }

        public int Compare(object x, object y)
        {
            return sign * string.Compare(((SchemeElement)x).Name, ((SchemeElement)y).Name, StringComparison.CurrentCulture);
        }
    }
    #endregion SchemeEditorHlp

    #region DesignSchemeEditor
    /// <summary>
    /// Carries out the action keys on the selected elements. Additions are checked against the demo
    /// licence; a refused one leaves a message.
    /// </summary>
    public class DesignSchemeEditor : ISchemeEditor
    {
        public const string Cut = "12F62404-7431-49e7-8154-FBCF73944138";
        private readonly IRootContainer root;
        private readonly GetSchemeElementsHandler getElements;
        private readonly IDesignCore core;

        public DesignSchemeEditor(IRootContainer root, GetSchemeElementsHandler getElements, IDesignCore core)
        {
            this.root = root;
            this.getElements = getElements;
            this.core = core;
        }

        private ArrayList Selected
        {
            get { return SchemeEditorHlp.ToElements(getElements()); }
        }

        private SchemeElement Single
        {
            get
            {
                ArrayList selected = Selected;
                return selected.Count == 1 ? (SchemeElement)selected[0] : null;
            }
        }

        /// <summary>
        /// Where elements of the kind go when inserted at the element: into it, else beside it.
        /// </summary>
        private static SchemeElement ContainerFor(SchemeElement at, ICollection elements)
        {
            for (SchemeElement container = at; container != null; container = container.Parent)
            {
                bool fits = true;
                foreach (SchemeElement element in elements)
                {
                    fits &= container.CanContain(element.Kind);
                }
                if (fits)
                {
                    return container;
                }
                if (container == at.Parent)
                {
                    break;
                }
            }
            return null;
        }

        private static ArrayList FromBuffer(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return SchemeXml.FromXml(document);
        }

        public bool IsActionExecuteable(string actionKey)
        {
            ArrayList selected = Selected;
            SchemeElement single = selected.Count == 1 ? (SchemeElement)selected[0] : null;
            switch (actionKey)
            {
                case Cut:
                case "Copy":
                case "Remove":
                case "Duplicate":
                    return SchemeEditorHlp.IsNoServer(selected);
                case "Paste":
                    return single != null && SchemeEditorHlp.CopyBuffer != null
                        && ContainerFor(single, FromBuffer(SchemeEditorHlp.CopyBuffer)) != null;
                case "InsertCardItems":
                    return single is DeviceElement && DeviceElement.ParseMap(((DeviceElement)single).Map).Count > 0;
                case "SortByName":
                case "SortByReverseName":
                    foreach (SchemeElement element in selected)
                    {
                        if (element.Children.Count > 1)
                        {
                            return true;
                        }
                    }
                    return false;
                case "StoreLibrary":
                    return single != null && single.Parent != null;
                case "LoadLibrary":
                    return single != null;
                case "IncrementProperties":
                    if (!SchemeEditorHlp.IsNoServer(selected))
                    {
                        return false;
                    }
                    foreach (SchemeElement element in selected)
                    {
                        if (element.Kind != ((SchemeElement)selected[0]).Kind)
                        {
                            return false;
                        }
                    }
                    return true;
                case "MoveUp":
                case "MoveDown":
                    if (!SchemeEditorHlp.IsNoServer(selected))
                    {
                        return false;
                    }
                    SchemeElement first = (SchemeElement)selected[0];
                    SchemeElement last = (SchemeElement)selected[selected.Count - 1];
                    foreach (SchemeElement element in selected)
                    {
                        if (element.Parent != first.Parent)
                        {
                            return false;
                        }
                    }
                    return actionKey == "MoveUp"
                        ? first.Parent.Children.IndexOf(first) > 0
                        : last.Parent.Children.IndexOf(last) < last.Parent.Children.Count - 1;
            }
            return false;
        }

        public void ExecuteAction(string actionKey, object[] args)
        {
            if (!IsActionExecuteable(actionKey))
            {
                return;
            }
            ArrayList selected = Selected;
            switch (actionKey)
            {
                case Cut:
                    SchemeEditorHlp.Copy(selected);
                    Remove(selected);
                    break;
                case "Copy":
                    SchemeEditorHlp.Copy(selected);
                    break;
                case "Paste":
                    Insert((SchemeElement)selected[0], FromBuffer(SchemeEditorHlp.CopyBuffer), -1);
                    break;
                case "Remove":
                    Remove(selected);
                    break;
                case "InsertCardItems":
                    InsertCardItems((DeviceElement)selected[0]);
                    break;
                case "SortByName":
                case "SortByReverseName":
                    foreach (SchemeElement element in selected)
                    {
                        element.Children.Sort(new NameComparer(actionKey == "SortByReverseName"));
                    }
                    break;
                case "Duplicate":
                    Duplicate(selected, (int)args[0]);
                    break;
                case "StoreLibrary":
                    SchemeEditorHlp.StoreLibrary((SchemeElement)selected[0], (string)args[0]);
                    core.AddMessage(string.Format("Элемент '{0}' сохранен в библиотеку '{1}'", ((SchemeElement)selected[0]).Name, args[0]));
                    break;
                case "LoadLibrary":
                    Insert((SchemeElement)selected[0], SchemeXml.FromXml(LibraryHeader.ReadLibrary((string)args[0])), -1);
                    break;
                case "IncrementProperties":
                    IncrementProperties(selected, (string)args[0], (int)args[1], (int)args[2]);
                    break;
                case "MoveUp":
                    foreach (SchemeElement element in selected)
                    {
                        Move(element, -1);
                    }
                    break;
                case "MoveDown":
                    selected.Reverse();
                    foreach (SchemeElement element in selected)
                    {
                        Move(element, 1);
                    }
                    break;
            }
        }

        private static void Remove(ArrayList elements)
        {
            foreach (SchemeElement element in elements)
            {
                if (element.Parent != null)
                {
                    element.Parent.Children.Remove(element);
                }
            }
        }

        private static void Move(SchemeElement element, int step)
        {
            SchemeElement parent = element.Parent;
            int index = parent.Children.IndexOf(element);
            parent.Children.Remove(element);
            parent.Children.Insert(index + step, element);
        }

        /// <summary>
        /// Inserts the elements at the element (into it or beside it) under unique names; index -1
        /// appends. False when the licence or the element kinds refuse it.
        /// </summary>
        private bool Insert(SchemeElement at, ArrayList elements, int index)
        {
            SchemeElement container = ContainerFor(at, elements);
            if (container == null)
            {
                core.AddMessage(string.Format("Элементы нельзя вставить в '{0}'", at.Name));
                return false;
            }
            string refusal = core.LicenseConstraints.CheckAdd(container.Root, elements);
            if (refusal != null)
            {
                core.AddMessage(refusal);
                return false;
            }
            foreach (SchemeElement element in elements)
            {
                element.Name = SchemeEditorHlp.UniqueName(container, element.Name);
                container.Children.Insert(index < 0 ? container.Children.Count : index++, element);
            }
            return true;
        }

        private void InsertCardItems(DeviceElement device)
        {
            ArrayList used = new ArrayList();
            foreach (SchemeElement child in device.Children)
            {
                if (child is VariableElement)
                {
                    used.Add(((VariableElement)child).Address);
                }
            }
            ArrayList variables = new ArrayList();
            foreach (int address in DeviceElement.ParseMap(device.Map))
            {
                if (!used.Contains(address))
                {
                    VariableElement variable = new VariableElement("Var_" + address);
                    variable.Address = address;
                    variables.Add(variable);
                }
            }
            Insert(device, variables, -1);
        }

        private void Duplicate(ArrayList elements, int count)
        {
            foreach (SchemeElement element in elements)
            {
                ArrayList copies = new ArrayList();
                for (int i = 0; i < count; i++)
                {
                    copies.AddRange(FromBuffer(SchemeXml.ToXml("Buffer", new object[] { element })));
                }
                Insert(element.Parent, copies, element.Parent.Children.IndexOf(element) + 1);
            }
        }

        /// <summary>
        /// The i-th element in tree order gets start + i * step.
        /// </summary>
        private static void IncrementProperties(ArrayList elements, string propertyName, int start, int step)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(elements[i])[propertyName];
                property.SetValue(elements[i], start + i * step);
            }
        }

        private void AddElement(ElementKind kind)
        {
            SchemeElement element = kind == ElementKind.Device ? new DeviceElement("Device1")
                : kind == ElementKind.Group ? (SchemeElement)new GroupElement("Group1") : new VariableElement("Var1");
            ArrayList elements = new ArrayList();
            elements.Add(element);
            Insert(Single, elements, -1);
        }

        /// <summary>
        /// Items adding an element under the selected one: a device under the server, a group or a
        /// variable under a device or group.
        /// </summary>
        public IEnumerable ElementsMenuItems
        {
            get
            {
                ArrayList items = new ArrayList();
                SchemeElement single = Single;
                if (single == null)
                {
                    return items;
                }
                if (single.CanContain(ElementKind.Device))
                {
                    items.Add(new MenuItem("Добавить устройство", delegate { AddElement(ElementKind.Device); }));
                }
                if (single.CanContain(ElementKind.Group))
                {
                    items.Add(new MenuItem("Добавить группу", delegate { AddElement(ElementKind.Group); }));
                }
                if (single.CanContain(ElementKind.Variable))
                {
                    items.Add(new MenuItem("Добавить переменную", delegate { AddElement(ElementKind.Variable); }));
                }
                return items;
            }
        }

        public IEnumerable DriverLibraryMenuItems
        {
            get { return LibraryItems(core.SchemeLibraryManager.DriverSchemeLibraryHeaders); }
        }

        public IEnumerable CustomLibraryMenuItems
        {
            get { return LibraryItems(core.SchemeLibraryManager.CustomSchemeLibraryHeaders); }
        }

        private IEnumerable LibraryItems(ICollection headers)
        {
            ArrayList items = new ArrayList();
            foreach (LibraryHeader header in headers)
            {
                string fileName = header.FileName;
                MenuItem item = new MenuItem(header.DisplayName, delegate
                {
                    ExecuteAction("LoadLibrary", new object[] { fileName });
                });
                item.Enabled = IsActionExecuteable("LoadLibrary");
                items.Add(item);
            }
            return items;
        }
    }
    #endregion DesignSchemeEditor

    #region RuntimeSchemeEditor
    /// <summary>
    /// The editor for an element inside a running device: copying and storing in a library are
    /// allowed, structural edits are refused.
    /// </summary>
    public class RuntimeSchemeEditor : ISchemeEditor
    {
        private readonly IRootContainer root;
        private readonly GetSchemeElementHandler getElement;

        public RuntimeSchemeEditor(IRootContainer root, GetSchemeElementHandler getElement)
        {
            this.root = root;
            this.getElement = getElement;
        }

        public bool IsActionExecuteable(string actionKey)
        {
            SchemeElement element = getElement() as SchemeElement;
            return (actionKey == "Copy" || actionKey == "StoreLibrary") && element != null && element.Parent != null;
        }

        public void ExecuteAction(string actionKey, object[] args)
        {
            if (!IsActionExecuteable(actionKey))
            {
                throw new InvalidOperationException("Элемент опрашивается: изменение конфигурации запрещено");
            }
            SchemeElement element = (SchemeElement)getElement();
            if (actionKey == "Copy")
            {
                SchemeEditorHlp.Copy(new ArrayList(new object[] { element }));
            }
            else
            {
                SchemeEditorHlp.StoreLibrary(element, (string)args[0]);
            }
        }

        public IEnumerable ElementsMenuItems
        {
            get { return new MenuItem[0]; }
        }

        public IEnumerable DriverLibraryMenuItems
        {
            get { return new MenuItem[0]; }
        }

        public IEnumerable CustomLibraryMenuItems
        {
            get { return new MenuItem[0]; }
        }
    }
    #endregion RuntimeSchemeEditor

    #region IncrementPropertiesDialog
    /// <summary>
    /// Sets an integer property of the selected elements: the first gets the start value, each
    /// next one the step more.
    /// </summary>
    public class IncrementPropertiesDialog : Form
    {
        private readonly SchemeEditorHlp.EditGroupPropertiesArgs args;
        private readonly ComboBox propertyBox = new ComboBox();
        private readonly NumericUpDown startBox = new NumericUpDown();
        private readonly NumericUpDown stepBox = new NumericUpDown();

        public IncrementPropertiesDialog(SchemeEditorHlp.EditGroupPropertiesArgs args)
        {
            this.args = args;
            this.Text = "Изменить значения свойств";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(300, 130);
            ArrayList elements = SchemeEditorHlp.ToElements(args.Elements);
            if (elements.Count > 0)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(elements[0], new Attribute[] { BrowsableAttribute.Yes }))
                {
                    if (property.PropertyType == typeof(int) && !property.IsReadOnly)
                    {
                        propertyBox.Items.Add(property);
                    }
                }
            }
            propertyBox.DropDownStyle = ComboBoxStyle.DropDownList;
            propertyBox.DisplayMember = "DisplayName";
            if (propertyBox.Items.Count > 0)
            {
                propertyBox.SelectedIndex = 0;
            }
            startBox.Minimum = stepBox.Minimum = -1000000;
            startBox.Maximum = stepBox.Maximum = 1000000;
            stepBox.Value = 1;
            AddRow("Свойство", propertyBox, 10);
            AddRow("Начальное значение", startBox, 40);
            AddRow("Шаг", stepBox, 70);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(130, 100, 76, 24);
            ok.Click += new EventHandler(ok_Click);
            Button cancel = new Button();
            cancel.Text = "Отмена";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(214, 100, 76, 24);
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        private void AddRow(string text, Control box, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top + 3, 130, 20);
            box.SetBounds(140, top, 150, 20);
            this.Controls.Add(label);
            this.Controls.Add(box);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            this.ValidateChildren();
            if (propertyBox.SelectedItem != null)
            {
                args.Editor.ExecuteAction("IncrementProperties",
                    new object[] { ((PropertyDescriptor)propertyBox.SelectedItem).Name, (int)startBox.Value, (int)stepBox.Value });
            }
            this.DialogResult = DialogResult.OK;
        }
    }
    #endregion IncrementPropertiesDialog
}
