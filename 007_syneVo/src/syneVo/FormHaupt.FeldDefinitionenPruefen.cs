/*
 * Checks the field definitions stored in T_Sachdaten_Felder against the columns that each table's
 * SQL really returns, and handles cell edits in the data grid. The check reads the table
 * definitions from the parameter database (m_DBPara), opens each table's data source on m_DB and
 * reads only the schema of its SQL. It then adds, retypes or deletes field rows, or only logs what
 * it would do, and writes a report to a temp text file. The two grid handlers share state across
 * an edit: the begin handler saves the cell, its old value and the row key, and the end handler
 * uses these to find the row, undo the edit or write it back with FeldUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
  public partial class FormHaupt
  {
    #region Formular-Ereignisse

    // Gleicht die Feld-Definitionen in T_Sachdaten_Felder mit den Spalten der SQL-Abfragen ab
    private void bnPruefen_Click(object sender, EventArgs e)
    {
      // Yes applies the changes, No only logs them, and Cancel aborts before anything is opened.
      // The counters below are raised in both modes, so in log-only mode the summary reports the
      // changes that would be made.
      DialogResult antwort = MessageBox.Show("Änderungen durchführen [ja] oder nur anzeigen [nein]?", "Prüfung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
      if (antwort == DialogResult.Cancel) {
        return;
      }
      bool fgAendern = antwort == DialogResult.Yes;
      bool fgAnzahlVergleichen = false;
      StringBuilder vergleichsMeldungen = new StringBuilder();
      // When the counts are to be compared, the table reads the normal SQL columns as its primary
      // definition and keeps the _alternativ columns apart for a second counting pass (see the
      // suffix below).
      antwort = MessageBox.Show("\r\nSoll die Anzahl der Datensätze zwischen normalem SQL und Alternativ-SQL verglichen werden?\r\nBitte beachten Sie, dass dafür ein SQLite-Export mit allen Flächen und Segmenten erfolgt sein muss.", "Prüfung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
      fgAnzahlVergleichen = antwort == DialogResult.Yes;
      // Matches the always-true WHERE 1=1 with any spacing and any case. It is turned into the
      // always-false whereFalsch so that the schema query returns no rows.
      Regex regexWhereWahr = new Regex("WHERE\\s+1\\s*=\\s*1", RegexOptions.IgnoreCase);
      string whereFalsch = "WHERE 1 = 2";
      long nHinzugefuegt = 0L;
      long nAktualisiert = 0L;
      long nGeloescht = 0L;
      long nAbweichungen = 0L;
      // Saved so that every exit path after a data source switch can reconnect to the source the
      // form was showing.
      string alteDatenQuelle = m_TabellenInfo.DatenQuelle;
      long nFehler = 0L;
      // The report is overwritten on each run. It is opened in Notepad at the end only if anything
      // was logged or changed.
      string protokollPfad = Path.Combine(Path.GetTempPath(), "cvUDV_Pruefen.txt");

      using (StreamWriter protokoll = new StreamWriter(protokollPfad, false, Encoding.Default)) {
        using (new WarteMausZeiger(this)) {
          protokoll.WriteLine("Prüfen von: {0}", m_MDBParaPfad);
          protokoll.WriteLine("Datum: {0}", DateTime.Now);
          protokoll.WriteLine("");
          bool fgOk;
          string sql;
          string datenQuelleAlternativ = string.Empty;
          string sqlAlternativ = string.Empty;
          ArrayList tabellen = new ArrayList();
          // Holds one entry per table, in the same order as the tables list. The table loop dequeues
          // them in that order, so an entry and its table stay paired only while both collections
          // advance together.
          Queue<Tuple<string, string>> alternativen = new Queue<Tuple<string, string>>();
          try {
            sql = "SELECT * FROM T_Sachdaten_Tabellen";
            // If the grid shows the table list itself and rows are selected, only those tables are
            // checked; otherwise all tables are checked.
            if (m_DataGrid.SelectedRows.Count > 0 && m_TabellenInfo.Id == "Verwaltung > UDV > Tabellen") {
              foreach (DataGridViewColumn spalte in m_DataGrid.Columns) {
                if (spalte.HeaderText.Equals("Id", StringComparison.OrdinalIgnoreCase)) {
                  int idSpalte = spalte.Index;
                  StringBuilder idListe = new StringBuilder();
                  foreach (DataGridViewRow zeile in m_DataGrid.SelectedRows) {
                    // Each Id is escaped and quoted, followed by a comma, e.g. A and B give
                    // 'A','B', before the trailing comma is cut off.
                    idListe.AppendFormat("'{0}',", Erweiterungen.AlsTextFuerSql(zeile.Cells[idSpalte].Value.ToString()));
                  }
                  string ids = idListe.ToString();
                  ids = ids.Remove(ids.LastIndexOf(","));
                  sql = string.Format("\r\nSELECT \r\n  * \r\nFROM \r\n  t_sachdaten_tabellen \r\nWHERE \r\n  id IN ({0}) ", ids);
                  break;
                }
              }
            }
            // With an alternative DBMS active and no count comparison, all SQL and data source
            // columns are read from their _alternativ variants, e.g. SQL_alternativ instead of
            // SQL.
            string suffix = m_fgDBMSAlternativ && !fgAnzahlVergleichen ? "_alternativ" : string.Empty;
            fgOk = m_DBPara.SQLAbfrage(sql);
            if (!fgOk) {
              return;
            }
            OleDbDataReader reader = m_DBPara.Reader;
            while (reader.Read()) {
              TabellenInfo info = new TabellenInfo();
              info.Id = reader["Id"].ToString();
              info.DatenQuelle = reader["DatenQuelle" + suffix].ToString();
              if (fgAnzahlVergleichen) {
                datenQuelleAlternativ = reader["DatenQuelle_alternativ"].ToString();
              }
              info.MutterId = reader["MutterId"].ToString();
              info.MutterIdFeld = reader["MutterIdFeld"].ToString();
              info.SchluesselFeld = reader["SchlüsselFeld"].ToString();
              info.GeheZuTabelleFeld = reader["GeheZuTabelleFeld"].ToString();
              info.GeheZuDatensatzFeld = reader["GeheZuDatensatzFeld"].ToString();
              info.BezeichnerFeld = reader["BezeichnerFeld"].ToString();
              info.BezeichnerLangFeld = reader["BezeichnerLangFeld"].ToString();
              info.BezeichnerPfadFeld = reader["BezeichnerPfadFeld"].ToString();
              info.DeskriptorFeld = reader["DeskriptorFeld"].ToString();
              info.SQL = reader["SQL" + suffix].ToString();
              if (fgAnzahlVergleichen) {
                sqlAlternativ = reader["SQL_alternativ"].ToString();
              }
              info.SQL_MutterIdKlausel = reader["SQL_MutterIdKlausel" + suffix].ToString();
              info.SQL_Neu = reader["SQL_Neu" + suffix].ToString();
              info.SQL_Neu_Nachbereitung = reader["SQL_Neu_Nachbereitung" + suffix].ToString();
              info.Titel = reader["Titel"].ToString();
              // The DALSAREX columns may be NULL; in that case the TabellenInfo member is left
              // untouched instead of getting a DBNull string.
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_ENumFeld"))) {
                info.DALSAREX_ENumFeld = reader["DALSAREX_ENumFeld"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_ENum2Feld"))) {
                info.DALSAREX_ENum2Feld = reader["DALSAREX_ENum2Feld"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_RechtswertFeld"))) {
                info.DALSAREX_RechtswertFeld = reader["DALSAREX_RechtswertFeld"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_HochwertFeld"))) {
                info.DALSAREX_HochwertFeld = reader["DALSAREX_HochwertFeld"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_ToolTipFeld"))) {
                info.DALSAREX_ToolTipFeld = reader["DALSAREX_ToolTipFeld"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_LabelFeld"))) {
                info.DALSAREX_LabelFeld = reader["DALSAREX_LabelFeld"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_SDFName"))) {
                info.DALSAREX_SDFName = reader["DALSAREX_SDFName"].ToString();
              }
              if (!reader.IsDBNull(reader.GetOrdinal("DALSAREX_FeatureClass"))) {
                info.DALSAREX_FeatureClass = reader["DALSAREX_FeatureClass"].ToString();
              }
              tabellen.Add(info);
              // Enqueued for every table, even without a count comparison. Each table dequeues
              // its entry at the start of its check.
              alternativen.Enqueue(new Tuple<string, string>(datenQuelleAlternativ, sqlAlternativ));
            }
            // The reader must be closed before m_DBPara runs its next query in the table loop.
            reader.Close();
          }
          catch (Exception ex) {
            // A missing column or a failed read stops the whole check before any data source is
            // switched, so no reconnect is needed here.
            MeldungsFenster.Zeigen(ex);
            return;
          }

          // The progress bar is sized to the number of tables and gets the index before the
          // increment, so the first table reports 0.
          using (Fortschritt fortschritt = new Fortschritt(lbProgressBar, pbSQLite, tabellen.Count)) {
            int iTabelle = 0;
            foreach (TabellenInfo tabelle in tabellen) {
              bool fgKopfGeschrieben = false;
              // Taken for every table so the queue stays in step with the tables list.
              Tuple<string, string> alternative = alternativen.Dequeue();
              fortschritt.ProgressBarSetzen(iTabelle++);
              fortschritt.LabelSetzen(tabelle.Titel);
              // Case-insensitive keys, so a column named ID in the query matches a stored field
              // named Id.
              Hashtable felder = new Hashtable(StringComparer.OrdinalIgnoreCase);
              sql = string.Format("SELECT Id, FeldName, FeldTyp FROM T_Sachdaten_Felder WHERE TabellenId='{0}'", Erweiterungen.AlsTextFuerSql(tabelle.Id));
              List<string> feldNamen;
              try {
                fgOk = m_DBPara.SQLAbfrage(sql);
                if (!fgOk) {
                  DatenQuelleVerbinden(alteDatenQuelle);
                  return;
                }
                OleDbDataReader reader = m_DBPara.Reader;
                while (reader.Read()) {
                  FeldInfo feld = new FeldInfo();
                  feld.Id = Convert.ToInt32(reader["Id"].ToString());
                  feld.FeldName = reader["FeldName"].ToString();
                  feld.FeldTyp = reader["FeldTyp"].ToString();
                  // Hashtable.Add throws on a duplicate key, so two stored fields whose names
                  // differ only in case end up in the catch below, which aborts the check.
                  felder.Add(feld.FeldName, feld);
                  // Exact, case-sensitive comparison; the parent key's stored type is kept on the
                  // table info.
                  if (feld.FeldName == tabelle.MutterIdFeld) {
                    tabelle.MutterIdFeld_Typ = feld.FeldTyp;
                  }
                }
                reader.Close();
              }
              catch (Exception ex) {
                MeldungsFenster.Zeigen(ex);
                DatenQuelleVerbinden(alteDatenQuelle);
                return;
              }
              // Snapshot of all stored names taken before matched entries are removed from felder,
              // because the reference checks further down need the full list.
              feldNamen = felder.Keys.Cast<string>().ToList();

              // A failed connect or history connect ends the loop for all remaining tables, but
              // the report and summary are still written.
              fgOk = DatenQuelleVerbinden(tabelle.DatenQuelle);
              if (!fgOk) {
                break;
              }
              if (m_TabellenInfo.Historisierung_aktiv && !DatenQuelleHistVerbinden(m_TabellenInfo.Datenquelle_Historisierung)) {
                break;
              }

              // Placeholders are dropped and WHERE 1=1 becomes WHERE 1 = 2. tabelle.SQL keeps this
              // change, which the count comparison later undoes.
              tabelle.SQL = tabelle.SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");
              tabelle.SQL = regexWhereWahr.Replace(tabelle.SQL, whereFalsch);
              // The outer WHERE 1 = 2 makes the query return no rows, so only its column schema is
              // read; m_SubSQLAlias names the derived table.
              sql = string.Format("SELECT * FROM ( {0} ) {1} WHERE 1 = 2", tabelle.SQL, m_SubSQLAlias);
              sql = PlatzhalterErsetzen(sql);
              try {
                // Postgres is asked for KeyInfo, the other DBMS for SchemaOnly; the last argument
                // is passed as 0.
                fgOk = m_DB.SQLAbfrage(sql, m_DBMS == DBMS.Postgres ? CommandBehavior.KeyInfo : CommandBehavior.SchemaOnly, 0);
                if (!fgOk) {
                  if (!fgKopfGeschrieben) {
                    fgKopfGeschrieben = true;
                    protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                  }
                  protokoll.WriteLine("\t fehlerhaftes SQL!");
                  nFehler++;
                  // A table whose SQL fails skips all later checks, so none of its stored fields
                  // are deleted on the basis of a broken query.
                  continue;
                }
                // GetSchemaTable gives one row per result column, with its name, .NET type and
                // numeric scale.
                using (DataTable schema = m_DB.Reader.GetSchemaTable()) {
                  if (schema == null) {
                    if (!fgKopfGeschrieben) {
                      fgKopfGeschrieben = true;
                      protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                    }
                    protokoll.WriteLine("\t konnte Schema der Abfrage nicht erfassen!");
                    nFehler++;
                    continue;
                  }
                  int feldIndex = 0;
                  foreach (DataRow schemaZeile in schema.Rows) {
                    string spaltenName = schemaZeile[SchemaTableColumn.ColumnName].ToString();
                    string datenTyp = schemaZeile[SchemaTableColumn.DataType].ToString();
                    // The .NET type name is stored without its namespace, e.g. System.Int32
                    // becomes Int32.
                    datenTyp = datenTyp.Replace("System.", "");
                    string nachkommaStellen = schemaZeile[SchemaTableColumn.NumericScale].ToString();
                    // Outside Postgres a Decimal with scale 0 is stored as Int32, e.g.
                    // NUMBER(10,0) gives Int32 and NUMBER(10,2) stays Decimal. On Jet, Byte[]
                    // columns are stored as String.
                    if (datenTyp == "Decimal" && nachkommaStellen == "0" && m_DBMS != DBMS.Postgres) {
                      datenTyp = "Int32";
                    }
                    else if (datenTyp == "Byte[]" && m_DBMS == DBMS.Jet) {
                      datenTyp = "String";
                    }
                    sql = "";
                    string meldung = string.Empty;
                    // A column with a stored field is checked for its type and then removed from
                    // felder; whatever is left in felder after all columns have no column any
                    // more.
                    if (felder.Contains(spaltenName)) {
                      FeldInfo feld = (FeldInfo)felder[spaltenName];
                      if (feld.FeldTyp != datenTyp) {
                        if (!fgKopfGeschrieben) {
                          fgKopfGeschrieben = true;
                          meldung = "Tabelle " + tabelle.Id + ":\n";
                        }
                        // A field stored as Boolean is never retyped, only logged, because its
                        // column usually comes back as a numeric or string type.
                        if (feld.FeldTyp != "Boolean") {
                          sql = string.Format("UPDATE T_Sachdaten_Felder SET FeldTyp = '{0}' WHERE Id = {1} ", Erweiterungen.AlsTextFuerSql(datenTyp), feld.Id);
                          meldung = meldung + "\t Feld " + spaltenName + " aktualisiert (alt: " + feld.FeldTyp + ", neu: " + datenTyp + ")";
                        }
                        else {
                          meldung = meldung + "\t Feld " + spaltenName + " *nicht* aktualisiert (alt: " + feld.FeldTyp + ", neu: " + datenTyp + ")";
                          if (datenTyp == "String") {
                            meldung += "\n\t Bei Boolean sollte aber der zugrundeliegende Datentyp numerisch sein!";
                          }
                          nAktualisiert++;
                        }
                      }
                      felder.Remove(spaltenName);
                    }
                    else {
                      int neueId = 0;
                      // The next free id is the highest id plus 1, or 1 for an empty table, e.g.
                      // max 41 gives 42. IIF is Jet syntax, matching the OleDb parameter database.
                      sql = "\r\nSELECT \r\n  IIF(MAX(id) IS NOT NULL, MAX(id) + 1, 1) AS maxid\r\nFROM \r\n  t_sachdaten_felder ";
                      if (!m_DBPara.SQLAbfrage(sql)) {
                        MessageBox.Show("Konnte nächste ID von t_sachdaten_felder nicht ermitteln");
                        DatenQuelleVerbinden(alteDatenQuelle);
                        return;
                      }
                      if (m_DBPara.Reader.Read()) {
                        neueId = (int)m_DBPara.Reader["maxid"];
                      }
                      m_DBPara.Reader.Close();
                      // feldIndex counts only the new fields of this table in steps of 10, so the
                      // first new field gets Feldindex 10 and the second 20.
                      feldIndex += 10;
                      // New fields get fixed defaults: group Allgemein, editable, visible and a
                      // single-line input control.
                      sql = string.Format("\r\nINSERT INTO T_Sachdaten_Felder \r\n  (id, TabellenId, FeldName, FeldTyp, FeldGruppe, Feldindex, editierbar, sichtbar, Steuerelement) \r\nVALUES\r\n  ({0}, '{1}', '{2}', '{3}', 'Allgemein', {4}, true, true, 'Eingabefeld_einzeilig')",
                        neueId, Erweiterungen.AlsTextFuerSql(tabelle.Id), Erweiterungen.AlsTextFuerSql(spaltenName), Erweiterungen.AlsTextFuerSql(datenTyp), feldIndex);
                      if (!fgKopfGeschrieben) {
                        fgKopfGeschrieben = true;
                        meldung = "Tabelle " + tabelle.Id + ":\n";
                      }
                      meldung += string.Format("\t Feld {0} hinzugefügt", spaltenName);
                    }
                    // sql is empty when the type matched or a Boolean field was only logged, so
                    // only real UPDATEs and INSERTs run and are counted.
                    if (sql != "") {
                      if (fgAendern) {
                        // In log-only mode fgOk keeps the true value from the schema query, so the
                        // check below passes and the change is still counted.
                        fgOk = m_DBPara.SQLAktion(sql);
                      }
                      if (!fgOk) {
                        DatenQuelleVerbinden(alteDatenQuelle);
                        return;
                      }
                      // The statement kind decides the counter; an INSERT begins with a line break
                      // and so falls to the added branch.
                      if (sql.StartsWith("UPDATE")) {
                        nAktualisiert++;
                      }
                      else {
                        nHinzugefuegt++;
                      }
                    }
                    if (!string.IsNullOrEmpty(meldung)) {
                      protokoll.WriteLine(meldung);
                    }
                  }
                }
                m_DB.Reader.Close();
              }
              catch (Exception ex) {
                // Also catches exceptions from the UPDATE or INSERT above; the table is logged as
                // erroneous and its deletions are skipped.
                if (!fgKopfGeschrieben) {
                  fgKopfGeschrieben = true;
                  protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                }
                protokoll.WriteLine("\t fehlerhaftes SQL: {0}", ex.Message);
                nFehler++;
                continue;
              }

              // übrig gebliebene Felder sind im SQL nicht mehr vorhanden
              nGeloescht += felder.Count;
              if (felder.Count > 0) {
                string idListe = "";
                foreach (DictionaryEntry eintrag in felder) {
                  FeldInfo feld = (FeldInfo)eintrag.Value;
                  if (idListe != "") {
                    idListe += ",";
                  }
                  idListe += feld.Id.ToString();
                  if (!fgKopfGeschrieben) {
                    fgKopfGeschrieben = true;
                    protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                  }
                  protokoll.WriteLine("\t Feld {0} gelöscht", feld.FeldName);
                }
                try {
                  if (fgAendern) {
                    // All remaining field ids go into one DELETE, e.g. ids 5 and 9 give Id in (
                    // 5,9 ).
                    fgOk = m_DBPara.SQLAktion(string.Format("DELETE FROM T_Sachdaten_Felder WHERE Id in ( {0} )", idListe));
                  }
                  if (!fgOk) {
                    DatenQuelleVerbinden(alteDatenQuelle);
                    return;
                  }
                }
                catch (Exception ex) {
                  MeldungsFenster.Zeigen(ex);
                  DatenQuelleVerbinden(alteDatenQuelle);
                  return;
                }
              }

              // A parent table id must exist as a row of T_Sachdaten_Tabellen; the query only
              // checks whether any row comes back.
              if (tabelle.MutterId != "") {
                sql = string.Format("SELECT 'x' as Anzahl FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", Erweiterungen.AlsTextFuerSql(tabelle.MutterId));
                fgOk = m_DBPara.SQLAbfrage(sql);
                if (!fgOk) {
                  DatenQuelleVerbinden(alteDatenQuelle);
                  return;
                }
                // The reader is closed in both cases before the next query on m_DBPara runs.
                if (!m_DBPara.Reader.Read()) {
                  m_DBPara.Reader.Close();
                  if (!fgKopfGeschrieben) {
                    fgKopfGeschrieben = true;
                    protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                  }
                  protokoll.WriteLine("\t MutterId: {0} nicht definiert", tabelle.MutterId);
                  nFehler++;
                }
                else {
                  m_DBPara.Reader.Close();
                }
              }

              // Each field the table definition refers to must be among the stored field names;
              // empty references are skipped.
              Dictionary<string, string> feldVerweise = new Dictionary<string, string>() {
                { "SchluesselFeld", tabelle.SchluesselFeld },
                { "GeheZuTabelleFeld", tabelle.GeheZuTabelleFeld },
                { "GeheZuDatensatzFeld", tabelle.GeheZuDatensatzFeld },
                { "BezeichnerFeld", tabelle.BezeichnerFeld },
                { "BezeichnerLangFeld", tabelle.BezeichnerLangFeld },
                { "BezeichnerPfadFeld", tabelle.BezeichnerPfadFeld },
                { "DeskriptorFeld", tabelle.DeskriptorFeld },
                { "MutterIdFeld", tabelle.MutterIdFeld },
                { "DALSAREX_ENumFeld", tabelle.DALSAREX_ENumFeld },
                { "DALSAREX_ENum2Feld", tabelle.DALSAREX_ENum2Feld },
                { "DALSAREX_RechtswertFeld", tabelle.DALSAREX_RechtswertFeld },
                { "DALSAREX_HochwertFeld", tabelle.DALSAREX_HochwertFeld },
                { "DALSAREX_ToolTipFeld", tabelle.DALSAREX_ToolTipFeld },
                { "DALSAREX_LabelFeld", tabelle.DALSAREX_LabelFeld }
              };
              foreach (KeyValuePair<string, string> verweis in feldVerweise) {
                if (!string.IsNullOrEmpty(verweis.Value)) {
                  // List.Contains compares case-sensitively, unlike the felder lookup above.
                  if (!feldNamen.Contains(verweis.Value)) {
                    if (!fgKopfGeschrieben) {
                      fgKopfGeschrieben = true;
                      protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                    }
                    protokoll.WriteLine(string.Format("\t Feld {0} ({1}) nicht im SQL definiert", verweis.Value, verweis.Key));
                    nFehler++;
                  }
                  m_DB.FehlerMeldungAusgeben = true;
                }
              }

              // The coordinate fields are used as a pair, so exactly one of them being set is
              // logged as an error.
              if (tabelle.DALSAREX_RechtswertFeld != "" && tabelle.DALSAREX_HochwertFeld == "") {
                if (!fgKopfGeschrieben) {
                  fgKopfGeschrieben = true;
                  protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                }
                protokoll.WriteLine("\t Rechtswert definiert, aber nicht der Hochwert");
                nFehler++;
              }
              if (tabelle.DALSAREX_RechtswertFeld == "" && tabelle.DALSAREX_HochwertFeld != "") {
                if (!fgKopfGeschrieben) {
                  fgKopfGeschrieben = true;
                  protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                }
                protokoll.WriteLine("\t Hochwert definiert, aber nicht der Rechtswert");
                nFehler++;
              }
              // ENumFeld and SDF-Name require each other, and an SDF-Name also requires a
              // FeatureClass.
              if (tabelle.DALSAREX_ENumFeld != "" && tabelle.DALSAREX_SDFName == "") {
                if (!fgKopfGeschrieben) {
                  fgKopfGeschrieben = true;
                  protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                }
                protokoll.WriteLine("\t ENumFeld definiert, aber keinen SDF-Namen");
                nFehler++;
              }
              if (tabelle.DALSAREX_ENumFeld == "" && tabelle.DALSAREX_SDFName != "") {
                if (!fgKopfGeschrieben) {
                  fgKopfGeschrieben = true;
                  protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                }
                protokoll.WriteLine("\t SDF-Name definiert, aber nicht das ENumFeld");
                nFehler++;
              }
              if (tabelle.DALSAREX_SDFName != "" && tabelle.DALSAREX_FeatureClass == "") {
                if (!fgKopfGeschrieben) {
                  fgKopfGeschrieben = true;
                  protokoll.WriteLine("Tabelle " + tabelle.Id + ":");
                }
                protokoll.WriteLine("\t SDF-Name definiert, aber nicht die FeatureClass");
                nFehler++;
              }

              // Anzahl der Datensätze zwischen normalem und alternativem SQL vergleichen
              if (fgAnzahlVergleichen) {
                // The first pass uses the table's own source and SQL, the second pass the queued
                // alternative.
                long anzahlOriginal = 0L;
                Regex orderByKlausel = new Regex("(?<Klausel>/\\*\\s+OrderByKlausel\\s+\\*/)(.|\\n)+(\\k<Klausel>)", RegexOptions.Multiline);
                for (int iDurchlauf = 0; iDurchlauf < 2; iDurchlauf++) {
                  string datenQuelle = iDurchlauf == 0 ? tabelle.DatenQuelle : alternative.Item1;
                  string sqlZaehlen = iDurchlauf == 0 ? tabelle.SQL : alternative.Item2;
                  sqlZaehlen = sqlZaehlen.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");
                  // Undoes the earlier WHERE 1 = 2 rewrite for the primary pass, so the count
                  // covers real rows; whereFalsch is used as a regex pattern here.
                  sqlZaehlen = Regex.Replace(sqlZaehlen, whereFalsch, "WHERE 1 = 1");
                  sqlZaehlen = orderByKlausel.Replace(sqlZaehlen, string.Empty);
                  // The SQL is wrapped in a derived table named sub so COUNT(*) works whatever the
                  // inner query selects.
                  sql = string.Format("\r\nSELECT \r\n  COUNT(*) \r\nFROM \r\n  ( {0} ) sub ", sqlZaehlen);
                  // Each pass switches the connection; the next table reconnects to its own source
                  // at the start of its check.
                  fgOk = DatenQuelleVerbinden(datenQuelle);
                  if (!fgOk) {
                    vergleichsMeldungen.AppendLine("Konnte nicht mit Datenquelle " + datenQuelle + " verbinden");
                  }
                  else if (m_TabellenInfo.Historisierung_aktiv && !DatenQuelleHistVerbinden(m_TabellenInfo.Datenquelle_Historisierung)) {
                    vergleichsMeldungen.AppendLine("Konnte nicht mit Datenquelle " + m_TabellenInfo.Datenquelle_Historisierung + " verbinden");
                  }
                  else {
                    sql = PlatzhalterErsetzen(sql);
                    fgOk = m_DB.SQLAbfrage(sql);
                    if (!fgOk) {
                      vergleichsMeldungen.AppendLine("Fehler beim Ermitteln der Anzahl der Datensätze für Tabelle \"" + tabelle.Id + "\"");
                    }
                    else {
                      m_DB.Reader.Read();
                      // Converts the count to a 64-bit integer, whatever integer type the
                      // provider returns for COUNT(*).
                      long anzahl = Convert.ToInt64(m_DB.Reader.GetValue(0));
                      // If the first pass fails, anzahlOriginal stays 0, so a non-zero alternative
                      // count is then reported as a difference.
                      if (iDurchlauf == 0) {
                        anzahlOriginal = anzahl;
                      }
                      else if (anzahl != anzahlOriginal) {
                        vergleichsMeldungen.AppendLine("Unterschiedliche Anzahl an Datensätzen für Tabelle \"" + tabelle.Id + "\":");
                        vergleichsMeldungen.AppendLine(string.Format("Original: {0}\t\t\tAlternativ: {1}", anzahlOriginal, anzahl));
                        nAbweichungen++;
                      }
                    }
                  }
                }
              }
            }
          }
          // The comparison messages are appended after a blank line, following all per-table
          // entries.
          protokoll.WriteLine();
          protokoll.Write(vergleichsMeldungen.ToString());
        }
      }

      // Sums of the three change counters, so with log-only mode the message reports the changes
      // that would have been made.
      if (nHinzugefuegt + nAktualisiert + nGeloescht == 0L) {
        MessageBox.Show(m_Dol.Ueb("UDV", "Tabelle T_Sachdaten_Felder ist aktuell!"), m_Dol.Ueb("UDV", "Meldung"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else {
        MessageBox.Show(string.Format(m_Dol.Ueb("UDV", "in Tabelle T_Sachdaten_Felder wurden folgende Änderungen vorgenommen:\r\n{0} Datensätze aktualisiert\r\n{1} Datensätze hinzugefügt\r\n{2} Datensätze gelöscht"), nAktualisiert, nHinzugefuegt, nGeloescht), m_Dol.Ueb("UDV", "Meldung"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      // Errors or count differences alone are enough to open the report, even when nothing
      // changed.
      if (nFehler != 0L || nAktualisiert + nHinzugefuegt + nGeloescht != 0L || nAbweichungen != 0L) {
        Process.Start("notepad", protokollPfad);
      }
      // Restores the data source the form showed before the check, after the report has been
      // closed.
      DatenQuelleVerbinden(alteDatenQuelle);
    }

    /// <summary>
    /// Saves the cell, its displayed value and the row's key before editing, so the end handler can
    /// find the row after a sort and undo the edit.
    /// </summary>
    private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
      m_ZelleVorEdit = dataGridView1.CurrentCell;
      m_ZellenWertVorEdit = dataGridView1.CurrentCell.EditedFormattedValue.ToString();
      m_SchluesselWertEdit = "";
      // The key stays empty if it cannot be read from the row.
      if (!DataGrid_SchluesselFeld(e.RowIndex, m_TabellenInfo.SchluesselFeld, ref m_SchluesselWertEdit)) {
        m_SchluesselWertEdit = "";
      }
    }

    private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      // Mirrors the new value into the property grid entry with the same alias; Boolean fields
      // show the translated Ja for True, 1 or -1 and Nein otherwise.
      void AktualisiereEigenschaftsfenster(string ZellenWert, string SpaltenAlias)
      {
        foreach (PropertyGridEx.CustomProperty eigenschaft in EigFen.Item) {
          if (eigenschaft.Name == SpaltenAlias) {
            string feldName = "";
            FeldNameAusAlias(SpaltenAlias, ref feldName);
            if (((FeldInfo)m_MapFeldInfo[feldName]).FeldTyp == "Boolean") {
              if (Regex.IsMatch(ZellenWert, "True|1|-1", RegexOptions.IgnoreCase)) {
                eigenschaft.Value = m_Dol.Ueb("UDV", "Ja");
              }
              else {
                eigenschaft.Value = m_Dol.Ueb("UDV", "Nein");
              }
            }
            else {
              eigenschaft.Value = ZellenWert;
            }
            EigFen.Refresh();
            return;
          }
        }
      }

      // Header or row-header cells have a negative index and are ignored.
      if (e.RowIndex < 0 || e.ColumnIndex < 0) {
        return;
      }
      int schluesselSpalte = -1;
      int zeilenIndex = -1;

      // bei sortierter Spalte kann sich die Zeile verschoben haben: über den Schlüssel suchen
      if (dataGridView1.SortedColumn == dataGridView1.Columns[e.ColumnIndex]) {
        string schluesselFeldName = m_TabellenInfo.SchluesselFeld;
        FeldInfo schluesselFeld = m_MapFeldInfo[schluesselFeldName] as FeldInfo;
        if (schluesselFeld == null) {
          return;
        }
        foreach (DataGridViewColumn spalte in dataGridView1.Columns) {
          // The key column is found by its header text, which must equal the key field's Name.
          if (spalte.HeaderText == schluesselFeld.Name) {
            schluesselSpalte = spalte.Index;
            break;
          }
        }
        if (schluesselSpalte < 0) {
          return;
        }
        foreach (DataGridViewRow zeile in dataGridView1.Rows) {
          DataGridViewCell schluesselZelle = zeile.Cells[schluesselSpalte];
          // For reference key fields the raw cell value is compared, otherwise the formatted
          // display text is.
          if (!string.IsNullOrEmpty(schluesselFeld.Referenz_SQL) || !string.IsNullOrEmpty(schluesselFeld.HierSQLRef)) {
            if (schluesselZelle.Value.ToString() == m_SchluesselWertEdit) {
              zeilenIndex = zeile.Index;
              break;
            }
            continue;
          }
          if (schluesselZelle.FormattedValue.ToString() == m_SchluesselWertEdit) {
            zeilenIndex = zeile.Index;
            break;
          }
        }
        // If no row carries the saved key, the edit is dropped without writing anything.
        if (zeilenIndex < 0) {
          return;
        }
      }
      else {
        zeilenIndex = e.RowIndex;
      }

      DataGridViewCell zelle = dataGridView1.Rows[zeilenIndex].Cells[e.ColumnIndex];
      m_ZellenWertNachEdit = zelle.EditedFormattedValue.ToString();
      string zellenWert = m_ZellenWertNachEdit;
      try {
        string spaltenAlias = dataGridView1.Columns[e.ColumnIndex].HeaderText;
        // The tag column does not write to the database; a parseable true/false toggles the marker
        // of the current key.
        if (spaltenAlias == _tagManager.SpaltenName) {
          if (bool.TryParse(zelle.EditedFormattedValue.ToString(), out bool fgMarkiert)) {
            if (!string.IsNullOrEmpty(m_SchluesselWert?.ToString())) {
              SchalteMarkerUm(m_SchluesselWert, fgMarkiert);
            }
          }
          return;
        }
        string feldName = "";
        FeldNameAusAlias(spaltenAlias, ref feldName);
        FeldInfo feld = (FeldInfo)m_MapFeldInfo[feldName];

        // Wert unverändert: ursprünglichen Wert wiederherstellen
        if (m_ZellenWertVorEdit == m_ZellenWertNachEdit) {
          if (string.IsNullOrEmpty(m_ZellenWertVorEdit)) {
            zelle.Value = DBNull.Value;
          }
          else {
            DataGridViewCheckBoxCell checkBoxZelle = zelle as DataGridViewCheckBoxCell;
            if (checkBoxZelle != null) {
              // On Jet and Postgres checkbox cells hold bools; elsewhere they hold a bool or the
              // cell's TrueValue/FalseValue, depending on the column's value type.
              if (Erweiterungen.In(m_DBMS, new[] { DBMS.Jet, DBMS.Postgres })) {
                zelle.Value = bool.Parse(m_ZellenWertVorEdit);
              }
              else {
                zelle.Value = zelle.ValueType.Name == "Boolean"
                  ? (object)bool.Parse(m_ZellenWertVorEdit)
                  : (bool.Parse(m_ZellenWertVorEdit) ? checkBoxZelle.TrueValue : checkBoxZelle.FalseValue);
              }
            }
            else {
              zelle.Value = m_ZellenWertVorEdit;
            }
          }
          // Reference fields get the value that m_MapReferenzen holds for the old text, or DBNull
          // if it has none.
          if (feld != null && feld.Referenz_SQL != "") {
            if (m_MapReferenzen.ContainsKey(m_ZellenWertVorEdit) && !string.IsNullOrEmpty(m_MapReferenzen[m_ZellenWertVorEdit])) {
              zelle.Value = m_MapReferenzen[m_ZellenWertVorEdit];
            }
            else {
              zelle.Value = DBNull.Value;
            }
          }
          return;
        }

        // Fields with a HierName are not edited in the grid; the old value is put back.
        if (feld != null && feld.HierName != "") {
          zelle.Value = m_ZellenWertVorEdit;
          return;
        }

        // Selection fields other than multiple-choice or suggestion controls are only written when
        // the combo edit flag is set; the flag is reset after one use.
        if (!string.IsNullOrEmpty(feld?.Auswahl_SQL) && !Regex.IsMatch(feld.Steuerelement, "Mehrfachauswahl$|Vorschläge$")) {
          if (!m_fgAuswahlComboEdit) {
            zelle.Value = m_ZellenWertVorEdit;
          }
          else {
            m_fgAuswahlComboEdit = false;
            FeldUpdate(feld.Name, m_ZellenWertNachEdit, m_SchluesselWertEdit, true, false, null);
            zelle.Value = !string.IsNullOrEmpty(m_ZellenWertNachEdit) ? (object)m_ZellenWertNachEdit : DBNull.Value;
          }
          AktualisiereEigenschaftsfenster(zellenWert, spaltenAlias);
          return;
        }

        // For a filled reference field the displayed text is passed on instead of the edited
        // value.
        if (!string.IsNullOrEmpty(feld?.Referenz_SQL) && !string.IsNullOrEmpty(zellenWert)) {
          zellenWert = zelle.FormattedValue.ToString();
        }

        // An invalid value reverts the cell and moves the focus back to the edited cell.
        if (!FeldWertValidieren(spaltenAlias, m_ZellenWertNachEdit)) {
          zelle.Value = m_ZellenWertVorEdit;
          dataGridView1.CurrentCell = m_ZelleVorEdit;
          return;
        }

        string schluessel = m_SchluesselWertEdit;
        // When the key column itself is edited, the update must address the row by its old key. If
        // that key is a reference, the old display value is first turned back into its key through
        // Referenz_SQL, on a different data source if one is set, which is reconnected afterwards.
        if (feldName == m_TabellenInfo.SchluesselFeld) {
          schluessel = m_ZellenWertVorEdit;
          feld = m_MapFeldInfo[m_TabellenInfo.SchluesselFeld] as FeldInfo;
          if (feld.Referenz_SQL != "") {
            string sql = string.Format("SELECT Schluessel FROM ( {0} ) {1} WHERE Wert = '{2}'", feld.Referenz_SQL, m_SubSQLAlias, Erweiterungen.AlsTextFuerSql(schluessel));
            string datenQuelle = m_TabellenInfo.DatenQuelle;
            if (!string.IsNullOrWhiteSpace(feld.AbweichendeDatenquelle)) {
              DatenQuelleVerbinden(feld.AbweichendeDatenquelle);
            }
            sql = PlatzhalterErsetzen(sql);
            if (!m_DB.SQLAbfrage(sql)) {
              if (!string.IsNullOrWhiteSpace(feld.AbweichendeDatenquelle)) {
                DatenQuelleVerbinden(datenQuelle);
              }
              return;
            }
            if (m_DB.Reader.Read()) {
              schluessel = m_DB.Reader["Schluessel"].ToString();
              m_DB.Reader.Close();
            }
            if (!string.IsNullOrWhiteSpace(feld.AbweichendeDatenquelle)) {
              DatenQuelleVerbinden(datenQuelle);
            }
          }
        }

        // A failed write reverts the cell just as a failed validation does; the property grid is
        // updated only after success.
        if (!FeldUpdate(spaltenAlias, zellenWert, schluessel, true, false, null)) {
          zelle.Value = m_ZellenWertVorEdit;
          dataGridView1.CurrentCell = m_ZelleVorEdit;
          return;
        }
        AktualisiereEigenschaftsfenster(zellenWert, spaltenAlias);
      }
      catch (Exception ex) {
        MeldungsFenster.Zeigen(ex);
      }
    }

    #endregion Formular-Ereignisse
  }
}
