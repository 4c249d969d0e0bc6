namespace HexGenSizer.Properties {
    
    
    /// <summary>
    ///   The user's settings, kept between runs: the current configuration file and the 3D view's
    ///   background colours.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NexHex.dat")]
        public string HexFileSetting {
            get {
                return ((string)(this["HexFileSetting"]));
            }
            set {
                this["HexFileSetting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFBDD2D9")]
        public global::System.Windows.Media.Color TopColor {
            get {
                return ((global::System.Windows.Media.Color)(this["TopColor"]));
            }
            set {
                this["TopColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF949A9C")]
        public global::System.Windows.Media.Color BottomColor {
            get {
                return ((global::System.Windows.Media.Color)(this["BottomColor"]));
            }
            set {
                this["BottomColor"] = value;
            }
        }
    }
}
