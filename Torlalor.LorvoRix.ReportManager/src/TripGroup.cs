namespace Torlalor.LorvoRix.ReportManager
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    // -------------------------------------------------------------------------
    // TripGroup
    // -------------------------------------------------------------------------
    public class TripGroup : INotifyPropertyChanged
    {
        #region property

        private int m_GroupId;
        private string m_GroupName;
        private ObservableCollection<Vehicle> m_VehicleIds;
        private bool m_IsNewGroup;
        private bool m_IsGroupEdited;
        private bool m_IsSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is used to get Group Id 
        /// </summary>
        public int GroupId
        {
            // Read-only, fixed by the constructor, and used as the key for update and delete.
            get { return m_GroupId; }
        }

        /// <summary>
        /// This is used to set & get Group Name 
        /// </summary>
        public string GroupName
        {
            get { return m_GroupName; }

            set
            {
                m_GroupName = value;
                RaisePropertyChangedEvent("GroupName");
                // Any assignment marks the group edited, even when the name is unchanged; the flag
                // is set after the event fires, so handlers still see the old flag.
                m_IsGroupEdited = true;
            }
        }

        /// <summary>
        /// This is used to set & get Is New Group Flag
        /// </summary>
        public bool IsNewGroup
        {
            get
            {
                return m_IsNewGroup;
            }
            set
            {
                m_IsNewGroup = value;
                // Raises the event on every assignment, whether or not the value changes.
                RaisePropertyChangedEvent("IsNewGroup");
            }
        }

        /// <summary>
        /// This is used to set & get Is Group Edited
        /// </summary>
        public bool IsEdited
        {
            get
            {
                return m_IsGroupEdited;
            }
            set
            {
                m_IsGroupEdited = value;
                RaisePropertyChangedEvent("IsEdited");
            }
        }

        /// <summary>
        /// This is used to set & get Is Selected Flag
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                m_IsSelected = value;
                RaisePropertyChangedEvent("IsSelected");
            }
        }

        /// <summary>
        /// This is used to set & get Vehicle List
        /// </summary>
        public ObservableCollection<Vehicle> GroupVehicleList
        {
            get { return m_VehicleIds; }

            set
            {
                m_VehicleIds = value;
                RaisePropertyChangedEvent("GroupVehicleList");
            }
        }

        /// <summary>
        /// The constructor sets fields directly, so no change events fire and IsEdited starts
        /// false.
        /// </summary>
        public TripGroup(int groupId, string groupName, ObservableCollection<Vehicle> vehicleIds)
        {
            m_GroupId = groupId;
            m_GroupName = groupName;
            m_VehicleIds = vehicleIds;
        }

        /// <summary>
        /// RaisePropertychanged called
        /// </summary>
        /// <param name="propertyName"></param>
        private void RaisePropertyChangedEvent(string propertyName)
        {
            // The null check keeps raising harmless when nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
