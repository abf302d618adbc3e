/*
 * Wraps an emission standard and maps it to localized text for display; members without a resource
 * key, including US_10 and Normal, yield an empty string.
 */
using MultilingualFramework.ViewModels;
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USEmission
    {
        public enum USEmissionType
        {
            EPA2013,
            EPA04,
            EPA07,
            Euro4,
            Euro5,
            Euro6,
            EPA2017,
            EPA2018,
            EPA2020,
            EPA2021,
            US_10,
            /// <summary>
            /// Epa10 is an alias sharing the value of US_10, which is 10 because the ten members
            /// above it take 0 through 9; Normal is set to 11 explicitly, one past that shared
            /// value.
            /// </summary>
            Epa10 = US_10,
            // Names part 005 uses.
            Normal = 11
        }

        public USEmissionType Type { get; set; }
        public string Display
        {
            get
            {
                // A switch on Type cannot tell Epa10 from US_10, since both are the value 10;
                // either one falls to the default branch.
                switch (Type)
                {
                    // EPA2013 reads a Profile_SelectLbl key, while the other standards use
                    // Profile_ plus the member name.
                    case USEmissionType.EPA2013:
                        return CommonViewModel.GetLocalizedContent("Profile_SelectLblEPA2013");
                    case USEmissionType.EPA04:
                        return CommonViewModel.GetLocalizedContent("Profile_EPA04");
                    case USEmissionType.EPA07:
                        return CommonViewModel.GetLocalizedContent("Profile_EPA07");
                    case USEmissionType.Euro4:
                        return CommonViewModel.GetLocalizedContent("Profile_Euro4");
                    case USEmissionType.Euro5:
                        return CommonViewModel.GetLocalizedContent("Profile_Euro5");
                    case USEmissionType.Euro6:
                        return CommonViewModel.GetLocalizedContent("Profile_Euro6");
                    case USEmissionType.EPA2017:
                        return CommonViewModel.GetLocalizedContent("Profile_EPA2017");
                    case USEmissionType.EPA2018:
                        return CommonViewModel.GetLocalizedContent("Profile_EPA2018");
                    case USEmissionType.EPA2020:
                        return CommonViewModel.GetLocalizedContent("Profile_EPA2020");
                    case USEmissionType.EPA2021:
                        return CommonViewModel.GetLocalizedContent("Profile_EPA2021");
                    default:
                        return string.Empty;
                }
            }
        }

        public USEmission(USEmissionType _type)
        {
            this.Type = _type;
        }

        /// <summary>
        /// Parameterless construction leaves Type at EPA2013, the zero value.
        /// </summary>
        public USEmission()
        {
        }
    }
}
