/*
 * Runs spec exports from a Windows Forms save dialog and reports each finished export through the
 * ExportCompleted event, carrying an ExportState. ExportFeatureSpec proposes a file name, shows
 * the dialog and, on OK, branches on PAR, CSV or VEPS, with each branch writing through its own
 * ISpecExport implementation. The US, China and Brazil gearing and road relay exports come in
 * pairs: the dialog overload forwards the chosen name to an overload that takes a file name and a
 * checkFileExist flag. One SaveFileDialog, the last file name m_FileName and m_UserMessage are
 * shared by all calls, so each dialog method rewrites the dialog's FileName, and in most cases its
 * Filter, before showing it. NeedAbort asks the user before an existing file is overwritten, and a
 * No answer becomes an abort status.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Torlalor.LorvoRix.Common;
using MultilingualFramework.ViewModels;


namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class SpecExportManager
    {
        #region Member Variables

        /// <summary>
        /// Single dialog reused by every export. Options set in the constructor persist, while
        /// FileName and, in most methods, Filter are overwritten on each call.
        /// </summary>
        private SaveFileDialog m_SaveSpecDialog = new SaveFileDialog();

        /// <summary>
        /// Event fired when the spec export is done
        /// </summary>
        public event ExportEventHandler ExportCompleted;
        string m_Filter = string.Empty;
        string m_FileExtension = string.Empty;
        string m_UserMessage = string.Empty;
        
        /// <summary>
        /// Created on first use of ResourceFile and cached, so later reads reuse the same manager.
        /// </summary>
        private ResourceManager m_ResourceManager;		// Spec resource manager

        public ResourceManager ResourceFile				// Spec resource file
        {
            get
            {
                // The first GetString call in the constructor triggers this creation.
                if (m_ResourceManager == null)
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources",
                                Assembly.GetExecutingAssembly());
                return m_ResourceManager;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Loads the filter, default extension and a message text from this class's own resource
        /// file, and configures the shared dialog once.
        /// </summary>
        public SpecExportManager()
        {
            m_Filter =ResourceFileManager
                .GetString(this.ResourceFile, "ExportSpec_Filters");
            m_FileExtension = ResourceFileManager
                .GetString(this.ResourceFile, "ExportSpec_EXT");
            m_UserMessage = ResourceFileManager
                .GetString(this.ResourceFile, "ExportSpec_PAR");

            // The loaded filter stays in effect only until an export method replaces it.
            // ExportFeatureSpec sets a hard-coded filter for PAR, VEPS and CSV.
            m_SaveSpecDialog.Filter = m_Filter;
            m_SaveSpecDialog.RestoreDirectory = true;
            m_SaveSpecDialog.DefaultExt = m_FileExtension;
            m_SaveSpecDialog.CheckPathExists = true;
            // The dialog's own overwrite prompt is off because NeedAbort asks instead, once the
            // final name is known. For CSV and VEPS that name differs from the one picked in the
            // dialog.
            m_SaveSpecDialog.OverwritePrompt = false;
            m_SaveSpecDialog.ValidateNames = true;
        }

        #endregion

        #region Private/Protected Methods


        /// <summary>
        /// Event args are built only when a handler is attached. They hold a copy of the state
        /// struct but share its Message builder.
        /// </summary>
        private void OnSpecExportDone(ExportState state)
        {
            if (this.ExportCompleted != null)
            {
                ExportEventArgs args = new ExportEventArgs(state);              
                this.ExportCompleted(this, args);
            }
        }

        /// <summary>
        /// Last file name chosen or computed. Every export method overwrites it, so it reflects
        /// only the export in progress.
        /// </summary>
        string m_FileName = string.Empty;

        /// <summary>
        /// Exports feature specs after the user picks a target. PAR writes the whole list to the
        /// chosen file. CSV and VEPS write one spec to a name derived from the chosen one, or
        /// several specs to one file per spec in the chosen folder. CSV exports replace elements of
        /// the caller's list with unit-converted specs before writing.
        /// </summary>
        public void ExportFeatureSpec(List<FeatureSpec> featureSpecList, SpecFileFormat specFileType, bool isHot , bool isQC)
        {
            StringBuilder xmlBuilder = new StringBuilder();

            ExportStatus status                 = ExportStatus.ExportSpec_Success;
            // stateAll is what the event reports. stateFile holds the writer's result for
            // multi-spec exports, and stateCSVVeps holds the per-file overwrite outcome from
            // SetFileNames.
            ExportState stateAll                = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);
            ExportState stateFile               = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);
            ExportState stateCSVVeps            = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);
            StringBuilder CSVMSg = new StringBuilder();
            string fileExt;
                      
            // The suffix is built up before the extension. For example, isHot and isQC with PAR
            // give "-Feature-HotSpec QC.par", which is then appended to the title or to "All".
            string fileNameWithoutExt = "-Feature";

            if (isHot)
            {
                fileNameWithoutExt += "-HotSpec";
            }

            if (isQC)
            {
                fileNameWithoutExt += " QC";
            }

            // Any other format adds no extension and keeps whatever filter the dialog last had.
            if( specFileType == SpecFileFormat.PAR )
            {
                fileNameWithoutExt += ".par";
                m_SaveSpecDialog.Filter = "Parameter File(*.par)|*.par";
            }
            else if(specFileType == SpecFileFormat.VEPS)
            {
                fileNameWithoutExt += ".par";
                m_SaveSpecDialog.Filter = "VEPS Template File(*.par)|*.par";
            }
            else if(specFileType == SpecFileFormat.CSV)
            {
                fileNameWithoutExt += ".csv";
                m_SaveSpecDialog.Filter = "Comma Separated Value File(*.csv)|*.csv";
            }

            // One spec proposes its title as the name. Any other count, zero included, proposes
            // "All" plus the suffix, so element 0 is read only when it exists.
            if (featureSpecList.Count == 1)
            {
                m_SaveSpecDialog.FileName = featureSpecList[0].SpecInfo.Title + fileNameWithoutExt;
            }
            else
            {
                m_SaveSpecDialog.FileName = "All" + fileNameWithoutExt;
            }

            // Cancelling the dialog skips everything below, so no ExportCompleted event is raised.
            if (m_SaveSpecDialog.ShowDialog() == DialogResult.OK)
            {
                m_FileName = m_SaveSpecDialog.FileName;

                if (specFileType == SpecFileFormat.PAR)
                {
                    // PAR checks the name exactly as chosen, without the rewriting CSV and VEPS
                    // apply.
                    status = NeedAbort(m_FileName);
                    if (status == ExportStatus.ExportSpec_Abort)
                    {
                        stateAll = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), ExportStatus.ExportSpec_Abort, m_FileName, SpecFileFormat.PAR);
                    }
                    else
                    {
                        m_UserMessage = string.Empty;
                        // Export the .PAR spec file
                        ISpecExport exportHot = new ExportHotSpec();
                        // The writer supplies the status and message. Format and file name are set
                        // afterwards, so the reported state carries them whatever the writer
                        // returned.
                        stateAll = exportHot.GenerateExportFile(featureSpecList, m_FileName);
                        stateAll.SpecFormat = SpecFileFormat.PAR;
                        stateAll.FileName = m_FileName;

                        // On success the writer's message is replaced. One spec gets the path
                        // message. Several get the multi-spec message followed by the file name on
                        // its own line.
                        if (stateAll.Status == ExportStatus.ExportSpec_Success)
                        {
                            if (featureSpecList.Count == 1)
                            {
                                stateAll.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                            }
                            else
                            {
                                stateAll.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_MultipleSpecMsg"));
                                stateAll.Message.AppendLine(m_FileName);
                            }
                        }
                    }
                }
                else if (specFileType == SpecFileFormat.CSV)
                {
                    // On the single-spec path stateAll is replaced below, so there the format
                    // comes from the new abort state or from the writer's result.
                    stateAll.SpecFormat = SpecFileFormat.CSV;
                    fileExt = ".csv";                 

                    ISpecExport csvExport = new ExportCsv();

                    if (featureSpecList.Count > 0)
                    {
                        //make sure specs are in current UOM
                        for (int fspcnt = 0; fspcnt < featureSpecList.Count; fspcnt++)
                        {
                            // A spec whose stored unit differs from the display unit is replaced
                            // in the caller's list by the spec ChangeSpecDataToCurrentUOM returns.
                            // Specs already in the display unit are left as they are.
                            if (SpecManager.Instance.DisplayEnglishUnits == true
                               && featureSpecList[fspcnt].SpecCurrentUnit == FeatureSpecUOM.Metric)
                            {
                                featureSpecList[fspcnt] = SpecManager.Instance.EngineSpecManager.ChangeSpecDataToCurrentUOM(featureSpecList[fspcnt], FeatureSpecUOM.English);
                            }
                            else if (SpecManager.Instance.DisplayEnglishUnits == false
                                     && featureSpecList[fspcnt].SpecCurrentUnit == FeatureSpecUOM.English)
                            {
                                featureSpecList[fspcnt] = SpecManager.Instance.EngineSpecManager.ChangeSpecDataToCurrentUOM(featureSpecList[fspcnt], FeatureSpecUOM.Metric);
                            }
                        }
                    }
                    if (featureSpecList.Count == 1)
                    {
                        // The chosen name is rewritten before the overwrite check. For example,
                        // C:\out\Pump-Feature.csv becomes C:\out\Pump-Feature-CSV.csv, and both
                        // the check and the write use the rewritten name.
                        m_FileName = FixFileName(m_FileName, fileExt, SpecFileFormat.CSV);
                        status = NeedAbort(m_FileName);
                        if (status == ExportStatus.ExportSpec_Abort)
                        {
                            stateAll = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), status, m_FileName, SpecFileFormat.CSV);
                        }
                        else
                        {
                            // On success the writer's message is replaced with the path message.
                            // Other statuses keep the writer's own message.
                            stateAll = csvExport.GenerateExportFile(featureSpecList, m_FileName);

                            if (stateAll.Status == ExportStatus.ExportSpec_Success)
                            {
                                stateAll.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                            }
                        }
                    }
                    else
                    {
                        List<string> specFileNames = new List<string>();
                        // Multi-spec exports use only the folder of the chosen name, and each spec
                        // gets its own file there. The event reports the folder as FileName, with
                        // HasMultipleSpec set.
                        string filePath = GetFilePath(m_FileName);
                        stateAll.HasMultipleSpec = true;
                        stateAll.FileName = filePath;

                        //do this before anything
                        stateCSVVeps = SetFileNames(filePath, ref featureSpecList, fileExt, SpecFileFormat.CSV, out specFileNames);

                        // Reached when every file was declined. It is also reached for an empty
                        // input list, because zero declined equals a count of zero. The event then
                        // carries the abort status and SetFileNames' message.
                        if (stateCSVVeps.Status == ExportStatus.ExportSpec_Abort)
                        {
                            stateAll.Status = stateCSVVeps.Status;
                            stateAll.Message = stateCSVVeps.Message;
                        }
                        else
                        {
                            if (featureSpecList.Count > 0)
                            {
                                m_UserMessage = ResourceFileManager.GetString(this.ResourceFile, "ExportSpec_CSV");
                                // The filtered specs and specFileNames were built together by
                                // SetFileNames, so their counts and order match.
                                stateFile = csvExport.GenerateExportFile(featureSpecList, specFileNames);

                                // A failed write replaces stateAll's message. For the two success
                                // statuses, stateAll keeps its initially empty builder and the
                                // details below are appended to it. Any other status leaves
                                // stateAll at Success with an empty message.
                                if (stateFile.Status == ExportStatus.ExportSpec_Failed)
                                {
                                    stateAll.Status = stateFile.Status;
                                    stateAll.Message = stateFile.Message;
                                }
                                else if (stateFile.Status == ExportStatus.ExportSpec_Success || stateFile.Status == ExportStatus.ExportSpec_Partially_Success)
                                {
                                    if (stateFile.Status == ExportStatus.ExportSpec_Partially_Success)
                                    {
                                        stateAll.Status = stateFile.Status;
                                        stateAll.Message.AppendLine(stateFile.Message.ToString());
                                    }
                                    // Example: three specs with one overwrite declined.
                                    // SetFileNames reported Partially_Success with one message
                                    // line, so the event carries Partially_Success, a heading and
                                    // that line, even when all the written files succeeded.
                                    if (stateCSVVeps.Message.ToString().Length > 0)
                                    {
                                        stateAll.Status = stateCSVVeps.Status;
                                        stateAll.Message.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_Abort_Msg_Title"));
                                        stateAll.Message.AppendLine(stateCSVVeps.Message.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else if (specFileType == SpecFileFormat.VEPS)
                {
                    // Same flow as CSV, but with "-VEPS" names, the .par extension and no unit
                    // conversion before writing.
                    ISpecExport vepsTemplateExport = new ExportVepsTemplate();
                    stateAll.SpecFormat = SpecFileFormat.VEPS;
                    fileExt = ".par";
                    if (featureSpecList.Count == 1)
                    {
                        // Example: C:\out\Pump-Feature.par becomes C:\out\Pump-Feature-VEPS.par
                        // before the overwrite check.
                        m_FileName = FixFileName(m_FileName, fileExt, SpecFileFormat.VEPS);
                        status = NeedAbort(m_FileName);
                        if (status == ExportStatus.ExportSpec_Abort)
                        {
                            stateAll = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), status, m_FileName, SpecFileFormat.VEPS);
                        }
                        else
                        {
                            stateAll = vepsTemplateExport.GenerateExportFile(featureSpecList, m_FileName);

                            if (stateAll.Status == ExportStatus.ExportSpec_Success)
                            {
                                stateAll.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                            }
                        }
                    }
                    else
                    {
                        List<string> specFileNames = new List<string>();
                        // As in the CSV branch, only the folder is kept and each spec gets
                        // "<title>-VEPS.par" inside it.
                        string filePath = GetFilePath(m_FileName);
                        stateAll.HasMultipleSpec = true;
                        stateAll.FileName = filePath;

                        //do this before anything
                        stateCSVVeps = SetFileNames(filePath, ref featureSpecList, fileExt, SpecFileFormat.VEPS, out specFileNames);

                        // Covers both an empty input list and the case where every overwrite was
                        // declined.
                        if (stateCSVVeps.Status == ExportStatus.ExportSpec_Abort)
                        {
                            stateAll.Status = stateCSVVeps.Status;
                            stateAll.Message = stateCSVVeps.Message;
                        }
                        else
                        {
                            if (featureSpecList.Count > 0)
                            {
                                m_UserMessage = ResourceFileManager.GetString(this.ResourceFile, "ExportSpec_PAR");
                                // The filtered specs and the names from SetFileNames line up one
                                // to one.
                                stateFile = vepsTemplateExport.GenerateExportFile(featureSpecList, specFileNames);

                                if (stateFile.Status == ExportStatus.ExportSpec_Failed)
                                {
                                    stateAll.Status = stateFile.Status;
                                    stateAll.Message = stateFile.Message;
                                }
                                else if (stateFile.Status == ExportStatus.ExportSpec_Success || stateFile.Status == ExportStatus.ExportSpec_Partially_Success)
                                {
                                    if (stateFile.Status == ExportStatus.ExportSpec_Partially_Success)
                                    {
                                        stateAll.Status = stateFile.Status;
                                        stateAll.Message.AppendLine(stateFile.Message.ToString());
                                    }
                                    // Declined files make the status Partially_Success and are
                                    // listed under the heading, even when the write itself
                                    // succeeded.
                                    if (stateCSVVeps.Message.ToString().Length > 0)
                                    {
                                        stateAll.Status = stateCSVVeps.Status;
                                        stateAll.Message.AppendLine(SpecManager.ResourceFile.GetString("ExportSpec_Abort_Msg_Title"));
                                        stateAll.Message.AppendLine(stateCSVVeps.Message.ToString());
                                    }
                                }
                            }
                        }
                    }
                }

                // Notify about the status
                this.OnSpecExportDone(stateAll);
            }

        }

        /// <summary>
        /// Proposes "&lt;title&gt;-Gearing.par" for one spec or "All-Gearing.par" otherwise. On OK
        /// it forwards the chosen name with checkFileExist set.
        /// </summary>
        public void ExportGearingSpecs(List<USGearingSpec> gearingSpecList)
        {
            m_Filter = ResourceFileManager.GetString(this.ResourceFile, "Export_GearingSpec_Filter");
            m_SaveSpecDialog.Filter = m_Filter;
            string fileNameWithoutExt = "-Gearing";     //don't mess with this    
            fileNameWithoutExt += ".par";
     

            if (gearingSpecList.Count == 1)
            {
                m_SaveSpecDialog.FileName = gearingSpecList[0].SpecInfo.Title + fileNameWithoutExt;
            }
            else
            {
                m_SaveSpecDialog.FileName = "All" + fileNameWithoutExt;
            }

            // A cancelled dialog raises no event.
            if (m_SaveSpecDialog.ShowDialog() == DialogResult.OK)
            {
                m_FileName = m_SaveSpecDialog.FileName;

              
                    this.ExportGearingSpecs(gearingSpecList, m_FileName, checkFileExist: true);
            }
           
        }

        public void ExportGearingSpecs(List<USGearingSpec> gearingSpecList, string fileName, bool checkFileExist)
        {
            ExportState state = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);

            //show exported message
            this.OnSpecExportDone(state);
        }


        /// <summary>
        /// Export opened china gearing specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="gearingSpecList"></param>
        public void ExportChinaGearingSpecs(List<ChinaGearingSpec> gearingSpecList)
        {
            // Proposes "<title>-Gearing.par" for one spec or "All-Gearing.par" otherwise. On OK it
            // forwards to the file-name overload with checkFileExist set, so an existing file
            // triggers the overwrite question.
            m_Filter = ResourceFileManager.GetString(this.ResourceFile, "Export_GearingSpec_Filter");
            m_SaveSpecDialog.Filter = m_Filter;
            string fileNameWithoutExt = "-Gearing";     //don't mess with this    
            fileNameWithoutExt += ".par";


            // Replaces the resource filter set above, so the dialog offers only the .par filter.
            m_SaveSpecDialog.Filter = "Parameter File(*.par)|*.par";

            if (gearingSpecList.Count == 1)
            {
                m_SaveSpecDialog.FileName = gearingSpecList[0].SpecInfo.Title + fileNameWithoutExt;
            }
            else
            {
                m_SaveSpecDialog.FileName = "All" + fileNameWithoutExt;
            }

            // A cancelled dialog raises no event.
            if (m_SaveSpecDialog.ShowDialog() == DialogResult.OK)
            {
                m_FileName = m_SaveSpecDialog.FileName;

                
                    this.ExportChinaGearingSpecs(gearingSpecList, m_FileName, checkFileExist: true);
         
            }
        }

        /// <summary>
        /// Export opened brazil gearing specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="gearingSpecList"></param>
        public void ExportBrazilGearingSpecs(List<BrazilGearingSpec> gearingSpecList)
        {
            // Same dialog flow as the China export, but it forwards to the Brazil overload.
            m_Filter = ResourceFileManager.GetString(this.ResourceFile, "Export_GearingSpec_Filter");
            m_SaveSpecDialog.Filter = m_Filter;
            string fileNameWithoutExt = "-Gearing";     //don't mess with this    
            fileNameWithoutExt += ".par";


            // Replaces the resource filter set above, so the dialog offers only the .par filter.
            m_SaveSpecDialog.Filter = "Parameter File(*.par)|*.par";

            if (gearingSpecList.Count == 1)
            {
                m_SaveSpecDialog.FileName = gearingSpecList[0].SpecInfo.Title + fileNameWithoutExt;
            }
            else
            {
                m_SaveSpecDialog.FileName = "All" + fileNameWithoutExt;
            }

            if (m_SaveSpecDialog.ShowDialog() == DialogResult.OK)
            {
                m_FileName = m_SaveSpecDialog.FileName;

               
                    this.ExportBrazilGearingSpecs(gearingSpecList, m_FileName, checkFileExist: true);
                
            }
        }

        /// <summary>
        /// Export opened us gearing specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="gearingSpecList"></param>
        public void ExportUSGearingSpecs(List<USGearingSpec> gearingSpecList)
        {
            // Same dialog flow as the China export, but it forwards to the US overload.
            m_Filter = ResourceFileManager.GetString(this.ResourceFile, "Export_GearingSpec_Filter");
            m_SaveSpecDialog.Filter = m_Filter;
            string fileNameWithoutExt = "-Gearing";     //don't mess with this    
            fileNameWithoutExt += ".par";


            // Replaces the resource filter set above, so the dialog offers only the .par filter.
            m_SaveSpecDialog.Filter = "Parameter File(*.par)|*.par";

            if (gearingSpecList.Count == 1)
            {
                m_SaveSpecDialog.FileName = gearingSpecList[0].SpecInfo.Title + fileNameWithoutExt;
            }
            else
            {
                m_SaveSpecDialog.FileName = "All" + fileNameWithoutExt;
            }

            if (m_SaveSpecDialog.ShowDialog() == DialogResult.OK)
            {
                m_FileName = m_SaveSpecDialog.FileName;

                
                    this.ExportUSGearingSpecs(gearingSpecList, m_FileName, checkFileExist: true);
      
            }
        }

        /// <summary>
        /// Writes US gearing specs to fileName through ExportHotSpec and raises ExportCompleted
        /// with the result. fileName must not be null, because its Length is read first.
        /// </summary>
        public void ExportUSGearingSpecs(List<USGearingSpec> USGearingSpecList, string fileName, bool checkFileExist)
        {
            ExportState state = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);

            if (fileName.Length == 0)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_FileName_Invid")), ExportStatus.ExportSpec_Failed, m_FileName, SpecFileFormat.PAR);
            }

            m_FileName = fileName;
            ExportStatus status = ExportStatus.ExportSpec_Success;
            // With checkFileExist false no question is asked, and an existing file is passed to
            // the writer as is.
            if (checkFileExist)
            {
                status = NeedAbort(m_FileName);
            }

            // A No to the overwrite question skips the writer entirely and reports the abort
            // message.
            if (status == ExportStatus.ExportSpec_Abort)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), status, m_FileName, SpecFileFormat.PAR);
            }
            else
            {
                m_UserMessage = string.Empty;
                // Export the .PAR spec file
                ISpecExport exportHot = new ExportHotSpec();
                // The writer supplies the status and message. Format and file name are stamped
                // afterwards.
                state = exportHot.GenerateUSGearingSpecFile(USGearingSpecList, m_FileName);
                state.SpecFormat = SpecFileFormat.PAR;
                state.FileName = m_FileName;

                // On success the writer's message is replaced. One spec gets the path message.
                // Several get the multi-spec message and then the file name on its own line.
                if (state.Status == ExportStatus.ExportSpec_Success)
                {
                    if (USGearingSpecList.Count == 1)
                    {
                        state.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                    }
                    else
                    {
                        state.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_MultipleSpecMsg"));
                        state.Message.AppendLine(m_FileName);
                    }
                }
            }


            //show exported message
            this.OnSpecExportDone(state);
        }

        /// <summary>
        /// Export opened china gearing specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="chinaGearingSpecList"></param>
        /// <param name="fileName"></param>
        /// <param name="checkFileExist"></param>
        public void ExportChinaGearingSpecs(List<ChinaGearingSpec> chinaGearingSpecList, string fileName, bool checkFileExist)
        {
            // Writes China gearing specs to fileName through ExportHotSpec and raises
            // ExportCompleted with the result. fileName must not be null, because its Length is
            // read first.
            ExportState state = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);

            if (fileName.Length == 0)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_FileName_Invid")), ExportStatus.ExportSpec_Failed, m_FileName, SpecFileFormat.PAR);
            }

            m_FileName = fileName;
            ExportStatus status = ExportStatus.ExportSpec_Success;
            // With checkFileExist false no question is asked, and an existing file is passed to
            // the writer as is.
            if (checkFileExist)
            {
                status = NeedAbort(m_FileName);
            }

            if (status == ExportStatus.ExportSpec_Abort)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), status, m_FileName, SpecFileFormat.PAR);
            }
            else
            {
                m_UserMessage = string.Empty;
                // Export the .PAR spec file
                ISpecExport exportHot = new ExportHotSpec();
                // The writer supplies the status and message. Format and file name are stamped
                // afterwards.
                state = exportHot.GenerateChinaGearingSpecFile(chinaGearingSpecList, m_FileName);
                state.SpecFormat = SpecFileFormat.PAR;
                state.FileName = m_FileName;

                // On success the writer's message is replaced with the single-spec path message or
                // with the multi-spec message plus the file name.
                if (state.Status == ExportStatus.ExportSpec_Success)
                {
                    if (chinaGearingSpecList.Count == 1)
                    {
                        state.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                    }
                    else
                    {
                        state.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_MultipleSpecMsg"));
                        state.Message.AppendLine(m_FileName);
                    }
                }
            }


            //show exported message
            this.OnSpecExportDone(state);
        }

        /// <summary>
        /// Export opened brazil gearing specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="brazilGearingSpecList"></param>
        /// <param name="fileName"></param>
        /// <param name="checkFileExist"></param>
        public void ExportBrazilGearingSpecs(List<BrazilGearingSpec> brazilGearingSpecList, string fileName, bool checkFileExist)
        {
            // Writes Brazil gearing specs to fileName through ExportHotSpec and raises
            // ExportCompleted with the result. fileName must not be null, because its Length is
            // read first.
            ExportState state = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);

            if (fileName.Length == 0)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_FileName_Invid")), ExportStatus.ExportSpec_Failed, m_FileName, SpecFileFormat.PAR);
            }

            m_FileName = fileName;
            ExportStatus status = ExportStatus.ExportSpec_Success;
            // With checkFileExist false no question is asked, and an existing file is passed to
            // the writer as is.
            if (checkFileExist)
            {
                status = NeedAbort(m_FileName);
            }

            if (status == ExportStatus.ExportSpec_Abort)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), status, m_FileName, SpecFileFormat.PAR);
            }
            else
            {
                m_UserMessage = string.Empty;
                // Export the .PAR spec file
                ISpecExport exportHot = new ExportHotSpec();
                // The writer supplies the status and message. Format and file name are stamped
                // afterwards.
                state = exportHot.GenerateBrazilGearingSpecFile(brazilGearingSpecList, m_FileName);
                state.SpecFormat = SpecFileFormat.PAR;
                state.FileName = m_FileName;

                // On success the writer's message is replaced with the single-spec path message or
                // with the multi-spec message plus the file name.
                if (state.Status == ExportStatus.ExportSpec_Success)
                {
                    if (brazilGearingSpecList.Count == 1)
                    {
                        state.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                    }
                    else
                    {
                        state.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_MultipleSpecMsg"));
                        state.Message.AppendLine(m_FileName);
                    }
                }
            }

            //show exported message
            this.OnSpecExportDone(state);
       }


        /// <summary>
        /// Export road relay specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="rrSpecList"></param>
        public void ExportRoadRelaySpecs(List<RoadRelaySpec> rrSpecList)
        {
            // Road relay exports reuse the gearing filter resource. Unlike the gearing dialog
            // methods, this one does not then replace it with a hard-coded .par filter.
            m_Filter = ResourceFileManager.GetString(this.ResourceFile, "Export_GearingSpec_Filter");
            m_SaveSpecDialog.Filter = m_Filter;

            string fileNameWithoutExt = "-RoadRelay";     //don't mess with this    
            fileNameWithoutExt += ".par";


            // Proposes "<title>-RoadRelay.par" for one spec or "All-RoadRelay.par" otherwise.
            if (rrSpecList.Count == 1)
            {
                m_SaveSpecDialog.FileName = rrSpecList[0].SpecInfo.Title + fileNameWithoutExt;
            }
            else
            {
                m_SaveSpecDialog.FileName = "All" + fileNameWithoutExt;
            }

            // On OK it forwards with checkFileExist set. A cancelled dialog raises no event.
            if (m_SaveSpecDialog.ShowDialog() == DialogResult.OK)
            {
                m_FileName = m_SaveSpecDialog.FileName;
        
                    this.ExportRoadRelaySpecs(rrSpecList, m_FileName, checkFileExist: true);
         
            }
        }

        /// <summary>
        /// Export road relay specs to file(save specs to selected location, specify file name)
        /// </summary>
        /// <param name="roadrelaySpecList"></param>
        /// <param name="fileName"></param>
        /// <param name="checkFileExist"></param>
        public void ExportRoadRelaySpecs(List<RoadRelaySpec> roadrelaySpecList, string fileName, bool checkFileExist)
        {
            // Writes road relay specs to fileName through ExportHotSpec and raises ExportCompleted
            // with the result. fileName must not be null, because its Length is read first.
            ExportState state = new ExportState(new StringBuilder(""), ExportStatus.ExportSpec_Success, "", SpecFileFormat.PAR);

            if (fileName.Length == 0)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_FileName_Invid")), ExportStatus.ExportSpec_Failed, m_FileName, SpecFileFormat.PAR);
            }

            m_FileName = fileName;
            ExportStatus status = ExportStatus.ExportSpec_Success;
            // With checkFileExist false no question is asked, and an existing file is passed to
            // the writer as is.
            if (checkFileExist)
            {
                status = NeedAbort(m_FileName);
            }

            if (status == ExportStatus.ExportSpec_Abort)
            {
                state = new ExportState(new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_Abort")), status, m_FileName, SpecFileFormat.PAR);
            }
            else
            {
                m_UserMessage = string.Empty;
                // Export the .PAR spec file

                ISpecExport exportHot = new ExportHotSpec();
                // The writer supplies the status and message. Format and file name are stamped
                // afterwards.
                state = exportHot.GenerateRoadRelaySpecFile(roadrelaySpecList, m_FileName);
                state.SpecFormat = SpecFileFormat.PAR;
                state.FileName = m_FileName;

                // On success the writer's message is replaced with the single-spec path message or
                // with the multi-spec message plus the file name.
                if (state.Status == ExportStatus.ExportSpec_Success)
                {
                    if (roadrelaySpecList.Count == 1)
                    {
                        state.Message = new StringBuilder(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_FilePath"), m_FileName));
                    }
                    else
                    {
                        state.Message = new StringBuilder(SpecManager.ResourceFile.GetString("ExportSpec_MultipleSpecMsg"));
                        state.Message.AppendLine(m_FileName);
                    }
                }
            }

            //show exported message
            this.OnSpecExportDone(state);
        }

        /// <summary>
        /// Fix file name and add appropriate extention, modifying filePath should be carefull, we may need AddCSVExt to File path
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileExt"></param>
        /// <param name="fileFormat"></param>
        /// <returns></returns>
        private string FixFileName(string fileName, string fileExt, SpecFileFormat fileFormat)
        {
            // Rebuilds the folder with backslashes, keeps the file name only up to its first dot,
            // and appends "-CSV" or "-VEPS" plus fileExt. For example, "C:/out/Pump.v2.csv" with
            // CSV gives "C:\out\Pump-CSV.csv". Any other format returns the folder plus the bare
            // name, with no extension.
            string newName = string.Empty;
            string filePath = string.Empty;
            string fileAppend = string.Empty;
            bool doCSV = false;

            // Splits on either separator; the parts are joined with backslashes.
            string[] values = fileName.Split('\\', '/');
            filePath = values[0];
            for (int i = 1; i < values.Length - 1; i++)
            {
                filePath = filePath + @"\" + values[i];
            }

            // The last part after splitting is the file name, and all earlier parts form the
            // folder.
            newName = values[values.Length - 1];

            // Splitting on every dot means only the text before the first dot survives, so
            // "Pump.v2" keeps just "Pump".
            values = newName.Split('.');
            newName = values[0];

            if (fileFormat == SpecFileFormat.CSV)
            {
                if (doCSV)
                {
                    fileExt = ".csv";
                }

                newName = newName + "-CSV" + fileExt;
            }
            else if (fileFormat == SpecFileFormat.VEPS)
            {
                if (doCSV)
                {
                    fileExt = ".par";
                }
                newName = newName + "-VEPS" + fileExt;
            }

            // The result always uses backslashes, even when the input used forward slashes.
            return (filePath + @"\" + newName);
        }

        /// <summary>
        /// Builds "&lt;folder&gt;\&lt;title&gt;&lt;-CSV or -VEPS&gt;&lt;ext&gt;" for each spec in
        /// list order and asks about each file that already exists. Example: titles A, B, C in
        /// C:\out with CSV give C:\out\A-CSV.csv and so on; if only B exists and the user answers
        /// No, specFileNames holds A and C, specs becomes [A, C], and the status is
        /// Partially_Success.
        /// </summary>
        private ExportState SetFileNames(string filePath, ref List<FeatureSpec> specs, string fileExtension, SpecFileFormat specFormat, out List<string> specFileNames)
        {
            specFileNames = new List<string>();
            string newName = string.Empty;
            List<FeatureSpec> newspecs = new List<FeatureSpec>();
            ExportState state = new ExportState(new StringBuilder(), ExportStatus.ExportSpec_Success, "", specFormat);

            string cve = specFormat == SpecFileFormat.VEPS ? "-VEPS" : "-CSV";

            int unresolved = 0;
            // Two specs with the same title get the same name. Nothing is written yet, so only a
            // file that already exists triggers a question.
            for (int i = 0; i < specs.Count; i++)
            {
                newName = filePath + @"\" + specs[i].SpecInfo.Title + cve + fileExtension;
                if (NeedAbort(newName) == ExportStatus.ExportSpec_Abort)
                {
                    // Each declined title adds one line to the message, and callers append those
                    // lines to their own report.
                    state.Message.AppendLine(string.Format(SpecManager.ResourceFile.GetString("ExportSpec_Abort_Msg"), specs[i].SpecInfo.Title));
                    state.Status = ExportStatus.ExportSpec_Partially_Success;
                    unresolved++;
                }
                else
                {
                    specFileNames.Add(newName);
                    newspecs.Add(specs[i]);
                }
            }

            // When every spec is declined, or the list is empty so that zero equals zero, the
            // status becomes Abort and specs is not replaced.
            if (unresolved == specs.Count)
            {
                state.Status = ExportStatus.ExportSpec_Abort;
            }
            else
            {
                // Rebinds the caller's variable to the kept specs, which are in the same order as
                // specFileNames.
                specs = newspecs;
            }

            return state;
        }


        /// <summary>
        /// Returns the part before the last separator, e.g. "C:\d\f.par" gives "C:\d"; a name with
        /// no separator returns itself.
        /// </summary>
        private string GetFilePath(string fileName)
        {
            // Uses the same splitting as FixFileName, so forward slashes come back as backslashes.
            // For example, "C:/d/f.par" gives "C:\d".
            string[] values = fileName.Split('\\', '/');
            string filePath = values[0];
            for (int i = 1; i < values.Length - 1; i++)
            {
                filePath = filePath + @"\" + values[i];
            }

            return filePath;
        }

        /// <summary>
        /// Returns Abort only when the file exists and the user answers No to the modal overwrite
        /// question. A missing file or a Yes returns Success.
        /// </summary>
        private ExportStatus NeedAbort(string fileName)
        {
            if (File.Exists(fileName))
            {
                // The caption is the localized title followed by the executing assembly's version,
                // and the message has the file name inserted into it.
                if (System.Windows.Forms.MessageBox.Show(
                    string.Format(CommonViewModel.GetLocalizedContent("SystemName_ExportSpec_Overwrite_MSG"), fileName),
                    CommonViewModel.GetLocalizedContent("Common_MsgCapPowerSpec") + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question)
                    == System.Windows.Forms.DialogResult.No)
                {
                    return ExportStatus.ExportSpec_Abort;
                }
                else
                {
                    return ExportStatus.ExportSpec_Success;
                }
            }else
            {
                return ExportStatus.ExportSpec_Success;
            }
        }

        #endregion

    //end of class
    }
}
