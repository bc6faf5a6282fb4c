/*
 * Static helpers that write log data to a text file one line per record, either from a DataTable
 * using one format string per column or from a logger's frames. Strings holds Russian captions for
 * saving and for start and stop.
 */
using DarkGray.OpcServer;
using System.Data;

using System.IO;
namespace MasterOpc_Gui
{
    /// <summary>
    /// Summary description for LoggerHlp.
    /// </summary>
    public class LoggerHlp
    {
        public class Strings
        {
            public static string SaveFramesTitle = "Сохранение отладочной информации";
            public static string SaveMessagesTitle = "Сохранение сообщений";
            public static string ButtonTextStart = "Старт";
            public static string ButtonTextStop = "Стоп";
        }
        /// <summary>
        /// formats[i] formats column i, and the pieces are joined with no separator. Example:
        /// formats {"{0};", "{0}"} on row (5, "ok") writes "5;ok". Columns past formats.Length are
        /// not written.
        /// </summary>
        public static void SaveTextFile(string fileName, string[] formats, DataTable dataTable)
        {
            // StreamWriter overwrites an existing file of the same name.
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    string str = "";
                    for (int i = 0; i < formats.Length; i++)
                    {
                        object item = dataRow.ItemArray[i];
                        str += string.Format(formats[i], item);
                    }

                    sw.WriteLine(str);
                }
            }
        }

        public static void SaveTextFile(string fileName, ILogger logger)
        {
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                LoggerFrame[] lframes = logger.GetNewFrames(System.DateTime.MinValue);
                foreach (LoggerFrame lframe in lframes)
                {
                    // Each frame's FullString becomes one line of the file.
                    sw.WriteLine(lframe.FullString);
                }
            }
        }
        #region LoggerHlp() Constructor 
        public LoggerHlp()
        {
        } 
        #endregion LoggerHlp() Constructor
    }
}
