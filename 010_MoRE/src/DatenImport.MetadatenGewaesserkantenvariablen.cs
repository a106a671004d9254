  /*
   * Imports metadata for watercourse-segment variables from a CSV file or an Excel sheet into the
   * database. Rows are first read into a dictionary of column lists. They are then written one at
   * a time through the prepared command m_CmdTempMetadatenKantenVariablen into the work table
   * t_temp_datenimport_metadaten_gewaessersegmentvariablen, and source texts not yet known are
   * turned into new source entries along the way. Set-based SQL then reads the work table to
   * update existing rows of t_variablen_kante (when overwriting is on), ensure entries in
   * t_variablen_gesamt, and insert names not yet present. The method shares the counters
   * m_nMetadatenGewaesserkantenVariablen and m_nMetadatenGewaesserkantenVariablenAktualisiert, and
   * the transaction of EinDB, with the rest of the class.
   */
  using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq; 
using System.Data.Common;
using SYVELIO;

namespace MoRE
{
  /// <summary>
  /// Hilfsklasse für den Import von Datenbeständen in Beispieldatenbank
  /// </summary>
  public partial class DatenImport : IDisposable
  {
    /// <summary>
    /// Importiert Metadaten zu Gewässersegmentvariablen.
    /// </summary>
    /// <returns><c>true</c> bei Erfolg, <c>false</c> bei Fehlern.</returns>
    /// <remarks>
    /// #### Vorgaben
    /// 
    /// * `_istCsvImport` muss korrekt gesetzt sein
    /// * `_importDatei` muss den Pfad zur Importdatei enthalten
    /// 
    /// #### Verhalten
    /// 
    /// * Die Importdaten müssen folgende Spalten enthalten, evtl. in einer anderen Sprache: Name,
    ///   Familie, Beschreibung, Einheit, Messgröße, Stoffgruppe, Stoff, Bilanzgröße, Spezifikation,
    ///   Bemerkungen, Beschreibung Basisvariante, Datenquelle Basisvariante
    /// * noch nicht vorhandene Datenquellen werden neu angelegt
    /// * beim Excel-Import werden Zeilen, in denen die Spalte 'Name' leer ist, nicht verarbeitet
    /// 
    /// </remarks>
    private Boolean ImportMetadatenGewaesserkantenvariablen()
    {
      // Wenn gültige Zeilen erkannt wurden im Rahmen der vorgesehenen Datenprüfungen, Import dieser Zeilen aus Arbeitstabelle
      // in die Datenhaltung
      if(m_nMetadatenGewaesserkantenVariablen == 0)
        return true;

      // Collects the result of each read or SQL step, and every step is checked right after it
      // runs.
      Boolean bSQLOK;

      // Only for PostgreSQL is the work table emptied here, so that rows left from an earlier run
      // are not updated or inserted a second time.
      if(m_DBMS == DBMS.PostgreSQL)
      {
        // Arbeitstabelle der Metadaten für Gewässerkanten leeren
        bSQLOK = EinDB.SQLAktion("DELETE FROM " +
                                 "  t_temp_datenimport_metadaten_gewaessersegmentvariablen ",
                                 FehlerArten.ohneProtokoll);

        // If the DELETE fails, the database status is handed on through AusStatus and the import
        // stops with false.
        if(!bSQLOK)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }

      }


      // Builds one list per expected column, keyed by the translated column name. The count
      // m_nMetadatenGewaesserkantenVariablen is passed in along with the variable kind. The
      // readers below fill these lists, and the loop later looks values up by the same translated
      // names.
      Dictionary<String, List<String>> dicMetadatenkanten = GibDictionaryFuerMetadatenimport(VariablenArt.Kantenbezogen, m_nMetadatenGewaesserkantenVariablen);  // key is spaltenname
      // Set only on the Excel path here. It is reused later for the UPDATE and INSERT statements.
      String strSQL = String.Empty;

