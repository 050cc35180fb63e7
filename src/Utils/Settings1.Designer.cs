namespace Utils {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0" +
        ".0")]
    internal sealed partial class Settings1 : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));
        
        public static Settings1 Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentGcodeFileNames {
            get {
                return ((string)(this["RecentGcodeFileNames"]));
            }
            set {
                this["RecentGcodeFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentPcodeFileNames {
            get {
                return ((string)(this["RecentPcodeFileNames"]));
            }
            set {
                this["RecentPcodeFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentStlFileNames {
            get {
                return ((string)(this["RecentStlFileNames"]));
            }
            set {
                this["RecentStlFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentStepFileNames {
            get {
                return ((string)(this["RecentStepFileNames"]));
            }
            set {
                this["RecentStepFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentPlotFileNames {
            get {
                return ((string)(this["RecentPlotFileNames"]));
            }
            set {
                this["RecentPlotFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentDxfFileNames {
            get {
                return ((string)(this["RecentDxfFileNames"]));
            }
            set {
                this["RecentDxfFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentDrlFileNames {
            get {
                return ((string)(this["RecentDrlFileNames"]));
            }
            set {
                this["RecentDrlFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentGbrFileNames {
            get {
                return ((string)(this["RecentGbrFileNames"]));
            }
            set {
                this["RecentGbrFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentCNCFileNames {
            get {
                return ((string)(this["RecentCNCFileNames"]));
            }
            set {
                this["RecentCNCFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentNCFileNames {
            get {
                return ((string)(this["RecentNCFileNames"]));
            }
            set {
                this["RecentNCFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentPlyFileNames {
            get {
                return ((string)(this["RecentPlyFileNames"]));
            }
            set {
                this["RecentPlyFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentFontFileNames {
            get {
                return ((string)(this["RecentFontFileNames"]));
            }
            set {
                this["RecentFontFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentSMSFileNames {
            get {
                return ((string)(this["RecentSMSFileNames"]));
            }
            set {
                this["RecentSMSFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentShellFileNames {
            get {
                return ((string)(this["RecentShellFileNames"]));
            }
            set {
                this["RecentShellFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentProjectFileNames {
            get {
                return ((string)(this["RecentProjectFileNames"]));
            }
            set {
                this["RecentProjectFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentHyBitmapFileNames {
            get {
                return ((string)(this["RecentHyBitmapFileNames"]));
            }
            set {
                this["RecentHyBitmapFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentPDFFileNames {
            get {
                return ((string)(this["RecentPDFFileNames"]));
            }
            set {
                this["RecentPDFFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentPCDFileNames {
            get {
                return ((string)(this["RecentPCDFileNames"]));
            }
            set {
                this["RecentPCDFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentCSVFileNames {
            get {
                return ((string)(this["RecentCSVFileNames"]));
            }
            set {
                this["RecentCSVFileNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentUnsuportedFileNames {
            get {
                return ((string)(this["RecentUnsuportedFileNames"]));
            }
            set {
                this["RecentUnsuportedFileNames"] = value;
            }
        }
    }
}
