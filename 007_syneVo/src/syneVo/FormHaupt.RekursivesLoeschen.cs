/*
 * Gathers cascade deletions, archives history entries, and handles the tree view and toolbar
 * events of the main form. DatensaetzeLoeschen starts at level 1, resets the shared list
 * m_LoeInfoFeld and adds one DELETE statement per table. It then recurses into dependent tables
 * and collects DatensaetzeArchiv entries for tables with history turned on.
 * ArchivierungDurchfuehren processes such an entry key by key: BezeichnerErmitteln finds the
 * label, InitialisierungDurchfuehren seeds the history, and four archive statements follow. The
 * tree handlers set node images by level, rebuild nodes on expand and refill the grid on
 * selection.
 */
using SYVELIO;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using PropertyGridEx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using cvBRIDETEC;

namespace syneVo
{
  public partial class FormHaupt : Form
  {
    #region Lokale Funktionen

    /// <summary>
    /// Handles each key of da on its own and returns false at the first failed step, so keys
    /// processed before that keep their archived state. After a connection has been opened for a
    /// key, every later exit from the loop closes it first.
    /// </summary>
    private bool ArchivierungDurchfuehren(DatensaetzeArchiv da)
    {
      Hashtable MapFeldInfoArchivierung = new Hashtable();
      // Fills a map from field name to FeldInfo for the table being archived; the key field's
      // entry controls how keys are quoted in the called methods.
      FeldInfoLesen(da.m_TabInfo, ref MapFeldInfoArchivierung);
      FeldInfo FIKeyArchivierung = (FeldInfo)MapFeldInfoArchivierung[da.m_TabInfo.SchluesselFeld];

      foreach (var schluessel in da.m_Schluessel)
      {
        // Quell-DB, aus der die Datensätze stammem
        DBFactory DBArchiv = new DBFactory();
        // These start values are only defaults, because DatenQuelleVerbinden can overwrite all
        // three through ref.
        DBMS DBMSArchiv = DBMS.Oracle;
        string archivMDB = m_TabellenInfo.DatenQuelle;
        // Connects to the data source of the table currently shown (m_TabellenInfo), not that of
        // da.m_TabInfo.
        if (!DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle, ref DBArchiv, ref DBMSArchiv, ref archivMDB))
        {
          return false;
        }

        // Each key increments the transaction number, so all rows written for one key share one
        // NR_TRANSAKTION value and the next key gets the next number.
        m_SchluesselFeldWertHist = schluessel;
        m_NrTransaktionHist++;

        string bezeichnerWert = "";
        // The label must be read before initialization, because InitialisierungDurchfuehren needs
        // it and closes the connection it was given.
        if (!BezeichnerErmitteln(DBArchiv, da.m_TabInfo, FIKeyArchivierung, schluessel, ref bezeichnerWert))
        {
          DBArchiv.Schliessen();
          return false;
        }

        // Wenn für einen Datensatz die Archivierung noch nicht initialisiert ist, dann erfolgt dies hier,
        // indem die Archivdb mit allen Feldern und den aktuell gültigen Werten initialisiert wird.
        // Die Werte werden der originalen DB entnommen.
        if (!InitialisierungDurchfuehren(DBArchiv, da.m_TabInfo, MapFeldInfoArchivierung, FIKeyArchivierung, schluessel, bezeichnerWert))
        {
          DBArchiv.Schliessen();
          return false;
        }

        // The order of these statements matters: history is copied before it is deleted, and old
        // deletions are relabelled before the new 'Löschung' row is inserted, so only the copied
        // rows become 'Löschung (Archiv)'.
        List<string> SQLArchivInsertUpdate = new List<string>();

        // Aktionen in der Archiv-Datenbank: Die aktuellen Aktionen werden ins Archiv kopiert inkl. der neuen Aktionen
        string sql = @"
INSERT INTO {0} (`DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`FELD_ALIAS`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,`ID_TRANSAKTION`,`NR_TRANSAKTION`)
          SELECT `DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`FELD_ALIAS`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,'{1}',{2} FROM {3} WHERE `DATENQUELLE` = '{4}' AND `TABELLE` = '{5}' AND `ID_DATENSATZ` = {6}";
        // Keys that do not start with a quote are wrapped: 42 becomes '42', while 'ABC' stays
        // unchanged. The copied rows get the current ID_TRANSAKTION and NR_TRANSAKTION in place of
        // their own.
        sql = String.Format(sql, m_TabellenInfo.Tabelle_Archivierung, m_IdTransaktionHist, m_NrTransaktionHist, m_TabellenInfo.Tabelle_Historisierung, da.m_TabInfo.DatenQuelle, da.m_TabInfo.Tabelle,
          schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel);
        // SQL Server, Postgres and SQLite get double quotes in place of backticks; any other DBMS
        // keeps the backticks.
        if (da.m_DBMSArchiv == DBMS.SQLServer)
        {
          sql = sql.Replace("`", "\"");
        }
        else if (da.m_DBMSArchiv == DBMS.Postgres || da.m_DBMSArchiv == DBMS.SQLite)
        {
          sql = sql.Replace("`", "\"");
        }
        SQLArchivInsertUpdate.Add(sql);

        // Aktionen in der Archiv-Datenbank: Die alten Löschungen werden klar als Archivierung deklariert
        sql = "UPDATE {0} SET `AKTION` = 'Löschung (Archiv)' WHERE `AKTION` = 'Löschung' AND `DATENQUELLE` = '{1}' AND `TABELLE` = '{2}' AND `ID_DATENSATZ` = {3}";
        sql = String.Format(sql, m_TabellenInfo.Tabelle_Archivierung, da.m_TabInfo.DatenQuelle, da.m_TabInfo.Tabelle,
          schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel);
        if (da.m_DBMSArchiv == DBMS.SQLServer)
        {
          sql = sql.Replace("`", "\"");
        }
        else if (da.m_DBMSArchiv == DBMS.Postgres || da.m_DBMSArchiv == DBMS.SQLite)
        {
          sql = sql.Replace("`", "\"");
        }
        SQLArchivInsertUpdate.Add(sql);

        // Löschung in Archiv klar hinterlegen
        string DatenArchiv = DateTime.Now.ToString("dd.MM.yyyy");
        // Turns the dd.MM.yyyy date into an SQL literal for the history DBMS (m_DBMSHist),
        // although the statements run on the archive connection.
        if (!GibSQLFeldwert(ref DatenArchiv, m_DBMSHist, "DateTime"))
        {
          DBArchiv.Schliessen();
          return false;
        }

        // With m_fgHistMitMillisec the time has four fractional digits, for example 14:03:07.1234,
        // otherwise 14:03:07.
        string UhrzeitArchiv = m_fgHistMitMillisec ? DateTime.Now.ToString("HH:mm:ss.ffff") : DateTime.Now.ToString("HH:mm:ss");
        if (!GibSQLFeldwert(ref UhrzeitArchiv, m_DBMSHist, "String"))
        {
          DBArchiv.Schliessen();
          return false;
        }

        string benutzerName = System.Environment.UserName;
        if (!GibSQLFeldwert(ref benutzerName, m_DBMSHist, "String"))
        {
          DBArchiv.Schliessen();
          return false;
        }

        sql = @"
INSERT INTO {0} (`DATENQUELLE`,`TABELLE`,`ID_UDV_TABELLE`,`ID_DATENSATZ`,`BEZEICHNER_DATENSATZ`,`FELD`,`WERT`,`AKTION`,`ART`,`DATUM`,`UHRZEIT`,`BENUTZER`,`ID_TRANSAKTION`,`NR_TRANSAKTION`)
VALUES ({1},{2},{3},{4},{5},{6},{7},'Löschung','manuell',{8},{9},{10},{11},{12})";
        // The label column gets "Bezeichner: value" with quotes doubled, so label Name and value
        // O'Brien give 'Name: O''Brien'; with no value it is ''. FELD holds the key field name and
        // WERT the key.
        sql = String.Format(sql, m_TabellenInfo.Tabelle_Archivierung, "'" + da.m_TabInfo.DatenQuelle + "'", "'" + da.m_TabInfo.Tabelle + "'", "'" + da.m_TabInfo.Id + "'",
          schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel,
          "'" + (!String.IsNullOrWhiteSpace(bezeichnerWert) ? da.m_TabInfo.Bezeichner + ": " + bezeichnerWert : "").Replace("'", "''") + "'", "'" + m_TabellenInfo.SchluesselFeld + "'",
          schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel, DatenArchiv, UhrzeitArchiv, benutzerName, "'" + m_IdTransaktionHist + "'", m_NrTransaktionHist);
        if (da.m_DBMSArchiv == DBMS.SQLServer)
        {
          sql = sql.Replace("`", "\"");
        }
        else if (da.m_DBMSArchiv == DBMS.Postgres || da.m_DBMSArchiv == DBMS.SQLite)
        {
          sql = sql.Replace("`", "\"");
        }
        SQLArchivInsertUpdate.Add(sql);

        // Löschen in History
        sql = "DELETE FROM {0} WHERE `DATENQUELLE` = '{1}' AND `TABELLE` = '{2}' AND `ID_DATENSATZ` = {3}";
        sql = String.Format(sql, m_TabellenInfo.Tabelle_Historisierung, da.m_TabInfo.DatenQuelle, da.m_TabInfo.Tabelle,
          schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel);
        if (da.m_DBMSArchiv == DBMS.SQLServer)
        {
          sql = sql.Replace("`", "\"");
        }
        else if (da.m_DBMSArchiv == DBMS.Postgres || da.m_DBMSArchiv == DBMS.SQLite)
        {
          sql = sql.Replace("`", "\"");
        }
        SQLArchivInsertUpdate.Add(sql);

        // Runs the statements one at a time on da.m_DBArchiv without a transaction; if one fails,
        // the ones before it stay applied.
        foreach (string s in SQLArchivInsertUpdate)
        {
          if (!da.m_DBArchiv.SQLAktion(s))
          {
            DBArchiv.Schliessen();
            return false;
          }
        }

        // The special functions run once per archived key, after its statements.
        if (!String.IsNullOrWhiteSpace(m_TabellenInfo.SonderfunktionenNachHistorisierung))
        {
          SonderfunktionenAusfuehren(m_TabellenInfo.SonderfunktionenNachHistorisierung);
        }

        DBArchiv.Schliessen();
      }

      return true;
    }

