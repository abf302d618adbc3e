/*
 * Builds and renders a printable dataplate summary report with the C1Report engine. The
 * constructor loads the base template's device info, date, localized title, image path and report
 * type. FormatAsSummaryReport then runs CreateReport, which adds the header and footer and binds a
 * three-column table from CreateSummaryDataSource. It groups rows under a banner per Category,
 * lays out one detail field for each other column, and renders. Most values come from DeviceInfo;
 * model year and equipment model are read through the dataplate's manager instance, and the
 * customer fields through EcmManager.Instance.
 */
using C1.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using System;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Media;
using MultilingualFramework.ViewModels;


namespace Torlalor.LorvoRix.ReportManager
{
    public class FormatDataplateReport : BaseReportTemplate
    {
        #region Private Members
        /**
	     * The dataplate info.
	     */
        private DataPlate m_DataplateInfo;
        #endregion

        #region Public Methods

        /**
         * Constructor of FormatDataplateReport.The method initializes the report data.
         * @param dataplateInfo
         */
        public FormatDataplateReport(DataPlate dataplateInfo)
        {

            m_DataplateInfo = dataplateInfo;
            // DeviceInfo set here is the source CreateSummaryDataSource reads for most rows, so it
            // must be assigned before any report is built.
            DeviceInfo = m_DataplateInfo.DeviceInformation;
            ReportDate = m_DataplateInfo.ExtractDate;
            Title = CommonViewModel.GetLocalizedContent("Report_DataplateReportLblEngine_Dataplate_Report");
            PictureStreamPath = "Torlalor.LorvoRix.ReportManager.Images.Dataplate.png";
            ReportType = TypesOfEngineData.Dataplate;
        }

        /**
         * Formats the  report data to be represented in summary format
         *
         * @param  void
         *
         * @return void
         */
        public void FormatAsSummaryReport()
        {
            CreateReport();
        }

        /**
         * Method to create the report header,footer based on the Report data.
         * @param none
         */
        private void CreateReport()
        {
            // Header and footer take the dataplate's own ReportDate, not the ReportDate property
            // set from ExtractDate in the constructor.
            GenerateHeader(m_DataplateInfo.ReportDate);
            GenerateFooter(m_DataplateInfo.ReportDate, m_DataplateInfo.VersionNumber);

            // The data source is bound before the group is added, so the grouping column
            // "Category" exists in the recordset.
            DataView ds = CreateSummaryDataSource();
            //assing the data source
            ReportDocument.DataSource.Recordset = ds;

            //Set the group based on category
            ReportDocument.Groups.Add("CategoryGroup", "Category", SortEnum.NoSort);
            // Set the details
            Section detailSection;
            // GroupHeader1 belongs to the CategoryGroup just added; with NoSort, groups follow row
            // insertion order (ECM, Engine, Vehicle), and Repeat reprints the banner when a group
            // runs onto a new page.
            Section headerTopLeft = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            headerTopLeft.Height = 648;
            headerTopLeft.Visible = true;
            headerTopLeft.Repeat = true;
            // The document font is set to Font20 only while the banner field is created and
            // switched back to Font12 before the detail fields are added.
            ReportDocument.Font = Font20;
            // The calculated "[Category]" expression shows each group's literal category text
            // across the full layout width, 490 high inside the 648-high header.
            Field headerTopLeftFld = headerTopLeft.Fields.Add("HeaderTopLeft", "[Category]", 0, 0, ReportDocument.Layout.Width, 490);
            headerTopLeftFld.Calculated = true;
            headerTopLeftFld.ForeColor = Colors.White;
            headerTopLeftFld.BorderColor = Colors.DarkRed;
            headerTopLeftFld.BackColor = System.Windows.Media.Colors.DarkRed;


            ReportDocument.Font = Font12;

            detailSection = ReportDocument.Sections[SectionTypeEnum.Detail];
            detailSection.Height = 300;
            detailSection.Visible = true;
            int i = 0;
            // The Description column takes 70% of the layout width and Value takes 30%; with a
            // width of 10000 that gives 7000 and 3000.
            int[] colWidth = { (int)(0.7 * ReportDocument.Layout.Width), (int)(0.3 * ReportDocument.Layout.Width) };
            FieldAlignEnum[] align = { FieldAlignEnum.RightMiddle, FieldAlignEnum.RightMiddle };
            Rectangle bounds = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            // Category is skipped, so i counts only Description (0) and Value (1); a fourth table
            // column would run past the two-entry colWidth and align arrays.
            foreach (DataColumn col in ds.Table.Columns)
            {
                if (string.CompareOrdinal(col.ColumnName, "Category") != 0)
                {
                    // Each field is placed on the same row at the full detail height; only X
                    // advances between fields.
                    bounds.Y = 0;//setting the Y to 0 to avoid y overfloing the current row.
                    bounds.Height = (int)detailSection.Height;
                    bounds.Width = colWidth[i];
                    ReportDocument.Font = this.Font12;
                    // The post-increment names fields fld0 and fld1, so align[i - 1] below reads
                    // the index this field used.
                    string fldName = string.Format("fld{0}", i++);
                    Field fields = detailSection.Fields.Add(fldName, "[" + col.ColumnName + "]", bounds);
                    fields.Calculated = true;
                    fields.WordWrap = true;
                    fields.CanShrink = true;
                    fields.CanGrow = true;
                    fields.Align = align[i - 1];
                    fields.MarginBottom = 43;
                    // Shifting X by the field width starts Value right where Description ends, at
                    // 7000 in the example above.
                    bounds.Offset(bounds.Width, 0);
                }

            }
            // Rendering comes last, after all sections and fields are configured.
            ReportDocument.Render();
        }


