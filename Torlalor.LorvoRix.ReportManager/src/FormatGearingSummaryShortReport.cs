/*
 * Builds a short gearing summary report from a gearing view-model list. The constructor stores the
 * list, title, version, message and message type, then loads an embedded report template and fills
 * its header, note, footer and recordset. The note text comes from the message type, mostly
 * through localized lookups. Some message types return before the note, version label, disclaimer
 * and recordset are set. CreateSummaryDataSource flattens the gearing profile into category,
 * description and value rows, and that table becomes the report's data source.
 */
using System;
using System.Data;
using System.Reflection;
using System.IO;

using C1.C1Report;

using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Fills the ReportDocument inherited from BaseReportTemplate; the report is fully prepared
    /// once construction returns.
    /// </summary>
    public class FormatGearingSummaryShortReport : BaseReportTemplate
    {
        /// <summary>
        /// Source of every value in the summary table; read through ViewList and ViewGearing.
        /// </summary>
        private PowerSpec.VehicleGearing.USListViewModel mViewList;
        /// <summary>
        /// Selects which note text CreateReport writes, or whether it stops early.
        /// </summary>
        private ShortReportMessageType m_ShortReportMessageType;
        private string mTitle;
        /// <summary>
        /// Spec version shown as OldVersion; it only feeds the version-mismatch note.
        /// </summary>
        private string mVersion;
        private string mMessage;
        #region Properties

        /// <summary>
        /// Goes through ViewList, so it needs the list set by the constructor; it returns the same
        /// profile view model that CreateSummaryDataSource also reaches as
        /// ViewList.GeraingProfilevm.
        /// </summary>
        public PowerSpec.VehicleGearing.USGearingProfileViewModel ViewGearing
        {
            get { return ViewList.GeraingProfilevm; }
        }

        public PowerSpec.VehicleGearing.USListViewModel ViewList
        {
            get { return mViewList; }
        }

        public string Title
        {
            get { return mTitle; }
        }

        public string OldVersion
        {
            get { return mVersion; }
        }

        public string Message
        {
            get { return mMessage; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Generate the gearing shor report, included report title, subtitle and note information.
        /// </summary>
        public FormatGearingSummaryShortReport(PowerSpec.VehicleGearing.USListViewModel ViewList, string spectitle, string specVersion, string message, ShortReportMessageType reportType)
        {
            // All fields are assigned before CreateReport runs, because CreateReport and
            // CreateSummaryDataSource read them through the properties.
            mViewList = ViewList;
            mTitle = spectitle;
            mVersion = specVersion;
            mMessage = message;
            m_ShortReportMessageType = reportType;

            CreateReport();
        }

        private void CreateReport()
        {
            try
            {
                //load report template
                Stream MyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Torlalor.LorvoRix.ReportManager.PSReports.xml");
                // The embedded XML can hold several report definitions; the second argument picks
                // the one named "USGearingSummery".
                this.ReportDocument.Load(MyStream, "USGearingSummery");
            }
            catch (Exception ex)
            {
                // The failure is logged as a warning and rethrown with its original stack, so the
                // constructor fails instead of returning an unloaded report.
                LoggingManager.Logger.Log(LoggingLevels.WARNING, ex, "Failed to load report xml file");
                throw;
            }

            ReportDocument.Sections.Header.Fields["FieldReportHeader"].Text = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_Vehicle_Gearing_Report");
            // The localized prefix and Title are joined with no separator, so any spacing must
            // come from the localized text or the title.
            ReportDocument.Sections.Header.Fields["FieldTitle"].Text = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Recommendation_Summary")+Title;

            string note = string.Empty;
            #region Message
            // The formatted mismatch note is used only when no message was given; OldVersion fills
            // any {0} placeholder in the localized template.
            if (string.IsNullOrEmpty(Message) && m_ShortReportMessageType == ShortReportMessageType.SpecVersionMismatch)
            {
                note = String.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_Failed_Open_OldSpec"), OldVersion);
            }
            else
            {
                // The switch runs when a message exists or the type is not SpecVersionMismatch.
                switch (this.m_ShortReportMessageType)
                {
                    case ShortReportMessageType.AMessage:
                        note = Message;
                        break;
                    case ShortReportMessageType.CommonError:
                        // The resource key is built from the trimmed message, e.g. Message " Foo "
                        // gives key "US_Gearing_Foo".
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_" + Message.Trim());
                        break;
                    case ShortReportMessageType.MismatchedTransmissionType:
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_No_SupportedTransmission");
                        break;
                    case ShortReportMessageType.MismatchedEngineApplication:
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_Mismatched_EngineApplication");
                        break;                 
                    case ShortReportMessageType.RPM_OutofRange:
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_NoTorqueFoundMsg");
                        break;
                    case ShortReportMessageType.RetiredTransmissionType:
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_Retired_Transmission_Model");
                        break;
                    case ShortReportMessageType.EndurantWeightError:
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_Endurant_Weight_Error");
                        break;
                    case ShortReportMessageType.NoRecommendationFound:
                        note = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_FrontMsgSpecOpenFailed");
                        break;
                    case ShortReportMessageType.NotSupporteEngine:
                        // Returning here leaves the note, page-footer version, disclaimer and
                        // recordset unassigned on the loaded template.
                        return;
                    case ShortReportMessageType.ObsoleteTransmission:
                        return;
                    // Also reached by SpecVersionMismatch when Message is non-empty, since that
                    // type has no case of its own.
                    default: return;
                }
            }
            #endregion
            // Only reached by the mismatch branch or a case that breaks, so note is always set
            // before being written.
            ReportDocument.Sections.Header.Fields["FieldNote"].Text = note;
            ReportDocument.Sections.Header.Fields["FieldNote"].Align = FieldAlignEnum.LeftTop;

            // The localized product label and ReportManager.Instance.VersionNumber are joined
            // directly.
            this.ReportDocument.Sections.PageFooter.Fields["lblPSVersion"].Text = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_MainTitlePowerSpecv") + ReportManager.Instance.VersionNumber;

            string strDisclaimer = string.Empty;
            // i runs from 1 to 8, so eight disclaimer lines are read from keys
            // Report_GearingReportDisclaimer_1 to _8. Each line is prefixed with a newline, so the
            // text starts with a line break.
            for (int i = 1; i < 9; i++)
            {
                strDisclaimer += Environment.NewLine + MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_GearingReportDisclaimer_" + i);
            }
            // The footer's heading and body are separate fields: this one gets the localized
            // caption, the next gets the joined lines.
            ReportDocument.Sections.Footer.Fields["fldDisclaimer"].Text = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Disclaimer");
            ReportDocument.Sections.Footer.Fields["fldDisclaimerValue"].Text = strDisclaimer;

            DataTable summaryDataTable = CreateSummaryDataSource();
            // The table is assigned last, after all header and footer text is in place.
            this.ReportDocument.DataSource.Recordset = summaryDataTable;
        }

        #endregion Constructor


        #region Sumary

        /// <summary>
        /// Returns a table whose row order is the display order: 13 fixed profile rows, up to four
        /// optional application rows, an optional down-speed row, then 8 gearing-input rows.
        /// </summary>
        private DataTable CreateSummaryDataSource()
        {
            //get localization string
            string vehicleProfile = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_VehicleProfile");

            //create data table
            DataTable dt = new DataTable("USGearingSummaryDataTable");
            // All three columns are strings. Non-string values, such as the ratios and gear count
            // added later, are converted by the DataTable when the row is added.
            dt.Columns.Add("Category", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("Value1", typeof(string));

            //Add vehicle profile
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Application_Type"), ViewGearing.GearingProfile.ApplicationModel.Application.Display);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_Engine_Type"), ViewGearing.GearingProfile.Engine.Display);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Emission"), ViewGearing.GearingProfile.Emission.Display);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_YourDriveline"), ViewGearing.GearingProfile.DriveLine.Display);
            // Road class shares are shown as the raw value plus " %", e.g. RoadClassA 40 gives "40
            // %".
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassA"), ViewGearing.GearingProfile.RoadClassA + " %");
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassB"), ViewGearing.GearingProfile.RoadClassB + " %");
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassC"), ViewGearing.GearingProfile.RoadClassC + " %");
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RoadClassD"), ViewGearing.GearingProfile.RoadClassD + " %");
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RatedGCW"), ViewGearing.GearingProfile.MaxWeight.ToString() + " " + ViewGearing.GearingProfile.WeightUnit);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_OperationalObjective"), ViewGearing.GearingProfile.UserGauge.Display);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_RatedHorsePower"), ViewGearing.GearingProfile.USHorsePower.HP.Display.ToString());
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_PeakTorque"), ViewGearing.GearingProfile.Torque.ToString() + " " + ViewGearing.GearingProfile.TorqueUnit.ToString());
            // Same profile object as ViewGearing, reached through ViewList. Cruise speed appears
            // again under the gearing input category.
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_CruiseSpeed"), ViewList.GeraingProfilevm.GearingProfile.CruiseSpeed.ToString() + " " + ViewList.GeraingProfilevm.GearingProfile.VehicleSpeedUnit.ToString());

            // The cab, sleeper, trailer and accessory rows are only considered when SliderValue is
            // 0. Each row is added only when its value is present.
            if (ViewGearing.GearingProfile.SliderValue == 0)
            {
                if (ViewGearing.GearingProfile.ApplicationModel.CabStyle != null)
                {
                    dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Cab_Style"), ViewGearing.GearingProfile.ApplicationModel.CabStyle.Display);
                }
                if (ViewGearing.GearingProfile.ApplicationModel.Sleeper != null)
                {
                    dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Sleeper"), ViewGearing.GearingProfile.ApplicationModel.Sleeper.Display);
                }
                if (ViewGearing.GearingProfile.ApplicationModel.Trailer != null)
                {
                    dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Trailer"), ViewGearing.GearingProfile.ApplicationModel.Trailer.Display);
                }
                if (ViewGearing.GearingProfile.ApplicationModel.AccessoryPowerLost.HasValue)
                {
                    // Only the number and a trailing space are written; no unit is added to this
                    // value.
                    dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Accessory_Power_Lost"), ViewGearing.GearingProfile.ApplicationModel.AccessoryPowerLost.Value.ToString() + " ");
                }
            }

            // The down-speed row appears only when the question was asked, and its Yes/No answer
            // comes from IsDirectDriveSpec.
            if (ViewList.GeraingProfilevm.GearingProfile.AskDownSpeedQuestion)
            {
                dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USQuestionPage_AllowDownSpeed"), ViewList.GeraingProfilevm.GearingProfile.IsDirectDriveSpec ? MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblYes") : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Common_LblNo"));
            }
            //Add title for gearing input profile
            vehicleProfile = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_China_Summary_Gearing_Input");
            // vehicleProfile was just reassigned, so this row and the ones after it are grouped
            // under the gearing input heading instead of the vehicle profile.
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_EngLblCruiseSpeed"), ViewGearing.GearingProfile.CruiseSpeed.ToString() + " " + ViewGearing.GearingProfile.VehicleSpeedUnit);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_GrossWeight"), ViewGearing.GearingProfile.MaxWeight + " " + ViewGearing.GearingProfile.WeightUnit);
            // Top gear ratio and transmission info are shown in one cell, separated by a comma.
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_TopGear_Ratio"), ViewGearing.GearingProfile.Transmission.TopGearRatio + ", " + ViewGearing.GearingProfile.Transmission.TransmissionInfo);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USLowGearRatio"), ViewGearing.GearingProfile.Transmission.LowGearRatio);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UISpec_GDCalcPageLblGearRatioRatio"), ViewGearing.GearingProfile.Transmission.GearDownRatio);
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIGear_USNumberOfGears"), ViewGearing.GearingProfile.Transmission.NumberOfGears);
            // Tire size and tire info are joined with a space; axle ratio and axle info, in the
            // next row, are joined with a comma.
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_Tire_Size"), ViewGearing.GearingProfile.TireSize.ToString() + " " + ViewGearing.GearingProfile.Tire.TireInfo.ToString());
            dt.Rows.Add(vehicleProfile, MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_Axle_Ratio"), ViewGearing.GearingProfile.RearAxleRatio.ToString() +", "+ ViewGearing.GearingProfile.AxleRatio.AxleInfo.ToString());
            
            // The caller assigns this table as the report recordset, so it is built fresh for each
            // report instance.
            return dt;
        }
        
        #endregion
    }


}