    /// <summary>
    /// Reads the source row for the key and builds an "Initialisierung" history statement for each
    /// column not yet in history. It closes DB on success, then writes every statement to m_DBHist
    /// in one transaction. It returns false if the query fails, finds no row, or any insert fails.
    /// </summary>
    public bool InitialisierungDurchfuehren(DBFactory DB, TabellenInfo TabInfo, Hashtable MapFeldInfo, FeldInfo FIKey, string schluessel, string BezeichnerWert)
    {
      // Non-String keys are inserted unquoted (WHERE ID = 42), String keys are quoted (WHERE ID =
      // '42').
      string sql = String.Format("SELECT * FROM {0} WHERE {1} = {2}",
                                 TabInfo.Tabelle, TabInfo.SchluesselFeld, (FIKey.FeldTyp != "String" ? schluessel :
                                   (schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel)));
      if (!DB.SQLAbfrage(sql))
      {
        if ((DB.Reader != null) && (!DB.Reader.IsClosed))
        {
          DB.Reader.Close();
        }
        return false;
      }

      if (!DB.Reader.HasRows)
      {
        if ((DB.Reader != null) && (!DB.Reader.IsClosed))
        {
          DB.Reader.Close();
        }
        return false;
      }

      List<string> SQLInsert_Historie = new List<string>();
      // Only the first row is read; further rows with the same key are ignored.
      if (DB.Reader.Read())
      {
        for (int i = 0; i < DB.Reader.FieldCount; i++)
        {
          // The name is uppercased before the map lookup, so a field is only found when the map
          // key is uppercase too.
          string f = DB.Reader.GetName(i).ToUpper();
          // A DBNull value turns into an empty string here.
          string w = DB.Reader[i].ToString().Trim();
          // A field missing from the map is recorded as type String with an empty alias.
          string datatype = "String";
          string falias = "";

          // Wenn Feld dieses Datensatzes noch nicht zur Archivierung hinzugefügt wurde, dann fülle die Archiv-Datenbank mit dem ursprünglichen Datensatz auf
          if (!PruefeHistorisierung(TabInfo.Tabelle_Historisierung, TabInfo.DatenQuelle, TabInfo.Tabelle, f, schluessel))
          {
            FeldInfo FI = (FeldInfo)MapFeldInfo[f];
            if (FI != null)
            {
              datatype = FI.FeldTyp;
              falias = FI.FeldAlias;
            }

            string SQLUpdate = GibHistorisierungsSQL(TabInfo.DatenQuelle, TabInfo.Tabelle, TabInfo.Id, f, falias, w, datatype, schluessel,
              !String.IsNullOrWhiteSpace(BezeichnerWert) ? TabInfo.Bezeichner + ": " + BezeichnerWert : "", "Initialisierung", "automatisch");
            SQLInsert_Historie.Add(SQLUpdate);
          }
        }
      }
      if ((DB.Reader != null) && (!DB.Reader.IsClosed))
      {
        DB.Reader.Close();
      }
      // The caller's connection is closed here, so it cannot be queried again after this call.
      DB.Schliessen();

      // All-or-nothing: one failed insert rolls back every insert made for this row.
      m_DBHist.TransaktionBeginnen();

      foreach (string s in SQLInsert_Historie)
      {
        if (!m_DBHist.SQLAktion(s))
        {
          m_DBHist.TransaktionAbbrechen();
          return false;
        }
      }
      m_DBHist.TransaktionBeenden();

      return true;
    }

