/*
 * Builds and renders a C1Report trip report from RoadRelay trip data, as either a summary layout
 * or a per-driver detail layout. The constructor copies each driver's trip parameters into its own
 * dictionary, converting values to metric unless English units are displayed, and hands the list
 * to an RRTripDataCalculator. FormatAsSummaryReport or FormatAsDetailReport then sets the title
 * and the layout flag, writes the header and footer, and fills a DataTable whose Category and
 * Feature columns become two nested groups. FormatReport lays out the group headers and detail
 * fields, hooks the StartSection handler that reshapes detail columns for the detail layout, and
 * renders. The layout flag must be set before rendering, because that handler reads it while
 * sections are drawn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Windows.Media;
using C1.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using UnitConversionManager = Torlalor.LorvoRix.Common.UnitConversionManager;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Class is responsible for formatting and presenting reports.
    /// </summary>
    public class FormatRRTripReport : RRBaseReportTemplate
    {
        /// <summary>
        /// Records which layout this instance built. ReportDocument_StartSection reads it during
        /// Render and reshapes detail columns only for Details.
        /// </summary>
        enum ReportTypeFormats
        {
            Summary,
            Details
        }

        #region Local Variables

        /// <summary>
        /// The trip passed to the constructor. It supplies driver data, device information, dates
        /// and the version string to both layouts.
        /// </summary>
        private RoadRelayTrip m_TripInfo;
        /// <summary>
        /// Holds one driver's parameters keyed by SystemName. The constructor replaces it for each
        /// driver, so afterwards it refers to the last driver's dictionary, or stays null when
        /// there are no drivers. The summary passes this dictionary to every GetTripValue call.
        /// </summary>
        private Dictionary<SystemName, TripStructure> m_TripDictionary;
        /// <summary>
        /// Holds one Dictionary&lt;SystemName, TripStructure&gt; per driver, stored as object and
        /// cast back wherever it is read. Its index matches m_DriverArray and is the driver index
        /// given to the calculator.
        /// </summary>
        private readonly List<object> m_DriversTrips = new List<object>();
        /// <summary>
        /// Driver names in the same order as m_DriversTrips. Its Count sets how many drivers the
        /// detail source loops over.
        /// </summary>
        private readonly List<string> m_DriverArray = new List<string>();
        private ReportTypeFormats m_ReportFormat;
        /// <summary>
        /// Resource lookup for titles, group labels and row descriptions, taken from the
        /// ReportManager singleton.
        /// </summary>
        private ResourceManager m_ResourceManager;

        private Version m_TripVersion;

        /// <summary>
        /// Produces the summary values and evaluates the expression strings built by the detail
        /// source. It is initialised with InitRRTripData at the end of the constructor, after every
        /// driver has been added.
        /// </summary>
        private RRTripDataCalculator m_TripCalculator;
        #endregion

        /// <summary>
        /// Does all data preparation once, so either Format method can be called on the finished
        /// object.
        /// </summary>
        public FormatRRTripReport(RoadRelayTrip tripInfo)
        {
            RoadRelayReportType = TypesOfRoadRelayData.Trip;

            m_ResourceManager = ReportManager.Instance.ResourceFile;
            m_TripCalculator = new RRTripDataCalculator();

            m_TripInfo = tripInfo;
            // new Version throws when VersionNumber is not a dotted numeric string such as "1.2",
            // and construction stops there.
            m_TripVersion = new Version(m_TripInfo.VersionNumber);

            foreach (var driversTrip in m_TripInfo.BinaryTripData.DriversTrips)
            {
                // A new dictionary for each driver keeps the drivers' parameters apart.
                // Dictionary.Add rejects repeated keys, so a shared dictionary would throw on the
                // second driver's first id.
                m_TripDictionary = new Dictionary<SystemName, TripStructure>();

                foreach (var trip in driversTrip.TripParameters)
                {
                    TripStructure tempStruct = trip;

                    // Values are converted to metric unless English display is on. Unitless values
                    // go through the converter in both modes and are then labelled Percent.
                    // Examples: English off and a distance unit gives a converted value. English
                    // on and NoUnit gives a converted value with Percent units. English on and a
                    // distance unit leaves the value as read.
                    if (ReportManager.Instance.DisplayEnglishUnits == false || trip.Units == Unit.NoUnit)
                    {
                        // Only the converted Value is kept from the conversion result. Units keeps
                        // the value read from the device, except that NoUnit is replaced below.
                        tempStruct.Value = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(trip.Units, trip.Value).Value;

                        if (trip.Units == Unit.NoUnit)
                        {
                            tempStruct.Units = Unit.Percent;
                        }
                    }

                    // Dictionary.Add throws ArgumentException when one driver's parameters repeat
                    // a SystemNameId, and that aborts construction.
                    m_TripDictionary.Add(trip.SystemNameId, tempStruct);
                }

                // The name and the dictionary are appended together, so both lists keep the same
                // index for the same driver.
                m_DriverArray.Add(driversTrip.Driver);
                m_DriversTrips.Add(m_TripDictionary);
            }

            // The calculator receives the full per-driver list plus the IsRoadRelay5 flag. It must
            // run after the loop so that every driver is included.
            m_TripCalculator.InitRRTripData(m_DriversTrips, m_TripInfo.BinaryTripData.DeviceInformation.IsRoadRelay5);

            //Common for both Summary and Detail Report.
            RoadRelayDeviceInfo = m_TripInfo.BinaryTripData.DeviceInformation;
            // The base ReportDate comes from ExtractDate. The header and footer built later
            // receive m_TripInfo.ReportDate instead.
            ReportDate = m_TripInfo.ExtractDate;
        }

        #region Public methods
        /// <summary>
        /// The title and m_ReportFormat are set before CreateSummaryReport. That method renders,
        /// and rendering raises StartSection, which reads the format flag.
        /// </summary>
        public void FormatAsSummaryReport()
        {
            Title = m_ResourceManager.GetString("RRTripSummaryReport");
            m_ReportFormat = ReportTypeFormats.Summary;
            CreateSummaryReport();
        }

        /// <summary>
        /// Same order as the summary path. Details must be stored before CreateDetailReport
        /// renders, or the StartSection handler would skip its column resizing.
        /// </summary>
        public void FormatAsDetailReport()
        {
            Title = m_ResourceManager.GetString("RRTripDetailReport");
            m_ReportFormat = ReportTypeFormats.Details;
            CreateDetailReport();
        }
        #endregion //public methods

        #region Private methods
        #region Formatting Processes
        /// <summary>
        /// Writes the header and footer first, then builds the detail table, then hands it to
        /// FormatReport, which lays out the report and renders it.
        /// </summary>
        private void CreateDetailReport()
        {
            GenerateHeader(m_TripInfo.ReportDate);
            GenerateFooter(m_TripInfo.ReportDate, m_TripInfo.VersionNumber);

            var dataTable = CreateDetailDataSource();

            FormatReport(dataTable);
        }

        /// <summary>
        /// Shared by both layouts. It binds the view, groups by Category and then Feature, and
        /// creates one detail field for each remaining data column, left to right. It then
        /// subscribes the StartSection handler and renders.
        /// </summary>
        private void FormatReport(DataView dv)
        {
            ReportDocument.DataSource.Recordset = dv;

            // NoSort keeps rows in DataTable insertion order. That keeps the blank separator rows
            // at the end of their Feature group and keeps drivers in the constructor's order.
            ReportDocument.Groups.Add("CatagoryGroup", "Category", SortEnum.NoSort);
            ReportDocument.Groups.Add("FeatureGroup", "Feature", SortEnum.NoSort);

            // Adding new row in Report for Category (Example Driver)
            var rowCategory = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];

            // The Category header is made twice as tall as the Feature header (648 against 324
            // layout units). Its text field below is 490 high.
            rowCategory.Height = 648;
            rowCategory.Visible = true;
            // Repeat is false for the Category header and true for the Feature header, so only the
            // Feature header is set to repeat when its group runs onto another page.
            rowCategory.Repeat = false;

            // New row for Features
            var rowFeature = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];

            rowFeature.Height = 324;
            rowFeature.Visible = true;
            rowFeature.Repeat = true;

            // The report font is changed before each header field is added, so each field is
            // created with the font current at that point: 20 for Category and 14 for Feature.
            ReportDocument.Font = Font20;

            // Category (or Driver)
            var field = rowCategory.Fields.Add("HeaderTopLeft", "[Category]", 0, 0, ReportDocument.Layout.Width, 490);
            field.Calculated = true;
            field.ForeColor = Colors.White;
            field.BorderColor = Colors.DarkRed;
            field.BackColor = Colors.Gray;

            ReportDocument.Font = Font14;

            // Feature (or Trips, Driving, Cruise, Top Gear, Gear Down, PTO Moving etc.)
            field = rowFeature.Fields.Add("HeaderTopLeft", "[Feature]", 0, 0, ReportDocument.Layout.Width, 367);
            field.Calculated = true;
            field.ForeColor = Colors.White;
            field.BorderColor = Colors.DarkRed;
            field.BackColor = Colors.DarkRed;

            // Font10 is current when the detail section is set up. Each detail field is added
            // after Font12 is set inside the loop below.
            ReportDocument.Font = Font10;

            // The Detail section holds one row per DataTable row. Its 260 height also becomes the
            // height of every detail field rectangle.
            var section = ReportDocument.Sections[SectionTypeEnum.Detail];
            section.Height = 260;
            section.Visible = true;

            // Counts the detail fields created. It is used for the fld names and as the index into
            // the width and alignment arrays.
            int fieldIndex = 0;

            // Widths follow the order in which detail fields are created. With Layout.Width 10000
            // they are 3500, 2500, 2500, 2500 and 1. Summary tables produce four fields
            // (Description, Misc, Value, Unit) and use the first four entries. Detail tables
            // produce five (Description, Value1 to Value4), and the fifth starts 1 wide until the
            // StartSection handler widens it.
            int[] myFieldWidth = { (int)(0.35 * ReportDocument.Layout.Width),
                                   (int)(0.25 * ReportDocument.Layout.Width),
                                   (int)(0.25 * ReportDocument.Layout.Width),
                                   (int)(0.25 * ReportDocument.Layout.Width),
                                   1 };

            // Every field is right-aligned and vertically centred. Entries are read with
            // fieldIndex - 1, because the index has already been incremented by the time the
            // alignment is set.
            FieldAlignEnum[] myFieldAlignment = { FieldAlignEnum.RightMiddle,
                                                  FieldAlignEnum.RightMiddle,
                                                  FieldAlignEnum.RightMiddle,
                                                  FieldAlignEnum.RightMiddle,
                                                  FieldAlignEnum.RightMiddle
                                                };
            
            // Starting rectangle at the left edge. Its width is replaced for each field, and
            // Offset moves it right after each one.
            var myRect = new System.Drawing.Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_10PT);

            // Columns are visited in DataTable order, so the left-to-right order of fields matches
            // the order of Columns.Add.
            foreach (DataColumn column in dv.Table.Columns)
            {
                //For Detail Report "Category" & "Feature" columns information are used to show green and blue background rows.
                if ((string.CompareOrdinal(column.ColumnName, "Category") != 0) && (string.CompareOrdinal(column.ColumnName, "Feature") != 0))
                {
                    // Y is reset and the height refreshed from the section for every field, so
                    // each field fills the full detail row height.
                    myRect.Y = 0;
                    myRect.Height = (int)section.Height;
                    myRect.Width = myFieldWidth[fieldIndex];
                    ReportDocument.Font = Font12;
                    // Post-increment: the name uses the current count (fld0, fld1 and so on). The
                    // alignment lookup then uses fieldIndex - 1 for the same slot.
                    string name = String.Format("fld{0}", fieldIndex++);
                    // A bracketed column name with Calculated set makes the field show that
                    // column's value for each row.
                    field = section.Fields.Add(name, "[" + column.ColumnName + "]", myRect);
                    field.Calculated = true;
                    field.WordWrap = true;
                    // CanShrink and CanGrow let rows with wrapped long descriptions grow, and rows
                    // with empty cells such as the separator rows shrink.
                    field.CanShrink = true;
                    field.CanGrow = true;
                    field.Align = myFieldAlignment[fieldIndex - 1];
                    field.MarginBottom = 43;
                    // Moves the next field to this field's right edge. For a 10000-wide layout the
                    // X positions are 0, 3500, 6000, 8500 and 11000.
                    myRect.Offset(myRect.Width, 0);
                }
            }

            // Subscribed just before Render so that it fires while sections are rendered. Each
            // call to FormatReport adds another subscription to the same document.
            ReportDocument.StartSection += ReportDocument_StartSection;

            ReportDocument.Render();
        }

        /// <summary>
        /// Reshapes the detail fields as each section starts, only for the detail layout. It acts
        /// only when the section is Detail, the format is Details, and the first Header field's
        /// text contains "RoadRelay Trip Detail Report". Otherwise it does nothing. It addresses
        /// Detail fields 1 to 4 directly, which requires the five fields that the detail table
        /// produces.
        /// </summary>
        void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            if ((m_ReportFormat == ReportTypeFormats.Details) && (e.Section == SectionTypeEnum.Detail) &&
                ReportDocument.Sections[SectionTypeEnum.Header].Fields[0].Value.ToString().Contains("RoadRelay Trip Detail Report"))
            {
                var layoutWidth = ReportDocument.Layout.Width;
                // A quarter of the layout width, kept as a double here and truncated to int in the
                // non-reward branch.
                var width = layoutWidth / 4d;
                int fld1Width;
                int fld2Width;
                int fld3Width;
                int fld4Width;

                // Reads the current Feature header text. Driver Reward rows fill all four value
                // columns, so they get their own widths and positions.
                if (ReportDocument.Sections[SectionTypeEnum.GroupHeader2].Fields[0].Value.ToString().Contains("Driver Reward"))
                {
                    // With Layout.Width 10000, field 0 gets 2500 and fields 1 to 4 get 2000 each,
                    // 10500 in total.
                    var width1 = layoutWidth / 4d;
                    var width2 = layoutWidth / 5d;
                    var width3 = layoutWidth / 5d;
                    var width4 = layoutWidth / 5d;
                    var width5 = layoutWidth / 5d;
                        
                    // Sets the Detail back colour to white here. The other branch never sets the
                    // colour, so white stays in effect for the Detail sections that follow.
                    ReportDocument.Sections[SectionTypeEnum.Detail].BackColor = Colors.White;

                    var myFieldWidth = new[] { width1, width2, width3, width4, width5 };
                    // Walks the Detail fields by index into a five-entry width array, so it relies
                    // on there being at most five fields. The detail layout creates exactly five.
                    for (int i = 0; i < ReportDocument.Sections[SectionTypeEnum.Detail].Fields.Count; i++)
                    {
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[i].Width = myFieldWidth[i];

                        // Each pass places fields 1 to 4 end to end from the current widths,
                        // copying Y from the field before. After the last pass every width is
                        // final. With the example widths, fields 1 to 4 sit at X 2500, 4500, 6500
                        // and 8500.
                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Location = new System.Drawing.Point((int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Width, (int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Location.Y);

                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[2].Location = new System.Drawing.Point((int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Width + (int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Width, (int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Location.Y);

                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[3].Location = new System.Drawing.Point((int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Width + (int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Width + (int)ReportDocument.Sections[SectionTypeEnum.Detail].Fields[2].Width, (int)ReportDocument.Sections[SectionTypeEnum.Detail].Fields[2].Location.Y);

                        ReportDocument.Sections[SectionTypeEnum.Detail].Fields[4].Location = new System.Drawing.Point((int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[0].Width + (int) ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Width + (int)ReportDocument.Sections[SectionTypeEnum.Detail].Fields[2].Width + (int)ReportDocument.Sections[SectionTypeEnum.Detail].Fields[3].Width, (int)ReportDocument.Sections[SectionTypeEnum.Detail].Fields[3].Location.Y);
                    }
                }
                else
                {
                    // Fields 1 to 4 each get a quarter of the layout width. Field 0 keeps its 35
                    // percent width. With a 10000 layout each becomes 2500, so field 4, created 1
                    // wide, grows to 2500.
                    fld1Width = (int)width;
                    fld2Width = (int)width;
                    fld3Width = (int)width;
                    fld4Width = (int)width;

                    // Only widths are set in this branch. Positions moved by a Driver Reward
                    // section are left where that branch put them.
                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[1].Width = fld1Width;
                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[2].Width = fld2Width;
                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[3].Width = fld3Width;
                    ReportDocument.Sections[SectionTypeEnum.Detail].Fields[4].Width = fld4Width;
                }
            }
        }

        #region Summary Report
        /// <summary>
        /// Follows the same order as CreateDetailReport (header, footer, data, FormatReport) but
        /// uses the summary table.
        /// </summary>
        private void CreateSummaryReport()
        {
            GenerateHeader(m_TripInfo.ReportDate);
            GenerateFooter(m_TripInfo.ReportDate, m_TripInfo.VersionNumber);

            var dataTable = CreateSummaryDataSource();

            FormatReport(dataTable);
        }
        #endregion
        #endregion
        #endregion //private methods

        #region Data Source Creation
        /// <summary>
        /// Builds one row per calculator value, all under the VehicleTripSummary category label and
        /// split into Feature groups such as Fuel_Economy and Distance. A blank row closes each
        /// Feature group. Every value is taken for driverIndex 0 from m_TripDictionary.
        /// </summary>
        private DataView CreateSummaryDataSource()
        {
            // Create new DataSource
            var dt = new DataTable("tripDataTable");

            // Add Columns in the DataSource
            dt.Columns.Add("Category", typeof(string));
            // Category and Feature are the grouping keys. Description, Misc, Value and Unit become
            // the four detail fields in that order. Misc is empty in every row built here.
            dt.Columns.Add("Feature", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("Misc", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            dt.Columns.Add("Unit", typeof(string));
            // Read once and used only to choose which conversion supplies the temperature label.
            bool englishUnits = ReportManager.Instance.DisplayEnglishUnits;
            // An out variable shared by all the loops. Each GetTripValue call fills it before its
            // Name, Value and Unit are copied into a row.
            TripValue tripValue;

            // Fuel Economy data points
            SystemName[] fuelEconomyIds =
            {
                SystemName.CruiseFuelEconomy,
                SystemName.HighIdleFuelEconomy,
                SystemName.IdleFuelEconomy,
                SystemName.TopGearFuelEconomy,
                SystemName.TripFuelEconomy,
                SystemName.AveragePTOFuelEconomy,
                SystemName.DrivingFuelEconomy,
                SystemName.PTOMovingFuelEconomy,
                SystemName.PTONonMovingFuelEconomy
            };

            // Distance data points
            SystemName[] distanceIds =
            {
                SystemName.TripDistance,
                SystemName.OdometerEnd,
                SystemName.TripGearDown,
                SystemName.TripHighIdleDistance,
                SystemName.TripIdleFuelUsed,
                SystemName.TripPTODistance
            };

            // Time data points
            SystemName[] timeIds =
            {
                SystemName.TripDrivingTime,
                SystemName.TripHighIdleTime,
                SystemName.TripIdleTime,
                SystemName.TripPTOTime,
                SystemName.TripTime,
                SystemName.WorkingTime,
                SystemName.PTOMovingTime
            };

            // Maximums data points
            SystemName[] maximumIds =
            {
                SystemName.SpeedMaximum,
                SystemName.MaxCruiseEngineSpeed,
                SystemName.MaxCruiseSpeed,
                SystemName.MaxCruiseTorque,
                SystemName.TripMaxDrivingSpeed,
                SystemName.MaxNonMovePTOLoad,
                SystemName.MaxTopGearEngineSpeed,
                SystemName.EngineSpeedMaximum
            };

            // Counts data points
            SystemName[] countIds =
            {
                SystemName.NumberDownShifts,
                SystemName.TripGearDownNumber,
                SystemName.NumberOfShifts,
                SystemName.HardBrakesNumber,
                SystemName.NumberUpShifts,
                SystemName.IdleTimeIgnoneOnNumber,
                SystemName.TripPTOEngagedNumber,
                SystemName.NumberServiceBreakActuations
            };

            // Averages data points
            SystemName[] averageIds =
            {
                SystemName.AveragePTOLoad,
                SystemName.Percentage_PTONonMoving,
                SystemName.TripAverageCruiseSpeed,
                SystemName.TripAverageDrivingEngineLoad
            };

            // Over Speed 1 data points
            SystemName[] overspeed1Ids =
            {
                SystemName.TripTimeOverSpeed1Limit,
                SystemName.Percentage_Overspeed1,
                SystemName.DvrTimeOverVehicleOverspeed1
            };

            // Over Speed 2 data points
            SystemName[] overspeed2Ids =
            {
                SystemName.TripTimeOverSpeed2Limit,
                SystemName.Percentage_Overspeed2,
                SystemName.DvrTimeOverVehicleOverspeed2
            };

            // Retrieve combined driver data
            m_TripCalculator.GetDriversCombinedData();
            var driverIndex = 0;   // display combined driver only

            // The unit label shown beside the first Fuel_Economy row.
            string metricEnglishUnitOfMeasurement;

            if (englishUnits == false)
            {
                // Zero is converted only to obtain the Temperature UnitLabel. The converted number
                // is discarded.
                var vsu = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Temperature, 0);
                metricEnglishUnitOfMeasurement = vsu.UnitLabel;
            }
            else
            {
                var vsu = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Temperature, 0);
                metricEnglishUnitOfMeasurement = vsu.UnitLabel;
            }

            // No precision is specified, so FaultAdjstFactor appears exactly as its default string
            // form.
            const string formatString = "{0}";
            
            var device = m_TripInfo.BinaryTripData.DeviceInformation;
            var value = String.Format(formatString, device.FaultAdjstFactor);

            // Despite the name, this is the table's row collection. Add with values fills the
            // columns in declaration order.
            var columns = dt.Rows;
            // The first row puts the device's FaultAdjstFactor under the description looked up by
            // the PctFuelRemaining name, with the temperature label as its unit. It sits in the
            // Fuel_Economy group ahead of the calculator rows.
            columns.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Fuel_Economy"), m_ResourceManager.GetString(SystemName.PctFuelRemaining.ToString()), string.Empty, value, metricEnglishUnitOfMeasurement);

            ///////////////////////////////////////////////////////////
            // Vehicle Trip Summary
            foreach (SystemName id in fuelEconomyIds)
            {
                // Fills tripValue for this id. Its Name, Value and Unit go into the Description,
                // Value and Unit columns.
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Fuel_Economy"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            // The blank row keeps the same Category and Feature, so it renders as an empty line at
            // the end of the Fuel_Economy group. With different keys it would form a group of its
            // own.
            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Fuel_Economy"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Distance Summary
            foreach (SystemName id in distanceIds)
            {
                // Distance rows use the same column layout as the fuel rows, under the Distance
                // feature.
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Distance"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Distance"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Time Summary
            foreach (SystemName id in timeIds)
            {
                // Time rows appear in the order of timeIds, because grouping does not sort.
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Time"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Time"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Maximums Summary
            foreach (SystemName id in maximumIds)
            {
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Maximums"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Maximums"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Counts Summary
            foreach (SystemName id in countIds)
            {
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                // Counts go in the Unit column and the Value column is left empty, so each count
                // shows in the rightmost field.
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Counts"), tripValue.Name, string.Empty, string.Empty, tripValue.Value);
            }

            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Counts"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Averages Summary
            foreach (SystemName id in averageIds)
            {
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                // Averages use the normal layout again: value in Value, unit in Unit.
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Averages"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("Averages"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Overspeed 1 Summary
            foreach (SystemName id in overspeed1Ids)
            {
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                // The overspeed feature labels use the same resource keys as the detail rows for
                // the two overspeed limits.
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("RR_Vehicle_Overspeed1"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("RR_Vehicle_Overspeed1"), string.Empty, string.Empty, string.Empty, string.Empty);

            ///////////////////////////////////////////////////////////
            // Vehicle Overspeed 2 Summary
            foreach (SystemName id in overspeed2Ids)
            {
                m_TripCalculator.GetTripValue(m_TripDictionary, id, driverIndex, out tripValue);
                dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("RR_Vehicle_Overspeed2"), tripValue.Name, string.Empty, tripValue.Value, tripValue.Unit);
            }

            // The final blank row closes the last group before the view is returned.
            dt.Rows.Add(m_ResourceManager.GetString("VehicleTripSummary"), m_ResourceManager.GetString("RR_Vehicle_Overspeed2"), string.Empty, string.Empty, string.Empty, string.Empty);

             // Create DataView for the report
            return dt.DefaultView;
        }

        /// <summary>
        /// For each driver, adds percentage rows, time and fuel rows, optional reward rows, and
        /// counts and maxima, all under a Category built from RRTripInfoSummary and the driver's
        /// name. Indexing a driver's dictionary throws KeyNotFoundException when a parameter is
        /// absent. The catch then skips that driver's remaining rows, keeps the rows already added,
        /// and moves on to the next driver.
        /// </summary>
        private DataView CreateDetailDataSource()
        {
            // col3 and col5 hold the shown value and its pre-evaluation expression. speedFuel and
            // fuelApply first hold expressions and later plain strings. All of them are reused row
            // after row.
            string col3;
            string col5;

            string speed = string.Empty;
            string fuel = string.Empty;
            string fuelApply = string.Empty;
            string speedFuel = string.Empty;
            string unit;

            bool englishUnits = ReportManager.Instance.DisplayEnglishUnits;
            TripStructure strValue;

            var dt = new DataTable("tripDataTable");
            dt.Columns.Add("Category", typeof(string));
            dt.Columns.Add("Feature", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            // Value1 to Value4 become detail fields 1 to 4, the ones the StartSection handler
            // resizes. Description becomes field 0.
            dt.Columns.Add("Value1", typeof(string));
            dt.Columns.Add("Value2", typeof(string));
            dt.Columns.Add("Value3", typeof(string));
            dt.Columns.Add("Value4", typeof(string));

            var category = string.Empty;
            var description = string.Empty;

            // The same index selects the name, the dictionary and the calculator's driver data.
            for (var driver = 0; driver < m_DriverArray.Count; driver++)
            {
                try
                {
                    // speed and fuel are reset on every pass, because near the end of each pass
                    // speed is overwritten with unit labels.
                    if (englishUnits == true)
                    {
                        speed = "(miles)";
                        fuel = "(gallons)";
                    }
                    else
                    {
                        speed = "(km)";
                        fuel = "(liters)";
                    }

                    // The first heading is formatted with three empty arguments. It is the Feature
                    // for the percentage rows that follow.
                    category = string.Format(Common.ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRTripSummaryCategoryHeading"), string.Empty, string.Empty, string.Empty);
                    
                    // The denominator for every percentage row. Example: driving 3600 + high idle
                    // 600 + PTO 300 + PTO non-moving 900 = 5400. Cruise time 1080 is then compared
                    // against 5400.
                    double totalTime = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDrivingTime].Value
                                     + ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.HighIdleMovingTime].Value
                                     + ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalPTOTime].Value
                                     + ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.PTONonMovingTime].Value;

                    // Each percentage row makes three helper calls: fuel used against
                    // TripDistance, normalised fuel against TotalFleetFEImpact (flag true), and
                    // time against totalTime. The resulting strings are evaluated by
                    // ReversePolishNotationCalculator.
                    speedFuel = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsed].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value, false);
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsedNormalized].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseTime].Value, totalTime, false);
                    // col5, the cruise time against totalTime, is evaluated into col3, which
                    // becomes Value1.
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    // Row shape: the Category is the driver heading, the Feature is category, the
                    // Description is looked up by name, Value1 is the time share, Value2 is fuel
                    // against distance, Value3 is fuel against fleet impact, and Value4 is empty.
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_Cruise"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 1, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripTopGearFuelUsed].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value, false);
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripTopGearFuelUsedNormalized].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripTopGearTime].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_TopGear"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 1, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDownShiftFuelUsed].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value, false);
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDownShiftFuelUsedNormalized].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDownShiftTime].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_GearDown"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 1, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripPTOFuelUsed].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value, false);
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripPTOFuelUsedNormalized].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalPTOTime].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_PTOMoving"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 1, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    // Non-moving PTO has no distance-based figure, so Value2 shows the literal
                    // "N/A" and is not passed to the calculator.
                    speedFuel = "N/A";
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripPTOFuelUsedNonMoving].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.PTONonMovingTime].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_PTONonMoving"), col3, speedFuel, m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    // Idle also has no distance-based figure. Its time share uses
                    // HighIdleMovingTime against totalTime.
                    speedFuel = "N/A";
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripHighIdleFuelUsed].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.HighIdleMovingTime].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_Idle"), col3, speedFuel, m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    // The overspeed rows pair the fuel used over each limit with its own
                    // normalised fuel and its time above the limit.
                    speedFuel = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsedOverSpeedLimit1].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value, false);
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripOverSpeedFuelUsedNormalized].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalTimeAboveOverSpeed1Limit].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_Vehicle_Overspeed1"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 1, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsedOverSpeedLimit2].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value, false);
                    fuelApply = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripOverSpeed2FuelUsedNormalized].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].Value, true);
                    col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalTimeAboveOverSpeed2Limit].Value, totalTime, false);
                    col3 = m_TripCalculator.ReversePolishNotationCalculator(col5, 1, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Percentage_Vehicle_Overspeed2"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 1, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    // The second heading takes the distance and fuel words, for example "(km)" and
                    // "(liters)". Every row through the second overspeed row shares it as Feature.
                    category = String.Format(Common.ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRTripDetailCategoryHeading_2"), string.Empty, speed, fuel);
                    // An "@" followed by the numeric SystemName id is left for the calculator to
                    // evaluate against this driver's data.
                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalFleetFEImpact].SystemNameId);
                    // This builds an RPN sum. With values 3600, 600, 300 and 900, the expression
                    // "a b c d + + +" adds 300 and 900 to get 1200, then 600 to get 1800, then
                    // 3600 to get 5400, the same total as totalTime.
                    col5 = m_TripCalculator.ReversePolishNotationCalculator(string.Format("@{0} @{1} @{2} @{3} + + +", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDrivingTime].SystemNameId, (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.HighIdleMovingTime].SystemNameId, (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalPTOTime].SystemNameId, (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.PTONonMovingTime].SystemNameId), 2, driver);
                    // double.Parse throws when the calculator result is not numeric, and the catch
                    // below handles it. The total is rounded to whole seconds before
                    // ConvertSecondsToTime formats it. The unit output is not used.
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(double.Parse(col5)), ConvertTimeType.ConvertSecondsToTime, out unit);
                    // In the Trip row, Value1 is the formatted total time, Value2 is TripDistance
                    // evaluated with 2, and Value3 is TotalFleetFEImpact evaluated with 1.
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Trip"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDrivingFuelUsed].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDrivingFuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDrivingTime];
                    // Each time row rounds its raw seconds to a whole number before formatting it
                    // as a time.
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Driving"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsed].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseTime];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    // Cruise uses the same token pattern as Driving: fuel used with 2, normalised
                    // fuel with 1.
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Cruise"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripTopGearFuelUsed].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripTopGearFuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripTopGearTime];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Top_Gear"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDownShiftFuelUsed].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDownShiftFuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDownShiftTime];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Gear_Down"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripPTOFuelUsed].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripPTOFuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalPTOTime];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("PTO_Moving"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    // Non-moving PTO again shows "N/A" in Value2. Its fuel token still goes
                    // through the calculator.
                    speedFuel = "N/A";
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripPTOFuelUsedNonMoving].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.PTONonMovingTime];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("PTO_Non_Moving"), col3, speedFuel, m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    // Idle uses HighIdleMovingTime for its time and TripHighIdleFuelUsed for
                    // Value3.
                    speedFuel = "N/A";
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripHighIdleFuelUsed].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.HighIdleMovingTime];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Idle"), col3, speedFuel, m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsedOverSpeedLimit1].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripOverSpeedFuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalTimeAboveOverSpeed1Limit];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("RR_Vehicle_Overspeed1"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripCruiseFuelUsedOverSpeedLimit2].SystemNameId);
                    fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripOverSpeed2FuelUsedNormalized].SystemNameId);
                    strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TotalTimeAboveOverSpeed2Limit];
                    col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                    // This is the last row under the second heading. The reward block below is
                    // reached only when the device EcmId equals 21045.
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("RR_Vehicle_Overspeed2"), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver), string.Empty);

                    ///////////////////////////////////  Driver Reward /////////////////////////////////////
                    if (m_TripInfo.BinaryTripData.DeviceInformation.EcmId == 21045)
                    {
                        // The reward heading takes the speed and fuel words. The StartSection
                        // handler gives these rows five-column positions only when the current
                        // Feature text contains "Driver Reward".
                        category = string.Format(Common.ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRTripDriverRewarCategoryHeading"), speed, fuel);

                        speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionX_TeamScore].SystemNameId);
                        fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionX_ExperienceScore].SystemNameId);
                        strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionX_TimeAtExperience];
                        col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                        // This share of totalTime is evaluated with 2, unlike the percentage rows
                        // above, which use 1.
                        col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionX_TimeAtExperience].Value, totalTime, false);
                        // Reward rows fill all four value columns: Value1 is the time share,
                        // Value2 is the formatted time, Value3 is the TeamScore token, and Value4
                        // is the ExperienceScore token.
                        dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Reward1"), m_TripCalculator.ReversePolishNotationCalculator(col5, 2, driver), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver));

                        speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionY_TeamScore].SystemNameId);
                        fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionY_ExperienceScore].SystemNameId);
                        strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionY_TimeAtExperience];
                        col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                        col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionY_TimeAtExperience].Value, totalTime, false);
                        dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Reward2"), m_TripCalculator.ReversePolishNotationCalculator(col5, 2, driver), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver));

                        speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionZ_TeamScore].SystemNameId);
                        fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionZ_ExperienceScore].SystemNameId);
                        strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionZ_TimeAtExperience];
                        col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                        col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionZ_TimeAtExperience].Value, totalTime, false);
                        dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Reward3"), m_TripCalculator.ReversePolishNotationCalculator(col5, 2, driver), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver));

                        speedFuel = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionA_TeamScore].SystemNameId);
                        fuelApply = string.Format("@{0}", (int)((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionA_ExperienceScore].SystemNameId);
                        strValue = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionA_TimeAtExperience];
                        col3 = UnitConversionManager.UnitConversionManager.Instance.ConvertDataToTime(Math.Round(strValue.Value), ConvertTimeType.ConvertSecondsToTime, out unit);
                        col5 = m_TripCalculator.GetIndividualDriverDataOnSummaryPage(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.RRDriverRewardRegionA_TimeAtExperience].Value, totalTime, false);
                        dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), category, m_ResourceManager.GetString("Reward4"), m_TripCalculator.ReversePolishNotationCalculator(col5, 2, driver), col3, m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 2, driver), m_TripCalculator.ReversePolishNotationCalculator(fuelApply, 1, driver));
                    }

                    // The raw NumberOfShifts value goes straight into Value3, with no calculator
                    // step and no rounding.
                    speedFuel = string.Format("{0}", ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.NumberOfShifts].Value);
                    description = m_ResourceManager.GetString(SystemName.NumberOfShifts.ToString());
                    // Count and max rows use their own Feature labels, DriverCounts and DriverMax,
                    // in place of the unit headings.
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), m_ResourceManager.GetString("DriverCounts"), description, string.Empty, string.Empty, speedFuel, string.Empty);

                    // In RPN, "a d 1000 / /" first gives d / 1000 and then a / (d / 1000).
                    // Example: 45 actuations over a distance of 9000 gives 9 and then 5 per 1000.
                    speedFuel = string.Format("{0} {1} 1000 / /", ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.NumberServiceBreakActuations].Value, ((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripDistance].Value);
                    description = m_ResourceManager.GetString("ServiceBrakeActuationsPer1000");
                    // Evaluated with 0. The result goes into Value3 of the DriverCounts row.
                    fuelApply = m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 0, driver);
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), m_ResourceManager.GetString("DriverCounts"), description, string.Empty, string.Empty, fuelApply, string.Empty);

                    // Metric or English unit of measure?
                    speed = englishUnits ? UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;

                    // speed now holds the vehicle speed unit label, replacing the distance word.
                    // The next driver's pass resets it.
                    speedFuel = string.Format("{0}", Math.Round(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.TripMaxDrivingSpeed].Value));
                    fuelApply = m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 0, driver);
                    description = m_ResourceManager.GetString(SystemName.TripMaxDrivingSpeed.ToString());
                    // Value2 holds the rounded maximum speed and Value3 its unit label.
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), m_ResourceManager.GetString("DriverMax"), description, string.Empty, fuelApply, speed, string.Empty);

                    // Metric or English unit of measure?
                    speed = englishUnits ? UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;

                    // The same pattern as the speed row, using the engine speed unit label just
                    // stored in speed.
                    speedFuel = string.Format("{0}", Math.Round(((Dictionary<SystemName, TripStructure>)m_DriversTrips[driver])[SystemName.EngineSpeedMaximum].Value));
                    fuelApply = m_TripCalculator.ReversePolishNotationCalculator(speedFuel, 0, driver);
                    description = m_ResourceManager.GetString(SystemName.EngineSpeedMaximum.ToString());
                    dt.Rows.Add(String.Format(m_ResourceManager.GetString("RRTripInfoSummary"), m_DriverArray[driver].ToString()), m_ResourceManager.GetString("DriverMax"), description, string.Empty, fuelApply, speed, string.Empty);
                }
                catch (Exception ex)
                {
                    // The exception's message and inner exception are logged at Debug and written
                    // to file. Nothing is rethrown, so the loop continues and the table is
                    // returned with the rows built so far.
                    LoggingManager.Logger.Log(LoggingLevels.Debug, ex.Message + ex.InnerException);
                    LoggingManager.Logger.WriteLogToFile();
                }
            }

            // Create DataView for the report
            return dt.DefaultView;
        }
        #endregion
    }
}
