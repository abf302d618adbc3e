/*
 * Builds a C1Report that sets two gearing specs side by side. A four-column table (category,
 * description, value for spec one, value for spec two) is filled from two view models, bound as
 * the report's record source, grouped by category and rendered, with optional chart pictures in a
 * group header above the table. FormatAsCompareReport is the entry point: it sets the title and
 * chart flags, then CreateReport writes the header, picks a data source, lays out header and
 * detail fields from the table's columns, hooks ReportDocument_StartSection and renders. That
 * handler runs during rendering: it places chart pictures from the static m_ChartImages array,
 * which FormatChart and RenderChartImage fill from a WPF chart, and it sets detail column widths
 * for each category. ExportGearingReport writes the report to PDF, RTF or text.
 */
using C1.C1Report;
using C1.WPF.C1Chart;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
// Directive to improve the readability
// 
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Torlalor.LorvoRix.ReportManager
{
    #region Namespace Reference
    using System;
    using System.Windows;
    using Torlalor.LorvoRix.Common.Logging;
    using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
    using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
    using Torlalor.LorvoRix.ReportManager.Properties;
    using MultilingualFramework.ViewModels;
    #endregion Namespace Reference

    /// <summary>
    /// Formats the vehicle gearing spec compare report.
    /// </summary>
    public class FormatGearingSpecCompareReport : BaseReportTemplate
    {
        /// <summary>
        /// Row 0 of this static array holds one picture per spec, in column 0 and column 1. Being
        /// static, it is shared by every instance and keeps its pictures between reports until they
        /// are overwritten. CreateReport adds a picture field only for a non-null slot, and
        /// ReportDocument_StartSection copies the slots into those fields during rendering.
        /// </summary>
        public static System.Drawing.Image[,] m_ChartImages = new System.Drawing.Image[1, 2];
        /// <summary>
        /// Counts category group headers as rendering reaches them. ReportDocument_StartSection
        /// increments it, twice when the recommendations slot is skipped, and uses the value to
        /// pick column widths for the detail rows that follow.
        /// </summary>
        private int m_HeaderCount;

        private List<string> m_FormatParametrs = new List<string>();

        private GearingProfile m_Profile;

        private GearingCalculator m_Calculator;

        private ObservableCollection<QuestionInfo> m_InPuts;

        private ObservableCollection<AnswerInfo> m_OutPut;

        private string m_AssessMent = string.Empty;

        /// <summary>
        /// Recommendations for the first spec, written into Value1 rows; m_Recommendation2 fills
        /// Value2 of the same rows. When both are null or empty, StartSection moves m_HeaderCount
        /// past 3 so that later categories keep their layouts.
        /// </summary>
        private List<RecommendationTextStruct> m_Recommendation;

        private List<RecommendationTextStruct> m_Recommendation2;

        private string m_SmartMsg = string.Empty;

        private List<string> RTFtext = new List<string>();
        /// <summary>
        /// Index of the title label that follows the chart header text in the chart group header,
        /// recorded as the field count right after that header is added. StartSection adds one to
        /// reach the picture and reads the next field as the RPM label.
        /// </summary>
        private int m_FirstChartFieldIndex;
        /// <summary>
        /// Column of m_ChartImages used by the first loop in StartSection. It starts at 0 and is
        /// incremented once, after the pictures are assigned.
        /// </summary>
        private int m_GroupHeaderSectionCount;
        private const string m_RTFConstant = "";
        private string m_Recommendations = string.Empty;

        private string m_ReportTitle;
        private string m_ReportTitle2;
        /// <summary>
        /// Set by the version constructor for versions below 5.4 or starting with 5.4.0. It adds a
        /// red version line to the header and switches CreateReport to
        /// CreateSummaryDataSourceForOlderSpecThan5_4_1.
        /// </summary>
        private bool m_OlderSpecVersionThan_5_4_1;
        private string m_OlderSpecVersion = string.Empty;
        private AssessmentColorCode m_ColorCode;
        public static C1Chart m_chart;

        /// <summary>
        /// m_ShowGraph1 and m_ShowGraph2 come from FormatAsCompareReport and control the chart
        /// blocks for spec one and spec two. m_ShowGraph is set when either is true and decides
        /// whether a chart group is added in front of the category group.
        /// </summary>
        private bool m_ShowGraph;
        private bool m_ShowGraph1;
        private bool m_ShowGraph2;
        /// <summary>
        /// Section type of the category group header: GroupHeader2 when a chart group exists ahead
        /// of it, otherwise GroupHeader1.
        /// </summary>
        private SectionTypeEnum m_sectionType;
        /// <summary>
        /// Static flag read during rendering. When it is true, the RPM label under each chart is
        /// shown in bold red; otherwise that label is hidden. It is shared by all instances and is
        /// not set in this class.
        /// </summary>
        public static bool IsOutOfrange = false;
        /// <summary>
        /// Guards the picture assignment in StartSection so that it runs only on the first chart
        /// group header.
        /// </summary>
        private bool m_GraphShown;
        private USListViewModel mViewList;
        private USListViewModel mViewList2;


        /// <summary>
        /// Profile view model of the first spec, reached through ViewList. It throws when mViewList
        /// is null, so the data source needs an instance built with view lists. ViewGearing2 does
        /// the same through ViewList2.
        /// </summary>
        public USGearingProfileViewModel ViewGearing
        {
            get
            {
                return ViewList.GeraingProfilevm;
            }
        }

        public USGearingProfileViewModel ViewGearing2
        {
            get
            {
                return ViewList2.GeraingProfilevm;
            }
        }

        public USListViewModel ViewList
        {
            get
            {
                return mViewList;
            }
        }

        public USListViewModel ViewList2
        {
            get
            {
                return mViewList2;
            }
        }

        #region Constructor
  
        /// <summary>
        /// Keeps the profile, calculator, inputs, outputs, assessment and colour code. The title is
        /// kept only in one case below, so m_ReportTitle may stay null. No view lists are set here,
        /// so CreateSummaryDataSource cannot run on an instance made this way.
        /// </summary>
        public FormatGearingSpecCompareReport(GearingProfile profile, GearingCalculator calculator, string specTitle,
            List<RecommendationTextStruct> recommendations, ObservableCollection<QuestionInfo> inputs, ObservableCollection<AnswerInfo> outputs, string assessMent, AssessmentColorCode colorCode, string smartMsg)
        {
            m_Calculator = calculator;
            m_Profile = profile;
            m_InPuts = inputs;
            m_OutPut = outputs;
            m_AssessMent = assessMent;
            // smartMsg must not be null: null passes this test, becomes m_SmartMsg, and the
            // Contains call below then throws. An empty string leaves m_SmartMsg empty.
            if (smartMsg != "")
            {
                m_SmartMsg = smartMsg;
            }

            // specTitle is stored only when the message contains this fixed phrase, using an
            // ordinal, case-sensitive match. Otherwise m_ReportTitle stays null.
            if (m_SmartMsg.Contains("SmartAdvantage Powertrain by Torlalor & Eaton which could enable optimum Fuel Economy"))
            {
                m_ReportTitle = specTitle;
            }

            // An empty list is not stored, so m_Recommendation stays null; the rest of the class
            // treats null and empty alike.
            if ((recommendations != null) && (recommendations.Count > 0))
            {
                m_Recommendation = recommendations;
            }

            m_ColorCode = colorCode;
        }

        /// <summary>
        /// Same as the first constructor, plus a spec version check that can mark the report as
        /// made from an older spec.
        /// </summary>
        public FormatGearingSpecCompareReport(GearingProfile profile, GearingCalculator calculator, string specTitle, string OlderSpecVersion,
            List<RecommendationTextStruct> recommendations, ObservableCollection<QuestionInfo> inputs, ObservableCollection<AnswerInfo> outputs, string assessMent, AssessmentColorCode colorCode, string smartMsg)
        {
            m_Calculator = calculator;
            m_Profile = profile;
            m_InPuts = inputs;
            m_OutPut = outputs;
            m_AssessMent = assessMent;
            if (smartMsg != "")
            {
                m_SmartMsg = smartMsg;
            }

            if (m_SmartMsg.Contains("SmartAdvantage Powertrain by Torlalor & Eaton which could enable optimum Fuel Economy"))
            {
                m_ReportTitle = specTitle;
            }

            // OlderSpecVersion needs at least three characters, and five when the first test is
            // false. Example: "5.3.2" parses "5.3" as 5.3, which is below 5.4, so the result is
            // true. "5.4.0" parses as 5.4, which is not below 5.4, but its first five characters
            // match, so it is true. "5.4.1" is false on both tests. The invariant culture keeps
            // '.' as the decimal point in any locale.
            if (double.Parse(OlderSpecVersion.Substring(0, 3), CultureInfo.InvariantCulture) < 5.4 || OlderSpecVersion.Substring(0, 5) == "5.4.0")
            {
                m_OlderSpecVersionThan_5_4_1 = true;
                m_OlderSpecVersion = OlderSpecVersion;
            }

            m_ColorCode = colorCode;


        }

        /// <summary>
        /// Single-spec setup: stores the first view list, title and recommendations only; ViewList2
        /// stays null.
        /// </summary>
        public FormatGearingSpecCompareReport(USListViewModel ViewList, string specTitle, List<RecommendationTextStruct> recommendation)
        {
            mViewList = ViewList;
            m_ReportTitle = specTitle;
            m_Recommendation = recommendation;
        }

        /// <summary>
        /// Compare setup. The first view list, title and recommendations feed Value1 and the spec
        /// one chart title; the second set feeds Value2 and the spec two chart title.
        /// CreateSummaryDataSource reads both view lists, so this overload supplies everything it
        /// needs.
        /// </summary>
        public FormatGearingSpecCompareReport(USListViewModel ViewList1, USListViewModel ViewList2, string specTitle1, string specTitle2, List<RecommendationTextStruct> recommendation1, List<RecommendationTextStruct> recommendation2)
        {
            mViewList = ViewList1;
            m_ReportTitle = specTitle1;
            m_Recommendation = recommendation1;

            mViewList2 = ViewList2;
            m_ReportTitle2 = specTitle2;
            m_Recommendation2 = recommendation2;
        }

        /// <summary>
        /// Leaves every field at its default. FormatChart and RenderChartImage need no other state.
        /// </summary>
        public FormatGearingSpecCompareReport()
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Entry point: sets the localized title that GenerateHeader prints, records which charts
        /// to show, then builds and renders the report. With both flags false, no chart group is
        /// made and the categories use GroupHeader1.
        /// </summary>
        public void FormatAsCompareReport(bool showGraph, bool showGraph2)
        {
            Title = CommonViewModel.GetLocalizedContent("Report_Vehicle_Gearing_CompareSpec_Report");
            m_ShowGraph1 = showGraph;
            m_ShowGraph2 = showGraph2;
            CreateReport();
        }

        /// <summary>
        /// Fills only column 0 of the static array. Call it before FormatAsCompareReport, because
        /// CreateReport adds a picture field only for slots that are already filled.
        /// </summary>
        public void RenderChartImage(C1Chart chart)
        {
            m_ChartImages[0, 0] = FormatChart(chart);
        }

        /// <summary>
        /// Renders a WPF chart to a PNG and loads it as a System.Drawing.Image for C1Report. The
        /// width is fixed at 650 device-independent units and the height is the chart's
        /// ActualHeight, so the chart must already be laid out; only that area of it is captured.
        /// </summary>
        public System.Drawing.Image FormatChart(C1Chart o)
        {
            // Create a rectangle to define the size of the image.
            System.Windows.Rect renderRect = new System.Windows.Rect(0, 0, 650, o.ActualHeight);

            // Create a render bitmap with specified resolution
            double dpiX = 300; // set the dpi as you wish
            double dpiY = 300; // set the dpi as you wish
            RenderTargetBitmap rtb;
            try
            {
                // WPF units are 1/96 inch, so pixels equal units × 300 / 96. Example: a width of
                // 650 gives 2031 pixels (2031.25 truncated), and an ActualHeight of 400 gives 1250
                // pixels.
                rtb = new RenderTargetBitmap((int)(renderRect.Width * dpiX / 96), (int)(renderRect.Height * dpiY / 96), dpiX, dpiY, System.Windows.Media.PixelFormats.Pbgra32);
            }
            catch
            {
                // If the bitmap cannot be created at that size, a 100 × 100 unit bitmap (312 × 312
                // pixels) is used instead. The chart is still drawn at its full rectangle, so only
                // its top-left part lands in the smaller bitmap.
                rtb = new RenderTargetBitmap((int)(100 * dpiX / 96), (int)(100 * dpiY / 96), dpiX, dpiY, System.Windows.Media.PixelFormats.Pbgra32);
            }

            System.Windows.Media.DrawingVisual dv = new System.Windows.Media.DrawingVisual();
            using (System.Windows.Media.DrawingContext c = dv.RenderOpen())
            {
                // Painting the rectangle with a VisualBrush of the chart draws the chart's current
                // look into the DrawingVisual, starting at the origin and scaled to the rectangle.
                System.Windows.Media.VisualBrush sourceBrush = new System.Windows.Media.VisualBrush(o);
                c.DrawRectangle(sourceBrush, null, new Rect(new System.Windows.Point(), renderRect.Size));
            }

            // Render the image on the drawing visual
            rtb.Render(dv);

            // Encodes the single rendered frame as PNG, keeping the 300 dpi resolution.
            PngBitmapEncoder pngImage = new PngBitmapEncoder();

            pngImage.Frames.Add(BitmapFrame.Create(rtb));
            MemoryStream stream = new MemoryStream();
            pngImage.Save(stream);
            // The stream is rewound so Image.FromStream reads from the start. It is left open,
            // because GDI+ needs the stream for as long as the image exists.
            stream.Seek(0, SeekOrigin.Begin);
            return System.Drawing.Image.FromStream(stream);
        }

        #endregion Public Methods

        #region Overriden Methods

        /// <summary>
        /// Lays out the report header: a white band 720 twips (half an inch) high, with the title
        /// starting 2520 twips from the left. For older specs, a red line naming the version is
        /// added below.
        /// </summary>
        public override void GenerateHeader(string date)
        {
            // Used as the title's width, so with a left edge of 2520 the title ends exactly at the
            // layout's right edge. Example: a layout width of 10800 gives a width of 8280,
            // spanning 2520 to 10800.
            int titleRight = (int)ReportDocument.Layout.Width - 2520;

            Section header = ReportDocument.Sections[SectionTypeEnum.Header];
            header.Height = 720;
            header.Visible = true;
            header.BackColor = Colors.White;

            // Report Title1
            ReportDocument.Font = Font20;

            // The arguments are name, text, left, top, width and height. Font20 is set on the
            // document just before this call so the title is added at that size.
            Field title = header.Fields.Add(
                "FldTitle",
                this.Title,
                2520,
                0,
                titleRight,
                490);
            title.Align = FieldAlignEnum.LeftTop;
            title.ForeColor = Colors.Black;

            // The font returns to Font12 before the optional version line. That line sits at the
            // left margin, 600 twips down, and uses the same width as the title.
            ReportDocument.Font = Font12;
            if (m_OlderSpecVersionThan_5_4_1)
            {
                Field spec = header.Fields.Add(
                "FldSpec",
                CommonViewModel.GetLocalizedContent("UIGear_OlderSpecVersion") + m_OlderSpecVersion,
                0,
                600,
                titleRight,
                440);

                spec.Align = FieldAlignEnum.LeftTop;
                spec.ForeColor = Colors.Red;
                ReportDocument.Font = Font10;
            }

        }

        #endregion Overriden Methods

        #region Private Methods or C1Report Creation code (Specific code for this custom report)

        /// <summary>
        /// Builds the whole layout and renders it: header and footer, data source, groups, chart
        /// header fields, category header fields, detail fields bound to the table's columns, then
        /// the StartSection handler, and finally Render. The order matters. The chart section
        /// copies the header fields, so GenerateHeader must run first, and the handler must be
        /// attached before Render because it adjusts fields as sections start.
        /// </summary>
        private void CreateReport()
        {
            // set up report
            string date = DateTime.Now.ToString("U", CultureInfo.CurrentCulture);
            GenerateHeader(date);
            GenerateFooter(date, ReportManager.Instance.VersionNumber);
            DataView dv;
            // The data source decides the columns. The detail and category header fields are
            // generated from dv.Table.Columns further down, so this choice must come before that
            // loop.
            if (m_OlderSpecVersionThan_5_4_1)
            {
                dv = CreateSummaryDataSourceForOlderSpecThan5_4_1();
            }
            else
            {
                dv = CreateSummaryDataSource();
            }
            ReportDocument.DataSource.Recordset = dv;
            // Any chart request creates a chart group. The flag also tells StartSection which
            // group header holds the categories.
            if (m_ShowGraph1 || m_ShowGraph2)
            {
                m_ShowGraph = true;
            }
            bool isSingle= false;
            // isSingle is true unless both charts are requested. It picks the chart section height
            // and the label positions in the spec one block.
            isSingle = !m_ShowGraph1 || !m_ShowGraph2;

            if (m_ShowGraph)
            {
                // Added before the category group, so its header is GroupHeader1 and the category
                // header moves to GroupHeader2.
                ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            }

            // NoSort keeps the rows in the order CreateSummaryDataSource added them, so categories
            // print in that order and a group break happens wherever Category changes between
            // consecutive rows. The first row's empty category forms a group of its own.
            ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);

            // add the group header section to display graphs
            Section sectionChart = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            // Heights are in twips: 3369.6 (2.34 inches) holds one chart block, and 7300.8 (5.07
            // inches) holds both.
            if (m_ShowGraph)
            {
                if (isSingle)
                { 
                    sectionChart.Height = 3369.6;
                }
                else
                {
                    sectionChart.Height = 7300.8;
                }

                sectionChart.Visible = true;
                sectionChart.Repeat = false;
                // The report header's fields (the title and, for older specs, the version line)
                // are copied into the chart header, and the report header is then hidden. These
                // copied fields come first in the section, which the fixed indexes in StartSection
                // rely on.
                foreach (Field field in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
                {
                    sectionChart.Fields.Add(field);
                }

                ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

                Field fieldTestTime = sectionChart.Fields[0];

                int charLengthMin = 0;

                // Spacing depends on the first title's length, and m_ReportTitle must not be null
                // here. Titles over 30 characters give 680 twips; others give 500 (25 × 20).
                if (m_ReportTitle.Length > 30)
                {
                    charLengthMin = 680;
                }
                else if (m_ReportTitle.Length > 20)
                {
                    charLengthMin = 25 * 20;
                }
                else
                {
                    charLengthMin = 25 * 20;
                }

              
                // left is the running vertical position, in twips, for the chart fields that
                // follow. It starts at 968 for a long title or 788 otherwise.
                float left = 288 + charLengthMin;
                int headerIndex = 0;
                // Only the first width is non-zero and headerIndex stays 0, so each chart header
                // text spans the full layout width.
                int[] widthHeader = new[] { (int)(ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width) };

                int[] fieldWidths = new[] { (int)(0.31 * ReportDocument.Layout.Width), (int)(0.11 * ReportDocument.Layout.Width), (int)(0.18 * ReportDocument.Layout.Width), (int)(0.31 * ReportDocument.Layout.Width), (int)(0.12 * ReportDocument.Layout.Width) };

                FieldAlignEnum[] fieldAligns = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };

                // Title label for the spec two chart; the spec one block replaces it with the
                // first title.
                string[] chartLabels = new[] { "Title : " + m_ReportTitle2};

                // Spec two chart block, laid out first. Its fields are the header text, title
                // label, picture field and RPM label, in that order. StartSection finds them by
                // position, so adding or reordering fields here changes which field it edits.
                if (m_ShowGraph2)
                {
                    // add header text
                    System.Drawing.Rectangle hdrRect = new System.Drawing.Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
                    hdrRect.Y = BaseReportTemplate.GROUP_HEADER_HALF_HEIGHT;
                    ReportDocument.Font = Font14;
                    fieldTestTime = sectionChart.Fields.Add("Hdr", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Graph"), hdrRect);
                    fieldTestTime.Width = widthHeader[headerIndex];
                    fieldTestTime.Calculated = true;
                    fieldTestTime.ForeColor = Colors.DarkRed;
                    fieldTestTime.BackColor = Colors.White;
                    fieldTestTime.Font.Bold = true;
                    fieldTestTime.Font.Underline = true;
                    fieldTestTime.Align = FieldAlignEnum.CenterTop;
                    // The vertical position is left + 250. With a short title that is 788 + 250 =
                    // 1038 twips.
                    fieldTestTime.Location = new System.Drawing.PointF(0, left + 250);


                    // The field count after the header text equals the index of the title label
                    // added next.
                    m_FirstChartFieldIndex = sectionChart.Fields.Count;
                    ReportDocument.Font = Font10;

                    left = left + 1200;
                    for (int i = 0; i < 1; i++)
                    {
                        // The title label uses a fixed top of 1500 twips rather than left. left is
                        // then advanced past the header gap and the label height to position the
                        // picture.
                        sectionChart.Fields.Add("Label" + i.ToString(), chartLabels[i], 0, 1500, 9500, 260);
                        left += 260;
                        fieldTestTime = new Field();
                        fieldTestTime.Name = String.Format("Chart{0}", i);
                        // Stretch scales the picture to the field's size, so the size set below
                        // decides the printed size.
                        fieldTestTime.PictureScale = PictureScaleEnum.Stretch;
                        fieldTestTime.MarginBottom = 43.2;
                        // With a short title, the picture's top is 788 + 1200 + 260 = 2248 twips.
                        fieldTestTime.Location = new System.Drawing.PointF(0, left);

                        // The picture field exists only when this slot already holds an image.
                        // Without it, the RPM label takes the picture's place in the field order.
                        if (m_ChartImages[i, 0] != null)
                        {
                            // C1Report measures in twips, 1440 per inch, and the PNG is 300 dpi,
                            // so 1440 / 300 = 4.8 twips per pixel keeps the image's physical size.
                            // Example: 2031 pixels × 4.8 ≈ 9749 twips, about 6.77 inches, which
                            // matches the chart's 650 units at 96 per inch.
                            fieldTestTime.Size = new System.Drawing.SizeF(m_ChartImages[i, 0].Size.Width * 4.8f, m_ChartImages[i, 0].Size.Height * 4.8f);
                            sectionChart.Fields.Add(fieldTestTime);
                        }

                        // RPM warning label at a fixed 4600 twips. StartSection shows it in red
                        // only when IsOutOfrange is set.
                        sectionChart.Fields.Add("Label" + i.ToString(), CommonViewModel.GetLocalizedContent("UISpec_GDCalcPageLblRPMOut"), 0, 4600, 3000, 260);

                    }
                }

                // Spec one chart block, with the same field order as the spec two block. When both
                // charts are shown, it continues from where the spec two block left left, so it
                // sits below that block.
                if (m_ShowGraph1)
                {
                    // add header text
                    System.Drawing.Rectangle hdrRect = new System.Drawing.Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
                    hdrRect.Y = BaseReportTemplate.GROUP_HEADER_HALF_HEIGHT;
                    ReportDocument.Font = Font14;
                    fieldTestTime = sectionChart.Fields.Add("Hdr", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Graph"), hdrRect);
                    fieldTestTime.Width = widthHeader[headerIndex];
                    fieldTestTime.Calculated = true;
                    fieldTestTime.ForeColor = Colors.DarkRed;
                    fieldTestTime.BackColor = Colors.White;
                    fieldTestTime.Font.Bold = true;
                    fieldTestTime.Font.Underline = true;
                    fieldTestTime.Align = FieldAlignEnum.CenterTop;
                    // The top is left: 788 for a short title when this is the only chart, or 2248
                    // after the spec two block.
                    fieldTestTime.Location = new System.Drawing.PointF(0, left);


                    // Overwrites the spec two value, so StartSection's first loop works on this
                    // block when both charts are shown.
                    m_FirstChartFieldIndex = sectionChart.Fields.Count;
                    ReportDocument.Font = Font10;

                    chartLabels = new[] { "Title : " + m_ReportTitle };
                    double tempvalue = 0;

                    // With both charts there is an extra 1200-twip gap and the title label sits at
                    // 4500; with one chart the label sits at 1800. The RPM label goes 100 twips
                    // below the title label.
                    if (!isSingle)
                    {
                        left += 1200;
                        tempvalue = 4500;
                    }
                    else
                    {
                        tempvalue = 1800;
                    }

                    for (int i = 0; i < 1; i++)
                    {
                        sectionChart.Fields.Add("Label" + i.ToString(), chartLabels[i], 0, tempvalue, 9500, 260);
                        left += 260;
                        fieldTestTime = new Field();
                        // Named Chart1 so it differs from the spec two picture, Chart0. Its size
                        // comes from column 1 of m_ChartImages.
                        fieldTestTime.Name = String.Format("Chart{0}", i + 1);
                        fieldTestTime.PictureScale = PictureScaleEnum.Stretch;
                        fieldTestTime.MarginBottom = 43.2;

                        // Example with both charts and a short title: 2248 + 1200 + 260 + 1500 =
                        // 5208 twips. With one chart: 788 + 260 + 1500 = 2548.
                        fieldTestTime.Location = new System.Drawing.PointF(0, left + 1500);
                        if (m_ChartImages[i, 1] != null)
                        {
                            fieldTestTime.Size = new System.Drawing.SizeF(m_ChartImages[i, 1].Size.Width * 4.8f, m_ChartImages[i, 1].Size.Height * 4.8f);
                            sectionChart.Fields.Add(fieldTestTime);
                        }

                        sectionChart.Fields.Add("Label" + i.ToString(), CommonViewModel.GetLocalizedContent("UISpec_GDCalcPageLblRPMOut"), 0, tempvalue + 100, 3000, 260);

                    }
                }
            }

            // add the group header section to display each category
            if (m_ShowGraph)
            {
                // With charts, the categories live in GroupHeader2. Without them, sectionChart is
                // still GroupHeader1, which then serves as the category header.
                sectionChart = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            }

            // Category header height in twips (0.45 inch). It is also used below to size the
            // column heading text.
            sectionChart.Height = 648;
            sectionChart.Visible = true;
            sectionChart.Repeat = false;

            // A thin white strip, slightly wider than the layout and starting slightly left of and
            // above it. It is drawn first, so it is field 0 of the category header, and
            // StartSection gives field 0 a dark red border each time a category starts.
            Field field2 = sectionChart.Fields.Add("whiteSpace", "", new System.Drawing.Rectangle(-5, -15, (int)(ReportDocument.Layout.Width) + 7, 43));
            field2.BackColor = Colors.White;
            field2.BorderColor = Colors.DarkRed;
            field2.RTF = false;

            // add the detail section to display each row
            ReportDocument.Font = Font14;
            // Each data row prints in a 300-twip detail band. The fields can grow to fit wrapped
            // text.
            Section detail = ReportDocument.Sections[SectionTypeEnum.Detail];
            detail.Height = 300;
            detail.Visible = true;

            int index = 0;

            // Starting widths for the three data columns, Description, Value1 and Value2 (74, 16
            // and 10 percent). StartSection overrides them for each category.
            int[] fieldWidts = new[] {   (int)(0.74 * ReportDocument.Layout.Width) ,
                                         (int)(0.16 * ReportDocument.Layout.Width),
                                         (int)(0.10 * ReportDocument.Layout.Width) };

            FieldAlignEnum[] fieldAlign = new[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };

          
            System.Drawing.Rectangle hdr2Rect = new System.Drawing.Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            // Creates one heading and one detail field per column, skipping Category, which drives
            // the grouping rather than printing as a column. With the four-column table this
            // yields fld0, fld1 and fld2. hdr2Rect moves right by each width so the columns sit
            // side by side.
            foreach (DataColumn c in dv.Table.Columns)
            {
                if (string.CompareOrdinal(c.ColumnName, "Category") != 0)
                {
                    string headerText = string.Empty;
                    bool calculateHeader = false;

                    // Only the Description column gets heading text. The two value columns get
                    // empty headings, still drawn with a dark red border.
                    if (string.CompareOrdinal(c.ColumnName, "Description") == 0)
                    {
                        headerText = "Category";
                        calculateHeader = true;
                    }

                    hdr2Rect.Y = BaseReportTemplate.GROUP_HEADER_HALF_HEIGHT;
                    // The heading sits in the lower part of the category band: it starts at
                    // GROUP_HEADER_HALF_HEIGHT and fills the rest of the 648-twip height.
                    hdr2Rect.Height = (int)(sectionChart.Height) - BaseReportTemplate.GROUP_HEADER_HALF_HEIGHT;
                    hdr2Rect.Width = fieldWidts[index];

                    ReportDocument.Font = Font14;
                    Field fieldTestTime = sectionChart.Fields.Add(c.ColumnName + "Hdr", headerText, hdr2Rect);
                    fieldTestTime.Calculated = calculateHeader;
                    fieldTestTime.ForeColor = Colors.DarkRed;
                    fieldTestTime.BorderColor = Colors.DarkRed;
                    fieldTestTime.Font.Bold = true;
                    fieldTestTime.Font.Underline = true;
                    fieldTestTime.Align = FieldAlignEnum.CenterTop;
                    hdr2Rect.Y = 0;
                    hdr2Rect.Height = (int)(detail.Height);
                    hdr2Rect.Width = fieldWidts[index];
                    ReportDocument.Font = Font11;

                    string name = String.Format("fld{0}", index++);
                    // The column name in brackets makes a calculated field that shows that
                    // column's value for the current record.
                    fieldTestTime = detail.Fields.Add(name, "[" + c.ColumnName + "]", hdr2Rect);
                    fieldTestTime.Calculated = true;
                    fieldTestTime.WordWrap = true;

                    fieldTestTime.CanShrink = true;
                    fieldTestTime.CanGrow = true;
                    // index was already advanced when the name was built, so index - 1 is this
                    // column's position.
                    fieldTestTime.Align = fieldAlign[index - 1];
                    fieldTestTime.MarginBottom = 43;
                    fieldTestTime.RTF = false;
                    hdr2Rect.Offset(hdr2Rect.Width, 0);
                }
            }
            // Must be attached before Render, which raises StartSection for each section as it
            // prints.
            ReportDocument.StartSection += ReportDocument_StartSection;

            // render report to memory
            ReportDocument.Render();
        }

        /// <summary>
        /// Exports the Gearing to the selected format
        /// </summary>
        /// <param name="fileName">C1Report file name to save to</param>
        /// <param name="filterIndex">save dialog box save menu option</param>
        public void ExportGearingReport(string fileName, int filterIndex)
        {
            // Maps a 1-based save dialog filter index to a C1Report format: 1 is PDF, 2 is RTF, 3
            // is plain text, and any other value falls back to PDF.
            FileFormatEnum format;
            switch (filterIndex)
            {
                case 1:
                    {
                        format = FileFormatEnum.PDF;
                        break;
                    }
                case 2:
                    {
                        format = FileFormatEnum.RTF;
                        break;
                    }
                case 3:
                    {
                        format = FileFormatEnum.Text;
                        break;
                    }
                default:
                    {
                        format = FileFormatEnum.PDF;
                        break;
                    }
            }

            ReportDocument.RenderToFile(fileName, format);
        }

        /// <summary>
        /// Runs during rendering, once per section start, and changes layout fields before that
        /// section prints. On the first chart header it fills the chart pictures and styles their
        /// labels. On each category header it advances m_HeaderCount, and on each detail row it
        /// sets column widths for the current category. Any exception is logged and swallowed, so
        /// an error here does not reach the renderer.
        /// </summary>
        private void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            try
            {
                if (m_ShowGraph)
                {
                    if (!m_GraphShown && e.Section == SectionTypeEnum.GroupHeader1)
                    {
                        // Starts from the title label index recorded in CreateReport. After the
                        // increment below, fieldIndex is the picture, fieldIndex + 1 the RPM label
                        // and fieldIndex - 1 the title label.
                        int fieldIndex = m_FirstChartFieldIndex;

                        for (int i = 0; i < 1; i++)
                        {
                            Field f = null;

                            fieldIndex += 1;
                            f = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + fieldIndex];
                            // The first loop takes its picture from column
                            // m_GroupHeaderSectionCount, which is 0 on this single pass. An empty
                            // slot hides the field instead.
                            if (m_ChartImages[i, m_GroupHeaderSectionCount] != null)
                            {
                                f.Picture = new System.Drawing.Bitmap(m_ChartImages[i, m_GroupHeaderSectionCount]);
                            }
                            else
                            {
                                f.Visible = false;
                            } 

                            // The RPM label may be the last field, so its index is checked against
                            // the field count before use.
                            if (i + fieldIndex + 1 < ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields.Count)
                            {
                                f = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + fieldIndex + 1];
                                if (IsOutOfrange)
                                {
                                    f.Font.Bold = true;
                                    f.ForeColor = Colors.Red;
                                    f.Visible = true;
                                }
                                else
                                {
                                    f.Visible = false;
                                }
                            }

                            // The title label is made bold at 12 points. It gets two lines (560
                            // twips) when longer than 75 characters and one line (270) otherwise.
                            f = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + fieldIndex - 1];
                            if (f != null)
                            {
                                f.Font.Bold = true;
                                f.Font = Font12;
                                f.Visible = true;

                                if (f.Text.Length > 75)
                                {
                                    f.Height = 560;
                                }
                                else
                                {
                                    f.Height = 270;
                                }
                                f.WordWrap = true;
                            }
                        }

                        for (int i = 0; i < 1; i++)
                        {
                            Field f = null;

                            // The second loop uses fixed positions. Index 3 is the picture of the
                            // first chart block when the report header contributed a single field:
                            // 0 is the title, 1 the chart header text, 2 the title label, 3 the
                            // picture and 4 the RPM label.
                            fieldIndex = 3;
                            f = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + fieldIndex];
                            // Column 0 when only the spec one chart is requested, column 1
                            // otherwise.
                            if (m_ChartImages[i, m_ShowGraph1 && !m_ShowGraph2 ? 0 : 1] != null)
                            {
                                f.Picture = new System.Drawing.Bitmap(m_ChartImages[i, m_ShowGraph1 && !m_ShowGraph2 ? 0 : 1]);
                            }
                            else
                            {
                                f.Visible = false;
                            }

                            // Field 4 is taken as the RPM label of that block and shown or hidden
                            // by IsOutOfrange, as in the first loop.
                            f = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + fieldIndex + 1];
                            if (IsOutOfrange)
                            {
                                f.Font.Bold = true;
                                f.ForeColor = Colors.Red;
                                f.Visible = true;
                            }
                            else
                            {
                                f.Visible = false;
                            }

                            f = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + fieldIndex - 1];
                            if (f != null)
                            {
                                f.Font.Bold = true;
                                f.Font = Font12;
                                f.Visible = true;

                                if (f.Text.Length > 75)
                                {
                                    f.Height = 560;
                                }
                                else
                                {
                                    f.Height = 270;
                                }
                                f.WordWrap = true;
                            }
                        }
                        // Marks the pictures as placed so that later chart headers skip this
                        // block.
                        m_GraphShown = true;
                        m_GroupHeaderSectionCount++;
                    }
                }


                // Recomputed on every call from m_ShowGraph, which is fixed before Render.
                if (m_ShowGraph)
                {
                    m_sectionType = SectionTypeEnum.GroupHeader2;
                }
                else
                {
                    m_sectionType = SectionTypeEnum.GroupHeader1;
                }
                
                if (e.Section == m_sectionType)
                {
                    // Each category header start advances the count that selects the detail layout
                    // below.
                    m_HeaderCount++;
                    // When neither spec has recommendations, that category has no rows, so no
                    // header of its own fires, and the third header is really the inputs. Jumping
                    // from 3 to 4 lines it up with the inputs layout.
                    if ((m_HeaderCount == 3) && ((m_Recommendation == null) || (m_Recommendation.Count == 0)) && ((m_Recommendation2 == null) || (m_Recommendation2.Count == 0)))
                    {
                        m_HeaderCount++;
                    }
                    // Makes the category header visible and restores the dark red border of field
                    // 0, the white strip, at every category start.
                    ReportDocument.Sections[m_sectionType].Visible = true;
                    ReportDocument.Sections[m_sectionType].Fields[0].BorderColor = Colors.DarkRed;
                }
                if (e.Section == SectionTypeEnum.Detail)
                {
                    #region Column Width Adjustment in Each Report Screen

                    // Categories arrive in the row order of the data source. When every category
                    // has rows, the order is: 1 is the title row (empty category), 2 is the
                    // vehicle profile, 3 is the recommendations, 4 is the inputs, 5 is the
                    // outputs, and 6 is the assessment. Without recommendations the count skips 3,
                    // so the later numbers stay.
                    if (m_HeaderCount == 1)
                    {
                        // Title row layout: 50, 25 and 25 percent, in black. Example: a 10800-twip
                        // layout gives widths of 5400, 2700 and 2700, with the value fields placed
                        // at x 5400 and 8100. The same placement pattern, with each field starting
                        // where the previous one ends, repeats in the branches below.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.5;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width,
                            (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount == 2)
                    {
                        // Vehicle profile: the description is narrowed to 48 percent, leaving 2
                        // percent unused at the right. The colours are left unchanged.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.48;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width,
                            (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                    }
                    else if (m_HeaderCount == 3)
                    {
                        // Recommendations: 50, 25 and 25 percent, with no colour change.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.50;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width,
                            (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                    }
                    else if (m_HeaderCount == 4)
                    {

                        // Inputs and outputs (4 and 5) use 50, 23 and 23 percent in black.
                        // Example: 10800 gives 5400, 2484 and 2484, with the value fields at 5400
                        // and 7884.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.50;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.23;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.23;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width,
                            (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount == 5)
                    {
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.50;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.23;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.23;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width,
                            (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount == 6)
                    {
                        // Assessment: 45, 25 and 27 percent in black, so Value2 is widest here of
                        // all the value layouts.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.45;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.25;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.27;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
                            (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width + (int)ReportDocument.Sections.Detail.Fields[1].Width,
                            (int)ReportDocument.Sections.Detail.Fields[1].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[2].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[0].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[1].ForeColor = Colors.Black;
                        ReportDocument.Sections.Detail.Fields[2].ForeColor = Colors.Black;
                    }
                    else if (m_HeaderCount > 6)
                    {
                        // Any category after the assessment: the description takes 95 percent and
                        // Value1 the last 5 percent. Value2 keeps the width from the last branch
                        // that set it. Field 0 gets a white background and border.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.95;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.05;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                            (int)ReportDocument.Sections.Detail.Fields[0].Width,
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
                            ReportDocument.Sections.Detail.Fields[0].Font.Italic = true;
                        }
                    }
                    else
                    {
                        // Reached only when m_HeaderCount is 0, that is, a detail row before any
                        // category header. The widths are 70 and 40 percent, without wrapping.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.7;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = false;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.4;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = false;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point(
                                (int)ReportDocument.Sections.Detail.Fields[0].Width,
                                (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }

                    #endregion Column Width Adjustment in Each Report Screen
                }
                else if (e.Section == SectionTypeEnum.GroupFooter1)
                {
                    // Bolds the first detail field, and turns off italics, when it holds the
                    // localized disclaimer text. The match is exact against the current language's
                    // string.
                    if (ReportDocument.Sections.Detail.Fields[0].Value.Equals(CommonViewModel.GetLocalizedContent("Report_GearingReportDisclaimer_7")))
                    {
                        ReportDocument.Sections.Detail.Fields[0].Font.Bold = true;
                        ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the log is flushed to file. Nothing is rethrown, so
                // rendering continues with whatever layout was set before the failure.
                LoggingManager.Logger.Log(LoggingLevels.Exception, ex);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// Creates data source for report summary
        /// </summary>
        private DataView CreateSummaryDataSource()
        {
            // Builds the four-column table (Category, Description, Value1 for spec one, Value2 for
            // spec two) that the report is bound to. Rows are added in print order and Category is
            // the grouping key, so consecutive rows with the same category text form one group.
            // The order of categories must match the numbering StartSection uses for column
            // widths, and both view lists must be set.
            string message = string.Empty;
            string message2 = string.Empty;
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;
            string[] s;
            string[] recommends;
            int j = 0, recommendationItemIndex;

            //Common Columns
            DataTable dtSummarySpec = new DataTable("USGearingSummaryDataTable");
            dtSummarySpec.Columns.Add("Category", typeof(string));
            dtSummarySpec.Columns.Add("Description", typeof(string));
            dtSummarySpec.Columns.Add("Value1", typeof(string));
            dtSummarySpec.Columns.Add("Value2", typeof(string));

            string category = string.Empty;
     
            // Title row with an empty category, showing both spec titles, with null shown as
            // empty. It forms the first category group, where m_HeaderCount is 1.
            dtSummarySpec.Rows.Add("",
                CommonViewModel.GetLocalizedContent("UIGear_FrontTitleGearingSpec"),
                m_ReportTitle == null ? "" : m_ReportTitle,
                m_ReportTitle2 == null ? "" : m_ReportTitle2);
        
            category = CommonViewModel.GetLocalizedContent("Report_VehicleProfile");
            // Vehicle profile rows, one per attribute, with spec one in Value1 and spec two in
            // Value2. The gearing class is shown through a localization key built from the enum
            // name; for example, a class X becomes the key "Gearing_X".
            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Recommendation_Type"),
            CommonViewModel.GetLocalizedContent("Gearing_" + ViewGearing.GearingProfile.GearingClass.ToString()),
            CommonViewModel.GetLocalizedContent("Gearing_" + ViewGearing2.GearingProfile.GearingClass.ToString())
    );

            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("Report_Engine_Type"),
                ViewGearing.GearingProfile.Engine.Display,
                ViewGearing2.GearingProfile.Engine.Display
                );
            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Application_Type"),
                ViewGearing.GearingProfile.ApplicationModel.Application.Display,
                ViewGearing2.GearingProfile.ApplicationModel.Application.Display
            );
            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("UIGear_YourDriveline"),
                ViewGearing.GearingProfile.DriveLine.Display,
                ViewGearing2.GearingProfile.DriveLine.Display
                );
            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("Profile_Emission"),
                ViewGearing.GearingProfile.Emission.Display,
                ViewGearing2.GearingProfile.Emission.Display
            );

           
            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_OperationalObjective"),
                ViewGearing.GearingProfile.UserGauge.Display,
                ViewGearing2.GearingProfile.UserGauge.Display);
      
         
            // Weight and torque values are joined to their unit text with a space.
            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RatedGCW"),
                ViewGearing.GearingProfile.MaxWeight + " " + ViewGearing.GearingProfile.WeightUnit,
                ViewGearing2.GearingProfile.MaxWeight + " " + ViewGearing2.GearingProfile.WeightUnit
             );

            dtSummarySpec.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RatedHorsePower"),
                ViewGearing.GearingProfile.USHorsePower.HP.Display,
                ViewGearing2.GearingProfile.USHorsePower.HP.Display
              );

            dtSummarySpec.Rows.Add(category,
               CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_PeakTorque"),
               ViewGearing.GearingProfile.Torque + " " + ViewGearing.GearingProfile.TorqueUnit,
               ViewGearing2.GearingProfile.Torque + " " + ViewGearing2.GearingProfile.TorqueUnit);

            dtSummarySpec.Rows.Add(category,
                  CommonViewModel.GetLocalizedContent("Profile_CruiseSpeed"),
                  ViewList.GeraingProfilevm.GearingProfile.CruiseSpeed+ " " +ViewList.GeraingProfilevm.GearingProfile.VehicleSpeedUnit,
                  ViewList2.GeraingProfilevm.GearingProfile.CruiseSpeed + " " + ViewList2.GeraingProfilevm.GearingProfile.VehicleSpeedUnit );

            dtSummarySpec.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassA"),
                    ViewGearing.GearingProfile.RoadClassA + " %",
                    ViewGearing2.GearingProfile.RoadClassA + " %"
                    );
            dtSummarySpec.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassB"),
                    ViewGearing.GearingProfile.RoadClassB + " %",
                    ViewGearing2.GearingProfile.RoadClassB + " %"
                    );
            dtSummarySpec.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassC"),
                    ViewGearing.GearingProfile.RoadClassC + " %",
                    ViewGearing2.GearingProfile.RoadClassC + " %"
                    );
            dtSummarySpec.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassD"),
                    ViewGearing.GearingProfile.RoadClassD + " %",
                    ViewGearing2.GearingProfile.RoadClassD + " %"
                    );

            USApplicationModel am1 = ViewGearing.GearingProfile.ApplicationModel;
            USApplicationModel am2 = ViewGearing2.GearingProfile.ApplicationModel;

            // These optional rows appear when either spec has the item. A missing side shows an
            // empty string, and ?? also turns a null Display into an empty string.
            if (am1.CabStyle != null || am2.CabStyle != null)
            {
                dtSummarySpec.Rows.Add(category,
                        CommonViewModel.GetLocalizedContent("Profile_Cab_Style"),
                        (am1.CabStyle == null ? "" : am1.CabStyle.Display) ?? "",
                        (am2.CabStyle == null ? "" : am2.CabStyle.Display) ?? "");
            }
            if (am1.Sleeper != null || am2.Sleeper != null)
            {
                dtSummarySpec.Rows.Add(category,
                        CommonViewModel.GetLocalizedContent("Profile_Sleeper"),
                        (am1.Sleeper == null ? "" : am1.Sleeper.Display) ?? "",
                        (am2.Sleeper == null ? "" : am2.Sleeper.Display) ?? "");
            }
            if (am1.Trailer != null || am2.Trailer != null)
            {
                dtSummarySpec.Rows.Add(category,
                        CommonViewModel.GetLocalizedContent("Profile_Trailer"),
                        (am1.Trailer == null ? "" : am1.Trailer.Display) ?? "",
                        (am2.Trailer == null ? "" : am2.Trailer.Display) ?? "");
            }
            // Accessory Power Lost
            if (am1.AccessoryPowerLost != null || am2.AccessoryPowerLost != null)
            {
                // Accessory power lost follows the same rule, using the value's own ToString.
                dtSummarySpec.Rows.Add(category,
                        CommonViewModel.GetLocalizedContent("Profile_Accessory_Power_Lost"),
                        (am1.AccessoryPowerLost != null) ? am1.AccessoryPowerLost.Value.ToString() : "",
                        am2.AccessoryPowerLost == null ? "" : am2.AccessoryPowerLost.Value.ToString());
            }

            // The downspeed row appears when either profile asks that question. Each side prints
            // the localized Yes or No from IsDirectDriveSpec.
            if (ViewGearing.GearingProfile.AskDownSpeedQuestion || ViewGearing2.GearingProfile.AskDownSpeedQuestion)
            {
                dtSummarySpec.Rows.Add(category,
                        CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_AllowDownSpeed"),
                        (ViewGearing.GearingProfile.IsDirectDriveSpec ? CommonViewModel.GetLocalizedContent("Common_LblYes") : CommonViewModel.GetLocalizedContent("Common_LblNo")) ?? "",
                        (ViewGearing2.GearingProfile.IsDirectDriveSpec ? CommonViewModel.GetLocalizedContent("Common_LblYes") : CommonViewModel.GetLocalizedContent("Common_LblNo")) ?? "");
            }

            // Two rows with only an empty description, leaving the value columns null, add spacing
            // at the end of the vehicle profile group.
            dtSummarySpec.Rows.Add(category, "");
            dtSummarySpec.Rows.Add(category, "");

            category = CommonViewModel.GetLocalizedContent("Report_GearingRecommendation");
            // Row index where the first recommendation will go. The second list uses it to write
            // into the same rows.
            int recommendationCount = dtSummarySpec.Rows.Count;


            if (m_Recommendation != null && m_Recommendation.Count > 0)
            {
                int count1 = 0;
                foreach (RecommendationTextStruct item in m_Recommendation)
                {
                    // Items without arguments print their text unchanged, with a Description of
                    // "1". Items with arguments use their position, count1 + 1.
                    if (item.arguments == null)
                    {
                        message = "".Trim() + item.masterText;
                        dtSummarySpec.Rows.Add(category,
                                        (1).ToString(),
                                        message);
                    }
                    else
                    {
                        message2 = "".Trim() + item.masterText;
                        // Fills a template by splitting on '{'. Example: "Use {0} gear with {1}"
                        // splits into "Use ", "0} gear with " and "1}". Dropping the first two
                        // characters of each later piece gives " gear with " and "", so the result
                        // is "Use " + arg0 + " gear with " + arg1. Each placeholder must be one
                        // digit plus '}', arguments fill placeholders in text order, and
                        // arguments.Count must not exceed the number of placeholders.
                        s = item.masterText.Split('{');
                        recommends = new string[s.Length - 1];

                        for (recommendationItemIndex = 0; recommendationItemIndex < s.Length - 1; recommendationItemIndex++)
                        {
                            recommends[recommendationItemIndex] = s[recommendationItemIndex + 1].Substring(2, s[recommendationItemIndex + 1].Length - 2);

                        }
                        message2 = s[0];

                        for (j = 0; j < item.arguments.Count; j++)
                        {
                            message = item.arguments[j];

                            message2 += message;
                            message2 += recommends[j];
                        }

                        dtSummarySpec.Rows.Add(category,
                                            (count1 + 1).ToString(),
                                            message2);
                    }
                    count1++;
                }
            }

            // The second spec's recommendations are paired with the first spec's by position. The
            // n-th item writes Value2 of the n-th recommendation row, and when the first list is
            // shorter, the extra items append rows with an empty Value1.
            if (m_Recommendation2 != null && m_Recommendation2.Count > 0)
            {
                int count1 = 0;
                foreach (RecommendationTextStruct item in m_Recommendation2)
                {
                    if (item.arguments == null)
                    {
                        message = "".Trim() + item.masterText;
                        // Rows.Count > recommendationCount means a row from the first list is
                        // still free at this position. Example: with 2 items in list one and 3 in
                        // list two, Value2 is filled on both existing rows, then a third row is
                        // appended.
                        if (dtSummarySpec.Rows.Count > recommendationCount)
                        {

                            dtSummarySpec.Rows[recommendationCount]["Value2"] = message;
                            recommendationCount++;
                        }

                        else
                        {
                            dtSummarySpec.Rows.Add(category,
                                        (1).ToString(),
                                        "",
                                        message);
                            recommendationCount++;
                        }
                    }
                    else
                    {
                        message2 = "".Trim() + item.masterText;
                        s = item.masterText.Split('{');
                        recommends = new string[s.Length - 1];

                        for (recommendationItemIndex = 0; recommendationItemIndex < s.Length - 1; recommendationItemIndex++)
                        {
                            recommends[recommendationItemIndex] = s[recommendationItemIndex + 1].Substring(2, s[recommendationItemIndex + 1].Length - 2);

                        }
                        message2 = s[0];

                        for (j = 0; j < item.arguments.Count; j++)
                        {
                            message = item.arguments[j];

                            message2 += message;
                            message2 += recommends[j];
                        }
                        if (dtSummarySpec.Rows.Count > recommendationCount)
                        {
                            dtSummarySpec.Rows[recommendationCount]["Value2"] = message2;
                            recommendationCount++;
                        }
                        else
                        {
                            dtSummarySpec.Rows.Add(category,
                                        (count1 + 1).ToString(),
                                        "",
                                        message2);
                            recommendationCount++;
                        }
                    }
                    count1++;
                }
            }

            // Input rows: cruise speed, weight, transmission ratios and gear count, tire and axle,
            // with each value joined to its unit or info text.
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Input");

            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("Profile_EngLblCruiseSpeed"),
            ViewGearing.GearingProfile.CruiseSpeed + " " + ViewGearing.GearingProfile.VehicleSpeedUnit,
            ViewGearing2.GearingProfile.CruiseSpeed + " " + ViewGearing2.GearingProfile.VehicleSpeedUnit);

            dtSummarySpec.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("Profile_GrossWeight"),
                    ViewGearing.GearingProfile.MaxWeight + " " + ViewGearing.GearingProfile.WeightUnit,
                    ViewGearing2.GearingProfile.MaxWeight + " " + ViewGearing2.GearingProfile.WeightUnit);
            dtSummarySpec.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("Gearing_TopGear_Ratio"),
                    ViewGearing.GearingProfile.Transmission.TopGearRatio + ", " + ViewGearing.GearingProfile.Transmission.TransmissionInfo,
                    ViewGearing2.GearingProfile.Transmission.TopGearRatio + ", " + ViewGearing2.GearingProfile.Transmission.TransmissionInfo);
            dtSummarySpec.Rows.Add(category,
           CommonViewModel.GetLocalizedContent("UIGear_USLowGearRatio"),
                    ViewGearing.GearingProfile.Transmission.LowGearRatio,
                    ViewGearing2.GearingProfile.Transmission.LowGearRatio);
            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("UISpec_GDCalcPageLblGearRatioRatio"),
                    ViewGearing.GearingProfile.Transmission.GearDownRatio,
                    ViewGearing2.GearingProfile.Transmission.GearDownRatio);

            dtSummarySpec.Rows.Add(category,
           CommonViewModel.GetLocalizedContent("UIGear_USNumberOfGears"),
                    ViewGearing.GearingProfile.Transmission.NumberOfGears,
                    ViewGearing2.GearingProfile.Transmission.NumberOfGears);

            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("Gearing_Tire_Size"),
            ViewGearing.GearingProfile.TireSize + " " + ViewGearing.GearingProfile.Tire.TireInfo,
            ViewGearing2.GearingProfile.TireSize + " " + ViewGearing2.GearingProfile.Tire.TireInfo
            );

            dtSummarySpec.Rows.Add(category,
              CommonViewModel.GetLocalizedContent("Gearing_Axle_Ratio"),
            ViewGearing.GearingProfile.RearAxleRatio + ", " + ViewGearing.GearingProfile.AxleRatio.AxleInfo,
            ViewGearing2.GearingProfile.RearAxleRatio + ", " + ViewGearing2.GearingProfile.AxleRatio.AxleInfo
            );

            // FOutput
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Output");

            // Output rows come from each view list's gearing assessment rather than from the
            // profile.
            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("Gearing_RPMINT"),
            ViewList.GearingAssesment.RPMCalculated,
            ViewList2.GearingAssesment.RPMCalculated);

            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("Gearing_RPM65"),
            ViewList.GearingAssesment.RPM_At_65,
            ViewList2.GearingAssesment.RPM_At_65);

            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("Gearing_RPMGearDown"),
            ViewList.GearingAssesment.RPM_At_GearDown,
            ViewList2.GearingAssesment.RPM_At_GearDown);
          
            dtSummarySpec.Rows.Add(category,
           CommonViewModel.GetLocalizedContent("Gearing_Startability"),
            ViewList.GearingAssesment.Startability,
            ViewList2.GearingAssesment.Startability);

            dtSummarySpec.Rows.Add(category,
            CommonViewModel.GetLocalizedContent("Gearing_Gradeability"),
            ViewList.GearingAssesment.GradeAtCruiseSpeedCalculated,
            ViewList2.GearingAssesment.GradeAtCruiseSpeedCalculated);

            dtSummarySpec.Rows.Add(category,
           CommonViewModel.GetLocalizedContent("Gearing_MaxGradeabilityInTopGear"),
                    ViewList.GearingAssesment.GradeInTopGearCalculated,
                    ViewList2.GearingAssesment.GradeInTopGearCalculated);

            // Continuation row with an empty description. For each spec it shows "(@" + RPM + RPM
            // label + " / " + speed + MPH label + ")" for the maximum grade in top gear.
            dtSummarySpec.Rows.Add(category,
                    string.Empty,
                    "(@" + ViewList.GearingAssesment.RpmAtMaxGradeTopGear + " " + CommonViewModel.GetLocalizedContent("Gearing_RPM") + " / " + ViewList.GearingAssesment.VehicleSpeedAtMaxGradeTopGear + " " + CommonViewModel.GetLocalizedContent("Gearing_MPH") + ")",
                    "(@" + ViewList2.GearingAssesment.RpmAtMaxGradeTopGear + " " + CommonViewModel.GetLocalizedContent("Gearing_RPM") + " / " + ViewList2.GearingAssesment.VehicleSpeedAtMaxGradeTopGear + " " + CommonViewModel.GetLocalizedContent("Gearing_MPH") + ")");



            // Blank row closing the outputs group.
            dtSummarySpec.Rows.Add(category, "");
            #region Gearing_Assessment
            category = CommonViewModel.GetLocalizedContent("Report_GearingAssessment");
            // Each assessment row is added only when the first spec's text is non-null. The second
            // spec's text is added in any case, and a null there leaves Value2 null.
            if (ViewList.GearingAssesment.MinimumRequirementAssessment != null)
            {
                dtSummarySpec.Rows.Add(category,
                                    "",
                                    ViewList.GearingAssesment.MinimumRequirementAssessment,
                                    ViewList2.GearingAssesment.MinimumRequirementAssessment);
            }
            if (ViewList.GearingAssesment.CustomerGoalAssessment != null)
            {
                dtSummarySpec.Rows.Add(category,
                                       "",
                                       ViewList.GearingAssesment.CustomerGoalAssessment,
                                       ViewList2.GearingAssesment.CustomerGoalAssessment);
             
            }
            if (ViewList.GearingAssesment.GearingGuidance != null)
            {
                dtSummarySpec.Rows.Add(category,
                                       "",
                                       ViewList.GearingAssesment.GearingGuidance,
                                       ViewList2.GearingAssesment.GearingGuidance);
            }

            // Blank row closing the assessment group.
            dtSummarySpec.Rows.Add(category, "");
            #endregion
            // CreateReport walks this view's Table to create one field per column.
            return dtSummarySpec.DefaultView;
        }

        /// <summary>
        /// Creates data source for report summary
        /// </summary>
        private DataView CreateSummaryDataSourceForOlderSpecThan5_4_1()
        {
            // Returns the view of a new table with no columns or rows, so CreateReport adds no
            // column headings or detail fields. For older specs the report then carries the
            // header, footer and any charts.
            bool displayEnglish = ReportManager.Instance.DisplayEnglishUnits;

            //Common Columns
            DataTable dtSummarySpec = new DataTable("USGearingSummaryDataTable");
            
           
            return dtSummarySpec.DefaultView;
        }

  

        #endregion Private Methods
    }
}
