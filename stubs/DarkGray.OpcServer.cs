// Stand-in for the DarkGray OPC server toolkit parts the GUI uses: namespace DarkGray.OpcServer
// (ILogger, LoggerMessage, LoggerFrame and ServerLogger, the server's message and exchange-frame
// log) and namespace DarkGray (IToolkitFeatures, ToolkitBuildKind).
// Written from the callers in src/, only the members they use plus what the engine stand-in needs
// to fill the log.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace DarkGray.OpcServer
{
    /// <summary>
    /// The server's log of messages and exchange frames.
    /// </summary>
    public interface ILogger
    {
        /// <summary>Id of the last message added (0 before the first).</summary>
        long MessageAddedLastId { get; }

        /// <summary>The kept messages with Id greater than lastId (-1 = all), oldest first.</summary>
        LoggerMessage[] GetNewMessages(long lastId);

        /// <summary>The kept frames with Time later than since (DateTime.MinValue = all), oldest first.</summary>
        LoggerFrame[] GetNewFrames(DateTime since);

        /// <summary>Message count above which the oldest messages are dropped.</summary>
        int MessagesMaximum { get; }

        /// <summary>Message count left after dropping.</summary>
        int MessagesMinimum { get; }

        /// <summary>Removes all messages (ids keep growing).</summary>
        void ClearMessages();
    }

    /// <summary>
    /// A message of the server log (the messages grid shows Id, Time, Message).
    /// </summary>
    public class LoggerMessage
    {
        readonly long _id;
        readonly DateTime _time;
        readonly string _message;

        /// <summary>
        /// Creates the message.
        /// </summary>
        public LoggerMessage(long id, DateTime time, string message)
        {
            _id = id;
            _time = time;
            _message = message;
        }

        /// <summary>Number of the message (grows from 1).</summary>
        public long Id
        {
            get { return _id; }
        }

        /// <summary>Time the message was added.</summary>
        public DateTime Time
        {
            get { return _time; }
        }

        /// <summary>Text of the message.</summary>
        public string Message
        {
            get { return _message; }
        }
    }

    /// <summary>
    /// An exchange frame with a device (the frames grid shows Id, Time, Source, Direction, Data).
    /// </summary>
    public class LoggerFrame
    {
        /// <summary>Direction of a request sent to the device.</summary>
        public const string Request = "->";

        /// <summary>Direction of an answer from the device.</summary>
        public const string Answer = "<-";

        readonly long _id;
        readonly DateTime _time;
        readonly string _source;
        readonly string _direction;
        readonly string _data;

        /// <summary>
        /// Creates the frame.
        /// </summary>
        public LoggerFrame(long id, DateTime time, string source, string direction, string data)
        {
            _id = id;
            _time = time;
            _source = source;
            _direction = direction;
            _data = data;
        }

        /// <summary>Number of the frame (grows from 1).</summary>
        public long Id
        {
            get { return _id; }
        }

        /// <summary>Time of the frame.</summary>
        public DateTime Time
        {
            get { return _time; }
        }

        /// <summary>Device name.</summary>
        public string Source
        {
            get { return _source; }
        }

        /// <summary>"->" request, "&lt;-" answer.</summary>
        public string Direction
        {
            get { return _direction; }
        }

        /// <summary>Content of the frame.</summary>
        public string Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Time, source, direction and data on one line. Not a grid column ([Browsable(false)]).
        /// </summary>
        [Browsable(false)]
        public string FullString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}",
                    _time, _source, _direction, _data);
            }
        }
    }

    /// <summary>
    /// The server's logger: keeps messages and frames, thread-safe.
    /// </summary>
    public class ServerLogger : ILogger
    {
        /// <summary>Most frames kept (older ones are dropped).</summary>
        public const int FramesMaximum = 1000;

        readonly object _sync = new object();
        readonly List<LoggerMessage> _messages = new List<LoggerMessage>();
        readonly List<LoggerFrame> _frames = new List<LoggerFrame>();
        readonly int _messagesMaximum;
        readonly int _messagesMinimum;
        long _lastMessageId;
        long _lastFrameId;

        /// <summary>
        /// Creates the logger. Above messagesMaximum messages the oldest are dropped down to
        /// messagesMinimum (0 or more than the maximum: down to the maximum); 0 = no limit.
        /// </summary>
        public ServerLogger(int messagesMaximum, int messagesMinimum)
        {
            _messagesMaximum = messagesMaximum;
            _messagesMinimum = messagesMinimum;
        }

        /// <summary>
        /// Adds a message stamped with the current time; returns its id.
        /// </summary>
        public long AddMessage(string text)
        {
            lock (_sync)
            {
                _lastMessageId++;
                _messages.Add(new LoggerMessage(_lastMessageId, DateTime.Now, text));
                if (_messagesMaximum > 0 && _messages.Count > _messagesMaximum)
                {
                    int keep = (_messagesMinimum > 0 && _messagesMinimum <= _messagesMaximum)
                        ? _messagesMinimum : _messagesMaximum;
                    _messages.RemoveRange(0, _messages.Count - keep);
                }
                return _lastMessageId;
            }
        }

        /// <summary>
        /// Adds a frame stamped with the current time.
        /// </summary>
        /// <param name="source">Имя устройства.</param>
        /// <param name="direction">LoggerFrame.Request или LoggerFrame.Answer.</param>
        /// <param name="data">Содержимое кадра.</param>
        public void AddFrame(string source, string direction, string data)
        {
            lock (_sync)
            {
                _lastFrameId++;
                _frames.Add(new LoggerFrame(_lastFrameId, DateTime.Now, source, direction, data));
                if (_frames.Count > FramesMaximum)
                    _frames.RemoveRange(0, _frames.Count - FramesMaximum);
            }
        }

        /// <summary>Id of the last message added (0 before the first).</summary>
        public long MessageAddedLastId
        {
            get
            {
                lock (_sync)
                    return _lastMessageId;
            }
        }

        /// <summary>The kept messages with Id greater than lastId (-1 = all), oldest first.</summary>
        public LoggerMessage[] GetNewMessages(long lastId)
        {
            lock (_sync)
                return _messages.FindAll(delegate(LoggerMessage m) { return m.Id > lastId; }).ToArray();
        }

        /// <summary>The kept frames with Time later than since (DateTime.MinValue = all), oldest first.</summary>
        public LoggerFrame[] GetNewFrames(DateTime since)
        {
            lock (_sync)
                return _frames.FindAll(delegate(LoggerFrame f) { return f.Time > since; }).ToArray();
        }

        /// <summary>Message count above which the oldest messages are dropped.</summary>
        public int MessagesMaximum
        {
            get { return _messagesMaximum; }
        }

        /// <summary>Message count left after dropping.</summary>
        public int MessagesMinimum
        {
            get { return _messagesMinimum; }
        }

        /// <summary>Removes all messages (ids keep growing).</summary>
        public void ClearMessages()
        {
            lock (_sync)
                _messages.Clear();
        }
    }
}

namespace DarkGray
{
    /// <summary>
    /// Kind of toolkit build.
    /// </summary>
    public enum ToolkitBuildKind
    {
        /// <summary>Demo build (limited).</summary>
        Demo,

        /// <summary>Full build.</summary>
        Full
    }

    /// <summary>
    /// Features of the toolkit build.
    /// </summary>
    public interface IToolkitFeatures
    {
        /// <summary>Kind of the build.</summary>
        ToolkitBuildKind ToolkitBuildKind { get; }
    }
}
