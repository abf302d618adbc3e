/*
 * Wraps a TrailerStyle value and turns it into a localized label. The member name forms the last
 * segment of the combined area and drag keys in USApplicationModel, where only EnclosedVan,
 * CarHauler, Tanker and FlatBed have rows, so the other members cannot complete a combined key.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USTrailer
    {
        public enum TrailerStyle
        {
            EnclosedVan,
            CarHauler,
            Tanker,
            FlatBed,
            // Names part 005 uses.
            DryVan,
            ReeferVan,
            DryVanReeferVan,
            NoTrailer
        }

        public TrailerStyle Type { get; set; }
        public string Display
        {
            get 
            {
                switch (Type)
                {
                    case TrailerStyle.EnclosedVan:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_EnclosedVan");
                    case TrailerStyle.CarHauler:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_CarHauler");;
                    case TrailerStyle.Tanker:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Tanker");;
                    case TrailerStyle.FlatBed:
                        return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_FlatBed");;
                    // DryVan, ReeferVan, DryVanReeferVan and NoTrailer have no resource key and
                    // show as empty text.
                    default:
                        return String.Empty;
                }
            }
        }


        public USTrailer(TrailerStyle _type)
        {
            Type = _type;
        }

        /// <summary>
        /// This constructor leaves Type at EnclosedVan, the member with value 0.
        /// </summary>
        public USTrailer() { }
    }
}
