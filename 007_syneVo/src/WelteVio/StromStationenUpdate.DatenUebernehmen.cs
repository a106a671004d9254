/*
 * Turns collected inspection data for power stations into SQL statements and applies them to the
 * station, transformer, medium-voltage and low-voltage tables. DatenUebernehmen goes through the
 * stations one at a time and empties the shared m_SQLs list for each. The builder methods then
 * append UPDATE and INSERT text to that list in a fixed order, and each builder runs only if every
 * earlier one succeeded. SQLsAusfuehren executes the batch only when no builder failed. Afterwards
 * a StromStationBericht runs for the station and, if it succeeds, the inspection row is stamped
 * with today's transfer date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace WelteVio
{
    public partial class StromStationenUpdate
    {
        #region DatenUebernehmen
        /// <summary>
        /// Returns false only when at least one station's report failed. Builder or SQL failures
        /// just raise the warning or error flag, and the loop goes on with the next station. A
        /// failure at one station never skips a later one, because fehler is reset per station and
        /// fehlerAbbruch does not break the loop.
        /// </summary>
        private bool DatenUebernehmen()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:\t- DATEN UEBERNEHMEN -")); }

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Anzahl Stationen: {0}", m_Stationen.Count)); }

            // Per-station flag: once a step fails, the later builders and the batch execution for
            // that station are skipped.
            bool fehler = false;
            // Carries over across stations, is set only by a failed report and alone decides the
            // return value.
            bool fehlerAbbruch = false;

            foreach (Stationsdaten stat in m_Stationen)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Id Station: {0}", stat.m_Id)); }

                // m_SQLs is shared by all builders and must hold only the current station's
                // statements, so it is emptied before the first builder appends; a leftover entry
                // would be executed again with the next station's batch.
                if (m_SQLs != null) { m_SQLs.Clear(); }
                else { m_SQLs = new List<string>(); }

                // Reset here so that a failure at one station does not block the builders of the
                // next one.
                fehler = false;

                // Same severity rule for every step: with the member m_IdPruefung blank a failure
                // only raises m_fgWarnungenAufgetreten, with it set the failure raises
                // m_fgFehlerAufgetreten.
                if (!StationsdatenUebernehmenSQLs(stat)) { fehler = true; if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; } }

                // Transformers, medium-voltage plants, low-voltage plants and circuit breakers are
                // each built only if all earlier builders succeeded. A builder that fails may
                // already have appended part of its statements to m_SQLs, but those are never
                // executed because the execution step below is skipped too.
                if (!fehler) { if (!TrafodatenUebernehmenSQLs(stat)) { fehler = true; if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; } } }

                if (!fehler) { if (!MSAnlagedatenUebernehmenSQLs(stat)) { fehler = true; if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; } } }

                if (!fehler) { if (!NSAnlagedatenUebernehmenSQLs(stat)) { fehler = true; if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; } } }

                // After this last builder, the whole collected batch is executed in one
                // SQLsAusfuehren call, again only when no builder failed.
                if (!fehler) { if (!LeistungsschalterdatenUebernehmenSQLs(stat)) { fehler = true; if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; } } }

                // SQLs ausführen
                if (!fehler) { if (!SQLsAusfuehren()) { fehler = true; if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; } } }

                // The report is created and run for every station, even when building or executing
                // its statements failed. It receives the station's own inspection date, inspector,
                // kind, id and signature path together with the member m_IdPruefung.
                StromStationBericht pruef = new StromStationBericht(m_FormHaupt, "Strom > Stationen > Bericht", stat.m_PruefungDatum, stat.m_Pruefer, stat.m_Pruefungsart, stat.m_Id, m_IdPruefung, stat.m_UnterschriftPfad, m_Log);
                if (!pruef.Ausfuehren())
                {
                    // A failed report is the only failure that makes DatenUebernehmen return
                    // false, and it also skips the transfer-date stamp; the loop still continues
                    // with the remaining stations.
                    fehlerAbbruch = true;
                    m_fgFehlerAufgetreten = true;
                }
                else
                {
                    // Prüfung als übernommen markieren
                    if (!SQLAusfuehren("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_PRUEFUNG SET DATUM_UEBERNAHME = TO_DATE('" + DateTime.Now.ToString("dd.MM.yyyy") + "', 'DD.MM.YYYY') WHERE ID_GUID = '" + SqlText(stat.m_IdPruefung) + "'"))
                    {
                        // A failed date stamp sets fehler but does not change the return value.
                        // The UPDATE is keyed by the station's own m_IdPruefung, not the member
                        // field of the same name, and the date is sent as dd.MM.yyyy text
                        // converted by TO_DATE with the matching mask.
                        fehler = true;
                        if (string.IsNullOrWhiteSpace(m_IdPruefung)) { m_fgWarnungenAufgetreten = true; } else { m_fgFehlerAufgetreten = true; }
                    }
                }
            }

            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: \t- DATEN UEBERNEHMEN -")); }

            // Example: with three stations where only the second report fails, all three stations
            // are still processed and the method returns false.
            return !fehlerAbbruch;
        }
        #endregion

        #region SqlText
        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal by doubling each apostrophe,
        /// so a'b becomes a''b. Null stays null, which string concatenation turns into nothing, so
        /// the callers then write the empty literal ''.
        /// </summary>
        private static string SqlText(string wert)
        {
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Renders a value for SQL without quotes when it parses as an invariant-culture decimal,
        /// and otherwise as an escaped, quoted text literal.
        /// </summary>
        private static string SqlZahl(object wert)
        {
            // Convert.ToString turns a null object into an empty string; that text fails the parse
            // below, so null comes out as ''.
            string text = Convert.ToString(wert, CultureInfo.InvariantCulture);
            decimal zahl;
            // Allowed are a sign, a dot as decimal point and surrounding blanks; thousands
            // separators and exponents are not. So " -3.50 " parses to -3.50, because decimal
            // keeps the scale, while "1,5" fails and is emitted as '1,5'.
            if (decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out zahl))
            {
                // Re-emitting the parsed decimal drops the surrounding blanks and always uses a
                // dot, so the current culture can never put a comma into the statement.
                return zahl.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + SqlText(text) + "'";
        }
        #endregion

        #region Stationsdatenübernehmen
        /// <summary>
        /// Appends one UPDATE per non-blank station field, each keyed by the station's ID_GUID.
        /// Blank fields produce no statement, so the stored column keeps its value. There is no
        /// failing path; the method always returns true.
        /// </summary>
        private bool StationsdatenUebernehmenSQLs(Stationsdaten stat)
        {
            // Eigentümer ändern
            if (!string.IsNullOrWhiteSpace(stat.m_Art))
            {
                // The comparison is exact and case-sensitive. Only these two spellings per kind
                // set the owner, and any other Art value produces no statement.
                if (stat.m_Art == "Ortsnetzstation" || stat.m_Art == "ON")
                {
                    // BRARELIO
                    m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN SET EIGENTUEMER = 'BRARELIO' WHERE ID_GUID = '" + SqlText(stat.m_Id) + "'");
                }
                else if (stat.m_Art == "Kundenstation" || stat.m_Art == "KD")
                {
                    // Kunde
                    m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN SET EIGENTUEMER = 'Kunde' WHERE ID_GUID = '" + SqlText(stat.m_Id) + "'");
                }
            }

            // Typ (Auswahlfeld)
            if (!string.IsNullOrWhiteSpace(stat.m_Typ))
            {
                // Typ is a key into the selection table under the theme 'Strom > Stationen > Typ',
                // and the column is set to the matching WERT. A key with no matching row makes the
                // scalar subquery yield NULL, which clears TYP.
                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN s SET s.TYP = (SELECT a.WERT FROM DALNOREN_SACHINFO.T_STROM_AUSWAHLFELDER a WHERE a.SCHLUESSEL = '" + SqlText(stat.m_Typ) + "' AND a.THEMA = 'Strom > Stationen > Typ') WHERE s.ID_GUID = '" + SqlText(stat.m_Id) + "'");
            }

            // Herstellnummer
            if (!string.IsNullOrWhiteSpace(stat.m_HerstellNr))
            {
                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN s SET s.HERSTELLNUMMER = '" + SqlText(stat.m_HerstellNr) + "' WHERE s.ID_GUID = '" + SqlText(stat.m_Id) + "'");
            }

            // Kompensation
            if (!string.IsNullOrWhiteSpace(stat.m_Kompensation))
            {
                string komp = "";
                // Values are upper-cased and trimmed, so " ja " and "Nein" are accepted. Any other
                // non-blank text leaves komp empty and writes the empty literal '' into
                // KOMPENSATION.
                if (stat.m_Kompensation.ToUpper().Trim() == "0" || stat.m_Kompensation.ToUpper().Trim() == "NEIN") { komp = "0"; }
                else if (stat.m_Kompensation.ToUpper().Trim() == "1" || stat.m_Kompensation.ToUpper().Trim() == "JA") { komp = "1"; }

                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN s SET s.KOMPENSATION = '" + komp + "' WHERE s.ID_GUID = '" + SqlText(stat.m_Id) + "'");
            }

            // Tetrafunk
            if (!string.IsNullOrWhiteSpace(stat.m_Tetrafunk))
            {
                // Unlike Kompensation, an unrecognised value here becomes an unquoted SQL NULL,
                // and 0 or 1 are written as numbers without quotes.
                string tetra = "NULL";
                if (stat.m_Tetrafunk.ToUpper().Trim() == "0" || stat.m_Tetrafunk.ToUpper().Trim() == "NEIN") { tetra = "0"; }
                else if (stat.m_Tetrafunk.ToUpper().Trim() == "1" || stat.m_Tetrafunk.ToUpper().Trim() == "JA") { tetra = "1"; }

                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN s SET s.TETRAFUNK = " + tetra + " WHERE s.ID_GUID = '" + SqlText(stat.m_Id) + "'");
            }

            // Zugangsbeschreibung
            if (!string.IsNullOrWhiteSpace(stat.m_Zugang))
            {
                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN s SET s.ZUGANG = '" + SqlText(stat.m_Zugang) + "' WHERE s.ID_GUID = '" + SqlText(stat.m_Id) + "'");
            }

            // Sonstiger Zugang
            if (!string.IsNullOrWhiteSpace(stat.m_SonstigerZugang))
            {
                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN s SET s.SONSTIGER_ZUGANG = '" + SqlText(stat.m_SonstigerZugang) + "' WHERE s.ID_GUID = '" + SqlText(stat.m_Id) + "'");
            }

            return true;
        }
        #endregion

        #region TrafodatenÜbernehmen
        /// <summary>
        /// Builds the transformer statements for a station, but only if at least one trafo passes
        /// fgTrafodatenUebernehmen. It then calls HoleAktuelleTrafos and ErmittleTrafoIds in that
        /// order, inserts trafos whose m_Id is 0 and updates the others by ID. After logging and
        /// raising the warning or error flag it returns false when either call fails or a new trafo
        /// gets no number.
        /// </summary>
        private bool TrafodatenUebernehmenSQLs(Stationsdaten stat)
        {
            // This first pass only decides whether any transfer is needed, so the two lookups run
            // at most once per station and not at all for stations without a transferable trafo.
            bool trafoVorhanden = false;
            foreach (Trafodaten trafo in stat.m_Trafos)
            {
                if (fgTrafodatenUebernehmen(trafo))
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Trafodaten vorhanden! Trafo: {0}", trafo.m_Pos)); }
                    // Trafodaten vorhanden!
                    trafoVorhanden = true;
                    break;
                }
                else { continue; }
            }

            // Wenn Trafodaten vorhanden sind übernehmen
            if (trafoVorhanden)
            {
                // Aktuelle Trafodaten holen
                if (!HoleAktuelleTrafos(stat))
                {
                    if (string.IsNullOrWhiteSpace(m_IdPruefung))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Fehler beim Holen der aktuellen Trafodaten! Id Station: {0}", stat.m_Id)); }
                        m_fgWarnungenAufgetreten = true;
                    }
                    else
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der aktuellen Trafodaten! Id Station: {0}", stat.m_Id)); }
                        m_fgFehlerAufgetreten = true;
                    }
                    // Returning before anything is appended makes the caller skip execution, so
                    // even the station statements already collected for this station are not run.
                    return false;
                }

                // Neue Trafo Id ermitteln
                if (!ErmittleTrafoIds(stat))
                {
                    if (string.IsNullOrWhiteSpace(m_IdPruefung))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Fehler beim Ermitteln der Trafo Ids! Id Station: {0}", stat.m_Id)); }
                        m_fgWarnungenAufgetreten = true;
                    }
                    else
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Trafo Ids! Id Station: {0}", stat.m_Id)); }
                        m_fgFehlerAufgetreten = true;
                    }
                    return false;
                }

                // Neue Trafodaten übernehmen
                bool fehler = false;
                // The second pass applies the same filter per trafo; trafos rejected by
                // fgTrafodatenUebernehmen get no statement.
                foreach (Trafodaten trafo in stat.m_Trafos)
                {
                    if (fgTrafodatenUebernehmen(trafo))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Trafo: {0}", trafo.m_Pos)); }

                        // Neuer Trafo?
                        if (trafo.m_Id == 0)
                        {
                            // Vorherige Nr. ermitteln um nächste TrafoNr zu ergänzen.
                            string prefix = "";
                            // Stays empty when no number can be derived, which is handled as an
                            // error below.
                            string neueNr = "";
                            // A number supplied with the new trafo is used as it is; only a blank
                            // one is derived from the numbers of the existing trafos in
                            // stat.m_AktuelleTrafos.
                            if (string.IsNullOrWhiteSpace(trafo.m_Nummer))
                            {
                                // Prefix ermitteln
                                List<int> intNrs = new List<int>();
                                foreach (Trafodaten a in stat.m_AktuelleTrafos)
                                {
                                    // Numbers are read as prefix.counter. An entry without a dot
                                    // contributes neither prefix nor counter, which later blocks
                                    // numbering.
                                    string[] spl = a.m_Nummer.Split('.');
                                    if (spl.Length >= 2)
                                    {
                                        // The prefix of the last existing trafo that has a dot
                                        // wins, while the numeric counters of all such entries are
                                        // collected.
                                        prefix = spl[0];
                                        int nr = 0;
                                        if (int.TryParse(spl[spl.Length - 1], out nr))
                                        {
                                            intNrs.Add(nr);
                                        }
                                    }
                                }

                                // TrafoNr ergänzen
                                if (stat.m_AktuelleTrafos.Count == intNrs.Count && !string.IsNullOrWhiteSpace(prefix))
                                {
                                    // Numbering only happens if every existing trafo yielded a
                                    // numeric counter and a prefix was found. With no existing
                                    // trafos the prefix stays empty, so no number is derived.
                                    int max = 0;
                                    foreach (int i in intNrs) { if (i > max) { max = i; } }
                                    max = max + 1;
                                    // The next counter is the highest plus one, padded to two
                                    // digits below 10. Existing "T.01" and "T.03" give "T.04", and
                                    // a highest counter of 11 gives "T.12".
                                    neueNr = prefix + "." + (max < 10 ? "0" + max.ToString() : max.ToString());
                                    // Writing the number back lets the added entry split into
                                    // prefix and counter like the stored ones, so a second new
                                    // trafo in the same station gets "T.05" rather than a second
                                    // "T.04".
                                    trafo.m_Nummer = neueNr;
                                    // It also counts as existing for the next new transformer.
                                    stat.m_AktuelleTrafos.Add(trafo);
                                }
                            }
                            else { neueNr = trafo.m_Nummer; }

                            // The break stops handling the remaining trafos. Statements already
                            // appended stay in m_SQLs but are never executed, because the method
                            // returns false and the caller skips execution.
                            if (string.IsNullOrWhiteSpace(neueNr))
                            {
                                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der aktuellen Trafodaten! Id Station: {0}", stat.m_Id)); }
                                fehler = true;
                                break;
                            }

                            // Blank Baujahr or Leistung become NULL, while the text columns are
                            // always quoted. Ölauffangwanne maps 0/NEIN to 'nein', 1/JA to 'ja'
                            // and anything else to ''. The ID is computed inside the statement
                            // when it executes, as MAX(ID)+1, or 1 for an empty table.
                            m_SQLs.Add("INSERT INTO DALNOREN_SACHINFO.T_STROM_TRAFOS " +
                                            "(ID_STATION" +
                                            ",TRAFONR" +
                                            ",HERSTELLER" +
                                            ",BAUJAHR" +
                                            ",NUMMER" +
                                            ",UK_WERT" +
                                            ",LEISTUNG" +
                                            ",ISOLIERMEDIUM" +
                                            ",OELAUFFANGWANNE" +
                                            ",ID" +
                                            ") " +
                                            "VALUES(" +
                                            "'" + SqlText(stat.m_Id) + "'" +                 // ID_Station
                                            ",'" + SqlText(neueNr) + "'" +                   // TrafoNr
                                            ",'" + SqlText(trafo.m_Hersteller) + "'" +       // Hersteller
                                            "," + (string.IsNullOrWhiteSpace(trafo.m_Baujahr) ? "NULL" : SqlZahl(trafo.m_Baujahr)) +         // Baujahr
                                            ",'" + SqlText(trafo.m_Seriennummer) + "'" +     // Seriennummer
                                            ",'" + SqlText(trafo.m_UkProzent) + "'" +        // Uk
                                            "," + (string.IsNullOrWhiteSpace(trafo.m_LeistungkVA) ? "NULL" : SqlZahl(trafo.m_LeistungkVA)) +      // Leistung
                                            ",'" + SqlText(trafo.m_Isoliermedium) + "'" +    // Isoliermedium
                                            ",'" + (trafo.m_Oelauffangwanne.ToUpper().Trim() == "0" || trafo.m_Oelauffangwanne.ToUpper().Trim() == "NEIN" ? "nein" : trafo.m_Oelauffangwanne.ToUpper().Trim() == "1" || trafo.m_Oelauffangwanne.ToUpper().Trim() == "JA" ? "ja" : "") + "'" +      // Ölauffangwanne
                                            ",(SELECT COALESCE(MAX(ID) + 1, 1) FROM DALNOREN_SACHINFO.T_STROM_TRAFOS)" + // Id
                                            ")"
                                            );
                        }
                        else
                        {
                            // Bestehenden Trafo anpassen
                            if (!string.IsNullOrWhiteSpace(trafo.m_Hersteller)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.HERSTELLER = '" + SqlText(trafo.m_Hersteller) + "'" + " WHERE t.ID = " + trafo.m_Id); }
                            // Existing trafos are changed column by column. Only non-blank values
                            // produce an UPDATE, so a blank value never clears a stored one.
                            if (!string.IsNullOrWhiteSpace(trafo.m_Baujahr)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.BAUJAHR = " + SqlZahl(trafo.m_Baujahr) + " WHERE t.ID = " + trafo.m_Id); }
                            if (!string.IsNullOrWhiteSpace(trafo.m_Seriennummer)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.NUMMER = '" + SqlText(trafo.m_Seriennummer) + "' WHERE t.ID = " + trafo.m_Id); }
                            // Commas are turned into dots first, so "4,5" is written as the text
                            // '4.5'.
                            if (!string.IsNullOrWhiteSpace(trafo.m_UkProzent)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.UK_WERT = '" + SqlText(trafo.m_UkProzent.Replace(",", ".")) + "' WHERE t.ID = " + trafo.m_Id); }
                            // The comma becomes a dot before SqlZahl, so "630,5" is written as the
                            // number 630.5 instead of the quoted text '630,5'.
                            if (!string.IsNullOrWhiteSpace(trafo.m_LeistungkVA)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.LEISTUNG = " + SqlZahl(trafo.m_LeistungkVA.Replace(",", ".")) + " WHERE t.ID = " + trafo.m_Id); }
                            if (!string.IsNullOrWhiteSpace(trafo.m_Isoliermedium)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.ISOLIERMEDIUM = '" + SqlText(trafo.m_Isoliermedium) + "' WHERE t.ID = " + trafo.m_Id); }
                            if (!string.IsNullOrWhiteSpace(trafo.m_Oelauffangwanne))
                            {
                                // Same yes/no mapping as in the insert; a non-blank, unrecognised
                                // value writes ''.
                                string oelw = "";
                                if (trafo.m_Oelauffangwanne.ToUpper().Trim() == "0" || trafo.m_Oelauffangwanne.ToUpper().Trim() == "NEIN") { oelw = "nein"; }
                                else if (trafo.m_Oelauffangwanne.ToUpper().Trim() == "1" || trafo.m_Oelauffangwanne.ToUpper().Trim() == "JA") { oelw = "ja"; }

                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_TRAFOS t SET t.OELAUFFANGWANNE = '" + oelw + "' WHERE t.ID = " + trafo.m_Id);
                            }
                        }
                    }
                }

                // fehler can only be set here after a new trafo could not be numbered.
                if (fehler)
                {
                    if (string.IsNullOrWhiteSpace(m_IdPruefung))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Fehler beim Abgleichen der Trafos! Id Station: {0}", stat.m_Id)); }
                        m_fgWarnungenAufgetreten = true;
                    }
                    else
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Abgleichen der Trafos! Id Station: {0}", stat.m_Id)); }
                        m_fgFehlerAufgetreten = true;
                    }
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region MSAnlagendatenÜbernehmen
        /// <summary>
        /// Uses the same two-pass scheme as the transformers: nothing is appended unless some plant
        /// passes fgMSAnlagedatenUebernehmen. For each qualifying plant, MSAnlageIdErmitteln must
        /// succeed first, because every following statement is keyed by anlage.m_Id. A failed
        /// lookup stops the loop and returns false.
        /// </summary>
        private bool MSAnlagedatenUebernehmenSQLs(Stationsdaten stat)
        {
            bool anlageVorhanden = false;
            foreach (MSAnlagedaten anlage in stat.m_MSAnlagen)
            {
                if (fgMSAnlagedatenUebernehmen(anlage))
                {
                    // MS-Anlage vorhanden!
                    anlageVorhanden = true;
                    break;
                }
                else { continue; }
            }

            // Wenn MS-Anlagen vorhanden sind übernehmen
            if (anlageVorhanden)
            {
                bool fehler = false;

                foreach (MSAnlagedaten anlage in stat.m_MSAnlagen)
                {
                    if (fgMSAnlagedatenUebernehmen(anlage))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  MS-Anlage: {0}", anlage.m_Nummer)); }

                        // Id für Anlage ermitteln
                        if (!MSAnlageIdErmitteln(anlage, stat.m_Id))
                        {
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der MS-Anlagen Id! Id Station: {0}, Anlage: {1}", stat.m_Id, anlage.m_Nummer)); }
                            fehler = true;
                            // Plants after the failing one stay unprocessed, and the caller then
                            // runs none of this station's batch.
                            break;
                        }

                        // Hersteller
                        if (!string.IsNullOrWhiteSpace(anlage.m_Hersteller)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSANLAGEN m SET m.HERSTELLER = '" + SqlText(anlage.m_Hersteller) + "' WHERE m.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Baujahr
                        if (!string.IsNullOrWhiteSpace(anlage.m_Baujahr)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSANLAGEN m SET m.BAUJAHR = " + SqlZahl(anlage.m_Baujahr) + " WHERE m.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Seriennummer
                        if (!string.IsNullOrWhiteSpace(anlage.m_Seriennummer)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSANLAGEN m SET m.FABRIKATIONSNUMMER = '" + SqlText(anlage.m_Seriennummer) + "' WHERE m.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Isoliermedium
                        if (!string.IsNullOrWhiteSpace(anlage.m_Isoliermedium)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSANLAGEN m SET m.ISOLIERUNGSART = '" + SqlText(anlage.m_Isoliermedium) + "' WHERE m.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Leistungsschalter
                        if (!string.IsNullOrWhiteSpace(anlage.m_Leistungsschalter)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSANLAGEN m SET m.ISOLIERUNGSART_SCHALTER = '" + SqlText(anlage.m_Leistungsschalter) + "' WHERE m.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }

                        // Every field of a qualifying plant is handled, with no per-field filter.
                        // Rows are matched by the plant's ID_GUID and the field number.
                        foreach (MSFelddaten feld in anlage.m_Felder)
                        {
                            // Felder
                            // Erdungsschalter
                            if (!string.IsNullOrWhiteSpace(feld.m_Erdungsschalter))
                            {
                                // Same yes/no mapping as for Tetrafunk: 0/NEIN gives 0, 1/JA gives
                                // 1, and other non-blank text gives NULL.
                                string erds = "NULL";
                                if (feld.m_Erdungsschalter.ToUpper().Trim() == "0" || feld.m_Erdungsschalter.ToUpper().Trim() == "NEIN") { erds = "0"; }
                                else if (feld.m_Erdungsschalter.ToUpper().Trim() == "1" || feld.m_Erdungsschalter.ToUpper().Trim() == "JA") { erds = "1"; }

                                // The field number goes through SqlZahl, so "3" is compared as a
                                // number and non-numeric text as a quoted literal.
                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSFELDER f SET f.ERDUNGSSCHALTER = " + erds + " WHERE f.ID_MSANLAGE = '" + SqlText(anlage.m_Id) + "' AND f.NUMMER = " + SqlZahl(feld.m_Nummer));
                            }
                            // Kurzschluss
                            if (!string.IsNullOrWhiteSpace(feld.m_Kurzschlussanzeiger))
                            {
                                string kurzs = "NULL";
                                if (feld.m_Kurzschlussanzeiger.ToUpper().Trim() == "0" || feld.m_Kurzschlussanzeiger.ToUpper().Trim() == "NEIN") { kurzs = "0"; }
                                else if (feld.m_Kurzschlussanzeiger.ToUpper().Trim() == "1" || feld.m_Kurzschlussanzeiger.ToUpper().Trim() == "JA") { kurzs = "1"; }

                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSFELDER f SET f.KURZSCHLUSSANZ = " + kurzs + " WHERE f.ID_MSANLAGE = '" + SqlText(anlage.m_Id) + "' AND f.NUMMER = " + SqlZahl(feld.m_Nummer));
                            }
                            // Fernübertragen
                            if (!string.IsNullOrWhiteSpace(feld.m_Fernuebertragen))
                            {
                                string ferns = "NULL";
                                if (feld.m_Fernuebertragen.ToUpper().Trim() == "0" || feld.m_Fernuebertragen.ToUpper().Trim() == "NEIN") { ferns = "0"; }
                                else if (feld.m_Fernuebertragen.ToUpper().Trim() == "1" || feld.m_Fernuebertragen.ToUpper().Trim() == "JA") { ferns = "1"; }

                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSFELDER f SET f.FERNUEBERTRAGEN = " + ferns + " WHERE f.ID_MSANLAGE = '" + SqlText(anlage.m_Id) + "' AND f.NUMMER = " + SqlZahl(feld.m_Nummer));
                            }
                            // Spannungsanzeige
                            if (!string.IsNullOrWhiteSpace(feld.m_Spannungsanzeige))
                            {
                                string span = "NULL";
                                if (feld.m_Spannungsanzeige.ToUpper().Trim() == "0" || feld.m_Spannungsanzeige.ToUpper().Trim() == "NEIN") { span = "0"; }
                                else if (feld.m_Spannungsanzeige.ToUpper().Trim() == "1" || feld.m_Spannungsanzeige.ToUpper().Trim() == "JA") { span = "1"; }

                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSFELDER f SET f.SPANNUNGSANZEIGE = " + span + " WHERE f.ID_MSANLAGE = '" + SqlText(anlage.m_Id) + "' AND f.NUMMER = " + SqlZahl(feld.m_Nummer));
                            }
                            // Funktion (Messfeld)
                            if (!string.IsNullOrWhiteSpace(feld.m_Messfeld))
                            {
                                // Only 1/JA marks a measuring field; "0", "NEIN" or any other
                                // non-blank text writes the empty string and so clears FUNKTION.
                                string messf = "";
                                if (feld.m_Messfeld.ToUpper().Trim() == "1" || feld.m_Messfeld.ToUpper().Trim() == "JA") { messf = "Messfeld"; }

                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSFELDER f SET f.FUNKTION = '" + messf + "' WHERE f.ID_MSANLAGE = '" + SqlText(anlage.m_Id) + "' AND f.NUMMER = " + SqlZahl(feld.m_Nummer));
                            }
                            // Bezeichnung
                            if (!string.IsNullOrWhiteSpace(feld.m_Bezeichnung))
                            {
                                m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_MSFELDER f SET f.BEZEICHNUNG = '" + SqlText(feld.m_Bezeichnung) + "' WHERE f.ID_MSANLAGE = '" + SqlText(anlage.m_Id) + "' AND f.NUMMER = " + SqlZahl(feld.m_Nummer));
                            }
                        }
                    }
                }

                if (fehler)
                {
                    if (string.IsNullOrWhiteSpace(m_IdPruefung))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Fehler beim Abgleichen der MS-Anlagen! Id Station: {0}", stat.m_Id)); }
                        m_fgWarnungenAufgetreten = true;
                    }
                    else
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Abgleichen der MS-Anlagen! Id Station: {0}", stat.m_Id)); }
                        m_fgFehlerAufgetreten = true;
                    }
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region NSAnlagendatenÜbernehmen
        /// <summary>
        /// Low-voltage counterpart of the medium-voltage builder, with the same gate and an Id
        /// lookup through NSAnlageIdErmitteln. Only plant-level columns are updated: type, maker,
        /// year and serial number; there is no field level.
        /// </summary>
        private bool NSAnlagedatenUebernehmenSQLs(Stationsdaten stat)
        {
            bool anlageVorhanden = false;
            foreach (NSAnlagedaten anlage in stat.m_NSAnlagen)
            {
                if (fgNSAnlagedatenUebernehmen(anlage))
                {
                    // NS-Anlage vorhanden!
                    anlageVorhanden = true;
                    break;
                }
                else { continue; }
            }

            // Wenn NS-Anlagen vorhanden sind übernehmen
            if (anlageVorhanden)
            {
                bool fehler = false;

                foreach (NSAnlagedaten anlage in stat.m_NSAnlagen)
                {
                    if (fgNSAnlagedatenUebernehmen(anlage))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  NS-Anlage: {0}", anlage.m_Nummer)); }

                        // Id für Anlage ermitteln
                        if (!NSAnlageIdErmitteln(anlage, stat.m_Id))
                        {
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Holen der NS-Anlagen Id! Id Station: {0}, Anlage: {1}", stat.m_Id, anlage.m_Nummer)); }
                            fehler = true;
                            // Plants after the failing one stay unprocessed, and the caller skips
                            // execution for this station.
                            break;
                        }

                        // Typ
                        if (!string.IsNullOrWhiteSpace(anlage.m_Typ)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSANLAGEN n SET n.TYP = '" + SqlText(anlage.m_Typ) + "' WHERE n.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Hersteller
                        if (!string.IsNullOrWhiteSpace(anlage.m_Hersteller)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSANLAGEN n SET n.HERSTELLER = '" + SqlText(anlage.m_Hersteller) + "' WHERE n.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Baujahr
                        if (!string.IsNullOrWhiteSpace(anlage.m_Baujahr)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSANLAGEN n SET n.BAUJAHR = " + SqlZahl(anlage.m_Baujahr) + " WHERE n.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                        // Seriennummer
                        if (!string.IsNullOrWhiteSpace(anlage.m_Seriennummer)) { m_SQLs.Add("UPDATE DALNOREN_SACHINFO.T_STROM_STATIONEN_NSANLAGEN n SET n.FABRIKATIONSNUMMER = '" + SqlText(anlage.m_Seriennummer) + "' WHERE n.ID_GUID = '" + SqlText(anlage.m_Id) + "'"); }
                    }
                }

                if (fehler)
                {
                    if (string.IsNullOrWhiteSpace(m_IdPruefung))
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Fehler beim Abgleichen der NS-Anlagen! Id Station: {0}", stat.m_Id)); }
                        m_fgWarnungenAufgetreten = true;
                    }
                    else
                    {
                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Abgleichen der NS-Anlagen! Id Station: {0}", stat.m_Id)); }
                        m_fgFehlerAufgetreten = true;
                    }
                    return false;
                }
            }
            // Also returns true when no plant qualified, in which case nothing was appended.
            return true;
        }
        #endregion
    }
}
