/*
 * Builds and refreshes the tree of sub-tables shown in BaumStruktur. BaumStrukturAufbauen either
 * rebuilds the whole tree from a root node for the current record or refills the children of one
 * node. It first reads the table's child tables from T_Sachdaten_Tabellen and
 * T_Untertabellen_Referenzen. Under a record node it adds one count node per child table; under a
 * count node it adds one node per matching record. It then preselects the node of the current
 * record through BaumStrukturVorwahl and rebuilds the context menu, whose handlers expand or
 * collapse group nodes. m_BaumStrukturWirdGefuellt stays raised while the tree is filled and while
 * the preselection runs.
 */
#region USING
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraSplashScreen;
using log4net;

using SYVELIO;

using DevExpress.XtraGrid.Columns;
using Oracle.ManagedDataAccess.Client;
using cvBRIDETEC;
#endregion

namespace syneVo
{
    public partial class FormHaupt : System.Windows.Forms.Form
    {
        #region BaumStrukturAufbauen()
        /// <summary>
        /// Baut die Baumstruktur der Untertabellen auf.
        /// Ist KnoEin null, so wird der Baum neu aufgebaut, ansonsten nur der Unterzweig
        /// </summary>
        private bool BaumStrukturAufbauen(TreeNode KnoEin, string TabIdEin, string SchluesselWertEin)
        {
            // The wait cursor is created before any work and disposed in the outer finally, so an
            // early return or an exception still restores the mouse pointer.
            if (_logger.IsDebugEnabled) _logger.Debug("Baue Baumstruktur der Untertabellen auf");
            m_BaumStrukturWirdGefuellt = true;
            SYVELIO.WarteMausZeiger oMausZeiger = new SYVELIO.WarteMausZeiger(this);

            string sSQL, sText;
            string sTabKnotId = "";
            string SchluesselWert;
            string TabId;

            int iFallzahl = 0;

            BaumStrukturKnotenInfo BaumKnotenInfo;
            try
            {
                TabellenInfo oTabInfo = new TabellenInfo();
                if (_logger.IsDebugEnabled) _logger.DebugFormat("Ermittle Tabelleninfo für Tabelle {0}", TabIdEin);
                // A failed read of the table definition ends the build with false; the outer
                // finally still clears the filling flag.
                if (!TabellenInfoLesen(TabIdEin, ref oTabInfo))
                    return false;

                // In write mode, a table listed in m_MapTabSchreiben sets this flag. Its child
                // tables with zero records still get a node when they have their own SQL (see
                // hasSub below).
                bool fgPruefeAufRueckkehrZumHauptPfad = false;
                if (m_ModusAktuell == Modus.Schreiben)
                    if (m_MapTabSchreiben.ContainsKey(TabIdEin))
                        fgPruefeAufRueckkehrZumHauptPfad = true;

                // A null node means a full rebuild: the tree is cleared and a single root node of
                // kind Objekt at stage 1 is created for the current record, which then acts as
                // KnoEin.
                if (KnoEin == null)
                {
                    if (BaumStruktur.Nodes != null)
                        BaumStruktur.Nodes.Clear();
                    // The root text combines the table's singular name with the current record's
                    // long label from m_TabellenInfo.
                    sText = oTabInfo.Bezeichner + ": " + m_TabellenInfo.BezeichnerLangWert;

                    TreeNode oKnoTab = new TreeNode(sText);
                    BaumKnotenInfo = new BaumStrukturKnotenInfo();
                    BaumKnotenInfo.TabId = TabIdEin;
                    BaumKnotenInfo.SchluesselWert = SchluesselWertEin;
                    BaumKnotenInfo.Stufe = 1;
                    BaumKnotenInfo.Art = BaumStrukturKnotenInfo.eArt.Objekt;
                    BaumKnotenInfo.ObjektKennung = string.Format("{0}: {1}", oTabInfo.Bezeichner, m_TabellenInfo.BezeichnerWert);
                    BaumKnotenInfo.ObjektKennungLang = BaumKnotenInfo.ObjektKennung;
                    // ObjektKennungLang falls back to the short "Bezeichner: BezeichnerWert" form
                    // when the record has no long label.
                    if (!string.IsNullOrEmpty(m_TabellenInfo.BezeichnerLangWert))
                        BaumKnotenInfo.ObjektKennungLang = string.Format("{0}: {1}", oTabInfo.Bezeichner, m_TabellenInfo.BezeichnerLangWert);
                    oKnoTab.Tag = BaumKnotenInfo;
                    oKnoTab.ImageIndex = 1;
                    BaumStruktur.Nodes.Add(oKnoTab);
                    KnoEin = oKnoTab;
                }
                else
                {
                    // When only a branch is refilled, its old children, including any
                    // "Pseudoknoten" placeholder, are removed before new ones are added.
                    if (KnoEin.Nodes != null)
                        KnoEin.Nodes.Clear();
                    BaumKnotenInfo = KnoEin.Tag as BaumStrukturKnotenInfo;
                }

                BaumKnotenInfo = KnoEin.Tag as BaumStrukturKnotenInfo;

                //iStufe beginnt mit 1
                int iStufe = BaumKnotenInfo.Stufe + 1;


                // Lies alle Tabellen
                // ==================
                string sTabIdSql = (TabIdEin ?? string.Empty).Replace("'", "''");
                // The query unions child tables linked directly by MutterId with those linked
                // through T_Untertabellen_Referenzen. With m_fgDBMSAlternativ it reads
                // sql_neu_alternativ and keeps only rows with sql_alternativ set. The rows are
                // ordered by sort index, then by plural name.
                sSQL = "\r\nSELECT \r\n"
                       + "  UTab_SortierIndex, \r\n"
                       + "  Bezeichner_Mz, \r\n"
                       + "  Id as UTabId, \r\n"
                       + "  sql_neu" + (this.m_fgDBMSAlternativ ? "_alternativ" : string.Empty) + ", \r\n"
                       + "  sqlvorladendertabelle\r\n"
                       + "FROM\r\n  T_Sachdaten_Tabellen t \r\n"
                       + "WHERE \r\n"
                       + "  MutterId = '" + sTabIdSql + "' \r\n"
                       + "  " + (m_fgDBMSAlternativ ? "AND sql_alternativ IS NOT NULL" : string.Empty) + "\r\n"
                       + "\r\nUNION ALL\r\n"
                       + "\r\nSELECT \r\n"
                       + "  ur.UTab_SortierIndex, \r\n"
                       + "  t.Bezeichner_Mz, \r\n"
                       + "  t.Id as UTabId, \r\n"
                       + "  t.sql_neu" + (m_fgDBMSAlternativ ? "_alternativ" : string.Empty) + ", \r\n"
                       + "  t.sqlvorladendertabelle\r\n"
                       + "FROM\r\n"
                       + "  T_Sachdaten_Tabellen t,\r\n"
                       + "  T_Untertabellen_Referenzen ur\r\n"
                       + "WHERE \r\n"
                       + "      ur.id_MutterTabelle = '" + sTabIdSql + "'  \r\n"
                       + "  AND ur.id_Untertabelle = t.id\r\n"
                       + "  " + (m_fgDBMSAlternativ ? "AND sql_alternativ IS NOT NULL" : string.Empty) + "\r\n"
                       + "ORDER BY \r\n  1, 2 ";

                if (!m_DBPara.SQLAbfrage(sSQL)) return false;

                // Maps each child table id to whether it has a data query or a preload query. The
                // same id returned by both halves of the union would make Dictionary.Add throw.
                Dictionary<string, bool> Tabellen = new Dictionary<string, bool>();
                while (m_DBPara.Reader.Read())
                {
                    TabId = m_DBPara.Reader["UTabId"].ToString().Trim();
                    // The column read here matches the one selected above: sql_neu, or
                    // sql_neu_alternativ for the alternative DBMS.
                    bool hasSub = !string.IsNullOrEmpty(m_DBPara.Reader["sql_neu" + (m_fgDBMSAlternativ ? "_alternativ" : string.Empty)].ToString().Trim()) || !string.IsNullOrEmpty(m_DBPara.Reader["sqlvorladendertabelle"].ToString().Trim());
                    Tabellen.Add(TabId, hasSub);
                }

                try
                {
                    // The wait form appears only when there are child tables to load. The inner
                    // finally closes it again.
                    if (Tabellen.Count > 0)
                    {
                        if (!SplashScreenManager.IsSplashFormVisible) SplashScreenManager.ShowWaitForm();
                        SplashScreenManager.SetWaitFormCaption(m_Dol.Ueb("UDV", "Lade Untertabellen"));
                        SplashScreenManager.SetWaitFormDescription(string.Empty);
                    }

                    // Record nodes (Objekt) get one count node per child table; any other node is
                    // a count node and gets one node per record.
                    if (BaumKnotenInfo.Art == BaumStrukturKnotenInfo.eArt.Objekt)
                    {

                        // Abfrage wie viele Datensätze in der Untertabelle vorhanden sind
                        //================================================================
                        sTabKnotId = "";
                        // The current data source is remembered so it can be restored after child
                        // tables from other sources have been counted.
                        string sLast_UTab_DatenQuelle = m_DatenQuellenName;
                        foreach (KeyValuePair<string, bool> UTab in Tabellen)
                        {
                            string sUTabId = UTab.Key;
                            TabellenInfo oUTabInfo = new TabellenInfo();
                            // Each child table's definition is read separately; a failed read
                            // aborts the whole build with false.
                            if (!TabellenInfoLesen(sUTabId, ref oUTabInfo))
                                return false;

                            bool fgPruefeAufSubstrukturen = false;
                            // The child table's own SQL is wrapped in a count(*) query under the
                            // alias m_SubSQLAlias. Its ^MutterIdKlausel placeholder is filled in
                            // below.
                            sSQL = string.Format("\r\nSELECT count(*) AS anzahl \r\n"
                                                       + "FROM ( {0} ){1} ", oUTabInfo.SQL, m_SubSQLAlias);
                            sText = oUTabInfo.SQL_MutterIdKlausel;
                            // With a parent key, ErsetzeMutterId inserts it according to the
                            // MutterId field type, and a missing field definition or type throws.
                            // Without a key, ^MutterId, with or without quotes, becomes NULL, so
                            // "Id = '^MutterId'" turns into "Id = NULL".
                            if (!string.IsNullOrEmpty(SchluesselWertEin))
                            {
                                if (oUTabInfo.MutterIdFeld == null)
                                    throw new Exception(m_Dol.Ueb("UDV", "Definition des MutterId-Felds von Tabelle \"" + oUTabInfo.Id + "\" nicht gesetzt."));
                                if (string.IsNullOrEmpty(oUTabInfo.MutterIdFeld_Typ))
                                    throw new Exception(m_Dol.Ueb("UDV", "Feldtyp des MutterId-Felds von Tabelle \"" + oUTabInfo.Id + "\" nicht gesetzt. Stimmt die Defintion des Felds?"));
                                sText = ErsetzeMutterId(sText, SchluesselWertEin, oUTabInfo.MutterIdFeld_Typ);
                            }
                            else
                            {
                                sText = Regex.Replace(sText, @"'?\^MutterId'?", "NULL");
                            }
                            sSQL = sSQL.Replace("^MutterIdKlausel", sText);
                            SQLExterneMDB(ref sSQL);
                            Regex rgxRemove = new Regex("(?<Klausel>/\\*\\s+OrderByKlausel\\s+\\*/)(.|\\n)+(\\k<Klausel>)", RegexOptions.Multiline);
                            sSQL = rgxRemove.Replace(sSQL, String.Empty);

                            
                            //Fremddaten (Fremddaten)
                            if (!Regex.IsMatch(m_DatenQuellenName, oUTabInfo.DatenQuelle + @"(_SYVELIO)?"))
                                DatenQuelleVerbinden(oUTabInfo.DatenQuelle);
                            sSQL = PlatzhalterErsetzen(sSQL);
                            if (!m_DB.SQLAbfrage(sSQL)) return false;

                            iFallzahl = 0;
                            // The count stays 0 when the query returns no row. The reader is
                            // closed only after a row was read.
                            if (m_DB.Reader.Read())
                            {
                                iFallzahl = Convert.ToInt32(m_DB.Reader["Anzahl"]);
                                m_DB.Reader.Close();
                            }
                            if (iFallzahl >= 1)
                                fgPruefeAufSubstrukturen = true;

                            // Setze die Tabid-Stringliste für alle Datensätze der Untertabelle
                            // Die Tabid-Stringliste wird in alle Elemente einer Misch-Datensatzart geschrieben, wenn nicht alle die selbe Mutter haben
                            if (Regex.IsMatch(oUTabInfo.MutterIdFeld_Typ, @"String|Object|Uri", RegexOptions.IgnoreCase))
                                sTabKnotId = Allgemein.SQLStringListe(sTabKnotId);
                            else if (Regex.IsMatch(oUTabInfo.MutterIdFeld_Typ, @"Guid", RegexOptions.IgnoreCase))
                                sTabKnotId = Allgemein.SQLGuidListe(sTabKnotId);

                            // Erzeuge Baum, auch wenn kein Untereintrag gefunden wurde, wenn die Untertabelle problemlos geschrieben werden kann
                            if (fgPruefeAufSubstrukturen || (fgPruefeAufRueckkehrZumHauptPfad && UTab.Value))
                            {

                                // Tabelle ohne Datensätze (aber evtl. Untertabellen), bzw. gilt weitere Untertabelle
                                if (iFallzahl == 1)
                                    sText = string.Format("< {0} {1} >", iFallzahl, oUTabInfo.Bezeichner);
                                else
                                    sText = string.Format("< {0} {1} >", iFallzahl, oUTabInfo.BezeichnerMz);

                                TreeNode oKnoTab = new TreeNode(sText);
                                BaumKnotenInfo = new BaumStrukturKnotenInfo();
                                BaumKnotenInfo.TabId = sUTabId;
                                BaumKnotenInfo.SchluesselWert = sTabKnotId;
                                BaumKnotenInfo.Stufe = iStufe;
                                oKnoTab.Tag = BaumKnotenInfo;
                                // The stage is wrapped into 1..6 to choose an icon pair: stage 7
                                // gives 7 % 6.0 + 0.1 = 1.1, rounded to 1, so ImageIndex 1. Stage
                                // 6 stays 6, giving ImageIndex 11. Values already in 1..6 stay
                                // unchanged for later nodes.
                                if ((iStufe % 6) == 0)
                                    iStufe = 6;
                                else
                                    iStufe = Convert.ToInt32(iStufe % 6.0 + 0.1);
                                oKnoTab.ImageIndex = ((iStufe - 1) * 2) + 1;
                                // Empty tables shown only for writing get icon 16. Tables with
                                // records and their own sub-tables get a "Pseudoknoten" child, so
                                // the node shows as expandable before its real children exist.
                                if (!fgPruefeAufSubstrukturen)
                                    oKnoTab.ImageIndex = 16;
                                else if (oUTabInfo.nUTab != 0)
                                {
                                    TreeNode oKnoPseudo = new TreeNode("Pseudoknoten");
                                    oKnoTab.Nodes.Add(oKnoPseudo);
                                }
                                KnoEin.Nodes.Add(oKnoTab);
                            }
                        }
                        // This closes the reader of the child-table list, which was kept open
                        // while the counts ran on m_DB.
                        m_DBPara.Reader.Close();

                        // Datenquellenzugriff wieder auf den Original-Zustand zurücksetzen
                        DatenQuelleVerbinden(sLast_UTab_DatenQuelle);

                    }
                    else
                    {
                        // Abfrage wie viele Datensätze in der Datentabelle vorhanden sind
                        //================================================================
                        BaumStrukturKnotenInfo oMutKnotenInfo = KnoEin.Parent.Tag as BaumStrukturKnotenInfo;
                        // Unlike the count query, this one selects full rows, keeps any ordering
                        // section and does not switch the data source.
                        sSQL = string.Format("\r\nSELECT * \r\n"
                                                   + "FROM ( {0} ) \r\n"
                                                   + "{1} ", oTabInfo.SQL, m_SubSQLAlias);
                        string sklausel = oTabInfo.SQL_MutterIdKlausel;
                        sklausel = ErsetzeMutterId(sklausel, oMutKnotenInfo.SchluesselWert, oTabInfo.MutterIdFeld_Typ);
                        sSQL = sSQL.Replace("^MutterIdKlausel", sklausel);
                        SQLExterneMDB(ref sSQL);
                        if (!m_DB.SQLAbfrage(sSQL)) return false;
                        iFallzahl = 0;
                        sTabKnotId = "";
                        try
                        {
                            // Stringliste erstellen
                            while (m_DB.Reader.Read())
                            {
                                // Key, short label and long label are read by the column names
                                // from the table definition. A missing column throws and is
                                // reported by the catch below, and NULL values become empty
                                // strings.
                                int index = m_DB.Reader.GetOrdinal(oTabInfo.SchluesselFeld);
                                SchluesselWert = m_DB.Reader.IsDBNull(index) ? string.Empty : m_DB.Reader.GetValue(index).ToString();

                                index = m_DB.Reader.GetOrdinal(oTabInfo.BezeichnerFeld);
                                string Bezeichner = m_DB.Reader.IsDBNull(index) ? string.Empty : m_DB.Reader.GetValue(index).ToString();

                                index = m_DB.Reader.GetOrdinal(oTabInfo.BezeichnerLangFeld);
                                string BezeichnerLang = m_DB.Reader.IsDBNull(index) ? string.Empty : m_DB.Reader.GetValue(index).ToString();

                                // The keys are joined with commas in reading order: records 4, 7
                                // and 9 give "4,7,9".
                                if (sTabKnotId != "") sTabKnotId += ",";
                                sTabKnotId += SchluesselWert;
                                iFallzahl++;

                                // Record nodes are created only when the table has child tables of
                                // its own. Otherwise the records are only counted and their keys
                                // collected.
                                if (Tabellen.Count > 0)
                                {
                                    TreeNode oKnoTab = new TreeNode(string.Format("{0}", BezeichnerLang));
                                    BaumKnotenInfo = new BaumStrukturKnotenInfo();
                                    BaumKnotenInfo.TabId = TabIdEin;
                                    BaumKnotenInfo.SchluesselWert = SchluesselWert;
                                    BaumKnotenInfo.Stufe = iStufe;
                                    BaumKnotenInfo.Art = BaumStrukturKnotenInfo.eArt.Objekt;
                                    BaumKnotenInfo.ObjektKennung = string.Format("{0}: {1}", oTabInfo.Bezeichner, Bezeichner);
                                    BaumKnotenInfo.ObjektKennungLang = BaumKnotenInfo.ObjektKennung;
                                    if (!string.IsNullOrEmpty(BezeichnerLang))
                                        BaumKnotenInfo.ObjektKennungLang = string.Format("{0}: {1}", oTabInfo.Bezeichner, BezeichnerLang);
                                    oKnoTab.Tag = BaumKnotenInfo;

                                    // The same stage-to-icon wrap as for count nodes. Every record
                                    // node gets a placeholder child so its sub-tables can be
                                    // loaded when it is expanded.
                                    if ((iStufe % 6) == 0)
                                        iStufe = 6;
                                    else
                                        iStufe = Convert.ToInt32(iStufe % 6.0 + 0.1);

                                    oKnoTab.ImageIndex = ((iStufe - 1) * 2) + 1;
                                    TreeNode oKnoPseudo = new TreeNode("Pseudoknoten");
                                    oKnoTab.Nodes.Add(oKnoPseudo);
                                    KnoEin.Nodes.Add(oKnoTab);
                                }
                            }
                            m_DB.Reader.Close();
                        }
                        catch (Exception err)
                        {
                            // A read error is shown to the user and ends the build with false; the
                            // finally blocks still close the wait form and clear the flag.
                            SYVELIO.MeldungsFenster.Zeigen(err);
                            return false;
                        }

                        // Tabelle ohne Datensätze (aber evtl. Untertabellen)
                        if (iFallzahl == 1)
                            sText = string.Format("< {0} {1} >", iFallzahl, oTabInfo.Bezeichner);
                        else
                            sText = string.Format("< {0} {1} >", iFallzahl, oTabInfo.BezeichnerMz);

                        // The count node's text is refreshed with the real number of records,
                        // since the count taken when it was created may differ.
                        KnoEin.Text = sText;
                        BaumKnotenInfo = KnoEin.Tag as BaumStrukturKnotenInfo;
                        // The count node now keys all its records at once through the comma list.
                        BaumKnotenInfo.SchluesselWert = sTabKnotId;
                    }
                } finally
                {
                    // The wait form is closed whether loading succeeded, returned early or threw.
                    if (SplashScreenManager.IsSplashFormVisible) SplashScreenManager.CloseWaitForm();
                }
            } finally
            {
                // Cursor and filling flag are reset here, before the preselection and the menu
                // setup below, which run only after a successful build.
                oMausZeiger?.Dispose();
                m_BaumStrukturWirdGefuellt = false;
            }
            // Tabelleneinträge markieren
            if (BaumStruktur.Nodes.Count > 0)
                BaumStruktur.Nodes[0].Expand();
            // The preselection runs with the filling flag raised and searches only the subtree
            // just built, starting at stage 1.
            m_BaumStrukturWirdGefuellt = true;
            BaumStrukturVorwahl(KnoEin, 1);
            m_BaumStrukturWirdGefuellt = false;

            // A new context menu is built on every call, and the previous one is disposed.
            m_BaumContextMenu?.Dispose();
            m_BaumContextMenu = new ContextMenuStrip();
            m_BaumContextMenu.Opening += BaumContextMenu_Opening;

            var tabelleOeffnenTsmi = new ToolStripMenuItem();
            tabelleOeffnenTsmi.Image = syneVo.Properties.Resources.BuchAuf16x16;
            tabelleOeffnenTsmi.Name = "TabelleOeffnen";
            string Bezeichnung = "";
            // A configured menu label from the general parameters replaces the default "Tabelle
            // öffnen" when it is not blank; either text is passed through m_Dol.Ueb.
            GibParAllg("Tabelle öffnen > Kontextmenü Eintrag", ref Bezeichnung, false);
            if (!string.IsNullOrWhiteSpace(Bezeichnung))
            {
                tabelleOeffnenTsmi.Text = m_Dol.Ueb("UDV", Bezeichnung);
            }
            else
            {
                tabelleOeffnenTsmi.Text = m_Dol.Ueb("UDV", "Tabelle öffnen");
            }
            // Both open entries share TabelleOeffnenToolStripMenuItem_Click.
            tabelleOeffnenTsmi.Click += TabelleOeffnenToolStripMenuItem_Click;

            var verknuepfteTabelleOeffnenTsmi = new ToolStripMenuItem()
            {
                Text = m_Dol.Ueb("UDV", "Als verknüpfte Tabelle öffnen"),
                Name = "verknuepfteTabelleOeffnenTsmi",
                Image = syneVo.Properties.Resources.Verknuepft
            };
            verknuepfteTabelleOeffnenTsmi.Click += TabelleOeffnenToolStripMenuItem_Click;

            var zuFavoritenHinzufuegenTsmi = new ToolStripMenuItem() { Text = m_Dol.Ueb("UDV", "Zu Favoriten hinzufügen") };
            zuFavoritenHinzufuegenTsmi.Name = "zuFavoritenHinzufuegenTsmi";
            zuFavoritenHinzufuegenTsmi.Image = syneVo.Properties.Resources.Favoriten_hinzufuegen;
            zuFavoritenHinzufuegenTsmi.Click += ZuFavoritenHinzufuegenToolStripMenuItem_Click;

            var ordnerErweiternTsmi = new ToolStripMenuItem() { Text = m_Dol.Ueb("UDV", "Alle Knoten erweitern") };
            ordnerErweiternTsmi.Name = "ordnerErweiternTsmi";
            ordnerErweiternTsmi.Click += ordnerErweiternToolStripMenuItem_Click;

            var ordnerEinklappenTsmi = new ToolStripMenuItem() { Text = m_Dol.Ueb("UDV", "Alle Knoten einklappen") };
            ordnerEinklappenTsmi.Name = "ordnerEinklappenTsmi";
            ordnerEinklappenTsmi.Click += ordnerEinklappenToolStripMenuItem_Click;

            // The item names set above are the keys BaumContextMenu_Opening uses to show, hide,
            // enable or disable the entries.
            m_BaumContextMenu.Items.AddRange(new ToolStripMenuItem[] { tabelleOeffnenTsmi, verknuepfteTabelleOeffnenTsmi, zuFavoritenHinzufuegenTsmi, ordnerErweiternTsmi, ordnerEinklappenTsmi });

            // The menu is attached to BaumTabellen, and its entries act on m_GewaehlteTabelle.
            BaumTabellen.ContextMenuStrip = m_BaumContextMenu;
            // Removing the handler before adding it keeps exactly one MouseDown subscription,
            // however often the tree is rebuilt.
            BaumTabellen.MouseDown -= BaumTabellen_MouseDown;
            BaumTabellen.MouseDown += BaumTabellen_MouseDown;

            return true;
        }



