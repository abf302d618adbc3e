/*
 * Maps the chosen vehicle application, and for some applications the cab style, to fixed
 * performance inputs: frontal area, drag coefficient, rolling factor, startability for first and
 * second gear, and a string of first-gear grades. Setting Application or CabStyle stores the
 * value, reruns the lookup in SetPerformanceData and then raises change notices through the
 * inherited OnPropertyChanged. Road surface and topography are only stored and announced. The
 * derived values sit in private fields behind read-only properties, so the lookup is their only
 * writer. The lookup returns early while no application is set, so once both are set the final
 * figures are the same whichever of Application and CabStyle was set first.
 */
using System;
using System.Data.SqlClient;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
  /// <summary>
  /// Application-derived vehicle data. Area, drag, rolling factor, startability and first-gear
  /// grades are recomputed only when Application or CabStyle is set.
  /// </summary>
  public class ApplicationModel : BaseModel
  {
    /// <summary>
    /// Null until first set. While it is null, SetPerformanceData leaves every derived field as it
    /// was.
    /// </summary>
    private ChinaApplication mApplication;
    /// <summary>
    /// Read only by the four cases whose area depends on the cab. Every other case ignores it.
    /// </summary>
    private CabStyle mCabStyle;
    private RoadSurface mRoadSurface;
    private Topography mTopography;
    /// <summary>
    /// Written only by SetPerformanceData. It stays 0 until a listed application is applied. The
    /// cab-dependent cases keep the previous application's value while no cab is set.
    /// </summary>
    private float mArea;
    private float mDragCoefficient;
    /// <summary>
    /// The default case never writes this. After a switch to an unlisted type it keeps the previous
    /// application's value, for example 0.008 after a Van.
    /// </summary>
    private float mRollingFactor;
    /// <summary>
    /// Every listed case writes the same value into this field and the second-gear field, from 16
    /// for most tractors and coaches up to 30 for dumper, mixer, crane and pumper.
    /// </summary>
    private float mStartability;
    private float mStartabilityInSecondGear;
    /// <summary>
    /// Each listed case stores three entries and the default case stores two.
    /// </summary>
    private string mFirstGearGrades;

    public ChinaApplication Application
    {
      get
      {
        return this.mApplication;
      }
      // Recomputes the derived figures before raising change notices, so listeners read updated
      // values.
      set
      {
        this.mApplication = value;
        this.SetPerformanceData();
        this.OnPropertyChanged("Application");
        // Only Area, DragCoefficient and RollingFactor are announced. RequiredStartability,
        // RequiredStartabilityInSecondGear and FirstGearGrades are also rewritten by the lookup
        // but raise no notice, so bound readers must fetch them again.
        this.OnPropertyChanged("Area");
        this.OnPropertyChanged("DragCoefficient");
        this.OnPropertyChanged("RollingFactor");
      }
    }

    public CabStyle CabStyle
    {
      get
      {
        return this.mCabStyle;
      }
      // Setting the cab recomputes the data because several applications size the frontal area by
      // cab type.
      set
      {
        this.mCabStyle = value;
        // With no application stored this call returns at once, but the cab is still kept, so
        // setting Application later applies it.
        this.SetPerformanceData();
        this.OnPropertyChanged("CabStyle");
        this.OnPropertyChanged("Area");
      }
    }

    public RoadSurface RoadSurface
    {
      get
      {
        return this.mRoadSurface;
      }
      // Road surface and topography do not feed SetPerformanceData, so setting them leaves the
      // derived figures unchanged.
      set
      {
        this.mRoadSurface = value;
        this.OnPropertyChanged("RoadSurface");
      }
    }

    public Topography Topography
    {
      get
      {
        return this.mTopography;
      }
      set
      {
        this.mTopography = value;
        this.OnPropertyChanged("Topography");
      }
    }

    /// <summary>
    /// Does nothing until an application is set. Cases that depend on the cab keep the previous
    /// area while CabStyle is null.
    /// </summary>
    private void SetPerformanceData()
    {
      if (this.mApplication == null)
        return;
      // Each case writes startability, grades, drag and area. All listed cases also write the
      // rolling factor. Only the four cab-dependent cases can skip the area line.
      switch (this.mApplication.Type)
      {
        // Example: with a cab whose Type is not FlatRoof the area is 8.7. Setting a FlatRoof cab
        // afterwards reruns this case and gives 7.2, with drag unchanged at 0.75.
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorFlatbed:
          this.mStartability = 16f;
          this.mStartabilityInSecondGear = 16f;
          // Grades are listed in FuelEconomy, Balanced, Performance order and parsed by
          // BrazilUserGauge.UpdateGradeForFirstGear.
          this.mFirstGearGrades = "20,22.5,25";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.75f;
          // Leaving before the area line lets an earlier area survive. Going from Van (area 5) to
          // this case with no cab leaves Area at 5 while drag becomes 0.75.
          if (this.mCabStyle == null)
            break;
          // Any cab type other than FlatRoof takes the larger area.
          this.mArea = this.mCabStyle.Type == CabStyle.Style.FlatRoof ? 7.2f : 8.7f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorStockade:
          this.mStartability = 16f;
          this.mStartabilityInSecondGear = 16f;
          this.mFirstGearGrades = "20,22.5,25";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.7f;
          // Area here is fixed and does not depend on the cab, so CabStyle changes have no effect
          // for this application.
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorStockadeWithCover:
          this.mStartability = 25f;
          this.mStartabilityInSecondGear = 25f;
          this.mFirstGearGrades = "20,22.5,25";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.68f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorContainer:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "20,22.5,25";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.65f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleOilTank:
          this.mStartability = 16f;
          this.mStartabilityInSecondGear = 16f;
          this.mFirstGearGrades = "20,22.5,25";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.7f;
          if (this.mCabStyle == null)
            break;
          // Unlike the flatbed cases, a cab that is not FlatRoof gives 9.15 here rather than 8.7.
          this.mArea = this.CabStyle.Type == CabStyle.Style.FlatRoof ? 7.2f : 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleBulkTank:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          // The bulk tank is the only tractor case with the 20,25,30 grade set. The other tractor
          // cases use 20,22.5,25.
          this.mFirstGearGrades = "20,25,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.7f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TractorSpecialVehicleCarTransporter:
          this.mStartability = 16f;
          this.mStartabilityInSecondGear = 16f;
          this.mFirstGearGrades = "20,22.5,25";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.9f;
          this.mArea = 13f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckFlatbed:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "20,25,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.75f;
          if (this.mCabStyle == null)
            break;
          this.mArea = this.mCabStyle.Type == CabStyle.Style.FlatRoof ? 7.2f : 8.7f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckStockade:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "20,25,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.7f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckStockadeWithCover:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "20,25,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.68f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_StraightTruckContainer:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "20,25,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.65f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_Van:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          // Read in the stated order, a van asks 25 for FuelEconomy, 30 for Balanced and 35 for
          // Performance.
          this.mFirstGearGrades = "25,30,35";
          this.mRollingFactor = 0.008f;
          this.mDragCoefficient = 0.5f;
          this.mArea = 5f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_Coach:
          this.mStartability = 16f;
          this.mStartabilityInSecondGear = 16f;
          this.mFirstGearGrades = "25,30,35";
          this.mRollingFactor = 0.006f;
          this.mStartability = 16f;
          this.mDragCoefficient = 0.5f;
          this.mArea = 9.15f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_TransitBus:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "25,32.5,40";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.58f;
          this.mArea = 7.6f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_SchoolBus:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "25,27.5,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.58f;
          this.mArea = 7.6f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_ShuttleBus:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "25,27.5,30";
          this.mRollingFactor = 0.006f;
          this.mDragCoefficient = 0.6f;
          this.mArea = 10f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_DumperTruck:
          this.mStartability = 30f;
          this.mStartabilityInSecondGear = 30f;
          this.mFirstGearGrades = "25,32.5,40";
          // Dumper, mixer, crane and pumper share this rolling factor and the 30 startability.
          // They differ only in drag and area.
          this.mRollingFactor = 0.001f;
          this.mDragCoefficient = 0.7f;
          this.mArea = 8.7f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_Mixer:
          this.mStartability = 30f;
          this.mStartabilityInSecondGear = 30f;
          this.mFirstGearGrades = "25,32.5,40";
          this.mRollingFactor = 0.001f;
          this.mDragCoefficient = 0.75f;
          this.mArea = 8.7f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_Crane:
          this.mStartability = 30f;
          this.mStartabilityInSecondGear = 30f;
          this.mFirstGearGrades = "25,32.5,40";
          this.mRollingFactor = 0.001f;
          this.mDragCoefficient = 0.9f;
          this.mArea = 10f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_ConcretePumper:
          this.mStartability = 30f;
          this.mStartabilityInSecondGear = 30f;
          this.mFirstGearGrades = "25,32.5,40";
          this.mRollingFactor = 0.001f;
          this.mDragCoefficient = 0.9f;
          this.mArea = 12f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_SanitationTruck:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "25,27.5,30";
          this.mRollingFactor = 0.009f;
          this.mDragCoefficient = 0.9f;
          if (this.mCabStyle == null)
            break;
          // The sanitation truck uses the same flat-roof split as the flatbed cases, 7.2 against
          // 8.7.
          this.mArea = this.mCabStyle.Type == CabStyle.Style.FlatRoof ? 7.2f : 8.7f;
          break;
        case ChinaApplication.LORVATROApplicationType.LORVATRO_FireTruck:
          this.mStartability = 20f;
          this.mStartabilityInSecondGear = 20f;
          this.mFirstGearGrades = "25,27.5,30";
          this.mRollingFactor = 0.008f;
          this.mDragCoefficient = 0.9f;
          this.mArea = 8.7f;
          break;
        // Two entries only, so parsing index 2 for Performance would throw. The rolling factor is
        // not reset here and keeps its earlier value.
        default:
          // Any type without a case lands here, including an enum member added later. It gets zero
          // startability, drag and area.
          this.mStartability = 0.0f;
          this.mStartabilityInSecondGear = 0.0f;
          this.mFirstGearGrades = "0,0";
          this.mDragCoefficient = 0.0f;
          this.mArea = 0.0f;
          break;
      }
    }

    /// <summary>
    /// Raises a notice when Application or CabStyle is set, after the lookup has run.
    /// </summary>
    public float Area
    {
      get
      {
        return this.mArea;
      }
    }

    public float DragCoefficient
    {
      get
      {
        return this.mDragCoefficient;
      }
    }

    /// <summary>
    /// Returns 0 if no listed application has ever been applied.
    /// </summary>
    public float RollingFactor
    {
      get
      {
        return this.mRollingFactor;
      }
    }

    /// <summary>
    /// Returns the first-gear value written by the lookup, and 0 before any application is set or
    /// after an unlisted one.
    /// </summary>
    public float RequiredStartability
    {
      get
      {
        return this.mStartability;
      }
    }

    /// <summary>
    /// In every listed case this equals RequiredStartability, because each case assigns both fields
    /// the same number.
    /// </summary>
    public float RequiredStartabilityInSecondGear
    {
      get
      {
        return this.mStartabilityInSecondGear;
      }
    }

    /// <summary>
    /// Raw comma-separated text and not a parsed list. Null until an application has been set.
    /// </summary>
    public string FirstGearGrades
    {
      get
      {
        return this.mFirstGearGrades;
      }
    }
  }
}