    // Ermittelt den Bezeichnerwert eines Datensatzes
    public bool BezeichnerErmitteln(DBFactory DB, TabellenInfo TabInfo, FeldInfo FIKey, string schluessel, ref string BezeichnerWert)
    {
      // Als Erstes versuchen wir entsprechend der Rechteverwaltung nur berechtigte Daten auszulesen.
      // Versagt dies, dann behandeln wir die Tabelle entsprechend als komplett ohne Rechteverwaltung.
      string sql = String.IsNullOrWhiteSpace(TabInfo.SQL_MutterIdKlausel) ?
        String.Format("SELECT {0} FROM ({1}) WHERE {2} = {3}", new object[] { TabInfo.BezeichnerFeld, TabInfo.SQL.Replace("^MutterIdKlausel", ""),
             TabInfo.SchluesselFeld, FIKey.FeldTyp != "String" ? schluessel : (schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel) }) :
        String.Format("SELECT {0} FROM ({1})", TabInfo.BezeichnerFeld,
             TabInfo.SQL.Replace("^MutterIdKlausel", String.Format("AND {0} = {1}", TabInfo.SchluesselFeld, FIKey.FeldTyp != "String" ? schluessel :
                   (schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel))));
      // First query: without a parent clause the table SQL is wrapped and filtered by key.
      // Otherwise "AND key = value" replaces ^MutterIdKlausel, so for key 7 the placeholder
      // becomes "AND ID = 7". If this fails, the key-only form below runs as a fallback.
      if (!DB.SQLAbfrage(sql))
      {
        if (DB.Reader != null && !DB.Reader.IsClosed)
        {
          DB.Reader.Close();
        }

        sql = String.Format("SELECT {0} FROM ({1}) WHERE {2} = {3}", new object[] { TabInfo.BezeichnerFeld, TabInfo.SQL.Replace("^MutterIdKlausel", ""),
             TabInfo.SchluesselFeld, FIKey.FeldTyp != "String" ? schluessel : (schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel) });
        if (!DB.SQLAbfrage(sql))
        {
          if (DB.Reader != null && !DB.Reader.IsClosed)
          {
            DB.Reader.Close();
          }
          return false;
        }
      }

      // An empty result from whichever query ran last leads to one more key-only query.
      if (!DB.Reader.HasRows)
      {
        if (DB.Reader != null && !DB.Reader.IsClosed)
        {
          DB.Reader.Close();
        }

        sql = String.Format("SELECT {0} FROM ({1}) WHERE {2} = {3}", new object[] { TabInfo.BezeichnerFeld, TabInfo.SQL.Replace("^MutterIdKlausel", ""),
             TabInfo.SchluesselFeld, FIKey.FeldTyp != "String" ? schluessel : (schluessel.Substring(0, 1) != "'" ? ("'" + schluessel + "'") : schluessel) });
        if (!DB.SQLAbfrage(sql))
        {
          if (DB.Reader != null && !DB.Reader.IsClosed)
          {
            DB.Reader.Close();
          }
          return false;
        }
      }

      // Returns true even if no row is found; BezeichnerWert then keeps what the caller passed in.
      // Only the first column of the first row is used.
      if (DB.Reader.HasRows)
      {
        if (DB.Reader.Read())
        {
          BezeichnerWert = DB.Reader[0].ToString().Trim();
        }
      }

      return true;
    }

