/*
 * Writes messages to files under a Log folder in the application's base directory through the
 * SimpleLogger library. The static constructor runs once before first use: it creates the lock,
 * passes LogPath and "Debug" to FileChangeDetect.Start, purges old .log files, and switches
 * SimpleLogger debug mode on if a Debug subfolder exists. Each call works on SimpleLogger's shared
 * handler list under one lock: it clears the list, adds a single FileLoggerHandler for the
 * requested file name, then logs, so output goes only to that file. Debug variants prefix the name
 * with Debug\ and write only while debug mode is on. Every exception is swallowed, so logging
 * never throws to callers.
 */
using System;
using System.IO;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class LogHelper
    {

        #region 字段..

        private static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "Log"; //日志文件的目录
        /// <summary>
        /// Serialises the clear/add/log sequence; without it two threads could swap handlers
        /// between each other's steps and write to the wrong file.
        /// </summary>
        private static readonly object Sync;//log文件操作锁

        #endregion

        #region 构造函数..
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static LogHelper()
        {
            Sync = new object();
            FileChangeDetect.Start(LogPath, "Debug");

            // Old logs are purged only here, once per process start, and debug mode is decided
            // only from whether the Debug folder exists at that moment.
            deleteLogFile(7);

            //制定是否记录debug日志
            if (Directory.Exists(LogPath + "//Debug"))
                SimpleLogger.Logger.DebugOn();
        }
        /// <summary>
        /// Scans LogPath and all subfolders, Debug included, for *.log files; a missing log
        /// directory makes GetFiles throw, which the outer catch absorbs, and a file that cannot be
        /// deleted is skipped without stopping the loop.
        /// </summary>
        private static void deleteLogFile(int days)
        {
            try
            {
                string[] logs = Directory.GetFiles(LogPath, "*.log", SearchOption.AllDirectories);
                foreach (string log in logs)
                {
                    var info = new FileInfo(log);
                    // Age is measured from creation time: with days = 7, a file created 8 days ago
                    // gives a time one day in the past, which is earlier than now, so it is
                    // deleted; one created 6 days ago is kept.
                    if (info.CreationTime.AddDays(days) < DateTime.Now)
                    {
                        try
                        {
                            File.Delete(log);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }
        #endregion

        #region 公共方法..
        public static void Log(string fileName, string message)
        {
            try
            {
                lock (Sync)
                {
                    // The handler list is reset on every call so that only one file handler is
                    // active; the file name can differ from call to call.
                    SimpleLogger.Logger.LoggerHandlerManager.ClearHandler();
                    SimpleLogger.Logger.LoggerHandlerManager.AddHandler(new SimpleLogger.Logging.Handlers.FileLoggerHandler(fileName, LogPath));
                    SimpleLogger.Logger.Log(message);
                }
            }
            catch { }
        }
        /// <summary>
        /// Same as Log, but passes TClass through to SimpleLogger's generic Log so the class type
        /// goes with the message.
        /// </summary>
        public static void Log<TClass>(string fileName, string message) where TClass : class
        {
            try
            {
                lock (Sync)
                {
                    SimpleLogger.Logger.LoggerHandlerManager.ClearHandler();
                    SimpleLogger.Logger.LoggerHandlerManager.AddHandler(new SimpleLogger.Logging.Handlers.FileLoggerHandler(fileName, LogPath));
                    SimpleLogger.Logger.Log<TClass>(message);
                }
            }
            catch { }
        }
        public static void Debug(string fileName, string message)
        {
            try
            {
                // The debug flag is read before the lock, so nothing is locked or created when
                // debug mode is off.
                if (SimpleLogger.Logger._isTurnedDebug)
                {
                    lock (Sync)
                    {
                        SimpleLogger.Logger.LoggerHandlerManager.ClearHandler();
                        // The "Debug\\" prefix puts debug output alongside the Debug subfolder the
                        // constructor checks, apart from normal logs.
                        SimpleLogger.Logger.LoggerHandlerManager.AddHandler(new SimpleLogger.Logging.Handlers.FileLoggerHandler("Debug\\" + fileName, LogPath));
                        SimpleLogger.Logger.Log(message);
                    }
                }
            }
            catch { }
        }
        public static void Debug<TClass>(string fileName, string message) where TClass : class
        {
            try
            {
                if (SimpleLogger.Logger._isTurnedDebug)
                {
                    lock (Sync)
                    {
                        SimpleLogger.Logger.LoggerHandlerManager.ClearHandler();
                        SimpleLogger.Logger.LoggerHandlerManager.AddHandler(new SimpleLogger.Logging.Handlers.FileLoggerHandler("Debug\\" + fileName, LogPath));
                        SimpleLogger.Logger.Log<TClass>(message);
                    }
                }
            }
            catch { }
        }
        #endregion
    }
}
