// Stand-in for the MasterOpc server engine core and its device driver (namespace MasterOpc.Engine).
// The real engine is a server that commands devices; this plain stand-in lets the configurator run:
// the core that Program.Main creates, its settings, the schemer (XML files), polling on a timer
// with a simulated driver whose devices answer each variable with its configured value, the
// library files, statistics, the demo licence whose limits stay in force, and DumpState.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DarkGray;
using DarkGray.OpcServer;
using INSATSystem.Library;
using INSATSystem.Library.Timing.Monitoring;
using MasterOpc.Client;
using MasterOpc.Configurator;

namespace MasterOpc.Engine
{
    #region Interfaces
    public interface IGuiPersistance
    {
        FormWindowState MainWindowState { get; set; }
        bool AllowRedocking { get; set; }
        Rectangle MainWindowPosition { get; set; }
        int[] ItemValuesGridColumns { get; set; }
        int[] FramesGridColumns { get; set; }
        int[] MessagesGridColumns { get; set; }
    }

    public interface IDesignCore
    {
        ILogger Logger { get; }
        LoggerViewerState LoggerViewerState { get; }
        DesignConfig Config { get; }
        object Root { get; }
        Processing Processing { get; }
        SchemeLibraryManager SchemeLibraryManager { get; }
        void AddMessage(string message);
        ISchemer Schemer { get; }
        string ProjectFileExtention { get; }
        string ProjectFileDescription { get; }
        IDriverInfo DriverInfo { get; }
        IToolkitFeatures ToolkitFeatures { get; }
        void DumpState();
        SchemeStatInfo SchemeStatInfo { get; }
        LicenseConstraints LicenseConstraints { get; }
    }

    public interface ISchemer
    {
        string FileName { get; }
        void Load(string fileName);
        void Save();
        void Save(string fileName);
        void New();
    }

    public interface ISchemeEditor
    {
        void ExecuteAction(string actionKey, object[] args);
        bool IsActionExecuteable(string actionKey);
        IEnumerable ElementsMenuItems { get; }
        IEnumerable DriverLibraryMenuItems { get; }
        IEnumerable CustomLibraryMenuItems { get; }
    }

    public interface IDriverInfo
    {
        string DriverDisplayName { get; }
        /// <summary>
        /// Type name of the driver's About form, or null.
        /// </summary>
        string AboutDialog { get; }
    }

    public interface ISchemeCategoryStatInfo
    {
        string DisplayName { get; }
        string Name { get; }
        int Count { get; }
    }

    public interface ILicenseConstraint
    {
        string DisplayName { get; }
        string DriverDisplayName { get; }
        string DriverName { get; }
        DateTime ExpireDate { get; }
        TimeSpan RuntimeInterval { get; }
        int SchemeElementCount { get; }
        IEnumerable SchemeCategories { get; }
    }

    public interface ILicenseConstraintBySchemeCategory
    {
        string DisplayName { get; }
        string Name { get; }
        int ElementCount { get; }
    }
    #endregion Interfaces

    #region DesignCore
    /// <summary>
    /// The core of the server as the configurator sees it. It registers itself under
    /// MasterOpc_BuildConfig.DaServer_ProgId for the OPC client, loads its settings from
    /// configDirectory and, when set and present, the default project file.
    /// </summary>
    public class DesignCore : IDesignCore, IOpcDaServer
    {
        private readonly ServerLogger logger = new ServerLogger(1000, 800);
        private readonly LoggerViewerState loggerViewerState = new LoggerViewerState();
        private readonly DesignConfig config;
        private readonly Schemer schemer;
        private readonly Processing processing;
        private readonly SchemeLibraryManager libraryManager;
        private readonly DriverInfo driverInfo = new DriverInfo();
        private readonly LicenseConstraints licenseConstraints;
        private ServerElement root;

        public DesignCore(string configDirectory)
        {
            config = DesignConfig.Load(configDirectory);
            schemer = new Schemer(this);
            processing = new Processing(this);
            libraryManager = new SchemeLibraryManager(this);
            licenseConstraints = new LicenseConstraints(driverInfo);
            schemer.New();
            OpcServers.Register(MasterOpc.MasterOpc_BuildConfig.DaServer_ProgId, this);
            if (!StringHlp.IsEmpty(config.DefaultFileName) && File.Exists(config.DefaultFileName))
            {
                try
                {
                    schemer.Load(config.DefaultFileName);
                }
                catch (Exception exc)
                {
                    AddMessage(string.Format("Не удалось загрузить '{0}': {1}", config.DefaultFileName, exc.Message));
                }
            }
        }

