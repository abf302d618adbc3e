/*
 * Builds and renders a C1Report that lists the users found for a searched PCID, in three groups:
 * owner, registered and deleted. The constructor stores the lookup result and the searched PCID
 * text. FormatAsSummaryReport runs CreateReport, which sets up the page header and footer and
 * binds a DataView built by CreateSummaryDataSource. It then groups rows on their Text and
 * DateText columns, lays out six column headings and six detail fields, and renders only when at
 * least one of the three lists has entries. During rendering, Report_StartSection flips the detail
 * background so rows alternate in shade. ReversePolishNotationCalculator evaluates a
 * space-separated postfix expression and does not touch the report state.
 */
using C1.C1Report;
using Torlalor.LorvoRix.Common.Licensing;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Media;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Title, set in the constructor, becomes the header text in GenerateHeader. The two fields
    /// hold the input between construction and the single call to FormatAsSummaryReport.
    /// </summary>
    public class FormatSearchPcidReport : BaseReportTemplate
    {
        #region Private member variables

        /// <summary>
        /// Supplies OwnerList, RegistredList and DeletedList for the rows, and PowerSpecVersion for
        /// the footer. CreateSummaryDataSource calls Sort on each of these lists with a
        /// SearchPcidData instance before reading them.
        /// </summary>
        private PcidDataList m_PcidInfo;
        /// <summary>
        /// Searched PCID text, placed into the {0} slot of each group's localized caption.
        /// </summary>
        private string m_Pcid;

        #endregion

        #region Constructor

        /// <summary>
        /// Nothing is checked here, so a null PcidData only surfaces later as a
        /// NullReferenceException when CreateReport reads PowerSpecVersion.
        /// </summary>
        public FormatSearchPcidReport(PcidDataList PcidData,string pcid)
        {
            m_Pcid = pcid;
            m_PcidInfo = PcidData;
            this.ReportDate = DateTime.Now;
            this.Title = "Search PCID Report";
        }
        #endregion
        #region Properties

        private enum ReportTypeFormats
        {
            Summary = 0,
            Details = 1,
        };
        #endregion
        /// <summary>
        /// Does all layout and rendering in one call. Each call adds groups, fields and a
        /// StartSection handler to the same ReportDocument again.
        /// </summary>
        public void FormatAsSummaryReport()
        {            
            CreateReport();
        }

        /// <summary>
        /// Only Title is placed in the header. The date argument is accepted but not written to any
        /// field.
        /// </summary>
        public override void GenerateHeader(string date)
        {          
            // The title starts 2520 units from the left and runs to the right edge. For example, a
            // layout width of 10800 gives a title field 8280 wide.
            Int32 NonTitleWidth = (Int32)ReportDocument.Layout.Width - 2520;

            Section headerSection = ReportDocument.Sections[SectionTypeEnum.Header];
            headerSection.Height = 720;
            headerSection.Visible = true;
            headerSection.BackColor = System.Windows.Media.Colors.White;

            // The document font is switched to Font20 while the title field is added, then set
            // back to Font12, so fields added later start from Font12.
            ReportDocument.Font = Font20;
            Field headerFieldTopleft = headerSection.Fields.Add("FldTitle", Title,
                                       2520, 0, NonTitleWidth,
                                       490);

            headerFieldTopleft.Align = FieldAlignEnum.LeftTop;
            headerFieldTopleft.ForeColor = Colors.Black;

            ReportDocument.Font = Font12;
        }

        private void CreateReport()
        {
            DateTime currentDate = DateTime.Now;
            GenerateHeader(currentDate.ToString());
            // The footer gets its own DateTime.Now string, which can differ slightly from the one
            // used for the header.
            GenerateFooter(DateTime.Now.ToString(), m_PcidInfo.PowerSpecVersion);
            DataView ds = CreateSummaryDataSource();
            // The recordset is bound before the groups are added, so the group expressions "Text"
            // and "DateText" resolve against this view's columns.
            ReportDocument.DataSource.Recordset = ds;
            // NoSort keeps the row order from CreateSummaryDataSource: owner rows, then
            // registered, then deleted. Consecutive rows with the same caption form one group, and
            // this first group drives GroupHeader1.
            ReportDocument.Groups.Add("FreeTest", "Text", C1.C1Report.SortEnum.NoSort);
            // The second group drives GroupHeader2, the column-heading band. Its DateText value is
            // "Expiration Date" for owner rows and "Creation Date" for the others.
            ReportDocument.Groups.Add("ExpiaryDate", "DateText", C1.C1Report.SortEnum.NoSort);
            
            Section headerColumnSection = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            headerColumnSection.Height = 648;
            headerColumnSection.Visible = true;
            // The caption band prints once per group, while the heading band at 83 repeats when a
            // group continues onto a new page.
            headerColumnSection.Repeat = false;

            Section headerColumnSection1 = ReportDocument.Sections[SectionTypeEnum.GroupHeader2];
            headerColumnSection1.Height = 324;
            headerColumnSection1.Visible = true;
            headerColumnSection1.Repeat = true;
            ReportDocument.Font = Font20;

            

            // Because the field is calculated, "[Text]" is evaluated against the current row, so
            // the band shows that group's localized caption.
            Field headerFieldTopLeft = headerColumnSection.Fields.Add("HeaderTopLeft", "[Text]",
                                       0, 0, ReportDocument.Layout.Width,
                                       980);
            headerFieldTopLeft.Calculated = true;
            headerFieldTopLeft.ForeColor = System.Windows.Media.Colors.Black;
            headerFieldTopLeft.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft.BackColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft.Font = Font12;
            headerFieldTopLeft.Align = FieldAlignEnum.LeftMiddle;

            ReportDocument.Font = Font14;
            // The heading widths are 20, 15, 15, 20, 15 and 15 percent of the layout width, which
            // sum to 100. With a width of 10000 they are 2000, 1500, 1500, 2000, 1500 and 1500,
            // with left edges at 0, 2000, 3500, 5000, 7000 and 8500.
            Field headerFieldTopLeft1 = headerColumnSection1.Fields.Add("HeaderTopLeft1", "User Name",
                                       0, 0, (Int32)(0.20 * ReportDocument.Layout.Width),
                                       735);
            headerFieldTopLeft1.Calculated = true;
            headerFieldTopLeft1.ForeColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft1.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft1.BackColor = Colors.DarkRed;
            headerFieldTopLeft1.Align = FieldAlignEnum.LeftMiddle;

            // widthHelper tracks the left edge of the next heading. It adds the same int-truncated
            // widths that the detail columns use, so each heading lines up over its data.
            Double widthHelper = (Int32)(0.20 * ReportDocument.Layout.Width);
            Field headerFieldTopLeft2 = headerColumnSection1.Fields.Add("HeaderTopLeft2", "Company",
                       widthHelper, 0, (Int32)(0.15 * ReportDocument.Layout.Width),
                       735);
            headerFieldTopLeft2.Calculated = true;
            headerFieldTopLeft2.ForeColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft2.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft2.BackColor = Colors.DarkRed;
            headerFieldTopLeft2.Align = FieldAlignEnum.LeftMiddle;


            widthHelper = widthHelper + (Int32)(0.15 * ReportDocument.Layout.Width);
            Field headerFieldTopLeft3 = headerColumnSection1.Fields.Add("HeaderTopLeft3", "Phone Number",
                       widthHelper, 0, (Int32)(0.15 * ReportDocument.Layout.Width),
                       735);
            headerFieldTopLeft3.Calculated = true;
            headerFieldTopLeft3.ForeColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft3.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft3.BackColor = Colors.DarkRed;
            headerFieldTopLeft3.Align = FieldAlignEnum.LeftMiddle;


            widthHelper = widthHelper + (Int32)(0.15 * ReportDocument.Layout.Width);
            Field headerFieldTopLeft4 = headerColumnSection1.Fields.Add("HeaderTopLeft4", "Email Id",
                       widthHelper, 0, (Int32)(0.20 * ReportDocument.Layout.Width),
                       735);
            headerFieldTopLeft4.Calculated = true;
            headerFieldTopLeft4.ForeColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft4.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft4.BackColor = Colors.DarkRed;
            headerFieldTopLeft4.Align = FieldAlignEnum.LeftMiddle;


            widthHelper = widthHelper + (Int32)(0.20 * ReportDocument.Layout.Width);
            Field headerFieldTopLeft5 = headerColumnSection1.Fields.Add("HeaderTopLeft5", "PCID",
                       widthHelper, 0, (Int32)(0.15 * ReportDocument.Layout.Width),
                       735);
            headerFieldTopLeft5.Calculated = true;
            headerFieldTopLeft5.ForeColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft5.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft5.BackColor = Colors.DarkRed;
            headerFieldTopLeft5.Align = FieldAlignEnum.LeftMiddle;


            widthHelper = widthHelper + (Int32)(0.15 * ReportDocument.Layout.Width);
            // The last heading is the expression "[DateText]" rather than fixed text, so its label
            // changes with the group.
            Field headerFieldTopLeft6 = headerColumnSection1.Fields.Add("HeaderTopLeft6", "[DateText]",
                       widthHelper, 0, (Int32)(0.15 * ReportDocument.Layout.Width),
                       735);
            headerFieldTopLeft6.Calculated = true;
            headerFieldTopLeft6.ForeColor = System.Windows.Media.Colors.White;
            headerFieldTopLeft6.BorderColor = System.Windows.Media.Colors.DarkRed;
            headerFieldTopLeft6.BackColor = Colors.DarkRed;
            headerFieldTopLeft6.Align = FieldAlignEnum.LeftMiddle;
            ReportDocument.Font = Font12;
            Section detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            detailSection.Height = 300;
            detailSection.Visible = true;
            detailSection.BackColor = System.Windows.Media.Colors.White;
            // fieldCount indexes columnWidth and alignArr and numbers the detail fields fld0 to
            // fld5. It advances only for columns that are not skipped.
            var fieldCount = 0;

            // These are the same percentages as the headings. The order must match the table's
            // non-skipped columns.
            var columnWidth = new int[6] { (Int32)(0.20 * ReportDocument.Layout.Width),(Int32)(0.15 * ReportDocument.Layout.Width),
                                           (Int32)(0.15 * ReportDocument.Layout.Width), (Int32)(0.20 * ReportDocument.Layout.Width),
                                           (Int32)(0.15 * ReportDocument.Layout.Width), (Int32)(0.15 * ReportDocument.Layout.Width)};
            var alignArr = new FieldAlignEnum[6] {FieldAlignEnum.CenterMiddle,FieldAlignEnum.CenterMiddle,
                                                  FieldAlignEnum.CenterMiddle,FieldAlignEnum.CenterMiddle,
                                                  FieldAlignEnum.CenterMiddle,FieldAlignEnum.CenterMiddle };

            // X starts at 0 and is moved right by Offset after each field. Y and Height are reset
            // from the detail section in the loop.
            Rectangle rectangle = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            // In table order, Text is skipped, then UserName, CompanyName, PhoneNumber, EmailId,
            // PcidData and ExpirationDate each get a field, and DateText is skipped. That makes
            // exactly six fields. A seventh non-skipped column would index past both arrays and
            // throw IndexOutOfRangeException.
            foreach (DataColumn column in ds.Table.Columns)
            {
                if (string.CompareOrdinal(column.ColumnName, "Text") == 0 ||
                    string.CompareOrdinal(column.ColumnName, "DateText") == 0 ||
                  string.CompareOrdinal(column.ColumnName, "Text2") == 0)
                {
                    continue;
                }

                rectangle.Y = 0;
                rectangle.Height = (Int32)detailSection.Height;
                rectangle.Width = columnWidth[fieldCount];

                ReportDocument.Font = Font12;
                // The post-increment names the field with the old count. That is why the alignment
                // lookup below uses fieldCount - 1.
                string fldname = String.Format("fld{0}", fieldCount++);
                Field detailColumn = detailSection.Fields.Add(fldname, "[" + column.ColumnName + "]", rectangle);
                detailColumn.Calculated = true;
                detailColumn.WordWrap = true;
                detailColumn.CanShrink = true;
                detailColumn.CanGrow = true;
                detailColumn.Align = alignArr[fieldCount - 1];
                detailColumn.MarginBottom = 43;

                // Moves the rectangle right by the column just placed, so each detail field starts
                // at the previous field's right edge.
                rectangle.Offset(rectangle.Width, 0);
            }

            // When all three lists are empty, the layout is built but no footer is set, no handler
            // is attached and Render is not called here.
            if (m_PcidInfo.OwnerList.Count > 0 || m_PcidInfo.RegistredList.Count > 0 || m_PcidInfo.DeletedList.Count > 0)
            {
                Section footerSection = ReportDocument.Sections[SectionTypeEnum.Footer];
                footerSection.Height = 1440;
                footerSection.Visible = true;

                ReportDocument.Font = Font12;
                // The footer message is localized. CanGrow lets it grow past its 900 height when a
                // translation runs long.
                Field footerField = footerSection.Fields.Add("FldFooterLeft", CommonViewModel.GetLocalizedContent("PCIDFootermessage"),
                                    0, 0, ReportDocument.Layout.Width,
                                    900);
                footerField.Calculated = true;
                footerField.Align = FieldAlignEnum.CenterBottom;
                footerField.Width = ReportDocument.Layout.Width;
                footerField.CanGrow = true; //To support 5 Languages
                // The handler is attached just before Render, so it fires for every section of
                // this render.
                ReportDocument.StartSection += new ReportEventHandler(Report_StartSection);
                // Render report.
                ReportDocument.Render();
            }
        }

        /// <summary>
        /// Report_StartSection method
        /// </summary>
        private void Report_StartSection(object sender, ReportEventArgs e)
        {
            // Only detail bands are affected. The colour starts White (set in CreateReport), so
            // the first row becomes LightGray, the second White, and so on. Any colour other than
            // White switches to White.
            if (e.Section == SectionTypeEnum.Detail)
            {
                if (ReportDocument.Sections.Detail.BackColor != Colors.White)
                {
                    ReportDocument.Sections.Detail.BackColor = Colors.White;
                }
                else
                {
                    ReportDocument.Sections.Detail.BackColor = Colors.LightGray;
                }
            }
        }

        /// <summary>
        /// CreateSummaryDataSource - Creates PCID data source
        /// </summary>
        /// <returns></returns>
        private DataView CreateSummaryDataSource()
        {
            string speedType = string.Empty;            
            bool unitType = ReportManager.Instance.DisplayEnglishUnits; //true = "ENG"; false = "SI"

            // Column order matters. CreateReport maps the non-skipped columns, in order, to its
            // six widths, and each Rows.Add below supplies values by position in this same order.
            DataTable table = new DataTable("PCID");
            
            // Every row from one list carries the same caption, and that caption is what the first
            // report group breaks on.
            table.Columns.Add("Text", typeof(System.String));
            table.Columns.Add("UserName", typeof(System.String));
            table.Columns.Add("CompanyName", typeof(System.String));
            table.Columns.Add("PhoneNumber", typeof(System.String));            
            table.Columns.Add("EmailId", typeof(System.String));
            table.Columns.Add("PcidData", typeof(System.String));            
            table.Columns.Add("ExpirationDate", typeof(System.String));
            // With no type given, DataTable defaults this column to string. It holds the label for
            // the date heading.
            table.Columns.Add("DateText");

                // The same comparer instance is passed to every Sort call below.
                SearchPcidData spd = new SearchPcidData();

                if (m_PcidInfo.OwnerList.Count > 0)
                {
                    m_PcidInfo.OwnerList.Sort(spd);
                    for (int i = 0; i < m_PcidInfo.OwnerList.Count; i++)
                    {
                        // String.Format drops m_Pcid if the localized text has no {0}, and throws
                        // FormatException if it refers to {1} or higher.
                        table.Rows.Add(String.Format(CommonViewModel.GetLocalizedContent("PCIDSearchseactin1text"), m_Pcid), m_PcidInfo.OwnerList[i].UserName, m_PcidInfo.OwnerList[i].Company, 
                            m_PcidInfo.OwnerList[i].PhoneNumber, m_PcidInfo.OwnerList[i].EmailId, m_PcidInfo.OwnerList[i].Pcid, m_PcidInfo.OwnerList[i].Date,
                            "Expiration Date");
                    }
                }
                // Unlike the owner list, this list and the deleted list are sorted before their
                // count is checked.
                m_PcidInfo.RegistredList.Sort(spd);
                if (m_PcidInfo.RegistredList.Count > 0)
                {
                    for (int i = 0; i < m_PcidInfo.RegistredList.Count; i++)
                    {
                    table.Rows.Add(String.Format(CommonViewModel.GetLocalizedContent("PCIDSearchseactin2text"), m_Pcid), m_PcidInfo.RegistredList[i].UserName, m_PcidInfo.RegistredList[i].Company, 
                        m_PcidInfo.RegistredList[i].PhoneNumber, m_PcidInfo.RegistredList[i].EmailId, m_PcidInfo.RegistredList[i].Pcid, m_PcidInfo.RegistredList[i].Date,
                        "Creation Date");
                    }
                }

                m_PcidInfo.DeletedList.Sort(spd);
                if (m_PcidInfo.DeletedList.Count > 0)
                {
                    for (int i = 0; i < m_PcidInfo.DeletedList.Count; i++)
                    {
                    table.Rows.Add(String.Format(CommonViewModel.GetLocalizedContent("PCIDSearchseactin3text"), m_Pcid), m_PcidInfo.DeletedList[i].UserName, m_PcidInfo.DeletedList[i].Company, 
                        m_PcidInfo.DeletedList[i].PhoneNumber, m_PcidInfo.DeletedList[i].EmailId, m_PcidInfo.DeletedList[i].Pcid, m_PcidInfo.DeletedList[i].Date,
                        "Creation Date");
                    }
                }


            // DefaultView has no filter or sort, so rows come out in the order they were added.
            // CreateReport reaches the columns through its Table property.
            return table.DefaultView;
        }

        private string ReversePolishNotationCalculator(string param, int precision)
        {
            int iTemp;
            double result = 0.0, op1, op2;
            Stack<Object> resultStack = new Stack<Object>();
            char[] chrOps = { '+', '-', '*', '/' };

            string[] tokens = param.Split(' ');

            foreach (string token in tokens)
            {
                // A token containing '@' is parsed as an integer after its leading '@' characters
                // are removed and is not pushed onto the stack. A non-numeric remainder such as
                // "@x" throws FormatException.
                if (token.Contains("@"))
                {
                    iTemp = Convert.ToInt32(token.TrimStart('@'));
                }
                else
                {
                    // Any token containing one of the four operator characters takes the operator
                    // path; every other token must parse as a double in the current culture.
                    if (token.IndexOfAny(chrOps) == -1)
                        resultStack.Push(Convert.ToDouble(token));
                    else
                    {
                        // An operator needs two operands already on the stack, so input such as "3
                        // +" is rejected.
                        if (resultStack.Count < 2)
                            throw (new System.FormatException());

                        op1 = (double)resultStack.Pop();
                        op2 = (double)resultStack.Pop();

                        switch (token)
                        {
                            case "+":
                                result = op2 + op1;
                                break;
                            case "-":
                                result = op2 - op1;
                                break;
                            case "*":
                                result = op2 * op1;
                                break;
                            case "/":
                                result = op2 / op1;
                                break;
                        }
                        resultStack.Push(result);
                    }
                }
            }

            // Exactly one value must remain. Input such as "3 4" leaves two values and throws, and
            // input with no operands leaves none and also throws.
            if (resultStack.Count == 1)
            {
                result = (double)resultStack.Pop();
            }
            else
            {
                throw (new System.FormatException());
            }

            // "F" with precision gives fixed-point output with that many decimal digits, using the
            // current culture's decimal separator. For example, 2.5 with precision 3 gives
            // "2.500".
            string format = String.Format("F{0}", precision);
            return result.ToString(format);
        }
    }
}
