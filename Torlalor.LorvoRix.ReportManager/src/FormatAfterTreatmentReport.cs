/*
 * Builds and renders an after-treatment report with C1Report from the data handed to the
 * constructor. ConstructReport first calls CreateDataSource. That method flattens several sources
 * into one table of strings: regeneration history, maximum soot load records, maximum filter
 * outlet temperature records, maintenance logs, and filter feature and trim settings. The Category
 * column of that table names each row's group. ConstructReport then records the order in which
 * categories appear, lays out one group header and one detail row of nine fields, attaches
 * Report_StartSection and renders. While rendering, Report_StartSection walks that recorded order
 * one group at a time to choose the column widths of the current group and to alternate the row
 * shading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing;
using C1.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.UnitConversionManager;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// This class is responsible to create and format after treatment report
    /// </summary>
    public class FormatAfterTreatmentReport : BaseReportTemplate
    {
        #region Fields
        private const int AfterTreatment_COLUMN_COUNT = 9;
        /// <summary>
        /// Source data for the whole report. It is set once in the constructor and read by
        /// ConstructReport for the dates and version, and by CreateDataSource for every row.
        /// </summary>
        private AfterTreatment m_AfterTreatmentInfo;
        /// <summary>
        /// Category number of the group being rendered: 1 to 5, or 0 when the caption is unknown or
        /// the order list is empty. Report_StartSection sets it on each group header and reads it
        /// on each detail row that follows to choose the widths.
        /// </summary>
        private int m_GroupHeaderSectionCount;
        /// <summary>
        /// Category numbers in the order their groups appear in the data, one entry per run of rows
        /// with the same Category. ConstructReport fills it before Render, and Report_StartSection
        /// consumes it in order while rendering.
        /// </summary>
        private List<int> m_GroupCategoryOrder = new List<int>();
        /// <summary>
        /// Index of the next entry of m_GroupCategoryOrder that Report_StartSection will use. It
        /// starts at 0 and ConstructReport never resets it. It only wraps back to 0 inside
        /// Report_StartSection.
        /// </summary>
        private int m_GroupHeaderPosition;
        string totalRowsNumbers = string.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// Reads afterTreatmentInfo immediately, so a null argument or a null
        /// BinaryAfterTreatmentData throws NullReferenceException here rather than later. The title
        /// is localized once at construction, so a language change made afterwards does not alter
        /// an instance already built.
        /// </summary>
        public FormatAfterTreatmentReport(AfterTreatment afterTreatmentInfo)
        {
            this.ReportType = TypesOfEngineData.AfterTreatment;
            m_AfterTreatmentInfo = afterTreatmentInfo;
            this.DeviceInfo = m_AfterTreatmentInfo.BinaryAfterTreatmentData.DeviceInformation;
            this.ReportDate = m_AfterTreatmentInfo.ExtractDate;
            this.Title = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblEngine_AfterTreatment_Report");
            this.PictureStreamPath = ("Torlalor.LorvoRix.ReportManager.Images.Speedometer.png");
        }
        #endregion

        #region public methods
        /// <summary>
        /// Creates the  report.
        /// </summary>
        public void CreateAfterTreatmentReport()
        {
            // Any exception from building the table, laying out fields or rendering reaches the
            // caller unchanged. The catch block only rethrows with throw;, which keeps the
            // original stack trace.
            try
            {
                ConstructReport();
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Order matters here. CreateDataSource must run before the category order is recorded,
        /// because that order is read from its rows. The order list and the StartSection handler
        /// must both be in place before Render, because the handler reads m_GroupCategoryOrder
        /// while the report is being rendered.
        /// </summary>
        private void ConstructReport()
        {
            // Header and footer both use the ReportDate carried in the data object, not the
            // ReportDate property that the constructor set from ExtractDate. The footer also
            // receives the data's version number.
            this.GenerateHeader(m_AfterTreatmentInfo.ReportDate);
            this.GenerateFooter(m_AfterTreatmentInfo.ReportDate, m_AfterTreatmentInfo.VersionNumber);

            DataView pivotedData = CreateDataSource();
            // These are the same localized captions that CreateDataSource writes into the Category
            // column, listed in the order that method adds them. A category's position here plus
            // one gives the number from 1 to 5 that Report_StartSection switches on.
            string[] categoryNames = new string[] { "Report_AfterTreatLblAftertreatmentRegenerationHistory", "Report_AfterTreatLblMaximumSootLoadCondition", "Report_AfterTreatLblMaximumDPFOutlet", "Report_AfterTreatLblAftertreamentMaintenance", "Report_AfterTreatLblDieselParticulateFilterParameters" }
                .Select(key => MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent(key)).ToArray();
            // Clearing first keeps entries from an earlier call out of the list, so it matches
            // only the rows built just above.
            m_GroupCategoryOrder.Clear();
            foreach (DataRow row in pivotedData.Table.Rows)
            {
                // Array.IndexOf returns -1 when the row's text matches no caption. Adding one then
                // gives 0, and no width branch in Report_StartSection handles 0.
                int categoryIndex = Array.IndexOf(categoryNames, row["Category"] as string) + 1;
                // Only a change of category adds an entry, so consecutive rows of the same
                // category collapse into one. For example, rows in categories 1, 1, 1, 2, 5, 5
                // give the list [1, 2, 5], one entry per group header the report will print.
                if (m_GroupCategoryOrder.Count == 0 || m_GroupCategoryOrder[m_GroupCategoryOrder.Count - 1] != categoryIndex)
                {
                    m_GroupCategoryOrder.Add(categoryIndex);
                }
            }
            // The DataView over the finished table is the recordset, so rows reach the report in
            // the order CreateDataSource added them.
            this.ReportDocument.DataSource.Recordset = pivotedData;
            // With NoSort the rows keep table order, and a new group begins each time the Category
            // value differs from the previous row's. This is the same rule used above to build
            // m_GroupCategoryOrder, so the two stay in step.
            this.ReportDocument.Groups.Add("CategoryGroup", "Category", C1.C1Report.SortEnum.NoSort);
            // GroupHeader1 is the header section of the single group just added. Every category
            // caption bar is drawn in it.
            Section header = this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.GroupHeader1];

            // The header band is three times 216 units tall. The labelled strip below sits at
            // GROUP_HEADER_HALF_HEIGHT and fills the rest, and the white field at the top gives a
            // gap between groups.
            header.Height = 3 * 216;
            header.Visible = true;
            // Repeat is off, so a group that runs onto a new page does not print its caption bar
            // again on that page.
            header.Repeat = false;
            // The white field spans the full layout width and the top 43 units of the header. It
            // paints that band white whatever the section background is.
            Field whiteSpace = header.Fields.Add("whiteSpace", "", new System.Drawing.Rectangle(0, 0, (int)ReportDocument.Layout.Width, 1 * 43));
            whiteSpace.BackColor = System.Windows.Media.Colors.White;
            whiteSpace.BorderColor = System.Windows.Media.Colors.White;

            // The document font is switched before the Fields.Add calls below: 12 point for header
            // fields and 11 point for detail fields. Each field is created while the matching font
            // is current.
            this.ReportDocument.Font = Font12;
            // Despite its name, categoryHeader is the Detail section. Each data row prints through
            // the fields added to it.
            Section categoryHeader = this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail];
            // A height of 300 matches the height Report_StartSection later gives each detail
            // field. CanGrow on the fields lets a row grow taller when wrapped text needs it.
            categoryHeader.Height = 300;
            categoryHeader.Visible = true;
            // Collects the zero-hiding script for every double column. It ends up as the Detail
            // section's OnPrint script.
            string expCalc = string.Empty;
            // This is a C1Report script template. {0} is replaced by a detail field name, and that
            // field prints black unless its value is 0, when it prints white. For example, "fld5"
            // gives "fld5.ForeColor = rgb(0,0,0)" and then "if fld5.Value = 0 then fld5.ForeColor
            // = rgb(255,255,255)".
            string expCalcZeroVal = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";

            // columnName becomes the header field's text, and calculated says whether that text is
            // an expression. Both are reset for each column before use.
            string columnName;
            bool calculated;
            // count numbers the non-Category columns from 0. It names the detail fields fld0, fld1
            // and so on, and indexes width, width2 and alignment.
            int count = 0;
            // Group header widths: the first visible column spans the whole layout and the rest
            // are zero, so the category caption gets the full row.
            int[] width = { (int)this.ReportDocument.Layout.Width, (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width), (int)(0.0 * this.ReportDocument.Layout.Width) };
            // These are the starting detail widths, one per visible column in table order.
            // Report_StartSection overrides them per group.
            int[] width2 = { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.10 * this.ReportDocument.Layout.Width) };
            // Every detail field starts bottom-left aligned. Report_StartSection switches the
            // fields of the categories it handles to LeftTop while rendering.
            FieldAlignEnum[] alignment = { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            // r is reused for both the header field and the detail field of each column. After
            // each column it is shifted right by the width just used, so the detail fields sit
            // side by side.
            Rectangle r = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            // Columns are visited in the order CreateDataSource added them. So fld0 prints
            // Description, fld1 prints Aftvalue1, fld2 prints Aftvalue2, and fld3 to fld8 print
            // AftValue3 to AftValue8.
            foreach (DataColumn col in pivotedData.Table.Columns)
            {
                columnName = string.Empty;
                calculated = false;
                // "Category" only drives grouping and gets no field, so count reaches at most 9,
                // the length of width, width2 and alignment.
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    if (string.CompareOrdinal(col.ColumnName, "Description") == 0)
                    {
                        // This is a calculated field whose expression is the Category column, so
                        // the group caption shows the current category text.
                        columnName = "Category";
                        calculated = true;
                    }
                    else
                    {
                        columnName = string.Empty;
                        calculated = false;
                    }

                    // Each header field sits in the strip that starts at GROUP_HEADER_HALF_HEIGHT
                    // and reaches the bottom of the 648-unit header.
                    r.Y = GROUP_HEADER_HALF_HEIGHT;
                    r.Height = (int)header.Height - GROUP_HEADER_HALF_HEIGHT;
                    r.Width = width[count];
                    this.ReportDocument.Font = Font12;
                    // Header fields are named after their column with an Hdr suffix. Only the
                    // Description header has text, and every other header field gets width 0 from
                    // width, so the single caption fills the whole strip.
                    Field fld = header.Fields.Add(col.ColumnName + "Hdr", columnName, r);
                    fld.Calculated = calculated;
                    // White text on a dark red fill, with a matching border, gives the caption
                    // bar. The 50-unit left margin keeps the caption off the bar's left edge.
                    fld.ForeColor = System.Windows.Media.Colors.White;
                    fld.BorderColor = System.Windows.Media.Colors.DarkRed;
                    fld.BackColor = System.Windows.Media.Colors.DarkRed;
                    fld.MarginLeft = 50;
                    fld.Align = FieldAlignEnum.LeftMiddle;

                    // The rectangle moves back to the top of the detail section for this column's
                    // data field.
                    r.Y = 0;
                    r.Height = (int)categoryHeader.Height;
                    r.Width = width2[count];
                    this.ReportDocument.Font = Font11;
                    // count is incremented here, so alignment below uses count - 1 for the same
                    // column.
                    string fieldName = string.Format("fld{0}", count++);
                    // The bracketed column name is a calculated expression that prints the current
                    // row's value for that column.
                    Field fld2 = categoryHeader.Fields.Add(fieldName, "[" + col.ColumnName + "]", r);
                    fld2.Calculated = true;
                    // WordWrap with CanGrow lets long captions or values wrap onto more lines and
                    // enlarge the row. CanShrink lets a field get shorter when it has less to
                    // show.
                    fld2.WordWrap = true;
                    fld2.CanShrink = true;
                    fld2.CanGrow = true;
                    fld2.Align = alignment[count - 1];
                    // The 43-unit bottom margin keeps the bottom-aligned text clear of the row's
                    // lower edge.
                    fld2.MarginBottom = 43;
                    fld2.ForeColor = System.Windows.Media.Colors.Black;
                    // Only columns typed double get the zero-hiding script. Columns added by name
                    // alone are typed string.
                    if (col.DataType == typeof(double))
                    {
                        // Each double column appends its own pair of script lines, so the script
                        // holds one pair per such column, in column order.
                        expCalc = expCalc + string.Format(expCalcZeroVal, fieldName);
                    }
                    // Header fields use the same X, so a column's header field starts where its
                    // detail field starts. For example, on a 10000-unit layout fld0 spans 0 to
                    // 1500, fld1 starts at 1500 and fld2 at 3000.
                    r.Offset(r.Width, 0);
                }
            }
            // The script runs on every detail row print and covers all double columns at once.
            categoryHeader.OnPrint = expCalc;
            // This must be attached before Render. Column widths per group are set while
            // rendering, not at layout time.
            this.ReportDocument.StartSection += new C1.C1Report.ReportEventHandler(Report_StartSection);
            // Rendering walks the groups in data order and fires StartSection for each section
            // printed. That is when Report_StartSection applies the per-group widths and the row
            // shading.
            this.ReportDocument.Render();
        }

        /// <summary>
        /// Creates the data source.
        /// </summary>
        /// <returns></returns>
        private DataView CreateDataSource()
        {
            // Builds the table one category after another, so each category's rows are contiguous,
            // which the grouping in ConstructReport relies on. vu is reused by every unit
            // conversion below, and only its Value or UnitLabel is read right after each call.
            ValueUnitStructure vu;
            // Each history loop writes slot i for Tag index i. A Tag list longer than 10 entries
            // throws IndexOutOfRangeException.
            double[] daftValue1 = new double[10];
            double[] daftValue2 = new double[10];
            double[] daftValue3 = new double[10];
            double[] daftValue4 = new double[10];

            // This is read once, so every section of one report uses the same unit system.
            bool isEnglish = ReportManager.Instance.DisplayEnglishUnits;
            // These two labels are appended in parentheses to the temperature and pressure
            // captions of every history and record block.
            string convertedUnitInfoTemp = string.Empty;
            string convertedUnitInfoDelP = string.Empty;

            // Every column is added by name alone and so holds strings. Numbers and enum values
            // placed in a row are stored as their text. The table has ten columns but each row
            // supplies nine values, so the last column, AftValue8, keeps its default DBNull on
            // every row.
            DataTable pivotedIndicatorsDataTable = new DataTable("AfterTreatment");
            pivotedIndicatorsDataTable.Columns.Add("Category");
            pivotedIndicatorsDataTable.Columns.Add("Description");
            pivotedIndicatorsDataTable.Columns.Add("Aftvalue1");
            pivotedIndicatorsDataTable.Columns.Add("Aftvalue2");
            pivotedIndicatorsDataTable.Columns.Add("AftValue3");
            pivotedIndicatorsDataTable.Columns.Add("AftValue4");
            pivotedIndicatorsDataTable.Columns.Add("AftValue5");
            pivotedIndicatorsDataTable.Columns.Add("AftValue6");
            pivotedIndicatorsDataTable.Columns.Add("AftValue7");
            pivotedIndicatorsDataTable.Columns.Add("AftValue8");

            // Only parameters of the regeneration log system are taken here. Each matching
            // structure produces one block: a caption row, data rows, two summary rows when any
            // slot is filled, and a blank row.
            IEnumerable<AfterTreatmentStructure> aftertreatmentValues = m_AfterTreatmentInfo.BinaryAfterTreatmentData.AfterTreatmentParameters.Where(afterTreatment =>
            afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Regeneration_Log);
            // The conversion is done on 0.0 only to fetch the unit label of the target system. The
            // value is discarded.
            if (!isEnglish)
            {
                convertedUnitInfoTemp = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Temperature, 0.0).UnitLabel;
                convertedUnitInfoDelP = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Pressure, 0.0).UnitLabel;
            }
            else
            {
                convertedUnitInfoTemp = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, 0.0).UnitLabel;
                convertedUnitInfoDelP = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Pressure, 0.0).UnitLabel;
            }
            foreach (AfterTreatmentStructure afterTreatment in aftertreatmentValues)
            {
                // cnt counts the filled slots of this block. It then becomes the sample count for
                // the average and the standard deviation.
                int cnt = 0;
                string forEcmTime = string.Empty;
                // All four arrays are reset to NaN before each block. CalculateAverage skips NaN
                // slots, so values from an earlier block cannot enter this block's average.
                for (int k = 0; k < daftValue1.Length; k++)
                {
                    daftValue1[k] = daftValue2[k] = daftValue3[k] = daftValue4[k] = double.NaN;
                }
                // This is the caption row of each regeneration history block. Its columns line up
                // with the data rows added below.
                pivotedIndicatorsDataTable.Rows.Add(new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreatmentRegenerationHistory"),
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblECMTime"),
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblTimeSincePreviousRegen"),
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblStartingDPFSootLoad"),
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblEndingDPFSootLoad"),
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblStartingDOCInletTemp")+"(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaxDPFInletTemp")+"(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaxDPFOutletTemp") + "(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaxDPFDeltaP") + "(" + convertedUnitInfoDelP + ")"});

                // The loop walks Tag from the last index to the first, so rows appear in reverse
                // stored order.
                for (int i = afterTreatment.Tag.Count - 1; i >= 0; i--)
                {
                    // An EcmRuntime of exactly 0 marks an empty slot. That slot is skipped and
                    // does not count towards cnt.
                    if (afterTreatment.Tag[i].EcmRuntime != default(double))
                    {
                        // Index 0 has no earlier entry, so its elapsed time is shown as "-".
                        if (i == 0)
                        {
                            forEcmTime = "-";
                        }
                        else
                        {
                            // Elapsed seconds split into h:m:s, without zero padding. For example,
                            // 7384.5 s becomes 2 hours (7384/3600), 3 minutes (184.5/60) and 4
                            // seconds (7384.5 % 60 = 4.5, truncated), shown as "2:3:4".
                            double ecmTime = afterTreatment.Tag[i].EcmRuntime - afterTreatment.Tag[i - 1].EcmRuntime;
                            // The previous slot is used even when its EcmRuntime is 0. In that
                            // case the elapsed time equals this slot's own run time.
                            int Hours = (int)(ecmTime) / 3600;
                            int Minutes = (int)((ecmTime % 3600) / 60);
                            int seconds = (int)(ecmTime % 60);
                            // ResourceFileManager.FormatProvider supplies the culture used to
                            // print the three integers joined by colons.
                            forEcmTime = String.Format(ResourceFileManager.FormatProvider, "{0}:{1}:{2}", Hours, Minutes, seconds);
                        }

                        // Stored values are metric. They are converted only for English display
                        // and rounded to 2 decimals either way.
                        if (isEnglish)
                        {
                            // The arrays are indexed by the slot index i, not by cnt. Slots
                            // skipped for a zero run time therefore stay NaN and are left out of
                            // the average.
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DOCInletTemperature);
                            daftValue1[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue1[i] = Math.Round(afterTreatment.Tag[i].DOCInletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DOCOutletTemperature);
                            daftValue2[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue2[i] = Math.Round(afterTreatment.Tag[i].DOCOutletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DPFOutletTemperature);
                            daftValue3[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue3[i] = Math.Round(afterTreatment.Tag[i].DPFOutletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Pressure, afterTreatment.Tag[i].DPFDeltaPressure);
                            daftValue4[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue4[i] = Math.Round(afterTreatment.Tag[i].DPFDeltaPressure, 2);
                        }
                        // Both status fields are turned into their string and parsed back as
                        // AFTDPFSootStatus, so the enum name is shown when the value is defined. A
                        // string that does not parse throws.
                        pivotedIndicatorsDataTable.Rows.Add(
                        new object[9] { MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreatmentRegenerationHistory"),
                afterTreatment.Tag[i].FormattedEcmRuntime,
                                        forEcmTime,
                                        (AFTDPFSootStatus)Enum.Parse(typeof(AFTDPFSootStatus), afterTreatment.Tag[i].SootFillMonitorStatus.ToString()),
					                    (AFTDPFSootStatus)Enum.Parse(typeof(AFTDPFSootStatus), afterTreatment.Tag[i].EndSootFillMonitorStatus.ToString()),
                                        daftValue1[i],
                                        daftValue2[i],
                                        daftValue3[i],
                                        daftValue4[i]
                        });
                        // cnt rises only for slots that produced a data row, so it equals the
                        // number of non-NaN entries in each array.
                        cnt++;
                    }
                }
                // The summary rows are added only when at least one slot was kept. This also
                // prevents dividing by zero in CalculateAverage.
                if (cnt > 0)
                {
                    // Averages and deviations use the values already rounded to 2 decimals, which
                    // are the same values printed in the data rows above.
                    double avgDaftValue1 = CalculateAverage(daftValue1, cnt);
                    double avgDaftValue2 = CalculateAverage(daftValue2, cnt);
                    double avgDaftValue3 = CalculateAverage(daftValue3, cnt);
                    double avgDaftValue4 = CalculateAverage(daftValue4, cnt);
                    // Summary rows put their caption in the Description column and '-' in the
                    // elapsed-time and two status columns. The four figures then line up under the
                    // temperature and pressure captions.
                    pivotedIndicatorsDataTable.Rows.Add(
                        new object[9] { MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreatmentRegenerationHistory"),
                                        MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAverage"),
                                        "-",
                                        "-",
                                        "-",
                                        avgDaftValue1,
                                        avgDaftValue2,
                                        avgDaftValue3,
                                        avgDaftValue4
                        });
                    // The standard deviation reuses each column's average just computed. It also
                    // receives the Tag list, so it skips the same empty slots that the data rows
                    // skipped.
                    pivotedIndicatorsDataTable.Rows.Add(
                        new object[9] { MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreatmentRegenerationHistory"),
                                        MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblStdDev"),
                                        "-",
                                        "-",
                                        "-",
                                        CalculateStdDeviation(daftValue1, avgDaftValue1, cnt, afterTreatment.Tag),
                                        CalculateStdDeviation(daftValue2, avgDaftValue2, cnt, afterTreatment.Tag),
                                        CalculateStdDeviation(daftValue3, avgDaftValue3, cnt, afterTreatment.Tag),
                                        CalculateStdDeviation(daftValue4, avgDaftValue4, cnt, afterTreatment.Tag)
                        });
                }
                // Every block ends with a blank row in the same category to separate consecutive
                // blocks.
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] {
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreatmentRegenerationHistory"),
                 "","","","","","","",""});
            }

            // Maximum soot load records form one block per matching structure: a caption row, a
            // row per filled slot, and a closing blank row.
            IEnumerable<AfterTreatmentStructure> aftertreatmentValues1 = m_AfterTreatmentInfo.BinaryAfterTreatmentData.AfterTreatmentParameters.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Max_Soot_Load_Record);
            foreach (AfterTreatmentStructure afterTreatment in aftertreatmentValues1)
            {
                // The caption row keeps the history column layout: ECM time, elapsed time, an
                // empty column, then the soot load caption over the status column and four
                // captions over the temperature and pressure values.
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] { MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumSootLoadCondition"),
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblECMTime"),"Elapsed Time","",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumDPFSootLoad"),
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDOCInletTemp") + "(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDPFInletTemp") + "(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDPFOutletTemp") + "(" + convertedUnitInfoTemp + ")",
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDPFDeltaP") + "(" + convertedUnitInfoDelP + ")"});

                // Same per-slot conversion as the regeneration history. No elapsed time or
                // averages are computed here, and those columns show "-".
                for (int i = afterTreatment.Tag.Count - 1; i >= 0; i--)
                {
                    if (afterTreatment.Tag[i].EcmRuntime != default(double))
                    {
                        // The arrays are not reset to NaN in this loop. Each slot is written just
                        // before the row that reads it, so no earlier block's value reaches these
                        // rows.
                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DOCInletTemperature);
                            daftValue1[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue1[i] = Math.Round(afterTreatment.Tag[i].DOCInletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DOCOutletTemperature);
                            daftValue2[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue2[i] = Math.Round(afterTreatment.Tag[i].DOCOutletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DPFOutletTemperature);
                            daftValue3[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue3[i] = Math.Round(afterTreatment.Tag[i].DPFOutletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Pressure, afterTreatment.Tag[i].DPFDeltaPressure);
                            daftValue4[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue4[i] = Math.Round(afterTreatment.Tag[i].DPFDeltaPressure, 2);
                        }
                        // Only the starting soot status is shown, in the fifth column under the
                        // maximum soot load caption.
                        pivotedIndicatorsDataTable.Rows.Add(
                        new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumSootLoadCondition"),
                        afterTreatment.Tag[i].FormattedEcmRuntime,
                        "-", "-",
                        (AFTDPFSootStatus)Enum.Parse(typeof(AFTDPFSootStatus), afterTreatment.Tag[i].SootFillMonitorStatus.ToString()),
                        daftValue1[i],
                        daftValue2[i],
                        daftValue3[i],
                        daftValue4[i]
                        });
                    }
                }
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] {
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumSootLoadCondition"),
                 "","","","","","","",""});
            }

            // Maximum filter outlet temperature records follow the same three-part block pattern
            // under their own category caption.
            IEnumerable<AfterTreatmentStructure> aftertreatmentValues2 = m_AfterTreatmentInfo.BinaryAfterTreatmentData.AfterTreatmentParameters.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Max_DPF_Outlet_Tmptr_Record);
            foreach (AfterTreatmentStructure afterTreatment in aftertreatmentValues2)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] {  MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumDPFOutlet"),
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblECMTime"),
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblElapsedTime"),"",
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDPFSootLoad"),
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDOCInletTemp") + "(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDPFInletTemp") + "(" + convertedUnitInfoTemp + ")",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaxDPFOutletTemp") + "(" + convertedUnitInfoTemp + ")",
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDPFDeltaP") + "(" + convertedUnitInfoDelP + ")"});

                // Same layout as the maximum soot load block, but captioned for the maximum filter
                // outlet temperature.
                for (int i = afterTreatment.Tag.Count - 1; i >= 0; i--)
                {
                    if (afterTreatment.Tag[i].EcmRuntime != default(double))
                    {
                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DOCInletTemperature);
                            daftValue1[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue1[i] = Math.Round(afterTreatment.Tag[i].DOCInletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DOCOutletTemperature);
                            daftValue2[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue2[i] = Math.Round(afterTreatment.Tag[i].DOCOutletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, afterTreatment.Tag[i].DPFOutletTemperature);
                            daftValue3[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue3[i] = Math.Round(afterTreatment.Tag[i].DPFOutletTemperature, 2);
                        }

                        if (isEnglish)
                        {
                            vu = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Pressure, afterTreatment.Tag[i].DPFDeltaPressure);
                            daftValue4[i] = Math.Round(vu.Value, 2);
                        }
                        else
                        {
                            daftValue4[i] = Math.Round(afterTreatment.Tag[i].DPFDeltaPressure, 2);
                        }
                        // These rows carry the same status and value columns as the maximum soot
                        // load rows, only under this block's category.
                        pivotedIndicatorsDataTable.Rows.Add(
                            new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumDPFOutlet"),
                            afterTreatment.Tag[i].FormattedEcmRuntime,
                            "-", "-",
                            (AFTDPFSootStatus)Enum.Parse(typeof(AFTDPFSootStatus), afterTreatment.Tag[i].SootFillMonitorStatus.ToString()),
                            daftValue1[i],
                            daftValue2[i],
                            daftValue3[i],
                            daftValue4[i]
                        });
                    }
                }
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] {
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMaximumDPFOutlet"),
                 "","","","","","","",""});
            }

            // Maintenance log entries come from the same parameter collection, filtered by the
            // maintenance log system name.
            IEnumerable<AfterTreatmentStructure> aftertreatmentValues3 = m_AfterTreatmentInfo.BinaryAfterTreatmentData.AfterTreatmentParameters.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AFT_Maintenance_Log);
            foreach (AfterTreatmentStructure afterTreatment in aftertreatmentValues3)
            {
                // The reset caption sits in the AftValue5 column, which fld5 prints.
                // Report_StartSection widens that field to 45% of the layout for this category.
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreamentMaintenance"),
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblECMTime"),
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblElapsedTime"),"","","",
                 MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreatmentResetApplied"),"",""});

                for (int i = afterTreatment.Tag.Count - 1; i >= 0; i--)
                {
                    if (afterTreatment.Tag[i].EcmRuntime != default(double))
                    {
                        // The reset status is read from SootFillMonitorStatus, parsed as
                        // AFTMaintenanceResetStatus, and its name is used as a resource key for
                        // the displayed text.
                        pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreamentMaintenance"),
                    afterTreatment.Tag[i].FormattedEcmRuntime,
                    "-","","","",
                    ReportManager.Instance.ResourceFile.GetString(((AFTMaintenanceResetStatus)Enum.Parse(typeof(AFTMaintenanceResetStatus), afterTreatment.Tag[i].SootFillMonitorStatus.ToString())).ToString()),
                    "", ""});
                    }
                }
                pivotedIndicatorsDataTable.Rows.Add(
                new object[9] {
                MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAftertreamentMaintenance"),
                 "","","","","","","",""});
            }

            // Each feature below adds one Enable/Disable row in the filter parameters category.
            // Rows appear in the order of these queries, not feature list order.
            IList<FeatureStructure> featureList = m_AfterTreatmentInfo.BinaryAfterTreatmentData.FeatureCollection;
            // Each feature row puts the localized feature name in Description and Enable or
            // Disable, chosen by the NewValue flag, in the first value column. The remaining value
            // columns are blank.
            IEnumerable<FeatureStructure> afterTreatFtrs = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_ActiveRegenerationDisable_InPTO);
            foreach (FeatureStructure ftr in afterTreatFtrs)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblActiveRegenerationInPTO"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"), "","","","","",""});
            }

            IEnumerable<FeatureStructure> afterTreatFtrs3 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_AutomaticStationaryRegenerationWithParkingBrakeSwitch);
            foreach (FeatureStructure ftr in afterTreatFtrs3)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblStationaryRegenerationwithParkingBrake"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"), "","","","","",""});
            }

            IEnumerable<FeatureStructure> afterTreatFtrs2 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_DieselParticulateFilter);
            foreach (FeatureStructure ftr in afterTreatFtrs2)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilter"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            IEnumerable<FeatureStructure> afterTreatFtrs4 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_AutomaticStationaryRegenerationSwitch);
            foreach (FeatureStructure ftr in afterTreatFtrs4)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAutomaticStationaryRegeneration"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"), "","","","","",""});
            }

            IEnumerable<FeatureStructure> afterTreatFtrs5 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_AutoMobileRegenerationSwitch);
            foreach (FeatureStructure ftr in afterTreatFtrs5)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblAutomotiveMobileRegeneration"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            // Trim settings come from a separate collection. Their rows are interleaved with the
            // feature rows in the order of the queries written below.
            IList<TrimStructure> trimRegenList = m_AfterTreatmentInfo.BinaryAfterTreatmentData.TrimCollection;
            IEnumerable<TrimStructure> afterTreatTrims = trimRegenList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_AutomaticRegenerationMinimumSpeedThreshold);
            // convValue and forUnits are shared by every trim loop below and overwritten on each
            // row.
            double convValue = 0;
            string forUnits = string.Empty;
            foreach (TrimStructure tr in afterTreatTrims)
            {
                if (isEnglish)
                {
                    // Trim values are stored metric and converted only when English units are
                    // shown, the same rule as in the history blocks.
                    vu = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, tr.NewValue);
                    convValue = vu.Value;
                }
                else
                {
                    convValue = tr.NewValue;
                }
                if (!isEnglish)
                {
                    // The speed unit label goes into the column right after the value.
                    // Report_StartSection places that column directly behind the value field.
                    forUnits = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0.0).UnitLabel;
                }
                else
                {
                    forUnits = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0.0).UnitLabel;
                }
                // Precision gives the number of decimals. Math.Round accepts only 0 to 15, so a
                // Precision outside that range throws ArgumentOutOfRangeException. This row rounds
                // midpoints away from zero, so 2.5 at precision 0 gives 3. The later trim rows use
                // the default rounding to even, which gives 2.
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblMinimumVehicleSpeed"),
                    Math.Round(convValue, (int)tr.Precision, MidpointRounding.AwayFromZero),
                    forUnits,"","","","",""});
            }

            // Despite their names, trimRegenList2 to trimRegenList5 are feature queries producing
            // Enable or Disable rows. trimRegenList6 and trimRegenList7 are trim queries.
            IEnumerable<FeatureStructure> trimRegenList2 = featureList.Where(afterTreatment =>
               afterTreatment.SystemNameId == SystemName.AfterTreatment_DieselParticulateFilterLampSwitch);
            foreach (FeatureStructure ftr in trimRegenList2)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterLamp"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            IEnumerable<FeatureStructure> trimRegenList3 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_DieselParticulateFilterPermitStartSwitch);
            foreach (FeatureStructure ftr in trimRegenList3)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterPermitSwitch"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            IEnumerable<FeatureStructure> trimRegenList4 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_DieselParticulateFilterStartSwitch);
            foreach (FeatureStructure ftr in trimRegenList4)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterStartSwitch"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            IEnumerable<FeatureStructure> trimRegenList5 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_HighExhaustSystemTemperatureLampSwitch);
            foreach (FeatureStructure ftr in trimRegenList5)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblHighExhaustSystemTemperatureLamp"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            // Maximum speed threshold of the high exhaust temperature setting, converted and
            // labelled as a vehicle speed.
            IEnumerable<TrimStructure> trimRegenList6 = trimRegenList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_HighExhaustSystemTemperatureActiveMaximumVehicleSpeedThreshold);
            foreach (TrimStructure tr in trimRegenList6)
            {
                if (isEnglish)
                {
                    vu = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, tr.NewValue);
                    convValue = vu.Value;
                }
                else
                {
                    convValue = tr.NewValue;
                }
                if (!isEnglish)
                {
                    forUnits = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0.0).UnitLabel;
                }
                else
                {
                    forUnits = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0.0).UnitLabel;
                }
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblHESTActiveMaximumSpeed"),
                    Math.Round(convValue, (int)tr.Precision),
                    forUnits,"","","","",""});
            }

            // Inactive temperature threshold, converted and labelled with the temperature rules
            // instead of the vehicle speed rules.
            IEnumerable<TrimStructure> trimRegenList7 = trimRegenList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_HighExhaustSystemTemperatureInactiveTemperatureThreshold);
            foreach (TrimStructure tr in trimRegenList7)
            {
                if (isEnglish)
                {
                    vu = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, tr.NewValue);
                    convValue = vu.Value;
                }
                else
                {
                    convValue = tr.NewValue;
                }
                if (!isEnglish)
                {
                    forUnits = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Temperature, 0.0).UnitLabel;
                }
                else
                {
                    forUnits = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, 0.0).UnitLabel;
                }
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblHESTInactiveTemperature"),
                    Math.Round(convValue, (int)tr.Precision),
                   forUnits,"","","","",""});
            }

            // The two multiplexing feature rows close the filter parameters category, which is the
            // last group in the table.
            IEnumerable<FeatureStructure> trimRegenList8 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_SAEJ1939Multiplexing);
            foreach (FeatureStructure ftr in trimRegenList8)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblSAEJ1939Multiplexing"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }

            IEnumerable<FeatureStructure> trimRegenList9 = featureList.Where(afterTreatment =>
                afterTreatment.SystemNameId == SystemName.AfterTreatment_J1939MultiplexingAftertreatmentRegenerationStart);
            foreach (FeatureStructure ftr in trimRegenList9)
            {
                pivotedIndicatorsDataTable.Rows.Add(
                    new object[9] {MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblDieselParticulateFilterParameters"),
                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_AfterTreatLblSAEJ1939MultiplexingAftertreatmentRegenerationStartSwitch"),
                    ftr.NewValue ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblEnable") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblDisable"),"","","","","",""});
            }
            // The categories are added in a fixed order: regeneration history, maximum soot load,
            // maximum outlet temperature, maintenance, then filter parameters. Grouping uses
            // NoSort, so this order is the print order.
            return pivotedIndicatorsDataTable.DefaultView;
        }

        /// <summary>
        /// Sets the row shading and per-group column widths while rendering. The width choice
        /// depends on counting group headers, not on the category text.
        /// </summary>
        void Report_StartSection(object sender, C1.C1Report.ReportEventArgs e)
        {
            // Group header events come once per group in print order. Each header advances to the
            // next category in m_GroupCategoryOrder before that group's detail rows print.
            if (e.Section == C1.C1Report.SectionTypeEnum.GroupHeader1)
            {
                // The position cycles over the categories present, one step per group header, and
                // the counter takes that category's fixed number from 1 to 5.
                if (m_GroupHeaderPosition >= m_GroupCategoryOrder.Count)
                {
                    // For example, with the list [1, 2, 5], a fourth group header finds the
                    // position at 3, wraps to 0 and takes category 1 again.
                    m_GroupHeaderPosition = 0;
                }
                // An empty list gives 0, which matches no width branch below. With [1, 2, 5] the
                // first three headers take 1, 2 and 5 in turn, leaving the position at 3.
                m_GroupHeaderSectionCount = m_GroupCategoryOrder.Count > 0 ? m_GroupCategoryOrder[m_GroupHeaderPosition++] : 0;
                // Resetting to white here makes the first detail row of each group LightGray,
                // because the toggle below flips it.
                this.ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.White;
            }
            // Detail events fire once per data row, after that row's group header has set
            // m_GroupHeaderSectionCount.
            if (e.Section == C1.C1Report.SectionTypeEnum.Detail)
            {
                double[] width;
                // width2 here is the layout width in report units. It is not related to the width2
                // array in ConstructReport.
                var width2 = this.ReportDocument.Layout.Width;
                // The fill alternates between LightGray and White on each detail row.
                if (this.ReportDocument.Sections.Detail.BackColor != System.Windows.Media.Colors.LightGray)
                {
                    this.ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.LightGray;
                }
                else
                {
                    this.ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.White;
                }

                // Category 1 is the regeneration history. Categories 2 and 3 and the value 0 match
                // no branch, so their detail fields keep whatever widths, positions and alignment
                // the last applied branch or the initial layout left them.
                if (m_GroupHeaderSectionCount == 1)
                {
                    // The nine history columns. These fractions sum to 0.98 of the layout width.
                    width = new double[9] { 0.13 * width2, 0.11 * width2, 0.11 * width2, 0.11 * width2, 0.11 * width2, 0.11 * width2, 0.10 * width2, 0.10 * width2, 0.10 * width2 };
                    // The loop indexes width by field, so it relies on the nine detail fields
                    // ConstructReport creates. Fields are chained left to right. For example, on a
                    // 10000-unit layout they start at 0, 1300, 2400, 3500, 4600, 5700, 6800, 7800
                    // and 8800, and the last ends at 9800.
                    for (int j = 0; j < this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields.Count; j++)
                    {
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Width = width[j];
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Height = 300;
                        // LeftTop replaces the LeftBottom alignment set at layout time, for every
                        // row of this category.
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Align = FieldAlignEnum.LeftTop;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].WordWrap = true;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Font.Bold = false;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].ForeColor = System.Windows.Media.Colors.Black;
                        // A transparent border draws no outline, so only the alternating shading
                        // separates the rows.
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].BorderStyle = BorderStyleEnum.Transparent;
                        // Each field is placed right after the previous field, using that field's
                        // own width.
                        this.ReportDocument.Sections.Detail.Fields[j].Location = new PointF(j == 0 ? 0 : (int)(this.ReportDocument.Sections.Detail.Fields[j - 1].Location.X + this.ReportDocument.Sections.Detail.Fields[j - 1].Width), (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }

                // Category 4 is the maintenance log. ECM time and elapsed time get 30% of the
                // width each, and the reset text field, index 5, gets 45%.
                if (m_GroupHeaderSectionCount == 4)
                {
                    width = new double[9] { 0.30 * width2, 0.30 * width2, 0.0 * width2, 0.0 * width2, 0.05, 0.45 * width2, 0.0 * width2, 0.0 * width2, 0.0 * width2 };
                    for (int j = 0; j < this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields.Count; j++)
                    {
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Width = width[j];
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Height = 300;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Align = FieldAlignEnum.LeftTop;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].WordWrap = true;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Font.Bold = false;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].ForeColor = System.Windows.Media.Colors.Black;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].BorderStyle = BorderStyleEnum.Transparent;
                        // Only the second field is moved, to the right edge of the first. The
                        // other fields keep their current X, so the reset field stays where the
                        // earlier layout put it.
                        this.ReportDocument.Sections.Detail.Fields[1].Location = new PointF((int)this.ReportDocument.Sections.Detail.Fields[0].Width, (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }

                if (m_GroupHeaderSectionCount == 5)
                {
                    // Filter parameters: label, value and unit columns at 75%, 15% and 7% of the
                    // width. The rest are hidden.
                    width = new double[9] { 0.75 * width2, 0.15 * width2, 0.07 * width2, 0.0 * width2, 0.0 * width2, 0.0 * width2, 0.0 * width2, 0.0 * width2, 0.0 * width2 };
                    for (int j = 0; j < this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields.Count; j++)
                    {
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Width = width[j];
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Height = 300;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Align = FieldAlignEnum.LeftTop;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].WordWrap = true;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].Font.Bold = false;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].ForeColor = System.Windows.Media.Colors.Black;
                        this.ReportDocument.Sections[C1.C1Report.SectionTypeEnum.Detail].Fields[j].BorderStyle = BorderStyleEnum.Transparent;
                        // The value field starts at the right edge of the label field, that is, at
                        // 75% of the layout width.
                        this.ReportDocument.Sections.Detail.Fields[1].Location = new PointF((int)this.ReportDocument.Sections.Detail.Fields[0].Width, (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        // The third field is placed right after the first two so the unit follows
                        // the value.
                        this.ReportDocument.Sections.Detail.Fields[2].Location = new PointF((int)this.ReportDocument.Sections.Detail.Fields[0].Width + (int)this.ReportDocument.Sections.Detail.Fields[1].Width, (int)this.ReportDocument.Sections.Detail.Fields[1].Location.Y);
                    }
                }
            }
        }

        /// <summary>
        /// The sum is divided by numberOfSamples and rounded to 2 decimals. For example, 10 and 20
        /// over 2 samples give 15.
        /// </summary>
        double CalculateAverage(double[] values, int numberOfSamples)
        {
            // NaN slots are skipped, so only slots written for kept rows add to the sum.
            // numberOfSamples must equal the number of those slots, and the caller passes it only
            // when it is above zero.
            double sum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (!double.IsNaN(values[i]))
                {
                    sum = sum + values[i];
                }
            }
            return Math.Round(sum / numberOfSamples, 2);
        }

        /// <summary>
        /// This is the population standard deviation, dividing by numberOfSamples, not by
        /// numberOfSamples - 1. For example, 10 and 20 with mean 15 give sqrt((25 + 25) / 2) = 5.
        /// Only the filled slots (a run time other than 0) are summed.
        /// </summary>
        double CalculateStdDeviation(double[] values, double mean, double numberOfSamples, IList<AfterTreatmentValueStructure> tags)
        {
            // Slots are chosen from tags by the same nonzero EcmRuntime test as the history loop,
            // not by checking for NaN, so the same slots count here as in CalculateAverage.
            double sum = 0.0;
            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i].EcmRuntime != default(double))
                {
                    sum = sum + Math.Pow((values[i] - mean), 2);
                }
            }
            // numberOfSamples arrives as the int cnt widened to double. Because cnt is above zero,
            // the division is defined, and the result is rounded to 2 decimals like the average.
            return Math.Round(Math.Sqrt(sum / numberOfSamples), 2);
        }
        #endregion
    }


}
