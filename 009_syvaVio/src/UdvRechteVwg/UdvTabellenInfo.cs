using System;
using SYVELIO;

namespace syvaVio.UdvRechteVwg
{
    /// <summary>
    /// Element für die Tabellenliste (Hyperlinks)
    /// </summary>
    public class TabellenInfo
    {
        /// <summary>
        /// UDV-Tabellen-Id
        /// </summary>
        public string Id;
        /// <summary>
        /// "Mutter"-Id der Tabelle
        /// </summary>
        public string MutterId;
        /// <summary>
        /// Name des "Mutter"-Id-Feldes der Tabelle
        /// </summary>
        public string MutterIdFeld;
        /// <summary>
        /// Datentyp des "Mutter"-Id-Feldes der Tabelle 
        /// </summary>
        public string MutterIdFeld_Typ;
        /// <summary>
        /// aktueller Wert des Mutter_Id-Feldes 
        /// </summary>
        public string MutterIdWert = "";
        /// <summary>
        /// aktueller Wert des Schluessel-Feldes: Primärschlüssel zum Datensatz 
        /// </summary>
        public string SchluesselWert = "";
        /// <summary>
        /// aktueller Wert des Bezeichner-Feldes 
        /// </summary>
        public string BezeichnerWert = "";
        /// <summary>
        /// aktueller Wert des Bezeichner-Kurz-Feldes 
        /// </summary>
        public string BezeichnerKurzWert;
        /// <summary>
        /// aktueller Wert des Deskriptor-Feldes 
        /// </summary>
        public string DeskriptorWert = "";

        /// <summary>
        /// Bezeichnung
        /// </summary>
        public string Bezeichner;
        /// <summary>
        /// Mz-Formen von Bezeichner
        /// </summary>
        public string Bezeichner_Mz;
        /// <summary>
        /// Expression auf eine Feld aus der Tabelle, Wert wird in die Überschrift übernommen
        /// </summary>
        public string BezeichnerFeld;
        /// <summary>
        /// Unlike most string fields here, BezeichnerKurzFeld and BezeichnerKurzWert start as null
        /// rather than "".
        /// </summary>
        public string BezeichnerKurzFeld;

        /// <summary>
        /// Projektpfad-Feld des Datensatzes
        /// </summary>
        public string BezeichnerPfadFeld;

        /// <summary>
        /// Feld auf die FGDB-Datei des Projektes die SYVELIOFormular-Info (Scanbaustein) enthält
        /// </summary>
        public string SYVELIOFormularFeld;
        /// <summary>
        /// "REFERENZ_SQL", "DATEN_MERGE", ...
        /// Type des Deskriptor-Feldes 
        /// </summary>
        public string DeskriptorFeld_Typ;
        /// <summary>
        /// Spezifiziert den Datentyp für ein Datenquellenfeld 
        /// </summary>
        public string DeskriptorFeld = "";

        /// <summary>
        /// Überschrift der Tabelle
        /// </summary>
        public string Titel;
        /// <summary>
        /// Tabelle, aus der ur Anzeigeliste gefüllt werden soll
        /// </summary>
        public string Tabelle;
        /// <summary>
        /// Tabelle mit " " auf \"-Trenner für SQL-Abfragen vorbehandelt
        /// </summary>
        public string TabelleMitTrenner;
        /// <summary>
        /// SQL zum Erzeugen der Auslisteverkettung auf Basis der definierten Tabellen
        /// (SELECT statement - i.d.R. mit Outer Joins ohne WHERE)
        ///   Bsp.: [UDV:T_Projekte] as P LEFT OUTER JOIN [UDV:T_Objekte] as Ob on Ob.Projekt_Id = P.Id
        /// </summary>
        public string SQL;
        /// <summary>
        /// SQL-Statement zum Filtern der angezeigten Datensätze, wird in die WHERE-Clause
        /// der Anzeigelistenerstellung eingefügt.(Abfrage der Datensätze)
        /// bisher "WHERE [MutterIdFeld] = [SeitenEingangsstatus('MutterIdWert')]" , neu als Parameter
        /// </summary>
        public string SQL_MutterIdKlausel;

        /// <summary>
        /// Versatzstück SQL-Statement zum Einfüllen in das INSERT INTO "XX" ()
        ///                                                VALUES("YY");                zur Neuanlage von Datensätzen
        /// </summary>
        public string SQL_Neu;
        /// <summary>
        /// Nur Lesen von Datensätzen ohne Recht zum Ändern
        /// </summary>
        public bool NurLesen;
        /// <summary>
        /// Primaryschlüsselfeld (UDV_Marke) -> bzw. Schluesselfeld der Datenquelle
        /// </summary>
        public string SchluesselFeld;
        /// <summary>
        /// SchluesselFeld_Typ and SchluesselFeldMitTrenner have no default and stay null until
        /// assigned.
        /// </summary>
        public string SchluesselFeld_Typ;
        public string SchluesselFeldMitTrenner;
        /// <summary>
        /// Datenquelle der Tabelle
        /// </summary>
        public string DatenQuelle;
        /// <summary>
        /// StartFilter defaults to "", so an unset filter is an empty string, not null.
        /// </summary>
        public string StartFilter = "";

