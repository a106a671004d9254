/*
 * Loads a POP node and lays fibre-optic cables between it and a distribution node. HolePOP reads
 * the POP's master-plan data and any stored node record with two SQL queries. It then loads or
 * creates the POP's patch fields and caches the node in m_POPs. KabelPOPVerteilbereichErmitteln
 * takes the stored cables that link the two nodes and creates a new cable for each remaining cable
 * name. KabelPOPAuflegen places each cable on the POP's patch-field slots.
 * KabelVerteilbereichAuflegen then wires the fibres of all these cables, in list order, to the
 * free slots of the distribution node, while the GPON build variant skips cable placing on both
 * sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrjLWLMP
{
    public partial class Faserplanung
    {
        /// <summary>
        /// Returns the cached POP for Id if there is one; otherwise it builds a new Knoten from the
        /// master-plan query, marks it as existing when a node record of TYP '1' with the same
        /// master-plan id is found, loads or creates its patch fields and returns it. Returns null
        /// on any query or patch-field failure. Only while fgKnotenErzeugen stays true is the
        /// result cached, keyed by m_MasterplanId, which with the default query equals Id.
        /// </summary>
        private Knoten HolePOP(string Id, bool fgKnotenErzeugen)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t  Hole POP Daten: {0}", Id));
            }

            Knoten pop;
            // A cache hit returns at once, so a POP that stays in m_POPs is read from the database
            // and given patch fields only once.
            if (m_POPs.TryGetValue(Id, out pop))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t  Hole POP Daten"));
                }
                return pop;
            }
            
            pop = new Knoten();

            // Falls keine ProjektId vorhanden, versuche eine aus dem shape file
            // vorhanden POP zu holen
            if (string.IsNullOrWhiteSpace(m_ProjektId) && !HoleProjekt())
            {
                // Reached only when m_ProjektId is blank and HoleProjekt also fails; because of
                // the short-circuit &&, HoleProjekt is not called when an id is already set.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Fehler beim Ermitteln der Projekt Id!"));
                }
                return null;
            }
            pop.m_ID_PROJEKT = m_ProjektId;

            string strSQL = "";
            // A configured m_SQLPOP replaces the built-in query; its ^BenutzerLWLMPPlanung and ^Id
            // placeholders are filled by plain text replacement, so every occurrence is
            // substituted. In both branches a null Id becomes an empty string and single quotes
            // are doubled, e.g. ab'c is inserted as ab''c, keeping the value inside the quoted SQL
            // literal.
            if (string.IsNullOrWhiteSpace(m_SQLPOP))
            {
                // The LEFT JOIN keeps the POP row even without a POPBEREICHE entry, and
                // AUSBAUVARIANTE then reads as DBNull, whose ToString is empty; with several area
                // rows only the first row read below is used.
                strSQL = string.Format(@"
SELECT 
  p.ID_GUID,
  p.NUMMER,
  p.NAME,
  p.ORTSTEIL,
  p.ORT,
  p.LAGEINFO,
  p.ART,
  p.HERSTELLER_INNENLEBEN,
  pb.AUSBAUVARIANTE
FROM
  {0}.T_SI_POP p
  LEFT JOIN {0}.T_SI_POPBEREICHE pb ON pb.ID_POP = p.ID_GUID
WHERE
  p.ID_GUID = '{1}'", m_BenutzerLWLMPPlanung, (Id ?? "").Replace("'", "''"));
            }
            else
            {
                strSQL = m_SQLPOP.Replace(@"^BenutzerLWLMPPlanung", m_BenutzerLWLMPPlanung).Replace(@"^Id", (Id ?? "").Replace("'", "''"));
            }

            // SQLAbfrage leaves its result in the shared m_DB.Reader, and every path below closes
            // that reader before it returns or before the next query runs.
            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", strSQL));
                }
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return null;
            }

            // A missing master-plan row does not make the method return null: the bare Knoten,
            // with only m_ID_PROJEKT set, is returned uncached and without patch fields.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Keine Daten vorhanden!"));
                }
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return pop;
            }

            // Only the first row is read. m_TYP is fixed at "1", the same TYP the existence query
            // filters on; m_MODELL takes the ART value; m_ID_MP_POP and m_OBJ_NUMMER mirror the
            // master-plan id and number. Owner and status come from the planning settings, and the
            // status is overwritten below when a stored node is found.
            if (m_FormHaupt.m_DB.Reader.Read())
            {
                pop.m_MasterplanId = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                pop.m_MasterplanNummer = m_FormHaupt.m_DB.Reader["NUMMER"].ToString();
                pop.m_MasterplanArt = m_FormHaupt.m_DB.Reader["ART"].ToString();
                pop.m_MasterplanAusbauvariante = m_FormHaupt.m_DB.Reader["AUSBAUVARIANTE"].ToString();
                pop.m_NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString();
                pop.m_ORTSTEIL = m_FormHaupt.m_DB.Reader["ORTSTEIL"].ToString();
                pop.m_GEMEINDE = m_FormHaupt.m_DB.Reader["ORT"].ToString();
                pop.m_LAGEINFO = m_FormHaupt.m_DB.Reader["LAGEINFO"].ToString();
                pop.m_HERSTELLER_INNENLEBEN = m_FormHaupt.m_DB.Reader["HERSTELLER_INNENLEBEN"].ToString();
                pop.m_TYP = "1";
                pop.m_MODELL = pop.m_MasterplanArt;
                pop.m_ID_MP_POP = pop.m_MasterplanId;
                pop.m_OBJ_NUMMER = pop.m_MasterplanNummer;
                pop.m_EIGENTUEMER = m_Eigentuemer;
                pop.m_STATUS = m_Status;
            }
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            // Pruefen ob der POP schon vorhanden ist
            string strSQL2 = "";
            // Looks for a stored node record of type '1' whose ID_MP_POP is this POP's master-plan
            // id; a custom m_SQLPOPInfrastruktur template uses the ^BenutzerSachinfo and
            // ^MasterplanIdPOP placeholders, with the same quote doubling.
            if (string.IsNullOrWhiteSpace(m_SQLPOPInfrastruktur))
            {
                strSQL2 = string.Format(@"
SELECT
  ID_GUID,
  STATUS
FROM
  {0}.T_LWL_KNOTEN
WHERE
  ID_GUID IS NOT NULL
  AND TYP = '1'
  AND ID_MP_POP = '{1}'", m_BenutzerSachinfo, (pop.m_MasterplanId ?? "").Replace("'", "''"));
            }
            else
            {
                strSQL2 = m_SQLPOPInfrastruktur.Replace(@"^BenutzerSachinfo", m_BenutzerSachinfo).Replace(@"^MasterplanIdPOP", (pop.m_MasterplanId ?? "").Replace("'", "''"));
            }

            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL2))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", strSQL2));
                }
                if (m_FormHaupt.m_DB.Reader != null)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                }
                return null;
            }

            // A hit adopts the stored node id and status and marks the POP as existing; with
            // several matches only the first row counts. Without a hit m_ID_GUID is not set here.
            if (m_FormHaupt.m_DB.Reader.HasRows && m_FormHaupt.m_DB.Reader.Read())
            {
                pop.m_ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                pop.m_STATUS = m_FormHaupt.m_DB.Reader["STATUS"].ToString();
                pop.m_fgVorhanden = true;

                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  POP ist schon in Faserverwaltung vorhanden."));
                }
            }
            if (m_FormHaupt.m_DB.Reader != null)
            {
                m_FormHaupt.m_DB.Reader.Close();
            }

            // Bestand Kabel nicht auflegen
            if (pop.m_STATUS == m_StatusBestand && !m_fgBestandPOPKabelAuflegen)
            {
                // m_STATUS here is the stored status for an existing POP and m_Status otherwise,
                // so a POP in m_StatusBestand has both cable sides switched off unless
                // m_fgBestandPOPKabelAuflegen is set.
                pop.m_fgKabelLinksAuflegen = false;
                pop.m_fgKabelRechtsAuflegen = false;
            }

            // GPON: POP wird nicht erzeugt (da auch keine Verbindung zwischen POP und VS notwendig ist)
            if ((pop.m_MasterplanAusbauvariante.ToUpper() == "GPON"))
            {
                // ToUpper makes the comparison case-insensitive, so "gpon" matches too. Clearing
                // fgKnotenErzeugen keeps a GPON POP out of m_POPs, so a later call with the same
                // Id queries the database again.
                pop.m_fgKabelLinksAuflegen = false;
                pop.m_fgKabelRechtsAuflegen = false;
                fgKnotenErzeugen = false;

                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Ausbauvariante GPON: POP wird nicht erzeugt!"));
                }
            }

            
            // HolePOPPatchfelder sets this through ref when the stored node already has patch
            // fields; for a new POP it stays false, so patch fields are created below.
            bool fgSAMhatPatchfelder = false;
            if (pop.m_fgVorhanden)
            {
                // Vorhandene Patchfelder holen
                if (!HolePOPPatchfelder(pop, ref fgSAMhatPatchfelder))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Vorhandene Patchfelder konnten nicht ermittelt werden!"));
                    }
                    return null;
                }

                // For an existing POP, both its patch fields and its cables are loaded before any
                // new patch fields are added; either failure ends the method with null.
                if (!HoleAlleKabel(pop))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Kabel des Knoten konnten nicht ermittelt werden!"));
                    }
                    return null;
                }
            }

            // Falls noch keine Patchfelder vorhanden sind, erzeugen
            if (!fgSAMhatPatchfelder)
            {
                // This also runs for an existing POP whose stored record has no patch fields.
                if (!LegePOPPatchfelderAn(pop))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Patchfelder konnten nicht angelegt werden!"));
                    }
                    return null;
                }
            }

            if (m_fgDebug)
            {
                GibRangierfelderAus(pop);
            }

            // ContainsKey prevents Add from throwing on a duplicate key; the key is
            // m_MasterplanId, while the lookup at the start of the method uses Id.
            if (fgKnotenErzeugen && !m_POPs.ContainsKey(pop.m_MasterplanId))
            {
                m_POPs.Add(pop.m_MasterplanId, pop);
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t  Hole POP Daten"));
            }
            return pop;
        }

        /// <summary>
        /// Connects one POP to one distribution node by cables and stops with false at the first
        /// failure. The order is: GPON early exit, a check that both nodes have patch fields, the
        /// POP's choice of current patch fields for this distribution node, placing of stored
        /// cables on the POP, creation and placing of missing cables, then wiring of all cables at
        /// the distribution node.
        /// </summary>
        private bool KabelPOPVerteilbereichErmitteln(Knoten pop, Knoten verteilbereich)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t  Ermittle Kabel von POP {0} zu Verteilbereich {1}", pop.m_MasterplanNummer, verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer));
            }

            // GPON: Es wird kein Kabel zwischen POP und VZK gezogen
            if ((pop.m_MasterplanAusbauvariante.ToUpper() == "GPON"))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Ausbauvariante GPON: Kein Auflegen des Kabels zwischen POP und Verteilbereich notwendig!"));
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t  Ermittle Kabel von POP {0} zu Verteilbereich {1}", pop.m_MasterplanNummer, verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer));
                }

                // Returns success without changing either node, which matches HolePOP, where GPON
                // also turns off cable placing.
                return true;
            }

            // Both nodes need at least one patch field, and this is checked before any cable is
            // placed.
            if (verteilbereich.m_Rangierfelder.Count == 0 || pop.m_Rangierfelder.Count == 0)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Keine Rangierfelder vorhanden!"));
                }
                return false;
            }

            // The creation loop below and KabelPOPAuflegen both read pop.m_aktuelleRangierfelder,
            // so this call must run first.
            if (!pop.ErmittleAktuelleRangierfelderImPOP(verteilbereich))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Die aktuellen Rangierfelder konnten nicht ermittelt werden!"));
                }
                return false;
            }

            if (m_fgDebug)
            {
                GibAktuelleRangierfelderAus(pop);
            }


            // Collects the stored cables first and the new cables after them; this order decides
            // which fibres KabelVerteilbereichAuflegen assigns first.
            List<Kabel> kabelGesamt = new List<Kabel>();


            // Falls POP schon vorhanden ist, vorhandene Kabel suchen
            if (pop.m_fgVorhanden && verteilbereich.m_fgVorhanden)
            {
                // Stored cables can link the two nodes only when both already exist. A null result
                // is treated as an error, while an empty list adds nothing.
                List<Kabel> kabel = ErmittleKabel(pop, verteilbereich);
                if (kabel == null)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Fehler beim ermitteln der vorhandenen Kabel!"));
                    }
                    return false;
                }

                if (kabel.Count > 0)
                {
                    foreach (Kabel k in kabel)
                    {
                        // A stored cable may run from the distribution node to the POP. When its
                        // von-node is not this POP, it is placed with fgVonNachRichtig false, and
                        // the POP slots are recorded at its nach end.
                        bool fgVonNachRichtig = true;
                        if (k.m_ID_KNOTEN_VON != pop.m_ID_GUID)
                        {
                            fgVonNachRichtig = false;
                        }

                        // Das Kabel und die Kabelfasern werden in den POP geschaltet
                        if (!KabelPOPAuflegen(pop, verteilbereich, k, fgVonNachRichtig))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Kabel konnte nicht aufgelegt werden! Kabel Name: {0}", k.m_NAME));
                            }
                            return false;
                        }
                    }
                    // Stored cables join kabelGesamt only after every one of them has been placed
                    // on the POP.
                    kabelGesamt.AddRange(kabel);
                }
            }

            List<Kabel> kabelNeu = new List<Kabel>();

            // Holds the cable name of the last field that passed the checks; a field whose own
            // m_NAME equals that value is skipped.
            string strVerteilereinheit = "";
            // Cable types are loaded before the loop because each new Kabel is built from
            // m_KabelTypen.
            if (!HoleKabelTypen())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Kabeltypen konnte nicht ermittelt werden!"));
                }
                return false;
            }

            foreach (Rangierfeld r in pop.m_aktuelleRangierfelder)
            {
                // Fields that already carry a cable need no new one.
                if (r.m_fgKabelAufgelegt)
                {
                    continue;
                }

                if (r.m_NAME == strVerteilereinheit)
                {
                    continue;
                }

                // Each distinct m_Kabelname among the remaining fields yields one new cable.
                // KabelVorhanden is given only kabelNeu, so it sees only the cables created in
                // this call.
                strVerteilereinheit = r.m_Kabelname;

                // Neues Kabel erzeugen
                if (!KabelVorhanden(kabelNeu, strVerteilereinheit))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Kabel erzeugen: " + r.m_Kabelname));
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Anzahl Kabelfasern: " + r.m_AnzahlKabelFasern.ToString()));
                    }

                    // The fibre count comes from the patch field, and the colour code setting is
                    // split at commas, so three comma-separated entries give a three-entry list.
                    Kabel kabel = new Kabel(m_KabelFarbcode.Split(',').ToList<string>(), m_KabelTypen, m_AnzahlBuendelFasern, r.m_AnzahlKabelFasern);
                    kabel.m_ID_PROJEKT = pop.m_ID_PROJEKT;
                    kabel.m_NAME = strVerteilereinheit;
                    kabel.m_ART = "K-A-FI";
                    kabel.m_EIGENTUEMER = m_Eigentuemer;
                    kabel.m_STATUS = m_Status;
                    // New cables always run from the POP to the distribution node, which is why
                    // they are placed at the POP with fgVonNachRichtig true.
                    kabel.m_ID_KNOTEN_VON = pop.m_ID_GUID;
                    kabel.m_ID_KNOTEN_NACH = verteilbereich.m_ID_GUID;

                    // Das Kabel und die Kabelfasern werden in den POP geschaltet
                    if (!KabelPOPAuflegen(pop, verteilbereich, kabel, true))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Kabel konnte nicht aufgelegt werden! Kabel Name: {0}", kabel.m_NAME));
                        }
                        return false;
                    }
                    kabelNeu.Add(kabel);

                    // Kabel den Knoten hinzufuegen
                    pop.FuegeKabelHinzu(kabel);
                    verteilbereich.FuegeKabelHinzu(kabel);

                    // The global m_Kabel map is keyed by cable id and keeps the first entry when
                    // an id repeats.
                    if (!m_Kabel.ContainsKey(kabel.m_ID_GUID))
                    {
                        m_Kabel.Add(kabel.m_ID_GUID, kabel);
                    }
                }
            }


            // The distribution side is wired even when no cable was created. An empty kabelGesamt
            // fails there only if the distribution node has free slots to fill.
            if (kabelNeu.Count > 0)
            {
                kabelGesamt.AddRange(kabelNeu);
            }

            // Die Kabel und ihre 2-Faser-Blöcke werden in den Verteilbereich geschaltet
            if (!KabelVerteilbereichAuflegen(pop, verteilbereich, kabelGesamt))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Kabel konnten am Verteilbereichsknoten nicht aufgelegt werden!"));
                }
                return false;
            }
            
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t  Ermittle Kabel von POP {0} zu Verteilbereich {1}", pop.m_MasterplanNummer, verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer));
            }

            return true;
        }

        /// <summary>
        /// Binds the fibres of one cable, in order, to consecutive slots of the patch fields chosen
        /// for it, and marks each fibre as laid at its von or nach end. Returns true without
        /// changes when the POP's left side is not to be wired. Fails when the cable has no fibres,
        /// its two start positions differ, no matching patch field exists, or a chosen field
        /// already carries a cable.
        /// </summary>
        private bool KabelPOPAuflegen(Knoten pop, Knoten verteilbereich, Kabel kabel, bool fgVonNachRichtig)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t  Kabel auflegen. Name: {0}", kabel.m_NAME));
            }

            if (pop.m_fgKabelLinksAuflegen)
            {

                if (kabel.m_Fasern.Count < 1)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Keine Kabelfasern vorhanden!"));
                    }
                    return false;
                }


                // ErmittleKabelFasern reports a start position for each end through ref; the two
                // must match, and the shared value is the first fibre index wired below.
                int iAnfang = -1;
                int iNachVon = -1;
                if (!ErmittleKabelFasern(kabel, ref iAnfang, ref iNachVon))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Fehler beim Ermitteln der naechsten Kabelfasern! Kabel Name: {0}", kabel.m_NAME));
                    }
                    return false;
                }

                if (iAnfang != iNachVon)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Das Kabel ist ungleichmaessig aufgelegt! Kabel Name: {0}", kabel.m_NAME));
                    }
                    return false;
                }

                if (!fgVonNachRichtig)
                {
                    // Beim POP in umgekehrter Richtung auflegen
                    int iTausch = iAnfang;
                    iAnfang = iNachVon;
                    iNachVon = iTausch;
                }

                // Passende Rangierfelder ermitteln
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Rangierfelder des Kabels ermitteln."));
                }
                // The order of the fields returned by ErmittleKabelPatchfelder fixes which slot
                // each fibre gets.
                List<Rangierfeld> liste = ErmittleKabelPatchfelder(pop.m_aktuelleRangierfelder, kabel);
                if (liste.Count < 1)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Keine Patchfelder vorhanden!"));
                    }
                    return false;
                }

                // Pruefen ob auf dem Rangierfeld schon ein Kabel aufgelegt ist
                foreach (Rangierfeld r in liste)
                {
                    // All fields are checked before any slot is written, so a conflict leaves
                    // every field unchanged.
                    if (r.m_fgKabelAufgelegt)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Auf dem Rangierfeld ist schon ein Kabel aufgelegt! Rangierfeld Name: {0}", r.m_NAME));
                        }
                        return false;
                    }
                }

                // Rangierfelder und Kabelfasern zuordnen
                int iRZaehler = 0;
                int iSZaehler = 0;

                // Walks the fibres from iAnfang and the slots field by field. For example, two
                // fields of 12 slots and 24 fibres from index 0 put fibres 0-11 on the first field
                // and 12-23 on the second. When the fields run out the loop stops, and extra
                // fibres stay unlaid; a field with more slots than fibres keeps free slots.
                for (int i = iAnfang; i < kabel.m_Fasern.Count; i++)
                {
                    liste[iRZaehler].m_Steckplaetze[iSZaehler].m_ID_FASER_LINKS = kabel.m_Fasern[i].m_ID_GUID;
                    liste[iRZaehler].m_Steckplaetze[iSZaehler].m_fgFaserLinksAufgelegt = true;
                    // Only slots that are already stored (m_fgVorhanden) get the update flag on
                    // top of the new fibre link.
                    if (liste[iRZaehler].m_Steckplaetze[iSZaehler].m_fgVorhanden)
                    {
                        liste[iRZaehler].m_Steckplaetze[iSZaehler].m_fgUpdateFaserLinks = true;
                    }
                    liste[iRZaehler].m_fgKabelAufgelegt = true;
                    liste[iRZaehler].m_Steckplaetze[iSZaehler].m_FaserLinks = kabel.m_Fasern[i];
                    // The POP slot becomes the fibre's von slot for a cable that starts at this
                    // POP and its nach slot otherwise; the matching laid-at flag follows the same
                    // choice.
                    if (fgVonNachRichtig)
                    {
                        kabel.m_Fasern[i].m_SteckplatzVon = liste[iRZaehler].m_Steckplaetze[iSZaehler];
                    }
                    else
                    {
                        kabel.m_Fasern[i].m_SteckplatzNach = liste[iRZaehler].m_Steckplaetze[iSZaehler];
                    }
                    if (fgVonNachRichtig)
                    {
                        kabel.m_Fasern[i].m_fgAmVonKnotenAufgelegt = true;
                    }
                    else
                    {
                        kabel.m_Fasern[i].m_fgAmNachKnotenAufgelegt = true;
                    }

                    iSZaehler++;
                    // Moves to the next field after the last slot of the current one; the
                    // field-count check then stops the loop before liste is indexed past its end.
                    if (iSZaehler >= liste[iRZaehler].m_Steckplaetze.Count)
                    {
                        iRZaehler++;
                        iSZaehler = 0;
                    }
                    if (iRZaehler >= liste.Count)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Kabel muss beim POP nicht aufgelegt werden."));
                }
            }            

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t  Kabel auflegen. Name: {0}", kabel.m_NAME));
            }
            return true;
        }

        /// <summary>
        /// Assigns the fibres of the given cables, in list order, to distribution slots whose right
        /// side is laid and whose left side is free. Returns true with nothing to do when no such
        /// slot exists or the left side is not to be wired. Returns false when the cables run out
        /// before every free slot has a fibre.
        /// </summary>
        private bool KabelVerteilbereichAuflegen(Knoten pop, Knoten verteilbereich, List<Kabel> kabel)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t  Kabel am Verteilbereichsknoten auflegen"));
            }

            if (verteilbereich.m_fgKabelLinksAuflegen)
            {
                // Leere Steckplätze suchen
                List<Steckplatz> liste = new List<Steckplatz>();
                // Ends as the last fully wired slot in field-then-slot order; new fibres resume
                // right after that slot's left fibre.
                Steckplatz letzterSteckplatz = null;
                // Stays true only when no free slot without m_Ausgang is found, meaning there is
                // nothing to wire.
                bool fgVerteilbereichOK = true;
                foreach (Rangierfeld r in verteilbereich.m_Rangierfelder)
                {
                    foreach (Steckplatz s in r.m_Steckplaetze)
                    {
                        if (s.m_fgFaserRechtsAufgelegt && !s.m_fgFaserLinksAufgelegt)
                        {
                            // Steckplatz vorhanden und noch nicht belegt
                            if (s.m_Ausgang == null)
                            {
                                fgVerteilbereichOK = false;
                                liste.Add(s);
                            }
                            else
                            {
                                // A slot with an m_Ausgang is left free and only sets
                                // m_fgWarnungAufgetreten; it is not added to the slot list.
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Splitterausgang aufgelegt!"));
                                }
                                m_fgWarnungAufgetreten = true;
                            }
                        }
                        else if (s.m_fgFaserRechtsAufgelegt && s.m_fgFaserLinksAufgelegt)
                        {
                            // vorhanden und schon belegt
                            letzterSteckplatz = s;
                        }
                    }
                }

                if (fgVerteilbereichOK)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Es gibt keine anzuschliessenden Steckplaetze."));
                    }
                    return true;
                }

                // Wiring starts at the first fibre of the first cable unless a wired slot exists.
                // Example: if the last wired slot holds fibre index 5 of a 6-fibre cable 0, the
                // search gives iKabel 1 and iFaser 0; fibre index 3 would give iKabel 0 and iFaser
                // 4.
                int iKabel = 0;
                int iFaser = 0;
                if (letzterSteckplatz != null)
                {

                    bool fg = false;
                    for (int i = 0; i < kabel.Count; i++)
                    {
                        for (int j = 0; j < kabel[i].m_Fasern.Count; j++)
                        {
                            // If the last wired slot's fibre is not in any of the given cables,
                            // iKabel and iFaser stay 0 and wiring starts from the first cable.
                            if (letzterSteckplatz.m_FaserLinks.m_ID_GUID == kabel[i].m_Fasern[j].m_ID_GUID)
                            {
                                if (j < kabel[i].m_Fasern.Count - 1)
                                {
                                    iKabel = i;
                                    iFaser = j + 1;
                                }
                                else
                                {
                                    iKabel = i + 1;
                                    iFaser = 0;
                                }
                                fg = true;
                                break;
                            }
                        }
                        if (fg)
                        {
                            break;
                        }
                    }
                }

                // This is true when the last wired fibre was the final fibre of the final cable,
                // or when the cable list is empty.
                if (iKabel >= kabel.Count)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Steckplaetze koennen nicht angeschlossen werden! Keine Kabel mehr vorhanden!"));
                    }
                    return false;
                }

                // Set only once every free slot has received a fibre; jkl indexes the free slots
                // in the order they were collected.
                bool fgVorhandeneFaserReichen = false;
                int jkl = 0;
                // Faser am Verteilbereich einlegen
                for (int i = iKabel; i < kabel.Count; i++)
                {
                    // For a cable that starts at this POP, the distribution node is its nach end,
                    // so the slot is stored as the fibre's nach slot; a cable that starts
                    // elsewhere is laid at its von end.
                    bool fgLinksRechtsUmdrehen = true;
                    if (kabel[i].m_ID_KNOTEN_VON != pop.m_ID_GUID)
                    {
                        fgLinksRechtsUmdrehen = false;
                    }
                    // iFaser is the resume position only for the first cable visited; it is reset
                    // to 0 after that cable, so every later cable starts at its first fibre.
                    for (int j = iFaser; j < kabel[i].m_Fasern.Count; j++)
                    {
                        liste[jkl].m_ID_FASER_LINKS = kabel[i].m_Fasern[j].m_ID_GUID;
                        liste[jkl].m_fgFaserLinksAufgelegt = true;
                        if (liste[jkl].m_fgVorhanden)
                        {
                            liste[jkl].m_fgUpdateFaserLinks = true;
                        }
                        liste[jkl].m_FaserLinks = kabel[i].m_Fasern[j];
                        if (fgLinksRechtsUmdrehen)
                        {
                            kabel[i].m_Fasern[j].m_SteckplatzNach = liste[jkl];
                        }
                        else
                        {
                            kabel[i].m_Fasern[j].m_SteckplatzVon = liste[jkl];
                        }
                        if (fgLinksRechtsUmdrehen)
                        {
                            kabel[i].m_Fasern[j].m_fgAmNachKnotenAufgelegt = true;
                        }
                        else
                        {
                            kabel[i].m_Fasern[j].m_fgAmVonKnotenAufgelegt = true;
                        }

                        // When both the cable and the slot have status m_StatusBestand, the fibre
                        // counts as connected and its own status is switched to m_StatusPlanung;
                        // the cable's status is not changed.
                        if (kabel[i].m_STATUS == m_StatusBestand && liste[jkl].m_STATUS == m_StatusBestand)
                        {
                            kabel[i].m_Fasern[j].m_fgFaserAngeschlossen = true;
                            kabel[i].m_Fasern[j].m_STATUS = m_StatusPlanung;
                        };
          
                        jkl++;
                        // Stops once all free slots are filled, and the remaining fibres stay
                        // unwired. Example: 10 free slots and two 8-fibre cables use all 8 fibres
                        // of the first cable and 2 of the second.
                        if (jkl >= liste.Count)
                        {
                            fgVorhandeneFaserReichen = true;
                            break;
                        }
                    }
                    iFaser = 0;
                    if (fgVorhandeneFaserReichen)
                    {
                        break;
                    }
                }
                // The cables ran out before all free slots were filled; slots already written in
                // this call keep their fibres.
                if (!fgVorhandeneFaserReichen)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FehlerInFunktion, string.Format("      \t  Nicht alle Steckplaetze konnten angeschlossen werden! Zu wenig Kabel vorhanden!"));
                    }
                    return false;
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Kabel muss beim Verteilbereichsknoten links nicht aufgelegt werden."));
                }
            }
                        
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t  Kabel am Verteilbereichsknoten auflegen"));
            }
            return true;
        }
    }
}
