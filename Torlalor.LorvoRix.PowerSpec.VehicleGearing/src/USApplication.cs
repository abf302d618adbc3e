/*
 * Wraps one USApplicationType value and turns it into a localized label by calling
 * GetLocalizedContent with a fixed resource key for each member. The enum member's name also
 * matters outside this class: USApplicationModel uses it directly as a lookup key for the thirteen
 * types that have their own area and drag rows. Only the nineteen US_ members have labels. The
 * other names added at the end of the enum fall to the default case and show as empty text.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USApplication
    {
        /// <summary>
        /// Members have implicit values in declaration order, starting with US_BTrainDouble at 0.
        /// Reordering them or inserting new ones changes their numeric values, while renaming one
        /// breaks every string key built from it with ToString.
        /// </summary>
        public enum USApplicationType
        {
            US_BTrainDouble, 
            US_BulkHauler,
            US_Dump,
            US_FireTruck,
            US_Flatbed,
            US_HeavyHauler,
            US_Logger,
            US_LessThanTruckload,
            US_LineHaulTruckload,
            US_Mixer, 
            US_MotorCoach,
            US_PickupAndDelivery,
            US_RecreationalVehicle,
            US_Refuse,
            US_RegionalHaul,
            US_SchoolBus,
            US_ShuttleBus,
            US_StepVan,
            US_TransitBus,
            // Names part 005 uses.
            Mixer,
            NonRoadApplicationsLikeGeneratorOrMarine,
            DumpTruck,
            Logger,
            Bulk,
            LineHaulTruckload,
            BuildingMaterialsLikeConcreteOrAsphaltMixer
        }

        public USApplicationType Type { get; set; }
        /// <summary>
        /// A fresh localized string is fetched on every read, so the label follows the current
        /// language. Each US_ member maps to a key formed from "Profile_AppLbl" and the member name
        /// without its prefix; for example, US_StepVan reads "Profile_AppLblStepVan".
        /// </summary>
        public string Display
        {
          get
          {
              switch (Type)
              {
                  case USApplicationType.US_BTrainDouble:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblBTrainDouble");
                  case USApplicationType.US_BulkHauler:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblBulkHauler");
                  case USApplicationType.US_Dump:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblDump");
                  case USApplicationType.US_FireTruck:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblFireTruck");
                  case USApplicationType.US_Flatbed:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblFlatbed");
                  case USApplicationType.US_HeavyHauler:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblHeavyHauler");
                  case USApplicationType.US_LessThanTruckload:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblLessThanTruckload");
                  case USApplicationType.US_LineHaulTruckload:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblLineHaulTruckload");
                  case USApplicationType.US_Logger:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblLogger");
                  case USApplicationType.US_Mixer:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblMixer");
                  case USApplicationType.US_MotorCoach:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblMotorCoach");
                  case USApplicationType.US_PickupAndDelivery:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblPickupAndDelivery");
                  case USApplicationType.US_Refuse:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblRefuse");
                  case USApplicationType.US_RecreationalVehicle:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblRecreationalVehicle");
                  case USApplicationType.US_RegionalHaul:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblRegionalHaul");
                  case USApplicationType.US_SchoolBus:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblSchoolBus");
                  case USApplicationType.US_ShuttleBus:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblShuttleBus");
                  case USApplicationType.US_StepVan:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblStepVan");
                  case USApplicationType.US_TransitBus:
                      return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_AppLblTransitBus");
                  // This branch covers Mixer, DumpTruck, Logger and the other unprefixed names, so
                  // they appear as blank labels.
                  default:
                      return String.Empty;
              }
          }
        }
 
        /// <summary>
        /// Sets the type at construction, which is the usual way a chosen application is built
        /// before it is assigned to USApplicationModel.Application.
        /// </summary>
        public USApplication(USApplicationType _type)
        {
            Type = _type; 
        }

        /// <summary>
        /// With this constructor, Type stays at its default value of 0, which is US_BTrainDouble,
        /// until it is assigned.
        /// </summary>
        public USApplication() { } 
    }
}
