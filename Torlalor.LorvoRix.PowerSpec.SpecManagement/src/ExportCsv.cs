namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using Torlalor.LorvoRix.Common;
    using Torlalor.LorvoRix.Common.EcmDataManagement;

    /// <summary>
    /// Class for ExportCsv
    /// </summary>
    internal class ExportCsv : ISpecExport
    {
        /// <summary>
        /// System name id of the total GVW profile question
        /// </summary>
        private const int SetTotalGvwInPoundsId = 1076;

        /// <summary>
        /// System name id of the cooling object selection
        /// </summary>
        private const int CoolingObjPessSelectionId = 1429;

        /// <summary>
        /// System name id of the torque control selection
        /// </summary>
        private const int TorqControlId = 1407;

        /// <summary>
        /// System name id of the adaptive derate parameter
        /// </summary>
        private const int AdapDerateId = 1441;

        /// <summary>
        /// System name id of the maximum derate parameter
        /// </summary>
        private const int MaxDerateId = 1440;

        /// <summary>
        /// System name id of the idle speed adjust parameter
        /// </summary>
        private const int IdlevSpeedAdjustId = 1408;

        /// <summary>
        /// Feature id of the key (password) parameter
        /// </summary>
        private const int KeyIdFeatureId = 1063;

        /// <summary>
        /// Private member
        /// </summary>
        private ResourceManager m_ResourceManager = null;
        /// <summary>
        /// Resource Manager
        /// </summary>
        public ResourceManager ResourceFile
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources", Assembly.GetExecutingAssembly());
                }
                
                return m_ResourceManager;
            }
        }

        /// <summary>
        /// Generate export CSV file
        /// </summary>
        /// <param name="listFeatureSpec"> Spec Data</param>
        /// <param name="fileNames"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateExportFile(List<FeatureSpec> listFeatureSpec, List<string> fileNames)
        {
            // The loop reuses one status object per spec, so the returned state is the last
            // spec's; the problem messages of all failed specs are collected and replace its
            // message. An earlier failure followed by a final success still ends as partial
            // success through the count check below.
            StringBuilder sbErrorMsg = new StringBuilder();
            ExportState exportStatus = new ExportState();
            int errCount = 0;
            // fileNames must hold at least as many entries as listFeatureSpec, one path per spec
            // by index, or the indexer throws.
            for (int multipleFileIndex = 0; multipleFileIndex < listFeatureSpec.Count; multipleFileIndex++)
            {
                exportStatus = this.ExportSpecAsCsv(listFeatureSpec[multipleFileIndex], fileNames[multipleFileIndex]);
                if (exportStatus.Status != ExportStatus.ExportSpec_Success)
                {
                    errCount++;
                    exportStatus.Message.Append(string.Format(ResourceFileManager.GetString(this.ResourceFile, "ExportSpec_Had_Problem"), listFeatureSpec[multipleFileIndex].SpecInfo.Title));
                    sbErrorMsg.Append(exportStatus.Message);
                }
            }
            // Status is only overwritten when some but not all specs failed; if every spec failed,
            // the last failed state is returned, and with an empty list the default ExportState is
            // returned untouched.
            if (errCount != 0 && errCount != listFeatureSpec.Count)
            {
                exportStatus.Status = ExportStatus.ExportSpec_Partially_Success;
            }
            if (errCount != 0)
            {
                exportStatus.Message.Length = 0;
                exportStatus.Message.Append(sbErrorMsg);
            }
            return exportStatus;
        }

        /// <summary>
        /// Generate export CSV file
        /// </summary>
        /// <param name="specList"> Spec Data</param>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateExportFile(List<FeatureSpec> specList, string fileName)
        {
            List<string> fileNames = new List<string>();
            // Wraps the single path in a list, so only a one-spec list lines up with the per-index
            // file names of the list overload.
            fileNames.Add(fileName); return GenerateExportFile(specList, fileNames);
        }


        /// <summary>
        /// Exports to a ASCII file for single spec
        /// </summary>
        /// <param name="featureSpec">The spec</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        private ExportState ExportSpecAsCsv( FeatureSpec featureSpec, string fileName)
        {
            // Zero is the starting marker, so a category or feature whose id casts to zero gets no
            // header line before its first parameter.
            int lastCategory = 0;
            int lastFeatureId = 0;
            // These flags are set by earlier parameters and read by later ones, so they depend on
            // Parameters being ordered with the selection before the parameters it hides; they
            // never reset within one spec.
            bool isPCCPredictiveCoolingObject = false;
            bool isLowVehicleSpeedObject = false;
            FeatureSpec currentSpec = featureSpec;
            StreamWriter csvFile = null;
            StringBuilder sbFileData = new StringBuilder();
            string data = string.Empty;
            try
            {
                csvFile = File.CreateText(fileName);
                // File.CreateText throws rather than returning null, so failures to open the file
                // normally end in the catch block below.
                if (csvFile == null)
                {
                    ExportState exportStatus = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Failed, fileName,SpecFileFormat.CSV);
                    return exportStatus;
                }

                sbFileData = new StringBuilder();
                string sItemData = string.Empty;
                sbFileData.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_CSV_SpecName_MSG") + currentSpec.SpecInfo.Title);
                sbFileData.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_CSV_Date_Saved_MSG") + currentSpec.SpecInfo.TimeStampString);
                sbFileData.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_PS_Version") + SpecManager.ResourceFile.GetString("ExportSpec_Comma") + currentSpec.SpecInfo.SpecVersion);
                sbFileData.AppendLine(new string('-', 80));
                sbFileData.AppendLine(" ");
                sbFileData.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_CSV_Vehicle_Profile_MSG"));
                sbFileData.AppendLine(new string('-', 80));

                // Add Vehicle Profile
                List<ProfileManagement.Profile> profileList = currentSpec.Profile;
                ProfileManagement.Profile profile = null;
                for (int profileIndex = 0; profileIndex < profileList.Count; profileIndex++)
                {
                    profile = profileList[profileIndex];            
                    
                    // Profile entries whose English value is -1 are left out of the report.
                    if (profile.EnglishValue != -1)
                    {
                        data = profile.QuestionText;
                        sbFileData.Append(data + SpecManager.ResourceFile.GetString("ExportSpec_Comma"));
                        sbFileData.Append(profile.EnglishLabel + SpecManager.ResourceFile.GetString("ExportSpec_Comma"));
                        sbFileData.AppendLine(profile.Unit);                        
                    }

                    // When the total GVW question text matches the localized "No", the loop also
                    // skips the two profile entries after it, since the loop's own increment adds
                    // a third step; two extra entries past the end simply end the loop.
                    if (profile.SystemNameId == SetTotalGvwInPoundsId)
                    {
                        if (profile.QuestionText == SpecManager.ResourceFile.GetString("ExportSpec_NO"))
                        {
                            profileIndex = profileIndex + 2;
                        }
                    }
                }

                sbFileData.AppendLine(" ");
                sbFileData.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_Features_Param_MSG"));
                sbFileData.AppendLine(new string('-', 80));

                foreach (TemplateStructure param in currentSpec.Parameters)
                {
                    // A category header is written each time the category id changes, so the same
                    // category split by other categories gets its header again.
                    if ((int)param.CategoryId != lastCategory)
                    {
                        sbFileData.AppendLine(" ");
                        sbFileData.AppendLine(SpecManager.GetDisplayNameFromSystemName(param.CategoryId));
                        sbFileData.AppendLine(new string('-', 80));
                        lastCategory = (int)param.CategoryId;
                    }
                    // Only add the feature header if the features are different
                    if ((int)param.FeatureId != lastFeatureId)
                    {
                        sbFileData.AppendLine(" ");
                        sbFileData.AppendLine(SpecManager.GetDisplayNameFromSystemName(param.FeatureId));
                        sbFileData.AppendLine(new string('-', 80));
                        lastFeatureId = (int)param.FeatureId;
                    }
                    // Now add the feature value
                    if (param.UiType == UiTypes.Enable_Disable)
                    {
                        // Zero and negative values both read as disabled; any positive value reads
                        // as enabled.
                        if (param.Value <= 0)
                        {
                            data = SpecManager.ResourceFile.GetString("ExportSpec_Disable");
                        }
                        else
                        {
                            data = SpecManager.ResourceFile.GetString("ExportSpec_Enable");
                        }
                    }
                    else if (param.UiType == UiTypes.Presentation_Feature)
                    {
                        if (param.Value <= 0)
                        {
                            data = SpecManager.ResourceFile.GetString("ExportSpec_NO");
                        }
                        else
                        {
                            data = SpecManager.ResourceFile.GetString("ExportSpec_YES");
                        }
                    }
                    else if (param.UiType == UiTypes.Combo_Selection)
                    {
                        data = TemplateStructure.GetTrimSelectionText(new TrimStructure() { OldValue = param.Value, Selection = param.Selections }, false);

                        // The match is against localized text, so the predictive cooling check
                        // depends on the selection text and the UI language resource agreeing.
                        if (param.SystemNameId == CoolingObjPessSelectionId && data.Contains(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UISpec_PCC_Predictive"))) //IR-262252
                        {
                            isPCCPredictiveCoolingObject = true;
                        }
                        if (param.SystemNameId == TorqControlId && data.Contains(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UISpec_TorqueControlBase")))
                        {
                            isLowVehicleSpeedObject = true;
                        }
                    }
                    else if (param.UiType == UiTypes.Text_Field)
                    {
                        // The key parameter's value is never written out; a fixed resource text
                        // stands in for it in the report.
                        if ((int)param.FeatureId == KeyIdFeatureId)
                        {
                            data = SpecManager.ResourceFile.GetString("ExportSpec_Encyrpted_PWD"); //IR-395949
                        }
                        else
                        {
                            data = param.Value.ToString();
                        }
                    }
                    else
                    {
                        data = param.Value.ToString();
                    }
                    

                    // The adaptive and maximum derate rows are left out unless an earlier cooling
                    // selection matched the predictive text; the value is still computed above but
                    // discarded.
                    if ((!isPCCPredictiveCoolingObject) && (param.SystemNameId == AdapDerateId || param.SystemNameId == MaxDerateId))//IR-262252
                    {
                        continue;
                    }
                    // The idle speed adjust row is left out once an earlier torque control
                    // selection matched the base text.
                    if (isLowVehicleSpeedObject && param.SystemNameId == IdlevSpeedAdjustId)
                    {
                        continue;
                    }

                    sbFileData.Append(param.DisplayText + SpecManager.ResourceFile.GetString("ExportSpec_Comma"));
                    sbFileData.Append(data);
                    sbFileData.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_Comma") + param.UnitText);
                }

                // The whole report is built in memory first, so a failure while building writes
                // nothing and the finally block only closes the empty file.
                csvFile.Write(sbFileData);
            }
            catch (Exception exception)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.ERROR, "Export CSV file failed." + exception.Message + exception.StackTrace);
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                ExportState exportStatus = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Failed, fileName, SpecFileFormat.CSV);
                return exportStatus;
            }
            finally
            {
                if (csvFile != null)
                {
                    csvFile.Close();
                }
            }

            // Success carries an empty message, which the list overload appends to when another
            // spec fails.
            return new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.CSV);
        } // ExportSpecAsCsv()


        /// <summary>
        /// Gearing specs are not exported as CSV; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateGearingSpecFile(List<GearingSpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.CSV); 
        }

        /// <summary>
        /// Road relay specs are not exported as CSV; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateRoadRelaySpecFile(List<RoadRelaySpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.CSV);
        }

        /// <summary>
        /// China gearing specs are not exported as CSV; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateChinaGearingSpecFile(List<ChinaGearingSpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.CSV);
        }

        /// <summary>
        /// US gearing specs are not exported as CSV; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateUSGearingSpecFile(List <USGearingSpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.CSV);
        }

        /// <summary>
        /// Brazil gearing specs throw here instead of reporting success like the other unsupported
        /// spec types.
        /// </summary>
        public ExportState GenerateBrazilGearingSpecFile(List<BrazilGearingSpec> specList, string fileName)
        {
            throw new NotSupportedException();
        }
    } // class ExportCsv

} // namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
