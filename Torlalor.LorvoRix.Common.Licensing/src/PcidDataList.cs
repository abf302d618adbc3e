/*
 * Groups records of SearchPcidData into three separate owner, registered and deleted lists,
 * alongside a version string, with each list exposed directly through a settable property.
 */
using System.Collections.Generic;

namespace Torlalor.LorvoRix.Common.Licensing
{
    public class PcidDataList
    {
        /// <summary>
        /// Starts as null until a value is assigned through PowerSpecVersion.
        /// </summary>
        private string m_PowerSpecVersion;
        /// <summary>
        /// Each list starts empty, so its getter returns a non-null list unless a caller assigns
        /// null through the setter.
        /// </summary>
        List<SearchPcidData> m_OwnerList = new List<SearchPcidData>();
        List<SearchPcidData> m_RegistredList = new List<SearchPcidData>();
        List<SearchPcidData> m_DeletedList = new List<SearchPcidData>();

        public List<SearchPcidData> OwnerList
        {
            get
            {
                return m_OwnerList;
            }
            set
            {
                m_OwnerList = value;
            }
        }

        public List<SearchPcidData> RegistredList
        {
            get
            {
                return m_RegistredList;
            }
            set
            {
                m_RegistredList = value;
            }
        }

        public List<SearchPcidData> DeletedList
        {
            get
            {
                return m_DeletedList;
            }
            set
            {
                m_DeletedList = value;
            }
        }

        public string PowerSpecVersion
        {
            get
            {
                return m_PowerSpecVersion;
            }
            set
            {
                m_PowerSpecVersion = value;
            }
        }
    }
}
