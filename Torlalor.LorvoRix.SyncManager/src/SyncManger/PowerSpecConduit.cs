/*
 * Moves PowerSpec CE reports from a connected Windows CE handheld to the PC, and pushes matching
 * hot spec files back to the handheld, using the remote device library's registry and file calls.
 * InitializeConduit reads device registry values and the PC's QuickReport input folder into
 * fields. CopyFromDevice and CopyToDevice then depend on those fields, so initialisation has to
 * run first. CopyFromDevice lists the device report paths, copies the licence file, then copies
 * each report to the PC reports folder, imports it, archives it under a SyncReports folder and
 * deletes it from the device. Trip reports are also converted into QuickReport's input folder when
 * QuickReport is installed.
 */
namespace Torlalor.LorvoRix.SyncManger
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using ReportManager.Import;

    /// <summary>
    /// Holds per-connection state filled by the registry readers and the report scan. Nothing in
    /// this class clears that state, so every count reflects everything gathered since
    /// construction.
    /// </summary>
    internal class PowerSpecConduit : IApplicationConduit, IDisposable
    {
        /// <summary>
        /// SyncVersion of the Device
        /// </summary>
        private string m_CE_SyncVersion;

        /// <summary>
        /// Spec DB path for the Device
        /// </summary>
        private string m_CE_SpecDbPath;

        /// <summary>
        /// Reports path for the Device
        /// </summary>
        private string m_CE_ReportPath;

        /// <summary>
        /// DeviceID for the Device
        /// </summary>
        private string m_CE_DeviceID;

        /// <summary>
        /// Installation path of the PowerSpec CE application, which holds its licence file
        /// </summary>
        private string m_CE_InstallPath;

        /// <summary>
        /// The PC Quickreport input dirctory actual value
        /// </summary>
        private string m_PC_QuickReportInputDirectoryValue;

        /// <summary>
        /// Whether the PowerSpec CE app was found or not
        /// </summary>
        private bool m_PowerSpecCEFound;
        /// <summary>
        /// Whether the Quickreport is installed or not
        /// </summary>
        private bool m_QuickReportInstalled;

        /// <summary>
        /// Collection of report file paths
        /// </summary>
        private readonly List<string> m_CE_ReportFilePaths;
        /// <summary>
        /// Faults location in the CE device
        /// </summary>
        private const string CE_FAULTS_LOCATION = @"Faults\";

        /// <summary>
        /// Feature Setting location in the CE device
        /// </summary>
        private const string CE_FEATURESETTINGS_LOCATION = @"FeatureSettings\";

        /// <summary>
        /// Change Reports location in the CE device
        /// </summary>
        private const string CE_CHANGEREPORTS_LOCATION = @"Change\";

        /// <summary>
        /// TripSnapShot location in the CE device
        /// </summary>
        private const string CE_TRIPSNAPSHOTREPORTS_LOCATION = @"TripSnapShot\";
      
        /// <summary>
        /// Sync Report path
        /// </summary>
        private string m_syncReportsPath;
        /// <summary>
        /// Number of trip reports
        /// </summary>
        private int m_TripReportsCount;

        /// <summary>
        /// Receives progress callbacks from MoveReportFiles through UpdateConduitStatus. It may
        /// stay null, in which case no progress is reported.
        /// </summary>
        private EventHandler<ConduitStatusUpdateEventArgs> m_ConduitStatusUpdateEventHandler;

        #region PowerSpec CE Constant Declarations

        /// <summary>
        /// This field is not const because LoadReportFiles rewrites it to the same "Trip\" folder
        /// when the device reports a 1.0 sync version. MoveReportFiles matches "\" + this value to
        /// recognise trip reports.
        /// </summary>
        private string CE_TRIP_LOCATION = @"TripInfo\";

        /// <summary>
        /// LoadReportFiles switches this to "engInfo.xml" for 1.0 devices. MoveReportFiles compares
        /// path endings against the current value, so it must be read after the scan has run.
        /// </summary>
        private string CE_ENGINFO_LOCATION = @"eng-info.xml";

        /// <summary>
        /// The leading backslash lets this be appended directly to a folder path that has no
        /// trailing separator, on both the device and the PC.
        /// </summary>
        private const string LICENSE_FILENAME = "\\License.bin";

        /// <summary>
        /// Key opened under HKEY_LOCAL_MACHINE on the device. If it opens, the PowerSpec CE
        /// application counts as found.
        /// </summary>
        private const string CE_SOFTWARE_SUBKEY = @"Software\Torlalor\QC5100";

        private const string CE_SOFTWARE_PATH = "InstallDir";

        private const string CE_SYNC_VERSION = "SyncVersion";

        private const string CE_REPORTS_PATH = "Reports";

        private const string CE_FEATURESPECDB_PATH = "FeatureSpecDB";

        /// <summary>
        /// Read-only key on the PC's HKEY_LOCAL_MACHINE. Its InputDirectory value enables trip
        /// report conversion.
        /// </summary>
        private const string PC_QUICKREPORT_ENTRY = @"Software\Torlalor\QuickReport";

        #endregion

        /// <summary>
        /// Contructor
        /// </summary>
        public PowerSpecConduit()
        {
            // Entries are only ever appended, by LoadReportFiles, and are never removed within
            // this class.
            this.m_CE_ReportFilePaths = new List<string>();
        }

        #region Properties

        /// <summary>
        /// SyncVersion number of the CE device
        /// </summary>
        public string CESyncVersion
        {
            get { return this.m_CE_SyncVersion; }
            set { this.m_CE_SyncVersion = value; }
        }

        #endregion

        #region IApplicationConduit Implementation

        /// <summary>
        /// Perform disposition of the device conduit
        /// </summary>
        public void Dispose()
        {
            // The separator closes the log block started in InitializeConduit. No other resource
            // is released here.
            LogFile.AddLogText(@"---------------------------------------");
            LogFile.AddLogText("");
        }

        /// <summary>
        /// Initialize the PowerSpec CE conduit (based on device type)
        /// </summary>
        public void InitializeConduit(Torlalor.LorvoRix.RemoteDeviceManagement.RapiLibrary rapiLibrary)
        {
            LogFile.AddLogText(@"---------------------------------------");
            LogFile.AddLogText(@"PowerSpec Conduit - Read CE RegistryKeys");
            // The CE registry is read first because it sets m_PowerSpecCEFound and all the device
            // paths used by the copy methods. If the key is missing, those paths stay null.
            this.ReadCERegistryKeys();

            LogFile.AddLogText(@"PowerSpec Conduit - Read PC RegistryKeys");
            // QuickReport settings only affect trip conversion in MoveReportFiles. If they are
            // absent, reports still move, but no conversion takes place.
            this.ReadPCRegistryKeys();
        }

        /// <summary>
        /// Runs three steps in a fixed order: scan, licence copy, move. The licence copy is
        /// attempted even when the scan throws, and the move step is skipped only when the scan
        /// found nothing.
        /// </summary>
        public void CopyFromDevice()
        {
            LogFile.AddLogText("Load Report Files", ReportType.publicInfo);
            // Find the report files on the device
            try
            {
                
                // A failure partway through the scan keeps any paths already added, and those
                // paths are still moved below.
                this.LoadReportFiles();
            }
            catch (Exception a_exp)
            {
                LogFile.AddLogText("LoadReportFiles() Exception " + a_exp.Message + Environment.NewLine + "Stack Trace " + a_exp.StackTrace);
            }

            // The handheld's licence file goes to the PC's licence folder, where the handheld
            // licence initialisation reads it.
            try
            {
                // Device source is the registry InstallDir plus "\License.bin". If InstallDir was
                // not read, the path starts at the bare file name and the copy fails into the
                // catch below.
                this.CopyLicenseFileToPC(this.m_CE_InstallPath + LICENSE_FILENAME, SyncManger.m_LicensePath + LICENSE_FILENAME);
                LogFile.AddLogText(@"License file copied to: " + SyncManger.m_LicensePath + LICENSE_FILENAME);
            }
            catch (Exception a_exp)
            {
                LogFile.AddLogText(@"License file not copied: " + a_exp.Message);
            }

            // If report files were found, move them to the PC, then delete them from the CE device.
            if (this.m_CE_ReportFilePaths.Count > 0)
            {
                this.MoveReportFiles();
            }
            else
            {
                LogFile.AddLogText(@"No PowerSpec CE report(s) found.");
            }
           
        }

        /// <summary>
        /// Returns the number of hot spec files copied. Failures inside are logged, and the count
        /// reached so far is returned.
        /// </summary>
        public int CopyToDevice()
        {
            // Move hotspecs to the CE device
            return this.MoveHotSpecsToDevice();
        }

        public int NumberOfReports
        {
            get
            {
                // Counts every path the scan collected, including engine info files and paths
                // whose move later failed.
                return this.m_CE_ReportFilePaths.Count;
            }
        }

        /// <summary>
        /// Returns the full list count for All. For Trip it returns the trip counter, which only
        /// grows while MoveReportFiles runs, so it reads 0 before any move. Any other category
        /// gives 0.
        /// </summary>
        public int NumberOfReportsByCategory(ReportCategory category)
        {
            switch (category)
            {
                case ReportCategory.All:
                    return this.m_CE_ReportFilePaths.Count;
                case ReportCategory.Trip:
                    return this.m_TripReportsCount;
            }

            return 0;
        }

        public bool ApplicationFound
        {
            get
            {
                return this.m_PowerSpecCEFound;
            }
        }

        public EventHandler<ConduitStatusUpdateEventArgs> OnConduitStatusUpdate 
        {
            get { return this.m_ConduitStatusUpdateEventHandler; }
            set { this.m_ConduitStatusUpdateEventHandler = value; }
        }
        #endregion

        #region Registry Methods

        /// <summary>
        /// Read the needed registry keys from the CE device
        /// </summary>
        private void ReadCERegistryKeys()
        {
            try
            {
                // A zero handle means the key is absent, which is treated as the application not
                // being installed. Exceptions from the calls fall through to the outer catch, and
                // the found flag keeps its previous value.
                IntPtr pInstallPath = RemoteDeviceManagement.RapiRegistryManagement.OpenKey(RemoteDeviceManagement.HKey.HkeyLocalMachine, 
                                                                                            CE_SOFTWARE_SUBKEY );
                if (pInstallPath != IntPtr.Zero)
                {
                    //Path of the SpecDB file pointing to Hotspecs   
                    
                    this.m_CE_SpecDbPath = RemoteDeviceManagement.RapiRegistryManagement.QueryStringValue(pInstallPath, CE_FEATURESPECDB_PATH);
                    if (!string.IsNullOrEmpty(this.m_CE_SpecDbPath))
                    {
                        LogFile.AddLogText(@"SpecDBPath: " + this.m_CE_SpecDbPath);
                    }

                    // Used by CopyFromDevice to locate License.bin on the device.
                    this.m_CE_InstallPath = RemoteDeviceManagement.RapiRegistryManagement.QueryStringValue(pInstallPath, CE_SOFTWARE_PATH);
                    if (!string.IsNullOrEmpty(this.m_CE_InstallPath))
                    {
                        LogFile.AddLogText(@"Installation Path: " + this.m_CE_InstallPath);
                    }
                    //Report path in the CE Device
                    this.m_CE_ReportPath = RemoteDeviceManagement.RapiRegistryManagement.QueryStringValue(pInstallPath, CE_REPORTS_PATH);
                    if (!string.IsNullOrEmpty(this.m_CE_ReportPath))
                    {
                        LogFile.AddLogText(@"Report's Path: " + this.m_CE_ReportPath);
                    }
                    else 
                    {
                        // A fallback report folder is chosen by device type. If the type matches
                        // none of the three branches, the path stays null or empty, and the scan
                        // then searches from the bare wildcard.
                        if (SyncManger.Instance.DeviceType == Torlalor.LorvoRix.UpdateRemoteDevice.HandEraDeviceType.QC5200)
                        {
                            this.m_CE_ReportPath = @"\eMMC\Reports\";
                        }
                        else if (SyncManger.Instance.DeviceType == Torlalor.LorvoRix.UpdateRemoteDevice.HandEraDeviceType.QC5300)
                        {
                            this.m_CE_ReportPath = @"\Program Files\Torlalor\QC5200\Reports\";
                        }
                        else if (SyncManger.Instance.DeviceType == Torlalor.LorvoRix.UpdateRemoteDevice.HandEraDeviceType.HasForsklift)
                        {
                            this.m_CE_ReportPath = @"\Program Files\Torlalor\QC5100\Reports\";
                        }
                    }

                    // Stored unchecked, even when null or empty. LoadReportFiles later reads its
                    // first three characters to pick the folder layout.
                    this.CESyncVersion = RemoteDeviceManagement.RapiRegistryManagement.QueryStringValue(pInstallPath, CE_SYNC_VERSION);
                   
                    LogFile.AddLogText(@"Device version: " + this.CESyncVersion);

                    // The device ID is what hot spec files are matched against in CheckSpecPCID.
                    // The registry value is tried first, then a call into the device.
                    this.m_CE_DeviceID = RemoteDeviceManagement.RapiRegistryManagement.QueryStringValue(pInstallPath, "DeviceID");
                    if (!string.IsNullOrEmpty(this.m_CE_DeviceID))
                    {
                        LogFile.AddLogText(@"Device ID: " + this.m_CE_DeviceID);
                    }
                    else
                    {  
                        try
                        {
                             // Asks the device to run GetHandheldPCID from HAPI.dll. The returned
                             // buffer is read as an ANSI string, and the reply is disposed once
                             // the string has been copied out.
                             RemoteDeviceManagement.RapiInvokeReplyData result = RemoteDeviceManagement.RapiLibrary.RapiInvoke("HAPI.dll", "GetHandheldPCID");
                             if (result.Result)
                             {

                                 // If the call reports failure, the ID keeps whatever the registry
                                 // query returned, and the log line below records that value.
                                 this.m_CE_DeviceID = Marshal.PtrToStringAnsi(result.Buffer);
                             }
                             result.Dispose();
                             LogFile.AddLogText(@"Device ID: " + this.m_CE_DeviceID);                   
                        }
                        catch(ArgumentNullException)
                        {
                            this.m_CE_DeviceID = string.Empty;
                            LogFile.AddLogText(@"Device ID: -Not found in registry-");
                        }
                        catch (ArgumentException)
                        {
                            this.m_CE_DeviceID = string.Empty;
                            LogFile.AddLogText(@"Device ID: -Not found in registry-");
                        }
          
                    }
                    LogFile.AddLogText(@"PowerSpec CE Found", ReportType.publicInfo);
                    // The found flag is set only here, after every value has been read without an
                    // exception escaping.
                    this.m_PowerSpecCEFound = true;
                }
                else
                {
                    LogFile.AddLogText(@"PowerSpec CE application could not be found on the connected device.");
                    this.m_PowerSpecCEFound = false;
                }               

            }
            catch (Exception a_exp)
            {
                LogFile.AddLogText(@"Exception in ReadCERegistryKeys: " + a_exp.Message, ReportType.publicInfo);
            }
        }

        /// <summary>
        /// Read the needed registry keys from the PC
        /// </summary>
        private void ReadPCRegistryKeys()
        {            
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PC_QUICKREPORT_ENTRY, false))
            {
                // A missing key leaves m_QuickReportInstalled false, so MoveReportFiles will not
                // convert trip reports.
                if (key == null)
                {
                    // QuickReport is not installed
                    return;
                }

                string QRIPdir = (string)key.GetValue(@"InputDirectory");
                // An empty or missing InputDirectory also counts as not installed, even though the
                // key exists.
                if (!string.IsNullOrEmpty(QRIPdir))
                {
                    this.m_PC_QuickReportInputDirectoryValue = QRIPdir;
                    this.m_QuickReportInstalled = true;
                }
                key.Close();
            }
           
        }
        #endregion
        /// <summary>
        /// The method returns true or throws. A lookup or copy failure surfaces as an exception,
        /// which CopyFromDevice catches and logs.
        /// </summary>
        public bool CopyLicenseFileToPC(string devicePath, string pcPath)            
        {                        
            // The lookup result is discarded. The call only serves to fail before the copy if the
            // licence file is missing.
            RemoteDeviceManagement.RapiFileManagement.FindFileOnDevice(devicePath);
            RemoteDeviceManagement.RapiFileManagement.CopyFileFromDevice(devicePath, pcPath);
            return true;
        }          
 
        /// <summary>
        /// Determine the location(s) where report files can be found on the CE device
        /// </summary>
        private void LoadReportFiles()
        {
            RemoteDeviceManagement.RapiFindData[] dirInfoArray;

            // Each entry found directly under the report folder is treated as one report folder.
            // Its files are then looked up by fixed relative paths.
            dirInfoArray = RemoteDeviceManagement.RapiFileManagement.FindAllFilesOnDevice(this.m_CE_ReportPath + @"*.*",
                                                                                          RemoteDeviceManagement.RapiFindAllFileAttributes.Normal);
            foreach (RemoteDeviceManagement.RapiFindData dirInfo in dirInfoArray)
            {
                // Default layout is <report folder><entry>\engine\. The 1.0 branch below drops the
                // engine level.
                string onlyEngFilePath = this.m_CE_ReportPath + dirInfo.Name + @"\engine\";                
                // Looks for "1.0" only in the first three characters of the sync version. For
                // example, "1.0.7" selects the flat layout, so R1's files sit in "<reports>R1\",
                // while "2.1.0" keeps "<reports>R1\engine\". The layout fields are rewritten for
                // every later entry too.
                if(this.m_CE_SyncVersion.IndexOf("1.0", 0, 3, StringComparison.Ordinal)>-1 )
                {
                    CE_TRIP_LOCATION = @"Trip" + @"\";
                    CE_ENGINFO_LOCATION = @"engInfo.xml";
                    onlyEngFilePath = this.m_CE_ReportPath + dirInfo.Name + @"\";   
                }

                try
                {
                    // The engine info file is added before the trip files of the same folder.
                    // MoveReportFiles depends on this order, because it takes engInfoPath from the
                    // last engine info file it handled when converting trips.
                    RemoteDeviceManagement.RapiFindData files = RemoteDeviceManagement.RapiFileManagement.FindFileOnDevice(onlyEngFilePath + CE_ENGINFO_LOCATION);
                    this.m_CE_ReportFilePaths.Add(onlyEngFilePath + files.Name);

                    // Load trip reports
                    var currentTripReportFilePaths = RemoteDeviceManagement.RapiFileManagement.FindAllFilesOnDevice(onlyEngFilePath + CE_TRIP_LOCATION + @"*.*",
                                                                                                                    RemoteDeviceManagement.RapiFindAllFileAttributes.Normal);
                    foreach (RemoteDeviceManagement.RapiFindData currentTripReport in currentTripReportFilePaths)
                    {
                        this.m_CE_ReportFilePaths.Add(onlyEngFilePath + CE_TRIP_LOCATION + currentTripReport.Name);
                    }

                    // Load fault reports
                    var currentFaultReportFilePaths = RemoteDeviceManagement.RapiFileManagement.FindAllFilesOnDevice(onlyEngFilePath + CE_FAULTS_LOCATION + @"*.*",
                                                                                                                      RemoteDeviceManagement.RapiFindAllFileAttributes.Normal);
                    foreach (RemoteDeviceManagement.RapiFindData currentFaultReport in currentFaultReportFilePaths)
                    {
                        this.m_CE_ReportFilePaths.Add(onlyEngFilePath + CE_FAULTS_LOCATION + currentFaultReport.Name);
                    }

                    // Load feature reports
                    var currentFeatureReportFilePaths = RemoteDeviceManagement.RapiFileManagement.FindAllFilesOnDevice(onlyEngFilePath + CE_FEATURESETTINGS_LOCATION + @"*.*",
                                                                                                                        RemoteDeviceManagement.RapiFindAllFileAttributes.Normal);
                    foreach (RemoteDeviceManagement.RapiFindData currentFeatureReport in currentFeatureReportFilePaths)
                    {
                        this.m_CE_ReportFilePaths.Add(onlyEngFilePath + CE_FEATURESETTINGS_LOCATION + currentFeatureReport.Name);
                    }

                    // Load change reports
                    var currentChangeReportFilePaths = RemoteDeviceManagement.RapiFileManagement.FindAllFilesOnDevice(onlyEngFilePath + CE_CHANGEREPORTS_LOCATION + @"*.*",
                                                                                                                        RemoteDeviceManagement.RapiFindAllFileAttributes.Normal);
                    foreach (RemoteDeviceManagement.RapiFindData currentChangeReport in currentChangeReportFilePaths)
                    {
                        this.m_CE_ReportFilePaths.Add(onlyEngFilePath + CE_CHANGEREPORTS_LOCATION + currentChangeReport.Name);
                    }

                    // Load TripSnapShot reports

                    var currentTripSnapShotReportFilePaths = RemoteDeviceManagement.RapiFileManagement.FindAllFilesOnDevice(onlyEngFilePath + CE_TRIPSNAPSHOTREPORTS_LOCATION + @"*.*",
                                                                                                                            RemoteDeviceManagement.RapiFindAllFileAttributes.Normal);
                    foreach (RemoteDeviceManagement.RapiFindData currentTripSnapShotReport in currentTripSnapShotReportFilePaths)
                    {
                        this.m_CE_ReportFilePaths.Add(onlyEngFilePath + CE_TRIPSNAPSHOTREPORTS_LOCATION + currentTripSnapShotReport.Name);
                    }
                }
                catch (FileNotFoundException)
                {
                    // no files found here just go to the next.
                }
                catch (Win32Exception)
                {
                    // given extension is not found leave.
                }
                // Logged inside the loop, so each line shows the running total after one more
                // folder.
                LogFile.AddLogText("Numberof Report to be synched: " + this.m_CE_ReportFilePaths.Count);
            }
        }

        /// <summary>
        /// From the list of report files found on the device, move them to the PC (trip reports are also moved to the QuickReport input folder)
        /// and then delete them from the device.
        /// </summary>
        private void MoveReportFiles()
        {
            // Kept outside the loop so the outer catch can name the file that was being processed
            // when an exception stopped the move.
            string sourceFile = string.Empty;
            int moveCounter = 0;
            string engInfoPath = string.Empty;

            try
            {
                // Move all the files from the device to the PC, but keep track to remove the
                // files we move.
                LogFile.AddLogText("----- MoveReportFiles start -----", ReportType.publicInfo);
                // Creates the PC reports folder if it is missing. Every destination below is built
                // under it.
                string powerspecReportDir = GetPowerSpecPCReportDir();
                foreach (string currentFile in this.m_CE_ReportFilePaths)
                {
                    sourceFile = currentFile;                    
                    LogFile.AddLogText("MOVED file: " + currentFile, ReportType.publicInfo);
                    
                    // Mirrors the device layout under the PC folder. With report path
                    // "\eMMC\Reports\" and file "\eMMC\Reports\R1\engine\Trip\t1.xml", the
                    // relative part becomes "\R1\engine\Trip\t1.xml", giving
                    // "<data>\reports\R1\engine\Trip\t1.xml".
                    string destinationFile = powerspecReportDir + currentFile.Replace(this.m_CE_ReportPath, @"\");

                    this.m_syncReportsPath = string.Empty;
                    // Builds the archive path by a case-sensitive replace of "reports" with
                    // "SyncReports". In the example this gives
                    // "<data>\SyncReports\R1\engine\Trip\t1.xml". The replace hits every
                    // occurrence of "reports" in the data path.
                    this.m_syncReportsPath = powerspecReportDir.Replace("reports","SyncReports");  
                    // AddReportToDatabase reads this field rather than taking it as a parameter,
                    // so it must be set for the current file before that call.
                    this.m_syncReportsPath += currentFile.Replace(this.m_CE_ReportPath, @"\");
                  
                    RemoteDeviceManagement.RapiFileManagement.CopyFileFromDevice(currentFile, destinationFile);
                    
                    // Add the report to the local database.
                    if (this.AddReportToDatabase(destinationFile))
                    {
                        // Trip conversion needs the engine info file from the same report folder.
                        // LoadReportFiles adds that file before the trip files of its folder, so
                        // engInfoPath is already set when they arrive. AddReportToDatabase deletes
                        // the working copy (an older archive copy is kept), so the engine info,
                        // which stays on the device, is copied back for the conversion.
                        if (destinationFile.EndsWith(CE_ENGINFO_LOCATION))
                        {
                            engInfoPath = destinationFile;
                            RemoteDeviceManagement.RapiFileManagement.CopyFileFromDevice(currentFile, destinationFile);
                        }

                        // If the report was successfully added to the local database, then
                        // we can move to the next step of copying the report to the QuickReport
                        // input folder.
                        if (destinationFile.IndexOf(".htm") == -1 && destinationFile.IndexOf(@"\" + CE_TRIP_LOCATION) > -1)
                        {
                            // The counter grows only for trip reports that imported successfully,
                            // whether or not QuickReport is installed.
                            this.m_TripReportsCount++;
                            if (this.m_QuickReportInstalled)
                            {
                                // The trailing separator is added to the field itself, so later
                                // files see the normalised value.
                                if (!this.m_PC_QuickReportInputDirectoryValue.EndsWith(@"\"))
                                {
                                    this.m_PC_QuickReportInputDirectoryValue += @"\";
                                }

                                // AddReportToDatabase deletes the local copy, so the trip file is
                                // copied from the device a second time to put it back at
                                // destinationFile, and the conversion reads that copy.
                                RemoteDeviceManagement.RapiFileManagement.CopyFileFromDevice(currentFile, destinationFile);

                                TripReportCoverter t = new TripReportCoverter();
                                try
                                {
                                    // Conversion reads the trip file together with the most recent
                                    // engine info copy and writes into QuickReport's input folder.
                                    // A false result shows a message box, which blocks until the
                                    // user closes it, while an exception is only logged.
                                    if (!t.ConvertTripReport(destinationFile, engInfoPath, this.m_PC_QuickReportInputDirectoryValue))
                                    {
                                        System.Windows.Forms.MessageBox.Show(TextManager.GetString("FailedToConnectToTrip") + destinationFile);
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogFile.AddLogText("Failed to convert tripreport: " + e.Message, ReportType.GeneralInfo);
                                }

                                // The converter's own log lines are appended after the attempt,
                                // whether it succeeded, failed or threw.
                                List<string> logList = t.LogList;
                                LogFile.AddLogText("--- TripReportCoverter log start", ReportType.publicInfo);
                                foreach (string log in logList)
                                {
                                    LogFile.AddLogText(log);
                                }
                                LogFile.AddLogText("--- TripReportCoverter log end", ReportType.publicInfo);

                                LogFile.AddLogText("COPIED " + destinationFile + " to QuickReport input folder: " + this.m_PC_QuickReportInputDirectoryValue);
                            }
                        }

                        LogFile.AddLogText("MOVED file to PC: " + destinationFile);
                        LogFile.AddLogText("     from Device: " + currentFile, ReportType.publicInfo);
                        // Delete the file that is now on the PC from the device
                        if (!currentFile.EndsWith(CE_ENGINFO_LOCATION))
                        {
                            try
                            {
                                RemoteDeviceManagement.RapiFileManagement.DeleteFileOnDevice(currentFile);
                            }
                            catch (Exception e)
                            {
                                LogFile.AddLogText("--- Could not delete file: " + currentFile, ReportType.publicInfo);
                                LogFile.AddLogText("--- Exception: " + e.Message, ReportType.publicInfo);
                            }
                    
                            LogFile.AddLogText(string.Format("--- Successfully DELETED: {0} from the device.", currentFile), ReportType.publicInfo);
                        }
                        // Only files that imported successfully are counted. If some fail, the
                        // progress never reaches 100.
                        moveCounter++;

                        // Integer percentage of the whole list. For example, 3 moved out of 8
                        // gives 300 / 8 = 37. The list cannot be empty here, since CopyFromDevice
                        // calls this only when Count > 0.
                        int percent = moveCounter * 100/(this.m_CE_ReportFilePaths.Count);

                        this.UpdateConduitStatus(string.Format("Moving file {0} of {1}", moveCounter, this.m_CE_ReportFilePaths.Count), percent);
                    }
                    else
                    {
                        // A failed import leaves the file on the device and the local copy in
                        // place, and the loop continues with the next path.
                        LogFile.AddLogText(string.Format("--- Could not move file {0} to PC. ", currentFile), ReportType.publicInfo);
                    }
                }

                LogFile.AddLogText("--- Transferring of all report files completed successfully.", ReportType.publicInfo);
            }
            catch (Exception ex)
            {
                // Any exception not caught in the loop, such as a failed copy from the device,
                // ends the whole move. Files after sourceFile stay on the device.
                LogFile.AddLogText("--- MoveReportFiles: Exception when moving: " + sourceFile, ReportType.publicInfo);
                LogFile.AddLogText("--- Exception message: " + ex.Message, ReportType.publicInfo);
            }
            finally 
            {
                LogFile.AddLogText("----- MoveReportFiles end -----", ReportType.publicInfo);
            }
        }

        /// <summary>
        /// Add a report to the Power Spec report database
        /// </summary>
        /// <param name="file">Name of the file to be added to the db</param>
        private bool AddReportToDatabase(string file)
        {
            try
            {
                // All four importers are created for every call, but at most one of them is used,
                // as chosen below.
                ImportFeatureReport importFeatureReport = new ImportFeatureReport()
                {
                    QCVersion = "1.5.3.12"
                };

                ImportFaultReport importFaultReport = new ImportFaultReport()
                {
                    QCVersion = "1.5.3.12"
                };

                ImportChangeReport importChangeReport = new ImportChangeReport()
                {
                    QCVersion = "1.5.3.12"
                };

                ImportTripReport importTripReport = new ImportTripReport()
                {
                    QCVersion = "1.5.3.12"
                };

                // Categories are chosen by substrings of the full path, checked in this order.
                // "TripSnapShot" must be tested before "Trip", which it contains. An engine info
                // path matches none, so it is only archived and deleted.
                if (file.Contains("Fault"))
                {
                    importFaultReport.ImportFaultReportData(file);
                }
                else if (file.Contains("Feature"))
                {
                    importFeatureReport.ImportFeatureReportData(file);
                }
                else if (file.Contains("Change"))
                {
                    importChangeReport.ImportChangeReportData(file);
                }
                else if (file.Contains("TripSnapShot"))
                {
                    importTripReport.ImportTripReportData(file, true);
                }
                else if (file.Contains("Trip"))
                {
                    importTripReport.ImportTripReportData(file, false);
                }

                //Folder path  removing the file name.
                string sydDirPath =  this.m_syncReportsPath.Remove(this.m_syncReportsPath.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase), this.m_syncReportsPath.Length-this.m_syncReportsPath.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase));

                if (!Directory.Exists(sydDirPath))
                {
                    Directory.CreateDirectory(sydDirPath);
                }

                // An existing archive copy is kept, never overwritten. A report synced twice under
                // the same path therefore keeps its first archived version.
                if (!File.Exists(this.m_syncReportsPath))
                {
                    File.Copy(file, this.m_syncReportsPath, true);
                }
                // The working copy is always removed after a successful import. MoveReportFiles
                // copies it from the device again whenever it needs the file afterwards.
                File.Delete(file);

                SyncManger.Instance.SyncProcessMessage = string.Format(TextManager.GetString("ReportSynched"), file);
                return true;
            }
            catch (Exception e)
            {
                LogFile.AddLogText(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "Add report to database failed. File name=" + file + " exp=" + e.Message + e.StackTrace);
                SyncManger.Instance.SyncProcessMessage = string.Format(TextManager.GetString("ReportSynchFailed"), file);
                // Any failure, whether in the import, directory creation, copy or delete, reports
                // false. MoveReportFiles then leaves the device file in place.
                return false;
            }
        }
     
        /// <summary>
        /// Get the default directory for PowerSpec 5 hotspecs.
        /// </summary>
        /// <returns>A string representing the default directory for hotspecs for the PC.</returns>
        private static string GetDefaultHotSpecDir()
        {
            // Derived from the PowerSpec data path by removing "PowerSpec5" and appending
            // "Common\HotSpecs\". For example, "C:\Data\PowerSpec5\" gives
            // "C:\Data\Common\HotSpecs\". The folder is created if missing.
            string features = SyncManger.m_PowerSpecDataPath;
            features = features.Replace(@"PowerSpec5", "");
            features = features + @"Common\HotSpecs\";
            if (!Directory.Exists(features))
            {
                Directory.CreateDirectory(features);
            }
            return features;
        }

        /// <summary>
        /// Get the default directory for PowerSpec 5 reports.
        /// </summary>
        /// <returns>A string representing the default directory for reports for the PC.</returns>
        public static string GetPowerSpecPCReportDir()
        {
            // The caller relies on the result having no trailing backslash, because destination
            // paths are appended starting with "\".
            string reports =  SyncManger.m_PowerSpecDataPath;
            reports += @"\reports";
            if (!Directory.Exists(reports))
            {
                Directory.CreateDirectory(reports);
            }
            return reports;
        }

        /// <summary>
        /// Move hotspec files from the PC to the device
        /// </summary>
        /// <returns>Number of hotspec files copied</returns>
        private int MoveHotSpecsToDevice()
        {
            int specCount = 0;

            try
            {
                LogFile.AddLogText("Move spec(s) from PC to device that matches device id: " + this.m_CE_DeviceID);
                // Creates the spec DB folder on the device when it is absent, before any file is
                // copied into it.
                if (!RemoteDeviceManagement.RapiFileManagement.DeviceFileExists(this.m_CE_SpecDbPath))
                {
                    LogFile.AddLogText("Created " + this.m_CE_SpecDbPath, ReportType.publicInfo);
                    RemoteDeviceManagement.RapiFileManagement.CreateDirectory(this.m_CE_SpecDbPath);
                }

                // Now move any hot specs from the PC
                LogFile.AddLogText(GetDefaultHotSpecDir());
                foreach (string hotSpecFilePath in Directory.GetFiles(GetDefaultHotSpecDir()))
                {
                    string fileName = string.Empty;
                    try
                    {
                        int index = hotSpecFilePath.LastIndexOf(@"\", StringComparison.Ordinal);
                        // The file name keeps its leading backslash. For example,
                        // "...\HotSpecs\a.xml" yields "\a.xml", which is appended directly to the
                        // device spec DB path.
                        fileName = hotSpecFilePath.Substring(index, hotSpecFilePath.Length - index);

                        // A file is copied only when its pcid line matches this device and its
                        // expiration has not passed. Files that fail either test are skipped
                        // silently.
                        if (this.CheckSpecPCID(this.m_CE_DeviceID, hotSpecFilePath))
                        {
                            if (ValidateExpirationDate(hotSpecFilePath))
                            {
                                RemoteDeviceManagement.RapiFileManagement.CopyFileToDevice(hotSpecFilePath, this.m_CE_SpecDbPath + fileName, true);
                                LogFile.AddLogText(string.Format("MOVED spec: {0} from PC to Device.", fileName));
                                SyncManger.Instance.SyncProcessMessage = string.Format(TextManager.GetString("HotSpecSynched"), fileName);
                                specCount++;
                            }
                        }
                    }
                    catch
                    {
                        SyncManger.Instance.SyncProcessMessage = string.Format(TextManager.GetString("ReportSynchFailed"), fileName);
                    }
                }

                LogFile.AddLogText(specCount + @" featurespec file(s) found on PC folder");
            }
            catch (Exception e)
            {
                LogFile.AddLogText("Exception in HotSpecThreadProc: " + e.Message, ReportType.publicInfo);
            }
            return specCount;
        }

        /// <summary>
        /// Scans the file line by line. Only the first line containing "pcid" (case-insensitive)
        /// decides the result: true if that line contains the device ID minus its first two
        /// characters. For example, ID "AB1234" is matched by searching for "1234".
        /// </summary>
        private bool CheckSpecPCID(string deviceID, string specFilePath)
        {
            // Without a device ID, nothing can match, so no hot spec is sent.
            if (deviceID == null)
            {
               return false;
            }

            if (!File.Exists(specFilePath))
            {
                return false;
            }

            using (StreamReader sr = File.OpenText(specFilePath))
            {
                string line = sr.ReadLine();
                while (line != null)
                {
                    if (line.IndexOf(@"pcid", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        if (line.IndexOf(deviceID.Substring(2), StringComparison.Ordinal) > -1)
                        {
                            sr.Close();
                            return true;
                        }

                        sr.Close();
                        return false;
                    }

                    line = sr.ReadLine();
                }

                sr.Close();
            }

            return false;

        }

        /// <summary>
        /// Follows root, then Spec, then Info, and reads the Expiration attribute. It takes the
        /// segment after the first '|' and parses it with the invariant culture. A missing element
        /// or segment throws, and MoveHotSpecsToDevice catches that per file.
        /// </summary>
        public static bool ValidateExpirationDate(string hotSpecFilePath)
        {
            DateTime expirationDate = Convert.ToDateTime(System.Xml.Linq.XDocument.Load(hotSpecFilePath).Root.Element("Spec").Element("Info").Attribute("Expiration").Value.Split('|')[1], CultureInfo.InvariantCulture);

            // A spec stays valid up to and including the exact expiration moment, compared against
            // local time.
            return expirationDate >= DateTime.Now;
        }

        private void UpdateConduitStatus(string message, int percent)
        {
            // Progress is optional, and with no handler attached the update is simply dropped.
            if (this.m_ConduitStatusUpdateEventHandler == null)
            {
                return;
            }

            ConduitStatusUpdateEventArgs progressUpdateArgs = new ConduitStatusUpdateEventArgs(message, percent);

            this.m_ConduitStatusUpdateEventHandler(this, progressUpdateArgs);
        }
    }
}
