namespace Torlalor.LorvoRix.ReportManager
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Torlalor.LorvoRix.Common.EcmDataManagement;

    // -------------------------------------------------------------------------
    // TripTemplate
    // -------------------------------------------------------------------------
    public class TripTemplate : INotifyPropertyChanged
    {
        #region

        private int m_TemplateKey;
        private string m_TemplateName;
        private ObservableCollection<TripTemplateParameter> m_TripParameters;
        private bool m_IsNewTemplate;
        private bool m_IsTemplateEdited;
      

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is used to get template Id
        /// </summary>
        public int TemplateId
        {
            // Read-only, fixed by the constructor, and used as the key for update and delete.
            get { return m_TemplateKey; }
        }

        /// <summary>
        /// This is used to set & get trip template name
        /// </summary>
        public string TripTemplateName
        {
            get { return m_TemplateName; }

            set
            {
                m_TemplateName = value;
                RaisePropertyChangedEvent("TripTemplateName");
                // Any assignment marks the template edited, after the change event has fired.
                m_IsTemplateEdited = true;

            }
        }

        /// <summary>
        /// This is used to set & get whether the template is new
        /// </summary>
        public bool IsNewTemplate
        {
            get
            {
                return m_IsNewTemplate;
            }
            set
            {
                m_IsNewTemplate = value;
                RaisePropertyChangedEvent("IsNewTemplate");
            }
        }
    
        /// <summary>
        /// This is used to set & get trip template is edited or not
        /// </summary>
        public bool IsEdited
        {
            get
            {
                return m_IsTemplateEdited;
            }
            set
            {
                m_IsTemplateEdited = value;
                RaisePropertyChangedEvent("IsEdited");
            }
        }

        /// <summary>
        /// This is used to set & get trip parameter list
        /// </summary>
        public ObservableCollection<TripTemplateParameter> TripParametersList
        {
            get { return m_TripParameters; }

            set
            {
                m_TripParameters = value;
                RaisePropertyChangedEvent("TripParametersList");
            }
        }

        /// <summary>
        /// Fields are set directly, so no events fire and IsEdited starts false.
        /// </summary>
        public TripTemplate(int templateKey, string templateName, ObservableCollection<TripTemplateParameter> tripParameters)
        {
            m_TemplateKey = templateKey;
            m_TemplateName = templateName;
            m_TripParameters = tripParameters;
        }

        /// <summary>
        /// RaisePropertychanged called
        /// </summary>
        /// <param name="propertyName"></param>
        private void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
