/*
 * Appends text to a log file through one lazily created shared instance, writing only when
 * WorkLoggingEnabled is true. Callers must set WorkLogPath and turn logging on before WorkLogEvent
 * writes anything. Each call opens the file, writes, flushes and closes it, so no file handle
 * stays open between calls.
 */
using System.IO;

namespace DiagnoseFramework.DiagObjects
{
    public class WorkLog
    {

        private StreamWriter logWriter;
        private bool workLoggingEnabled;
        private string workLogPath;

        public bool WorkLoggingEnabled
        {
            get
            {
                return workLoggingEnabled;
            }
            set
            {
                workLoggingEnabled = value;
            }
        }

        public string WorkLogPath
        {
            get
            {
                return workLogPath;
            }
            set
            {
                workLogPath = value;
            }
        }

        #region Singleton Pattern
        private WorkLog()
        {
        }

        /// <summary>
        /// The volatile field together with the lock and second null check lets concurrent first
        /// callers share one instance instead of each creating their own.
        /// </summary>
        private static volatile WorkLog instance;
        private static object syncRoot = new object();

        public static WorkLog Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WorkLog();
                    }
                }

                return instance;
            }
        }
        #endregion

        public void WorkLogEvent(string data)
        {
            if (WorkLoggingEnabled)
            {

                // Any failure, such as a null path, a missing folder or a locked file, is
                // swallowed, so logging never throws to the caller and the text is lost.
                try
                {
                    using (StreamWriter writer = File.AppendText(WorkLogPath))
                    {
                        logWriter = writer;
                        // The data is written as given, with no newline or timestamp added.
                        logWriter.Write(data);
                        logWriter.Flush();
                        logWriter.Close();
                    }
                }
                catch
                {

                }
            }
        }
    }
}
