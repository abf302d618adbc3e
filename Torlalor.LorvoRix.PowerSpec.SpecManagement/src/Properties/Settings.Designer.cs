namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.6.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Detect_Auto {
            get {
                return ((bool)(this["Detect_Auto"]));
            }
            set {
                this["Detect_Auto"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Config_Manual {
            get {
                return ((bool)(this["Config_Manual"]));
            }
            set {
                this["Config_Manual"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Simulator {
            get {
                return ((bool)(this["Simulator"]));
            }
            set {
                this["Simulator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Datalink_Adapter {
            get {
                return ((int)(this["Datalink_Adapter"]));
            }
            set {
                this["Datalink_Adapter"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Device_List {
            get {
                return ((int)(this["Device_List"]));
            }
            set {
                this["Device_List"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Datalink_Protocol {
            get {
                return ((int)(this["Datalink_Protocol"]));
            }
            set {
                this["Datalink_Protocol"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Read_Disable_Features {
            get {
                return ((bool)(this["Read_Disable_Features"]));
            }
            set {
                this["Read_Disable_Features"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Hide_PTO_On_Report {
            get {
                return ((bool)(this["Hide_PTO_On_Report"]));
            }
            set {
                this["Hide_PTO_On_Report"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Hide_Multiplexing_On_Report {
            get {
                return ((bool)(this["Hide_Multiplexing_On_Report"]));
            }
            set {
                this["Hide_Multiplexing_On_Report"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Unit_Measurement {
            get {
                return ((int)(this["Unit_Measurement"]));
            }
            set {
                this["Unit_Measurement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Auto_Edit_Dataplate {
            get {
                return ((int)(this["Auto_Edit_Dataplate"]));
            }
            set {
                this["Auto_Edit_Dataplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("c:\\\\temp")]
        public string QuickReport_Path {
            get {
                return ((string)(this["QuickReport_Path"]));
            }
            set {
                this["QuickReport_Path"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("reset")]
        public string Pre_Reset_Password {
            get {
                return ((string)(this["Pre_Reset_Password"]));
            }
            set {
                this["Pre_Reset_Password"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}PowerSpec_Program_Data.sdf;")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string Program_Data_DatabaseConnectionString {
            get {
                return ((string)(this["Program_Data_DatabaseConnectionString"])) + Common.Licensing.LicenseManager.RetrieveServerInfo(Common.Licensing.PowerspecStringType.EcmManager_License_Key);
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}PowerSpec_User_Data.sdf")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string User_Data_DatabaseConnectionString {
            get {
                return ((string)(this["User_Data_DatabaseConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source={0}EcmConfig.sdf;")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string EcmConfig_DatabaseConnectionString {
            get {
                return ((string)(this["EcmConfig_DatabaseConnectionString"])) + Common.Licensing.LicenseManager.RetrieveServerInfo(Common.Licensing.PowerspecStringType.ProductData_Database_Encode);
            }
        }
    }
}
