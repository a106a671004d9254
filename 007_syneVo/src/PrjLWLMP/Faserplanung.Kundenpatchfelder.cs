/*
 * Reads the state of a fibre planning and the termination hardware at a customer node from the
 * database, builds in-memory patch fields, splice modules and slots for that node, and lays cable
 * fibres onto free slots. Queries go through the main form's shared m_DB: SQLAbfrage fills
 * m_DB.Reader, rows are copied out and the reader is closed again, so the methods run one after
 * another. HoleKundenPatchfelder loads existing customer fields and slots. LegeKundenPatchfelderAn
 * adds a field sized by fibre demand from the types HoleKundenPatchfeldTypen parses, or falls back
 * to LegeKundenSpleissmodulAn, which is sized through ErmittleKundenKabel.
 * VerteilbereichKabelfasernAuflegenKunde then links fibres and slots both ways.
 */
using System;
using System.Collections.Generic;

namespace PrjLWLMP
{
  public partial class Faserplanung
  {
    /// <summary>
    /// Verdoppelt einfache Hochkommas, damit ein Wert sicher in einem SQL-Text steht
    /// </summary>
    /// <param name="wert">der Wert von interesse</param>
    /// <returns>der maskierte Wert</returns>
    private static string MaskiereSqlText(string wert)
    {
      // Doubling turns a value such as a'b into a''b, which SQL reads back as the literal a'b. It
      // only has an effect on text placed inside single quotes, and a null input yields null.
      return wert?.Replace("'", "''");
    }

    /// <summary>
    /// Holt den Status der Planung und gibt diesen als Liste wieder zurück 
    /// </summary>
    private List<string> HoleStatus()
    {
      string SQL = "";
      // An empty or whitespace configured query selects the built-in one. It unions the status of
      // every object assigned to the planning across the cable, node, patch-field and splitter
      // tables. UNION drops duplicate status values across all four parts, and a LEFT JOIN with no
      // matching row contributes a NULL status.
      if (string.IsNullOrWhiteSpace(this.m_SQLStatusPlanung))
      {
        SQL =
          $@"
SELECT DISTINCT
  k.STATUS
FROM
  {this.m_BenutzerSachinfo}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
  LEFT JOIN {this.m_BenutzerSachinfo}.T_LWL_KABEL k ON k.ID_GUID = p.ID_OBJEKT
WHERE
  p.ID_PLANUNG = '{MaskiereSqlText(this.m_IdPlanung)}'

UNION

SELECT DISTINCT
  k.STATUS
FROM
  {this.m_BenutzerSachinfo}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
  LEFT JOIN {this.m_BenutzerSachinfo}.T_LWL_KNOTEN k ON k.ID_GUID = p.ID_OBJEKT
WHERE
  p.ID_PLANUNG = '{MaskiereSqlText(this.m_IdPlanung)}'

UNION

SELECT DISTINCT
  r.STATUS
FROM
  {this.m_BenutzerSachinfo}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
  LEFT JOIN {this.m_BenutzerSachinfo}.T_LWL_RANGIER_FELDER r ON r.ID_GUID = p.ID_OBJEKT
WHERE
  p.ID_PLANUNG = '{MaskiereSqlText(this.m_IdPlanung)}'

UNION

SELECT DISTINCT
  s.STATUS
FROM
  {this.m_BenutzerSachinfo}.T_LWL_ZUORDNUNG_FASERPLANUNGEN p
  LEFT JOIN {this.m_BenutzerSachinfo}.T_LWL_SPLITTER s ON s.ID_GUID = p.ID_OBJEKT
WHERE
  p.ID_PLANUNG = '{MaskiereSqlText(this.m_IdPlanung)}'
";
      }
      else
      {
        // In a configured status query the "^BenutzerSachinfo" placeholder is filled with the
        // Sachinfo user, the same one the built-in query uses.
        SQL = this.m_SQLStatusPlanung.Replace("^BenutzerSachinfo", this.m_BenutzerSachinfo);
        // Only placeholders written exactly as ^BenutzerSachinfo and ^IdPlanung are replaced. The
        // configured text must put ^IdPlanung inside quotes for the escaping to matter, and it
        // must return a STATUS column because rows are read by that name.
        SQL = SQL.Replace("^IdPlanung", MaskiereSqlText(this.m_IdPlanung));
      }

      // SQLAbfrage reports success as a bool and leaves the rows in the shared m_DB.Reader. On
      // failure the reader is still closed, so the next query on m_DB starts without an open
      // reader.
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        // null marks a failed query, while an empty list means the query ran but found nothing, so
        // callers can tell the two apart.
        return null;
      }

