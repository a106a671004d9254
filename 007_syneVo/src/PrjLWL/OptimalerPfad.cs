/*
 * Finds the route with the fewest hops between two network nodes picked in the main grid, for
 * either the fibre (LWL) or the copper (CU) table set, and can then write that route into the
 * patching data. The public Ausfuehren checks the selection and starts the private Ausfuehren.
 * That method loads four configured SQL texts and asks the user for a fibre count. It builds an
 * undirected graph from the cable query, runs Dijkstra, stores the route in T_<net>_DIJKSTRA,
 * exports a result sheet and, if the user agrees, calls ErgebnisSchreiben. ErgebnisSchreiben
 * checks the patch slots of each pair of consecutive path fibres and runs all collected writes in
 * one transaction.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using syneVo;
using SYVELIO;
using static SYVELIO.Dijkstra;
using System.Data.SQLite;
using System.IO;
using Word = Microsoft.Office.Interop.Word;

namespace PrjLWL
{
    /// <summary>
    /// Holds only the main form and the network type. Each run reads its data fresh from the main
    /// form's database, so an instance can be reused for several runs.
    /// </summary>
    public class OptimalerPfad
    {

        /// <summary>
        /// Source of the database connection, the configuration parameters, the data grid with the
        /// selected nodes, the customer name and the table title used in the export.
        /// </summary>
        private syneVo.FormHaupt      m_FormHaupt;

        /// <summary>
        /// Chooses the table set. LWL uses tables whose names contain "LWL", and Kupfer uses the
        /// same names with "CU" instead.
        /// </summary>
        public enum TKNetz
        {
            LWL                       = 0,
            Kupfer                    = 1
        }

        /// <summary>
        /// Fixed at construction and used everywhere to pick table names, the slot types that count
        /// as variable, and the wording of the export title.
        /// </summary>
        private TKNetz               m_NetzArt;

        /// <summary>
        /// Runs the whole route search between two node numbers. It returns early, without a
        /// result, when a parameter is missing, the dialog is cancelled, the fibre count does not
        /// parse, a query fails, or no route exists.
        /// </summary>
        private void Ausfuehren(string KnotenVonIdEin, string KnotenNachIdEin)
        {
            string        SQL;
            // Every query in this method goes through this shared object, and each result is read
            // through its single Reader. Each reader must be closed before the next query is run.
            syneVo.DBFactory Datenbank = m_FormHaupt.m_DB;
            string        SQLKabel = "";
            string        SQLKnoten = "";
            string        SQLErgebnisse = "";
            string        SQLErgebnisSchreiben = "";

            // The first three SQL texts are required, and a missing one ends the run silently.
            if (!m_FormHaupt.GibParAllg("LWL > kürzester Pfad > 1. SQL: Kabel",               ref SQLKabel))                 return;
            if (!m_FormHaupt.GibParAllg("LWL > kürzester Pfad > 2. SQL: Knoten",              ref SQLKnoten))                return;
            if (!m_FormHaupt.GibParAllg("LWL > kürzester Pfad > 3. SQL: Ergebnisse",          ref SQLErgebnisse))            return;
            // The write-back SQL is optional: its result is not checked. If it stays empty, the
            // question about taking over the result is never asked.
            m_FormHaupt.GibParAllg("LWL > kürzester Pfad > 4. SQL: Ergebnis schreiben",       ref SQLErgebnisSchreiben,    false);

            // The configured SQL is written for the fibre tables. For copper, every "_LWL_" in the
            // texts becomes "_CU_", for example T_LWL_KABEL becomes T_CU_KABEL.
            if (m_NetzArt == TKNetz.Kupfer)
            {
                SQLKabel                 = SQLKabel.Replace("_LWL_"     , "_CU_");
                SQLKnoten                = SQLKnoten.Replace("_LWL_"    , "_CU_");
                SQLErgebnisse            = SQLErgebnisse.Replace("_LWL_", "_CU_");
                SQLErgebnisSchreiben     = SQLErgebnisSchreiben.Replace("_LWL_", "_CU_");
            }

            // The dialog starts with the two selected node numbers. Only the fibre count is read
            // back from it after OK.
            syneVo.FormPrjLWLDijkstra dlg = new syneVo.FormPrjLWLDijkstra();
            dlg.EinKnotenVon = KnotenVonIdEin;
            dlg.EinKnotenNach = KnotenNachIdEin;

            if (dlg.ShowDialog() != DialogResult.OK)                return;

            int AnzahlFasernInt;
            // A non-numeric count such as "12a" stops the run with a message before any database
            // work is done.
            if (!int.TryParse(dlg.AusAnzahlFaserNrn, out AnzahlFasernInt))
            {
                SYVELIO.MeldungsFenster.Zeigen("Anzahl Fasern fehlerhaft!");
                return;
            }
      
            List<Kante>                  Kanten = new List<Kante>();
            Dictionary<string, Knoten>   Knotenliste = new Dictionary<string, Knoten>();

            // The cable query is expected to return only cables with at least the requested number
            // of free fibres. With a count of 12, ":Anz_Fasern_Frei" becomes "12".
            SQL = SQLKabel.Replace(":Anz_Fasern_Frei", AnzahlFasernInt.ToString());

            if (!Datenbank.SQLAbfrage(SQL))     return;

            // Each row is one cable between two nodes. Knotenliste collects every node id seen at
            // either end, and each id is added only once.
            while (Datenbank.Reader.Read())
            {
                string    Id_Knoten_von;
                string    Id_Knoten_nach;
                double    Laenge;
                Kante     k;

                Id_Knoten_von = Datenbank.Reader["Id_Knoten_von"].ToString();
                if (!Knotenliste.ContainsKey(Id_Knoten_von))
                {
                    Knotenliste[Id_Knoten_von] = new Knoten(Id_Knoten_von);
                }

                Id_Knoten_nach = Datenbank.Reader["Id_Knoten_nach"].ToString();
                if (!Knotenliste.ContainsKey(Id_Knoten_nach))
                {
                    Knotenliste[Id_Knoten_nach] = new Knoten(Id_Knoten_nach);
                }

                Laenge = Convert.ToDouble(Datenbank.Reader["Laenge"]);
                // Every edge weight is set to 1, so Dijkstra minimises the number of hops rather
                // than the cable length. This matches the "wenigsten Knoten" wording in the export
                // title.
                Laenge = 1;

                // Each cable is added in both directions, so the graph is undirected. A cable A–B
                // gives the edges A→B and B→A.
                k = new Kante(new Knoten(Id_Knoten_von), new Knoten(Id_Knoten_nach), Laenge);
                Kanten.Add(k);
                k = new Kante(new Knoten(Id_Knoten_nach), new Knoten(Id_Knoten_von), Laenge);
                Kanten.Add(k);
            }
            Datenbank.Reader.Close();

        // If either chosen node appears in no cable row, it has no cable with enough free fibres,
        // and the search is not started.
        if (!(Knotenliste.ContainsKey(KnotenVonIdEin) && Knotenliste.ContainsKey(KnotenNachIdEin)))
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Verbindung mit gesuchter Faseranzahl gefunden!");
                return;
            }

            // The start and end nodes are taken from Knotenliste by id, so they are the instances
            // created while reading the cables.
            List<Knoten>  OptimalerPfad = new Dijkstra(Kanten).PfadZuKnotenErmitteln(Knotenliste[KnotenVonIdEin], Knotenliste[KnotenNachIdEin]);
            // A route needs at least two nodes to produce one segment. A shorter list is reported
            // as "no connection".
            if (OptimalerPfad.Count < 2)
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Verbindung mit gesuchter Faseranzahl gefunden!");
                return;
            }

            // The route table of the current network is emptied first, so it holds only the route
            // from this run.
            SQL = string.Format("DELETE FROM T_{0}_DIJKSTRA", 
                (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU");

            if (!Datenbank.SQLAktion(SQL))              return;

            string      Vorgaenger = "";
            // Stores one row per segment, numbered from 1. The route A, B, C gives (1, A, B) and
            // (2, B, C). Vorgaenger carries the previous node name into the next iteration, and
            // the first node only sets it.
            for (int Cnt = 0; Cnt < OptimalerPfad.Count; Cnt++)
            {
                string Name = OptimalerPfad[Cnt].Name;
                if (Cnt > 0)
                {
                    // Node names pass through SqlWert so that quotes inside them do not break the
                    // string literals.
                    SQL = string.Format("INSERT INTO T_{0}_DIJKSTRA \n(SORTIERINDEX, ID_KNOTEN_VON, ID_KNOTEN_NACH) \nVALUES( {1}, '{2}', '{3}')", 
                        (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                        (Cnt), 
                        SqlWert(Vorgaenger),
                        SqlWert(Name));

                    if (!Datenbank.SQLAktion(SQL))          return;
                }
                Vorgaenger = Name;
            }

            // Ausgabe erstellen

            ExcelXMLSchreiben Schreiben = new ExcelXMLSchreiben();
            // The result query is handed over unchanged. The export runs after the route table is
            // filled, so a query that reads it sees the new route.
            Schreiben.EinDBFactory = Datenbank;
            Schreiben.EinExcelStarten = true;
            Schreiben.EinTabellenBlattName = "optimale Strecke";
            Schreiben.EinSQL = SQLErgebnisse;
            Schreiben.EinDateiName = "LWL optimale Strecke.xls";
            Schreiben.EinMetadatenAusgeben = true;
            Schreiben.EinMetadatumKunde = m_FormHaupt.m_Kunde;
            // The title names both node numbers and the fibre count, and it uses "Fasern" for LWL
            // and "Adern" for copper.
            Schreiben.EinMetadatumThema = String.Format("{0}: Strecke mit den wenigsten Knoten zwischen Knoten: {1} und Knoten: {2} mit {3} {4}",
                m_FormHaupt.m_TabellenInfo.Titel, KnotenVonIdEin, KnotenNachIdEin, dlg.AusAnzahlFaserNrn,
                (m_NetzArt == TKNetz.LWL) ? "Fasern" : "Adern");
            Schreiben.ErzeugeExcelXml();

            if (!string.IsNullOrWhiteSpace(SQLErgebnisSchreiben))
            {
                // Taking over the result is asked only when a write-back SQL is configured. A
                // failure is reported, and details are in the log file written by
                // ErgebnisSchreiben.
                if (MessageBox.Show("Möchten Sie das Ergebnis direkt übernehmen?", "Optimalen Pfad übernehmen", MessageBoxButtons.YesNo)== DialogResult.Yes)
                {
                    if (!ErgebnisSchreiben(SQLErgebnisSchreiben, dlg.AusAnzahlFaserNrn))
                    {
                        MeldungsFenster.Zeigen("Optimaler Pfad konnte nicht übernommen werden!");
                        return;
                    }
                    MeldungsFenster.Zeigen("Optimaler Pfad wurde übernommen.");
                }
            }
        }
        #region struct

        /// <summary>
        /// One row of the write-back query: a fibre of a cable on one segment of the route, with
        /// its running number and its service fibre number.
        /// </summary>
        private class PfadFaser
        {
            /// <summary>
            /// Running number from LFD_NR. It is parsed but not used afterwards; the rows are
            /// processed in the order the query returns them.
            /// </summary>
            public int      m_LfdNr;
            public string   m_IdKnotenVon;
            public string   m_IdKnotenNach;
            public string   m_IdKabel;
            /// <summary>
            /// Rows next to each other with the same service fibre number are treated as the two
            /// fibres that must be joined in the node between them.
            /// </summary>
            public int      m_DienstFaserNummer;
            public int      m_KabelFaserNummer;
            public string   m_IdKabelFaser;

            public PfadFaser()
            {
                m_LfdNr = 0;
                m_IdKnotenVon = "";
                m_IdKnotenNach = "";
                m_IdKabel = "";
                m_DienstFaserNummer = 0;
                m_KabelFaserNummer = 0;
                m_IdKabelFaser = "";

            }
        }

        /// <summary>
        /// Steckplatz, auf dem eine Kabelfaser des Pfades in einem Knoten aufgelegt ist, mit seinem
        /// Rangierfeld und der Seite (L/R), an der die Faser liegt.
        /// </summary>
        private class Steckplatz
        {
            /// <summary>
            /// Id of the patch field that holds the slot. It is compared with the other side to see
            /// whether both fibres sit in the same field.
            /// </summary>
            public string   m_RangierfeldId;
            /// <summary>
            /// Type code of the field, kept as text. Its value decides whether the field counts as
            /// variable.
            /// </summary>
            public string   m_RangierfeldTyp;
            public string   m_Id;
            public string   m_Nummer;
            /// <summary>
            /// "L" or "R", set by the query depending on whether the fibre was found in the slot's
            /// left or right column.
            /// </summary>
            public string   m_Anschluss;

            public Steckplatz()
            {
                m_RangierfeldId = "";
                m_RangierfeldTyp = "";
                m_Id = "";
                m_Nummer = "";
                m_Anschluss = "";
            }
        }

        #endregion

        #region ErgebnisSchreiben

        /// <summary>
        /// Takes the stored route over into the patching tables. It fills a list of PfadFaser from
        /// the configured SQL, checks the slots in each node where two consecutive fibres meet, and
        /// collects the needed UPDATE and INSERT statements. It runs them only when no check
        /// failed. It returns false on a parse, query or cabling error, and true when all writes
        /// succeeded or when the query returned no rows.
        /// </summary>
        private bool ErgebnisSchreiben(string ParSQLErgebnisSchreiben, string AnzFreieFasern)
        {
            bool                                         Fehler            = false;
            List<string>                                 SQLs              = new List<string>();

            // log
            string                                       DateinameLog      = string.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            // Each call writes its own log in the temp folder. The name is made from the current
            // year, month, day, hour, minute and second, each padded to two digits.
            SYVELIO.Log                                      Log               = new Log(Path.Combine(Path.GetTempPath(), string.Format("OptimalenPfadUebernehmen_LOG_{0}.log", DateinameLog)));


            int                                          AnzFreieFasernInt = 0;
 
            if (!int.TryParse(AnzFreieFasern, out AnzFreieFasernInt))
            {
                if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Anzahl freie Fasern fehlerhaft: {0}", AnzFreieFasern));
                return false;
            }

#region Pfaden einlesen

            // This text uses the placeholder ":AnzahlFasern", which differs from the one in the
            // cable query.
            string                                       SQLErgebnisschreiben = ParSQLErgebnisSchreiben.Replace(":AnzahlFasern", AnzFreieFasernInt.ToString());

            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Daten einlesen. SQL: {0}", SQLErgebnisschreiben));

            if (!m_FormHaupt.m_DB.SQLAbfrage(SQLErgebnisschreiben))
            {
                if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLErgebnisschreiben));
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // An empty result counts as success, so the caller reports that the route was taken
            // over even though nothing was written.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten fuer optimalen Pfad vorhanden. SQL:\r\n\r\n{0}\r\n",SQLErgebnisschreiben));
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            List<PfadFaser>                              schnittstelle       = new List<PfadFaser>();

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                PfadFaser                                data              = new PfadFaser();

                // A row whose LFD_NR, DIENST_FASER_NUMMER or KABEL_FASER_NUMMER does not parse as
                // an integer aborts the whole takeover.
                if (!int.TryParse(m_FormHaupt.m_DB.Reader["LFD_NR"].ToString().Trim(), out data.m_LfdNr))
                {
                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Laufende Nummer fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQLErgebnisschreiben));
                    return false;
                }

                if (!int.TryParse(m_FormHaupt.m_DB.Reader["DIENST_FASER_NUMMER"].ToString().Trim(), out data.m_DienstFaserNummer))
                {
                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Dienstfaser Nummer fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQLErgebnisschreiben));
                    return false;
                }

                if (!int.TryParse(m_FormHaupt.m_DB.Reader["KABEL_FASER_NUMMER"].ToString().Trim(), out data.m_KabelFaserNummer))
                {
                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Kabelfaser Nummer fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQLErgebnisschreiben));
                    return false;
                }

                data.m_IdKnotenVon          = m_FormHaupt.m_DB.Reader["ID_KNOTEN_VON"].ToString().Trim();
                data.m_IdKnotenNach         = m_FormHaupt.m_DB.Reader["ID_KNOTEN_NACH"].ToString().Trim();
                data.m_IdKabel              = m_FormHaupt.m_DB.Reader["ID_KABEL"].ToString().Trim();
                data.m_IdKabelFaser         = m_FormHaupt.m_DB.Reader["ID_KABEL_FASER"].ToString().Trim();

                schnittstelle.Add(data);
            }

            if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

#endregion

#region Pfaden auf Verkabelung prüfen

            // Both lists are cleared and refilled for each fibre pair. Only element 0 is used
            // after the checks have made sure that each list holds exactly one slot.
            List<Steckplatz>                             DienstFaserVonSteckplaetze   = new List<Steckplatz>();
            List<Steckplatz>                             DienstFaserNachSteckplaetze  = new List<Steckplatz>();

            // Compares each row with the next one. With service numbers 1, 1, 2, 2, the pairs (0,
            // 1) and (2, 3) are checked, while (1, 2) and the last row are skipped.
            for (int Cnt = 0; Cnt < schnittstelle.Count; Cnt++)
            {
                if (Cnt < schnittstelle.Count-1 && schnittstelle[Cnt].m_DienstFaserNummer == schnittstelle[Cnt + 1].m_DienstFaserNummer)
                {

                    // Steckplätze holen
                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Steckplatz von ermitteln."));
                    DienstFaserVonSteckplaetze.Clear();
                    // Finds the slot in the node at the end of row Cnt where this row's cable
                    // fiber is placed. It checks the left and the right fiber column, and the
                    // UNION keeps distinct rows.
                    string SQLSteckplatzVon = string.Format(@"
SELECT
  f.ID_GUID AS RANGIERFELD,
  f.TYP,
  s.ID_GUID AS STECKPLATZ_VON,
  s.NUMMER,
  'L' AS ANSCHLUSS
FROM
  T_{0}_RANGIER_STECKPLAETZE s
  LEFT JOIN T_{0}_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD
WHERE
  f.ID_KNOTEN = '{1}'
  AND s.ID_FASER_LINKS = '{2}'

UNION

SELECT
  f.ID_GUID AS RANGIERFELD,
  f.TYP,
  s.ID_GUID AS STECKPLATZ_VON,
  s.NUMMER,
  'R' AS ANSCHLUSS
FROM
  T_{0}_RANGIER_STECKPLAETZE s
  LEFT JOIN T_{0}_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD
WHERE
  f.ID_KNOTEN = '{1}'
  AND s.ID_FASER_RECHTS = '{2}'
"
                    , (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU"
                    , SqlWert(schnittstelle[Cnt].m_IdKnotenNach)
                    , SqlWert(schnittstelle[Cnt].m_IdKabelFaser));

                    if (!m_FormHaupt.m_DB.SQLAbfrage(SQLSteckplatzVon))
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLSteckplatzVon));
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                        return false;
                    }

                    // A fibre that is not placed on any slot in that node aborts the takeover.
                    if (!m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten fuer Steckplatz von vorhanden. SQL:\r\n\r\n{0}\r\n", SQLSteckplatzVon));
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                        return false;
                    }
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        Steckplatz     steckplatz = new Steckplatz();

                        steckplatz.m_RangierfeldId   = m_FormHaupt.m_DB.Reader["RANGIERFELD"].ToString().Trim();
                        steckplatz.m_RangierfeldTyp  = m_FormHaupt.m_DB.Reader["TYP"].ToString().Trim();
                        steckplatz.m_Id              = m_FormHaupt.m_DB.Reader["STECKPLATZ_VON"].ToString().Trim();
                        steckplatz.m_Nummer          = m_FormHaupt.m_DB.Reader["NUMMER"].ToString().Trim();
                        steckplatz.m_Anschluss       = m_FormHaupt.m_DB.Reader["ANSCHLUSS"].ToString().Trim();

                        DienstFaserVonSteckplaetze.Add(steckplatz);
                    }
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Steckplatz nach ermitteln."));
                    DienstFaserNachSteckplaetze.Clear();
                    // Same lookup for the other side, using the start node of row Cnt+1 and that
                    // row's cable fiber. For a correct pair this is the same node as above.
                    string SQLSteckplatzNach = string.Format(@"
SELECT
  f.ID_GUID AS RANGIERFELD,
  f.TYP,
  s.ID_GUID AS STECKPLATZ_NACH,
  s.NUMMER,
  'L' AS ANSCHLUSS
FROM
  T_{0}_RANGIER_STECKPLAETZE s
  LEFT JOIN T_{0}_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD
WHERE
  f.ID_KNOTEN = '{1}'
  AND s.ID_FASER_LINKS = '{2}'

UNION

SELECT
  f.ID_GUID AS RANGIERFELD,
  f.TYP,
  s.ID_GUID AS STECKPLATZ_NACH,
  s.NUMMER,
  'R' AS ANSCHLUSS
FROM
  T_{0}_RANGIER_STECKPLAETZE s
  LEFT JOIN T_{0}_RANGIER_FELDER f ON f.ID_GUID = s.ID_RANGIER_FELD
WHERE
  f.ID_KNOTEN = '{1}'
  AND s.ID_FASER_RECHTS = '{2}'
"
                    , (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU"
                    , SqlWert(schnittstelle[Cnt+1].m_IdKnotenVon)
                    , SqlWert(schnittstelle[Cnt+1].m_IdKabelFaser));

                    if (!m_FormHaupt.m_DB.SQLAbfrage(SQLSteckplatzNach))
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLSteckplatzNach));
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                        return false;
                    }

                    if (!m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten fuer Steckplatz nach vorhanden. SQL:\r\n\r\n{0}\r\n", SQLSteckplatzNach));
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                        return false;
                    }
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        Steckplatz     steckplatz = new Steckplatz();

                        steckplatz.m_RangierfeldId   = m_FormHaupt.m_DB.Reader["RANGIERFELD"].ToString().Trim();
                        steckplatz.m_RangierfeldTyp  = m_FormHaupt.m_DB.Reader["TYP"].ToString().Trim();
                        steckplatz.m_Id              = m_FormHaupt.m_DB.Reader["STECKPLATZ_NACH"].ToString().Trim();
                        steckplatz.m_Nummer          = m_FormHaupt.m_DB.Reader["NUMMER"].ToString().Trim();
                        steckplatz.m_Anschluss       = m_FormHaupt.m_DB.Reader["ANSCHLUSS"].ToString().Trim();

                        DienstFaserNachSteckplaetze.Add(steckplatz);
                    }
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                    // Verkabelung prüfen
                    if (DienstFaserVonSteckplaetze.Count > 1)
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Die Kabelfaser wurde im selben Knoten mehrfach aufgelegt! Id: {0}", schnittstelle[Cnt].m_IdKabelFaser));
                        Fehler = true;
                    }

                    if (DienstFaserNachSteckplaetze.Count > 1)
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Die Kabelfaser wurde im selben Knoten mehrfach aufgelegt! Id: {0}", schnittstelle[Cnt+1].m_IdKabelFaser));
                        Fehler = true;
                    }

                    if (DienstFaserVonSteckplaetze.Count < 1)
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Steckplatz von konnte nicht ermittelt werden!"));
                        Fehler = true;
                    }

                    if (DienstFaserNachSteckplaetze.Count < 1)
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Steckplatz nach konnte nicht ermittelt werden!"));
                        Fehler = true;
                    }

                    // Stops at the first faulty pair. The later pairs are not checked, and the
                    // method then returns false before any write.
                    if (Fehler) break;

                    if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Pruefen ob es ein Spleissmodul oder Trennleiste(?) ist."));
                    bool  VonFeldIstVariabel = false;
                    bool  NachFeldIstVariabel = false;
                    // For LWL a field of type "2" counts as variable. For copper, types "4" and
                    // "6" do.
                    if (m_NetzArt == TKNetz.LWL)
                    {
                        if (DienstFaserVonSteckplaetze[0].m_RangierfeldTyp == "2") VonFeldIstVariabel = true;
                        if (DienstFaserNachSteckplaetze[0].m_RangierfeldTyp == "2") NachFeldIstVariabel = true;
                    }
                    else
                    {
                        if (
                            DienstFaserVonSteckplaetze[0].m_RangierfeldTyp == "4" || 
                            DienstFaserVonSteckplaetze[0].m_RangierfeldTyp == "6")
                                VonFeldIstVariabel = true;

                        if (
                            DienstFaserNachSteckplaetze[0].m_RangierfeldTyp == "4" ||
                            DienstFaserNachSteckplaetze[0].m_RangierfeldTyp == "6")
                                NachFeldIstVariabel = true;
                    }
                    // A pair is valid only when both fields are variable or neither is, so a mixed
                    // pair is a cabling error.
                    if ((VonFeldIstVariabel && !NachFeldIstVariabel) || (!VonFeldIstVariabel && NachFeldIstVariabel))
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verkabelung fehlerhaft! Kabelfasern: {0}, {1}", schnittstelle[Cnt].m_IdKabelFaser, schnittstelle[Cnt + 1].m_IdKabelFaser));
                        Fehler = true;
                        break;
                    }

                    if (VonFeldIstVariabel && NachFeldIstVariabel)
                    {
                        // Two variable fields must be the very same slot in the same field. For
                        // LWL, that slot is then marked as connected. For copper, nothing is
                        // queued in this case.
                        if (DienstFaserVonSteckplaetze[0].m_RangierfeldId == DienstFaserNachSteckplaetze[0].m_RangierfeldId && DienstFaserVonSteckplaetze[0].m_Id == DienstFaserNachSteckplaetze[0].m_Id)
                        {
                            if (m_NetzArt == TKNetz.LWL)
                            {
                                SQLs.Add(string.Format("UPDATE T_LWL_RANGIER_STECKPLAETZE SET FASER_VERBUNDEN = '1' WHERE ID_GUID = '{0}'", SqlWert(DienstFaserVonSteckplaetze[0].m_Id)));
                            }
                        }
                        else
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verkabelung fehlerhaft! Kabelfasern: {0}, {1}", schnittstelle[Cnt].m_IdKabelFaser, schnittstelle[Cnt + 1].m_IdKabelFaser));
                            Fehler = true;
                            break;
                        }
                    }
                    else
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Pruefen ob es schon andere Verbindungen gibt."));
                        // Refuses the pair if either slot already has a connection to some slot
                        // other than its partner, checking the von slot here and the nach slot in
                        // the next query.
                        string SQLTest1 = string.Format("SELECT * FROM T_{0}_RANGIER_STECKPLATZ_VERB WHERE ID_RANGIER_STECKPLATZ_VON = '{1}' AND ID_RANGIER_STECKPLATZ_NACH <> '{2}'",
                            (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                            SqlWert(DienstFaserVonSteckplaetze[0].m_Id),
                            SqlWert(DienstFaserNachSteckplaetze[0].m_Id));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQLTest1))
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLTest1));
                            if(m_FormHaupt.m_DB.Reader != null)m_FormHaupt.m_DB.Reader.Close();
                            return false;
                        }

                        if (m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Es existieren schon Verbindungen!"));
                            Fehler = true;
                            break;
                        }
                        if(m_FormHaupt.m_DB.Reader != null)m_FormHaupt.m_DB.Reader.Close();

                        string SQLTest2 = string.Format("SELECT * FROM T_{0}_RANGIER_STECKPLATZ_VERB WHERE ID_RANGIER_STECKPLATZ_VON = '{1}' AND ID_RANGIER_STECKPLATZ_NACH <> '{2}'",
                            (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                            SqlWert(DienstFaserNachSteckplaetze[0].m_Id),
                            SqlWert(DienstFaserVonSteckplaetze[0].m_Id));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQLTest2))
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLTest2));
                            if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                            return false;
                        }

                        if (m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Es existieren schon Verbindungen!"));
                            Fehler = true;
                            break;
                        }
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Pruefen ob es schon diese Verbindungen gibt."));
                        // The connection is stored in both directions. Each direction is inserted
                        // only if it does not yet exist, so repeated takeovers do not duplicate
                        // rows.
                        string SQLTest3 = string.Format("SELECT * FROM T_{0}_RANGIER_STECKPLATZ_VERB WHERE ID_RANGIER_STECKPLATZ_VON = '{1}' AND ID_RANGIER_STECKPLATZ_NACH = '{2}'",
                            (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                            SqlWert(DienstFaserVonSteckplaetze[0].m_Id),
                            SqlWert(DienstFaserNachSteckplaetze[0].m_Id));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQLTest3))
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLTest3));
                            if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                            return false;
                        }
                        if (!m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            // The row id is generated by the database inside the statement, not by
                            // this code.
                            SQLs.Add(string.Format("INSERT INTO T_{0}_RANGIER_STECKPLATZ_VERB (ID_GUID,ID_RANGIER_STECKPLATZ_VON,ID_RANGIER_STECKPLATZ_NACH) VALUES(RAWTOHEX(SYS_GUID()),'{1}','{2}')",
                                (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                                SqlWert(DienstFaserVonSteckplaetze[0].m_Id),
                                SqlWert(DienstFaserNachSteckplaetze[0].m_Id)));
                        }
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                        string SQLTest4 = string.Format("SELECT * FROM T_{0}_RANGIER_STECKPLATZ_VERB WHERE ID_RANGIER_STECKPLATZ_VON = '{1}' AND ID_RANGIER_STECKPLATZ_NACH = '{2}'",
                            (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                            SqlWert(DienstFaserNachSteckplaetze[0].m_Id),
                            SqlWert(DienstFaserVonSteckplaetze[0].m_Id));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQLTest4))
                        {
                            if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", SQLTest4));
                            if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                            return false;
                        }
                        if (!m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            SQLs.Add(string.Format("INSERT INTO T_{0}_RANGIER_STECKPLATZ_VERB (ID_GUID,ID_RANGIER_STECKPLATZ_VON,ID_RANGIER_STECKPLATZ_NACH) VALUES(RAWTOHEX(SYS_GUID()),'{1}','{2}')",
                                (m_NetzArt == TKNetz.LWL) ? "LWL" : "CU",
                                SqlWert(DienstFaserNachSteckplaetze[0].m_Id),
                                SqlWert(DienstFaserVonSteckplaetze[0].m_Id)));
                        }
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                    } // VonFeldIstVariabel && NachFeldIstVariabel
                } // (schnittstelle[Cnt].m_DienstFaserNummer == schnittstelle[Cnt + 1].m_DienstFaserNummer)
            }

            #endregion

#region Pfaden schreiben

            // Every check runs before any change is made, so a cabling error leaves the database
            // untouched.
            if (Fehler) return false;
            // All collected statements run in one transaction. The first failure rolls back every
            // earlier write of this call.
            m_FormHaupt.m_DB.TransaktionBeginnen();

            foreach (string sql in SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    if (!m_FormHaupt.m_DB.SQLAktion(sql))
                    {
                        if (Log != null) Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        m_FormHaupt.m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
            }

            m_FormHaupt.m_DB.TransaktionBeenden();

#endregion

            // The transaction has committed by this point, and no check flagged an error.
            return !Fehler;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a quoted SQL literal; for example
        /// A'B becomes A''B. Null becomes an empty string.
        /// </summary>
        private static string SqlWert(string Wert)
        {
            return (Wert == null) ? "" : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Only stores the two values and does no database work.
        /// </summary>
        public OptimalerPfad(syneVo.FormHaupt FormHauptEin, TKNetz NetzArtEin)
        {
            m_FormHaupt        = FormHauptEin;
            m_NetzArt          = NetzArtEin;
        }

        /// <summary>
        /// Entry point from the user interface. It needs exactly two selected grid rows, and it
        /// returns false only for a wrong selection or a missing column. It returns true even if
        /// the route search itself ended early.
        /// </summary>
        public bool Ausfuehren()
        {
            DataGridViewSelectedRowCollection Gewaehlt = m_FormHaupt.m_DataGrid.SelectedRows;

            if (Gewaehlt.Count != 2)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau zwei Knoten!");
                return false;
            }

            string SpaltenName = "NUMMER";
            // -1 means that the grid has no "NUMMER" column, so no node number can be read.
            int SpaltenIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, SpaltenName, false);
            if (SpaltenIndex == -1)
            {
                MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SpaltenName));
                return false;
            }
            string VonIdKnoten;
            string NachKnoten;
            // The second selected row is the start and the first is the end. The values are taken
            // as text from the NUMMER cell.
            VonIdKnoten = Gewaehlt[1].Cells[SpaltenIndex].Value.ToString();
            NachKnoten = Gewaehlt[0].Cells[SpaltenIndex].Value.ToString();

            // The search runs on a new instance built with the same form and network type.
            OptimalerPfad Dummy = new OptimalerPfad(m_FormHaupt, m_NetzArt);
            Dummy.Ausfuehren(VonIdKnoten, NachKnoten);

            return true;
        }
    }
}