        /// <summary>
        /// Decides per opening which entries the selected BaumTabellen node offers, based on its
        /// BaumKnotenInfo tag.
        /// </summary>
        private void BaumContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Without a selected node the menu is not shown at all.
            if (m_GewaehlteTabelle == null)
            {
                e.Cancel = true;
                return;
            }

            var gewaehlterEintrag = m_GewaehlteTabelle.Tag as BaumKnotenInfo;

            // Group nodes without a table allow only expand and collapse. Table entries allow only
            // open, open as linked table (a detail of the current table) and add to favourites.
            if ((gewaehlterEintrag == null) || (gewaehlterEintrag.Tabelle == string.Empty))
            {
                m_BaumContextMenu.Items["TabelleOeffnen"].Visible = false;
                m_BaumContextMenu.Items["verknuepfteTabelleOeffnenTsmi"].Visible = false;
                m_BaumContextMenu.Items["zuFavoritenHinzufuegenTsmi"].Visible = false;
                m_BaumContextMenu.Items["ordnerErweiternTsmi"].Enabled = true;
                m_BaumContextMenu.Items["ordnerEinklappenTsmi"].Enabled = true;
            }
            else
            {
                m_BaumContextMenu.Items["TabelleOeffnen"].Visible = true;
                // The linked-table entry also needs a loaded current table, and the selected table
                // must be allowed as its detail table.
                m_BaumContextMenu.Items["verknuepfteTabelleOeffnenTsmi"].Visible = m_TabellenInfo != null && IstAlsDetailTabelleAuswaehlbar(gewaehlterEintrag.Tabelle);
                m_BaumContextMenu.Items["zuFavoritenHinzufuegenTsmi"].Visible = true;
                m_BaumContextMenu.Items["ordnerErweiternTsmi"].Enabled = false;
                m_BaumContextMenu.Items["ordnerEinklappenTsmi"].Enabled = false;
            }

        }

