// Stand-in for the scheme part of the MasterOpc server engine (namespace MasterOpc.Configurator):
// the OPC address space server → devices → groups → variables with the few properties the
// configurator uses, change ticks that grow on every edit, the XML form of a scheme, the
// property converter and the export commentary. Part of the plain stand-in of the server engine.
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Xml;

namespace MasterOpc.Configurator
{
    #region Interfaces
    public interface IRootContainer
    {
        ISchemeElement Root { get; }
    }

    public interface ISchemeElement
    {
        ISchemeElementData Data { get; }
        string GetFullName();
        ITreeServices TreeServices { get; }
        ITreeElement TreeElement { get; }
        ISchemerItem SchemerItem { get; }
    }

    public interface ISchemeElementData
    {
        bool IsDaGroup { get; }
        bool IsDaItem { get; }
        bool IsStarted { get; set; }
        bool IsPermanentStarted { get; set; }
        bool IsStartable { get; }
        bool IsMonoliteRuntime { get; }
        IEnumerable Methods { get; }
    }

    public interface ITreeServices
    {
        ISchemeElement Root { get; }
    }

    public interface ITreeElement
    {
        ISchemeElement Parent { get; }
        IElementCollection ChildElements { get; }
        string NameInTree { get; }
    }

    public interface ISchemerItem
    {
        IOpcProperties OpcProperties { get; }
    }

    public interface IOpcProperties
    {
        string Description { get; }
    }

    /// <summary>
    /// A driver method of an element, offered in the tree's context menu.
    /// </summary>
    public interface ISchemeElementMethod
    {
        string DisplayName { get; }
        void Execute(ISchemeElement element);
    }

    public interface IElementCollection : ICollection
    {
    }

    public interface IChangeTickable
    {
        ChangeTickKeeper TickKeeper { get; }
    }

    public interface IChangeTickKeeperViewer
    {
        ICollection Sources { get; }
        long ChangeTick_Raw { get; }
        string LastUpdateMarker { get; }
    }

    /// <summary>
    /// The device driver that answers the elements' methods.
    /// </summary>
    public interface IDeviceDriver
    {
        void PollDevice(DeviceElement device);
        void ReadVariable(VariableElement variable);
    }
    #endregion Interfaces

    #region ChangeTickKeeper
    /// <summary>
    /// ChangeTick is the newest change in the element's subtree; ChangeTick_Raw the newest change
    /// of the element itself (-1 when it never changed).
    /// </summary>
    public class ChangeTickKeeper : IChangeTickKeeperViewer
    {
        private static long lastTick;
        private readonly SchemeElement owner;
        private long ownTick = -1;
        private long subtreeTick = -1;
        private string marker = "";

        public ChangeTickKeeper(SchemeElement owner)
        {
            this.owner = owner;
        }

        public long ChangeTick
        {
            get { return subtreeTick; }
        }

        public long ChangeTick_Raw
        {
            get { return ownTick; }
        }

        public string LastUpdateMarker
        {
            get { return marker; }
        }

        public ICollection Sources
        {
            get { return owner.Children.Count > 0 ? owner.Children : null; }
        }

        internal void Touch(string what, bool own)
        {
            long tick = Interlocked.Increment(ref lastTick);
            if (own)
            {
                ownTick = tick;
            }
            marker = what;
            for (SchemeElement e = owner; e != null; e = e.Parent)
            {
                e.TickKeeper.subtreeTick = tick;
            }
        }
    }
    #endregion ChangeTickKeeper

    #region ElementCollection
    public class ElementCollection : IElementCollection
    {
        private readonly ArrayList list = new ArrayList();
        private readonly SchemeElement owner;

        public ElementCollection(SchemeElement owner)
        {
            this.owner = owner;
        }

        public SchemeElement this[int index]
        {
            get { return (SchemeElement)list[index]; }
        }

        public int IndexOf(SchemeElement element)
        {
            return list.IndexOf(element);
        }

        public void Insert(int index, SchemeElement element)
        {
            if (!owner.CanContain(element.Kind))
            {
                throw new InvalidOperationException(string.Format("'{0}' не может содержать '{1}'", owner.Name, element.Name));
            }
            if (element.Parent != null)
            {
                element.Parent.Children.Remove(element);
            }
            element.parent = owner;
            list.Insert(index, element);
            owner.TickKeeper.Touch("Add " + element.Name, false);
        }

        public void Add(SchemeElement element)
        {
            Insert(list.Count, element);
        }

        public void Remove(SchemeElement element)
        {
            list.Remove(element);
            element.parent = null;
            owner.TickKeeper.Touch("Remove " + element.Name, false);
        }

