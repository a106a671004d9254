/*
 * Computes yearly substance loads for each selected water-quality station, year and substance by
 * weighting quality measurements with discharge, and records results and messages for one
 * calculation run in a database. Callers fill the Ein* inputs and then call Rechnen. Rechnen first
 * runs Init, which opens an Access parameter database and the main connection, starts a
 * transaction, inserts a row into t_rechenlaeufe and prepares two parameterised insert commands.
 * It then loops over stations, years and substances, building PostgreSQL or SQLite SQL as chosen
 * by m_DBMS, and writes loads through ErgebnisseSchreiben and problems through MeldungSchreiben
 * under the shared run id. Finally it stores the error count and elapsed seconds on the run row,
 * commits and sets AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;


namespace MoRE.Rechenkern
{
    /// <summary>
    /// Klasse zum Berechnen der Stofffrachten über die Berechnungsfunktion
    /// </summary>
    public class FrachtBerechnung : IDisposable
    {
        #region private Felder

        /// <summary>
        /// Multiplied together with the flow-weighted concentration and the annual mean discharge
        /// to give the load stored in Ergebnis.fracht.
        /// </summary>
        private const double FRACHTBERECHNUNG_FAKTOR4 = 0.0864;
        private const double FRACHTBERECHNUNG_FAKTOR5 = 365.25;

        /// <summary>
        /// Prepared once in InitDatenbank and reused for every result row; each call only replaces
        /// the parameter values.
        /// </summary>
        private DbCommand m_CmdErgebnisse;
        /// <summary>
        /// Prepared once in InitDatenbank and reused for every message row, by both
        /// MeldungSchreiben overloads.
        /// </summary>
        private DbCommand m_CmdMeldungen;
        /// <summary>
        /// Raised by one for each message row written; stored as anzahl_fehler on the run row and
        /// used to choose the final AusStatus text.
        /// </summary>
        private int m_nFehler;
        private int m_nWarnungen;
        /// <summary>
        /// Connection to the Access parameter file that InitParameterDatenbank opens next to the
        /// assembly; Dispose closes it.
        /// </summary>
        private SYVELIO.DBFactory m_DBPara = new SYVELIO.DBFactory();
        /// <summary>
        /// Main data connection; it can be replaced through EinDB with an already open connection,
        /// which Init and InitDatenbank then reuse instead of connecting.
        /// </summary>
        private SYVELIO.DBFactory m_DB = new SYVELIO.DBFactory();
        /// <summary>
        /// Started in the constructor, so the rechenzeit written at the end of Rechnen counts from
        /// construction, not from the call to Rechnen.
        /// </summary>
        private System.Diagnostics.Stopwatch m_StoppUhr = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Run id written into every result and message row; the starting value 1 is replaced in
        /// InitDatenbank once the run row exists.
        /// </summary>
        private int m_RechenlaufId = 1;

        #endregion //private Felder

        #region privater Klassen
        /// <summary>
        /// One discharge gauge assigned to a station, with the factor applied to its discharge
        /// values in both the yearly and the per-sample averages.
        /// </summary>
        public class Abflusspegel
        {
            public string Id;
            /// <summary>
            /// Read with COALESCE to 0, so a missing factor arrives as 0; a 0 makes Rechnen skip
            /// the whole station.
            /// </summary>
            public double UmrechnungsFaktor;
        }

        /// <summary>
        /// Row for t_rechenlauf_ergebnisse; also carries station and substance for message rows, in
        /// which case only those two fields are used.
        /// </summary>
        public class Ergebnis
        {
            public string lawa_nr_guetemessstelle;
            public int jahr;
            public string stoff;
            public int anzahl_messungen;
            /// <summary>
            /// Text listing each sample type and sampling type combination found, with its
            /// measurement count; it gets a warning prefix when there is more than one combination.
            /// </summary>
            public string Probe;
            public double mq_jahr;
            public double fracht;
        }

        /// <summary>
        /// Message collected while a reader is open and written only after it is disposed; a datum
        /// left at default(DateTime) is stored as a database null.
        /// </summary>
        public class Meldung
        {
            public DateTime datum;
            public string meldung;
            public Ergebnis Erg = new Ergebnis();
        }
        #endregion //privater Klassen

        #region Ein- und Ausgabe
        /// <summary>
        /// Liste der Analysegebiete mit denen die Berechnung durchgeführt werden soll.
        /// </summary>
        public List<string> EinGMSFeld { get; set; }

        /// <summary>
        /// Liste der Jahre mit denen die Berechnung durchgeführt werden soll.
        /// </summary>
        public List<int> EinJahreFeld { get; set; }

        /// <summary>
        /// Liste der Stoffe mit denen die Berechnung durchgeführt werden soll.
        /// </summary>
        public List<string> EinStoffeFeld { get; set; }

        /// <summary>
        /// Liste mit den Beprobungsarten, die bei der Frachtberechnung berücksichtigt werden sollen.
        /// </summary>
        public List<string> EinBeprobungsarten { get; set; }

        /// <summary>
        /// Liste mit den Probenarten, die bei der Frachtberechnung berücksichtigt werden sollen.
        /// </summary>
        public List<string> EinProbenarten { get; set; }

        /// <summary>
        /// Name des DB-Provider 
        /// </summary>
        public string EinDBProvider { get; set; }

        /// <summary>
        /// Verbindungsstring zur Datenbank
        /// </summary>
        public string EinSQLVerbindungsString { get; set; }

        /// <summary>
        /// Ist eine Verbindung zur Datenbank bereits hergestellt, so kann sie an den Rechenkern als Objekt übergeben werden und die Eingabe
        /// von DBMS, Provider, VerbindungsString ist nicht mehr erforderlich.
        /// </summary>
        public SYVELIO.DBFactory EinDB { set { m_DB = value; } }

        /// <summary>
        /// Ausführliches Protokollieren beim Berechnen der Frachten (Besonderheiten wie z.B. abflusslose Zeiten). Default: true.
        /// </summary>
        public Boolean EinProtokollAusfuehrlich { get; set; }

        /// <summary>
        /// Fortschrittsbalken für Anzeige des Fortschritts, [optional].
        /// </summary>
        public ProgressBar EinProgressBar { get; set; }

        /// <summary>
        /// Dolmetscher
        /// </summary>
        public SYVELIO.Dolmetscher EinDol { get; set; }

        /// <summary>.
        /// Status des letzten Funktionsaufrufes, "ok" bei Erfolg.
        /// </summary>
        public string AusStatus { get; set; }

        /// <summary>
        /// Anzahl der Warnungen
        /// </summary>
        public long AusWarnungen => m_nWarnungen;

        /// <summary>
        /// Anzahl der Fehler
        /// </summary>
        public long AusFehler => m_nFehler;

        /// <summary>
        /// Checked before each substance; when fgAbbruch is set, Rechnen aborts the transaction,
        /// sets a cancel text in AusStatus and returns false.
        /// </summary>
        public AbbruchKlasse AusAbbruch { get; set; }

        #endregion //Ein- und Ausgabe

        #region Konstruktor
        /// <summary>
        /// Konstruktor der Klasse FrachtBerechnung
        /// </summary>
        public FrachtBerechnung()
        {
            // Defaults setzen
            EinDBProvider = string.Empty;
            // Empty strings here are what Init tests to decide that provider or connection string
            // are missing when no open connection was supplied.
            EinSQLVerbindungsString = string.Empty;
            EinGMSFeld = new List<string>();
            EinJahreFeld = new List<int>();
            EinStoffeFeld = new List<string>();
            EinBeprobungsarten = new List<string>();
            EinProbenarten = new List<string>();
            AusStatus = "ok";
            // Turns off the factories' own error output; failures reach the caller through
            // AusStatus, which Rechnen copies from m_DB.AusStatus after a failed call.
            m_DB.FehlerMeldungAusgeben = false;
            m_DBPara.FehlerMeldungAusgeben = false;
            EinProtokollAusfuehrlich = true;
            m_StoppUhr.Start();
        }
        #endregion //Konstruktor

        /// <summary>
        /// Maskiert einfache Hochkommata für die Verwendung in SQL-Textliteralen.
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b; null becomes an empty string.
            return wert == null ? string.Empty : wert.Replace("'", "''");
        }

        /// <summary>
        /// Selektiert Gütemessstellen, Abflusspegel, Abflussmessungen, Gütemessungen
        /// und berechnet die Frachten. Die Ergebnisse und eventuelle Meldungen zum Rechenlauf
        /// werden in die Datenbank geschrieben. Die Ergebnisse können nach Ausführen ausgelesen werden.
        /// Die m_nFehler und m_nWarnungen enthalten die Anzahl der aufgetretenem Fehler bzw. Warnungen.
        /// </summary>
        public bool Rechnen()
        {
            string sSQL;

            // Init opens both databases, starts the transaction and creates the run row; nothing
            // below may run without the prepared commands it sets up.
            if (!Init())
            {
                return false;
            }

            // Berechnungen...
            int nAnzahl = EinGMSFeld.Count * EinJahreFeld.Count * EinStoffeFeld.Count;
            // The bar counts one step per station, year and substance combination; stations
            // skipped for gauge problems never advance it.
            if (EinProgressBar != null)
            {
                EinProgressBar.Minimum = 1;
                EinProgressBar.Maximum = nAnzahl;
                EinProgressBar.Value = 1;
            }

            // ... für alle Gütemessstellen
            HashSet<string> Meldung_Datum_einmalig = new HashSet<string>();
            // Keys of the form gauge id|date, kept for the whole run across all stations and
            // substances, so each missing-discharge message for a gauge and day is written only
            // once.
            foreach (string GUELmSt in EinGMSFeld)
            {
                // Abflusspegel Güte-Messstelle holen
                var GUELmSt_Abflusspegel = new List<Abflusspegel>();
                // Gauges of the station in id order; that order fixes the index i used for the
                // p{i}_ column aliases in the measurement query below.
                sSQL = string.Format(@"
SELECT 
  id_abflusspegel,
  COALESCE(umrechnungsfaktor, 0) AS umrechnungsfaktor 
FROM 
  {0}immissionsmodul.t_guetemessstellen_abflusspegel{0}
WHERE
  lawa_nr_guetemessstelle = '{1}'
ORDER BY
  id_abflusspegel ", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"", SqlText(GUELmSt));
                // On any query failure Rechnen returns false at once with the connection's status
                // text and does not abort the open transaction itself.
                if (!m_DB.SQLAbfrage(sSQL))
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                var Meldungen_gms = new List<Meldung>();
                using (var reader = m_DB.Reader)
                {
                    while (m_DB.Reader.Read())
                    {
                        Abflusspegel AbflPeg = new Abflusspegel();
                        AbflPeg.Id = m_DB.Reader[0].ToString();
                        AbflPeg.UmrechnungsFaktor = Convert.ToDouble(m_DB.Reader[1]);
                        // A missing or zero factor is only collected here; the messages are
                        // written after the reader is disposed.
                        if (AbflPeg.UmrechnungsFaktor == 0)
                        {
                            var m = new Meldung();
                            m.Erg.lawa_nr_guetemessstelle = GUELmSt;
                            m.meldung = EinDol.Ueb("UDV", "Abflusspegel") + " " + AbflPeg.Id + ": " +
                                       EinDol.Ueb("UDV", "Umrechnungsfaktor") + " = 0";
                            Meldungen_gms.Add(m);
                        }
                        GUELmSt_Abflusspegel.Add(AbflPeg);
                    }
                }

                // jetzt wird geschrieben was rein soll
                if (Meldungen_gms.Count > 0)
                {
                    foreach (Meldung m in Meldungen_gms)
                    {
                        MeldungSchreiben(m.Erg, m.meldung);
                    }
                    // Any gauge with factor 0 skips the station for all years and substances after
                    // writing one message per such gauge.
                    continue;
                }

                // A station without gauges gets one message and is skipped, so the division by the
                // gauge count further down never sees zero.
                if (GUELmSt_Abflusspegel.Count == 0)
                {
                    var Erg = new Ergebnis();
                    Erg.lawa_nr_guetemessstelle = GUELmSt;
                    MeldungSchreiben(Erg, EinDol.Ueb("UDV", "keine Abflusspegel zugeordnet"));
                    continue;
                }

                // ... für alle Jahre
                foreach (int Jahr in EinJahreFeld)
                {
                    // mittleren Abfluss für das Jahr berechnen
                    Double mqJahr = 0;
                    // mqJahr adds each gauge's yearly average times its factor without dividing by
                    // the gauge count, e.g. averages 4 and 6 with factors 0.5 give 2 + 3 = 5.
                    foreach (Abflusspegel aP in GUELmSt_Abflusspegel)
                    {
                        sSQL = string.Format(@"
SELECT 
  AVG(abfluss) 
FROM 
  {0}immissionsmodul.t_abflussmessungen{0}
WHERE 
      id_abflusspegel = '{1}' 
  AND {2} = {3} ", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"", SqlText(aP.Id), m_DBMS == DBMS.PostgreSQL ? "EXTRACT(YEAR FROM datum)" : "CAST(STRFTIME('%Y', datum) AS INTEGER)", Jahr);
                        if (!m_DB.SQLAbfrage(sSQL))
                        {
                            AusStatus = m_DB.AusStatus;
                            return false;
                        }

                        using (var reader = m_DB.Reader)
                        {
                            // AVG returns NULL when a gauge has no discharge rows in that year;
                            // such a gauge adds nothing to mqJahr and raises no message here.
                            if (m_DB.Reader.Read() && m_DB.Reader[0] != DBNull.Value)
                            {
                                mqJahr += Convert.ToDouble(m_DB.Reader[0]) * aP.UmrechnungsFaktor;
                            }
                        }
                    }

                    // ... für alle Stoffe
                    foreach (string Stoff in EinStoffeFeld)
                    {
                        if (AusAbbruch.fgAbbruch)
                        {
                            AusStatus = EinDol.Ueb("UDV", "Berechnung durch Anwender abgebrochen!");
                            m_DB.TransaktionAbbrechen();
                            return false;
                        }
                        // One result object per substance; messages created below point to the
                        // same object, so changes made through a message also change this result.
                        var Erg = new Ergebnis();
                        Erg.lawa_nr_guetemessstelle = GUELmSt;
                        Erg.jahr = Jahr;
                        Erg.stoff = Stoff;

                        if (EinProgressBar != null)
                        {
                            EinProgressBar.Increment(1);
                            // Processes pending window messages so the form stays responsive
                            // during the long loop.
                            Application.DoEvents();
                        }

                        var Meldungen = new List<Meldung>();

                        // schauen ob wenn mehr als eine Probenart vorhanden: alle dieselbe Probenart?
                        sSQL = string.Format(@"
SELECT DISTINCT 
  awprobenart.wert AS probenart, 
  awbeprobungsart.wert AS beprobungsart, 
  COUNT(*) AS anzahlguetemessungen 
FROM 
  {0}immissionsmodul.t_guetemessungen{0} gm LEFT JOIN {0}immissionsmodul.t_guetemessungen_stoffe{0} gms 
                                            ON        gm.id_stoff = gms.id 
                                            LEFT JOIN {0}metadaten.t_auswahlfelder{0} awprobenart 
                                            ON        awprobenart.thema = '{7}'
                                                      AND awprobenart.schluessel = gm.probenart 
                                            LEFT JOIN {0}metadaten.t_auswahlfelder{0} awbeprobungsart 
                                            ON        awbeprobungsart.thema = '{8}'
                                                      AND awbeprobungsart.schluessel = gm.beprobungsart 
WHERE 
      gm.lawa_nr_guetemessstelle = '{1}' 
  AND gms.stoffname = '{2}' 
  AND {3} = {4} 
  AND awprobenart.wert IN ({5})
  AND awbeprobungsart.wert IN ({6})
GROUP BY 
  1, 
  2 
ORDER BY 
  1, 
  2 ", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"", SqlText(GUELmSt), SqlText(Stoff), m_DBMS == DBMS.PostgreSQL ? "EXTRACT(YEAR FROM gm.datum)" : "CAST(STRFTIME('%Y', gm.datum) AS INTEGER)", Jahr, string.Join(", ", EinProbenarten.Select(pa => "'" + SqlText(pa) + "'")), string.Join(", ", EinBeprobungsarten.Select(pa => "'" + SqlText(pa) + "'")), SqlText(EinDol.Ueb("Immissionsmodul > Gütemessungen > Probenart")), SqlText(EinDol.Ueb("Immissionsmodul > Gütemessungen > Beprobungsart")));
                        if (!m_DB.SQLAbfrage(sSQL))
                        {
                            AusStatus = m_DB.AusStatus;
                            return false;
                        }

                        int nProben = 0;
                        using (var reader = m_DB.Reader)
                        {
                            while (m_DB.Reader.Read())
                            {
                                String probenart = m_DB.Reader[0].ToString();
                                String beprobungsart = m_DB.Reader[1].ToString();
                                int anzGuMessungen = Convert.ToInt32(m_DB.Reader[2]);
                                // Groups are joined with "  *  ", e.g. two groups give "A, B, 12
                                // Messungen  *  C, D, 3 Messungen".
                                if (!string.IsNullOrEmpty(Erg.Probe))
                                {
                                    Erg.Probe += "  *  ";
                                }

                                Erg.Probe += string.Format("{0}, {1}, {2} {3}", probenart, beprobungsart, anzGuMessungen,
                                    EinDol.Ueb("UDV", "Messungen"));
                                nProben++;
                            }
                        }

                        // More than one combination only produces a message and a warning prefix
                        // on Probe; the load is still computed from all of them together.
                        if (nProben > 1)
                        {
                            var m = new Meldung();
                            m.Erg = Erg;
                            m.Erg.stoff = Stoff;
                            m.meldung = EinDol.Ueb("UDV", "Probenart und Beprobungsart nicht eindeutig: ") + Erg.Probe;
                            Meldungen.Add(m);
                            Erg.Probe = EinDol.Ueb("UDV", "Warnung") + ": " + Erg.Probe;
                        }

                        // Window of days a mixed sample covers: with mischprobendauer 3 the window
                        // runs from the sample date to two days later; null or values below 1
                        // shrink it to the sample day alone.
                        string datumsbereich_PostgreSQL = "AND datum BETWEEN gm.datum AND gm.datum + GREATEST(COALESCE(gm.mischprobendauer - 1, 0), 0) ";
                        string datumsbereich_SQLite = "AND DATE(datum) BETWEEN DATE(gm.datum) AND DATE(gm.datum, '+' || MAX(COALESCE(gm.mischprobendauer - 1, 0), 0) || ' days') ";

                        // Null or values below 1 are read as 1, so a single-day sample expects
                        // exactly one discharge date in its window.
                        string mischprobendauer_PostgreSQL = "GREATEST(COALESCE(gm.mischprobendauer, 1), 1) AS mischprobendauer";
                        string mischprobendauer_SQLite = "MAX(COALESCE(gm.mischprobendauer, 1), 1) AS mischprobendauer";

                        // Güte-Messungen lesen
                        sSQL =
                            string.Format(
                                @"
SELECT 
  gm.datum,
  gm.messwert,
  gm.probenart, 
  gm.beprobungsart,
  gm.bestimmungsgrenze,
  gm.bezug_bg,
  gm.einheit,
  {0} ", m_DBMS == DBMS.PostgreSQL ? mischprobendauer_PostgreSQL : mischprobendauer_SQLite);
                        // Werte für alle Abflusspegel, die dieser Güte-Messstelle zugeordnet sind:
                        for (int iPeg = 0; iPeg < GUELmSt_Abflusspegel.Count; iPeg++)
                        {
                            Abflusspegel aP = GUELmSt_Abflusspegel[iPeg];
                            string sql =
                                string.Format(
                                    @"
  ( 
    SELECT
      AVG(abfluss)
    FROM
      {0}immissionsmodul.t_abflussmessungen{0} am
    WHERE
      id_abflusspegel = '{2}'
      {4}
  ) AS p{1}_abfluss,
  (
    SELECT
      COUNT(DISTINCT datum)
    FROM
      {0}immissionsmodul.t_abflussmessungen{0} am
    WHERE
      id_abflusspegel = '{2}'
      {4}
  ) AS p{1}_messungen,
  {3} AS p{1}_faktor", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"", iPeg, SqlText(aP.Id),
                                    aP.UmrechnungsFaktor.ToString(NumberFormatInfo.InvariantInfo), m_DBMS == DBMS.PostgreSQL ? datumsbereich_PostgreSQL : datumsbereich_SQLite);
                            sSQL += ", " + sql;
                        }
                        // Same station, substance, year and type filters as the grouping query
                        // above, so both queries see the same rows; rows come sorted by date.
                        String sqlWhere = string.Format(@"
FROM 
  {0}immissionsmodul.t_guetemessungen{0} gm LEFT JOIN {0}immissionsmodul.t_guetemessungen_stoffe{0} gms
                                            ON        gms.id = gm.id_stoff
                                            LEFT JOIN {0}metadaten.t_auswahlfelder{0} awprobenart 
                                            ON        awprobenart.thema = '{7}'
                                                      AND awprobenart.schluessel = gm.probenart 
                                            LEFT JOIN {0}metadaten.t_auswahlfelder{0} awbeprobungsart 
                                            ON        awbeprobungsart.thema = '{8}'
                                                      AND awbeprobungsart.schluessel = gm.beprobungsart 
WHERE
      gm.lawa_nr_guetemessstelle = '{1}'
  AND gms.stoffname = '{2}'
  AND {3} = {4}
  AND awprobenart.wert IN ({5})
  AND awbeprobungsart.wert IN ({6})
ORDER BY
  1 ", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"", SqlText(GUELmSt), SqlText(Stoff), m_DBMS == DBMS.PostgreSQL ? "EXTRACT(YEAR FROM gm.datum)" : "CAST(STRFTIME('%Y', gm.datum) AS INTEGER)", Jahr, string.Join(", ", EinProbenarten.Select(pa => "'" + SqlText(pa) + "'")), string.Join(", ", EinBeprobungsarten.Select(pa => "'" + SqlText(pa) + "'")), SqlText(EinDol.Ueb("Immissionsmodul > Gütemessungen > Probenart")), SqlText(EinDol.Ueb("Immissionsmodul > Gütemessungen > Beprobungsart")));
                        sSQL += sqlWhere;
                        if (!m_DB.SQLAbfrage(sSQL))
                        {
                            AusStatus = m_DB.AusStatus;
                            return false;
                        }

                        // Accumulators for a flow-weighted mean: the numerator sums concentration
                        // times daily discharge, the denominator sums the daily discharges.
                        double dErgeb_zaehler = 0;
                        double dErgeb_nenner = 0;
                        int Guete_Messungen = 0;

                        // Set to false as soon as any sample lacks discharge data for any gauge;
                        // the substance then gets messages but no result row.
                        bool AbflussOK = true;

                        using (var reader = m_DB.Reader)
                        {
                            while (m_DB.Reader.Read())
                            {
                                // Counted for every row read, including rows whose discharge is
                                // incomplete.
                                Guete_Messungen++;
                                //Mischprobendauer berücksichtigen
                                DateTime Datum_Probenahme = Convert.ToDateTime(m_DB.Reader["datum"]);
                                Double Messwert_Guete = Convert.ToDouble(m_DB.Reader["messwert"]);
                                Double BG_Guete = Convert.ToDouble(m_DB.Reader["bestimmungsgrenze"]);
                                Boolean bezugBG = Convert.ToBoolean(m_DB.Reader["bezug_bg"]);
                                String Einh_Guete = m_DB.Reader["einheit"].ToString();
                                int Misch_Dauer = Convert.ToInt32(m_DB.Reader["mischprobendauer"]);
                                // Messwerte und Bestimmungsgrenze in µg/l nach mg/l umrechnen
                                if (Einh_Guete == "µg/l")
                                {
                                    Messwert_Guete /= 1000;
                                    BG_Guete /= 1000;
                                }

                                // Runs after the unit conversion, so a limit of 10 µg/l gives 0.01
                                // mg/l and a replacement value of 0.005 mg/l.
                                if (bezugBG)
                                {
                                    Messwert_Guete = BG_Guete / 2;
                                }

                                // Güte/Abfluss des entsprechenden Tages ermitteln, für jeden Abflusspegel den entsprechenden Wert
                                Double mittl_Abfluss_fuer_Mischprobe = 0;
                                for (int iPeg = 0; iPeg < GUELmSt_Abflusspegel.Count; iPeg++)
                                {
                                    Abflusspegel aP = GUELmSt_Abflusspegel[iPeg];
                                    Boolean Meldung_erfolgt = false;
                                    // sSQL is reused here as scratch text; a NULL average arrives
                                    // as DBNull, whose text is empty, and that marks the gauge as
                                    // missing for this sample.
                                    sSQL = m_DB.Reader[string.Format("p{0}_abfluss", iPeg)].ToString();
                                    Double Abfluss = 0;
                                    if (string.IsNullOrEmpty(sSQL))
                                    {
                                        AbflussOK = false;
                                        // Key gauge id|date; the short date format follows the
                                        // current culture, which is fine because the key is only
                                        // compared within this run.
                                        sSQL = aP.Id + "|" + Datum_Probenahme.ToShortDateString();
                                        if (!Meldung_Datum_einmalig.Contains(sSQL))
                                        {
                                            Meldung_Datum_einmalig.Add(sSQL);
                                            var m = new Meldung();
                                            m.Erg = Erg;
                                            // Clears the substance on the shared result object, so
                                            // MeldungSchreiben stores a null substance for these
                                            // rows.
                                            m.Erg.stoff = string.Empty;
                                            m.datum = Datum_Probenahme;
                                            m.meldung = string.Format(EinDol.Ueb("UDV", "Abflusspegel {0}: fehlende Messung"), aP.Id);
                                            Meldungen.Add(m);
                                        }
                                        Meldung_erfolgt = true;
                                        Abfluss = 0;
                                    }
                                    else
                                    {
                                        Abfluss = Convert.ToDouble(m_DB.Reader[string.Format("p{0}_abfluss", iPeg)]);
                                    }

                                    int nUmlaeufe = Convert.ToInt32(m_DB.Reader[string.Format("p{0}_messungen", iPeg)]);
                                    // Detects incomplete windows, e.g. mischprobendauer 3 but only
                                    // 2 discharge dates found; it is not checked again when the
                                    // gauge was already reported as missing.
                                    if (nUmlaeufe != Misch_Dauer && !Meldung_erfolgt)
                                    {
                                        AbflussOK = false;
                                        sSQL = aP.Id + "|" + Datum_Probenahme.ToShortDateString();
                                        if (!Meldung_Datum_einmalig.Contains(sSQL))
                                        {
                                            Meldung_Datum_einmalig.Add(sSQL);
                                            var m = new Meldung();
                                            m.Erg = Erg;
                                            m.Erg.stoff = string.Empty;
                                            m.datum = Datum_Probenahme;
                                            m.meldung = string.Format(EinDol.Ueb("UDV", "fehlende Abflussmessungen: Mischprobendauer {0} Tage, {1} Abflussmessungen gefunden"), Misch_Dauer, nUmlaeufe);
                                            Meldungen.Add(m);
                                        }
                                    }
                                    // Bestimmung des mittleren Tagesabflusses für eine Probe: Mittel der Abflüsse über alle Umlaufzeiten
                                    // Faktoren nach Kenngrößenkatalog (alle Abflusspegel müssen berücksichtigt werden)
                                    mittl_Abfluss_fuer_Mischprobe += Abfluss * aP.UmrechnungsFaktor;
                                }
                                // der tägl. mittlere Gesamt-Abfluss -> Mittel der Abflüsse der zugeordneten Abflusspegel
                                Double Q_Tag = mittl_Abfluss_fuer_Mischprobe / GUELmSt_Abflusspegel.Count;
                                dErgeb_nenner += Q_Tag;
                                dErgeb_zaehler += Messwert_Guete * Q_Tag;
                            }
                        }

                        // alle neu gesammelten Meldungen schreiben
                        foreach (Meldung m in Meldungen)
                        {
                            MeldungSchreiben(m.Erg, m.datum, m.meldung);
                        }

                        // erst mal Konsistenz prüfen:
                        if (Guete_Messungen == 0)
                        {
                            continue; // weiter zum nächsten Stoff
                        }

                        if (!AbflussOK)
                        {
                            continue; // weiter zum nächsten Stoff
                        }

                        // aber wenn OK, dann rechnen:
                        double dFracht_t = (mqJahr * dErgeb_zaehler / dErgeb_nenner) * FRACHTBERECHNUNG_FAKTOR4 *
                                           FRACHTBERECHNUNG_FAKTOR5;

                        // Ergebnisse und Meldungen in die Datenbank schreiben
                        Erg.mq_jahr = mqJahr;
                        Erg.fracht = dFracht_t;
                        Erg.anzahl_messungen = Guete_Messungen;
                        // A failed insert ends the run with AusStatus holding the exception
                        // message and stack trace.
                        if (!ErgebnisseSchreiben(Erg))
                        {
                            return false;
                        }
                    }
                }
            }

            // Ergebnisse als richtig abspeichern
            sSQL = string.Format(@"
UPDATE 
  {3}immissionsmodul.t_rechenlaeufe{3} 
SET 
  anzahl_fehler = {0}, 
  rechenzeit = {1} 
WHERE 
  id = {2}", m_nFehler, Convert.ToInt32(m_StoppUhr.ElapsedMilliseconds / 1000), m_RechenlaufId, m_DBMS == DBMS.SQLite ? "\"" : "");
            if (!m_DB.SQLAktion(sSQL))
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // alles in Ordnung
            m_DB.TransaktionBeenden();

            // Any message counts as an error, so this branch wins whenever at least one message
            // was written.
            if (m_nFehler > 0)
            {
                AusStatus = string.Format("{0} " + EinDol.Ueb("UDV", "Fehler gefunden!") + "\n\n" + EinDol.Ueb("UDV", "Näheres im Protokoll zu Rechenlauf") + ": {1}", m_nFehler, m_RechenlaufId);
            }
            else if (m_nWarnungen > 0)
            {
                AusStatus = EinDol.Ueb("UDV", "keine Fehler gefunden!") + "\n\n" + EinDol.Ueb("UDV", "es gibt aber einige Warnungen");
            }
            else
            {
                AusStatus = "ok";
            }

            return true;
        }

        /// <summary>
        /// Order matters: a translator must exist before any status text is built, the connection
        /// inputs are checked before connecting, and InitDatenbank comes last because it starts the
        /// transaction.
        /// </summary>
        private bool Init()
        {
            // Berechnung Fracht
            if (EinDol == null)
            {
                EinDol = new SYVELIO.Dolmetscher();
            }

            // Verbindung zur Datenbank überprüfen oder herstellen
            if (m_DB.Verbindung == null || m_DB.Verbindung.State != ConnectionState.Open)
            {
                // Datenbank-Provider
                if (EinDBProvider == string.Empty)
                {
                    AusStatus = EinDol.Ueb("UDV", "kein Datenbank-Provider definiert!");
                    return false;
                }

                // Verbindungsstring
                if (EinSQLVerbindungsString == string.Empty)
                {
                    AusStatus = EinDol.Ueb("UDV", "kein Datenbank-Verbindungsstring definiert!");
                    return false;
                }
            }
            else
            {
                // With an open connection supplied through EinDB, the dialect is taken from the
                // provider name: anything containing SQLite, case-insensitive, means SQLite,
                // everything else PostgreSQL.
                m_DBMS = Regex.IsMatch(m_DB.Provider, "SQLite", RegexOptions.IgnoreCase) ? DBMS.SQLite : DBMS.PostgreSQL;
            }

            // Only the station list is checked; an empty year or substance list simply yields no
            // loop passes.
            if (EinGMSFeld.Count == 0)
            {
                AusStatus = EinDol.Ueb("UDV", "keine Analysegebiete definiert!");
                return false;
            }

            if (!InitParameterDatenbank())
            {
                return false;
            }

            if (!InitDatenbank())
            {
                return false;
            }

            return true;
        }

        private bool InitParameterDatenbank()
        {
            string sAssemblyPfad = Assembly.GetExecutingAssembly().Location;
            // Path of an .mdb file in the assembly's folder with the assembly's base name.
            string MdbFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sAssemblyPfad), System.IO.Path.GetFileNameWithoutExtension(sAssemblyPfad) + ".mdb");
            // Asks the helper for a Jet OLE DB provider string, which is placed in front of the
            // connection string.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out string Provider);
            string sVerbindungsString = string.Format("{0};Persist Security Info=False;Data Source={1};User Id=admin", Provider, MdbFile);
            if (!m_DBPara.Verbinden("System.Data.OleDb", sVerbindungsString))
            {
                AusStatus = string.Format(EinDol.Ueb("UDV", "kann '{0}' nicht öffnen"), MdbFile);
                return false;
            }

            return true;
        }

        private bool InitDatenbank()
        {
            if (m_DB.Verbindung == null || m_DB.Verbindung.State != ConnectionState.Open)
            {
                // Connects only when no open connection is present; otherwise the supplied
                // connection's provider and connection string are copied into the inputs, which
                // keeps the SQLite check below correct.
                if (!m_DB.Verbinden(EinDBProvider, EinSQLVerbindungsString))
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }
            }
            else
            {
                EinDBProvider = m_DB.Provider;
                EinSQLVerbindungsString = m_DB.VerbindungsString;
            }
            if (Regex.IsMatch(EinDBProvider, "SQLite", RegexOptions.IgnoreCase))
            {
                m_DBMS = DBMS.SQLite;
                // Raises the SQLite page cache for this connection before the many queries of the
                // run.
                m_DB.SQLAktion("PRAGMA cache_size = 265000");
            }


            // Everything that follows, including the run row, results and messages, belongs to
            // this transaction until Rechnen commits it or it is aborted.
            m_DB.TransaktionBeginnen();

            string sJahre = string.Empty;
            // Sorts the caller's list in place, so Rechnen also loops over years in ascending
            // order; e.g. 2012, 2010 becomes "2010,2012".
            EinJahreFeld.Sort();
            foreach (int i in EinJahreFeld)
            {
                if (sJahre != string.Empty)
                {
                    sJahre += ",";
                }

                sJahre += i.ToString();
            }

            // Also sorted in place, so substances are processed alphabetically; they are stored
            // comma-joined in the run row.
            EinStoffeFeld.Sort();
            string sStoffe = string.Join(",", EinStoffeFeld.ToArray());

            string sSQL = string.Empty;
            if (m_DBMS == DBMS.PostgreSQL)
            {
                sSQL =
                    string.Format(
                        @"insert into immissionsmodul.t_rechenlaeufe ( datum, anwender, anzahl_guetemessstellen, Jahre, Stoffe ) select now(), '{0}', {1}, '{2}', '{3}' ",
                        SqlText(Environment.UserName), EinGMSFeld.Count, sJahre, SqlText(sStoffe));
            }
            else
            {
                // SQLite path picks the next id before inserting; an empty table gives 1.
                sSQL = "select coalesce(max(id)+1, 1) as id from [immissionsmodul.t_rechenlaeufe]";
                if (!m_DB.SQLAbfrage(sSQL))
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                if (m_DB.Reader.Read())
                {
                    m_RechenlaufId = Convert.ToInt32(m_DB.Reader["id"]);
                    m_DB.Reader.Close();
                }

                sSQL =
                    string.Format(
                        @"insert into [immissionsmodul.t_rechenlaeufe] ( datum, anwender, anzahl_guetemessstellen, Jahre, Stoffe, id ) select datetime('now', 'localtime' ), '{0}', {1}, '{2}', '{3}', {4} ",
                        SqlText(Environment.UserName), EinGMSFeld.Count, sJahre, SqlText(sStoffe), m_RechenlaufId);
            }

            if (!m_DB.SQLAktion(sSQL))
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            if (m_DBMS == DBMS.PostgreSQL)
            {
                // PostgreSQL path inserts without an id and then reads the largest id inside the
                // same transaction to learn the run id.
                sSQL = "select coalesce(max(id), 1) as id from immissionsmodul.t_rechenlaeufe";
                if (!m_DB.SQLAbfrage(sSQL))
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                if (m_DB.Reader.Read())
                {
                    m_RechenlaufId = Convert.ToInt32(m_DB.Reader["id"]);
                    m_DB.Reader.Close();
                }
            }

            // Schreiben Ergebnisse in die Datenbank
            sSQL = string.Format(@"
INSERT INTO {0}immissionsmodul.t_rechenlauf_ergebnisse{0}
(id_rechenlauf, lawa_nr_guetemessstelle, jahr, stoff, anzahl_messungen, probe, mq_jahr, fracht)
VALUES 
(:id_rechenlauf, :lawa_nr_guetemessstelle, :jahr, :stoff, :anzahl_messungen, :probe, :mq_jahr, :fracht)", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"");
            // Command bound to the open connection; the parameters below must keep these names
            // because the write methods address them by name.
            m_CmdErgebnisse = m_DB.Verbindung.CreateCommand();
            m_CmdErgebnisse.CommandText = sSQL;

            DbParameter oPara;
            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "id_rechenlauf";
            oPara.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "lawa_nr_guetemessstelle";
            oPara.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "jahr";
            oPara.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "stoff";
            oPara.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "anzahl_messungen";
            oPara.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "probe";
            oPara.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "mq_jahr";
            oPara.DbType = DbType.Double;
            m_CmdErgebnisse.Parameters.Add(oPara);

            oPara = m_CmdErgebnisse.CreateParameter();
            oPara.ParameterName = "fracht";
            oPara.DbType = DbType.Double;
            m_CmdErgebnisse.Parameters.Add(oPara);


            // Schreiben Meldungen in die Datenbank
            sSQL = string.Format(@"
INSERT INTO {0}immissionsmodul.t_rechenlauf_meldungen{0}
( id_rechenlauf, lawa_nr_guetemessstelle, stoff, datum, meldung)
VALUES 
(:id_rechenlauf, :lawa_nr_guetemessstelle, :stoff, :datum, :meldung)", m_DBMS == DBMS.PostgreSQL ? string.Empty : "\"");
            m_CmdMeldungen = m_DB.Verbindung.CreateCommand();
            m_CmdMeldungen.CommandText = sSQL;

            oPara = m_CmdMeldungen.CreateParameter();
            oPara.ParameterName = "id_rechenlauf";
            oPara.DbType = DbType.Int32;
            m_CmdMeldungen.Parameters.Add(oPara);

            oPara = m_CmdMeldungen.CreateParameter();
            oPara.ParameterName = "lawa_nr_guetemessstelle";
            oPara.DbType = DbType.String;
            m_CmdMeldungen.Parameters.Add(oPara);

            oPara = m_CmdMeldungen.CreateParameter();
            oPara.ParameterName = "stoff";
            oPara.DbType = DbType.String;
            m_CmdMeldungen.Parameters.Add(oPara);

            oPara = m_CmdMeldungen.CreateParameter();
            oPara.ParameterName = "datum";
            oPara.DbType = DbType.DateTime;
            m_CmdMeldungen.Parameters.Add(oPara);

            oPara = m_CmdMeldungen.CreateParameter();
            oPara.ParameterName = "meldung";
            oPara.DbType = DbType.String;
            m_CmdMeldungen.Parameters.Add(oPara);

            return true;
        }

        /// <summary>
        /// Copies one result into the prepared command; on an exception AusStatus gets message and
        /// stack trace and false is returned, leaving the transaction open.
        /// </summary>
        private bool ErgebnisseSchreiben(Ergebnis Erg)
        {
            // Rebinds to the current connection before each run of the command.
            m_CmdErgebnisse.Connection = m_DB.Verbindung;

            m_CmdErgebnisse.Parameters["id_rechenlauf"].Value = m_RechenlaufId;
            m_CmdErgebnisse.Parameters["lawa_nr_guetemessstelle"].Value = Erg.lawa_nr_guetemessstelle;
            m_CmdErgebnisse.Parameters["jahr"].Value = Erg.jahr;
            m_CmdErgebnisse.Parameters["stoff"].Value = Erg.stoff;
            m_CmdErgebnisse.Parameters["anzahl_messungen"].Value = Erg.anzahl_messungen;
            m_CmdErgebnisse.Parameters["probe"].Value = Erg.Probe;
            m_CmdErgebnisse.Parameters["mq_jahr"].Value = Erg.mq_jahr;
            m_CmdErgebnisse.Parameters["fracht"].Value = Erg.fracht;

            try
            {
                m_CmdErgebnisse.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + " " + ex.StackTrace;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one message row; an empty substance and a default date become database nulls, and
        /// every successful write counts as one error.
        /// </summary>
        private bool MeldungSchreiben(Ergebnis Erg, DateTime DatumGueteMessung, string Meldung)
        {
            m_CmdMeldungen.Connection = m_DB.Verbindung;

            m_CmdMeldungen.Parameters["id_rechenlauf"].Value = m_RechenlaufId;
            m_CmdMeldungen.Parameters["lawa_nr_guetemessstelle"].Value = Erg.lawa_nr_guetemessstelle;
            if (string.IsNullOrEmpty(Erg.stoff))
            {
                m_CmdMeldungen.Parameters["stoff"].Value = DBNull.Value;
            }
            else
            {
                m_CmdMeldungen.Parameters["stoff"].Value = Erg.stoff;
            }

            if (DatumGueteMessung == default(DateTime))
            {
                m_CmdMeldungen.Parameters["datum"].Value = DBNull.Value;
            }
            else
            {
                m_CmdMeldungen.Parameters["datum"].Value = DatumGueteMessung;
            }

            m_CmdMeldungen.Parameters["meldung"].Value = Meldung;

            try
            {
                m_CmdMeldungen.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + " " + ex.StackTrace;
                return false;
            }

            // Raised only after a successful insert; a failed insert sets AusStatus but Rechnen
            // continues without checking the return value.
            m_nFehler++;
            return true;
        }

        /// <summary>
        /// Same as the dated overload but always stores a null date; used for station-level
        /// messages.
        /// </summary>
        private bool MeldungSchreiben(Ergebnis Erg, string Meldung)
        {
            m_CmdMeldungen.Connection = m_DB.Verbindung;

            m_CmdMeldungen.Parameters["id_rechenlauf"].Value = m_RechenlaufId;
            m_CmdMeldungen.Parameters["lawa_nr_guetemessstelle"].Value = Erg.lawa_nr_guetemessstelle;
            if (string.IsNullOrEmpty(Erg.stoff))
            {
                m_CmdMeldungen.Parameters["stoff"].Value = DBNull.Value;
            }
            else
            {
                m_CmdMeldungen.Parameters["stoff"].Value = Erg.stoff;
            }

            m_CmdMeldungen.Parameters["datum"].Value = DBNull.Value;

            m_CmdMeldungen.Parameters["meldung"].Value = Meldung;

            try
            {
                m_CmdMeldungen.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + " " + ex.StackTrace;
                return false;
            }

            m_nFehler++;
            return true;
        }

        /// <summary>
        /// Chooses the SQL dialect for all statements; set in Init for a supplied open connection
        /// and in InitDatenbank when the provider name contains SQLite.
        /// </summary>
        public DBMS m_DBMS;

        #region IDisposable

        private bool _disposed;

        /// <summary>
        /// Standard dispose pattern; the _disposed flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (m_DB.Verbindung != null && m_DB.Verbindung.State == ConnectionState.Open)
                    {
                        // An open transaction is rolled back through TransaktionAbbrechen before the
                        // connection closes.
                        m_DB.TransaktionAbbrechen();
                        m_DB.Verbindung.Close();
                    }

                    // The parameter connection only needs closing, since no transaction is started
                    // on it.
                    if (m_DBPara.Verbindung != null && m_DBPara.Verbindung.State == ConnectionState.Open)
                    {
                        m_DBPara.Verbindung.Close();
                    }
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Suppresses finalization because the managed connections are already released here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable
    }
}
