/*
 * Writes timestamped lines to a per-run text log when AppSettings.Log is on. LogMessage does no
 * formatting or disk work itself, so the caller never waits on the disk. It queues a work item on
 * the thread pool, and that item takes a shared lock, opens the file, writes one formatted line
 * and closes it. Pool items may run in any order, so entries can land in the file out of call
 * order.
 */
using System;
using System.Linq;
using MediaBrowserWS.Code;
using System.IO;
using MediaBrowserWS.Service;
using System.Threading;

namespace MediaBrowserWS.Logging
{
    public class Logger
    {
        /// <summary>
        /// Resolved once, when the type is first used, from the web-service folder in AppSettings.
        /// </summary>
        private static string LogDir = Path.Combine(AppSettings.MediaBrowserWsDirectory.FullName,"Log");
        /// <summary>
        /// Shared by every queued work item, so only one at a time opens and writes the file, which
        /// is opened with FileShare.None.
        /// </summary>
        private static readonly Object LockObject = new Object();

        private static Logger _instance = null;
        public static Logger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Logger();
                }
                return _instance;
            }
        }

        public void LogMessage(string message, params object[] stringFormatArgs)
        {
            if (AppSettings.Log)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                    {
                        lock (LockObject)
                        {
                            // The name comes from the application start time in yyyyMMddHHmm form,
                            // so each run writes one file, and runs started in the same minute
                            // share it.
                            FileInfo log = new FileInfo(Path.Combine(LogDir, AppSettings.ApplicationStartTime.ToString("yyyyMMddHHmm") + ".txt"));
                            log.Directory.EnsureDirectoryExistance();

                            StreamWriter writer;
                            try
                            {
                                if (File.Exists(log.FullName))
                                {
                                    writer = new StreamWriter(new FileStream(log.FullName, FileMode.Append, FileAccess.Write, FileShare.None));
                                }
                                else
                                {
                                    writer = new StreamWriter(new FileStream(log.FullName, FileMode.CreateNew, FileAccess.Write, FileShare.None)); 
                                }
                            }
                            catch (Exception)
                            {
                                // The entry is dropped: a throw on a pool thread would end the process.
                                return;
                            }
                            try
                            {
                                // The timestamp is taken when the work item runs, not when
                                // LogMessage was called.
                                writer.WriteLine(DateTime.Now.ToString() + ": " + String.Format(message, stringFormatArgs));
                            }
                            catch (FormatException)
                            {
                                // message is not a valid composite format string for its arguments,
                                // e.g. an exception message with braces: it is written as it is.
                                writer.WriteLine(DateTime.Now.ToString() + ": " + message);
                            }
                            writer.Flush();
                            writer.Close();
                        }
                    }
                );
            }
        }



    }
}
