using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;

namespace QuataNia
{
    /// <summary>
    /// Migriert Netzdaten von IMS in cvUDV - zwingend
    /// </summary>
    public partial class IMSMigration
    {
        /// <summary>
        /// Referenz auf Haupt-Form von cvUDV
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Log-File
        /// </summary>
        private SYVELIO.Log m_Log;

        /// <summary>
        /// Datei-Name des Log-Files
        /// </summary>
        private string m_LogDatei;

        /// <summary>
        /// Soll das Log-File angezeigt werden? Im Modus LWL sollte die Datei sofort angezeigt werden, Im Modus CU nichts anzeigen!
        /// </summary>
        private bool m_fgZeigeLog;

        /// <summary>
        /// kann nur einmal angezeigt werden
        /// </summary>
        private bool m_fgLogAngezeigt;

        #region "Datenbank"
        /// <summary>
        /// Verbindung zu anderer Datenbank
        /// </summary>
        private SYVELIO.DBFactory m_DB;

        /// <summary>
        /// Datenbank-Name der anderen Datenbank
        /// </summary>
        private string m_Datenquelle;
        #endregion

        #region "Datensätze Quelle"

        /// <summary>
        /// Anschlussbelegung im Knoten-Englisch
        /// </summary>
        private List<IMSKnotenBelegung> T_IMS_FERNMELDE_KNOTEN_BELEG;//für englischen Modus

        /// <summary>
        /// Kabelstrecken-Liste
        /// </summary>
        private List<IMSKabel> m_IMSKabel;

        /// <summary>
        /// Dienste-Liste
        /// </summary>
        private List<IMSDienst> m_IMSDienste;

        /// <summary>
        /// Knoten-Liste
        /// </summary>
        private List<IMSKnoten> m_IMSKnoten;

        /// <summary>
        /// Liste der Kabel-zu-Kabel-Verknüpfungen im Knoten
        /// </summary>
        private List<IMSVerknuepfung> m_IMSVerknuepfungen;

        /// <summary>
        /// Liste der auftrennenden Kabel-Verknüpfungen im Knoten
        /// </summary>
        private List<IMSVerknuepfung> m_IMSSplitVerknuepfungen;

        /// <summary>
        /// Liste der Einzel-Adern-Brücken im Knoten
        /// </summary>
        private List<IMSVerknuepfung> m_IMSBruecken;

        /// <summary>
        /// Liste der Adern-zu-Adern-Verknüpfungen in einem Knoten
        /// </summary>
        private List<IMSSpleissVerknuepfung> m_IMSSpleissVerknuepfungen;
        #endregion

        #region "weitere Daten"
        /// <summary>
        /// Anwendungsmodus (Kupfer, LWL)
        /// </summary>
        private Netz m_Netz;

        /// <summary>
        /// Anzahl der zu erstellenden CU-Anschlüsse je Doppelader-Endverzweiger
        /// </summary>
        private int m_CUAnschluesseProEVS;

        /// <summary>
        /// Anzahl der zu erstellenden LWL-Anschlüsse je Endverzweiger
        /// </summary>
        private int m_LWLAnschluesseProEVS = 12;

        /// <summary>
        /// Projekt-Name der zu erstellenden LWL-Anschlüsse
        /// </summary>
        private string m_LWLProjektName = "Netzbetreiber Beispielstadt";

        /// <summary>
        /// Projekt-Id der zu erstellenden LWL-Anschlüsse
        /// </summary>
        private string m_LWLProjektId = System.Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();

        #endregion

        #region "Form"
        /// <summary>
        /// Hauptformaular
        /// </summary>
        private System.Windows.Forms.Form m_frmMigration;
        /// <summary>
        /// Container-Groupbox für Text-Ausgabe
        /// </summary>
        private System.Windows.Forms.GroupBox m_gbMigration;
        /// <summary>
        /// Textausgabe des Fortschritts
        /// </summary>
        private System.Windows.Forms.TextBox m_tbInfo;
        /// <summary>
        /// Button für LWL-Migration-Start
        /// </summary>
        private System.Windows.Forms.Button m_btnLWL;
        /// <summary>
        /// Button für CU-Migration-Start
        /// </summary>
        private System.Windows.Forms.Button m_btnCU;
        /// <summary>
        /// Button zum Beenden der Form
        /// </summary>
        private System.Windows.Forms.Button m_btnBeenden;
        /// <summary>
        /// Logo
        /// </summary>
        private System.Windows.Forms.PictureBox m_Logo;
        /// <summary>
        /// Anzeige des Fortschritts
        /// </summary>
        private System.Windows.Forms.Label m_lblFortschritt;
        /// <summary>
        /// Anzeige des Fortschrittsbalken
        /// </summary>
        private System.Windows.Forms.ProgressBar m_pbFortschritt;
        #endregion

