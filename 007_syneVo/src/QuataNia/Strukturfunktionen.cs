/*
 * Restructures the hierarchical codes in the table T_Tabellen_Struktur, where each row's Struktur
 * is a dot-separated code such as 10.20.30 and a row's direct children are the codes one segment
 * longer. Ausfuehren checks the main form's mode and the selected row, stores that row's Struktur
 * in m_Strukturcode and opens one of two non-modal dialogs, and the real work starts later in
 * their OK handlers. Either handler first reads the table through m_ZielDB and collects DELETE and
 * INSERT statements in m_SQLs. It then copies the whole table into a timestamped backup table and
 * runs all collected statements in one transaction before reloading the main grid. Renumbering
 * walks the children level by level and may recurse into subtrees, while renaming swaps a code
 * prefix on a node and on all its descendants; failures go to a temporary log file that is opened
 * in Notepad.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ClosedXML.Excel;
using SYVELIO;
using QuataNia;

namespace QuataNia
{
    /// <summary>
    /// Allgemeine Funktionen des UDV
    /// </summary>
    public class Strukturfunktionen
    {
        #region Deklarationen

        #region private

        /// <summary>
        /// FormHaupt für die Zelle
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// gewünschte Funktion
        /// </summary>
        private Funktion m_Funktion;

        /// <summary>
        /// gewünschte Aktion
        /// </summary>
        private Aktion m_Aktion;

        /// <summary>
        /// gewünschte Tiefe
        /// </summary>
        private Tiefe m_Tiefe;

        /// <summary>
        /// Logfile für Eportfunktionen
        /// </summary>
        private Log m_Log;

        /// <summary>
        /// Logdatei
        /// </summary>
        private string m_LogDatei;

        /// <summary>
        /// Schalter, der zum Zeigen des Logs führt
        /// </summary>
        private bool m_fgZeigeLog;

        /// <summary>
        /// Schalter, ob das Log schon angezeigt wurde
        /// </summary>
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Gibt an in welche DB gezogen / verglichen werden soll.
        /// </summary>
        private DB m_ZielDB;

        /// <summary>
        /// SQL-Statements für Strukturanpassung
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// Ordner getrennt von den Tabellen anordnen
        /// </summary>
        private bool m_fgOrdnerSeparat;

        /// <summary>
        /// Ordner vor den Tabellen anordnen
        /// </summary>
        private bool m_fgOrdnerZuerst;

        /// <summary>
        /// Verwaltungsordner unten anordnen
        /// </summary>
        private bool m_fgVerwaltungsordnerUnten;

        /// <summary>
        /// Struktur value of the row that was selected when Ausfuehren ran; it is the root both
        /// dialogs work on and it stays fixed while the recursion descends.
        /// </summary>
        private string m_Strukturcode;

        /// <summary>
        /// New code typed into the CodeAendern dialog, trimmed, and checked by
        /// PruefeStrukturcodeGueltig and PruefeStrukturcodeNichtVorhanden before it is used.
        /// </summary>
        private string m_StrukturcodeNeu;

        /// <summary>
        /// Abfangen, dass mehr als 90 Verfahren am Stück sortiert werden
        /// </summary>
        private bool m_fgZuvieleKnoten;

        /// <summary>
        /// The single dialog window: whichever of the two builders runs assigns it, and every exit
        /// path hands it to FormSchliessen.
        /// </summary>
        private Form m_FormUDVStrukturFunktionen;

        /// <summary>
        /// Form-Logobild
        /// </summary>
        private PictureBox m_Logo;

        /// <summary>
        /// Form-Schaltfläche
        /// </summary>
        private CheckBox m_Nummerieren;

        /// <summary>
        /// Form-Schaltfläche
        /// </summary>
        private CheckBox m_Sortieren;

        /// <summary>
        /// Form-Schaltfläche
        /// </summary>
        private CheckBox m_GesamteUnterstruktur;

        /// <summary>
        /// Form-Schaltfläche
        /// </summary>
        private CheckBox m_VerwaltungsordnerUnten;

        /// <summary>
        /// Holds the three folder-placement radio buttons, whose locations are relative to this
        /// group; it is visible only while m_Sortieren is checked.
        /// </summary>
        private GroupBox m_OrdnerGruppe;

        private RadioButton m_OrdnerOben;

        private RadioButton m_OrdnerZwischen;

        private RadioButton m_OrdnerUnten;

        private Label m_lblStrukturCode;

        private Label m_lblStrukturCodeNeu;

        /// <summary>
        /// Read-only display of m_Strukturcode; the TextChanged handler compares the new code
        /// against its text.
        /// </summary>
        private TextBox m_tbStrukturCode;

        /// <summary>
        /// Editable field prefilled with the current code; OK stays disabled until its trimmed text
        /// differs from the current code.
        /// </summary>
        private TextBox m_tbStrukturCodeNeu;

        /// <summary>
        /// Form-Schaltfläche
        /// </summary>
        private Button m_OK;

        /// <summary>
        /// Form-Schaltfläche
        /// </summary>
        private Button m_Abbrechen;
        #endregion private

        /// <summary>
        /// Pseudo
        /// </summary>
        private bool fgTest;
        #endregion Deklarationen

        #region public functions

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Strukturfunktionen(syneVo.FormHaupt FormHauptEin, Funktion funktion)
        {
            // Logdatei
            m_LogDatei = Path.Combine(
                    Path.GetTempPath(),
                    string.Format("Strukturfunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // The log file lives in the temp folder and its name carries the creation time down to
            // seconds; OeffneLog later opens this path in Notepad.
            m_Log = new Log(m_LogDatei, Log.Stufe.normal);

            // Parameter übernehmen
            m_FormHaupt = FormHauptEin;
            m_Funktion = funktion;

            // All reads and writes, including the backup table, go through the main form's
            // m_DBPara connection; m_DBParaKunde is used only to save and restore dialog
            // positions.
            m_ZielDB = m_FormHaupt.m_DBPara;

            // private Deklarationen
            m_fgZeigeLog = false;
            // m_fgZeigeLog is raised by failing steps so that the OK handlers open the log at the
            // end; m_fgLogAngezeigt keeps OeffneLog from starting Notepad more than once.
            m_fgLogAngezeigt = false;

            // Only UnterstrukturKnotenBearbeiten sets this flag, which lets the OK handler tell
            // the node-count limit apart from other failures.
            m_fgZuvieleKnoten = false;

            // SQLAnweisungen
            m_SQLs = new List<string>();
        }

        /// <summary>
        /// Ausführen
        /// </summary>
        public bool Ausfuehren()
        {
            #region Voraussetzungen prüfen

            // prüfen, Schreibmodus
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                // Outside write mode the method shows a message and returns true, unlike the
                // failed checks below, which return false.
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // prüfen, genau einen Datensatz ausgewählt
            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            // The function needs exactly one row, because that row's Struktur cell becomes the
            // root code for every later step.
            if (selectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            // prüfen Spalte Struktur vorhanden
            string StrukturSpaltenName = "Struktur";
            // SpaltenIndex searches the main grid's column headers by pattern; -1 means that no
            // header matched.
            int StrukturSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, StrukturSpaltenName, true);
            if (StrukturSpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", StrukturSpaltenName));
                return false;
            }

            // Strukturcode vorhanden
            m_Strukturcode = selectedRows[0].Cells[StrukturSpaltenIndex].Value.ToString();
            // The chosen root code is logged first, so every later log entry can be related to it.
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("Strukturcode: {0}", m_Strukturcode));
            #endregion Voraussetzungen prüfen

            // untersuchte Funktion
            switch (m_Funktion)
            {
                case Funktion.StrukturAnpassen:
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("Funktion: Struktur anpassen"));
                    // The builders only construct and show a non-modal dialog and then return.
                    // Ausfuehren therefore returns right away, and collecting and executing the
                    // SQL statements happens later from the dialog's OK handler.
                    if (!FormStrukturAnpassenAufbauen())
                    {
                        OeffneLog();
                        return false;
                    }
                    break;
                // CodeAendern renames the node whose code is m_Strukturcode; the dialog prefills
                // both text boxes with that code.
                case Funktion.CodeAendern:
                    if (!FormCodeAendernAufbauen())
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("Funktion: Strukturcode aendern"));
                        OeffneLog();
                        return false;
                    }
                    break;
            }

            // true means only that a dialog was opened; it says nothing about whether the later
            // change succeeds.
            return true;
        }
        #endregion

        /// <summary>
        /// FormStrukturAnpassen aufbauen
        /// </summary>
        private bool FormStrukturAnpassenAufbauen()
        {
            #region Variablen 

            #region Position

            // Form
            int FormWidth = 290;
            // The fixed 290 x 320 size applies only until the controls exist; at the end the
            // client size is recomputed from the buttons.
            int FormHeight = 320;
            int AbstandOben = 20;
            int AbstandLinks = 20;
            int BreitenVerschieber = 10;
            int HoehenVerschieber = 10;
            int ButtonHeight = 30;
            #endregion

            #endregion

            #region Gui

            #region Form
            m_FormUDVStrukturFunktionen = new Form();
            m_FormUDVStrukturFunktionen.Name = "FormUDVStrukturAnpassen";

            m_FormUDVStrukturFunktionen.MaximizeBox = false;
            m_FormUDVStrukturFunktionen.MinimizeBox = false;
            m_FormUDVStrukturFunktionen.MaximumSize = new System.Drawing.Size(FormWidth, FormHeight);
            m_FormUDVStrukturFunktionen.MinimumSize = new System.Drawing.Size(FormWidth, FormHeight);
            m_FormUDVStrukturFunktionen.SizeGripStyle = SizeGripStyle.Hide;
            m_FormUDVStrukturFunktionen.Text = "UDV Struktur anpassen";
            m_FormUDVStrukturFunktionen.FormBorderStyle = FormBorderStyle.FixedSingle;
            m_FormUDVStrukturFunktionen.StartPosition = FormStartPosition.CenterScreen;

            // Show opens the dialog non-modally, so the caller continues while the user works in
            // it; the window is shown first and then filled with controls in place.
            m_FormUDVStrukturFunktionen.Show();
            m_FormUDVStrukturFunktionen.ClientSize = new System.Drawing.Size(FormWidth, FormHeight);
            // Closing the window with its close box runs the same handler as Abbrechen, which
            // saves the window position and closes the log.
            m_FormUDVStrukturFunktionen.FormClosing += new FormClosingEventHandler(FormStrukturFunktionenBtnAbbrechen_Click);

            // Formplatz von der letzten Benutzung einstellen
            syneVo.DiensteAllgemein.FormPositionLesen(m_FormUDVStrukturFunktionen, m_FormHaupt.m_DBParaKunde);

            #endregion

            #region Gui-Elemente
            // Besonderheiten
            //
            // NummerierenDieAbteilung
            //
            m_Nummerieren = new CheckBox();
            m_Nummerieren.AutoSize = true;
            m_Nummerieren.Text = "Neu nummerieren";
            m_Nummerieren.Checked = true;
            // Renumbering always takes place, so this box stays checked and disabled; which action
            // is chosen depends only on m_Sortieren.
            m_Nummerieren.Enabled = false;
            m_Nummerieren.Location = new System.Drawing.Point(AbstandLinks, AbstandOben);

            m_FormUDVStrukturFunktionen.Controls.Add(m_Nummerieren);

            //
            // Sortieren
            //
            m_Sortieren = new CheckBox();
            m_Sortieren.AutoSize = true;
            m_Sortieren.Text = "Alphabetisch sortieren";
            m_Sortieren.Checked = false;
            m_Sortieren.Enabled = true;
            m_Sortieren.Location = new System.Drawing.Point(AbstandLinks, m_Nummerieren.Location.Y + m_Nummerieren.Height + HoehenVerschieber);
            // Toggling sorting shows or hides the folder-placement group, whose choice only
            // affects the result when sorting is on.
            m_Sortieren.CheckedChanged += new EventHandler(FormStrukturAnpassenSortieren_CheckedChanged);

            m_FormUDVStrukturFunktionen.Controls.Add(m_Sortieren);

            //
            // OrdnerOben
            //
            m_OrdnerOben = new RadioButton();
            m_OrdnerOben.AutoSize = true;
            m_OrdnerOben.Text = "Ordner Oben anordnen";
            // Each radio button is placed below the previous one with a 10 pixel gap, measured
            // inside m_OrdnerGruppe.
            m_OrdnerOben.Location = new System.Drawing.Point(AbstandLinks, AbstandOben);

            //
            // OrdnerZwischen
            //
            m_OrdnerZwischen = new RadioButton();
            m_OrdnerZwischen.AutoSize = true;
            m_OrdnerZwischen.Text = "Ordner zwischendrin anordnen";
            m_OrdnerZwischen.Location = new System.Drawing.Point(AbstandLinks, m_OrdnerOben.Location.Y + m_OrdnerOben.Height + HoehenVerschieber);

            //
            // OrdnerUnten
            //
            m_OrdnerUnten = new RadioButton();
            m_OrdnerUnten.AutoSize = true;
            m_OrdnerUnten.Text = "Ordner Unten anordnen";
            m_OrdnerUnten.Location = new System.Drawing.Point(AbstandLinks, m_OrdnerZwischen.Location.Y + m_OrdnerZwischen.Height + HoehenVerschieber);

            //
            // OrdnerGruppe aufbauen
            //
            m_OrdnerGruppe = new GroupBox();
            m_OrdnerGruppe.Visible = false;
            // The group is indented 2 x 10 pixels further than the left margin and sits half a gap
            // below the sort check box.
            m_OrdnerGruppe.Location = new System.Drawing.Point(AbstandLinks + 2 * BreitenVerschieber, m_Sortieren.Location.Y + m_Sortieren.Height + HoehenVerschieber / 2);
            m_OrdnerGruppe.Controls.Add(m_OrdnerOben);
            m_OrdnerGruppe.Controls.Add(m_OrdnerZwischen);
            m_OrdnerGruppe.Controls.Add(m_OrdnerUnten);
            // Width is the middle option's width plus 20 pixels on each side; height is two top
            // margins, two gaps and the three button heights.
            m_OrdnerGruppe.Width = m_OrdnerZwischen.Width + 2 * AbstandLinks;
            m_OrdnerGruppe.Height = 2 * AbstandOben + 2 * HoehenVerschieber + m_OrdnerOben.Height + m_OrdnerZwischen.Height + m_OrdnerUnten.Height;
            // Mixing folders in with table entries is the preset placement.
            m_OrdnerZwischen.Checked = true;
            m_FormUDVStrukturFunktionen.Controls.Add(m_OrdnerGruppe);

            //
            // GesamteUnterstruktur
            //
            m_GesamteUnterstruktur = new CheckBox();
            m_GesamteUnterstruktur.AutoSize = true;
            m_GesamteUnterstruktur.Text = "gesamte Unterstruktur";
            m_GesamteUnterstruktur.Checked = false;
            m_GesamteUnterstruktur.Enabled = true;
            // Each following control sits one 10 pixel gap below the previous one; the group keeps
            // its space while hidden, so nothing moves when it appears.
            m_GesamteUnterstruktur.Location = new System.Drawing.Point(AbstandLinks, m_OrdnerGruppe.Location.Y + m_OrdnerGruppe.Height + HoehenVerschieber);

            m_FormUDVStrukturFunktionen.Controls.Add(m_GesamteUnterstruktur);

            //
            // VerwaltungsordnerUnten
            //
            m_VerwaltungsordnerUnten = new CheckBox();
            m_VerwaltungsordnerUnten.AutoSize = true;
            m_VerwaltungsordnerUnten.Text = "Verwaltungsordner unten anordnen";
            m_VerwaltungsordnerUnten.Checked = false;
            m_VerwaltungsordnerUnten.Enabled = true;
            m_VerwaltungsordnerUnten.Location = new System.Drawing.Point(AbstandLinks, m_GesamteUnterstruktur.Location.Y + m_GesamteUnterstruktur.Height + HoehenVerschieber);

            m_FormUDVStrukturFunktionen.Controls.Add(m_VerwaltungsordnerUnten);

            //
            // OK
            //
            m_OK = new Button();
            m_OK.Text = "OK";
            m_OK.Height = ButtonHeight;
            // Each button is (group width + 10) / 2 wide, so the two buttons with their 10 pixel
            // gap span about the group width plus 20 pixels.
            m_OK.Width = (m_OrdnerGruppe.Width + BreitenVerschieber) / 2;
            m_OK.Location = new System.Drawing.Point(AbstandLinks, m_VerwaltungsordnerUnten.Location.Y + m_VerwaltungsordnerUnten.Height + HoehenVerschieber);
            m_OK.Click += new EventHandler(FormStrukturAnpassenBtnOK_Click);

            m_FormUDVStrukturFunktionen.Controls.Add(m_OK);

            //
            // Abbrechen
            //
            m_Abbrechen = new Button();
            m_Abbrechen.Text = "Abbrechen";
            m_Abbrechen.Height = ButtonHeight;
            m_Abbrechen.Width = (m_OrdnerGruppe.Width + BreitenVerschieber) / 2;
            m_Abbrechen.Location = new System.Drawing.Point(m_OK.Location.X + m_OK.Width + BreitenVerschieber, m_OK.Location.Y);
            m_Abbrechen.Click += new EventHandler(FormStrukturFunktionenBtnAbbrechen_Click);

            m_FormUDVStrukturFunktionen.Controls.Add(m_Abbrechen);
            // The final client size comes from the last controls placed: Abbrechen's right edge
            // plus 20 pixels, and the buttons' bottom edge plus 20 pixels.
            FormWidth = m_Abbrechen.Location.X + m_Abbrechen.Width + AbstandLinks;
            FormHeight = m_OK.Location.Y + m_OK.Height + AbstandOben;
            #endregion

            m_FormUDVStrukturFunktionen.ClientSize = new System.Drawing.Size(FormWidth, FormHeight);

            #endregion

            return true;
        }

        /// <summary>
        /// OrdnerGruppe anzeigen
        /// </summary>
        private void FormStrukturAnpassenSortieren_CheckedChanged(object sender, EventArgs e)
        {
            // The folder options only matter when sorting, so the group is visible exactly while
            // m_Sortieren is checked.
            if (m_Sortieren.Checked)
            {
                m_OrdnerGruppe.Visible = true;
            }
            else
            {
                m_OrdnerGruppe.Visible = false;
            }
        }

        /// <summary>
        /// Struktur anpassen, 
        /// </summary>
        private void FormStrukturAnpassenBtnOK_Click(object sender, EventArgs e)
        {
            #region Parameter prüfen

            // The dialog state is copied into fields first, because UnterstrukturKnotenBearbeiten
            // reads these fields on every recursion level instead of taking them as parameters.
            if (m_Sortieren.Checked)
            {
                m_Aktion = Aktion.Sortieren;
            }
            else
            {
                m_Aktion = Aktion.Nummerieren;
            }
            // Radio mapping: Zwischen gives separat=false and zuerst=false, Oben gives
            // separat=true and zuerst=true, and Unten gives separat=true and zuerst=false.
            if (m_OrdnerZwischen.Checked)
            {
                m_fgOrdnerSeparat = false;
                m_fgOrdnerZuerst = false;
            }
            else
            {
                if (m_OrdnerOben.Checked)
                {
                    m_fgOrdnerSeparat = true;
                    m_fgOrdnerZuerst = true;
                }
                else
                {
                    m_fgOrdnerSeparat = true;
                    m_fgOrdnerZuerst = false;
                }
            }
            // Unterstruktur renumbers every level below the root; Ebene renumbers only the root's
            // direct children and carries their descendants along by prefix.
            if (m_GesamteUnterstruktur.Checked)
            {
                m_Tiefe = Tiefe.Unterstruktur;
            }
            else
            {
                m_Tiefe = Tiefe.Ebene;
            }
            if (m_VerwaltungsordnerUnten.Checked)
            {
                m_fgVerwaltungsordnerUnten = true;
            }
            else
            {
                m_fgVerwaltungsordnerUnten = false;
            }

            #endregion

            // Old and new prefix are both the root code, so the root keeps its code and only the
            // levels below it get new numbers. This step only queues statements in m_SQLs and the
            // table is not touched yet, so an early return leaves the data unchanged.
            if (!UnterstrukturKnotenBearbeiten(m_Strukturcode, m_Strukturcode))
            {
                FormSchliessen(m_FormUDVStrukturFunktionen);

                if (m_fgZuvieleKnoten)
                {
                    MeldungsFenster.Zeigen("Zuviele Knoten auf oberster Ebene! Es wurden keine Daten verändert.");
                }
                else
                {
                    MeldungsFenster.Zeigen("Fehler beim Ermitteln der neuen Struktur! Es wurden keine Daten verändert.");
                }
                OeffneLog();
                return;
            }

            // vorher Struktur in Bulkcopy-Tabelle kopieren
            if (!StrukturTabelleKopieren())
            {
                // If the backup cannot be created, the queued statements are dropped together with
                // the dialog and the table stays as it was.
                FormSchliessen(m_FormUDVStrukturFunktionen);

                MeldungsFenster.Zeigen("Es konnte keine Sicherung der Strukturtabelle erstellt werden!");
                OeffneLog();
                return;
            }

            // With fgTest set, the queued statements are not run. Each is written with a trailing
            // semicolon to a timestamped file in the temp folder, which is then opened in Notepad.
            if (!fgTest)
            {
                // All queued statements run in one transaction and are rolled back together on
                // failure, while the backup table, committed earlier on its own, remains.
                if (!SQLsAusfuehren())
                {
                    FormSchliessen(m_FormUDVStrukturFunktionen);

                    MeldungsFenster.Zeigen("Fehler beim Ausfuehren der SQLs!");
                    OeffneLog();
                    return;
                }
            }
            else
            {
                // all to String

                string InsertSQLsFile = Path.Combine(
                    Path.GetTempPath(),
                    string.Format("Strukturfunktionen_AnpassenInsertSQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                StreamWriter w = new StreamWriter(InsertSQLsFile);

                foreach (string i in m_SQLs)
                {
                    w.WriteLine(i + ";");
                }
                w.Flush();
                w.Close();

                System.Diagnostics.Process.Start("notepad.exe", InsertSQLsFile);
            }
            // The dialog is closed on success as well, which saves its position for the next use.
            FormSchliessen(m_FormUDVStrukturFunktionen);

            // Log anzeigen ?
            if (m_fgZeigeLog)
            {
                // The log opens here only if an earlier step set m_fgZeigeLog; warnings such as
                // empty query results do not set it.
                OeffneLog();
            }

            // ganze Tabelle asynchron neu laden
            m_FormHaupt.cmTabelleNeuLaden(null, null);
        }

        /// <summary>
        /// FormCodeAendern aufbauen
        /// </summary>
        private bool FormCodeAendernAufbauen()
        {
            #region Variablen 

            #region Position

            // Form
            int FormWidth = 460;
            // The 460 x 180 size is also the minimum and maximum and, unlike the other dialog, is
            // not recomputed after the controls are placed.
            int FormHeight = 180;
            int AbstandOben = 20;
            int AbstandLinks = 20;
            int BreitenVerschieber = 10;
            int HoehenVerschieber = 10;
            int EditWidth = 150;
            int LabelWidth = 250;
            int ButtonHeight = 30;
            #endregion

            #endregion

            #region Gui

            #region Form
            m_FormUDVStrukturFunktionen = new Form();
            m_FormUDVStrukturFunktionen.Name = "FormUDVStrukturcodeAendern";

            m_FormUDVStrukturFunktionen.MaximizeBox = false;
            m_FormUDVStrukturFunktionen.MinimizeBox = false;
            m_FormUDVStrukturFunktionen.MaximumSize = new System.Drawing.Size(FormWidth, FormHeight);
            m_FormUDVStrukturFunktionen.MinimumSize = new System.Drawing.Size(FormWidth, FormHeight);
            m_FormUDVStrukturFunktionen.SizeGripStyle = SizeGripStyle.Hide;
            m_FormUDVStrukturFunktionen.Text = "UDV Strukturcode aendern";
            m_FormUDVStrukturFunktionen.FormBorderStyle = FormBorderStyle.FixedSingle;
            m_FormUDVStrukturFunktionen.StartPosition = FormStartPosition.CenterScreen;

            m_FormUDVStrukturFunktionen.Show();
            m_FormUDVStrukturFunktionen.ClientSize = new System.Drawing.Size(FormWidth, FormHeight);
            m_FormUDVStrukturFunktionen.FormClosing += new FormClosingEventHandler(FormStrukturFunktionenBtnAbbrechen_Click);

            // Formplatz von der letzten Benutzung einstellen
            syneVo.DiensteAllgemein.FormPositionLesen(m_FormUDVStrukturFunktionen, m_FormHaupt.m_DBParaKunde);

            #endregion

            #region Gui-Elemente
            // Besonderheiten
            //
            // lblStrukturCode
            //
            m_lblStrukturCode = new Label();
            // Labels use EditWidth (150) and text boxes use LabelWidth (250); the text boxes start
            // one gap to the right of the labels, at x = 20 + 150 + 10 = 180.
            m_lblStrukturCode.Width = EditWidth;
            m_lblStrukturCode.Text = "Aktueller Strukturcode:";
            m_lblStrukturCode.Location = new System.Drawing.Point(AbstandLinks, AbstandOben);

            m_FormUDVStrukturFunktionen.Controls.Add(m_lblStrukturCode);
            //
            // StrukturCode
            //
            m_tbStrukturCode = new TextBox();
            m_tbStrukturCode.Width = LabelWidth;
            m_tbStrukturCode.ReadOnly = true;
            m_tbStrukturCode.Text = m_Strukturcode;
            m_tbStrukturCode.Location = new System.Drawing.Point(m_lblStrukturCode.Location.X + m_lblStrukturCode.Width + BreitenVerschieber, m_lblStrukturCode.Location.Y);

            m_FormUDVStrukturFunktionen.Controls.Add(m_tbStrukturCode);

            //
            // lblStrukturCodeNeu
            //
            m_lblStrukturCodeNeu = new Label();
            m_lblStrukturCodeNeu.Width = EditWidth;
            m_lblStrukturCodeNeu.Text = "Neuer Strukturcode:";
            m_lblStrukturCodeNeu.Location = new System.Drawing.Point(AbstandLinks, m_tbStrukturCode.Location.Y + m_tbStrukturCode.Height + HoehenVerschieber);

            m_FormUDVStrukturFunktionen.Controls.Add(m_lblStrukturCodeNeu);
            //
            // StrukturCodeNeu
            //
            m_tbStrukturCodeNeu = new TextBox();
            m_tbStrukturCodeNeu.Width = LabelWidth;
            m_tbStrukturCodeNeu.Text = m_Strukturcode;
            m_tbStrukturCodeNeu.Location = new System.Drawing.Point(m_lblStrukturCodeNeu.Location.X + m_lblStrukturCodeNeu.Width + BreitenVerschieber, m_lblStrukturCodeNeu.Location.Y);
            // Every edit re-evaluates whether OK may be pressed.
            m_tbStrukturCodeNeu.TextChanged += new EventHandler(FormCodeAendernTbStrukturCodeNeu_TextChanged);

            m_FormUDVStrukturFunktionen.Controls.Add(m_tbStrukturCodeNeu);

            //
            // OK
            //
            m_OK = new Button();
            // OK starts disabled because both boxes start out with the same code.
            m_OK.Enabled = false;
            m_OK.Text = "OK";
            m_OK.Height = ButtonHeight;
            // (150 + 250) / 2 = 200 pixels per button, so the two buttons and their gap end at x =
            // 20 + 200 + 10 + 200 = 430.
            m_OK.Width = (EditWidth + LabelWidth) / 2;
            m_OK.Location = new System.Drawing.Point(AbstandLinks, m_tbStrukturCodeNeu.Location.Y + m_tbStrukturCodeNeu.Height + HoehenVerschieber);
            m_OK.Click += new EventHandler(FormCodeAendernBtnOK_Click);

            m_FormUDVStrukturFunktionen.Controls.Add(m_OK);

            //
            // Abbrechen
            //
            m_Abbrechen = new Button();
            m_Abbrechen.Text = "Abbrechen";
            m_Abbrechen.Height = ButtonHeight;
            m_Abbrechen.Width = (EditWidth + LabelWidth) / 2;
            m_Abbrechen.Location = new System.Drawing.Point(m_OK.Location.X + m_OK.Width + BreitenVerschieber, m_OK.Location.Y);
            m_Abbrechen.Click += new EventHandler(FormStrukturFunktionenBtnAbbrechen_Click);

            m_FormUDVStrukturFunktionen.Controls.Add(m_Abbrechen);
            #endregion

            #endregion

            return true;
        }

        /// <summary>
        /// Testen, ob Daten verändert wurde
        /// </summary>
        private void FormCodeAendernTbStrukturCodeNeu_TextChanged(object sender, EventArgs e)
        {
            // The comparison ignores leading and trailing spaces, so adding only spaces keeps OK
            // disabled. Any other difference enables it, even an invalid code, which the OK
            // handler then checks.
            if (m_tbStrukturCodeNeu.Text.Trim() == m_tbStrukturCode.Text.Trim())
            {
                m_OK.Enabled = false;
            }
            else
            {
                m_OK.Enabled = true;
            }
        }

        /// <summary>
        /// Strukturcode anpassen, 
        /// </summary>
        private void FormCodeAendernBtnOK_Click(object sender, EventArgs e)
        {
            #region Parameter prüfen
            //
            // neuer Code
            //
            m_StrukturcodeNeu = m_tbStrukturCodeNeu.Text.Trim();

            // Only the characters are checked here; on failure a message is shown and the dialog
            // stays open for correction.
            if (!PruefeStrukturcodeGueltig(m_StrukturcodeNeu))
            {
                MeldungsFenster.Zeigen("Ungültiger Strukturcode!");
                return;
            }

            // Rejects a new code that already exists as a row; this also returns false when the
            // lookup query fails.
            if (!PruefeStrukturcodeNichtVorhanden(m_StrukturcodeNeu))
            {
                MeldungsFenster.Zeigen("Dieser Strukturcode ist schon vorhanden!");
                return;
            }

            #endregion

            // Queues the rename of the node itself and of all its descendants; nothing is written
            // yet.
            if (!StrukturKnotenCodeAnpassen(m_Strukturcode, m_StrukturcodeNeu))
            {
                FormSchliessen(m_FormUDVStrukturFunktionen);
                MeldungsFenster.Zeigen("Fehler beim Ermitteln der neuen Struktur! Es wurden keine Daten verändert.");
                OeffneLog();
                return;
            }

            // vorher Struktur in Bulkcopy-Tabelle kopieren
            if (!StrukturTabelleKopieren())
            {
                FormSchliessen(m_FormUDVStrukturFunktionen);

                MeldungsFenster.Zeigen("Es konnte keine Sicherung der Strukturtabelle erstellt werden!");
                OeffneLog();
                return;
            }

            // Same order as in the restructuring handler: the backup first, then one transaction
            // for all queued statements, or with fgTest set a file of the statements shown in
            // Notepad.
            if (!fgTest)
            {
                if (!SQLsAusfuehren())
                {
                    FormSchliessen(m_FormUDVStrukturFunktionen);

                    MeldungsFenster.Zeigen("Fehler beim Ausfuehren der SQLs!");
                    OeffneLog();
                    return;
                }
            }
            else
            {
                // all to String

                string InsertSQLsFile = Path.Combine(
                        Path.GetTempPath(),
                        string.Format("Strukturfunktionen_CodeAendernInsertSQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                StreamWriter w = new StreamWriter(InsertSQLsFile);

                foreach (string i in m_SQLs)
                {
                    w.WriteLine(i + ";");
                }
                w.Flush();
                w.Close();

                System.Diagnostics.Process.Start("notepad.exe", InsertSQLsFile);
            }
            FormSchliessen(m_FormUDVStrukturFunktionen);

            // Log anzeigen ?
            if (m_fgZeigeLog)
            {
                OeffneLog();
            }

            // ganze Tabelle asynchron neu laden
            m_FormHaupt.cmTabelleNeuLaden(null, null);
        }

        /// <summary>
        /// StrukturKnotenCodeAnpassen
        /// </summary>
        private bool StrukturKnotenCodeAnpassen(string Strukturcode, string StrukturcodeNeu)
        {
            // The node's own row and its descendants are handled separately: the first call
            // renames the single row with the exact code, and the second renames every row below
            // it by prefix. Both calls only add to m_SQLs.
            if (!MutterknotenKnotenCodeAnpassen(Strukturcode, StrukturcodeNeu))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Anpassen des Strukturcodes!"));
                m_fgZeigeLog = true;
                return false;
            }

            if (!UnterstrukturKnotenCodeAnpassen(Strukturcode, StrukturcodeNeu))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Anpassen des Codes in der Unterstruktur!"));
                m_fgZeigeLog = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// MutterknotenKnotenCodeAnpassen
        /// </summary>
        private bool MutterknotenKnotenCodeAnpassen(string Strukturcode, string StrukturcodeNeu)
        {
            // Reads the row whose code equals the old code exactly; SqlText doubles any quotes in
            // the code.
            string sql = string.Format("SELECT * FROM `T_Tabellen_Struktur` WHERE Struktur = '{0}'", SqlText(Strukturcode));

            if (!m_ZielDB.SQLAbfrage(sql))
            {
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Ausfuehren des SQLs:\r\n\r\n{0}\r\n", sql));
                m_fgZeigeLog = true;
                return false;
            }

            // prüfen, mindestens 1 Ergebnis
            if (!m_ZielDB.Reader.HasRows)
            {
                // A missing row is only a warning: nothing is queued for the node and true is
                // returned, so its descendants are still renamed.
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.warnung, string.Format("SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                return true;
            }

            string sqlDelete = string.Format("DELETE FROM `T_Tabellen_Struktur` WHERE Struktur = '{0}'", SqlText(Strukturcode));
            // This DELETE goes to the end of the list, but UnterstrukturKnotenCodeAnpassen then
            // puts its own DELETE at index 0, so all deletes still run before the inserts. Example
            // for renaming 10.20 to 10.40: DELETE the subtree, DELETE 10.20, INSERT 10.40, then
            // INSERT the moved descendants.
            m_SQLs.Add(sqlDelete);

            // ersten Knoten lesen
            if (m_ZielDB.Reader.Read())
            {
                // Knoten fuellen
                Strukturknoten Knoten = new Strukturknoten();
                // Only the new code, Titel, Tabelle and Ausblenden are filled, because
                // ErzeugeInsertSQL reads nothing else. Only the first row read is used.
                Knoten.m_StrukturcodeNeu = StrukturcodeNeu;
                Knoten.m_Titel = m_ZielDB.Reader["Titel"].ToString().Trim();
                Knoten.m_Tabelle = m_ZielDB.Reader["Tabelle"].ToString().Trim();
                Knoten.m_Ausblenden = m_ZielDB.Reader["Ausblenden"].ToString().Trim();

                // InsertSQL fuellen und merken
                m_SQLs.Add(ErzeugeInsertSQL(Knoten));

            }
            m_ZielDB.Reader.Close();

            return true;
        }
        #region Form-Kommandos

        /// <summary>
        /// FormStrukturAnpassen abbrechen
        /// </summary>
        private void FormStrukturFunktionenBtnAbbrechen_Click(object sender, EventArgs e)
        {
            // Also wired to FormClosing, so closing the window in any way ends here; the log is
            // closed but not shown.
            FormSchliessen(m_FormUDVStrukturFunktionen);

            m_Log?.Schliessen();
        }

        #endregion

        #region Basisfunktionen

        /// <summary>
        /// Form schließen
        /// </summary>
        private bool FormSchliessen(Form frm)
        {
            // Saves the window position with the customer DB parameters before closing, so
            // FormPositionLesen can restore it on the next use. Any exception yields false; a null
            // form does nothing and returns true.
            if (frm != null)
            {
                try
                {
                    syneVo.DiensteAllgemein.FormPositionSchreiben(frm, m_FormHaupt.m_DBParaKunde);
                    frm.Close();
                    frm = null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SpaltenIndex
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {

            // An empty or null name returns -1 at once, without a message.
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }
            // SpaltenIndex zum SpaltenName finden
            int SpaltenIndexGefunden = -1;

            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                // The pattern is the name or the result of m_Dol.Ueb for it, joined by |, and
                // matched case-insensitively anywhere in the header. So Struktur also matches a
                // header such as Strukturcode, and the first matching column in collection order
                // wins. Regex characters in the name act as pattern syntax.
                if (Regex.IsMatch(column.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    SpaltenIndexGefunden = column.Index;
                    break;
                }
            }
            if (SpaltenIndexGefunden == -1)
            {
                //Fehlermeldung
                if (fgFlrMdg)
                {
                    // A missing column is reported here only when fgFlrMdg is true.
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }
            return SpaltenIndexGefunden;
        }
        #endregion

        #region SQL

        /// <summary>
        /// Text für ein SQL-Literal maskieren
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles single quotes so the value stays inside a '...' literal, e.g. a'b becomes
            // a''b; null becomes an empty string.
            return (wert ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Struktur backup
        /// </summary>
        private bool StrukturTabelleKopieren()
        {
            // The backup table name carries the current time down to seconds, so each run creates
            // a new table; nothing here removes older backups.
            string newTable = string.Format("T_Tabellen_Struktur_{0}", DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

            // The copy has the same four columns, with Struktur as primary key; the INSERT ...
            // SELECT * below relies on the source columns being in this same order.
            string createSQL = string.Format(
                "\r\nCREATE TABLE `{0}` (\r\n\t`Struktur` VarChar(255) PRIMARY KEY, \r\n\t`Titel` VarChar(255) WITH COMP, \r\n\t`Tabelle` VarChar(255) WITH COMP, \r\n\t`Ausblenden` Bit NOT NULL DEFAULT 0\r\n)\r\n",
                newTable);

            // Each step runs in its own committed transaction through SQLAusfuehren, so a backup
            // table that was created persists even if the copy step fails.
            if (!SQLAusfuehren(createSQL))
            {
                m_fgZeigeLog = true;
                return false;
            }

            string insertSQL = string.Format("INSERT INTO `{0}` SELECT * FROM `T_Tabellen_Struktur`", newTable);
            if (!SQLAusfuehren(insertSQL))
            {
                m_fgZeigeLog = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// UnterstrukturKnotenBearbeiten
        /// </summary>
        private bool UnterstrukturKnotenBearbeiten(string StrukturPraefixAlt, string StrukturPraefixNeu)
        {
            // Renumbers the direct children of StrukturPraefixAlt. It reads them, orders them
            // according to m_Aktion and the folder flags, gives them new last segments 10, 20, 30
            // and so on, queues a DELETE and one INSERT each, and then handles each child's
            // subtree. Queries always use old codes, because the table stays unchanged until the
            // queue runs.
            List<Strukturknoten> KnotenListe = new List<Strukturknoten>();

            string sql = string.Format("SELECT * FROM `T_Tabellen_Struktur` WHERE Struktur LIKE '{0}.%' AND Struktur NOT LIKE '{0}.%.%' AND Struktur NOT LIKE '10.900%' ORDER BY `Struktur`", SqlText(StrukturPraefixAlt));

            if (!m_ZielDB.SQLAbfrage(sql))
            {
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Ausfuehren des SQLs:\r\n\r\n{0}\r\n", sql));
                m_fgZeigeLog = true;
                return false;
            }

            // prüfen, mindestens 1 Ergebnis
            if (!m_ZielDB.Reader.HasRows)
            {
                // A node without children ends the recursion normally: it returns true and queues
                // nothing.
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.warnung, string.Format("SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                return true;
            }

            #region String- und DB-Vorbereitungen

            string sqlDelete = string.Format("DELETE FROM `T_Tabellen_Struktur` WHERE Struktur LIKE '{0}.%' AND Struktur NOT LIKE '{0}.%.%' AND Struktur NOT LIKE '10.900%'", SqlText(StrukturPraefixAlt));
            // Deletes go to the front of m_SQLs and inserts to the end, so every DELETE runs
            // before any INSERT. If an INSERT ran first, the pattern DELETE for the same prefix
            // would also remove the newly inserted row.
            m_SQLs.Insert(0, sqlDelete);

            // erst alle Knoten lesen, dann delete
            while (m_ZielDB.Reader.Read())
            {
                // Knoten fuellen
                string[] StrukturArray = m_ZielDB.Reader["Struktur"].ToString().Trim().Split('.');
                string Titel = m_ZielDB.Reader["Titel"].ToString().Trim();
                string Tabelle = m_ZielDB.Reader["Tabelle"].ToString().Trim();
                string Ausblenden = m_ZielDB.Reader["Ausblenden"].ToString().Trim();

                // Prefix in Unterknoten einfuegen
                string[] StrukturPraefixArray = StrukturPraefixNeu.Split('.');
                // The new prefix overwrites the leading segments in place, and the child's last
                // segment is replaced later during numbering. Every call passes old and new
                // prefixes with the same segment count, so old 10.20.30 with new prefix 10.40
                // becomes 10.40.30.
                for (int i = 0; i < StrukturPraefixArray.Length; i++)
                {
                    StrukturArray[i] = StrukturPraefixArray[i];
                }
                Strukturknoten Knoten = new Strukturknoten();

                Knoten.m_Struktur = StrukturArray;
                // The old code is kept so the recursion can still find this child's descendants in
                // the unchanged table.
                Knoten.m_StrukturcodeAlt = m_ZielDB.Reader["Struktur"].ToString().Trim();
                Knoten.m_Titel = Titel;
                Knoten.m_Tabelle = Tabelle;
                Knoten.m_Ausblenden = Ausblenden;

                KnotenListe.Add(Knoten);
            }
            m_ZielDB.Reader.Close();

            #endregion

            #region Anzahl der Verfahren oberste Ebene prüfen
            // When the selected root code is 10 and 90 or more children are found, the run stops
            // and the handler reports too many nodes without executing any statement. At the top
            // level, 90 children would be numbered up to 900, giving the code 10.900, a prefix the
            // queries leave out. The test reads m_Strukturcode, the selected root, not the current
            // prefix.
            if (m_Strukturcode == "10" && KnotenListe.Count >= 90)
            {
                m_fgZuvieleKnoten = true;
                return false;
            }
            #endregion

            #region Nach Wunsch sortieren

            List<Strukturknoten> lstKnotenNachTitel;
            List<Strukturknoten> lstKnotenNachSortierung;

            #region sortiert == true
            if (m_Aktion == Aktion.Sortieren)
            {
                #region alles nach Titel sortieren
                // OrderBy is a stable sort with the default string comparison, so nodes with equal
                // titles keep the code order from the query.
                lstKnotenNachTitel = KnotenListe.OrderBy(x => x.m_Titel).ToList();
                #endregion alles nach Titel sortieren

                List<Strukturknoten> lstKnotenNachOrdner;

                #region sortiert == true && Ordner separat
                if (m_fgOrdnerSeparat)
                {
                    if (m_fgVerwaltungsordnerUnten)
                    {
                        #region immer Ordner zuerst, Ordner immer unten an Verwaltungsordner
                        lstKnotenNachOrdner = new List<Strukturknoten>();
                        List<Strukturknoten> lstKnotenVerwaltungsordner = new List<Strukturknoten>();

                        foreach (Strukturknoten knoten in lstKnotenNachTitel)
                        {
                            // A Verwaltung node is one titled exactly Verwaltung with a blank
                            // Tabelle; these nodes move behind all others and keep their title
                            // order among themselves.
                            if (knoten.m_Titel == "Verwaltung" && string.IsNullOrWhiteSpace(knoten.m_Tabelle))
                            {
                                lstKnotenVerwaltungsordner.Add(knoten);
                            }
                            else
                            {
                                lstKnotenNachOrdner.Add(knoten);
                            }

                        }
                        foreach (Strukturknoten knoten in lstKnotenVerwaltungsordner)
                        {
                            lstKnotenNachOrdner.Add(knoten);
                        }
                        #endregion immer Ordner zuerst, Ordner immer unten an Verwaltungsordner
                    }
                    else
                    {
                        #region immer Ordner zuerst oder Ordner immer unten
                        lstKnotenNachOrdner = new List<Strukturknoten>();
                        foreach (Strukturknoten knoten in lstKnotenNachTitel)
                        {
                            lstKnotenNachOrdner.Add(knoten);
                        }
                        #endregion immer Ordner zuerst oder Ordner immer unten
                    }

                    #region in den Listen die Ordner separat behandeln

                    List<Strukturknoten> lstKnotenRohdaten = new List<Strukturknoten>();
                    List<Strukturknoten> lstKnotenOrdner = new List<Strukturknoten>();

                    foreach (Strukturknoten knoten in lstKnotenNachOrdner)
                    {
                        // A node with a non-blank Tabelle counts as a table entry and one with a
                        // blank Tabelle as a folder. Verwaltung nodes are folders and stay last
                        // among the folders.
                        if (!string.IsNullOrWhiteSpace(knoten.m_Tabelle))
                        {
                            lstKnotenRohdaten.Add(knoten);
                        }
                        else
                        {
                            lstKnotenOrdner.Add(knoten);
                        }
                    }

                    lstKnotenNachSortierung = new List<Strukturknoten>();

                    #region Ordner zuerst

                    // Example with folders A and Verwaltung and table entries B and C: folders on
                    // top gives A, Verwaltung, B, C, and folders at the bottom gives B, C, A,
                    // Verwaltung.
                    if (m_fgOrdnerZuerst)
                    {
                        foreach (Strukturknoten knoten in lstKnotenOrdner)
                        {
                            lstKnotenNachSortierung.Add(knoten);
                        }
                        foreach (Strukturknoten knoten in lstKnotenRohdaten)
                        {
                            lstKnotenNachSortierung.Add(knoten);
                        }
                    }
                    #endregion Ordner zuerst
                    #region Ordner zuletzt
                    else
                    {
                        foreach (Strukturknoten knoten in lstKnotenRohdaten)
                        {
                            lstKnotenNachSortierung.Add(knoten);
                        }
                        foreach (Strukturknoten knoten in lstKnotenOrdner)
                        {
                            lstKnotenNachSortierung.Add(knoten);
                        }
                    }

                    #endregion Ordner zuletzt

                    #endregion in den Listen die Ordner separat behandeln
                }
                #endregion sortiert == true && Ordner separat
                #region sortiert == true && Ordner zwischendrin
                else
                {
                    // Folders stay mixed in: the title order stands, with the Verwaltung folders
                    // moved to the end if that option is checked.
                    if (m_fgVerwaltungsordnerUnten)
                    {
                        #region Ordner immer unten an Verwaltungsordner
                        lstKnotenNachOrdner = new List<Strukturknoten>();
                        List<Strukturknoten> lstKnotenVerwaltungsordner = new List<Strukturknoten>();

                        foreach (Strukturknoten knoten in lstKnotenNachTitel)
                        {
                            if (knoten.m_Titel == "Verwaltung" && string.IsNullOrWhiteSpace(knoten.m_Tabelle))
                            {
                                lstKnotenVerwaltungsordner.Add(knoten);
                            }
                            else
                            {
                                lstKnotenNachOrdner.Add(knoten);
                            }

                        }
                        foreach (Strukturknoten knoten in lstKnotenVerwaltungsordner)
                        {
                            lstKnotenNachOrdner.Add(knoten);
                        }
                        #endregion Ordner immer unten an Verwaltungsordner
                    }
                    else
                    {
                        lstKnotenNachOrdner = new List<Strukturknoten>();
                        foreach (Strukturknoten knoten in lstKnotenNachTitel)
                        {
                            lstKnotenNachOrdner.Add(knoten);
                        }
                    }
                    lstKnotenNachSortierung = new List<Strukturknoten>();
                    foreach (Strukturknoten knoten in lstKnotenNachOrdner)
                    {
                        lstKnotenNachSortierung.Add(knoten);
                    }
                }
                #endregion sortiert == true && Ordner zwischendrin
            }
            #endregion sortiert == true
            #region sortiert == false
            else
            {
                // Without sorting, the nodes keep the order of the query's ORDER BY Struktur, so
                // renumbering only closes gaps: 10, 30, 70 become 10, 20, 30.
                lstKnotenNachSortierung = new List<Strukturknoten>();
                foreach (Strukturknoten knoten in KnotenListe)
                {
                    lstKnotenNachSortierung.Add(knoten);
                }
            }
            #endregion sortiert == false

            #endregion Nach Wunsch sortieren


            #region neue Struktur aufbauen
            int Anfangszahl = 10;
            // The padding width is the digit count of the highest number, which is count x 10.
            // With 5 children that is 50, width 2, numbers 10 to 50; with 12 children it is 120,
            // width 3, numbers 010, 020 up to 120.
            int schrittweite = lstKnotenNachSortierung.Count * 10;

            // eigene Foreach-Schleife, damit wirklich alles sortiert ist!
            foreach (Strukturknoten knoten in lstKnotenNachSortierung)
            {
                // A format such as D3 pads with leading zeros, so all numbers on one level have
                // the same width and compare as text in numeric order.
                knoten.m_Struktur[knoten.m_Struktur.Length - 1] = Anfangszahl.ToString(string.Format("D{0}", schrittweite.ToString().Length));
                Anfangszahl += 10;

                // StrukturcodeNeu
                knoten.m_StrukturcodeNeu = "";
                // Rejoins the segments with dots, e.g. 10, 40 and 030 become 10.40.030.
                for (int i = 0; i < knoten.m_Struktur.Length; i++)
                {
                    if (i < knoten.m_Struktur.Length - 1)
                    {
                        knoten.m_StrukturcodeNeu += knoten.m_Struktur[i] + ".";
                    }
                    else
                    {
                        knoten.m_StrukturcodeNeu += knoten.m_Struktur[i];
                    }
                }

                // neues InsertSQL
                m_SQLs.Add(ErzeugeInsertSQL(knoten));


            }
            #endregion neue Struktur aufbauen

            // Each recursive call gets the child's old code to query with and its new code as the
            // prefix. A failure at any depth aborts the whole run, and the partly filled m_SQLs is
            // never executed.
            if (m_Tiefe == Tiefe.Unterstruktur)
            {
                // rekursiv
                foreach (Strukturknoten knoten in lstKnotenNachSortierung)
                {
                    if (!UnterstrukturKnotenBearbeiten(knoten.m_StrukturcodeAlt, knoten.m_StrukturcodeNeu))
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Durchlaufen der Unterstruktur von: {0}", knoten.m_StrukturcodeAlt));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
            }
            else
            {
                // nur diese Ebene neu nummerieren, in der Unterstruktur nur den Code anpassen
                foreach (Strukturknoten knoten in lstKnotenNachSortierung)
                {
                    // With Ebene, descendants keep their own numbers and only take on the child's
                    // new code as their prefix.
                    if (!UnterstrukturKnotenCodeAnpassen(knoten.m_StrukturcodeAlt, knoten.m_StrukturcodeNeu))
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Anpassen des Codes der Unterstruktur von: {0}", knoten.m_StrukturcodeAlt));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// UnterstrukturKnotenCodeAnpassen
        /// </summary>
        private bool UnterstrukturKnotenCodeAnpassen(string StrukturPraefixAlt, string StrukturPraefixNeu)
        {
            // Moves every descendant of StrukturPraefixAlt, at any depth, under StrukturPraefixNeu
            // without renumbering anything; it serves both renaming a node and Ebene renumbering.
            List<Strukturknoten> KnotenListe = new List<Strukturknoten>();

            #region String- und DB-Vorbereitungen

            string sqlDelete = string.Format("DELETE FROM `T_Tabellen_Struktur` WHERE Struktur LIKE '{0}.%' AND Struktur NOT LIKE '10.900%'", SqlText(StrukturPraefixAlt));
            // The DELETE is queued before the query runs, so it is in m_SQLs even when the query
            // fails or finds no rows; at index 0 it runs before all inserts.
            m_SQLs.Insert(0, sqlDelete);

            // Unlike the child query, no NOT LIKE 'P.%.%' limits the depth, so the whole subtree
            // is read; codes starting with 10.900 stay excluded.
            string sql = string.Format("SELECT * FROM `T_Tabellen_Struktur` WHERE Struktur LIKE '{0}.%' AND Struktur NOT LIKE '10.900%' ORDER BY `Struktur`", SqlText(StrukturPraefixAlt));

            if (!m_ZielDB.SQLAbfrage(sql))
            {
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Ausfuehren des SQLs:\r\n\r\n{0}\r\n", sql));
                m_fgZeigeLog = true;
                return false;
            }

            // prüfen, mindestens 1 Ergebnis
            if (!m_ZielDB.Reader.HasRows)
            {
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.warnung, string.Format("SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                return true;
            }

            // erst alle Knoten lesen, dann delete
            while (m_ZielDB.Reader.Read())
            {
                // Knoten fuellen
                string[] StrukturArray = m_ZielDB.Reader["Struktur"].ToString().Trim().Split('.');
                string Titel = m_ZielDB.Reader["Titel"].ToString().Trim();
                string Tabelle = m_ZielDB.Reader["Tabelle"].ToString().Trim();
                string Ausblenden = m_ZielDB.Reader["Ausblenden"].ToString().Trim();

                // Prefix in Unterknoten einfuegen
                string[] StrukturPraefixArray = StrukturPraefixNeu.Split('.');
                int AnzahlPraefixAlt = StrukturPraefixAlt.Split('.').Length;
                StrukturArray = StrukturPraefixArray.Concat(StrukturArray.Skip(AnzahlPraefixAlt)).ToArray();
                Strukturknoten Knoten = new Strukturknoten();

                Knoten.m_Struktur = StrukturArray;
                Knoten.m_StrukturcodeAlt = m_ZielDB.Reader["Struktur"].ToString().Trim();
                Knoten.m_Titel = Titel;
                Knoten.m_Tabelle = Tabelle;
                Knoten.m_Ausblenden = Ausblenden;

                KnotenListe.Add(Knoten);

            }
            m_ZielDB.Reader.Close();

            #endregion

            // Knotenanpassung
            foreach (Strukturknoten knoten in KnotenListe)
            {
                // StrukturcodeNeu
                knoten.m_StrukturcodeNeu = "";
                for (int i = 0; i < knoten.m_Struktur.Length; i++)
                {
                    if (i < knoten.m_Struktur.Length - 1)
                    {
                        knoten.m_StrukturcodeNeu += knoten.m_Struktur[i] + ".";
                    }
                    else
                    {
                        knoten.m_StrukturcodeNeu += knoten.m_Struktur[i];
                    }
                }

                // neues InsertSQL
                m_SQLs.Add(ErzeugeInsertSQL(knoten));
            }
            return true;
        }
        /// <summary>
        /// Only digits and "." are accepted. An empty string is rejected.
        /// </summary>
        private bool PruefeStrukturcodeGueltig(string code)
        {
            // Only the characters are checked, not how they are arranged: 10.20, 10..20 and .5 all
            // pass, while 10-20 or anything with a space fails.
            string valid = "0123456789.";
            string checkCode = code;

            if (string.IsNullOrEmpty(checkCode))
            {
                return false;
            }

            foreach (char c in checkCode)
            {
                if (!valid.Contains(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every Struktur value and compares each trimmed one with the code exactly, so 10.20
        /// and 10.020 count as different. Returns true for an empty table, and false both when the
        /// code is found and when the query fails.
        /// </summary>
        private bool PruefeStrukturcodeNichtVorhanden(string code)
        {
            string sql = "SELECT Struktur FROM `T_Tabellen_Struktur`";

            if (!m_ZielDB.SQLAbfrage(sql))
            {
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("Fehler beim Ausfuehren des SQLs:\r\n\r\n{0}\r\n", sql));
                m_fgZeigeLog = true;
                return false;
            }

            // prüfen, mindestens 1 Ergebnis
            if (!m_ZielDB.Reader.HasRows)
            {
                m_ZielDB.Reader.Close();
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.warnung, string.Format("SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                return true;
            }

            while (m_ZielDB.Reader.Read())
            {
                if (m_ZielDB.Reader["Struktur"].ToString().Trim() == code)
                {
                    // The reader is closed before the early return, so the shared m_ZielDB.Reader
                    // is free for the next query.
                    m_ZielDB.Reader.Close();
                    return false;
                }
            }
            m_ZielDB.Reader.Close();
            return true;
        }
        /// <summary>
        /// Insert-SQL für einen Strukturknoten erzeugen
        /// </summary>
        private string ErzeugeInsertSQL(Strukturknoten Knoten)
        {
            // Struktur, Titel and Tabelle become quoted literals escaped by SqlText, and a blank
            // Tabelle becomes ''. Ausblenden is inserted unquoted as the text read from the
            // database, so that text must already be a valid literal for the column.
            return string.Format("INSERT INTO `T_Tabellen_Struktur` (Struktur, Titel, Tabelle, Ausblenden) VALUES({0}, {1}, {2}, {3})",
                "'" + SqlText(Knoten.m_StrukturcodeNeu) + "'",
                "'" + SqlText(Knoten.m_Titel) + "'",
                "'" + SqlText(Knoten.m_Tabelle) + "'",
                Knoten.m_Ausblenden);
        }

        /// <summary>
        /// Log öffnen
        /// </summary>
        private void OeffneLog()
        {
            // The log is closed before Notepad opens it, so all entries are on disk. Notepad
            // starts at most once per instance; later calls only close the log again.
            if (m_Log != null)
                m_Log.Schliessen();
            if (m_Log != null && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
        }

        /// <summary>
        /// SQL-Statements aus Liste m_SQLs mit Transaktion ausführen
        /// </summary>
        private bool SQLsAusfuehren()
        {
            #region DB-Operationen
            // The DB layer's error dialogs are off during the run and switched back on at both
            // exits, so failures are reported through the log and the caller's message.
            m_ZielDB.FehlerMeldungAusgeben = false;

            m_ZielDB.TransaktionBeginnen();

            // Statements run in list order, which puts every DELETE before the INSERTs, and blank
            // entries are skipped. The first failure rolls back the whole transaction, so the
            // table stays as it was.
            foreach (string sql in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    if (!m_ZielDB.SQLAktion(sql))
                    {
                        m_ZielDB.TransaktionAbbrechen();

                        m_ZielDB.FehlerMeldungAusgeben = true;

                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
            }
            m_ZielDB.TransaktionBeenden();
            m_ZielDB.FehlerMeldungAusgeben = true;

            #endregion

            return true;
        }

        /// <summary>
        /// einzelnes SQL-Statement mit Transaktion ausführen
        /// </summary>
        private bool SQLAusfuehren(string sql)
        {
            #region DB-Operationen
            // Same pattern for a single statement, committed on its own; a blank statement commits
            // an empty transaction and returns true.
            m_ZielDB.FehlerMeldungAusgeben = false;

            m_ZielDB.TransaktionBeginnen();
            if (!string.IsNullOrWhiteSpace(sql))
            {
                if (!m_ZielDB.SQLAktion(sql))
                {
                    m_ZielDB.TransaktionAbbrechen();

                    m_ZielDB.FehlerMeldungAusgeben = true;

                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.schwerwiegend, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
                    m_fgZeigeLog = true;
                    return false;
                }
            }
            m_ZielDB.TransaktionBeenden();
            m_ZielDB.FehlerMeldungAusgeben = true;

            #endregion

            return true;
        }



        #endregion SQL
        #region public Typen

        /// <summary>
        /// Funktion
        /// </summary>
        public enum Funktion { StrukturAnpassen, CodeAendern };

        /// <summary>
        /// Aktion
        /// </summary>
        public enum Aktion { Nummerieren, Sortieren };

        /// <summary>
        /// Tiefe
        /// </summary>
        public enum Tiefe { Ebene, Unterstruktur };

        /// <summary>
        /// Klasse Strukturknoten
        /// </summary>
        public class Strukturknoten
        {
            /// <summary>
            /// Segments of the code being built; the last one is replaced during renumbering.
            /// </summary>
            public string[] m_Struktur;
            /// <summary>
            /// Code as read from the table, used to query this node's descendants.
            /// </summary>
            public string m_StrukturcodeAlt;
            /// <summary>
            /// Code written by the INSERT: joined from m_Struktur, or set directly when a single
            /// node is renamed.
            /// </summary>
            public string m_StrukturcodeNeu;
            public string m_Titel;
            public string m_Tabelle;
            /// <summary>
            /// Raw text of the Ausblenden column, inserted unquoted.
            /// </summary>
            public string m_Ausblenden;

            /// <summary>
            /// Konstruktor
            /// </summary>
            public Strukturknoten()
            {
            }
        }
        #endregion
    }
}
