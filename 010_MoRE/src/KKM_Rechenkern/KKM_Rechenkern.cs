/*
 * Computes the formulas of a KKM calculation stack for each selected edge or node and each time
 * point, storing one result row per formula step and a protocol row when verbose output is on or
 * the step is not ok. A caller sets the Ein properties and may call InitRechenstapel to load the
 * stack and read AusStoffGruppen and AusStoffe; Rechnen loads the stack by name itself if no stack
 * id is set yet. Rechnen opens one transaction through EinDB, creates a run row, and then for
 * every object and time point calls RechneObjekt. RechneObjekt builds the input values with
 * Eingangswerte and evaluates each step per substance with the Parser from muWrapper. The ways,
 * steps, formulas, substances and families loaded by InitRechenstapel are shared state that all
 * later calls read, and each result is written back into the value dictionary so that later steps
 * can use it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using muWrapper;

using SYVELIO;

namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// KKM-Rechenkern: rechnet die Formeln eines KKM-Rechenstapels für die gewählten Kanten bzw. Knoten und Zeitpunkte.
    /// Eingangswerte sind die Modellkonstanten, die (zeitbezogenen) Variablen des Objekts, optional die Werte eines
    /// Szenarios und die Einträge aus einem MoRE-Ergebnissatz bzw. -Rechenlauf (über die Basisgebiete der Kante
    /// flächenanteilig zugeordnet). Die Ergebnisse stehen in kkm_ergebnisse.t_rechenlauf_ergebnisse.
    /// </summary>
    public class KKM_Rechenkern : IDisposable
    {
        /// <summary>
        /// ein zu rechnendes Objekt (Kante oder Knoten)
        /// </summary>
        public class ObjektInfo
        {
            /// <summary>
            /// Together with id, typ selects either the edge or the node tables; Zeitpunkte,
            /// Eingangswerte and the result insert derive table and column names from it, and
            /// (int)typ is stored as objekt_typ.
            /// </summary>
            public ObjektTyp typ;
            public long id;

            public ObjektInfo(ObjektTyp Typ, long Id)
            {
                typ = Typ;
                id = Id;
            }
        }

        #region Eigenschaften "Ein"/"Aus"

        /// <summary>
        /// Only Q reads this value, but every SQL string is built with Q, so it must be set before
        /// the first database call.
        /// </summary>
        public DBMS m_DBMS;
        /// <summary> der Name des Rechenstapels </summary>
        public string EinRechenstapel { get; set; }
        /// <summary> die zu rechnenden Kanten/Knoten </summary>
        public List<ObjektInfo> EinObjektFeld { get; set; }
        /// <summary> die Datenbank-Fabrik </summary>
        public DBFactory EinDB { get; set; }
        /// <summary> der Dolmetscher </summary>
        public Dolmetscher EinDol { get; set; }
        /// <summary> ausführliches Protokoll (jeder Rechenschritt) </summary>
        public bool EinProtokollAusfuehrlich { get; set; }
        /// <summary> diese Stoffe rechnen (leer: alle Stoffe der Stoffgruppen) </summary>
        public Dictionary<string, bool> EinStoffFilter { get; set; }
        /// <summary> der Fortschrittsbalken </summary>
        public ProgressBar EinProgressBar { get; set; }
        /// <summary> Zeitraum als Jahr (JJJJ), Monat (JJJJMM) oder Tag (JJJJMMTT) </summary>
        public int EinZeitVon { get; set; }
        /// <summary>
        /// Same format as EinZeitVon; both bounds are inclusive because they are used with BETWEEN.
        /// If both are below 10000, every year in the range is calculated.
        /// </summary>
        public int EinZeitBis { get; set; }
        /// <summary> Einträge aus diesem MoRE-Ergebnissatz (0: keiner) </summary>
        public int EinEintraegeErgebnisSatz { get; set; }
        /// <summary> Einträge aus diesem MoRE-Rechenlauf (0: keiner) </summary>
        public int EinEintraegeRechenlauf { get; set; }
        /// <summary> Szenario-Art (1 Maßnahmenkombination, 2 Variante) und -Name (leer: kein Szenario) </summary>
        public int EinSzenarioArt { get; set; }
        /// <summary>
        /// Empty or null means no scenario: Eingangswerte then reads no scenario values, and the
        /// run row stores an empty name.
        /// </summary>
        public string EinSzenarioName { get; set; }

        /// <summary>
        /// Rechnen resets this to "ok" at its start; after a failure, or after a run with counted
        /// errors, it holds a translated message.
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// This and AusFehler count formula steps, not objects: one object at one time point can
        /// add several warnings or errors.
        /// </summary>
        public long AusWarnungen { get; set; }
        public long AusFehler { get; set; }
        /// <summary>
        /// Rechnen polls fgAbbruch before each object and time pair; when it is set, the whole
        /// transaction is rolled back, including the run row.
        /// </summary>
        public AbbruchKlasse AusAbbruch { get; set; }
        public List<string> AusStoffGruppen { get; set; }
        public List<string> AusStoffe { get; set; }
        /// <summary> die Id des angelegten Rechenlaufs </summary>
        public long AusRechenlaufId { get; private set; }

        #endregion

        #region Member

        /// <summary>
        /// 0 means no stack has been loaded yet; in that case Rechnen calls InitRechenstapel with
        /// EinRechenstapel as the name.
        /// </summary>
        private long m_RechenstapelId;
        private readonly List<RechenwegInfo> m_Rechenwege = new List<RechenwegInfo>();
        private readonly List<RechenschrittInfo> m_Rechenschritte = new List<RechenschrittInfo>();
        /// <summary>
        /// Keyed by formula id. A step whose id has no entry here is skipped in RechneObjekt.
        /// </summary>
        private readonly Dictionary<long, FormelInfo> m_Formeln = new Dictionary<long, FormelInfo>();
        private readonly List<StoffInfo> m_Stoffe = new List<StoffInfo>();
        private readonly List<VarFamInfo> m_Variablenfamilien = new List<VarFamInfo>();
        /// <summary>
        /// Eingangswerte copies this dictionary as the starting set of values for every object and
        /// time point.
        /// </summary>
        private readonly Dictionary<string, double> m_Modellkonstanten = new Dictionary<string, double>();
        private readonly Stopwatch m_StoppUhr = new Stopwatch();

        // muParser-Funktionen, die in Formeln keine Variablen sind
        private static readonly HashSet<string> s_Funktionen = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "sin", "cos", "tan", "asin", "acos", "atan", "sinh", "cosh", "tanh", "asinh", "acosh", "atanh",
            "log2", "log10", "log", "ln", "exp", "sqrt", "sign", "rint", "abs", "min", "max", "sum", "avg", "_pi", "_e"
        };

        #endregion

        /// <summary>
        /// These defaults let Rechnen run with no substance filter (all substances), no scenario
        /// and a status of "ok"; the Ein lists start empty, not null.
        /// </summary>
        public KKM_Rechenkern()
        {
            EinObjektFeld = new List<ObjektInfo>();
            EinStoffFilter = new Dictionary<string, bool>();
            EinSzenarioName = "";
            AusAbbruch = new AbbruchKlasse();
            AusStoffGruppen = new List<string>();
            AusStoffe = new List<string>();
            AusStatus = "ok";
        }

        /// <summary>
        /// For SQLite the whole "schema.table" text is wrapped in double quotes, so it is read as a
        /// single identifier that contains a dot. For any other DBMS the text stays as a
        /// schema-qualified name.
        /// </summary>
        private string Q => m_DBMS == DBMS.SQLite ? "\"" : string.Empty;

        #region Datenbank

        private DbCommand Befehl(string sql, params object[] parameter)
        {
            DbCommand cmd = EinDB.Verbindung.CreateCommand();
            cmd.CommandText = sql;
            if (EinDB.Transaktion() != null)
                cmd.Transaction = EinDB.Transaktion();
            for (int i = 0; i < parameter.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "p" + i;
                // A null argument becomes DBNull. This is how NaN or infinite results, passed as
                // null by RechneObjekt, end up as SQL NULL.
                p.Value = parameter[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>
        /// All rows are copied into memory, and the reader is disposed before the method returns.
        /// Callers can therefore issue further commands while they loop over the list.
        /// </summary>
        private List<object[]> Lesen(string sql, params object[] parameter)
        {
            List<object[]> zeilen = new List<object[]>();
            using (DbCommand cmd = Befehl(sql, parameter))
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    object[] z = new object[rdr.FieldCount];
                    rdr.GetValues(z);
                    zeilen.Add(z);
                }
            }
            return zeilen;
        }

        /// <summary>
        /// NULL and DBNull become "", and any other value is converted with the invariant culture
        /// and trimmed. Checks such as Stoffgruppe == "" therefore also cover NULL columns.
        /// </summary>
        private static string Text(object o)
        {
            return o == null || o == DBNull.Value ? "" : Convert.ToString(o, CultureInfo.InvariantCulture).Trim();
        }

        /// <summary>
        /// NULL becomes NaN rather than 0. A missing database value therefore carries through a
        /// formula to a non-numeric result that is flagged as an error.
        /// </summary>
        private static double Zahl(object o)
        {
            return o == null || o == DBNull.Value ? double.NaN : Convert.ToDouble(o, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Rechenstapel

        /// <summary>
        /// liest Rechenwege, Rechenschritte, Formeln, Stoffe und Variablenfamilien des Rechenstapels
        /// (nach Name oder, wenn angegeben, nach Id); füllt AusStoffGruppen und AusStoffe
        /// </summary>
        public bool InitRechenstapel(string RechenstapelName, string RechenstapelId, int Stufe = 1)
        {
            // Everything is cleared first, so loading a second stack never mixes its ways, steps
            // and formulas with those of the previous one.
            m_Rechenwege.Clear();
            m_Rechenschritte.Clear();
            m_Formeln.Clear();
            m_Stoffe.Clear();
            m_Variablenfamilien.Clear();
            AusStoffGruppen.Clear();
            AusStoffe.Clear();
            try
            {
                // A non-empty RechenstapelId takes precedence over the name. A non-numeric id
                // makes Convert.ToInt64 throw, and the catch below turns that into a "cannot be
                // read" status.
                List<object[]> stapel = string.IsNullOrEmpty(RechenstapelId)
                    ? Lesen($"SELECT id, bezeichnung FROM {Q}kkm_berechnung.t_rechenstapel_vwg{Q} WHERE bezeichnung = @p0", RechenstapelName)
                    : Lesen($"SELECT id, bezeichnung FROM {Q}kkm_berechnung.t_rechenstapel_vwg{Q} WHERE id = @p0", Convert.ToInt64(RechenstapelId, CultureInfo.InvariantCulture));
                if (stapel.Count == 0)
                {
                    AusStatus = string.Format(EinDol.Ueb("UDV", "Rechenstapel '{0}' nicht gefunden!"), RechenstapelName + RechenstapelId);
                    return false;
                }
                // If several stacks share the name, the first row returned is used.
                m_RechenstapelId = Convert.ToInt64(stapel[0][0]);
                EinRechenstapel = Text(stapel[0][1]);

                // Ways are kept in the stack's step order, then by id. COALESCE treats a NULL
                // aktiv as active.
                foreach (object[] z in Lesen($@"SELECT rr.id_rechenweg, rw.thema, rw.variante, rw.stoffgruppe FROM {Q}kkm_berechnung.t_rechenstapel_rechenwege{Q} rr 
JOIN {Q}kkm_berechnung.t_rechenwege{Q} rw ON rw.id = rr.id_rechenweg WHERE rr.id_rechenstapel = @p0 AND COALESCE(rr.aktiv, TRUE) ORDER BY rr.schritt, rr.id", m_RechenstapelId))
                    m_Rechenwege.Add(new RechenwegInfo { RechenstapelName = EinRechenstapel, Id_Rechenweg = Text(z[0]), Thema = Text(z[1]), Variante = Text(z[2]), Stoffgruppe = Text(z[3]) });

                // The steps of all ways are sorted by schritt. RechneObjekt filters them per way
                // and keeps this order, so an earlier step's result is already in the value
                // dictionary when a later step reads it.
                foreach (object[] z in Lesen($@"SELECT rs.id_rechenweg, rs.id_formelinhalt, rs.schritt FROM {Q}kkm_berechnung.t_rechenschritte{Q} rs 
JOIN {Q}kkm_berechnung.t_rechenstapel_rechenwege{Q} rr ON rr.id_rechenweg = rs.id_rechenweg WHERE rr.id_rechenstapel = @p0 AND COALESCE(rs.aktiv, TRUE) ORDER BY rs.schritt", m_RechenstapelId))
                    m_Rechenschritte.Add(new RechenschrittInfo { Id_Rechenweg = Text(z[0]), Id_Formel = Convert.ToInt64(z[1]), Schritt = Text(z[2]) });

                // DISTINCT ensures that a formula used in several steps or ways is parsed and
                // stored only once.
                foreach (object[] z in Lesen($@"SELECT DISTINCT f.id, f.name, f.variante, f.formel_inhalt, f.ergebnis_variable, f.zeiteinheit, f.variablenfamilien 
FROM {Q}kkm_berechnung.t_formeln{Q} f JOIN {Q}kkm_berechnung.t_rechenschritte{Q} rs ON rs.id_formelinhalt = f.id 
JOIN {Q}kkm_berechnung.t_rechenstapel_rechenwege{Q} rr ON rr.id_rechenweg = rs.id_rechenweg WHERE rr.id_rechenstapel = @p0", m_RechenstapelId))
                {
                    FormelInfo fi = new FormelInfo();
                    fi.Name = Text(z[1]);
                    fi.Variante = Text(z[2]);
                    fi.FormelInhalt = Text(z[3]);
                    // Runs of whitespace, including line breaks, are collapsed to single spaces;
                    // the result is only used in protocol rows.
                    fi.FormelInhaltFormatiert = Regex.Replace(fi.FormelInhalt, @"\s+", " ");
                    fi.ErgebnisVariable_Name = Text(z[4]);
                    Zeiteinheit ze;
                    // An empty or unknown time unit, matched case-insensitively, falls back to
                    // OhneZeitbezug.
                    fi.ErgebnisVariable_Zeiteinheit = Enum.TryParse(Text(z[5]), true, out ze) ? ze : Zeiteinheit.OhneZeitbezug;
                    // The flag is set only for "1" or "true" in any case; every other value,
                    // including NULL, turns off family lookup.
                    fi.fgVariablenFamilien = Text(z[6]) == "1" || Text(z[6]).Equals("true", StringComparison.OrdinalIgnoreCase);
                    // die Variablen der Formel: Namen, die nicht als Funktion aufgerufen werden
                    foreach (Match m in Regex.Matches(fi.FormelInhalt, @"[A-Za-z_][A-Za-z0-9_]*(?!\s*\()"))
                    {
                        // Names in s_Funktionen are skipped, and so are repeats, so each variable
                        // appears once and keeps the position of its first occurrence.
                        if (s_Funktionen.Contains(m.Value) || fi.VarInfoFeld.Any(v => v.Name == m.Value))
                            continue;
                        // EndIndex is inclusive: a three-character name found at index 4 gets
                        // StartIndex 4 and EndIndex 6.
                        fi.VarInfoFeld.Add(new VariablenInfo { Name = m.Value, StartIndex = m.Index, EndIndex = m.Index + m.Length - 1 });
                    }
                    fi.ParserVariablenDefinieren();
                    m_Formeln[Convert.ToInt64(z[0])] = fi;
                }

                // All substance mappings are loaded, not only those of the stack's groups;
                // RechneObjekt and AusStoffe filter them by group later.
                foreach (object[] z in Lesen($"SELECT stoffgruppe, stoff FROM {Q}kkm_metadaten.t_stoffzuordnung{Q} ORDER BY stoffgruppe, stoff"))
                    m_Stoffe.Add(new StoffInfo { Stoffgrupe = Text(z[0]), Stoff = Text(z[1]) });

                foreach (object[] z in Lesen($"SELECT familie, var_name, stoff, var_suffix FROM {Q}kkm_metadaten.t_variablenfamilien{Q}"))
                    m_Variablenfamilien.Add(new VarFamInfo { Familie = Text(z[0]), VarName = Text(z[1]), Stoff = Text(z[2]), VarSuffix = Text(z[3]) });

                // Ways without a substance group add nothing here; the group names are made
                // distinct and sorted.
                AusStoffGruppen.AddRange(m_Rechenwege.Select(rw => rw.Stoffgruppe).Where(s => s != "").Distinct().OrderBy(s => s));
                // Lists only substances whose group is used by a way of this stack, each substance
                // once and sorted.
                AusStoffe.AddRange(m_Stoffe.Where(s => AusStoffGruppen.Contains(s.Stoffgrupe)).Select(s => s.Stoff).Distinct().OrderBy(s => s));
            }
            catch (Exception ex)
            {
                AusStatus = EinDol.Ueb("UDV", "Rechenstapel kann nicht gelesen werden") + "\n" + ex.Message;
                return false;
            }
            return true;
        }

        #endregion

        #region Rechnen

        /// <summary>
        /// rechnet alle Objekte über alle Zeitpunkte; legt dafür einen Rechenlauf an
        /// </summary>
        public bool Rechnen()
        {
            // The stopwatch is restarted so that the stored dauer_sekunden covers this call only.
            m_StoppUhr.Restart();
            AusStatus = "ok";
            AusFehler = 0;
            AusWarnungen = 0;

            // The stack is loaded by name only when none has been loaded yet. A stack loaded
            // earlier by id is kept.
            if (m_RechenstapelId == 0 && !InitRechenstapel(EinRechenstapel, "", 1))
                return false;
            // This check also keeps Zeitpunkte from building an empty IN () list.
            if (EinObjektFeld.Count == 0)
            {
                AusStatus = EinDol.Ueb("UDV", "keine Objekte ausgewählt!");
                return false;
            }

            try
            {
                // From here on every read and write runs inside this one transaction. A rollback
                // on cancel or on an exception also removes the run row and its results.
                if (!EinDB.TransaktionBeginnen())
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }

                // The constants are re-read on every call, so changes in the database take effect
                // on the next run without reloading the stack.
                m_Modellkonstanten.Clear();
                foreach (object[] z in Lesen($"SELECT name, wert FROM {Q}kkm_metadaten.t_modellkonstanten{Q}"))
                    m_Modellkonstanten[Text(z[0])] = Zahl(z[1]);

                // The run row is inserted first, so that its id can tag every result and protocol
                // row that follows.
                using (DbCommand cmd = Befehl($@"INSERT INTO {Q}kkm_ergebnisse.t_rechenlaeufe{Q} 
( rechenstapel, szenario, zeit_von, zeit_bis, eintraege_ergebnissatz, eintraege_rechenlauf, datum ) 
VALUES ( @p0, @p1, @p2, @p3, @p4, @p5, @p6 )", EinRechenstapel, EinSzenarioName ?? "", EinZeitVon, EinZeitBis, EinEintraegeErgebnisSatz, EinEintraegeRechenlauf, DateTime.Now))
                    cmd.ExecuteNonQuery();
                // The new id is taken as the largest id in the table, read inside the same
                // transaction right after the insert.
                AusRechenlaufId = Convert.ToInt64(Lesen($"SELECT max(id) FROM {Q}kkm_ergebnisse.t_rechenlaeufe{Q}")[0][0]);

                // The time points are computed once for all objects, so every object is calculated
                // at the same set of times.
                List<int> zeiten = Zeitpunkte();
                if (EinProgressBar != null)
                {
                    EinProgressBar.Minimum = 0;
                    EinProgressBar.Value = 0;
                    // Math.Max keeps Maximum at least 1 when there are no time points; 3 objects
                    // with 4 time points give 12 ticks.
                    EinProgressBar.Maximum = Math.Max(1, EinObjektFeld.Count * zeiten.Count);
                }

                ProtokollDetail protokoll = new ProtokollDetail();
                foreach (ObjektInfo obj in EinObjektFeld)
                {
                    foreach (int zeit in zeiten)
                    {
                        // DoEvents lets the UI handle clicks during the loop, so that a cancel
                        // button can set fgAbbruch before the next check.
                        Application.DoEvents();
                        if (AusAbbruch.fgAbbruch)
                        {
                            EinDB.TransaktionAbbrechen();
                            AusStatus = EinDol.Ueb("UDV", "Rechenlauf abgebrochen!");
                            return false;
                        }
                        RechneObjekt(obj, zeit, protokoll);
                        // The guard keeps Value from going past Maximum, which ProgressBar would
                        // reject.
                        if (EinProgressBar != null && EinProgressBar.Value < EinProgressBar.Maximum)
                            EinProgressBar.Value++;
                    }
                }

                // The counters and the duration are written after the loops, still inside the
                // transaction, so they are kept or rolled back together with the results.
                using (DbCommand cmd = Befehl($@"UPDATE {Q}kkm_ergebnisse.t_rechenlaeufe{Q} SET fehler = @p0, warnungen = @p1, dauer_sekunden = @p2 WHERE id = @p3",
                                              AusFehler, AusWarnungen, m_StoppUhr.Elapsed.TotalSeconds, AusRechenlaufId))
                    cmd.ExecuteNonQuery();

                if (!EinDB.TransaktionBeenden())
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception that is not a ParserException inside RechneObjekt ends up here.
                // The whole run is rolled back and counted as one more error.
                EinDB.TransaktionAbbrechen();
                AusStatus = EinDol.Ueb("UDV", "Fehler im KKM-Rechenkern") + "\n" + ex.Message;
                ++AusFehler;
                return false;
            }

            // Formula errors do not fail the run: the method still returns true, and only the
            // status text reports how many errors there were and the run id.
            if (AusFehler > 0)
                AusStatus = string.Format(EinDol.Ueb("UDV", "{0} Fehler beim Rechnen, siehe Protokoll (Rechenlauf {1})"), AusFehler, AusRechenlaufId);
            return true;
        }

        /// <summary>
        /// die Zeitpunkte im Zeitraum: die Zeitangaben der zeitbezogenen Variablen der Objekte, bei Jahresangaben
        /// (JJJJ) zusätzlich jedes Jahr des Zeitraums
        /// </summary>
        private List<int> Zeitpunkte()
        {
            // SortedSet removes duplicates and keeps the time points in ascending order, which
            // gives the calculation order.
            SortedSet<int> zeiten = new SortedSet<int>();
            foreach (ObjektTyp typ in EinObjektFeld.Select(o => o.typ).Distinct())
            {
                string tabelle = typ == ObjektTyp.Kante ? "t_variablen_kante_zeit" : "t_variablen_knoten_zeit";
                string spalte = typ == ObjektTyp.Kante ? "id_kante" : "id_knoten";
                // The ids of one object type are joined as invariant integers into an IN list, so
                // each type needs only one query.
                string ids = string.Join(",", EinObjektFeld.Where(o => o.typ == typ).Select(o => o.id.ToString(CultureInfo.InvariantCulture)));
                foreach (object[] z in Lesen($"SELECT DISTINCT zeit FROM {Q}kkm_eingangsdaten.{tabelle}{Q} WHERE {spalte} IN ({ids}) AND zeit BETWEEN @p0 AND @p1", EinZeitVon, EinZeitBis))
                    zeiten.Add(Convert.ToInt32(z[0]));
            }
            // Both bounds below 10000 means a year range. For example, from 2000 to 2002 adds
            // 2000, 2001 and 2002 even when no time-dependent variable has rows for them.
            if (EinZeitVon < 10000 && EinZeitBis < 10000)
                for (int jahr = EinZeitVon; jahr <= EinZeitBis; jahr++)
                    zeiten.Add(jahr);
            return zeiten.ToList();
        }

        /// <summary>
        /// A JJJJMMTT value (at least 1000000) is divided by 10000, a JJJJMM value (at least
        /// 100000) by 100, and a smaller value is taken as the year. The MoRE queries in
        /// Eingangswerte use this year.
        /// </summary>
        private static int Jahr(int zeit)
        {
            return zeit >= 1000000 ? zeit / 10000 : zeit >= 100000 ? zeit / 100 : zeit;
        }

        /// <summary>
        /// die Eingangswerte eines Objekts zu einem Zeitpunkt: Modellkonstanten, Variablen, zeitbezogene Variablen,
        /// Einträge aus MoRE (nur Kanten) und Szenario-Werte, in dieser Reihenfolge (spätere überschreiben frühere)
        /// </summary>
        private Dictionary<string, double> Eingangswerte(ObjektInfo obj, int zeit)
        {
            // Each call starts from a fresh copy of the constants, so values and results of one
            // object or time point never leak into the next one.
            Dictionary<string, double> werte = new Dictionary<string, double>(m_Modellkonstanten);
            bool kante = obj.typ == ObjektTyp.Kante;
            string spalte = kante ? "id_kante" : "id_knoten";
            string art = kante ? "kante" : "knoten";

            foreach (object[] z in Lesen($"SELECT var_name, wert FROM {Q}kkm_eingangsdaten.t_variablen_{art}{Q} WHERE {spalte} = @p0", obj.id))
                werte[Text(z[0])] = Zahl(z[1]);
            // Time-dependent values are read after the fixed ones, so a name that exists in both
            // takes its value for this time point.
            foreach (object[] z in Lesen($"SELECT var_name, wert FROM {Q}kkm_eingangsdaten.t_variablen_{art}_zeit{Q} WHERE {spalte} = @p0 AND zeit = @p1", obj.id, zeit))
                werte[Text(z[0])] = Zahl(z[1]);

            // Only edges get MoRE entries, and a result set wins over a run because of the
            // else-if. Each value is a share-weighted sum over the edge's base areas: values 10
            // and 20 with shares 0.5 and 0.25 give 10.
            if (kante && EinEintraegeErgebnisSatz > 0)
            {
                foreach (object[] z in Lesen($@"SELECT mvg.name, sum(e.wert * bg.anteil) 
FROM {Q}kkm_eingangsdaten.t_basisgebiete{Q} bg JOIN {Q}ergebnisse.t_ergebnisse{Q} e ON e.id_flaeche = bg.id_flaeche 
JOIN {Q}metadaten.t_variablen_gesamt{Q} mvg ON mvg.id = e.id_var 
WHERE bg.id_kante = @p0 AND e.id_ergebnissatz = @p1 AND e.jahr = @p2 GROUP BY mvg.name", obj.id, EinEintraegeErgebnisSatz, Jahr(zeit)))
                    werte[Text(z[0])] = Zahl(z[1]);
            }
            else if (kante && EinEintraegeRechenlauf > 0)
            {
                foreach (object[] z in Lesen($@"SELECT e.var_name, sum(e.var_wert * bg.anteil) 
FROM {Q}kkm_eingangsdaten.t_basisgebiete{Q} bg JOIN {Q}ergebnisse.t_rechenlauf_ergebnisse{Q} e ON e.flaechen_id = bg.id_flaeche 
WHERE bg.id_kante = @p0 AND e.id_rechenlauf = @p1 AND e.jahr = @p2 GROUP BY e.var_name", obj.id, EinEintraegeRechenlauf, Jahr(zeit)))
                    werte[Text(z[0])] = Zahl(z[1]);
            }

            if (!string.IsNullOrEmpty(EinSzenarioName))
            {
                // Rows with a NULL zeit apply at every time point. Scenario values are read last
                // and override every earlier source.
                foreach (object[] z in Lesen($@"SELECT var_name, wert FROM {Q}kkm_szenarien.v_szenarien{Q} 
WHERE szenario_art = @p0 AND szenario_name = @p1 AND objekt_typ = @p2 AND id_objekt = @p3 AND (zeit IS NULL OR zeit = @p4)",
                                                 EinSzenarioArt, EinSzenarioName, (int)obj.typ, obj.id, zeit))
                    werte[Text(z[0])] = Zahl(z[1]);
            }
            return werte;
        }

        /// <summary>
        /// Name einer Variablen für einen Stoff: bei Formeln mit Variablenfamilien die Variable der Familie zu diesem Stoff
        /// </summary>
        private string StoffVariable(FormelInfo fi, string name, string stoff)
        {
            // The name is translated only for formulas flagged for variable families and only when
            // a substance is given; otherwise it stays as written in the formula.
            if (!fi.fgVariablenFamilien || stoff == "")
                return name;
            // The name is treated as a family name. If no row has both this family and this
            // substance, the name is used unchanged.
            VarFamInfo vf = m_Variablenfamilien.FirstOrDefault(v => v.Familie == name && v.Stoff == stoff);
            return vf != null ? vf.VarName : name;
        }

        private void RechneObjekt(ObjektInfo obj, int zeit, ProtokollDetail protokoll)
        {
            // One dictionary is used for all ways and substances of this object and time point, so
            // a result written by one way is visible to every later way.
            Dictionary<string, double> werte = Eingangswerte(obj, zeit);

            foreach (RechenwegInfo rw in m_Rechenwege)
            {
                // pro Stoff 1x rechnen; Rechenwege ohne Stoffgruppe einmal ohne Stoff
                List<string> stoffe = rw.Stoffgruppe == ""
                    ? new List<string> { "" }
                    : m_Stoffe.Where(s => s.Stoffgrupe == rw.Stoffgruppe && (EinStoffFilter.Count == 0 || EinStoffFilter.ContainsKey(s.Stoff)))
                              .Select(s => s.Stoff).ToList();

                // If the substance filter excludes every substance of the group, the list is empty
                // and the way is skipped for this object.
                foreach (string stoff in stoffe)
                {
                    foreach (RechenschrittInfo rs in m_Rechenschritte.Where(r => r.Id_Rechenweg == rw.Id_Rechenweg))
                    {
                        FormelInfo fi;
                        // Steps whose formula was not loaded are skipped silently, without a
                        // warning or error.
                        if (!m_Formeln.TryGetValue(rs.Id_Formel, out fi))
                            continue;

                        // A single ProtokollDetail is reused for every step; Init is called before
                        // the fields are filled again.
                        protokoll.Init();
                        protokoll.ObjektId = (int)obj.id;
                        protokoll.ObjTyp = obj.typ;
                        protokoll.ZeitRaum = zeit;
                        protokoll.RechenStapel = EinRechenstapel;
                        protokoll.Szenario = EinSzenarioName ?? "";
                        protokoll.Rechenweg_Thema = rw.Thema;
                        protokoll.Rechenweg_Variante = rw.Variante;
                        protokoll.Rechenweg_Stoffgruppe = rw.Stoffgruppe;
                        protokoll.FormelId = rs.Id_Formel;
                        protokoll.FormelName = fi.Name;
                        protokoll.FormelVariante = fi.Variante;
                        protokoll.FormelInhaltFormatiert = fi.FormelInhaltFormatiert;
                        protokoll.FormelStoff = stoff;
                        protokoll.Ergebnis_Variable = StoffVariable(fi, fi.ErgebnisVariable_Name, stoff);

                        double ergebnis;
                        foreach (VariablenInfo vi in fi.VarInfoFeld)
                        {
                            string name = StoffVariable(fi, vi.Name, stoff);
                            double wert;
                            // A missing variable becomes NaN with a warning. NaN usually carries
                            // through to the result, which is then counted as an error as well.
                            if (!werte.TryGetValue(name, out wert))
                            {
                                wert = double.NaN;
                                protokoll.StatusAktualisieren(ProtokollStatus.Warnungen);
                                protokoll.StatusText += string.Format(EinDol.Ueb("UDV", "Variable {0} fehlt") + "; ", name);
                            }
                            // The parser variable keeps the formula's own name, while the value is
                            // looked up under the substance-specific name. This lets one parsed
                            // formula serve every substance.
                            fi.ParserVariablenWertSetzen(vi.Name, wert);
                            protokoll.FormelVariablen.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}; ", name, wert);
                        }
                        try
                        {
                            Parser parser = (Parser)fi.oParser;
                            // The expression is set only on the first evaluation of a formula;
                            // after that only the variable values change between calls.
                            if (!fi.ParserAusdruckGesetzt)
                            {
                                parser.SetExpr(fi.FormelInhalt);
                                fi.ParserAusdruckGesetzt = true;
                            }
                            ergebnis = parser.Eval();
                            // A NaN or infinite result is marked as an error but still stored, as
                            // NULL, in the result row.
                            if (double.IsNaN(ergebnis) || double.IsInfinity(ergebnis))
                            {
                                protokoll.StatusAktualisieren(ProtokollStatus.Fehler);
                                protokoll.StatusText += EinDol.Ueb("UDV", "Ergebnis ist keine Zahl") + "; ";
                            }
                        }
                        catch (ParserException ex)
                        {
                            // Only parser errors are handled here; the message with the token and
                            // position goes into the protocol, and the loop continues with the
                            // next step.
                            ergebnis = double.NaN;
                            protokoll.StatusAktualisieren(ProtokollStatus.Fehler);
                            protokoll.StatusText += string.Format("{0} ({1}, {2})", ex.Message, ex.Token, ex.Position);
                        }
                        protokoll.Ergebnis_Wert = ergebnis;
                        // The result is stored under the substance-specific name, so later steps
                        // and ways that read this variable get the value for the same substance.
                        werte[protokoll.Ergebnis_Variable] = ergebnis;

                        // An error outranks a warning, so each step is counted at most once, in
                        // only one counter.
                        if (protokoll.Status == ProtokollStatus.Fehler) ++AusFehler;
                        else if (protokoll.Status == ProtokollStatus.Warnungen) ++AusWarnungen;

                        // Id, Einheit, Beschreibung und Kategorie (als Text der Auswahlliste) aus den Metadaten der Variablen
                        using (DbCommand cmd = Befehl($@"INSERT INTO {Q}kkm_ergebnisse.t_rechenlauf_ergebnisse{Q} 
( id_rechenlauf, objekt_typ, objekt_id, zeit, var_name, var_wert, stoff, id_var, einheit, beschreibung, kategorie ) 
SELECT @p0, @p1, @p2, @p3, @p4, @p5, @p6, m.id_var, m.einheit, m.beschreibung, COALESCE(a.wert, m.kategorie) 
FROM (SELECT 1 AS x) x LEFT JOIN {Q}kkm_metadaten.t_variablen_{(obj.typ == ObjektTyp.Kante ? "kante" : "knoten")}_zeit{Q} m ON m.name = @p4 
LEFT JOIN {Q}metadaten.t_auswahlfelder{Q} a ON a.thema = 'Raum- und zeitbezogene Variablen > Kategorie' AND a.schluessel = m.kategorie",
                            AusRechenlaufId, (int)obj.typ, obj.id, zeit, protokoll.Ergebnis_Variable,
                            double.IsNaN(ergebnis) || double.IsInfinity(ergebnis) ? (object)null : ergebnis, stoff))
                            cmd.ExecuteNonQuery();

                        // Protocol rows are written for every step when verbose output is on, and
                        // otherwise only for steps with warnings or errors.
                        if (EinProtokollAusfuehrlich || protokoll.Status != ProtokollStatus.ok)
                        {
                            using (DbCommand cmd = Befehl($@"INSERT INTO {Q}kkm_ergebnisse.t_protokoll_details{Q} 
( id_rechenlauf, objekt_typ, objekt_id, zeit, rechenweg_thema, rechenweg_variante, rechenweg_stoffgruppe, formel_stoff, formel_id, formel_name, formel_inhalt, 
  formel_variablen, ergebnis_variable, ergebnis_wert, status, status_text ) 
VALUES ( @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15 )",
                                AusRechenlaufId, (int)obj.typ, obj.id, zeit, protokoll.Rechenweg_Thema, protokoll.Rechenweg_Variante,
                                protokoll.Rechenweg_Stoffgruppe, stoff, protokoll.FormelId, protokoll.FormelName, protokoll.FormelInhaltFormatiert,
                                protokoll.FormelVariablen.ToString(), protokoll.Ergebnis_Variable,
                                double.IsNaN(ergebnis) || double.IsInfinity(ergebnis) ? (object)null : ergebnis,
                                protokoll.Status.ToString(), protokoll.StatusText))
                                cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Releases nothing; the connection reached through EinDB is not closed here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
