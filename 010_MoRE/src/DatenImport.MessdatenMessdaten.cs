/*
 * Imports measurement data from a CSV file or an Excel sheet into messdaten.t_messdaten by way of
 * the table t_temp_datenimport_messdaten. The source is first read into one string list per
 * column, keyed by header text. The rows are then written one by one through the prepared command
 * m_CmdMessdatenMessdaten. Two set-based statements follow: an optional UPDATE of existing
 * (id_probe, parameter) pairs and an INSERT of new pairs. Results and errors pass back through the
 * shared fields m_nMessdatenMessdaten, m_nMessdatenMessdatenAktualisiert and AusStatus, and most
 * failures call EinDB.TransaktionAbbrechen. WertOderDbNull turns cell text into typed values or
 * DBNull, and Dispose closes the three connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using SYVELIO;
using System.Data.Common;

namespace MoRE
{

    public partial class DatenImport: IDisposable
    {
        // importierte Messdaten
        private bool ImportMessdatenMessdaten()
        {
            // wenn keine vorliegen, importieren wir auch nichts
            if ( m_nMessdatenMessdaten == 0 )
                return true;

            // One status flag, reused for the result of every step below.
            bool b;

            // wir leeren vorher noch unsere Temptabelle
            if( m_DBMS == DBMS.SQLite )
            {
                // Only SQLite gets this explicit delete, so leftover rows from an earlier import
                // never reach the UPDATE or INSERT below.
                b = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_messdaten ", FehlerArten.KeineMeldung);
                if (!b)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // wir lesen erstmal alle relevanten Feldnamen aus der Quelldatei len
            var liste = new Dictionary<String, List<string>>( StringComparer.OrdinalIgnoreCase )
            {
                {EinDol.Ueb(EinKontext,"Id Probe"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Parameter"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Wert"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Einheit"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Unterhalb BG"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Bestimmungsgrenze"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Nachweisgrenze"), new List<string>( m_nMessdatenMessdaten ) },
                {EinDol.Ueb(EinKontext,"Bemerkungen"), new List<string>( m_nMessdatenMessdaten ) }
            };

            // Query
            String sSql = String.Empty;

            // Either reader fills the same lists in the dictionary. The keys compare
            // case-insensitively, so header text matches regardless of case.
            if( _istCsvImport )
            {
                b = LiesCsvDatei(_importDatei, liste);
            }
            else
            {
                // The query selects the listed columns from the sheet named by the Ueb text for
                // "Messdaten" plus "$". The column list is built from the dictionary keys, each in
                // backticks. Rows with an empty Id Probe cell are dropped.
                sSql = String.Format(@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
    EinDol.Ueb( EinKontext, "Messdaten" ), EinDol.Ueb( EinKontext, "Id Probe" ),
    String.Join( ",\n  ", liste.Keys.Select(k => "`" + k + "`")) );
                b = LiesExcelTabellenblatt(sSql, liste);
            }

            // A failed read returns here without calling TransaktionAbbrechen.
            if (!b)
                return false;


            // variablen erstellen
            int n = 1;  // unsere Nummerierung der Zielzeilen in der Temptabelle beginnt bei 2
            // Any exception from the loop or from ANALYZE is caught below, and the message reports
            // the current value of n.
            try
            {
                // The row count comes from the first list, so every column list must hold the same
                // number of entries.
                for (int i = 0; i < liste.Values.First().Count; i++)
                {
                    // n tracks the sheet row of entry i: i = 0 gives n = 2 (the row below the
                    // header), and i = 2 gives n = 4.
                    n++;
                    // Checked once per row, so a cancel takes effect before the next row is
                    // written.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    // n is even on every second row (n = 2, 4, 6), so the bar advances once per
                    // two rows. DoEvents keeps the form responsive, which lets a cancel be
                    // registered during the loop.
                    if( EinProgressBar != null && n%2 == 0 )
                    {
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    // The same Ueb keys used to build the dictionary are used here, so each value
                    // comes from row i of its column.
                    String sIdProbeLab = liste[ EinDol.Ueb( EinKontext, "Id Probe" ) ][i];
                    String sParameter  = liste[ EinDol.Ueb( EinKontext, "Parameter" ) ][i];
                    String sWert = liste[EinDol.Ueb(EinKontext, "Wert")][i];
                    String sEinheit = liste[EinDol.Ueb( EinKontext, "Einheit" )][i];
                    String sUnterhalbBg = liste[EinDol.Ueb(EinKontext, "Unterhalb BG")][i];
                    String sBg = liste[EinDol.Ueb(EinKontext, "Bestimmungsgrenze")][i];
                    String sNg = liste[EinDol.Ueb(EinKontext, "Nachweisgrenze")][i];
                    String sBemerkungen = liste[EinDol.Ueb(EinKontext, "Bemerkungen")][i];

                    // Die Parameter
                    m_CmdMessdatenMessdaten.Parameters["id_probe"].Value = sIdProbeLab;
                    // All parameters are overwritten on every pass, so no value carries over from
                    // the previous row.
                    m_CmdMessdatenMessdaten.Parameters["parameter"].Value  = sParameter;

                    // jetzt gehen wir drei Fälle durch.
                    // 1. es ist überhaupt kein Wert drin:
                    if( String.IsNullOrEmpty( sWert ) )
                    {
                        // Case 1: an empty cell becomes SQL NULL.
                        m_CmdMessdatenMessdaten.Parameters["wert"].Value = DBNull.Value;
                    }
                    else
                    {
                        // double.TryParse uses the current culture, so the decimal separator must
                        // match it. Text that cannot be parsed is stored as NaN, which keeps it
                        // apart from an empty cell.
                        double d;
                        // 2. es ist ein Wert drin, der in double umgewandelt wird
                        if( double.TryParse( sWert, out d ) )
                            m_CmdMessdatenMessdaten.Parameters["wert"].Value = d;
                        // 3. es ist ein Wert drin, der aber <8> ist und nicht in double umgewandelt wird
                        else
                            m_CmdMessdatenMessdaten.Parameters["wert"].Value = double.NaN;
                    }

                    // Without a type, text that is only whitespace becomes DBNull, while other
                    // text is passed on untrimmed.
                    m_CmdMessdatenMessdaten.Parameters["einheit"].Value = WertOderDbNull( sEinheit);
                    // The Boolean and double columns become DBNull when their text cannot be
                    // parsed.
                    m_CmdMessdatenMessdaten.Parameters["unterhalb_bestimmungsgrenze"].Value = WertOderDbNull(sUnterhalbBg, typeof(Boolean));
                    m_CmdMessdatenMessdaten.Parameters["bestimmungsgrenze"].Value = WertOderDbNull(sBg, typeof(double));
                    m_CmdMessdatenMessdaten.Parameters["nachweisgrenze"].Value = WertOderDbNull(sNg, typeof(double));
                    m_CmdMessdatenMessdaten.Parameters["bemerkungen"].Value = WertOderDbNull(sBemerkungen);

                    // The prepared command runs once per source row.
                    m_CmdMessdatenMessdaten.ExecuteNonQuery();
                } // for alle Datensätze

                // ANALYZE refreshes planner statistics for the table, which the UPDATE and INSERT
                // below join against.
                b = EinDB.SQLAktion("ANALYZE t_temp_datenimport_messdaten ");
                if (!b)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception e)
            {
                // The Ueb text carries a {2} placeholder for the "Messdaten" label. The row number
                // and exception message are appended as {0} and {1}.
                AusStatus = String.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n, e.Message, 
                                          EinDol.Ueb( EinKontext, "Messdaten"));
                EinDB.TransaktionAbbrechen();
                return false;
            } // catch

            // --- Update

            // Updates machen wir nur, wenn der Anwender das möchte
            if (EinUeberschreiben)
            {
                // Updates auf vorhandene Messdaten
                sSql = String.Format(
@"
UPDATE 
  {0}messdaten.t_messdaten{0}
SET 
  id_probe = t.id_probe,
  parameter = t.parameter, 
  wert = t.wert, 
  einheit = t.einheit, 
  unterhalb_bestimmungsgrenze = t.unterhalb_bestimmungsgrenze,
  bestimmungsgrenze = t.bestimmungsgrenze,
  nachweisgrenze = t.nachweisgrenze,
  bemerkungen = t.bemerkungen,
  angelegt_durch_anwender = {1}, 
  angelegt_durch_institut = {2}, 
  angelegt_am = {3}
FROM 
  t_temp_datenimport_messdaten t
WHERE 
      {0}messdaten.t_messdaten{0}.id_probe = t.id_probe 
  AND {0}messdaten.t_messdaten{0}.parameter = t.parameter ",
    m_DBMS == DBMS.SQLite ? "\"" : "",
    String.IsNullOrEmpty(EinAnwender) ? "NULL" : String.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
    String.IsNullOrEmpty(EinBereich) ? "NULL" : String.Format("'{0}'", EinBereich.AlsTextFuerSql()),
    String.Format("'{0:u}'", DateTime.UtcNow));

                // The quote character is used only for SQLite, where it makes
                // "messdaten.t_messdaten" a single table name; on PostgreSQL the name stays
                // schema-qualified. User and institute fall back to NULL when empty, and
                // angelegt_am is the UTC time in the "u" format.
                b = EinDB.SQLAktion(sSql);

                if (!b)
                {
                    // Status is copied before the abort, so the database error text reaches the
                    // caller.
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // This is the number of existing rows overwritten.
                m_nMessdatenMessdatenAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // On PostgreSQL, sets the id sequence to the current highest id so the INSERT below draws ids that
            // are not already taken. For example, max id 57 makes the next id 58. COALESCE covers
            // an empty table: the sequence is set to 1 and the first insert gets 2.
            sSql = @"
SELECT 
  SETVAL('messdaten.t_messdaten_id_seq', COALESCE(MAX(id), 1))
FROM 
  messdaten.t_messdaten ";
            // The || short-circuits, so SQLite skips the sequence call and counts as success.
            b = m_DBMS == DBMS.SQLite || EinDB.SQLAktion(sSql);
            if (!b)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // Inserts
            sSql = String.Format(
@"
INSERT INTO {0}messdaten.t_messdaten{0} 
  ( id_probe, parameter, wert, einheit, unterhalb_bestimmungsgrenze,
    bestimmungsgrenze, nachweisgrenze, bemerkungen,
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id_probe, 
  t.parameter,
  t.wert, 
  t.einheit, 
  t.unterhalb_bestimmungsgrenze, 
  t.bestimmungsgrenze, 
  t.nachweisgrenze, 
  t.bemerkungen, 
  {1}, 
  {2}, 
  {3} 
FROM 
  t_temp_datenimport_messdaten t
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}messdaten.t_messdaten{0}
              WHERE 
                    id_probe = t.id_probe
                AND parameter = t.parameter
             ) ",
    m_DBMS == DBMS.SQLite ? "\"" : "",
    String.IsNullOrEmpty(EinAnwender) ? "NULL" : String.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
    String.IsNullOrEmpty(EinBereich) ? "NULL" : String.Format("'{0}'", EinBereich.AlsTextFuerSql()),
    String.Format("'{0:u}'", DateTime.UtcNow));

            // NOT EXISTS leaves out every pair already in the table. Pairs updated above are
            // therefore skipped, and without EinUeberschreiben existing rows stay untouched.
            b = EinDB.SQLAktion(sSql);

            if (!b)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // The field that held the number of source rows now holds the number inserted. For
            // example, 10 source rows of which 3 already exist give 3 updated and 7 inserted.
            m_nMessdatenMessdaten = EinDB.DatensaetzeBetroffen;
            return true;
        }

        /// <summary>
        /// Diese Funktion macht ein eleganteres Arbeiten bei den Inserts, die immer mit DbNull arbeiten müssen
        /// </summary>
        /// <param name="wert"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private object WertOderDbNull(string wert, Type type = null)
        {
            // With no type given, the text itself is the result; wert must not be null here
            // because of the Trim call.
            if (type == null)
            {
                if (string.IsNullOrEmpty(wert.Trim()))
                    return DBNull.Value;

                return wert;
            }


            //Das mit dem Switchstatement ist aufgrund des name-Attributes nicht so elegant... 
            //kann man von mir aus aber trotzdem so machen
            switch (type.Name)
            {
                // Cases are matched by the simple type name, such as "Double", and not by the Type
                // object.
                case "Decimal":
                    decimal decOut;
                    if (decimal.TryParse(wert, out decOut))
                    {
                        return decOut;
                    }
                    // A failed parse breaks out of the switch and ends at the DBNull return. For
                    // example, "abc" or "" with typeof(double) yields DBNull.
                    break;
                case "Double":
                    double dblOut;
                    if (double.TryParse(wert, out dblOut))
                    {
                        return dblOut;
                    }
                    break;
                case "Int32":
                    Int32 intOut;
                    if (int.TryParse(wert, out intOut))
                    {
                        return intOut;
                    }
                    break;
                case "Int64":
                    Int64 longOut;
                    if (long.TryParse(wert, out longOut))
                    {
                        return longOut;
                    }
                    break;
                case "DateTime":
                    DateTime dtOut;
                    if (DateTime.TryParse(wert, out dtOut))
                    {
                        return dtOut;
                    }
                    break;
                case "TimeSpan":
                    TimeSpan tsOut;
                    if (TimeSpan.TryParse(wert, out tsOut))
                    {
                        return tsOut;
                    }
                    break;
                case "Boolean":
                    {
                        // The text is adjusted in place before bool.TryParse, which on its own
                        // accepts only "True" or "False" in any case.
                        BereinigeBooleanText(ref wert);
                        bool bOut;
                        if (bool.TryParse(wert, out bOut))
                        {
                            return bOut;
                        }
                        break;
                    }
                // Any type not listed returns the text unchanged, even when it is empty.
                default:
                    return wert;
            }

            // This is reached only when a listed type fails to parse.
            return DBNull.Value;
        }



        /// <summary>
        /// Implementierung des Design-Patterns IDisposable für deterministisches Beenden und Aufräumen, dass von Garbage Collector nicht
        /// mitbekommen werden, z. B. offene Datenbankverbindungen
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize skips finalization, since cleanup has already run.
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Implementierung des Dispose-Pattern (IDisposable)
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose( bool disposing )
        {
            // A second call does nothing.
            if (_disposed) return;

            // Aufräumen
            if( disposing )
            {
                // Only connections that are still open are touched. EinDB, EinDBExcel and
                // EinDBPara themselves must not be null here.
                if(EinDB.Verbindung != null && EinDB.Verbindung.State == ConnectionState.Open )
                {
                    // The main connection's transaction is ended before that connection closes;
                    // the Excel and parameter connections are only closed.
                    EinDB.TransaktionBeenden();
                    EinDB.Verbindung.Close();
                }

                if( EinDBExcel.Verbindung != null && EinDBExcel.Verbindung.State == ConnectionState.Open )
                {
                    EinDBExcel.Verbindung.Close();
                }

                if( EinDBPara.Verbindung != null && EinDBPara.Verbindung.State == ConnectionState.Open )
                {
                    EinDBPara.Verbindung.Close();
                }

                // _disposed is set only on the disposing path, so Dispose(false) leaves the object
                // marked as not disposed.
                _disposed = true;
            }
        }
    }
}
