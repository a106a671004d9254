/*
 * Imports metadata for point- and time-related variables from a CSV file or an Excel sheet into
 * the database, as one step of the partial DatenImport class. The rows are first read column by
 * column into a dictionary of string lists. Each row is then written through the prepared command
 * m_CmdTempMetadatenPunktZeitbezogeneVariablen into the temporary table
 * t_temp_datenimport_metadaten_zeitbezogene_psvariablen, and source texts are turned into source
 * indexes on the way. From that temporary table, set-based SQL optionally updates existing rows of
 * t_variablen_punkt_zeit, registers the names in the overall variable table and appends the names
 * not yet present. The field m_nMetadatenPunktZeitbezogeneVariablen is read as the expected row
 * count at the start and overwritten with the number of appended rows at the end. The transaction,
 * AusStatus and DatensaetzeBetroffen of EinDB are shared with the rest of the class, and this
 * method only ever aborts the transaction, never opening or committing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using SYVELIO;
using System.Windows.Forms;

namespace MoRE
{
    /// <summary>
    /// Klasse DatenImport
    /// 
    /// Diese Klasse stellt einen Datenimport für Metadaten und Variablen dar. 
    /// 
    /// </summary>
    public partial class DatenImport : IDisposable
    {
        /// <summary>
        /// <para> 
        /// Die Methode liest die Metadaten für punkt- und zeitbezogene Variablen ein.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para> 
        /// <c>True</c>, wenn kein Fehler und nicht ImportAbgebrochen eingetreten ist, ansonsten <c>False</c>.
        /// </para>
        /// </returns>
        private bool ImportMetadatenZeitbezogenePunktvariablen()
        {

            // A count of zero means no rows of this kind are expected, so the method reports
            // success without touching the temporary table, the file or the target tables.
            if (m_nMetadatenPunktZeitbezogeneVariablen == 0)
            {
                return true;
            }

            bool bOK;

            // Temporäre Tabelle bereinigen
            if (m_DBMS == DBMS.MySQL)
            {
                // The temporary table is emptied only when m_DBMS is MySQL. For any other system
                // no DELETE is issued here, so rows already in that table stay and take part in
                // the UPDATE and INSERT statements below.
                bOK = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_zeitbezogene_psvariablen",
                    FehlerArten.AlleProtokolliert);
                // On failure the database's own status text is copied to AusStatus, and the method
                // stops before any file is read.
                if (!bOK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // Dictionary erzeugen mit leeren Listen
            Dictionary<string, List<string>> cdFelder =
                GibDictionaryFuerMetadatenimport(VariablenArt.PunktZeitbezogen, m_nMetadatenPunktZeitbezogeneVariablen);

            // SQL-Select-Anweisung zum Lesen der Excel-DatenImport-Datei
            string sSqlAnweisungExcelTabelle = string.Empty;

            // csv-Datei lesen            
            if (_istCsvImport)
            {
                // The CSV reader fills the lists in cdFelder directly. sSqlAnweisungExcelTabelle
                // stays empty on this path and is only reused later for the UPDATE and INSERT
                // texts.
                bOK = LiesCsvDatei(_importDatei, cdFelder);
            } // Excel-Datei lesen            
            else
            {
                // The sheet query selects every dictionary key as a backtick-quoted column from
                // the sheet named by {0} with "$" appended. It keeps only rows whose Name column
                // is not null, so blank rows in the sheet are left out. Example: with the two keys
                // A and B, the column list {2} becomes "`A`,\n  `B`".
                sSqlAnweisungExcelTabelle = string.Format("\r\n" +
                                                          "SELECT \r\n" +
                                                          "  {2} \r\n" +
                                                          "FROM \r\n" +
                                                          "  `{0}$` \r\n" +
                                                          "WHERE \r\n" +
                                                          "  `{1}` IS NOT NULL ", EinDol.Ueb(EinKontext, "Meta zeitbezogene PS-Variablen"),
                    EinDol.Ueb(EinKontext, "Name"),
                    string.Join(",\n  ", cdFelder.Keys.Select(k => "`" + k + "`")));

                // LiesExcelTabellenblatt runs that query and fills the lists in cdFelder, one list
                // per selected column.
                bOK = LiesExcelTabellenblatt(sSqlAnweisungExcelTabelle, cdFelder);
            }

            // A failed read of either kind returns false here, without this method setting
            // AusStatus or aborting the transaction.
            if (!bOK)
            {
                return false;
            }

            // ReSharper disable once RedundantAssignment
            int nZeile = 1;

            // nZeile starts at 1 and is raised before each row is handled, so the first data row
            // is counted as 2, matching a file whose first line holds the headers. The catch block
            // reports this number. The loop length comes from the first list in cdFelder, so every
            // list is expected to hold the same number of entries.
            try
            {
                // Datenquellen ermitteln
                Dictionary<string, int> cdQuellenverweise = GibVorhandeneQuellen();

                // alle Datensätze zufügen
                for (int i = 0; i < cdFelder.Values.First().Count; i++)
                {
                    // Zeilenzähler
                    nZeile++;

                    // Prüfen, ob der Anwender den Importvorgang abbrechen will
                    if (AusAbbruch)
                    {
                        // Checked at the start of each row, before anything of that row is
                        // written. On abort the status text is set, the open EinDB transaction is
                        // aborted, and false is returned, so rows already inserted into the
                        // temporary table are not kept by a commit here.
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    // Fortschrittanzeige
                    if ((EinProgressBar != null) && (nZeile % 2 == 0))
                    {
                        // Only even values of nZeile advance the bar, so the data rows counted as
                        // 2, 4 and 6 each add 1, and a file of 10 data rows adds 5 in total.
                        // Application.DoEvents lets the Windows Forms message loop handle pending
                        // events during the loop, and it runs only when a progress bar is set and
                        // on those rows.
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    // Inhalt der Zeile auslesen
                    string sName = cdFelder[EinDol.Ueb(EinKontext, "Name")][i];
                    // Each column is looked up by the text EinDol.Ueb returns for its label, which
                    // has to equal a key created by GibDictionaryFuerMetadatenimport. A key that
                    // is absent throws KeyNotFoundException, which the catch block turns into a
                    // message naming the current row.
                    string sFamilie = cdFelder[EinDol.Ueb(EinKontext, "Familie")][i];
                    string sPunktquellentyp = cdFelder[EinDol.Ueb(EinKontext, "Punktquellentyp")][i];
                    string sStoffgruppe = cdFelder[EinDol.Ueb(EinKontext, "Stoffgruppe")][i];
                    string sStoff = cdFelder[EinDol.Ueb(EinKontext, "Stoff")][i];
                    string sBeschreibung = cdFelder[EinDol.Ueb(EinKontext, "Beschreibung")][i];
                    string sEinheit = cdFelder[EinDol.Ueb(EinKontext, "Einheit")][i];
                    string sBilanzzeitraum = cdFelder[EinDol.Ueb(EinKontext, "Bilanzzeitraum")][i];
                    string sKategorie = cdFelder[EinDol.Ueb(EinKontext, "Kategorie")][i];
                    string sMessgroesse = cdFelder[EinDol.Ueb(EinKontext, "Messgröße")][i];
                    string sAusgabe = cdFelder[EinDol.Ueb(EinKontext, "Ausgabe")][i];
                    string sBemerkungen = cdFelder[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
                    string sBeschreibungBV = cdFelder[EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][i];
                    // Declared as object because it starts as the source text from the file and is
                    // replaced below by the integer source index. The parameter at the end of the
                    // loop reads it in either form through ToString.
                    object sQuelleBV = cdFelder[EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][i];

                    // sollte in der Datei ein Text als Quelle stehen, so wird dieser Eintrag gesucht
                    // und als Index eingetragen
                    if (!string.IsNullOrEmpty(sQuelleBV.ToString()))
                    {
                        // cdQuellenverweise maps the source texts already in the database, as
                        // returned by GibVorhandeneQuellen before the loop, to their index. A
                        // known text is swapped for that index without touching the database.
                        if (cdQuellenverweise.ContainsKey(sQuelleBV.ToString()))
                        {
                            sQuelleBV = cdQuellenverweise[sQuelleBV.ToString()];
                        }
                        else
                        {
                            // neue Datenquelle erzeugen
                            int nIndex = ErzeugeQuellenEintrag(sQuelleBV.ToString());
                            // ErzeugeQuellenEintrag reports failure with -1. The status names the
                            // offending source text, and everything written so far in the
                            // transaction is abandoned.
                            if (nIndex == -1)
                            {
                                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") 
                                                                + " {0}", sQuelleBV);
                                EinDB.TransaktionAbbrechen();
                                return false;
                            }
                            // The new index is added to the map so that later rows naming the same
                            // source reuse it. For example, if rows 3 and 7 both name a new
                            // source, row 3 creates the entry and row 7 finds it in the map, so
                            // only one entry is created.
                            cdQuellenverweise.Add(sQuelleBV.ToString(), nIndex);
                            sQuelleBV = nIndex;
                        }
                    }


                    // *********************
                    // Metadaten PZ-Variablen

                    m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["name"].Value = sName;

                    // Each text field follows the same rule: an empty or null string is sent as
                    // DBNull.Value, so the temporary table holds NULL rather than an empty string.
                    // With NULL, the equality joins in the statements below never find a lookup
                    // entry, and the matching target column receives NULL.
                    if (!string.IsNullOrEmpty(sFamilie))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["familie"].Value =
                            sFamilie;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["familie"].Value =
                            DBNull.Value;
                    }

                    // The point source type text is later resolved to a key through
                    // t_auswahlfelder under the topic "Punktquellen > Typ". A text without an
                    // entry there leaves punktquellentyp NULL instead of raising an error.
                    if (!string.IsNullOrEmpty(sPunktquellentyp))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["punktquellentyp"].Value =
                            sPunktquellentyp;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["punktquellentyp"].Value =
                            DBNull.Value;
                    }

                    // Substance group and substance work as a pair. The UPDATE and INSERT find
                    // id_stoff only when both texts match one row of the substance subquery, so a
                    // row with only one of them filled, or with a pair not assigned in
                    // t_stoffzuordnung, gets NULL for id_stoff.
                    if (!string.IsNullOrEmpty(sStoffgruppe))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["stoffgruppe"].Value =
                            sStoffgruppe;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["stoffgruppe"].Value =
                            DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sStoff))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["stoff"].Value =
                            sStoff;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["stoff"].Value =
                            DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sBeschreibung))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["beschreibung"].Value =
                            sBeschreibung;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["beschreibung"].Value =
                            DBNull.Value;
                    }

                    // The unit text is resolved like the other lookup fields. Only its key from
                    // t_auswahlfelder reaches iwg_einheit, so an unknown unit text is dropped
                    // silently as NULL.
                    if (!string.IsNullOrEmpty(sEinheit))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["einheit"].Value =
                            sEinheit;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["einheit"].Value =
                            DBNull.Value;
                    }

                    // The text passes through BereinigeBooleanText by reference before
                    // bool.TryParse, which accepts only "True" or "False" in any letter case, with
                    // surrounding white space. Any other remaining text, such as "1", is stored as
                    // NULL rather than failing the row.
                    BereinigeBooleanText(ref sBilanzzeitraum);
                    bool bBilanzZeitraum;
                    if (!string.IsNullOrEmpty(sBilanzzeitraum) && bool.TryParse(sBilanzzeitraum, out bBilanzZeitraum))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["bilanz_zeitraum"].Value =
                            bBilanzZeitraum;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["bilanz_zeitraum"].Value =
                            DBNull.Value;
                    }

                    // The category text is later resolved under the topic "Raum- und zeitbezogene
                    // Variablen > Kategorie" to the key stored in iwg_kategorie.
                    if (!string.IsNullOrEmpty(sKategorie))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["kategorie"].Value =
                            sKategorie;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["kategorie"].Value =
                            DBNull.Value;
                    }

                    // The measured quantity text is later resolved under the topic "Metadaten >
                    // Messgröße" to the key stored in messgroesse.
                    if (!string.IsNullOrEmpty(sMessgroesse))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["messgroesse"].Value =
                            sMessgroesse;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["messgroesse"].Value =
                            DBNull.Value;
                    }

                    // Same cleaning and parsing as for the balance period. The parsed value ends
                    // up in the target column ergebnis_schreiben, and text that does not parse is
                    // stored as NULL.
                    BereinigeBooleanText(ref sAusgabe);
                    bool bAusgabe;
                    if (!string.IsNullOrEmpty(sAusgabe) && bool.TryParse(sAusgabe, out bAusgabe))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["ausgabe"].Value =
                            bAusgabe;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["ausgabe"].Value =
                            DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sBemerkungen))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["bemerkungen"].Value =
                            sBemerkungen;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["bemerkungen"].Value =
                            DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sBeschreibungBV))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value =
                            sBeschreibungBV;
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value =
                            DBNull.Value;
                    }

                    // A non-empty value here is always an integer index, taken either from the map
                    // or from ErzeugeQuellenEintrag, so int.Parse reads back its digits. For
                    // example, index 12 gives "12" and then 12. An empty source sends NULL.
                    if (!string.IsNullOrEmpty(sQuelleBV.ToString()))
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value =
                            int.Parse(sQuelleBV.ToString());
                    }
                    else
                    {
                        m_CmdTempMetadatenPunktZeitbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value =
                            DBNull.Value;
                    }

                    // Datensatz zufügen
                    m_CmdTempMetadatenPunktZeitbezogeneVariablen.ExecuteNonQuery();
                } // for


                // Runs only after every row has been inserted, so the database refreshes its
                // statistics for the filled temporary table before the joined UPDATE and INSERT
                // statements read from it.
                bOK = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_zeitbezogene_psvariablen ");

                // A failed ANALYZE returns false with the database status text in AusStatus.
                if (!bOK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The catch covers reading the rows, filling the parameters, every insert and the
                // ANALYZE. nZeile names the row being handled when the exception occurred, and the
                // transaction is aborted before returning false.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", 
                                                                  nZeile, ex.Message,
                                          EinDol.Ueb(EinKontext, "Metadaten für zeitbezogene Punktquellenvariablen"));
                EinDB.TransaktionAbbrechen();
                return false;
            }


            // alte Metadaten durch neue ersetzen
            if (EinUeberschreiben)
            {
                // Overwrite mode updates existing target rows from the temporary table with an
                // UPDATE … FROM statement; this text is used unless m_DBMS is SQLite. The inner
                // join on name with vg.art = '5' restricts the update to names already known in
                // t_variablen_gesamt with that art. The LEFT JOINs turn unit, category, measured
                // quantity and point source type texts into keys of t_auswahlfelder, matched by
                // topic {0}–{4}, and yield NULL where no entry matches rather than dropping the
                // row. {5} and {6} become the escaped, quoted user and area or the SQL literal
                // NULL, and {7} the current UTC time in the "u" pattern yyyy-MM-dd HH:mm:ssZ.
                sSqlAnweisungExcelTabelle =
                    string.Format("\r\n" +
                                  "UPDATE \r\n" +
                                  "  metadaten.t_variablen_punkt_zeit \r\n" +
                                  "SET \r\n" +
                                  "  familie = t.familie, \r\n" +
                                  "  beschreibung = t.beschreibung, \r\n" +
                                  "  iwg_einheit = awfe.schluessel, \r\n" +
                                  "  bilanz_zeitraum = t.bilanz_zeitraum, \r\n" +
                                  "  iwg_kategorie = awfk.schluessel, \r\n" +
                                  "  ergebnis_schreiben = t.ausgabe, \r\n" +
                                  "  bemerkungen = t.bemerkungen, \r\n" +
                                  "  id_stoff = stoff.id, \r\n" +
                                  "  punktquellentyp = awfp.schluessel, \r\n" +
                                  "  variante_beschreibung = t.beschreibung_basisvariante, \r\n" +
                                  "  messgroesse = awfm.schluessel, \r\n" +
                                  "  id_quelle = t.datenquelle_basisvariante, \r\n" +
                                  "  angelegt_durch_anwender = {5}, \r\n" +
                                  "  angelegt_durch_institut = {6}, \r\n" +
                                  "  angelegt_am = {7} \r\n" +
                                  "FROM \r\n" +
                                  "  t_temp_datenimport_metadaten_zeitbezogene_psvariablen t JOIN metadaten.t_variablen_gesamt vg \r\n" +
                                  "                                                          ON   t.name = vg.name \r\n" +
                                  "                                                               AND vg.art = '5'\r\n" +
                                  "                                                          LEFT JOIN metadaten.t_auswahlfelder awfe \r\n" +
                                  "                                                          ON        awfe.thema = '{0}' \r\n" +
                                  "                                                                    AND t.einheit = awfe.wert \r\n" +
                                  "                                                          LEFT JOIN metadaten.t_auswahlfelder awfk \r\n" +
                                  "                                                          ON        awfk.thema = '{1}' \r\n" +
                                  "                                                                  AND t.kategorie = awfk.wert \r\n" +
                                  "                                                          LEFT JOIN ( \r\n" +
                                  "                                                                     SELECT \r\n" +
                                  "                                                                       sz.id, \r\n" +
                                  "                                                                       sz.stoff_lang, \r\n" +
                                  "                                                                       awfs.wert AS stoffgruppe \r\n" +
                                  "                                                                     FROM \r\n" +
                                  "                                                                       metadaten.t_stoffzuordnung sz JOIN metadaten.t_auswahlfelder awfs \r\n" +
                                  "                                                                                                     ON   sz.stoffgruppe = awfs.schluessel \r\n" +
                                  "                                                                     WHERE \r\n" +
                                  "                                                                       awfs.thema = '{2}' \r\n" +
                                  "                                                                    ) stoff \r\n" +
                                  "                                                          ON        t.stoff = stoff.stoff_lang \r\n" +
                                  "                                                                    AND t.stoffgruppe = stoff.stoffgruppe \r\n" +
                                  "                                                          LEFT JOIN metadaten.t_auswahlfelder awfm \r\n" +
                                  "                                                          ON        awfm.thema = '{3}' \r\n" +
                                  "                                                                    AND t.messgroesse = awfm.wert \r\n" +
                                  "                                                          LEFT JOIN metadaten.t_auswahlfelder awfp \r\n" +
                                  "                                                          ON        awfp.thema = '{4}' \r\n" +
                                  "                                                                    AND t.punktquellentyp = awfp.wert \r\n" +
                                  "WHERE \r\n" +
                                  "  metadaten.t_variablen_punkt_zeit.id_var = vg.id ",
                        EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(),
                        EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie").AlsTextFuerSql(),
                        EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
                        EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
                        EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql(),
                        string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                        string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                        string.Format("'{0:u}'", DateTime.UtcNow));

                // SQLite gets its own form. The bracketed names treat
                // "metadaten.t_variablen_punkt_zeit" and the other tables as single identifiers
                // containing a dot. All columns are set at once from a correlated subquery. The
                // EXISTS condition limits the update to rows that have a matching import name;
                // without it, every other target row would receive the subquery's missing result
                // and have all these columns set to NULL.
                if (m_DBMS == DBMS.SQLite)
                {
                    sSqlAnweisungExcelTabelle =
                        string.Format("\r\n" +
                                      "UPDATE \r\n" +
                                      "  [metadaten.t_variablen_punkt_zeit] \r\n" +
                                      "SET \r\n" +
                                      "  ( familie, beschreibung, iwg_einheit, bilanz_zeitraum, iwg_kategorie, ergebnis_schreiben, bemerkungen, id_stoff, \r\n" +
                                      "    punktquellentyp, variante_beschreibung, messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = \r\n" +
                                      "  ( \r\n" +
                                      "    SELECT \r\n" +
                                      "      t.familie, \r\n" +
                                      "      t.beschreibung, \r\n" +
                                      "      awfe.schluessel, \r\n" +
                                      "      t.bilanz_zeitraum, \r\n" +
                                      "      awfk.schluessel, \r\n" +
                                      "      t.ausgabe, \r\n" +
                                      "      t.bemerkungen, \r\n" +
                                      "      stoff.id, \r\n" +
                                      "      awfp.schluessel, \r\n" +
                                      "      t.beschreibung_basisvariante, \r\n" +
                                      "      awfm.schluessel, \r\n" +
                                      "      t.datenquelle_basisvariante, \r\n" +
                                      "      {5}, \r\n" +
                                      "      {6}, \r\n" +
                                      "      {7} \r\n" +
                                      "    FROM \r\n" +
                                      "      t_temp_datenimport_metadaten_zeitbezogene_psvariablen t JOIN [metadaten.t_variablen_gesamt] vg \r\n" +
                                      "                                                              ON   t.name = vg.name \r\n" +
                                      "                                                                   AND vg.art = '5'\r\n" +
                                      "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfe \r\n" +
                                      "                                                              ON        awfe.thema = '{0}' \r\n" +
                                      "                                                                        AND t.einheit = awfe.wert \r\n" +
                                      "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfk \r\n" +
                                      "                                                              ON        awfk.thema = '{1}' \r\n" +
                                      "                                                                      AND t.kategorie = awfk.wert \r\n" +
                                      "                                                              LEFT JOIN ( \r\n" +
                                      "                                                                         SELECT \r\n" +
                                      "                                                                           sz.id, \r\n" +
                                      "                                                                           sz.stoff_lang, \r\n" +
                                      "                                                                           awfs.wert AS stoffgruppe \r\n" +
                                      "                                                                         FROM \r\n" +
                                      "                                                                           [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awfs \r\n" +
                                      "                                                                                                         ON   sz.stoffgruppe = awfs.schluessel \r\n" +
                                      "                                                                         WHERE \r\n" +
                                      "                                                                           awfs.thema = '{2}' \r\n" +
                                      "                                                                        ) stoff \r\n" +
                                      "                                                              ON        t.stoff = stoff.stoff_lang \r\n" +
                                      "                                                                        AND t.stoffgruppe = stoff.stoffgruppe \r\n" +
                                      "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfm \r\n" +
                                      "                                                              ON        awfm.thema = '{3}' \r\n" +
                                      "                                                                        AND t.messgroesse = awfm.wert \r\n" +
                                      "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfp \r\n" +
                                      "                                                              ON        awfp.thema = '{4}' \r\n" +
                                      "                                                                        AND t.punktquellentyp = awfp.wert \r\n" +
                                      "    WHERE \r\n" +
                                      "      [metadaten.t_variablen_punkt_zeit].id_var = vg.id\r\n" +
                                      "  )\r\n" +
                                      "WHERE \r\n" +
                                      "  EXISTS ( \r\n" +
                                      "          SELECT \r\n" +
                                      "            1 \r\n" +
                                      "          FROM \r\n" +
                                      "            t_temp_datenimport_metadaten_zeitbezogene_psvariablen t JOIN [metadaten.t_variablen_gesamt] vg \r\n" +
                                      "                                                                    ON   t.name = vg.name \r\n" +
                                      "                                                                         AND vg.art = '5'\r\n" +
                                      "          WHERE \r\n" +
                                      "            [metadaten.t_variablen_punkt_zeit].id_var = vg.id \r\n" +
                                      "         ) ",
                            EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(),
                            EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie").AlsTextFuerSql(),
                            EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
                            EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
                            EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql(),
                            string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                            string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                            string.Format("'{0:u}'", DateTime.UtcNow));
                }

                // Runs whichever UPDATE text was chosen. A failure copies the database status,
                // aborts the transaction and returns false before any new rows are appended.
                bOK = EinDB.SQLAktion(sSqlAnweisungExcelTabelle);
                if (!bOK)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }

                // The affected-row count of the UPDATE is kept as the number of updated variables.
                // It is only set in overwrite mode, so otherwise the field keeps whatever value it
                // had before.
                m_nMetadatenPunktZeitbezogeneVariablenAktualisiert = EinDB.DatensaetzeBetroffen;

            }


            // in Gesamtliste eintragen
            bOK = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_zeitbezogene_psvariablen",
                VariablenArt.PunktZeitbezogen);
            // Registering the names in the overall table must come before the INSERT below,
            // because that INSERT takes id_var from the joined t_variablen_gesamt row. A name
            // without such a row of art '5' would be skipped by the inner join.
            if (!bOK)
            {
                return false;
            }


            // dann neue Metadaten anhängen
            sSqlAnweisungExcelTabelle =
                string.Format("\r\n" +
                              "INSERT INTO {0}metadaten.t_variablen_punkt_zeit{0} \r\n" +
                              "  ( id_var, name, familie, beschreibung, iwg_einheit, bilanz_zeitraum, iwg_kategorie, ergebnis_schreiben, bemerkungen, id_stoff, \r\n" +
                              "    punktquellentyp, variante_beschreibung, messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) \r\n" +
                              "SELECT \r\n" +
                              "  vg.id,\r\n" +
                              "  t.name, \r\n" +
                              "  t.familie, \r\n" +
                              "  t.beschreibung, \r\n" +
                              "  awfe.schluessel, \r\n" +
                              "  t.bilanz_zeitraum, \r\n" +
                              "  awfk.schluessel, \r\n" +
                              "  t.ausgabe, \r\n" +
                              "  t.bemerkungen, \r\n" +
                              "  stoff.id, \r\n" +
                              "  awfp.schluessel, \r\n" +
                              "  t.beschreibung_basisvariante, \r\n" +
                              "  awfm.schluessel, \r\n" +
                              "  t.datenquelle_basisvariante, \r\n" +
                              "  {6}, \r\n" +
                              "  {7}, \r\n" +
                              "  {8} \r\n" +
                              "FROM \r\n" +
                              "  t_temp_datenimport_metadaten_zeitbezogene_psvariablen t JOIN {0}metadaten.t_variablen_gesamt{0} vg \r\n" +
                              "                                                          ON   t.name = vg.name \r\n" +
                              "                                                               AND vg.art = '5'\r\n" +
                              "                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfe \r\n" +
                              "                                                          ON        awfe.thema = '{1}' \r\n" +
                              "                                                                    AND t.einheit = awfe.wert \r\n" +
                              "                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfk \r\n" +
                              "                                                          ON        awfk.thema = '{2}' \r\n" +
                              "                                                                    AND t.kategorie = awfk.wert \r\n" +
                              "                                                          LEFT JOIN ( \r\n" +
                              "                                                                     SELECT \r\n" +
                              "                                                                       sz.id, \r\n" +
                              "                                                                       sz.stoff_lang, \r\n" +
                              "                                                                       awfs.wert AS stoffgruppe \r\n" +
                              "                                                                     FROM \r\n" +
                              "                                                                       {0}metadaten.t_stoffzuordnung{0} sz JOIN {0}metadaten.t_auswahlfelder{0} awfs \r\n" +
                              "                                                                                                           ON   sz.stoffgruppe = awfs.schluessel \r\n" +
                              "                                                                     WHERE \r\n" +
                              "                                                                       awfs.thema = '{3}' \r\n" +
                              "                                                                    ) stoff \r\n" +
                              "                                                          ON        t.stoff = stoff.stoff_lang \r\n" +
                              "                                                                    AND t.stoffgruppe = stoff.stoffgruppe \r\n" +
                              "                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfm \r\n" +
                              "                                                          ON        awfm.thema = '{4}' \r\n" +
                              "                                                                    AND t.messgroesse = awfm.wert \r\n" +
                              "                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfp \r\n" +
                              "                                                          ON        awfp.thema = '{5}' \r\n" +
                              "                                                                    AND t.punktquellentyp = awfp.wert \r\n" +
                              "WHERE \r\n" +
                              "  NOT EXISTS ( \r\n" +
                              "              SELECT \r\n" +
                              "                1 \r\n" +
                              "              FROM \r\n" +
                              "                {0}metadaten.t_variablen_punkt_zeit{0} z \r\n" +
                              "              WHERE \r\n" +
                              "                t.name = z.name \r\n" +
                              "             ) ",
                    m_DBMS == DBMS.SQLite ? "\"" : string.Empty,
                    EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(),
                    EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie").AlsTextFuerSql(),
                    EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
                    EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
                    EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql(),
                    string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                    string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                    string.Format("'{0:u}'", DateTime.UtcNow));

            // The INSERT text just built serves both database kinds. {0} is a double quote on
            // SQLite, so "metadaten.t_variablen_punkt_zeit" becomes one quoted identifier there,
            // and it is empty elsewhere, leaving schema-qualified names. The lookup topics shift
            // to {1}–{5} and user, area and time to {6}–{8}. NOT EXISTS on name appends only names
            // missing from t_variablen_punkt_zeit, so rows already present stay as they are,
            // whether or not overwrite mode updated them.
            bOK = EinDB.SQLAktion(sSqlAnweisungExcelTabelle);
            if (!bOK)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // The field that held the expected row count now receives the number of appended rows.
            // For example, 10 imported names of which 4 already existed would give 6 here and, in
            // overwrite mode, 4 as the update count.
            m_nMetadatenPunktZeitbezogeneVariablen = EinDB.DatensaetzeBetroffen;

            // Success is returned without committing, leaving the still-open EinDB transaction in
            // place.
            return true;
        }
    }
}