        /**
         * Method to create data table
         * :param none
         * :rtype : DataView
         */
        private DataView CreateSummaryDataSource()
        {
            DataTable dataplateTable = new DataTable("dataplateDataTable");
            dataplateTable.Columns.Add("Category", typeof(string));
            dataplateTable.Columns.Add("Description", typeof(string));
            dataplateTable.Columns.Add("Value", typeof(string));


            // Category strings are literal English and appear as the group banner text, while
            // descriptions are localized.
            dataplateTable.Rows.Add("ECM Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblModuleName"), this.DeviceInfo.ModuleName);
            dataplateTable.Rows.Add("ECM Information", CommonViewModel.GetLocalizedContent("Report_EcmCode"), this.DeviceInfo.EcmCode);
            dataplateTable.Rows.Add("ECM Information", CommonViewModel.GetLocalizedContent("Report_Software_Phase"), this.DeviceInfo.CalibrationVersion);
            dataplateTable.Rows.Add("ECM Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblECMSerialNumber"), this.DeviceInfo.ModuleSerialNumber);
            dataplateTable.Rows.Add("ECM Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblECMPartNumber"), this.DeviceInfo.ModulePartNumber);
            dataplateTable.Rows.Add("Engine Information", CommonViewModel.GetLocalizedContent("Report_EngineModel"), this.DeviceInfo.EngineModel);
            // A year of 1 (the year of DateTime.MinValue) is treated as no build date and shown as
            // "N/A".
            if (this.DeviceInfo.EngineBuildDate.Year != 1)
            {
                // The date is formatted as ddMMyy with a two-digit year; 7 March 2019 gives
                // "070319".
                var builddate = (this.DeviceInfo.EngineBuildDate.Day).ToString("D2") + (this.DeviceInfo.EngineBuildDate.Month).ToString("D2") + (this.DeviceInfo.EngineBuildDate.Year % 100).ToString("D2");
                dataplateTable.Rows.Add("Engine Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblEngineBuildDate"), builddate);
            }
            else
                dataplateTable.Rows.Add("Engine Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblEngineBuildDate"), "N/A");

            dataplateTable.Rows.Add("Engine Information", CommonViewModel.GetLocalizedContent("Report_EngineSerialNumber"), this.DeviceInfo.EngineSerialNumber);
            dataplateTable.Rows.Add("Engine Information", CommonViewModel.GetLocalizedContent("Report_DOOption"), this.DeviceInfo.DOOption);
            dataplateTable.Rows.Add("Engine Information", CommonViewModel.GetLocalizedContent("Report_SCOption"), this.DeviceInfo.SCOption);
            dataplateTable.Rows.Add("Vehicle Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblVIN"), this.DeviceInfo.VehicleIdentificationNumber);
            // Model year and equipment model use the record's OldValue through the cast manager,
            // whereas the customer fields below use NewValue through EcmManager.Instance.
            dataplateTable.Rows.Add("Vehicle Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblVehicleOrEquipmentYear"), ((DeviceManager)m_DataplateInfo.EcmManagerinstance).LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.ModelYear).OldValue);
            dataplateTable.Rows.Add("Vehicle Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblOEMVehicleEquipmentModel"), ((DeviceManager)m_DataplateInfo.EcmManagerinstance).LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.EquipmentModel).OldValue);
            // Spaces are removed first, then any run of characters outside letters, digits and
            // _.?*$@#%&;: is dropped; "Blue River-West" becomes "BlueRiverWest".
            string customerName = EcmManager.Instance.LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.CustomerName).NewValue.Trim().Replace(" ", "");
            customerName = System.Text.RegularExpressions.Regex.Replace(customerName, "[^a-zA-Z0-9_.?*$@#%&;:]+", "", RegexOptions.Compiled);
            dataplateTable.Rows.Add("Vehicle Information", CommonViewModel.GetLocalizedContent("Report_CustomerName"), customerName);
            // Only Trim is applied here, but the regex still drops inner spaces because space is
            // not in the allowed set, so the result matches the customer name handling.
            string customerLocation = EcmManager.Instance.LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.CustomerLocation).NewValue.Trim();
            customerLocation = System.Text.RegularExpressions.Regex.Replace(customerLocation, "[^a-zA-Z0-9_.?*$@#%&;:]+", "", RegexOptions.Compiled);
            dataplateTable.Rows.Add("Vehicle Information", CommonViewModel.GetLocalizedContent("Report_CustomerLocation"), customerLocation);
            string vehicleUnitNumber = EcmManager.Instance.LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.VehicleUnitNumber).NewValue.Trim();
            vehicleUnitNumber = System.Text.RegularExpressions.Regex.Replace(vehicleUnitNumber, "[^a-zA-Z0-9_.?*$@#%&;:]+", "", RegexOptions.Compiled);
            dataplateTable.Rows.Add("Vehicle Information", CommonViewModel.GetLocalizedContent("Report_DataplateReportLblVehicleUnitNumber"), vehicleUnitNumber);

            // The default view applies no sort or filter, so rows keep the insertion order the
            // grouping relies on.
            return dataplateTable.DefaultView;
        }
        #endregion
    }
}
