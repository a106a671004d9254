/*
 * Reconciles person records in T_GEBAEUDE_PERSONEN with a directory service. One routine fills
 * missing login IDs by matching first and last names, and the other refreshes the name, email,
 * check date and departure date of persons that already have a login ID. Both collect UPDATE
 * statements in m_SQLs and run them together in one transaction on m_DB through
 * SQLsAusfuehrenExtern; if the directory server is unreachable, nothing collected is executed.
 * BenutzerdatenUebernehmenExtern opens its own parameter and data connections and then runs the
 * refresh with fgExtern true, which sends errors to m_Log instead of message boxes. The remaining
 * helpers turn values into SQL literals, run statements transactionally on several connections,
 * build connection strings, read Excel cells and look up parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using ADODB;
using ADOX;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using syneVo;
using SYVELIO;
using syvaVio;
using StringVerschluesselung;
using Microsoft.Office.Interop.Excel;
using QuataNia;

namespace PrjObviro
{
   public partial class Betreuungsliste
      {

      #region __________ Properties ___________________________

      #endregion

      #region __________ Ereignisse ___________________________

      #endregion

      #region __________ Methoden _____________________________

      #region public __________

      /// <summary>
      /// Fills an empty BENUTZERKENNUNG for each person with a last name by looking the person up
      /// in the directory by first and last name. In interactive mode (fgExtern false) it needs
      /// write mode and borrows the main form's connection. In extern mode m_DB must already be
      /// connected, as BenutzerdatenUebernehmenExtern does before its own call. Every return path
      /// closes the connections through VerbindungenExternSchliessen. It returns false on a failed
      /// query, an unreachable server or a failed update, and returns true when no person
      /// qualifies.
      /// </summary>
      public bool BenutzerkennungenUebernehmen(bool fgExtern)
      {
         // The mode is kept in a field so that it stays available to the other members of the
         // class after this call.
         m_fgExtern = fgExtern;

         if (!fgExtern)
         {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
               SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
               VerbindungenExternSchliessen();
               return false;
            }

            m_DB       = m_FormHaupt.m_DB;
         }

         // Both lists are created fresh on every call, so statements or persons left over from an
         // earlier run are never executed again.
         m_SQLs         = new List<string>();
         m_Personen     = new List<Person>();

         string sql = string.Format(@"
SELECT
  p.ID_GUID,
  p.NACHNAME,
  p.VORNAME
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.NACHNAME IS NOT NULL
  AND p.BENUTZERKENNUNG IS NULL
ORDER BY
  p.NACHNAME,
  p.VORNAME");
         // When the read fails, the reader is closed if it exists and the connections are released
         // before returning false; no directory lookup is made.
         if (!m_DB.SQLAbfrage(sql))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Personen einlesen fehlgeschlagen! SQL: " + sql));
            if (m_DB.Reader != null) m_DB.Reader.Close();
            VerbindungenExternSchliessen();
            return false;
         }

         // With no matching rows the method skips the directory entirely, informs only an
         // interactive user and still reports success.
         if (m_DB.Reader.HasRows)
         {
            while (m_DB.Reader.Read())
            {
               Person p             = new Person();
               p.ID_GUID            = m_DB.Reader["ID_GUID"].ToString().Trim();
               p.NACHNAME           = m_DB.Reader["NACHNAME"].ToString().Trim();
               p.VORNAME            = m_DB.Reader["VORNAME"].ToString().Trim();
               m_Personen.Add(p);
            }
            // The reader is closed before the update statements are later executed on the same
            // m_DB connection.
            if (m_DB.Reader != null) m_DB.Reader.Close();

            // The directory domain depends only on m_fgSYVELIO; both name-matching and data refresh
            // use the same choice.
            string strDomain = m_fgSYVELIO == true ? "corp.vendor.example" : "ad.customer.example";
            // The flag turns false as soon as the directory reports a failed server connection.
            // The loop then stops, and the else branch below discards every statement collected so
            // far instead of writing a partial result.
            bool fgAdUmbenennung = true;
            foreach (Person p in m_Personen)
            {
               List<UserInfo> user = ActiveDirectory.UserAbfragen(strDomain, p.VORNAME, p.NACHNAME);
               // The outage is detected only by this substring of the status text, so the check
               // depends on that exact German message.
               if (ActiveDirectory.AusStatus.Contains("Mit dem Server konnte keine Verbindung hergestellt werden"))
               {
                  fgAdUmbenennung = false;
               }

               if (fgAdUmbenennung == false) break;

               // The default choice is the first hit, and only 7-character login names can
               // override it. A name starting with X/x replaces the choice, so the last such name
               // wins. The first name starting with M/m is taken at once and ends the search. For
               // example, [abc, X123456, M123456] gives M123456, [abc, X111111, X222222] gives
               // X222222, and [abc, defg] gives abc.
               if (user.Count >= 1)
               {
                  UserInfo gewaehlt = user[0];
                  for (int i = 0; i < user.Count; i++)
                  {
                     if (!string.IsNullOrWhiteSpace(user[i].LoginName) && user[i].LoginName.Length == 7)
                     {
                        if (user[i].LoginName[0] == 'X' || user[i].LoginName[0] == 'x')
                        {
                           gewaehlt = user[i];
                        }
                        else if (user[i].LoginName[0] == 'M' || user[i].LoginName[0] == 'm')
                        {
                           gewaehlt = user[i];
                           break;
                        }
                     }
                  }

                  string strLoginName = gewaehlt.LoginName;

                  // A blank login name on the chosen entry produces no statement, so that person
                  // keeps a NULL login and is queried again on the next run.
                  if (!string.IsNullOrWhiteSpace(strLoginName))
                  {
                     // The extra IS NULL condition keeps a login ID that was set between the read
                     // and the update. Doubling single quotes keeps an apostrophe inside the
                     // literal.
                     m_SQLs.Add(string.Format(@"UPDATE T_GEBAEUDE_PERSONEN SET BENUTZERKENNUNG = '{0}' WHERE ID_GUID = '{1}' AND BENUTZERKENNUNG IS NULL",
                                              strLoginName.Replace("'", "''"),
                                              p.ID_GUID));
                  }
               }
            }

            // All collected statements run as one batch; SQLsAusfuehrenExtern aborts the
            // transaction at the first failure.
            if (fgAdUmbenennung == true)
            {
               if (SQLsAusfuehrenExtern() == false)
               {
                  if (fgExtern == false) MessageBox.Show("Benutzerkennungen uebernehmen fehlgeschlagen!", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                  else { if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Benutzerkennungen uebernehmen fehlgeschlagen!")); }
                  VerbindungenExternSchliessen();
                  return false;
               }

               if (fgExtern == false) 
               {
                  MessageBox.Show("Benutzerkennungen erfolgreich übernommen.","Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                  // The grid is reloaded only in interactive mode so that the user sees the new
                  // login IDs.
                  m_FormHaupt.cmTabelleNeuLaden(null, null);
               }
            }
            else
            {
               if (fgExtern == false)
               {
                  MessageBox.Show("Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerkennungen konnten nicht übernommen werden.", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Information);
               }
               else { if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerkennungen konnten nicht übernommen werden.")); }
               VerbindungenExternSchliessen();
               return false;
            }
         }
         else
         {
            // An empty result is not an error; the method falls through to close the connections
            // and return true.
            if (fgExtern == false) MessageBox.Show("Keine Benutzer zum abgleichen vorhanden.", "Benutzerkennungen", MessageBoxButtons.OK, MessageBoxIcon.Information);
         }

         VerbindungenExternSchliessen();
         return true;
      } //BenutzerkennungenUebernehmen

      /// <summary>
      /// Übernehmen Benutzerdaten Extern
      /// </summary>
      /// <param name="MDBParaPfad"></param>
      /// <returns></returns>
      public bool BenutzerdatenUebernehmenExtern(string MDBParaPfad)
      {
         // Prepares the connections for the refresh without the main form: first the parameter
         // database, then the data source, and then BenutzerdatenUebernehmen in extern mode. Each
         // failure is logged and ends the method with false. The later steps are not attempted.
         m_MDBParaPfad = MDBParaPfad;

         m_DBPara                   = new SYVELIO.DB();
         m_DBPara.FehlerMeldungAusgeben = false;
         // The password for the parameter database comes from the configuration of the executable
         // at m_ProgPfad; see GibVerbindungsStringParameterMdb.
         m_VerbStr                  = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);

         if (!m_DBPara.Verbinden(m_VerbStr))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
            return false;
         }

         // A new connection object replaces m_DB. Because fgExtern is true below,
         // BenutzerdatenUebernehmen skips the write-mode check and does not overwrite m_DB with
         // the main form's connection.
         m_DB                       = new SYVELIO.DBFactory();
         m_DB.FehlerMeldungAusgeben = false;

         if (!DatenQuelleVerbinden("OBVIRO_SACHINFO.NET", ref m_DB, false))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Datenquelle fehlgeschlagen: OBVIRO_SACHINFO.NET"));
            return false;
         }

         // The called method closes the connections itself on every return, so nothing is closed
         // here.
         if (!BenutzerdatenUebernehmen(true))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Benutzerdaten uebernehmen fehlgeschlagen!"));
            return false;
         }

         return true;
      } //BenutzerdatenUebernehmenExtern

      /// <summary>
      /// Refreshes every person that has a login ID against the directory. Each person gets a
      /// LETZTE_PRUEFUNG update for today. If the directory returns a last name, NACHNAME, VORNAME
      /// and EMAIL are overwritten and AUSGESCHIEDEN_AM is cleared. Otherwise AUSGESCHIEDEN_AM is
      /// set to today. A person therefore contributes exactly two statements. The mode handling,
      /// outage handling and connection closing follow BenutzerkennungenUebernehmen.
      /// </summary>
      public bool BenutzerdatenUebernehmen(bool fgExtern)
      {
         m_fgExtern = fgExtern;

         if (!fgExtern)
         {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
               SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
               VerbindungenExternSchliessen();
               return false;
            }

            m_DB       = m_FormHaupt.m_DB;
         }

         m_SQLs         = new List<string>();
         m_Personen     = new List<Person>();

         string sql = string.Format(@"
SELECT
  p.ID_GUID,
  p.BENUTZERKENNUNG,
  p.NACHNAME,
  p.VORNAME
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.BENUTZERKENNUNG IS NOT NULL
ORDER BY
  p.NACHNAME,
  p.VORNAME");
         if (!m_DB.SQLAbfrage(sql))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Personen einlesen fehlgeschlagen! SQL: " + sql));
            if (m_DB.Reader != null) m_DB.Reader.Close();
            VerbindungenExternSchliessen();
            return false;
         }

         if (m_DB.Reader.HasRows)
         {
            while (m_DB.Reader.Read())
            {
               // Only the ID and the login ID are copied; the names are taken from the directory
               // result below.
               Person p             = new Person();
               p.ID_GUID            = m_DB.Reader["ID_GUID"].ToString().Trim();
               p.BENUTZERKENNUNG    = m_DB.Reader["BENUTZERKENNUNG"].ToString().Trim();
               m_Personen.Add(p);
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();

            string strDomain = m_fgSYVELIO == true ? "corp.vendor.example" : "ad.customer.example";

            bool fgAdUmbenennung = true;
            foreach (Person p in m_Personen)
            {
               // The lookup here is by login ID and returns a single result, unlike the name
               // search in BenutzerkennungenUebernehmen, which returns a list.
               UserInfo user = ActiveDirectory.UserAbfragen(strDomain, p.BENUTZERKENNUNG);
               if (ActiveDirectory.AusStatus.Contains("Mit dem Server konnte keine Verbindung hergestellt werden"))
               {
                  fgAdUmbenennung = false;
               }
               
               if (fgAdUmbenennung == false) break;

               // TO_CHAR followed by TO_DATE cuts SYSDATE down to midnight of the current day, so
               // only the calendar date is stored.
               m_SQLs.Add(string.Format(@"UPDATE T_GEBAEUDE_PERSONEN SET LETZTE_PRUEFUNG = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE ID_GUID = '{0}'",
                                          p.ID_GUID));

               // A blank last name is taken to mean that the login ID no longer exists in the
               // directory. A missing first name or email is written as an empty literal rather
               // than left unchanged.
               if (!string.IsNullOrWhiteSpace(user.Nachname))
               {
                  m_SQLs.Add(string.Format(@"UPDATE T_GEBAEUDE_PERSONEN SET NACHNAME = '{0}', VORNAME = '{1}', EMAIL = '{2}', AUSGESCHIEDEN_AM = NULL WHERE ID_GUID = '{3}'",
                                           user.Nachname.Replace("'", "''"),
                                           (user.Vorname ?? "").Replace("'", "''"),
                                           (user.EMail ?? "").Replace("'", "''"),
                                           p.ID_GUID));
               }
               else
               {
                  // The IS NULL condition keeps the first recorded departure date, so a person who
                  // is missing on several runs is not moved forward each time.
                  m_SQLs.Add(string.Format(@"UPDATE T_GEBAEUDE_PERSONEN SET AUSGESCHIEDEN_AM = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE ID_GUID = '{0}' AND AUSGESCHIEDEN_AM IS NULL",
                                           p.ID_GUID));
               }
            }

            if (fgAdUmbenennung == true)
            {
               if (SQLsAusfuehrenExtern() == false)
               {
                  if (fgExtern == false) MessageBox.Show("Benutzerdaten uebernehmen fehlgeschlagen!", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Information);
                  else { if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Benutzerdaten uebernehmen fehlgeschlagen!")); }
                  VerbindungenExternSchliessen();
                  return false;
               }

               if (fgExtern == false) 
               { 
                  MessageBox.Show("Benutzerdaten erfolgreich übernommen.", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Information);
                  m_FormHaupt.cmTabelleNeuLaden(null, null);
               }
            }
            else
            {
               if (fgExtern == false)
               {
                  MessageBox.Show("Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerdaten konnten nicht übernommen werden.", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Information);
               }
               else { if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerdaten konnten nicht übernommen werden.")); }
               VerbindungenExternSchliessen();
               return false;
            }
         }
         else
         {
            if (fgExtern == false) MessageBox.Show("Keine Benutzer zum abgleichen vorhanden.", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Information);
         }

         VerbindungenExternSchliessen();
         return true;
      } //BenutzerdatenUebernehmen

      #endregion

      #region private __________

      #region General

      /// <summary>
      /// Builds a Jet OLE DB connection string for an Excel file. HDR=NO makes the first row
      /// ordinary data. IMEX=1 with ImportMixedTypes=Text lets columns with mixed content be read
      /// as text.
      /// </summary>
      private string VerbindungsStringHolen(string ExcelPfad)
      {
         string strProvider;
         SYVELIO.OleDbDienste.GibJetOleDbProvider(out strProvider);

         // The extended properties are enclosed in escaped double quotes because they contain
         // semicolons of their own.
         return strProvider + ";Data Source=" + ExcelPfad + ";Extended Properties=\"Excel 8.0;IMEX=1;HDR=NO;TypeGuessRows=0;ImportMixedTypes=Text\"";
      } //VerbindungsStringHolen

      /// <summary>
      /// Returns the grid index of the first column whose header matches the given name or its
      /// translation from m_Dol.Ueb under "UDV". The search runs over the main form's grid, not the
      /// dgv argument. It returns -1 for an empty name or when no column matches, and it shows a
      /// message only when fgFlrMdg is set.
      /// </summary>
      private int SpaltenIndex(System.Windows.Forms.DataGridView dgv, string SpaltenName, bool fgFlrMdg)
      {
         if (string.IsNullOrEmpty(SpaltenName)) return -1;

         int SpalteGefunden = -1;
         foreach (System.Windows.Forms.DataGridViewColumn c in m_FormHaupt.m_DataGrid.Columns)
         {
            // The pattern is unanchored and case-insensitive, so a partial match counts: "name"
            // matches a header "Nachname". Regex special characters in either name act as pattern
            // syntax.
            if (Regex.IsMatch(c.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
            {
               SpalteGefunden = c.Index;
               break;
            }
         }

         if (SpalteGefunden == -1)
         {
            if (fgFlrMdg)
            {
               SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
            }
            return -1;
         }
         return SpalteGefunden;
      } //SpaltenIndex

      /// <summary>
      /// Makes Bezeichnung unique within Bezeichnungen by appending " (n)", stores the result back
      /// and adds it to the list so that later calls avoid it. The method always returns true. With
      /// fgNummerSetzen false and the list ["Raum", "Raum (1)"], the trace is: the first pass finds
      /// "Raum" and changes the name to "Raum (1)"; the second pass finds that and changes it to
      /// "Raum (2)"; the third pass finds nothing, so the result is "Raum (2)".
      /// </summary>
      private bool ErzeugeNeueBezeichnung(ref string Bezeichnung, ref List<string> Bezeichnungen, bool fgNummerSetzen)
      {
         bool gefunden = false;
         int iNummer = fgNummerSetzen == true ? 1 : 0;
         // With fgNummerSetzen the first candidate already carries "(1)", and iNummer starts at 1
         // so that the first collision yields "(2)".
         string Bez = Bezeichnung + (fgNummerSetzen == true ? " (" + iNummer + ")" : "");
         do
         {
            gefunden = false;
            iNummer++;
            foreach (string b in Bezeichnungen)
            {
               if (b == Bez)
               {
                  gefunden = true;
                  Bez = Bezeichnung + " (" + iNummer + ")";
                  break;
               }
            }
         }
         while (gefunden == true);

         Bezeichnung = Bez;
         Bezeichnungen.Add(Bezeichnung);
         return true;
      } //ErzeugeNeueBezeichnung

      /// <summary>
      /// Writes each statement in m_SQLs, followed by ";", to a log file in the temp folder and
      /// flushes after every line. The file is created before the list is checked, so an empty list
      /// leaves an empty file and returns false.
      /// </summary>
      private bool SQLsSchreiben()
      {
         // The file name has a resolution of one second, so a second call within the same second
         // targets the same file name.
         m_SQLSchreiben = new StreamWriter(Path.Combine(Path.GetTempPath(), string.Format("BetreuungslisteSQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second)));

         if (m_SQLSchreiben == null)
         {
            return false;
         }

         if (m_SQLs == null)
         {
            return false;
         }
         else if (m_SQLs.Count <= 0)
         {
            if (m_SQLSchreiben != null) m_SQLSchreiben.Close();
            return false;
         }
         else
         {
            foreach (string sqlZeile in m_SQLs)
            {
               m_SQLSchreiben.WriteLine(sqlZeile + ";");
               m_SQLSchreiben.Flush();
            }
            if (m_SQLSchreiben != null) m_SQLSchreiben.Close();
            return true;
         }
      } //SQLsSchreiben

      /// <summary>
      /// Writes generated SQL text, without executing it, to the same kind of timestamped temp
      /// file. It writes a WITH block that turns m_Qualifikationen into key/value rows from DUAL
      /// joined by UNION, then a SELECT list of the database column names in m_Spalten, and then
      /// one UPDATE of T_Sachdaten_Felder per import column, setting alias, group, index and
      /// control type.
      /// </summary>
      private bool UDVSQLsSchreiben()
      {
         m_SQLSchreiben = new StreamWriter(Path.Combine(Path.GetTempPath(), string.Format("BetreuungslisteSQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second)));

         if (m_SQLSchreiben == null)
         {
            return false;
         }

         string sql = "";
         sql = "WITH V_QUALIFIKATIONEN AS\r\n(\r\n";
         foreach (Referenz q in m_Qualifikationen)
         {
            sql += string.Format("  SELECT '{0}' AS SCHLUESSEL, '{1}' AS WERT FROM DUAL UNION\r\n", q.m_Schluessel, q.m_Wert);
         }
         m_SQLSchreiben.WriteLine(sql);
         m_SQLSchreiben.Flush();

         sql = @"SELECT
";
         foreach (ImportSpalte IS in m_Spalten)
         {
            sql += string.Format("  {0},\r\n", IS.m_DBSpaltenName);
         }
         m_SQLSchreiben.WriteLine(sql);
         m_SQLSchreiben.Flush();

         foreach (ImportSpalte IS in m_Spalten)
         {
            m_SQLSchreiben.WriteLine(string.Format("UPDATE T_Sachdaten_Felder SET FeldAlias = '{0}', FeldGruppe = '{1}', FeldIndex = {2}, Steuerelement = 'Eingabefeld_Auswahl' WHERE FeldName = '{3}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung';",
                                                   IS.m_ExcelSpaltenName,
                                                   IS.m_UDVGruppe,
                                                   IS.m_UDVIndex,
                                                   IS.m_DBSpaltenName));
            m_SQLSchreiben.Flush();
         }

         if (m_SQLSchreiben != null) m_SQLSchreiben.Close();
         return true;
      } //UDVSQLsSchreiben

      /// <summary>
      /// Normalizes text for comparison by uppercasing, transliterating umlauts and ß, and removing
      /// separators and brackets. Uppercasing comes first so that lowercase umlauts are caught by
      /// the uppercase replacements. For example, "Straße 1a (Süd)" becomes "STRAßE 1A (SÜD)", then
      /// "STRASSE 1A (SUED)", and finally "STRASSE1ASUED".
      /// </summary>
      private string StringBereinigen(string s)
      {
         s = s.ToUpper();
         s = s.Replace("Ä", "AE");
         s = s.Replace("Ö", "OE");
         s = s.Replace("Ü", "UE");
         s = s.Replace("ß", "SS");

         s = s.Replace("-", "");
         s = s.Replace(" ", "");
         s = s.Replace("(", "");
         s = s.Replace(")", "");
         s = s.Replace(".", "");
         s = s.Replace("/", "");

         s = s.Replace("[", "");         
         s = s.Replace("]", "");

         return s;
      } //StringBereinigen

      #endregion

      #region Value from Excel

      /// <summary>
      /// Trims the text and doubles single quotes for an SQL literal. An ampersand is replaced by a
      /// concatenation with CHR(38), so that no literal &amp; remains in the statement text. Inside
      /// surrounding quotes, "A&amp;B" becomes 'A' || CHR(38) ||'B'.
      /// </summary>
      private string SQLStringAusString(string s)
      {
         return s.Trim().Replace("'", "''").Replace("&", "' || CHR(38) ||'");
      }

      /// <summary>
      /// Parses with the current culture's number format. The double.MinValue result for a failed
      /// parse is what SQLAusDouble turns into NULL.
      /// </summary>
      private double DoubleAusString(string s)
      {
         // On a parse failure TryParse sets the out value to 0, so MinValue is set again
         // afterwards for callers testing for it.
         double convertedValue = double.MinValue;
         if (!Double.TryParse(s, out convertedValue)) convertedValue = double.MinValue;
         return convertedValue;
      }

      private int IntAusString(string s)
      {
         int convertedValue = int.MinValue;
         Int32.TryParse(s, out convertedValue);
         return convertedValue;
      }

      /// <summary>
      /// DateTime.TryParse leaves DateTime.MinValue on failure, which SQLAusDateTime and
      /// AccessSQLAusDateTime both map to NULL.
      /// </summary>
      private DateTime DateTimeAusString(string s)
      {
         DateTime convertedValue = DateTime.MinValue;
         DateTime.TryParse(s, out convertedValue);
         return convertedValue;
      }

      #endregion

      #region SQL from value

      /// <summary>
      /// A null or empty string becomes the unquoted keyword NULL. Any other text is only wrapped
      /// in single quotes, so it is expected to be escaped already, for example by
      /// SQLStringAusString.
      /// </summary>
      private string SQLAusString(string s)
      {
         if (!string.IsNullOrEmpty(s)) return "'" + s + "'";
         return "NULL";
      }

      /// <summary>
      /// A freshly created NumberFormatInfo uses "." as the decimal separator regardless of the
      /// machine culture, so 3.5 is written as 3.5. The MinValue marker is written as NULL.
      /// </summary>
      private string SQLAusDouble(double d)
      {
         System.Globalization.NumberFormatInfo numFormat = new System.Globalization.NumberFormatInfo();

         if (d != double.MinValue)
            return Convert.ToString(d, numFormat).Replace(",", ".");
         return "NULL";
      }

      /// <summary>
      /// Only the date part is kept, and the .NET format dd.MM.yyyy matches the Oracle mask
      /// dd.mm.yyyy used to read it back.
      /// </summary>
      private string SQLAusDateTime(DateTime dt)
      {
         if (dt != DateTime.MinValue)
            return "TO_DATE('" + dt.ToString("dd.MM.yyyy") + "', 'dd.mm.yyyy')";
         return "NULL";
      }

      /// <summary>
      /// Runs one statement in its own transaction on the main form's connection. A blank statement
      /// is skipped, and the empty transaction is still ended normally.
      /// </summary>
      private bool SQLAusfuehren(string sql)
      {
         m_FormHaupt.m_DB.TransaktionBeginnen();

         if (!(string.IsNullOrWhiteSpace(sql)) && !m_FormHaupt.m_DB.SQLAktion(sql))
         {
            m_FormHaupt.m_DB.TransaktionAbbrechen();
            return false;
         }

         m_FormHaupt.m_DB.TransaktionBeenden();

         return true;
      } //SQLAusfuehren

      /// <summary>
      /// Same pattern as SQLAusfuehren, but on the main form's parameter database connection.
      /// </summary>
      private bool SQLAusfuehrenPara(string sql)
      {
         m_FormHaupt.m_DBPara.TransaktionBeginnen();

         if (!(string.IsNullOrWhiteSpace(sql)) && !m_FormHaupt.m_DBPara.SQLAktion(sql))
         {
            m_FormHaupt.m_DBPara.TransaktionAbbrechen();
            return false;
         }

         m_FormHaupt.m_DBPara.TransaktionBeenden();

         return true;
      } //SQLAusfuehrenPara

      /// <summary>
      /// Same pattern again, on this class's own m_DBPara, which BenutzerdatenUebernehmenExtern
      /// opens.
      /// </summary>
      private bool SQLAusfuehrenParaExtern(string sql)
      {
         m_DBPara.TransaktionBeginnen();

         if (!(string.IsNullOrWhiteSpace(sql)) && !m_DBPara.SQLAktion(sql))
         {
            m_DBPara.TransaktionAbbrechen();
            return false;
         }

         m_DBPara.TransaktionBeenden();

         return true;
      } //SQLAusfuehrenParaExtern

      /// <summary>
      /// Runs all of m_SQLs in order in one transaction on the main form's connection. Blank
      /// entries are skipped, and the first failing statement aborts the transaction and stops the
      /// remaining ones.
      /// </summary>
      private bool SQLsAusfuehren()
      {
         m_FormHaupt.m_DB.TransaktionBeginnen();

         foreach (string sql in m_SQLs)
         {
            if (!(string.IsNullOrWhiteSpace(sql)) && !m_FormHaupt.m_DB.SQLAktion(sql))
            {
               m_FormHaupt.m_DB.TransaktionAbbrechen();
               return false;
            }
         }

         m_FormHaupt.m_DB.TransaktionBeenden();

         return true;
      } //SQLsAusfuehren

      /// <summary>
      /// Führt SQLs von Extern aus
      /// </summary>
      /// <returns></returns>
      private bool SQLsAusfuehrenExtern()
      {
         // Works like SQLsAusfuehren but on this class's m_DB. The transfer routines set m_DB
         // either to the main form's connection or to the one opened by
         // BenutzerdatenUebernehmenExtern.
         m_DB.TransaktionBeginnen();

         foreach (string sql in m_SQLs)
         {
            if (!(string.IsNullOrWhiteSpace(sql)) && !m_DB.SQLAktion(sql))
            {
               m_DB.TransaktionAbbrechen();
               return false;
            }
         }

         m_DB.TransaktionBeenden();

         return true;
      } //SQLsAusfuehrenExtern

      #endregion

      /// <summary>
      /// Version der installierten Excel.exe bestimmen (xls / xlsx)
      /// </summary>
      /// <returns></returns>
      private bool ExcelVersionBestimmen()
      {
         // Reads the default value of the CurVer key, for example "Excel.Application.16", strips
         // the prefix and parses the rest. 11 gives "xls" and 16 gives "xlsx". A missing key, any
         // exception while reading it, or a parse that IntAusString reports as int.MinValue
         // returns false and leaves m_ExcelType unchanged.
         try
         {
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");
            if (regKey == null) return false;

            int ExcelSubVersion = IntAusString(regKey.GetValue("").ToString().Replace("Excel.Application.", "").Trim());
            if (ExcelSubVersion == int.MinValue) return false;

            if (ExcelSubVersion < 12)
            {
               m_ExcelType = "xls";
            }
            else
            {
               m_ExcelType = "xlsx";
            }
         }
         catch (Exception)
         {
            return false;
         }
         return true;
      } //ExcelVersionBestimmen

      /// <summary>
      /// Reads Value2 of a single cell addressed by row and column. An empty cell, whose Value2 is
      /// null, and any interop error both return "", so the caller cannot tell them apart.
      /// </summary>
      private string Zellentext(Microsoft.Office.Interop.Excel.Worksheet ws, int zeile, int spalte)
      {
         try
         {
            Microsoft.Office.Interop.Excel.Range rng = (Microsoft.Office.Interop.Excel.Range)ws.get_Range(SYVELIO.Excel.ZellenName(zeile, spalte), System.Type.Missing);
            return rng.Value2.ToString();
         }
         catch (Exception)
         {
            return "";
         }
      } //Zellentext

      /// <summary>
      /// Runs the given statements in one transaction on the document database. Unlike the other
      /// batch runners it does not skip blank statements, and it logs the failing statement before
      /// aborting.
      /// </summary>
      private bool DokuDBSQLsAusfuehren(List<string> SQLs)
      {
         m_DBDoku.TransaktionBeginnen();

         foreach (string sql in SQLs)
         {
            if (!m_DBDoku.SQLAktion(sql))
            {
               if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n");
               m_DBDoku.TransaktionAbbrechen();
               return false;
            }
         }

         m_DBDoku.TransaktionBeenden();
         return true;
      } //DokuDBSQLsAusfuehren

      /// <summary>
      /// The year-month-day order in the literal avoids day/month ambiguity when CDATE interprets
      /// the text.
      /// </summary>
      private string AccessSQLAusDateTime(DateTime dt)
      {
         if (dt != DateTime.MinValue)
            return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";  //SQL Server Format: 'mm/dd/jjjj' oder 'jjjj-mm-dd'; Access Format: '#yyyy-mm-dd#'
         return "NULL";
      } //AccessSQLAusDateTime

      /// <summary>
      /// Reads the database path and the document folder from the general parameters and resolves
      /// relative values against the folder of m_MDBParaPfad. It then connects to the document
      /// database, first without a password and then with the decrypted configured password. An
      /// empty database path ends the method with false. An empty folder value resolves to the
      /// folder of the parameter database itself.
      /// </summary>
      private bool DokuDBVerbindungHerstellen()
      {
         if (!m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
            return false;
         }

         if (!m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
            return false;
         }

         if (m_DokuVwgMdb != "")
         {
            //ist kein kompletter Pfad in der MDB gespeichert --> relativen Pfad auflösen
            if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
            {
               m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
            }
            //ist kein kompletter Pfad in der MDB gespeichert --> relativen Pfad auflösen
            if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
            {
               m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
            }
         }
         else
         {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
            return false;
         }

         //Datenbankobjekt anlegen
         m_DBDoku = new SYVELIO.DB();
         m_DBDoku.FehlerMeldungAusgeben = false;

         string VerbStr = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);
         if (!m_DBDoku.Verbinden(VerbStr))
         {
            // The retry uses the password stored for the parameter database, read from the
            // configuration of the executing assembly.
            string pw = GibMdbPasswort();
            VerbStr = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, pw);
            if (!m_DBDoku.Verbinden(VerbStr))
            {
               if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
               return false;
            }
         }

         return true;
      } //DokuDBVerbindungHerstellen

      private string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
      {
         // The encrypted setting PasswortParameterMdb comes from the configuration of the
         // executable at progPfad and is decrypted with TripleDes before it goes into the
         // connection string.
         string pw   = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(progPfad).AppSettings.Settings["PasswortParameterMdb"].Value);
         string str  = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, mdbPfad, pw);
         return str;
      } //GibVerbindungsStringParameterMdb

      private string GibMdbPasswort()
      {
         string pw = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
         return pw;
      } //GibMdbPasswort

      /// <summary>
      /// Liest den Parameter ParaName aus der T_Allgemeine_Parameter aus.
      /// </summary>
      private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
      {
         // Returns true and sets ParaWert only when a row is found; otherwise ParaWert keeps its
         // incoming value. For "DokuVwg > MdbPfad" with m_fgSYVELIO set, "DokuVwg >
         // MdbPfad_SYVELIO" is tried first.
         string strAbfrage;
         // With m_fgSYVELIO a name with suffix "_SYVELIO" is looked up first; if absent, the plain name is
         // used.
         if (m_fgSYVELIO) 
         {
            //Parameter suchen welche mit dem Parameternamen im SYVELIO enden
            strAbfrage = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", (ParaName + "_SYVELIO").Replace("'", "''"));
            if (m_DBPara.SQLAbfrage(strAbfrage))
            {
               if (m_DBPara.Reader.Read())
               {
                  ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                  m_DBPara.Reader.Close();
                  return true;
               }
               m_DBPara.Reader.Close();
            }
         }

         //Parameter nicht im SYVELIO oder nicht gefunden --> normale Parameter auslesen
         strAbfrage = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", (ParaName ?? "").Replace("'", "''"));
         // A failed query returns false here without a message, even when fgFlrMdg is set; only a
         // query with no matching row shows it.
         if (!m_DBPara.SQLAbfrage(strAbfrage)) return false; 

         if (m_DBPara.Reader.Read())
         {
            ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
            m_DBPara.Reader.Close();
            return true;
         }
         m_DBPara.Reader.Close();
         if (fgFlrMdg)
         {
            MeldungsFenster.Zeigen(string.Format("kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
         }
         return false;
      } //GibParAllg

      #endregion

      #endregion

      #region __________ Hilfsklassen _________________________

      #endregion

      #region __________ Interne Klassen ______________________

      #endregion
      }  //class Betreuungsliste

   } //ns     
