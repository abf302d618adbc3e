/*
 * Builds the list of horse power ratings, and for each rating the peak torque values available,
 * for a gearing profile's engine, emission and application. GetHPList drives it: GetHorsePowerList
 * checks that engine and emission are set, and SetHorsePowerTorque then maps them to a model key
 * with GetEngineKey and appends SQL filter fragments from GetConditionStringForHPandFR.
 * SetHorsePowerTorque next reads ratings from Engine_Fuel_Rating, then reads torques and groups
 * them by rating display text into EngineHorsePowerTorqueList. The dictionary's keys become
 * HPList. HP pairs a horse power number with an extension and compares by value through its own
 * comparer.
 */
using Torlalor.LorvoRix.Common.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USHorsePower: BaseModel
    {
      
        #region Fields

        /// <summary>
        /// This is the selected rating. HPValue and HPExtension read and write through it; while it
        /// is null they return null and None and ignore writes.
        /// </summary>
        HP mHP = new HP();
        private ObservableCollection<HP> mHPList;
        /// <summary>
        /// Every SetHorsePowerTorque call rebuilds this with the HP comparer, so keys match by
        /// horse power and extension rather than by object reference. It stays null until the first
        /// such call.
        /// </summary>
        private Dictionary<HP, List<USListItem>> m_EngineHorsePowerTorqueList;


        #endregion

        #region Properties
        [XmlIgnore]
        public HP HP
        {
            get { return mHP; }
            set
            {
                mHP = value;
            }
        }
        /// <summary>
        /// HP is excluded from XML serialization, so this property and HPExtension carry the
        /// selected rating as a plain number and an enum value.
        /// </summary>
        public int? HPValue
        {
            get 
            {
                if (this.HP != null) 
                    return this.HP.HorsePower;

                return null;
            }

            set 
            {
                if (this.HP != null)
                    this.HP.HorsePower = value;
            }
        }
        public HP.HPExtension HPExtension
        {
            get
            {
                if (this.HP != null)
                    return this.HP.Extension;

                return HP.HPExtension.None;
            }

            set
            {
                if (this.HP != null)
                    this.HP.Extension = value;
            }
        }

        [XmlIgnore]
        public ObservableCollection<HP> HPList
        {
            get { return mHPList; }
            set
            {
                this.mHPList = value;
                OnPropertyChanged("HPList");
            }
        }
        [XmlIgnore]
        public Dictionary<HP, List<USListItem>> EngineHorsePowerTorqueList
        {
            get { return m_EngineHorsePowerTorqueList; }
            set { m_EngineHorsePowerTorqueList = value; }
        }

        #endregion

        #region Constructor

        public USHorsePower()
        {
            mHPList = new ObservableCollection<HP>();
        }

        #endregion

                #region public methods
        /// <summary>
        /// HPList must not be null here, because Clear is called on it first. Clearing the old
        /// collection notifies its bound views, and the setter then swaps in the new collection and
        /// raises HPList.
        /// </summary>
        public void GetHPList(USGearingProfileModel model)
        {
            HPList.Clear();
            ObservableCollection<HP> hpList = new ObservableCollection<HP>(this.GetHorsePowerList(model));
            HPList = hpList;
        }
        #endregion

        /// <summary>
        /// Without an engine or an emission no query runs and an empty list comes back, while
        /// EngineHorsePowerTorqueList keeps whatever an earlier call left in it.
        /// </summary>
        private List<HP> GetHorsePowerList(USGearingProfileModel model)
        {
            List<HP> horsePowerList = new List<HP>();
            if (model.Engine != null && model.Emission != null)
            {
                this.SetHorsePowerTorque(model);
                // SetHorsePowerTorque creates the dictionary at its start, so even after a logged
                // failure the keys can be read here, possibly none or only some.
                horsePowerList = this.EngineHorsePowerTorqueList.Keys.ToList();
            }

            return horsePowerList;
        }

        /// <summary>
        /// Maps an engine and emission pair to the Model_Name value used in the rating table. It
        /// returns an empty string when no branch matches, for example Isx15 with Euro6, Ism with
        /// EPA2013, or any engine from the later enum group. Branches are tested in order, and only
        /// the first matching engine branch runs.
        /// </summary>
        public static string GetEngineKey(USEngines.USEnginesType engineType, USEmission.USEmissionType emType)
        {
            string engineKey = string.Empty;
            if (engineType == USEngines.USEnginesType.Isx15 || engineType == USEngines.USEnginesType.SmartAdvantage_ISX15)
            {
                // The second test checks the engine, not the emission, so SmartAdvantage_ISX15
                // yields ISX15-2013 with every emission type. Plain Isx15 needs EPA2013 or one of
                // the four standards below.
                if (emType == USEmission.USEmissionType.EPA2013 || engineType == USEngines.USEnginesType.SmartAdvantage_ISX15)
                    engineKey = "ISX15-2013";
                else if (emType == USEmission.USEmissionType.Euro4)
                    engineKey = "ISX15-E4";
                else if (emType == USEmission.USEmissionType.Euro5)
                    engineKey = "ISX15-E5";
                else if (emType == USEmission.USEmissionType.EPA04)
                    engineKey = "ISX15-EPA04";
                else if (emType == USEmission.USEmissionType.EPA07)
                    engineKey = "ISX15-EPA07";
            }
            else if (engineType == USEngines.USEnginesType.IsbG) engineKey = "ISB6.7G";
            else if (engineType == USEngines.USEnginesType.Isx12G) engineKey = "ISX11.9 G";
            else if (engineType == USEngines.USEnginesType.IslG) engineKey = "ISL G";
            else if (engineType == USEngines.USEnginesType.Isb10_13)
            {
                if (emType == USEmission.USEmissionType.EPA2013) engineKey = "ISB6.7-2013";                
                else if (emType == USEmission.USEmissionType.Euro5) engineKey = "ISB6.7-E5";
                else if (emType == USEmission.USEmissionType.Euro6) engineKey = "ISB6.7-E6";
            }
            else if (engineType == USEngines.USEnginesType.Isx12 || engineType == USEngines.USEnginesType.SmartAdvantage_ISX12) engineKey = "ISX12-2013";
            else if (engineType == USEngines.USEnginesType.Isl10_13) engineKey = "ISL8.9-2013";
            else if (engineType == USEngines.USEnginesType.Isv) engineKey = "ISV5.0";
            else if (engineType == USEngines.USEnginesType.Ism)
            {
                if (emType == USEmission.USEmissionType.EPA04) engineKey = "ISM-EPA04";
                else if (emType == USEmission.USEmissionType.EPA07) engineKey = "ISM-EPA07";
                else if (emType == USEmission.USEmissionType.Euro4) engineKey = "ISM-E4";
                else if (emType == USEmission.USEmissionType.Euro5) engineKey = "ISM-E5";
            }
            else if (engineType == USEngines.USEnginesType.X15)
            {
                // Any emission other than Euro6, including EPA2020 or Normal, gives the 2017 key.
                if (emType == USEmission.USEmissionType.Euro6) engineKey = "X15-E6";
                else engineKey = "X15-2017";
            }
            else if (engineType == USEngines.USEnginesType.X15_Performace)
            {
                // Performance and Efficiency share the 2017 key under EPA2017 and switch to
                // separate 2020 keys under every other emission type.
                if (emType == USEmission.USEmissionType.EPA2017)
                    engineKey = "X15-2017";
                else engineKey = "X15-2020-Perf";
            }
            else if (engineType == USEngines.USEnginesType.X15_Productivity)
                engineKey = "X15-2020-Prod";
            
            else if (engineType == USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware)
                engineKey = "X15-2020-Prod-Eff";
            else if (engineType == USEngines.USEnginesType.X15_Productivity_Performance_Hardware)
                engineKey = "X15-2020-Prod-Perf";
            else if (engineType == USEngines.USEnginesType.X15_Efficiency)
            {
                if (emType == USEmission.USEmissionType.EPA2017)
                    engineKey = "X15-2017";
                else engineKey = "X15-2020-Eff";
            }
            else if (engineType == USEngines.USEnginesType.X15_Efficiency_EX)
                engineKey = "X15-2020-Eff-EX";
            else if (engineType == USEngines.USEnginesType.X15_SmartAdvantage)
                engineKey = "X15-2017";
            else if (engineType == USEngines.USEnginesType.L9)
                engineKey = "L9-2017";
            else if (engineType == USEngines.USEnginesType.B67)
                engineKey = "B67-2017";
            else if (engineType == USEngines.USEnginesType.X12 || engineType == USEngines.USEnginesType.X12_SmartAdvantage)
            {
                // Only EPA2020 selects the 2020 block; X12 with EPA2017 or any other type stays on
                // the 2017 key.
                if (emType == USEmission.USEmissionType.EPA2020)
                    engineKey = "X12-2020";
                else engineKey = "X12-2017";
            }
            else if (engineType == USEngines.USEnginesType.ISX12N)
                engineKey = "ISX12N";
            else if (engineType == USEngines.USEnginesType.L9N)
                engineKey = "L9N";
            else if (engineType == USEngines.USEnginesType.B67N)
                engineKey = "B6.7N";

            return engineKey;
        }

        /// <summary>
        /// Returns zero or more SQL fragments, each starting with " AND ", to append after a WHERE
        /// clause. Engine fragments come first, then at most one application fragment, because the
        /// engine tests and the application tests each check a single Type value.
        /// ApplicationModel.Application is read without a null check; when called from
        /// SetHorsePowerTorque, a null there ends up in its catch.
        /// </summary>
        string GetConditionStringForHPandFR(USGearingProfileModel profileModel)
        {
            string conditionStr = string.Empty;

            if (profileModel.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15 || profileModel.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12
                        || profileModel.Engine.Type == USEngines.USEnginesType.X15_SmartAdvantage || profileModel.Engine.Type == USEngines.USEnginesType.X12_SmartAdvantage)
                conditionStr = " AND HP_Extension = 'SA'";

            // This branch assigns rather than appends, which loses nothing because the
            // SmartAdvantage fragment above cannot apply to X15_Efficiency.
            if (profileModel.Engine.Type == USEngines.USEnginesType.X15_Efficiency && profileModel.Emission.Type != USEmission.USEmissionType.EPA2020)
            {
                conditionStr = " AND Rated_Speed = '1800' AND (HP_Extension IS NULL)";
                if (profileModel.GearingClass == ProfileManagement.GearingCategory.HighwayClass8 ||
                    profileModel.GearingClass == ProfileManagement.GearingCategory.RegionalClass8 ||
                    profileModel.GearingClass == ProfileManagement.GearingCategory.HeavyOnOffHighway ||
                    profileModel.GearingClass == ProfileManagement.GearingCategory.HighwayClass7 ||
                    profileModel.GearingClass == ProfileManagement.GearingCategory.RegionalClass7)
                {
                    // Example: X15_Efficiency with EPA2017 in HighwayClass8 for a school bus gives
                    // " AND Rated_Speed = '1800' AND (HP_Extension IS NULL) AND Rated_HorsePower >
                    // 400 AND Fuel_Rating_ID LIKE '%SB%'".
                    conditionStr += " AND Rated_HorsePower > 400";

                }
            }
            if (profileModel.Engine.Type == USEngines.USEnginesType.X15_Performace && profileModel.Emission.Type != USEmission.USEmissionType.EPA2020)
                conditionStr = conditionStr == string.Empty ? " AND Rated_Speed > '1800'" : conditionStr + " AND Rated_Speed > '1800'";
            
            // Plain X12 outside EPA2020 excludes SA ratings, while X12_SmartAdvantage gets the
            // SA-only fragment above.
            if (profileModel.Engine.Type == USEngines.USEnginesType.X12 && profileModel.Emission.Type != USEmission.USEmissionType.EPA2020)
                conditionStr = conditionStr == string.Empty ? " AND (HP_Extension IS NULL OR HP_Extension != 'SA')" : conditionStr + " AND (HP_Extension IS NULL OR HP_Extension != 'SA')";

            if (profileModel.ApplicationModel.Application.Type == USApplication.USApplicationType.US_SchoolBus)
                conditionStr = conditionStr == string.Empty ? " AND Fuel_Rating_ID LIKE '%SB%'" : conditionStr + " AND Fuel_Rating_ID LIKE '%SB%'";

            if (profileModel.ApplicationModel.Application.Type == USApplication.USApplicationType.US_ShuttleBus)
                conditionStr = conditionStr == string.Empty ? " AND (Fuel_Rating_ID LIKE '%SB%' OR Fuel_Rating_ID LIKE '%ShuttleBus%')" : conditionStr + " AND (Fuel_Rating_ID LIKE '%SB%' OR Fuel_Rating_ID LIKE '%ShuttleBus%')";

            if (profileModel.ApplicationModel.Application.Type == USApplication.USApplicationType.US_TransitBus)
            {
                // Transit buses with the B67 engine match H or HSS rating ids; every other transit
                // engine matches TB.
                if (profileModel.Engine.Type == USEngines.USEnginesType.B67)
                {
                    conditionStr = conditionStr == string.Empty ? " AND (Fuel_Rating_ID LIKE '%H%' OR Fuel_Rating_ID LIKE '%HSS%')" : conditionStr + " AND (Fuel_Rating_ID LIKE '%H%' OR Fuel_Rating_ID LIKE '%HSS%')";
                }
                else
                    conditionStr = conditionStr == string.Empty ? " AND Fuel_Rating_ID LIKE '%TB%'" : conditionStr + " AND Fuel_Rating_ID LIKE '%TB%'";
            }

            if (profileModel.ApplicationModel.Application.Type == USApplication.USApplicationType.US_FireTruck)
                conditionStr = conditionStr == string.Empty ? " AND Fuel_Rating_ID LIKE '%EV%'" : conditionStr + " AND Fuel_Rating_ID LIKE '%EV%'";

            if (profileModel.ApplicationModel.Application.Type == USApplication.USApplicationType.US_RecreationalVehicle)
                conditionStr = conditionStr == string.Empty ? " AND Fuel_Rating_ID LIKE '%RV%'" : conditionStr + " AND Fuel_Rating_ID LIKE '%RV%'";

            return conditionStr;
        }

        /// <summary>
        /// Runs two queries against Engine_Fuel_Rating. The first returns distinct ratings, the
        /// second returns peak torques with their rating display text, and the method then pairs
        /// each rating with its torques. Any exception thrown inside, for example from a null table
        /// or a duplicate key, is logged with its stack trace and swallowed, leaving the dictionary
        /// as filled so far.
        /// </summary>
        private void SetHorsePowerTorque(USGearingProfileModel model)
        {
            try
            {
                List<HP> hpList = new List<HP>();
                string conditionStr = "";
                String query = string.Empty;
                String advantageEngine = string.Empty;

                // A fresh dictionary on each call discards ratings from a previous profile before
                // any query runs.
                this.EngineHorsePowerTorqueList = new Dictionary<HP, List<USListItem>>(new HP.HPEqualityComparer());
                string engineType = GetEngineKey(model.Engine.Type, model.Emission.Type);
                conditionStr = this.GetConditionStringForHPandFR(model);

                // For X15_Productivity the key from GetEngineKey is replaced: fire trucks and
                // recreational vehicles query only the Prod-Perf model, and other applications
                // query both Prod-Eff and Prod-Perf.
                if (model.Engine.Type == USEngines.USEnginesType.X15_Productivity )
                {
                    if (model.ApplicationModel.Application.Type == USApplication.USApplicationType.US_FireTruck || model.ApplicationModel.Application.Type == USApplication.USApplicationType.US_RecreationalVehicle)
                    {
                        engineType = "X15-2020-Prod-Perf";
                        query = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display FROM Engine_Fuel_Rating WHERE Model_Name='" + engineType + "'" + conditionStr;
                    }
                    else
                    {
                        advantageEngine = "X15-2020-Prod-Perf";
                        engineType = "X15-2020-Prod-Eff";
                        // The OR is bracketed, so the condition string that follows applies
                        // to both Model_Names.
                        query = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display FROM Engine_Fuel_Rating WHERE (Model_Name='" + engineType + "' or Model_Name = '" + advantageEngine + "')" + conditionStr;
                    }

                }
                else if (model.Engine.Type == USEngines.USEnginesType.X15_Efficiency && model.Emission.Type == USEmission.USEmissionType.EPA2020)
                {
                    // EPA2020 X15_Efficiency adds the Eff-EX model to the X15-2020-Eff key that
                    // GetEngineKey gave.
                    advantageEngine = "X15-2020-Eff-EX";
                    query = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display FROM Engine_Fuel_Rating WHERE (Model_Name='" + engineType + "' or Model_Name = '" + advantageEngine + "')" + conditionStr;
                }
                else
                    query = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display FROM Engine_Fuel_Rating WHERE Model_Name='" + engineType + "'" + conditionStr;

                // SQL builds HP_Display as the rating number followed by the extension text, or
                // the number alone when the extension is NULL. This matches HP.Display for
                // extensions whose text equals an enum name.
                var data = SqlEngine.GetDataTable(query);
                if (data != null)
                {
                    HP.HPExtension extn;
                    foreach (DataRow row in data.Rows)
                    {
                        // A NULL extension reads as an empty string, and that string or any other
                        // text that does not parse falls back to None. Example: a row of 450 with
                        // SA gives HP(450, SA), and a row of 450 with NULL gives HP(450, None).
                        if (Enum.TryParse<HP.HPExtension>(row["HP_Extension"].ToString(), out extn))
                            hpList.Add(new HP(Convert.ToInt32(row["HP_Value"]), extn));
                        else
                            hpList.Add(new HP(Convert.ToInt32(row["HP_Value"]),HP.HPExtension.None));
                    }
                }
                    

                // With no ratings the torque query is skipped and the dictionary stays empty.
                if (hpList.Count > 0)
                {
                    // The torque query for X15_Productivity always spans both Prod models,
                    // whatever the application. That set includes Prod-Perf, so ratings read for
                    // fire trucks and recreational vehicles still find their torques.
                    if (model.Engine.Type == USEngines.USEnginesType.X15_Productivity)
                    {
                        advantageEngine = "X15-2020-Prod-Perf";
                        engineType = "X15-2020-Prod-Eff";
                        query = "SELECT DISTINCT Peak_Torque, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END AS HP_Display FROM Engine_Fuel_Rating WHERE (Model_Name='" + engineType + "' or Model_Name = '" + advantageEngine + "')" + conditionStr;

                    }
                    else if (model.Engine.Type == USEngines.USEnginesType.X15_Efficiency && model.Emission.Type == USEmission.USEmissionType.EPA2020)
                    {
                        advantageEngine = "X15-2020-Eff-EX";
                        query = "SELECT DISTINCT Peak_Torque, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END AS HP_Display FROM Engine_Fuel_Rating WHERE (Model_Name='" + engineType + "' or Model_Name = '" + advantageEngine + "')" + conditionStr;
                    }
                    else
                    query = "SELECT DISTINCT Peak_Torque, CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END AS HP_Display FROM Engine_Fuel_Rating WHERE Model_Name='" + engineType + "'" + conditionStr;
                
                    // A null table here makes DefaultView throw, which the catch below logs,
                    // leaving the dictionary empty.
                    data = SqlEngine.GetDataTable(query);

                    DataView dataView = data.DefaultView;
                    List<USListItem> torqueList;

                    for (int i = 0; i < hpList.Count; i++)
                    {
                        // Filters the torque rows by the rating's Display text, for example 450SA,
                        // so torques are matched per rating and extension. A rating with no
                        // matching row still gets an empty list.
                        dataView.RowFilter = "HP_Display='" + hpList[i].Display + "'";
                        torqueList = new List<USListItem>();

                        if (dataView.Count > 0)
                        {
                            foreach (DataRowView row in dataView)
                            {
                                torqueList.Add(new USListItem(row["Peak_Torque"].ToString(), row["Peak_Torque"].ToString()));
                            }
                        }                     

                        // Add throws on an equal key, such as two rows with one horse power whose
                        // unknown extensions both fell back to None. The catch then ends the loop,
                        // and later ratings are not added.
                        EngineHorsePowerTorqueList.Add(hpList[i], torqueList);
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers only see fewer ratings or none.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ProfileDatabase-SetHorsePowerTorque(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
        }
    }
    /// <summary>
    /// A rating value made of horse power plus an optional extension. It does not override Equals,
    /// so a dictionary must use HPEqualityComparer to treat two equal ratings as one key.
    /// </summary>
    public class HP
    {
        public HP.HPExtension Extension { get; set; }
        public int? HorsePower { get; set; }
        /// <summary>
        /// Appends the enum name to the number: 450 with SA gives 450SA, and 450 with None gives
        /// 450. A null horse power gives null. SetHorsePowerTorque relies on this text matching the
        /// SQL HP_Display.
        /// </summary>
        public string Display
        {
            get
            {
                if(this.HorsePower != null)
                {
                    if(this.Extension != HPExtension.None)
                    {
                        return this.HorsePower.ToString() + this.Extension.ToString();
                    }
                    else
                    return this.HorsePower.ToString();
                }
                return null;
            }
        }
        public enum HPExtension { None, SA, EX, V, HPLessThanEqual525, X12_Block, RecommendedRatingWithNewLabel, Original }
        public class HPEqualityComparer : IEqualityComparer<HP>
        {
            public bool Equals(HP x, HP y)
            {
                // GetValueOrDefault turns null into 0, so the HasValue test is what stops a null
                // horse power from matching 0. Null HP arguments throw.
                return x.HorsePower.GetValueOrDefault() == y.HorsePower.GetValueOrDefault()
                    && x.HorsePower.HasValue == y.HorsePower.HasValue
                    && x.Extension == y.Extension;
            }

            public int GetHashCode(HP x)
            {
                // A null horse power hashes to 0, and equal ratings always give equal hashes,
                // which the dictionary needs.
                return x.HorsePower.GetHashCode() ^ x.Extension.GetHashCode();
            }
        }

        public HP(int _hp, HP.HPExtension _extension)
        {
            this.HorsePower = _hp;
            this.Extension = _extension;
        }

        /// <summary>
        /// Leaves HorsePower null and Extension None, so Display is null.
        /// </summary>
        public HP()
        {

        }
    }
}
