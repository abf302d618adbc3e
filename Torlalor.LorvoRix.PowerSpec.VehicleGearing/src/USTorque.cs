/*
 * Holds a selected torque value and the list of torque choices offered for one horsepower. That
 * list is replaced from a table keyed by HP whenever GetTorqueList is called.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USTorque : BaseModel
    {
        int? mTorqueValue;
        public USTorque()
        {
            mTorqueList = new ObservableCollection<USListItem>();
        }
        public int? TorqueValue
        {
            get { return mTorqueValue; }
            set { mTorqueValue = value; }
        }
        /// <summary>
        /// Reads and writes the same field as TorqueValue, so the two always agree. Neither
        /// property raises a change notice.
        /// </summary>
        public int? TorqueDisplay
        {
            set { mTorqueValue = value; }
            get { return mTorqueValue; }
        }

        ObservableCollection<USListItem> mTorqueList;

        [XmlIgnore]
        public ObservableCollection<USListItem> TorqueList
        {
            get { return mTorqueList; }
            set
            {
                mTorqueList = value;
                OnPropertyChanged("TorqueList");
            }
        }

        /// <summary>
        /// hp must be a key of the table. The old collection is emptied first, then replaced by a
        /// new collection copied from the table's list, and the TorqueList setter announces the
        /// swap.
        /// </summary>
        public void GetTorqueList(HP hp, Dictionary<HP, List<USListItem>> engineHorsePowerTorqueList)
        {
            ObservableCollection<USListItem> filteredList = new ObservableCollection<USListItem>();
            TorqueList.Clear();
            filteredList = new ObservableCollection<USListItem>(engineHorsePowerTorqueList[hp]);
            TorqueList = filteredList;
        }
    }
}
