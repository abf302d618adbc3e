using System;
using System.Runtime.InteropServices;
using Torlalor.LorvoRix.RemoteDeviceManagement;
using Torlalor.LorvoRix.UpdateRemoteDevice;

namespace Torlalor.LorvoRix.SyncManger
{
    /// <summary>
    /// The sync host: connects to the handheld and runs each application conduit on it, showing
    /// their progress.
    /// </summary>
    public class SyncManger
    {
        /// <summary>
        /// The PowerSpec data folder, without a trailing separator and ending in "\PowerSpec5".
        /// Its sibling "Common" holds the hot specs and the QuickCheck reports.
        /// </summary>
        public static string m_PowerSpecDataPath;

        /// <summary>
        /// The PC's licence folder (the one licensing is initialised on), without a trailing
        /// separator: the handheld's licence file is copied there.
        /// </summary>
        public static string m_LicensePath;

        private static SyncManger s_Instance;

        public static SyncManger Instance
        {
            get { return s_Instance ?? (s_Instance = new SyncManger()); }
        }

        /// <summary>
        /// The kind of handheld connected.
        /// </summary>
        public HandEraDeviceType DeviceType { get; set; }

        /// <summary>
        /// Shows a step of the run.
        /// </summary>
        public string SyncProcessMessage
        {
            set { Console.WriteLine(value); }
        }

        /// <summary>
        /// Runs the PowerSpec and QuickCheck conduits on the connected handheld; false when none is
        /// connected.
        /// </summary>
        public bool Synchronize()
        {
            RapiLibrary rapi;
            try
            {
                rapi = new RapiLibrary();
            }
            catch (COMException)
            {
                this.SyncProcessMessage = TextManager.GetString("NoConnectionMessageText");
                return false;
            }

            using (rapi)
            {
                this.SyncProcessMessage = TextManager.GetString("QC5xxxFileTransferText");
                foreach (IApplicationConduit conduit in new IApplicationConduit[] { new PowerSpecConduit(), new QuickCheckConduit() })
                {
                    conduit.OnConduitStatusUpdate = (sender, e) => this.SyncProcessMessage = e.Percent + "% " + e.Message;
                    conduit.InitializeConduit(rapi);
                    if (conduit.ApplicationFound)
                    {
                        conduit.CopyFromDevice();
                        int sent = conduit.CopyToDevice();
                        this.SyncProcessMessage = string.Format("{0}: {1} report(s) ({2} trip, {3} measurement), {4} file(s) to the device",
                            conduit.GetType().Name, conduit.NumberOfReports,
                            conduit.NumberOfReportsByCategory(ReportCategory.Trip), conduit.NumberOfReportsByCategory(ReportCategory.Measurement), sent);
                    }
                    ((IDisposable)conduit).Dispose();
                }
            }
            return true;
        }
    }
}
