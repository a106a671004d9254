/*
 * Plans splitter cassettes on the splice panels of a distribution node and loads the panels of a
 * POP from the database. HolePOPPatchfelder builds the Rangierfeld and Steckplatz objects from two
 * SQL queries. The remaining methods work on those objects. One releases existing splitter
 * outputs. One checks whether enough free slots or whole cassettes remain. One installs new
 * cassettes and wires their outputs to fibre-1 slots. One finds a start slot. One lays cable
 * fibres onto a list of free slots by position. The free-slot list filled by the capacity check
 * and the installation step is what the fibre-laying step consumes. Slots loaded from the database
 * carry m_fgVorhanden, and every change to them sets a matching m_fgUpdate flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using syneVo;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace PrjLWLMP
{
    public partial class Faserplanung
    {
        /// <summary>
        /// Detaches every splitter output from its slot in the node's splice panels. Missing panels
        /// or missing splitter cassettes only log a warning and return true, so callers treat them
        /// as nothing to do. Returns false only when fgKabelIgnorieren is false and a slot holding
        /// an output already has a right-side fibre.
        /// </summary>
        private bool LoeseSchachtSplitterausgaenge(Knoten verteilbereich, bool fgKabelIgnorieren)
        {
            if (verteilbereich.m_Rangierfelder.Count < 1)
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, $"        \t  Kein Spleissmodul vorhanden!"); }
                m_fgWarnungAufgetreten = true;
                m_fgZeigeLog = true;
                return true;
            }

            if (verteilbereich.m_Splitterkassetten is null)
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, $"        \t  Keine Splitter vorhanden!"); }
                m_fgWarnungAufgetreten = true;
                m_fgZeigeLog = true;
                return true;
            }

            if (verteilbereich.m_Splitterkassetten.Count < 1)
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, $"        \t  Keine Splitter vorhanden!"); }
                m_fgWarnungAufgetreten = true;
                m_fgZeigeLog = true;
                return true;
            }

            // The first pass only inspects, so a refusal on an occupied slot returns before any
            // slot has been changed.
            bool fgKabelAufgelegt = false;
            foreach (Rangierfeld spleissmodul in verteilbereich.m_Rangierfelder)
            {
                foreach (Steckplatz steckplatz in spleissmodul.m_Steckplaetze)
                {
                    if (steckplatz.m_Ausgang is not null)
                    {
                        fgKabelAufgelegt = true;
                        if (!fgKabelIgnorieren)
                        {
                            if (steckplatz.m_fgFaserRechtsAufgelegt)
                            {
                                if (m_Log is not null)
                                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Es sind schon Kabel aufgelegt!"); }
                                return false;
                            }
                        }
                    }
                }
            }
            // With no outputs on any slot there is nothing to release, and this counts as success.
            if (!fgKabelAufgelegt)
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Es sind keine Ausgaenge aufgelegt."); }
                return true;
            }

            // The second pass breaks the link in both directions and clears the left-fibre ID. The
            // cassette stays marked as installed, and any right-side fibre is left in place.
            foreach (Rangierfeld spleissmodul in verteilbereich.m_Rangierfelder)
            {
                foreach(Steckplatz steckplatz in spleissmodul.m_Steckplaetze)
                {
                    if (steckplatz.m_Ausgang is not null)
                    {
                        steckplatz.m_Ausgang.m_Steckplatz = null;
                        steckplatz.m_ID_FASER_LINKS = "";
                        steckplatz.m_fgFaserLinksAufgelegt = false;
                        // Only slots that already exist in the database are flagged for an update;
                        // new slots are written in full elsewhere.
                        if(steckplatz.m_fgVorhanden)
                        {
                            steckplatz.m_fgUpdateFaserLinks = true;
                        }
                        steckplatz.m_Ausgang = null;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ermittelt den Firstfit in einer Splitterkassette, 
        /// d.h. den nächstmöglichen freien Faserausgang einer Splitterkassette.
        /// </summary>
        /// <param name="spleissmodul">Patchpanel mit Steckplätzen.</param>
        /// <param name="anzahlBenoetigteSteckplaetze">Anzahl der benötigten Steckplaetze.</param>
        /// <param name="StartKassettenNr">Start-Kassettennummer.</param>
        /// <param name="freieSteckplaetze">Ergebnis, Liste der freien Steckplätze.</param>
        /// <param name="fgKapazitaetVorhanden">Ergebnis, true-Kapazität ist vorhanden.</param>
        /// <returns>true-Ermittlung erfolgreich, false-fehlerhaft.</returns>
        private bool ErmittleSplitterkassettenKapazitaet(Rangierfeld spleissmodul, int anzahlBenoetigteSteckplaetze, ref int StartKassettenNr, ref List<Steckplatz> freieSteckplaetze, ref bool fgKapazitaetVorhanden, ref int anzahlBenoetigterSplitter)
        {
            // Collects the existing splitter-output slots that are free for a cable, starting at
            // StartKassettenNr. If these are too few, it checks whether enough empty cassettes
            // follow for new splitters. The method always returns true. The actual verdict is
            // fgKapazitaetVorhanden, which is only ever set to true here, so the caller's initial
            // false is what signals no capacity.
            if (m_Log is not null)
            { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Ermittle Kapazitaet der Splitterkassetten."); }

            foreach (Steckplatz steckplatz in spleissmodul.m_Steckplaetze)
            {
                // A free slot is one with a splitter output on its left side and no fibre on its
                // right side. StartKassettenNr ends at the cassette of the last such slot and then
                // moves one past it.
                if (steckplatz.m_NrKassette >= StartKassettenNr)
                {
                    if (steckplatz.m_Ausgang is not null)
                    {
                        if (!steckplatz.m_fgFaserRechtsAufgelegt)
                        {
                            freieSteckplaetze.Add(steckplatz);
                            StartKassettenNr = steckplatz.m_NrKassette;
                        }
                    }
                }
            }
            if (freieSteckplaetze.Count > 0)
            {
                StartKassettenNr = StartKassettenNr + 1;
            }

            if (freieSteckplaetze.Count >= anzahlBenoetigteSteckplaetze)
            {
                fgKapazitaetVorhanden = true;
                return true;
            }
            else
            {
                // anzahlUebrig is positive here because the free slots fell short of the
                // requirement.
                int anzahlUebrig = (anzahlBenoetigteSteckplaetze - freieSteckplaetze.Count);

                //Anzahl benötigter Splitter ermitteln
                anzahlBenoetigterSplitter = 0;
                // This finds the smallest splitter count n ≥ 1 with n × outputs ≥ anzahlUebrig.
                // Example with 8 outputs and 20 missing slots: n=1 gives 8, n=2 gives 16, n=3
                // gives 24 ≥ 20, so 3 splitters.
                do
                {
                    anzahlBenoetigterSplitter = anzahlBenoetigterSplitter + 1;
                } while (anzahlUebrig > (anzahlBenoetigterSplitter * m_AnzahlSESplitterAusgaenge));

                // Each output occupies one cassette, and each splitter takes m_HoeheSESplitter
                // cassettes itself. With the example above and a height of 1, that is 20 + 3 = 23
                // cassettes.
                Int64 anzahlBenoetigterKassetten = (anzahlUebrig + (anzahlBenoetigterSplitter * m_HoeheSESplitter));
                int anzahlFreierKassetten = 0;

                bool fgKassetteFrei = true;
                // Counts the unbroken run of empty cassettes after the last occupied one. A
                // cassette ends where the next slot has a different cassette number, so slots of
                // one cassette must be adjacent in m_Steckplaetze.
                for (int s = 0; s < spleissmodul.m_Steckplaetze.Count; s++)
                {
                    if (spleissmodul.m_Steckplaetze[s].m_NrKassette >= StartKassettenNr)
                    {
                        // Any left fibre, right fibre or installed splitter marks the whole
                        // cassette as occupied and restarts the count.
                        if ((spleissmodul.m_Steckplaetze[s].m_fgFaserLinksAufgelegt) ||
                             (spleissmodul.m_Steckplaetze[s].m_fgFaserRechtsAufgelegt) ||
                             (spleissmodul.m_Steckplaetze[s].m_fgSplitterkassetteEingebaut))
                        {
                            fgKassetteFrei = false;
                            anzahlFreierKassetten = 0;
                        }

                        if (s < (spleissmodul.m_Steckplaetze.Count - 1))
                        {
                            if (spleissmodul.m_Steckplaetze[s + 1].m_NrKassette != spleissmodul.m_Steckplaetze[s].m_NrKassette)
                            {
                                if (fgKassetteFrei)
                                {
                                    anzahlFreierKassetten++;
                                }
                                else
                                {
                                    // After an occupied cassette, the start moves to the following
                                    // cassette so that a caller placing splitters begins after the
                                    // blockage.
                                    StartKassettenNr = spleissmodul.m_Steckplaetze[s + 1].m_NrKassette;
                                }
                                fgKassetteFrei = true;
                            }
                        }
                        else
                        {
                            // The last slot in the list closes its cassette without a successor to
                            // compare against.
                            if (fgKassetteFrei)
                            {
                                anzahlFreierKassetten++;
                            }
                        }
                    }
                }
                // The comparison is strict, so 23 needed cassettes require at least 24 free ones.
                if (anzahlBenoetigterKassetten < anzahlFreierKassetten)
                {
                    fgKapazitaetVorhanden = true;
                }
            }
            return true;
        }

        private bool LegeSplitterkassetteAn(Knoten verteilbereich, string Status, int spleissmodulIndex, int anzahlSplitterkassetten, ref int StartKassettenNr, ref List<Steckplatz> freieSteckplaetze)
        {
            // Creates anzahlSplitterkassetten new splitter cassettes on the panel at
            // spleissmodulIndex and registers them with the node. For each, it marks the cassettes
            // it occupies and lays its outputs onto fibre 1 of the following cassettes. If the
            // panel runs out, the outputs continue on the following panels. Every slot that
            // receives an output is appended to freieSteckplaetze, and StartKassettenNr advances
            // past the block used.
            if (m_Log is not null)
            { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Lege Splitterkassetten an."); }

            // On a later panel with no explicit start, the start cassette is derived from how the
            // splitter blocks laid out on the earlier panels spill over onto this one.
            if(spleissmodulIndex > 0)
            {
                if(StartKassettenNr == 1)
                {
                    int passendeKassette = 0;
                    for(int rf = 0; rf < spleissmodulIndex; rf++)
                    {
                        // Each panel's cassette count adds the remainder carried over from the
                        // previous panel.
                        int anzahlKassetten = (verteilbereich.m_Rangierfelder[rf].m_Steckplaetze.Count / m_SteckplaetzeProKassette) + passendeKassette;
                        // A panel recognised as splice module A loses its first
                        // m_AnzahlKassettenFrei cassettes, matching the reserved cassettes skipped
                        // in ErmittleStartKassette.
                        if ((verteilbereich.m_Rangierfelder[rf].m_NAME.ToUpper().Trim() == "SPLEIßMODUL A") ||
                            ((verteilbereich.m_Rangierfelder[rf].m_NAME.ToUpper().Trim().Replace("ß", "SS").Contains("SPLEISSMODUL")) && verteilbereich.m_Rangierfelder[rf].m_NAME.ToUpper().Trim().Contains(" A")))
                        {
                            anzahlKassetten -= m_AnzahlKassettenFrei;
                        }
                        // A block is one splitter plus its outputs, that is height + outputs
                        // cassettes. Example with 12 slots per cassette, 144 slots, panel A with 2
                        // reserved, height 1 and 8 outputs: 12 − 2 = 10, 10 % 9 = 1, 1 − 9 = −8,
                        // abs gives 8. So this panel starts at cassette 9.
                        passendeKassette = anzahlKassetten % (m_HoeheSESplitter + m_AnzahlSESplitterAusgaenge);
                        if(passendeKassette > 0)
                        {
                            passendeKassette -= (m_HoeheSESplitter + m_AnzahlSESplitterAusgaenge);
                        }
                        passendeKassette = Math.Abs(passendeKassette);
                    }

                    StartKassettenNr = passendeKassette + 1;
                    if (m_fgDebug)
                    {
                        if (m_Log is not null)
                        { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Start Kessetten Nr. : {StartKassettenNr}"); }
                    }
                }
            }

            // The same name list is reused for every cassette in this loop, so each new name is
            // generated against the names already present on the node.
            List<string> splitterkassettenNamen = HoleSplitterkassettennamen(verteilbereich);

            for (int i = 1; i <= anzahlSplitterkassetten; i++)
            {
                string Name = $"Splitter (1:{m_AnzahlSESplitterAusgaenge} {m_KundenKuerzel})";
                if (!ErzeugeNeueBezeichnung(ref Name, ref splitterkassettenNamen, true))
                {
                    if (m_Log is not null)
                    { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Splittername konnte nicht erzeugt werden!"); }
                    return false;
                }

                // The cassette is created with one output per splitter output and added to the
                // node before any slot refers to it.
                Splitterkassette splitterkassette = new Splitterkassette(m_AnzahlSESplitterAusgaenge);
                splitterkassette.m_Knoten = verteilbereich;
                splitterkassette.m_NAME = Name;
                splitterkassette.m_HOEHEN_EINHEITEN = m_HoeheSESplitter;
                splitterkassette.m_HERSTELLER = m_VerteilerSplitterHersteller;
                splitterkassette.m_STATUS = Status;
                verteilbereich.FuegeSplitterkassetteHinzu(splitterkassette);

                int anzahlAusgaengeEingebaut = 0;
                foreach (Steckplatz steckplatz in verteilbereich.m_Rangierfelder[spleissmodulIndex].m_Steckplaetze)
                {
                    // Cassettes from StartKassettenNr up to, but not including, StartKassettenNr +
                    // height hold the splitter itself. All their slots point to it.
                    if ((steckplatz.m_NrKassette >= StartKassettenNr) && (steckplatz.m_NrKassette < (StartKassettenNr + splitterkassette.m_HOEHEN_EINHEITEN)))
                    {
                        steckplatz.m_ID_SPLITTER = splitterkassette.m_ID_GUID;
                        steckplatz.m_fgSplitterkassetteEingebaut = true;
                        if(steckplatz.m_fgVorhanden)
                        {
                            steckplatz.m_fgUpdateSplitter = true;
                        }
                        steckplatz.m_Splitterkassette = splitterkassette;
                        splitterkassette.m_Spleissmodul = verteilbereich.m_Rangierfelder[spleissmodulIndex];
                        splitterkassette.m_fgEingebaut = true;
                        if (m_fgDebug)
                        {
                            if (m_Log is not null)
                            { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  KassettenNr: {steckplatz.m_NrKassette}, FaserNr: {steckplatz.m_NrKassetteFaser}: Splitterkassette eingebaut."); }
                        }
                    }
                    else if ((steckplatz.m_NrKassette >= (StartKassettenNr + splitterkassette.m_HOEHEN_EINHEITEN)) && (steckplatz.m_NrKassette < (StartKassettenNr + splitterkassette.m_HOEHEN_EINHEITEN + m_AnzahlSESplitterAusgaenge)))
                    {
                        if (steckplatz.m_NrKassetteFaser == 1)
                        {
                            // More fibre-1 slots than outputs in the range only produces an info
                            // entry and sets the warning flag; the extra slot stays unchanged.
                            if (anzahlAusgaengeEingebaut < splitterkassette.m_Ausgaenge.Count)
                            {
                                steckplatz.m_ID_FASER_LINKS = splitterkassette.m_Ausgaenge[anzahlAusgaengeEingebaut].m_ID_GUID;
                                steckplatz.m_fgFaserLinksAufgelegt = true;
                                if(steckplatz.m_fgVorhanden)
                                {
                                    steckplatz.m_fgUpdateFaserLinks = true;
                                }
                                steckplatz.m_Ausgang = splitterkassette.m_Ausgaenge[anzahlAusgaengeEingebaut];
                                splitterkassette.m_Ausgaenge[anzahlAusgaengeEingebaut].m_Steckplatz = steckplatz;
                                freieSteckplaetze.Add(steckplatz);
                                anzahlAusgaengeEingebaut++;
                                if (m_fgDebug)
                                {
                                    if (m_Log is not null)
                                    { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  KassettenNr: {steckplatz.m_NrKassette}, FaserNr: {steckplatz.m_NrKassetteFaser}: Splitterausgang aufgelegt."); }
                                }
                            }
                            else
                            {
                                if (m_Log is not null)
                                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Anzahl Splitterkassettenausgang ggf. fehlerhaft!"); }
                                m_fgWarnungAufgetreten = true;
                            }
                        }
                    }
                    else if (steckplatz.m_NrKassette == (StartKassettenNr + splitterkassette.m_HOEHEN_EINHEITEN + m_AnzahlSESplitterAusgaenge))
                    {
                        StartKassettenNr = steckplatz.m_NrKassette;
                        break;
                    }
                }

                // Outputs that did not fit on this panel spill over onto fibre-1 slots of the
                // following panels. A single missing output already starts the spill-over.
                if ((anzahlAusgaengeEingebaut < splitterkassette.m_Ausgaenge.Count) &&
                    (spleissmodulIndex < (verteilbereich.m_Rangierfelder.Count-1)))
                {
                    // The spill-over takes fibre-1 slots from the start of each following panel.
                    // It does not check whether those slots are already in use.
                    for (int sp = spleissmodulIndex + 1; sp < verteilbereich.m_Rangierfelder.Count; sp++)
                    {
                        if(anzahlAusgaengeEingebaut >= splitterkassette.m_Ausgaenge.Count)
                        {
                            break;
                        }
                        foreach (Steckplatz steckplatz in verteilbereich.m_Rangierfelder[sp].m_Steckplaetze)
                        {
                            if (steckplatz.m_NrKassetteFaser == 1)
                            {
                                if (anzahlAusgaengeEingebaut < splitterkassette.m_Ausgaenge.Count)
                                {
                                    steckplatz.m_ID_FASER_LINKS = splitterkassette.m_Ausgaenge[anzahlAusgaengeEingebaut].m_ID_GUID;
                                    steckplatz.m_fgFaserLinksAufgelegt = true;
                                    if(steckplatz.m_fgVorhanden)
                                    {
                                        steckplatz.m_fgUpdateFaserLinks = true;
                                    }
                                    steckplatz.m_Ausgang = splitterkassette.m_Ausgaenge[anzahlAusgaengeEingebaut];
                                    splitterkassette.m_Ausgaenge[anzahlAusgaengeEingebaut].m_Steckplatz = steckplatz;
                                    freieSteckplaetze.Add(steckplatz);
                                    anzahlAusgaengeEingebaut++;
                                    if (m_fgDebug)
                                    {
                                        if (m_Log is not null)
                                        { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  KassettenNr: {steckplatz.m_NrKassette}, FaserNr: {steckplatz.m_NrKassetteFaser}: Splitterausgang aufgelegt."); }
                                    }
                                }
                                else
                                {
                                    if (m_Log is not null)
                                    { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Anzahl Splitterkassettenausgang ggf. fehlerhaft!"); }
                                    m_fgWarnungAufgetreten = true;
                                }
                            }
                        }
                    }
                }
            }

            // The method returns false only when no name could be created. Cassettes made in
            // earlier iterations stay registered in that case.
            return true;
        }

        /// <summary>
        /// Searches the panels in order for the first fibre-1 slot from which the rest of the
        /// cable, counted from Faserindex, can be laid without meeting an occupied right side. Both
        /// index refs must be negative on entry, because the early exits test for values above −1.
        /// A hit is reported through the refs and returns true.
        /// </summary>
        private bool ErmittleStartKassette(List<Rangierfeld> spleissmodule, Kabel kabel, int Faserindex, ref int Spleissmodulindex, ref int SpleissmodulSteckplatzindex)
        {
            for (int i = 0; i < spleissmodule.Count; i++)
            {
                int eerstem = 1;
                if ((spleissmodule[i].m_NAME.ToUpper().Trim() == "SPLEIßMODUL A") ||
                    ((spleissmodule[i].m_NAME.ToUpper().Trim().Replace("ß", "SS").Contains("SPLEISSMODUL")) && spleissmodule[i].m_NAME.ToUpper().Trim().Contains(" A")))
                {
                    // On splice module A, the first m_AnzahlKassettenFrei cassettes are reserved
                    // and skipped.
                    eerstem = m_AnzahlKassettenFrei + 1;
                }
                for (int s = 0; s < spleissmodule[i].m_Steckplaetze.Count; s++)
                {
                    int kassettenNr = spleissmodule[i].m_Steckplaetze[s].m_NrKassette;
                    int kassettenFaserNr = spleissmodule[i].m_Steckplaetze[s].m_NrKassetteFaser;
                    // There must be enough slots left in the panel for the remaining fibres. With
                    // 96 slots and 24 fibres from index 0, this accepts only s ≤ 72.
                    if ((kassettenNr >= eerstem) &&
                        (kassettenFaserNr == 1) &&
                        (!spleissmodule[i].m_Steckplaetze[s].m_fgFaserRechtsAufgelegt) &&
                        ((spleissmodule[i].m_Steckplaetze.Count - s) >= kabel.m_Fasern.Count - Faserindex))
                    {
                        Spleissmodulindex = i;
                        SpleissmodulSteckplatzindex = s;

                        if (i < (spleissmodule[i].m_Steckplaetze.Count + 1))
                        {
                            // A right fibre anywhere after the candidate slot rejects it, and the
                            // search continues with the next slot.
                            for (int p = (s + 1); p < spleissmodule[i].m_Steckplaetze.Count; p++)
                            {
                                if (spleissmodule[i].m_Steckplaetze[p].m_fgFaserRechtsAufgelegt)
                                {
                                    Spleissmodulindex = -1;
                                    SpleissmodulSteckplatzindex = -1;
                                    break;
                                }
                            }
                        }
                    }

                    // The inner and outer breaks end the search at the first accepted slot.
                    if ((SpleissmodulSteckplatzindex > -1) && (Spleissmodulindex > -1))
                    {
                        break;
                    }
                }
                if ((SpleissmodulSteckplatzindex > -1) && (Spleissmodulindex > -1))
                {
                    break;
                }
            }
            if (Spleissmodulindex < 0)
            {
                return false;
            }
            if (SpleissmodulSteckplatzindex < 0)
            {
                return false;
            }

            return true;
        }

        private bool VerteilbereichKabelfasernAuflegen(Knoten abnehmer, Kabel kabel, int FaserindexVon, bool fgVonNachRichtig, ref List<Steckplatz> FreieSteckplaetze)
        {
            // Lays the cable's fibres, starting at FaserindexVon, onto FreieSteckplaetze in list
            // order until the recipient's remaining fibre demand reaches zero. The demand is
            // decremented per fibre. fgVonNachRichtig decides whether the slot is stored as the
            // fibre's source or destination end. The method returns false only on an exception,
            // and fibres laid before it stay laid.
            if (m_fgDebug)
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Faserbedarf: {abnehmer.m_MasterplanFaserbedarfVerbleibend}"); }
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Anzahl freie Steckplaetze: {FreieSteckplaetze.Count}"); }
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Anzahl freie Kabel Fasern: {kabel.m_Fasern.Count - FaserindexVon}"); }
            }

            int anzahlAufgelegt = 0;
            if (m_Log is not null)
            { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Kabel auflegen."); }
            for (int ilwl = FaserindexVon; ilwl < kabel.m_Fasern.Count; ilwl++)
            {
                // Each laid fibre uses the next list entry, so the list must hold at least as many
                // slots as the demand. Running past its end throws, and the catch below turns that
                // into a false return.
                if (abnehmer.m_MasterplanFaserbedarfVerbleibend > 0)
                {
                    try
                    {
                        FreieSteckplaetze[anzahlAufgelegt].m_ID_FASER_RECHTS = (kabel.m_Fasern[ilwl]).m_ID_GUID;
                        FreieSteckplaetze[anzahlAufgelegt].m_fgFaserRechtsAufgelegt = true;
                        if(FreieSteckplaetze[anzahlAufgelegt].m_fgVorhanden)
                        {
                            FreieSteckplaetze[anzahlAufgelegt].m_fgUpdateFaserRechts = true;
                        }

                        // The demand is reduced before the fibre's own references are set, so a
                        // failure after this point leaves the count already lowered.
                        abnehmer.m_MasterplanFaserbedarfVerbleibend--;

                        FreieSteckplaetze[anzahlAufgelegt].m_FaserRechts = kabel.m_Fasern[ilwl];
                        if (fgVonNachRichtig)
                        {
                            kabel.m_Fasern[ilwl].m_SteckplatzVon = FreieSteckplaetze[anzahlAufgelegt];
                        }
                        else
                        {
                            kabel.m_Fasern[ilwl].m_SteckplatzNach = FreieSteckplaetze[anzahlAufgelegt];
                        }

                        if (fgVonNachRichtig)
                        {
                            kabel.m_Fasern[ilwl].m_fgAmVonKnotenAufgelegt = true;
                        }
                        else
                        {
                            kabel.m_Fasern[ilwl].m_fgAmNachKnotenAufgelegt = true;
                        }
                        anzahlAufgelegt++;
                    }
                    catch (Exception ex)
                    {
                        if (m_Log is not null)
                        { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Fehler beim Auflegen des Kabels am Verteilbereichsknoten! Ausnahme:\r\n\r\n{ex}\r\n\r\n"); }
                        return false;
                    }
                }
                // When the demand is already zero on entry, no fibre is laid and the loop stops
                // after its first pass.
                if (abnehmer.m_MasterplanFaserbedarfVerbleibend == 0)
                {
                    break;
                }
            }

            return true;
        }

        private bool HolePOPPatchfelder(Knoten pop, ref bool fgRangierfelderVorhanden)
        {
            // Loads the patch panels of the POP and their slots from the database, then assigns
            // each panel its fibre count from the master-plan cables. Both SQL statements come
            // either from a built-in default or from a configured template with ^ placeholders.
            // fgRangierfelderVorhanden is only ever set to true.
            if (m_Log is not null)
            { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Hole POP Patchfelder."); }
            // Single quotes are doubled so that the ID can sit inside a SQL string literal.
            string idKnoten = (pop.m_ID_GUID ?? "").Replace("'", "''");
            string SQLPatchfelder = "";
            if (string.IsNullOrWhiteSpace(m_SQLPatchfeld))
            {
                // KABEL is derived from NAME. An EVS_ prefix is removed and only the text before
                // the first dot is kept. Other names longer than 12 characters keep the text from
                // position 12 onwards. The ordering sorts by the part before the first dot, then
                // the middle part, then the trailing number of the last part.
                SQLPatchfelder = $@"
SELECT 
  rf.ID_GUID,
  rf.STATUS,
  rf.NAME,
  CASE
    WHEN rf.NAME LIKE 'EVS_%.%' THEN TRIM(SUBSTR(REPLACE(rf.NAME, 'EVS_', ''), 1, instr(REPLACE(rf.NAME, 'EVS_', ''), '.') - 1))
    WHEN rf.NAME LIKE 'EVS_%' THEN TRIM(REPLACE(rf.NAME, 'EVS_', ''))
    WHEN LENGTH(rf.NAME) > 12 THEN TRIM(SUBSTR(rf.NAME, 12))
    ELSE rf.NAME
  END AS KABEL
FROM
  {m_BenutzerSachinfo}.T_LWL_RANGIER_FELDER rf
WHERE
  rf.TYP = '1'
  AND rf.ID_KNOTEN = '{idKnoten}'
ORDER BY
  CASE WHEN rf.NAME LIKE '%.%' THEN substr(rf.NAME, 1, instr(rf.NAME, '.') - 1) ELSE rf.NAME END NULLS FIRST,
  substr(rf.NAME, instr(rf.NAME, '.') + 1, instr(rf.NAME, '.' , -1) - instr(rf.NAME, '.') - 1)  NULLS FIRST, 
  TO_NUMBER(REGEXP_SUBSTR(substr(rf.NAME, instr(rf.NAME,'.', - 1) + 1), '\d+$'))  NULLS FIRST,
  rf.NAME";
            }
            else
            {
                SQLPatchfelder = m_SQLPatchfeld.Replace("^BenutzerSachinfo", m_BenutzerSachinfo).Replace("^IdKnoten", idKnoten);
            }
            
            // The shared reader on m_FormHaupt.m_DB is closed on every path before the next query
            // is issued.
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQLPatchfelder))
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQLPatchfelder}\r\n"); }
                if(m_FormHaupt.m_DB.Reader is not null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return false;
            }

            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                fgRangierfelderVorhanden = true;
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    Rangierfeld rangierfeld = new Rangierfeld();
                    rangierfeld.m_Knoten = pop;
                    rangierfeld.m_ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                    rangierfeld.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
                    rangierfeld.m_NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString();
                    rangierfeld.m_Kabelname = m_FormHaupt.m_DB.Reader["KABEL"].ToString();
                    // Panels read from the database are marked as existing, so later changes go
                    // through the update flags.
                    rangierfeld.m_fgVorhanden = true;
                    if (m_Log is not null)
                    { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  POP Patchfeld geholt: " + rangierfeld.m_NAME); }
                    pop.m_Rangierfelder.Add(rangierfeld);
                }
            }
            if (m_FormHaupt.m_DB.Reader is not null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            if (fgRangierfelderVorhanden)
            {
                // The slots are read separately for every panel in pop.m_Rangierfelder, ordered by
                // slot number.
                foreach (Rangierfeld rangierfeld in pop.m_Rangierfelder)
                {
                    string idRangierfeld = (rangierfeld.m_ID_GUID ?? "").Replace("'", "''");
                    string SQLPatchfeldSteckplatz = "";
                    if (string.IsNullOrWhiteSpace(m_SQLPatchfeldSteckplaetze))
                    {
                        SQLPatchfeldSteckplatz = $@"
SELECT DISTINCT
  s.NUMMER,
  s.ID_GUID,
  s.STATUS,
  fl.ID_GUID AS ID_FASER_LINKS,
  fr.ID_GUID AS ID_FASER_RECHTS,
  s.FASER_VERBUNDEN
FROM
  {m_BenutzerSachinfo}.T_LWL_RANGIER_STECKPLAETZE s
  LEFT JOIN {m_BenutzerSachinfo}.T_LWL_KABEL_FASERN fl ON fl.ID_GUID = s.ID_FASER_LINKS
  LEFT JOIN {m_BenutzerSachinfo}.T_LWL_KABEL_FASERN fr ON fr.ID_GUID = s.ID_FASER_RECHTS
WHERE
  s.ID_RANGIER_FELD = '{idRangierfeld}'
ORDER BY
  s.NUMMER";
                    }
                    else
                    {
                        SQLPatchfeldSteckplatz = m_SQLPatchfeldSteckplaetze.Replace("^BenutzerSachinfo", m_BenutzerSachinfo).Replace("^IdRangierfeld", idRangierfeld);
                    }

                    if (!m_FormHaupt.m_DB.SQLAbfrage(SQLPatchfeldSteckplatz))
                    {
                        if (m_Log is not null)
                        { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  SQL fehlerhaft! SQL:\r\n\r\n{SQLPatchfeldSteckplatz}\r\n"); }
                        if (m_FormHaupt.m_DB.Reader is not null)
                        {
                            m_FormHaupt.m_DB.Reader.Close();
                        }
                        return false;
                    }

                    if (m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            Steckplatz steckplatz = new Steckplatz(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());
                            steckplatz.m_Rangierfeld = rangierfeld;
                            steckplatz.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
                            steckplatz.m_ID_FASER_LINKS = m_FormHaupt.m_DB.Reader["ID_FASER_LINKS"].ToString();
                            steckplatz.m_ID_FASER_RECHTS = m_FormHaupt.m_DB.Reader["ID_FASER_RECHTS"].ToString();
                            steckplatz.m_FASER_VERBUNDEN = m_FormHaupt.m_DB.Reader["FASER_VERBUNDEN"].ToString();
                            steckplatz.m_fgVorhanden = true;
                            // A slot with a left fibre counts as occupied, and its panel is marked
                            // as already carrying a cable.
                            if (!string.IsNullOrWhiteSpace(steckplatz.m_ID_FASER_LINKS))
                            {
                                steckplatz.m_fgFaserLinksAufgelegt = true;
                                rangierfeld.m_fgKabelAufgelegt = true;
                            }

                            rangierfeld.m_Steckplaetze.Add(steckplatz);
                        }
                    }
                    else
                    {
                        // A panel without slots only produces a warning and stays in the list with
                        // no slots.
                        if (m_Log is not null)
                        { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, $"        \t  Keine Steckplaetze zu Patchfeld {rangierfeld.m_NAME} vorhanden!"); }
                    }
                    if (m_FormHaupt.m_DB.Reader is not null)
                    {
                        m_FormHaupt.m_DB.Reader.Close();
                    }
                }
            }

            // A null cable list is the only failure after loading; panels and slots already added
            // remain on the POP.
            List<POPKabel> pOPKabels = HoleKabelFasern(pop);
            if (pOPKabels is null)
            {
                if (m_Log is not null)
                { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, $"      \t  Kabel des POPs konnten nicht aus dem Masterplan bestimmt werden!"); }
                return false;
            }

            foreach (Rangierfeld rangierfeld in pop.m_Rangierfelder)
            {
                foreach (POPKabel pOPKabel in pOPKabels)
                {
                    // A panel matches a cable by name: distribution point, " Kabel ", then the
                    // k-th character of m_KabelBuchstaben, or the number k once k passes the end
                    // of that string. If several cables match, the last one wins.
                    if (rangierfeld.m_NAME.Contains(pOPKabel.m_Verteiler))
                    {
                        for (int k = 0; k < pOPKabel.m_Kabelfasern.Count; k++)
                        {
                            if (rangierfeld.m_NAME.Contains(pOPKabel.m_Verteiler + " Kabel " + ((k < m_KabelBuchstaben.Length ? m_KabelBuchstaben[k].ToString() : k.ToString()))))
                            {
                                rangierfeld.m_AnzahlKabelFasern = pOPKabel.m_Kabelfasern[k];
                            }
                        }
                    }
                }
            }

            return true;
        }
    }
}
