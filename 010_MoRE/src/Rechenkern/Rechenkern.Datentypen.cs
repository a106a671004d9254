/*
 * Holds the nested record types of the calculation core and the routines that move loads along the
 * runoff tree between areas. One of the two InitSplitFaktoren overloads fills m_SplitFaktoren with
 * split factors, either averaged over a balance period or for a single year; this must happen
 * before GibFrachtZuEinzugsgebiet or AbflussBaumSummieren read them. AbflussBaumSummieren reads
 * one source variable per area from the database and adds each upstream area's value to its
 * downstream neighbour, weighted by split mode. It then writes the sums of the selected areas
 * together with protocol entries. GibFrachtZuEinzugsgebiet computes an area's load from the
 * in-memory edge map and load values, and missing split factors in either routine are counted in
 * m_nFehler. DBVerbinden reuses or rebuilds the connection, and Dispose closes connections, the
 * result stream and the temporary file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Npgsql;
using log4net;
using log4net.Core;
using log4net.Appender;

namespace MoRE.Rechenkern
{
    public partial class Rechenkern : IDisposable
    {
        #region interne Datentypen

        // sonstige interne Datentypen:

        /// <summary>
        /// Wird zur Zwischenspeicherung der rechenkern_eingangsdaten um die Plus- und Minus Varianten zu verwalten
        /// </summary>
        public class EingangsDatum
        {
            public string Variablenname;
            public double Variablenwert;
            public bool IstVariante;
        }

        /// <summary>
        /// Info zum Bilanzzeitraum
        /// </summary>
        public class Bilanzzeitraum
        {
            public string Name = "";
            /// <summary>
            /// JahrVon and JahrBis are both inclusive, because InitSplitFaktoren puts them into a
            /// SQL BETWEEN. A period from 2000 to 2002 therefore averages the values of 2000, 2001
            /// and 2002.
            /// </summary>
            public int JahrVon;
            public int JahrBis;
        }

        /// <summary>
        /// Info zur Basis für Aggregation über Bilanzzeitraum
        /// </summary>
        public class BilanzzeitraumDatum
        {
            public string Name;
            public int FlaechenId;
            public string Variablenname;
            public double Variablenwert;
            public int AnzahlWerte;
        }

        /// <summary>
        /// Info eines Abflussbaumes
        /// </summary>
        public class AbflussBaum
        {
            /// <summary>
            /// ID der Fläche, von der das Wasser abfließt
            /// </summary>
            public int IdVon;

            /// <summary>
            /// ID des benachbarten oder übernächsten Flächenstücks, wo das Wasser als Input hinfließt
            /// </summary>
            public int IdNach;

            /// <summary>
            /// 0=keine Splitberechnung, 1=normale Splitberechnung über t_eingangsdaten_flaeche_zeit, 2=revers Splitberechnung über t_eingangsdaten_flaeche_zeit
            /// </summary>
            public int Splitmodus;

            /// <summary>
            /// Combines all three fields, so edges that differ in origin, target or split mode
            /// usually get different hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                // unchecked lets the multiply-add chain wrap on overflow instead of throwing. For
                // example, IdVon=1, IdNach=2 and Splitmodus=0 give ((527+1)*31+2)*31+0 = 507470.
                return unchecked(((17 * 31 + IdVon.GetHashCode()) * 31 + IdNach.GetHashCode()) * 31 + Splitmodus.GetHashCode());
            }
        }

        /// <summary>
        /// Info zu den Splitfaktoren je Fläche
        /// </summary>
        public class SplitFaktorInfo
        {
            public int FlaechenId;
            /// <summary>
            /// Holds either the mean of the non-zero values over a balance period or the value of
            /// one year, depending on which InitSplitFaktoren overload filled it. Mode 1 edges pass
            /// 1 minus this value downstream, mode 2 edges the value itself.
            /// </summary>
            public double SplitFaktor;
            /// <summary>
            /// Number of non-zero yearly values behind the mean, or always 1 when the factor was
            /// read for a single year.
            /// </summary>
            public int AnzahlWerte;
        }

        /// <summary>
        /// Quell- und Ergebnisvariable für die Aufsummierung über den Abflussbaum
        /// </summary>
        public class AbflussbaumVariablenInfo
        {
            /// <summary>
            /// Bound as the id_var parameter of the query that reads each area's start value in
            /// AbflussBaumSummieren.
            /// </summary>
            public int id_var_quelle;
            public int IdErgebnisvariable;
            /// <summary>
            /// Copied into each protocol entry written for a summed area.
            /// </summary>
            public string Ergebnisvariablenname;
        }

        public class VariablenMetadatum
        {
            public string Beschreibung;
            public string Kategorie;
            public string Einheit;
            public int VariablenId;
            public bool ErgebnisSchreiben;
        }

        /// <summary>
        /// Info zur Punktquelle
        /// </summary>
        public class PunktQuelle
        {
            public int FlaechenId;
            public int PunktquellenId;
            public PunktquellenTyp Typ;
            public string Gueltigkeit;
        }

        public class ObjektInfo
        {
            public int id;
            public PunktquellenTyp Typ;
        }

        /// <summary>
        /// Info zu den Varianten
        /// </summary>
        public class Variante
        {
            public string Wirkungsname;
            public string Variablenname;
            public int VariablenId;
            public int Variablenart;
            public int Nummer;
            public string Beschreibung;
        }

        /// <summary>
        /// Info zu den Ergebnisdaten pro Fläche x Jahr x Stoff
        /// </summary>
        public class ErgebnisDatum
        {
            public int FlaechenId;
            public int Jahr;
            public string Variablenname;
            public double Variablenwert;
        }

        /// <summary>
        /// Info zum Oberlieger
        /// </summary>
        private class OberliegerInfo
        {
            public int IdOberlieger;
            public int Splitmodus;
        }

        #endregion interne Datentypen
        #region interne Eigenschaften

        /// <summary>
        /// Captured once, when the type is first initialised. Dispose sets the process-wide working
        /// directory back to this value.
        /// </summary>
        private static readonly string _arbeitsVerzeichnis = System.IO.Directory.GetCurrentDirectory();

        /// <summary>
        /// One logger for the Rechenkern type, shared by all instances. Debug messages are only
        /// written while m_logDebugEnabled is set.
        /// </summary>
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion interne Eigenschaften
        #region interne Methoden

        /// <summary>
        /// Returns the load of area ezg for the chosen aggregation function. It reads per-area
        /// values from m_FrachtBerechnungsWerte under the key "id|variable", and split factors from
        /// m_SplitFaktoren, which must already be loaded.
        /// </summary>
        private double GibFrachtZuEinzugsgebiet(Aufsummierungsfunktion funktion, long ezg, string variablenName)
        {
            // The default function value means no aggregation is requested, so the load is zero.
            if (funktion == default(Aufsummierungsfunktion))
            {
                return 0;
            }

            // For an area with no inflowing edge, only more_fne_tot returns the area's own load
            // (or 0 if none is stored). Every other function yields 0, because there is nothing
            // upstream.
            if ((from e in m_Abflussbaum where e.Value.IdNach == ezg select e).Any() == false)
            {
                if (funktion == Aufsummierungsfunktion.more_fne_tot)
                {
                    string key = $"{ezg}|{variablenName}";
                    if (m_FrachtBerechnungsWerte.ContainsKey(key))
                    {
                        return m_FrachtBerechnungsWerte[key];
                    }
                }
                return 0;
            }
            IEnumerable<KeyValuePair<int, AbflussBaum>> matchingItems = null;
            // For upstream-only mode, only the edges ending at ezg are used. Each one contributes
            // its source area's own load, without carrying loads from further upstream.
            if (funktion == Aufsummierungsfunktion.more_rl_upstr)
            {
                matchingItems = from e in m_Abflussbaum where e.Value.IdNach == ezg select e;  // nur Oberlieger vom Aktuellen einzugsgebiet...
            }
            else
            {
                // Otherwise, every edge whose key is at most the key of the last enumerated edge
                // into ezg is processed, in ascending key order. Loads carry through an
                // intermediate area only when the edge into it has a lower key than the edge
                // leaving it.
                matchingItems = from e1 in m_Abflussbaum
                                where
                                    e1.Key <= (from e2 in m_Abflussbaum where e2.Value.IdNach == ezg select e2)
                                    .Last()
                                    .Key
                                orderby
                                    e1.Key
                                select
                                    e1;
            }

            double ret = 0;
            // Running load per receiving area. When that area later appears as IdVon, it passes on
            // this accumulated load instead of only its own value.
            Dictionary<int, double> dictMFNs = new Dictionary<int, double>();  // für multi-referenced outlet objects

            foreach (var e in matchingItems)
            {
                double tsv_fl = 0;
                string key = $"{e.Value.IdVon}|{variablenName}";
                if (m_FrachtBerechnungsWerte.ContainsKey(key))
                {
                    tsv_fl = m_FrachtBerechnungsWerte[key];
                }

                int splitmode = e.Value.Splitmodus;
                double splitfactor = 1;
                // Modes 1 and 2 weight the flow by the source area's split factor f: mode 1 passes
                // 1 - f, mode 2 passes f. With f = 0.3, they pass 70 % and 30 % of the load
                // respectively.
                if (splitmode != 0)
                {
                    if (m_SplitFaktoren.ContainsKey(e.Value.IdVon))
                    {
                        splitfactor = m_SplitFaktoren[e.Value.IdVon].SplitFaktor;
                        if (splitmode == 1)  // normal split:
                        {
                            splitfactor = 1 - splitfactor;
                        }
                    }
                    else
                    {
                        // A missing factor is reported in the protocol status and counted in
                        // m_nFehler. The load then still passes in full, with factor 1.
                        if (m_Protokoll.Status.Length > 0) m_Protokoll.Status.Append("\n\n");
                        m_Protokoll.Status.Append(string.Format(EinDol.Ueb("UDV", "Splitfaktor {0} für Oberlieger {1} nicht gefunden!"), m_VarNameSplitFaktor, e.Value.IdVon));

                        m_nFehler += 1;
                    }
                }
                if (funktion == Aufsummierungsfunktion.more_rl_upstr)
                {
                    ret = ret + tsv_fl * splitfactor;
                }
                else
                {
                    double temp;
                    // An area already reached by earlier edges forwards its accumulated sum rather
                    // than its stored value.
                    if (dictMFNs.TryGetValue(e.Value.IdVon, out temp) == true)
                    {
                        tsv_fl = temp;
                    }

                    // On the first edge into an area, its sum is seeded with the incoming load,
                    // and the area's own load is added once, except for ezg itself under
                    // more_fne_upstr. Example: edges A→B then B→C with loads A=2, B=3, C=5 and no
                    // splits give B=5 and C=5+5=10 for more_fne_tot, but C=5 for more_fne_upstr.
                    if (!dictMFNs.ContainsKey(e.Value.IdNach))
                    {
                        dictMFNs.Add(e.Value.IdNach, tsv_fl * splitfactor);
                        if (
                                funktion == Aufsummierungsfunktion.more_fne_tot
                            ||
                                funktion == Aufsummierungsfunktion.more_fne_all
                            ||
                                (funktion == Aufsummierungsfunktion.more_fne_upstr && e.Value.IdNach != ezg))
                        {
                            double tsv_fl_nach = 0;
                            string key2 = $"{e.Value.IdNach}|{variablenName}";
                            if (m_FrachtBerechnungsWerte.ContainsKey(key2))
                            {
                                tsv_fl_nach = m_FrachtBerechnungsWerte[key2];
                            }
                            dictMFNs[e.Value.IdNach] = dictMFNs[e.Value.IdNach] + tsv_fl_nach;
                        }
                    }
                    else
                    {
                        // Later edges into the same area add only their weighted load, so the
                        // area's own load is never counted twice.
                        dictMFNs[e.Value.IdNach] = dictMFNs[e.Value.IdNach] + tsv_fl * splitfactor;
                    }
                }

            }

            if (funktion == Aufsummierungsfunktion.more_rl_upstr)
            {
                return ret;
            }

            // ezg is always present here: at least one edge ends at it, and the edge that set the
            // key bound is itself among the processed edges.
            return dictMFNs[(int)ezg];
        }

        /// <summary>
        /// Berechne den Abflussbaum/das Wasserhaushalt-bilanzierende "Netzwerk" für ein Teileinzugsgebiet
        /// </summary>
        /// <param name="BilanzZeitraumName">Name der Bilanzzeitraumgruppe oder "" für Einzelbilanzzeitraum</param>
        private bool AbflussBaumSummieren(string BilanzZeitraumName, AbflussbaumVariablenInfo VarInfo)
        {
            if (m_logDebugEnabled) m_logger.Debug("In AbflussBaumSummieren()");
            double splitfactor = 1;
            double dFrachtZwischenSumme;
            // Starts as each area's stored value and turns into that area's accumulated sum as
            // edges are applied.
            Dictionary<int, double> dLastSumme = new Dictionary<int, double>(); // aktuelle Summe je Fläche

            #region Berechnung

            // The command's connection is assigned only after this call, because DBVerbinden may
            // replace m_DB with a new connection.
            if (!DBVerbinden())
                return false;
            m_CmdErgAbflussBaum.Connection = m_DB.Verbindung;
            m_CmdErgAbflussBaum.Parameters["id_rechenlauf"].Value = m_RechenlaufId;
            m_CmdErgAbflussBaum.Parameters["id_var"].Value = VarInfo.id_var_quelle;

            try
            {
                using (var dbReader = m_CmdErgAbflussBaum.ExecuteReader())
                {
                    while (dbReader.Read())
                    {
                        int flaechen_id = Convert.ToInt32(dbReader["flaechen_id"]);
                        double var_wert = Convert.ToDouble(dbReader["var_wert"]);
                        // If an area id is read more than once, the later row overwrites the
                        // earlier value.
                        dLastSumme[flaechen_id] = var_wert; ;
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error ends the run with false, and the exception message is left in
                // AusStatus.
                AusStatus = ex.Message;
                return false;
            }

            // Without stored values there is nothing to sum or write, and this counts as success.
            if (dLastSumme.Count == 0)
                return true;

            List<int> idMitFehlenderSplitfaktor = new List<int>();
            // Edges are applied in list order, so an upstream sum reaches further downstream only
            // if the edge into an area comes before the edge leaving it. Edges whose source or
            // target has no stored value are skipped.
            foreach (AbflussBaum ab in m_AbflussBaumInfos)
            {
                if (dLastSumme.ContainsKey(ab.IdVon) && dLastSumme.ContainsKey(ab.IdNach))
                {
                    if (ab.Splitmodus != 0)
                    {
                        // Berechnungsfaktor entsprechend mit dem Splitmodus belegen
                        SplitFaktorInfo sf;
                        if (m_SplitFaktoren.TryGetValue(ab.IdVon, out sf))
                        {
                            splitfactor = sf.SplitFaktor;
                        }
                        else
                        {
                            // Splitfaktor fehlt
                            m_nFehler += 1;
                            idMitFehlenderSplitfaktor.Add(ab.IdVon);
                            // Without a factor, the area passes its full value, and its id is kept
                            // so that its own result is later flagged with an error.
                            splitfactor = 1;
                        }
                    }

                    switch (ab.Splitmodus)
                    {
                        case 0: // keine Splitberechnung, treuer Durchfluss
                            dFrachtZwischenSumme = dLastSumme[ab.IdNach] + dLastSumme[ab.IdVon];
                            break;

                        case 1: // (1-Faktor)
                            // Example: upstream 10, downstream 2 and factor 0.3 give 2 + 10 × 0.7
                            // = 9 in mode 1. In mode 2 the result would be 2 + 10 × 0.3 = 5.
                            dFrachtZwischenSumme = dLastSumme[ab.IdNach] + dLastSumme[ab.IdVon] * (1 - splitfactor);
                            break;

                        default: //=2
                            dFrachtZwischenSumme = dLastSumme[ab.IdNach] + dLastSumme[ab.IdVon] * splitfactor;
                            break;
                    }
                    // The downstream entry is replaced by its new sum, which later edges leaving
                    // that area then pass on.
                    dLastSumme.Remove(ab.IdNach);
                    dLastSumme[ab.IdNach] = dFrachtZwischenSumme;
                }
                else
                {
                    continue;
                }
            }

            foreach (var kvp in dLastSumme)
            {
                // Only areas listed in m_BzrEzgSel are written, even though all areas take part in
                // the summing.
                if (m_BzrEzgSel.Contains(kvp.Key))
                {
                    // Ergebnis nur schreiben, wenn gewünscht
                    m_Protokoll.FlaechenId = kvp.Key;
                    m_Protokoll.Bilanzzeitraum = BilanzZeitraumName;
                    m_Protokoll.ErgebnisVariable = VarInfo.Ergebnisvariablenname;
                    m_Protokoll.ErgebnisWert = kvp.Value;
                    // The error text is appended to the current status instead of replacing it.
                    if (idMitFehlenderSplitfaktor.Contains(kvp.Key))
                        m_Protokoll.Status.AppendFormat(EinDol.Ueb("UDV", "Fehler: kein Splitfaktor für Fläche {0} vorhanden!"), kvp.Key);
                    else
                    {
                        m_Protokoll.Status.Clear();
                        m_Protokoll.Status.Append("ok");
                    }
                    // Stops at the first failing result or protocol write and returns false.
                    if (!ErgebnisseSchreiben())
                    {
                        return false;
                    }
                    if (!ProtokollSchreiben())
                        return false;
                }
            }
            #endregion Berechnung

            return true;
        }
        /// <summary>
        /// Splitfaktoren einlesen, die je Fläche und Jahr als Ergebnisvariable gespeichert sind
        /// </summary>
        private bool InitSplitFaktoren(Bilanzzeitraum BzrInfo)
        {
            if (m_logDebugEnabled) m_logger.Debug("In InitSplitFaktoren(BilanzZeitraum BzrInfo)");
            // Cleared first, so factors from an earlier period or year never remain for areas that
            // have none now.
            m_SplitFaktoren.Clear();
            // On SQLite, the dotted schema.table names are wrapped in double quotes so that each
            // is read as a single identifier. Zero values are excluded, so mean and count cover
            // only non-zero years: 0.2, 0.4 and 0 give 0.3 from 2 values. An area with only zero
            // values gets no entry and is later treated as missing.
            string sql = $@"
SELECT 
  vfz.id_flaeche AS id_flaeche, 
  vg.name AS name, 
  AVG(vfz.wert) AS splitfaktor, 
  COUNT(*) AS nwerte 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_flaeche_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vfz, 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vg 
WHERE 
      vfz.id_var = vg.id 
  AND vg.name = '{m_VarNameSplitFaktor}' 
  AND vfz.wert <> 0 
  AND jahr BETWEEN {BzrInfo.JahrVon} AND {BzrInfo.JahrBis} 
GROUP BY 
  vfz.id_flaeche, 
  vg.name ";
            if (!m_DB.SQLAbfrage(sql))
                return false;
            while (m_DB.Reader.Read())
            {
                SplitFaktorInfo sf = new SplitFaktorInfo();
                sf.FlaechenId = Convert.ToInt32(m_DB.Reader["id_flaeche"]);
                sf.SplitFaktor = Convert.ToDouble(m_DB.Reader["splitfaktor"]);
                sf.AnzahlWerte = Convert.ToInt32(m_DB.Reader["nwerte"]);
                // GROUP BY yields one row per area, so each area gets exactly one entry.
                m_SplitFaktoren[sf.FlaechenId] = sf;
            }
            m_DB.Reader.Close();
            return true;
        }

        /// <summary>
        /// Splitfaktoren einlesen, die je Fläche und Jahr als Ergebnisvariable gespeichert sind
        /// </summary>
        /// <param name="JahrEin">Jahr, für das die Splitfaktoren gelesen werden</param>
        private bool InitSplitFaktoren(int JahrEin)
        {
            if (m_logDebugEnabled) m_logger.Debug("In InitSplitFaktoren(int JahrEin)");
            m_SplitFaktoren.Clear();
            // Unlike the period overload, this query keeps zero values. A factor of 0 then sends
            // the full load (mode 1) or nothing (mode 2) downstream instead of being reported as
            // missing. The count is fixed at 1.
            string sql = $@"
SELECT 
  vfz.id_flaeche AS id_flaeche, 
  vg.name AS name, 
  vfz.wert AS splitfaktor, 
  1 AS nwerte 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_variablen_flaeche_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vfz, 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vg 
WHERE 
      vfz.id_var = vg.id 
  AND vg.name = '{m_VarNameSplitFaktor}' 
  /* AND vfz.wert <> 0 -- auch Werte == 0 müssen beachtet werden, da sonst angelegte Splitdefinitionen falsch ausgewertet werden! */
  AND jahr = {JahrEin}";

            if (!m_DB.SQLAbfrage(sql))
                return false;
            while (m_DB.Reader.Read())
            {
                SplitFaktorInfo sf = new SplitFaktorInfo();
                sf.FlaechenId = Convert.ToInt32(m_DB.Reader["id_flaeche"]);
                sf.SplitFaktor = Convert.ToDouble(m_DB.Reader["splitfaktor"]);
                sf.AnzahlWerte = Convert.ToInt32(m_DB.Reader["nwerte"]);
                // If an area has several rows for the year, the last row read wins.
                m_SplitFaktoren[sf.FlaechenId] = sf;
            }
            m_DB.Reader.Close();
            return true;
        }

        #endregion interne Methoden
        #region allgemeine (evtl. identische) Methoden

        /// <summary>
        /// verbinden, falls noch nicht erfolgt oder Verbindung inzwischen nicht mehr existiert
        /// </summary>
        private bool DBVerbinden()
        {
            if (m_logDebugEnabled) m_logger.Debug("In DBVerbinden()");
            try
            {
                // An open connection is reused. Any exception while checking it is ignored and
                // leads to a new connection being built.
                if (m_DB.Verbindung != null)
                {
                    if (m_DB.Verbindung.State == ConnectionState.Open)
                        return true;
                }
            }
            catch (Exception ex)
            {
            }

            // am besten ist es, eine neue Verbindung aufzubauen, denn die alte könnte sowieso in einem ungültigen Status sein...
            m_DB = new SYVELIO.DBFactory();
            // On failure, the provider's status text is passed on through AusStatus.
            if (!m_DB.Verbinden(EinDBProvider, EinSQLVerbindungsString))
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            return true;
        }

        #endregion allgemeine Methoden
        #region IDisposable Unterstützung

        protected virtual void Dispose(bool disposing)
        {

            // Runs only once; later calls find disposedValue set and do nothing.
            if (!this.disposedValue)
            {
                // Cleanup happens only when called from Dispose(); when disposing is false, only
                // the flag is set.
                if (disposing)
                {
                    if (m_logDebugEnabled) m_logger?.Debug("In Dispose()");
                    // Any exception during cleanup is swallowed, so disposing never throws. Steps
                    // after the one that failed are then skipped.
                    try
                    {
                        // verwaltete Zustände löschen (verwaltete Objekte).

                        if (m_DB.Verbindung != null && m_DB.Verbindung.State == ConnectionState.Open)
                        {
                            // The open transaction is ended before the main connection is closed.
                            m_DB.TransaktionBeenden();
                            m_DB.Verbindung.Close();
                        }

                        if (m_DBPara.Verbindung != null && m_DBPara.Verbindung.State == ConnectionState.Open)
                        {
                            m_DBPara.Verbindung.Close();
                        }

                        try
                        {
                            // A failure to close the result stream is caught separately, so that
                            // deleting the temp file and resetting the directory still run.
                            m_ErgebStream?.Close();
                        }
                        catch
                        {
                        }

                        if (System.IO.File.Exists(m_ErgebTmpPfad))
                            System.IO.File.Delete(m_ErgebTmpPfad);

                        // Restores the working directory recorded when the type was initialised.
                        // This affects relative paths for the whole process.
                        System.IO.Directory.SetCurrentDirectory(_arbeitsVerzeichnis);
                    }
                    catch
                    {
                    }
                }

                // Set even if cleanup failed, so cleanup is never retried.
                disposedValue = true;
            }
        }



        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Unterelement Dispose(bool disposing) oben ein.
            Dispose(true);

            // Tells the garbage collector not to run a finalizer for this object, because cleanup
            // has already taken place.
            GC.SuppressFinalize(this);

        }



        #endregion IDisposable Unterstützung
    }
}
