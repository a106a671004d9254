using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// One document record. The UDV fields tie the file to a record in a data table by its key
    /// field and key value.
    /// </summary>
    public class DokuDatensatz
    {
        public string m_ObjektId;        
        public string m_Id;
        public string m_SpalteDateiname;
        public string m_Ordner;
        public string m_Bezeichnung;
        public string m_DateiPraefix;
        public string m_DateiName;
        public string m_ErstelltAm;
        public string m_ErfasstAm;
        public string m_ErfasstVon;
        public string m_Bemerkung;
        public string m_DateiPfadOri;
        public string m_UDVVerweis;
        public string m_UDVSchluesselFeld;
        public string m_UDVSchluesselWert;
        public string m_ObjektBezeichner;
        public string m_UDVTabId;
        public string m_UDVBezeichnerPfad;
        public string m_Aufnahmedatum;

        /// <summary>
        /// All text fields start as "" so string comparisons and concatenations do not meet null.
        /// m_Id and m_ObjektId are left out and stay null until assigned.
        /// </summary>
        public DokuDatensatz()
        {
            m_SpalteDateiname = "";
            m_Ordner = "";
            m_Bezeichnung = "";
            m_DateiPraefix = "";
            m_DateiName = "";
            m_ErstelltAm = "";
            m_ErfasstAm = "";
            m_ErfasstVon = "";
            m_Bemerkung = "";
            m_DateiPfadOri = "";
            m_UDVVerweis = "";
            m_UDVSchluesselFeld = "";
            m_UDVSchluesselWert = "";
            m_ObjektBezeichner = "";
            m_UDVTabId = "";
            m_UDVBezeichnerPfad = "";
            m_Aufnahmedatum = "";
        }

        /// <summary>
        /// Takes Id before ObjektId, while the fields are declared the other way round. Callers
        /// must pass them in this order, because both are strings and a swap still compiles.
        /// </summary>
        public DokuDatensatz(string Id, string ObjektId, string SpalteDateiname, string Ordner
                            , string Bezeichnung, string DateiPraefix, string DateiName
                            , string ErstelltAm, string ErfasstAm, string ErfasstVon, string Bemerkung
                            , string DateiPfadOri, string UDVVerweis, string UDVSchluesselFeld, string UDVSchluesselWert
                            , string ObjektBezeichner, string UDVTabId, string UDVBezeichnerPfad, string Aufnahmedatum)
        {
            m_Id = Id;
            m_ObjektId = ObjektId;
            m_SpalteDateiname = SpalteDateiname;
            m_Ordner = Ordner;
            m_Bezeichnung = Bezeichnung;
            m_DateiPraefix = DateiPraefix;
            m_DateiName = DateiName;
            m_ErstelltAm = ErstelltAm;
            m_ErfasstAm = ErfasstAm;
            m_ErfasstVon = ErfasstVon;
            m_Bemerkung = Bemerkung;
            m_DateiPfadOri = DateiPfadOri;
            m_UDVVerweis = UDVVerweis;
            m_UDVSchluesselFeld = UDVSchluesselFeld;
            m_UDVSchluesselWert = UDVSchluesselWert;
            m_ObjektBezeichner = ObjektBezeichner;
            m_UDVTabId = UDVTabId;
            m_UDVBezeichnerPfad = UDVBezeichnerPfad;
            m_Aufnahmedatum = Aufnahmedatum;
        }        
    }

    /// <summary>
    /// Template for new document records. It holds the same metadata as DokuDatensatz but has no
    /// Id, file name or original path.
    /// </summary>
    public class DokuVorlage
    {
        public string m_UDVTabId;
        public string m_UDVBezeichnerPfad;
        public string m_Spaltenname;
        public string m_DateiPraefix;
        public string m_Ordner;
        public string m_Bezeichnung;
        public string m_ErstelltAm;
        public string m_ErfasstAm;
        public string m_ErfasstVon;
        public string m_Bemerkung;
        public string m_UDVVerweis;
        public string m_UDVSchluesselFeld;
        public string m_UDVSchluesselWert;
        public string m_ObjektBezeichner;
        
        /// <summary>
        /// Only the table id and the path are given; every other text field starts as "" so the
        /// template can be filled in step by step.
        /// </summary>
        public DokuVorlage(string UDVTabId, string UDVBezeichnerPfad)
        {
            m_UDVTabId = UDVTabId;
            m_UDVBezeichnerPfad = UDVBezeichnerPfad;
            m_Spaltenname = "";
            m_DateiPraefix = "";
            m_Ordner = "";
            m_Bezeichnung = "";
            m_ErstelltAm = "";
            m_ErfasstAm = "";
            m_ErfasstVon = "";
            m_Bemerkung = "";
            m_UDVVerweis = "";
            m_UDVSchluesselFeld = "";
            m_UDVSchluesselWert = "";
            m_ObjektBezeichner = "";
        }

        /// <summary>
        /// The argument order follows the field order of the class. All parameters are strings, so
        /// a shifted argument still compiles and lands in the wrong field.
        /// </summary>
        public DokuVorlage(string UDVTabId, string UDVBezeichnerPfad, string Spaltenname, string DateiPraefix, string Ordner
                            , string Bezeichnung , string ErstelltAm, string ErfasstAm, string ErfasstVon, string Bemerkung
                            , string UDVVerweis, string UDVSchluesselFeld, string UDVSchluesselWert, string ObjektBezeichner)
        { 
            m_UDVTabId = UDVTabId;
            m_UDVBezeichnerPfad = UDVBezeichnerPfad;
            m_Spaltenname = Spaltenname;
            m_DateiPraefix = DateiPraefix;
            m_Ordner = Ordner;
            m_Bezeichnung = Bezeichnung;
            m_ErstelltAm = ErstelltAm;
            m_ErfasstAm = ErfasstAm;
            m_ErfasstVon = ErfasstVon;
            m_Bemerkung = Bemerkung;
            m_UDVVerweis = UDVVerweis;
            m_UDVSchluesselFeld = UDVSchluesselFeld;
            m_UDVSchluesselWert = UDVSchluesselWert;
            m_ObjektBezeichner = ObjektBezeichner;
        }
          
    }
   
    /// <summary>
    /// Settings for one table in form entry and PDF output. The fields with initializers start as
    /// "" or true; the rest keep the language defaults (null, false, 0) until they are filled.
    /// </summary>
    public class AppTabellenInfo
    {
        // Eigenschaften, die noch nicht aus einer Migration stammen:
        public string DeskriptorFeld = "";              // Feld aus UTab, das als Bezeichner dient (Stellvertreter)
        public string DeskriptorName = "";              // Name, der den Bezeichner ersetzt
        public string StartFilter = "";                 // SQL WHERE Klausel der Datenansicht beim Programmstart
        public string StartFarbschema = "";             // Farbschema, das für Datenansicht beim Programmstart einzurichten ist
        public string DALSAREX_SDFName = "";                 // Shapefile, das die Felder mit Koordinatenwerten führt
        public string DALSAREX_FeatureClass = "";            // Shapefile, das die Felder mit Koordinatenwerten führt
        public string DALSAREX_ENumFeld = "";                // Feld der Tabelle, das E-Werte enthält
        public string DALSAREX_ENum2Feld = "";               // Feld der Tabelle, das E-Werte enthält
        public string DALSAREX_RechtswertFeld = "";          // Feld der Tabelle, das E-Werte enthält
        public string DALSAREX_HochwertFeld = "";            // Feld der Tabelle, das N-Werte enthält
        public string DALSAREX_ToolTipFeld = "";             // Feld der Tabelle, das Werte enthält
        public string DALSAREX_LabelFeld = "";               // Feld der Tabelle, das Werte enthält
        public string DALSAREX_LayernameFeld = "";           // Feld der Tabelle, das Werte enthält
        public string App_GruppenName = "";
        public string App_FormularName = "";
        public string App_ObjektBezeichnung = "";           // Was ist ein Startprojekt bzw. was ist eine Projektzeile?
        public string App_ObjektTyp = "";                   // Grundsätzlich kann jede Zeile der Haupttabelle ein Startprojekt bzw. Projektzeile sein, nicht nur die der Haupttabelle
        public string App_ObjektStruktur = "";              // App_ObjektTyp         ist die UdvTabelIId der U_Daten-Quelle der Spalte Id, Schlüsselspalte des Startprojekts (SP) bzw. Projektzeile (PZ)
        public string App_ObjektTrenner = "";               // App_ObjektStruktur    ist der Projektpfad
        public string App_SQLnachImport = "";               // App_ObjektTrenner     ist der Wert des Trenners im Projektpfad
        public string App_SQLnachFunktion = "";
        public string App_BezeichnerSQL = "";               // SQL der Auswahlliste auf der Startseite aus der der Bezeichner der Projekte gewählt wird
        public string App_ObjektFeld = "";
        public string App_ObjektBezeichnungFeld = "";
        public string App_IdFeld = "";                      // Feld, von dem die Id des aktuellen Projekts abgelesen wird ( ID in UTab_Adressen = Id in den jeweiligen Projekt-Tabellen )
        public string App_FormularName_PDF = "";
        public string App_PDFErstelltAmFeld = "";
        public string App_PDFErstelltVonFeld = "";
        public string App_PDFBoolDarstellung = "";          // JaNein  TrueFalse
        public string App_FunktionNachImport = "";
        public string App_Startfilter = "";
        public string App_UnterformularFelder = "";         // App_Unterformular solle in App_Unterformular_Felder bzw. App_Unterformular_Abgang_Felder auf den neuen Datensatz referieren und ggf. geerbte Felder befüllen usw..
        public string App_ObjektFeldAlternativ = "";        // Daten, wenn statt App_ObjektFeldAlternativ das Feld App_ObjektFeld Leer ist.                
        public string App_ObjektStrukturEinstieg = "";      // In Tabellen, die als Untertabellen zu Projekten gehören, anderenfalls wird beim Duplizieren das Objekt nicht korrekt zugeordnet.
        public string App_Bemerkungen = "";
        public string App_NFCIdFeld = "";
        public string App_FormularHintergrundfarbe = "";
        public string App_ButtonsHintergrundfarbe = "";
        public string App_ButtonsSchriftfarbe = "";
        public string App_GruppenHintergrundfarbe = "";
        public string App_GruppenSchriftfarbe = "";
        public string App_GruppenSchriftformat = "";
        /// <summary>
        /// These two start as true, so group buttons show at the start and at the end unless turned
        /// off.
        /// </summary>
        public bool App_GruppenButtonsSichtbarAmAnfang = true;
        public bool App_GruppenButtonsSichtbarAmEnde = true;
        public string App_ButtonfelderHintergrundfarbe = "";
        public string App_ButtonfelderAktiviertfarbe = "";
        public string FunktionNachDatensatzNeu = "";

        public string Standardsonderfunktion = "";          // beim Datensatz Neu soll die SQL eines anderen Datensatzes aus derselben Tabelle genutzt werden

        /// <summary>
        /// Built at run time, not stored with the settings.
        /// </summary>
        public string FilterOrderBy = "";                   // wird dynamisch erzeugt

        /// <summary>
        /// These values belong to the record currently shown, not to the table settings.
        /// </summary>
        public string MutterIdWert = "";
        public string SchluesselWert = "";
        public string BezeichnerWert = "";
        public string BezeichnerLangWert = "";
        public string DeskriptorWert = "";

        /// <summary>
        /// Starts as true, so a table is deleted along with its parent table unless this is turned
        /// off.
        /// </summary>
        public bool AlsUntertabelleLoeschen = true;

        #region konstruktoren

        public AppTabellenInfo()
        {
        }

        #endregion konstruktoren

        public string Id;
        public string Bemerkung;                                // formtechnisch eine getrennte Zeile
        public string MutterId;
        public string MutterIdFeld;
        public string MutterIdFeld_Typ;
        /// <summary>
        /// A number; it is separate from the text Id.
        /// </summary>
        public int nUTab;
        public string Bezeichner;
        public string BezeichnerMz;
        public string BezeichnerFeld;
        public string BezeichnerLangFeld;
        public string BezeichnerPfadFeld;
        public string Titel;
        public string Tabelle;
        public string TabelleMitTrenner;
        public string SQL;
        public string SQL_MutterIdKlausel;
        public string SQL_Neu;
        public string SQL_Neu_Nachbereitung;
        public bool NurLesen;
        public bool TempTabelleErzeugen;
        public string SQLiteTabellenName;                       // Name der von der SQL erzeugten Tabelle
        public string SchluesselFeld;                           // optional, bei U_ObjektSonderdatenStart entweder ColumnName oder Id, nur in den Datenquellen zu verwendenden U_Daten Datensätzen nutzbar
        public string SchluesselFeld_Typ;                       // optional, nur in den Datenquellen zu verwendenden U_Daten Datensätzen nutzbar, sei der ColumnName oder die Id der U_Daten- Zeile
        public string GeheZuTabelleFeld;                        // beim "Gehe zu" aus Datenquellenliste Standort heraus wird das Feld gelesen zu dem in der Eingangstabelle gesprungen wird
        public string GeheZuDatensatzFeld;                      // beim "Gehe zu" aus Datenquellenliste Standort heraus wird das Feld gelesen dessen Inhalt zur Suche in der Eingangstabelle genutzt wird
        public string GeheZuKontextmenuEintrag;                 // Text unter dem der Kontextmenüeintrag erscheint
        public string SchluesselFeldMitTrenner;
        public string DatenQuelle;
        public DBMS dbms;
        public bool StandardFarbschema;
        public int App_ImportIndex;
        public bool App_BezeichnerPruefen;
        public bool App_ObjektNeueListeVerwenden;
        public bool App_ObjekteNachEntfernung;                  // Objekteinträge sollen nach Entfernung aus der Auswahlliste die MutterId nicht mehr ausgeben
        public bool App_PDFErzeugen;
        public bool App_PDFKopfdatenAusblenden;
        public bool App_PDFErweiterterName;
        public bool App_PDFFeldbedingungenAktiv;
        public bool App_Unterformular;
        public bool App_BeendenImmerAnzeigen;                   // Nichthaupttabellen mit App_Unterformular == false sollen erst und nur beim letzten Datensatz den Beenden-Button anbieten
        public bool App_GruppierungszahlenEntfernen;            // wenn bei allen GruppenNamen einer Tabelle eine Zeichenfolge steht, sollen diese beim offline Erfassen entfernt werden, weil bereits im GruppenName enthalten
        public bool App_NFCFunktionenAktivieren;
        public bool App_NFCIdBenutzen;
        public bool App_FormularFeldFarbeNichtWeiss;
        public bool App_ButtonsNichtAbrunden;
        public int App_GruppenSchriftgroesse;
        public string App_ButtonfelderSchriftfarbe;
        public int App_ButtonfelderHoehe;
        public int App_UeberschriftenDivisor;
        public bool App_PlatzhaltertexteAusblenden;

        // temporäre Eigenschaften
        public int Stufe;                       // wird im Applikationsprogramm genutzt
        public bool fgDatensatzNeu;
        public int nUnterTabellen;
        public string SQLVorLadenDerTabelle;    // SQL zum vorladen von Datensätzen, wenn zeitintensive Berechnungen notwendig sein sollten

        // abgeleitete Eigenschaften
        public string ObjektBezeichner
        {   // wird bei den Programmfunktionen ExportMobile, ExportDokumenteKopieren und ExportDokumenteKopierenUNIX verwendet sowie beim Aufruf der Erfassungssoftware
            get
            {
                // An empty ObjBezeichner falls back to Id, so callers always get a name when one
                // of the two is set. A null ObjBezeichner is not empty, so it is returned as null
                // rather than replaced by Id.
                if (ObjBezeichner == "")
                {
                    return Id;
                }
                return ObjBezeichner;
            }
        }
        /// <summary>
        /// Starts as "" so that ObjektBezeichner returns Id until a separate name is assigned;
        /// setting it back to "" restores that fallback.
        /// </summary>
        public string ObjBezeichner = "";
    }

    /// <summary>
    /// Settings for one field in form entry, filtering and PDF output. Like AppTabellenInfo, only
    /// the fields with initializers start as ""; the others keep the language defaults.
    /// </summary>
    public class AppFeldInfo
    {
        // Eigenschaften, die noch nicht aus einer Migration stammen:
        public string Auswahl_SQL = "";                         // SQL für eine Auswahlliste aus Abfragen bzw. Tabellen
        public string Auswahl_MutterIdKlausel = "";             // optionale Einschränkung der Auswahlliste nach Mutterdatensätzen
        public string Referenz_SQL = "";                        // SQL zur Anzeige von Inhalte in Nachbartabellen 
        public string Referenz_MutterIdKlausel = "";            // optionale Einschränkung des Referenzeintrages nach Mutterdatensätzen
        public string IdKlausel = "";
        public string Update_SQL = "";  
        public string Valid_SQL = "";
        public string Valid_SQL_Alternativ = "";                // wenn Alternativ bestanden, darf trotzdem abgespeichert werden, der Benutzer wird informiert
        public string Valid_Meldung = "";
        public string Vorschlag_SQL = "";
        public string HierName = "";
        public string HierSQL = "";
        public string HierSQLRef = "";

        #region konstruktoren
        public AppFeldInfo()
        {
        }
        #endregion konstruktoren

        /// <summary>
        /// A long, unlike the string Id of the table, so comparing it with TabellenId needs a
        /// conversion.
        /// </summary>
        public long Id;
        public string TabellenId;
        public string FeldName;
        public string FeldAlias;
        public string FeldBeschreibung;                         // in UTab_Daten gibt es ein Feld Anmerkung, speicherplatzsparend im eh vorhandenem Feld, textlich weit aus genauer Anmerkung verwendbar    
        /// <summary>
        /// Example: FeldName "Strasse" with FeldAlias "Straße" yields "Straße"; with FeldAlias ""
        /// it yields "Strasse".
        /// </summary>
        public string Name
        {   // für die Erzeugung der Formularfelder, Filterelemente usw. sollte der Alias gegenüber dem ColumnName bevorzugt werden
            get
            {
                // Only an empty alias falls back to FeldName. FeldAlias has no initializer, so it
                // stays null until assigned, and null counts as set and is returned as the name.
                if (FeldAlias != "")
                {
                    return FeldAlias;
                }
                else
                {
                    return FeldName;
                }
            }
        }
        public string FeldWert;                                 // Ausgabe und wird ggf: später von der von den Ereignissen gelesen
        public string FeldGruppe;
        public int FeldIndex;
        public string FeldTyp;
        public string Format;
        public bool fixiert;
        public bool editierbar;
        public bool sichtbar;
        public bool UnsichtbarBasisversion;
        public bool nichtLeer;
        public bool AutoRefresh;
        public bool gruppierbar;
        public bool PersonenbezogeneDaten;
        public string AggregatFunktion;
        public string Steuerelement;
        public bool UpdateMehrereSQLs;
        public int HierStufe;

        // zusätzliche Eigenschaften    
        public string App_FeldGruppe;                           // Render
        public int App_FeldIndex;                               // Datennavigation ( im Index soll der Behälter für das Feld angezeigt werden )
        public string App_FeldAlias;                            // Render
        public string App_PlatzhalterText;                      // Render
        public bool App_DatenEintragen;
        public string App_Standardwert;                         // auch beim Offline-Erfassen des Feldes relevant
        public string App_Steuerelement;                        // Render
        public string App_Anordnung;                            // Render
        public string App_AutomatischFuellen;                   // data1 ( ausgelagertes Datum )-Tage
        public bool App_sichtbar;                               // Render
        public bool App_NichtLeer;                              // Render                                               
        public bool App_gesperrt;                               // Render                        
        public bool App_Suchfeld;                               // Suchleiste oben in Datennavigation
        public int App_UeberschriftGroesse;                     // Render
        public int App_FeldSchriftgroesse;                      // Render
        public string App_UeberschriftFormat;                   // Render
        public string App_FeldSchriftformat;                    // Render
        public string App_ZeilenumbruchZeichen;
        public string App_Zuordnung;                            // ParentChild
        public bool App_Barcodescanner;
        public string App_AuswahllisteFarben;
        public string App_Ereigniswertung;
        public string App_Constraint;

        public bool App_InInhaltSichtbar;
        public bool App_UeberschriftAusblenden;
        public int App_UeberschriftWeite;
        public bool App_PlatzhalterTextAusblenden;
        public bool App_ButtonfelderHorizontalAnordnen;
        public bool App_ButtonfelderHorizontalFuellen;

        // Nebeneinander gruppieren
        public bool App_NebeneinanderGruppieren;
        public bool App_NebeneinanderGruppierenVertikalAnordnen;

        public int App_FeldHoehe;
        public int App_FeldWeite;
        public string App_FeldFarbe;

        public string App_Einheit;
        /// <summary>
        /// Given explicitly, but 0 is the language default anyway.
        /// </summary>
        public int App_EinheitWeite = 0;

        public string App_NurEinfuegenBeiObjektNummern;

        // PDF-Erzeugung feldbezogene Optionen
        public int App_UeberschriftGroessePDF;
        public int App_LeerzeichenPDF;
        public string App_UeberschriftFarbePDF;
        public bool App_PDF_sichtbar;
        public bool App_PDF_NichtLeer;
        public bool App_PDF_ausblenden;

    }

    /// <summary>
    /// Everything collected from one imported source, kept together so that its inserts, deletes
    /// and documents can be handled as one.
    /// </summary>
    public class ObjektHerkunft
    {
        public string m_Name = "";                                              // Herkunftsbezeichnung, im Normalfall der Dateiname der importierten SQLite - Datei
        public string m_ProjektVerzeichnis = "";                                // liefert den Pfad
        /// <summary>
        /// All lists start empty rather than null, so callers can add to them right away.
        /// </summary>
        public List<DatenquellenZuordnung> m_DatenquellenZuordnungen = new List<DatenquellenZuordnung>();                   // Datenquelle und Herkunft, die Herkunft ist der Pfad der Projektdatei
        public List<UDVObjekt> m_Objektliste = new List<UDVObjekt>();
        public List<Datensatz> m_Datensaetze = new List<Datensatz>();
        /// <summary>
        /// Filled together with m_DokuSQLs and m_DokuLoeschenSQLs for the same source.
        /// </summary>
        public List<string> m_InsertSQLs = new List<string>();                  // InsertSQLs der importierten Fachdaten
        public List<string> m_DokuSQLs = new List<string>();                    // InsertSQLs der Dokumentation
        /// <summary>
        /// Delete statements for document records that already exist, so that re-imported ones are
        /// not stored twice.
        /// </summary>
        public List<string> m_DokuLoeschenSQLs = new List<string>();            // DeleteSQLs bereits vorhandener Datensätze der Dokumentation
        public List<AppImport.DokuDatei> m_DokuDateien = new List<AppImport.DokuDatei>();                           // Dokumente, die in den Projektunterordner eingefügt werden müssen
        /// <summary>
        /// Kept as a list of strings, not as a count.
        /// </summary>
        public List<string> m_AnzahlDokumente = new List<string>();

        #region konstruktoren
        // konstruktoren
        public ObjektHerkunft()
        {
        }

        /// <summary>
        /// Only the name is set; the directory stays "" and all lists stay empty.
        /// </summary>
        public ObjektHerkunft(string Name)
        {
            m_Name = Name;
        }

        #endregion konstruktoren
    }

    /// <summary>
    /// Fields have no initializers, so both stay null until assigned.
    /// </summary>
    public class DatenquellenZuordnung
    {
        public string m_Datenquelle;
        public string m_DatenquelleHerkunft;
    }

    /// <summary>
    /// Records picked for PDF output from one table. m_Herkunft stays null unless the records come
    /// from an imported source, so code reading it must allow for null.
    /// </summary>
    public class PDFDatensaetze
    {
        public string m_TabellenId = "";
        public ObjektHerkunft m_Herkunft = null;
        /// <summary>
        /// Ids are kept as strings; the list does not stop the same id from being added twice.
        /// </summary>
        public List<string> m_Ids = new List<string>();

        #region konstruktoren
        // konstruktoren
        public PDFDatensaetze()
        {
        }
        #endregion konstruktoren
    }

    /// <summary>
    /// A saved view filter. All three fields stay null until assigned.
    /// </summary>
    public class Appfilter
    {
        #region konstruktoren
        // konstruktoren
        public Appfilter()
        {
        }
        #endregion konstruktoren

        public string m_Tabelle;
        public string m_Name;                       // Name des Filters zur Auswahl im Dropdown der Listbox
        /// <summary>
        /// Only the condition part is stored; it is meant to be used with m_Tabelle.
        /// </summary>
        public string m_SQL;                        // Klausel Where-wert for [Tabelle]
    }
}
