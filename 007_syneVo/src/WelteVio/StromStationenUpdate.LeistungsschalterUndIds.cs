/*
 * Turns imported breaker data of a station into SQL INSERT and UPDATE statements, and looks up
 * existing IDs for transformers, breakers, MS and NS installations and signature files.
 * LeistungsschalterdatenUebernehmenSQLs drives the breaker path: if any breaker carries data, it
 * loads the current transformers and breakers from the database, copies their IDs onto the
 * imported lists, then appends one statement per change to m_SQLs. Queries run on the shared m_DB,
 * or on m_FormHaupt.m_DBDoku for documents, and each method closes the connection's single Reader
 * on every return path before the next query can run. Failures are logged and raise
 * m_fgWarnungenAufgetreten when m_IdPruefung is blank, or m_fgFehlerAufgetreten otherwise. Values
 * reach the SQL text through SQLText and SQLZahl.
 */
using SYVELIO;
using syneVo;
using Microsoft.Win32;
using StringVerschluesselung;
using System;
using System.Configuration;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WelteVio
{
    public partial class StromStationenUpdate
    {
      #region privat
      /// <summary>
      /// Verdoppelt Hochkommas, damit ein Wert gefahrlos in ein SQL-Textliteral eingesetzt werden kann
      /// </summary>
      /// <param name="wert">Der einzusetzende Wert</param>
      /// <returns>Der maskierte Text, null bleibt null</returns>
      private static string SQLText(object wert)
      {
        // Null stays null, which string.Format then writes as an empty text between the caller's
        // quotes. Otherwise every single quote is doubled, e.g. O'Neil becomes O''Neil. The caller
        // must add the surrounding quotes itself.
        return wert == null ? null : wert.ToString().Replace("'", "''");
      }

      /// <summary>
      /// Liefert einen Zahlenwert als SQL-Zahlenliteral, andere Werte als maskiertes SQL-Textliteral
      /// </summary>
      /// <param name="wert">Der einzusetzende Wert</param>
      /// <returns>Das SQL-Literal</returns>
      private static string SQLZahl(object wert)
      {
        // Null becomes an empty text, and surrounding blanks are trimmed before parsing.
        string text = wert == null ? "" : wert.ToString().Trim();
        decimal zahl;
        // NumberStyles.Float with the invariant culture accepts a sign, a point as decimal
        // separator and an exponent, but no thousands separator. So "1.5" and "-2" parse, while
        // "1,5" fails and ends up quoted as '1,5'.
        if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out zahl))
        {
          // The parsed decimal is written back in invariant form, so "1e3" becomes 1000 and " 2.50
          // " becomes 2.50, without quotes.
          return zahl.ToString(CultureInfo.InvariantCulture);
        }
        // Text that is not a number, including the empty text, is quoted and escaped. An empty
        // value therefore yields '' rather than NULL.
        return "'" + SQLText(text) + "'";
      }

      /// <summary>
      /// Baut aus den Daten des Leistungsschalters einen SQL-String 
      /// </summary>
      /// <param name="stat">Die Stationsdaten</param>
      /// <returns>true für Erfolg, false für Miserfolg</returns>
      private bool LeistungsschalterdatenUebernehmenSQLs(Stationsdaten stat)
      {
        // This first pass only decides whether any breaker carries data. It stops at the first one
        // found and logs its number.
        bool fgLSda = false;
        foreach (Leistungsschalterdaten lsdaten in stat.m_Leistungsschalter)
        {
          if (fgLeistungsschalterdatenUebernehmen(lsdaten))
          {
            if (m_Log != null)
            {
              m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Leistungsschalterdaten vorhanden! Leistungsschalter: {0}", lsdaten.m_Nummer));
            }
            fgLSda = true;
            break;
          }
        }
        // If no breaker has data, nothing is queried or added, and the method still returns true.
        if (fgLSda)
        {
          // Transformer IDs are loaded and matched only while m_AktuelleTrafos is empty. If the
          // list already holds entries, both steps are skipped and the IDs already stored in
          // m_Trafos are used.
          if (stat.m_AktuelleTrafos.Count < 1)
          {
            // Trafo Ids holen

            if (!HoleAktuelleTrafos(stat))
            {
              // Every failure branch below follows the same rule. With a blank m_IdPruefung the
              // failure is logged as Mittel and counts as a warning; otherwise it is logged as
              // Fehler and counts as an error. Either way the method returns false and adds no
              // statements for this station.
              if (string.IsNullOrWhiteSpace(m_IdPruefung))
              {
                if (m_Log != null)
                {
                  m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Fehler beim Holen der aktuellen Trafodaten! Id Station: {0}", stat.m_Id));
                }
                m_fgWarnungenAufgetreten = true;
              }
              else
              {
                if (m_Log != null)
                {
                  m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der aktuellen Trafodaten! Id Station: {0}", stat.m_Id));
                }
                m_fgFehlerAufgetreten = true;
              }
              return false;
            }

            //Trafo Ids in meinen Trafospeicher übernehmen
            if (!ErmittleTrafoIds(stat))
            {
              if (string.IsNullOrWhiteSpace(m_IdPruefung))
              {
                if (m_Log != null)
                {
                  m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Fehler beim Ermitteln der Trafo Ids! Id Station: {0}", stat.m_Id));
                }
                m_fgWarnungenAufgetreten = true;
              }
              else
              {
                if (m_Log != null)
                {
                  m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Trafo Ids! Id Station: {0}", stat.m_Id));
                }
                m_fgFehlerAufgetreten = true;
              }
              return false;
            }
          }
          //Leistungsschalter in meinen Speicher holen
          if (!HoleAktuelleLeistungsschalter(stat))
          {
            if (string.IsNullOrWhiteSpace(m_IdPruefung))
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Fehler beim Holen der aktuellen Leistungsschalterdaten! Id Station: {0}", stat.m_Id));
              }
              m_fgWarnungenAufgetreten = true;
            }
            else
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der aktuellen Leistungsschalterdaten! Id Station: {0}", stat.m_Id));
              }
              m_fgFehlerAufgetreten = true;
            }
            return false;
          }

          // LeistungsschalterIds ermitteln
          if (!ErmittleLeistungsschalterIds(stat))
          {
            if (string.IsNullOrWhiteSpace(m_IdPruefung))
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Fehler beim Ermitteln der Leistungsschalter Ids! Id Station: {0}", stat.m_Id));
              }
              m_fgWarnungenAufgetreten = true;
            }
            else
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Leistungsschalter Ids! Id Station: {0}", stat.m_Id));
              }
              m_fgFehlerAufgetreten = true;
            }
            return false;
          }

          // Neu manipulieren
          // Jetzt müssen noch die Datan aus der Datei gegen die gefundenen Leistungschalterdaten abgeglichen werden
          bool fgLSFehler = false;
          // This second pass walks the same list, but acts only on breakers that carry data, which
          // the check just below repeats.
          foreach (Leistungsschalterdaten lsdaten in stat.m_Leistungsschalter)
          {
            if (fgLeistungsschalterdatenUebernehmen(lsdaten))
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Leistungsschalter: {0}", lsdaten.m_Nummer));
              }
              // A blank ID means no existing row was matched, so a new row is inserted; otherwise
              // only the non-blank fields are updated.
              if (string.IsNullOrWhiteSpace(lsdaten.m_Id))
              {
                // Hinzufuegen
                string TrafoId = "";
                // m_Nummer serves as a 1-based index into m_Trafos, so breaker 2 is attached to
                // m_Trafos[1]. A number of 0 or one above the list's count falls outside the list.
                if (stat.m_Trafos[lsdaten.m_Nummer - 1].m_Id > 0)
                {
                  TrafoId = stat.m_Trafos[lsdaten.m_Nummer - 1].m_Id.ToString();
                }
                // Without a known ID, the transformer is found by station and transformer number
                // through a subquery that runs inside the INSERT. It can therefore resolve a
                // transformer row created earlier in the same batch.
                if (string.IsNullOrWhiteSpace(TrafoId))
                {
                  if (!string.IsNullOrWhiteSpace(stat.m_Trafos[lsdaten.m_Nummer - 1].m_Nummer))
                  {
                    TrafoId = string.Format("(SELECT ID FROM DALNOREN_SACHINFO.T_STROM_TRAFOS WHERE ID_STATION = '{0}' AND TRAFONR = '{1}')", SQLText(stat.m_Id), SQLText(stat.m_Trafos[lsdaten.m_Nummer - 1].m_Nummer));
                  }
                }
                // Without either an ID or a transformer number, the loop stops. Statements already
                // added for earlier breakers stay in m_SQLs, but the method returns false below.
                if (string.IsNullOrWhiteSpace(TrafoId))
                {
                  if (m_Log != null)
                  {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim ermitteln der Trafo Id des Leistungsschalters! Id Station: {0}", stat.m_Id));
                  }
                  fgLSFehler = true;
                  break;
                }
                else
                {
                  // The new row gets a fresh upper-case GUID as key and NUMMER is always 1. A
                  // blank Einstellwert is stored as NULL, otherwise as a number or, if it does not
                  // parse, as quoted text.
                  m_SQLs.Add(string.Format("INSERT INTO DALNOREN_SACHINFO.T_STROM_STATIONEN_NSSCHALTER (ID_GUID,ID_TRAFO,NUMMER,HERSTELLER,TYP,AUSLOESEEINSTELLWERT) VALUES({0},{1},{2},{3},{4},{5})",
                                                                                                                          "'" + Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "") + "'",
                                                                                                                          TrafoId,
                                                                                                                          1,
                                                                                                                          "'" + SQLText(lsdaten.m_Hersteller) + "'",
                                                                                                                          "'" + SQLText(lsdaten.m_Typ) + "'",
                                                                                                                          string.IsNullOrWhiteSpace(lsdaten.m_Einstellwert) ? "NULL" : SQLZahl(lsdaten.m_Einstellwert)));
                }
              }
              else
              {
                // Update
                if (!string.IsNullOrWhiteSpace(lsdaten.m_Hersteller))
                {
                  // Each non-blank field produces its own UPDATE keyed by ID_GUID. Blank fields
                  // add no statement, so the stored value stays unchanged.
                  m_SQLs.Add(string.Format("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSSCHALTER l SET l.HERSTELLER = '{0}' WHERE l.ID_GUID = '{1}'", SQLText(lsdaten.m_Hersteller), SQLText(lsdaten.m_Id)));
                }
                if (!string.IsNullOrWhiteSpace(lsdaten.m_Typ))
                {
                  m_SQLs.Add(string.Format("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSSCHALTER l SET l.TYP = '{0}' WHERE l.ID_GUID = '{1}'", SQLText(lsdaten.m_Typ), SQLText(lsdaten.m_Id)));
                }
                if (!string.IsNullOrWhiteSpace(lsdaten.m_Einstellwert))
                {
                  // Unlike the two text fields, the setting is inserted without quotes of its own,
                  // because SQLZahl supplies them only for non-numeric text.
                  m_SQLs.Add(string.Format("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSSCHALTER l SET l.AUSLOESEEINSTELLWERT = {0} WHERE l.ID_GUID = '{1}'", SQLZahl(lsdaten.m_Einstellwert), SQLText(lsdaten.m_Id)));
                }
              }
            }
          }
          // Set only by the missing-transformer case above; the same warning-or-error rule
          // applies.
          if (fgLSFehler)
          {
            if (string.IsNullOrWhiteSpace(m_IdPruefung))
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Fehler beim Abgleichen der Leistungsschalter! Id Station: {0}", stat.m_Id));
              }
              m_fgWarnungenAufgetreten = true;
            }
            else
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Abgleichen der Leistungsschalter! Id Station: {0}", stat.m_Id));
              }
              m_fgFehlerAufgetreten = true;
            }
            return false;
          }
        }
        // Reached both when no breaker had data and when all statements were built.
        return true;
      }
      /// <summary>
      /// Prüft, ob in dem übergebenen Trafoobjekt Daten aus der Datenquelle übernommen wurden
      /// </summary>
      /// <param name="tr">Trafodaten</param>
      private bool fgTrafodatenUebernehmen(Trafodaten tr)
      {
        // A transformer counts as having imported data when at least one of these eight fields
        // holds more than whitespace.
        if (!string.IsNullOrWhiteSpace(tr.m_Nummer)
          || !string.IsNullOrWhiteSpace(tr.m_Hersteller)
          || !string.IsNullOrWhiteSpace(tr.m_Baujahr)
          || !string.IsNullOrWhiteSpace(tr.m_Seriennummer)
          || !string.IsNullOrWhiteSpace(tr.m_UkProzent)
          || !string.IsNullOrWhiteSpace(tr.m_LeistungkVA)
          || !string.IsNullOrWhiteSpace(tr.m_Isoliermedium)
          || !string.IsNullOrWhiteSpace(tr.m_Oelauffangwanne))
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// The installation's own fields are checked first. Then each field row is checked, returning
      /// true at the first row with data. With an empty m_Felder list, only the installation fields
      /// decide.
      /// </summary>
      private bool fgMSAnlagedatenUebernehmen(MSAnlagedaten msa)
      {
        if (!string.IsNullOrWhiteSpace(msa.m_Hersteller)
          || !string.IsNullOrWhiteSpace(msa.m_Baujahr)
          || !string.IsNullOrWhiteSpace(msa.m_Seriennummer)
          || !string.IsNullOrWhiteSpace(msa.m_Isoliermedium)
          || !string.IsNullOrWhiteSpace(msa.m_Leistungsschalter))
        {
          return true;
        }
        // Jetzt die Felder prüfen
        foreach (MSFelddaten fld in msa.m_Felder)
        {
          if (!string.IsNullOrWhiteSpace(fld.m_Erdungsschalter)
            || !string.IsNullOrWhiteSpace(fld.m_Kurzschlussanzeiger)
            || !string.IsNullOrWhiteSpace(fld.m_Fernuebertragen)
            || !string.IsNullOrWhiteSpace(fld.m_Spannungsanzeige)
            || !string.IsNullOrWhiteSpace(fld.m_Messfeld)
            || !string.IsNullOrWhiteSpace(fld.m_Bezeichnung))
          {
            return true;
          }
        }
        return false;
      }

      /// <summary>
      /// The same check for the NS installation, over its eight fields.
      /// </summary>
      private bool fgNSAnlagedatenUebernehmen(NSAnlagedaten nsa)
      {
        if (!string.IsNullOrWhiteSpace(nsa.m_Typ)
          || !string.IsNullOrWhiteSpace(nsa.m_Hersteller)
          || !string.IsNullOrWhiteSpace(nsa.m_Baujahr)
          || !string.IsNullOrWhiteSpace(nsa.m_Seriennummer)
          || !string.IsNullOrWhiteSpace(nsa.m_Abgaenge)
          || !string.IsNullOrWhiteSpace(nsa.m_Kupplungsfeld)
          || !string.IsNullOrWhiteSpace(nsa.m_Sammelschiene)
          || !string.IsNullOrWhiteSpace(nsa.m_SammelschieneAbgaenge))
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// Only these four fields count. A breaker that has just its number set is treated as empty
      /// and is skipped by the update.
      /// </summary>
      private bool fgLeistungsschalterdatenUebernehmen(Leistungsschalterdaten ls)
      {
        if (!string.IsNullOrWhiteSpace(ls.m_Vorhanden)
          || !string.IsNullOrWhiteSpace(ls.m_Hersteller)
          || !string.IsNullOrWhiteSpace(ls.m_Typ)
          || !string.IsNullOrWhiteSpace(ls.m_Einstellwert))
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// Looks up a signature document for the test record stat.m_IdPruefung and stores the path of
      /// its file in stat.m_UnterschriftPfad. A missing document or file is only logged and does
      /// not make the result false.
      /// </summary>
      private bool HoleUnterschrift(Stationsdaten stat)
      {
        string SQL = string.Format("SELECT DateiName FROM T_Dokumente WHERE Bezeichnung = '{0}' AND UDVTabId = '{1}' AND UDVSchluesselFeld = '{2}' AND UDVSchluesselWert = '{3}'",
                                                                                                    m_Bezeichnung,
                                                                                                    m_UDVTabId,
                                                                                                    m_UDVSchluesselFeld,
                                                                                                    SQLText(stat.m_IdPruefung));
        // This query runs on the document connection m_FormHaupt.m_DBDoku, not on m_DB, and the
        // Reader closed below belongs to that connection.
        if (!(m_FormHaupt.m_DBDoku.SQLAbfrage(SQL)))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQL));
          }
          if (m_FormHaupt.m_DBDoku.Reader != null)
          {
            m_FormHaupt.m_DBDoku.Reader.Close();
          }
          return false;
        }
        // No matching document is a normal case. The method returns true and leaves
        // m_UnterschriftPfad as it was.
        if (!(m_FormHaupt.m_DBDoku.Reader.HasRows))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Keine Unterschrift vorhanden!"));
          }
          if (m_FormHaupt.m_DBDoku.Reader != null)
          {
            m_FormHaupt.m_DBDoku.Reader.Close();
          }
          return true;
        }
        // Only the first matching row is used; any further rows are ignored.
        if (m_FormHaupt.m_DBDoku.Reader.Read())
        {
          string DateiName = m_FormHaupt.m_DBDoku.Reader["DateiName"].ToString();
          // The stored name is first tried as it stands, either absolute or relative to the
          // working directory. It is then tried inside m_DokuVwgOrdner, e.g. sig.png becomes the
          // folder path plus sig.png. Path.Combine returns a rooted name unchanged.
          if (System.IO.File.Exists(DateiName))
          {
            stat.m_UnterschriftPfad = DateiName;
          }
          else
          {
            string Pfad = System.IO.Path.Combine(m_FormHaupt.m_DokuVwgOrdner, DateiName);
            if (System.IO.File.Exists(Pfad))
            {
              stat.m_UnterschriftPfad = Pfad;
            }
            else
            {
              // If neither path exists, the path stays unchanged and the result is still true.
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Unterschriftdatei ungültig!"));
              }
            }
          }
          // Logs whatever path is now set, which may be empty or a value from before this call.
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Unterschriftenpfad: '{0}'", stat.m_UnterschriftPfad));
          }
        }
        if (m_FormHaupt.m_DBDoku.Reader != null)
        {
          m_FormHaupt.m_DBDoku.Reader.Close();
        }
        return true;
      }
      /// <summary>
      /// Holt die aktuellen Trafos der übergebenen Station aus der DB und speichert diese in der übergebenen Struktur
      /// </summary>
      /// <param name="stat">Stationsdaten</param>
      /// <returns>true für erfolg, false für Miserfolg</returns>
      private bool HoleAktuelleTrafos(Stationsdaten stat)
      {
        /*
          {0} = Stations-Id
        */
        string SQL = string.Format(@"SELECT
  ID,
  ID_STATION,
  TRAFONR,
  HERSTELLER,
  BAUJAHR,
  NUMMER AS SERIENNR,
  UK_WERT,
  LEISTUNG,
  ISOLIERMEDIUM,
  CASE
    WHEN TRIM(UPPER(OELAUFFANGWANNE)) = '0' OR TRIM(UPPER(OELAUFFANGWANNE)) = 'NEIN' THEN 'nein'
    WHEN TRIM(UPPER(OELAUFFANGWANNE)) = '1' OR TRIM(UPPER(OELAUFFANGWANNE)) = 'JA' THEN 'ja'
    ELSE NULL
  END AS OELAUFFANGWANNE,
  SCHALTERART_TRAFOABGANG,
  ROW_NUMBER() OVER (PARTITION BY ID_STATION ORDER BY TRAFONR) AS NR
FROM
  T_STROM_TRAFOS
WHERE
  ID_STATION = '{0}'
ORDER BY
  TRAFONR", SQLText(stat.m_Id));
        // The query returns many columns, but only ID and TRAFONR are read into the list below.
        if (!(m_DB.SQLAbfrage(SQL)))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQL));
          }
          if (m_DB.Reader != null)
          {
            m_DB.Reader.Close();
          }
          return false;
        }
        // A station without transformers counts as failure here, so its breakers cannot be
        // processed.
        if (!(m_DB.Reader.HasRows))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten vorhanden!"));
          }
          if (m_DB.Reader != null) { m_DB.Reader.Close(); }
          return false;
        }
        // The list is rebuilt from the database on each successful call, in TRAFONR order, which
        // the positional matching in ErmittleTrafoIds depends on.
        stat.m_AktuelleTrafos.Clear();
        while (m_DB.Reader.Read())
        {
          Trafodaten td = new Trafodaten();
          td.m_Id = System.Convert.ToInt32(m_DB.Reader["ID"]);
          td.m_Nummer = m_DB.Reader["TRAFONR"].ToString();
          stat.m_AktuelleTrafos.Add(td);
        }
        if (m_DB.Reader != null) { m_DB.Reader.Close(); }
        return true;
      }
      /// <summary>
      /// Ermittelt  und speichert die Trafo Ids in den Trafodaten
      /// </summary>
      /// <param name="stat">Stationsdaten</param>
      /// <returns>true für Erfolg, false für Miserfolg</returns>
      private bool ErmittleTrafoIds(Stationsdaten stat)
      {
        //Trafoids über die Trafonummer ermitteln
        foreach (Trafodaten trf_akt in stat.m_AktuelleTrafos)
        {
          // First pass: each database transformer hands its ID to the first imported transformer
          // with exactly the same number text, compared case-sensitively.
          foreach (Trafodaten trf_neu in stat.m_Trafos)
          {
            if (trf_neu.m_Nummer == trf_akt.m_Nummer)
            {
              trf_neu.m_Id = trf_akt.m_Id;
              break;
            }
          }
        }
        // Im Zweifel auch über die Reihenfolge
        int anzahl = stat.m_AktuelleTrafos.Count;
        // Second pass: only positions present in both lists are used. Any imported transformer
        // still at ID 0 takes the ID from the same position in the database list.
        if (stat.m_Trafos.Count < anzahl)
        {
          anzahl = stat.m_Trafos.Count;
        }
        // Example: the database holds T1 (ID 10) and T2 (ID 11), and the import holds "T2" and
        // "x". The first pass gives "T2" ID 11, and the second gives "x" the ID at index 1, which
        // is 11 again. The check below then finds 11 twice and returns false.
        for (int k = 0; k < anzahl; k++)
        {
          if (stat.m_Trafos[k].m_Id == 0)
          {
            stat.m_Trafos[k].m_Id = stat.m_AktuelleTrafos[k].m_Id;
          }
        }
        // Each database ID must appear exactly once among the imported transformers. Imported
        // transformers left at 0 are not checked and later resolve through the subquery path.
        foreach (Trafodaten trf_akt in stat.m_AktuelleTrafos)
        {
          int j = 0;
          foreach (Trafodaten trf_neu in stat.m_Trafos)
          {
            if (trf_akt.m_Id == trf_neu.m_Id)
            {
              j++;
            }
          }
          // Two imported transformers sharing one database ID stop the matching without a log
          // entry.
          if (j > 1)
          {
            return false;
          }
          // A database transformer missing from the import is only logged. The method still
          // returns true.
          if (j < 1)
          {
            // Aktuellen Trafo gibt es nicht mehr in der neu zu übernehmenden Liste
            if (string.IsNullOrWhiteSpace(m_IdPruefung))
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Trafo nicht vorhanden! Id Station: {0}, Id Trafo: {1}", stat.m_Id, trf_akt.m_Id));
              }
              m_fgWarnungenAufgetreten = true;
            }
            else
            {
              if (m_Log != null)
              {
                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Trafo nicht vorhanden! Id Station: {0}, Id Trafo: {1}", stat.m_Id, trf_akt.m_Id));
              }
              m_fgFehlerAufgetreten = true;
            }
          }
        }
        return true;
      }

      private bool MSAnlageIdErmitteln(MSAnlagedaten msa, string IdStation)
      {
        // NUMMER goes through SQLZahl, so a numeric number is compared unquoted and any other text
        // is compared as a quoted literal.
        string SQL = string.Format("SELECT ID_GUID FROM DALNOREN_SACHINFO.T_STROM_STATIONEN_MSANLAGEN WHERE ID_STATION = '{0}' AND NUMMER = {1}",
                                                                                                    SQLText(IdStation),
                                                                                                    SQLZahl(msa.m_Nummer));
        if (!(m_DB.SQLAbfrage(SQL)))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQL));
          }
          if (m_DB.Reader != null) { m_DB.Reader.Close(); }
          return false;
        }
        // No matching installation returns false and leaves msa.m_Id unchanged.
        if (!(m_DB.Reader.HasRows))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten vorhanden!"));
          }
          if (m_DB.Reader != null) { m_DB.Reader.Close(); }
          return false;
        }
        // With several matches, only the first row's ID_GUID is taken.
        if (m_DB.Reader.Read())
        {
          msa.m_Id = m_DB.Reader["ID_GUID"].ToString();
        }
        if (m_DB.Reader != null) { m_DB.Reader.Close(); }
        return true;
      }

      private bool NSAnlageIdErmitteln(NSAnlagedaten nsa, string IdStation)
      {
        // The same lookup as for the MS installation, against the NS installation table, with the
        // same results on no row or several rows.
        string SQL = string.Format("SELECT ID_GUID FROM DALNOREN_SACHINFO.T_STROM_STATIONEN_NSANLAGEN WHERE ID_STATION = '{0}' AND NUMMER = {1}",
                                                                                                    SQLText(IdStation),
                                                                                                    SQLZahl(nsa.m_Nummer));
        if (!(m_DB.SQLAbfrage(SQL)))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQL));
          }
          if (m_DB.Reader != null) { m_DB.Reader.Close(); }
          return false;
        }
        if (!(m_DB.Reader.HasRows))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten vorhanden!"));
          }
          if (m_DB.Reader != null) { m_DB.Reader.Close(); }
          return false;
        }
        if (m_DB.Reader.Read())
        {
          nsa.m_Id = m_DB.Reader["ID_GUID"].ToString();
        }
        if (m_DB.Reader != null) { m_DB.Reader.Close(); }
        return true;
      }


      /// <summary>
      /// The query numbers the station's transformers by TRAFONR as NR, links switch symbols
      /// through element relations to transformer symbols, and full-outer-joins them with the
      /// stored NS switches. It keeps rows with number 1, treating a missing number as 1, for the
      /// given station.
      /// </summary>
      private bool HoleAktuelleLeistungsschalter(Stationsdaten stat)
      {
        /*
          {0} = IdStation
        */
        string SQL = string.Format(@"WITH
V_STROM_TRAFOS AS
(
 SELECT
  ID,
  ID_STATION,
  TRAFONR,
  HERSTELLER,
  BAUJAHR,
  NUMMER AS SERIENNR,
  UK_WERT,
  LEISTUNG,
  ISOLIERMEDIUM,
  CASE
    WHEN TRIM(UPPER(OELAUFFANGWANNE)) = '0' OR TRIM(UPPER(OELAUFFANGWANNE)) = 'NEIN' THEN 'nein'
    WHEN TRIM(UPPER(OELAUFFANGWANNE)) = '1' OR TRIM(UPPER(OELAUFFANGWANNE)) = 'JA' THEN 'ja'
    ELSE NULL
  END AS OELAUFFANGWANNE,
  SCHALTERART_TRAFOABGANG,
  ROW_NUMBER() OVER (PARTITION BY ID_STATION ORDER BY TRAFONR) AS NR
 FROM
  T_STROM_TRAFOS
),

V_LS_SCHALTER_CV AS 
(
  SELECT 
    e1.enum AS enum_schalter, 
    e1.par_t_01 AS blockname_schalter, 
    d3.wert AS nummer_trafo, 
    tr.id AS id_trafo
  FROM 
    dalnoren_strom.t_elemente e1 JOIN dalnoren_strom.t_relation r1 /* Leistungsschalter */
                            ON   e1.enum = r1.enum_master 
                            JOIN dalnoren_strom.t_relation r2 
                            ON   r1.enum_detail = r2.enum_detail 
                            JOIN dalnoren_strom.t_elemente e2 /* Leitung */
                            ON   r2.enum_master = e2.enum 
                            JOIN dalnoren_strom.t_relation r3 
                            ON   e2.enum = r3.enum_master 
                            JOIN dalnoren_strom.t_relation r4 
                            ON   r3.enum_detail = r4.enum_detail 
                            JOIN dalnoren_strom.t_elemente e3 /* Trafo */
                            ON   r4.enum_master = e3.enum 
                            JOIN dalnoren_strom.t_deskriptor d3 
                            ON   e3.enum = d3.enum 
                            JOIN t_strom_trafos tr 
                            ON   d3.wert = tr.trafonr 
  WHERE 
        e1.typ = 'SY' 
    AND REGEXP_LIKE(e1.par_t_01, 'CVSYM_STROM_SCHALTER_.+_NK') 
    AND e2.typ = 'LT' 
    AND e3.typ = 'SY' 
    AND e3.par_t_01 = 'CVSYM_STROM_TRAFO' 
    AND d3.name = 'S_Trafo_Nr' 
),

V_LS_SCHALTER AS
(
SELECT
  CASE WHEN ns.nummer IS NOT NULL THEN ns.nummer ELSE 1 END AS nummer,
  ns.art,
  ns.nennstrom,
  ns.ausloeseart,
  ns.ausloeseeinstellbereich_von,
  ns.ausloeseeinstellbereich_bis,
  ns.ausloeseeinstellwert,
  ns.ausloesesysteme_zusaetzlich,
  ns.ausloesesysteme_zus_werteberei,
  ns.baujahr,
  ns.hersteller,
  ns.typ,
  ns.fabrikationsnummer,
  ns.eigentuemer,
  ns.bemerkung,
  ns.sicherungsgroesse,
  ns.typ_ausloesesystem,
  ls.enum_schalter, 
  ls.blockname_schalter, 
  ns.id_guid,
  CASE WHEN ns.id_trafo IS NOT NULL THEN ns.id_trafo ELSE ls.id_trafo END AS id_trafo
FROM
  T_STROM_STATIONEN_NSSCHALTER ns
  FULL OUTER JOIN V_LS_SCHALTER_CV ls ON ns.id_trafo = ls.id_trafo 
)



SELECT
  s.ID_GUID,
  tr.ID_STATION,
  tr.NR AS TRAFO_NR,
  'ja' AS VORHANDEN,
  s.HERSTELLER,
  s.TYP
FROM
  V_LS_SCHALTER s
  LEFT JOIN V_STROM_TRAFOS tr ON tr.ID = s.ID_TRAFO
WHERE
  s.NUMMER = 1
  AND tr.ID_STATION = '{0}'
ORDER BY
  tr.NR", SQLText(stat.m_Id));
        // A failed query is an error, but an empty result below is not.
        if (!(m_DB.SQLAbfrage(SQL)))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQL));
          }
          if (m_DB.Reader != null)
          {
            m_DB.Reader.Close();
          }
          return false;
        }
        // No existing breakers is normal and returns true, so every imported breaker with data
        // will be inserted.
        if (!(m_DB.Reader.HasRows))
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten vorhanden!"));
          }
          if (m_DB.Reader != null) { m_DB.Reader.Close(); }
          return true;
        }
        while (m_DB.Reader.Read())
        {
          // Only ID_GUID, TRAFO_NR, HERSTELLER and TYP are read. A switch found only through the
          // relations has no stored row, so its ID_GUID is DBNull and m_Id becomes an empty text.
          Leistungsschalterdaten ls = new Leistungsschalterdaten();
          ls.m_Id = m_DB.Reader["ID_GUID"].ToString();
          // TRAFO_NR is the transformer's position NR within the station (1, 2, ...), not its
          // TRAFONR. This is the same 1-based counting the insert path uses to index m_Trafos.
          ls.m_Nummer = Convert.ToInt32(m_DB.Reader["TRAFO_NR"]);
          ls.m_Hersteller = m_DB.Reader["HERSTELLER"].ToString();
          ls.m_Typ = m_DB.Reader["TYP"].ToString();
          // Rows are appended; this method does not clear m_AktuelleLeistungsschalter first.
          stat.m_AktuelleLeistungsschalter.Add(ls);
        }
        if (m_DB.Reader != null) { m_DB.Reader.Close(); }
        return true;
      }

      private bool ErmittleLeistungsschalterIds(Stationsdaten stat)
      {
        //Id's über die laufende Nr. ermitteln
        foreach (Leistungsschalterdaten ls_akt in stat.m_AktuelleLeistungsschalter)
        {
          // First pass: each database breaker hands its ID to the first imported breaker with the
          // same integer number.
          foreach (Leistungsschalterdaten ls_neu in stat.m_Leistungsschalter)
          {
            if (ls_neu.m_Nummer == ls_akt.m_Nummer)
            {
              ls_neu.m_Id = ls_akt.m_Id;
              break;
            }
          }
        }
        // Im Zweifel auch über die Reihenfolge 
        int anzahl = stat.m_AktuelleLeistungsschalter.Count;
        // Second pass: only positions present in both lists are used, and an imported breaker with
        // a blank ID takes the ID at the same position. That ID may itself be blank for a switch
        // found only through the relations.
        if (stat.m_Leistungsschalter.Count < anzahl)
        {
          anzahl = stat.m_Leistungsschalter.Count;
        }
        for (int k = 0; k < anzahl; k++)
        {
          if (string.IsNullOrWhiteSpace(stat.m_Leistungsschalter[k].m_Id))
          {
            stat.m_Leistungsschalter[k].m_Id = stat.m_AktuelleLeistungsschalter[k].m_Id;
          }
        }
        foreach (Leistungsschalterdaten ls_akt in stat.m_AktuelleLeistungsschalter)
        {
          // Database breakers without an ID are left out of the uniqueness check, since several of
          // them may share the empty text.
          if (!string.IsNullOrWhiteSpace(ls_akt.m_Id))
          {
            int j = 0;
            foreach (Leistungsschalterdaten ls_neu in stat.m_Leistungsschalter)
            {
              if (ls_akt.m_Id == ls_neu.m_Id)
              {
                j++;
              }
            }
            // The same ID on two imported breakers makes the caller report a failed breaker ID
            // match.
            if (j > 1)
            {
              // Kann eigentlich nicht sein, aber Fehler abfangen.
              return false;
            }
            // A stored breaker missing from the import is only logged; the method still returns
            // true.
            if (j < 1)
            {
              // Aktuellen Leistungsschalter gibt es nicht mehr in der neu zu übernehmenden Liste
              if (string.IsNullOrWhiteSpace(m_IdPruefung))
              {
                if (m_Log != null)
                {
                  m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Leistungsschalter nicht vorhanden! Id Station: {0}, Id Leistungsschalter: {1}", stat.m_Id, ls_akt.m_Id));
                }
                m_fgWarnungenAufgetreten = true;
              }
              else
              {
                if (m_Log != null)
                {
                  m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Leistungsschalter nicht vorhanden! Id Station: {0}, Id Leistungsschalter: {1}", stat.m_Id, ls_akt.m_Id));
                }
                m_fgFehlerAufgetreten = true;
              }
            }
          }
        }
        return true;
      }

      /// <summary>
      /// Sucht in der Spaltenkopfzeile nach dem Text in 'SpaltenName' und gibt dann den Index der Spalte zurück
      /// </summary>
      /// <param name="dgv">Das DataGridView</param>
      /// <param name="SpaltenName">Text der gesucht wird</param>
      /// <returns>-1 wird bei Misserfolgt zurückgegeben</returns>
      private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
      {
        // A null or empty name returns -1 at once and shows no message.
        if (string.IsNullOrEmpty(SpaltenName))
        {
          return -1;
        }
        int SpaltenIndex = -1;
        //Damit case unabhängig gesucht werden kann wird eine Regular Expression zum Vergleich genommen
        foreach (DataGridViewColumn spalte in m_FormHaupt.m_DataGrid.Columns)
        {
          // The columns of m_FormHaupt.m_DataGrid are searched in order, and the first one found
          // wins. The name and its translation form a case-insensitive pattern matched anywhere in
          // the header, so "Typ" also matches "Trafotyp". The name is used as a pattern as it
          // stands, so a "." in it matches any character.
          if (Regex.IsMatch(spalte.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
          {
            SpaltenIndex = spalte.Index;
            break;
          }
        }
        if (SpaltenIndex == -1)
        {
          // The message with the translated column name appears only when fgFlrMdg is true; -1 is
          // returned either way.
          if (fgFlrMdg == true)
          {
            MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
          }
          return -1;
        }
        return SpaltenIndex;
      }

      /// <summary>Liefert den Verbindungsstring für die mdb</summary>
      /// <returns>Den Verbindungsstring</returns>
      private string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
      {

        // Opens the configuration file of the program at progPfad, reads the app setting
        // PasswortParameterMdb and decrypts it with TripleDes.Decrypt.
        string mdbPw = TripleDes.Decrypt(System.Configuration.ConfigurationManager.OpenExeConfiguration(progPfad).AppSettings.Settings["PasswortParameterMdb"].Value);
        // The connection string starts with the provider text from m_JetProvider, followed by the
        // database path and the decrypted password.
        string verb = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",
          m_JetProvider, mdbPfad, mdbPw);
        return verb;
      }
    
      #endregion
    }
}
