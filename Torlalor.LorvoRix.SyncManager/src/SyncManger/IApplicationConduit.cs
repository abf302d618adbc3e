using System;

namespace Torlalor.LorvoRix.SyncManger
{
    /// <summary>
    /// An application whose data the sync host moves between the handheld and the PC. The host calls
    /// InitializeConduit, then, when ApplicationFound, CopyFromDevice and CopyToDevice, and reads the
    /// report counts.
    /// </summary>
    public interface IApplicationConduit
    {
        void InitializeConduit(Torlalor.LorvoRix.RemoteDeviceManagement.RapiLibrary rapiLibrary);

        void CopyFromDevice();

        int CopyToDevice();

        int NumberOfReports { get; }

        int NumberOfReportsByCategory(ReportCategory category);

        bool ApplicationFound { get; }

        EventHandler<ConduitStatusUpdateEventArgs> OnConduitStatusUpdate { get; set; }
    }

    /// <summary>
    /// Kinds of report a conduit counts.
    /// </summary>
    public enum ReportCategory
    {
        All,
        Trip,
        Measurement
    }

    /// <summary>
    /// Whether a log line is also kept in the run's activity list (LogFile.Activities).
    /// </summary>
    public enum ReportType
    {
        GeneralInfo,
        publicInfo
    }

    /// <summary>
    /// Takes log lines.
    /// </summary>
    public interface ILog
    {
        void AddLogText(string text);
    }

    /// <summary>
    /// The sync texts (the "CommonSync_" texts of the language contents).
    /// </summary>
    internal static class TextManager
    {
        public static string GetString(string id)
        {
            return Torlalor.LorvoRix.Common.ResourceFileManager.GetString(Torlalor.LorvoRix.SyncManager.TextResources.ResourceManager, id);
        }
    }
}
