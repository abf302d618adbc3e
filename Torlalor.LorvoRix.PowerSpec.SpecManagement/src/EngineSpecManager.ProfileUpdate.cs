/*
 * Part of EngineSpecManager that turns stored engine profiles and spec files into populated
 * FeatureSpec objects. ConvertOlderEngineSpec rewrites older profiles. It sets flags from
 * combinations of answers in one pass, maps the list into the three- or four-question layout built
 * by ConvertOldSpecTo6_0, and then sets delivery, emission and engine class from those flags.
 * UpdateProfileDataFromTemplate loads an answer list into the engine profile and links it to the
 * spec. LoadParameterData then filters the template's parameters against that profile, the
 * emission rules and the defaults, and merges in values already stored in the spec.
 * GetSpecTemplateForReport builds a template-only spec through the same template and default
 * helpers, and new template parameters found while loading are collected into static state read
 * through NewParameters and GetNewParameterList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Data.SqlServerCe;

using MultilingualFramework;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
	public partial class EngineSpecManager : ISpecManager, System.ComponentModel.INotifyPropertyChanged
	{
		#region "Common"
		#region "Public properties"
		/// <summary>
		/// Static list shared by every instance. LoadParameterData appends to it each time a load
		/// finds template parameters missing from the spec, so entries accumulate until a caller
		/// replaces the list.
		/// </summary>
		public static List<NewParameterStructure> NewParameters
		{
			get
            {
				return m_Newparameter;
            }
			set
            {
				m_Newparameter = value;
            }
		}
		#endregion "Public properties"
		#endregion
		/// <summary>
		/// Builds the reduced question list: delivery, hardware product, emission unless
		/// isGasEngine, and required application. Each slot takes the old answer to the same
		/// question when one exists, and if several old entries match, the last one wins. A slot
		/// with no old answer keeps the entry taken from engineProfile.FullProfileList, and its
		/// value is reset to 0.
		/// </summary>
		private List<Profile> ConvertOldSpecTo6_0(List<Profile> oldProfile, EngineProfile engineProfile, bool isGasEngine)
		{
			bool setOld = false;
			List<Profile> tmpProfile = new List<Profile>();
			tmpProfile.Add(engineProfile.FullProfileList[QuestionId.SPEC_FOR_DELIVERY]);
			tmpProfile.Add(engineProfile.FullProfileList[QuestionId.SPEC_HARDWARE_PRODUCT]);
			if (!isGasEngine)
				tmpProfile.Add(engineProfile.FullProfileList[QuestionId.SPEC_FOR_EMISSION]);
			tmpProfile.Add(engineProfile.FullProfileList[QuestionId.REQUIRED_APPLICATION]);
			for (int i = 0; i < tmpProfile.Count; ++i)
			{
				for (int j = 0; j < oldProfile.Count; ++j)
				{
					if (tmpProfile[i].QuestionId == oldProfile[j].QuestionId)
					{
						tmpProfile[i] = oldProfile[j];
						setOld = true;
					}
				}
				// No old answer was found, so the slot still references the FullProfileList
				// object, and zeroing it changes the engine profile as well.
				if (setOld == false)
				{
					if (tmpProfile[i].QuestionId != (int)QuestionId.SINGLE_FAMILY_NAME)
						tmpProfile[i].EnglishValue = 0;
				}
				// Reset for the next slot; otherwise one match would keep every later unmatched
				// slot from being zeroed.
				setOld = false;
			}
			return tmpProfile;
		}
		/// <summary>
		/// Rewrites an older profile in three stages. A first pass over the old answers sets flags
		/// and patches some values in place. The list is then replaced by ConvertOldSpecTo6_0's
		/// layout, and a second pass plus the final block set delivery, emission and featureSpec's
		/// engine class from the flags. Both ref arguments change for the caller. Flags are set in
		/// list order, so a question read earlier can affect how a later one is handled.
		/// </summary>
		private void ConvertOlderEngineSpec(ref List<Profile> profile, ref FeatureSpec featureSpec, EngineProfile engineProfile)
		{
			// Only read in the ENGINE_CONTROL case, which requires governor_10L, so it is always a
			// valid index there.
			int locationOfGovernor = -1;//Initlize it to invalid value, according to if the governor type is 10L/15L, change the value to the real location
			bool governor_10L = false;
			bool isDualFuel6_0 = false;
			bool isSingleFuel6_4 = false;
			bool governor_15L = false;
			bool isStandByPower = false;
			bool isElec40 = false;
			bool isMisc20 = false;
			bool isEngineControlHigher = false;
			bool isGasEngine = false;
			bool missing21 = false;
			// Index of the item being visited, kept in step with the foreach so the delivery entry
			// can be written back by position.
			int loc = 0;
			foreach (Profile item in profile)
			{
				switch ((QuestionId)item.QuestionId)
				{
					// Value 0 sets a governor flag and remembers where this entry is. Values 8, 11
					// and 26 mark a gas engine, which later drops the emission question from the
					// converted list.
					case QuestionId.SPEC_FOR_DELIVERY:
						if (item.EnglishValue == 0)
						{
							governor_10L = true;
							locationOfGovernor = loc;
						}
						else if (item.EnglishValue == 1)
						{
							isEngineControlHigher = true;
						}
						else if (item.EnglishValue == 8 || item.EnglishValue == 11 || item.EnglishValue == 26)
						{
							isGasEngine = true;
						}
						break;
					case QuestionId.STANDBY_POWER_REDUCTION:
						if (item.EnglishValue == 1)
						{
							isMisc20 = true;
						}
						break;
					case QuestionId.PROCESSOR1_TYPE:
						if (item.EnglishValue == 0)
						{
							governor_15L = true;
						}
						break;
					case QuestionId.MEMORY_TYPE:
						if (item.EnglishValue == 0)
						{
							isStandByPower = true;
						}
						break;
					// Acts only if the delivery, PROCESSOR1_TYPE and MEMORY_TYPE answers earlier
					// in the list all read 0. Example: those three are 0 and this answer is 1, so
					// the delivery entry becomes 5 and the spec is treated as dual fuel; an answer
					// of 0 gives 6 and single fuel.
					case QuestionId.ENGINE_CONTROL:
						if (governor_10L && governor_15L && isStandByPower)
						{
							if (item.EnglishValue == 0)
							{
								profile[locationOfGovernor].EnglishValue = 6;
								isSingleFuel6_4 = true;
							}
							else
							{
								profile[locationOfGovernor].EnglishValue = 5;
								isDualFuel6_0 = true;
							}
						}
						break;
					case QuestionId.ENABLING_ENGINE_OPTION:
						if (item.EnglishValue == 0)
						{
							isElec40 = true;
						}
						break;
					case QuestionId.PROCESSOR2_TYPE:
						// Needs the same three flags plus an earlier ENABLING_ENGINE_OPTION of 0.
						// A non-zero answer is forced to 0 and remembered, so that
						// REQUIRED_APPLICATION can keep value 3.
						if (governor_10L && governor_15L && isStandByPower && isElec40 && item.EnglishValue != 0)
						{
							item.EnglishValue = 0;
							missing21 = true;
						}
						break;
					// Value 3 survives only if the standby reduction answer was 1 or
					// PROCESSOR2_TYPE was forced above; otherwise it becomes 0. Values 2 and 4
					// both become 2. Example: 3 with neither flag set becomes 0.
					case QuestionId.REQUIRED_APPLICATION:
						if (item.EnglishValue == 3)
						{
							if (isMisc20 || missing21)
							{
								item.EnglishValue = 3;
							}
							else
							{
								item.EnglishValue = 0;
							}
						}
						else if (item.EnglishValue == 2 || item.EnglishValue == 4)
						{
							item.EnglishValue = 2;
						}
						break;
				}
				loc++;
			}
			//converting exisiting profile to DM6.0 profile
			profile = ConvertOldSpecTo6_0(profile, engineProfile, isGasEngine);
			foreach (Profile item in profile)
			{
				switch ((QuestionId)item.QuestionId)
				{
					// Delivery becomes 31 for dual fuel or 30 for single fuel, but only when the
					// standby reduction answer was also 1. Otherwise the value carried from the
					// old list, or 0 if there was none, stays.
					case QuestionId.SPEC_FOR_DELIVERY:
						if (isDualFuel6_0 && governor_15L && isStandByPower && isMisc20)
						{
							item.EnglishValue = 31;
						}
						else if (isSingleFuel6_4 && governor_15L && isStandByPower && isMisc20)
						{
							item.EnglishValue = 30;
						}
						break;
					// Present only for non-gas engines. An ENABLING_ENGINE_OPTION of 0 gives 8 and
					// anything else gives 9, but an old delivery answer of 1 overrides both with
					// 10.
					case QuestionId.SPEC_FOR_EMISSION:
						if (isElec40)
						{
							item.EnglishValue = 8;
						}
						else
						{
							item.EnglishValue = 9;
						}
						if (isEngineControlHigher == true)
						{
							item.EnglishValue = 10;
						}
						break;
				}
			}
			// Engine class follows the fuel flag set in the ENGINE_CONTROL case, using the ECYCLE
			// variant when ENABLING_ENGINE_OPTION was 0. With neither flag set, the class in
			// featureSpec is left as it was.
			if (isDualFuel6_0)
			{
				if (isElec40)
				{
					featureSpec.SpecInfo.EngineId = EngineClass.QST30_C27_DUAL_FUEL_ECYCLE;
				}
				else
				{
					featureSpec.SpecInfo.EngineId = EngineClass.QST30_C27_DUAL_FUEL;
				}
			}
			if (isSingleFuel6_4)
			{
				if (isElec40)
				{
					featureSpec.SpecInfo.EngineId = EngineClass.QST30_C27_SINGLE_FUEL_ECYCLE;
					return;
				}
				featureSpec.SpecInfo.EngineId = EngineClass.QST30_C27_SINGLE_FUEL;
			}
		}
		
		/// <summary>
		/// Builds a spec that holds only the template's parameters and the engine default values
		/// for the given profile, with no stored spec values merged in. The engine class comes from
		/// the profile database and is refined by GetSpecEngineClass before the template is chosen.
		/// Any exception is logged and null is returned, since tmpFeature is assigned only by the
		/// last call in the try block.
		/// </summary>
		public FeatureSpec GetSpecTemplateForReport(EngineProfile engineProfile, string productId)
		{
			Dictionary<string, TemplateStructure> templateSupportingInfo = new Dictionary<string, TemplateStructure>();
			Dictionary<string, double> defaultValueWithTemplate;
			bool deliveryCountrySet = false;
			bool isDualFuel6_0 = false;
			bool emission_2017 = true;//set assumed emission is newer emission 
			// Set on the instance before it is passed to GetEngineDefaultValues below; it stays
			// true after this call returns.
			m_DEESpec = true;
			FeatureSpec featureSpec = new FeatureSpec();
			FeatureSpec tmpFeature = null;
			featureSpec.SpecInfo = new SpecInformation();
			try
			{
				// For 2013 change reports, the design and emission labels are replaced with
				// localized text. This also makes the torque-control check below match.
				if (engineProfile.IsChangeReportFor_2013 == true)
				{
					engineProfile.FullProfileList[QuestionId.DESIGN_OR_FEATURE].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.TCI.ToString());
					engineProfile.FullProfileList[QuestionId.SPEC_FOR_EMISSION].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA_2013.ToString());
				}

				featureSpec.SpecInfo.EngineId = ProfileManager.ProfileDatabase.GetEngineClass(productId, engineProfile);
				featureSpec.SpecCurrentUnit = FeatureSpecUOM.English;
				// Metric units are used only when a product id is given and EcmManager's device
				// info reports EcmId 22616; every other case keeps English units.
				if (productId != string.Empty)
				{
					if (EcmManager.Instance.DeviceInfo.EcmId == 22616)
					{
						featureSpec.SpecCurrentUnit = FeatureSpecUOM.Metric;
					}
				}
				featureSpec.Profile = engineProfile.Profile;
				if (EcmManager.Instance.IsSmartAdvantageCal())
				{
					isDualFuel6_0 = true;
				}
				else
				{
					isDualFuel6_0 = false;
				}
				bool isTorqueControl = false;
				if (engineProfile.FullProfileList[QuestionId.DESIGN_OR_FEATURE].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + Selection.TCI.ToString()))
				{
					isTorqueControl = true;
				}
				bool isDualEcm = false;
				// Compared with the same localized text as the design check above.
				if (engineProfile.FullProfileList[QuestionId.FEATURES_AVAILABLE].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + Selection.TCI.ToString()))
				{
					isDualEcm = true;
				}
				featureSpec.SpecInfo.EngineId = GetSpecEngineClass(featureSpec.SpecInfo.EngineId, productId);
				string templateTitle = GetSpecTemplate(featureSpec.SpecInfo.EngineId, productId);
				Dictionary<SystemName, AdeptMatrix> adeptMatrixData = null;
				bool trueVal = true;
				// Only EPA 2020 profiles load the matrix and ask ShouldExcludeParameter2021 about
				// the overspeed threshold. Otherwise trueVal stays true and adeptMatrixData is
				// passed on as null.
				var e2020 = ((EmissionType)engineProfile.FullProfileList[QuestionId.SPEC_FOR_EMISSION].EnglishValue);
				if (e2020 == EmissionType.EPA_2020)
				{
					adeptMatrixData = GetAdeptMatrixData();
					trueVal = ShouldExcludeParameter2021(engineProfile, adeptMatrixData, SystemName.CON_FUEL_SEC_OVERSPEED_THRESH);
				}

				Dictionary<QuestionId, Profile> profileDict = new Dictionary<QuestionId, Profile>();
				foreach (Profile item in engineProfile.Profile)
				{
					// Add throws on a repeated question id; the catch block handles it, and the
					// method returns null.
					profileDict.Add((QuestionId)item.QuestionId, item);
				}
				templateSupportingInfo = GetParametersForTemplate(templateTitle, false, trueVal, e2020, profileDict, false);
				defaultValueWithTemplate = GetEngineDefaultValues(featureSpec, engineProfile.EngineType, m_DEESpec);
				tmpFeature = AddTemplateParametersAndDefaultValuesToSpec(defaultValueWithTemplate, 
																		 templateSupportingInfo, 
																		 featureSpec, 
																		 isTorqueControl, 
																		 adeptMatrixData, 
																		 isDualFuel6_0, 
																		 deliveryCountrySet, 
																		 isDualEcm, 
																		 emission_2017,
																		 false);
			}
			catch (Exception ex)
			{
				LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LEVEL_ERROR, "GetSpecTemplateForReportc(EngineProfile engineProfile, string productId) got exception:" + ex.Message + ex.StackTrace);
			}
			// Null whenever the try block failed before its last assignment.
			return tmpFeature;
		}
		#region "Update Engine Objects"
		#region "Get Engine Profile from Flash"
		/// <summary>
		/// This API will update the profile in spec with the generated profile 
		/// </summary>
		/// <returns></returns>
		internal EngineProfile UpdateProfileDataFromTemplate(List<Profile> profile, ref FeatureSpec featureSpec)
		{
			// Recreates the engine profile and fills it from the profile database before any of
			// the given answers are applied.
			EngineProfile.CreateProfile(ProfileType.ENGINE);
			EngineProfile engineProfile = EngineProfile.GetEngineProfile();
			engineProfile.Profile = ProfileManager.ProfileDatabase.InitProfile(ProfileType.ENGINE, ref engineProfile);
			// More than five answers, or exactly five for QSK45_G3_C30_SPECIAL, go to
			// SetEngineProfile as a whole. Shorter lists are copied answer by answer below and
			// mark the profile as coming from a direct engine edit.
			if (profile.Count > 5)
			{
				engineProfile.SetEngineProfile(profile);
			}
			else if (profile.Count == 5 && featureSpec.SpecInfo.EngineId == EngineClass.QSK45_G3_C30_SPECIAL)
			{
                engineProfile.SetEngineProfile(profile);
            }
			else
			{
				List<Profile> tmpProfile = new List<Profile>();
				foreach (Profile item in profile)
				{
					// A PROCESSOR2_TYPE answer of -1 is left out of both the full list and the
					// resulting profile.
					if (item.QuestionId == (int)QuestionId.PROCESSOR2_TYPE && item.EnglishValue == -1)
					{
						continue;
					}
					else
					{
						engineProfile.FullProfileList[(QuestionId)item.QuestionId].EnglishValue = item.EnglishValue;
						// The stored answer holds no selection texts; the label comes from the profile's question.
						engineProfile.FullProfileList[(QuestionId)item.QuestionId].EnglishLabel = EngineProfile.FindLabel(engineProfile.FullProfileList[(QuestionId)item.QuestionId], item.EnglishValue, default(ProfileUOM));
						// Label and question text are also written onto the caller's Profile
						// objects, which are the same objects that end up in tmpProfile.
						item.EnglishLabel = engineProfile.FullProfileList[(QuestionId)item.QuestionId].EnglishLabel;
						item.QuestionText = engineProfile.FullProfileList[(QuestionId)item.QuestionId].QuestionText;
						tmpProfile.Add(item);
					}
				}
				engineProfile.IsFromDirectEngineEdit = true;
				engineProfile.Profile = tmpProfile;
			}
			if (profile.Count <= 2)
			{
				engineProfile.IsFromDirectEngineEdit = true;
			}
			// The spec shares the profile list with the engine profile, so later edits through
			// either are seen by both.
			featureSpec.Profile = engineProfile.Profile;
			// For an EPA 2020 X15 Efficiency profile whose PROCESSOR2_TYPE label contains "EX",
			// the profile is returned without deriving EngineType from the delivery label.
			if (engineProfile.FullProfileList[QuestionId.SPEC_FOR_EMISSION].EnglishLabel == "EPA 2020" &&
			   engineProfile.FullProfileList[QuestionId.SPEC_FOR_DELIVERY].EnglishLabel == "X15 Efficiency" &&
			   engineProfile.FullProfileList[QuestionId.PROCESSOR2_TYPE].EnglishLabel.Contains("EX"))
			{
				return engineProfile;
			}

			engineProfile.EngineType = EngineProfile.GetEngineType(engineProfile.FullProfileList[QuestionId.SPEC_FOR_DELIVERY].EnglishLabel);
			return engineProfile;
		}

		#endregion
		#region "Update spec with the template data"
		/// <summary>
		/// Produces the spec's parameter list in two phases. First, a template entry is kept only
		/// if it has a default other than -9999 (or is a password entry) and passes the EPA 2020,
		/// UI type, profile answer and engine stroke filters; kept entries go to BaseParameters in
		/// key order. Then each kept entry is matched by system name id to the stored parameters:
		/// matched ones take the stored value and transfer flags, and unmatched ones are reported
		/// as new. Returns featureSpec, or null if the second phase throws.
		/// </summary>
		internal FeatureSpec LoadParameterData(List<TemplateStructure> parameters,
											   SpecInformation specInfo,
											   ref FeatureSpec featureSpec,
											   Dictionary<string, TemplateStructure> templateSupportingInfo,
											   Dictionary<string, double> defaultValueWithTemplate,
											   EngineProfile engProfile,
											   bool isCreator)
		{
			Dictionary<string, TemplateStructure> UiCollections = new Dictionary<string, TemplateStructure>();
			Dictionary<QuestionId, Profile> tmpProfile = new Dictionary<QuestionId, Profile>();
			Dictionary<string, bool> additionalParameter = new Dictionary<string, bool>();
			List<TemplateStructure> BaseParameters = new List<TemplateStructure>();
			List<TemplateStructure> tempUIBasedOnEngine = new List<TemplateStructure>();
			featureSpec.Parameters = new List<TemplateStructure>();
			// Static field, replaced on every call; GetNewParameterList returns whichever
			// structure the latest call built.
			m_NewParameterStructure = new NewParameterStructure(); //based on emission and applicaiton getting any new parameter
			int paraCount = parameters.Count;
			TemplateStructure temp;
			TemplateStructure UiTemp;
			bool bDEEEnabled = false;
			bool bStandbyOption = false;
			double val = 0;
			EngineType trEngineType;
			EmissionType EmissionType;
			Dictionary<SystemName, AdeptMatrix> adeptMatrixData;
			foreach (Profile p in engProfile.Profile)
			{
				// Outside the try block, so a repeated question id here throws to the caller
				// instead of returning null.
				tmpProfile.Add((QuestionId)p.QuestionId, p);
			}
			// Both lookups need delivery and emission answers in the profile; a missing one throws
			// KeyNotFoundException to the caller.
			trEngineType = EngineProfile.GetEngineType(tmpProfile[QuestionId.SPEC_FOR_DELIVERY].EnglishLabel);
			EmissionType = (EmissionType)tmpProfile[QuestionId.SPEC_FOR_EMISSION].EnglishValue;

			//Getting adept matrix data
			adeptMatrixData = GetAdeptMatrixData();
			//end
			foreach (var item in templateSupportingInfo.Keys)
			{
				//Filling the parameter, default values and additional info to a UI structure
				if (defaultValueWithTemplate.ContainsKey(item) || item.Contains("Password") ||
					templateSupportingInfo[item].EcmSystemName == SystemName.Presentation_MasterPassword ||
					templateSupportingInfo[item].EcmSystemName == SystemName.Presentation_ResetPassword ||
					templateSupportingInfo[item].EcmSystemName == SystemName.Presentation_ConfirmPassword)
				{
					UiTemp = new TemplateStructure();//set the temp data to UI structure
					// The key comes from the same dictionary, so the lookup succeeds, and the new
					// object assigned above is discarded.
					templateSupportingInfo.TryGetValue(item, out UiTemp);
					val = 0.00;//initailze value object for get the default value
					// With no default, TryGetValue sets val to 0, so a password entry without a
					// default passes the -9999 check below.
					if (defaultValueWithTemplate.TryGetValue(item, out val))
					{
						UiTemp.Value = val;
					}
					 
					// A default of -9999 marks a parameter to leave out. Example: a default of
					// -9999.0 truncates to -9999 and the entry is skipped, while 0 or 1500 is
					// kept.
					if ((int)val != Convert.ToInt32("-9999"))
					{
						// Non-EPA 2020 profiles and direct engine edits keep every entry.
						// Otherwise an entry is kept only when ShouldExcludeParameter2021 returns
						// false for its system name.
						if (EmissionType != EmissionType.EPA_2020 ||
							engProfile.IsFromDirectEngineEdit ||
						   (!engProfile.IsFromDirectEngineEdit &&
						   !ShouldExcludeParameter2021(engProfile, adeptMatrixData, UiTemp.EcmSystemName)))
						{

							// Presentation features are dropped, except the three password
							// entries.
							if (UiTemp.UiType != UiTypes.Presentation_Feature ||
								UiTemp.SystemNameId == (int)SystemName.Presentation_MasterPassword ||
								UiTemp.SystemNameId == (int)SystemName.Presentation_ResetPassword ||
								UiTemp.SystemNameId == (int)SystemName.Presentation_ConfirmPassword)
							{
                                //This section is to make Service Meter Base Real tiime as read only 
                                if ((int)UiTemp.EcmSystemName == (int)SystemName.BASE_HOUR_CALC)
                                {
                                    UiTemp.ReadOnly = true;
                                }		//End							
                                if ((int)UiTemp.EcmSystemName == (int)SystemName.REAL_TIMECALC)
                                {
                                    UiTemp.ReadOnly = true;
                                }		//End							

								//to check engine profile's design to get governor parameter is installed
								if (!tmpProfile.ContainsKey(QuestionId.FEATURES_AVAILABLE) ||
									!(tmpProfile[QuestionId.FEATURES_AVAILABLE].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_No")) ||
									((int)UiTemp.EcmSystemName != (int)SystemName.BASE_CYLINDER_MODE &&
									(int)UiTemp.EcmSystemName != (int)SystemName.STANDBY_SPEED_LIMIT &&
									(int)UiTemp.EcmSystemName != (int)SystemName.STANDBY_SPEED_TRIM))
								{
									// A localized "No" for DESIGN_OR_FEATURE drops the speed
									// adjust, ramp, droop, remote setpoint, idle and overspeed
									// entries listed here.
									if (!tmpProfile.ContainsKey(QuestionId.DESIGN_OR_FEATURE) ||
										!tmpProfile.ContainsKey(QuestionId.DESIGN_OR_FEATURE) ||
										!(tmpProfile[QuestionId.DESIGN_OR_FEATURE].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_No")) ||

										((int)UiTemp.EcmSystemName != (int)SystemName.SPEED_ADJUST_HOLD &&
										(int)UiTemp.EcmSystemName != (int)SystemName.RAMP_UP &&
										(int)UiTemp.EcmSystemName != (int)SystemName.SPEED_ADJUST_SWITCH &&
										(int)UiTemp.EcmSystemName != (int)SystemName.SPEED_TRIM_MIN &&
										(int)UiTemp.EcmSystemName != (int)SystemName.RAMP_DN &&
										(int)UiTemp.EcmSystemName != (int)SystemName.DROOP_ADJUST &&
										(int)UiTemp.EcmSystemName != (int)SystemName.STEP_SIZE &&
										(int)UiTemp.EcmSystemName != (int)SystemName.BASE_CYLINDER_MODE &&
										(int)UiTemp.EcmSystemName != (int)SystemName.STANDBY_SPEED_TRIM &&
										(int)UiTemp.EcmSystemName != (int)SystemName.STANDBY_SPEED_LIMIT &&
										(int)UiTemp.EcmSystemName != (int)SystemName.REMOTE_SETPOINT_1 &&
										(int)UiTemp.EcmSystemName != (int)SystemName.REMOTE_SETPOINT_2 &&
										(int)UiTemp.EcmSystemName != (int)SystemName.SPEED_LOW_IDLE_REMOTE_ACTIVATE &&
										(int)UiTemp.EcmSystemName != (int)SystemName.SPEED_NORMAL_HIGH_IDLE_RANGE &&
										(int)UiTemp.EcmSystemName != (int)SystemName.CON_FUEL_SEC_OVERSPEED_THRESH &&
										(int)UiTemp.EcmSystemName != (int)SystemName.REMOTE_SETPOINT_3 &&
										(int)UiTemp.EcmSystemName != (int)SystemName.REMOTE_SETPOINT_4 &&
										(int)UiTemp.EcmSystemName != (int)SystemName.SPEED_HIGH_IDLE_REMOTE_ACTIVATE &&
										(int)UiTemp.EcmSystemName != (int)SystemName.SPEED_LOW_IDLE_RANGE))
									{
										//Filter the parameters present in Electrical Features tab based on the engine type stroke.
										if (trEngineType != EngineType.STROKE_34_5 ||
											((int)UiTemp.EcmSystemName != (int)SystemName.SPEED_ADJUST_SWITCH &&
											(int)UiTemp.EcmSystemName != (int)SystemName.RAMP_UP &&
											(int)UiTemp.EcmSystemName != (int)SystemName.ADJUST_SELECTION_EXTERNAL))
										{
											// Option 4 is appended to a three-option switch when
											// its value is 4, or when a three- or four-answer
											// profile is a 41.9 or 53 stroke engine under EPA 2017
											// or 2020. Because && binds tighter than ||, a value
											// of 4 alone is enough.
											if ((int)UiTemp.EcmSystemName == (int)SystemName.SPEED_ADJUST_SWITCH && UiTemp.Selections.Length == 3)
											{
												if (UiTemp.Value == 4 || (featureSpec.Profile.Count == 3 || featureSpec.Profile.Count == 4) && 
													(trEngineType == EngineType.STROKE_41_9 || trEngineType == EngineType.STROKE_53) && 
													(EmissionType == EmissionType.EPA_2020 || EmissionType == EmissionType.EPA_2017))
												{
													//hard to change meta-data, and no way to chage the DM3.0 desing, so when we load TBS spec, make a change to the item.
													List<SelectionFormat> selectionList = new List<SelectionFormat>();
													int loc = 0;
													foreach (SelectionFormat selForma in UiTemp.Selections)
													{
														selectionList.Add(UiTemp.Selections[loc]);
														loc++;
													}
													selectionList.Add(new SelectionFormat("4/" + CommonViewModel.GetLocalizedContent("UISpec_TorqueControlDynamicPower")));
													UiTemp.Selections = selectionList.ToArray();
												}
											}

											// UiCollections holds only the entries accepted
											// earlier in this loop at the time it is passed here.
											if (IsDependentParamaterAvailable(UiTemp,
																					  defaultValueWithTemplate,
																					  UiCollections))
											{
												//UI structure
												UiCollections.Add(item, UiTemp); //taking copy for serach in data list for further assign the values
																				 //base UI structure
												BaseParameters.Add(UiTemp);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			#region engine parameter
			//*****************************************************
			//For getting engine difference between spec and template
			List<SelectionFormat> selectionFormat = new List<SelectionFormat>();
			// The running assembly's version serves as the creator version, while the spec records
			// the version it was saved with. new Version throws on malformed text, and this
			// happens outside the try block.
			Version specCreatorVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			Version specFileVersion = new Version(featureSpec.SpecInfo.SpecVersion);
			double videoMonitorSpecCreatorMajor = specCreatorVersion.Major;
			double videoMonitorSpecCreatorMinor = specCreatorVersion.Minor;
			// Major plus minor over ten. Example: 9.1 gives 9 + 1/10 = 9.1, which passes the >=
			// 9.1 check below.
			double specCreatorVersionNumber = videoMonitorSpecCreatorMajor + (videoMonitorSpecCreatorMinor / 10);

			// Stored spec parameters, keyed by system name id as text, which is the same key used
			// for the lookup below.
			Dictionary<string, TemplateStructure> finalParameter = new Dictionary<string, TemplateStructure>();

			foreach (TemplateStructure ITS1_UI_Parameter in parameters)
			{
				SystemName ecmName = ((SystemName)ITS1_UI_Parameter.SystemNameId);
				// Presentation entries other than the passwords, and any name containing
				// "Configure", are not matched against the template. A repeated system name id
				// makes Add throw outside the try block.
				if (!ecmName.ToString().Contains("Presentation") ||
					(int)ecmName == (int)SystemName.Presentation_MasterPassword ||
					(int)ecmName == (int)SystemName.Presentation_ResetPassword ||
					(int)ecmName == (int)SystemName.Presentation_ConfirmPassword)
				{
					if (!ecmName.ToString().Contains("Configure"))
					{
						finalParameter.Add(ITS1_UI_Parameter.SystemNameId.ToString(), ITS1_UI_Parameter);
					}
				}
			}
			string tempVal = string.Empty;
			try
			{
				foreach (TemplateStructure template in BaseParameters)
				{
					tempVal = template.EcmSystemName.ToString();

					temp = new TemplateStructure();
					// The template entry is looked up by system name, while the stored spec
					// parameter is looked up by the numeric id just below.
					templateSupportingInfo.TryGetValue(tempVal, out temp);//single parameter info object
					temp.AllowTransfer = false;

					tempVal = template.SystemNameId.ToString();
						
					// A template parameter that the stored spec does not have.
					if (!finalParameter.ContainsKey(tempVal))
					{
						double ecmVersionNumber = Double.Parse(SpecManager.Instance.SpecVersion.ToString().Substring(0,3));

                        // Such parameters are reported and added only for profiles with more than
                        // four answers, or for emissions other than EPA 2016, 2017 and 2020.
                        // Otherwise they are left out of the spec without notice.
                        if (tmpProfile.Count > 4 || (EmissionType != EmissionType.EPA_2016 && EmissionType != EmissionType.EPA_2017 && EmissionType != EmissionType.EPA_2020))
						{
							//2021 do not have to show the new selection.
							m_NewParameterStructure.SpecTitle = featureSpec.SpecInfo.Title;
							m_NewParameterStructure.NewParameterList.Add(temp.DisplayText);
							temp.AllowTransfer = false;
							// Listed as new in every case, but added only to non-hot specs, or to
							// hot specs when isCreator is true.
							if ((isCreator && specInfo.HotSpec) || !specInfo.HotSpec)
							{
								temp.AllowTransfer = true;
								featureSpec.Parameters.Add(temp);
							}
						}
					}
					else
					{
						// The parameter is present in both: the template entry is kept and takes
						// over the stored values.
						UiTemp = finalParameter[tempVal];

						//Logic to make Speed Control Primary Boundary set to DM3 max limit if value set to > DM3 max limit
						if (UiTemp.SystemNameId == 215 || UiTemp.SystemNameId == 193 || UiTemp.SystemNameId == 194)
						{
							// Compared as truncated integers, so a stored 1800.7 against a maximum
							// of 1800 is not clamped.
							if ((int)UiTemp.Value > (int)temp.Maximum)
							{
								UiTemp.Value = temp.Maximum;
							}
						}
						// Master and reset passwords take the new passwords from specInfo, while
						// the confirm entry takes the current master password.
						if (temp.EcmSystemName == SystemName.MASTER_PASSWORD)
						{
							temp.EnglishValue = specInfo.NewMasterPassword;
							temp.ConfirmPasswordValue = specInfo.NewMasterPassword;
						}
						if (temp.EcmSystemName == SystemName.RESET_PASSWORD)
						{
							temp.EnglishValue = specInfo.NewResetPassword;
							temp.ConfirmPasswordValue = specInfo.NewResetPassword;
						}
						if (temp.EcmSystemName == SystemName.CONFIRM_PASSWORD)
						{
							temp.EnglishValue = specInfo.MasterPassword;
							temp.ConfirmPasswordValue = specInfo.MasterPassword;
						}
						//adding the spec parameter values to the last imported template if it's values are not changed.
						temp.Value = UiTemp.Value;
						temp.AllowTransfer = UiTemp.AllowTransfer;
						temp.IsTransferrable = UiTemp.IsTransferrable;
						// Specs saved by an older build are made transferable whenever the running
						// build is 9.1 or later. Example: a file saved as 9.0 and read by creator
						// 9.1 gets IsTransferrable true.
						if (specFileVersion < specCreatorVersion && specCreatorVersionNumber >= 9.1)
						{
							temp.IsTransferrable = true;
						}

						//Special Cases----------------------------
						if ((int)temp.EcmSystemName == (int)SystemName.SPEED_ADJUST_SWITCH)
						{
							// A saved option string replaces the template's selections. Example:
							// "a|b|" splits into "a", "b" and an empty piece; the empty piece is
							// skipped, giving two selections.
							if (featureSpec.SpecInfo.SpeedTorqueOptionSelection != "")
							{
								string[] selVal = featureSpec.SpecInfo.SpeedTorqueOptionSelection.Split('|');
								for (int i = 0; i < selVal.Length; i++)
								{
									if (selVal[i] != "")
									{
										SelectionFormat selectionVal = new SelectionFormat(selVal[i]);
										selectionFormat.Add(selectionVal);
									}
								}
								temp.Selections = selectionFormat.ToArray();  //selecting the speed torque options available from the template
							}
							else
							{
								// Without a saved option string, option 4 is appended as in the
								// first phase, except that the profile-based case here needs
								// exactly three answers.
								if (temp.Selections.Length == 3)
								{
									if (UiTemp.Value == 4 ||
										(featureSpec.Profile.Count == 3 &&
										(trEngineType == EngineType.STROKE_41_9 || trEngineType == EngineType.STROKE_53) &&
										(EmissionType == EmissionType.EPA_2017 || EmissionType == EmissionType.EPA_2020)))
									{//below code to make up the missing options in the template, since ITS -1 does not have the option rather than dynamic power, it's because of 3.0 deisgn has auto detect from building to make the spec consistent we have to do this.
										List<SelectionFormat> selectionList = new List<SelectionFormat>();
										int loc = 0;
										foreach (SelectionFormat selForma in temp.Selections)
										{
											selectionList.Add(temp.Selections[loc]);
											loc++;
										}
										selectionList.Add(new SelectionFormat("4/" + CommonViewModel.GetLocalizedContent("UISpec_TorqueControlDynamicPower")));
										temp.Selections = selectionList.ToArray();
									}
								}
							}
						}
						if ((int)temp.EcmSystemName == (int)SystemName.ADJUST_SELECTION_EXTERNAL)
						{
							if (UiTemp.AllowTransfer == false)
							{
								temp.AllowTransfer = false;
							}
							if (bDEEEnabled)
							{
								temp.Show = false;
								temp.AllowTransfer = false;
							}
							else
							{
								temp.Show = true;
								temp.AllowTransfer = true;
							}
						}
						// Remembers whether the standby selection is 3. The standby limit and trim
						// entries use this flag, so their visibility depends on the selection
						// coming before them in BaseParameters.
						if ((int)temp.EcmSystemName == (int)SystemName.STANDBY_SELECTION)
						{
							if ((int)UiTemp.Value == 3)
							{
								bStandbyOption = true;
							}
							else
							{
								bStandbyOption = false;
							}
						}

						// Shown and transferred only when the last standby selection seen was 3;
						// before any selection is seen, the flag is false.
						if ((int)temp.EcmSystemName == (int)SystemName.STANDBY_SPEED_LIMIT || (int)temp.EcmSystemName == (int)SystemName.STANDBY_SPEED_TRIM)
						{
							if (bStandbyOption)
							{
								temp.Show = true;
							    temp.AllowTransfer = true;
							}
							else
							{
								temp.Show = false;
								temp.AllowTransfer = false;
							}
						}
						featureSpec.Parameters.Add(temp);
					}
				}
				// Only a structure that collected at least one new parameter is appended to the
				// static list.
				if (m_NewParameterStructure != null)
				{
					if (m_NewParameterStructure != null && m_NewParameterStructure.NewParameterList.Count > 0)
					{
						m_Newparameter.Add(m_NewParameterStructure);
					}
				}
				#endregion
			}
			catch (Exception ex)
			{
				// Logs the error and flushes the log to file. featureSpec.Parameters keeps
				// whatever was added before the failure, even though null is returned.
				LoggingManager.Logger.Log(LoggingLevels.LEVEL_ERROR,"From LoadParameterData(): load parameter data encountered an error: " + ex.Message + ex.StackTrace);
				LoggingManager.Logger.WriteLogToFile();
				return null;
			}
			return featureSpec;
		}


		#endregion
		/// <summary>
		/// Returns the structure built by the most recent LoadParameterData call on any instance,
		/// even when its list is empty.
		/// </summary>
		public static NewParameterStructure GetNewParameterList()
		{
			return m_NewParameterStructure;
		}
		#endregion
	}
}
