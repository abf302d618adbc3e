/*
 * Turns one DutyCycle capture into a report of three load-versus-RPM percentage maps. The
 * constructor flattens the duty-cycle parameters into a string DataTable, then parses that table
 * back into three chart grid series that callers fetch with GetDataSeries. Each chart must be
 * rendered to an image through RenderChartImage before CreateReport lays out the C1Report sections
 * and blocks until rendering ends. During rendering, a StartSection handler inserts those images
 * and restyles each detail row. CreateAutoExportReport builds the same tables without charts, and
 * the export methods either write the rendered document to a file or build a parallel XML
 * document.
 */
using C1.C1Report;
using C1.WPF.C1Chart3D;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using CommonViewModel = MultilingualFramework.ViewModels.CommonViewModel;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Report template for duty-cycle data. The members not declared here (ReportDocument, the
    /// fonts, DEFAULT_WIDTH, FONT_HEIGHT_12PT, GROUP_HEADER_HALF_HEIGHT and the header, footer and
    /// clear helpers) come from BaseReportTemplate. One instance holds one data view and one set of
    /// chart images, and both report builders reuse them.
    /// </summary>
    public class FormatDutyCycleReport : BaseReportTemplate
    {

        #region Members

        /// <summary>
        /// Capture passed to the constructor. Every parameter lookup in this class searches its
        /// BinaryDutyCycleData.DutyCycleParameters by SystemNameId. Its ExtractDate, ReportDate and
        /// VersionNumber feed the header and the XML output.
        /// </summary>
        private DutyCycle m_DutyCycleInfo;
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Counts the detail rows whose fld1 text is non-empty, as seen by either StartSection
        /// handler, and its parity chooses white or dark-red striping. It is only ever incremented,
        /// so a second render on the same instance continues from the earlier count.
        /// </summary>
        private int m_RowCount;

        /// <summary>
        /// RPM breakpoints read from the DC_Mon_RPM_Axis parameter in CreateDataSource. The array's
        /// length sets how many RPM columns the table gets and the second dimension of each chart
        /// grid. The fixed nine-entry width and alignment arrays and the ten-value rows assume
        /// seven values.
        /// </summary>
        public double[] m_DCMonRPMAxis;
        /// <summary>
        /// Load breakpoints used as the rows of each chart grid: the device's load axis copied into
        /// six slots, with the last slot forced to 100. CreateDataSource and
        /// GenerateDutyCycleParameterElements both overwrite it in the same way.
        /// </summary>
        public double[] m_DCMonLoadAxis = new double[6];

        /// <summary>
        /// Assigned only in the constructor. It is the recordset for both report builders and the
        /// input that CreateChartDataSeries parses back into numbers.
        /// </summary>
        private DataView dvDutyCycleData;
        private int m_HeaderCount;
        /// <summary>
        /// Chart surfaces indexed [chart, record]: chart 0 is the long-term map and 1 and 2 are the
        /// short-term maps; record 0 is the only record. Filled by CreateChartDataSeries and read
        /// through GetDataSeries.
        /// </summary>
        private GridDataSeries[,] m_DataSeries;
        /// <summary>
        /// Rendered chart images, indexed [chart, record] like m_DataSeries and written by
        /// RenderChartImage. CreateReport reads their sizes to size the picture fields, and
        /// Report_StartSection copies them into those fields.
        /// </summary>
        private Image[,] m_ChartImages;
        /// <summary>
        /// Number of GroupHeader1 fields right after the title bar is added, which is the index of
        /// the first chart label. Report_StartSection counts from this value to find the chart
        /// picture fields.
        /// </summary>
        private int m_FirstChartFieldIndex;
        private int m_GroupHeaderSectionCount;

        /// <summary>
        /// One record per chart; GetDataSeries rejects any recordNumber other than 0.
        /// </summary>
        private const int DUTY_CYCLE_ROW_COUNT = 1;
        private const int DUTY_CYCLE_COLUMN_COUNT = 3;
        /// <summary>
        /// The long-term map plus the two short-term maps. It sizes both chart arrays and drives
        /// the label and picture loops.
        /// </summary>
        private const int DUTY_CYCLE_CHART_COUNT = 3;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dutyCycleData">object holding the data that will be used to populated the report</param>
        public FormatDutyCycleReport(DutyCycle dutyCycleData)
        {
            // These base-class properties are set first: the report type; the device information
            // used by the header, the export file name and the XML export; and the report date.
            ReportType = TypesOfEngineData.DutyCycle;
            m_DutyCycleInfo = dutyCycleData;
            DeviceInfo = m_DutyCycleInfo.BinaryDutyCycleData.DeviceInformation;
            ReportDate = m_DutyCycleInfo.ExtractDate;
            m_ResourceManager = ReportManager.Instance.ResourceFile;
            // Both arrays must exist before CreateChartDataSeries stores into m_DataSeries below;
            // m_ChartImages stays empty until RenderChartImage fills it.
            m_DataSeries = new GridDataSeries[DUTY_CYCLE_CHART_COUNT, DUTY_CYCLE_ROW_COUNT];
            m_ChartImages = new Image[DUTY_CYCLE_CHART_COUNT, DUTY_CYCLE_ROW_COUNT];
            Title = CommonViewModel.GetLocalizedContent("Report_DutyCycleTitleEngineDutyCycleReport");
            PictureStreamPath = "Torlalor.LorvoRix.ReportManager.Images.Speedometer.png";
            // CreateDataSource must run before CreateChartDataSeries. It assigns m_DCMonRPMAxis
            // and refills m_DCMonLoadAxis, and the chart grids are sized from both. It throws if a
            // required parameter is missing from the capture.
            dvDutyCycleData = CreateDataSource();
            CreateChartDataSeries(dvDutyCycleData);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a report from a the defined template and fills it with data
        /// </summary>
        public void CreateReport(int graphTypeIndex)
        {
            // Export timestamp for the footer: two-digit day, culture-specific abbreviated month
            // name, four-digit year and 24-hour time.
            DateTime saveTime = DateTime.Now;
            string exportDateTime = saveTime.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);


            // All section and field changes happen between BeginInit and EndInit; the StartSection
            // handler and Render are attached and run only afterwards.
            ReportDocument.BeginInit();

            // Bound to the view built in the constructor, so the detail section prints one row per
            // table row, in insertion order.
            ReportDocument.DataSource.Recordset = dvDutyCycleData;

            GenerateHeader(m_DutyCycleInfo.ReportDate);

            GenerateFooter(exportDateTime, ReportManager.Instance.VersionNumber);

            // Groups are added in order, so ChartGroup owns GroupHeader1 (the chart page) and
            // CategoryGroup owns GroupHeader2 (one heading strip per map). NoSort keeps rows in
            // the order CreateDataSource wrote them, which the per-map layout depends on.
            ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);

            // Chart group header - add chart images to a group header
            Section groupHeaderSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            groupHeaderSection.Height = 9 * 72;     // 9 * 72 - 9 inches tall, 72 points per inch
            groupHeaderSection.Visible = true;
            groupHeaderSection.Repeat = false;
            // The page break after the chart header gives the three charts their own page, so the
            // map tables start on the next one.
            groupHeaderSection.ForcePageBreak = ForcePageBreakEnum.After;

            // Add fields from the report header section to groupHeaderSection 
            foreach (Field field in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
            {
                // The same Field objects are added to the group header, so the header content
                // still prints on the chart page once the report header is hidden below.
                groupHeaderSection.Fields.Add(field);
            }

            // Hide the report header section, its fields are shown in the group header
            ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

            // Add the chart images by iterating over the m_ChartImages collection
            Field imageField = groupHeaderSection.Fields[0];
            // Stays 0 here, so the title bar gets defaultWidths[0], the full layout width.
            int firstChartColumn = 0;
            // Vertical start of the title bar inside the group header. Each label and chart below
            // is placed by adding to this running position.
            float top = 2448;
            // Only the first entry is non-zero, so of the per-column header fields only the first
            // one (the load-axis column) shows, spanning the whole width. The nine entries match
            // the nine printed columns when the RPM axis has seven values: load axis, seven RPM
            // columns and INF.
            int[] defaultWidths = { (int)ReportDocument.Layout.Width, 0, 0, 0, 0, 0, 0, 0, 0 };
            // Detail column widths: the first two columns get 12% of the layout width and the
            // other seven 11%, each truncated to int. For a layout width of 10000 this gives 1200,
            // 1200 and then 1100 seven times.
            int[] columnWidths = {
                (int)(0.12 * ReportDocument.Layout.Width),
                (int)(0.12 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width) };
            // Indexed with col - 1 after col has been post-incremented, so entry n belongs to
            // detail field fldn.
            FieldAlignEnum[] horizontalAlignments = {
                FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop,
                FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop,
                FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop };
            // Title cell one 12-point line tall, pushed down by GROUP_HEADER_HALF_HEIGHT; its
            // Location is later moved to the running top position.
            Rectangle defaultCell = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            defaultCell.Y += GROUP_HEADER_HALF_HEIGHT;

            #region for EngineDutyCycleReport header
            // The document font is switched before the Fields.Add calls that follow, which pick up
            // the current font: 12 pt for the title, 10 pt for chart labels and 11 pt for detail
            // cells.
            ReportDocument.Font = Font12;
            imageField = groupHeaderSection.Fields.Add(
                    "Hdr",
                    CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrDutyCycleReport"),
                    defaultCell);
            #endregion for EngineDutyCycleReport header

            // Title bar styling: full width, white text on a dark-red fill, inset 50 from the left
            // and placed at the running top position.
            imageField.Width = defaultWidths[firstChartColumn];
            imageField.Calculated = true;
            imageField.ForeColor = Colors.White;
            imageField.BorderColor = Colors.DarkRed;
            imageField.BackColor = Colors.DarkRed;
            imageField.MarginLeft = 50;
            imageField.Align = FieldAlignEnum.LeftTop;
            imageField.Location = new PointF(0, top);
            // Captured after the title is added. With N fields at this point, the loop below puts
            // Label0 at N, Chart0 at N+1, Label1 at N+2, Chart1 at N+3, Label2 at N+4 and Chart2
            // at N+5. Report_StartSection relies on exactly this interleaving.
            m_FirstChartFieldIndex = groupHeaderSection.Fields.Count;

            ReportDocument.Font = Font10;
            // One label per chart, in the same order as m_ChartImages and m_DataSeries: the
            // long-term map, then the two short-term maps.
            string[] graphLables = { CommonViewModel.GetLocalizedContent("Report_DutyCycleLblLongTermMap"), 
                CommonViewModel.GetLocalizedContent("Report_DutyCycleLblLongTermMap1"), 
                CommonViewModel.GetLocalizedContent("Report_DutyCycleLblLongTermMap2") };

            // Gap of 500 between the title bar and the first label.
            top += 500;

            for (int i = 0; i < DUTY_CYCLE_CHART_COUNT; i++)
            {
                // Label at the left edge, 5000 wide and 260 tall; its picture is placed 510
                // further down.
                groupHeaderSection.Fields.Add("Label" + i.ToString(), graphLables[i], 0, top, 5000, 260);

                top += 510;
                imageField = new Field();
                imageField.Name = string.Format("Chart{0}", i);
                imageField.PictureScale = PictureScaleEnum.Stretch;
                // 0.6 * 72 gives a bottom margin of 43.2 under each picture.
                imageField.MarginBottom = 0.6 * 72;
                // The field size below is the image's pixel size times 4.8, so RenderChartImage
                // must already have stored all three images. A 2031 by 1250 image from FormatChart
                // becomes a field 9748.8 by 6000.
                imageField.Location = new PointF(0, top);
                // 4.8 scale is based for the 4card databook 
                imageField.Size = new SizeF(
                    m_ChartImages[i, 0].Size.Width * 4.8f,
                    m_ChartImages[i, 0].Size.Height * 4.8f);

                // Added directly after its label, so labels and pictures alternate in the order
                // Report_StartSection indexes into.
                groupHeaderSection.Fields.Add(imageField);
                
                // Spacing after each picture. With graphTypeIndex 1, the second chart (i == 1) is
                // followed by 5000 and the others by 2000; any other index leaves 500. For a
                // picture 6000 tall in mode 1, the next label starts 11000 below the top of the
                // second picture.
                if (graphTypeIndex == 1)
                {
                    if (i == 1)
                    {
                        top += imageField.Size.Height + 5000;
                    }
                    else
                    {
                        top += imageField.Size.Height + 2000;
                    }
                }
                else
                {
                    top += imageField.Size.Height + 500;
                }

            }
            // Add WhiteSpace section
            Section whiteSpaceSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            // GroupHeader2 repeats for each Category value, so each map's table opens with a white
            // strip and the map-name header field.
            whiteSpaceSection.Height = 9 * 72;     // 9 * 72 - 9 inches tall, 72 points per inch
            whiteSpaceSection.Visible = true;
            whiteSpaceSection.Repeat = false;
            // White strip 43 high across the full width at the top of the section, above the
            // dark-red header fields.
            Field whiteSpaceField = whiteSpaceSection.Fields.Add(
                "whiteSpace",
                "",
                new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));

            whiteSpaceField.BackColor = Colors.White;
            whiteSpaceField.BorderColor = Colors.White;


            // Add detail fields by iterating over the first record in data source
            ReportDocument.Font = Font12;
            // Detail rows are 300 high, and the StartSection handlers give label and no-data row
            // fields the same height.
            Section detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            detailSection.Height = 300;
            detailSection.Visible = true;
            // C1Report script that runs as each detail row prints. It sets the field of each
            // double column to black, then to white when its value is 0. It is appended only for
            // columns whose DataType is double.
            string onPrint = "";
            string onPrintFormat = "{0}.ForeColor = rgb(0,0,0)\n" +
                                   "if {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";
            // The cell restarts at the left edge; the Offset at the end of each pass moves it
            // right by the width of the column just placed.
            defaultCell = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            int col = 0;
            // Columns are walked in table order, so fld0 is the load-axis column, fld1 to fld7 are
            // the RPM columns and fld8 is INF when the axis has seven values.
            foreach (DataColumn column in dvDutyCycleData.Table.Columns)
            {
                // Category only drives the grouping and is not printed as a column.
                if (String.CompareOrdinal(column.ColumnName, "Category") == 0)
                    continue;

                // Add column headers to group header
                String headerText;
                bool calculated;
                // Only the load-axis column header carries text. Because it is marked calculated,
                // its text 'Category' is evaluated as an expression, which prints the group's
                // Category value (the map name) rather than the literal word.
                if (String.CompareOrdinal(column.ColumnName, "DC_Mon_Load_Axis") == 0)
                {
                    headerText = "Category";
                    calculated = true;
                }
                else
                {
                    headerText = String.Empty;
                    calculated = false;
                }

                // The header cell runs from GROUP_HEADER_HALF_HEIGHT down to the bottom of the
                // 648-high section.
                defaultCell.Y = GROUP_HEADER_HALF_HEIGHT;
                defaultCell.Height = (int)whiteSpaceSection.Height - GROUP_HEADER_HALF_HEIGHT;
                ReportDocument.Font = Font12;
                Field groupHeaderField = whiteSpaceSection.Fields.Add(
                    column.ColumnName + "Hdr",
                    headerText,
                    defaultCell);

                // defaultWidths[col] gives the load-axis header the full width and every other
                // header zero width.
                groupHeaderField.Width = defaultWidths[col];
                groupHeaderField.Calculated = calculated;
                groupHeaderField.ForeColor = Colors.White;
                groupHeaderField.BorderColor = Colors.DarkRed;
                groupHeaderField.BackColor = Colors.DarkRed;
                groupHeaderField.MarginLeft = 50;
                groupHeaderField.Align = FieldAlignEnum.LeftTop;

                // Add detail fields
                defaultCell.Y = 0;
                // Detail cell for the same column: at the top of the row, as tall as the row, with
                // its width taken from columnWidths.
                defaultCell.Height = (int)detailSection.Height;
                defaultCell.Width = columnWidths[col];

                ReportDocument.Font = Font11;
                // The post-increment names the fields fld0, fld1, ... and advances col, which is
                // why the alignment lookup below uses col - 1.
                string detailFieldName = String.Format("fld{0}", col++);
                // The bracketed column name is a field expression; with Calculated set, it prints
                // that column's value for the current row.
                Field detailField = detailSection.Fields.Add(
                    detailFieldName,
                    "[" + column.ColumnName + "]",
                    defaultCell);

                detailField.Calculated = true;
                detailField.WordWrap = true;
                detailField.CanShrink = true;
                detailField.CanGrow = true;
                detailField.Align = horizontalAlignments[col - 1];
                detailField.MarginBottom = 43;//adding margin bottom so that the value do not appear at the end of the cell 

                // Adjust OnPrint so that if the value is zero, the cell is displayed with
                // white background and values display as white text, otherwise display
                // the cell values in black text
                if (column.DataType == typeof(double))
                {
                    onPrint += String.Format(onPrintFormat, detailFieldName);
                }

                // Moves the cell right by this column's width so the columns sit edge to edge.
                defaultCell.Offset(defaultCell.Width, 0);
            }

            // Assigned once, after all columns have been visited, so the one script covers every
            // double column.
            detailSection.OnPrint = onPrint;

            ReportDocument.EndInit();

            // Attached after EndInit so it fires during Render. CreateAutoExportReport detaches it
            // before attaching its own handler.
            ReportDocument.StartSection += new ReportEventHandler(Report_StartSection);

            // Render is polled every 100 ms until IsBusy clears. The method therefore returns only
            // after rendering has finished, and it blocks the calling thread in the meantime.
            ReportDocument.Render();
            while (ReportDocument.IsBusy)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Called every time a new section is started and formats section based on
        /// section type, section content, and section location in report document.
        /// </summary>
        /// <param name="sender">ReportDocument object sending the start-section event.</param>
        /// <param name="e">Information about the start-section event.</param>
        void Report_StartSection(object sender, ReportEventArgs e)
        {
            // Add chart images from collection of chart images
            if (e.Section == SectionTypeEnum.GroupHeader1)
            {
                Field chartField;
                // Chart pictures are assigned when GroupHeader1 starts, not at layout time. Trace
                // with N = m_FirstChartFieldIndex: chart 0 raises col to N+1 and reads field N+1;
                // chart 1 reads 1 + (N+2) = N+3; chart 2 reads 2 + (N+3) = N+5. This skips the
                // labels at N, N+2 and N+4.
                int col = m_FirstChartFieldIndex;

                for (int chart = 0; chart < DUTY_CYCLE_CHART_COUNT; ++chart)
                {
                    ++col; // Skip label field
                    chartField = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[chart + col];
                    // A missing image hides its field. Otherwise a new Bitmap built from the
                    // stored image becomes the picture each time the header starts.
                    if (m_ChartImages[chart, 0] != null)
                        chartField.Picture = new Bitmap(m_ChartImages[chart, 0]);
                    else
                        chartField.Visible = false;
                }
                ++m_GroupHeaderSectionCount;
            }

            // When the report header starts, the detail back colour is reset to white before any
            // row styling.
            if (e.Section == SectionTypeEnum.Header)
            {
                ReportDocument.Sections.Detail.BackColor = Colors.White;
            }

            #region Data Report
            // If the detail section is visible, customize the layout of the report (widths, etc.) 
            if (e.Section == SectionTypeEnum.Detail)
            {
                // Detail rows get one of three layouts, chosen by the printed text of fld0 (the
                // load-axis column): label rows, no-data rows and table rows.
                double totalAvailableWidth = ReportDocument.Layout.Width;

                if (e.Section == SectionTypeEnum.GroupHeader2)
                {
                    ++m_HeaderCount;
                    return;
                }

                // Rows whose fld0 contains the localized Report_DutyCycleLblMap text get the label
                // layout: fld0 takes all but 2700 of the width, fld7 takes 2700, and all other
                // fields get zero. In the time rows CreateDataSource writes, fld7 holds the
                // converted time, and fld8, which holds the second time output, is hidden.
                if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap")))
                {
                    ReportDocument.Sections.Detail.BackColor = Colors.White;
                    double[] fieldWidths = { totalAvailableWidth - 2700, 0, 0, 0, 0, 0, 0, 2700, 0 };

                    // These loops expect at most nine detail fields, one per fieldWidths entry.
                    // The same Field objects serve every row, so each property set here carries
                    // into later rows until another branch resets it.
                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = fieldWidths[i];
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Height = 300;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Align = FieldAlignEnum.GeneralTop;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].WordWrap = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Font.Bold = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].ForeColor = Colors.Black;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].BorderStyle = BorderStyleEnum.Transparent;
                        // Keeps fld1 starting where fld0 ends, using fld0's width for this row.
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblNoData")))
                {
                    // No-data rows: fld0 spans the full width so the message shows alone, in black
                    // on white without borders.
                    double[] fieldWidths = { totalAvailableWidth, 0, 0, 0, 0, 0, 0, 0, 0 };
                    ReportDocument.Sections.Detail.BackColor = Colors.White;
                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = fieldWidths[i];
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Height = 300;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Align = FieldAlignEnum.GeneralTop;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].WordWrap = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Font.Bold = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].ForeColor = Colors.Black;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].BorderStyle = BorderStyleEnum.Transparent;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else
                {

                    // Spacer rows have an empty fld1 and leave the count unchanged, so they do not
                    // shift the alternation. The RPM header row and every percentage row advance
                    // it.
                    if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Value.ToString() != string.Empty)
                    {
                        ++m_RowCount;
                    }

                    // The table widths are re-applied on every table row because an earlier label
                    // or no-data row may have left zero widths on these shared fields. They equal
                    // columnWidths in the builders.
                    double[] fieldWidths = {
                        (int)(0.12 * ReportDocument.Layout.Width), 
                        (int)(0.12 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width) };
                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = fieldWidths[i];
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].BorderStyle = BorderStyleEnum.Solid;
                        //locate fld1 just next to fld0
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point(
                                (int)ReportDocument.Sections.Detail.Fields[0].Width,
                                (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }

                    // Even count: white row with black text. Odd count: dark-red row with white
                    // text. Only fields from fld1 onwards are recoloured.
                    if (m_RowCount % 2 == 0)
                    { // every alternate row section background will have white color and black font
                        ReportDocument.Sections.Detail.BackColor = Colors.White;
                        for (int i = 1; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                        {
                            ReportDocument.Sections.Detail.Fields[i].ForeColor = Colors.Black;
                        }
                    }
                    else
                    { // else DarkRed color background and white color font
                        ReportDocument.Sections.Detail.BackColor = Colors.DarkRed;
                        for (int i = 1; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                        {
                            ReportDocument.Sections.Detail.Fields[i].ForeColor = Colors.White;
                        }
                    }
                    // fld0's own white fill covers the row colour behind the load-axis column, so
                    // that column is never striped.
                    ReportDocument.Sections.Detail.Fields[0].BackColor = Colors.White;
                }

            }
            #endregion Data Report
        }

        /// <summary>
        /// Creates the data source that populates the report
        /// </summary>
        private DataView CreateDataSource()
        {
            // Every column is a string column, so numbers are formatted into text here and parsed
            // back by CreateChartDataSeries.
            DataTable table = new DataTable("DutyCycleDataTable");

            string exportedDateTime = string.Empty;
            // The localized map names become the Category value of every row in their section. The
            // report groups by them, and CreateChartDataSeries selects rows by the same strings.
            string longTermMap = CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrLongTermMap");
            string ShortTermMap1 = CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrShortTermMap1");
            string ShortTermMap2 = CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrShortTermMap2");

            // Each parameter is the first entry with the matching SystemNameId. ElementAt(0)
            // throws ArgumentOutOfRangeException when the capture has no such entry, which aborts
            // the constructor.
            DutyCycleStructure DCElapsedStartRPMAxis = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Mon_RPM_Axis).ElementAt(0);
            m_DCMonRPMAxis = (double[])DCElapsedStartRPMAxis.Value;

            DutyCycleStructure DCElapsedStartLoadAxis = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Mon_Load_Axis).ElementAt(0);
            // The device load axis is copied into six slots, then slot 5 is forced to 100; CopyTo
            // throws if the source has more than six values. A five-value axis [a, b, c, d, e]
            // becomes [a, b, c, d, e, 100].
            double[] DCElapsedStartLoadAxisList = new double[6];
            ((double[])DCElapsedStartLoadAxis.Value).CopyTo(DCElapsedStartLoadAxisList, 0);
            DCElapsedStartLoadAxisList[5] = 100;
            DCElapsedStartLoadAxisList.CopyTo(m_DCMonLoadAxis, 0);


            DutyCycleStructure DCEngineHoursElapsed = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Mon_Elapsed_Engine_Hours).ElementAt(0);
            // Engine hours, later multiplied by 3600 in the hours-remaining rows of both
            // short-term maps.
            double DCEngineHoursElapssedValue = (double)DCEngineHoursElapsed.Value;

            // Elapsed times of the three maps. A zero value selects the no-data row for that map;
            // otherwise the value is the divisor for that map's percentages.
            DutyCycleStructure DC_Inf_Bin_Elapsed_Time = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_Bin_Elapsed_Time).ElementAt(0);
            double DC_Inf_Bin_Elapsed_TimeValue = (double)DC_Inf_Bin_Elapsed_Time.Value;

            DutyCycleStructure DC_Inf_NRegn_Elapsed_Time = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Elapsed_Time).ElementAt(0);
            double DC_Inf_NRegn_Elapsed_TimeValue = (double)DC_Inf_NRegn_Elapsed_Time.Value;

            DutyCycleStructure DC_Inf_NRegn_Re_Part_Elapsed_Time = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Re_Part_Elapsed_Time).ElementAt(0);
            double DC_Inf_NRegn_Re_Part_Elapsed_TimeValue = (double)DC_Inf_NRegn_Re_Part_Elapsed_Time.Value;

            // Create column names
            table.Columns.Add("Category", typeof(String));
            // Column layout: Category, DC_Mon_Load_Axis, one column per RPM value named by its
            // text, then INF. Repeated RPM values would give duplicate column names, which
            // DataTable rejects with DuplicateNameException. The Rows.Add calls below supply
            // values for seven RPM columns.
            table.Columns.Add("DC_Mon_Load_Axis", typeof(String));
            for (int i = 0; i < m_DCMonRPMAxis.Length; i++)
                table.Columns.Add(m_DCMonRPMAxis[i].ToString(), typeof(String));
            table.Columns.Add("INF", typeof(String));

            // Create rows matching the rubber "ECM Event-Monitoring Duty Cycle" sheet
            //-------------------------Long term Map---------------------------//
            DutyCycleStructure DC_Inf_Bin_Hist_Bin_HrTime = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_Bin_Hist_Bin_HrTime).ElementAt(0);
            double DC_Inf_Bin_Hist_Bin_HrTimeValue = (double)DC_Inf_Bin_Hist_Bin_HrTime.Value;

            DutyCycleStructure DC_Inf_Bin_Hist = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_Bin_Hist).ElementAt(0);
            // Long-term histogram. Fifty bins are read: indices 0 to 47 as six rows of eight, plus
            // 48 and 49 in the closing row.
            double[] DC_Inf_Bin_HistValue = (double[])DC_Inf_Bin_Hist.Value;

            if ((DC_Inf_Bin_Elapsed_TimeValue != 0))
            {//check to see if data is available

                // Time row: the label goes in the load-axis column, ConvertDataToTime's return
                // value in the seventh RPM column (fld7) and its out string in INF (fld8).
                table.Rows.Add(longTermMap, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblLongTermMapStartTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_Bin_Hist_Bin_HrTimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                table.Rows.Add(longTermMap, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblLongTermMapTotalTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_Bin_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                // Spacer row of empty strings; the INF cell is left unset.
                table.Rows.Add(longTermMap, "", "", "", "", "", "", "", "");
                // RPM header row: the seven breakpoints, converted to text by the string columns,
                // followed by 'INF'.
                table.Rows.Add(longTermMap, "", m_DCMonRPMAxis[0], m_DCMonRPMAxis[1], m_DCMonRPMAxis[2], m_DCMonRPMAxis[3], m_DCMonRPMAxis[4], m_DCMonRPMAxis[5], m_DCMonRPMAxis[6], "INF");


                // Six rows, for i = 0, 8, ..., 40, each taking eight consecutive bins. The load
                // labels run down from the top of the axis: i = 0 uses slot 5 (100) and i = 40
                // uses slot 0. Each cell is bin / elapsed * 100, rounded to two decimals away from
                // zero, plus '%'. For example, bin 30 over an elapsed time of 1200 gives '2.5%'.
                for (int i = 0; i < 48; i += 8)
                {
                    table.Rows.Add(longTermMap, DCElapsedStartLoadAxisList[DCElapsedStartLoadAxisList.Length - 1 - (i / 8)],
                        Math.Round((DC_Inf_Bin_HistValue[i] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 1] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 2] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 3] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 4] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 5] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 6] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_Bin_HistValue[i + 7] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%");
                }
                // Closing row labelled '0': bin 48 goes under the first RPM column and bin 49
                // under INF, with the cells between left empty.
                table.Rows.Add(longTermMap, "0",
                    Math.Round((DC_Inf_Bin_HistValue[48] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%", "", "", "", "", "", "",
                    Math.Round((DC_Inf_Bin_HistValue[49] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%");

                // Two blank rows follow the long-term map only when short-term map 1 has data.
                if (DC_Inf_NRegn_Elapsed_TimeValue != 0)
                {
                    table.Rows.Add(longTermMap, "", "", "", "", "", "", "", "");
                    table.Rows.Add(longTermMap, "", "", "", "", "", "", "", "");
                }
            }
            else
            {//if the data is not available
                // Single no-data row with the localized message in the load-axis column.
                table.Rows.Add(longTermMap, CommonViewModel.GetLocalizedContent("Report_DutyCycleMsgNoData"), "", "", "", "", "", "", "");
            }

            /*--------------------------------Short Term Map 1--------------------------------*/

            DutyCycleStructure DC_Inf_NRegn_Hist_Bin_HrTime = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Hist_Bin_HrTime).ElementAt(0);
            double DC_Inf_NRegn_Hist_Bin_HrTimeValue = (double)DC_Inf_NRegn_Hist_Bin_HrTime.Value;

            DutyCycleStructure DC_Inf_NRegn_Hist = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Hist).ElementAt(0);
            double[] DC_Inf_NRegn_HistValue = (double[])DC_Inf_NRegn_Hist.Value;

            if (DC_Inf_NRegn_Elapsed_TimeValue != 0)
            {
                // Short-term map 1 follows the long-term layout, with an extra hours-remaining row
                // and a trailing blank row.
                table.Rows.Add(ShortTermMap1, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap1StartTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Hist_Bin_HrTimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                table.Rows.Add(ShortTermMap1, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap1TotalTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                // The value passed to ConvertDataToTime is engine hours * 3600 minus this map's
                // elapsed time: 10 engine hours and 30000 elapsed give 6000.
                table.Rows.Add(ShortTermMap1, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap1HrsRemainTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime((DCEngineHoursElapssedValue * 3600) - DC_Inf_NRegn_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                table.Rows.Add(ShortTermMap1, "", "", "", "", "", "", "", "");
                table.Rows.Add(ShortTermMap1, "", m_DCMonRPMAxis[0], m_DCMonRPMAxis[1], m_DCMonRPMAxis[2], m_DCMonRPMAxis[3], m_DCMonRPMAxis[4], m_DCMonRPMAxis[5], m_DCMonRPMAxis[6], "INF");

                for (int i = 0; i < 48; i += 8)
                {
                    table.Rows.Add(ShortTermMap1, DCElapsedStartLoadAxisList[DCElapsedStartLoadAxisList.Length - 1 - (i / 8)],
                        Math.Round((DC_Inf_NRegn_HistValue[i] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 1] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 2] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 3] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 4] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 5] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 6] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_HistValue[i + 7] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%");
                }
                table.Rows.Add(ShortTermMap1, "0",
                    Math.Round((DC_Inf_NRegn_HistValue[48] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%", "", "", "", "", "", "",
                    Math.Round((DC_Inf_NRegn_HistValue[49] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%");
                table.Rows.Add(ShortTermMap1, "", "", "", "", "", "", "", "");
            }
            else
            {
                table.Rows.Add(ShortTermMap1, CommonViewModel.GetLocalizedContent("Report_DutyCycleMsgNoData"), "", "", "", "", "", "", "");
            }

            /*--------------------------------Short Term Map 2--------------------------------*/
            DutyCycleStructure DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime).ElementAt(0);
            double DC_Inf_NRegn_Re_Part_Hist_Bin_HrTimeValue = (double)DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime.Value;

            DutyCycleStructure DC_Inf_NRegn_Re_Part_Hist = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Re_Part_Hist).ElementAt(0);
            double[] DC_Inf_NRegn_Re_Part_HistValue = (double[])DC_Inf_NRegn_Re_Part_Hist.Value;

            // Short-term map 2 uses the same layout as map 1 but has no trailing blank row.
            if (DC_Inf_NRegn_Re_Part_Elapsed_TimeValue != 0)
            {
                table.Rows.Add(ShortTermMap2, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap2StartTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Re_Part_Hist_Bin_HrTimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                table.Rows.Add(ShortTermMap2, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap2TotalTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Re_Part_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                table.Rows.Add(ShortTermMap2, CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap2HrsRemainTime"), "", "", "", "", "", "", UnitConversionManager.Instance.ConvertDataToTime((DCEngineHoursElapssedValue * 3600) - DC_Inf_NRegn_Re_Part_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime), exportedDateTime);
                table.Rows.Add(ShortTermMap2, "", "", "", "", "", "", "", "");
                table.Rows.Add(ShortTermMap2, "", m_DCMonRPMAxis[0], m_DCMonRPMAxis[1], m_DCMonRPMAxis[2], m_DCMonRPMAxis[3], m_DCMonRPMAxis[4], m_DCMonRPMAxis[5], m_DCMonRPMAxis[6], "INF");

                for (int i = 0; i < 48; i += 8)
                {
                    table.Rows.Add(ShortTermMap2, DCElapsedStartLoadAxisList[DCElapsedStartLoadAxisList.Length - 1 - (i / 8)],
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 1] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 2] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 3] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 4] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 5] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 6] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%",
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 7] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%");
                }
                table.Rows.Add(ShortTermMap2, "0",
                    Math.Round((DC_Inf_NRegn_Re_Part_HistValue[48] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%", "", "", "", "", "", "",
                    Math.Round((DC_Inf_NRegn_Re_Part_HistValue[49] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%");
            }
            else
            {
                table.Rows.Add(ShortTermMap2, CommonViewModel.GetLocalizedContent("Report_DutyCycleMsgNoData"), "", "", "", "", "", "", "");
            }

            // DefaultView has no sort or filter, so the rows keep their insertion order.
            return table.DefaultView;
        }

        /// <summary>
        /// Returns the grid for one chart, indexed by the enum's numeric value. Any recordNumber
        /// other than 0 throws ArgumentException. The result is null if CreateChartDataSeries
        /// logged an exception before assigning that series.
        /// </summary>
        public GridDataSeries GetDataSeries(DutyCycleDataSeriesColumns column, int recordNumber)
        {
            if (recordNumber < 0 || recordNumber >= DUTY_CYCLE_ROW_COUNT)
            {
                throw new ArgumentException(String.Empty, "recordNumber");
            }

            return m_DataSeries[(int)column, recordNumber];
        }

        /// <summary>
        /// Stores the chart's rendered image at [chartType, recordNumber], replacing any earlier
        /// image. Call it for all three chart types before CreateReport, which sizes the picture
        /// fields from these images.
        /// </summary>
        public void RenderChartImage(C1Chart3D chart, DutyCycleCharts chartType, int recordNumber)
        {
            // Render chart into image and add to image array
            m_ChartImages[(int)chartType, recordNumber] = FormatChart(chart);
        }

        /// <summary>
        /// Formats chart to render to picture.
        /// </summary>
        /// <param name="chart">Chart to be formatted.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private Image FormatChart(C1Chart3D chart)
        {
            // The capture area is 650 device-independent units wide and the chart's current
            // ActualHeight tall, so the chart must already have been laid out.
            System.Windows.Rect chartRect = new System.Windows.Rect(0, 0, 650, chart.ActualHeight);
            double dpi = 300.0;
            double sdpi = 300.0;
            // The pixel size scales the area from 96 to 300 dpi: a width of 650 gives (int)(650 *
            // 300 / 96) = 2031 pixels, and a height of 400 gives 1250.
            RenderTargetBitmap renderTargetBitmap
                = new RenderTargetBitmap(
                    (int)(chartRect.Width * dpi / 96),
                    (int)(chartRect.Height * sdpi / 96),
                    dpi,
                    sdpi,
                    PixelFormats.Pbgra32);

            // The chart is painted through a VisualBrush into a rectangle at the origin, so the
            // bitmap holds the chart alone, wherever it sits in its parent.
            DrawingVisual viewVisual = new DrawingVisual();
            using (DrawingContext drawingContext = viewVisual.RenderOpen())
            {
                VisualBrush brush = new VisualBrush(chart);
                drawingContext.DrawRectangle(brush, null, new System.Windows.Rect(new System.Windows.Point(), chartRect.Size));
            }

            renderTargetBitmap.Render(viewVisual);

            // Encoded as PNG in memory so that a System.Drawing Image can be created from the WPF
            // bitmap.
            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

            // Rewound before Image.FromStream reads it. The stream is left open because GDI+ needs
            // the source stream for the lifetime of the image.
            MemoryStream stream = new MemoryStream();
            pngBitmapEncoder.Save(stream);
            stream.Seek(0,SeekOrigin.Begin);

            return Image.FromStream(stream);
        }

        /// <summary>
        /// Creates the chart data series of each map from the data source
        /// </summary>
        /// <param name="dutyCycleData">Data sourece</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CreateChartDataSeries(DataView dvDutyCycleData)
        {
            string expression = string.Empty;
            // Three grids with load rows and RPM columns, six by seven for the usual axes; any
            // cell that is never written stays 0.
            double[,] values = new double[m_DCMonLoadAxis.Length, m_DCMonRPMAxis.Length];
            double[,] valuesMap1 = new double[m_DCMonLoadAxis.Length, m_DCMonRPMAxis.Length];
            double[,] valuesMap2 = new double[m_DCMonLoadAxis.Length, m_DCMonRPMAxis.Length];
            try
            {
                /*LongTermMaps*/
                expression = "Category = '" + CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrLongTermMap") + "'";
                int row = 0;
                string[] numString;
                // ToTable copies the view, and Select returns that map's rows in table order.
                foreach (DataRow dataRow in dvDutyCycleData.ToTable().Select(expression))
                {
                    // A row is charted only while fewer than six rows have been taken, its
                    // load-axis text is non-empty, and that text contains neither the map-label
                    // nor the no-data text. Spacer rows and the RPM header row have empty load
                    // text and are skipped. Of the remaining rows, the first six fill grid rows 0
                    // to 5, so the closing '0' row is dropped.
                    if ((row < m_DCMonLoadAxis.Length) && (dataRow["DC_Mon_Load_Axis"].ToString() != string.Empty) && (!dataRow["DC_Mon_Load_Axis"].ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap"))) && (!dataRow["DC_Mon_Load_Axis"].ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblNoData"))))
                    {
                        for (int i = 0; i < m_DCMonRPMAxis.Length; i++)
                        {
                            // Cell i + 2 is RPM column i, past Category and the load axis. A value
                            // such as '12.5%' splits on '%' to '12.5'. Formatting and parsing both
                            // use the current culture, so the decimal separators agree.
                            if (dataRow[i + 2].ToString() != string.Empty)
                            {
                                numString = dataRow[i + 2].ToString().Split('%');
                                values[row, i] = Convert.ToDouble(numString[0]);
                            }
                        }
                        row++;
                    }
                }

                /*ShortTermMaps1*/
                expression = "Category = '" + CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrShortTermMap1") + "'";
                DataRow[] shortTermMaps1 = dvDutyCycleData.ToTable().Select(expression);
                row = 0;
                foreach (DataRow dataRow in shortTermMaps1)
                {
                    if ((row < m_DCMonLoadAxis.Length) && (dataRow["DC_Mon_Load_Axis"].ToString() != string.Empty) && (!dataRow["DC_Mon_Load_Axis"].ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap"))) && (!dataRow["DC_Mon_Load_Axis"].ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblNoData"))))
                    {
                        for (int i = 0; i < m_DCMonRPMAxis.Length; i++)
                        {
                            if (dataRow[i + 2].ToString() != string.Empty)
                            {
                                numString = dataRow[i + 2].ToString().Split('%');
                                valuesMap1[row, i] = Convert.ToDouble(numString[0]);
                            }
                        }
                        row++;
                    }
                }

                /*ShortTermMaps2*/
                expression = "Category = '" + CommonViewModel.GetLocalizedContent("Report_DutyCycleHedrShortTermMap2") + "'";
                DataRow[] shortTermMaps2 = dvDutyCycleData.ToTable().Select(expression);
                row = 0;
                foreach (DataRow dataRow in shortTermMaps2)
                {
                    if ((row < m_DCMonLoadAxis.Length) && (dataRow["DC_Mon_Load_Axis"].ToString() != string.Empty) && (!dataRow["DC_Mon_Load_Axis"].ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap"))) && (!dataRow["DC_Mon_Load_Axis"].ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblNoData"))))
                    {
                        for (int i = 0; i < m_DCMonRPMAxis.Length; i++)
                        {
                            if (dataRow[i + 2].ToString() != string.Empty)
                            {
                                numString = dataRow[i + 2].ToString().Split('%');
                                valuesMap2[row, i] = Convert.ToDouble(numString[0]);
                            }
                        }
                        row++;
                    }
                }
                // Stored at chart index 0, 1 and 2, the same order as the labels and images.
                m_DataSeries[0, 0] = new GridDataSeries() { ZData = values };
                m_DataSeries[1, 0] = new GridDataSeries() { ZData = valuesMap1 };
                m_DataSeries[2, 0] = new GridDataSeries() { ZData = valuesMap2 };

            }
            catch (Exception ex)
            {
                // Any failure is logged and written to the file, and unassigned series stay null;
                // the constructor carries on.
                LoggingManager.Logger.Log(LoggingLevels.Level_2, "From FormatDutyCycleReport.cs: CreateChartDataSeries caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        #region Auto-Export Report Methods

        /// <summary>
        /// Builds the same grouped tables as CreateReport, but without the title bar, chart labels,
        /// chart pictures or page break, then renders synchronously with the chart-free
        /// StartSection handler. ClearReport from the base template runs first.
        /// </summary>
        public void CreateAutoExportReport()
        {
            ClearReport();

            DateTime saveTime = DateTime.Now;
            string exportDateTime = saveTime.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);


            ReportDocument.BeginInit();

            ReportDocument.DataSource.Recordset = dvDutyCycleData;

            GenerateHeader(m_DutyCycleInfo.ReportDate);

            GenerateFooter(exportDateTime, ReportManager.Instance.VersionNumber);

            ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);

            // Chart group header
            Section groupHeaderSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            groupHeaderSection.Height = 9 * 72;     // 9 * 72 - 9 inches tall, 72 points per inch
            groupHeaderSection.Visible = true;
            groupHeaderSection.Repeat = false;

            // Add fields from the report header section to groupHeaderSection 
            foreach (Field field in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
            {
                // As in CreateReport, the header fields move into GroupHeader1 and the report
                // header is hidden.
                groupHeaderSection.Fields.Add(field);
            }

            // Hide the report header section, its fields are shown in the group header
            ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

            Field imageField = groupHeaderSection.Fields[0];
            int[] defaultWidths = { (int)ReportDocument.Layout.Width, 0, 0, 0, 0, 0, 0, 0, 0 };
            int[] columnWidths = {
                (int)(0.12 * ReportDocument.Layout.Width),
                (int)(0.12 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width),
                (int)(0.11 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] horizontalAlignments = {
                FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop,
                FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop,
                FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop, FieldAlignEnum.CenterTop };
            Rectangle defaultCell = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            defaultCell.Y += GROUP_HEADER_HALF_HEIGHT;
            ReportDocument.Font = Font12;

            // Add whitespace section
            Section whiteSpaceSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            whiteSpaceSection.Height = 9 * 72;     // 9 * 72 - 9 inches tall, 72 points per inch
            whiteSpaceSection.Visible = true;
            whiteSpaceSection.Repeat = false;
            // Same white strip and per-map header strip as CreateReport.
            Field whiteSpaceField = whiteSpaceSection.Fields.Add(
                "whiteSpace",
                "",
                new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));

            whiteSpaceField.BackColor = Colors.White;
            whiteSpaceField.BorderColor = Colors.White;

            // Add detail fields by iterating over the first record in data source
            ReportDocument.Font = Font12;
            Section detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            detailSection.Height = 300;
            detailSection.Visible = true;
            string onPrint = "";
            string onPrintFormat = "{0}.ForeColor = rgb(0,0,0)\n" +
                                   "if {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";
            defaultCell = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            int col = 0;
            // Same column loop as CreateReport: one header field per column in GroupHeader2 and
            // one fldN detail field, with the same width, alignment and zero-value script rules.
            foreach (DataColumn column in dvDutyCycleData.Table.Columns)
            {
                if (String.CompareOrdinal(column.ColumnName, "Category") == 0)
                    continue;

                // Add column headers to group header
                String headerText;
                bool calculated;
                if (String.CompareOrdinal(column.ColumnName, "DC_Mon_Load_Axis") == 0)
                {
                    headerText = "Category";
                    calculated = true;
                }
                else
                {
                    headerText = String.Empty;
                    calculated = false;
                }

                defaultCell.Y = GROUP_HEADER_HALF_HEIGHT;
                defaultCell.Height = (int)whiteSpaceSection.Height - GROUP_HEADER_HALF_HEIGHT;
                ReportDocument.Font = Font12;
                Field groupHeaderField = whiteSpaceSection.Fields.Add(
                    column.ColumnName + "Hdr",
                    headerText,
                    defaultCell);

                groupHeaderField.Width = defaultWidths[col];
                groupHeaderField.Calculated = calculated;
                groupHeaderField.ForeColor = Colors.White;
                groupHeaderField.BorderColor = Colors.DarkRed;
                groupHeaderField.BackColor = Colors.DarkRed;
                groupHeaderField.MarginLeft = 50;
                groupHeaderField.Align = FieldAlignEnum.LeftTop;

                // Add detail fields
                defaultCell.Y = 0;
                defaultCell.Height = (int)detailSection.Height;
                defaultCell.Width = columnWidths[col];

                ReportDocument.Font = Font11;
                string detailFieldName = String.Format("fld{0}", col++);
                Field detailField = detailSection.Fields.Add(
                    detailFieldName,
                    "[" + column.ColumnName + "]",
                    defaultCell);

                detailField.Calculated = true;
                detailField.WordWrap = true;
                detailField.CanShrink = true;
                detailField.CanGrow = true;
                detailField.Align = horizontalAlignments[col - 1];
                detailField.MarginBottom = 43;//adding margin bottom so that the value do not appear at the end of the cell 

                // Adjust OnPrint so that if the value is zero, the cell is displayed with
                // white background and values display as white text, otherwise display
                // the cell values in black text
                if (column.DataType == typeof(double))
                {
                    onPrint += String.Format(onPrintFormat, detailFieldName);
                }

                defaultCell.Offset(defaultCell.Width, 0);
            }

            detailSection.OnPrint = onPrint;

            ReportDocument.EndInit();
            // Detaching Report_StartSection first keeps the chart-picture code off this layout,
            // which has no chart fields. Removing a handler that was never attached does nothing.
            ReportDocument.StartSection -= Report_StartSection;
            ReportDocument.StartSection += Auto_Exort_Report_StartSection;

            // Same blocking wait on IsBusy as CreateReport.
            ReportDocument.Render();
            while (ReportDocument.IsBusy)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Same row styling as Report_StartSection, without the GroupHeader1 chart branch. It
        /// shares m_RowCount with that handler.
        /// </summary>
        void Auto_Exort_Report_StartSection(object sender, ReportEventArgs e)
        {
            if (e.Section == SectionTypeEnum.Header)
            {
                ReportDocument.Sections.Detail.BackColor = Colors.White;
            }

            #region Data Report
            // If the detail section is visible, customize the layout of the report (widths, etc.) 
            if (e.Section == SectionTypeEnum.Detail)
            {
                double totalAvailableWidth = ReportDocument.Layout.Width;

                if (e.Section == SectionTypeEnum.GroupHeader2)
                {
                    ++m_HeaderCount;
                    return;
                }

                if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblMap")))
                {
                    ReportDocument.Sections.Detail.BackColor = Colors.White;
                    double[] fieldWidths = { totalAvailableWidth - 2700, 0, 0, 0, 0, 0, 0, 2700, 0 };

                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = fieldWidths[i];
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Height = 300;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Align = FieldAlignEnum.GeneralTop;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].WordWrap = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Font.Bold = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].ForeColor = Colors.Black;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].BorderStyle = BorderStyleEnum.Transparent;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Value.ToString().Contains(CommonViewModel.GetLocalizedContent("Report_DutyCycleLblNoData")))
                {
                    double[] fieldWidths = { totalAvailableWidth, 0, 0, 0, 0, 0, 0, 0, 0 };
                    ReportDocument.Sections.Detail.BackColor = Colors.White;
                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = fieldWidths[i];
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Height = 300;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Align = FieldAlignEnum.GeneralTop;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].WordWrap = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Font.Bold = false;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].ForeColor = Colors.Black;
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].BorderStyle = BorderStyleEnum.Transparent;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else
                {

                    if (ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Value.ToString() != string.Empty)
                    {
                        ++m_RowCount;
                    }

                    double[] fieldWidths = 
                    { 
                        (int)(0.12 * ReportDocument.Layout.Width), 
                        (int)(0.12 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width),
                        (int)(0.11 * ReportDocument.Layout.Width) 
                    };
                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = fieldWidths[i];
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].BorderStyle = BorderStyleEnum.Solid;
                        //locate fld1 just next to fld0
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point(
                                (int)ReportDocument.Sections.Detail.Fields[0].Width,
                                (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }

                    if (m_RowCount % 2 == 0)
                    { // every alternate row section background will have white color and black font
                        ReportDocument.Sections.Detail.BackColor = Colors.White;
                        for (int i = 1; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                        {
                            ReportDocument.Sections.Detail.Fields[i].ForeColor = Colors.Black;
                        }
                    }
                    else
                    { // else DarkRed color background and white color font
                        ReportDocument.Sections.Detail.BackColor = Colors.DarkRed;
                        for (int i = 1; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                        {
                            ReportDocument.Sections.Detail.Fields[i].ForeColor = Colors.White;
                        }
                    }
                    ReportDocument.Sections.Detail.Fields[0].BackColor = Colors.White;
                }

            }
            #endregion Data Report
        }

        /// <summary>
        /// The name is the trimmed engine model, the unit ID, the date and the time, joined by
        /// underscores. The date is year, month and day run together; the time is
        /// hour.minute.second. No part is zero-padded, so hour 9, minute 5, second 3 gives '9.5.3'.
        /// DateTime.Now is read separately for each part.
        /// </summary>
        private string GetExportedFileName()
        {
            string currentDate = string.Format("{0}{1}{2}",
                                           DateTime.Now.Year.ToString(),
                                           DateTime.Now.Month.ToString(),
                                           DateTime.Now.Day.ToString());

            string currentTime = string.Format("{0}.{1}.{2}",
                                           DateTime.Now.Hour.ToString(),
                                           DateTime.Now.Minute.ToString(),
                                           DateTime.Now.Second.ToString());

            return string.Format("{0}_{1}_{2}_{3}",
                                DeviceInfo.EngineModel.Trim(),
                                DeviceInfo.UnitID,
                                currentDate, currentTime);
        }

        //US8145
        public string ExportDutyCycleData(String folder)
        {
            // Renders the current ReportDocument straight to PDF at the folder joined with a
            // backslash, and returns that path.
            string fileName = folder + "\\" + GetExportedFileName() + ".pdf";
            ReportDocument.RenderToFile(fileName, FileFormatEnum.PDF);
            return fileName;
        }

        //US8145
        public string ExportDutyCycleData(string folder, string reportFormat)
        {
            // Maps the format name, by exact and case-sensitive match, to a filter index and
            // extension. Any other name falls back to PDF.
            int filterIndex = 0;
            string ext = "PDF";
            if (reportFormat == "PDF")
            {
                filterIndex = 1;
                ext = ".pdf";
            }
            else if (reportFormat == "Excel")
            {
                filterIndex = 2;
                ext = ".xls";
            }
            else if (reportFormat == "Text")
            {
                filterIndex = 3;
                ext = ".txt";
            }
            else if (reportFormat == "HTML")
            {
                filterIndex = 4;
                ext = ".html";
            }
            else if (reportFormat == "XML")
            {
                filterIndex = 5;
                ext = ".xml";
            }
            else
            {
                filterIndex = 1;
                ext = ".pdf";
            }
            try
            {
                string fileName = folder + "\\" + GetExportedFileName() + ext;

                // Passes true, so RenderReports writes the file and returns its path.
                return RenderReports(true, filterIndex, fileName);
            }
            catch (IOException ex)
            {
                // Both catch blocks log the message and stack trace, flush the log and rethrow, so
                // callers still receive the original exception.
                LoggingManager.Logger.Log(LoggingLevels.Level_2, "ReportManager->ExportDutyCycleData()->Export duty cycle report caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Level_2, "ReportManager->ExportDutyCycleData()->Export  duty cyclereport caught an exception. Exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        private string RenderReports(bool? result, int filterIndex, string fileName)
        {
            // A null or false result writes nothing and returns an empty string.
            if (result == true)
            {
                bool rendertoXML = false;

                FileFormatEnum fileFormat = FileFormatEnum.PDF;

                // Index 5 goes through the XML route instead of C1Report's renderer; unknown
                // indices render as PDF.
                switch (filterIndex)
                {
                    case 1:
                        fileFormat = FileFormatEnum.PDF;
                        break;
                    case 2:
                        fileFormat = FileFormatEnum.Excel;
                        break;
                    case 3:
                        fileFormat = FileFormatEnum.Text;
                        break;
                    case 4:
                        fileFormat = FileFormatEnum.HTML;
                        break;
                    case 5:
                        rendertoXML = true;
                        break;
                    default:
                        fileFormat = FileFormatEnum.PDF;
                        break;
                }

                if (rendertoXML)
                {
                    RenderToXMLFile(fileName);
                }
                else
                {
                    ReportDocument.RenderToFile(fileName, fileFormat);
                }
                return fileName;
            }
            return string.Empty;
        }

        private void RenderToXMLFile(string fileName)
        {
            // Builds a separate XML document from the raw parameters rather than the rendered
            // report: a DutyCycleReport root holding a DeviceInfo element and a
            // DutyCycleInfoParameters element. XDocument.Save overwrites an existing file.
            XDocument dcReport = new XDocument();
            dcReport.Add(new XElement("DutyCycleReport"));
            dcReport.Root.Add(GenerateDeviceInfoElement());
            dcReport.Root.Add(GenerateDutyCycleParameterElements());
            dcReport.Save(fileName);
        }

        private XElement GenerateDeviceInfoElement()
        {
            XElement deviceInfoElement = new XElement("DeviceInfo");

            // XAttribute rejects null values, so a null string among these properties makes the
            // XML export throw; the non-string properties are converted with ToString.
            deviceInfoElement.Add(
                new XAttribute("EngineModel", DeviceInfo.EngineModel),
                new XAttribute("EngineSerialNumber", DeviceInfo.EngineSerialNumber.ToString()),
                new XAttribute("BootPhase", DeviceInfo.BootLoaderVersion.ToString()),
                new XAttribute("ApplicationID", DeviceInfo.ApplicationId.ToString()),
                new XAttribute("ModuleID", DeviceInfo.EcmId),
                new XAttribute("ECMCode", DeviceInfo.EcmCode),
                new XAttribute("SoftwarePhase", DeviceInfo.CalibrationVersion),
                new XAttribute("UnitNumber", DeviceInfo.UnitID.ToString()),
                new XAttribute("CustomerName", DeviceInfo.CustomerName),
                new XAttribute("ReportDate", ReportDate.ToString()),
                                new XAttribute("PowerSpecVersion", m_DutyCycleInfo.VersionNumber)
                );

            return deviceInfoElement;
        }

        /// <summary>
        /// Follows the same three map sections as CreateDataSource, with the same elapsed-time
        /// checks and percentage rounding, writing one DutyCycleInfo element per entry, each tagged
        /// with its Map. It depends on m_DCMonRPMAxis from the constructor and refills
        /// m_DCMonLoadAxis.
        /// </summary>
        private XElement GenerateDutyCycleParameterElements()
        {
            XElement dutyCycleParameterElements = new XElement("DutyCycleInfoParameters");
            XElement dutyCycleParameterElement;
            string exportedDateTime = string.Empty;

            // Same load-axis handling as CreateDataSource: six slots, the last forced to 100,
            // copied into m_DCMonLoadAxis.
            DutyCycleStructure DCElapsedStartLoadAxis = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Mon_Load_Axis).ElementAt(0);
            double[] DCElapsedStartLoadAxisList = new double[6];
            ((double[])DCElapsedStartLoadAxis.Value).CopyTo(DCElapsedStartLoadAxisList, 0);
            DCElapsedStartLoadAxisList[5] = 100;
            DCElapsedStartLoadAxisList.CopyTo(m_DCMonLoadAxis, 0);


            DutyCycleStructure DCEngineHoursElapsed = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Mon_Elapsed_Engine_Hours).ElementAt(0);
            double DCEngineHoursElapssedValue = (double)DCEngineHoursElapsed.Value;

            DutyCycleStructure DC_Inf_Bin_Elapsed_Time = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_Bin_Elapsed_Time).ElementAt(0);
            double DC_Inf_Bin_Elapsed_TimeValue = (double)DC_Inf_Bin_Elapsed_Time.Value;

            DutyCycleStructure DC_Inf_NRegn_Elapsed_Time = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Elapsed_Time).ElementAt(0);
            double DC_Inf_NRegn_Elapsed_TimeValue = (double)DC_Inf_NRegn_Elapsed_Time.Value;

            DutyCycleStructure DC_Inf_NRegn_Re_Part_Elapsed_Time = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Re_Part_Elapsed_Time).ElementAt(0);
            double DC_Inf_NRegn_Re_Part_Elapsed_TimeValue = (double)DC_Inf_NRegn_Re_Part_Elapsed_Time.Value;

            DutyCycleStructure DC_Inf_Bin_Hist_Bin_HrTime = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_Bin_Hist_Bin_HrTime).ElementAt(0);
            double DC_Inf_Bin_Hist_Bin_HrTimeValue = (double)DC_Inf_Bin_Hist_Bin_HrTime.Value;

            DutyCycleStructure DC_Inf_Bin_Hist = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_Bin_Hist).ElementAt(0);
            double[] DC_Inf_Bin_HistValue = (double[])DC_Inf_Bin_Hist.Value;

            /*------------------------------Long Term Map--------------------------------*/

            if (DC_Inf_Bin_Elapsed_TimeValue != 0)
            {
                // Each time value is the converted text and the out string joined with nothing
                // between them.
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap"), new XAttribute("LongTermMapStartTime", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_Bin_Hist_Bin_HrTimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap"), new XAttribute("LongTermMapTotalTime", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_Bin_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                // RPM header written as one comma-separated Data attribute ending in INF.
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap"), new XAttribute("Data", m_DCMonRPMAxis[0] + "," + m_DCMonRPMAxis[1] + "," + m_DCMonRPMAxis[2] + "," + m_DCMonRPMAxis[3] + "," + m_DCMonRPMAxis[4] + "," + m_DCMonRPMAxis[5] + "," + m_DCMonRPMAxis[6] + ",INF")));

                for (int i = 0; i < 48; i += 8)
                {
                    // Each Data value is the load label followed by the eight rounded percentages,
                    // comma-separated, using the same arithmetic as the table rows.
                    dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap"), new XAttribute("Data", DCElapsedStartLoadAxisList[DCElapsedStartLoadAxisList.Length - 1 - (i / 8)] + "," +
                        Math.Round((DC_Inf_Bin_HistValue[i] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 1] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 2] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 3] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 4] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 5] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 6] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_Bin_HistValue[i + 7] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%")));
                }
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap"), new XAttribute("Data", "0," +
                    Math.Round((DC_Inf_Bin_HistValue[48] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                    Math.Round((DC_Inf_Bin_HistValue[49] / DC_Inf_Bin_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%")));

                if (DC_Inf_NRegn_Elapsed_TimeValue != 0)
                {
                    dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap")));
                    dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap")));
                }
            }
            else
            {
                // The no-data marker is a fixed, unlocalized string, unlike the message in the
                // table.
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "LongTermMap"), new XAttribute("Data", "NoDataAvailable")));
            }

            /*--------------------------------Short Term Map 1--------------------------------*/

            DutyCycleStructure DC_Inf_NRegn_Hist_Bin_HrTime = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Hist_Bin_HrTime).ElementAt(0);
            double DC_Inf_NRegn_Hist_Bin_HrTimeValue = (double)DC_Inf_NRegn_Hist_Bin_HrTime.Value;

            DutyCycleStructure DC_Inf_NRegn_Hist = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Hist).ElementAt(0);
            double[] DC_Inf_NRegn_HistValue = (double[])DC_Inf_NRegn_Hist.Value;

            if (DC_Inf_NRegn_Elapsed_TimeValue != 0)
            {
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Map1StartTime", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Hist_Bin_HrTimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Map1TotalTime", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                // Same remaining-time arithmetic as the table: engine hours * 3600 minus this
                // map's elapsed time.
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Map1HoursRemainingTime", UnitConversionManager.Instance.ConvertDataToTime((DCEngineHoursElapssedValue * 3600) - DC_Inf_NRegn_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1")));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Data", m_DCMonRPMAxis[0] + "," + m_DCMonRPMAxis[1] + "," + m_DCMonRPMAxis[2] + "," + m_DCMonRPMAxis[3] + "," + m_DCMonRPMAxis[4] + "," + m_DCMonRPMAxis[5] + "," + m_DCMonRPMAxis[6] + ",INF")));

                for (int i = 0; i < 48; i += 8)
                {
                    dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Data", DCElapsedStartLoadAxisList[DCElapsedStartLoadAxisList.Length - 1 - (i / 8)] + "," +
                        Math.Round((DC_Inf_NRegn_HistValue[i] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 1] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 2] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 3] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 4] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 5] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 6] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_HistValue[i + 7] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," )));
                }
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Data", "0," +
                    Math.Round((DC_Inf_NRegn_HistValue[48] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                    Math.Round((DC_Inf_NRegn_HistValue[49] / DC_Inf_NRegn_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%")));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1")));
            }
            else
            {
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap1"), new XAttribute("Data", "Nodataavailable")));
            }

            /*--------------------------------Short Term Map 2--------------------------------*/

            DutyCycleStructure DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime).ElementAt(0);
            double DC_Inf_NRegn_Re_Part_Hist_Bin_HrTimeValue = (double)DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime.Value;

            DutyCycleStructure DC_Inf_NRegn_Re_Part_Hist = m_DutyCycleInfo.BinaryDutyCycleData.DutyCycleParameters.Where(DutyCycle => DutyCycle.SystemNameId == SystemName.DC_Inf_NRegn_Re_Part_Hist).ElementAt(0);
            double[] DC_Inf_NRegn_Re_Part_HistValue = (double[])DC_Inf_NRegn_Re_Part_Hist.Value;

            if (DC_Inf_NRegn_Re_Part_Elapsed_TimeValue != 0)
            {
                // In this section the three time values are written under plain Data attributes.
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Re_Part_Hist_Bin_HrTimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", UnitConversionManager.Instance.ConvertDataToTime(DC_Inf_NRegn_Re_Part_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", UnitConversionManager.Instance.ConvertDataToTime((DCEngineHoursElapssedValue * 3600) - DC_Inf_NRegn_Re_Part_Elapsed_TimeValue, ConvertTimeType.ConvertHoursToTime, out exportedDateTime) + exportedDateTime)));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2")));
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", m_DCMonRPMAxis[0] + "," + m_DCMonRPMAxis[1] + "," + m_DCMonRPMAxis[2] + "," + m_DCMonRPMAxis[3] + "," + m_DCMonRPMAxis[4] + "," + m_DCMonRPMAxis[5] + "," + m_DCMonRPMAxis[6] + ",INF")));

                for (int i = 0; i < 48; i += 8)
                {
                    dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", DCElapsedStartLoadAxisList[DCElapsedStartLoadAxisList.Length - 1 - (i / 8)] + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 1] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 2] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 3] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 4] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 5] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 6] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[i + 7] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%")));
                }
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", Math.Round((DC_Inf_NRegn_Re_Part_HistValue[48] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%," +
                        Math.Round((DC_Inf_NRegn_Re_Part_HistValue[49] / DC_Inf_NRegn_Re_Part_Elapsed_TimeValue) * 100, 2, MidpointRounding.AwayFromZero) + "%")));
            }
            else
            {
                dutyCycleParameterElements.Add(dutyCycleParameterElement = new XElement("DutyCycleInfo", new XAttribute("Map", "ShortTermMap2"), new XAttribute("Data", "Nodataavailable")));
            }

            return dutyCycleParameterElements;
        }

        #endregion

        #endregion

    }
}