        public void Sort(IComparer comparer)
        {
            list.Sort(comparer);
            owner.TickKeeper.Touch("Sort", false);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return list.SyncRoot; }
        }

        public void CopyTo(Array array, int index)
        {
            list.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
    #endregion ElementCollection

    #region Elements
    public enum ElementKind
    {
        Server,
        Device,
        Group,
        Variable
    }

    /// <summary>
    /// An element of the address space. The browsable read-write properties are what the property
    /// grid edits and what the XML form keeps.
    /// </summary>
    public abstract class SchemeElement : ISchemeElement, ISchemeElementData, ITreeServices, ITreeElement,
        ISchemerItem, IOpcProperties, IChangeTickable
    {
        internal SchemeElement parent;
        private string name;
        private string description = "";
        private readonly ElementCollection children;
        private readonly ChangeTickKeeper tickKeeper;

        protected SchemeElement(string name)
        {
            this.name = name;
            children = new ElementCollection(this);
            tickKeeper = new ChangeTickKeeper(this);
        }

        [Category("Общие"), DisplayName("Имя")]
        public string Name
        {
            get { return name; }
            set
            {
                if (value == null || value.Trim().Length == 0 || value.IndexOf('.') >= 0)
                {
                    throw new ArgumentException("Имя не может быть пустым или содержать точку");
                }
                name = value;
                Touch("Name");
            }
        }

        [Category("Общие"), DisplayName("Описание")]
        public string Description
        {
            get { return description; }
            set { description = value ?? ""; Touch("Description"); }
        }

        [Browsable(false)]
        public abstract ElementKind Kind { get; }

        [Browsable(false)]
        public SchemeElement Parent
        {
            get { return parent; }
        }

        [Browsable(false)]
        public ElementCollection Children
        {
            get { return children; }
        }

        [Browsable(false)]
        public ChangeTickKeeper TickKeeper
        {
            get { return tickKeeper; }
        }

        public abstract bool CanContain(ElementKind kind);

        protected void Touch(string what)
        {
            tickKeeper.Touch(what, true);
        }

        /// <summary>
        /// The root of the tree the element is in.
        /// </summary>
        [Browsable(false)]
        public SchemeElement Root
        {
            get
            {
                SchemeElement e = this;
                while (e.Parent != null)
                {
                    e = e.Parent;
                }
                return e;
            }
        }

        /// <summary>
        /// The device the element belongs to, or null.
        /// </summary>
        [Browsable(false)]
        public DeviceElement Device
        {
            get
            {
                SchemeElement e = this;
                while (e != null && !(e is DeviceElement))
                {
                    e = e.Parent;
                }
                return (DeviceElement)e;
            }
        }

        public string GetFullName()
        {
            if (Parent == null)
            {
                return "";
            }
            string parentName = Parent.GetFullName();
            return parentName.Length == 0 ? Name : parentName + "." + Name;
        }

        /// <summary>
        /// Every element of the subtree, this one first.
        /// </summary>
        public ArrayList GetSubtree()
        {
            ArrayList list = new ArrayList();
            list.Add(this);
            foreach (SchemeElement child in children)
            {
                list.AddRange(child.GetSubtree());
            }
            return list;
        }

        protected virtual IEnumerable GetMethods()
        {
            return new ISchemeElementMethod[0];
        }

        protected virtual bool Started
        {
            get { return false; }
            set { }
        }

        protected virtual bool PermanentStartedFlag
        {
            get { return false; }
            set { }
        }

        #region ISchemeElement, ISchemeElementData, ITreeServices, ITreeElement, ISchemerItem, IOpcProperties
        ISchemeElementData ISchemeElement.Data
        {
            get { return this; }
        }

        ITreeServices ISchemeElement.TreeServices
        {
            get { return this; }
        }

        ITreeElement ISchemeElement.TreeElement
        {
            get { return this; }
        }

        ISchemerItem ISchemeElement.SchemerItem
        {
            get { return this; }
        }

        bool ISchemeElementData.IsDaGroup
        {
            get { return Kind != ElementKind.Variable; }
        }

        bool ISchemeElementData.IsDaItem
        {
            get { return Kind == ElementKind.Variable; }
        }

        bool ISchemeElementData.IsStarted
        {
            get { return Started; }
            set { Started = value; }
        }

        bool ISchemeElementData.IsPermanentStarted
        {
            get { return PermanentStartedFlag; }
            set { PermanentStartedFlag = value; }
        }

        bool ISchemeElementData.IsStartable
        {
            get { return Kind == ElementKind.Device; }
        }

        bool ISchemeElementData.IsMonoliteRuntime
        {
            get { return Kind == ElementKind.Device; }
        }

        IEnumerable ISchemeElementData.Methods
        {
            get { return GetMethods(); }
        }

        ISchemeElement ITreeServices.Root
        {
            get { return Root; }
        }

        ISchemeElement ITreeElement.Parent
        {
            get { return Parent; }
        }

        IElementCollection ITreeElement.ChildElements
        {
            get { return children; }
        }

        string ITreeElement.NameInTree
        {
            get { return Name; }
        }

        IOpcProperties ISchemerItem.OpcProperties
        {
            get { return this; }
        }
        #endregion

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The server: the root of the scheme. It carries the driver that answers the element methods.
    /// </summary>
    public class ServerElement : SchemeElement
    {
        [Browsable(false)]
        public IDeviceDriver Driver;

        public ServerElement()
            : base("Сервер")
        {
        }

        public override ElementKind Kind
        {
            get { return ElementKind.Server; }
        }

        public override bool CanContain(ElementKind kind)
        {
            return kind == ElementKind.Device;
        }
    }

    public class DeviceElement : SchemeElement
    {
        private int address = 1;
        private string map = "";
        private bool permanentStarted;
        private bool started;

        public DeviceElement(string name)
            : base(name)
        {
        }

        public override ElementKind Kind
        {
            get { return ElementKind.Device; }
        }

        public override bool CanContain(ElementKind kind)
        {
            return kind == ElementKind.Group || kind == ElementKind.Variable;
        }

        [Category("Устройство"), DisplayName("Адрес")]
        public int Address
        {
            get { return address; }
            set { address = value; Touch("Address"); }
        }

        /// <summary>
        /// The device's map: the register addresses it offers, e.g. "1-4;10".
        /// </summary>
        [Category("Устройство"), DisplayName("Карта")]
        public string Map
        {
            get { return map; }
            set { ParseMap(value); map = value ?? ""; Touch("Map"); }
        }

        [Category("Устройство"), DisplayName("Опрос при запуске")]
        public bool PermanentStarted
        {
            get { return permanentStarted; }
            set { permanentStarted = value; Touch("PermanentStarted"); }
        }

        /// <summary>
        /// The addresses of the map, in the order written.
        /// </summary>
        public static ArrayList ParseMap(string map)
        {
            ArrayList addresses = new ArrayList();
            foreach (string part in (map ?? "").Split(';', ','))
            {
                string text = part.Trim();
                if (text.Length == 0)
                {
                    continue;
                }
                string[] range = text.Split('-');
                int from = int.Parse(range[0].Trim());
                int to = range.Length > 1 ? int.Parse(range[1].Trim()) : from;
                for (int a = from; a <= to; a++)
                {
                    addresses.Add(a);
                }
            }
            return addresses;
        }

        protected override bool Started
        {
            get { return started; }
            set { started = value; }
        }

        protected override bool PermanentStartedFlag
        {
            get { return permanentStarted; }
            set { permanentStarted = value; }
        }

        protected override IEnumerable GetMethods()
        {
            return new ISchemeElementMethod[] { new DriverMethod("Опросить устройство") };
        }
    }

    public class GroupElement : SchemeElement
    {
        public GroupElement(string name)
            : base(name)
        {
        }

        public override ElementKind Kind
        {
            get { return ElementKind.Group; }
        }

        public override bool CanContain(ElementKind kind)
        {
            return kind == ElementKind.Group || kind == ElementKind.Variable;
        }
    }

    public class VariableElement : SchemeElement
    {
        private int address;
        private string deviceValue = "0";

        public VariableElement(string name)
            : base(name)
        {
        }

        public override ElementKind Kind
        {
            get { return ElementKind.Variable; }
        }

        public override bool CanContain(ElementKind kind)
        {
            return false;
        }

        [Category("Переменная"), DisplayName("Адрес")]
        public int Address
        {
            get { return address; }
            set { address = value; Touch("Address"); }
        }

        /// <summary>
        /// The value the device answers for this variable.
        /// </summary>
        [Category("Переменная"), DisplayName("Ответ устройства")]
        public string DeviceValue
        {
            get { return deviceValue; }
            set { deviceValue = value ?? ""; Touch("DeviceValue"); }
        }

        [Browsable(false)]
        public object Value;
        [Browsable(false)]
        public string Quality = "Bad";
        [Browsable(false)]
        public DateTime Timestamp = DateTime.MinValue;

        protected override IEnumerable GetMethods()
        {
            return new ISchemeElementMethod[] { new DriverMethod("Прочитать значение") };
        }
    }

    /// <summary>
    /// Runs a device poll or a variable read through the driver of the element's server.
    /// </summary>
    public class DriverMethod : ISchemeElementMethod
    {
        private readonly string displayName;

        public DriverMethod(string displayName)
        {
            this.displayName = displayName;
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public void Execute(ISchemeElement element)
        {
            ServerElement server = ((SchemeElement)element).Root as ServerElement;
            if (server == null || server.Driver == null)
            {
                return;
            }
            if (element is DeviceElement)
            {
                server.Driver.PollDevice((DeviceElement)element);
            }
            else if (element is VariableElement)
            {
                server.Driver.ReadVariable((VariableElement)element);
            }
        }
    }
    #endregion Elements

    #region SchemeXml
    /// <summary>
    /// The XML form of elements: one XML element per scheme element, named by its kind, with its
    /// browsable read-write properties as attributes.
    /// </summary>
    public class SchemeXml
    {
        public const string SchemeTag = "MasterOpcScheme";

        public static void Write(XmlWriter writer, SchemeElement element)
        {
            writer.WriteStartElement(element.Kind.ToString());
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(element, new Attribute[] { BrowsableAttribute.Yes }))
            {
                if (!property.IsReadOnly)
                {
                    writer.WriteAttributeString(property.Name, property.Converter.ConvertToInvariantString(property.GetValue(element)));
                }
            }
            foreach (SchemeElement child in element.Children)
            {
                Write(writer, child);
            }
            writer.WriteEndElement();
        }

        public static SchemeElement Read(XmlElement node)
        {
            SchemeElement element;
            switch (node.Name)
            {
                case "Server": element = new ServerElement(); break;
                case "Device": element = new DeviceElement("Device"); break;
                case "Group": element = new GroupElement("Group"); break;
                case "Variable": element = new VariableElement("Variable"); break;
                default: throw new FormatException(string.Format("Неизвестный элемент '{0}'", node.Name));
            }
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(element, new Attribute[] { BrowsableAttribute.Yes });
            foreach (XmlAttribute attribute in node.Attributes)
            {
                PropertyDescriptor property = properties.Find(attribute.Name, false);
                if (property != null && !property.IsReadOnly)
                {
                    property.SetValue(element, property.Converter.ConvertFromInvariantString(attribute.Value));
                }
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    element.Children.Add(Read((XmlElement)child));
                }
            }
            return element;
        }

        /// <summary>
        /// The elements written under a root tag, as a string.
        /// </summary>
        public static string ToXml(string rootTag, ICollection elements)
        {
            System.IO.StringWriter text = new System.IO.StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, Settings))
            {
                writer.WriteStartElement(rootTag);
                foreach (SchemeElement element in elements)
                {
                    Write(writer, element);
                }
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// The elements under the document's root tag.
        /// </summary>
        public static ArrayList FromXml(XmlDocument document)
        {
            ArrayList list = new ArrayList();
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    list.Add(Read((XmlElement)node));
                }
            }
            return list;
        }