            // The CSV reader and the Excel reader both fill the same dictionary, so everything
            // after this branch does not depend on the source format.
            if (_istCsvImport)
      {
        // Import aus CSV-Datei
        // Achtung: `Datei` stellt bei CSV-Dateien den Pfad der Datei ohne Dateiname dar!
        bSQLOK = LiesCsvDatei(dateiname: _importDatei,
                              werteZuFeldern: dicMetadatenkanten);
      }
      else
      {
        // Import aus Excel-Datei
                strSQL = string.Format(
                    @"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
                    EinDol.Ueb(EinKontext, "Meta Gewässersegment-Variablen"),
                    EinDol.Ueb(EinKontext, "Name"),
                    string.Join(",\n  ",
                            dicMetadatenkanten.Keys.Select((k) => { return "`" + k + "`"; })
                        ));
        // The query built above selects exactly the dictionary's keys, each wrapped in backticks,
        // from the translated sheet name with a trailing `$`. Rows whose translated Name column is
        // NULL are dropped already in the query.
        bSQLOK = LiesExcelTabellenblatt(sql: strSQL,
                                        werteZuFeldern: dicMetadatenkanten);
      }

      // A failed read returns false at once. AusStatus is left to the reader.
      if(!bSQLOK)
        return false;

      // Row counter for the progress bar and for the error message in the catch block. It is
      // incremented before each row is handled, so the first data row is reported as 2, the second
      // as 3, and so on.
      Int32 i = 1;

