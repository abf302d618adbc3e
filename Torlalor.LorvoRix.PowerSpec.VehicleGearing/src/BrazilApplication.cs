/*
 * Wraps one Brazil application type so it can be shown as localized text. The Type property holds
 * an enum member, and Display turns it into a localized label each time it is read.
 * BrazilApplicationModel reads Type to pick its drag, area and rolling figures, so the member
 * chosen here drives those values.
 */
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilApplication
    {
        /// <summary>
        /// Some members carry explicit values, so the numbering has gaps. Bulk through Container
        /// are 0 to 4, DryCargo is 6, Forestry 8, GeneralCargo 11 and Grains 12, Mining 15 and
        /// Mixer 16, then Sider 19 through Wood 25. Values such as 5, 7 or 13 name no member, but a
        /// cast can still store them.
        /// </summary>
        public enum BrazilApplicationType
        {
            BrazilApp_Bulk,
            BrazilApp_Chest,
            BrazilApp_Compactor,
            BrazilApp_Construction,
            BrazilApp_Container,
            BrazilApp_DryCargo = 6,
            BrazilApp_Forestry = 8,
            BrazilApp_GeneralCargo = 11,
            BrazilApp_Grains,
            BrazilApp_Mining = 15,
            BrazilApp_Mixer,
            BrazilApp_Sider = 19,
            BrazilApp_Stork,
            BrazilApp_SugarCane,
            BrazilApp_Tank,
            BrazilApp_Tipper,
            BrazilApp_TravelingCrane,
            BrazilApp_Wood
        }

        //Stores Application Type.
        public BrazilApplicationType Type { get; set; }

        //Accessor
        public string Display
        {
            // Nothing is cached, so the label follows the current Type and localization on every
            // read. Each named member maps to the key "Gearing_" plus the member's name; for
            // example, BrazilApp_Mixer reads "Gearing_BrazilApp_Mixer".
            get
            {
                switch (Type)
                {
                    case BrazilApplicationType.BrazilApp_Bulk:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Bulk");
                    case BrazilApplicationType.BrazilApp_Chest:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Chest");
                    case BrazilApplicationType.BrazilApp_Compactor:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Compactor");
                    case BrazilApplicationType.BrazilApp_Construction:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Construction");
                    case BrazilApplicationType.BrazilApp_Container:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Container");
                    case BrazilApplicationType.BrazilApp_DryCargo:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_DryCargo");
                    case BrazilApplicationType.BrazilApp_Forestry:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Forestry");
                    case BrazilApplicationType.BrazilApp_GeneralCargo:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_GeneralCargo");
                    case BrazilApplicationType.BrazilApp_Grains:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Grains");
                    case BrazilApplicationType.BrazilApp_Mining:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Mining");
                    case BrazilApplicationType.BrazilApp_Mixer:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Mixer");
                    case BrazilApplicationType.BrazilApp_Sider:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Sider");
                    case BrazilApplicationType.BrazilApp_Stork:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Stork");
                    case BrazilApplicationType.BrazilApp_SugarCane:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_SugarCane");
                    case BrazilApplicationType.BrazilApp_Tank:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Tank");
                    case BrazilApplicationType.BrazilApp_Tipper:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Tipper");
                    case BrazilApplicationType.BrazilApp_TravelingCrane:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_TravelingCrane");
                    case BrazilApplicationType.BrazilApp_Wood:
                        return CommonViewModel.GetLocalizedContent("Gearing_BrazilApp_Wood");
                    // Reached only by a numeric value with no named member, such as
                    // (BrazilApplicationType)5; that value yields an empty label and no lookup is
                    // made.
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Stores the given member as is; nothing checks that it is a named value.
        /// </summary>
        public BrazilApplication(BrazilApplicationType _type)
        {
            Type = _type;
        }

        /// <summary>
        /// Type keeps the enum default 0, which is BrazilApp_Bulk, so Display shows the Bulk label
        /// until Type is set.
        /// </summary>
        public BrazilApplication() { }
    }
}
