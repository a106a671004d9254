/*
 * Describes one field of a configured table: names, type, display and edit flags, SQL texts for
 * choices, references, updates, validation and suggestions, hierarchy data, and settings prefixed
 * App_. All members are public fields that are read and written directly, and only Name computes
 * anything.
 */
namespace syneVo
{
    public class FeldInfo
    {
        public long Id;
        public string TabellenId;
        public string FeldName;
        public string FeldAlias;
        public string FeldBeschreibung;
        public string FeldWert;
        public string FeldGruppe;
        public int FeldIndex;
        public string FeldTyp;

        /// <summary>
        /// The string fields initialised with "" start empty; those without an initializer start as
        /// null, and the bools and ints start as false and 0.
        /// </summary>
        public string AbweichendeDatenquelle = "";

        public string Auswahl_SQL = "";
        public string Auswahl_MutterIdKlausel = "";
        public string Referenz_SQL = "";
        public string Referenz_MutterIdKlausel = "";
        public string IdKlausel = "";
        public string Format;
        public bool fixiert;
        public bool editierbar;
        public bool sichtbar;
        public bool UnsichtbarBasisversion;
        public bool nichtLeer;
        public bool AutoRefresh;
        public bool gruppierbar;
        public string Update_SQL = "";
        public string Valid_SQL = "";
        public string Valid_SQL_Alternativ = "";
        public string Valid_Meldung = "";
        public string Vorschlag_SQL = "";
        public string AggregatFunktion;
        public string Steuerelement;

        public bool UpdateMehrereSQLs;

        public string Name
        {
            // Prefers the alias: FeldAlias "Kunde" with FeldName "KD_NR" gives "Kunde", and an
            // empty alias gives "KD_NR"; a null alias is not equal to "" and is returned as null.
            get { return FeldAlias != "" ? FeldAlias : FeldName; }
        }

        public string HierName = "";
        public string HierSQL = "";
        public string HierSQLRef = "";
        public int HierStufe;


        #region Felder für UDV-App 
        /// <summary>
        /// None of these App_ fields has an initializer, so their strings start null, their bools
        /// false and their ints 0.
        /// </summary>
        public string App_FeldGruppe;
        public int App_FeldIndex;
        public string App_FeldAlias;
        public string App_PlatzhalterText;
        public string App_Standardwert;
        public string App_Steuerelement;
        public string App_Anordnung;
        public string App_AutomatischFuellen;
        public bool App_sichtbar;
        public bool App_NichtLeer;
        public bool App_Suchfeld;
        public int App_UeberschriftGroesse;
        public string App_UeberschriftFormat;
        public string App_ZeilenumbruchZeichen;
        public string App_Zuordnung;
        public bool App_Barcodescanner;
        public int App_UeberschriftGroessePDF;
        public bool App_PDF_sichtbar;
        public bool App_PDF_NichtLeer;
        public bool App_PDF_ausblenden;


        #endregion
    }
}
