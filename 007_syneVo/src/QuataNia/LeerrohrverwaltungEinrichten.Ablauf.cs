/*
 * Sets up the Leerrohrverwaltung for one chosen data source. The constructor checks a permission
 * and opens a log file in the temp folder. Ausfuehren then checks write mode, the data source, the
 * DB user and the connection, and asks for parameters in a dialog. The entered users, prefixes and
 * structure code are kept in fields for the later steps. LeerrohrverwaltungEinrichtenAusfuehren
 * runs the UDV steps in a fixed order, each through UDVSchritt, which hands its statement list
 * over in the shared m_SQLs. Beenden runs after the dialog whether it was cancelled or the run
 * finished, and opens the log in Notepad when the run failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Hauptteil der Einrichtung der Leerrohrverwaltung: Felder, Konstruktor, Einstieg aus den
    /// Sonderfunktionen, Parameter-Dialog und die Abfolge der UDV-Einrichtungsschritte.
    /// </summary>
    public partial class LeerrohrverwaltungEinrichten
    {
        /// <summary>
        /// Set only by ParameterAbfragen, trimmed; the dialog offers "_LWL_" as the default.
        /// </summary>
        private string m_DBTabellenPraefix;
        private string m_DBBenutzerStrom;
        private string m_DBBenutzerFachschalenPara;
        /// <summary>
        /// Set only when the run fails; Beenden then opens the closed log file in Notepad.
        /// </summary>
        private bool m_fgZeigeLog;

        /// <summary>
        /// Ohne das Recht m_fgSYVELIO wird gemeldet und das Log bleibt null; die Einrichtung läuft ohne Log,
        /// jeder Log-Aufruf prüft das.
        /// </summary>
        public LeerrohrverwaltungEinrichten(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            if (!m_FormHaupt.m_fgSYVELIO)
            {
                MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
                return;
            }
            // The file name carries the start time down to the second, so each run writes its own
            // file in the temp folder.
            m_Log = new Log(Path.Combine(Path.GetTempPath(), string.Format("LeerrohrverwaltungEinrichten_{0:yyyy-MM-dd_HH-mm-ss}.log", DateTime.Now)), Log.Stufe.Normal);
        }

        /// <summary>
        /// Einstieg: genau eine Datenquelle im Grid, deren DB-Benutzer und Verbindung, dann der
        /// Parameter-Dialog und die Einrichtung.
        /// </summary>
        public bool Ausfuehren()
        {
            // This refusal returns true, while the refusals below return false.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            // null when no single data source is chosen; Ausfuehren then returns false without a
            // message of its own.
            m_Datenquelle = InfrastrukturEinrichtenHelfer.GewaehlteDatenquelle(m_FormHaupt);
            if (m_Datenquelle == null)
                return false;

            // Must run before ParameterAbfragen, because the dialog derives its default users from
            // m_DBBenutzer.
            if (!HoleDBBenutzer())
            {
                MeldungsFenster.Zeigen("Der DB Benutzer konnte nicht ermittelt werden!");
                return false;
            }
            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!\r\nDatenquelle: {0}", m_Datenquelle));
                return false;
            }

            // Cancelling the dialog still calls Beenden, so the connection opened just above is
            // closed.
            if (!ParameterAbfragen())
            {
                Beenden();
                return false;
            }

            bool fgOk;
            // The wait cursor covers only the run; it is restored before Beenden and the final
            // message.
            using (new WarteMausZeiger(m_FormHaupt))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Information, "--- Beginne Einrichtung der Leerrohrverwaltung ---");
                fgOk = LeerrohrverwaltungEinrichtenAusfuehren();
                if (!fgOk)
                    m_fgZeigeLog = true;
            }
            // Beenden runs before the message box, so the log is already closed, and shown on
            // failure, when the result appears.
            Beenden();
            MeldungsFenster.Zeigen(fgOk ? "Die Leerrohrverwaltung wurde eingerichtet." : "Beim Einrichten der Leerrohrverwaltung ist ein Fehler aufgetreten!");
            return fgOk;
        }

        /// <summary>
        /// Fragt DB-Benutzer (Strom, Fachschalen-Parameter), Tabellenpräfixe und Strukturcode ab.
        /// </summary>
        private bool ParameterAbfragen()
        {
            string[] Beschriftungen = { "Oracle DB Strom Benutzer*:", "Oracle DB FS Para Benutzer*:", "Oracle Tabellen Präfix:", "UDV Tabellen Präfix:", "Strukturcode:" };
            // Defaults replace SACHINFO in the DB user, e.g. "X_SACHINFO" gives "X_STROM" and
            // "X_FACHSCHALEN_PARA"; a user without SACHINFO is offered unchanged for both.
            string[] Werte = { m_DBBenutzer.Replace("SACHINFO", "STROM"), m_DBBenutzer.Replace("SACHINFO", "FACHSCHALEN_PARA"), "_LWL_", "Telekomm > ", "" };
            TextBox[] Felder = new TextBox[Werte.Length];

            using (Form frm = new Form())
            {
                frm.Text = "Leerrohrverwaltung einrichten (" + m_DBBenutzer + ")";
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                // The height grows 30 px per field: five fields give 60 + 5·30 = 210, and the
                // buttons sit at y = 170.
                frm.ClientSize = new Size(420, 60 + Werte.Length * 30);
                for (int i = 0; i < Werte.Length; i++)
                {
                    frm.Controls.Add(new Label { Text = Beschriftungen[i], Location = new Point(10, 13 + i * 30), AutoSize = true });
                    Felder[i] = new TextBox { Text = Werte[i], Location = new Point(200, 10 + i * 30), Width = 210 };
                    frm.Controls.Add(Felder[i]);
                }
                Button OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 20 + Werte.Length * 30) };
                Button Abbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(335, 20 + Werte.Length * 30) };
                frm.Controls.Add(OK);
                frm.Controls.Add(Abbrechen);
                frm.AcceptButton = OK;
                frm.CancelButton = Abbrechen;

                // Shows the same dialog again, keeping the typed text, until both starred fields
                // hold text; cancel returns false and leaves all fields as they were.
                while (true)
                {
                    if (frm.ShowDialog(m_FormHaupt) != DialogResult.OK)
                        return false;
                    if (!string.IsNullOrWhiteSpace(Felder[0].Text) && !string.IsNullOrWhiteSpace(Felder[1].Text))
                        break;
                    MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
                }
            }

            m_DBBenutzerStrom = Felder[0].Text.Trim();
            m_DBBenutzerFachschalenPara = Felder[1].Text.Trim();
            m_DBTabellenPraefix = Felder[2].Text.Trim();
            // Not trimmed, so a prefix such as the default "Telekomm > " keeps its trailing space.
            m_UDVTabellenPraefix = Felder[3].Text;
            m_StrukturCode = Felder[4].Text.Trim();
            return true;
        }

        /// <summary>
        /// Ein UDV-Schritt: Anweisungen nach m_SQLs, auf der Parameter-Datenbank ausführen, protokollieren (mit Log).
        /// </summary>
        private bool UDVSchritt(string Bezeichnung, List<string> SQLs)
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("- {0} anlegen -", Bezeichnung));
            // UDVSQLsAusfuehren reads its statements from m_SQLs, so the field must be set before
            // the call.
            m_SQLs = SQLs;
            if (!UDVSQLsAusfuehren())
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "Fehler beim Ausführen der SQLs!");
                return false;
            }
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("- {0} erfolgreich angelegt.", Bezeichnung));
            return true;
        }

        /// <summary>
        /// Tabellen ohne, dann mit Mutter-Id, Sonderfunktionen, Untertabellen-Referenzen und (mit
        /// Strukturcode) die Struktur; Abbruch beim ersten Fehler.
        /// </summary>
        private bool LeerrohrverwaltungEinrichtenAusfuehren()
        {
            // Each step runs only when every earlier one returned true; the first failure ends the
            // run with false.
            if (!UDVSchritt("UDV-Tabellen (ohne Mutter-Id)", GibUDVTabellenOhneMutterIdSQL()))
                return false;
            if (!UDVSchritt("UDV-Tabellen (mit Mutter-Id)", GibUDVTabellenMitMutterId()))
                return false;
            if (!UDVSchritt("UDV-Sonderfunktionen", GibUDVSonderfunktionen()))
                return false;

            // int.MinValue from the lookup is replaced by 0 before the sub-table references are
            // created.
            m_MaxIdUntertabellenReferenzen = HoleMaxIdUntertabellenReferenzen();
            if (m_MaxIdUntertabellenReferenzen == int.MinValue)
                m_MaxIdUntertabellenReferenzen = 0;
            if (!LegeUDVUntertabellenReferenzenAn())
                return false;

            // A blank structure code skips this step, and the run still counts as successful.
            if (!string.IsNullOrWhiteSpace(m_StrukturCode) && !LegeUDVStrukturAn())
                return false;
            return true;
        }

        /// <summary>
        /// Closes the database and writes the closing log line; setting m_DB to null keeps a second
        /// call from closing it again.
        /// </summary>
        private void Beenden()
        {
            if (m_DB != null)
            {
                m_DB.Schliessen();
                m_DB = null;
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, "--- Ende Einrichtung der Leerrohrverwaltung ---");
                m_Log.Schliessen();
                if (m_fgZeigeLog)
                    Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
        }
    }
}
