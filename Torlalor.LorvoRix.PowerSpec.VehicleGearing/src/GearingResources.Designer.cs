namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GearingResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GearingResources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torlalor.LorvoRix.PowerSpec.VehicleGearing.GearingResources", typeof(GearingResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string A1 {
            get {
                return ResourceManager.GetString("A1", resourceCulture);
            }
        }

        internal static string A10 {
            get {
                return ResourceManager.GetString("A10", resourceCulture);
            }
        }

        internal static string A11 {
            get {
                return ResourceManager.GetString("A11", resourceCulture);
            }
        }

        internal static string A12 {
            get {
                return ResourceManager.GetString("A12", resourceCulture);
            }
        }

        internal static string A2 {
            get {
                return ResourceManager.GetString("A2", resourceCulture);
            }
        }

        internal static string A3 {
            get {
                return ResourceManager.GetString("A3", resourceCulture);
            }
        }

        internal static string A4 {
            get {
                return ResourceManager.GetString("A4", resourceCulture);
            }
        }

        internal static string A5 {
            get {
                return ResourceManager.GetString("A5", resourceCulture);
            }
        }

        internal static string A6 {
            get {
                return ResourceManager.GetString("A6", resourceCulture);
            }
        }

        internal static string A7 {
            get {
                return ResourceManager.GetString("A7", resourceCulture);
            }
        }

        internal static string A8 {
            get {
                return ResourceManager.GetString("A8", resourceCulture);
            }
        }

        internal static string A9 {
            get {
                return ResourceManager.GetString("A9", resourceCulture);
            }
        }

        internal static string AcceptableSpecification {
            get {
                return ResourceManager.GetString("AcceptableSpecification", resourceCulture);
            }
        }

        internal static string Axle_Ratio {
            get {
                return ResourceManager.GetString("Axle_Ratio", resourceCulture);
            }
        }

        internal static string B0 {
            get {
                return ResourceManager.GetString("B0", resourceCulture);
            }
        }

        internal static string B1 {
            get {
                return ResourceManager.GetString("B1", resourceCulture);
            }
        }

        internal static string B2 {
            get {
                return ResourceManager.GetString("B2", resourceCulture);
            }
        }

        internal static string B3 {
            get {
                return ResourceManager.GetString("B3", resourceCulture);
            }
        }

        internal static string B4 {
            get {
                return ResourceManager.GetString("B4", resourceCulture);
            }
        }

        internal static string B5 {
            get {
                return ResourceManager.GetString("B5", resourceCulture);
            }
        }

        internal static string B6 {
            get {
                return ResourceManager.GetString("B6", resourceCulture);
            }
        }

        internal static string C1 {
            get {
                return ResourceManager.GetString("C1", resourceCulture);
            }
        }

        internal static string C2 {
            get {
                return ResourceManager.GetString("C2", resourceCulture);
            }
        }

        internal static string CONSISTENT {
            get {
                return ResourceManager.GetString("CONSISTENT", resourceCulture);
            }
        }

        internal static string Cruise_Speed {
            get {
                return ResourceManager.GetString("Cruise_Speed", resourceCulture);
            }
        }

        internal static string D0 {
            get {
                return ResourceManager.GetString("D0", resourceCulture);
            }
        }

        internal static string D1 {
            get {
                return ResourceManager.GetString("D1", resourceCulture);
            }
        }

        internal static string D2 {
            get {
                return ResourceManager.GetString("D2", resourceCulture);
            }
        }

        internal static string D3 {
            get {
                return ResourceManager.GetString("D3", resourceCulture);
            }
        }

        internal static string D4 {
            get {
                return ResourceManager.GetString("D4", resourceCulture);
            }
        }

        internal static string D5 {
            get {
                return ResourceManager.GetString("D5", resourceCulture);
            }
        }

        internal static string D6 {
            get {
                return ResourceManager.GetString("D6", resourceCulture);
            }
        }

        internal static string DirectDrive {
            get {
                return ResourceManager.GetString("DirectDrive", resourceCulture);
            }
        }

        internal static string engRange {
            get {
                return ResourceManager.GetString("engRange", resourceCulture);
            }
        }

        internal static string engRange65 {
            get {
                return ResourceManager.GetString("engRange65", resourceCulture);
            }
        }

        internal static string Error_Failed_Access_Sysstem_Databas {
            get {
                return ResourceManager.GetString("Error_Failed_Access_Sysstem_Databas", resourceCulture);
            }
        }

        internal static string GEARING_ADJUSTMENT_MSG {
            get {
                return ResourceManager.GetString("GEARING_ADJUSTMENT_MSG", resourceCulture);
            }
        }

        internal static string GEARING_LOWERLIMIT {
            get {
                return ResourceManager.GetString("GEARING_LOWERLIMIT", resourceCulture);
            }
        }

        internal static string GEARING_UPPERLIMIT {
            get {
                return ResourceManager.GetString("GEARING_UPPERLIMIT", resourceCulture);
            }
        }

        internal static string GearingNote {
            get {
                return ResourceManager.GetString("GearingNote", resourceCulture);
            }
        }

        internal static string GearingRecommendation_65 {
            get {
                return ResourceManager.GetString("GearingRecommendation_65", resourceCulture);
            }
        }

        internal static string GearingRecommendation_HVH {
            get {
                return ResourceManager.GetString("GearingRecommendation_HVH", resourceCulture);
            }
        }

        internal static string GearingRecommendation_INT {
            get {
                return ResourceManager.GetString("GearingRecommendation_INT", resourceCulture);
            }
        }

        internal static string GearingRecommendation_VOC {
            get {
                return ResourceManager.GetString("GearingRecommendation_VOC", resourceCulture);
            }
        }

        internal static string GoodSpecification {
            get {
                return ResourceManager.GetString("GoodSpecification", resourceCulture);
            }
        }

        internal static string Gross_Weight {
            get {
                return ResourceManager.GetString("Gross_Weight", resourceCulture);
            }
        }

        internal static string HVH {
            get {
                return ResourceManager.GetString("HVH", resourceCulture);
            }
        }

        internal static string hvhok {
            get {
                return ResourceManager.GetString("hvhok", resourceCulture);
            }
        }

        internal static string hvhStart {
            get {
                return ResourceManager.GetString("hvhStart", resourceCulture);
            }
        }

        internal static string islGNotRecomm {
            get {
                return ResourceManager.GetString("islGNotRecomm", resourceCulture);
            }
        }

        internal static string isx15F1HvhNotRecomm {
            get {
                return ResourceManager.GetString("isx15F1HvhNotRecomm", resourceCulture);
            }
        }

        internal static string isxFamily23NotRecomm {
            get {
                return ResourceManager.GetString("isxFamily23NotRecomm", resourceCulture);
            }
        }

        internal static string isxNotRecomm {
            get {
                return ResourceManager.GetString("isxNotRecomm", resourceCulture);
            }
        }

        internal static string K0 {
            get {
                return ResourceManager.GetString("K0", resourceCulture);
            }
        }

        internal static string K1 {
            get {
                return ResourceManager.GetString("K1", resourceCulture);
            }
        }

        internal static string K10 {
            get {
                return ResourceManager.GetString("K10", resourceCulture);
            }
        }

        internal static string K11 {
            get {
                return ResourceManager.GetString("K11", resourceCulture);
            }
        }

        internal static string K12 {
            get {
                return ResourceManager.GetString("K12", resourceCulture);
            }
        }

        internal static string K13 {
            get {
                return ResourceManager.GetString("K13", resourceCulture);
            }
        }

        internal static string K14 {
            get {
                return ResourceManager.GetString("K14", resourceCulture);
            }
        }

        internal static string K15 {
            get {
                return ResourceManager.GetString("K15", resourceCulture);
            }
        }

        internal static string K16 {
            get {
                return ResourceManager.GetString("K16", resourceCulture);
            }
        }

        internal static string K17 {
            get {
                return ResourceManager.GetString("K17", resourceCulture);
            }
        }

        internal static string K18 {
            get {
                return ResourceManager.GetString("K18", resourceCulture);
            }
        }

        internal static string K19 {
            get {
                return ResourceManager.GetString("K19", resourceCulture);
            }
        }

        internal static string K2 {
            get {
                return ResourceManager.GetString("K2", resourceCulture);
            }
        }

        internal static string K20 {
            get {
                return ResourceManager.GetString("K20", resourceCulture);
            }
        }

        internal static string K21 {
            get {
                return ResourceManager.GetString("K21", resourceCulture);
            }
        }

        internal static string K22 {
            get {
                return ResourceManager.GetString("K22", resourceCulture);
            }
        }

        internal static string K23 {
            get {
                return ResourceManager.GetString("K23", resourceCulture);
            }
        }

        internal static string K24 {
            get {
                return ResourceManager.GetString("K24", resourceCulture);
            }
        }

        internal static string K25 {
            get {
                return ResourceManager.GetString("K25", resourceCulture);
            }
        }

        internal static string K26 {
            get {
                return ResourceManager.GetString("K26", resourceCulture);
            }
        }

        internal static string K27 {
            get {
                return ResourceManager.GetString("K27", resourceCulture);
            }
        }

        internal static string K28 {
            get {
                return ResourceManager.GetString("K28", resourceCulture);
            }
        }

        internal static string K3 {
            get {
                return ResourceManager.GetString("K3", resourceCulture);
            }
        }

        internal static string K4 {
            get {
                return ResourceManager.GetString("K4", resourceCulture);
            }
        }

        internal static string K5 {
            get {
                return ResourceManager.GetString("K5", resourceCulture);
            }
        }

        internal static string K6 {
            get {
                return ResourceManager.GetString("K6", resourceCulture);
            }
        }

        internal static string K7 {
            get {
                return ResourceManager.GetString("K7", resourceCulture);
            }
        }

        internal static string K8 {
            get {
                return ResourceManager.GetString("K8", resourceCulture);
            }
        }

        internal static string K9 {
            get {
                return ResourceManager.GetString("K9", resourceCulture);
            }
        }

        internal static string LBS {
            get {
                return ResourceManager.GetString("LBS", resourceCulture);
            }
        }

        internal static string LBS1 {
            get {
                return ResourceManager.GetString("LBS1", resourceCulture);
            }
        }

        internal static string LNH {
            get {
                return ResourceManager.GetString("LNH", resourceCulture);
            }
        }

        internal static string LowGear_Ratio {
            get {
                return ResourceManager.GetString("LowGear_Ratio", resourceCulture);
            }
        }

        internal static string MPH {
            get {
                return ResourceManager.GetString("MPH", resourceCulture);
            }
        }

        internal static string mustSelect {
            get {
                return ResourceManager.GetString("mustSelect", resourceCulture);
            }
        }

        internal static string NoAssessmentAvailable {
            get {
                return ResourceManager.GetString("NoAssessmentAvailable", resourceCulture);
            }
        }

        internal static string noMsg {
            get {
                return ResourceManager.GetString("noMsg", resourceCulture);
            }
        }

        internal static string NoRecommendationMsg {
            get {
                return ResourceManager.GetString("NoRecommendationMsg", resourceCulture);
            }
        }

        internal static string NOTCONSISTENT {
            get {
                return ResourceManager.GetString("NOTCONSISTENT", resourceCulture);
            }
        }

        internal static string ooo {
            get {
                return ResourceManager.GetString("ooo", resourceCulture);
            }
        }

        internal static string Optimum_MasterText_Trans {
            get {
                return ResourceManager.GetString("Optimum_MasterText_Trans", resourceCulture);
            }
        }

        internal static string Optimum_MasterText1 {
            get {
                return ResourceManager.GetString("Optimum_MasterText1", resourceCulture);
            }
        }

        internal static string Optimum_MasterText3 {
            get {
                return ResourceManager.GetString("Optimum_MasterText3", resourceCulture);
            }
        }

        internal static string OverDrive {
            get {
                return ResourceManager.GetString("OverDrive", resourceCulture);
            }
        }

        internal static string PCNT {
            get {
                return ResourceManager.GetString("PCNT", resourceCulture);
            }
        }

        internal static string PerformanceNote {
            get {
                return ResourceManager.GetString("PerformanceNote", resourceCulture);
            }
        }

        internal static string POWERSPEC_CAPTION {
            get {
                return ResourceManager.GetString("POWERSPEC_CAPTION", resourceCulture);
            }
        }

        internal static string Recomm_Avoid_65 {
            get {
                return ResourceManager.GetString("Recomm_Avoid_65", resourceCulture);
            }
        }

        internal static string Recomm_Avoid_INT {
            get {
                return ResourceManager.GetString("Recomm_Avoid_INT", resourceCulture);
            }
        }

        internal static string Recomm_ISX15F1_DirectDrive_65 {
            get {
                return ResourceManager.GetString("Recomm_ISX15F1_DirectDrive_65", resourceCulture);
            }
        }

        internal static string Recomm_ISX15F1_DirectDrive_INT {
            get {
                return ResourceManager.GetString("Recomm_ISX15F1_DirectDrive_INT", resourceCulture);
            }
        }

        internal static string Recomm_ISX15F1_OverDrive_65 {
            get {
                return ResourceManager.GetString("Recomm_ISX15F1_OverDrive_65", resourceCulture);
            }
        }

        internal static string Recomm_ISX15F1_OverDrive_INT {
            get {
                return ResourceManager.GetString("Recomm_ISX15F1_OverDrive_INT", resourceCulture);
            }
        }

        internal static string RecommDeclaimer_bullet1 {
            get {
                return ResourceManager.GetString("RecommDeclaimer_bullet1", resourceCulture);
            }
        }

        internal static string RecommDeclaimer_bullet2 {
            get {
                return ResourceManager.GetString("RecommDeclaimer_bullet2", resourceCulture);
            }
        }

        internal static string RecommDeclaimer_bullet3 {
            get {
                return ResourceManager.GetString("RecommDeclaimer_bullet3", resourceCulture);
            }
        }

        internal static string RecommDeclaimer_bullet4 {
            get {
                return ResourceManager.GetString("RecommDeclaimer_bullet4", resourceCulture);
            }
        }

        internal static string RecommDeclaimer_bullet5 {
            get {
                return ResourceManager.GetString("RecommDeclaimer_bullet5", resourceCulture);
            }
        }

        internal static string RecommDeclaimer_bullet6 {
            get {
                return ResourceManager.GetString("RecommDeclaimer_bullet6", resourceCulture);
            }
        }

        internal static string RecommDeclaimer1 {
            get {
                return ResourceManager.GetString("RecommDeclaimer1", resourceCulture);
            }
        }

        internal static string RecommDeclaimer2 {
            get {
                return ResourceManager.GetString("RecommDeclaimer2", resourceCulture);
            }
        }

        internal static string RecommDeclaimer3 {
            get {
                return ResourceManager.GetString("RecommDeclaimer3", resourceCulture);
            }
        }

        internal static string REVPM {
            get {
                return ResourceManager.GetString("REVPM", resourceCulture);
            }
        }

        internal static string RPM {
            get {
                return ResourceManager.GetString("RPM", resourceCulture);
            }
        }

        internal static string RPM55 {
            get {
                return ResourceManager.GetString("RPM55", resourceCulture);
            }
        }

        internal static string RPM65 {
            get {
                return ResourceManager.GetString("RPM65", resourceCulture);
            }
        }

        internal static string RPMError {
            get {
                return ResourceManager.GetString("RPMError", resourceCulture);
            }
        }

        internal static string RPMINT {
            get {
                return ResourceManager.GetString("RPMINT", resourceCulture);
            }
        }

        internal static string select {
            get {
                return ResourceManager.GetString("select", resourceCulture);
            }
        }

        internal static string SELECT_AXLE_STRING {
            get {
                return ResourceManager.GetString("SELECT_AXLE_STRING", resourceCulture);
            }
        }

        internal static string SELECT_TIRE_STRING {
            get {
                return ResourceManager.GetString("SELECT_TIRE_STRING", resourceCulture);
            }
        }

        internal static string SELECT_TRANS_HVH {
            get {
                return ResourceManager.GetString("SELECT_TRANS_HVH", resourceCulture);
            }
        }

        internal static string SELECT_TRANS_LNH {
            get {
                return ResourceManager.GetString("SELECT_TRANS_LNH", resourceCulture);
            }
        }

        internal static string SpecificationNotMeet {
            get {
                return ResourceManager.GetString("SpecificationNotMeet", resourceCulture);
            }
        }

        internal static string SpecificationNotToUse {
            get {
                return ResourceManager.GetString("SpecificationNotToUse", resourceCulture);
            }
        }

        internal static string Startability {
            get {
                return ResourceManager.GetString("Startability", resourceCulture);
            }
        }

        internal static string StartMin {
            get {
                return ResourceManager.GetString("StartMin", resourceCulture);
            }
        }

        internal static string StartMin1 {
            get {
                return ResourceManager.GetString("StartMin1", resourceCulture);
            }
        }

        internal static string TEXTBOX_VALIDATION_MSG {
            get {
                return ResourceManager.GetString("TEXTBOX_VALIDATION_MSG", resourceCulture);
            }
        }

        internal static string Tire_Size {
            get {
                return ResourceManager.GetString("Tire_Size", resourceCulture);
            }
        }

        internal static string Top1Error {
            get {
                return ResourceManager.GetString("Top1Error", resourceCulture);
            }
        }

        internal static string Top2Error {
            get {
                return ResourceManager.GetString("Top2Error", resourceCulture);
            }
        }

        internal static string TopGear_Ratio {
            get {
                return ResourceManager.GetString("TopGear_Ratio", resourceCulture);
            }
        }

        internal static string UT_FEET_POND {
            get {
                return ResourceManager.GetString("UT_FEET_POND", resourceCulture);
            }
        }

        internal static string VOCSTRAIGHT {
            get {
                return ResourceManager.GetString("VOCSTRAIGHT", resourceCulture);
            }
        }

        internal static string VOCTRACTOR {
            get {
                return ResourceManager.GetString("VOCTRACTOR", resourceCulture);
            }
        }
    }
}
