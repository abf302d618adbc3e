/*
 * Appends text lines to an activity log file in the sync report directory and keeps, in memory,
 * each entry whose report type is not GeneralInfo. AddLogText is the entry point. It serializes
 * writes through one static mutex, waiting up to three seconds for it, and creates the file on
 * first use or after the file disappears. When a write fails, it resets the file's attributes and
 * retries itself up to MAXRETRYS times. CreateLogFile moves a file larger than 100000 bytes to a
 * backup name before a new file is created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.SyncManger
{
    internal class LogFile
    {
        public static string LogFileName => m_LogFileName;
        /// <summary>
        /// Only entries logged with a report type other than GeneralInfo land here, and this class
        /// never clears the list.
        /// </summary>
        public static List<ActivityItem> Activities => m_Activities;
        /// <summary>
        /// Stays empty until CreateLogFile sets it to the GetSyncReportDir path plus the log file
        /// name.
        /// </summary>
        private static string m_LogFileName = "";
        private static readonly List<ActivityItem> m_Activities = new List<ActivityItem>();
        private const int MAXRETRYS = 4;
        private const string PC_ACTIVITYLOG_LOCATION = @"ActivityLog.txt";
        private const string PC_ACTIVITYLOG_BACKUP_LOCATION = @"ActivityLogOld.txt";
        /// <summary>
        /// Created lazily by whichever method needs it first; it is unnamed, so it orders callers
        /// inside this process only.
        /// </summary>
        private static Mutex m_LogMutex;
        /// <summary>
        /// Counts consecutive retries for the current text; it returns to zero after a successful
        /// write.
        /// </summary>
        private static int m_RetryCounter;
        /// <summary>
        /// Counts every failure since start and is never reset here.
        /// </summary>
        private static int m_LogFileProblem;

        /// <summary>
        /// Only static members are used, so the private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private LogFile()
        { }

        /// <summary>
        /// Entries logged through this overload go to the file only and are never added to
        /// Activities.
        /// </summary>
        public static void AddLogText(string text)
        {
            AddLogText(text, ReportType.GeneralInfo);
        }

        public static void AddLogText(string text, ReportType reportType)
        {
            // Records whether this call holds the mutex, so the catch block releases it only if it
            // was acquired and not already released.
            var owned = false;
            try
            {
                // The entry is recorded in memory before any file work, so it is kept even if the
                // write below fails.
                if (reportType != ReportType.GeneralInfo)
                {
                    m_Activities.Add(new ActivityItem(text, reportType));
                }

                // asynchronous method calls are a problem
                if (m_LogMutex == null)
                {
                    m_LogMutex = new Mutex();
                }

                // If the three-second wait times out, owned stays false, the write goes ahead
                // without the lock, and no release is attempted.
                owned = m_LogMutex.WaitOne(3000, true);

                // Covers both first use, when no name is set yet, and a file removed since then,
                // such as after a rollover.
                if (string.IsNullOrEmpty(m_LogFileName) || !File.Exists(m_LogFileName))
                {
                    CreateLogFile();
                }

                using (var writer = File.AppendText(m_LogFileName))
                {
                    writer.WriteLine(text);
                    writer.Close();
                    // A successful write ends any retry sequence.
                    m_RetryCounter = 0;
                    if (owned)
                    {
                        owned = false;
                        m_LogMutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_LogMutex != null && owned)
                {
                    m_LogMutex.ReleaseMutex();
                }

                m_LogFileProblem++;
                if (m_RetryCounter < MAXRETRYS)
                {
                    try
                    {
                        if (File.Exists(m_LogFileName))
                        {
                            var info = new FileInfo(m_LogFileName);
                            // Resets attributes such as read-only that could have made the append
                            // fail.
                            info.Attributes = FileAttributes.Normal;
                        }

                        m_RetryCounter++;
                        // The retry goes through the GeneralInfo overload, so the text is not
                        // added to Activities a second time.
                        AddLogText(text);
                    }
                    catch { }
                }
                else
                {
                    // With MAXRETRYS at 4, a text that keeps failing is tried five times: the
                    // first call plus four retries. By then m_LogFileProblem is at least 5, so
                    // this returns.
                    if (m_LogFileProblem > MAXRETRYS) return;

                    MessageBox.Show(String.Format("A problem with SyncReports logfile has been detected,\r\nplease press 'OK' to contine.\r\nDetails:\r\n{0}\r\n",
                        "SyncReports.exe AddLogText exception: " + ex.Message), "SyncReport FieldTest");
                    m_RetryCounter = 0;
                }
            }
        }

        /// <summary>
        /// Sets m_LogFileName and makes sure the file exists. A file over 100000 bytes first gets a
        /// closing banner, is copied over any earlier backup, and is deleted.
        /// </summary>
        private static void CreateLogFile()
        {
            var dir = GetSyncReportDir();
            m_LogFileName = dir + PC_ACTIVITYLOG_LOCATION;

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            else
            {
                if (File.Exists(m_LogFileName))
                {
                    var fileInfo = new FileInfo(m_LogFileName);
                    if (fileInfo.Length > 100000)
                    {
                        AddStartEndText(new[]
                        {
                            "--------------------------------------------",
                            "------------End SyncReport Logfile--------------",
                            "-------Closed at: " + DateTime.Now + "--------",
                            "--------------------------------------------"
                        });
                        File.Copy(m_LogFileName, dir + PC_ACTIVITYLOG_BACKUP_LOCATION, true);
                        File.Delete(m_LogFileName);
                    }
                }
            }

            // Reached both for a missing file and after the rollover above has deleted it.
            if (!File.Exists(m_LogFileName))
            {
                var owned = false;
                try
                {
                    if (m_LogMutex == null)
                    {
                        m_LogMutex = new Mutex();
                    }
                    owned = m_LogMutex.WaitOne(3000, true);
                    using (var writer = File.AppendText(m_LogFileName))
                    {
                        AddStartEndText(new[]
                        {
                            "--------------------------------------------",
                            "------------SyncReport Logfile--------------",
                            "-------Created at: " + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "--------",
                            "--------------------------------------------"
                        });
                        writer.Close();
                        if (owned)
                        {
                            owned = false;
                            m_LogMutex.ReleaseMutex();
                        }
                        var info = new FileInfo(m_LogFileName);
                        info.Attributes = FileAttributes.Normal;
                    }
                }
                catch
                {
                    if (m_LogMutex != null && owned)
                    {
                        m_LogMutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Appends each banner line under the mutex, then copies the log over the backup name and
        /// deletes it. Failures are swallowed once the mutex is released.
        /// </summary>
        private static void AddStartEndText(string[] texts)
        {
            var owned = false;
            try
            {
                if (m_LogMutex == null)
                {
                    m_LogMutex = new Mutex();
                }
                owned = m_LogMutex.WaitOne(3000, true);
                using (var writer = File.AppendText(m_LogFileName))
                {
                    foreach (var s in texts)
                    {
                        writer.WriteLine(s);
                    }

                    File.Copy(m_LogFileName, GetSyncReportDir() + PC_ACTIVITYLOG_BACKUP_LOCATION, true);
                    File.Delete(m_LogFileName);

                    writer.Close();
                    if (owned)
                    {
                        owned = false;
                        m_LogMutex.ReleaseMutex();
                    }
                }
            }
            catch
            {
                if (m_LogMutex != null && owned)
                {
                    m_LogMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Returns the SyncManger data path with a backslash appended, creating the directory if it
        /// is missing; callers append file names to it directly.
        /// </summary>
        public static string GetSyncReportDir()
        {
            var path = SyncManger.m_PowerSpecDataPath;
            path += @"\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }
    }

    /// <summary>
    /// Pairs a logged text with its report type for the in-memory Activities list.
    /// </summary>
    internal class ActivityItem
    {
        #region Properties

        public ReportType ReportType
        {
            get
            {
                return m_ReportType;
            }
            set
            {
                m_ReportType = value;
            }
        }
        public string Activity
        {
            get
            {
                return m_Activity;
            }
            set
            {
                m_Activity = value;
            }
        }

        #endregion Properties

        #region Member Variables

        private ReportType m_ReportType;
        private string m_Activity;

        #endregion Member Variables

        #region Methods

        public ActivityItem(string activity, ReportType reportType)
        {
            m_ReportType = reportType;
            m_Activity = activity;
        }

        #endregion Methods
    }
}
