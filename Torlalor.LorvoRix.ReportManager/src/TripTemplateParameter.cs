/*
 * Represents one trip parameter that a template can include: a system name fixed at construction,
 * its display name, and a selection flag the editing screen can bind to. Only IsSelected can
 * change after construction, and it raises PropertyChanged only when its value actually changes,
 * so repeated sets of the same value raise nothing.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    using System.ComponentModel;
    using Torlalor.LorvoRix.Common.EcmDataManagement;

    // -------------------------------------------------------------------------
    // TripTemplateParameter
    // -------------------------------------------------------------------------
    public class TripTemplateParameter : INotifyPropertyChanged
    {
        #region Properties
        private SystemName m_SystemId;
        private string m_ParameterName;
        private bool m_IsSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is used to set & get Is Selected property
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                // Skipping equal values avoids redundant change notifications to bound views.
                if (value != m_IsSelected)
                {
                    m_IsSelected = value;
                    RaisePropertyChangedEvent("IsSelected");
                }
            }
        }

        /// <summary>
        /// This method is used to get paramter name
        /// </summary>
        public string ParameterName
        {
            get { return m_ParameterName; }
        }

        public SystemName SystemId
        {
            get { return m_SystemId; }
        }

        /// <summary>
        /// IsSelected starts false, so a new parameter stays unselected until a caller sets it.
        /// </summary>
        public TripTemplateParameter(SystemName systemId, string parameterName)
        {
            m_SystemId = systemId;
            
            m_ParameterName = parameterName;
        }

        /// <summary>
        /// RaisePropertychanged called
        /// </summary>
        /// <param name="propertyName"></param>
        private void RaisePropertyChangedEvent(string propertyName)
        {
            // Nothing is raised when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