        #region "weitere return-Felder"
        /// <summary>
        /// Sollen die Daten der MatrixView und der bwFormView angezeigt werden?
        /// Sollen Warnmeldungen zu nicht migrierten Datensätzen angezeigt werden
        /// </summary>
        private bool m_fgZeigeZusatzInfos = true;

        /// <summary>
        /// Sollen die Daten der MatrixView und der bwFormView angezeigt werden?
        /// </summary>
        private bool m_fgDebug;

        /// <summary>
        /// Anzuzeigende Knoten, falls Debugmodus aktiv
        /// </summary>
        private int m_AnzuzeigendeKnoten = 1;

        /// <summary>
        /// SQL-Statements für das INSERT von T_{CU|LWL}_KNOTEN
        /// </summary>
        private List<string> m_SQLsKnoten;

        /// <summary>
        /// SQL-Statements für das INSERT von T_{CU|LWL}_KABEL
        /// </summary>
        private List<string> m_SQLsKabel;

        /// <summary>
        /// SQL-Statements für das INSERT von T_{CU|LWL}_DIENSTE
        /// </summary>
        private List<string> m_SQLsDienste;

        /// <summary>
        /// SQL-Statements für das DELETE von T_{CU|LWL}_*
        /// </summary>
        private List<string> m_SQLsLoeschen;

        /// <summary>
        /// SQL-Statements auftragsgemäß ausgefüllt
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// Dienste, die einem FremdKnoten entsprechen
        /// </summary>
        private List<string> m_FremdDienste;

        /// <summary>
        /// Sollen MUX-Deenste zusammengeführt?
        /// </summary>
        private bool m_fgMUXZusammenfuehren = true;

        /// <summary>
        /// MUX der MUC die zusammengeführt wurden, die keine MDF-Abgänge sind
        /// </summary>
        private bool m_fgMUXZusammengefuehrtAuflegen = false;

        /// <summary>
        /// Zusammen zu führende MUCs
        /// </summary>
        private List<IMSDienst> m_ZusammengefuehrteDienste;

        /// <summary>
        /// Sollen Kupferbrücken mit einem Fehler angelegt werden?
        /// </summary>
        private bool m_fgBrueckenAnlegen = true;
        #endregion

        #region "Sonderfälle"
        #region "KVz Sounding im Rangierpunkt"

        /// <summary>
        /// Dummy-Knoten vor dem Knoten anlegen, um Sonderfall mit 2 Kabeln in einem Kabelschutzrohr anzubinden
        /// </summary>
        private IMSKnoten m_DummyAnfang;

        /// <summary>
        /// Dummy-Knoten nach Knoten anlegen, um Sonderfall in grenzenden Kabeln abzufangen
        /// </summary>
        private IMSKnoten m_DummyEnde;

        /// <summary>
        /// KVz, die eine Doppelader auch im Untergeordneten Netz haben müssen, auch wenn keine Doppelader geführt wird
        /// </summary>
        private List<string> m_DoppeladerEVS;
        #endregion "KVz Sounding im Rangierpunkt"

        #region "KVz Sounding im KVz"


        /// <summary>
        /// Kabeldienste, die einer Infofaser entsprechen
        /// </summary>
        private List<IMSDienst> m_EinzeladerDienste;


