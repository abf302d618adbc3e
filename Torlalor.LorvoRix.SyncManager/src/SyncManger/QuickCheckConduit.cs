/*
 * Moves QuickCheck report files from a connected Windows CE device to a folder on the PC and keeps
 * an XML activity log of what happened. InitializeConduit must run first. It checks the device
 * registry for QuickCheck, picks the device store folder by device model, resolves the PC folder
 * and opens the log with one Date row for this session. CopyFromDevice then handles each device
 * file. A file new to the PC is copied as it is. A file the PC already has gets only the DATE
 * records whose TimeStamp it lacks, with their TRIP and FAULT rows, and the device file is then
 * deleted unless the report schema resource is missing. LogActivity records outcomes in the log,
 * WriteActivityLog saves and trims the log file, and Dispose saves it once more at the end.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;
using Torlalor.LorvoRix.RemoteDeviceManagement;

namespace Torlalor.LorvoRix.SyncManger
{
    public class QuickCheckConduit : IApplicationConduit, IDisposable
    {
        /// <summary>
        /// Trip values of the DATE record being merged. ParseTripFault resets and fills it, then
        /// CreateTripRecord copies it into the new TRIP row, so the two must run in that order for
        /// each record.
        /// </summary>
        private TRIP_PARAMETERS m_TripParameters;
        /// <summary>
        /// Folder on the device holding report files, which CopyFromDevice searches and empties.
        /// </summary>
        private string m_DevicefileStorage;

        /// <summary>
        /// Activity log, shaped by the ActivityLog.xsd resource and persisted as ActivityLog.xml in
        /// the PC store.
        /// </summary>
        private readonly DataSet m_LogDataset;
        /// <summary>
        /// Date row created for this session; LogActivity makes each new Log row its child.
        /// </summary>
        private DataRow m_DateRow;
        private IntPtr m_DeviceRegistryKey;
        /// <summary>
        /// Counts device files copied or merged; it grows across CopyFromDevice calls and is only
        /// ever incremented.
        /// </summary>
        private int m_QuickCheckReportCounter;
        private bool m_QuickCheckFound;
        /// <summary>
        /// Device folders per model: InitializeConduit picks the QC5200 or QC5600 one by device
        /// type and falls back to the QC5100 one for any other type.
        /// </summary>
        private const string QC5600DATASTOR = "\\eMMC\\Reports\\DataStore";
        private const string QC5200DATASTOR = "\\Program Files\\Torlalor\\QC5200\\DataStore";
        private const string QC5100DATASTOR = "\\Program Files\\Torlalor\\QC5100\\DataStore";

        EventHandler<ConduitStatusUpdateEventArgs> m_ConduitStatusUpdateEventHandler;

        /// <summary>
        /// PC folder for reports and the activity log. The first read while it is unset resolves it
        /// to the default QuickCheck folder plus \Reports, and later reads return the cached value.
        /// </summary>
        public string QuickCheckDataStore
        {
            get
            {
                if (String.IsNullOrEmpty(m_PCFileStorage))
                {
                    m_PCFileStorage = GetDefaultQuickCheckDir() + "\\Reports";
                }
                return m_PCFileStorage;
            }
           
        }

        private string m_PCFileStorage;
        /// <summary>
        /// Registry key under HKEY_LOCAL_MACHINE on the device whose presence is taken to mean
        /// QuickCheck is installed.
        /// </summary>
        private const string CE_SOFTWARE_SUBKEY = @"Software\Torlalor\QC5100";
        private const string CE_SOFTWARE_PATH = "InstallDir";
        private const string CE_DATA_STORE_PATH = "DataRecordsDir";
        /// <summary>
        /// TimeStamp strings from the local and device copies of one report file, refilled by
        /// GetRecords for each file. A device timestamp missing from the local list marks a record
        /// to append.
        /// </summary>
        private readonly ArrayList m_DateRecordsLocalCopy = new ArrayList();
        private readonly ArrayList m_DateRecordsDeviceCopy = new ArrayList();
        /// <summary>
        /// FAULT_INFO entries of the record being merged, cleared and refilled by ParseTripFault.
        /// </summary>
        private readonly ArrayList m_FaultArray = new ArrayList();

        public QuickCheckConduit()
        {
            m_LogDataset = new DataSet("ActivityLog");
        }

        public EventHandler<ConduitStatusUpdateEventArgs> OnConduitStatusUpdate
        {
            get { return m_ConduitStatusUpdateEventHandler; }
            set { m_ConduitStatusUpdateEventHandler = value; }
        }

        public int NumberOfReports
        {
            get { return m_QuickCheckReportCounter; }
        }

        /// <summary>
        /// Returns the full counter for Measurement and 0 for any other category.
        /// </summary>
        public int NumberOfReportsByCategory(ReportCategory category)
        {
            // all qc reports fall into Measurement category
            if (ReportCategory.Measurement == category)
                return m_QuickCheckReportCounter;

            return 0;
        }

        public bool ApplicationFound
        {
            get { return m_QuickCheckFound; }
        }

        /// <summary>
        /// Prepares the conduit for a sync and must precede CopyFromDevice, which relies on the
        /// device and PC folders and on the session Date row set here. Exceptions are logged as
        /// errors and the log is saved, so none reach the caller.
        /// </summary>
        public void InitializeConduit(Torlalor.LorvoRix.RemoteDeviceManagement.RapiLibrary rapiLibrary)
        {
            try
            {
                LogFile.AddLogText("---------------------------------------");
                LogFile.AddLogText("QuickCheck CE progress:");
                // The handle is IntPtr.Zero when the key cannot be opened on the device, which is
                // read as QuickCheck not installed.
                m_DeviceRegistryKey = RapiRegistryManagement.OpenKey(HKey.HkeyLocalMachine, CE_SOFTWARE_SUBKEY);

                // if registry key exists then device can handle quickcheck
                if (m_DeviceRegistryKey != IntPtr.Zero)
                {
                    // The folder is chosen only on the first call that finds the key; later calls
                    // keep it.
                    if (String.IsNullOrEmpty(m_DevicefileStorage))
                    {
                        switch (SyncManger.Instance.DeviceType)
                        {
                            case UpdateRemoteDevice.HandEraDeviceType.QC5200:
                                m_DevicefileStorage = QC5200DATASTOR;
                                break;
                            case UpdateRemoteDevice.HandEraDeviceType.QC5600:
                                m_DevicefileStorage = QC5600DATASTOR;
                                break;
                            default:
                                m_DevicefileStorage = QC5100DATASTOR;
                                break;
                        }

                    }

                    m_QuickCheckFound = true;
                }
                else
                {
                    m_QuickCheckFound = false;
                }

                // Create the database schema on PC host
                var input = Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream("Torlalor.LorvoRix.SyncManager.ActivityLog.xsd");
                // The schema defines the log's tables and is read before the file, so the file's
                // rows load into that shape.
                if (null != input)
                {
                    var reader = new XmlTextReader(input);
                    m_LogDataset.ReadXmlSchema(reader);
                }
                // Reading QuickCheckDataStore sets the PC storage path to its default when unset.
                if (!Directory.Exists(QuickCheckDataStore))
                {
                    // Uses the field, which the property read just above has already filled.
                    Directory.CreateDirectory(m_PCFileStorage);
                }
                // A missing log is first written from the empty schema dataset, so the ReadXml
                // below has a file to load.
                if (!File.Exists(m_PCFileStorage + @"\ActivityLog.xml"))
                {
                    m_LogDataset.WriteXml(m_PCFileStorage + @"\ActivityLog.xml");
                }
                // Loads earlier sessions' entries, so new ones are appended and all are saved
                // together.
                m_LogDataset.ReadXml(m_PCFileStorage + @"\ActivityLog.xml");
                // Create a new Date row
                m_DateRow = m_LogDataset.Tables["Date"].NewRow();
                // Fill it with date & time information
                m_DateRow["Time"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                // Add it to the Rows collection.
                m_LogDataset.Tables["Date"].Rows.Add(m_DateRow);
            }
            catch (Exception ex)
            {
                // LogActivity discards its own errors, so this still runs when the failure came
                // before the Date row existed.
                LogActivity(LogType.Error, ex.Message);
                LogFile.AddLogText("---------------------------------------");
                LogFile.AddLogText("");
                WriteActivityLog();
            }
        }

        /// <summary>
        /// Copies or merges each file in the device store, deletes each handled file on the device,
        /// then saves the activity log. InitializeConduit must already have set both folders.
        /// </summary>
        public void CopyFromDevice()
        {
            string txt;
            // Matches every file directly in the store folder. An empty result logs a message and
            // returns without saving the activity log.
            RapiFindData[] filelist = RapiFileManagement.FindAllFilesOnDevice(m_DevicefileStorage + @"\*.*", RapiFindAllFileAttributes.Normal);
            if (filelist.Length == 0)
            {
                txt = "No new QuickCheck data record files found.";
                LogActivity(LogType.Information, txt);
                LogFile.AddLogText(txt);
                return;
            }

            foreach (var file in filelist)
            {
                // A PC file of the same name triggers a record-level merge; otherwise the device
                // file is copied unchanged.
                if (File.Exists(m_PCFileStorage + @"\" + file.Name))
                {
                    // The device version goes to a fixed temp.xml in the PC folder, replacing any
                    // earlier one, and is deleted once its timestamps are read.
                    RapiFileManagement.CopyFileFromDevice(m_DevicefileStorage + @"\" + file.Name,
                        m_PCFileStorage + @"\temp.xml");

                    var pcDataset = new DataSet();
                    var devDataset = new DataSet();
                  
                    // The report schema comes from an embedded resource, and each call returns a
                    // fresh stream.
                    var input = Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream("Torlalor.LorvoRix.SyncManager.QCXMLSchema.xsd");
                    if (null != input)
                    {
                        var reader = new XmlTextReader(input);
                        pcDataset.ReadXmlSchema(reader);
                        // Reading the schema first makes the local file load into the schema's
                        // tables.
                        pcDataset.ReadXml(m_PCFileStorage + @"\" + file.Name);

                        // The reader is used up, so the device dataset takes the schema from the PC one.
                        devDataset = pcDataset.Clone();
                        devDataset.ReadXml(m_PCFileStorage + @"\temp.xml");

                        // Timestamps come from the raw XML of both files (the TimeStamp attribute
                        // of each DATE element), not from the datasets.
                        GetRecords(m_PCFileStorage + @"\" + file.Name, m_PCFileStorage + @"\temp.xml");
                        File.Delete(m_PCFileStorage + @"\temp.xml");

                        foreach (var dateRecord in m_DateRecordsDeviceCopy)
                        {
                            // Comparison is by string value, so a timestamp written differently
                            // counts as new. Example: device stamps A, B and C against local A and
                            // B append only C.
                            if (m_DateRecordsLocalCopy.Contains(dateRecord)) continue;
                            var strRecord = dateRecord.ToString();

                            // Parse the trip/faults parameters and add them to local report database

                            bool hasTrip = ParseTripFault(devDataset, strRecord);

                            // New records hang under the first ROOT row, so the local file must
                            // hold at least one.
                            var rootRow = pcDataset.Tables["ROOT"].Rows[0];
                            // add DATE row
                            var dateRow = pcDataset.Tables["Date"].NewRow();
                            dateRow["TimeStamp"] = dateRecord.ToString();
                            dateRow.SetParentRow(rootRow);
                            pcDataset.Tables["Date"].Rows.Add(dateRow);

                            // add TRIP row, when the record has one
                            if (hasTrip)
                            {
                                // CreateTripRecord reads the values ParseTripFault just stored for
                                // this record.
                                var tripRow = pcDataset.Tables["TRIP"].NewRow();
                                CreateTripRecord(ref tripRow);
                                tripRow.SetParentRow(dateRow);
                                pcDataset.Tables["TRIP"].Rows.Add(tripRow);
                            }
                            // add FAULT row(s)
                            foreach (FAULT_INFO fault in m_FaultArray.Cast<FAULT_INFO>())
                            {
                                // Adds one FAULT row per fault that ParseTripFault found for this
                                // record, which may be none.
                                var faultRow = pcDataset.Tables["FAULT"].NewRow();
                                CreateFaultRecord(fault, ref faultRow);
                                faultRow.SetParentRow(dateRow);
                                pcDataset.Tables["FAULT"].Rows.Add(faultRow);
                            }
                        }
                    }
                    else
                    {
                        // Without the schema nothing is merged: the local report and the device
                        // file stay as they are.
                        File.Delete(m_PCFileStorage + @"\temp.xml");
                        // Skips the device delete and the counter, so the file stays on the device
                        // for the next sync.
                        continue;
                    }

                    pcDataset.AcceptChanges();
                    // Overwrites the local report with the merged dataset, old and new records
                    // together.
                    WriteDatabase(m_PCFileStorage + @"\" + file.Name, pcDataset);

                    txt = "QuickCheck report file appended with new records: " + file.Name;
                    LogActivity(LogType.Information, txt);
                    LogFile.AddLogText("QuickCheck report file updated: " + m_PCFileStorage + @"\" + file.Name);
                }
                else
                {
                    RapiFileManagement.CopyFileFromDevice(m_DevicefileStorage + @"\" + file.Name,
                        m_PCFileStorage + @"\" + file.Name);

                    txt = "QuickCheck report file copied to: " + m_PCFileStorage + @"\" + file.Name;
                    LogActivity(LogType.Information, txt);
                    LogFile.AddLogText("QuickCheck file copied to: " + m_PCFileStorage + @"\" + file.Name);
                }
                // Runs after both the copy and the merge path, so a handled file is not fetched
                // again on the next sync.
                RapiFileManagement.DeleteFileOnDevice(m_DevicefileStorage + @"\" + file.Name);
                SyncManger.Instance.SyncProcessMessage = "QuickCheck file copied to : " + m_PCFileStorage + @"\" + file.Name;
                // Counted once per file, however many records it added.
                m_QuickCheckReportCounter++;
            }
            // Reached only when at least one file was found.
            WriteActivityLog();
        }

        public int CopyToDevice()
        {
            return 0;
        }

        /// <summary>
        /// Closes the section in the text log and saves the activity log again, including entries
        /// made since the last save.
        /// </summary>
        public void Dispose()
        {
            LogFile.AddLogText("---------------------------------------");
            LogFile.AddLogText("");
            WriteActivityLog();
        }

        /// <summary>
        /// Derives the default from the shared PowerSpec data path by removing every \PowerSpec5
        /// (case-sensitive) and appending \Common\QuickCheck, creating the folder if needed.
        /// Example: C:\Data\PowerSpec5 becomes C:\Data\Common\QuickCheck, which QuickCheckDataStore
        /// extends with \Reports.
        /// </summary>
        private static string GetDefaultQuickCheckDir()
        {
            // get quickCheck directory on local client
            string qcDirectory = SyncManger.m_PowerSpecDataPath;
            // path ends with last directory before quickcheck
            qcDirectory = qcDirectory.Replace(@"\PowerSpec5", "");
            qcDirectory += @"\Common\QuickCheck";
            if (!Directory.Exists(qcDirectory))
            {
                // create it.
                Directory.CreateDirectory(qcDirectory);
            }
            return qcDirectory;
        }

        private static void WriteDatabase(String fileName, DataSet dataset)
        {
            // FileMode.Create replaces any existing file, so the dataset must hold the complete
            // report.
            var fileStream = new FileStream(fileName, FileMode.Create);
            // Writes UTF-16 text with only the data, leaving the schema to the embedded resource.
            var writer = new XmlTextWriter(fileStream, System.Text.Encoding.Unicode);
            dataset.WriteXml(writer, XmlWriteMode.IgnoreSchema);
            fileStream.Close();
        }
  
        private struct FAULT_INFO
        {
            public string faultID;
            public string fmi;
            public string mid;
            public string faultCount;
            public string flags;
            public string faultDesc;
            public string faultStatus;
        }
        private struct TRIP_PARAMETERS
        {
            public string totalIdleHours;
            public string totalIdleFuelUsed;
            public string totalVehicleDistance;
            public string totalVehicleHours;
            public string totalPTOHours;
            public string totalFuelUsed;
            public string maxRoadSpeedLimit;
            public string cruiseControlSetSpeed;

        }

        /// <summary>
        /// Copies the values stored by the last ParseTripFault call into the row by column name, so
        /// the row's table must have all eight columns.
        /// </summary>
        private void CreateTripRecord(ref DataRow row)
        {
            row["TOTALIDLEHRS"] = m_TripParameters.totalIdleHours;
            row["TOTALIDLEFUELUSED"] = m_TripParameters.totalIdleFuelUsed;
            row["TOTALVEHDIST"] = m_TripParameters.totalVehicleDistance;
            row["TOTALVEHHRS"] = m_TripParameters.totalVehicleHours;
            row["TOTALPTOHRS"] = m_TripParameters.totalPTOHours;
            row["TOTALFUELUSED"] = m_TripParameters.totalFuelUsed;
            row["MAXROADSPEEDLIMIT"] = m_TripParameters.maxRoadSpeedLimit;
            row["CRUISECONTROLSETSPEED"] = m_TripParameters.cruiseControlSetSpeed;

        }

        /// <summary>
        /// Refills both timestamp lists from the raw XML; each DATE element must carry a TimeStamp
        /// attribute.
        /// </summary>
        private void GetRecords(string localFile, string deviceFile)
        {
            m_DateRecordsLocalCopy.Clear();
            m_DateRecordsDeviceCopy.Clear();
            var localDocument = new XmlDocument();
            localDocument.Load(localFile);
            var deviceDocument = new XmlDocument();
            deviceDocument.Load(deviceFile);

            foreach (XmlElement dateRecord in localDocument.DocumentElement.GetElementsByTagName("DATE"))
            {
                m_DateRecordsLocalCopy.Add(dateRecord.Attributes["TimeStamp"].Value);
            }

            foreach (XmlElement dateRecord in deviceDocument.DocumentElement.GetElementsByTagName("DATE"))
            {
                m_DateRecordsDeviceCopy.Add(dateRecord.Attributes["TimeStamp"].Value);
            }
                                
        }

        /// <summary>
        /// Reads the TRIP values and FAULT rows of one DATE record of the device; true when it has a TRIP.
        /// </summary>
        private bool ParseTripFault(DataSet deviceDataset, string selectedRecord)
        {
            // Single quotes are doubled, as DataTable.Select requires inside a quoted literal, so
            // a timestamp containing one still matches.
            string selection = "TimeStamp = '" + selectedRecord.Replace("'", "''") + "'";
            m_FaultArray.Clear();
            // Resetting this state keeps values of the previous record out of this one.
            m_TripParameters = new TRIP_PARAMETERS();
            bool hasTrip = false;
            // Usually one row; if several share the timestamp, the children of all of them are
            // gathered.
            var selectedDate = deviceDataset.Tables["DATE"].Select(selection);
             // Flattens the children of the selected rows across every child relation of DATE.
             // Rows from any child table can appear, but only TRIP and FAULT rows are used.
             var filterRecords =
                 from DataRelation relation in deviceDataset.Tables["DATE"].ChildRelations
                 from DataRow[] tripRows in from DataRow paramRow in selectedDate
                                            select paramRow.GetChildRows(relation)
                 from DataRow paramRow in tripRows
                 select paramRow;

            foreach (DataRow row in filterRecords)
            {
                switch (row.Table.TableName)
                {
                    case "TRIP":
                        hasTrip = true;
                        // Columns are matched by caption, which defaults to the column name, and
                        // unknown columns are ignored. If a record has several TRIP rows, the last
                        // one wins.
                        for (var column = 0; column < row.Table.Columns.Count; column++)
                        {
                            switch (row.Table.Columns[column].Caption)
                            {
                                case "TOTALIDLEHRS":
                                    m_TripParameters.totalIdleHours = row["TOTALIDLEHRS"].ToString();
                                    break;
                                case "TOTALIDLEFUELUSED":
                                    m_TripParameters.totalIdleFuelUsed = row["TOTALIDLEFUELUSED"].ToString();
                                    break;
                                case "TOTALVEHDIST":
                                    m_TripParameters.totalVehicleDistance = row["TOTALVEHDIST"].ToString();
                                    break;
                                case "TOTALVEHHRS":
                                    m_TripParameters.totalVehicleHours = row["TOTALVEHHRS"].ToString();
                                    break;
                                case "TOTALPTOHRS":
                                    m_TripParameters.totalPTOHours = row["TOTALPTOHRS"].ToString();
                                    break;
                                case "TOTALFUELUSED":
                                    m_TripParameters.totalFuelUsed = row["TOTALFUELUSED"].ToString();
                                    break;
                                case "MAXROADSPEEDLIMIT":
                                    m_TripParameters.maxRoadSpeedLimit = row["MAXROADSPEEDLIMIT"].ToString();
                                    break;
                                case "CRUISECONTROLSETSPEED":
                                    m_TripParameters.cruiseControlSetSpeed = row["CRUISECONTROLSETSPEED"].ToString();
                                    break;

                            }
                        }
                        break;
                    case "FAULT":
                        // Every FAULT column is read by name, so all seven must exist in the
                        // device schema.
                        var fault = new FAULT_INFO
                            {
                                faultID = row["FAULTID"].ToString(),
                                fmi = row["FMI"].ToString(),
                                mid = row["MID"].ToString(),
                                faultCount = row["FAULTCOUNT"].ToString(),
                                flags = row["FLAGS"].ToString(),
                                faultDesc = row["FAULTDESC"].ToString(),
                                faultStatus = row["FAULTSTATUS"].ToString()
                            };
                        m_FaultArray.Add(fault);
                        break;

                }
            }             
            return hasTrip;

        }

        private void CreateFaultRecord(FAULT_INFO fault, ref DataRow row)
        {
            row["FAULTID"] = fault.faultID;
            row["FMI"] = fault.fmi;
            row["MID"] = fault.mid;
            row["FAULTCOUNT"] = fault.faultCount;
            row["FLAGS"] = fault.flags;
            row["FAULTDESC"] = fault.faultDesc;
            row["FAULTSTATUS"] = fault.faultStatus;

        }

        /// <summary>
        /// Adds a Log row under the session Date row and commits it at once.
        /// </summary>
        private void LogActivity(string logType, string description)
        {
            try
            {
                // Any exception, such as a missing Log table or Date row, is discarded, so logging
                // cannot interrupt a sync.
                DataRow newRow;
                // Logically, the Date row is the parent of all other row types.
                // So, create a new Log row using the NewRow() method on the ActivityLog DataTable
                newRow = m_LogDataset.Tables["Log"].NewRow();
                // Associate the Log row with the Date row.
                newRow["LogType"] = logType;
                newRow["Description"] = description;
                newRow.SetParentRow(m_DateRow);
                // Add it to the Log data table by accessing the Rows collection
                m_LogDataset.Tables["Log"].Rows.Add(newRow);
                m_LogDataset.AcceptChanges();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Saves the whole log, then trims it when large. Sizes are compared in whole thousands of
        /// bytes, so trimming starts at 513000 bytes or more. It then removes the oldest Date rows
        /// in steps of 50 until the file is under 257000 bytes. Example: a 600000-byte file is
        /// trimmed and rewritten until it drops below 257000 bytes.
        /// </summary>
        private void WriteActivityLog()
        {
            m_LogDataset.WriteXml(m_PCFileStorage + @"\ActivityLog.xml");
            var activityFile = new FileInfo( m_PCFileStorage + @"\ActivityLog.xml");
            if (activityFile.Length / 1000 <= 512) return;

            // A new FileInfo is built after each save because an existing one keeps the size it
            // read earlier.
            while ((activityFile.Length / 1000) > 256)
            {
                // Removes the 50 oldest Date rows per pass, or all that remain when fewer do.
                for (int row = 0; row < 50 && row < m_LogDataset.Tables["Date"].Rows.Count; row++)
                {
                    m_LogDataset.Tables["Date"].Rows[row].Delete();
                }
                // Committing removes the deleted rows from the collection, so the next pass starts
                // at the new oldest rows at index 0.
                m_LogDataset.AcceptChanges();
                m_LogDataset.WriteXml(m_PCFileStorage + @"\ActivityLog.xml");
                activityFile = new FileInfo(m_PCFileStorage + @"\ActivityLog.xml");
            }
        }
    }
}
