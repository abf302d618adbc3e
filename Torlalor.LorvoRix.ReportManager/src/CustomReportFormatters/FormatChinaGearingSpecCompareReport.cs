/*
 * Builds a C1Report that compares two gearing specifications side by side, optionally with two
 * chart images above the table. FormatChart turns a WPF chart into a System.Drawing Image and
 * stores it in the static m_ChartImages array. CreateReport reads that array to size the picture
 * fields, and the StartSection handler reads it again to fill them while rendering. CreateReport
 * also fills a four-column DataView (Category, Description, Value1, Value2) from the two
 * ListViewModel instances, groups it by category, lays out the group headers and three detail
 * fields, and renders. During rendering, ReportDocument_StartSection counts category headers in
 * m_HeaderCount and resizes and recolors the detail fields for each category, so chart images and
 * IsOutOfrange must be set before FormatAsGearingCompareReport is called.
 */
using C1.C1Report;
using C1.WPF.C1Chart;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Drawing.Point;

namespace Torlalor.LorvoRix.ReportManager.CustomReportFormatters
{
    /// <summary>
    /// Uses ReportDocument, Title, the fonts and the layout constants DEFAULT_WIDTH,
    /// FONT_HEIGHT_12PT and GROUP_HEADER_HALF_HEIGHT from BaseReportTemplate. m_GraphShown,
    /// m_HeaderCount and m_GroupHeaderSectionCount start from zero only on a new instance, because
    /// CreateReport resets isHeading but none of these.
    /// </summary>
    public class FormatChinaGearingSpecCompareReport : BaseReportTemplate
    {
        #region Fields

        /// <summary>
        /// Supplies the Value1 column. CreateSummaryDataSource dereferences it with no null check,
        /// so it must be set through the four-argument constructor before the report is created.
        /// </summary>
        private ListViewModel m_ListViewModel;
        /// <summary>
        /// Supplies the Value2 column, with the same requirement as m_ListViewModel.
        /// </summary>
        private ListViewModel m_ListViewModel1;

        /// <summary>
        /// When true, CreateReport adds the outer chart group with its chart, label and warning
        /// fields. FormatAsGearingCompareReport overwrites it with its argument.
        /// </summary>
        private bool m_ShowGraph = true;
        /// <summary>
        /// Becomes true once the handler has filled the chart pictures, so any later start of
        /// GroupHeader1 skips that work.
        /// </summary>
        private bool m_GraphShown;

        /// <summary>
        /// Position in the GroupHeader1 field collection where the lower chart block begins. The
        /// handler adds 1 to it to find the lower chart, and uses the neighbouring indexes for its
        /// warning and label fields.
        /// </summary>
        private int m_FirstChartFieldIndex;
        /// <summary>
        /// Column index into m_ChartImages for the lower chart. On the only pass that fills
        /// pictures it is 0; it is incremented after that pass.
        /// </summary>
        private int m_GroupHeaderSectionCount;
        /// <summary>
        /// Number of category group headers started so far. The Detail branch of the handler picks
        /// field widths and colors from it.
        /// </summary>
        private int m_HeaderCount;
        /// <summary>
        /// The section type whose starts are counted in m_HeaderCount: GroupHeader2 when charts are
        /// shown, GroupHeader1 otherwise.
        /// </summary>
        private SectionTypeEnum m_sectionType;
        // Constants
        private const string m_RTFConstant = "";
        /// <summary>
        /// Shared by every instance: row 0 holds the chart images. RenderChartImage writes column 0
        /// and the handler reads column 1 as the second image. A null entry leaves its chart field
        /// out or hidden.
        /// </summary>
        public static Image[,] m_ChartImages = new Image[1, 2];

        public static C1Chart m_chart;
        /// <summary>
        /// Heads the Value1 column and labels the lower chart.
        /// </summary>
        private string m_SpeTitle1 = string.Empty;
        /// <summary>
        /// Heads the Value2 column and labels the upper chart.
        /// </summary>
        private string m_SpeTitle2 = string.Empty;
        #endregion
        /// <summary>
        /// Leaves both list view models null, so CreateSummaryDataSource would throw on an instance
        /// built this way.
        /// </summary>
        public FormatChinaGearingSpecCompareReport()
        {
        }
        /// <summary>
        /// The first view model and title fill the Value1 column; the second view model and title
        /// fill the Value2 column.
        /// </summary>
        public FormatChinaGearingSpecCompareReport(ListViewModel ViewList, ListViewModel ViewList1, string specTitle1, string speTitle2)
        {
            this.m_ListViewModel = ViewList;
            this.m_SpeTitle1 = specTitle1;
            this.m_SpeTitle2 = speTitle2;
            this.m_ListViewModel1 = ViewList1;
        }