        /// <summary>
        /// Sollen auch die zu migrierenden Knoten angezeigt werden? Im Debug-Modus wird nur der erste Knoten angezeigt
        /// </summary>
        private List<int> m_ZuMigrierendeKnoten;
        #endregion "KVz Sounding im KVz"
        #endregion "Sonderfälle"


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHauptEin">Hauptformular</param>
        public IMSMigration(syneVo.FormHaupt FormHauptEin)
        {
            //Formular holen
            m_FormHaupt = FormHauptEin;

            //CO.S-Berechtigung zu diese Funkion vorhanden?
            if (!m_FormHaupt.m_fgSYVELIO)
            {
                // Without the permission the constructor returns before the log is created, so
                // m_Log stays null; this is why log calls elsewhere use the null-conditional
                // operator.
                MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
                return;
            }

            //Log-Daten initialisieren
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("IMSMigration_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second));
            // The log name carries the start time to the second, e.g.
            // IMSMigration_2020-03-05_14-07-09.log in the temp folder, so each instance writes its
            // own file.
            m_Log = new Log(m_LogDatei, Log.Stufe.Info);

            //Anzeigeschalter 
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
        }

        /// <summary>
        /// Hauptfunktion
        /// </summary>
        /// <returns>true if successful</returns>
        public bool Ausfuehren()
        {
            #region "alle Vorbedingungen prüfen"
            //Modus
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // Returning true here reports no error to the caller, unlike the selection and
                // connection checks below, which return false.
                return true;
            }

            //Auswahl Zeile in Datagrid
            DataGridViewSelectedRowCollection Auswahl = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one selected row is required because its Name cell names the single source
            // database to connect to.
            if (Auswahl.Count == 0 || Auswahl.Count > 1)
            {
                MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }
            else
            {
                //Datenbankspalte aus DataGrid
                int idxName = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
                if (idxName == -1)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                    return false;
                }

                //Datenbank-Name ermitteln
                DataGridViewRow row = Auswahl[0];
                // The cell value is trimmed because it is used as the data source name for the
                // connection.
                m_Datenquelle = row.Cells[idxName].Value.ToString().Trim();
            }

            //Verbindung zur Datenbank aufbauen
            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" + "Datenquelle: {0}", m_Datenquelle));
                return false;
            }

            //Details für Datenbank werden angezeigt
            m_DB.FehlerMeldungAusgeben = true;
            #endregion

            //Form Migration
            if (!FormIMSMigrationAufbauen())
            {
                MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
            }
            else
            {
                m_frmMigration.Visible = false;
                // The form was shown non-modally while it was built, so it must be hidden before
                // ShowDialog can run.
                DialogResult Ergebnis = m_frmMigration.ShowDialog();
                if (Ergebnis == DialogResult.OK)
                {
                    MeldungsFenster.Zeigen("Migration durchgeführt.");
                }
                else if (Ergebnis == DialogResult.Abort)
                {
                    // Only a failed migration sets the flag that makes OeffneLog display the log;
                    // after success or cancel the file is just written.
                    m_fgZeigeLog = true;
                    MeldungsFenster.Zeigen("Fehler bei der Migration.");
                }
            }

            //Verbindungen schließen
            VerbindungenSchliessen();

            //Log-File anzeigen
            OeffneLog();

