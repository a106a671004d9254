/*
 * Sets up the fiber-optic (LWL) infrastructure on one data source chosen in the main window's
 * grid. The constructor checks the user's right and opens a log file. Ausfuehren resolves the data
 * source, its DB user and a connection, then shows a non-modal dialog with parameter boxes and one
 * checkbox per step. LWLEinrichten runs the checked steps in a fixed order and stops at the first
 * failure. GibUDVTabellenMitMutterId uses UDVTabelle to build the T_Sachdaten_Tabellen entries.
 * GibUDVFelder derives the field entries from the Ids parsed out of those same statements.
 */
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
        /// <summary>
        /// Supplies the grid, the parameter database m_DBPara, the write mode and the m_fgSYVELIO
        /// right.
        /// </summary>
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Stays null when the constructor stops for lack of the right, so every log call below
        /// checks for null first.
        /// </summary>
        private Log m_Log;
        /// <summary>
        /// Set to true in LWLEinrichten when a step fails; both log flags start false in the
        /// constructor.
        /// </summary>
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Connection to the chosen data source; GibUDVFelder runs the stored table queries on it
        /// in schema-only mode to read their columns.
        /// </summary>
        private SYVELIO.DBFactory m_DB;
        private string m_Datenquelle;
        /// <summary>
        /// Holds the statement list of the step that is currently running.
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// Filled by HoleDBBenutzer; the dialog derives the Strom and FS Para user defaults from
        /// it, and UDVTabelle writes it with ".NET" as the Datenquelle value.
        /// </summary>
        private string m_DBBenutzer;
        private string m_DBBenutzerStrom;
        private string m_DBBenutzerFachschalenPara;
        /// <summary>
        /// Prepended with "T" to form Oracle table names, e.g. the default "_LWL_" gives
        /// T_LWL_KABEL and T_LWL_VWG_REIHENFOLGE.
        /// </summary>
        private string m_DBTabellenPraefix;

        private Form m_FormLWLInfrastrukturEinrichten;
        private TextBox m_tbDBBenutzer;
        private TextBox m_tbDBBenutzerStrom;
        private TextBox m_tbDBBenutzerFachschalenPara;
        private TextBox m_tbHauptprojekt;
        private TextBox m_tbTabellenpraefix;
        private TextBox m_tbUDVTabellenpraefix;
        private TextBox m_tbStrukturCode;
        /// <summary>
        /// Maps each step caption to its checkbox; LWLEinrichten looks steps up by these exact
        /// strings, so a caption and its Ablauf key must stay identical.
        /// </summary>
        private Dictionary<string, CheckBox> m_Schritte = new Dictionary<string, CheckBox>();

        /// <summary>
        /// Ohne das Recht m_fgSYVELIO wird gemeldet und das Log bleibt null; die Einrichtung läuft ohne Log,
        /// jeder Log-Aufruf prüft das.
        /// </summary>
        public LWLInfrastrukturEinrichten(FormHaupt FormHauptEin)
        {
            // Stored before the right is checked, so the main window reference is set even when
            // the log is not.
            m_FormHaupt = FormHauptEin;
            if (!m_FormHaupt.m_fgSYVELIO)
            {
                MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
                // Leaves m_Log null; the object stays usable, and later runs simply write no log.
                return;
            }
            // The name carries the start time to the second, so each run under the temp folder
            // gets its own file.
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
            // Returns true here, unlike the failures below, after telling the user that only write
            // mode is allowed.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            // Null means the helper already reported a wrong row count, or the grid has no "Name"
            // column.
            m_Datenquelle = InfrastrukturEinrichtenHelfer.GewaehlteDatenquelle(m_FormHaupt);
            if (m_Datenquelle == null)
                return false;

            // Must run before the dialog is built, because the dialog's default values are derived
            // from m_DBBenutzer.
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
            // The form is shown with Show, not ShowDialog, so Ausfuehren returns at once; the
            // setup itself starts from the OK button's handler.
            if (!FormLWLInfrastrukturAufbauen())
            {
                MeldungsFenster.Zeigen("Die Form konnte nicht aufgebaut werden!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checkbox captions in display order; each one must also appear as a key in
        /// LWLEinrichten's Ablauf.
        /// </summary>
        private static readonly string[] SchrittNamen =
        {
            "ORACLE Tabellen anlegen", "ORACLE Funktionen anlegen", "Hauptprojekt anlegen", "Auswahlfelder anlegen", "Farbcodes anlegen",
            "Reihenfolgen anlegen", "UDV Tabellen anlegen", "UDV Felder anlegen", "UDV Hierarchien anlegen", "UDV Prüfungen anlegen",
            "UDV Sonderfunktionen anlegen", "UDV Untertabellen-Referenzen anlegen", "UDV Struktur anlegen", "Allgemeine Parameter anlegen",
            "Druck Parameter anlegen"
        };

        /// <summary>
        /// Adds a label at x 15 and a text box at x 200 on row y, then advances y by 30; through
        /// ref y, successive calls stack their rows.
        /// </summary>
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
                // Height is the top margin, the parameter group (250), a gap, 26 per step and a
                // bottom margin; with 15 steps: 40 + 250 + 30 + 390 + 20 = 730.
                m_FormLWLInfrastrukturEinrichten.ClientSize = new Size(560, 40 + 250 + 30 + SchrittNamen.Length * 26 + 20);

                GroupBox Parameter = new GroupBox { Text = "Parameter", Location = new Point(20, 20), Size = new Size(400, 250) };
                int y = 25;
                // Read-only, because the user comes from T_Daten_Quellen for the chosen data
                // source.
                m_tbDBBenutzer = Eingabe(Parameter, ref y, "Oracle DB Benutzer*:", m_DBBenutzer, true);
                // Default comes from a case-sensitive replace; a user name without "SACHINFO" is
                // offered unchanged, so the user must edit it.
                m_tbDBBenutzerStrom = Eingabe(Parameter, ref y, "Oracle DB Strom Benutzer*:", m_DBBenutzer.Replace("SACHINFO", "STROM"), false);
                m_tbDBBenutzerFachschalenPara = Eingabe(Parameter, ref y, "Oracle DB FS Para Benutzer*:", m_DBBenutzer.Replace("SACHINFO", "FACHSCHALEN_PARA"), false);
                m_tbHauptprojekt = Eingabe(Parameter, ref y, "Hauptprojekt*:", "", false);
                // The default "_LWL_" becomes the Oracle table prefix; UDVTabelle cuts the UDV
                // prefix off the front of each Id to form its title.
                m_tbTabellenpraefix = Eingabe(Parameter, ref y, "Oracle Tabellen Präfix:", "_LWL_", false);
                m_tbUDVTabellenpraefix = Eingabe(Parameter, ref y, "UDV Tabellen Präfix:", "Telekomm > LWL > ", false);
                m_tbStrukturCode = Eingabe(Parameter, ref y, "Strukturcode:", "", false);
                m_FormLWLInfrastrukturEinrichten.Controls.Add(Parameter);

                // Placed below the parameter group (20 + 250 + 20 = 290); its height of 30 + 15 ×
                // 26 = 420 fits every checkbox row.
                GroupBox Einrichtung = new GroupBox { Text = "LWL Infrastruktur Einrichtung", Location = new Point(20, 290), Size = new Size(400, 30 + SchrittNamen.Length * 26) };
                // Building the form again replaces the old checkboxes instead of keeping
                // references to controls from an earlier form.
                m_Schritte.Clear();
                for (int i = 0; i < SchrittNamen.Length; i++)
                {
                    // Every step starts checked; rows are placed 26 apart from y 22.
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
                // Any exception while building or showing the form is logged, when a log exists,
                // and turned into false, so Ausfuehren shows its own message.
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
            // This list, not the checkbox order, fixes the run order; UDV fields must follow UDV
            // tables, because GibUDVFelder reads the stored SQL back from T_Sachdaten_Tabellen.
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
                    // A result of int.MinValue is turned into 0 before the references are created.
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
                // An unchecked step is skipped; a key missing from m_Schritte is not skipped and
                // always runs.
                if (m_Schritte.TryGetValue(Schritt.Key, out cb) && !cb.Checked)
                    continue;
                // Stops at the first step that returns false; steps that already ran are not
                // undone here.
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
        /// Die Felder der angelegten UDV-Tabellen, je Spalte ihrer Abfrage. In den Steckplätzen tragen Nummer und
        /// Anzahl der Verbindungen die Überschriften, unter denen die Steckplatz-Funktionen (TKNetz) sie suchen.
        /// </summary>
        private List<string> GibUDVFelder()
        {
            // Parses the Ids from the same generator methods as the table step, so they match what
            // was inserted only if prefix, main project and code are unchanged since then.
            List<string> Ids = InfrastrukturEinrichtenHelfer.TabellenIds(GibUDVTabellenOhneMutterIdSQL());
            Ids.AddRange(InfrastrukturEinrichtenHelfer.TabellenIds(GibUDVTabellenMitMutterId()));
            // Only tables whose Id ends in "> Steckplätze" get the two fixed headings; null hands
            // the field back to the helper's default heading, e.g. ANZ_FASERN becomes "Anz
            // fasern".
            return InfrastrukturEinrichtenHelfer.GibUDVFelder(m_FormHaupt, m_DB, Ids, m_Log, (TabId, Feld) =>
                !TabId.EndsWith("> Steckplätze") ? null : Feld == "NUMMER" ? "Steckplatz: Nummer" : Feld == "VERB_ANZAHL" ? "Verbindung: Anzahl" : null);
        }

        /// <summary>
        /// Die Tabellen, auf die Sonderfunktionen, Untertabellen-Referenzen und Struktur zeigen und die die
        /// LWL-Funktionen (TKNetz, Dialoge) öffnen: Dienste, Kabel und Knoten je Projekt (unter den Projekten) und
        /// des Hauptprojekts (ohne Mutter, im Tabellenbaum); darunter Fasern, untergeordnete Dienste, die
        /// Rangiereinheiten je Typ (Schlüssel aus "Rangierfeld > Typ") und ihre Steckplätze. Ein neuer Datensatz
        /// bekommt Id und nächste Nummer aus SQL_Neu; Dienste, Kabel und Rangiereinheiten legen danach ihre
        /// Fasern bzw. Steckplätze bis zur eingetragenen Anzahl an.
        /// </summary>
        private List<string> GibUDVTabellenMitMutterId()
        {
            // P is the UDV Id prefix and T the Oracle table name prefix; both are used throughout
            // the statements below.
            string P = m_UDVTabellenPraefix;
            string T = "T" + m_DBTabellenPraefix;
            // Subquery for the main project's ID_GUID looked up by name; doubling the quotes keeps
            // a name such as Nord'Ost inside the SQL literal.
            string Projekt = string.Format("(SELECT ID_GUID FROM {0}PROJEKTE WHERE NAME = '{1}')", T, (m_Hauptprojekt ?? "").Replace("'", "''"));
            // {0} adds extra columns and {1} completes the table name and an optional WHERE; the
            // number is max + 1, or 1 for no rows, e.g. max 7 gives 8.
            string Neu = "SELECT RAWTOHEX(SYS_GUID()) AS ID_GUID, COALESCE(MAX(NUMMER) + 1, 1) AS NUMMER{0} FROM " + T + "{1}";
            // {0} child table, {1} parent id column, {2} count column, {3} parent table: inserts
            // one child per NUMMERN value up to the parent's count, e.g. count 12 gives children 1
            // to 12; VWG_REIHENFOLGE holds only 702 numbers.
            string Anlegen = "INSERT INTO " + T + "{0} (ID_GUID, NUMMER, {1}) SELECT RAWTOHEX(SYS_GUID()), NUMMERN, '^Id' FROM " + T + "VWG_REIHENFOLGE " +
                             "WHERE NUMMERN <= (SELECT {2} FROM " + T + "{3} WHERE ID_GUID = '^Id')";
            List<string> SQLs = new List<string>();

            string Dienste = @"SELECT
  d.NUMMER, d.NAME, d.ANZAHL_FASERN, d.SERVICENUMMER, d.BETREIBER, d.NUMMER_BETREIBER, d.VERTRAG_BEGINN, d.VERTRAG_ENDE, d.BEMERKUNGEN,
  d.ID_DIENST, d.ID_PROJEKT, d.ID_GUID
FROM
  " + T + @"DIENSTE d
WHERE
  {0}
ORDER BY
  d.NUMMER";
            string Kabel = @"SELECT
  k.NUMMER, kv.NUMMER || ' - ' || kv.NAME AS KNOTEN_VON, kn.NUMMER || ' - ' || kn.NAME AS KNOTEN_NACH, k.TYP, k.ANZ_FASERN, k.LAENGE,
  k.FARBCODE, k.ROHR_BEZ, k.HERSTELLER, k.EIGENTUEMER, k.BEMERKUNGEN,
  k.ID_KNOTEN_VON, k.ID_KNOTEN_NACH, k.ID_PROJEKT, k.ID_GUID
FROM
  " + T + @"KABEL k
  LEFT JOIN " + T + @"KNOTEN kv ON kv.ID_GUID = k.ID_KNOTEN_VON
  LEFT JOIN " + T + @"KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
WHERE
  {0}
ORDER BY
  k.NUMMER";
            string Knoten = @"SELECT
  k.NUMMER, k.NAME, k.TYP, t.WERT AS TYP_NAME, k.GEMEINDE, k.ORTSTEIL, k.STRASSE, k.HAUSNUMMER, k.FLURSTUECKSNR, k.LAGEINFO,
  k.HERSTELLER, k.MODELL, k.ABMESSUNGEN, k.EIGENTUEMER, k.BEMERKUNGEN,
  (SELECT COUNT(*) FROM " + T + @"RANGIER_FELDER rf WHERE rf.ID_KNOTEN = k.ID_GUID) AS ANZ_RANGIEREINHEITEN,
  k.ID_PROJEKT, k.ID_GUID
FROM
  " + T + @"KNOTEN k
  LEFT JOIN " + T + @"AUSWAHLFELDER t ON t.THEMA = 'Knoten > Typ' AND t.SCHLUESSEL = k.TYP
WHERE
  {0}
ORDER BY
  k.NUMMER";
            // Per entry: Id suffix, singular, plural, Oracle table, query template, alias, extra
            // SQL_Neu columns (count default 1), and the follow-up insert (null for Knoten, which
            // creates no children).
            string[][] Objekte =
            {
                new[] { "Dienste", "LWL-Dienst", "LWL-Dienste", "DIENSTE", Dienste, "d", ", 1 AS ANZAHL_FASERN", string.Format(Anlegen, "DIENSTE_FASERN", "ID_DIENST", "ANZAHL_FASERN", "DIENSTE") },
                new[] { "Kabel", "LWL-Kabel", "LWL-Kabel", "KABEL", Kabel, "k", ", 1 AS ANZ_FASERN", string.Format(Anlegen, "KABEL_FASERN", "ID_KABEL", "ANZ_FASERN", "KABEL") },
                new[] { "Knoten", "LWL-Knoten", "LWL-Knoten", "KNOTEN", Knoten, "k", "", null },
            };
            foreach (string[] o in Objekte)
            {
                // je Projekt unter den Projekten; das Hauptprojekt als eigene Tabelle im Tabellenbaum
                SQLs.Add(UDVTabelle(P + o[0], o[1], o[2], T + o[3], string.Format(o[4], "1 = 1\n  ^MutterIdKlausel"), string.Format(Neu, o[6], o[3]), o[7],
                                    P + "Projekte", "ID_PROJEKT", string.Format("AND {0}.ID_PROJEKT IN ( ^MutterId )", o[5]), 0));
                // Main-project variant: fixed WHERE on the main project, no parent, and SQL_Neu
                // also returns that project's ID_PROJEKT, so new rows land in it.
                SQLs.Add(UDVTabelle(P + m_Hauptprojekt + " > " + o[0], o[1], o[2], T + o[3], string.Format(o[4], o[5] + ".ID_PROJEKT = " + Projekt),
                                    string.Format(Neu, o[6] + ", " + Projekt + " AS ID_PROJEKT", o[3]), o[7], null, null, null, 0));
            }

            // Cable fibers hang under the project-bound Kabel table; SQL_Neu numbers on from the
            // highest fiber of that one cable.
            SQLs.Add(UDVTabelle(P + "Kabel > Fasern", "Faser", "Fasern", T + "KABEL_FASERN", @"SELECT
  f.NUMMER, f.DEFEKT, f.MIETER, CASE WHEN d.NUMMER IS NOT NULL THEN d.NUMMER || ' - ' || d.NAME || ', Faser ' || df.NUMMER END AS DIENST, f.BEMERKUNGEN,
  f.ID_KABEL, f.ID_GUID
FROM
  " + T + @"KABEL_FASERN f
  LEFT JOIN " + T + @"DIENSTE_VERFOLGEN dv ON dv.ID_KABEL_FASER = f.ID_GUID
  LEFT JOIN " + T + @"DIENSTE_FASERN df ON df.ID_GUID = dv.ID_DIENST_FASER
  LEFT JOIN " + T + @"DIENSTE d ON d.ID_GUID = df.ID_DIENST
WHERE
  1 = 1
  ^MutterIdKlausel
ORDER BY
  f.NUMMER", string.Format(Neu, "", "KABEL_FASERN WHERE ID_KABEL = ^MutterId"), null, P + "Kabel", "ID_KABEL", "AND f.ID_KABEL IN ( ^MutterId )", 40));
            // Service fibers show the rack unit and slot whose left side holds them, through the
            // two left joins.
            SQLs.Add(UDVTabelle(P + "Dienste > Fasern", "Faser", "Fasern", T + "DIENSTE_FASERN", @"SELECT
  f.NUMMER, rf.NAME AS RANGIEREINHEIT, rs.NUMMER AS STECKPLATZ, f.BEMERKUNGEN,
  f.ID_DIENST, f.ID_GUID
FROM
  " + T + @"DIENSTE_FASERN f
  LEFT JOIN " + T + @"RANGIER_STECKPLAETZE rs ON rs.ID_FASER_LINKS = f.ID_GUID
  LEFT JOIN " + T + @"RANGIER_FELDER rf ON rf.ID_GUID = rs.ID_RANGIER_FELD
WHERE
  1 = 1
  ^MutterIdKlausel
ORDER BY
  f.NUMMER", string.Format(Neu, "", "DIENSTE_FASERN WHERE ID_DIENST = ^MutterId"), null, P + "Dienste", "ID_DIENST", "AND f.ID_DIENST IN ( ^MutterId )", 10));
            SQLs.Add(UDVTabelle(P + "Dienste > Untergeordnet", "Untergeordneter Dienst", "Untergeordnete Dienste", T + "DIENSTE_UNTERGEORDNET", @"SELECT
  u.NUMMER, u.NAME, CASE WHEN d.NUMMER IS NOT NULL THEN d.NUMMER || ' - ' || d.NAME END AS DIENST_UNTERGEORDNET, u.BEMERKUNGEN,
  u.ID_DIENST_UNTERGEORDNET, u.ID_DIENST, u.ID_GUID
FROM
  " + T + @"DIENSTE_UNTERGEORDNET u
  LEFT JOIN " + T + @"DIENSTE d ON d.ID_GUID = u.ID_DIENST_UNTERGEORDNET
WHERE
  1 = 1
  ^MutterIdKlausel
ORDER BY
  u.NUMMER", string.Format(Neu, "", "DIENSTE_UNTERGEORDNET WHERE ID_DIENST = ^MutterId"), null, P + "Dienste", "ID_DIENST", "AND u.ID_DIENST IN ( ^MutterId )", 90));

            // Rangiereinheiten eines Knotens je Typ, jede mit ihren Steckplätzen: links und rechts aufgelegte
            // Kabel- oder Dienstfaser bzw. Splitterausgang, eingebauter Splitter und Anzahl der Verbindungen
            string Steckplaetze = @"SELECT
  rf.NAME AS RANGIEREINHEIT, rs.NUMMER, rs.NAME,
  kl.NUMMER AS KABEL_LINKS, fl.NUMMER AS FASER_LINKS, CASE WHEN dl.NUMMER IS NOT NULL THEN dl.NUMMER || ' - ' || dl.NAME END AS DIENST_LINKS, dfl.NUMMER AS DIENSTFASER_LINKS,
  CASE WHEN sal.NUMMER IS NOT NULL THEN sl.NAME || ' - ' || sal.NUMMER END AS SPLITTERAUSGANG_LINKS, kr.NUMMER AS KABEL_RECHTS, fr.NUMMER AS FASER_RECHTS,
  rs.FASER_VERBUNDEN, rs.NR_KASSETTE, rs.NR_KASSETTE_FASER, s.NAME AS SPLITTER,
  (SELECT COUNT(*) FROM " + T + @"RANGIER_STECKPLATZ_VERB v WHERE v.ID_RANGIER_STECKPLATZ_VON = rs.ID_GUID) AS VERB_ANZAHL,
  rs.BEMERKUNGEN,
  rs.ID_FASER_LINKS, rs.ID_FASER_RECHTS, rs.ID_SPLITTER, rs.ID_RANGIER_FELD, rs.ID_GUID
FROM
  " + T + @"RANGIER_STECKPLAETZE rs
  JOIN " + T + @"RANGIER_FELDER rf ON rf.ID_GUID = rs.ID_RANGIER_FELD
  LEFT JOIN " + T + @"KABEL_FASERN fl ON fl.ID_GUID = rs.ID_FASER_LINKS
  LEFT JOIN " + T + @"KABEL kl ON kl.ID_GUID = fl.ID_KABEL
  LEFT JOIN " + T + @"DIENSTE_FASERN dfl ON dfl.ID_GUID = rs.ID_FASER_LINKS
  LEFT JOIN " + T + @"DIENSTE dl ON dl.ID_GUID = dfl.ID_DIENST
  LEFT JOIN " + T + @"SPLITTER_AUSGAENGE sal ON sal.ID_GUID = rs.ID_FASER_LINKS
  LEFT JOIN " + T + @"SPLITTER sl ON sl.ID_GUID = sal.ID_SPLITTER
  LEFT JOIN " + T + @"KABEL_FASERN fr ON fr.ID_GUID = rs.ID_FASER_RECHTS
  LEFT JOIN " + T + @"KABEL kr ON kr.ID_GUID = fr.ID_KABEL
  LEFT JOIN " + T + @"SPLITTER s ON s.ID_GUID = rs.ID_SPLITTER
WHERE
  1 = 1
  ^MutterIdKlausel
ORDER BY
  rs.NUMMER";
            // Plural, singular and the TYP key stored in RANGIER_FELDER, e.g. Patchfelder with TYP
            // '1'.
            string[][] Rangiereinheiten =
            {
                new[] { "aktive Geräte", "aktives Gerät", "4" }, new[] { "Patchfelder", "Patchfeld", "1" }, new[] { "Spleißmodule", "Spleißmodul", "2" },
                new[] { "Steckkarten", "Steckkarte", "3" }, new[] { "DSLAM", "DSLAM", "5" }, new[] { "Switch", "Switch", "6" }, new[] { "Splitter", "Splitter", "7" },
            };
            for (int i = 0; i < Rangiereinheiten.Length; i++)
            {
                string[] r = Rangiereinheiten[i];
                // One table per rack type, filtered by its TYP; sort indexes run 10 to 70 in array
                // order, and a new unit gets one slot unless the count is changed.
                SQLs.Add(UDVTabelle(P + "Knoten > " + r[0], r[1], r[0], T + "RANGIER_FELDER", @"SELECT
  rf.NAME, rf.ANZ_STECKPLAETZE, rf.STECKPLATZ_TYP, rf.HERSTELLER, rf.MODELL, rf.EINBAUORT, rf.EIGENTUEMER, rf.BEMERKUNGEN,
  rf.TYP, rf.ID_KNOTEN, rf.ID_GUID
FROM
  " + T + @"RANGIER_FELDER rf
WHERE
  rf.TYP = '" + r[2] + @"'
  ^MutterIdKlausel
ORDER BY
  rf.NAME", "SELECT RAWTOHEX(SYS_GUID()) AS ID_GUID, '" + r[2] + "' AS TYP, 1 AS ANZ_STECKPLAETZE FROM DUAL",
                    string.Format(Anlegen, "RANGIER_STECKPLAETZE", "ID_RANGIER_FELD", "ANZ_STECKPLAETZE", "RANGIER_FELDER"),
                    P + "Knoten", "ID_KNOTEN", "AND rf.ID_KNOTEN IN ( ^MutterId )", (i + 1) * 10));
                // The slot table hangs under its own rack type table; all seven reuse the same
                // Steckplaetze query.
                SQLs.Add(UDVTabelle(P + "Knoten > " + r[0] + " > Steckplätze", "Steckplatz", "Steckplätze", T + "RANGIER_STECKPLAETZE", Steckplaetze,
                    string.Format(Neu, "", "RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = ^MutterId"), null,
                    P + "Knoten > " + r[0], "ID_RANGIER_FELD", "AND rs.ID_RANGIER_FELD IN ( ^MutterId )", 10));
            }
            return SQLs;
        }

        /// <summary>
        /// Eintrag einer Tabelle in T_Sachdaten_Tabellen auf der Datenquelle des DB-Benutzers, Schlüssel ID_GUID;
        /// null bleibt NULL.
        /// </summary>
        private string UDVTabelle(string Id, string Bezeichner, string BezeichnerMz, string Tabelle, string SQL, string SQLNeu, string SQLNeuNachbereitung,
                                  string MutterId, string MutterIdFeld, string MutterIdKlausel, int SortierIndex)
        {
            // Unlike the helper's Text, null becomes an unquoted NULL here instead of an empty
            // string.
            Func<string, string> Text = s => s == null ? "NULL" : "'" + s.Replace("'", "''") + "'";
            // The title drops the UDV prefix, e.g. "Telekomm > LWL > Kabel > Fasern" becomes "LWL
            // > Kabel > Fasern"; every Id built above starts with P, which the Substring relies
            // on. Rack and subordinate tables use NAME as the label field, all others NUMMER.
            return string.Format("INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Neu`,`SQL_Neu_Nachbereitung`," +
                                 "`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`UTab_SortierIndex`) VALUES ({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},'ID_GUID',{12},{13})",
                                 Text(Id), Text("LWL > " + Id.Substring(m_UDVTabellenPraefix.Length)), Text(Bezeichner), Text(BezeichnerMz), Text(m_DBBenutzer + ".NET"), Text(Tabelle),
                                 Text(SQL), Text(SQLNeu), Text(SQLNeuNachbereitung), Text(MutterId), Text(MutterIdFeld), Text(MutterIdKlausel),
                                 Text(Tabelle.EndsWith("RANGIER_FELDER") || Tabelle.EndsWith("UNTERGEORDNET") ? "NAME" : "NUMMER"), SortierIndex);
        }

        /// <summary>
        /// Auswahlhierarchien: die LWL-Konfiguration enthält keine; es wird nichts angelegt.
        /// </summary>
        private List<string> GibUDVHierarchien()
        {
            // An empty list still lets the hierarchy step run and log zero statements.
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
            // Same 702-row table the cable setup fills: numbers 1 to 702 with letters a to z, then
            // aa to zz.
            return InfrastrukturEinrichtenHelfer.GibVwgReihenfolge(m_DBBenutzer, m_DBTabellenPraefix);
        }
    }
}