      // Anything thrown while rows are copied into the work table, including a missing column key,
      // lands in the catch below. That catch reports the row number and rolls back.
      try
      {

                // Check for newly added data sources in the import-data
                Dictionary<String, Int32> dicQuellen = GibVorhandeneQuellen();

                // The row count is taken from the first column list. This assumes every column
                // list has the same length, because each index j is read from all of them.
                for (int j = 0; j < dicMetadatenkanten.Values.First().Count; j++)
                {
                    // Counts up before the cancel check, so a row that fails is reported with the
                    // number it already has.
                    i++;


                  // Kann der Import abgebrochen werden?
                  if(AusAbbruch)
                  {
                    // A cancel by the user rolls back the import transaction and returns false. No
                    // further rows are written.
                    AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");

                    // Rollback der Transaktion für den Import ausführen
                    EinDB.TransaktionAbbrechen();

                    // Leaves before any work-table row of the current pass is inserted.
                    return false;
                  }

                  ///////////////////////////////////////////////////////////////////////////////////////
                  // Wichtig: im Recordset wird mit Index 1 gestartet, hatte noch keinen Datensaätz
                  if(EinProgressBar is object & i % 2 == 0)
                  {
                    // The & evaluates both sides; the bar advances only when i is even. So with j
                    // = 0, i = 2 moves the bar, j = 1 with i = 3 does not: one step for every two
                    // rows.
                    EinProgressBar.Increment(1);
                    // Lets the form repaint and take the cancel request that AusAbbruch reflects
                    // during this long loop.
                    Application.DoEvents();
                  }

                    // Every lookup uses the translated column name, the same key used when the
                    // dictionary was built. If a column is missing, KeyNotFoundException is raised
                    // and reported by the catch block with the current row.
                    var strName = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Name")][j];
                    var strFamilie = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Familie")][j];
                    var strBeschreibung = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Beschreibung")][j];
                    var strEinheit = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Einheit")][j];
                    var strMessgroesse = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Messgröße")][j];
                    var strStoffgruppe = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Stoffgruppe")][j];
                    var strStoff = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Stoff")][j];
                    var strBilanzgroesse = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Bilanzgröße")][j];
                    var strSpezifikation = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Spezifikation")][j];
                    var strBemerkungen = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Bemerkungen")][j];
                    // Empty strings in these fields are stored as NULL below. That later keeps the
                    // lookup joins from matching and leaves the resolved keys NULL.
                    var strBeschreibungBasisvariante = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][j];

                    // Datenquelle des Datensatzes prüfen auf ein vorhandenes `.Value` -> null wenn leer, nicht null wenn etwas enthalten ist
                    object value = dicMetadatenkanten[this.EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][j];

                    // Ist die Spalte nicht leer?
                    if(!string.IsNullOrEmpty(value.ToString()))
                    {
                        // Schlüssel bereits im Dictionary?
                        if(dicQuellen.ContainsKey(value.ToString()))
                        {
                            // Entspechendes Value mit dem Schlüssel zurückgeben
                            value = dicQuellen[value.ToString()];
                        }
                        else
                        {
                            // Es gibt eine neue Datenquelle
                            int id_quelle = this.ErzeugeQuellenEintrag(value.ToString());

                            // -1 from ErzeugeQuellenEintrag signals that the new source could not
                            // be created. The whole import is then rolled back.
                            if(id_quelle == -1)
                            {
                                // The message puts the failing source text after the translated
                                // error text.
                                this.EinDB.AusStatus = string.Format(this.EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", value);

                                // Rollback der Transaktion für den Import ausführen
                                this.EinDB.TransaktionAbbrechen();

                                // Stops before the row is inserted with an unresolved source.
                                return false;
                            }
                            // Die Datenquelle ist hier in der neuen Datenbank erzeugt, aber noch nicht im Dictionary der Datenquellen
                            // eingetragen. Wir holen dies hier jetzt nach, damit wir bei der nächsten Fundstelle des Quelleneintrags
                            // keine neue Datenquelle erscugen, sondern aus dem Dictionary mit dem `if`-Schritt oben lesen.
                            dicQuellen.Add(value.ToString(), id_quelle);

                            // Variable für Ersetzung der Datenquelle setzen mit pkey der Quellen aus [kkm_metadaten.t_quellen] DB-intern, 
                            // damit wird oben am Anfang der Prozedur es im Dictionary geprüft, da bei nun ggf. weiteren Datensätzen 
                            // mit dem gleichen Quellenwert nun die Datenquelle bereits existiert und nicht nochmals eine neue Quelle 
                            // im Dictionary neu angelegt wird.
                            value = id_quelle;
                        }
                    }

                    // Parameter des INSERT-Kommandos belegen

                    m_CmdTempMetadatenKantenVariablen.Parameters["name"].Value = strName;

                    // Each optional text column follows the same rule: a non-empty string is
                    // passed as is, and null or empty becomes DBNull, so the work table holds NULL
                    // rather than an empty text.
                    if (!string.IsNullOrEmpty(strFamilie))
                        m_CmdTempMetadatenKantenVariablen.Parameters["familie"].Value = strFamilie;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["familie"].Value = DBNull.Value;

                    // Same rule as above for the description.
                    if (!string.IsNullOrEmpty(strBeschreibung))
                        m_CmdTempMetadatenKantenVariablen.Parameters["beschreibung"].Value = strBeschreibung;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["beschreibung"].Value = DBNull.Value;

                    // The unit text is resolved to a key only later, by the join on
                    // t_auswahlfelder. Here it is stored as plain text.
                    if (!string.IsNullOrEmpty(strEinheit))
                        m_CmdTempMetadatenKantenVariablen.Parameters["einheit"].Value = strEinheit;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["einheit"].Value = DBNull.Value;

                    // The measured-quantity text is likewise resolved later through
                    // t_auswahlfelder, by the translated topic for measured quantities.
                    if (!string.IsNullOrEmpty(strMessgroesse))
                        m_CmdTempMetadatenKantenVariablen.Parameters["messgroesse"].Value = strMessgroesse;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["messgroesse"].Value = DBNull.Value;

                    // Substance group and substance are matched together later. Both must match a
                    // row of the substance lookup, or id_stoff stays NULL.
                    if (!string.IsNullOrEmpty(strStoffgruppe))
                        m_CmdTempMetadatenKantenVariablen.Parameters["stoffgruppe"].Value = strStoffgruppe;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;

                    // Same rule as above for the substance.
                    if (!string.IsNullOrEmpty(strStoff))
                        m_CmdTempMetadatenKantenVariablen.Parameters["stoff"].Value = strStoff;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["stoff"].Value = DBNull.Value;

                    // Balance quantity and specification are matched as a pair in the spez join,
                    // so both texts have to fit for id_spezifikation to be set.
                    if (!string.IsNullOrEmpty(strBilanzgroesse))
                        m_CmdTempMetadatenKantenVariablen.Parameters["bilanzgroesse"].Value = strBilanzgroesse;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["bilanzgroesse"].Value = DBNull.Value;

                    // Same rule as above for the specification.
                    if (!string.IsNullOrEmpty(strSpezifikation))
                        m_CmdTempMetadatenKantenVariablen.Parameters["spezifikation"].Value = strSpezifikation;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["spezifikation"].Value = DBNull.Value;

                    // Same rule as above for the remarks.
                    if (!string.IsNullOrEmpty(strBemerkungen))
                        m_CmdTempMetadatenKantenVariablen.Parameters["bemerkungen"].Value = strBemerkungen;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["bemerkungen"].Value = DBNull.Value;

                    // Same rule as above for the base-variant description.
                    if (!string.IsNullOrEmpty(strBeschreibungBasisvariante))
                        m_CmdTempMetadatenKantenVariablen.Parameters["beschreibung_basisvariante"].Value = strBeschreibungBasisvariante;
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;


                    // Quellenreferenz der Basisvariante ist immer ein `int`
                    if (!string.IsNullOrEmpty(value.ToString()))
                        m_CmdTempMetadatenKantenVariablen.Parameters["datenquelle_basisvariante"].Value = int.Parse(value.ToString());
                    else
                        m_CmdTempMetadatenKantenVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;


                    // INSERT ausführen
                    m_CmdTempMetadatenKantenVariablen.ExecuteNonQuery();
                  
                }

        // Tabelle analysieren
        bSQLOK = EinDB.SQLAktion("ANALYZE " +
                                 "  t_temp_datenimport_metadaten_gewaessersegmentvariablen ");
        // Runs after all rows are written, so that the statements below work on table statistics
        // that include the new rows.
        if(!bSQLOK)
        {
          // A failed ANALYZE hands on the database status and returns false.
          AusStatus = EinDB.AusStatus;
          // This path returns without calling TransaktionAbbrechen.
          return false;
        }
      }
      catch (Exception ex)
      {
        // The format puts the row number i first, then the exception message after a blank line,
        // and fills {2} with the translated data name inside the leading text.
        AusStatus = string.Format(this.EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", i, ex.Message, this.EinDol.Ueb(EinKontext, "Metadaten für Gewässersegmentvariablen"));

        //Rollback der Transaktion für den Import ausführen
        this.EinDB.TransaktionAbbrechen();

        // Returns after the rollback. None of the UPDATE or INSERT steps below run.
        return false;
      }

      // Only with overwriting turned on are existing rows of t_variablen_kante changed. Without
      // it, names already present keep their old metadata, because the INSERT below skips them.
      // The statement matches by name through t_variablen_gesamt, resolves unit, substance,
      // specification and measured quantity through LEFT JOINs, and sets a text that did not
      // resolve to NULL. It also stamps the user, the area and the current UTC time; an empty user
      // or area becomes SQL NULL.
      if(this.EinUeberschreiben)
      {
        // Update von Metadaten für die vorhandenen Kantenvariablen
                strSQL = string.Format(@"
UPDATE 
  kkm_metadaten.t_variablen_kante 
SET 
  familie = t.familie, 
  beschreibung = t.beschreibung, 
  einheit = awfe.schluessel, 
  messgroesse = awfm.schluessel, 
  id_stoff = stoff.id, 
  id_spezifikation = spez.id_spezifikation, 
  bemerkungen = t.bemerkungen, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {3}, 
  angelegt_durch_institut = {4}, 
  angelegt_am = {5} 
FROM 
  t_temp_datenimport_metadaten_gewaessersegmentvariablen t JOIN kkm_metadaten.t_variablen_gesamt vg 
                                                           ON   t.name = vg.name 
                                                                AND vg.art = '12'
                                                           LEFT JOIN metadaten.t_auswahlfelder awfe 
                                                           ON        awfe.thema = '{0}' 
                                                                     AND t.einheit = awfe.wert 
                                                           LEFT JOIN ( 
                                                                      SELECT 
                                                                        sz.id, 
                                                                        sz.stoff_lang, 
                                                                        awfs.wert AS stoffgruppe 
                                                                      FROM 
                                                                        metadaten.t_stoffzuordnung sz JOIN metadaten.t_auswahlfelder awfs 
                                                                                                      ON   sz.stoffgruppe = awfs.schluessel 
                                                                      WHERE 
                                                                        awfs.thema = '{1}' 
                                                                     ) stoff 
                                                           ON        t.stoff = stoff.stoff_lang 
                                                                     AND t.stoffgruppe = stoff.stoffgruppe 
                                                           LEFT JOIN ( 
                                                                      SELECT 
                                                                        s.id AS id_spezifikation, 
                                                                        b.bezeichnung AS bilanzgroesse, 
                                                                        s.bezeichnung AS spezifikation 
                                                                      FROM 
                                                                        metadaten.t_bilanzgroessen b JOIN metadaten.t_spezifikationen s 
                                                                                                     ON   b.id = s.id_bilanzgroesse 
                                                                     ) spez 
                                                           ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                     AND t.spezifikation = spez.spezifikation 
                                                           LEFT JOIN metadaten.t_auswahlfelder awfm 
                                                           ON        awfm.thema = '{2}' 
                                                                     AND t.messgroesse = awfm.wert 
WHERE 
  kkm_metadaten.t_variablen_kante.id_var = vg.id ",
                                       this.EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(),
                                       this.EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
                                       this.EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
                                       string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                                       string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                                       string.Format("'{0:u}'", DateTime.UtcNow)
                                      );

        // SQLite uses its own form instead of the UPDATE … FROM above. All columns are set from
        // one correlated subquery per target row. The EXISTS guard limits the update to rows that
        // have a matching name. Without it, rows with no match would get NULL from the empty
        // subquery.
        if (this.m_DBMS == DBMS.SQLite)
                    strSQL = string.Format(@"
UPDATE 
  [kkm_metadaten.t_variablen_kante] 
SET 
  ( beschreibung, einheit, bemerkungen, id_stoff, familie, id_spezifikation, variante_beschreibung, 
    messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
  = 
  ( 
    SELECT 
      t.beschreibung, 
      awfe.schluessel, 
      t.bemerkungen, 
      stoff.id, 
      t.familie, 
      spez.id_spezifikation, 
      t.beschreibung_basisvariante, 
      awfm.schluessel, 
      t.datenquelle_basisvariante, 
      {3}, 
      {4}, 
      {5} 
    FROM 
      t_temp_datenimport_metadaten_gewaessersegmentvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg 
                                                               ON   t.name = vg.name 
                                                                    AND vg.art = '12'
                                                               LEFT JOIN [metadaten.t_auswahlfelder] awfe 
                                                               ON        awfe.thema = '{0}' 
                                                                         AND t.einheit = awfe.wert 
                                                               LEFT JOIN ( 
                                                                          SELECT 
                                                                            sz.id, 
                                                                            sz.stoff_lang, 
                                                                            awfs.wert AS stoffgruppe 
                                                                          FROM 
                                                                            [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awfs 
                                                                                                            ON   sz.stoffgruppe = awfs.schluessel 
                                                                          WHERE 
                                                                            awfs.thema = '{1}' 
                                                                         ) stoff 
                                                               ON        t.stoff = stoff.stoff_lang 
                                                                         AND t.stoffgruppe = stoff.stoffgruppe 
                                                               LEFT JOIN ( 
                                                                          SELECT 
                                                                            s.id AS id_spezifikation, 
                                                                            b.bezeichnung AS bilanzgroesse, 
                                                                            s.bezeichnung AS spezifikation 
                                                                          FROM 
                                                                            [metadaten.t_bilanzgroessen] b JOIN [metadaten.t_spezifikationen] s 
                                                                                                           ON   b.id = s.id_bilanzgroesse 
                                                                         ) spez 
                                                               ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                         AND t.spezifikation = spez.spezifikation 
                                                               LEFT JOIN [metadaten.t_auswahlfelder] awfm 
                                                               ON        awfm.thema = '{2}' 
                                                                         AND t.messgroesse = awfm.wert 
    WHERE 
      [kkm_metadaten.t_variablen_kante].id_var = vg.id 
  )
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_metadaten_gewaessersegmentvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg 
                                                                     ON   t.name = vg.name 
                                                                          AND vg.art = '12'
          WHERE 
            [kkm_metadaten.t_variablen_kante].id_var = vg.id 
          ) ",
                                       this.EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(),
                                       this.EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
                                       this.EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
                                       string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                                       string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                                       string.Format("'{0:u}'", DateTime.UtcNow)
                                      ); 

        // The same call runs either the PostgreSQL statement or its SQLite replacement.
        bSQLOK = EinDB.SQLAktion(strSQL);

        // A failed UPDATE hands on the status and rolls back, so no partial overwrite stays
        // behind.
        if (!bSQLOK)
        {
          // Takes the database's status as this import's status.
          this.AusStatus = this.EinDB.AusStatus;

          // Rollback der Transaktion für den Import ausführen
          this.EinDB.TransaktionAbbrechen();

          // Returns before the count of updated rows is recorded.
          return false;
        }

        // Anzahl aktualisierter Datensätze mitprotokollieren
        m_nMetadatenGewaesserkantenVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // INSERTS
      // Doppelte Einfügungen von Metadaten bzw. Bilanzgrößen in die Tabellen werden bereits von 
      // DB-Triggern verhindert.

      // Eintrag in t_variablen_gesamt erzeugen, wenn noch nicht vorhanden
      bSQLOK = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_gewaessersegmentvariablen",
                                                      VariablenArt.Kantenbezogen);
      // t_variablen_gesamt must hold an entry for each name before the INSERT. The INSERT joins on
      // it with an inner join, so a name without an entry there would be left out silently.
      if(!bSQLOK)
        return false;

        // {0} is a double quote for SQLite, so that a dotted name such as
        // kkm_metadaten.t_variablen_kante is read there as one table name. For PostgreSQL {0} is
        // empty and the name stays schema-qualified. NOT EXISTS by name inserts only names absent
        // from t_variablen_kante. A name that was just updated above is therefore never inserted
        // again, and neither is one that already existed without overwriting.
        strSQL = string.Format(@"
INSERT INTO {0}kkm_metadaten.t_variablen_kante{0} 
  ( id_var, name, beschreibung, einheit, bemerkungen, id_stoff, familie, 
    variante_beschreibung, messgroesse, id_quelle, id_spezifikation, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  vg.id,
  t.name, 
  t.beschreibung, 
  awfe.schluessel, 
  t.bemerkungen, 
  stoff.id, 
  t.familie, 
  t.beschreibung_basisvariante, 
  awfm.schluessel, 
  t.datenquelle_basisvariante, 
  spez.id_spezifikation, 
  {4}, 
  {5}, 
  {6} 
FROM 
  t_temp_datenimport_metadaten_gewaessersegmentvariablen t JOIN {0}kkm_metadaten.t_variablen_gesamt{0} vg 
                                                           ON   t.name = vg.name 
                                                                AND vg.art = '12'
                                                           LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfe 
                                                           ON        awfe.thema = '{1}' 
                                                                     AND t.einheit = awfe.wert 
                                                           LEFT JOIN ( 
                                                                      SELECT 
                                                                        sz.id, 
                                                                        sz.stoff_lang, 
                                                                        awfs.wert AS stoffgruppe 
                                                                      FROM 
                                                                        {0}metadaten.t_stoffzuordnung{0} sz JOIN {0}metadaten.t_auswahlfelder{0} awfs 
                                                                                                            ON   sz.stoffgruppe = awfs.schluessel 
                                                                      WHERE 
                                                                        awfs.thema = '{2}' 
                                                                     ) stoff 
                                                           ON        t.stoff = stoff.stoff_lang 
                                                                     AND t.stoffgruppe = stoff.stoffgruppe 
                                                           LEFT JOIN ( 
                                                                      SELECT 
                                                                        s.id AS id_spezifikation, 
                                                                        b.bezeichnung AS bilanzgroesse, 
                                                                        s.bezeichnung AS spezifikation 
                                                                      FROM 
                                                                        {0}metadaten.t_bilanzgroessen{0} b JOIN {0}metadaten.t_spezifikationen{0} s 
                                                                                                           ON   b.id = s.id_bilanzgroesse 
                                                                     ) spez 
                                                           ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                     AND t.spezifikation = spez.spezifikation 
                                                           LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfm 
                                                           ON        awfm.thema = '{3}' 
                                                                     AND t.messgroesse = awfm.wert 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_metadaten.t_variablen_kante{0} z 
              WHERE 
                t.name = z.name 
             ) ",
                                     this.m_DBMS == DBMS.SQLite ? @"""" : string.Empty,
                                     this.EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(),
                                     this.EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
                                     this.EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
                                     string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                                     string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                                     string.Format("'{0:u}'", DateTime.UtcNow)
                                    );

      // Runs the INSERT in the same transaction as the steps before it.
      bSQLOK = EinDB.SQLAktion(strSQL);

      // A failed INSERT rolls back everything from this import, including the UPDATE and new
      // source entries.
      if(!bSQLOK)
      {
        // Hands the database status on, as in the other failure paths.
        this.AusStatus = this.EinDB.AusStatus;

        //Rollback der Transaktion für den Import ausführen
        this.EinDB.TransaktionAbbrechen();
        // Returns false after the rollback.
        return false;
      }

      // Anzahl neu hinzugefügter Datensätze mitprotokollieren
      m_nMetadatenGewaesserkantenVariablen = EinDB.DatensaetzeBetroffen;

      // At this point the input row count has been replaced by the number of rows the INSERT
      // added. The UPDATE count is kept in m_nMetadatenGewaesserkantenVariablenAktualisiert.
      return true;

    }
  }
}
