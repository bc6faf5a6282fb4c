using System;
using System.IO;
using System.Windows.Forms;
using MasterOpc;
using MasterOpc.Engine;
using MasterOpc.Configurator;

using WeifenLuo.WinFormsUI;
using TreeViewMS;
using INSATSystem.Library;
using PrilaNo.Diagnostics;
using DarkGray;
using NineRays.Windows.Actions;

namespace MasterOpc_Gui
{
    public class MainFormTitle
    {
        #region MainFormTitle Constructor
        //
        // MainFormTitle() Constructor
        //
        // initialzie MainFormTitle class
        //
        public MainFormTitle()
        {
        }
        #endregion MainFormTitle Constructor

        /// <summary>
        /// Текст для задания имени формы, в которой выполняется редактирование 
        /// (с учетом выбранного драйвера и файла редактируемой конфигурации!!)
        /// </summary>
        public const string MasterOpc_Server = "MasterOpc сервер";
        /// <summary>
        /// Shown first in the title when the loaded file is the built-in default file.
        /// </summary>
        public const string DefaultnessSign = "!";
        /// <summary>
        /// Marker for unsaved changes.
        /// </summary>
        public const string ChangenessSign = "*";
        public const string DefaultConfigurationName = "(Новая)";

        #region CreateTitleText()
        /// <summary>
        /// Example: fileName "C:\cfg\plant.xml", a different default, driver "Modbus", full build
        /// gives " plant [ MasterOpc сервер - Modbus ] C:\cfg\plant.xml". An empty fileName shows
        /// "(Новая)" as the scheme. The default marker needs a non-empty default equal to fileName
        /// exactly, case included. driverInfo and toolkitFeatures must not be null.
        /// </summary>
        public static string CreateTitleText(string fileName, string defaultFileName, IDriverInfo driverInfo, IToolkitFeatures toolkitFeatures)
        {
            // Группа 2 - имя конфигурации (с расширением для пользовательских файлов и без него для дефолтного!!!)
            string scheme = (fileName != String.Empty) ? Path.GetFileNameWithoutExtension(fileName) : DefaultConfigurationName;
            // Группа 1 - признак того, что имя конфигурации - изначально заданное непосредственно в бинарном файле,
            // на основании которого загружается данная конфигурация
            string defaultness = ((!StringHlp.IsEmpty(defaultFileName)) && (defaultFileName == fileName)) ? DefaultnessSign : String.Empty;
            //
            // Группа 3 - Наименование программы
            //
            // Группа 4  - Наименование драйвера
            // Группа 5  - имя файла конфигурации
            // Группа 6  - Имеется признак демо-версии
            string outTitle = String.Format("{0} {1} [ {2} - {3}{5} ] {4}",
                defaultness, // Группа 1
                scheme,      // Группа 2
                MasterOpc_Server,  // Группа 3
                driverInfo.DriverDisplayName, // Группа 4
                fileName, // Группа 5
                toolkitFeatures.ToolkitBuildKind == ToolkitBuildKind.Demo ? " - Демо" : ""); // Группа 6
            return outTitle;
        }
        #endregion
    }
}
