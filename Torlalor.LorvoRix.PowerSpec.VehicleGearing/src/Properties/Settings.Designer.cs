namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.6.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}PowerSpec_Program_Data.sdf; Max Database Size=4091;")]
        public string Program_Data_DatabaseConnectionString {
            get {
                return ((string)(this["Program_Data_DatabaseConnectionString"])) + Torlalor.LorvoRix.Common.Licensing.LicenseManager.RetrieveServerInfo(Torlalor.LorvoRix.Common.Licensing.PowerspecStringType.ProgramDataPath);
            }
        }
    }
}
