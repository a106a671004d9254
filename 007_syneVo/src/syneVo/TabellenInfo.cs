/*
 * Holds the settings and current values of one table as public fields: identifiers, parent-link
 * fields, SQL texts, key and descriptor fields, data source and DBMS, history and snapshot
 * settings, map and app settings. Besides the empty constructor, a copy constructor carries over a
 * subset of these fields. ObjektBezeichner is the only member that computes a value.
 */
namespace syneVo
{
    public class TabellenInfo
    {
        /// <summary>
        /// Leaves every field at its declared default: null for strings without an initializer, ""
        /// where one is given, false and 0 otherwise, and true for AlsUntertabelleLoeschen.
        /// </summary>
        public TabellenInfo() { }

        /// <summary>
        /// Erzeugt Kopie von Quelle
        /// </summary>
        /// <param name="Quelle"></param>
        public TabellenInfo(TabellenInfo Quelle)
        {
            // Copies field by field from Quelle, which must not be null. Fields not assigned here
            // keep their declared defaults instead of Quelle's values: SQLiteTabellenName, the
            // GeheZu fields, BezeichnerLangWert, MvAbhaengigkeiten, FilterOrderBy,
            // FunktionNachDatensatzNeu, Standardsonderfunktion, the four Sonderfunktionen fields,
            // all DALSAREX_ and App_ fields, WarnungBeiMvNichtAktuell and AlsUntertabelleLoeschen.
            // A newly added field is carried over only if it gets its own line here.
            this.Id = Quelle.Id;
            this.Bemerkung = Quelle.Bemerkung;
            this.MutterId = Quelle.MutterId;
            this.MutterIdFeld = Quelle.MutterIdFeld;
            this.MutterIdFeld_Typ = Quelle.MutterIdFeld_Typ;
            this.MutterIdWert = Quelle.MutterIdWert;
            this.nUTab = Quelle.nUTab;
            this.Bezeichner = Quelle.Bezeichner;
            this.BezeichnerMz = Quelle.BezeichnerMz;
            this.ObjBezeichner = Quelle.ObjBezeichner;
            this.BezeichnerFeld = Quelle.BezeichnerFeld;
            this.BezeichnerLangFeld = Quelle.BezeichnerLangFeld;
            this.BezeichnerPfadFeld = Quelle.BezeichnerPfadFeld;
            this.BezeichnerWert = Quelle.BezeichnerWert;
            this.Titel = Quelle.Titel;
            this.Tabelle = Quelle.Tabelle;
            this.TabelleMitTrenner = Quelle.TabelleMitTrenner;
            this.SQL = Quelle.SQL;
            this.SQL_MutterIdKlausel = Quelle.SQL_MutterIdKlausel;
            this.SQL_Neu = Quelle.SQL_Neu;
            this.SQL_Neu_Nachbereitung = Quelle.SQL_Neu_Nachbereitung;
            this.StartFilter = Quelle.StartFilter;
            this.SchluesselFeld = Quelle.SchluesselFeld;
            this.SchluesselFeld_Typ = Quelle.SchluesselFeld_Typ;
            this.SchluesselFeldMitTrenner = Quelle.SchluesselFeldMitTrenner;
            this.SchluesselWert = Quelle.SchluesselWert;
            this.DatenQuelle = Quelle.DatenQuelle;
            this.dbms = Quelle.dbms;
            this.Stufe = Quelle.Stufe;
            this.fgDatensatzNeu = Quelle.fgDatensatzNeu;
            this.nUnterTabellen = Quelle.nUnterTabellen;
            this.SQLVorLadenDerTabelle = Quelle.SQLVorLadenDerTabelle;
            this.NurLesen = Quelle.NurLesen;
            this.DeskriptorFeld = Quelle.DeskriptorFeld;
            this.DeskriptorName = Quelle.DeskriptorName;
            this.DeskriptorWert = Quelle.DeskriptorWert;
            this.StartFarbschema = Quelle.StartFarbschema;
            this.StandardFarbschema = Quelle.StandardFarbschema;
            this.DatensatzAnzeigeSQL = Quelle.DatensatzAnzeigeSQL;
            this.Datenquelle_Historisierung = Quelle.Datenquelle_Historisierung;
            this.Tabelle_Historisierung = Quelle.Tabelle_Historisierung;
            this.Historisierung_aktiv = Quelle.Historisierung_aktiv;
            this.Historisierung_Menue_anzeigen = Quelle.Historisierung_Menue_anzeigen;
            this.Tabelle_Archivierung = Quelle.Tabelle_Archivierung;
            this.Tabelle_Schnappschuss = Quelle.Tabelle_Schnappschuss;
            this.Schnappschuesse_erstellen = Quelle.Schnappschuesse_erstellen;
            this.Schnappschuesse_aktuell_halten = Quelle.Schnappschuesse_aktuell_halten;
            this.WertArt_Schnappschuss = Quelle.WertArt_Schnappschuss;
        }
        /// <summary>
        /// Id, Bezeichner, Tabelle, SQL and the other string fields without an initializer are null
        /// until set, so ObjektBezeichner can return null while Id is unset.
        /// </summary>
        public string Id;
        public string Bemerkung;
        public string MutterId;
        public string MutterIdFeld;
        public string MutterIdFeld_Typ;
        public int nUTab;
        public string Bezeichner;
        public string BezeichnerMz;
        public string ObjBezeichner = "";
        public string BezeichnerFeld;
        public string BezeichnerLangFeld;
        public string BezeichnerPfadFeld;
        public string DeskriptorFeld = "";
        public string DeskriptorName = "";
        public string Titel;
        public string Tabelle;
        public string TabelleMitTrenner;
        public string SQL;
        public string SQL_MutterIdKlausel;
        public string SQL_Neu;
        public string SQL_Neu_Nachbereitung;
        public string ObjektBezeichner
        {
            // Falls back to Id while ObjBezeichner keeps its "" default: Id "T1" with
            // ObjBezeichner "" gives "T1", and with "Auftrag" gives "Auftrag". An ObjBezeichner
            // set to null is not equal to "" and is returned as null.
            get { return ObjBezeichner == "" ? Id : ObjBezeichner; }
        }

