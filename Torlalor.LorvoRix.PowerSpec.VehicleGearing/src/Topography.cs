/*
 * Names the steepness of terrain, plain, hill or mountain, which RoadSurface combines with its
 * surface type to pick a grade table; Display gives the localized name.
 */
using System;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class Topography
    {
        public Topography()
        {
            // Plain is also the enum's zero value, so this matches a default-initialized Type.
            Type = TopographyType.Plain;
        }

        public TopographyType Type { get; set; }

        public enum TopographyType
        {
            Plain,
            Hill,
            Mountain
        }

        public string Display
        {
            get
            {
                switch (Type)
                {
                    case TopographyType.Hill:
                        return CommonViewModel.GetLocalizedContent("Gearing_Hill");

                    case TopographyType.Mountain:
                        return CommonViewModel.GetLocalizedContent("Gearing_Mountain");

                    case TopographyType.Plain:
                        return CommonViewModel.GetLocalizedContent("Gearing_Plain");

                    // Reached only for values cast from outside the enum.
                    default:
                        return String.Empty;
                }
            }
        }

        public Topography(TopographyType _type)
        {
            Type = _type;
        }
    }
}
