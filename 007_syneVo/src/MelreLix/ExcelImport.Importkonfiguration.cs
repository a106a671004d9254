/*
 * Reads the import setup for one Excel file from the database in two steps that share state
 * through the class fields. HoleZielTabelleAusZuordnung fills the mapping SQL with the file name
 * and the import name, runs it, and takes the target user and target table from the first row.
 * HoleImportkonfiguration then puts those two values and the import name into the configuration
 * SQL. It reads the result as Thema/Wert pairs, one per row, into the fields that steer the
 * import: delete flag, ID handling, Excel row positions, post-processing and document import SQL.
 * Both methods run their query through m_FormHaupt.m_DBPara and close its Reader on every exit
 * after the query. They log start, end and errors when m_Log is set, and return false at the first
 * failure.
 */
using syneVo;
using System;
using System.Data.Common;
using System.Drawing.Text;
using System.IO;


namespace MelreLix
{
  public partial class ExcelImport
  {

    /// <summary>
    /// Ermittelt Zielbenutzer und Zieltabelle über das Zuordnungs-SQL anhand des Dateinamens
    /// </summary>
    /// <param name="Dateiname"></param>
    private Boolean HoleZielTabelleAusZuordnung(String Dateiname)
    {
      // Writes a separator line and then a start line so this step's entries stand out as one
      // block in the log. Every log call in this file is skipped when m_Log is null.
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t-------------------------------------------------");

      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t-- ERMITTELN DER ZIELTABELLE MITTELS ZUORDNUNG --");

      // ----------------------------
      // 1: Prüfen Dateiname
      // ---------------------------- 
      if (String.IsNullOrEmpty(Dateiname.Trim()))
      {
        // A file name that is empty or only blanks cannot fill the ^Dateiname placeholder, so the
        // step stops before any query is run.
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   Ungueltiger Dateiname! Zieltabelle aus Zuordnung ermitteln fehlgeschlagen!");

        return false;
      }

      // Without a mapping SQL there is nothing to run; text made only of blanks counts as empty
      // here too.
      if (String.IsNullOrEmpty(m_ZuordnungSQL.Trim()))
      {
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   Kein SQL angegeben! Zieltabelle aus Zuordnung ermitteln fehlgeschlagen!");

        // Returning before the query leaves m_ZielBenutzer and m_ZielTabelle as they were, and the
        // Reader is not touched on this path.
        return false;
      }

      // ----------------------------
      // 1: Ersetzungen durchführen
      // ---------------------------- 
      // a Dateiname
      m_ZuordnungSQL = m_ZuordnungSQL.Replace("^Dateiname", System.IO.Path.GetFileNameWithoutExtension(Dateiname.ToUpper()).Replace("'", "''"));
      // b Importname
      m_ZuordnungSQL = m_ZuordnungSQL.Replace("^Importname", (m_AllgemeinerParameter ?? "").Replace("'", "''"));

      // ----------------------------
      // 2: Ausführen des SQL
      // ---------------------------- 
      if (!m_FormHaupt.m_DBPara.SQLAbfrage(m_ZuordnungSQL))
      {
        // The logged SQL already holds the replaced values. For a file named "Liste 'A'.xlsx" the
        // ^Dateiname placeholder became LISTE ''A'': upper-cased, without folder and extension,
        // and with each single quote doubled so it stays inside an SQL string literal. The import
        // name gets the same quote doubling, and a null m_AllgemeinerParameter becomes an empty
        // string. The replaced text is written back into m_ZuordnungSQL itself, so a later call
        // finds no placeholders left.
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   SQL zum Ermitteln der Zuordnung fehlerhaft! SQL:\r\n\r\n" + m_ZuordnungSQL + "\r\n");

        // The Reader is closed even though the query failed, as on every other exit that follows a
        // query.
        m_FormHaupt.m_DBPara.Reader.Close();
        return false;
      }

      // A query that runs but returns no row gives no mapping for this file. This counts as a
      // failure, just like a broken query.
      if (!m_FormHaupt.m_DBPara.Reader.HasRows)
      {
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + m_ZuordnungSQL + "\r\n");

        // DB Reader schliessen
        m_FormHaupt.m_DBPara.Reader.Close();

        return false;
      }

