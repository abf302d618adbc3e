/*
 * Builds the header of a RoadRelay report from stored device details and exports the rendered
 * report to a file the user picks. Callers set RoadRelayDeviceInfo and RoadRelayReportType first,
 * since both GenerateHeader and ExportReport read them. GenerateHeader lays out a title, a rule
 * line and a four-column grid of label/value pairs inside the document's Header section.
 * ExportReport suggests a file name, shows a save dialog, renders ReportDocument in the chosen
 * format and logs the result. ExportReport(string) replaces the unit ID before doing the same.
 */
using System;
using System.Diagnostics;
using C1.C1Report;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Microsoft.Win32;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Base Class for the RoadRelay Reports
    /// </summary>
    public class RRBaseReportTemplate : BaseReportTemplate
    {
        #region Variables

        /// <summary>
        /// Read by GenerateHeader and ExportReport. Its UnitID also starts the suggested file name,
        /// and ExportReport(string) can overwrite it.
        /// </summary>
        private RoadRelayDeviceInformationStructure m_RRDeviceInfo;
        /// <summary>
        /// Its ToString text is appended after a space to the suggested export file name.
        /// </summary>
        private TypesOfRoadRelayData m_RRReportType;

        #endregion

        #region Access Methods
        public RoadRelayDeviceInformationStructure RoadRelayDeviceInfo
        {
            get
            {
                return m_RRDeviceInfo;
            }
            set
            {
                m_RRDeviceInfo = value;
            }
        }

        public TypesOfRoadRelayData RoadRelayReportType
        {
            get
            {
                return m_RRReportType;
            }
            set
            {
                m_RRReportType = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Saves report to PDF file
        /// </summary>
        /// <returns>fileName</returns>
        public override string ExportReport()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            string fileName;
            fileName = "";

            // Suggested name is the trimmed UnitID (null counts as empty), a hyphen, the short
            // date with every '/' replaced by '_' so no path separators appear, a space, and the
            // report type. For example, UnitID " U7 " becomes "U7-" followed by the underscored
            // date and the type name.
            fileName = String.Format("{0}-{1}", (m_RRDeviceInfo.UnitID ?? string.Empty).Trim(), ReportDate.ToShortDateString().Replace('/', '_')) + " " + RoadRelayReportType.ToString();

            sfd.FileName = fileName;

            // Default file extension
            sfd.DefaultExt = ".pdf"; // Default file extension
            // Three filter entries, and FilterIndex counts from 1: 1 is PDF, 2 is Excel, 3 is
            // Text. The switch below maps these indexes to render formats.
            sfd.Filter = "PDF|*.pdf| Excel Workbook|*.xls|Text|*.txt";

            // ShowDialog returns bool?. It runs outside the try, so an exception raised while
            // showing the dialog reaches the caller and is not logged.
            bool? aResult = sfd.ShowDialog();

            try
            {
                // Both false (cancel) and null fall through to the string.Empty return.
                if (true == aResult)
                {
                    switch (sfd.FilterIndex)
                    {
                        case 2:
                            {
                                ReportDocument.RenderToFile(sfd.FileName, FileFormatEnum.Excel); 
                            }
                            break;
                        case 1:
                            {
                                ReportDocument.RenderToFile(sfd.FileName, FileFormatEnum.PDF); 
                            }
                            break;
                        case 3:
                            {
                                ReportDocument.RenderToFile(sfd.FileName, FileFormatEnum.Text); 
                            }
                            break;
                        // Any index outside 1–3 also renders as PDF.
                        default:
                            {
                                ReportDocument.RenderToFile(sfd.FileName, FileFormatEnum.PDF); 
                            }
                            break;
                    }

                    LoggingManager.Logger.Log(LoggingLevels.Low, "RoadRelay report successfully exported.");
                    // The log is written to file right after each entry, on success and on
                    // failure.
                    LoggingManager.Logger.WriteLogToFile();

                    // Returns the path the user actually chose, which may differ from the
                    // suggested name.
                    return sfd.FileName;
                }
            }
            catch (Exception ex)
            {
                // Render failures are logged with message and stack trace and are not rethrown.
                // The caller then gets string.Empty, the same as for a cancelled dialog.
                LoggingManager.Logger.Log(LoggingLevels.Exception, "Export report caught an exception. Exception - " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return string.Empty;
        }

        /// <summary>
        /// Saves report PDF file with Formatted Name
        /// </summary>
        /// <param name="name">File Name</param>
        /// <returns>filename</returns>
        public override string ExportReport(string name)
        {
            // Overwrites UnitID in the stored device info. The name therefore appears in headers
            // generated afterwards and starts the suggested file name.
            m_RRDeviceInfo.UnitID = name;
            return ExportReport();
        }

        /// <summary>
        /// Generates Header Section of the Report
        /// </summary>
        public override void GenerateHeader(string date)
        {

            // Create the section
            double sectionWidth = ReportDocument.Layout.Width;
            // Reuses the document's existing Header section. The height is 90*24 = 2160, and
            // CanGrow lets the section expand if the fields need more room.
            Section hdrSect = ReportDocument.Sections[SectionTypeEnum.Header];
            hdrSect.Height = 90 * 24;
            hdrSect.BackColor = System.Windows.Media.Colors.White;
            hdrSect.Visible = true;
            hdrSect.CanGrow = true;
            ReportDocument.Font.Size = 20;
            // The title spans the full layout width with height 20*24+10 = 490. It is added while
            // the document font size is 20; the size is set to 12 before the later fields.
            Field fldHdrTitle = hdrSect.Fields.Add("FldTitle", this.Title, 0, 0, ReportDocument.Layout.Width, (20 * 24) + 10);
            fldHdrTitle.Align = FieldAlignEnum.RightMiddle;
            fldHdrTitle.ForeColor = System.Windows.Media.Colors.Black;

            // Every value below falls back to "N/A" when its source text is null or empty, so no
            // grid cell is blank.
            string rrType = String.IsNullOrEmpty(GetRoadRelayType(m_RRDeviceInfo.EcmId)) ? "N/A" : GetRoadRelayType(m_RRDeviceInfo.EcmId);
            string fingerPrint = String.IsNullOrEmpty(m_RRDeviceInfo.CalibrationVersion) ? "N/A" : m_RRDeviceInfo.CalibrationVersion;
            string unitId = String.IsNullOrEmpty(m_RRDeviceInfo.UnitID) ? "N/A" : m_RRDeviceInfo.UnitID;
            string esn = String.IsNullOrEmpty(m_RRDeviceInfo.EngineSerialNumber) ? "N/A" : m_RRDeviceInfo.EngineSerialNumber;
            string lastPCIDUsed = String.IsNullOrEmpty(m_RRDeviceInfo.LastPcidUsed) ? "N/A" : m_RRDeviceInfo.LastPcidUsed;
            string lastToolUsed = String.IsNullOrEmpty(m_RRDeviceInfo.LastToolUsed) ? "N/A" : m_RRDeviceInfo.LastToolUsed;
            string utcRTC = String.IsNullOrEmpty(m_RRDeviceInfo.UTCRTC) ? "N/A" : m_RRDeviceInfo.UTCRTC;
            // A module serial of "-1" also counts as missing.
            string rrSerialNumber = String.IsNullOrEmpty(m_RRDeviceInfo.ModuleSerialNumber) || (m_RRDeviceInfo.ModuleSerialNumber == "-1") ? "N/A" : m_RRDeviceInfo.ModuleSerialNumber;
            // The last-tool-used date is converted to local time and formatted with DateTime's
            // default ToString.
            string lastToolUsedDate = String.IsNullOrEmpty(m_RRDeviceInfo.LastToolUsedDate.ToLocalTime().ToString()) ? "N/A" : m_RRDeviceInfo.LastToolUsedDate.ToLocalTime().ToString(); 

            // Holds a quarter of the layout width, rounded to a whole number, and every grid
            // column is placed from it. For a width of 10000 it is 2500, giving column lefts 0,
            // 2526, 5078 and 7380 (2.94*2500+30). Convert.ToInt16 throws OverflowException if the
            // rounded quarter exceeds 32767.
            Int16 halfsectionWidth = Convert.ToInt16(Math.Round(ReportDocument.Layout.Width / 4, 0));

            ReportDocument.Font.Size = 12;
            // An empty field with a solid black border sits directly under the title (top 490,
            // height 20) and draws the separator rule.
            Field fldHdrLine = hdrSect.Fields.Add("FldLine", "", 0, (20 * 24) + 10, ReportDocument.Layout.Width, 20);
            fldHdrLine.BorderStyle = BorderStyleEnum.Solid;
            fldHdrLine.BorderColor = System.Windows.Media.Colors.Black;

            // The first grid row starts at 620, which leaves 110 units below the rule's bottom
            // edge at 510.
            int fontHeight = (20 * 24) + 140;

            // Summary header
            Field fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("RoadRelay_Type"), 0, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", rrType, halfsectionWidth + 26, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("UnitID"), halfsectionWidth * 2 + 78, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", unitId, halfsectionWidth * 2.94 + 30, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;

            // Each following row moves down by the inherited FONT_HEIGHT_12PT. The rows are
            // type/unit ID, software version/last PCID, clock/last tool, serial/last tool date,
            // and engine serial/extraction date.
            fontHeight = fontHeight + FONT_HEIGHT_12PT;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("RoadRelay_Software_Version"), 0, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", fingerPrint, halfsectionWidth + 26, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("Last_PCID_Used"), halfsectionWidth * 2 + 78, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", lastPCIDUsed, halfsectionWidth * 2.94 + 30, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;

            fontHeight = fontHeight + FONT_HEIGHT_12PT;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("RoadRelay_Clock"), 0, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            // The clock value cell is 80 units wider than the other value cells.
            fldHdrTable = hdrSect.Fields.Add("FldTable", utcRTC, halfsectionWidth + 26, fontHeight, halfsectionWidth + 80, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("Last_Tool_Used"), halfsectionWidth * 2 + 78, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", lastToolUsed, halfsectionWidth * 2.94 + 30, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;

            fontHeight = fontHeight + FONT_HEIGHT_12PT;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("RR_Serial_Numver"), 0, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", rrSerialNumber, halfsectionWidth + 26, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("Last_Tool_Used_Date"), halfsectionWidth * 2 + 78, fontHeight, halfsectionWidth, 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;

            // The last-tool-used date is shown only for RoadRelay5 devices. All others show "N/A"
            // even when a date is present.
            if (m_RRDeviceInfo.IsRoadRelay5 == false)
            {
                lastToolUsedDate = "N/A";
            }

            fldHdrTable = hdrSect.Fields.Add("FldTable", lastToolUsedDate, halfsectionWidth * 2.94 + 30, fontHeight, (halfsectionWidth * 1.2), 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;

            fontHeight = fontHeight + FONT_HEIGHT_12PT;
            // The top of the fifth row is stored in the inherited m_LastHeaderTop. It is taken
            // after the row increment and before that row's fields are added.
            m_LastHeaderTop = fontHeight;
            // Cells in this last row are widened to 1.1 quarters, and the date cells to 1.2
            // quarters.
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("EngineSerialNumber"), 0, fontHeight, (halfsectionWidth * 1.1), 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", esn, halfsectionWidth + 26, fontHeight, (halfsectionWidth * 1.1), 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            fldHdrTable = hdrSect.Fields.Add("FldTable", ReportManager.Instance.ResourceFile.GetString("ExtractionDate"), halfsectionWidth * 2 + 78, fontHeight, (halfsectionWidth * 1.1), 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
            // The date argument is shown as passed in, with no formatting and no "N/A" fallback.
            fldHdrTable = hdrSect.Fields.Add("FldTable", date, halfsectionWidth * 2.94 + 30, fontHeight, (halfsectionWidth * 1.2), 13 * 20);
            fldHdrTable.Align = FieldAlignEnum.RightTop;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Returns RoadRelay Type as a string based on RoadRelay  model number
        /// </summary>
        /// <param name="rrId"></param>
        /// <returns></returns>
        public string GetRoadRelayType(Int16 rrId)
        {
            string rrType = string.Empty;
            // Only the RoadRelay4 and RoadRelay5 ids are recognised, and each yields its enum
            // member name. Any other id yields "Incorrect RR type", so the result is never empty.
            switch (rrId)
            {
                case (Int16)EcmId.RoadRelay4:
                    rrType = EcmId.RoadRelay4.ToString(); // RoadRelay 4   
                    break;
                case (Int16)EcmId.RoadRelay5:
                    rrType = EcmId.RoadRelay5.ToString();              
                    break;
                default:
                    rrType = "Incorrect RR type";
                    break;
            }

            return rrType;
        }
        #endregion
    }
}
