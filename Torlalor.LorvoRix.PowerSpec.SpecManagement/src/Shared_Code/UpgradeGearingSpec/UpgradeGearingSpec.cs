/*
 * Converts gearing specs saved by older releases into the formats the program uses now. Get4_3Spec
 * reads a legacy XML file and hands it to LoadProfileData and LoadCalculationData, which fill the
 * shared GearingProfile and GearingCalculator singletons and copy their results into a new
 * SpecManagement.GearingSpec. Upgrade5_4Spec and UpdateValueForWeight_HP_Torque rewrite the
 * weight, horsepower and torque answers of an existing spec in place, turning old bin indices into
 * pound values and new list indices, and then replace the spec's profile with the shared one.
 * UpgradeTo6_0Spec maps a profile onto a USGearingSpec model and queries the program database for
 * horsepower, torque and axle data. SetHorsePowerTorque must run before AddHPTorqueValues reads
 * the two lookup fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using HP = Torlalor.LorvoRix.PowerSpec.VehicleGearing.HP;
using System.Data.SqlServerCe;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using System.Reflection;
using System.Data.Common;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeGearingSpec
{
    /// <summary>
    /// Other than the unused-looking manager, the only instance state is the two lookup fields.
    /// Each SetHorsePowerTorque call replaces them, so any earlier engine's data is lost.
    /// </summary>
    public class UpgradeGearingSpec
    {
        private GearingSpecManager m_GearingSpecManager;
        /// <summary>
        /// Maps each rated horsepower, as a decimal string, to the distinct peak torques the
        /// database lists for it under the last engine key and filter. AddHPTorqueValues indexes
        /// into this with a stored torque index for newer specs.
        /// </summary>
        Dictionary<string, List<string>> m_EngineHorsePowerTorqueList;
        /// <summary>
        /// Holds the distinct rated horsepower values in the order the database returned them.
        /// AddHPTorqueValues turns a stored horsepower index into a value through this list. It is
        /// replaced only when the horsepower query returns a result set, so it can otherwise still
        /// hold a previous engine's list.
        /// </summary>
        private List<string> oldhpList;
        

        public UpgradeGearingSpec()
        {
            //get a gearing spec manager to validate some of the settings
            m_GearingSpecManager = new GearingSpecManager();
        }

        #region 4.3 To 5.4 Gearing Spec Upgrade

        /// <summary>
        /// Get and deserialize the gearing spec from disk
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="spec"out param></param>
        /// <param name="msg"out param></param>
        /// <returns></returns>
        public SpecManagerReturnCode Get4_3Spec(string fileName, out SpecManagement.GearingSpec spec, out string msg)
        {
            // Both outputs are cleared first. spec stays null when the file is missing or
            // deserialization yields no object. After a later failure in LoadCalculationData or in
            // the catch, spec may already hold a partly filled object.
            spec = null;
            msg = string.Empty;
            SpecManagerReturnCode result = SpecManagerReturnCode.Success;

            try
            {
                // The existence check comes before any reading, so a missing path gets its own
                // return code and a message formatted with the file name, not the generic upgrade
                // failure from the catch.
                if (!File.Exists(fileName))
                {
                    msg = String.Format(SpecManager.ResourceFile.GetString("File_Corrupted_Or_NotExist"), fileName);
                    return SpecManagerReturnCode.File_Corrupted_Or_NotExist;
                }

                // The serializer targets the legacy GearingSpec type in this namespace, not
                // SpecManagement.GearingSpec. The two types share a name, so the qualified names
                // here matter.
                XmlSerializer xmlSer = new XmlSerializer(typeof(Shared_Code.UpgradeGearingSpec.GearingSpec));
                GearingSpec old_Spec;
                // The reader prohibits DTDs and has no resolver, so a file containing a DOCTYPE
                // makes Deserialize throw. That path ends in the catch and returns
                // Failed_Upgrade_Old_GearingSpec.
                using (TextReader textReader = new StreamReader(fileName))
                using (XmlReader xmlReader = XmlReader.Create(textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    old_Spec = (Shared_Code.UpgradeGearingSpec.GearingSpec)xmlSer.Deserialize(xmlReader);
                }
                // When deserialization returns null, nothing is built and the method still reaches
                // the final Success return with spec null. Callers must check spec as well as the
                // code.
                if (old_Spec != null)
                {
                    spec = new SpecManagement.GearingSpec();

                    //Assign Spec info
                    spec.SpecInfo.Title = old_Spec.m_Title;
                    // The timestamp is the time of the upgrade, not a value taken from the old
                    // file. The version is the running assembly's, so the result reads as a
                    // current-format spec.
                    spec.SpecInfo.TimeStamp = DateTime.Now;
                    spec.SpecInfo.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    // LoadProfileData rethrows on failure, and the catch below reports a failed
                    // upgrade.
                    spec.Profile = LoadProfileData(old_Spec);

                    //Assign gearing spec calculation values
                    CalculationAnswerStructure cal;
                    // LoadCalculationData reports its own failures through a code and msg, and any
                    // non-success code is passed straight back. In that case spec already holds
                    // the title, version and profile set above.
                    result = LoadCalculationData(old_Spec, out cal, out msg);
                    if (result == SpecManagerReturnCode.Success)
                        spec.GearingData = cal;
                    else
                        return result;
                }
            }
            catch (Exception exp)
            {
                // The user message is formatted with the file name. The log entry carries the
                // stack trace and is flushed to file before the failure code is returned.
                msg = string.Format(SpecManager.ResourceFile.GetString("Failed_Upgrade_Old_GearingSpec"), fileName);
                LoggingManager.Logger.Log(LoggingLevels.Error, "Upgrade 4.3 gearing spec caught an excdeption, exp =" + msg + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec;
            }

            return SpecManagerReturnCode.Success;
        }
        #endregion 4.3 To 5.4 Gearing Spec Upgrade

        #region 5.4 To 5.5 Gearing Spec Upgrade

        /// <summary>
        /// upgrade spec from 2010 spec to 3.5 gearing spec
        /// </summary>
        /// <returns></returns>
        public SpecManagerReturnCode Upgrade5_4Spec(SpecManagement.GearingSpec oldSpec, out string msg)
        {
            // result is never changed in this method. The explicit returns below carry the other
            // outcomes.
            SpecManagerReturnCode result = SpecManagerReturnCode.Success;

            // All conversions below read from and write to this shared profile object through
            // UpdateProfile and its FullProfileList. At the end, its Profile list replaces
            // oldSpec.Profile.
            GearingProfile.CreateProfile();
            GearingProfile gearingProfile = GearingProfile.GetGearingProfile();

            // These locals carry answers from earlier loop iterations into later ones: application
            // type feeds the off-road and rating steps, and weight feeds the off-road step. This
            // relies on oldSpec.Profile listing ApplicationType, VehicleWeight, Offroad,
            // EngineRating and EngineTorque in that order. An answer met too late leaves the later
            // step using the defaults set here: empty string, 0 and GearingCategory.Expand.
            int UpgradeHP = 0, old5_4HP = 0, newHorsePowerIndex = 0, weight = 0, offroad = 0;

            string applicationType = string.Empty;
            GearingCategory gearingClass = GearingCategory.Expand;
            msg = string.Empty;

            try
            {
                // A null oldSpec skips all work and falls through to the final Success return with
                // msg empty. The version change just below happens before the loop, so even a
                // failed upgrade leaves it on the caller's spec.
                if (oldSpec != null)
                {
                    //Modify version number to 5.5 for distinguish with 5.4
                    oldSpec.SpecInfo.Version = "5.5.0.1";
                    // Each entry is converted in place on oldSpec's own Profile objects. The last
                    // step of every iteration then pushes the entry into the shared profile.
                    foreach (Profile profile in oldSpec.Profile)
                    {
                        // The English label, not the index, is kept because
                        // GearingProfile.UpdateGearingClass and GetHorsePowerList take the
                        // application as a label.
                        if (profile.QuestionId == (int)QuestionId.ApplicationType)
                        {
                            applicationType = profile.EnglishLabel;
                        }

                        if (profile.QuestionId == (int)QuestionId.VehicleWeight)
                        {
                            // The stored value is an index into WeightType's declared members. The
                            // member's name is mapped to a pound value, for example a member named
                            // "Weight33001To50000" becomes 45000. An index outside the enum makes
                            // GetValue throw, which ends in the catch.
                            string weightType = Enum.GetValues(typeof(WeightType)).GetValue(profile.EnglishValue).ToString();

                            int convertWeight = Get5_5Weight(weightType);

                            profile.EnglishValue = convertWeight;

                            // The pound value is kept for the Offroad step, which computes the
                            // gearing class from it.
                            weight = convertWeight;
                        }

                        if (profile.QuestionId == (int)QuestionId.Offroad)
                        {
                            offroad = profile.EnglishValue;
                            // The gearing class depends on the weight and application type
                            // captured in earlier iterations. It selects which horsepower list the
                            // rating and torque steps fetch.
                            gearingClass = GearingProfile.UpdateGearingClass(weight, applicationType, offroad);
                        }

                        if (profile.QuestionId == (int)QuestionId.EngineRating)
                        {
                            // The new horsepower list is chosen by the shared profile's engine
                            // type and emission answer together with the captured application type
                            // and gearing class.
                            string[] EngineHorsePowerList = GearingProfile.GetHorsePowerList(gearingProfile.EngineType, applicationType, gearingClass, (EmissionType)gearingProfile.FullProfileList[QuestionId.Emission].EnglishValue);

                            // The old value is kept because the torque step needs the old band.
                            // Get5_5_HorsePowerIndex treats 0 as 450 hp or less and 1 as above
                            // 450. Any other value maps to index 0.
                            old5_4HP = profile.EnglishValue;

                            // The band is replaced by an index into the new list. For example,
                            // with {400, 450, 500} and band 0, the index is 1 (450). With band 1,
                            // the index is 2 (500).
                            int convertHP = Get5_5_HorsePowerIndex(EngineHorsePowerList, profile.EnglishValue);

                            profile.EnglishValue = convertHP;

                            UpgradeHP = convertHP;

                            //Update the horse power select none
                            profile.SelectionsText = EngineHorsePowerList;

                            gearingProfile.FullProfileList[QuestionId.EngineRating].SelectionsText = EngineHorsePowerList;
                        }

                        if (profile.QuestionId == (int)QuestionId.EngineTorque)
                        {
                            // This reads the shared profile's torque entry as it stands after the
                            // answers pushed so far, not the spec's own entry.
                            Profile TorqueProfile = gearingProfile.FullProfileList[QuestionId.EngineTorque];

                            string[] hpList = GearingProfile.GetHorsePowerList(gearingProfile.EngineType, applicationType, gearingClass, (EmissionType)gearingProfile.FullProfileList[QuestionId.Emission].EnglishValue);

                            //Update horsepower list first
                            if (TorqueProfile.SelectionsText[0].Contains('<') || TorqueProfile.SelectionsText[0].Contains('>'))
                            {
                                //Convert to the new selection list for hp
                                int convertHP = Get5_5_HorsePowerIndex(hpList, 0);

                                gearingProfile.FullProfileList[QuestionId.EngineRating].EnglishValue = convertHP;
                                gearingProfile.FullProfileList[QuestionId.EngineRating].SelectionsText = hpList;
                                gearingProfile.UpdateProfile((int)QuestionId.EngineRating, convertHP);

                                TorqueProfile = gearingProfile.FullProfileList[QuestionId.EngineTorque];
                            }

                            //Convert to the new selection list for torque
                            int convertTorque = Get5_5_TorqueIndex(gearingProfile, hpList, old5_4HP, profile.EnglishValue, gearingProfile.EngineType, out newHorsePowerIndex);

                            profile.EnglishValue = convertTorque;

                            // When the torque match was found under a different horsepower than
                            // the one converted earlier, the shared engine rating moves to that
                            // horsepower so the rating and torque refer to the same row.
                            if (UpgradeHP != newHorsePowerIndex)
                            {
                                gearingProfile.FullProfileList[QuestionId.EngineRating].EnglishValue = newHorsePowerIndex;
                            }
                        }
                        // Every entry is pushed, whether converted or not, so the shared profile
                        // ends up with all of the old spec's answers.
                        gearingProfile.UpdateProfile(profile.QuestionId, profile.EnglishValue);
                    }

                    // After the loop, CustomerDefaults is forced to 1/"No" and TransmissionStatus
                    // to 0/"Standard Power Train" whenever they exist, whatever the old spec held.
                    if (gearingProfile.CurrentProfileList.ContainsKey(QuestionId.CustomerDefaults))
                    {
                        gearingProfile.CurrentProfileList[QuestionId.CustomerDefaults].EnglishValue = 1;
                        gearingProfile.CurrentProfileList[QuestionId.CustomerDefaults].EnglishLabel = "No";
                    }
                    if (gearingProfile.CurrentProfileList.ContainsKey(QuestionId.TransmissionStatus))
                    {
                        gearingProfile.CurrentProfileList[QuestionId.TransmissionStatus].EnglishValue = 0;
                        gearingProfile.CurrentProfileList[QuestionId.TransmissionStatus].EnglishLabel = "Standard Power Train";
                    }
                    // For every class except Offhighway, the gear-down ratio moves into the low
                    // gear slot. For example, GearDownRatio 12.5 becomes LowGearRatio 12.5 and
                    // GearDownRatio 0.
                    if (gearingProfile.GearingClass != GearingCategory.Offhighway)
                    {
                        oldSpec.GearingData.LowGearRatio = oldSpec.GearingData.GearDownRatio;
                        oldSpec.GearingData.GearDownRatio = 0;
                    }

                    // A model-year value of 0 stops the upgrade with TwentyTen_Engine_Not_Support
                    // and the spec title in msg. oldSpec.Profile is not replaced on this path, but
                    // its entries and version were already changed in place.
                    if (gearingProfile.FullProfileList[QuestionId.EngineModelYear].EnglishValue == 0)
                    {
                        msg = oldSpec.SpecInfo.Title;
                        return SpecManagerReturnCode.TwentyTen_Engine_Not_Support;
                    }
                    //Update profile in old spec
                    oldSpec.Profile = gearingProfile.Profile;

                    return result;
                }
            }
            catch (Exception exp)
            {
                //The upgrade failed
                LoggingManager.Logger.Log(LoggingLevels.Error, "Upgrade 5.4 gearing spec caught an exception, exp =" + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // The message uses the spec's title, read from oldSpec inside the catch.
                msg = string.Format(GearingSpecManager.ResourceManager.GetString("Failed_Deserialize_GearingSpec"), oldSpec.SpecInfo.Title);
                return SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec;
            }

            // Reached only when oldSpec is null, because the non-null path returns inside the try.
            return SpecManagerReturnCode.Success;
        }

        /// <summary>
        /// Upgrade from Old Spec to New Spec
        /// </summary>
        /// <param name="oldSpec"></param>
        /// <param name="newSpec"></param>
        /// <returns></returns>
        public SpecManagerReturnCode UpgradeTo6_0Spec(SpecManagement.GearingSpec oldSpec, ref USGearingSpec newSpec)
        {
            // On a normal run this stays Success. Failures leave through the rethrow in the catch,
            // so callers see exceptions, not a failure code.
            SpecManagerReturnCode result = SpecManagerReturnCode.Success;
            // weight is filled from the Offroad answer and Offroad from the Highway answer. After
            // the loop, weight is passed to UpdateGearingClass as its off-road argument, and both
            // go to AssignRoadClassValues as (offRoad, onHighway).
            int weight = 0, Offroad = 0;
            // previousSlider stays -1 when the old profile has no EngineRating answer.
            // AddHPTorqueValues treats -1 like band 0 for specs older than 5.4.2.0.
            int previousSlider = -1;
            // engineType stays -1 without an Engine answer. It then matches no case in
            // AddHPTorqueValues' minimum-torque rules, so minTorque stays -1 and any torque
            // qualifies.
            int engineType = -1, old5_4Torque = -1;
            GearingCategory gearingClass = GearingCategory.Expand;
            try
            {
                // Unlike the 5.x methods, this loop does not depend on question order. Each case
                // stores or maps its own answer, and questions not listed in the switch are
                // ignored.
                foreach (Profile profile in oldSpec.Profile)
                {                   
                    switch (profile.QuestionId)
                    {
                        case (int)QuestionId.Engine:
                            #region Engine Call
                            // The EngineType value is turned into its member name, and the
                            // USEnginesType member with the same name is parsed. An undefined
                            // value makes GetName return null, and Enum.Parse then throws. A name
                            // with no US counterpart also throws.
                            USEngines.USEnginesType englabel = (USEngines.USEnginesType)System.Enum.Parse(typeof(USEngines.USEnginesType), System.Enum.GetName(typeof(EngineType), profile.EnglishValue));
                            newSpec.GearingProfileModelData.Engine = new USEngines(englabel);
                            #endregion Engine Call
                            // The raw engine index is kept for the minimum-torque rules applied to
                            // older specs.
                            engineType = profile.EnglishValue;
                            break;

                        case (int)QuestionId.ApplicationType:
                            #region Application Type Call

                            try
                            {
                                // The value is an index into ApplicationType's declared members.
                                // The member name gets a "US_" prefix and is parsed, so Mixer
                                // becomes US_Mixer. Any failure is rethrown with a localized
                                // message, and the original exception becomes the inner exception.
                                ApplicationType appLabel = (ApplicationType)Enum.GetValues(typeof(ApplicationType)).GetValue(profile.EnglishValue);
                                USApplication.USApplicationType applTempLabel = (USApplication.USApplicationType)System.Enum.Parse(typeof(USApplication.USApplicationType), "US_" + appLabel);
                                newSpec.GearingProfileModelData.ApplicationModel.Application = new USApplication(applTempLabel);
                            }
                            catch (Exception errorExp)
                            {
                                throw new Exception(CommonViewModel.GetLocalizedContent("UIError_ApplicationType"), errorExp);
                            }
                            #endregion Application Type Call                            
                            break;

                        case (int)QuestionId.Gauge:
                            #region Type Of Gauge
                            // Gauge values 0 and 3 become dash-mounted mechanical, 1 becomes
                            // electronic, and 2 and 4 become sequence RPM markings. Any other
                            // value leaves UserGauge as newSpec already had it.
                            if (profile.EnglishValue == 0 || profile.EnglishValue == 3)
                                newSpec.GearingProfileModelData.UserGauge = new USUserGauge(USUserGauge.USUserGaugeType.DashMountedMechanicalSpeedometer);
                            else if (profile.EnglishValue == 1)
                                newSpec.GearingProfileModelData.UserGauge = new USUserGauge(USUserGauge.USUserGaugeType.ElectronicSpeedometerORDigitalDisplay);
                            else if (profile.EnglishValue == 2 || profile.EnglishValue == 4)
                                newSpec.GearingProfileModelData.UserGauge = new USUserGauge(USUserGauge.USUserGaugeType.SequenceRpmMarkingsShiftIndicatorLight);
                            #endregion Type Of Gauge                           
                            break;

                        case (int)QuestionId.EngineModelYear:
                            #region Engine Model Year
                            // Only value 1 sets Emission here. Otherwise it keeps whatever newSpec
                            // held, and a null is replaced with Normal after the loop.
                            if (profile.EnglishValue == 1)
                                newSpec.GearingProfileModelData.Emission = new USEmission(USEmission.USEmissionType.Normal);
                            #endregion Engine Model Year                           
                            break;

                        case (int)QuestionId.VehicleWeight:
                            #region Vehicle Weight
                            // Values 0 to 14 are treated as old weight-bin indices and converted
                            // to pounds through Get5_5Weight. Larger values pass through as
                            // pounds, for example 45000 stays 45000. The converted value is also
                            // written back into oldSpec's profile entry.
                            if (profile.EnglishValue >= 0 && profile.EnglishValue <= 14)
                            {
                                string weightType = Enum.GetValues(typeof(WeightType)).GetValue(profile.EnglishValue).ToString();
                                int weight_val = Get5_5Weight(weightType);
                                profile.EnglishValue = weight_val;
                            }
                            // Integer division keeps whole thousands of pounds: 45000 gives 45,
                            // 81000 gives 81, and 63500 gives 63.
                            newSpec.GearingProfileModelData.MaxWeight = profile.EnglishValue / 1000;
                            #endregion Vehicle Weight                            
                            break;

                        case (int)QuestionId.Offroad:
                            #region Offroad
                            weight = profile.EnglishValue;
                            #endregion Offroad                            
                            break;

                        case (int)QuestionId.Highway:
                            #region Highway
                            Offroad = profile.EnglishValue;
                            #endregion Highway                           
                            break;

                        case (int)QuestionId.EngineRating:
                            #region Engine Rating
                            // This is the stored rating index or band. AddHPTorqueValues converts
                            // it according to the spec's version.
                            previousSlider = profile.EnglishValue;
                            #endregion Engine Rating                            
                            break;

                        case (int)QuestionId.EngineTorque:
                            #region Engine Torque
                            // This is the stored torque index or band, read the same
                            // version-dependent way by AddHPTorqueValues.
                            old5_4Torque = profile.EnglishValue;
                            #endregion Engine Torque                            
                            break;

                        case (int)QuestionId.IntendedCruiseSpeed:
                            #region Intended Cruise Speed
                            newSpec.GearingProfileModelData.CruiseSpeed = profile.EnglishValue;
                            #endregion Intended Cruise Speed
                            break;

                        case (int)QuestionId.TransmissionStatus:
                            #region Drive line
                            // Value 1 selects the locked four-wheel drive line, and every other
                            // value selects Normal.
                            if (profile.EnglishValue == 1)
                                newSpec.GearingProfileModelData.DriveLine = new USDriveLines(USDriveLines.USDriveLinesType.Fourwheel_DriveAwdChainCaseLockedMechanicallyOrElectronically);
                            else
                                newSpec.GearingProfileModelData.DriveLine = new USDriveLines(USDriveLines.USDriveLinesType.Normal);
                            #endregion
                            break;
                    }
                }

                // These defaults matter because the checks below and AddHPTorqueValues read
                // DriveLine.Type and Emission.Type. A null here would throw there.
                if (newSpec.GearingProfileModelData.DriveLine == null)
                    newSpec.GearingProfileModelData.DriveLine = new USDriveLines(USDriveLines.USDriveLinesType.Normal);
                if (newSpec.GearingProfileModelData.Emission == null)
                    newSpec.GearingProfileModelData.Emission = new USEmission(USEmission.USEmissionType.Normal);
                // A locked four-wheel drive line replaces the gauge answer with dash-mounted
                // mechanical, whatever the old spec chose.
                if (newSpec.GearingProfileModelData.DriveLine.Type == USDriveLines.USDriveLinesType.Fourwheel_DriveAwdChainCaseLockedMechanicallyOrElectronically)
                {
                    newSpec.GearingProfileModelData.UserGauge = new USUserGauge(USUserGauge.USUserGaugeType.DashMountedMechanicalSpeedometer);
                }
                // This uses this class's own UpdateGearingClass, not GearingProfile's. The class
                // it returns only affects the horsepower and torque query filter built in
                // GetConditionStringForHPandFR.
                gearingClass = UpdateGearingClass(newSpec.GearingProfileModelData.SelectedWeight, newSpec.GearingProfileModelData.ApplicationModel.Application.Type, weight);
                // Road class, horsepower and torque, and gearing data are assigned in that order.
                // AddHPTorqueValues needs Engine, Emission, Application and DriveLine to have been
                // set above.
                AssignRoadClassValues(ref newSpec, weight, Offroad);
                AddHPTorqueValues(ref newSpec, previousSlider, old5_4Torque, oldSpec.SpecInfo.Version, engineType, gearingClass);
                AssignAllGearingData(ref oldSpec, ref newSpec);


            }
            catch (Exception exp)
            {
                // The message and stack are logged, and the original exception is rethrown
                // unchanged to the caller.
                LoggingManager.Logger.Log(LoggingLevels.Error, "UpgradeTo6_0 Spec caught an exception, exp = " + exp.Message + "  " + exp.StackTrace);
                result = SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec;
                throw;
            }
         
            newSpec.SpecInfo = oldSpec.SpecInfo;
            // The spec info comes from oldSpec, and its version then becomes the running
            // assembly's version. This is reached only when no exception escaped.
            newSpec.SpecInfo.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return result;
        }

        /// <summary>
        /// Builds the Fuel_Rating_ID part of the WHERE clause that SetHorsePowerTorque appends to
        /// both of its queries. It first collects quoted LIKE patterns that apply to the engine
        /// key. It then either includes one pattern for the application, excludes all collected
        /// patterns, or falls back to excluding six fixed markers, depending on gearing class and
        /// application type.
        /// </summary>
        private string GetConditionStringForHPandFR(string engineKey, USApplication.USApplicationType appType, GearingCategory gearingClass)
        {
            // Each cond variable holds one quoted LIKE pattern such as '%SB%', or stays empty when
            // the engine key has no such ratings. condMDS becomes the returned fragment.
            string condMDS, condSlider, condRaw, condTB, condReef, condSB, condVOC;
            
            // This is the fallback filter. It keeps only rows whose Fuel_Rating_ID contains none
            // of the six markers.
            string fareal = "Fuel_Rating_ID NOT LIKE '%EV%' AND Fuel_Rating_ID NOT LIKE '%RV%' AND Fuel_Rating_ID NOT LIKE '%SB%' AND Fuel_Rating_ID NOT LIKE '%TB%' AND Fuel_Rating_ID NOT LIKE '%Ref%' AND Fuel_Rating_ID NOT LIKE '%VOC%'";

            condMDS = condSlider = condRaw = condTB = condReef = condSB = condVOC = string.Empty;

            // Four keys share the RV and EV patterns. Two of them add SB, and one of those two
            // also adds TB. The other two keys get the Ref and VOC rules below.
            if (engineKey == "ISX15-2013" || engineKey == "ISX12-2013" || engineKey == "ISB6.7-2013" || engineKey == "ISL8.9-2013")
            {
                condRaw = "'%RV%'";
                condSlider = "'%EV%'";
                if (engineKey == "ISB6.7-2013" || engineKey == "ISL8.9-2013")
                {
                    condSB = "'%SB%'";
                    if (engineKey == "ISL8.9-2013")
                        condTB = "'%TB%'";
                }
                if (engineKey == "ISX15-2013" || engineKey == "ISX12-2013")
                {
                    if (engineKey == "ISX12-2013")
                        condReef = "'%Ref%'";
                    // For one key with a Mixer application, condMDS is set directly to the
                    // fallback and VOC stays empty. Every other case in this block sets VOC. The
                    // next check clears VOC again for the other key with Mixer.
                    if (engineKey == "ISX15-2013" && appType == USApplication.USApplicationType.Mixer)
                        condMDS = fareal;
                    else
                        condVOC = "'%VOC%'";

                    if (engineKey == "ISX12-2013" && appType == USApplication.USApplicationType.Mixer)
                        condVOC = "";
                }

            }

            // Two further keys get a single pattern each, Ref or TB. They get no RV or EV
            // patterns.
            if (engineKey == "ISX11.9 G" || engineKey == "ISL G")
            {
                if (engineKey == "ISX11.9 G")
                    condReef = "'%Ref%'";
                if (engineKey == "ISL G")
                    condTB = "'%TB%'";
            }

            // This braceless if takes the whole else-if chain below as its body, ending with the
            // block that joins NOT LIKE terms. The else further down belongs to this if and
            // handles every other gearing class.
            if (gearingClass == GearingCategory.Offhighway || gearingClass == GearingCategory.Industrial)
                if (engineKey.Contains("G") && appType == USApplication.USApplicationType.NonRoadApplicationsLikeGeneratorOrMarine)
                {
                    if (!string.IsNullOrEmpty(condTB))
                        condMDS = "Fuel_Rating_ID LIKE " + condTB;
                    else
                        condMDS = fareal;
                }
                else if (appType == USApplication.USApplicationType.DumpTruck)
                {
                    // Dump trucks keep only RV rows when the key has that pattern. Logger, Bulk
                    // and the non-road case below follow the same rule with SB, EV and TB.
                    if (!string.IsNullOrEmpty(condRaw))
                        condMDS = "Fuel_Rating_ID LIKE " + condRaw;
                    else
                        condMDS = fareal;
                }
                else if (appType == USApplication.USApplicationType.Logger)
                {
                    if (!string.IsNullOrEmpty(condSB))
                        condMDS = "Fuel_Rating_ID LIKE " + condSB;
                    else
                        condMDS = fareal;
                }

                else if (appType == USApplication.USApplicationType.Bulk)
                {
                    if (!string.IsNullOrEmpty(condSlider))
                        condMDS = "Fuel_Rating_ID LIKE " + condSlider;
                    else                       
                    condMDS = fareal;
                }
               

                else
                if (appType == USApplication.USApplicationType.NonRoadApplicationsLikeGeneratorOrMarine)
                {
                    // This branch is reached for non-road applications whose key has no capital G.
                    if (!string.IsNullOrEmpty(condTB))
                        condMDS = "Fuel_Rating_ID LIKE " + condTB;
                    else                       
                    condMDS = fareal;
                }
               
                else
                {
                    // Every other off-highway or industrial case excludes each collected pattern,
                    // joined with AND in the order EV, RV, TB, SB, Ref, VOC. For example, a key
                    // with EV, RV, SB and TB gives four NOT LIKE terms in that order.
                    string varLikeStr = " Fuel_Rating_ID NOT LIKE ";
                    string varAndStr = " AND " + varLikeStr;
                    if (condSlider != "")
                        condMDS = varLikeStr + condSlider;
                    if (condRaw != "")
                    {
                        if (condMDS == "")
                            condMDS = varLikeStr + condRaw;
                        else
                            condMDS = condMDS + varAndStr + condRaw;
                    }
                    if (condTB != "")
                    {
                        if (condMDS == "")
                            condMDS = varLikeStr + condTB;
                        else
                            condMDS = condMDS + varAndStr + condTB;
                    }
                    if (condSB != "")
                    {
                        if (condMDS == "")
                            condMDS = varLikeStr + condSB;
                        else
                            condMDS = condMDS + varAndStr + condSB;
                    }
                    if (condReef != "")
                    {
                        if (condMDS == "")
                            condMDS = varLikeStr + condReef;
                        else
                            condMDS = condMDS + varAndStr + condReef;
                    }
                    if (condVOC != "")
                    {
                        if (condMDS == "")
                            condMDS = varLikeStr + condVOC;
                        else
                            condMDS = condMDS + varAndStr + condVOC;
                    }
                    // A key with no collected patterns falls back to the six-marker exclusion.
                    if (condMDS == "")
                        condMDS = fareal;
                }
            else
            {
                // For other classes, the first matching rule wins: Bulk with EV, DumpTruck with
                // RV, Logger with SB, non-road with TB, VOC for the Special or Emergency class,
                // then Ref with Mixer. Anything else gets the fallback.
                string varLike = "Fuel_Rating_ID LIKE ";
                condMDS = varLike + condMDS;
                if (condSlider != "" && appType == USApplication.USApplicationType.Bulk)
                    condMDS = varLike + condSlider;
                else if (condRaw != "" && appType == USApplication.USApplicationType.DumpTruck)
                    condMDS = varLike + condRaw;
                else if (condSB != "" && appType == USApplication.USApplicationType.Logger)
                    condMDS = varLike + condSB;
                else if (condTB != "" && appType == USApplication.USApplicationType.NonRoadApplicationsLikeGeneratorOrMarine)
                    condMDS = varLike + condTB;
                else if (condVOC != "" && (gearingClass == GearingCategory.Special || gearingClass == GearingCategory.Emergency))
                    condMDS = varLike + condVOC;
                else if (condReef != "" && appType == USApplication.USApplicationType.Mixer)
                    condMDS = varLike + condReef;
                else if ((engineKey == "ISX15-2013" || engineKey == "ISL8.9-2013" || engineKey == "ISL G")
                    && appType == USApplication.USApplicationType.Mixer ||
                    (engineKey == ("ISX11.9 G") && appType == USApplication.USApplicationType.Mixer))

                    condMDS = fareal;
                else

                    condMDS = fareal;
            }
            // The fragment is built only from literals in this method. SetHorsePowerTorque
            // concatenates it into its query text.
            return condMDS;
        }

        /// <summary>
        /// Determines the gearing class from the vehicle weight, the application and the off-road usage.
        /// </summary>
        /// <param name="weight"></param>
        /// <param name="appLabel"></param>
        /// <param name="offroad"></param>
        private GearingCategory UpdateGearingClass(int weight, USApplication.USApplicationType appLabel, int offroad)
        {
            // Weights above 85000 give Industrial for any application, and exactly 85000 does not.
            // Otherwise, the four listed applications give Special. Other applications with an
            // off-road answer of 1 or more give Emergency, and the rest stay Offhighway. For
            // example, 60000 with Logger and off-road 2 gives Emergency, and 60000 with Logger and
            // off-road 0 gives Offhighway.
            GearingCategory gearingClass = GearingCategory.Offhighway;
            if (weight > 85000)
            {
                gearingClass = GearingCategory.Industrial;
            }
            else
            {
                if (appLabel == USApplication.USApplicationType.BuildingMaterialsLikeConcreteOrAsphaltMixer || appLabel == USApplication.USApplicationType.Bulk || appLabel == USApplication.USApplicationType.Mixer || appLabel == USApplication.USApplicationType.LineHaulTruckload)
                {
                    gearingClass = GearingCategory.Special;
                }
                if ((appLabel != USApplication.USApplicationType.BuildingMaterialsLikeConcreteOrAsphaltMixer
                    && appLabel != USApplication.USApplicationType.Bulk
                    && appLabel != USApplication.USApplicationType.Mixer
                    && appLabel != USApplication.USApplicationType.LineHaulTruckload)
                    && offroad >= 1)
                {
                    gearingClass = GearingCategory.Emergency;
                }
            }
            return gearingClass;
        }

        /// <summary>
        /// Rebuilds m_EngineHorsePowerTorqueList and oldhpList from the Engine_Fuel_Rating_5_5
        /// table for one engine key. Any failure is logged and rethrown to the caller.
        /// </summary>
        private void SetHorsePowerTorque(string engineKey, USApplication.USApplicationType appType, GearingCategory gearingClass)
        {
            try
            {
                int rowCount = 0;
                // The dictionary is replaced before any query, so a failure leaves it empty rather
                // than holding the previous engine's data.
                m_EngineHorsePowerTorqueList = new Dictionary<string, List<string>>();
                string condMDS = GetConditionStringForHPandFR(engineKey, appType, gearingClass);

                // The engine key is passed as a parameter. The rating filter from
                // GetConditionStringForHPandFR is appended as text.
                SqlCeCommand hpCommand = new SqlCeCommand
                (
                  "SELECT DISTINCT Rated_HorsePower FROM Engine_Fuel_Rating_5_5 WHERE Model_Name=@modelName AND " + condMDS,
                  SpecManager.Instance.DatabaseConnection_Program_Data
                );
                hpCommand.Parameters.AddWithValue("@modelName", (object)engineKey ?? string.Empty);
                SqlCeResultSet sqlCeRS = hpCommand.ExecuteResultSet(ResultSetOptions.None);

                List<string> HPTorqueList = new List<string>();
                if (sqlCeRS != null)
                {
                    oldhpList = new List<string>();

                    while (sqlCeRS.Read())
                    {
                        // Despite its name, rowCount holds each distinct rated horsepower.
                        // GetInt32 requires the column to be an integer.
                        rowCount = sqlCeRS.GetInt32(0);
                        oldhpList.Add(rowCount.ToString());
                    }

                    // One torque query runs for each horsepower found. DISTINCT in the first query
                    // keeps the horsepower strings unique, which Dictionary.Add requires.
                    if (oldhpList.Count > 0)
                    {
                        for (int i = 0; i < oldhpList.Count; i++)
                        {
                            HPTorqueList = new List<string>();

                            SqlCeCommand torqueCommand = new SqlCeCommand
                            (
                                "SELECT distinct Peak_Torque FROM Engine_Fuel_Rating_5_5 where (Model_Name=@modelName AND Rated_HorsePower=@ratedHorsePower  AND " + condMDS + ")",
                                SpecManager.Instance.DatabaseConnection_Program_Data
                            );
                            torqueCommand.Parameters.AddWithValue("@modelName", (object)engineKey ?? string.Empty);
                            torqueCommand.Parameters.AddWithValue("@ratedHorsePower", int.Parse(oldhpList[i]));
                            // The result-set variable is reused for each torque query, so after
                            // the loop it refers to the last one.
                            sqlCeRS = torqueCommand.ExecuteResultSet(ResultSetOptions.None);

                            while (sqlCeRS.Read())
                            {
                                int peakTorque = sqlCeRS.GetInt32(0);
                                HPTorqueList.Add(peakTorque.ToString());
                            }
                            // A horsepower with no torque rows still gets a key with an empty
                            // list.
                            m_EngineHorsePowerTorqueList.Add(oldhpList[i], HPTorqueList);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The error is logged and flushed, then the exception is rethrown.
                // UpgradeTo6_0Spec logs it again and rethrows it.
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ProfileDatabase-SetHorsePowerTorque(): caught an exception. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Sets HPValue, HP and TorqueValue on the new model from the old spec's stored rating and
        /// torque. Horsepower is matched as exact strings between the database list in oldhpList
        /// and the model's own list. Torque is matched by version-specific rules, and a torque that
        /// matches nothing is simply left unset.
        /// </summary>
        private void AddHPTorqueValues(ref USGearingSpec newSpec, int hp,int torque, string version, int engineType, GearingCategory gearingClass)
        {
            // The ratings of the new model's engine and emission, as the gearing screen lists them.
            newSpec.GearingProfileModelData.USHorsePower.GetHPList(newSpec.GearingProfileModelData);
            // These strings are compared with the database horsepower strings, so both sides must
            // format the same integer identically.
            string[] horsePowerList = new string[newSpec.GearingProfileModelData.USHorsePower.HPList.Count];
            for (int i = 0; i < newSpec.GearingProfileModelData.USHorsePower.HPList.Count; i++)
            {
                horsePowerList[i] = newSpec.GearingProfileModelData.USHorsePower.HPList[i].HorsePower.ToString();
            }
            
            string[] TorqueList;
            int minTorque = -1;
            int newHPIndex;
            HP newHP = new HP();
            // The engine key comes from the new model's engine and emission types.
            // SetHorsePowerTorque then fills oldhpList and the torque dictionary for that key, and
            // the lines below depend on both.
            string engineKey = USHorsePower.GetEngineKey(newSpec.GearingProfileModelData.Engine.Type, newSpec.GearingProfileModelData.Emission.Type);
            SetHorsePowerTorque(engineKey, newSpec.GearingProfileModelData.ApplicationModel.Application.Type, gearingClass);

            if (new Version(version) < new Version("5.4.2.0"))
            {
                if (hp == -1)
                {
                    int convertHP = Get5_5_HorsePowerIndex(oldhpList.ToArray(), 0);
                    newHPIndex = convertHP;
                }
                else
                {
                    int convertHP = Get5_5_HorsePowerIndex(oldhpList.ToArray(), hp);
                    newHPIndex = convertHP;
                }
                hp = newHPIndex;
            }

            // For newer specs, hp is used directly as an index into oldhpList. An index past the
            // end throws ArgumentOutOfRangeException.
            string horsepower = oldhpList[hp];

            for (int i = 0; i < horsePowerList.Length; i++)
            {
                // Only an exact string match sets the horsepower. A locked four-wheel drive line
                // tags it RecommendedRatingWithNewLabel, and every other drive line tags it
                // Original.
                if (string.Equals(horsepower, horsePowerList[i]))
                {
                    newSpec.GearingProfileModelData.USHorsePower.HPValue = int.Parse(horsePowerList[i]);
                    if (newSpec.GearingProfileModelData.DriveLine.Type == USDriveLines.USDriveLinesType.Fourwheel_DriveAwdChainCaseLockedMechanicallyOrElectronically)
                    {
                        newHP = new HP(int.Parse(horsePowerList[i]), HP.HPExtension.RecommendedRatingWithNewLabel);
                    }
                    else
                    {
                        newHP = new HP(int.Parse(horsePowerList[i]), HP.HPExtension.Original);
                    }
                    newSpec.GearingProfileModelData.USHorsePower.HP = newHP;
                    break;
                }
            }
            // A horsepower missing from the model's list leaves HP or HPValue unset, and the
            // upgrade fails with a localized error.
            if ((newSpec.GearingProfileModelData.USHorsePower.HP == null) || (!newSpec.GearingProfileModelData.USHorsePower.HPValue.HasValue))
            {
                throw new Exception(CommonViewModel.GetLocalizedContent("UIError_HP"));
            }

            // The model's torque list for the chosen horsepower is the set of values TorqueValue
            // may take below.
            newSpec.GearingProfileModelData.USTorque.GetTorqueList(newHP, newSpec.GearingProfileModelData.USHorsePower.EngineHorsePowerTorqueList);

            TorqueList = new string[newSpec.GearingProfileModelData.USTorque.TorqueList.Count];

            for (int i = 0; i < newSpec.GearingProfileModelData.USTorque.TorqueList.Count; i++)
            {
                TorqueList[i] = newSpec.GearingProfileModelData.USTorque.TorqueList[i].Value;
            }

            // Older specs stored a torque band. Band 0 takes the first listed torque. Any other
            // band takes the first torque at or above a minimum picked by engine index: 1550 for 5
            // or 6, 900 for 7, 600 for 10. Other indices keep -1, so the first entry qualifies.
            // For example, engine 7 with {860, 900, 1000} gives 900.
            if (new Version(version) < new Version("5.4.2.0"))
            {
                if (engineType == 5 || engineType == 6)
                    minTorque = 1550;
                if (engineType == 7)
                    minTorque = 900;
                if (engineType == 10)
                    minTorque = 600;

                if (torque == 0)
                {
                    newSpec.GearingProfileModelData.USTorque.TorqueValue = int.Parse(TorqueList[0]);
                    return;
                }
                for (int i = 0; i < newSpec.GearingProfileModelData.USTorque.TorqueList.Count; i++)
                {
                    if (int.Parse(TorqueList[i]) >= minTorque)
                    {
                        newSpec.GearingProfileModelData.USTorque.TorqueValue = int.Parse(TorqueList[i]);
                        return;
                    }
                }
            }
            else
            {
                // For newer specs, torque is an index into the database torque list for the chosen
                // horsepower, and that value is looked up in the model's list. A missing key or an
                // index past the end throws. A value absent from the model's list leaves
                // TorqueValue unset.
                string torque1 = m_EngineHorsePowerTorqueList[newSpec.GearingProfileModelData.USHorsePower.HPValue.ToString()][torque];

                for (int i = 0; i < TorqueList.Length; i++)
                {
                    if (string.Equals(torque1, TorqueList[i]))
                    {
                        newSpec.GearingProfileModelData.USTorque.TorqueValue = int.Parse(TorqueList[i]);
                        return;
                    }
                }
            }
        }

        private void AssignAllGearingData(ref SpecManagement.GearingSpec oldSpec, ref USGearingSpec newSpec)
        {
            //RatioPageModel
            newSpec.GearingProfileModelData.AxleRatio.AxleRatio = oldSpec.GearingData.AxleRatio;
            // The axle fields are copied before check_ModelExistance runs, because that check
            // reads them and may rewrite or clear them.
            newSpec.GearingProfileModelData.AxleRatio.AxleModelType = oldSpec.GearingData.AxleModelType;
            newSpec.GearingProfileModelData.AxleRatio.Manufacturer = oldSpec.GearingData.AxleManufacturer;
            newSpec.GearingProfileModelData.AxleRatio.AxleRatings = oldSpec.GearingData.AxleRating;
            check_ModelExistance(newSpec);
            newSpec.GearingProfileModelData.Tire.TireSize = (float)oldSpec.GearingData.TireSize;

            newSpec.GearingProfileModelData.Tire.TireModelType = oldSpec.GearingData.TireModelType;
            newSpec.GearingProfileModelData.Tire.TireId = oldSpec.GearingData.TireId;
            newSpec.GearingProfileModelData.Tire.Manufacturer = oldSpec.GearingData.TireManufacturer;
            newSpec.GearingProfileModelData.Transmission.GearDownRatio = (float)oldSpec.GearingData.GearDownRatio;
            // A zero low gear ratio is replaced by the gear-down ratio. For example, LowGearRatio
            // 0 and GearDownRatio 12.5 give a low gear of 12.5. Upgrade5_4Spec's ratio move feeds
            // this branch.
            if (oldSpec.GearingData.LowGearRatio != 0)
                newSpec.GearingProfileModelData.Transmission.LowGearRatio = (float)oldSpec.GearingData.LowGearRatio;
            else
                newSpec.GearingProfileModelData.Transmission.LowGearRatio = (float)oldSpec.GearingData.GearDownRatio;
            newSpec.GearingProfileModelData.Transmission.TopGearRatio = (float)oldSpec.GearingData.TopGearRatio;
            newSpec.GearingProfileModelData.Transmission.Model = oldSpec.GearingData.TransmissionModelType;
            newSpec.GearingProfileModelData.Transmission.Manufacturer = oldSpec.GearingData.TransmissionManufacturer;
            // The gear count is parsed only when present. Non-numeric text throws, and
            // UpgradeTo6_0Spec rethrows it.
            if (!string.IsNullOrEmpty(oldSpec.GearingData.NumberOfGear))
                newSpec.GearingProfileModelData.Transmission.NumberOfGears = int.Parse(oldSpec.GearingData.NumberOfGear);
            // Without performance data, cab style, trailer, sleeper, accessory loss and slider
            // keep whatever newSpec already held.
            if (oldSpec.GearingData.GearingPerfromanceData != null)
            {
                // Cab code 1 gives Flatnose, 2 gives CabOver, and every other value gives Normal.
                if (oldSpec.GearingData.GearingPerfromanceData.CabStyle == 1)
                    newSpec.GearingProfileModelData.ApplicationModel.CabStyle = new USCabStyle(USCabStyle.CabStyle.Flatnose);
                else if (oldSpec.GearingData.GearingPerfromanceData.CabStyle == 2)
                    newSpec.GearingProfileModelData.ApplicationModel.CabStyle = new USCabStyle(USCabStyle.CabStyle.CabOver);
                else
                    newSpec.GearingProfileModelData.ApplicationModel.CabStyle = new USCabStyle(USCabStyle.CabStyle.Normal);
                // Trailer codes 1, 2 and 3 give dry van, reefer van and both. Any other value
                // gives no trailer.
                if (oldSpec.GearingData.GearingPerfromanceData.Trailer == 1)
                    newSpec.GearingProfileModelData.ApplicationModel.Trailer = new USTrailer(USTrailer.TrailerStyle.DryVan);
                else if (oldSpec.GearingData.GearingPerfromanceData.Trailer == 2)
                    newSpec.GearingProfileModelData.ApplicationModel.Trailer = new USTrailer(USTrailer.TrailerStyle.ReeferVan);
                else if (oldSpec.GearingData.GearingPerfromanceData.Trailer == 3)
                    newSpec.GearingProfileModelData.ApplicationModel.Trailer = new USTrailer(USTrailer.TrailerStyle.DryVanReeferVan);
                else
                    newSpec.GearingProfileModelData.ApplicationModel.Trailer = new USTrailer(USTrailer.TrailerStyle.NoTrailer);
                // Sleeper code 1 gives none or under 36, 2 gives more than 38 inches, and any
                // other value gives over 44.
                if (oldSpec.GearingData.GearingPerfromanceData.Sleeper == 1)
                    newSpec.GearingProfileModelData.ApplicationModel.Sleeper = new USSleeper(USSleeper.SleeperStyle.NoneOrUnder36);
                else if (oldSpec.GearingData.GearingPerfromanceData.Sleeper == 2)
                    newSpec.GearingProfileModelData.ApplicationModel.Sleeper = new USSleeper(USSleeper.SleeperStyle.MoreThan38Inches);
                else
                    newSpec.GearingProfileModelData.ApplicationModel.Sleeper = new USSleeper(USSleeper.SleeperStyle.Over44);
                // Power-loss code 1 gives 15 and code 2 gives 20. Every other code, including 0,
                // gives 7.
                if (oldSpec.GearingData.GearingPerfromanceData.PowerLost == 1)
                    newSpec.GearingProfileModelData.ApplicationModel.AccessoryPowerLost = 15;
                else if (oldSpec.GearingData.GearingPerfromanceData.PowerLost == 2)
                    newSpec.GearingProfileModelData.ApplicationModel.AccessoryPowerLost = 20;
                else
                    newSpec.GearingProfileModelData.ApplicationModel.AccessoryPowerLost = 7;
                newSpec.GearingProfileModelData.SliderValue = oldSpec.GearingData.GearingPerfromanceData.SliderValue;


            }
        }

        private void check_ModelExistance(USGearingSpec Spec)
        {
            // Any exception, including a database error, is swallowed. The axle fields are then
            // left as they stood at that moment.
            try
            {
                string modelnum = Spec.GearingProfileModelData.AxleRatio.AxleModelType;
                string rating = Spec.GearingProfileModelData.AxleRatio.AxleRatings;
                // flag stays true only when the query returns no rows, and that case clears the
                // axle fields below.
                bool flag = true;
                SqlCeResultSet sqlCeRS = null;
                SqlCeCommand modelCommand = new SqlCeCommand("SELECT DISTINCT Axle_Model.Manufacturers,Ratios" +
                                       " FROM Axle_Model,Axle_Manufacturers where Axle_Model.Manufacturers = Axle_Manufacturers.Manufacturers and Model=@model ",
                                       SpecManager.Instance.DatabaseConnection_Program_Data);
                modelCommand.Parameters.AddWithValue("@model", (object)modelnum ?? string.Empty);
                // The query joins the model table to the manufacturer table by manufacturer, so
                // only models with a known manufacturer return rows.
                sqlCeRS = modelCommand.ExecuteResultSet(ResultSetOptions.None);

                if (sqlCeRS != null)
                {
                    while (sqlCeRS.Read())
                    {
                        flag = false;
                        string manufacturer = sqlCeRS.GetString(0);
                        string ratio = sqlCeRS.GetString(1);
                        // When the spec's manufacturer is one of two particular names and the
                        // row's manufacturer is a particular third one, the spec takes the row's
                        // manufacturer. The spec's own rating is copied into AxleModel.
                        if ((Spec.GearingProfileModelData.AxleRatio.Manufacturer == "Eaton" && manufacturer == "Dana") || (Spec.GearingProfileModelData.AxleRatio.Manufacturer == "Spicer" && manufacturer == "Dana"))
                        {
                            Spec.GearingProfileModelData.AxleRatio.Manufacturer = manufacturer;
                            Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleManufacturer = manufacturer;
                            Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleRating = rating;
                        }
                        else if (string.IsNullOrEmpty(manufacturer))
                        {
                            Spec.GearingProfileModelData.AxleRatio.Manufacturer = string.Empty;
                            Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleManufacturer = string.Empty;
                            Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleRating = string.Empty;
                            Spec.GearingProfileModelData.AxleRatio.AxleInfo = string.Empty;
                            Spec.GearingProfileModelData.AxleRatio.AxleModelType = string.Empty;
                        }
                    }
                    if(flag)
                    {
                        Spec.GearingProfileModelData.AxleRatio.Manufacturer = string.Empty;
                        Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleManufacturer = string.Empty;
                        Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleRating = string.Empty;
                        Spec.GearingProfileModelData.AxleRatio.AxleInfo = string.Empty;
                        Spec.GearingProfileModelData.AxleRatio.AxleModelType = string.Empty;
                    }
                }
                else
                {
                    // A null result set is treated like an unknown model, and the axle fields are
                    // cleared.
                    Spec.GearingProfileModelData.AxleRatio.Manufacturer = string.Empty;
                    Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleManufacturer = string.Empty;
                    Spec.GearingProfileModelData.AxleRatio.AxleModel.AxleRating = string.Empty;
                    Spec.GearingProfileModelData.AxleRatio.AxleInfo = string.Empty;
                    Spec.GearingProfileModelData.AxleRatio.AxleModelType = string.Empty;
                }
            }
            catch { }
        }

        private void AssignRoadClassValues(ref USGearingSpec newSpec, int offRoad, int onHighway)
        {
            // If either share is 0, the road classes are 91/5/2/2, and otherwise 50/10/20/20. Both
            // sets sum to 100. The literals 05 and 02 are plain decimal 5 and 2.
            if (onHighway == 0 || offRoad == 0)
            {
                newSpec.GearingProfileModelData.RoadClassA = 91;
                newSpec.GearingProfileModelData.RoadClassB = 05;
                newSpec.GearingProfileModelData.RoadClassC = 02;
                newSpec.GearingProfileModelData.RoadClassD = 02;
                return;
            }
            newSpec.GearingProfileModelData.RoadClassA = 50;
            newSpec.GearingProfileModelData.RoadClassB = 10;
            newSpec.GearingProfileModelData.RoadClassC = 20;
            newSpec.GearingProfileModelData.RoadClassD = 20;
        }

        #endregion 5.4 To 5.5 Gearing Spec Upgrade

        #region 5.2 To 5.3, 5.4, 5.5 Gearing Spec Upgrade

        /// <summary>
        /// upgrade spec from 53,54,55 spec to 56 gearing spec
        /// </summary>
        /// <returns></returns>
        public SpecManagerReturnCode UpdateValueForWeight_HP_Torque(SpecManagement.GearingSpec oldSpec, out string msg)
        {
            // Follows the same loop as Upgrade5_4Spec, with three differences. Weights use the
            // WeightTypeFor5_2And5_3 table. The gearing class ignores weight. The version change,
            // forced answers, ratio move and model-year check are all left out.
            SpecManagerReturnCode result = SpecManagerReturnCode.Success;

            GearingProfile.CreateProfile();
            GearingProfile gearingProfile = GearingProfile.GetGearingProfile();

            int UpgradeHP = 0;
            string[] horsePowerList;

            // newHorsePowerIndex needs no initial value because Get5_5_TorqueIndex always assigns
            // it through its out parameter before it is read.
            int old5_4HP = 0, newHorsePowerIndex, offroad = 0;

            string applicationType = string.Empty;
            GearingCategory gearingClass = GearingCategory.Expand;
            msg = string.Empty;

            try
            {
                // A null oldSpec skips all work and reaches the final Success return.
                if (oldSpec != null)
                {
                    foreach (Profile profile in oldSpec.Profile)
                    {
                        if (profile.QuestionId == (int)QuestionId.ApplicationType)
                        {
                            applicationType = profile.EnglishLabel;
                        }

                        if (profile.QuestionId == (int)QuestionId.VehicleWeight)
                        {
                            // The stored value indexes WeightTypeFor5_2And5_3. Its member name
                            // maps to pounds, for example "Weight65To80" becomes 75000. The
                            // converted weight is not kept for the gearing class.
                            string weightType = Enum.GetValues(typeof(WeightTypeFor5_2And5_3)).GetValue(profile.EnglishValue).ToString();

                            int convertWeight = Get5_2And5_3Weight(weightType);

                            profile.EnglishValue = convertWeight;
                        }

                        if (profile.QuestionId == (int)QuestionId.Offroad)
                        {
                            offroad = profile.EnglishValue;
                            // Weight is passed as 0, so the gearing class here depends only on the
                            // application label and the off-road answer.
                            gearingClass = GearingProfile.UpdateGearingClass(0, applicationType, offroad);
                        }

                        if (profile.QuestionId == (int)QuestionId.EngineRating)
                        {
                            // This is the same rating conversion as in Upgrade5_4Spec. Band 0 or 1
                            // becomes an index into the new horsepower list for the current
                            // engine, emission, application and class.
                            horsePowerList = GearingProfile.GetHorsePowerList(gearingProfile.EngineType, applicationType, gearingClass, (EmissionType)gearingProfile.FullProfileList[QuestionId.Emission].EnglishValue);

                            old5_4HP = profile.EnglishValue;

                            int convertHP = Get5_5_HorsePowerIndex(horsePowerList, profile.EnglishValue);

                            profile.EnglishValue = convertHP;

                            UpgradeHP = convertHP;

                            //Update the horse power select none
                            profile.SelectionsText = horsePowerList;

                            gearingProfile.FullProfileList[QuestionId.EngineRating].SelectionsText = horsePowerList;
                        }

                        if (profile.QuestionId == (int)QuestionId.EngineTorque)
                        {
                            Profile TorqueProfile = gearingProfile.FullProfileList[QuestionId.EngineTorque];

                            horsePowerList = GearingProfile.GetHorsePowerList(gearingProfile.EngineType, applicationType, gearingClass, (EmissionType)gearingProfile.FullProfileList[QuestionId.Emission].EnglishValue);
                            //Update horsepower list first
                            if (TorqueProfile.SelectionsText[0].Contains('<') || TorqueProfile.SelectionsText[0].Contains('>'))
                            {
                                //Convert to the new selection list for hp
                                int convertHP = Get5_5_HorsePowerIndex(horsePowerList, 0);

                                gearingProfile.FullProfileList[QuestionId.EngineRating].EnglishValue = convertHP;
                                gearingProfile.FullProfileList[QuestionId.EngineRating].SelectionsText = horsePowerList;
                                gearingProfile.UpdateProfile((int)QuestionId.EngineRating, convertHP);

                                TorqueProfile = gearingProfile.FullProfileList[QuestionId.EngineTorque];
                            }

                            //Convert to the new selection list for torque
                            int convertTorque = Get5_5_TorqueIndex(gearingProfile, horsePowerList, old5_4HP, profile.EnglishValue, gearingProfile.EngineType, out newHorsePowerIndex);

                            profile.EnglishValue = convertTorque;

                            if (UpgradeHP != newHorsePowerIndex)
                            {
                                gearingProfile.FullProfileList[QuestionId.EngineRating].EnglishValue = newHorsePowerIndex;
                            }
                        }

                        // Every entry is pushed into the shared profile, and that profile's list
                        // then replaces oldSpec.Profile.
                        gearingProfile.UpdateProfile(profile.QuestionId, profile.EnglishValue);
                    }

                    //Update profile in old spec
                    oldSpec.Profile = gearingProfile.Profile;

                    return result;
                }
            }
            catch (Exception exp)
            {
                //The upgrade failed
                LoggingManager.Logger.Log(LoggingLevels.Error, "Upgrade 5.4 gearing spec caught an exception, exp =" + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // The message uses oldSpec's title, read inside the catch.
                msg = string.Format(GearingSpecManager.ResourceManager.GetString("Failed_Deserialize_GearingSpec"), oldSpec.SpecInfo.Title);
                return SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec;
            }

            return SpecManagerReturnCode.Success;
        }

        #endregion 5.2 To 5.3, 5.4, 5.5 Gearing Spec Upgrade

        #region Convert Weight and Horsepower and Torque from old version to new version

        /// <summary>
        /// Conver Weight from 5.2/5.3/5.4 to 5.5
        /// </summary>
        /// <param name="weightType"></param>
        /// <returns></returns>
        private int Get5_2And5_3Weight(string weightType)
        {
            // Maps a member name of the older weight-bin enum to a representative pound value.
            // Names not listed, including an empty string, give 45000. Two names both give 60000.
            int convertWeight = 00;

            switch (weightType)
            {
                case "WeightUnder10":
                    convertWeight = 6000;
                    break;
                case "Weight10To25":
                    convertWeight = 20000;
                    break;
                case "Weight10To30":
                    convertWeight = 28000;
                    break;
                case "WeightOver50000":
                    convertWeight = 65000;
                    break;
                case "Weight25To40":
                    convertWeight = 35000;
                    break;
                case "WeightUnder30":
                    convertWeight = 25000;
                    break;
                case "Weight30To40":
                    convertWeight = 37000;
                    break;
                case "Weight30To50":
                    convertWeight = 45000;
                    break;
                case "Weight40To50":
                    convertWeight = 47000;
                    break;
                case "Weight40To65":
                    convertWeight = 60000;
                    break;
                case "WeightOver50":
                    convertWeight = 55000;
                    break;
                case "Weight50To65":
                    convertWeight = 60000;
                    break;
                case "WeightOver65":
                    convertWeight = 70000;
                    break;
                case "Weight65To80":
                    convertWeight = 75000;
                    break;
                case "WeightOver80":
                    convertWeight = 85000;
                    break;
                case "Weight80To110":
                    convertWeight = 90000;
                    break;
                case "Weight110To140":
                    convertWeight = 120000;
                    break;
                case "WeightOver140":
                    convertWeight = 145000;
                    break;
                case "Weight50HITo66":
                    convertWeight = 63000;
                    break;
                default:
                    convertWeight = 45000;
                    break;
            }

            return convertWeight;
        }

        /// <summary>
        /// Convert Weight from 5.5 to 6.0
        /// </summary>
        /// <param name="weightType"></param>
        /// <returns></returns>
        private int Get5_5Weight(string weightType)
        {
            // Maps a member name of WeightType to a representative pound value, for example
            // "WeightOver80000" gives 81000. Names not listed give 45000.
            int convertWeight = 00;

            switch (weightType)
            {
                case "WeightUnder33000":
                    convertWeight = 30000;
                    break;
                case "Weight33001To50000":
                    convertWeight = 45000;
                    break;
                case "WeightUnder50001":
                    convertWeight = 45000;
                    break;
                case "WeightOver50000":
                    convertWeight = 65000;
                    break;
                case "WeightUnder65001":
                    convertWeight = 63000;
                    break;
                case "Weight65001To80000":
                    convertWeight = 75000;
                    break;
                case "WeightOver80000":
                    convertWeight = 81000;
                    break;
                case "WeightUnder66001":
                    convertWeight = 64000;
                    break;
                case "WeightOver66000":
                    convertWeight = 67000;
                    break;
                case "Weight65001To85000":
                    convertWeight = 75000;
                    break;
                case "Weight85001To110000":
                    convertWeight = 100000;
                    break;
                case "Weight110001To140000":
                    convertWeight = 120000;
                    break;
                case "WeightOver85000":
                    convertWeight = 95000;
                    break;
                case "WeightOver110000":
                    convertWeight = 120000;
                    break;
                case "WeightOver140000":
                    convertWeight = 150000;
                    break;
                default:
                    convertWeight = 45000;
                    break;
            }

            return convertWeight;
        }

        /// <summary>
        /// Convert horse power from 5.4 to 5.5 version
        /// </summary>
        /// <param name="new5_5HorsepPowerList"></param>
        /// <param name="old5_4Index"></param>
        /// <returns></returns>
        private int Get5_5_HorsePowerIndex(string[] new5_5HorsepPowerList, int old5_4Index)
        {
            // Band 0 finds the largest entry of 450 or less that is greater than the first entry's
            // value. If there is none, it keeps index 0. Any band other than 0 or 1 returns 0. An
            // empty list throws on the first read, and a non-numeric entry throws in
            // Convert.ToInt32.
            int closeHorsePowerIndex = 0;   //Returns closest horsepower index from current horsepower list
            int refHorsePower = 450;  //Reference Horsepower
            int targetHorsePower = Convert.ToInt32(new5_5HorsepPowerList[0]);   //Horsepower that tries to find in current horsepower list

            switch (old5_4Index)
            {
                case 0:       //User last selection falls under "less than equal to 450 hp"                          
                    for (int i = 0; i < new5_5HorsepPowerList.Length; i++)
                    {
                        int currentHorsePower = Convert.ToInt32(new5_5HorsepPowerList[i]);

                        if (currentHorsePower <= refHorsePower)
                        {
                            if (targetHorsePower < currentHorsePower)
                            {
                                targetHorsePower = currentHorsePower;

                                closeHorsePowerIndex = i;
                            }
                        }
                    }

                    break;

                // Takes the first entry above 450, then scans from there to the end for smaller
                // values that are still above 450. This yields the smallest value above 450.
                // With {400, 500, 475}, 500 is found at index 1, then 475 at index 2 is
                // smaller, so the result is 2.
                case 1:    //User last selection falls under "greater than 450 hp"

                    for (int i = 0; i < new5_5HorsepPowerList.Length; i++)
                    {
                        int currentHorsePower = Convert.ToInt32(new5_5HorsepPowerList[i]);

                        if (currentHorsePower > refHorsePower)
                        {
                            // On the first entry above 450, the search starts even though target
                            // was seeded from entry 0. The break after the inner scan ends the
                            // outer loop at that first qualifying entry.
                            if (i == 0 || targetHorsePower < currentHorsePower)
                            {
                                targetHorsePower = currentHorsePower;

                                closeHorsePowerIndex = i;

                                for (int j = i; j < new5_5HorsepPowerList.Length; j++)
                                {
                                    int currentHorsePower2 = Convert.ToInt32(new5_5HorsepPowerList[j]);

                                    if (targetHorsePower > currentHorsePower2 && currentHorsePower2 > refHorsePower)
                                    {
                                        targetHorsePower = currentHorsePower2;

                                        closeHorsePowerIndex = j;
                                    }
                                }

                                break;
                            }
                        }
                    }

                    break;
            }

            return closeHorsePowerIndex;
        }

        /// <summary>
        /// Convert Torque from 5.4 to 5.5
        /// </summary>
        /// <param name="oldHorsePowerIndex"></param>
        /// <param name="oldTorqueIndex"></param>
        /// <param name="newHorsePowerIndex"></param>
        /// <returns></returns>
        private int Get5_5_TorqueIndex(GearingProfile gearingProfile, string[] horsePowerList, int oldHorsePowerIndex, int oldTorqueIndex, EngineType engineType, out int newHorsePowerIndex)
        {
            // Finds the first torque that meets a band threshold, walking the horsepower list from
            // the end for band 0 and from the start otherwise. It returns that torque's index in
            // its own list. newHorsePowerIndex receives the position of the matching horsepower in
            // the full horsepowerList.
            string horsePower = string.Empty;
            int convertTorque = 0, currentTorque;

            newHorsePowerIndex = 0;

            List<string> newHorsePowerList = new List<string>();

            // Slot 0 holds the comparison operator and slot 1 the threshold as text. "<=" is the
            // default for band 0 of the second and third cases.
            var refTorque = new string[2] { "<=", null };   //Comparison operator and reference torque

            switch (engineType)
            {
                case EngineType.ISX15:
                case EngineType.ISX12:

                    // For the first case's two engine types, band 0 means below 1550 and band 1
                    // means 1550 or more. The other two cases use "<=" and ">" around 600 and 900.
                    refTorque[0] = "<";  //Torque is less than or greater than 1550 lb/ft
                    if (oldTorqueIndex == 1)
                    {
                        refTorque[0] = ">=";
                    }
                    currentTorque = 1550;
                    refTorque[1] = currentTorque.ToString();

                    break;

                case EngineType.ISB:

                    if (oldTorqueIndex == 1)  //Torque is greater than 600 lb/ft
                    {
                        refTorque[0] = ">";
                    }

                    currentTorque = 600;
                    refTorque[1] = currentTorque.ToString();

                    break;

                case EngineType.ISL:

                    if (oldTorqueIndex == 1)  //Torque is greater than 900 lb/ft
                    {
                        refTorque[0] = ">";
                    }

                    currentTorque = 900;
                    refTorque[1] = currentTorque.ToString();

                    break;
            }

            // Other engine types leave the threshold null. Convert.ToInt16 reads null as 0, so
            // only torques of 0 or less would match.
            newHorsePowerList = horsePowerList.ToList();

            // For the first case's two engine types, the list is cut to the old horsepower band,
            // 450 or less for band 0 and above 450 for band 1. currentTorque is reused here to
            // hold a horsepower value.
            if (engineType == EngineType.ISX15 || engineType == EngineType.ISX12)     //No need to take entire horsepower list, if it is ISX Legacy
            {
                newHorsePowerList = new List<string>();

                for (int index = 0; index < horsePowerList.Length; index++)
                {
                    currentTorque = Convert.ToInt16(horsePowerList[index]);

                    if ((oldHorsePowerIndex == 0 && currentTorque <= 450) || (oldHorsePowerIndex == 1 && currentTorque > 450))
                    {
                        newHorsePowerList.Add(horsePowerList[index]);
                    }
                }
            }

            int rangeCounter = 0;
            bool flag = false;

            // Band 0 searches from the highest position in the list downwards, and other bands
            // search upwards. Within each horsepower, the first torque meeting the threshold wins.
            if (oldHorsePowerIndex == 0)
            {
                for (int index = newHorsePowerList.Count - 1; index >= 0; index--)
                {
                    horsePower = newHorsePowerList[index];

                    string[] torqueList = GearingProfile.GetTorqueList(engineType, newHorsePowerList[index]);

                    for (int torqueIndex = 0; torqueIndex < torqueList.Length; torqueIndex++)
                    {
                        rangeCounter = Convert.ToInt16(torqueList[torqueIndex]);
                        currentTorque = Convert.ToInt16(refTorque[1]);

                        // Contains is used, so "<=" also passes the "<" test and ">=" the ">"
                        // test. The stricter test never accepts a value the intended operator
                        // rejects, so the intended comparison holds.
                        if ((refTorque[0].Contains("<=") && rangeCounter <= currentTorque) || (refTorque[0].Contains("<") && rangeCounter < currentTorque)
                            || (refTorque[0].Contains(">") && rangeCounter > currentTorque) || (refTorque[0].Contains(">=") && rangeCounter >= currentTorque))
                        {
                            convertTorque = torqueIndex;
                            newHorsePowerIndex = index;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int index = 0; index < newHorsePowerList.Count; index++)
                {
                    horsePower = newHorsePowerList[index];

                    string[] torqueList = GearingProfile.GetTorqueList(engineType, newHorsePowerList[index]);

                    for (int torqueIndex = 0; torqueIndex < torqueList.Length; torqueIndex++)
                    {
                        rangeCounter = Convert.ToInt16(torqueList[torqueIndex]);
                        currentTorque = Convert.ToInt16(refTorque[1]);

                        if ((refTorque[0].Contains("<=") && rangeCounter <= currentTorque) || (refTorque[0].Contains("<") && rangeCounter < currentTorque)
                            || (refTorque[0].Contains(">") && rangeCounter > currentTorque) || (refTorque[0].Contains(">=") && rangeCounter >= currentTorque))
                        {
                            convertTorque = torqueIndex;
                            newHorsePowerIndex = index;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
            }

            // The loop index referred to the possibly filtered list, so the position is looked up
            // again in the full list. With no match, horsePower is the last entry examined and the
            // torque index is 0. With an empty list, the result is -1.
            newHorsePowerIndex = Array.IndexOf(horsePowerList, horsePower);

            return convertTorque;
        }

        #endregion Convert Weight and Horsepower and Torque from old version to new version

        #region Old Spec Related

        /// <summary>
        /// Load profile data form old spec
        /// </summary>
        /// <param name="oldSpec"></param>
        /// <returns></returns>
        private List<Profile> LoadProfileData(GearingSpec oldSpec)
        {
            // Feeds each legacy answer into the shared profile as an English label and returns the
            // resulting profile list. It then fills two answers the old format could leave empty.
            // Any exception is logged and rethrown, and Get4_3Spec reports it as a failed upgrade.
            try
            {
                GearingProfile.CreateProfile();
                GearingProfile gearingProfile = GearingProfile.GetGearingProfile();
                string[] valueArray;
                string temp;

                foreach (OldProfile profile in oldSpec.m_ProfileAnswer.items)
                {
                    // Old values are '|'-separated. An empty first field means the question was
                    // unanswered and is skipped.
                    valueArray = profile.m_Value.Split('|');
                    if (valueArray[0] == "")
                        continue;

                    switch (profile.m_Name)
                    {
                        case "ENGINE_TYPE":
                            temp = GetEngineLabel(valueArray[0]);
                            gearingProfile.UpdateProfile((int)QuestionId.Engine, temp, ProfileUOM.English);
                            break;
                        case "APPLICATION_TYPE":
                            temp = GetApplicationLabel(valueArray[0]);
                            gearingProfile.UpdateProfile((int)QuestionId.ApplicationType, temp, ProfileUOM.English);
                            break;
                        case "GROSS_WEIGHT":
                            string weightRange = GetWeightLabel(valueArray[0]);
                            gearingProfile.UpdateProfile((int)QuestionId.VehicleWeight, weightRange, ProfileUOM.English);
                            break;
                        case "ENGINERATING_TORQUE":
                            gearingProfile.UpdateProfile((int)QuestionId.EngineTorque, valueArray[0], ProfileUOM.English);
                            break;
                        case "ENGINE_HORSEPOWER":
                            gearingProfile.UpdateProfile((int)QuestionId.EngineRating, valueArray[0], ProfileUOM.English);
                            break;
                        case "OFFROAD_PERCENTAGE":
                            // The percentage questions use the second field as a one-based
                            // selection index. For example, "x|2" takes the second selection text.
                            // A value without a second field throws.
                            temp = GetQuestionLabel(gearingProfile.FullProfileList[QuestionId.Offroad].SelectionsText, valueArray[1]);
                            gearingProfile.UpdateProfile((int)QuestionId.Offroad, temp, ProfileUOM.English);
                            break;
                        case "ONHIGHWAY_PERCENTAGE":
                            temp = GetQuestionLabel(gearingProfile.FullProfileList[QuestionId.Highway].SelectionsText, valueArray[1]);
                            gearingProfile.UpdateProfile((int)QuestionId.Highway, temp, ProfileUOM.English);
                            break;
                        case "INTENDED_CRUISESPEED":
                            gearingProfile.UpdateProfile((int)QuestionId.IntendedCruiseSpeed, valueArray[0], ProfileUOM.English);
                            break;
                        case "GAUGE":
                            gearingProfile.UpdateProfile((int)QuestionId.Gauge, valueArray[0], ProfileUOM.English);
                            break;
                    }
                }

                // For engines whose label lacks "ISC" and that have an unanswered model year
                // (value -1, empty label), the year is set to value 0 with a fixed label. An
                // engine answer missing from CurrentProfileList makes this lookup throw.
                if (gearingProfile.CurrentProfileList.ContainsKey(QuestionId.EngineModelYear) && !gearingProfile.CurrentProfileList[QuestionId.Engine].EnglishLabel.Contains("ISC")
                       && gearingProfile.CurrentProfileList[QuestionId.EngineModelYear].EnglishValue == -1
                       && gearingProfile.CurrentProfileList[QuestionId.EngineModelYear].EnglishLabel == string.Empty)
                {
                    gearingProfile.CurrentProfileList[QuestionId.EngineModelYear].EnglishValue = 0;
                    gearingProfile.CurrentProfileList[QuestionId.EngineModelYear].EnglishLabel = "EPA 2010";
                }
                // For engines whose label contains "ISL" with an unanswered torque, the torque is
                // set to value 1 with label ">= 900".
                if (gearingProfile.CurrentProfileList.ContainsKey(QuestionId.EngineTorque) && gearingProfile.CurrentProfileList[QuestionId.Engine].EnglishLabel.Contains("ISL") && gearingProfile.CurrentProfileList[QuestionId.EngineTorque].EnglishValue == -1
                      && gearingProfile.CurrentProfileList[QuestionId.EngineTorque].EnglishLabel == string.Empty)
                {
                    gearingProfile.CurrentProfileList[QuestionId.EngineTorque].EnglishValue = 1;
                    gearingProfile.CurrentProfileList[QuestionId.EngineTorque].EnglishLabel = ">= 900";

                }

                return gearingProfile.Profile;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Upgrade Gearing spec caught an excdeption, exp =" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        private string GetApplicationLabel(string name)
        {
            // Maps an old application name to the localized label of an ApplicationType member.
            // Two flatbed names share one label. Unknown names are returned unchanged and passed
            // to UpdateProfile as they are.
            switch (name)
            {
                case "B-Train Double":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.BuildingMaterialsLikeConcreteOrAsphaltMixer.ToString());
                case "Buld Hauler":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.Bulk.ToString());
                case "Dump Truck":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.DumpTruck.ToString());
                case "Fire Truck":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.FireTruck.ToString());
                case "Flatbed Truck":
                case "Midrange Flatbed Truck":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.OversizeOrOverweight.ToString()); //OTR
                case "Heavy Hauler":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.HeavyHaulerAgriculturalOilField.ToString());

                case "Line Haul Truckload":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.LineHaulTruckload.ToString());
                case "Less than Truckload":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.LessTruckload.ToString());
                case "Logger":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.Logger.ToString());

                case "Mixer":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.Mixer.ToString());
                case "Pickup and Delivery":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.Regional.ToString());

                case "Recreational Vehicle":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.Recreational.ToString());
                case "Refuse":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString());

                case "School Bus":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.SchoolBus.ToString());
                case "Step Van":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.StepVanUtility.ToString());

                case "Transit Bus":
                    return ProfileManager.ResourceManager.GetString(ApplicationType.TransitBus.ToString());
                default:
                    return name;
            }
        }

        private string GetQuestionLabel(string[] ids, string index)
        {
            // This is a one-based to zero-based lookup. For example, "3" returns ids[2]. An index
            // of 0, a negative index or one past the end returns an empty string. Non-numeric text
            // makes int.Parse throw.
            int i = int.Parse(index) - 1; // Zero based index
            for (int j = 0; j < ids.Length; j++)
            {
                if (j == i)
                    return ids[j];
            }
            return "";
        }

        private string GetEngineLabel(string name)
        {
            // Maps an old engine name to the localized label of an EngineType member. Unknown
            // names are returned unchanged.
            switch (name)
            {
                case "ISX15":
                    return ProfileManager.ResourceManager.GetString(EngineType.ISX15.ToString());
                case "ISX12":
                    return ProfileManager.ResourceManager.GetString(EngineType.ISX12.ToString());
                case "ISB2010":
                    return ProfileManager.ResourceManager.GetString(EngineType.ISB.ToString());
                case "ISL2010":
                    return ProfileManager.ResourceManager.GetString(EngineType.ISL.ToString());
                case "ISC2010":
                    return ProfileManager.ResourceManager.GetString(EngineType.ISC.ToString());
                case "ISLG":
                    return ProfileManager.ResourceManager.GetString(EngineType.ISLG.ToString());
                default:
                    return name;
            }
        }

        private string GetWeightLabel(string weightRange)
        {
            // Maps an old range label to the resource text of a newer weight bin. Two ranges share
            // the Weight10To30 text. Only exact matches count, spacing included, and anything else
            // returns an empty string.
            string weight = string.Empty;
            switch (weightRange)
            {

                case "Under 10,000":
                    weight = ProfileManager.ResourceManager.GetString("WeightUnder30");
                    break;
                case "10,001-20,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight10To30");
                    break;
                case "20,001 - 30,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight10To30");
                    break;
                case "30,001 - 40,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight30To40");
                    break;
                case "40,001 - 50,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight40To50");
                    break;
                case "50,001 - 65,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight50To65");
                    break;
                case "65,001 - 85,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight65To80");
                    break;
                case "85,001 - 110,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight80To110");
                    break;
                case "110,001 - 140,000":
                    weight = ProfileManager.ResourceManager.GetString("Weight110To140");
                    break;
                case "Over 140,000":
                    weight = ProfileManager.ResourceManager.GetString("WeightOver140");
                    break;
            }

            return weight;
        }

        /// <summary>
        /// Load calculation data from old spec
        /// </summary>
        /// <param name="oldSpec"></param>
        /// <param name="calData"></param>
        /// <returns></returns>
        private SpecManagerReturnCode LoadCalculationData(GearingSpec oldSpec, out CalculationAnswerStructure calData, out string msg)
        {
            // The shared calculator collects the old numeric and equipment entries, and its
            // CalculationData becomes calData. calData is set only on success, so after a failure
            // it is null and msg holds the resource message.
            VehicleGearing.GearingCalculator.CreateGearingCalculator();
            VehicleGearing.GearingCalculator calculator = VehicleGearing.GearingCalculator.Calculator;
            calData = null;
            msg = string.Empty;

            try
            {
                // The numeric entries are parsed with double.Parse under the current culture. Text
                // that does not parse ends in the catch as a failure code.
                foreach (Entries entries in oldSpec.m_CalculationData.items)
                {
                    switch (entries.m_Name)
                    {
                        case "IN_GROSSWEIGHT":
                            {
                                calculator.CalculationData.Weight = double.Parse(entries.m_Value);
                                break;
                            }
                        case "IN_INTENDEDSPEED":
                            {
                                calculator.CalculationData.Speed = double.Parse(entries.m_Value);
                                break;
                            }
                        case "IN_TOPGEARRATIO":
                            {
                                calculator.CalculationData.TopGearRatio = Double.Parse(entries.m_Value);
                                break;
                            }
                        case "IN_GEARDOWNRATIO":
                            {
                                calculator.CalculationData.GearDownRatio = Double.Parse(entries.m_Value);
                                break;
                            }
                        case "IN_TIRESIZE":
                            {
                                calculator.CalculationData.TireSize = double.Parse(entries.m_Value);
                                break;
                            }
                        case "IN_AXLERATIO":
                            {
                                calculator.CalculationData.AxleRatio = double.Parse(entries.m_Value);
                                break;
                            }
                    }
                }

                foreach (Selection selection in oldSpec.m_EquipmentData.items)
                {
                    // Equipment entries need a comma. Fields are read by position: transmission
                    // uses 0, 1 and 4, tire uses 0, 1 and 3, and axle uses 0, 1 and 2. An entry
                    // with too few fields throws and becomes a failure code.
                    if (selection.m_Value == "" || !selection.m_Value.Contains(","))
                        continue;

                    string[] arrValues = selection.m_Value.Split(',');
                    switch (selection.m_Name)
                    {
                        case "TRANS_MODEL":
                            {
                                calculator.CalculationData.TransmissionManufacturer = arrValues[0];
                                calculator.CalculationData.TransmissionModelType = arrValues[1];
                                calculator.CalculationData.NumberOfGear = arrValues[4];
                                break;
                            }
                        case "TIRE_MODEL":
                            {
                                calculator.CalculationData.TireManufacturer = arrValues[0];
                                calculator.CalculationData.TireModelType = arrValues[1];
                                calculator.CalculationData.WheelSize = arrValues[3];
                                break;
                            }
                        case "AXLE_MODEL":
                            {
                                calculator.CalculationData.AxleManufacturer = arrValues[0];
                                calculator.CalculationData.AxleModelType = arrValues[1];
                                calculator.CalculationData.AxleRating = arrValues[2];
                                break;
                            }
                    }
                }

                // Update weight radio button based on weight value(5.2 didn't support this, so we need to compute this)
                GearingProfile profile = GearingProfile.GetGearingProfile();
                // The weight answer's label is derived from the numeric weight by finding the bin
                // that contains it.
                Profile weightProfile = profile.FullProfileList[QuestionId.VehicleWeight];

                //Half ton increment. Becuz its less than 30000 bin
                bool foundRange = false;
                double minValue = 0;
                double maxValue = 0;

                if (calculator.CalculationData.Weight > 0)
                {
                    // The weight is round-tripped through text into an int, so a fractional weight
                    // such as 45000.5 fails to parse and the upgrade fails.
                    int weight = int.Parse(calculator.CalculationData.Weight.ToString());

                    for (int i = 0; i < weightProfile.SelectionIds.Length; i++)
                    {
                        // GetMinMax fills the bounds from each selection's text. The test is
                        // strict on both ends, so a weight equal to a bound is not placed in that
                        // bin.
                        VehicleGearing.GearingCalculator.GetMinMax(null, weightProfile.SelectionsText[i], ref minValue, ref maxValue);
                        if ((weight > minValue) && (weight < maxValue))
                        {
                            profile.FullProfileList[QuestionId.VehicleWeight].EnglishLabel = weightProfile.SelectionsText[i];
                            foundRange = true;
                            break;
                        }
                    }
                    if (foundRange == false)
                    {
                        // With no bin found, four engine types whose weight exceeds the last bin's
                        // maximum take the last bin. Every other case leaves the label unchanged.
                        if (((profile.EngineType == EngineType.ISL) || (profile.EngineType == EngineType.ISLG)
                            || (profile.EngineType == EngineType.ISC) || (profile.EngineType == EngineType.ISB))
                           && weight > maxValue)
                        {
                            //'It exceded the ISL bin, so set to the last of the selected bins
                            profile.FullProfileList[QuestionId.VehicleWeight].EnglishLabel = weightProfile.SelectionsText[weightProfile.SelectionsText.Length - 1];
                        }
                    }
                }

                calData = calculator.CalculationData;
            }
            catch (Exception exp)
            {
                msg = SpecManager.ResourceFile.GetString("Upgrade_GearingSpec_Failed");
                // The log names the old spec's title, and the failure is returned as a code rather
                // than rethrown.
                LoggingManager.Logger.Log(LoggingLevels.Error, "Load calculation data from a 4.3 Gearing spec (" + oldSpec.m_Title + ") caught an excdeption, exp =" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec;
            }

            return SpecManagerReturnCode.Success;
        }

        #endregion Old Spec Related
    }
}
