/*
 * Loads, shows, activates and deletes the current Windows user's saved column arrangements for the
 * table shown in the main grid, and adds grid helpers for column widths, header orientation, a
 * cell viewer, tag marking, refreshing materialised views and enabling context-menu entries.
 * HoleSpaltenanordnungen reads the table fields and the stored arrangements into m_Tabellenfelder
 * and m_Spaltenanordnungen. SpaltenanordnungenMenuLaden then builds one menu item per arrangement,
 * and clicking an item goes through AktuelleSpaltenanordnungSetzen to SpaltenanordnungAnwenden.
 * The active arrangement is held in m_AktuelleSpaltenanordnung, and its menu item is recognised
 * only by text ending in m_SpaltenanordnungAktivIndikator, so the field and the item texts must be
 * changed together. Deleting an arrangement writes to the database, reloads the list and rebuilds
 * the menu in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using syneVo.Properties;
using DevExpress.Export;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using syneVo;
using SYVELIO;
using LanlaNix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using cvBRIDETEC;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace syneVo
{
    public partial class FormHaupt: Form
    {
        /// <summary>
        /// Removes a saved arrangement for the current user and table, then reloads all
        /// arrangements and rebuilds the menu so the deleted entry disappears. Returns false as
        /// soon as a database step fails, and in that case neither the list nor the menu is
        /// refreshed.
        /// </summary>
        public bool SpaltenanordnungLoeschen(Spaltenanordnung Anordnung)
        {
            // Reference comparison. Clearing the field first means the rebuilt menu marks no item
            // as active and does not try to rebind the deleted arrangement by name.
            if (m_AktuelleSpaltenanordnung == Anordnung)
            {
                m_AktuelleSpaltenanordnung = null;
            }

            // The start-configuration row is keyed only by user and table, so the whole row is
            // deleted. It runs in its own transaction, which is committed before the arrangement
            // rows are removed, and a failure of the second statement does not bring it back.
            if (Anordnung.m_fgIstStartAnordnung)
            {
                // Anordnung ist Startanordnung. Als Startanordnung löschen
                string SQL = string.Format(@"DELETE FROM T_Vwg_DataGrid_Tabellenkonfiguration WHERE AnmeldeName = '{0}' AND TabellenId = '{1}'", SqlText(Environment.UserName), SqlText(m_TabellenInfo.Id));

                if (!SpaltenanordnungenSQLAusfuehren(SQL))
                {
                    return false;
                }
            }

            // Anordnung löschen
            string SQL1 = string.Format(@"DELETE FROM T_Vwg_DataGrid_Spaltenanordnungen WHERE Anmeldename = '{0}' AND TabellenId = '{1}' AND Spaltenanordnung = '{2}'", SqlText(Environment.UserName), SqlText(m_TabellenInfo.Id), SqlText(Anordnung.m_Name));

            // All field rows of one arrangement share its name in column Spaltenanordnung, so this
            // single DELETE removes the whole arrangement.
            if (!SpaltenanordnungenSQLAusfuehren(SQL1))
            {
                return false;
            }

            // The reload replaces m_Spaltenanordnungen with new objects. The menu must be rebuilt
            // afterwards because each item's click handler captured an arrangement object from the
            // old list.
            HoleSpaltenanordnungen();
            SpaltenanordnungenMenuLaden();
            return true;
        }

        /// <summary>
        /// Handles a click on an arrangement item and keeps m_AktuelleSpaltenanordnung and the item
        /// texts in step. A null item clears the selection. With nothing active, the clicked
        /// arrangement is activated. Another active arrangement is unmarked and replaced. Clicking
        /// the active one again unmarks it and leaves nothing active. Any exception, including one
        /// from SpaltenanordnungAnwenden, yields false.
        /// </summary>
        public bool AktuelleSpaltenanordnungSetzen(ToolStripMenuItem item, Spaltenanordnung Anordnung)
        {
            try
            {
                if (item == null)
                {
                    m_AktuelleSpaltenanordnung = null;

                    // Without an item there is no single name to look for, so every menu item is
                    // compared with every arrangement name plus the indicator, giving n·m
                    // comparisons for n arrangements and m items.
                    foreach (Spaltenanordnung spalte in m_Spaltenanordnungen)
                    {
                        foreach (ToolStripItem ti in spaltenanordnungenToolStripMenuItem.DropDownItems)
                        {
                            // Only plain ToolStripMenuItem entries count. The exact type test
                            // excludes separators and subclasses, and the two name tests skip the
                            // fixed entries that SpaltenanordnungenMenuLaden re-adds at the top.
                            if ((ti.Name != @"verwaltenToolStripMenuItem") && (ti.Name != @"toolStripSeparatorSpalten"
                                                                               && ti.GetType() ==
                                                                               typeof(ToolStripMenuItem)))
                            {
                                if (ti.Text == spalte.m_Name + m_SpaltenanordnungAktivIndikator) ti.Text = spalte.m_Name;
                            }
                        }
                    }
                }
                else
                {
                    if (m_AktuelleSpaltenanordnung == null)
                    {
                        m_AktuelleSpaltenanordnung = Anordnung;
                        // The indicator is appended to the name, for example "Kurz" becomes "Kurz"
                        // plus the indicator. The unmarking loops rely on exactly this
                        // concatenation to find the active item again.
                        item.Text = Anordnung.m_Name + m_SpaltenanordnungAktivIndikator;
                        SpaltenanordnungAnwenden(Anordnung);
                    }
                    else
                    {
                        if (m_AktuelleSpaltenanordnung != Anordnung)
                        {
                            // Unmarks the previously active item, found by its name plus
                            // indicator, before the clicked one is marked and applied.
                            foreach (ToolStripItem ti in spaltenanordnungenToolStripMenuItem.DropDownItems)
                            {
                                if ((ti.Name != @"verwaltenToolStripMenuItem") && (ti.Name != @"toolStripSeparatorSpalten"
                                                                                   && ti.GetType() ==
                                                                                   typeof(ToolStripMenuItem)))
                                {
                                    if (ti.Text == m_AktuelleSpaltenanordnung.m_Name + m_SpaltenanordnungAktivIndikator)
                                        ti.Text = m_AktuelleSpaltenanordnung.m_Name;
                                }
                            }

                            m_AktuelleSpaltenanordnung = Anordnung;
                            item.Text = Anordnung.m_Name + m_SpaltenanordnungAktivIndikator;
                            SpaltenanordnungAnwenden(Anordnung);
                        }
                        else
                        {
                            // Toggle case: the active arrangement was clicked again. Only the
                            // marker and the field are reset. SpaltenanordnungAnwenden is not
                            // called, so the grid keeps its current layout.
                            if (m_AktuelleSpaltenanordnung == Anordnung)
                            {
                                foreach (ToolStripItem ti in spaltenanordnungenToolStripMenuItem.DropDownItems)
                                {
                                    if ((ti.Name != @"verwaltenToolStripMenuItem") && (ti.Name != @"toolStripSeparatorSpalten"
                                                                                       && ti.GetType() ==
                                                                                       typeof(ToolStripMenuItem)))
                                    {
                                        if (ti.Text == m_AktuelleSpaltenanordnung.m_Name + m_SpaltenanordnungAktivIndikator)
                                            ti.Text = m_AktuelleSpaltenanordnung.m_Name;
                                    }
                                }

                                m_AktuelleSpaltenanordnung = null;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Activates an arrangement without a clicked item by searching the menu for an item whose
        /// text equals its name. The placeholder item created below has an empty text and stands
        /// for "not found". If no item matches, nothing is applied and the current selection is
        /// cleared.
        /// </summary>
        public bool AktuelleSpaltenanordnungSetzen(Spaltenanordnung Anordnung)
        {
            try
            {
                ToolStripMenuItem item = new ToolStripMenuItem();

                foreach (ToolStripItem ti in spaltenanordnungenToolStripMenuItem.DropDownItems)
                {
                    if ((ti.Name != @"verwaltenToolStripMenuItem") && (ti.Name != @"toolStripSeparatorSpalten"
                                                                       && ti.GetType() == typeof(ToolStripMenuItem)))
                    {
                        // The old indicator is removed inside the same iteration and before the
                        // name test, so reselecting the already active arrangement still finds its
                        // item: "Kurz" plus the indicator is first reset to "Kurz", which then
                        // matches.
                        if (m_AktuelleSpaltenanordnung != null)
                        {
                            if (ti.Text == m_AktuelleSpaltenanordnung.m_Name + m_SpaltenanordnungAktivIndikator)
                                ti.Text = m_AktuelleSpaltenanordnung.m_Name;
                        }

                        // No break here, so if several items carry the same text the last one
                        // wins.
                        if (ti.Text == Anordnung.m_Name) item = (ToolStripMenuItem)ti;
                    }
                }

                // Only a found item has non-blank text. An arrangement whose m_Name is blank is
                // therefore treated as not found.
                if (!string.IsNullOrWhiteSpace(item.Text))
                {
                    m_AktuelleSpaltenanordnung = Anordnung;
                    item.Text = Anordnung.m_Name + m_SpaltenanordnungAktivIndikator;
                    SpaltenanordnungAnwenden(Anordnung);
                }
                else
                {
                    m_AktuelleSpaltenanordnung = null;
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        // Holen die vorhandenen Spaltenanordnungen von der DB. Legt alle
        // vorhandenen Spaltenanordnungen in m_Spaltenanordnungen ab
        public bool HoleSpaltenanordnungen()
        {
            // Stays empty when the query fails or returns no row.
            string StartAnordnung = "";

            // Erstmal holen, welche Spaltenanordnung als Start geöffnet werden soll.
            string SQL0 = string.Format(@"
    SELECT DISTINCT
      Startanordnung
    FROM
      T_Vwg_DataGrid_Tabellenkonfiguration
    WHERE
      Anmeldename = '{0}'
      AND TabellenId = '{1}'", SqlText(Environment.UserName), SqlText(m_TabellenInfo.Id));

            // Only the first row is read. DISTINCT collapses repeats of the same value, and any
            // further differing values are ignored.
            if (m_DBParaKunde.SQLAbfrage(SQL0) && m_DBParaKunde.Reader.HasRows)
            {
                if (m_DBParaKunde.Reader.Read())
                {
                    StartAnordnung = m_DBParaKunde.Reader["Startanordnung"].ToString().Trim();
                }
            }

            // Closed here because the same m_DBParaKunde runs the arrangement query below.
            if (m_DBParaKunde.Reader != null)
            {
                m_DBParaKunde.Reader.Close();
            }

            // Spaltenanordnungen initialisieren
            m_Spaltenanordnungen = new List<Spaltenanordnung>();
            // Both lists are replaced before the field query, so on a false return the form holds
            // empty lists rather than the previous ones.
            m_Tabellenfelder = new List<Feldkonfig>();

            // Felder der Tabelle vom Server holen, um ein aktuelles Bild der Spalten zu bekommen
            string SQLTabelleFelder = string.Format(@"
    SELECT
      FeldName,
      FeldAlias,
      FeldGruppe,
      FeldIndex
    FROM
      T_Sachdaten_Felder
    WHERE
      TabellenId = '{0}'
    ORDER BY
      FeldGruppe,
      FeldIndex", SqlText(m_TabellenInfo.Id));

            // The table fields come through m_DBPara, a different connection object from
            // m_DBParaKunde, which holds the user arrangements. Without fields there is nothing to
            // build arrangements on, so the method stops with false.
            if (!m_DBPara.SQLAbfrage(SQLTabelleFelder))
                return false;

            if (!m_DBPara.Reader.HasRows)
                return false;

            // Counting starts at 9999 and increments before use, so the first field gets display
            // index 10000 and the second 10001, continuing in FeldGruppe/FeldIndex order.
            int Spaltenindex = 9999;
            while (m_DBPara.Reader.Read())
            {
                string FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                string FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
                string FeldGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
                string FeldIndex = m_DBPara.Reader["FeldIndex"].ToString().Trim();
                int Index = 0;
                if (!string.IsNullOrWhiteSpace(FeldIndex))
                {
                    // An empty FeldIndex gives group index 0. Text that Convert.ToInt16 cannot
                    // parse throws, and this method does not catch it.
                    Index = Convert.ToInt16(FeldIndex);
                }

                Spaltenindex += 1;
                // Values for a field that no saved row overrides: the alias falls back to the
                // field name, the width is 100 and the field is visible.
                Feldkonfig f = new Feldkonfig
                {
                    m_FeldAlias = !string.IsNullOrWhiteSpace(FeldAlias) ? FeldAlias : FeldName,
                    m_FeldGruppe = FeldGruppe,
                    m_GruppenIndex = Index,
                    m_Width = 100,
                    m_Visible = true,
                    m_DisplayIndex = Spaltenindex
                };

                m_Tabellenfelder.Add(f);
            }

            // Alle Spaltenanordnungen aus der Datenbank holen
            string SQL = string.Format(@"
    SELECT
      Spaltenanordnung,
      FeldAlias,
      Width,
      DisplayIndex,
      Visible
    FROM
      T_Vwg_DataGrid_Spaltenanordnungen
    WHERE
      Anmeldename = '{0}'
      AND TabellenId = '{1}'
    ORDER BY
      Spaltenanordnung,
      FeldAlias", SqlText(Environment.UserName), SqlText(m_TabellenInfo.Id));
            // Rows arrive sorted by arrangement name, and the grouping below depends on that.
            // Consecutive rows with the same name are merged into one arrangement, and a new name
            // starts the next one.
            if (m_DBParaKunde.SQLAbfrage(SQL))
            {
                if (m_DBParaKunde.Reader.HasRows)
                {
                    string SpaltenanordnungId = @"";
                    // Each arrangement starts as a copy of m_Tabellenfelder. FeldwerteUebernehmen
                    // overwrites width, visibility and display index in place, so sharing the
                    // objects would change the field list and every other arrangement as well.
                    Spaltenanordnung spaltenanordnung = new Spaltenanordnung();
                    spaltenanordnung.m_Felder = new List<Feldkonfig>();

                    foreach (Feldkonfig f in m_Tabellenfelder)
                    {
                        Feldkonfig newFeld = FeldkonfigKopie(f);
                        spaltenanordnung.m_Felder.Add(newFeld);
                    }

                    // Example: rows (A,Nr), (A,Name), (B,Nr). Row 1 names the prepared object A
                    // and applies Nr. Row 2 merges into A. Row 3 has a new name, so A is added to
                    // the list and B is started from a fresh copy with row 3 applied. B is added
                    // after the loop.
                    while (m_DBParaKunde.Reader.Read())
                    {
                        string spaltenanordnungName = m_DBParaKunde.Reader["Spaltenanordnung"].ToString().Trim();
                        Feldkonfig f = new Feldkonfig();
                        f.m_FeldAlias = m_DBParaKunde.Reader["FeldAlias"].ToString().Trim();
                        // Width and display index go through Convert.ToInt16, so stored values
                        // must lie within −32768..32767.
                        f.m_Width = Convert.ToInt16(m_DBParaKunde.Reader["Width"]);
                        f.m_DisplayIndex = Convert.ToInt16(m_DBParaKunde.Reader["DisplayIndex"]);
                        f.m_Visible = Convert.ToBoolean(m_DBParaKunde.Reader["Visible"]);

                        // Einfügen der Anwenderspezifischen Anordnung
                        if (SpaltenanordnungId != @"")
                        {
                            if (SpaltenanordnungId != spaltenanordnungName)
                            {
                                // neue Spaltenanordnung beginnt
                                m_Spaltenanordnungen.Add(spaltenanordnung);
                                SpaltenanordnungId = spaltenanordnungName;
                                spaltenanordnung = new Spaltenanordnung();
                                spaltenanordnung.m_Felder = new List<Feldkonfig>();

                                foreach (Feldkonfig fe in m_Tabellenfelder)
                                {
                                    Feldkonfig newFeld = FeldkonfigKopie(fe);
                                    spaltenanordnung.m_Felder.Add(newFeld);
                                }


                                spaltenanordnung.m_Name = SpaltenanordnungId;

                                // The row that opened the new arrangement belongs to it, so its
                                // values are applied right after the copy is built.
                                FeldwerteUebernehmen(spaltenanordnung, f);

                                if (spaltenanordnung.m_Name == StartAnordnung)
                                {
                                    spaltenanordnung.m_fgIstStartAnordnung = true;
                                }
                                else
                                {
                                    spaltenanordnung.m_fgIstStartAnordnung = false;
                                }
                            }
                            else
                            {
                                FeldwerteUebernehmen(spaltenanordnung, f);
                            }
                        }
                        else
                        {
                            SpaltenanordnungId = spaltenanordnungName;
                            spaltenanordnung.m_Name = SpaltenanordnungId;

                            if (spaltenanordnung.m_Name == StartAnordnung)
                            {
                                spaltenanordnung.m_fgIstStartAnordnung = true;
                            }
                            else
                            {
                                spaltenanordnung.m_fgIstStartAnordnung = false;
                            }

                            FeldwerteUebernehmen(spaltenanordnung, f);
                        }
                    }

                    // Die letzte
                    m_Spaltenanordnungen.Add(spaltenanordnung);
                }
            }
            else
            {
                // On query failure the method returns false with the field list filled but no
                // arrangements.
                if (m_DBParaKunde.Reader != null)
                {
                    m_DBParaKunde.Reader.Close();
                }

                return false;
            }

            if (m_DBParaKunde.Reader != null)
            {
                m_DBParaKunde.Reader.Close();
            }

            return true;
        }

        // Uebernimmt die Daten aus Feld in das Feld mit gleichem Names in Anordnung
        public bool FeldwerteUebernehmen(Spaltenanordnung Anordnung, Feldkonfig Feld)
        {
            // Matches by alias rather than by field name and changes only the first match. A
            // stored row whose alias no longer occurs among the table fields is silently dropped.
            // The method always returns true.
            foreach (Feldkonfig f in Anordnung.m_Felder)
            {
                if (f.m_FeldAlias == Feld.m_FeldAlias)
                {
                    f.m_Width = Feld.m_Width;
                    f.m_Visible = Feld.m_Visible;
                    f.m_DisplayIndex = Feld.m_DisplayIndex;
                    break;
                }
            }

            return true;
        }

        // Fügt Spalten des Grids, die in der Anordnung fehlen, in die Anordnung ein
        public bool NichtVorhandeneFelderEinfuegen(ref Spaltenanordnung Anordnung)
        {
            // Hole alle tabellenfremden Felder ein
            foreach (DataGridViewColumn dataGridViewColumn in dataGridView1.Columns)
            {
                // Suche Feld Index in den Feldkonfigurationen
                bool bFelderGefunden = false;
                // Searches the arrangement for the grid column by comparing the header text with
                // each alias.
                foreach (Feldkonfig tabellenFeld in Anordnung.m_Felder)
                {
                    if (dataGridViewColumn.HeaderText == tabellenFeld.m_FeldAlias)
                    {
                        bFelderGefunden = true;
                        break;
                    }
                }
                // Columns not found are appended with the grid's current width, display index and
                // visibility, without a group and with group index 0. Columns already present are
                // left unchanged. The method always returns true.
                if (!bFelderGefunden)
                {
                    // tabellenfremdes Feld in Anordnung einfügen
                    Feldkonfig f = new Feldkonfig();
                    f.m_FeldAlias = dataGridViewColumn.HeaderText;
                    f.m_Width = dataGridViewColumn.Width;
                    f.m_DisplayIndex = dataGridViewColumn.DisplayIndex;
                    f.m_Visible = dataGridViewColumn.Visible;
                    Anordnung.m_Felder.Add(f);
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the dropdown from scratch: first the two fixed entries, then the standard view,
        /// then one item per arrangement in list order, named SpaltenToolStripItem1,
        /// SpaltenToolStripItem2 and so on. Returns false on any exception, which can leave the
        /// menu partly filled.
        /// </summary>
        public bool SpaltenanordnungenMenuLaden()
        {
            try
            {
                spaltenanordnungenToolStripMenuItem.DropDownItems.Clear();
                // Clear removes these fixed entries too, so they are added again at the top, where
                // the name filters in the other methods expect them.
                spaltenanordnungenToolStripMenuItem.DropDownItems.Add(verwaltenToolStripMenuItem);
                spaltenanordnungenToolStripMenuItem.DropDownItems.Add(toolStripSeparatorSpalten);

                ToolStripMenuItem standardToolStripMenuItem = new ToolStripMenuItem();
                standardToolStripMenuItem.Name = @"SpaltenToolStripItemStandard";
                standardToolStripMenuItem.Text = m_EintragStandardsicht;
                standardToolStripMenuItem.Click += (object sender, EventArgs e) => { StandardSichtAnwenden(); };
                spaltenanordnungenToolStripMenuItem.DropDownItems.Add(standardToolStripMenuItem);

                for (int i = 0; i < m_Spaltenanordnungen.Count; i++)
                {
                    Spaltenanordnung tmpAnordnung = m_Spaltenanordnungen[i];
                    ToolStripMenuItem tmpItem = new ToolStripMenuItem();
                    tmpItem.Name = @"SpaltenToolStripItem" + (i + 1);
                    tmpItem.Text = tmpAnordnung.m_Name;
                    if (m_AktuelleSpaltenanordnung != null)
                    {
                        // After HoleSpaltenanordnungen the list holds new objects, so the
                        // reference test fails for the previously active arrangement. The name
                        // test then rebinds m_AktuelleSpaltenanordnung to the new object with the
                        // same name and marks it. If no arrangement has that name any more, the
                        // field keeps pointing at the old object.
                        if (m_AktuelleSpaltenanordnung == tmpAnordnung)
                        {
                            tmpItem.Text = tmpAnordnung.m_Name + m_SpaltenanordnungAktivIndikator;
                        }
                        else if (m_AktuelleSpaltenanordnung.m_Name == tmpAnordnung.m_Name)
                        {
                            m_AktuelleSpaltenanordnung = tmpAnordnung;
                            tmpItem.Text = tmpAnordnung.m_Name + m_SpaltenanordnungAktivIndikator;
                        }
                    }

                    // tmpItem and tmpAnordnung are declared inside the loop, so each handler
                    // captures its own item and arrangement rather than the last ones.
                    tmpItem.Click += (object sender, EventArgs e) =>
                    {
                        if (!AktuelleSpaltenanordnungSetzen(tmpItem, tmpAnordnung))
                        {
                            MeldungsFenster.Zeigen("Spaltenkonfiguration konnte nicht angewendet werden!");
                        }
                    };
                    spaltenanordnungenToolStripMenuItem.DropDownItems.Add(tmpItem);
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs all statements in one transaction. Either all are committed, or the transaction is
        /// aborted at the first failure and false is returned. Error messages are switched off
        /// meanwhile, and only the successful path switches them back on, so after a failure
        /// FehlerMeldungAusgeben stays false.
        /// </summary>
        public bool SpaltenanordnungenSQLsAusfuehren(List<string> SQLs)
        {
            // Keine Fehlermeldung ausgeben bevor die Transaktion beendet wurde.
            m_DBParaKunde.FehlerMeldungAusgeben = false;

            // Commit nach jedem SQL wird ausgeschaltet
            m_DBParaKunde.TransaktionBeginnen();

            // update ausführen
            foreach (string SQL in SQLs)
            {
                if (!m_DBParaKunde.SQLAktion(SQL))
                {
                    m_DBParaKunde.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBParaKunde.TransaktionBeenden();

            // Die Fehlermeldung dem Benutzter jetzt ausgeben
            m_DBParaKunde.FehlerMeldungAusgeben = true;

            return true;
        }

        /// <summary>
        /// Single-statement form with the same transaction and message handling as
        /// SpaltenanordnungenSQLsAusfuehren.
        /// </summary>
        public bool SpaltenanordnungenSQLAusfuehren(string SQL)
        {
            // Keine Fehlermeldung ausgeben bevor die Transaktion beendet wurde.
            m_DBParaKunde.FehlerMeldungAusgeben = false;

            // Commit nach jedem SQL wird ausgeschaltet
            m_DBParaKunde.TransaktionBeginnen();

            // update ausführen
            if (!m_DBParaKunde.SQLAktion(SQL))
            {
                m_DBParaKunde.TransaktionAbbrechen();
                return false;
            }

            m_DBParaKunde.TransaktionBeenden();

            // Die Fehlermeldung dem Benutzter jetzt ausgeben
            m_DBParaKunde.FehlerMeldungAusgeben = true;

            return true;
        }

        /// <summary>
        /// Unmarks the active arrangement, clears the selection and applies m_Standardsicht. Unlike
        /// the toggle-off case in AktuelleSpaltenanordnungSetzen, this actively resets the grid
        /// layout. Always returns true.
        /// </summary>
        public bool StandardSichtAnwenden()
        {
            if (m_AktuelleSpaltenanordnung != null)
            {
                foreach (ToolStripItem ti in spaltenanordnungenToolStripMenuItem.DropDownItems)
                {
                    if ((ti.Name != @"verwaltenToolStripMenuItem") && (ti.Name != @"toolStripSeparatorSpalten"
                                                                       && ti.GetType() == typeof(ToolStripMenuItem)))
                    {
                        if (ti.Text == m_AktuelleSpaltenanordnung.m_Name + m_SpaltenanordnungAktivIndikator)
                            ti.Text = m_AktuelleSpaltenanordnung.m_Name;
                    }
                }

                m_AktuelleSpaltenanordnung = null;
            }

            SpaltenanordnungAnwenden(m_Standardsicht);
            return true;
        }

        /// <summary>
        /// Copies all six members into a new object, so later changes to the copy do not reach the
        /// source. A null input gives null.
        /// </summary>
        public Feldkonfig FeldkonfigKopie(Feldkonfig f)
        {
            if (f == null)
            {
                return null;
            }

            Feldkonfig newFeld = new Feldkonfig
            {
                m_FeldAlias = f.m_FeldAlias,
                m_FeldGruppe = f.m_FeldGruppe,
                m_GruppenIndex = f.m_GruppenIndex,
                m_Width = f.m_Width,
                m_Visible = f.m_Visible,
                m_DisplayIndex = f.m_DisplayIndex
            };

            return newFeld;
        }

        /// <summary>
        /// Builds a new list of per-element copies. This is what makes SpaltenanordnungKopie
        /// independent of its source.
        /// </summary>
        public List<Feldkonfig> FeldkonfigKopie(List<Feldkonfig> liste)
        {
            if (liste == null)
            {
                return null;
            }

            List<Feldkonfig> newListe = new List<Feldkonfig>();

            foreach (Feldkonfig f in liste)
            {
                Feldkonfig newFeld = new Feldkonfig();
                newFeld.m_FeldAlias = f.m_FeldAlias;
                newFeld.m_FeldGruppe = f.m_FeldGruppe;
                newFeld.m_GruppenIndex = f.m_GruppenIndex;
                newFeld.m_Width = f.m_Width;
                newFeld.m_Visible = f.m_Visible;
                newFeld.m_DisplayIndex = f.m_DisplayIndex;
                newListe.Add(newFeld);
            }

            return newListe;
        }

        /// <summary>
        /// Deep copy: the name and start flag are copied, and the field list is duplicated element
        /// by element through the list form of FeldkonfigKopie.
        /// </summary>
        public Spaltenanordnung SpaltenanordnungKopie(Spaltenanordnung s)
        {
            if (s == null)
            {
                return null;
            }

            Spaltenanordnung newSpaltenanordnung = new Spaltenanordnung
            {
                m_Name = s.m_Name,
                m_fgIstStartAnordnung = s.m_fgIstStartAnordnung,
                m_Felder = FeldkonfigKopie(s.m_Felder)
            };

            return newSpaltenanordnung;
        }

        private void spaltenbreiteAlleOptimierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            spaltenbreiteOptimieren(true);
        }

        private void spaltenbreiteSichtbareOptimierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            spaltenbreiteOptimieren(false);
        }

        /// <summary>
        /// Auto-sizes the columns over all rows or over the displayed rows only, then shrinks
        /// columns wider than the grid and widens columns under vertical headers. Layout is
        /// suspended during the changes and a wait cursor is shown.
        /// </summary>
        private void spaltenbreiteOptimieren(bool alle)
        {
            if (dataGridView1 == null)
            {
                return;
            }

            using (new WarteMausZeiger(this))
            {
                dataGridView1.SuspendLayout();

                DataGridViewAutoSizeColumnsMode resizeMode;

                if (alle)
                {
                    resizeMode = DataGridViewAutoSizeColumnsMode.AllCells;
                }
                else
                {
                    resizeMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
                }

                Spaltenkopfausrichtung ausrichtung;
                // When the table has no stored orientation, TryGetValue sets ausrichtung to the
                // enum's default value, which the loop below still compares.
                if (m_Spaltenkopfausrichtungen.TryGetValue(m_TabellenInfo.Id, out ausrichtung))
                {
                    // Umwandlung von AllCells in AllCellsExceptHeader und von DisplayedCells in DisplayedCellsExceptHeader
                    if (ausrichtung >= Spaltenkopfausrichtung.VertikalLinks)
                    {
                        // Relies on the framework's enum values: AllCells 6 − 2 gives
                        // AllCellsExceptHeader 4, and DisplayedCells 10 − 2 gives
                        // DisplayedCellsExceptHeader 8. Header text is left out here because the
                        // loop below sets the width for vertical headers separately.
                        resizeMode -= 2;
                    }
                }

                dataGridView1.AutoResizeColumns(resizeMode);

                foreach (DataGridViewColumn column in dataGridView1.Columns)
                {
                    // Verringerung der Breite der Spalten die die Breite des Grids ueberschreiten
                    if (dataGridView1.Width > 10 && column.Width > dataGridView1.Width)
                    {
                        // Example: in a grid 800 pixels wide, a column auto-sized to 1200 is cut
                        // to 600, three quarters of the grid width.
                        column.Width = (int)(dataGridView1.Width * 0.75);
                    }
                    else if (column.Width > dataGridView1.Width)
                    {
                        // Reached only when the grid itself is at most 10 pixels wide. The
                        // oversized column is then set to 10.
                        column.Width = 10;
                    }
                    else if(ausrichtung >= Spaltenkopfausrichtung.VertikalLinks)
                    {
                        // Wenn eine vertikale Ausrichtung der Spaltenköpfe genutzt wird so wird nach der AutoResize noch jede Spalte um die
                        // Hoehe ihres Spaltenkopfes verbreitert
                        Size textSize = TextRenderer.MeasureText(Regex.Replace(column.HeaderText, @"\s+", Environment.NewLine, RegexOptions.Compiled), dataGridView1.ColumnHeadersDefaultCellStyle.Font);

                        // Every run of whitespace in the header becomes a line break, so each word
                        // is measured on its own line, and the height of that block becomes the
                        // minimum width. Example: "Anzahl Teile" is two lines. If they measure 30
                        // pixels high, the column is widened to at least 38. This step only widens
                        // columns, never narrows them.
                        int breiteZiel = textSize.Height + 8;
                        if (column.Width < breiteZiel)
                        {
                            column.Width = breiteZiel;
                        }
                    }
                }

                dataGridView1.ResumeLayout();
            }
        }

        /// <summary>
        /// Shows the current cell's formatted value in a read-only FormTextEditor dialog titled
        /// with the column header. Nothing happens without a current cell, with anything other than
        /// exactly one selected cell, or when a header was double-clicked (row or column index −1).
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView1.CurrentCell == null)
            {
                return;
            }

            if (dataGridView1.SelectedCells.Count != 1)
            {
                return;
            }

            // Abbruch Bedingung
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            var f =
                new FormTextEditor
                {
                    m_FormHaupt = this,
                    IstEditierbar = false,
                    TextInhalt = dataGridView1.CurrentCell.FormattedValue.ToString(),
                    Text = dataGridView1.Columns[dataGridView1.CurrentCell.ColumnIndex].HeaderText,
                    richTextBox1 = {BackColor = Color.LightGray}
                };

            f.ShowDialog();
        }

        /// <summary>
        /// Opens the materialised-view context menu on right-click only. Its first entry is
        /// disabled when the first string in StatusMvAktuell.Tag is "Aktuell". The menu appears at
        /// the click point: the item's position in the status strip plus the mouse offset inside
        /// the item.
        /// </summary>
        private void StatusMvAktuell_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            var item = (ToolStripItem)sender;
            if (item.Tag != null && ((string[])StatusMvAktuell.Tag)[0] == "Aktuell")
            {
                contextMenuStatusMaterialisierteSichten.Items[0].Enabled = false;
            }
            else
            {
                contextMenuStatusMaterialisierteSichten.Items[0].Enabled = true;
            }
            contextMenuStatusMaterialisierteSichten.Show(this.statusStrip1, item.Bounds.X + e.X, item.Bounds.Y + e.Y);
        }

        /// <summary>
        /// Refreshes the materialised views listed in StatusMvAktuell.Tag, reloads the table and
        /// updates the status. The tag's first string is a comma list whose names are trimmed and
        /// upper-cased, so " mv_a, mv_b" gives MV_A and MV_B, each paired with a null field.
        /// </summary>
        private void MaterialisierteSichtenAktualisieren_Click(object sender, EventArgs e)
        {
            var s = ((string[])StatusMvAktuell.Tag)[0];
            var smList = new List<(string Name, string Feld)>();
            foreach (string n in s.Split(','))
            {
                smList.Add((n.Trim().ToUpper(), null));
            }
            if (smList.Count == 0)
            {
                return;
            }

            try
            {
                if (!SplashScreenManager.IsSplashFormVisible)
                {
                    SplashScreenManager.ShowWaitForm();
                }
                SplashScreenManager.SetWaitFormCaption("Materialisierte Sichten");

                Sonderfunktionen.AktualisiereMaterialisierteSichten(this, null, smList, true);

                // Daten der Tabelle neu laden
                cmTabelleNeuLaden(null, e);
            }
            finally
            {
                // The wait form is closed even if the refresh or the reload throws. The exception
                // still propagates, and the status update below is then skipped.
                if (SplashScreenManager.IsSplashFormVisible)
                {
                    SplashScreenManager.CloseWaitForm();
                }
            }

            // The status is rebuilt from the same list string that was just refreshed.
            SetzeStatusMaterialisierteSichten(s);
        }

        /// <summary>
        /// The click only flips Checked. The image and column changes happen in
        /// btnTagsAktivieren_CheckedChanged, which the change of Checked raises. Nothing happens
        /// while the tag manager is inactive.
        /// </summary>
        private void btnTagsAktivieren_Click(object sender, EventArgs e)
        {
            if (!_tagManager.Aktiviert) return;
            btnTagsAktivieren.Checked = !btnTagsAktivieren.Checked;
        }

        private void btnTagsAktivieren_CheckedChanged(object sender, EventArgs e)
        {
            if (!_tagManager.Aktiviert) return;
            btnTagsAktivieren.Image = btnTagsAktivieren.Checked ? Resources.Tags_aktiv : Resources.Tags_inaktiv;
            // The tag column is looked up by _tagManager.SpaltenName and is visible only while the
            // button is checked.
            dataGridView1.Columns[_tagManager.SpaltenName].Visible = btnTagsAktivieren.Checked;
        }

        /// <summary>
        /// Lets the user choose a reference through FormFilterUebernehmen. If that table has marked
        /// records, this table is filtered to their keys and the grid is reloaded. Returns without
        /// change when the dialog is cancelled, when re is empty, or when rf has no FeldInfo.
        /// </summary>
        private void btnTagsUebernehmen_Click(object sender, EventArgs e)
        {
            if (SplashScreenManager.IsSplashFormVisible)
            {
                SplashScreenManager.CloseWaitForm();
            }
            var dialog = new FormFilterUebernehmen {m_FormHaupt = this};
            if (dialog.ShowDialog() != DialogResult.OK) return;

            var (re, rf) = dialog.FilterReferenz;
            if (string.IsNullOrEmpty(re)) return;
            if (_tagManager.HatTabelleMarker(re))
            {
                var fi = (FeldInfo)m_MapFeldInfo[rf];
                if (fi == null) return;
                // The filter is set before DataGridFuellen, so the reload already uses the new
                // m_DataGridFilterSQL.
                SetzeFilterdefinitionAusTagUebernahme(rf, _tagManager.GibMarkierteSchluessel(re));
                DataGridFuellen(string.Empty, true);
            }
            else
            {
                MeldungsFenster.Zeigen("Referenztabelle hat keine markierten Datensätze");
            }
        }

        /// <summary>
        /// Adds an "enthalten in" condition whose value joins the keys with commas, so keys 17 and
        /// 23 give "17,23". The field's alias is the condition name, with the raw field name used
        /// when the alias is empty.
        /// </summary>
        private void SetzeFilterdefinitionAusTagUebernahme(string feldname, IEnumerable<string> schluesselWerte)
        {
            var feldbeschriftung = ((FeldInfo)m_MapFeldInfo[feldname]).FeldAlias;
            if (string.IsNullOrEmpty(feldbeschriftung)) feldbeschriftung = feldname;
            var bedingung = new FilterBedingung
            {
                // Spaltenbeschriftungen werden als FeldName im Filter verwendet
                FeldName = feldbeschriftung,
                Operator = m_Dol.Ueb("enthalten in"),
                Wert = string.Join(",", schluesselWerte)
            };
            FilterDefinition fd;
            // An inactive existing definition is reset first, dropping its predefined filter id
            // and old conditions, so the new condition does not combine with a filter that was
            // switched off. An active definition keeps its conditions and gets this one appended.
            if (m_MapFilterDefinitionen.ContainsKey(m_TabellenInfo.Id))
            {
                fd = (FilterDefinition) m_MapFilterDefinitionen[m_TabellenInfo.Id];
                if (!fd.m_aktiv)
                {
                    fd.m_FilterVordefId = "";
                    fd.m_FilterBedingungen.Clear();
                    fd.m_aktiv = true;
                }
                fd.m_FilterBedingungen.Add(bedingung);
            }
            else
            {
                fd = new FilterDefinition{m_aktiv = true};
                fd.m_FilterBedingungen.Add(bedingung);
                m_MapFilterDefinitionen[m_TabellenInfo.Id] = fd;
            }

            // The filter SQL is regenerated from the whole definition, not just from the new
            // condition.
            m_DataGridFilterSQL = fd.GibSQL(this);
        }

        /// <summary>
        /// Makes the tag column editable and, in write mode, the editable fields too. The grid-wide
        /// ReadOnly is cleared first because a read-only DataGridView overrides per-column
        /// settings. Columns under any mode other than the three handled keep their current
        /// ReadOnly state.
        /// </summary>
        private void SchalteBearbeitungsmodusUm()
        {
            if (!_tagManager.Aktiviert) return;

            dataGridView1.ReadOnly = false;
            for (var i = 0; i < dataGridView1.Columns.Count; ++i)
            {
                if (dataGridView1.Columns[i].HeaderText == _tagManager.SpaltenName)
                {
                    // Removing the handler before adding it keeps exactly one CellEndEdit
                    // subscription when this method runs repeatedly. Removing a handler that is
                    // not attached has no effect.
                    dataGridView1.CellEndEdit -= dataGridView1_CellEndEdit;
                    dataGridView1.Columns[i].ReadOnly = false;
                    dataGridView1.CellEndEdit += dataGridView1_CellEndEdit;
                    continue;
                }

                switch (m_ModusAktuell)
                {
                    case Modus.Lesen: case Modus.NurLesen:
                        dataGridView1.Columns[i].ReadOnly = true;
                        break;
                    case Modus.Schreiben:
                        string feldName = string.Empty;
                        // Headers show aliases, so the field name is resolved first to look up
                        // whether the field is editable.
                        FeldNameAusAlias(dataGridView1.Columns[i].HeaderText, ref feldName);
                        dataGridView1.Columns[i].ReadOnly = !((FeldInfo)m_MapFeldInfo[feldName]).editierbar;
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the row count with a translated word chosen by count: 1 gives the singular, and 0
        /// or 5 give the plural.
        /// </summary>
        private void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            string resultText = m_Dol.Ueb("UDV",
                dataGridView1.RowCount == 1 ? "Datensatz" : "Datensätze");
            StatusZeilenAnzahl.Text =
                $@"{dataGridView1.RowCount} {resultText}";
        }

        /// <summary>
        /// The stored key value belongs to the previous data source, so it is reset whenever the
        /// source changes.
        /// </summary>
        private void dataGridView1_DataSourceChanged(object sender, EventArgs e)
        {
            m_SchluesselWert = null;
        }

        private void contextMenuItemHorizontalDarstellen_Click(object sender, EventArgs e)
        {
            SpaltenkopfausrichtungEinstellen(Spaltenkopfausrichtung.Horizontal);
        }

        private void contextMenuItemVertikalLinksDarstellen_Click(object sender, EventArgs e)
        {
            SpaltenkopfausrichtungEinstellen(Spaltenkopfausrichtung.VertikalLinks);
        }

        private void contextMenuItemVertikalMittigDarstellen_Click(object sender, EventArgs e)
        {
            SpaltenkopfausrichtungEinstellen(Spaltenkopfausrichtung.VertikalMittig);
        }

        private void contextMenuItemVertikalRechtsDarstellen_Click(object sender, EventArgs e)
        {
            SpaltenkopfausrichtungEinstellen(Spaltenkopfausrichtung.VertikalRechts);
        }

        /// <summary>
        /// Stores the orientation per table id, where spaltenbreiteOptimieren reads it. Horizontal
        /// and Undefiniert switch the header height back to automatic, while the vertical modes
        /// leave the height mode unchanged. Refresh redraws the grid with the new setting.
        /// </summary>
        private void SpaltenkopfausrichtungEinstellen(Spaltenkopfausrichtung spaltenkopfausrichtung)
        {
            m_Spaltenkopfausrichtungen[m_TabellenInfo.Id] = spaltenkopfausrichtung;
            if(spaltenkopfausrichtung == Spaltenkopfausrichtung.Horizontal || spaltenkopfausrichtung == Spaltenkopfausrichtung.Undefiniert)
            {
                m_DataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            }
            m_DataGrid.Refresh();
        }

        /// <summary>
        /// Enables grid context entries based on the cell event stored in m_DataGrid.Tag. Search
        /// needs a cell with both indices ≥ 0, the quick filters also need a selection, and find
        /// previous/next need exactly one selected cell. The negative filter and find-next entries
        /// copy the state of their partner entries.
        /// </summary>
        private void contextMenuDataGrid_Opening(object sender, CancelEventArgs e)
        {
            var mea = m_DataGrid.Tag as DataGridViewCellMouseEventArgs;
            var colIndex = mea.ColumnIndex;
            var rowIndex = mea.RowIndex;

            // Wenn keine Spalte oder Zelle selektiert ist, dann gibts keine Funktion
            contextMenuDataGrid.Items["SuchenToolStripMenuItem"].Enabled = colIndex >= 0 && rowIndex >= 0;
            contextMenuDataGrid.Items["SchnellFilterToolStripMenuItem"].Enabled = colIndex >= 0 && rowIndex >= 0 && dataGridView1.SelectedCells.Count > 0;
            contextMenuDataGrid.Items["NegativSchnellFilterToolStripMenuItem"].Enabled = contextMenuDataGrid.Items["SchnellFilterToolStripMenuItem"].Enabled;
            contextMenuDataGrid.Items["FindeVorherigesToolStripMenuItem"].Enabled = colIndex >= 0 && rowIndex >= 0 && dataGridView1.SelectedCells.Count == 1;
            contextMenuDataGrid.Items["FindeNaechstesToolStripMenuItem"].Enabled = contextMenuDataGrid.Items["FindeVorherigesToolStripMenuItem"].Enabled;
        }

        /// <summary>
        /// The two find handlers differ only in the search direction.
        /// </summary>
        private void FindeVorherigesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NaechstenGleichenWertFokussieren(Suchrichtung.NachOben, -1);
        }

        private void FindeNaechstesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NaechstenGleichenWertFokussieren(Suchrichtung.NachUnten, -1);
        }
    }
}
