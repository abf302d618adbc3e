/*
 * Builds the option lists for a vehicle gearing profile and fills them from engine rating tables
 * read through SqlEngine. The lists depend on each other in sequence. GetApplicationList offers
 * application types. GetEngineList turns the chosen application and the ProfileManager
 * engine-manufacturer setting into engine names, emissions and engine-emission pairs.
 * GetFinalEngineList narrows engines by the chosen emission, and GetHPList, GetTorqueList and
 * GetTorqueMappingList follow from engine, horsepower and torque. The Set...Selection methods
 * write the first item of a selected list into the GearingProfile held by the
 * GearingProfileViewModel given to the constructor, so the order of Get and Set calls decides what
 * later lists contain. FindFR and FindEngineRating look up a fuel rating ID and its RPM-to-torque
 * curve, and SetResultData refills the result rows.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Linq;

	using MultilingualFramework.Models;
	using MultilingualFramework.ViewModels;
	using ProfileManagement;

	using PowerSpec;

	/// <summary> List ViewModel </summary>
	public class ListViewModel : BaseViewModel
	{
		/// <summary> Collection of ChinaListItem objects of Engine List </summary>
		private ObservableCollection<ChinaListItem> mEngineList;

		/// <summary> Collection of ChinaListItem objects of Model Name List </summary>
		private ObservableCollection<ChinaListItem> mModelNameList;

		/// <summary> Collection of ChinaListItem objects of TempEngine List </summary>
		private ObservableCollection<ChinaListItem> mTempEngineList;

		/// <summary> Collection of ChinaListItem objects of Emission List </summary>
		private ObservableCollection<ChinaListItem> mEmissionList;

		/// <summary> Collection of ChinaListItem objects of Emission Suggested List </summary>
		private ObservableCollection<ChinaListItem> mEmissionListSuggested;

		/// <summary> Collection of ChinaListItem objects of HP List </summary>
		private ObservableCollection<ChinaListItem> mHPList;

		/// <summary> Collection of ChinaListItem objects of Torque List </summary>
		private ObservableCollection<ChinaListItem> mTorqueList;

		/// <summary> Collection of ChinaListItem objects of Torque Mapping List </summary>
		private ObservableCollection<ChinaListItem> mTorqueMappingList;

		/// <summary> Collection of ChinaApplication objects of Application List </summary>
		private ObservableCollection<ChinaApplication> mApplicationList;

		/// <summary> Collection of CabStyle objects List </summary>
		private ObservableCollection<CabStyle> mCabStyleList;

		/// <summary> Collection of Topography objects List </summary>
		private ObservableCollection<Topography> mTopographyList;

		/// <summary> Collection of RoadSurface objects List </summary>
		private ObservableCollection<RoadSurface> mRoadSurfaceList;

		/// <summary> Collection of UserGauge objects List </summary>
		private ObservableCollection<UserGauge> mUserGaugeList;

		/// <summary> Collection of Transmission objects List </summary>
		private ObservableCollection<Transmission> mTransmissionList;

		/// <summary> Collection of ResultData objects of  result List </summary>
		private ObservableCollection<ResultData> mResultList;

		/// <summary> Collection of all ChinaListItem objects of Engine List </summary>
		private ObservableCollection<ChinaListItem> mEngineListWithEmission;

		/// <summary> ChinaVehicleGearingProfile objects to View Gearing Profile</summary>
		private GearingProfileViewModel mViewGearing;

		/// <summary> Collection of ChinaListItem objects of Temp </summary>
		private ObservableCollection<ChinaListItem> mTempList;

		/// <summary> Gearing assessment </summary>
		private ChinaAssesment m_Assesment;

		/// <summary> Gets or sets Collection of ChinaListItem objects of Engine List </summary>
		public ObservableCollection<ChinaListItem> EngineList
		{
			get
			{
				return this.mEngineList;
			}

			// Assigning a new collection raises the change notice so bindings switch to it; the
			// Get methods below instead clear and refill the existing instance, which raises
			// collection-changed events rather than this notice.
			set
			{
				this.mEngineList = value;
				this.OnPropertyChanged("EngineList");
			}
		}

		/// <summary> Gets or sets Collection of ChinaListItem objects of Model Name List </summary>
		public ObservableCollection<ChinaListItem> ModelNameList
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

		/// <summary> Gets or sets Collection of ChinaListItem objects of Engine List </summary>
		public ObservableCollection<ChinaListItem> EngineListForSuggested
		{
			get
			{
				// Backed by mTempEngineList, which GetEngineList fills with the engine names
				// allowed for the profile's application and the engine-manufacturer setting, in
				// the order they were passed in.
				return this.mTempEngineList;
			}

			set
			{
				this.mTempEngineList = value;
				this.OnPropertyChanged("EngineListForCustom");
			}
		}

		/// <summary> Gets or sets Collection of ResultData objects of result List </summary>
		public ObservableCollection<ResultData> ResultList
		{
			get
			{
				// Holds either the four blank rows from GetResultList or the rows built by
				// SetResultData; both write into this same instance.
				return this.mResultList;
			}

			set
			{
				this.mResultList = value;
				this.OnPropertyChanged("ResultList");
			}
		}

		/// <summary> Gets or sets Collection of ChinaListItem objects of Emission List </summary>
		public ObservableCollection<ChinaListItem> EmissionList
		{
			get
			{
				// Filled by GetEngineListAsModelNameByEngineName with the distinct emission values
				// found for the listed engines, in the order they are first met across calls.
				return this.mEmissionList;
			}

			set
			{
				this.mEmissionList = value;
				this.OnPropertyChanged("EmissionList");
			}
		}

		/// <summary> Gets or sets Collection of ChinaListItem objects of Emission Suggested List </summary>
		public ObservableCollection<ChinaListItem> EmissionListSuggested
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

		/// <summary> Gets or sets Collection of ChinaListItem objects of HP List </summary>
		public ObservableCollection<ChinaListItem> HPList
		{
			get
			{
				// Filled by GetHPList with the distinct Rated_HorsePower values for the profile's
				// EngineEmission, as text in both Display and Value.
				return this.mHPList;
			}

			set
			{
				this.mHPList = value;
				this.OnPropertyChanged("HPList");
			}
		}

		/// <summary> Gets or sets Collection of ChinaListItem objects of Torque List </summary>
		public ObservableCollection<ChinaListItem> TorqueList
		{
			get
			{
				// Filled by GetTorqueList with peak torque values converted by the factor 1.356
				// and rounded to whole numbers.
				return this.mTorqueList;
			}

			set
			{
				this.mTorqueList = value;
				this.OnPropertyChanged("TorqueList");
			}
		}

		/// <summary> Gets or sets Collection of ChinaListItem objects of Torque Mapping List </summary>
		public ObservableCollection<ChinaListItem> TorqueMappingList
		{
			get
			{
				// Filled by GetTorqueMappingList with one entry per RPM point of the first
				// matching torque curve; Value holds the RPM text.
				return this.mTorqueMappingList;
			}

			set
			{
				this.mTorqueMappingList = value;
				this.OnPropertyChanged("TorqueMappingList");
			}
		}

		/// <summary> Gets or sets Collection of ChinaApplication Application objects List </summary>
		public ObservableCollection<ChinaApplication> ApplicationList
		{
			get
			{
				// Filled by GetApplicationList; GetEngineList switches on the type chosen from
				// this list.
				return this.mApplicationList;
			}

			set
			{
				this.mApplicationList = value;
				this.OnPropertyChanged("ApplicationList");
			}
		}

		/// <summary> Gets or sets Collection of CabStyle objects List </summary>
		public ObservableCollection<CabStyle> CabStyleList
		{
			get
			{
				// Filled by GetCabStyleList with one CabStyle per value of CabStyle.Style.
				return this.mCabStyleList;
			}

			set
			{
				this.mCabStyleList = value;
				this.OnPropertyChanged("CabStyleList");
			}
		}

		/// <summary> Gets or sets Collection of Topography objects List </summary>
		public ObservableCollection<Topography> TopographyList
		{
			get
			{
				// Filled by GetTopographyList with one Topography per value of
				// Topography.TopographyType.
				return this.mTopographyList;
			}

			set
			{
				this.mTopographyList = value;
				this.OnPropertyChanged("TopographyList");
			}
		}

		/// <summary> Gets or sets Collection of RoadSurface objects List </summary>
		public ObservableCollection<RoadSurface> RoadSurfaceList
		{
			get
			{
				// Filled by GetRoadSurfaceList with one RoadSurface per value of
				// RoadSurface.SurfaceType.
				return this.mRoadSurfaceList;
			}

			set
			{
				this.mRoadSurfaceList = value;
				this.OnPropertyChanged("RoadSurfaceList");
			}
		}

		/// <summary> Gets or sets Collection of UserGauge objects List </summary>
		public ObservableCollection<UserGauge> UserGaugeList
		{
			get
			{
				// Filled by GetUserGaugeList with one UserGauge per value of
				// UserGauge.UserGaugeType.
				return this.mUserGaugeList;
			}

			set
			{
				this.mUserGaugeList = value;
				this.OnPropertyChanged("UserGaugeList");
			}
		}

		/// <summary> Gets or sets Collection of Transmission objects List </summary>
		public ObservableCollection<Transmission> TransmissionList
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

		/// <summary> Initializes a new instance of the ListViewModel class. </summary>
		public ListViewModel()
		{
			// Each collection that a Get method fills is created once here. Those methods clear
			// and refill the same instances, so views bound to them stay current. mViewGearing and
			// m_Assesment stay null with this constructor, so methods that read GearingProfile
			// need the constructor that takes a GearingProfileViewModel.
			this.mTempEngineList = new ObservableCollection<ChinaListItem>();
			this.mEngineList = new ObservableCollection<ChinaListItem>();
			this.mEmissionList = new ObservableCollection<ChinaListItem>();
			this.mHPList = new ObservableCollection<ChinaListItem>();
			this.mTorqueList = new ObservableCollection<ChinaListItem>();
			this.mTorqueMappingList = new ObservableCollection<ChinaListItem>();
			this.mApplicationList = new ObservableCollection<ChinaApplication>();
			this.mCabStyleList = new ObservableCollection<CabStyle>();
			this.mTopographyList = new ObservableCollection<Topography>();
			this.mRoadSurfaceList = new ObservableCollection<RoadSurface>();
			this.mUserGaugeList = new ObservableCollection<UserGauge>();
			this.mTransmissionList = new ObservableCollection<Transmission>();
			this.mEngineListWithEmission = new ObservableCollection<ChinaListItem>();
			this.mTempList = new ObservableCollection<ChinaListItem>();
			this.mResultList = new ObservableCollection<ResultData>();
		}

		/// <summary> Gets ChinaVehicleGearingProfile objects </summary>
		public GearingProfileViewModel GeraingProfilevm => this.mViewGearing;

		/// <summary>
		/// Set only by the constructor that takes a GearingProfileViewModel; with the parameterless
		/// constructor this returns null.
		/// </summary>
		public ChinaAssesment GearingAssesment => m_Assesment;

		/// <summary> Resets the result list to four empty rows</summary>
		public void GetResultList()
		{
			// Clearing the existing instance rather than replacing it keeps bound views attached.
			this.mResultList.Clear();

			// Four placeholder rows, each with the same eight text fields that SetResultData
			// fills, left empty.
			this.mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
			this.mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
			this.mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
			this.mResultList.Add(new ResultData("", "", "", "", "", "", "", ""));
		}

		/// <summary> Initializes a new instance of the ListViewModel class. </summary>
		/// <param name="_viewGearing"> VehicleGearingProfileViewModel objects  </param>
		public ListViewModel(GearingProfileViewModel _viewGearing)
			: this()
		{
			// The chained parameterless constructor has already run, so the lists exist before the
			// assessment is given this instance.
			this.mViewGearing = _viewGearing;
			m_Assesment = new ChinaAssesment(this);
		}

		/// <summary> Escapes a value for use inside a SQL string literal </summary>
		/// <param name="value"> Value to escape </param>
		/// <returns> Escaped value </returns>
		private static string EscapeSqlValue(string value)
		{
			// Doubling each single quote keeps the value inside a quoted SQL literal; for example
			// ISF'2 becomes ISF''2. A null input returns null, which string concatenation then
			// inserts as nothing, giving an empty literal.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary> The EngineListUpdate methode. This will recreate EngineList based on Emission/> </summary>
		public void GetFinalEngineList()
		{
			// Cleared first, so a null emission leaves the engine list empty rather than showing
			// engines for an earlier emission.
			this.mEngineList.Clear();

			if (this.mViewGearing.GearingProfile.Emission == null)
			{
				return;
			}

			// Emission is read as a ChinaListItem whose Value holds the emission text, as
			// SetEmissionSelection stores it.
			var emission = mViewGearing.GearingProfile.Emission.Value;

			// Reads the engine-emission pairs that GetEngineList recorded, so GetEngineList must
			// run before this method. The match is a substring test; with emission NS5, the pair
			// ISF3.8_NS5 is kept.
			foreach (var item in this.mEngineListWithEmission.Where(s => s.Value.Contains(emission)))
			{
				// The text before the first underscore is the engine name; ISF3.8_NS5 yields
				// ISF3.8 for both display and value.
				var modelName = item.Value.Split('_')[0];
				this.mEngineList.Add(new ChinaListItem(modelName, modelName));
			}
		}

		/// <summary>
		/// Check Engine manufracturer to support engine in RAC
		/// </summary>
		/// <param name="engine"> Engine name </param>
		/// <returns> Flag </returns>
		public bool IsEngineSupportByMenufacturer(string engine)
		{
			// DalreTor supports every engine. ChinaTorlalorJV supports only ISF2.8, ISF3.8, ISG11
			// and ISG12. LanmenexISLBJV supports only the nine listed ISB/ISD/ISC/ISL/ISX names.
			// Any other manufacturer setting, and any unlisted name, returns false. Names are
			// compared exactly and case-sensitively.
			if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.DalreTor)
			{
				return true;
			}
			else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
			{
				if (engine == "ISF2.8" || engine == "ISF3.8" || engine == "ISG11" || engine == "ISG12")
				{
					return true;
				}
			}
			else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
			{
				if (engine == "ISB3.9" || engine == "ISB5.9" || engine == "ISB6.7" || engine == "ISD4.5"
					|| engine == "ISD6.7" || engine == "ISC8.3" || engine == "ISL8.9" || engine == "ISL9.5"
					|| engine == "ISX13")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary> The GetEngineList methode. This will recreate the engine and emission lists based on Application and engine manufacturer/> </summary>
		public void GetEngineList()
		{
			// The helper only appends, so all three lists are cleared here; without this, engines
			// and emissions from a previously chosen application would stay in the lists.
			this.mTempEngineList.Clear();
			this.mEmissionList.Clear();

			// The engine-emission pairs feed GetFinalEngineList, so they are reset together with
			// the engine and emission lists they came from.
			this.mEngineListWithEmission.Clear();

			// The application type selects the engine models, and the engine-manufacturer setting
			// narrows them. Each case follows the same pattern. ChinaTorlalorJV gets only the
			// ISF/ISG families, and LanmenexISLBJV gets only the others. Any other setting gets the
			// union of both, in the order listed. An application type without a case leaves all
			// three lists empty.
			switch (this.mViewGearing.GearingProfile.ApplicationModel.Application.Type)
			{
				case ChinaApplication.LORVATROApplicationType.LORVATRO_ConcretePumper:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_Coach:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_DumperTruck:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_Crane:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_FireTruck:
					// Fire trucks list no engines for ChinaTorlalorJV. This matches
					// GetApplicationList, which does not offer fire trucks under that setting.
					if (ProfileManager.Instance.EngineManufacturer != ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_Mixer:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_SanitationTruck:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_SchoolBus:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_ShuttleBus:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckFlatbed:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckStockade:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckStockadeWithCover:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckContainer:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB5.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISB6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorFlatbed:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorStockade:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorStockadeWithCover:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorContainer:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleOilTank:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleBulkTank:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleCarTransporter:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISC8.3", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL9.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISZ13", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_Van:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISB3.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF2.8", ref this.mTempEngineList);
					}

					break;
				case ChinaApplication.LORVATROApplicationType.LORVATRO_TransitBus:
					if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}
					else if (ProfileManager.Instance.EngineManufacturer == ProfileManager.EngineManufacturerSetting.LanmenexISLBJV)
					{
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
					}
					else
					{
						this.GetEngineListAsModelNameByEngineName("ISD4.5", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISD6.7", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISL8.9", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISF3.8", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG11", ref this.mTempEngineList);
						this.GetEngineListAsModelNameByEngineName("ISG12", ref this.mTempEngineList);
					}

					break;
			}
		}

		/// <summary>
		/// Adds one engine name to engineList and, from rating rows whose Engine_Emission contains
		/// that name, records distinct emissions in mEmissionList and distinct engine_emission
		/// pairs in mEngineListWithEmission. A null or empty name adds nothing.
		/// </summary>
		private void GetEngineListAsModelNameByEngineName(string engineName, ref ObservableCollection<ChinaListItem> engineList)
		{
			var emission = string.Empty;
			if (!string.IsNullOrEmpty(engineName))
			{
				// The name is added once even across repeated calls. It is added before the query,
				// so an engine with no rating rows still appears in the engine list but
				// contributes no emission.
				if (!engineList.Any(x => x.Value == engineName))
				{
					engineList.Add(new ChinaListItem(engineName, engineName));
				}

				// LIKE with % on both sides is a substring match, so ISD4.5 finds every
				// Engine_Emission text containing ISD4.5, with or without further suffixes.
				DataTable result = SqlEngine.GetDataTable("SELECT DISTINCT Model_Name ,Engine_Emission FROM China_Engine_Fuel_Rating WHERE Engine_Emission like '%" + EscapeSqlValue(engineName) + "%'");
				// A null table adds no emissions; the engine name added above stays in the list.
				if (result != null)
				{
					foreach (DataRow row in result.Rows)
					{
						// The second underscore-separated part is the emission; ISD4.5_NS5 gives
						// NS5. A value without an underscore throws IndexOutOfRangeException,
						// which is not caught here.
						var engineNameList = Convert.ToString(row["Engine_Emission"]).Split('_');
						emission = engineNameList[1];
						var emissionItem = new ChinaListItem();
						emissionItem.Value = emission;
						// The display text is looked up by the key Profile_ plus the emission,
						// e.g. Profile_NS5, while Value keeps the raw emission.
						emissionItem.Display = CommonViewModel.GetLocalizedContent("Profile_" + emission);
						// The pair is built from the name passed in, not from the row text, so any
						// part after the second one is dropped; a row ISD4.5_NS5_EGR records
						// ISD4.5_NS5.
						var engineNameWithEmission = engineName + "_" + emission;
						// Several rows can yield the same pair, so it is added only when not
						// already present.
						if (!this.mEngineListWithEmission.Any(x => x.Value == engineNameWithEmission))
						{
							this.mEngineListWithEmission.Add(new ChinaListItem(engineNameWithEmission, engineNameWithEmission));
						}

						// Emissions shared by several engines appear once, at the position where
						// they were first seen.
						if (!this.mEmissionList.Any(x => x.Value == emission))
						{
							this.mEmissionList.Add(emissionItem);
						}
					}
				}
			}
		}

		/// <summary> The SetEngineSelection methode. This will Engine sets mViewGearing.GearingProfile.Engine.Value /> </summary>
		/// <param name="list">  ObservableCollection<ChinaListItem> object from where Engine Selection is made   </param>
		public void SetEngineSelection(ObservableCollection<ChinaListItem> list)
		{
			// A null list leaves the profile unchanged. Only the first item is used, and an empty
			// list throws ArgumentOutOfRangeException from the indexer.
			if (list != null)
			{
				this.mViewGearing.GearingProfile.Engine = list[0];
			}
		}

		/// <summary> The GetEmissionList methode. </summary>
		public void GetEmissionList()
		{
		}

		/// <summary> The SetEmissionSelection methode. This will sets mViewGearing.GearingProfile.Emission.Value  /> </summary>
		/// <param name="list">  ObservableCollection<ChinaListItem> object from where Emission selection is made   </param>
		public void SetEmissionSelection(ObservableCollection<ChinaListItem> list)
		{
			if (list != null)
			{
				// Only the first item is stored. GetFinalEngineList reads this value, so it must
				// be set before that method is called.
				this.mViewGearing.GearingProfile.Emission = list[0];
			}
		}

		/// <summary> The GetHP methode. This will recreate HPList based on Engine/Emission /> </summary>
		public void GetHPList()
		{
			// A null EngineEmission also takes this branch; EscapeSqlValue passes the null through
			// and the query compares against an empty literal.
			if (this.mViewGearing.GearingProfile.EngineEmission != string.Empty)
			{
				// Unlike the engine and torque queries, this compares Engine_Emission with =
				// rather than LIKE, so the full stored text must match.
				DataTable result = SqlEngine.GetDataTable("SELECT DISTINCT Rated_HorsePower FROM China_Engine_Fuel_Rating WHERE Engine_Emission = '" + EscapeSqlValue(this.mViewGearing.GearingProfile.EngineEmission) + "'");
				// A null table leaves the earlier HP entries in place; an empty table clears the
				// list and adds nothing.
				if (result != null)
				{
					this.mHPList.Clear();
					foreach (DataRow row in result.Rows)
					{
						// Display and Value hold the same text, which SetHPSelection later parses
						// as an integer.
						this.mHPList.Add(new ChinaListItem(row["Rated_HorsePower"].ToString(), row["Rated_HorsePower"].ToString()));
					}
				}
			}
			else
			{
				mHPList.Clear();
			}
		}

		/// <summary> The SetHPSelection methode. This will HP sets mViewGearing.GearingProfile.HP.Value /> </summary>
		/// <param name="list">  ObservableCollection<ChinaListItem> object from where HP Selection is made   </param>
		public void SetHPSelection(ObservableCollection<ChinaListItem> list)
		{
			if (list != null)
			{
				// Parses the display text; a value such as 250.0 throws FormatException. A null
				// list changes nothing, and an empty list throws from the indexer.
				this.mViewGearing.GearingProfile.HP = int.Parse(list[0].Display);
			}
		}

		/// <summary> The GetTorqueList methode. This will recreate TorqueList based on Engine/Emission/HP /> </summary>
		public void GetTorqueList(string modelName, string emissionName)
		{
			// Both a model name and an emission are needed; otherwise the torque list is emptied.
			if (!string.IsNullOrEmpty(modelName) && !string.IsNullOrEmpty(emissionName))
			{
				// Model_Name must match exactly while the emission is a substring match. DISTINCT
				// covers torque and horsepower together, so one torque can appear twice when it
				// belongs to two ratings.
				var query = "SELECT DISTINCT engine.Peak_Torque AS Torque,Rated_HorsePower FROM China_Engine_Fuel_Rating engine WHERE Model_Name = '" + EscapeSqlValue(modelName) + "' AND Engine_Emission like '%" + EscapeSqlValue(emissionName) + "%'";
				DataTable result = SqlEngine.GetDataTable(query);
				if (result != null)
				{
					// Cleared only when the query returns a table; a null table keeps the earlier
					// entries.
					this.mTorqueList.Clear();
					foreach (DataRow row in result.Rows)
					{
						// The stored peak torque is converted with the factor 1.356 and rounded to
						// a whole number; 1200 becomes 1627.2 and then 1627. Parsing uses the
						// current culture.
						var temp = Convert.ToDouble(row["Torque"].ToString());
						// The profile's HP is overwritten for each row, so after the loop it holds
						// the last row's horsepower; an empty table leaves HP unchanged.
						this.mViewGearing.GearingProfile.HP = Convert.ToInt32(row["Rated_HorsePower"].ToString());
						temp *= 1.356;
						// Math.Round without a mode rounds halves to the even neighbour, so 245.5
						// becomes 246 and 246.5 becomes 246.
						temp = Math.Round(temp, 0);
						this.mTorqueList.Add(new ChinaListItem(temp.ToString(), temp.ToString()));
					}
				}
			}
			else
			{
				mTorqueList.Clear();
			}
		}

		/// <summary>
		/// Maps emission names between two naming sets by engine family. For ISG11 or ISG12, NS4
		/// becomes E4 and NS5 becomes E5. For ISF2.8 or ISF3.8, E4 becomes NS4 and E5 becomes NS5.
		/// For example, ISF3.8 with E5 returns NS5.
		/// </summary>
		public static string UpdateEmissionValueForISGandISFEngine(string modelName, string stremission)
		{
			var engineName = modelName;
			var sourceEmission = stremission;
			var destinationEmission = stremission;
			if (!string.IsNullOrEmpty(engineName) && !string.IsNullOrEmpty(sourceEmission))
			{
				// Contains is a substring test, so a longer model name that includes ISG11 or
				// ISG12 also takes this mapping.
				if (engineName.Contains("ISG11") || engineName.Contains("ISG12"))
				{
					if (sourceEmission == "NS4")
					{
						destinationEmission = "E4";
					}
					if (sourceEmission == "NS5")
					{
						destinationEmission = "E5";
					}
				}
				// This check runs separately from the ISG one; each only rewrites the two emission
				// names it lists.
				if (engineName.Contains("ISF2.8") || engineName.Contains("ISF3.8"))
				{
					if (sourceEmission == "E4")
					{
						destinationEmission = "NS4";
					}
					if (sourceEmission == "E5")
					{
						destinationEmission = "NS5";
					}
				}
			}
			// Other engines, other emissions, or a null or empty argument return stremission
			// unchanged.
			return destinationEmission;
		}

		/// <summary> The SetTorqueSelection methode.  /> </summary>
		/// <param name="list">  ObservableCollection<ChinaListItem> object from where torque Selection is made   </param>

		public void SetTorqueSelection(ObservableCollection<ChinaListItem> list)
		{
			if (list != null)
			{
				// Parses Value, which GetTorqueList fills with whole numbers such as 1627; a null
				// list changes nothing and an empty list throws from the indexer.
				mViewGearing.GearingProfile.Torque = int.Parse(list[0].Value);
			}
		}

		/// <summary> The GetTorqueMappingList methode. This will recreate TorqueMappingList based on Engine/Emission/HP/Torque /> </summary>
		public void GetTorqueMappingList()
		{
			// The mapping needs engine, HP and torque all chosen; if any is missing, control drops
			// to the final Clear.
			if (this.mViewGearing.GearingProfile.Engine != null)
			{
				if (this.mViewGearing.GearingProfile.HP.HasValue)
				{
					if (this.mViewGearing.GearingProfile.Torque.HasValue)
					{
						// The profile torque is in the converted unit, so the query converts
						// Peak_Torque the same way and accepts a gap up to 0.5. A stored 1200
						// gives 1627.2, and the listed 1627 differs by 0.2, so the row is found
						// again from its rounded value.
						DataTable result = SqlEngine.GetDataTable("SELECT DISTINCT torque.RPM_TTorque_Mapping AS TorqueMapping FROM China_Engine_Fuel_Rating engine INNER JOIN China_Engine_RPM_Torque torque ON engine.Fuel_Rating_ID = torque.Fuel_Rating_ID WHERE engine.Model_Name = '" + EscapeSqlValue(this.mViewGearing.GearingProfile.Engine.Value) + "' AND engine.Rated_HorsePower = " + this.mViewGearing.GearingProfile.HP + " AND ABS(engine.Peak_Torque * 1.356 - " + this.mViewGearing.GearingProfile.Torque + ") <= 0.5");
						// A null or empty result skips the refill and reaches the return below, so
						// the list keeps what it held before.
						if (result != null && result.Rows.Count > 0)
						{
							this.mTorqueMappingList.Clear();
							// Only the first row's mapping is used. The text is a sequence of
							// RPM,torque pairs joined by |.
							foreach (var eachrow in result.Rows[0]["TorqueMapping"].ToString().Split(new char[] { '|' }))
							{
								// A segment 1000,500 gives 500 × 1.356 = 678. A segment without a
								// comma throws IndexOutOfRangeException, which is not caught here.
								var temp = Convert.ToDouble(eachrow.Split(new char[] { ',' })[1].ToString());
								temp *= 1.356;
								temp = Math.Round(temp, 0);
								// For 1000,500 the display reads RPM:1000- Torque:500 (ft-lb) /678
								// n-m and the value is 1000.
								this.mTorqueMappingList.Add(new ChinaListItem("RPM:" + eachrow.Split(new char[] { ',' })[0] + "- Torque:" + eachrow.Split(new char[] { ',' })[1] + " (ft-lb) /" + temp.ToString() + " n-m", eachrow.Split(new char[] { ',' })[0]));
							}
						}

						// Returning here keeps the Clear below from wiping the list just filled.
						return;
					}
				}
			}

			// Reached when the engine is null or HP or torque has no value.
			mTorqueMappingList.Clear();
		}


		/// <summary> The GetApplicationList methode. This will Add available application to Application List/> </summary>
		public void GetApplicationList()
		{
			// Cleared first so repeated calls do not duplicate entries. The list holds 22 types,
			// or 21 under ChinaTorlalorJV, and each has a case in GetEngineList; the add order is
			// the order shown.
			this.mApplicationList.Clear();

			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_Coach));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_ConcretePumper));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_Crane));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_DumperTruck));

			// Fire truck is left out for ChinaTorlalorJV because GetEngineList provides no engines
			// for that pairing.
			if (ProfileManager.Instance.EngineManufacturer != ProfileManager.EngineManufacturerSetting.ChinaTorlalorJV)
			{
				this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_FireTruck));
			}

			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_Mixer));

			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_SanitationTruck));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_SchoolBus));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_ShuttleBus));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckFlatbed));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckStockade));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckStockadeWithCover));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckContainer));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorFlatbed));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorStockade));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorStockadeWithCover));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorContainer));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleOilTank));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleBulkTank));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleCarTransporter));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_TransitBus));
			this.mApplicationList.Add(new ChinaApplication(ChinaApplication.LORVATROApplicationType.LORVATRO_Van));
		}

		/// <summary> The GetCabStyleList methode. This will recreate CabStyleList/> </summary>
		public void GetCabStyleList()
		{
			this.mCabStyleList.Clear();
			// Enum.GetValues returns values in ascending order of their underlying numbers, and
			// that sets the list order.
			foreach (CabStyle.Style item in Enum.GetValues(typeof(CabStyle.Style)))
			{
				CabStyle style = new CabStyle(item);
				this.mCabStyleList.Add(style);
			}
		}

		/// <summary> The GetTopographyList methode. This will recreate TopographyList/> </summary>
		public void GetTopographyList()
		{
			this.mTopographyList.Clear();
			// Rebuilt from scratch on each call, one entry per enum value, in the enum's numeric
			// order.
			foreach (Topography.TopographyType item in Enum.GetValues(typeof(Topography.TopographyType)))
			{
				Topography style = new Topography(item);
				this.mTopographyList.Add(style);
			}
		}

		/// <summary> The GetRoadSurfaceList methode. This will recreate RoadSurfaceList/> </summary>
		public void GetRoadSurfaceList()
		{
			this.mRoadSurfaceList.Clear();
			// Rebuilt from scratch on each call, one entry per enum value, in the enum's numeric
			// order.
			foreach (RoadSurface.SurfaceType item in Enum.GetValues(typeof(RoadSurface.SurfaceType)))
			{
				RoadSurface surface = new RoadSurface(item);
				this.mRoadSurfaceList.Add(surface);
			}
		}

		/// <summary> Find FR from SQLengine</summary>
		/// <param name="engine">engine value</param>
		/// <param name="emission">emission value</param>
		/// <param name="hp">HP value</param>
		/// <param name="torque">torque value</param>
		/// <param name="fr">fr value</param>
		/// <param name="isEGR">is engine EGR</param>
		/// <returns>is db contains FR</returns>
		public bool FindFR(string engine, string emission, string hp, string torque, bool isEGR, out string fr)
		{
			// fr starts empty, so a false result leaves the caller with an empty ID.
			fr = string.Empty;
			var engineTemp = engine;
			// The search text is the engine, then _emission if given, then _EGR if asked. ISF2.8
			// with NS5 and isEGR gives ISF2.8_NS5_EGR; with an empty emission and no EGR it is
			// just ISF2.8. A null emission adds only the underscore.
			if (emission != string.Empty)
			{
				engineTemp = engine + "_" + emission;
			}

			// With isEGR false nothing is appended, but the substring match below still finds rows
			// whose text ends in _EGR.
			if (isEGR)
			{
				engineTemp = engineTemp + "_EGR";
			}

			// HP and torque are compared as quoted text against the stored values, so torque must
			// be given in the stored unit, the one multiplied by 1.356 elsewhere here, not the
			// rounded converted number.
			DataTable result = SqlEngine.GetDataTable("SELECT Fuel_Rating_ID FROM China_Engine_Fuel_Rating WHERE Engine_Emission like '%" + EscapeSqlValue(engineTemp) + "%' AND Rated_HorsePower = '" + EscapeSqlValue(hp) + "' AND Peak_Torque = '" + EscapeSqlValue(torque) + "'");
			// No matching rating gives false, with fr left empty.
			if (result == null || result.Rows.Count == 0)
			{
				return false;
			}
			else
			{
				if (result != null)
				{
					// Rows are read in the order the table returns them, and the loop stops at the
					// first row that passes the application checks.
					foreach (DataRow row in result.Rows)
					{
						// fr keeps the ID of the first row that fits the application, or of the
						// last row read if none fits. The cast throws if the column
						// holds a database null. When several ratings match, the rows' order
						// decides which ID is returned.
						fr = (string)row.ItemArray[0];
						// IDs of seven characters or fewer are accepted from the first row without
						// the application checks.
						if (fr.Length > 7)
						{
							// For a transit bus the ID must contain BUS here and City_TB further
							// down; a row is accepted only when both are present.
							if (this.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Type == ChinaApplication.LORVATROApplicationType.LORVATRO_TransitBus)
							{
								if (!fr.Contains("BUS"))
								{
									continue;
								}
							}

							// For a coach the ID must contain Truck_Coach; other application types
							// accept the first long ID.
							if (this.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Type == ChinaApplication.LORVATROApplicationType.LORVATRO_Coach)
							{
								if (!fr.Contains("Truck_Coach"))
								{
									continue;
								}
							}

							if (this.GeraingProfilevm.GearingProfile.ApplicationModel.Application.Type == ChinaApplication.LORVATROApplicationType.LORVATRO_TransitBus)
							{
								if (!fr.Contains("City_TB"))
								{
									continue;
								}
							}
						}

						// Reached when the row passes the checks for the current application.
						break;
					}
				}

				// True means only that some row matched the engine, HP and torque text.
				return true;
			}
		}

		/// <summary> Find Engine curve from SQLengine</summary>
		/// <param name="engine">engine value</param>
		/// <param name="emission">emission value</param>
		/// <param name="hp">HP value</param>
		/// <param name="torque">torque value</param>
		/// <param name="ratingList_nm">RPM to torque (n-m) curve</param>
		/// <returns>is SQL contains curve</returns>
		public bool FindEngineRating(string engine, string emission, string hp, string torque, out Dictionary<double, double> ratingList_nm)
		{
			// The dictionary is created before the try, so the caller gets a non-null, possibly
			// partly filled, curve even when false is returned.
			ratingList_nm = new Dictionary<double, double>();
			try
			{
				var fuelRatingid = string.Empty;
				// The result of FindFR is not checked; on no match the ID stays empty and the
				// curve query runs with an empty ID.
				FindFR(engine, emission, hp, torque, false, out fuelRatingid);
				var data = string.Empty;
				string[] dataArray = new string[0];
				var eachData = new string[2];
				// A null table makes the loop throw NullReferenceException, which the catch turns
				// into false, as does a database null in the cast below.
				DataTable result = SqlEngine.GetDataTable("SELECT RPM_TTorque_Mapping FROM China_Engine_RPM_Torque WHERE Fuel_Rating_ID ='" + EscapeSqlValue(fuelRatingid) + "'");
				// If several rows come back, the last non-empty mapping wins, because dataArray is
				// replaced on each one.
				foreach (DataRow row in result.Rows)
				{
					data = (string)row.ItemArray[0];
					if (data != string.Empty)
					{
						dataArray = data.Split(new char[] { '|' });
					}
				}

				// Each RPM,torque pair becomes one entry with torque converted and rounded:
				// 1000,500|1200,600 gives 1000→678 and 1200→814, since 813.6 rounds up. A repeated
				// RPM makes Add throw, and the method returns false.
				for (var i = 0; i < dataArray.Length; i++)
				{
					eachData = dataArray[i].Split(new char[] { ',' });
					var temp = Convert.ToDouble(eachData[1]) * 1.356;
					temp = Math.Round(temp, 0);
					ratingList_nm.Add(Convert.ToDouble(eachData[0]), temp);
				}

				// For ISF2.8, ISF3.8 and ISD4.5 (substring match), the EGR rating's curve is
				// merged into the one already read.
				if (engine.Contains("ISF2.8") || engine.Contains("ISF3.8") || engine.Contains("ISD4.5"))
				{
					// Here the result is checked, so without an EGR rating the first curve is
					// returned on its own.
					if (FindFR(engine, emission, hp, torque, true, out fuelRatingid))
					{
						DataTable result1 = SqlEngine.GetDataTable("SELECT RPM_TTorque_Mapping FROM China_Engine_RPM_Torque WHERE Fuel_Rating_ID ='" + EscapeSqlValue(fuelRatingid) + "'");
						// dataArray is not reset, so if this query returns no non-empty mapping
						// the earlier curve is read again and adds nothing, because its RPM keys
						// already exist.
						foreach (DataRow row in result1.Rows)
						{
							data = (string)row.ItemArray[0];
							if (data != string.Empty)
							{
								dataArray = data.Split(new char[] { '|' });
							}
						}

						for (var i = 0; i < dataArray.Length; i++)
						{
							eachData = dataArray[i].Split(new char[] { ',' });
							var temp = Convert.ToDouble(eachData[1]) * 1.356;
							temp = Math.Round(temp, 0);
							// The EGR curve only adds RPM points the first curve lacks; with 1000
							// and 1200 already present and EGR points at 800 and 1000, only 800 is
							// added.
							if (!ratingList_nm.ContainsKey(Convert.ToDouble(eachData[0])))
							{
								ratingList_nm.Add(Convert.ToDouble(eachData[0]), temp);
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// Any failure, whether a null table, a bad number, a missing comma or a duplicate
				// RPM, ends with false; points added before the failure stay in the dictionary.
				return false;
			}

			return true;
		}

		/// <summary> The GetUserGaugeList methode. This will recreate UserGaugeList/> </summary>
		public void GetUserGaugeList()
		{
			this.mUserGaugeList.Clear();
			// Rebuilt from scratch on each call, one entry per enum value, in the enum's numeric
			// order.
			foreach (UserGauge.UserGaugeType item in Enum.GetValues(typeof(UserGauge.UserGaugeType)))
			{
				UserGauge userGauge = new UserGauge(item);
				this.mUserGaugeList.Add(userGauge);
			}
		}

		/// <summary> The SetResultData methode. This will refill ResultList/> </summary>
		public void SetResultData(Dictionary<double, List<CalculationData>> inputData)
		{
			// The collection is cleared rather than replaced, so views bound to the ResultList
			// instance show the new rows. One row is added per CalculationData
			// in each dictionary entry. Rows follow the enumeration order of the keys, then the
			// order inside each list.
			this.mResultList.Clear();
			// If inputData is null, the list has already been cleared and the key enumeration
			// throws, so the list is left empty.
			foreach (var dictItem in inputData.Keys)
			{
				foreach (var item in inputData[dictItem])
				{
					// The eight fields go in this order: velocity, tolerance, RPM, torque,
					// required grade, the two result texts, and calculated grade. This is the same
					// shape as GetResultList's blank rows. Numbers are turned into text with the
					// current culture, and the dictionary key is not written into the row.
					ResultData result = new ResultData(item.Velocity_kmh.ToString(), item.Tolerance.ToString(), item.RPM.ToString(), item.Torque_nm.ToString(), item.RequiredGrade.ToString(), item.ResultWithTolerance, item.ResultWithoutTolerance, item.CalculatedGrade.ToString());
					this.mResultList.Add(result);
				}
			}
		}
	}
}
