/*
 * Builds a feature-settings report from an ECM's binary feature and trim data plus a spec's
 * parameter list, and renders it through the C1Report engine as rows grouped by category and then
 * by feature. FormatAsSummaryReport stores three display flags and calls CreateReport.
 * CreateReport picks a header, fills a five-column DataTable through CreateSummaryDataSource, lays
 * out the group and detail sections and renders. CreateSummaryDataSource first loads
 * m_FeatureDictionary through CreateDictionary so that IsParentEnabled can walk dependency chains.
 * It then reads each parameter's value with lookups that throw ArgumentOutOfRangeException when a
 * record is absent, and that exception decides whether a row is dropped or falls back to trim
 * data. The remaining methods map device information to engine-profile answers and test
 * calibration flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Data;
using System.Drawing;
using System.Globalization;
using C1.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using MultilingualFramework;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>The format feature report.</summary>
    public class FormatFeatureReport : BaseReportTemplate
    {
        #region Member Variables

        /// <summary>
        /// Contains the information for the report
        /// </summary>
        private FeaturesParameters m_FeatureInfo;

        /// <summary>
        /// Contains the feature structure dictionary
        /// </summary>
        private Dictionary<int, FeatureStructure> m_FeatureStructure = new Dictionary<int, FeatureStructure>();

        /// <summary>
        /// Contains the Trim Structure List
        /// </summary>
        private Dictionary<int, TrimStructure> m_TrimDictionary = new Dictionary<int, TrimStructure>();

        /// <summary>
        /// Contains the Feature Structure List
        /// </summary>
        private Dictionary<int, TemplateStructure> m_FeatureDictionary;

        /// <summary>
        /// Contains the TemplateStructure List
        /// </summary>
        private List<TemplateStructure> m_ParameterList = new List<TemplateStructure>();

        /// <summary>
        /// Contains the List of Feature Spec
        /// </summary>
        private FeatureSpec m_Spec;

        /// <summary>
        /// Contains the engine profile
        /// </summary>
        private EngineProfile m_EngineProfile;

        /// <summary>
        /// Contains the dependency details
        /// </summary>
        private DependencyTest m_DependencyTest;

        /// <summary>
        /// Indicates whether disabled data needs to be displayed
        /// </summary>
        private bool m_ShowDisabledData;

        /// <summary>
        /// Indicates whether PTO data needs to be displayed
        /// </summary>
        private bool m_ShowPtoData;

        /// <summary>
        /// Indicates whether MUX data needs to be displayed
        /// </summary>
        private bool m_ShowMuxData;

        private bool m_demoMode;
        #endregion

        #region Enum
        /// <summary>Different format for the report</summary>
        private enum ReportTypeFormats
        {
            /// <summary>
            /// Summary Data To Be Displayed
            /// </summary>
            Summary,
            /// <summary>
            /// Details Data To Be Displayed
            /// </summary>
            Details
        };
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FormatFeatureReport class
        /// </summary>
        /// <param name="FeatureInfo">Contains the information for the report</param>
        /// <param name="spec"></param>
        public FormatFeatureReport(FeaturesParameters FeatureInfo, FeatureSpec spec)
        {
            // The feature parameters are kept for every later lookup: the feature and trim
            // collections, the spec, the print-spec flag, the report date and the version all come
            // from this object, and a null argument fails on the DeviceInformation read below.
            m_FeatureInfo = FeatureInfo;
            // Starts empty and is filled by CreateDictionary, keyed by SystemNameId, so
            // IsParentEnabled only sees the parameters that CreateDictionary accepted.
            m_FeatureDictionary = new Dictionary<int, TemplateStructure>();
            ReportType = TypesOfEngineData.FeatureParameter;
            // The spec's own list object is held, not a copy, so values written into its entries
            // by CreateDictionary and CreateSummaryDataSource are visible to any other holder of
            // the spec; in print-spec mode CreateSummaryDataSource replaces it with the list from
            // the spec inside FeatureInfo.
            m_ParameterList = spec.Parameters;
            // This device information feeds the base report and every EcmId, engine-model and
            // displacement check in this class.
            DeviceInfo = m_FeatureInfo.BinaryFeatureData.DeviceInformation;
            ReportDate = m_FeatureInfo.ExtractDate;
            Title = CommonViewModel.GetLocalizedContent(LanguageConstants.Report_FormatFeatureMsgEngine_Feature_Settings_Report);
        }

        #endregion Constructor

        #region Methods

        /// <summary>Formats the report in Summary View</summary>
        /// <param name="showDisabledData">True to show Disabled Data, else False.</param>
        /// <param name="ShowPTOData">True to show PTO settings, else False.</param>
        /// <param name="showMuxData">True to show MUX settings, else False.</param>
        public void FormatAsSummaryReport(bool showDisabledData, bool ShowPTOData, bool showMuxData)
        {
            // ClearReport runs before any flag is set, so each call starts its layout from the
            // base report's reset state.
            ClearReport();
            // These three flags are read only inside CreateSummaryDataSource, so they must be
            // assigned before CreateReport runs; disabled rows, PTO and cruise-control settings
            // rows, and MUX rows are dropped when the matching flag is false.
            m_ShowDisabledData = showDisabledData;
            m_ShowPtoData = ShowPTOData;
            m_ShowMuxData = showMuxData;
            CreateReport();
        }

        /// <summary>Generates the page header for the report.</summary>
        /// <param name="dt">The dt.</param>
        private void GenerateHeader(ref DataTable dt)
        {
            // Used as the title field's width so the title spans the whole page.
            int reportWidth = (int)ReportDocument.Layout.Width;
            Section sectionTitle = ReportDocument.Sections[SectionTypeEnum.Header];
            // Set the section height.
            sectionTitle.Height = 720;
            sectionTitle.Visible = true;
            sectionTitle.BackColor = Colors.White;
            // The document font is switched to Font20 only around the title field and set back to
            // Font12 at the end, which is the font CreateReport continues its layout with.
            ReportDocument.Font = Font20;
            // The title joins a localized prefix with the spec's title; WordWrap and CanGrow let a
            // long title wrap into more height than the 490 given here.
            Field fldTitle = sectionTitle.Fields.Add("FldTitle", CommonViewModel.GetLocalizedContent(LanguageConstants.Report_FormatFeatureTitleFeatureSpec) + m_FeatureInfo.Spec.SpecInfo.Title, 0, 0, reportWidth, 490);
            fldTitle.Align = FieldAlignEnum.LeftMiddle;
            fldTitle.WordWrap = true;
            fldTitle.CanGrow = true;
            fldTitle.ForeColor = Colors.Black;
            // Each profile question becomes one data row with both Category and Feature set to
            // "Profile", the question as Description, its English label as Value and an empty
            // Unit; because these rows are added before CreateSummaryDataSource runs, they form
            // the first group of the rendered report.
            for (int i = 0; i < m_FeatureInfo.Spec.Profile.Count; i++)
            {
                dt.Rows.Add("Profile", "Profile", m_FeatureInfo.Spec.Profile[i].QuestionText, m_FeatureInfo.Spec.Profile[i].EnglishLabel, "");
            }
            ReportDocument.Font = Font12;
        }

        /// <summary>Creates the report.</summary>
        private void CreateReport()
        {
            // The five columns fix both the data rows and the detail layout: Category and Feature
            // feed the two group headers, and the other three, in this order, are matched to the
            // three widths and alignments set below.
            DataTable dt = new DataTable("FeatureDataTable");
            _ = dt.Columns.Add("Category", typeof(string));
            _ = dt.Columns.Add("Feature", typeof(string));
            _ = dt.Columns.Add("Description", typeof(string));
            _ = dt.Columns.Add("Value", typeof(string));
            _ = dt.Columns.Add("Unit", typeof(string));
            // In print-spec mode the header carries the spec title and the profile rows go into
            // the table; otherwise the base class header with the report date is used and no
            // profile rows are added.
            if (m_FeatureInfo.PrintSpec == true)
            {
                GenerateHeader(ref dt);
            }
            else
            {
                GenerateHeader(m_FeatureInfo.ReportDate);
            }
            // The footer shows the report date and version number from the feature parameters in
            // both modes.
            GenerateFooter(m_FeatureInfo.ReportDate, m_FeatureInfo.VersionNumber);
            // The data source is built after the header so that any profile rows come first; it
            // also reads the show flags set in FormatAsSummaryReport.
            DataView dvSummary = CreateSummaryDataSource(ref dt);
            ReportDocument.DataSource.Recordset = dvSummary;
            // NoSort keeps rows in the order they were added, so the grouping follows the order of
            // the parameter list rather than an alphabetical order.
            _ = ReportDocument.Groups.Add("CatagoryGroup", "Category", SortEnum.NoSort);
            _ = ReportDocument.Groups.Add("FeatureGroup", "Feature", SortEnum.NoSort);

            // Create a group section to hold the headers.
            // Set the section height.
            Section sectionTopLeft = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            sectionTopLeft.Height = 248;
            sectionTopLeft.Visible = true;
            // The category header is not repeated, while the feature header below has Repeat set
            // so that it prints again when its group continues on a new page.
            sectionTopLeft.Repeat = false;
            // Create a second group header.
            // Set the section height.
            Section sectionLeft = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            sectionLeft.Height = 324;
            // Ensure that the section is made visible and the repeat property set to true. 
            sectionLeft.Visible = true;
            sectionLeft.Repeat = true;
            // Apply heading styles.
            ReportDocument.Font = Font14;
            // The field text is the expression "[Category]", and Calculated makes the engine
            // evaluate it against the current row, so each header shows its own group's category
            // name.
            Field fldHeaderTopLeft = sectionTopLeft.Fields.Add("HeaderTopLeft", "[Category]", 0, 0, ReportDocument.Layout.Width, 20 * 16);
            fldHeaderTopLeft.Calculated = true;
            fldHeaderTopLeft.ForeColor = Colors.White;
            fldHeaderTopLeft.BorderColor = Colors.DarkRed;
            fldHeaderTopLeft.BackColor = Colors.Gray;
            ReportDocument.Font = Font12;
            // Same expression approach for the feature header, which reads the Feature column of
            // the current row.
            Field fldLeft = sectionLeft.Fields.Add("HeaderTopLeft", "[Feature]", 0, 0, ReportDocument.Layout.Width, 300);
            fldLeft.Calculated = true;
            fldLeft.ForeColor = Colors.White;
            fldLeft.BorderColor = Colors.DarkRed;
            fldLeft.BackColor = Colors.DarkRed;

            ReportDocument.Font = Font10;
            // Create the detail section.
            // Set the section height.
            Section sectionDetail = ReportDocument.Sections[SectionTypeEnum.Detail];
            sectionDetail.Height = 260;
            sectionDetail.Visible = true;
            // i indexes fieldWidth and fieldAlign, which hold exactly three entries; a sixth table
            // column besides Category and Feature would push i past them and throw
            // IndexOutOfRangeException.
            int i = 0;
            int[] fieldWidth;
            FieldAlignEnum[] fieldAlign;
            // The widths split the page 70/15/15 for Description, Value and Unit; with a layout
            // width of 10000 they come to 7000, 1500 and 1500.
            fieldWidth = new int[] { (int)(0.7 * ReportDocument.Layout.Width), (int)(0.15 * ReportDocument.Layout.Width), (int)(0.15 * ReportDocument.Layout.Width) };
            fieldAlign = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            // Create a rectangle object to hold the field layout attributes.
            Rectangle r;
            // DEFAULT_WIDTH and FONT_HEIGHT_10PT only seed the rectangle, since the width and
            // height are replaced for every field in the loop.
            r = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_10PT);
            foreach (DataColumn wkdc in dvSummary.Table.Columns)
            {
                // The two grouping columns are skipped because their values already appear in the
                // group headers.
                if (string.CompareOrdinal(wkdc.ColumnName, "Category") != 0 &&
                    string.CompareOrdinal(wkdc.ColumnName, "Feature") != 0)
                {
                    r.Y = 0;
                    r.Height = (int)sectionDetail.Height;
                    r.Width = fieldWidth[i];
                    ReportDocument.Font = Font10;
                    // i is post-incremented while the field is named, so the fields are fld0, fld1
                    // and fld2, and the alignment below must use i - 1 to match the width just
                    // applied.
                    string myFieldName = string.Format(CultureInfo.CurrentCulture, "fld{0}", i++);
                    Field fieldDetail = sectionDetail.Fields.Add(myFieldName, "[" + wkdc.ColumnName + "]", r);
                    fieldDetail.Calculated = true;
                    fieldDetail.WordWrap = true;
                    fieldDetail.CanShrink = true;
                    fieldDetail.CanGrow = true;
                    fieldDetail.Align = fieldAlign[i - 1];
                    fieldDetail.MarginBottom = 43;
                    // Offset moves the rectangle right by the width just used, so with the 10000
                    // example the three fields start at 0, 7000 and 8500.
                    r.Offset(r.Width, 0);
                }
            }

            // Render is the last step, after the data source, the groups and all sections have
            // been configured.
            ReportDocument.Render();
        }

        /// <summary>
        /// Create Summary Data Source
        /// </summary>
        /// <param name="dt">Data Table</param>
        /// <returns>DataView</returns>
        private DataView CreateSummaryDataSource(ref DataTable dt)
        {
            string convertedValue = string.Empty;
            // Set only when the parameter with ID 1429 shows the localized predictive text; while
            // it is false, the rows for ID 1441 and TWIP_PER_INCH are left out, so those
            // parameters only see it if they come after ID 1429 in the list.
            bool isDeadPedalEnabled = false;
            // In print-spec mode the parameters come from the spec inside the feature info instead
            // of the spec given to the constructor.
            if (m_FeatureInfo.PrintSpec == true)
            {
                m_ParameterList = m_FeatureInfo.Spec.Parameters;
            }

            // The dictionary must be filled before the loop because IsParentEnabled reads it for
            // every dependency check below.
            this.CreateDictionary(m_ParameterList);
            string fromValue = string.Empty;
            string metricUnits;
            string eitherText = "";
            TrimStructure trimData = new TrimStructure();
            // Holds the NewValue of the trim with ID 234 once that parameter has been visited;
            // later numeric rows for IDs 236 to 239 are hidden according to it, and while it is 0
            // none are hidden.
            double downType = 0;
            foreach (TemplateStructure dr in m_ParameterList)
            {
                // When PTO data is hidden, both the PTO feature and the cruise-control settings
                // feature are skipped, because both tests read m_ShowPtoData.
                if ((!m_ShowPtoData) && (dr.FeatureId == SystemName.Power_Take_Off))
                {
                    continue;
                }

                if ((!m_ShowPtoData) && (dr.FeatureId == SystemName.CRUISE_CONTROL_SETTINGS))
                {
                    continue;
                }

                if ((!m_ShowMuxData) && (dr.FeatureId == SystemName.MUX_SETTINGS))
                {
                    continue;
                }
                // Boolean, switch-selection and label parameters take an on or off text from the
                // feature collection; all other types go to the trim, password and numeric
                // handling below.
                if (dr.UiType == UiTypes.Boolean || dr.UiType == UiTypes.SwitchSelection || dr.UiType == UiTypes.Label)
                {
                    try
                    {
                        if (dr.UiType == UiTypes.Boolean)
                        {
                            // GetFeatueRecord throws ArgumentOutOfRangeException when no feature
                            // has this ID, which jumps to the catch below so the value is taken
                            // from the trim collection instead.
                            eitherText = this.GetFeatueRecord(dr.SystemNameId) ? CommonViewModel.GetLocalizedContent(LanguageConstants.Common_LblEnable) : CommonViewModel.GetLocalizedContent(LanguageConstants.Common_LblDisable);

                            // The text is written into the parameter object itself, so the list
                            // keeps the last localized value after the report is built.
                            dr.EnglishValue = eitherText;
                            // For these listed IDs the row is dropped unless IsFeatureAvailable
                            // finds either the feature itself or its matching user-selectable
                            // feature set.
                            if (dr.SystemNameId == 1435 ||
                                dr.SystemNameId == 1405 ||
                                dr.SystemNameId == 1482 ||
                                dr.SystemNameId == 1461 ||
                                dr.SystemNameId == 1512 ||
                                dr.SystemNameId == 1514 ||
                                dr.SystemNameId == 1365 ||
                                dr.SystemNameId == 1279)
                            {
                                if (this.IsFeatureAvailable(dr.SystemNameId) == false)
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // Switch-selection and label parameters use Yes and No text instead of
                            // Enable and Disable.
                            dr.EnglishValue = this.GetFeatueRecord(dr.SystemNameId) ? CommonViewModel.GetLocalizedContent(LanguageConstants.Common_LblYes) : CommonViewModel.GetLocalizedContent(LanguageConstants.Common_LblNo);
                        }
                        if (!m_ShowDisabledData)
                        {
                            // A DependencyId of 0 means no parent; otherwise the chain of parents
                            // is checked through IsParentEnabled, and the row is dropped when that
                            // check fails.
                            if ((dr.DependencyId != 0) && (!this.IsParentEnabled(dr.DependencyId)))
                            {
                                continue;
                            }
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        try
                        {
                            dr.EnglishValue = this.GetTrimRecordValue(dr.SystemNameId).NewValue > 0 ? CommonViewModel.GetLocalizedContent(LanguageConstants.Common_LblEnable) : CommonViewModel.GetLocalizedContent(LanguageConstants.Common_LblDisable);
                        }
                        catch
                        {
                            // If the trim collection lacks the ID as well, the parameter produces
                            // no row.
                            continue;
                        }
                    }
                    // Only four values are given, so the Unit column of these rows stays DBNull
                    // and prints empty.
                    _ = dt.Rows.Add(SpecManager.GetDisplayNameFromSystemName(dr.CategoryId), SpecManager.GetDisplayNameFromSystemName(dr.FeatureId), dr.DisplayText, dr.EnglishValue);
                }
                else if (dr.UiType != UiTypes.Label)
                {
                    // Any ArgumentException, including the ArgumentOutOfRangeException that
                    // GetTrimRecordValue throws for a missing trim, lands in the empty catch at
                    // the end and skips this parameter without a row.
                    try
                    {
                        if (!m_ShowDisabledData)
                        {
                            // Unlike the branch above, this runs even when DependencyId is 0,
                            // which IsParentEnabled accepts as having no parent.
                            if (!this.IsParentEnabled(dr.DependencyId))
                            {
                                continue;
                            }
                        }
                        if (dr.UiType == UiTypes.Trim)
                        {
                            trimData = this.GetTrimRecordValue(dr.SystemNameId);
                            // The selections come from the spec parameter so that
                            // GetTrimSelectionText has them alongside the stored trim value.
                            trimData.Selection = dr.Selections;
                            eitherText = TemplateStructure.GetTrimSelectionText(trimData, true);
                            // Only this parameter's text can turn isDeadPedalEnabled on, and once
                            // on it stays on for the rest of the list.
                            if(dr.SystemNameId == 1429)
                            {
                                if(eitherText.Contains(CommonViewModel.GetLocalizedContent(LanguageConstants.UISpec_PCC_Predictive)))
                                {
                                    isDeadPedalEnabled = true;
                                }
                            }
                            // downType is captured here so that numeric parameters later in the
                            // loop can be hidden according to it.
                            if (dr.SystemNameId == 234)
                            {
                                downType = trimData.NewValue;
                            }
                            _ = dt.Rows.Add(SpecManager.GetDisplayNameFromSystemName(dr.CategoryId), SpecManager.GetDisplayNameFromSystemName(dr.FeatureId), dr.DisplayText, eitherText,"");
                        }
                        else if (dr.EcmSystemName.ToString().Contains("Password") || dr.EcmSystemName == SystemName.Vehicle_High_Speed_Secure_Level || dr.EcmSystemName == SystemName.Service_Default_Secure_Level)
                        {
                            // Passwords are stored in the old value and are a binary 0 for unlocked or 1 for locked
                            if (dr.EcmSystemName == SystemName.Vehicle_High_Speed_Secure_Level)
                            {
                                // The high-speed secure level is read from the vehicle speed
                                // secure level trim, so the row below is described with that
                                // trim's display name.
                                trimData = this.GetTrimRecordValue((int)SystemName.Vehicle_Speed_Secure_Level);
                            }
                            else if(dr.EcmSystemName == SystemName.Service_Default_Secure_Level)
                            {
                                // In print-spec mode the service default level reads its own trim
                                // record; otherwise the service password trim is read.
                                if(m_FeatureInfo.PrintSpec == true)
                                {
                                    trimData = this.GetTrimRecordValue((int)SystemName.Service_Default_Secure_Level);
                                }
                                else
                                {
                                    trimData = this.GetTrimRecordValue((int)SystemName.Service_Password);
                                }
                                
                            }
                            else
                            {
                                // Other password parameters read a trim record only in print-spec
                                // mode and only for the two engine password names, both of which
                                // look up Eng_Password; all the others get a new TrimStructure.
                                if(m_FeatureInfo.PrintSpec == true)
                                {
                                    if(dr.EcmSystemName == SystemName.Eng_Password || dr.EcmSystemName == SystemName.Engine_Password)
                                    {
                                        trimData = this.GetTrimRecordValue((int)SystemName.Eng_Password);
                                    }
                                    else
                                    {
                                        trimData = new TrimStructure();
                                    }
                                }
                                else
                                {
                                    trimData = new TrimStructure();
                                }
                                
                            }

                            // Vehicle speed secure level and service password records produce a
                            // row in either mode: the description is the trim's display name and
                            // the value is the mask text when OldValue is 1, otherwise empty.
                            if (trimData.SystemNameId == SystemName.Vehicle_Speed_Secure_Level || trimData.SystemNameId == SystemName.Service_Password)
                            {
                                _ = dt.Rows.Add(SpecManager.GetDisplayNameFromSystemName(dr.CategoryId), SpecManager.GetDisplayNameFromSystemName(dr.FeatureId), SpecManager.GetDisplayNameFromSystemName(trimData.SystemNameId), trimData.OldValue == 1 ? "XXXXXX" : string.Empty,"");
                                continue;
                            }
                            else if(m_FeatureInfo.PrintSpec == true)
                            {
                                if(trimData.SystemNameId == SystemName.Eng_Password || trimData.SystemNameId == SystemName.Service_Default_Secure_Level)
                                    _ = dt.Rows.Add(SpecManager.GetDisplayNameFromSystemName(dr.CategoryId), SpecManager.GetDisplayNameFromSystemName(dr.FeatureId), SpecManager.GetDisplayNameFromSystemName(trimData.SystemNameId), trimData.OldValue == 1 ? "XXXXXX" : string.Empty, "");
                            }
                        }
                        else
                        {
                            // In print-spec mode the value shown is the spec's own dr.Value rather
                            // than a value read from the ECM, and the conversion call is used only
                            // for its unit label.
                            if (m_FeatureInfo.PrintSpec == true)
                            {
                                fromValue = dr.Value.ToString();
                                metricUnits = ReportManager.Instance.DisplayEnglishUnits ?
                                    UnitConversionManager.Instance.ConvertFromMetricToEnglish(dr.UnitId, dr.Value).UnitLabel :
                                    UnitConversionManager.Instance.ConvertFromEnglishToMetric(dr.UnitId, dr.Value).UnitLabel;

                                // The idle shutdown period is matched both by the text of its name
                                // and by the diagnostic enum value; its minutes become time text,
                                // and the out argument replaces the unit label.
                                if (dr.EcmSystemName.ToString() == "Idle_Shutdown_Period" ||dr.EcmSystemName == SystemName.Diag_Idle_Shutdown_Period)
                                {
                                    fromValue = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(fromValue), ConvertTimeType.ConverMinutesToTime, out metricUnits);
                                }

                                // Worked cases: downType 1 hides IDs 236 to 239, 2 hides 237 to
                                // 239, 3 hides 238 and 239, and 4 hides only 239; any other value,
                                // including 0 before ID 234 has been seen, hides none.
                                if ((downType == 1 && (dr.SystemNameId == 236 || dr.SystemNameId == 237 || dr.SystemNameId == 238 || dr.SystemNameId == 239))
                                || (downType == 2 && (dr.SystemNameId == 237 || dr.SystemNameId == 238 || dr.SystemNameId == 239))
                                || (downType == 3 && (dr.SystemNameId == 238 || dr.SystemNameId == 239 ))
                                || (downType == 4 && (dr.SystemNameId == 239 )))
                                {
                                    continue;
                                }
                                // While isDeadPedalEnabled is false, the parameters with ID 1441
                                // and TWIP_PER_INCH get no row.
                                if(!isDeadPedalEnabled)
                                {
                                    if (dr.SystemNameId == 1441 || dr.SystemNameId == TWIP_PER_INCH)
                                    {
                                        continue;
                                    }
                                }    
                                _ = dt.Rows.Add(SpecManager.GetDisplayNameFromSystemName(dr.CategoryId), SpecManager.GetDisplayNameFromSystemName(dr.FeatureId), dr.DisplayText, fromValue, metricUnits);
                              
                            }
                            else
                            {
                                // Outside print-spec mode the value is the trim's OldValue,
                                // converted by ECM ID and unit setting: for ECM 22616, English
                                // display uses metric-to-English and metric display uses
                                // ConvertFromEcm; for other ECMs, English display uses
                                // ConvertFromEcm and metric display uses English-to-metric. The
                                // result has dr.Precision decimals, so 12.3456 with precision 2
                                // becomes "12.35".
                                if (DeviceInfo.EcmId == 22616)
                                {
                                    convertedValue = ReportManager.Instance.DisplayEnglishUnits ?
                                    UnitConversionManager.Instance.ConvertFromMetricToEnglish(dr.UnitId,
                                        this.GetTrimRecordValue(dr.SystemNameId).OldValue).Value.ToString("F" + dr.Precision) :
                                    UnitConversionManager.Instance.ConvertFromEcm(dr.UnitId,
                                        this.GetTrimRecordValue(dr.SystemNameId).OldValue).Value.ToString("F" + dr.Precision);
                                }
                                else
                                {
                                    convertedValue = ReportManager.Instance.DisplayEnglishUnits ?
                                    UnitConversionManager.Instance.ConvertFromEcm(dr.UnitId,
                                        this.GetTrimRecordValue(dr.SystemNameId).OldValue).Value.ToString("F" + dr.Precision) :
                                    UnitConversionManager.Instance.ConvertFromEnglishToMetric(dr.UnitId,
                                        this.GetTrimRecordValue(dr.SystemNameId).OldValue).Value.ToString("F" + dr.Precision);
                                }

                                // The unit label is derived by converting the spec's dr.Value, not
                                // the ECM value; only its UnitLabel is kept.
                                metricUnits = ReportManager.Instance.DisplayEnglishUnits ?
                                    UnitConversionManager.Instance.ConvertFromMetricToEnglish(dr.UnitId, dr.Value).UnitLabel :
                                    UnitConversionManager.Instance.ConvertFromEnglishToMetric(dr.UnitId, dr.Value).UnitLabel;

                                if (dr.EcmSystemName.ToString() == "Idle_Shutdown_Period" ||dr.EcmSystemName == SystemName.Diag_Idle_Shutdown_Period)
                                {
                                    convertedValue = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(convertedValue), ConvertTimeType.ConverMinutesToTime, out metricUnits);
                                }

                                if ((downType == 1 && (dr.SystemNameId == 236 || dr.SystemNameId == 237 || dr.SystemNameId == 238 || dr.SystemNameId == 239))
                                || (downType == 2 && (dr.SystemNameId == 237 || dr.SystemNameId == 238 || dr.SystemNameId == 239))
                                || (downType == 3 && (dr.SystemNameId == 238 || dr.SystemNameId == 239))
                                || (downType == 4 && (dr.SystemNameId == 239)))
                                {
                                    continue;
                                }
                                if (!isDeadPedalEnabled)
                                {
                                    if (dr.SystemNameId == 1441 || dr.SystemNameId == TWIP_PER_INCH)
                                    {
                                        continue;
                                    }
                                }
                                _ = dt.Rows.Add(SpecManager.GetDisplayNameFromSystemName(dr.CategoryId), SpecManager.GetDisplayNameFromSystemName(dr.FeatureId), dr.DisplayText, convertedValue, metricUnits);

                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    
                }
            }
            // The default view has no sort or filter, so the report receives the rows in the order
            // they were added: profile rows first, then the parameters in list order.
            return dt.DefaultView;
        }
        /// <summary>
        /// Decides whether one of the listed Boolean features gets a row, by checking the feature's
        /// own flag and the flag of a related user-selectable feature.
        /// </summary>
        private bool IsFeatureAvailable(int sysId)
        {
            // This lookup sits outside the try, so a missing feature throws
            // ArgumentOutOfRangeException to the caller instead of returning false.
            bool isActive = this.GetFeatueRecord(sysId);

            try
            {
                // The ID's enum name loses its last six characters and gains "User_Selectable", so
                // a name A_B_Active becomes A_B_User_Selectable; an ID with no enum member turns
                // into digits, and a name shorter than six characters makes Substring throw, which
                // the catch logs before returning false.
                string sysName = ((SystemName)sysId).ToString();
                sysName = sysName.Substring(0, sysName.Length - 6);
                sysName += "User_Selectable";
                // GetSystemName returns SystemName.Unused when no member has the built name, and
                // the loop then searches for an Unused feature.
                SystemName newSysId = GetSystemName(sysName);
                bool specState = false;
                // The first feature with the derived ID supplies the spec state; when none
                // matches, specState stays false.
                foreach (FeatureStructure feature in m_FeatureInfo.BinaryFeatureData.FeatureCollection)
                {
                    if (feature.SystemNameId == newSysId)
                    {
                        specState = feature.OldValue;
                        break;
                    }
                }
                // Either the user-selectable feature or the feature itself being set is enough to
                // make the feature available.
                if (specState)
                    return true;
                if (isActive)
                    return true;
            }
            catch(Exception e)
            {
                // Any failure inside the try is logged and reported as not available, even when
                // the feature itself was set.
                LoggingManager.Logger.Log(LoggingLevels.Error, "From FormatFeatureReport.cs - IsFeatureAvailable." + e.Message + e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Finds an enum member by exact, case-sensitive name, checking one value at a time, and
        /// returns SystemName.Unused when none matches.
        /// </summary>
        private SystemName GetSystemName(string id)
        {
            foreach (SystemName i in Enum.GetValues(typeof(SystemName)))
            {
                if (i.ToString() == id)
                    return i;
            }
            return SystemName.Unused;
        }


        /// <summary>
        /// Fills the engine profile's engine type, engine name, emission and the ADEPT and
        /// predictive cruise control answers from the device information.
        /// </summary>
        private void BuildProfileDataFromEngine()
        {
            try
            {
                string engineModel = DeviceInfo.EngineModel;
                float engineDisplacement = DeviceInfo.EngineDisplacement;
                // For one engine-model text, the model is replaced by a name derived from the
                // engine displacement before the type lookup.
                if (DeviceInfo.EngineModel.Contains("ISX 2013"))
                {
                    string engine = "";
                    EngineProfile.GetEngineNameFromDisplacement(DeviceInfo.EngineDisplacement, out engine);
                    engineModel = engine;
                }
                m_EngineProfile.EngineType = EngineProfile.GetEngineType(engineModel);
                // The engine name is resolved from the unmodified model and displacement, so the
                // substitution above changes only EngineType.
                m_EngineProfile.EngineName = EngineProfile.GetEngineNameFromDeviceInfo(DeviceInfo.EngineModel, engineDisplacement);
                // Profile answers are localized through keys formed as "Profile_" plus the engine
                // name, the emission, or the selection name.
                m_EngineProfile.UpdateProfile((int)QuestionId.Engine, CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.EngineName));

                m_EngineProfile.Emission = EngineProfile.GetEmissionFromDeviceInfo(DeviceInfo, DeviceInfo.ProductId);
                m_EngineProfile.UpdateProfile((int)QuestionId.Emission, CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.Emission));
                // Only these three emission codes allow the ADEPT and predictive cruise control
                // answers to be added; for any other emission those profile entries are left
                // unchanged.
                if (m_EngineProfile.Emission == "EPA2013" || m_EngineProfile.Emission == "EPA2017" || m_EngineProfile.Emission == "EPA2020")
                {
                    if (IsAdeptCal())
                        m_EngineProfile.UpdateProfile((int)QuestionId.Adept_Usage, CommonViewModel.GetLocalizedContent("Profile_" + Selection.ADEPTActivated.ToString()));
                    if (IsPredictiveCruiseControlCal())
                        m_EngineProfile.UpdateProfile((int)QuestionId.Predictive_Cruise_Control, CommonViewModel.GetLocalizedContent("Profile_" + Selection.PredictiveCruiseControlActivated.ToString()));
                }
                // Runs only when SpecManager is not showing English units.
                if (!SpecManager.Instance.DisplayEnglishUnits)
                {
                    m_EngineProfile.ChangeDataToCurrentUOM(ProfileUOM.English);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Reports whether ADEPT is calibrated, by reading two feature flags.
        /// </summary>
        private bool IsAdeptCal()
        {
            bool isAdeptCal = false;
            FeatureStructure flashRecord;
            try
            {
                // Only ECM 22616 is checked; any other ECM gives false.
                if (DeviceInfo.EcmId == 22616)
                {
                    // GetFeatureRecord returns a new FeatureStructure instead of throwing on a
                    // missing ID, so a missing record yields whatever OldValue that new structure
                    // holds.
                    flashRecord = GetFeatureRecord(SystemName.ADEPT_Limit_Down_Operator_Deselect_Sys_Actthen);
                    bool isAdeptFlashCal = flashRecord.OldValue;
                    flashRecord = GetFeatureRecord(SystemName.ADEPT_Limit_Vehicle_Speed_Sys_Active);
                    isAdeptCal = flashRecord.OldValue;
                    // Either of the two ADEPT flags is enough to return true.
                    if (isAdeptFlashCal || isAdeptCal)
                        return true;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking for isAdept from FormatFeatureReport. Exception : " + ex.Message + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// For ECM 22616 this is true when IsSmart finds the single selection value 2 or the
        /// SmartTorq2 feature flag is set; other ECMs and any exception give false.
        /// </summary>
        public bool IsSmartAdvantageCal()
        {
            bool isSmartActive = false;
            FeatureStructure featureRecord;
            try
            {
                if (DeviceInfo.EcmId == 22616)
                {
                    featureRecord = GetFeatureRecord(SystemName.SmartTorq2);
                    isSmartActive = featureRecord.OldValue;
                    if (IsSmart() || isSmartActive)
                        return true;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking for IsSmartAdvantage from FormatFeatureReport. Exception : " + ex.Message + ex.StackTrace);
            }
            return false;
        }

        private bool IsSmart()
        {
            bool isSmart = false;
            TrimStructure trimRecord;
            try
            {
                trimRecord = GetTrimRecord(SystemName.SMART_TORQUE_2);
                // Requires exactly one selection whose Value is 2; a null Selection throws, and
                // the catch logs it and returns false.
                if (trimRecord.Selection.Length == 1 && trimRecord.Selection[0].Value == 2)
                {
                    isSmart = true;
                }
                else
                {
                    isSmart = false;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking SMART_TORQUE_2 selection : " + ex.Message + ex.StackTrace);
                isSmart = false;
            }
            return isSmart;
        }
        /// <summary>
        /// Returns the first feature with the matching name, or a new FeatureStructure instead of
        /// throwing, unlike GetFeatueRecord, which throws ArgumentOutOfRangeException.
        /// </summary>
        private FeatureStructure GetFeatureRecord(SystemName parmName)
        {
            foreach (FeatureStructure wkStruc in m_FeatureInfo.BinaryFeatureData.FeatureCollection)
            {
                if (wkStruc.SystemNameId == parmName)
                    return wkStruc;
            }
            return new FeatureStructure();
        }

        /// <summary>
        /// Same first-match search over the trim collection, returning a new TrimStructure when
        /// nothing matches.
        /// </summary>
        private TrimStructure GetTrimRecord(SystemName parmName)
        {
            foreach (TrimStructure wkStruc in m_FeatureInfo.BinaryFeatureData.TrimCollection)
            {
                if (wkStruc.SystemNameId == parmName) 
                    return wkStruc;
            }
            return new TrimStructure();
        }
        /// <summary>
        /// Reports whether predictive cruise control is calibrated, by reading four feature flags.
        /// </summary>
        private bool IsPredictiveCruiseControlCal()
        {
            bool isPCCEnabled = false;
            bool isCruiseCtrlSettingsSelAct;
            bool isCruiseCtrlSellAct;
            FeatureStructure featureRecord;
            try
            {
                if (DeviceInfo.EcmId == 22616)
                {
                    featureRecord = GetFeatureRecord(SystemName.ADC_Predictive_Cruise_Control_Sys_Active);
                    bool isPCCCalActive = featureRecord.OldValue;
                    featureRecord = GetFeatureRecord(SystemName.ADC_Cruise_Control_User_Selectable);
                    isPCCEnabled = featureRecord.OldValue;
                    featureRecord = GetFeatureRecord(SystemName.ADC_Cruise_Ctrl_Settings_Sel_Sys_Active);
                    isCruiseCtrlSettingsSelAct = featureRecord.OldValue;
                    featureRecord = GetFeatureRecord(SystemName.ADC_Cruise_Ctrl_Sel_Sys_Active);
                    isCruiseCtrlSellAct = featureRecord.OldValue;
                    // All four flags must be set for a true result; a false flag, another ECM or a
                    // logged exception all give false.
                    if (isPCCCalActive && isPCCEnabled && isCruiseCtrlSettingsSelAct && isCruiseCtrlSellAct)
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking for isPCC from FormFeatureReport(). Exception : " + ex.Message + ex.StackTrace);
                return false;
            }           
        }

        /// <summary>
        /// Gets emission subsection info from device information
        /// </summary>
        /// <returns></returns>
        private string GetEmissionFromDeviceInfo()
        {
            // Maps the exact engine-model text to an emission code in a case-sensitive switch; a
            // model that is not listed, including one that differs only in spacing or case,
            // returns "Unknown".
            DeviceInformationStructure deviceInfo = DeviceInfo;
            string engineModel = deviceInfo.EngineModel;
            switch (engineModel)
            {
                case "M11 / N14":
                    {
                        return "Unknown";
                    }
                case "ISM":
                case "ISM 02":
                case "ISM 04":
                case "ISM 07":
                case "ISC":
                case "ISC 03":
                case "ISC 07":
                case "ISX":
                case "ISX 02":
                case "ISX 07":
                case "ISL 03":
                case "ISL 07":
                case "ISB":
                case "ISB 02":
                case "ISB 07":
                    {
                        return "EPA2007";
                    }
                case "ISC 2010":
                case "ISB 2010":
                case "ISX 2010":
                case "ISL 2010":
                case "ISX15 CM2250 SN":
                    {
                        return "EPA2010";
                    }
                case "ISC8.3":
                    {
                        return "Euro4_NS4";
                    }
                case "ISC8.3 CM2880":
                    {
                        return "NS4";
                    }
                case "ISD4.5 CM2880":
                case "ISD4.5 CM2150 SN":
                case "ISD 4.5":
                    {
                        return "NS5";
                    }
                case "ISB 2013":
                case "ISX 2013":
                case "ISL 2013":
                case "ISV5.0 CM3230":
                    {
                        return "EPA2013";
                    }
                case "ISB Euro IV":
                case "ISL Euro IV":
                case "ISF 2.8LD Euro IV":
                case "ISF 2.8HD Euro IV":
                case "ISF 3.8L Euro IV":
                case "ISM Euro IV":
                    {
                        return "Euro4";
                    }
                case "ISB Euro 5":
                case "ISL Euro 5":
                case "ISD Euro":
                    {
                        return "Euro5";
                    }
                case "ISB Euro 4.5":
                case "ISL8.9 CM2150 SN":
                case "ISL8.9 CM2880":
                    {
                        return "Euro45";
                    }
                case "ISBe":
                case "ISL Euro":
                    {
                        return "Euro";
                    }
                case "ISB5.9":
                case "ISB3.9":
                case "ISD6.7 CM2150 SN":
                case "ISD6.7 CM2880":
                case "ISD 6.7":
                case "ISL9.5 CM2150 SN":
                    {
                        return "NS4";
                    }
                // Some models map to "None", which stays distinct from the "Unknown" returned for
                // unlisted models.
                case "B5.9G+":
                case "ISB6.7 G CM2180":
                case "B6.7N CM2380":
                    {
                        return "None";
                    }
                // For this model the code depends on the product ID: one product ID gives a later
                // emission code, and every other product ID gives the default set just above.
                case "X15 Efficiency":
                    string returnEmission = "EPA2017";
                    deviceInfo = DeviceInfo;
                    if (deviceInfo.ProductId == "BKR")
                    {
                        return "EPA2020";
                    }
                    return returnEmission;
                case "X15 Performance":
                case "X15 2017":
                case "L9 2017":
                case "X12 CM2350":
                case "B6.7 2017":
                    {
                        return "EPA2017";
                    }
                case "ISX12 Gas":
                case "ISX12N CM2380":
                case "C8.3G+":
                case "ISL Gas":
                case "L8.9G+":
                case "L9N CM2380":
                    {
                        return "None";
                    }
                case "ISL8.9 Euro5":
                case "ISF2.8 CM2220 IAN":
                case "ISF3.8 CM2220 IAN":
                case "ISF2.8 CM2220 LD":
                case "ISF2.8 CM2220 F117":
                case "ISF2.8 CM2220":
                case "ISG 11":
                case "ISG 12":
                case "ISZ 13":
                    {
                        return "Euro5";
                    }
                case "ISF3.8 Proconve P7":
                case "ISF2.8 Proconve P7":
                case "ISB6.7 Proconve P7":
                case "ISL9 Proconve P7":
                case "ISG12 Proconve P7":
                    {
                        return "ProconveP7";
                    }
                case "ISL 9 NS 5":
                case "ISZ13 NS5":
                case "ISD NS 5":
                case "ISB5.9 NS 5":
                    {
                        return "NS5";
                    }
                case "ISB 6.7":
                    {
                        return "NS6";
                    }
                case "X15 E6 CM2350":
                    {

                        return "E6";
                    }
                case "X15 Productivity":
                case "X15 Efficiency EX":
                    {
                        return "EPA2020";
                    }
                case "ISB Euro/ISDe":
                case "ISF 3.8L Euro III":
                    {
                        return "Euro3";
                    }
                default:
                    {
                        return "Unknown";
                    }
            }
        }

        /// <summary>
        /// Get engine name from device in formation
        /// </summary>
        /// <returns></returns>
        private string GetEngineNameFromDeviceInfo()
        {
            // Maps the exact engine-model text to an engine-name key; several models share a key,
            // and one group of models is resolved by displacement instead.
            DeviceInformationStructure deviceInfo = DeviceInfo;
            string engineModel = deviceInfo.EngineModel;
            switch (engineModel)
            {
                case "M11 / N14":
                    {
                        return "Unknown";
                    }
                case "ISM":
                case "ISM 02":
                case "ISM 04":
                case "ISM 07":
                case "ISM Euro IV":
                    {
                        return "Ism";
                    }
                case "ISC":
                case "ISC 03":
                case "ISC 07":
                case "ISC 2010":
                    {
                        return "Isc";
                    }
                case "ISC8.3":
                case "ISC8.3 CM2880":
                    {
                        return "ISC8.3";
                    }
                case "C8.3G+":
                    {
                        return "Isc";
                    }
                case "ISB":
                case "ISBe":
                case "ISB 02":
                case "ISB 07":
                case "ISB 2010":
                case "ISB Euro IV":
                case "ISB Euro 4.5":
                case "ISB Euro 5":
                case "ISB 2013":
                    {
                        return "Isb";
                    }
                case "ISB5.9":
                case "ISB5.9 NS 5":
                    {
                        return "ISB5.9";
                    }
                case "ISB3.9":
                    {
                        return "ISB3.9";
                    }
                case "B5.9G+":
                    {
                        return "ISBGasPlus";
                    }
                case "ISB6.7 G CM2180":
                    {
                        return "IsbG";
                    }
                case "ISX":
                case "ISX 02":
                case "ISX 07":
                case "ISX 2010":
                case "ISX 2013":
                    {
                        // These models are told apart only by engine displacement, through
                        // GetEngineTypeFromModel.
                        return GetEngineTypeFromModel();
                    }
                case "ISX15 CM2250 SN":
                    {
                        return "Isx15";
                    }
                case "X15 2017":
                    {
                        return "X15";
                    }
                case "X15 Efficiency":
                    {
                        return "X15_Efficiency";
                    }
                case "X15 Efficiency EX":
                    {
                        return "X15_Efficiency_EX";
                    }
                case "X15 Performance":
                    {
                        return "X15_Performance";
                    }
                case "ISX12 Gas":
                    {
                        return "ISX12 G";
                    }
                case "ISL 03":
                case "ISL Euro":
                case "ISL Euro IV":
                case "ISL Euro 5":
                case "ISL 07":
                case "ISL 2010":
                case "ISL 2013":
                    {
                        return "Isl";
                    }
                case "ISB Euro/ISDe":
                    {
                        return "isd_e3";
                    }
                case "ISL8.9 CM2880":
                case "ISL8.9 CM2150 SN":
                case "ISL 9 NS 5":
                case "ISL8.9 Euro5":
                    {
                        return "ISL8.9";
                    }
                case "ISL9.5 CM2150 SN":
                    {
                        return "ISL9.5";
                    }
                case "ISZ 13":
                case "ISZ13 NS5":
                    {
                        return "ISZ13";
                    }
                case "ISL Gas":
                    {
                        return "ISL G";
                    }
                case "L8.9G+":
                    {
                        return "Isl";
                    }
                case "ISD6.7 CM2150 SN":
                case "ISD6.7 CM2880":
                case "ISD 6.7":
                    {
                        return "ISD6.7";
                    }
                case "ISD4.5 CM2880":
                case "ISD4.5 CM2150 SN":
                case "ISD 4.5":
                    {
                        return "ISD4.5";
                    }
                case "ISF2.8 CM2220 LD":
                case "ISF2.8 CM2220 F117":
                case "ISF2.8 CM2220":
                case "ISF2.8 CM2220 IAN":
                    {
                        return "ISF2.8";
                    }
                case "ISF3.8 CM2220 IAN":
                case "ISF3.8 CM2220":
                    {
                        return "ISF3.8";
                    }
                case "ISF 2.8LD Euro IV":
                    {
                        return "Isf28";
                    }
                case "ISF 2.8HD Euro IV":
                    {
                        return "Isf28";
                    }
                case "ISF 3.8L Euro IV":
                    {
                        return "Isf38";
                    }
                case "ISG 11":
                    {
                        return "Isg11";
                    }
                case "ISG 12":
                    {
                        return "Isg12";
                    }
                case "ISD Euro":
                case "ISF 3.8L Euro III":
                    {
                        return "Unknown";
                    }
                case "ISV5.0 CM3230":
                    {
                        return "Isv";
                    }
                case "ISF3.8 Proconve P7":
                    {
                        return "ISF3.8";
                    }
                case "ISF2.8 Proconve P7":
                    {
                        return "ISF2.8";
                    }
                case "ISB6.7 Proconve P7":
                case "ISB 6.7":
                    {
                        return "Isb67";
                    }
                case "ISL9 Proconve P7":
                    {
                        return "Isl9";
                    }
                case "ISG12 Proconve P7":
                    {
                        return "Isg12";
                    }
                case "L9 2017":
                    {
                        return "L9";
                    }
                case "B6.7 2017":
                    {
                        return "B67";
                    }
                case "ISD NS 5":
                    {
                        return "ISD4.5";
                    }
                case "X12 CM2350":
                    {
                        return "X12";
                    }
                case "B6.7N CM2380":
                    {
                        return "B67N";
                    }
                case "L9N CM2380":
                    {
                        return "L9N";
                    }
                case "ISX12N CM2380":
                    {
                        return "ISX12N";
                    }
                case "X15 Productivity":
                    {
                        return "X15_Productivity";
                    }
                case "X15 E6 CM2350":
                    {
                        return "X15";
                    }
                default:
                    {
                        return "Unknown";
                    }
            }
        }

        /// <summary>
        /// Get Engine Type From Model
        /// </summary>
        /// <returns>string</returns>
        private string GetEngineTypeFromModel()
        {
            // Exact equality on displacement: 15 and 12 each map to their own name, while any
            // other value, such as 14.9, falls back to the generic name.
            if (DeviceInfo.EngineDisplacement == 15)
            {
                return "Isx15";
            }
            else if (DeviceInfo.EngineDisplacement == 12)
            {
                return "Isx12";
            }
            return "Isx";
        }

        /// <summary>Function to Check the Dependency for FeatureData</summary>
        /// <param name="featureRecord">FeatureStructure record</param>
        /// <param name="specData">Feature Spec Data</param>
        private void CheckFeatureDataDependency(FeatureStructure featureRecord, FeatureSpec specData)
        {
            // Walks the feature's dependency entries and, for those that pass both criteria and
            // point at a user-selectable name, removes the feature's spec parameter together with
            // its dependants, or marks them read-only.
            try
            {
                for (int index = 0; index < featureRecord.Dependency.Length; ++index)
                {
                    // The state tested here is NewValue as 1 or 0, not the OldValue used elsewhere
                    // in the report, and it is the same for every entry in the loop.
                    int value = (featureRecord.NewValue ? 1 : 0);
                    //Checks dependency status for feature state
                    if (m_DependencyTest.CheckCriteria1(featureRecord.Dependency[index], value)
                        && m_DependencyTest.CheckCriteria2(featureRecord.Dependency[index]))
                    {
                        // Only dependencies whose second system name contains user_selectable, in
                        // any letter case, change the spec.
                        if (featureRecord.Dependency[index].SystemNameC2.ToString().ToLower().Contains("user_selectable"))
                        {
                            // FindIndex returns -1 when no spec parameter matches, and
                            // ElementAt(-1) then throws ArgumentOutOfRangeException, which the
                            // catch logs and rethrows.
                            TemplateStructure itemDependency = specData.Parameters.ElementAt(specData.Parameters.FindIndex(item => item.EcmSystemName == featureRecord.SystemNameId));
                            // Children are processed before the parent is removed or marked, so
                            // the whole subtree is handled while the parent's ID can still be
                            // found.
                            this.processChilds(itemDependency.SystemNameId, value);
                            // A feature that is off removes its spec parameter; a feature that is
                            // on keeps it but makes it read-only.
                            if(value == 0)
                                specData.Parameters.RemoveAll(item => item.EcmSystemName == featureRecord.SystemNameId);
                            else
                                itemDependency.ReadOnly =true;
                            
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // The failure is logged and then rethrown, so the caller still sees it.
                LoggingManager.Logger.Log(LoggingLevels.Error, "CreateSummaryDataSource: encountered a problem in " + "CheckFeatureDataDependency method" + Ex.Message + Ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Method to process parameters based on its dependeny
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        private void processChilds(int id, int value)
        {
            // The children are copied into a separate list so that the RemoveAll calls on
            // m_Spec.Parameters below do not disturb this loop.
            List<TemplateStructure> tempdata = m_Spec.Parameters.Where(item => item.DependencyId == id).ToList();
            // With value 1 nothing is removed: trim children are visited recursively, and every
            // child that is not Boolean becomes read-only while Boolean children stay editable.
            if (value == 1)
            {
                for (int i = 0; i < tempdata.Count; i++)
                {
                    if (tempdata[i].UiType == UiTypes.Trim)
                        this.processChilds(tempdata[i].SystemNameId, value);
                    if(tempdata[i].UiType != UiTypes.Boolean )
                        tempdata[i].ReadOnly = true;
                }
            }
            else
            {
                // With value 0, if any child is Boolean or trim, the children of each such child
                // are removed recursively and then every child is removed by its SystemNameId;
                // otherwise all children with this dependency are removed in one call.
                if (tempdata.Any(item => item.UiType == UiTypes.Boolean || item.UiType == UiTypes.Trim))
                {
                    for (int i = 0; i < tempdata.Count; i++)
                    {
                        if ((tempdata[i].UiType == UiTypes.Boolean || tempdata[i].UiType == UiTypes.Trim))
                            this.processChilds(tempdata[i].SystemNameId, value);
                        // The lambda reads tempdata[i] while RemoveAll is running, so it always
                        // matches the current child.
                        this.m_Spec.Parameters.RemoveAll(item => item.SystemNameId == tempdata[i].SystemNameId);
                    }
                }
                else
                    this.m_Spec.Parameters.RemoveAll(item => item.DependencyId == id);
            }
        }

        /// <summary>The hold dictionary.</summary>
        /// <param name="parameterList">The parameter list.</param>
        private void CreateDictionary(List<TemplateStructure> parameterList)
        {
            // Only Boolean, label, switch-selection and trim parameters are stored; numeric
            // parameters never enter the dictionary, so a child that depends on one fails
            // IsParentEnabled.
            foreach (TemplateStructure item in parameterList)
            {
                if (item.UiType == UiTypes.Boolean || item.UiType == UiTypes.Label || item.UiType == UiTypes.SwitchSelection || item.UiType == UiTypes.Trim)
                {
                    try
                    {
                        // Labels are stored with Value 1 so that they count as enabled parents,
                        // and trims keep their own value.
                        if (item.UiType == UiTypes.Label || item.UiType == UiTypes.Trim)
                        {
                            item.Value = (item.UiType == UiTypes.Trim ? item.Value : 1);
                            // Add throws ArgumentException on a repeated SystemNameId, and the
                            // empty catch swallows it, so the first entry for an ID is the one
                            // kept.
                            this.m_FeatureDictionary.Add(item.SystemNameId, item);
                            continue;
                        }

                        // Boolean and switch-selection parameters take 1 or 0 from the first
                        // feature with the same ID; with no matching feature the parameter stays
                        // out of the dictionary and its children count as disabled.
                        for (int i = 0; i < m_FeatureInfo.BinaryFeatureData.FeatureCollection.Count; i++)
                        {
                            FeatureStructure feature = this.m_FeatureInfo.BinaryFeatureData.FeatureCollection[i];
                            if ((int)feature.SystemNameId == item.SystemNameId)
                            {
                                item.Value = feature.OldValue ? 1 : 0;
                                this.m_FeatureDictionary.Add(item.SystemNameId, item);
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>The is parent enabled.</summary>
        /// <param name="dependencyId">The dependency id.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool IsParentEnabled(int dependencyId)
        {
            // IDs of zero or below mean no parent and are accepted.
            if (dependencyId > 0)
            {
                TemplateStructure itemDependency;
                if (this.m_FeatureDictionary.TryGetValue(dependencyId, out itemDependency))
                {
                    // Trim parents count as enabled without further checks; Boolean, switch and
                    // label parents are judged by their value.
                    if (itemDependency.UiType == UiTypes.Boolean || itemDependency.UiType == UiTypes.SwitchSelection || itemDependency.UiType == UiTypes.Label)
                    {
                        // A parent that is on and has its own parent defers to it, so the walk
                        // climbs until it reaches a parent that is off or has no parent; for
                        // example, if a child depends on 10, 10 is on and depends on 5, and 5 is
                        // off, the result is false.
                        if (itemDependency.DependencyId > 0 && itemDependency.Value == 1)
                        {
                            return this.IsParentEnabled(itemDependency.DependencyId);
                        }

                        // Any value other than 0 counts as on when there is no further parent to
                        // check.
                        if (itemDependency.Value == 0)
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // A dependency ID that is not in the dictionary is treated as disabled.
                    if (this.m_FeatureDictionary.ContainsKey(dependencyId))
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method to get tirm record value
        /// </summary>
        /// <param name="systemNameId"></param>
        /// <returns></returns>
        private TrimStructure GetTrimRecordValue(int systemNameId)
        {
            // Linear search by numeric ID that returns the first match; when the ID is absent it
            // throws ArgumentOutOfRangeException, which callers catch as their not-found signal
            // instead of testing a result.
            for (int index = 0; index < this.m_FeatureInfo.BinaryFeatureData.TrimCollection.Count; ++index)
            {
                if ((int)this.m_FeatureInfo.BinaryFeatureData.TrimCollection[index].SystemNameId == systemNameId)
                    return this.m_FeatureInfo.BinaryFeatureData.TrimCollection[index];
            }
            throw new ArgumentOutOfRangeException("SearchTrim");
        }

        /// <summary>
        /// Method to get feature record value
        /// </summary>
        /// <param name="systemNameId"></param>
        /// <returns></returns>
        private bool GetFeatueRecord(int systemNameId)
        {
            // Same search over the feature collection, returning OldValue, with the same throw
            // when nothing matches.
            for (int index = 0; index < this.m_FeatureInfo.BinaryFeatureData.FeatureCollection.Count; ++index)
            {
                if ((int)this.m_FeatureInfo.BinaryFeatureData.FeatureCollection[index].SystemNameId == systemNameId)
                    return this.m_FeatureInfo.BinaryFeatureData.FeatureCollection[index].OldValue;
            }
            throw new ArgumentOutOfRangeException("searchFeature");
        }

        /// <summary>Calculates the result of a mathematical string Expression</summary>
        /// <param name="param">Equation to be Executed</param>
        /// <param name="precision">Precision to Format the answer</param>
        /// <returns>Result of the mathematical Expression</returns>
        private string ReversePolishNotationCalculator(string param, int precision)
        {
            // Evaluates a space-separated postfix expression with a stack; with precision 1, "3 4
            // + 2 *" pushes 3 and 4, + leaves 7, 2 is pushed, * leaves 14, and the result is
            // "14.0".
            Stack<object> operandStack = new Stack<object>();
            double returnValue = 0;
            char[] operatorList = new char[] { '+', '-', '*', '/' };
            foreach (string item in param.Split(' '))
            {
                if (item.Contains("@"))
                {
                    // The count after @ is parsed but not used further; a remainder that is not an
                    // integer still throws FormatException.
                    int parameterCount = Convert.ToInt32(item.TrimStart('@'));
                }
                else if (item.IndexOfAny(operatorList) == -1)
                {
                    // Any token without one of the four operator characters is parsed as a number
                    // using the current culture.
                    operandStack.Push(Convert.ToDouble(item));
                }
                else
                {
                    // A binary operator needs two operands, so fewer on the stack means a
                    // malformed expression.
                    if (operandStack.Count < 2)
                    {
                        throw new FormatException();
                    }

                    // The first pop is the right operand, so "8 2 -" gives 6 and "8 2 /" gives 4.
                    double rightOperand = (double)operandStack.Pop();
                    double leftOperand = (double)operandStack.Pop();
                    switch (item)
                    {
                        case "+":
                            returnValue = leftOperand + rightOperand;
                            break;
                        case "-":
                            returnValue = leftOperand - rightOperand;
                            break;
                        case "*":
                            returnValue = leftOperand * rightOperand;
                            break;
                        case "/":
                            // Division by zero follows double arithmetic and yields infinity or
                            // NaN instead of throwing.
                            returnValue = leftOperand / rightOperand;
                            break;
                    }

                    operandStack.Push(returnValue);
                }
            }

            // Exactly one value must remain; leftovers, as in "1 2", mean operators are missing
            // and raise FormatException.
            if (operandStack.Count == 1)
            {
                returnValue = (double)operandStack.Pop();
            }
            else
            {
                throw new FormatException();
            }

            // Format Return String
            string returnString = string.Format(CultureInfo.CurrentCulture, "F{0}", precision);
            // The format string is "F" plus the precision, so precision 2 prints exactly two
            // decimals.
            return returnValue.ToString(returnString);
        }
        #endregion
    }
}
