// Stand-in for INSATSystem.Library.Timing.Monitoring (part of the INSATSystem.Library utility
// library): TimerManager (attaches a tick handler and keeps per-timer figures), the timer
// monitoring form (TimingFormCreator) and the thread monitoring form (ThreadMonitoringForm; under
// Mono on Linux, where ProcessThread gives no figures, it reads /proc/self/task).
// Written from the callers in src/, only the members they use plus what the forms need.
// Hazard: no type named Timer may live here (callers import this namespace next to
// System.Windows.Forms and use the bare name Timer).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using INSATSystem.Library.GUI;

namespace INSATSystem.Library.Timing.Monitoring
{
    /// <summary>
    /// Figures of one registered timer.
    /// </summary>
    public class TimerInfo
    {
        readonly string _name;
        readonly System.Windows.Forms.Timer _timer;
        readonly Stopwatch _stopwatch = new Stopwatch();
        readonly object _lock = new object();
        long _tickCount;
        TimeSpan _totalTime;
        TimeSpan _maxTime;

        internal TimerInfo(string name, System.Windows.Forms.Timer timer)
        {
            _name = name;
            _timer = timer;
        }

        /// <summary>Name given at registration.</summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>The registered timer.</summary>
        public System.Windows.Forms.Timer Timer
        {
            get { return _timer; }
        }

        /// <summary>Current interval of the timer, ms.</summary>
        public int Interval
        {
            get { return _timer.Interval; }
        }

        /// <summary>Whether the timer is running.</summary>
        public bool Enabled
        {
            get { return _timer.Enabled; }
        }

        /// <summary>Ticks seen since registration.</summary>
        public long TickCount
        {
            get { lock (_lock) return _tickCount; }
        }

        /// <summary>Total time spent in the measured tick handlers.</summary>
        public TimeSpan TotalTime
        {
            get { lock (_lock) return _totalTime; }
        }


        /// <summary>Longest measured tick.</summary>
        public TimeSpan MaxTime
        {
            get { lock (_lock) return _maxTime; }
        }

        /// <summary>
        /// Attached before the handlers: counts the tick and starts the measurement.
        /// </summary>
        internal void OnTickStart(object sender, EventArgs e)
        {
            lock (_lock)
                _tickCount++;
            _stopwatch.Reset();
            _stopwatch.Start();
        }

        /// <summary>
        /// Attached after the handlers: adds the elapsed time to the figures.
        /// </summary>
        internal void OnTickEnd(object sender, EventArgs e)
        {
            if (!_stopwatch.IsRunning)
                return;
            _stopwatch.Stop();
            TimeSpan elapsed = _stopwatch.Elapsed;
            lock (_lock)
            {
                _totalTime += elapsed;
                if (elapsed > _maxTime)
                    _maxTime = elapsed;
            }
        }
    }

    /// <summary>
    /// Registry of the program's timers with their tick figures.
    /// </summary>
    public static class TimerManager
    {
        static readonly object _sync = new object();
        static readonly List<TimerInfo> _timers = new List<TimerInfo>();

        /// <summary>
        /// Attaches handler to timer.Tick (directly, so `timer.Tick -= handler` detaches it) and
        /// registers the timer under name. Two own handlers around it count the ticks and measure
        /// their time. A timer registered again keeps its entry; the new handler joins the
        /// measured ones. The entry is dropped when the timer is disposed.
        /// </summary>
        /// <param name="name">Имя таймера для мониторинга.</param>
        /// <param name="timer">Таймер.</param>
        /// <param name="handler">Обработчик Tick.</param>
        public static void RegisterAndAdvise(string name, System.Windows.Forms.Timer timer, EventHandler handler)
        {
            if (timer == null)
                throw new ArgumentNullException("timer");
            TimerInfo info = Find(timer);
            if (info == null)
            {
                info = new TimerInfo(name, timer);
                lock (_sync)
                    _timers.Add(info);
                timer.Disposed += new EventHandler(OnTimerDisposed);
                timer.Tick += new EventHandler(info.OnTickStart);
            }
            else
            {
                timer.Tick -= new EventHandler(info.OnTickEnd);
            }
            if (handler != null)
                timer.Tick += handler;
            timer.Tick += new EventHandler(info.OnTickEnd);
        }

        /// <summary>
        /// Snapshot of the registered timers, in registration order.
        /// </summary>
        public static TimerInfo[] Timers
        {
            get
            {
                lock (_sync)
                    return _timers.ToArray();
            }
        }

        static TimerInfo Find(System.Windows.Forms.Timer timer)
        {
            lock (_sync)
            {
                foreach (TimerInfo info in _timers)
                {
                    if (ReferenceEquals(info.Timer, timer))
                        return info;
                }
            }
            return null;
        }

