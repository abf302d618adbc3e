/*
 * Builds a ComponentOne C1Report document and exports it from a save dialog. The constructor
 * creates the report and resets it to an empty portrait Letter page. Callers then set Title,
 * DeviceInfo, ReportDate and ReportType. Next they call GenerateHeader or GenerateSpecialHeader,
 * and GenerateFooter, which add fields to the header and page-footer sections of the one shared
 * m_Report. ExportReport then takes its file name and format list from ReportType, UnitID and
 * ReportDate and renders the finished report. GenerateHeader records the top of its last table row
 * in m_LastHeaderTop for derived classes.
 */
#region Namespace
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;

using C1.C1Report;
using C1.C1Report.Util;

using EcmDataManagement = Torlalor.LorvoRix.Common.EcmDataManagement;
using System.Text.RegularExpressions;
using MultilingualFramework;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.Common.Logging;
#endregion

#region Namespace
namespace Torlalor.LorvoRix.ReportManager
{
    public abstract class BaseReportTemplate
    {
        #region Member Variables
        /// <summary>
        /// Positions and sizes in this class are in twips, 1440 per inch, so SECTION_HEADER_HEIGHT
        /// is 1.5 * 1440 = 2160 and SECTION_FOOTER_HEIGHT is 0.5 * 1440 = 720.
        /// </summary>
        protected const int TWIP_PER_INCH = 1440;
        protected const int POINT_PER_INCH = 72;
        protected const int TWIP_TO_POINT_RATIO = 20;
        /// <summary>
        /// Field heights and offsets in twips for the header layout; for example FONT_HEIGHT_12PT
        /// (300) is the step between header table rows and FONT_HEIGHT_15PT (370) is the
        /// short-title height.
        /// </summary>
        protected const int FONT_HEIGHT_20PT = 490;
        protected const int FONT_HEIGHT_15PT = 370;
        protected const int FONT_HEIGHT_90PT = 980;
        protected const int FONT_HEIGHT_12PT = 300;
        protected const int FONT_HEIGHT_14PT = 320;
        protected const int FONT_HEIGHT_11PT = 280;
        protected const int FONT_HEIGHT_10PT = 260;
        protected const int FONT_HEIGHT_60PT = 600 ;

        protected const float SECTION_HEADER_HEIGHT = 1.5f * TWIP_PER_INCH;
        protected const float SECTION_FOOTER_HEIGHT = 0.5f * TWIP_PER_INCH;
        /// <summary>
        /// Derived from POINT_PER_INCH: 9 * 72 = 648 and 4 * 72 = 288.
        /// </summary>
        protected const int GROUP_HEADER_HEIGHT = 9 * POINT_PER_INCH;
        protected const int GROUP_HEADER_HALF_HEIGHT = 4 * POINT_PER_INCH;
        protected const int DETAIL_MARGIN = 43;
        protected const int DEFAULT_WIDTH = 1000;
        protected const int FOOTER_LINE_WIDTH = 20;
        protected const int DECIMAL_POINT_0 = 0;
        protected const int DECIMAL_POINT_1 = 1;
        protected const int DECIMAL_POINT_2 = 2;

