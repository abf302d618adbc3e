/*
 * Builds a change report for engine feature settings: it turns the parameters of a spec template
 * into rows of a data table and lays them out in a grouped, banded report document. The
 * constructor stores the change data, the optional spec and the show-all flag, sets the base
 * report properties, and then calls CreateReport, which renders the document. CreateReport depends
 * on CreateDataSource, which fills m_FeatureDictionary and reads and writes the Value of each
 * template parameter. IsParentEnabled then reads those values to hide rows whose parent feature is
 * off. Report_StartSection gives detail rows alternating background colours while the document
 * renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.C1Report;
using System.Windows.Media;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.ReportManager;
using Torlalor.LorvoRix;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.Logging;


using MultilingualFramework.ViewModels;



namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Derives from BaseReportTemplate, whose ReportDocument, fonts and header and footer helpers
    /// it uses; all of the work happens inside the constructor.
    /// </summary>
    public class FormatChangeReport : BaseReportTemplate
    {
        private enum ReportTypeFormats
        {
            Summary = 0,
            Details = 1
        };

        /// <summary>
        /// Change data that is passed in; it supplies the device information, the dates, the
        /// feature, trim and password collections, and the version number.
        /// </summary>
        ChangeFeature m_FeatureInfo;
        /// <summary>
        /// Spec template whose Parameters set the order and set of rows; when it is null,
        /// CreateDataSource builds a template from the device information instead.
        /// </summary>
        FeatureSpec m_FeatureSpec;
        /// <summary>
        /// Feature change records keyed by SystemId, filled once by CreateDataSource; a duplicate
        /// SystemId throws from Dictionary.Add before any of the try blocks.
        /// </summary>
        private Dictionary<int, ChangeFeatureStructure> m_FeatureDictionary = new Dictionary<int, ChangeFeatureStructure>();
        List<int> m_PresentationFeatureList;
        /// <summary>
        /// When true, rows are kept even when the old, target and new texts are equal.
        /// </summary>
        bool m_ShowAll;

        /// <summary>
        /// Sets the base properties before CreateReport runs, so the header, the footer and the
        /// rendering all see the final title, date and device information.
        /// </summary>
        public FormatChangeReport(ChangeFeature FeatureInfo, FeatureSpec featureSpec, bool showAll)
        {
            m_FeatureInfo = FeatureInfo;
            m_FeatureSpec = featureSpec;
            m_ShowAll = showAll;
            ReportType = TypesOfEngineData.ChangeReport;
            DeviceInfo = m_FeatureInfo.BinaryChangeData.DeviceInformation;
            ReportDate = m_FeatureInfo.ExtractDate;
            Title = CommonViewModel.GetLocalizedContent("Report_ChangeReportLblEngine_Feature_Setting_Change_Report"); //"Engine Feature Settings Change Report";
            PictureStreamPath = "Torlalor.LorvoRix.ReportManager.Images.FeatureSettings.png";
            CreateReport();
        }

        /// <summary>
        /// Builds the header and footer, binds the table from CreateDataSource, defines two nested
        /// groups (Category, then Feature), and adds one header or detail field per displayed
        /// column before calling Render; the order matters because the fields refer to the column
        /// names of the bound table.
        /// </summary>
        private void CreateReport()
        {
            GenerateHeader(m_FeatureInfo.ReportDate);
            GenerateFooter(m_FeatureInfo.ReportDate, m_FeatureInfo.VersionNumber);

            // A null table means the template or the rows could not be built; the method then
            // returns with only the header and footer, and the document is never rendered.
            DataView table = CreateDataSource();
            if (table == null)
            {
                return;
            }
            ReportDocument.DataSource.Recordset = table;

            // NoSort keeps the rows in the order of the template parameters, so categories and
            // features appear grouped in the order they were added, not alphabetically.
            ReportDocument.Groups.Add("CatagoryGroup", "Category", SortEnum.NoSort);
            ReportDocument.Groups.Add("FeatureGroup", "Feature", SortEnum.NoSort);

            // All widths below are fractions of the layout width, so the field positions scale
            // with the page; for example, a width of 10000 gives cells of 4000, 1100, 1100, 1100,
            // 700 and 2000.
            double totalReoprtWidth = ReportDocument.Layout.Width;
            ReportDocument.Font = Font12;

            // GroupHeader1 belongs to the first group (Category) and prints a full-width grey bar
            // holding the category name; Repeat is false, so the bar does not reprint on a new
            // page.
            Section HeaderSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            HeaderSection.Height = 360.0;
            HeaderSection.Visible = true;
            HeaderSection.Repeat = false;

            // Calculated is true, so "[Category]" is treated as an expression that reads the
            // column value, not as literal text.
            Field fd = HeaderSection.Fields.Add("HeaderTopLeft", "[Category]", 0, 0, totalReoprtWidth, 360);
            fd.Calculated = true;
            fd.ForeColor = Colors.White;
            fd.BorderColor = Colors.DarkRed;
            fd.BackColor = Colors.Gray;

            ReportDocument.Font = Font11;

            // GroupHeader2 belongs to the Feature group; Repeat is true, so the feature name and
            // the column headings reprint at the top of a page when a feature's rows continue
            // across a page break.
            Section IntermediateSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            IntermediateSection.Height = 300.0;
            IntermediateSection.Visible = true;
            IntermediateSection.Repeat = true;
            Field fd1 = IntermediateSection.Fields.Add("HeaderTopLeft", "[Feature]", 0, 0, totalReoprtWidth, 340);
            fd1.Calculated = true;
            fd1.ForeColor = Colors.White;
            fd1.BorderColor = Colors.DarkRed;
            fd1.BackColor = Colors.DarkRed;
     
            ReportDocument.Font = Font10;
            Section detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            detailSection.Height = 320.0;
            detailSection.Visible = true;
            int counter = 0;
            // Six widths that add up to 100 percent, one per column that gets a detail field:
            // Description, Previous, Target, New, Unit and Note, in the order they were added to
            // the table.
            int[] cellWidths = new int[6] {(int)(0.40 * totalReoprtWidth), (int)(0.11 * totalReoprtWidth), (int)(0.11 * totalReoprtWidth),
                                (int)(0.11 * totalReoprtWidth), (int)(0.07 * totalReoprtWidth), (int)(0.20 * totalReoprtWidth)};
            FieldAlignEnum[] cellAlignment = { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop,
                                FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop};
            // One rectangle is reused and shifted right after each column, so each field starts
            // where the previous one ended.
            Rectangle rect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            // Columns are visited in the order they were added in CreateDataSource, and counter
            // indexes cellWidths in step with them, so the two orders must stay the same.
            foreach (DataColumn dc in table.Table.Columns)
            {
                // Category and Feature are already shown by the group headers, so they get no
                // header or detail field and do not move the rectangle.
                if ((String.CompareOrdinal(dc.ColumnName, "Category") == 0) || (String.CompareOrdinal(dc.ColumnName, "Feature") == 0))
                {
                    continue;
                }
                else if(String.CompareOrdinal(dc.ColumnName, "Description") != 0) // "Description" needed for query, doesn't need to be displayed.
                {
                    // The heading text is the column name itself, which is a localized label set
                    // in CreateDataSource; the heading sits in the Feature group header above its
                    // detail cell.
                    rect.Height = 340;
                    rect.Width = cellWidths[counter];
                    ReportDocument.Font = Font10;
                    Field fd2 = IntermediateSection.Fields.Add(dc.ColumnName + "Hdr", dc.ColumnName, rect);
                    fd2.ForeColor = Colors.White;
                    fd2.BorderColor = Colors.DarkRed;
                    fd2.BackColor = Colors.DarkRed;
                    fd2.Align = FieldAlignEnum.RightTop;
                }
                // Detail fields reuse the same x position as the heading, but take the detail
                // section's height.
                rect.Y = 0;
                rect.Height = (int)detailSection.Height;
                rect.Width = cellWidths[counter];
                ReportDocument.Font = Font9;

                // Field names fld0 to fld5 follow the column order; counter is incremented here,
                // so cellAlignment is read at counter - 1 below.
                String fieldDetailName = String.Format("fld{0}", counter++);
                Field fd3 = detailSection.Fields.Add(fieldDetailName, "[" + dc.ColumnName + "]", rect);
                fd3.Calculated = true;
                fd3.WordWrap = true;
                // CanGrow and CanShrink let long notes or descriptions wrap onto extra lines and
                // let short rows stay at the base height.
                fd3.CanShrink = true;
                fd3.CanGrow = true;
                fd3.Align = cellAlignment[counter-1]; 
                fd3.MarginBottom = 43;
                // Moves the rectangle right by the current width; with a width of 10000, Previous
                // starts at 4000, Target at 5100 and New at 6200.
                rect.Offset(rect.Width, 0);
            }
            // The handler must be attached before Render, because it runs while each section is
            // printed.
            ReportDocument.StartSection += Report_StartSection;
            ReportDocument.Render();
        
        }
        /// <summary>
        /// Walks up the DependencyId chain of a parameter; it returns false as soon as an ancestor
        /// found in the list has Value 0, and true when the chain ends. For example, if C depends
        /// on B and B depends on A, with A.Value 0, then checking C reaches A and returns false.
        /// The chain ends at an ancestor with DependencyId 0 or at a DependencyId that has no
        /// matching SystemNameId. The Value of the parameter itself is not checked.
        /// </summary>
        private bool IsParentEnabled(TemplateStructure tempStruct, List<TemplateStructure> parameterList)
        {
            // Recursively check parent until top level
             if (parameterList.Any(x => x.SystemNameId == tempStruct.DependencyId))
            {
                // The parent's Value was set from its TargetFeature earlier in CreateDataSource,
                // which works only if the parent comes before the child in the parameter list.
                if( parameterList.First(x => x.SystemNameId == tempStruct.DependencyId).Value == 0)
                {
                    return false;
                }
                else if(parameterList.First(x => x.SystemNameId == tempStruct.DependencyId).DependencyId != 0)
                {
                    // A parent that is enabled and has its own dependency is checked in turn, up
                    // the chain.
                    return IsParentEnabled(parameterList.First(x => x.SystemNameId == tempStruct.DependencyId), parameterList);
                }
             }
            return true;
        }

        /// <summary>
        /// Alternates the detail background on each detail section rendered, so consecutive rows
        /// are striped light grey and white; the first row starts light grey unless the colour was
        /// already light grey.
        /// </summary>
        void Report_StartSection(object sender, ReportEventArgs e)
        {
            if (e.Section == SectionTypeEnum.Detail)
            {
                if (ReportDocument.Sections.Detail.BackColor != Colors.LightGray)
                {
                    ReportDocument.Sections.Detail.BackColor = Colors.LightGray;
                }
                else
                {
                    ReportDocument.Sections.Detail.BackColor = Colors.White;
                }
            }
        }

        /// <summary>
        /// Builds one table row per parameter to show: checkboxes use the feature records,
        /// selections and numbers use the trim records, and passwords use the password records. It
        /// returns null when the template cannot be built or when an exception escapes the
        /// per-parameter handler. Some state carries from one parameter to the next (newValue,
        /// enableTrim20, and param.Value through IsParentEnabled), so the order of the parameter
        /// list affects which rows appear.
        /// </summary>
        private DataView CreateDataSource()
        {
            double newValue = 0.0;
            #region Variablew
            string unitLabel = "";
            string oldStr = "";
            string newStr = "";
            string prevStr = "";
            string Note = "";
            bool enableTrim20 = false;
            ChangeFeatureStructure feature;
            DataTable table;
            TemplateStructure param;
            ChangeTrimStructure trim;
            List<TemplateStructure> paramList = null;
            int loop;
            #endregion Variablew
            // Index lookup by SystemId lets each checkbox parameter find its feature record
            // through SystemNameId.
            for (loop = 0; loop < m_FeatureInfo.BinaryChangeData.FeatureCollection.Count; loop++)
            {
                m_FeatureDictionary.Add((int)m_FeatureInfo.BinaryChangeData.FeatureCollection[loop].SystemId, m_FeatureInfo.BinaryChangeData.FeatureCollection[loop]);
            }
            // Trim records keyed by SystemId; passwords and PINs are not in this collection and
            // are handled separately below.
            Dictionary<int, ChangeTrimStructure> trimDictionary = new Dictionary<int, ChangeTrimStructure>();
                // Hack for Demo we are extracting from OEM Build margins so this hack will change the trim
            for (loop = 0; loop < m_FeatureInfo.BinaryChangeData.TrimCollection.Count; loop++)
            {
                // In demo mode the error message is cleared and NewTrim is replaced by TargetTrim,
                // so the New column shows the target value.
                if (ReportManager.Instance.DemoMode)
                {
                    ChangeTrimStructure demoTrim = m_FeatureInfo.BinaryChangeData.TrimCollection[loop]; //Created a copy to manipulate values for the demo.
                    demoTrim.ErrorMessage = string.Empty; //fix for errors with reports in snapshot demo
                    demoTrim.NewTrim = m_FeatureInfo.BinaryChangeData.TrimCollection[loop].TargetTrim;
                    trimDictionary.Add((int)demoTrim.SystemId, demoTrim);
                }
                else
                {
                    trimDictionary.Add((int)m_FeatureInfo.BinaryChangeData.TrimCollection[loop].SystemId, m_FeatureInfo.BinaryChangeData.TrimCollection[loop]);
                }
            }
            m_PresentationFeatureList = SpecManager.Instance.EngineSpecManager.GetPresentationFetaurelist();

            // With no spec given, a template is built from an engine profile set up from the
            // device information; any exception is logged and null is returned, so no report is
            // rendered.
            if (m_FeatureSpec == null)
            {
                try
                {
                    SpecManager.Instance.EngineSpecManager.GetSpecTemplateFromProductId(m_FeatureInfo.BinaryChangeData.DeviceInformation.ProductId);
                    Dictionary<SystemName, AdeptMatrix> matrixData = null;
                    // The engine profile is created and fetched, marked as a direct engine edit,
                    // and its Engine answer is set before the profile is used to build the
                    // template.
                    EngineProfile profile = new EngineProfile();
                    EngineProfile.CreateProfile(ProfileType.Engine);
                    profile = EngineProfile.GetEngineProfile();
                    // Profile Engine name is set to Unknown in MY2017. This results in incorrect template extraction for the report
                    // Therefore properly setting the engine here before extraction.
                    profile  = EngineProfile.GetEngineProfile();
                    profile.IsFromDirectEngineEdit = true;
                    profile.UpdateProfile((int)QuestionId.Engine, CommonViewModel.GetLocalizedContent("Profile_" + profile.EngineName));
                    DeviceInformationStructure deviceInfo = m_FeatureInfo.BinaryChangeData.DeviceInformation;
                    List<EngineType> engineTypelist = FeatureMappingHandler.GetEngineList(ProfileManager.Instance.MarketSetting, ProfileManager.Instance.EngineManufacturer);
                    bool isEngineExists = engineTypelist.Any(x => x == profile.EngineType);
                    string deviceInformationEngineName = deviceInfo.EngineModel;
                    float deviceInformationDisplacement = deviceInfo.EngineDisplacement;
                    // Maps the engine model and displacement from the device information to an
                    // engine name, which is then localized through the "Profile_" content key and
                    // stored as the Engine answer.
                    string deviceInfoEngineName = EngineProfile.GetEngineNameFromDeviceInfo(deviceInformationEngineName, deviceInformationDisplacement);
                    // Updating the profile with device info values.
                    profile.UpdateProfile((int)QuestionId.Engine, CommonViewModel.GetLocalizedContent("Profile_" + deviceInfoEngineName));
                    profile.Emission = EngineProfile.GetEmissionFromDeviceInfo(deviceInfo, EcmManager.Instance.DeviceInfo.ProductId);
                    profile.UpdateProfile((int)QuestionId.Emission, CommonViewModel.GetLocalizedContent("Profile_" + profile.Emission));
                    deviceInfoEngineName = CommonViewModel.GetLocalizedContent("Profile_" + deviceInfoEngineName);
                    EngineType type = EngineProfile.GetEngineType(deviceInfoEngineName);
                    // For the PCC2021 emission type, the matrix data is loaded and passed with the
                    // altitude fuel rate parameter to ShouldExcludeParameter2021 before the
                    // template is created.
                    if (profile.FullProfileList[QuestionId.Emission].EnglishValue == (int)EmissionType.PCC2021)
                    {
                        matrixData = SpecManager.Instance.EngineSpecManager.GetAdeptMatrixData();
                        EngineSpecManager.ShouldExcludeParameter2021(profile, matrixData, SystemName.Rating_Cont_Altitude_Max_Allowable_Fuel_Rate);
                    }
                    // Only the template's Parameters are kept; they drive the row loop below.
                    paramList = SpecManager.Instance.EngineSpecManager.CreateNewSpecTemplate(profile, deviceInfo.ProductId).Parameters;
                }
                catch(Exception exc)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Normal, "From FormatChangeReport.cs - CreateDataSource(): caught an exception:" + exc.Message + exc.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    return null;
                }
            }
            else
            {
                // A spec that is given is used as it is, without the profile steps.
                paramList = m_FeatureSpec.Parameters;
            }
            // Category, Feature and Description keep fixed names because the group expressions and
            // the layout loop match on them; the other five names are localized labels and become
            // the column headings.
            table = new DataTable("FeatureChangeTable");
            table.Columns.Add("Category", typeof(String));
            table.Columns.Add("Feature", typeof(String));
            table.Columns.Add("Description", typeof(String));
            table.Columns.Add(CommonViewModel.GetLocalizedContent("Report_ChangeReportLblPrevious"), typeof(string));
            table.Columns.Add(CommonViewModel.GetLocalizedContent("Report_ChangeReportLblTarget"), typeof(string));
            table.Columns.Add(CommonViewModel.GetLocalizedContent("Report_ChangeReportLblNew"), typeof(string));
            table.Columns.Add(CommonViewModel.GetLocalizedContent("Report_ChangeReportLblUnit"), typeof(string));
            table.Columns.Add(CommonViewModel.GetLocalizedContent("Report_ChangeReportLblNote"), typeof(string));
            // loop is reset here because the outer catch reads paramList[loop] to log which
            // parameter failed.
            loop = 0;
            try 
            {
                for (loop = 0; loop < paramList.Count; loop++)
                {
                    // Each parameter has its own try, so an exception logs its SystemNameId and
                    // skips only that row.
                    try
                    {
                        #region Format
                        // The strings are cleared per parameter, because some branches fill only
                        // part of them and the show-all filter compares all three.
                        oldStr = "";
                        prevStr = "";
                        newStr = "";
                        param = paramList[loop];

                        // Feature-type parameters: each one gets its Value from the target
                        // feature, which later IsParentEnabled checks of its children depend on;
                        // only CheckBox parameters add a row.
                        if (param.UiType == UiTypes.CheckBox || param.UiType == UiTypes.Group ||
                            param.UiType == UiTypes.MultiState)
                        {
                            try
                            {
                                // A missing feature record throws KeyNotFoundException, which
                                // skips the parameter without adding a row or changing its Value.
                                feature = m_FeatureDictionary[param.SystemNameId];
                                param.Value = feature.TargetFeature == true ? 1 : 0;
                            }
                            catch
                            {
                                continue;
                            }
                            if (IsParentEnabled(param, paramList))
                            {
								// Old, Target and New map OldFeature, TargetFeature and NewFeature
								// to the localized Enable or Disable text.
								if (paramList[loop].UiType == UiTypes.CheckBox)
                                {
                                    oldStr = feature.OldFeature == true ? CommonViewModel.GetLocalizedContent("Common_LblEnable") : CommonViewModel.GetLocalizedContent("Common_LblDisable"); 
                                    prevStr = feature.TargetFeature == true ? CommonViewModel.GetLocalizedContent("Common_LblEnable") : CommonViewModel.GetLocalizedContent("Common_LblDisable");
                                    newStr = feature.NewFeature == true ? CommonViewModel.GetLocalizedContent("Common_LblEnable") : CommonViewModel.GetLocalizedContent("Common_LblDisable"); 
                                }
                                string featureDisplayName = SpecManager.GetDisplayNameFromSystemName(param.FeatureId);
                                // Remove rows if values haven't changed unless show all is selected
                                if(!m_ShowAll && oldStr == prevStr && prevStr == newStr)
                                {
                                    continue;
                                }
                                if (param.UiType == UiTypes.CheckBox)
                                {
                                    table.Rows.Add(SpecManager.GetDisplayNameFromSystemName(param.CategoryId), featureDisplayName, param.DisplayText, oldStr, prevStr, newStr, "", feature.ErrorMessage);
                                }
                            }																										   
                        }
                        else if (param.UiType != UiTypes.MultiState)
                        {
                            // For Reports, and DM, the 'trim' also retrieves passwords, which are returned by "GetTrimVariables".
                            // Which isn't quite the same as a 'trim'
                            // So what was happening is it trying to retrieve the discrete numeral values for passwords...
                            // which are listed in it's inner dictionary.
                            // At this point, the trimDictionary - with a key of the System Name Value and the discrete numeral value.
                            // The trimDictionary does not contain the passwords and pins.
                            if (!IsParentEnabled(param, paramList))
                            {
                                // Parameters under a disabled parent are left out before any trim
                                // lookup.
                                continue;
                            }																					
                            try
                            {
                                // A missing trim throws KeyNotFoundException; only parameters
                                // whose system name contains "Password" go on, with an empty trim
                                // record, and all others are skipped.
                                trim = trimDictionary[param.SystemNameId];
                            }
                            catch
                            {
                                string featureDisplayName = param.EcmSystemName.ToString();
                                if (featureDisplayName.Contains("Password"))
                                {
                                    trim = new ChangeTrimStructure();
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // The parameter's DisplayText fills the Description column, and the
                            // trim's ErrorMessage fills the Note column.
                            string notation = param.DisplayText;
                            unitLabel = "";
                            Note = trim.ErrorMessage;
                            // For selection parameters, each value is truncated to int and matched
                            // against the Value of each selection; the text of the first match is
                            // shown, or null when none match. For example, an OldTrim of 2.0 shows
                            // the text of the selection whose Value is 2.
                            if (param.UiType == UiTypes.Selection)
                            {
                                TrimStructure selectionTrim = new TrimStructure();
                                selectionTrim.Selection = param.Selections;
                                selectionTrim.OldValue = trim.OldTrim;

                                if (param.SystemNameId == (int) SystemName.Coolant_Loop_Type)
                                {
                                    oldStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.OldValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else if (param.SystemNameId == (int)SystemName.Trans_Type_Selection || param.EcmSystemName == SystemName.Trip_Timer_Reset_Odometer ||
                                        param.EcmSystemName == SystemName.Idle_Timer_Reset_Odometer)
                                {
                                    oldStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.OldValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else if (param.SystemNameId == 1429)//Rating_Config_Option_1_Selection
                                {
                                    oldStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.OldValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else
                                {
                                    oldStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.OldValue).Select(item => item.SelectionTextId).FirstOrDefault().ToString();
                                }

                                // TargetTrim and NewTrim are placed in NewValue one after the
                                // other, so the same lookup fills the Target column and then the
                                // New column.
                                selectionTrim.NewValue = trim.TargetTrim;

                                if (param.SystemNameId == (int)SystemName.Trans_Type_Selection || param.EcmSystemName == SystemName.Trip_Timer_Reset_Odometer ||
                                    param.EcmSystemName == SystemName.Idle_Timer_Reset_Odometer)
                                {
                                    prevStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else if (param.SystemNameId == 1429)//Rating_Config_Option_1_Selection
                                {
                                    prevStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else
                                {
                                    prevStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }

                                selectionTrim.NewValue = trim.NewTrim;

                                if (param.SystemNameId == (int)SystemName.Coolant_Loop_Type)
                                {
                                    newStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else if (param.SystemNameId == (int)SystemName.Trans_Type_Selection || param.EcmSystemName == SystemName.Trip_Timer_Reset_Odometer ||
                                    param.EcmSystemName == SystemName.Idle_Timer_Reset_Odometer)
                                {
                                    newStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }
                                else if (param.SystemNameId == 1429)//Rating_Config_Option_1_Selection
                                {
                                    newStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                    // When the new Rating_Config_Option_1 text contains the
                                    // localized traditional label, enableTrim20 is set, and Option
                                    // 2 and Option 3 rows that come later are skipped.
                                    if (newStr.Contains(CommonViewModel.GetLocalizedContent("UISpec_PCC_TRADITIONAL")))
                                    {
                                        enableTrim20 = true;
                                    }
                                }
                                else
                                {
                                    newStr = selectionTrim.Selection.Where(item => item.Value == (int)selectionTrim.NewValue).Select(item => item.SelectionTextId).FirstOrDefault();
                                }

                                // The new Coolant_Loop_Type value is kept in newValue for the
                                // checks on the delay parameters that follow in the list.
                                if (param.SystemNameId == (int)SystemName.Coolant_Loop_Type)
                                {
                                    newValue = selectionTrim.NewValue;
                                }
                            }
                            else if(param.EcmSystemName.ToString().Contains("Password"))
                            {
                                // Password_Master is never shown; Password_Master_New reads
                                // password record 0, and every other password parameter reads
                                // record 1.
                                if(param.EcmSystemName.ToString().Equals("Password_Master"))
                                {
                                    continue;
                                }
                                else if (param.EcmSystemName.ToString().Contains("Password_Master_New"))
                                {
                                    feature = m_FeatureInfo.BinaryChangeData.PaswordCollection[0];
                                }
                                else
                                {
                                    feature = m_FeatureInfo.BinaryChangeData.PaswordCollection[1];
                                }
                                
                                // With show-all off, a password row appears only when NewFeature
                                // is set; with show-all on and NewFeature clear, the row is added
                                // with empty texts.
                                if (!m_ShowAll && !feature.NewFeature)
                                {
                                    continue;
                                }
                                // Changed passwords are shown as a fixed mask in all three
                                // columns, never as their values.
                                if (feature.NewFeature)
                                {
                                    oldStr = "xxxxxx";
                                    prevStr = "xxxxxx";
                                    newStr = "xxxxxx";  
                                }
                            }
                            else
                            {
                                // Uses newValue left over from an earlier Coolant_Loop_Type row to
                                // drop delay parameters. For example, newValue 1 drops parameter
                                // 236 and all three delay parameters, newValue 3 drops
                                // Shift_Key_AdjDnshift and Button_Jump, and newValue 4 drops only
                                // Button_Jump. While newValue is still 0, none are dropped.
                                if ((newValue == 1 && (param.SystemNameId == 236 ||
                                                    param.SystemNameId == (int) SystemName.Shift_Key_AdjUpshift_On_Delay ||
                                                    param.SystemNameId == (int) SystemName.Shift_Key_AdjDnshift_On_Delay ||
                                                    param.SystemNameId == (int) SystemName.Button_Jump_AdjUpshift_On_Delay)) ||
                                    (newValue == 2 && (param.SystemNameId == (int) SystemName.Shift_Key_AdjUpshift_On_Delay ||
                                                    param.SystemNameId == (int) SystemName.Shift_Key_AdjDnshift_On_Delay ||
                                                    param.SystemNameId == (int) SystemName.Button_Jump_AdjUpshift_On_Delay)) ||
                                    (newValue == 3 && (param.SystemNameId == (int) SystemName.Shift_Key_AdjDnshift_On_Delay ||
                                                    param.SystemNameId == (int) SystemName.Button_Jump_AdjUpshift_On_Delay)) ||
                                    (newValue == 4 && param.SystemNameId == (int) SystemName.Button_Jump_AdjUpshift_On_Delay))
                                {
                                    // To remove empty lines from the report
                                    continue;
                                }
                                else if (enableTrim20 && (param.SystemNameId == (int)SystemName.Rating_Config_Option_2_Selection || param.SystemNameId == (int)SystemName.Rating_Config_Option_3_Selection))
                                {
                                    // Drops Option 2 and Option 3 once enableTrim20 has been set
                                    // by an earlier Option 1 row.
                                    continue;
                                }
                                else
                                {
                                    // Rounds to the parameter's precision with Math.Round's
                                    // default to-even rule; for example, 12.346 at precision 2
                                    // gives "12.35", and 2.5 at precision 0 gives "2".
                                    oldStr = Math.Round(trim.OldTrim, (int)param.Precision).ToString();
                                    prevStr = Math.Round(trim.TargetTrim, (int)param.Precision).ToString();
                                    newStr = Math.Round(trim.NewTrim, (int)param.Precision).ToString();
                                    #region Unit Conversion
                                    if (ReportManager.Instance.DisplayEnglishUnits)
                                    {
                                        // English display on the main Ford 19L ECM converts old,
                                        // target and new from metric to English and rounds each
                                        // again; other ECMs keep the rounded values from above.
                                        if (m_FeatureInfo.BinaryChangeData.DeviceInformation.EcmId == (int)ModuleType.MainECM_Ford_19L)
                                        {
                                            double tempVal = UnitConversionManager.Instance.ConvertFromMetricToEnglish(param.UnitId, trim.OldTrim).Value;
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            oldStr = tempVal.ToString();
                                            tempVal = UnitConversionManager.Instance.ConvertFromMetricToEnglish(param.UnitId, trim.NewTrim).Value;
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            newStr = tempVal.ToString();
                                            unitLabel = UnitConversionManager.Instance.ConvertFromMetricToEnglish(param.UnitId, param.Value).UnitLabel;

                                            tempVal = UnitConversionManager.Instance.ConvertFromMetricToEnglish(param.UnitId, trim.TargetTrim).Value;
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            prevStr = tempVal.ToString();                                           
                                            unitLabel = UnitConversionManager.Instance.ConvertFromMetricToEnglish(param.UnitId, param.Value).UnitLabel;
                                        }
                                    }
                                    // With English display on any ECM, the unit label comes from
                                    // the metric-to-English conversion of the parameter's Value.
                                    if (ReportManager.Instance.DisplayEnglishUnits)
                                    {
                                        unitLabel = UnitConversionManager.Instance.ConvertFromMetricToEnglish(param.UnitId, param.Value).UnitLabel;
                                    }

                                    if(!ReportManager.Instance.DisplayEnglishUnits)
                                    {
                                        if (m_FeatureInfo.BinaryChangeData.DeviceInformation.EcmId == (int)ModuleType.MainECM_Ford_19L)
                                        {
                                            double tempVal = Convert.ToDouble(prevStr);
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            prevStr = tempVal.ToString();
                                        }
                                        else
                                        {
                                            // Metric display on any other ECM converts old, target
                                            // and new from English to metric and rounds each to
                                            // the precision.
                                            double tempVal = UnitConversionManager.Instance.ConvertFromEnglishToMetric(param.UnitId, trim.OldTrim).Value;
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            oldStr = tempVal.ToString();
                                            tempVal = UnitConversionManager.Instance.ConvertFromEnglishToMetric(param.UnitId, trim.NewTrim).Value;
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            newStr = tempVal.ToString();

                                            tempVal = UnitConversionManager.Instance.ConvertFromEnglishToMetric(param.UnitId, trim.TargetTrim).Value;
                                            tempVal = Math.Round(tempVal, (int)param.Precision);
                                            prevStr = tempVal.ToString();
                                        }
                                        // With metric display, the unit label comes from the
                                        // English-to-metric conversion.
                                        unitLabel = UnitConversionManager.Instance.ConvertFromEnglishToMetric(param.UnitId, param.Value).UnitLabel;
                                    }
                                    #endregion Unit Conversion
                                    #region Time Conversion
                                    // Idle_Shutdown_Period replaces all three numbers with a time
                                    // format from hours, and the unit label is the one set by the
                                    // last conversion.
                                    if (paramList[loop].EcmSystemName.ToString() == "Idle_Shutdown_Period")
                                    {
                                        oldStr = UnitConversionManager.Instance.ConvertDataToTime(trim.OldTrim, ConvertTimeType.ConvertHoursToTime, out unitLabel);
                                        prevStr = UnitConversionManager.Instance.ConvertDataToTime(trim.TargetTrim, ConvertTimeType.ConvertHoursToTime, out unitLabel);
                                        newStr = UnitConversionManager.Instance.ConvertDataToTime(trim.NewTrim, ConvertTimeType.ConvertHoursToTime, out unitLabel);
                                    }
                                    #endregion Time Conversion
                                }
                            }
                            // Remove rows if values haven't changed unless show all is selected
                            if(!m_ShowAll && oldStr == prevStr && prevStr == newStr)
                            {
                                // With show-all off and all three texts equal, the row is dropped
                                // unless they are all the password mask, so changed passwords stay
                                // visible even though their texts are equal.
                                if (!(newStr == oldStr) || !(oldStr == prevStr) || !(prevStr == "xxxxxx"))
                                {
                                    continue;
                                }
                            }
                            // Category and Feature hold display names from the template's category
                            // and feature ids; these become the keys of the two report groups.
                            table.Rows.Add(SpecManager.GetDisplayNameFromSystemName(param.CategoryId), SpecManager.GetDisplayNameFromSystemName(param.FeatureId), notation, oldStr, prevStr, newStr, unitLabel, Note);
                        }
                        #endregion Format
                    }
                    catch (Exception exc)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Normal, "From FormatChangeReport.cs - CreateDataSource(): on "+ paramList[loop].SystemNameId +" caught an exception:" + exc.Message + exc.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }
                // The default view keeps the rows in the order they were added, and CreateReport
                // reads the underlying table's columns from it.
                return table.DefaultView;
            }
            catch (Exception exc)
            {
                // Reached only when something outside the per-parameter try throws, for example a
                // null paramList; the method then falls through and returns null.
                LoggingManager.Logger.Log(LoggingLevels.Normal, "From FormatChangeReport.cs - CreateDataSource(): on " + paramList[loop].SystemNameId + " caught an exception:" + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Evaluates a space-separated postfix expression and formats the result with a fixed
        /// number of decimals. For example, "3 4 + 2 *" pushes 3 and 4, "+" leaves 7, 2 is pushed,
        /// "*" leaves 14, and precision 1 returns "14.0".
        /// </summary>
        private string ReversePolishNotationCalculator(string param, int precision)
        {
            Stack<Object> stack = new Stack<Object>();
            double result = 0.0;
            char[] delimiterChars = { '+', '-', '*', '/' };
            foreach (string token in param.Split(' '))
            {
                // A token with "@" has its leading "@" characters trimmed and is passed to
                // Convert.ToInt32, which throws if the rest is not an integer; nothing is pushed.
                if (token.Contains("@"))
                {
                    Convert.ToInt32(token.TrimStart('@'));
                }
                else if (token.IndexOfAny(delimiterChars) == -1)
                {
                    // Tokens with none of + - * / are parsed as doubles in the current culture and
                    // pushed.
                    stack.Push(Convert.ToDouble(token));
                }
                else
                {
                    // An operator needs two operands; with fewer on the stack the expression is
                    // rejected with FormatException.
                    if (stack.Count < 2)
                    {
                        throw new FormatException();
                    }

                    // The right operand is popped first, so "8 2 /" computes 8 / 2 = 4, not 2 / 8;
                    // dividing by zero gives infinity or NaN for doubles and does not throw.
                    double rightOperand = (double)stack.Pop();
                    double leftOperand = (double)stack.Pop();
                    switch (token)
                    {
                        case "+":
                            result = leftOperand + rightOperand;
                            break;
                        case "-":
                            result = leftOperand - rightOperand;
                            break;
                        case "*":
                            result = leftOperand * rightOperand;
                            break;
                        case "/":
                            result = leftOperand / rightOperand;
                            break;
                    }
                    stack.Push(result);
                }
            }

            // A well-formed expression leaves exactly one value; leftover operands, as in "1 2",
            // throw FormatException.
            if (stack.Count == 1)
            {
                result = (double)stack.Pop();
            }
            else
            {
                throw new FormatException();
            }
            // Builds a fixed-point format such as "F2", so a result of 3.14159 with precision 2
            // returns "3.14".
            string str = String.Format("F{0}", precision);

            return result.ToString(str);
        }


    }
}
