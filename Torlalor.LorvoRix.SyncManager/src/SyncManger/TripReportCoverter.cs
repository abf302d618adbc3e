/*
 * Converts a trip report XML and an engine info XML into a new document built from a template
 * embedded in the assembly. ConvertTripReport resolves the input paths for ProcessFiles, which
 * loads the template and fills its header through AddHeader. It then fills each TRIP child through
 * CovertElement, where TranslateTag copies values found among the trip report's TripInfo elements.
 * AddHeader must run first because it sets the serial number, vehicle number and date that later
 * steps read. Messages collect in this instance's LogList through its own ILog implementation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Torlalor.LorvoRix.SyncManger
{
    // Take in trip report xml and engine info xml
    // output to pc xml
    internal class TripReportCoverter : ILog
    {
        /// <summary>
        /// Points at this instance, so every message from the conversion ends up in LogList.
        /// </summary>
        private readonly ILog m_ILog;
        /// <summary>
        /// Collects messages in call order; nothing here clears it.
        /// </summary>
        public List<string> LogList { get; }
        /// <summary>
        /// AddHeader fills this from the engine info. If the template has no ENGSERIALNUM node it
        /// stays empty, and the output name then starts with psptrip-- followed directly by the
        /// date part.
        /// </summary>
        private string m_SerialNumber = string.Empty;
        private string m_VehicleNumber = string.Empty;
        /// <summary>
        /// The extract timestamp in year-month-dayThh:mm:ss form, set by AddHeader.
        /// </summary>
        private string m_Date = string.Empty;

        public TripReportCoverter()
        {
            LogList = new List<string>();
            m_ILog = this;
        }

        /// <summary>
        /// Returns false without converting when either input cannot be found, either as given or
        /// with the current directory prepended; otherwise it returns what ProcessFiles returns.
        /// </summary>
        public bool ConvertTripReport(string tripReport, string engineInfoReport, string pcInput)
        {
            if (File.Exists(tripReport) == false)
            {
                // The current directory and the path are joined with no separator added, so the
                // fallback only works for a path that begins with a backslash. For example,
                // \trip.xml under C:\App gives C:\App\trip.xml.
                tripReport = Directory.GetCurrentDirectory() + tripReport;
                if (File.Exists(tripReport) == false)
                {
                    m_ILog.AddLogText("ConvertTripReport: File doesn't exist: " + tripReport);
                    return false;
                }
            }

            if (File.Exists(engineInfoReport) == false)
            {
                engineInfoReport = Directory.GetCurrentDirectory() + engineInfoReport;
                if (File.Exists(engineInfoReport) == false)
                {
                    m_ILog.AddLogText("ConvertTripReport: File doesn't exist: " + engineInfoReport);
                    return false;
                }
            }

            var ret = ProcessFiles(tripReport, engineInfoReport, pcInput);

            return ret;
        }

        /// <summary>
        /// Returns false only when an exception escapes the main block, after logging it and
        /// showing its message. Otherwise it returns true, even when the template has no root or no
        /// populated TRIP element and nothing is saved.
        /// </summary>
        private bool ProcessFiles(string tripReport, string engineInfo, string pcInput)
        {
            var doc = new XmlDocument();
            var pcDoc = new XmlDocument();
            // Must match the embedded template's full manifest resource name, or the template
            // cannot be loaded and the conversion fails.
            const string resourceName = "Torlalor.LorvoRix.SyncManager.PCTripReportTemplate.xml";

            try
            {
                doc.Load(tripReport);
                pcDoc.Load((Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)));

                XmlElement root = pcDoc.DocumentElement;
                if (root != null)
                {
                    // Runs before the TRIP loop because it sets m_SerialNumber, m_VehicleNumber
                    // and m_Date, which the loop and the output file name use.
                    AddHeader(ref pcDoc, engineInfo, File.GetCreationTime(tripReport));
                    var elements = pcDoc.GetElementsByTagName("TRIP");
                    // Only the first TRIP element is filled, and only when it already has
                    // children; the template's child elements decide which values get written.
                    if (elements.Count > 0 && elements[0].HasChildNodes)
                    {
                        //Get all child nodes
                        XmlNodeList nodes = elements[0].ChildNodes;
                        // All TripInfo elements of the trip report; TranslateTag searches this
                        // whole list again for every template field.
                        var xmlNodeList = doc.GetElementsByTagName("TripInfo");

                        foreach (XmlNode node in nodes)
                        {
                            CovertElement(node, xmlNodeList);
                        }

                        // save to file 
                        var dateTime = File.GetCreationTime(tripReport);
                        // Time parts are joined without colons so the result can be part of a file
                        // name; a creation time of 14:05:09 gives T140509.
                        var fileDate = dateTime.Year.ToString("D2") + "-" + dateTime.Month.ToString("D2") + "-" + dateTime.Day.ToString("D2") + "T"
                            + dateTime.Hour.ToString("D2") + dateTime.Minute.ToString("D2") + dateTime.Second.ToString("D2");
                        var fileName = "psptrip-" + m_SerialNumber + "-" + fileDate + ".xml";

                        xmlNodeList = doc.GetElementsByTagName("Report");
                        // The first Report element's third attribute holds an extra output
                        // directory, used only when that element has more than two attributes.
                        if (xmlNodeList.Count > 0 && xmlNodeList[0].Attributes != null && xmlNodeList[0].Attributes.Count > 2)
                        {
                            var dir = xmlNodeList[0].Attributes[2].Value;
                            // Pipe characters in the stored value stand for path separators, so
                            // A|B becomes A\B.
                            dir = dir.Replace("|", @"\");

                            try
                            {
                                // The copy is saved there only if the directory already exists; a
                                // failed save is logged, and the conversion carries on.
                                if (Directory.Exists(dir))
                                {
                                    pcDoc.Save(dir + @"\" + fileName); // Quickreport Conversion directory
                                }
                            }
                            catch (Exception exception)
                            {
                                m_ILog.AddLogText("Skipping file: " + dir + " due to: " + exception.Message);
                            }
                        }

                        // Save to PC input
                        if (!string.IsNullOrEmpty(pcInput) && !Directory.Exists(pcInput))
                        {
                            // An empty pcInput skips creation, and the target path then becomes a
                            // backslash followed by the file name.
                            Directory.CreateDirectory(pcInput);
                        }

                        var pcInputFile = pcInput + @"\" + fileName;
                        if (File.Exists(pcInputFile))
                        {
                            // Appends _1, _2 and so on before .xml until the name is free. Each
                            // attempt starts from the original fileName, so an existing name.xml
                            // leads to name_1.xml, then name_2.xml, never name_1_2.xml.
                            var i = 1;
                            while (File.Exists(pcInputFile))
                            {
                                pcInputFile = pcInput + @"\" + fileName.Replace(".xml", "_" + i + ".xml");
                                i++;
                            }
                        }

                        pcDoc.Save(pcInputFile);
                        // Logged only after the PC input save succeeded; a failed save jumps to
                        // the catch block.
                        m_ILog.AddLogText(String.Format("Converting trip report from {0} to {1}", tripReport, fileName));
                        m_ILog.AddLogText(String.Format("Copied converted trip report to QuickReport input folder:\r\n   {0} ", pcInputFile));
                    }
                }
            }
            catch (Exception ex)
            {
                m_ILog.AddLogText(String.Format("Error converting trip report: {0} ", tripReport) + ex.Message);
                MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the engine info's UnitNumber and EngineSerialNumber attributes into the
        /// template's VEH fields, and remembers them. It then fills the JOB fields with the vehicle
        /// number, the extract date and fixed source and tool values. A value is taken from the
        /// engine info only when its VEH child exists; otherwise the member stays empty.
        /// </summary>
        private void AddHeader(ref XmlDocument pcDoc, string engineInfo, DateTime fileDate)
        {
            var doc = new XmlDocument();
            doc.Load(engineInfo);
            XmlNode vehicleNumberNode = null;
            XmlNode serialNumberNode = null;

            var xmlNodeList = pcDoc.GetElementsByTagName("VEH");
            if (xmlNodeList.Count > 0 && xmlNodeList[0].HasChildNodes)
            {
                foreach (XmlNode node in xmlNodeList[0].ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "VEHUNITNUM":
                            vehicleNumberNode = node;
                            break;

                        case "ENGSERIALNUM":
                            serialNumberNode = node;
                            break;
                    }
                }
            }

            // With several EngineInfo elements, each one overwrites the nodes in turn, so the last
            // one's values remain. A missing attribute throws, and ProcessFiles reports that as a
            // failed conversion.
            var eiNodeList = doc.GetElementsByTagName("EngineInfo").Cast<XmlNode>().Where(node => node.Name == "EngineInfo");
            foreach (var node in eiNodeList)
            {
                if (vehicleNumberNode != null)
                {
                    if (node.Attributes != null)
                    {
                        vehicleNumberNode.InnerText = node.Attributes["UnitNumber"].Value;
                    }
                    // Read back from the node, so the member always matches what was written into
                    // the template.
                    m_VehicleNumber = vehicleNumberNode.InnerText;
                }

                if (serialNumberNode != null)
                {
                    if (node.Attributes != null)
                    {
                        serialNumberNode.InnerText = node.Attributes["EngineSerialNumber"].Value;
                    }
                    m_SerialNumber = serialNumberNode.InnerText;
                }
            }

            // Unlike the output file name, this keeps colons in the time, so 14:05:09 stays
            // T14:05:09.
            m_Date = fileDate.Year.ToString("D2") + "-" + fileDate.Month.ToString("D2") + "-" + fileDate.Day.ToString("D2") + "T"
                + fileDate.Hour.ToString("D2") + ":" + fileDate.Minute.ToString("D2") + ":" + fileDate.Second.ToString("D2");

            xmlNodeList = pcDoc.GetElementsByTagName("JOB");
            // Without a populated JOB element the header work stops here; the VEH fields and the
            // member values are already set.
            if (xmlNodeList.Count <= 0 || !xmlNodeList[0].HasChildNodes) return;

            foreach (XmlNode node in xmlNodeList[0].ChildNodes)
            {
                switch (node.Name)
                {
                    case "VEHUNITNUM":
                        node.InnerText = m_VehicleNumber;
                        break;

                    case "EXTRACTDATE":
                        node.InnerText = m_Date;
                        break;

                    case "TRIPSOURCE":
                        node.InnerText = "PowerSpec";
                        break;

                    case "TOOLVERSION":
                        node.InnerText = "1.0";
                        break;
                }
            }
        }

        /// <summary>
        /// Fills one TRIP child chosen by its tag name; children not listed keep the template's
        /// text. For most fields two source names are tried in turn. TranslateTag writes only on a
        /// match, so the second name wins when both are present, and the first serves when only it
        /// exists.
        /// </summary>
        private void CovertElement(XmlNode node, XmlNodeList ceTripNodes)
        {
            switch (node.Name)
            {
                case "VEHUNITNUM":
                    node.InnerText = m_VehicleNumber;
                    break;

                case "EXTRACTDATE":
                    node.InnerText = m_Date;
                    break;

                case "MAXENGSPD":
                    TranslateTag(node, "Trip_Maximum_Engine_Speed", ceTripNodes);
                    TranslateTag(node, "TI_Base_Trip_Max_Engine_Speed", ceTripNodes);
                    break;

                case "MAXVEHSPD":
                    TranslateTag(node, "Trip_Max_Road_Speed", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Max_Vehicle_Speed", ceTripNodes);
                    break;

                case "DIST":
                    TranslateTag(node, "Trip_Distance", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_ECM_Distance", ceTripNodes);
                    break;

                case "CCDIST":
                    TranslateTag(node, "Trip_Cruise_Distance", ceTripNodes);
                    TranslateTag(node, "Trip_CC_Distance", ceTripNodes);
                    break;

                case "TOPGEARDIST":
                    TranslateTag(node, "Trip_Top_Gear_Distance", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Top_Gear_Distance", ceTripNodes);
                    break;

                case "GEARDOWNDIST":
                    TranslateTag(node, "Trip_Gear_Down_Distance", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Gear_Down_Distance", ceTripNodes);
                    break;

                case "PTOMOVINGDIST":
                    TranslateTag(node, "Trip_PTO_Moving_Distance", ceTripNodes);
                    TranslateTag(node, "TI_PTO_Trip_Drive_Distance", ceTripNodes);
                    break;

                case "DRIVEDIST":
                    TranslateTag(node, "Trip_Drive_Distance", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Drive_Distance", ceTripNodes);
                    break;

                case "TOTALFUELUSED":
                    TranslateTag(node, "Total_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_Base_Total_Fuel_Used", ceTripNodes);
                    break;

                case "FUELUSED":
                    TranslateTag(node, "Trip_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_Base_Trip_Fuel_Used", ceTripNodes);
                    break;

                case "DRIVEFUELUSED":
                    TranslateTag(node, "Trip_Drive_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_Base_Trip_Drive_Fuel_Used", ceTripNodes);
                    break;

                case "IDLEFUELUSED":
                    TranslateTag(node, "Trip_Idle_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_Base_Trip_Idle_Fuel_Used", ceTripNodes);
                    break;

                case "TOTALIDLEFUELUSED":
                    TranslateTag(node, "Total_Idle_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_Base_Total_Idle_Fuel_Used", ceTripNodes);
                    break;

                case "PTOMOVINGFUELUSED":
                    TranslateTag(node, "Trip_PTO_Moving_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_PTO_Trip_Drive_Fuel_Used", ceTripNodes);
                    break;

                case "FUELECON":
                    TranslateTag(node, "Trip_Average_Fuel_Economy", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Average_Fuel_Economy", ceTripNodes);
                    break;

                case "DRIVEFUELECON":
                    TranslateTag(node, "Trip_Drive_Average_Fuel_Economy", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Drive_Average_Fuel_Economy", ceTripNodes);
                    break;

                case "TRIPTIME":
                    TranslateTag(node, "Trip_Time", ceTripNodes);
                    TranslateTag(node, "TI_Base_Engine_Trip_Run_Time", ceTripNodes);
                    break;

                case "IDLETIME":
                    TranslateTag(node, "Trip_Idle_Time", ceTripNodes);
                    TranslateTag(node, "TI_Base_Trip_Idle_Time", ceTripNodes);
                    break;

                case "TOTALPTOTIME":
                    TranslateTag(node, "Trip_PTO_Time", ceTripNodes);
                    TranslateTag(node, "TI_PTO_Total_Time", ceTripNodes);
                    break;

                case "GEARDOWNTIME":
                    TranslateTag(node, "Trip_Gear_Down_Time", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Gear_Down_Time", ceTripNodes);
                    break;

                case "TOPGEARTIME":
                    TranslateTag(node, "Trip_Top_Gear_Time", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Top_Gear_Time", ceTripNodes);
                    break;

                case "PTOMOVINGTIME":
                    TranslateTag(node, "Trip_PTO_Moving_Time", ceTripNodes);
                    TranslateTag(node, "TI_PTO_Trip_Drive_Time", ceTripNodes);
                    break;

                case "COASTOUTOFGEARTIME":
                    TranslateTag(node, "Trip_Out_Of_Gear_Coast_Time", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Out_of_Gear_Coast_Time", ceTripNodes);
                    break;

                case "SUDDENDECELCNT":
                    TranslateTag(node, "Trip_Sudden_Decelerations_Count", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Total_Number_of_Sudden_Decels", ceTripNodes);
                    break;

                case "COASTOUTOFGEARCNT":
                    TranslateTag(node, "Trip_Out_Of_Gear_Coasts_Count", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Out_of_Gear_Number_of_Coasts", ceTripNodes);
                    break;

                // Brake applications per 1000 distance units. TranslateTag writes each source
                // value into the node, which is then parsed back as an integer. For example,
                // distance 250 with 40 applications gives 40 * 1000 / 250 = 160, and integer
                // division drops any remainder.
                case "BRKACTPER1000":

                    try
                    {
                        TranslateTag(node, "Trip_Distance", ceTripNodes);
                        // If Trip_Distance is absent, the node still holds its earlier text, and
                        // that text is parsed instead.
                        var distance = Convert.ToInt32(node.InnerText);
                        TranslateTag(node, "Trip_Service_Brake_Applications_Count", ceTripNodes);
                        var brakeApps = Convert.ToInt32(node.InnerText);
                        if (distance != 0)
                        {
                            brakeApps = brakeApps * 1000 / distance;
                            node.InnerText = brakeApps.ToString(CultureInfo.InvariantCulture);
                        }
                        // Falls back to the TI_ source names when the first distance is zero. A
                        // zero distance there as well makes the division throw, and the catch
                        // writes 0, just as it does for text that is not an integer.
                        if (distance == 0)
                        {
                            TranslateTag(node, "TI_Vehicle_Trip_ECM_Distance", ceTripNodes);
                            distance = Convert.ToInt32(node.InnerText);
                            TranslateTag(node, "TI_Vehicle_Trip_Service_Brake_Applications", ceTripNodes);
                            brakeApps = Convert.ToInt32(node.InnerText);
                            brakeApps = brakeApps * 1000 / distance;
                            node.InnerText = brakeApps.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    catch
                    {
                        node.InnerText = "0";
                    }
                    break;

                case "FANONTIMEDUETOMANUALSW":
                    TranslateTag(node, "Trip_Fan_Time_Manual_Switch", ceTripNodes);
                    TranslateTag(node, "TI_Fan_Trip_Time_Due_To_Manual_Switch", ceTripNodes);
                    break;

                case "PTONONMOVINGFUELUSED":
                    TranslateTag(node, "Trip_PTO_Fuel_Used", ceTripNodes);
                    TranslateTag(node, "TI_PTO_Trip_Fuel_Used", ceTripNodes);
                    break;
                case "PTONONMOVINGTIME":
                    TranslateTag(node, "Trip_PTO_Time", ceTripNodes);
                    TranslateTag(node, "TI_PTO_Trip_Time", ceTripNodes);
                    break;

                case "TOTALECMDIST":
                    TranslateTag(node, "Total_ECM_Distance", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Total_ECM_Distance", ceTripNodes);
                    break;

                case "TOTALENGRUNTIME":
                    TranslateTag(node, "Total_Engine_Hours", ceTripNodes);
                    TranslateTag(node, "Total_Engine_Hours", ceTripNodes);
                    break;

                case "OVERSPEED1TIME":
                    TranslateTag(node, "Trip_MPH_Overspeed_1_Time", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Overspeed_1_Time", ceTripNodes);
                    break;

                case "OVERSPEED2TIME":
                    TranslateTag(node, "Trip_MPH_Overspeed_2_Time", ceTripNodes);
                    TranslateTag(node, "TI_Vehicle_Trip_Overspeed_2_Time", ceTripNodes);
                    break;

                // The fields from here on have a single source name each.
                case "TIDESIREDREGENS":
                    TranslateTag(node, "TI_AFT_Trip_Desired_Regens", ceTripNodes);
                    break;

                case "TIDOSINGFUELSUM":
                    TranslateTag(node, "TI_AFT_Trip_Dosing_Fuel_Sum", ceTripNodes);
                    break;

                case "TIINCOMPLETEREGENS":
                    TranslateTag(node, "TI_AFT_Trip_Incomplete_Regens", ceTripNodes);
                    break;

                case "TIPSOOTFILLMONSTATUS":
                    TranslateTag(node, "TI_AFT_Trip_Peak_Soot_Fill_Monitor_Status", ceTripNodes);
                    break;

                case "TIPSOOTFILTERDELTA":
                    TranslateTag(node, "TI_AFT_Trip_Peak_Soot_Filter_Delta_P", ceTripNodes);
                    break;

                case "TITOTALDESIREDREGENS":
                    TranslateTag(node, "TI_AFT_Total_Desired_Regens", ceTripNodes);
                    break;

                case "TITOTALDOSINGFUELSUM":
                    TranslateTag(node, "TI_AFT_Total_Dosing_Fuel_Sum", ceTripNodes);
                    break;

                case "TITOTALINCOMPLETEREGENS":
                    TranslateTag(node, "TI_AFT_Total_Incomplete_Regens", ceTripNodes);
                    break;

                case "TITOTALPSOOTFILLMONSTATUS":
                    TranslateTag(node, "TI_AFT_Total_Peak_Soot_Fill_Monitor_Status", ceTripNodes);
                    break;

                case "TITOTALPSOOTFILTERDELTA":
                    TranslateTag(node, "TI_AFT_Total_Peak_Soot_Filter_Delta_P", ceTripNodes);
                    break;

                case "TITRIPCOMPLETEREGENS":
                    TranslateTag(node, "TI_AFT_Total_Complete_Regens", ceTripNodes);
                    break;
            }
        }

        /// <summary>
        /// Matching is by position: a TripInfo element's third attribute names the value and its
        /// second attribute holds it. The first element whose name equals ceNodeText sets pcNode's
        /// text and ends the search; if none matches, pcNode keeps its text.
        /// </summary>
        private void TranslateTag(XmlNode pcNode, string ceNodeText, XmlNodeList ceTripNodes)
        {
            foreach (var ceNode in ceTripNodes.Cast<XmlNode>().Where(ceNode => ceNode.Attributes != null && ceNode.Attributes[2].Value.ToString(CultureInfo.InvariantCulture) == ceNodeText))
            {
                if (ceNode.Attributes == null) break;
                pcNode.InnerText = ceNode.Attributes[1].Value.ToString(CultureInfo.InvariantCulture);
                return;
            }
        }

        /// <summary>
        /// The ILog implementation keeps messages in LogList and writes them nowhere else.
        /// </summary>
        public void AddLogText(string text)
        {
            LogList.Add(text);
        }
    }
}
