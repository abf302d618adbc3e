/*
 * Names the categories of activity log entries (information, error and warning) as plain strings.
 */
namespace Torlalor.LorvoRix.SyncManger
{
    class LogType
    {
        public static string Information = "Information";
        public static string Error = "Error";
        public static string Warning = "Warning";
    }
}
