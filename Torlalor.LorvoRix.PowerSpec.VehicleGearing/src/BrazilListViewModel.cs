/*
 * Backs a gearing-profile screen with selectable lists and turns the choices stored in a shared
 * gearing profile into database lookups. Get methods fill lists in one of three ways: fixed
 * choices keyed on the application type, one entry per enum member, or queries on
 * Brazil_Engine_Fuel_Rating and Brazil_Engine_RPM_Torque. Set methods copy the first item of a
 * selection back into the profile. The profile links the steps: the application drives the engine
 * choices and the weight range, the engine drives horsepower, engine and horsepower drive torque,
 * and all three drive the torque mapping. Torque is scaled by 1.35 and rounded both in C# and
 * inside SQL, so a torque picked from one list matches the later query. Calculation output is
 * flattened into ResultList for display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilListViewModel : BaseViewModel
    {
        private ObservableCollection<BrazilListItem> mEngineList;
        private ObservableCollection<BrazilListItem> mModelNameList;
        /// <summary>
        /// Backs EngineListForSuggested; GetEngineList clears it but does not refill it.
        /// </summary>
        private ObservableCollection<BrazilListItem> mTempEngineList;
        private ObservableCollection<BrazilListItem> mEmissionList;
        private ObservableCollection<BrazilListItem> mEmissionListSuggested;
        private ObservableCollection<BrazilListItem> mHPList;
        private ObservableCollection<BrazilListItem> mTorqueList;
        private ObservableCollection<BrazilListItem> mTorqueMappingList;
        private ObservableCollection<BrazilApplication> mApplicationList;
        private ObservableCollection<BrazilCabStyle> mCabStyleList;
        private ObservableCollection<BrazilTopography> mTopographyList;
        private ObservableCollection<BrazilRoadSurface> mRoadSurfaceList;
        private ObservableCollection<BrazilUserGauge> mUserGaugeList;


        private ObservableCollection<BrazilTransmission> mTransmissionList;
        private ObservableCollection<ResultData> mResultList;

        /// <summary>
        /// Holds composite "model_emission" keys such as "ISL8.9_E5".
        /// GetEngineListAsModelNameByEngineName fills it, and GetFinalEngineList filters it back
        /// into plain model names.
        /// </summary>
        private ObservableCollection<BrazilListItem> mEngineListWithEmission;
        /// <summary>
        /// Source of the shared GearingProfile. The query methods read the current selections from
        /// it, and the Set methods write into it.
        /// </summary>
        private BrazilGearingProfileViewModel mViewGearing;
        private ObservableCollection<BrazilListItem> mTempList;

        /// <summary>
        /// Created by the constructor that takes a gearing view model, with this instance passed
        /// in, so it is null after the parameterless constructor.
        /// </summary>
        private BrazilAssesment m_Assesment;

        #region Properity 

        /// <summary>
        /// Each list property setter replaces the whole collection and raises a change notification
        /// by name so bound views rebind. Adding or removing items in place relies on the
        /// collection's own change notifications instead.
        /// </summary>
        public ObservableCollection<BrazilListItem> EngineList
        {
            get
            {
                return this.mEngineList;
            }
            set
            {
                this.mEngineList = value;
                this.OnPropertyChanged("EngineList");
            }
        }

        public ObservableCollection<BrazilListItem> ModelNameList
        {
            get
            {
                return this.mModelNameList;
            }
            set
            {
                this.mModelNameList = value;
                this.OnPropertyChanged("ModelNameList");
            }
        }


        public ObservableCollection<BrazilListItem> EngineListForSuggested
        {
            get
            {
                return this.mTempEngineList;
            }
            set
            {
                this.mTempEngineList = value;
                this.OnPropertyChanged("EngineListForCustom");
            }
        }

        public ObservableCollection<ResultData> ResultList
        {
            get
            {
                return this.mResultList;
            }
            set
            {
                this.mResultList = value;
                this.OnPropertyChanged("ResultList");
            }
        }

        public ObservableCollection<BrazilListItem> EmissionList
        {
            get
            {
                return this.mEmissionList;
            }
            set
            {
                this.mEmissionList = value;
                this.OnPropertyChanged("EmissionList");
            }
        }

        public ObservableCollection<BrazilListItem> EmissionListSuggested
        {
            get
            {
                return this.mEmissionListSuggested;
            }
            set
            {
                this.mEmissionListSuggested = value;
                this.OnPropertyChanged("EmissionListSuggested");
            }
        }

        public ObservableCollection<BrazilListItem> HPList
        {
            get
            {
                return this.mHPList;
            }
            set
            {
                this.mHPList = value;
                this.OnPropertyChanged("HPList");
            }
        }

        public ObservableCollection<BrazilListItem> TorqueList
        {
            get
            {
                return this.mTorqueList;
            }
            set
            {
                this.mTorqueList = value;
                this.OnPropertyChanged("TorqueList");
            }
        }

        public ObservableCollection<BrazilListItem> TorqueMappingList
        {
            get
            {
                return this.mTorqueMappingList;
            }
            set
            {
                this.mTorqueMappingList = value;
                this.OnPropertyChanged("TorqueMappingList");
            }
        }

        public ObservableCollection<BrazilApplication> ApplicationList
        {
            get
            {
                return this.mApplicationList;
            }
            set
            {
                this.mApplicationList = value;
                this.OnPropertyChanged("ApplicationList");
            }
        }

        public ObservableCollection<BrazilCabStyle> CabStyleList
        {
            get
            {
                return this.mCabStyleList;
            }
            set
            {
                this.mCabStyleList = value;
                this.OnPropertyChanged("CabStyleList");
            }
        }

        public ObservableCollection<BrazilTopography> TopographyList
        {
            get
            {
                return this.mTopographyList;
            }
            set
            {
                this.mTopographyList = value;
                this.OnPropertyChanged("TopographyList");
            }
        }

        public ObservableCollection<BrazilRoadSurface> RoadSurfaceList
        {
            get
            {
                return this.mRoadSurfaceList;
            }
            set
            {
                this.mRoadSurfaceList = value;
                this.OnPropertyChanged("RoadSurfaceList");
            }
        }

        public ObservableCollection<BrazilUserGauge> UserGaugeList
        {
            get
            {
                return this.mUserGaugeList;
            }
            set
            {
                this.mUserGaugeList = value;
                this.OnPropertyChanged("UserGaugeList");
            }
        }
        
        public ObservableCollection<BrazilTransmission> TransmissionList
        {
            get
            {
                return this.mTransmissionList;
            }
            set
            {
                this.mTransmissionList = value;
                this.OnPropertyChanged("TransmissionList");
            }
        }
        #endregion

        /// <summary>
        /// Creates most backing collections up front so the Get methods can call Clear and Add
        /// without null checks. mModelNameList and mEmissionListSuggested are not created here and
        /// stay null until assigned through their setters.
        /// </summary>
        public BrazilListViewModel()
        {
            mTempEngineList = new ObservableCollection<BrazilListItem>();
            mEngineList = new ObservableCollection<BrazilListItem>();
            mEmissionList = new ObservableCollection<BrazilListItem>();
            mHPList = new ObservableCollection<BrazilListItem>();
            mTorqueList = new ObservableCollection<BrazilListItem>();
            mTorqueMappingList = new ObservableCollection<BrazilListItem>();
            mApplicationList = new ObservableCollection<BrazilApplication>();
            mCabStyleList = new ObservableCollection<BrazilCabStyle>();
            mTopographyList = new ObservableCollection<BrazilTopography>();
            mRoadSurfaceList = new ObservableCollection<BrazilRoadSurface>();
            mUserGaugeList = new ObservableCollection<BrazilUserGauge>();
            mTransmissionList = new ObservableCollection<BrazilTransmission>();
            mEngineListWithEmission= new ObservableCollection<BrazilListItem>();
            mTempList = new ObservableCollection<BrazilListItem>();
            mResultList = new ObservableCollection<ResultData>();
        }

        public BrazilGearingProfileViewModel GeraingProfilevm
        {
            get { return mViewGearing; }
        }

        public BrazilAssesment GearingAssesment
        {
            get { return m_Assesment; }
        }

        /// <summary>
        /// Resets the results to four rows whose fields are all empty strings. Clearing first keeps
        /// the count at four however often this is called.
        /// </summary>
        public void GetResultList()
        {
            mResultList.Clear();
            mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
            mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
            mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
            mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
        }

        /// <summary>
        /// Chains to the parameterless constructor so every collection exists before the assessment
        /// is built. The gearing view model is stored before BrazilAssesment receives this
        /// instance. Methods that read mViewGearing need this constructor, because the
        /// parameterless one leaves the field null.
        /// </summary>
        public BrazilListViewModel(BrazilGearingProfileViewModel _viewGearing)
            : this()
        {
            mViewGearing = _viewGearing;
            m_Assesment = new BrazilAssesment(this);
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside the quoted SQL literal it is
        /// concatenated into; for example a'b becomes a''b. A null input returns null, which string
        /// concatenation turns into empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the engine list from the composite keys for the emission currently chosen in
        /// the profile. The list is left empty when no emission is chosen.
        /// </summary>
        public void GetFinalEngineList()
        {
            mEngineList.Clear();
            if (mViewGearing.GearingProfile.Emission == null)
            {
                return;
            }
            string emission = mViewGearing.GearingProfile.Emission.Value;
            // Matching is by substring, so every key that contains the emission text is kept, not
            // only keys whose suffix equals it.
            foreach (BrazilListItem s in mEngineListWithEmission.Where(s => s.Value.Contains(emission)))
            {
                // Takes the text before the first underscore as the model name; for example
                // "ISB6.7_E5" yields "ISB6.7". A key without an underscore yields the whole key.
                string modelName = s.Value.Split(new char[] { '_' })[0];
                mEngineList.Add(new BrazilListItem(modelName, modelName));
            }

        }

       
        /// <summary>
        /// Clears the engine-related lists, then offers engines only according to the chosen
        /// application type. When no application is chosen, or the type falls under the default
        /// branch, the engine list stays empty. The other three cleared lists are not refilled
        /// here.
        /// </summary>
        public void GetEngineList()
        {
            mTempEngineList.Clear();
            mEmissionList.Clear();
            mEngineListWithEmission.Clear();
            mEngineList.Clear();
            if ( mViewGearing.GearingProfile.ApplicationModel != null)
            {
                switch ( mViewGearing.GearingProfile.ApplicationModel.Application.Type)
                {
                    // Eleven application types offer both engines; the six in the next group offer
                    // only ISL8.9, and Compactor offers only ISB6.7. GetWeightRange uses the same
                    // grouping, so both switches must change together.
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Bulk:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Chest:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Construction:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Container:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_DryCargo:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_GeneralCargo:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Grains:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Mixer:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Sider:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Tank:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Tipper:
                        mEngineList.Add(new BrazilListItem("ISB6.7", "ISB6.7"));
                        mEngineList.Add(new BrazilListItem("ISL8.9", "ISL8.9"));
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Forestry:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Mining:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Stork:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_SugarCane:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_TravelingCrane:
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Wood:
                        mEngineList.Add(new BrazilListItem("ISL8.9", "ISL8.9"));
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Compactor:
                        mEngineList.Add(new BrazilListItem("ISB6.7", "ISB6.7"));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the engine name to the passed list if it is absent. It then looks up every
        /// Engine_Emission value containing that name and records two things: each distinct
        /// composite key in mEngineListWithEmission, and each distinct emission in mEmissionList.
        /// An empty or null name does nothing.
        /// </summary>
        private void GetEngineListAsModelNameByEngineName( string engineName,ref ObservableCollection<BrazilListItem> engineList)
        {
            // Model name to emission
            string emission = string.Empty;
            if (!string.IsNullOrEmpty(engineName))
            {
                if (!engineList.Any(x => x.Value == engineName))
                {
                    engineList.Add(new BrazilListItem(engineName, engineName));
                }
                // The LIKE pattern wraps the escaped name in percent signs, so any Engine_Emission
                // containing the name matches.
                DataTable dt
                        = SqlEngine.GetDataTable("SELECT DISTINCT Model_Name ,Engine_Emission FROM Brazil_Engine_Fuel_Rating WHERE Engine_Emission like '%" + EscapeSqlLiteral(engineName) + "%'");
                      
                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Engine_Emission is split on underscores and element 1 is taken as the
                        // emission; for example "ISL8.9_E5" gives "E5". A value with no underscore
                        // makes index 1 throw.
                        string[] nameArr = Convert.ToString(dr["Engine_Emission"]).Split(new char[] { '_' });
                        emission = nameArr[1];
                        BrazilListItem item = new BrazilListItem();
                        item.Value =  emission;
                        // The display text is looked up under the localization key "Profile_" plus
                        // the emission, so each emission value needs a matching resource entry.
                        item.Display = CommonViewModel.GetLocalizedContent("Profile_" +  emission);

                        // The stored key is rebuilt from the requested engine name rather than
                        // taken from the row, so two rows with the same emission collapse into one
                        // key.
                        string engine_Emission = engineName + "_" + emission;
                        if (!mEngineListWithEmission.Any(x => x.Value == engine_Emission))
                        {
                            mEngineListWithEmission.Add(new BrazilListItem(engine_Emission, engine_Emission));
                        }

                        // Duplicate checks compare on Value only. The first item added for an
                        // emission keeps its localized display text.
                        if (!mEmissionList.Any(x => x.Value == emission))
                        {
                            mEmissionList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the first selected item as the profile engine. A null list is ignored. An empty
        /// list makes the index throw ArgumentOutOfRangeException, and the same holds for the other
        /// Set methods.
        /// </summary>
        public void SetEngineSelection(ObservableCollection<BrazilListItem> list)
        {
            if (list != null)
            {
                mViewGearing.GearingProfile.Engine = list[0];
            }
        }

        public void GetEmissionList()
        {
           
        }

        public void SetEmissionSelection(ObservableCollection<BrazilListItem> list)
        {
            if (list != null)
            {
                mViewGearing.GearingProfile.Emission = list[0];
            }
        }

        /// <summary>
        /// Loads the distinct rated horsepower values for the profile engine and clears the list
        /// when no engine is chosen. If the query returns null, the previous list is kept
        /// unchanged.
        /// </summary>
        public void GetHPList()
        {
            if ( mViewGearing.GearingProfile.Engine != null)
            {
                DataTable dt
                        = SqlEngine.GetDataTable("SELECT DISTINCT Rated_HorsePower FROM Brazil_Engine_Fuel_Rating WHERE Model_Name = '" + EscapeSqlLiteral(mViewGearing.GearingProfile.Engine.Value) + "'");
                if (dt != null)
                {
                    mHPList.Clear();
                    
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Value and display are the same text, which SetHPSelection relies on when
                        // it parses Display.
                        mHPList.Add(new BrazilListItem(dr["Rated_HorsePower"].ToString(), dr["Rated_HorsePower"].ToString()));
                    }
                }
            }
            else
            {
                mHPList.Clear();
            }
        }

        /// <summary>
        /// Parses the display text of the first selected item as the profile horsepower. Text that
        /// is not a plain integer, such as "250.5", makes int.Parse throw FormatException.
        /// </summary>
        public void SetHPSelection(ObservableCollection<BrazilListItem> list)
        {
            if (list != null)
            {
                mViewGearing.GearingProfile.HP = int.Parse(list[0].Display); 
            }
        }

        /// <summary>
        /// Lists the peak torque values for an engine and horsepower pair. An empty model name
        /// clears the list. The horsepower is compared as a quoted string in SQL, while
        /// GetTorqueMappingList compares it as a bare number.
        /// </summary>
        public void GetTorqueList(string  modelName,string hp)
        {
            if (!string.IsNullOrEmpty(modelName))
            {
                DataTable dt
                        = SqlEngine.GetDataTable("SELECT DISTINCT engine.Peak_Torque AS Torque,Rated_HorsePower FROM Brazil_Engine_Fuel_Rating engine WHERE Model_Name = '" + EscapeSqlLiteral(modelName) + "'  AND Rated_HorsePower= '" + EscapeSqlLiteral(hp) + "'");
       
                if (dt != null)
                {
                    mTorqueList.Clear();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each stored peak torque is multiplied by 1.35 and rounded to a whole
                        // number; for example 500 becomes 675. GetTorqueMappingList and
                        // FindEngineRating apply the same factor, so a value shown here can be
                        // matched later.
                        double torqueValue = Convert.ToDouble(dr["Torque"].ToString());
                        torqueValue *= 1.35;
                        torqueValue = Math.Round(torqueValue, 0);
                        
                        mTorqueList.Add(new BrazilListItem(torqueValue.ToString(), torqueValue.ToString()));
                    }
                }
            }
            else
            {
                mTorqueList.Clear();
            }
        }

        /// <summary>
        /// Parses the Value of the first selected item as the profile torque. GetTorqueList
        /// produces whole-number text, because its values are rounded to zero decimals.
        /// </summary>
        public void SetTorqueSelection(ObservableCollection<BrazilListItem> list)
        {
            if (list != null)
            {
                mViewGearing.GearingProfile.Torque = int.Parse(list[0].Value);
            }
        }


        /// <summary>
        /// Finds the RPM-to-torque mapping for the chosen engine, horsepower and torque. It joins
        /// the fuel-rating table to the mapping table on Fuel_Rating_ID and uses only the first
        /// matching row. Horsepower and torque are inserted unquoted as numbers.
        /// </summary>
        public void GetTorqueMappingList()
        {
            if (mViewGearing.GearingProfile.Engine != null
                && mViewGearing.GearingProfile.HP != null && mViewGearing.GearingProfile.Torque != null)
            {
                // ROUND(Peak_Torque * 1.35, 0) in SQL mirrors the C# scaling in GetTorqueList, so
                // the profile torque, which holds that scaled value, can be matched against the
                // stored peak torque.
                DataTable dt = SqlEngine.GetDataTable(
                    "SELECT DISTINCT torque.RPM_TTorque_Mapping AS TorqueMapping " +
                    "FROM Brazil_Engine_Fuel_Rating engine " +
                    "INNER JOIN Brazil_Engine_RPM_Torque torque ON engine.Fuel_Rating_ID = torque.Fuel_Rating_ID " +
                     "WHERE engine.Model_Name = '" + EscapeSqlLiteral(mViewGearing.GearingProfile.Engine.Value) +
                    "' AND engine.Rated_HorsePower = " + mViewGearing.GearingProfile.HP +
                    " AND ROUND(engine.Peak_Torque * 1.35, 0) = " + mViewGearing.GearingProfile.Torque + "");
                // When no row matches, the previous mapping list is left as it was.
                if (dt != null && dt.Rows.Count > 0)
                {
                    mTorqueMappingList.Clear();
                    // The mapping text is a list of "rpm,torque" pairs separated by pipes. Each
                    // pair must contain a comma; otherwise index 1 throws.
                    foreach (string torqueMapping in dt.Rows[0]["TorqueMapping"].ToString().Split(new char[] { '|' }))
                    {
                        // The second field is multiplied by 1.355 and rounded. For the pair
                        // "1200,500" this gives 677.5, which Math.Round's default to-even rule
                        // turns into 678. The display then reads "RPM:1200- Torque:500 (ft-lb)
                        // /678 n-m", and the item value is "1200".
                        double value = Convert.ToDouble(torqueMapping.Split(new char[] { ',' })[1].ToString());
                        value = value * 1.355;
                        value = Math.Round(value, 0);
                        mTorqueMappingList.Add(new BrazilListItem("RPM:" + torqueMapping.Split(new char[] { ',' })[0] + "- Torque:" + torqueMapping.Split(new char[] { ',' })[1] + " (ft-lb) /" + value.ToString() + " n-m",
                            torqueMapping.Split(new char[] { ',' })[0]));
                    }
                }
            }
            else
            {
                mTorqueList.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the application choices in a fixed order of seventeen types. Chest is handled
        /// by the switch statements but is not offered here.
        /// </summary>
        public void GetApplicationList()
        {
            mApplicationList.Clear();
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Bulk));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Compactor));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Container));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Construction));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_DryCargo));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Forestry));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_GeneralCargo));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Grains));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Mining));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Mixer));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Sider));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Stork));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_SugarCane));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Tank));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Tipper));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_TravelingCrane));
            mApplicationList.Add(new BrazilApplication(BrazilApplication.BrazilApplicationType.BrazilApp_Wood));
        }

        /// <summary>
        /// Offers one cab style per member of the Style enum, in the ascending order of underlying
        /// values that Enum.GetValues returns. The topography, road surface and user gauge lists
        /// below are built the same way from their own enums.
        /// </summary>
        public void GetCabStyleList()
        {
            mCabStyleList.Clear();
            foreach (object obj in System.Enum.GetValues(typeof(BrazilCabStyle.Style)))
            {
                BrazilCabStyle item = new BrazilCabStyle((BrazilCabStyle.Style)obj);
                mCabStyleList.Add(item);
            }
        }

        public void GetTopographyList()
        {
            mTopographyList.Clear();
            foreach (object obj in System.Enum.GetValues(typeof(BrazilTopography.TopographyType)))
            {
                BrazilTopography item = new BrazilTopography((BrazilTopography.TopographyType)obj);
                mTopographyList.Add(item);
            }
        }

        public void GetRoadSurfaceList()
        {
            mRoadSurfaceList.Clear();
            foreach (object obj in System.Enum.GetValues(typeof(BrazilRoadSurface.SurfaceType)))
            {
                BrazilRoadSurface item = new BrazilRoadSurface((BrazilRoadSurface.SurfaceType)obj);
                mRoadSurfaceList.Add(item);
            }
        }

        /// <summary>
        /// Returns a two-element minimum and maximum weight range chosen from the application type
        /// and, for the general group, the engine. Both the application model and, for that group,
        /// the engine must already be set in the profile, or the property access throws
        /// NullReferenceException.
        /// </summary>
        public int[] GetWeightRange()
        {
            int[] re1 = {15,32};
            int[] re2 = { 15,45 };
            int[] re3 = { 16,63 };
            int[] re = new int[2];

            switch (mViewGearing.GearingProfile.ApplicationModel.Application.Type)
            {
                case BrazilApplication.BrazilApplicationType.BrazilApp_Bulk:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Chest:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Construction:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Container:
                case BrazilApplication.BrazilApplicationType.BrazilApp_DryCargo:
                case BrazilApplication.BrazilApplicationType.BrazilApp_GeneralCargo:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Grains:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Mixer:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Sider:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Tank:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Tipper:
                    // Only the exact display text "ISB6.7" or "ISL8.9" selects a range. Any other
                    // engine leaves re as a fresh array holding 0 and 0.
                    if (mViewGearing.GearingProfile.Engine.Display== "ISB6.7")
                    {
                        re = re1;
                    }
                    if (mViewGearing.GearingProfile.Engine.Display == "ISL8.9")
                    {
                        re = re2;
                    }
                    break;
                case BrazilApplication.BrazilApplicationType.BrazilApp_Compactor:
                    re = re1;
                    break;
                case BrazilApplication.BrazilApplicationType.BrazilApp_Forestry:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Mining:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Stork:
                case BrazilApplication.BrazilApplicationType.BrazilApp_SugarCane:
                case BrazilApplication.BrazilApplicationType.BrazilApp_TravelingCrane:
                case BrazilApplication.BrazilApplicationType.BrazilApp_Wood:
                    re = re3;
                    break;
                default:
                    // An application type outside every listed case returns null instead of an
                    // array, so callers must check for null before indexing.
                    re = null;
                    break;
            }
            return re;
        }

        /// <summary>
        /// Looks up Fuel_Rating_ID for an engine name (matched by substring), a horsepower and a
        /// torque. When several rows match, the last one read wins. When none match, fr stays
        /// empty. The return value is true in every case.
        /// </summary>
        public bool FindFR(string engine, string hp, string torque, out string fr)
        {
            fr = "";

            // Torque here is compared directly with Peak_Torque, without the 1.35 scaling, so the
            // caller must pass the stored, unscaled value.
            DataTable data
                = SqlEngine.GetDataTable("SELECT Fuel_Rating_ID FROM Brazil_Engine_Fuel_Rating WHERE Model_Name like '%" + EscapeSqlLiteral(engine) + "%' AND Rated_HorsePower = '" + EscapeSqlLiteral(hp) + "' AND Peak_Torque = '" + EscapeSqlLiteral(torque) + "'");

            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    // The cast requires the column to come back as a string; a value of any other
                    // type makes it throw InvalidCastException.
                    fr = (string)row.ItemArray[0];
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a map from RPM to scaled torque for one fuel rating. Any exception along the way,
        /// such as a null table, a malformed pair or a repeated RPM key, makes it return false, and
        /// ratingList keeps whatever entries were added before the failure.
        /// </summary>
        public bool FindEngineRating(string engine, string hp, string torque, out Dictionary<double, double> ratingList)
        {
            ratingList = new Dictionary<double, double>();
            try
            {
                string fr;
               string[]  items = new string[0];
                FindFR(engine, hp, torque, out fr);

                DataTable data
                    = SqlEngine.GetDataTable("SELECT RPM_TTorque_Mapping FROM Brazil_Engine_RPM_Torque WHERE Fuel_Rating_ID ='" + EscapeSqlLiteral(fr) + "'");
                // Every row is read, but only the last non-empty mapping text is kept in items. If
                // no row has text, items stays empty and an empty dictionary is returned with
                // true.
                foreach (DataRow row in data.Rows)
                {
                    string temp = (string)row.ItemArray[0];
                    if (temp != "")
                    {
                        items = temp.Split(new char[] { '|' });
                    }
                }
                for (int i = 0; i < items.Length; i++)
                {
                    string[] item = items[i].Split(new char[] { ',' });

                    // Each "rpm,torque" pair is scaled by 1.35 and rounded; for example
                    // "1200,500|1800,400" gives {1200: 675, 1800: 540}. Dictionary.Add throws on a
                    // repeated RPM, which sends control to the catch.
                    double value = Convert.ToDouble(item[1]) * 1.35;
                    value = Math.Round(value, 0);

                    ratingList.Add(Convert.ToDouble(item[0]), value);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        // Get UserGaugeType list  
        public void GetUserGaugeList()
        {
            mUserGaugeList.Clear();
            foreach (object obj in System.Enum.GetValues(typeof(BrazilUserGauge.UserGaugeType)))
            {
                BrazilUserGauge item = new BrazilUserGauge((BrazilUserGauge.UserGaugeType)obj);
                mUserGaugeList.Add(item);
            }
        }

        /// <summary>
        /// Flattens per-gear calculation rows into display rows. Gears are visited in the
        /// dictionary's enumeration order and rows in list order. The gear key itself is not
        /// written into ResultData.
        /// </summary>
        public void SetResultData(Dictionary<double, List<CalculationData>> inputData)
        {
            // The property setter is used so the view rebinds to a fresh collection. The Add calls
            // below then go through mResultList, which the setter has just pointed at that same
            // new collection.
            ResultList = new ObservableCollection<ResultData>();
            ResultData resultsData;
            foreach (double gear in inputData.Keys)
            {
                foreach (CalculationData calData in inputData[gear])
                {
                    // Numeric fields are turned into text with the current culture's ToString, so
                    // decimal separators follow the machine's settings. The two result fields are
                    // passed through as they are.
                    resultsData = new ResultData(calData.Velocity_kmh.ToString(), calData.Tolerance.ToString(), calData.RPM.ToString(),
                        calData.Torque_nm.ToString(), calData.RequiredGrade.ToString(), calData.ResultWithTolerance,
                        calData.ResultWithoutTolerance, calData.CalculatedGrade.ToString());
                    mResultList.Add(resultsData);
                }
            }
        }
    }
}
