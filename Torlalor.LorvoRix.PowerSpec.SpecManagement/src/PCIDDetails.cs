/*
 * Holds one PCID with its description and version. It raises PropertyChanged when the PCID, the
 * description or the target flag changes, so bound views refresh, and it orders instances by PCID
 * through both IComparer and IComparable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class PCIDDetails:INotifyPropertyChanged, IComparer, IComparable
    {
        #region Private Variables
        private string m_Pcid;
        private string m_Description;
        private string m_Version;
        private bool m_IsAddedInTarget;
        #endregion
        
        #region Constructors
        public PCIDDetails() { }

        public PCIDDetails(string pcid, string description, string version)
        {
            m_Pcid = pcid;
            m_Description = description;
            m_Version = version;
        }
        #endregion
        /// <summary>
        /// PCID
        /// </summary>
        public string PCID
        {
            get { return m_Pcid; }
            set 
            {
                m_Pcid = value;
                OnPropertyChanged("PCID");
                // PcidNDescription is derived from the PCID and the description, so a change to
                // either one also announces it.
                OnPropertyChanged("PcidNDescription");
            }
        }
        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return m_Description; }
            set 
            { 
                m_Description = value;
                OnPropertyChanged("Description");
                OnPropertyChanged("PcidNDescription");
            }
        }

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get { return m_Version; }
            // Unlike the other setters, this one raises no PropertyChanged.
            set { m_Version = value; }
        }

        /// <summary>
        /// PCID-Description
        /// </summary>
        public string PcidNDescription
        {
            get { return m_Pcid + " - " + m_Description ; }
            // Assignments are ignored; the value is always rebuilt from the two fields. For
            // example, "A1" and "Brake" give "A1 - Brake".
            set { }
        }

        public bool IsAddedInTarget
        {
            get { return m_IsAddedInTarget; }
            set { m_IsAddedInTarget = value; OnPropertyChanged("IsAddedInTarget"); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        #region| -- PUBLIC METHODS -- |

        public override string ToString()
        {
            return string.Format("{0} - {1}", m_Pcid, m_Description);
        }
        #endregion
        #region IComparer Interface Implementation
        /// <summary>
        /// Compares two instances by PCID with string.CompareTo, which is culture-sensitive and
        /// goes character by character, so "A10" sorts before "A9". An argument that is not a
        /// PCIDDetails throws InvalidCastException, and a null PCID on x throws
        /// NullReferenceException.
        /// </summary>
        public int Compare(object x, object y)
        {
            PCIDDetails pcid1 = (PCIDDetails)x;
            PCIDDetails pcid2 = (PCIDDetails)y;
            return pcid1.PCID.CompareTo(pcid2.PCID);
        }
        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            PCIDDetails pcidDetails = obj as PCIDDetails;
            // A null argument and an object of another type both end up here, because the as-cast
            // yields null for either.
            if (pcidDetails == null)
            {
                throw new ArgumentException("Object is not PCIDDetails");
            }
            return PCID.CompareTo(pcidDetails.PCID);
        }

        #endregion
    }
}
