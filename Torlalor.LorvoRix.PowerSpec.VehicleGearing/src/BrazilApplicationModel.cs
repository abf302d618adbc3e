/*
 * Holds the chosen application, cab style, road surface and topography, and derives gearing
 * figures from them: frontal area, drag coefficient, rolling factor, required startability and
 * first gear grades. Setting Application or CabStyle stores the value and then recomputes every
 * derived figure through SetPerformanceData. RoadSurface only feeds the UseCruiseSpeed flag, and
 * Topography is only stored. Change notices go out through the base class's OnPropertyChanged so a
 * bound view can refresh. The derived figures are read-only and change only when one of those two
 * setters runs.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Until Application is first set, Area, DragCoefficient, RollingFactor and
    /// RequiredStartability read 0 and FirstGearGrades reads null, because the backing fields keep
    /// their defaults.
    /// </summary>
    public class BrazilApplicationModel : BrazilBaseModel
    {
        #region Variables
        //Stores Application Type.
        BrazilApplication mApplication = null;

        //Stores Cab Style.
        BrazilCabStyle mCabStyle = null;

        //Stores Road Surface Type.
        BrazilRoadSurface mRoadSurface = null;

        //Stores Topography Type.
        BrazilTopography mTopography = null;

        //Stores Area.
        float mArea;

        //Stores Drag Coefficient.
        float mDragCoefficient;

        //Stores Rolling Factor.
        float mRollingFactor;

        //Stores Startability.
        float mStartability;

        //Stores First Gear Grades.
        string mFirstGearGrades;
        #endregion

        #region Accessors
        /// <summary>
        /// Accessor to get and set Applicaiton Type.
        /// </summary>
        public BrazilApplication Application
        {
            get { return mApplication; }
            set
            {
                // The field must be stored before SetPerformanceData runs, because that method
                // reads mApplication and mCabStyle instead of taking arguments.
                mApplication = value;

                // Because both setters recompute, the order of setting Application and CabStyle
                // does not matter: whichever is set last, the result uses both current values.
                SetPerformanceData();

                // The notices come after the recompute, so handlers read the new Area,
                // DragCoefficient and RollingFactor values.
                OnPropertyChanged("BrazilApplication");
                OnPropertyChanged("Area");
                OnPropertyChanged("DragCoefficient");
                OnPropertyChanged("RollingFactor");
            }
        }

        /// <summary>
        /// Accessor to get and set Cab Style.
        /// </summary>
        public BrazilCabStyle CabStyle
        {
            get { return mCabStyle; }
            set
            {
                mCabStyle = value;

                // Cab style affects only the area, and only for application types that split on
                // FlatRoof, but every figure is recomputed anyway.
                SetPerformanceData();

                OnPropertyChanged("BrazilCabStyle");
                // Only Area is announced here, because drag and rolling factor depend on the
                // application type alone.
                OnPropertyChanged("Area");
            }
        }

        /// <summary>
        /// Accessor to get and set Road Surface Type.
        /// </summary>
        public BrazilRoadSurface RoadSurface
        {
            get { return mRoadSurface; }
            set
            {
                // No recompute happens here, because road surface does not enter
                // SetPerformanceData.
                mRoadSurface = value;

                OnPropertyChanged("BrazilRoadSurface");
                // UseCruiseSpeed is derived from RoadSurface on each read, so its change notice is
                // raised here.
                OnPropertyChanged("UseCruiseSpeed");
            }
        }

        /// <summary>
        /// Accessor to get and set Topography Type.
        /// </summary>
        public BrazilTopography Topography
        {
            get { return mTopography; }
            set
            {
                // Topography is stored and announced only; nothing in this class derives a value
                // from it.
                mTopography = value;

                OnPropertyChanged("BrazilTopography");
            }
        }

        /// <summary>
        /// Accessor to get Cruise Speed.
        /// </summary>
        public bool UseCruiseSpeed
        {
            get
            {
                // Highway or NationalRoad gives true, and OffRoad or City gives false. A null
                // surface, or any other surface type, falls through to true.
                if (RoadSurface != null)
                {
                    if (RoadSurface.Type == BrazilRoadSurface.SurfaceType.Highway ||
                        RoadSurface.Type == BrazilRoadSurface.SurfaceType.NationalRoad)
                    {
                        return true;
                    }
                    if (RoadSurface.Type == BrazilRoadSurface.SurfaceType.OffRoad ||
                        RoadSurface.Type == BrazilRoadSurface.SurfaceType.City)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Set Performance Data based upon the application type and cab style.
        /// </summary>
        void SetPerformanceData()
        {
            // Startability and first gear grades are reset on every call, so a value set for an
            // earlier type, such as Forestry's 16, does not carry over after the type changes.
            mStartability = 25;
            mFirstGearGrades = "30,30,30";

            // With no application chosen, only the two resets above happen; area, drag and rolling
            // factor keep whatever they held before.
            if (mApplication != null)
            {
                switch (mApplication.Type)
                {
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Bulk:
                        // Every named type uses the same rolling factor of .006; the types differ
                        // in drag coefficient and area.
                        mRollingFactor = .006f;
                        mDragCoefficient = .789f;
                        // Types that split on cab style leave mArea at its previous value while no
                        // cab style is set. FlatRoof takes the smaller area and any other style
                        // the larger one; for example, Bulk gives 5.25 with FlatRoof and 5.81 with
                        // HighRoof.
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 5.25f;
                            else
                                mArea = 5.81f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Chest:
                        mRollingFactor = .006f;
                        mDragCoefficient = .6f;
                        // Chest uses a fixed area whatever the cab style; so do DryCargo,
                        // Forestry, GeneralCargo, Mixer, Sider, SugarCane, Tipper, TravelingCrane
                        // and Wood.
                        mArea = 8.7f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Compactor:
                        mRollingFactor = .006f;
                        mDragCoefficient = .6402f;
                        // Worked case: Compactor with HighRoof gives drag .6402, area 8.7, rolling
                        // factor .006, startability 25 and grades "30,30,30".
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 7.2f;
                            else
                                mArea = 8.7f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Construction:
                        mRollingFactor = .006f;
                        mDragCoefficient = .64f;
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 6.9f;
                            else
                                mArea = 7.79f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Container:
                        mRollingFactor = .006f;
                        mDragCoefficient = .608f;
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 5.58f;
                            else
                                mArea = 6.49f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_DryCargo:
                        mRollingFactor = .006f;
                        mDragCoefficient = .55f;
                        mArea = 7.6f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Forestry:
                        mRollingFactor = .006f;
                        // Forestry is the only type that changes required startability, lowering
                        // it from the default 25 to 16.
                        mStartability = 16;
                        mDragCoefficient = .689f;
                        mArea = 9.15f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_GeneralCargo:
                        mRollingFactor = .006f;
                        mDragCoefficient = .608f;
                        mArea = 9.15f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Grains:
                        mRollingFactor = .006f;
                        mDragCoefficient = .608f;
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 5.58f;
                            else
                                mArea = 6.49f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Mining:
                        mRollingFactor = .006f;
                        mDragCoefficient = .55f;
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 6.9f;
                            else
                                mArea = 7.79f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Mixer:
                        mRollingFactor = .006f;
                        mDragCoefficient = .6402f;
                        mArea = 7.6f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Sider:
                        mRollingFactor = .006f;
                        mDragCoefficient = .608f;
                        mArea = 12f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Stork:
                        mRollingFactor = .006f;
                        mDragCoefficient = .76f;
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 5.58f;
                            else
                                mArea = 6.49f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_SugarCane:
                        mRollingFactor = .006f;
                        mDragCoefficient = .6688f;
                        mArea = 9.15f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Tank:
                        mRollingFactor = .006f;
                        mDragCoefficient = .6384f;
                        if (mCabStyle != null)
                        {
                            if (mCabStyle.Type == BrazilCabStyle.Style.FlatRoof)
                                mArea = 5.45f;
                            else
                                mArea = 6.28f;
                        }
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Tipper:
                        mRollingFactor = .006f;
                        mDragCoefficient = .6402f;
                        mArea = 7.6f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_TravelingCrane:
                        mRollingFactor = .006f;
                        mDragCoefficient = .7f;
                        mArea = 8.7f;
                        break;
                    case BrazilApplication.BrazilApplicationType.BrazilApp_Wood:
                        mRollingFactor = .006f;
                        mDragCoefficient = .608f;
                        mArea = 5f;
                        break;
                    // Reached only for numeric values with no named member. Startability, drag and
                    // area drop to 0 and the grades become "0,0", but mRollingFactor is not
                    // touched and keeps its earlier value.
                    default:
                        mStartability = 0;
                        mFirstGearGrades = "0,0";

                        mDragCoefficient = 0;
                        mArea = 0;
                        break;
                }
            }
        }
        #endregion

        #region Accessor
        /// <summary>
        /// Accessor to get Area.
        /// </summary>
        public float Area
        {
            // These five getters return the values last written by SetPerformanceData; none of
            // them computes anything on read.
            get { return mArea; }
        }

        /// <summary>
        /// Accessor to get Drag Coefficient.
        /// </summary>
        public float DragCoefficient
        {
            get { return mDragCoefficient; }
        }

        /// <summary>
        /// Accessor to get RollingFactor.
        /// </summary>
        public float RollingFactor
        {
            get { return mRollingFactor; }
        }

        /// <summary>
        /// Accessor to get Required Startability.
        /// </summary>
        public float RequiredStartability
        {
            get { return mStartability; }
        }

        /// <summary>
        /// Accessor to get First Gear Grades.
        /// </summary>
        public string FirstGearGrades
        {
            // The grades are kept as one comma-separated string: "30,30,30" for every named type
            // and "0,0" for values with no named member. This class never splits it.
            get { return mFirstGearGrades; }
        }
        #endregion
    }
}
