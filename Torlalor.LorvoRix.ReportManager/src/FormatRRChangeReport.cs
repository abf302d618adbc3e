/*
 * Builds and renders a grouped change report that compares the previous, target and new values of
 * RoadRelay features and trims. The constructor copies the change data into base-class report
 * properties and calls CreateReport. CreateReport asks CreateDataSource for a DataView and, when
 * one comes back, lays out category and feature group headers, a five-column detail band and a
 * row-striping handler, then renders. CreateDataSource walks the parameter list in order, using
 * IsParentEnabled to drop parameters whose dependency was switched off earlier in the walk, and
 * turns each feature or trim into display text through several per-parameter special cases.
 * FormatBanner and PadBanner shape power-up banner text into 20-character lines.
 */
using C1.C1Report;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Media;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// This classed is used to format RoadRelay Change Feature Report Data
    /// </summary>
    public class FormatRRChangeReport : RRBaseReportTemplate
    {
        /// <summary>
        /// Change data for the report; its BinaryChangeData supplies the feature and trim
        /// collections and the device information.
        /// </summary>
        private RoadRelayChangeFeature m_FeatureInfo = null;
        /// <summary>
        /// Optional spec; when null, CreateDataSource picks a parameter list by device generation
        /// instead.
        /// </summary>
        private Torlalor.LorvoRix.PowerSpec.SpecManagement.RoadRelaySpec m_FeatureSpec = null;
        /// <summary>
        /// When false, rows whose previous, target and new texts are all equal are left out of the
        /// table.
        /// </summary>
        private bool m_ShowAll;
        /// <summary>
        /// Filled by CreateDataSource, keyed by SystemId cast to int; a duplicate SystemId makes
        /// Dictionary.Add throw before the guarded loop starts.
        /// </summary>
        private Dictionary<int, ChangeFeatureStructure> m_FeatureDictionary = new Dictionary<int, ChangeFeatureStructure>();
        /// <summary>
        /// SystemNameIds found to be disabled so far in the current walk; IsParentEnabled reads and
        /// extends it, so results depend on parameter order.
        /// </summary>
        private ArrayList m_disabledFeaturesList = new ArrayList();
        /// <summary>
        /// Supplies the J1939 value texts and the fuel adjustment conversion used in
        /// CreateDataSource.
        /// </summary>
        private RoadRelayUtility m_RoadRelayUtility = new RoadRelayUtility();

        #region Constructor
        /// <summary>
        /// Constructs FormatRRChangeReport class with all paramaters.
        /// </summary>
        /// <param name="FeatureInfo">Road Relay Features</param>
        /// <param name="featureSpec">Road Relay Spec</param>
        /// <param name="showAll">flag to indicate if it is a show all report</param>
        public FormatRRChangeReport(RoadRelayChangeFeature FeatureInfo, RoadRelaySpec featureSpec, bool showAll)
            : base()
        {
            m_FeatureInfo = FeatureInfo;
            m_FeatureSpec = featureSpec;
            this.m_ShowAll = showAll;
            this.RoadRelayReportType = TypesOfRoadRelayData.ChangeReport;
            // These base-class properties are set before CreateReport runs, so building and
            // rendering the report happens entirely inside the constructor.
            this.RoadRelayDeviceInfo = m_FeatureInfo.BinaryChangeData.DeviceInformation;
            this.ReportDate = m_FeatureInfo.ExtractDate;
            this.Title = ReportManager.Instance.ResourceFile.GetString("RoadRelayChangeReport");
            this.CreateReport();
        }
        #endregion

        #region Private Functions

        private void CreateReport()
        {
            // Header and footer are generated first, so they are set even when the data source
            // comes back null and nothing is rendered.
            this.GenerateHeader(m_FeatureInfo.ReportDate);
            this.GenerateFooter(m_FeatureInfo.ReportDate, m_FeatureInfo.VersionNumber);
            DataView view = CreateDataSource();
            // A null view means CreateDataSource hit an exception outside its per-parameter
            // handling; the report is then left unrendered and no section handler is attached.
            if (view == null)
            {
                return;
            }
            //set Report DataSource
            ReportDocument.DataSource.Recordset = view;

            // Add Groups
            ReportDocument.Groups.Add("CatagoryGroup", "Category", SortEnum.NoSort);
            // Both groups use NoSort, so rows keep the table order and each category or feature
            // header breaks wherever that column's value changes from one row to the next.
            ReportDocument.Groups.Add("FeatureGroup", "Feature", SortEnum.NoSort);

            //width of page
            double pageWidth = ReportDocument.Layout.Width;

            #region Category Header

            //assign story of the section to variable and set properties
            ReportDocument.Font = Font12;
            // GroupHeader1 belongs to the first group added (Category); its 360-twip band shows
            // the category name across the whole page width.
            Section groupHeaderSec = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            groupHeaderSec.Height = 360;
            groupHeaderSec.Visible = true;
            groupHeaderSec.Repeat = false;
            //add field for 1st row
            Field groupHeaderField = groupHeaderSec.Fields.Add("HeaderTopLeft", "[Category]", 0, 0, pageWidth, 360);
            groupHeaderField.Calculated = true;
            groupHeaderField.ForeColor = Colors.White;
            groupHeaderField.BorderColor = Colors.DarkRed;
            groupHeaderField.BackColor = Colors.Gray;

            #endregion

            #region Feature Header

            //assign story of the section to variable and set properties
            ReportDocument.Font = Font11;
            // GroupHeader2 belongs to the Feature group; Repeat is on so the feature heading and
            // its column captions reprint at the top of a continued page.
            Section detailHeader = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            detailHeader.Height = 300;
            detailHeader.Visible = true;
            detailHeader.Repeat = true;
            //add field for 1st row
            Field detailHeaderField = detailHeader.Fields.Add("HeaderTopLeft", "[Feature]", 0, 0, pageWidth, 340);
            detailHeaderField.Calculated = true;
            detailHeaderField.ForeColor = Colors.White;
            detailHeaderField.BorderColor = Colors.DarkRed;
            detailHeaderField.BackColor = Colors.DarkRed;

            #endregion

            #region Details

            //Start of the Details Section
            ReportDocument.Font = Font10;
            Section details = ReportDocument.Sections[SectionTypeEnum.Detail];
            details.Height = 320;
            details.Visible = true;

            //Columns width
            int columnNumber = 0;

            //columns widths
            int[] columnsWidth = { (int)(0.28 * pageWidth), (int)(0.22 * pageWidth), (int)(0.22 * pageWidth),
                (int)(0.22 * pageWidth), (int)(0.06 * pageWidth) };
            FieldAlignEnum[] columnsAlignment = { FieldAlignEnum.LeftMiddle, FieldAlignEnum.LeftMiddle,
                FieldAlignEnum.LeftMiddle, FieldAlignEnum.LeftMiddle, FieldAlignEnum.LeftMiddle };

            // One rectangle is shared by the header captions and the detail fields and moved right
            // after each column, so a caption and its data line up horizontally.
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            // Columns are visited in the order DataTable received them, which is the order the
            // widths and alignments arrays assume.
            foreach (DataColumn col in view.Table.Columns)
            {
                // Category and Feature already show in the group headers, so they get no detail
                // column and do not advance columnNumber.
                if (col.ColumnName.CompareTo("Category") != 0 && col.ColumnName.CompareTo("Feature") != 0)//Category and Feature are ungrouped hence not necessary
                {
                    // Description still gets a detail field and its width, but no caption; the
                    // caption row therefore starts at 28% of the page, at the Previous column.
                    if (col.ColumnName.CompareTo("Description") != 0) //Description entries will be shown as an undefined group as the data is too long and would not fit with others
                    {
                        rect.Height = 340;
                        rect.Width = columnsWidth[columnNumber];
                        ReportDocument.Font.Size = 10;
                        // Captions are added to the Feature header band, so each feature heading
                        // is followed by the Previous, Target, New and Unit captions.
                        Field headerField = detailHeader.Fields.Add(col.ColumnName + "Hdr", col.ColumnName, rect);
                        headerField.ForeColor = Colors.White;
                        headerField.BorderColor = Colors.DarkRed;
                        headerField.BackColor = Colors.DarkRed;
                        headerField.Align = FieldAlignEnum.LeftMiddle;
                    }
                    // Y is reset because the rectangle is reused for the detail band, whose fields
                    // start at the band top.
                    rect.Y = 0;
                    rect.Height = (int)details.Height;
                    rect.Width = columnsWidth[columnNumber];
                    ReportDocument.Font = Font9;
                    // columnNumber is incremented here and then read back as columnNumber - 1 for
                    // the alignment, so fields are named fld0 to fld4 in column order.
                    string fldName = string.Format("fld{0}", columnNumber++);
                    Field fld = details.Fields.Add(fldName, "[" + col.ColumnName + "]", rect);
                    fld.Calculated = true;
                    fld.WordWrap = true;
                    fld.CanShrink = true;
                    // WordWrap, CanShrink and CanGrow let long descriptions wrap and the row
                    // height follow the tallest cell instead of the fixed 320-twip band.
                    fld.CanGrow = true;
                    fld.Align = columnsAlignment[columnNumber - 1];
                    fld.MarginBottom = 80 - 37; // 80 = 2 ( 1133 [twips/inch]/ 644 [twips/image height] * 40% [opacity setting])
                                                //37 Found to work better experimentally
                    rect.Offset(rect.Width, 0);
                }
            }
            #endregion

            // Attached before Render so it fires for every section while rendering.
            ReportDocument.StartSection += new ReportEventHandler(Report_StartSection);
            //render the report
            ReportDocument.Render();
        }

        /// <summary>
        /// Check whether all its parents are enabled.
        /// </summary>
        /// <param name="tempStruct">Template structure structure</param>
        /// <returns>bool true/false</returns>
        private bool IsParentEnabled(TemplateStructure tempStruct)
        {
            // A parameter whose Value is 0 marks itself disabled, yet it is still reported as
            // enabled below unless its own dependency is disabled; only its dependents are
            // dropped.
            if (tempStruct.Value == 0)
            {
                m_disabledFeaturesList.Add(tempStruct.SystemNameId);
            }
            // Only dependencies already seen in this walk are known, so a parent must come before
            // its children in the parameter list for them to be dropped. Example: feature A with
            // Value 0 is added and returns true; child B with DependencyId A is then added and
            // returns false.
            if (m_disabledFeaturesList.Contains(tempStruct.DependencyId))
            {
                if (!m_disabledFeaturesList.Contains(tempStruct.SystemNameId))
                {
                    m_disabledFeaturesList.Add(tempStruct.SystemNameId);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Row Start Sections Color Settings 
        /// </summary>
        /// <param name="sender">sender object </param>
        /// <param name="e">report eventargs</param>
        private void Report_StartSection(object sender, ReportEventArgs e)
        {
            // Toggles the detail background each time a detail row starts, giving alternating
            // light gray and white rows.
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
        /// Creates the report data source.
        /// </summary>
        /// <returns>Report DataSource</returns>
        private DataView CreateDataSource()
        {
            string units, previousText, targetText, newText;

            ChangeFeatureStructure currentFeatureStruct;
            ChangeTrimStructure currentTrimStruct;
            TemplateStructure tempStruct;
            // Reused for each metric conversion in turn.
            double offset = 0.0;

            List<TemplateStructure> parameterList;
            TrimStructure trimStructure;
            int i;
            Dictionary<int, ChangeTrimStructure> trimStructDictionary = new Dictionary<int, ChangeTrimStructure>();
            // Indexes the change data by SystemId so each spec parameter can find its matching
            // feature or trim by SystemNameId.
            for (i = 0; i < m_FeatureInfo.BinaryChangeData.FeatureCollection.Count; i++)
            {
                m_FeatureDictionary.Add((int)m_FeatureInfo.BinaryChangeData.FeatureCollection[i].SystemId, m_FeatureInfo.BinaryChangeData.FeatureCollection[i]);
            }
            for (i = 0; i < m_FeatureInfo.BinaryChangeData.TrimCollection.Count; i++)
            {
                trimStructDictionary.Add((int)m_FeatureInfo.BinaryChangeData.TrimCollection[i].SystemId, m_FeatureInfo.BinaryChangeData.TrimCollection[i]);
            }

            // Without a spec, the parameter list comes from the spec manager for the connected
            // device's generation.
            if (m_FeatureSpec == null)
            {
                if (RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5)
                {
                    parameterList = SpecManager.Instance.RoadRelaySpecManager.GetParametersForRoadRelay(RoadRelayType.RoadRelay5);
                }
                else
                {
                    parameterList = SpecManager.Instance.RoadRelaySpecManager.GetParametersForRoadRelay(RoadRelayType.RoadRelay4);
                }
            }
            else
            {
                parameterList = m_FeatureSpec.ParameterList;
            }
            // Column order here decides the report layout: CreateReport skips Category and Feature
            // and maps the remaining five to its width array in this order.
            DataTable table = new DataTable("FeatureChangeTable");
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Feature", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Previous", typeof(string));
            table.Columns.Add("Target", typeof(string));
            table.Columns.Add("New", typeof(string));
            table.Columns.Add("Unit", typeof(string));
            try
            {
                for (i = 0; i < parameterList.Count; i++)
                {
                    try
                    {
                        previousText = string.Empty;
                        targetText = string.Empty;
                        newText = string.Empty;
                        tempStruct = parameterList[i];
                        // OnOff parameters are features, read from the feature dictionary; every
                        // other UI type is a trim, read from the trim dictionary.
                        if (tempStruct.UiType == UiTypes.OnOff)
                        {
                            //This is feature
                            try
                            {
                                // A feature missing from the change data throws
                                // KeyNotFoundException, which is caught and the parameter skipped.
                                currentFeatureStruct = m_FeatureDictionary[tempStruct.SystemNameId];
                                // Value is set from the target state before IsParentEnabled, so a
                                // feature switched off in the target disables everything depending
                                // on it later in the walk.
                                tempStruct.Value = (currentFeatureStruct.TargetFeature ? 1 : 0);
                            }
                            catch
                            {
                                continue;
                            }
                            if (IsParentEnabled(tempStruct))
                            {
                                if (parameterList[i].UiType == UiTypes.OnOff)
                                {
                                    //update onOff values;
                                    previousText = currentFeatureStruct.OldFeature ? "Enable" : "Disable";
                                    targetText = currentFeatureStruct.TargetFeature ? "Enable" : "Disable";
                                    newText = currentFeatureStruct.NewFeature ? "Enable" : "Disable";
                                }
                                string description = SpecManager.GetDisplayNameFromSystemName(tempStruct.FeatureId);
                                if (!m_ShowAll)
                                {
                                    // Unchanged features are skipped, e.g. Enable, Enable, Enable
                                    // gives no row; any difference, such as Disable, Enable,
                                    // Enable, keeps it.
                                    if (previousText == targetText && targetText == newText)
                                    {
                                        //only show show changed items
                                        continue;
                                    }
                                }
                                if (tempStruct.UiType == UiTypes.OnOff)
                                {
                                    // Feature rows use the feature's display name in the Feature
                                    // column, the spec display text as Description and an empty
                                    // Unit.
                                    table.Rows.Add(SpecManager.GetDisplayNameFromSystemName(tempStruct.CategoryId),
                                                    description,
                                                    tempStruct.DisplayText,
                                                    previousText,
                                                    targetText,
                                                    newText,
                                                    "" );
                                }
                            }
                        }
                        else
                        {
                            if (tempStruct.UiType == UiTypes.OnOff)
                                continue;
                            // Show is checked first, so hidden trims never reach IsParentEnabled
                            // and never add themselves to the disabled list.
                            if (tempStruct.Show && IsParentEnabled(tempStruct))
                            {
                                try
                                {
                                    currentTrimStruct = trimStructDictionary[tempStruct.SystemNameId];
                                }
                                catch
                                {
                                    // A trim missing from the change data is skipped unless its
                                    // ECM system name contains "Password", in which case a new,
                                    // default ChangeTrimStructure is reported in its place.
                                    string value = tempStruct.EcmSystemName.ToString();
                                    if (value.Contains("Password"))
                                    {
                                        currentTrimStruct = new ChangeTrimStructure();//0s
                                    }
                                    else
                                        continue;
                                }
                                string description = tempStruct.DisplayText;
                                units = tempStruct.UnitText;
                                if (tempStruct.UiType == UiTypes.DropDown)
                                {
                                    trimStructure = new TrimStructure();
                                    trimStructure.Selection = tempStruct.Selections;
                                    // The J1939 address and priority drop-downs are converted to
                                    // text by the utility class; every other drop-down indexes the
                                    // spec's selection list by the trim value.
                                    if (currentTrimStruct.SystemId == SystemName.SaeJ1939Address)
                                    {
                                        trimStructure.OldValue = currentTrimStruct.OldTrim;
                                        previousText = m_RoadRelayUtility.GetDriverResetValue((int)trimStructure.OldValue);
                                        trimStructure.NewValue = currentTrimStruct.TargetTrim;
                                        targetText = m_RoadRelayUtility.GetDriverResetValue((int)trimStructure.NewValue);
                                        trimStructure.NewValue = currentTrimStruct.NewTrim;
                                        newText = m_RoadRelayUtility.GetDriverResetValue((int)trimStructure.NewValue);
                                    }
                                    else if (currentTrimStruct.SystemId == SystemName.SaeJ1939Priority)
                                    {
                                        trimStructure.OldValue = currentTrimStruct.OldTrim;
                                        previousText = m_RoadRelayUtility.GetDriverDisplayValue((int)trimStructure.OldValue);
                                        trimStructure.NewValue = currentTrimStruct.TargetTrim;
                                        // Only the target value is remapped: 1 becomes 2, and
                                        // values above 1 drop by one, so 3 becomes 2 and 2 becomes
                                        // 1; 0 stays 0. The previous and new values are passed
                                        // through unchanged.
                                        if (trimStructure.NewValue > 0)
                                        {
                                            if (trimStructure.NewValue == 1)
                                                trimStructure.NewValue = trimStructure.NewValue + 1;
                                            else
                                                trimStructure.NewValue = trimStructure.NewValue - 1;
                                        }
                                        targetText = m_RoadRelayUtility.GetDriverDisplayValue((int)trimStructure.NewValue);
                                        trimStructure.NewValue = currentTrimStruct.NewTrim;
                                        newText = m_RoadRelayUtility.GetDriverDisplayValue((int)trimStructure.NewValue);
                                    }
                                    else
                                    {
                                        // A trim value outside the selection list throws; the
                                        // per-parameter catch logs it and the parameter gets no
                                        // row.
                                        trimStructure.OldValue = currentTrimStruct.OldTrim;
                                        previousText = parameterList[i].Selections[(int)trimStructure.OldValue].SelectionTextId;
                                        trimStructure.NewValue = currentTrimStruct.TargetTrim;
                                        targetText = parameterList[i].Selections[(int)trimStructure.NewValue].SelectionTextId;
                                        trimStructure.NewValue = currentTrimStruct.NewTrim;
                                        newText = parameterList[i].Selections[(int)trimStructure.NewValue].SelectionTextId;
                                    }
                                }
                                else
                                {
                                    // With a non-empty spec value, all three VIN texts are masked
                                    // with the same placeholder; with an empty one they stay
                                    // empty, and the row is dropped unless ShowAll is set.
                                    if (currentTrimStruct.SystemId == SystemName.VehicleIdentification)
                                    {
                                        if (tempStruct.EnglishValue.Length != 0)
                                        {
                                            previousText = "xxxxxx";
                                            targetText = "xxxxxx";
                                            newText = "xxxxxx";
                                        }
                                    }
                                    else
                                    {
                                        // Default texts for numeric trims, rounded to the spec
                                        // precision; the special cases that follow overwrite them.
                                        previousText = Math.Round(currentTrimStruct.OldTrim, (int)tempStruct.Precision).ToString();
                                        targetText = Math.Round(currentTrimStruct.TargetTrim, (int)tempStruct.Precision).ToString();
                                        newText = Math.Round(currentTrimStruct.NewTrim, (int)tempStruct.Precision).ToString();

                                        if (currentTrimStruct.SystemId == SystemName.EngineHmiBanner)
                                        {
                                            previousText = m_FeatureInfo.BinaryChangeData.DeviceInformation.PowerUpBanner;
                                            previousText = FormatBanner(previousText);
                                            // The target banner comes from the spec value split on
                                            // '|', each part padded to 20 characters, so "ABC|DEF"
                                            // becomes 40 characters and FormatBanner turns it into
                                            // two lines.
                                            string[] BannerText = tempStruct.EnglishValue.ToString().Split('|');
                                            targetText = String.Empty;
                                            for (int bn = 0; bn < BannerText.Length; bn++)
                                            {
                                                targetText += PadBanner(BannerText[bn]);
                                            }
                                            targetText = FormatBanner(targetText);
                                            RoadRelayManager.Instance.ReadPowerUpBanner();
                                            newText = RoadRelayManager.Instance.DeviceInfo.PowerUpBanner;
                                            newText = FormatBanner(newText);
                                            newText = targetText; //We can not read the new one.
                                        }
                                        if (currentTrimStruct.SystemId == SystemName.EngSerialNumber)
                                        {
                                            previousText = currentTrimStruct.OldTrim.ToString();
                                            // The target and new serial numbers both come from the
                                            // spec value, not from the change data.
                                            targetText = tempStruct.Value.ToString();
                                            newText = tempStruct.Value.ToString();
                                        }
                                        if (currentTrimStruct.SystemId == SystemName.EngNominalFuelMgmtControl)
                                        {
                                            previousText = Math.Round(m_RoadRelayUtility.FuelAdjustmentRange(currentTrimStruct.OldTrim), (int)tempStruct.Precision).ToString();
                                            targetText = Math.Round(m_RoadRelayUtility.FuelAdjustmentRange(currentTrimStruct.TargetTrim), (int)tempStruct.Precision).ToString();
                                            newText = Math.Round(m_RoadRelayUtility.FuelAdjustmentRange(currentTrimStruct.NewTrim), (int)tempStruct.Precision).ToString();
                                        }
                                        if ((currentTrimStruct.SystemId == SystemName.HotShutdownDelayTime)
                                            ||(currentTrimStruct.SystemId == SystemName.IIDMaintenanceTimestamp)
                                            ||(currentTrimStruct.SystemId == SystemName.LowAmbientIdleMinimumTime)
                                            ||(currentTrimStruct.SystemId == SystemName.CylinderCutOutTimeout))
                                        {
                                            // These trims are divided by 60 before rounding, e.g.
                                            // 90 with precision 1 gives 1.5.
                                            previousText = Math.Round((double)(currentTrimStruct.OldTrim / 60.0), (int)tempStruct.Precision).ToString();
                                            targetText = Math.Round((double)(currentTrimStruct.TargetTrim / 60.0), (int)tempStruct.Precision).ToString();
                                            newText = Math.Round((double)(currentTrimStruct.NewTrim / 60.0), (int)tempStruct.Precision).ToString();
                                        }
                                        // Runs after every special case, so when metric display is
                                        // on and the unit is not NoUnit, Weight, Percent or Angle,
                                        // it replaces all three texts with converted, rounded raw
                                        // trim values.
                                        if (ReportManager.Instance.DisplayEnglishUnits == false && tempStruct.UnitId != Unit.NoUnit
                                        && tempStruct.UnitId != Unit.Weight && tempStruct.UnitId != Unit.Percent
                                        && tempStruct.UnitId != Unit.Angle)
                                        {
                                            offset = Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(tempStruct.UnitId, currentTrimStruct.OldTrim).Value;
                                            offset = Math.Round(offset, (int)tempStruct.Precision);
                                            previousText = offset.ToString();

                                            offset = Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(tempStruct.UnitId, currentTrimStruct.NewTrim).Value;
                                            offset = Math.Round(offset, (int)tempStruct.Precision);
                                            newText = offset.ToString();

                                            offset = Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(tempStruct.UnitId, currentTrimStruct.TargetTrim).Value;
                                            offset = Math.Round(offset, (int)tempStruct.Precision);
                                            targetText = offset.ToString();
                                            // The unit label comes from converting the spec value,
                                            // not one of the trim values.
                                            units = Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(tempStruct.UnitId, tempStruct.Value).UnitLabel;
                                        }
                                    }

                                }
                                if (!m_ShowAll)
                                {
                                    if (previousText == targetText && targetText == newText)
                                    {
                                        // A masked VIN reads the same in all three columns, so it
                                        // is exempt from the unchanged-row filter and always
                                        // shows.
                                        if (newText == previousText && previousText == targetText && targetText == "xxxxxx")
                                        {
                                            // special handling of VIN, compare ignore differences
                                        }
                                        else
                                        {
                                            //only show show changed items
                                            continue;
                                        }
                                    }
                                }
                                table.Rows.Add(SpecManager.GetDisplayNameFromSystemName(tempStruct.CategoryId),
                                                    SpecManager.GetDisplayNameFromSystemName(tempStruct.FeatureId),
                                                    description,
                                                    previousText,
                                                    targetText,
                                                    newText,
                                                    units);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one parameter is logged and the loop moves on, so a single
                        // bad entry only loses its own row.
                        LoggingManager.Logger.Log(LoggingLevels.Exception, "From RoadRelay FormatRRChangeReport.cs - CreateDataSource(): on " + parameterList[i].SystemNameId + " caught an exception:" + ex.Message + ex.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }

                //assign table to DataView
                return table.DefaultView;
            }
            catch (Exception ex)
            {
                // Reached only by failures outside the per-parameter handling; the method then
                // returns null and CreateReport stops without rendering.
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From RoadRelay FormatRRChangeReport.cs - CreateDataSource(): on " + parameterList[i].SystemNameId + " caught an exception:" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            finally
            {
                // Clears the connection's read-in-progress flag whether the loop completes or
                // fails.
                ConnectionManager.Instance.IsRRReadDataInProgress = false;
            }
            return null;
        }

        /// <summary>
        /// Formats banner as it will be displayed on one or four lines.
        /// </summary>
        /// <param name="temp">Banner </param>
        /// <returns>Formatted Banner </returns>
        private string FormatBanner(string temp)
        {
            StringBuilder BannerText = new StringBuilder();

            // The text must be at least 40 characters long, or Substring throws. A text of up to
            // 40 characters gives 2 lines, and one of up to 60 characters gives 3 lines. A longer
            // text gives 4 lines, with the last line holding everything from position 60 onward.
            BannerText.AppendLine(temp.Substring(0, 20).TrimEnd());
            // TrimEnd strips the padding that PadBanner added, so "ABC" padded to 20 characters
            // prints as "ABC".
            BannerText.AppendLine(temp.Substring(20, 20).TrimEnd());
            if (temp.Length > 40)
            {
                // Math.Min limits the third line to 20 characters, or to whatever is left when the
                // text is shorter than 60.
                BannerText.AppendLine(temp.Substring(40, Math.Min(20, temp.Length - 40)).TrimEnd());
            }
            if (temp.Length > 60)
            {
                BannerText.AppendLine(temp.Substring(60, temp.Length - 60).TrimEnd());
            }
            return BannerText.ToString();
        }

        /// <summary>
        /// PowerUp Banner Pads
        /// </summary>
        /// <param name="partialBanner">Partial Banner</param>
        /// <returns>String</returns>
        private string PadBanner(string partialBanner)
        {

            // For a part longer than 20 characters, length is negative, the loop does not run and
            // the part is returned unchanged; "HELLO" gets 15 spaces.
            int length = 20 - partialBanner.Length;
            string newbanner;
            if (partialBanner.Length == 20)
                return partialBanner;
            else
            {
                newbanner = partialBanner;
                for (int i = 0; i < length; i++)
                {
                    newbanner = newbanner + " ";
                }
            }

            return newbanner;

        }
        #endregion
    }
}
