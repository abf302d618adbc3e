using System;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This class is added to support event messages (to UI) when adding / removing PCIDs
    /// </summary>
    public class AddRemovePCIDsEventArgs : EventArgs
    {
        private string AddRemovePCIDsStatusMessage;

        /// <summary>
        /// The message is fixed at construction and read-only afterwards.
        /// </summary>
        public AddRemovePCIDsEventArgs(string msg)
        {
            this.AddRemovePCIDsStatusMessage = msg;
        }

        /// <summary>
        /// Null when the sender passed null; no default is supplied.
        /// </summary>
        public string AddRemoveMessage
        {
            get { return this.AddRemovePCIDsStatusMessage; }
        }

    }// public class AddRemovePCIDsEventArgs : EventArgs
}
