/*
 * Builds a report that compares trip parameter values for selected vehicles or trip groups, with
 * one column chart of the sort-by parameter above a table. The constructor collects trips for each
 * vehicle or group. It fills a string DataTable with a unit row, one row per entry and a total
 * row, then derives the chart series from that table. A caller reads the series through
 * GetDataSeries, stores a chart snapshot through RenderChartImage, and only then calls
 * CreateReport, which lays out the C1Report sections and renders them. While the report prints,
 * Report_StartSection puts the stored image into the chart field and shades the sections.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Torlalor.LorvoRix.Common.EcmDataManagement;
    using Torlalor.LorvoRix.Common.Logging;
    using Torlalor.LorvoRix.Common.UnitConversionManager;
    using C1.C1Report;
    using C1.WPF.C1Chart;
    using System.Drawing;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Resources;

    /// <summary>
    /// Class to generate Format Comapare Report
    /// </summary>
    public class FormatCompareReport : BaseReportTemplate
    {
        #region CONSTANTS

        /// <summary>
        /// Row count of the series array; GetDataSeries checks against it and both chart loops run
        /// this many times, so only row 0 exists.
        /// </summary>
        private const int COMPARE_ROW_COUNT = 1;
        /// <summary>
        /// Second dimension of both the series and image arrays; with 1, only index 0 is valid.
        /// </summary>
        private const int COMPARE_COLUMN_COUNT = 1;
        /// <summary>
        /// First dimension of m_ChartImages, indexed by the chart type cast to int in
        /// RenderChartImage.
        /// </summary>
        private const int COMPARE_CHART_COUNT = 1;

        #endregion

        #region Member Fields

        /// <summary>
        /// Reference of the m_TripInfo
        /// </summary>
        private List<Trip> m_TripInfo;

        /// <summary>
        /// Reference of the selectedItems
        /// </summary>
        private string[] selectedItems;

        /// <summary>
        /// Reference of the m_TripParameterList
        /// </summary>
        private ObservableCollection<TripTemplateParameter> m_TripParameterList;

        /// <summary>
        /// Reference of the m_IsVehicleData
        /// </summary>
        private bool m_IsVehicleData;

        /// <summary>
        /// Reference of the ConfigureTripGroups Class
        /// </summary>
        private ConfigureTripGroups m_ObjConfigureTripGroup;

        /// <summary>
        /// Reference of the m_ReportDictionary
        /// </summary>
        /// <value>The m_ReportDictionary.</value>
        private Dictionary<string, List<Trip>> m_ReportDictionary;

        /// <summary>
        /// Reference of the m_TotalTripDataList
        /// </summary>
        private List<Trip> m_TotalTripDataList;

        /// <summary>
        /// Reference of the m_ResourceManager
        /// </summary>
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Reference of the m_Calculator
        /// </summary>
        private TripDataCalculator m_Calculator;

        /// <summary>
        /// Reference of the m_IsGas
        /// </summary>
        private bool m_IsGas;

        /// <summary>
        /// Reference of the m_IsCore2
        /// </summary>
        private bool m_IsCore2;
        #endregion

        #region Chart member fields

        /// <summary>
        /// Reference of the m_DataSeries
        /// </summary>
        /// <value>The m_ DataSeries.</value>
        private DataSeries[,] m_DataSeries;

        /// <summary>
        /// Reference of the m_ChartImages
        /// </summary>
        /// <value>The m_ChartImages.</value>
        private Image[,] m_ChartImages;

        /// <summary>
        /// Name of the table column that is plotted; it also starts the chart label in
        /// CreateReport. If no column has this name, the projection in CreateChartDataSeries fails,
        /// which is logged there, and the series stays null.
        /// </summary>
        private string m_SortByParameter = string.Empty;

        /// <summary>
        /// Localized vehicle or group label set in AddDataToTableForCompareReport and written into
        /// the Category column of every row, so all rows share one category group.
        /// </summary>
        private string m_ReportHeadar = string.Empty;

        /// <summary>
        /// Reference of the m_ItemSourceForChart
        /// </summary>
        private Collection<String> m_ItemSourceForChart;

        /// <summary>
        /// Reference of the m_ValueSourceForChart
        /// </summary>
        private Collection<String> m_ValueSourceForChart;

        /// <summary>
        /// Reference of the m_FirstChartFieldIndex
        /// </summary>
        /// <value>The m_FirstChartFieldIndex.</value>
        private int m_FirstChartFieldIndex;
        #endregion

        /// <summary>
        /// Reference of the m_ReportDataView
        /// </summary>
        private DataView m_ReportDataView;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCompareReport"/> class.
        /// </summary>
        /// <param name="selectedItemsList">The selected Items List.</param>
        /// <param name="parametersOfSelectedTemplate">The parameters Of Selected Template.</param>
        /// <param name="tripData">The trip Data.</param>
        /// <param name="sortByParameter">Sort By Parameter </param>
        /// <param name="isVehicleData">is Vehicle Data </param>
        public FormatCompareReport(string selectedItemsList, ObservableCollection<TripTemplateParameter> parametersOfSelectedTemplate, List<Trip> tripData, string sortByParameter, bool isVehicleData)
        {
            // On any missing input the constructor returns before any field is set, so ReportType,
            // the arrays and m_ReportDataView stay unset.
            if (string.IsNullOrEmpty(selectedItemsList) || parametersOfSelectedTemplate == null || tripData == null)
            {
                return;
            }

            // Report type for the base class; the rest of the setup below only runs when all three
            // inputs are present.
            this.ReportType = TypesOfEngineData.ReportComparison;
            // Group definitions come from the shared ReportManager instance; GetTripDataForGroups
            // reads vehicle lists and group names from it.
            this.m_ObjConfigureTripGroup = ReportManager.Instance.ConfigureTripData;
            
            this.m_TripInfo = tripData;
            this.m_TripParameterList = parametersOfSelectedTemplate;
            // The comma-separated list becomes the IDs both builders walk. For example, "4,9"
            // gives the entries "4" and "9", and each entry becomes one table row and one chart
            // bar.
            this.selectedItems = selectedItemsList.Split(',');
            this.m_SortByParameter = sortByParameter;
            // Chooses between the vehicle and group builders in AddDataToTableForCompareReport.
            this.m_IsVehicleData = isVehicleData;

            // Only slot [0,0] of each array exists; CreateChartDataSeries fills the series slot
            // and RenderChartImage fills the image slot.
            this.m_DataSeries = new DataSeries[COMPARE_ROW_COUNT, COMPARE_COLUMN_COUNT];
            this.m_ChartImages = new Image[COMPARE_CHART_COUNT, COMPARE_COLUMN_COUNT];

            // These two collections stay in step. The builders add one name per entry plus a total
            // name, and CreateChartDataSeries adds one value per table row after the unit row, so
            // both end up with entries-plus-one items.
            this.m_ItemSourceForChart = new Collection<String>();
            this.m_ValueSourceForChart = new Collection<String>();

            this.m_ResourceManager = ReportManager.Instance.ResourceFile;
            // Collects the trips of every entry so the total row can be computed over all of them.
            this.m_TotalTripDataList = new List<Trip>();
            
            // One calculator serves every row, turning a parameter and a trip list into a display
            // string.
            this.m_Calculator = new TripDataCalculator();
            this.Title = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblEngine_Compare_Report");
            // All data gathering and series creation happen here, so GetDataSeries already has a
            // series before any chart is drawn. An exception from this call leaves the
            // constructor.
            this.m_ReportDataView = this.CreateDataSource();
        }

        /// <summary>
        /// Generates Format Compare Report.
        /// </summary>
        public void CreateReport()
        {
            this.ReportDocument.BeginInit();

            // The special header is generated before the sections are rearranged, because its
            // fields are copied into GroupHeader1 below; the timestamp uses day, abbreviated
            // month, year and 24-hour time in the current culture.
            this.GenerateSpecialHeader(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture));
            // "U" is the universal full date and time pattern; the footer also carries the version
            // number.
            this.GenerateFooter(DateTime.Now.ToString("U", System.Globalization.CultureInfo.CurrentCulture), ReportManager.Instance.VersionNumber);

            // The view built in the constructor becomes the recordset; its rows are the unit row,
            // one row per entry and the total row, in that order.
            this.ReportDocument.DataSource.Recordset = this.m_ReportDataView;

            // Grouping by RecordNumber, as the other chart reports do, gives the chart its own
            // header, GroupHeader1. It is set not to repeat and to force a page break after it,
            // which is meant to keep the chart to a single page ahead of the table.
            this.ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            // Every row has the same Category value, so this forms a single group whose header,
            // GroupHeader2, holds the column titles built below.
            this.ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);
            
            // GroupHeader1 belongs to the first group added above; it receives the copied title
            // fields, a red band, a label and the picture field.
            Section chartSection = this.ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            chartSection.Height = 450;
            chartSection.Visible = true;
            chartSection.Repeat = false;
            chartSection.ForcePageBreak = ForcePageBreakEnum.After;

            // Copying the page header's fields here and then hiding that header places the title
            // once, with the chart, instead of in the page header.
            foreach (Field field in this.ReportDocument.Sections[SectionTypeEnum.Header].Fields)
            {
                chartSection.Fields.Add(field);
            }

            this.ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

            Field f = chartSection.Fields[0];
            // Vertical positions start at 1288 units and move down: the red band at 1288, the
            // label at 1288 + 650 = 1938 and the picture at 1938 + 260 = 2198.
            float top = 1288f;

            // i counts detail columns in the table loop further down and picks each width and
            // alignment; it is still 0 when the band width is read.
            int i = 0;
            // Only entry 0 is read, which gives the band the full layout width as it stands before
            // the width is reset to 9360.
            int[] columnWidths = { (int)ReportDocument.Layout.Width, (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width) };
            // These five widths and alignments stay in use only when the parameter count is
            // outside 1 to 7; counts 1 to 7 replace them below with arrays of count + 1 entries.
            int[] columnWithsContentArea = { (int)(.25 * ReportDocument.Layout.Width), (int)(.16 * ReportDocument.Layout.Width), (int)(.16 * ReportDocument.Layout.Width), (int)(.25 * ReportDocument.Layout.Width), (int)(.16 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] columnAlignment = { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };

            // The base class constants give the band its starting size; its final position is set
            // through Location.
            Rectangle rectangle = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            rectangle.Y = GROUP_HEADER_HALF_HEIGHT;

            this.ReportDocument.Font = this.Font12;
            f = chartSection.Fields.Add("Hdr", MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblCompareReportGraph"), rectangle);
            f.Width = columnWidths[i];
            f.Calculated = true;
            f.ForeColor = System.Windows.Media.Colors.White;
            f.BorderColor = System.Windows.Media.Colors.DarkRed;
            f.BackColor = System.Windows.Media.Colors.DarkRed;
            f.MarginLeft = 50;
            f.Align = FieldAlignEnum.LeftMiddle;
            f.Location = new PointF(0, top);

            // The count taken just after Hdr is added is the index the next field, Label0, will
            // get; Report_StartSection adds one to reach Chart0. With one copied header field plus
            // Hdr the count is 2, so Label0 is field 2 and Chart0 is field 3.
            m_FirstChartFieldIndex = chartSection.Fields.Count;

            this.ReportDocument.Font = this.Font12;
            // One label per chart row, matching COMPARE_ROW_COUNT; the localized text is appended
            // directly after the parameter name.
            string[] labels = { m_SortByParameter + MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblComparision") };
            top += 650;

            for (int j = 0; j < COMPARE_ROW_COUNT; j++)
            {
                // The label takes a 4000 by 260 box at the current top, and top then moves past
                // it.
                chartSection.Fields.Add("Label" + j.ToString(), labels[j], 0, top, 4000, 260);
                top += 260;

                f = new Field();
                f.Name = string.Format("Chart{0}", j);
                f.PictureScale = PictureScaleEnum.Stretch;
                f.MarginBottom = 43.2;
                f.Location = new PointF(0, top);
                // The field size is the stored image's pixel size times 4.8, so RenderChartImage
                // must have stored slot [0,0] before this call. A 650-wide chart gives a
                // 2031-pixel image in FormatChart, so the field is about 9749 wide.
                f.Size = new SizeF(this.m_ChartImages[j, 0].Size.Width * 4.8f, this.m_ChartImages[j, 0].Size.Height * 4.8f);
                chartSection.Fields.Add(f);
                // Moving top past the picture keeps any further chart row below it.
                top += f.Size.Height;
            }

            // chartSection now refers to GroupHeader2, so the column headers added in the loop
            // below go there, not into the chart header.
            chartSection = this.ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            // This height is also used for every header cell, because the loop copies
            // chartSection.Height into the rectangle.
            chartSection.Height = 648;
            chartSection.Visible = true;
            chartSection.Repeat = false;

            this.ReportDocument.Font = this.Font12;
            Section s = this.ReportDocument.Sections[SectionTypeEnum.Detail];
            // Each table row prints in one Detail section of height 300; its fields are bound to
            // the table columns by name.
            s.Height = 300;
            s.Visible = true;

            string format = "";
            // Script template for each double column: set the text to black, then to white when
            // the value is 0. format collects one filled-in copy per such column and is assigned
            // to OnPrint.
            string br = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";
            // The width is fixed at 9360 before the per-count widths are computed, so those
            // fractions are of 9360, while the band width above came from the earlier width.
            this.ReportDocument.Layout.Width = 9360;

            // A name column of 15 percent, plus equal shares for the parameters, with widths
            // truncated to int. For example, three parameters give 1404 for names and 2620 for
            // each parameter, from 0.28 × 9360 = 2620.8.
            if (m_TripParameterList.Count == 1)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.85 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            if (m_TripParameterList.Count == 2)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.4 * ReportDocument.Layout.Width), (int)(.4 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            if (m_TripParameterList.Count == 3)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.28 * ReportDocument.Layout.Width), (int)(.28 * ReportDocument.Layout.Width), (int)(.28 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            if (m_TripParameterList.Count == 4)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.21 * ReportDocument.Layout.Width), (int)(.21 * ReportDocument.Layout.Width), (int)(.21 * ReportDocument.Layout.Width), (int)(.21 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            if (m_TripParameterList.Count == 5)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.15 * ReportDocument.Layout.Width), (int)(.15 * ReportDocument.Layout.Width), (int)(.15 * ReportDocument.Layout.Width), (int)(.15 * ReportDocument.Layout.Width), (int)(.15 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            if (m_TripParameterList.Count == 6)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.13 * ReportDocument.Layout.Width), (int)(.13 * ReportDocument.Layout.Width), (int)(.13 * ReportDocument.Layout.Width), (int)(.13 * ReportDocument.Layout.Width), (int)(.13 * ReportDocument.Layout.Width), (int)(.13 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            // With seven parameters each one gets 0.11 × 9360 = 1029, plus 1404 for names. Each
            // array holds one entry more than the parameter count, for the Name column plus one
            // column per parameter.
            if (m_TripParameterList.Count == 7)
            {
                columnWithsContentArea = new int[] { (int)(.15 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width), (int)(.11 * ReportDocument.Layout.Width) };
                columnAlignment = new FieldAlignEnum[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };
            }

            // The rectangle moves left to right: each pass sets its width, adds the header and
            // detail fields, then shifts right by that width.
            Rectangle contentAreaRectangle = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            foreach (DataColumn column in this.m_ReportDataView.Table.Columns)
            {
                // Category is skipped because the group already carries it; Name and each
                // parameter column get one header cell and one detail field.
                if (string.CompareOrdinal(column.ColumnName, "Category") != 0)
                {
                    string fieldname;
                    bool calc;
                    // For the Name column, the header text "Category" is marked calculated, so the
                    // header shows the Category value, which is the localized vehicle or group
                    // label. Parameter headers show their column names as plain text.
                    if (string.CompareOrdinal(column.ColumnName, "Name") == 0)
                    {
                        fieldname = "Category";
                        calc = true;
                    }
                    else
                    {
                        fieldname = column.ColumnName;
                        calc = false;
                    }

                    // Header cells take the full group header height.
                    contentAreaRectangle.Height = (int)chartSection.Height;
                    contentAreaRectangle.Width = columnWithsContentArea[i];

                    this.ReportDocument.Font = this.Font12;
                    // Header fields are named after their column with "Hdr" appended.
                    f = chartSection.Fields.Add(column.ColumnName + "Hdr", fieldname, contentAreaRectangle);
                    f.Calculated = calc;
                    f.ForeColor = System.Windows.Media.Colors.White;
                    f.BackColor = System.Windows.Media.Colors.DarkRed;
                    f.MarginLeft = 50;
                    f.Align = FieldAlignEnum.LeftTop;
                    f.WordWrap = true;
                    f.CanGrow = true;
                    f.MarginBottom = 43;

                    // Resetting Y to 0 keeps each detail field at the top of the detail section.
                    contentAreaRectangle.Y = 0;
                    contentAreaRectangle.Height = (int)s.Height;
                    contentAreaRectangle.Width = columnWithsContentArea[i];

                    this.ReportDocument.Font = this.Font12;
                    // i++ both names the field (fld0, fld1, …) and moves to the next width, so
                    // columnAlignment[i - 1] below reads the same slot as the width just used.
                    string fieldName = string.Format("fld{0}", i++);
                    // The bracketed column name makes the field show that column's value for each
                    // row.
                    f = s.Fields.Add(fieldName, "[" + column.ColumnName + "]", contentAreaRectangle);
                    f.Calculated = true;
                    f.WordWrap = true;
                    f.CanShrink = true;
                    f.CanGrow = true;
                    f.Align = columnAlignment[i - 1];
                    f.MarginBottom = 43;

                    // Only double columns get the zero-colouring script; string columns print
                    // unchanged.
                    if (column.DataType == typeof(double))
                    {
                        format += string.Format(br, fieldName);
                    }

                    // Shifting by the width moves X along. For example, with three parameters the
                    // fields start at 0, 1404, 4024 and 6644.
                    contentAreaRectangle.Offset(contentAreaRectangle.Width, 0);
                }
            }

            // Conditional formatting 
            s.OnPrint = format;

            this.ReportDocument.Layout.Orientation = OrientationEnum.Portrait;
            // The handler must be attached before Render, since it supplies the chart picture and
            // the section colours while the report prints.
            this.ReportDocument.StartSection += new ReportEventHandler(this.Report_StartSection);
            this.ReportDocument.Render();
        }

        /// <summary>
        /// Generates the header.
        /// </summary>
        /// <param name="date">The date.</param>
        public override void GenerateHeader(string date)
        {
            // The title starts 2520 units from the left and uses the rest of the layout width; at
            // a width of 9360 the title field is 6840 wide.
            int newWidth = (int)ReportDocument.Layout.Width - 2520;

            Section header = this.ReportDocument.Sections[SectionTypeEnum.Header];

            // The header is 2160 high and the title occupies its top 490.
            header.Height = 2160;
            header.Visible = true;
            header.BackColor = System.Windows.Media.Colors.White;

            this.ReportDocument.Font = this.Font20;
            Field fld = header.Fields.Add("FldTitle", this.Title, 2520, 0, newWidth, 490);
            fld.Align = FieldAlignEnum.LeftTop;
            fld.ForeColor = System.Windows.Media.Colors.Black;

            // The font goes back to 12 pt after the title, so fields added afterwards do not pick
            // up the 20 pt font.
            this.ReportDocument.Font = this.Font12;
            header.CanGrow = true;
        }

        /// <summary>
        /// Creates the data source.
        /// </summary>
        /// <returns>The created data source.</returns>
        private DataView CreateDataSource()
        {
            // Column order matters: Category at index 0 and Name at index 1 are written by
            // position in AddDataToCompareReportTable, and the parameter columns follow in
            // template order.
            DataTable dt = new DataTable("CompareReportTable");

            try
            {
                dt.Columns.Add("Category", typeof(string));
                dt.Columns.Add("Name", typeof(string));
                foreach (TripTemplateParameter tripParameter in this.m_TripParameterList)
                {
                    // Parameter names become column names, so two parameters with the same name
                    // make Add throw, which is logged and rethrown below. Every cell, values
                    // included, is a string.
                    dt.Columns.Add(tripParameter.ParameterName, typeof(string));
                }

                // The table must be filled before the series are made, because the series reads
                // the unit row and the value rows from it.
                this.AddDataToTableForCompareReport(ref dt);
                this.CreateChartDataSeries(dt, this.m_SortByParameter);
            }
            catch (Exception ex)
            {
                // Each builder logs the message and target site, flushes the log to file, then
                // rethrows with the original stack.
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From FormatCompareReport.cs: CreateDataSource caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

            // A failure while building the table is thrown on after it is logged, so no report is
            // made from a partly filled table.
            return dt.DefaultView;
        }

        /// <summary>
        /// Generates the Engine Compare Report data Table
        /// </summary>
        /// <param name="dt">The dt.</param>
        private void AddDataToTableForCompareReport(ref DataTable dt)
        {            
            try
            {
                // The vehicle and group paths differ only in the header label and in how trips are
                // collected; both return a map from display name to trips and fill the chart item
                // names.
                if (m_IsVehicleData)
                {
                    m_ReportHeadar = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblVehicle");
                    this.m_ReportDictionary = this.GetTripDataForVehicles();                    
                }
                else
                {
                    m_ReportHeadar = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblGroup");
                    this.m_ReportDictionary = this.GetTripDataForGroups();                    
                }

                List<Trip> TripDataList;
                bool isFirstTime = true;
                string[] units;

                foreach (string id in m_ReportDictionary.Keys)
                {
                    // Each entry's trips are added to the running total, so the total row covers
                    // every trip of every entry; a trip reached through two entries is counted
                    // twice.
                    TripDataList = m_ReportDictionary[id];
                    m_TotalTripDataList.AddRange(TripDataList);

                    // Only the first trip of each entry is checked; an empty trip list leaves
                    // both flags false.
                    m_IsCore2 = TripDataList.Count > 0 && TripDataList[0].BinaryTripData.DeviceInformation.EcmId == 22616;

                    // The gas flag is reset for each entry, so one gas entry does not carry over
                    // to the next.
                    m_IsGas = false;                                       

                    // The gas flag is set when the first trip's product ID matches one of six
                    // codes, ignoring case.
                    if (TripDataList.Count > 0 && (TripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase)
                        || TripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase)
                        || TripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BCM", StringComparison.OrdinalIgnoreCase)
                        || TripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIX", StringComparison.OrdinalIgnoreCase)
                        || TripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIY", StringComparison.OrdinalIgnoreCase)
                        || TripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", StringComparison.OrdinalIgnoreCase)))
                                     m_IsGas = true;

                    // Units are chosen from the first entry's gas flag alone, so the unit row
                    // reflects that entry even when later entries differ.
                    if (isFirstTime)
                    {
                        units = this.GetUnitList(m_IsGas);

                        // The unit row holds the header in Category, a single space as the name,
                        // then one unit per parameter; two parameters, for example, add (header, "
                        // ", units[0], units[1]). No unit row is added for counts outside 1 to 7,
                        // and row 0 is then the first entry.
                        if (m_TripParameterList.Count == 1)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0]);
                        }

                        if (m_TripParameterList.Count == 2)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0], units[1]);
                        }

                        if (m_TripParameterList.Count == 3)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0], units[1], units[2]);
                        }

                        if (m_TripParameterList.Count == 4)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0], units[1], units[2], units[3]);
                        }

                        if (m_TripParameterList.Count == 5)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0], units[1], units[2], units[3], units[4]);
                        }

                        if (m_TripParameterList.Count == 6)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0], units[1], units[2], units[3], units[4], units[5]);
                        }

                        if (m_TripParameterList.Count == 7)
                        {
                            dt.Rows.Add(m_ReportHeadar, " ", units[0], units[1], units[2], units[3], units[4], units[5], units[6]);
                        }

                        isFirstTime = false;
                    }

                    // Each entry then gets one data row, named by its dictionary key.
                    this.AddDataToCompareReportTable(ref dt, m_TripParameterList, TripDataList, id);
                }

                // The total row is computed over all collected trips under the localized total
                // label. With two vehicles the table holds four rows: units, first vehicle, second
                // vehicle and total.
                this.AddDataToCompareReportTable(ref dt, m_TripParameterList, m_TotalTripDataList, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblTotal"));
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From FormatCompareReport.cs: AddDataToTableForCompareReport caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }            
        }

        /// <summary>
        /// Generates the Engine Compare report Data Table.
        /// </summary>
        /// <param name="dt">dt object.</param>
        /// <param name="tripParametersList">tripParametersList object.</param>
        /// <param name="tripDataList">tripDataList object.</param>
        /// <param name="id">The identifier.</param>
        private void AddDataToCompareReportTable(ref DataTable dt, ObservableCollection<TripTemplateParameter> tripParametersList, List<Trip> tripDataList, string id)
        {
            DataRow dr;

            try
            {
                // The row is created with the table's schema and added only after all values are
                // set, so a failing calculation adds no partial row.
                dr = dt.NewRow();

                string value;

                // Positions 0 and 1 are the Category and Name columns created in CreateDataSource.
                dr[0] = this.m_ReportHeadar;
                dr[1] = id;
                for (int parameterCounter = 0; parameterCounter < tripParametersList.Count; parameterCounter++)
                {
                    // The calculator returns a string for the parameter's system ID, computed from
                    // the whole trip list it is given; the total row passes every trip.
                    this.m_Calculator.GetTripParameterValueForTripData(tripParametersList[parameterCounter].SystemId,  tripDataList, out value);
                    dr[tripParametersList[parameterCounter].ParameterName] = value;
                }

                dt.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From FormatCompareReport.cs: AddDataToCompareReportTable caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Gets the unit list.
        /// </summary>
        /// <param name="isGas">if set to <c>true</c> [is gas].</param>
        /// <returns>The Unit List.</returns>
        private string[] GetUnitList(bool isGas)
        {
            // unit is declared outside the loop and reset for each parameter, so cases that only
            // break give an empty string.
            string unit = string.Empty;
            // English display takes the metric-to-English label and metric display takes the
            // English-to-metric label; the converted value of 0.0 is discarded and only UnitLabel
            // is kept.
            bool isEnglish = ReportManager.Instance.DisplayEnglishUnits;
            List<string> unitList = new List<string>();

            // One unit per parameter in template order, so unit k belongs to parameter k in the
            // unit row.
            foreach (var param in this.m_TripParameterList)
            {
                unit = string.Empty;
                switch (param.SystemId)
                {
                    case SystemName.SYSTEM_ODOMETER:
                    case SystemName.SYSTEM_TRIP_DISTANCE:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Distance, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Distance, 0.0).UnitLabel;
                        break;
                    case SystemName.SYSTEM_ATOMISATION_PRESSURE:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.DIFFERENTIAL_PRESSURE, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.DIFFERENTIAL_PRESSURE, 0.0).UnitLabel;
                        break;
                    case SystemName.SYSTEM_CONTINOUS_RPM_PERCENT:
                    case SystemName.SYSTEM_CONTINOUS_POWER_PERCENT:
                    case SystemName.SYSTEM_ROAD_SPEED_LIMIT:
                    case SystemName.SYSTEM_ACTUAL_ENGINE_MAX_PERCENT_TRQ:
                    case SystemName.SYSTEM_EES_DERATE_TIME:
                    case SystemName.SYSTEM_ENGINE_SPEED_DERATE_TIME_cat:
                    case SystemName.SYSTEM_PASSIVE_REGENERATION_DUR_LESS_THAN_30_PC_RPC_DURATION_FOR_OXIDATION_CATALYST:
                    case SystemName.SYSTEM_PASSIVE_REGENERATION_DUR_BETWEEN_30_P_50_PC_RPC_DUR_FOR_OXIDATION_CATALYST:
                    case SystemName.SYSTEM_PASSIVE_REGENERATION_DUR_BETWEEN_50_P_80_PC_RPC_DUR_FOR_OXIDATION_CATALYST:
                    case SystemName.SYSTEM_PASSIVE_REGENERATION_DUR_MORE_THAN_80_PC_RPC_DURATION_FOR_OXIDATION_CATALYST:
                    case SystemName.SENSORS_MARSH_TIME_HOLDPRESS_CONSTANT_DETER_4:
                    case SystemName.SYSTEM_RACK_POSN_DERATE_TIME:
                    case SystemName.SYSTEM_RATED_RPM_DERATE_TIME:
                    case SystemName.SYSTEM_ACTUAL_ENGINE_PERCENT_TORQUE:
                    case SystemName.SYSTEM_ACCELERATOR_PEDAL_POSITION:
                    case SystemName.SYSTEM_ENGINE_PERCENT_LOAD:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0.0).UnitLabel;
                        break;
                    case SystemName.SYSTEM_AMBIENT_TEMPERATURE:
                    case SystemName.SENSORS_SENSOR_INLET_AIR_TEMP:
                    case SystemName.SYSTEM_AFTERCOOLER_WATER_TEMP:
                    case SystemName.SENSORS_INTERCOOLER_TEMP:
                    case SystemName.SENSORS_DPF_INLET_GAS_TEMPERATURE:
                    case SystemName.SENSORS_EVENT_CLOCK:
                    case SystemName.SENSORS_PM_1_TEMP:
                    case SystemName.SENSORS_EXH_MANIFOLD_TEMP:
                    case SystemName.SENSORS_EXHAUST_MANIFOLD_TEMP__2:
                    case SystemName.SENSORS_FUEL_TEMPERATURE:
                    case SystemName.SENSORS_LAMBDA_TEMP:
                    case SystemName.SENSORS_MANIFOLD_AIR_TEMP:
                    case SystemName.SENSORS_OIL_TEMP:
                    case SystemName.SENSORS_OZONISER_COOLANT_TEMP:
                    case SystemName.SENSORS_COOLANT_TEMP:
                    case SystemName.SENSORS_SCR_INTAKE_GAS_TEMPERATURE:
                    case SystemName.SENSORS_TURBO_IN_EXH_GAS_TEMP:
                    case SystemName.SENSORS_TURBO_OUT_EXH_GAS_TEMPERATURE:
                    case SystemName.SENSORS_HC_DOZER_COOLANT_TEMP:
                    case SystemName.SENSORS_DPF1_OUT_GAS_TEMP:
                    case SystemName.SENSORS_DPF2_IN_GAS_TEMP:
                    case SystemName.SENSORS_DPF2_OUT_GAS_TEMP:
                    case SystemName.SENSORS_DPF3_IN_GAS_TEMP:
                    case SystemName.SENSORS_DPF3_OUT_GAS_TEMP:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Temperature, 0.0).UnitLabel;
                        // For gas entries the parameters in this group get the gas pressure label
                        // instead of the temperature label.
                        if (isGas)
                        {
                            unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.GAS_PRESSURE, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.GAS_PRESSURE, 0.0).UnitLabel;
                        }

                        break;
                    case SystemName.SYSTEM_SWITCH_BATTERY_POTENTIAL:
                    case SystemName.SENSORS_ACTUATOR_SUPPLY_VOLTAGE:
                    case SystemName.SENSORS_INJECTOR_SUPPLY_VOLTAGE:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Vdc, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Vdc, 0.0).UnitLabel;
                        break;
                    case SystemName.SYSTEM_ENGINE_RUN_TIME:
                    case SystemName.SYSTEM_PASSIVE_REGENERATION_DURATION_FOR_OXIDATION_CATALYST:
                    case SystemName.SYSTEM_BOOST_DERATE_DURATION:
                    case SystemName.SYSTEM_EGR_DERATE_DURATION:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Hours, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Hours, 0.0).UnitLabel;
                        break;
                    case SystemName.SENSORS_LVS_CATALYTIC_CONVERTER_PRESS:
                    case SystemName.SYSTEM_ATM_PRESSURE:
                    case SystemName.SYSTEM_BAROMETRIC_PRESSURE:
                    case SystemName.SYSTEM_OIL_GALLERY_PRESSURE:
                    case SystemName.SYSTEM_SENSORS_PRESSURE_S1:
                    case SystemName.SYSTEM_SENSORS_PRESSURE_S2:
                    case SystemName.SYSTEM_SENSORS_FEEDBACK1_ACT_RAIL_PRES:
                    case SystemName.SYSTEM_COMMANDED_RAIL_PRESSURE:
                    case SystemName.SYSTEM_ACT_COMF_RAIL_PRES_MAX_VAL:
                    case SystemName.SYSTEM_EXHAUST_MANIFOLD_PRESS_1:
                    case SystemName.SYSTEM_EXHAUST_MANIFOLD_PRESS_2:
                    case SystemName.SYSTEM_EXHAUST_MANIFOLD_PRESS_3:
                    case SystemName.SYSTEM_EXHAUST_MANIFOLD_PRESS_4:
                    case SystemName.SYSTEM_EXHAUST_MANIFOLD_PRESS_5:
                        unit = isEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Pressure, 0.0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Pressure, 0.0).UnitLabel;
                        break;
                    case SystemName.SYSTEM_GAS_FUEL_VALVE_POSITION:
                    case SystemName.SYSTEM_VGT_POSITION:
                    case SystemName.SENSORS_STARTER_1_CURRENT:
                    case SystemName.SENSORS_STARTER_2_CURRENT:
                    case SystemName.SENSORS_MAIN_RELAY_PERCENT_DUTY_CYCLE:
                    case SystemName.SYSTEM_AIR_INLET_SHUTOFF:
                    case SystemName.SYSTEM_EGR_VALVE_POSITION:
                    case SystemName.SYSTEM_EXHAUST_BACK_PRESS_REGULATOR:
                    case SystemName.SYSTEM_FAN_DRIVE_STAT_BWAY_REG_VALVE:
                    case SystemName.SYSTEM_FAN_SPEED:
                    case SystemName.SYSTEM_HP_OIL_CONTROL:
                    case SystemName.SYSTEM_WASTEGATE_VALVE_CONTROL:
                    case SystemName.SYSTEM_HP_FUEL_CONTROL_VALUE:
                        // These parameters show no unit.
                        unit = string.Empty;
                        break;
                    case SystemName.SYSTEM_ELECTRICAL_POWER_AVAILABLE:
                    case SystemName.SYSTEM_ENGINE_POWER_AVAILABLE:
                    case SystemName.SYSTEM_DRIVEN_EQUIPMENT_CMD_PERCENT_POWER:
                    case SystemName.SYSTEM_DRIVEN_EQUIPMENT_ACTUAL_PERCENT_POWER:
                    case SystemName.SYSTEM_AAI_ACTUAL_PERCENT_POWER:
                    case SystemName.SYSTEM_FAN_DEMAND:
                    case SystemName.SYSTEM_MAXIMUM_EGR_SELECTED_RPM_BASED:
                    case SystemName.SYSTEM_WASTE_GATE_VALVE_POS_FEEDBACK_IN_PERCENT:
                    case SystemName.SYSTEM_ACTUAL_WGV_POSITION:
                    case SystemName.SYSTEM_GAS_METERING_VALVE_POSITION:
                    case SystemName.SYSTEM_FUEL_COMPOSITION1:
                    case SystemName.SYSTEM_FUEL_COMPOSITION2:
                    case SystemName.SYSTEM_FUEL_COMPOSITION3:
                        // The percent and horsepower labels are fixed text and do not change with
                        // the English or metric setting.
                        unit = "%";
                        break;
                    case SystemName.SYSTEM_BRAKE_POWER:
                    case SystemName.SYSTEM_ENGINE_POWER:
                        unit = "hp";
                        break;
                    case SystemName.SYSTEM_FUEL_RATE:
                    case SystemName.SYSTEM_FUEL_RATE_kpl:
                        // Fuel rate uses localized labels, picked from four resource keys by the
                        // unit setting and the gas flag.
                        unit = isEnglish ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblgalhr") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLbllbhr");
                        if (isGas)
                        {
                            unit = isEnglish ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLbllbhr") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblkghr");
                        }

                        break;
                    case SystemName.SYSTEM_ENGINE_SPEED:
                        break;
                    case SystemName.SYSTEM_VEHICLE_SPEED:
                        break;
                    case SystemName.SENSORS_GET_SPEED:
                        break;
                    case SystemName.SENSORS_PM_2_5:
                        break;
                    case SystemName.SYSTEM_ME_PERC_RACK_POS:
                        break;
                    case SystemName.SYSTEM_REQUESTED_DRIVERS_PERCENT_TORQUE:
                        break;
                    case SystemName.SYSTEM_ENGINE_LOAD_100_SPEED:
                        break;
                    case SystemName.SYSTEM_ENGINE_100_MAX_TORQUE:
                        break;
                    case SystemName.SENSORS_SUPPLY_AIR_TEMP_A1W:
                        break;
                    case SystemName.SYSTEM_ENGINE_LOAD_75_SPEED:
                        break;
                    case SystemName.SYSTEM_ENGINE_75_MAX_TORQUE:
                        break;
                    case SystemName.SENSORS_SPECIFICATION_CODE:
                        break;
                    case SystemName.COUNT:
                        break;
                    case SystemName.SYSTEM_VEHICLE_PROPERTIES_VEHICLE_MAKE:
                        break;
                    case SystemName.SYSTEM_VEHICLE_PROPERTIES_VEHICLE_MODEL:
                        break;
                    case SystemName.SYSTEM_VEHICLE_PROPERTIES_VIN:
                        break;
                    case SystemName.SYSTEM_VEHICLE_PROPERTIES_TRANSMISSION_SELECTED:
                        break;
                    case SystemName.SYSTEM_ANALOG_OUTPUT_2:
                        break;
                    case SystemName.SYSTEM_EMISSIONS_INDIC_THERM_FINE_DERATE_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_DRIVING_ID_COAST_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_DRIVING_ID_CRUISE_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_DRIVING_ID_OVERSPEED_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_DRIVING_ID_TORQUE_LIMIT_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_OVER_SPEED_DERATE_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_TORQUE_LIMIT_DERATE_DURATION:
                        break;
                    case SystemName.SYSTEM_TOTAL_DRIVING_ID_IDLE_DURATION:
                        break;
                    case SystemName.SYSTEM_FUEL_RATE_INTERVAL_INFO:
                        break;
                    case SystemName.SENSORS_QOS_RATIO:
                        break;
                    case SystemName.SENSORS_TIMEXRPM:
                        break;
                    case SystemName.SENSORS_DPF_INLET_TEMP:
                        break;
                    case SystemName.SENSORS_TURBO_COMPR_OUT_GAS_TEMP:
                        break;
                    case SystemName.SENSORS_ECM_BOOST_PRESSURE_UPDATE:
                        break;
                    case SystemName.COUNT2:
                        break;
                    case SystemName.COUNT4:
                        break;
                    case SystemName.SYSTEM_GREEN_HOUSE_GAS_EM_TIME_BASED_DERATE_LEVEL2:
                        break;
                    case SystemName.SYSTEM_GREEN_HOUSE_GAS_EM_TIME_BASED_DERATE_LEVEL3:
                        break;
                }

                // A SystemId with no matching case also adds an empty string, so the list length
                // always equals the parameter count.
                unitList.Add(unit);
            }

            return unitList.ToArray();
        }

        /// <summary>
        /// Gets the VehicleNames and a list of all trips included in group by dictionary.
        /// </summary>
        /// <returns>Return a Dictionary with Vehicle names and corresponding tripData per vehicle included.</returns>
        private Dictionary<string, List<Trip>> GetTripDataForVehicles()
        {
            // Keys are vehicle names, so a repeated ID or two vehicles with the same name make Add
            // throw, which is logged and rethrown.
            Dictionary<string, List<Trip>> ReportDictionary = new Dictionary<string, List<Trip>>();

            try
            {
                List<Trip> TripDataList;
                foreach (string vehicleId in this.selectedItems)
                {
                    // Convert.ToInt32 throws on an ID that is not numeric. The exception is logged
                    // below and thrown on.
                    Vehicle vehicle = ReportManager.Instance.Query.GetVehicleById(Convert.ToInt32(vehicleId));
                    TripDataList = new List<Trip>();
                    // Every trip is scanned for each selected vehicle; a vehicle with no trips
                    // still gets an entry with an empty list.
                    foreach (Trip tripData in this.m_TripInfo)
                    {
                        if (vehicle.VehicleId == tripData.VehicleId)
                        {
                            TripDataList.Add(tripData);
                        }
                    }

                    ReportDictionary.Add(vehicle.VehicleName, TripDataList);
                    // Chart item names are added alongside the keys, one for each table row.
                    m_ItemSourceForChart.Add(vehicle.VehicleName);
                }

                // The localized total label closes the list, matching the total row.
                m_ItemSourceForChart.Add(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_CompareLblTotal"));
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From FormatCompareReport.cs: GetTripDataForVehicles caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

            return ReportDictionary;
        }

        /// <summary>
        /// Gets the Group Names and a list of all trips included in group by dictionary.
        /// </summary>
        /// <returns>Return a Dictionary with Group names and corresponding tripData per group included.</returns>
        private Dictionary<string, List<Trip>> GetTripDataForGroups()
        {
            Dictionary<string, List<Trip>> reportDictionary = new Dictionary<string, List<Trip>>();

            try
            {
                // Each selected item is a group ID, compared as text with each group's GroupId
                // further down.
                foreach (var group in this.selectedItems)
                {
                    // A group's vehicle IDs arrive as one comma-separated string; each piece is
                    // parsed with Convert.ToInt32, so an empty or non-numeric piece throws, which
                    // is logged and rethrown.
                    string[] vehicles = this.m_ObjConfigureTripGroup.GetCommaSeparatedVehicelListOfGroups(group).Split(',');
                    List<Trip> tripDataList = new List<Trip>();
                    foreach (var vehicleId in vehicles)
                    {
                        Vehicle vehicle = ReportManager.Instance.Query.GetVehicleById(Convert.ToInt32(vehicleId));
                        // A vehicle that belongs to two selected groups adds its trips to both,
                        // and so twice to the total.
                        foreach (Trip tripData in this.m_TripInfo)
                        {
                            if (vehicle.VehicleId == tripData.VehicleId)
                            {
                                tripDataList.Add(tripData);
                            }
                        }
                    }

                    // FirstOrDefault returns null for an unknown group ID, and the next line then
                    // throws; the exception is logged and thrown on.
                    TripGroup tripGroup = this.m_ObjConfigureTripGroup.TripGroupData.Where(TripGroup => TripGroup.GroupId.ToString() == group).FirstOrDefault();
                    // Group names are the keys, so two selected groups with the same name make Add
                    // throw.
                    reportDictionary.Add(tripGroup.GroupName, tripDataList);
                    m_ItemSourceForChart.Add(tripGroup.GroupName);
                }

                // The fixed text "Total" closes the item list, matching the total row.
                m_ItemSourceForChart.Add("Total");
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From FormatCompareReport.cs: GetTripDataForGroups caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

            return reportDictionary;
        }

        /// <summary>
        /// Event handler for starting each section of the report.
        /// Used to format unbound content.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="C1.C1Report.ReportEventArgs"/> instance containing the event data.</param>
        private void Report_StartSection(object sender, ReportEventArgs e)
        {
            if (e.Section == SectionTypeEnum.GroupHeader1)
            {
                Field charts;

                // m_FirstChartFieldIndex points at Label0; one step further is Chart0, the picture
                // field.
                int fieldIndex = this.m_FirstChartFieldIndex;

                fieldIndex++;
                charts = this.ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[fieldIndex];
                // When no image is stored, the picture field is hidden and the section prints
                // without it.
                if (m_ChartImages[0, 0] != null)
                {
                    // A new Bitmap copy is given to the field each time the section starts.
                    charts.Picture = new Bitmap(this.m_ChartImages[0, 0]);
                }
                else
                {
                    charts.Visible = false;
                }
            }

            if (e.Section == SectionTypeEnum.GroupHeader2)
            {
                // The column header band is painted dark red each time it starts, matching the
                // white header text.
                this.ReportDocument.Sections[SectionTypeEnum.GroupHeader2].BackColor = System.Windows.Media.Colors.DarkRed;
            }

            if (e.Section == SectionTypeEnum.Detail)
            {
                // Switching at each Detail start gives banded rows: the first is light gray unless
                // it already was, the next white, and so on; the unit row is the first band.
                if (ReportDocument.Sections.Detail.BackColor != System.Windows.Media.Colors.LightGray)
                {
                    ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.LightGray;
                }
                else
                {
                    ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.White;
                }
            }
        }        
        
        /// <summary>
        /// Sets the chart data series for a particular dataSeriesColumn and recordNumber.
        /// </summary>
        /// <param name="column">The Column item.</param>
        /// <param name="recordNumber">The Record Number.</param>
        /// <returns>The DataSeries.</returns>
        /// <exception cref="System.ArgumentException">Thrown if Record Number was not found.</exception>
        public DataSeries GetDataSeries(CompareReportDataSeriesColums column, int recordNumber)
        {
            // Only recordNumber 0 passes because COMPARE_ROW_COUNT is 1. The column is not
            // checked, so a column whose int value is not 0 lies outside the 1-by-1 array and
            // throws.
            if (recordNumber < 0 || recordNumber >= COMPARE_ROW_COUNT)
            {
                throw new ArgumentException(string.Empty, "recordNumber");
            }

            // Holds null when CreateChartDataSeries failed, because that method logs without
            // rethrowing.
            return this.m_DataSeries[(int)column, recordNumber];
        }

        /// <summary>
        /// Takes a snapshot of a chart and stores the resultant image.
        /// </summary>
        /// <param name="chart">The chart to be rendered</param>
        /// <param name="chartType">The chart to be set</param>
        /// <param name="recordNumber">The record associated with the chart</param>
        public void RenderChartImage(C1Chart chart, CompareReportCharts chartType, int recordNumber)
        {
            // Replaces the stored image in the slot; CreateReport and Report_StartSection read
            // slot [0,0].
            m_ChartImages[(int)chartType, recordNumber] = FormatChart(chart);
        }

        /// <summary>
        /// Renders a C1Chart image.
        /// </summary>
        /// <param name="chart">The chart to be rendered.</param>
        /// <returns>The Image.</returns>
        private Image FormatChart(C1Chart chart)
        {
            // The width is fixed at 650 device-independent units and the height comes from
            // ActualHeight, so the chart must be laid out before its snapshot is taken.
            Rect rect = new Rect(0, 0, 650, chart.ActualHeight);

            double dpi = 300;
            double dpix = 300;
            // Pixel size scales by 300/96: a width of 650 gives 2031 pixels after truncation, and
            // a height of 400 gives 1250.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)(rect.Width * dpix / 96),
                   (int)(rect.Height * dpi / 96),
                   dpix,
                   dpi,
                   System.Windows.Media.PixelFormats.Pbgra32);
            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                // The VisualBrush paints the chart as it currently appears into the rectangle.
                VisualBrush vb = new VisualBrush(chart);
                dc.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), rect.Size));
            }

            bmp.Render(drawingVisual);

            PngBitmapEncoder pngImage = new PngBitmapEncoder();

            pngImage.Frames.Add(BitmapFrame.Create(bmp));
            // The stream stays open because an image made by Image.FromStream reads from it for as
            // long as the image lives.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();

            pngImage.Save(stream);
            // Rewinding lets the decoder read the PNG from its start.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Creates the chart data series from the values of the sort by parameter.
        /// </summary>
        /// <param name="dt">The data to generate the chart</param>
        /// <param name="sortByTripParameter">The parameter shown in the chart</param>
        private void CreateChartDataSeries(DataTable dt, string sortByTripParameter)
        {
            string label = string.Empty;

            try
            {
                //Taking out the Selected Parameter from the report datatable
                DataTable compareReport = new DataView(dt).ToTable(false, sortByTripParameter);

                // Row 0 is the unit row, so the label reads as name and unit; for example, a
                // parameter P with unit "%" gives "P (%)".
                label = sortByTripParameter + " (" + compareReport.Rows[0][0].ToString() + ")";

                // Values start at row 1, skipping the unit row, and end with the total row, giving
                // one value per chart item name.
                for (int i = 1; i < compareReport.Rows.Count; i++)
                {
                    m_ValueSourceForChart.Add(compareReport.Rows[i][0].ToString());
                }

                for (int j = 0; j < COMPARE_ROW_COUNT; j++)
                {
                    // Only the first series column is filled, once per chart row.
                    m_DataSeries[0, j] = new DataSeries()
                                                   {
                                                       Label = label
                                                   };

                    // Capacity comes from the selected count; the plotted values come from
                    // ValuesSource.
                    m_DataSeries[0, j].Values = new System.Windows.Media.DoubleCollection(selectedItems.Length);
                    m_DataSeries[0, j].ChartType = ChartType.Column;
                    // Item names and values are string collections filled earlier, in the same
                    // order as the table rows.
                    m_DataSeries[0, j].ItemsSource = m_ItemSourceForChart;
                    m_DataSeries[0, j].ValuesSource = m_ValueSourceForChart;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other builders, this catch does not rethrow, so the constructor still
                // returns the table and the series stays null.
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From FormatCompareReport.cs: CreateChartDataSeries caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
        }
    }
}