      // ----------------------------
      // 3: Prüfen auf notwendige Spalten
      // ---------------------------- 
      Boolean fg_Zieltabelle = false;
      // Both flags start false and are set only when the result has a column with exactly that
      // name. The == comparison is case-sensitive, so a column named zieltabelle is not found.
      Boolean fg_Zielbenutzer = false;

      // ----------------------------
      // 4: Auslesen
      // ---------------------------- 
      if (m_FormHaupt.m_DBPara.Reader.Read())
      {
        // ----------------------------
        // 3: Prüfen auf notwendige Spalten
        // ---------------------------- 
        if (!fg_Zieltabelle)
        {
          // The column scan runs once, on the first row, because fg_Zieltabelle is still false
          // here. It tests every column rather than stopping at the first match.
          for (int i = 0; i < m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
          {
            if (m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zielbenutzer") fg_Zielbenutzer = true;

            if (m_FormHaupt.m_DBPara.Reader.GetName(i) == "Zieltabelle") fg_Zieltabelle = true;
          }
        }

        // Prüfvariable
        if (fg_Zieltabelle && fg_Zielbenutzer)
        {
          // Only the first row is read; any further rows of the mapping result are ignored. Values
          // are trimmed, so a padded value such as "KUNDEN   " gives KUNDEN.
          m_ZielBenutzer = m_FormHaupt.m_DBPara.Reader["Zielbenutzer"].ToString().Trim();
          m_ZielTabelle = m_FormHaupt.m_DBPara.Reader["Zieltabelle"].ToString().Trim();
        }
        else
        {
          // Collects each missing column name on its own line, so a result that has neither column
          // logs Zieltabelle and then Zielbenutzer.
          String Fehlt = "";
          if (!fg_Zieltabelle) Fehlt = Fehlt + "Zieltabelle\r\n";
          if (!fg_Zielbenutzer) Fehlt = Fehlt + "Zielbenutzer\r\n";

          if (m_Log != null)
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + Fehlt + "\r\n");

          // DB Reader schliessen
          m_FormHaupt.m_DBPara.Reader.Close();

          // A failure here also leaves the target fields as they were before the call.
          return false;
        }
      }

      // DB Reader schliessen
      m_FormHaupt.m_DBPara.Reader.Close();

      // Logbucheintrag
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t-- ERMITTELN DER ZIELTABELLE MITTELS ZUORDNUNG --");

      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t-------------------------------------------------");

      // On success m_ZielBenutzer and m_ZielTabelle hold the trimmed values that
      // HoleImportkonfiguration needs for its own placeholders.
      return true;
    }

