using System;

namespace Torlalor.LorvoRix.SyncManger
{
    /// <summary>
    /// Used to pass information up to the monitoring form.
    /// When a ConduitStatusUpdateEventArgs event arg object is created,
    /// the ConduitStatusUpdateEventArgs object is then fed into the SyncManager's
    /// event handler so it can pass that information up to the monitor.
    /// </summary>

    public class ConduitStatusUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Percent is stored unchecked; no range is enforced here.
        /// </summary>
        public ConduitStatusUpdateEventArgs( string message, int percent )
        {
            m_Message = message;
            m_Percent = percent;
        }

        public string Message    { get { return m_Message; } }
        public int    Percent    { get { return m_Percent; } }

        /// <summary>
        /// The operation that the conduit is setting in the monitored box
        /// </summary>
        private string m_Message;

        /// <summary>
        /// This is the operation's percentage of being complete
        /// </summary>
        private int m_Percent;

    }   // class ConduitStatusUpdateEventArgs
}
