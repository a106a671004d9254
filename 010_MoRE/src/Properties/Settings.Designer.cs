//------------------------------------------------------------------------------
// Einstellungen der MoRE-Dialoge (sonst vom Einstellungs-Designer erzeugt): zuletzt gewählte
// Rechenstapel, Jahre, Stoffe, Szenarien usw., benutzerbezogen gespeichert.
//------------------------------------------------------------------------------

namespace MoRE.Rechenkern.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BilanzZeitraum
        {
            get { return ((string)(this["BilanzZeitraum"])); }
            set { this["BilanzZeitraum"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FrachtBerechnung_Beprobungsarten
        {
            get { return ((string)(this["FrachtBerechnung_Beprobungsarten"])); }
            set { this["FrachtBerechnung_Beprobungsarten"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FrachtBerechnung_Jahre
        {
            get { return ((string)(this["FrachtBerechnung_Jahre"])); }
            set { this["FrachtBerechnung_Jahre"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FrachtBerechnung_Probenarten
        {
            get { return ((string)(this["FrachtBerechnung_Probenarten"])); }
            set { this["FrachtBerechnung_Probenarten"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FrachtBerechnung_Stoffe
        {
            get { return ((string)(this["FrachtBerechnung_Stoffe"])); }
            set { this["FrachtBerechnung_Stoffe"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Jahre
        {
            get { return ((string)(this["Jahre"])); }
            set { this["Jahre"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_ErgebnisSatz_Eintraege
        {
            get { return ((string)(this["KKM_ErgebnisSatz_Eintraege"])); }
            set { this["KKM_ErgebnisSatz_Eintraege"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_Rechenlauf_Eintraege
        {
            get { return ((string)(this["KKM_Rechenlauf_Eintraege"])); }
            set { this["KKM_Rechenlauf_Eintraege"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_Rechenstapel
        {
            get { return ((string)(this["KKM_Rechenstapel"])); }
            set { this["KKM_Rechenstapel"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_StoffFilter
        {
            get { return ((string)(this["KKM_StoffFilter"])); }
            set { this["KKM_StoffFilter"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_Szenario
        {
            get { return ((string)(this["KKM_Szenario"])); }
            set { this["KKM_Szenario"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_SzenarioArt
        {
            get { return ((string)(this["KKM_SzenarioArt"])); }
            set { this["KKM_SzenarioArt"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_ZeitBis
        {
            get { return ((string)(this["KKM_ZeitBis"])); }
            set { this["KKM_ZeitBis"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KKM_ZeitVon
        {
            get { return ((string)(this["KKM_ZeitVon"])); }
            set { this["KKM_ZeitVon"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Rechenstapel
        {
            get { return ((string)(this["Rechenstapel"])); }
            set { this["Rechenstapel"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StoffFilter
        {
            get { return ((string)(this["StoffFilter"])); }
            set { this["StoffFilter"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Szenario
        {
            get { return ((string)(this["Szenario"])); }
            set { this["Szenario"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SzenarioArt
        {
            get { return ((string)(this["SzenarioArt"])); }
            set { this["SzenarioArt"] = value; }
        }
    }
}
