/*
 * Writes spec lists to XML files with XmlSerializer. Each public method wraps the specs of one
 * kind in the matching DB container, serializes it to the given path, closes the stream and then
 * calls SecurityService.CrcFile on the finished file with a tag naming the container. Feature
 * specs and road relay specs have their passwords swapped for encrypted text through
 * EncryptPassword just before being added, and swapped back in a finally block. The file therefore
 * holds encrypted values, while the caller's objects end up with their plaintext again. Exceptions
 * inside the try are logged and turned into a failed ExportState carrying the fail message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.Common.Logging;


namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Class for ExportHotSpec
    /// </summary>
    internal class ExportHotSpec : ISpecExport
    {
        /// <summary>
        /// Null until ResourceFile is first read, then kept for the lifetime of this exporter.
        /// </summary>
        private ResourceManager m_ResourceManager = null;
      
        /// <summary>
        /// Resource Manager
        /// </summary>
        public ResourceManager ResourceFile
        {
            get
            {
                // Lazy creation: the first read builds a ResourceManager over the SpecResources
                // base name in the executing assembly, and every later read returns that same
                // instance.
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources", Assembly.GetExecutingAssembly());
                }

                return m_ResourceManager;
            }
        }

        /// <summary>
        /// Generate export HotSpec file
        /// </summary>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateExportFile(List<FeatureSpec> listFeatureSpec, string fileName)
        {
            // The state starts as success and is only changed in the catch block, so a run that
            // reaches the return without an exception reports success with an empty message.
            ExportState exitState = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, fileName,SpecFileFormat.PAR);
            // FileMode.Create creates the file or truncates an existing one. Opening it and
            // building the serializer happen before the try, so an exception from either goes
            // straight to the caller instead of becoming a failed ExportState, and the finally
            // block does not run.
            FileStream stream = new FileStream(fileName, FileMode.Create);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SpecDB));
            SpecDB specDB = new SpecDB();
            // One entry per spec, in list order, holding MasterPassword, NewMasterPassword and
            // NewResetPassword in that order; the finally block relies on both the index and the
            // slot order to put each value back on the right spec.
            List<string[]> originalPasswords = new List<string[]>();

            try
            {
                for (int multipleFileIndex = 0; multipleFileIndex < listFeatureSpec.Count; multipleFileIndex++)
                {                    
                    // The passwords are encrypted in place for writing and the original values are
                    // put back on the caller's specs afterwards. Empty or null
                    // passwords are left as they are.
                    originalPasswords.Add(new string[] { listFeatureSpec[multipleFileIndex].SpecInfo.MasterPassword, listFeatureSpec[multipleFileIndex].SpecInfo.NewMasterPassword, listFeatureSpec[multipleFileIndex].SpecInfo.NewResetPassword });
                    // The originals are recorded before any encryption, so if EncryptPassword
                    // throws partway through a spec, that spec's values are still restored by the
                    // finally block.
                    if (!string.IsNullOrEmpty(listFeatureSpec[multipleFileIndex].SpecInfo.MasterPassword))
                    {
                        listFeatureSpec[multipleFileIndex].SpecInfo.MasterPassword = EncryptPassword(listFeatureSpec[multipleFileIndex].SpecInfo.MasterPassword);
                    }

                    if (!string.IsNullOrEmpty(listFeatureSpec[multipleFileIndex].SpecInfo.NewMasterPassword))
                    {
                        listFeatureSpec[multipleFileIndex].SpecInfo.NewMasterPassword = EncryptPassword(listFeatureSpec[multipleFileIndex].SpecInfo.NewMasterPassword);
                    }

                    if (!string.IsNullOrEmpty(listFeatureSpec[multipleFileIndex].SpecInfo.NewResetPassword))
                    {
                        listFeatureSpec[multipleFileIndex].SpecInfo.NewResetPassword = EncryptPassword(listFeatureSpec[multipleFileIndex].SpecInfo.NewResetPassword);
                    }

                    // The spec is added after its passwords are replaced, and the restore runs
                    // only after Serialize, so the serialized DB sees the encrypted text.
                    specDB.AddItem(listFeatureSpec[multipleFileIndex]);
                }

                xmlSerializer.Serialize(stream, specDB);
                // Closing here, before the CRC step, flushes and releases the file so CrcFile
                // reads the complete content; the second Close in finally then has no further
                // effect, since a FileStream may be closed more than once.
                stream.Close();

                // After writing the file do a CRC check
                SecurityService secure = new SecurityService();
                // An exception thrown by CrcFile is caught below like a write failure, so the
                // state becomes failed even though the XML was already written.
                secure.CrcFile(fileName, "FeatureSpecDB");
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export Feature par file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                // Any exception in the loop, serialization or CRC step ends here; the state is
                // switched to failed with the localized fail message, and the file already created
                // by FileMode.Create is left on disk, possibly partly written.
                exitState.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG"));
                exitState.Status = ExportStatus.ExportSpec_Failed;
            }
            finally
            {
                stream.Close();
                // Runs on success and on failure. Only specs whose originals were recorded are
                // touched: with an exception while encrypting the third of five specs, indexes 0
                // to 2 are restored, and 3 and 4 were never changed.
                for (int restoreIndex = 0; restoreIndex < originalPasswords.Count; restoreIndex++)
                {
                    listFeatureSpec[restoreIndex].SpecInfo.MasterPassword = originalPasswords[restoreIndex][0];
                    listFeatureSpec[restoreIndex].SpecInfo.NewMasterPassword = originalPasswords[restoreIndex][1];
                    listFeatureSpec[restoreIndex].SpecInfo.NewResetPassword = originalPasswords[restoreIndex][2];
                }
            }
            return exitState;
        } // GenerateExportFile()

        /// <summary>
        /// Each call creates its own SecurityService and returns the text that EncryptString
        /// produced for the given password.
        /// </summary>
        private string EncryptPassword(string password)
        {

            SecurityService security = new SecurityService();
            StringBuilder rawPassword = new StringBuilder();
            // The out argument replaces the builder created on the line above; the text of the
            // builder that EncryptString assigns is what this method returns.
            security.EncryptString(password, out rawPassword);
            return rawPassword.ToString();

        } // EncryptPassword()

        /// <summary>
        /// Generate export HotSpec file
        /// </summary>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateGearingSpecFile(List<GearingSpec> specList, string fileName)
        {
            // Gearing export: the same create, serialize, close and CRC sequence as the feature
            // export, with no password handling; each spec is added as given.
            ExportState exitState = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.PAR);
            // Opened before the try, as in the feature export, so a failure to open the file is
            // thrown to the caller rather than reported as a failed state.
            FileStream stream = new FileStream(fileName, FileMode.Create);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(GearingSpecDB));
                GearingSpecDB specDB = new GearingSpecDB();
                for (int multipleFileIndex = 0; multipleFileIndex < specList.Count; multipleFileIndex++)
                {
                    specDB.AddItem(specList[multipleFileIndex]);
                }
                xmlSerializer.Serialize(stream, specDB);
                stream.Close();

                // After writing the file do a CRC check
                SecurityService secure = new SecurityService();
                secure.CrcFile(fileName, "GearingSpecDB");
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export Gearing par file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                exitState.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG"));
                exitState.Status = ExportStatus.ExportSpec_Failed;
            }
            finally
            {
                // On success the stream was already closed; this covers the path where AddItem or
                // Serialize threw before that Close.
                stream.Close();
            }

          return exitState;
        } // GenerateGearingSpecFile()

        /// <summary>
        /// Generate export HotSpec file
        /// </summary>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateChinaGearingSpecFile(List<ChinaGearingSpec> specList, string fileName)
        {
            // China gearing export: the same sequence over a ChinaGearingSpecDB container and its
            // own CRC tag.
            ExportState exitState = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.PAR);
            FileStream stream = new FileStream(fileName, FileMode.Create);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ChinaGearingSpecDB));
                ChinaGearingSpecDB specDB = new ChinaGearingSpecDB();
                for (int multipleFileIndex = 0; multipleFileIndex < specList.Count; multipleFileIndex++)
                {
                    specDB.AddItem(specList[multipleFileIndex]);
                }
                xmlSerializer.Serialize(stream, specDB);
                stream.Close();

                // After writing the file do a CRC check
                SecurityService secure = new SecurityService();
                secure.CrcFile(fileName, "ChinaGearingSpecDB");
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export Gearing par file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                exitState.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG"));
                exitState.Status = ExportStatus.ExportSpec_Failed;
            }
            finally
            {
                stream.Close();
            }

            return exitState;
        } // GenerateChinaGearingSpecFile()

        /// <summary>
        /// Generate export HotSpec file
        /// </summary>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateUSGearingSpecFile(List<USGearingSpec> specList, string fileName)
        {
            // US gearing export: the same sequence over a USGearingSpecDB container, with no
            // password handling.
            ExportState exitState = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.PAR);
            FileStream stream = new FileStream(fileName, FileMode.Create);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(USGearingSpecDB));
                USGearingSpecDB specDB = new USGearingSpecDB();
                for (int multipleFileIndex = 0; multipleFileIndex < specList.Count; multipleFileIndex++)
                {
                    specDB.AddItem(specList[multipleFileIndex]);
                }
                xmlSerializer.Serialize(stream, specDB);
                stream.Close();

                // After writing the file do a CRC check
                SecurityService secure = new SecurityService();
                secure.CrcFile(fileName, "GearingSpecDB");
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export Gearing par file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                exitState.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG"));
                exitState.Status = ExportStatus.ExportSpec_Failed;
            }
            finally
            {
                stream.Close();
            }

            return exitState;
        } // GenerateUSGearingSpecFile()


        /// <summary>
        /// Generate export HotSpec file
        /// </summary>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateRoadRelaySpecFile(List<RoadRelaySpec> specList, string fileName)
        {
            // Road relay export: the gearing sequence plus an in-place swap of each spec's driver
            // password, like the feature export.
            ExportState exitState = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.PAR);
            FileStream stream = new FileStream(fileName, FileMode.Create);
            // Original DriverPassword values in spec order, recorded before any encryption. Null
            // and empty values are stored too, so during restore the list index always matches the
            // spec index.
            List<string> originalDriverPasswords = new List<string>();
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(RoadRelaySpecDB));
                RoadRelaySpecDB specDB = new RoadRelaySpecDB();
                for (int multipleFileIndex = 0; multipleFileIndex < specList.Count; multipleFileIndex++)
                {
                    // The driver password is encrypted in place for writing and the original value
                    // is put back on the caller's road relay spec afterwards.
                    originalDriverPasswords.Add(specList[multipleFileIndex].SpecInfo.DriverPassword);
                    if (!string.IsNullOrEmpty(specList[multipleFileIndex].SpecInfo.DriverPassword))
                    {
                        specList[multipleFileIndex].SpecInfo.DriverPassword = EncryptPassword(specList[multipleFileIndex].SpecInfo.DriverPassword);
                    }

                    specDB.AddItem(specList[multipleFileIndex]);
                }
                xmlSerializer.Serialize(stream, specDB);
                stream.Close();

                // After writing the file do a CRC check
                SecurityService secure = new SecurityService();
                secure.CrcFile(fileName, "RoadRelaySpecDB");
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export RoadRelay par file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                exitState.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG"));
                exitState.Status = ExportStatus.ExportSpec_Failed;
            }
            finally
            {
                stream.Close();
                // Restores every recorded driver password, including null or empty ones that were
                // never encrypted; this runs even when serialization or the CRC step failed.
                for (int restoreIndex = 0; restoreIndex < originalDriverPasswords.Count; restoreIndex++)
                {
                    specList[restoreIndex].SpecInfo.DriverPassword = originalDriverPasswords[restoreIndex];
                }
            }

            return exitState;
        } // GenerateRoadRelaySpecFile()


        /// <summary>
        /// Export to several HotSpec files is not used; reports success without writing a file
        /// </summary>
        /// <param name="specList"> Spec Data</param>
        /// <param name="fileNames"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateExportFile(List<FeatureSpec> specList, List<string> fileNames)
        {
            // Neither argument is read, so even a null list gives success; the state carries an
            // empty FileName rather than any entry of fileNames.
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);
        }

        /// <summary>
        /// Brazil gearing export: the same open, serialize, close and CRC sequence as the other
        /// gearing exports, with a BrazilGearingSpecDB container and tag.
        /// </summary>
        public ExportState GenerateBrazilGearingSpecFile(List<BrazilGearingSpec> specList, string fileName)
        {
            ExportState exitState = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.PAR);
            FileStream stream = new FileStream(fileName, FileMode.Create);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(BrazilGearingSpecDB));
                BrazilGearingSpecDB specDB = new BrazilGearingSpecDB();
                for (int multipleFileIndex = 0; multipleFileIndex < specList.Count; multipleFileIndex++)
                {
                    specDB.AddItem(specList[multipleFileIndex]);
                }
                xmlSerializer.Serialize(stream, specDB);
                stream.Close();

                // After writing the file do a CRC check
                SecurityService secure = new SecurityService();
                secure.CrcFile(fileName, "BrazilGearingSpecDB");
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export Gearing par file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                exitState.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG"));
                exitState.Status = ExportStatus.ExportSpec_Failed;
            }
            finally
            {
                stream.Close();
            }

            return exitState;
        }
    } // class ExportHotSpec

} // namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
