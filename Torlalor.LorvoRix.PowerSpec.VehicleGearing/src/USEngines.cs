/*
 * Wraps an engine model type and yields its localized display name. The enum lists two groups: the
 * first twenty-six members, each with its own resource key in Display, and a later group of names
 * that reach the default branch and display as empty text. GetEngineKey in the horse power model
 * gives each first-group member a database model name, for some only under certain emission types.
 * Later-group members get an empty key there.
 */
using MultilingualFramework.ViewModels;
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USEngines
    {
        /// <summary>
        /// Values are implicit and follow declaration order, so Isx15 is 0 and the later group
        /// starts at 26 with ISX15_EPA2013; adding a member anywhere but the end renumbers
        /// everything after it.
        /// </summary>
        public enum USEnginesType
        {
            Isx15,
            SmartAdvantage_ISX15,
            Isx12,
            SmartAdvantage_ISX12,
            Isb10_13,
            Isl10_13,
            IsbG,
            IslG,
            Isx12G,
            Ism,
            Isv,
            X15,
            X15_SmartAdvantage,
            L9,
            B67,
            X15_Efficiency,
            X15_Performace,
            X12,
            ISX12N,
            L9N,
            B67N,
            X12_SmartAdvantage,
            X15_Productivity,
            X15_Efficiency_EX,
            X15_Productivity_Efficiency_Hardware,
            X15_Productivity_Performance_Hardware,
            // Names part 005 uses.
            ISX15_EPA2013,
            ISX15_Efficiency,
            ISX15_Performance,
            ISX15,
            ISX15_SmartAdvantage,
            ISX12,
            ISX12_SmartAdvantage,
            ISB1013,
            ISL1013,
            ISBG,
            ISLG,
            ISX12G,
            ISM,
            ISV,
            ISX15_Productivity,
            ISX15_Efficiency_EX,
            B6_7,
            B6_7N,
            X15_Integrated,
            X15_Performance,
            X10_Efficiency_Integrated,
            X10_Efficiency_Unchained,
            ISC_Electronic,
            ISC_Mechanical,
            X12_Magnum,
            ISL_Electronic_CM2250,
            X15_Series_Efficiency,
            X10_Performance_Integrated,
            X10_Performance_Unchained
        }

        #region Properties

        /// <summary>
        /// Display is computed from Type on every read, so changing Type changes the text at once;
        /// nothing is cached.
        /// </summary>
        public USEnginesType Type { get; set; }
        public string Display
        {
            get
            {
                // Every first-group member has exactly one case here. The order of cases differs
                // from the enum order but has no effect, since each case tests a single value.
                switch (Type)
                {
                    case USEnginesType.Isx15:
                        return CommonViewModel.GetLocalizedContent("Profile_Isx15");
                    case USEnginesType.SmartAdvantage_ISX15:
                        return CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX15");
                    case USEnginesType.Isx12:
                        return CommonViewModel.GetLocalizedContent("Profile_Isx12");
                    case USEnginesType.SmartAdvantage_ISX12:
                        return CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX12");
                    case USEnginesType.Isb10_13:
                        return CommonViewModel.GetLocalizedContent("Profile_Isb10_13");
                    case USEnginesType.Isl10_13:
                        return CommonViewModel.GetLocalizedContent("Profile_Isl10_13");
                    case USEnginesType.IsbG:
                        return CommonViewModel.GetLocalizedContent("Profile_IsbG");
                    case USEnginesType.IslG:
                        return CommonViewModel.GetLocalizedContent("Profile_IslG");
                    case USEnginesType.Isx12G:
                        return CommonViewModel.GetLocalizedContent("Profile_Isx12G");
                    case USEnginesType.Ism:
                        return CommonViewModel.GetLocalizedContent("Profile_Ism");
                    case USEnginesType.Isv:
                        return CommonViewModel.GetLocalizedContent("Profile_Isv");
                    case USEnginesType.X15:
                        return CommonViewModel.GetLocalizedContent("Profile_X15");
                    case USEnginesType.X15_Efficiency:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency");
                    // The member spelled X15_Performace reads the Profile_X15_Performance key; the
                    // later X15_Performance member does not reach this case.
                    case USEnginesType.X15_Performace:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_Performance");
                    case USEnginesType.X15_SmartAdvantage:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_SmartAdvantage");
                    case USEnginesType.L9:
                        return CommonViewModel.GetLocalizedContent("Profile_L9");
                    case USEnginesType.B67:
                        return CommonViewModel.GetLocalizedContent("Profile_B67");
                    case USEnginesType.X12:
                        return CommonViewModel.GetLocalizedContent("Profile_X12");
                    case USEnginesType.X12_SmartAdvantage:
                        return CommonViewModel.GetLocalizedContent("Profile_X12_SmartAdvantage");
                    case USEnginesType.ISX12N:
                        return CommonViewModel.GetLocalizedContent("Profile_ISX12N");
                    case USEnginesType.L9N:
                        return CommonViewModel.GetLocalizedContent("Profile_L9N");
                    case USEnginesType.B67N:
                        return CommonViewModel.GetLocalizedContent("Profile_B67N");
                    case USEnginesType.X15_Efficiency_EX:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency_EX");
                    case USEnginesType.X15_Productivity:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_Productivity");

                    // Both hardware variants of the Productivity engine get their own keys rather
                    // than sharing the plain Productivity text.
                    case USEnginesType.X15_Productivity_Efficiency_Hardware:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_Productivity_Efficiency_Hardware");
                    case USEnginesType.X15_Productivity_Performance_Hardware:
                        return CommonViewModel.GetLocalizedContent("Profile_X15_Productivity_Performance_Hardware");
                    // Every member from ISX15_EPA2013 onwards lands here, so those members show as
                    // empty text in any list built from Display.
                    default:
                        return string.Empty;

                }
                
            }

        }
        #endregion

        public USEngines(USEnginesType _type)
        {
            this.Type = _type;
        }

        /// <summary>
        /// Leaves Type at Isx15, the zero value, until a caller sets it.
        /// </summary>
        public USEngines()
        {
        }

    }
}