    /// <summary>
    /// Holt die Konfiguration aus der DB basierend auf dem SQL in der m_KonfigurationSQL-Property
    /// </summary>
    /// <remarks>
    /// Erwartet folgende Werte im SQL:
    /// Thema			Wert
    /// 
    /// Löschen	-	Flag, ob bestehende Daten der Tabelle zu löschen sind
    /// Bemerkung	        -	Vergeben an Einträge
    /// BemerkungNach	-	Vergeben an Einträge bei Nachbearbeitung
    /// fgNachbearbeitung-	Flag, ob nach Import eine Nachbearbeitung
    /// IDErzeugen	-	Flag, ob ID seitens MoRE anzuwenden ist
    /// Spaltennamen SQL-	Ermittelt die konfigurierten Spaltennamen
    /// Ersetzungen SQL	-	Ermittelt die Ersetzungen
    /// Nachbearbeitung	-	Nachbearbeitung SQL
    /// Zeile Ueberschriften -	Zeile in der die Überschriften stehen
    /// Zeile Daten		-	Zeile ab die Daten stehen
    /// </remarks>
    private Boolean HoleImportkonfiguration()
    {
      // Same log framing as in the mapping step: a separator line, then the start line.
      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t---------------------------------------");

      if (m_Log != null)
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t-- ERMITTELN DER IMPORTKONFIGURATION --");

      // ----------------------------
      // 1: Prüfen Tabellenname
      // ---------------------------- 
      if (String.IsNullOrEmpty(m_ZielTabelle.Trim()) || String.IsNullOrEmpty(m_ZielBenutzer.Trim()))
      {
        // Both target values are needed to fill ^Zielbenutzer and ^Zieltabelle. If either is empty
        // or only blanks, for example after a mapping row with an empty Zieltabelle, the step ends
        // before any query runs.
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   Ungueltiger Tabellenname! Importkonfiguration ermitteln fehlgeschlagen!");

        return false;
      }

      // Without a configuration SQL there is nothing to read, so the step fails here as well.
      if (String.IsNullOrEmpty(m_KonfigurationSQL.Trim()))
      {
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   Kein SQL angegeben! Importkonfiguration ermitteln fehlgeschlagen!");

        return false;
      }

      // ----------------------------
      // 1: Ersetzungen durchführen
      // ---------------------------- 
      // a Benutzer
      m_KonfigurationSQL = m_KonfigurationSQL.Replace("^Zielbenutzer", m_ZielBenutzer);
      // b. Tabelle auf Zieltablelle ersetzen
      m_KonfigurationSQL = m_KonfigurationSQL.Replace("^Zieltabelle", m_ZielTabelle);
      // c. Importname
      m_KonfigurationSQL = m_KonfigurationSQL.Replace("^Importname", (m_AllgemeinerParameter ?? "").Replace("'", "''"));

      // ----------------------------
      // 2: Ausführen des SQL
      // ---------------------------- 
      if (!m_FormHaupt.m_DBPara.SQLAbfrage(m_KonfigurationSQL))
      {
        // The logged SQL already holds the replaced values. The target user and table go in as
        // they are, while the import name has each single quote doubled, so Kunde's becomes
        // Kunde''s. The replaced text is written back into m_KonfigurationSQL, so a second call
        // finds no placeholders left.
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   SQL zum Ermitteln der Importkonfiguration fehlerhaft! SQL:\r\n\r\n" + m_KonfigurationSQL + "\r\n");

        m_FormHaupt.m_DBPara.Reader.Close();
        return false;
      }

      // An empty configuration result fails at once, before any theme check, and the Reader is
      // closed on this exit too.
      if (!m_FormHaupt.m_DBPara.Reader.HasRows)
      {
        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + m_KonfigurationSQL + "\r\n");

        // DB Reader schliessen
        m_FormHaupt.m_DBPara.Reader.Close();

        return false;
      }

      // ----------------------------
      // 3: Prüfen auf notwendige Spalten
      // ---------------------------- 
      Boolean fgThemaLoeschen = false;
      // There is one flag per required theme. Each flag records that a row with that theme was
      // seen, whatever its value. After reading, every flag must be true or the configuration is
      // rejected. "Konvertiere zu Text" has no such flag and may be absent.
      Boolean fgThemaBemerkung = false;
      Boolean fgThemaBezeichnungSpalte = false;
      Boolean fgThemaBezeichnungUpdate = false;
      Boolean fgThemaDatumSpalte = false;
      Boolean fgThemaErsetzungenSQL = false;
      Boolean fgThemaIDArt = false;
      Boolean fgThemaIDErzeugen = false;
      Boolean fgThemaIDSpalte = false;
      Boolean fgThemaNachbearbeitung = false;
      Boolean fgThemaNachbearbeitungBemerkung = false;
      Boolean fgThemaNachbearbeitungSQL = false;
      Boolean fgThemaSpaltenSQL = false;
      Boolean fgThemaZeileDaten = false;
      Boolean fgThemaZeileUeberschrift = false;
      Boolean fgThemaDokuImport = false;
      Boolean fgThemaDokuImportSQL = false;
      Boolean fgThemaDokuImportInsertSQL = false;
      Boolean fgThemaDokuImportLoeschenSQL = false;
      Boolean fgThemaDokuImportUnterverzeichnis = false;
      Boolean fgThemaDokuErsetzungenSQL = false;
      Boolean fgThemaPruefungenSQL = false;

