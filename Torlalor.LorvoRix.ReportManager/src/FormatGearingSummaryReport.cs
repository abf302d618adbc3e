/*
 * Builds and renders a C1Report gearing summary: a three-column table (Category, Description,
 * Value1) filled from the gearing view models and grouped by category, with an optional chart
 * image captured from a WPF C1Chart above it. For a chart, RenderChartImage must run before
 * FormatAsSummaryReport(true), because CreateReport sizes the picture field from the stored image.
 * CreateReport builds the data, header, group and detail fields, then renders. During rendering,
 * ReportDocument_StartSection counts category headers and reshapes the shared detail fields, so
 * row order and field order must match what it expects. ExportGearingReport writes the document to
 * PDF, Excel or RTF.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using C1.C1Report;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using MultilingualFramework.ViewModels;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// class represent formating report for gearing summary information.
    /// </summary>
    public class FormatGearingSummaryReport : BaseReportTemplate
    {

        #region private class members
        /// <summary>
        /// Counts category group headers as they start during rendering.
        /// ReportDocument_StartSection uses the count (1 vehicle profile, 2 recommendations, 3
        /// inputs, 4 outputs, 5 assessment, 6 note, then later sections) to choose the detail
        /// layout. It is only ever incremented, so the numbering assumes one render per instance.
        /// </summary>
        private int m_HeaderCount = 0;

        /// <summary>
        /// Counts detail rows rendered while m_HeaderCount is 5, so the handler can single out the
        /// second row of that section.
        /// </summary>
        private int m_RecommendationHeaderRows = 0;

        /// <summary>
        /// Set by the first two constructors only when the smart message contains a fixed phrase.
        /// It is read by the handler while m_HeaderCount is 5.
        /// </summary>
        private bool m_DisplayColor = false;

        private GearingProfile m_Profile;

        private GearingCalculator m_Calculator;

        private System.Collections.ObjectModel.ObservableCollection<QuestionInfo> m_InPuts;

        private System.Collections.ObjectModel.ObservableCollection<AnswerInfo> m_OutPut;

        /// <summary>
        /// Recommendation rows for the report. The first constructor keeps only a non-empty list
        /// and otherwise leaves this null. Whether it is null or empty also decides whether the
        /// handler skips header number 2.
        /// </summary>
        private List<RecommendationTextStruct> m_Recommendation;

        /// <summary>
        /// Index in GroupHeader1's field list just after the chart heading, which is the
        /// recommendation label. The chart picture follows at +1 and the RPM label at +2, which is
        /// how ReportDocument_StartSection finds them.
        /// </summary>
        private int m_FirstChartFieldIndex;

        /// <summary>
        /// Column index into m_ChartImages used when the chart is placed. It starts at 0 and is
        /// incremented afterwards, matching the array's single column.
        /// </summary>
        private int m_GroupHeaderSectionCount;

        private List<string> m_FormatParametrs = new List<string>();

        /// <summary>
        /// String used to handle RTF formatting for Multiple fields.
        /// </summary>
        private const string m_RTFConstant = @"";

        /// <summary>
        /// Spec title appended to the recommendation summary heading. A length over 30 characters
        /// also moves the chart heading down in CreateReport.
        /// </summary>
        private String m_ReportTitle;

        private List<string> RTFtext = new List<string>();

        private string m_AssessMent = string.Empty;

        private string m_SmartMsg = string.Empty;

        private string m_Recommendations = string.Empty;

        /// <summary>
        /// Version text shown in red in the page header. It is set only together with
        /// m_OlderSpecVersionThan_5_4_1.
        /// </summary>
        private string m_OlderSpecVersion = string.Empty;

        /// <summary>
        /// True when the second constructor finds the spec version below 5.4 or exactly 5.4.0. It
        /// switches CreateReport to the older-spec data source and makes GenerateHeader add the
        /// version warning.
        /// </summary>
        private bool m_OlderSpecVersionThan_5_4_1 = false;

        private AssessmentColorCode m_ColorCode;

        public static C1.WPF.C1Chart.C1Chart m_chart;
        #endregion
        #region Public Properties

        /// <summary>
        /// Shortcut to the gearing profile view model held by ViewList. Only the third constructor
        /// sets ViewList, so this property and CreateSummaryDataSource depend on that constructor.
        /// </summary>
        public USGearingProfileViewModel ViewGearing
        {
            get
            {
                return ViewList.GeraingProfilevm;
            }
        }

        private USListViewModel mViewList;


        public USListViewModel ViewList
        {
            get { return mViewList; }
        }
        #endregion

        #region constructors
        /// <summary>
        /// c'tor for FormatGearingSummaryReport.
        /// </summary>
        /// <param name="profile">Represents a gearing profile</param>
        /// <param name="calculator">Holds the calculation values of gearing</param>
        /// <param name="specTitle">Title of the spec</param>
        /// <param name="recommendations">.</param>
        public FormatGearingSummaryReport(GearingProfile profile, GearingCalculator calculator,
            String specTitle, List<RecommendationTextStruct> recommendations,
            ObservableCollection<QuestionInfo> inputs, ObservableCollection<AnswerInfo> outputs, string assessMent,
            AssessmentColorCode colorCode, string smartMsg)
        {
            // A non-empty smartMsg replaces the empty default, and m_DisplayColor is set only when
            // that message contains the fixed phrase. A null or empty recommendations list leaves
            // m_Recommendation null, which both the data source and the header counter treat as no
            // recommendations.
            this.m_Calculator = calculator;
            this.m_Profile = profile;
            this.m_InPuts = inputs;
            this.m_OutPut = outputs;
            this.m_AssessMent = assessMent;
            if (smartMsg != "")
            {
                this.m_SmartMsg = smartMsg;
            }
            if (this.m_SmartMsg.Contains("SmartAdvantage Powertrain by Torlalor & Eaton which could enable optimum Fuel Economy"))
            {
                this.m_DisplayColor = true;
            }
            this.m_ReportTitle = specTitle;

            if ((recommendations != null) && (recommendations.Count > 0))
            {
                m_Recommendation = recommendations;
            }
            m_ColorCode = colorCode;
        }

        public FormatGearingSummaryReport(GearingProfile profile, GearingCalculator calculator,
            String specTitle, String OlderSpecVersion, List<RecommendationTextStruct> recommendations,
            ObservableCollection<QuestionInfo> inputs, ObservableCollection<AnswerInfo> outputs, string assessMent
           , AssessmentColorCode colorCode, string smartMsg)
        {
            this.m_Calculator = calculator;
            this.m_Profile = profile;
            this.m_InPuts = inputs;
            this.m_OutPut = outputs;
            this.m_AssessMent = assessMent;
            if (smartMsg != "")
            {
                this.m_SmartMsg = smartMsg;
            }
            if (this.m_SmartMsg.Contains("SmartAdvantage Powertrain by Torlalor & Eaton which could enable optimum Fuel Economy"))
            {
                this.m_DisplayColor = true;
            }
            this.m_ReportTitle = specTitle;
            string versionNumber = string.Empty;

            double versionDigit;
            double versionDigit5_4_1;
            // The first three characters are parsed with the invariant culture, so '.' is the
            // decimal point. "5.3.2" gives 5.3, which is below 5.4, so the flag is set. "5.4.0"
            // gives 5.4, which is not below, but it matches the exact "5.4.0" check and still sets
            // the flag. "5.4.1" or "6.0.0" leave the flag false. The version needs at least three
            // characters to parse, and five when its number is 5.4 or more, for the Substring
            // calls to succeed.
            if (OlderSpecVersion.Length > 2)
            {
                versionNumber = OlderSpecVersion.Substring(0, 3);
            }

            versionDigit = double.Parse(versionNumber, CultureInfo.InvariantCulture);
            versionDigit5_4_1 = 5.4;

            if ((versionDigit < versionDigit5_4_1) || (string.CompareOrdinal(OlderSpecVersion.Substring(0, 5), "5.4.0") == 0))
            {
                m_OlderSpecVersionThan_5_4_1 = true;
                m_OlderSpecVersion = OlderSpecVersion;
            }
            m_ColorCode = colorCode;
        }

        /// <summary>
        /// Builds the report from view models: the list view model supplies profile and assessment
        /// data to CreateSummaryDataSource. The recommendation list is stored as given, including
        /// null.
        /// </summary>
        public FormatGearingSummaryReport(USListViewModel ViewList, String specTitle, List<RecommendationTextStruct> recommendation)
        {
            this.mViewList = ViewList;
            this.m_ReportTitle = specTitle;
            this.m_Recommendation = recommendation;

        }

        public FormatGearingSummaryReport()
        {

        }
        #endregion

        /// <summary>
        /// formats report.
        /// </summary>
        /// <param name="showGraph">True to include graph, False to not include graph</param>
        public void FormatAsSummaryReport(bool showGraph)
        {
            // Sets the localized title before layout, because GenerateHeader places it. With
            // showGraph true, RenderChartImage must already have stored an image, since
            // CreateReport reads its size.
            Title = CommonViewModel.GetLocalizedContent("Report_Vehicle_Gearing_Report");
            m_ShowGraph = showGraph;
            CreateReport();
        }

        /// <summary>
        /// Holds the captured chart image. The array is static and sized 1 × 1, so every instance
        /// shares one slot, which RenderChartImage fills.
        /// </summary>
        public static Image[,] m_ChartImages = new Image[1, 1];
        /// <summary>
        /// Static flag, shared by every instance, that decides whether the handler shows the red
        /// RPM label under the chart.
        /// </summary>
        public static bool IsOutOfrange = false;
        /// <summary>
        /// Set by FormatAsSummaryReport. It decides whether CreateReport builds the chart group,
        /// and so which group header holds the categories.
        /// </summary>
        private bool m_ShowGraph;
        /// <summary>
        /// Renders chart into image
        /// </summary>
        /// <param name="chart">chart item to be converted to image</param>
        public void RenderChartImage(C1.WPF.C1Chart.C1Chart chart)
        {
            // Overwrites the single static slot, so the last chart rendered through any instance
            // is the one every report picks up.
            m_ChartImages[0, 0] = FormatChart(chart);
        }
        /// <summary>
        /// Rasterizes the chart at 300 DPI over a strip 650 units wide and as tall as the chart's
        /// actual height, then returns it as a GDI+ image for C1Report. WPF units are 1/96 inch, so
        /// the width becomes 650 × 300 / 96 = 2031 pixels.
        /// </summary>
        public System.Drawing.Image FormatChart(C1.WPF.C1Chart.C1Chart o)
        {
            System.Windows.Rect boundsMargin = new System.Windows.Rect(0, 0, 650, o.ActualHeight);
            const double Dpi = 300;
            var dpi_ = Dpi;
            RenderTargetBitmap Img;
            try
            {
                Img = new RenderTargetBitmap((int)(boundsMargin.Width * Dpi / 96),
                                            (int)(boundsMargin.Height * Dpi / 96), Dpi, dpi_, PixelFormats.Pbgra32);
            }
            catch
            {
                // If the bitmap cannot be created at the chart's size (for instance when the chart
                // has no height yet), a bitmap of 100 × 100 units is used instead. That is 312 ×
                // 312 pixels, and an image is still returned.
                Img = new RenderTargetBitmap((int)(100 * Dpi / 96),
                                        (int)(100 * Dpi / 96), Dpi, dpi_, PixelFormats.Pbgra32);
            }
            // The chart is painted through a VisualBrush onto a DrawingVisual, which is then
            // rendered into the bitmap at the chosen size.
            var drawingVisual_ = new DrawingVisual();
            using (DrawingContext drawingContext_ = drawingVisual_.RenderOpen())
            {

                var visualBrush_ = new VisualBrush(o);
                drawingContext_.DrawRectangle(visualBrush_, null, new System.Windows.Rect(new System.Windows.Point(), boundsMargin.Size));
            }
            Img.Render(drawingVisual_);
            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(Img));
            // The PNG bytes stay in this stream, which is rewound before loading. The stream is
            // not disposed because a GDI+ image loaded from a stream needs that stream for as long
            // as the image is used.
            MemoryStream memoryStreamImage = new MemoryStream();

            pngBitmapEncoder.Save(memoryStreamImage);
            memoryStreamImage.Seek(0, System.IO.SeekOrigin.Begin);

            return System.Drawing.Image.FromStream(memoryStreamImage);
        }

        public override void GenerateHeader(string date)
        {
            // Layout is in twips. The title starts 2520 twips (1.75 inch) from the left and spans
            // the rest of the layout width, and the header is 720 twips (half an inch) tall.
            var headerWidth = (int)this.ReportDocument.Layout.Width - 2520;

            var header = ReportDocument.Sections[SectionTypeEnum.Header];
            header.Height = 720;
            header.Visible = true;
            header.BackColor = Colors.White;


            // Fields take the document font that is current when they are added, so each font
            // assignment comes before its Add.
            this.ReportDocument.Font = this.Font20;
            var fieldTitle = header.Fields.Add("FldTitle", this.Title, 2520, 0, headerWidth, 490);
            fieldTitle.Align = FieldAlignEnum.LeftTop;
            fieldTitle.ForeColor = Colors.Black;
            this.ReportDocument.Font = this.Font12;

            // For older specs, a red warning with the version text is added below the title, at
            // 600 twips.
            if (m_OlderSpecVersionThan_5_4_1)
            {
                var fieldSpec = header.Fields.Add("FldSpec", CommonViewModel.GetLocalizedContent("UIGear_OlderSpecVersion") + m_OlderSpecVersion, 0, 600, headerWidth, 440);
                fieldSpec.Align = FieldAlignEnum.LeftTop;
                fieldSpec.ForeColor = Colors.Red;
                this.ReportDocument.Font = this.Font10;
            }
        }

        /// <summary>
        /// Populates the report document with the gearing summary information,
        /// sets fonts, colors and layout of the report fields.
        /// </summary>
        private void CreateReport()
        {
            // The order of steps matters. The header must exist before the graph branch copies its
            // fields. The recordset must be set before the column loop below reads view.Table.
            var reportDate = DateTime.Now.ToString(@"U", CultureInfo.CurrentCulture);
            GenerateHeader(reportDate);
            GenerateFooter(reportDate, ReportManager.Instance.VersionNumber);
            DataView view;
            if (m_OlderSpecVersionThan_5_4_1)
            {
                view = CreateSummaryDataSourceForOlderSpecThan5_4_1();
            }
            else
            {
                view = this.CreateSummaryDataSource();
            }
            this.ReportDocument.DataSource.Recordset = view;

            const string GROUP_FIELD_NAME = "Category";
            // With a graph, the chart group is added first and becomes GroupHeader1, which pushes
            // the category group to GroupHeader2. Without a graph, the category group is
            // GroupHeader1. The handler's m_sectionType and the section chosen below follow the
            // same rule. NoSort keeps the data source's row order, so each category's rows must
            // already be contiguous.
            if (m_ShowGraph)
            {
                ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort);
            }

            ReportDocument.Groups.Add("CategoryGroup", GROUP_FIELD_NAME, SortEnum.NoSort);

            Field fieldToBeEdited;
            Section section;
            int col;
            int[] propSizeOfCol;
            FieldAlignEnum[] colAlign;
            section = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            if (m_ShowGraph)
            {
                // For Chart
                section.Height = 8 * 702;
                // The chart header is 8 × 702 = 5616 twips (3.9 inches) tall. The page header's
                // fields are copied into it and the page header is hidden, so the title appears
                // with the chart rather than in the page header.
                section.Visible = true;
                section.Repeat = false;
                foreach (Field field_ in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
                {
                    section.Fields.Add(field_);
                }
                ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;
                fieldToBeEdited = section.Fields[0];
                int width; float headerHeight;
                // A title over 30 characters lowers the chart heading. headerHeight is then 288 +
                // 680 = 968 twips, otherwise 288 + 500 = 788, and the heading sits 250 twips below
                // that, at 1218 or 1038.
                if (this.m_ReportTitle.Length > 30)
                {
                    width = 680;
                }
                else
                {
                    width = 500;
                }
                headerHeight = (288 + width);
                col = 0;
                // Only the first entry is read; it gives the heading the full layout width.
                int[] colWidths = new[]
                {
                    (int) ReportDocument.Layout.Width,
                    (int) (0 * ReportDocument.Layout.Width),
                    (int) (0 * ReportDocument.Layout.Width),
                    (int) (0 * ReportDocument.Layout.Width),
                    (int) (0 * ReportDocument.Layout.Width)
                };

                propSizeOfCol = new[]
                {
                    (int) (0.31 * ReportDocument.Layout.Width),
                    (int) (0.11 * ReportDocument.Layout.Width),
                    (int) (0.18 * ReportDocument.Layout.Width),
                    (int) (0.31 * ReportDocument.Layout.Width),
                    (int) (0.12 * ReportDocument.Layout.Width)
                };

                colAlign = new[]
                                                {
                                                    FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom,
                                                    FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom
                                                };

                Rectangle bounds = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_20PT);
                bounds.Y = GROUP_HEADER_HALF_HEIGHT;


                // The heading is added in 14 pt, and the font is then reset to 10 pt for the
                // labels added next.
                this.ReportDocument.Font = Font14;
                fieldToBeEdited = section.Fields.Add(@"Hdr", @CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Graph"),
                    bounds);
                fieldToBeEdited.Width = colWidths[col];
                fieldToBeEdited.Calculated = true;
                fieldToBeEdited.ForeColor = Colors.DarkRed;
                fieldToBeEdited.BackColor = System.Windows.Media.Colors.White;
                fieldToBeEdited.Font.Bold = true;
                fieldToBeEdited.Font.Underline = true;
                fieldToBeEdited.Align = FieldAlignEnum.LeftMiddle;
                fieldToBeEdited.Location = new PointF(0, headerHeight + 250);
                // Recorded after the heading is added, so it equals the index of the next field,
                // the recommendation label. The handler counts from this index, so the three
                // fields added in the loop must keep their order.
                this.m_FirstChartFieldIndex = section.Fields.Count;
                this.ReportDocument.Font = this.Font10;

                string[] recommendationheader =
                    new[]
                    {
                                        CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Recommendation_Summary") +this.m_ReportTitle
                    };
                //Rearranging the graph since there is no MPH line graph for chinese version
                headerHeight += 1200;

                // Runs once, for the single chart. With a short title the chart starts at 788 +
                // 1200 + 260 = 2248 twips.
                for (int i = 0; i < 1; i++)
                {
                    //field also contains the non-bold vehicle description but bolding that wont be a good idea (loses the vehicle description)
                    //creating a fake field to write the bolded text

                    section.Fields.Add("Label" + i, recommendationheader[i], 0, 645, 9500, 260);
                    headerHeight += 260;

                    fieldToBeEdited = new Field();
                    fieldToBeEdited.Name = string.Format("Chart{0}", i);
                    fieldToBeEdited.PictureScale = PictureScaleEnum.Stretch;
                    fieldToBeEdited.MarginBottom = 43.2;
                    fieldToBeEdited.Location = new PointF(0, headerHeight);
                    // Image pixels are at 300 DPI and report units are twips (1440 per inch), so
                    // 1440 / 300 = 4.8 converts pixels to twips. A 2031-pixel-wide image becomes
                    // about 9749 twips. The picture itself is attached later, in
                    // ReportDocument_StartSection.
                    fieldToBeEdited.Size = new SizeF(m_ChartImages[i, 0].Size.Width * 4.8f, m_ChartImages[i, 0].Size.Height * 4.8f);
                    section.Fields.Add(fieldToBeEdited);

                    // This RPM label is the third field of the group. The handler shows it in bold
                    // red only when IsOutOfrange is set and hides it otherwise.
                    section.Fields.Add("Label" + i, CommonViewModel.GetLocalizedContent("UISpec_GDCalcPageLblRPMOut"), 0, 4600, 3000, 260);
                }
            }
            else
            {

                // Without a graph, the recommendation summary heading and spec title go into the
                // page header, below the 490-twip title field.
                ReportDocument.Sections[SectionTypeEnum.Header].Fields.Add(
                    "LabelTitle",
                    CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Recommendation_Summary") +
                    this.m_ReportTitle, 0, 645, 9500, 310);

            }

            // For Black line

            if (m_ShowGraph)
            {
                // When there is no graph, section is still GroupHeader1, so this always targets
                // the category group header.
                section = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            }
            // The category header is 54 × 12 = 648 twips tall. Its first field is a 43-twip strip,
            // slightly wider than the page, with a dark red border that draws a rule line. Because
            // it is Fields[0], the handler resets its border colour at each category start.
            section.Height = 54 * 12;

            section.Visible = true;
            section.Repeat = false;
            fieldToBeEdited = section.Fields.Add("whiteSpace", "", new Rectangle(-5, -15, (int)ReportDocument.Layout.Width + 7, 43));
            fieldToBeEdited.BackColor = System.Windows.Media.Colors.White;
            fieldToBeEdited.BorderColor = System.Windows.Media.Colors.DarkRed;
            fieldToBeEdited.RTF = false;


            this.ReportDocument.Font = this.Font14;
            Section detail = ReportDocument.Sections[SectionTypeEnum.Detail];
            // Detail rows start at 300 twips tall; the detail fields can grow or shrink with word
            // wrap.
            detail.Height = 300;

            detail.Visible = true;
            col = 0;
            // Column shares of the layout width. The table's columns are Category, Description and
            // Value1, in that order, and Category is skipped. Description therefore gets 74% and
            // Value1 gets 16%.
            propSizeOfCol = new[]
                {
                    (int) (0.74 * ReportDocument.Layout.Width),
                    (int) (0.16 * ReportDocument.Layout.Width),
                    (int) (0.1 * ReportDocument.Layout.Width)
                };

            colAlign = new[]
                           {
                               FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom, FieldAlignEnum.LeftBottom
                           };

            Rectangle bounds1 = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            foreach (DataColumn fld in view.Table.Columns)
            {
                if (string.CompareOrdinal(fld.ColumnName, GROUP_FIELD_NAME) != 0)
                {
                    string headerName;
                    bool isCalculatedField;

                    // The Description column's header text is the expression "Category", marked as
                    // calculated, so each group header shows the current category value. The
                    // Value1 header is an empty static label.
                    if (string.CompareOrdinal(fld.ColumnName, @"Description") == 0)
                    {
                        headerName = GROUP_FIELD_NAME;
                        isCalculatedField = true;
                    }
                    else
                    {
                        headerName = string.Empty;
                        isCalculatedField = false;
                    }

                    // Header labels sit in the lower part of the group header, from
                    // GROUP_HEADER_HALF_HEIGHT down to its bottom.
                    bounds1.Y = GROUP_HEADER_HALF_HEIGHT;
                    bounds1.Height = (int)section.Height - GROUP_HEADER_HALF_HEIGHT;
                    bounds1.Width = propSizeOfCol[col];
                    this.ReportDocument.Font = Font14;
                    fieldToBeEdited = section.Fields.Add(fld.ColumnName + @"Hdr", headerName,
                        bounds1);
                    fieldToBeEdited.Calculated = isCalculatedField;
                    fieldToBeEdited.ForeColor = Colors.DarkRed;
                    fieldToBeEdited.BorderColor = System.Windows.Media.Colors.DarkRed;
                    fieldToBeEdited.Font.Bold = true;
                    fieldToBeEdited.Font.Underline = true;
                    fieldToBeEdited.Align = FieldAlignEnum.LeftMiddle;
                    bounds1.Y = 0;
                    bounds1.Height = (int)detail.Height;
                    bounds1.Width = propSizeOfCol[col];
                    this.ReportDocument.Font = Font11;

                    // Detail fields are named fld0 and fld1 in column order, and the bracketed
                    // column name binds each one to its column. The handler addresses them as
                    // Detail Fields[0] (Description) and Fields[1] (Value1), so their order must
                    // stay the same.
                    var fieldName = string.Format("fld{0}", col++);
                    fieldToBeEdited = detail.Fields.Add(fieldName, "[" + fld.ColumnName + "]",
                        bounds1);
                    fieldToBeEdited.Calculated = true;
                    fieldToBeEdited.WordWrap = true;
                    fieldToBeEdited.CanShrink = true;
                    fieldToBeEdited.CanGrow = true;

                    // col was already incremented when the name was built, hence col - 1 for this
                    // column's alignment.
                    fieldToBeEdited.Align = colAlign[col - 1];
                    fieldToBeEdited.MarginBottom = 43;
                    fieldToBeEdited.RTF = false;
                    // Shifts the bounds right by this column's width, so the next column starts
                    // where this one ends.
                    bounds1.Offset(bounds1.Width, 0);
                }
            }

            // The handler must be attached before Render, which raises StartSection for each
            // section as it is laid out.
            ReportDocument.StartSection += this.ReportDocument_StartSection;
            ReportDocument.Render();

        }

        /// <summary>
        /// Chooses the export format from filterIndex: 2 gives Excel, 3 gives RTF, and any other
        /// value, including 0 or 1, gives PDF.
        /// </summary>
        public void ExportGearingReport(String fileName, int filterIndex)
        {
            FileFormatEnum formatType;
            switch (filterIndex)
            {
                case 2:
                    formatType = FileFormatEnum.Excel;
                    break;
                case 3:
                    formatType = FileFormatEnum.RTF;
                    break;
                default:
                    formatType = FileFormatEnum.PDF;
                    break;
            }
            ReportDocument.RenderToFile(fileName, formatType);
        }

        /// <summary>
        /// Set once the chart picture has been placed, so later GroupHeader1 starts do not place it
        /// again.
        /// </summary>
        private bool m_GraphShown;

        /// <summary>
        /// The section treated as the category header: GroupHeader2 with a graph and GroupHeader1
        /// without, matching the group order in CreateReport.
        /// </summary>
        C1.C1Report.SectionTypeEnum m_sectionType;

        /// <summary>
        /// Event handler for starting a report section.
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">.</param>
        private void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            // Adjusts fields just before each section renders. The detail fields are single
            // objects reused for every row, so whatever is set here stays in effect for later rows
            // until another branch changes it. Each layout branch therefore sets its own widths,
            // wrapping and position. Any exception is logged and swallowed, so rendering
            // continues.
            try
            {

                if (m_ShowGraph && !m_GraphShown)
                {
                    if (e.Section == SectionTypeEnum.GroupHeader1)
                    {
                        // graphfieldStart is incremented before use. With a start index n, the
                        // loop reads n + 1 (chart picture), n + 2 (RPM label) and n
                        // (recommendation label), matching the order in which CreateReport adds
                        // them.
                        int graphfieldStart = m_FirstChartFieldIndex;
                        Field fld;
                        for (int startField = 0; startField < 1; startField++)
                        {
                            graphfieldStart++;
                            fld = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[startField + graphfieldStart];
                            // A copy of the static image is handed to the field. If no image was
                            // captured, the picture field is hidden instead.
                            if (m_ChartImages[startField, m_GroupHeaderSectionCount] != null)
                                fld.Picture = new Bitmap(m_ChartImages[startField, m_GroupHeaderSectionCount]);
                            else fld.Visible = false;

                            fld = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[startField + graphfieldStart + 1];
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
                            fld = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[startField + graphfieldStart - 1];
                            if (fld != null)
                            {
                                fld.Font.Bold = true;
                                fld.Font = this.Font12;
                                fld.Visible = true;
                                // The recommendation label is set to 12 pt and made visible.
                                // Labels over 75 characters get 2400 × 70 / 300 = 560 twips of
                                // height for wrapped text; shorter ones get 270.
                                if (fld.Text.Length > 75)
                                    fld.Height = 2400 * 70 / 300.0;
                                else
                                    fld.Height = 270;
                                fld.WordWrap = true;
                            }
                        }

                        m_GraphShown = true;
                        m_GroupHeaderSectionCount = m_GroupHeaderSectionCount + 1;
                    }
                }

                if (m_ShowGraph)
                {
                    m_sectionType = C1.C1Report.SectionTypeEnum.GroupHeader2;
                }
                else
                {
                    m_sectionType = C1.C1Report.SectionTypeEnum.GroupHeader1;
                }
                // Counts category headers. When there are no recommendations, the second header is
                // the inputs, so the count is bumped from 2 to 3. This keeps inputs at 3, outputs
                // at 4 and assessment at 5 in both cases.
                if (e.Section == m_sectionType)
                {
                    this.m_HeaderCount = this.m_HeaderCount + 1;
                    if ((this.m_HeaderCount == 2) && ((m_Recommendation == null) || (m_Recommendation.Count == 0)))
                    {
                        this.m_HeaderCount = this.m_HeaderCount + 1;
                    }
                    // At each category start, the header is made visible and its first field, the
                    // rule strip, gets its dark red border.
                    this.ReportDocument.Sections[m_sectionType].Visible = true;
                    this.ReportDocument.Sections[m_sectionType].Fields[0].BorderColor = System.Windows.Media.Colors.DarkRed;
                }

                if (e.Section == SectionTypeEnum.Detail)
                {
                    // Counts of 5 and up (assessment, note, validation, disclaimer) put most of
                    // their text in Description. Description therefore takes 95% of the width and
                    // Value1 the last 5%.
                    if (m_HeaderCount >= 5)
                    {
                        // Recommendations 2-6
                        this.ReportDocument.Sections.Detail.Fields[0].Width = this.ReportDocument.Layout.Width * 0.95;
                        this.ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        this.ReportDocument.Sections.Detail.Fields[1].Width = this.ReportDocument.Layout.Width * 0.05;
                        this.ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)this.ReportDocument.Sections.Detail.Fields[0].Width, (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        this.ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        if (this.m_HeaderCount == 5)
                        {
                            m_RecommendationHeaderRows = m_RecommendationHeaderRows + 1;

                            //Color Handling
                            this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                            if (m_ColorCode == AssessmentColorCode.Yellow)
                            {
                                this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.Yellow;
                            }
                            else if (m_ColorCode == AssessmentColorCode.Green)
                            {
                                this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.Green;
                            }
                            else if (m_ColorCode == AssessmentColorCode.Red) // Aborted
                            {
                                this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.Red;
                            }

                            if (m_RecommendationHeaderRows == 2)
                            {
                                if (m_DisplayColor)
                                {
                                    this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                                    this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.Green;
                                }
                                else
                                {
                                    this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                                }
                            }
                            this.ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                        }

                        // The note section (count 6) gets a solid dark orange border of width 2.
                        // Count 7 is the performance validation section, or the disclaimer when
                        // SliderValue is 0, and is shown plain. Every other count of 5 or more is
                        // white and italic.
                        if (this.m_HeaderCount == 6)
                        {
                            this.ReportDocument.Sections.Detail.Fields[0].BorderStyle = BorderStyleEnum.Solid;
                            this.ReportDocument.Sections.Detail.Fields[0].BorderColor = System.Windows.Media.Colors.DarkOrange;
                            this.ReportDocument.Sections.Detail.Fields[0].LineWidth = 2;
                        }
                        else if (this.m_HeaderCount == 7)
                        {
                            this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                            this.ReportDocument.Sections.Detail.Fields[0].BorderColor = System.Windows.Media.Colors.White;
                            this.ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                        }
                        else
                        {
                            this.ReportDocument.Sections.Detail.Fields[0].BackColor = System.Windows.Media.Colors.White;
                            this.ReportDocument.Sections.Detail.Fields[0].BorderColor = System.Windows.Media.Colors.White;
                            this.ReportDocument.Sections.Detail.Fields[0].Font.Italic = true;
                        }
                    }
                    else if (m_HeaderCount == 2)
                    {
                        // The sections "Greared Condition" & "Results at Greared Condition"
                        this.ReportDocument.Sections.Detail.Fields[0].Width = (int)this.ReportDocument.Layout.Width * 0.05;
                        // Recommendation rows hold their number in Description and their text in
                        // Value1. The first column is therefore 5% wide and the second 95%, placed
                        // at the first column's right edge.
                        this.ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        this.ReportDocument.Sections.Detail.Fields[1].Width = (int)this.ReportDocument.Layout.Width * 0.95;

                        //Location where value goes.

                        this.ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)this.ReportDocument.Sections.Detail.Fields[0].Width, (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);

                        this.ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                    }
                    else if (m_HeaderCount == 1)
                    {
                        // Recommendation 1 Header
                        this.ReportDocument.Sections.Detail.Fields[0].Width = this.ReportDocument.Layout.Width * 0.7;
                        // Vehicle profile rows (count 1) use 70% of the width for the label and
                        // 40% for the value. Both wrap, and the value is placed at the label's
                        // right edge.
                        this.ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        this.ReportDocument.Sections.Detail.Fields[1].Width = this.ReportDocument.Layout.Width * 0.4;
                        this.ReportDocument.Sections.Detail.Fields[1].WordWrap = true;
                        this.ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)this.ReportDocument.Sections.Detail.Fields[0].Width, (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                    else
                    {
                        // Gearing Conditions and Calculator Results - Vehicle Speed, Macimum Grade Speed
                        this.ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.7;
                        // Inputs and outputs (counts 3 and 4) use the same 70/40 split without
                        // wrapping, so each label and value pair stays on one line.
                        this.ReportDocument.Sections.Detail.Fields[0].WordWrap = false;
                        this.ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.4;

                        //Location where value goes.

                        this.ReportDocument.Sections.Detail.Fields[1].WordWrap = false;
                        this.ReportDocument.Sections.Detail.Fields[1].Location = new Point((int)this.ReportDocument.Sections.Detail.Fields[0].Width, (int)this.ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else if ((e.Section == SectionTypeEnum.GroupFooter1) &&
                    this.ReportDocument.Sections.Detail.Fields[0].Value.Equals(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_GearingReportDisclaimer_7")))
                {
                    // GroupFooter1 starts after the last detail row of its group, so Fields[0]
                    // still holds that row's value. Disclaimer 7 is the last row
                    // CreateSummaryDataSource adds, and a match makes it bold and upright.
                    this.ReportDocument.Sections.Detail.Fields[0].Font.Bold = true;
                    this.ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                }
            }
            catch (Exception ex)
            {
                // Log and keep going.
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// Creates the summary data source from the gearing profile and assessment view models.
        /// </summary>
        /// <returns>Dataview of summary data</returns>
        private DataView CreateSummaryDataSource()
        {
            // Rows are added category by category, in the order the handler's m_HeaderCount
            // expects. Because the report groups with NoSort, each category's rows must stay
            // contiguous. Rows given fewer values than there are columns leave Value1 empty. Rows
            // with an empty Description act as spacing.
            string temp = string.Empty;
            string unitConvertror = string.Empty;
            string fieldValueToDisplay = string.Empty;
            var displayUnits = ReportManager.Instance.DisplayEnglishUnits;

            var dtDataset = new DataTable("USGearingSummaryDataTable");

            dtDataset.Columns.Add("Category", typeof(string));
            dtDataset.Columns.Add("Description", typeof(string));
            dtDataset.Columns.Add("Value1", typeof(string));
            string category = string.Empty;

            // Numbers the recommendation rows; it advances for every recommendation.
            int i = 0;
            category = CommonViewModel.GetLocalizedContent("Report_VehicleProfile");
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Application_Type"),
                ViewGearing.GearingProfile.ApplicationModel.Application.Display);
            dtDataset.Rows.Add(
               category,
                CommonViewModel.GetLocalizedContent("Report_Engine_Type"),
                ViewGearing.GearingProfile.Engine.Display);
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("Profile_Emission"),
                ViewGearing.GearingProfile.Emission.Display);
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_YourDriveline"),
                ViewGearing.GearingProfile.DriveLine.Display);

            dtDataset.Rows.Add(
                 category,
                 CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassA")
                 ,
                ViewGearing.GearingProfile.RoadClassA + " %");

            dtDataset.Rows.Add(
                 category,
                 CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassB")
                 ,
                ViewGearing.GearingProfile.RoadClassB + " %");

            dtDataset.Rows.Add(
                 category,
                 CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassC")
                 ,

                ViewGearing.GearingProfile.RoadClassC + " %");

            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassD")
                ,
               ViewGearing.GearingProfile.RoadClassD + " %");
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RatedGCW"),
                ViewGearing.GearingProfile.MaxWeight.ToString() + " " + ViewGearing.GearingProfile.WeightUnit);
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_OperationalObjective"),
                ViewGearing.GearingProfile.UserGauge.Display);
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RatedHorsePower"),
                ViewGearing.GearingProfile.USHorsePower.HP.Display
                );
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_PeakTorque"),
                ViewGearing.GearingProfile.Torque.ToString() + " " + ViewGearing.GearingProfile.TorqueUnit
                );
            dtDataset.Rows.Add(
                category,
                CommonViewModel.GetLocalizedContent("Profile_CruiseSpeed"),
                ViewList.GeraingProfilevm.GearingProfile.CruiseSpeed.ToString() + " " + ViewList.GeraingProfilevm.GearingProfile.VehicleSpeedUnit
                );
            // With SliderValue 0, the optional cab, sleeper, trailer and accessory-power rows join
            // the vehicle profile as label and value pairs. Otherwise they appear later under
            // performance validation as single "label: value" lines. Each is added only when its
            // model object is not null.
            if (ViewGearing.GearingProfile.SliderValue == 0)
            {
                // *********************Define Other Parameter*******//****************

                if (ViewGearing.GearingProfile.ApplicationModel.CabStyle != null)
                {
                    dtDataset.Rows.Add(
                        category,
                        CommonViewModel.GetLocalizedContent("Profile_Cab_Style"),
                        ViewGearing.GearingProfile.ApplicationModel.CabStyle.Display);
                }
                if (ViewGearing.GearingProfile.ApplicationModel.Sleeper != null)
                {
                    dtDataset.Rows.Add(
                        category,
                        CommonViewModel.GetLocalizedContent("Profile_Sleeper"),
                        ViewGearing.GearingProfile.ApplicationModel.Sleeper.Display);
                }
                if (ViewGearing.GearingProfile.ApplicationModel.Trailer != null)
                {
                    dtDataset.Rows.Add(
                        category,
                        CommonViewModel.GetLocalizedContent("Profile_Trailer"),
                        ViewGearing.GearingProfile.ApplicationModel.Trailer.Display);
                }
                if (ViewGearing.GearingProfile.ApplicationModel.AccessoryPowerLost != null)
                {
                    dtDataset.Rows.Add(
                        category,
                        CommonViewModel.GetLocalizedContent("Profile_Accessory_Power_Lost"),
                        ViewGearing.GearingProfile.ApplicationModel.AccessoryPowerLost.Value);
                }
            }
            // The down-speed row is added only when the question was asked; its answer comes from
            // IsDirectDriveSpec.
            if (!ViewList.GeraingProfilevm.GearingProfile.AskDownSpeedQuestion)
            {
                //ok
            }
            else
            {
                dtDataset.Rows.Add(
                    category,
                    CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_AllowDownSpeed"),
                    ViewList.GeraingProfilevm.GearingProfile.IsDirectDriveSpec
                        ? CommonViewModel.GetLocalizedContent("Common_LblYes")
                        : CommonViewModel.GetLocalizedContent("Common_LblNo"));
            }
            // Two blank rows separate the vehicle profile from the next category.
            dtDataset.Rows.Add(
                category,
                string.Empty);
            dtDataset.Rows.Add(
                category,
                string.Empty);

            category = CommonViewModel.GetLocalizedContent("Report_GearingRecommendation");
            if ((m_Recommendation != null) && m_Recommendation.Count > 0)
            {
                var lngStructArg = 0;
                foreach (var fld in m_Recommendation)
                {
                    // Without arguments, the master text is used as it is and numbered "1",
                    // whatever its position in the list.
                    if (fld.arguments == null)
                    {
                        fieldValueToDisplay = string.Empty + fld.masterText;
                        dtDataset.Rows.Add(
                           category,
                           (1).ToString() ?? string.Empty,fieldValueToDisplay
                           );
                    }
                    else
                    {
                        temp = string.Empty + fld.masterText;
                        // Placeholders are filled by position. "Use {0} ratio at {1} rpm" splits
                        // into "Use ", "0} ratio at " and "1} rpm". Dropping the first two
                        // characters of each later piece gives " ratio at " and " rpm", and
                        // interleaving these with arguments A and B yields "Use A ratio at B rpm".
                        // The digit itself is ignored, so each placeholder must be a single digit,
                        // and there must be at least as many placeholders as arguments.
                        var splitNubmers = fld.masterText.Split('{');
                        var arrFormatIndex = new string[splitNubmers.Length - 1];
                        for (var idx = 0; idx < (splitNubmers.Length - 1); idx++)
                        {
                            arrFormatIndex[idx] = splitNubmers[idx + 1].Substring(2, splitNubmers[idx + 1].Length - 2);
                        }
                        var argCounts = splitNubmers.Length;
                        temp = splitNubmers[0];
                        lngStructArg = 0;
                        while (lngStructArg < fld.arguments.Count)
                        {
                            unitConvertror = fld.arguments[lngStructArg];
                            temp = temp + unitConvertror;
                            temp = temp + arrFormatIndex[lngStructArg];
                            lngStructArg = lngStructArg + 1;
                        }

                        dtDataset.Rows.Add(
                           category,
                           (i + 1).ToString() ?? string.Empty, temp ?? string.Empty
                           );
                    }
                    i++;
                }
            }

            // In the inputs section, the transmission, tire and axle values are each combined with
            // their descriptive info into one value string.
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Input");

            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_EngLblCruiseSpeed"),
              ViewGearing.GearingProfile.CruiseSpeed + " " + ViewGearing.GearingProfile.VehicleSpeedUnit
                );
            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_GrossWeight"),
              ViewGearing.GearingProfile.MaxWeight + " " + ViewGearing.GearingProfile.WeightUnit
                );
            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_TopGear_Ratio"),
              ViewGearing.GearingProfile.Transmission.TopGearRatio + ", " + ViewGearing.GearingProfile.Transmission.TransmissionInfo
                );
            dtDataset.Rows.Add(category,  CommonViewModel.GetLocalizedContent("UIGear_USLowGearRatio"),
              ViewGearing.GearingProfile.Transmission.LowGearRatio
                );

            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("UISpec_GDCalcPageLblGearRatioRatio"),
             ViewGearing.GearingProfile.Transmission.GearDownRatio
                );

            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_USNumberOfGears"),
            ViewGearing.GearingProfile.Transmission.NumberOfGears
                );
            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_Tire_Size"),
             ViewGearing.GearingProfile.TireSize + " " + ViewGearing.GearingProfile.Tire.TireInfo
                );
            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_Axle_Ratio"),
             ViewGearing.GearingProfile.RearAxleRatio + ", " + ViewGearing.GearingProfile.AxleRatio.AxleInfo
                );

            // Output values come from the assessment view model. The max-grade row embeds the RPM
            // and vehicle speed at maximum top-gear grade in its description.
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Output");

            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_RPMINT"),
               ViewList.GearingAssesment.RPMCalculated
                );
            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_RPM65"),
               ViewList.GearingAssesment.RPM_At_65
                );

            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_RPMGearDown"),
                ViewList.GearingAssesment.RPM_At_GearDown
                );

            dtDataset.Rows.Add(category,CommonViewModel.GetLocalizedContent("Gearing_Startability"),
                ViewList.GearingAssesment.Startability
                );

            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_Gradeability"),
                ViewList.GearingAssesment.GradeAtCruiseSpeedCalculated
                );


            dtDataset.Rows.Add(category,
              CommonViewModel.GetLocalizedContent("Gearing_MaxGradeabilityInTopGearAt") + " " + ViewList.GearingAssesment.RpmAtMaxGradeTopGear + " " + CommonViewModel.GetLocalizedContent("Gearing_RPM") + " / " + ViewList.GearingAssesment.VehicleSpeedAtMaxGradeTopGear + " " + CommonViewModel.GetLocalizedContent("Gearing_MPH"),
                  ViewList.GearingAssesment.GradeInTopGearCalculated
                  );

            dtDataset.Rows.Add(category,
               string.Empty
                );

            // This is the category counted as 5. Each assessment message is added only when
            // present, plus the gear-down message when IsGeardownGradeBig is true.
            category = CommonViewModel.GetLocalizedContent("Report_GearingAssessment");
            if (ViewList.GearingAssesment.MinimumRequirementAssessment != null)
            {
                dtDataset.Rows.Add(category, ViewList.GearingAssesment.MinimumRequirementAssessment
                    );
            }

            if (ViewList.GearingAssesment.CustomerGoalAssessment != null)
            {
                dtDataset.Rows.Add(category, ViewList.GearingAssesment.CustomerGoalAssessment
                    );
            }

            if (ViewList.GearingAssesment.GearingGuidance != null)
            {
                dtDataset.Rows.Add(category, ViewList.GearingAssesment.GearingGuidance
                    );
            }

            if (ViewList.GearingAssesment.IsGeardownGradeBig)
            {
                dtDataset.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("Gearing_GeardownMessage")
                    );
            }

            dtDataset.Rows.Add(category,
                   string.Empty
                    );

            // The note category, counted as 6, holds one note row followed by a blank row.
            category = CommonViewModel.GetLocalizedContent("Report_GearingNote");
            dtDataset.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_GearingNote"),
                   string.Empty
                    );

            dtDataset.Rows.Add(category,
                   string.Empty
                    );

            // Performance validation exists only when SliderValue is not 0. Its presence shifts
            // the disclaimer from header count 7 to 8.
            if (ViewGearing.GearingProfile.SliderValue != 0)
            {
                category = CommonViewModel.GetLocalizedContent("Report_PerformanceValidation");
                if (ViewGearing.GearingProfile.ApplicationModel.CabStyle != null)
                {
                    dtDataset.Rows.Add(category,
                       CommonViewModel.GetLocalizedContent("Profile_Cab_Style") + ": " + ViewGearing.GearingProfile.ApplicationModel.CabStyle.Display
                        );
                }
                if (ViewGearing.GearingProfile.ApplicationModel.Sleeper != null)
                {
                    dtDataset.Rows.Add(category,
                       CommonViewModel.GetLocalizedContent("Profile_Sleeper") + ":    " + ViewGearing.GearingProfile.ApplicationModel.Sleeper.Display
                        );
                }
                if (ViewGearing.GearingProfile.ApplicationModel.Trailer != null)
                {
                    dtDataset.Rows.Add(category,
                       CommonViewModel.GetLocalizedContent("Profile_Trailer") + ":      " + ViewGearing.GearingProfile.ApplicationModel.Trailer.Display
                        );
                }
                if (ViewGearing.GearingProfile.ApplicationModel.AccessoryPowerLost != null)
                {
                    dtDataset.Rows.Add(category,
                       CommonViewModel.GetLocalizedContent("Profile_Accessory_Power_Lost") + ":     " + ViewGearing.GearingProfile.ApplicationModel.AccessoryPowerLost.Value
                        );
                }
                // The top messages and the gear-down message are each added only when present.
                if (ViewList.GearingAssesment.Top1Message != null)
                {
                    dtDataset.Rows.Add(category, ViewList.GearingAssesment.Top1Message
                        );
                }

                if (ViewList.GearingAssesment.Top2Message != null)
                {
                    dtDataset.Rows.Add(category, ViewList.GearingAssesment.Top2Message
                        );
                }

                if (ViewList.GearingAssesment.GeardownMessage != null)
                {
                    dtDataset.Rows.Add(category, ViewList.GearingAssesment.GeardownMessage
                        );
                }
                dtDataset.Rows.Add(category,
                       string.Empty
                        );

            }

            // Disclaimers are added in the order 1, 8, then 2 through 7, so disclaimer 7 is the
            // last row of the table, which the GroupFooter1 check relies on. A missing
            // localization becomes an empty string.
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Disclaimer");
            dtDataset.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("Report_GearingReportDisclaimer_1") ?? string.Empty
                );
            dtDataset.Rows.Add(category,
                CommonViewModel.GetLocalizedContent("Report_GearingReportDisclaimer_8") ?? string.Empty
                );
            for (int j = 2; j < 8; j++)
            {
                dtDataset.Rows.Add(category,
                    CommonViewModel.GetLocalizedContent("Report_GearingReportDisclaimer_" + j) ?? string.Empty
                    );
            }

            // The default view keeps insertion order, with no sort or filter.
            return dtDataset.DefaultView;
        }
        private DataView CreateSummaryDataSourceForOlderSpecThan5_4_1()
        {
            var displayUnits = ReportManager.Instance.DisplayEnglishUnits;

            var dtDataset = new DataTable("USGearingSummaryDataTable");

            return dtDataset.DefaultView;
        }
    }
}