        static void OnTimerDisposed(object sender, EventArgs e)
        {
            TimerInfo info = Find(sender as System.Windows.Forms.Timer);
            if (info == null)
                return;
            lock (_sync)
                _timers.Remove(info);
        }
    }

    /// <summary>
    /// Opens the single timer monitoring form.
    /// </summary>
    public class TimingFormCreator
    {
        static TimingMonitoringForm _form;

        /// <summary>
        /// Creates the creator.
        /// </summary>
        public TimingFormCreator()
        {
        }

        /// <summary>
        /// Shows the timer monitoring form; if it is already open, only activates it.
        /// </summary>
        /// <returns>The form.</returns>
        public Form CreateFormIfNotExists()
        {
            return SingleForm.Show(ref _form);
        }
    }

    /// <summary>
    /// Form listing the registered timers, refreshed every second.
    /// </summary>
    public class TimingMonitoringForm : Form
    {
        readonly ListView _listView;
        readonly System.Windows.Forms.Timer _refreshTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Builds the form and fills the list.
        /// </summary>
        public TimingMonitoringForm()
        {
            Text = "Мониторинг таймеров";
            ClientSize = new Size(640, 300);
            StartPosition = FormStartPosition.CenterScreen;

            _listView = new ListView();
            _listView.Name = "listView_Timers";
            _listView.Dock = DockStyle.Fill;
            _listView.View = View.Details;
            _listView.FullRowSelect = true;
            _listView.GridLines = true;
            _listView.Columns.Add("Имя", 220, HorizontalAlignment.Left);
            _listView.Columns.Add("Интервал, мс", 80, HorizontalAlignment.Right);
            _listView.Columns.Add("Включен", 60, HorizontalAlignment.Left);
            _listView.Columns.Add("Тиков", 70, HorizontalAlignment.Right);
            _listView.Columns.Add("Всего, мс", 90, HorizontalAlignment.Right);
            _listView.Columns.Add("Макс., мс", 80, HorizontalAlignment.Right);
            Controls.Add(_listView);

            RefreshList();
            _refreshTimer.Interval = 1000;
            _refreshTimer.Tick += new EventHandler(OnRefreshTimerTick);
            _refreshTimer.Start();
        }

        /// <summary>
        /// The list of timers (one row per timer: name, interval, enabled, ticks, total ms, max ms).
        /// </summary>
        public ListView ListView
        {
            get { return _listView; }
        }

        void OnRefreshTimerTick(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Rebuilds the rows from TimerManager.Timers.
        /// </summary>
        public void RefreshList()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            _listView.BeginUpdate();
            try
            {
                _listView.Items.Clear();
                foreach (TimerInfo info in TimerManager.Timers)
                {
                    ListViewItem item = new ListViewItem(info.Name ?? string.Empty);
                    item.SubItems.Add(info.Interval.ToString(culture));
                    item.SubItems.Add(info.Enabled ? "да" : "нет");
                    item.SubItems.Add(info.TickCount.ToString(culture));
                    item.SubItems.Add(info.TotalTime.TotalMilliseconds.ToString("0.0", culture));
                    item.SubItems.Add(info.MaxTime.TotalMilliseconds.ToString("0.0", culture));
                    _listView.Items.Add(item);
                }
            }
            finally
            {
                _listView.EndUpdate();
            }
        }

        /// <summary>
        /// Stops the refresh timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _refreshTimer.Stop();
                _refreshTimer.Tick -= new EventHandler(OnRefreshTimerTick);
                _refreshTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Form listing the threads of the process.
    /// </summary>
    public class ThreadMonitoringForm : Form
    {
        static ThreadMonitoringForm _form;
        readonly ListView _listView;
        readonly Button _refreshButton;

        /// <summary>
        /// Shows the thread monitoring form; if it is already open, only activates it.
        /// </summary>
        /// <returns>The form.</returns>
        public static ThreadMonitoringForm ShowForm()
        {
            SingleForm.Show(ref _form).RefreshList();
            return _form;
        }

