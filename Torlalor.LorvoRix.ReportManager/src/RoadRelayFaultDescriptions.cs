using System.Collections;
using System.Xml.Serialization;
using System.IO;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Class to handle Road Relay Fault Descriptions taken from the Road Relay fault information XML file
    /// </summary>
    public class RoadRelayFaultDescriptions
    {
        /// <summary>
        /// The five tables are static, so they are filled once per process and shared by every
        /// instance and by the static Get methods. A later appPath has no effect once they are
        /// built.
        /// </summary>
        private static Hashtable m_FMITable;
        private static Hashtable m_PIDTable;
        private static Hashtable m_MIDTable;
        private static Hashtable m_SIDTable;
        private static Hashtable m_SPNTable;

        /// <summary>
        /// Constructor - reads XML files and parses it
        /// </summary>
        /// <param name="appPath">application path</param>
        public RoadRelayFaultDescriptions(string appPath)
        {
            // This only fills the shared static tables. The instance itself holds no state.
            BuildHashtables(appPath);
        }

        /// <summary>
        /// The check is on the FMI table alone, and it is assigned before the other four are built.
        /// If a second caller runs while the first is still loading, or if an earlier load threw
        /// partway through, the caller can find the FMI table set while the others are still null.
        /// </summary>
        private static void BuildHashtables(string appPath)
        {
            // Do not build hashtables if they are already built
            if (m_FMITable != null)
                return;

            // Only the English file is ever read. The fallback path is built from the same name
            // and the same "EN" text, so when the file is missing it yields the same path and
            // StreamReader throws FileNotFoundException.
            string file = appPath + "\\" + "RoadRelayFaultInfo_EN.xml";
            if (!File.Exists(file))
                file = string.Format("{0}\\RoadRelayFaultInfo_{1}.xml", appPath, "EN");
            var rrFaultXml = new XmlSerializer(typeof(RoadRelayFaultInfo));
            // The reader is never disposed, so the file handle stays open until the reader is
            // finalized.
            TextReader textReader = new StreamReader(file);
            var rrFaultInfo = (RoadRelayFaultInfo)rrFaultXml.Deserialize(textReader);

            // Create FMI table
            m_FMITable = new Hashtable();
            string val;
            // Duplicate IDs keep the first description met in the file, and later entries are
            // skipped. Hashtable returns null for a missing key, so the check is needed because
            // Add would throw on a duplicate. A missing FMI_Info element leaves m_FMIList null and
            // this line throws.
            foreach (DDDInfo fmiInfo in rrFaultInfo.m_FMIList.items)
            {
                val = fmiInfo.ID;
                if (m_FMITable[val] == null)
                {
                    m_FMITable.Add(val, fmiInfo.Descp);
                }
            }

            // Create SPN table
            m_SPNTable = new Hashtable();
            // The SPN table has the same first-wins rule for duplicate IDs.
            foreach (DDDInfo spnInfo in rrFaultInfo.m_SPNList.items)
            {
                val = spnInfo.ID;
                if (m_SPNTable[val] == null)
                {
                    m_SPNTable.Add(val, spnInfo.Descp);
                }
            }

            // create MID table
            m_MIDTable = new Hashtable();
            // The MID table has the same first-wins rule for duplicate IDs.
            foreach (DDDInfo midInfo in rrFaultInfo.m_MIDList.items)
            {
                val = midInfo.ID;
                if (m_MIDTable[val] == null)
                {
                    m_MIDTable.Add(val, midInfo.Descp);
                }
            }

            //Create PID table
            m_PIDTable = new Hashtable();
            // The PID table has the same first-wins rule for duplicate IDs.
            foreach (DDDInfo pidInfo in rrFaultInfo.m_PIDList.items)
            {
                val = pidInfo.ID;
                if (m_PIDTable[val] == null)
                {
                    m_PIDTable.Add(val, pidInfo.Descp);
                }
            }

            // create SID tables, within MID tables
            string mid;
            Hashtable sidTable;
            m_SIDTable = new Hashtable();
            // SIDs are only unique within a MID, so each MID gets its own nested table keyed by
            // SID. If a MID appears in two SID_Info groups, only the first group is kept and the
            // second is skipped whole, not merged.
            for (int i = 0; i < rrFaultInfo.m_SIDList.items.Length; i++)
            {
                mid = rrFaultInfo.m_SIDList.items[i].MID;
                if (m_SIDTable[mid] == null)
                {
                    sidTable = new Hashtable();
                    foreach (DDDInfo sidInfo in rrFaultInfo.m_SIDList.items[i].items)
                    {
                        val = sidInfo.ID;
                        if (sidTable[val] == null)
                            sidTable.Add(val, sidInfo.Descp);
                    }
                    m_SIDTable.Add(mid, sidTable);
                }
            }
        }

        /// <summary>
        /// Get Sub-identifier info
        /// </summary>
        /// <param name="sid">sub-identifier</param>
        /// <param name="mid">message identifier</param>
        /// <param name="appPath">application path</param>
        /// <returns>string with description of sid</returns>
        public static string GetSIDInfo(string sid, string mid, string appPath)
        {
            BuildHashtables(appPath);
            string result = "";

            // A MID with no SID group gives an empty string, not the "SID n" fallback. For
            // example, GetSIDInfo("5", "999", p) returns "" when 999 has no group. A known MID
            // with an unknown SID returns "SID 5".
            Hashtable sidList = (Hashtable)m_SIDTable[mid];
            if (sidList != null)
            {
                result = (string)sidList[sid];
                if (result == null)
                    result = "SID " + sid;
            }

            return result;
        }

        /// <summary>
        /// Get Suspect Parameter Number info
        /// </summary>
        /// <param name="spn">suspect parameter number</param>
        /// <param name="appPath">application path</param>
        /// <returns>string with description of spn</returns>
        public static string GetSPNInfo(string spn, string appPath)
        {
            BuildHashtables(appPath);
            // A missing key gives null from Hashtable, so an unknown code comes back as its label.
            // For example, an unknown SPN "1234" returns "SPN 1234". A null spn makes the
            // Hashtable indexer throw ArgumentNullException.
            string result = (string)m_SPNTable[spn];
            if (result == null)
                result = "SPN " + spn;

            return result;
        }

        /// <summary>
        /// Get failure mode indicator info
        /// </summary>
        /// <param name="fmi">failure mode indicator</param>
        /// <param name="appPath">application path</param>
        /// <returns>string with description of fmi</returns>
        public static string GetFMIInfo(string fmi, string appPath)
        {
            BuildHashtables(appPath);
            // An unknown FMI falls back to "FMI " plus the code as given.
            string result = (string)m_FMITable[fmi];
            if (result == null)
                result = "FMI " + fmi;

            return result;
        }

        /// <summary>
        /// Get message identifier info
        /// </summary>
        /// <param name="mid">message identifier</param>
        /// <param name="appPath">application path</param>
        /// <returns>string with description of mid</returns>
        public static string GetMIDInfo(string mid, string appPath)
        {
            BuildHashtables(appPath);
            // An unknown MID falls back to "MID " plus the code as given.
            string result = (string)m_MIDTable[mid];
            if (result == null)
                result = "MID " + mid;

            return result;
        }

        /// <summary>
        /// Get Parameter Identifier Info
        /// </summary>
        /// <param name="pid">parameter identifier</param>
        /// <param name="appPath">application path</param>
        /// <returns>string with description of pid</returns>
        public static string GetPIDInfo(string pid, string appPath)
        {
            BuildHashtables(appPath);
            // An unknown PID falls back to "PID " plus the code as given.
            string result = (string)m_PIDTable[pid];
            if (result == null)
                result = "PID " + pid;

            return result;
        }

    }// End RoadRelayFaultDescriptions Class
}
