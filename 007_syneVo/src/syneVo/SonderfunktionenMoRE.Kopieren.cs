/*
 * Copies records that the user picked in the main form's grid, and also opens the input-data
 * import and forwards a result comparison. RechenstapelKopieren and RechenwegKopieren follow the
 * same path on the shared connection. They read the Id of the single selected row and open a
 * transaction. They read the source record, probe for a free copy name, insert the header row,
 * insert the child rows that point at it, refill the grid and end the transaction.
 * SzenarioKopieren does the same work on a cloned connection and copies measure references
 * instead. The overloads with a KkM flag store it in _istMethodeFuerKkm, which the methods without
 * a parameter read to choose the "kkm_" table prefix. SQLite changes identifier quoting, date
 * functions and one insert statement per method.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
  /// <summary>
  /// MoRE-spezifische Funktionen.
  /// </summary>
  public partial class SonderfunktionenMoRE : syneVo.Sonderfunktionen
  {
    #region oeffentliche Methoden

    /// <summary>
    /// Kopiert den in der Datentabelle selektierten Rechenstapel.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> im Erfolgsfall. Andernfalls <see langword="false"/>.
    /// </returns>
    public bool RechenstapelKopieren()
    {
      SYVELIO.Dolmetscher dol = m_FormHaupt.m_Dol;

      DataGridViewSelectedRowCollection ausgewaehlteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

      // Exactly one selected row is required. With zero or several rows, a message is shown and
      // the method returns false before any database work begins.
      if (ausgewaehlteZeilen.Count != 1)
      {
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "es ist genau ein Rechenstapel auszuwählen!"));  // ("To choose exactly one calculation order!")
        return (false);
      }  // if

      // A return of -1 from SpaltenIndex is treated as "no Id column"; every other value is used
      // directly as the cell index.
      int iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);

      if (iSpalteId == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'ID' nicht finden!"));  // ("cannot match column 'ID'!")
        return (false);
      }  // if

      long idRechenstapel = 0;

      // The loop only runs for the first row because of the break. Convert.ToInt32 throws on text
      // that is not numeric or is outside the Int32 range, even though the target is a long. The
      // exception is shown and the method returns false before the transaction starts.
      foreach (DataGridViewRow row in ausgewaehlteZeilen)
      {
        try
        {
          idRechenstapel = Convert.ToInt32(row.Cells[iSpalteId].Value);

          break;
        }
        catch (Exception ex)
        {
          SYVELIO.MeldungsFenster.Zeigen(ex);
          return (false);
        }  // try
      }  // foreach

      // --------

      DBFactory db = m_FormHaupt.m_DB;

      // Every early return after this point cancels the transaction; TransaktionBeenden is
      // reached only on full success.
      db.TransaktionBeginnen();

      //Name des zu kopierenden Rechenstapels aus der Datenbank holen:
      string sqlAbfrage = string.Format(@"
SELECT 
  bezeichnung 
FROM 
  {2}{1}berechnung.t_rechenstapel_vwg{2} 
WHERE 
  id = {0} ", idRechenstapel, (_istMethodeFuerKkm ? "kkm_" : string.Empty), (m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

      // A failed query ends the attempt, and the transaction is cancelled before returning. The
      // same pattern repeats after every statement below.
      if (!db.SQLAbfrage(sqlAbfrage))
      {
        db.TransaktionAbbrechen();
        return (false);
      }  // if

      //Den Namen aus dem Result ziehen.
      string name;

      // The reader is disposed when the block ends, so it no longer holds the result set when the
      // next statement runs on the same DBFactory.
      using (DbDataReader rsReader = db.Reader)
      {
        // No row means that no stack with this id is visible in the chosen table, for example the
        // normal table instead of the kkm_ one. The copy is then abandoned.
        if (!db.Reader.Read())
        {
          db.TransaktionAbbrechen();
          return false;
        }  // if

        name = db.Reader["bezeichnung"].ToString().Trim(); 
      }

      // [1A] Neuen Namen freihalten:
      string namer_neu;
      // The counter is tried from 1 upward until the probe finds no row with that name. For
      // example, if "_Kopie1 - Basis" already exists, the name becomes "_Kopie2 - Basis". The
      // format comes from the translator, so its translation has to keep both placeholders.
      int RespADefault = 1;

      // The loop has no upper bound. It ends only when a free name is found or a query fails.
      while (true)
      {
        namer_neu = string.Format(dol.Ueb("UDV", "_Kopie{0} - {1}"), RespADefault, name);

        sqlAbfrage = string.Format(@"
SELECT 
  'x' 
FROM 
  {2}{1}berechnung.t_rechenstapel_vwg{2} 
WHERE 
  bezeichnung = '{0}' ", namer_neu.AlsTextFuerSql(), (_istMethodeFuerKkm ? "kkm_" : string.Empty), (m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

        // The probe compares the complete new name after it has been escaped with AlsTextFuerSql,
        // so quotes in the source name do not break the statement.
        if (!db.SQLAbfrage(sqlAbfrage))
        {
          db.TransaktionAbbrechen();
          return (false);
        }  // if

        bool nameVorhanden;

        using (DbDataReader rsReader = db.Reader)
        {
          nameVorhanden = db.Reader.Read();
        }

        if (!nameVorhanden)
        {
          break;
        }  // if

        RespADefault += 1;
      }

      // [1B] Rechenstapel anlegen:
      sqlAbfrage = string.Format(@"
INSERT INTO {0}{6}berechnung.t_rechenstapel_vwg{0} 
( id, bezeichnung, erstellt_durch, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  COALESCE(MAX(id) + 1, 1), 
  '{1}', 
  '{2}', 
  '{3}', 
  '{4}', 
  {5} 
FROM 
  {0}{6}berechnung.t_rechenstapel_vwg{0} ", (m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty), namer_neu.AlsTextFuerSql(), Environment.UserName.AlsTextFuerSql(),
  m_FormHaupt.m_Anwender.AlsTextFuerSql(), m_FormHaupt.m_Bereich.AlsTextFuerSql(), (m_FormHaupt.m_DBMS == DBMS.SQLite ? "datetime('now', 'localtime')" : "now()"), (_istMethodeFuerKkm ? "kkm_" : string.Empty));

      // The header row gets COALESCE(MAX(id) + 1, 1), so an empty table starts at 1. The creator
      // is recorded as the operating-system user name, next to the form's user and area. The
      // timestamp uses datetime('now', 'localtime') on SQLite and now() elsewhere.
      if (!db.SQLAktion(sqlAbfrage))
      {
        db.TransaktionAbbrechen();
        return (false);
      }  // if

      // [2] Rechenschritte anlegen:
      sqlAbfrage = string.Format(@"
INSERT INTO {1}berechnung.t_rechenstapel_rechenwege 
( id, id_rechenstapel, id_rechenweg, aktiv, bemerkungen, schritt, id_rechenstapel_als_schritt, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  ROW_NUMBER() OVER() + ( 
                          SELECT 
                            COALESCE(MAX(id), 1) 
                          FROM 
                            {1}berechnung.t_rechenstapel_rechenwege 
                        ), 
  (
    SELECT 
      MAX(id) 
    FROM 
      {1}berechnung.t_rechenstapel_vwg 
  ), 
  id_rechenweg, 
  aktiv, 
  bemerkungen, 
  schritt, 
  id_rechenstapel_als_schritt, 
  '{2}', 
  '{3}', 
  {4} 
FROM 
  {1}berechnung.t_rechenstapel_rechenwege 
WHERE 
  id_rechenstapel = {0} ", idRechenstapel, (_istMethodeFuerKkm ? "kkm_" : string.Empty), m_FormHaupt.m_Anwender.AlsTextFuerSql(), m_FormHaupt.m_Bereich.AlsTextFuerSql(),
     (m_FormHaupt.m_DBMS == DBMS.SQLite ? "datetime('now', 'localtime')" : "now()"));

      // The generic step statement numbers copied rows as ROW_NUMBER() OVER() plus the current
      // maximum id. For SQLite that statement is replaced by a correlated count. Each source step
      // gets 1 + the number of steps of the same stack with a smaller id, added to MAX(id). Source
      // ids 5, 7, 9 with a table maximum of 40 give 41, 42, 43.
      if (m_FormHaupt.m_DBMS == DBMS.SQLite)
      {
        sqlAbfrage = string.Format(@"
INSERT INTO [{1}berechnung.t_rechenstapel_rechenwege] 
( id, id_rechenstapel, id_rechenweg, aktiv, bemerkungen, schritt, id_rechenstapel_als_schritt, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  (
    SELECT 
      COUNT(*) + 1 
    FROM 
      [{1}berechnung.t_rechenstapel_rechenwege] t2 
    WHERE 
          t2.id < t.id 
      AND t2.id_rechenstapel = {0} 
  ) + 
  ( 
    SELECT 
      MAX(id) 
    FROM 
      [{1}berechnung.t_rechenstapel_rechenwege] 
  ), 
  ( 
    SELECT 
      MAX(id) 
    FROM 
      [{1}berechnung.t_rechenstapel_vwg] 
  ), 
  id_rechenweg, 
  aktiv, 
  bemerkungen, 
  schritt, 
  id_rechenstapel_als_schritt, 
  '{2}', 
  '{3}', 
  {4} 
FROM 
  [{1}berechnung.t_rechenstapel_rechenwege] t 
WHERE 
  id_rechenstapel = {0} ", idRechenstapel, (_istMethodeFuerKkm ? "kkm_" : string.Empty), m_FormHaupt.m_Anwender.AlsTextFuerSql(), m_FormHaupt.m_Bereich.AlsTextFuerSql(), 
      (m_FormHaupt.m_DBMS == DBMS.SQLite ? "datetime('now', 'localtime')" : "now()"));
      }  // if

      // Both variants give each copied step id_rechenstapel = MAX(id) of the header table, meaning
      // the row inserted just before inside this transaction. Every other column is copied except
      // the audit fields, which are set to the current user, area and time.
      if (!db.SQLAktion(sqlAbfrage))
      {
        db.TransaktionAbbrechen();
        return (false);
      }  // if

      // The grid is refilled while the transaction is still open, and TransaktionBeenden follows.
      // This is reached only when every statement succeeded.
      m_FormHaupt.DataGridFuellen("", true);

      db.TransaktionBeenden();

      return (true); 
    }

    /// <summary>
    /// Kopiert den in der Datentabelle selektierten Rechenweg.
    /// </summary>
    /// <param name="fuerKkm"><see langword="true"/>, falls dieser Code vom KkM-Bereich aufgerufen wird.</param>
    /// <returns>
    /// <see langword="true"/> im Erfolgsfall. Andernfalls <see langword="false"/>.
    /// </returns>
    public bool RechenwegKopieren(bool fuerKkm)
    {
      // The flag stays in the field after this call, so later calls without a parameter keep using
      // the same table prefix.
      _istMethodeFuerKkm = fuerKkm;

      return (RechenwegKopieren());
    }

    /// <summary>
    /// Kopiert den in der Datentabelle selektierten Rechenweg.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> im Erfolgsfall. Andernfalls <see langword="false"/>.
    /// </returns>
    public bool RechenwegKopieren()
    {
      SYVELIO.Dolmetscher dol = m_FormHaupt.m_Dol;

      DataGridViewSelectedRowCollection ausgewaehlteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

      // The selection and Id checks match the stack copy. Only the message wording differs.
      if (ausgewaehlteZeilen.Count != 1)
      {
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "es ist genau ein Rechenweg auszuwählen!"));  // ("To choose exactly one calculation path!")
        return (false);
      }  // if

      int iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);

      if (iSpalteId == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'ID' nicht finden!"));  // ("cannot match column 'ID'!")
        return (false);
      }  // if

      long idRechenweg = 0;

      foreach (DataGridViewRow row in ausgewaehlteZeilen)
      {
        try
        {
          // As in the stack copy, the first selected row's cell goes through Convert.ToInt32. Any
          // conversion error is shown and returns false before a transaction exists.
          idRechenweg = Convert.ToInt32(row.Cells[iSpalteId].Value);

          break;
        }
        catch (Exception ex)
        {
          SYVELIO.MeldungsFenster.Zeigen(ex);
          return (false);
        }  // try
      }  // foreach

      // --------

      DBFactory db = m_FormHaupt.m_DB;

      // Every early return after this point cancels the transaction; TransaktionBeenden is
      // reached only on full success.
      db.TransaktionBeginnen();

      // In KkM mode, placeholder {3} adds topologie_bezug to the select list. Outside KkM the
      // column is neither read nor written.
      string sqlAbfrage = string.Format(@"
SELECT 
  thema, 
  variante, 
  stoffgruppe {3} 
FROM 
  {2}{1}berechnung.t_rechenwege{2} 
WHERE 
  id = {0} ", idRechenweg, (_istMethodeFuerKkm ? "kkm_" : string.Empty), (m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty), (_istMethodeFuerKkm ? (",\r\n  topologie_bezug") : string.Empty));

      if (!db.SQLAbfrage(sqlAbfrage))
      {
        db.TransaktionAbbrechen();
        return (false);
      }  // if

      string thema;
      string variante;
      string stoffgruppe;
      string topologie_bezug = string.Empty;

      // All three text columns are trimmed. topologie_bezug is taken unchanged and stays empty
      // when the method does not run in KkM mode.
      using (DbDataReader rsReader = db.Reader)
      {
        if (!db.Reader.Read())
        {
          db.TransaktionAbbrechen();
          return false;
        }  // if

        thema = db.Reader["thema"].ToString().Trim();
        variante = db.Reader["variante"].ToString().Trim();
        stoffgruppe = db.Reader["stoffgruppe"].ToString().Trim();

        if (_istMethodeFuerKkm)
        {
          topologie_bezug = db.Reader["topologie_bezug"].ToString();
        }  // if
      }  // using

      // [1A] Neuen Namen freihalten:
      string namenr_neu;
      int RespADefault = 1;

      while (true)
      {
        // Only thema is renamed. Variante and stoffgruppe are copied unchanged, so the probe
        // checks uniqueness of thema alone.
        namenr_neu = string.Format(dol.Ueb("UDV", "_Kopie{0} - {1}"), RespADefault, thema);

        sqlAbfrage = string.Format(@"
SELECT 
  'x' 
FROM 
  {2}{1}berechnung.t_rechenwege{2} 
WHERE 
  thema = '{0}' ", namenr_neu.AlsTextFuerSql(), (_istMethodeFuerKkm ? "kkm_" : string.Empty), (m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty));

        if (!db.SQLAbfrage(sqlAbfrage))
        {
          db.TransaktionAbbrechen();
          return (false);
        }  // if

        bool themaVorhanden;

        using (DbDataReader rsReader = db.Reader)
        {
          themaVorhanden = db.Reader.Read();
        }

        if (!themaVorhanden)
        {
          break;
        }  // if

        // The counter grows until "_Kopie{n} - thema" is absent from the chosen table, as in the
        // stack copy.
        RespADefault += 1;
      }

      // [1B] Rechenweg anlegen:
      sqlAbfrage = string.Format(@"
INSERT INTO {0}{8}berechnung.t_rechenwege{0} 
( id, thema, variante {9}, stoffgruppe, erstellt_durch, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  COALESCE(MAX(id) + 1, 1), 
  '{1}', 
  '{2}', {10} 
  '{3}', 
  '{4}', 
  '{5}', 
  '{6}', 
  {7} 
FROM 
  {0}{8}berechnung.t_rechenwege{0} ", (m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : string.Empty), namenr_neu.AlsTextFuerSql(), variante.AlsTextFuerSql(), stoffgruppe.AlsTextFuerSql(), Environment.UserName.AlsTextFuerSql(), 
      m_FormHaupt.m_Anwender.AlsTextFuerSql(), m_FormHaupt.m_Bereich.AlsTextFuerSql(), (m_FormHaupt.m_DBMS == DBMS.SQLite ? "datetime('now', 'localtime')" : "now()"), (_istMethodeFuerKkm ? "kkm_" : string.Empty), 
      (_istMethodeFuerKkm ? ", topologie_bezug" : string.Empty), (_istMethodeFuerKkm ? string.Format("\r\n  '{0}', ", topologie_bezug.AlsTextFuerSql()) : string.Empty));

      // In the header insert, {9} and {10} add the topologie_bezug column and its quoted value
      // only in KkM mode, which keeps the column list and the value list the same length. The id
      // comes from COALESCE(MAX(id) + 1, 1).
      if (!db.SQLAktion(sqlAbfrage))
      {
        db.TransaktionAbbrechen();
        return (false);
      }  // if

      // [2] Rechenschritte anlegen:
      sqlAbfrage = string.Format(@"
INSERT INTO {1}berechnung.t_rechenschritte 
( id, id_rechenweg, id_formelinhalt, aktiv, bemerkungen, schritt, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  ROW_NUMBER() OVER() + ( 
                          SELECT 
                            COALESCE(MAX(id), 1) 
                          FROM 
                            {1}berechnung.t_rechenschritte 
                        ), 
  (
    SELECT 
      MAX(id) 
    FROM 
      {1}berechnung.t_rechenwege 
  ), 
  id_formelinhalt, 
  aktiv, 
  bemerkungen, 
  schritt, 
  '{2}', 
  '{3}', 
  {4} 
FROM 
  {1}berechnung.t_rechenschritte 
WHERE 
  id_rechenweg = {0} ", idRechenweg, (_istMethodeFuerKkm ? "kkm_" : string.Empty), m_FormHaupt.m_Anwender.AlsTextFuerSql(), m_FormHaupt.m_Bereich.AlsTextFuerSql(),
      (m_FormHaupt.m_DBMS == DBMS.SQLite ? "datetime('now', 'localtime')" : "now()"));

      // For SQLite, the generic ROW_NUMBER statement for the steps is replaced by the same
      // counting scheme as the stack copy, keyed by id_rechenweg. For example, source steps 12 and
      // 15 with a maximum of 200 get ids 201 and 202.
      if (m_FormHaupt.m_DBMS == DBMS.SQLite)
      {
        sqlAbfrage = string.Format(@"
INSERT INTO [{1}berechnung.t_rechenschritte] 
( id, id_rechenweg, id_formelinhalt, aktiv, bemerkungen, schritt, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  (
    SELECT 
      COUNT(*) + 1 
    FROM 
      [{1}berechnung.t_rechenschritte] t2 
    WHERE 
          t2.id < t.id 
      AND t2.id_rechenweg = {0} 
  ) + 
  ( 
    SELECT 
      MAX(id) 
    FROM 
      [{1}berechnung.t_rechenschritte] 
  ), 
  ( 
    SELECT 
      MAX(id) 
    FROM 
      [{1}berechnung.t_rechenwege] 
  ), 
  id_formelinhalt, 
  aktiv, 
  bemerkungen, 
  schritt, 
  '{2}', 
  '{3}', 
  {4} 
FROM 
  [{1}berechnung.t_rechenschritte] t 
WHERE 
  id_rechenweg = {0} ", idRechenweg, (_istMethodeFuerKkm ? "kkm_" : string.Empty), m_FormHaupt.m_Anwender.AlsTextFuerSql(), m_FormHaupt.m_Bereich.AlsTextFuerSql(), 
      (m_FormHaupt.m_DBMS == DBMS.SQLite ? "datetime('now', 'localtime')" : "now()"));
      }  // if

      // id_rechenweg of every copied step is the highest id in t_rechenwege, the path inserted
      // just before. id_formelinhalt, aktiv, bemerkungen and schritt are copied from the source
      // steps.
      if (!db.SQLAktion(sqlAbfrage))
      {
        db.TransaktionAbbrechen();
        return (false);
      }  // if

      // The grid is refilled before the transaction ends, in the same order as the stack copy.
      m_FormHaupt.DataGridFuellen("", true);

      db.TransaktionBeenden();

      return (true); 
    }

    /// <summary>
    /// Erstellt eine Kopie des im DataGridView ausgewählten Maßnahmen- oder Variantenszenario (je nachdem welche Ansicht aktiv ist).
    /// </summary>
    /// <param name="fuerKkm"><c>true</c>, falls im KkM-Bereich aufgerufen.</param>
    /// <returns><c>true</c> bei Erfolg.</returns>
    public bool SzenarioKopieren(bool fuerKkm)
    {
      // The stored flag chooses between the szenarien and kkm_szenarien tables in the method
      // without a parameter.
      _istMethodeFuerKkm = fuerKkm;

      return (SzenarioKopieren());
    }

    /// <summary>
    /// Erstellt eine Kopie des im DataGridView ausgewählten Maßnahmen- oder Variantenszenario (je nachdem welche Ansicht aktiv ist).
    /// </summary>
    /// <returns><c>true</c> bei Erfolg.</returns>
    public bool SzenarioKopieren()
    {
      SYVELIO.Dolmetscher dol = m_FormHaupt.m_Dol;

      DataGridViewSelectedRowCollection ausgewaehlteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

      if (ausgewaehlteZeilen.Count != 1)
      {
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "Es ist genau eine Maßnahmen- oder Variantenkombination auszuwählen!"));  // ("To choose exactly one csenarios!")
        return (false);
      }  // if

      int iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);

      if (iSpalteId == -1)
      {
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "kann Spalte 'ID' nicht finden!"));  // ("cannot match column 'ID'!")
        return (false);
      }  // if

      // The Id cell is parsed from its text. Text that is not an integer shows a message and
      // returns false before any connection is made.
      if (!int.TryParse(ausgewaehlteZeilen[0].Cells[iSpalteId].Value.ToString(), out int maßnahmenKombinationId))
      {
        // ("Kann Id der Maßnahmen- oder Variantenkombination nicht lesen.")
        SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "Kann Id der Maßnahmen- oder Variantenkombination nicht lesen."));
        return (false);
      }  // if

      // (Für den Verbindungsaufbau wird die neue Instanz benötigt, um bei SQLite die Transaktinen zu trennen.)
      using (SYVELIO.DBFactory db = m_FormHaupt.m_DB.Klonen())
      {
        // The clone connects with the main connection's provider and connection string. A failed
        // connection or transaction start ends the method with a message.
        if (!db.Verbinden(db.Provider, db.VerbindungsString))
        {
          SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "Kann keine Verbindung zur Datenbank herstellen."));

          return false;
        }  // if

        if (!db.TransaktionBeginnen())
        {
          // ("Kann keine Transaktion starten.")
          SYVELIO.MeldungsFenster.Zeigen(dol.Ueb("UDV", "Kann keine Transaktion starten."));

          return false;

        }  // if

        // The source scenario comes from GibSzenario on the cloned connection. Its Name,
        // Bearbeiter, ErstelltAm, Bemerkungen, Art and IdQuelle feed both inserts below.
        Szenario szenario = GibSzenario(db, maßnahmenKombinationId);

        string szenarioPraefix = ErmittleNameNeuZuSzenario(db, szenario.Name);

        if (string.IsNullOrEmpty(szenarioPraefix))
        {
          // Exception / Message wird in ErmittleNameNeuZuSzenario geworfen.

          return false;
        }  // if

        // These strings adapt the statements to SQLite. Table names are wrapped in double quotes,
        // and the date literal gets parentheses around it after the DATE keyword.
        bool fgSQLite = m_FormHaupt.m_DBMS == DBMS.SQLite;

        string anfuehrungszeichen = fgSQLite ? "\"" : string.Empty;
        string istMethodeFuerKkmPraedikat = _istMethodeFuerKkm ? "kkm_" : string.Empty;
        string klammernVorDatum = fgSQLite ? "(" : string.Empty;
        string klammernHintenDatum = fgSQLite ? ")" : string.Empty;

        string sql = string.Format(@"
INSERT INTO {0}{1}szenarien.t_szenarien{2} 
  (id, name, bearbeiter, erstellt_am, bemerkungen, art, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am)
SELECT 
  MAX(id) + 1, 
  '{3}', 
  {4}, 
  DATE {5}'{6:yyyy-MM-dd}'{7}, 
  {8}, 
  {9}, 
  {10}, 
  '{11}', 
  {12}, 
  DATE {13}'{14:yyyy-MM-dd}'{15} 
FROM 
  {16}{17}szenarien.t_szenarien{18} ", anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen,
 SYVELIO.Erweiterungen.AlsTextFuerSql(szenarioPraefix), string.IsNullOrEmpty(szenario.Bearbeiter) ? "NULL" : "'" + szenario.Bearbeiter.AlsTextFuerSql() + "'",
 klammernVorDatum, szenario.ErstelltAm, klammernHintenDatum, string.IsNullOrEmpty(szenario.Bemerkungen) ? "NULL" : "'" + szenario.Bemerkungen.AlsTextFuerSql() + "'",
 szenario.Art, szenario.IdQuelle == int.MinValue ? "NULL" : szenario.IdQuelle.ToString(), m_FormHaupt.Anwender.AlsTextFuerSql(), (string.IsNullOrEmpty(m_FormHaupt.Bereich) ? "NULL" : "'" + m_FormHaupt.Bereich.AlsTextFuerSql() + "'"),
 klammernVorDatum, DateTime.Today, klammernHintenDatum, anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen);

        // The new scenario gets MAX(id) + 1 and the new name. An empty Bearbeiter or Bemerkungen
        // becomes SQL NULL, IdQuelle equal to int.MinValue becomes NULL, and ErstelltAm is copied
        // from the source. angelegt_am is today's date in yyyy-MM-dd form. Early returns inside
        // the using block leave it without TransaktionBeenden.
        if (!db.SQLAktion(sql))
        {
          return false;
        }  // if

        //  --------
        sql = string.Format(@"
WITH maxid AS
(
  SELECT 
    MAX(id) AS id
  FROM 
    {0}{1}szenarien.t_massnahmen_referenzen{2} 
)

INSERT INTO {3}{4}szenarien.t_massnahmen_referenzen{5} 
  (id, id_massnahme, id_szenario, nummer, bemerkungen, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am)
SELECT 
  mx.id + row_number() OVER(), 
  mr.id_massnahme, 
  ( 
    SELECT 
      id 
    FROM 
      {6}{7}szenarien.t_szenarien{8} 
    WHERE 
          name = '{9}' 
      AND art = {10}
  ), 
  mr.nummer, 
  mr.bemerkungen, 
  '{11}', 
  '{12}', 
  DATE {13}'{14:yyyy-MM-dd}'{15} 
FROM 
  {16}{17}szenarien.t_massnahmen_referenzen{18} mr JOIN {19}{20}szenarien.t_szenarien{21} sz
                                                ON   mr.id_szenario = sz.id 
                                                JOIN maxid mx
                                                ON   1 = 1
WHERE 
      sz.name = '{22}'
  AND sz.art = {23} ", anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen, anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen,
 anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen, szenarioPraefix.AlsTextFuerSql(), szenario.Art, 
 m_FormHaupt.Anwender.AlsTextFuerSql(), m_FormHaupt.Bereich.AlsTextFuerSql(), klammernVorDatum, DateTime.Today, klammernHintenDatum,
 anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen, anfuehrungszeichen, istMethodeFuerKkmPraedikat, anfuehrungszeichen,
 szenario.Name.AlsTextFuerSql(), szenario.Art);

        // The maxid CTE reads the highest reference id once, and each copied row adds its row
        // number. With a maximum of 100 and three references, the new ids are 101, 102 and 103.
        // The target scenario is found by the new name plus art, and the source rows are found by
        // the old name plus art, not by id.
        if (!db.SQLAktion(sql))
        {
          return false;
        }  // if

        // The transaction ends only after both inserts succeed. The grid is refilled after the
        // clone has been disposed, so the refresh runs on the main connection.
        db.TransaktionBeenden();
      }

      m_FormHaupt.DataGridFuellen("", true);

      return (true);
    }

    /// <summary>
    /// Importiert Eingangsdaten für die Vorverarbeitung aus externen Datenquellen.
    /// </summary>
    /// <returns><see langword="true"/> im Erfolgsfall.</returns>
    public bool EingangsdatenImportieren()
    {
      // The import dialog receives the main connection, the user, the area, the SQLite flag and
      // the translator, and runs modally.
      MoRE.FormDatenImport formulardienst = new MoRE.FormDatenImport()
      {
        EinDB = m_FormHaupt.m_DB,
        EinAnwender = m_FormHaupt.Anwender,
        EinBereich = m_FormHaupt.Bereich,
        m_fgSQLite = m_FormHaupt.m_DBMS == DBMS.SQLite
      };

      // Provider and connection string are read before the dialog opens, so the main form can
      // reconnect afterwards with the same settings.
      string provider = m_FormHaupt.m_DB.Provider;
      string verbindungsString = m_FormHaupt.m_DB.VerbindungsString;

      formulardienst.EinDol = m_FormHaupt.m_Dol;
      formulardienst.ShowDialog();

      // After the dialog closes, the main connection is closed and replaced by a fresh DBFactory
      // connected with the saved settings. The method returns true whatever happened in the
      // dialog.
      m_FormHaupt.m_DB.Schliessen();

      m_FormHaupt.m_DB = new DBFactory();
      m_FormHaupt.m_DB.Verbinden(provider, verbindungsString);

      return (true);
    }

    /// <summary>
    /// Erstellt eine Vergleichsdatenbasis oder führt einen Vergleich durch zur weiteren Verarbeitung in Tableau.
    /// </summary>
    /// <param name="basisWertVergleichen"><c>true</c>, falls ein Vergleich gegenüber der Basis durchgeführt wird, <c>false</c>, falls gegenüber einem der Vergleichswerte.</param>
    /// <param name="fuerKkm"><c>true</c>, falls der Aufruf aus dem KkM-Bereich aufgrund der Datensichtenunterscheidung.</param>
    /// <returns><c>true</c>, bei Erfolg.</returns>
    public bool ErgebnisVergleichAusfuehren(bool basisWertVergleichen, bool fuerKkm)
    {
      // The KkM flag is stored in the shared field before control passes to the overload with a
      // single argument.
      _istMethodeFuerKkm = fuerKkm;
      return ErgebnisVergleichAusfuehren(false);
    }

    #endregion
  }
}
