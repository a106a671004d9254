using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Data.OleDb;
using Exception = System.Exception;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using syneVo;

namespace PrjObviro {
   public partial class Betreuungsliste {
      #region Daten

      // allgemeine Programmvariablen
      private FormHaupt m_FormHaupt;
      private SYVELIO.Log m_Log;                                // fuer das Erfassen von Text
      private string m_LogDatei;                            // Dateiname des Logs
      private bool m_fgZeigeLog;                            // Variable fuer das Anzeigen des Logs
      private bool m_fgLogAngezeigt;                        // Log wird gerade angezeigt
                                                            // Datenbankvariablen
      private SYVELIO.DBFactory m_DB;                           // DBFactory-Objekt fuer den Zugriff auf alle DBs
      /// <summary>
      /// This connection and the one below are separate, so parameter data and documentation data
      /// can be read and written independently.
      /// </summary>
      private SYVELIO.DB m_DBPara;                              // DBVerb fuer den direkten Zugriff auf diese DB
      private SYVELIO.DB m_DBDoku;                              // DBVerb fuer den direkten Zugriff auf diese DB
      private string m_JetProvider;
      private string m_MDBParaPfad;                         // Pfad zur Parameter-Accessdatenbank
      private string m_DokuVwgOrdner;                       // Ordner der Dokumentations-Verwaltungs-Datenbank
      private string m_DokuVwgMdb;                          // Dokumentations-Verwaltungs-Datenbank
      private string m_ProgPfad;                            // Applicationspfad
      private bool m_fgFehlerVorhanden;                     // Fehler beim Erstellen der Uebersicht
      private bool m_fgSYVELIO;                                 // gibt es in einer anderen DB eine SYVELIO-Unterstruktur?
      private bool m_fgUnterstruktur;                       // gibt es denn auch eine Unterstruktur für die Betreuer, wenn die Betreuer auch eingelesen werden?
      private string m_SQL;                                 // SQL-String
      private string m_SQLBearbeitung;                      // SQL-String zum Bearbeiten
      private string m_SQLVersion;
      private string m_ExcelType;
      private string m_ExcelPfadNeu;
      private bool m_fgDokuImport;                          // Erstellung einer Liste, die der Betreuungsliste für den Doku-Import entspricht
      private bool m_fgExtern;                              // Wenn per Schnittstelle (extern) auf die Betreuungsliste zugegriffen wird.
                                                             // externe Daten
      private bool m_fgPDF;
      private bool m_fgDateienBehalten;
      private string m_ExcelDBVerbStr;                      // DBVerbindungsstring 
      private string m_ExcelDateiPfad;                      // Excel-Datei-Pfad
      /// <summary>
      /// The spreadsheet source and the target database each get their own factory, so imports can
      /// read from one and write to the other within one run.
      /// </summary>
      private SYVELIO.DBFactory m_ExcelDB;                 // Zugriff auf die Excel-Datenbank
      private SYVELIO.DBFactory m_ZielDB;                  // Zugriff auf die Zieldatenbank
      /// <summary>
      /// These lists together hold the supervision list in memory; persons, supervisors, buildings,
      /// care focus areas and affiliations are kept in separate lists and linked to one another.
      /// </summary>
      private List<Referenz> m_Qualifikationen;             // die Qualifikationen
      private List<Person> m_Personen;                      // die Personen der Betreuungsliste
      private List<Betreuer> m_AlleBetreuer;                // die Betreuer der Betreuungsliste
      private List<Gebaeude> m_Gebaeude;                    // die Gebäude der Betreuungsliste
      private List<Betreuungsschwerpunkt> m_Betreuungsschwerpunkte; // die Betreuungsschwerpunkte der Gebaeude der dazugehoerigen Personen
      private List<Zugehoerigkeit> m_Zugehoerigkeiten;      // Zugehoerigkeiten der dazugehoerigen Personen
      private List<Bearbeitung> m_Bearbeitungen;            // Bearbeitungsinformationen
      private List<Version> m_Versionen;
      /// <summary>
      /// The import columns and the column names of the spreadsheet are kept apart, so a column can
      /// be matched by name before it is mapped to an import column.
      /// </summary>
      private List<ImportSpalte> m_Spalten;                 // welche Spalten gibt es?
      public List<string> m_Spaltennamen;                       // Spaltennamen der Excel-Datei 
      private List<Datensatz> m_Datensaetze;
      /// <summary>
      /// These SQL statements are collected first and executed or written out afterwards, so the
      /// order they are added in is the order they run.
      /// </summary>
      private List<string> m_SQLs;                          // hier wird der INSERT-String erstellt
      private Color RoteSchrift;
      private Color BetreiberFarbe;
      private bool m_fgWerteGekuerzt;
      private bool m_fgExcelDB;
      /// <summary>
      /// This writer holds an open file, so it must be flushed or disposed once the SQL commands
      /// are written, or buffered text can be lost and the file stays locked.
      /// </summary>
      private StreamWriter m_SQLSchreiben;                   // die datei zum Schreiben der SQL-Befehle
      private bool m_fgNurBetreuer;                         // Zugriff als Betreuer
      private bool m_fgDatensaetzeAnlegen;                  // sollen nicht vorhandene Personen einer Betreuungsliste neu angelegt werden?
      private bool m_fgKeineRechte;
      private bool m_fgAlleRechte;
      private List<BearbeitungsSpalte> m_BearbeitungsSpalten;
      private List<BearbeitungsBetreuer> m_BearbeitungsBetreuer;
      private List<Betreuer> m_Betreuer;
      private List<string> m_Ids;
      private string m_Id;
      private List<Gebaeude> m_Betreuungen;
      #endregion

      #region bearbeiten
      /// <summary>
      /// The controls below belong to the edit dialog for search-and-replace; they are fields, not
      /// locals, so the dialog's event handlers can reach them.
      /// </summary>
      private DataGridView m_BearbeitenDgv;
      private Label m_lblQualifikation;
      private ComboBox m_cbQualifikation;
      private Form m_FormBearbeiten;
      private Button m_btnOK;
      private Button m_btnZuruecksetzen;
      private Button m_btnAbbrechen;
      private PictureBox m_Logo;
      private Button m_btnAlles;
      private Button m_btnNichts;
      private Button m_btnUebernehmen;
      private CheckBox m_chkAuswahl;
      private CheckBox m_chkSuchen;
      private ComboBox m_cbSuchen;
      private Label m_lblErsetzen;
      private ComboBox m_cbErsetzen;
      /// <summary>
      /// These SQL strings serve the search-and-replace steps: reading the data, resolving the
      /// source and target values, checking the target value, then deleting and updating.
      /// </summary>
      private string m_SQLSuchenErsetzenDaten;
      private string m_SQLSuchenErsetzenQuelle;
      private string m_SQLSuchenErsetzenZiel;
      private string m_SQLSuchenErsetzenQuelleWert;
      private string m_SQLSuchenErsetzenZielWert;
      private string m_SQLPruefeZielWert;
      private string m_SQLDelete;
      private string m_SQLUpdate;
      private string m_SuchenWert;
      private string m_ErsetzenWert;
      /// <summary>
      /// The lists of search values and replacement values are filled separately for the two
      /// selection boxes of the edit dialog.
      /// </summary>
      private List<string> m_Suchen;
      private List<string> m_Ersetzen;
      private int m_iSpalteId;
      private string m_AktuelleSpalte;
      private bool m_fgAktualisieren;
      private List<string> m_BetreuerSpalten;
      #endregion bearbeiten
   }
}
