using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Hauptteil der LWL-Infrastruktur-Einrichtung: Felder, Konstruktor, Einstieg aus den
    /// Sonderfunktionen, Dialog und die Abfolge der Einrichtungsschritte.
    /// </summary>
    public partial class LWLInfrastrukturEinrichten
    {
        private FormHaupt m_FormHaupt;
        private Log m_Log;
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;

        private SYVELIO.DBFactory m_DB;
        private string m_Datenquelle;
        private List<string> m_SQLs;

        private string m_DBBenutzer;
        private string m_DBBenutzerStrom;
        private string m_DBBenutzerFachschalenPara;
        private string m_DBTabellenPraefix;

        private Form m_FormLWLInfrastrukturEinrichten;
        private TextBox m_tbDBBenutzer;
        private TextBox m_tbDBBenutzerStrom;
        private TextBox m_tbDBBenutzerFachschalenPara;
        private TextBox m_tbHauptprojekt;
        private TextBox m_tbTabellenpraefix;
        private TextBox m_tbUDVTabellenpraefix;
        private TextBox m_tbStrukturCode;
        private Dictionary<string, CheckBox> m_Schritte = new Dictionary<string, CheckBox>();

        /// <summary>
        /// Ohne das Recht m_fgSYVELIO wird gemeldet und das Log bleibt null; die Einrichtung läuft ohne Log,
        /// jeder Log-Aufruf prüft das.
        /// </summary>
        public LWLInfrastrukturEinrichten(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            if (!m_FormHaupt.m_fgSYVELIO)
            {
                MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
                return;
            }
            m_Log = new Log(Path.Combine(Path.GetTempPath(), string.Format("LWLInfrastrukturEinrichten_{0:yyyy-MM-dd_HH-mm-ss}.log", DateTime.Now)), Log.Stufe.Normal);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
        }

        /// <summary>
        /// Einstieg: genau eine Datenquelle im Grid, deren DB-Benutzer, Verbindung, dann der Dialog;
        /// die Einrichtung selbst läuft mit OK.
        /// </summary>
        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            m_Datenquelle = InfrastrukturEinrichtenHelfer.GewaehlteDatenquelle(m_FormHaupt);
            if (m_Datenquelle == null)
                return false;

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
            if (!FormLWLInfrastrukturAufbauen())
            {
                MeldungsFenster.Zeigen("Die Form konnte nicht aufgebaut werden!");
                return false;
            }
            return true;
        }

        private static readonly string[] SchrittNamen =
        {
            "ORACLE Tabellen anlegen", "ORACLE Funktionen anlegen", "Hauptprojekt anlegen", "Auswahlfelder anlegen", "Farbcodes anlegen",
            "Reihenfolgen anlegen", "UDV Tabellen anlegen", "UDV Felder anlegen", "UDV Hierarchien anlegen", "UDV Prüfungen anlegen",
            "UDV Sonderfunktionen anlegen", "UDV Untertabellen-Referenzen anlegen", "UDV Struktur anlegen", "Allgemeine Parameter anlegen",
            "Druck Parameter anlegen"
        };

        private TextBox Eingabe(Control Gruppe, ref int y, string Beschriftung, string Wert, bool fgNurLesen)
        {
            Gruppe.Controls.Add(new Label { Text = Beschriftung, Location = new Point(15, y + 3), AutoSize = true });
            TextBox tb = new TextBox { Text = Wert, Location = new Point(200, y), Width = 180, ReadOnly = fgNurLesen };
            Gruppe.Controls.Add(tb);
            y += 30;
            return tb;
        }

        private bool FormLWLInfrastrukturAufbauen()
        {
            try
            {
                m_FormLWLInfrastrukturEinrichten = new Form();
                m_FormLWLInfrastrukturEinrichten.Name = "FormLWLInfrastrukturEinrichten";
                m_FormLWLInfrastrukturEinrichten.Text = "LWL Infrastruktur einrichten";
                m_FormLWLInfrastrukturEinrichten.MaximizeBox = false;
                m_FormLWLInfrastrukturEinrichten.MinimizeBox = false;
                m_FormLWLInfrastrukturEinrichten.FormBorderStyle = FormBorderStyle.FixedDialog;
                m_FormLWLInfrastrukturEinrichten.ClientSize = new Size(560, 40 + 250 + 30 + SchrittNamen.Length * 26 + 20);

                GroupBox Parameter = new GroupBox { Text = "Parameter", Location = new Point(20, 20), Size = new Size(400, 250) };
                int y = 25;
                m_tbDBBenutzer = Eingabe(Parameter, ref y, "Oracle DB Benutzer*:", m_DBBenutzer, true);
                m_tbDBBenutzerStrom = Eingabe(Parameter, ref y, "Oracle DB Strom Benutzer*:", m_DBBenutzer.Replace("SACHINFO", "STROM"), false);
                m_tbDBBenutzerFachschalenPara = Eingabe(Parameter, ref y, "Oracle DB FS Para Benutzer*:", m_DBBenutzer.Replace("SACHINFO", "FACHSCHALEN_PARA"), false);
                m_tbHauptprojekt = Eingabe(Parameter, ref y, "Hauptprojekt*:", "", false);
                m_tbTabellenpraefix = Eingabe(Parameter, ref y, "Oracle Tabellen Präfix:", "_LWL_", false);
                m_tbUDVTabellenpraefix = Eingabe(Parameter, ref y, "UDV Tabellen Präfix:", "Telekomm > LWL > ", false);
                m_tbStrukturCode = Eingabe(Parameter, ref y, "Strukturcode:", "", false);
                m_FormLWLInfrastrukturEinrichten.Controls.Add(Parameter);

                GroupBox Einrichtung = new GroupBox { Text = "LWL Infrastruktur Einrichtung", Location = new Point(20, 290), Size = new Size(400, 30 + SchrittNamen.Length * 26) };
                m_Schritte.Clear();
                for (int i = 0; i < SchrittNamen.Length; i++)
                {
                    CheckBox cb = new CheckBox { Text = SchrittNamen[i], Checked = true, Location = new Point(15, 22 + i * 26), Width = 370 };
                    Einrichtung.Controls.Add(cb);
                    m_Schritte[SchrittNamen[i]] = cb;
                }
                m_FormLWLInfrastrukturEinrichten.Controls.Add(Einrichtung);

                Button OK = new Button { Text = "OK", Location = new Point(430, 25), Size = new Size(110, 30) };
                OK.Click += new EventHandler(btnOK_Click);
                Button Abbrechen = new Button { Text = "Abbrechen", Location = new Point(430, 65), Size = new Size(110, 30) };
                Abbrechen.Click += new EventHandler(btnAbbrechen_Click);
                m_FormLWLInfrastrukturEinrichten.Controls.Add(OK);
                m_FormLWLInfrastrukturEinrichten.Controls.Add(Abbrechen);
                m_FormLWLInfrastrukturEinrichten.FormClosing += new FormClosingEventHandler(FormLWLInfrastrukturEinrichten_Close);

                DiensteAllgemein.FormPositionLesen(m_FormLWLInfrastrukturEinrichten, m_FormHaupt.m_DBParaKunde);
                m_FormLWLInfrastrukturEinrichten.Show();
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Führt die angehakten Schritte in fester Reihenfolge aus und bricht beim ersten Fehler ab.
        /// </summary>
        private bool LWLEinrichten()
        {
            List<KeyValuePair<string, Func<bool>>> Ablauf = new List<KeyValuePair<string, Func<bool>>>
            {
                new KeyValuePair<string, Func<bool>>("ORACLE Tabellen anlegen", LegeORATabellenAn),
                new KeyValuePair<string, Func<bool>>("ORACLE Funktionen anlegen", LegeORAFunktionenAn),
                new KeyValuePair<string, Func<bool>>("Hauptprojekt anlegen", LegeHauptprojektAn),
                new KeyValuePair<string, Func<bool>>("Auswahlfelder anlegen", LegeAuswahlfelderAn),
                new KeyValuePair<string, Func<bool>>("Farbcodes anlegen", LegeFarbcodeAn),
                new KeyValuePair<string, Func<bool>>("Reihenfolgen anlegen", LegeReihenfolgeAn),
                new KeyValuePair<string, Func<bool>>("UDV Tabellen anlegen", LegeUDVTabellenAn),
                new KeyValuePair<string, Func<bool>>("UDV Felder anlegen", LegeUDVFelderAn),
                new KeyValuePair<string, Func<bool>>("UDV Hierarchien anlegen", LegeUDVHierarchienAn),
                new KeyValuePair<string, Func<bool>>("UDV Prüfungen anlegen", LegeUDVPruefungenAn),
                new KeyValuePair<string, Func<bool>>("UDV Sonderfunktionen anlegen", LegeUDVSonderfunktionenAn),
                new KeyValuePair<string, Func<bool>>("UDV Untertabellen-Referenzen anlegen", () =>
                {
                    m_MaxIdUntertabellenReferenzen = HoleMaxIdUntertabellenReferenzen();
                    if (m_MaxIdUntertabellenReferenzen == int.MinValue) m_MaxIdUntertabellenReferenzen = 0;
                    return LegeUDVUntertabellenReferenzenAn();
                }),
                new KeyValuePair<string, Func<bool>>("UDV Struktur anlegen", () => string.IsNullOrWhiteSpace(m_StrukturCode) || LegeUDVStrukturAn()),
                new KeyValuePair<string, Func<bool>>("Allgemeine Parameter anlegen", LegeUDVAllgemeineParameterAn),
                new KeyValuePair<string, Func<bool>>("Druck Parameter anlegen", LegeUDVAllgemeineParameterDruckAn),
            };

            foreach (KeyValuePair<string, Func<bool>> Schritt in Ablauf)
            {
                CheckBox cb;
                if (m_Schritte.TryGetValue(Schritt.Key, out cb) && !cb.Checked)
                    continue;
                if (!Schritt.Value())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Schritt fehlgeschlagen: {0}", Schritt.Key));
                    m_fgZeigeLog = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Die Felder der angelegten UDV-Tabellen, je Spalte ihrer Abfrage.
        /// </summary>
        private List<string> GibUDVFelder()
        {
            List<string> Ids = InfrastrukturEinrichtenHelfer.TabellenIds(GibUDVTabellenOhneMutterIdSQL());
            Ids.AddRange(InfrastrukturEinrichtenHelfer.TabellenIds(GibUDVTabellenMitMutterId()));
            return InfrastrukturEinrichtenHelfer.GibUDVFelder(m_FormHaupt, m_DB, Ids, m_Log);
        }

        /// <summary>
        /// Untertabellen der LWL-Konfiguration: die Einrichtung enthält keine; es wird nichts angelegt.
        /// </summary>
        private List<string> GibUDVTabellenMitMutterId()
        {
            return new List<string>();
        }

        /// <summary>
        /// Auswahlhierarchien: die LWL-Konfiguration enthält keine; es wird nichts angelegt.
        /// </summary>
        private List<string> GibUDVHierarchien()
        {
            return new List<string>();
        }

        /// <summary>
        /// Prüfungen: die LWL-Konfiguration enthält keine; es wird nichts angelegt.
        /// </summary>
        private List<string> GibUDVPruefungen()
        {
            return new List<string>();
        }

        private List<string> GibVwgReihenfolge()
        {
            return InfrastrukturEinrichtenHelfer.GibVwgReihenfolge(m_DBBenutzer, m_DBTabellenPraefix);
        }
    }
}
