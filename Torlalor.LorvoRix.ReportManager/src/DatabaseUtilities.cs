/*
 * Copies the PowerSpec_User_Data.sdf database from ReportManager.PowerSpecDataPath into a Backup
 * subfolder, naming the copy with today's month, day and year. Before copying, it prunes old
 * backups by parsing each name back into a date and deleting the earliest one. Any exception is
 * logged and written to the log file, not rethrown to the caller.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    #region using
    using System;
    using System.IO;
    using System.Windows;
    using Torlalor.LorvoRix.Common.Logging;
    using Logger = Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger;
    #endregion using

    public class DatabaseUtilities
    {
        public DatabaseUtilities()
        {
        }

        /// <summary>
        /// Backup PowerSpec user data database.
        /// </summary>
        public void BackupDatabase()
        {
            string basePath = ReportManager.PowerSpecDataPath + "\\";
            string dbName = "PowerSpec_User_Data";
            string ext = ".sdf";

            try
            {
                if (!Directory.Exists(basePath + "Backup"))
                {
                    Directory.CreateDirectory(basePath + "Backup");
                }
                //Delete old backup files.
                DirectoryInfo dir = new DirectoryInfo(basePath + "Backup" + "\\");
                FileInfo[] files = dir.GetFiles("*" + ext);

                // At most one file is deleted per call, so ten existing backups drop to nine and
                // the new copy brings the count back to ten.
                if (files.Length >= 10)
                {
                    DateTime tempDate = DateTime.Now;
                    string fileToDelete = string.Empty;
                    foreach (FileInfo file in files)
                    {
                        // The text after the first hyphen, without .sdf, is split on underscores,
                        // giving month, day and year in that order.
                        string[] dateString = file.Name.Substring(file.Name.IndexOf('-') + 1).Replace(ext, "").Split('_');

                        // Index 2 is the year, 0 the month and 1 the day, matching the name built
                        // when the backup was written.
                        DateTime creationDate = new DateTime(Convert.ToInt32(dateString[2]), Convert.ToInt32(dateString[0]), Convert.ToInt32(dateString[1]));

                        // tempDate starts at now, so the loop keeps the earliest date before now;
                        // on equal dates the first file found is kept.
                        if (DateTime.Compare(tempDate, creationDate) > 0)
                        {
                            tempDate = creationDate;
                            fileToDelete = file.FullName;
                        }
                    }

                    if (File.Exists(fileToDelete))
                    {
                        File.Delete(fileToDelete);
                    }
                }

                DateTime today = DateTime.Now;
                string destFile = string.Format("{0}Backup\\{1}-{2}_{3}_{4}{5}", basePath, dbName, today.Month, today.Day, today.Year,ext);
                // A backup from earlier the same day is removed first, because File.Copy without
                // overwrite throws when the target exists.
                if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }

                File.Copy(basePath + dbName + ext, destFile);
            }
            catch (Exception exp)
            {
                Logger.Log(LoggingLevels.ERROR, "ReportManager->BackupDatabase()->BackupDatabase caught an exception. Exp=" + exp.Message+exp.StackTrace);
                Logger.WriteLogToFile();
            }
        }
    }
}
