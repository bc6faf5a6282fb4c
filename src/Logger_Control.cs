using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DarkGray.OpcServer;
using INSATSystem.Library;
using INSATSystem.Library.Timing.Monitoring;
using ALVAVIOWindowHelp;
using MasterOpc;
using MasterOpc.Engine;
using PrilaNo.Diagnostics;

namespace MasterOpc_Gui
{
    /// <summary>
    /// Полоса с логом.
    /// </summary>
    public class Logger_Control : UserControl, IRightPage
    {
        /// <summary>
        /// Имя DataTable , соответствующей сообщениям.
        /// </summary>
        const string dataTableName = "mydatatable";

        /// <summary>
        /// Timer.
        /// </summary>
        System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Последний номер сообщения, полученного из Logger-а.
        /// </summary>
        long _lastId = -1;

        /// <summary>
        /// Последнее подтвержденное сообщение из Alarm-.
        /// </summary>
        long _lastAcknowedId = -1;

        /// <summary>
        /// Grid с сообщениями.
        /// </summary>
        private System.Windows.Forms.DataGrid Messages_Grid;

        /// <summary>
        /// Button.
        /// </summary>
        private System.Windows.Forms.Button button_LoggerSave;

        /// <summary>
        /// Button.
        /// </summary>
        private System.Windows.Forms.Button button_LogerClear;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Объекты свойств.
        /// </summary>
        private object _SelectedObject;//Визуализуемый объект.

        /// <summary>
        /// Context.
        /// </summary>
        AppContext Context;

        /// <summary>
        /// DataTable.
        /// </summary>
        DataTableHlp _dataTable;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="context">Контекст.</param>
        public Logger_Control(AppContext context)
        {
            // Context must be set before the first tick, since UpdatePage reads Context.Core.
            Context = context;
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Polls the logger every 500 ms on the UI thread.
            _timer.Interval = 500;
            _timer.Start();
            TimerManager.RegisterAndAdvise("Logger_Control.OnTimer", _timer, OnTimer);
        }

        /// <summary>
        /// Grid.
        /// </summary>
        public DataGrid DataGrid
        {
            get { return Messages_Grid; }
        }

        /// <summary>
        /// Внутри.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            UpdatePage();
        }

        #region IRightPage Members

        /// <summary>
        /// Имя страницы.
        /// </summary>
        public string PageName
        {
            get { return "Сообщения"; }
        }

        /// <summary>
        /// Id страницы.
        /// </summary>
        public Guid Id
        {
            get { return RightPages.Messages_Page; }
        }

        /// <summary>
        /// Путь к help-файлу.
        /// </summary>
        public string HelpTopicPath
        {
            get { return HelpIDs.centerPageMessages; }
        }

        /// <summary>
        /// Выбранный объект.
        /// </summary>
        public object SelectedObject
        {
            set
            {
                _SelectedObject = value;
            }
            get
            {
                return _SelectedObject;
            }
        }

        #endregion

