/*
 * Provides a dialog for choosing an Excel or CSV file, running a DatenImport over it, and then
 * asking whether the counted changes should be committed to the database. The public fields
 * (database, translator, user, area) are read only when the start button is clicked, and are
 * copied onto a new import object. Load translates every caption through EinDol, creating one if
 * none was assigned. bnStarten_Click does the main work in one pass. It checks that the file can
 * be opened exclusively, configures and runs the import inside a using block, then rolls back on
 * error or empty results, or shows a per-category summary and commits or rolls back on the user's
 * answer. A stopwatch and a half-second timer drive the elapsed-time label, and every finished run
 * closes the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using MoRE.Rechenkern.Properties;

namespace MoRE {
    /// <summary>
    /// Import dialog whose public fields are handed unchanged to DatenImport in bnStarten_Click.
    /// EinDol may be left null because Load supplies a default translator. The same button both
    /// starts and cancels, so its behaviour depends on the m_fgImportStarten toggle.
    /// </summary>
    public class FormDatenImport : Form  {

        ///<summary>Zugriff auf die Datenbank </summary>
        public DBFactory EinDB;

        ///<summary>Zugriff auf Übersetzindienste </summary>
        public Dolmetscher EinDol;

        ///<summary>false hat SQL sonst:true/false für SQLite </summary>
        public bool m_fgSQLite;

        ///<summary>Anwender, der Daten in eine Änderungstabelle/-spalte schreibt </summary>
        public string EinAnwender;

        ///<summary>Kennzeichner zur Gruppierung der Änderungsdaten</summary>
        public string EinBereich;

        /// <summary>
        /// Measures the run time shown in lbZeit. It is started once per import and never reset,
        /// which is enough because the form closes after each run.
        /// </summary>
        private readonly Stopwatch m_StoppUhr = new Stopwatch();
        /// <summary>
        /// The running import. The cancel branch of bnStarten_Click checks it for null, so it must
        /// stay null until an import has actually been created.
        /// </summary>
        private DatenImport m_DatenImport;
        /// <summary>
        /// Toggle flipped on every click of bnStarten. True means the click is a start request and
        /// false means a cancel request. Every early exit from the start branch resets it to false,
        /// so the next click is treated as a start again.
        /// </summary>
        private bool m_fgImportStarten;

        private System.ComponentModel.IContainer components;
        private ProgressBar progressBar1;
        private Button bnStarten;
        private Label lbZeit;
        /// <summary>
        /// Fires every 500 ms while the import runs, only to refresh the elapsed-time label from
        /// m_StoppUhr.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private Panel panel1;
        private Label lblExcel;
        private Button bnExcel;
        private TextBox tbExcelPfad;
        private ToolTip toolTip;
        private OpenFileDialog openFileDialog1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox3;
        /// <summary>
        /// Its Checked state becomes EinUeberschreiben on the import. It is disabled once the
        /// import starts, so the value cannot change mid-run.
        /// </summary>
        private CheckBox cbUeberschreiben;
        private iGreen.Controls.uControls.uLabelX.uLabelX lblBanner;
        private Panel panel2;
        /// <summary>
        /// When this option is checked, IstImportFuerKKM is true. When the other option or neither
        /// option is checked, it is false, because the designer checks neither button.
        /// </summary>
        private RadioButton _radiobuttonGewaessermodul;
        private RadioButton _radiobuttonEintragsmodul;
        private Panel panelTrenner;
        /// <summary>
        /// A drop-down list of CSV separators. It is filled in Load, not in the designer, and it
        /// only accepts one of its three items.
        /// </summary>
        private ComboBox _auswahlfeldTrenner;
        private Label labelTrenner;

        public FormDatenImport() => this.InitializeComponent();

        /// <summary>
        /// Runs before the form is shown. It translates designer captions and tooltips in place, by
        /// passing the current text through EinDol.Ueb under the "UDV" key group, and then fills
        /// the separator list.
        /// </summary>
        private void FormDatenImport_Load(object sender, EventArgs e) {
            // This must come first. Every caption line below calls EinDol, and selecting the first
            // separator at the end raises SelectedIndexChanged, whose handler also calls EinDol.
            if(EinDol == null) { EinDol = new Dolmetscher(); }
            this.Text                                                                                = EinDol.Ueb("UDV", Text);
            lblBanner.Text                                                                           = EinDol.Ueb("UDV", lblBanner.Text);
            lblExcel.Text                                                                            = EinDol.Ueb("UDV", lblExcel.Text);
            labelTrenner.Text                                                                        = EinDol.Ueb("UDV", labelTrenner.Text);
            cbUeberschreiben.Text                                                                    = EinDol.Ueb("UDV", cbUeberschreiben.Text);
            bnStarten.Text                                                                           = EinDol.Ueb("UDV", bnStarten.Text);
            bnStarten.Text                                                                           = EinDol.Ueb("UDV", bnStarten.Text);
            bnExcel.Text                                                                             = EinDol.Ueb("UDV", bnExcel.Text);
            // Tooltips are translated by reading back the designer's tooltip text, translating it
            // and setting it again on the same control. Controls without a designer tooltip get
            // the translation of whatever GetToolTip returns.
            toolTip.SetToolTip(bnExcel, EinDol.Ueb("UDV", toolTip.GetToolTip(bnExcel)));
            _radiobuttonEintragsmodul.Text   = EinDol.Ueb("UDV", _radiobuttonEintragsmodul.Text);
            toolTip.SetToolTip(_radiobuttonEintragsmodul, EinDol.Ueb("UDV", toolTip.GetToolTip(_radiobuttonEintragsmodul)));
            _radiobuttonGewaessermodul.Text = EinDol.Ueb("UDV", _radiobuttonGewaessermodul.Text);
            toolTip.SetToolTip(_radiobuttonGewaessermodul, EinDol.Ueb("UDV", toolTip.GetToolTip(_radiobuttonGewaessermodul)));

            // Auswahlfeld CSV-Import-Trenner initialisieren:
            _auswahlfeldTrenner.Items.AddRange(new object[] {
                ",",
                ";",
                "|",
            });
            // Preselects "," as the default separator. Setting SelectedItem raises
            // _auswahlfeldTrenner_SelectedIndexChanged, so the combo's tooltip is already the
            // translated word for comma when the form appears.
            _auswahlfeldTrenner.SelectedItem = _auswahlfeldTrenner.Items[0];
        }

        /// <summary>
        /// Handles both start and cancel. On start, it validates the file and then runs the whole
        /// import synchronously. Afterwards it either rolls back, or asks the user and commits or
        /// rolls back. The form is closed on every path that reaches the import.
        /// </summary>
        private void bnStarten_Click(object sender, EventArgs e) {

            // Flipping first means that a failed validation below must set the flag back to false.
            // Otherwise the next click would be read as a cancel.
            m_fgImportStarten = !m_fgImportStarten;

            // True means a start request. False means a click while an import exists, which is
            // handled as a cancel request in the else branch.
            if((m_fgImportStarten)) {

                // prüfen, ob Datei vorhanden
                if(!File.Exists(tbExcelPfad.Text)) {
                    // A missing path (including an empty text box) stops here with a message,
                    // before any UI is locked or timer started.
                    MeldungsFenster.Zeigen(EinDol.Ueb("UDV", "kann Datei nicht finden!"));

                    m_fgImportStarten = false;
                    return;
                }
                try {
                    // Opening with FileShare.None fails if any other process, for example a
                    // spreadsheet program, still holds the file open. The stream is closed
                    // immediately; it only serves as a test.
                    var fs = File.Open(tbExcelPfad.Text, FileMode.Open, FileAccess.Read, FileShare.None);
                    fs.Close();
                }
                catch(Exception) {
                    // The file name, not the full path, is inserted into {0} of the translated
                    // sentence, and the three translated fragments are joined around it.
                    MeldungsFenster.Zeigen(string.Format(EinDol.Ueb("UDV", "Konnte die Datei {0} nicht exklusiv öffnen")
                                                         + ".\r\n" + EinDol.Ueb("UDV", "Bitte schließen Sie alle Programme, die darauf zugreifen") + "\r\n"
                                                         + EinDol.Ueb("UDV", "und versuchen es dann noch einmal") + ".", Path.GetFileName(tbExcelPfad.Text)));
                    m_fgImportStarten = false;
                    return;
                }

                // From here the button turns into a cancel button, and the path, file chooser and
                // overwrite option are locked so the configuration cannot change during the run.
                bnStarten.Image       = Resources.Abbrechen16x16;
                bnStarten.Text        = EinDol.Ueb("UDV", "Datenimport abbrechen");
                tbExcelPfad.Enabled   = false;
                bnExcel.Enabled       = false;
                cbUeberschreiben.Enabled = false;

                // Es soll ein Import gestartet werden
            } else {

                // später überwachen, ob der Nutzer den Datenimport gestartet oder abgebrochen hat
                if(m_DatenImport != null) {

                    // Button2 (No) is the default, so pressing Enter, which reaches this button
                    // through AcceptButton, does not cancel by accident.
                    var antwort = MessageBox.Show(EinDol.Ueb("UDV", "Möchten Sie diesen Datenimport wirklich abbrechen?"), EinDol.Ueb("UDV", "Datenimport"),
                                                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                    // The only effect of a confirmed cancel is setting AusAbbruch on the running
                    // import object. The return below leaves the running import and the form's
                    // state otherwise untouched.
                    if(antwort == DialogResult.Yes) { m_DatenImport.AusAbbruch = true; }

                    // Returning here keeps a cancel click from falling through and starting a
                    // second import.
                    return;
                }
            }

            // A 500 ms interval means lbZeit is refreshed about twice per second.
            timer1.Interval = 500;
            timer1.Start();

            m_StoppUhr.Start();

            // The using block disposes the import object once the result has been evaluated, on
            // every return path inside it.
            using(m_DatenImport = new DatenImport()) {

                // The progress bar is passed to the import object so that it can report progress
                // itself; the form never sets the bar's value.
                m_DatenImport.EinProgressBar    = progressBar1;
                m_DatenImport.EinDB             = EinDB;
                m_DatenImport.ImportDatei       = tbExcelPfad.Text;
                m_DatenImport.EinUeberschreiben = cbUeberschreiben.Checked;
                // The radio button choice becomes a boolean. Only the Gewässermodul option yields
                // true.
                m_DatenImport.IstImportFuerKKM  = _radiobuttonGewaessermodul.Checked;
                m_DatenImport.EinVariante       = "0";
                m_DatenImport.EinDol            = EinDol;
                m_DatenImport.EinAnwender       = EinAnwender;
                m_DatenImport.EinBereich        = EinBereich;
                // SelectedItem is never null here, because Load selects the first item and a
                // DropDownList cannot be cleared. The separator is passed even for Excel files,
                // where the panel is disabled but still holds its selection.
                m_DatenImport.CsvTrenner        = _auswahlfeldTrenner.SelectedItem.ToString();

                // Runs synchronously on this thread. Everything below reads the status and
                // counters it leaves behind.
                m_DatenImport.Importieren();

                // Stopping the timer freezes lbZeit at the last displayed time while the result
                // dialogs are open.
                timer1.Stop();

                var fragestellung = string.Empty;
                // Any status other than exactly "ok" counts as failure. The status text is shown
                // above a translated note that nothing was written.
                if (m_DatenImport.AusStatus != "ok")
                {
                    MeldungsFenster.Zeigen(m_DatenImport.AusStatus + "\n\n" + EinDol.Ueb("UDV", "keine Daten in Datenbank übernommen!"), EinDol.Ueb("UDV", "MoRE_Rechenkern"));
                    // The outcome is rolled back through the import's database reference before
                    // the form closes, so a failed run leaves no changes behind.
                    m_DatenImport.EinDB.TransaktionAbbrechen();
                    Close();
                    return;
                }

                // Adds every "new" and "updated" counter together. A total of zero means the file
                // produced no change at all. Example: all 76 counters at 0 show "Keine Daten
                // übernommen" and roll back. A single updated Gewässer
                // (AusAnzahlGewaesserAktualisiert = 1) skips this branch and goes to the
                // confirmation.
                if (m_DatenImport.AusAnzahlAbflussmessungen
                    + m_DatenImport.AusAnzahlAbflussmessungenAktualisiert
                    + m_DatenImport.AusAnzahlAbflusspegel
                    + m_DatenImport.AusAnzahlAbflusspegelAktualisiert
                    + m_DatenImport.AusAnzahlAnalysegebiete
                    + m_DatenImport.AusAnzahlAnalysegebieteAktualisiert
                    + m_DatenImport.AusAnzahlBasisgebiete
                    + m_DatenImport.AusAnzahlBasisgebieteAktualisiert
                    + m_DatenImport.AusAnzahlBiologiemessstellen
                    + m_DatenImport.AusAnzahlBiologiemessstellenAktualisiert
                    + m_DatenImport.AusAnzahlGewaesser
                    + m_DatenImport.AusAnzahlGewaesserAktualisiert
                    + m_DatenImport.AusAnzahlGuetemessstellen
                    + m_DatenImport.AusAnzahlGuetemessstellenAktualisiert
                    + m_DatenImport.AusAnzahlGuetemessungen
                    + m_DatenImport.AusAnzahlGuetemessungenAktualisiert
                    + m_DatenImport.AusAnzahlKantenDefinitionen
                    + m_DatenImport.AusAnzahlKantenDefinitionenAktualisiert
                    + m_DatenImport.AusAnzahlKnotenDefinitionen
                    + m_DatenImport.AusAnzahlKnotenDefinitionenAktualisiert
                    + m_DatenImport.AusAnzahlKantenVariablen
                    + m_DatenImport.AusAnzahlKantenVariablenAktualisiert
                    + m_DatenImport.AusAnzahlKnotenVariablen
                    + m_DatenImport.AusAnzahlKnotenVariablenAktualisiert
                    + m_DatenImport.AusAnzahlKantenZeitVariablen
                    + m_DatenImport.AusAnzahlKantenZeitVariablenAktualisiert
                    + m_DatenImport.AusAnzahlKnotenZeitVariablen
                    + m_DatenImport.AusAnzahlKnotenZeitVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenModellkonstanten
                    + m_DatenImport.AusAnzahlMetadatenModellkonstantenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenPunktbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenPunktbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenPunktZeitbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenPunktZeitbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenRaumbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenRaumbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenRaumZeitbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenRaumZeitbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenKantenbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenKantenbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenKantenZeitbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenKantenZeitbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenKnotenbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenKnotenbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlMetadatenKnotenZeitbezogeneVariablen
                    + m_DatenImport.AusAnzahlMetadatenKnotenZeitbezogeneVariablenAktualisiert
                    + m_DatenImport.AusAnzahlModell
                    + m_DatenImport.AusAnzahlModellAktualisiert
                    + m_DatenImport.AusAnzahlPunkt
                    + m_DatenImport.AusAnzahlPunktAktualisiert
                    + m_DatenImport.AusAnzahlPunktquellen
                    + m_DatenImport.AusAnzahlPunktquellenAktualisiert
                    + m_DatenImport.AusAnzahlPunktZeit
                    + m_DatenImport.AusAnzahlPunktZeitAktualisiert
                    + m_DatenImport.AusAnzahlQuerbauwerke
                    + m_DatenImport.AusAnzahlQuerbauwerkeAktualisiert
                    + m_DatenImport.AusAnzahlRaum
                    + m_DatenImport.AusAnzahlRaumAktualisiert
                    + m_DatenImport.AusAnzahlRaumZeit
                    + m_DatenImport.AusAnzahlRaumZeitAktualisiert
                    + m_DatenImport.AusAnzahlWasserkraftanlagen
                    + m_DatenImport.AusAnzahlWasserkraftanlagenAktualisiert
                    + m_DatenImport.AusAnzahlGewaessermessstellen
                    + m_DatenImport.AusAnzahlGewaessermessstellenAktualisiert
                    + m_DatenImport.AusAnzahlKlaeranlagen
                    + m_DatenImport.AusAnzahlKlaeranlagenAktualisiert
                    + m_DatenImport.AusAnzahlRegenwasserbehandlungsanlagen
                    + m_DatenImport.AusAnzahlRegenwasserbehandlungsanlagenAktualisiert
                    + m_DatenImport.AusAnzahlProbenahmestellen
                    + m_DatenImport.AusAnzahlProbenahmestellenAktualisiert
                    + m_DatenImport.AusAnzahlProben
                    + m_DatenImport.AusAnzahlProbenAktualisiert
                    + m_DatenImport.AusAnzahlMessdaten
                    + m_DatenImport.AusAnzahlMessdatenAktualisiert == 0)
                {
                    // This is an information message with only an OK button. The user has nothing
                    // to confirm, so the changes are always rolled back here.
                    fragestellung = EinDol.Ueb("UDV", "Keine Daten übernommen");
                    MessageBox.Show(fragestellung, EinDol.Ueb("UDV", "Datenimport"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    m_DatenImport.EinDB.TransaktionAbbrechen();
                    Close();
                    return;

                }
                // Builds the confirmation text. Each category appears only if its new plus updated
                // count is non-zero. Example: 3 new and 2 updated Analysegebiete add a bullet line
                // "Analysegebiete:" followed by an indented line "3 hinzuzufügen, 2 zu
                // aktualisieren".
                fragestellung = EinDol.Ueb("UDV", "Sie beabsichtigen folgende Änderungen in der Datenbank:");
                // Each block follows the same pattern: the translated label and verbs are
                // concatenated into the format string, and {0} receives the new count and {1} the
                // updated count of that category.
                if (m_DatenImport.AusAnzahlAnalysegebiete+ m_DatenImport.AusAnzahlAnalysegebieteAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Analysegebiete") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlAnalysegebiete, m_DatenImport.AusAnzahlAnalysegebieteAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenModellkonstanten + m_DatenImport.AusAnzahlMetadatenModellkonstantenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu Modellkonstanten") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenModellkonstanten, m_DatenImport.AusAnzahlMetadatenModellkonstantenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenRaumbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenRaumbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu raumbezogenen Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenRaumbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenRaumbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenRaumZeitbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenRaumZeitbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu raum- und zeitbezogenen Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenRaumZeitbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenRaumZeitbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenPunktbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenPunktbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu Punktquellen-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenPunktbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenPunktbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenPunktZeitbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenPunktZeitbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu zeitbezogenen Punktquellen-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenPunktZeitbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenPunktZeitbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenKnotenbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenKnotenbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu Gewässerknoten-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenKnotenbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenKnotenbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenKnotenZeitbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenKnotenZeitbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu zeitbezogenen Gewässerknoten-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenKnotenZeitbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenKnotenZeitbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenKantenbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenKantenbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu Gewässersegment-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenKantenbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenKantenbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMetadatenKantenZeitbezogeneVariablen + m_DatenImport.AusAnzahlMetadatenKantenZeitbezogeneVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Metadaten zu zeitbezogenen Gewässersegment-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMetadatenKantenZeitbezogeneVariablen, m_DatenImport.AusAnzahlMetadatenKantenZeitbezogeneVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlModell + m_DatenImport.AusAnzahlModellAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Modellkonstanten") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlModell, m_DatenImport.AusAnzahlModellAktualisiert);
                }
                if (m_DatenImport.AusAnzahlRaum + m_DatenImport.AusAnzahlRaumAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "raumbezogene Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlRaum, m_DatenImport.AusAnzahlRaumAktualisiert);
                }
                if (m_DatenImport.AusAnzahlRaumZeit + m_DatenImport.AusAnzahlRaumZeitAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "raum- und zeitbezogene Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlRaumZeit, m_DatenImport.AusAnzahlRaumZeitAktualisiert);
                }
                if (m_DatenImport.AusAnzahlPunktquellen + m_DatenImport.AusAnzahlPunktquellenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Punktquellen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlPunktquellen, m_DatenImport.AusAnzahlPunktquellenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlPunkt + m_DatenImport.AusAnzahlPunktAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "punktbezogene Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlPunkt, m_DatenImport.AusAnzahlPunktAktualisiert);
                }
                if (m_DatenImport.AusAnzahlPunktZeit + m_DatenImport.AusAnzahlPunktZeitAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "punkt- und zeitbezogene Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlPunktZeit, m_DatenImport.AusAnzahlPunktZeitAktualisiert);
                }
                if (m_DatenImport.AusAnzahlKantenVariablen + m_DatenImport.AusAnzahlKantenVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gewässersegment-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKantenVariablen, m_DatenImport.AusAnzahlKantenVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlKantenZeitVariablen + m_DatenImport.AusAnzahlKantenZeitVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "zeitbezogene Gewässersegment-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKantenZeitVariablen, m_DatenImport.AusAnzahlKantenZeitVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlKnotenVariablen + m_DatenImport.AusAnzahlKnotenVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gewässerknoten-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKnotenVariablen, m_DatenImport.AusAnzahlKnotenVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlKnotenZeitVariablen + m_DatenImport.AusAnzahlKnotenZeitVariablenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "zeitbezogene Gewässerknoten-Variablen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKnotenZeitVariablen, m_DatenImport.AusAnzahlKnotenZeitVariablenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlAbflusspegel + m_DatenImport.AusAnzahlAbflusspegelAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Abflusspegel") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlAbflusspegel, m_DatenImport.AusAnzahlAbflusspegelAktualisiert);
                }
                if (m_DatenImport.AusAnzahlAbflussmessungen + m_DatenImport.AusAnzahlAbflussmessungenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Abflussmessungen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlAbflussmessungen, m_DatenImport.AusAnzahlAbflussmessungenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlGuetemessstellen + m_DatenImport.AusAnzahlGuetemessstellenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gütemessstellen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlGuetemessstellen, m_DatenImport.AusAnzahlGuetemessstellenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlGuetemessungen + m_DatenImport.AusAnzahlGuetemessungenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gütemessungen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlGuetemessungen, m_DatenImport.AusAnzahlGuetemessungenAktualisiert);
                }
                // The KnotenDefinitionen counters are listed under the label "Knoten". The
                // KantenDefinitionen counters further down appear as "Gewässersegmente".
                if (m_DatenImport.AusAnzahlKnotenDefinitionen + m_DatenImport.AusAnzahlKnotenDefinitionenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Knoten") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKnotenDefinitionen, m_DatenImport.AusAnzahlKnotenDefinitionenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlBasisgebiete + m_DatenImport.AusAnzahlBasisgebieteAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Basisgebiete") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlBasisgebiete, m_DatenImport.AusAnzahlBasisgebieteAktualisiert);
                }
                if (m_DatenImport.AusAnzahlBiologiemessstellen + m_DatenImport.AusAnzahlBiologiemessstellenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Biologiemessstellen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlBiologiemessstellen, m_DatenImport.AusAnzahlBiologiemessstellenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlGewaesser + m_DatenImport.AusAnzahlGewaesserAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gewässer") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlGewaesser, m_DatenImport.AusAnzahlGewaesserAktualisiert);
                }
                if (m_DatenImport.AusAnzahlWasserkraftanlagen + m_DatenImport.AusAnzahlWasserkraftanlagenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Wasserkraftanlagen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlWasserkraftanlagen, m_DatenImport.AusAnzahlWasserkraftanlagenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlQuerbauwerke + m_DatenImport.AusAnzahlQuerbauwerkeAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Querbauwerke") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlQuerbauwerke, m_DatenImport.AusAnzahlQuerbauwerkeAktualisiert);
                }
                if (m_DatenImport.AusAnzahlKantenDefinitionen + m_DatenImport.AusAnzahlKantenDefinitionenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gewässersegmente") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKantenDefinitionen, m_DatenImport.AusAnzahlKantenDefinitionenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlGewaessermessstellen + m_DatenImport.AusAnzahlGewaessermessstellenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Gewässermessstellen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlGewaessermessstellen, m_DatenImport.AusAnzahlGewaessermessstellenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlKlaeranlagen + m_DatenImport.AusAnzahlKlaeranlagenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Kläranlagen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlKlaeranlagen, m_DatenImport.AusAnzahlKlaeranlagenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlRegenwasserbehandlungsanlagen + m_DatenImport.AusAnzahlRegenwasserbehandlungsanlagenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Regenwasserbehandlungsanlagen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlRegenwasserbehandlungsanlagen, m_DatenImport.AusAnzahlRegenwasserbehandlungsanlagenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlProbenahmestellen + m_DatenImport.AusAnzahlProbenahmestellenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Probenahmestellen") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlProbenahmestellen, m_DatenImport.AusAnzahlProbenahmestellenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlProben + m_DatenImport.AusAnzahlProbenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Proben") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlProben, m_DatenImport.AusAnzahlProbenAktualisiert);
                }
                if (m_DatenImport.AusAnzahlMessdaten + m_DatenImport.AusAnzahlMessdatenAktualisiert != 0)
                {
                    fragestellung += string.Format("\n\n  • " + EinDol.Ueb("UDV", "Messdaten") + ":\n       {0} " + EinDol.Ueb("UDV", "hinzuzufügen") + ", {1} " + EinDol.Ueb("UDV", "zu aktualisieren"), m_DatenImport.AusAnzahlMessdaten, m_DatenImport.AusAnzahlMessdatenAktualisiert);
                }
                // The closing question is appended after all category lines, so the summary is
                // read before the Yes/No decision.
                fragestellung += "\n\n" + EinDol.Ueb("UDV", "Möchten Sie dies wirklich tun?");
                // Yes commits through TransaktionBeenden. No, or closing the box, rolls back
                // through TransaktionAbbrechen. Without an explicit default button, Yes is the
                // default.
                if (MessageBox.Show(fragestellung, EinDol.Ueb("UDV", "Datenimport"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    m_DatenImport.EinDB.TransaktionBeenden();

                }   else { m_DatenImport.EinDB.TransaktionAbbrechen();}
            }

            // Reached after a commit or a rollback, and also after an early validation return is
            // not possible here, since those return above; the dialog is always closed after a
            // finished import.
            Close();
        }

        /// <summary>
        /// Keeps the debugger from stepping into this handler, which fires every half second during
        /// the import.
        /// </summary>
        [DebuggerStepThrough]
        private void timer1_Tick(object sender, EventArgs e) => 
                    lbZeit.Text = $"{new DateTime(m_StoppUhr.Elapsed.Ticks):T}";

        /// <summary>
        /// Opens a single-file chooser and copies the chosen path into tbExcelPfad. That raises
        /// TextChanged, which enables or disables the separator panel.
        /// </summary>
        private void bnExcel_Click(object sender, EventArgs e) {
            openFileDialog1.AddExtension       = true;
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.FileName           = string.Empty;
            openFileDialog1.DefaultExt         = "xls";
            // Two filter entries: Excel (.xls and .xlsx) first, which is the initial selection,
            // and CSV second. Together with AddExtension and DefaultExt, a name typed without an
            // extension gets ".xls" appended.
            openFileDialog1.Filter              = "Excel-Dateien (*.xls,*.xlsx)|*.xls;*.xlsx|csv-Dateien (*.csv)|*.csv";
            openFileDialog1.Multiselect     = false;
            // RestoreDirectory resets the process's current directory after the dialog closes, so
            // relative paths elsewhere are not affected by the folder browsed to.
            openFileDialog1.RestoreDirectory    = true;
            var dr = openFileDialog1.ShowDialog();
            // Cancelling leaves the existing path untouched.
            if(dr != DialogResult.OK) { return; }
            tbExcelPfad.Text = openFileDialog1.FileName;
        }

        /// <summary>
        /// Keeps the combo's tooltip in step with the selection, showing the separator's translated
        /// name, because the symbols alone are hard to read.
        /// </summary>
        private void _auswahlfeldTrenner_SelectedIndexChanged(object sender, EventArgs e) {
            toolTip.SetToolTip(_auswahlfeldTrenner, GibToolTipTextFuerTrenner(_auswahlfeldTrenner.SelectedItem.ToString()));
        }

        /// <summary>
        /// Maps a separator symbol to its translated name. Any other value gives an empty tooltip,
        /// but the DropDownList only offers the three cases handled here.
        /// </summary>
        private string GibToolTipTextFuerTrenner(string wert)
        {
            switch (wert)
            {
                case ",":
                    return EinDol.Ueb("UDV", "Komma");
                case ";":
                    return EinDol.Ueb("UDV", "Semikolon");
                case "|":
                    return EinDol.Ueb("UDV", "Senkrechter Strich");
                default:
                    return string.Empty;
            }
        }

        private void tbExcelPfad_TextChanged(object sender, EventArgs e) {
            // The separator panel is enabled only when the path ends in ".csv", ignoring case.
            // Example: "daten.CSV" enables it, while "daten.xlsx" and "daten.csv.bak" disable it.
            // The tooltip mirrors the full path, because the box is narrower than most paths.
            panelTrenner.Enabled = tbExcelPfad.Text.EndsWith(".csv", StringComparison.OrdinalIgnoreCase);
            toolTip.SetToolTip(tbExcelPfad, tbExcelPfad.Text);
        }

        /// <summary>
        /// Disposes the designer's component container, which owns timer1 and toolTip, before the
        /// base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. panelTrenner starts disabled until a .csv path is entered. Neither
        /// module radio button starts checked. AcceptButton makes Enter click bnStarten. The width
        /// is fixed at 378 by equal minimum and maximum sizes, while the height may range from 447
        /// to 550, and bottom-anchored controls move with it. The timer, file button, path box,
        /// combo, start button and Load handlers are all wired here.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDatenImport));
            this.progressBar1               = new ProgressBar();
            this.lbZeit                     = new Label();
            this.timer1                     = new System.Windows.Forms.Timer(this.components);
            this.panel1                     = new Panel();
            this.bnExcel                    = new Button();
            this.tbExcelPfad                = new TextBox();
            this.lblExcel                   = new Label();
            this.toolTip                    = new ToolTip(this.components);
            this.cbUeberschreiben           = new CheckBox();
            this._radiobuttonGewaessermodul = new RadioButton();
            this._radiobuttonEintragsmodul  = new RadioButton();
            this.openFileDialog1            = new OpenFileDialog();
            this.pictureBox1                = new PictureBox();
            this.bnStarten                  = new Button();
            this.pictureBox3                = new PictureBox();
            this.lblBanner                  = new iGreen.Controls.uControls.uLabelX.uLabelX();
            this.panel2                     = new Panel();
            this.panelTrenner               = new Panel();
            this._auswahlfeldTrenner        = new ComboBox();
            this.labelTrenner               = new Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).BeginInit();
            this.panel2.SuspendLayout();
            this.panelTrenner.SuspendLayout();
            this.SuspendLayout();

            // progressBar1
            this.progressBar1.Anchor   = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar1.Location = new Point(8, 358);
            this.progressBar1.Name     = "progressBar1";
            this.progressBar1.Size     = new Size(342, 38);
            this.progressBar1.Step     = 1;
            this.progressBar1.Style    = ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 99;

            // lbZeit
            this.lbZeit.AutoSize  = true;
            this.lbZeit.Location  = new Point(153, 334);
            this.lbZeit.Name      = "lbZeit";
            this.lbZeit.Size      = new Size(49, 13);
            this.lbZeit.TabIndex  = 99;
            this.lbZeit.Text      = "00:00:00";
            this.lbZeit.TextAlign = ContentAlignment.MiddleCenter;

            // timer1
            this.timer1.Tick += new EventHandler(this.timer1_Tick);

            // panel1
            this.panel1.Anchor      = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.bnExcel);
            this.panel1.Controls.Add(this.tbExcelPfad);
            this.panel1.Controls.Add(this.lblExcel);
            this.panel1.Location = new Point(7, 91);
            this.panel1.Name     = "panel1";
            this.panel1.Size     = new Size(343, 70);
            this.panel1.TabIndex = 99;

            // bnExcel
            this.bnExcel.Image    = Resources.Auswahl;
            this.bnExcel.Location = new Point(303, 19);
            this.bnExcel.Name     = "bnExcel";
            this.bnExcel.Size     = new Size(28, 28);
            this.bnExcel.TabIndex = 2;
            this.toolTip.SetToolTip(this.bnExcel, "Exceldatei auswählen");
            this.bnExcel.UseVisualStyleBackColor = true;
            this.bnExcel.Click += new EventHandler(this.bnExcel_Click);

            // tbExcelPfad
            this.tbExcelPfad.Location = new Point(83, 23);
            this.tbExcelPfad.Name     = "tbExcelPfad";
            this.tbExcelPfad.Size     = new Size(211, 20);
            this.tbExcelPfad.TabIndex = 1;
            this.tbExcelPfad.TextChanged += new EventHandler(this.tbExcelPfad_TextChanged);

            // lblExcel
            this.lblExcel.AutoSize = true;
            this.lblExcel.Location = new Point(19, 26);
            this.lblExcel.Name     = "lblExcel";
            this.lblExcel.Size     = new Size(67, 13);
            this.lblExcel.TabIndex = 99;
            this.lblExcel.Text     = "Import-Datei:";

            // cbUeberschreiben
            this.cbUeberschreiben.Anchor   = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbUeberschreiben.AutoSize = true;
            this.cbUeberschreiben.Location = new Point(31, 307);
            this.cbUeberschreiben.Name     = "cbUeberschreiben";
            this.cbUeberschreiben.Size     = new Size(185, 17);
            this.cbUeberschreiben.TabIndex = 4;
            this.cbUeberschreiben.Text     = "vorhandene Werte überschreiben";
            this.toolTip.SetToolTip(this.cbUeberschreiben, "Sollen vorhandene Werte überschrieben werden");
            this.cbUeberschreiben.UseVisualStyleBackColor = true;

            // _radiobuttonGewaessermodul
            this._radiobuttonGewaessermodul.AutoSize = true;
            this._radiobuttonGewaessermodul.Location = new Point(24, 37);
            this._radiobuttonGewaessermodul.Name     = "_radiobuttonGewaessermodul";
            this._radiobuttonGewaessermodul.Size     = new Size(100, 17);
            this._radiobuttonGewaessermodul.TabIndex = 99;
            this._radiobuttonGewaessermodul.TabStop  = true;
            this._radiobuttonGewaessermodul.Text     = "Gewässermodul";
            this.toolTip.SetToolTip(this._radiobuttonGewaessermodul, "Tabellen für die Gewässermodellierung importieren");
            this._radiobuttonGewaessermodul.UseVisualStyleBackColor = true;

            // _radiobuttonEintragsmodul
            this._radiobuttonEintragsmodul.AutoSize = true;
            this._radiobuttonEintragsmodul.Location = new Point(24, 14);
            this._radiobuttonEintragsmodul.Name     = "_radiobuttonEintragsmodul";
            this._radiobuttonEintragsmodul.Size     = new Size(91, 17);
            this._radiobuttonEintragsmodul.TabIndex = 98;
            this._radiobuttonEintragsmodul.TabStop  = true;
            this._radiobuttonEintragsmodul.Text     = "Eintragsmodul";
            this.toolTip.SetToolTip(this._radiobuttonEintragsmodul, "Tabellen für die Eintragsmodellierung importieren");
            this._radiobuttonEintragsmodul.UseVisualStyleBackColor = true;

            // openFileDialog1
            this.openFileDialog1.FileName = "openFileDialog1";

            // pictureBox1
            this.pictureBox1.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.Image    = Resources.kopfzeile_dialog;
            this.pictureBox1.Location = new Point(-2, 1);
            this.pictureBox1.Name     = "pictureBox1";
            this.pictureBox1.Size     = new Size(365, 80);
            this.pictureBox1.TabIndex = 99;
            this.pictureBox1.TabStop  = false;

            // bnStarten
            this.bnStarten.Anchor    = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.bnStarten.Image     = Resources.Ausfuehren16x16_21;
            this.bnStarten.ImageAlign = ContentAlignment.MiddleLeft;
            this.bnStarten.Location  = new Point(101, 431);
            this.bnStarten.Name      = "bnStarten";
            this.bnStarten.Size      = new Size(142, 38);
            this.bnStarten.TabIndex  = 5;
            this.bnStarten.Text      = "Datenimport starten";
            this.bnStarten.TextAlign = ContentAlignment.MiddleRight;
            this.bnStarten.UseVisualStyleBackColor = true;
            this.bnStarten.Click += new EventHandler(this.bnStarten_Click);

            // pictureBox3
            this.pictureBox3.Anchor                = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox3.BackgroundImageLayout = ImageLayout.None;
            this.pictureBox3.Image                 = (Image)resources.GetObject("pictureBox3.Image");
            this.pictureBox3.Location              = new Point(-2, 418);
            this.pictureBox3.Name                  = "pictureBox3";
            this.pictureBox3.Size                  = new Size(365, 59);
            this.pictureBox3.TabIndex              = 99;
            this.pictureBox3.TabStop               = false;

            // lblBanner
            ((Control)this.lblBanner).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblBanner.BorderColor       = Color.Black;
            this.lblBanner.BorderDashStyle   = System.Drawing.Drawing2D.DashStyle.Solid;
            this.lblBanner.BorderStyle       = iGreen.Controls.uControls.uLabelX.Common.BorderStyles.None;
            this.lblBanner.BorderWidth       = 1F;
            ((Control)this.lblBanner).Font      = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ((Control)this.lblBanner).ForeColor = Color.White;
            this.lblBanner.Image                = null;
            ((Control)this.lblBanner).Location  = new Point(8, 16);
            ((Control)this.lblBanner).Name      = "lblBanner";
            ((Control)this.lblBanner).Size      = new Size(298, 42);
            this.lblBanner.Text                 = "Daten aus Excel importieren";
            this.lblBanner.TextAlign            = ContentAlignment.MiddleLeft;

            // panel2
            this.panel2.Anchor      = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this._radiobuttonGewaessermodul);
            this.panel2.Controls.Add(this._radiobuttonEintragsmodul);
            this.panel2.Location = new Point(7, 234);
            this.panel2.Name     = "panel2";
            this.panel2.Size     = new Size(343, 66);
            this.panel2.TabIndex = 3;
            this.panel2.TabStop  = true;

            // panelTrenner
            this.panelTrenner.Anchor      = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelTrenner.BorderStyle = BorderStyle.FixedSingle;
            this.panelTrenner.Controls.Add(this._auswahlfeldTrenner);
            this.panelTrenner.Controls.Add(this.labelTrenner);
            this.panelTrenner.Enabled  = false;
            this.panelTrenner.Location = new Point(8, 176);
            this.panelTrenner.Name     = "panelTrenner";
            this.panelTrenner.Size     = new Size(342, 43);
            this.panelTrenner.TabIndex = 100;

            // _auswahlfeldTrenner
            this._auswahlfeldTrenner.Anchor            = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._auswahlfeldTrenner.DropDownStyle     = ComboBoxStyle.DropDownList;
            this._auswahlfeldTrenner.FormattingEnabled = true;
            this._auswahlfeldTrenner.Location          = new Point(83, 13);
            this._auswahlfeldTrenner.Name              = "_auswahlfeldTrenner";
            this._auswahlfeldTrenner.Size              = new Size(210, 21);
            this._auswahlfeldTrenner.TabIndex          = 1;
            this._auswahlfeldTrenner.SelectedIndexChanged += new EventHandler(this._auswahlfeldTrenner_SelectedIndexChanged);

            // labelTrenner
            this.labelTrenner.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTrenner.AutoSize = true;
            this.labelTrenner.Location = new Point(20, 17);
            this.labelTrenner.Name     = "labelTrenner";
            this.labelTrenner.Size     = new Size(47, 13);
            this.labelTrenner.TabIndex = 0;
            this.labelTrenner.Text     = "Trenner:";

            // FormDatenImport
            this.AcceptButton        = this.bnStarten;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode       = AutoScaleMode.Font;
            this.ClientSize          = new Size(362, 476);
            this.Controls.Add(this.panelTrenner);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lblBanner);
            this.Controls.Add(this.cbUeberschreiben);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbZeit);
            this.Controls.Add(this.bnStarten);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.pictureBox3);
            this.Icon          = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox   = false;
            this.MaximumSize   = new Size(378, 550);
            this.MinimizeBox   = false;
            this.MinimumSize   = new Size(378, 447);
            this.Name          = "FormDatenImport";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text          = "Datenimport";
            this.Load += new EventHandler(this.FormDatenImport_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelTrenner.ResumeLayout(false);
            this.panelTrenner.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
