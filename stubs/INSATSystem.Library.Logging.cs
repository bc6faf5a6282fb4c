// Stand-in for INSATSystem.Library.Logging (part of the INSATSystem.Library utility library):
// Logger, which enables logging of System.Diagnostics.Trace to a file, keeps the in-memory trace
// log that PrilaNo.Diagnostics.TraceHlp writes to, and shows it in the trace form.
// Written from the callers in src/, only the members they use plus what TraceHlp needs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using INSATSystem.Library.GUI;

namespace INSATSystem.Library.Logging
{
    /// <summary>
    /// Trace log: the log file, the in-memory log and the trace form.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Most entries the in-memory log keeps (older ones are dropped).
        /// </summary>
        public const int MaxLines = 200;

        static readonly object _sync = new object();
        static readonly Queue<string> _lines = new Queue<string>();
        static long _writtenCount;
        static TextWriterTraceListener _fileListener;
        static TraceForm _traceForm;

        /// <summary>
        /// Adds a TextWriterTraceListener writing to a log file in the temp folder (named after
        /// the application domain) and sets Trace.AutoFlush. A second call does nothing.
        /// </summary>
        public static void EnableLogging()
        {
            lock (_sync)
            {
                if (_fileListener != null)
                    return;
                string baseName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
                if (StringHlp.IsEmpty(baseName))
                    baseName = "trace";
                string fileName = Path.Combine(Path.GetTempPath(), baseName + ".log");
                _fileListener = new TextWriterTraceListener(fileName, "INSATSystem.Library.Logging.Logger");
                Trace.Listeners.Add(_fileListener);
                Trace.AutoFlush = true;
            }
        }

        /// <summary>
        /// Appends an entry to the in-memory log (thread-safe; keeps the last MaxLines entries).
        /// </summary>
        /// <param name="line">Строка трассировки.</param>
        public static void Write(string line)
        {
            lock (_sync)
            {
                _lines.Enqueue(line ?? string.Empty);
                while (_lines.Count > MaxLines)
                    _lines.Dequeue();
                _writtenCount++;
            }
        }

        /// <summary>
        /// The in-memory log as text, one entry per line.
        /// </summary>
        public static string Text
        {
            get
            {
                lock (_sync)
                    return string.Join(Environment.NewLine, _lines.ToArray());
            }
        }

        /// <summary>
        /// Number of entries written since start (grows on every Write, also past MaxLines).
        /// </summary>
        public static long WrittenCount
        {
            get
            {
                lock (_sync)
                    return _writtenCount;
            }
        }

        /// <summary>
        /// Shows the trace form; if it is already open, only activates it.
        /// </summary>
        /// <returns>The form.</returns>
        public static Form ShowTraceForm()
        {
            return SingleForm.Show(ref _traceForm);
        }

        /// <summary>
        /// Form with the in-memory log in a read-only text box, updated as lines come.
        /// </summary>
        class TraceForm : Form
        {
            readonly TextBox _textBox;
            readonly System.Windows.Forms.Timer _refreshTimer = new System.Windows.Forms.Timer();
            long _shownCount = -1;

            public TraceForm()
            {
                Text = "Трассировка";
                ClientSize = new Size(700, 400);
                StartPosition = FormStartPosition.CenterScreen;

                _textBox = new TextBox();
                _textBox.Name = "textBox_Trace";
                _textBox.Multiline = true;
                _textBox.ReadOnly = true;
                _textBox.WordWrap = false;
                _textBox.ScrollBars = ScrollBars.Both;
                _textBox.Dock = DockStyle.Fill;
                _textBox.Font = new Font(FontFamily.GenericMonospace, 9f);
                Controls.Add(_textBox);

                RefreshText();
                // Polled from the UI thread, so writers on other threads never touch the form.
                _refreshTimer.Interval = 250;
                _refreshTimer.Tick += new EventHandler(OnRefreshTimerTick);
                _refreshTimer.Start();
            }

            void OnRefreshTimerTick(object sender, EventArgs e)
            {
                RefreshText();
            }

            /// <summary>
            /// Reloads the text when new entries were written, keeping the end in view.
            /// </summary>
            void RefreshText()
            {
                long count = WrittenCount;
                if (count == _shownCount)
                    return;
                _shownCount = count;
                string text = Logger.Text;
                _textBox.Text = text.Length == 0 ? text : text + Environment.NewLine;
                _textBox.SelectionStart = _textBox.TextLength;
                _textBox.ScrollToCaret();
            }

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
    }
}