        /// <summary>
        /// Feldname ENum (Marke) in Datenquelle
        /// </summary>
        public string DALSAREX_ENumFeld = "";
        /// <summary>
        /// Like the other DALSAREX field names, this one defaults to "".
        /// </summary>
        public string DALSAREX_ENum2Feld = "";
        /// <summary>
        /// Feldname Rechtswert in Datenquelle
        /// </summary>
        public string DALSAREX_RechtswertFeld = "";
        /// <summary>
        /// Feldname Hochwert in Datenquelle
        /// </summary>
        public string DALSAREX_HochwertFeld = "";

        /// <summary>
        /// Punkt bezogen auf die Datenquelle. Bei ALKIS in EPSG_LAGE
        /// </summary>
        public SYVELIO.Punkt Punkt;
        /// <summary>
        /// Startstufe der Tabelle (Index der angezeigten UDV-Tabellelemente)
        /// </summary>
        public int Stufe;
        /// <summary>
        /// neue Sachdatenelemente, die noch nicht zum Datensatz passen
        /// </summary>
        public bool fgDatensatzNeu;


        /// <summary>
        /// Kontruktor
        /// </summary>
        public TabellenInfo() { }

        /// <summary>
        /// Kopie der TabellenInfo erstellen
        /// </summary>
        /// <param name="Quelle"></param>
        public TabellenInfo(TabellenInfo Quelle)
        {
            // Kopie der Objektattribute
            Id = Quelle.Id;
            // Fields are copied one by one, so a new field must be added here or the copy keeps
            // its default. BezeichnerPfadFeld and SYVELIOFormularFeld are not copied and stay null
            // in the copy.
            MutterId = Quelle.MutterId;
            MutterIdFeld = Quelle.MutterIdFeld;
            MutterIdFeld_Typ = Quelle.MutterIdFeld_Typ;
            // The current record values (MutterIdWert, BezeichnerWert, SchluesselWert,
            // DeskriptorWert) are carried over, so the copy refers to the same record as the
            // source.
            MutterIdWert = Quelle.MutterIdWert;

            Bezeichner = Quelle.Bezeichner;
            Bezeichner_Mz = Quelle.Bezeichner_Mz;
            BezeichnerFeld = Quelle.BezeichnerFeld;
            BezeichnerWert = Quelle.BezeichnerWert;
            BezeichnerKurzFeld = Quelle.BezeichnerKurzFeld;
            BezeichnerKurzWert = Quelle.BezeichnerKurzWert;
            DeskriptorFeld = Quelle.DeskriptorFeld;
            DeskriptorFeld_Typ = Quelle.DeskriptorFeld_Typ;
            DeskriptorWert = Quelle.DeskriptorWert;
            NurLesen = Quelle.NurLesen;

            Titel = Quelle.Titel;
            Tabelle = Quelle.Tabelle;
            TabelleMitTrenner = Quelle.TabelleMitTrenner;
            SQL = Quelle.SQL;
            SQL_MutterIdKlausel = Quelle.SQL_MutterIdKlausel;
            SQL_Neu = Quelle.SQL_Neu;
            // StartFilter is copied as is, so a null in the source replaces the "" default.
            StartFilter = Quelle.StartFilter;

            SchluesselFeld = Quelle.SchluesselFeld;
            SchluesselFeld_Typ = Quelle.SchluesselFeld_Typ;
            SchluesselFeldMitTrenner = Quelle.SchluesselFeldMitTrenner;
            SchluesselWert = Quelle.SchluesselWert;
            DatenQuelle = Quelle.DatenQuelle;

            // Stufe and fgDatensatzNeu are value types and are copied directly.
            Stufe = Quelle.Stufe;
            fgDatensatzNeu = Quelle.fgDatensatzNeu;

            DALSAREX_ENumFeld = Quelle.DALSAREX_ENumFeld;
            DALSAREX_ENum2Feld = Quelle.DALSAREX_ENum2Feld;
            DALSAREX_RechtswertFeld = Quelle.DALSAREX_RechtswertFeld;
            DALSAREX_HochwertFeld = Quelle.DALSAREX_HochwertFeld;
            Punkt = Quelle.Punkt;
        }
    }

    /// <summary>
    /// Struktur der UDV-Daten (Hyperlinks)
    /// </summary>
    public class TabellenStruktur
    {
        /// <summary>
        /// Punkt bezogen auf die Datenquelle. Bei ALKIS in EPSG_LAGE
        /// </summary>
        public SYVELIO.Punkt Punkt;
        /// <summary>
        /// IstOrdner has no initializer and is false by default.
        /// </summary>
        public bool IstOrdner;
        /// <summary>
        /// Typ des Eintrags: Z, P, T, O, D, F, I
        /// </summary>
        public string Index = "";
        /// <summary>
        /// UDVTabId, UDVSchluesselWert and MutterIdWert default to "", so they are never null
        /// unless assigned null.
        /// </summary>
        public string UDVTabId = "";
        public string UDVSchluesselWert = "";
        /// <summary>
        /// Bezeichnung des Eintrags
        /// </summary>
        public string Bezeichner = "";
        public string MutterIdWert = "";
    }
}
