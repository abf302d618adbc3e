/*
 * Pairs a vehicle application category with its localized label. Type holds one of 26 enum
 * members. Display translates it on every read by passing a resource key to the shared
 * localization view model. Each key is the prefix "Gearing_" followed by the member name, so
 * adding a member needs both a new case and a matching resource entry. Nothing is cached, and
 * there is no change notification, so code that shows Display must read it again after Type
 * changes.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class ChinaApplication
    {
        /// <summary>
        /// Members take underlying values 0 through 25 in declaration order; inserting or
        /// reordering members changes the value of every later member, which matters wherever the
        /// numeric value is stored, serialized as a number or compared.
        /// </summary>
        public enum LORVATROApplicationType
        {
            /// <summary>
            /// The seven tractor members come first and hold values 0 to 6.
            /// </summary>
            LORVATRO_TractorFlatbed,
            LORVATRO_TractorStockade,
            LORVATRO_TractorStockadeWithCover,
            LORVATRO_TractorContainer,
            LORVATRO_TractorSpecialVehicleOilTank,
            LORVATRO_TractorSpecialVehicleBulkTank,
            LORVATRO_TractorSpecialVehicleCarTransporter,
            /// <summary>
            /// Straight-truck members start at value 7, right after the seven tractor members.
            /// </summary>
            LORVATRO_StraightTruckFlatbed,
            LORVATRO_StraightTruckStockade,
            LORVATRO_StraightTruckStockadeWithCover,
            LORVATRO_StraightTruckContainer,
            /// <summary>
            /// The van, coach and bus members sit between the straight-truck and dumper members and
            /// hold values 11 through 15.
            /// </summary>
            LORVATRO_Van,
            LORVATRO_Coach,
            LORVATRO_TransitBus,
            LORVATRO_SchoolBus,
            LORVATRO_ShuttleBus,
            LORVATRO_DumperTruck,
            LORVATRO_Mixer,
            LORVATRO_Crane,
            LORVATRO_ConcretePumper,
            LORVATRO_SanitationTruck,
            LORVATRO_FireTruck,
            LORVATRO_ExpressLogistics,
            LORVATRO_ConstructionVehicle,
            LORVATRO_LightTruck,
            /// <summary>
            /// Last member, with value 25; a member added after it would take 26 and needs its own
            /// case in Display, or Display returns an empty string for it.
            /// </summary>
            LORVATRO_MidRangeTractor
        };

        /// <summary>
        /// Defaults to LORVATRO_TractorFlatbed when the parameterless constructor is used, since
        /// that is the first member.
        /// </summary>
        public LORVATROApplicationType Type { get; set; }

        /// <summary>
        /// There is no setter, so the label always follows Type and cannot be set on its own; each
        /// read calls the localization lookup again.
        /// </summary>
        public string Display
        {
            get
            {
                // Each case builds its key from the member name with the "Gearing_" prefix, so
                // LORVATRO_Coach maps to "Gearing_LORVATRO_Coach"; a key typed differently from
                // the resource entry is not caught at compile time.
                switch (Type)
                {
                    case LORVATROApplicationType.LORVATRO_TractorFlatbed:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorFlatbed");
                    case LORVATROApplicationType.LORVATRO_TractorStockade:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorStockade");
                    case LORVATROApplicationType.LORVATRO_TractorStockadeWithCover:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorStockadeWithCover");
                    case LORVATROApplicationType.LORVATRO_TractorContainer:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorContainer");
                    case LORVATROApplicationType.LORVATRO_TractorSpecialVehicleOilTank:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorSpecialVehicleOilTank");
                    case LORVATROApplicationType.LORVATRO_TractorSpecialVehicleBulkTank:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorSpecialVehicleBulkTank");
                    case LORVATROApplicationType.LORVATRO_TractorSpecialVehicleCarTransporter:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TractorSpecialVehicleCarTransporter");
                    case LORVATROApplicationType.LORVATRO_StraightTruckFlatbed:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_StraightTruckFlatbed");
                    case LORVATROApplicationType.LORVATRO_StraightTruckStockade:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_StraightTruckStockade");
                    case LORVATROApplicationType.LORVATRO_StraightTruckStockadeWithCover:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_StraightTruckStockadeWithCover");
                    case LORVATROApplicationType.LORVATRO_StraightTruckContainer:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_StraightTruckContainer");
                    case LORVATROApplicationType.LORVATRO_Van:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_Van");
                    case LORVATROApplicationType.LORVATRO_Coach:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_Coach");
                    case LORVATROApplicationType.LORVATRO_TransitBus:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_TransitBus");
                    case LORVATROApplicationType.LORVATRO_SchoolBus:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_SchoolBus");
                    case LORVATROApplicationType.LORVATRO_ShuttleBus:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_ShuttleBus");
                    case LORVATROApplicationType.LORVATRO_DumperTruck:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_DumperTruck");
                    case LORVATROApplicationType.LORVATRO_Mixer:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_Mixer");
                    case LORVATROApplicationType.LORVATRO_Crane:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_Crane");
                    case LORVATROApplicationType.LORVATRO_ConcretePumper:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_ConcretePumper");
                    case LORVATROApplicationType.LORVATRO_SanitationTruck:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_SanitationTruck");
                    case LORVATROApplicationType.LORVATRO_FireTruck:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_FireTruck");
                    case LORVATROApplicationType.LORVATRO_ExpressLogistics:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_ExpressLogistics");
                    case LORVATROApplicationType.LORVATRO_ConstructionVehicle:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_ConstructionVehicle");
                    case LORVATROApplicationType.LORVATRO_LightTruck:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_LightTruck");
                    case LORVATROApplicationType.LORVATRO_MidRangeTractor:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_MidRangeTractor");
                    // Reached only for values outside 0 to 25, such as (LORVATROApplicationType)26
                    // cast from an integer; the caller gets an empty string rather than an
                    // exception.
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Stores the given category without a range check, so an out-of-range cast value is
        /// accepted and later gives an empty Display.
        /// </summary>
        public ChinaApplication(LORVATROApplicationType _type)
        {
            Type = _type;
        }

        public ChinaApplication()
        { }
    }
}