      // fg_ThemaSpalte and fg_WertSpalte record whether the result has columns named exactly Thema
      // and Wert. fg_SpaltenGeprueft keeps the column scan from repeating once both are known to
      // exist.
      Boolean fg_ThemaSpalte = false;
      Boolean fg_WertSpalte = false;
      Boolean fg_SpaltenGeprueft = false;

      // Hilfsvariable für den Wert "Konvertiere zu Text"
      string fileContent = "";

      // ----------------------------
      // 4: Auslesen
      // ---------------------------- 
      while (m_FormHaupt.m_DBPara.Reader.Read())
      {
        // ----------------------------
        // 3: Prüfen auf notwendige Spalten
        // ---------------------------- 
        if (!fg_SpaltenGeprueft)
        {
          // The scan runs on the first row. If Thema or Wert is missing, the else branch below
          // logs and returns on that same row, so a failing result is never scanned twice. Names
          // are compared case-sensitively.
          for (int i = 0; i < m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
          {
            if (m_FormHaupt.m_DBPara.Reader.GetName(i) == "Thema") { fg_ThemaSpalte = true; } else if (m_FormHaupt.m_DBPara.Reader.GetName(i) == "Wert") { fg_WertSpalte = true; }
          }
        }
        if (fg_ThemaSpalte && fg_WertSpalte)
        {
          // Setting this flag skips the column scan on every later row, since all rows share the
          // same columns.
          fg_SpaltenGeprueft = true;

          // Each row is one setting: Thema names it and Wert carries its value, both trimmed.
          // Every if below is tested on its own, so a Thema that matches none of them is silently
          // ignored. When a theme appears in several rows, the last text value wins.
          string Thema = m_FormHaupt.m_DBPara.Reader["Thema"].ToString().Trim();
          string Wert = m_FormHaupt.m_DBPara.Reader["Wert"].ToString().Trim();

          if (Thema == "Alte Daten löschen")
          {
            fgThemaLoeschen = true;
            // Yes/no settings accept 1, JA or TRUE in any letter case, so ja or True set the flag.
            // Any other value, including NEIN or an empty string, leaves m_fgLoeschen as it was
            // rather than setting it to false. The same rule holds for the other flag themes
            // below, except Konvertiere zu Text.
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE") { m_fgLoeschen = true; }
          }
          if (Thema == "Bemerkung")
          {
            fgThemaBemerkung = true;
            // Text settings are taken over as read. An empty Wert still counts as present and
            // stores an empty string.
            m_Bemerkung = Wert;
          }
          if (Thema == "Bezeichnung Spalte")
          {
            fgThemaBezeichnungSpalte = true;
            m_BezeichnungSpalte = Wert;
          }
          if (Thema == "Bezeichnung update")
          {
            fgThemaBezeichnungUpdate = true;
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE") { m_fgBezeichnungUpdate = true; }
          }
          if (Thema == "Datum Spalte")
          {
            fgThemaDatumSpalte = true;
            m_DatumSpalte = Wert;
          }
          if (Thema == "Ersetzungen SQL")
          {
            fgThemaErsetzungenSQL = true;
            m_ErsetzungenSQL = Wert;
          }
          if (Thema == "ID Art")
          {
            fgThemaIDArt = true;
            // ID Art maps to IDSpaltenTyp: GUID gives Guid, NUMBER or NUMMER gives Number, and
            // every other value, including an empty one, gives String. For example, nummer gives
            // Number and INT gives String.
            if (Wert.Trim().ToUpper() == "GUID") { m_IDArt = IDSpaltenTyp.Guid; } else if (Wert.Trim().ToUpper() == "NUMBER" || Wert.Trim().ToUpper() == "NUMMER") { m_IDArt = IDSpaltenTyp.Number; } else { m_IDArt = IDSpaltenTyp.String; }
          }
          if (Thema == "ID erzeugen")
          {
            fgThemaIDErzeugen = true;
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE") { m_fgIDerzeugen = true; }
          }
          if (Thema == "ID Spalte")
          {
            fgThemaIDSpalte = true;
            m_IDSpalte = Wert;
          }
          if (Thema == "Nachbearbeitung")
          {
            fgThemaNachbearbeitung = true;
            // Setting this flag does not by itself require a non-empty Nachbearbeitung SQL; that
            // text is stored exactly as read under its own theme.
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE") { m_fgNachbearbeitung = true; }
          }
          if (Thema == "Nachbearbeitung Bemerkung")
          {
            fgThemaNachbearbeitungBemerkung = true;
            m_BemerkungNachbearbeitung = Wert;

          }
          if (Thema == "Nachbearbeitung SQL")
          {
            fgThemaNachbearbeitungSQL = true;
            m_NachbearbeitungSQL = Wert;
          }
          if (Thema == "Spalten SQL")
          {
            fgThemaSpaltenSQL = true;
            m_SpaltenSQL = Wert;
          }
          if (Thema == "Zeile Daten")
          {
            fgThemaZeileDaten = true;
            // An empty Wert keeps the current m_ExcelZeileDaten. Otherwise the text goes through
            // IntAusString, and a result of int.MinValue is taken as no usable number. The field
            // therefore changes only when the conversion gives another value, yet the theme counts
            // as present either way.
            if (!String.IsNullOrEmpty(Wert.Trim()))
            {
              int i = IntAusString(Wert.Trim());
              if (i != int.MinValue) m_ExcelZeileDaten = i;
            }
          }
          if (Thema == "Zeile Überschriften")
          {
            fgThemaZeileUeberschrift = true;
            if (!String.IsNullOrEmpty(Wert.Trim()))
            {
              // Same handling as Zeile Daten: whatever IntAusString returns for the text is stored
              // in m_ExcelZeileUeberschrift, unless it is int.MinValue.
              int i = IntAusString(Wert.Trim());
              if (i != int.MinValue) m_ExcelZeileUeberschrift = i;
            }
          }
          if (Thema == "Dokuimport")
          {
            fgThemaDokuImport = true;
            // The Dokuimport flag only records the switch; the four document import texts that
            // follow are read and required regardless of its value.
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE") { m_fgDokuImport = true; }
          }
          if (Thema == "Dokuimport SQL")
          {
            fgThemaDokuImportSQL = true;
            m_DokuImportSQL = Wert;
          }
          if (Thema == "Dokuimport Insert SQL")
          {
            fgThemaDokuImportInsertSQL = true;
            m_DokuImportInsertSQL = Wert;
          }
          if (Thema == "Dokuimport Löschen SQL")
          {
            fgThemaDokuImportLoeschenSQL = true;
            m_DokuImportLoeschenSQL = Wert;
          }
          if (Thema == "Dokuimport Unterverzeichnisse durchsuchen")
          {
            fgThemaDokuImportUnterverzeichnis = true;
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE") { m_fgDokuImportUnterverzeichnisse = true; }
          }
          if (Thema == "Doku Ersetzungen SQL")
          {
            fgThemaDokuErsetzungenSQL = true;
            m_DokuErsetzungenSQL = Wert;
          }
          if (Thema == "Pruefungen SQL")
          {
            fgThemaPruefungenSQL= true;
            m_PruefungenSQL = Wert;
          }
          // Unlike the other flags, m_fgKonvertiereZuText is set to false for any value other than
          // 1, JA or TRUE. The theme is also not part of the required checks below, so if it is
          // left out the field keeps its earlier value.
          if (Thema == "Konvertiere zu Text")
          {
            fileContent = Wert;
            if (fileContent.ToUpper().Trim() == "1" || fileContent.ToUpper().Trim() == "JA" || fileContent.ToUpper().Trim() == "TRUE")
            {
              m_fgKonvertiereZuText = true;
            }
            else
            {
              m_fgKonvertiereZuText = false;
            }
          }


        }
        else
        {
          // Reached on the first row when Thema or Wert is missing. The message lists each missing
          // column name on its own line.
          String Spalten = "";
          if (!fg_ThemaSpalte) Spalten = Spalten + "Thema\r\n";
          if (!fg_WertSpalte) Spalten = Spalten + "Wert\r\n";

          if (m_Log != null)
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + Spalten + "\r\n");

          // DB Reader schliessen
          m_FormHaupt.m_DBPara.Reader.Close();

          return false;
        }

      }

