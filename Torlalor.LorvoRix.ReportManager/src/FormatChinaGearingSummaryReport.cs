/*
 * Builds and renders a printable gearing summary report from a vehicle gearing list view model
 * with the C1Report engine. A caller first passes a laid-out chart to RenderChartImage, which
 * turns it into a PNG-backed image in the static m_ChartImages slot, then calls
 * FormatAsSummaryReport, which sets the title and runs CreateReport. CreateReport writes the title
 * header, flattens profile inputs, gearing inputs, outputs, the assessment and disclaimer text
 * into a five-column table, groups it by category (with a chart group in front when the graph is
 * shown), and lays out header and detail fields. ReportDocument_StartSection is hooked just before
 * Render and restyles the shared fields section by section, using counters and flags held in
 * instance fields.
 */
using C1.C1Report;
using C1.WPF.C1Chart;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using MultilingualFramework.ViewModels;
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Relies on ReportDocument, the font set, the size constants and GenerateFooter from
    /// BaseReportTemplate, since none of them is declared in this class.
    /// </summary>
    public class FormatChinaGearingSummaryReport : BaseReportTemplate
    {
        #region Private Variables

        /// <summary>
        /// Overwritten by FormatAsSummaryReport; when true a chart group is added in front, so the
        /// category names move from GroupHeader1 to GroupHeader2.
        /// </summary>
        private bool m_ShowGraph = true;
        private PowerSpec.VehicleGearing.ListViewModel m_ListViewModel;
        /// <summary>
        /// Stops the chart fields from being filled again if GroupHeader1 starts more than once
        /// during one render.
        /// </summary>
        private bool m_GraphShown = false;
        /// <summary>
        /// Static and so shared by every instance: whatever RenderChartImage stored last is what
        /// any report picks up. The [0,0] entry must hold an image before a graph report is built,
        /// because CreateReport reads its Size to size the chart field.
        /// </summary>
        public static Image[,] m_ChartImages = new Image[1, 1];
        public static C1Chart m_chart;
        /// <summary>
        /// Set to the GroupHeader1 field count just after the "Hdr" field is added, which is the
        /// index of the summary label; the handler steps one past it to reach the chart field and
        /// two past it to reach the out-of-range label.
        /// </summary>
        private int m_FirstChartFieldIndex = 0;
        /// <summary>
        /// Second index into m_ChartImages; it is 0 on the first chart pass and is incremented
        /// after it.
        /// </summary>
        private int m_GroupHeaderSectionCount = 0;
        /// <summary>
        /// Counts starts of the category header. Because the table adds its categories in a fixed
        /// order, 1 and 2 are profile and inputs, 3 is the output table, 4 the assessment and 5 the
        /// disclaimer, and the detail styling switches on those values.
        /// </summary>
        private int m_HeaderCount = 0;
        private string m_ReportTitle = string.Empty;
        private const string m_RTFConstant = @"";
        /// <summary>
        /// Holds the section that carries the category names: GroupHeader2 when the chart group
        /// exists, otherwise GroupHeader1.
        /// </summary>
        private SectionTypeEnum m_sectionType;
        /// <summary>
        /// Reset to true by CreateReport, so that the first detail row of the output category (the
        /// Required/Calculated/Status caption row) is styled as a heading; the handler then clears
        /// it.
        /// </summary>
        private bool isHeading = false;
        /// <summary>
        /// Static flag read while rendering; when true, the "RPM out of range" label under the
        /// chart is shown in bold red, and otherwise it is hidden.
        /// </summary>
        public static bool IsOutOfrange = false;
        #endregion Private Variables
        #region Construter
        /// <summary>
        /// Leaves m_ListViewModel null, and CreateSummaryDataSource dereferences it, so producing a
        /// report needs the two-argument constructor.
        /// </summary>
        public FormatChinaGearingSummaryReport()
        {
        }

        public FormatChinaGearingSummaryReport(PowerSpec.VehicleGearing.ListViewModel ViewList, string specTitle)
        {
            // CreateSummaryDataSource reads every profile and assessment value through this view
            // model.
            m_ListViewModel = ViewList;
            // Appended to the recommendation summary label; its length (more or less than 30
            // characters) also picks the vertical offset of the chart header block.
            m_ReportTitle = specTitle;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Entry point: the title must be set before CreateReport because GenerateHeader copies
        /// this.Title into the title field.
        /// </summary>
        public void FormatAsSummaryReport(bool showGraph)
        {
            Title = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Vehicle_Gearing_Report");
            m_ShowGraph = showGraph;
            CreateReport();
        }
        /// <summary>
        /// Call this before FormatAsSummaryReport with graphs on, since CreateReport sizes the
        /// chart field from the stored image.
        /// </summary>
        public void RenderChartImage(C1Chart chart)
        {
            m_ChartImages[0, 0] = FormatChart(chart);
        }
        /// <summary>
        /// The capture is a fixed 650 device-independent units wide and as tall as the chart's
        /// ActualHeight, at 300 dpi. Pixels = units × 300 / 96, so the width becomes (int)(650 ×
        /// 300 / 96) = 2031 pixels.
        /// </summary>
        public Image FormatChart(C1Chart o)
        {
            Rect rect = new Rect(0, 0, 650, o.ActualHeight);
            double dpiX = 300; //resolution
            double dpiY = 300; //resolution
            RenderTargetBitmap bmpCopied;
            try
            {
                // If this constructor throws for the requested size, the catch falls back to a 100
                // × 100 unit bitmap (312 × 312 pixels), and drawing is still done over the full
                // rect, so only its top-left corner is kept.
                bmpCopied = new RenderTargetBitmap((int)(rect.Width * dpiX / 96), (int)(rect.Height * dpiY / 96), dpiX, dpiY, PixelFormats.Pbgra32);
            }
            catch { bmpCopied = new RenderTargetBitmap((int)(100 * dpiX / 96), (int)(100 * dpiY / 96), dpiX, dpiY, PixelFormats.Pbgra32); }
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                // The VisualBrush paints the chart as it is currently laid out, so the chart must
                // already be measured and arranged; ActualHeight is also read from that layout.
                VisualBrush vb = new VisualBrush(o);
                dc.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), rect.Size));
            }
            bmpCopied.Render(dv);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmpCopied));
            MemoryStream ms = new MemoryStream();
            encoder.Save(ms);
            // The stream is rewound for Image.FromStream and left open, as System.Drawing.Image
            // needs its source stream for the lifetime of the image.
            ms.Seek(0, SeekOrigin.Begin);
            return Image.FromStream(ms);
        }
        public override void GenerateHeader(string date)
        {
            // The title starts 2520 twips from the left, and its width is the layout width minus
            // that offset, so it ends at the right margin.
            int titleWidth = (int)ReportDocument.Layout.Width - 2520;
            Section header = ReportDocument.Sections[SectionTypeEnum.Header];

            // The header is 720 twips (half an inch) tall, which leaves room for the 490-twip
            // title box.
            header.Height = 720;
            header.Visible = true;
            header.BackColor = System.Windows.Media.Colors.White;

            //Title and Subtitle
            ReportDocument.Font = Font20;
            // The document font is set to Font20 right before this Add and set back to Font12
            // afterwards; the same switch-then-add pattern is used throughout the class to give
            // new fields their size.
            Field fTitle = header.Fields.Add("FldTitle", this.Title, 2520, 0, titleWidth, 490);
            fTitle.Align = FieldAlignEnum.LeftTop;
            fTitle.ForeColor = System.Windows.Media.Colors.Black;

            ReportDocument.Font = Font12;
        }
        #endregion Public Methods
        #region Private Methods
        /// <summary>
        /// Flattens the view model into rows of Category, Description and up to three values. Rows
        /// that give fewer values leave the later columns empty. Each category ends with a blank
        /// spacer row, and because the view is never sorted, row order is the order in which the
        /// report groups and prints them.
        /// </summary>
        private DataView CreateSummaryDataSource()
        {
            string content = string.Empty;

            DataTable dt = new DataTable("ChinaGearingSummaryDataTable");
            dt.Columns.Add("Category", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("Value1", typeof(string));
            dt.Columns.Add("Value2", typeof(string));
            dt.Columns.Add("Value3", typeof(string));
            string category = string.Empty;
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Vehicle_Profile");
            // Each missing localized label or display text becomes an empty string, so a cell is
            // blank rather than null.
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_ApplicationQuestion_China") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Display ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_Emission") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.Emission.Display ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_EngLblEngineGauge") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.UserGauge.Display ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_CabStyleQuestion_China") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.CabStyle.Display ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_TopographyQuestion") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.Topography.Display ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_RoadSurfaceQuestion") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Display ?? "");
            // Numeric values are joined with their unit text, so a PercentCityHw of 60 shows as
            // "60 %".
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_PercetCityHighwayQuestion") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.PercentCityHw + " %");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_EngLblCruiseSpeed_China") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.CruiseSpeed + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.VehicleSpeedUnit);
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_EngLblMaximumVehicleSpeed") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.MaximumVehicleSpeed + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.VehicleSpeedUnit);
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_EngLblGVW_China") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.MaxWeight + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.WeightUnit);
            dt.Rows.Add(category, "", "");


            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Input"); ;
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_EngLblModelName") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.Engine.Display ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_HoursePower") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.HP + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.HPUnit);
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Profile_MaxPeakTorque") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.Torque + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.TorqueUnit);
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_TopGear_Ratio") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.Transmission.TopGearRatio + ", " + m_ListViewModel.GeraingProfilevm.GearingProfile.Transmission.TransmissionInfo);
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_Tire_Size") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.TireSize.Value + " " + m_ListViewModel.GeraingProfilevm.GearingProfile.Tire.TireInfo);
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_Axle_Ratio") ?? "", m_ListViewModel.GeraingProfilevm.GearingProfile.RearAxleRatio + ", " + m_ListViewModel.GeraingProfilevm.GearingProfile.AxleRatio.AxleInfo);
         
            dt.Rows.Add(category, "", "");

            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Output");
            // This first output row carries the column captions (Required, Calculated, Status) in
            // the value columns; the handler styles it as a heading through isHeading.
            dt.Rows.Add(category, "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Required"), CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Calculated"), CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Status"));

            // The status cell is localized by appending the assessment's result text to the
            // "UIGear_China_Summary_" key prefix; the calculated value is turned into text by
            // concatenation with "".
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_RPMINT") ?? "", m_ListViewModel.GearingAssesment.EngineRPMRange ?? "", m_ListViewModel.GearingAssesment.RPMCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_"+ m_ListViewModel.GearingAssesment.RPMAtCruiseResult) ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_GradeAtCruise") ?? "", m_ListViewModel.GearingAssesment.GradeForCruiseRequired ?? "", m_ListViewModel.GearingAssesment.GradeForCruiseCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + m_ListViewModel.GearingAssesment.GradeForCruiseResult) ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_GradeAtGearDown") ?? "", "", m_ListViewModel.GearingAssesment.GradeForGearDownCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_") ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_GradeAtFirstGear") ?? "", m_ListViewModel.GearingAssesment.GradeForFirstGearRequired ?? "", m_ListViewModel.GearingAssesment.GradeForFirstGearCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + m_ListViewModel.GearingAssesment.GradeForFirstGearResult) ?? "");
            // The description for this row is built from two localized fragments around the
            // calculated gear number, not from a single key.
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_GradeAbilityForRoadORTopo") + m_ListViewModel.GearingAssesment.GearNumberOfRoadTerrainGradeCalculated + CommonViewModel.GetLocalizedContent("Gearing_GradeAbilityForRoadORTopoPart2"), m_ListViewModel.GearingAssesment.GradeForRoadTerrainRequired ?? "", m_ListViewModel.GearingAssesment.GradeForRoadTerrainCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + m_ListViewModel.GearingAssesment.GradeForRoadTerrainResult) ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_Startability") ?? "", m_ListViewModel.GearingAssesment.StartabilityRequired ?? "", m_ListViewModel.GearingAssesment.StartabilityCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + m_ListViewModel.GearingAssesment.StartResult) ?? "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("Gearing_StartabilityInSecondGear") ?? "", m_ListViewModel.GearingAssesment.StartabilityInSecondGearRequired ?? "", m_ListViewModel.GearingAssesment.StartabilityInSecondGearCalculated + "", CommonViewModel.GetLocalizedContent("UIGear_China_Summary_" + m_ListViewModel.GearingAssesment.StartInSecondGearResult) ?? "");
            dt.Rows.Add(category, "", "");

            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Assessment");
            // The assessment text goes in the Description column, which the handler widens to 95 %
            // of the page for this fourth category.
            dt.Rows.Add(category, m_ListViewModel.GearingAssesment.AssesMentText ?? "", "");

            dt.Rows.Add(category, "", "");

            // The disclaimer paragraphs are spaced with blank rows; the handler italicizes them
            // because this is the fifth category.
            category = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Disclaimer"); ;
            content = CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_1")?? "";
            dt.Rows.Add(category, content, "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_8")?? "", "");
            dt.Rows.Add(category, "", "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_2")?? "", "");
            dt.Rows.Add(category, "", "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_3")?? "", "");
            dt.Rows.Add(category, "", "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_4")?? "", "");
            dt.Rows.Add(category, "", "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_5")?? "", "");
            dt.Rows.Add(category, "", "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_6")?? "", "");
            dt.Rows.Add(category, "", "");
            dt.Rows.Add(category, CommonViewModel.GetLocalizedContent("UIGear_China_Summary_GearingReportDisclaimer_7")?? "", "");
            // The default view keeps insertion order, which the NoSort groups depend on.
            return dt.DefaultView;
        }
        private void CreateReport()
        {
            // Must be true before Render so the first detail row of the output category is drawn
            // as a heading.
            isHeading = true;
            // The "U" format gives the full universal date and time in the current culture.
            string date = DateTime.Now.ToString("U", CultureInfo.CurrentCulture);

            GenerateHeader(date);
            GenerateFooter(date, ReportManager.Instance.VersionNumber);

            DataView records_dv = CreateSummaryDataSource();

            ReportDocument.DataSource.Recordset = records_dv;

            if (m_ShowGraph)
            {
                // Added first, so this group owns GroupHeader1 and holds the chart block; the
                // category group then becomes the second group.
                ReportDocument.Groups.Add("ChartGroup", "RecordNumber", SortEnum.NoSort); //Group to show? For Graph
            }
            // Without the chart group this is the only group, so its header is GroupHeader1, and
            // the same variable below serves as the category header.
            ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort); //Group to show? For Category name.

            Section graphHeaderSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            if (m_ShowGraph)
            {
                // The chart header is 5616 twips (3.9 inches) tall.
                graphHeaderSection.Height = 5616;
                graphHeaderSection.Visible = true;
                graphHeaderSection.Repeat = false;

                // The title field(s) are copied into the chart header and the report header is
                // hidden, so the title prints as part of the chart block.
                foreach (Field f in ReportDocument.Sections[SectionTypeEnum.Header].Fields)
                {
                    // Copy header template from Header
                    graphHeaderSection.Fields.Add(f);
                }
                ReportDocument.Sections[SectionTypeEnum.Header].Visible = false;

                Field aField = graphHeaderSection.Fields[0];
                int offSetValue = 0;
                // Titles longer than 30 characters get a larger offset: 288 + 680 = 968 against
                // 288 + 500 = 788, which puts the "Hdr" caption at 1218 or 1038 twips.
                if (m_ReportTitle.Length > 30)
                {
                    offSetValue = 680;
                }
                else
                {
                    offSetValue = 500;
                }
                float TopOfRecordInInches = (float)(288.0 + offSetValue);

                int index = 0;

                // Only the first entry is used here; it makes the graph caption span the full
                // layout width.
                int[] array_col_width = new int[] { (int)ReportDocument.Layout.Width, (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width), (int)(0 * ReportDocument.Layout.Width) };
                int[] array_field_width = new int[] { (int)(0.31 * ReportDocument.Layout.Width), (int)(0.11 * ReportDocument.Layout.Width), (int)(0.18 * ReportDocument.Layout.Width), (int)(0.31 * ReportDocument.Layout.Width), (int)(0.12 * ReportDocument.Layout.Width) };


                FieldAlignEnum[] array_col_align = new FieldAlignEnum[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };

                Rectangle p = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
                p.Y = GROUP_HEADER_HALF_HEIGHT;

                ReportDocument.Font = Font14;
                aField = graphHeaderSection.Fields.Add("Hdr",
                   CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Graph"), p);
                aField.Width = array_col_width[index];
                aField.Calculated = true;
                aField.ForeColor = System.Windows.Media.Colors.DarkRed;
                aField.BackColor = System.Windows.Media.Colors.White;
                aField.Font.Bold = true;
                aField.Font.Underline = true;
                aField.Align = FieldAlignEnum.CenterTop;
                // The Location set here overrides the Y given by p when the field was added.
                aField.Location = new System.Drawing.PointF(0, (TopOfRecordInInches + 250));

                // The three fields added in the loop must stay in this order (summary label, chart
                // picture, out-of-range label), because the handler reaches them by offsets from
                // this index and not by name.
                m_FirstChartFieldIndex = graphHeaderSection.Fields.Count;
                ReportDocument.Font = Font10;

                string[] label_text;
                label_text = new string[] { CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Recommendation_Summary") + " - " + m_ReportTitle };
                // The chart top becomes 788 + 1200 + 260 = 2248 twips for short titles, or 2428
                // for long ones.
                TopOfRecordInInches = TopOfRecordInInches + 1200;

                for (int i = 0; i < 1; i++)
                {
                    // The summary label sits at a fixed 645 twips from the top, whatever the
                    // offset computed above.
                    graphHeaderSection.Fields.Add("Label" + i.ToString(), label_text[i], 0, 645, 9500, 260);
                    TopOfRecordInInches = TopOfRecordInInches + 260;

                    aField = new Field();
                    aField.Name = string.Format("Chart{0}", i);
                    aField.PictureScale = PictureScaleEnum.Stretch;
                    aField.MarginBottom = 43.2;
                    aField.Location = new System.Drawing.PointF(0, TopOfRecordInInches);
                    // The field is 4.8 times the image's pixel size; for the 2031-pixel-wide
                    // capture that gives about 9749 units.
                    aField.Size = new System.Drawing.SizeF(m_ChartImages[i, 0].Size.Width * 4.8F, m_ChartImages[i, 0].Size.Height * 4.8F);
                    graphHeaderSection.Fields.Add(aField);

                    // This label reuses the name "Label0"; the handler finds it by its position
                    // after the chart field, not by name.
                    graphHeaderSection.Fields.Add("Label" + i.ToString(),
                       CommonViewModel.GetLocalizedContent("UIGear_China_Summary_RPM_out_of_Range"), 0, 4600, 3000, 260);
                }


            }

            if (m_ShowGraph)
            {
                // With the chart group present, the remaining layout goes to the category header,
                // GroupHeader2; otherwise it stays on GroupHeader1.
                graphHeaderSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];


            }

            // 648 twips leaves room for the strip at the top plus the caption placed from
            // GROUP_HEADER_HALF_HEIGHT to the bottom.
            graphHeaderSection.Height = 648;
            graphHeaderSection.Visible = true;
            graphHeaderSection.Repeat = false;

            //Draw White border
            Field fwhiteSpace = graphHeaderSection.Fields.Add("whiteSpace", "", new Rectangle(-5, -15, (int)ReportDocument.Layout.Width + 7, 43));
            fwhiteSpace.BackColor = System.Windows.Media.Colors.White;
            fwhiteSpace.BorderColor = System.Windows.Media.Colors.DarkRed;

            ReportDocument.Font = Font14;

            Section detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            // A 300-twip starting height; the detail fields can grow and shrink, so wrapped text
            // makes a row taller.
            detailSection.Height = 300; //Change the Table View per group.
            detailSection.Visible = true;

            int index1 = 0;
            // Starting column widths of 70/10/10/10 % for Description and the three values; the
            // handler overrides these for each category.
            int[] array_col_width1 = new int[] { (int)(0.7 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width), (int)(0.1 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] array_col_align1 = new FieldAlignEnum[] { FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop, FieldAlignEnum.RightTop };

            Rectangle r1 = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);


            //Text Hearder
            foreach (DataColumn dc in records_dv.Table.Columns)
            {
                // Category is shown in the group header, not as a detail column.
                if (string.CompareOrdinal(dc.ColumnName, "Category") == 0)
                    continue;

                string title;
                bool Calculated = true;
                // The Description column's header field is calculated with the expression
                // "Category", so it prints the current category name; the other headers are plain
                // empty text.
                if (string.CompareOrdinal(dc.ColumnName, "Description") == 0)
                {
                    title = "Category";
                    Calculated = true;
                }
                else
                {
                    title = string.Empty;
                    Calculated = false;
                }
                r1.Y = GROUP_HEADER_HALF_HEIGHT;
                r1.Height = (int)graphHeaderSection.Height - GROUP_HEADER_HALF_HEIGHT;
                r1.Width = array_col_width1[index1];
                ReportDocument.Font = Font14;

                // Header and detail fields share r1, which is moved right by one column width per
                // pass so the columns sit side by side.
                Field aField = graphHeaderSection.Fields.Add(dc.ColumnName + "Hdr", title, r1);
                aField.Calculated = Calculated;
                aField.ForeColor = System.Windows.Media.Colors.DarkRed;

                aField.BorderColor = System.Windows.Media.Colors.DarkRed;

                aField.Font.Bold = true;
                aField.Font.Underline = true;

                aField.Align = FieldAlignEnum.CenterTop;

                r1.Y = 0;
                r1.Height = (int)detailSection.Height;
                r1.Width = array_col_width1[index1];
                ReportDocument.Font = Font11;

                // The detail fields are created in column order as fld0..fld3, so Fields[0] to
                // Fields[3] in the handler are Description, Value1, Value2 and Value3.
                string testCase = string.Format("fld{0}", index1++);
                aField = detailSection.Fields.Add(testCase, "[" + dc.ColumnName + "]", r1);
                aField.Calculated = true;

                aField.WordWrap = true;
                aField.CanShrink = true;
                aField.CanGrow = true;
                // index1 has already been incremented in the name format above, so one is
                // subtracted to get this column's alignment.
                aField.Align = array_col_align1[index1 - 1];
                aField.MarginBottom = 43;


                r1.Offset(r1.Width, 0);
            }

            // Hooked just before Render so that each section start can restyle the shared fields
            // before that section is drawn.
            ReportDocument.StartSection += new ReportEventHandler(ReportDocument_StartSection);
            ReportDocument.Render();

        }
        /// <summary>
        /// The detail fields are one set reused for every row, so each branch sets every property
        /// it touches explicitly; otherwise a style from an earlier row would carry into the next.
        /// </summary>
        private void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            try
            {
                // Runs only on the first GroupHeader1 start in graph mode, when the chart picture
                // is filled in.
                if (m_ShowGraph && !m_GraphShown && e.Section == SectionTypeEnum.GroupHeader1)
                {
                    int index = m_FirstChartFieldIndex;

                    for (int i = 0; i < 1; i++)
                    {
                        index++;
                        // With index stepped to m_FirstChartFieldIndex + 1, this is the chart
                        // picture field.
                        Field aField = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + index];

                        if (m_ChartImages[i, m_GroupHeaderSectionCount] != null)
                        {
                            // The picture is a new Bitmap copy of the stored chart image; a null
                            // slot hides the chart field instead.
                            aField.Picture = new System.Drawing.Bitmap(m_ChartImages[i, m_GroupHeaderSectionCount]);

                        }
                        else
                        {
                            aField.Visible = false;
                        }
                        aField = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + index + 1];
                        if (IsOutOfrange)
                        {
                            aField.Font.Bold = true;
                            aField.ForeColor = System.Windows.Media.Colors.Red;
                            aField.Visible = true;
                        }
                        else
                        {
                            aField.Visible = false;
                        }


                        // One before the chart field is the summary label with the title appended.
                        aField = ReportDocument.Sections[SectionTypeEnum.GroupHeader1].Fields[i + index - 1];
                        if (aField != null)
                        {
                            aField.Font.Bold = true;
                            aField.Font = Font12;
                            aField.Visible = true;

                            // Text over 75 characters gets 560 twips of height, otherwise 270,
                            // with word wrap turned on.
                            if (aField.Text.Length > 75)
                                aField.Height = 560;
                            else
                                aField.Height = 270;

                            aField.WordWrap = true;
                        }
                    }

                    m_GraphShown = true;
                    // After the first pass the column index moves to 1, but m_GraphShown keeps
                    // this block from running again.
                    m_GroupHeaderSectionCount++;

                }
                if (m_ShowGraph)
                {
                    m_sectionType = SectionTypeEnum.GroupHeader2;
                }
                else
                {
                    m_sectionType = SectionTypeEnum.GroupHeader1;
                }

                // Each start of the category header counts one more category, which drives the
                // detail layout below.
                if (e.Section == m_sectionType)
                {
                    m_HeaderCount++;
                    ReportDocument.Sections[m_sectionType].Visible = true;

                    // Fields[0] of the category header is the whiteSpace strip added in
                    // CreateReport.
                    ReportDocument.Sections[m_sectionType].Fields[0].BorderColor = System.Windows.Media.Colors.DarkRed;
                }
                if (e.Section == SectionTypeEnum.Detail)
                {
                    // Output category: description 40 %, value columns 20/20/10 %. Fields[2] is
                    // placed one of its widths left of Fields[1]'s X and Fields[3] that width to
                    // its right; with Fields[1] left at 0.7 of the width by earlier rows, they
                    // land at 0.5 and 0.9.
                    if (m_HeaderCount == 3)
                    {
                        // The first detail row of this category is the caption row, so it alone is
                        // dark red and bold; every later row is set back to black and regular.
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
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.4;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.2;
                        ReportDocument.Sections.Detail.Fields[2].Width = ReportDocument.Layout.Width * 0.2;
                        ReportDocument.Sections.Detail.Fields[3].Width = ReportDocument.Layout.Width * 0.1;
                        ReportDocument.Sections.Detail.Fields[2].Location = new System.Drawing.Point((int)(ReportDocument.Sections.Detail.Fields[1].Location.X - ReportDocument.Sections.Detail.Fields[2].Width), (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);


                        ReportDocument.Sections.Detail.Fields[3].Location = new System.Drawing.Point((int)(ReportDocument.Sections.Detail.Fields[1].Location.X + ReportDocument.Sections.Detail.Fields[2].Width), (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                    // Assessment and disclaimer rows: the text takes 95 % of the width with
                    // wrapping, and Value1 is squeezed into the last 5 %.
                    if (m_HeaderCount >= 4)
                    {
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.95;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = true;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.05;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = true;

                        // The assessment (fourth category) is upright, and the disclaimer (fifth)
                        // is italic.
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
                    else
                    {
                        // Profile and input rows: the description takes 70 % without wrapping, and
                        // Value1 starts where the description ends.
                        ReportDocument.Sections.Detail.Fields[0].Width = ReportDocument.Layout.Width * 0.7;
                        ReportDocument.Sections.Detail.Fields[0].WordWrap = false;
                        ReportDocument.Sections.Detail.Fields[1].Width = ReportDocument.Layout.Width * 0.4;
                        ReportDocument.Sections.Detail.Fields[1].WordWrap = false;
                        ReportDocument.Sections.Detail.Fields[1].Location = new System.Drawing.Point((int)ReportDocument.Sections.Detail.Fields[0].Width, (int)ReportDocument.Sections.Detail.Fields[0].Location.Y);
                    }
                }
                else if (e.Section == SectionTypeEnum.GroupFooter1)
                    if (ReportDocument.Sections.Detail.Fields[0].Value.Equals(ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "GearingReportDisclaimer_7")))
                    {
                        ReportDocument.Sections.Detail.Fields[0].Font.Bold = true;
                        ReportDocument.Sections.Detail.Fields[0].Font.Italic = false;
                    }
            }

            catch (Exception oEx)
            {
                // Failures are logged as fatal and written to file, then swallowed so that
                // rendering of the printout goes on.
                LoggingManager.Logger.Log(LoggingLevels.Fatal, oEx);
                LoggingManager.Logger.WriteLogToFile();
                //Do not stop from working with Printout
            }
        }
        #endregion
    }
}