        /// <summary>
        /// The settings folder used when none is given: MasterOpc in the user's application data.
        /// </summary>
        public static string DefaultConfigDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MasterOpc"); }
        }

        public ILogger Logger
        {
            get { return logger; }
        }

        public LoggerViewerState LoggerViewerState
        {
            get { return loggerViewerState; }
        }

        public DesignConfig Config
        {
            get { return config; }
        }

        public object Root
        {
            get { return root; }
        }

        public ServerElement Server
        {
            get { return root; }
        }

        internal void SetRoot(ServerElement newRoot)
        {
            processing.IsRunTime = false;
            newRoot.Driver = processing.Driver;
            root = newRoot;
        }

        public Processing Processing
        {
            get { return processing; }
        }

        public SchemeLibraryManager SchemeLibraryManager
        {
            get { return libraryManager; }
        }

        public void AddMessage(string message)
        {
            logger.AddMessage(message);
        }

        public ISchemer Schemer
        {
            get { return schemer; }
        }

        public string ProjectFileExtention
        {
            get { return "mopc"; }
        }

        public string ProjectFileDescription
        {
            get { return "Конфигурации OPC сервера"; }
        }

        public IDriverInfo DriverInfo
        {
            get { return driverInfo; }
        }

        public IToolkitFeatures ToolkitFeatures
        {
            get { return licenseConstraints; }
        }

        public SchemeStatInfo SchemeStatInfo
        {
            get { return new SchemeStatInfo(root); }
        }

        public LicenseConstraints LicenseConstraints
        {
            get { return licenseConstraints; }
        }