      var strListe = new List<string>();
      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        while (this.m_FormHaupt.m_DB.Reader.Read())
        {
          strListe.Add(this.m_FormHaupt.m_DB.Reader["STATUS"].ToString());
        }
      }
      else
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Keine Daten vorhanden!");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return strListe;
      }

      if (this.m_FormHaupt.m_DB.Reader != null)
      {
        this.m_FormHaupt.m_DB.Reader.Close();
      }

      return strListe;
    }

    /// <summary>
    /// Holt ob die Faserplanung schon einmal ermittelt wurde und setzt in dem fgDurchgefuehrt Wert auf den entsprechenden Wert = true = Ja
    /// </summary>
    /// <param name="fgDurchgefuehrt">Ja/Nein Wert</param>
    private bool HoleDurchgefuehrt(ref bool fgDurchgefuehrt)
    {
      // The CASE turns any non-NULL LETZTE_ABNEHMER_ERMITTLUNG into 'ja' and a NULL into 'nein',
      // so only the presence of that value is checked.
      string SQL = "SELECT CASE WHEN LETZTE_ABNEHMER_ERMITTLUNG IS NOT NULL THEN 'ja' ELSE 'nein' END AS DURCHGEFUEHRT "
                   + $"FROM {this.m_BenutzerLWLMPPlanung}.T_SI_FASERPLANUNGEN WHERE ID_GUID = '{MaskiereSqlText(this.m_IdPlanung)}'";
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        if (this.m_FormHaupt.m_DB.Reader.Read())
        {
          // Only a 'ja' row, compared upper-cased, sets the flag. 'nein' leaves the caller's value
          // unchanged, so the caller must start it at false. Only the first row is read.
          if (this.m_FormHaupt.m_DB.Reader["DURCHGEFUEHRT"].ToString().ToUpper() == "JA")
          {
            fgDurchgefuehrt = true;
          }
        }
      }
      else
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Keine Daten vorhanden!");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        // A missing planning row counts as failure here, unlike HoleStatus, where no rows yields
        // an empty list and success.
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader != null)
      {
        this.m_FormHaupt.m_DB.Reader.Close();
      }

      return true;
    }

    /// <summary>
    /// Holt ob die Faserplanung fixiert wurde und setzt in dem fgFixiert Wert auf den entsprechenden Wert = true = Ja
    /// </summary>
    /// <param name="fgFixiert">Ja/Nein Wert</param>
    /// <returns></returns>
    private bool HoleFixiert(ref bool fgFixiert)
    {
      string SQL = $"SELECT FIXIERT FROM {this.m_BenutzerLWLMPPlanung}.T_SI_FASERPLANUNGEN WHERE ID_GUID = '{MaskiereSqlText(this.m_IdPlanung)}'";
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        if (this.m_FormHaupt.m_DB.Reader.Read())
        {
          string strFixiert = this.m_FormHaupt.m_DB.Reader["FIXIERT"].ToString();
          // Both 1 and the text ja in any letter case count as fixed. Anything else, including an
          // empty column, leaves fgFixiert as the caller set it.
          if ((strFixiert == "1") || (strFixiert.ToUpper() == "JA"))
          {
            fgFixiert = true;
          }
        }
      }
      else
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Keine Daten vorhanden!");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader != null)
      {
        this.m_FormHaupt.m_DB.Reader.Close();
      }

      return true;
    }

    /// <summary>
    /// Holt die Information des Projektes
    /// </summary>
    /// <returns>true wenn alles erfolgreich, sonst false</returns>
    private bool HoleProjekt()
    {
      if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  START:\t- HOLE PROJEKT -");
      // Looks the project up by its name and stores its ID_GUID in m_ProjektId. The START and ENDE
      // log lines bracket this step in the log.
      string SQL = $"SELECT ID_GUID FROM {this.m_BenutzerSachinfo}.T_LWL_PROJEKTE WHERE NAME = '{MaskiereSqlText(this.m_ProjektName)}'";
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        if (this.m_FormHaupt.m_DB.Reader.Read())
        {
          // Only the first row is read. When several projects share the name, the one kept depends
          // on the order the database returns, since the query has no ORDER BY.
          this.m_ProjektId = this.m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
        }
      }
      else
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Keine Daten vorhanden!");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader != null)
      {
        this.m_FormHaupt.m_DB.Reader.Close();
      }

      if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  ENDE: \t- HOLE PROJEKT -");
      return true;
    }

    /// <summary>
    /// Holt die Spleissmodule des Abnehmers
    /// </summary>
    /// <param name="knoten">der Knoten von interesse</param>
    /// <returns>die Liste der Spleissmodule wenn alles erfolgreich, sonst null</returns>
    private List<string> HoleSpleissmodulnamen(Knoten knoten)
    {
      if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  START:\t- HOLE SPLEISSMODULNAMEN -");
      var LSpleissmodulnamen = new List<string>();
      // TYP '2' rows are splice modules, the same type LegeKundenSpleissmodulAn gives the field it
      // creates. ORDER BY 1 sorts the stored names by NAME.
      string SQL = $"SELECT NAME FROM {this.m_BenutzerSachinfo}.T_LWL_RANGIER_FELDER WHERE ID_KNOTEN = '{MaskiereSqlText(knoten.m_ID_GUID)}' AND TYP = '2' ORDER BY 1";
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        if (this.m_FormHaupt.m_DB.Reader != null) this.m_FormHaupt.m_DB.Reader.Close();
        // null means the query failed. A node with no modules at all yields an empty list.
        return null;
      }

      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        while (this.m_FormHaupt.m_DB.Reader.Read())
        {
          LSpleissmodulnamen.Add(this.m_FormHaupt.m_DB.Reader["NAME"].ToString());
        }
        if (this.m_FormHaupt.m_DB.Reader != null) this.m_FormHaupt.m_DB.Reader.Close();
      }

      // In-memory fields of the node are appended after the stored names when their type is "2"
      // and their name is not yet listed, so a module added in memory by LegeKundenSpleissmodulAn
      // is counted as well. Duplicate names coming from the query itself are kept.
      if (knoten.m_Rangierfelder != null)
      {
        foreach (var rangierfeld in knoten.m_Rangierfelder)
        {
          if ((rangierfeld.m_TYP == "2") && !LSpleissmodulnamen.Contains(rangierfeld.m_NAME))
          {
            LSpleissmodulnamen.Add(rangierfeld.m_NAME);
          }
        }
      }
     
      if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  ENDE: \t- HOLE SPLEISSMODULNAMEN -");
      return LSpleissmodulnamen;
    }

    /// <summary>
    /// Holt die Spleisssplitterkassetten des Abnehmers
    /// </summary>
    /// <param name="knoten">der Knoten von interesse</param>
    /// <returns>die Liste der Spleisssplitterkassetten wenn alles erfolgreich, sonst null</returns>
    private List<string> HoleSplitterkassettennamen(Knoten knoten)
    {
      if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  START:\t- HOLE SPLITTERKASSETTENNAMEN -");
      var LSpleissmodulnamen = new List<string>();
      // Same shape as HoleSpleissmodulnamen, but over T_LWL_SPLITTER with no type filter, so every
      // splitter row of the node is taken.
      string SQL = $"SELECT NAME FROM {this.m_BenutzerSachinfo}.T_LWL_SPLITTER WHERE ID_KNOTEN = '{MaskiereSqlText(knoten.m_ID_GUID)}' ORDER BY 1";
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        if (this.m_FormHaupt.m_DB.Reader != null) this.m_FormHaupt.m_DB.Reader.Close();
        return null;
      }

      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        while (this.m_FormHaupt.m_DB.Reader.Read())
        {
          LSpleissmodulnamen.Add(this.m_FormHaupt.m_DB.Reader["NAME"].ToString());
        }
        if (this.m_FormHaupt.m_DB.Reader != null) this.m_FormHaupt.m_DB.Reader.Close();
      }

      // In-memory splitter cassettes of the node are merged by name, so one that is both stored
      // and held in memory appears once.
      if (knoten.m_Splitterkassetten != null)
      {
        foreach (var splitterkassette in knoten.m_Splitterkassetten)
        {
          if (!LSpleissmodulnamen.Contains(splitterkassette.m_NAME))
          {
            LSpleissmodulnamen.Add(splitterkassette.m_NAME);
          }
        }
      }

      if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"  ENDE: \t- HOLE SPLITTERKASSETTENNAMEN -");
      return LSpleissmodulnamen;
    }

    /// <summary>
    /// Holt die KundenPatchfelder des Abnehmers
    /// </summary>
    /// <param name="abnehmer">der Abnehmer von interesse</param>
    /// <param name="fgRangierfelderVorhanden">gibt an ob Rangierfelderfüt den Kunden vorhanden sind</param>
    /// <returns>true wenn alles erfolgreich, sonst false</returns>
    private bool HoleKundenPatchfelder(Knoten abnehmer, ref bool fgRangierfelderVorhanden)
    {
      string SQL = "";
      // The built-in query reads TYP '1' fields, the type LegeKundenPatchfelderAn gives the APL
      // field it creates. Its Oracle ORDER BY splits NAME at dots: first the part before the first
      // dot (or the whole name), then the part between the first and last dot, then the trailing
      // digits after the last dot as a number, then the full name. Example: APL.1.9 and APL.1.10
      // both give APL and 1, then 9 sorts before 10, which plain text order would reverse.
      if (string.IsNullOrWhiteSpace(this.m_SQLPatchfeld))
      {
        SQL =
          $@"
SELECT 
  rf.ID_GUID,
  rf.STATUS,
  rf.NAME
FROM
  {this.m_BenutzerSachinfo}.T_LWL_RANGIER_FELDER rf
WHERE
  rf.TYP = '1'
  AND rf.ID_KNOTEN = '{MaskiereSqlText(abnehmer.m_ID_GUID)}'
ORDER BY
  CASE WHEN rf.NAME LIKE '%.%' THEN substr(rf.NAME, 1, instr(rf.NAME, '.') - 1) ELSE rf.NAME END NULLS FIRST,
  substr(rf.NAME, instr(rf.NAME, '.') + 1, instr(rf.NAME, '.' , -1) - instr(rf.NAME, '.') - 1)  NULLS FIRST, 
  TO_NUMBER(REGEXP_SUBSTR(substr(rf.NAME, instr(rf.NAME,'.', - 1) + 1), '\d+$'))  NULLS FIRST,
  rf.NAME";  //nulls first setzt die Leerzeichen an den Anfang. muss man rausnehmen falls man das nicht möchte
      }
      else
      {
        // A configured query must return ID_GUID, STATUS and NAME, since rows are read by those
        // names. ^Nummer is replaced with the escaped ID of the node, not with a number.
        SQL = this.m_SQLPatchfeld.Replace("^BenutzerSachinfo", this.m_BenutzerSachinfo);
        SQL = SQL.Replace("^Nummer", MaskiereSqlText(abnehmer.m_ID_GUID));
      }

      if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
        {
          this.m_FormHaupt.m_DB.Reader.Close();
        }
        return false;
      }

      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        // The flag is only ever set to true, never reset, so a true passed in by the caller stays
        // true even when the node has no such fields.
        fgRangierfelderVorhanden = true;
        while (this.m_FormHaupt.m_DB.Reader.Read())
        {
          var Rangierfeld = new Rangierfeld();
          Rangierfeld.m_Knoten = abnehmer;
          Rangierfeld.m_ID_GUID = this.m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
          Rangierfeld.m_STATUS = this.m_FormHaupt.m_DB.Reader["STATUS"].ToString();
          Rangierfeld.m_NAME = this.m_FormHaupt.m_DB.Reader["NAME"].ToString();
          // m_fgVorhanden marks the field as read from the database.
          Rangierfeld.m_fgVorhanden = true;

          abnehmer.m_Rangierfelder.Add(Rangierfeld);
        }
      }

      if (this.m_FormHaupt.m_DB.Reader != null)
      {
        this.m_FormHaupt.m_DB.Reader.Close();
      }

      if (fgRangierfelderVorhanden)
      {
        // Slots are loaded with one query per field for every field now in
        // abnehmer.m_Rangierfelder, including any the node held before this call. A failing query
        // returns false and leaves the earlier fields already filled.
        foreach (var rangierfeld in abnehmer.m_Rangierfelder)
        {
          SQL = "";
          // Slots come back ordered by NUMMER. That list order is the order in which
          // VerteilbereichKabelfasernAuflegenKunde later fills them.
          if (string.IsNullOrWhiteSpace(this.m_SQLPatchfeldSteckplaetze))
          {
            SQL =
              $@"
SELECT DISTINCT
  s.NUMMER,
  s.ID_GUID,
  s.STATUS,
  fl.ID_GUID AS ID_FASER_LINKS,
  fr.ID_GUID AS ID_FASER_RECHTS,
  s.FASER_VERBUNDEN
FROM
  {this.m_BenutzerSachinfo}.T_LWL_RANGIER_STECKPLAETZE s
  LEFT JOIN {this.m_BenutzerSachinfo}.T_LWL_KABEL_FASERN fl ON fl.ID_GUID = s.ID_FASER_LINKS
  LEFT JOIN {this.m_BenutzerSachinfo}.T_LWL_KABEL_FASERN fr ON fr.ID_GUID = s.ID_FASER_RECHTS
WHERE
  s.ID_RANGIER_FELD = '{MaskiereSqlText(rangierfeld.m_ID_GUID)}'
ORDER BY
  s.NUMMER";
          }
          else
          {
            SQL = this.m_SQLPatchfeldSteckplaetze.Replace("^BenutzerSachinfo", this.m_BenutzerSachinfo);
            // A configured slot query must return ID_GUID, STATUS, ID_FASER_LINKS, ID_FASER_RECHTS
            // and FASER_VERBUNDEN. NUMMER is not read, so slot order comes only from the query's
            // own sorting.
            SQL = SQL.Replace("^IdRangierfeld", MaskiereSqlText(rangierfeld.m_ID_GUID));
          }

          if (!this.m_FormHaupt.m_DB.SQLAbfrage(SQL))
          {
            if (this.m_Log != null)
            {
              this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQL}\r\n");
            }
            if (this.m_FormHaupt.m_DB.Reader != null)
            {
              this.m_FormHaupt.m_DB.Reader.Close();
            }
            return false;
          }

          if (this.m_FormHaupt.m_DB.Reader.HasRows)
          {
            while (this.m_FormHaupt.m_DB.Reader.Read())
            {
              var Steckplatz = new Steckplatz(this.m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());
              Steckplatz.m_Rangierfeld = rangierfeld;
              Steckplatz.m_STATUS = this.m_FormHaupt.m_DB.Reader["STATUS"].ToString();
              Steckplatz.m_ID_FASER_LINKS = this.m_FormHaupt.m_DB.Reader["ID_FASER_LINKS"].ToString();
              Steckplatz.m_ID_FASER_RECHTS = this.m_FormHaupt.m_DB.Reader["ID_FASER_RECHTS"].ToString();
              Steckplatz.m_FASER_VERBUNDEN = this.m_FormHaupt.m_DB.Reader["FASER_VERBUNDEN"].ToString();
              Steckplatz.m_fgVorhanden = true;
              // A slot whose left side already holds a fibre is marked as occupied, so the
              // fibre-laying loop skips it. Its field is marked as having a cable laid on.
              if (!string.IsNullOrWhiteSpace(Steckplatz.m_ID_FASER_LINKS))
              {
                Steckplatz.m_fgFaserLinksAufgelegt = true;
                rangierfeld.m_fgKabelAufgelegt = true;
              }
              rangierfeld.m_Steckplaetze.Add(Steckplatz);
            }
          }
          if (this.m_FormHaupt.m_DB.Reader != null)
          {
            this.m_FormHaupt.m_DB.Reader.Close();
          }
        }
      }

      return true;
    }

    /// <summary>
    /// fügt neue Kundenrangerfelder an
    /// </summary>
    /// <param name="abnehmer">der Abnehmer von interesse</param>
    /// <returns>true wenn alles erfolgreich, sonst false</returns>
    private bool LegeKundenPatchfelderAn(Knoten abnehmer)
    {
      // These defaults stay in force when no entry of the type list matches the demand: one slot
      // plus the configured manufacturer, model and slot type.
      int AnzahlSteckplaetze = 1;
      string Hersteller = this.m_KundePatchfeldHersteller;
      string Modell = this.m_KundePatchfeldModell;
      string Steckplatz = this.m_KundePatchfeldSteckplatz;

      // The type list is parsed on first use and kept in m_KundenPatchfeldTypen. Its last entry is
      // taken as the largest, so the configuration must list types by rising slot count.
      if (!this.HoleKundenPatchfeldTypen())
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Typ des Kundenpatchfeldes konnte nicht ermittelt werden!");
        }
        return false;
      }

      //Prüfen ober das Spleissmodul statt Patchfeld gesetzt wird
      if (abnehmer.m_MasterplanFaserbedarf > this.m_KundenPatchfeldTypen[this.m_KundenPatchfeldTypen.Count - 1].m_AnzahlSteckplaetze)
      {
        // A demand above the slot count of the last type cannot fit one patch field. In that case
        // a splice module sized from the customer cables is created instead, and no patch field is
        // added.
        if (!this.LegeKundenSpleissmodulAn(abnehmer))
        {
          if (this.m_Log != null)
          {
            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Spleissmodul beim Kunden konnte nicht angelegt werden!");
          }
          return false;
        }
      }
      else
      {
        // Picks the smallest type whose slot count covers the demand: type 0 is taken when the
        // demand is at most its slot count, type i when demand lies in (slots of i-1, slots of i].
        // Example with types 6, 12, 24 and demand 10: type 0 is skipped, 10 is in (6, 12], so 12
        // slots are used.
        for (int i = 0; i < this.m_KundenPatchfeldTypen.Count; i++)
        {
          if (i == 0)
          {
            if (abnehmer.m_MasterplanFaserbedarf > this.m_KundenPatchfeldTypen[i].m_AnzahlSteckplaetze)
            {
              continue;
            }
            AnzahlSteckplaetze = this.m_KundenPatchfeldTypen[i].m_AnzahlSteckplaetze;
            Hersteller = this.m_KundenPatchfeldTypen[i].m_Hersteller;
            Modell = this.m_KundenPatchfeldTypen[i].m_Modell;
            Steckplatz = this.m_KundenPatchfeldTypen[i].m_SteckplatzTyp;
            break;
          }
          else
          {
            if ((abnehmer.m_MasterplanFaserbedarf > this.m_KundenPatchfeldTypen[i - 1].m_AnzahlSteckplaetze)
              && (abnehmer.m_MasterplanFaserbedarf <= this.m_KundenPatchfeldTypen[i].m_AnzahlSteckplaetze))
            {
              AnzahlSteckplaetze = this.m_KundenPatchfeldTypen[i].m_AnzahlSteckplaetze;
              Hersteller = this.m_KundenPatchfeldTypen[i].m_Hersteller;
              Modell = this.m_KundenPatchfeldTypen[i].m_Modell;
              Steckplatz = this.m_KundenPatchfeldTypen[i].m_SteckplatzTyp;
              break;
            }
          }
        }
        var Rangierfeld = new Rangierfeld(AnzahlSteckplaetze);
        Rangierfeld.m_Knoten = abnehmer;
        // The name APL and TYP "1" are what HoleKundenPatchfelder's built-in query filters on for
        // customer patch fields.
        Rangierfeld.m_NAME = "APL";
        Rangierfeld.m_TYP = "1";
        Rangierfeld.m_HERSTELLER = Hersteller;
        Rangierfeld.m_MODELL = Modell;
        Rangierfeld.m_STECKPLATZ_TYP = Steckplatz;
        Rangierfeld.m_EIGENTUEMER = this.m_Eigentuemer;
        Rangierfeld.m_STATUS = this.m_Status;
        // Every slot of the new field takes the same planning status as the field itself.
        for (int i = 0; i < Rangierfeld.m_Steckplaetze.Count; i++)
        {
          Rangierfeld.m_Steckplaetze[i].m_STATUS = this.m_Status;
        }
        abnehmer.m_Rangierfelder.Add(Rangierfeld);
      }
      return true;
    }

    /// <summary>
    /// fügt ein neues Kundenspleissmodul an
    /// </summary>
    /// <param name="abnehmer">der Abnehmer von interesse</param>
    /// <returns>true wenn alles erfolgreich, sonst false</returns>
    private bool LegeKundenSpleissmodulAn(Knoten abnehmer)
    {
      // Both counters start at zero because ErmittleKundenKabel adds to AnzahlKabel in one branch
      // and leaves AnzahlKabelFasern untouched when no cable type fits.
      int AnzahlKabel = 0;
      int AnzahlKabelFasern = 0;
      if (!this.ErmittleKundenKabel(abnehmer, ref AnzahlKabel, ref AnzahlKabelFasern))
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Steckplaetze beim Kunden Spleissmodul konnten nicht ermittelt werden!");
        }
        return false;
      }

      // One slot is made per cable fibre: for example, 3 cables of 12 fibres give 36 slots.
      int AnzahlSteckplaetze = AnzahlKabel * AnzahlKabelFasern;
      // Zero arises when no cable type covers the demand, because the fibre count then keeps its
      // starting 0. This is reported as a failure instead of creating an empty module.
      if (AnzahlSteckplaetze == 0)
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Keine Steckplaetze beim Kunden Spleissmodul vorhanden!");
        }
        return false;
      }
      var Rangierfeld = new Rangierfeld(AnzahlSteckplaetze);
      Rangierfeld.m_Knoten = abnehmer;
      Rangierfeld.m_NAME = "Kundenverteiler";
      Rangierfeld.m_TYP = "2";
      Rangierfeld.m_HERSTELLER = "";
      Rangierfeld.m_MODELL = "";
      Rangierfeld.m_STECKPLATZ_TYP = "";
      Rangierfeld.m_EIGENTUEMER = this.m_Eigentuemer;
      Rangierfeld.m_STATUS = this.m_Status;
      for (int i = 0; i < Rangierfeld.m_Steckplaetze.Count; i++)
      {
        Rangierfeld.m_Steckplaetze[i].m_STATUS = this.m_Status;
      }
      abnehmer.m_Rangierfelder.Add(Rangierfeld);
      return true;
    }

    /// <summary>
    /// Parses m_KundenPatchfeldTypenGesamt, a comma-separated list of entries of the form
    /// count:manufacturer:model:slot type, into m_KundenPatchfeldTypen. For example, 12:H:M:S gives
    /// 12 slots, manufacturer H, model M and slot type S; missing trailing parts are not assigned.
    /// </summary>
    private bool HoleKundenPatchfeldTypen()
    {
      try
      {
        if (this.m_KundenPatchfeldTypen == null)
        {
          this.m_KundenPatchfeldTypen = new List<KundenPatchfeldTyp>();
        }
        // Parsing happens only while the list is empty, so later calls reuse it. A text without
        // any comma, even one valid entry, adds nothing and leaves the list empty.
        if ((this.m_KundenPatchfeldTypen.Count == 0) && !string.IsNullOrWhiteSpace(this.m_KundenPatchfeldTypenGesamt) && this.m_KundenPatchfeldTypenGesamt.Contains(","))
        {
          var Typen = this.m_KundenPatchfeldTypenGesamt.Split(',');
          foreach (var Typ in Typen)
          {
            if (Typ.Contains(":"))
            {
              var TypEinzel = Typ.Split(':');
              var kundentyp = new KundenPatchfeldTyp();
              // A count that is not an integer is stored as 0 instead of failing the parse.
              if (!int.TryParse(TypEinzel[0], out kundentyp.m_AnzahlSteckplaetze))
              {
                kundentyp.m_AnzahlSteckplaetze = 0;
              }
              if (TypEinzel.Length >= 2)
              {
                kundentyp.m_Hersteller = TypEinzel[1];
              }
              if (TypEinzel.Length >= 3)
              {
                kundentyp.m_Modell = TypEinzel[2];
              }
              if (TypEinzel.Length >= 4)
              {
                kundentyp.m_SteckplatzTyp = TypEinzel[3];
              }

              m_KundenPatchfeldTypen.Add(kundentyp);
            }
            else
            {
              // An entry without a colon is kept as a type with 0 slots whose manufacturer is the
              // whole entry text.
              var kundentyp = new KundenPatchfeldTyp();
              kundentyp.m_AnzahlSteckplaetze = 0;
              kundentyp.m_Hersteller = Typ;
              m_KundenPatchfeldTypen.Add(kundentyp);
            }
          }
        }
      }
      catch (Exception)
      {
        // Any exception during parsing is reduced to false; entries added before it stay in the
        // list, and LegeKundenPatchfelderAn logs the failure.
        return false;
      }
      return true;
    }

    /// <summary>
    /// Ermittelt die Anzahl der Kundenkabel und deren Fasern die angelegt werden müssen
    /// </summary>
    /// <param name="abnehmer">der Abnehmer von interesse</param>
    /// <param name="AnzahlKabel">die Anzahl der Kabel die es geben soll</param>
    /// <param name="AnzahlKabelFasern">die Anzahl der Kabelfasern pro Kabel die es geben soll</param>
    /// <returns>true wenn alles erfolgreich, sonst false</returns>
    private bool ErmittleKundenKabel(Knoten abnehmer, ref int AnzahlKabel, ref int AnzahlKabelFasern)
    {
      // With m_fgDebug, the inputs and the computed counts are logged around the calculation.
      if (this.m_fgDebug)
      {
        if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Faserbedarf: {abnehmer.m_MasterplanFaserbedarf}");
        if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Aussen DM: {abnehmer.m_MasterplanMikrorohrAussenDM}");
      }
      try
      {
        if (!this.HoleKabelTypen())
        {
          if (this.m_Log != null)
          {
            this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Kabeltypen konnte nicht ermittelt werden!");
          }
          return false;
        }

        int AnzahlFasern = abnehmer.m_MasterplanFaserbedarf;
        // An outer microduct diameter of exactly 7 uses cables of 12 fibres each, as many as the
        // demand needs. Every other diameter uses one cable sized from m_KabelTypen.
        if (abnehmer.m_MasterplanMikrorohrAussenDM == 7)
        {
          AnzahlKabelFasern = 12;

          // The do-while runs at least once, so a demand of 0 still yields one cable. Example:
          // demand 30 leaves 18, 6, then -6 after three passes, so AnzahlKabel grows by 3.
          do
          {
            AnzahlFasern = AnzahlFasern - 12;
            AnzahlKabel = AnzahlKabel + 1;
          } while (AnzahlFasern > 0);
        }
        else
        {
          // Picks the first cable type whose fibre count covers the demand, treating m_KabelTypen
          // as rising by fibre count. Example with types 12, 24 and 48 and demand 20: 20 > 12
          // skips type 0, and 20 lies in (12, 24], so 24 fibres are used.
          AnzahlKabel = 1;
          for (int i = 0; i < this.m_KabelTypen.Count; i++)
          {
            if (i == 0)
            {
              if (abnehmer.m_MasterplanFaserbedarf > this.m_KabelTypen[i].m_AnzahlFasern)
              {
                continue;
              }
              AnzahlKabelFasern = this.m_KabelTypen[i].m_AnzahlFasern;
              break;
            }
            else
            {
              if ((abnehmer.m_MasterplanFaserbedarf > this.m_KabelTypen[i - 1].m_AnzahlFasern)
                && (abnehmer.m_MasterplanFaserbedarf <= this.m_KabelTypen[i].m_AnzahlFasern))
              {
                AnzahlKabelFasern = this.m_KabelTypen[i].m_AnzahlFasern;
                break;
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        if (this.m_Log != null)
        {
          this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Ausnahme:\r\n\r\n{e.ToString()}\r\n");
        }
        return false;
      }
      if (this.m_fgDebug)
      {
        if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Anzahl Kabel: {AnzahlKabel}");
        if (this.m_Log != null) this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Anzahl Kabelfasern: {AnzahlKabelFasern}");
      }
      return true;
    }

    /// <summary>
    /// Legt die Kabelfaser am Knoten beim Kunden auf. 
    /// 
    /// ACHTUNG: Wenn es viele Kabel gibt mit vielen Fasern dann dauert es entsprechend lange !
    /// </summary>
    /// <param name="abnehmer">der Abnehmer von interesse</param>
    /// <param name="kabel">das Kabel von intresse</param>
    /// <param name="FaserindexNach">der Startindex von wo aus am Kundenverteiler ausgelegt wird</param>
    /// <param name="fgVonNachRichtig">ob es eine Verbindung vom oder zum Abnehmer ist</param> 
    /// <returns>true wenn alles erfolgreich, sonst false</returns>
    private bool VerteilbereichKabelfasernAuflegenKunde(Knoten abnehmer, Kabel kabel, int FaserindexNach, bool fgVonNachRichtig, ref int AufgelegteFasernBeimKunden)
    {
      // The two indexes form a cursor over all slots of all fields of the node. It only moves
      // forward, so each fibre goes to the next free slot after the one used before, never an
      // earlier one.
      int indexRangierfeld = 0;
      int indexSteckplatz = 0;
      // Places fibres from FaserindexNach to the end of the cable. The method still returns true
      // when the slots run out first, and later fibres stay unplaced.
      for (int indexFaser = FaserindexNach; indexFaser < kabel.m_Fasern.Count; indexFaser++)
      {
        // Once the cursor has passed the last field no slot remains, so the remaining fibres are
        // left as they are.
        if (indexRangierfeld >= abnehmer.m_Rangierfelder.Count)
        {
          break;
        }
        bool fgGefunden = false;
        // Scans forward until a slot without a left fibre is found or the fields are exhausted.
        // Example: FaserindexNach 2 and one field of 4 slots with slot 0 occupied. Fibres 2, 3 and
        // 4 go to slots 1, 2 and 3, and fibre 5 stops the loop.
        do
        {
          //Faserlinks vom Steckplatz am Kunden auflegen
          if (!abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz].m_fgFaserLinksAufgelegt)
          {
            abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz].m_ID_FASER_LINKS = kabel.m_Fasern[indexFaser].m_ID_GUID;
            abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz].m_fgFaserLinksAufgelegt = true;
            // Only slots read from the database get the update flag for their left fibre.
            if (abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz].m_fgVorhanden)
            {
              abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz].m_fgUpdateFaserLinks = true;
            }
            // The ref counter is added to, not reset, so it can total across several cables for
            // one customer.
            AufgelegteFasernBeimKunden = AufgelegteFasernBeimKunden + 1;

            //Faserverweise auf den Knotn
            abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz].m_FaserLinks = kabel.m_Fasern[indexFaser];
            // fgVonNachRichtig picks which end of the fibre meets the customer. true links the
            // slot as the fibre's Nach slot and sets its am-Nach flag; false uses the Von side.
            if (fgVonNachRichtig)
            {
              kabel.m_Fasern[indexFaser].m_SteckplatzNach = abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz];
            }
            else
            {
              kabel.m_Fasern[indexFaser].m_SteckplatzVon = abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze[indexSteckplatz];
            }

            if (fgVonNachRichtig)
            {
              kabel.m_Fasern[indexFaser].m_fgAmNachKnotenAufgelegt = true;
            }
            else
            {
              kabel.m_Fasern[indexFaser].m_fgAmVonKnotenAufgelegt = true;
            }
            fgGefunden = true;
          }
          // The cursor moves on after every slot it checks, whether occupied or just filled, and
          // wraps to slot 0 of the next field at the end of a field.
          indexSteckplatz = indexSteckplatz + 1;
          if (indexSteckplatz >= abnehmer.m_Rangierfelder[indexRangierfeld].m_Steckplaetze.Count)
          {
            indexRangierfeld = indexRangierfeld + 1;
            indexSteckplatz = 0;
          }
        } while (!fgGefunden && (indexRangierfeld < abnehmer.m_Rangierfelder.Count));
      }
      return true;
    }
  }
}
