/*
 * Builds a printable gearing summary report with C1Report from a view model and an optional chart
 * image. FormatAsSummaryReport sets the title and calls CreateReport, which builds the page header
 * and fills a five-column DataView from the view model. CreateReport then groups the rows by
 * category, lays out the group-header and detail sections, attaches ReportDocument_StartSection
 * and renders. While rendering, that handler inserts the chart image and restyles the detail
 * fields for each category, counting category headers in instance state. When the graph is shown,
 * RenderChartImage must fill the static m_ChartImages slot before the report is formatted, because
 * the layout code and the handler both read it.
 */
#region namespace
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using C1.C1Report;
using C1.WPF.C1Chart;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

#endregion

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Each instance keeps counters and flags that the StartSection handler changes during
    /// rendering. The chart image array, the chart reference and the out-of-range flag are static,
    /// so every instance shares them.
    /// </summary>
    public class FormatBrazilGearingSummaryReport : BaseReportTemplate
    {
        #region Member Variable

        /// <summary>
        /// The m_list view model
        /// </summary>
        private BrazilListViewModel m_ListViewModel;

        /// <summary>
        /// The m_show graph
        /// </summary>
        private bool m_ShowGraph = true;

        /// <summary>
        /// The m_graph shown
        /// </summary>
        private bool m_GraphShown;

        /// <summary>
        /// The m_first chart field index
        /// </summary>
        private int m_FirstChartFieldIndex;

        /// <summary>
        /// The m_ group header section count
        /// </summary>
        private int m_GroupHeaderSectionCount;

        /// <summary>
        /// The m_chart images
        /// </summary>
        public static Image[,] m_ChartImages = new Image[1, 1];

        /// <summary>
        /// The chart
        /// </summary>
        public static C1Chart m_chart;

        /// <summary>
        /// Flag indicating whether the engine speed is out of range
        /// </summary>
        public static bool IsOutOfrange = false;

        /// <summary>
        /// The m_header count
        /// </summary>
        private int m_HeaderCount;

        /// <summary>
        /// Flag indicating whether the next output row is the heading row
        /// </summary>
        private bool isHeading;

        /// <summary>
        /// The m_ report title
        /// </summary>
        private string m_ReportTitle = string.Empty;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FormatBrazilGearingSummaryReport" /> class.
        /// </summary>
        public FormatBrazilGearingSummaryReport()
        {

        }

        /// <summary>
        /// initialises a new instance of the <see cref="FormatBrazilGearingSummaryReport" /> class.
        /// </summary>
        /// <param name="ViewList">The ViewList</param>
        /// <param name="specTitle">The Specification title</param>
        public FormatBrazilGearingSummaryReport(BrazilListViewModel ViewList, string specTitle)
        {
            // CreateSummaryDataSource reads every value from this view model. The parameterless
            // constructor leaves it null, so only instances built with this constructor can format
            // a report.
            m_ListViewModel = ViewList;
            // This title appears after the recommendation-summary caption in the chart section,
            // and its length picks that section's vertical offset.
            this.m_ReportTitle = specTitle;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Formats the report as summary report
        /// </summary>
        /// <param name="showGraph">Flag for inclusion of graph in the report</param>
        public void FormatAsSummaryReport(bool showGraph)
        {
            // The title must be set before CreateReport runs, because GenerateHeader reads it to
            // create the title field and choose its alignment.
            this.Title = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Vehicle_Gearing_Report");

            // This flag decides whether an outer chart group is added, which moves the category
            // header from GroupHeader1 to GroupHeader2.
            m_ShowGraph = showGraph;
            CreateReport();
        }

        /// <summary>
        /// Method for renders chart image
        /// </summary>
        /// <param name="chart">The Chart</param>
        public void RenderChartImage(C1Chart chart)
        {
            // This fills the single static slot. CreateReport sizes the chart field from this
            // image and the StartSection handler copies it into that field, so call this before
            // FormatAsSummaryReport(true).
            m_ChartImages[0, 0] = this.FormatChart(chart);
        }

        /// <summary>
        /// Method for Formats chart.
        /// </summary>
        /// <param name="o">The input chart</param>
        /// <returns>Formatted image of type bitmap </returns>
        public Image FormatChart(C1Chart o)
        {
            // The width is fixed at 650 device-independent units whatever the chart's own width,
            // while the height follows the chart's rendered ActualHeight.
            Rect bounds = new Rect(0, 0, 650, o.ActualHeight);
            const double DpiX = 300;
            const double DpiY = 300;
            RenderTargetBitmap bmp;

            try
            {
                // The pixel size is scaled from 96 to 300 dots per inch. For example, a width of
                // 650 gives 650*300/96 = 2031.25, truncated to 2031 pixels, and an ActualHeight of
                // 400 gives 1250 pixels.
                bmp = new RenderTargetBitmap((int)(bounds.Width * DpiX / 96), (int)(bounds.Height * DpiY / 96), DpiX, DpiY, PixelFormats.Pbgra32);
            }
            catch
            {
                // If the bitmap constructor rejects the computed size, for example for a chart
                // with zero height, a 100 by 100 unit square is used instead, which is 312 by 312
                // pixels.
                bmp = new RenderTargetBitmap((int)(100 * DpiX / 96), (int)(100 * DpiY / 96), DpiX, DpiY, PixelFormats.Pbgra32);
            }

            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(o);
                // The visual brush paints the chart's current appearance into a rectangle at the
                // origin with the bounds' size, so the chart is stretched to fill the whole
                // bitmap.
                drawingContext.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), bounds.Size));
            }

            // The drawing visual is rendered into the bitmap and then encoded as a single PNG
            // frame.
            bmp.Render(drawingVisual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            MemoryStream devout = new MemoryStream();
            encoder.Save(devout);
            // The stream is rewound so Image.FromStream reads the PNG from its first byte. It is
            // left open because a GDI+ image built from a stream may keep reading from it.
            devout.Seek(0, SeekOrigin.Begin);

            return Image.FromStream(devout);
        }

        /// <summary>
        /// Overrides base GenerateHeader method
        /// </summary>
        /// <param name="date">The date and time for the report</param>
        public override void GenerateHeader(string date)
        {
            C1.C1Report.Section hs;
            C1.C1Report.Field f;
            int diff;

            // The title field starts 1080 units from the left and fills the rest of the layout
            // width. For example, a layout width of 10800 gives a field width of 9720.
            diff = (int)ReportDocument.Layout.Width - 1080;
            hs = ReportDocument.Sections[SectionTypeEnum.Header];
            hs.Height = 720;
            hs.Visible = true;
            hs.BackColor = System.Windows.Media.Colors.White;
            // The document font is switched to 20 point around the Add call so the title field is
            // created with it. It is set back to 12 point afterwards for the fields added later.
            ReportDocument.Font = Font20;
            f = hs.Fields.Add("FldTitle", (this.Title), 1080, 0, diff, 490);
            // A title longer than 30 characters is top-left aligned. A shorter one is centred.
            if (Title.Length > 30)
            {
                f.Align = C1.C1Report.FieldAlignEnum.LeftTop;
            }
            else
            {
                f.Align = C1.C1Report.FieldAlignEnum.CenterTop;
            }

            f.ForeColor = System.Windows.Media.Colors.Black;
            ReportDocument.Font = Font12;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to create DataSource
        /// </summary>
        /// <returns>The DataView</returns>
        private DataView CreateSummaryDataSource()
        {
            string resText = string.Empty;

            // Create datatable
            System.Data.DataTable dt = new System.Data.DataTable("ChinaGearingSummaryDataTable");
            // Category drives the report grouping. Description and Value1 to Value3 are each bound
            // to one detail field, in this order.
            dt.Columns.Add("Category", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("Value1", typeof(string));
            dt.Columns.Add("Value2", typeof(string));
            dt.Columns.Add("Value3", typeof(string));

            string category = string.Empty;

            // Vehicle Profile Category
            category = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Vehicle_Profile");
            // Each row repeats its category text, because the report starts a new group each time
            // this column's value changes. Null localized strings and display texts are replaced
            // by empty strings.
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_ApplicationQuestion_China") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Display ?? string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_Engine_Type") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.Engine.Display ?? string.Empty);
            // Numeric values are joined with their unit by a space, so a value and unit always
            // appear together in one cell.
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_HoursePower") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.HP + " " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.HPUnit);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_MaxPeakTorque") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.Torque + " " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.TorqueUnit);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_EngLblEngineGauge") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.UserGauge.Display ?? string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_CabStyleQuestion_China") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.CabStyle.Display ?? string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_TopographyQuestion") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.Topography.Display ?? string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_RoadSurfaceQuestion") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Display ?? string.Empty);
            // This row is a blank spacer. DataRowCollection.Add leaves the columns with no value
            // given (here Value2 and Value3) at their default null value.
            dt.Rows.Add(category, string.Empty, string.Empty);

            // Gearing input Category
            category = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Input");
            // Cruise mode reports the cruise speed, and otherwise the nominal vehicle speed is
            // reported, both in the profile's speed unit.
            if (this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.UseCruiseSpeed)
            {
                dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_CruiseSpeed") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.CruiseSpeed + " " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.VehicleSpeedUnit);
            }
            else
            {
                dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("BrazilGear_NominalVehicleSpeed") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.NominalVehicleSpeed + " " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.VehicleSpeedUnit);

            }

            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_EngLblGVW_China") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.MaxWeight + " " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.WeightUnit);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_TopGear_Ratio") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.Transmission.TopGearRatio + ", " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.Transmission.TransmissionInfo);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_Tire_Size") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.TireSize.Value + " " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.Tire.TireInfo);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_Axle_Ratio") ?? string.Empty, this.m_ListViewModel.GeraingProfilevm.GearingProfile.RearAxleRatio + ", " + this.m_ListViewModel.GeraingProfilevm.GearingProfile.AxleRatio.AxleInfo);
            // Three spacer rows close the input category.
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);

            // Calculation Output Category
            category = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Output");
            // The first row of the output category holds the captions for the three value columns
            // instead of data. The StartSection handler gives it heading styling.
            dt.Rows.Add(category, string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Calculated"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Required"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Status"));

            if (this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.UseCruiseSpeed)
            {
                // The status text is looked up under "UIGear_China_Summary_" followed by the
                // result's ToString, so a result whose ToString is X uses the key
                // UIGear_China_Summary_X. The RPM row uses the cruise or nominal figures to match
                // the speed row above.
                dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_RPMAtCruise") ?? string.Empty, this.m_ListViewModel.GearingAssesment.RPMCalculated.ToString(), this.m_ListViewModel.GearingAssesment.EngineRPMRange ?? string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + this.m_ListViewModel.GearingAssesment.RPMAtCruiseResult.ToString()) ?? string.Empty);
            }
            else
            {
                dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_RPMAtNominal") ?? string.Empty, this.m_ListViewModel.GearingAssesment.RPMNominalCalculated.ToString(), this.m_ListViewModel.GearingAssesment.EngineRPMRange ?? string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + this.m_ListViewModel.GearingAssesment.RPMAtNominalResult.ToString()) ?? string.Empty);
            }

            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_Startability") ?? string.Empty, this.m_ListViewModel.GearingAssesment.StartabilityCalculated.ToString(), this.m_ListViewModel.GearingAssesment.StartabilityRequired ?? string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + this.m_ListViewModel.GearingAssesment.StartResult.ToString()) ?? string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_GradeAtFirstGear") ?? string.Empty, this.m_ListViewModel.GearingAssesment.GradeForFirstGearCalculated.ToString(), this.m_ListViewModel.GearingAssesment.GradeForFirstGearRequired ?? string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + this.m_ListViewModel.GearingAssesment.GradeForFirstGearResult.ToString()) ?? string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_GradeAbilityForRoadORTopo") ?? string.Empty, this.m_ListViewModel.GearingAssesment.GradeForRoadTerrainCalculated.ToString(), this.m_ListViewModel.GearingAssesment.GradeForRoadTerrainRequired ?? string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + this.m_ListViewModel.GearingAssesment.GradeForRoadTerrainResult.ToString()) ?? string.Empty);
            // Two extra grade rows appear only in cruise mode, so the output category has six rows
            // in cruise mode and four otherwise, plus its spacer.
            if (this.m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.UseCruiseSpeed)
            {
                dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_GradeAtCruiseTopGear") ?? string.Empty, this.m_ListViewModel.GearingAssesment.GradeForCruiseCalculated.ToString(), this.m_ListViewModel.GearingAssesment.GradeForCruiseRequired ?? string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + this.m_ListViewModel.GearingAssesment.GradeForCruiseResult.ToString()) ?? string.Empty);
                dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_GradeAtCruiseGearDown") ?? string.Empty, this.m_ListViewModel.GearingAssesment.GradeForGearDownCalculated.ToString(), string.Empty, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_") ?? string.Empty);
            }

            dt.Rows.Add(category, string.Empty, string.Empty);

            // Gearing Assessment Category
            category = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Assessment");
            // The assessment text fills the Description column, which the handler widens to 95
            // percent of the page for this category.
            dt.Rows.Add(category, this.m_ListViewModel.GearingAssesment.AssesMentText ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);

            // Disclaimer Category
            category = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Disclaimer");
            // The disclaimer rows appear in the order 1, 8, 2, 3, 4, 5, 6, 7, with blank rows
            // after every one except 1 and 7.
            resText = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_1") ?? string.Empty;
            dt.Rows.Add(category, resText, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_8") ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_2") ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_3") ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_4") ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_5") ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_6") ?? string.Empty, string.Empty);
            dt.Rows.Add(category, string.Empty, string.Empty);
            dt.Rows.Add(category, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_7") ?? string.Empty, string.Empty);

            // The default view becomes the report recordset. No sort is set, so rows keep the
            // order in which they were inserted.
            return dt.DefaultView;
        }

        /// <summary>
        /// Method to Create Report
        /// </summary>
        private void CreateReport()
        {
            string dt;
            DataView ds;
            C1.C1Report.Field f;
            C1.C1Report.Section s;
            C1.C1Report.FieldAlignEnum[] headerAlign;
            int[] shadows;   // the order of the fields
            int[] fieldWidths;   // the order of the fields
            int idx;
            bool hasChart;
            // This is reset so that the first detail row of the output category is styled as the
            // column-caption row.
            isHeading = true;
            // add header
            dt = DateTime.Now.ToString("U", System.Globalization.CultureInfo.CurrentCulture);
            // The page header is built first because, when the graph is shown, its fields are
            // copied into the chart group header below.
            GenerateHeader(dt);

            // get the summary data
            ds = CreateSummaryDataSource();
            ReportDocument.DataSource.Recordset = ds;

            if (m_ShowGraph)
            {
                // Added first, this group is the outer one, so the chart content goes in
                // GroupHeader1 and the category header moves to GroupHeader2.
                ReportDocument.Groups.Add("ChartGroup", "RecordNumber", C1.C1Report.SortEnum.NoSort);
            }

            // With NoSort, the groups follow the row order, so the categories appear as five
            // groups: profile, input, output, assessment and disclaimer.
            ReportDocument.Groups.Add("CategoryGroup", "Category", C1.C1Report.SortEnum.NoSort);

            // build group header section
            s = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            if (m_ShowGraph)
            {
                // The tall section holds the copied title, the graph caption, the specification
                // label, the chart picture and the out-of-range note.
                s.Height = 5616;
                s.Visible = true;
                s.Repeat = false;

                // add header fields
                foreach (C1.C1Report.Field fld in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
                {
                    // Once the title fields are copied here, the page header is hidden below so
                    // the title prints only once, inside this section.
                    s.Fields.Add(fld);
                }

                ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

                f = s.Fields[0];
                int sfactor = 0;
                // A report title longer than 30 characters gets a larger offset.
                if (m_ReportTitle.Length > 30)
                {
                    sfactor = 680;
                }
                else
                {
                    sfactor = 500;
                }

                // For example, a long title gives 288+680 = 968 and a short one gives 288+500 =
                // 788.
                float cumulativeheight = (float)(288 + sfactor);
                idx = 0;
                // Only the first entry is read: the graph caption spans the full layout width.
                shadows = new int[5] { (int)ReportDocument.Layout.Width, (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width) };
                fieldWidths = new int[5] { (int)(0.31 * ReportDocument.Layout.Width), (int)(0.11 * ReportDocument.Layout.Width), (int)(0.18 * ReportDocument.Layout.Width), (int)(0.31 * ReportDocument.Layout.Width), (int)(0.12 * ReportDocument.Layout.Width) };
                headerAlign = new C1.C1Report.FieldAlignEnum[5] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };

                Rectangle r = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
                r.Y = GROUP_HEADER_HALF_HEIGHT;

                // add header for chart section
                ReportDocument.Font = Font14;
                f = s.Fields.Add("Hdr", MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Graph"), r);
                f.Width = shadows[idx];
                f.Calculated = true;
                f.ForeColor = System.Windows.Media.Colors.DarkRed;
                f.BackColor = System.Windows.Media.Colors.White;
                f.Font.Bold = true;
                f.Font.Underline = true;
                f.Align = C1.C1Report.FieldAlignEnum.LeftMiddle;
                // The caption sits 250 below the running height, so it lands at 1218 for a long
                // title or 1038 for a short one.
                f.Location = new PointF(0.0f, cumulativeheight + 250f);

                // record the start field for chart, each chart section have a couple fields
                this.m_FirstChartFieldIndex = s.Fields.Count;

                // add a label for specification title
                ReportDocument.Font = Font10;
                string[] labelStrings = { MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Recommendation_Summary") + " : " + m_ReportTitle };
                cumulativeheight += 1200f;
                // The loop runs once because there is one label string and one chart row in
                // m_ChartImages.
                for (int k = 0; k < 1; k++)
                {
                    // This label sits at a fixed height of 645 and does not follow the running
                    // height.
                    s.Fields.Add("Label" + k.ToString(), labelStrings[k], 0, 645, 9500, 260);
                    // The chart's top comes after 1200 and 260 are added. For example, 968 becomes
                    // 2428.
                    cumulativeheight += 260f;
                    f = new C1.C1Report.Field();
                    f.Name = string.Format("Chart{0}", k);
                    // The picture is not assigned here. The StartSection handler copies the chart
                    // image in when the section starts, and Stretch fits it to the size below.
                    f.PictureScale = C1.C1Report.PictureScaleEnum.Stretch;
                    f.MarginBottom = 43.2;
                    f.Location = new PointF(0.0f, cumulativeheight);
                    // This reads m_ChartImages[0,0], so RenderChartImage must have run first. The
                    // pixel size is scaled by 4.8, so a 2031-pixel-wide image gives a width of
                    // 9748.8.
                    f.Size = new SizeF(m_ChartImages[k, 0].Size.Width * 4.8f, m_ChartImages[k, 0].Size.Height * 4.8f);
                    s.Fields.Add(f);
                    // The out-of-range note shares the name "Label0" with the specification label,
                    // which is why the handler addresses both by index. The note stays hidden
                    // unless IsOutOfrange is set when rendering.
                    s.Fields.Add("Label" + k.ToString(), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_RPM_out_of_Range"), 0, 4600, 3000, 260);
                }
            }

            // category group header section following above chart group header section
            if (m_ShowGraph)
            {
                // Without the graph, s still refers to GroupHeader1, so the category header is
                // built in that section.
                s = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            }

            s.Height = 648;
            s.Visible = true;
            s.Repeat = false;
            // This is a thin white strip with a dark red border that runs slightly past both page
            // edges and marks the top of each category. It must stay field 0, because the handler
            // reapplies its border colour by that index.
            f = s.Fields.Add("whiteSpace", "", -5, -15, (int)ReportDocument.Layout.Width + 7, 43);
            f.BackColor = System.Windows.Media.Colors.White;
            f.BorderColor = System.Windows.Media.Colors.DarkRed;

            // detail section for summary data
            C1.C1Report.Section gs;
            ReportDocument.Font = Font14;
            gs = ReportDocument.Sections[SectionTypeEnum.Detail];
            gs.Height = 300;
            gs.Visible = true;

            idx = 0;
            // For example, a layout width of 10000 gives 7000, 1000, 1000 and 1000. The handler
            // later overrides these widths for each category.
            fieldWidths = new int[4] { (int)(0.7 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width) };
            headerAlign = new C1.C1Report.FieldAlignEnum[4] { FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom };

            Rectangle fr = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            // loop the columns and use them as heading - fields on group header section
            foreach (DataColumn dc in ds.Table.Columns)
            {
                // Category is skipped because it is shown through the group header, not as a
                // column.
                if (string.CompareOrdinal(dc.ColumnName, "Category") != 0)
                {
                    string labelText;
                    if (string.CompareOrdinal(dc.ColumnName, "Description") == 0)
                    {
                        // The Description caption text "Category" is marked as calculated, so
                        // C1Report evaluates it as an expression and prints the current category
                        // value. The other captions are empty.
                        labelText = "Category";
                        hasChart = true;
                    }
                    else
                    {
                        labelText = string.Empty;
                        hasChart = false;
                    }

                    fr.Y = GROUP_HEADER_HALF_HEIGHT;
                    // The caption fills the lower part of the group header, below
                    // GROUP_HEADER_HALF_HEIGHT.
                    fr.Height = (int)s.Height - GROUP_HEADER_HALF_HEIGHT;
                    fr.Width = fieldWidths[idx];
                    ReportDocument.Font = Font14;
                    f = s.Fields.Add(dc.ColumnName + "Hdr", labelText, fr);
                    f.Calculated = hasChart;
                    f.ForeColor = System.Windows.Media.Colors.DarkRed;
                    f.BorderColor = System.Windows.Media.Colors.DarkRed;
                    f.Font.Bold = true;
                    f.Font.Underline = true;
                    f.Align = C1.C1Report.FieldAlignEnum.LeftMiddle;

                    // The detail field reuses the caption's x position and width, so each data
                    // column lines up under its caption.
                    fr.Y = 0;
                    fr.Height = (int)gs.Height;
                    fr.Width = fieldWidths[idx];

                    ReportDocument.Font = Font11;

                    // bind data
                    string fieldName = string.Format("fld{0}", idx++);
                    // Fields fld0 to fld3 bind to Description, Value1, Value2 and Value3 in column
                    // order. The handler relies on these indices.
                    f = gs.Fields.Add(fieldName, "[" + dc.ColumnName + "]", fr);
                    f.Calculated = true;
                    f.WordWrap = true;
                    f.CanShrink = true;
                    f.CanGrow = true;
                    // idx has already been incremented for the field name, so idx - 1 is the
                    // current column.
                    f.Align = headerAlign[idx - 1];
                    f.MarginBottom = 43;

                    // Both rectangles move right by the column width. For example, with widths
                    // 7000, 1000, 1000 and 1000 the columns start at 0, 7000, 8000 and 9000.
                    fr.Offset(fr.Width, 0);
                }
            }

            // The handler must be attached before Render, because the chart picture and the
            // per-category styling are applied only as sections start during rendering.
            ReportDocument.StartSection += new C1.C1Report.ReportEventHandler(ReportDocument_StartSection);
            ReportDocument.Render();
        }

        /// <summary>
        /// The report document_start section
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The report event arguments </param>
        private void ReportDocument_StartSection(object sender, C1.C1Report.ReportEventArgs e)
        {
            try
            {
                // handling for chart as it is in the midle of the layout
                C1.C1Report.SectionTypeEnum sectionType;
                // m_GraphShown limits this block to the first start of the chart group header, so
                // the chart image is assigned once.
                if (m_ShowGraph && !m_GraphShown && e.Section == SectionTypeEnum.GroupHeader1)
                {
                    // because there will be 3 fields set to display the chart so need this offset
                    // offset the chart and caption with the chart and caption start index
                    int o = this.m_FirstChartFieldIndex;

                    for (int idx = 0; idx < 1; idx++)
                    {
                        o++;

                        // set the value to each chart image row by row
                        C1.C1Report.Field fld = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[idx + o];
                        // m_GroupHeaderSectionCount is still 0 here, because the block runs only
                        // once. A missing image hides the picture field instead of printing it
                        // empty.
                        if (m_ChartImages[idx, m_GroupHeaderSectionCount] != null)
                        {
                            // The field gets its own Bitmap copy of the shared static image.
                            fld.Picture = new Bitmap(m_ChartImages[idx, m_GroupHeaderSectionCount]);
                        }
                        else
                        {
                            fld.Visible = false;
                        }

                        fld = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[idx + o + 1];
                        // The static flag is read at render time, so its value when the report is
                        // rendered decides whether the red note appears.
                        if (IsOutOfrange)
                        {
                            fld.Font.Bold = true;
                            fld.ForeColor = System.Windows.Media.Colors.Red;
                            fld.Visible = true;
                        }
                        else
                        {
                            fld.Visible = false;
                        }

                        // Index o-1 is the specification label recorded in m_FirstChartFieldIndex.
                        fld = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[idx + o - 1];

                        // label for descriptive text
                        if (fld != null)
                        {
                            fld.Font.Bold = true;
                            fld.Font = Font12;
                            fld.Visible = true;
                            // Text longer than 75 characters gets about twice the height, leaving
                            // room for the wrapped second line.
                            if (fld.Text.Length > 75)
                            {
                                fld.Height = 560;
                            }
                            else
                            {
                                fld.Height = 270;
                            }

                            fld.WordWrap = true;
                        }
                    }

                    this.m_GraphShown = true;
                    this.m_GroupHeaderSectionCount++;
                }

                // The category header is GroupHeader2 when the chart group exists and GroupHeader1
                // otherwise, matching the layout built in CreateReport.
                if (this.m_ShowGraph)
                {
                    sectionType = SectionTypeEnum.GroupHeader2;
                }
                else
                {
                    sectionType = SectionTypeEnum.GroupHeader1;
                }

                // main group header section
                if (e.Section == sectionType)
                {
                    // This counts category groups as they start: 1 is profile, 2 is input, 3 is
                    // output, 4 is assessment and 5 is disclaimer. The detail branches below key
                    // their layout on it.
                    m_HeaderCount++;
                    ReportDocument.Sections[sectionType].Visible = true;
                    ReportDocument.Sections[sectionType].Fields[0].BorderColor = System.Windows.Media.Colors.DarkRed;
                }

                if (e.Section == SectionTypeEnum.Detail)
                {
                    // Count 3 is the output category, which uses all four columns.
                    if (m_HeaderCount == 3)
                    {
                        // The first detail row of this category is the caption row from
                        // CreateSummaryDataSource. It is drawn dark red and bold, and every later
                        // row switches back to black and normal weight.
                        if (isHeading)
                        {
                            ReportDocument.Sections.Detail.Fields[1].ForeColor = System.Windows.Media.Colors.DarkRed;
                            ReportDocument.Sections.Detail.Fields[2].ForeColor = System.Windows.Media.Colors.DarkRed;
                            ReportDocument.Sections.Detail.Fields[3].ForeColor = System.Windows.Media.Colors.DarkRed;
                            ReportDocument.Sections.Detail.Fields[1].Font.Bold = true;
                            ReportDocument.Sections.Detail.Fields[2].Font.Bold = true;
                            ReportDocument.Sections.Detail.Fields[3].Font.Bold = true;
                            isHeading = false;
                        }
                        else
                        {
                            ReportDocument.Sections.Detail.Fields[1].ForeColor = System.Windows.Media.Colors.Black;
                            ReportDocument.Sections.Detail.Fields[2].ForeColor = System.Windows.Media.Colors.Black;
                            ReportDocument.Sections.Detail.Fields[3].ForeColor = System.Windows.Media.Colors.Black;
                            ReportDocument.Sections.Detail.Fields[1].Font.Bold = false;
                            ReportDocument.Sections.Detail.Fields[2].Font.Bold = false;
                            ReportDocument.Sections.Detail.Fields[3].Font.Bold = false;
                        }
                        // The four widths are set again for each row in this category. For
                        // example, with a layout width of 10000 they are 5200, 1900, 2000 and
                        // 2500.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.52;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.19;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.2;
                        ReportDocument.Sections.Detail.Fields[3].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = false;

                        // Each column starts where the previous one ends, so with the widths above
                        // the fields start at 5200, 7100 and 9100, all at the first field's y
                        // position.
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[3].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width + (int)ReportDocument.Sections.Detail.Fields[2].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                    else if (m_HeaderCount >= 4)
                    {
                        // The assessment and disclaimer categories put nearly all text in
                        // Description, at 95 percent of the page, and leave 5 percent for the next
                        // field.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.95;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.05;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;

                        // Count 4 is the assessment text, shown upright. The disclaimer rows that
                        // follow are italic.
                        if (m_HeaderCount == 4)
                        {
                            ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].BorderColor = System.Windows.Media.Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                        }
                        else
                        {
                            ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].BorderColor = System.Windows.Media.Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].Font.Italic = true;
                        }
                    }
                    else if (m_HeaderCount < 3)
                    {
                        // The profile and input categories show a single-line label and value side
                        // by side, each 60 percent wide.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.6;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = false;

                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.6;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = false;

                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else if (e.Section == SectionTypeEnum.GroupFooter1 && ReportDocument.Sections.Detail.Fields[0].Value.Equals(Torlalor.LorvoRix.Common.ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "GearingReportDisclaimer_7")))
                {
                    ReportDocument.Sections.Detail.Fields[0].Font.Bold = true;
                    ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                }
            }
            catch (Exception ex)
            {

                // The exception is logged at severe level and written to file without being
                // rethrown, so rendering carries on with the section as it stands.
                Common.Logging.LoggingManager.Logger.Log(LoggingLevels.SEVERE, ex);
                Common.Logging.LoggingManager.Logger.WriteLogToFile();
            }
        }

        #endregion
    }
}