        public static XmlWriterSettings Settings
        {
            get
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = true;
                return settings;
            }
        }
    }
    #endregion SchemeXml

    #region SchemeElementConverter
    /// <summary>
    /// Gives the property grid the browsable properties of a scheme element.
    /// </summary>
    public class SchemeElementConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, new Attribute[] { BrowsableAttribute.Yes });
        }
    }
    #endregion SchemeElementConverter

    #region SaveLoadPersist
    public class SaveLoadPersist
    {
        /// <summary>
        /// Copies a saved scheme to dstFile with an XML comment before every element saying what it
        /// is; the comments do not change how the file loads.
        /// </summary>
        public static void AddCommentary(string srcFile, string dstFile)
        {
            XmlDocument document = new XmlDocument();
            document.Load(srcFile);
            document.InsertBefore(document.CreateComment(string.Format(" Экспорт конфигурации OPC сервера, {0} ", DateTime.Now)),
                document.DocumentElement);
            foreach (XmlElement node in document.DocumentElement.SelectNodes("//Server|//Device|//Group|//Variable"))
            {
                node.ParentNode.InsertBefore(document.CreateComment(string.Format(" {0} «{1}» ",
                    KindName(node.Name), node.GetAttribute("Name"))), node);
            }
            document.Save(dstFile);
        }

        private static string KindName(string tag)
        {
            switch (tag)
            {
                case "Server": return "Сервер";
                case "Device": return "Устройство";
                case "Group": return "Группа";
                default: return "Переменная";
            }
        }
    }
    #endregion SaveLoadPersist
}
