namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Summary description for Trip Export Filter.
    /// </summary>
    public class TripExportFilter : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Bound screens get no change notice for this value, unlike DisplayName, Export and Value.
        /// </summary>
        private Common.EcmDataManagement.SystemName m_TripSystemName;
        /// <summary>
        /// Gets or sets the trip system name.
        /// </summary>
        public Common.EcmDataManagement.SystemName TripSystemName
        {
            get
            {
                return m_TripSystemName;
            }
            set
            {
                m_TripSystemName = value;
            }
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
                // The name string must match the property name exactly, or bound screens will not
                // refresh. Every set raises the event, even when the value is unchanged.
                RaisePropertyChangedEvent("DisplayName");
            }
        }

        private bool m_Export;
        /// <summary>
        /// Gets or sets if this report filter should be Exported or not.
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
        /// Gets or sets the custom value of the property.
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

        /// <summary>
        /// Like TripSystemName, setting the unit raises no change notice.
        /// </summary>
        private Common.UnitConversionManager.Unit m_ParameterUnit;
        /// <summary>
        /// Gets or sets the property unit.
        /// </summary>
        public Common.UnitConversionManager.Unit ParameterUnit
        {
            get { return m_ParameterUnit; }
            set { m_ParameterUnit = value; }
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChangedEvent(string propertyName)
        {
            // The event is null while nothing is subscribed, and calling it then would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
