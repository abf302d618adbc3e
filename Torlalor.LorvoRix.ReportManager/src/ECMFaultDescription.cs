/*
 * Looks up the description text for a fault code on a given module. An XML resource file is
 * deserialized once into a static two-level Hashtable, keyed first by ECM ID and then by a
 * zero-padded fault code. GetFaultDescription loads that table on first use, maps the module info
 * to an ECM ID through a fixed switch, and caches that pair in static fields. It returns the
 * matching description or the placeholder text "Fault Description". ROOT, Resource, FaultInfo and
 * FaultCode give XmlSerializer the file's shape, while ECMMap, ECMGroup and ECM describe another
 * element layout using the same array-copying properties.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.ReportManager
{
    public class FaultDescriptions
    {
        /// <summary>
        /// Maps an ECM ID string to a Hashtable of padded fault code to description; being static,
        /// one load serves every caller.
        /// </summary>
        static private Hashtable m_ECMIdTable = null;
        /// <summary>
        /// Last module info seen and the ECM ID it mapped to, so GetECMID runs only when the module
        /// info changes.
        /// </summary>
        static private string m_ModuleInfo = string.Empty;
        static private string m_EcmID = string.Empty;

        public FaultDescriptions()
        {
        }

        /// <summary>
        /// Returns "Fault Description" when the resource file cannot be loaded, when the ECM ID has
        /// no entry, or when the code is not listed for that ECM ID. appPath matters only while the
        /// table is still unloaded.
        /// </summary>
        public static string GetFaultDescription(string faultCode, string moduleInfo, string appPath)
        {
            if(m_ECMIdTable == null)
            {
                if(!BuildECMIDHashtable(appPath))
                {
                    return "Fault Description";
                }
            }
            // For example, two calls with "617742" run GetECMID once, and a following call with
            // "717742" runs it again.
            if(m_ModuleInfo == string.Empty || m_ModuleInfo != moduleInfo)
            {
                m_ModuleInfo = moduleInfo;
                m_EcmID = GetECMID(moduleInfo);
            }
            Hashtable ht = (Hashtable)m_ECMIdTable[m_EcmID];
            if(ht == null)
            {
                return "Fault Description";
            }
            string fd = "";
            // Padded the same way as the table keys, so "12" and "0012" find the same entry.
            string fc = MakeFaultCode(faultCode);
            fd = (string)ht[fc];
            if(fd == null)
            {
                fd = "Fault Description";
            }
            return fd;
        }

        /// <summary>
        /// Builds the table from the EN resource file under appPath. If reading or deserializing
        /// throws, it logs and returns false. A failure before the table is assigned leaves it
        /// null, so the next lookup tries the load again.
        /// </summary>
        private static bool BuildECMIDHashtable(string appPath)
        {
            string appFile = appPath + "\\RoadRelayFaultsCode_EN.xml";
            try
            {
                // When the file is absent, the name is rebuilt from the language code; a file that
                // is still missing makes StreamReader throw into the catch below.
                if(!System.IO.File.Exists(appFile))
                {
                    appFile = string.Format("{0}\\RoadRelayFaultsCode_{1}.xml", appPath, "EN");
                }

                XmlSerializer xs = new XmlSerializer(typeof(ROOT));
                TextReader tr = new StreamReader(appFile);
                ROOT root = (ROOT)xs.Deserialize(tr);
                m_ECMIdTable = new Hashtable();
                Hashtable ht;
                string fc;

                // Within one FAULT_INFO, the first description for a padded code wins, and for a
                // repeated ECMID only the first FAULT_INFO's table is kept. Later duplicates are
                // skipped rather than letting Hashtable.Add throw.
                foreach(FaultInfo fi in root.m_Resource.items)
                {
                    ht = new Hashtable();
                    fc = string.Empty;
                    foreach(FaultCode f in fi.items)
                    {
                        fc = MakeFaultCode(f.m_FaultCode);
                        if(ht[fc] == null)
                        {
                            ht.Add(fc, f.m_Description);
                        }
                    }
                    if(m_ECMIdTable[fi.m_EcmID] == null)
                    {
                        m_ECMIdTable.Add(fi.m_EcmID, ht);
                    }
                }
                return true;
            }
            catch(Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.FATAL, "BuildECMIDHashtable failed." + e.Message);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Left-pads with zeros to four characters: "7" becomes "0007", while "12345" is returned
        /// unchanged.
        /// </summary>
        private static string MakeFaultCode(string fault)
        {
            string f = fault;
            while(f.Length < 4)
            {
                f = "0" + f;
            }
            return f;
        }

        /// <summary>
        /// Maps exact module info strings to ECM ID keys of the resource table. Several strings
        /// share one ID, and any unlisted string yields "0".
        /// </summary>
        private static string GetECMID(string moduleInfo)
        {
            switch(moduleInfo)
            {
                case "01748017730":
                case "11748017730":
                case "12261616961":
                case "62261616946":
                case "62261616961":
                case "32261616962":
                    return "45";
                case "120303":
                    return "0";
                case "314644":
                    return "12";
                case "414644":
                    return "12";
                case "417742":
                    return "18";
                case "41748016946":
                    return "103";
                case "42158719762":
                    return "0";
                case "42158722578":
                    return "0";
                case "51748016946":
                    return "0";
                case "517480":
                    return "0";
                case "51748019507":
                    return "0";
                case "52158719762":
                    return "0";
                case "52158722578":
                    return "0";
                case "617742":
                    return "50";
                case "61748016946":
                    return "0";
                case "617480":
                    return "0";
                case "617716":
                    return "47";
                case "61748019507":
                    return "0";
                case "62158719762":
                    return "0";
                case "61773019762":
                    return "0";
                case "62158722578":
                    return "0";
                case "717742":
                    return "51";
                case "717716":
                    return "52";
                case "82158617477":
                    return "59";
                case "82158616720":
                    return "39";
                case "92158617477":
                    return "95";
                case "92158616720":
                    return "90";
                default:
                    return "0";
            }
        }
    }

    /// <summary>
    /// Root element of the fault file; the empty Resource made by the constructor is replaced when
    /// the serializer reads a RESOURCE element.
    /// </summary>
    [XmlRootAttribute("ROOT")]
    public class ROOT
    {
        [XmlElement("RESOURCE")]
        public Resource m_Resource;

        public ROOT()
        {
            m_Resource = new Resource();
        }
    }

    public class ECMMap
    {
        ECMGroup[]	m_Groups;

        public ECMMap()
        {
        }

        /// <summary>
        /// The getter returns a fresh copy of the stored array, so changing that array leaves the
        /// stored one intact. The setter ignores null and copies the elements into a new array,
        /// which is how the ECM_GROUP elements XmlSerializer reads get stored.
        /// </summary>
        [XmlElement("ECM_GROUP")]
        public ECMGroup[] items
        {
            get
            {
                ECMGroup[] ecmGroup = new ECMGroup[m_Groups.Length];
                for (int i=0;i<ecmGroup.Length;i++)
                {
                    ecmGroup[i] = m_Groups[i];
                }
                return ecmGroup;
            }
            set
            {
                if (value == null) return;

                System.Collections.ArrayList ecmGroup = new System.Collections.ArrayList ();
                for (int i=0;i<value.Length;i++)
                {
                    ecmGroup.Add (value[i]);
                }

                ECMGroup[] ecmGroups = new ECMGroup[ecmGroup.Count];
                m_Groups = new ECMGroup[ecmGroup.Count];
                for (int i=0;i<ecmGroup.Count;i++)
                {
                    ecmGroups[i] = (ECMGroup)ecmGroup[i];
                    m_Groups[i] =  ecmGroups[i];
                }
            }
        }
    }

    public class ECMGroup
    {
        [XmlAttribute("Resource")]
        public string resource;
        ECM[]    m_Ecms;
 
        public ECMGroup()
        {
        }

        /// <summary>
        /// ECM children of this group, with the same copy-on-get and copy-on-set handling as
        /// ECMMap.items.
        /// </summary>
        [XmlElement("ECM")]
        public ECM[] items
        {
            get
            {
                ECM[] ecms = new ECM[m_Ecms.Length];
                for (int i=0;i<ecms.Length;i++)
                {
                    ecms[i] = m_Ecms[i];
                }
                return ecms;
            }
            set
            {
                if (value == null) return;

                System.Collections.ArrayList ecmValue = new System.Collections.ArrayList ();
                for (int i=0;i<value.Length;i++)
                {
                    ecmValue.Add (value[i]);
                }

                ECM[] ecms = new ECM[ecmValue.Count];
                m_Ecms = new ECM[ecmValue.Count];
                for (int i=0;i<ecmValue.Count;i++)
                {
                    ecms[i] = (ECM)ecmValue[i];
                    m_Ecms[i] =  ecms[i];
                }
            }
        }
    }

    public class ECM
    {
        [XmlAttribute("ID")]
        public string id;
        public ECM()
        {
        }
    }

    public class Resource
    {
        FaultInfo[] m_FaultInfo;

        public Resource()
        {
        }

        /// <summary>
        /// Holds the FAULT_INFO elements. Reads and writes go through array copies, and assigning
        /// null keeps the previous array.
        /// </summary>
        [XmlElement("FAULT_INFO")]
        public FaultInfo[] items
        {
            get
            {
                FaultInfo[] faultInfo = new FaultInfo[m_FaultInfo.Length];
                for (int i=0;i<faultInfo.Length;i++)
                {
                    faultInfo[i] = m_FaultInfo[i];
                }
                return faultInfo;
            }
            set
            {
                if (value == null) return;

                System.Collections.ArrayList faultInfo = new System.Collections.ArrayList ();
                for (int i=0;i<value.Length;i++)
                {
                    faultInfo.Add (value[i]);
                }

                FaultInfo[] faultInfos = new FaultInfo[faultInfo.Count];
                m_FaultInfo = new FaultInfo[faultInfo.Count];
                for (int i=0;i<faultInfo.Count;i++)
                {
                    faultInfos[i] = (FaultInfo)faultInfo[i];
                    m_FaultInfo[i] =  faultInfos[i];
                }
            }
        }
    }

    public class FaultInfo
    {
        /// <summary>
        /// Key under which this element's codes are stored in the top-level table; it is matched
        /// against the result of GetECMID.
        /// </summary>
        [XmlAttribute("ECMID")]
        public string m_EcmID;
        FaultCode[]    m_FaultCodes;

        public FaultInfo()
        {
        }
        /// <summary>
        /// FAULT_CODE children, copied in and out the same way as Resource.items.
        /// </summary>
        [XmlElement("FAULT_CODE")]
        public FaultCode[] items
        {
            get
            {
                FaultCode[] faultCode = new FaultCode[m_FaultCodes.Length];
                for (int i=0;i<faultCode.Length;i++)
                {
                    faultCode[i] = m_FaultCodes[i];
                }
                return faultCode;
            }
            set
            {
                if (value == null) return;

                System.Collections.ArrayList faultCode = new System.Collections.ArrayList ();
                for (int i=0;i<value.Length;i++)
                {
                    faultCode.Add (value[i]);
                }

                FaultCode[] faultCodes = new FaultCode[faultCode.Count];
                m_FaultCodes = new FaultCode[faultCode.Count];
                for (int i=0;i<faultCode.Count;i++)
                {
                    faultCodes[i] = (FaultCode)faultCode[i];
                    m_FaultCodes[i] =  faultCodes[i];
                }
            }
        }
    }

    public class FaultCode
    {
        /// <summary>
        /// Padded to four characters by MakeFaultCode, this attribute becomes the lookup key.
        /// </summary>
        [XmlAttribute("FaultCode")]
        public string m_FaultCode;
        [XmlAttribute("FMI2")]
        public string m_FMI2;
        [XmlAttribute("FMI")]
        public string m_FMI;
        [XmlAttribute("SID")]
        public string m_SID;
        [XmlAttribute("PID")]
        public string m_PID;
        [XmlAttribute("SPN")]
        public string m_spn;
        [XmlAttribute("Lamp")]
        public string m_Lamp;
        /// <summary>
        /// The element's text content becomes the description that GetFaultDescription returns.
        /// </summary>
        [XmlText()]
        public string m_Description;

        public FaultCode()
        {
        }
    }
}
