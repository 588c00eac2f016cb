/*
 * Appends timestamped messages to one log file per module, named "Info-<module>.log" in the log
 * directory. The constructor creates that directory if it is missing. A lock object owned by each
 * instance serializes the appends and truncations, but separate Logger instances do not share that
 * lock. Any I/O failure is silently ignored.
 */
using System;

using System.IO;

namespace ScanningFramework
{
    public class Logger
    {
        public enum MessageType : int { Debug = 1, Informational = 2, Warning = 3, RecoverableError = 4, CriticalError = 5 };

        private Object locker;
        /// <summary>
        /// This default is kept when the constructor receives null or an empty string.
        /// </summary>
        private string logDir = Path.Combine(".", "logs");

        public Logger(string logDir)
        {

            if (logDir != null && !logDir.Equals(""))
            {
                this.logDir = logDir;
            }

            // create logging directory if it doesn't exit
            if (!Directory.Exists(this.logDir))
                Directory.CreateDirectory(this.logDir);

            // object used to lock critical code section when
            // writing to the log file
            locker = new Object();
        }

        /// <summary>
        /// FileMode.Truncate needs the file to exist already, so for a module with no log yet the
        /// open fails, the exception is swallowed, and no file is created.
        /// </summary>
        public void clearLog(string moduleName)
        {
            lock (locker)
            {
                try
                {
                    // clear the current log by creating a new file with same name
                    FileStream fs = new FileStream(Path.Combine(logDir, "Info-" + moduleName + ".log"),
                        FileMode.Truncate, FileAccess.Write);
                    fs.Close();

                }
                catch { }
            }
        }

        public void logMessage(string moduleName, string value, MessageType messageType)
        {
            lock (locker)
            {
                try
                {
                    using FileStream fs = new FileStream(Path.Combine(logDir, "Info-" + moduleName + ".log"),
                        FileMode.Append, FileAccess.Write);
                    using StreamWriter sw = new StreamWriter(fs);
                    // Produces a line like "<short date> <short time> -- Module: scan: (type:
                    // Warning): text", with the date and time formatted by the current culture.
                    sw.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() +
                        " -- Module: " + moduleName + ": (type: " + messageType.ToString() + "): " + value);
                    sw.Flush();
                    sw.Close();
                    fs.Close();

                }
                catch { }
            }

        }

    }


}
