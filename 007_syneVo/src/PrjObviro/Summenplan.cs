using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PrjObviro
{
    /// <summary>
    /// Klasse für Obviro-Summenplankopierfunktion
    /// </summary>
    public class Summenplan
    {
        private syneVo.FormHaupt m_FormHaupt;                                   // Eine Referenz auf die MDI-Mutterform um Zugriff auf MDBPara zu haben
        private SYVELIO.Log m_Log;                                                 // Logging-Klasse
        private string m_LogDatei;                                             // Pfad der Logdatei
        private bool m_fgZeigeLog;                                             // Flag ob Log angezeigt werden soll
        private bool m_fgLogAngezeigt;                                         // Flag das anzeigt ob Log schon angezeigt wurde
        private SYVELIO.DBFactory m_DB;                                            // eine Referenz auf die global verwendete DB-Verbindung
        private List<string> m_SQLs;                                           // Liste mit auszuführenden SQLs für Exportschema in Ziel-DB
        private List<string> m_Bezeichnungen;                                  // Liste mit allen Bezeichnungen im Summenplan
        private List<Netz> m_Netze;                                            // Liste der Netze im Summenplan
        private List<Layermuster> m_Layermuster;                               // Liste der Layermuster in Summenplan
        private List<Layerkonfiguration> m_Layerkonfigurationen;               // Liste der Layerkonfigurationen in Summenplan
        private string m_IdSummenplan;                                         // Id des Summenplans der Kopiert werden soll
        private string m_IdSummenplanNeu;                                      // Neue Id des Summenplans
        private string m_Bezeichnung;                                          // Bezeichnung des Ursprünglichen Summenplans
        private string m_BezeichnungNeu;                                       // die neue Bezeichnung (die von der Funktion automatisch erzeugt wird)
        private string m_Bemerkung;                                            // Bemerkung des Ursprünglichen Summenplans
        private string m_Beschreibung;                                         // Beschreibung des Ursprünglichen Summenplans

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FormHauptEin">MDI-Mutterform</param>
        public Summenplan(syneVo.FormHaupt FormHauptEin)
        {
            // Temporäre Logdatei anlegen
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Summenplan{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // Logging is file-only; the log is shown to the user only through OeffneLog, which
            // opens it in Notepad once an error step has set m_fgZeigeLog.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Datei);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
            // MDI-Mutterform merken
            m_FormHaupt = FormHauptEin;
            // Datenbankverbindung holen
            m_DB = m_FormHaupt.m_DB;

            // An empty id marks that no sum plan has been picked yet; KopierenAusfuehren sets it
            // from the selected grid row.
            m_IdSummenplan = "";
        }

        /// <summary>
        /// Kopiert den Summenplan
        /// </summary>
        /// <returns >true, false im Fehlerfall</returns>
        public bool KopierenAusfuehren()
        {
            // Outside write mode the copy is refused with a message, yet true is returned, so
            // callers see no failure.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                // Nur wenn Schreibmodus
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            // Erstmal wird davon ausgegangen, daß nur eine Selektion aktiv ist
            // --> gleich nur eine Selektion zulässig
            DataGridViewSelectedRowCollection ausgewaehlt = m_FormHaupt.m_DataGrid.SelectedRows;

            // Check ob 1 Zeile der DataGridView selektiert ist
            if (ausgewaehlt.Count != 1)
            {
                // Exactly one row must be selected, because every later step copies a single sum
                // plan by its id.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            // nach der Id des selektierten Datensatzes suchen
            int spId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (spId == -1)
            {
                // The column is looked up by name, so the grid can order its columns freely; -1
                // means it is absent.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
                return false;
            }

            // Id des Datensatzes des Summenplans merken
            m_IdSummenplan = ausgewaehlt[0].Cells[spId].Value.ToString().Trim();
            // neue Id erzeugen
            m_IdSummenplanNeu = HoleNeueId();

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ------\t-----------------------"));
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  START:\t- SUMMENPLAN KOPIEREN -"));
            }

            // The steps run in a fixed order: the name list needs m_Bezeichnung from
            // HoleSummenplan, the layers need the networks and their new ids from HoleNetze, and
            // ErzeugeSQLs needs every list filled. Each failure closes the log, shows it and stops
            // before anything is written.
            if (!HoleSummenplan())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                // Only reads have run so far, so stopping here leaves the database unchanged.
                OeffneLog();

                return false;
            }

            if (!HoleRestlicheBezeichnungen())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (!ErzeugeNeuenSummenplan())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (!HoleNetze())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (!HoleLayer())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (!HoleLayermuster())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (!HoleLayerkonfigurationen())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (!ErzeugeSQLs())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            // All inserts happen only in this step, inside one transaction, so a failure leaves no
            // partial copy behind.
            if (!SQLsAusfuehren())
            {
                // Log anzeigen
                m_fgZeigeLog = true;
                OeffneLog();

                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ENDE: \t- SUMMENPLAN KOPIEREN -"));
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Nachricht, string.Format("  ------\t-----------------------"));
            }

            // Log anzeigen
            OeffneLog();

            // Tabelle neu laden
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            return true;
        }

        /// <summary>
        /// Holt den Summenplan an sich
        /// von: T_SUMMENPLAENE
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool HoleSummenplan()
        {
            // erzeuge SQL
            string sql = string.Format("SELECT BEZEICHNUNG, BESCHREIBUNG, BEMERKUNG FROM T_SUMMENPLAENE WHERE ID_GUID = '{0}'", SQLText(m_IdSummenplan));

            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                // A failed query is a hard error and stops the copy.
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    // If no row matches, true is still returned and the name, remark and
                    // description stay null, so the copy would go on without them.
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                // An empty result counts as success here, so the caller carries on.
                return true;
            }

            // Zeilen durchgehen (es gibt auch nur eine)
            if (m_DB.Reader.Read())
            {
                // ID_GUID is taken as unique, so at most one row is read.
                m_Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
                m_Bemerkung = m_DB.Reader["BEMERKUNG"].ToString().Trim();
                m_Beschreibung = m_DB.Reader["BESCHREIBUNG"].ToString().Trim();
            }

            // Ergebnis schließen
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Holt die restlichen Bezeichnungen in T_SUMMENPLAENE (außer m_Bezeichnung)
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool HoleRestlicheBezeichnungen()
        {
            // erzeuge Liste
            m_Bezeichnungen = new List<string>();

            // erzeuge SQL
            string sql = string.Format("SELECT BEZEICHNUNG FROM T_SUMMENPLAENE WHERE BEZEICHNUNG <> '{0}'", SQLText(m_Bezeichnung));

            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                // An empty table other than the source plan leaves the list empty, and the first
                // candidate name is then taken as it is.
                return true;
            }

            // Zeilen durchgehen
            while (m_DB.Reader.Read())
            {
                m_Bezeichnungen.Add(m_DB.Reader["BEZEICHNUNG"].ToString().Trim());
            }

            // Ergebnis schließen
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Erzeugt einen respektiven neuen Namen für den neuen Summenplan
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool ErzeugeNeuenSummenplan()
        {
            // hilfsvariable
            int i = 0;

            // bereite nächste Bezeichnung vor
            do
            {
                // die neue Bezeichnung ist 'Kopie von' + ursprüngliche Bezeichnung (+ i zur guten Zählung wenn > 0)
                m_BezeichnungNeu = (i == 0) ? "Kopie von " + m_Bezeichnung : "Kopie von " + m_Bezeichnung + " (" + i.ToString() + ")";

                // Prüfung ob neue Bezeichnung schon vorhanden ist
                bool vorhanden = false;
                // The comparison is case-sensitive and exact, and the loaded names are trimmed.
                foreach (string b in m_Bezeichnungen)
                {
                    if (m_BezeichnungNeu == b)
                    {
                        vorhanden = true;
                        i += 1;
                        break;
                    }
                }

                // break beenden wenn nicht gefunden
                if (!vorhanden)
                {
                    break;
                }
            } while (true);

            return true;
        }

        /// <summary>
        /// Holt die Netze im Summenplan
        /// von: T_SUMMENPLAENE_NETZE
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool HoleNetze()
        {
            // erzeuge Liste
            m_Netze = new List<Netz>();

            // erzeuge SQL
            string sql = string.Format("SELECT ID_GUID, NETZ, AUSSPIELEN, BEMERKUNG FROM T_SUMMENPLAENE_NETZE WHERE ID_SUMMENPLAN = '{0}'", SQLText(m_IdSummenplan));

            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                // A plan without networks still gets copied; HoleLayer then has nothing to loop
                // over.
                return true;
            }

            // Zeilen durchgehen
            while (m_DB.Reader.Read())
            {
                // Netz erzeugen
                Netz n = new Netz();
                n.m_Id = m_DB.Reader["ID_GUID"].ToString().Trim();
                // Every network gets a new GUID here, so the layers read afterwards can point at
                // the copied network and not at the original.
                n.m_IdNeu = HoleNeueId();
                n.m_Netz = m_DB.Reader["NETZ"].ToString().Trim();
                n.m_Ausspielen = m_DB.Reader["AUSSPIELEN"].ToString().Trim();
                n.m_Bemerkung = m_DB.Reader["BEMERKUNG"].ToString().Trim();

                // Layerliste erzeugen
                n.m_Layer = new List<Layer>();

                // Netz hinzufügen
                m_Netze.Add(n);
            }

            // Ergebnis schließen
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Holt die Layer zu den jeweiligen Netzen
        /// von: T_SUMMENPLAENE_NETZE_LAYER
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool HoleLayer()
        {
            // One query runs per network. The reader is shared through m_DB, so it must be closed
            // before the next query.
            foreach (Netz n in m_Netze)
            {
                // erzeuge SQL
                string sql = string.Format("SELECT LAYERNAME, LAYERNAME_NEU, AUSSPIELEN, BEMERKUNG FROM T_SUMMENPLAENE_NETZE_LAYER WHERE ID_NETZ = '{0}'", SQLText(n.m_Id));

                // SQL ausführen
                if (!m_DB.SQLAbfrage(sql))
                {
                    // was noch las Log hinzufügen
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                    }
                    // Ergebnis schließen
                    if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    {
                        m_DB.Reader.Close();
                    }
                    return false;
                }
                if (!m_DB.Reader.HasRows)
                {
                    // was noch las Log hinzufügen
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                    }
                    // Ergebnis schließen
                    if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    {
                        m_DB.Reader.Close();
                    }
                    // A network without layers is skipped, not treated as an error, and the
                    // remaining networks are still read.
                    continue;
                }

                // Zeilen durchgehen
                while (m_DB.Reader.Read())
                {
                    // Layer erzeugen
                    Layer l = new Layer();
                    // The link uses the new network id, so the copied layers attach to the copied
                    // network.
                    l.m_IdNetzNeu = n.m_IdNeu;
                    l.m_IdNeu = HoleNeueId();
                    l.m_Layername = m_DB.Reader["LAYERNAME"].ToString().Trim();
                    l.m_LayernameNeu = m_DB.Reader["LAYERNAME_NEU"].ToString().Trim();
                    l.m_Ausspielen = m_DB.Reader["AUSSPIELEN"].ToString().Trim();
                    l.m_Bemerkung = m_DB.Reader["BEMERKUNG"].ToString().Trim();

                    // Layer hinzufügen
                    n.m_Layer.Add(l);
                }

                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Holt die Layermuster im Summenplan
        /// von: T_SUMMENPLAENE_LAYERMUSTER
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool HoleLayermuster()
        {
            // erzeuge Liste
            m_Layermuster = new List<Layermuster>();

            // erzeuge SQL
            string sql = string.Format("SELECT SORTIERUNG, LAYERMUSTER, LAYERNAME_NEU, AUSSPIELEN, BEMERKUNG FROM T_SUMMENPLAENE_LAYERMUSTER WHERE ID_SUMMENPLAN = '{0}'", SQLText(m_IdSummenplan));

            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return true;
            }

            // Zeilen durchgehen
            while (m_DB.Reader.Read())
            {
                // Layermuster erzeugen
                Layermuster l = new Layermuster();
                // Only new ids are kept here. Pattern and configuration rows hang off the sum plan
                // id, not off a network, so no old id is needed.
                l.m_IdNeu = HoleNeueId();
                // SORTIERUNG is kept as text and later inserted without quotes, so it must stay a
                // numeric literal. An empty value would produce invalid SQL.
                l.m_Sortierung = m_DB.Reader["SORTIERUNG"].ToString().Trim();
                l.m_Layermuster = m_DB.Reader["LAYERMUSTER"].ToString().Trim();
                l.m_LayernameNeu = m_DB.Reader["LAYERNAME_NEU"].ToString().Trim();
                l.m_Ausspielen = m_DB.Reader["AUSSPIELEN"].ToString().Trim();
                l.m_Bemerkung = m_DB.Reader["BEMERKUNG"].ToString().Trim();

                // Layermuster hinzufügen
                m_Layermuster.Add(l);
            }

            // Ergebnis schließen
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Holt die Layerkonfigurationen im Summenplan
        /// von: T_SUMMENPLAENE_LAYERKONFIG
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool HoleLayerkonfigurationen()
        {
            // erzeuge Liste
            m_Layerkonfigurationen = new List<Layerkonfiguration>();

            // erzeuge SQL
            string sql = string.Format("SELECT LAYERNAME_NEU, FARBE, LINIENTYP, GEFROREN, BEMERKUNG FROM T_SUMMENPLAENE_LAYERKONFIG WHERE ID_SUMMENPLAN = '{0}'", SQLText(m_IdSummenplan));

            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                // was noch las Log hinzufügen
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                }
                // Ergebnis schließen
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return true;
            }

            // Zeilen durchgehen
            while (m_DB.Reader.Read())
            {
                // Layerkonfiguration erzeugen
                Layerkonfiguration l = new Layerkonfiguration();
                l.m_IdNeu = HoleNeueId();
                l.m_LayernameNeu = m_DB.Reader["LAYERNAME_NEU"].ToString().Trim();
                l.m_Farbe = m_DB.Reader["FARBE"].ToString().Trim();
                l.m_Linientyp = m_DB.Reader["LINIENTYP"].ToString().Trim();
                l.m_Gefroren = m_DB.Reader["GEFROREN"].ToString().Trim();
                l.m_Bemerkung = m_DB.Reader["BEMERKUNG"].ToString().Trim();

                // Layerkonfiguration hinzufügen
                m_Layerkonfigurationen.Add(l);
            }

            // Ergebnis schließen
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Erzeugt die in die Zieldatenbank auszuführenden SQL
        /// </summary>
        /// <returns><see langword="true"/>, wenn nicht zwingend notwendige Schritte fehlschlugen, sonst <see langword="false"/> im Fehlerfall</returns>
        private bool ErzeugeSQLs()
        {
            // neue SQLs erzeugen
            m_SQLs = new List<string>();

            // erstmal den Kopf des Summenplans anlegen (Tabelle T_SUMMENPLAENE)
            m_SQLs.Add(string.Format("INSERT INTO T_SUMMENPLAENE (ID_GUID, BEZEICHNUNG, BESCHREIBUNG, BEMERKUNG, AENDERUNGSHISTORIE) VALUES('{0}', '{1}', '{2}', '{3}', 'Kopiert von {4} am {5}')",
                m_IdSummenplanNeu, SQLText(m_BezeichnungNeu), SQLText(m_Beschreibung), SQLText(m_Bemerkung), SQLText(m_Bezeichnung), DateTime.Now.ToShortDateString()));

            // dann die Netze und Layer anlegen (Tabellen T_SUMMENPLAENE_NETZE und T_SUMMENPLAENE_NETZE_LAYER)
            foreach (Netz n in m_Netze)
            {
                // Networks are added before their layers, so each ID_NETZ already exists when the
                // layer row is inserted.
                m_SQLs.Add(string.Format("INSERT INTO T_SUMMENPLAENE_NETZE (ID_GUID, ID_SUMMENPLAN, NETZ, AUSSPIELEN, BEMERKUNG) VALUES('{0}', '{1}', '{2}', '{3}', '{4}')",
                n.m_IdNeu, m_IdSummenplanNeu, SQLText(n.m_Netz), SQLText(n.m_Ausspielen), SQLText(n.m_Bemerkung)));

                // Layer hinzufügen
                foreach (Layer l in n.m_Layer)
                {
                    m_SQLs.Add(string.Format("INSERT INTO T_SUMMENPLAENE_NETZE_LAYER (ID_GUID, ID_NETZ, LAYERNAME, LAYERNAME_NEU, AUSSPIELEN, BEMERKUNG) VALUES('{0}', '{1}', '{2}', '{3}', '{4}', '{5}')",
                    l.m_IdNeu, l.m_IdNetzNeu, SQLText(l.m_Layername), SQLText(l.m_LayernameNeu), SQLText(l.m_Ausspielen), SQLText(l.m_Bemerkung)));
                }
            }

            // dann die Layermuster anlegen (Tabelle T_SUMMENPLAENE_LAYERMUSTER)
            foreach (Layermuster l in m_Layermuster)
            {
                // {2} is not quoted because SORTIERUNG is numeric, and it is not passed through
                // SQLText.
                m_SQLs.Add(string.Format("INSERT INTO T_SUMMENPLAENE_LAYERMUSTER (ID_GUID, ID_SUMMENPLAN, SORTIERUNG, LAYERMUSTER, LAYERNAME_NEU, AUSSPIELEN, BEMERKUNG) VALUES('{0}', '{1}', {2}, '{3}', '{4}', '{5}', '{6}')",
                l.m_IdNeu, m_IdSummenplanNeu, l.m_Sortierung, SQLText(l.m_Layermuster), SQLText(l.m_LayernameNeu), SQLText(l.m_Ausspielen), SQLText(l.m_Bemerkung)));
            }

            // dann die Layerkonfigurationen anlegen (Tabelle T_SUMMENPLAENE_LAYERKONFIG)
            foreach (Layerkonfiguration l in m_Layerkonfigurationen)
            {
                m_SQLs.Add(string.Format("INSERT INTO T_SUMMENPLAENE_LAYERKONFIG (ID_GUID, ID_SUMMENPLAN, LAYERNAME_NEU, FARBE, LINIENTYP, GEFROREN, BEMERKUNG) VALUES('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}')",
                l.m_IdNeu, m_IdSummenplanNeu, SQLText(l.m_LayernameNeu), SQLText(l.m_Farbe), SQLText(l.m_Linientyp), SQLText(l.m_Gefroren), SQLText(l.m_Bemerkung)));
            }

            return true;
        }

        /// <summary>
        /// Erzeugt eine neue Guid als string
        /// </summary>
        /// <returns>die neue Guid als string</returns>
        private string HoleNeueId()
        {
            return Guid.NewGuid().ToString();
        }

        #region interne Hilfsfunktionen

        /// <summary>
        /// Maskiert Hochkommas in einem Wert, der in ein SQL-Textliteral eingefügt wird
        /// </summary>
        /// <param name="wert">der einzufügende Wert</param>
        /// <returns>der maskierte Wert</returns>
        private static string SQLText(string wert)
        {
            // Doubling single quotes keeps values such as O'Brien inside the SQL string literal.
            // null stays null and is then formatted as an empty string.
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Verbindet mit der angegebenen Datenquelle und bereitet die Verbindung für nachfolgende Datenübergabe vor
        /// (läßt die SQLs der Verbindung ausführen)
        /// </summary>
        /// <param name="DatenQuellenName">Name der zu verbindenden Datenquelle</param>
        /// <returns>true bei Erfolg, false im Fehlerfall</returns>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            // hier werden die alle Parameter gehalten
            string DBMSProvider = "";
            string VerbStr = "";
            string DBMS = "";
            string DatQuelle = "";
            string AnmeldeName = "";
            string Kennwort = "";
            string SQLnachVbdg = "";

            // - Parameter aus MDBPara ermitteln
            try
            {
                string sql = "";
                // With m_fgSYVELIO set, a data source with the suffix "_SYVELIO" is used when it exists.
                // Otherwise the plain name is kept.
                if (m_FormHaupt.m_fgSYVELIO)
                {
                    // SYVELIO-Tabellen suchen
                    sql = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                    // The reader is closed only when a row was found; otherwise it stays open when
                    // the next query runs.
                    if (m_FormHaupt.m_DBPara.SQLAbfrage(sql) && m_FormHaupt.m_DBPara.Reader.Read())
                    {
                        // SYVELIO-Tabellen vorhanden
                        DatenQuellenName += "_SYVELIO";
                        m_FormHaupt.m_DBPara.Reader.Close();
                    }
                }

                sql = string.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", SQLText(DatenQuellenName));
                if (!m_FormHaupt.m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                // If no row matches, all parameters stay empty, and the connection attempt below
                // is made with an empty provider.
                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    DBMSProvider = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbStr = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    DatQuelle = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    AnmeldeName = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLnachVbdg = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // The ^JetProvider placeholder is replaced only for OleDb providers.
                    if (System.Text.RegularExpressions.Regex.IsMatch(DBMSProvider, @"^System\.Data\.OleDb", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    {
                        // Richtigen JetProvider Eintragen
                        VerbStr = VerbStr.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }
                m_FormHaupt.m_DBPara.Reader.Close();

                // komm wir aus access ==> datenquelle ist auf jeden Fall die MDBPara
                if (DBMS == "Jet" && Path.GetDirectoryName(DatQuelle) == "")
                {
                    DatQuelle = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + @"\" + DatQuelle;
                }

                // An empty password is replaced with "Admin".
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                // Parameter ersetzen
                VerbStr = VerbStr.Replace("^Datenquelle", DatQuelle);
                VerbStr = VerbStr.Replace("^Anmeldename", AnmeldeName);
                VerbStr = VerbStr.Replace("^Kennwort", Kennwort);

                // For CVUDV, the existing parameter connection string is reused instead of the one
                // built from the tables.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    // hier noch abändern, weil wir nicht die mydbPara gerade in ihrer Eigenschaft verändern wollen
                    VerbStr = m_FormHaupt.m_DBPara.VerbindungsString;
                }

                // - Verbindung herstellen zur Datenquelle
                m_DB = new SYVELIO.DBFactory();
                if (!m_DB.Verbinden(DBMSProvider, VerbStr))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }
                    return false;
                }

                // SQL nach Verbindung ausführen
                if (!string.IsNullOrEmpty(SQLnachVbdg.Trim()))
                {
                    // mehrere SQLs vorhanden (zwischen den SQLs muß eine Zeile mit  '#' drin sein  z.B.
                    //
                    // insert into tab1 values (Wert1, Wert2)
                    // #
                    // update tab2 set igendwas = irgendwas
                    //
                    string[] SQLs = System.Text.RegularExpressions.Regex.Split(SQLnachVbdg, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
                    foreach (string SQL in SQLs)
                    {
                        if (!m_DB.SQLAktion(SQL))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", SQL));
                            }
                            return false;
                        }
                    }
                }
            }
            catch (Exception fehler)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, fehler.ToString()));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Führt den in m_SQLs gehaltenen SQLs auf der Ziel-Datenbank aus
        /// </summary>
        /// <returns>true bei Erfolg, false im Fehlerfall</returns>
        private bool SQLsAusfuehren()
        {
            // SQLs in Transaktion ausführen
            m_DB.TransaktionBeginnen();
            foreach (string sql in m_SQLs)
            {
                // Empty statements are skipped, so they do not cause a failed query.
                if (string.IsNullOrWhiteSpace(sql))
                {
                    continue;
                }

                if (!m_DB.SQLAktion(sql))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                    }
                    // The rollback covers every insert made so far, including the sum plan header.
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }
            m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Führt ein SQL aus
        /// </summary>
        /// <param name="sql">Alter SQL</param>
        /// <param name="db">die Datenbank in der der SQL ausgeführt werden soll</param>
        /// <returns>true bei Erfolg, false im Fehlerfall</returns>
        private bool SQLAusfuehren(string sql, SYVELIO.DB db)
        {
            // SQL in Transaktion ausführen
            db.TransaktionBeginnen();
            if (!db.SQLAktion(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                db.TransaktionAbbrechen();
                return false;
            }
            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Führt die SQLs aus
        /// </summary>
        /// <param name="sqls">Liste der SQLs</param>
        /// <param name="db">die Datenbank in der der SQL ausgeführt werden soll</param>
        /// <returns>true bei Erfolg, false im Fehlerfall</returns>
        private bool SQLsAusfuehren(List<string> sqls, SYVELIO.DB db)
        {
            // SQLs in Transaktion ausführen
            db.TransaktionBeginnen();
            foreach (string sql in sqls)
            {
                if (string.IsNullOrWhiteSpace(sql))
                {
                    continue;
                }

                if (!db.SQLAktion(sql))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                    }
                    db.TransaktionAbbrechen();
                    return false;
                }
            }
            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Öffnet den Log (mit NotePad) wenn Flags gesetzt sind 
        /// </summary>
        private void OeffneLog()
        {
            // Log schließen
            if (m_Log != null)
            {
                // The log is closed first, so its content is on disk and no longer locked when
                // Notepad opens it.
                m_Log.Schliessen();

                // Log anzeigen
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }

        #endregion

        /// <summary>
        /// Old id for finding its layers, and new id for the copy.
        /// </summary>
        private class Netz
        {
            public string m_Id;
            public string m_IdNeu;
            public string m_Netz;
            public string m_Ausspielen;
            public string m_Bemerkung;

            public List<Layer> m_Layer;
        }

        /// <summary>
        /// Holds only the new network id, because old layers are found by querying with the
        /// network's old id.
        /// </summary>
        private class Layer
        {
            public string m_IdNetzNeu;
            public string m_IdNeu;
            public string m_Layername;
            public string m_LayernameNeu;
            public string m_Ausspielen;
            public string m_Bemerkung;
        }

        private class Layermuster
        {
            public string m_IdNeu;
            public string m_Sortierung;
            public string m_Layermuster;
            public string m_LayernameNeu;
            public string m_Ausspielen;
            public string m_Bemerkung;
        }

        private class Layerkonfiguration
        {
            public string m_IdNeu;
            public string m_LayernameNeu;
            public string m_Farbe;
            public string m_Linientyp;
            public string m_Gefroren;
            public string m_Bemerkung;
        }
    }
}