        /// <summary>
        /// Auto-property that defaults to false; the copy constructor does not carry it over.
        /// </summary>
        public bool WarnungBeiMvNichtAktuell { get; set; } = false;

        public string StartFilter = "";
        public string StartFarbschema = "";
        public bool NurLesen;

        public string SQLiteTabellenName;
        public string SchluesselFeld;
        public string SchluesselFeld_Typ;
        public string GeheZuTabelleFeld;
        public string GeheZuDatensatzFeld;
        public string GeheZuKontextmenuEintrag;

        public string SchluesselFeldMitTrenner;

        public string DatenQuelle;
        /// <summary>
        /// Has no initializer, so a new instance holds the DBMS enum's zero value until a caller
        /// sets it.
        /// </summary>
        public DBMS dbms;
        public bool StandardFarbschema;
        /// <summary>
        /// The DALSAREX_ and App_ strings start empty, App_ImportIndex 0 and
        /// App_ObjekteNachEntfernung false; none of them is copied by the copy constructor.
        /// </summary>
        public string DALSAREX_SDFName = "";
        public string DALSAREX_FeatureClass = "";
        public string DALSAREX_ENumFeld = "";
        public string DALSAREX_ENum2Feld = "";
        public string DALSAREX_RechtswertFeld = "";
        public string DALSAREX_HochwertFeld = "";
        public string DALSAREX_ToolTipFeld = "";
        public string DALSAREX_LabelFeld = "";
        public string DALSAREX_LayernameFeld = "";
        public string DALSAREX_SYVELIOFormularFeld = "";

        public string App_GruppenName = "";
        public string App_FormularName = "";
        public string App_ObjektBezeichnung = "";
        public string App_ObjektTyp = "";
        public string App_ObjektStruktur = "";
        public string App_ObjektTrenner = "";
        public string App_SQLnachImport = "";
        public string App_BezeichnerSQL = "";
        public string App_ObjektFeld = "";
        public string App_ObjektBezeichnungFeld = "";
        public string App_IdFeld = "";
        public int App_ImportIndex;
        public bool App_ObjekteNachEntfernung;

        public string App_FormularName_PDF = "";

        public string FunktionNachDatensatzNeu = "";
        public string Standardsonderfunktion = "";

        /* Historie-Anfang */
        public string Datenquelle_Historisierung = "";
        /// <summary>
        /// The strings in this group start empty and the flags false, and the copy constructor
        /// carries over every field of the group.
        /// </summary>
        public string Tabelle_Historisierung = "";
        public bool Historisierung_aktiv;
        public bool Historisierung_Menue_anzeigen;
        public string Tabelle_Archivierung = "";
        public string Tabelle_Schnappschuss = "";
        public bool Schnappschuesse_erstellen;
        public bool Schnappschuesse_aktuell_halten;
        public string WertArt_Schnappschuss = "";
        /* Historie-Ende */

        public string DatensatzAnzeigeSQL = "";
        /// <summary>
        /// The four Sonderfunktionen strings and FilterOrderBy start empty and are not copied by
        /// the copy constructor, unlike DatensatzAnzeigeSQL above.
        /// </summary>
        public string SonderfunktionenVorHistorisierung = "";
        public string SonderfunktionenNachHistorisierung = "";
        public string SonderfunktionenVorLadenDerTabelle = "";
        public string SonderfunktionenVorLadenDerTabelleIntervall = "";
        public string FilterOrderBy = "";
        /// <summary>
        /// Stufe and nUnterTabellen start at 0 and fgDatensatzNeu at false, and the copy
        /// constructor carries all three over.
        /// </summary>
        public int Stufe;
        public bool fgDatensatzNeu;
        public int nUnterTabellen;

        /// <summary>
        /// These value fields start empty; MutterIdWert, SchluesselWert, BezeichnerWert and
        /// DeskriptorWert are copied by the copy constructor, but BezeichnerLangWert is not.
        /// </summary>
        public string MutterIdWert = "";
        public string SchluesselWert = "";
        public string BezeichnerWert = "";
        public string BezeichnerLangWert = "";
        public string DeskriptorWert = "";
        public string SQLVorLadenDerTabelle;
        public string MvAbhaengigkeiten;

        /// <summary>
        /// The only field that defaults to true; the copy constructor does not assign it, so a copy
        /// always holds true here.
        /// </summary>
        public bool AlsUntertabelleLoeschen = true;
    }
}