        /// <summary>
        /// Writes the server's state (mode, file, every element with its run state and value) to a
        /// text file in the settings folder and reports where.
        /// </summary>
        public void DumpState()
        {
            Directory.CreateDirectory(config.ConfigDirectory);
            string fileName = Path.Combine(config.ConfigDirectory,
                string.Format("DumpState_{0:yyyyMMdd_HHmmss}.txt", DateTime.Now));
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Время: {0}\r\nРежим: {1}\r\nФайл: {2}\r\nЭлементов: {3}\r\n", DateTime.Now,
                processing.IsRunTime ? "опрос" : "останов", schemer.FileName, SchemeStatInfo.ElementCount);
            foreach (SchemeElement element in root.GetSubtree())
            {
                text.AppendFormat("{0} '{1}'", element.Kind, element.GetFullName());
                if (element is DeviceElement)
                {
                    text.AppendFormat(" опрос={0}", ((ISchemeElement)element).Data.IsStarted);
                }
                VariableElement variable = element as VariableElement;
                if (variable != null)
                {
                    text.AppendFormat(" значение={0} качество={1} время={2}", variable.Value, variable.Quality, variable.Timestamp);
                }
                text.Append("\r\n");
            }
            File.WriteAllText(fileName, text.ToString());
            AddMessage(string.Format("Состояние сервера сохранено в файл '{0}'", fileName));
        }

        /// <summary>
        /// The element with the given full name ("" is the server), or null.
        /// </summary>
        private SchemeElement FindElement(string fullName)
        {
            foreach (SchemeElement element in root.GetSubtree())
            {
                if (element.GetFullName() == fullName)
                {
                    return element;
                }
            }
            return null;
        }

        #region IOpcDaServer
        public ICollection Browse(string groupFullName)
        {
            ArrayList ids = new ArrayList();
            SchemeElement group = FindElement(groupFullName);
            if (group != null)
            {
                foreach (SchemeElement element in group.GetSubtree())
                {
                    if (element is VariableElement)
                    {
                        ids.Add(element.GetFullName());
                    }
                }
            }
            return ids;
        }

        public bool Read(string itemId, out object value, out string quality, out DateTime timestamp)
        {
            VariableElement variable = FindElement(itemId) as VariableElement;
            value = null;
            quality = null;
            timestamp = DateTime.MinValue;
            if (variable == null)
            {
                return false;
            }
            value = variable.Value;
            quality = variable.Quality;
            timestamp = variable.Timestamp;
            return true;
        }
        #endregion IOpcDaServer
    }

    /// <summary>
    /// Keeps the server running while the configurator holds it; releasing it stops polling.
    /// </summary>
    public class CoreLocker : IDisposable
    {
        private DesignCore core;

        public CoreLocker(DesignCore core)
        {
            this.core = core;
        }

        public void Dispose()
        {
            if (core != null)
            {
                core.Processing.IsRunTime = false;
                core = null;
            }
        }
    }

    public class LoggerViewerState
    {
        /// <summary>
        /// The newest message id the user has seen in the messages page.
        /// </summary>
        public long ViewedMessageLastId;
    }
    #endregion DesignCore

    #region DesignConfig
    /// <summary>
    /// The program's settings, kept as XML in ConfigDirectory and shown in the property grid.
    /// </summary>
    public class DesignConfig : IGuiPersistance
    {
        public const string FileName = "MasterOpc_Gui.config";
        private string configDirectory;

        [System.ComponentModel.Category("Окно"), System.ComponentModel.DisplayName("Состояние главного окна")]
        public FormWindowState MainWindowState { get; set; } = FormWindowState.Normal;

        [System.ComponentModel.Category("Окно"), System.ComponentModel.DisplayName("Положение главного окна")]
        public Rectangle MainWindowPosition { get; set; } = new Rectangle(50, 50, 1000, 700);

        [System.ComponentModel.Category("Окно"), System.ComponentModel.DisplayName("Разрешить перемещение окон")]
        public bool AllowRedocking { get; set; } = true;

        [System.ComponentModel.Category("Окно"), System.ComponentModel.DisplayName("Ширина колонок значений")]
        public int[] ItemValuesGridColumns { get; set; }

        [System.ComponentModel.Category("Окно"), System.ComponentModel.DisplayName("Ширина колонок отладочной информации")]
        public int[] FramesGridColumns { get; set; }

        [System.ComponentModel.Category("Окно"), System.ComponentModel.DisplayName("Ширина колонок сообщений")]
        public int[] MessagesGridColumns { get; set; }

        [System.ComponentModel.Category("Общие"), System.ComponentModel.DisplayName("Показывать значения переменных")]
        public bool IsShowItemValues { get; set; } = true;

        [System.ComponentModel.Category("Общие"), System.ComponentModel.DisplayName("Конфигурация по умолчанию")]
        public string DefaultFileName { get; set; } = "";

        [System.ComponentModel.Category("Общие"), System.ComponentModel.DisplayName("Папка с настройками")]
        public string ConfigDirectory
        {
            get { return configDirectory; }
        }

        [System.ComponentModel.Category("Общие"), System.ComponentModel.DisplayName("Папка библиотек")]
        public string LibrariesFolder
        {
            get { return Path.Combine(configDirectory, "ServerLibraries"); }
        }

        public void Save()
        {
            Directory.CreateDirectory(configDirectory);
            using (Stream stream = File.Create(Path.Combine(configDirectory, FileName)))
            {
                new XmlSerializer(typeof(DesignConfig)).Serialize(stream, this);
            }
        }

        public static DesignConfig Load(string configDirectory)
        {
            string fileName = Path.Combine(configDirectory, FileName);
            DesignConfig config = new DesignConfig();
            if (File.Exists(fileName))
            {
                using (Stream stream = File.OpenRead(fileName))
                {
                    config = (DesignConfig)new XmlSerializer(typeof(DesignConfig)).Deserialize(stream);
                }
            }
            config.configDirectory = configDirectory;
            return config;
        }
    }
    #endregion DesignConfig

    #region Schemer
    /// <summary>
    /// New, Load and Save of the scheme as XML. Load, and Save(fileName) of a project file, make
    /// that file the current one.
    /// </summary>
    public class Schemer : ISchemer
    {
        private readonly DesignCore core;
        private string fileName = "";

        public Schemer(DesignCore core)
        {
            this.core = core;
        }

        public string FileName
        {
            get { return fileName; }
        }

        public void New()
        {
            core.SetRoot(new ServerElement());
            fileName = "";
        }

        public void Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            ArrayList elements = document.DocumentElement.Name == SchemeXml.SchemeTag
                ? SchemeXml.FromXml(document) : null;
            if (elements == null || elements.Count != 1 || !(elements[0] is ServerElement))
            {
                throw new FormatException(string.Format("Файл '{0}' не является конфигурацией OPC сервера", fileName));
            }
            // The licence's limits hold for a loaded scheme as for one built in the editor.
            string refusal = core.LicenseConstraints.CheckAdd((ServerElement)elements[0], new object[0]);
            if (refusal != null)
            {
                core.AddMessage(string.Format("Файл '{0}' не загружен: {1}", fileName, refusal));
                return;
            }
            core.SetRoot((ServerElement)elements[0]);
            this.fileName = fileName;
            core.AddMessage(string.Format("Загружена конфигурация '{0}'", fileName));
        }

        public void Save()
        {
            Save(fileName);
        }

        public void Save(string fileName)
        {
            File.WriteAllText(fileName, SchemeXml.ToXml(SchemeXml.SchemeTag, new object[] { core.Root }));
            // A file under another extension (Export's temporary file) is only a copy.
            if (string.Equals(Path.GetExtension(fileName), "." + core.ProjectFileExtention, StringComparison.OrdinalIgnoreCase))
            {
                this.fileName = fileName;
            }
        }
    }
    #endregion Schemer

    #region Processing
    /// <summary>
    /// Runtime: while IsRunTime is on, a timer polls every started device through the driver. The
    /// demo licence's runtime interval stops polling when it runs out.
    /// </summary>
    public class Processing
    {
        private readonly DesignCore core;
        private readonly SimulatorDriver driver;
        private readonly System.Windows.Forms.Timer pollTimer = new System.Windows.Forms.Timer();
        private bool isRunTime;
        private DateTime runTimeStart;

        public Processing(DesignCore core)
        {
            this.core = core;
            driver = new SimulatorDriver((ServerLogger)core.Logger);
            pollTimer.Interval = 1000;
            TimerManager.RegisterAndAdvise("Processing.pollTimer", pollTimer, new EventHandler(pollTimer_Tick));
        }

        public SimulatorDriver Driver
        {
            get { return driver; }
        }

        public bool IsRunTime
        {
            get { return isRunTime; }
            set
            {
                if (value == isRunTime)
                {
                    return;
                }
                isRunTime = value;
                foreach (SchemeElement element in core.Server.GetSubtree())
                {
                    DeviceElement device = element as DeviceElement;
                    if (device != null)
                    {
                        ((ISchemeElement)device).Data.IsStarted = value && device.PermanentStarted;
                    }
                }
                if (value)
                {
                    runTimeStart = DateTime.Now;
                    pollTimer.Start();
                    core.AddMessage("Опрос запущен");
                }
                else
                {
                    pollTimer.Stop();
                    core.AddMessage("Опрос остановлен");
                }
            }
        }

        /// <summary>
        /// One round of polling: stops when the licence's runtime is used up, else polls every
        /// started device.
        /// </summary>
        public void Poll()
        {
            if (!isRunTime)
            {
                return;
            }
            TimeSpan limit = core.LicenseConstraints.Demo.RuntimeInterval;
            if (DateTime.Now - runTimeStart > limit)
            {
                IsRunTime = false;
                core.AddMessage(string.Format("Время непрерывной работы демо-версии ({0}) истекло, опрос остановлен", limit));
                return;
            }
            foreach (SchemeElement element in core.Server.GetSubtree())
            {
                if (element is DeviceElement && ((ISchemeElement)element).Data.IsStarted)
                {
                    driver.PollDevice((DeviceElement)element);
                }
            }
        }

        private void pollTimer_Tick(object sender, EventArgs e)
        {
            Poll();
        }
    }

    /// <summary>
    /// The simulated device driver: a device answers each variable with the variable's configured
    /// value; every request and answer is logged as an exchange frame.
    /// </summary>
    public class SimulatorDriver : IDeviceDriver
    {
        private readonly ServerLogger logger;

        public SimulatorDriver(ServerLogger logger)
        {
            this.logger = logger;
        }

        public void PollDevice(DeviceElement device)
        {
            foreach (SchemeElement element in device.GetSubtree())
            {
                if (element is VariableElement)
                {
                    ReadVariable((VariableElement)element);
                }
            }
        }

        public void ReadVariable(VariableElement variable)
        {
            DeviceElement device = variable.Device;
            string address = string.Format("{0}:{1}", device.Address, variable.Address);
            logger.AddFrame(device.Name, LoggerFrame.Request, "READ " + address);
            variable.Value = variable.DeviceValue;
            variable.Quality = "Good";
            variable.Timestamp = DateTime.Now;
            logger.AddFrame(device.Name, LoggerFrame.Answer, address + "=" + variable.DeviceValue);
        }
    }

    public class DriverInfo : IDriverInfo
    {
        public string DriverDisplayName
        {
            get { return "Имитатор устройств"; }
        }

        public string DriverName
        {
            get { return "Simulator"; }
        }

        public string AboutDialog
        {
            get { return typeof(DriverAboutForm).AssemblyQualifiedName; }
        }
    }

    /// <summary>
    /// The driver's About form.
    /// </summary>
    public class DriverAboutForm : Form
    {
        public DriverAboutForm()
        {
            DriverInfo info = new DriverInfo();
            this.Text = "О программе";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 110);
            Label label = new Label();
            label.Text = string.Format("{0} ({1})\r\nВерсия {2}", info.DriverDisplayName, info.DriverName,
                GetType().Assembly.GetName().Version);
            label.SetBounds(12, 12, 296, 50);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(232, 74, 76, 24);
            this.Controls.Add(label);
            this.Controls.Add(ok);
            this.AcceptButton = ok;
        }
    }
    #endregion Processing

    #region Libraries
    public class LibraryHeader
    {
        public const string LibraryTag = "MasterOpcLibrary";

        public LibraryHeader(string name, string fileName)
        {
            Name = name;
            FileName = fileName;
        }

        /// <summary>
        /// The name kept inside the library file.
        /// </summary>
        public string Name { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// The file's name as shown in the menus.
        /// </summary>
        public string DisplayName
        {
            get { return Path.GetFileNameWithoutExtension(FileName); }
        }

        /// <summary>
        /// Reads a library file; a file of another kind throws UncompartibleLibraryException.
        /// </summary>
        public static XmlDocument ReadLibrary(string fileName)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(fileName);
            }
            catch (XmlException)
            {
                document = null;
            }
            if (document == null || document.DocumentElement.Name != LibraryTag)
            {
                throw new UncompartibleLibraryException(string.Format(
                    "Файл '{0}' не является библиотекой OPC сервера или несовместим с этой версией", fileName));
            }
            return document;
        }

        public static void WriteLibrary(string fileName, SchemeElement element)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(SchemeXml.ToXml(LibraryTag, new object[] { element }));
            document.DocumentElement.SetAttribute("Name", Path.GetFileNameWithoutExtension(fileName));
            document.Save(fileName);
        }
    }

    public class UncompartibleLibraryException : Exception
    {
        public UncompartibleLibraryException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Driver libraries lie in ServerLibraries beside the program's assemblies, custom ones in
    /// Config.LibrariesFolder; both folders are read on every call.
    /// </summary>
    public class SchemeLibraryManager
    {
        public const string LibraryExtention = "m_opc_lib";
        private readonly DesignCore core;

        public SchemeLibraryManager(DesignCore core)
        {
            this.core = core;
        }

        public ICollection DriverSchemeLibraryHeaders
        {
            get { return ReadHeaders(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerLibraries")); }
        }

        public ICollection CustomSchemeLibraryHeaders
        {
            get { return ReadHeaders(core.Config.LibrariesFolder); }
        }

        public LibraryHeader FindSchemeLibrary(string name)
        {
            ArrayList headers = new ArrayList(DriverSchemeLibraryHeaders);
            headers.AddRange(CustomSchemeLibraryHeaders);
            foreach (LibraryHeader header in headers)
            {
                if (string.Equals(header.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header;
                }
            }
            return null;
        }

        private static ArrayList ReadHeaders(string folder)
        {
            ArrayList headers = new ArrayList();
            if (!Directory.Exists(folder))
            {
                return headers;
            }
            string[] files = Directory.GetFiles(folder, "*." + LibraryExtention);
            Array.Sort(files);
            foreach (string file in files)
            {
                try
                {
                    headers.Add(new LibraryHeader(LibraryHeader.ReadLibrary(file).DocumentElement.GetAttribute("Name"), file));
                }
                catch (UncompartibleLibraryException)
                {
                }
            }
            return headers;
        }
    }
    #endregion Libraries

    #region Statistics and licence
    public class SchemeStatInfo
    {
        private readonly ArrayList elements;

        public SchemeStatInfo(SchemeElement root)
        {
            elements = root.GetSubtree();
            elements.RemoveAt(0);
        }

        /// <summary>
        /// The elements of the scheme, the server not counted.
        /// </summary>
        public int ElementCount
        {
            get { return elements.Count; }
        }

        public IEnumerable Categories
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (ElementKind kind in new ElementKind[] { ElementKind.Device, ElementKind.Group, ElementKind.Variable })
                {
                    list.Add(new SchemeCategoryStatInfo(kind, CountOf(elements, kind)));
                }
                return list;
            }
        }

        public static int CountOf(ICollection elements, ElementKind kind)
        {
            int count = 0;
            foreach (SchemeElement element in elements)
            {
                if (element.Kind == kind)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public class SchemeCategoryStatInfo : ISchemeCategoryStatInfo, ILicenseConstraintBySchemeCategory
    {
        private readonly ElementKind kind;
        private readonly int count;

        public SchemeCategoryStatInfo(ElementKind kind, int count)
        {
            this.kind = kind;
            this.count = count;
        }

        public ElementKind Kind
        {
            get { return kind; }
        }

        public string DisplayName
        {
            get { return kind == ElementKind.Device ? "Устройства" : kind == ElementKind.Group ? "Группы" : "Переменные"; }
        }

        public string Name
        {
            get { return kind.ToString(); }
        }

        public int Count
        {
            get { return count; }
        }

        public int ElementCount
        {
            get { return count; }
        }
    }

    /// <summary>
    /// The licences of this build: the demo licence only, which nothing lifts. It also tells the
    /// toolkit build kind.
    /// </summary>
    public class LicenseConstraints : IToolkitFeatures
    {
        private readonly DemoLicense demo;

        public LicenseConstraints(DriverInfo driverInfo)
        {
            demo = new DemoLicense(driverInfo);
        }

        public IEnumerable Licences
        {
            get { return new object[] { demo }; }
        }

        public DemoLicense Demo
        {
            get { return demo; }
        }

        public ToolkitBuildKind ToolkitBuildKind
        {
            get { return ToolkitBuildKind.Demo; }
        }

        /// <summary>
        /// Null when the elements may be added to the scheme, else the refusal message.
        /// </summary>
        public string CheckAdd(SchemeElement root, ICollection added)
        {
            ArrayList all = root.GetSubtree();
            all.RemoveAt(0);
            ArrayList adding = new ArrayList();
            foreach (SchemeElement element in added)
            {
                adding.AddRange(element.GetSubtree());
            }
            if (all.Count + adding.Count > demo.SchemeElementCount)
            {
                return string.Format("Демо-лицензия: не более {0} элементов конфигурации, добавление отменено",
                    demo.SchemeElementCount);
            }
            foreach (SchemeCategoryStatInfo limit in demo.SchemeCategories)
            {
                if (SchemeStatInfo.CountOf(all, limit.Kind) + SchemeStatInfo.CountOf(adding, limit.Kind) > limit.Count)
                {
                    return string.Format("Демо-лицензия: не более {0} элементов категории '{1}', добавление отменено",
                        limit.Count, limit.DisplayName);
                }
            }
            return null;
        }
    }

    public class DemoLicense : ILicenseConstraint
    {
        private readonly DriverInfo driverInfo;

        public DemoLicense(DriverInfo driverInfo)
        {
            this.driverInfo = driverInfo;
        }

        public string DisplayName
        {
            get { return "Демо-лицензия"; }
        }

        public string DriverDisplayName
        {
            get { return driverInfo.DriverDisplayName; }
        }

        public string DriverName
        {
            get { return driverInfo.DriverName; }
        }

        public DateTime ExpireDate
        {
            get { return DateTime.MaxValue; }
        }

        public TimeSpan RuntimeInterval
        {
            get { return TimeSpan.FromHours(1); }
        }

        public int SchemeElementCount
        {
            get { return 100; }
        }

        public IEnumerable SchemeCategories
        {
            get
            {
                return new object[] { new SchemeCategoryStatInfo(ElementKind.Device, 8),
                    new SchemeCategoryStatInfo(ElementKind.Variable, 64) };
            }
        }
    }
    #endregion Statistics and licence
}
