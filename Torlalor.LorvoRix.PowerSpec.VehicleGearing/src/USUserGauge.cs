/*
 * Holds one user choice as an enum value and turns it into a localized label each time Display is
 * read, looking up a resource key with no caching and no change notification.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// The user's optimization goal. FuelEconomy and FuelEconomyOnly are separate options with
    /// their own labels, "Profile_MaxFuelEconomy" and "Profile_FuelEconomy". A value outside the
    /// enum gives an empty label.
    /// </summary>
    public class USUserGauge
    {
        /// <summary>
        /// Only the first four members have a case in Display. DataLinkWiper and the members after
        /// it fall to the default branch and show as an empty string.
        /// </summary>
        public enum USUserGaugeType
        {
            FuelEconomy, 
            Balanced, 
            Performance,
            FuelEconomyOnly,
            DataLinkWiper,
            // Names part 005 uses.
            DashMountedMechanicalSpeedometer,
            ElectronicSpeedometerORDigitalDisplay,
            SequenceRpmMarkingsShiftIndicatorLight
        }

        public USUserGaugeType Type { get; set; }

        /// <summary>
        /// Leaves Type at its default, FuelEconomy, the first member with value 0.
        /// </summary>
        public USUserGauge() { }

        public USUserGauge(USUserGaugeType _type)
        {
            Type = _type;
        }
        public string Display
        {
            get
            {
                // Keys do not always follow the member names. For example, Balanced reads the key
                // Profile_Balance.
                switch (Type)
                {
                    case USUserGaugeType.FuelEconomy:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_MaxFuelEconomy");
                    case USUserGaugeType.Balanced:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Balance");
                    case USUserGaugeType.Performance:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Performance");
                    case USUserGaugeType.FuelEconomyOnly:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_FuelEconomy");
                    default:
                        return String.Empty;
                }
            }
        }
    }
}
