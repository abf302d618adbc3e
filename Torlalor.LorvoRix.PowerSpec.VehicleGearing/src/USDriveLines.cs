/*
 * Wraps a drive line type and turns it into localized display text through
 * CommonViewModel.GetLocalizedContent, with one resource key for each of six types and an empty
 * string for the rest.
 */
using MultilingualFramework.ViewModels;
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USDriveLines
    {
        /// <summary>
        /// Members take implicit values from zero in declaration order, so inserting one shifts the
        /// numbers of every member after it.
        /// </summary>
        public enum USDriveLinesType
        {
            Manual,
            AutomatedSingleClutch,
            AutomatedDualClutch,
            PowerShiftTorqueConvertorAutomatic,
            Integrated,
            Endurant,
            // Names part 005 uses.
            VariableRatio,
            Fourwheel_DriveAwdChainCaseLockedMechanicallyOrElectronically,
            Normal
        }

        #region Properties

        public USDriveLinesType Type { get; set; }

        public string Display
        {
            get
            {
                switch (Type)
                {
                    case USDriveLinesType.Manual:
                        return CommonViewModel.GetLocalizedContent("Gearing_Manual");
                    case USDriveLinesType.AutomatedSingleClutch:
                        return CommonViewModel.GetLocalizedContent("Gearing_AutomatedSingleClutch");
                    case USDriveLinesType.AutomatedDualClutch:
                        return CommonViewModel.GetLocalizedContent("Gearing_AutomatedDualClutch");
                    case USDriveLinesType.PowerShiftTorqueConvertorAutomatic:
                        return CommonViewModel.GetLocalizedContent("Gearing_PowerShiftTorqueConvertorAutomatic");
                    // Integrated and Endurant read Profile_ keys, unlike the Gearing_ keys of the
                    // first four types.
                    case USDriveLinesType.Integrated:
                        return CommonViewModel.GetLocalizedContent("Profile_IntegratedLabel");
                    case USDriveLinesType.Endurant:
                        return CommonViewModel.GetLocalizedContent("Profile_EndurantLabel");
                    default:
                        return string.Empty;

                }
                
            }

        }
        #endregion


        public USDriveLines(USDriveLinesType _type)
        {
            this.Type = _type;
        }

        /// <summary>
        /// Leaves Type at its default, Manual, the zero value.
        /// </summary>
        public USDriveLines()
        {
        }

    }

}
