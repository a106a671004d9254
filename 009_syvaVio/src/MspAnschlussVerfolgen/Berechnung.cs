/*
 * Traces an electrical network stored in a SQLite database outward from one station connection
 * until a measured distance in metres or reactance in ohms is used up, then writes the reached
 * lines into a new SDF file. Verfolgen runs the steps in a fixed order. Init opens the database
 * and prepares three reusable commands, then the stop-symbol list and the starting element are
 * loaded. PGVerfolgen and LtgVerfolgen recurse alternately over nodes and lines, sharing the
 * instance dictionaries of visited nodes, fully reached lines and queued end pieces. SDFSchreiben
 * bulk-copies the fully reached lines, LtgEndStueckeSchreiben appends the cut-off last pieces and
 * their end points, and EinbettRechteckErmitteln computes the bounding window. Each step reports
 * failure by returning false with a message in AusStatus, and Verfolgen stops at the first such
 * step.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Text.Json;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using OSGeo.FDO;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Expression;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Filter;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;
using OSGeo.FDO.Geometry;

namespace syvaVio.MspAnschlussVerfolgen
{
    /// <summary>
    /// Callers set the Ein properties, call Verfolgen, then read AusStatus, AusAnzahlEndpunkte and
    /// AusFenster; Dispose releases the SQLite connection.
    /// </summary>
    public class Berechnung : IDisposable
    {
        #region "Deklarationen"
        // public class

        public enum WertTyp { Widerstand, Entfernung }
        /// <summary>
        /// Per-line values recorded by LtgVerfolgen: Len is the length used in the sum (0 for
        /// busbars passed deeper in the trace), Widerstand_X the reactance factor applied per 1000
        /// length units; in distance mode Widerstand_X stays 0.
        /// </summary>
        public class LtgInfo
        {
            public double Widerstand_X;
            public double Len;
        }


        // private class

        private class ElementInfo
        {
            /// <summary>
            /// ENum of an element from T_Strom_Elemente; PGVerfolgen acts on Typ "SY" (symbols) and
            /// "LT" (lines) and ignores every other Typ.
            /// </summary>
            public int ENum;
            public string Typ;
            /// <summary>
            /// Filled only for Typ "SY", from column T1; null for other elements.
            /// </summary>
            public string BlockName;
        }

        /// <summary>
        /// PFeld holds SYVELIO.Punkt vertices; for an endpoint it holds the single cut point.
        /// </summary>
        private class FdoInfo
        {
            public ArrayList PFeld = new ArrayList();
            /// <summary>
            /// Properties written with the feature; LtgEndStueckBerechnen sets ENum, Thema and
            /// Tooltip.
            /// </summary>
            public SYVELIO.FdoDienste.FdoProp cvFdoProp = new SYVELIO.FdoDienste.FdoProp();
        }


        // Properties

        public string EinStationsArt { get; set; }
        /// <summary>
        /// Together with EinStationsArt these are bound as the three parameters of the
        /// starting-element query; station number and connection number also go into every tooltip.
        /// </summary>
        public string EinStationsNummer { get; set; }
        public string EinAnschlussNummer { get; set; }
        /// <summary>
        /// Measured budget: metres when EinWertTyp is Entfernung, ohms of reactance when
        /// Widerstand; a line is taken whole only while the running sum stays at or below it.
        /// </summary>
        public double EinWert { get; set; }
        public WertTyp EinWertTyp { get; set; }
        /// <summary>
        /// When true, stop symbols listed in m_EbtAbbruchMap do not end the trace at their node.
        /// </summary>
        public bool EinSchalterStellungIgnorieren { get; set; }
        /// <summary>
        /// Limit in whole seconds for the trace; zero or negative disables the check in
        /// LtgVerfolgen.
        /// </summary>
        public int EinTimeOut { get; set; }
        /// <summary>
        /// Path of the SQLite network database, opened read-only and required to exist.
        /// </summary>
        public string EinSQLitePfad { get; set; }
        /// <summary>
        /// Source SDF with the Polylinie features (ENum, Tooltip, Geometrie); read by the bulk copy
        /// and when cutting end pieces.
        /// </summary>
        public string EinSDFLesen { get; set; }
        /// <summary>
        /// Result SDF path; SDFSchreiben deletes and recreates this file on each run.
        /// </summary>
        public string EinSDFErgebnis { get; set; }

        /// <summary>
        /// Holds "ok" until a step fails, then that step's message.
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// Number of end pieces queued: one for each line where the budget ran out and whose
        /// geometry had at least two points.
        /// </summary>
        public int AusAnzahlEndpunkte { get; set; }
        /// <summary>
        /// Bounding window over all Polylinie features in the result SDF, filled by
        /// EinbettRechteckErmitteln.
        /// </summary>
        public SYVELIO.PunktMinMax AusFenster { get; set; }
        /// <summary>
        /// First AnschlussENum matching the three input keys; the trace starts at this element.
        /// </summary>
        private int m_AnschlussENum { get; set; }
        private string m_AnschlussInfo { get; set; }


        // private

        SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;
        /// <summary>
        /// Read-only connection wrapper; results of its SQLAbfrage calls are read through
        /// m_DBSQLite.Reader, which is closed before the next such query.
        /// </summary>
        SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();
        /// <summary>
        /// Gewerk value used, upper-cased, by GibPara.
        /// </summary>
        string m_Gewerk = "Strom";
        Dictionary<int, bool> m_ENumMap = new Dictionary<int, bool>();
        /// <summary>
        /// Visited nodes: PGVerfolgen skips any ENum already present, and Verfolgen pre-seeds it
        /// with elements around the starting connection; the bool values are not consulted.
        /// </summary>
        Dictionary<int, bool> m_ENumPGMap = new Dictionary<int, bool>();
        /// <summary>
        /// Length and reactance of each line as first seen by LtgVerfolgen; later visits do not
        /// overwrite an entry.
        /// </summary>
        Dictionary<int, LtgInfo> m_LtgInfoMap = new Dictionary<int, LtgInfo>();
        Dictionary<int, bool> m_ENumZuVerfolgen = new Dictionary<int, bool>();
        /// <summary>
        /// Lines whose whole length fits within the budget; only the keys matter, and they become
        /// the ENum filter for the bulk copy.
        /// </summary>
        Dictionary<int, bool> m_ENumErgMap = new Dictionary<int, bool>();
        /// <summary>
        /// Parallel lists filled by LtgEndStueckBerechnen, holding the shortened line and its
        /// single end point, written later by LtgEndStueckeSchreiben.
        /// </summary>
        List<FdoInfo> m_EndLtgFeld = new List<FdoInfo>();
        List<FdoInfo> m_EndPktFeld = new List<FdoInfo>();
        /// <summary>
        /// Block names of stop symbols loaded from T_Strom_SymbolPara; EbtAbbruch tests key
        /// presence only.
        /// </summary>
        Dictionary<string, string> m_EbtAbbruchMap = new Dictionary<string, string>();
        /// <summary>
        /// Prepared once in Init with one Int32 parameter each and re-executed with a new value for
        /// every element, so a reader on one of them must be closed before the recursion runs the
        /// same command again.
        /// </summary>
        SQLiteCommand m_DBCmdStromLtgTyp;
        SQLiteCommand m_DBCmdMaster;
        SQLiteCommand m_DBCmdDetails;
        /// <summary>
        /// Started in Verfolgen and never reset, so the timeout counts from the first Verfolgen
        /// call of this instance.
        /// </summary>
        System.Diagnostics.Stopwatch m_StoppUhr = new System.Diagnostics.Stopwatch();

        #endregion
        #region "Externe Methoden"


        // Constructor 
        public Berechnung(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin = default(SYVELIO.FdoDienste.FdoDienste.FdoProvider))
        {
            // Defaults: stop symbols are respected and there is no timeout. The provider, default
            // if omitted, is handed to every FdoDienste instance this class creates.
            EinSchalterStellungIgnorieren = false;
            EinTimeOut = 0;

            // explizite Rückgabewerte
            AusStatus = "ok";
            AusAnzahlEndpunkte = 0;
            AusFenster = new SYVELIO.PunktMinMax();
            m_FdoProvider = FdoProviderEin;
        }


        // Verfolgen
        public bool Verfolgen()
        {
            // Timing starts before Init, so database setup counts toward EinTimeOut.
            m_StoppUhr.Start();
            bool bKZ;
            string sSQL;
            string sBlockName;
            string sAbbruch, sZustand;

            bKZ = Init();
            if (bKZ == false) return false;



            // EbT

            sZustand = "auf";
            // Symbol parameter rows in state 'auf' define the stop symbols; a non-blank
            // TypenGesperrt replaces Leitungstyp as the stored value, and the first row for a
            // block name wins.
            sSQL = string.Format(
                "SELECT BlockName, Leitungstyp, TypenGesperrt " + "\n" +
                "FROM [Netzlogik > T_Strom_SymbolPara] " + "\n" +
                "WHERE Zustand = '{0}' ", sZustand);
            bKZ = m_DBSQLite.SQLAbfrage(sSQL);
            if (bKZ == false)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            while (m_DBSQLite.Reader.Read())
            {
                sBlockName = m_DBSQLite.Reader["BlockName"].ToString();

                // Abbruch nach Leitungstyp
                sAbbruch = m_DBSQLite.Reader["Leitungstyp"].ToString();
                // hat Vorrang vor sAbbruch
                string sGesperrt = m_DBSQLite.Reader["TypenGesperrt"].ToString().Trim();
                if (sGesperrt != "") sAbbruch = sGesperrt;
                if (m_EbtAbbruchMap.ContainsKey(sBlockName) == false) m_EbtAbbruchMap[sBlockName] = sAbbruch;
            }
            // Closed here because the later SQLAbfrage calls reuse m_DBSQLite.Reader.
            m_DBSQLite.Reader.Close();


            // Anschluss ENum ermitteln

            sSQL =
                "SELECT " + "\n" +
                " AnschlussENum " + "\n" +
                "FROM  " + "\n" +
                " [Netzlogik > T_Strom_Einspeisepunkte_Msp] " + "\n" +
                "WHERE " + "\n" +
                " StationArt = ? " + "\n" +
                " AND " + "\n" +
                " StationNr  = ? " + "\n" +
                " AND " + "\n" +
                " AnschlussNr = ?  " + "\n" +
                "ORDER BY  " + "\n" +
                " 1";
            // The query orders by AnschlussENum and only the first row is read, so with several
            // matches the smallest ENum is used; no match or any exception ends the run with a
            // message.
            try
            {
                using (SQLiteCommand DBCmd = new SQLiteCommand(m_DBSQLite.Verbindung))
                {
                    DBCmd.CommandText = sSQL;
                    // Three positional parameters bound in the order of the ? marks: station type,
                    // station number, connection number.
                    DBCmd.Parameters.Add(new SQLiteParameter(DbType.String));
                    DBCmd.Parameters.Add(new SQLiteParameter(DbType.String));
                    DBCmd.Parameters.Add(new SQLiteParameter(DbType.String));
                    DBCmd.Parameters[0].Value = EinStationsArt;
                    DBCmd.Parameters[1].Value = EinStationsNummer;
                    DBCmd.Parameters[2].Value = EinAnschlussNummer;
                    using (SQLiteDataReader DBRdr = DBCmd.ExecuteReader())
                    {
                        if (DBRdr.Read())
                        {
                            m_AnschlussENum = Convert.ToInt32(DBRdr[0]);
                        }
                        else
                        {
                            AusStatus = "kann ENum des Anschlusses nicht ermitteln!";
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                AusStatus = string.Format("SQL fehlerhaft: '{0}'", sSQL);
                return false;
            }

            m_AnschlussInfo = string.Format("{0}: {1}, Anschuss: {2}",
                 EinStationsArt, EinStationsNummer, EinAnschlussNummer);

            // Four self-joins of T_Strom_Relation go from the start element up to its master, up
            // again to that element's master, across to every detail of that master, and down to
            // their details. Every ENum reached this way, except the start itself, is marked
            // visited so the trace cannot enter it.
            sSQL = string.Format(
                   "SELECT \n" +
                   "distinct r4.detail as ENum \n" +
                   "FROM \n" +
                   "[Netzlogik > T_Strom_Relation] r1, \n" +
                   "[Netzlogik > T_Strom_Relation] r2, \n" +
                   "[Netzlogik > T_Strom_Relation] r3, \n" +
                   "[Netzlogik > T_Strom_Relation] r4 \n" +
                   "WHERE \n" +
                   "r1.detail = {0} \n" +
                   "AND r1.master = r2.detail \n" +
                   "AND r2.master = r3.master \n" +
                   "AND r3.detail = r4.master ",
                    m_AnschlussENum);

            bKZ = m_DBSQLite.SQLAbfrage(sSQL);
            if (bKZ == false)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            while (m_DBSQLite.Reader.Read())
            {
                int iENum = Convert.ToInt32(m_DBSQLite.Reader["ENum"]);
                // The stored value is bKZ, which is true here because the query succeeded.
                if (iENum != m_AnschlussENum && m_ENumPGMap.ContainsKey(iENum) == false)
                    m_ENumPGMap[iENum] = bKZ;
            }
            m_DBSQLite.Reader.Close();



            // Pfadsuche

            bKZ = PGVerfolgen(m_AnschlussENum, 0);
            // The trace begins at the connection element itself with a running sum of 0;
            // LtgVerfolgen treats a start value of 0 as the first step and skips busbars and
            // transformer lines there.
            if (bKZ == false) return false;

            // SDF schreiben
            bKZ = SDFSchreiben();
            // SDFSchreiben must come first because it deletes and recreates the result file.
            if (bKZ == false) return false;

            // Leitungsendstücke eintragen
            bKZ = LtgEndStueckeSchreiben();
            // End pieces are appended after the bulk copy, so SDFSchreiben's Thema and TooltipDyn
            // updates have already run and do not touch them.
            if (bKZ == false) return false;

            // The window is read back from the finished result file, so it covers copied lines and
            // end-piece lines; end points go to class Symbol and are not included.
            bKZ = EinbettRechteckErmitteln();
            if (bKZ == false) return false;

            return true;
        }

        #endregion

        #region "interne Prozeduren"


        // Automaten initialisieren
        bool Init()
        {

            string sSQL;
            string sPfad;

            // FailIfMissing stops SQLite from creating an empty database at a wrong path, and Read
            // Only keeps the network data unchanged.
            sPfad = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);

            // DBSQLite Usage auf kein FehlerMeldungAusgeben setzen, falls die Datei z.B. nicht vorhanden ist
            // dann wird keine MessageBox ausgegeben
            m_DBSQLite.FehlerMeldungAusgeben = false;

            if (m_DBSQLite.Verbinden(sPfad) == false)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }



            try
            {
                // The line query joins the element (length in D3, state in T2) to its line
                // definition through D1 = LBZ; the subquery yields the smallest Widerstand_X among
                // definitions sharing Typ, Aufbau and Querschnitt, or NULL if none has a value.
                m_DBCmdStromLtgTyp = new SQLiteCommand(m_DBSQLite.Verbindung);
                m_DBCmdStromLtgTyp.Parameters.Clear();
                m_DBCmdStromLtgTyp.Parameters.Add(new SQLiteParameter(DbType.Int32));
                // Wir wollen den geringsten Widerstand
                sSQL = string.Format(
                            "SELECT  \n" +
                            "  l.Typ, l.Querschnitt, e.D3 as Len, e.T2 as Zustand, " + "\n" +
                            "  ( SELECT min(Widerstand_X) FROM [Netzlogik > T_Strom_LtgDef_ElektrischeWerte] " + "\n" +
                            "    WHERE Typ=l.Typ AND Aufbau=l.Aufbau AND Querschnitt=l.Querschnitt \n" +
                            "  ) as Widerstand_X \n" +
                            "FROM \n" +
                            " [Netzlogik > T_Strom_Elemente] e, " + "\n" +
                            " [Netzlogik > T_Strom_LtgDef] l " + "\n" +
                            "WHERE \n" +
                            "e.ENum = ? " + "\n" +
                            "AND e.D1 = l.LBZ ");
                m_DBCmdStromLtgTyp.CommandText = sSQL;



                // Details of a master: for a line these are the elements it connects, which
                // LtgVerfolgen follows next.
                m_DBCmdDetails = new SQLiteCommand(m_DBSQLite.Verbindung);
                m_DBCmdDetails.Parameters.Clear();
                m_DBCmdDetails.Parameters.Add(new SQLiteParameter(DbType.Int32));
                m_DBCmdDetails.CommandText = string.Format(
                        "SELECT \n" +
                        " Detail \n" +
                        "FROM \n" +
                        " [Netzlogik > T_Strom_Relation] \n" +
                        "WHERE \n" +
                        " master = ? ");


                // Masters of a node, meaning the lines and symbols attached to it, with the block
                // name taken from T1.
                m_DBCmdMaster = new SQLiteCommand(m_DBSQLite.Verbindung);
                m_DBCmdMaster.Parameters.Clear();
                m_DBCmdMaster.Parameters.Add(new SQLiteParameter(DbType.Int32));
                m_DBCmdMaster.CommandText = string.Format(
                        "SELECT \n" +
                        " e.ENum as ENum, e.Typ as Typ, e.T1 as BlockName \n" +
                        "FROM \n" +
                        " [Netzlogik > T_Strom_Elemente] e, \n" +
                        " [Netzlogik > T_Strom_Relation] r \n" +
                        "WHERE \n" +
                        " r.detail = ? \n" +
                        "AND r.master=e.enum ");


            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }


        // GibPara
        bool GibPara(string ParaNameEin, out string ParaWertAus)
        {
            // Looks up Wert for m_Gewerk and ParaNameEin in T_Parameter, comparing Gewerk
            // case-insensitively by upper-casing both sides; a missing row or an exception returns
            // false with AusStatus set and leaves ParaWertAus empty.
            string sSQL;

            ParaWertAus = "";
            sSQL = "SELECT \n" +
                     " Wert \n" +
                     "FROM \n" +
                     " [Netzlogik > T_Parameter] \n" +
                "WHERE \n" +
                " upper(Gewerk) = ? \n" +
                " AND Name = ?";

            try
            {
                using (SQLiteCommand DBCmd = new SQLiteCommand(m_DBSQLite.Verbindung))
                {
                    DBCmd.CommandText = sSQL;
                    DBCmd.Parameters.Add(new SQLiteParameter(DbType.String));
                    DBCmd.Parameters.Add(new SQLiteParameter(DbType.String));
                    DBCmd.Parameters[0].Value = m_Gewerk.ToUpper();
                    DBCmd.Parameters[1].Value = ParaNameEin;
                    using (SQLiteDataReader DBRdr = DBCmd.ExecuteReader())
                    {
                        if (DBRdr.Read())
                        {
                            ParaWertAus = DBRdr["Wert"].ToString();
                        }
                        else
                        {
                            AusStatus = string.Format("Gewerk: {0}, Name: {1} nicht in [Netzlogik > T_Parameter] gefunden!", m_Gewerk, ParaNameEin);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message;
                return false;
            }

            return true;
        }


        // EbTAbbruch
        bool EbtAbbruch(string BlockNameEin)
        {
            // Any block name loaded in Verfolgen counts as a stop symbol; the stored line type is
            // not checked.
            if (m_EbtAbbruchMap.ContainsKey(BlockNameEin)) return true;
            return false;
        }


        // LtgVerfolgen
        bool LtgVerfolgen(int LtgENumEin, int PGStartENumEin, double LenStartEin)
        {
            // Handles one line reached from node PGStartENumEin with running sum LenStartEin. It
            // either takes the line whole and recurses into its nodes, or, when the line would
            // overshoot EinWert, hands the remaining amount to LtgEndStueckBerechnen. Returns
            // false only on timeout or database errors; skipped lines return true.
            bool bKZ;
            string sTyp, sQuerschnitt, sZustand;
            double dLen, dW, dX;
            string sWidX;
            SQLiteDataReader DBRdr = null;
            List<int> DetailFeld = new List<int>();

            // A line taken whole earlier is not processed again. Lines that ended in a cut piece
            // are never in m_ENumErgMap, so reaching one from another node computes a further end
            // piece from that side.
            if (m_ENumErgMap.ContainsKey(LtgENumEin) == true)
            {
                return true;
            }

            bKZ = true;
            dW = dX = 0;


            // ist der TimeOut abgelaufen

            if (EinTimeOut > 0)
            {
                // Integer division gives whole seconds: with EinTimeOut 5, 5999 ms gives 5 and the
                // trace continues, while 6000 ms gives 6 and it stops.
                if (m_StoppUhr.ElapsedMilliseconds / 1000 > EinTimeOut)
                {
                    AusStatus = string.Format("Zeitschranke von {0} Sekunden überschritten", EinTimeOut);
                    return false;
                }
            }


            // Typ + ggf Widerstand ermitteln

            try
            {
                m_DBCmdStromLtgTyp.Parameters[0].Value = LtgENumEin;
                DBRdr = m_DBCmdStromLtgTyp.ExecuteReader();
                if (DBRdr.Read())
                {
                    sTyp = DBRdr["Typ"].ToString();
                    sQuerschnitt = DBRdr["Querschnitt"].ToString();
                    // Len comes from D3 and is read in both modes, because the reactance sum is
                    // derived from it.
                    dLen = Convert.ToDouble(DBRdr["Len"]);
                    sZustand = DBRdr["Zustand"].ToString();
                    if (EinWertTyp == WertTyp.Widerstand)
                    {
                        sWidX = DBRdr["Widerstand_X"].ToString().Trim();
                        if (string.IsNullOrEmpty(sWidX))
                        {
                            // A line definition without a reactance value falls back to 0.15.
                            dX = 0.15;
                        }
                        else
                        {
                            dX = Convert.ToDouble(sWidX);
                        }
                    }

                    DBRdr.Close();
                }
                else
                {
                    DBRdr.Close();
                    AusStatus = string.Format("ENum {0}: kann Leitungsinfo nicht bestimmen!", LtgENumEin);
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (DBRdr != null && !DBRdr.IsClosed) DBRdr.Close();
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }


            // nur in Betrieb betrachten

            if (sZustand != "in Betrieb") return true;


            // Trafoleitungen

            if (sQuerschnitt == "Trafoleitung")
            {
                // Lines not "in Betrieb" were already dropped above; a Querschnitt of exactly
                // "Trafoleitung" also ends this branch at any depth.
                return true;
            }


            // An exact "Sammelschiene" is skipped at the first step; deeper in the trace it is
            // passed through with length 0, so it costs nothing against EinWert.
            if (sQuerschnitt == "Sammelschiene")
            {
                // Sammelschiene am Anfang übernommen weil diese direkt von der StS weggeht  
                // wenn Aderlänge etc. nicht gegeben wird Abbruch
                if (LenStartEin == 0) return true;
                // setze Länge für Rechnung auf 0
                dLen = 0;
            }

            // Sowohl die Trafoleitungen als auch die Sammelschienen werden erst am Anfang übersprungen
            // die Gehweiterverfolgung und eigentliche Berechnung müssen jedoch wegen der Ausmissung EbT / ComTor
            // stattfinden. Im DWF würden diese evt nicht angezeigt
            if (LenStartEin == 0 && Regex.IsMatch(sQuerschnitt, @"^Sammelschiene|^Trafoleitung", RegexOptions.IgnoreCase)) return true;



            // gemeinsame LtgInfo bereitstellen

            LtgInfo stLtgInfo = new LtgInfo();
            stLtgInfo.Len = dLen;
            stLtgInfo.Widerstand_X = dX;
            // Only the first visit records the line's values.
            if (m_LtgInfoMap.ContainsKey(LtgENumEin) == false) m_LtgInfoMap[LtgENumEin] = stLtgInfo;


            // Querschnitt mit Widerstand/X versehen. Im Query wird jeweils der geringstmögliche Widerstand ermittelt weil
            // bei Kunden verschiedene Kabeltypen mit selben Querschnitt verwendet werden.
            // Als Beispiel haben wir eine Leitung die nicht eindeutig als Kupfer / Alu gemappt werden kann und
            // normalerweise als Kupferkabel deklariert wird obwohl es auch als Alu ausgeführt sein kann. Im Query suchen wir das mit
            // dem geringsten Widerstand. In dem Beispiel steht auch nichts im Widerstand/X!
            // Der Default für X ist im m_LtgInfoMap bisher 0.15.
            //////////////////////////////////////////////////////////////////////////////////////////////////////

            // Quellwiderstand
            if (EinWertTyp == WertTyp.Widerstand)
            {
                // Length is in metres and X is applied per 1000 of them: 250 m at X 0.08 gives
                // 0.25 × 0.08 = 0.02 ohm.
                dW = (dLen / 1000.0) * dX;
            }
            //////////////////////////////////////////////////////////////////////////////////////////////////////



            // Weitersuche bereitstellen
            if (EinWertTyp == WertTyp.Entfernung && (LenStartEin + dLen) <= EinWert ||
                EinWertTyp == WertTyp.Widerstand && (LenStartEin + dW) <= EinWert)
            {
                // && binds tighter than ||, so each mode compares only its own sum, and equality
                // still counts as inside the budget. With EinWert 100 m, a start of 70 and a
                // length of 30, the line is taken; with a length of 31 it becomes an end piece.
                if (m_ENumErgMap.ContainsKey(LtgENumEin) == false)
                    m_ENumErgMap[LtgENumEin] = bKZ;

                // Folgende Elemente ermitteln

                try
                {
                    // All detail ENums are read into DetailFeld and the reader is closed before
                    // recursing, because the recursion re-executes this same command object.
                    m_DBCmdDetails.Parameters[0].Value = LtgENumEin;
                    DBRdr = m_DBCmdDetails.ExecuteReader();
                    while (DBRdr.Read())
                    {
                        int iDetail = Convert.ToInt32(DBRdr[0]);
                        DetailFeld.Add(iDetail);
                    }
                    DBRdr.Close();
                }
                catch (Exception ex)
                {
                    AusStatus = ex.Message + "\n" + ex.StackTrace;
                    return false;
                }



                foreach (var iDetail in DetailFeld)
                {
                    if (EinWertTyp == WertTyp.Entfernung)
                    {
                        // Distance mode passes the summed length on; resistance mode passes the
                        // summed reactance, so LenStartEin carries ohms in that mode.
                        if (PGVerfolgen(iDetail, (LenStartEin + dLen)) == false) return false;
                    }
                    else
                    {
                        if (PGVerfolgen(iDetail, (LenStartEin + dW)) == false) return false;
                    }
                }
            }

            // im aktuellen Stück hängt die Tote Ltg
            // dann können wir hier weitere Stückchen,wie Zuführung berechnen!
            else
            {
                // The remaining budget is converted to a length along this line. In resistance
                // mode, 0.05 − 0.03 = 0.02 ohm at X 0.08 gives 0.02 / 0.08 × 1000 = 250 m.
                m_ENumErgMap.Remove(LtgENumEin);
                double dLastLen = EinWert - LenStartEin;
                if (EinWertTyp == WertTyp.Widerstand)
                {
                    dLastLen = (EinWert - LenStartEin) / dX * 1000;
                }
                // The start node tells LtgEndStueckBerechnen which end of the line to measure
                // from.
                LtgEndStueckBerechnen(LtgENumEin, PGStartENumEin, dLastLen);
            }

            return true;
        }


        // PGVerfolgen
        bool PGVerfolgen(int PGENumEin, double LenStartEin)
        {
            // Visits one node: it marks the node and loads every element attached to it. It stops
            // there when a stop symbol is attached and switch positions are respected; otherwise
            // it traces each attached line with the same running sum. A node is marked on first
            // arrival whatever the sum, so a later path reaching it with a smaller sum does not
            // revisit it.
            bool bKZ;
            List<int> LtgFeld = new List<int>();
            List<ElementInfo> MasterFeld = new List<ElementInfo>();


            // bereits berechnet

            if (m_ENumPGMap.ContainsKey(PGENumEin) == true)
                return true;

            // lt. main hängt die Ltg im PG
            m_ENumPGMap[PGENumEin] = true;

            // die Elemente holen, die am PG hängen

            try
            {
                // The node was marked just above, before any line is followed, so lines that lead
                // back here end at the visited check instead of recursing endlessly.
                m_DBCmdMaster.Parameters[0].Value = PGENumEin;
                SQLiteDataReader DBRdr = m_DBCmdMaster.ExecuteReader();
                while (DBRdr.Read())
                {
                    ElementInfo stElement = new ElementInfo();
                    stElement.ENum = Convert.ToInt32(DBRdr["ENum"]);
                    stElement.Typ = DBRdr["Typ"].ToString();

                    if (stElement.Typ == "SY")
                    {
                        stElement.BlockName = DBRdr["BlockName"].ToString();
                    }

                    MasterFeld.Add(stElement);
                }
                // Closed before any LtgVerfolgen call, since deeper PGVerfolgen calls re-execute
                // m_DBCmdMaster.
                DBRdr.Close();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }


            // die Leitungen (IsTrafo oder hinter EbT) und Symbole  sammeln

            foreach (var stElement in MasterFeld)
            {
                // A stop symbol returns from the whole node before any of its lines is traced,
                // including lines collected earlier in this loop; other symbols and ignored stop
                // symbols are skipped.
                if (stElement.Typ == "SY")
                {
                    bKZ = true;

                    // Abbruchsymbol: Schalterstellung beachten
                    if (EbtAbbruch(stElement.BlockName))
                    {
                        if (EinSchalterStellungIgnorieren)
                        {
                            bKZ = true;
                        }
                        else
                        {
                            bKZ = false;
                        }
                    }
                    // bKZ = weiter
                    if (bKZ == true) // ignorieren
                    {
                        continue;
                    }
                    else // Abbruch
                    {
                        return true;
                    }
                }
                else if (stElement.Typ == "LT")
                {
                    LtgFeld.Add(stElement.ENum);
                }
            }


            // Leitungen verfolgen

            foreach (var iDetail in LtgFeld)
            {
                // Lines are traced depth-first in database order, and the first failure aborts the
                // entire trace.
                if (LtgVerfolgen(iDetail, PGENumEin, LenStartEin) == false) return false;
            }

            return true;
        }

        // SDFSchreiben
        bool SDFSchreiben()
        {
            // Creates a fresh result SDF. When lines were taken whole, it bulk-copies those
            // Polylinie features from EinSDFLesen using their ENum as filter, then sets Thema to
            // "Leitung" and replaces TooltipDyn with the station and measurement text.
            string sPath;
            string sFilter;
            string sFilter2;
            string sConn;
            StringBuilder sBuild = new StringBuilder();

            try
            {
                // Deleting first lets SDFErzeugen create the file anew; if the file cannot be
                // deleted, the run ends here.
                if (File.Exists(EinSDFErgebnis))
                {
                    File.Delete(EinSDFErgebnis);
                }
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann {0} nicht löschen!\n\n{1}", EinSDFErgebnis, ex.Message);
                return false;
            }


            try
            {
                IConnectionManager fcm = FeatureAccessManager.GetConnectionManager();

                SYVELIO.FdoDienste.FdoDienste FdoDienste1 = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);

                bool bKZ = FdoDienste1.SDFErzeugen(EinSDFErgebnis);
                if (bKZ == false)
                {
                    AusStatus = FdoDienste1.AusStatus;
                    return false;
                }


                // The creating connection is closed before BulkCopy opens its own connections to
                // the same file.
                FdoDienste1.VerbindungSchliessen();

                // Features vorhanden
                if (m_ENumErgMap.Count > 0)
                {
                    // With no fully taken lines the result stays an empty SDF; end pieces may
                    // still be added afterwards.
                    BulkCopy bulkCopy = new BulkCopy();
                    // default ist 1500 - kann zwischen 500 und 5000 schwanken wir versuchens mal mit 10000
                    bulkCopy.TransactionSize = 10000;
                    bulkCopy.Options = BulkCopyOptions.Overwrite;


                    IConnection srcConn = fcm.CreateConnection(FdoDienste1.GibProviderName());
                    IConnection tgtConn = fcm.CreateConnection(FdoDienste1.GibProviderName());

                    // The source is opened read-only and the target writable; both use the same
                    // provider and schema name, and the mapping copies class Polylinie onto
                    // itself.
                    sConn = string.Format("File={0};ReadOnly=TRUE", EinSDFLesen);
                    srcConn.ConnectionString = sConn;
                    srcConn.Open();

                    sConn = string.Format("File={0};ReadOnly=FALSE", EinSDFErgebnis);
                    tgtConn.ConnectionString = sConn;
                    tgtConn.Open();

                    var tgtConnCapabilities = tgtConn.ConnectionCapabilities;
                    tgtConnCapabilities.SupportsTransactions();

                    bulkCopy.SourceConnection = srcConn;
                    bulkCopy.TargetConnection = tgtConn;

                    MappingSchemaCollection mappingSchemaCollection = bulkCopy.MappingSchemas;
                    MappingSchema mappingSchema = new MappingSchema();
                    mappingSchema.SourceSchemaName = FdoDienste1.GibSchemaName();
                    mappingSchema.TargetSchemaName = FdoDienste1.GibSchemaName();

                    mappingSchemaCollection.Add(mappingSchema);

                    sBuild.Clear();
                    // Each key is quoted, giving a filter such as ENum in ( '12', '47' ), the same
                    // quoted form LtgEndStueckBerechnen uses for ENum.
                    foreach (KeyValuePair<int, bool> Zeile in m_ENumErgMap)
                    {
                        if (sBuild.Length > 0)
                        {
                            sBuild.Append(", ");
                        }
                        sBuild.Append("'" + Zeile.Key.ToString() + "'");
                    }
                    sFilter = string.Format("ENum in ( {0} )", sBuild.ToString());




                    MappingClassCollection mappingClassCollection = mappingSchema.MappingClasses;
                    MappingClass mappingClass;

                    mappingClass = new MappingClass();
                    mappingClass.SourceClassName = "Polylinie";
                    mappingClass.TargetClassName = "Polylinie";
                    mappingClass.Filter = Filter.Parse(sFilter);
                    mappingClassCollection.Add(mappingClass);
                    bulkCopy.Execute();

                    // Property Thema aktualisieren

                    sPath = "Leitung";
                    // Thema is set on exactly the copied features; the tooltip update then selects
                    // them by that Thema, which is why it runs second.
                    SDFPropertyAktualisieren(tgtConn, "Thema", sFilter, sPath);

                    // Tooltip vervollständigen

                    sFilter2 = string.Format("Thema = '{0}'", sPath);

                    // Stationsnummer kommt rein
                    sPath = string.Format("\\n\\nStörstellensuche\\nStation: {0}\\nAnschluss: {1}\\n",
                                           EinStationsNummer, EinAnschlussNummer);
                    // The doubled backslashes put a literal backslash-n into the text instead of a
                    // line break; the number format follows the mode, with three decimals for ohms
                    // and one for metres.
                    if (EinWertTyp == WertTyp.Widerstand)
                    {
                        sPath += string.Format("X-Wert gemessen: {0:0.000} Ohm", EinWert);
                    }
                    else
                    {
                        sPath += string.Format("Entfernung gemessen: {0:0.0} m", EinWert);
                    }

                    SDFPropertyAktualisieren(tgtConn, "TooltipDyn", sFilter2, sPath);


                    mappingClassCollection.Clear();
                    tgtConnCapabilities.SupportsTransactions();
                    srcConn.Close();
                    tgtConn.Close();
                }
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }

        // EinbettRechteckErmitteln
        bool EinbettRechteckErmitteln()
        {
            // Reads every Polylinie feature back from the result SDF and feeds the lower-left and
            // upper-right corners of each envelope into a fresh AusFenster; with no features the
            // window stays as newly constructed.
            string sConn;

            try
            {
                IConnectionManager fcm = FeatureAccessManager.GetConnectionManager();
                SYVELIO.FdoDienste.FdoDienste FdoDienste1 = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);

                // Einbettrechteck holen
                AusFenster = new SYVELIO.PunktMinMax();
                SYVELIO.Komplex oPunkt;
                sConn = string.Format("File={0};ReadOnly=TRUE", EinSDFErgebnis);
                IConnection conn = fcm.CreateConnection(FdoDienste1.GibProviderName());
                conn.ConnectionString = sConn;
                conn.Open();

                FgfGeometryFactory gf = new FgfGeometryFactory();

                // die neu erzeugten Linien lesen
                ISelect selCmd = (ISelect)conn.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                string sClass = string.Format("{0}:{1}", FdoDienste1.GibSchemaName(), "Polylinie");
                selCmd.SetFeatureClassName(sClass);

                IFeatureReader rdr = selCmd.Execute();
                if (rdr != null)
                {
                    while (rdr.ReadNext())
                    {
                        // Geometry is stored as FGF bytes in property Geometrie and decoded by the
                        // FDO geometry factory.
                        byte[] Geometry = rdr.GetGeometry("Geometrie");
                        IGeometry poly = gf.CreateGeometryFromFgf(Geometry);

                        oPunkt = new SYVELIO.Komplex(poly.Envelope.MinX, poly.Envelope.MinY);
                        AusFenster.NeuerPunkt(oPunkt);
                        oPunkt = new SYVELIO.Komplex(poly.Envelope.MaxX, poly.Envelope.MaxY);
                        AusFenster.NeuerPunkt(oPunkt);

                    }
                }

                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }

        // SDFPropertyAktualisieren
        int SDFPropertyAktualisieren(IConnection FdoVerb, string PropName, string Filter, string WertNeu)
        {

            // Updates one string property on all Polylinie features matching the FDO filter and
            // returns the number changed; on an exception it sets AusStatus and returns 0 instead
            // of throwing.
            PropertyValue prop = new PropertyValue();
            SYVELIO.FdoDienste.FdoDienste FdoDienste2 = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);

            try
            {
                IUpdate updCmd = (IUpdate)FdoVerb.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Update);
                updCmd.SetFeatureClassName(FdoDienste2.GibSchemaName() + ":Polylinie");
                updCmd.SetFilter(Filter);
                PropertyValueCollection propCol;
                propCol = updCmd.PropertyValues;
                DataValue val = new DataValue(WertNeu);
                prop.SetName(PropName);
                prop.Value = val;
                propCol.Add(prop);
                return updCmd.Execute();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return 0;
            }
        }

        // LtgEndStueckBerechnen
        bool LtgEndStueckBerechnen(int LtgENumEin, int PGStartENumEin, double dLenEin)
        {
            // Cuts the line at dLenEin, measured from node PGStartENumEin, and queues two
            // features: the part up to the cut as a Leitung, and the cut point as an Endpunkt
            // whose ENum has ".1" appended. Lines whose geometry has fewer than two points are
            // skipped without error and not counted.
            string sSQL;
            string sConn;
            SYVELIO.Komplex oPunkt, oPunktAlt;
            SYVELIO.Komplex oPunktM;
            List<SYVELIO.Komplex> LtgPFeld = new List<SYVELIO.Komplex>();
            FdoInfo LtgFdoInfo = new FdoInfo();
            FdoInfo PktFdoInfo = new FdoInfo();
            bool bKZ = false;

            LtgFdoInfo.cvFdoProp.ENum = LtgENumEin.ToString();
            LtgFdoInfo.cvFdoProp.Thema = "Leitung";
            PktFdoInfo.cvFdoProp.ENum = LtgENumEin.ToString() + ".1";
            PktFdoInfo.cvFdoProp.Thema = "Endpunkt";



            // Reihfolge der Stücke anpassen

            sSQL = string.Format(
                "SELECT Detail " + "\n" +
                "FROM [Netzlogik > T_Strom_Relation] " + "\n" +
                "WHERE Master = {0} " + "\n" +
                "ORDER BY LfdNr",
                LtgENumEin
                );

            // The first detail by LfdNr is taken as the start of the stored geometry; if it is not
            // the node the trace came from, the points are reversed so measuring starts at that
            // node.
            if (m_DBSQLite.SQLAbfrage(sSQL) == false)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            if (m_DBSQLite.Reader.Read())
            {
                if (Convert.ToInt32(m_DBSQLite.Reader["Detail"]) != PGStartENumEin)
                {
                    bKZ = true;
                }

                m_DBSQLite.Reader.Close();
            }


            // Linie holen
            try
            {
                IConnectionManager fcm = FeatureAccessManager.GetConnectionManager();
                SYVELIO.FdoDienste.FdoDienste FdoDienste1 = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);

                // The source SDF, not the result, supplies the full geometry and the original
                // tooltip.
                IConnection conn = fcm.CreateConnection(FdoDienste1.GibProviderName());
                sConn = string.Format("File={0};ReadOnly=TRUE", EinSDFLesen);
                conn.ConnectionString = sConn;
                conn.Open();

                FgfGeometryFactory gf = new FgfGeometryFactory();

                ISelect selCmd = (ISelect)conn.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Select);
                string sClass = string.Format("{0}:{1}", FdoDienste1.GibSchemaName(), "Polylinie");
                selCmd.SetFeatureClassName(sClass);
                string sFilter = string.Format("ENum = '{0}'", LtgENumEin);
                selCmd.SetFilter(sFilter);

                IFeatureReader rdr = selCmd.Execute();
                if (rdr != null)
                {
                    if (rdr.ReadNext())
                    {
                        LtgFdoInfo.cvFdoProp.Tooltip = rdr.GetString("Tooltip");
                        byte[] Geometry = rdr.GetGeometry("Geometrie");
                        IGeometry poly = gf.CreateGeometryFromFgf(Geometry);
                        ILineString line = (ILineString)poly;

                        foreach (IDirectPosition pos in line.Positions)
                        {

                            oPunkt = new SYVELIO.Komplex(pos.X, pos.Y);
                            LtgPFeld.Add(oPunkt);
                        }
                    }
                }

                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            if (LtgPFeld.Count < 2) return true;

            if (bKZ)
            {
                LtgPFeld.Reverse();
            }

            // Stücke

            double dLen, dKLen;
            dLen = 0;
            oPunktAlt = new SYVELIO.Komplex();
            // Walks the segments, summing their lengths, and cuts the first segment whose end
            // reaches dLenEin. Example: for points (0,0), (30,0), (30,40) with dLenEin 50, the
            // first segment adds 30 and the second would reach 70, so KleinPunkt is called with 20
            // as the distance along it and the loop stops.
            for (int i = 0; i < LtgPFeld.Count; i++)
            {

                oPunkt = LtgPFeld[i];
                if (i == 0)
                {
                    LtgFdoInfo.PFeld.Add(new SYVELIO.Punkt(oPunkt.X, oPunkt.Y));
                }
                else
                {
                    dKLen = SYVELIO.Komplex.Abs(oPunkt - oPunktAlt);
                    // Stückchen gefunden
                    if ((dLen + dKLen) >= dLenEin)
                    {
                        oPunktM = SYVELIO.Geometrie.KleinPunkt(
                               oPunktAlt, oPunkt, dLenEin - dLen, 0);
                        LtgFdoInfo.PFeld.Add(new SYVELIO.Punkt(oPunktM.X, oPunktM.Y));
                        PktFdoInfo.PFeld.Add(new SYVELIO.Punkt(oPunktM.X, oPunktM.Y));
                        break;
                    }
                    else
                    {
                        dLen += dKLen;
                        LtgFdoInfo.PFeld.Add(new SYVELIO.Punkt(oPunkt.X, oPunkt.Y));
                    }
                }
                oPunktAlt = oPunkt;
            }
            // If the geometry is shorter than dLenEin, no cut occurs: the line is kept whole and
            // the end point is its last vertex.
            if (PktFdoInfo.PFeld.Count == 0)
            {
                PktFdoInfo.PFeld.Add(new SYVELIO.Punkt(oPunktAlt.X, oPunktAlt.Y));
            }

            // InfoText nachziehen

            string sBem = string.Format("\\n\\nStörstellensuche\\nStation: {0}\\nAnschluss: {1}\\n",
                                EinStationsNummer, EinAnschlussNummer);
            // The line keeps its original tooltip with the measurement appended; the end point
            // gets its own text without the leading blank lines.
            if (EinWertTyp == WertTyp.Widerstand)
            {
                LtgFdoInfo.cvFdoProp.Tooltip = LtgFdoInfo.cvFdoProp.Tooltip +
                                               sBem + string.Format("X-Wert gemessen: {0:0.000} Ohm", EinWert);

                PktFdoInfo.cvFdoProp.Tooltip =
                    string.Format("Störstellensuche\\nStation: {0}\\nAnschluss: {1}\\nX-Wert gemessen: {2:0.000} Ohm",
                                  EinStationsNummer, EinAnschlussNummer, EinWert);
            }
            else
            {
                LtgFdoInfo.cvFdoProp.Tooltip +=
                        string.Format("{0}Entfernung gemessen: {1:0.0} m", sBem, EinWert);

                PktFdoInfo.cvFdoProp.Tooltip =
                       string.Format("Störstellensuche\\nStation: {0}\\nAnschluss: {1}\\nEntfernung gemessen: {2:0.0} m",
                                     EinStationsNummer, EinAnschlussNummer, EinWert);
            }

            m_EndLtgFeld.Add(LtgFdoInfo);
            m_EndPktFeld.Add(PktFdoInfo);
            AusAnzahlEndpunkte += 1;

            return true;
        }


        // LtgEndStueckeschreiben
        bool LtgEndStueckeSchreiben()
        {
            // Appends the queued pieces to the existing result SDF: each shortened line as a
            // Polylinie, then each end point as a text feature in class Symbol placed at the first
            // point of its PFeld. Any write failure stops the method with the provider's status.
            SYVELIO.FdoDienste.FdoDienste FdoDienste1 = new SYVELIO.FdoDienste.FdoDienste(m_FdoProvider);

            // öffnen der SDF-Suchergebnis
            if (FdoDienste1.VerbindungHerstellen(EinSDFErgebnis, false) == false)
            {
                AusStatus = FdoDienste1.AusStatus;
                return false;
            }

            foreach (FdoInfo Fdo in m_EndLtgFeld)
            {

                if (FdoDienste1.SchreibePolylinie("Polylinie", Fdo.PFeld, Fdo.cvFdoProp) == false)
                {
                    AusStatus = FdoDienste1.AusStatus;
                    return false;
                }
            }

            // die Endpunkte kommen damit im Matrixfenster angezeigt werden in extra Thema

            foreach (FdoInfo Fdo in m_EndPktFeld)
            {

                // Every end-point entry holds exactly one point, added in LtgEndStueckBerechnen.
                SYVELIO.Punkt oPointM = Fdo.PFeld[0] as SYVELIO.Punkt;

                if (FdoDienste1.SchreibeText("Symbol", oPointM, Fdo.cvFdoProp) == false)
                {
                    AusStatus = FdoDienste1.AusStatus;
                    return false;
                }
            }

            FdoDienste1.VerbindungSchliessen();
            return true;
        }


        // Schließen erforderliche Ressourcen
        void Schliessen()
        {
            // Disposes the SQLite wrapper and swallows any exception, so calling it from both
            // Dispose and the finalizer does not throw.
            try
            {
                if (m_DBSQLite != null) m_DBSQLite.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region "implement Interfaces"
        public void Dispose()
        {
            Schliessen();
        }
        ~Berechnung()
        {
            // The finalizer runs the same cleanup as Dispose.
            Dispose();
        }
        #endregion
    }
}
