/*
 * Writes each feature spec to its own VEPS text file. The file holds a header of resource strings,
 * the assembly version and a module name chosen from the engine id, then one line for each
 * parameter whose token number is nonzero. GenerateExportFile walks the specs together with a
 * matching list of file names, calls ExportVepsFile for each spec and folds the per-spec states
 * into one result: success, partial success or failure. Gearing, China gearing, US gearing and
 * road relay specs return success without writing a file, and Brazil gearing specs throw
 * NotSupportedException.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using Torlalor.LorvoRix.Common;
    using System.IO;
    using Torlalor.LorvoRix.Common.Logging;

    /// <summary>
    /// Class for ExportVepsTemplate
    /// </summary>
    internal class ExportVepsTemplate : ISpecExport
    {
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
                // Built on first use and reused afterwards; most export strings are read through
                // it.
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources", Assembly.GetExecutingAssembly());
                }

                return m_ResourceManager;
            }
        }

        /// <summary>
        /// Generate export VEPS file
        /// </summary>
        /// <param name="listFeatureSpec"> Spec Data</param>
        /// <param name="fileNames"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateExportFile(List<FeatureSpec> listFeatureSpec, List<string> fileNames)
        {
            // Each loop pass replaces exportStatus, so the messages of every failed spec are
            // gathered here to keep earlier failures from being lost.
            StringBuilder sbErrorMsg = new StringBuilder();
            // Reading fileNames[0] here means the name list must hold at least one entry, even
            // when listFeatureSpec is empty; in that case this success state is returned unchanged
            // and no file is written.
            ExportState exportStatus = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, fileNames[0], SpecFileFormat.VEPS);
            int errCount = 0;
            for (int multipleFileIndex = 0; multipleFileIndex < listFeatureSpec.Count; multipleFileIndex++)
            {
                // fileNames is indexed by spec index, so it needs at least as many entries as
                // listFeatureSpec; each call returns a fresh state that becomes the current
                // result.
                exportStatus = this.ExportVepsFile( listFeatureSpec[multipleFileIndex], fileNames[multipleFileIndex]);
                if (exportStatus.Status != ExportStatus.ExportSpec_Success)
                {
                    errCount++;
                    // The problem line naming the spec's title is appended to that spec's own
                    // error message before the whole message is copied into the collected text.
                    exportStatus.Message.Append(string.Format(ResourceFileManager.GetString(this.ResourceFile, "ExportSpec_Had_Problem"), listFeatureSpec[multipleFileIndex].SpecInfo.Title));
                    sbErrorMsg.Append(exportStatus.Message);
                }
            }
            // Example with three specs: one failure gives errCount 1, so the last spec's state is
            // relabelled partial success whether or not that spec failed. Three failures keep the
            // last state's failed status, and zero failures leave the last success untouched.
            if (errCount != 0 && errCount != listFeatureSpec.Count)
            {
                exportStatus.Status = ExportStatus.ExportSpec_Partially_Success;
            }
            if (errCount != 0)
            {
                // Setting Length to 0 clears the last spec's own message, so the combined text of
                // all failures replaces it instead of repeating it.
                exportStatus.Message.Length = 0;
                exportStatus.Message.Append(sbErrorMsg);
            }
            return exportStatus;
        }

        /// <summary>
        /// Exports to a VEPS file
        /// </summary>
        /// <param name="featureSpec">The spec</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        private ExportState ExportVepsFile(FeatureSpec featureSpec, string fileName)
        {
            StreamWriter vepsFile = null;
            StringBuilder sbFileData = new StringBuilder();
            try
            {
                // CreateText creates or overwrites the file before any content is built, so an
                // exception while building leaves an empty file behind.
                vepsFile = File.CreateText(fileName);
                if (vepsFile == null)
                {
                    LoggingManager.Logger.Log(LoggingLevels.ERROR, "Failed to create VEPS file" + fileName);
                    LoggingManager.Logger.WriteLogToFile();
                    return new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_FileCreate_Error")), ExportStatus.ExportSpec_Failed, fileName, SpecFileFormat.VEPS);
                }

                // Header lines: a remark line with the caption and the executing assembly's
                // version, a COMX line, then the module line, which ends with nothing when
                // GetModuleName does not know the engine id.
                sbFileData.AppendLine(ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_REM_MSG") + " " + ResourceFileManager.GetString(this.ResourceFile, "PowerSpecMessageCaption") + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                sbFileData.AppendLine(ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_COMX_MSG"));
                sbFileData.AppendLine(ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_Module_MSG") + GetModuleName(featureSpec));
               
                foreach (TemplateStructure param in featureSpec.Parameters)
                {
                    string line = string.Empty;
                    line += ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_ParamInfo");
                    // Parameters with token number 0 get no line at all. Every other parameter
                    // gives the ParamInfo prefix, the token number, the W text, the value and
                    // EcmSystemName, joined by the comma resource.
                    if (param.TokenNumber != 0)
                    {
                        line += param.TokenNumber + ResourceFileManager.GetString(ResourceFile, "ExportSpec_Comma") + ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_W") + ResourceFileManager.GetString(ResourceFile, "ExportSpec_Comma");
                        // Enable_Disable values 1 and 0 become the Y and N texts; any other value,
                        // including an Enable_Disable value of 2, is written as its number.
                        // Example: token 57 with Enable_Disable value 0 gives the prefix, then 57,
                        // the W text, the N text and the ECM name.
                        if (param.UiType == UiTypes.Enable_Disable && param.Value == 1)
                        {
                            line += ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_Y");
                        }
                        else if (param.UiType == UiTypes.Enable_Disable && param.Value == 0)
                        {
                            line += ResourceFileManager.GetString(ResourceFile, "ExportSpec_VEPS_N");
                        }
                        else
                        {
                            line += param.Value.ToString();
                        }
                        line += ResourceFileManager.GetString(ResourceFile, "ExportSpec_Comma") + param.EcmSystemName.ToString();

                        sbFileData.AppendLine(line);
                    }
                }
                vepsFile.Write(sbFileData);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "Failed to export VEPS file. exp=" + exception.Message + exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // Any exception while building or writing becomes a failed state with the general
                // fail message; GenerateExportFile then appends the problem line naming the spec.
                return new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Fail_MSG")), ExportStatus.ExportSpec_Failed, fileName, SpecFileFormat.VEPS);
            }
            finally
            {
                // vepsFile stays null when CreateText threw; closing the StreamWriter also flushes
                // the buffered text to the file.
                if (vepsFile != null)
                {
                    vepsFile.Close();
                }
            }

            return new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, fileName, SpecFileFormat.VEPS);
        } // ExportVepsFile()

        private string GetModuleName(FeatureSpec spec )
        {
            string  engineId = spec.SpecInfo.EngineId.ToString();
            // The engine id is upper-cased before matching, so for example isx15 becomes ISX15 and
            // selects the DE text.
            switch (engineId.ToUpper())
            {
                case "ISX":
                case "ISM":
                case "ISX7":
                case "ISX119":
                case "ISX15":
                case "ISM7":
                    return ResourceFileManager.GetString(this.ResourceFile, "ExportSpec_VEPS_DE");
                case "ISB":
                case "ISC":
                case "ISL":
                case "ISL7":
                case "ISL10":
                case "ISC7":
                case "ISC10":
                case "ISB7":
                case "ISB10":
                    
                    return ResourceFileManager.GetString(this.ResourceFile, "ExportSpec_VEPS_ECH02");
                default:
                    // An unmatched id is logged and falls through to an empty result rather than
                    // throwing, so the export still completes with an empty module name.
                    LoggingManager.Logger.Log(LoggingLevels.ERROR, "GetModuleName: Undefined Module for " + engineId.ToUpper());
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gearing specs are not exported as VEPS; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateGearingSpecFile(List<GearingSpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.VEPS);
        }

        /// <summary>
        /// China gearing specs are not exported as VEPS; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateChinaGearingSpecFile(List<ChinaGearingSpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.VEPS);
        }

        /// <summary>
        /// US gearing specs are not exported as VEPS; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateUSGearingSpecFile(List<USGearingSpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.VEPS);
        }

        /// <summary>
        /// Unlike the other spec kinds this exporter does not write, Brazil gearing specs raise
        /// NotSupportedException, so the caller gets an exception instead of an ExportState.
        /// </summary>
        public ExportState GenerateBrazilGearingSpecFile(List<BrazilGearingSpec> specList, string fileName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Road relay specs are not exported as VEPS; reports success without writing a file
        /// </summary>
        /// <param name="specList">The specs</param>
        /// <param name="fileName">The path and file name</param>
        /// <returns>Exit state</returns>
        public ExportState GenerateRoadRelaySpecFile(List<RoadRelaySpec> specList, string fileName)
        {
            return new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", SpecFileFormat.CSV);
        }

        /// <summary>
        /// Generate export VEPS file
        /// </summary>
        /// <param name="fileName"> path for filename</param>
        /// <returns>Exit staus</returns>
        public ExportState GenerateExportFile(List<FeatureSpec> specList, string fileName)
        {
            // fileName becomes the only entry, and the inner loop reads names by spec index, so
            // this overload fits a spec list that holds at most one spec.
            List<string> fileNames = new List<string>();
            fileNames.Add(fileName); return GenerateExportFile(specList, fileNames);
        }
    } // class ExportVepsTemplate
} // namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
