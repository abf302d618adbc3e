/*
 * Wraps a CabStyle value and turns it into a localized label through a resource key. The member
 * name also forms the first segment of the combined area and drag keys in USApplicationModel, and
 * only Classic, ModernFront and VeryAeroDynamicFront appear in those tables.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USCabStyle
    {
        public enum CabStyle
        {
            Classic,
            ModernFront,
            VeryAeroDynamicFront,
            // Names part 005 uses.
            Flatnose,
            CabOver,
            Normal
        }

        public CabStyle Type { get; set; }
        public string Display
        {
            get
            {
                switch (Type)
                {
                    case CabStyle.Classic:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Classic");
                    case CabStyle.ModernFront:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_ModernFront"); ;
                    case CabStyle.VeryAeroDynamicFront:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_VeryAeroDynamicFront");
                    // Flatnose, CabOver and Normal have no resource key, so their label is an
                    // empty string.
                    default:
                        return String.Empty;
                }
            }
        }


        public USCabStyle(CabStyle _type)
        {
            Type = _type;
        }

        public USCabStyle() { }
    }
}
