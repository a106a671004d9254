/*
 * Builds the Rangier structure of the current network (Netz.Kupfer or Netz.LWL) from the IMS
 * occupancy rows of each node and writes it as INSERT statements. After HoleDoppeladerEVS
 * succeeds, HoleKnotenbelegung loads the rows of each node in m_IMSKnoten. The rows are grouped
 * into IMSEndverschluss objects with numbered IMSAnschluss slots, cable fibers and services, then
 * linked, bridged, placed on the node's active device and executed as one SQL batch per node.
 * m_IMSVerknuepfungen, m_IMSBruecken and m_SQLs are rebuilt per node, while
 * m_IMSSplitVerknuepfungen and the shared IMSDienst objects build up across nodes. Nachbearbeitung
 * and a service-name UPDATE finish the run.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QuataNia
{
  public partial class IMSMigration
  {
    /// <summary>
    /// Returns false in three cases: HoleDoppeladerEVS fails, a node's SQL batch fails in
    /// SQLsAusfuehren, or the final UPDATE fails. A failed batch stops the run at once, so later
    /// nodes and Nachbearbeitung are skipped. A node whose occupancy cannot be loaded only gets a
    /// warning and is skipped. A failing Nachbearbeitung is logged, but the method still goes on
    /// and can return true.
    /// </summary>
    private bool MigriereKnotenStruktur()
    {
      if (m_Log != null)
      {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- HOLE DATEN -");
      }
      m_tbInfo.AppendText(string.Format("Migriere Knotenstruktur..."));
      // The Doppelader EVS data is fetched before any node is touched. If that fails, nothing is
      // migrated and the method returns false before the progress display is started.
      if (!HoleDoppeladerEVS())
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim ermitteln der Doppelader EVS!");
        }
        m_tbInfo.AppendText(string.Format("Fehler beim ermitteln der Doppelader EVS!"));
        return false;
      }
      // The list is recreated on every call. It is read only at the node filter below, and only
      // when m_fgDebug is set, so outside debug mode it stays empty and every node is processed.
      m_ZuMigrierendeKnoten = new List<int>();
      // In debug mode only nodes whose m_Nummer is in this fixed list are migrated. All other
      // nodes still advance the progress display and the log, but no data is loaded or written for
      // them.
      if (m_fgDebug)
      {
        m_ZuMigrierendeKnoten.Add(83523);
        m_ZuMigrierendeKnoten.Add(94095);
        m_ZuMigrierendeKnoten.Add(95930);
        m_ZuMigrierendeKnoten.Add(96133);
        m_ZuMigrierendeKnoten.Add(99530);
        m_ZuMigrierendeKnoten.Add(102122);
        m_ZuMigrierendeKnoten.Add(118357);
        m_ZuMigrierendeKnoten.Add(119077);
        m_ZuMigrierendeKnoten.Add(126018);
        m_ZuMigrierendeKnoten.Add(151363);
        m_ZuMigrierendeKnoten.Add(192948);
        m_ZuMigrierendeKnoten.Add(193158);
        m_ZuMigrierendeKnoten.Add(213828);
        m_ZuMigrierendeKnoten.Add(214033);
        m_ZuMigrierendeKnoten.Add(223903);
        m_ZuMigrierendeKnoten.Add(234108);
        m_ZuMigrierendeKnoten.Add(239074);
        m_ZuMigrierendeKnoten.Add(240595);
        m_ZuMigrierendeKnoten.Add(241114);
        m_ZuMigrierendeKnoten.Add(249053);
        m_ZuMigrierendeKnoten.Add(256893);
        m_ZuMigrierendeKnoten.Add(285517);
        m_ZuMigrierendeKnoten.Add(289071);
        m_ZuMigrierendeKnoten.Add(292126);
        m_ZuMigrierendeKnoten.Add(292339);
        m_ZuMigrierendeKnoten.Add(306545);
        m_ZuMigrierendeKnoten.Add(306848);
        m_ZuMigrierendeKnoten.Add(306849);
        m_ZuMigrierendeKnoten.Add(307059);
        m_ZuMigrierendeKnoten.Add(307061);
        m_ZuMigrierendeKnoten.Add(309603);
        m_ZuMigrierendeKnoten.Add(310406);
        m_ZuMigrierendeKnoten.Add(348605);
        m_ZuMigrierendeKnoten.Add(359050);
        m_ZuMigrierendeKnoten.Add(362292);
        m_ZuMigrierendeKnoten.Add(365243);
        m_ZuMigrierendeKnoten.Add(387083);
        m_ZuMigrierendeKnoten.Add(389423);
        m_ZuMigrierendeKnoten.Add(390653);
        m_ZuMigrierendeKnoten.Add(431678);
        m_ZuMigrierendeKnoten.Add(515612);
        m_ZuMigrierendeKnoten.Add(517126);
        m_ZuMigrierendeKnoten.Add(692582);
        m_ZuMigrierendeKnoten.Add(753009);
        m_ZuMigrierendeKnoten.Add(760379);
        m_ZuMigrierendeKnoten.Add(83523);
        m_ZuMigrierendeKnoten.Add(95417);
        m_ZuMigrierendeKnoten.Add(99004);
        m_ZuMigrierendeKnoten.Add(104373);
        m_ZuMigrierendeKnoten.Add(123987);
        m_ZuMigrierendeKnoten.Add(124699);
        m_ZuMigrierendeKnoten.Add(125001);
        m_ZuMigrierendeKnoten.Add(153894);
        m_ZuMigrierendeKnoten.Add(154107);
        m_ZuMigrierendeKnoten.Add(156944);
        m_ZuMigrierendeKnoten.Add(160012);
        m_ZuMigrierendeKnoten.Add(160215);
        m_ZuMigrierendeKnoten.Add(167781);
        m_ZuMigrierendeKnoten.Add(197243);
        m_ZuMigrierendeKnoten.Add(197545);
        m_ZuMigrierendeKnoten.Add(197754);
        m_ZuMigrierendeKnoten.Add(241422);
        m_ZuMigrierendeKnoten.Add(241625);
        m_ZuMigrierendeKnoten.Add(297723);
        m_ZuMigrierendeKnoten.Add(297724);
        m_ZuMigrierendeKnoten.Add(297929);
        m_ZuMigrierendeKnoten.Add(313461);
        m_ZuMigrierendeKnoten.Add(313668);
        m_ZuMigrierendeKnoten.Add(318034);
        m_ZuMigrierendeKnoten.Add(318752);
        m_ZuMigrierendeKnoten.Add(323324);
        m_ZuMigrierendeKnoten.Add(326867);
        m_ZuMigrierendeKnoten.Add(473646);
        m_ZuMigrierendeKnoten.Add(507942);
        m_ZuMigrierendeKnoten.Add(1179530);
        m_ZuMigrierendeKnoten.Add(1298121);
      }
      // Maximum number of Anschluesse per EVS for the current network. A value above zero turns on
      // splitting: an EVS whose slots exceed this count times iAnzahlDoppeladern continues as a
      // new IMSEndverschluss with the same name and the next Unternummer. Zero or less keeps each
      // EVS in one piece with Unternummer 0.
      int iAnschluesseProEVS = ( m_Netz == Netz.Kupfer ? m_CUAnschluesseProEVS : m_LWLAnschluesseProEVS);
      // Split links are collected over the whole run and only logged after the last node, so they
      // are reset once here rather than per node.
      if (m_IMSSplitVerknuepfungen == null)
      {
        m_IMSSplitVerknuepfungen = new List<IMSVerknuepfung>();
      }
      else
      {
        m_IMSSplitVerknuepfungen.Clear();
      }
      // The progress display is sized by all nodes, including ones the debug filter skips, because
      // FortschrittSetzen is called for every node.
      FortschrittInit(m_IMSKnoten.Count);
      int iKnotenZaehler = 0;
      foreach (IMSKnoten knoten in m_IMSKnoten)
      {
        // Links and bridges are kept per node. They are cleared before each node, so the VERB
        // inserts at the end of a node only cover that node's slots.
        if (m_IMSVerknuepfungen == null)
        {
          m_IMSVerknuepfungen = new List<IMSVerknuepfung>();
        }
        else
        {
          m_IMSVerknuepfungen.Clear();
        }
        if (m_IMSBruecken == null)
        {
          m_IMSBruecken = new List<IMSVerknuepfung>();
        }
        else
        {
          m_IMSBruecken.Clear();
        }
        // Progress and the text box report every node, including those the debug filter skips, so
        // the counter always reaches m_IMSKnoten.Count.
        FortschrittSetzen("Hole Knoten: " + knoten.m_Nummer.ToString() + " (" + knoten.m_Bezeichnung + ")");
        iKnotenZaehler++;
        m_tbInfo.AppendText(string.Format("Verarbeite Knoten {0} von {1}" + Environment.NewLine, iKnotenZaehler, m_IMSKnoten.Count));
        if (m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0}]", knoten.m_Nummer));
        }
        if (!m_fgDebug || m_ZuMigrierendeKnoten.Contains(knoten.m_Nummer))
        {
          // HoleKnotenbelegung must succeed before T_IMS_FERNMELDE_KNOTEN_BELEG is read below. On
          // failure the node is skipped with a warning, nothing is written for it, and the run
          // continues with the next node.
          if (!HoleKnotenbelegung(knoten))
          {
            m_tbInfo.AppendText(string.Format("Knotendaten konnten nicht geladen werden!" + Environment.NewLine));
            if (m_Log != null)
            {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0}] Knotendaten konnten nicht geladen werden!", knoten.m_Nummer));
            }
          }
          else
          {
            // Running state of the row walk. endVerschluss is the EVS being filled and iEVSZaehler
            // its Unternummer counter. iEinzelfaserZaehler is the next slot number inside it.
            // kabel is the cable whose fibers are handed out in order, with iFaserZaehler as
            // index. fgSpleissmodul decides whether the EVS is filed as a splice cassette or
            // Trennleiste instead of a normal EVS. The first row replaces all of these.
            IMSEndverschluss endVerschluss = new IMSEndverschluss();
            int iEVSZaehler = 0;
            int iEinzelfaserZaehler = 0;
            IMSKabel kabel = new IMSKabel();
            int iFaserZaehler = 0;
            bool fgSpleissmodul = false;
            // Rows are consumed in groups: each pass handles the row at i plus the following rows
            // that share its ENDVERSCHLUSS and ANSCHLUSS_NR, and the end of the body moves i past
            // them. An EVS is closed as soon as the name changes, so rows of one EVS are expected
            // to be contiguous.
            for (int i = 0; i < T_IMS_FERNMELDE_KNOTEN_BELEG.Count; i++)
            {
              // Detail logging needs m_fgZeigeZusatzInfos and a log; this guard is used for all
              // trace messages in the method, while warnings and errors only need m_Log.
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS));
              }
              // Minimum slots per Anschluss: a Kupfer Anschluss gets at least two (suffixes a and
              // b), an LWL Anschluss at least one. This count also scales the split limit: 10
              // Anschluesse per EVS allow 20 Kupfer slots or 10 LWL slots.
              int iAnzahlDoppeladern = 2;
              if (m_Netz == Netz.LWL)
              {
                iAnzahlDoppeladern = 1;
              }
              // Three cases open a fresh IMSEndverschluss: the first row, a new ENDVERSCHLUSS
              // name, or the current EVS running over its slot limit. In the last two cases the
              // finished EVS is filed first.
              if (i == 0)
              {
                iEVSZaehler = 1;
                iEinzelfaserZaehler = 1;
                endVerschluss.m_Bezeichnung = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS;
                // With splitting on, the first part of an EVS gets Unternummer 1, so its field
                // name gets a '.1' suffix in the SQL below. Without splitting it stays 0 and no
                // suffix is added.
                if (iAnschluesseProEVS > 0)
                {
                  endVerschluss.m_Unternummer = iEVSZaehler;
                }
                else
                {
                  endVerschluss.m_Unternummer = 0;
                }
                // An EVS counts as a splice module in three cases: its name contains KASSETTE in
                // any letter case, it equals the node name, or a row in its run has both cable
                // columns filled with different cables. The scan starts at the current row and
                // stops at the first row with another EVS name.
                fgSpleissmodul = false;
                if (endVerschluss.m_Bezeichnung.ToUpper().Contains("KASSETTE"))
                {
                  fgSpleissmodul = true;
                }
                else if (endVerschluss.m_Bezeichnung == knoten.m_Bezeichnung)
                {
                  fgSpleissmodul = true;
                }
                else
                {
                  for (int j = i; j < T_IMS_FERNMELDE_KNOTEN_BELEG.Count; j++)
                  {
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG[j].ENDVERSCHLUSS != endVerschluss.m_Bezeichnung)
                    {
                      break;
                    }
                    else
                    {
                      // Only rows with both cable columns non-blank can mark the EVS. Rows with
                      // one side blank, or with both sides equal, leave the flag unchanged. Once
                      // the flag is true it stays true for the rest of the scan.
                      if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_RECHTS))
                      {
                        if (T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_LINKS != T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_RECHTS)
                        {
                          fgSpleissmodul = true;
                        }
                      }
                    }
                  }
                }
                // The cable is reset for each EVS opened here. When the new EVS is a splice
                // module, or when no cable is matched, slots take their fibers from the per-row
                // cable and fiber numbers instead of a sequential cable.
                kabel = new IMSKabel();
                if (!fgSpleissmodul)
                {
                  // Cable lookup order: first KABEL_LINKS by name if that column is non-empty,
                  // otherwise KABEL_RECHTS. If neither matches, a cable whose name with the prefix
                  // EVS_ equals the EVS name, so an EVS named EVS_K7 matches cable K7. A found
                  // cable restarts fiber handout at index 0.
                  bool fgGefunden = false;
                  if (!string.IsNullOrEmpty(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS))
                  {
                    foreach (IMSKabel k in m_IMSKabel)
                    {
                      if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS)
                      {
                        kabel = k;
                        iFaserZaehler = 0;
                        fgGefunden = true;
                        if (m_fgZeigeZusatzInfos && m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabel links gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung));
                        }
                        break;
                      }
                    }
                  }
                  else if (!string.IsNullOrEmpty(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS))
                  {
                    foreach (IMSKabel k in m_IMSKabel)
                    {
                      if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS)
                      {
                        kabel = k;
                        iFaserZaehler = 0;
                        fgGefunden = true;
                        if (m_fgZeigeZusatzInfos && m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabel rechts gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung));
                        }
                        break;
                      }
                    }
                  }
                  // Only reached when neither cable column named a known cable. The comparison is
                  // exact and case-sensitive.
                  if (!fgGefunden)
                  {
                    foreach (IMSKabel k in m_IMSKabel)
                    {
                      if (("EVS_" + k.m_Bezeichnung) == T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS)
                      {
                        kabel = k;
                        iFaserZaehler = 0;
                        fgGefunden = true;
                        if (m_fgZeigeZusatzInfos && m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabel Endverschluss gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung));
                        }
                        break;
                      }
                    }
                  }
                  // A miss is only a warning; the EVS is still built with the fresh kabel created
                  // above.
                  if (!fgGefunden && m_Log != null)
                  {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kein Kabel zum EVS gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS));
                  }
                }
              }
              else if (T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS != endVerschluss.m_Bezeichnung)
              {
                // Reached when the EVS name changes. The finished EVS is filed by fgSpleissmodul
                // before the flag is recomputed for the new EVS. This order must stay: swapping it
                // would file the old EVS by the new one's type.
                if (!fgSpleissmodul)
                {
                  knoten.m_Endverschluesse.Add(endVerschluss);
                }
                else
                {
                  knoten.m_SpleisskassettenTrennleisten.Add(endVerschluss);
                }
                endVerschluss = null;
                endVerschluss = new IMSEndverschluss();
                // Counters restart at 1 for the new EVS; kabel and iFaserZaehler are set again by
                // the lookup below.
                iEVSZaehler = 1;
                iEinzelfaserZaehler = 1;
                endVerschluss.m_Bezeichnung = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS;
                if (iAnschluesseProEVS > 0)
                {
                  endVerschluss.m_Unternummer = iEVSZaehler;
                }
                else
                {
                  endVerschluss.m_Unternummer = 0;
                }
                fgSpleissmodul = false;
                if (endVerschluss.m_Bezeichnung.ToUpper().Contains("KASSETTE"))
                {
                  fgSpleissmodul = true;
                }
                else if (endVerschluss.m_Bezeichnung == knoten.m_Bezeichnung)
                {
                  fgSpleissmodul = true;
                }
                else
                {
                  for (int j = i; j < T_IMS_FERNMELDE_KNOTEN_BELEG.Count; j++)
                  {
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG[j].ENDVERSCHLUSS != endVerschluss.m_Bezeichnung)
                    {
                      break;
                    }
                    else
                    {
                      if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_RECHTS))
                      {
                        if (T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_LINKS != T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_RECHTS)
                        {
                          fgSpleissmodul = true;
                        }
                      }
                    }
                  }
                }
                // Same lookup as for the first row; a found cable again restarts fiber handout at
                // index 0.
                kabel = new IMSKabel();
                if (!fgSpleissmodul)
                {
                  bool fgGefunden = false;
                  if (!string.IsNullOrEmpty(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS))
                  {
                    foreach (IMSKabel k in m_IMSKabel)
                    {
                      if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS)
                      {
                        kabel = k;
                        iFaserZaehler = 0;
                        fgGefunden = true;
                        if (m_fgZeigeZusatzInfos && m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabel links gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung));
                        }
                        break;
                      }
                    }
                  }
                  else if (!string.IsNullOrEmpty(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS))
                  {
                    foreach (IMSKabel k in m_IMSKabel)
                    {
                      if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS)
                      {
                        kabel = k;
                        iFaserZaehler = 0;
                        fgGefunden = true;
                        if (m_fgZeigeZusatzInfos && m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabel rechts gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung));
                        }
                        break;
                      }
                    }
                  }
                  if (!fgGefunden)
                  {
                    foreach (IMSKabel k in m_IMSKabel)
                    {
                      if (("EVS_" + k.m_Bezeichnung) == T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS)
                      {
                        kabel = k;
                        iFaserZaehler = 0;
                        fgGefunden = true;
                        if (m_fgZeigeZusatzInfos && m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabel Endverschluss gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung));
                        }
                        break;
                      }
                    }
                  }
                  if (!fgGefunden && m_Log != null)
                  {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kein Kabel zum EVS gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS));
                  }
                }
              }
              else if (iAnschluesseProEVS > 0 && iEinzelfaserZaehler > (iAnschluesseProEVS * iAnzahlDoppeladern))
              {
                // Reached when splitting is on and the slot counter has passed iAnschluesseProEVS
                // times iAnzahlDoppeladern. With limit 10 on Kupfer, the row that finds
                // iEinzelfaserZaehler at 21 starts part 2. The check runs only at the start of a
                // row group, so one group can push the last slots of a part past the limit. The
                // part is filed under its current type.
                if (!fgSpleissmodul)
                {
                  knoten.m_Endverschluesse.Add(endVerschluss);
                }
                else
                {
                  knoten.m_SpleisskassettenTrennleisten.Add(endVerschluss);
                }
                endVerschluss = null;
                endVerschluss = new IMSEndverschluss();
                // The new part keeps the EVS name and gets the next Unternummer, which gives '.2'
                // in the field name. kabel and iFaserZaehler are not reset, so fiber handout
                // continues on the same cable where the previous part stopped.
                iEVSZaehler++;
                iEinzelfaserZaehler = 1;
                endVerschluss.m_Bezeichnung = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS;
                endVerschluss.m_Unternummer = iEVSZaehler;
                // The splice test is repeated for the new part, scanning from the current row.
                fgSpleissmodul = false;
                if (endVerschluss.m_Bezeichnung.ToUpper().Contains("KASSETTE"))
                {
                  fgSpleissmodul = true;
                }
                else if (endVerschluss.m_Bezeichnung == knoten.m_Bezeichnung)
                {
                  fgSpleissmodul = true;
                }
                else
                {
                  for (int j = i; j < T_IMS_FERNMELDE_KNOTEN_BELEG.Count; j++)
                  {
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG[j].ENDVERSCHLUSS != endVerschluss.m_Bezeichnung)
                    {
                      break;
                    }
                    else
                    {
                      if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_RECHTS))
                      {
                        if (T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_LINKS != T_IMS_FERNMELDE_KNOTEN_BELEG[j].KABEL_RECHTS)
                        {
                          fgSpleissmodul = true;
                        }
                      }
                    }
                  }
                }
              }
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Anschlüsse ermitteln", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS));
              }
              // Per row group state. fgKarteAnschluss marks a row without ANSCHLUSS text. fgMUX
              // marks a row with ANSCHLUSS, ANSCHLUSS_NR and ANSCHLUSS_ZUSATZ all filled.
              // iEinzelFaserCount counts distinct ANSCHLUSS_ZUSATZ runs, and iAnschlussClient
              // counts all rows of the group.
              List<IMSAnschluss> anschluesse = new List<IMSAnschluss>();
              bool fgKarteAnschluss = false;
              bool fgMUX = false;
              int iEinzelFaserCount = 1;
              int iAnschlussClient = 1;
              // A Karte row never joins the following rows, so its group always has
              // iAnschlussClient 1 and one single fiber.
              if (string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS))
              {
                fgKarteAnschluss = true;
              }
              else
              {
                if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS_NR) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS_ZUSATZ))
                {
                  fgMUX = true;
                }
              }
              // Extends the group while the next row has the same ENDVERSCHLUSS and ANSCHLUSS_NR.
              // Rows with NR 5 and Zusatz a, a, b, followed by NR 6, give iAnschlussClient 3 and
              // iEinzelFaserCount 2, because only the change from a to b adds a single fiber. The
              // last row of the table is never compared past the end.
              if (i < T_IMS_FERNMELDE_KNOTEN_BELEG.Count - 1)
              {
                for (int j = 0; i + j < T_IMS_FERNMELDE_KNOTEN_BELEG.Count - 1; j++)
                {
                  if ((fgKarteAnschluss || T_IMS_FERNMELDE_KNOTEN_BELEG[i + j].ENDVERSCHLUSS != T_IMS_FERNMELDE_KNOTEN_BELEG[i + j + 1].ENDVERSCHLUSS) || (T_IMS_FERNMELDE_KNOTEN_BELEG[i + j].ANSCHLUSS_NR != T_IMS_FERNMELDE_KNOTEN_BELEG[i + j + 1].ANSCHLUSS_NR))
                  {
                    break;
                  }
                  else
                  {
                    iAnschlussClient++;
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG[i + j].ANSCHLUSS_ZUSATZ != T_IMS_FERNMELDE_KNOTEN_BELEG[i + j + 1].ANSCHLUSS_ZUSATZ)
                    {
                      iEinzelFaserCount++;
                    }
                  }
                }
              }
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Einzelfasern: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, iEinzelFaserCount));
              }
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Einträge gesamt: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, iAnschlussClient));
              }
              // One IMSAnschluss per single fiber of the group. m_Nummer is the running slot
              // number inside the current EVS part, and m_UnterNr counts 1, 2, ... inside the
              // group. All texts are taken from row i, the group's first row.
              for (int j = 1; j <= iEinzelFaserCount; j++)
              {
                IMSAnschluss anschluss = new IMSAnschluss(endVerschluss);
                anschluss.m_Nummer = iEinzelfaserZaehler;
                anschluss.m_Anschluss = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS;
                anschluss.m_AnschlussNr = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS_NR;
                anschluss.m_UnterNr = j;
                anschluss.m_Bemerkung = T_IMS_FERNMELDE_KNOTEN_BELEG[i].BEMERKUNG;
                anschluss.m_AnschlussKlasse = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSSKLASSE;
                // With a sequential cable, the next unused fiber of kabel becomes the left fiber
                // and its use count goes up. Once the cable has no fibers left, later slots still
                // exist but get no fiber.
                if (!string.IsNullOrWhiteSpace(kabel.m_Bezeichnung))
                {
                  if (iFaserZaehler < kabel.m_Fasern.Count)
                  {
                    anschluss.m_AngeschlosseneKabelfaserLinks = kabel.m_Fasern[iFaserZaehler];
                    kabel.m_Fasern[iFaserZaehler].m_fgAnzahlAufgelegt++;
                    // Up to two uses of a fiber pass silently; the third and any later use is
                    // logged with cable and fiber number.
                    if (kabel.m_Fasern[iFaserZaehler].m_fgAnzahlAufgelegt > 2)
                    {
                      if (m_Log != null)
                      {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabelfaser mehr als zweimal aufgelegt! Kabel: {3}, Fasernummer: {4}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung, kabel.m_Fasern[iFaserZaehler].m_Nummer));
                      }
                    }
                    iFaserZaehler++;
                  }
                }
                else
                {
                  // Without a sequential cable, fibers are looked up by row i's cable name and
                  // fiber number. An unknown cable or fiber number leaves that side empty. The
                  // right side is set only when its cable differs from the left one.
                  if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS))
                  {
                    int iFaserNummer = 0;
                    // When int.TryParse fails, the lookup is skipped, so a blank or non-numeric
                    // fiber number assigns nothing.
                    if (int.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG[i].FASER_LINKS_NR, out iFaserNummer))
                    {
                      foreach (IMSKabel k in m_IMSKabel)
                      {
                        if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS)
                        {
                          foreach (IMSKabelfaser f in k.m_Fasern)
                          {
                            if (f.m_Nummer == iFaserNummer)
                            {
                              anschluss.m_AngeschlosseneKabelfaserLinks = f;
                              f.m_fgAnzahlAufgelegt++;
                              break;
                            }
                          }
                          break;
                        }
                      }
                    }
                  }
                  if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS))
                  {
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS != T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS)
                    {
                      int iFaserNummer = 0;
                      if (int.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG[i].FASER_RECHTS_NR, out iFaserNummer))
                      {
                        foreach (IMSKabel k in m_IMSKabel)
                        {
                          if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS)
                          {
                            foreach (IMSKabelfaser f in k.m_Fasern)
                            {
                              if (f.m_Nummer == iFaserNummer)
                              {
                                anschluss.m_AngeschlosseneKabelfaserRechts = f;
                                f.m_fgAnzahlAufgelegt++;
                                break;
                              }
                            }

                            break;
                          }
                        }
                      }
                    }
                  }
                }
                // Each created slot takes the next slot number: a group of two single fibers
                // starting at slot 7 uses 7 and 8 and leaves the counter at 9.
                anschluesse.Add(anschluss);
                iEinzelfaserZaehler++;
              }
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Anzahl der Eintraege pro Einzelfaser ermitteln", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS));
              }
              // Walks the group's rows to count how many rows belong to each single fiber, and
              // stores that count in the fiber's m_Eintraege. With Zusatz a, a, b: row 0 matches
              // row 1, so the count is 2; row 1 differs from row 2, so the first Anschluss gets 2;
              // row 2 ends the group, so the second gets 1. A Karte row or the table's last row
              // always closes the current fiber.
              int iFaserZaehler2 = 1;
              int iEintragZaehler = 1;
              for (int j = 0; j < iAnschlussClient; j++)
              {
                if (!fgKarteAnschluss && (i + j) < T_IMS_FERNMELDE_KNOTEN_BELEG.Count - 1)
                {
                  if (T_IMS_FERNMELDE_KNOTEN_BELEG[i + j].ANSCHLUSS_ZUSATZ != T_IMS_FERNMELDE_KNOTEN_BELEG[i + j + 1].ANSCHLUSS_ZUSATZ || T_IMS_FERNMELDE_KNOTEN_BELEG[i + j].ANSCHLUSS_NR != T_IMS_FERNMELDE_KNOTEN_BELEG[i + j + 1].ANSCHLUSS_NR)
                  {
                    if (m_fgZeigeZusatzInfos && m_Log != null)
                    {
                      m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Einzelfaser {3}: {4} Einträge", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, iFaserZaehler2, iEintragZaehler));
                    }
                    // iFaserZaehler2 is 1-based, so fiber n is stored at index n - 1 of
                    // anschluesse; after each store the row count restarts at 1.
                    anschluesse[iFaserZaehler2 - 1].m_Eintraege = iEintragZaehler;
                    iEintragZaehler = 1;
                    iFaserZaehler2++;
                  }
                  else
                  {
                    iEintragZaehler++;
                  }
                }
                else
                {
                  if (m_fgZeigeZusatzInfos && m_Log != null)
                  {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Einzelfaser {3}: {4} Einträge", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, iFaserZaehler2, iEintragZaehler));
                  }
                  anschluesse[iFaserZaehler2 - 1].m_Eintraege = iEintragZaehler;
                  iEintragZaehler = 1;
                  iFaserZaehler2++;
                }
              }
              // Fills up to iAnzahlDoppeladern slots. On Kupfer, a group with one Zusatz run gets
              // a second slot with UnterNr 2, so Anschluss 5 yields slots named 5a and 5b. On LWL
              // nothing is added, because one slot is already the minimum. Fibers are handed out
              // the same way as above.
              if (iEinzelFaserCount < iAnzahlDoppeladern)
              {
                if (m_fgZeigeZusatzInfos && m_Log != null)
                {
                  m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Fehlende Einzelfasern auffuellen", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS));
                }
                for (int j = iEinzelFaserCount + 1; j <= iAnzahlDoppeladern; j++)
                {
                  IMSAnschluss anschluss = new IMSAnschluss(endVerschluss);
                  anschluss.m_Nummer = iEinzelfaserZaehler;
                  anschluss.m_Anschluss = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS;
                  anschluss.m_AnschlussNr = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSS_NR;
                  anschluss.m_UnterNr = j;
                  anschluss.m_Bemerkung = T_IMS_FERNMELDE_KNOTEN_BELEG[i].BEMERKUNG;
                  anschluss.m_AnschlussKlasse = T_IMS_FERNMELDE_KNOTEN_BELEG[i].ANSCHLUSSKLASSE;
                  if (!string.IsNullOrWhiteSpace(kabel.m_Bezeichnung))
                  {
                    if (iFaserZaehler < kabel.m_Fasern.Count)
                    {
                      anschluss.m_AngeschlosseneKabelfaserLinks = kabel.m_Fasern[iFaserZaehler];
                      kabel.m_Fasern[iFaserZaehler].m_fgAnzahlAufgelegt++;
                      if (kabel.m_Fasern[iFaserZaehler].m_fgAnzahlAufgelegt > 2)
                      {
                        if (m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Kabelfaser mehr als zweimal aufgelegt! Kabel: {3}, Fasernummer: {4}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, kabel.m_Bezeichnung, kabel.m_Fasern[iFaserZaehler].m_Nummer));
                        }
                      }
                      iFaserZaehler++;
                    }
                  }
                  else
                  {
                    if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS))
                    {
                      int iFaserNummer = 0;
                      if (int.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG[i].FASER_LINKS_NR, out iFaserNummer))
                      {
                        foreach (IMSKabel k in m_IMSKabel)
                        {
                          if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS)
                          {
                            foreach (IMSKabelfaser f in k.m_Fasern)
                            {
                              if (f.m_Nummer == iFaserNummer)
                              {
                                anschluss.m_AngeschlosseneKabelfaserLinks = f;
                                f.m_fgAnzahlAufgelegt++;
                                break;
                              }
                            }
                            break;
                          }
                        }
                      }
                    }
                    if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS))
                    {
                      if (T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS != T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_LINKS)
                      {
                        int iFaserNummer = 0;
                        if (int.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG[i].FASER_RECHTS_NR, out iFaserNummer))
                        {
                          foreach (IMSKabel k in m_IMSKabel)
                          {
                            if (k.m_Bezeichnung == T_IMS_FERNMELDE_KNOTEN_BELEG[i].KABEL_RECHTS)
                            {
                              foreach (IMSKabelfaser f in k.m_Fasern)
                              {
                                if (f.m_Nummer == iFaserNummer)
                                {
                                  anschluss.m_AngeschlosseneKabelfaserRechts = f;
                                  f.m_fgAnzahlAufgelegt++;
                                  break;
                                }
                              }
                              break;
                            }
                          }
                        }
                      }
                    }
                  }
                  // A filler slot of a MUX row gets no entries and therefore no service below.
                  // Otherwise it copies the first slot's entry count, so both wires of a plain
                  // Kupfer Anschluss carry the same service.
                  if (fgMUX)
                  {
                    anschluss.m_Eintraege = 0;
                  }
                  else
                  {
                    anschluss.m_Eintraege = anschluesse[0].m_Eintraege;
                  }
                  anschluesse.Add(anschluss);
                  iEinzelfaserZaehler++;
                }
              }
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Fasern gesamt: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, anschluesse.Count));
              }
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Werte eintragen", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS));
              }
              // Builds the slot-name suffix from m_UnterNr: the letter at index (UnterNr mod 27)
              // minus 1, plus the character at UnterNr divided by 27, with the blank at position 0
              // trimmed away. UnterNr 1 gives a, 2 gives b, and 28 gives a2. LWL slots get no
              // suffix.
              string sBuchstaben = "abcdefghijklmnopqrstuvwxyz";
              string sLeerstellen = " 23456789";
              // Offset of the current single fiber's first row within the group. It only moves for
              // MUX groups, so in other groups every slot reads its service from row i.
              int iRelDpos = 0;
              foreach (IMSAnschluss anschluss in anschluesse)
              {
                int iBuchstabenIndex = (anschluss.m_UnterNr % 27) - 1;
                int iLeerstellenIndex = (anschluss.m_UnterNr / 27);
                string sDZusatz;
                if (iAnzahlDoppeladern != 1)
                {
                  sDZusatz = (sBuchstaben[iBuchstabenIndex].ToString() + sLeerstellen[iLeerstellenIndex].ToString()).Trim();
                }
                else
                {
                  sDZusatz = "";
                }
                // The slot name is ANSCHLUSS_NR plus the suffix: NR 12 with UnterNr 2 gives 12b on
                // Kupfer and 12 on LWL.
                anschluss.m_Bezeichnung = anschluss.m_AnschlussNr + sDZusatz;
                // When a single fiber spans several rows, the first of them whose DIENST contains
                // 'MUX ' (with the trailing space) sets the service. Rows without it are ignored,
                // and the break after a match means only the first match counts.
                if (anschluss.m_Eintraege > 1)
                {
                  for (int a = iRelDpos; a < (iRelDpos + anschluss.m_Eintraege); a++)
                  {
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG[i + a].DIENST != null && T_IMS_FERNMELDE_KNOTEN_BELEG[i + a].DIENST.Contains("MUX "))
                    {
                      anschluss.m_Dienst = T_IMS_FERNMELDE_KNOTEN_BELEG[i + a].DIENST;
                      if (m_fgZeigeZusatzInfos && m_Log != null)
                      {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Multiplex Dienst gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, anschluss.m_Dienst));
                      }
                      // The slot suffix is copied into m_DienstZusatz unless the service is listed
                      // in m_EinzeladerDienste. Links and bridges below need equal m_DienstZusatz.
                      // So for ordinary services, slot a only links with other a slots. An
                      // Einzelader service leaves m_DienstZusatz unset on both sides, so the
                      // suffix does not matter.
                      bool fgIstEinzelader = false;
                      foreach (IMSDienst d in m_EinzeladerDienste)
                      {
                        if (d.m_Bezeichnung == anschluss.m_Dienst)
                        {
                          fgIstEinzelader = true;
                          break;
                        }
                      }
                      if (!fgIstEinzelader)
                      {
                        anschluss.m_DienstZusatz = sDZusatz;
                      }
                      // A service found in m_IMSDienste that belongs to a merged service is
                      // replaced by the merged entry from m_ZusammengefuehrteDienste, and m_Dienst
                      // is renamed to match, so links are then made on the merged name. If no
                      // merged entry contains it, the original service is kept.
                      bool fgDienstGefunden = false;
                      foreach (IMSDienst d in m_IMSDienste)
                      {
                        if (d.m_Bezeichnung == anschluss.m_Dienst)
                        {
                          IMSDienst dienst = d;
                          fgDienstGefunden = true;
                          if (d.m_fgZusammengefuehrt)
                          {
                            foreach (IMSDienst z in m_ZusammengefuehrteDienste)
                            {
                              if (z.m_Unterdienste.Contains(d))
                              {
                                dienst = z;
                                anschluss.m_Dienst = z.m_Bezeichnung;
                                break;
                              }
                            }
                          }
                          // Records the slot in the service's m_Verfolgung, a tree of node, then
                          // EVS, then slots, matched by m_IdGuid; missing node or EVS entries are
                          // created. The IMSDienst objects are shared, so this tree grows across
                          // all nodes of the run. knoten.m_VorkommendeDienste may receive the same
                          // service more than once.
                          anschluss.m_AufgelegterDienst = dienst;
                          knoten.m_VorkommendeDienste.Add(dienst);
                          bool fgKnotenGefunden = false;
                          bool fgEVSGefunden = false;
                          foreach (IMSVerfolgungKnoten v in dienst.m_Verfolgung)
                          {
                            if (v.m_Knoten.m_IdGuid == knoten.m_IdGuid)
                            {
                              fgKnotenGefunden = true;
                              foreach (IMSVerfolgungEVS vevs in v.m_Endverschluesse)
                              {
                                if (vevs.m_EVS.m_IdGuid == endVerschluss.m_IdGuid)
                                {
                                  fgEVSGefunden = true;
                                  vevs.m_Anschluesse.Add(anschluss);
                                  break;
                                }
                              }
                              if (!fgEVSGefunden)
                              {
                                IMSVerfolgungEVS ev = new IMSVerfolgungEVS();
                                ev.m_EVS = endVerschluss;
                                ev.m_Anschluesse.Add(anschluss);
                                v.m_Endverschluesse.Add(ev);
                              }
                              break;
                            }
                          }
                          if (!fgKnotenGefunden)
                          {
                            IMSVerfolgungKnoten vk = new IMSVerfolgungKnoten();
                            vk.m_Knoten = knoten;
                            dienst.m_Verfolgung.Add(vk);
                            IMSVerfolgungEVS evs = new IMSVerfolgungEVS();
                            evs.m_EVS = endVerschluss;
                            evs.m_Anschluesse.Add(anschluss);
                            vk.m_Endverschluesse.Add(evs);
                          }
                          break;
                        }
                      }
                      // An unknown service is logged as an error unless it is listed in
                      // m_FremdDienste. The slot keeps its m_Dienst text but is not given an
                      // m_AufgelegterDienst here.
                      if (!fgDienstGefunden && !m_FremdDienste.Contains(anschluss.m_Dienst))
                      {
                        if (m_Log != null)
                        {
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  [Knoten: {0} ({1}) EVS: {2}] Multiplex Dienst konnte nicht referenziert werden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, anschluss.m_Dienst));
                        }
                      }
                      break;
                    }
                  }
                }
                else if (anschluss.m_Eintraege > 0)
                {
                  // A single-row fiber takes DIENST from row i plus iRelDpos when that value is
                  // not blank. Unlike the MUX branch, no merged-service substitution happens here.
                  if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG[i + iRelDpos].DIENST))
                  {
                    anschluss.m_Dienst = T_IMS_FERNMELDE_KNOTEN_BELEG[i + iRelDpos].DIENST;
                    if (m_fgZeigeZusatzInfos && m_Log != null)
                    {
                      m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1}) EVS: {2}] Dienst gefunden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, anschluss.m_Dienst));
                    }
                    bool fgIstEinzelader = false;
                    foreach (IMSDienst d in m_EinzeladerDienste)
                    {
                      if (d.m_Bezeichnung == anschluss.m_Dienst)
                      {
                        fgIstEinzelader = true;
                        break;
                      }
                    }
                    if (!fgIstEinzelader)
                    {
                      anschluss.m_DienstZusatz = sDZusatz;
                    }
                    bool fgDienstGefunden = false;
                    foreach (IMSDienst d in m_IMSDienste)
                    {
                      if (d.m_Bezeichnung == anschluss.m_Dienst)
                      {
                        anschluss.m_AufgelegterDienst = d;
                        knoten.m_VorkommendeDienste.Add(d);
                        fgDienstGefunden = true;
                        bool fgKnotenGefunden = false;
                        bool fgEVSGefunden = false;
                        foreach (IMSVerfolgungKnoten v in d.m_Verfolgung)
                        {
                          if (v.m_Knoten.m_IdGuid == knoten.m_IdGuid)
                          {
                            fgKnotenGefunden = true;
                            foreach (IMSVerfolgungEVS vevs in v.m_Endverschluesse)
                            {
                              if (vevs.m_EVS.m_IdGuid == endVerschluss.m_IdGuid)
                              {
                                fgEVSGefunden = true;
                                vevs.m_Anschluesse.Add(anschluss);
                                break;
                              }
                            }
                            if (!fgEVSGefunden)
                            {
                              IMSVerfolgungEVS ev = new IMSVerfolgungEVS();
                              ev.m_EVS = endVerschluss;
                              ev.m_Anschluesse.Add(anschluss);
                              v.m_Endverschluesse.Add(ev);
                            }
                            break;
                          }
                        }
                        if (!fgKnotenGefunden)
                        {
                          IMSVerfolgungKnoten vk = new IMSVerfolgungKnoten();
                          vk.m_Knoten = knoten;
                          d.m_Verfolgung.Add(vk);
                          IMSVerfolgungEVS evs = new IMSVerfolgungEVS();
                          evs.m_EVS = endVerschluss;
                          evs.m_Anschluesse.Add(anschluss);
                          vk.m_Endverschluesse.Add(evs);
                        }
                        break;
                      }
                    }
                    if (!fgDienstGefunden && !m_FremdDienste.Contains(anschluss.m_Dienst))
                    {
                      if (m_Log != null)
                      {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  [Knoten: {0} ({1}) EVS: {2}] Dienst konnte nicht referenziert werden: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, T_IMS_FERNMELDE_KNOTEN_BELEG[i].ENDVERSCHLUSS, anschluss.m_Dienst));
                      }
                    }
                  }
                }
                // Any slot with a service text, including an unknown one, is marked as spliced;
                // this value feeds FASER_VERBUNDEN in the LWL splice module inserts.
                if (!string.IsNullOrWhiteSpace(anschluss.m_Dienst))
                {
                  anschluss.fgSpleissung = true;
                }
                // For MUX groups the offset moves past the rows of this fiber: with entries 2 then
                // 1, the second fiber reads from the group's third row. MUX filler slots have 0
                // entries and do not move the offset.
                if (fgMUX)
                {
                  iRelDpos += anschluss.m_Eintraege;
                }
              }
              // Slots go into the current EVS part. Then i skips the rows the group consumed, and
              // the loop's own increment moves to the next group: a 3-row group at i = 4 makes the
              // next pass start at 7.
              endVerschluss.m_Anschluesse.AddRange(anschluesse);
              i += (iAnschlussClient - 1);
            }
            // Files the last EVS, which no name change closed. Both counters stay 0 only when
            // there were no rows, so an empty occupancy adds nothing.
            if (iEVSZaehler != 0 && iEinzelfaserZaehler != 0)
            {
              if (!fgSpleissmodul)
              {
                knoten.m_Endverschluesse.Add(endVerschluss);
              }
              else
              {
                knoten.m_SpleisskassettenTrennleisten.Add(endVerschluss);
              }
            }
            // Verknuepfungen anlegen
            if (m_fgZeigeZusatzInfos && m_Log != null)
            {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Verknuepfungen anlegen", knoten.m_Nummer, knoten.m_Bezeichnung));
            }
            // Cross-connections: each slot with a service is compared with every slot of each
            // other-named EVS of this node, and equal m_Dienst and m_DienstZusatz create a link.
            // Both loops run over all pairs, so each connection is recorded in both directions.
            // Parts of one EVS share its name and are not linked here, and splice modules are not
            // included.
            foreach (IMSEndverschluss evs in knoten.m_Endverschluesse)
            {
              foreach (IMSAnschluss anschlussVon in evs.m_Anschluesse)
              {
                if (!string.IsNullOrWhiteSpace(anschlussVon.m_Dienst))
                {
                  foreach (IMSEndverschluss evsNach in knoten.m_Endverschluesse)
                  {
                    if (evs.m_Bezeichnung != evsNach.m_Bezeichnung)
                    {
                      foreach (IMSAnschluss anschlussNach in evsNach.m_Anschluesse)
                      {
                        if (anschlussNach.m_Dienst == anschlussVon.m_Dienst && anschlussNach.m_DienstZusatz == anschlussVon.m_DienstZusatz)
                        {
                          if (m_fgZeigeZusatzInfos && m_Log != null)
                          {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Dienst:   {2} Verknuepfung gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, anschlussVon.m_Dienst));
                          }
                          if (m_fgZeigeZusatzInfos && m_Log != null)
                          {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Von  EVS: {2}, Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, evs.m_Bezeichnung, anschlussVon.m_Bezeichnung));
                          }
                          if (m_fgZeigeZusatzInfos && m_Log != null)
                          {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Nach EVS: {2}, Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, evsNach.m_Bezeichnung, anschlussNach.m_Bezeichnung));
                          }

                          IMSVerknuepfung vverknuepf = new IMSVerknuepfung(anschlussVon.m_IdGuid, anschlussNach.m_IdGuid);
                          vverknuepf.m_EVSVon = evs.m_Bezeichnung;
                          vverknuepf.m_AnschlussNrVon = anschlussVon.m_Nummer.ToString();
                          vverknuepf.m_AnschlussBezeichnungVon = anschlussVon.m_Bezeichnung;
                          vverknuepf.m_EVSNach = evsNach.m_Bezeichnung;
                          vverknuepf.m_AnschlussNrNach = anschlussNach.m_Nummer.ToString();
                          vverknuepf.m_AnschlussBezeichnungNach = anschlussNach.m_Bezeichnung;
                          m_IMSVerknuepfungen.Add(vverknuepf);
                        }
                        else if (anschlussVon.m_AufgelegterDienst != null && anschlussVon.m_AufgelegterDienst.m_fgMultiplexDienst)
                        {
                          // Otherwise, the source slot may carry a multiplex service whose
                          // Unterdienste include the target's service. Such a pair is kept as a
                          // split link with node number and name and logged as a warning. It is
                          // collected for the whole run and is not written as a VERB row.
                          foreach (IMSDienst d in anschlussVon.m_AufgelegterDienst.m_Unterdienste)
                          {
                            if (anschlussNach.m_Dienst == d.m_Bezeichnung)
                            {
                              if (m_Log != null)
                              {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1})] Dienst:   {2} Splitter gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, anschlussVon.m_Dienst));
                              }
                              if (m_Log != null)
                              {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1})] Von  EVS: {2}, Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, evs.m_Bezeichnung, anschlussVon.m_Bezeichnung));
                              }
                              if (m_Log != null)
                              {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  [Knoten: {0} ({1})] Nach EVS: {2}, Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, evsNach.m_Bezeichnung, anschlussNach.m_Bezeichnung));
                              }

                              IMSVerknuepfung vverknuepf = new IMSVerknuepfung(anschlussVon.m_IdGuid, anschlussNach.m_IdGuid);
                              vverknuepf.m_KnotenNr = knoten.m_Nummer.ToString();
                              vverknuepf.m_KnotenBezeichnung = knoten.m_Bezeichnung;
                              vverknuepf.m_EVSVon = evs.m_Bezeichnung;
                              vverknuepf.m_AnschlussNrVon = anschlussVon.m_Nummer.ToString();
                              vverknuepf.m_AnschlussBezeichnungVon = anschlussVon.m_Bezeichnung;
                              vverknuepf.m_EVSNach = evsNach.m_Bezeichnung;
                              vverknuepf.m_AnschlussNrNach = anschlussNach.m_Nummer.ToString();
                              vverknuepf.m_AnschlussBezeichnungNach = anschlussNach.m_Bezeichnung;
                              m_IMSSplitVerknuepfungen.Add(vverknuepf);
                              break;
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
            // Bruecken anlegen
            if (m_Netz == Netz.Kupfer)
            {
              if (m_fgZeigeZusatzInfos && m_Log != null)
              {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Bruecken anlegen", knoten.m_Nummer, knoten.m_Bezeichnung));
              }
              // Bridges exist only on Kupfer. They pair slots within EVS entries of the same name,
              // which covers split parts and the EVS itself. The slots need different m_Nummer and
              // equal service and suffix, for example slots 3 and 4 of one EVS both carrying
              // service X with suffix a. Each pair is found in both directions.
              foreach (IMSEndverschluss evs in knoten.m_Endverschluesse)
              {
                foreach (IMSAnschluss anschlussVon in evs.m_Anschluesse)
                {
                  if (!string.IsNullOrWhiteSpace(anschlussVon.m_Dienst))
                  {
                    foreach (IMSEndverschluss evsNach in knoten.m_Endverschluesse)
                    {
                      if (evs.m_Bezeichnung == evsNach.m_Bezeichnung)
                      {
                        foreach (IMSAnschluss anschlussNach in evsNach.m_Anschluesse)
                        {
                          // Comparing by m_Nummer keeps a slot from pairing with itself. Split
                          // parts restart numbering at 1, so slots with equal numbers in different
                          // parts are not paired either.
                          if (anschlussVon.m_Nummer != anschlussNach.m_Nummer)
                          {
                            if (anschlussNach.m_Dienst == anschlussVon.m_Dienst && anschlussNach.m_DienstZusatz == anschlussVon.m_DienstZusatz)
                            {
                              if (m_fgZeigeZusatzInfos && m_Log != null)
                              {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Dienst:   {2} Bruecke gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, anschlussVon.m_Dienst));
                              }
                              if (m_fgZeigeZusatzInfos && m_Log != null)
                              {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Von  EVS: {2}, Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, evs.m_Bezeichnung, anschlussVon.m_Bezeichnung));
                              }
                              if (m_fgZeigeZusatzInfos && m_Log != null)
                              {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Nach EVS: {2}, Anschluss: {3}", knoten.m_Nummer, knoten.m_Bezeichnung, evsNach.m_Bezeichnung, anschlussNach.m_Bezeichnung));
                              }
                              
                              IMSVerknuepfung vverknuepf = new IMSVerknuepfung(anschlussVon.m_IdGuid, anschlussNach.m_IdGuid);
                              vverknuepf.m_EVSVon = evs.m_Bezeichnung;
                              vverknuepf.m_AnschlussNrVon = anschlussVon.m_Nummer.ToString();
                              vverknuepf.m_AnschlussBezeichnungVon = anschlussVon.m_Bezeichnung;
                              vverknuepf.m_EVSNach = evsNach.m_Bezeichnung;
                              vverknuepf.m_AnschlussNrNach = anschlussNach.m_Nummer.ToString();
                              vverknuepf.m_AnschlussBezeichnungNach = anschlussNach.m_Bezeichnung;
                              m_IMSBruecken.Add(vverknuepf);
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
            // Dienste auflegen
            if (m_fgZeigeZusatzInfos && m_Log != null)
            {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Dienste auflegen", knoten.m_Nummer, knoten.m_Bezeichnung));
            }
            // Places services on the node's active device. A service is skipped if it is an
            // Unterdienst or is already placed. Unless m_fgMUXZusammengefuehrtAuflegen is set, it
            // is also skipped when its name contains 'MUX Zusammengeführt'. It is placed only when
            // its m_Verfolgung entry for this node has exactly one EVS.
            foreach (IMSDienst d in knoten.m_VorkommendeDienste)
            {
              if (!m_fgMUXZusammengefuehrtAuflegen && d.m_Bezeichnung.Contains("MUX Zusammengeführt"))
                continue;
              if (d.m_fgIstUnterdienst || d.m_fgIstAufgelegt)
                continue;
              foreach (IMSVerfolgungKnoten v in d.m_Verfolgung)
              {
                if (v.m_Knoten.m_IdGuid == knoten.m_IdGuid && v.m_Endverschluesse.Count == 1)
                {
                  foreach (IMSAnschluss anschluss in v.m_Endverschluesse[0].m_Anschluesse)
                  {
                    if (!anschluss.fgAktivAufgelegt)
                    {
                      // Active slots are numbered after the ones already on the device, so the
                      // third placed slot gets 3.
                      int iNummer = knoten.m_AktivesGeraet.m_VerknuepfteAnschluesse.Count + 1;
                      IMSAktiverAnschluss aanschluss = new IMSAktiverAnschluss(anschluss);
                      aanschluss.m_Nummer = iNummer;
                      knoten.m_AktivesGeraet.m_VerknuepfteAnschluesse.Add(aanschluss);
                      anschluss.fgAktivAufgelegt = true;
                    }
                  }
                  // Marking the shared service as placed means this method never places it again
                  // at a later node, and later duplicates in m_VorkommendeDienste are skipped. A
                  // service whose entry for this node lists several EVS stays unplaced and can
                  // still be placed at a later node.
                  d.m_fgIstAufgelegt = true;
                  if (m_fgZeigeZusatzInfos && m_Log != null)
                  {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Dienste aufgelegt: {2}", knoten.m_Nummer, knoten.m_Bezeichnung, d.m_Bezeichnung));
                  }
                  break;
                }
              }
            }
            // SQLs
            if (m_fgZeigeZusatzInfos && m_Log != null)
            {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Insert SQLS"));
            }
            // The SQL batch is rebuilt per node and executed at the end of the node, so every node
            // is written in its own call to SQLsAusfuehren.
            if (m_SQLs == null)
            {
              m_SQLs = new List<string>();
            }
            else
            {
              m_SQLs.Clear();
            }
            // One field per normal EVS part. The field name gets '.Unternummer' only for split
            // parts, so EVS_K7 part 2 becomes 'EVS_K7.2'. Kupfer and LWL use different tables, TYP
            // values and column sets, and only Kupfer sets BEGINN_NUM_STECKPLATZ to 1.
            // ANZ_STECKPLAETZE is the slot count of the part.
            foreach (IMSEndverschluss evs in knoten.m_Endverschluesse)
            {
              string sSQL = ( m_Netz == Netz.Kupfer ?
              string.Format("INSERT INTO T_CU_RANGIER_FELDER (ID_GUID,ID_KNOTEN,NAME,TYP,ANZ_STECKPLAETZE,BEGINN_NUM_STECKPLATZ) VALUES({0},{1},{2},{3},{4},{5})", "'" + evs.m_IdGuid + "'", "'" + knoten.m_IdGuid + "'", "'" + ErsetzeSonderzeichenSQL(evs.m_Bezeichnung) + (evs.m_Unternummer > 0 ? "." + evs.m_Unternummer.ToString() : "") + "'", "'3'", evs.m_Anschluesse.Count, "1") :
            string.Format("INSERT INTO T_LWL_RANGIER_FELDER (ID_GUID,ID_KNOTEN,NAME,TYP,ANZ_STECKPLAETZE) VALUES({0},{1},{2},{3},{4})", "'" + evs.m_IdGuid + "'", "'" + knoten.m_IdGuid + "'", "'" + ErsetzeSonderzeichenSQL(evs.m_Bezeichnung) + (evs.m_Unternummer > 0 ? "." + evs.m_Unternummer.ToString() : "") + "'", "'1'", evs.m_Anschluesse.Count));
              m_SQLs.Add(sSQL);
              // One slot row per Anschluss, with the left fiber's IdGuid, or an empty string when
              // no fiber was assigned. Text values go through ErsetzeSonderzeichenSQL before being
              // quoted.
              foreach (IMSAnschluss anschluss in evs.m_Anschluesse)
              {
                string sSQL2 = ( m_Netz == Netz.Kupfer ?
                string.Format("INSERT INTO T_CU_RANGIER_STECKPLAETZE (ID_GUID,ID_RANGIER_FELD,ID_FASER_LINKS,NAME,NUMMER,NUMMER_ZUSATZ,BEMERKUNGEN,ANSCHLUSSKLASSE) VALUES({0},{1},{2},{3},{4},{5},{6},{7})", "'" + anschluss.m_IdGuid + "'", "'" + evs.m_IdGuid + "'", "'" + ((anschluss.m_AngeschlosseneKabelfaserLinks != null) ? anschluss.m_AngeschlosseneKabelfaserLinks.m_IdGuid : "") + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_Bezeichnung) + "'", anschluss.m_Nummer, "'" + ErsetzeSonderzeichenSQL(anschluss.m_AnschlussZusatz) + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_Bemerkung) + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_AnschlussKlasse) + "'") :
                string.Format("INSERT INTO T_LWL_RANGIER_STECKPLAETZE (ID_GUID,ID_RANGIER_FELD,ID_FASER_LINKS,NAME,NUMMER,NUMMER_ZUSATZ,BEMERKUNGEN,ANSCHLUSSKLASSE) VALUES({0},{1},{2},{3},{4},{5},{6},{7})", "'" + anschluss.m_IdGuid + "'", "'" + evs.m_IdGuid + "'", "'" + ((anschluss.m_AngeschlosseneKabelfaserLinks != null) ? anschluss.m_AngeschlosseneKabelfaserLinks.m_IdGuid : "") + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_Bezeichnung) + "'", anschluss.m_Nummer, "'" + ErsetzeSonderzeichenSQL(anschluss.m_AnschlussZusatz) + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_Bemerkung) + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_AnschlussKlasse) + "'"));
                m_SQLs.Add(sSQL2);
              }
            }
            // Splice modules are written differently per network. On LWL, all of a node's
            // cassettes and Trennleisten become one combined field. On Kupfer, each becomes its
            // own field with both fiber sides.
            if (m_Netz == Netz.LWL)
            {
              if (knoten.m_SpleisskassettenTrennleisten.Count > 0)
              {
                // HoleSpleissmodule must succeed before the combined field is written. On failure
                // only an error is logged, and the node's other SQL still runs.
                if (!HoleSpleissmodule(knoten))
                {
                  if (m_Log != null)
                  {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  [Knoten: {0} ({1})] Fehler beim Erzeugen des Spleissmodules!", knoten.m_Nummer, knoten.m_Bezeichnung));
                  }
                }
                else
                {
                  int iAnzahlAnschluesse = 0;
                  // The combined field's slot count is the sum over all splice EVS parts of the
                  // node.
                  foreach (IMSEndverschluss evs in knoten.m_SpleisskassettenTrennleisten)
                  {
                    iAnzahlAnschluesse += evs.m_Anschluesse.Count;
                  }
                  // The combined field has no IMSEndverschluss of its own, so it gets a fresh
                  // GUID. Its default string form has hyphens and no braces; removing the hyphens
                  // and upper-casing yields 32 hex digits.
                  Guid gTemp = Guid.NewGuid();
                  string sIdModul = gTemp.ToString().Replace("{", "").Replace("}", "").Replace("-", "").ToUpper();
                  string sSQL = string.Format("INSERT INTO T_LWL_RANGIER_FELDER (ID_GUID,ID_KNOTEN,NAME,TYP,ANZ_STECKPLAETZE) VALUES({0},{1},{2},{3},{4})", "'" + sIdModul + "'", "'" + knoten.m_IdGuid + "'", "'Spleissmodul'", "'2'", iAnzahlAnschluesse);
                  m_SQLs.Add(sSQL);
                  // Slot numbers run across all cassettes, while NR_KASSETTE and NR_KASSETTE_FASER
                  // are 1-based positions: with cassettes of 3 and 2 slots, the fourth row gets
                  // NUMMER 4, NR_KASSETTE 2 and NR_KASSETTE_FASER 1. FASER_VERBUNDEN is '1' for
                  // slots that carry a service.
                  int iEintragsZaehler = 0;
                  for (int i = 0; i < knoten.m_SpleisskassettenTrennleisten.Count; i++)
                  {
                    for (int j = 0; j < knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse.Count; j++)
                    {
                      iEintragsZaehler++;
                      string sSQL2 = string.Format("INSERT INTO T_LWL_RANGIER_STECKPLAETZE (ID_GUID,ID_RANGIER_FELD,ID_FASER_LINKS,ID_FASER_RECHTS,NAME_KASSETTE,NAME,NUMMER,NUMMER_ZUSATZ,NR_KASSETTE,NR_KASSETTE_FASER,FASER_VERBUNDEN,BEMERKUNGEN,ANSCHLUSSKLASSE) VALUES({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12})", "'" + knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_IdGuid + "'", "'" + sIdModul + "'", "'" + ((knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_AngeschlosseneKabelfaserLinks != null) ? knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_AngeschlosseneKabelfaserLinks.m_IdGuid : "") + "'", "'" + ((knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_AngeschlosseneKabelfaserRechts != null) ? knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_AngeschlosseneKabelfaserRechts.m_IdGuid : "") + "'", "'" + ErsetzeSonderzeichenSQL(knoten.m_SpleisskassettenTrennleisten[i].m_Bezeichnung) + "'", "'" + ErsetzeSonderzeichenSQL(knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_Bezeichnung) + "'", iEintragsZaehler, "''", i + 1, j + 1, (knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].fgSpleissung ? "'1'" : "'0'"), "'" + ErsetzeSonderzeichenSQL(knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_Bemerkung) + "'", "'" + ErsetzeSonderzeichenSQL(knoten.m_SpleisskassettenTrennleisten[i].m_Anschluesse[j].m_AnschlussKlasse) + "'");
                      m_SQLs.Add(sSQL2);
                    }
                  }
                }
              }
            }
            else
            {
              if (knoten.m_SpleisskassettenTrennleisten.Count > 0)
              {
                // Kupfer splice modules keep one field per EVS part, with TYP '4' and the same
                // '.Unternummer' naming, and their slots record both left and right fibers.
                foreach (IMSEndverschluss evs in knoten.m_SpleisskassettenTrennleisten)
                {
                  string sSQL = string.Format("INSERT INTO T_CU_RANGIER_FELDER (ID_GUID,ID_KNOTEN,NAME,TYP,ANZ_STECKPLAETZE,BEGINN_NUM_STECKPLATZ) VALUES({0},{1},{2},{3},{4},{5})", "'" + evs.m_IdGuid + "'", "'" + knoten.m_IdGuid + "'", "'" + ErsetzeSonderzeichenSQL(evs.m_Bezeichnung) + (evs.m_Unternummer > 0 ? "." + evs.m_Unternummer.ToString() : "") + "'", "'4'", evs.m_Anschluesse.Count, "1");
                  m_SQLs.Add(sSQL);
                  foreach (IMSAnschluss anschluss in evs.m_Anschluesse)
                  {
                    string sSQL2 = string.Format("INSERT INTO T_CU_RANGIER_STECKPLAETZE (ID_GUID,ID_RANGIER_FELD,ID_FASER_LINKS,ID_FASER_RECHTS,NAME,NUMMER,NUMMER_ZUSATZ,BEMERKUNGEN,ANSCHLUSSKLASSE) VALUES({0},{1},{2},{3},{4},{5},{6},{7},{8})", "'" + anschluss.m_IdGuid + "'", "'" + evs.m_IdGuid + "'", "'" + ((anschluss.m_AngeschlosseneKabelfaserLinks != null) ? anschluss.m_AngeschlosseneKabelfaserLinks.m_IdGuid : "") + "'", "'" + ((anschluss.m_AngeschlosseneKabelfaserRechts != null) ? anschluss.m_AngeschlosseneKabelfaserRechts.m_IdGuid : "") + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_Bezeichnung) + "'", anschluss.m_Nummer, "'" + ErsetzeSonderzeichenSQL(anschluss.m_AnschlussZusatz) + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_Bemerkung) + "'", "'" + ErsetzeSonderzeichenSQL(anschluss.m_AnschlussKlasse) + "'");
                    m_SQLs.Add(sSQL2);
                  }
                }
              }
            }
            // The active device field is written only when services were placed on it. Each active
            // slot is tied to a Dienstader: the only Ader when the service has one, otherwise the
            // Ader whose m_Nummer equals the slot's m_UnterNr, so slot 5b with UnterNr 2 takes
            // Ader 2. A slot with no matching Ader, or whose service has no Adern, is logged and
            // gets no row.
            if (knoten.m_AktivesGeraet.m_VerknuepfteAnschluesse.Count > 0)
            {
              string sSQL = (m_Netz == Netz.Kupfer ?
              string.Format("INSERT INTO T_CU_RANGIER_FELDER (ID_GUID,ID_KNOTEN,NAME,TYP,ANZ_STECKPLAETZE,BEGINN_NUM_STECKPLATZ) VALUES({0},{1},{2},{3},{4},{5})", "'" + knoten.m_AktivesGeraet.m_IdGuid + "'", "'" + knoten.m_IdGuid + "'", "'aktives Gerät'", "'8'", knoten.m_AktivesGeraet.m_VerknuepfteAnschluesse.Count, "1") :
              string.Format("INSERT INTO T_LWL_RANGIER_FELDER (ID_GUID,ID_KNOTEN,NAME,TYP,ANZ_STECKPLAETZE) VALUES({0},{1},{2},{3},{4})", "'" + knoten.m_AktivesGeraet.m_IdGuid + "'", "'" + knoten.m_IdGuid + "'", "'aktives Gerät'", "'4'", knoten.m_AktivesGeraet.m_VerknuepfteAnschluesse.Count));
              m_SQLs.Add(sSQL);
              foreach (IMSAktiverAnschluss aanschluss in knoten.m_AktivesGeraet.m_VerknuepfteAnschluesse)
              {
                bool fgDAdergefunden = false;
                if (aanschluss.m_VerknuepfterAnschluss.m_AufgelegterDienst.m_Adern.Count > 0)
                {
                  IMSDienstader ader = aanschluss.m_VerknuepfterAnschluss.m_AufgelegterDienst.m_Adern[0];
                  if (aanschluss.m_VerknuepfterAnschluss.m_AufgelegterDienst.m_Adern.Count == 1)
                  {
                    fgDAdergefunden = true;
                    ader.fgAufgelegt = true;
                  }
                  else
                  {
                    foreach (IMSDienstader d in aanschluss.m_VerknuepfterAnschluss.m_AufgelegterDienst.m_Adern)
                    {
                      if (d.m_Nummer == aanschluss.m_VerknuepfterAnschluss.m_UnterNr)
                      {
                        ader = d;
                        fgDAdergefunden = true;
                        ader.fgAufgelegt = true;
                        break;
                      }
                    }
                  }
                  // A found Ader is marked as placed, and its slot row points ID_FASER_LINKS at
                  // the Ader. Two links, device to slot and slot to device, go into
                  // m_IMSVerknuepfungen. They must be added before the VERB loop below, which
                  // writes every entry of that list.
                  if (fgDAdergefunden)
                  {
                    string sSQL2 = string.Format("INSERT INTO T_{0}_RANGIER_STECKPLAETZE (ID_GUID,ID_RANGIER_FELD,ID_FASER_LINKS,NUMMER) VALUES({1},{2},{3},{4})", (m_Netz == Netz.Kupfer ? "CU" : "LWL"), "'" + aanschluss.m_IdGuid + "'", "'" + knoten.m_AktivesGeraet.m_IdGuid + "'", "'" + ader.m_IdGuid + "'", aanschluss.m_Nummer);
                    m_SQLs.Add(sSQL2);

                    IMSVerknuepfung vverknuepf = new IMSVerknuepfung(aanschluss.m_IdGuid, aanschluss.m_VerknuepfterAnschluss.m_IdGuid);
                    vverknuepf.m_EVSVon = knoten.m_AktivesGeraet.m_Bezeichnung;
                    vverknuepf.m_AnschlussNrVon = aanschluss.m_Nummer.ToString();
                    vverknuepf.m_AnschlussBezeichnungVon = "";
                    // The placed slot's m_ZugehoerigerEVS supplies the EVS name shown on the
                    // device side of both links.
                    vverknuepf.m_EVSNach = aanschluss.m_VerknuepfterAnschluss.m_ZugehoerigerEVS.m_Bezeichnung;
                    vverknuepf.m_AnschlussNrNach = aanschluss.m_VerknuepfterAnschluss.m_Nummer.ToString();
                    vverknuepf.m_AnschlussBezeichnungNach = aanschluss.m_VerknuepfterAnschluss.m_Bezeichnung;
                    m_IMSVerknuepfungen.Add(vverknuepf);

                    IMSVerknuepfung vverknuepf2 = new IMSVerknuepfung(aanschluss.m_VerknuepfterAnschluss.m_IdGuid, aanschluss.m_IdGuid);
                    vverknuepf2.m_EVSVon = aanschluss.m_VerknuepfterAnschluss.m_ZugehoerigerEVS.m_Bezeichnung;
                    vverknuepf2.m_AnschlussNrVon = aanschluss.m_VerknuepfterAnschluss.m_Nummer.ToString();
                    vverknuepf2.m_AnschlussBezeichnungVon = aanschluss.m_VerknuepfterAnschluss.m_Bezeichnung;
                    vverknuepf2.m_EVSNach = knoten.m_AktivesGeraet.m_Bezeichnung;
                    vverknuepf2.m_AnschlussNrNach = aanschluss.m_Nummer.ToString();
                    vverknuepf2.m_AnschlussBezeichnungNach = "";
                    m_IMSVerknuepfungen.Add(vverknuepf2);
                  }
                  else
                  {
                    if (m_Log != null)
                    {
                      m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  [Knoten: {0} ({1})] Dienstader nicht gefunden! Anschluss: {2}, Unternummer: {3}, Dienst: {4}", knoten.m_Nummer, knoten.m_Bezeichnung, aanschluss.m_VerknuepfterAnschluss.m_Anschluss, aanschluss.m_VerknuepfterAnschluss.m_UnterNr, aanschluss.m_VerknuepfterAnschluss.m_AufgelegterDienst.m_Bezeichnung));
                    }
                  }
                }
                else
                {
                  if (m_Log != null)
                  {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  [Knoten: {0} ({1})] Keine Dienstadern vorhanden! Anschluss: {2}, Unternummer: {3}, Dienst: {4}", knoten.m_Nummer, knoten.m_Bezeichnung, aanschluss.m_VerknuepfterAnschluss.m_Anschluss, aanschluss.m_VerknuepfterAnschluss.m_UnterNr, aanschluss.m_VerknuepfterAnschluss.m_AufgelegterDienst.m_Bezeichnung));
                  }
                }
              }
            }
            // Writes every link of this node, the cross-connections found above and the active
            // device links, into the VERB table of the current network.
            foreach (IMSVerknuepfung v in m_IMSVerknuepfungen)
            {
              string sSQL2 = string.Format("INSERT INTO T_{0}_RANGIER_STECKPLATZ_VERB (ID_GUID,ID_RANGIER_STECKPLATZ_VON,ID_RANGIER_STECKPLATZ_NACH) VALUES({1},{2},{3})", (m_Netz == Netz.Kupfer ? "CU" : "LWL"), "'" + v.m_IdGuid + "'", "'" + v.m_IdAnschlussVon + "'", "'" + v.m_IdAnschlussNach + "'");
              m_SQLs.Add(sSQL2);
            }
            if (m_Netz == Netz.Kupfer)
            {
              // Bridges are written with IST_BRUECKE '1' only on Kupfer and only when
              // m_fgBrueckenAnlegen is set. Otherwise they are computed and logged but not
              // written.
              if (m_fgBrueckenAnlegen)
              {
                foreach (IMSVerknuepfung v in m_IMSBruecken)
                {
                  string sSQL2 = string.Format("INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB (ID_GUID,ID_RANGIER_STECKPLATZ_VON,ID_RANGIER_STECKPLATZ_NACH,IST_BRUECKE) VALUES({0},{1},{2},'1')", "'" + v.m_IdGuid + "'", "'" + v.m_IdAnschlussVon + "'", "'" + v.m_IdAnschlussNach + "'");
                  m_SQLs.Add(sSQL2);
                }
              }
            }

            if (m_fgZeigeZusatzInfos && m_Log != null)
            {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  SQLs ausfuehren");
            }
            // A failing batch ends the whole migration at once with false. Batches of earlier
            // nodes were already handed to SQLsAusfuehren, later nodes are not processed, and
            // Nachbearbeitung does not run.
            if (!SQLsAusfuehren(m_SQLs))
            {
              return false;
            }
          }
        }
      }
      // Runs after all nodes. Its failure is reported but not fatal: the split log and the final
      // UPDATE still run, and the method can still return true.
      if (!Nachbearbeitung())
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Ausfuehren der Nachbearbeitung!");
        }
        m_tbInfo.AppendText(string.Format("Fehler beim Ausfuehren der Nachbearbeitung!\r\n"));
      }
      if (m_fgZeigeZusatzInfos && m_Log != null)
      {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Splitter"));
      }
      // Split links of all nodes are only logged here, each separated by a divider line, and only
      // when m_fgZeigeZusatzInfos is set.
      foreach (IMSVerknuepfung v in m_IMSSplitVerknuepfungen)
      {
        if (m_fgZeigeZusatzInfos && m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  -------------------------------------------------------------------------------------------------------------------------------------------------"));
        }
        if (m_fgZeigeZusatzInfos && m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Von  EVS: {2}, Anschluss: {3}", v.m_KnotenNr, v.m_KnotenBezeichnung, v.m_EVSVon, v.m_AnschlussBezeichnungVon));
        }
        if (m_fgZeigeZusatzInfos && m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  [Knoten: {0} ({1})] Nach EVS: {2}, Anschluss: {3}", v.m_KnotenNr, v.m_KnotenBezeichnung, v.m_EVSNach, v.m_AnschlussBezeichnungNach));
        }
      }
      // Replaces every '|' in the service names of the current network's service table with '/'. A
      // failure returns false, after all node batches were already handed to SQLsAusfuehren.
      if (!SQLAusfuehren(string.Format("UPDATE T_{0}_DIENSTE SET \"NAME\" = REPLACE(\"NAME\", '|', '/')", (m_Netz == Netz.Kupfer ? "CU" : "LWL"))))
        return false;
      m_tbInfo.AppendText(string.Format("Migriere Knotenstruktur...beendet!"));
      return true;
    }
  }
}
