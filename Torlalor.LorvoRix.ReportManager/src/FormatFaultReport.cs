/*
 * Builds and renders a fault report table that lists a fault's active and inactive entries,
 * grouped by status. The constructor stores the fault, writes the fault group looked up from its
 * device information back into that information, loads fault descriptions, and sets the title,
 * date and picture. CreateReport is called after construction. It draws the header and footer,
 * binds the view from CreateDataSource to the inherited ReportDocument, lays out one header field
 * and one data field for each printed column, and attaches a print script and a row-coloring
 * handler before rendering.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Media;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using MultilingualFramework.ViewModels;
using C1.C1Report;
/** @cond **/

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Fault Report Format class
    /// which contains the logic to create the fault report
    /// </summary>
    public class FormatFaultReport : BaseReportTemplate
    {
        #region Private Member Variables

        /// <summary>
        /// Fault supplied to the constructor; CreateReport and CreateDataSource both read from it.
        /// </summary>
        private Fault m_FaultInfo;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="faultInfo">Fault data to create with</param>
        public FormatFaultReport(Fault faultInfo)
        {
            m_FaultInfo = faultInfo;
            ReportType = TypesOfEngineData.Fault;
            var deviceInfo = m_FaultInfo.BinaryFaultData.DeviceInformation;
            // The fault group is stored on the device information, which is then assigned both to
            // DeviceInfo and back onto the fault data, so both places carry the FaultLookupId.
            var fGroup = EcmManager.GetFaultGroup(deviceInfo);
            deviceInfo.FaultLookupId = fGroup;
            DeviceInfo = deviceInfo;
            m_FaultInfo.BinaryFaultData.DeviceInformation = deviceInfo;
            ReportDate = m_FaultInfo.ExtractDate;
            // Runs during construction, before CreateDataSource reads each fault's Description.
            ReportManager.Instance.LoadFaultDescriptions(m_FaultInfo.BinaryFaultData);
            Title = CommonViewModel.GetLocalizedContent("Report_FaultTitleEngine_Fault_Report");
            PictureStreamPath = "Torlalor.LorvoRix.ReportManager.Images.CheckEngine.png";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create the fault report
        /// </summary>
        public void CreateReport()
        {
            GenerateHeader(m_FaultInfo.ReportDate);
            GenerateFooter(m_FaultInfo.ReportDate, m_FaultInfo.VersionNumber);            

            var dw = CreateDataSource();
            ReportDocument.DataSource.Recordset = dw;
            // With NoSort, rows keep their insertion order: every active row, then every inactive
            // row. A new GroupHeader1 prints each time Status changes.
            ReportDocument.Groups.Add("FaultStatus", "Status", SortEnum.NoSort);

            // Setup the group header to print the simple column headers.
            var detail = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            // The top 43 units of this header are a white strip across the full layout width. The
            // column headers fill the area from GROUP_HEADER_HALF_HEIGHT to the bottom.
            detail.Height = 648;
            detail.Visible = true;
            detail.Repeat = true;
            var bWhite = detail.Fields.Add("whiteSpace", "", new Rectangle(0, 0, (int)ReportDocument.Layout.Width, 43));
            bWhite.BackColor = Colors.White;
            bWhite.BorderColor = Colors.White;
            

            ReportDocument.Font = Font12;
            // Setup the detail section to print the data as
            // passed to the report and allow to grow.
            var section = ReportDocument.Sections[SectionTypeEnum.Detail];
            section.Height = 300;
            section.Visible = true;

            var onPrintDataColumns = string.Empty;
            // Print-script template in which {0} becomes a data field name. It resets the text to
            // black on every row, because the field keeps its color from the previous row, then
            // paints a value of 0 white so the zeros in placeholder rows do not show.
            var newOnPrintDataColumns = "{0}.ForeColor = rgb(0,0,0)\nif {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";
            var nCol = 0;
            // Widths for the three printed columns (description, fault code, count). For example,
            // a layout width of 10000 gives 6800, 2000 and 1200. nCol counts only printed columns,
            // so a fourth printed column would need a fourth width here.
            var columnWidths = new[]
                                   {
                                       (int)(0.68*ReportDocument.Layout.Width),
                                       (int)(0.20*ReportDocument.Layout.Width),
                                       (int)(0.12*ReportDocument.Layout.Width)
                                   };
            var rc = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);

            foreach (DataColumn dc in dw.Table.Columns)
            {
                // Status is used only for grouping and gets no field.
                if (string.CompareOrdinal(dc.ColumnName, "Status") != 0) // Do not print status column
                {
                    string displayValue;
                    bool bCalculated;
                    // The description column is matched by the same localized name that
                    // CreateDataSource gives it, and its header uses a different localized text.
                    if (string.CompareOrdinal(dc.ColumnName, CommonViewModel.GetLocalizedContent("Report_FaultLblDescription")) == 0)
                    {
                        displayValue = CommonViewModel.GetLocalizedContent("Report_FaultLblStatusFaultCodesDescription");
                        bCalculated = true;
                    }
                    else
                    {
                        displayValue = dc.ColumnName;
                        bCalculated = false;
                    }
                    // The same rectangle is reused for the header field and the data field, so Y
                    // and Height are set again for each.
                    rc.Y = GROUP_HEADER_HALF_HEIGHT;
                    rc.Height = (int)detail.Height - GROUP_HEADER_HALF_HEIGHT;
                    rc.Width = columnWidths[nCol];
                    ReportDocument.Font = Font12;
                    var field = detail.Fields.Add(dc.ColumnName + "Hdr", displayValue, rc);
                    field.Calculated = bCalculated;
                    field.ForeColor = Colors.White;
                    field.BorderColor = Colors.DarkRed;
                    field.BackColor = Colors.DarkRed;
                    // Integer columns are centered with no margin. Text columns are left-aligned
                    // with a 50-unit left margin.
                    field.MarginLeft = (dc.DataType == typeof(int)) ? 0 : 50;
                    field.Align = (dc.DataType == typeof(int)) ? FieldAlignEnum.CenterMiddle : FieldAlignEnum.LeftMiddle;
                    

                    rc.Y = 0;
                    rc.Height = (int)section.Height;
                    rc.Width = columnWidths[nCol];
                    ReportDocument.Font = Font11;
                    // nCol is incremented after use, giving fld0, fld1 and fld2 and moving to the
                    // next width.
                    var datafieldName = string.Format("fld{0}", nCol++);
                    // Because the field is calculated, the bracketed column name evaluates to that
                    // column's value in each row.
                    var datafield = section.Fields.Add(datafieldName, "[" + dc.ColumnName + "]", rc);
                    datafield.Calculated = Convert.ToBoolean(1);
                    datafield.WordWrap = Convert.ToBoolean(1);
                    datafield.CanShrink = Convert.ToBoolean(1);
                    // Only string columns can grow, so long descriptions wrap into taller rows
                    // while the numeric cells keep the section height.
                    datafield.CanGrow = Convert.ToBoolean((dc.DataType == typeof(string)) ? 1 : 0);
                    datafield.Align = (dc.DataType == typeof(int)) ? FieldAlignEnum.CenterBottom : FieldAlignEnum.LeftBottom;
                    datafield.MarginBottom = 43; // Add margin so footer section will not cover the field
                    if (dc.DataType == typeof(int))
                    {
                        // The zero-hiding script is added only for integer columns (fault code and
                        // count).
                        onPrintDataColumns += string.Format(newOnPrintDataColumns, datafieldName);
                    }
                    // Shifts the rectangle right by its own width, so the next column starts where
                    // this one ends.
                    rc.Offset(rc.Width, 0);
                }
            }
            section.OnPrint = onPrintDataColumns;
            // Alternate background colors.
            ReportDocument.StartSection += Report_StartSection;
            ReportDocument.Render();
        }

        #endregion

        #region private Methods

        /// <summary>
        /// handler for section start event, set detail
        /// background color to alternate with each row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Report_StartSection(object sender, ReportEventArgs e)
        {
            // Only detail rows alternate; group headers and other sections are left unchanged.
            if (e.Section != SectionTypeEnum.Detail)
            {
                return;
            }
            // Toggles the color on each detail row. If the detail section does not start gray, the
            // first row becomes gray, the second white, and so on.
            if (ReportDocument.Sections.Detail.BackColor != Colors.LightGray)
            {
                ReportDocument.Sections.Detail.BackColor = Colors.LightGray;
            }
            else
            {
                ReportDocument.Sections.Detail.BackColor = Colors.White;
            }
        }

        /// <summary>
        /// Creates the columns Status, description, fault code and count; every column except
        /// Status uses a localized name. If a fault list is empty, a placeholder row with an empty
        /// description and zeros is added, so each status group still prints once.
        /// </summary>
        private DataView CreateDataSource()
        {
            DataTable dt = new DataTable("faultsDataTable");
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add(CommonViewModel.GetLocalizedContent("Report_FaultLblDescription"), typeof(string));
            dt.Columns.Add(CommonViewModel.GetLocalizedContent("Report_FaultLblFaultCode"), typeof(int));
            dt.Columns.Add(CommonViewModel.GetLocalizedContent("Report_FaultLblCount"), typeof(int));
            //Populate with String if empty string was passed.
            if (m_FaultInfo.BinaryFaultData.ActiveFaults.Count > 0)
            {
                foreach (var fault in m_FaultInfo.BinaryFaultData.ActiveFaults)
                {
                    dt.Rows.Add(new object[]
                                    {
                                        CommonViewModel.GetLocalizedContent("Report_FaultLblActive"), 
                                        fault.Description, fault.TorlalorFaultCode, fault.Count
                                    });
                }
            }
            else
            {
                dt.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_FaultLblActive"), string.Empty, 0, 0});
            }

            //Populate with String if empty string was passed.
            if (m_FaultInfo.BinaryFaultData.InActiveFaults.Count > 0)
            {
                foreach (var fault in m_FaultInfo.BinaryFaultData.InActiveFaults)
                {
                    dt.Rows.Add(new object[]
                                    {
                                        CommonViewModel.GetLocalizedContent("Report_FaultLblInactive"), 
                                        fault.Description, fault.TorlalorFaultCode, fault.Count
                                    });
                }
            }
            else
            {
                dt.Rows.Add(new object[] { CommonViewModel.GetLocalizedContent("Report_FaultLblInactive"), string.Empty, 0, 0 });
            }
            // CreateReport uses this view as the recordset and reads its column definitions
            // through the view's Table.
            return dt.DefaultView;
        }
        #endregion
    }
}
/** @endcond */
