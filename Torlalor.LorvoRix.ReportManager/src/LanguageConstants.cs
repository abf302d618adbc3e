namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Ids of the texts the reports look up with CommonViewModel.GetLocalizedContent. (Missing own code.)
    /// </summary>
    public static class LanguageConstants
    {
        public const string Report_FormatFeatureMsgEngine_Feature_Settings_Report = "Report_FormatFeatureMsgEngine_Feature_Settings_Report";
        public const string Report_FormatFeatureTitleFeatureSpec = "Report_FormatFeatureTitleFeatureSpec";
        public const string Common_LblEnable = "Common_LblEnable";
        public const string Common_LblDisable = "Common_LblDisable";
        public const string Common_LblYes = "Common_LblYes";
        public const string Common_LblNo = "Common_LblNo";
        public const string UISpec_PCC_Predictive = "UISpec_PCC_Predictive";
    }

    /// <summary>
    /// Engine module ids the reports single out. (Missing own code; the id of this module is not known
    /// from the project, so it is -1, which no module id equals.)
    /// </summary>
    public enum ModuleType
    {
        MainECM_Ford_19L = -1,
    }

    /// <summary>
    /// Marks a class whose exceptions are caught and logged where it is called. (Missing own code; a
    /// marker only: the callers catch and log themselves.)
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method)]
    public sealed class CatchExceptionAttribute : System.Attribute
    {
    }
}
