using System.Data.Common;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MoRE
{
    /// <summary> klasse zur überführung von Daten von EXCEL nach Datenbank</summary>
    public partial class DatenImport : IDisposable
    {
        /// <summary>
        /// This holds the path behind ImportDatei. The setter also derives the CSV flag from the
        /// file extension.
        /// </summary>
        private string _importDatei = null;
        /// <summary>
        /// The KKM flag is only stored here. The property adds no other logic.
        /// </summary>
        private bool _istImportFuerKKM = false;
        /// <summary>
        /// This is true when the last non-empty import path ended in ".csv". It is only changed
        /// through the ImportDatei setter.
        /// </summary>
        private bool _istCsvImport = false;

        /// <summary> übergabe des Dolmetscher-Objektes </summary>
        public SYVELIO.Dolmetscher EinDol;
        /// <summary> übergabe der Anwendermeldungen </summary>
        public string EinAnwender = null;
        /// <summary> übergabe des modellbereiches </summary>
        public string EinBereich = null;
        /// <summary>
        /// This default context name is used unless the caller replaces it.
        /// </summary>
        public string EinKontext = "Importdateien";
        private bool _disposed = false;
        /// <summary>
        /// Each category has its own command object. The command fields on the following lines are
        /// grouped the same way: temporary tables, KKM network objects, metadata, and measurement
        /// data.
        /// </summary>
        private DbCommand m_CmdTemp, m_CmdModell, m_CmdRaum, m_CmdRaumZeit, m_CmdTempAnalysegebiete, m_CmdPunktquellen, m_CmdTempAbflussmessungen, m_CmdTempAbflusspegel, m_CmdTempGuetemessstellen, m_CmdTempGuetemessungen, m_CmdTempKKMKnoten;
        private DbCommand m_CmdTempKKMBasisgebiete, m_CmdTempKKMBiologiemessstellen, m_CmdTempKKMGewaesser, m_CmdTempKKMWasserkraftanlagen, m_CmdTempKKMQuerbauwerke, m_CmdTempKKMKanten;
        private DbCommand m_CmdTempMetadatenModellkonstanten, m_CmdTempMetadatenRaumbezogeneVariablen, m_CmdTempMetadatenRaumZeitbezogeneVariablen, m_CmdTempMetadatenPunktbezogeneVariablen, m_CmdTempMetadatenPunktZeitbezogeneVariablen, m_CmdTempMetadatenKnotenVariablen, m_CmdTempMetadatenZeitbezogeneKnotenVariablen, m_CmdTempMetadatenKantenVariablen, m_CmdTempMetadatenZeitbezogeneKantenVariablen;
        private DbCommand m_CmdMessdatenOrte, m_CmdMessdatenGewaessermessstellen, m_CmdMessdatenKlaeranlagen, m_CmdMessdatenRegenwasserbehandlungsanlagen, m_CmdMessdatenProbenahmestellen, m_CmdMessdatenProben, m_CmdMessdatenMessdaten;
        private DBMS m_DBMS;
        /// <summary>
        /// Spreadsheet or CSV access and parameter access each use their own factory. This keeps
        /// them apart from the target database in EinDB.
        /// </summary>
        private SYVELIO.DBFactory EinDBExcel = new SYVELIO.DBFactory();
        private SYVELIO.DBFactory EinDBPara = new SYVELIO.DBFactory();
        /// <summary>
        /// This starts as an empty string so it can be appended to or compared without a null
        /// check.
        /// </summary>
        private string m_ParSQLAnalyseTempTabelle = "";
        /// <summary>
        /// The counters come in pairs. The first of each pair counts records to insert and the
        /// "Aktualisiert" one counts records that were updated. The progress bar maximum adds up
        /// only the first of each pair.
        /// </summary>
        private int m_nModellkonstanten, m_nModellkonstantenAktualisiert, m_nRaumbezogen, m_nRaumbezogenAktualisiert, m_nRaumZeitbezogen, m_nRaumZeitbezogenAktualisiert, m_nPunktbezogen, m_nPunktbezogenAktualisiert, m_nPunktZeitbezogen, m_nPunktZeitbezogenAktualisiert, m_nKantenbezogen, m_nKantenbezogenAktualisiert, m_nKantenZeitbezogen, m_nKantenZeitbezogenAktualisiert, m_nKnotenbezogen, m_nKnotenbezogenAktualisiert, m_nKnotenZeitbezogen, m_nKnotenZeitbezogenAktualisiert;
        private int m_nMetadatenModellkonstanten, m_nMetadatenModellkonstantenAktualisiert, m_nMetadatenRaumbezogeneVariablen, m_nMetadatenRaumbezogeneVariablenAktualisiert, m_nMetadatenRaumZeitbezogeneVariablen, m_nMetadatenRaumZeitbezogeneVariablenAktualisiert, m_nMetadatenPunktbezogeneVariablen, m_nMetadatenPunktbezogeneVariablenAktualisiert, m_nMetadatenPunktZeitbezogeneVariablen, m_nMetadatenPunktZeitbezogeneVariablenAktualisiert, m_nMetadatenGewaesserknotenVariablen, m_nMetadatenGewaesserknotenVariablenAktualisiert, m_nMetadatenZeitbezogeneGewaesserknotenVariablen, m_nMetadatenZeitbezogeneGewaesserknotenVariablenAktualisiert, m_nMetadatenGewaesserkantenVariablen, m_nMetadatenGewaesserkantenVariablenAktualisiert, m_nMetadatenZeitbezogeneGewaesserkantenVariablen, m_nMetadatenZeitbezogeneGewaesserkantenVariablenAktualisiert;
        private int m_nAnalysegebiete, m_nAnalysegebieteAktualisiert, m_nPunktquellen, m_nPunktquellenAktualisiert, m_nAbflusspegel, m_nAbflusspegelAktualisiert, m_nGuetemessstellen, m_nGuetemessstellenAktualisiert, m_nAbflussmessungen, m_nAbflussmessungenAktualisiert, m_nGuetemessungen, m_nGuetemessungenAktualisiert, m_nKnotenDefinition, m_nKnotenDefinitionAktualisiert, m_nKantenDefinition, m_nKantenDefinitionAktualisiert, m_nBasisgebiete, m_nBasisgebieteAktualisiert, m_nGewaesser, m_nGewaesserAktualisiert, m_nBiologiemessstellen, m_nBiologiemessstellenAktualisiert, m_nWasserkraftanlagen, m_nWasserkraftanlagenAktualisiert, m_nQuerbauwerke, m_nQuerbauwerkeAktualisiert;
        /// <summary>
        /// These counters are set to zero explicitly. That matches the default the other int fields
        /// already get.
        /// </summary>
        private int m_nMessdatenGewaessermessstellen = 0, m_nMessdatenGewaessermessstellenAktualisiert = 0, m_nMessdatenKlaeranlagen = 0, m_nMessdatenKlaeranlagenAktualisiert = 0, m_nMessdatenRegenwasserbehandlungsanlagen = 0, m_nMessdatenRegenwasserbehandlungsanlagenAktualisiert = 0, m_nMessdatenProbenahmestellen = 0, m_nMessdatenProbenahmestellenAktualisiert = 0, m_nMessdatenProben = 0, m_nMessdatenProbenAktualisiert = 0, m_nMessdatenMessdaten = 0, m_nMessdatenMessdatenAktualisiert = 0;
        /// <summary>
        /// This is a long rather than an int so that a large number of failed rows cannot overflow.
        /// Any value other than zero stops Importieren from setting the status back to "ok".
        /// </summary>
        private long m_nFehler;


        /// <summary> Initialisiert eine neue instanz der Datenaustauschklasse. </summary>
        public DatenImport()
        {
            // The defaults mean existing records are not overwritten and the status starts as
            // "ok". The variant starts as an empty string rather than null.
            EinUeberschreiben = false;
            AusStatus = "ok";
            // Both helper database factories are told not to show their own error messages. Errors
            // from them have to be handled and reported by this class.
            EinDBExcel.FehlerMeldungAusgeben = false;
            EinDBPara.FehlerMeldungAusgeben = false;
            EinVariante = "";
        }

        #region In-/Output-Parameter
        /// <summary> Übergabe datenbankobjekt </summary>
        public SYVELIO.DBFactory EinDB { get; set; }
        /// <summary> Übergabe quelldatei Datenbank </summary>
        public string ImportDatei
        { 
            get { return _importDatei; }
            set
            {
                _importDatei = value;
                if (!string.IsNullOrEmpty(_importDatei))
                {
                    // Only a non-empty path changes the CSV flag; the extension is compared
                    // case-insensitively, so "Daten.CSV" also counts as CSV. Setting null or an
                    // empty string leaves the flag as the previous path set it.
                    _istCsvImport = Path.GetExtension(_importDatei).Equals(".csv", StringComparison.OrdinalIgnoreCase);
                }
            }
        }
        /// <summary> Übergabeparameter für Überschreiben </summary>
        public bool EinUeberschreiben { get; set; }
        /// <summary> Übergabeparameter bei Import von Daten für das KKM</summary>
        public bool IstImportFuerKKM 
        { 
            get
            {
                return _istImportFuerKKM;
            }
            set
            {
                _istImportFuerKKM = value;
            }
        }
        /// <summary> Übergabe fortschrittsbalken </summary>
        public ProgressBar EinProgressBar { get; set; }
        /// <summary> Übergabe variante</summary>
        public string EinVariante { get; set; }
        /// <summary> Rückgabewert Status</summary>
        public string AusStatus { get; set; }
        /// <summary> Abbruchkennzeichen</summary>
        public bool AusAbbruch { get; set; }
        /// <summary> Anzahl einzufügender Modellkonstanten</summary>
        public int AusAnzahlModell { get { return m_nModellkonstanten; } }
        /// <summary> Anzahl aktualisierter Modellkonstanten</summary>
        public int AusAnzahlModellAktualisiert { get { return m_nModellkonstantenAktualisiert; } }
        /// <summary> Anzahl einzufügender raumbezogener Variablen</summary>
        public int AusAnzahlRaum { get { return m_nRaumbezogen; } }
        /// <summary> Anzahl aktualisierter raumbezogener Variablen</summary>
        public int AusAnzahlRaumAktualisiert { get { return m_nRaumbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender raumzeitbezogener Variablen</summary>
        public int AusAnzahlRaumZeit { get { return m_nRaumZeitbezogen; } }
        /// <summary> Anzahl aktualisierter raumzeitbezogener Variablen</summary>
        public int AusAnzahlRaumZeitAktualisiert { get { return m_nRaumZeitbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender analysegebiete</summary>
        public int AusAnzahlAnalysegebiete { get { return m_nAnalysegebiete; } }
        /// <summary> Anzahl aktualisierter analysegebiete</summary>
        public int AusAnzahlAnalysegebieteAktualisiert { get { return m_nAnalysegebieteAktualisiert; } }
        /// <summary> Anzahl einzufügender punktbezogener Variablen</summary>
        public int AusAnzahlPunkt { get { return m_nPunktbezogen; } }
        /// <summary> Anzahl aktualisierter punktbezogener Variablen</summary>
        public int AusAnzahlPunktAktualisiert { get { return m_nPunktbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender punktzeitbezogener Variablen</summary>
        public int AusAnzahlPunktZeit { get { return m_nPunktZeitbezogen; } }
        /// <summary> Anzahl aktualisierter punktzeitbezogener Variablen</summary>
        public int AusAnzahlPunktZeitAktualisiert { get { return m_nPunktZeitbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender kantenbezogener Variablen</summary>
        public int AusAnzahlKantenVariablen { get { return m_nKantenbezogen; } }
        /// <summary> Anzahl aktualisierter kantenbezogener Variablen</summary>
        public int AusAnzahlKantenVariablenAktualisiert { get { return m_nKantenbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender knotenbezogener Variablen</summary>
        public int AusAnzahlKnotenVariablen { get { return m_nKnotenbezogen; } }
        /// <summary> Anzahl aktualisierter knotenbezogener Variablen</summary>
        public int AusAnzahlKnotenVariablenAktualisiert { get { return m_nKnotenbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender kantenzeitbezogener Variablen</summary>
        public int AusAnzahlKantenZeitVariablen { get { return m_nKantenZeitbezogen; } }
        /// <summary> Anzahl aktualisierter kantenzeitbezogener Variablen</summary>
        public int AusAnzahlKantenZeitVariablenAktualisiert { get { return m_nKantenZeitbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender knotenzeitbezogener Variablen</summary>
        public int AusAnzahlKnotenZeitVariablen { get { return m_nKnotenZeitbezogen; } }
        /// <summary> Anzahl aktualisierter knotenzeitbezogener Variablen</summary>
        public int AusAnzahlKnotenZeitVariablenAktualisiert { get { return m_nKnotenZeitbezogenAktualisiert; } }
        /// <summary> Anzahl einzufügender Punktquellen</summary>
        public int AusAnzahlPunktquellen { get { return m_nPunktquellen; } }
        /// <summary> Anzahl aktualisierter Punktquellen</summary>
        public int AusAnzahlPunktquellenAktualisiert { get { return m_nPunktquellenAktualisiert; } }
        /// <summary> Anzahl einzufügender Abflussmessungen</summary>
        public int AusAnzahlAbflussmessungen { get { return m_nAbflussmessungen; } }
        /// <summary> Anzahl aktualisierter Abflussmessungen</summary>
        public int AusAnzahlAbflussmessungenAktualisiert { get { return m_nAbflussmessungenAktualisiert; } }
        /// <summary> Anzahl einzufügender Gütemessstellen</summary>
        public int AusAnzahlGuetemessstellen { get { return m_nGuetemessstellen; } }
        /// <summary> Anzahl aktualisierter Gütemessstellen</summary>
        public int AusAnzahlGuetemessstellenAktualisiert { get { return m_nGuetemessstellenAktualisiert; } }
        /// <summary> Anzahl einzufügender Gütemessungen</summary>
        public int AusAnzahlGuetemessungen { get { return m_nGuetemessungen; } }
        /// <summary> Anzahl aktualisierter Gütemessungen</summary>
        public int AusAnzahlGuetemessungenAktualisiert { get { return m_nGuetemessungenAktualisiert; } }
        /// <summary> Anzahl einzufügender Knotenattribute</summary>
        public int AusAnzahlKnotenDefinitionen { get { return m_nKnotenDefinition; } }
        /// <summary> Anzahl aktualisierter Knotenattribute</summary>
        public int AusAnzahlKnotenDefinitionenAktualisiert { get { return m_nKnotenDefinitionAktualisiert; } }

        /// <summary> Anzahl einzufügender Basisgebiete</summary>
        public int AusAnzahlBasisgebiete { get { return m_nBasisgebiete; } }
        /// <summary> Anzahl aktualisierter Basisgebiete</summary>
        public int AusAnzahlBasisgebieteAktualisiert { get { return m_nBasisgebieteAktualisiert; } }
        /// <summary> Anzahl einzufügender Biologiemessstellen</summary>
        public int AusAnzahlBiologiemessstellen { get { return m_nBiologiemessstellen; } }
        /// <summary> Anzahl aktualisierter Biologiemessstellen</summary>
        public int AusAnzahlBiologiemessstellenAktualisiert { get { return m_nBiologiemessstellenAktualisiert; } }
        /// <summary> Anzahl einzufügender Gewässer</summary>
        public int AusAnzahlGewaesser { get { return m_nGewaesser; } }
        /// <summary> Anzahl aktualisierter Gewässer</summary>
        public int AusAnzahlGewaesserAktualisiert { get { return m_nGewaesserAktualisiert; } }
        /// <summary> Anzahl einzufügender Wasserkraftanlagen</summary>
        public int AusAnzahlWasserkraftanlagen { get { return m_nWasserkraftanlagen; } }
        /// <summary> Anzahl aktualisierter Wasserkraftanlagen</summary>
        public int AusAnzahlWasserkraftanlagenAktualisiert { get { return m_nWasserkraftanlagenAktualisiert; } }
        /// <summary> Anzahl einzufügender Querbauwerke</summary>
        public int AusAnzahlQuerbauwerke { get { return m_nQuerbauwerke; } }
        /// <summary> Anzahl aktualisierter Querbauwerke</summary>
        public int AusAnzahlQuerbauwerkeAktualisiert { get { return m_nQuerbauwerkeAktualisiert; } }
        /// <summary> Anzahl einzufügender Anzahl Gewässerkantenattribute</summary>
        public int AusAnzahlKantenDefinitionen { get { return m_nKantenDefinition; } }
        /// <summary> Anzahl aktualisierter Gewässerkantenattribute</summary>
        public int AusAnzahlKantenDefinitionenAktualisiert { get { return m_nKantenDefinitionAktualisiert; } }

        /// <summary> Anzahl einzufügender Abflusspegel</summary>
        public int AusAnzahlAbflusspegel { get { return m_nAbflusspegel; } }
        /// <summary> Anzahl aktualisierter Abflusspegel</summary>
        public int AusAnzahlAbflusspegelAktualisiert { get { return m_nAbflusspegelAktualisiert; } }


        /// <summary> Übergabe Anzahl einzufügender Metadaten für Modellkonstanten </summary>
        public int AusAnzahlMetadatenModellkonstanten { get { return m_nMetadatenModellkonstanten; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für Modellkonstanten </summary>
        public int AusAnzahlMetadatenModellkonstantenAktualisiert { get { return m_nMetadatenModellkonstantenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für raumbevogene Variablen </summary>
        public int AusAnzahlMetadatenRaumbezogeneVariablen { get { return m_nMetadatenRaumbezogeneVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für raumbevogene Variablen </summary>
        public int AusAnzahlMetadatenRaumbezogeneVariablenAktualisiert { get { return m_nMetadatenRaumbezogeneVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für raumzeitbezogene Variablen </summary>
        public int AusAnzahlMetadatenRaumZeitbezogeneVariablen { get { return m_nMetadatenRaumZeitbezogeneVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für raumzeitbezogene Variablen </summary>
        public int AusAnzahlMetadatenRaumZeitbezogeneVariablenAktualisiert { get { return m_nMetadatenRaumZeitbezogeneVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für punktbezogene Variablen </summary>
        public int AusAnzahlMetadatenPunktbezogeneVariablen { get { return m_nMetadatenPunktbezogeneVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für punktbezogene Variablen </summary>
        public int AusAnzahlMetadatenPunktbezogeneVariablenAktualisiert { get { return m_nMetadatenPunktbezogeneVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für punktzeitbezogene Variablen </summary>
        public int AusAnzahlMetadatenPunktZeitbezogeneVariablen { get { return m_nMetadatenPunktZeitbezogeneVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für punktzeitbezogene Variablen </summary>
        public int AusAnzahlMetadatenPunktZeitbezogeneVariablenAktualisiert { get { return m_nMetadatenPunktZeitbezogeneVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für am Gewässerknoten wirkender Variablen </summary>
        public int AusAnzahlMetadatenKnotenbezogeneVariablen { get { return m_nMetadatenGewaesserknotenVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für am Gewässerknoten wirkender Variablen </summary>
        public int AusAnzahlMetadatenKnotenbezogeneVariablenAktualisiert { get { return m_nMetadatenGewaesserknotenVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für am Gewässerknoten wirkender zeitbezogener Variablen </summary>
        public int AusAnzahlMetadatenKnotenZeitbezogeneVariablen { get { return m_nMetadatenZeitbezogeneGewaesserknotenVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für am Gewässerknoten wirkender zeitbezogener Variablen </summary>
        public int AusAnzahlMetadatenKnotenZeitbezogeneVariablenAktualisiert { get { return m_nMetadatenZeitbezogeneGewaesserknotenVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für an der Gewässerkante wirkender Variablen </summary>
        public int AusAnzahlMetadatenKantenbezogeneVariablen { get { return m_nMetadatenGewaesserkantenVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für an der Gewässerkante wirkender Variablen </summary>
        public int AusAnzahlMetadatenKantenbezogeneVariablenAktualisiert { get { return m_nMetadatenGewaesserkantenVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Metadaten für an der Gewässerkante wirkender zeitbezogener Variablen </summary>
        public int AusAnzahlMetadatenKantenZeitbezogeneVariablen { get { return m_nMetadatenZeitbezogeneGewaesserkantenVariablen; } }
        /// <summary> Übergabe Anzahl aktualisierter Metadaten für an der Gewässerkante wirkender zeitbezogener Variablen </summary>
        public int AusAnzahlMetadatenKantenZeitbezogeneVariablenAktualisiert { get { return m_nMetadatenZeitbezogeneGewaesserkantenVariablenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Gewässermessstellen </summary>
        public int AusAnzahlGewaessermessstellen { get { return m_nMessdatenGewaessermessstellen; } }
        /// <summary> Übergabe Anzahl aktualisierter Gewässermessstellen </summary>
        public int AusAnzahlGewaessermessstellenAktualisiert { get { return m_nMessdatenGewaessermessstellenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Klaeranlagen </summary>
        public int AusAnzahlKlaeranlagen { get { return m_nMessdatenKlaeranlagen; } }
        /// <summary> Übergabe Anzahl aktualisierter Klaeranlagen </summary>
        public int AusAnzahlKlaeranlagenAktualisiert { get { return m_nMessdatenKlaeranlagenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Regenwasserbehandlungsanlagen </summary>
        public int AusAnzahlRegenwasserbehandlungsanlagen { get { return m_nMessdatenRegenwasserbehandlungsanlagen; } }
        /// <summary> Übergabe Anzahl aktualisierter Regenwasserbehandlungsanlagen </summary>
        public int AusAnzahlRegenwasserbehandlungsanlagenAktualisiert { get { return m_nMessdatenRegenwasserbehandlungsanlagenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Probenahmestellen </summary>
        public int AusAnzahlProbenahmestellen { get { return m_nMessdatenProbenahmestellen; } }
        /// <summary> Übergabe Anzahl aktualisierter Probenahmestellen </summary>
        public int AusAnzahlProbenahmestellenAktualisiert { get { return m_nMessdatenProbenahmestellenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Proben </summary>
        public int AusAnzahlProben { get { return m_nMessdatenProben; } }
        /// <summary> Übergabe Anzahl aktualisierter Proben </summary>
        public int AusAnzahlProbenAktualisiert { get { return m_nMessdatenProbenAktualisiert; } }
        /// <summary> Übergabe Anzahl einzufügender Messdaten </summary>
        public int AusAnzahlMessdaten { get { return m_nMessdatenMessdaten; } }
        /// <summary> Übergabe Anzahl aktualisierter Messdaten </summary>
        public int AusAnzahlMessdatenAktualisiert { get { return m_nMessdatenMessdatenAktualisiert; } }
        /// <summary> Trennzeichen für den CSV-Import </summary>
        public string CsvTrenner { get; set; } = ",";
        #endregion


        /// <summary>  Excel-Datei in Datenbank einfügen </summary>
        public bool Importieren()
        {
            // Regex.IsMatch throws ArgumentNullException when the provider string is null, so
            // EinDB and its Provider must be set before importing. Any provider name containing
            // "SQLite" in any letter case selects SQLite.
            if (Regex.IsMatch(EinDB.Provider, "SQLite", RegexOptions.IgnoreCase))
                m_DBMS = DBMS.SQLite;

            // Init must run before the progress bar is sized, because the maximum is the sum of
            // the counters read right after it. If Init fails, the import stops before any table
            // is touched.
            if (!Init())
                return false;

            // Fortschrittsbalken initialisieren
            if (EinProgressBar != null) EinProgressBar.Maximum = m_nModellkonstanten + m_nRaumbezogen + m_nRaumZeitbezogen + m_nPunktbezogen + m_nPunktZeitbezogen + m_nKantenbezogen + m_nKantenZeitbezogen + m_nKnotenbezogen + m_nKnotenZeitbezogen + m_nAnalysegebiete + m_nPunktquellen + m_nAbflusspegel + m_nAbflussmessungen + m_nGuetemessstellen + m_nGuetemessungen + m_nKantenDefinition + m_nKnotenDefinition + m_nBasisgebiete + m_nGewaesser + m_nBiologiemessstellen + m_nWasserkraftanlagen + m_nQuerbauwerke + m_nMetadatenModellkonstanten + m_nMetadatenPunktbezogeneVariablen + m_nMetadatenPunktZeitbezogeneVariablen + m_nMetadatenRaumbezogeneVariablen + m_nMetadatenRaumZeitbezogeneVariablen + m_nMetadatenGewaesserknotenVariablen + m_nMetadatenZeitbezogeneGewaesserknotenVariablen + m_nMetadatenGewaesserkantenVariablen + m_nMetadatenZeitbezogeneGewaesserkantenVariablen + m_nMessdatenGewaessermessstellen + m_nMessdatenKlaeranlagen + m_nMessdatenRegenwasserbehandlungsanlagen + m_nMessdatenProbenahmestellen + m_nMessdatenProben + m_nMessdatenMessdaten;

            // The steps run in a fixed order and stop at the first step that returns false.
            // Records written by earlier steps are not rolled back here, AusStatus is not reset to
            // "ok", and the remaining categories are skipped. Analysis areas and point sources are
            // imported first, so they are in place before the variables that follow.
            if (!ImportAnalysegebiete()) return false;
            if (!ImportPunktquellen()) return false;

            // The model constants and the variables come next, in pairs: each spatial kind comes
            // before its time-based kind. The order is area, point, edge, then node.
            if (!ImportModellkonstanten()) return false;
            if (!ImportRaumVariablen(VariablenArt.Raumbezogen)) return false;
            if (!ImportRaumZeitVariablen(VariablenArt.RaumZeitbezogen)) return false;
            if (!ImportRaumVariablen(VariablenArt.Punktbezogen)) return false;
            if (!ImportRaumZeitVariablen(VariablenArt.PunktZeitbezogen)) return false;
            if (!ImportRaumVariablen(VariablenArt.Kantenbezogen)) return false;
            if (!ImportRaumZeitVariablen(VariablenArt.KantenZeitbezogen)) return false;
            if (!ImportRaumVariablen(VariablenArt.Knotenbezogen)) return false;
            if (!ImportRaumZeitVariablen(VariablenArt.KnotenZeitbezogen)) return false;

            // Gauges are imported before their discharge measurements, and quality sites before
            // their quality measurements. This keeps each site ahead of the series attached to it.
            if (!ImportAbflusspegel()) return false;
            if (!ImportAbflussmessungen()) return false;
            if (!ImportGuetemessstellen()) return false;
            if (!ImportGuetemessungen()) return false;

            // The KKM network data is imported with nodes first and edges last. Basic areas,
            // waters, biology sites, hydropower plants and transverse structures come in between.
            if (!ImportKKMKnoten()) return false;
            if (!ImportKKMBasisgebiete()) return false;
            if (!ImportKKMBiologiemessstellen()) return false;
            if (!ImportKKMGewaesser()) return false;
            if (!ImportKKMWasserkraftanlagen()) return false;
            if (!ImportKKMQuerbauwerke()) return false;
            if (!ImportKKMKanten()) return false;

            // The metadata steps follow the same sequence as the variable imports above: model
            // constants, then area, point, node and edge. Each kind comes before its time-based
            // variant.
            if (!ImportMetadatenModellkonstanten()) return false;
            if (!ImportMetadatenAnalysegebietsvariablen()) return false;
            if (!ImportMetadatenZeitbezogeneAnalysegebietsvariablen()) return false;
            if (!ImportMetadatenPunktvariablen()) return false;
            if (!ImportMetadatenZeitbezogenePunktvariablen()) return false;
            if (!ImportMetadatenGewaesserknotenvariablen()) return false;
            if (!ImportMetadatenZeitbezogeneGewaesserknotenvariablen()) return false;
            if (!ImportMetadatenGewaesserkantenvariablen()) return false;
            if (!ImportMetadatenZeitbezogeneGewaesserkantenvariablen()) return false;

            // The measurement data ends with sampling sites, then samples, then the measured
            // values. Each of these builds on the one before.
            if (!ImportMessdatenGewaessermessstellen()) return false;
            if (!ImportMessdatenRegenwasserbehandlungsanlagen()) return false;
            if (!ImportMessdatenKlaeranlagen()) return false;
            if (!ImportMessdatenProbenahmestellen()) return false;
            if (!ImportMessdatenProben()) return false;
            if (!ImportMessdatenMessdaten()) return false;

            // Reaching this line only means that no step returned false. When m_nFehler is above
            // zero, the method still returns true but leaves AusStatus at whatever value it
            // already holds. Callers should read AusStatus as well as the return value.
            if (m_nFehler == 0)
                AusStatus = "ok";
            // True here means every step ran. It does not mean every record was free of errors.
            return true;
        }
    }
}
