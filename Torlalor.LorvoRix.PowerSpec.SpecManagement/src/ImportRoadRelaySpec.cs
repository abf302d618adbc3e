/*
 * Checks and imports road relay spec files. It classifies a file by its second line, reads its
 * version from the Info element, checks the version and CRC, deserializes the file's specs into a
 * list, and saves each spec to the database with its driver password decrypted. Validate and
 * GenerateSpecList both start with FindSpecVersion and stop early on any result other than
 * Success. Validate then adds the version and CRC gates, while GenerateSpecList adds a 5.3 minimum
 * and XML deserialization. SaveSpecToDatabase passes its work to the one RoadRelaySpecManager
 * created in the constructor, and ImportEventArgs carries a single status message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Globalization;

using Torlalor.LorvoRix.Common.SecurityServices;
using PSSecurityService = Torlalor.LorvoRix.Common.SecurityServices.SecurityService;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This class hold function to import from spec file to database
    /// </summary>
    public class ImportRoadRelaySpec
    {

        #region Attributes
        /// <summary>
        /// Created once per importer and used by SaveSpecToDatabase for every database write.
        /// </summary>
        private RoadRelaySpecManager m_RoadRelaySpecManager;
        #endregion

        #region Constructor
        public ImportRoadRelaySpec()
        {
            m_RoadRelaySpecManager = new RoadRelaySpecManager();
        }
        #endregion

        #region Functions


        /// <summary>
        /// Validate road relay spec version and CRC
        /// </summary>
        /// <param name="fileName">spec to validate</param>
        /// <param name="message">message to display</param>
        public SpecManagerReturnCode Validate(string fileName, out string message)
        {
            message = "";

            // Get assembly version
            Version PSAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            Version FileVersion;

            SpecManagerReturnCode returnCode;
            // A non-Success code leaves FileVersion null, so returning at once keeps the later
            // FileVersion reads from failing; message already holds any text FindSpecVersion set.
            returnCode = FindSpecVersion(fileName, out FileVersion, out message);

            if (returnCode != SpecManagerReturnCode.Success)
            {
                return returnCode;
            }

            bool CRCPassed = false;
            // CRC is checked only when the file's major version is not newer than this assembly's;
            // for a newer major, CRCPassed stays false, so a 5.0-or-later file ends as
            // Invalid_CRC.
            if (FileVersion.Major <= PSAssemblyVersion.Major)
            {

                //catch exception if file is not valid XML.
                try
                {
                    CRCPassed = ImportSpecs.IsCrcValid(fileName, false, true);
                }
                catch (XmlException xmlEx)
                {
                   
                    LoggingManager.Logger.Log(LoggingLevels.Error, SpecManager.ResourceFile.GetString("XmlNotinformat") + xmlEx.Message + xmlEx.StackTrace);
                    return SpecManagerReturnCode.Invalid_XML;
                }
            }
            if (Double.Parse(FileVersion.ToString().Substring(0,3), CultureInfo.InvariantCulture) >= 5.0)
                { 
                   return CRCPassed ? SpecManagerReturnCode.Success : SpecManagerReturnCode.Invalid_CRC;
                }

            LoggingManager.Logger.Log(LoggingLevels.Error, SpecManager.ResourceFile.GetString("Reject_OldVersion_RoadRelaySpec") + "old spec name=" + fileName);
                return SpecManagerReturnCode.Version_Not_Support;
        }

        /// <summary>
        /// Classifies a file by its second line and reads its version from the Info element.
        /// version is set only when that line names the spec DB, so a Success result always comes
        /// with a non-null version. Errors while reading, parsing or searching the file in the
        /// first block become File_Corrupted_Or_NotExist.
        /// </summary>
        private SpecManagerReturnCode FindSpecVersion(string fileName, out Version version, out string msg)
        {
            version = null;
            string firstLine = string.Empty;
            string content = string.Empty;
            string rootNode = string.Empty;
            string versionStr = string.Empty;
            double specVersion = 0;

            msg = string.Empty;


            // version check
            try
            {
                using (System.IO.StreamReader contentReader = new System.IO.StreamReader(fileName))
                {
                    content = contentReader.ReadToEnd();
                }

                // create an XmlDocument object
                XmlDocument doc = new XmlDocument();
                // Loading the whole document here makes malformed XML throw into the catch below
                // before any classification is done.
                using (XmlReader xmlreader = XmlReader.Create(fileName))
                {
                    // load the xml file
                    doc.Load(xmlreader);
                }

                // ReadLine returns null when the file has fewer than two lines, and the Contains
                // call below then throws, so such files are reported as corrupted or missing.
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileName))
                {
                    //first line should be xml header, we skip it
                    firstLine = streamReader.ReadLine();
                    //the second line should be information of PowerSpec version used to save the spec
                    firstLine = streamReader.ReadLine();
                }


                // Either casing has its version read here; the second try block later tells the
                // two apart.
                if (firstLine.Contains("RoadRelaySpecDB") || firstLine.Contains("RoadrelaySpecDB"))// old spec has poor name
            {
                    rootNode = "Info";//info root node to find version
                    XmlNode rootXMLNode = doc.ImportNode((doc.SelectSingleNode("//" + rootNode)), true);//select single node

                if (rootXMLNode.Attributes["Version"] != null)
                {
                        versionStr = rootXMLNode.Attributes["Version"].Value;//find out version
                }
                else if (rootXMLNode.Attributes["PSVersion"] != null)
                {
                        versionStr = rootXMLNode.Attributes["PSVersion"].Value;//another version alias
                }

                    // With neither attribute present, the version defaults to 4.2.4, which is
                    // below every later gate (4.4, 5.0 and 5.3).
                    if (versionStr.Length == 0)//if there is no version info, setup version based on rolling of time
                    {
                        versionStr = "4.2.4";
                    }
                    version = new Version(versionStr);
            }

                if(version != null)//if we found spec version
                {
                    // Uses the same three-character parse as Validate; specVersion stays 0 when
                    // the second line matched neither name.
                    specVersion = Double.Parse(version.ToString().Substring(0, 3), CultureInfo.InvariantCulture);
                }

                // flag specs that have the "Roadrelay" on the name but are before 4.4 version - too old to import...
                if (!(content.Length <= 0))
                {
                    // Both checks are case-sensitive. A file that contains "Roadrelay" and has
                    // version 4.2.4 gives 4.2 < 4.4 and is rejected, as is any file containing
                    // "Roadrelay" whose second line matched neither name, since specVersion is
                    // then 0.
                    if (content.Contains("Roadrelay") && (specVersion < 4.4))
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Old RR specs. " + fileName);
                        return SpecManagerReturnCode.Version_Not_Support;
                    }

                    // A file without the exact "RoadRelay" text anywhere is refused, even if its
                    // second line matched the lower-case name.
                    if (!content.Contains("RoadRelay"))
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Not RR specs. " + fileName);
                        return SpecManagerReturnCode.Not_RoadRelay_Spec;
                    }
                }
        }
            catch (Exception ex)
        {
                msg = string.Format(GearingSpecManager.ResourceManager.GetString("File_Corrupted_Or_NotExist"), fileName);
                LoggingManager.Logger.Log(LoggingLevels.Error, "FindSpecVersion: caught exception=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            return SpecManagerReturnCode.File_Corrupted_Or_NotExist;

        }


            try
            {
                // Only the exact "RoadRelaySpecDB" casing is accepted; the lower-case form has its
                // version read above but is refused here with a formatted message.
                if (firstLine.Contains("RoadRelaySpecDB"))
                {
                    return SpecManagerReturnCode.Success;
                }
                else if (firstLine.Contains("RoadrelaySpecDB"))//old version, not support
                {
                    msg = SpecManager.ResourceFile.GetString("Reject_OldVersion_RoadRelaySpec");
                    msg = string.Format(msg, fileName);
                    return SpecManagerReturnCode.Version_Not_Support;
                }
                else
                {
                    msg = SpecManager.ResourceFile.GetString("Not_RoadRelay_Spec");
                    msg = string.Format(msg, fileName);
                    return SpecManagerReturnCode.Not_RoadRelay_Spec;
                }
            }
            catch (Exception exc)
            {
                // Exceptions here, such as a resource text that string.Format cannot use, are
                // reported as Invalid_XML with the exception text as the message.
                msg = exc.Message + exc.StackTrace;
                LoggingManager.Logger.Log(LoggingLevels.Error, "FindGearingSpecVersion: caught exception=" + msg);
                LoggingManager.Logger.WriteLogToFile();
                return SpecManagerReturnCode.Invalid_XML;//assume that it has bad XML
            }           
        }

        /// <summary>
        /// Builds one list from every file's RoadRelaySpecDB items, in file order. Each file must
        /// pass FindSpecVersion and be at least version 5.3, and the first file that fails stops
        /// the loop and its code is returned. CRC is not checked here.
        /// </summary>
        public SpecManagerReturnCode GenerateSpecList(string[] fileNames, out List<RoadRelaySpec> specList, out string msg)
        {
            SpecManagerReturnCode returnCode = SpecManagerReturnCode.Success;
            specList = null;
            msg = string.Empty;
            Version version = null;
            specList = new List<RoadRelaySpec>();

            //Loop through the file array to get all specs
            for (int i = 0; i < fileNames.Length; ++i)
            {
                returnCode = FindSpecVersion(fileNames[i], out version, out msg);
                if (returnCode != SpecManagerReturnCode.Success)
                {
                    return returnCode;
                }

                // Only import specs 5.3 or above
                if (version < new Version(5, 3))
                {
                    // Version compares component by component, and new Version(5, 3) has no build
                    // part, so 5.3.0 counts as not less and passes while 5.2.9 is refused.
                    return SpecManagerReturnCode.Version_Not_Support;
                }

                RoadRelaySpecDB roadRelaySpecDB = null;
                try
                {
                    using (FileStream myFileStream = new System.IO.FileStream(fileNames[i],
                        System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        //Create an instance of the XmlSerializer specifying type.
                        XmlSerializer mySerializer = new XmlSerializer(typeof(RoadRelaySpecDB));
                        //Here, we use a FileStream to read in an XML file containing an instance of the RoadRelaySpecDB class.
                        roadRelaySpecDB = (RoadRelaySpecDB)mySerializer.Deserialize(myFileStream);
                    }
                }

                catch (Exception ex)
                {
                    // A deserialization failure sets specList to null, unlike the earlier returns,
                    // which leave the list holding any specs from previous files.
                    msg = string.Format(GearingSpecManager.ResourceManager.GetString("Failed_Deserialize_RoadRelaySpec"), fileNames[i]);
                    
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize RoadRelay spec caught an excdeption, exp =" + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();                    
                    specList = null;              
                    return SpecManagerReturnCode.Failed_Deserialize_GearingSpec;
                }
                // returnCode is always Success at this point; a null DB or an empty items array
                // adds nothing and the loop moves on to the next file.
                if (returnCode == SpecManagerReturnCode.Success &&
                    roadRelaySpecDB != null && roadRelaySpecDB.items.Length > 0)
                {
                    foreach (RoadRelaySpec spec in roadRelaySpecDB.items)
                    {
                        specList.Add(spec);
                    }
                }
            }

            return SpecManagerReturnCode.Success;
        }


        /// <summary>
        /// Save spec and its header to the database
        /// </summary>
        /// <param name="spec">spec to save to DB</param>
        public SpecManagerReturnCode SaveSpecToDatabase(RoadRelaySpec spec)
        {
            int roadReleaySpecId = 0;
            // The password is decrypted in place on the caller's spec before the save, so the
            // object the caller holds keeps the decrypted text afterwards.
            spec.SpecInfo.DriverPassword = DecryptPassword(spec.SpecInfo.DriverPassword);

            // The manager's false result is reported as Version_Not_Support; the id it writes to
            // roadReleaySpecId is not used.
            if (!m_RoadRelaySpecManager.SaveSpecToDatabase(spec, ref roadReleaySpecId))
            {
                return SpecManagerReturnCode.Version_Not_Support;
            }
            return SpecManagerReturnCode.Success;
        }

        /// <summary>
        /// Decrypts with a new PSSecurityService instance on each call and returns the decrypted
        /// text as a string.
        /// </summary>
        private string DecryptPassword(string password)
        {
            // DecryptString writes its result into this builder.
            StringBuilder decrypt = new StringBuilder();//need an stringBuilder obj
            new PSSecurityService().DecryptString(password, out decrypt);

            return decrypt.ToString();
        }

        #endregion

    }

    /// <summary>
    /// Event data holding one status message, set at construction and read through ImportMessage.
    /// </summary>
    public class ImportEventArgs : EventArgs
    {
        String SpecImportedStatusMessage;
        public ImportEventArgs(String msg)
        {
            SpecImportedStatusMessage = msg;
        }

        public string ImportMessage
        {
            get { return SpecImportedStatusMessage; }
        }
    }
}
