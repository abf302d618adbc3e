/*
 * Builds the option lists that a US gearing profile screen binds to, and writes the user's choices
 * back onto the profile held by a USGearingProfileViewModel. Application and engine choices come
 * from GearingMappingHandler for the market setting. Emissions come from the same handler for the
 * chosen engine. Cab, sleeper and trailer styles come from enum values. Drive lines and user
 * gauges come from fixed rules keyed on the profile's application, engine, emission, model name,
 * horsepower, gearing class and drive line, so lists built from the profile reflect only the
 * selections present when their builder last ran. The lookup methods query Engine_Fuel_Rating,
 * Engine_RPM_Torque and Trans_Ratios through SqlEngine, and SetEngineFRData stores the fuel rating
 * and model name that FindEngineRating, GetDriveLines and GetUserGaugeList later read.
 */
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USApplication;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USCabStyle;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USDriveLines;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USEmission;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USEngines;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USSleeper;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USTrailer;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.USUserGauge;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Holds one ObservableCollection per choice and the profile view model that the rule-based
    /// builders and setters read from and write to. Each collection is created once in the
    /// parameterless constructor. After that it is either refilled in place with Clear and Add, or
    /// replaced as a whole through its notifying setter.
    /// </summary>
    public class USListViewModel : BaseViewModel
    {
        /// <summary>
        /// Builders that call Clear and Add on these fields change the existing instance, so views
        /// bound to it see per-item changes. Builders that assign a new collection through the
        /// property swap the instance instead and raise a property change.
        /// </summary>
        private ObservableCollection<USEngines> mEngineList;
        private ObservableCollection<USEmission> mEmissionList;
        private ObservableCollection<USApplication> mApplicationList;
        private ObservableCollection<USCabStyle> mCabStyleList;
        private ObservableCollection<USSleeper> mSleeperStyleList;
        private ObservableCollection<USTrailer> mTrailerStyleList;
        private ObservableCollection<USUserGauge> mUserGaugeList;
        private ObservableCollection<Transmission> mTransmissionList;
        /// <summary>
        /// Every rule-based builder and setter dereferences this to reach GearingProfile. It stays
        /// null when only the parameterless constructor has run.
        /// </summary>
        private USGearingProfileViewModel mViewGearing;
        /// <summary>
        /// Public field behind the Engines property. Assigning the field directly raises no change
        /// notification. It is separate from mEngineList, which GetEngineList fills.
        /// </summary>
        public ObservableCollection<USEngines> mEngines;
        /// <summary>
        /// Public field behind DriveLines. GetDriveLines clears and refills this same instance
        /// rather than replacing it, so a view bound through the property keeps receiving item
        /// changes.
        /// </summary>
        public ObservableCollection<USDriveLines> mDriveLines;
        public Dictionary<USApplication, List<USEngines>> mEngine_DriveLineMapping;
        /// <summary>
        /// Filled by GetAccessoryPowerLostList with three fixed string choices.
        /// </summary>
        private ObservableCollection<USListItem> mAccessoryPowerLostList;
        /// <summary>
        /// Set only by the constructor that takes a profile view model, and exposed read-only
        /// through GearingAssesment.
        /// </summary>
        private USAssesment m_Assesment;

        public ObservableCollection<USEngines> EngineList
        {
            get { return mEngineList; }
            set
            {
                mEngineList = value;
                // The raised name must match the property name exactly for bindings to refresh, so
                // a rename has to change both the property and this string.
                this.OnPropertyChanged("EngineList");
            }
        }

        public ObservableCollection<USEmission> EmissionList
        {
            get { return mEmissionList; }
            set
            {
                mEmissionList = value;
                this.OnPropertyChanged("EmissionList");
            }
        }
         public ObservableCollection<USListItem> AccessoryPowerLostList
        {
            get { return mAccessoryPowerLostList; }
            set
            {
                mAccessoryPowerLostList = value;
                this.OnPropertyChanged("AccessoryPowerLostList");
            }
        }

        public ObservableCollection<USApplication> ApplicationList
        {
            get { return mApplicationList; }
            set
            {
                mApplicationList = value;
                this.OnPropertyChanged("ApplicationList");
            }
        }

        /// <summary>
        /// Exposes the public mEngines field, and only this setter raises the "Engines"
        /// notification.
        /// </summary>
        public ObservableCollection<USEngines> Engines
        {
            get { return mEngines; }
            set
            {
                mEngines = value;
                this.OnPropertyChanged("Engines");
            }
        }

        public ObservableCollection<USDriveLines> DriveLines
        {
            get { return mDriveLines; }
            set
            {
                mDriveLines = value;
                this.OnPropertyChanged("DriveLines");
            }
        }

        public ObservableCollection<USCabStyle> CabStyleList
        {
            get { return mCabStyleList; }
            set
            {
                mCabStyleList = value;
                this.OnPropertyChanged("CabStyleList");
            }
        }

        /// <summary>
        /// The notification string matches the property name as spelled here, including the leading
        /// "SS", so bindings must use that same spelling.
        /// </summary>
        public ObservableCollection<USSleeper> SSleeperStyleList
        {
            get { return mSleeperStyleList; }
            set
            {
                mSleeperStyleList = value;
                this.OnPropertyChanged("SSleeperStyleList");
            }
        }

        public ObservableCollection<USTrailer> TrailerStyleList
        {
            get { return mTrailerStyleList; }
            set
            {
                mTrailerStyleList = value;
                this.OnPropertyChanged("TrailerStyleList");
            }
        }
        public ObservableCollection<USUserGauge> UserGaugeList
        {
            get { return mUserGaugeList; }
            set
            {
                mUserGaugeList = value;
                this.OnPropertyChanged("UserGaugeList");
            }
        }

        /// <summary>
        /// Created empty in the constructor. Nothing here fills it, so its contents depend on
        /// whatever assigns TransmissionList.
        /// </summary>
        public ObservableCollection<Transmission> TransmissionList
        {
            get { return mTransmissionList; }
            set
            {
                mTransmissionList = value;
                this.OnPropertyChanged("TransmissionList");
            }
        }

        /// <summary>
        /// This constructor leaves the gearing profile view model null, and Init and most list
        /// builders dereference it, so those calls need the other constructor.
        /// </summary>
        public USListViewModel()
        {
            // Every collection is created before any builder runs, because the builders start with
            // Clear on these fields and would throw on a null field.
            mEngineList = new ObservableCollection<USEngines>();
            mEmissionList = new ObservableCollection<USEmission>();
            mApplicationList = new ObservableCollection<USApplication>();
            mCabStyleList = new ObservableCollection<USCabStyle>();
            mUserGaugeList = new ObservableCollection<USUserGauge>();
            mTransmissionList = new ObservableCollection<Transmission>();
            mEngines = new ObservableCollection<USEngines>();
            mDriveLines = new ObservableCollection<USDriveLines>();
            mSleeperStyleList = new ObservableCollection<USSleeper>();
            mTrailerStyleList = new ObservableCollection<USTrailer>();
            mAccessoryPowerLostList = new ObservableCollection<USListItem>();
        }

        /// <summary>
        /// The order matters because later lists read selections already on the profile: the
        /// emission and gauge lists read the engine, the engine list reads the application, and the
        /// drive lines read the application, engine, emission, horsepower and model name.
        /// </summary>
        public void Init()
        {
            GetCabStyleList();
            // GetUserGaugeList runs before the engine and emission lists are rebuilt, so it works
            // from the engine, emission, drive line and model name already stored on the profile.
            GetUserGaugeList();
            GetEmissionList();
            GetEngineList();
            GetApplicationList();
            // GetDriveLines also reads the horsepower and model name on the profile. A model name
            // written by SetEngineFRData after this call is not reflected until GetDriveLines runs
            // again.
            GetDriveLines();
            GetSleeperStyleList();
            GetTrailerList();
            GetAccessoryPowerLostList();
        }
        /// <summary>
        /// Read-only access to the profile view model passed to the constructor. GetEmissionList
        /// reads the profile through this property, and the other methods use the field directly.
        /// </summary>
        public USGearingProfileViewModel GeraingProfilevm
        {
            get
            {
                return mViewGearing;
            }
        }
        /// <summary>
        /// Returns null when the instance was built with the parameterless constructor.
        /// </summary>
        public USAssesment GearingAssesment
        {
            get
            {
                return m_Assesment;
            }
        }


        /// <summary>
        /// The profile view model is stored before the assessment is built, because the assessment
        /// receives this instance.
        /// </summary>
        public USListViewModel(USGearingProfileViewModel _viewGearing) : this()
        {
            mViewGearing = _viewGearing;
            m_Assesment = new USAssesment(this);
        }

        /// <summary>
        /// The collection is replaced only when the mapping returns items, so a null or empty
        /// result keeps the previous list. The field is assigned directly, so no change
        /// notification is raised.
        /// </summary>
        public void GetApplicationList()
        {
            // Depends only on the market setting, so unlike the engine list it does not need any
            // profile selection to be set first.
            List<USApplication.USApplicationType> appList = GearingMappingHandler.GetApplicationList(GearingManager.Instance.MarketSetting);

            if (appList != null && appList.Count > 0)
            {
                // Each returned enum value is wrapped in a new USApplication, keeping the order
                // the mapping handler returned.
                List<USApplication> internalAppList = appList.Select(x => new USApplication(x)).ToList();

                // A view bound to ApplicationList keeps showing the earlier collection instance
                // until a notification for ApplicationList is raised elsewhere.
                mApplicationList = new ObservableCollection<USApplication>(internalAppList);
            }
        }

        /// <summary>
        /// The old collection is cleared first, so a null or empty result leaves an empty list. A
        /// non-empty result replaces the instance through the property, which raises change notification.
        /// </summary>
        public void GetEngineList()
        {
            mEngineList.Clear();

            // The profile's application must already be set. A null ApplicationModel or
            // Application throws a NullReferenceException here, after the old list has already
            // been cleared.
            List<USEngines.USEnginesType> engineList = GearingMappingHandler.GetEngineList(GearingManager.Instance.MarketSetting, mViewGearing.GearingProfile.ApplicationModel.Application.Type);

            if (engineList != null && engineList.Count > 0)
            {
                List<USEngines> internalEngineList = engineList.Select(x => new USEngines(x)).ToList();


                // Bindings move to the new instance, and the cleared old instance is no longer
                // held by mEngineList.
                this.EngineList = new ObservableCollection<USEngines>(internalEngineList);
            }
        }
        /// <summary>
        /// Returns the image name for an application, or an empty string for unmapped types.
        /// </summary>
        public string getApplicationwiseImageNames(USApplication.USApplicationType USappType)
        {
            // Stays empty when the switch has no matching case.
            string imgname = string.Empty;
            // Each case maps one application type to a fixed display name. For example,
            // US_PickupAndDelivery gives "Pickup and Delivery" and US_BTrainDouble gives "B Train
            // Double".
            switch (USappType)
            {

                case USApplication.USApplicationType.US_LessThanTruckload:
                    imgname = "Less Than Truckload";
                    break;
                case USApplication.USApplicationType.US_LineHaulTruckload:
                    imgname = "Line Haul Truckload";
                    break;
                case USApplication.USApplicationType.US_Flatbed:
                    imgname = "Flatbed";
                    break;
                case USApplication.USApplicationType.US_HeavyHauler:
                    imgname = "Heavy Hauler";
                    break;
                case USApplication.USApplicationType.US_Logger:
                    imgname = "Logger";
                    break;
                case USApplication.USApplicationType.US_BTrainDouble:
                    imgname = "B Train Double";
                    break;
                case USApplication.USApplicationType.US_BulkHauler:
                    imgname = "Bulk Hauler";
                    break;
                case USApplication.USApplicationType.US_Refuse:
                    imgname = "Refuse";
                    break;
                case USApplication.USApplicationType.US_Dump:
                    imgname = "Dump";
                    break;
                case USApplication.USApplicationType.US_Mixer:
                    imgname = "Mixer";
                    break;
                case USApplication.USApplicationType.US_FireTruck:
                    imgname = "Fire Truck";
                    break;
                case USApplication.USApplicationType.US_TransitBus:
                    imgname = "Transit Bus";
                    break;
                case USApplication.USApplicationType.US_RecreationalVehicle:
                    imgname = "Recreational Vehicle";
                    break;
                case USApplication.USApplicationType.US_StepVan:
                    imgname = "Step Van";
                    break;
                case USApplication.USApplicationType.US_PickupAndDelivery:
                    imgname = "Pickup and Delivery";
                    break;
                case USApplication.USApplicationType.US_SchoolBus:
                    imgname = "School Bus";
                    break;
                case USApplication.USApplicationType.US_RegionalHaul:
                    imgname = "Regional Haul";
                    break;
                case USApplication.USApplicationType.US_MotorCoach:
                    imgname = "Motor Coach";
                    break;
                case USApplication.USApplicationType.US_ShuttleBus:
                    imgname = "Shuttle Bus";
                    break;

                default:
                    break;
            }
            return imgname;
        }

        /// <summary>
        /// Some names come from localized content, so they vary with the UI language. Several X15
        /// variants share the same efficiency entry.
        /// </summary>
        public string getEnginewiseImageNames(USEngines.USEnginesType USappType)
        {
            // Stays empty for an engine type with no case below.
            string imgname = string.Empty;
            switch (USappType)
            {

                // Most engine types map to a fixed literal. For example, B67 gives "B6.7" and Isv
                // gives "ISV5.0".
                case USEngines.USEnginesType.Isx15:
                    imgname = "ISX15";
                    break;
                case USEngines.USEnginesType.Isx12:
                    imgname = "ISX12";
                    break;
                case USEngines.USEnginesType.Isl10_13:
                    imgname = "ISL";
                    break;
                case USEngines.USEnginesType.Isb10_13:
                    imgname = "ISB";
                    break;
                case USEngines.USEnginesType.Isx12G:
                    imgname = "ISX12 G";
                    break;
                case USEngines.USEnginesType.IslG:
                    imgname = "ISLG";
                    break;
                case USEngines.USEnginesType.SmartAdvantage_ISX15:
                    // Localized names depend on CommonViewModel's current language, so the same
                    // engine type can return different text at different times.
                    imgname = CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX15");
                    break;
                case USEngines.USEnginesType.SmartAdvantage_ISX12:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX12");
                    break;
                case USEngines.USEnginesType.Ism:
                    imgname = "ISM";
                    break;
                case USEngines.USEnginesType.Isv:
                    imgname = "ISV5.0";
                    break;
                case USEngines.USEnginesType.IsbG:
                    imgname = "ISBG";
                    break;
                case USEngines.USEnginesType.X15:
                    imgname = "X15";
                    break;
                case USEngines.USEnginesType.X15_SmartAdvantage:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_SmartAdvantage");
                    break;
                case USEngines.USEnginesType.L9:
                    imgname = "L9";
                    break;
                case USEngines.USEnginesType.B67:
                    imgname = "B6.7";
                    break;
                case USEngines.USEnginesType.X15_Efficiency:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency");
                    break;
                case USEngines.USEnginesType.X15_Performace:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_Performance");
                    break;
                case USEngines.USEnginesType.X12:
                    imgname = "X12";
                    break;
                case USEngines.USEnginesType.ISX12N:
                    imgname = "ISX12 N";
                    break;
                case USEngines.USEnginesType.L9N:
                    imgname = "L9 N";
                    break;
                case USEngines.USEnginesType.B67N:
                    imgname = "B6.7 N";
                    break;
                // X12_SmartAdvantage returns a fixed English string, while the other
                // SmartAdvantage cases are localized.
                case USEngines.USEnginesType.X12_SmartAdvantage:
                    imgname = "X12 SmartAdvantage PowerTrain";
                    break;
                // X15_Efficiency_EX, X15_Productivity and X15_Productivity_Efficiency_Hardware all
                // read "Profile_X15_Efficiency", so they display the same text as X15_Efficiency.
                case USEngines.USEnginesType.X15_Efficiency_EX:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency");
                    break;
                case USEngines.USEnginesType.X15_Productivity:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency");
                    break;
                case USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware:
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency");
                    break;
                case USEngines.USEnginesType.X15_Productivity_Performance_Hardware:
                    // X15_Productivity_Performance_Hardware shares the "Profile_X15_Performance"
                    // key with X15_Performace.
                    imgname = CommonViewModel.GetLocalizedContent("Profile_X15_Performance");
                    break;
                default:
                    break;
            }
            return imgname;
        }

        /// <summary>
        /// All drive-line names are localized. Unmapped types return an empty string.
        /// </summary>
        public string getDrivelinewiseImageNames(USDriveLines.USDriveLinesType USappType)
        {
            // Stays empty for a drive-line type with no case.
            string imgname = string.Empty;
            switch (USappType)
            {
                case USDriveLines.USDriveLinesType.Manual:
                    imgname = CommonViewModel.GetLocalizedContent("Gearing_Manual");
                    break;
                case USDriveLines.USDriveLinesType.AutomatedSingleClutch:
                    imgname = CommonViewModel.GetLocalizedContent("Gearing_AutomatedSingleClutch");
                    break;
                case USDriveLines.USDriveLinesType.AutomatedDualClutch:
                    imgname = CommonViewModel.GetLocalizedContent("Gearing_AutomatedDualClutch");
                    break;
                case USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic:
                    imgname = CommonViewModel.GetLocalizedContent("Gearing_PowerShiftTorqueConvertorAutomatic");
                    break;
                case USDriveLines.USDriveLinesType.Endurant:
                    // Endurant's key uses the Profile_ prefix, while the other four cases use keys
                    // with the Gearing_ prefix.
                    imgname = CommonViewModel.GetLocalizedContent("Profile_EndurantLabel");
                    break;
                default:
                    break;
            }
            return imgname;
        }

        /// <summary>
        /// The first matching branch decides the list, and the order of adds is the order shown.
        /// Transit and shuttle buses get only the torque-converter automatic, whatever the engine.
        /// </summary>
        public void GetDriveLines()
        {
            // Clearing keeps the same collection instance that DriveLines exposes, so the view
            // receives a reset followed by one add per entry.
            this.mDriveLines.Clear();

            // The application is dereferenced without a null check, so ApplicationModel and
            // Application must be set before this method runs.
            if (mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_ShuttleBus ||
                mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_TransitBus)
            {
                // A bus gets this single entry even when the engine is null, because this branch
                // is tested before any engine check.
                mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));
            }
            else if (this.mViewGearing.GearingProfile.Engine != null &&
                this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.Isb10_13)
            {
                // ISB engines get all four non-Endurant drive lines, including dual clutch. The
                // B67 branch below is the same list without dual clutch.
                mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedDualClutch));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));
            }
            else if (this.mViewGearing.GearingProfile.Engine != null &&
           this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.B67)
            {
                mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));
            }
            else if (mViewGearing.GearingProfile.Engine != null &&
                (mViewGearing.GearingProfile.ModelName == "X15-2020-Prod-Perf" ||
                mViewGearing.GearingProfile.ModelName == "X15-2020-Prod-Eff" ||
                mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Performace ||
                 mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X12) &&
                mViewGearing.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020)
            {
                // For X15_Performace, X12 or the 2020 productivity models on EPA2020, fire, dump,
                // mixer and refuse applications never get Endurant.
                if (mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_FireTruck ||
                mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_Dump ||
                mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_Mixer ||
                mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_Refuse)
                {
                    // This branch catches an engine that is not null on EPA2020 when the model
                    // name is either 2020 productivity name or the engine is X15_Performace or
                    // X12. Emission is read without a null check here.
                    mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                    this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                    this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));
                }
                else
                {
                    // Endurant is offered only up to 505 hp inclusive: 505 qualifies and 510 does
                    // not.
                    if (mViewGearing.GearingProfile.HP <= 505)
                    {
                        // Trace: X15_Performace on EPA2020 for US_LineHaulTruckload at 450 hp
                        // gives Endurant, Manual, AutomatedSingleClutch,
                        // PowerShiftTorqueConvertorAutomatic. The same setup at 510 hp gives the
                        // last three only.
                        mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Endurant));
                    }
                    // In this branch Endurant, when present, comes first. The X15_Productivity
                    // branch below inserts it second, after Manual.
                    mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                    this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                    this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));
                }
            }
            else if (this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Productivity &&
                mViewGearing.GearingProfile.ModelName != "X15-2020-Prod-Eff" &&
                mViewGearing.GearingProfile.ModelName != "X15-2020-Prod-Perf")
            {
                // Reached by X15_Productivity whose model name is neither 2020 productivity name.
                // Trace: at 505 hp the list is Manual, Endurant, AutomatedSingleClutch,
                // PowerShiftTorqueConvertorAutomatic. At 510 hp Endurant is left out.
                mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                if (mViewGearing.GearingProfile.HP <= 505)
                {
                    mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Endurant));
                }
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));
            }

            else if (this.mViewGearing.GearingProfile.Engine != null &&
                this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency_EX)
            {
                // X15_Efficiency_EX offers Endurant alone.
                mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Endurant));
            }
            else if (this.mViewGearing.GearingProfile.Engine != null &&
                this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency && this.mViewGearing.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020)
            {
                // The "X15-2020-Eff-EX" model name restricts X15_Efficiency on EPA2020 to Endurant
                // only.
                if (mViewGearing.GearingProfile.Engine != null &&
                                    mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency &&
                                    mViewGearing.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020 &&
                                    mViewGearing.GearingProfile.ModelName.ToString() == "X15-2020-Eff-EX")
                {
                    // The conditions repeat the outer test, so only the model name decides between
                    // this Endurant-only list and the branch below.
                    mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Endurant));
                }
                else if (mViewGearing.GearingProfile.Engine != null &&
                    mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency)
                {
                    // Vocational applications lose Endurant here, and none of these X15_Efficiency
                    // EPA2020 lists include the torque-converter automatic.
                    if (mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_FireTruck ||
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_Dump ||
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_Mixer ||
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_Refuse)
                    {
                        // Trace: X15_Efficiency on EPA2020 with model name "X15-2020-Prod-Eff" and
                        // US_Dump gives Manual, AutomatedSingleClutch.
                        mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                        this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                    }
                    else
                    {
                        // Unlike the Endurant checks in the two branches above, this one has no
                        // horsepower limit. X15_Efficiency on EPA2020 for a flatbed gives Manual,
                        // Endurant, AutomatedSingleClutch at any HP.
                        mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                        mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Endurant));
                        this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                    }
                }
            }
            else
            {
                // Fallback list. Endurant is inserted after Manual only for the listed engines,
                // and never for mixer, dump, refuse, RV or fire truck.
                mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Manual));
                // With no engine selected the list is Manual, AutomatedSingleClutch,
                // PowerShiftTorqueConvertorAutomatic.
                if (mViewGearing.GearingProfile.Engine != null)
                {
                    // X12 and X15_Efficiency reach this fallback only when the emission is not
                    // EPA2020, because the branches above take them on EPA2020.
                    if (mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency ||
                    mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X12 ||
                    mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware)
                    {
                        // US_RecreationalVehicle is excluded here, although the vocational lists
                        // in the EPA2020 branches above do not include it. Trace: X12 on EPA2017
                        // for line haul gives Manual, Endurant, AutomatedSingleClutch,
                        // PowerShiftTorqueConvertorAutomatic, and the same engine for a mixer
                        // drops Endurant.
                        if (mViewGearing.GearingProfile.ApplicationModel.Application.Type != USApplication.USApplicationType.US_Mixer &&
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type != USApplication.USApplicationType.US_Dump &&
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type != USApplication.USApplicationType.US_Refuse &&
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type != USApplication.USApplicationType.US_RecreationalVehicle &&
                        mViewGearing.GearingProfile.ApplicationModel.Application.Type != USApplication.USApplicationType.US_FireTruck )
                        {
                            mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.Endurant));
                        }
                    }
                }
                // The fallback applies no horsepower limit to Endurant.
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.AutomatedSingleClutch));
                this.mDriveLines.Add(new USDriveLines(USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic));

            }
        }

        /// <summary>
        /// The list depends on the selected engine type, so the engine must be set before this
        /// runs.
        /// </summary>
        public void GetEmissionList()
        {
            this.mEmissionList.Clear();

            // Engine must be non-null here, or this throws after the list has already been
            // cleared.
            List<USEmission.USEmissionType> emissionList =
                GearingMappingHandler.GetEmissionList(GearingManager.Instance.MarketSetting, this.GeraingProfilevm.GearingProfile.Engine.Type);

            if (emissionList != null && emissionList.Count > 0)
            {
                // Each emission type is wrapped in a new USEmission in the handler's order.
                var list = emissionList.Select(x => new USEmission(x)).ToList();
                // Going through the property raises change notification. With no results, the list
                // stays cleared.
                this.EmissionList = new ObservableCollection<USEmission>(list);
            }
            // For fire trucks and recreational vehicles, EPA2020 is removed from the choices when
            // the engine is X15_Performace.
            if (GeraingProfilevm.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_FireTruck || 
                GeraingProfilevm.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_RecreationalVehicle)
            {
                // Application is read without a null check, so it must be set before this runs
                // even when the engine list is unaffected.
                if ( GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Performace)
                {
                    // EmissionList is the new collection when results came back, or the cleared
                    // old one otherwise. Each Remove raises a collection-changed notification on
                    // it.
                    for (int x = 0; x < EmissionList.Count; x++)
                    {
                        if (EmissionList[x].Type == USEmission.USEmissionType.EPA2020)
                        {
                            EmissionList.Remove(EmissionList[x]);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Fixed choices, with the display text equal to the value.
        /// </summary>
        public void GetAccessoryPowerLostList()
        {
            // Clearing first means repeated calls leave exactly three entries rather than
            // appending duplicates.
            this.mAccessoryPowerLostList.Clear();
            // Values are strings, so a consumer needing numbers has to parse them. "7" through
            // "20" are plain integers.
            this.mAccessoryPowerLostList.Add(new USListItem("7", "7"));
            this.mAccessoryPowerLostList.Add(new USListItem("15", "15"));
            this.mAccessoryPowerLostList.Add(new USListItem("20", "20"));
        }
        /// <summary>
        /// A null app is ignored. No list is rebuilt here, and the engine, drive-line and trailer
        /// lists read the application, so they change only when their builders run again.
        /// </summary>
        public void SetApplicationSelection(USApplication app)
        {
            if (app != null)
            {
                this.mViewGearing.GearingProfile.ApplicationModel.Application = app;
            }
        }

        /// <summary>
        /// SmartAdvantage engines have their road class split reset to 90/10/0/0, totalling 100.
        /// This happens even when em is null.
        /// </summary>
        public void SetEmissionSelection(USEmission em)
        {
            if (em != null)
            {
                // A null em leaves the previous emission on the profile.
                this.mViewGearing.GearingProfile.Emission = em;
            }

            // Engine is dereferenced without a null check, so an engine must be selected before
            // this runs, whatever em is.
            if (mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15 ||
                mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12 ||
                mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_SmartAdvantage ||
                mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X12_SmartAdvantage)
            {
                // Any road class values the user entered earlier are overwritten on each call with
                // a SmartAdvantage engine.
                mViewGearing.GearingProfile.RoadClassA = 90;
                mViewGearing.GearingProfile.RoadClassB = 10;
                mViewGearing.GearingProfile.RoadClassC = 0;
                mViewGearing.GearingProfile.RoadClassD = 0;
            }

        }
        /// <summary>
        /// A null hp is ignored. Only USHorsePower.HP is changed, and the fuel rating data is not
        /// looked up again here.
        /// </summary>
        public void SetHPSelection(HP hp)
        {
            if (hp != null)
            {
                this.mViewGearing.GearingProfile.USHorsePower.HP = hp;
            }
        }
        /// <summary>
        /// int.Parse throws on non-numeric text, so the value must be a plain integer string.
        /// </summary>
        public void SetTorqueSelection(USListItem t)
        {
            if (t != null)
            {
                // For example, "1850" stores 1850. "1,850" throws FormatException, and a value
                // above int.MaxValue throws OverflowException, leaving the previous torque in
                // place.
                mViewGearing.GearingProfile.Torque = int.Parse(t.Value);
            }
        }

        /// <summary>
        /// Adds one USCabStyle per CabStyle enum value, in the order Enum.GetValues returns them,
        /// which is by underlying value. Clearing first keeps repeated calls from duplicating
        /// entries.
        /// </summary>
        public void GetCabStyleList()
        {
            this.mCabStyleList.Clear();

            foreach (USCabStyle.CabStyle cabType in Enum.GetValues(typeof(USCabStyle.CabStyle)))
            {
                USCabStyle obj = new USCabStyle(cabType);


                this.mCabStyleList.Add(obj);
            }

        }

        /// <summary>
        /// Same pattern as GetCabStyleList: clear, then one USSleeper per SleeperStyle value in
        /// Enum.GetValues order.
        /// </summary>
        public void GetSleeperStyleList()
        {
            this.mSleeperStyleList.Clear();

            foreach (SleeperStyle sleeperType in Enum.GetValues(typeof(SleeperStyle)))
            {
                USSleeper obj = new USSleeper(sleeperType);


                this.mSleeperStyleList.Add(obj);
            }

        }
        /// <summary>
        /// Bulk haulers are limited to the tanker style. Every other application gets every trailer
        /// style in enum order.
        /// </summary>
        public void GetTrailerList()
        {
            // The list is refilled in place, so a view bound to TrailerStyleList sees the change
            // without a property notification.
            this.mTrailerStyleList.Clear();

            // The application must be set, or this throws after the list has been cleared.
            if (this.mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_BulkHauler)
            {
                // Tanker is the only entry for bulk haulers.
                this.mTrailerStyleList.Add(new USTrailer(TrailerStyle.Tanker));

            }
            else
            {
                foreach (TrailerStyle trailerType in Enum.GetValues(typeof(TrailerStyle)))
                {
                    USTrailer obj = new USTrailer(trailerType);


                    this.mTrailerStyleList.Add(obj);
                }
            }
        }
        /// <summary>
        /// Looks up the fuel rating, governed speed and model name for the chosen horsepower and
        /// torque. Horsepower is matched as text: the rated horsepower is cast to nvarchar and any
        /// HP_Extension is appended, so "450EX" matches a row with 450 and extension "EX", and
        /// plain "450" matches a row with no extension.
        /// </summary>
        public void SetEngineFRData(string hp, string torque)
        {
            // The default key comes from the engine and emission types, so both must be set. Three
            // of the branches below replace it.
            string modelName = USHorsePower.GetEngineKey(mViewGearing.GearingProfile.Engine.Type, mViewGearing.GearingProfile.Emission.Type);
            string sql = string.Empty;
            // Single quotes are doubled so the values stay inside their SQL literals.
            hp = EscapeSqlValue(hp);
            torque = EscapeSqlValue(torque);
            // X15_Efficiency_EX always uses the "X15-2020-Eff-EX" key. The suffix is added when
            // missing, so "450" is queried as "450EX".
            if (this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency_EX)
            {
                modelName = "X15-2020-Eff-EX";
                // string.Contains is ordinal and case-sensitive here, so "450" becomes "450EX",
                // "450EX" is kept, and "450ex" becomes "450exEX".
                if (!hp.Contains("EX"))
                {
                    hp = hp + "EX";
                }
                sql = "SELECT Fuel_Rating_ID, Rated_Speed, Model_Name" +
                  " FROM Engine_Fuel_Rating WHERE(Model_Name = '" + modelName + "')" +
                  " AND (CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END = '" + hp + "')" +
                  " AND (Peak_Torque = '" + torque + "')";
            }
            else if (hp.Contains("EX"))
            {
                // Any hp text containing "EX" switches to the X15-2020-Eff-EX key whatever the
                // engine, and the text is used unchanged.
                modelName = "X15-2020-Eff-EX";
                sql = "SELECT Fuel_Rating_ID, Rated_Speed, Model_Name" +
                    " FROM Engine_Fuel_Rating WHERE(Model_Name = '" + modelName + "')" +
                    " AND (CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END = '" + hp + "')" +
                    " AND (Peak_Torque = '" + torque + "')";
            }
            else if (mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Productivity)
            {
                // Fire trucks with X15_Productivity are matched only against the performance
                // productivity model.
                if (mViewGearing.GearingProfile.ApplicationModel.Application.Type == USApplication.USApplicationType.US_FireTruck)
                {
                    modelName = "X15-2020-Prod-Perf";
                    sql = "SELECT Fuel_Rating_ID, Rated_Speed, Model_Name" +
                    " FROM Engine_Fuel_Rating WHERE(Model_Name = '" + modelName + "')" +
                    " AND (CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END = '" + hp + "')" +
                    " AND (Peak_Torque = '" + torque + "')";
                }
                else
                {
                    // Other applications accept a row from either productivity model. The query
                    // has no ORDER BY, so when both match, the model name stored below depends on
                    // which row the database returns first.
                    string optString = "X15-2020-Prod-Perf";
                    modelName = "X15-2020-Prod-Eff";
                    sql = "SELECT Fuel_Rating_ID, Rated_Speed, Model_Name" +
                        " FROM Engine_Fuel_Rating WHERE((Model_Name = '" + modelName + "')" +
                        " OR (Model_Name = '" + optString + "'))" +
                        " AND (CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END = '" + hp + "')" +
                        " AND (Peak_Torque = '" + torque + "')";
                }

            }
            else
            {
                // Uses the key from GetEngineKey unchanged.
                sql = "SELECT Fuel_Rating_ID, Rated_Speed, Model_Name" +
                      " FROM Engine_Fuel_Rating WHERE(Model_Name = '" + modelName + "')" +
                      " AND (CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END = '" + hp + "')" +
                      " AND (Peak_Torque = '" + torque + "')";
            }
            // Only the first row is used. With no rows, the fuel rating, governed RPM and model
            // name keep their previous values.
            var table = SqlEngine.GetDataTable(sql);
            // A null table or zero rows changes nothing on the profile.
            if (table != null && table.Rows.Count > 0)
            {
                // The direct string cast requires Fuel_Rating_ID to hold text. A DBNull value
                // throws InvalidCastException, which this method does not catch.
                mViewGearing.GearingProfile.FuelRating = (string)table.Rows[0].ItemArray[0];
                // Convert.ToInt32 converts a numeric or numeric-text Rated_Speed. A DBNull value
                // throws InvalidCastException.
                mViewGearing.GearingProfile.GovernedRPM = Convert.ToInt32(table.Rows[0].ItemArray[1]);
                // The model name written here is read later by GetDriveLines and GetUserGaugeList,
                // so this lookup should run before those lists are rebuilt.
                mViewGearing.GearingProfile.ModelName = (string)table.Rows[0].ItemArray[2];
            }
        }
        /// <summary>
        /// Find Engine Fuel Ratings
        /// </summary>
        /// <param name="hp"></param>
        /// <param name="torque"></param>
        /// <returns></returns>
        public bool FindFR(string hp, string torque, out string fr)
        {
            // Always returns true. fr holds the id from the last row returned, or stays empty when
            // nothing matches.
            fr = "";

            // Uses the plain engine key with no EX or productivity handling, unlike
            // SetEngineFRData, so for those engines the two lookups can target different model
            // names.
            string modelName = USHorsePower.GetEngineKey(mViewGearing.GearingProfile.Engine.Type, mViewGearing.GearingProfile.Emission.Type);

            // Rated_HorsePower is compared directly here, without HP_Extension, so horsepower text
            // with a suffix such as "EX" will not match.
            var table = SqlEngine.GetDataTable("SELECT Fuel_Rating_ID FROM Engine_Fuel_Rating WHERE Model_Name ='" + modelName + "' AND Rated_HorsePower = '" + EscapeSqlValue(hp) + "' AND Peak_Torque = '" + EscapeSqlValue(torque) + "'");
            // A null table leaves fr empty.
            if (table != null)
            {
                foreach (System.Data.DataRow data in table.Rows)
                {
                    // Each row overwrites fr, so the last row returned wins.
                    fr = (string)data.ItemArray[0];
                }
            }
            // Callers cannot tell from the return value whether a rating was found and must check
            // fr for an empty string.
            return true;

        }

        /// <summary>
        /// Find Engine Rating
        /// </summary>
        /// <param name="hp"></param>
        /// <param name="torque"></param>
        /// <param name="ratingList"></param>
        /// <returns></returns>
        public bool FindEngineRating(string hp, string torque, out Dictionary<double, double> ratingList)
        {
            // Reads the torque curve for the profile's current fuel rating, so SetEngineFRData
            // must run first. The hp and torque arguments are not used by the query.
            ratingList = new Dictionary<double, double>();

            // Every failure inside, whether a failed cast, a missing comma, bad number text or a
            // repeated RPM, ends in the catch and returns false.
            try
            {
                // The mapping text has the form "rpm,torque|rpm,torque". When several rows come
                // back, the last row with non-empty text wins.
                var table = SqlEngine.GetDataTable("SELECT RPM_Torque_Mapping FROM Engine_RPM_Torque WHERE Fuel_Rating_ID ='" + EscapeSqlValue(this.mViewGearing.GearingProfile.FuelRating) + "'");
                // Starts empty so that no rows, or only empty mapping text, leaves nothing to
                // parse.
                string[] str = new string[0];
                // If GetDataTable returns null, enumerating Rows throws inside the try, so the
                // method returns false.
                foreach (System.Data.DataRow temp in table.Rows)
                {
                    // A DBNull mapping value fails this cast and makes the method return false.
                    string mapping = (string)temp.ItemArray[0];
                    if (mapping != "")
                    {
                        // Example: "1000,1500|1200,1650" splits into "1000,1500" and "1200,1650".
                        str = mapping.Split('|');
                    }

                }

                // An empty mapping is logged, but the method still returns true with an empty
                // dictionary.
                if (str.Length == 0)
                {
                    LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.Error, "FindEngineRating: coundn't find torqu/RPM for " + this.mViewGearing.GearingProfile.FuelRating);
                }

                for (int i = 0; i < str.Length; i++)
                {
                    // A piece with no comma, such as "1000", gives a one-element array. Reading
                    // pair[1] then throws, and the method returns false.
                    System.String[] pair = str[i].Split(',');

                    // Pairs with an empty RPM part are skipped, such as the empty piece left by a
                    // trailing "|".
                    if (!pair[0].Equals(""))
                    {
                        double value = Convert.ToDouble(pair[1]);
                        // Torque is rounded to whole numbers: "1200,1650.6" becomes 1200 → 1651.
                        // Math.Round defaults to banker's rounding, so 1650.5 becomes 1650.
                        value = Math.Round(value, 0);
                        // A repeated RPM makes Add throw. The catch then returns false, and the
                        // dictionary keeps the pairs added before that point.
                        ratingList.Add(Convert.ToDouble(pair[0]), value);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            // True is returned even when the dictionary is empty, so callers must check its count.
            return true;
        }

        /// <summary>
        /// SmartAdvantage engines get only FuelEconomy. Other combinations follow emission, engine,
        /// model name, gearing class and drive line, and the order of adds is the order shown.
        /// </summary>
        public void GetUserGaugeList()
        {
            // Refilled in place, so the bound UserGaugeList instance does not change.
            this.mUserGaugeList.Clear();

            // Engine is read without a null check, so it must be set before this runs.
            if (this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15 ||
                this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12 ||
                this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_SmartAdvantage ||
                this.mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X12_SmartAdvantage)
            {
                // SmartAdvantage engines get this single entry whatever the emission or drive
                // line.
                this.mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomy));
            }
            else
            {
                // A null emission skips the EPA2020 rules and falls to the else branch, where only
                // the X12 and default rules can apply.
                if (mViewGearing.GearingProfile.Emission != null &&
                    mViewGearing.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020)
                {
                    if (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Productivity)
                    {
                        // Only the two 2020 productivity model names add entries, so any other
                        // model name leaves the list empty.
                        if (mViewGearing.GearingProfile.ModelName == "X15-2020-Prod-Eff")
                        {
                            // The model name is the one SetEngineFRData stored, so that lookup
                            // must have run for these entries to appear.
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                        }
                        else if (mViewGearing.GearingProfile.ModelName == "X15-2020-Prod-Perf")
                        {
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                        }
                    }
                    else if (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency)
                    {
                        // X15_Efficiency on EPA2020 gets FuelEconomyOnly alone.
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                    }
                    else if (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency_EX)
                    {
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                    }
                    else if (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X12)
                    {
                        // Class 8 regional and line haul drop FuelEconomyOnly for X12 on EPA2020.
                        if (mViewGearing.GearingProfile.GearingClass == GearingCategory.CLASS8_REGIONALHAUL ||
                            mViewGearing.GearingProfile.GearingClass == GearingCategory.CLASS8_LINEHAUL)
                        {
                            // Trace: X12 on EPA2020 with GearingClass CLASS8_LINEHAUL gives
                            // Balanced, Performance. Any other class also puts FuelEconomyOnly
                            // first.
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                        }
                        else
                        {
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                        }

                    }
                    else if (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Performace)
                    {
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                    }
                    else
                    {
                        // Other engines on EPA2020 get all three of FuelEconomyOnly, Balanced and
                        // Performance.
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                    }
                }
                else
                {
                    if (mViewGearing.GearingProfile.Emission != null &&
                        mViewGearing.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2017 &&
                        (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency ||
                        mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Performace))
                    {
                        // Endurant adds FuelEconomy for X15 Efficiency and Performance on EPA2017.
                        if (mViewGearing.GearingProfile.DriveLine != null &&
                            mViewGearing.GearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Endurant)
                        {
                            // FuelEconomy comes first. Performance is absent even for
                            // X15_Performace when the drive line is Endurant.
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomy));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                        }
                        else if (mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency)
                        {
                            // X15_Efficiency on EPA2017 without Endurant gets FuelEconomyOnly,
                            // Balanced.
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                        }
                        else
                        {
                            // X15_Performace on EPA2017 without Endurant gets Balanced,
                            // Performance.
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                        }
                    }
                    else if (mViewGearing.GearingProfile.Engine != null &&
                        mViewGearing.GearingProfile.Engine.Type == USEngines.USEnginesType.X12)
                    {
                        // Reached by X12 on any emission other than EPA2020, including a null
                        // emission. Trace: EPA2017 with Endurant gives FuelEconomy,
                        // FuelEconomyOnly, Balanced, Performance, and with Manual gives the last
                        // three.
                        if (mViewGearing.GearingProfile.DriveLine != null &&
                            mViewGearing.GearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Endurant)
                        {
                            mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomy));
                        }
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.FuelEconomyOnly));
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Balanced));
                        mUserGaugeList.Add(new USUserGauge(USUserGauge.USUserGaugeType.Performance));
                    }
                    else
                    {
                        // The default offers every gauge type except FuelEconomyOnly, in enum
                        // order.
                        foreach (USUserGauge.USUserGaugeType userGType in Enum.GetValues(typeof(USUserGauge.USUserGaugeType)))
                        {
                            // Every other engine and emission combination, for example
                            // X15_Efficiency on an emission other than EPA2017 or EPA2020, reaches
                            // this default.
                            if (userGType != USUserGauge.USUserGaugeType.FuelEconomyOnly)
                            {
                                USUserGauge listItem = new USUserGauge(userGType);
                                mUserGaugeList.Add(listItem);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Find Transmission Rating
        /// </summary>
        public void FindTransmissionRating(out double cmc, out int tm, out double k1, out double k2, out double meshAttop)
        {
            // The outputs start at zero, and any exception is swallowed, so callers get zeros or
            // the values assigned before the failure.
            cmc = 0;
            tm = 0;
            k1 = 0;
            k2 = 0;
            meshAttop = 0;

            try
            {
                // Starts empty and is carried across rows, so a row with an empty Mesh reuses the
                // previous row's split values.
                string[] temp = new string[] { };
                // Transmission must be set. A null Transmission throws inside the try and leaves
                // every output at zero.
                var table = SqlEngine.GetDataTable("SELECT   Cmc, Tm, K1, K2, Mesh FROM Trans_Ratios WHERE Manufacturers = '" + EscapeSqlValue(this.mViewGearing.GearingProfile.Transmission.Manufacturer) + "' AND Model = '" + EscapeSqlValue(this.mViewGearing.GearingProfile.Transmission.Model) + "'");
                if (table != null && table.Rows.Count > 0)
                {
                    // With several matching rows, the values from the last row win.
                    foreach (var dataRow in table.Rows)
                    {
                        // Rows are enumerated as object, so each is cast back to DataRow before
                        // its columns are read.
                        var row = (System.Data.DataRow)dataRow;
                        // A DBNull Mesh fails this cast, and the catch then leaves this row's
                        // values unassigned.
                        string MappingData = (string)row.ItemArray[4];
                        if (MappingData != "")
                        {
                            // Mesh is a comma-separated list. The trailing comma is trimmed so the
                            // last element is a real value: "12.5,1.0," gives 1.0. An empty Mesh
                            // leaves temp unchanged from the previous row.
                            temp = MappingData.TrimEnd(',').Split(',');
                        }
                        // These are unboxing casts, so each column must hold exactly that type. A
                        // decimal or float Cmc, or a long Tm, throws InvalidCastException, and the
                        // outputs keep what earlier rows set.
                        cmc = (double)row.ItemArray[0];
                        tm = (int)row.ItemArray[1];
                        k1 = (double)row.ItemArray[2];
                        k2 = (double)row.ItemArray[3];
                        // The mesh value is taken last, so if temp is empty the indexing throws
                        // after cmc, tm, k1 and k2 have already been set.
                        meshAttop = Convert.ToDouble(temp[temp.Length - 1]);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: "O'Neil" becomes "O''Neil". Text with no quotes comes back unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling single quotes keeps a value inside a SQL string literal. Null is returned
            // as null.
            return value?.Replace("'", "''");
        }

    }
}