        /// <summary>
        /// Formats the gearing compare report.
        /// </summary>
        /// <param name="showGraph">Whether the charts are shown.</param>
        public void FormatAsGearingCompareReport(bool showGraph)
        {
            // Title is set first because GenerateHeader, called from CreateReport, copies it into
            // the title field.
            Title = CommonViewModel.GetLocalizedContent("Report_Vehicle_Gearing_CompareSpec_Report");
            m_ShowGraph = showGraph;

            // Chart images must already be in m_ChartImages at this point, since CreateReport
            // sizes the chart fields from them.
            CreateReport();
        }
        /// <summary>
        /// Renders the chart image saves it for the report.
        /// </summary>
        /// <param name="chart">The chart.</param>
        public void RenderChartImage(C1Chart chart)
        {
            // Only column 0 is written here. The second chart image is whatever m_ChartImages[0,
            // 1] holds.
            m_ChartImages[0, 0] = FormatChart(chart);
        }

        /// <summary>
        /// Format the chart.
        /// </summary>
        /// <param name="o">The chart.</param>
        /// <returns>a rendered image of the chart.</returns>
        public Image FormatChart(C1Chart o)
        {
            // The width is fixed at 650 device-independent units and the height is the chart's
            // current ActualHeight, so the chart should already be laid out.
            Rect rect = new Rect(0, 0, 650, (o as FrameworkElement).ActualHeight);
            double dpiX = 300;
            double dpiY = 300;
            RenderTargetBitmap bitmap;

            try
            {
                // Converts 96-per-inch units to 300 dpi pixels: 650 × 300 / 96 = 2031.25, which
                // truncates to 2031 pixels wide.
                bitmap = new RenderTargetBitmap((int)(rect.Width * dpiX / 96), (int)(rect.Height * dpiY / 96), dpiX, dpiY, PixelFormats.Pbgra32);
            }
            catch
            {
                // If creating the bitmap at the chart's size throws, a 100 by 100 unit square is
                // used instead: 100 × 300 / 96 = 312 pixels a side, still at 300 dpi.
                bitmap = new RenderTargetBitmap((int)(100 * dpiX / 96), (int)(100 * dpiY / 96), dpiX, dpiY, PixelFormats.Pbgra32);
            }

            // Painting the chart through a VisualBrush into a new visual draws it into a rectangle
            // that starts at 0,0, whatever the chart's position is inside its parent.
            DrawingVisual dv = new DrawingVisual();

            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush brush = new VisualBrush(o);
                // With a null pen, the brush fills the whole bitmap area, so the chart is drawn
                // across the full 650-unit width.
                dc.DrawRectangle(brush, null, new Rect(new System.Windows.Point(), rect.Size));
            }

            bitmap.Render(dv);

            // Encoding to PNG and decoding again turns the WPF bitmap into a System.Drawing Image,
            // the type that m_ChartImages holds and that the report's picture fields take.
            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(bitmap));
            // The stream is not disposed, because an Image created by Image.FromStream keeps
            // reading from its stream while the image is in use.
            MemoryStream stream = new MemoryStream();
            pngEncoder.Save(stream);
            // Saving leaves the position at the end of the PNG data, so the stream is rewound
            // before FromStream reads it.
            stream.Seek(0, SeekOrigin.Begin);
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Generates the header.
        /// </summary>
        public override void GenerateHeader(string date)
        {
            // Layout units are twips (1440 per inch). The title starts 2520 twips (1.75 inches)
            // from the left and fills the remaining page width.
            int width = ((int)ReportDocument.Layout.Width) - 2520;

            // Setup the header first.
            Section section = ReportDocument.Sections[SectionTypeEnum.Header];
            // 720 twips is half an inch.
            section.Height = 720;
            section.Visible = true;
            section.BackColor = Colors.White;
            // The report font is the default for fields added next, so it is raised to Font20 for
            // the title and set back to Font12 afterwards.
            ReportDocument.Font = Font20;

            // Add the title.
            Field field = section.Fields.Add("FldTitle", Title, 2520d, 0d, width, 490d);
            // Left-top alignment keeps the 20-point title at the top of its 490-twip-high box.
            field.Align = FieldAlignEnum.LeftTop;
            field.ForeColor = Colors.Black;

            ReportDocument.Font = Font12;
        }

