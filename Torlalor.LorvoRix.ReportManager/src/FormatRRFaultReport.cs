/*
 * Builds a RoadRelay fault report from one RoadRelayFault and renders it with C1Report. The
 * constructor copies the device info and date, then rewrites each active and inactive fault in
 * place with a composed description. CreateReport must run after the constructor: it lays out the
 * header and footer, binds the table from CreateDataSource, groups rows by Status and renders.
 * CreateDataSource makes one row per fault and uses GetFaultDevice for the Device column. An empty
 * list still produces a placeholder row with count 0, so both the Active and the Inactive group
 * are printed. While rendering, a StartSection handler alternates the detail row background, and
 * an OnPrint script prints zero counts in white.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using C1.C1Report;
using C1.WPF.C1Chart;
using C1.WPF.C1Chart3D;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Create RoadRelay Fault reports.
    /// </summary>
    public class FormatRRFaultReport : RRBaseReportTemplate
    {
        #region Member Variables
        /// <summary>
        /// Fault data passed to the constructor; LoadRRFaultDescriptions replaces entries in its
        /// ActiveFaults and InActiveFaults lists, and CreateDataSource reads them back.
        /// </summary>
        private RoadRelayFault m_RoadRelayFaultInfo;

        /// <summary>
        /// Used to identify whether the the RoadRelay device is of type RR5 or RR4.
        /// </summary>
        private bool m_IsRR5;

        /// <summary>
        /// Used to get the path of the executing assembly.
        /// </summary>
        private string m_AppPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ReportManager)).Location);
        #endregion

        #region C-tors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rrFaultInfo"></param>
        public FormatRRFaultReport(RoadRelayFault rrFaultInfo)
            : base()
        {
            // Assigned first because every following line reads the fault data through this field.
            m_RoadRelayFaultInfo = rrFaultInfo;
            RoadRelayReportType = TypesOfRoadRelayData.Fault;
            // Explicit cast of the device info to RoadRelayDeviceInformationStructure for the base
            // template; an incompatible object would throw InvalidCastException here.
            RoadRelayDeviceInfo = (RoadRelayDeviceInformationStructure)m_RoadRelayFaultInfo.RoadRelayBinaryFaultData.RoadRelayDeviceInfo;
            ReportDate = m_RoadRelayFaultInfo.ExtractDate;
            // Must run before CreateReport, because CreateDataSource puts each fault's
            // Description, as composed here, straight into the Description column.
            LoadRRFaultDescriptions(m_RoadRelayFaultInfo.RoadRelayBinaryFaultData);
            // Passed to every ConvertSecondToRTC call, so it selects how occurrence seconds are
            // turned into clock times.
            m_IsRR5 = m_RoadRelayFaultInfo.RoadRelayBinaryFaultData.RoadRelayDeviceInfo.IsRoadRelay5;
            Title = ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRFaultReportTitle");
            PictureStreamPath = ResourceFileManager.GetString(ReportManager.Instance.ResourceFile, "RRFaultReportImagePath");
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// get the fault Device.
        /// </summary>
        /// <param name="fault"></param>
        /// <returns></returns>
        private string GetFaultDevice(RoadRelayFaultData fault)
        {
            // Stays as "Engine " unless MessageId is non-zero or the fault is of type
            // RoadRelay1587.
            string faultDevice = "Engine ";
            string fpid = "";
            // The assembly's folder (Location: a code base URI is no folder under Mono); a
            // "file:\" prefix, if any, is stripped.
            m_AppPath = m_AppPath.Replace("file:\\", "");

            // A single space replaces the lookup when the number's text is empty; otherwise the
            // MID text comes from the description files under m_AppPath.
            string description = fault.MessageId.ToString() == string.Empty ? " " :
                RoadRelayFaultDescriptions.GetMIDInfo(fault.MessageId.ToString(), m_AppPath);
            string fmi = fault.FaultModeIdentifier.ToString() == string.Empty ? " " :
                RoadRelayFaultDescriptions.GetFMIInfo(fault.FaultModeIdentifier.ToString(), m_AppPath);

            // RoadRelay1587 faults treat FaultId as an SPN.
            if (fault.Type == FaultType.RoadRelay1587)
            {
                fpid = fault.FaultId.ToString() == string.Empty ? " " :
                    RoadRelayFaultDescriptions.GetSPNInfo(fault.FaultId.ToString(), m_AppPath);
            }

            if (fault.Type == FaultType.RoadRelay1939)
            {
                // For RoadRelay1939 a FaultId of zero or more is looked up as a PID; a negative
                // one is looked up as a SID together with the MID.
                if (fault.FaultId >= 0)
                {
                    fpid = fault.FaultId.ToString() == string.Empty ? " " :
                        RoadRelayFaultDescriptions.GetPIDInfo(fault.FaultId.ToString(), m_AppPath);
                }
                else
                {
                    fpid = fault.FaultId.ToString() == string.Empty ? " " :
                        RoadRelayFaultDescriptions.GetSIDInfo(fault.FaultId.ToString(), fault.MessageId.ToString(), m_AppPath);
                }
            }
            //Fault Code conditon
            if (fault.TorlalorFaultCode != 0)
            {
                // Assigns the same text as the default, so a non-zero fault code alone leaves the
                // device as "Engine ".
                faultDevice = "Engine ";
            }

            ////MID Condition
            if (fault.MessageId != 0)
            {
                // A non-zero MID replaces the default text entirely with the MID description.
                faultDevice = description;
            }

            ////JBUS SPN Condition
            if (fault.Type == FaultType.RoadRelay1587)
            {
                // Only the SPN text is appended, with no separator between it and the MID
                // description.
                faultDevice += fpid;
            }
            // Example: a RoadRelay1587 fault with MID 128 returns the MID 128 description followed
            // by the SPN description. A RoadRelay1939 fault with MID 0 returns "Engine ".
            return faultDevice;
        }

        /// <summary>
        /// Method to create the report.
        /// </summary>
        public void CreateReport()
        {
            // Header and footer both take the report date from the fault info; the footer also
            // shows the version number.
            GenerateHeader(m_RoadRelayFaultInfo.ReportDate);
            GenerateFooter(m_RoadRelayFaultInfo.ReportDate, m_RoadRelayFaultInfo.VersionNumber);

            // Rows come back with every Active row before every Inactive row, which the unsorted
            // grouping below keeps.
            DataView dv = CreateDataSource();

            ReportDocument.DataSource.Recordset = dv;

            // The layout is widened by 1000 before colWidths is computed from it, so the columns
            // share the extra width.
            ReportDocument.Layout.Width = ReportDocument.Layout.Width + 1000;

            // Grouping on Status gives one group header for the Active block and one for the
            // Inactive block; NoSort keeps the table order.
            ReportDocument.Groups.Add("FaultStatus", "Status", SortEnum.NoSort);

            var gh = ReportDocument.Sections[SectionTypeEnum.GroupHeader1];
            gh.Height = 648; // room for column header
            gh.Visible = true;
            // Repeat prints the group header again at the top of each page the group spills onto.
            gh.Repeat = true;
            // A white strip 43 high across the top of the group header separates each group from
            // the rows above it.
            var whitespace = gh.Fields.Add("WhiteSpace", string.Empty, new Rectangle(0,0,(int)ReportDocument.Layout.Width,43));
            whitespace.BackColor = System.Windows.Media.Colors.White;
            whitespace.BorderColor = System.Windows.Media.Colors.White;
            ReportDocument.Font = Font12;
            Section detail = ReportDocument.Sections[SectionTypeEnum.Detail];
            detail.Height = 300;
            detail.Visible = true;
            
            string evalOnPrint = string.Empty;
            // The OnPrint script, with {0} replaced by a field name, resets the field to black and
            // switches it to white when its value is 0.
            string evalFormula = "{0}.ForeColor = rgb(0,0,0)\n"
                               + "if {0}.Value = 0 then {0}.ForeColor = rgb(255,255,255)\n";
            // Counts the data columns placed so far; it indexes colWidths and numbers the detail
            // fields fld0, fld1 and so on.
            int idx = 0;

            // Six fractions adding up to 1.0, in column order: Device, Description, Count,
            // Occurrence Time, Driver ID, Location. For a width of 10000 the columns are 1100,
            // 3700, 800, 2000, 1000 and 1400.
            int[] colWidths = { (int)(.11 * ReportDocument.Layout.Width), (int)(.37 * ReportDocument.Layout.Width), (int)(.08 * ReportDocument.Layout.Width), (int)(.2 * ReportDocument.Layout.Width), (int)(.1 * ReportDocument.Layout.Width), (int)(.14 * ReportDocument.Layout.Width) };
            Rectangle rect = new Rectangle(0, 0, DEFAULT_WIDTH, FONT_HEIGHT_12PT);
            foreach (DataColumn dc in dv.Table.Columns)
            {
                // Status is the group key, so it gets no column; its value appears instead in the
                // Description header expression.
                if (string.CompareOrdinal(dc.ColumnName, "Status") != 0)
                {
                    string label;
                    bool ignoreFormula;

                    if(string.CompareOrdinal(dc.ColumnName, "Description") == 0)
                    {
                        // The label is an expression, so each group prints "Active Fault Codes
                        // Description" or "Inactive Fault Codes Description".
                        label = "Status & \" Fault Codes Description\"";
                        // Despite the name, true makes the header Calculated, so the label is
                        // evaluated; every other header prints its column name as literal text.
                        ignoreFormula = true;
                    }
                    else
                    {
                        label = dc.ColumnName;
                        ignoreFormula = false;
                    }

                    // Header cells start GROUP_HEADER_HALF_HEIGHT down, below the white strip.
                    rect.Y = GROUP_HEADER_HALF_HEIGHT;
                    rect.Height = (int)gh.Height + GROUP_HEADER_HALF_HEIGHT;
                    rect.Width = colWidths[idx];
                    ReportDocument.Font = Font12;
                    var f = gh.Fields.Add(dc.ColumnName + "Hdr", label, rect);
                    f.Calculated = ignoreFormula;
                    f.ForeColor = System.Windows.Media.Colors.White;
                    f.BorderColor = System.Windows.Media.Colors.DarkRed;
                    f.BackColor = System.Windows.Media.Colors.DarkRed;
                    f.MarginLeft = 50;
                    f.Align = FieldAlignEnum.LeftMiddle;
                    f.WordWrap = true;

                    rect.Y = 0;
                    rect.Height = (int)detail.Height;
                    rect.Width = colWidths[idx];
                    ReportDocument.Font = Font11;
                    string fieldName = string.Format("fld{0}", idx++);
                    // The bracketed column name, with Calculated set, binds the detail field to
                    // that column's value in each row.
                    var fld = detail.Fields.Add(fieldName, "[" + dc.ColumnName + "]", rect);
                    fld.Calculated = true;
                    fld.WordWrap = true;
                    fld.CanShrink = true;
                    // Only string columns may grow taller to fit wrapped text; the int Count
                    // column keeps a fixed height.
                    fld.CanGrow = ((dc.DataType == typeof(string)));
                    fld.Align = FieldAlignEnum.LeftMiddle;
                    fld.MarginBottom = 43;

                    // set eval on Print for case where count == 0 and therefore the line should be white where the text appears
                    if (dc.DataType == typeof(int))
                    {
                        // Count is the only int column and is the third one placed, so the script
                        // ends up covering fld2 alone.
                        evalOnPrint += string.Format(evalFormula, fieldName);
                    }

                    // Moves the rectangle right by the current column's width so the next header
                    // and field sit beside it.
                    rect.Offset(rect.Width, 0);
                }
            }

            // The script runs for each printed detail row, so a placeholder row's 0 count prints
            // white on white.
            detail.OnPrint = evalOnPrint;
            // Attached before Render so it fires for each section as the report is generated.
            ReportDocument.StartSection += new ReportEventHandler(ReportDocument_StartSection);
            ReportDocument.Render();
        }

        /// <summary>
        /// Generate the alternate rows
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">ReportEventArgs</param>
        private void ReportDocument_StartSection(object sender, ReportEventArgs e)
        {
            // Only detail sections alternate; header, group and footer sections keep their colors.
            if (e.Section == SectionTypeEnum.Detail)
            {
                // Each detail row flips the color between LightGray and White, giving banded rows.
                // The first row turns LightGray unless the section already was LightGray.
                if (ReportDocument.Sections.Detail.BackColor != System.Windows.Media.Colors.LightGray)
                {
                    ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.LightGray;
                }
                else
                {
                    ReportDocument.Sections.Detail.BackColor = System.Windows.Media.Colors.White;
                }
            }
        }

        /// <summary>
        /// Create the datasource for report.
        /// </summary>
        /// <returns>Dataview</returns>
        private DataView CreateDataSource()
        {
            // The seven columns, minus Status, must line up one to one with colWidths in
            // CreateReport.
            DataTable table = new DataTable("RoadRelayFaultsTable");
            table.Columns.Add("Status", typeof(string));
            table.Columns.Add("Device", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Count", typeof(int));
            table.Columns.Add("Occurence Time (First/Last)", typeof(string));
            table.Columns.Add("Driver ID", typeof(string));
            table.Columns.Add("Location (Lat./Long)", typeof(string));        

            ////Active Faults
            if (m_RoadRelayFaultInfo.RoadRelayBinaryFaultData.ActiveFaults.Count > 0)
            {
                foreach (RoadRelayFaultData fault in m_RoadRelayFaultInfo.RoadRelayBinaryFaultData.ActiveFaults)
                {
                    // Invariant culture makes the parse independent of the machine's decimal
                    // separator.
                    double latitude = Convert.ToDouble(fault.LatitudeDegrees, CultureInfo.InvariantCulture);                    
                    double longitude = Convert.ToDouble(fault.LongitudeDegrees, CultureInfo.InvariantCulture);

                    string degreeLatitude, degreeLongitude;
                    // The converted latitude and longitude texts fill the Location column,
                    // latitude on the first line and longitude on the second.
                    ReportManager.Instance.ConvertDegreeToGPS(latitude, longitude, out degreeLatitude, out degreeLongitude);
                    

                    // Values follow column order: the occurrence cell holds the first and last
                    // times in local time on two lines, and an empty or null DriverId shows as
                    // N/A.
                    table.Rows.Add(new object[] 
                    {   
                        "Active",                         
                        GetFaultDevice(fault), 
                        fault.Description,
                        fault.Count,
                        RoadRelayManager.ConvertSecondToRTC(fault.FirstOccurrenceSeconds, m_IsRR5).ToLocalTime().ToString() + Environment.NewLine + RoadRelayManager.ConvertSecondToRTC(fault.LastOccurrenceSeconds, m_IsRR5).ToLocalTime().ToString(),
                        (fault.DriverId == null || fault.DriverId == string.Empty) ? "N/A" : fault.DriverId,
                        degreeLatitude + Environment.NewLine + degreeLongitude 
                    });
                }
            }
            else
            {
                // Placeholder row so the Active group header still prints; Count 0 is hidden by
                // the OnPrint script.
                table.Rows.Add(new object[] 
                {
                    "Active",                    
                    string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty
                });                
            }

            ////Inactive Faults
            if (m_RoadRelayFaultInfo.RoadRelayBinaryFaultData.InActiveFaults.Count > 0)
            {
                foreach (RoadRelayFaultData fault in m_RoadRelayFaultInfo.RoadRelayBinaryFaultData.InActiveFaults)
                {
                    double latitude = Convert.ToDouble(fault.LatitudeDegrees, CultureInfo.InvariantCulture);
                    double longitude = Convert.ToDouble(fault.LongitudeDegrees, CultureInfo.InvariantCulture);

                    string degreeLatitude, degreeLongitude;
                    ReportManager.Instance.ConvertDegreeToGPS(latitude, longitude, out degreeLatitude, out degreeLongitude);
                    

                    table.Rows.Add(new object[] 
                    {
                        "Inactive", 
                        GetFaultDevice(fault),
                        fault.Description,
                        fault.Count,
                        RoadRelayManager.ConvertSecondToRTC(fault.FirstOccurrenceSeconds, m_IsRR5).ToLocalTime().ToString() + Environment.NewLine + RoadRelayManager.ConvertSecondToRTC(fault.LastOccurrenceSeconds, m_IsRR5).ToLocalTime().ToString(),
                        (fault.DriverId == null || fault.DriverId == string.Empty) ? "N/A" : fault.DriverId,
                        degreeLatitude + Environment.NewLine + degreeLongitude
                    });                   
                }
            }
            else
            {
                // Same placeholder row for an empty Inactive list.
                table.Rows.Add(new object[] 
                {                    
                    "Inactive",
                    string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty
                });  
            }

            return table.DefaultView;
        }

        /// <summary>
        /// LoadRRFaultDescriptions descritions for MID,FMI,SPN,PID and SID!!
        /// </summary>
        /// <param name="rrbfd">instance of RoadRelayBinaryFaultData</param>
        private void LoadRRFaultDescriptions(RoadRelayBinaryFaultData rrbfd)
        {
            // Each entry is replaced at the same index, so the count and order stay the same and
            // the index advances over every fault exactly once.
            for (int i = 0; i < rrbfd.ActiveFaults.Count; i++)
            {
                RoadRelayFaultData f = rrbfd.ActiveFaults[i];

                // RRFaultDetails updates the fault it is given and returns that same object, so
                // the remove and insert put it back in place.
                RoadRelayFaultData fNew = RRFaultDetails(f);
                rrbfd.ActiveFaults.RemoveAt(i);
                rrbfd.ActiveFaults.Insert(i, fNew);
            }

            for (int j = 0; j < rrbfd.InActiveFaults.Count; j++)
            {
                RoadRelayFaultData f = rrbfd.InActiveFaults[j];

                RoadRelayFaultData fNew = RRFaultDetails(f);
                rrbfd.InActiveFaults.RemoveAt(j);
                rrbfd.InActiveFaults.Insert(j, fNew);
            }
        }

        /// <summary>
        /// To get the description for MID,FMI,SPN,PID and SID!!
        /// </summary>
        /// <param name="fault">instance of RoadRelayFaultData</param>
        /// <returns>RoadRelayFaultData</returns>
        private RoadRelayFaultData RRFaultDetails(RoadRelayFaultData fault)
        {

            string midDescription = string.Empty;
            string pidDescription = string.Empty;
            string spnDescription = string.Empty;
            string sidDescription = string.Empty;
            string fmiDescription = string.Empty;
            string lbldescription1 = string.Empty;
            // Resolved on each call from the assembly location, the same way as m_AppPath.
            string _appPath =
                        Path.GetDirectoryName(Assembly.GetAssembly(typeof(ReportManager)).Location);
            _appPath = _appPath.Replace("file:\\", "");
            
            // The finally block logs the path and writes the log even when a lookup throws; the
            // exception still propagates to the constructor.
            try
            {
                // Every description starts with "- ". Example, a RoadRelay1939 fault with MID 128,
                // FaultId 100, FMI 3 and fault code 0, gives "- <MID text>", "- <PID text>" and "-
                // <FMI text>" lines, then "- MID 128 PID 100 FMI 3".
                string m_Description = "- ";
                lbldescription1 = string.Empty;
                midDescription = (fault.MessageId.ToString() == string.Empty) ? " " :
                RoadRelayFaultDescriptions.GetMIDInfo(fault.MessageId.ToString(), _appPath);                    

                fmiDescription = (fault.FaultModeIdentifier.ToString() == string.Empty) ? " " :
                    RoadRelayFaultDescriptions.GetFMIInfo(fault.FaultModeIdentifier.ToString(), _appPath);

                if (fault.Type == FaultType.RoadRelay1587)
                {
                    spnDescription = (fault.FaultId.ToString() == string.Empty) ? " " :
                        RoadRelayFaultDescriptions.GetSPNInfo(fault.FaultId.ToString(), _appPath);
                }

                if (fault.Type == FaultType.RoadRelay1939)
                {
                    if (fault.FaultId >= 0)
                    {
                        pidDescription = (fault.FaultId.ToString() == string.Empty) ? " " :
                            RoadRelayFaultDescriptions.GetPIDInfo(fault.FaultId.ToString(), _appPath);
                    }
                    else
                    {
                        sidDescription = (fault.FaultId.ToString() == string.Empty) ? " " :
                            RoadRelayFaultDescriptions.GetSIDInfo(fault.FaultId.ToString(), fault.MessageId.ToString(), _appPath);
                    }
                }

                ////Fault Code conditon
                if (fault.TorlalorFaultCode != 0)
                {
                    // The fault code text is appended without a line break, so a MID description
                    // that follows continues on the same line.
                    m_Description += FaultDescriptions.GetFaultDescription(fault.TorlalorFaultCode.ToString(), "0", _appPath);
                    lbldescription1 = "Fault Code " + fault.TorlalorFaultCode.ToString();
                }

                ////MID Condition
                if (fault.MessageId != 0)
                {
                    m_Description += midDescription + Environment.NewLine;
                    // Plain assignment, so a MID label replaces any fault code label.
                    lbldescription1 = "MID " + fault.MessageId.ToString();
                }

                ////JBUS SPN Condition
                if (fault.Type == FaultType.RoadRelay1587)
                {
                    m_Description += spnDescription + Environment.NewLine;
                    // Also a plain assignment: for RoadRelay1587 the label becomes only "SPN n",
                    // dropping any MID or fault code label.
                    lbldescription1 = "SPN " + fault.FaultId.ToString();
                }
                else if (fault.Type == FaultType.RoadRelay1939)
                {
                    if (fault.FaultId >= 0)
                    {
                        m_Description += "- " + pidDescription + Environment.NewLine;
                        // PID, SID and FMI labels are appended to whatever label came before.
                        lbldescription1 += " PID " + fault.FaultId.ToString();
                    }
                    else
                    {
                        m_Description += "- " + sidDescription;
                        lbldescription1 += " SID " + fault.FaultId.ToString();
                    }
                }

                // FMI text and label are added only for a non-zero FMI.
                if (fault.FaultModeIdentifier != 0)
                {
                    m_Description += "- " + fmiDescription;
                    lbldescription1 += " FMI " + fault.FaultModeIdentifier.ToString();
                }
                
                // The composed label always ends the description on its own line.
                m_Description += Environment.NewLine + "- " + lbldescription1;
                
                fault.Description = m_Description;
                // Empty or null driver IDs are stored as N/A on the fault itself.
                fault.DriverId = (fault.DriverId == null || fault.DriverId == string.Empty) ? "N/A" : fault.DriverId;

                if (fault.FirstOccurrenceSeconds.ToString() != "")
                {
                    if (fault.LastOccurrenceSeconds.ToString() != "")
                    {
                        DateTime m_LocalDateTime = RoadRelayManager.ConvertSecondToRTC(fault.FirstOccurrenceSeconds, m_IsRR5);
                        m_LocalDateTime = m_LocalDateTime.ToLocalTime();
                        string m_FirstOccurance = m_LocalDateTime.ToString();

                        m_LocalDateTime = RoadRelayManager.ConvertSecondToRTC(fault.LastOccurrenceSeconds, m_IsRR5);
                        m_LocalDateTime = m_LocalDateTime.ToLocalTime();
                        string m_LastOccurance = m_LocalDateTime.ToString();
                    }
                }

                double latitude = Convert.ToDouble(fault.LatitudeDegrees, CultureInfo.InvariantCulture);
                double longitude = Convert.ToDouble(fault.LongitudeDegrees, CultureInfo.InvariantCulture);

                string degreeLatitude, degreeLongitude;
                ReportManager.Instance.ConvertDegreeToGPS(latitude, longitude, out degreeLatitude, out degreeLongitude);

                return fault;
            }
            finally
            {
                LoggingManager.Logger.Log(LoggingLevels.DatabaseResultsData, "AppPath" + _appPath);
                LoggingManager.Logger.WriteLogToFile();
            }
        }
        #endregion
    }
}
