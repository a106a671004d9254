/*
 * Fills the property panel EigFen from the selected grid row and supplies the click handlers that
 * open value pickers for single properties. EigFen_Fuellen copies the row's cells into
 * m_DataGridZeile, keyed by column header, and records the key, label, long label and descriptor
 * values in m_TabellenInfo. It then reads the table's field list from T_Sachdaten_Felder and
 * builds one CustomProperty per field, attaching at most one click handler chosen by field type or
 * control kind. Each handler gets the property descriptor as sender and returns the value the
 * property should hold. After the build it publishes the key to detail tables, syncs the tree and
 * refreshes the document counter, and m_DgvZeileInEigFen lets a repeat call for the same row
 * return at once.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using syneVo.Properties;
using DevExpress.XtraGrid.Views.Grid;
using Ionic.Zip;
using Microsoft.VisualBasic.CompilerServices;
using MoRE;
using NetMQ;
using NetMQ.Sockets;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using PropertyGridEx;
using PRJ_MoRE_UebersetzungDaten;
using cvBRIDETEC;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// Runs only for fields whose control is "Eingabefeld_Auswahl" and offers every distinct
        /// value of the field in the table's current query, each with its row count. It returns the
        /// picked text, or the unchanged value on cancel, a failed query, an exception or any other
        /// control kind.
        /// </summary>
        private object EigFen_bnWerteAuswahl_OnClick(object sender, EventArgs e)
        {
            CustomProperty.CustomPropertyDescriptor ppd = (CustomProperty.CustomPropertyDescriptor)sender;
            CustomProperty cpy = (CustomProperty)ppd.CustomProperty;

            string sAliasFeldName = "";
            // The Tag holds the FeldInfo set in EigFen_Fuellen. FeldNameAusAlias writes the name
            // that is used both as the m_MapFeldInfo key and as the grouped column in the query.
            string sFeldName = ((FeldInfo)cpy.Tag).Name;
            string sWert = (string)cpy.Value;
            FeldNameAusAlias(sFeldName, ref sAliasFeldName);
            if (((FeldInfo)m_MapFeldInfo[sAliasFeldName]).Steuerelement == "Eingabefeld_Auswahl")
            {
                string sSQL;

                SYVELIO.WarteMausZeiger wMauscursor = new SYVELIO.WarteMausZeiger(this);
                SortedList oWerteListe = new SortedList();
                try
                {
                    // The table's own SQL is wrapped as a subquery named by m_SubSQLAlias and
                    // grouped by the field. Rows A, A, B therefore give (A, 2) and (B, 1), ordered
                    // by value.
                    sSQL = string.Format("SELECT {0} as Wert, count(*) as Anzahl FROM ( {1} ) {2} GROUP BY {0} ORDER BY {0}", sAliasFeldName, m_TabellenInfo.SQL, m_SubSQLAlias);
                    // These two placeholders are removed rather than expanded, so those clauses do
                    // not narrow the value list. Any other placeholders are resolved by
                    // PlatzhalterErsetzen.
                    sSQL = sSQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");
                    sSQL = PlatzhalterErsetzen(sSQL);
                    if (m_DB.SQLAbfrage(sSQL) == false)
                        return sWert;
                    DbDataReader dbReader = m_DB.Reader;


                    // Doubles get a dot as decimal separator, so "3,5" becomes "3.5". A date text
                    // longer than ten characters keeps only its first ten, which drops the time
                    // part.
                    while (dbReader.Read())
                    {
                        string sWert2 = dbReader["Wert"].ToString().Trim();
                        string sTyp = dbReader["Wert"].GetType().ToString();
                        if (sTyp == "System.Double")
                            sWert2 = sWert2.Replace(",", ".");
                        else if (sTyp == "System.DateTime")
                        {
                            if (sWert2.Length > 10)
                                sWert2 = sWert2.Substring(0, 10);
                        }
                        int iAnzahl = Convert.ToInt32(dbReader["Anzahl"].ToString());
                        // The indexer is used instead of Add, so two raw values that normalize to
                        // the same key overwrite each other instead of throwing; the later count
                        // is kept.
                        oWerteListe[sWert2] = iAnzahl;
                    }
                    dbReader.Close();
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return sWert;
                }
                finally
                {
                    // The wait cursor is disposed in finally, so the normal cursor returns on
                    // every path, including the early returns inside try.
                    if (wMauscursor != null)
                        ((IDisposable)wMauscursor).Dispose();
                }
                // The dialog gets the value-to-count list and allows a single pick. The result is
                // read from m_WerteAus only when the dialog closes with OK.
                FormWerteAuswahl dlg = new FormWerteAuswahl(this);
                dlg.m_WerteListe = oWerteListe;
                dlg.Text = string.Format(m_Dol.Ueb("UDV", "Inhalt Feld '{0}'"), sFeldName);

                dlg.m_MultiSelect = false;
                if (dlg.ShowDialog() == DialogResult.OK)
                    sWert = dlg.m_WerteAus;
            }
            return sWert;
        }

        /// <summary>
        /// Runs only for fields whose control is "Eingabefeld_Vorschläge". It executes the field's
        /// own Auswahl_SQL, takes column 0 as key and column 1 as label, and offers them as
        /// suggestions. It returns the picked key, or the unchanged value on cancel, a failed query
        /// or an exception.
        /// </summary>
        private object EigFen_bnWerteVorschläge_OnClick(object sender, EventArgs e)
        {
            CustomProperty.CustomPropertyDescriptor ppd = (CustomProperty.CustomPropertyDescriptor)sender;
            CustomProperty cpy = (CustomProperty)ppd.CustomProperty;

            string sAliasFeldName = "";
            string sFeldName = ((FeldInfo)cpy.Tag).Name;
            string sWert = (string)cpy.Value;
            FeldNameAusAlias(sFeldName, ref sAliasFeldName);
            FeldInfo oFeldInfo = (FeldInfo)m_MapFeldInfo[sAliasFeldName];
            if (oFeldInfo.Steuerelement == "Eingabefeld_Vorschläge")
            {
                string sSQL;
                SortedList oWerteListe = new SortedList();
                List<string> oSpaltenNamenListe = new List<string>();
                // The current data source is remembered before the connection is switched, so
                // the field may query another database. That source is reconnected in the finally
                // block, also after a failed query or an exception.
                string sAktuelleDatenquelle = m_TabellenInfo.DatenQuelle;
                SYVELIO.WarteMausZeiger wMauscursor = new SYVELIO.WarteMausZeiger(this);
                try
                {
                    sSQL = oFeldInfo.Auswahl_SQL;

                    // When the table has a mother id, ErsetzeMutterId puts its value and type into
                    // the SQL, so the suggestions can depend on the parent record.
                    if (!string.IsNullOrEmpty(m_TabellenInfo.MutterId))
                        sSQL = ErsetzeMutterId(sSQL, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);


                    // A field with its own data source switches the connection before the query.
                    // The finally block switches back only in this same case.
                    if (!string.IsNullOrWhiteSpace(oFeldInfo.AbweichendeDatenquelle))
                        DatenQuelleVerbinden(oFeldInfo.AbweichendeDatenquelle);

                    if (m_DB.SQLAbfrage(sSQL) == false)
                        return sWert;
                    DbDataReader dbReader = m_DB.Reader;

                    // Column names are read from the schema table before any row is read and are
                    // then stored in reverse order. Columns (Code, Text) therefore reach the
                    // dialog as (Text, Code).
                    using (var tableMetaData = dbReader.GetSchemaTable())
                    {
                        foreach (var metaDataRow in tableMetaData.Rows)
                        {
                            var nameForColumn = ((DataRow)metaDataRow)[SchemaTableColumn.ColumnName].ToString();
                            oSpaltenNamenListe.Add(nameForColumn);
                        }
                        oSpaltenNamenListe.Reverse();
                    }


                    // The key column is normalized the same way as in
                    // EigFen_bnWerteAuswahl_OnClick. The query must return at least two columns,
                    // otherwise reading column 1 throws, the error is shown and the old value is
                    // kept.
                    while (dbReader.Read())
                    {
                        string sSchluessel = dbReader[0].ToString().Trim();
                        string sTyp = dbReader[0].GetType().ToString();
                        if (sTyp == "System.Double")
                            sSchluessel = sSchluessel.Replace(",", ".");
                        else if (sTyp == "System.DateTime")
                        {
                            if (sSchluessel.Length > 10)
                                sSchluessel = sSchluessel.Substring(0, 10);
                        }

                        string sBezeichner = dbReader[1].ToString();
                        // SortedList.Add throws on a repeated key, so a query that returns the
                        // same key twice ends in the catch branch and leaves the value unchanged.
                        oWerteListe.Add(sSchluessel, sBezeichner);
                    }
                    dbReader.Close();
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return sWert;
                }
                finally
                {
                    if (!string.IsNullOrWhiteSpace(oFeldInfo.AbweichendeDatenquelle))
                        DatenQuelleVerbinden(sAktuelleDatenquelle);
                    if (wMauscursor != null)
                        ((IDisposable)wMauscursor).Dispose();
                }
                FormWerteAuswahl dlg = new FormWerteAuswahl(this);
                dlg.m_WerteListe = oWerteListe;
                dlg.m_SpaltenNamenListe = oSpaltenNamenListe;
                dlg.Text = string.Format(m_Dol.Ueb("UDV", "Eingabevorschläge für Feld '{0}'"), sFeldName);

                dlg.m_MultiSelect = false;
                // This flag puts the dialog into suggestion mode, which lists key and label pairs
                // instead of values with counts.
                dlg.m_fgEingabeVorschlaege = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                    sWert = dlg.m_WerteAus;
            }
            return sWert;
        }

        /// <summary>
        /// Needs no database work here. The FeldInfo and the current text go to
        /// FormMehrfachAuswahl, and its m_WertAus replaces the value only on OK.
        /// </summary>
        private object EigFen_bnWerteMehrfachAuswahl_OnClick(object sender, EventArgs e)
        {
            CustomProperty.CustomPropertyDescriptor ppd = (CustomProperty.CustomPropertyDescriptor)sender;
            CustomProperty cpy = (CustomProperty)ppd.CustomProperty;

            string sFeldName = ((FeldInfo)cpy.Tag).Name;
            string sWert = (string)cpy.Value;

            FormMehrfachAuswahl dlg = new FormMehrfachAuswahl();
            dlg.m_FormHaupt = this;
            dlg.m_FeldInfoEin = (FeldInfo)cpy.Tag;
            dlg.m_WertEin = sWert;

            dlg.Text = string.Format("Auswahl für Feld '{0}'", sFeldName);

            if (dlg.ShowDialog() == DialogResult.OK)
                sWert = dlg.m_WertAus;
            return sWert;
        }


        /// <summary>
        /// The current text is parsed as a date in the current culture; empty or unparseable text
        /// starts the calendar at today. On OK the result is either an empty string, when the
        /// dialog asks to clear, or the short date string in the current culture; cancel keeps the
        /// old text.
        /// </summary>
        private object EigFen_Kalender_OnClick(object sender, EventArgs e)
        {
            CustomProperty.CustomPropertyDescriptor ppd = (CustomProperty.CustomPropertyDescriptor)sender;
            CustomProperty cpy = (CustomProperty)ppd.CustomProperty;
            string sWert = (string)cpy.Value;

            FormKalender dlgKalender = new FormKalender(this);
            if (!DateTime.TryParse(sWert, out DateTime dt))
                dlgKalender.EinDatum = DateTime.Now;
            else
                dlgKalender.EinDatum = dt;

            if (dlgKalender.ShowDialog() == DialogResult.OK)
            {
                if (dlgKalender.AusLeeren)
                    sWert = "";
                else
                    sWert = dlgKalender.AusDatum.ToShortDateString();
            }
            return sWert;
        }

        /// <summary>
        /// Here the property value is treated as a byte array. Picking a file replaces it with the
        /// whole file content, while cancel returns the original array, which is null when the
        /// value was not a byte array.
        /// </summary>
        private object EigFen_Dateipicker_OnClick(object sender, EventArgs e)
        {
            CustomProperty.CustomPropertyDescriptor ppd = (CustomProperty.CustomPropertyDescriptor)sender;
            CustomProperty cpy = (CustomProperty)ppd.CustomProperty;
            var sOrig = cpy.Value as byte[];

            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = false;
                dlg.RestoreDirectory = true;
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                if (dlg.ShowDialog() != DialogResult.OK)
                    return sOrig;
                return File.ReadAllBytes(dlg.FileName);
            }
        }


        /// <summary>
        /// Opens the value as a web link and always returns it unchanged, so clicking never edits
        /// the property. An empty value does nothing.
        /// </summary>
        private object EigFen_UriOeffnen_OnClick(object sender, EventArgs e)
        {
            CustomProperty.CustomPropertyDescriptor ppd = (CustomProperty.CustomPropertyDescriptor)sender;
            CustomProperty cpy = (CustomProperty)ppd.CustomProperty;
            string sWert = (string)cpy.Value;
            if (string.IsNullOrEmpty(sWert))
                return sWert;

            var sWert2 = sWert;
            if (!Regex.IsMatch(sWert, "^https?://", RegexOptions.Compiled | RegexOptions.IgnoreCase))
                sWert2 = $"http://{sWert}";

            // A value that is still not a well-formed absolute URI after the prefix is silently
            // ignored.
            if (!Uri.IsWellFormedUriString(sWert2, UriKind.Absolute))
                return sWert;

            ProcessStartInfo psi = new ProcessStartInfo();
            // If no program is registered for ".html", or the lookup gives a ".dll", the URL
            // itself is started and the shell picks the handler. Otherwise the program is started
            // with the quoted URL as its argument.
            psi.FileName = Datei.GibStandardProgramm(".html", false, false);
            if (string.IsNullOrEmpty(psi.FileName) || psi.FileName.EndsWith(".dll"))
                psi.FileName = sWert2;
            else
                psi.Arguments = string.Format("\"{0}\"", sWert2);
            try
            {
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                // A failed start is shown as a message and not rethrown, so the property grid
                // keeps working.
                MeldungsFenster.Zeigen(string.Format("Kann Hyperlink nicht öffnen: {0}", ex.Message), "MelleLor");
            }
            return sWert;
        }

        /// <summary>
        /// Returns false when a query fails or an exception is caught, and true otherwise,
        /// including the early skips. fgNeuaufbauImmer makes the tree rebuild even when a matching
        /// tree node was already found.
        /// </summary>
        private bool EigFen_Fuellen(DataGridViewRow dgvZeile, bool fgNeuaufbauImmer)
        {
            // Nothing is done while the grid is being filled. An existing record whose row is
            // already shown is also skipped; a new record is always rebuilt.
            if (m_DataGridWirdGefuellt)
                return true;
            if (!m_fgDatensatzNeu && m_DgvZeileInEigFen != null && m_DgvZeileInEigFen == dgvZeile)
                return true;

            string sWert = "";
            // When dgvZeile is null the row map stays empty, so every property built below gets an
            // empty value.
            m_DataGridZeile.Clear();
            if (dgvZeile != null)
            {
                if (_logger.IsDebugEnabled)
                    _logger.Debug("Ermittle Schlüsselwert, Bezeichnerwert etc. der aktuellen Zeile");
                string sBezeichnerFeld = "";
                // The names of the key, label, long label and descriptor fields are resolved once.
                // A null map entry leaves the name empty, so no cell header matches it.
                FeldInfo oFeldInfo = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.BezeichnerFeld];
                if (oFeldInfo != null)
                    sBezeichnerFeld = oFeldInfo.Name;
                string sBezeichnerLangFeld = "";
                FeldInfo oBezeichnerLangFeldInfo = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.BezeichnerLangFeld];
                if (oBezeichnerLangFeldInfo != null)
                    sBezeichnerLangFeld = oBezeichnerLangFeldInfo.Name;
                string sSchluesselFeld = "";
                FeldInfo oSchluesselFeldInfo = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.SchluesselFeld];
                if (oSchluesselFeldInfo != null)
                    sSchluesselFeld = oSchluesselFeldInfo.Name;
                string sDeskriptorFeld = "";
                FeldInfo oDeskriptorFeldInfo = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.DeskriptorFeld];
                if (oDeskriptorFeldInfo != null)
                    sDeskriptorFeld = oDeskriptorFeldInfo.Name;
                // Each cell is stored under its column header. Null and DBNull become "", and any
                // other value uses FormattedValue, the text as the grid displays it.
                foreach (DataGridViewCell dgvZelle in dgvZeile.Cells)
                {
                    string sAliasFeldName = dgvZelle.OwningColumn.HeaderText;
                    string sFeldName = "";
                    FeldNameAusAlias(sAliasFeldName, ref sFeldName);
                    FeldInfo oFeldInfo5 = m_MapFeldInfo[sFeldName] as FeldInfo;
                    if (dgvZelle.Value == null || dgvZelle.Value == DBNull.Value)
                    {
                        sWert = "";
                    }
                    else
                    {
                        sWert = dgvZelle.FormattedValue.ToString();
                    }
                    m_DataGridZeile.Add(sAliasFeldName, sWert);
                    // All header matches ignore case. For the key field with a Referenz_SQL, the
                    // raw cell value replaces the formatted text, so the key is the stored value
                    // rather than its display form.
                    if (string.Compare(sAliasFeldName, sSchluesselFeld, true) == 0)
                    {
                        m_TabellenInfo.SchluesselWert = sWert;
                        if (oFeldInfo5.Referenz_SQL != "")
                            m_TabellenInfo.SchluesselWert = dgvZelle.Value.ToString();
                    }
                    if (string.Compare(sAliasFeldName, sBezeichnerFeld, true) == 0)
                    {
                        m_TabellenInfo.BezeichnerWert = sWert;
                    }
                    if (string.Compare(sAliasFeldName, sBezeichnerLangFeld, true) == 0)
                    {
                        m_TabellenInfo.BezeichnerLangWert = sWert;
                    }
                    if (string.Compare(sAliasFeldName, sDeskriptorFeld, true) == 0)
                    {
                        m_TabellenInfo.DeskriptorWert = sWert;
                    }
                }
                // An empty long label falls back to the short label, which feeds the header text
                // at the end.
                if (m_TabellenInfo.BezeichnerLangWert == "")
                    m_TabellenInfo.BezeichnerLangWert = m_TabellenInfo.BezeichnerWert;
            }
            // The panel is grouped by category and its item list is rebuilt from scratch on every
            // fill.
            EigFen.PropertySort = PropertySort.Categorized;
            EigFen.Item.Clear();
            string SQL;
            bool ok;
            try
            {
                if (_logger.IsDebugEnabled)
                    _logger.Debug("Fülle Eigenschaftsfenster");
                // The field list comes from the parameter database, ordered by group, index and
                // name, which is the order the properties are added. The table id is escaped with
                // AlsTextFuerSql.
                SQL = string.Format("SELECT FeldGruppe, FeldName FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' ORDER BY FeldGruppe, FeldIndex, FeldName", (m_TabellenInfo.Id ?? "").AlsTextFuerSql());
                ok = m_DBPara.SQLAbfrage(SQL);
                if (!ok)
                    return false;
                bool fgHierFelderAnwesend = false;
                // Outside Schreiben mode every property becomes read-only, whatever its editierbar
                // setting says.
                var editierenErlaubt = (m_ModusAktuell == Modus.Schreiben);
                using (var myReader = m_DBPara.Reader)
                {
                    while (myReader.Read())
                    {
                        string sFeldGruppe = myReader["FeldGruppe"].ToString().Trim();
                        string sFeldName = myReader["FeldName"].ToString().Trim();
                        FeldInfo oFeldInfo = (FeldInfo)m_MapFeldInfo[sFeldName];

                        // A field with no entry in the row map gets an empty value.
                        sWert = (string)m_DataGridZeile[oFeldInfo.Name];
                        if (sWert == null)
                        {
                            sWert = "";
                        }
                        // The patterns are not anchored, so any text containing true, 1 or -1
                        // becomes Ja, and "10" is Ja as well. Text containing false or 0 becomes
                        // Nein, and anything else becomes empty.
                        if (oFeldInfo.FeldTyp == "Boolean")
                        {
                            if (Regex.IsMatch(sWert, "true|1|-1", RegexOptions.IgnoreCase))
                                sWert = m_Dol.Ueb("UDV", "Ja");
                            else if (Regex.IsMatch(sWert, "false|0", RegexOptions.IgnoreCase))
                                sWert = m_Dol.Ueb("UDV", "Nein");
                            else
                                sWert = "";
                        }
                        else if (oFeldInfo.FeldTyp == "DateTime")
                        {
                            // Date text is cut to its first ten characters, which drops the time
                            // part of the formatted text.
                            if (sWert.Length > 10)
                                sWert = sWert.Substring(0, 10);
                        }
                        CustomProperty p = new CustomProperty();
                        p.Tag = oFeldInfo;
                        p.Category = sFeldGruppe;
                        string pfeilRechts = "►";
                        string pfeilLinks = "◄";
                        // On Windows versions with a major version below 6, plain < and > replace
                        // the triangle arrows.
                        if (Environment.OSVersion.Version.Major < 6)
                        {
                            pfeilRechts = ">";
                            pfeilLinks = "<";
                        }
                        // For a new record, required fields (nichtLeer) are framed by double
                        // arrows, for example "►► Name ◄◄". Other fields and existing records show
                        // the plain name.
                        if (m_fgDatensatzNeu)
                            p.Name = oFeldInfo.nichtLeer ? string.Format("{1}{1} {0} {2}{2}", oFeldInfo.Name, pfeilRechts, pfeilLinks) : oFeldInfo.Name;
                        else
                            p.Name = oFeldInfo.Name;
                        p.Value = sWert;
                        p.IsReadOnly = !oFeldInfo.editierbar;
                        p.Description = oFeldInfo.FeldBeschreibung;

                        p.Visible = oFeldInfo.sichtbar;
                        // Fields with a HierName are filled afterwards by EigFen_HierFelderFuellen
                        // and get no choices here. Other Boolean fields get a dropdown of empty,
                        // Ja and Nein.
                        if (oFeldInfo.HierName != "")
                            fgHierFelderAnwesend = true;
                        else if (oFeldInfo.FeldTyp == "Boolean")
                        {
                            var choices = new string[] { "", m_Dol.Ueb("UDV", "Ja"), m_Dol.Ueb("UDV", "Nein") };
                            p.Choices = new CustomChoices(choices);
                        }

                        if (editierenErlaubt == false)
                            p.IsReadOnly = true;

                        EigFen.Item.Add(p);
                        // The first matching branch picks the one handler attached to the property
                        // just added, which is the last item. Uri type is checked first, then the
                        // control kinds, then plain DateTime fields without selection or reference
                        // SQL. A file picker is attached only when both SQL entries are empty.
                        if (oFeldInfo.FeldTyp == "Uri")
                        {
                            CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_UriOeffnen_OnClick));
                        }
                        else if (oFeldInfo.Steuerelement == "Eingabefeld_mehrzeilig")
                        {
                            CustomProperty cp = this.EigFen.Item[(this.EigFen.Item.Count - 1)];
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_bnTexteditor_OnClick));
                        }
                        else if (oFeldInfo.Steuerelement == "Eingabefeld_Auswahl")
                        {
                            CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_bnWerteAuswahl_OnClick));
                        }
                        else if (oFeldInfo.Steuerelement == "Eingabefeld_Vorschläge")
                        {
                            CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_bnWerteVorschläge_OnClick));
                        }
                        else if (oFeldInfo.Steuerelement == "Eingabefeld_Farbe")
                        {
                            CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_bnFarbe_OnClick));
                        }
                        else if (oFeldInfo.FeldTyp == "DateTime" && oFeldInfo.Auswahl_SQL == "" && oFeldInfo.Referenz_SQL == "")
                        {
                            CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_Kalender_OnClick));
                        }
                        else if (oFeldInfo.Steuerelement == "Eingabefeld_Dateipicker")
                        {
                            if (oFeldInfo.Auswahl_SQL == "" && oFeldInfo.Referenz_SQL == "")
                            {
                                CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                                cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_Dateipicker_OnClick));
                            }
                        }
                        else if (oFeldInfo.Steuerelement == "Eingabefeld_Mehrfachauswahl")
                        {
                            CustomProperty cp = (this.EigFen.Item[(this.EigFen.Item.Count - 1)]);
                            cp.OnClick = (UICustomEventEditor.OnClick)Delegate.Combine(cp.OnClick, new UICustomEventEditor.OnClick(this.EigFen_bnWerteMehrfachAuswahl_OnClick));
                        }
                    }
                }
                // Hierarchy fields are filled only in Schreiben mode, so in read mode they keep
                // their row values.
                if (fgHierFelderAnwesend == true)
                {
                    if (m_ModusAktuell == Modus.Schreiben)
                        EigFen_HierFelderFuellen();
                }
                EigFen.ShowCustomProperties = true;

                // The selection handler is detached around Refresh, so selection changes caused by
                // the rebuild do not reach EigFen_SelectedGridItemChanged. The same is done around
                // the first-item selection below.
                EigFen.SelectedGridItemChanged -= new SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);
                EigFen.Refresh();
                EigFen.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);


                // For existing records the text is grey when read-only and black when editable.
                // New records keep their current colours.
                if (m_fgDatensatzNeu == false)
                {
                    if (editierenErlaubt == false)
                        EigFen.ViewForeColor = Color.FromArgb(75, 75, 75);
                    else
                        EigFen.ViewForeColor = Color.Black;
                    EigFen.LineColor = Color.FromArgb(235, 240, 255);
                }

            }
            catch (Exception ex2)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex2);
                return false;
            }
            // The shown row is remembered only after a successful build. The early-return check at
            // the top of this method compares against it.
            m_DgvZeileInEigFen = dgvZeile;

            if (_logger.IsDebugEnabled)
                _logger.Debug("Selektiere erstes Element im Eigenschaftsfenster");
            // The walk goes from the current selection up to the root, and the root's first child
            // is selected.
            var item = ((PropertyGrid)EigFen).SelectedGridItem;
            while (item.Parent != null)
                item = item.Parent;

            if (item.GridItems.Count > 0)
            {
                EigFen.SelectedGridItemChanged -= new SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);
                EigFen.SelectedGridItem = item.GridItems[0];
                EigFen.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);
            }

            // A new record stops here, with no publishing, tree sync, document count or header
            // update.
            if (m_fgDatensatzNeu)
            {
                return true;
            }

            if (_detailTabellen != null)
            {
                foreach (var strDetailTabelle in _detailTabellen)
                {
                    // For each detail table a two-frame message is sent: the topic
                    // "TableId:DetailTable", then GibMasterBezugswert or, when that is null, the
                    // key value. Table "A" with detail "B" sends topic "A:B". Nothing is sent when
                    // the socket is null.
                    _publisherSocket?.SendMoreFrame($"{m_TabellenInfo.Id}:{strDetailTabelle}").SendFrame(GibMasterBezugswert(strDetailTabelle) ?? m_TabellenInfo.SchluesselWert);
                }
            }

            // The tree sync is skipped when this fill came from a tree click. The flag is cleared
            // after the block, so the next fill syncs again.
            if (m_BaumStrukturKlick == false)
            {
                m_BaumStrukturVorwahlGefunden = false;
                if (BaumStruktur.Nodes.Count > 0)
                {
                    TreeNode oKnoten = BaumStruktur.Nodes[0];
                    // m_BaumStrukturWirdGefuellt is set while BaumStrukturVorwahl searches from
                    // the first root node and is cleared afterwards. If that search finds nothing,
                    // a selected folder node of the current table also counts as found.
                    m_BaumStrukturWirdGefuellt = true;
                    BaumStrukturVorwahl(oKnoten, 1);
                    if (fgNeuaufbauImmer)
                        m_BaumStrukturVorwahlGefunden = false;
                    if (!m_BaumStrukturVorwahlGefunden)
                    {
                        oKnoten = (BaumStruktur.SelectedNode);
                        if (oKnoten != null && oKnoten.Tag != null)
                        {
                            BaumStrukturKnotenInfo oKnotenInfo = oKnoten.Tag as BaumStrukturKnotenInfo;
                            if (oKnotenInfo.Art == BaumStrukturKnotenInfo.eArt.Ordner && oKnotenInfo.TabId == m_TabellenInfo.Id)
                                m_BaumStrukturVorwahlGefunden = true;
                        }
                    }
                    m_BaumStrukturWirdGefuellt = false;
                }
                // The tree is rebuilt when no match was found or a rebuild was forced, and the
                // forced flag is used up here. Without a mother id it is built for this table and
                // key; otherwise it is rebuilt under the parent of the selected node, using that
                // parent's table and key.
                if (m_BaumStrukturVorwahlGefunden == false || m_BaumStrukturAufbauErzwingen == true)
                {
                    m_BaumStrukturAufbauErzwingen = false;
                    try
                    {

                        if (m_TabellenInfo.MutterId == "")
                        {
                            BaumStrukturAufbauen(null, m_TabellenInfo.Id, m_TabellenInfo.SchluesselWert);
                        }
                        else
                        {
                            if (m_TabellenInfo.BezeichnerWert != null && BaumStruktur.SelectedNode != null)
                            {
                                TreeNode oMutterKnoten = BaumStruktur.SelectedNode.Parent;

                                if (oMutterKnoten != null)
                                {
                                    BaumStrukturKnotenInfo oKnotenInfo = oMutterKnoten.Tag as BaumStrukturKnotenInfo;

                                    if (oKnotenInfo != null)
                                        BaumStrukturAufbauen(oMutterKnoten, oKnotenInfo.TabId, oKnotenInfo.SchluesselWert);
                                }
                            }
                        }
                    }
                    catch (Exception ex3)
                    {
                        SYVELIO.MeldungsFenster.Zeigen(ex3.Message);
                        return false;
                    }
                }



            }
            m_BaumStrukturKlick = false;
            // Documents are counted only when a document database is set. Records are matched by
            // their label path, and the query goes to the alternative database when
            // m_fgDokuAlternativ is set.
            if (m_DokuVwgMdb != "")
            {
                // mit Dokumenten
                long lAnzahlDok;
                if (_logger.IsDebugEnabled)
                    _logger.Debug("Ermittle Dokumente zu Datensatz");
                lAnzahlDok = 0L;
                SQL = string.Format("SELECT count(*) as Anzahl FROM T_Dokumente WHERE UDVBezeichnerPfad = '{0}'", BezeichnerPfadErmitteln().AlsTextFuerSql());
                if (_logger.IsDebugEnabled)
                    _logger.Debug("Ermittle Anzahl \"normaler\" Dokumente");
                if (!m_fgDokuAlternativ)
                    ok = m_DBDoku.SQLAbfrage(SQL);
                else
                    ok = m_DBDokuAlternativ.SQLAbfrage(SQL);
                if (!ok)
                    return false;
                if (!m_fgDokuAlternativ)
                {
                    if (m_DBDoku.Reader.Read())
                        lAnzahlDok += Convert.ToInt32(m_DBDoku.Reader["Anzahl"]);
                    m_DBDoku.Reader.Close();
                }
                else
                {
                    if (m_DBDokuAlternativ.Reader.Read())
                        lAnzahlDok += Convert.ToInt32(m_DBDokuAlternativ.Reader["Anzahl"]);
                    m_DBDokuAlternativ.Reader.Close();
                }
                if (_logger.IsDebugEnabled)
                    _logger.DebugFormat("{0} Dokument(e) an Datensatz", lAnzahlDok);
                // For the tables administration table, reference documents of the form "[Tabelle:
                // key]" with names starting "Referenzdokument:" are added. A failure of this
                // second query is ignored, so 2 normal and 3 reference documents give "5
                // Dokumente".
                if (m_TabellenInfo.Id == "Verwaltung > UDV > Tabellen")
                {
                    if (_logger.IsDebugEnabled)
                        _logger.Debug("Ermittle Referenzdokumente in Tabelle \"Verwaltung > UDV > Tabellen\"");
                    SQL = string.Format("SELECT count(*) as Anzahl FROM T_Dokumente WHERE UDVBezeichnerPfad = '[Tabelle: {0}]' AND DateiName LIKE 'Referenzdokument:%'", (m_TabellenInfo.SchluesselWert ?? "").AlsTextFuerSql());
                    if (!m_fgDokuAlternativ)
                    {
                        if (m_DBDoku.SQLAbfrage(SQL) && m_DBDoku.Reader.Read())
                        {
                            lAnzahlDok += Convert.ToInt32(m_DBDoku.Reader["Anzahl"]);
                        }
                    }
                    else
                    {
                        if (m_DBDokuAlternativ.SQLAbfrage(SQL) && m_DBDokuAlternativ.Reader.Read())
                        {
                            lAnzahlDok += Convert.ToInt32(m_DBDokuAlternativ.Reader["Anzahl"]);
                        }

                    }

                    if (_logger.IsDebugEnabled)
                        _logger.DebugFormat("Insgesamt {0} Dokument(e) an Datensatz", lAnzahlDok);
                }
                // Exactly one document uses the singular text, and any other count uses the
                // formatted plural. The icon shows whether the count is zero.
                if (lAnzahlDok == 1L)
                    bnDokuVwg.ToolTipText = m_Dol.Ueb("UDV", "1 Dokument");
                else
                    bnDokuVwg.ToolTipText = string.Format(m_Dol.Ueb("UDV", "{0} Dokumente"), lAnzahlDok);
                if (lAnzahlDok == 0L)
                    bnDokuVwg.Image = Resources.DokusKeine16x16;
                else
                    bnDokuVwg.Image = Resources.DokusVorhanden16x16;
            }

            // For the reference document table a separate count from m_DBReferenzDoku overwrites
            // the tooltip and icon set above.
            if (m_ReferenzDokuVwgMdb != "" && m_TabellenInfo.Tabelle == "T_Vwg_Referenzdokumente")
            {
                if (_logger.IsDebugEnabled)
                    _logger.Debug("Ermittle Anzahl von Referenzanleitungen (oder so..)");
                //gibts auch Referenzdoks?
                SQL = string.Format("SELECT count(*) as Anzahl FROM T_Dokumente WHERE UDVBezeichnerPfad = '{0}'", BezeichnerPfadErmitteln().AlsTextFuerSql());
                ok = m_DBReferenzDoku.SQLAbfrage(SQL);
                if (!ok)
                    return false;
                if (m_DBReferenzDoku.Reader.Read())
                {
                    long lAnzahlDok = Convert.ToInt32(m_DBReferenzDoku.Reader["Anzahl"]);
                    m_DBReferenzDoku.Reader.Close();
                    if (_logger.IsDebugEnabled)
                        _logger.DebugFormat("{0} Referenzanleitungen an Datensatz", lAnzahlDok);
                    if (lAnzahlDok == 1L)
                        bnDokuVwg.ToolTipText = m_Dol.Ueb("UDV", "1 Dokument");
                    else
                        bnDokuVwg.ToolTipText = string.Format(m_Dol.Ueb("UDV", "{0} Dokumente"), lAnzahlDok);
                    if (lAnzahlDok == 0L)
                        bnDokuVwg.Image = Resources.DokusKeine16x16;
                    else
                        bnDokuVwg.Image = Resources.DokusVorhanden16x16;
                }
            }

            // The header reads "Bezeichner: long label" when a label value exists and a row is
            // shown. Otherwise it shows the translated "Eigenschaften".
            if (!string.IsNullOrEmpty(m_TabellenInfo.BezeichnerWert) && m_DgvZeileInEigFen != null)
            {
                labelEigFen.Text = m_TabellenInfo.Bezeichner + ": " + m_TabellenInfo.BezeichnerLangWert;
            }
            else
            {
                labelEigFen.Text = m_Dol.Ueb("UDV", "Eigenschaften");
            }
            if (_logger.IsDebugEnabled)
                _logger.Debug("Setze Fokus auf DataGrid");
            // Focus goes back to the grid after the panel is filled.
            dataGridView1.Focus();

            // An open document form is refreshed so that it lists the documents of the new record.
            if (m_FormDoku != null && m_FormDoku.m_fgFormGeoeffnet)
                m_FormDoku.DokumenteAnzeigen();
            if (_logger.IsDebugEnabled)
                _logger.Debug("EigFen_Fuellen() beendet");
            return true;

        }

        /// <summary>
        /// Collects each distinct HierName over all fields and calls EigFen_HierFeldFuellen once
        /// per name, stopping at the first false. It returns true outside Schreiben mode or when no
        /// field has a HierName. The dictionary serves as a set, and its stored bool is never read.
        /// </summary>
        private bool EigFen_HierFelderFuellen()
        {
            var result = true;

            if (m_ModusAktuell != Modus.Schreiben)
                return true;

            var hierFelder = new Dictionary<string, bool>();
            foreach (DictionaryEntry de in m_MapFeldInfo)
            {
                FeldInfo pFeldInfo = (FeldInfo)de.Value;
                if (pFeldInfo.HierName != "")
                {
                    if (hierFelder.TryGetValue(pFeldInfo.HierName, out var enabled) == false)
                        hierFelder[pFeldInfo.HierName] = result;
                }
            }

            if (hierFelder.Count == 0)
                return true;

            foreach (var setter in hierFelder)
            {
                result = EigFen_HierFeldFuellen(setter.Key);
                if (result == false)
                    return false;
            }

            return true;
        }

    }
}