        /// <summary>
        /// Logger.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                if (Context.Core != null)
                    return Context.Core.Logger;
                else 
                    return null;
            }
        }

        /// <summary>
        /// Обновляет сообщения.
        /// </summary>
        private void UpdatePage()
        {
            // No core yet means nothing to show; the grid is built on the first tick that has a
            // logger.
            if (Logger == null)
                return;
            
            if (_dataTable == null)
                InitGrid();

            
            // Only fetches when the logger has issued ids newer than the last one shown.
            if (Logger.MessageAddedLastId > _lastId)
            {
                LoggerMessage[] messages = Logger.GetNewMessages(_lastId);
                foreach (LoggerMessage message in messages)
                {
                    _dataTable.AddRow(message);
                    // The last shown id is that of the last message fetched, so a message logged
                    // after the fetch is fetched on the next tick.
                    _lastId = message.Id;
                }

                
            }

            // Messages count as viewed only while focus is inside this control.
            if (IsMessagesVisible)
                Context.Core.LoggerViewerState.ViewedMessageLastId = Logger.MessageAddedLastId;

           

        }


        /// <summary>
        /// bool.
        /// </summary>
        bool IsMessagesVisible
        {
            get { return IsControlFocusedRecu(this); }
        }

        /// <summary>
        /// bool.
        /// </summary>
        /// <param name="control">Control.</param>
        /// <returns>Результат.</returns>
        bool IsControlFocusedRecu(Control control)
        {
            // Depth-first search for a focused control anywhere in this control's tree.
            if (control.Focused)
                return true;
            foreach (Control ctrl in control.Controls)
            {
                if (IsControlFocusedRecu(ctrl))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Инициализирует грид.
        /// </summary>
        private void InitGrid()
        {
            _dataTable = new DataTableHlp(typeof(LoggerMessage), dataTableName, Messages_Grid);
            // Row limits are copied from the logger so the grid caps its size the same way.
            _dataTable.RowsMaximum = Logger.MessagesMaximum;
            _dataTable.RowsMinimum = Logger.MessagesMinimum;
        }

        #region Component Designer generated code
        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the timer and unhooks the handler so no tick runs against a cleared
                // Context.
                _timer.Stop();
                _timer.Tick -= new EventHandler(OnTimer);
                SelectedObject = null;
                Context = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Messages_Grid = new System.Windows.Forms.DataGrid();
            this.button_LoggerSave = new System.Windows.Forms.Button();
            this.button_LogerClear = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.Messages_Grid)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Messages_Grid
            // 
            this.Messages_Grid.CaptionVisible = false;
            this.Messages_Grid.DataMember = "";
            this.Messages_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Messages_Grid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.Messages_Grid.Location = new System.Drawing.Point(0, 0);
            this.Messages_Grid.Name = "Messages_Grid";
            this.Messages_Grid.ReadOnly = true;
            this.Messages_Grid.Size = new System.Drawing.Size(512, 328);
            this.Messages_Grid.TabIndex = 0;
            this.Messages_Grid.Navigate += new System.Windows.Forms.NavigateEventHandler(this.Messages_Grid_Navigate);
            // 
            // button_LoggerSave
            // 
            this.button_LoggerSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.button_LoggerSave.Location = new System.Drawing.Point(8, 12);
            this.button_LoggerSave.Name = "button_LoggerSave";
            this.button_LoggerSave.Size = new System.Drawing.Size(80, 24);
            this.button_LoggerSave.TabIndex = 1;
            this.button_LoggerSave.Text = "Сохранить";
            this.button_LoggerSave.Click += new System.EventHandler(this.button_LoggerSave_Click);
            // 
            // button_LogerClear
            // 
            this.button_LogerClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.button_LogerClear.Location = new System.Drawing.Point(96, 12);
            this.button_LogerClear.Name = "button_LogerClear";
            this.button_LogerClear.Size = new System.Drawing.Size(80, 24);
            this.button_LogerClear.TabIndex = 1;
            this.button_LogerClear.Text = "Очистить";
            this.button_LogerClear.Click += new System.EventHandler(this.button_LogerClear_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button_LoggerSave);
            this.panel1.Controls.Add(this.button_LogerClear);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 328);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(512, 48);
            this.panel1.TabIndex = 2;
            // 
            // Logger_Control
            // 
            this.Controls.Add(this.Messages_Grid);
            this.Controls.Add(this.panel1);
            this.Name = "Logger_Control";
            this.Size = new System.Drawing.Size(512, 376);
            ((System.ComponentModel.ISupportInitialize)(this.Messages_Grid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Событие.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="ne">NavigateEventArgs.</param>
        private void Messages_Grid_Navigate(object sender, NavigateEventArgs ne)
        {

        }

        /// <summary>
        /// Событие.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">EventArgs.</param>
        private void button_LogerClear_Click(object sender, EventArgs e)
        {
            // Resetting _lastId to -1 makes the next tick fetch everything the logger holds again;
            // with no logger there is nothing to clear, and with no grid yet no rows to clear.
            if (Logger == null)
                return;
            Logger.ClearMessages();
            if (_dataTable != null)
                _dataTable.Clear();
            _lastId = -1;
        }

        /// <summary>
        /// Сохраняет сообщения.
        /// </summary>
        private void SaveMessages()
        {
        }

        /// <summary>
        /// Состояние потока диалога сохранения.
        /// </summary>
        static int dialogState = 0;

        /// <summary>
        /// Делегат для запуска в отдельном потоке.
        /// </summary>
        delegate void DialogBody();

        /// <summary>
        /// Результат диалога сохранения.
        /// </summary>
        static DialogResult ResForDialog;

        /// <summary>
        /// Имя файла, выбранное в диалоге сохранения.
        /// </summary>
        static string NameFileForDialog;

        /// <summary>
        /// Показывает диалог выбора файла.
        /// </summary>
        private void ShowSaveMessagesDialog()
        {
            // Runs through RunDialog and only stores the result in statics; resetting dialogState
            // releases the waiting UI loop.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Текст (*.txt)|*.txt|Все файлы (*.*)|*.*";
            sfd.Title = LoggerHlp.Strings.SaveMessagesTitle;
            ResForDialog = sfd.ShowDialog();
            NameFileForDialog = sfd.FileName;
            dialogState = 0;
        }

        /// <summary>
        /// Сохраняет сообщения в выбранный файл.
        /// </summary>
        private void SaveMessagesFromDialog()
        {
            try
            {
                // Writes only if the dialog was confirmed; format pads column one to 6 and column
                // two to 25 characters.
                if (ResForDialog == DialogResult.OK)
                {
                    string file = NameFileForDialog;
                    string[] format = new string[] { "{0,6}, ", "{0,25}, ", "{0}" };

                    LoggerHlp.SaveTextFile(file, format, _dataTable.DataTable);
                }
                dialogState = 0;
            }
            catch (Exception ex)
            {
                // Errors are traced and shown to the user.
                TraceHlp.WriteException(ex);
                MessageBox.Show(this, ex.Message, LoggerHlp.Strings.SaveMessagesTitle);
            }
        }

        /// <summary>
        /// Запускает метод в STA-потоке и ждет его завершения (под Mono - в вызывающем потоке).
        /// </summary>
        /// <param name="body">Метод.</param>
        /// <returns>false, если метод не запускался: диалог уже открыт.</returns>
        private bool RunDialog(DialogBody body)
        {
            // dialogState == 2 means a dialog body is already running; a second request returns
            // false at once.
            if (dialogState == 2) return false;
            dialogState = 2;
            if (Type.GetType("Mono.Runtime") != null)
            {
                body();
                return true;
            }
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(body));
            // File dialogs require a single-threaded apartment, hence the dedicated STA thread.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
            // Keeps the UI responsive while waiting, pumping messages and sleeping up to 300 ms
            // per round.
            while (dialogState == 2)
            {
                System.Windows.Forms.Application.DoEvents();
                MsgWaitForMultipleObjects(0, null, false, 300, QS_ALLEVENTS);
            }
            return true;
        }

        /// <summary>
        /// Событие.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">EventArgs.</param>
        private void button_LoggerSave_Click(object sender, EventArgs e)
        {
            // Blocks until the dialog body finishes, then saves on the UI thread with its
            // result; a click while the dialog is open saves nothing.
            if (RunDialog(new DialogBody(ShowSaveMessagesDialog)))
                SaveMessagesFromDialog();
        }

        /// <summary>
        /// Wake mask for all input and message queue events in MsgWaitForMultipleObjects.
        /// </summary>
        const uint QS_ALLEVENTS = 0x01FF;
        [DllImport("user32.dll")]
        static extern int MsgWaitForMultipleObjects(
        int nCount,
        IntPtr[] pHandles,
        bool bWaitAll,
        uint dwMilliseconds,
        uint dwWakeMask);
    }
}
