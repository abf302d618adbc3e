using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Wraps a cab style and gives it a localized display name; cab style decides the frontal area
    /// for some applications.
    /// </summary>
    public class BrazilCabStyle
    {
        /// <summary>
        /// Enum for Cab type.
        /// </summary>
        public enum Style
        {
            /// <summary>
            /// Low cab.
            /// </summary>
            FlatRoof,

            /// <summary>
            /// High cab.
            /// </summary>
            HighRoof
        }

        /// <summary>
        /// Variable that holds the cab type.
        /// </summary>
        public Style Type { get; set; }

        /// <summary>
        /// The localization keys use the "Gearing_LORVATRO_" prefix instead of "Gearing_Brazil", so
        /// these labels come from shared entries.
        /// </summary>
        public string Display
        {
            get
            {
                switch (Type)
                {
                    case Style.FlatRoof:
                        return CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_FlatRoof");
                    case Style.HighRoof:
                        return CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_HighRoof");
                }
                // A number cast into Style with no matching member gives an empty name.
                return string.Empty;
            }
        }

        public BrazilCabStyle(Style _type)
        {
            Type = _type;
        }

        /// <summary>
        /// The parameterless constructor leaves Type at 0, which is FlatRoof.
        /// </summary>
        public BrazilCabStyle() { }
    }
}
