using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using System.Data.SqlServerCe;
using System.Text;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This is the concrete engine spec manager
    /// </summary>
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {
        #region  Class Variables
        #region "Statics"
		/// <summary>
		/// Static, so one value is shared by every EngineSpecManager instance, including the
		/// temporary instance that ConvertX15EngineBasedOnSeries creates.
		/// </summary>
		public static NewParameterStructure m_NewParameterStructure;
        #endregion
        #region "Members"        
        /// <summary>
        /// The security service
        /// </summary>
        SecurityService m_SecurityService;

        /// <summary>
        /// The resource file manager
        /// </summary>
        ResourceManager m_ResourceManager;
        /// <summary>
        /// contains the collection of spec info objects
        /// </summary>
        private ObservableCollection<SpecInformation> m_SpecList = new ObservableCollection<SpecInformation>();
        /// <summary>
        /// DEE spec flag
        /// </summary>  
		private bool m_DEESpec = false;
        /// <summary>
        /// Variable used to store the feature spec object
        /// </summary>
        private FeatureSpec m_FeatureSpec = null;
        /// <summary>
        /// Variable at specific template
        /// </summary>
        private Dictionary<int, TemplateStructure> m_FeatureDictionary = null;
        bool m_IsConfigureEcmPasswordDisabled = false;

        #endregion
        #endregion

        #region "Delegates"
        /// <summary>
        /// Occurs when adding or removing PCIDs is done.
        /// </summary>
        public event AddRemovePCIDsEventHandler AddRemovePCIDsCompleted;
        #endregion
        #region "Delegate Dispatchers"
        /// <summary>
        /// Method to update pcids which are currently added to HotSpec.
        /// </summary>
        /// <param name="msg">It is message.</param>
        private void OnAddPCIDsDone(string msg)
        {
            // With no subscriber the message is dropped, so callers of the PCID methods get no
            // feedback other than the event.
            if (AddRemovePCIDsCompleted != null)
            {
                // The same event arguments type carries the add, remove, already-present and
                // failure messages, so handlers tell the cases apart only by the text.
                AddRemovePCIDsEventArgs removePcidsContinued = new AddRemovePCIDsEventArgs(msg);
                AddRemovePCIDsCompleted(this, removePcidsContinued);
            }
        }
        #endregion

        #region Methods

        #region "Other Methods"

        #region Subroutines
        #region "User_Data_Spec Methods"

        /// <summary>
        /// Adds the new pcids to spec.
        /// </summary>
        /// <param name="pcids">The pcids.</param>
        /// <param name="spec">The spec information.</param>
        public void AddNewPCIDsToHotSpec(string pcids, SpecInformation spec)
        {
            string[] listPcids = spec.PCID.Split(new char[] { '|' });
            string[] listAddPcids = pcids.Split(new char[] { '|' });
            bool isPCIDsFound = false;
            bool isSuccess = false;
            // Comma-joined form used only in the messages, for example "A|B" becomes "A,B".
            string displayPcids = pcids.Replace('|', ',');
            for (int i = 0; i < listAddPcids.Length; i++)
            {
                // This is a substring test on the whole joined string, not a per-item comparison:
                // with PCID "123|45", adding "12" counts as present and is skipped.
                if (!spec.PCID.Contains(listAddPcids[i]))
                {
                    // The first PCID goes in without a separator, so an empty list plus "A" gives
                    // "A", and "A" plus "B" then gives "A|B".
                    if (string.IsNullOrEmpty(spec.PCID))
                    {
                        spec.PCID += listAddPcids[i];
                    }
                    else
                    {
                        spec.PCID = spec.PCID + "|" + listAddPcids[i];
                    }
                    // Set when at least one PCID was appended, so the spec is saved once for the
                    // whole batch.
                    isPCIDsFound = true;                    
                }
            }
            int specId = spec.SpecId;
            try
            {
                // The save happens only after the in-memory PCID string is complete. If the save
                // fails, spec.PCID keeps the appended values anyway.
                if (isPCIDsFound)
                {
                   isSuccess = this.SaveSpecInfoToDatabase(spec, ref specId);
                }
                else
                {
                    // With nothing new to add, no save runs. isSuccess stays false, so the failed
                    // message below is raised after this one.
                    OnAddPCIDsDone(ResourceFileManager.GetString(ResourceFile, "PCID_EXIST_IN_HOTSPEC", displayPcids, spec.Title));
                }
            }
            catch(SaveSpecInfoToDatabseFailedException)
            {
                // A save failure of this exception type reaches the caller as a fresh instance.
                // Any other exception is only logged.
                throw new SaveSpecInfoToDatabseFailedException();
            }
            catch (Exception ex)
            {
                // Logged failures leave isSuccess false, which leads to the failed message below.
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From AddNewPCIDsToHotSpec(): Saving specInfo to the database encountered an error: " + ex.Message + ex.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
            }

            // isSuccess is true only when a save actually ran and returned true.
            if (isSuccess)
            {
                OnAddPCIDsDone(ResourceFileManager.GetString(ResourceFile, "PCID_ADDED_SUCCESS_MSG", displayPcids, spec.Title));
            }
            else
            {
                OnAddPCIDsDone(ResourceFileManager.GetString(ResourceFile, "PCID_ADDED_FAILED_MSG", displayPcids, spec.Title));
            }

        }

        /// <summary>
        /// Removes the PCIDs from spec.
        /// </summary>
        /// <param name="pcids">The pcids.</param>
        /// <param name="spec">The spec.</param>
        public void RemovePCIDsFromHotSpec(string pcids,SpecInformation spec)
        {
            // Splitting an empty PCID gives one empty item, which then sits in the list but cannot
            // match a non-empty PCID to remove.
            string[] listPcids = spec.PCID.Split(new char[] { '|' });
            List<string> pcidList = new List<string>();
            string[] listRemovePcids = pcids.Split(new char[] { '|' });
            //below variable is intialized to empty string to avoid warning
            string updatedPCIDS = string.Empty;
            bool isPCIDsFound = false;
            bool isSuccess = false;
            string removedPCIDS = string.Empty;
            for (int i = 0; i < listPcids.Length; i++)
            {
                    pcidList.Add(listPcids[i]);
            }
            // Each requested PCID removes at most one entry, the first exact (case-sensitive)
            // match. For example, PCID "A|B|C" and request "B|D" leave [A, C] and record "B,".
            for (int i = 0; i < listRemovePcids.Length; i++)
            {                
                    for (int j = 0; j < pcidList.Count; j++)
                    {
                        if (listRemovePcids[i] == pcidList[j])
                        {
                            // The removed ids are gathered comma-separated for the message, and
                            // the trailing comma is trimmed further down.
                            removedPCIDS = removedPCIDS + pcidList[j] + ",";
                            pcidList.RemoveAt(j);
                            isPCIDsFound = true;
                            break;
                        }
                    }
            }
            int specId = spec.SpecId;
            try
            {
                // When nothing matched, no save runs and no message is raised at all. Only a
                // successful removal is reported.
                if (isPCIDsFound)
                {
                    for (int k = 0; k < pcidList.Count; k++)
                    {
                        // The last remaining item is appended without a trailing '|', so [A, C]
                        // becomes "A|C". Removing every PCID leaves an empty string.
                        if (pcidList.Count == 1 || k == pcidList.Count - 1)
                        {
                            updatedPCIDS = updatedPCIDS + pcidList[k];
                        }
                        else
                        {
                            updatedPCIDS = updatedPCIDS + pcidList[k] + "|";
                        }
                    }
                    // spec.PCID is replaced before the save, so the object keeps the reduced list
                    // even if the save fails.
                    spec.PCID = updatedPCIDS;
                    if (removedPCIDS.EndsWith(","))
                    {
                        removedPCIDS = removedPCIDS.Remove(removedPCIDS.LastIndexOf(","));
                    }
                    isSuccess = this.SaveSpecInfoToDatabase(spec, ref specId);
                }
            }
            catch (SaveSpecInfoToDatabseFailedException)
            {
                // As in the add path, only this exception type is passed on; everything else is
                // logged and leaves isSuccess false.
                throw new SaveSpecInfoToDatabseFailedException();
            }
            catch (Exception ex)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From RemovePCIDsFromHotSpec(): Saving specInfo to the database encountered an error: " + ex.Message + ex.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
            }
            if (isSuccess)
            {
                OnAddPCIDsDone(ResourceFileManager.GetString(ResourceFile, "PCID_REMOVED_SUCCESS_MSG", removedPCIDS, spec.Title));
            }
        }

        /// <summary>
        /// saves the specInfo to the database
        /// </summary>
        /// <param name="spec">the data to be persisted</param>
        /// <param name="specId"></param>
        /// <returns>flag representing success or failure</returns>
        private bool SaveSpecInfoToDatabase(SpecInformation spec, ref int specId)
        {
            try
            {
                // The whole SpecInformation object is serialized. The profile and parameter
                // columns are not touched by this method.
                Byte[] buffer = new BinaryFormatter().ToByteArray(spec);
                bool isHotSpec = spec.HotSpec;
                bool isReadTripSpec = spec.ReadTrip;
                SqlCeCommand command;
                // A SpecId of -1 marks a spec that has no row yet, so a row is inserted. Any other
                // id updates the existing row's Spec_Info.
                if (spec.SpecId == -1)
                {
                    string emission = Convert.ToString((int)spec.EngineId);
                    command = new SqlCeCommand("INSERT INTO " + SpecManager.Instance.SelectedEngineSpecDatabase + " (Spec_Info) VALUES(@Spec_Info)");
                }
                else
                {
                    command = new SqlCeCommand("UPDATE " + SpecManager.Instance.SelectedEngineSpecDatabase + " SET Spec_Info=@Spec_Info WHERE Spec_Id=@Spec_Id");
                    // The id is bound as an NVarChar string against Spec_Id.
                    command.Parameters.Add("@Spec_Id", SqlDbType.NVarChar).Value = spec.SpecId.ToString();
                }
                command.Parameters.Add("@Spec_Info", SqlDbType.Image, buffer.Length).Value = buffer;
                //Assign the proper connection reference
                command.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                //Save the new spec
                command.ExecuteNonQuery();
                // The list is reloaded because an insert does not hand back the new id. This
                // refresh also raises the SpecCollection change notification.
                GetSpecListFromDatabase();
                // specId ends as the id of the last entry in the refreshed collection whose Title
                // equals the saved title. It stays -1 if no entry matches, for example when the
                // spec's market differs from the current MarketSetting and the reload filters it
                // out.
                specId = -1;
                for (int specCount = 0; specCount < SpecCollection.Count; specCount++)
                {
                    if (SpecCollection[specCount].Title == spec.Title)
                    {
                        specId = SpecCollection[specCount].SpecId;
                    }
                }
            }
            catch (Exception ex)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From SaveSpecInfoToDatabase(): saves specInfo to the database encountered an error: " + ex.Message + ex.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                // Every failure, including a failed insert or update, is logged and reported only
                // through the false return. The ref specId keeps whatever value it had reached.
                return false;
            }
            return true;
        }

        /// <summary>
        /// populates the SpecList with the data from the User_Data_Spec database
        /// </summary>
        /// <returns>the SpecList object</returns>
        public ObservableCollection<SpecInformation> GetSpecListFromDatabase()
        {
            SpecInformation info = null;
            // The shared list is emptied first, so after a failure it stays empty, and the method
            // returns null.
            m_SpecList.Clear();
            string specVersion = string.Empty;

            Byte[] binaryData = null;

            SqlCeResultSet resultSet = null;
            int dataLength = 0;

            try
            {
                resultSet = null;
                try
                {
                    // The size query runs only when the table has rows. On an empty table
                    // dataLength stays 0, and the row loop has nothing to read.
                    SqlCeCommand cmdCommand_Row = new SqlCeCommand("SELECT COUNT(Spec_Id) FROM " + SpecManager.Instance.SelectedEngineSpecDatabase, SpecManager.Instance.DatabaseConnection_User_Data);
                    if ((int)cmdCommand_Row.ExecuteScalar() > 0)
                    {
                        SqlCeCommand cmdCommand = new SqlCeCommand("SELECT MAX(DATALENGTH (Spec_Info)) FROM " + SpecManager.Instance.SelectedEngineSpecDatabase, SpecManager.Instance.DatabaseConnection_User_Data);
                        // The largest Spec_Info blob in the table sizes the buffer for every row,
                        // so shorter rows are read into a buffer with zero bytes after their data.
                        dataLength = (Int32)cmdCommand.ExecuteScalar();
                    }
                    SqlCeCommand command = new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedEngineSpecDatabase, SpecManager.Instance.DatabaseConnection_User_Data);

                    // An error while opening is logged here and leaves resultSet null, which makes
                    // the method return null instead of a list.
                    resultSet = command.ExecuteResultSet(ResultSetOptions.Scrollable);



                }
                catch (Exception ex)
                {
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From GetSpecListFromDatabase(): open the database encountered an error: " + ex.Message + ex.StackTrace);
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                }
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        // Rows whose Spec_Info column is null are skipped. Column 0 is the id, 3
                        // the serialized info and 4 the version string.
                        if (!resultSet.IsDBNull(3))
                        {
                            info = new SpecInformation();
                            binaryData = new Byte[dataLength];
                            resultSet.GetBytes(3, 0, binaryData, 0, binaryData.Length);
                            specVersion = string.Empty;
                            if (!resultSet.IsDBNull(4))
                            {
                                specVersion = resultSet.GetString(4);
                            }

                            if (string.IsNullOrEmpty(specVersion))
                            {
                                specVersion = "5.0.0.0";
                            }
                            info = (SpecInformation)new BinaryFormatter().FromByteArray(binaryData, new Version(specVersion));
                            // The id comes from the row, not the blob, so the stored object's own
                            // SpecId does not matter.
                            info.SpecId = resultSet.GetInt32(0);

                            // Specs stored without a market are treated as US_Canada.
                            if (string.IsNullOrEmpty(info.Market))
                            {
                                info.Market = MarketingSetting.US_Canada.ToString();
                            }

                            // A spec is listed only if its version passes
                            // CheckVersionCompatibility and its market equals the current
                            // MarketSetting. The others are read and dropped.
                            if (ImportSpecs.CheckVersionCompatibility(info.SpecVersion))
                            {
                                if (SpecManager.Instance.MarketSetting.ToString().Equals(info.Market))
                                {
                                    m_SpecList.Add(info);
                                }
                            }
                        }
                    }
                    resultSet.Dispose();
                    resultSet = null;
                    // Listeners are notified under the name SpecCollection after the whole list is
                    // rebuilt, not once per row.
                    NotifyPropertyChanged("SpecCollection");

                    return m_SpecList;
                }
            }
            catch (GetSpecListFromDatabseFailedException)
            {
                // Only this exception type is passed on. Other errors are logged, and the method
                // returns null.
                throw new GetSpecListFromDatabseFailedException();
            }
            catch (Exception ex)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From GetSpecListFromDatabase(): get spec list encountered an error: " + ex.Message + ex.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Updates the spec from database.
        /// </summary>
        /// <param name="specId">The spec id.</param>
        /// <returns></returns>
        public bool UpdateFeatureSpecFromDatabase(int specId)
        {
            bool bRetVal = false;
            List<Profile> profileList = new List<Profile>();

            try
            {
                string errorMessage = "";
                // errorMessage receives any smart-torque correction note from the load, but this
                // method does not use it.
                FeatureSpec retfSpec = GetSpecFromDatabase(specId, out errorMessage);

                if (retfSpec != null)
                {
                    if (new System.Version(retfSpec.SpecInfo.SpecVersion) == new System.Version("6.1.0.46") || new System.Version(retfSpec.SpecInfo.SpecVersion) == new System.Version("6.1.1.0"))
                    {
                        #region Version 6.1 compatbail spec
                        //Convert the Engine profile 
                        if (retfSpec.Profile != null && retfSpec.Profile.Count > 0 &&
                            retfSpec.Profile[0].EnglishValue == 37)//X15 Platform
                        {
                            // The first profile entry holds 37 here. The conversion may rewrite
                            // that entry and the spec's EngineId in place.
                            profileList = ConvertX15EngineBasedOnSeries(retfSpec.Profile, ref retfSpec);

                            // A value still equal to 37 means the series could not be decided, so
                            // nothing is written and false is returned.
                            if (profileList[0].EnglishValue != 37)
                            {
                                // The result of this profile write decides both whether the full
                                // spec is saved and the method's return value.
                                bool bupdateProfile = UpdateProfileDataToDatabase(profileList, retfSpec.SpecInfo.SpecId);

                                if (bupdateProfile)
                                {
                                    // Stamping the current assembly version marks the spec as
                                    // migrated, so later loads no longer match the two versions
                                    // above.
                                    retfSpec.SpecInfo.SpecVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                                    // The whole spec is saved, so its parameters too are in the layout of the version set.
                                    retfSpec.Profile = profileList;
                                    // Its return value is not checked; the result reported is the
                                    // profile update's.
                                    SaveSpecToDatabase(retfSpec, ref specId);
                                    UpdateSpecVersionToDatabase(retfSpec.SpecInfo.SpecVersion, retfSpec.SpecInfo.SpecId);
                                }

                                bRetVal = bupdateProfile;
                            }
                        }
                        else if (retfSpec.Profile != null && retfSpec.Profile.Count > 0 &&
                            retfSpec.Profile[0].EnglishValue == 38)//X12 Platform - specInfo has the stale Engine Id so update specInfo
                        {
                            // For a first profile value of 38 only the engine id and version
                            // change. The profile is saved as loaded, and true is returned.
                            retfSpec.SpecInfo.EngineId = EngineClass.X15_EF;
                            retfSpec.SpecInfo.SpecVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                            SaveSpecToDatabase(retfSpec, ref specId);
                            UpdateSpecVersionToDatabase(retfSpec.SpecInfo.SpecVersion, retfSpec.SpecInfo.SpecId);

                            bRetVal = true;
                        }
                        #endregion // Version 6.1 compatbail spec
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during loading or migration yields false and is logged with the
                // spec id.
                bRetVal = false;
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From UpdateFeatureSpecFromDatabase():  SpecID : " + specId + " Exception : " + ex.Message + ex.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
            }
            return bRetVal;
        }

        /// <summary>
        /// pulls the spec from the database
        /// </summary>
        /// <param name="specId">the specId to pull</param>
        /// <param name="msg">message about a corrected parameter, if any</param>
        /// <returns></returns>
        public FeatureSpec GetSpecFromDatabase(int specId, out string msg)
        {

            FeatureSpec retSpec = null;
            EngineProfile engineProfile = new EngineProfile();
            Dictionary<string, TemplateStructure> templateParamList;
            Dictionary<string, double> defaultValueList = new Dictionary<string, double>();
            string specVersion = string.Empty;

            int dataLength = 0;
            Byte[] binaryData = null;

            SqlCeResultSet resultSet = null;
            // msg starts empty and is set only when the smart-torque selection is corrected below.
            msg = "";

            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;

            try
            {
                resultSet = null;
                try
                {
                    SqlCeCommand cmdCommand_Row = new SqlCeCommand("SELECT COUNT(Spec_Id) FROM " + SpecManager.Instance.SelectedEngineSpecDatabase, SpecManager.Instance.DatabaseConnection_User_Data);
                    if ((int)cmdCommand_Row.ExecuteScalar() > 0)
                    {
                        // This time only the requested row's blob length is taken, so the
                        // spec-info buffer matches that row exactly.
                        SqlCeCommand cmdCommand = new SqlCeCommand("SELECT DATALENGTH (Spec_Info) FROM " + SpecManager.Instance.SelectedEngineSpecDatabase + " WHERE Spec_Id = @Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                        cmdCommand.Parameters.Add("@Spec_Id", SqlDbType.NVarChar).Value = specId.ToString();
                        dataLength = (Int32)cmdCommand.ExecuteScalar();
                    }
                    SqlCeCommand command = new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedEngineSpecDatabase + " WHERE Spec_Id = @Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                    command.Parameters.Add("@Spec_Id", SqlDbType.NVarChar).Value = specId.ToString();

                    // A forward-only read is enough because the single row is processed once.
                    resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                    
                    
                   
                }
                catch (Exception ex)
                {
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From GetSpecFromDatabase(): open the database encountered an error: " + ex.Message + ex.StackTrace);
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                }
                if (resultSet != null)
                {
                    //Create return spec object
                    retSpec = new FeatureSpec();
                    while (resultSet.Read())
                    {
                        specVersion = string.Empty;
                        SpecInformation specInfo = new SpecInformation();
                        if (!resultSet.IsDBNull(4))
                        {
                            specVersion = resultSet.GetString(4);
                        }

                        if (string.IsNullOrEmpty(specVersion))
                        {
                            specVersion = "5.0.0.0";
                        }

                        SpecManager.Instance.SpecVersion = specVersion;

                        // Column 3 must be handled first because the profile step uses
                        // specInfo.Market, and the parameter step uses retSpec.SpecInfo.
                        if (!resultSet.IsDBNull(3))
                        {
                            binaryData = new Byte[dataLength];
                            resultSet.GetBytes(3, 0, binaryData, 0, binaryData.Length);

                            specInfo = (SpecInformation)new BinaryFormatter().FromByteArray(binaryData, new Version(specVersion));
                            specInfo.SpecId = resultSet.GetInt32(0);

                            // Missing market, language and speed-torque selection are filled with
                            // US_Canada, EN and "" so later code can compare them without null
                            // checks.
                            if (string.IsNullOrEmpty(specInfo.Market))
                            {
                                specInfo.Market = MarketingSetting.US_Canada.ToString();
                            }

                            if (string.IsNullOrEmpty(specInfo.Language))
                            {
                                specInfo.Language = Languages.EN.ToString();
                            }

                            if (specInfo.SpeedTorqueOptionSelection == null)
                            {
                                specInfo.SpeedTorqueOptionSelection = "";
                            }
                            retSpec.SpecInfo = specInfo;
                        }

                        if (!resultSet.IsDBNull(1))
                        {
                            // GetBytes with a null buffer returns the column length, so this
                            // buffer is sized exactly to the profile blob.
                            binaryData = new Byte[resultSet.GetBytes(1, 0, null, 0, 0)];
                            resultSet.GetBytes(1, 0, binaryData, 0, binaryData.Length);
                            List<Profile> profile = new List<Profile>();
                            profile = (List<Profile>)new BinaryFormatter().FromByteArray(binaryData, new Version(specVersion));

                            if (specInfo.Market == MarketingSetting.US_Canada.ToString() && new Version(specVersion) < new Version("6.0.0.52"))
                            {
                                ConvertOldSpec(ref profile, ref retSpec);
                            }
                            // engineProfile is built here from the loaded profile and drives the
                            // template choice and filtering in the parameter step. If column 1 is
                            // null, it stays a fresh EngineProfile.
                            engineProfile = UpdateProfileDataFromTemplate(profile, ref retSpec);
                        }

                        if (!resultSet.IsDBNull(2))
                        {
                            //Create a new engine profile.
                            EngineProfile currentEngineProfile = new EngineProfile();

                            //Retrieve the template for the Engine.                      
                            string templateName = GetSpecTemplate(retSpec.SpecInfo.EngineId, "");

                            //Load the template.  Retrieve supported parameters and default values.
                            Dictionary<SystemName, AdeptMatrix> AdeptMatrixDatas = null;
                            bool includeBaroEffect = true;

                            /*for NG2021 Engines, if engine profile has EX package then dont show baroeffect*/
                            EmissionType emission = (EmissionType)engineProfile.FullProfileList[QuestionId.Emission].EnglishValue;
                            // Baro-effect parameters are kept by default. For EPA17_GHG17 engines
                            // the decision depends on how many profile answers exist.
                            if (emission == EmissionType.EPA17_GHG17)
                            {
                                // With four or fewer answers, only an "EX" in the model label
                                // decides; that case also sets the singleton's IsSmartTorqueCal
                                // flag. With more answers, the adept matrix data decides.
                                if (engineProfile.Profile.Count <= 4)
                                {
                                    if (engineProfile.FullProfileList[QuestionId.EngineModelName].EnglishLabel.Contains("EX"))
                                    {
                                        includeBaroEffect = false;
                                        SpecManager.Instance.IsSmartTorqueCal = true;
                                    }
                                }
                                else
                                {
                                    AdeptMatrixDatas = GetAdeptMatrixData();
                                    includeBaroEffect = ShouldExcludeParameter2021(engineProfile, AdeptMatrixDatas, SystemName.Baro_Effects_Gain);
                                }
                            }

                            Dictionary<QuestionId, Profile> questionIDList = new Dictionary<QuestionId, Profile>();
                            foreach (Profile profileItem in engineProfile.Profile)
                            {
                                // Add throws on a repeated QuestionId. The outer catch then logs
                                // it and returns the partly filled spec.
                                questionIDList.Add((QuestionId)profileItem.QuestionId, profileItem);
                            }

                            // For EPA17_GHG17, an ECMUpgrade answer of 0 labelled with the
                            // localized "Profile_No" text is checked against the spec's existing
                            // parameters.
                            if (emission == EmissionType.EPA17_GHG17 && questionIDList.ContainsKey(QuestionId.ECMUpgrade) && questionIDList[QuestionId.ECMUpgrade].EnglishValue == 0
                                && questionIDList[QuestionId.ECMUpgrade].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_No"))
                            {
                                Dictionary<SystemName, TemplateStructure> parameterNameList = new Dictionary<SystemName, TemplateStructure>();
                                foreach (TemplateStructure tempData in retSpec.Parameters)
                                {
                                    // Add throws if two existing parameters share an
                                    // EcmSystemName.
                                    parameterNameList.Add(tempData.EcmSystemName, tempData);
                                }

                                /*if IMAP is part of existing EngineSpec, set ECMUpgrade to Yes*/
                                if (parameterNameList.ContainsKey(SystemName.IMAP_Upload_Enable))
                                {
                                    // Profile must be a class for this indexer assignment to
                                    // compile, so the change also applies to the same object
                                    // inside engineProfile.Profile.
                                    questionIDList[QuestionId.ECMUpgrade].EnglishValue = 1;
                                    questionIDList[QuestionId.ECMUpgrade].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_No");
                                }
                            }

                            // Returns the supported parameters for this template, keyed by name,
                            // after the baro-effect and ECM-upgrade filters above.
                            templateParamList = GetParametersForTemplate(templateName, false, includeBaroEffect, emission, questionIDList, false);

                            //Add Engine Default Dictionary
                            defaultValueList = GetEngineDefaultValues(retSpec, engineProfile.EngineType, engineProfile.IsFromDirectEngineEdit);

                            // Sized from the parameter blob's own length, like the profile buffer.
                            Byte[] templateBinaryData = new Byte[resultSet.GetBytes(2, 0, null, 0, 0)];
                            resultSet.GetBytes(2, 0, templateBinaryData, 0, templateBinaryData.Length);                            
                            BinaryFormatter templateBinaryFormatter = new BinaryFormatter();
                            List<TemplateStructure> parameters = new List<TemplateStructure>();

                            parameters = (List<TemplateStructure>)templateBinaryFormatter.FromByteArray(templateBinaryData, new Version(specVersion));

                            // Check and update speed torque 2 cal is supported or not
                            if (emission == EmissionType.EPA17_GHG17 && !retSpec.SpecInfo.SpecVersion.Contains("9.1"))
                            {
                                if (questionIDList[QuestionId.EngineModelName].EnglishValue == (int)EngineClass.X15_EF)
                                {
                                    msg = CheckSmartTorque2(ref parameters, templateParamList, defaultValueList);
                                }
                            }
                            // Combines the stored values, the supported template entries and the
                            // defaults into retSpec; this is the last step for the row.
                            LoadParameterData(parameters, specInfo, ref retSpec, templateParamList, defaultValueList, engineProfile, false);
                        }
                    }
                    resultSet.Dispose();
                    resultSet = null;
                }
            }
            catch (GetSpecFromDatabseFailedException)
            {
                throw new GetSpecFromDatabseFailedException();
            }
            catch (Exception ex)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "From GetSpecFromDatabase(): get spec from the database encountered an error: " + ex.Message + ex.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
            }
            return retSpec;
        }

        /// <summary>
        /// Uses the stored Speed_Torque_Options_Selection value only as an index into the
        /// template's Selections. If the value is out of range, it is replaced by the engine
        /// default and a message key is returned for the caller. For example, with three selections
        /// a stored 4 gets the default and "UISpec_SmartTorque2Message"; a stored 2 is left alone
        /// and "" is returned.
        /// </summary>
        private static string CheckSmartTorque2(ref List<TemplateStructure> parameters, Dictionary<string, TemplateStructure> supportedParamList, Dictionary<string, double> defaultValueList)
        {
            string errMsg = "";
            bool found = false;

            TemplateStructure newParam;
            Dictionary<int, TemplateStructure> paramlist = new Dictionary<int, TemplateStructure>();
            foreach(TemplateStructure t in parameters)
            {
                // Keyed by SystemNameId. Add throws on a repeated id, and the lookup below throws
                // if the stored parameters lack the speed-torque entry.
                paramlist.Add(t.SystemNameId, t);
            }
            newParam = paramlist[(int)SystemName.Speed_Torque_Options_Selection];
            
            TemplateStructure param;
            supportedParamList.TryGetValue("Speed_Torque_Options_Selection", out param);
            // Value is a double, so only a whole number from 0 up to Selections.Length - 1 counts
            // as found.
            for (int i = 0; i < param.Selections.Length; i++)
            {
                if (newParam.Value == i)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                // The default comes from the engine default dictionary, keyed by the parameter
                // name.
                newParam.Value = defaultValueList["Speed_Torque_Options_Selection"];
                errMsg = "UISpec_SmartTorque2Message";
                
            }

            return errMsg;
        }

        /// <summary>
        /// Method to get Ratings for X15-2017 to check whether ER or Efficiency and Update the Profile values.
        /// </summary>
        /// <param name="profile">It is Profile List.</param>
        /// <param name="fSpec">It is FeatureSpec Object.</param>
        /// <returns>It returns profile list for X15-2017 Engines.</returns>
        public List<Profile> ConvertX15EngineBasedOnSeries(List<Profile> profile, ref FeatureSpec fSpec)
        {
            // returnProfile is the caller's list itself, not a copy, so the rewrites below change
            // the caller's profile.
            List<Profile> returnProfile = profile;

            EngineType engType = EngineType.X15;
            string application = string.Empty;
            int selRatedHP = 0;
            int selPeakTorque = 0;
            int selEngSpeed = 0;
            int dbEngSpeed = 0;
            int ratedSpeed = -1;
            String type = String.Empty;

            // A separate instance performs the template update. The loop below then reads
            // fSpec.Profile.
            EngineSpecManager esm = new EngineSpecManager();

            esm.UpdateProfileDataFromTemplate(returnProfile, ref fSpec);

            // Collects the model, application, horsepower, torque and speed answers from their
            // labels. A label that fails Convert.ToInt32 is logged, and that answer keeps its
            // default of 0.
            for (int i = 0; i < fSpec.Profile.Count; i++)
            {
                try
                {
                    switch ((QuestionId)fSpec.Profile[i].QuestionId)
                    {
                        case QuestionId.EngineModelName:
                            {
                                engType = (EngineType)fSpec.Profile[i].EnglishValue;
                            }
                            break;
                        case QuestionId.Application:
                            {
                                application = fSpec.Profile[i].EnglishLabel;
                            }
                            break;
                        case QuestionId.RatedHP:
                            {
                                selRatedHP = Convert.ToInt32(fSpec.Profile[i].EnglishLabel);
                                // ratedSpeed keeps the position of the RatedHP answer, so its
                                // value can be replaced by a horsepower index later. It stays -1
                                // when that answer is missing.
                                ratedSpeed = i;
                            }
                            break;
                        case QuestionId.PeakTorque:
                            {
                                selPeakTorque = Convert.ToInt32(fSpec.Profile[i].EnglishLabel);
                            }
                            break;
                        case QuestionId.RatedSpeed:
                            {
                                selEngSpeed = Convert.ToInt32(fSpec.Profile[i].EnglishLabel);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "ConvertX15EngineBasedOnSeries() fill profile caught an exception. exp=" + ex.Message + ex.StackTrace);
                }
            }

            // Only an X15_2017 model answer leads to any change. Every other engine type returns
            // the profile unchanged.
            if (engType != EngineType.X15)
            {
                if (engType == EngineType.X15_2017)
                {
                    try
                    {
                        SqlCeResultSet resultSet = null;

                        // The rated speed is looked up in the program-data rating table by
                        // horsepower and peak torque. If several rows match, the last one read
                        // wins.
                        SqlCeCommand ratingCommand = new SqlCeCommand("SELECT Rated_Speed FROM Engine_Fuel_Rating WHERE Model_Name = 'X15-2017' AND  Rated_HorsePower = @Rated_HorsePower AND Peak_Torque = @Peak_Torque;", SpecManager.Instance.DatabaseConnection_Program_Data);
                        ratingCommand.Parameters.Add("@Rated_HorsePower", SqlDbType.NVarChar).Value = selRatedHP.ToString();
                        ratingCommand.Parameters.Add("@Peak_Torque", SqlDbType.NVarChar).Value = selPeakTorque.ToString();
                        resultSet = ratingCommand.ExecuteResultSet(ResultSetOptions.None);

                        while (resultSet.Read())
                        {
                            dbEngSpeed = (int)resultSet["Rated_Speed"];
                        }
                    }
                    catch (Exception ex)
                    {
                        Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "ConvertX15EngineBasedOnSeries() database call caught an exception. exp=" + ex.Message + ex.StackTrace);
                    }

                    // The series is checked only with a known application and a nonzero database
                    // speed. Otherwise type stays empty, and nothing is changed.
                    if (application != "" && dbEngSpeed != 0)
                    {
                        type = ProfileManager.ProfileDatabase.CheckX15Series(application, dbEngSpeed, selEngSpeed);
                    }

                    // "Efficiency" maps to X15_EF on both the first profile entry and the spec.
                    // Any other non-empty result maps the profile to X15_ER and the spec's
                    // EngineId to X15.
                    if (type.Equals("Efficiency"))
                    {
                        returnProfile[0].EnglishValue = (int)EngineType.X15_EF;
                        fSpec.SpecInfo.EngineId = EngineClass.X15_EF;

                        if (ratedSpeed != -1)
                        {
                            // The horsepower answer becomes its position in the X15_EF list for
                            // CPL gearing and standard emission, for example "450" in
                            // ["400","450","500"] becomes 1.
                            returnProfile[ratedSpeed].EnglishValue = GetHPIndex(EngineType.X15_EF, application, GearingCategory.CPL, selRatedHP.ToString(), EmissionType.STANDARD);
                        }
                    }
                    else if (!String.IsNullOrEmpty(type))
                    {
                        returnProfile[0].EnglishValue = (int)EngineType.X15_ER;
                        fSpec.SpecInfo.EngineId = EngineClass.X15;

                        if (ratedSpeed != -1)
                        {
                            returnProfile[ratedSpeed].EnglishValue = GetHPIndex(EngineType.X15_ER, application, GearingCategory.CPL, selRatedHP.ToString(), EmissionType.STANDARD);
                        }
                    }

                }
            }
            return returnProfile;
        }

        /// <summary>
        /// Method to get index value of HP from profile for X15-2017 Engines. 
        /// </summary>
        /// <param name="engineType">It is Engine Type.</param>
        /// <param name="application"> It is Application value.</param>
        /// <param name="gearingCatogery"> It is Gearing Category.</param>
        /// <param name="hpValue"> It is HP Value in the Profile.</param>
        /// <param name="emission"> It is Emission Type.</param>
        /// <returns> It returns the index of HP from Profile.</returns>
        private int GetHPIndex(EngineType engineType, string application, GearingCategory gearingCatogery, string hpValue, EmissionType emission)
        {
            int index = 0;
            // Returns the first exact string match's position. When hpValue is not in the list the
            // result is 0, the same as a match on the first item: "425" against
            // ["400","450","500"] gives 0.
            string[] hpListFromGearProfile = GearingProfile.GetHorsePowerList(engineType, application, gearingCatogery, emission);
            for (int j = 0; j < hpListFromGearProfile.Length; j++)
            {
                if (hpListFromGearProfile[j].Equals(hpValue))
                {
                    index = j;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Converts the old spec.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="featureSpec">The feature spec.</param>

        public void ConvertOldSpec(ref List<Profile> profile, ref FeatureSpec featureSpec)
        {
            // A fresh create-mode profile is built and initialized from the profile database, so
            // the conversion starts from the current question set.
            EngineProfile.CreateProfile(ProfileType.CREATE_MODE);
            EngineProfile engineProfile = EngineProfile.GetEngineProfile();
            engineProfile.Profile = ProfileManager.ProfileDatabase.InitProfile(ProfileType.CREATE_MODE, ref engineProfile);
            // The old profile list and the spec are converted against this profile before it is
            // registered with SetProfile.
            ConvertOlderEngineSpec(ref profile, ref featureSpec, engineProfile);
            EngineProfile.SetProfile(engineProfile);

            // Each converted answer's value is copied into the full profile, and its English label
            // is recomputed from the value, on both the full-profile entry and the list item. The
            // indexer throws if an answer's QuestionId has no entry.
            foreach (Profile profileData in profile)
            {
                engineProfile.FullProfileList[(QuestionId)profileData.QuestionId].EnglishValue = profileData.EnglishValue;
                engineProfile.FullProfileList[(QuestionId)profileData.QuestionId].EnglishLabel = EngineProfile.FindLabel(profileData, profileData.EnglishValue, ProfileUOM.ENGLISH);
                profileData.EnglishLabel = EngineProfile.FindLabel(profileData, profileData.EnglishValue, ProfileUOM.ENGLISH);
            }

            // The converted list replaces the initialized one, and the engine type is then derived
            // from the model label set in the loop above.
            engineProfile.Profile = profile;

            engineProfile.EngineType = EngineProfile.GetEngineType(engineProfile.FullProfileList[QuestionId.EngineModelName].EnglishLabel);
        }
        #endregion // SpecManager Methods

        #endregion
        #endregion
        #endregion
    }
}
