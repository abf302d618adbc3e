/*
 * Builds a one-chart fuel economy by month report. For a vehicle and date range it totals trip
 * distance and fuel used per calendar month and divides them into a monthly economy series plus a
 * flat average line. It then places the rendered chart image into a C1Report document. Calls must
 * run in this order: the trip constructor, GetTripList, RenderChartImage for the chart bound to
 * GetDataSeries and GetAvgDataSeries, then FormatAsFuelEconomyReport, because CreateChartReport
 * reads the stored image size and FormatContent paints that image while the document renders. The
 * shared state is the two per-month dictionaries keyed "month-year" and the engine and module
 * flags set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using C1.C1Report;
using C1.WPF.C1Chart;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// This class populates report documents with the fuel economy by month chart data.
    /// </summary>
    public class FormatFuelEconomyMonthReport : BaseReportTemplate
    {
        #region constants

        /// <summary>
        /// All three counts are 1, so the series and image arrays, sized TRIP_COLUMN_COUNT by
        /// TRIP_CHART_COUNT, each hold a single cell at [0,0].
        /// </summary>
        private const int TRIP_ROW_COUNT = 1;
        private const int TRIP_COLUMN_COUNT = 1;
        /// <summary>
        /// TRIP_CHART_COUNT bounds the recordNumber checks and the label and chart loops, so the
        /// only valid record number is 0 and exactly one label and one chart field are added.
        /// </summary>
        private const int TRIP_CHART_COUNT = 1;

        #endregion constants

        #region private fields

        /// <summary>
        /// Trip information as a database row
        /// </summary>
        private Trip m_TripInfo;

        /// <summary>
        /// Data series for trip chart, one for each chart axis of the trip detail chart.
        /// </summary>
        private DataSeries[,] m_DataSeries;

        /// <summary>
        /// Average line series, indexed [column, record] like m_DataSeries; every value in it is
        /// the same overall average, one per month, so it draws as a horizontal line.
        /// </summary>
        private DataSeries[,] m_AvgDataSeries;

        /// <summary>
        /// Chart images
        /// </summary>
        /// 
        private Image[,] m_ChartImages;

        /// <summary>
        /// Gas engine
        /// </summary>
        /// 
        private bool m_GasEngine;

        /// <summary>
        /// Core 2 module
        /// </summary>
        private bool m_IsCore2Module;

        /// <summary>
        /// The first chart field index.
        /// </summary>
        private int m_FirstChartFieldIndex;

        /// <summary>
        /// Group header section count.
        /// </summary>
        private int m_GroupHeaderSectionCount;

        /// <summary>
        /// Trip Distance Dictionary.
        /// </summary>
        private Dictionary<String, double> m_TripDistanceDictionary;

        /// <summary>
        /// Fuel Used Dictionary.
        /// </summary>
        private Dictionary<String, Double> m_FuelUsedDictionary;

        /// <summary>
        /// Monthly Avg
        /// </summary>
        private Collection<double> m_MonthlyAvg;

        /// <summary>
        /// Month
        /// </summary>
        private Collection<String> m_Month;

        /// <summary>
        /// FuelEconomy collection
        /// </summary>
        private Collection<double> m_FuelEconomyCollection;

        /// <summary>
        /// FuelEconomy avg
        /// </summary>
        private double m_FuelEconomyAvg;

        /// <summary>
        /// Month count
        /// </summary>
        private int m_MonthCount;

        /// <summary>
        /// Trip list of the current month
        /// </summary>
        private List<Trip> m_TripList = new List<Trip>();

        #endregion private fields

        #region public properties

        /// <summary>
        /// Gets or sets information about the selected trip.
        /// </summary>
        public Trip TripInfo
        {
            get
            {
                return m_TripInfo;
            }

            // Setting this only replaces the stored trip; the engine and module flags, device info
            // and report date taken from the trip in the constructor are not recomputed.
            set
            {
                m_TripInfo = value;
            }
        }

        /// <summary>
        /// Walks the range one calendar month at a time, storing that month's summed distance and
        /// fuel in the dictionaries keyed "month-year" and adding a month label, then builds the
        /// chart series from them. Example: 15 Jan 2023 to 10 Mar 2023 runs three passes, starting
        /// 15 Jan, 1 Feb and 1 Mar; the next start, 1 Apr, ends the loop. Returns the trip list of
        /// the last month queried, not of the whole range.
        /// </summary>
        public List<Trip> GetTripList(int vehicleId, DateTime? startDate, DateTime? endDate)
        {
            LoggingManager.Logger.Log (LoggingLevels.VERBOSE, "From " + "FormatFuelEconomyMonthReport.cs: GetTripList : Fetching Trip distance & Fuel used data - started.");

            LoggingManager.Logger.WriteLogToFile ();
            // These collections are recreated on each call, while the dictionaries and
            // m_MonthCount come from the constructor and are only added to here, never cleared.
            m_MonthlyAvg = new Collection<double>();
            m_Month = new Collection<string>();
            m_FuelEconomyCollection = new Collection<double>();

            try
            {
                // A missing bound defaults to the current time, so with both bounds missing a
                // single month is read.
                if (!startDate.HasValue)
                {
                    startDate = DateTime.Now;
                }

                if (!endDate.HasValue)
                {
                    endDate = DateTime.Now;
                }

                var tempDate = startDate.Value;
                // lastDayOfMonth starts at the start date and is adjusted in place by the query
                // helper on each pass, then clamped so that the last month's query ends at
                // endDate.
                DateTime lastDayOfMonth = startDate.Value;

                double totalTripDistance, totalFuelUsed;
                while (tempDate.Date <= endDate.Value.Date)
                {
                    ReportManager.Instance.Query.GetLastDateOfMonth(ref lastDayOfMonth);
                    if (lastDayOfMonth.Date > endDate.Value.Date)
                    {
                        lastDayOfMonth = endDate.Value.Date; 
                    }

                    // Cleared before the query, which fills it through the ref argument with this
                    // vehicle's trips between tempDate and lastDayOfMonth.
                    m_TripList = null;
                    ReportManager.Instance.Query.GetTripListByVehicleList(QueryReportData.VehicleColumns.VehicleId, vehicleId.ToString(), tempDate, lastDayOfMonth, false, ref m_TripList);
                    totalTripDistance = TripDistanceinCurrentMonth(m_TripList);
                    m_TripDistanceDictionary.Add(tempDate.Month + "-" + tempDate.Year, totalTripDistance);
                    // Only months with non-zero distance count toward the divisor of the overall
                    // average in CreateChartDataSeries.
                    if (totalTripDistance != 0.0)
                    {
                        m_MonthCount++;
                    }
                    
                    // The invariant culture keeps the axis labels the same in every UI language;
                    // January 2023 gives "Jan '23".
                    m_Month.Add(tempDate.ToString ("MMM \"'\"yy", DateTimeFormatInfo.InvariantInfo));
                    totalFuelUsed = FuelUsedinCurrentMonth(m_TripList);
                    m_FuelUsedDictionary.Add(tempDate.Month + "-" + tempDate.Year, totalFuelUsed);
                    // A mid-month start is snapped to day 1 so every later pass begins on the
                    // first of a month: 15 Jan becomes 1 Jan, then 1 Feb after AddMonths.
                    if (tempDate.Day != 1)
                    {
                        tempDate = tempDate.AddDays(1 - tempDate.Day);
                    }

                    tempDate  = tempDate.AddMonths (1);
                    // Moves forward in step with tempDate so that the next helper call and the
                    // clamp work on the following month.
                    lastDayOfMonth  = lastDayOfMonth.AddMonths(1);
                }
                // create data series and populate them from list of trip structures
                this.CreateChartDataSeries();

                
            }
            catch (Exception ex)
            {
                // Any failure inside the loop or while building the series is logged and
                // swallowed; the method still returns whatever m_TripList holds, and the chart
                // series may be left unbuilt.
                LoggingManager.Logger.Log (LoggingLevels.EXCEPTION, "From " + "FormatFuelEconomyMonthReport.cs: GetTripList caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile ();

            }

            LoggingManager.Logger.Log (LoggingLevels.VERBOSE, "From " + "FormatFuelEconomyMonthReport.cs: GetTripList : Fetching Trip distance & Fuel used data - ended.");
            LoggingManager.Logger.WriteLogToFile ();

            return m_TripList;
        }

        /// <summary>
        /// Trip distance in current monnth
        /// </summary>
        /// <param name="lstTrip">Trip list</param>
        /// <returns>totalDistance</returns>
        private double TripDistanceinCurrentMonth(List<Trip> lstTrip)
        {
            // For each trip, sums the first EigTotalTripDistance parameter found; the break stops
            // at that first match so no trip is counted twice. A null list or a failure part way
            // through is logged, and the partial total is returned.
            double totalDistance = 0; 
            try
            {                
                TripStructure tripStructure;
                foreach (var trip in lstTrip)
                {
                    foreach (TripStructure tripStructureIterator in trip.BinaryTripData.TripParameters)
                    {
                        tripStructure = tripStructureIterator;
                        if (tripStructureIterator.SystemNameId == SystemName.EigTotalTripDistance)
                        {
                            // Core 2 module values are treated as metric and converted only for
                            // English display. Other modules' values are treated as English and
                            // converted only for metric display. In the matching cases the value
                            // is added as read.
                            if (m_IsCore2Module)
                            {
                                if (ReportManager.Instance.DisplayEnglishUnits)
                                {
                                    tripStructure.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(tripStructureIterator.Units, tripStructureIterator.Value).Value;
                                }
                            }
                            else if (!m_IsCore2Module && !ReportManager.Instance.DisplayEnglishUnits)
                            {
                                tripStructure.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(tripStructureIterator.Units, tripStructureIterator.Value).Value;
                            }

                            totalDistance = totalDistance + tripStructure.Value;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log (LoggingLevels.EXCEPTION, "From " + "FormatFuelEconomyMonthReport.cs: TripDistanceinCurrentMonth caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile ();

            }

            return totalDistance;
        }

        /// <summary>
        /// Fuel Used in current month
        /// </summary>
        /// <param name="lstTrip">Trip list</param>
        /// <returns>totalFuelUsed</returns>
        private double FuelUsedinCurrentMonth(List<Trip> lstTrip)
        {
            // Fuel used per trip comes from one parameter chosen by engine type:
            // EigTripFuelUsedNatGasMethod when m_GasEngine is set, otherwise
            // EigTripFuelUsedGaugeVolume. As with distance, only the first match per trip is
            // added.
            double totalFuelUsed = 0; 
            try
            {                
                TripStructure tripStructure;
                foreach (var trip in lstTrip)
                {
                    foreach (TripStructure tripStructureIteraor in trip.BinaryTripData.TripParameters)
                    {
                        tripStructure = tripStructureIteraor;
                        if (m_GasEngine)
                        {
                            if (tripStructureIteraor.SystemNameId != SystemName.EigTripFuelUsedNatGasMethod)
                            {
                                continue;
                            }
                            else
                            {
                                // Uses the same unit rule as distance, keyed on the module flag
                                // and the display setting, so fuel and distance end up in matching
                                // unit systems before they are divided.
                                if (m_IsCore2Module)
                                {
                                    if (ReportManager.Instance.DisplayEnglishUnits)
                                    {
                                        tripStructure.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(tripStructureIteraor.Units, tripStructureIteraor.Value).Value;
                                    }
                                }
                                else if (!m_IsCore2Module && !ReportManager.Instance.DisplayEnglishUnits)
                                {
                                    tripStructure.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(tripStructureIteraor.Units, tripStructureIteraor.Value).Value;
                                }

                                totalFuelUsed = totalFuelUsed + tripStructure.Value;
                                break;
                            }
                        }
                        else
                        {
                            if (tripStructureIteraor.SystemNameId == SystemName.EigTripFuelUsedGaugeVolume)
                            {
                                if (m_IsCore2Module)
                                {
                                    if (ReportManager.Instance.DisplayEnglishUnits)
                                    {
                                        tripStructure.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(tripStructureIteraor.Units, tripStructureIteraor.Value).Value;
                                    }
                                }
                                else if (!m_IsCore2Module && !ReportManager.Instance.DisplayEnglishUnits)
                                {
                                    tripStructure.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(tripStructureIteraor.Units, tripStructureIteraor.Value).Value;
                                }

                                totalFuelUsed = totalFuelUsed + tripStructure.Value;
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and the total gathered so far is returned; a month whose fuel
                // stays 0 while it has distance later becomes 0 economy instead of infinity.
                LoggingManager.Logger.Log (LoggingLevels.EXCEPTION, "From " + "FormatFuelEconomyMonthReport.cs: FuelUsedinCurrentMonth caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile ();
            }

            return totalFuelUsed;
        }

        /// <summary>
        /// DGets data series.
        /// </summary>
        /// <param name="column">Column.</param>
        /// <param name="recordNumber">Record number.</param>
        public DataSeries GetDataSeries(FuelEconomyDataSeriesColumns column, int recordNumber)
        {
            /// check parameter validity
            if (recordNumber < 0 || recordNumber >= TRIP_CHART_COUNT)
            {
                // Only 0 passes this check because TRIP_CHART_COUNT is 1; the column enum value is
                // used directly as the first array index.
                throw new ArgumentException(string.Empty, "recordNumber");
            }
            /// return requested data series.
            return m_DataSeries[(int)column, recordNumber];
        }

        /// <summary>
        /// DGets data series.
        /// </summary>
        /// <param name="column">Column.</param>
        /// <param name="recordNumber">Record number.</param>
        public DataSeries GetAvgDataSeries(FuelEconomyDataSeriesColumns column, int recordNumber)
        {
            /// check parameter validity
            if (recordNumber < 0 || recordNumber >= TRIP_CHART_COUNT)
            {
                // Applies the same bounds rule as GetDataSeries to the average line series; the
                // cell stays null until CreateChartDataSeries has run.
                throw new ArgumentException(string.Empty, "recordNumber");
            }
            /// return requested data series.
            return m_AvgDataSeries[(int)column, recordNumber];
        }

        /// <summary>
        /// Render a chart into a mouse indexed image.
        /// </summary>
        /// <param name="chart">Chart to render</param>
        /// <param name="chartType">Chart type</param>
        /// <param name="recordNumber">The record number this chart is associated with.</param>
        public void RenderChartImage(C1Chart chart, FuelEconomyCharts chartType, int recordNumber)
        {
            // Stores the image for CreateChartReport, which sizes the chart field from it, and for
            // FormatContent, which paints it; the cell must be filled before
            // FormatAsFuelEconomyReport runs, and recordNumber is not range-checked here.
            m_ChartImages[(int)chartType, recordNumber] = this.FormatChart(chart);
        }

        /// <summary>
        /// Format chart
        /// </summary>
        /// <param name="o">chart</param>
        /// <returns>image</returns>
        private System.Drawing.Image FormatChart(C1Chart o)
        {
            // determine size based on actual size
            Rect bounds = new Rect(0, 0, 650, o.ActualHeight);

            // create high-res image
            double dpiX = 300;
            double dpiY = 300;

            // At 300 dpi against WPF's 96 units per inch, the bitmap is 3.125 times the logical
            // size: the fixed 650 width gives 2031 pixels, and a chart 400 high gives 1250.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)((bounds.Width * dpiX) / 96.0d),
                   (int)((bounds.Height * dpiY) / 96.0),
                   dpiX,
                   dpiY,
                   PixelFormats.Pbgra32);

            // render
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                // The VisualBrush paints the chart's current appearance, so the chart must already
                // be laid out for ActualHeight and its visuals to hold real values.
                VisualBrush vb = new VisualBrush(o);
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), bounds.Size));
            }
            bmp.Render(dv);

            // convert to .NET image
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            System.IO.MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            // Save leaves the position at the end, so the stream is rewound before loading; it
            // stays open because a GDI+ image built from a stream needs that stream for its
            // lifetime.
            stream.Seek(0, SeekOrigin.Begin);
            return Image.FromStream(stream);
        }

        #endregion  public properties

        #region public methods

        /// <summary>
        /// Constructor for format as fuel economy by month
        /// </summary>
        public FormatFuelEconomyMonthReport()
        {
        }

        /// <summary>
        /// Constructor for format as fuel economy by month
        /// </summary>
        /// <param name="tripInfo">trip information</param>
        public FormatFuelEconomyMonthReport(Trip tripInfo)
        {
            // The title is localized content; the rest of the setup reads
            // tripInfo.BinaryTripData.DeviceInformation, so the trip and its device information
            // must be non-null.
            Title = CommonViewModel.GetLocalizedContent("Report_FuelEcoLblEngine_Fuel_Economy_byMonth_Report");

            m_TripInfo = tripInfo;
            m_TripDistanceDictionary = new Dictionary<String, double>();
            m_FuelUsedDictionary = new Dictionary<String, Double>();
            // Only this constructor allocates the dictionaries and arrays that GetTripList,
            // CreateChartDataSeries and CreateChartReport write into.
            m_DataSeries = new DataSeries[TRIP_COLUMN_COUNT, TRIP_CHART_COUNT];
            m_AvgDataSeries = new DataSeries[TRIP_COLUMN_COUNT, TRIP_CHART_COUNT];
            m_ChartImages = new Image[TRIP_COLUMN_COUNT, TRIP_CHART_COUNT];
            // A single EcmId value marks the module whose stored values the unit conversions treat
            // as metric.
            m_IsCore2Module = m_TripInfo.BinaryTripData.DeviceInformation.EcmId == 22616;

            // Any of these six product ids, compared case-insensitively, marks a gas engine, which
            // changes the fuel parameter read and the economy unit label.
            if (tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase) || 
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BCM", StringComparison.OrdinalIgnoreCase) || 
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BIX", StringComparison.OrdinalIgnoreCase) ||
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BIY", StringComparison.OrdinalIgnoreCase) || 
                tripInfo.BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", StringComparison.OrdinalIgnoreCase))
            {
                m_GasEngine = true;
            }

            // get extract data when starting using it
            this.DeviceInfo = m_TripInfo.BinaryTripData.DeviceInformation;
            // ReportDate comes from the extract date, while the header and footer later use
            // m_TripInfo.ReportDate.
            this.ReportDate = m_TripInfo.ExtractDate;
            this.PictureStreamPath = "Torlalor.LorvoRix.ReportManager.Images.FuelEconomyButton.png";
        }

        /// <summary>
        /// Creates the formatted fuel economy chart report.
        /// </summary>
        public void FormatAsFuelEconomyReport()
        {
            // GetTripList and RenderChartImage must run first, because the report reads the stored
            // chart image for both its size and its picture.
            this.CreateChartReport();
        }

        /// <summary>
        /// Creates the chart data series.
        /// </summary>
        private void CreateChartDataSeries()
        {
            double fuelEconomyData = 0;
            string payloadUnit = string.Empty;
            // Picks one of four localized unit labels from the display setting and m_GasEngine; if
            // neither English nor metric display is set, the label stays empty.
            for (int idx = 0; idx < TRIP_CHART_COUNT; idx++)
            {
                if (ReportManager.Instance.DisplayEnglishUnits)
                {
                    payloadUnit = CommonViewModel.GetLocalizedContent("Report_FuelEcoTitleFuelEconomympg");
                    if (m_GasEngine)
                    {
                        payloadUnit = CommonViewModel.GetLocalizedContent("Report_FuelEcoTitleFuelEconomymilb");
                    }
                }
                else if (ReportManager.Instance.DisplayMetricUnits)
                {
                    payloadUnit = CommonViewModel.GetLocalizedContent("Report_FuelEcoTitleFuelEconomykml");
                    if (m_GasEngine)
                    {
                        payloadUnit = CommonViewModel.GetLocalizedContent("Report_FuelEcoTitleFuelEconomykmkg");
                    }
                }

                m_DataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx] = new DataSeries()
                {
                    Label = payloadUnit,
                };
                // This preset Values collection is empty; the plotted numbers come from
                // ValuesSource, which is set at the end of the loop.
                m_DataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx].Values = new System.Windows.Media.DoubleCollection(m_TripDistanceDictionary.Count);

                //AvgDataSeries.
                m_AvgDataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx] = new DataSeries();
                m_AvgDataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx].ChartType = ChartType.Line;              

                // Both dictionaries were filled with the same keys in the same month order, so
                // matching by key pairs each month's distance with its fuel and keeps m_MonthlyAvg
                // aligned with the m_Month labels.
                foreach (KeyValuePair<String, double> item in m_TripDistanceDictionary)
                {
                    foreach (KeyValuePair<String, Double> item1 in m_FuelUsedDictionary)
                    {
                        if (item.Key == item1.Key)
                        {
                            try
                            {
                                // Dividing distance by fuel gives per-unit economy; 600 over 50
                                // gives 12. A month with distance but no fuel yields infinity
                                // and 0 over 0 gives NaN; both are turned into 0.
                                fuelEconomyData = item.Value/ item1.Value;
                                if (Double.IsNaN(fuelEconomyData) || Double.IsInfinity(fuelEconomyData))
                                {
                                    fuelEconomyData = 0;
                               }
                                // Zero-economy months still get an entry so the series has one
                                // value per label, but they add nothing to the running sum.
                                m_MonthlyAvg.Add(fuelEconomyData);
                               m_FuelEconomyAvg = m_FuelEconomyAvg + fuelEconomyData;                                      
                                break;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // The summed monthly economies are divided by the number of months with distance,
                // not by all months: 12, 0 and 10 give 22 / 2 = 11. With no driving months the
                // sum, 0, is kept as is.
                if (m_MonthCount > 0)
                {
                    m_FuelEconomyAvg = m_FuelEconomyAvg / m_MonthCount;
                }
                // Rounded half away from zero to two decimals for the legend text only, so 10.125
                // shows as 10.13 while the line itself uses the unrounded value.
                m_AvgDataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx].Label =  CommonViewModel.GetLocalizedContent("Report_FuelEcoLbleFuelEconomyAvg") + Math.Round(m_FuelEconomyAvg, 2, MidpointRounding.AwayFromZero).ToString();


                for (int dateCounter = 0; dateCounter < m_Month.Count; dateCounter++)
                {
                    // One copy per month label makes the average series the same length as the
                    // monthly series.
                    m_FuelEconomyCollection.Add(m_FuelEconomyAvg);
                }

                // ItemsSource supplies the x-axis month labels; both series follow the month order
                // built in GetTripList.
                m_DataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx].ItemsSource = m_Month;
                m_DataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx].ValuesSource = m_MonthlyAvg;

                //AvgDataSeries.
                m_AvgDataSeries[(int)FuelEconomyDataSeriesColumns.PreString, idx].ValuesSource = m_FuelEconomyCollection;
               
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Creates the chart report.
        /// </summary>
        private void CreateChartReport()
        {
            /// setup the document
            this.ReportDocument.BeginInit();

            /// generate the document header with the appropriate mode
            this.GenerateHeader(m_TripInfo.ReportDate);

            // add footer date, version number
            GenerateFooter(m_TripInfo.ReportDate, m_TripInfo.VersionNumber);

            Field fieldSection;

            // set up y spacing
            float y = 3088;

            int fieldIndex = 0;
            int[] fieldWidths = new int[] { (int)ReportDocument.Layout.Width,(int) (0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width) };
            int[] fieldLeft = new int[] { (int)(.25 * ReportDocument.Layout.Width), (int)(.16 * ReportDocument.Layout.Width), (int)(.16 * ReportDocument.Layout.Width), (int)(.25 * ReportDocument.Layout.Width), (int)(.16 * ReportDocument.Layout.Width) };
            C1.C1Report.FieldAlignEnum[] fieldAlign = new C1.C1Report.FieldAlignEnum[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            // create a rectangle for the header using the standard lengths and 
            // with a height that will result in red header bars
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, DEFAULT_WIDTH, (int)FONT_HEIGHT_12PT);

            // move the field down so that it straddles the group header
            // this results in red bars
            rectangle.Y = (int)GROUP_HEADER_HALF_HEIGHT;

            // add the header field
            Section groupHeader = ReportDocument.Sections[SectionTypeEnum.Header];
            this.ReportDocument.Font = this.Font12;
            fieldSection = groupHeader.Fields.Add("Hdr", CommonViewModel.GetLocalizedContent("Report_FuelEcoTitleFuelEconomybyMonth"), rectangle);
            fieldSection.Width = fieldWidths[fieldIndex];

            // label and align the field
            fieldSection.Calculated = true;
            fieldSection.ForeColor = System.Windows.Media.Colors.White;
            fieldSection.BorderColor = System.Windows.Media.Colors.DarkRed;
            fieldSection.BackColor = System.Windows.Media.Colors.DarkRed;
            fieldSection.MarginLeft = 50;
            fieldSection.Align = FieldAlignEnum.CenterTop;
            // Location replaces the rectangle's position, so the header is placed at x 0 and y
            // 3088 instead of at the group header half height.
            fieldSection.Location = new System.Drawing.PointF(0, y);
            ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            ReportDocument.Groups.Add("DataGroup", "Details", SortEnum.NoSort);

            /// create the detail area by copying the things we created in group  header.
            Section detail = ReportDocument.Sections[SectionTypeEnum.Detail];
            // The detail section holds the header copy, the label and the chart; ForcePageBreak
            // After puts each detail record on its own page.
            detail.Height = 10800;
            detail.Visible = true;
            detail.Repeat = false;
            detail.ForcePageBreak=ForcePageBreakEnum.After ;
            // The header fields are copied into the detail section and the header is then hidden,
            // so the title bar prints together with the chart on each detail page.
            foreach (Field field in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
            {
                detail.Fields.Add(field);
            }
            ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;
            fieldSection = detail.Fields[0];

            // Recorded after the copy, this is the index the first label will take; FormatContent
            // adds 1 to it to reach the chart field that follows the label.
            this.m_FirstChartFieldIndex = detail.Fields.Count;

            // add the chart labels
            this.ReportDocument.Font = this.Font10;
            string[] chartLabels = new string[] { CommonViewModel.GetLocalizedContent("Report_FuelEcoTitleFuelEconomy")};
            // Each chart takes a 260-high label followed by the image, with y advancing past both
            // so the next pair starts below them.
            y += 400 + 50;
            for (int loopCounter = 0; loopCounter < TRIP_CHART_COUNT; loopCounter++)
            {
                // add the chart label
                detail.Fields.Add("Label" + loopCounter.ToString(), chartLabels[loopCounter], 0, y, 3000, 260);
                y += (float)260;

                // add the chart (we'll be setting the image property of this field later from the FormatContent Event)
                fieldSection = new C1.C1Report.Field();
                fieldSection.Name = string.Format("Chart{0}", loopCounter);
                fieldSection.PictureScale = PictureScaleEnum.Stretch;
                fieldSection.MarginBottom = 43.2;
                fieldSection.Location = new System.Drawing.PointF(0, y);
                // The field is 4.8 times the bitmap's pixel size, so a 2031 by 1250 image gives
                // 9748.8 by 6000, and Stretch makes the picture fill that box.
                fieldSection.Size = new System.Drawing.SizeF((float)m_ChartImages[loopCounter,0].Size.Width * 4.8f,
                    (float)m_ChartImages[loopCounter,0].Size.Height * 4.8f);
                detail.Fields.Add(fieldSection);
                y += fieldSection.Size.Height;
            }

            // done defining the report
            this.ReportDocument.EndInit();

            // format the images that are being inserted into the report.
            this.ReportDocument.StartSection += FormatContent;

            // break report into pages
            this.ReportDocument.Render();

            // wait for report to finish rendering
            while (this.ReportDocument.IsBusy)
            {
                // The caller is blocked, polling IsBusy every 100 ms, until rendering finishes, so
                // the report is complete when this method returns.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Set the format images for the report for each section.
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        private void FormatContent(object sender, ReportEventArgs e)
        {            
            // Any exception while setting pictures is swallowed, so rendering carries on without
            // that picture.
            try
            {
                // Only the detail section carries the chart; for loopCounter 0 the field index is
                // m_FirstChartFieldIndex + 1, which is the chart field just after its label.
                if (e.Section == SectionTypeEnum.Detail)
                {
                    Field fieldSection;
                    int fieldCounter = this.m_FirstChartFieldIndex;

                    for (int loopCounter = 0; loopCounter < TRIP_CHART_COUNT; loopCounter++)
                    {
                        fieldCounter++;
                        fieldSection = ReportDocument.Sections[SectionTypeEnum.Detail].Fields[loopCounter + fieldCounter];
                        // The image array's second index is m_GroupHeaderSectionCount, used as the
                        // record column. A stored image is copied into a new Bitmap for each
                        // section, and a missing image hides the field instead of printing an
                        // empty box.
                        if (m_ChartImages[loopCounter,m_GroupHeaderSectionCount] != null)
                        {
                            /// if we have a chart, set our chart image in the document.
                            fieldSection.Picture = new System.Drawing.Bitmap(m_ChartImages[loopCounter,m_GroupHeaderSectionCount]);
                        }
                        else
                        {
                            /// if we don't have a chart, hide our chart field on this page.
                            fieldSection.Visible = false;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion // private methods
    }
}