    #endregion

    #region Rekursives Löschen

    public bool DatensaetzeLoeschen(int Stufe, string TabId, string SchluesselListe)
    {
      // Splits on commas without trimming, so "a,,b" yields an empty middle entry. A list made
      // only of empty entries is handled as empty by the overload.
      return DatensaetzeLoeschen(Stufe, TabId, SchluesselListe.Split(','));
    }

    /// <summary>
    /// Adds one LoeInfo per visited table to m_LoeInfoFeld and walks dependent tables depth-first
    /// at Stufe + 1. The DELETE statements are only collected here, not run. Archive entries for
    /// tables with history are appended to DatensaetzeLoeschen.
    /// </summary>
    public bool DatensaetzeLoeschen(int Stufe, string TabId, string[] SchluesselListe, ref List<DatensaetzeArchiv> DatensaetzeLoeschen)
    {
      // An empty list, or one made only of empty entries (such as "".Split(',')), ends the call as
      // a success and records nothing.
      if (SchluesselListe.Length == 0 || SchluesselListe.All(e => String.IsNullOrEmpty(e)))
      {
        return true;
      }

      // Level 1 marks a new run, so the shared list and the maximum level reset only when callers
      // start at 1.
      if (Stufe == 1)
      {
        m_LoeInfoFeld.Clear();
        m_LoeStufeMax = 1;
      }

      if (Stufe > m_LoeStufeMax)
      {
        m_LoeStufeMax = Stufe;
      }

      // Tabelleninformationen holen
      TabellenInfo TabInfo = new TabellenInfo();
      if (!TabellenInfoLesen(TabId, ref TabInfo))
      {
        return false;
      }

      // Löschinformationen anlegen
      string SchluesselListeMitKomma = string.Empty;
      bool mehrAls1000Oracle = SchluesselListe.Length > 1000 && m_DB.Provider.Contains("Oracle");
      if (mehrAls1000Oracle)
      {
        // Oracle erlaubt in einer IN-Liste maximal 1000 Einträge, daher Vergleich über Tupel
        SchluesselListeMitKomma = string.Join(",", SchluesselListe.Select(e => "(1," + e + ")"));
      }
      else
      {
        SchluesselListeMitKomma = string.Join(",", SchluesselListe);
      }
      // The table's entry is added before any of its dependents', so m_LoeInfoFeld lists parents
      // ahead of their descendants, each tagged with its level.
      LoeInfo LoeInfo = new LoeInfo();
      LoeInfo.Stufe = Stufe;
      LoeInfo.TabId = TabId;
      LoeInfo.TabTitel = TabInfo.Titel;
      // With the tuple form the statement reads like DELETE FROM T WHERE (1, ID) IN
      // ((1,'a'),(1,'b')).
      string schluesselFeldLoeschen = mehrAls1000Oracle ? "(1, " + TabInfo.SchluesselFeldMitTrenner + ")" : TabInfo.SchluesselFeldMitTrenner;
      LoeInfo.SQL = String.Format("DELETE FROM {0} WHERE {1} IN ({2})",
        TabInfo.TabelleMitTrenner, schluesselFeldLoeschen, SchluesselListeMitKomma);
      m_LoeInfoFeld.Add(LoeInfo);

      // Alle abhängigen Tabellen, die als DB-Tabelle gelöscht werden müssen, ermitteln
      List<string> tabIdFeld = new List<string>();

      // Finds direct children (by MutterId) and referenced subtables that are both flagged
      // alsUnterTabelleLoeschen. UNION ALL keeps duplicates, so a table reached both ways is
      // processed twice.
      string sql = String.Format(@"
SELECT 
  Id
FROM
  T_Sachdaten_Tabellen
WHERE
      MutterId = '{0}'
  AND alsUnterTabelleLoeschen = true

UNION ALL

SELECT
  t.Id
FROM
  T_Sachdaten_Tabellen t,
  T_Untertabellen_Referenzen ur
WHERE
      ur.id_MutterTabelle = '{0}'
  AND ur.id_Untertabelle = t.id
  AND alsUnterTabelleLoeschen = true", TabId);
      if (!m_DBPara.SQLAbfrage(sql))
      {
        return false;
      }

      using (OleDbDataReader rdr = m_DBPara.Reader)
      {
        while (rdr.Read())
        {
          string id = rdr["Id"].ToString().Trim();
          // Only tables present in m_MapTabSchreiben are followed.
          if (m_MapTabSchreiben.ContainsKey(id))
          {
            tabIdFeld.Add(id);
          }
        }
      }

      // Schleife ueber abhängige Tabellen, die als DB-Tabelle gelöscht werden müssen
      foreach (string TabIdFeld in tabIdFeld)
      {
        // More than 1000 Oracle keys are accepted only when the table has no dependent tables to
        // follow.
        if (mehrAls1000Oracle)
        {
          SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie maximal 1000 Datensätze aus.");
          return false;
        }

        DatensaetzeArchiv da = new DatensaetzeArchiv();
        TabellenInfo tabInfoFeld = new TabellenInfo();
        TabellenInfoLesen(TabIdFeld, ref tabInfoFeld);
        da.m_TabInfo = tabInfoFeld;

        // TabInfo is reread next for the dependent table; the parent's LoeInfo has already been
        // built, so it is unaffected.
        List<string> ListeFeld = new List<string>();

        // TabellenInfo des Feldes ermitteln
        if (!TabellenInfoLesen(TabIdFeld, ref TabInfo))
        {
          return false;
        }

        // Schlüsselfelder der Datensätze, die von der Löschung betroffen sind, ermitteln
        sql = String.Format("SELECT {0} FROM ( {1} ) {2}",
          TabInfo.SchluesselFeld, TabInfo.SQL, m_SubSQLAlias);
        // The parent's joined key list replaces ^MutterId in the child's clause, and that clause
        // then replaces ^MutterIdKlausel in the child's SQL. This way only rows belonging to the
        // deleted parents are selected.
        string sql_MutterIdKlausel = TabInfo.SQL_MutterIdKlausel.Replace("^MutterId", SchluesselListeMitKomma);
        sql = sql.Replace("^MutterIdKlausel", sql_MutterIdKlausel);

        // falls Spatialite, SQL für externe MDB anpassen
        SQLExterneMDB(ref sql);
        sql = PlatzhalterErsetzen(sql);

        if (!m_DB.SQLAbfrage(sql))
        {
          return false;
        }

        using (DbDataReader rdrFeld = m_DB.Reader)
        {
          while (rdrFeld.Read())
          {
            string schluessel = m_DB.Reader[TabInfo.SchluesselFeld].ToString().Trim();
            // IsMatch matches part of the type name and ignores case, so "System.String" matches.
            // Keys of other types are added unchanged.
            if (Regex.IsMatch(TabInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase))
            {
              schluessel = SYVELIO.Allgemein.SQLStringListe(schluessel);
            }
            else if (Regex.IsMatch(TabInfo.SchluesselFeld_Typ, "Guid", RegexOptions.IgnoreCase))
            {
              schluessel = SYVELIO.Allgemein.SQLGuidListe(schluessel);
            }
            ListeFeld.Add(schluessel);
            // Only keys of tables with history turned on are collected for archiving.
            if (da.m_TabInfo.Historisierung_aktiv)
            {
              da.m_Schluessel.Add(schluessel);
            }
          }
        }

        if (ListeFeld.Count > 0)
        {
          // Alle abhängigen Datensätze löschen
          if (!this.DatensaetzeLoeschen(Stufe + 1, TabIdFeld, ListeFeld.ToArray(), ref DatensaetzeLoeschen))
          {
            return false;
          }
        }

        // The entry is added after all of its descendants', so deeper tables come first in the
        // archive list.
        if (da.m_TabInfo.Historisierung_aktiv)
        {
          DatensaetzeLoeschen.Add(da);
        }
      }

      return true;
    }

    public bool DatensaetzeLoeschen(int Stufe, string TabId, string[] SchluesselListe)
    {
      // The archive list is thrown away, so only m_LoeInfoFeld results from this overload.
      List<DatensaetzeArchiv> de = new List<DatensaetzeArchiv>();
      return DatensaetzeLoeschen(Stufe, TabId, SchluesselListe, ref de);
    }

    #endregion

    private void BaumStruktur_AfterCollapse(object sender, TreeViewEventArgs e)
    {
      if (e.Node == null)
      {
        return;
      }

      // Every node's Tag must be a BaumStrukturKnotenInfo, otherwise this cast throws.
      int stufe = ((BaumStrukturKnotenInfo)e.Node.Tag).Stufe;

      // Levels cycle in steps of six: level 7 gives 1 and ImageIndex 1, level 6 gives 6 and
      // ImageIndex 11. The +0.1 cast returns the remainder unchanged.
      if (stufe % 6 == 0)
      {
        stufe = 6;
      }
      else
      {
        stufe = (int)((stufe % 6) + 0.1);
      }
      e.Node.ImageIndex = (stufe - 1) * 2 + 1;
      e.Node.TreeView.Refresh();
    }

    private void BaumStruktur_AfterExpand(object sender, TreeViewEventArgs e)
    {
      BaumStrukturKnotenInfo BaumKInfo = (BaumStrukturKnotenInfo)e.Node.Tag;
      int stufe = BaumKInfo.Stufe;

      if (stufe % 6 == 0)
      {
        stufe = 6;
      }
      else
      {
        stufe = (int)((stufe % 6) + 0.1);
      }
      // Expanded nodes use the even index right after the collapsed one, so level 1 gets 2.
      e.Node.ImageIndex = (stufe - 1) * 2 + 2;

      // The first root node only gets its image updated; its children are not rebuilt.
      if (BaumStruktur.Nodes.Count > 0 && BaumStruktur.Nodes[0] == e.Node)
      {
        return;
      }

      try
      {
        // Folder nodes are rebuilt with an empty key, object nodes with their own key value.
        if (BaumKInfo.Art == BaumStrukturKnotenInfo.eArt.Ordner)
        {
          BaumStrukturAufbauen(e.Node, BaumKInfo.TabId, "");
        }
        else if (BaumKInfo.Art == BaumStrukturKnotenInfo.eArt.Objekt)
        {
          BaumStrukturAufbauen(e.Node, BaumKInfo.TabId, BaumKInfo.SchluesselWert);
        }
      }
      catch (Exception ex)
      {
        SYVELIO.MeldungsFenster.Zeigen(ex.Message);
        return;
      }

      if (e.Node.TreeView != null)
      {
        e.Node.TreeView.Refresh();
      }
    }

    private void BaumStruktur_AfterSelect(object sender, TreeViewEventArgs e)
    {
      try
      {
        // Selections that happen while the tree is being filled are ignored.
        if (m_BaumStrukturWirdGefuellt || e.Node == null)
        {
          return;
        }

        // Saves the column layout before the grid is refilled for the new table.
        DataGridSpaltenSpeichern();

        BaumStrukturKnotenInfo BaumKInfo = (BaumStrukturKnotenInfo)e.Node.Tag;
        if (BaumKInfo.TabId == "")
        {
          return;
        }

        // For an object node the grandparent supplies the parent key; for any other node the
        // direct parent does.
        BaumStrukturKnotenInfo BaumKInfoMutter = null;
        if (BaumKInfo.Art == BaumStrukturKnotenInfo.eArt.Objekt)
        {
          if (e.Node.Parent != null)
          {
            BaumKInfoMutter = (BaumStrukturKnotenInfo)e.Node.Parent.Parent.Tag;
          }
        }
        else
        {
          BaumKInfoMutter = (BaumStrukturKnotenInfo)e.Node.Parent.Tag;
        }

        TabellenInfoLesen(BaumKInfo.TabId, ref m_TabellenInfo);

        if (BaumKInfoMutter != null)
        {
          m_TabellenInfo.MutterIdWert = BaumKInfoMutter.SchluesselWert;
        }

        m_BaumStrukturKlick = true;

        string SchluesselWert = BaumKInfo.SchluesselWert;

        // Only the exact type name "Guid" triggers this conversion here.
        if (m_TabellenInfo.SchluesselFeld_Typ == "Guid")
        {
          SchluesselWert = SYVELIO.Allgemein.SQLGuidListe(SchluesselWert);
        }

        // Schlüssel nur bei Einträgen übernehmen
        if (BaumKInfo.Art != BaumStrukturKnotenInfo.eArt.Objekt)
        {
          SchluesselWert = "";
        }

        DataGridFuellen(SchluesselWert, false, false, true);

        // Remembers the selected node and its colours in BaumTabellen, marks it red on white, then
        // clears the selection.
        if (BaumTabellen.SelectedNode != null)
        {
          m_BaumStrukturKnotenFarbig = BaumTabellen.SelectedNode;
          m_BaumStrukturKnotenForeColor = BaumTabellen.SelectedNode.ForeColor;
          m_BaumStrukturKnotenBackColor = BaumTabellen.SelectedNode.BackColor;
          BaumTabellen.SelectedNode.BackColor = Color.Red;
          BaumTabellen.SelectedNode.ForeColor = Color.White;
          BaumTabellen.SelectedNode = null;
        }

        if (m_FormDoku != null)
        {
          m_FormDoku.BringToFront();
        }
      }
      catch (Exception ex)
      {
        SYVELIO.MeldungsFenster.Zeigen(ex);
      }
    }

    private void BaumStruktur_DoubleClick(object sender, EventArgs e)
    {
      TreeNode AktKnoten = BaumStruktur.SelectedNode;

      // A double-click on a folder creates a new record only in write mode and only while the New
      // button is enabled.
      if (AktKnoten != null && ((BaumStrukturKnotenInfo)AktKnoten.Tag).Art == BaumStrukturKnotenInfo.eArt.Ordner && m_ModusAktuell == Modus.Schreiben && bnDatensatzNeu.Enabled)
      {
        bnDatensatzNeu_Click(null, null);
      }
    }

    private void BaumTabellen_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
      DataGridSpaltenSpeichern();
    }

    private void bnBaumTabellenAufbauen_Click(object sender, EventArgs e)
    {
      BaumTabellenAufbauen("");
    }

    private void bnAccessOeffnen_Click(object sender, EventArgs e)
    {
      try
      {
        Process.Start(m_MDBParaPfad);
      }
      catch (Exception ex)
      {
        MeldungsFenster.Zeigen(ex);
      }
    }

    private void bnErsetzen_Click(object sender, EventArgs e)
    {
      // The column header of the current grid cell is preselected as the field to replace.
      FormErsetzen f = new FormErsetzen(this);
      DataGridViewCell cell = dataGridView1.CurrentCell;
      if (cell != null)
      {
        f.m_FeldNameVorwahl = cell.OwningColumn.HeaderText;
      }
      f.m_DataGrid = dataGridView1;
      f.ShowDialog();
    }
  }
}
