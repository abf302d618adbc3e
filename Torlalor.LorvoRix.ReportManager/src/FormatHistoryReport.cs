/*
 * Builds a landscape C1 report that lists, for a chosen list of parameters, one value per trip,
 * grouped by the unit id in each trip's device information. CreateReport first gets its table from
 * CreateDataSource, then adds one header field and one detail field for each table column except
 * Category, and renders. CreateDataSource groups the trips by vehicle id, converts each trip's
 * stored values to the display unit system and asks a TripDataCalculator for per-trip values and
 * totals. For each vehicle the table gets a unit-label row, one row per trip and a total row, and
 * a fleet total row ends the table. The 1-based row numbers of the vehicle total rows are kept in
 * a comma-separated string, which the StartSection handler reads during rendering to shade those
 * rows darker than the alternating gray and white rows.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Windows.Media;

    using C1.C1Report;

    using Torlalor.LorvoRix.Common.UnitConversionManager;

    using MultilingualFramework.ViewModels;
    using Torlalor.LorvoRix.Common.EcmDataManagement;
    /// <summary>
    /// Class to Format History Report
    /// </summary>
    #region Class
    public class FormatHistoryReport : BaseReportTemplate
    {
        #region Private Variables
        /// <summary>
        /// Trip Column Count
        /// </summary>
        private const int TRIP_COLUMN_COUNT = 9;

        /// <summary>
        /// Trip chart count.
        /// </summary>
        private const int TRIP_CHART_COUNT = 3;
        
        /// <summary>
        /// Trip information list.
        /// </summary>
        private List<Trip> m_TripInfo;

        /// <summary>
        /// Total trip datalist.
        /// </summary>
        private List<Trip> m_TotalTripDataList;

        /// <summary>
        /// Trip parameter list.
        /// </summary>
        private SystemName[] m_TripParameterList;

        /// <summary>
        /// Detail row Count
        /// </summary>
        private int m_DetailRowCount;

        /// <summary>
        /// Report Dictionary
        /// </summary>
        private Dictionary<int, List<Trip>> m_ReportDictionary;
        /// <summary>
        /// Resource manager for resource files.
        /// </summary>
        private ResourceManager m_ResourceManager;
        /// <summary>
        /// TotalRowsNumbers
        /// </summary>
        private string totalRowsNumbers = string.Empty;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatHistoryReport"/> class.
        /// </summary>
        /// <param name="tripInfo">
        /// Trip info values.
        /// </param>
        /// <param name="tripParameterList">
        /// Trip Parameter List.
        /// </param>
        public FormatHistoryReport(List<Trip> tripInfo, SystemName[] tripParameterList)
        {
            // The constructor only stores its inputs and sets the report type, date, title and
            // picture; no table or layout exists until CreateReport runs. tripParameterList must
            // not be null, because its Length is read below.
            this.ReportType = TypesOfEngineData.History;
            this.ReportDate = System.DateTime.Now;
            this.m_TripInfo = tripInfo;
            this.m_TotalTripDataList = new List<Trip>();
            this.m_TripParameterList = new SystemName[tripParameterList.Length];
            // The caller's array reference itself is kept. Its order fixes the column order and
            // the order of unit labels, trip values and totals in every row.
            this.m_TripParameterList = tripParameterList;
            this.m_ResourceManager = ReportManager.Instance.ResourceFile;
            this.Title = CommonViewModel.GetLocalizedContent("Report_FormatHistoryTitleEngineHistoryReport");
            this.PictureStreamPath = "Torlalor.LorvoRix.ReportManager.Images.CheckEngine.png";
        }

        /// <summary>
        /// Method to format the C1 report.
        /// </summary>
        public void CreateReport()
        {
            // The timestamp is formatted once, so the header and footer print the same text. MMM
            // gives the current culture's abbreviated month name.
            string reportDateString = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            // Every column width below is a fraction of this layout width of 12112.
            this.ReportDocument.Layout.Width = 12112;
            this.GenerateSpecialHeader(reportDateString);
            this.GenerateFooter(reportDateString, ReportManager.Instance.VersionNumber);
            // The data source must exist before the field loop, because that loop walks its
            // columns to create one header field and one detail field for each.
            DataView dataSource = this.CreateDataSource();
            this.ReportDocument.DataSource.Recordset = dataSource;
            // Rows are grouped on the Category column without sorting, so groups follow table row
            // order. Each vehicle's rows carry its UnitID in Category and form one group, and the
            // fleet total row, whose Category is the fleet total label, forms the last group.
            this.ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);
            Section headerSection = this.ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            headerSection.Height = 450;
            headerSection.Visible = true;
            // Repeat makes the group header print again when a group continues onto a new page.
            headerSection.Repeat = true;
            this.ReportDocument.Font = Font12;
            Section sectionDetail = this.ReportDocument.Sections[SectionTypeEnum.Detail];
            // Detail rows start 300 high. The CanGrow fields added below may enlarge them when
            // text wraps.
            sectionDetail.Height = 300;
            sectionDetail.Visible = true;
            string printStatement = string.Empty;
            string expressionFormat = "{0}.ForeColor = rgb(0,0,0)\n"
                + "if {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";
            string headerText;
            bool calculated;
            // index counts the laid-out columns, skipping Category. It picks each column's width
            // and alignment and numbers the detail fields fld0, fld1 and so on.
            int index = 0;
            // Each width and alignment array needs one entry per laid-out column: the
            // extraction-date column plus one per parameter, so parameter count plus one. Only
            // parameter counts 1 through 7 have layouts here.
            int[] widthArray = new int[1];
            FieldAlignEnum[] alignment = new FieldAlignEnum[1];        
             if (this.m_TripParameterList.Length == 1)
             {
                // With one parameter, the date column gets (int)(0.15 * 12112) = 1816 and the
                // value column gets (int)(0.85 * 12112) = 10295, for 12111 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.85 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
             }

            if (this.m_TripParameterList.Length == 2)
            {
                // With two parameters, 0.4 * 12112 truncates to 4844, so the columns are 1816,
                // 4844 and 4844, for 11504 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.4 * this.ReportDocument.Layout.Width), (int)(0.4 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            }

            if (this.m_TripParameterList.Length == 3)
            {
                // With three parameters, each value column is (int)(0.28 * 12112) = 3391, for 1816
                // + 3 * 3391 = 11989 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.28 * this.ReportDocument.Layout.Width), (int)(0.28 * this.ReportDocument.Layout.Width), (int)(0.28 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            }

            if (this.m_TripParameterList.Length == 4)
            {
                // With four parameters, each value column is (int)(0.21 * 12112) = 2543, for 1816
                // + 4 * 2543 = 11988 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.21 * this.ReportDocument.Layout.Width), (int)(0.21 * this.ReportDocument.Layout.Width), (int)(0.21 * this.ReportDocument.Layout.Width), (int)(0.21 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            }

            if (this.m_TripParameterList.Length == 5)
            {
                // With five parameters, all six columns share the 0.15 fraction, 1816 each, for
                // 10896 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.15 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            }

            if (this.m_TripParameterList.Length == 6)
            {
                // With six parameters, each value column is (int)(0.13 * 12112) = 1574, for 1816 +
                // 6 * 1574 = 11260 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.13 * this.ReportDocument.Layout.Width), (int)(0.13 * this.ReportDocument.Layout.Width), (int)(0.13 * this.ReportDocument.Layout.Width), (int)(0.13 * this.ReportDocument.Layout.Width), (int)(0.13 * this.ReportDocument.Layout.Width), (int)(0.13 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            }

            if (this.m_TripParameterList.Length == 7)
            {
                // With seven parameters, each value column is (int)(0.11 * 12112) = 1332, for 1816
                // + 7 * 1332 = 11140 in total.
                widthArray = new[] { (int)(0.15 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width), (int)(0.11 * this.ReportDocument.Layout.Width) };
                alignment = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            }

            // One rectangle is reused for every field. Its width and height are reset for each
            // field, and its X position advances by Offset at the end of each column.
            Rectangle rec = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
			
			foreach (DataColumn dc in dataSource.Table.Columns)
			{
                // The Category column is never laid out as a column of its own. It only drives the
                // grouping.
                if (string.CompareOrdinal(dc.ColumnName, "Category") != 0)
                {
                    // The extraction-date column is found by the same localized label
                    // CreateDataSource used to name it. Its header is a calculated expression,
                    // "Category", so the group header shows the current group's unit id or fleet
                    // total label above the date column. All other headers print their column name
                    // as literal text.
                    if (string.CompareOrdinal(dc.ColumnName, CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblExtractionDate")) == 0)
                    {
                        headerText = "Category";
                        calculated = true;
                    }
                    else
                    {
                        headerText = dc.ColumnName;
                        calculated = false;
                    }

                    // The header field fills the whole header section height of 450 and takes this
                    // column's width from widthArray.
                    rec.Height = (int)headerSection.Height;
                    rec.Width = widthArray[index];
                    this.ReportDocument.Font = Font12;
                    
                    // Header fields are named after the column with an "Hdr" suffix. Detail fields
                    // use the fld{n} names, so the two kinds of names stay apart.
                    Field headerField = headerSection.Fields.Add(dc.ColumnName + "Hdr", headerText, rec);
                    headerField.Calculated = calculated;
                    headerField.ForeColor = Colors.White;
                    headerField.BackColor = Colors.DarkRed;
                    headerField.MarginLeft = 50;
                    // Headers are always left-aligned. The alignment array applies only to the
                    // detail fields.
                    headerField.Align = FieldAlignEnum.LeftTop;
                    headerField.WordWrap = true;
                    headerField.CanGrow = true;
                    headerField.MarginBottom = 43;
                    
                    // The detail field keeps the header's X position, so it sits directly under
                    // its header in the detail section.
                    rec.Y = 0;
                    rec.Height = (int)sectionDetail.Height;
                    rec.Width = widthArray[index];
                    this.ReportDocument.Font = Font12;
                    string fldName = string.Format("fld{0}", index++);
                    // The bracketed column name makes the detail field a calculated expression
                    // that reads this column from the current row.
                    Field detailField = sectionDetail.Fields.Add(fldName, "[" + dc.ColumnName + "]", rec);
                    detailField.Calculated = true;
                    detailField.WordWrap = true;
                    detailField.CanShrink = true;
                    detailField.CanGrow = true;
                    // index was already incremented when the field name was built, so index - 1 is
                    // this column's slot in the alignment array.
                    detailField.Align = alignment[index - 1];
                    detailField.MarginBottom = 43;
                    if (dc.DataType == typeof(double))
                    {
                        printStatement += string.Format(expressionFormat, fldName);
                    }

                    // Shifting the rectangle right by this column's width makes the next column
                    // start where this one ends. With three parameters, the columns start at 0,
                    // 1816, 5207 and 8598.
                    rec.Offset(rec.Width, 0);
                }
            }

            sectionDetail.OnPrint = printStatement;
            this.ReportDocument.Layout.Orientation = OrientationEnum.Landscape;
            // The handler has to be attached before Render, because it recolors sections while
            // they are being rendered.
            this.ReportDocument.StartSection += this.Report_StartSection;
            this.ReportDocument.Render();
        }

        /// <summary>
        /// Method to create a data source for the report.
        /// </summary>
        /// <returns>created data source.</returns>
        private DataView CreateDataSource()
        {
            // Every column is typed as string, so unit labels, dates, values and formatted totals
            // are all stored as text.
            DataTable dataTable = new DataTable("HistoryDataTable");
            dataTable.Columns.Add("Category", typeof(string));
            // The extraction-date column is named by a localized label. CreateReport looks up the
            // same label to decide which header shows the Category value.
            dataTable.Columns.Add(CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblExtractionDate"), typeof(string));
            foreach (SystemName index in this.m_TripParameterList)
            {
                // There is one column per parameter, named by its localized "SystemName_" text. If
                // two parameters localize to the same text, Columns.Add throws
                // DuplicateNameException.
                dataTable.Columns.Add(CommonViewModel.GetLocalizedContent("SystemName_" + index.ToString()), typeof(string));
            }

            // Grouping runs first, because the loop below walks m_ReportDictionary.
            this.CreateVehicleDictionary();
            TripDataCalculator tripDataCalculator = new TripDataCalculator();
            string totalData = string.Empty;
            foreach (int vehicleId in this.m_ReportDictionary.Keys)
            {
                // Each list holds at least the trip whose vehicle id created it, so tripList[0]
                // always exists.
                List<Trip> tripList = this.m_ReportDictionary[vehicleId];
                // Every vehicle's trips are collected here so the fleet total row can be computed
                // over all of them once the loop ends.
                this.m_TotalTripDataList.AddRange(tripList);
                // The first trip's device information decides this EcmId comparison for the whole
                // vehicle. The result is passed to every GetTripValue call for this vehicle's
                // trips.
                bool isEnginesv = tripList[0].BinaryTripData.DeviceInformation.EcmId == 22616;
                bool isGas = false;
                // A match on any of these product ids, ignoring case, sets isGas. That changes the
                // temperature and fuel-flow unit labels in GetUnitList and is passed to the
                // calculator.
                if (tripList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase) ||
                tripList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase) ||
                tripList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BCM", StringComparison.OrdinalIgnoreCase) ||
                tripList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIX", StringComparison.OrdinalIgnoreCase) ||
                 tripList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIY", StringComparison.OrdinalIgnoreCase) ||
                tripList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", StringComparison.OrdinalIgnoreCase))
                {
                    isGas = true;
                }
                // The unit labels come back in parameter order, matching the parameter columns.
                string[] units = this.GetUnitList(isGas);
                #region Add Header Data To Data Table
                // The unit row puts the UnitID in Category, a single space in the date column and
                // one label per parameter. Rows.Add fills the columns by position, so the values
                // follow the column order used when the table was built.
                if (this.m_TripParameterList.Length == 1)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0]);
                }

                if (this.m_TripParameterList.Length == 2)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0], units[1]);
                }

                if (this.m_TripParameterList.Length == 3)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0], units[1], units[2]);
                }

                if (this.m_TripParameterList.Length == 4)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0], units[1], units[2], units[3]);
                }

                if (this.m_TripParameterList.Length == 5)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0], units[1], units[2], units[3], units[4]);
                }

                if (this.m_TripParameterList.Length == 6)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0], units[1], units[2], units[3], units[4], units[5]);
                }
                
                if (this.m_TripParameterList.Length == 7)
                {
                    dataTable.Rows.Add(tripList[0].BinaryTripData.DeviceInformation.UnitID, " ", units[0], units[1], units[2], units[3], units[4], units[5], units[6]);
                }
                #endregion Add Header Data To Data Table

                // For each trip, values are converted once into a per-trip dictionary, then looked
                // up once for each parameter in list order.
                foreach (var trip in tripList)
                {
                    Dictionary<SystemName, TripStructure> tripDictaionary = this.CreateTripDictaionary(trip);

                    if (this.m_TripParameterList.Length == 1)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result;
                        // GetTripValue returns its result through the out parameter. Only
                        // result.Value goes into the row, after UnitID and the extract date.
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result.Value);
                    }

                    if (this.m_TripParameterList.Length == 2)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result1;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result1);
                        systmName = this.m_TripParameterList[1];
                        TripValue result2;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result2);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result1.Value, result2.Value);
                    }

                    if (this.m_TripParameterList.Length == 3)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result1;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result1);
                        systmName = this.m_TripParameterList[1];
                        TripValue result2;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result2);
                        systmName = this.m_TripParameterList[2];
                        TripValue result3;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result3);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result1.Value, result2.Value, result3.Value);
                    }

                    if (this.m_TripParameterList.Length == 4)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result1;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result1);
                        systmName = this.m_TripParameterList[1];
                        TripValue result2;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result2);
                        systmName = this.m_TripParameterList[2];
                        TripValue result3;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result3);
                        systmName = this.m_TripParameterList[3];
                        TripValue result4;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result4);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result1.Value, result2.Value, result3.Value, result4.Value);
                    }

                    if (this.m_TripParameterList.Length == 5)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result1;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result1);
                        systmName = this.m_TripParameterList[1];
                        TripValue result2;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result2);
                        systmName = this.m_TripParameterList[2];
                        TripValue result3;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result3);
                        systmName = this.m_TripParameterList[3];
                        TripValue result4;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result4);
                        systmName = this.m_TripParameterList[4];
                        TripValue result5;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result5);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result1.Value, result2.Value, result3.Value, result4.Value, result5.Value);
                    }

                    if (this.m_TripParameterList.Length == 6)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result1;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result1);
                        systmName = this.m_TripParameterList[1];
                        TripValue result2;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result2);
                        systmName = this.m_TripParameterList[2];
                        TripValue result3;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result3);
                        systmName = this.m_TripParameterList[3];
                        TripValue result4;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result4);
                        systmName = this.m_TripParameterList[4];
                        TripValue result5;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result5);
                        systmName = this.m_TripParameterList[5];
                        TripValue result6;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result6);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result1.Value, result2.Value, result3.Value, result4.Value, result5.Value, result6.Value);
                    }
                    
                    if (this.m_TripParameterList.Length == 7)
                    {
                        var systmName = this.m_TripParameterList[0];
                        TripValue result1;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result1);
                        systmName = this.m_TripParameterList[1];
                        TripValue result2;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result2);
                        systmName = this.m_TripParameterList[2];
                        TripValue result3;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result3);
                        systmName = this.m_TripParameterList[3];
                        TripValue result4;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result4);
                        systmName = this.m_TripParameterList[4];
                        TripValue result5;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result5);
                        systmName = this.m_TripParameterList[5];
                        TripValue result6;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result6);
                        systmName = this.m_TripParameterList[6];
                        TripValue result7;
                        tripDataCalculator.GetTripValue(tripDictaionary, systmName, isGas, isEnginesv, out result7);
                        dataTable.Rows.Add(trip.BinaryTripData.DeviceInformation.UnitID, trip.ExtractDate, result1.Value, result2.Value, result3.Value, result4.Value, result5.Value, result6.Value, result7.Value);
                    }
                }
                
                // The vehicle total row keeps the UnitID in Category, so it stays inside the
                // vehicle's group. The localized total label goes in the date column.
                DataRow dr = dataTable.NewRow();
                dr[0] = tripList[0].BinaryTripData.DeviceInformation.UnitID;
                dr[1] = CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblTotal");
                foreach (var systemName in this.m_TripParameterList)
                {
                    // The calculator totals this parameter over the vehicle's trips and returns
                    // the total as a string.
                    tripDataCalculator.GetTripParameterValueForTripData(systemName, tripList, out totalData);
                    if (systemName.ToString().Contains("Time") && !systemName.ToString().Contains("Percentage"))
                    {
                        string unitLable = string.Empty;
                        totalData = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(totalData), ConvertTimeType.ConvertSecondsToTime, out unitLable);
                    }

                    // The cell is addressed by the same localized column name used when the column
                    // was created.
                    dr[CommonViewModel.GetLocalizedContent("SystemName_" + systemName.ToString())] = totalData;
                }

                dataTable.Rows.Add(dr);
                // The row count taken right after the total row is added is that row's 1-based
                // position. For example, vehicle A with two trips fills rows 1 to 4 and records
                // "4", and vehicle B with one trip fills rows 5 to 7, giving "4,7".
                if (string.IsNullOrEmpty(this.totalRowsNumbers))
                {
                    this.totalRowsNumbers = dataTable.Rows.Count.ToString();
                }
                else
                {
                    this.totalRowsNumbers = this.totalRowsNumbers + "," + dataTable.Rows.Count.ToString();
                }
            }

            // The fleet total row holds the fleet label in Category, so it forms its own last
            // group. Its position is not recorded in totalRowsNumbers.
            var dr1 = dataTable.NewRow();
            dr1[0] = CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblFleetTotal");
            dr1[1] = " ";
            foreach (var systemName in this.m_TripParameterList)
            {
                // The fleet total is computed over m_TotalTripDataList, which holds the trips of
                // every vehicle.
                tripDataCalculator.GetTripParameterValueForTripData(systemName, this.m_TotalTripDataList, out totalData);
                // Here the name test is done on upper-cased text, so it ignores case, for example
                // matching "time" as well as "Time".
                if (systemName.ToString().ToUpper().Contains("TIME") && !systemName.ToString().ToUpper().Contains("PERCENTAGE"))
                {
                    string unitLable = string.Empty;
                    totalData = UnitConversionManager.Instance.ConvertDataToTime(Convert.ToDouble(totalData), ConvertTimeType.ConvertSecondsToTime, out unitLable);
                }

                dr1[CommonViewModel.GetLocalizedContent("SystemName_" + systemName.ToString())] = totalData;
            }
            
            dataTable.Rows.Add(dr1);
            // The view is unsorted, so the report sees the rows in the order they were added.
            return dataTable.DefaultView;
        }

        /// <summary>
        /// Get unit for the selected parameters
        /// </summary>
        /// <param name="isGas">if application is gas</param>
        /// <returns>Selected Unit</returns>
        private string[] GetUnitList(bool isGas)
        {
            // Returns one unit label for each parameter, in m_TripParameterList order. A parameter
            // with no case below, or with a case that only breaks, gets an empty string.
            string selectedUnit = string.Empty;
            List<string> units = new List<string>();
            // The English-units setting is read once and applies to every label in the list.
            bool isEngUnit = ReportManager.Instance.DisplayEnglishUnits;
            foreach (var systemName in this.m_TripParameterList)
            {
                selectedUnit = string.Empty;
                switch (systemName)
                {
                    case SystemName.Speed:
                    case SystemName.SpeedChosen:
                        // Only the label is used. Converting the value 0 in the direction that
                        // matches the display setting returns the target unit's UnitLabel.
                        selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
                        break;

                    case SystemName.TachChosen:
                        selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
                        break;

                    case SystemName.EngineIdleTime:
                    case SystemName.VehicleIdleTime:
                    case SystemName.PTOInUseTime:
                    case SystemName.CruiseInUseTime:
                    case SystemName.ParkingBrakeTime:
                    case SystemName.EngineTorqueMode1Time:
                    case SystemName.EngineTorqueMode2Time:
                    case SystemName.EngineTorqueMode3Time:
                    case SystemName.EngineTorqueMode4Time:
                    case SystemName.EngineTorqueMode5Time:
                    case SystemName.EngineTorqueMode6Time:
                    case SystemName.EngineTorqueMode7Time:
                    case SystemName.EngineTorqueMode8Time:
                    case SystemName.OverspeedMaxPtoTime:
                    case SystemName.AmbientHiTempFuelCooler:
                    case SystemName.DelayInIdle:
                        // Time parameters show the localized time label. Their totals are turned
                        // into time text in CreateDataSource.
                        selectedUnit = CommonViewModel.GetLocalizedContent("UnitConversion_Time");
                        break;

                    case SystemName.EngineFuelTemperature:
                    case SystemName.EngineFuelTemperature1:
                    case SystemName.EngineIntercoolerTemperature:
                    case SystemName.InletAirTemperature:
                    case SystemName.EngineOilTemperature:
                    case SystemName.EngineSupercharger:
                    case SystemName.PtoFuelTemp:
                    case SystemName.CoolantIntTemp:
                    case SystemName.CoolantExTemp:
                    case SystemName.ExhaustGasTemperatureSCRIn:
                    case SystemName.ExhaustGasTemperatureDOCIn:
                    case SystemName.ExhaustGasTemperatureAftertreatmentIn:
                    case SystemName.DOCInletTempSensor:
                    case SystemName.DOCOutletTempSensor:
                    case SystemName.SCRInletTempSensor:
                    case SystemName.SCROutletTempSensor:
                    case SystemName.AftertreatmentIntakeGasTemp:
                    case SystemName.AftertreatmentExhaustGasTemp:
                    case SystemName.FuelInletTemperatureMean:
                    case SystemName.FuelInletTemperatureMeanPeak:
                    case SystemName.FuelInletTemperatureMeanPeakTimestamp:
                    case SystemName.FuelReturnTemperatureMean:
                    case SystemName.FuelReturnTemperatureMeanPeak:
                    case SystemName.FuelReturnTemperatureMeanPeakTimestamp:
                        selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Temperature, 0).UnitLabel;
                        
                        // For gas devices the temperature label is replaced by the label of the
                        // Unit.K conversion.
                        if (isGas)
                        {
                            selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.K, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.K, 0).UnitLabel;
                        }

                        break;

                    case SystemName.DPFSecondsSinceLastRegen:
                    case SystemName.DPFRegenRequest:
                    case SystemName.MILDistanceTraveled:
                        // These three parameters show the label of the DistanceInMeter conversion.
                        selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.DistanceInMeter, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.DistanceInMeter, 0).UnitLabel;
                        break;

                    case SystemName.DPFPressure:
                    case SystemName.FuelDeliveryPressure:
                    case SystemName.IntakeAirManifoldAbsolutePeak:
                    case SystemName.MaxAirDeliveredFlowChosen:
                        selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Pressure, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Pressure, 0).UnitLabel;
                        break;

                    case SystemName.AftertreatmentTravelingIntakeNO:
                    case SystemName.AftertreatmentTravelingIntakeNOAlt:
                    case SystemName.DOCInletNOxSensor:
                    case SystemName.DOCOutletNOxSensor:
                    case SystemName.SCRInletNOxSensor:
                    case SystemName.SCROutletNOxSensor:
                    case SystemName.AftertreatmentTravelingExhaustNOxRep:
                    case SystemName.CalculatedEffectiveNOxRepAM:
                    case SystemName.CalculatedEffectiveNOxRepFM:
                    case SystemName.AftertreatmentExhaustNOx:
                    case SystemName.AftertreatmentExhaustNOxAlt:
                    case SystemName.AftertreatmentTravelingExhaustNOx:
                    case SystemName.AftertreatmentTravelingExhaustNOxRepTs:
                    case SystemName.MaxNoxMassFlowRate:
                        selectedUnit = isEngUnit ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.ppmVol, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.ppmVol, 0).UnitLabel;
                        break;

                    case SystemName.Mirpm:
                    case SystemName.MirpmMaxFlag:
                    case SystemName.MirpmMinFlag:
                    case SystemName.MirpmAvg:
                    case SystemName.MirpmMax:
                    case SystemName.MirpmMin:
                    case SystemName.MirpmStdDev:
                    case SystemName.OverallTripHC:
                    case SystemName.OverallTripHCEmissions:
                    case SystemName.OverallTripHCPeak:
                    case SystemName.OverallTripHCPeakTimestamp:
                    case SystemName.OverallTripMinimumHC:
                    case SystemName.OverallTripDPFRegenLoadOld:
                        // These parameters are listed explicitly with an empty label.
                        selectedUnit = string.Empty;
                        break;

                    case SystemName.EngineIdleFuelPercentage:
                    case SystemName.PTOFuelUsedPercentage:
                    case SystemName.DPFSCRAStolSlope0to9:
                    case SystemName.DPFSCRAStolSlope10to19:
                    case SystemName.DPFSCRAStolSlope20to29:
                    case SystemName.DPFSCRAStolSlope30to39:
                    case SystemName.DPFSCRAStolSlope40to49:
                    case SystemName.DPFSCRAStolSlope50to59:
                    case SystemName.DPFSCRAStolSlope60to69:
                    case SystemName.DPFSCRAStolSlope70to79:
                    case SystemName.DPFSCRAStolSlope80to89:
                    case SystemName.DPFSCRAStolSlope90to99:
                    case SystemName.DPFSCRExludedBelow30kph:
                        // The percent sign is a literal and is not localized.
                        selectedUnit = "%";
                        break;

                    case SystemName.ElectricalPower:
                    case SystemName.OverallTripPowerPeak:
                        // Horsepower uses one localized label whatever the unit system.
                        selectedUnit = CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblHp");
                        break;
                    case SystemName.FuelFlowRateInstantaneousBarometric:
                    case SystemName.FuelFlowRateInstantaneousAbsolute:
                        // English display shows the localized gallons-per-hour label. Metric
                        // display builds a label from the volume unit, a slash and the localized
                        // hour label. Gas devices replace it with pounds per hour or kilograms per
                        // hour.
                        selectedUnit = isEngUnit ? CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblGalPerHr") : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");
                        if (isGas)
                        {
                            selectedUnit = isEngUnit ? CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblLbPerHr") : CommonViewModel.GetLocalizedContent("Report_FormatHistoryLblKgPerHr");
                        }

                        break;
                    // These cases only break, so they keep the empty label, exactly as parameters
                    // with no case do.
                    case SystemName.TripCounter:
                        break;
                    case SystemName.ServiceDistance:
                        break;
                    case SystemName.Mark:
                        break;
                    case SystemName.PeakCruiseControlSpeed:
                        break;
                    case SystemName.MinCruiseControlSpeed:
                        break;
                    case SystemName.MaxCruiseControlSpeed:
                        break;
                    case SystemName.FuelUsedGear1:
                        break;
                    case SystemName.FuelUsedGear2:
                        break;
                    case SystemName.FuelUsedGear3:
                        break;
                    case SystemName.FuelUsedGear4:
                        break;
                    case SystemName.FuelUsedGear5:
                        break;
                    case SystemName.FuelUsedGear6:
                        break;
                    case SystemName.FuelUsedGear7:
                        break;
                    case SystemName.FuelUsedGear8:
                        break;
                    case SystemName.FuelUsedGear9:
                        break;
                    case SystemName.FuelUsedGear10:
                        break;
                    case SystemName.FuelUsedGear11:
                        break;
                    case SystemName.FuelUsedGear12:
                        break;
                    case SystemName.FuelUsedGear13:
                        break;
                    case SystemName.FuelUsedGear14:
                        break;
                    case SystemName.FuelUsedGear15:
                        break;
                    case SystemName.FuelUsedGear16:
                        break;
                    case SystemName.TripEngineSpeedDroop:
                        break;
                    case SystemName.DroopEngineSpeed:
                        break;
                    case SystemName.OverSpeedMax:
                        break;
                    case SystemName.EngineIdleCount:
                        break;
                    case SystemName.MaxSpeed:
                        break;
                    case SystemName.SpeedAvgFTO:
                        break;
                    case SystemName.TripFuelUsed:
                        break;
                    case SystemName.BCvOld:
                        break;
                    case SystemName.NOxDumpCntr:
                        break;
                    case SystemName.NOxStrategyCntr:
                        break;
                    case SystemName.EngineIdleHours:
                        break;
                    case SystemName.EngineHours:
                        break;
                    case SystemName.NumberOfForwardSpeedChanges:
                        break;
                    case SystemName.OverallTripPowerPeakTimestamp:
                        break;
                }

                // A label is added on every pass, so the array length always equals the parameter
                // count and each label lines up with its column.
                units.Add(selectedUnit);
            }

            return units.ToArray();
        }

        /// <summary>
        /// Method to create vehicle wise dictionary with trip list.
        /// </summary>
        private void CreateVehicleDictionary()
        {
            // The dictionary is rebuilt from scratch on each call.
            this.m_ReportDictionary = new Dictionary<int, List<Trip>>();
            foreach (var trip in this.m_TripInfo)
            {
                var vehicleId = trip.VehicleId;
                // InVehicleIds returns false on an empty dictionary, so the condition means
                // "vehicle not seen yet". With trips for vehicles A, B, A, the result is A: [trip
                // 1, trip 3] and B: [trip 2]. Keys are added in order of first appearance, and
                // each list keeps the input order. An empty trip list gives an empty dictionary,
                // leaving only the fleet total row in the table.
                if (this.m_ReportDictionary.Keys.Count == 0 || (this.m_ReportDictionary.Keys.Count > 0 && !this.InVehicleIds(vehicleId)))
                {
                    List<Trip> vehicleList = new List<Trip>();
                    // A full scan collects every trip of this vehicle, so the cost grows with the
                    // square of the trip count.
                    foreach (var tripData in this.m_TripInfo)
                    {
                        if (tripData.VehicleId == vehicleId)
                        {
                            vehicleList.Add(tripData);
                        }
                    }

                    this.m_ReportDictionary.Add(vehicleId, vehicleList);
                }
            }
        }

        /// <summary>
        /// Method to Create Trip Dictionary
        /// </summary>
        /// <param name="trip">trip</param>
        /// <returns>Dictionary with trip structure</returns>
        private Dictionary<SystemName, TripStructure> CreateTripDictaionary(Trip trip)
        {
            // Builds a map from parameter id to that parameter's structure for one trip, with
            // values converted to the display unit system.
            TripStructure ts;
            Dictionary<SystemName, TripStructure> tripDictionary = new Dictionary<SystemName, TripStructure>();
            // This is the same EcmId comparison that CreateDataSource passes to the calculator.
            bool isEngineSV = trip.BinaryTripData.DeviceInformation.EcmId == 22616;
            foreach (var tripStruct in trip.BinaryTripData.TripParameters)
            {
                ts = tripStruct;
                // For devices matching the EcmId, values are converted with
                // ConvertFromMetricToEnglish when English display is on. For all other devices,
                // values are converted with ConvertFromEnglishToMetric when metric display is on.
                if (isEngineSV)
                {
                    // DistanceInMeter values are converted whatever the display setting, and are
                    // relabeled as Distance. Both checks read tripStruct.Units, so they see the
                    // original unit, not the new one.
                    if (ReportManager.Instance.DisplayEnglishUnits || tripStruct.Units == Unit.DistanceInMeter)
                    {
                        ts.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(tripStruct.Units, tripStruct.Value).Value;
                        if (tripStruct.Units == Unit.DistanceInMeter)
                        {
                            ts.Units = Unit.Distance;
                        }
                    }
                }
                else
                {
                    if (!ReportManager.Instance.DisplayEnglishUnits || tripStruct.Units == Unit.DistanceInMeter)
                    {
                        ts.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(tripStruct.Units, tripStruct.Value).Value;
                        if (tripStruct.Units == Unit.DistanceInMeter)
                        {
                            ts.Units = Unit.Distance;
                        }
                    }
                }

                // The key is the structure's SystemNameId. A trip with a duplicate id makes
                // Dictionary.Add throw ArgumentException.
                tripDictionary.Add(tripStruct.SystemNameId, ts);
            }

            return tripDictionary;
        }

        /// <summary>
        /// Method to check whether vehicle id is present in list.
        /// </summary>
        /// <param name="vehicleId">vehicleId</param>
        /// <returns>True if present else false.</returns>
        private bool InVehicleIds(int vehicleId)
        {
            // A linear scan of the keys, returning false at once for an empty dictionary.
            foreach (int val in this.m_ReportDictionary.Keys)
            {
                if (val == vehicleId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Event for Start Section
        /// </summary>
        /// <param name="sender">Param for sender</param>
        /// <param name="e">Param for Report Event Arguments e</param>
        private void Report_StartSection(object sender, ReportEventArgs e)
        {
            // This handler runs for each section as it renders. Every group header is painted
            // DarkRed.
            if (e.Section == SectionTypeEnum.GroupHeader1)
            {
                this.ReportDocument.Sections[SectionTypeEnum.GroupHeader1].BackColor = Colors.DarkRed;
            }

            if (e.Section == SectionTypeEnum.Detail)
            {
                // The counter starts at 0, so the first detail row is 1, and it is never reset
                // during a render. It matches the table row numbers only because each table row
                // renders exactly one detail section, in table order.
                this.m_DetailRowCount += 1;
                // Any color other than LightGray switches to LightGray, and LightGray switches to
                // White, so detail rows alternate starting with LightGray.
                if (this.ReportDocument.Sections.Detail.BackColor != Colors.LightGray)
                {
                    this.ReportDocument.Sections.Detail.BackColor = Colors.LightGray;
                }
                else
                {
                    this.ReportDocument.Sections.Detail.BackColor = Colors.White;
                }

                // With "4,7", rows 4 and 7 are painted DarkGray. Row 5 then finds DarkGray, not
                // LightGray, and turns LightGray, so the alternation restarts after each total
                // row. An empty string splits into one empty entry, which never matches a row
                // number.
                if (Array.IndexOf(this.totalRowsNumbers.Split(','), this.m_DetailRowCount.ToString()) >= 0)
                {
                    this.ReportDocument.Sections.Detail.BackColor = Colors.DarkGray;
                }
            }
        }
    }
    #endregion Class
}