      // DB Reader schliessen
      m_FormHaupt.m_DBPara.Reader.Close();

      // 2. Prüfen
      if (!fgThemaLoeschen)
      {
        // The checks run in a fixed order and stop at the first missing theme, so only one missing
        // parameter is reported per run even if several are absent. Each one is logged and also
        // shown to the user through SYVELIO.MeldungsFenster. The Reader is already closed at this
        // point.
        String fehlt = "Alte Daten löschen";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaBemerkung)
      {
        String fehlt = "Bemerkung";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaBezeichnungSpalte)
      {
        String fehlt = "Bezeichnung Spalte";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaBezeichnungUpdate)
      {
        String fehlt = "Bezeichnung update";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaDatumSpalte)
      {
        String fehlt = "Datum Spalte";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaErsetzungenSQL)
      {
        String fehlt = "Ersetzungen SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      // A present ID Art row always gives m_IDArt a value, because unknown text falls back to
      // String.
      if (!fgThemaIDArt)
      {
        String fehlt = "ID Art";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaIDErzeugen)
      {
        String fehlt = "ID erzeugen";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaIDSpalte)
      {
        String fehlt = "ID Spalte";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      // Nachbearbeitung and its Bemerkung and SQL are each required separately, whatever the
      // flag's value.
      if (!fgThemaNachbearbeitung)
      {
        String fehlt = "Nachbearbeitung";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaNachbearbeitungBemerkung)
      {
        String fehlt = "Nachbearbeitung Bemerkung";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaNachbearbeitungSQL)
      {
        String fehlt = "Nachbearbeitung SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaSpaltenSQL)
      {
        String fehlt = "Spalten SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      // A present Zeile Daten row passes this check even when its value could not be converted,
      // because the flag is set before the value is parsed. The same holds for Zeile Überschriften
      // below.
      if (!fgThemaZeileDaten)
      {
        String fehlt = "Zeile Daten";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaZeileUeberschrift)
      {
        String fehlt = "Zeile Überschriften";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      // The document import themes are required even when Dokuimport is not 1, JA or TRUE. A
      // configuration for a plain data import therefore still needs all of them, if only with
      // empty values.
      if (!fgThemaDokuImport)
      {
        String fehlt = "Dokuimport";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaDokuImportSQL)
      {
        String fehlt = "Dokuimport SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaDokuImportInsertSQL)
      {
        String fehlt = "Dokuimport Insert SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaDokuImportLoeschenSQL)
      {
        String fehlt = "Dokuimport Löschen SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaDokuImportUnterverzeichnis)
      {
        String fehlt = "Dokuimport Unterverzeichnisse durchsuchen";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      if (!fgThemaDokuErsetzungenSQL)
      {
        String fehlt = "Doku Ersetzungen SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }
      // Pruefungen SQL is the last required theme.
      if (!fgThemaPruefungenSQL)
      {
        String fehlt = "Pruefungen SQL";

        if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + String.Format("   Der folgende Parameter in der Importkonfiguration existiert nicht:\t" + fehlt));

        SYVELIO.MeldungsFenster.Zeigen(String.Format("Der folgende Parameter in der Importkonfiguration existiert nicht:\r\n\r\n{0}", fehlt));

        return false;
      }

      // Logbucheintrag
      if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t-- ERMITTELN DER IMPORTKONFIGURATION --");

      if (m_Log != null)
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t---------------------------------------");

      // true means all 22 required themes were found. The fields now hold the values read, or
      // their earlier values where a flag, row number or conversion setting was left unchanged.
      return true;
    }
  }
}
