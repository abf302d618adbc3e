/*
 * Wraps a sleeper cab style and gives its localized display text. Only DayCab, MidRoof and
 * RaisedRoof have resource keys, so the other three styles display as an empty string.
 */
using MultilingualFramework.ViewModels;
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USSleeper
    {
        /// <summary>
        /// Implicit values follow declaration order, with DayCab as 0, so the parameterless
        /// constructor leaves Type at DayCab.
        /// </summary>
        public enum SleeperStyle
        {
            DayCab,
            MidRoof,
            RaisedRoof,
            // Names part 005 uses.
            NoneOrUnder36,
            MoreThan38Inches,
            Over44
        }

        #region Properties

        /// <summary>
        /// Display is recomputed from Type on each read.
        /// </summary>
        public SleeperStyle Type { get; set; }
        public string Display
        {
            get
            {
                switch (Type)
                {
                    case SleeperStyle.DayCab:
                        return CommonViewModel.GetLocalizedContent("Profile_DayCab");
                    case USSleeper.SleeperStyle.MidRoof:
                        return CommonViewModel.GetLocalizedContent("Profile_MidRoof");
                    case USSleeper.SleeperStyle.RaisedRoof:
                        return CommonViewModel.GetLocalizedContent("Profile_RaisedRoof");
                    default:
                        return string.Empty;

                }
                
            }

        }

        #endregion

        public USSleeper(SleeperStyle _type)
        {
            this.Type = _type;
        }

        public USSleeper()
        {
        }
    }

}
