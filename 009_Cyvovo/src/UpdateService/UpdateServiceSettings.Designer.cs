namespace UpdateService {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class UpdateServiceSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static UpdateServiceSettings defaultInstance = ((UpdateServiceSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new UpdateServiceSettings())));
        
        public static UpdateServiceSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UNDEFINED")]
        public string DoNotRemindForVersion {
            get {
                return ((string)(this["DoNotRemindForVersion"]));
            }
            set {
                this["DoNotRemindForVersion"] = value;
            }
        }
    }
}