        /// <summary>
        /// Turn the Specification List into a DataView.
        /// </summary>
        /// <returns>DataView</returns>
        private DataView CreateSummaryDataSource()
        {
            // Column order matters: CreateReport skips Category and builds detail fields fld0,
            // fld1 and fld2 from Description, Value1 and Value2, in that order.
            DataTable dataTable = new DataTable("ChinaGearingSummaryDataTable");

            dataTable.Columns.Add("Category", typeof(string));
            dataTable.Columns.Add("Description", typeof(string));
            dataTable.Columns.Add("Value1", typeof(string));
            dataTable.Columns.Add("Value2", typeof(string));
            // Holds the localized name of the current block. Every row of a block repeats it, so
            // CategoryGroup gathers those consecutive rows into one group.
            string curentResource = string.Empty;

            // Heading row with an empty category, so it forms the first category group on its own.
            // Its value cells are the two spec titles, so the columns read like a header.
            dataTable.Rows.Add("", CommonViewModel.GetLocalizedContent("UIGear_FrontTitleGearingSpec"), m_SpeTitle1 ?? string.Empty, m_SpeTitle2 ?? string.Empty);

            // Vehicle profile block of ten rows, each pairing a localized question text with the
            // display text from each profile.
            curentResource = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Vehicle_Profile");
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_ApplicationQuestion_China") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Display ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Display ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_Emission") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.Emission.Display ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.Emission.Display ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_EngLblEngineGauge") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.UserGauge.Display ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.UserGauge.Display ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_CabStyleQuestion_China") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.CabStyle.Display ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.ApplicationModel.CabStyle.Display ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_TopographyQuestion") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.Topography.Display ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.ApplicationModel.Topography.Display ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_RoadSurfaceQuestion") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Display ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Display ?? string.Empty);
            // A number is joined to its unit as text, so 60 becomes "60 %". A null part becomes
            // empty text, so these cells are never null.
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_PercetCityHighwayQuestion") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.PercentCityHw + " %",
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.PercentCityHw + " %");
            // Speed and weight rows append each profile's own unit after a space, so the two
            // columns can show different units.
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_EngLblCruiseSpeed_China") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.CruiseSpeed + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.VehicleSpeedUnit,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.CruiseSpeed + " " + m_ListViewModel1.GeraingProfilevm.GearingProfile.VehicleSpeedUnit);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_EngLblMaximumVehicleSpeed") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.MaximumVehicleSpeed + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.VehicleSpeedUnit,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.MaximumVehicleSpeed + " " + m_ListViewModel1.GeraingProfilevm.GearingProfile.VehicleSpeedUnit);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_EngLblGVW_China") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.MaxWeight + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.WeightUnit,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.MaxWeight + " " + m_ListViewModel1.GeraingProfilevm.GearingProfile.WeightUnit);

            // Add a row that will span the document.
            dataTable.Rows.Add(curentResource, "", "");

            // Gearing input block of six rows. Each value joins a number with its unit or info
            // text.
            curentResource = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Input");
            dataTable.Rows.Add(curentResource,
                CommonViewModel.GetLocalizedContent("Profile_EngLblModelName") ?? string.Empty,
                m_ListViewModel.GeraingProfilevm.GearingProfile.Engine.Display ?? string.Empty,
                m_ListViewModel1.GeraingProfilevm.GearingProfile.Engine.Display ?? string.Empty);
            // The ?? applies to the whole concatenation, which is never null, so a null unit only
            // adds nothing after the space.
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_HoursePower") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.HP + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.HPUnit ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.HP + " " + m_ListViewModel1.GeraingProfilevm.GearingProfile.HPUnit ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Profile_MaxPeakTorque") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.Torque + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.TorqueUnit ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.Torque + " " + m_ListViewModel1.GeraingProfilevm.GearingProfile.TorqueUnit ?? string.Empty);
            // Rendered as "ratio, info" for each specification, and the axle row below uses the
            // same form.
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_TopGear_Ratio") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.Transmission.TopGearRatio + ", " + m_ListViewModel.GeraingProfilevm.GearingProfile.Transmission.TransmissionInfo ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.Transmission.TopGearRatio + ", " + m_ListViewModel1.GeraingProfilevm.GearingProfile.Transmission.TransmissionInfo ?? string.Empty);
            // Joins the tire size value with the tire's info text, separated by a space.
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_Tire_Size") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.TireSize.Value + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.Tire.TireInfo ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.TireSize.Value + " " + m_ListViewModel1.GeraingProfilevm.GearingProfile.Tire.TireInfo ?? string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_Axle_Ratio") ?? string.Empty,
                 m_ListViewModel.GeraingProfilevm.GearingProfile.RearAxleRatio + ", " + m_ListViewModel.GeraingProfilevm.GearingProfile.AxleRatio.AxleInfo ?? string.Empty,
                 m_ListViewModel1.GeraingProfilevm.GearingProfile.RearAxleRatio + ", " + m_ListViewModel1.GeraingProfilevm.GearingProfile.AxleRatio.AxleInfo ?? string.Empty);

            // Add a row that will span the document.
            dataTable.Rows.Add(curentResource, "", "");

            // Gearing output block of six calculated values. Appending string.Empty turns each
            // into text, and a null becomes empty text.
            curentResource = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Output");
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_RPMINT") ?? string.Empty,
                 m_ListViewModel.GearingAssesment.RPMCalculated + string.Empty,
                 m_ListViewModel1.GearingAssesment.RPMCalculated + string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_GradeAtCruise") ?? string.Empty,
                 m_ListViewModel.GearingAssesment.GradeForCruiseCalculated + string.Empty,
                 m_ListViewModel1.GearingAssesment.GradeForCruiseCalculated + string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_GradeAtGearDown") ?? string.Empty,
                 m_ListViewModel.GearingAssesment.GradeForGearDownCalculated + string.Empty,
                 m_ListViewModel1.GearingAssesment.GradeForGearDownCalculated + string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_GradeAtFirstGear") ?? string.Empty,
                 m_ListViewModel.GearingAssesment.GradeForFirstGearCalculated + string.Empty,
                 m_ListViewModel1.GearingAssesment.GradeForFirstGearCalculated + string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_GradeAbilityForRoadORTopo") ?? string.Empty,
                 m_ListViewModel.GearingAssesment.GradeForRoadTerrainCalculated + string.Empty,
                 m_ListViewModel1.GearingAssesment.GradeForRoadTerrainCalculated + string.Empty);
            dataTable.Rows.Add(curentResource,
                 CommonViewModel.GetLocalizedContent("Gearing_Startability") ?? string.Empty,
                 m_ListViewModel.GearingAssesment.StartabilityCalculated + string.Empty,
                 m_ListViewModel1.GearingAssesment.StartabilityCalculated + string.Empty);
            // Spacer row that keeps the output category so it stays inside that group. Only three
            // values are given, so Value2 is left unset.
            dataTable.Rows.Add(curentResource, "", "");

            // Assessment block: a single row with an empty description, whose value cells hold the
            // two assessment texts.
            curentResource = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Assessment");
            dataTable.Rows.Add(curentResource, "",
                 m_ListViewModel.GearingAssesment.AssesMentText ?? string.Empty,
                 m_ListViewModel1.GearingAssesment.AssesMentText ?? string.Empty);

            // The view keeps insertion order. The NoSort groups rely on that order to keep each
            // block's rows together.
            return dataTable.DefaultView;
        }
        /// <summary>
        /// Stays true until the first detail row of the third category group has been styled as a
        /// heading. CreateReport sets it and the StartSection handler clears it.
        /// </summary>
        bool isHeading;
        /// <summary>
        /// Creates the report.
        /// </summary>
        private void CreateReport()
        {
            // Reset before every rendering so the heading style is applied once per report.
            isHeading = true;
            // Generate the header.
            string date = DateTime.Now.ToString("U", CultureInfo.CurrentCulture);
            this.GenerateHeader(date);

            // Built before the groups below, which refer to its column names.
            DataView dataView = this.CreateSummaryDataSource();

            ReportDocument.DataSource.Recordset = dataView;

            if (this.m_ShowGraph)
            {
                // Added first, so it becomes the outer group with GroupHeader1 as its header. The
                // charts in that header are filled only once, because the handler skips later
                // starts.
                ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            }

            // NoSort keeps data order, so consecutive rows with the same category form one group.
            // This is why each block's rows and its spacer row share a category.
            ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);

            // With the graph, GroupHeader1 is the header of the "ChartGroup" group and GroupHeader2 the header of the "CategoryGroup" group.
            Section groupHdr = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];

            if (this.m_ShowGraph)
            {
                // 7300.8 twips, about 5.07 inches, leaves room for the title, the heading and both
                // charts.
                groupHdr.Height = 7300.8;
                groupHdr.Visible = true;
                groupHdr.Repeat = false;

                // First copy in the 'title' Field. There's probably a better way, but this was quick & easy.
                foreach (Field f in ReportDocument.Sections.Header.Fields)
                {
                    // The copied fields come first in this section, and the fixed field indexes
                    // used by the handler depend on that.
                    groupHdr.Fields.Add(f);
                }

                // The 'title' field is shown in the group header instead of the 'Header' Section.
                ReportDocument.Sections.Header.Visible = false;

                // Running vertical offset in twips. The heading goes at 288 + 250 = 538. The upper
                // chart goes at 1488 + 260 = 1748, the empty heading at 1748, and the lower chart
                // at 3208 + 1500 = 4708.
                float vertPos = 288f;

                int fieldCount = 0;
                // fieldCount stays 0, so only the first entry, the full layout width, is ever
                // read.
                int[] widthArray = new int[] { (int)ReportDocument.Layout.Width, (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width), (int)(0.0 * ReportDocument.Layout.Width) };

                #region Header
                Rectangle rect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
                rect.Y = GROUP_HEADER_HALF_HEIGHT;

                ReportDocument.Font = Font14;
                // Created while Font14 is the report font, so the chart-section heading gets that
                // size before bold and underline are added.
                Field header = groupHdr.Fields.Add("Hdr", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Graph"), rect);
                header.Width = widthArray[fieldCount];
                header.Calculated = true;
                header.ForeColor = Colors.DarkRed;
                header.BackColor = Colors.White;
                header.Font.Bold = true;
                header.Font.Underline = true;
                header.Align = FieldAlignEnum.LeftTop;
                // Location overrides the rectangle's y, placing the heading 250 twips below the
                // starting offset.
                header.Location = new PointF(0f, vertPos + 250f);
                #endregion

                // Overwritten further down before rendering. The handler reads only the later
                // value.
                m_FirstChartFieldIndex = groupHdr.Fields.Count;
                ReportDocument.Font = Font10;

                #region Graph
                // The upper chart is labeled with the second spec title.
                string[] firstText = new string[]{
                                        CommonViewModel.GetLocalizedContent("UIGear_FrontTitleGearingSpec") + " : " +  m_SpeTitle2,
    };

                vertPos = vertPos + 1200;

                // Runs once, for row 0 of m_ChartImages.
                for (int i = 0; i < 1; i++)
                {
                    // Placed at a fixed y of 1200 twips, independent of vertPos.
                    groupHdr.Fields.Add("Label" + i.ToString(), firstText[i], 0, 1200, 9500, 300);
                    vertPos += 260f;
                    Field chartField = new Field();
                    chartField.Name = string.Format("Chart{0}", (i));
                    chartField.PictureScale = PictureScaleEnum.Stretch;
                    chartField.MarginBottom = 43.2;
                    chartField.Location = new PointF(0f, vertPos);
                    // The upper chart field is added only when image [0,0] exists. Without it,
                    // every later field moves up one index, and the fixed indexes in the handler
                    // then point at different fields.
                    if (m_ChartImages[i, 0] != null)
                    {
                        // At 300 dpi one pixel is 1440 / 300 = 4.8 twips, so the field matches the
                        // image's printed size. A 2031-pixel-wide image gives about 9749 twips,
                        // roughly 6.8 inches.
                        chartField.Size = new SizeF(m_ChartImages[i, 0].Size.Width * 4.8f, m_ChartImages[i, 0].Size.Height * 4.8f);
                        groupHdr.Fields.Add(chartField);
                    }

                    // Out-of-range warning text. The handler shows it in bold red when
                    // IsOutOfrange is set and hides it otherwise.
                    groupHdr.Fields.Add("Label" + i.ToString(), CommonViewModel.GetLocalizedContent("UIGear_China_Summary_RPM_out_of_Range"), 0, 4600, 3000, 260);
                }
                #endregion

                #region Header1
                Rectangle rect1 = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
                rect1.Y = GROUP_HEADER_HALF_HEIGHT;

                ReportDocument.Font = Font14;
                // An empty, centered heading placed at the current vertPos, between the two chart
                // blocks.
                Field header1 = groupHdr.Fields.Add("Hdr", "", rect1);
                header1.Width = widthArray[fieldCount];
                header1.Calculated = true;
                header1.ForeColor = Colors.DarkRed;
                header1.BackColor = Colors.White;
                header1.Font.Bold = true;
                header1.Font.Underline = true;
                header1.Align = FieldAlignEnum.CenterTop;
                header1.Location = new PointF(0f, vertPos);
                #endregion

                // Index of the lower chart's label. If the page header held only the title field,
                // the fields run title 0, heading 1, label 2, upper chart 3, warning 4, empty
                // heading 5, so this is 6.
                m_FirstChartFieldIndex = groupHdr.Fields.Count;
                ReportDocument.Font = Font10;

                #region Graph1
                // The lower chart is labeled with the first spec title.
                string[] firstText1 = new string[]{
                                        CommonViewModel.GetLocalizedContent("UIGear_FrontTitleGearingSpec") + " : " +  m_SpeTitle1,
    };

                vertPos = vertPos + 1200;

                for (int i = 0; i < 1; i++)
                {
                    // Placed at a fixed y of 4100 twips.
                    groupHdr.Fields.Add("Label" + i.ToString(), firstText1[i], 0, 4100, 9500, 300);
                    vertPos += 260f;
                    Field chartField = new Field();
                    chartField.Name = string.Format("Chart{0}", (i + 1));
                    chartField.PictureScale = PictureScaleEnum.Stretch;
                    chartField.MarginBottom = 43.2;
                    // Placed 1500 twips below the running offset, at 4708 twips in the trace
                    // above.
                    chartField.Location = new PointF(0f, vertPos + 1500f);
                    // The field's size falls back to image [0,0] when [0,1] is missing. Unlike the
                    // upper chart, this field is always added.
                    Image sizeImage = m_ChartImages[i, 1] ?? m_ChartImages[i, 0];
                    if (sizeImage != null)
                    {
                        chartField.Size = new SizeF(sizeImage.Size.Width * 4.8f, sizeImage.Size.Height * 4.8f);
                    }

                    groupHdr.Fields.Add(chartField);

                    // Warning label for the lower chart, shown or hidden by the handler together
                    // with the upper one.
                    groupHdr.Fields.Add("Label" + i.ToString(), CommonViewModel.GetLocalizedContent("UIGear_China_Summary_RPM_out_of_Range"), 0, 4600, 3000, 260);
                }
                #endregion

            }


            // Now, do the header...
            groupHdr = ReportDocument.Sections[this.m_ShowGraph ? SectionTypeEnum.GroupHeader2 : SectionTypeEnum.GroupHeader1];

            // 648 twips tall, holding the bordered bar and the column headings.
            groupHdr.Height = 648;
            groupHdr.Visible = true;
            groupHdr.Repeat = false;

            // Start with a drawn fat rectangle.
            Field rectangle = groupHdr.Fields.Add("whiteSpace", "", new Rectangle(-5, -15, (int)ReportDocument.Layout.Width + 7, 43));
            rectangle.BackColor = Colors.White;
            rectangle.BorderColor = Colors.DarkRed;

            ReportDocument.Font = Font14;

            // Now, load the data as groups.
            Section detail = ReportDocument.Sections[SectionTypeEnum.Detail];
            // 300 twips per row; CanGrow below lets wrapped text make a row taller.
            detail.Height = 300;
            detail.Visible = true;
            int fCount = 0;
            // Widths for Description, Value1 and Value2 are 70%, 10% and 10%. The handler replaces
            // them for each category.
            int[] wArray = new int[] { (int)(0.7 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] fAlign = new FieldAlignEnum[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };
            // r moves right by each field's width, so the fields start at 0, 0.7 and 0.8 of the
            // layout width.
            Rectangle r = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            foreach (DataColumn dc in dataView.Table.Columns)
            {
                if (string.CompareOrdinal(dc.ColumnName, "Category") == 0)
                {
                    // Skip this one.
                    continue;
                }

                string display;
                bool bCalc;
                if (string.CompareOrdinal(dc.ColumnName, "Description") == 0)
                {
                    // A calculated field with the expression "Category" shows the group's category
                    // name above the description column. The value column headings stay empty.
                    display = "Category";
                    bCalc = true;
                }
                else
                {
                    display = string.Empty;
                    bCalc = false;
                }

                r.Y = GROUP_HEADER_HALF_HEIGHT;
                // The heading fills the section from GROUP_HEADER_HALF_HEIGHT down to the bottom
                // of its 648 twips.
                r.Height = (int)groupHdr.Height - GROUP_HEADER_HALF_HEIGHT;

                r.Width = wArray[fCount];
                ReportDocument.Font = Font14;
                Field dataField = groupHdr.Fields.Add(dc.ColumnName + "Hdr", display, r);
                dataField.Calculated = bCalc;
                dataField.ForeColor = Colors.DarkRed;
                dataField.BorderColor = Colors.DarkRed;
                dataField.Font.Bold = true;
                dataField.Font.Underline = true;
                dataField.Align = FieldAlignEnum.CenterTop;

                // Move on the rectangle.
                r.Y = 0;
                // The same rectangle is reused for the detail field: moved to the top and given
                // the row height.
                r.Height = (int)detail.Height;
                r.Width = wArray[fCount];

                ReportDocument.Font = Font11;
                // Post-increment: the key uses the old index, so fld0, fld1 and fld2 follow
                // Description, Value1 and Value2, and fAlign[fCount - 1] below reads that same
                // index.
                string key1 = string.Format("fld{0}", fCount++);
                // The bracketed column name is an expression evaluated against the current record,
                // so each row shows its own value.
                Field dataField1 = detail.Fields.Add(key1, "[" + dc.ColumnName + "]", r);

                dataField1.Calculated = true;
                dataField1.WordWrap = true;
                dataField1.CanShrink = true;
                // CanGrow and CanShrink with word wrap let each row's height follow its wrapped
                // text.
                dataField1.CanGrow = true;
                dataField1.Align = fAlign[fCount - 1];
                dataField1.MarginBottom = 43;
                r.Offset(r.Width, 0);

            }

            // Subscribed just before Render so the handler can change fields as each section
            // starts.
            ReportDocument.StartSection += new ReportEventHandler(this.ReportDocument_StartSection);

            ReportDocument.Render();
        }


        /// <summary>
        /// Handles the start section event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        ///	The <see cref="C1.C1Report.ReportEventArgs"/> instance containing the event data.
        ///	</param>
        private void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            // Any exception, including an out-of-range field index, is logged and written to file,
            // and rendering continues without that section's changes.
            try
            {
                // Only the first start of GroupHeader1 with charts enabled fills the pictures;
                // m_GraphShown blocks later ones.
                if (this.m_ShowGraph && !this.m_GraphShown && e.Section == SectionTypeEnum.GroupHeader1)
                {
                    Section chartSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
                    int j = this.m_FirstChartFieldIndex;
                    for (int i = 0; i < 1; i++)
                    {
                        // j becomes m_FirstChartFieldIndex + 1. With the field order traced in
                        // CreateReport, the lower chart is field 7, its warning field 8 and its
                        // label field 6.
                        j++;

                        Field chartField = chartSection.Fields[i + j];

                        // On this single pass m_GroupHeaderSectionCount is 0, so the lower chart,
                        // labeled with the first spec title, gets image [0,0].
                        if (m_ChartImages[i, this.m_GroupHeaderSectionCount] != null)
                        {
                            // Each field gets its own Bitmap copy of the stored image.
                            chartField.Picture = new Bitmap(m_ChartImages[i, this.m_GroupHeaderSectionCount]);
                        }
                        else
                        {
                            chartField.Visible = false;
                        }

                        Field rangeField = chartSection.Fields[i + j + 1];

                        // The one static flag drives both warning fields.
                        if (IsOutOfrange)
                        {
                            rangeField.Font.Bold = true;
                            rangeField.ForeColor = Colors.Red;
                            rangeField.Visible = true;
                        }
                        else
                        {
                            rangeField.Visible = false;
                        }

                        Field titleField = chartSection.Fields[i + j - 1];

                        if (titleField != null)
                        {
                            titleField.Font.Bold = true;
                            titleField.Font = Font12;
                            titleField.Visible = true;
                            // Titles longer than 75 characters get 560 twips, room for a second
                            // wrapped line; shorter ones get 270.
                            if (titleField.Text.Length > 75)
                            {
                                titleField.Height = 560;
                            }
                            else
                            {
                                titleField.Height = 270;
                            }
                            titleField.WordWrap = true;
                        }
                    }

                    // Second chart.
                    for (int i = 0; i < 1; i++)
                    {
                        // Fixed index 3 is the upper chart in the traced order, with its warning
                        // at 4 and its label at 2. It gets image [0,1].
                        j = 3;
                        Field chartField = chartSection.Fields[i + j];

                        if (m_ChartImages[i, 1] != null)
                        {
                            chartField.Picture = new Bitmap(m_ChartImages[i, 1]);
                        }
                        else
                        {
                            chartField.Visible = false;
                        }

                        Field rangeField = chartSection.Fields[i + j + 1];

                        if (IsOutOfrange)
                        {
                            rangeField.Font.Bold = true;
                            rangeField.ForeColor = Colors.Red;
                            rangeField.Visible = true;
                        }
                        else
                        {
                            rangeField.Visible = false;
                        }

                        Field titleField = chartSection.Fields[i + j - 1];

                        if (titleField != null)
                        {
                            titleField.Font.Bold = true;
                            titleField.Font = Font12;
                            titleField.Visible = true;
                            if (titleField.Text.Length > 75)
                            {
                                titleField.Height = 560;
                            }
                            else
                            {
                                titleField.Height = 270;
                            }
                            titleField.WordWrap = true;
                        }
                    }

                    this.m_GraphShown = true;
                    // Advances the column index. The pass does not repeat, because m_GraphShown is
                    // now set.
                    this.m_GroupHeaderSectionCount++;
                }

                // Second header section (instead of first) is the one we need to change the border color on for compare spec report
                if (this.m_ShowGraph)
                {
                    m_sectionType = SectionTypeEnum.GroupHeader2;
                }
                else
                {
                    m_sectionType = SectionTypeEnum.GroupHeader1;
                }


                // Change the border color for the second part of the header
                if (e.Section == m_sectionType)
                {
                    // With distinct category names, the count runs 1 for the heading-row group, 2
                    // for vehicle profile, 3 for gearing input, 4 for gearing output and 5 for
                    // assessment.
                    m_HeaderCount++;
                    ReportDocument.Sections[m_sectionType].Visible = true;
                    // Fields[0] is the bordered bar added first in CreateReport.
                    ReportDocument.Sections[m_sectionType].Fields[0].BorderColor = Colors.DarkRed;
                }

                // The detail fields are the same objects for every row, so properties set here
                // stay in effect for following rows until they are changed again.
                if (e.Section == SectionTypeEnum.Detail)
                {
                    // The third category group uses 40%, 20% and 20% widths.
                    if (m_HeaderCount == 3)
                    {
                        // Only the first detail row of that group is drawn in dark red bold; every
                        // later row there is reset to black and regular.
                        if (isHeading)
                        {
                            ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.DarkRed;
                            ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.DarkRed;
                            ReportDocument.Sections.Detail.Fields[1].Font.Bold = true;
                            ReportDocument.Sections.Detail.Fields[2].Font.Bold = true;
                            isHeading = false;
                        }
                        else
                        {
                            ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                            ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                            ReportDocument.Sections.Detail.Fields[1].Font.Bold = false;
                            ReportDocument.Sections.Detail.Fields[2].Font.Bold = false;
                        }

                        // Field 1 starts where field 0 ends, and field 2 where field 1 ends.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.4;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.2;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.2;
                        // With a layout width of 10800 twips, field 0 is 4320 wide, so field 1
                        // starts at 4320 and field 2 at 4320 + 2160 = 6480.
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new Point((int)(ReportDocument.Sections.Detail.Fields[1].Location.X + ReportDocument.Sections.Detail.Fields[1].Width), (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                    else if (m_HeaderCount == 1)
                    {
                        // Groups 1, 2, 4 and 5 use 50%, 25% and 25%. With 10800 twips, field 1
                        // starts at 5400 and field 2 at 8100.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.5;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width, (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount == 2)
                    {
                        // Same layout as the first group, but the colors set for earlier rows are
                        // kept.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.5;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width, (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                    }
                    else if (m_HeaderCount == 4)
                    {
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.5;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width, (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount == 5)
                    {
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.5;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width, (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount > 5)
                    {
                        // headers and footers
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.95;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        // Field 0 takes 95% of the width and field 1 the remaining 5%, starting at
                        // field 0's right edge. Field 2 keeps its earlier settings.
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.05;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        if (m_HeaderCount == 4)
                        {
                            ReportDocument.Sections.Detail.Fields[0].BackColor = Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].BorderColor = Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                        }
                        else
                        {
                            ReportDocument.Sections.Detail.Fields[0].BackColor = Colors.White;
                            ReportDocument.Sections.Detail.Fields[0].BorderColor = Colors.White;
                            // Field 0 gets a white background and border and is set italic.
                            ReportDocument.Sections.Detail.Fields[0].Font.Italic = true;
                        }
                    }
                    else
                    {
                        // Before any category header has started (count 0), field 0 is 70% wide
                        // and field 1 is 40% wide, starting at field 0's right edge, with wrapping
                        // off.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.7;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = false;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.4;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = false;
                        ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else if (e.Section == SectionTypeEnum.GroupFooter1)
                {
                    // Compares detail field 0's current value with the disclaimer text from the
                    // report's resource file. If Value is null, Equals throws and the catch logs
                    // it.
                    if (ReportDocument.Sections.Detail.Fields[0].Value.Equals(Torlalor.LorvoRix.Common.ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, @"GearingReportDisclaimer_7")))
                    {
                        // Set the disclaimer font bold.
                        ReportDocument.Sections.Detail.Fields[0].Font.Bold = true;
                        ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                    }
                }
            }
            catch (Exception exp)
            {
                // The error is logged, then the log is written out to file.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, exp);
                LoggingManager.Logger.WriteLogToFile();
            }

        }

        /// <summary>
        /// Evaluates whether Graph points are out of Range
        /// </summary>
        public static bool IsOutOfrange = false;

    }
}
