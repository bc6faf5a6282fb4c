// Stand-in for the PrilaNo.Diagnostics library (also known as SoftTech.Diagnostics): TraceHlp,
// which writes time-stamped lines to System.Diagnostics.Trace and to the in-memory log of
// INSATSystem.Library.Logging.Logger (shown by the trace form).
// Written from the callers in src/, only the members they use.
// Hazard: no type named Logger may live here (MainForm imports this namespace and
// INSATSystem.Library.Logging).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace PrilaNo.Diagnostics
{
    /// <summary>
    /// Writes diagnostic lines (time + text) to Trace and to the trace form's log.
    /// </summary>
    public static class TraceHlp
    {
        /// <summary>
        /// Writes the exception (type, message and stack trace).
        /// </summary>
        /// <param name="ex">Исключение.</param>
        public static void WriteException(Exception ex)
        {
            WriteLine(ex == null ? "Exception: null" : ex.ToString());
        }

        /// <summary>
        /// Writes the arguments on one line, separated by "; " (null is written as "null").
        /// </summary>
        /// <param name="args">Аргументы.</param>
        public static void WriteArgs(params object[] args)
        {
            StringBuilder text = new StringBuilder();
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (i > 0)
                        text.Append("; ");
                    text.Append(args[i] == null ? "null" : Convert.ToString(args[i], CultureInfo.CurrentCulture));
                }
            }
            WriteLine(text.ToString());
        }

        /// <summary>
        /// Prefixes the time and writes the line to Trace and to the in-memory log.
        /// </summary>
        static void WriteLine(string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + text;
            Trace.WriteLine(line);
            INSATSystem.Library.Logging.Logger.Write(line);
        }
    }
}
