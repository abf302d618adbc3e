namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Summary description for Device Info Export Filter.
    /// </summary>
    public class DeviceInfoExportFilter : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Setting the device info item raises no change notice for bound screens.
        /// </summary>
        private DeviceInfoEnum m_DeviceInfo;
        /// <summary>
        /// Gets or sets the device info item.
        /// </summary>
        public DeviceInfoEnum DeviceInfo
        {
            get { return m_DeviceInfo; }
            set { m_DeviceInfo = value; }
        }

        private string m_DisplayName;
        /// <summary>
        /// Gets or sets the property display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
                // Raised on every set, even when the value is unchanged. The string must match the
                // property name for bindings to refresh.
                RaisePropertyChangedEvent("DisplayName");
            }
        }

        private bool m_Export;
        /// <summary>
        /// Gets or sets if this report filter should be exported or not.
        /// </summary>
        public bool Export
        {
            get
            {
                return m_Export;
            }
            set
            {
                m_Export = value;
                RaisePropertyChangedEvent("Export");
            }
        }

        private string m_Value;
        /// <summary>
        /// Gets or sets the custom value of the device info.
        /// </summary>
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
                RaisePropertyChangedEvent("Value");
            }
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChangedEvent(string propertyName)
        {
            // With no subscribers the event is null, so it is only raised when something listens.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
