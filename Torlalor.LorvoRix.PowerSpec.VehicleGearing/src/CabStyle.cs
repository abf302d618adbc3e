/*
 * Pairs a cab roof style value with its localized display text, which is looked up through the
 * shared localization view model each time Display is read.
 */
using System;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class CabStyle
    {
        public enum Style
        {
            FlatRoof,
            HighRoof,
        }

        public Style Type { get; set; }

        public string Display
        {
            get
            {
                switch (Type)
                {
                    case Style.FlatRoof:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_FlatRoof");
                    case Style.HighRoof:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_LORVATRO_HighRoof");
                    // Reached only when Type holds an integer cast outside the two members, which
                    // yields an empty label.
                    default:
                        return String.Empty;
                }
            }
        }

        public CabStyle(Style _type)
        {
            Type = _type;
        }

        /// <summary>
        /// Leaves Type at FlatRoof, the enum's zero value.
        /// </summary>
        public CabStyle()
        { }
    }
}
