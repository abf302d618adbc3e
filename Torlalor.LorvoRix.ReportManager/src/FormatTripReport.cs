using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using C1.C1Report;
using C1.WPF.C1Chart;

using Microsoft.Win32;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;

using System.Text.RegularExpressions;

using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Formats trip report data into a pdf format for printing.
    /// </summary>
    public class FormatTripReport : BaseReportTemplate
    {
        #region Constants and enums

        /// <summary>
        /// The number of rows within the trip charting area.
        /// </summary>
        private const int TRIP_ROW_COUNT = 3;

        /// <summary>
        /// The number of columns in the trip charting area.
        /// </summary>
        private const int TRIP_COLUMN_COUNT = 3;

        /// <summary>
        /// The number of charts that are used for the trip operating report
        /// </summary>
        private const int TRIP_CHART_COUNT = 3;

        /// <summary>
        /// The types of report formats.
        /// </summary>
        private enum ReportTypeFormats
        {
            /// <summary>
            /// The report has a trip detail format.  It is a summary report.
            /// </summary>
            Summary,

            /// <summary>
            /// The report has a trip form having operating mode graph format.  It is a detail report.
            /// </summary>
            Details,

            /// <summary>
            /// The report has a trip detail format, but only shows summary data.  It is a operating mode graph report.
            /// </summary>
            Operating,

            /// <summary>
            /// The report is based on the Details report.  It has 3 sections which are the 
            /// Summary Data, Trip Chart (uses percent times), and Trip Counts.
            /// </summary>
            OnePageReport,
        }

        #endregion

        #region Fields

        /// <summary>
        /// The trip information.
        /// </summary>
        private Trip m_tripInfo;

        /// <summary>
        /// The data series that represents the charting data.
        /// </summary>
        private DataSeries[,] m_dataSeries;

        /// <summary>
        /// The trip chart images
        /// </summary>
        private System.Drawing.Image[,] m_chartImages;

        /// <summary>
        /// Stores a list of trip structures
        /// </summary>
        private Dictionary<SystemName, TripStructure> m_tripDictionary;

        /// <summary>
        /// The report format
        /// </summary>
        private ReportTypeFormats m_reportFormat;

        /// <summary>
        /// Contains a count of how many times the header section is displayed
        /// </summary>
        private int m_headerCount;

        /// <summary>
        /// Contains a count of how many detail rows will be printed.
        /// </summary>
        private int m_detailRowCount;

        /// <summary>
        /// Flag to check if Gas engine
        /// </summary>
        private bool m_gasEngine;

        /// <summary>
        /// Flag to check if the module is CORE2
        /// </summary>
        private bool m_isCore2Module;

        /// <summary>
        /// The first chart field index
        /// </summary>
        private int m_firstChartFieldIndex;

        /// <summary>
        /// Keeps a count of number of times the section is printed.
        /// </summary>
        private int m_groupHeaderSectionCount;

        /// <summary>
        /// The resource manger object.
        /// </summary>
        private ResourceManager m_resourceManager;

        /// <summary>
        /// Held as a Version rather than a string so comparisons are numeric part by part; for
        /// example 5.10 compares greater than 5.3, which an ordinal string comparison would not
        /// give.
        /// </summary>
        private Version m_TripVersion;
        /// <summary>
        /// Turns one SystemName into a display name, formatted value and unit. It keeps no link to
        /// this report: the dictionary and the gas and CORE2 flags are passed in on every call.
        /// </summary>
        private TripDataCalculator m_TripCalculator;
        /// <summary>
        /// Set by the constructor when ADEPTApplied1 is present in the dictionary. The summary,
        /// detail and totals tables test it to add or skip their ADEPT rows.
        /// </summary>
        private bool m_isADEPT;
        /// <summary>
        /// Set by the constructor when PredictiveCCHours1 is present. It adds the predictive cruise
        /// rows to the summary distance and time lists, the detail table and the totals.
        /// </summary>
        private bool m_isPredictiveCC;
        /// <summary>
        /// Set by the constructor when STIdleTime is present. CreateSummaryDataSource is the only
        /// reader in this class.
        /// </summary>
        private bool m_isSmartTorque2 = false;

        /// <summary>
        /// Flag to indicate showing AFT params or not.
        /// </summary>
        private bool m_showAFTParams;

        #endregion

        #region Public Methods

        /// <summary>
        /// Formats the report as an auto export report
        /// </summary>
        public void FormatAsAutoExportReport()
        {
            // The title is read from the ResourceManager taken from ReportManager in the
            // constructor, while the other report titles go through
            // CommonViewModel.GetLocalizedContent. It is assigned before the report is built.
            Title = m_resourceManager.GetString("Engine_Trip_Reset_Report");
            // Builds and renders the whole document in one call; no StartSection handler is
            // attached on this path, so the widths set while building are the ones printed.
            CreateAutoExportReport();
        }

        /// <summary>
        /// Creates the auto export report with limited trip summary data
        /// </summary>
        private void CreateAutoExportReport()
        {
            // The header and footer are produced first from the trip's report date; the footer
            // also receives the trip's version string.
            this.GenerateHeader(m_tripInfo.ReportDate);
            // Same date and version pair as the other report layouts use, so every format gets an
            // identical footer.
            this.GenerateFooter(m_tripInfo.ReportDate, m_tripInfo.VersionNumber);

            // Returns a view over four string columns; every row's Category is empty, so the
            // grouping added below puts all rows into one group.
            var data = this.CreateAutoExportTripResetDataSource();

            // The data source must be set before the group is added so the grouping field name
            // resolves against its columns.
            this.ReportDocument.DataSource.Recordset = data;
            // With NoSort the rows keep the order in which they were added, and with every
            // Category empty exactly one group header prints, plus its repeats on later pages.
            this.ReportDocument.Groups.Add("CategoryGroup",
                "Category", SortEnum.NoSort);

            // GroupHeader1 belongs to the first group added, here CategoryGroup. It holds the
            // white strip and the dark red heading bar built in the loop below.
            var section = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            // 648 units gives room for the 43-unit white strip at the top and the heading bar,
            // which starts at GROUP_HEADER_HALF_HEIGHT and runs to the bottom of this height.
            section.Height = 648;
            section.Visible = true;
            // Repeat reprints the group header at the top of each page when a group spans pages.
            section.Repeat = true;

            // Add a 43 pixel height white space for margin strip between page section contents and navigation title strip.                   
            Field whiteSpaceBandField = section.Fields.Add("whiteSpace", "", new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));
            // The strip is white on white, so it only reserves vertical space above the heading
            // bar.
            whiteSpaceBandField.BackColor = Colors.White;
            whiteSpaceBandField.BorderColor = Colors.White;

            // The document font is switched between field creations below, so each field is added
            // while a particular font is current.
            ReportDocument.Font = this.Font12;

            // The detail section prints once per data row; its fields can grow, so rows with
            // wrapped text become taller than 300 units.
            var detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            detailSection.Height = 300;
            detailSection.Visible = true;

            // Collects one print-time script fragment per double column; it stays empty when every
            // column is a string.
            string onprintScript = "";
            // Script run at print time for each double column: a value of 0 is printed white on
            // the white background, so zeros look blank. The columns built here are all strings,
            // so no script is generated.
            string formatTemplate = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n"; // Used to reverse highlighted field
            // Reused for two purposes inside the loop: first the heading expression, then the
            // generated detail field name.
            string fieldName;
            bool showHeading;
            // Counts non-Category columns only, and indexes both the width and the alignment
            // arrays, so it runs 0, 1, 2 for Description, Value and Unit.
            int i = 0;
            // Column widths are 74%, 16% and 10% of the layout width for the description, value
            // and unit columns.
            int[] fieldWidths = new int[3] { (int)(0.74 * ReportDocument.Layout.Width), (int)(0.16 * ReportDocument.Layout.Width), (int)(0.10 * ReportDocument.Layout.Width) };
            // Description is left aligned, the value centred and the unit right aligned, all on
            // the bottom edge of the field.
            FieldAlignEnum[] fieldAligns = new FieldAlignEnum[3] { FieldAlignEnum.LeftBottom, FieldAlignEnum.CenterBottom, FieldAlignEnum.RightBottom };
            // One rectangle is reused: it is set for each heading field, then reset for the
            // matching detail field and shifted right, so its X carries from column to column.
            Rectangle headingRect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            // Every column except Category gets a header field and a detail field. The column
            // widths array has three entries, so more than three non-Category columns would index
            // past it.
            foreach (DataColumn col in data.Table.Columns)
            {
                // Category is the grouping column and is shown through the heading, so it gets no
                // detail field of its own.
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    //// Add headings
                    if (string.CompareOrdinal(col.ColumnName, "Description") == 0)
                    {
                        // The text "Category" is marked Calculated below, so the heading prints
                        // the current group's Category value rather than the word itself.
                        fieldName = "Category";
                        // Only this heading is an expression; the other headings stay plain empty
                        // text.
                        showHeading = true;
                    }
                    else
                    {
                        // The other headings are empty but still drawn, so the dark red bar
                        // continues across every column.
                        fieldName = string.Empty;
                        showHeading = false;
                    }

                    // The heading occupies the lower part of the group header, from
                    // GROUP_HEADER_HALF_HEIGHT down to the section bottom; the white strip sits
                    // above it.
                    headingRect.Y = GROUP_HEADER_HALF_HEIGHT;
                    // For example, with the 648 section height and a half height of 324 the bar is
                    // 324 units tall.
                    headingRect.Height = (int)(section.Height) - GROUP_HEADER_HALF_HEIGHT;
                    // The heading has the same width as the detail column beneath it, so both line
                    // up.
                    headingRect.Width = fieldWidths[i];
                    this.ReportDocument.Font = Font11;
                    // Heading fields are named after the column plus "Hdr", for example
                    // "DescriptionHdr".
                    Field headingField = section.Fields.Add(col.ColumnName + "Hdr", fieldName, headingRect);
                    // Calculated is true only for the Description heading, so only that field's
                    // text is evaluated as an expression.
                    headingField.Calculated = showHeading;
                    headingField.ForeColor = Colors.White;
                    headingField.BorderColor = Colors.DarkRed;
                    headingField.BackColor = Colors.DarkRed;
                    headingField.MarginLeft = 50d;
                    headingField.Align = FieldAlignEnum.LeftMiddle;

                    //// Add data
                    headingRect.Y = 0;
                    // Detail fields take the full 300-unit detail height; CanGrow below lets
                    // wrapped text extend it.
                    headingRect.Height = (int)(detailSection.Height);
                    headingRect.Width = fieldWidths[i];
                    // The size is set on the font object that is current on the document after the
                    // assignment above.
                    this.ReportDocument.Font.Size = 11f;

                    // The post-increment names fields fld0, fld1 and so on, and i - 1 below
                    // selects the alignment for the column just added.
                    fieldName = string.Format("fld{0}", i++);

                    // The bracketed column name, for example "[Value]", is evaluated for each row
                    // and prints that row's value.
                    Field detailField = detailSection.Fields.Add(fieldName, "[" + col.ColumnName + "]", headingRect);
                    // Calculated must be true so the bracketed text is read as an expression and
                    // not printed literally.
                    detailField.Calculated = true;
                    // Word wrap with CanGrow lets a long localized description spill onto further
                    // lines instead of being cut.
                    detailField.WordWrap = true;
                    detailField.CanShrink = true;
                    detailField.CanGrow = true;
                    detailField.Align = fieldAligns[i - 1];
                    // The 43-unit bottom margin matches the height of the white strip in the group
                    // header.
                    detailField.MarginBottom = 43d;
                    // Only columns typed as double get the zero-hiding script; all four columns
                    // here are strings.
                    if (col.DataType == typeof(Double))
                    {
                        onprintScript += string.Format(formatTemplate, fieldName);
                    }

                    // Each detail field is shifted right by its own width so the columns sit side
                    // by side.
                    headingRect.Offset(headingRect.Width, 0);
                }
            }

            // The OnPrint script runs each time a detail row prints; an empty script adds no
            // behaviour.
            detailSection.OnPrint = onprintScript;

            // Render lays out the bound data with the group and fields defined above. No busy wait
            // follows, unlike the operating report.
            this.ReportDocument.Render();
        }

        /// <summary>
        /// Creates the limited trip auto export summary and detail data to save as a pdf export report when a new trip is reset.
        /// </summary>
        /// <returns>
        /// Returns a data view that contains
        /// a data matrix (table) consisting of columns of an equal amount showing categories
        /// in the left side from top to bottom, description in the middle and values and units in the right side from top to bottom.
        /// </returns>
        private DataView CreateAutoExportTripResetDataSource()
        {
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            TripValue tripValue;

            // The table name is internal only; the report reads the columns through the returned
            // view.
            DataTable summaryData = new DataTable("tripDataTable");
            // Column order matters: the layout loop walks the columns in this order and assigns
            // widths and alignments by position.
            summaryData.Columns.Add("Category", typeof(string));
            summaryData.Columns.Add("Description", typeof(string));
            summaryData.Columns.Add("Value", typeof(string));
            summaryData.Columns.Add("Unit", typeof(string));

            // Every stored parameter produces a row; no parameter is filtered out here, unlike the
            // XML export, which leaves out PIDPerUnit.
            foreach (KeyValuePair<SystemName, TripStructure> item in m_tripDictionary)
            {
                // The calculator fills tripValue with the display name, formatted value and unit
                // for this one key.
                m_TripCalculator.GetTripValue(m_tripDictionary, item.Key, m_gasEngine, m_isCore2Module, out tripValue);

                // Time values are printed from the raw stored value at the parameter's own
                // precision with its own unit; all other values use the calculator's formatted
                // value and unit.
                if (item.Value.Units == Unit.Minutes || item.Value.Units == Unit.Seconds || item.Key.ToString().Contains("Time"))
                {
                    // Precision 2 gives "F2", so a stored 90.5 prints as "90.50"; precision 0
                    // gives "F0" and a whole number.
                    string stringFormat = "F" + item.Value.Precision.ToString();
                    // The unit cell receives the Units enum value itself, the time-adjusted unit
                    // from the constructor, rather than the calculator's unit text.
                    summaryData.Rows.Add(new object[] { string.Empty, tripValue.Name, item.Value.Value.ToString(stringFormat), item.Value.Units });
                }
                else
                {
                    // Non-time rows take all three display values from the calculator unchanged.
                    summaryData.Rows.Add(new object[] { string.Empty, tripValue.Name, tripValue.Value, tripValue.Unit });
                }
            }

            // DefaultView has no filter or sort; callers reach the columns through its Table
            // property.
            return summaryData.DefaultView;
        }

        /// <summary>
        /// Export the report.
        /// </summary>
        /// <returns>
        /// Returns a string value.
        /// </returns>
        public override string ExportReport()
        {
            // The dialog is the WPF-side Microsoft.Win32 SaveFileDialog; ShowDialog below blocks
            // until the user closes it.
            SaveFileDialog saveFile = new SaveFileDialog();

            // The suggested name is built from the device and the current time, with no extension;
            // DefaultExt supplies one if the user types none.
            saveFile.FileName = GetExportedFileName();
            saveFile.DefaultExt = ".pdf";
            // Four filter entries; their order must stay in step with the FilterIndex mapping in
            // RenderReports, which counts from 1.
            saveFile.Filter = "PDF|*.pdf|" + "Excel Workbook|*.xls|" + "Text|*.txt|" + "XML|*.xml";

            // The dialog result is passed on unchanged; a cancel (false or null) makes
            // RenderReports return an empty string without writing anything.
            bool? result = saveFile.ShowDialog();

            // Both handlers log the message and stack trace, write the log out and rethrow with a
            // bare throw, which keeps the original stack trace for the caller.
            try
            {
                // The dialog's chosen file name is passed on even after a cancel; RenderReports
                // then returns an empty string without using it.
                return RenderReports(result, saveFile.FilterIndex, saveFile.FileName);
            }
            catch (IOException ex)
            {
                // The log entry records the message and stack trace together so the failing call
                // can be traced from the log alone.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "ReportManager->Export report caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a rendering error inside C1Report, is logged and
                // rethrown the same way.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "ReportManager->Export report caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Returns a string that represents the exported report's file name.
        /// </summary>
        /// <returns>The file name of the exported report.</returns>
        string GetExportedFileName()
        {
            // Starts empty and is replaced by the formatted name below.
            string exportedFileName = string.Empty;

            // Month, day, hour, minute and second are not zero-padded, so the file name lengths
            // vary. For example, 2024-1-5 9:03:07 gives "202415" and "9.3.7".
            string date = string.Format("{0}{1}{2}", DateTime.Now.Year.ToString(CultureInfo.InvariantCulture), DateTime.Now.Month.ToString(CultureInfo.InvariantCulture), DateTime.Now.Day.ToString(CultureInfo.InvariantCulture));
            // The three time parts are joined with dots so the name avoids colons, which Windows
            // file names do not allow.
            string time = string.Format("{0}.{1}.{2}", DateTime.Now.Hour.ToString(CultureInfo.InvariantCulture), DateTime.Now.Minute.ToString(CultureInfo.InvariantCulture), DateTime.Now.Second.ToString(CultureInfo.InvariantCulture));
            // The pattern is EngineModel_UnitID_date_time; for example model "M1", unit 7 and
            // 2024-1-5 9:03:07 give "M1_7_202415_9.3.7".
            exportedFileName = string.Format("{0}_{1}_{2}_{3}", DeviceInfo.EngineModel.Trim(), DeviceInfo.UnitID, date, time);
            return exportedFileName;
        }

        /// <summary>
        /// Renders the reports.
        /// </summary>
        /// <param name="result">The value that is set when the user cancels the save dialog box.</param>
        /// <param name="filterIndex">The export file format index that was selected by the user.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Returns the name of the file that was rendered.</returns>
        string RenderReports(bool? result, int filterIndex, string fileName)
        {
            // Only an explicit true renders; false or null from a cancelled dialog returns an
            // empty string.
            if (result == true)
            {
                // Set only by the XML choice; all other choices render through C1Report.
                bool renderXMLFile = false;
                // PDF is the starting value, so an unknown index still renders as PDF.
                FileFormatEnum format = FileFormatEnum.PDF;

                // The filter index is 1-based and follows the order of the dialog filter: PDF,
                // Excel, Text, XML. Any other index falls back to PDF.
                switch (filterIndex)
                {
                    // Index 1 matches the first filter entry, PDF.
                    case 1:
                        format = FileFormatEnum.PDF;
                        break;
                    // Index 2 matches "Excel Workbook" with the .xls pattern.
                    case 2:
                        format = FileFormatEnum.Excel;
                        break;
                    // Index 3 is the plain text export.
                    case 3:
                        format = FileFormatEnum.Text;
                        break;
                    case 4:
                        // XML export bypasses C1Report and writes the trip values directly, so the
                        // format value set above is ignored for this choice.
                        renderXMLFile = true;
                        break;
                    // Includes 0, which ExportTripData never passes but which the dialog can
                    // report if no filter applies.
                    default:
                        format = FileFormatEnum.PDF;
                        break;
                }

                // XML bypasses the C1Report renderer entirely and reads the trip dictionary
                // directly.
                if (renderXMLFile)
                {
                    // The XML file holds device information and the trip parameter list, not the
                    // report layout.
                    RenderToXMLFile(fileName);
                }
                else
                {
                    // Writes the document most recently laid out by a Format method; the layout
                    // and data of that report are what end up in the file.
                    this.ReportDocument.RenderToFile(fileName, format);
                }

                // The chosen path is returned so the caller can report where the file went.
                return fileName;
            }

            // An empty string tells the caller nothing was written.
            return string.Empty;
        }

        /// <summary>
        /// Exports the trip data.
        /// </summary>
        /// <param name="folder">The folder where the trip data will be saved.</param>
        /// <param name="reportFormat">The export format.</param>
        /// <returns>Returns the filename where the trip data was saved.</returns>
        public string ExportTripData(string folder, string reportFormat)
        {
            // Every switch branch below assigns both variables, so these starting values never
            // reach RenderReports.
            int filterIndex = 0;
            string fileExtension = "PDF";

            // Format names are matched exactly and case-sensitively; unknown names export as PDF.
            switch (reportFormat)
            {
                // Matched with the switch's ordinal, case-sensitive string comparison; "pdf" in
                // lower case falls to the default branch, which also picks PDF.
                case "PDF":
                    filterIndex = 1;
                    fileExtension = ".pdf";
                    break;

                // Maps to filter index 2 so RenderReports picks the Excel format.
                case "Excel":
                    filterIndex = 2;
                    fileExtension = ".xls";
                    break;

                // Maps to filter index 3, the text format.
                case "Text":
                    filterIndex = 3;
                    fileExtension = ".txt";
                    break;

                // Maps to index 4, which makes RenderReports write the XML file itself.
                case "XML":
                    filterIndex = 4;
                    fileExtension = ".xml";
                    break;

                default:
                    filterIndex = 1;
                    fileExtension = ".pdf";
                    break;
            }

            // Both handlers below log and rethrow, so a failed export still reaches the caller as
            // an exception.
            try
            {
                // The folder is joined with a backslash, so a folder that already ends in one
                // produces a doubled separator.
                string fileName = folder + "\\" + GetExportedFileName() + fileExtension;

                // Passing true stands for a confirmed save, so this path always writes; no dialog
                // is shown.
                return RenderReports(true, filterIndex, fileName);
            }
            catch (IOException ex)
            {
                // The message names ExportTripData so log entries from this path can be told apart
                // from ExportReport's.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "ReportManager->ExportTripData()->Export trip report caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "ReportManager->ExportTripData()->Export trip report caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Renders the formated trip information to an xml file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void RenderToXMLFile(string fileName)
        {
            // The document is built in memory: root element first, then DeviceInfo, then the
            // parameter list, before anything is written.
            var document = new XDocument();
            document.Add(new XElement("EngineTripReport"));
            // The device element comes first under the root, so readers find it before the
            // parameter entries.
            document.Root.Add(GenerateDeviceInfoElement());
            document.Root.Add(GenerateTripParameterElements());
            // XDocument.Save creates or overwrites the file at the given path.
            document.Save(fileName);
        }

        /// <summary>
        /// Generates the trip parameter's element to write to the xml file.
        /// </summary>
        /// <returns>An XElement that contains the trip information.</returns>
        private XElement GenerateTripParameterElements()
        {
            string stringFormat = string.Empty;

            // One TripInfo child per parameter is added to this container.
            XElement tripInfoParameters = new XElement("TripInfoParameters");

            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            // Initialised only so the variable has a value; each loop pass overwrites it through
            // the out parameter.
            TripValue tripValue = new TripValue();

            // The walk is over the converted dictionary, so values carry the unit conversions made
            // in the constructor.
            foreach (KeyValuePair<SystemName, TripStructure> item in m_tripDictionary)
            {
                // PIDPerUnit is left out of the XML parameter list.
                if (item.Value.SystemNameId != SystemName.PIDPerUnit)
                {
                    // Each parameter's name, value and unit come from the calculator, the same
                    // source the auto export uses.
                    m_TripCalculator.GetTripValue(m_tripDictionary, item.Key, m_gasEngine, m_isCore2Module, out tripValue);

                    XElement tripParameter;

                    // Same test as the auto export table: Minutes or Seconds units, or a key name
                    // containing "Time", select the raw stored value.
                    if (item.Value.Units == Unit.Minutes || item.Value.Units == Unit.Seconds || item.Key.ToString().Contains("Time"))
                    {
                        // Precision 1 gives "F1", so a stored 12.25 is written as "12.3"; rounding
                        // follows double.ToString.
                        stringFormat = "F" + item.Value.Precision.ToString();

                        // Attributes are Name, Value and Unit; here Unit is the Units enum written
                        // through its ToString.
                        tripParameter = new XElement(
                            "TripInfo",
                            new XAttribute("Name", tripValue.Name),
                            new XAttribute("Value", item.Value.Value.ToString(stringFormat)),
                            new XAttribute("Unit", item.Value.Units));
                    }
                    else
                    {
                        // Non-time parameters use the calculator's formatted text for both value
                        // and unit.
                        tripParameter = new XElement(
                            "TripInfo",
                            new XAttribute("Name", tripValue.Name),
                            new XAttribute("Value", tripValue.Value),
                            new XAttribute("Unit", tripValue.Unit));
                    }

                    // Entries keep the dictionary's enumeration order.
                    tripInfoParameters.Add(tripParameter);
                }
            }

            return tripInfoParameters;
        }

        /// <summary>
        /// Generates the device info element to write to the xml file.
        /// </summary>
        /// <returns>An XElement containg the device information.</returns>
        private XElement GenerateDeviceInfoElement()
        {
            // Created before the try, so it exists even when filling it fails.
            XElement deviceInfo = new XElement("DeviceInfo");

            try
            {
                // Only the customer name and unit id are cleaned below; the other device values
                // are written unchanged.
                string customerName = DeviceInfo.CustomerName;
                string unitId = DeviceInfo.UnitID.ToString();

                //// Removes the characters that are not allowed in xml.
                var regexString = @"[^\x09\x0A\x0D\x20-\uD7FF\uE000-\uFFFD\u10000-\u10FFFF]";
                // Regex.Replace removes every match, so a name containing a control character such
                // as \x01 loses just that character.
                customerName = Regex.Replace(customerName, regexString, string.Empty);
                // The unit id is converted to a string first so the same cleaning can be applied
                // to it.
                unitId = Regex.Replace(unitId, regexString, string.Empty);

                // XAttribute throws ArgumentNullException for a null value, so any null device
                // value ends in the catch below and the element is dropped.
                deviceInfo.Add(new XAttribute("EngineModel", DeviceInfo.EngineModel),
                               new XAttribute("EngineSerialNumber", DeviceInfo.EngineSerialNumber.ToString()),
                               new XAttribute("BootPhase", DeviceInfo.BootLoaderVersion.ToString()),
                               new XAttribute("ApplicationID", DeviceInfo.ApplicationId.ToString()),
                               new XAttribute("ModuleID", DeviceInfo.EcmId),
                               new XAttribute("ECMCode", DeviceInfo.EcmCode),
                               new XAttribute("SoftwarePhase", DeviceInfo.CalibrationVersion),
                               new XAttribute("UnitNumber", unitId),
                               new XAttribute("CustomerName", customerName),
                               new XAttribute("ReportDate", ReportDate.ToString()),
                               new XAttribute("PowerSpecVersion", m_tripInfo.VersionNumber));

                // Returned only when every attribute was added.
                return deviceInfo;
            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace; unlike the export methods, it is not
                // rethrown.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GenerateDeviceInfoElement(): encoutered an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }

            // On failure null is returned and logged; XContainer.Add ignores null, so the XML is
            // still written without a DeviceInfo element.
            return null;
        }

        /// <summary>
        /// Gets the chart's data series.
        /// </summary>
        /// <param name="column">The chart column to print.</param>
        /// <param name="recordNumber">The chart row.</param>
        /// <returns>The data series that will be printed on the chart.</returns>
        public DataSeries GetDataSeries(TripDataSeriesColumns column, int recordNumber)
        {
            // Only the row index is checked; column comes from an enum and indexes the first
            // dimension directly.
            if ((recordNumber < 0) || (recordNumber >= TRIP_ROW_COUNT))
            {
                // The message is empty and only the parameter name is given, so the exception text
                // carries just "recordNumber".
                throw new ArgumentException(string.Empty, "recordNumber");
            }

            // The enum value is cast to the first array index; the array is only allocated by
            // FormatAsOperatingReport, so calling this earlier meets a null array.
            return m_dataSeries[(int)column, recordNumber];
        }

        /// <summary>
        /// Renders a copy of the chart image.
        /// </summary>
        /// <param name="chart">The chart.</param>
        /// <param name="chartType">Which chart to render.</param>
        /// <param name="recordNumber">The chart row.</param>
        public void RenderChartImage(C1Chart chart, TripCharts chartType, int recordNumber)
        {
            // The chart image is stored by chart type and row. It is read back in
            // ReportDocument_StartSection when GroupHeader1 prints, so every chart must be
            // rendered before the operating report is formatted.
            m_chartImages[(int)chartType, recordNumber] = FormatChart(chart);
        }

        /// <summary>
        /// Formats the chart and returns and image.
        /// </summary>
        /// <param name="chart">The chart.</param>
        /// <returns>Returns an image of the formatted chart.</returns>
        System.Drawing.Image FormatChart(C1Chart chart)
        {
            // The chart is captured at a fixed 650 device-independent units wide and at its
            // current height. At 300 dpi against the 96 dpi screen that is 650 * 300 / 96 = 2031
            // pixels wide.
            Rect bounds = new Rect(0, 0, 650, chart.ActualHeight);
            // 300 dpi is a print resolution; the bitmap gets more pixels than the on-screen chart
            // for the same layout size.
            double dpiX = 300;
            double dpiY = 300;
            // WPF measures in device-independent units at 96 per inch, so multiplying by dpi / 96
            // converts units to pixels.
            const double screenDpi = 96;

            // The cast truncates; a chart 300 units tall gives 300 * 300 / 96 = 937.5, which
            // becomes 937 pixels.
            RenderTargetBitmap renderTarget =
              new RenderTargetBitmap(
                (int)(bounds.Width * dpiX / screenDpi),
                (int)(bounds.Height * dpiY / screenDpi),
                dpiX,
                dpiY,
                PixelFormats.Pbgra32);

            // A DrawingVisual is a light container; the chart is drawn into it instead of
            // rendering the chart control directly.
            DrawingVisual visual = new DrawingVisual();

            using (DrawingContext dc = visual.RenderOpen())
            {
                // A VisualBrush paints the live chart into the drawing, so the chart must be laid
                // out (ActualHeight > 0) before this call or the bitmap has zero height.
                VisualBrush brush = new VisualBrush(chart);
                // The rectangle starts at 0,0 with the bounds size, so the 650-unit width
                // stretches or crops the chart to that width.
                dc.DrawRectangle(brush, null, new Rect(new System.Windows.Point(), bounds.Size));
            }

            // Rasterises the visual into the bitmap at the chosen dpi.
            renderTarget.Render(visual);

            // The WPF bitmap is encoded to PNG so it can be read back as a System.Drawing image,
            // the type the C1Report picture fields take.
            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            // A single frame holds the whole chart.
            pngEncoder.Frames.Add(BitmapFrame.Create(renderTarget));

            //// The stream stays open because the image needs it for its lifetime.
            MemoryStream stream = new MemoryStream();
            pngEncoder.Save(stream);
            // Rewinds to the start so Image.FromStream reads the PNG from its first byte.
            stream.Seek(0, SeekOrigin.Begin);

            // Image.FromStream requires its stream to stay open for the lifetime of the image,
            // which is why the MemoryStream is not disposed here.
            return System.Drawing.Image.FromStream(stream);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FormatTripReport"/> class.
        /// </summary>
        /// <param name="tripInfo">The trip information.</param>
        public FormatTripReport(Trip tripInfo)
            : base()
        {
            // Marks the report as trip data for the base report class.
            ReportType = TypesOfEngineData.Trip;

            // Used only for the auto export title in this class.
            m_resourceManager = ReportManager.Instance.ResourceFile;
            // One calculator per report serves every summary, XML and auto export lookup.
            m_TripCalculator = new TripDataCalculator();

            // Serves as the out target of the presence checks near the end of the constructor.
            TripStructure structure = new TripStructure();

            // The trip is kept for its report date, version string and device information used by
            // the report builders.
            m_tripInfo = tripInfo;
            // The version string must parse as a Version, such as "5.3", or the constructor
            // throws. It later gates the engine-speed-at-vehicle-speed rows in the detail report.
            m_TripVersion = new Version(m_tripInfo.VersionNumber);

            // These product ids mark a gas engine, which switches fuel figures to the T-prefixed
            // gas parameters and the fuel unit labels to lb/kg.
            if (tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BCM", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BGH", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BIX", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BIY", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", StringComparison.OrdinalIgnoreCase))
            {
                // m_gasEngine keeps its default false when the product id matches none of these.
                m_gasEngine = true;
            }

            // For these ECM ids the aftertreatment (AFT) rows are hidden; every other ECM shows
            // them.
            if (m_tripInfo.BinaryTripData.DeviceInformation.EcmId == 17742 ||
                m_tripInfo.BinaryTripData.DeviceInformation.EcmId == 17716 ||
                m_tripInfo.BinaryTripData.DeviceInformation.EcmId == 17718 ||
                m_tripInfo.BinaryTripData.DeviceInformation.EcmId == 21586)
            {
                // The AFT flag removes aftertreatment rows from the summary, totals and one-page
                // counts.
                m_showAFTParams = false;
            }
            else
            {
                m_showAFTParams = true;
            }

            // Keys are SystemName values, so each parameter can be stored at most once.
            m_tripDictionary = new Dictionary<SystemName, TripStructure>();
            // Only this ECM id is treated as CORE2, which controls unit conversion direction here
            // and in TripDataCalculator.GetTripValue.
            m_isCore2Module = (m_tripInfo.BinaryTripData.DeviceInformation.EcmId == 22616);

            // Parameters are visited in the order the binary trip data lists them, which decides
            // which duplicate is kept.
            foreach (TripStructure structure1 in m_tripInfo.BinaryTripData.TripParameters)
            {
                // TripStructure is copied into temp so the unit conversion below changes only the
                // stored copy. The dictionary keys still come from structure1.
                TripStructure temp = structure1; // Copying to a temparory object and using it to avoid modifying the property getter object.

                // CORE2 modules supply metric values and are converted to English when English
                // display is selected; other modules supply English values and are converted to
                // metric when metric is selected. Seconds are always converted and relabelled as
                // Minutes, whatever the display setting.
                if (m_isCore2Module)
                {
                    // Conversion runs when English display is on or the unit is Seconds; for
                    // example metric display with a distance leaves the stored metric value
                    // unchanged.
                    if (ReportManager.Instance.DisplayEnglishUnits
                        || structure1.Units == Unit.Seconds)
                    {
                        // Only the converted Value is kept; the returned unit label is ignored, so
                        // temp.Units still names the source unit except for Seconds.
                        temp.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(structure1.Units, structure1.Value).Value;
                        if (structure1.Units == Unit.Seconds)
                        {
                            // Relabelling makes the stored unit match the converted value, which
                            // the report builders then treat as minutes.
                            temp.Units = Unit.Minutes;
                        }
                    }
                }
                else if (!m_isCore2Module)
                {
                    // Runs when metric display is selected or the unit is Seconds; English display
                    // leaves other values as the module supplied them.
                    if (!ReportManager.Instance.DisplayEnglishUnits
                        || structure1.Units == Unit.Seconds)
                    {
                        // Mirrors the CORE2 branch in the other direction, English to metric.
                        temp.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(structure1.Units, structure1.Value).Value;
                        if (structure1.Units == Unit.Seconds)
                        {
                            temp.Units = Unit.Minutes;
                        }
                    }
                }

                // The add is wrapped so one bad parameter does not stop the remaining ones from
                // being stored.
                try
                {
                    // Dictionary.Add throws on a duplicate SystemNameId; the empty catch keeps the
                    // first occurrence and drops later ones.
                    m_tripDictionary.Add(structure1.SystemNameId, temp);
                }
                catch 
                {
                    //// For duplication or any odd exception, we don't add record internally, instead we just ignore
                }
            }

            // The optional ADEPT, predictive cruise and STIdleTime rows are shown only when their
            // marker parameter exists in the trip data. The value found is not used; only its
            // presence matters.
            if (m_tripDictionary.TryGetValue(SystemName.ADEPTApplied1, out structure))
            {
                // Presence alone is tested; the returned structure is left unused.
                m_isADEPT = true;
            }

            // Same presence test, for the predictive cruise marker.
            if (m_tripDictionary.TryGetValue(SystemName.PredictiveCCHours1, out structure))
            {
                m_isPredictiveCC = true;
            }

            // Same presence test; this flag is read only by the summary table.
            if (m_tripDictionary.TryGetValue(SystemName.STIdleTime, out structure))
            {
                m_isSmartTorque2 = true;
            }

            // GetExportedFileName and GenerateDeviceInfoElement read DeviceInfo, and the XML
            // ReportDate attribute reads ReportDate, so both are set before any export can run.
            DeviceInfo = m_tripInfo.BinaryTripData.DeviceInformation;
            // The extract date is used here, while the header and footer use the trip's
            // ReportDate.
            ReportDate = m_tripInfo.ExtractDate;
        }
        #endregion

        /// <summary>
        /// Create trip chart values.
        /// </summary>
        private void CreateChartDataSeries()
        {
            // Read but the chart labels below use no unit text from it.
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;
            string distUnits = string.Empty;
            string postfix;

            // labels holds the distance slice names and literalOperator the matching percentage
            // strings; the two collections stay aligned by index.
            Collection<string> labels = new Collection<string>();
            Collection<string> literalOperator = new Collection<string>();

            //// Percentage of distance by operating mode.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.DriveDistance, (int)SystemName.TDistance);
            // Two decimals are used for every distance slice.
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            // The label text comes from the localization resources, so slices are named in the
            // user's language.
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblDrive"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.CruiseDistance, (int)SystemName.TDistance);
            // Cruise distance as a share of the whole trip distance.
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblCruise"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TopGearDistance, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblTop_Gear"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.GearDownDistance, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblGear_Down"));

            // Accelerator kickdown distance shares the same trip distance denominator.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.AccelPedalKickdownDistance, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblMax_Accelerator_Speed"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PTODistance, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblPTO_Moving"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.CoastTimeDistance, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblCoast"));

            // The two overspeed slices each get their own label and percentage.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.OverSpeedDistance1, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed1"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.OverSpeedDistance2, (int)SystemName.TDistance);
            literalOperator.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            labels.Add(CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed2"));

            //// Percentage of fuel by operating mode.
            Collection<string> factoredOperator = new Collection<string>();
            Collection<string> values = new Collection<string>();

            // Gas engines read the T-prefixed fuel parameters and the gas fuel total; others read
            // the diesel names against TotalFuelUsed.
            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForDrive, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.FuelUsedForDrive, (int)SystemName.TotalFuelUsed);
            }

            // For example 40 fuel for drive against 200 total gives 20.00.
            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblDrive"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForCruise, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.CruiseFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblCruise"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForTopGear, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TopGearFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblTop_Gear"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForGearDown, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.GearDownFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblGear_Down"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForAccelPedalKickdown, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.MaxAccelPedalKickdownFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblMax_Accelerator_Speed"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForPTO, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PTOFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblPTO_Moving"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForCoast, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.CoastFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblCoast"));

            // Idle fuel appears in the fuel chart, while the distance chart has no idle slice.
            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TIdleFuelUsed, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.IdleFuelUsed, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblIdle"));

            if (m_gasEngine)
            {
                // Both fuel branches keep the gas parameter and its total paired, so every slice
                // shares one denominator.
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForHighSpeedC2, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.HighSpeedCruise, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed1"));

            if (m_gasEngine)
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TFuelUsedForHighVehicleSpeed2, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.HighVehicleSpeed2, (int)SystemName.TotalFuelUsed);
            }

            values.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2));
            factoredOperator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed2"));

            //// Percentage of time by operating mode.
            Collection<string> literalDenominator = new Collection<string>();
            Collection<string> factoredDenominators = new Collection<string>();

            // For example drive time 3 hours against total 4 gives 75.0.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.DriveTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblDrive"));

            // Cruise percent is taken against drive time, unlike the other modes, which use total
            // time.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.CruiseTime, (int)SystemName.DriveTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblCruise"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TopGearTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblTop_Gear"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.GearDownTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblGear_Down"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.AccelPedalKickdownTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblMax_Accelerator_Speed"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PTOTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblPTO_Moving"));

            // Coast time is taken against total time, as in the detail table. For example, coast
            // 30 against total 60 gives 100 * 30 / 60 = 50.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.TTotalCoastTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblCoast"));

            // Idle time is included here, as in the fuel chart.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.IdleTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblIdle"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.HighSpeedCruiseTime, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed1"));

            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.HighVehicleSpeedTime2, (int)SystemName.TotalTime);
            factoredDenominators.Add(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1));
            literalDenominator.Add(CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed2"));

            // All three rows share the same label and value collections, so every row's charts
            // show identical data. distUnits is never set, so each series label ends in " ()".
            for (int i = 0; i < TRIP_ROW_COUNT; i++)
            {
                // The label is set in an object initializer when each series is created.
                m_dataSeries[(int)TripDataSeriesColumns.Distance, i] = new DataSeries
                                                                           {
                                                                               Label = CommonViewModel.GetLocalizedContent("SystemName_TDistance") + " (" + distUnits + ")"
                                                                           };
                m_dataSeries[(int)TripDataSeriesColumns.Time, i] = new DataSeries
                                                                       {
                                                                           Label = CommonViewModel.GetLocalizedContent("Report_TripLblTime") + " (" + distUnits + ")"
                                                                       };
                m_dataSeries[(int)TripDataSeriesColumns.Fuel, i] = new DataSeries
                                                                       {
                                                                           Label = CommonViewModel.GetLocalizedContent("Report_TripLblFuel") + " (" + distUnits + ")"
                                                                       };

                // The capacity matches the number of slices; the values themselves come from
                // ValuesSource below.
                m_dataSeries[(int)TripDataSeriesColumns.Distance, i].Values = new DoubleCollection(labels.Count);
                m_dataSeries[(int)TripDataSeriesColumns.Time, i].Values = new DoubleCollection(literalDenominator.Count);
                m_dataSeries[(int)TripDataSeriesColumns.Fuel, i].Values = new DoubleCollection(factoredOperator.Count);

                // All three charts are pie charts, each slice being one operating mode.
                m_dataSeries[(int)TripDataSeriesColumns.Distance, i].ChartType = C1.WPF.C1Chart.ChartType.Pie;
                m_dataSeries[(int)TripDataSeriesColumns.Time, i].ChartType = C1.WPF.C1Chart.ChartType.Pie;
                m_dataSeries[(int)TripDataSeriesColumns.Fuel, i].ChartType = C1.WPF.C1Chart.ChartType.Pie;

                // Labels and values are bound as two parallel collections, so slice i takes name i
                // and value i.
                m_dataSeries[(int)TripDataSeriesColumns.Distance, i].ItemsSource = labels;
                m_dataSeries[(int)TripDataSeriesColumns.Distance, i].ValuesSource = literalOperator;

                // The fuel chart pairs fuel slice names with fuel percentages.
                m_dataSeries[(int)TripDataSeriesColumns.Fuel, i].ItemsSource = factoredOperator;
                m_dataSeries[(int)TripDataSeriesColumns.Fuel, i].ValuesSource = values;

                // The time chart pairs time slice names with the time percentages.
                m_dataSeries[(int)TripDataSeriesColumns.Time, i].ItemsSource = literalDenominator;
                m_dataSeries[(int)TripDataSeriesColumns.Time, i].ValuesSource = factoredDenominators;
            }
        }

        #region Format Trip Report
        /// <summary>
        /// Formats the report as a trip summary report.
        /// </summary>
        public void FormatAsSummaryReport()
        {
            // The title is localized before the layout is built.
            Title = CommonViewModel.GetLocalizedContent("Report_TripTitleEngine_Trip_Summary_Report");
            // Summary format leaves ReportDocument_StartSection unattached, because CreateReport
            // does not subscribe it.
            m_reportFormat = ReportTypeFormats.Summary;
            // Builds, binds and renders the summary in one call.
            CreateReport();
        }

        /// <summary>
        /// Formats the report as a trip detail report.
        /// </summary>
        public void FormatAsDetailReport()
        {
            // Detail report title from the localization resources.
            Title = CommonViewModel.GetLocalizedContent("Report_TripTitleEngine_Trip_Detail_Report");
            // The Details format is one of the formats whose detail rows StartSection reshapes
            // while printing.
            m_reportFormat = ReportTypeFormats.Details;
            // CreateDetailReport also subscribes ReportDocument_StartSection before rendering.
            CreateDetailReport();
        }

        /// <summary>
        /// Formats the report as a trip operating mode report.
        /// </summary>
        public void FormatAsOperatingReport()
        {
            // The title is set here, while the layout waits for FormatOperatingReport.
            Title = CommonViewModel.GetLocalizedContent("Report_TripTitleEngine_Trip_Operating_Mode_Report");
            // Tested in StartSection so the operating report's detail rows get the detail styling.
            m_reportFormat = ReportTypeFormats.Operating;
            // The arrays are sized chart-by-column, and this must run before RenderChartImage or
            // GetDataSeries is called. The data series are built here while the report itself is
            // formatted later by FormatOperatingReport, once the chart images exist.
            m_dataSeries = new DataSeries[TRIP_CHART_COUNT, TRIP_COLUMN_COUNT];
            // One image slot per chart and column; slots not filled by RenderChartImage stay null.
            m_chartImages = new System.Drawing.Image[TRIP_CHART_COUNT, TRIP_COLUMN_COUNT];
            // Fills every slot of m_dataSeries with three pie series per row.
            CreateChartDataSeries();
        }

        /// <summary>
        /// Formats the operating mode report.
        /// </summary>
        public void FormatOperatingReport()
        {
            // Call only after FormatAsOperatingReport and after RenderChartImage has stored an
            // image at row 0 for each chart, because the layout sizes chart fields from
            // m_chartImages[i, 0].
            CreateOperatingChartReport();
        }

        /// <summary>
        /// Creates the operating chart report.
        /// </summary>
        private void CreateOperatingChartReport()
        {
            // BeginInit and EndInit bracket the layout changes made to the document below.
            this.ReportDocument.BeginInit();
            this.GenerateHeader(m_tripInfo.ReportDate);
            this.GenerateFooter(m_tripInfo.ReportDate, m_tripInfo.VersionNumber);
            // Summary rows followed by the detail rows, through the same table builders the detail
            // report uses.
            var data = this.CreateOperatingTripSummaryDataSource();
            // The data source must be set before the groups so their field names resolve against
            // its columns.
            this.ReportDocument.DataSource.Recordset = data;
            // Grouping by RecordNumber drives one GroupHeader1 printing per chart group; the
            // header carries the charts and forces a page break after each one.
            this.ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            // The second group becomes GroupHeader2, the category header configured further down.
            this.ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);

            Section section = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            // The tall header reserves room for the copied header fields, the section heading and
            // the three charts.
            section.Height = 10800;
            section.Visible = true;
            // Not repeated, so a chart page's header prints once, not again at the top of a
            // continuation page.
            section.Repeat = false;
            section.ForcePageBreak = ForcePageBreakEnum.After;

            // The report header fields are moved into the group header, and the report header is
            // hidden, so the header content repeats on each chart page.
            foreach (Field field in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
            {
                // Each field object is added to the group header, so the same header content
                // prints with every chart group.
                section.Fields.Add(field);
            }

            // Hiding the report header prevents the copied fields from printing twice on the first
            // page.
            ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

            //// Carry constant fields over from report header (via graph definition usercontrol)...
            Field fieldTrend = section.Fields[0];

            //// display charts identified Drive, Cruise, Top, Gear Down, Max Accel, PTO , Coast, Over Speed, Over Speed2
            float top = 3088f;
            // Indexes the width arrays for the section heading and later for each column.
            int j = 0;
            string[] labels;
            // Extra gap added after the first chart only.
            int chartTopSpace = 3000;

            // The first heading spans the full width and the rest are zero wide, so only one dark
            // red bar shows.
            int[] sectionHeaderWidths = new int[5] { (int)ReportDocument.Layout.Width, (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width) };
            // Column widths add up to 31% + 13% + 16% + 26.8% + 18% = 104.8% of the layout width.
            int[] detailWidths = new int[5] { (int)(0.31 * ReportDocument.Layout.Width), (int)(0.13 * ReportDocument.Layout.Width), (int)(0.16 * ReportDocument.Layout.Width), (int)(0.268 * ReportDocument.Layout.Width), (int)(0.18 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] detailAligns = new FieldAlignEnum[5] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            Rectangle headingRect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            headingRect.Y = GROUP_HEADER_HALF_HEIGHT;
            ReportDocument.Font = Font12;

            // The section heading shows the localized operating mode graphs title.
            fieldTrend = section.Fields.Add("Hdr", CommonViewModel.GetLocalizedContent("Report_TripLblOperating_Mode_Graphs"), headingRect);
            // j is 0 here, so the heading takes the full layout width.
            fieldTrend.Width = sectionHeaderWidths[j];
            fieldTrend.Calculated = true;
            fieldTrend.ForeColor = Colors.White;
            fieldTrend.BorderColor = Colors.DarkRed;
            fieldTrend.BackColor = Colors.DarkRed;
            fieldTrend.MarginLeft = 50d;
            fieldTrend.Align = FieldAlignEnum.LeftMiddle;
            // Placed at the current top so the charts start below it.
            fieldTrend.Location = new System.Drawing.PointF(0, top);

            // The first label field will take this index; for example with 12 fields present,
            // Label0 becomes field 12 and Chart0 field 13.
            m_firstChartFieldIndex = section.Fields.Count;

            // Chart labels are created with the 10 point font.
            this.ReportDocument.Font = Font10;
            
            // One title per chart, in the same order as the chart index i: distance, time, fuel.
            labels = new string[3] 
                { 
                    CommonViewModel.GetLocalizedContent("Report_TripLblPercentage_Distance_by_Operating_Mode"),
                    CommonViewModel.GetLocalizedContent("Report_TripLblPercentage_Time_by_Operating_Mode"), 
                    CommonViewModel.GetLocalizedContent("Report_TripLblPercentage_Fuel_by_Operating_Mode")
                };

            //// Space between graph titles.
            top += 650;
            // Adds a label field and then a picture field for each chart, so label and chart
            // alternate in the field list.
            for (int i = 0; i < TRIP_CHART_COUNT; ++i)
            {
                // The label is 3000 wide and 260 tall at the current top.
                section.Fields.Add("Label" + i.ToString(), labels[i], 0, top, 3000, 260);

                // The chart starts right below its label.
                top += 260;
                fieldTrend = new Field();
                fieldTrend.Name = string.Format("Chart{0}", i);
                // Stretch makes the bitmap fill the field rectangle whatever its pixel size.
                fieldTrend.PictureScale = PictureScaleEnum.Stretch;
                fieldTrend.MarginBottom = 43.2;  // Leave some space between charts.
                // The field is placed at the running top; X stays at 0.
                fieldTrend.Location = new System.Drawing.PointF(0, top);
                // The chart field is sized at 4.8 times the bitmap pixel size. m_chartImages[i, 0]
                // must already be rendered, or this throws NullReferenceException.
                fieldTrend.Size = new System.Drawing.SizeF(m_chartImages[i, 0].Size.Width * 4.8f, m_chartImages[i, 0].Size.Height * 4.8f);

                section.Fields.Add(fieldTrend);

                // Only the first chart is followed by the extra 3000-unit gap before the next
                // label.
                if (i == 0)
                {
                    // For example a chart 4497.6 units tall placed at 3998 moves top to 3998 +
                    // 4497.6 + 3000 = 11495.6.
                    top += (fieldTrend.Size.Height + chartTopSpace);
                }
                else
                {
                    // Later charts follow directly after the previous one.
                    top += (fieldTrend.Size.Height);
                }
            }

            //// Category header
            Section headerSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            // The category header has the same 648 height as the heading sections of the other
            // reports.
            headerSection.Height = 648;
            headerSection.Visible = true;
            // Not repeated on later pages within the same category.
            headerSection.Repeat = false;

            // Add a 43 pixel height white space for margin strip between page section contents and navigation title strip.
            Field whiteSpaceBandField = headerSection.Fields.Add("whiteSpace", "", new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));
            whiteSpaceBandField.BackColor = Colors.White;
            whiteSpaceBandField.BorderColor = Colors.White;

            // Font set for the fields that follow.
            ReportDocument.Font = this.Font12;

            // One detail row prints for each data row.
            Section pageSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            // 300 units tall before any field growth.
            pageSection.Height = 300;
            pageSection.Visible = true;

            // Collects print-time fragments; every column here is a string, so no fragment is
            // added.
            string onprintScript = "";
            string formatTemplate = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n"; // Used to reverse highlighted field
            string fieldName;
            bool showHeading;
            // Reused for each column's heading and detail field, shifted right after each one.
            Rectangle headerColumnSettings = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            // The walk follows table column order: Category, Description, Value1 to Value4.
            foreach (DataColumn col in data.Table.Columns)
            {
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    //// Add headings
                    if (string.CompareOrdinal(col.ColumnName, "Description") == 0)
                    {
                        fieldName = "Category";
                        showHeading = true;
                    }
                    else
                    {
                        fieldName = string.Empty;
                        showHeading = false;
                    }

                    // Headings sit in the lower part of the category header.
                    headerColumnSettings.Y = GROUP_HEADER_HALF_HEIGHT;
                    headerColumnSettings.Height = (int)(headerSection.Height) - GROUP_HEADER_HALF_HEIGHT;

                    // Headings in this report use the 12 point font.
                    this.ReportDocument.Font = Font12;
                    Field headingField = headerSection.Fields.Add(col.ColumnName + "Hdr", fieldName, headerColumnSettings);
                    // Widths come from the full-width-first array, so only the Description heading
                    // shows as a bar.
                    headingField.Width = sectionHeaderWidths[j];
                    headingField.Calculated = showHeading;
                    headingField.ForeColor = Colors.White;
                    headingField.BorderColor = Colors.DarkRed;
                    headingField.BackColor = Colors.DarkRed;
                    headingField.MarginLeft = 50d;
                    headingField.Align = FieldAlignEnum.LeftMiddle;

                    //// Add data
                    headerColumnSettings.Y = 0;
                    headerColumnSettings.Height = (int)(pageSection.Height);
                    // Detail fields take the 31/13/16/26.8/18 percent widths by position.
                    headerColumnSettings.Width = detailWidths[j];

                    // Detail values are added with the 11 point font.
                    this.ReportDocument.Font = Font11;
                    // j advances here, so the next heading and width read the next array entry.
                    fieldName = string.Format("fld{0}", j++);

                    Field detailField = pageSection.Fields.Add(fieldName, "[" + col.ColumnName + "]", headerColumnSettings);
                    detailField.Calculated = true;
                    // Unlike the summary layout, wrapping is off at build time; StartSection turns
                    // it on per row as rows print.
                    detailField.WordWrap = false;
                    detailField.CanShrink = true;
                    detailField.CanGrow = true;
                    // j was incremented above, so j - 1 is this column's index.
                    detailField.Align = detailAligns[j - 1];
                    detailField.MarginBottom = 43d;

                    if (col.DataType == typeof(double))
                    {
                        onprintScript += string.Format(formatTemplate, fieldName);
                    }

                    // Moves the rectangle right by this column's width, which places the next
                    // column.
                    headerColumnSettings.Offset(headerColumnSettings.Width, 0);
                }
            }

            // Empty for this string-only table.
            pageSection.OnPrint = onprintScript;
            // Ends the initialisation bracket opened at the top of the method.
            this.ReportDocument.EndInit();
            // The StartSection handler is attached after EndInit and before Render, so it sees
            // every section printed during this render.
            ReportDocument.StartSection += new ReportEventHandler(ReportDocument_StartSection);

            // Runs the render; the StartSection handler fires as each section prints.
            this.ReportDocument.Render();

            // Rendering can finish asynchronously; this polls every 100 ms so the caller gets a
            // fully rendered document back.
            while (this.ReportDocument.IsBusy)
            {
                // The calling thread sleeps, so a call from the UI thread blocks the UI until
                // rendering ends.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Creates the report.
        /// </summary>
        private void CreateReport()
        {
            // The summary report uses the standard header, not the one-page header.
            this.GenerateHeader(m_tripInfo.ReportDate);
            this.GenerateFooter(m_tripInfo.ReportDate, m_tripInfo.VersionNumber);
            // Returns rows of Category, Description, Value and Unit.
            var data = this.CreateSummaryDataSource();

            this.ReportDocument.DataSource.Recordset = data;
            // Rows keep their added order, so categories appear in the order the summary lists
            // were processed.
            this.ReportDocument.Groups.Add("CategoryGroup",
                "Category", SortEnum.NoSort);

            var section = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            section.Height = 648;
            section.Visible = true;
            // The category heading reprints at the top of each continuation page.
            section.Repeat = true;

            // Add a 43 pixel height white space for margin strip between page section contents and navigation title strip.                   
            Field whiteSpaceBandField = section.Fields.Add("whiteSpace", "", new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));
            whiteSpaceBandField.BackColor = Colors.White;
            whiteSpaceBandField.BorderColor = Colors.White;

            // Document font set before the detail fields are created.
            ReportDocument.Font = this.Font12;

            var pageSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            pageSection.Height = 300;
            pageSection.Visible = true;

            string onprintScript = "";
            string formatTemplate = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n"; // Used to reverse highlighted field
            string fieldName;
            bool showHeading;
            // Indexes the three width and alignment arrays per non-Category column.
            int i = 0;
            // The value column here is 10.5% wide, not 10% as in the auto export layout.
            int[] fieldWidths = new int[3] { (int)(0.74 * ReportDocument.Layout.Width), (int)(0.16 * ReportDocument.Layout.Width), (int)(0.105 * ReportDocument.Layout.Width) };
            // Left, centred and right alignment for Description, Value and Unit.
            FieldAlignEnum[] fieldAligns = new FieldAlignEnum[3] { FieldAlignEnum.LeftBottom, FieldAlignEnum.CenterBottom, FieldAlignEnum.RightBottom };
            Rectangle headingRect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            foreach (DataColumn col in data.Table.Columns)
            {
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    //// Add headings
                    if (string.CompareOrdinal(col.ColumnName, "Description") == 0)
                    {
                        fieldName = "Category";
                        showHeading = true;
                    }
                    else
                    {
                        fieldName = string.Empty;
                        showHeading = false;
                    }

                    // Heading bar in the lower part of the group header.
                    headingRect.Y = GROUP_HEADER_HALF_HEIGHT;
                    headingRect.Height = (int)(section.Height) - GROUP_HEADER_HALF_HEIGHT;
                    headingRect.Width = fieldWidths[i];
                    this.ReportDocument.Font = Font12;
                    // Heading named after the column plus "Hdr".
                    Field headingField = section.Fields.Add(col.ColumnName + "Hdr", fieldName, headingRect);
                    headingField.Calculated = showHeading;
                    headingField.ForeColor = Colors.White;
                    headingField.BorderColor = Colors.DarkRed;
                    headingField.BackColor = Colors.DarkRed;
                    headingField.MarginLeft = 50d;
                    headingField.Align = FieldAlignEnum.LeftMiddle;

                    //// Add data
                    headingRect.Y = 0;
                    headingRect.Height = (int)(pageSection.Height);
                    headingRect.Width = fieldWidths[i];
                    this.ReportDocument.Font = Font11;
                    // Produces fld0, fld1 and fld2 for the three shown columns.
                    fieldName = string.Format("fld{0}", i++);

                    // The bracketed column name prints each row's value.
                    Field detailField = pageSection.Fields.Add(fieldName, "[" + col.ColumnName + "]", headingRect);
                    detailField.Calculated = true;
                    detailField.WordWrap = true;
                    detailField.CanShrink = true;
                    detailField.CanGrow = true;
                    detailField.Align = fieldAligns[i - 1];
                    detailField.MarginBottom = 43d;
                    if (col.DataType == typeof(double))
                    {
                        onprintScript += string.Format(formatTemplate, fieldName);
                    }

                    headingRect.Offset(headingRect.Width, 0);
                }
            }

            // No handler is subscribed in this layout, so these settings are final.
            pageSection.OnPrint = onprintScript;
            // Renders with no wait on IsBusy.
            this.ReportDocument.Render();
        }

        /// <summary>
        /// Creates the detail report.
        /// </summary>
        private void CreateDetailReport()
        {
            // Standard header and footer, as in the summary report.
            this.GenerateHeader(m_tripInfo.ReportDate);
            this.GenerateFooter(m_tripInfo.ReportDate, m_tripInfo.VersionNumber);
            // Summary, detail, reward, count, maximum and totals rows in one view.
            var data = this.CreateDetailDataSource();

            this.ReportDocument.DataSource.Recordset = data;
            // Category values decide where each heading bar starts, because rows are not sorted.
            this.ReportDocument.Groups.Add("CategoryGroup",
                "Category", SortEnum.NoSort);

            var section = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            section.Height = 648;
            section.Visible = true;
            // Category heading repeats on continuation pages.
            section.Repeat = true;

            // Add a 43 pixel height white space for margin strip between page section contents and navigation title strip.
            Field whiteSpaceBandField = section.Fields.Add("whiteSpace", "", new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));
            whiteSpaceBandField.BackColor = Colors.White;
            whiteSpaceBandField.BorderColor = Colors.White;

            ReportDocument.Font = this.Font12;

            // Detail rows of the detail report.
            var pageSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            pageSection.Height = 300;
            pageSection.Visible = true;

            string onprintScript = "";
            string formatTemplate = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n"; // Used to reverse highlighted field
            string fieldName;
            bool showHeading;
            int i = 0;
            // Only the first heading, Description, is visible, at full width.
            int[] sectionHeaderWidths = new int[5] { (int)ReportDocument.Layout.Width, (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width) };
            // The five detail widths add up to 104.8% of the layout width.
            int[] detailFieldWidths = new int[5] { (int)(0.31 * ReportDocument.Layout.Width), (int)(0.13 * ReportDocument.Layout.Width), (int)(0.16 * ReportDocument.Layout.Width), (int)(0.268 * ReportDocument.Layout.Width), (int)(0.18 * ReportDocument.Layout.Width) };
            // Every detail column aligns left and to the bottom.
            FieldAlignEnum[] detailFieldAligns = new FieldAlignEnum[5] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            Rectangle headingRect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            foreach (DataColumn col in data.Table.Columns)
            {
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    //// Add headings
                    if (string.CompareOrdinal(col.ColumnName, "Description") == 0)
                    {
                        fieldName = "Category";
                        showHeading = true;
                    }
                    else
                    {
                        fieldName = string.Empty;
                        showHeading = false;
                    }

                    headingRect.Y = GROUP_HEADER_HALF_HEIGHT;
                    headingRect.Height = (int)(section.Height) - GROUP_HEADER_HALF_HEIGHT;
                    this.ReportDocument.Font = Font12;
                    Field headingField = section.Fields.Add(col.ColumnName + "Hdr", fieldName, headingRect);
                    // i is the column position, 0 to 4.
                    headingField.Width = sectionHeaderWidths[i];
                    headingField.Calculated = showHeading;
                    headingField.ForeColor = Colors.White;
                    headingField.BorderColor = Colors.DarkRed;
                    headingField.BackColor = Colors.DarkRed;
                    headingField.MarginLeft = 50d;
                    headingField.Align = FieldAlignEnum.LeftMiddle;

                    //// Add data
                    headingRect.Y = 0;
                    headingRect.Height = (int)(pageSection.Height);
                    // Detail widths taken by the same position.
                    headingRect.Width = detailFieldWidths[i];
                    this.ReportDocument.Font = Font11;
                    // fld0 to fld4 are created for the five shown columns.
                    fieldName = string.Format("fld{0}", i++);

                    Field detailField = pageSection.Fields.Add(fieldName, "[" + col.ColumnName + "]", headingRect);
                    detailField.Calculated = true;
                    // Wrapping is on here, unlike the operating layout.
                    detailField.WordWrap = true;
                    detailField.CanShrink = true;
                    detailField.CanGrow = true;
                    detailField.Align = detailFieldAligns[i - 1];
                    detailField.MarginBottom = 43d;
                    if (col.DataType == typeof(double))
                    {
                        onprintScript += string.Format(formatTemplate, fieldName);
                    }

                    headingRect.Offset(headingRect.Width, 0);
                }
            }

            // Empty script for this string-only table.
            pageSection.OnPrint = onprintScript;
            // The handler reshapes detail rows while they print; it is subscribed before Render so
            // it sees every section.
            ReportDocument.StartSection += new ReportEventHandler(ReportDocument_StartSection);
            // Renders the detail report.
            this.ReportDocument.Render();
        }
        #endregion

        #region ReportManager_PC StartSection
        /// <summary>
        /// Raised before a section is printed or displayed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Instance containing the event data.</param>
        void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            // Any exception inside, for example an index past a section's field count, is
            // swallowed by the empty catch at the end, and printing continues with the section
            // unchanged.
            try
            {
                // Every GroupHeader1 printing takes this branch, whatever the report format.
                if (e.Section == SectionTypeEnum.GroupHeader1)
                {
                    // Reused for each chart picture field.
                    Field field;

                    // Chart picture fields are located by their index after the section heading
                    // field. Each label field comes before its chart, so the chart for i sits at
                    // m_firstChartFieldIndex + 2*i + 1; chartIndex is incremented once per loop
                    // and i is added on top.
                    int chartIndex = m_firstChartFieldIndex;
                    // One pass per chart, three in all.
                    for (int i = 0; i < TRIP_CHART_COUNT; ++i)
                    {
                        ++chartIndex;
                        // Indexes into GroupHeader1's fields using the offset from
                        // m_firstChartFieldIndex.
                        field = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + chartIndex];

                        // m_groupHeaderSectionCount picks the chart-image column for the current
                        // printing of GroupHeader1. A missing image hides its field instead of
                        // showing an empty frame.
                        if (m_chartImages[i, m_groupHeaderSectionCount] != null)
                        {
                            // A new Bitmap copy is assigned each time, so each printed page gets
                            // its own picture object.
                            field.Picture = new Bitmap(m_chartImages[i, m_groupHeaderSectionCount]);
                        }
                        else
                        {
                            // A hidden field prints nothing.
                            field.Visible = false;
                        }
                    }

                    //// Keep track of the number of times the section is being printed.
                    m_groupHeaderSectionCount++;
                }
                else if (m_reportFormat == ReportTypeFormats.Details ||
                         m_reportFormat == ReportTypeFormats.Operating ||
                         m_reportFormat == ReportTypeFormats.OnePageReport)
                {
                    // In the one-page report the category header strip of GroupHeader2 is
                    // collapsed to zero height; in other reports its printings are only counted.
                    if (m_reportFormat == ReportTypeFormats.OnePageReport &&
                        e.Section == SectionTypeEnum.GroupHeader2)
                    {
                        // Fields[0] is the first field of GroupHeader2, the white strip, which is
                        // flattened to zero height.
                        ReportDocument.Sections[SectionTypeEnum.GroupHeader2].Fields[0].Height = 0;
                    }
                    else if (e.Section == SectionTypeEnum.GroupHeader2)
                    {
                        // Counts category header printings in the non-one-page formats.
                        m_headerCount++;
                    }
                    
                    if (e.Section == SectionTypeEnum.Detail)
                    {
                        // Counts every detail printing over the whole render, not per page or
                        // group.
                        m_detailRowCount++;

                        // After 24 detail rows, a layout with fewer than five detail fields is
                        // reflowed: fields 0, 3 and 4 take half the width, field 2 a quarter, and
                        // field 1 is hidden with zero width.
                        if ((m_detailRowCount > 24) && (ReportDocument.Sections.Detail.Fields.Count < 5))
                        {
                            // Captured once for the width calculations below.
                            double layoutWidth = ReportDocument.Layout.Width;
                            
                            // Visits every detail field by index.
                            for (int index = 0; index < ReportDocument.Sections.Detail.Fields.Count; index++)
                            {
                                switch (index)
                                {
                                    // Cases 0, 3 and 4 share the half-width setting.
                                    case 0:
                                    case 4:
                                    case 3:
                                        // For example a 10000-unit layout gives these fields 5000
                                        // units each.
                                        ReportDocument.Sections.Detail.Fields[index].Width = (layoutWidth * 0.50);
                                        ReportDocument.Sections.Detail.Fields[index].WordWrap = true;
                                        break;

                                    default:
                                        if (index == 2)
                                        {
                                            // A quarter width, 2500 units on a 10000-unit layout.
                                            ReportDocument.Sections.Detail.Fields[index].Width = (layoutWidth * 0.25);
                                        }
                                        else
                                        {
                                            // Every remaining index, which is only 1 when the
                                            // count is below five, collapses to zero width.
                                            ReportDocument.Sections.Detail.Fields[index].Width = 0;
                                        }
                                            
                                        break;
                                }
                            }
                        }
                        else if (ReportDocument.Sections[SectionTypeEnum.Header].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_TripLblOnePage")))
                        {
                            // Captured for the branches below.
                            double layoutWidth = ReportDocument.Layout.Width;
                            
                            // In the one-page report, the counts group (recognised by its
                            // localized heading) gets fixed column widths. widthArray has five
                            // entries, so a sixth detail field would throw and be swallowed by the
                            // catch below.
                            if (ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[1].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_TripLblCounts")))
                            {
                                // Count rows print on white.
                                ReportDocument.Sections.Detail.BackColor = Colors.White;
                                // The widths add up to 9050 units across the five columns.
                                double[] widthArray = new double[5] { 3150, 700, 300, 3900, 1000 };

                                // Each detail field gets its width from widthArray and the same
                                // plain styling.
                                for (int trav = 0; trav < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; trav++)
                                {
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Width = widthArray[trav];
                                    // Rows are held to one 12 point line height.
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Height = FONT_HEIGHT_12PT;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Align = FieldAlignEnum.LeftTop;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].WordWrap = true;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Font.Bold = false;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.Black;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].BorderStyle = BorderStyleEnum.Transparent;
                                    // Field 1 is placed right after field 0; with the widths above
                                    // it starts at 3150.
                                    ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                                    // Field 3 starts after fields 0, 1 and 2: 3150 + 700 + 300 =
                                    // 4150.
                                    ReportDocument.Sections.Detail.Fields[3].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width + (int)ReportDocument.Sections.Detail.Fields[2].Width, (int)ReportDocument.Sections.Detail.Fields[2].Location.Y);
                                }
                            }
                            else if (string.IsNullOrEmpty(ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[1].Value.ToString()))
                            {
                                // This branch covers the trip detail rows, whose Category is the
                                // empty string, so the group heading field's value is empty.
                                ReportDocument.Sections.Detail.BackColor = Colors.White;

                                // Each field of the current row is styled.
                                for (int trav = 0; trav < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; trav++)
                                {
                                    // The first field is compared with the localized detail
                                    // heading text, both trimmed, to find the column heading row.
                                    if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Value.ToString().Trim() == CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_TripDetail").Trim())
                                    {
                                        // The white foreground check flips the heading colors only
                                        // once, so a repeat event does not undo the highlight.
                                        if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor != Colors.White)
                                        {
                                            ReportDocument.Sections.Detail.BackColor = Colors.DarkRed;
                                            ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.White;
                                            ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].WordWrap = true;
                                            ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Align = FieldAlignEnum.LeftTop;
                                        }
                                        else
                                        {
                                            // A white field is reset to black.
                                            ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.Black;
                                        }
                                    }
                                    else
                                    {
                                        // Ordinary detail rows get one line height and plain black
                                        // text with a transparent border.
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Height = FONT_HEIGHT_12PT;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Align = FieldAlignEnum.LeftTop;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].WordWrap = true;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Font.Bold = false;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.Black;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].BorderStyle = BorderStyleEnum.Transparent;
                                    }
                                }
                            }
                            else
                            {
                                // Other one-page groups only get plain text styling; their widths
                                // stay as built.
                                for (int trav = 0; trav < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; trav++)
                                {
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Align = FieldAlignEnum.LeftTop;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].WordWrap = true;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Font.Bold = false;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.Black;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].BorderStyle = BorderStyleEnum.Transparent;
                                }
                            }
                        }
                        else if (ReportDocument.Sections[SectionTypeEnum.Header].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_TripTitleEngine_Trip_Detail_Report")) ||
                            ReportDocument.Sections[SectionTypeEnum.Header].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_TripTitleEngine_Trip_Operating_Mode_Report")))
                        {
                            // The detail and operating mode reports share this styling, recognised
                            // by their header title text.
                            ReportDocument.Sections.Detail.BackColor = Colors.White;

                            // Same per-field styling as the one-page detail rows.
                            for (int trav = 0; trav < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; trav++)
                            {
                                // Heading row detection by its localized text.
                                if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Value.ToString().Trim() == CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_TripDetail").Trim())
                                {
                                    if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor != Colors.White)
                                    {
                                        ReportDocument.Sections.Detail.BackColor = Colors.DarkRed;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.White;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].WordWrap = true;
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Align = FieldAlignEnum.LeftTop;
                                    }
                                    else
                                    {
                                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.Black;
                                    }
                                }
                                else
                                {
                                    // Plain rows are held to a 12 point line height.
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Height = FONT_HEIGHT_12PT;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Align = FieldAlignEnum.LeftTop;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].WordWrap = true;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].Font.Bold = false;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].ForeColor = Colors.Black;
                                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[trav].BorderStyle = BorderStyleEnum.Transparent;
                                }
                            }
                        }
                        else
                        {
                            // Default five-column widths for other reports: 31% + 22.4% + 18% +
                            // 31% + 12% adds up to 114.4% of the page width.
                            ReportDocument.Sections.Detail.Fields[0].Width = (int)(0.31 * ReportDocument.Layout.Width);
                            // The first column wraps so long descriptions stay within 31%.
                            ReportDocument.Sections.Detail.Fields[0].WordWrap = true;

                            // The second column gets 22.4%.
                            ReportDocument.Sections.Detail.Fields[1].Width = (int)(0.224 * ReportDocument.Layout.Width);

                            // The third column gets 18%.
                            ReportDocument.Sections.Detail.Fields[2].Width = (int)(0.18 * ReportDocument.Layout.Width);

                            ReportDocument.Sections.Detail.Fields[3].Width = (int)(0.31 * ReportDocument.Layout.Width);
                            // The fourth column wraps as well.
                            ReportDocument.Sections.Detail.Fields[3].WordWrap = true;

                            // The last column gets 12% and bottom-left alignment.
                            ReportDocument.Sections.Detail.Fields[4].Width = (int)(0.12 * ReportDocument.Layout.Width);
                            ReportDocument.Sections.Detail.Fields[4].Align = FieldAlignEnum.LeftBottom;

                            ReportDocument.Sections.Detail.Fields[3].Align = FieldAlignEnum.LeftBottom;
                            ReportDocument.Sections.Detail.Fields[4].WordWrap = true;
                        }
                    }
                }
            }
            catch { }
        }
        #endregion

        #region Data Sources
        /// <summary>
        /// Creates the summary data source.
        /// </summary>
        /// <returns>Returns a data view that contains
        /// a data matrix (table) consisting of columns of an equal amount showing categories
        /// in the left side from top to bottom, description in the middle and values and units in the right side from top to bottom.
        /// </returns>
        private DataView CreateSummaryDataSource()
        {
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            TripValue tripValue;

            // Same four string columns as the auto export table, but with a filled Category.
            DataTable summaryData = new DataTable("tripDataTable");
            summaryData.Columns.Add("Category", typeof(string));
            summaryData.Columns.Add("Description", typeof(string));
            summaryData.Columns.Add("Value", typeof(string));
            summaryData.Columns.Add("Unit", typeof(string));

            // Fuel economy rows, in this order.
            SystemName[] IDs = new SystemName[] { SystemName.ECONA, SystemName.ECONB, SystemName.ECONC, SystemName.ECON, SystemName.FuelEconomyD, SystemName.FuelEconomyIdleA, SystemName.GH122 };

            // Distance rows; the ADEPT and predictive cruise entries are skipped unless their
            // flags are set.
            SystemName[] distanceIDs = new SystemName[] { SystemName.TDistance, SystemName.TICruiseDistance, SystemName.TITopGearDistance, SystemName.TIGearDownDistance, SystemName.TICoastDistance, SystemName.ADEPTAppliedDistance, SystemName.PredictiveCCDistance };

            // Time rows with the same optional ADEPT and predictive cruise entries.
            SystemName[] timeIDs = new SystemName[] { SystemName.DriveTime, SystemName.TotalTime, SystemName.TITopGearTime, SystemName.TICruiseTime, SystemName.TIGearDownTime, SystemName.ADEPTApplied2, SystemName.PredictiveCCHours2 };

            // Maximum vehicle and engine speed.
            SystemName[] maxIDs = new SystemName[] { SystemName.MaxVehicleSpeed, SystemName.MaxEngineSpeed };

            // Count rows; ADEPTTriggered is dropped when ADEPT data is absent.
            SystemName[] extraIDs = new SystemName[] { SystemName.NumberOfCoasts, SystemName.NumberOfSuddenDecels, SystemName.EngineStarts, SystemName.BrakeApplications, SystemName.AxleShifts, SystemName.TIdleShutdownsTrip, SystemName.IdleShutdownOverrides, SystemName.FanActivations, SystemName.ADEPTTriggered };

            // Aftertreatment rows, shown only under the condition further down.
            SystemName[] AFTDataIDs = new SystemName[] { SystemName.TotalDesiredRegens, SystemName.TotalIncompleteRegens, SystemName.TotalPeakSootFilterDeltaPr };

            // Average rows, eight entries.
            SystemName[] averageIDs = new SystemName[] { SystemName.TIAverageVehicleSpeed, SystemName.PercentFuelEconomy, SystemName.TIAverageEngineLoad, SystemName.AverageEngineLoad, SystemName.TILoadFactorDrive, SystemName.AverageEngineSpeed, SystemName.AverageLoadFactorAtCruiseSpeed, SystemName.IdleFuel };

            // Overspeed 1 distance, time and fuel.
            SystemName[] overspeedIDs = new SystemName[] { SystemName.TIOverSpeedDistance1, SystemName.TIOverSpeedTime1, SystemName.TIOverSpeedFuel1 };

            // Overspeed 2 distance, time and fuel.
            SystemName[] overspeed2IDs = new SystemName[] { SystemName.TIOverSpeedDistance2, SystemName.TIOverSpeedTime2, SystemName.TIOverSpeedFuel2 };

            // Each list fills one category, and because the report does not sort, the categories
            // print in the order of these loops.
            foreach (SystemName systemName in IDs)
            {
                // The calculator resolves the name, value and unit for this SystemName.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblFuel_Economy"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            foreach (SystemName systemName in distanceIDs)
            {
                // Leaves out the ADEPT distance row when no ADEPT data was found.
                if (!m_isADEPT)
                {
                    if (systemName == SystemName.ADEPTAppliedDistance)
                    {
                        continue;
                    }
                }

                // Leaves out the predictive cruise distance row when its marker is missing.
                if (!m_isPredictiveCC)
                {
                    if (systemName == SystemName.PredictiveCCDistance)
                    {
                        continue;
                    }
                }

                // Adds the row under the Distance category.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblDistance"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            foreach (SystemName systemName in timeIDs)
            {
                // Leaves out the ADEPT time row without ADEPT data.
                if (!m_isADEPT)
                {
                    if (systemName == SystemName.ADEPTApplied2)
                    {
                        continue;
                    }
                }

                // STIdleTripTime and STMotoringTime are not in timeIDs, so this check never skips
                // an entry.
                if (!m_isSmartTorque2)
                {
                    if (systemName == SystemName.STIdleTripTime ||
                        systemName == SystemName.STMotoringTime)
                    {
                        continue;
                    }
                }

                // Leaves out the predictive cruise hours row without its marker.
                if (!m_isPredictiveCC)
                {
                    if (systemName == SystemName.PredictiveCCHours2)
                    {
                        continue;
                    }
                }

                // Adds the row under the Time category.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTime"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            foreach (SystemName systemName in maxIDs)
            {
                // Adds the row under Maximums.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            foreach (SystemName systemName in extraIDs)
            {
                // Leaves out the ADEPT trigger count without ADEPT data.
                if (!m_isADEPT)
                {
                    if (systemName == SystemName.ADEPTTriggered)
                    {
                        continue;
                    }
                }

                // Adds the row under Counts.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblCounts"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            // Aftertreatment rows are shown only for non-gas engines whose ECM allows AFT
            // parameters.
            if (!m_gasEngine && m_showAFTParams)
            {
                foreach (SystemName systemName in AFTDataIDs)
                {
                    // Adds the row under the Aftertreatment category.
                    m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                    summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), tripValue.Name, tripValue.Value, tripValue.Unit });
                }
            }

            foreach (SystemName systemName in averageIDs)
            {
                // Averages category rows.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAverages"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            foreach (SystemName systemName in overspeedIDs)
            {
                // The first overspeed category.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed1"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            foreach (SystemName systemName in overspeed2IDs)
            {
                // The second overspeed category.
                m_TripCalculator.GetTripValue(m_tripDictionary, systemName, m_gasEngine, m_isCore2Module, out tripValue);
                summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed2"), tripValue.Name, tripValue.Value, tripValue.Unit });
            }

            // Returns the view over the finished table.
            return summaryData.DefaultView;
        }

        /// <summary>
        /// Creates the trip summary data.
        /// </summary>
        /// <returns>Returns a data table listing the trip summary information.</returns>
        private DataTable CreateTripSummaryData()
        {
            // param and postfix each hold one postfix expression for the left or right value of a
            // row.
            string param, postfix;
            string units = string.Empty, sectionHeader = string.Empty, value = string.Empty;

            // Chooses English or metric unit labels throughout.
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            TripStructure structure;
            string timeUnits;

            // Each row has two label and value pairs: Description with Value1 on the left, Value3
            // with Value4 on the right, and Value2 left blank as a spacer.
            DataTable summaryData = new DataTable("tripSummaryDataTable");
            summaryData.Columns.Add("Category", typeof(string));
            summaryData.Columns.Add("Description", typeof(string));
            summaryData.Columns.Add("Value1", typeof(string));
            summaryData.Columns.Add("Value2", typeof(string));
            summaryData.Columns.Add("Value3", typeof(string));
            summaryData.Columns.Add("Value4", typeof(string));

            //// Distance and trip time
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
            param = string.Format("@{0}", (int)SystemName.TDistance);
            // The trip time comes straight from the dictionary entry rather than through the
            // calculator.
            m_tripDictionary.TryGetValue(SystemName.TotalTime, out structure);
            // TryGetValue leaves structure at its default when the key is missing, so an absent
            // time prints as a converted default value rather than failing.
            value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // For example a trip distance of 123.456 prints as "123.46" followed by the unit
            // label.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblDistance"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblTime"), value });

            //// Fuel and idle time
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.LBhr, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBhr, 0).UnitLabel;
                // Gas engines read the T-prefixed total fuel.
                postfix = string.Format("@{0}", (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                postfix = string.Format("@{0}", (int)SystemName.TotalFuelUsed);
            }

            // Idle time is converted the same way as trip time.
            m_tripDictionary.TryGetValue(SystemName.IdleTime, out structure);
            value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Fuel on the left, idle time on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblFuel"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblIdleTime"), value });

            //// Fuel economy and percent idle
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mileskwh, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mileskwh, 0).UnitLabel;
                param = string.Format("@{0}", (int)SystemName.TTripFuelEconomy);
            }
            else
            {
                param = string.Format("@{0}", (int)SystemName.TripFuelEconomy);
            }

            // Percent label used for the idle share on the right.
            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
            // For example idle 2 against total 8 gives 100 * 2 / 8 = 25.0.
            postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.IdleTime, (int)SystemName.TotalTime);
            // Fuel economy on the left, percent idle on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblFuel_Economy"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblPercentIdelTime"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1) + " " + sectionHeader });

            //// Driving fuel economy
            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;
            if (m_gasEngine)
            {
                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mileskwh, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mileskwh, 0).UnitLabel;
                param = string.Format("@{0}", (int)SystemName.TDrivingFuelEconomy);
            }
            else
            {
                param = string.Format("@{0}", (int)SystemName.DrivingFuelEconomy);
            }

            // Average vehicle speed unit label.
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.AverageVehicleSpeed);

            // Average vehicle speed prints with no decimals, for example 61.7 as "62".
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblDriving_Fuel_Economy"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + sectionHeader, "", CommonViewModel.GetLocalizedContent("Report_TripLblAverageVehicleSpeed"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + units });

            //// Fuel consumption
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.HorsePower, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.HorsePower, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.LBhr, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBhr, 0).UnitLabel;
                // Fuel consumption is drive distance divided by total fuel; a zero fuel total
                // prints 0.00 through the divide-by-zero rule.
                param = string.Format("@{0} @{1} /", (int)SystemName.DriveDistance, (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                // Drive distance over total fuel for non-gas engines.
                param = string.Format("@{0} @{1} /", (int)SystemName.DriveDistance, (int)SystemName.TotalFuelUsed);
            }

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
            // Average engine load with one decimal.
            postfix = string.Format("@{0}", (int)SystemName.AverageEngineLoad);

            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblFuel_Consumption"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblAverageEngineLoad"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1) + " " + sectionHeader });

            //// Idle Fuel
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.LBhr, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBhr, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TIdleFuelUsed);
            }
            else
            {
                postfix = string.Format("@{0}", (int)SystemName.IdleFuelUsed);
            }

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
            // Drive load factor shown on the right with one decimal and a percent label.
            param = string.Format("@{0}", (int)SystemName.TILoadFactorDrive);
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblIdle_Fuel"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Trip_Drive_Average_Load_Factor"), ReversePolishNotationCalculator(param, DECIMAL_POINT_1) + " " + sectionHeader });

            //// Engine Speed
            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.AverageEngineSpeed);

            // This last summary row fills only the right-hand pair; the left pair holds empty
            // text.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), string.Empty, string.Empty + " " + string.Empty, "", CommonViewModel.GetLocalizedContent("Report_TripLblAverageEngineSpeed"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader });

            // Returned as a table so callers can merge the detail rows into it.
            return summaryData;
        }

        /// <summary>
        /// Creates the detail data source.
        /// </summary>
        /// <returns>
        /// Returns a data view that contains
        /// a data matrix (table) consisting of columns of an equal amount showing categories
        /// in the left side from top to bottom, description in the middle and values and units in the right side from top to bottom.
        /// </returns>
        private DataView CreateDetailDataSource()
        {
            string param, units, postfix;
            // index holds a converted time string in the totals section.
            string sectionHeader = string.Empty, index = string.Empty, format = string.Empty, value = string.Empty;
            string distUnits = string.Empty;
            string fuelUnits = string.Empty;

            // Chooses the unit labels in the sections below.
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            TripStructure structure;

            DataTable detailData = new DataTable("tripDataTable");
            detailData.Columns.Add("Category", typeof(string));
            detailData.Columns.Add("Description", typeof(string));
            detailData.Columns.Add("Value1", typeof(string));
            detailData.Columns.Add("Value2", typeof(string));
            detailData.Columns.Add("Value3", typeof(string));
            detailData.Columns.Add("Value4", typeof(string));

            // The freshly built table is replaced by the summary table, and the detail rows are
            // merged in because both share the same column names.
            detailData = CreateTripSummaryData();
            // No primary key is set, so Merge appends every detail row after the summary rows
            // instead of matching them.
            detailData.Merge(CreateTripDetailData());

            //// Reward section.
            if (!m_gasEngine)
            {
                // distUnits and fuelUnits are still empty here, so the heading is formatted with
                // empty unit placeholders.
                sectionHeader = string.Format(CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_2"), distUnits, fuelUnits);

                //// Reward conditions 1
                param = string.Format("@{0}", (int)SystemName.EngineMiles);
                // Each reward row uses three expressions: engine miles, fuel miles and the percent
                // of total time.
                format = string.Format("@{0}", (int)SystemName.FuelMiles);
                // For example range time 1 against total 4 gives 25.0.
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PercentTimeRange1, (int)SystemName.TotalTime);

                m_tripDictionary.TryGetValue(SystemName.PercentTimeRange1, out structure);
                // The range time is also shown in converted time form.
                value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out units);
                // Columns are percent time, time, engine miles and fuel miles, matching the detail
                // heading row.
                detailData.Rows.Add(new object[] { sectionHeader, CommonViewModel.GetLocalizedContent("Report_TripLblReward1"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1), value, ReversePolishNotationCalculator(param, DECIMAL_POINT_2), ReversePolishNotationCalculator(format, DECIMAL_POINT_2) });

                //// Reward conditions 2
                param = string.Format("@{0}", (int)SystemName.EngineMiles2);
                format = string.Format("@{0}", (int)SystemName.FuelMiles2);
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PercentTimeRange2, (int)SystemName.TotalTime);

                m_tripDictionary.TryGetValue(SystemName.PercentTimeRange2, out structure);
                value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out units);
                // Second reward range, same layout.
                detailData.Rows.Add(new object[] { sectionHeader, CommonViewModel.GetLocalizedContent("Report_TripLblReward2"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1), value, ReversePolishNotationCalculator(param, DECIMAL_POINT_2), ReversePolishNotationCalculator(format, DECIMAL_POINT_2) });

                //// Reward conditions 3
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PercentTimeRange3, (int)SystemName.TotalTime);
                param = string.Format("@{0}", (int)SystemName.EngineMiles3);
                format = string.Format("@{0}", (int)SystemName.FuelMiles3);

                m_tripDictionary.TryGetValue(SystemName.PercentTimeRange3, out structure);
                value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out units);
                // Third reward range; the expressions are built in a different order but fill the
                // same columns.
                detailData.Rows.Add(new object[] { sectionHeader, CommonViewModel.GetLocalizedContent("Report_TripLblReward3"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1), value, ReversePolishNotationCalculator(param, DECIMAL_POINT_2), ReversePolishNotationCalculator(format, DECIMAL_POINT_2) });

                //// Reward conditions 4
                param = string.Format("@{0}", (int)SystemName.EngineMiles4);
                format = string.Format("@{0}", (int)SystemName.FuelMiles4);
                postfix = string.Format("100 @{0} @{1} / *", (int)SystemName.PercentTimeRange4, (int)SystemName.TotalTime);

                m_tripDictionary.TryGetValue(SystemName.PercentTimeRange4, out structure);
                value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out units);
                // Fourth reward range.
                detailData.Rows.Add(new object[] { sectionHeader, CommonViewModel.GetLocalizedContent("Report_TripLblReward4"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1), value, ReversePolishNotationCalculator(param, DECIMAL_POINT_2), ReversePolishNotationCalculator(format, DECIMAL_POINT_2) });

                // The two blank rows pad the reward section, separating it from the counts
                // section.
                detailData.Rows.Add(new object[] { sectionHeader, "", "", "", "", "" });
                detailData.Rows.Add(new object[] { sectionHeader, "", "", "", "", "" });
            }

            //// Unit condition count.
            postfix = string.Format("@{0}", (int)SystemName.BrakeApplications);
            // Count values sit in Value3, the fourth visible column; the others stay empty.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblCounts"), CommonViewModel.GetLocalizedContent("Report_TripLblService_Brake_Applications"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });

            postfix = string.Format("@{0}", (int)SystemName.NumberOfSuddenDecels);
            // The label key is "SystemName_" plus the enum name, for example
            // "SystemName_NumberOfCoasts".
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblCounts"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.NumberOfSuddenDecels)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });

            postfix = string.Format("@{0}", (int)SystemName.NumberOfCoasts);
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblCounts"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.NumberOfCoasts)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });

            if (m_isADEPT)
            {
                postfix = string.Format("@{0}", (int)SystemName.ADEPTTriggered);
                // ADEPT trigger count, added only when ADEPT data is present.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblCounts"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.ADEPTTriggered)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });
            }

            // Non-gas CORE2 modules also list the per-trip aftertreatment counts and amounts.
            if (!m_gasEngine && m_isCore2Module)
            {
                //// Unit condition AFT counts.
                postfix = string.Format("@{0}", (int)SystemName.TotalCompleteRegens);
                // Complete regenerations count, no decimals.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalCompleteRegens)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });

                postfix = string.Format("@{0}", (int)SystemName.TotalDesiredRegens);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalDesiredRegens)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });

                postfix = string.Format("@{0}", (int)SystemName.TotalIncompleteRegens);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalIncompleteRegens)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0), "" });

                // The gallons per hour label for the two dosing rows.
                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TotalUsedForDosing);
                // Dosing amount with two decimals and the label.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalUsedForDosing)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

                postfix = string.Format("@{0}", (int)SystemName.TotalDosingFuelSum);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalDosingFuelSum)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

                sectionHeader = string.Empty;
                postfix = string.Format("@{0}", (int)SystemName.TotalPeakSootFillMonitorSta);
                // The computed status number is cast to the enum by value; a value with no
                // matching member prints as its number.
                string value1 = ((PeakSootFillMonitorStatus)Convert.ToInt16(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0))).ToString();
                // The monitor status enum's name is printed instead of its number when a member
                // matches.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalPeakSootFillMonitorSta)), "", "", value1, "" });

                // Pressure label for the soot filter delta.
                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.InchesHg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.InchesHg, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TotalPeakSootFilterDeltaPr);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblAftertreatment"), CommonViewModel.GetLocalizedContent("SystemName_" + (SystemName.TotalPeakSootFilterDeltaPr)), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });
            }

            //// Max's Section.
            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.MaxEngineSpeed);
            // Maximum engine speed with no decimals.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Trip_Max_Engine_Speed"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.MaxVehicleSpeed);
            // Maximum vehicle speed with no decimals.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Max_Vehicle_Speed"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

            // These rows appear only for trip data version 5.3 and later. When
            // MaxEngineSpeedAtVehSpeed is absent, the transmission output shaft speed is used in
            // its place.
            if (m_TripVersion >= new Version("5.3"))
            {
                // The branch below depends on whether this key produced a real entry.
                m_tripDictionary.TryGetValue(SystemName.MaxEngineSpeedAtVehSpeed, out structure);
                // A default structure from a missing key has a null EcmSystemName, which routes to
                // the fallback branch.
                if (structure.EcmSystemName != null)
                {
                    sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
                    // Computes (a * GearRatio * GovernorSpeedSetting * MaxVehicleSpeed) / 60. For
                    // example, 2 * 3 * 4 * 5 / 60 = 2.
                    postfix = string.Format("@{0} @{1} @{2} @{3} * * * 60 /", (int)SystemName.MaxEngineSpeedAtVehSpeed, (int)SystemName.GearRatio, (int)SystemName.GovernorSpeedSetting, (int)SystemName.MaxVehicleSpeed);
                    detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), CommonViewModel.GetLocalizedContent("Report_TripLblMaxEngineSpeedAtVehSpeed"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                    sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
                    // Computes MaxEngineSpeed * 60 / (GearRatio * GovernorSpeedSetting *
                    // MaxEngineSpeedAtVehSpeed); for example 2 * 60 = 120 over 3 * 4 * 5 = 60
                    // gives 2.
                    postfix = string.Format("@{0} 60 * @{1} @{2} @{3} * * /", (int)SystemName.MaxEngineSpeed, (int)SystemName.GearRatio, (int)SystemName.GovernorSpeedSetting, (int)SystemName.MaxEngineSpeedAtVehSpeed);
                    detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), CommonViewModel.GetLocalizedContent("Report_TripLblMaxVehSpeedAtEngineSpeed"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });
                }
                else
                {
                    sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
                    // Same formula with the transmission output shaft speed in place of the
                    // missing value.
                    postfix = string.Format("@{0} @{1} @{2} @{3} * * * 60 /", (int)SystemName.MaxXmsnOutputShaftSpd, (int)SystemName.GearRatio, (int)SystemName.GovernorSpeedSetting, (int)SystemName.MaxVehicleSpeed);
                    detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), CommonViewModel.GetLocalizedContent("Report_TripLblMaxEngineSpeedAtVehSpeed"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                    sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
                    // The vehicle speed row uses the shaft speed as the divisor's last factor.
                    postfix = string.Format("@{0} 60 * @{1} @{2} @{3} * * /", (int)SystemName.MaxEngineSpeed, (int)SystemName.GearRatio, (int)SystemName.GovernorSpeedSetting, (int)SystemName.MaxXmsnOutputShaftSpd);
                    detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblMaximums"), CommonViewModel.GetLocalizedContent("Report_TripLblMaxVehSpeedAtEngineSpeed"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });
                }
            }

            //// Totals section
            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
            // Lifetime engine distance with two decimals.
            postfix = string.Format("@{0}", (int)SystemName.TotalEngineDistance);
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Total_Engine_Distance"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.TEngineOffsetDistance);
            // Engine distance offset, same unit and precision.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Total_Engine_Distance_Offset"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

            postfix = string.Format("@{0}", (int)SystemName.TotalEngineHours);
            // The postfix result is turned back into a double and converted to time text; out
            // sectionHeader receives the time unit label.
            index = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2)), ConvertTimeType.ConvertHoursToTime, out sectionHeader);
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Engine_Hours"), "", "", index + " " + sectionHeader, "" });

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.TripOdometer);
            // The trip odometer reading is shown with the distance label.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Total_ECM_Distance"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.TotalEngineFuelUsed);
            // Total fuel used, two decimals.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Fuel_Used"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.TotalIdleFuelUsed);
            // Total idle fuel, two decimals.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Idle_Fuel_Used"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

            postfix = string.Format("@{0}", (int)SystemName.TotalIdleTime);
            // Idle time converted the same way as engine hours.
            index = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2)), ConvertTimeType.ConvertHoursToTime, out sectionHeader);
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Idle_Time"), "", "", index + " " + sectionHeader, "" });

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.TotalPTOFuelUsed);
            // Total PTO fuel, two decimals.
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_PTO_Total_Fuel_Used"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

            postfix = string.Format("@{0}", (int)SystemName.TotalPTOTime);
            // PTO time converted to time text.
            index = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2)), ConvertTimeType.ConvertHoursToTime, out sectionHeader);
            detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_PTO_Total_Time"), "", "", index + " " + sectionHeader, "" });

            if (m_showAFTParams)
            {
                // Counts label for the regeneration totals.
                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Counts, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Counts, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TTotalCompleteRegens);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_AFT_Total_Complete_Regens"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Counts, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Counts, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TTotalDesiredRegens);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_AFT_Total_Desired_Regens"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TOTALFUELUSEDFORDOSING);
                // Total dosing fuel with the gallons per hour label.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotalFuelUsedForDosing"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Counts, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Counts, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TTotalIncompleteRegens);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_AFT_Total_Incomplete_Regens"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                sectionHeader = string.Empty;
                postfix = string.Format("@{0}", (int)SystemName.TotalPeakSootFillMonitorSta);
                // Status name again, this time under Totals.
                string value1 = ((PeakSootFillMonitorStatus)Convert.ToInt16(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0))).ToString();
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotalPeakSootFillMonitorStatus"), "", "", value1, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.InchesHg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.InchesHg, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TTOTALPEAKSOOTFILTERDELTAPRESSURE);
                // Peak soot filter delta pressure with two decimals.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotalPeakSootFilterDeltaPressure"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });
            }

            if (m_isADEPT)
            {
                postfix = string.Format("@{0}", (int)SystemName.TADEPTCOASTTIME);
                // ADEPT coast time converted to time text.
                index = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2)), ConvertTimeType.ConvertHoursToTime, out sectionHeader);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_ICM_Total_Coast_Time"), "", "", index + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TADEPTCOASTDISTANCE);
                // ADEPT coast distance without decimals.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_ICM_Total_Coast_Distance"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Counts, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Counts, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TADEPTCOASTCOUNT);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTI_ICM_Total_Coast_Count"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });
            }

            if (m_isPredictiveCC)
            {
                // Predictive cruise time, shown only when its marker exists.
                postfix = string.Format("@{0}", (int)SystemName.TPredictiveCCHours);
                index = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2)), ConvertTimeType.ConvertHoursToTime, out sectionHeader);
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Predictive_Cruise_Control_Time"), "", "", index + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TPredictiveCCDistance);
                // Predictive cruise distance without decimals.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Predictive_Cruise_Control_Distance"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader, "" });

                sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
                postfix = string.Format("@{0}", (int)SystemName.TPredictiveCCFuelUsed);
                // Predictive cruise fuel with two decimals.
                detailData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTotals"), CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Predictive_Cruise_Control_Fuel_Used"), "", "", ReversePolishNotationCalculator(postfix, DECIMAL_POINT_2) + " " + sectionHeader, "" });
            }

            // The view covers summary, detail and all appended rows.
            return detailData.DefaultView;
        }

        /// <summary>
        /// Creates the trip detail data which lists the time, distance and fuel of each operating mode.
        /// </summary>
        /// <returns>Returns a data table listing the trip detail information.</returns>
        private DataTable CreateTripDetailData()
        {
            // Each row's four values: percent time, converted time, distance and fuel.
            string percentTime, distance, fuel;
            string distUnits = string.Empty;
            string fuelUnits = string.Empty;
            string timeValue = string.Empty;

            // Decides the distance and fuel unit names in the column headings.
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            TripStructure structure;
            string timeUnits;

            // Same columns as the summary table so the two can merge by column name.
            DataTable detailData = new DataTable("tripSummaryDataTable");
            detailData.Columns.Add("Category", typeof(string));
            detailData.Columns.Add("Description", typeof(string));
            detailData.Columns.Add("Value1", typeof(string));
            detailData.Columns.Add("Value2", typeof(string));
            detailData.Columns.Add("Value3", typeof(string));
            detailData.Columns.Add("Value4", typeof(string));

            //// Set the display units.
            if (displayEnglish)
            {
                // Miles for English display; pounds or gallons depending on the engine.
                distUnits = CommonViewModel.GetLocalizedContent("Report_LblMiles");
                if (m_gasEngine)
                {
                    fuelUnits = CommonViewModel.GetLocalizedContent("Report_LblLb");
                }
                else
                {
                    fuelUnits = CommonViewModel.GetLocalizedContent("Report_LblGallons");
                }
            }
            else
            {
                // Kilometres for metric display; kilograms or litres depending on the engine.
                distUnits = CommonViewModel.GetLocalizedContent("Report_LblKilometers");
                if (m_gasEngine)
                {
                    fuelUnits = CommonViewModel.GetLocalizedContent("Report_LblKg");
                }
                else
                {
                    fuelUnits = CommonViewModel.GetLocalizedContent("Report_LblLiters");
                }
            }

            // Every detail row uses this empty Category, so all of them fall in one group whose
            // heading field is blank, which StartSection tests for.
            string category = "";
            // The first row holds the localized column headings for the detail table. StartSection
            // recognises it by its Description text and draws it highlighted.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_TripDetail"), CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_Time"), CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_TimeHHMMSS"), string.Format(CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_Distance"), distUnits), string.Format(CommonViewModel.GetLocalizedContent("Report_TripLblTripDetailCategoryHeading_1_Fuel"), fuelUnits) });

            //// Trip
            percentTime = "100";
            // Trip distance with two decimals.
            distance = string.Format("@{0}", (int)SystemName.TDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.TotalFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.TotalTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // The percent for the whole trip is the literal "100", not a calculated value.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblTrip"), percentTime, timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Driving
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.DriveTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.DriveDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForDrive);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.FuelUsedForDrive);
            }

            m_tripDictionary.TryGetValue(SystemName.DriveTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Driving row with distance and fuel at two decimals.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblDriving"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Cruise
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.CruiseTime, (int)SystemName.DriveTime);
            distance = string.Format("@{0}", (int)SystemName.CruiseDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForCruise);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.CruiseFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.CruiseTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Cruise row.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblCruise"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Top gear
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.TopGearTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.TopGearDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForTopGear);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.TopGearFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.TopGearTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Top gear row.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblTop_Gear"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Gear down
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.GearDownTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.GearDownDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForGearDown);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.GearDownFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.GearDownTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Gear down row.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblGear_Down"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Max accelerator speed
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.AccelPedalKickdownTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.AccelPedalKickdownDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForAccelPedalKickdown);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.MaxAccelPedalKickdownFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.AccelPedalKickdownTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Accelerator kickdown row.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblMax_Accelerator_Speed"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// PTO
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.PTOStationaryTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.PTODistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForPTOStationary);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.PTOStationaryFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.PTOStationaryTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // PTO row under the "PTO" label.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblPTO"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// PTO moving
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.PTOTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.PTODistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForPTO);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.PTOFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.PTOTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // PTO moving row.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblPTO_Moving"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Coast
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.TTotalCoastTime, (int)SystemName.TotalTime);
            // Coast distance comes from CoastTimeDistance.
            distance = string.Format("@{0}", (int)SystemName.CoastTimeDistance);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForCoast);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.CoastFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.TTotalCoastTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // The coast row shows distance and fuel to 1 decimal, while the other rows use 2.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblCoast"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_1), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_1) });

            if (m_isADEPT)
            {
                percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.ADEPTCoastTime, (int)SystemName.TotalTime);
                // ADEPT coast distance with one decimal.
                distance = string.Format("@{0}", (int)SystemName.ADEPTCoastDistance);

                m_tripDictionary.TryGetValue(SystemName.ADEPTCoastTime, out structure);
                timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
                // ADEPT coast has no fuel figure, so "NA" is printed in the fuel column.
                detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblICMCoast"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_1), "NA" });
            }

            if (m_isPredictiveCC)
            {
                // Predictive cruise percent of total time.
                percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.PredictiveCCTripTime, (int)SystemName.TotalTime);
                distance = string.Format("@{0}", (int)SystemName.PredictiveCCTripDistance);
                fuel = string.Format("@{0}", (int)SystemName.PredictiveCCTripFuelUsed);

                m_tripDictionary.TryGetValue(SystemName.PredictiveCCTripTime, out structure);
                timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
                // Predictive cruise row, all values to one decimal.
                detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblPredictiveCC"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_1), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_1) });
            }

            //// Idle
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.IdleTime, (int)SystemName.TotalTime);
            // Idle has no distance; "N/A" is printed as given.
            distance = "N/A";
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TIdleFuelUsed);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.IdleFuelUsed);
            }

            m_tripDictionary.TryGetValue(SystemName.IdleTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Idle row with fuel to two decimals.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblIdle"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, distance, ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Vehicle overspeed 1
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.HighSpeedCruiseTime, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.OverSpeedDistance1);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForHighSpeedC2);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.HighSpeedCruise);
            }

            m_tripDictionary.TryGetValue(SystemName.HighSpeedCruiseTime, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed1"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Vehicle overspeed 2
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.HighVehicleSpeedTime2, (int)SystemName.TotalTime);
            distance = string.Format("@{0}", (int)SystemName.OverSpeedDistance2);
            if (m_gasEngine)
            {
                fuel = string.Format("@{0}", (int)SystemName.TFuelUsedForHighVehicleSpeed2);
            }
            else
            {
                fuel = string.Format("@{0}", (int)SystemName.HighVehicleSpeed2);
            }

            m_tripDictionary.TryGetValue(SystemName.HighVehicleSpeedTime2, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblVehicle_Overspeed2"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, ReversePolishNotationCalculator(distance, DECIMAL_POINT_2), ReversePolishNotationCalculator(fuel, DECIMAL_POINT_2) });

            //// Fan on time with manual switch
            percentTime = string.Format("100 @{0} @{1} / *", (int)SystemName.FanOnTimeManualSwitch, (int)SystemName.TotalTime);
            // The fan row has no distance or fuel.
            distance = "N/A";
            fuel = "N/A";

            m_tripDictionary.TryGetValue(SystemName.FanOnTimeManualSwitch, out structure);
            timeValue = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // Fan on time with its percent of total time.
            detailData.Rows.Add(new object[] { category, CommonViewModel.GetLocalizedContent("Report_TripLblFan_On_Time_Manual_Switch"), ReversePolishNotationCalculator(percentTime, DECIMAL_POINT_1), timeValue, distance, fuel });

            // Returned as a table to be merged after the summary rows.
            return detailData;
        }

        /// <summary>
        /// Create trip data source for operating trip report.
        /// </summary>
        /// <returns>
        /// Returns a data view that contains
        /// a data matrix (table) consisting of columns of an equal amount showing categories
        /// in the left side from top to bottom, description in the middle and values and units in the right side from top to bottom.
        /// </returns>
        private DataView CreateOperatingTripSummaryDataSource()
        {
            DataTable operatingdata = new DataTable("tripSummaryDataTable");

            // Replaces the empty table with the summary table and then appends the detail rows, as
            // the detail report does.
            operatingdata = CreateTripSummaryData();
            operatingdata.Merge(CreateTripDetailData());

            // The operating report gets no reward, count or totals rows.
            return operatingdata.DefaultView;
        }

        /// <summary>
        /// Format the trip report to show one page having 3 sections which are the
        /// Summary Data, Trip Chart (uses percent times), and Trip Counts.
        /// </summary>
        public void FormatAsOnePageReport()
        {
            // One-page report title.
            Title = CommonViewModel.GetLocalizedContent("Report_TripTitleEngine_Trip_OnePage_Report");
            // The OnePageReport format selects the one-page branches in StartSection.
            m_reportFormat = ReportTypeFormats.OnePageReport;
            // The one-page report needs a larger top margin for its taller header block.
            this.ReportDocument.Layout.MarginTop = 1040;
            // Builds and renders the one-page report.
            this.CreateOnePageReport();
        }

        /// <summary>
        /// Creates the trip one page report.
        /// </summary>
        private void CreateOnePageReport()
        {
            // This header builder calls GenerateHeader itself and then adds the totals block.
            this.GenerateOnePageReportHeader(m_tripInfo.ReportDate);
            this.GenerateFooter(m_tripInfo.ReportDate, m_tripInfo.VersionNumber);

            // Summary, detail and counts rows in one view.
            var data = this.CreateOnePageDataSource();

            this.ReportDocument.DataSource.Recordset = data;
            this.ReportDocument.Groups.Add("CategoryGroup",
                "Category", SortEnum.NoSort);

            var section = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            section.Height = 648;
            section.Visible = true;
            // Category heading repeats on continuation pages.
            section.Repeat = true;

            // Add a 43 pixel height white space for margin strip between page section contents and navigation title strip.
            Field whiteSpaceBandField = section.Fields.Add("whiteSpace", "", new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));
            whiteSpaceBandField.BackColor = Colors.White;
            whiteSpaceBandField.BorderColor = Colors.White;

            // The one-page report starts with the 11 point font.
            ReportDocument.Font = this.Font11;

            var pageSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            pageSection.Height = 300;
            pageSection.Visible = true;

            string onprintScript = "";
            string formatTemplate = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n"; // Used to reverse highlighted field
            string fieldName;
            bool showHeading;
            int i = 0;

            // Only the Description heading shows, at full width.
            int[] sectionHeaderWidths = new int[5] { (int)ReportDocument.Layout.Width, (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width) };
            // Same five percentages as the detail report.
            int[] detailFieldWidths = new int[5] { (int)(0.31 * ReportDocument.Layout.Width), (int)(0.13 * ReportDocument.Layout.Width), (int)(0.16 * ReportDocument.Layout.Width), (int)(0.268 * ReportDocument.Layout.Width), (int)(0.18 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] detailFieldAligns = new FieldAlignEnum[5] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            Rectangle headingRect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            foreach (DataColumn col in data.Table.Columns)
            {
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    //// Add headings
                    if (string.CompareOrdinal(col.ColumnName, "Description") == 0)
                    {
                        fieldName = "Category";
                        showHeading = true;
                    }
                    else
                    {
                        fieldName = string.Empty;
                        showHeading = false;
                    }

                    headingRect.Y = GROUP_HEADER_HALF_HEIGHT;
                    headingRect.Height = (int)(section.Height) - GROUP_HEADER_HALF_HEIGHT;
                    // Headings use the 11 point font here.
                    this.ReportDocument.Font = Font11;

                    Field headingField = section.Fields.Add(col.ColumnName + "Hdr", fieldName, headingRect);
                    // i gives the position, so only the first heading has width.
                    headingField.Width = sectionHeaderWidths[i];
                    headingField.Calculated = showHeading;
                    headingField.ForeColor = Colors.White;
                    headingField.BorderColor = Colors.DarkRed;
                    headingField.BackColor = Colors.DarkRed;
                    headingField.MarginLeft = 50d;
                    headingField.Align = FieldAlignEnum.LeftMiddle;

                    //// Add data
                    headingRect.Y = 0;
                    headingRect.Height = (int)(pageSection.Height);
                    headingRect.Width = detailFieldWidths[i];
                    // Detail values use the 10 point font.
                    this.ReportDocument.Font = Font10;
                    
                    fieldName = string.Format("fld{0}", i++);

                    Field detailField = pageSection.Fields.Add(fieldName, "[" + col.ColumnName + "]", headingRect);
                    detailField.Calculated = true;
                    // Wrapping is off when built; StartSection enables it per row.
                    detailField.WordWrap = false;
                    detailField.CanShrink = true;
                    detailField.CanGrow = true;
                    detailField.Align = detailFieldAligns[i - 1];
                    detailField.MarginBottom = 43d;

                    if (col.DataType == typeof(double))
                    {
                        onprintScript += string.Format(formatTemplate, fieldName);
                    }

                    headingRect.Offset(headingRect.Width, 0);
                }
            }

            pageSection.OnPrint = onprintScript;
            // Subscribed before Render so every section's printing is seen.
            ReportDocument.StartSection += new ReportEventHandler(ReportDocument_StartSection);     

            // Renders the one-page report.
            this.ReportDocument.Render();
        }

        /// <summary>
        /// Generates the one page report header.
        /// </summary>
        /// <param name="date">The date of the report.</param>
        private void GenerateOnePageReportHeader(string date)
        {
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            int fieldCount = 0;

            Section section = ReportDocument.Sections[SectionTypeEnum.Header];
            // Tall header with CanGrow, so it extends if its fields need more room.
            section.Height = 2160;
            section.Visible = true;
            section.BackColor = Colors.White;
            section.CanGrow = true;

            // The standard header content is added first and the totals fields follow.
            this.GenerateHeader(date);

            Field field;
            // The first totals row starts at 620 + 900 = 1520 units.
            int verticalSpacing = 620;

            //// To fit readable style, the whole width is sliced into 4 equal parts
            int tripValueWidth = (int)Math.Round((ReportDocument.Layout.Width + 200) / 4, 0);

            ReportDocument.Font = Font12;

            // Titles take 61% of a half and values 60%, so a pair slightly overruns its half. For
            // example, 5400 gives 3294 + 3240.
            int tripStatisticsTitleWidth = (tripValueWidth * 2) * 61 / 100;
            int tripStatisticsValueWidth = (tripValueWidth * 2) * 60 / 100;

            verticalSpacing += 900;

            string units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
            // Total engine distance with two decimals.
            string param = string.Format("@{0}", (int)SystemName.TotalEngineDistance);

            // Long localized labels get an extra 460 units above the row and a taller label field
            // so the text can wrap.
            if (CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Engine_Hours").Length > 25)
            {
                verticalSpacing += 460;
            }

            // Several fields share the name "OnePageReport"; they are placed by coordinates.
            field = section.Fields.Add("OnePageReport", CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Total_Engine_Distance"), 0, verticalSpacing, tripStatisticsTitleWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            // The value starts where its title's width ends.
            field = section.Fields.Add("OnePageReport", ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + "  " + units, tripStatisticsTitleWidth, verticalSpacing, tripStatisticsValueWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            param = string.Format("@{0}", (int)SystemName.TotalEngineHours);
            string timeUnits;
            // Engine hours are turned into time text with the time unit label in timeUnits.
            string postfix = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(ReversePolishNotationCalculator(param, DECIMAL_POINT_2)), ConvertTimeType.ConvertHoursToTime, out timeUnits);
            // The right pair starts at twice tripValueWidth, the middle of the header.
            field = section.Fields.Add("OnePageReport", CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Engine_Hours"), (tripValueWidth * 2), (verticalSpacing), tripStatisticsTitleWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            if (CommonViewModel.GetLocalizedContent("Report_TripLblTotal_Engine_Hours").Length > 25)
            {
                // A label longer than 25 characters gets a 600-unit field so it can wrap.
                field.Height = 600;
                // Remembers that the row needs the taller spacing.
                fieldCount++;
            }

            // Engine hours value placed after the right title.
            field = section.Fields.Add("FldTable", postfix + "  " + timeUnits, (tripValueWidth * 2) + tripStatisticsTitleWidth, (verticalSpacing), tripStatisticsValueWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            if (fieldCount > 0)
            {
                // A tall label moves the next row down by a larger step.
                verticalSpacing += FONT_HEIGHT_60PT;
            }
            else
            {
                verticalSpacing += FONT_HEIGHT_12PT;
            }

            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            param = string.Format("@{0}", (int)SystemName.TotalEngineFuelUsed);
            // The fuel title uses the value width.
            field = section.Fields.Add("OnePageReport", CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Fuel_Used"), 0, verticalSpacing, tripStatisticsValueWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            if (fieldCount > 0)
            {
                // Keeps this title the same height as the wrapped hours label.
                field.Height = 600;
            }

            // Total fuel value with two decimals.
            field = section.Fields.Add("OnePageReport", ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + "  " + units, tripStatisticsTitleWidth, verticalSpacing, tripStatisticsValueWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            param = string.Format("@{0}", (int)SystemName.TotalIdleFuelUsed);
            // Idle fuel title in the right pair.
            field = section.Fields.Add("OnePageReport", CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Idle_Fuel_Used"), (tripValueWidth * 2), verticalSpacing, tripStatisticsTitleWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;

            // The longer the localized label, the taller its field: more than 41 characters gives
            // 900 units, more than 25 gives 600.
            if (CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Idle_Fuel_Used").Length / 2 > 20)
            {
                field.Height = 900;
            }
            else if (CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Total_Idle_Fuel_Used").Length > 25)
            {
                field.Height = 600;
            }

            // Idle fuel value in the right pair.
            field = section.Fields.Add("OnePageReport", ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + "  " + units, (tripValueWidth * 2) + tripStatisticsTitleWidth, verticalSpacing, tripStatisticsValueWidth, FONT_HEIGHT_12PT);
            field.Align = FieldAlignEnum.LeftBottom;
        }

        /// <summary>
        /// Create trip data source for one page report.
        /// </summary>
        /// <returns>Returns rows of trip data.</returns>
        private DataView CreateOnePageDataSource()
        {
            DataTable onePageData = new DataTable("OnePageTripDataTable");
            onePageData.Columns.Add("Category", typeof(string));
            onePageData.Columns.Add("Description", typeof(string));
            onePageData.Columns.Add("Value1", typeof(string));
            onePageData.Columns.Add("Value2", typeof(string));
            onePageData.Columns.Add("Value3", typeof(string));
            onePageData.Columns.Add("Value4", typeof(string));

            // The summary table receives the detail rows and then the counts rows.
            DataTable summaryData = CreateOnePageTripSummaryData();
            summaryData.Merge(CreateTripDetailData());
            // The three tables merge by matching column names, so the rows come out summary first,
            // then detail, then counts.
            summaryData.Merge(CreateOnePageTripCountsData());

            // Returns the view over the merged table.
            return summaryData.DefaultView;
        }

        /// <summary>
        /// Creates the one page trip summary data.
        /// </summary>
        /// <returns>Returns rows of one page trip summary data.</returns>
        private DataTable CreateOnePageTripSummaryData()
        {
            string param, postfix;
            string units = string.Empty, sectionHeader = string.Empty, value = string.Empty;

            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            TripStructure structure;
            string timeUnits;

            // Same six columns as the other tables, so they can merge.
            DataTable summaryData = new DataTable("tripSummaryDataTable");
            summaryData.Columns.Add("Category", typeof(string));
            summaryData.Columns.Add("Description", typeof(string));
            summaryData.Columns.Add("Value1", typeof(string));
            summaryData.Columns.Add("Value2", typeof(string));
            summaryData.Columns.Add("Value3", typeof(string));
            summaryData.Columns.Add("Value4", typeof(string));

            //// Distance            
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Miles, 0).UnitLabel;
            // The distance expression is built here and used in the first row.
            param = string.Format("@{0}", (int)SystemName.TDistance);

            //// Average engine speed
            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.AverageEngineSpeed);
            // Distance on the left, average engine speed on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblDistance"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblAverageEngineSpeed"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader });

            //// Fuel            
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.LBhr, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBhr, 0).UnitLabel;
                param = string.Format("@{0}", (int)SystemName.TTotalFuelUsed);
            }
            else
            {
                param = string.Format("@{0}", (int)SystemName.TotalFuelUsed);
            }

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.AverageVehicleSpeed);
            // Fuel on the left, average vehicle speed on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblFuel"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblAverageVehicleSpeed"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader });

            //// Fuel economy            
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mileskwh, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mileskwh, 0).UnitLabel;
                param = string.Format("@{0}", (int)SystemName.TTripFuelEconomy);
            }
            else
            {
                param = string.Format("@{0}", (int)SystemName.TripFuelEconomy);
            }

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.AverageEngineLoad);
            // Fuel economy on the left, average engine load on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblFuel_Economy"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblAverageEngineLoad"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_1) + " " + sectionHeader });

            //// Driving fuel economy            
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;
            if (m_gasEngine)
            {
                units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mileskwh, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mileskwh, 0).UnitLabel;
                param = string.Format("@{0}", (int)SystemName.TDrivingFuelEconomy);
            }
            else
            {
                param = string.Format("@{0}", (int)SystemName.DrivingFuelEconomy);
            }

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.MaxVehicleSpeed);
            // Driving fuel economy on the left, maximum vehicle speed on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblDriving_Fuel_Economy"), ReversePolishNotationCalculator(param, DECIMAL_POINT_2) + " " + units, "", CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Max_Vehicle_Speed"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader });

            //// Trip Time
            m_tripDictionary.TryGetValue(SystemName.TotalTime, out structure);
            // Trip time from the dictionary, converted to time text.
            value = UnitConversionManager.Instance.ConvertDataToTime(structure.Value, ConvertTimeType.ConvertHoursToTime, out timeUnits);

            sectionHeader = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
            postfix = string.Format("@{0}", (int)SystemName.MaxEngineSpeed);
            // Time on the left, maximum engine speed on the right.
            summaryData.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_TripLblTrip_Summary"), CommonViewModel.GetLocalizedContent("Report_TripLblTime"), value, "", CommonViewModel.GetLocalizedContent("Report_TripLblMaximumEngineSpeed"), ReversePolishNotationCalculator(postfix, DECIMAL_POINT_0) + " " + sectionHeader });

            // Returned as a table for merging.
            return summaryData;
        }

        /// <summary>
        /// Creates the one page trip counts data.
        /// </summary>
        /// <returns>Returns rows of trip counts data.</returns>
        private DataTable CreateOnePageTripCountsData()
        {
            string param, description, aftParam;
            string units = string.Empty;
            string countUnits = string.Empty;

            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            //// ECM Trip count section header items.
            DataTable onePageData = new DataTable("TripOnePageDataTable");
            onePageData.Columns.Add("Category", typeof(string));
            onePageData.Columns.Add("Description", typeof(string));
            onePageData.Columns.Add("Value1", typeof(string));
            onePageData.Columns.Add("Value2", typeof(string));
            onePageData.Columns.Add("Value3", typeof(string));
            onePageData.Columns.Add("Value4", typeof(string));

            string categoryTitle = string.Empty;

            // The category title depends on whether AFT rows are shown.
            if (m_showAFTParams)
            {
                categoryTitle = CommonViewModel.GetLocalizedContent("Report_TripLblTripOnePageCountAfterTreatmentCategoryHeading");
            }
            else
            {
                categoryTitle = CommonViewModel.GetLocalizedContent("Report_TripLblCounts");
            }

            //// Service brake applications per 1000 distance units and total dosing fuel
            description = CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Service_Brake_Applications");
            // Brake applications per 1000 distance units: count / (distance / 1000). For example,
            // 50 over 2000 distance gives 50 / 2 = 25. A zero distance gives 0 through the
            // divide-by-zero rule.
            param = string.Format("@{0} @{1} 1000 / /", (int)SystemName.BrakeApplications, (int)SystemName.TDistance);

            // Rate rounded to no decimals.
            string brakeRate = ReversePolishNotationCalculator(param, DECIMAL_POINT_0);
            // The gallons per hour label for the dosing fuel value.
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            aftParam = string.Format("@{0}", (int)SystemName.TOTALFUELUSEDFORDOSING);

            if (m_showAFTParams)
            {
                // Brake rate on the left, dosing fuel on the right.
                onePageData.Rows.Add(new object[] { categoryTitle, description, brakeRate, "", CommonViewModel.GetLocalizedContent("Report_TripLblTI_AFT_Total_Dosing_Fuel_Sum"), ReversePolishNotationCalculator(aftParam, DECIMAL_POINT_2) + " " + units });
            }
            else
            {
                // Without AFT parameters only the first three columns are filled; DataTable leaves
                // the rest null.
                onePageData.Rows.Add(new object[] { categoryTitle, description, brakeRate });
            }

            //// Number of sudden decels and diesel exhaust fluid used
            param = string.Format("@{0}", (int)SystemName.NumberOfSuddenDecels);
            units = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GPH, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GPH, 0).UnitLabel;
            aftParam = string.Format("@{0}", (int)SystemName.TotalDosingFuelSum);

            if (m_showAFTParams)
            {
                // Sudden decelerations on the left, diesel exhaust fluid on the right.
                onePageData.Rows.Add(new object[] { categoryTitle, CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Number_of_Sudden_Decels"), ReversePolishNotationCalculator(param, DECIMAL_POINT_0), "", CommonViewModel.GetLocalizedContent("Report_TripLblTI_Trip_Diesel_Exhaust_Fluid_Used"), ReversePolishNotationCalculator(aftParam, DECIMAL_POINT_2) + " " + units });
            }
            else
            {
                onePageData.Rows.Add(new object[] { categoryTitle, CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Number_of_Sudden_Decels"), ReversePolishNotationCalculator(param, DECIMAL_POINT_0) });
            }

            //// Number of coasts out of gear and total complete regens
            param = string.Format("@{0}", (int)SystemName.NumberOfCoasts);
            // Counts label for regenerations.
            countUnits = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Counts, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Counts, 0).UnitLabel;
            aftParam = string.Format("@{0}", (int)SystemName.TTotalCompleteRegens);

            if (m_showAFTParams)
            {
                // Coasts on the left, complete regenerations on the right.
                onePageData.Rows.Add(new object[] { categoryTitle, CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Out_of_Gear_Number_of_Coasts"), ReversePolishNotationCalculator(param, DECIMAL_POINT_0), "", CommonViewModel.GetLocalizedContent("Report_TripLblTI_AFT_Total_Complete_Regens"), ReversePolishNotationCalculator(aftParam, DECIMAL_POINT_0) + " " + countUnits });
            }
            else
            {
                onePageData.Rows.Add(new object[] { categoryTitle, CommonViewModel.GetLocalizedContent("Report_TripLblTI_Vehicle_Trip_Out_of_Gear_Number_of_Coasts"), ReversePolishNotationCalculator(param, DECIMAL_POINT_0) });
            }

            //// Service brake applications and peak soot fill monitor status
            param = string.Format("@{0}", (int)SystemName.BrakeApplications);
            // Service brake applications as a raw count.
            description = CommonViewModel.GetLocalizedContent("Report_TripLblService_Brake_Applications");
            aftParam = string.Format("@{0}", (int)SystemName.TotalPeakSootFillMonitorSta);
            // The status is computed before the check below even when AFT rows are hidden; only
            // its display depends on m_showAFTParams.
            string monitorStatus = ((PeakSootFillMonitorStatus)Convert.ToInt16(ReversePolishNotationCalculator(aftParam, DECIMAL_POINT_0))).ToString();

            if (m_showAFTParams)
            {
                // Brake count on the left, monitor status on the right.
                onePageData.Rows.Add(new object[] { categoryTitle, description, ReversePolishNotationCalculator(param, DECIMAL_POINT_0), "", CommonViewModel.GetLocalizedContent("Report_TripLblTotalPeakSootFillMonitorStatus"), monitorStatus });
            }
            else
            {
                onePageData.Rows.Add(new object[] { categoryTitle, description, ReversePolishNotationCalculator(param, DECIMAL_POINT_0) });
            }

            //// Idle shutdowns and peak soot filter delta pressure
            param = string.Format("@{0}", (int)SystemName.TIdleShutdownsTrip);
            // countUnits now holds the pressure label for the last row.
            countUnits = displayEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.InchesHg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.InchesHg, 0).UnitLabel;
            aftParam = string.Format("@{0}", (int)SystemName.TTOTALPEAKSOOTFILTERDELTAPRESSURE);

            if (m_showAFTParams)
            {
                // Idle shutdowns on the left, filter delta pressure on the right.
                onePageData.Rows.Add(new object[] { categoryTitle, CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Trip_Idle_Shutdowns"), ReversePolishNotationCalculator(param, DECIMAL_POINT_0), "", CommonViewModel.GetLocalizedContent("Report_TripLblTotalPeakSootFilterDeltaPressure"), ReversePolishNotationCalculator(aftParam, DECIMAL_POINT_2) + " " + countUnits });
            }
            else
            {
                onePageData.Rows.Add(new object[] { categoryTitle, CommonViewModel.GetLocalizedContent("Report_TripLblTI_Base_Trip_Idle_Shutdowns"), ReversePolishNotationCalculator(param, DECIMAL_POINT_0) });
            }

            // Merged after the detail rows by CreateOnePageDataSource.
            return onePageData;
        }
        #endregion

        #region Chart Operations
        #region Reverse Polish Notation
        /// <summary>
        /// Reverse polish notation calculator.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="precision">The precision.</param>
        /// <returns>Returns a string of calculated figures.</returns>
        private string ReversePolishNotationCalculator(string param, int precision)
        {
            // Evaluates a space-separated postfix expression. Tokens starting with '@' are
            // SystemName ids looked up in the trip dictionary, bare numbers are pushed as doubles,
            // and '+', '-', '*', '/' pop two operands. Example: "100 @a @b / *" with a = 30 and b
            // = 120 pushes 100, 30, 120, then "/" gives 30 / 120 = 0.25 and "*" gives 100 * 0.25 =
            // 25, returned as "25.0" at precision 1.
            Stack<object> result = new Stack<object>();
            // Out target of each dictionary lookup.
            TripStructure structure;
            // Holds the most recent operator result and, at the end, the final value.
            double tempResult = 0;

            // A token containing any of these characters goes to the operator branch.
            char[] splitter = { '+', '-', '*', '/' };

            string[] postfixTokenList = param.Split(' ');
            foreach (string token in postfixTokenList)
            {
                if (token.Contains("@"))
                {
                    // The text after '@' must be an integer; other text makes Convert.ToInt32
                    // throw.
                    SystemName systemName = (SystemName)(Convert.ToInt32(token.TrimStart('@')));
                    // A missing key leaves structure at its default, so an absent parameter
                    // contributes its default Value instead of throwing.
                    m_tripDictionary.TryGetValue(systemName, out structure);
                    // The (double) unboxing casts below require each pushed object to be a boxed
                    // double.
                    result.Push(structure.Value);
                }
                else if (token.IndexOfAny(splitter) == -1)
                {
                    // Literal numbers such as 60, 100 and 1000 parse the same in any culture.
                    result.Push(Convert.ToDouble(token));
                }
                else
                {
                    // Every operator needs two operands already on the stack; a malformed
                    // expression throws FormatException rather than popping an empty stack.
                    if (result.Count < 2)
                    {
                        throw new FormatException();
                    }

                    // The first pop is the right-hand operand, so "a b -" computes a - b and "a b
                    // /" computes a / b.
                    double tempValue1 = (double)result.Pop();
                    // The second pop is the left-hand operand.
                    double tempValue2 = (double)result.Pop();

                    // An operator token matching none of the four cases pushes the previous
                    // tempResult again.
                    switch (token)
                    {
                        case "+":
                            // Left plus right.
                            tempResult = tempValue2 + tempValue1;
                            break;
                        case "-":
                            // For example "8 3 -" gives 8 - 3 = 5.
                            tempResult = tempValue2 - tempValue1;
                            break;
                        case "*":
                            // Multiplication is order-independent.
                            tempResult = tempValue2 * tempValue1;
                            break;
                        case "/":
                            // Division by zero yields 0, so a percentage with a zero total (for
                            // example no trip time recorded) prints "0.0" instead of Infinity or
                            // NaN.
                            if (tempValue1 == 0.00)
                            {
                                tempResult = 0;
                            }
                            else
                            {
                                // For example "100 4 /" gives 25.
                                tempResult = tempValue2 / tempValue1;
                            }

                            break;
                    }

                    // The result replaces the two operands on the stack.
                    result.Push(tempResult);
                }
            }

            // A well-formed expression leaves exactly one value; leftover operands, or an empty
            // string, throw FormatException.
            if (result.Count == 1)
            {
                // The single remaining value is the result.
                tempResult = (double)result.Pop();
            }
            else
            {
                throw new FormatException();
            }

            // Precision becomes a fixed-point format, e.g. 2 gives "F2", so 12.345 prints as
            // "12.35". The current culture decides the decimal separator.
            string format = string.Format("F{0}", precision);
            // F0 rounds to whole numbers, so 61.7 gives "62".
            return tempResult.ToString(format);
        }
        #endregion
        #endregion
    }
}
