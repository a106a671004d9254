/*
 * Runs one full calculation. It loops over every entry of m_Zeiten (a year or a balance period)
 * and every catchment in EinEinzugsgebiete. For each catchment it loads input values and builds a
 * work list of the point sources valid in that year, followed by the area itself. It then
 * evaluates the formulas of each calculation path in step order, once per substance where variable
 * families apply. Variables come from m_alleVariablen or from more_-prefixed functions. Each
 * result goes to a muWrapper parser, is stored back into m_alleVariablen and is written through
 * ProtokollSchreiben and ErgebnisseSchreiben. With groundwater transfer enabled, the whole loop
 * runs a second time so later results can use first-pass values kept in m_GWTrans_Werte. Finally
 * the run record is updated with counts and elapsed time, the transaction is ended and, for year
 * runs without errors, buffered results go to PostgresBulkCopy.
 */
namespace MoRE.Rechenkern
{
    using muWrapper;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using MelleLor;
    using log4net;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.Utils;

    public partial class Rechenkern : IDisposable
    {
        /// <summary>
        /// Returns false as soon as initialisation, reading input data, a database statement,
        /// writing protocol or results, or the bulk copy fails, and also when the user aborts. It
        /// returns true when the loops finish, even if formula errors were counted in m_nFehler;
        /// the summary for the caller is left in AusStatus.
        /// </summary>
        public bool Rechnen()
        {
            // The start and end banners bracket every run in the log, so all messages written in
            // between can be assigned to one calculation.
            if (this.m_logInfoEnabled)
            {
                m_logger.Info("**************************** Start der Berechnung ****************************");
            }
            if (m_logDebugEnabled)
            {
                m_logger.Debug("In Rechnen()");
            }

            // Jahre und Variablen
            int iJahr = 0; // das aktuelle Jahr
            // Per-variable "value found" flag for the special more_ functions. It is reset before
            // each variable; if it is still false after a lookup, the variable is handed to the
            // parser as NaN.
            bool bloWäre1 = false;
            // Shared scratch value. It holds the resolved value of the current variable, the
            // parser result, and the running sum while point-source aggregates are being added up.
            double dblErgebnis = 0;
            // Reused for several purposes. During variable resolution it picks up the
            // variable-family suffix for the current substance, which later becomes part of the
            // result variable name; at the end it also holds SQL text. Because of that carry-over,
            // the order of the assignments below matters.
            string strDummy;
            string strSql;
            // Substances for the current calculation path. It is cleared and refilled for every
            // path, and every formula of that path is evaluated once per entry.
            List<string> lstStoffe = new List<string>();
            // Collects name and value of every variable fed to the parser for the verbose
            // protocol. A SortedDictionary is used so the variables appear alphabetically, with
            // one entry per name.
            SortedDictionary<string, double> sdictDummy = new SortedDictionary<string, double>();

            // m_StoppUhr auf Startstellung
            if (!m_StoppUhr.IsRunning) m_StoppUhr.Start();

            // InitDBZugriff; Initialisierung des DB- bzw. File-Zugriffs
            if (!Init()) return false;

            // Anzeige zur Berechnung
            double dblzaehl = m_Zeiten.Count * EinEinzugsgebiete.Count;
            // The progress bar counts one step per catchment per time entry per pass. Example: 3
            // years and 10 catchments give 30 steps, or 60 steps when groundwater transfer forces
            // two passes.
            if (m_fgGWTransfer) dblzaehl = dblzaehl * 2;

            // The bar is optional. It starts at 1 and is incremented once per catchment inside the
            // loops below; the double count is cast to int for Maximum.
            if (EinProgressBar != null)
            {
                EinProgressBar.Minimum = 1;
                EinProgressBar.Maximum = (int)(dblzaehl);
                EinProgressBar.Value = 1;
            }
            // Number of passes over all time entries and catchments: one normally, two with
            // groundwater transfer, because more_gwtrans_ values of the target areas can only be
            // completed once every area has first-pass results.
            int iMaxDurchlauf = 1;
            if (m_fgGWTransfer) iMaxDurchlauf = 2; // muss 2 x die Berechnung durchlaufen werden
            // m_iDurchlauf is a field, not a local, because the more_gwtrans_ handling and the
            // first-pass storage into m_GWTrans_Werte both test which pass is running.
            m_iDurchlauf = 1;


            // Los gehts: Laeuft 2x wenn Grundwasser dabei ist
            while (m_iDurchlauf <= iMaxDurchlauf)
            {

                // Jahr oder Bilanzzeitraum  -------------------------------------------------
                foreach (string sJahreBilanzzeitraum in m_Zeiten)
                {
                    // In balance-period mode only the split factors for the period taken from
                    // m_Bilanzzeitraeume are prepared. iJahr is assigned only on the year
                    // branches, not here.
                    if (m_fgBilanzzeitraum)
                    {
                        // Any failure while preparing split factors ends the whole run with false.
                        if (!InitSplitFaktoren(m_Bilanzzeitraeume[sJahreBilanzzeitraum])) return false;
                    }
                    else
                    {
                        // In year mode the time entry must be an integer string; Convert.ToInt32
                        // throws on anything else. Area data for the year is read first, then
                        // point-source data if the stack includes point sources, then split
                        // factors if loads are computed.
                        iJahr = Convert.ToInt32(sJahreBilanzzeitraum);
                        if (!EingangsDatenFlaechenJahrLesen(iJahr)) return false;
                        if (m_fgRechenstapelMitPunktquellen)
                            if (!EingangsDatenPQJahrLesen(iJahr)) return false;
                        if (m_fgFrachtBerechnung)
                            if (!InitSplitFaktoren(iJahr)) return false;
                    }

                    // Einzugsgebietsschleife --------------------------------------------
                    // vorbereiten 
                    if (m_fgFrachtBerechnung)
                    {
                        // Load values are keyed by "areaId|variable" and cleared for each time
                        // entry, so upstream sums only see areas already processed in the same
                        // year or period. An upstream area that comes later in EinEinzugsgebiete
                        // contributes 0.
                        m_FrachtBerechnungsWerte.Clear();
                    }


                    // Catchment ids are long, but the point-source, upstream and groundwater maps
                    // are keyed by int, so the id is cast wherever those maps are used.
                    foreach (long longEinzugsgebietId in EinEinzugsgebiete)
                    {
                        // Abfragen die Anwendersicht auf den Rechenkern abbrechen ------------
                        if (AusAbbruch.fgAbbruch)
                        {
                            // The abort flag is checked once per catchment. On abort the status
                            // message is set, the open transaction is rolled back through
                            // TransaktionAbbrechen, and false is returned.
                            AusStatus = this.EinDol.Ueb("UDV", "Berechnung durch Anwender abgebrochen!");
                            m_DB.TransaktionAbbrechen();
                            return false;
                        }

                        // Protokoll entleeren
                        m_Protokoll.Init();
                        // The protocol is reset and tagged with the catchment before anything is
                        // computed. The point-source aggregates are zeroed so that sums never
                        // carry over from the previous catchment; the keys are copied with ToList
                        // so the values can be overwritten while iterating.
                        m_Protokoll.FlaechenId = longEinzugsgebietId;
                        foreach (string strVar in m_PunktquellenVariablenAggregate.Keys.ToList())
                            m_PunktquellenVariablenAggregate[strVar] = 0.0d;

                        // The protocol records either the period label or the year, depending on
                        // the mode, so each protocol row can be assigned to its time entry.
                        if (m_fgBilanzzeitraum)
                        {
                            m_Protokoll.Bilanzzeitraum = sJahreBilanzzeitraum;
                        }
                        else
                        {
                            // Same conversion as at the top of the time loop; iJahr is used later
                            // by MORE_CALC_YEAR, by the validity check of point sources and by the
                            // year filter on m_GWTrans_Werte.
                            iJahr = Convert.ToInt32(sJahreBilanzzeitraum);
                            m_Protokoll.Jahr = iJahr;
                        }

                        // Status zum User
                        if (EinProgressBar != null)
                        {
                            // DoEvents lets the form repaint and process input between catchments,
                            // which is also the only point where a user abort set through
                            // AusAbbruch can become visible to the check above.
                            EinProgressBar.Increment(1);
                            Application.DoEvents();
                        }

                        //_________________________________________________________________________
                        // 1. Berechnung ID -------------------------------
                        //_________________________________________________________________________

                        // Punktquellenzuordnung

                        // Liste der Objekte, die in diesem Durchgang 
                        // berechnet werden müssen
                        var lstObjekteInfo = new List<ObjektInfo>();

                        // Falls es zu diesem Einzugsgebiet Punktquellen gibt  
                        if (m_fgRechenstapelMitPunktquellen && m_PunktQuellenZuFlaechen.ContainsKey((int)longEinzugsgebietId))
                        {
                            // Gueltigkeit einer gefundenen Punktquelle ermittlen
                            foreach (PunktQuelle PunktQuelleLokal in m_PunktQuellenZuFlaechen[(int)longEinzugsgebietId])
                            {
                                // ist die Punktquelle im aktuellen Jahr gueltig, ja / nein
                                bool gToDo = false;
                                // ','	Trennzeichen fuer Jahresgruppen im Eingabestring
                                // ';'	Alternatives Trennzeichen fuer Jahresgruppen im Eingabestring
                                char[] charArray = new char[2] { ',', ';' };
                                // z.B. Jahresgruppen-Bsp: "1990,1995,2000-2010;2020-2030"
                                // Jahresgruppe kann einzeln oder als Bereich eingegeben werden

                                // einzelne Jahresgruppen der Gueltigkeit der PK Splitten anhand der oben gesetzten Trennzeichen
                                foreach (string gs in PunktQuelleLokal.Gueltigkeit.Split(charArray))
                                {
                                    // Bindestrich ist Trennzeichen fuer den Eingabebereich einer Jahresgruppe
                                    string[] strYears = gs.Split('-');
                                    // es gibt nur ein Jahr z.B. "1990"
                                    if (strYears.Length == 1)
                                    {
                                        // leere Jahresgruppe
                                        if (string.IsNullOrEmpty(strYears[0]))
                                        {
                                            // An empty group, such as the one produced by the
                                            // trailing comma in "1990," or an empty Gueltigkeit
                                            // string, logs a warning and stops scanning the
                                            // remaining groups. Example: "1990,,2000" with year
                                            // 2000 never reaches 2000, so the source is skipped.
                                            if (m_Protokoll.Status.Length != 0)
                                                m_Protokoll.Status.Append("\n\n");
                                            // The warning names the point-source id; the message
                                            // text is routed through EinDol.Ueb with the UDV key,
                                            // as are all user-visible messages in this method.
                                            m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Warnung: Kein Gültigkeitsjahr für Punktquelle {0} angegeben!"), PunktQuelleLokal.PunktquellenId);
                                            ++m_nWarnungen;
                                            // The warning is written to the protocol immediately;
                                            // the boolean result of ProtokollSchreiben is not
                                            // checked here, unlike the later calls that abort the
                                            // run.
                                            ProtokollSchreiben();
                                            break;
                                        }
                                        // Test, ob es sich um ein gueltiges Datenfeld handelt
                                        int intDummy;
                                        // A single year that is not an integer, such as "19x0",
                                        // logs a warning and also stops the scan of this source's
                                        // remaining groups.
                                        if (!int.TryParse(strYears[0], out intDummy))
                                        {
                                            if (m_Protokoll.Status.Length != 0)
                                                m_Protokoll.Status.Append("\n\n");
                                            m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Warnung: Konnte Gültigkeitsjahr {0} nicht als Zahl interpretieren!"), strYears[0]);
                                            ++m_nWarnungen;
                                            ProtokollSchreiben();
                                            break;
                                        }

                                        // entsprecht das Gueltigkeitsjahr eventuell dem Eingangsjahr
                                        if (intDummy != iJahr)
                                        {
                                            // A single year that differs from the current year is
                                            // not an error; scanning continues with the next
                                            // group.
                                            continue;
                                        }
                                        // ja, dann berechnen
                                        else
                                        {
                                            // A matching single year marks the source for
                                            // calculation and ends the group scan.
                                            gToDo = true;
                                            break;
                                        }
                                    // bzw. es gibt ein definierte Gueltigkeitsbereich
                                    // z.B. "1995-2005"
                                    }
                                    else
                                    {

                                        // Test, ob es sich um ein gueltiges Datenfeld handelt
                                        int intDummy;
                                        // For a range only the parts before and after the first
                                        // hyphen are used. Example: "1990-1995-2000" is treated as
                                        // 1990 to 1995.
                                        if (!int.TryParse(strYears[0], out intDummy))
                                        {
                                            if (m_Protokoll.Status.Length != 0)
                                                m_Protokoll.Status.Append("\n\n");
                                            m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Warnung: Konnte Gültigkeitsjahr {0} nicht als Zahl interpretieren!"), strYears[0]);
                                            ++m_nWarnungen;
                                            ProtokollSchreiben();
                                            break; 
                                        }
                                        int int2;

                                        // Test, ob es sich um ein gueltiges Datenfeld handelt
                                        if (!int.TryParse(strYears[1], out int2))
                                        {
                                            // Failure to parse the range end logs the same kind of
                                            // warning and stops scanning this source.
                                            if (m_Protokoll.Status.Length != 0)
                                                m_Protokoll.Status.Append("\n\n");
                                            m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Warnung: Konnte Gültigkeitsjahr {0} nicht als Zahl interpretieren!"), strYears[0]);
                                            ++m_nWarnungen;
                                            ProtokollSchreiben();
                                            break;
                                        }
                                        // entsprecht der Gueltigkeitsbereich eventuell dem Eingabejahr
                                        // dann berechnen
                                        for (int k = intDummy; k <= int2; ++k)
                                        {
                                            // The range is inclusive. Example: "1995-2005" with
                                            // year 2000 matches; if the start is greater than the
                                            // end the loop body never runs and nothing matches.
                                            // The break only leaves this year loop, so later
                                            // groups are still scanned, but gToDo stays true.
                                            if (k == iJahr)
                                            {
                                                gToDo = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // wenn das Eingabejahr der Gueltigkeit entspricht => Punktquelle wird gerechnet
                                if (gToDo)
                                {
                                    // Only sources valid in the current year are added, carrying
                                    // their id and type; the type later selects which formulas
                                    // apply to them.
                                    var point = new ObjektInfo();
                                    point.id = PunktQuelleLokal.PunktquellenId;
                                    point.Typ = PunktQuelleLokal.Typ;
                                    lstObjekteInfo.Add(point);
                                }
                            }
                        }

                        // immer InfoObjekt für die Fläche hinzufuegen, nach den Punktquellen
                        var isFlaeche = new ObjektInfo();
                        // The area is always appended after its point sources. When the area's
                        // formulas run, m_PunktquellenVariablenAggregate already holds the sums
                        // over every valid source of this catchment, which more_psaggrau_ and
                        // family lookups read.
                        isFlaeche.id = (int)longEinzugsgebietId;
                        isFlaeche.Typ = PunktquellenTyp.KeinePunktQuelle;
                        lstObjekteInfo.Add(isFlaeche);


                        //_________________________________________________________________________
                        // 2. Berechnung Punktquelle oder Flaeche -------------------------------
                        //_________________________________________________________________________
                        foreach (ObjektInfo objOInfo in lstObjekteInfo)
                        {
                            //---------------------------------------------------------------------
                            // 2a. Eingangsdaten pro Flaeche oder Punktquelle einlesen-------------
                            //---------------------------------------------------------------------
                            if (objOInfo.Typ == PunktquellenTyp.KeinePunktQuelle)
                            {
                                //Flaeche
                                // Flaechendaten laden
                                if (!EingangsDatenFlaecheLesen(sJahreBilanzzeitraum, objOInfo.id))
                                    return false;

                                // Output neu
                                m_Protokoll.PunktQuellenId = 0;
                                // When loads are computed, input variables listed in
                                // m_VariablenFuerFrachtBerechnung are copied into the load table.
                                // Example: area 17 with variable X is stored as "17|X" so
                                // downstream areas can sum it.
                                if (m_fgFrachtBerechnung)
                                    foreach (var item in m_alleVariablen)
                                    {
                                        if (m_VariablenFuerFrachtBerechnung.Contains(item.Key))
                                        {
                                            string strKey = string.Format("{0}|{1}", longEinzugsgebietId, item.Key);
                                            m_FrachtBerechnungsWerte[strKey] = item.Value;
                                        }
                                    }
                            }
                            else
                            {
                                // Punktquelle laden
                                if (!EingangsDatenPQLesen(Convert.ToInt32(sJahreBilanzzeitraum), objOInfo.id))
                                    return false;
                                // Output neu
                                m_Protokoll.PunktQuellenId = objOInfo.id;

                                // PQ-Aggregations- bzw. Bilanzierungswerte aufsummieren
                                foreach (KeyValuePair<string, double> item in from tmp in m_alleVariablen
                                                                             where m_PunktquellenVariablenAggregate.ContainsKey(tmp.Key)
                                                                             select tmp)
                                {
                                    // Input values of the source whose names are aggregate keys
                                    // are added onto the running sums. Example: two valid sources
                                    // with 2.0 and 3.5 leave 5.5 for the area that follows.
                                    dblErgebnis = m_PunktquellenVariablenAggregate[item.Key] += item.Value;
                                    m_PunktquellenVariablenAggregate[item.Key] = dblErgebnis;
                                }

                            }

                            // Alle Rechenwege des Eingangsbereiches
                            foreach (RechenwegInfo rwi in m_Rechenwege)
                            {
                                // Theme, variant and substance group of the calculation path are
                                // copied into the protocol so every following formula row shows
                                // which path produced it.
                                m_Protokoll.RechenwegThema = rwi.Thema;
                                m_Protokoll.RechenwegVariante = rwi.Variante;
                                m_Protokoll.RechenwegStoffgruppe = rwi.Stoffgruppe;

                                //-------------------------------
                                // Berechnungen der Störstoffvariablen
                                // sortiert (als String) -----
                                //-------------------------------

                                // alle Rechenoperationen werden anhand dieser OrderBy-Sortierung 
                                // aus den Formeln-Tabellen abgearbeitet. Diese muessen RTL-Konform zur
                                // Thema-Hierarchie implementiert in der Datenbank hinterlegt sein
                                var ivAlleRechenschritte = from tmp1 in m_Rechenschritte
                                                           where tmp1.IdRechenweg == rwi.Id_Rechenweg
                                                           orderby tmp1.Schritt
                                                           select tmp1.IdFormel;

                                // Cleared for every path because each path may belong to a
                                // different substance group.
                                lstStoffe.Clear();

                                // With a substance group, its substances are taken in name order
                                // and kept only if EinStoffFilter contains them. If the filter
                                // removes all of them, substance-dependent formulas of this path
                                // are not evaluated at all.
                                if (rwi.Stoffgruppe != string.Empty)
                                {
                                    // Formelstoffe sortieren 

                                    var ivSortierteStoffe = from tmp3 in m_StoffgruppenKomplett
                                                            where tmp3.Stoffgrupe == rwi.Stoffgruppe
                                                            orderby tmp3.Stoff
                                                            select tmp3.Stoff;

                                    // pro Stoff 1x rechnen
                                    lstStoffe.AddRange(from tmp in ivSortierteStoffe
                                                       where EinStoffFilter.Contains(tmp)
                                                       select tmp);
                                }
                                else
                                {
                                    // Platzhalter fuer Rechenweg ohne Rechenstoffe = Stoffunabhaengige
                                    lstStoffe.Add(string.Empty);
                                }

                                // Schleife ueber alle ungefilterten FormelIds des Rechenweges!
                                strDummy = "";
                                // The ordered query is deferred, so it is evaluated when this loop
                                // starts and yields the formula ids of the current path by
                                // ascending Schritt. Later steps can rely on results of earlier
                                // steps already stored in m_alleVariablen.
                                foreach (long longFormelId in ivAlleRechenschritte)
                                {
                                    // Every formula id listed in the calculation steps must exist
                                    // in m_Formeln; a missing id throws KeyNotFoundException.
                                    var fi = m_Formeln[longFormelId];

                                    // Punktquelle und Ergebnistyp pruefen
                                    // Berechnet eine Fläche auch Punktquellen, ist die Formel für 
                                    // die Flaeche nicht gültig
                                    if (objOInfo.Typ == PunktquellenTyp.KeinePunktQuelle)
                                    {
                                        // An area never evaluates formulas whose result variable
                                        // is point-based or point-and-time-based.
                                        if (fi.ArtErgebnisVariable == VariablenArt.Punktbezogen)
                                            continue;
                                        if (fi.ArtErgebnisVariable == VariablenArt.PunktZeitbezogen)
                                            continue;
                                    }
                                    else
                                    // Berechnet eine Punktquelle auch Flaechen, ist die Formel
                                    // nur gültig wenn sie eine typspezifische Gleichung hat
                                    {
                                        // A point source only evaluates formulas whose
                                        // PunktQuellenTyp equals its own type.
                                        if (objOInfo.Typ != fi.PunktQuellenTyp)
                                            continue;
                                    }

                                    // Protokolldaten bestimmen
                                    m_Parser = fi.oParser as muWrapper.Parser;
                                    // Status is cleared per formula, so earlier warnings must
                                    // already have been written; the protocol fields filled here
                                    // describe the formula row that ProtokollSchreiben emits.
                                    m_Protokoll.Status.Clear();
                                    m_Protokoll.ErgebnisVariable = fi.ErgebnisVariable;
                                    m_Protokoll.FormelId = longFormelId;
                                    m_Protokoll.FormelInhaltFormatiert = fi.FormelInhaltFormatiert;
                                    m_Protokoll.FormelName = fi.ErgebnisVariable;
                                    m_Protokoll.FormelVariante = fi.Variante;

                                    // stoffunabhängige Variablenfamilien:
                                    // Formeln, die auf keinen Stoff angewendet werden sollen, werden nur einmal ohne Stoff abgearbeitet
                                    List<string> neueListe = new List<string>();
                                    // Results listed in m_ZeitabhaengigeVariablenOhneStoffbezug
                                    // get one pass with an empty substance; every other formula
                                    // gets one pass per substance. Example: substances A and B
                                    // give two passes.
                                    if (m_ZeitabhaengigeVariablenOhneStoffbezug.Contains(fi.ErgebnisVariable))
                                    {
                                        neueListe.Add("");
                                    }
                                    else
                                    {
                                        neueListe.AddRange(lstStoffe);
                                    }

                                    // Stoffschleife
                                    foreach (string sStoff in neueListe)
                                    {
                                        // Loop: Ersetze alle Variablen
                                        bool bIsParserException = false;
                                        // These two flags choose the error text when the result
                                        // turns out to be NaN: an unresolved variable, or a
                                        // variant missing from the input data.
                                        bool bIsInvalidVariant = false;
                                        string strErrorInvalidVariant = string.Empty;
                                        // The suffix holder is reset for each substance, so a
                                        // suffix found for one substance never names the result of
                                        // another.
                                        strDummy = "";
                                        m_Protokoll.FormelStoff = sStoff;

                                        // Cleared so the verbose protocol lists only the variables
                                        // of the current substance pass.
                                        sdictDummy.Clear();
                                        // Every variable of the formula is given a value before
                                        // evaluation: either from m_alleVariablen, with variant
                                        // checks, or from one of the special functions handled
                                        // below.
                                        foreach (VariablenInfo varInfo in fi.Variablen)
                                        {
                                            // Default Flag, das spaeter ggf. auf "true" gesetzt wird
                                            bloWäre1 = false;
                                            bIsParserException = false;

                                            // normale Variablen
                                            if (!m_alleVariablen.ContainsKey(varInfo.Name))
                                            {
                                                // dynamische Variablen mit besonderer Interpretation
                                                // 1 more_calc_year
                                                if (varInfo.Name == "MORE_CALC_YEAR")
                                                {
                                                    // MORE_CALC_YEAR must match exactly in upper case
                                                    // and yields the current year as a number.
                                                    dblErgebnis = iJahr;
                                                    bloWäre1 = true;
                                                }
                                                // 2 more_variant_
                                                else if (varInfo.Name.StartsWith("more_variant_", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    // The prefix is stripped to get the base variable
                                                    // name. With families and a substance, the family
                                                    // suffix is appended before the variant lookup.
                                                    // Example: base X with suffix _a is looked up as
                                                    // X_a.
                                                    string variablenname = varInfo.Name.Replace("more_variant_", string.Empty);

                                                    // falls es Variablenfamilien gibt, dann braucht man erst den VariablenSuffix zur
                                                    // entsprechenden Familie
                                                    if (!string.IsNullOrEmpty(sStoff) && fi.fgVariablenFamilien)
                                                    {
                                                        // Only the first family entry matching substance and
                                                        // base name supplies the suffix; when none matches,
                                                        // the base name is used unchanged.
                                                        var currentFamily = from tmp in m_Variablenfamilien
                                                                            where tmp.Stoff == sStoff
                                                                             && tmp.Variablenname == variablenname
                                                                            select tmp;

                                                        strDummy = string.Empty;
                                                        if (currentFamily.Any())
                                                            strDummy = currentFamily.First().Variablensuffix;

                                                        if (!string.IsNullOrEmpty(strDummy))
                                                            variablenname = variablenname + strDummy;
                                                    }

                                                    // The value is the variant number recorded for the
                                                    // variable; without a recorded variant it is 1.
                                                    if (m_VariablenVarianten.ContainsKey(variablenname))
                                                    {
                                                        // diese Variante ward berechnet und steht in berechneten Variablen
                                                        dblErgebnis = m_VariablenVarianten[variablenname].Nummer;
                                                    }
                                                    else
                                                    {
                                                        // default Variante aus Stoffdaten wird benutzt
                                                        dblErgebnis = double.Parse("1");
                                                    }
                                                    // A variant query always counts as found, because a
                                                    // default exists.
                                                    bloWäre1 = true;
                                                }
                                                // 3 more_psaggrau_ 
                                                else if (varInfo.Name.StartsWith("more_psaggrau_"))
                                                {
                                                    // more_psaggrau_ reads the sum of the named variable
                                                    // over this catchment's point sources, after the
                                                    // same family-suffix handling. TryGetValue sets the
                                                    // found flag; a missing key leaves the variable
                                                    // unresolved.
                                                    string strVarName = varInfo.Name.Replace("more_psaggrau_", "");

                                                    strDummy = "";
                                                    if (sStoff != string.Empty && fi.fgVariablenFamilien)
                                                    {
                                                        var familname = from tmp in m_Variablenfamilien
                                                                        where tmp.Stoff == sStoff
                                                                         && tmp.Variablenname == strVarName
                                                                        select tmp;
                                                        if (familname.Any())
                                                            strDummy = familname.First().Variablensuffix;
                                                        if (strDummy != string.Empty)
                                                            strVarName = strVarName + strDummy;
                                                    }
                                                    // TryGetValue both fills the value and decides the
                                                    // found flag, so a name that is not an aggregate key
                                                    // ends up unresolved and is passed to the parser as
                                                    // NaN.
                                                    bloWäre1 = m_PunktquellenVariablenAggregate.TryGetValue(strVarName, out dblErgebnis);
                                                }

                                                // 4 more_gwtrans_ funktionieren nur wenn in der Berechnung ein Grundwasser-Flag gesetzt ist - also 2x gerechnet wird
                                                else if (varInfo.Name.StartsWith("more_gwtrans_"))
                                                {
                                                    // more_gwtrans_ first takes the first-pass value
                                                    // stored for this area, variable and year. It falls
                                                    // back to m_alleVariablen and is otherwise marked as
                                                    // not found.
                                                    string strVarName = varInfo.Name.Replace("more_gwtrans_", "");

                                                    // im ersten Durchlauf der Bilanzierung stehen die Ergebnisse eventuell noch nicht zur Verfuegung
                                                    // ergebnis einfach aufsammeln
                                                    IEnumerable<double> field = from tmp in m_GWTrans_Werte
                                                                                where tmp.FlaechenId == (int)longEinzugsgebietId && tmp.Variablenname == strVarName && tmp.Jahr == iJahr
                                                                                select tmp.Variablenwert;
                                                    // Only the first stored value is used; entries are
                                                    // added at most once per area, name and year by the
                                                    // first-pass storage further below.
                                                    if (field != null && field.Count() >= 1)
                                                    {
                                                        // die Variable gibts schon aus dem 
                                                        // 1. Durchlauf
                                                        foreach (double dbl_wert_tmp in field)
                                                        {
                                                            dblErgebnis = dbl_wert_tmp;
                                                            break;
                                                        }
                                                        bloWäre1 = true;
                                                    }
                                                    else if (m_alleVariablen.ContainsKey(strVarName))
                                                    {
                                                        // Variable wurde bereits berechnet 
                                                        // - aufsammeln
                                                        dblErgebnis = m_alleVariablen[strVarName];
                                                        bloWäre1 = true;
                                                    }
                                                    else bloWäre1 = false;

                                                    // in 2. Durchlauf werden aus den Restvariablen die unsere Ergebnisvariable verschmutzen auch Werte zugerechnet

                                                    if (m_iDurchlauf > 1 && m_GWTrans_EzgMap.Contains((int)longEinzugsgebietId)) // Zielfläche, für deren Alternativtopologie es gemacht wird
                                                    {
                                                        // In the second pass, target areas get inflow plus
                                                        // the retained share of their own value. Example:
                                                        // sources with 10 at factor 0.3 and 4 at factor 0.5
                                                        // give 5. With an own value of 8 and outflow factors
                                                        // summing to 0.25, the result is 5 + 0.75 × 8 = 11.
                                                        double dblAufsummeZuströmer = 0;
                                                        // erst mal aus Sicht der Zielfläche die Alternativ-Topologie prüfen und die IDs der Quellflächen loopen
                                                        // und dann die aktuelle Variable der Quell-Fläche mit dem trans-Faktor auf die Zielflaeche draufaddieren
                                                        // transportIDs und deren Faktoren holen:

                                                        strSql = string.Format(
                                                        @"SELECT 
                                                             t.id_flaeche_von, f.faktor 
                                                            FROM 
                                                             {2}metadaten.t_gw_trans_topologie{3} t, 
                                                             {2}metadaten.t_gw_trans_faktoren{3} f, 
                                                             {2}metadaten.t_variablen_gesamt{3} vg 
                                                            WHERE 
                                                             t.id = f.id_topologie  
                                                             and f.id_var = vg.id 
                                                             and t.id_flaeche_nach = {0} 
                                                             and vg.name = '{1}'"
                                                        , longEinzugsgebietId, strVarName.Replace("'", "''"), m_DBMS == DBMS.PostgreSQL ? "" : "[", m_DBMS == DBMS.PostgreSQL ? "" : "]");

                                                        // The SQL lists the source areas and factors that
                                                        // flow into this area for the variable. Apostrophes
                                                        // in the name are doubled for the string literal,
                                                        // and table names are bracketed unless the DBMS is
                                                        // PostgreSQL. A failed query ends the run.
                                                        if (!m_DB.SQLAbfrage(strSql))
                                                        {
                                                            return false;
                                                        }

                                                        // Each inflow row multiplies the source area's
                                                        // first-pass value for this year by its factor and
                                                        // adds it to the inflow sum.
                                                        while (m_DB.Reader.Read())
                                                        {
                                                            // The source area id selects which first-pass values
                                                            // of m_GWTrans_Werte belong to this inflow row.
                                                            int flaeche_von = Convert.ToInt32(m_DB.Reader["id_flaeche_von"]);

                                                            // erneuter Durchlauf - dann ist die Zustromervariable bekannt - jetzt kommt 
                                                            // die erste Faktormultiplikation

                                                            // faktor der Zuströmerfläche
                                                            double dblFaktVon = Convert.ToDouble(m_DB.Reader["faktor"]);
                                                            // Zuströmerwert aus aktuellem Durchlauf holen
                                                            foreach (double val in from tmp in m_GWTrans_Werte
                                                                                   where tmp.FlaechenId == flaeche_von && tmp.Variablenname == strVarName && tmp.Jahr == iJahr
                                                                                   select tmp.Variablenwert)
                                                            {
                                                                // If the source area has no stored first-pass value,
                                                                // it adds nothing.
                                                                dblAufsummeZuströmer += val * dblFaktVon;
                                                            }

                                                        }
                                                        // The reader is shared through m_DB and must be
                                                        // closed before the next query is issued.
                                                        m_DB.Reader.Close();

                                                        // kontrollieren, ob von unserer Zielflaeche auch Wasser wegstroemt - wir muessen dann
                                                        // die endgueltige Gleichung von den Zuflusswerten mit der Porenwasseranteilsvariable (die für 2 Spalten von 3 einen
                                                        // Wert ungleich 1 haben kann) 
                                                        double dblFaktBis = 0;
                                                        // dblZuströmer receives this area's own first-pass
                                                        // value; dblFaktBis receives the summed outflow
                                                        // factor.
                                                        double dblZuströmer = 0;
                                                        foreach (double val in from tmp in m_GWTrans_Werte
                                                                               where tmp.FlaechenId == (int)longEinzugsgebietId && tmp.Variablenname == strVarName && tmp.Jahr == iJahr
                                                                               select tmp.Variablenwert)
                                                        {
                                                            // Only the first stored value is taken, matching the
                                                            // single entry written per area, name and year.
                                                            dblZuströmer = val;
                                                            break;
                                                        }


                                                        // The second query sums the factors of all flows
                                                        // leaving this area for the same variable.
                                                        strSql = String.Format(
                                                           @"SELECT  
                                                             sum(f.faktor) as FaktorMinus 
                                                            FROM 
                                                             {2}metadaten.t_gw_trans_topologie{3} t, 
                                                             {2}metadaten.t_gw_trans_faktoren{3} f, 
                                                             {2}metadaten.t_variablen_gesamt{3} vg 
                                                            WHERE 
                                                             t.id = f.id_topologie  
                                                             and f.id_var = vg.id 
                                                             and t.id_flaeche_von = {0} 
                                                             and vg.name = '{1}'"
                                                           , longEinzugsgebietId, strVarName.Replace("'", "''"), m_DBMS == DBMS.PostgreSQL ? "" : "[", m_DBMS == DBMS.PostgreSQL ? "" : "]");

                                                        if (!m_DB.SQLAbfrage(strSql))
                                                        {
                                                            return false;
                                                        }

                                                        // SUM returns NULL when there are no outflow rows;
                                                        // the factor then stays 0 and the whole own value is
                                                        // kept.
                                                        if (m_DB.Reader.Read() && m_DB.Reader["FaktorMinus"] != DBNull.Value)
                                                        {
                                                            dblFaktBis = Convert.ToDouble(m_DB.Reader["FaktorMinus"]);
                                                            // The cap at 1 keeps (1 − dblFaktBis) from going
                                                            // negative. Example: outflow factors summing to 1.2
                                                            // remove the own value completely.
                                                            if (dblFaktBis > 1) dblFaktBis = 1;
                                                        }
                                                        m_DB.Reader.Close();

                                                        // The final value is the weighted inflow plus the
                                                        // retained share of this area's own first-pass
                                                        // value.
                                                        dblErgebnis = dblAufsummeZuströmer + (1 - dblFaktBis) * dblZuströmer;
                                                    }
                                                    // From here on the groundwater value counts as
                                                    // resolved.
                                                    bloWäre1 = true;
                                                }


                                                // 5 Flächensummenfunktionen
                                                else if (varInfo.Name.StartsWith("more_fne_tot_") ||
                                                        varInfo.Name.StartsWith("more_fne_upstr_") ||
                                                        varInfo.Name.StartsWith("more_fne_all_") ||
                                                        varInfo.Name.StartsWith("more_rl_upstr_")
                                                    )
                                                {
                                                    // prüfe, ob Abflussbaum erzeugt ist
                                                    if (m_Abflussbaum == null)
                                                    {
                                                        // The drainage tree is built lazily on the first
                                                        // aggregation function and reused afterwards.
                                                        ErzeugeAbflussbaum();
                                                    }

                                                    // The prefix decides the aggregation kind. Because
                                                    // the enum names equal the prefixes without the
                                                    // trailing underscore, stripping aggr plus "_"
                                                    // leaves the variable name. Example: more_fne_tot_X
                                                    // gives X.
                                                    Aufsummierungsfunktion aggr = Aufsummierungsfunktion.keine;
                                                    if (varInfo.Name.StartsWith("more_fne_tot"))
                                                    {
                                                        aggr = Aufsummierungsfunktion.more_fne_tot;
                                                    }
                                                    else if (varInfo.Name.StartsWith("more_fne_all"))
                                                    {
                                                        aggr = Aufsummierungsfunktion.more_fne_all;
                                                    }
                                                    else if (varInfo.Name.StartsWith("more_fne_upstr"))
                                                    {
                                                        aggr = Aufsummierungsfunktion.more_fne_upstr;
                                                    }
                                                    else if (varInfo.Name.StartsWith("more_rl_upstr"))
                                                    {
                                                        aggr = Aufsummierungsfunktion.more_rl_upstr;
                                                    }

                                                    bloWäre1 = true;
                                                    // Family suffix handling follows, the same as for
                                                    // the other functions, so the summed variable
                                                    // matches the substance being computed.
                                                    string variablenName = varInfo.Name.Replace(aggr.ToString() + "_", "");

                                                    strDummy = "";
                                                    if (sStoff != string.Empty && fi.fgVariablenFamilien)
                                                    {
                                                        var familname = from tmp in m_Variablenfamilien
                                                                        where tmp.Stoff == sStoff && tmp.Variablenname == variablenName
                                                                        select tmp;
                                                        if (familname.Any())
                                                            strDummy = familname.First().Variablensuffix;
                                                        if (strDummy != string.Empty)
                                                            variablenName = variablenName + strDummy;
                                                    }

                                                    double varWert = 0;
                                                    // All kinds except more_fne_all are delegated to
                                                    // GibFrachtZuEinzugsgebiet with the catchment and
                                                    // the resolved variable name.
                                                    if (aggr != Aufsummierungsfunktion.more_fne_all)
                                                        varWert = GibFrachtZuEinzugsgebiet(aggr, longEinzugsgebietId, variablenName);
                                                    else
                                                    {
                                                        // more_fne_all walks upstream breadth-first from
                                                        // this area through m_OberliegerZuUnterliegern. Each
                                                        // upstream area found is summed once, guarded by
                                                        // quellen, using its load value from the current
                                                        // time entry.
                                                        double vonWert = 0;
                                                        double vonFaktor = 1;
                                                        List<int> laufvar = new List<int>();

                                                        HashSet<int> quellen = new HashSet<int>();
                                                        laufvar.Add((int)longEinzugsgebietId);
                                                        while (laufvar.Count > 0)
                                                        {
                                                            // laufvar works as a FIFO queue: the front id is
                                                            // taken and its direct upstream neighbours are
                                                            // appended.
                                                            int cur = laufvar[0];
                                                            laufvar.RemoveAt(0);
                                                            if (m_OberliegerZuUnterliegern.ContainsKey(cur))
                                                            {
                                                                foreach (OberliegerInfo oi in m_OberliegerZuUnterliegern[cur])
                                                                {
                                                                    // Each neighbour is queued so its own upstream areas
                                                                    // are visited, but it is added to the sum only the
                                                                    // first time it appears.
                                                                    laufvar.Add(oi.IdOberlieger);
                                                                    if (!quellen.Contains(oi.IdOberlieger))
                                                                    {
                                                                        quellen.Add(oi.IdOberlieger);

                                                                        string strKey = string.Format("{0}|{1}", oi.IdOberlieger, variablenName);
                                                                        // vonWert and vonFaktor are reset per upstream area.
                                                                        vonWert = 0;
                                                                        vonFaktor = 1;
                                                                        if (m_FrachtBerechnungsWerte.ContainsKey(strKey))
                                                                            vonWert = m_FrachtBerechnungsWerte[strKey];
                                                                        // Split modes other than 0 need this area's split
                                                                        // factor. A missing factor logs an error, clears the
                                                                        // found flag and leaves the loop over this area's
                                                                        // neighbours; the walk itself continues with the
                                                                        // queue.
                                                                        if (oi.Splitmodus != 0)
                                                                        {
                                                                            if (m_SplitFaktoren.ContainsKey(oi.IdOberlieger))
                                                                            {
                                                                                vonFaktor = m_SplitFaktoren[oi.IdOberlieger].SplitFaktor;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (m_Protokoll.Status.Length != 0)
                                                                                    m_Protokoll.Status.Append("\n\n");
                                                                                m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Splitfaktor: {0} nicht gefunden!"), m_VarNameSplitFaktor);
                                                                                ++m_nFehler;
                                                                                bloWäre1 = false;
                                                                                break; // aus der Schleife aussteigen, aber Summieren
                                                                            }
                                                                        }
                                                                        // Mode 0 adds the full value, mode 1 the share 1 −
                                                                        // factor, and mode 2 the share factor. Example:
                                                                        // value 10 with factor 0.4 adds 6 in mode 1 or 4 in
                                                                        // mode 2; other modes add nothing.
                                                                        switch (oi.Splitmodus)
                                                                        {
                                                                            case 0: varWert += vonWert; break;
                                                                            case 1: varWert += vonWert * (1 - vonFaktor); break;
                                                                            case 2: varWert += vonWert * vonFaktor; break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // For more_fne_all_ the area's own value is added to
                                                        // the upstream sum. If that value is missing, an
                                                        // error is logged and the variable stays unresolved.
                                                        if (varInfo.Name.StartsWith("more_fne_all_"))
                                                        {
                                                            if (m_alleVariablen.ContainsKey(variablenName))
                                                            {
                                                                varWert = varWert + m_alleVariablen[variablenName];
                                                                bloWäre1 = true;
                                                            }
                                                            else
                                                            {
                                                                if (m_Protokoll.Status.Length != 0)
                                                                    m_Protokoll.Status.Append("\n\n");
                                                                m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Variable: {0} nicht gefunden!"), variablenName);
                                                                ++m_nFehler;
                                                                bloWäre1 = false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bloWäre1 = true;
                                                        }
                                                    }

                                                    // Whatever sum was built by the aggregation kind
                                                    // becomes the value handed to the parser.
                                                    dblErgebnis = varWert;
                                                }
                                                // stoffabhaengige Variablenfamilien
                                                else if (fi.fgVariablenFamilien && !string.IsNullOrEmpty(sStoff))
                                                {
                                                    // When the variable name is a family name, the
                                                    // family member for the current substance is looked
                                                    // up. Its value comes from m_alleVariablen, or from
                                                    // the point-source aggregates if the family is
                                                    // aggregated. Its suffix is remembered for naming
                                                    // the result.
                                                    var instMoreStoffFamilien = from tmp in m_Variablenfamilien
                                                                                where tmp.Stoff == sStoff && tmp.Familie == varInfo.Name
                                                                                select tmp;

                                                    foreach (var rInst_tmp in instMoreStoffFamilien)
                                                    {
                                                        if (m_alleVariablen.ContainsKey(rInst_tmp.Variablenname))
                                                        {
                                                            // The first member with a computed value wins; its
                                                            // suffix is stored in strDummy so the formula's
                                                            // result variable gets the same suffix.
                                                            dblErgebnis = m_alleVariablen[rInst_tmp.Variablenname];
                                                            bloWäre1 = true;
                                                            strDummy = rInst_tmp.Variablensuffix;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Bei den Punktquellen gibt es ein aggregiertes Dictionary
                                                            // wenn ja - und wenn die Variable in der Familie ist, dann setzen ...

                                                            if (m_PunktquellenVariablenAggregate.ContainsKey(rInst_tmp.Familie))
                                                            {
                                                                if (m_PunktquellenVariablenAggregate.ContainsKey(rInst_tmp.Variablenname))
                                                                {
                                                                    // Aggregated families fall back to the summed
                                                                    // point-source value of that member.
                                                                    dblErgebnis = m_PunktquellenVariablenAggregate[rInst_tmp.Variablenname];
                                                                    bloWäre1 = true;
                                                                    strDummy = rInst_tmp.Variablensuffix;
                                                                    break;
                                                                }
                                                                else
                                                                {
                                                                    bloWäre1 = false;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // Variable nicht gefunden
                                                if (!bloWäre1)
                                                {
                                                    // NaN propagates through the parser, so the formula
                                                    // result becomes NaN and is later replaced by 9999
                                                    // with a "variable not found" message.
                                                    dblErgebnis = double.NaN;
                                                    bIsParserException = true;
                                                }
                                            }
                                            else
                                            {
                                                // die gesuchte Variable ist im Wertedict enthalten
                                                // Originalwert aus m_alleVariablen
                                                bIsInvalidVariant = false;
                                                if (m_VariablenVarianten.ContainsKey(varInfo.Name) &&
                                                        !m_VariantenInEingangsdaten.Contains(varInfo.Name)
                                                    )
                                                {
                                                    // zur gesuchten Variable gibt es eine Variante im Variantendict 
                                                    // und die Variante ist nicht im Eingangsdatensatz enthalten

                                                    dblErgebnis = double.NaN;
                                                    bIsInvalidVariant = true;
                                                    Variante variante = m_VariablenVarianten[varInfo.Name];
                                                    if (m_Protokoll.Status.Length != 0)
                                                        strErrorInvalidVariant += "\n\n";
                                                    strErrorInvalidVariant += string.Format(
                                                         this.EinDol.Ueb("UDV", "Fehler: Variante: {0} der Variablen: {1} nicht gefunden!") + "\n" +
                                                         this.EinDol.Ueb("UDV", "Wert des Basisdatensatzes wird beibehalten!")
                                                     , variante.Nummer, varInfo.Name);
                                                }
                                                else
                                                {
                                                    // Normal case: the stored value, either input or an
                                                    // earlier result, is used as is.
                                                    dblErgebnis = m_alleVariablen[varInfo.Name];
                                                }
                                                // Warnung bei gemittelten Bilanzzeitraumwerten
                                                if (m_fgBilanzzeitraum && m_BilanzzeitraumVariablenMitAnzahl.ContainsKey(varInfo.Name))
                                                {
                                                    if (m_Protokoll.Status.Length != 0)
                                                        m_Protokoll.Status.Append("\n\n");
                                                    m_Protokoll.Status.AppendFormat(this.EinDol.Ueb("UDV", "Warnung: Variable: {0} wurde aus {1} Werten gemittelt!"), varInfo.Name, m_BilanzzeitraumVariablenMitAnzahl[varInfo.Name]);
                                                    ++m_nWarnungen;
                                                }
                                            }

                                            // Im Parser-Speicher die aufgesammelten Variablenwerte ablegen
                                            fi.ParserVariablenWertSetzen(varInfo.Name, dblErgebnis);

                                            // Protokoll
                                            if (EinProtokollAusfuehrlich && !sdictDummy.ContainsKey(varInfo.Name))
                                            {
                                                // Only the first value per name is kept for the
                                                // verbose protocol.
                                                sdictDummy[varInfo.Name] = dblErgebnis;
                                            }
                                        }
                                        //_________________________________________________________________________
                                        // 2a. Parserformel loesen 
                                        //_________________________________________________________________________

                                        // sortierte Variable
                                        if (EinProtokollAusfuehrlich)
                                        {
                                            // The verbose listing is rebuilt for every substance
                                            // pass. Variants show their number, and prefixed
                                            // functions show both the base variable value and the
                                            // function result on separate lines.
                                            m_Protokoll.FormelVariablen.Clear();
                                            string strPrefix = "";
                                            foreach (KeyValuePair<string, double> kvp in sdictDummy)
                                            {
                                                // strPrefix receives the stripped function prefix,
                                                // or stays empty for ordinary variables; the
                                                // returned name is used for the variant and
                                                // m_alleVariablen lookups.
                                                string strVarname = VarNameOhneMoREFunktionPrefix(kvp.Key, out strPrefix);

                                                // append nur ab der 2. Zeile
                                                if (m_Protokoll.FormelVariablen.Length != 0)
                                                    m_Protokoll.FormelVariablen.Append("\n");

                                                if (m_VariablenVarianten.ContainsKey(strVarname))
                                                {
                                                    Variante v = m_VariablenVarianten[strVarname];
                                                    m_Protokoll.FormelVariablen.AppendFormat(this.EinDol.Ueb("UDV", "{0} (Variante {1}) = {2}"), strVarname, v.Nummer, kvp.Value);
                                                }
                                                else
                                                {
                                                    if (strPrefix == "")
                                                    {
                                                        m_Protokoll.FormelVariablen.AppendFormat("{0} = {1}", strVarname, kvp.Value);

                                                    }
                                                    else
                                                    {
                                                        // in der ErgebnisVariablen steht noch die more_variant_Funkion
                                                        // dadurch findet man im Dict die Var nicht
                                                        if (m_alleVariablen.ContainsKey(strVarname))
                                                        {
                                                            // For function variables the base value is listed
                                                            // first if it exists, followed by the function
                                                            // result under the prefix.
                                                            m_Protokoll.FormelVariablen.AppendFormat("{0} = {1}", strVarname, m_alleVariablen[strVarname]);
                                                        }
                                                        m_Protokoll.FormelVariablen.AppendFormat("\n{0} = {1}", strPrefix, kvp.Value);
                                                    }
                                                }
                                            }
                                        }
                                        // Formel loesen
                                        try
                                        {
                                            // Parserexpr muss gesetzt sein
                                            if (!fi.ParserAusdruckGesetzt)
                                            {
                                                // The expression is set only once per formula. The
                                                // updated fi is written back into m_Formeln so
                                                // ParserAusdruckGesetzt stays true there for later
                                                // catchments and substances.
                                                m_Parser.SetExpr(fi.FormelInhalt);
                                                // SetExpr hat neues Objekt erzeugt
                                                fi.ParserAusdruckGesetzt = true;
                                                // ja - das ParserObjekt muss im Dict m_formeln neu zugewiesen werden
                                                m_Formeln[longFormelId] = fi;
                                            }

                                            // Eval uses the values passed in through
                                            // ParserVariablenWertSetzen above.
                                            dblErgebnis = m_Parser.Eval();

                                            // A NaN result is replaced by 9999 and counted as an
                                            // error. The message depends on whether a variable was
                                            // unresolved, a variant was missing, or the result
                                            // simply was not a number.
                                            if (double.IsNaN(dblErgebnis))
                                            {
                                                dblErgebnis = 9999;
                                                string strTmpError = string.Empty;
                                                if (bIsParserException)
                                                    strTmpError = "Fehler: Variable nicht gefunden.";
                                                else if (bIsInvalidVariant)
                                                    strTmpError = strErrorInvalidVariant;
                                                else
                                                    strTmpError = "Fehler: Ergebnis ist keine Zahl!";

                                                // The chosen text and the note about the replacement
                                                // value are appended to the status and then logged
                                                // with this formula row.
                                                string strMeldung = string.Format("{0}\n\n{1}", this.EinDol.Ueb("UDV", strTmpError), this.EinDol.Ueb("UDV", "Wert auf 9999 gesetzt!"));
                                                m_Protokoll.Status.Append(strMeldung);
                                                m_Protokoll.ErgebnisWert = dblErgebnis;
                                                ++m_nFehler;
                                            }
                                            else if (double.IsInfinity(dblErgebnis))
                                            {
                                                // Infinite results, for example from a division by
                                                // zero, are likewise replaced by 9999 and counted as
                                                // errors.
                                                dblErgebnis = 9999;
                                                if (m_Protokoll.Status.Length != 0)
                                                    m_Protokoll.Status.Append("\n\n");
                                                m_Protokoll.Status.AppendFormat("{0}\n\n{1}", this.EinDol.Ueb("UDV", "Fehler: Ergebnis ist unendlich!"), this.EinDol.Ueb("UDV", "Wert auf 9999 gesetzt!"));
                                                m_Protokoll.ErgebnisWert = dblErgebnis;
                                                ++m_nFehler;
                                            }
                                            // The protocol receives the final value, including any
                                            // 9999 replacement.
                                            m_Protokoll.ErgebnisWert = dblErgebnis;
                                        }
                                        catch (ParserException ex)
                                        {
                                            // Parser failures are caught per substance pass; the
                                            // expression, message, token and position are logged,
                                            // the result becomes 9999 and the run continues.
                                            string strFehlertext = "";
                                            strFehlertext += string.Format("{0}: \"{1}\"\n", EinDol.Ueb("UDV", "Ausdruck"), ex.Expression);
                                            strFehlertext += string.Format("{0}: \"{1}\"\n", EinDol.Ueb("UDV", "Meldung"), ex.Message);
                                            strFehlertext += string.Format("{0}: \"{1}\"\n", EinDol.Ueb("UDV", "Teil"), ex.Token);
                                            strFehlertext += string.Format("{0}: {1}\n", EinDol.Ueb("UDV", "Position"), ex.Position);

                                            dblErgebnis = 9999;
                                            if (m_Protokoll.Status.Length != 0)
                                                m_Protokoll.Status.Append("\n\n");
                                            m_Protokoll.Status.AppendFormat("{0}\n\n{1}\n\n{2}", EinDol.Ueb("UDV", "Fehler: Formel kann nicht gelöst werden!"), strFehlertext, EinDol.Ueb("UDV", "Wert auf 9999 gesetzt!"));
                                            m_Protokoll.ErgebnisWert = dblErgebnis;
                                            ++m_nFehler;
                                        }

                                        // Wenn wir Variablenfamilien haben, dann haengen wir den Namen noch ran:
                                        if (sStoff != string.Empty && fi.fgVariablenFamilien && string.IsNullOrEmpty(strDummy))
                                        {
                                            var familname = from tmp in m_Variablenfamilien
                                                            where tmp.Stoff == sStoff && tmp.Variablenname == fi.Name
                                                            select tmp;
                                            if (familname.Any())
                                                strDummy = familname.First().Variablensuffix;
                                        }

                                        // stoffunabhängige Variablenfamilien bekommen keinen VariablenSuffix an den VariablenNamen angehängt
                                        // (VariablenName + VariablenSuffix: stoffabhängig, nur VariablenName: stoffunabhängig)
                                        string strErgebnisVariable;
                                        // The result name gets the family suffix only if the
                                        // result variable is a known family name. Example: L with
                                        // suffix _A becomes L_A; names without substance reference
                                        // stay L.
                                        if (m_ZeitabhaengigeVariablenOhneStoffbezug.Contains(fi.ErgebnisVariable))
                                        {
                                            strErgebnisVariable = fi.ErgebnisVariable;
                                        }
                                        else
                                        {
                                            strErgebnisVariable = fi.ErgebnisVariable + (m_VariablenfamilienNamen.Contains(fi.ErgebnisVariable) ? strDummy : string.Empty);
                                        }
                                        m_Protokoll.ErgebnisVariable = strErgebnisVariable;

                                        // falls gw-trans, dann besondere abspeicherung auf extra-Listeelement
                                        if (m_fgGWTransfer && m_iDurchlauf == 1 && m_GWTrans_VarMap.Contains(fi.Name) && m_GWTrans_EzgMap.Contains((int)longEinzugsgebietId))
                                        {
                                            ErgebnisDatum ed = new ErgebnisDatum();

                                            ed.FlaechenId = (int)longEinzugsgebietId;
                                            ed.Jahr = iJahr;
                                            ed.Variablenname = fi.Name; // ohne Stoffkomponente !
                                            ed.Variablenwert = dblErgebnis;

                                            // nun noch in extra -Liste abspeichern
                                            IEnumerable<double> field = from tmp in m_GWTrans_Werte
                                                                        where tmp.FlaechenId == ed.FlaechenId && tmp.Variablenname == ed.Variablenname && tmp.Jahr == ed.Jahr
                                                                        select tmp.Variablenwert;
                                            // The first stored value wins; later results for the
                                            // same key are not added.
                                            if (field == null || field.Count() < 1)
                                                m_GWTrans_Werte.Add(ed);
                                        }

                                        // Load-relevant results overwrite any earlier value for
                                        // "areaId|variable", so upstream sums see the latest
                                        // result.
                                        if (m_VariablenFuerFrachtBerechnung.Contains(strErgebnisVariable))
                                        {
                                            string strKey = string.Format("{0}|{1}", longEinzugsgebietId, strErgebnisVariable);
                                            if (!m_FrachtBerechnungsWerte.ContainsKey(strKey))
                                                m_FrachtBerechnungsWerte[strKey] = dblErgebnis;
                                            else
                                            {
                                                m_FrachtBerechnungsWerte.Remove(strKey);
                                                m_FrachtBerechnungsWerte[strKey] = dblErgebnis;
                                            }
                                        }

                                        //_________________________________________________________________________
                                        // 3. Ergebnis in m_alleVariablen ablegen
                                        //_________________________________________________________________________
                                        if (!m_alleVariablen.ContainsKey(strErgebnisVariable))
                                        {
                                            // A new result is stored. For point sources it is also
                                            // added to the aggregate when either the suffixed name
                                            // or the family name is aggregated; a family-only
                                            // match starts a new entry under the suffixed name.
                                            m_alleVariablen[strErgebnisVariable] = dblErgebnis;

                                            // bei Punktquellen werden Ergebnisse aggregiert, wenn die Variable
                                            // oder die Familie der Variable aggregiert werden soll
                                            if (objOInfo.Typ != PunktquellenTyp.KeinePunktQuelle &&
                                                (m_PunktquellenVariablenAggregate.ContainsKey(strErgebnisVariable) ||
                                                    m_PunktquellenVariablenAggregate.ContainsKey(fi.ErgebnisVariable))
                                               )
                                            {
                                                // Summing onto an existing entry accumulates the
                                                // results of several point sources for the same
                                                // aggregate name.
                                                if (m_PunktquellenVariablenAggregate.ContainsKey(strErgebnisVariable))
                                                {
                                                    m_PunktquellenVariablenAggregate[strErgebnisVariable] += dblErgebnis;
                                                }
                                                else
                                                    m_PunktquellenVariablenAggregate[strErgebnisVariable] = dblErgebnis;
                                            }
                                        }
                                        else
                                        {
                                            // schon vorhandene Variable: Warnung bzw. Fehler protokollieren
                                            // und neuen Wert uebernehmen
                                            var double_tmp = m_alleVariablen[strErgebnisVariable];

                                            // A result that already exists is overwritten. It is
                                            // logged as a warning if old and new differ by less
                                            // than m_TOLERANZ, otherwise as an error. Example: old
                                            // 1.0 and new 1.0 give a warning.
                                            if (m_Protokoll.Status.Length != 0)
                                                m_Protokoll.Status.Append("\n\n");
                                            m_Protokoll.Status.AppendFormat(
                                                    "{0}: {1} {2}\r\n\r\n{3}: {4} \r\n{5}: {6}"
                                                    , Math.Abs(double_tmp - dblErgebnis) < m_TOLERANZ ? "Warnung" : "Fehler"
                                                    , strErgebnisVariable
                                                    , this.EinDol.Ueb("UDV", "bereits berechnet!")
                                                    , this.EinDol.Ueb("UDV", "alter Wert"), double_tmp
                                                    , this.EinDol.Ueb("UDV", "neuer Wert"), dblErgebnis);

                                            m_alleVariablen[strErgebnisVariable] = dblErgebnis;
                                            m_Protokoll.ErgebnisWert = dblErgebnis;
                                            // The counters decide the final AusStatus and whether
                                            // the bulk copy runs.
                                            if (Math.Abs(double_tmp - dblErgebnis) < m_TOLERANZ)
                                            {
                                                ++m_nWarnungen;
                                            }
                                            else
                                            {
                                                ++m_nFehler;
                                            }
                                        }

                                        //_________________________________________________________________________
                                        // Meta-Variablenfamilien auswerten
                                        //_________________________________________________________________________
                                        if (!fi.fgVariablenFamilien)
                                        {
                                            // Stoff fuer Protokoll reseten
                                            m_Protokoll.FormelStoff = "";

                                            // 4. Protokoll ausgeben
                                            if (!ProtokollSchreiben())
                                                return false;

                                            // 5. Ergebnisse ausgeben (zwischenspeichern)
                                            if (!ErgebnisseSchreiben())
                                                return false;

                                            // ohne Variablenfamilien nur einmal rechnen
                                            break;
                                        }
                                        else if (m_VariablenfamilienNamen.Contains(fi.ErgebnisVariable))
                                        {
                                            // eine Variablenfamilie
                                            var instFamilie = from tmp in m_Variablenfamilien
                                                              where tmp.Familie == fi.ErgebnisVariable
                                                                && tmp.Variablenname == strErgebnisVariable
                                                              select tmp;

                                            // Wurde die neue Variable schon mal berechnet ? Ansonsten neues Entry ...
                                            if (!instFamilie.Any())
                                            {
                                                // A new family member is recorded with its substance
                                                // and suffix so later formulas can resolve the
                                                // family for this substance, and the family name is
                                                // registered once.
                                                Variablenfamilie currfamilie = new Variablenfamilie();
                                                currfamilie.Familie = fi.ErgebnisVariable;
                                                currfamilie.Stoff = sStoff;
                                                currfamilie.Variablenname = strErgebnisVariable;
                                                currfamilie.Variablensuffix = strDummy;
                                                m_Variablenfamilien.Add(currfamilie);
                                                // The family name is added to
                                                // m_VariablenfamilienNamen only once, so later
                                                // naming checks for results find it.
                                                if (!m_VariablenfamilienNamen.Contains(currfamilie.Familie))
                                                    m_VariablenfamilienNamen.Add(currfamilie.Familie);
                                            }
                                        }

                                        //_________________________________________________________________________
                                        // 4. Protokoll ausgeben
                                        //_________________________________________________________________________
                                        if (!ProtokollSchreiben())
                                            return false;

                                        // 5. Ergebnisse ausgeben (zwischenspeichern)
                                        if (!ErgebnisseSchreiben())
                                            return false;

                                    } // Ende der Schleife ueber die Stoffliste

                                }// Ende der Lösungsreihenfolge (OrderBy)

                            }// Ende der Schleife über die Rechenwege

                        } // Ende der Schleife über die Eingangsdatensaetze: Flaeche, Punktquellen

                    } // Ende der Schleife ueber die Einzugsgebiete
                }


                // nach spätestens 2. möglichem Berechnungsdurchlauf EXIT
                // die Berechnung loopt 2x durch, wenn ein GW-Transfer mit berechnet werden muss
                if (m_fgGWTransfer && m_iDurchlauf == 1)
                {
                    // After the first groundwater pass, any error stops the loop, so no second
                    // pass runs. Otherwise counters are reset, first-pass protocol details for the
                    // run are deleted, and the protocol step counter restarts at 1, so only
                    // second-pass results are reported.
                    if (m_nFehler > 0)
                        break;
                    // Warnings and errors from the first pass are discarded here, so the final
                    // counts only describe the second pass.
                    m_nFehler = m_nWarnungen = 0;

                    // alle bisher schon mal rein geschrieben Protokolldaten loeschen
                    strDummy = String.Format("DELETE FROM {1}ergebnisse.t_protokoll_details{2}" + "\r\n" +
                                                  "WHERE id_rechenlauf = {0}", m_RechenlaufId, m_DBMS == DBMS.PostgreSQL ? "" : "[", m_DBMS == DBMS.PostgreSQL ? "" : "]");
                    // Deleting the first-pass protocol details must succeed; otherwise the run
                    // stops with false.
                    if (!m_DB.SQLAktion(strDummy))
                        return false;
                    // Restarting the step counter keeps protocol numbering continuous for the
                    // second pass.
                    m_ProtokollSchritt = 1;
                }

                // The pass counter is raised after each pass; the loop ends after one pass, or
                // after two with groundwater transfer.
                m_iDurchlauf++;

                // wenn GW-Transfer, dann nochmal loopen
            } // while über die maximal 2 Durchläufe


            // A database connection is needed for the final bookkeeping statements.
            if (!DBVerbinden())
                return false;
            // falls mehrere Bilanzzeitraeume zugewiesen wurden, den Rechenlauf
            // ohne eigenen Ergebnissatz loeschen
            if (m_fgBilanzzeitraum && EinBilanzzeitraumErgebnissatz < 1)
            {
                // For balance periods without their own result set, the run record given by
                // EinBilanzzeitraumRechenlauf is deleted.
                strDummy = String.Format("DELETE FROM {1}ergebnisse.t_rechenlaeufe{1} WHERE id = {0}", EinBilanzzeitraumRechenlauf, m_DBMS == DBMS.SQLite ? "\"" : string.Empty);
                if (!m_DB.SQLAktion(strDummy))
                {
                    // On failure the database layer's status text is passed to the caller.
                    AusStatus = m_DB.AusStatus;
                    return false;
                }
            }

            // Anzahl Berechnungen
            int iCalcYears = EinEinzugsgebiete.Count * EinBerechnungsjahre.Count;
            // The number of analysed areas is catchments times years, or times balance periods.
            // Example: 10 catchments and 3 years give 30.
            if (m_fgBilanzzeitraum)
                iCalcYears = EinEinzugsgebiete.Count * EinBilanzzeitraeume.Count;

            // The period flag is written as the text of the bool, except for SQLite, which gets
            // the quoted values 1 or 0.
            string strBzDummy = m_fgBilanzzeitraum.ToString();
            if (m_DBMS == DBMS.SQLite)
                strBzDummy = m_fgBilanzzeitraum ? "\'1\'" : "\'0\'";

            // The run record receives the error count, formula count, area count, elapsed seconds
            // and period flag.
            strDummy = String.Format(
            @"
            UPDATE 
              {0}ergebnisse.t_rechenlaeufe{0}
            SET 
              anzahl_fehler = {1}, 
              anzahl_formeln = {2}, 
              anzahl_analysegebiete = {3}, 
              rechenzeit = {4}, 
              bilanz_zeitraum = {5} 
            WHERE 
              id = {6} "
            , m_DBMS == DBMS.SQLite ? "\"" : string.Empty
            , m_nFehler
            , m_nFormeln
            , iCalcYears
            , (int)(m_StoppUhr.ElapsedMilliseconds / 1000) // in Sekunden
            , strBzDummy
            , m_RechenlaufId);

            // If the run record cannot be updated, the run stops before the transaction is ended.
            if (!m_DB.SQLAktion(strDummy))
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }
            // The transaction is ended only after the run record has been updated successfully.
            m_DB.TransaktionBeenden();




            // (BulkCopy) Commit erst an den letzten Endpunkt also hier
            if (!m_fgBilanzzeitraum && m_ErgebStream != null && m_nFehler == 0)
            {
                // (BulkCopy) walkt den bisher aufgesammelten m_DatenStream ab und pumpt in ergebnisse.t_rechenlauf_ergebnisse
                if (!PostgresBulkCopy())
                {
                    // Results buffered in m_ErgebStream are bulk-copied only for year runs without
                    // errors; failure returns false.
                    return false;
                }

                // nachträglich die Rechenzeit in der db aktualisieren
                strDummy = String.Format("UPDATE {2}ergebnisse.t_rechenlaeufe{3} SET rechenzeit = {0} WHERE id = {1}",
                        (int)(m_StoppUhr.ElapsedMilliseconds / 1000), m_RechenlaufId,
                        m_DBMS == DBMS.PostgreSQL ? "" : "[", m_DBMS == DBMS.PostgreSQL ? "" : "]");
                // The time is updated again so that it includes the bulk copy.
                if (!m_DB.SQLAktion(strDummy))
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }
            }


            // With errors, the message gives the count and points to the protocol of this run only
            // when the verbose protocol is on.
            if (m_nFehler > 0)
            {
                if (EinProtokollAusfuehrlich)
                {
                    AusStatus = string.Format(
                        "{0} " + this.EinDol.Ueb("UDV", "Fehler gefunden!") + "\n\n" +
                        this.EinDol.Ueb("UDV", "Näheres im Protokoll") + ": {1}"
                    , m_nFehler, m_RechenlaufId);
                }
                else
                {
                    AusStatus = string.Format(
                        "{0} " + this.EinDol.Ueb("UDV", "Fehler gefunden!") + "\n\n" +
                        this.EinDol.Ueb("UDV", "Es gibt kein Protokoll")
                    , m_nFehler);
                }


                // bei SQLite die fehlerbehafteten Ergebnisse komplett löschen
                if (m_DBMS == DBMS.SQLite)
                {
                    // On SQLite the results of a run with errors are deleted; the outcome of this
                    // statement is not checked.
                    strDummy = String.Format("delete from [ergebnisse.t_rechenlauf_ergebnisse] where id_rechenlauf = {0}", m_RechenlaufId);
                    m_DB.SQLAktion(strDummy);
                }
            }
            else if (m_nWarnungen > 0)
            {
                // Warnings alone still count as success, but the message says so.
                AusStatus = this.EinDol.Ueb("UDV", "keine Fehler gefunden!") + "\n\n" +
                            this.EinDol.Ueb("UDV", "es gibt aber einige Warnungen");
            }
            else
            {
                // "ok" is set only when neither errors nor warnings were counted.
                AusStatus = "ok";
            }

            if (this.m_logInfoEnabled)
            {
                m_logger.Info("**************************** Ende der Berechnung ****************************");
            }
            // Reached even when errors were counted; callers read AusStatus to tell the cases
            // apart.
            return true;
        }
    }

}
