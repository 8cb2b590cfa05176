/*
 * Stand-in for the SimpleLogger library, which no package registry serves: only the members that
 * 035's LogHelper calls. Logger.Log writes one dated line through every handler added to
 * LoggerHandlerManager; FileLoggerHandler appends it to <directory>/<fileName>_<yyyyMMdd>.log.
 * Debug logging is off until DebugOn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimpleLogger.Logging;

namespace SimpleLogger
{
    public static class Logger
    {
        public static bool _isTurnedDebug;
        public static readonly LogPublisher LoggerHandlerManager = new LogPublisher();

        public static void DebugOn() { _isTurnedDebug = true; }
        public static void DebugOff() { _isTurnedDebug = false; }

        public static void Log(string message)
        {
            LoggerHandlerManager.Publish(new LogMessage(DateTime.Now, null, message));
        }

        public static void Log<TClass>(string message) where TClass : class
        {
            LoggerHandlerManager.Publish(new LogMessage(DateTime.Now, typeof(TClass).Name, message));
        }
    }
}

namespace SimpleLogger.Logging
{
    public class LogMessage
    {
        public DateTime DateTime;
        public string CallingClass;
        public string Text;

        public LogMessage(DateTime dateTime, string callingClass, string text)
        {
            DateTime = dateTime;
            CallingClass = callingClass;
            Text = text;
        }

        public override string ToString()
        {
            return DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + (CallingClass == null ? "" : " [" + CallingClass + "]") + ": " + Text;
        }
    }

    public interface ILoggerHandler
    {
        void Publish(LogMessage logMessage);
    }

    public class LogPublisher
    {
        private readonly List<ILoggerHandler> handlers = new List<ILoggerHandler>();

        public void AddHandler(ILoggerHandler handler) { handlers.Add(handler); }
        public void ClearHandler() { handlers.Clear(); }

        public void Publish(LogMessage logMessage)
        {
            foreach (ILoggerHandler handler in handlers) handler.Publish(logMessage);
        }
    }
}

namespace SimpleLogger.Logging.Handlers
{
    public class FileLoggerHandler : ILoggerHandler
    {
        private readonly string fileName;
        private readonly string directory;

        public FileLoggerHandler(string fileName, string directory)
        {
            this.fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            this.directory = directory;
        }

        public void Publish(LogMessage logMessage)
        {
            string path = Path.Combine(directory, fileName + "_" + logMessage.DateTime.ToString("yyyyMMdd") + ".log");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, logMessage + Environment.NewLine, Encoding.UTF8);
        }
    }
}