            return true;
        }

        /// <summary>
        /// Migrations-Form aufbauen
        /// </summary>
        /// <returns></returns>
        private bool FormIMSMigrationAufbauen()
        {
            int iHoehe = 500;
            int iBreite = 500;
            int iBreiteMax = 1200;
            int iRand = 20;

            int iAbstandH = 10;
            int iButtonHoehe = 30;
            int iButtonBreite = 150;

            /*Höhe_____________________________
             * Oberer Rand
             *   Controls0
             * Unterer Rand
             * 
             * Buttonhöhe
             * Abstand
             * Buttonhöhe
             * Abstand
             * Buttonhöhe
             * Abstand
             * größer von (Buttonhöhe, Positionhöhe)
             * unterer Rand
             * 
------------------------------
             * Breite____________________
             * Linker Rand
             *   Controls
             * Rechter Rand
             * 
             * 
             * Abstand
             * Fixbreite (Button, Positioncontrol)
             * rechter Rand
             */

            //FormIMSMigration anlegen--------------------
            m_frmMigration = new System.Windows.Forms.Form();
            // The window position is saved on every close, including the implicit close caused by
            // setting DialogResult.
            m_frmMigration.FormClosing += new FormClosingEventHandler((sender, e) =>
            {
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmMigration, m_FormHaupt.m_DBParaKunde);
            });
            // Cancel is the preset result, so closing with Beenden or the window frame without a
            // successful run leads to no success message.
            m_frmMigration.DialogResult = DialogResult.Cancel;
            m_frmMigration.Name = "FormIMSMigration";
            m_frmMigration.ShowIcon = false;
            m_frmMigration.MinimizeBox = false;
            m_frmMigration.MaximizeBox = false;
            m_frmMigration.StartPosition = FormStartPosition.CenterScreen;
            m_frmMigration.FormBorderStyle = FormBorderStyle.Sizable;
            m_frmMigration.SizeGripStyle = SizeGripStyle.Show;
            m_frmMigration.Text = "IMS Migration";
            //Form erstellen
            m_frmMigration.Show();
            //Gespeicherte Formposition aus Datenbank holen
            syneVo.DiensteAllgemein.FormPositionLesen(m_frmMigration, m_FormHaupt.m_DBParaKunde);
            //--------------------------------------------

            //GB_Migration anlegen------------------------
            m_gbMigration = new System.Windows.Forms.GroupBox();
            m_gbMigration.Text = "";
            m_gbMigration.Location = new System.Drawing.Point(iRand, iRand);
            // The group box fills the width left of the button column: 500 - 2*20 - 10 - 150 = 300
            // pixels wide and 500 - 2*20 = 460 high.
            m_gbMigration.Width = iBreite - 2*iRand - iAbstandH - iButtonBreite;
            m_gbMigration.Height = iHoehe - 2*iRand;

            m_frmMigration.Controls.Add(m_gbMigration);
            //--------------------------------------------

            //lbl_Fortschritt
            m_lblFortschritt = new System.Windows.Forms.Label();
            m_lblFortschritt.Location = new System.Drawing.Point(iRand, iRand);
            m_lblFortschritt.Width = m_gbMigration.Width - 2 * iRand;

            m_gbMigration.Controls.Add(m_lblFortschritt);

            //pb_Fortschritt
            m_pbFortschritt = new System.Windows.Forms.ProgressBar();
            m_pbFortschritt.Location = new System.Drawing.Point(iRand, m_lblFortschritt.Location.Y + m_lblFortschritt.Height);
            m_pbFortschritt.Width = m_gbMigration.Width - 2 * iRand;

            m_gbMigration.Controls.Add(m_pbFortschritt);

            //tb_Info anlegen-----------------------------
            m_tbInfo = new System.Windows.Forms.TextBox();
            m_tbInfo.Multiline = true;
            m_tbInfo.ReadOnly = true;
            m_tbInfo.ScrollBars = ScrollBars.Vertical;
            m_tbInfo.Location = new System.Drawing.Point(iRand, m_pbFortschritt.Location.Y + m_pbFortschritt.Height + iAbstandH);
            m_tbInfo.Width = m_gbMigration.Width - 2 * iRand;
            // The info box takes the group box height minus the margins, the gap and the label and
            // progress bar above it, so it ends inside the group box.
            m_tbInfo.Height = m_gbMigration.Height - 2*iRand - iAbstandH - m_lblFortschritt.Height - m_pbFortschritt.Height;

            m_gbMigration.Controls.Add(m_tbInfo);
            //--------------------------------------------
            
            //Button btn_LWL-------------------------------------------
            m_btnLWL = new System.Windows.Forms.Button();
            m_btnLWL.Text = "LWL";
            m_btnLWL.Width = iButtonBreite;
            m_btnLWL.Height = iButtonHoehe;
            m_btnLWL.Location = new System.Drawing.Point(m_gbMigration.Location.X + m_gbMigration.Width + iAbstandH, iRand);
            m_btnLWL.Click += new System.EventHandler((sender, e) =>
            {
                if (!Migration(Netz.LWL))
                {
                    // Abort marks a failed run; Ausfuehren then sets m_fgZeigeLog so the log is
                    // opened. Setting DialogResult on a modal dialog also closes it, so a failed
                    // run always ends the dialog.
                    m_frmMigration.DialogResult = DialogResult.Abort;
                    return;
                }
                else
                {
                    // OK is set only while the result is still None, as ShowDialog leaves it, so an
                    // Abort from a failed run is never overwritten by success. A successful run also
                    // closes the modal dialog, since a non-None DialogResult ends ShowDialog.
                    if (m_frmMigration.DialogResult == DialogResult.None)
                    {
                        m_frmMigration.DialogResult = DialogResult.OK;
                    }
                }
            });

            m_frmMigration.Controls.Add(m_btnLWL);
            //---------------------------------------------------------

            //Button btn_CU--------------------------------------------
            m_btnCU = new System.Windows.Forms.Button();
            m_btnCU.Text = "Kupfer";
            m_btnCU.Width = iButtonBreite;
            m_btnCU.Height = iButtonHoehe;
            m_btnCU.Location = new System.Drawing.Point(m_btnLWL.Location.X, m_btnLWL.Location.Y + m_btnLWL.Height + iAbstandH);
            m_btnCU.Click += new System.EventHandler((sender, e) =>
            {
                if (!Migration(Netz.Kupfer))
                {
                    m_frmMigration.DialogResult = DialogResult.Abort;
                    return;
                }
                else
                {
                    if (m_frmMigration.DialogResult == DialogResult.None)
                    {
                        m_frmMigration.DialogResult = DialogResult.OK;
                    }
                }
            });

            m_frmMigration.Controls.Add(m_btnCU);
            //---------------------------------------------------------

            //Button btn_Beenden---------------------------------------
            m_btnBeenden = new System.Windows.Forms.Button();
            m_btnBeenden.Text = "Beenden";
            m_btnBeenden.Width = iButtonBreite;
            m_btnBeenden.Height = iButtonHoehe;
            // The Beenden button uses twice the gap to set it apart from the two migration
            // buttons.
            m_btnBeenden.Location = new System.Drawing.Point(m_btnCU.Location.X, m_btnCU.Location.Y + m_btnLWL.Height + 2 * iAbstandH);
            m_btnBeenden.Click += new System.EventHandler((sender, e) =>
            {
                m_frmMigration.Close();
            });

            m_frmMigration.Controls.Add(m_btnBeenden);
            //---------------------------------------------------------

            // pictureBox---------------------------------------------
            m_Logo = new PictureBox();
            m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
            m_Logo.Name = "pictureBox";
            m_Logo.Width = iButtonBreite;
            m_Logo.Height = iButtonBreite;
            // The logo's bottom edge is aligned with the group box bottom in the right column;
            // with StretchImage set last, the image is stretched to 150 by 150.
            m_Logo.Location = new System.Drawing.Point(m_gbMigration.Location.X + m_gbMigration.Width + iAbstandH, m_gbMigration.Location.Y + m_gbMigration.Height -m_Logo.Height);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;

            m_frmMigration.Controls.Add(m_Logo);
            //---------------------------------------------------------

            //Form-Größenanpassung
            m_frmMigration.ClientSize = new System.Drawing.Size(iBreite, iHoehe);

            // The minimum height adds the form's non-client height (window height minus the 500
            // client height) to the three buttons, their gaps, the square logo and the margins, so
            // the button column and logo never overlap.
            int iHoeheMin = m_frmMigration.Height - iHoehe + iRand + iButtonHoehe + iAbstandH + iButtonHoehe + 2*iAbstandH + iButtonHoehe + 2 * iAbstandH + iButtonBreite + iRand;
            int iBreiteMin = iRand + m_gbMigration.Width + iAbstandH + iButtonBreite + iRand;

            m_frmMigration.MinimumSize = new System.Drawing.Size(iBreiteMin, iHoeheMin);
            // The maximum height is derived from the maximum width: 1200 - 10 - 150 = 1040 pixels.
            m_frmMigration.MaximumSize = new System.Drawing.Size(iBreiteMax, iBreiteMax - iAbstandH - iButtonBreite);

            //Verhalten bei Formgrößenänderung
            m_gbMigration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            m_lblFortschritt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_pbFortschritt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_tbInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnLWL.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_btnCU.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_btnBeenden.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            //Form-Positionen aus Datenbank holen
            syneVo.DiensteAllgemein.FormPositionLesen(m_frmMigration, m_FormHaupt.m_DBParaKunde);

            return true;
        }

        /// <summary>
        /// Migration
        /// </summary>
        /// <param name="netz">LWL oder Kupfer</param>
        /// <returns></returns>
        private bool Migration(Netz netz)
        {
            m_Netz = netz;

            // The dash run is two characters longer for LWL than for CU so that the frame lines
            // match the length of the "CU" or "LWL" label below.
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.keine, string.Format("  ------\t--{0}--", (m_Netz == Netz.Kupfer ? "--" : "---")));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.keine, string.Format("  START:\t- {0} -", (m_Netz == Netz.Kupfer ? "CU" : "LWL")));

            System.Diagnostics.Stopwatch dauermessung = new System.Diagnostics.Stopwatch();
            dauermessung.Start();


            #region "Migration starten"
            //Tabellen löschen
            if (!TabellenLoeschen())
            {
                // Assigning Text replaces all progress output in the box, so after a failure only
                // this message remains visible; the details are in the log file.
                m_tbInfo.Text = "Fehler beim Löschen der Tabellen!";
                return false;
            }

            // Only the LWL run creates a project row; the copper run goes straight from clearing
            // the tables to migrating nodes.
            if (m_Netz == Netz.LWL)
            {
                //LWL-Projekt anlegen
                if (!LegeLWLProjektAn())
                {
                    m_tbInfo.Text = "Fehler beim Anlegen des LWL-Projektes!";
                    return false;
                }
            }

            //Knoten migrieren
            if (!MigriereKnoten())
            {
                m_tbInfo.Text = "Fehler beim Migrieren der Knoten!";
                return false;
            }

            //Kabel migrieren
            if (!MigriereKabel())
            {
                m_tbInfo.Text = "Fehler beim Migrieren der Kabel!";
                return false;
            }

            //Dienste migrieren-------------
            if (!MigriereDienste())
            {
                m_tbInfo.Text = "Fehler beim Migrieren der Dienste!";
                return false;
            }

            //Knotenstruktur migrieren------
            if (!MigriereKnotenStruktur())
            {
                m_tbInfo.Text = "Fehler beim Migrieren der Knotenbelegung!";
                return false;
            }

            // Dauermessung und Abschlusslogging
            dauermessung.Stop();
            // Elapsed milliseconds are divided by 1000 as a double to give seconds with one
            // decimal, e.g. 12345 ms is logged as "12.3 Sekunden".
            m_Log?.Eintrag(Log.Wichtigkeit.keine, string.Format("        \t  Dauer: {0:0.0} Sekunden", dauermessung.ElapsedMilliseconds / 1000d));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.keine, string.Format("  ENDE: \t- {0} -", (m_Netz == Netz.Kupfer ? "CU" : "LWL")));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.keine, string.Format("  ------\t--{0}--", (m_Netz == Netz.Kupfer ? "--" : "---")));
            #endregion

            return true;
        }

        /// <summary>
        /// Löscht alle tatsächlich vorhandenen T_{CU|LWL}_* Tabellen und T_LWL_PROJEKTE
        /// </summary>
        /// <returns>true bei No Error</returns>
        private bool TabellenLoeschen()
        {
            // Anzeige
            m_tbInfo.AppendText(string.Format("Lösche Tabellen..."));

            if (m_SQLsLoeschen == null)
            {
                m_SQLsLoeschen = new List<string>();
            }
            else
            {
                m_SQLsLoeschen.Clear();
            }

            // T_{CU|LWL}_*
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_RANGIER_STECKPLATZ_VERB", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_RANGIER_STECKPLAETZE", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_RANGIER_FELDER", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_KABEL_FASERN", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            // The target tables are emptied child-first (slot links, slots, fields, fibres,
            // service tracing, sub-services, service fibres, services, cables, nodes) so that rows
            // referencing another table are removed before the rows they point to; reordering
            // these statements can make a DELETE fail on a foreign key.
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_DIENSTE_VERFOLGEN", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_DIENSTE_UNTERGEORDNET", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_DIENSTE_FASERN", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_DIENSTE", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_KABEL", m_Netz == Netz.Kupfer ? "CU" : "LWL"));
            m_SQLsLoeschen.Add(string.Format("DELETE FROM T_{0}_KNOTEN", m_Netz == Netz.Kupfer ? "CU" : "LWL"));

            // T_LWL_PROJEKTE
            if (m_Netz == Netz.LWL)
            {
                // The project table exists only for the fibre-optic mode, so it is cleared only
                // there; it is emptied last, after every LWL table that could still refer to a
                // project.
                m_SQLsLoeschen.Add(string.Format("DELETE FROM T_LWL_PROJEKTE"));
            }

            //Ausführen
            if (!SQLsAusfuehren(m_SQLsLoeschen))
            {
                return false;
            }

            m_tbInfo.AppendText(string.Format("beendet!" + Environment.NewLine));

            return true;
        }

        /// <summary>
        /// Legt ein neues LWL-Projekt auf der Quell-Datenbank an
        /// </summary>
        /// <returns>true bei No Error</returns>
        private bool LegeLWLProjektAn()
        {
            // The project row is inserted right after the tables are cleared and before any node
            // is migrated, so later LWL inserts can refer to m_LWLProjektId; the GUID is formatted
            // without braces or dashes and upper-cased, giving 32 hex characters.
            return SQLAusfuehren(string.Format("INSERT INTO T_LWL_PROJEKTE (ID_GUID,NAME) VALUES('{0}','{1}')", m_LWLProjektId, m_LWLProjektName));
        }

    }
}
