/*
 * Handles several actions of the main form's data grid: copying a chosen key value into
 * hierarchically linked fields, writing date and time editor results back into the current cell,
 * clearing the table filter, showing binary cells as hex, exporting the visible grid to Excel, and
 * starting a new record. The hierarchy handler gathers the current row's values, loads the
 * selected field's hierarchy rows from the database, shows a selection dialog, and then updates or
 * inserts each chosen value before mirroring it into the grid and the property window. New-record
 * mode toggles a set of controls and then fills the property window from the table's new-record
 * SQL, which may hold several statements. Helper methods replace the ^Id, ^MutterId and ^StufeN
 * placeholders in SQL text. The methods share m_TabellenInfo, m_MapFeldInfo and the database
 * objects m_DB and m_DBPara, whose readers are closed after reading.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;

using System.Data;
using System.Data.Common;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;

using log4net;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Formular Haupt des UDV
    /// </summary>
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// btnHierFeld_Click ermittelt die Feldhierarchien und ändert ggf. die FormFelderHierarchisch
        /// In der FormFelderHierarchisch kann der Anwender zum Schlüsselfeld synonyme Felder wählen,
        /// die ebenfalls den Wert des Schlüsselfeld bekommen sollen.
        /// </summary>
        private void btnHierFeld_Click(object sender, EventArgs e)
        {
            // These locals are reused across both phases of the method; sName is filled by
            // reference through FeldNameAusAlias, so it holds whichever alias was resolved last.
            string sAlias = "";
            string sName = "";
            string sWert = "";
            bool fgReferenzfeld = false;
            string sReferenzSQL = "";
            bool fgDatenAnzeigeAutomatischAktuell = false;
            // alle Feldnamen und Feldwerte in der Eigenschaftsbox
            Dictionary<string, string> dictFeldNameUndWert = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Hierarchien und Schlüsselfelder im Dictionary suchen
            // Eigenschaften in der FGrid_Struktur auswerten und in die Service-Struktur bringen
            foreach (DataGridViewCell dgvzelle in m_DgvZeileInEigFen.Cells)
            {
                // The column header shows the alias, and FeldNameAusAlias turns it into the field
                // name used as the dictionary key.
                sAlias = dataGridView1.Columns[dgvzelle.ColumnIndex].HeaderText;
                FeldNameAusAlias(sAlias, ref sName);
                // FormattedValue is stored, so each field keeps its displayed, trimmed text rather
                // than the raw cell value.
                sWert = dgvzelle.FormattedValue.ToString().Trim();
                // Add throws if two columns resolve to the same field name, and the dictionary
                // ignores case when comparing names.
                dictFeldNameUndWert.Add(sName, sWert);
            } // foreach
            // The dialog is created before the query so that each hierarchy row can be appended
            // straight to its m_FeldInfo list.
            FormFelderHierarchisch fFeldH = new FormFelderHierarchisch(this);

            // das im DataGridView gewählte Feld suchen
            DataGridViewCell dgvz = dataGridView1.CurrentCell;
            // The current cell decides which field's hierarchy is loaded below.
            sAlias = dataGridView1.Columns[dgvz.ColumnIndex].HeaderText;
            FeldNameAusAlias(sAlias, ref sName);

            // Linear search by alias for the AutoRefresh flag; with no match the flag stays false
            // and no reload is scheduled later.
            foreach (DictionaryEntry dictionaryEntry in m_MapFeldInfo)
            {
                FeldInfo feldInfo = (FeldInfo)dictionaryEntry.Value;
                if (feldInfo.FeldAlias == sAlias)
                {
                    fgDatenAnzeigeAutomatischAktuell = feldInfo.AutoRefresh;
                    break;
                }
            }

            // die Feldhierarchie für die Tabel ermitteln und an FormFelderHierarchisch übergeben - nur für das gewählte Feld
            string sql = string.Format("SELECT * FROM T_Sachdaten_Felder_Hierarchie " +
                                       "WHERE TabellenId = '{0}' " +
                                       "AND Name in ( SELECT Name   " +
                                                    "FROM T_Sachdaten_Felder_Hierarchie   " +
                                                    "WHERE FeldName = '{1}' )" +
                                       "ORDER BY Stufe", (m_TabellenInfo.Id ?? "").Replace("'", "''"), (sName ?? "").Replace("'", "''"));
            // The query returns every hierarchy row of this table that belongs to a hierarchy
            // group containing the selected field, ordered by Stufe; single quotes in both values
            // are doubled before formatting.
            m_DBPara.SQLAbfrage(sql);
            while (m_DBPara.Reader.Read())
            {
                FeldHierInfo feldHier = new FeldHierInfo();
                feldHier.Name = m_DBPara.Reader["Name"].ToString().Trim();
                feldHier.FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                // The indexer throws if a hierarchy field has no column in the current row,
                // because every FeldName must be a key of dictFeldNameUndWert.
                feldHier.FeldWert = dictFeldNameUndWert[feldHier.FeldName];
                // m_fgDBMSAlternativ picks the alternative selection and reference SQL columns
                // instead of the standard ones.
                feldHier.SQL = m_fgDBMSAlternativ ? m_DBPara.Reader["SQL_Auswahl_Alternativ"].ToString().Trim() : m_DBPara.Reader["SQL_Auswahl"].ToString().Trim();
                feldHier.ReferenzSQL = m_fgDBMSAlternativ ? m_DBPara.Reader["SQL_Referenz_Alternativ"].ToString().Trim() : m_DBPara.Reader["SQL_Referenz"].ToString().Trim();
                feldHier.Stufe = Convert.ToInt16(m_DBPara.Reader["Stufe"]);
                // ebenfalls die Weitergehenden Informationen über das Feld laden
                FeldInfo feld = (FeldInfo)m_MapFeldInfo[feldHier.FeldName];
                // When the field has no FeldInfo, alias and description stay unset on the
                // hierarchy entry.
                if (feld != null)
                {
                    feldHier.FeldAlias = feld.FeldAlias;
                    feldHier.FeldBeschreibung = feld.FeldBeschreibung;
                }
                // A level-1 row with reference SQL switches the whole save phase into reference
                // mode; if several rows qualify, the last one's SQL is kept.
                if (feldHier.Stufe == 1 && feldHier.ReferenzSQL != "")
                {
                    fgReferenzfeld = true;
                    sReferenzSQL = feldHier.ReferenzSQL;
                }
                fFeldH.m_FeldInfo.Add(feldHier);
            }
            // The reader is closed before the modal dialog opens, so m_DBPara can run other
            // queries meanwhile.
            m_DBPara.Reader.Close();
            if (fFeldH.ShowDialog() == DialogResult.OK)
            {
                DataGridViewCell Zelle;
                List<string> Referenzwerte = new List<string>();

                // Schlüsselfeldwert des gewälten Feldes ermitteln - ggf. für Referenzen mit dem Schlüsselfeldwert die reale ID ermitteln
                string strSchlüsselFeldWert = "";
                // The key value comes from the current data row, not from the property window.
                FeldInfo fi = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.SchluesselFeld];
                strSchlüsselFeldWert = (string)m_DataGridZeile[fi.Name];
                // For a key field with reference SQL, ReferenzFeldAufloesen turns the shown value
                // into the stored one before it is used in updates or inserts.
                if (fi.Referenz_SQL != "")
                {
                    strSchlüsselFeldWert = ReferenzFeldAufloesen(fi, strSchlüsselFeldWert);
                } // wenn Referenz, dann Sachdatenwert suchen 

                // m_Ausgabe pairs each chosen alias with the value the user picked for it.
                foreach (KeyValuePair<string, string> kvp in fFeldH.m_Ausgabe)
                {
                    sAlias = kvp.Key;
                    sWert = kvp.Value;
                    if (!fgReferenzfeld)
                    {
                        // A failed update aborts the loop, so entries already handled stay written
                        // and later ones are skipped.
                        if (!FeldUpdate(sAlias, sWert, strSchlüsselFeldWert, true))
                        {
                            return;
                        }
                        // Zero affected rows means the target has no row for this key yet, so the
                        // value is inserted together with the key instead.
                        if (m_DB.DatensaetzeBetroffen == 0)
                        {
                            FeldNameAusAlias(sAlias, ref sName);
                            if (!m_MapFeldInfo.ContainsKey(sName))
                            {
                                SYVELIO.MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Feld '{0}' nicht definiert!"), sAlias));
                                return;
                            }
                            FeldInfo fi2 = (FeldInfo)m_MapFeldInfo[sName];
                            // The key literal depends on the key type: text types get quotes
                            // unless already quoted, so O'Neil becomes 'O''Neil'; Guid keys go
                            // through Allgemein.SQLGuidListe; any other type stays as written.
                            if (Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "String|Object|Uri", RegexOptions.IgnoreCase))
                            {
                                if(strSchlüsselFeldWert != "" && strSchlüsselFeldWert.Substring(0, 1) != "'")
                                    strSchlüsselFeldWert = "'" + strSchlüsselFeldWert.Replace("'", "''") + "'";
                            }
                            else if (Regex.IsMatch(m_TabellenInfo.SchluesselFeld_Typ, "Guid", RegexOptions.IgnoreCase))
                            {
                                strSchlüsselFeldWert = Allgemein.SQLGuidListe(strSchlüsselFeldWert);
                            }

                            string wert2 = sWert;
                            // Only text-like field types are quoted; other values go into the
                            // INSERT verbatim, and an empty value there is written as NULL.
                            if (Regex.IsMatch(fi2.FeldTyp, "String|Object|Uri", RegexOptions.IgnoreCase))
                               wert2 = "'" + (sWert ?? "").Replace("'", "''") + "'";
                            else if (string.IsNullOrEmpty(sWert))
                               wert2 = "NULL";

                            // The column name with delimiters is needed in the INSERT, unlike the
                            // plain name used for the lookup above.
                            FeldNameMitTrennerAusAlias(sAlias, ref sName);
                            // With key 'abc' and text value x this yields INSERT INTO table ( key,
                            // column ) VALUES( 'abc', 'x' ), split over three lines.
                            sql = string.Format("INSERT INTO {0}\n( {1}, {2} )\nVALUES( {3}, {4} )"
                                                , new object[] { m_TabellenInfo.TabelleMitTrenner
                                                    , m_TabellenInfo.SchluesselFeldMitTrenner
                                                    , sName
                                                    , strSchlüsselFeldWert
                                                    , wert2 });
                            // A failed insert stops the remaining entries as well.
                            if (!m_DB.SQLAktion(sql))
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        // In reference mode nothing is written per field; the values are collected
                        // in dialog order and handed to FeldUpdateHierRef in one call afterwards.
                        Referenzwerte.Add(sWert);
                    }
                    // 2023-09-04 Änderung, Wert wird auch in die im DGV editierte Zelle gesetzt
                    Zelle = dataGridView1.CurrentCell;
                    // The grid cell of the same row whose header equals the alias is updated; an
                    // empty value is stored as DBNull so the cell shows as empty.
                    foreach (DataGridViewCell dgvz2 in dataGridView1.Rows[Zelle.RowIndex].Cells)
                    {
                        if (dataGridView1.Columns[dgvz2.ColumnIndex].HeaderText == sAlias)
                        {
                            if (sWert == string.Empty)
                            {
                                dgvz2.Value = DBNull.Value;
                            }
                            else
                            {
                                dgvz2.Value = sWert;
                            }
                            break;
                        }
                    }
                    // The property window gets the same value, so grid and window stay in step.
                    EigFen_FeldWertSetzen(sAlias, sWert);
                }
                if (fgReferenzfeld)
                {
                    // FeldUpdateHierRef receives the level-1 reference SQL, all collected values
                    // and the resolved key; failure ends the method before the grid is refreshed.
                    if (!FeldUpdateHierRef(sReferenzSQL, Referenzwerte, strSchlüsselFeldWert))
                    {
                        return;
                    }

                    // TabelleAsynchronNeuLaden() darf nur gestartet werden, wenn DB-Zeilen betroffen sind
                    if (fgDatenAnzeigeAutomatischAktuell && m_DB.DatensaetzeBetroffen > 0)
                    {
                        // BeginInvoke queues the reload on the UI thread, so it runs after this
                        // click handler has finished.
                        BeginInvoke(new MethodInvoker(TabelleAsynchronNeuLaden));
                    }
                }
                // hat den Vorteil von Focus im DGV und grüner Zelle und nicht im 'EigFen'
                dataGridView1_SteuerEleDynEntfernen();
                Zelle = dataGridView1.CurrentCell;
                // The cell's shown value becomes the stored value-before-edit, matching what the
                // cell displays after the updates.
                m_ZellenWertVorEdit = (string)Zelle.FormattedValue;
                dataGridView1.CurrentCell = null; // workaround rausnehmen dann springt der cureent-Cell-Indikator nicht richtigt
                dataGridView1.CurrentCell = Zelle; // workaround rausnehmen dann springt der cureent-Cell-Indikator nicht richtigt
                dataGridView1.RefreshEdit();
            }
        }


        #region DataGridView - Steuer-Elemente für bestimmte Feldtypen
        /// <summary>
        /// An unset TimeEdit reports the default DateTime; that case clears the cell to DBNull and
        /// records an empty edit value, while any other time copies the editor's text into both.
        /// </summary>
        private void timeEdit_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.TimeEdit edit = (DevExpress.XtraEditors.TimeEdit)sender;
            // ansonsten ist DateTime immer Today
            if (edit.Time != new DateTime())
            {
                dataGridView1.CurrentCell.Value = ((Control)sender).Text;
                m_ZellenWertNachEdit = ((Control)sender).Text;
            }
            else
            {
                dataGridView1.CurrentCell.Value = DBNull.Value;
                m_ZellenWertNachEdit = string.Empty;
            }
        } // Leave


        /// <summary>
        /// The editor's MinValue marks an empty date: the cell then gets DBNull and the recorded
        /// edit value is empty, otherwise both take the editor's text.
        /// </summary>
        private void dtpDatum_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.DateEdit edit = (DevExpress.XtraEditors.DateEdit)sender;
            if (edit.DateTime != edit.Properties.MinValue)
            {
                dataGridView1.CurrentCell.Value = ((Control)sender).Text;
                m_ZellenWertNachEdit = ((Control)sender).Text;
            }
            else
            {
                dataGridView1.CurrentCell.Value = DBNull.Value;
                m_ZellenWertNachEdit = string.Empty;
            }
        } // dtpDatum_Leave
        #endregion

        #region Filter-Ereignisse

        /// <summary>
        /// Clearing only marks the table's filter definition inactive and refills the grid with an
        /// empty filter string; a table without a filter definition is left untouched.
        /// </summary>
        private void bnFilterLoeschen_Click(object sender, EventArgs e)
        {
            // nur wenn eine Filter definiert wurde
            if (m_MapFilterDefinitionen.ContainsKey(m_TabellenInfo.Id))
            {
                ((FilterDefinition)m_MapFilterDefinitionen[m_TabellenInfo.Id]).m_aktiv = false;
                DataGridFuellen("", false);
            }
        } // bnFilterLoeschen_Click


        /// <summary>
        /// The status-bar filter entry does the same as the clear-filter button.
        /// </summary>
        private void StatusFilter_Click(object sender, EventArgs e)
        {
            bnFilterLoeschen_Click(sender, e);
        } // StatusFilter_Click
        #endregion

        #region Navigationskontrolle, Cell_Edit

        /// <summary>
        /// With tagging active, the replace button is enabled on entering the tag column and
        /// disabled on entering any other column, but only outside write mode; in write mode its
        /// state is left alone.
        /// </summary>
        private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (_tagManager.Aktiviert && dataGridView1.Columns[e.ColumnIndex].HeaderText == _tagManager.SpaltenName)
            {
                if (m_ModusAktuell != Modus.Schreiben)
                {
                    bnErsetzen.Enabled = true;
                }
            }
            else if (_tagManager.Aktiviert && dataGridView1.Columns[e.ColumnIndex].HeaderText != _tagManager.SpaltenName && m_ModusAktuell != Modus.Schreiben)
            {
                bnErsetzen.Enabled = false;
            } // if gemarkerte Zeilen anzeigen
            // Every cell entry refills the property window for the current row, even when the row
            // has not changed.
            EigFen_Fuellen(dataGridView1.CurrentRow, false); // ohne Steuer-Elemente Leave, wie Image-Edit zu entfernen !!!
        } // dataGridView1_CellEnter


        /// <summary>
        /// DebuggerStepThrough keeps the debugger from stepping into this handler, which the grid
        /// calls for every painted cell.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void dataGridView1_CellFormatting(object sender,
            DataGridViewCellFormattingEventArgs e)
        {
            // Header cells have row index -1 and are skipped.
            if (e.RowIndex > -1)
            {
                if (dataGridView1.Columns[e.ColumnIndex].ValueType == typeof(byte[]))
                {
                    if (e.Value != null)
                    {
                        byte[] binaryValue = (byte[])e.Value;
                        // Binary values are shown as hex digits without separators, e.g. bytes
                        // 0x0A and 0xFF become 0AFF; a null value leaves the grid's default
                        // formatting in place.
                        e.Value = BitConverter.ToString(binaryValue).Replace("-", string.Empty);
                        e.FormattingApplied = true;
                    }
                    else
                    {
                        e.FormattingApplied = false;
                    }
                } // if byte[]
            }
        }// dataGridView1_CellFormatting
        #endregion

        #region Excel-Export

#pragma warning disable MA0051 // Methode ist zu lang
        /// <summary>
        /// Builds a DataTable from the visible grid columns in display order, keeps a parallel list
        /// of column types and formats, and then writes either an extended Excel file or a plain
        /// xlsx.
        /// </summary>
        private void bnExcel_Click(object sender, EventArgs e)
        {
            try
            {
                using (new SYVELIO.WarteMausZeiger(this))
                {
                    DataTable Tabelle = new DataTable();
                    List<(Type Type, string Format)> Typen = new List<(Type Type, string Format)>();

                    // 2021-05-26: Nachbau DataGridView.setOrdinalForColumns
                    SortedDictionary<int, int> dictionary = new SortedDictionary<int, int>();
                    // The dictionary is keyed by DisplayIndex so that enumerating it yields
                    // display order; a column with Index 0 shown third is stored as key 2, value
                    // 0.
                    foreach (DataGridViewColumn dc in dataGridView1.Columns)
                    {
                        if (dc.Visible) // nur sichtbare Spalten verarbeiten
                        {
                            dictionary.Add(dc.DisplayIndex, dc.Index); // umgedrehtes Dictionary um es nach keys und nicht values sortieren zu können
                        }
                    }

                    List<string> XMLSpaltenGruppen = new List<string>();
                    List<int> ExportSpalten = new List<int>();

                    foreach (KeyValuePair<int, int> kp in dictionary)
                    {
                        string HeaderText = dataGridView1.Columns[kp.Value].HeaderText;
                        string FeldName = string.Empty;
                        FeldNameAusAlias(HeaderText, ref FeldName);
                        // Columns without FeldInfo are skipped, except the tag column, which gets
                        // a made-up Boolean FeldInfo in group 00-Marker.
                        FeldInfo fi = (FeldInfo)m_MapFeldInfo[FeldName];

                        // Problemfeld: T_BO_PRUEFER - Spalte: "Markerspalte"
                        if (fi == null)
                        {
                            if (HeaderText == _tagManager.SpaltenName)
                            {
                                fi = new FeldInfo { FeldAlias = HeaderText, FeldTyp = "Boolean", FeldGruppe = "00-Marker" };
                            }
                            else
                            {
                                continue;
                            }
                        }

                        // XMLSpaltenGruppen, Typen, Tabelle.Columns and ExportSpalten grow
                        // together, so position n in each refers to the same exported column.
                        XMLSpaltenGruppen.Add(fi.FeldGruppe);

                        // Reference fields are exported as String because the grid shows their
                        // resolved text; other fields use System plus FeldTyp, e.g. Decimal gives
                        // System.Decimal, with the field's format.
                        if (String.IsNullOrEmpty(fi.Referenz_SQL))
                        {
                            if (Regex.IsMatch(fi.Format ?? String.Empty, @"^[FN]0$'"))
                            {
                                Typen.Add((Type.GetType("System.Int32"), fi.Format));
                            }
                            else
                            {
                                Typen.Add((Type.GetType("System." + fi.FeldTyp), fi.Format ?? String.Empty));
                            }
                        }
                        else
                        {
                            Typen.Add((Type.GetType("System.String"), string.Empty));
                        }

                        // The DataTable column itself is untyped; the real types travel to the
                        // exporter in Typen.
                        Tabelle.Columns.Add(HeaderText);
                        ExportSpalten.Add(kp.Value);
                    }

                    // Each grid row becomes one table row, with values taken by the grid column
                    // indexes saved in ExportSpalten.
                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        DataRow Zeile = Tabelle.NewRow();
                        int Spalte = 0;
                        // Row values follow the same display order as the header columns built
                        // above, leaving out skipped columns.
                        foreach (int j in ExportSpalten)
                        {
                            String Text = dataGridView1.Rows[i].Cells[j].FormattedValue.ToString();
                            // Empty display text is exported as DBNull rather than as an empty
                            // string.
                            Zeile[Spalte] = !String.IsNullOrEmpty(Text) ? Text : DBNull.Value;
                            Spalte++;
                        }
                        Tabelle.Rows.Add(Zeile);
                    } // for

                    // The exporter gets the table, the column types, the sheet and file names
                    // built from the table title, and the metadata values.
                    SYVELIO.ExcelXMLSchreiben exp = new SYVELIO.ExcelXMLSchreiben();
                    exp.DataTable = Tabelle;
                    exp.Typen = Typen;
                    exp.EinTabellenBlattName = m_TabellenInfo.Titel;
                    exp.EinDateiName = string.Format("UDV-Export_{0}.xlsx", m_TabellenInfo.Titel);
                    exp.EinMetadatenAusgeben = true;
                    exp.EinMetadatumKunde = m_Kunde;
                    exp.EinMetadatumThema = m_TabellenInfo.Titel;
                    exp.EinMetadatumZugehoerigkeit = TabellenHierarchieErmitteln();

                    // Spaltenkopf vertikal oder horizontal
                    Spaltenkopfausrichtung Ausrichtung;
                    // Alignment values from VertikalLinks upward in the enum order turn the column
                    // headers vertical; tables without a stored alignment keep horizontal headers.
                    if (m_Spaltenkopfausrichtungen.TryGetValue(m_TabellenInfo.Id, out Ausrichtung))
                    {
                        if (Ausrichtung >= Spaltenkopfausrichtung.VertikalLinks)
                        {
                            exp.SpaltenUeberschriftVertikal = true;
                        }
                    }

                    // für neue Metadatenblatt solange "false"
                    exp.EinMetadatenAusgeben = false;

                    // Parameter für den Ablauf des Reportes
                    bool fgErweiterterExport = false;
                    string sql = "";
                    // GibParAllg writes the general parameter into sql; trimmed 1, JA or TRUE in
                    // any case enables it, so " ja " counts as on and anything else as off.
                    GibParAllg("Erweiterter Excel-Export > Aktivieren", ref sql, false);
                    if (sql.Trim() == "1" || sql.Trim().ToUpper() == "JA" || sql.Trim().ToUpper() == "TRUE")
                    {
                        // nur wenn True soll auch der Erweiterte Excel-Export wirklich verwendet werden ansonsten nicht
                        fgErweiterterExport = true;
                    }
                    // Inside this branch fgErweiterterExport is true, so both following checks
                    // pass whatever the grouping setting is; grouping only changes the flag passed
                    // to ErweiterterExcelExport.
                    if (fgErweiterterExport)
                    {
                        // wird durchgeführt, wenn der 'Erweiterter Excel-Export' und 'Gruppierung' aktiviert sind
                        bool fgGruppierung = false;
                        string sGruppierung = "";
                        // The grouping parameter accepts the same values as the activation
                        // parameter.
                        GibParAllg("Erweiterter Excel-Export > Gruppierung", ref sGruppierung, false);
                        if (sGruppierung.Trim() == "1" || sGruppierung.Trim().ToUpper() == "JA" || sGruppierung.Trim().ToUpper() == "TRUE")
                        {
                            fgGruppierung = true;
                        }

                        // 1.Step: die Excel-Datei wird initial angelegt und geschlossen
                        if (fgGruppierung | fgErweiterterExport)
                        {
                            exp.EinExcelStarten = false;
                            exp.EinDialogSpeichernUnter = false; // Export im Hintergrund, da es ansonsten für den Anwender verwirrend wäre und die Datei somit doppelt gespeichert werden muss
                        }
                        // The file is written first, without starting Excel or showing a save
                        // dialog, because the extended step then works on that saved file.
                        exp.ErzeugeExcelXml();

                        // 2. CreateExtendedData: Die Gruppierung, Stilarten und Formelfelder werden in die Datei geschrieben
                        if (fgGruppierung | fgErweiterterExport)
                        {
                            // The constructor itself writes groups, styles and formula fields into
                            // the file; the object is not kept afterwards.
                            ErweiterterExcelExport Erw = new ErweiterterExcelExport(this, dataGridView1, exp, m_TabellenInfo.Id, true, Color.Transparent,
                                false, XMLSpaltenGruppen, fgErweiterterExport, fgGruppierung);
                        }
                    }
                    else
                    {
                        // Without the extended export the exporter writes the xlsx directly using
                        // its own start and dialog defaults.
                        exp.ErzeugeXlsx();
                    }
                } // WarteMausZeiger
            }
            catch (Exception exc)
            {
                // Any failure of the export is shown in a message window instead of being passed
                // on.
                SYVELIO.MeldungsFenster.Zeigen(exc);
            }
        } // bnExcel_Click
#pragma warning restore MA0051 // Methode ist zu lang
        #endregion

        #region Datensatz_Neu

        /// <summary>
        /// Each control state is inverted rather than set, so calls must alternate between true and
        /// false; entering returns early if the new-record button is already hidden, which prevents
        /// a double switch.
        /// </summary>
        private void DatensatzNeuEinstellen(bool fgEinstellen)
        {
            if (fgEinstellen)
            {
                if (!bnDatensatzNeu.Visible) return;
                labelEigFen.BackColor = Color.LightGreen;
                labelEigFen.ForeColor = Color.Black;
                labelEigFen.Text = string.Format(m_Dol.Ueb("     neuer Datensatz:") + " {0}  ", m_TabellenInfo.Bezeichner);
                labelEigFen.Image = Properties.Resources.Stift16x16;
                // The property window's line colour is saved here and restored when the mode is
                // left.
                m_EigFen_LineColor = EigFen.LineColor;
                EigFen.LineColor = Color.LightGreen;
                timer1.Start();
            }
            else
            {
                labelEigFen.BackColor = Color.Transparent;
                labelEigFen.ForeColor = Color.White;
                labelEigFen.Text = m_Dol.Ueb("Eigenschaften");
                labelEigFen.Image = null;
                EigFen.LineColor = m_EigFen_LineColor;
                timer1.Stop();
            }
            bnDatensatzNeu.Visible = !bnDatensatzNeu.Visible;
            bnExcelEigFen.Visible = !bnExcelEigFen.Visible;
            bnDatensatzOk.Enabled = !bnDatensatzOk.Enabled;
            bnDatensatzVerwerfen.Enabled = !bnDatensatzVerwerfen.Enabled;
            dataGridView1.Enabled = !dataGridView1.Enabled;
            BaumTabellen.Enabled = !BaumTabellen.Enabled;
            BaumStruktur.Enabled = !BaumStruktur.Enabled;
            StatusEditModus.Enabled = !StatusEditModus.Enabled;
            StatusFilter.Enabled = !StatusFilter.Enabled;
            // The new-record flag flips together with the controls, and the property window is
            // only refilled when the mode is being entered.
            m_fgDatensatzNeu = !m_fgDatensatzNeu;
            // das EigFen (PropertyGrid) muss neu angelegt werden, wenn der Modus ausgeschaltet wird
            if (m_fgDatensatzNeu)
            {
                EigFen_Fuellen(m_DgvZeileInEigFen, false); // neuer Datensatz, des EigFen aus dem SQL-Statement DS_Eigenschaften_Anlegen füllen
            }
        } // DatensatzNeuEinstellen


        /// <summary>
        /// Enters new-record mode, blanks every non-editable field, and then runs the table's
        /// new-record SQL to preset field values.
        /// </summary>
        private void bnDatensatzNeu_Click(object sender, EventArgs e)
        {
            try
            {
                DatensatzNeuEinstellen(true);

                // restliche Felder, die nicht bearbeitbar sind mit neutralem Wert initialisieren, danach einige Werte anpassen (siehe DS_AnlegenGeneigt)
                foreach (DictionaryEntry dictionaryEntry in m_MapFeldInfo)
                {
                    FeldInfo FnameNeu = (FeldInfo)dictionaryEntry.Value;
                    if (!FnameNeu.editierbar)
                    {
                        // Blanking first keeps non-editable fields from showing values of the
                        // previously selected row.
                        EigFen_FeldWertSetzen(FnameNeu.Name, "");
                    }
                }

                // Without new-record SQL only the blanked fields remain; otherwise the key value
                // is reset before the statements run.
                if (string.IsNullOrEmpty(m_TabellenInfo.SQL_Neu)) return;
                m_TabellenInfo.SchluesselWert = "";
                // The SQL is split at # into several statements, so SELECT a FROM t#SELECT b FROM
                // u runs as two queries one after the other.
                Regex rg = new Regex(@"(?<!(\s|\W)+'.*[^'])#"); // Split ausserhalb von Zeichenketten
                foreach (string sSQLText in rg.Split(m_TabellenInfo.SQL_Neu))
                {
                    string sql = sSQLText;
                    // ^MutterId is replaced only when the table has a parent id, and general
                    // placeholders are replaced afterwards.
                    if (m_TabellenInfo.MutterId != "") sql = ErsetzeMutterId(sSQLText, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
                    sql = PlatzhalterErsetzen(sql);
                    // A failed query stops the remaining statements; fields already set keep their
                    // values.
                    if (!m_DB.SQLAbfrage(sql)) return;
                    DbDataReader reader = m_DB.Reader;
                    // Only the first result row is used; each column is matched case-insensitively
                    // to a FeldName, and columns matching no field are ignored.
                    if (reader.Read())
                    {
                        // Join (INNER)
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string Feldname = reader.GetName(i);
                            // Eigenschaften einzeln auswerten und in die Service-Struktur bringen, DBNull ist bereits unter reader abgefangen
                            string sWert = reader[Feldname].ToString();
                            foreach (DictionaryEntry dictionaryEntry in m_MapFeldInfo)
                            {
                                FeldInfo FnameNeu = (FeldInfo)dictionaryEntry.Value;
                                if (string.Compare(Feldname, FnameNeu.FeldName, true) == 0)
                                {
                                    // A later statement overwrites values set by an earlier one
                                    // for the same field.
                                    EigFen_FeldWertSetzen(FnameNeu.Name, sWert);
                                    break;
                                }
                            }
                        }
                        // The reader is closed after a row was read, and likewise in the empty
                        // case.
                        reader.Close();
                    }
                    else
                    {
                        // Join (Left)
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // With no result row, every field named by a result column is set to
                            // empty instead.
                            string Feldname = reader.GetName(i);
                            foreach (DictionaryEntry dictionaryEntry in m_MapFeldInfo)
                            {
                                FeldInfo FnameNeu = (FeldInfo)dictionaryEntry.Value;
                                if (string.Compare(Feldname, FnameNeu.FeldName, true) == 0)
                                {
                                    EigFen_FeldWertSetzen(FnameNeu.Name, "");
                                    break;
                                }
                            }
                        }
                        reader.Close();
                    }
                } // foreach
            } 
            catch (Exception exc)  
            {
                SYVELIO.MeldungsFenster.Zeigen(exc);
            }
        } // bnDatensatzNeu_Click


        /// <summary>
        /// ErsetzePlatzhalterInHierarchieSql ersetzt in der Hierarchie-SQL-Zeichenkette
        /// die Schlüssel-Platzhalter n eines neuen Datenssatzes
        /// </summary>
        private string ErsetzePlatzhalterInHierarchieSql(string sql, System.Collections.IEnumerable stufenWerte)
        {
            // General placeholders are replaced first, then ^Id with the key value, ^MutterId with
            // the parent value, and finally ^Stufe1, ^Stufe2 and so on with the level values in
            // order.
            sql = PlatzhalterErsetzen(sql);
            // For the key types listed here the regex also takes in optional quotes around ^Id, so
            // ^Id and '^Id' both end as one quoted literal; otherwise a numeric key such as 42
            // goes in bare.
            if (m_TabellenInfo.SchluesselFeld_Typ.In(new[] { "String", "Object" }))
                sql = Regex.Replace(sql, @"'?\^Id'?", "'" + m_TabellenInfo.SchluesselWert.AlsTextFuerSql() + "'");
            else
                sql = sql.Replace("^Id", ZahlOderSqlText(m_TabellenInfo.SchluesselWert));

            // ^MutterId follows the same rule, using the parent field's type.
            if (m_TabellenInfo.MutterIdFeld_Typ.In(new[] { "String", "Object" }))
                sql = Regex.Replace(sql, @"'?\^MutterId'?", "'" + m_TabellenInfo.MutterIdWert.AlsTextFuerSql() + "'");
            else
                sql = sql.Replace("^MutterId", ZahlOderSqlText(m_TabellenInfo.MutterIdWert));

            // Without level values only the key and parent placeholders are replaced.
            if (stufenWerte == null) return sql;
            // The counter starts at 1 so that the first value fills ^Stufe1.
            int nähme = 1;
            foreach (string stufenWert in stufenWerte)
            {
                if (String.IsNullOrEmpty(stufenWert))
                {
                    // An empty level value turns a comparison such as B = '^Stufe2' into B IS
                    // NULL, since an equality test with NULL never matches in SQL; other
                    // occurrences become plain NULL.
                    sql = Regex.Replace(sql, String.Format(@"=\s*'?\^Stufe{0}'?", nähme), "IS NULL");
                    sql = Regex.Replace(sql, String.Format(@"'?\^Stufe{0}'?", nähme), "NULL");
                }
                else
                {
                    // Quoted occurrences are replaced first so they are not quoted twice; bare
                    // ones then go through ZahlOderSqlText.
                    sql = sql.Replace(String.Format("'^Stufe{0}'", nähme), "'" + stufenWert.AlsTextFuerSql() + "'");
                    sql = sql.Replace(String.Format("^Stufe{0}", nähme), ZahlOderSqlText(stufenWert));
                }
                nähme++;
            }
            return sql;
        }

        /// <summary>
        /// Returns null or empty input unchanged; text that parses as an invariant-culture decimal,
        /// such as 3.5 or -1e3, stays bare, while 3,5 or X1 is quoted after AlsTextFuerSql.
        /// </summary>
        private static string ZahlOderSqlText(string wert)
        {
            if (string.IsNullOrEmpty(wert)) return wert;
            decimal zahl;
            if (decimal.TryParse(wert, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out zahl))
                return wert;
            return "'" + wert.AlsTextFuerSql() + "'";
        }

        /// <summary>
        /// The value passes through AlsTextFuerSql before any check; an empty result turns every
        /// ^MutterId, with or without quotes, into NULL.
        /// </summary>
        internal string ErsetzeMutterId(string sql, string mutterIdWert, string mutterIdFeldTyp)
        {
            mutterIdWert = mutterIdWert.AlsTextFuerSql();
            if (!String.IsNullOrEmpty(mutterIdWert))
            {
                // Text types are quoted and Guid values go through Allgemein.SQLGuidListe; the
                // text check ignores case, but the Guid check needs the exact spelling Guid.
                if (Regex.IsMatch(mutterIdFeldTyp, "String|Object|Uri", RegexOptions.IgnoreCase))
                    sql = Regex.Replace(sql, @"'?\^MutterId'?", "'" + mutterIdWert + "'");
                else if (mutterIdFeldTyp == "Guid")
                    sql = sql.Replace("^MutterId", Allgemein.SQLGuidListe(mutterIdWert));
                else
                    sql = sql.Replace("^MutterId", mutterIdWert);
            }
            else
            {
                sql = Regex.Replace(sql, @"'?\^MutterId'?", "NULL");
            }
            return sql;
        }

        #endregion

        #region SetzeTabellenSchluesselWert

        /// <summary>
        /// Returns false for Guid keys without touching SchluesselWert; otherwise it looks for the
        /// property whose FeldInfo has the key field's FeldName and stores its value.
        /// </summary>
        private bool SetzeTabellenSchluesselWert()
        {
            if (m_TabellenInfo.SchluesselFeld_Typ == "Guid") return false;
            string SchlFeldName = ((FeldInfo)m_MapFeldInfo[m_TabellenInfo.SchluesselFeld]).FeldName;
            foreach (PropertyGridEx.CustomProperty customProperty in EigFen.Item)
            {
                FeldInfo finfo = customProperty.Tag as FeldInfo;
                if (finfo.FeldName == SchlFeldName)
                {
                    string ignoreName = "";
                    FeldNameAusAlias(finfo.Name, ref ignoreName);
                    string sWert = string.Empty;
                    // Wenn der Feldtyp Binär (Byte-Array) ist
                    if (customProperty.Type == typeof(byte[]))
                    {
                        sWert = BitConverter.ToString((byte[])customProperty.Value).Replace("-", string.Empty);
                    }
                    else
                    {
                        // alle anderen werden als String umgewandelt
                        sWert = customProperty.Value.ToString().Trim();
                    }
                    // True is returned only when a matching property was found; with no match
                    // SchluesselWert keeps its earlier value.
                    m_TabellenInfo.SchluesselWert = sWert;
                    return true;
                }
            }
            return false;
        }
        #endregion
    } // Klasse FormHaupt
} // Namespace