        /// <summary>
        /// Builds the form and fills the list.
        /// </summary>
        public ThreadMonitoringForm()
        {
            Text = "Мониторинг потоков";
            ClientSize = new Size(620, 320);
            StartPosition = FormStartPosition.CenterScreen;

            _listView = new ListView();
            _listView.Name = "listView_Threads";
            _listView.Dock = DockStyle.Fill;
            _listView.View = View.Details;
            _listView.FullRowSelect = true;
            _listView.GridLines = true;
            _listView.Columns.Add("Id", 80, HorizontalAlignment.Right);
            _listView.Columns.Add("Имя", 120, HorizontalAlignment.Left);
            _listView.Columns.Add("Состояние", 120, HorizontalAlignment.Left);
            _listView.Columns.Add("Приоритет", 120, HorizontalAlignment.Left);
            _listView.Columns.Add("Процессорное время", 150, HorizontalAlignment.Right);

            Panel panel = new Panel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 36;

            _refreshButton = new Button();
            _refreshButton.Name = "button_Refresh";
            _refreshButton.Text = "Обновить";
            _refreshButton.Location = new Point(8, 6);
            _refreshButton.Size = new Size(90, 24);
            _refreshButton.Click += new EventHandler(OnRefreshClick);
            panel.Controls.Add(_refreshButton);

            Controls.Add(_listView);
            Controls.Add(panel);

            RefreshList();
        }

        /// <summary>
        /// The list of threads (id, name, state, priority, total processor time).
        /// </summary>
        public ListView ListView
        {
            get { return _listView; }
        }

        void OnRefreshClick(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Rebuilds the rows from Process.GetCurrentProcess().Threads; a value the runtime cannot
        /// give is shown as «н/д». Where the runtime gives no thread figures at all (Mono on
        /// Linux) and /proc/self/task exists, the rows are read from there.
        /// </summary>
        public void RefreshList()
        {
            _listView.BeginUpdate();
            try
            {
                _listView.Items.Clear();
                if (!FillFromProcess() && Directory.Exists(ProcTaskDir))
                    FillFromProc();
            }
            finally
            {
                _listView.EndUpdate();
            }
        }

        const string ProcTaskDir = "/proc/self/task";

        /// <summary>
        /// Adds a row per ProcessThread; false when the ids cannot be read.
        /// </summary>
        bool FillFromProcess()
        {
            ProcessThreadCollection threads;
            try
            {
                using (Process process = Process.GetCurrentProcess())
                    threads = process.Threads;
            }
            catch (Exception)
            {
                return false;
            }
            List<ListViewItem> items = new List<ListViewItem>();
            foreach (ProcessThread thread in threads)
            {
                string id = Read(delegate { return thread.Id.ToString(CultureInfo.CurrentCulture); });
                if (id == NotAvailable)
                    return false;
                ListViewItem item = new ListViewItem(id);
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(Read(delegate { return thread.ThreadState.ToString(); }));
                item.SubItems.Add(Read(delegate { return thread.PriorityLevel.ToString(); }));
                item.SubItems.Add(Read(delegate { return thread.TotalProcessorTime.ToString(); }));
                items.Add(item);
            }
            _listView.Items.AddRange(items.ToArray());
            return items.Count > 0;
        }

        /// <summary>
        /// Adds a row per /proc/self/task/&lt;tid&gt;/stat: id, name, state, nice, utime + stime.
        /// </summary>
        void FillFromProc()
        {
            foreach (string dir in Directory.GetDirectories(ProcTaskDir))
            {
                string stat = Read(delegate { return File.ReadAllText(Path.Combine(dir, "stat")); });
                int open = stat.IndexOf('(');
                int close = stat.LastIndexOf(')');
                if (open < 0 || close < open)
                    continue;
                // Fields after the name: [0] state, [11] utime, [12] stime, [16] nice.
                string[] fields = stat.Substring(close + 1).Trim().Split(' ');
                ListViewItem item = new ListViewItem(Path.GetFileName(dir));
                item.SubItems.Add(stat.Substring(open + 1, close - open - 1));
                item.SubItems.Add(fields.Length > 0 ? ProcState(fields[0]) : NotAvailable);
                item.SubItems.Add(fields.Length > 16 ? "nice " + fields[16] : NotAvailable);
                item.SubItems.Add(Read(delegate
                {
                    double ticks = double.Parse(fields[11], CultureInfo.InvariantCulture)
                        + double.Parse(fields[12], CultureInfo.InvariantCulture);
                    return TimeSpan.FromSeconds(ticks / 100.0).ToString();
                }));
                _listView.Items.Add(item);
            }
        }

        /// <summary>
        /// Name of a /proc thread state letter.
        /// </summary>
        static string ProcState(string letter)
        {
            switch (letter)
            {
                case "R": return "Running";
                case "S": return "Wait";
                case "D": return "Wait (disk)";
                case "T":
                case "t": return "Stopped";
                case "Z":
                case "X": return "Terminated";
                default: return letter;
            }
        }

        const string NotAvailable = "н/д";

        /// <summary>
        /// Reads one figure; what throws becomes «н/д».
        /// </summary>
        static string Read(Func<string> reader)
        {
            try
            {
                return reader();
            }
            catch (Exception)
            {
                return NotAvailable;
            }
        }
    }
}