        /// <summary>
        /// The header and footer methods assign these to the report font before adding each group
        /// of fields.
        /// </summary>
        protected FontHolder Font9 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 9, System.Drawing.FontStyle.Regular));
        protected FontHolder Font10 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 10, System.Drawing.FontStyle.Regular));
        protected FontHolder Font11 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 11, System.Drawing.FontStyle.Regular));
        protected FontHolder Font12 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 12, System.Drawing.FontStyle.Regular));
        protected FontHolder Font14 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 14, System.Drawing.FontStyle.Regular));
        protected FontHolder Font18 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 18, System.Drawing.FontStyle.Regular));
        protected FontHolder Font20 = new FontHolder(new System.Drawing.Font("Arial Unicode MS", 20, System.Drawing.FontStyle.Regular));

        /// <summary>
        /// Created once in the constructor and exposed through ReportDocument; every method here
        /// writes into this same report.
        /// </summary>
        private C1Report m_Report = null;
        /// <summary>
        /// Set by GenerateHeader to the top of its third row: 620 + 300 + 300 = 1220 for a title of
        /// up to 45 characters, 1110 + 600 = 1710 for a longer one.
        /// </summary>
        protected int m_LastHeaderTop;
        private string m_Title;
        private string m_PictureStreamPath;
        private EcmDataManagement.DeviceInformationStructure m_DeviceInfo;
        private DateTime m_ReportDate;
        /// <summary>
        /// Chooses both the file-name prefix and the allowed formats in ExportReport.
        /// </summary>
        TypesOfEngineData m_ReportType;
        #endregion

        #region Construction and Destruction

        public BaseReportTemplate()
        {
            m_Report = new C1Report();

            // ClearReport is virtual, so an override in a derived class runs here, before that
            // class's own constructor body.
            ClearReport();
        }
        #endregion
        #region Properties

        public C1Report ReportDocument
        {
            get
            {
                return m_Report;
            }
        }

        /// <summary>
        /// Report Title
        /// </summary>
        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
                // GenerateHeader reads m_Title.Length, so Title must be set to a non-null value
                // before the header is built.
                m_Report.ReportName = m_Title;
            }
        }
        public string PictureStreamPath
        {
            get { return m_PictureStreamPath; }
            set { m_PictureStreamPath = value; }
        }

        public EcmDataManagement.DeviceInformationStructure DeviceInfo
        {
            get
            {
                return m_DeviceInfo;
            }
            set
            {
                m_DeviceInfo = value;
            }
        }

        /// <summary>
        /// Extraction Date
        /// </summary>
        public DateTime ReportDate
        {
            get
            {
                return m_ReportDate;
            }
            set
            {
                m_ReportDate = value;
            }
        }

        public TypesOfEngineData ReportType
        {
            get
            {
                return m_ReportType;
            }
            set
            {
                m_ReportType = value;
            }
        }


        #endregion

        #region Public Function

        /// <summary>
        /// Asks for a file name and saves the report in the chosen format.
        /// </summary>
        /// <returns>The saved file name, or an empty string if cancelled.</returns>
        public virtual string ExportReport()
        {
            // Prefix of the suggested file name: "HR" for History, "CP" for ReportComparison,
            // otherwise the trimmed UnitID.
            string temp = string.Empty;
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

            //Use unit number for ECM type
            if (ReportType == TypesOfEngineData.History)
            {
                temp = "HR";
            }
            else if (ReportType == TypesOfEngineData.ReportComparison)
            {
                temp = "CP";
            }
            else
            {
                temp = m_DeviceInfo.UnitID.Trim();
            }
            // Slashes in the culture's short date become underscores because they cannot appear in
            // a file name; the enum name is appended, giving for example "HR-<date> History".
            saveFileDialog.FileName = String.Format("{0}-{1}", temp, m_ReportDate.ToShortDateString().Replace('/', '_'));
            saveFileDialog.FileName = (saveFileDialog.FileName + " " + ReportType.ToString());
            saveFileDialog.DefaultExt = ".pdf";
            // These four report types can only be saved as PDF; every other type may also be saved
            // as paged text or Excel.
            if (m_ReportType == TypesOfEngineData.SuddenDecel || m_ReportType == TypesOfEngineData.DutyCycle ||
                m_ReportType == TypesOfEngineData.History || m_ReportType == TypesOfEngineData.FuelEconomy)
            {
                saveFileDialog.Filter = "PDF|*.pdf";
            }
            else
            {
                saveFileDialog.Filter = "PDF|*.pdf|Text|*.txt|Excel Workbook|*.xls";
            }
            // ShowDialog returns a nullable bool; only true renders, and a cancel or null result
            // falls through to return an empty string.
            Nullable<bool> results = saveFileDialog.ShowDialog();
            try
            {
                if (results == true)
                {
                    // FilterIndex is 1-based: 2 is Text and 3 is Excel in the three-entry filter.
                    // With the PDF-only filter the index stays 1, so those reports always reach
                    // the PDF branch.
                    if (saveFileDialog.FilterIndex == 2)
                    {
                        m_Report.RenderToFile(saveFileDialog.FileName,
                            C1.C1Report.FileFormatEnum.TextPaged);
                    }
                    else if (saveFileDialog.FilterIndex == 3)
                    {
                        m_Report.RenderToFile(saveFileDialog.FileName,
                            C1.C1Report.FileFormatEnum.Excel);
                    }
                    else
                    {
                        m_Report.RenderToFile(saveFileDialog.FileName,
                            C1.C1Report.FileFormatEnum.PDF);
                    }
                    return saveFileDialog.FileName;
                }
            }
            catch (IOException ex)
            {
                // Only IOException is logged and the log flushed before it is rethrown; other
                // exceptions from rendering propagate unlogged.
                LoggingManager.Logger.Log(LoggingLevels.WARN, "Export report caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return "";
        }
        /// <summary>
        /// Exports the report using the given text as unit ID.
        /// </summary>
        /// <param name="name">Text for file name</param>
        /// <returns></returns>
        public virtual string ExportReport(string name)
        {
            // The new UnitID stays in m_DeviceInfo, so later header generation shows it too. For
            // History and ReportComparison reports the name does not reach the file name, which
            // uses a fixed prefix.
            m_DeviceInfo.UnitID = name;
            return ExportReport();
        }
        /// <summary>
        /// Saves the report as an Excel file.
        /// </summary>
        /// <param name="path"></param>
        public void SaveReportAsExcelFile(string path)
        {
            // Renders straight to the given path with no dialog and no exception handling.
            m_Report.RenderToFile(path, C1.C1Report.FileFormatEnum.Excel);
        }

        #endregion

        #region Private/Protected Functions

        /// <summary>
        /// Clear the report contents
        /// </summary>
        protected virtual void ClearReport()
        {
            // Clearing removes all sections and fields, so the font, orientation and paper size
            // are set again afterwards.
            m_Report.Clear();
            m_Report.Font.Name = "Arial Unicode MS";
            Layout layout = m_Report.Layout;
            layout.Orientation = OrientationEnum.Portrait;
            layout.PaperSize = System.Drawing.Printing.PaperKind.Letter;
        }

        /// <summary>
        /// This function add header for known engine info.
        /// </summary>
        public virtual void GenerateHeader(string date)
        {

            double rw = m_Report.Layout.Width;
            int hh = FONT_HEIGHT_15PT;
            Section h = m_Report.Sections[SectionTypeEnum.Header];

            // CanGrow lets the 2160-twip header extend if its fields need more room.
            h.Height = (float)(SECTION_HEADER_HEIGHT);
            h.Visible = true;
            h.BackColor = System.Windows.Media.Colors.White;
            h.CanGrow = true;
            m_Report.Font = Font18;

            

            // The title spans the full layout width; hh is its height and also the top of the rule
            // line added after it.
            Field f1 = h.Fields.Add("FldTitle", m_Title, 0, 0, m_Report.Layout.Width, hh);
          
            // Titles longer than 45 characters get a 980-high top-aligned wrapping field, which
            // also pushes the rule and the table rows further down.
            if (m_Title.Length > 45)//Padding and font size changed for reports with longer titles
            {
                hh = FONT_HEIGHT_90PT;
                f1.Height = hh;
                f1.Align = FieldAlignEnum.GeneralTop;
                f1.WordWrap = true;
                
            }
            else
            {
                f1.Align = FieldAlignEnum.CenterMiddle;

            }
            f1.ForeColor = System.Windows.Media.Colors.Black;

            // An empty 20-twip field with a solid black border draws the rule under the title.
            f1 = h.Fields.Add("FldLine", "", 0, hh, m_Report.Layout.Width, 20);
            f1.BorderStyle = BorderStyleEnum.Solid;
            f1.BorderColor = System.Windows.Media.Colors.Black;
            // Top of the first table row: 620 below a short title, 1110 below a long one.
            int firstHead = 620;
            if (m_Title.Length > 45)//Padding and font size changed for reports with longer titles
            {
                firstHead = 1110;
            }
            // Four columns from the page width. For example, width 10000 gives colSize = 2550,
            // stWidth = 3060 - 548 = 2512, gWidth = 2040 + 800 = 2840, gWidth6 = 3060 - 600 = 2460
            // and r6Width = 2040. The row then ends at 9852. Integer division truncates, and
            // Convert.ToInt16 throws OverflowException above 32767.
            short colSize = System.Convert.ToInt16(Math.Round((m_Report.Layout.Width + 200) / 4, 0));
            int stWidth = colSize * 2 * 60 / 100 - 548;
            int gWidth = colSize * 2 * 40 / 100 + 800;
            int gWidth6 = colSize * 2 * 60 / 100 - FONT_HEIGHT_60PT;
            int r6Width = colSize * 2 * 40 / 100;
            m_Report.Font = Font10;

            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblEngine_Type"), 0, firstHead, stWidth, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            string engineModel = m_DeviceInfo.EngineModel;

            f1 = h.Fields.Add("FldTable", engineModel, stWidth, firstHead, gWidth, 260);
            f1.Align = FieldAlignEnum.CenterTop;
            // Left edges of the third and fourth columns: with the example widths, 2512 + 2840 =
            // 5352 and 5352 + 2460 = 7812.
            int gLeft6 = stWidth + gWidth;
            int g6Left = stWidth + gWidth + gWidth6;
            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblECM_Code"), gLeft6, firstHead, gWidth6, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            f1 = h.Fields.Add("FldTable", m_DeviceInfo.EcmCode, g6Left, firstHead, r6Width, 260);
            f1.Align = FieldAlignEnum.CenterTop;
            // Each table row is placed 300 twips below the previous one.
            firstHead = firstHead + FONT_HEIGHT_12PT;

            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblEngineSerialNumber"), 0, firstHead, stWidth, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            f1 = h.Fields.Add("FldTable", m_DeviceInfo.EngineSerialNumber, stWidth, firstHead, gWidth, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblSoftware_Phase"), gLeft6, firstHead, gWidth6, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            f1 = h.Fields.Add("FldTable", m_DeviceInfo.CalibrationVersion, g6Left, firstHead, r6Width, 260);
            f1.Align = FieldAlignEnum.CenterTop;
            firstHead = firstHead + FONT_HEIGHT_12PT;
            m_LastHeaderTop = firstHead;

            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblUnitID"), 0, firstHead, stWidth, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            // Deletes every run of characters outside letters, digits and _.?*$@#%&;: from the
            // unit ID, so "AB 12-3" is shown as "AB123".
            string identifier = Regex.Replace(m_DeviceInfo.UnitID, @"[^a-zA-Z0-9_.?*$@#%&;:]+", "", RegexOptions.Compiled);
            f1 = h.Fields.Add("FldTable", identifier, stWidth, firstHead, gWidth, 300);
            f1.Align = FieldAlignEnum.CenterTop;

            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblExtractionDate"), gLeft6, firstHead, gWidth6, 260);
            f1.Align = FieldAlignEnum.CenterTop;

            f1 = h.Fields.Add("FldTable", date, g6Left, firstHead, r6Width, 260);
            f1.Align = FieldAlignEnum.CenterTop;
            f1.WordWrap = true;//adding word wrap for showing full date value

        }


        /// <summary>
        /// Lighter alternative to GenerateHeader: title, rule and a single create-date line, with
        /// no device table. It also leaves m_LastHeaderTop unchanged.
        /// </summary>
        public virtual void GenerateSpecialHeader(string date)
        {
            Section h = ReportDocument.Sections[SectionTypeEnum.Header];
            // The header is given a 200-twip height, and CanGrow lets it extend to hold fields
            // placed further down.
            h.Height = 200;
            h.Visible = true;
            h.BackColor = System.Windows.Media.Colors.White;

            ReportDocument.Font = Font20;

            Field f1 = h.Fields.Add("FldTitle", Title, 0, 0, ReportDocument.Layout.Width, 1 * FONT_HEIGHT_15PT);
            f1.Align = FieldAlignEnum.CenterMiddle;
            f1.ForeColor = System.Windows.Media.Colors.Black;
            h.CanGrow = true;

            // The rule is at 490, just below the 370-high title field.
            f1 = h.Fields.Add("FldLine", "", 0, 1 * FONT_HEIGHT_20PT, ReportDocument.Layout.Width, 20);
            f1.BorderStyle = BorderStyleEnum.Solid;
            f1.BorderColor = System.Windows.Media.Colors.Black;

            ReportDocument.Font = Font12;
            f1 = h.Fields.Add("FldTable", CommonViewModel.GetLocalizedContent("Report_TempLblCreate_Date") + ": " + date, 0, 620, ReportDocument.Layout.Width, 260);
            f1.Align = FieldAlignEnum.CenterTop;
            f1.ForeColor = System.Windows.Media.Colors.Black;
            h.CanGrow = true;

            // The empty field reaches down to 1190 + 260 = 1450, adding blank space beneath the
            // date line.
            f1 = h.Fields.Add("whitespace", "", 0, 1190, ReportDocument.Layout.Width, 260);
        }

        /// <summary>
        /// This function adds the page footer.
        /// </summary>
        /// <param name="date"></param>
        protected void GenerateFooter(string date, string versionNumber)
        {
            Section f = m_Report.Sections[SectionTypeEnum.PageFooter];
            // 720-twip page footer that repeats on each page.
            f.Height = (float)SECTION_FOOTER_HEIGHT;
            f.Visible = true;
            m_Report.Font = Font12;

            // Half the page width, for example 5000 for width 10000: the version text fills the
            // left half and the page counter starts at the middle.
            short colSize = System.Convert.ToInt16(Math.Round((m_Report.Layout.Width) / 2, 0));
            string part1;
            // Any version string containing "1.5" anywhere gets a fixed English label; otherwise a
            // localized prefix is used. A null versionNumber throws here.
            if (versionNumber.Contains("1.5"))
            {
                part1 = "QuickCheck Version " + versionNumber;
            }
            else
            {
                part1 = CommonViewModel.GetLocalizedContent("Common_MainTitlePowerSpecv") + versionNumber;
            }


            Field f1 = f.Fields.Add("FldFooterLeft", part1, 0, 0, colSize, 260);

            // "Page" and "Pages" are C1Report built-in variables for the current and total page
            // numbers. They are inserted into the localized format string and evaluated because
            // the field is marked Calculated, so the format string must yield a valid expression.
            string pageNo = "Page";
            string pageNoTotalPage = "Pages";
            f1 = f.Fields.Add("FldFooterRight", String.Format(CommonViewModel.GetLocalizedContent("Report_TempLblPage"), pageNo, pageNoTotalPage), colSize, 0, colSize, 260);
            f1.Calculated = true;
            f1.Align = FieldAlignEnum.RightBottom;
            // The right footer field starts at the middle of the page and is stretched to the
            // right edge. Its right alignment keeps it apart from the version text on the left.
            f1.Width = m_Report.Layout.Width - f1.Left;

            // The rule is drawn at the top of the footer, across the full width, 20 twips high.
            f1 = f.Fields.Add("FldLine", "", 0, 0, m_Report.Layout.Width, FOOTER_LINE_WIDTH);
            f1.BorderStyle = BorderStyleEnum.Solid;
            f1.BorderColor = System.Windows.Media.Colors.Black;
        }

        #endregion


    }

}
#endregion
