namespace syneVo.Properties {
    
    
    /// <summary>
    /// Benutzereinstellungen des Programms (Textgrößen der Mobil-UDV, freie Fasern im LWL-Dijkstra-Dialog)
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MobileUDV_Textgroesse_Themenbaum {
            get {
                return ((float)(this["MobileUDV_Textgroesse_Themenbaum"]));
            }
            set {
                this["MobileUDV_Textgroesse_Themenbaum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MobileUDV_Textgroesse_Tabelle {
            get {
                return ((float)(this["MobileUDV_Textgroesse_Tabelle"]));
            }
            set {
                this["MobileUDV_Textgroesse_Tabelle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MobileUDV_Textgroesse_Tabellenueberschrift {
            get {
                return ((float)(this["MobileUDV_Textgroesse_Tabellenueberschrift"]));
            }
            set {
                this["MobileUDV_Textgroesse_Tabellenueberschrift"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MobileUDV_Textgroesse_EigFen {
            get {
                return ((float)(this["MobileUDV_Textgroesse_EigFen"]));
            }
            set {
                this["MobileUDV_Textgroesse_EigFen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MobileUDV_Textgroesse_Strukturbaum {
            get {
                return ((float)(this["MobileUDV_Textgroesse_Strukturbaum"]));
            }
            set {
                this["MobileUDV_Textgroesse_Strukturbaum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MobileUDV_Textgroesse_Fenster {
            get {
                return ((float)(this["MobileUDV_Textgroesse_Fenster"]));
            }
            set {
                this["MobileUDV_Textgroesse_Fenster"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FormPrjLWLDijkstra_FreieFasern {
            get {
                return ((string)(this["FormPrjLWLDijkstra_FreieFasern"]));
            }
            set {
                this["FormPrjLWLDijkstra_FreieFasern"] = value;
            }
        }
    }
}
