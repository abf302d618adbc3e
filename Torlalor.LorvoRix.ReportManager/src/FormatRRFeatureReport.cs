/*
 * Builds a RoadRelay feature-settings report with one row per parameter, grouped under feature
 * headings, using C1Report. FormatAsSummaryReport chooses the print header or the normal header
 * from the parameters' PrintSpec flag, adds the footer, binds the table from CreateDataSource,
 * groups by Feature and renders. CreateDataSource takes its parameter list and values from
 * RRFeatureDataCalculator and formats them by UI type: checkboxes as Enable or Disable, drop-downs
 * as selection text, the power-up banner as lines, and numbers converted to metric unless English
 * units are shown. IsForPrintSpec changes the drop-down and banner sources, so it must be set
 * before FormatAsSummaryReport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using C1.C1Report;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Create RoadRelay Feature reports.
    /// </summary>
    public class FormatRRFeatureReport : RRBaseReportTemplate
    {
        #region MemberVariables

        /// <summary>
        /// Supplies the spec, device information, dates, version number and the PrintSpec flag that
        /// selects the header.
        /// </summary>
        private RoadRelayFeatureParameters m_FeatureInfo;

        /// <summary>
        /// Built from the same parameters; provides the template list, feature records and trim
        /// records read in CreateDataSource.
        /// </summary>
        private RRFeatureDataCalculator m_RRFeatureDataCalculator;

        /// <summary>Resource manager object to get resources</summary>
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Backing field for IsForPrintSpec; false until the property is set.
        /// </summary>
        private bool m_IsForPrinter;

        /// <summary>
        /// Is Printre clicked?
        /// </summary>
        public bool IsForPrintSpec
        {
            // Read only in CreateDataSource. It is separate from m_FeatureInfo.PrintSpec, which
            // chooses the header.
            get
            {
                return m_IsForPrinter;
            }

            set
            {
                m_IsForPrinter = value;
            }
        }

        /// <summary>
        /// RoadRelay utility object to get roadrelay lists and convert.
        /// </summary>
        private RoadRelayUtility m_RoadRelayUtility = new RoadRelayUtility();
        #endregion

        #region C-tors

        /// <summary>
        /// C-tor
        /// </summary>
        /// <param name="featureParameters">The feature information to dump.</param>
        public FormatRRFeatureReport(RoadRelayFeatureParameters featureParameters)
            : base()
        {
            RoadRelayReportType = TypesOfRoadRelayData.FeatureParameter;
            // Created before the other fields so that CreateDataSource can query it later.
            m_RRFeatureDataCalculator = new RRFeatureDataCalculator(featureParameters);

            m_ResourceManager = ReportManager.Instance.ResourceFile;
            m_FeatureInfo = featureParameters;
            RoadRelayDeviceInfo = m_FeatureInfo.RoadRelayBinaryFeatureData.DeviceInformation;
            ReportDate = m_FeatureInfo.ExtractDate;
            Title = ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRFeatureReport"); 
            PictureStreamPath = ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRFeatureReportImagePath");
            }

        #endregion

        #region Methods
        /// <summary>
        /// FormatAsSummaryReport
        /// </summary>
        public void FormatAsSummaryReport()
        {
            // PrintSpec here only picks which header is built; value formatting uses
            // IsForPrintSpec instead.
            if (m_FeatureInfo.PrintSpec)
            {
                GeneratePrintHeader(m_FeatureInfo.ReportDate);
            }
            else
            {
                GenerateHeader(m_FeatureInfo.ReportDate);
            }

            ////Construct the Colum Names
            Section h1 = ReportDocument.Sections[SectionTypeEnum.Header];
            // An empty field one 12-point line below m_LastHeaderTop, a third of the layout wide
            // and 300 high. Convert.ToInt16 throws OverflowException if that third, rounded,
            // exceeds 32767.
            h1.Fields.Add("SD_Threshold_Rate", string.Empty, 0, m_LastHeaderTop + FONT_HEIGHT_12PT, Convert.ToInt16(Math.Round(ReportDocument.Layout.Width / 3, 0)), 300);
          
            ////Proceed as usual
            GenerateFooter(m_FeatureInfo.ReportDate, m_FeatureInfo.VersionNumber);

            DataView dataview = CreateDataSource();
            ReportDocument.DataSource.Recordset = dataview;
            // Grouping on Feature with NoSort keeps table order; consecutive rows with the same
            // heading text share one group header.
            ReportDocument.Groups.Add("FeatureGroup", "Feature", SortEnum.NoSort);

            Section gh = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            gh.Height = 324;
            gh.Visible = true;
            gh.Repeat = true;
            ReportDocument.Font = Font14;
            // The group header prints the row's Feature heading across the full width in white on
            // dark red.
            var TopleftField = gh.Fields.Add("HeaderTopLeft", "[Feature]", 0, 0, ReportDocument.Layout.Width, 367);
            TopleftField.Calculated = true;
            TopleftField.BorderColor = System.Windows.Media.Colors.DarkRed;
            TopleftField.BackColor = System.Windows.Media.Colors.DarkRed;
            TopleftField.ForeColor = System.Windows.Media.Colors.White;
            ReportDocument.Font = Font10;
            Section detail = ReportDocument.Sections[SectionTypeEnum.Detail];
            detail.Height = 260;
            detail.Visible = true;
            int numberOfColumns = 0;
            int[] colWidths;
            FieldAlignEnum[] colAlign;

            // Widths for Description, Value and Unit at 60, 25 and 15 percent; a width of 10000
            // gives 6000, 2500 and 1500.
            colWidths = new int[] { (int)(.6 * ReportDocument.Layout.Width), (int)(.25 * ReportDocument.Layout.Width), (int)(.15 * ReportDocument.Layout.Width) };
            colAlign = new FieldAlignEnum[] { FieldAlignEnum.LeftMiddle, FieldAlignEnum.LeftMiddle, FieldAlignEnum.LeftMiddle };

            Rectangle rect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_10PT);
            string fieldName;
            foreach (DataColumn dc in dataview.Table.Columns)
            {
                // Feature is the group key, so it gets no detail column.
                if (string.CompareOrdinal(dc.ColumnName, "Feature") != 0)
                {
                    rect.Y = 0;
                    rect.Height = (int)detail.Height;
                    rect.Width = colWidths[numberOfColumns];
                    ReportDocument.Font = Font12;
                    // The post-increment names the field after the current column and then
                    // advances, which is why colAlign is read at numberOfColumns - 1.
                    fieldName = string.Format("fld{0}", numberOfColumns++);
                    var fld = detail.Fields.Add(fieldName, "[" + dc.ColumnName + "]", rect);
                    fld.Calculated = true;
                    fld.WordWrap = true;
                    fld.CanShrink = true;
                    fld.CanGrow = true;
                    fld.Align = colAlign[numberOfColumns - 1];
                    fld.MarginBottom = 43;

                    rect.Offset(rect.Width, 0);
                }
            }

            ReportDocument.Render();
        }
        #endregion
    
        #region Private Helpers      

        /// <summary>
        /// This method takes in the date string value from the actual database results and builds the print header section.
        /// </summary>
        /// <param name="date">date string value from the actual database call</param>
        public virtual void GeneratePrintHeader(string date)
        {            
            Section sectionPrintHeader = ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Header];
            sectionPrintHeader.Height = 200;
            sectionPrintHeader.Visible = true;
            sectionPrintHeader.BackColor = System.Windows.Media.Colors.White;

            ReportDocument.Font = Font20;
            double printableWidth = ReportDocument.Layout.Width;
            Convert.ToInt16(Math.Round(printableWidth / 4, 0));

            // Fixed title text, 490 high and centred. The rule line sits directly beneath it at y
            // 490, and the date row starts 130 below that at 620.
            Field fieldTitle = sectionPrintHeader.Fields.Add("FldTitle", "RoadRelay Feature Settings", 0, 0, printableWidth, 490);
            fieldTitle.Align = FieldAlignEnum.CenterMiddle;
            fieldTitle.ForeColor = System.Windows.Media.Colors.Black;
            sectionPrintHeader.CanGrow = true;

            Field line = sectionPrintHeader.Fields.Add("FldLine", string.Empty, 0, 490, printableWidth, 20);
            line.BorderStyle = BorderStyleEnum.Solid;
            line.BorderColor = System.Windows.Media.Colors.Black;
            ReportDocument.Font = Font12;

            // first row
            string dateValue = ReportManager.Instance.ResourceFile.GetString("Create_Date") + date;
            // The RoadRelay type is appended after a run of spaces so it prints on the same line
            // as the creation date.
            dateValue = dateValue + "                              RoadRelay Type:  " + m_FeatureInfo.Spec.SpecInfo.RoadRelayId.ToString();

            Field fieldTable = sectionPrintHeader.Fields.Add("FldTable", dateValue, 0, 490 + 130, printableWidth, 300);
            fieldTable.Align = FieldAlignEnum.LeftMiddle;
            fieldTable.ForeColor = System.Windows.Media.Colors.Black;
            sectionPrintHeader.CanGrow = true;

            // A blank field 300 high at y 1190 leaves space below the date row.
            sectionPrintHeader.Fields.Add("whitespace", string.Empty, 0, 490 + 130 + 570, printableWidth, 300);
        }

        /// <summary>
        /// This method generates a data set based on the table created by the actual database results.
        /// </summary>
        /// <returns>Returns the DataView object containing the data to be displayed or printed.</returns>
        private DataView CreateDataSource()
        {            
            string value = string.Empty;
            string strValue = string.Empty;
            string unitLabel;
            TrimStructure trimRecord;
            string systemDisplayText;
            string parameterList;
            // Read once, so every row in this table uses the same unit system.
            bool m_IsEnglish = ReportManager.Instance.DisplayEnglishUnits;
            DataTable dataTable = new DataTable("RoadRelayFeatureDataTable");
            dataTable.Columns.Add("Feature", typeof(string));
            dataTable.Columns.Add("Description", typeof(string));
            dataTable.Columns.Add("Value", typeof(string));
            dataTable.Columns.Add("Unit", typeof(string));

            List<TemplateStructure> templateStructure = new List<TemplateStructure>();
            // The calculator fills the list passed by ref; rows are added in that list's order.
            m_RRFeatureDataCalculator.GetParameterList(ref templateStructure);
            foreach (TemplateStructure template in templateStructure)
            {
                systemDisplayText = SpecManager.GetDisplayNameFromSystemName(template.FeatureId);
                // The heading comes from a resource format string filled with the padded display
                // name. PadRight(85 - length) pads a 20-character name to 65 characters, leaves a
                // name of 43 or more unchanged, and throws for a name longer than 85, with nothing
                // here to catch it.
                parameterList = string.Format(ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRFeatureHeading"), systemDisplayText.PadRight(85 - systemDisplayText.Length, ' '));

                ////CHECKBOX
                if (template.UiType == UiTypes.CheckBox)
                {
                    // If GetFeatureRecord throws ArgumentOutOfRangeException, the trim record's
                    // NewValue decides instead: above 0 is Enable. If that also fails, continue
                    // skips the template and it gets no row.
                    try
                    {
                        if (template.UiType == UiTypes.CheckBox)
                        {
                            template.EnglishValue = m_RRFeatureDataCalculator.GetFeatureRecord(template.SystemNameId) ? "Enable" : "Disable";
                        }
                        else
                        {
                            template.EnglishValue = m_RRFeatureDataCalculator.GetFeatureRecord(template.SystemNameId) ? "Yes" : "No";
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        try
                        {
                            template.EnglishValue = m_RRFeatureDataCalculator.GetTrimRecordValue(template.SystemNameId).NewValue > 0 ? "Enable" : "Disable";
                        }
                        catch
                        {
                            continue;
                        }
                    }

                    // Checkbox rows give only three values, so their Unit column is left null.
                    dataTable.Rows.Add(new object[] { parameterList, template.DisplayText, template.EnglishValue });
                }

                ////NUMERIC TEXT BOX, DROP DOWN, MULTI LINE TEXT
                else if (template.UiType != UiTypes.CheckBox)
                {
                    // The stored OldValue becomes the displayed value for every non-checkbox type.
                    trimRecord = m_RRFeatureDataCalculator.GetTrimRecordValue(template.SystemNameId);
                    template.Value = trimRecord.OldValue;

                    if (trimRecord.SystemNameId == SystemName.FuelAdjMaxRange)
                    {
                        // For FuelAdjMaxRange the value and both limits are passed through
                        // FuelAdjustmentRange before display.
                        template.Value = m_RoadRelayUtility.FuelAdjustmentRange(template.Value);
                        template.Maximum = m_RoadRelayUtility.FuelAdjustmentRange(template.Maximum);
                        template.Minimum = m_RoadRelayUtility.FuelAdjustmentRange(template.Minimum);
                    }

                    // Kludge - template.UnitId is getting the string ( selection list Id) for DROPDOWN - so exception is thrown saying enum can't be string

                    try
                    {
                        // Any ArgumentException in these branches, ArgumentOutOfRangeException
                        // included, is caught below with an empty handler, so that parameter gets
                        // no row and the loop continues.
                        if (template.UiType == UiTypes.DropDown)
                        {
                            // The selections are attached to the trim record so
                            // GetTrimSelectionText can map its value to text.
                            trimRecord = m_RRFeatureDataCalculator.GetTrimRecordValue(template.SystemNameId);
                            trimRecord.Selection = template.Selections;                            

                            if (template.EcmSystemName == SystemName.EngineOutputMode || template.EcmSystemName == SystemName.EngineOutputMode2)
                            {
                                // The value is used as an index into Selections; an index out of
                                // range throws and the row is skipped by the catch below.
                                int selectionValue = template.Selections[(int)template.Value].Value;
                                strValue = template.Selections[(int)template.Value].SelectionTextId;

                                // Outside print-spec mode, EngineOutputMode shows
                                // GetDriverResetValue and EngineOutputMode2 shows
                                // GetDriverDisplayValue of the selection's value. In print-spec
                                // mode the selection text id is kept.
                                if (!IsForPrintSpec)
                                {
                                    if (template.EcmSystemName == SystemName.EngineOutputMode)
                                    {
                                        strValue = m_RoadRelayUtility.GetDriverResetValue(selectionValue);
                                    }
                                    else if (template.EcmSystemName == SystemName.EngineOutputMode2)
                                    {
                                        strValue = m_RoadRelayUtility.GetDriverDisplayValue(selectionValue);
                                    }
                                }
                            }
                            else
                            {
                                strValue = TemplateStructure.GetTrimSelectionText(trimRecord, true);
                            }

                            // Drop-down rows carry an empty unit.
                            dataTable.Rows.Add(new object[] { parameterList, template.DisplayText, strValue, string.Empty });
                        }
                        else if (template.UiType == UiTypes.MultiLineText)
                        {
                            StringBuilder powerUpBanner = new StringBuilder();

                            // In print-spec mode the banner comes from the spec, and each
                            // '|'-separated part becomes one line.
                            if (IsForPrintSpec)
                            {
                                value = m_FeatureInfo.Spec.SpecInfo.PowerUpBannerText;
                                string[] temp = m_FeatureInfo.Spec.SpecInfo.PowerUpBannerText.Split('|');

                                for (int count = 0; count < temp.Length; count++)
                                {
                                    powerUpBanner.AppendLine(temp[count]);
                                }
                            }
                            else
                            {
                                value = m_FeatureInfo.RoadRelayBinaryFeatureData.DeviceInformation.PowerUpBanner;                                
                                // The device banner is cut into 20-character lines, so it must
                                // hold at least 40 characters or Substring throws and the row is
                                // skipped. For example, 70 characters split into 20, 20, 20 and
                                // 10, and 50 into 20, 20 and 10.
                                powerUpBanner.AppendLine(value.Substring(0, 20));
                                powerUpBanner.AppendLine(value.Substring(20, 20));
                                if (value.Length > 40)
                                {
                                    powerUpBanner.AppendLine(value.Substring(40, Math.Min(20, value.Length - 40)));
                                }
                                if (value.Length > 60)
                                {
                                    // The last chunk has no length cap, so a 95-character banner
                                    // ends with a 35-character line.
                                    powerUpBanner.AppendLine(value.Substring(60, value.Length - 60));
                                }
                            }

                            // AppendLine leaves a trailing line break after the last banner line.
                            value = powerUpBanner.ToString();

                            // The unit label is computed but the banner text itself is not
                            // converted.
                            unitLabel = m_IsEnglish ?
                                UnitConversionManager.Instance.ConvertFromMetricToEnglish(template.UnitId, template.Value).UnitLabel :
                                UnitConversionManager.Instance.ConvertFromEnglishToMetric(template.UnitId, template.Value).UnitLabel;
                            dataTable.Rows.Add(new object[] { parameterList, template.DisplayText, value, unitLabel });
                        }
                        else
                        {
                            // If the enum like SystemName.PaseTime , SystemName.PiTime , SystemName.PtcTime , SystemName.PtuTime then value should be display in minutes format as Burner testing.If not then Spec page not
                            //opening showing Invalid value? because generic roadrelay testing provides the values in seconds format.
                            if (template.EcmSystemName == SystemName.PaseTime || template.EcmSystemName == SystemName.PiTime || template.EcmSystemName == SystemName.PtcTime || template.EcmSystemName == SystemName.PtuTime)
                            {
                                // Convert seconds to minutes
                                template.UnitId = Unit.Minutes;
                                // UnitId is set to Minutes so the label computed below matches;
                                // for example, 600 seconds shows as 10.
                                value = (template.Value / 60).ToString();
                            }
                            else if (template.EcmSystemName == SystemName.PwmMinTache || template.EcmSystemName == SystemName.PwmMaxTache)
                            {
                                ////This two feature is unused in CFR 3.1 later but its not changing the version numbers so just to avoid dump execption assigning it to rpm 
                                value = "******";                                
                            }
                            else
                            {
                                // Stored values are treated as English units: shown as is for
                                // English, otherwise converted to metric and rounded to Precision
                                // digits. With precision 1, 12.34 shows as 12.3.
                                value = m_IsEnglish ? template.Value.ToString() : Math.Round(UnitConversionManager.Instance.ConvertFromEnglishToMetric(template.UnitId, template.Value).Value, (int)template.Precision).ToString();
                            }

                            // The label comes from the same conversion direction as the value
                            // above, so the value and its unit agree.
                            unitLabel = m_IsEnglish ?
                                UnitConversionManager.Instance.ConvertFromMetricToEnglish(template.UnitId, template.Value).UnitLabel :
                                UnitConversionManager.Instance.ConvertFromEnglishToMetric(template.UnitId, template.Value).UnitLabel;

                            dataTable.Rows.Add(new object[] { parameterList, template.DisplayText, value, unitLabel });
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }

               
            }
            // The unsorted default view keeps the row order for the NoSort grouping.
            return dataTable.DefaultView;
        }        

        #endregion
    }
}
