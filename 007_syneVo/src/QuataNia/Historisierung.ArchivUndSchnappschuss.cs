/*
 * Shows the archived (deleted) records of the current table, prepares their restoration, and
 * writes snapshots of current field values into snapshot tables. HoleDatenArchiv fills m_Daten
 * with the deletion entries, and FormArchivZeigenAufbauen puts them in a grid whose button calls
 * AlleDatenDatensatzWiederherstellen for each selected row. The Gib…SQL methods only build
 * statement text; HoleAktuelleDaten must run first so that GibWiederherstellungsSQL has
 * m_Archivwerte to turn into an INSERT. Schnappschuss copies one row per record and field into the
 * snapshot table, in one transaction per table. Every statement for the history database goes
 * through HistSQL and HistText, and they share m_DBHist and m_DBMSHist, which Schnappschuss
 * reconnects for each table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;

namespace QuataNia
{
    /// <summary>
    /// Archiv (gelöschte Datensätze anzeigen und wiederherstellen) und Schnappschüsse erstellen.
    /// </summary>
    public partial class Historisierung
    {
        #region Archiv

        /// <summary>
        /// Passt die mit Backticks geschriebenen Bezeichner an das DBMS der Historisierung an.
        /// </summary>
        private string HistSQL(string SQL)
        {
            // Jet and MSAccess keep the backticks. For any other DBMS every backtick becomes a
            // double quote, so `AKTION` turns into "AKTION".
            if (m_DBMSHist != DBMS.Jet && m_DBMSHist != DBMS.MSAccess)
                return SQL.Replace("`", "\"");
            return SQL;
        }

        /// <summary>
        /// Text als SQL-Literal für die Historisierungs-Datenbank ('' bei Hochkommas, NULL wenn leer).
        /// </summary>
        private string HistText(string Wert)
        {
            // A null value is treated as empty text, so GibSQLFeldwert always receives a string.
            // Its boolean result is not checked here.
            string s = Wert ?? "";
            m_FormHaupt.GibSQLFeldwert(ref s, m_DBMSHist, "String");
            return s;
        }

        /// <summary>
        /// Holt die gelöschten (archivierten) Datensätze der aktuellen Tabelle: je Datensatz der Eintrag
        /// mit der Aktion 'Löschung' aus der Archivtabelle.
        /// </summary>
        private bool HoleDatenArchiv()
        {
            TabellenInfo TI = m_FormHaupt.m_TabellenInfo;
            // Without an archive table the query would have no FROM target, so the method stops
            // with a message and returns false.
            if (string.IsNullOrWhiteSpace(TI.Tabelle_Archivierung))
            {
                SYVELIO.MeldungsFenster.Zeigen("Für diese Tabelle ist keine Archivtabelle eingetragen!");
                return false;
            }

            // m_Daten is replaced on every call, so it only ever holds rows from this query, and
            // it stays empty if the query fails.
            m_Daten = new List<FormHaupt.DatensatzHist>();

            // Only deletion entries of this data source and table id are read, newest first by
            // date and then time. The table name is inserted as it is, while the two compared
            // values are quoted by HistText.
            string SQL = HistSQL(string.Format(@"
SELECT
  `DATENQUELLE`, `TABELLE`, `ID_UDV_TABELLE`, `ID_DATENSATZ`, `BEZEICHNER_DATENSATZ`, `DATUM`, `UHRZEIT`, `BENUTZER`, `ID_TRANSAKTION`
FROM
  {0}
WHERE
  `AKTION` = 'Löschung'
  AND `DATENQUELLE` = {1}
  AND `ID_UDV_TABELLE` = {2}
ORDER BY
  `DATUM` DESC, `UHRZEIT` DESC", TI.Tabelle_Archivierung, HistText(TI.DatenQuelle), HistText(TI.Id)));

            // A failed query can leave a reader open on the shared m_DBHist connection. It is
            // closed here so the next query there can run.
            if (!m_DBHist.SQLAbfrage(SQL))
            {
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();
                return false;
            }

            while (m_DBHist.Reader.Read())
            {
                FormHaupt.DatensatzHist d = new FormHaupt.DatensatzHist();
                d.m_Datenquelle = m_DBHist.Reader["DATENQUELLE"].ToString().Trim();
                d.m_Tabelle = m_DBHist.Reader["TABELLE"].ToString().Trim();
                d.m_UDVTabId = m_DBHist.Reader["ID_UDV_TABELLE"].ToString().Trim();
                d.m_DatensatzId = m_DBHist.Reader["ID_DATENSATZ"].ToString().Trim();
                d.m_Bezeichner = m_DBHist.Reader["BEZEICHNER_DATENSATZ"].ToString().Trim();
                // The same label is stored in both fields, so code reading either field sees the
                // same text.
                d.m_DatensatzBezeichner = d.m_Bezeichner;
                DateTime Datum;
                // DATUM is rewritten as dd.MM.yyyy when it parses as a date; otherwise the raw
                // text is kept, untrimmed.
                d.m_Datum = DateTime.TryParse(m_DBHist.Reader["DATUM"].ToString(), out Datum) ? Datum.ToString("dd.MM.yyyy") : m_DBHist.Reader["DATUM"].ToString();
                d.m_Uhrzeit = m_DBHist.Reader["UHRZEIT"].ToString().Trim();
                d.m_Benutzer = m_DBHist.Reader["BENUTZER"].ToString().Trim();
                d.m_IdTransaktion = m_DBHist.Reader["ID_TRANSAKTION"].ToString().Trim();
                // These values are fixed, so every entry is marked as a deleted, archived record
                // whatever the row holds.
                d.m_Aktion = "Löschung";
                d.m_fgGeloeschterDatensatz = true;
                d.m_fgArchivierteDaten = true;
                m_Daten.Add(d);
            }
            m_DBHist.Reader.Close();

            return true;
        }

        /// <summary>
        /// Baut das Fenster mit den archivierten Datensätzen. "Wiederherstellen" stellt die gewählten
        /// Datensätze wieder her; das Fenster endet mit OK (wiederhergestellt) oder Abort (Fehler).
        /// </summary>
        private bool FormArchivZeigenAufbauen()
        {
            try
            {
                // The window and its controls are kept in fields so that the click handler and the
                // caller can reach them. This method only builds the window and never shows it.
                m_frmArchiv = new Form();
                m_frmArchiv.Text = "Archiv: " + m_FormHaupt.m_TabellenInfo.Bezeichner;
                m_frmArchiv.Size = new Size(900, 500);
                m_frmArchiv.StartPosition = FormStartPosition.CenterParent;
                m_frmArchiv.ShowInTaskbar = false;

                m_dgArchiv = new DataGridView();
                m_dgArchiv.Dock = DockStyle.Fill;
                m_dgArchiv.AllowUserToAddRows = false;
                m_dgArchiv.AllowUserToDeleteRows = false;
                m_dgArchiv.ReadOnly = true;
                m_dgArchiv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                m_dgArchiv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                m_dgArchiv.Columns.Add("Bezeichner", "Datensatz");
                m_dgArchiv.Columns.Add("Id", "Id");
                m_dgArchiv.Columns.Add("Datum", "gelöscht am");
                m_dgArchiv.Columns.Add("Uhrzeit", "Uhrzeit");
                m_dgArchiv.Columns.Add("Benutzer", "Benutzer");

                // Each row's Tag holds its DatensatzHist, so restoring works from the full entry
                // and not from the displayed cells.
                foreach (FormHaupt.DatensatzHist d in m_Daten)
                {
                    int i = m_dgArchiv.Rows.Add(d.m_Bezeichner, d.m_DatensatzId, d.m_Datum, d.m_Uhrzeit, d.m_Benutzer);
                    m_dgArchiv.Rows[i].Tag = d;
                }

                m_btnArchivWiederherstellen = new Button();
                m_btnArchivWiederherstellen.Text = "Wiederherstellen";
                m_btnArchivWiederherstellen.Dock = DockStyle.Bottom;
                // With no archived records the button is disabled.
                m_btnArchivWiederherstellen.Enabled = m_Daten.Count > 0;
                m_btnArchivWiederherstellen.Click += (sender, e) =>
                {
                    if (m_dgArchiv.SelectedRows.Count < 1)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                        return;
                    }
                    // Selected rows are restored one at a time. The first failure sets Abort and
                    // stops the loop, so rows already restored stay restored and the remaining
                    // rows are not tried.
                    foreach (DataGridViewRow row in m_dgArchiv.SelectedRows)
                    {
                        if (!AlleDatenDatensatzWiederherstellen((FormHaupt.DatensatzHist)row.Tag))
                        {
                            // On a form shown modally, setting DialogResult closes it. The caller
                            // tells success from failure by this result.
                            m_frmArchiv.DialogResult = DialogResult.Abort;
                            return;
                        }
                    }
                    m_frmArchiv.DialogResult = DialogResult.OK;
                };

                // The fill-docked grid is added before the bottom-docked button. This gives the
                // grid the front z-order, so it is docked last and takes only the space the button
                // leaves.
                m_frmArchiv.Controls.Add(m_dgArchiv);
                m_frmArchiv.Controls.Add(m_btnArchivWiederherstellen);
            }
            catch (Exception ex)
            {
                // The error is logged only when a log exists. The caller then gets false and no
                // window.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Liest die zuletzt archivierten Feldwerte eines Datensatzes nach m_Archivwerte (je Feld der
        /// jüngste Wert, als SQL-Ausdruck für die Datenquelle des Hauptfensters).
        /// </summary>
        private bool HoleAktuelleDaten(string Id, string Datenquelle, string Tabelle, string UDVTabId)
        {
            // The list is reset on every call, so a failed call leaves it empty or only partly
            // filled.
            m_Archivwerte = new List<Archivwert>();

            TabellenInfo TI = new TabellenInfo();
            Hashtable MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
            // If the table info cannot be read, MapFeldInfo stays empty and every field is
            // formatted as String below.
            if (m_FormHaupt.TabellenInfoLesen(UDVTabId, ref TI))
                m_FormHaupt.FeldInfoLesen(TI, ref MapFeldInfo);

            // All non-deletion entries of the record are read oldest first, so later values
            // overwrite earlier ones in the loop. Surrounding single quotes are stripped from Id
            // before HistText quotes it again.
            string SQL = HistSQL(string.Format(@"
SELECT
  `FELD`, `WERT`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `TABELLE` = {2}
  AND `ID_DATENSATZ` = {3}
  AND `AKTION` NOT LIKE 'Löschung%'
ORDER BY
  `DATUM`, `UHRZEIT`, `NR_TRANSAKTION`", m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung, HistText(Datenquelle), HistText(Tabelle), HistText(Id.Trim('\''))));

            if (!m_DBHist.SQLAbfrage(SQL))
            {
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();
                return false;
            }

            // der jüngste Eintrag je Feld gilt
            Dictionary<string, string> Werte = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> Reihenfolge = new List<string>();
            while (m_DBHist.Reader.Read())
            {
                string Feld = m_DBHist.Reader["FELD"].ToString().Trim();
                if (Feld == "") continue;
                // Reihenfolge keeps the order in which fields first appear, and Werte keeps their
                // last value. For example, rows NAME=A, ORT=X, NAME=B give the column order NAME,
                // ORT with NAME=B.
                if (!Werte.ContainsKey(Feld)) Reihenfolge.Add(Feld);
                // DBNull is passed on as null rather than as empty text.
                Werte[Feld] = m_DBHist.Reader["WERT"] == DBNull.Value ? null : m_DBHist.Reader["WERT"].ToString();
            }
            m_DBHist.Reader.Close();

            // A record with no field entries has nothing to restore.
            if (Reihenfolge.Count == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Für den Datensatz '{0}' wurden keine Archivdaten gefunden!", Id));
                return false;
            }

            foreach (string Feld in Reihenfolge)
            {
                // The hashtable ignores case. A field without FeldInfo gets null here and is then
                // formatted as String.
                FeldInfo FI = (FeldInfo)MapFeldInfo[Feld];
                string w = Werte[Feld];
                // Values are formatted for the main window's DBMS, not the history one, because
                // the INSERT runs against the data source. If any single field cannot be
                // formatted, the whole record fails.
                if (!m_FormHaupt.GibSQLFeldwert(ref w, m_FormHaupt.m_DBMS, FI != null && !string.IsNullOrEmpty(FI.FeldTyp) ? FI.FeldTyp : "String"))
                    return false;
                m_Archivwerte.Add(new Archivwert { m_FeldName = Feld, m_SQLWert = w });
            }
            return true;
        }

        /// <summary>
        /// INSERT des archivierten Datensatzes (m_Archivwerte) in die Tabelle der Datenquelle.
        /// </summary>
        private string GibWiederherstellungsSQL(string Tabelle)
        {
            // When no values were read, the result is an empty string rather than a statement.
            if (m_Archivwerte == null || m_Archivwerte.Count == 0)
                return "";

            List<string> Felder = new List<string>();
            List<string> Werte = new List<string>();
            foreach (Archivwert a in m_Archivwerte)
            {
                Felder.Add(a.m_FeldName);
                Werte.Add(a.m_SQLWert);
            }
            // Columns and values match by index because both lists are filled in the same loop.
            // Field names go in unquoted, and values are the expressions already formatted by
            // HoleAktuelleDaten.
            return string.Format("INSERT INTO {0} ({1}) VALUES ({2})", Tabelle, string.Join(", ", Felder), string.Join(", ", Werte));
        }

        /// <summary>
        /// Schiebt die Archiveinträge des Datensatzes zurück in die Historisierungstabelle.
        /// </summary>
        private string GibVerschiebungsSQL(string Id, string Datenquelle, string Tabelle)
        {
            // Copies every archive row of the record, whatever its action, into the history table.
            // Both tables are addressed with this explicit column list.
            return HistSQL(string.Format(@"
INSERT INTO {0} (`DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`FELD_ALIAS`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,`ID_TRANSAKTION`,`NR_TRANSAKTION`)
  SELECT `DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`FELD_ALIAS`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,`ID_TRANSAKTION`,`NR_TRANSAKTION`
  FROM {1} WHERE `DATENQUELLE` = {2} AND `TABELLE` = {3} AND `ID_DATENSATZ` = {4}",
                m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung,
                HistText(Datenquelle), HistText(Tabelle), HistText(Id.Trim('\''))));
        }

        /// <summary>
        /// Historisierungseintrag 'Wiederherstellung' für den Datensatz.
        /// </summary>
        private string GibHistSQL(string Id, string Bezeichner, string Datenquelle, string Tabelle, string SchluesselFeld)
        {
            // The table and key field are each passed twice, and the id is passed both trimmed of
            // single quotes and unchanged. The action 'Wiederherstellung' and the kind 'manuell'
            // are fixed.
            return m_FormHaupt.GibHistorisierungsSQL(Datenquelle, Tabelle, Tabelle, SchluesselFeld, SchluesselFeld, Id.Trim('\''),
                "String", Id, Bezeichner, "Wiederherstellung", "manuell");
        }

        /// <summary>
        /// Die zurückgeschobene Löschung gilt nicht mehr als aktuelle Löschung.
        /// </summary>
        private string GibUpdateSQL(string Id, string Datenquelle, string Tabelle)
        {
            // Only entries whose action is exactly 'Löschung' change. The new text still starts
            // with 'Löschung', so a LIKE 'Löschung%' filter still matches it.
            return HistSQL(string.Format("UPDATE {0} SET `AKTION` = 'Löschung (Archiv)' WHERE `AKTION` = 'Löschung' AND `DATENQUELLE` = {1} AND `TABELLE` = {2} AND `ID_DATENSATZ` = {3}",
                m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, HistText(Datenquelle), HistText(Tabelle), HistText(Id.Trim('\''))));
        }

        /// <summary>
        /// Löscht die Archiveinträge des Datensatzes.
        /// </summary>
        private string GibLoeschSQL(string Id, string Datenquelle, string Tabelle)
        {
            // Removes all archive rows of this record, whatever their action. If this ran before
            // the copy built by GibVerschiebungsSQL, those rows would be gone.
            return HistSQL(string.Format("DELETE FROM {0} WHERE `DATENQUELLE` = {1} AND `TABELLE` = {2} AND `ID_DATENSATZ` = {3}",
                m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung, HistText(Datenquelle), HistText(Tabelle), HistText(Id.Trim('\''))));
        }

        /// <summary>
        /// Sammelt die archivierten Untersätze von Id aus der Tabelle ArchTabId, wenn diese eine
        /// Untertabelle von MutterTabId ist, und deren Untersätze aus den übrigen Archivtabellen.
        /// </summary>
        private bool HoleStrukturdatenArchiv(string Id, string ArchTabId, string MutterTabId, List<string> Archivtabellen, ref List<ArchivStrukturdaten> Strukturdaten)
        {
            // The call recurses: each level looks for children of Id in table ArchTabId, then
            // searches every other archive table for children of the records it found.
            TabellenInfo TI = new TabellenInfo();
            if (!m_FormHaupt.TabellenInfoLesen(ArchTabId, ref TI))
                return false;

            // A table that is not a direct child of MutterTabId, or that has no parent key field,
            // adds nothing. This still counts as success and ends that branch.
            if (TI.MutterId != MutterTabId || string.IsNullOrWhiteSpace(TI.MutterIdFeld))
                return true;

            // Child records are found through archive rows whose FELD is the upper-cased parent
            // key field and whose WERT is the parent id. DISTINCT removes repeats, because a
            // record has one row per field.
            string SQL = HistSQL(string.Format(@"
SELECT DISTINCT
  `ID_DATENSATZ`, `BEZEICHNER_DATENSATZ`
FROM
  {0}
WHERE
  `ID_UDV_TABELLE` = {1}
  AND `FELD` = {2}
  AND `WERT` = {3}", m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung, HistText(ArchTabId), HistText(TI.MutterIdFeld.ToUpper()), HistText(Id.Trim('\''))));

            if (!m_DBHist.SQLAbfrage(SQL))
            {
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    m_DBHist.Reader.Close();
                return false;
            }

            List<ArchivStrukturdaten> Neue = new List<ArchivStrukturdaten>();
            while (m_DBHist.Reader.Read())
            {
                ArchivStrukturdaten a = new ArchivStrukturdaten();
                a.m_UDVTabelle = ArchTabId;
                a.m_SchluesselFeld = TI.SchluesselFeld;
                a.m_Datenquelle = TI.DatenQuelle;
                a.m_DBTabelle = TI.Tabelle;
                a.m_Id = m_DBHist.Reader["ID_DATENSATZ"].ToString().Trim();
                a.m_Bezeichner = m_DBHist.Reader["BEZEICHNER_DATENSATZ"].ToString().Trim();
                // A record is skipped if it was already collected for the same table, or if the
                // same id came twice in this query (for example with two labels). This also stops
                // the recursion from visiting a record again.
                if (!Strukturdaten.Exists(x => x.m_UDVTabelle == a.m_UDVTabelle && x.m_Id == a.m_Id) && !Neue.Exists(x => x.m_Id == a.m_Id))
                    Neue.Add(a);
            }
            m_DBHist.Reader.Close();

            // New records are added before descending, so deeper calls see them and skip them.
            Strukturdaten.AddRange(Neue);

            // die Untersätze der gefundenen Datensätze
            foreach (ArchivStrukturdaten a in Neue)
            {
                foreach (string Tab in Archivtabellen)
                {
                    // The current table and the parent table are skipped. Any failure aborts the
                    // whole collection, but entries already added stay in Strukturdaten.
                    if (Tab == ArchTabId || Tab == MutterTabId)
                        continue;
                    if (!HoleStrukturdatenArchiv(a.m_Id, Tab, ArchTabId, Archivtabellen, ref Strukturdaten))
                        return false;
                }
            }
            return true;
        }

        #endregion

        #region Schnappschuss

        /// <summary>
        /// Schreibt je Datensatz und Feld den aktuellen Wert in die Schnappschusstabelle der Tabelle
        /// UDVTabId. Werte sind die Schlüssel der Datensätze (null: alle Datensätze). Ist UDVTabId null,
        /// gilt dies für alle Tabellen, bei denen "Schnappschuesse_erstellen" gesetzt ist.
        /// </summary>
        private bool Schnappschuss(string MDBParaPfad, string UDVTabId, List<string> Werte)
        {
            List<string> TabIds = new List<string>();
            // A given table id is used alone. With null, every table whose
            // Schnappschuesse_erstellen flag is set is read from the parameter database, in Id
            // order.
            if (UDVTabId != null)
            {
                TabIds.Add(UDVTabId);
            }
            else
            {
                if (!m_FormHaupt.m_DBPara.SQLAbfrage("SELECT Id FROM T_Sachdaten_Tabellen WHERE Schnappschuesse_erstellen = True ORDER BY Id"))
                    return false;
                while (m_FormHaupt.m_DBPara.Reader.Read())
                    TabIds.Add(m_FormHaupt.m_DBPara.Reader["Id"].ToString());
                m_FormHaupt.m_DBPara.Reader.Close();
            }

            // One transaction id and one incremented number are shared by every row of every table
            // in this run. They are reset at the end of the method.
            m_FormHaupt.m_IdTransaktionHist = Guid.NewGuid().ToString().ToUpper().Replace("-", "");
            m_FormHaupt.m_NrTransaktionHist++;

            foreach (string TabId in TabIds)
            {
                TabellenInfo TI = new TabellenInfo();
                if (!m_FormHaupt.TabellenInfoLesen(TabId, ref TI))
                    return false;
                if (string.IsNullOrWhiteSpace(TI.Tabelle_Schnappschuss))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Für die Tabelle '{0}' ist keine Schnappschusstabelle eingetragen!", TabId));
                    return false;
                }

                DBFactory DB = new DBFactory();
                DBMS DBMSDaten = DBMS.Oracle;
                string NameDaten = "";
                if (!m_FormHaupt.DatenQuelleVerbinden(TI.DatenQuelle, ref DB, ref DBMSDaten, ref NameDaten))
                    return false;

                // The history connection is reopened for each table, because each table names its
                // own history data source. HistSQL and HistText then use that table's DBMS.
                m_DBHist = new DBFactory();
                m_DatenQuellenNameHist = "";
                if (!m_FormHaupt.DatenQuelleVerbinden(TI.Datenquelle_Historisierung, ref m_DBHist, ref m_DBMSHist, ref m_DatenQuellenNameHist))
                {
                    DB.Schliessen();
                    return false;
                }

                string SQL = string.Format("SELECT * FROM {0}", TI.Tabelle);
                if (Werte != null)
                {
                    // An empty, non-null key list selects no records, so the table is skipped
                    // after its data connection is closed.
                    if (Werte.Count == 0)
                    {
                        DB.Schliessen();
                        continue;
                    }
                    List<string> Literale = new List<string>();
                    foreach (string w in Werte)
                        Literale.Add("'" + w.Trim('\'').Replace("'", "''") + "'");
                    SQL += string.Format(" WHERE {0} IN ({1})", TI.SchluesselFeld, string.Join(", ", Literale));
                }

                if (!DB.SQLAbfrage(SQL))
                {
                    DB.Schliessen();
                    return false;
                }

                // Date and time are taken once per table, so all its rows share them. The date is
                // formatted as a DateTime for the history DBMS, while the time stays text.
                string Datum = DateTime.Now.ToString("dd.MM.yyyy");
                string Uhrzeit = DateTime.Now.ToString("HH:mm:ss");
                m_FormHaupt.GibSQLFeldwert(ref Datum, m_DBMSHist, "DateTime");

                List<string> SQLs = new List<string>();
                while (DB.Reader.Read())
                {
                    string Schluessel = DB.Reader[TI.SchluesselFeld].ToString();
                    string Bezeichner = "";
                    // The label is optional. A configured label column missing from the result is
                    // caught, and the label stays empty.
                    if (!string.IsNullOrWhiteSpace(TI.BezeichnerFeld))
                    {
                        try { Bezeichner = DB.Reader[TI.BezeichnerFeld].ToString(); }
                        catch (IndexOutOfRangeException) { }
                    }

                    // One INSERT is built per column, key and label columns included, with the
                    // upper-cased name in FELD and the position in FELD_INDEX. For example, 5
                    // columns and 3 records give 15 rows.
                    for (int i = 0; i < DB.Reader.FieldCount; i++)
                    {
                        SQLs.Add(HistSQL(string.Format(@"
INSERT INTO {0} (`DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`FELD_INDEX`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,`ID_TRANSAKTION`,`NR_TRANSAKTION`)
VALUES ({1},{2},{3},{4},{5},{6},{7},{8},'Schnappschuss','manuell',{9},{10},{11},{12},{13})",
                            TI.Tabelle_Schnappschuss, HistText(TI.DatenQuelle), HistText(TI.Tabelle), HistText(TI.Id), HistText(Schluessel), HistText(Bezeichner),
                            HistText(DB.Reader.GetName(i).ToUpper()), i, HistText(DB.Reader[i] == DBNull.Value ? null : DB.Reader[i].ToString()),
                            Datum, HistText(Uhrzeit), HistText(Environment.UserName), HistText(m_FormHaupt.m_IdTransaktionHist), m_FormHaupt.m_NrTransaktionHist)));
                    }
                }
                // The source is read in full and closed before any insert runs.
                DB.Reader.Close();
                DB.Schliessen();

                // All rows of one table are written in one transaction, so the first failing
                // insert rolls back only this table. Tables written earlier stay committed.
                m_DBHist.TransaktionBeginnen();
                foreach (string s in SQLs)
                {
                    if (!m_DBHist.SQLAktion(s))
                    {
                        m_DBHist.TransaktionAbbrechen();
                        m_DBHist.Schliessen();
                        return false;
                    }
                }
                m_DBHist.TransaktionBeenden();
                m_DBHist.Schliessen();
            }

            m_FormHaupt.m_IdTransaktionHist = "";
            m_FormHaupt.m_NrTransaktionHist = 0;
            return true;
        }

        #endregion
    }
}
