/*
 * Shows the core's logger frames in a read-only grid and lets the user pause recording or save the
 * frames to a text file. A WinForms timer ticks every 500 ms. On each tick, while recording, the
 * page asks the logger for new frames using _lastTime, appends them through DataTableHlp and moves
 * _lastTime to the last frame added. The Start/Stop button flips _isRecording and resets
 * _lastTime, so the timer and the button share both fields. Everything goes through Context.Core,
 * so ticks do nothing until a core is set, and Dispose stops the timer before dropping the
 * context.
 */
using System;
using System.Windows.Forms;
using DarkGray.OpcServer;
using INSATSystem.Library.Timing.Monitoring;
using ALVAVIOWindowHelp;

namespace MasterOpc_Gui
{
    /// <summary>
    /// Страница с кадрами обмена (отладочная информация).
    /// </summary>
    public class LogFrames_View : UserControl, IRightPage
    {
        /// <summary>
        /// Имя DataTable, соответствующей кадрам.
        /// </summary>
        const string dataTableName = "framestable";

        /// <summary>
        /// Timer.
        /// </summary>
        System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Время последнего кадра, полученного из Logger-а.
        /// </summary>
        DateTime _lastTime = DateTime.MinValue;

        /// <summary>
        /// Идет ли запись кадров.
        /// </summary>
        bool _isRecording = true;

        private DataGrid Frames_Grid = new DataGrid();
        private Button button_Save = new Button();
        private Button button_StartStop = new Button();
        private Panel panel1 = new Panel();
        private object _SelectedObject;
        AppContext Context;
        DataTableHlp _dataTable;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="context">Контекст.</param>
        public LogFrames_View(AppContext context)
        {
            Context = context;

            this.Frames_Grid.CaptionVisible = false;
            this.Frames_Grid.Dock = DockStyle.Fill;
            this.Frames_Grid.ReadOnly = true;
            this.button_Save.SetBounds(8, 12, 80, 24);
            this.button_Save.Text = "Сохранить";
            this.button_Save.Click += new EventHandler(this.button_Save_Click);
            this.button_StartStop.SetBounds(96, 12, 80, 24);
            this.button_StartStop.Text = LoggerHlp.Strings.ButtonTextStop;
            this.button_StartStop.Click += new EventHandler(this.button_StartStop_Click);
            this.panel1.Controls.Add(this.button_Save);
            this.panel1.Controls.Add(this.button_StartStop);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Height = 48;
            // The grid is added before the bottom-docked panel, so the panel is laid out first and
            // the grid fills the space left above it.
            this.Controls.Add(this.Frames_Grid);
            this.Controls.Add(this.panel1);
            _dataTable = new DataTableHlp(typeof(LoggerFrame), dataTableName, Frames_Grid);
            // Грид хранит не больше кадров, чем Logger.
            _dataTable.RowsMaximum = ServerLogger.FramesMaximum;

            // Polling every 500 ms means the grid can trail the logger by up to about half a
            // second.
            _timer.Interval = 500;
            _timer.Start();
            TimerManager.RegisterAndAdvise("LogFrames_View.OnTimer", _timer, OnTimer);
        }

        /// <summary>
        /// Grid.
        /// </summary>
        public DataGrid DataGrid
        {
            get { return Frames_Grid; }
        }

        #region IRightPage Members

        public string PageName
        {
            get { return "Отладочная информация"; }
        }

        public Guid Id
        {
            get { return RightPages.Frames_Page; }
        }

        public string HelpTopicPath
        {
            get { return HelpIDs.centerPageDebugInfo; }
        }

        public object SelectedObject
        {
            get { return _SelectedObject; }
            set { _SelectedObject = value; }
        }

        #endregion

        /// <summary>
        /// Logger.
        /// </summary>
        public ILogger Logger
        {
            // Read through Context on every call, so a core attached after construction is picked
            // up on the next tick; it is null while the context has no core.
            get { return Context.Core != null ? Context.Core.Logger : null; }
        }

        /// <summary>
        /// Добавляет новые кадры, пока идет запись.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            if (Logger == null || !_isRecording)
                return;

            foreach (LoggerFrame frame in Logger.GetNewFrames(_lastTime))
            {
                _dataTable.AddRow(frame);
                // Advancing per frame leaves _lastTime at the time of the last frame returned, and
                // the next tick passes that value to GetNewFrames.
                _lastTime = frame.Time;
            }
        }

        /// <summary>
        /// Старт/Стоп записи кадров; после останова кадры за время паузы не показываются.
        /// </summary>
        private void button_StartStop_Click(object sender, EventArgs e)
        {
            _isRecording = !_isRecording;
            // Reset on every click, though only the value set on restart matters, because ticks
            // are skipped while recording is stopped.
            _lastTime = DateTime.Now;
            // The text names the action the next click will take: Stop while recording, Start
            // while paused.
            button_StartStop.Text = _isRecording ? LoggerHlp.Strings.ButtonTextStop : LoggerHlp.Strings.ButtonTextStart;
        }

        /// <summary>
        /// Сохраняет кадры Logger-а в текстовый файл.
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "Текст (*.txt)|*.txt|Все файлы (*.*)|*.*";
                sfd.Title = LoggerHlp.Strings.SaveFramesTitle;
                // A cancelled dialog writes nothing.
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    // Ошибка записи показывается пользователю.
                    try
                    {
                        LoggerHlp.SaveTextFile(sfd.FileName, Logger);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, LoggerHlp.Strings.SaveFramesTitle);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stopping before Context is cleared matters, because a later tick would read
                // Context.Core through Logger and throw.
                _timer.Stop();
                _timer.Tick -= new EventHandler(OnTimer);
                Context = null;
            }
            base.Dispose(disposing);
        }
    }
}
