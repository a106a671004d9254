/*
 * Plans the cable between a distribution-area node (verteilbereich) and a customer node
 * (abnehmer), and provides two database helpers for the fibre planning.
 * KabelVerteilbereichKundeErmitteln decides whether to reuse the cables already stored between the
 * two nodes or to create new ones. For each cable it calls KabelVerteilbereichKundeAuflegen, which
 * terminates fibres first at the customer's patch panels and then at the distribution side. The
 * distribution side is chosen by node type ("Verteiler" or otherwise Schacht) and by the POP's
 * expansion variant ("GPON" or point to point). Every method logs through the optional m_Log, sets
 * m_fgWarnungAufgetreten for non-fatal problems and returns false on errors, which the callers
 * pass on. BereinigeFaserplanungen removes orphaned assignment rows, and HoleAbnehmerNummern fills
 * m_AbnehmerNummern for the planning m_IdPlanung.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using SYVELIO;
using System.Windows.Forms;
using System.Diagnostics.Eventing.Reader;
using static DevExpress.XtraEditors.Mask.MaskSettings;
using iGreen.Controls.uControls.uLabelX;
using static PrjLWLMP.Faserplanung;

namespace PrjLWLMP
{
  public partial class Faserplanung
  {
    /// <summary>
    /// Returns true when the customer is already served, a cable is already laid, or planning ends
    /// normally, and false on any error. Existing cables are reused only when both nodes have
    /// m_fgVorhanden set. New cables are created only when no existing cable was counted. The
    /// remaining demand is read again before each cable, so a cable is only laid while demand is
    /// left.
    /// </summary>
    private bool KabelVerteilbereichKundeErmitteln(Knoten verteilbereich, Knoten abnehmer)
    {
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("  START:\t  Ermittle Kabel von Verteilbereich {0} zu Abnehmer {1}", verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer, abnehmer.m_MasterplanNummer));
      // Positive demand with less than one fibre remaining means the customer is fully connected.
      // For example, Faserbedarf 4 with Verbleibend 0 returns true at once. A customer with zero
      // demand does not stop here and falls through to the later checks.
      if ((abnehmer.m_MasterplanFaserbedarf > 0) && (abnehmer.m_MasterplanFaserbedarfVerbleibend < 1))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Abnehmer ist schon angeschlossen."));
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("   ENDE:\t  Ermittle Kabel von Verteilbereich {0} zu Abnehmer {1}", verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer, abnehmer.m_MasterplanNummer));
        return true;
      }

      // Both nodes need at least one patch panel. The Schacht branches of the laying method later
      // read m_Rangierfelder[0] of the distribution node.
      if ((verteilbereich.m_Rangierfelder.Count == 0) || (abnehmer.m_Rangierfelder.Count == 0))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Keine Rangierfelder vorhanden!"));
        return false;
      }

      // If KabelAufgelegt reports a cable already laid on the customer's panels, the method
      // succeeds without changing anything.
      if (KabelAufgelegt(abnehmer.m_Rangierfelder))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Kabel ist schon aufgelegt."));
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("   ENDE:\t  Ermittle Kabel von Verteilbereich {0} zu Abnehmer {1}", verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer, abnehmer.m_MasterplanNummer));
        return true;
      }
      // Stays 0 when either node is new or no stored cable exists, and only then is the creation
      // branch below entered.
      int iAnzKabelVerteilbereich = 0;

      if ((verteilbereich.m_fgVorhanden) && (abnehmer.m_fgVorhanden))
      {
        // A null result is treated as a lookup error, while an empty list simply means there are
        // no cables yet.
        List<Kabel> kabelVorhanden = ErmittleKabel(verteilbereich, abnehmer);
        if (kabelVorhanden == null)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Fehler beim ermitteln der vorhandenen Kabel!"));
          return false;
        }

        if (kabelVorhanden.Count > 0)
        {
          // Fewer stored cables than microducts in the master plan aborts, and more are accepted.
          // For example, 1 cable against 2 microducts returns false. After that, the fibres
          // already laid at the distribution side must match the customer's full demand, or the
          // method fails.
          iAnzKabelVerteilbereich = kabelVorhanden.Count;

          // Anzahl der Kabel pruefen
          if (iAnzKabelVerteilbereich < abnehmer.m_MasterplanMikrorohrAnzahl)
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Es sind zu wenig Kabel im Bestand vorhanden! Abnehmer Nummer: {0}", abnehmer.m_MasterplanNummer));
            return false;
          }

          // Pruefen ob der Abnehmer schon angeschlossen ist.
          if (!ErforderlicheKabelfasernAufgelegt(verteilbereich.m_Rangierfelder, kabelVorhanden, abnehmer.m_MasterplanFaserbedarf))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Aufgelegte Fasern der Kabel des Abnehmers stimmen mit dem Faserbedarf nicht ueberein! Abnehmer Nummer: {0}", abnehmer.m_MasterplanNummer));
            return false;
          }

          // Vorhandene Kabel am Verteilbereich auflegen
          foreach (Kabel vorhandesKabel in kabelVorhanden)
          {
            // A stored cable may run from the customer to the distribution node. In that case the
            // flag is false and the laying method swaps the two fibre numbers.
            bool fgVonNachRichtig = true;
            if (vorhandesKabel.m_ID_KNOTEN_VON != verteilbereich.m_ID_GUID) fgVonNachRichtig = false;

            // Kabel am Kundenrangierfeld und am Verteilbereich auflegen
            if (abnehmer.m_MasterplanFaserbedarfVerbleibend > 0)
            { 
              // Stored cables are laid only while demand remains. Once demand is covered, the
              // remaining cables are only logged and left untouched.
              if (!KabelVerteilbereichKundeAuflegen(verteilbereich, abnehmer, vorhandesKabel, fgVonNachRichtig))
              {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabel konnte nicht aufgelegt werden! Kabel Name: {0}", vorhandesKabel.m_NAME));
                return false;
              }
            }
            else
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Abnehmer ist vollstaendig angeschlossen. Kabel wird daher nicht mehr aufgelegt. Kabel: {0}", vorhandesKabel.m_NAME));
            }

          }
        }
      }

      // Neue Kabel erzeugen
      if (iAnzKabelVerteilbereich == 0) // Neue Kabel nur erzeugen, wenn kein Kabel im Bestand vorhanden ist. Ansonsten Abbruch.
      {
        // Zero demand with no stored cable is only a warning, and the method still returns true.
        if (abnehmer.m_MasterplanFaserbedarf < 1)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Abnehmer hat keinen Faserbedarf! Abnehmer: {0}", abnehmer.m_MasterplanNummer));
          m_fgWarnungAufgetreten = true;
        }
        else
        {
          // Runs before the first Kabel constructor below, which receives m_KabelTypen.
          if (!HoleKabelTypen())
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabeltypen konnte nicht ermittelt werden!"));
            return false;
          }

          int iAnzKunde = 0;
          int iAnzKabelfasernKunde = 0;
          // Returns by ref the number of cables for the customer and the fibre count per cable.
          // Every new cable gets that same fibre count.
          if (!ErmittleKundenKabel(abnehmer, ref iAnzKunde, ref iAnzKabelfasernKunde))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabel beim Kunden konnte nicht ermittelt werden!"));
            return false;
          }

          // A mismatch with the master-plan microduct count is only a warning, and iAnzKunde
          // cables are still planned.
          if (iAnzKunde != abnehmer.m_MasterplanMikrorohrAnzahl)
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Anzahl der ermittelten Anzahl an Kabeln stimmt nicht mit der Anzahl der Mikrorohre im Masterplan ueberein!"));
            m_fgWarnungAufgetreten = true;
          }

          // The index is 1-based because it also picks the cable letter at position iKabelnr - 1.
          for (int iKabelnr = 1; iKabelnr <= iAnzKunde; iKabelnr++)
          {
            if ((abnehmer.m_MasterplanFaserbedarfVerbleibend) > 0)
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Kabel erzeugen. Kabel Nr {0} von {1}: Anzahl Kabel Fasern: {2}", iKabelnr, iAnzKunde, iAnzKabelfasernKunde));
              // m_KabelFarbcode is a comma-separated text and is split into a list for the
              // constructor, together with the bundle size and fibre count.
              Kabel kabel = new Kabel(m_KabelFarbcode.Split(',').ToList<string>(), m_KabelTypen, m_AnzahlBuendelFasern, iAnzKabelfasernKunde);
              kabel.m_ID_PROJEKT = verteilbereich.m_ID_PROJEKT;
              // The name is the trimmed customer name, with a suffix only when there is more than
              // one cable. For example, with customer "X", 3 cables and a two-character
              // m_KabelBuchstaben, the names are "X Kabel " plus the first letter, then the second
              // letter, and the third cable falls back to its number: "X Kabel 3". A single cable
              // is named just "X".
              kabel.m_NAME = abnehmer.m_NAME.Trim() + (iAnzKunde > 1 ? " Kabel " + (iKabelnr <= m_KabelBuchstaben.Length ? (m_KabelBuchstaben[iKabelnr - 1]).ToString() : iKabelnr.ToString()) : "");
              kabel.m_ART = "HK";
              kabel.m_EIGENTUEMER = m_Eigentuemer;
              kabel.m_STATUS = m_Status;
              // A new cable always runs from the distribution node to the customer, so it is laid
              // with fgVonNachRichtig set to true.
              kabel.m_ID_KNOTEN_VON = verteilbereich.m_ID_GUID;
              kabel.m_ID_KNOTEN_NACH = abnehmer.m_ID_GUID;

              if (!KabelVerteilbereichKundeAuflegen(verteilbereich, abnehmer, kabel, true))
              {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabel konnte nicht aufgelegt werden! Kabel Name: {0}", kabel.m_NAME));
                return false;
              }
              // The cable is attached to both nodes and registered only after it was laid
              // successfully. On failure the method returns before these steps.
              verteilbereich.FuegeKabelHinzu(kabel);
              abnehmer.FuegeKabelHinzu(kabel);

              // A GUID that is already registered is not added again.
              if (!m_Kabel.ContainsKey(kabel.m_ID_GUID)) m_Kabel.Add(kabel.m_ID_GUID, kabel);
            }
            else
            {
              // Planned cables beyond what the demand needs are not created, and this is flagged
              // as a warning.
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Mittel, string.Format("        \t  Abnehmer ist vollstaendig angeschlossen. Es werden keine weiteren Kabel erzeugt."));
              m_fgWarnungAufgetreten = true;
            }
          }
        }
      }
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("   ENDE:\t  Ermittle Kabel von Verteilbereich {0} zu Abnehmer {1}", verteilbereich.m_MasterplanArt + " " + verteilbereich.m_MasterplanNummer, abnehmer.m_MasterplanNummer));
      return true;
    }

    /// <summary>
    /// Returns true early if any customer panel already carries a cable. Otherwise it picks the
    /// next fibre pair on the cable and lays the customer end (if m_fgKabelLinksAuflegen), then the
    /// distribution end (if m_fgKabelRechtsAuflegen). iNrKabelfaserVon is always used at the
    /// distribution side and iNrKabelfaserNach at the customer side.
    /// </summary>
    private bool KabelVerteilbereichKundeAuflegen(Knoten verteilbereich, Knoten abnehmer, Kabel kabel, bool fgVonNachRichtig)
    {
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("  START:\t  Kabel auflegen. Name: {0}", kabel.m_NAME));

      foreach (Rangierfeld rf in abnehmer.m_Rangierfelder)
      {
        // A single occupied panel stops the whole operation with success, so neither side is
        // changed.
        if (rf.m_fgKabelAufgelegt)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Auf dem Rangierfeld ist schon ein Kabel aufgelegt! Rangierfeld Name: {0}", rf.m_NAME));
          return true;
        }
      }

      #region Kundenrangierfeld

      if (kabel.m_Fasern.Count < 1)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Keine Kabelfasern vorhanden!"));
        return false;
      }

      int iNrKabelfaserVon = -1;
      int iNrKabelfaserNach = -1;
      // Both numbers start at -1 and are set by ErmittleKabelFasern, which is the only source of
      // the fibre pair.
      if (!ErmittleKabelFasern(kabel, ref iNrKabelfaserVon, ref iNrKabelfaserNach))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Fehler beim Ermitteln der naechsten Kabelfasern! Kabel Name: {0}", kabel.m_NAME));
        return false;
      }

      // For a cable stored in the opposite direction the two numbers are exchanged, so Von still
      // refers to the distribution end. For example, Von 1 and Nach 12 become Von 12 and Nach 1.
      if (!fgVonNachRichtig)
      {
        int iMerke = iNrKabelfaserVon;
        iNrKabelfaserVon = iNrKabelfaserNach;
        iNrKabelfaserNach = iMerke;
      }

      int iNrRangierfeldKunde = 0;

      if (abnehmer.m_fgKabelLinksAuflegen)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Lege Kabel beim Kunden auf."));
        if (abnehmer.m_Rangierfelder.Count < 1)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Keine Rangierfelder vorhanden!"));
          return false;
        }

        // The customer end uses the Nach fibre. The chosen customer panel index comes back through
        // iNrRangierfeldKunde.
        if (!VerteilbereichKabelfasernAuflegenKunde(abnehmer, kabel, iNrKabelfaserNach, fgVonNachRichtig, ref iNrRangierfeldKunde))
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabelfasern konnten beim Kunden nicht angeschlossen werden!"));
          return false;
        }
      }
      else
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Kabel muss beim Kunden nicht aufgelegt werden."));
      }

    #endregion

    #region Verteilbereich

      if (verteilbereich.m_fgKabelRechtsAuflegen)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Lege Kabel am Verteilbereichsknoten auf."));

        // MasterplanPop muss vorhanden sein, um die Ausbauvariante zu ermitteln
        if (verteilbereich.m_MasterplanPOP == null) verteilbereich.m_MasterplanPOP = HolePOP(verteilbereich.m_MasterplanPOPId, false);
        // The POP is fetched once and cached on the node. Its m_MasterplanAusbauvariante, compared
        // in upper case, selects "GPON" or the point-to-point path; any value other than "GPON"
        // counts as point to point.
        if (verteilbereich.m_MasterplanPOP == null)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  POP konnte nicht ermittelt werden!"));
          return false;
        }

        if (verteilbereich.m_Rangierfelder.Count < 1)
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Keine Rangierfelder im Verteilbereichsknoten vorhanden!"));
          return false;
        }

        // Only the exact text "Verteiler" takes this branch, and every other node type is handled
        // as a Schacht.
        if (verteilbereich.m_MasterplanArt == "Verteiler")
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Art: Verteiler."));
          if (verteilbereich.m_MasterplanPOP.m_MasterplanAusbauvariante.ToUpper() == "GPON")
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Variante: GPON."));
            // Holds the slots prepared on the current panel. It is emptied at the start of each
            // panel so that slots never carry over from one panel to the next.
            List<Steckplatz> rangierfeldVerteilbereichEinzelaufleger = new List<Steckplatz>();
            int iKassettenKapaPlace = 0;
            bool fgSpleissmodulVorhanden = false;
            // Panels are tried in order. The first panel that has a splice module ends the loop,
            // either with a break on success or with a return false on failure, so later panels
            // are never tried after a failed attempt.
            for (int iRangierfeldIndex = 0; iRangierfeldIndex < verteilbereich.m_Rangierfelder.Count; iRangierfeldIndex++)
            {
              if (rangierfeldVerteilbereichEinzelaufleger.Count > 0) rangierfeldVerteilbereichEinzelaufleger.Clear();
              iKassettenKapaPlace = 0;
              int iNrKassettenVerteilbereich = 1;
              // Matches "SPLEIßMODUL A" exactly, or a name that contains "SPLEISSMODUL" after
              // replacing ß with SS and also contains " A". On that module the numbering starts
              // after the free cassettes: with m_AnzahlKassettenFrei = 2, it starts at cassette 3.
              if ((verteilbereich.m_Rangierfelder[iRangierfeldIndex].m_NAME.ToUpper().Trim() == "SPLEIßMODUL A") || ((verteilbereich.m_Rangierfelder[iRangierfeldIndex].m_NAME.ToUpper().Trim().Replace("ß","SS")).Contains("SPLEISSMODUL") && ((verteilbereich.m_Rangierfelder[iRangierfeldIndex].m_NAME.ToUpper().Trim().Contains(" A")))))
              {
                // Beim Spleissmodul A werden die ersten freien Kassetten uebersprungen.
                iNrKassettenVerteilbereich = m_AnzahlKassettenFrei + 1;
              }
              // Passes the remaining demand and gets back, by ref, the cassette number, the usable
              // slots, whether a splice module exists, and iKassettenKapaPlace.
              if (!ErmittleSplitterkassettenKapazitaet(verteilbereich.m_Rangierfelder[iRangierfeldIndex], abnehmer.m_MasterplanFaserbedarfVerbleibend, ref iNrKassettenVerteilbereich, ref rangierfeldVerteilbereichEinzelaufleger, ref fgSpleissmodulVorhanden, ref iKassettenKapaPlace))
              {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kapazitaet im Spleissmodul konnte nicht ermittelt werden!"));
                return false;
              }

              if (fgSpleissmodulVorhanden)
              {
                // A positive iKassettenKapaPlace first creates splitter cassettes on this panel,
                // which can extend the slot list before the fibres are laid.
                if ((iKassettenKapaPlace > 0) && (!LegeSplitterkassetteAn(verteilbereich, m_Status, iRangierfeldIndex, iKassettenKapaPlace, ref iNrKassettenVerteilbereich, ref rangierfeldVerteilbereichEinzelaufleger)))
                {
                  if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Splitterkassetten konnten nicht angelegt werden!"));
                  return false;
                }

                if (VerteilbereichKabelfasernAuflegen(abnehmer, kabel, iNrKabelfaserVon, fgVonNachRichtig, ref rangierfeldVerteilbereichEinzelaufleger))
                {
                  break;
                }
                else
                {
                  if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabelfasern konnten nicht angeschlossen werden!"));
                  return false;
                }
              }
            } // END_FOR_RANGIERFELDER

            // The flag stays false only if no panel reported a splice module.
            if (!fgSpleissmodulVorhanden)
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Es gibt kein Spleissmodul mit genuegend freier Kapazitaet!"));
              return false;
            }
          }
          else
          {
            #region Punkt zu Punkt
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Variante: Punkt zu Punkt."));
            // Kabelfasern im freien Rangierfeld auflegen
            List<Steckplatz> rangierfeldVerteilbereichPlaceToPlace = new List<Steckplatz>();

            // Ermittle naechsten freien Platz
            int iStartRangierfeld = -1;
            int iStartRangierfeldPlace = -1;
            // Finds the panel and slot where the fibre Von starts. Only the rest of that one panel
            // is used, for example slots 5 to 23 of a 24-slot panel, and the following panels are
            // not added.
            if (!ErmittleStartKassette(verteilbereich.m_Rangierfelder, kabel, iNrKabelfaserVon, ref iStartRangierfeld, ref iStartRangierfeldPlace))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Die Startkassette konnte nicht ermittelt werden!"));
              return false;
            }

            // Restliche Steckplaetze kopieren
            for (int indexPlace = iStartRangierfeldPlace; indexPlace < verteilbereich.m_Rangierfelder[iStartRangierfeld].m_Steckplaetze.Count; indexPlace++)
            {
              rangierfeldVerteilbereichPlaceToPlace.Add(verteilbereich.m_Rangierfelder[iStartRangierfeld].m_Steckplaetze[indexPlace]);
            }

            // Kabelfasern anschliessen
            if (!VerteilbereichKabelfasernAuflegen(abnehmer, kabel, iNrKabelfaserVon, fgVonNachRichtig, ref rangierfeldVerteilbereichPlaceToPlace))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabelfasern konnten nicht angeschlossen werden!"));
              return false;
            }
            #endregion Punkt zu Punkt
          }
        }
        else
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Art: Schacht."));

          if (verteilbereich.m_MasterplanPOP.m_MasterplanAusbauvariante.ToUpper() == "GPON")
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Variante: GPON."));
            // Splitter outputs are laid first. Free slots are then those on the first panel whose
            // cassette name contains "SC ", that have an output assigned and whose right side is
            // still free.
            if (!LegeSchachtSplitterausgaengeAuf(verteilbereich))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Splitterausgaenge konnten nicht aufgelegt werden!"));
              return false;
            }
            List<Steckplatz> schachtKassettenFrei = new List<Steckplatz>();
            foreach (Steckplatz steckplatz in verteilbereich.m_Rangierfelder[0].m_Steckplaetze)
            {
              if ((steckplatz.m_NAME_KASSETTE.ToUpper().Contains("SC ")) && (steckplatz.m_Ausgang != null) && (!steckplatz.m_fgFaserRechtsAufgelegt))
              {
                schachtKassettenFrei.Add(steckplatz);
              }
            }

            // Checked before any fibre is laid. For example, a demand of 4 with 3 free slots
            // aborts and leaves the node unchanged.
            if (abnehmer.m_MasterplanFaserbedarfVerbleibend > schachtKassettenFrei.Count)
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Der Abnehmer kann nicht angeschlossen werden! Zu wenig freie Steckplaetze vorhanden!"));
              return false;
            }

            // Kabelfasern anschliessen
            if (!VerteilbereichKabelfasernAuflegen(abnehmer, kabel, iNrKabelfaserVon, fgVonNachRichtig, ref schachtKassettenFrei))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabelfasern konnten nicht angeschlossen werden!"));
              return false;
            }
          }
          else
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Variante: Punkt zu Punkt."));
            // For point to point the splitter outputs are released first, so the free-slot filter
            // below does not require an assigned output.
            if (!LoeseSchachtSplitterausgaenge(verteilbereich, false))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Splitterausgaenge konnten nicht gloest werden!"));
              return false;
            }

            List<Steckplatz> schachtKassettenFrei = new List<Steckplatz>();
            foreach (Steckplatz steckplatz in verteilbereich.m_Rangierfelder[0].m_Steckplaetze)
            {
              if ((steckplatz.m_NAME_KASSETTE.ToUpper().Contains("SC ")) && (!steckplatz.m_fgFaserRechtsAufgelegt))
              {
                schachtKassettenFrei.Add(steckplatz);
              }
            }

            // Same capacity rule as in the GPON branch: the remaining demand must not exceed the
            // number of free "SC " slots.
            if (abnehmer.m_MasterplanFaserbedarfVerbleibend > schachtKassettenFrei.Count)
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Der Abnehmer kann nicht angeschlossen werden! Zu wenig freie Steckplaetze vorhanden!"));
              return false;
            }

            // Kabelfasern anschliessen
            if (!VerteilbereichKabelfasernAuflegen(abnehmer, kabel, iNrKabelfaserVon, fgVonNachRichtig, ref schachtKassettenFrei))
            {
              if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Kabelfasern konnten nicht angeschlossen werden!"));
              return false;
            }
          }
        }
      }
      else
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("        \t  Kabel muss beim Verteilbereichsknoten rechts nicht aufgelegt werden."));
      }
      #endregion Verteilbereich

      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Niedrig, string.Format("   ENDE:\t  Kabel auflegen. Name: {0}", kabel.m_NAME));
      return true;
    }

    /// <summary>
    /// Deletes the assignment rows whose ID_OBJEKT no longer exists among cables, nodes, patch
    /// panels or splitters in schema m_BenutzerSachinfo. The IS NOT NULL filters matter because a
    /// single NULL inside a NOT IN list makes the condition unknown for every row, so nothing would
    /// be deleted. Rows whose own ID_OBJEKT is NULL are never deleted.
    /// </summary>
    private bool BereinigeFaserplanungen()
    {
      #region Statement

      string sql = string.Format
      (@"
DELETE FROM {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN WHERE ID_GUID IN
(
SELECT
  ID_GUID
FROM
  {0}.T_LWL_ZUORDNUNG_FASERPLANUNGEN
WHERE
  ID_OBJEKT NOT IN
  (
  SELECT ID_GUID FROM {0}.T_LWL_KABEL WHERE ID_GUID IS NOT NULL UNION
  SELECT ID_GUID FROM {0}.T_LWL_KNOTEN WHERE ID_GUID IS NOT NULL UNION
  SELECT ID_GUID FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_GUID IS NOT NULL UNION
  SELECT ID_GUID FROM {0}.T_LWL_SPLITTER WHERE ID_GUID IS NOT NULL
  )
)", m_BenutzerSachinfo);

      #endregion Statement
      // The result is simply the result of SQLAusfuehren.
      if (!SQLAusfuehren(sql)) return false;
      return true;
    }

    /// <summary>
    /// Fills m_AbnehmerNummern in query order. It returns false when the query fails or yields no
    /// rows.
    /// </summary>
    private bool HoleAbnehmerNummern()
    {
      string sql = "";
      #region Statement

      if (string.IsNullOrWhiteSpace(m_SQLAbnehmerPlanung))
      {
        // The built-in query joins three sources: customers found via POP areas through the
        // area-intersection results, customers found via distribution areas, and customers
        // assigned directly. All of them need PLANEN = '1' and an object type outside
        // m_ObjektTypenAusschliessen. UNION removes duplicates. Rows are sorted by municipality,
        // street, the numeric part of the house number and then the full house number, so "9"
        // comes before "10" and "10" before "10a". Single quotes in m_IdPlanung are doubled so it
        // fits the string literal.
        sql = string.Format
        (@"
WITH V_ABNEHMER AS
(
SELECT DISTINCT
  zp.ID_PLANUNG,
  TO_CHAR(ab.NUMMER) AS ID_ABNEHMER,
  ab.GEMEINDE,
  ab.STRASSE,
  ab.HAUSNR
FROM {0}.T_SI_FASERPLANUNGEN_ZO_POP zp
LEFT JOIN {0}.T_SI_POPBEREICHE pb ON (pb.ID_GUID = zp.ID_POPBEREICH)
JOIN {0}.T_SI_POP pop ON (pop.id_guid = pb.id_pop)
JOIN {0}.T_Deskriptor d ON (d.Name = 'LWLMP_POPBEREICH_NR' AND d.Wert = to_char(pop.Nummer))
JOIN {0}.T_FLAECHENVERSCHNEIDEN_ERG fv ON (fv.parameter = 'LWLMP_POPBEREICHE' AND fv.quell_enum = d.enum)
LEFT JOIN {0}.T_Deskriptor dNr ON (dNr.Name = 'LWLMP_ABNEHMER_NR' AND dNr.ENUM = fv.ziel_enum)
LEFT JOIN {0}.T_SI_ABNEHMER ab ON TO_CHAR(ab.NUMMER) =  dNr.Wert
WHERE 
  TO_CHAR(ab.NUMMER) IS NOT NULL
  AND ab.PLANEN = '1'
  AND ab.OBJEKT_TYP NOT IN ({2})

UNION

SELECT DISTINCT
  zv.ID_PLANUNG,
  TO_CHAR(ab.NUMMER) AS ID_ABNEHMER,
  ab.GEMEINDE,
  ab.STRASSE,
  ab.HAUSNR
FROM {0}.T_SI_FASERPLANUNGEN_ZO_VERTEIL zv
LEFT JOIN {0}.T_SI_VERTEILBEREICHE vb ON (vb.ID_GUID = zv.ID_VERTEILBEREICH)
JOIN {0}.T_Deskriptor d ON (d.Name = 'LWLMP_VERTEILBEREICH_NR' AND d.Wert = decode(vb.Art, 'Schacht', 'S', 'Verteiler', 'V', vb.Art) || to_char(vb.Nummer))
JOIN {0}.T_FLAECHENVERSCHNEIDEN_ERG fv ON (fv.parameter = 'LWLMP_VERTEILBEREICHE' AND fv.quell_enum = d.enum)
LEFT JOIN {0}.T_Deskriptor dNr ON (dNr.Name = 'LWLMP_ABNEHMER_NR' AND dNr.ENUM = fv.ziel_enum)
LEFT JOIN {0}.T_SI_ABNEHMER ab ON TO_CHAR(ab.NUMMER) =  dNr.Wert
WHERE 
  TO_CHAR(ab.NUMMER) IS NOT NULL
  AND ab.PLANEN = '1'
  AND ab.OBJEKT_TYP NOT IN ({2})

UNION

SELECT DISTINCT
  za.ID_PLANUNG,
  TO_CHAR(za.ID_ABNEHMER) AS ID_ABNEHMER,
  ab.GEMEINDE,
  ab.STRASSE,
  ab.HAUSNR
FROM {0}.T_SI_FASERPLANUNGEN_ZO_ABN za
LEFT JOIN {0}.T_SI_ABNEHMER ab ON TO_CHAR(ab.NUMMER) = TO_CHAR(za.ID_ABNEHMER)
WHERE 
  TO_CHAR(ab.NUMMER) IS NOT NULL
  AND ab.PLANEN = '1'
  AND ab.OBJEKT_TYP NOT IN ({2})
)



SELECT
  v.ID_PLANUNG,
  v.ID_ABNEHMER,
  v.GEMEINDE,
  v.STRASSE,
  v.HAUSNR
FROM
  V_ABNEHMER v
WHERE
  v.ID_PLANUNG = '{1}'
  AND v.ID_ABNEHMER IS NOT NULL
ORDER BY
  v.GEMEINDE,
  v.STRASSE,
  TO_NUMBER(REGEXP_SUBSTR(v.HAUSNR, '\d+')),
  v.HAUSNR
", m_BenutzerLWLMPPlanung, (m_IdPlanung ?? "").Replace("'", "''"), m_ObjektTypenAusschliessen);
      }
      else
      {
        // A configured query replaces ^BenutzerLWLMPPlanung and ^IdPlanung as plain text and must
        // return a column named ID_ABNEHMER.
        sql = m_SQLAbnehmerPlanung.Replace("^BenutzerLWLMPPlanung", m_BenutzerLWLMPPlanung).Replace("^IdPlanung", m_IdPlanung);
      }
      #endregion Statement

      // On failure the reader is closed if one exists, so the shared connection is not left with
      // an open reader.
      if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", sql));
        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
        return false;
      }
      // The list is replaced before the empty check, so when there are no rows m_AbnehmerNummern
      // is an empty list and the method returns false.
      m_AbnehmerNummern = new List<string>();
      if (!m_FormHaupt.m_DB.Reader.HasRows)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Hoch, string.Format("      \t  Keine Daten vorhanden!"));
        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
        return false;
      }
      while (m_FormHaupt.m_DB.Reader.Read())
      {
        m_AbnehmerNummern.Add(m_FormHaupt.m_DB.Reader["ID_ABNEHMER"].ToString());
      }
      // The shared reader is closed on every exit path of the method.
      if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
      return true;
    }
  }
}
