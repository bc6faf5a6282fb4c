// Stand-in for the OPC DA client of the MasterOpc toolkit (namespace MasterOpc.Client): a client
// that finds the server registered under a ProgId in this process, browses the item ids under a
// group and reads their values, and a view that shows them in a DataGrid. Part of the plain
// stand-in of the server engine.
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using INSATSystem.Library.Timing.Monitoring;

namespace MasterOpc.Client
{
    /// <summary>
    /// What the client asks of a DA server.
    /// </summary>
    public interface IOpcDaServer
    {
        ICollection Browse(string groupFullName);
        bool Read(string itemId, out object value, out string quality, out DateTime timestamp);
    }

    /// <summary>
    /// The servers of this process by ProgId.
    /// </summary>
    public class OpcServers
    {
        private static readonly Hashtable servers = new Hashtable();

        public static void Register(string progId, IOpcDaServer server)
        {
            lock (servers)
            {
                servers[progId] = server;
            }
        }

        public static IOpcDaServer Find(string progId)
        {
            lock (servers)
            {
                return (IOpcDaServer)servers[progId];
            }
        }
    }

    public abstract class ActiveOpcClient : IDisposable
    {
        private bool disposed;

        public abstract string OpcServerProgid { get; }

        /// <summary>
        /// The ids of the items to read; null for none.
        /// </summary>
        public abstract ICollection ItemIds { get; }

        protected IOpcDaServer Server
        {
            get
            {
                IOpcDaServer server = disposed ? null : OpcServers.Find(OpcServerProgid);
                if (server == null)
                {
                    throw new InvalidOperationException(string.Format("OPC сервер '{0}' не найден", OpcServerProgid));
                }
                return server;
            }
        }

        /// <summary>
        /// The ids of every item under the group.
        /// </summary>
        protected ICollection GetItemIds(string fullName)
        {
            return Server.Browse(fullName);
        }

        /// <summary>
        /// Fills the table (ItemId, Value, Quality, Timestamp, Type, Error) with the items' values.
        /// </summary>
        public void Read(DataTable table)
        {
            ICollection ids = ItemIds;
            table.Rows.Clear();
            if (ids == null)
            {
                return;
            }
            foreach (string id in ids)
            {
                object value = null;
                string quality = null;
                DateTime timestamp = DateTime.MinValue;
                string error = "";
                try
                {
                    if (!Server.Read(id, out value, out quality, out timestamp))
                    {
                        error = "Переменная не найдена";
                    }
                }
                catch (Exception exc)
                {
                    error = exc.Message;
                }
                table.Rows.Add(id, value == null ? "" : value.ToString(), quality,
                    timestamp == DateTime.MinValue ? "" : timestamp.ToString("HH:mm:ss.fff"),
                    value == null ? "" : value.GetType().Name, error);
            }
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    /// <summary>
    /// Shows the client's items with their values, refreshed twice a second.
    /// </summary>
    public class OpcClientView : UserControl
    {
        private readonly DataGrid dataGrid = new DataGrid();
        private readonly DataTable table = new DataTable("items");
        private readonly Timer timer = new Timer();

        public OpcClientView()
        {
            DataGridTableStyle style = new DataGridTableStyle();
            style.MappingName = table.TableName;
            foreach (string[] column in new string[][] {
                new string[] { "ItemId", "Переменная" }, new string[] { "Value", "Значение" },
                new string[] { "Quality", "Качество" }, new string[] { "Timestamp", "Время" },
                new string[] { "Type", "Тип" }, new string[] { "Error", "Ошибка" } })
            {
                table.Columns.Add(column[0]);
                DataGridTextBoxColumn columnStyle = new DataGridTextBoxColumn();
                columnStyle.MappingName = column[0];
                columnStyle.HeaderText = column[1];
                style.GridColumnStyles.Add(columnStyle);
            }
            dataGrid.TableStyles.Add(style);
            dataGrid.DataSource = table;
            dataGrid.ReadOnly = true;
            dataGrid.CaptionVisible = false;
            dataGrid.Dock = DockStyle.Fill;
            this.Controls.Add(dataGrid);
            timer.Interval = 500;
            TimerManager.RegisterAndAdvise("OpcClientView.timer", timer, new EventHandler(timer_Tick));
            timer.Start();
        }

        public ActiveOpcClient OpcClient { get; set; }

        public DataGrid DataGrid
        {
            get { return dataGrid; }
        }

        /// <summary>
        /// Reads the items again, twice a second.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // A page outside the window has no grid to show the values in.
            if (OpcClient != null && dataGrid.IsHandleCreated)
            {
                OpcClient.Read(table);
                // Mono's read-only DataGrid shows new rows only once its list is refreshed.
                ((CurrencyManager)dataGrid.BindingContext[table]).Refresh();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Stop();
                timer.Tick -= new EventHandler(timer_Tick);
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
