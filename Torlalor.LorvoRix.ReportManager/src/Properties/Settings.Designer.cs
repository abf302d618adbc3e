namespace Torlalor.LorvoRix.ReportManager.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.6.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}PowerSpec_User_Data.sdf;Max Database Size=4091")]
        public string ReportDatabaseConnectionString {
            get {
                return ((string)(this["ReportDatabaseConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}PowerSpec_Program_Data.sdf;Max Database Size=4091;")]
        public string ReportDatabaseInDemoMode {
            get {
                return ((string)(this["ReportDatabaseInDemoMode"])) + global::Torlalor.LorvoRix.Common.Licensing.LicenseManager.RetrieveServerInfo(global::Torlalor.LorvoRix.Common.Licensing.PowerspecStringType.COMMON_Q);
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}EcmConfig.sdf;Max Database Size=4091;")]
        public string EcmConfigDatabase {
            get {
                return ((string)(this["EcmConfigDatabase"])) + global::Torlalor.LorvoRix.Common.Licensing.LicenseManager.RetrieveServerInfo(global::Torlalor.LorvoRix.Common.Licensing.PowerspecStringType.COMMON_Q);
            }
        }
    }
}