        /// <summary>
        /// Expands the selected group node and all its descendants. Nodes that carry a table are
        /// left alone even if the entry is clicked.
        /// </summary>
        private void ordnerErweiternToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (m_GewaehlteTabelle == null) return;

            var gewaehlterEintrag = m_GewaehlteTabelle.Tag as BaumKnotenInfo;

            if (gewaehlterEintrag != null && !string.IsNullOrEmpty(gewaehlterEintrag.Tabelle)) return;

            // BeginUpdate and EndUpdate stop the control from redrawing while many nodes change at
            // once.
            BaumStruktur.BeginUpdate();
            m_GewaehlteTabelle.ExpandAll();
            BaumStruktur.EndUpdate();

        }

        /// <summary>
        /// Collapses the selected group node; Collapse(false) also collapses all its child nodes.
        /// Table nodes are ignored, as with expanding.
        /// </summary>
        private void ordnerEinklappenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_GewaehlteTabelle == null) return;
            var gewaehlterEintrag = m_GewaehlteTabelle.Tag as BaumKnotenInfo;
            if (gewaehlterEintrag != null && !string.IsNullOrEmpty(gewaehlterEintrag.Tabelle)) return;

            BaumStruktur.BeginUpdate();
            m_GewaehlteTabelle.Collapse(false);
            BaumStruktur.EndUpdate();

        }

        #endregion BaumStrukturAufbauen()

        #region Baumstruktur Aktualiseren
        /// <summary>
        /// Refills the tree below the existing root node, using the root's table id and key, and
        /// clears the search box's data source.
        /// </summary>
        public bool BaumStrukturAktualisieren()
        {
            // An empty tree has nothing to refresh and counts as success.
            if (BaumStruktur.Nodes == null || BaumStruktur.Nodes.Count == 0)
                return true;
            TreeNode oKnoten = (TreeNode)BaumStruktur.Nodes[0];
            BaumStrukturKnotenInfo BaumKnotenInfo = oKnoten.Tag as BaumStrukturKnotenInfo;
            try
            {
                // Only exceptions lead to false and a message; a false result from
                // BaumStrukturAufbauen still returns true here.
                BaumStrukturAufbauen(oKnoten, BaumKnotenInfo.TabId, BaumKnotenInfo.SchluesselWert);
                sleSucheInTabellenbaum.Properties.DataSource = null;
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
                return false;
            }
            return true;
        }

        #endregion

        #region BaumStrukturVorwahl()
        /// <summary>
        /// Depth-first search for the node of the current record: matching table id, kind Objekt
        /// and the current key. The search stops at the first match.
        /// </summary>
        private void BaumStrukturVorwahl(TreeNode KnoEin, int Stufe)
        {
            if (_logger.IsDebugEnabled) _logger.DebugFormat("Markiere aktuellen Wert des Datagrids in der Untertabelle (Stufe {0})", Stufe);
            // Each new search starts at stage 1 with the found flag cleared; deeper calls return
            // at once once a match exists.
            if (Stufe == 1) m_BaumStrukturVorwahlGefunden = false;
            if (m_BaumStrukturVorwahlGefunden) return;
            // A null node means the search starts at the tree's root.
            if (KnoEin == null && BaumStruktur.Nodes.Count > 0)
                KnoEin = BaumStruktur.Nodes[0];
            // Placeholder nodes carry no tag, so they are skipped before the tag is read below.
            if (KnoEin == null || KnoEin.Text == "Pseudoknoten") return;

            var oKnoTab = KnoEin.Tag as BaumStrukturKnotenInfo;
            if (oKnoTab.TabId == this.m_TabellenInfo.Id)
            {
                // Markiere Baumstruktur
                if (!m_BaumStrukturVorwahlGefunden)
                {
                    if (oKnoTab.Art == BaumStrukturKnotenInfo.eArt.Objekt && oKnoTab.SchluesselWert == this.m_TabellenInfo.SchluesselWert) // Aktueller Datensatz in der aktuellen Tabelle
                    {
                        // The AfterSelect handler is detached while the node is selected in code,
                        // so this selection does not run BaumStruktur_AfterSelect.
                        BaumStruktur.AfterSelect -= new TreeViewEventHandler(this.BaumStruktur_AfterSelect);
                        BaumStruktur.SelectedNode = KnoEin;
                        BaumStruktur.AfterSelect += new TreeViewEventHandler(this.BaumStruktur_AfterSelect);
                        m_BaumStrukturVorwahlGefunden = true;
                    }
                }
                if (m_BaumStrukturVorwahlGefunden) return;
            }

            // Child nodes are searched at the next stage; a count node's own key is a comma list
            // and cannot match a single record key.
            foreach (TreeNode oKnotenUnter in KnoEin.Nodes)
            {
                BaumStrukturVorwahl(oKnotenUnter, Stufe + 1);
            }
            // After the search, the top-level call expands the selected node's parent if it is
            // collapsed. AfterExpand is detached meanwhile, so BaumStruktur_AfterExpand does not
            // run for this expansion.
            if (Stufe == 1 && BaumStruktur.SelectedNode != null)
            {
                TreeNode oKnotenParent = BaumStruktur.SelectedNode.Parent;
                if (oKnotenParent != null && !oKnotenParent.IsExpanded)
                {
                    BaumStruktur.AfterExpand -= new TreeViewEventHandler(this.BaumStruktur_AfterExpand);
                    oKnotenParent.Expand();
                    BaumStruktur.AfterExpand += new TreeViewEventHandler(this.BaumStruktur_AfterExpand);
                }
            }

        }

        #endregion BaumStrukturVorwahl()

    }
}
