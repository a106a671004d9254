using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using SYVELIO;
using Ionic.Zip;
using Microsoft.Office.Interop.Word;
using Oracle.ManagedDataAccess.Client;
using DevExpress.XtraEditors;
using syvaVio;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// Für die Funktionalität des Ordnens einer Datenpsalte
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1503:CurlyBracketsMustNotBeOmitted", Justification = "Reviewed. Suppression is OK here.")]
        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // https://stackoverflow.com/questions/2518826/sort-a-datagridview-datasource-with-an-idictionary
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Above the row threshold the lighter colour scheme is used, otherwise the scheme is
            // applied to the whole grid.
            if (m_DataGrid.RowCount > m_FarbschemaZeilenGrenzwert)
            {
                SchemaAnwenden();
            }
            else
            {
                SchemaAnwendenGesamt();
            }

            // Ist die Spalte eine Referenzfeld (hat einen Gueltig-Werte-String) ist die Sortierung wenig sinnvoll. Name aufsteigen oder Realindex aufsteigend hilft da nichts.
            // Die Liste der Funktionsnummern soll nach Name sortiert sein, nicht nach Nummer.
            // das geht zwar über Backlinks doch statt der Zeilennummer ist ein Index erforderlich
            FeldInfo feldinfo = null;

            // ist die angeklickte Spalte eine Referenz
            bool istReferenzspalte = false;
            // feldinfo keeps the entry that matched the clicked header, because the loop breaks
            // there; the code below relies on that entry.
            foreach (DictionaryEntry eintrag in m_MapFeldInfo)
            {
                feldinfo = eintrag.Value as FeldInfo;
                // The match is made on the header text against FeldAlias, so two fields sharing an
                // alias resolve to whichever the map yields first.
                if (feldinfo.FeldAlias == this.dataGridView1.Columns[e.ColumnIndex].HeaderText
                    && !string.IsNullOrEmpty(feldinfo.Referenz_SQL))
                {
                    istReferenzspalte = true;
                    break;
                }
            }

            // Columns without a reference SQL are not sorted here, and the stored direction is
            // reset so the next reference-column click starts ascending again.
            if (!istReferenzspalte)
            {
                m_sortOrder = SortOrder.None;
                return;
            }

            // Die Sortierung selbst kann nur bei Attributen greifen, die realnumerisch sind.
            // Man kann die aufsteigende Sortierung primitiv erzeugen: zu jeder Spalte den String-Klartext im Tabellendatensatz abspeichern, gleichzeitig in eine Dictionary.
            Dictionary<object, string> zuordnungReferenzWert = ErzeugeZuordnungReferenzen(e);

            // aus dem anderen datensatz hole DataRowView...
            DataView datenZeilenView = this.dataGridView1.DataSource as DataView;

            // und der Name des Feldes ist heir Funktion      
            string sortierFeldname = feldinfo.FeldAlias + "_Sortiert";
            // The helper column is added and filled only once per field; later clicks reuse it, so
            // display texts that change afterwards are not refreshed.
            if (!datenZeilenView.Table.Columns.Contains(sortierFeldname))
            {

                datenZeilenView.Table.Columns.Add(sortierFeldname, typeof(string));
                for (int zeile = 0; zeile < datenZeilenView.Count; zeile++)
                {
                    DataRowView neueZeile = datenZeilenView[zeile];
                    // The lookup cannot miss for a row the grid shows, since the dictionary was
                    // filled from every grid row's cell value in this same column.
                    neueZeile[sortierFeldname] = GibSortierbarenWert(zuordnungReferenzWert[neueZeile[feldinfo.FeldName]]);
                }
            }

            // The direction flips on each click: only a previous Ascending gives DESC, so the
            // first click (None) and every click after a Descending sort ascending.
            string sortierFolge = sortierFeldname + (m_sortOrder == SortOrder.Ascending ? " DESC" : " ASC");
            datenZeilenView.Sort = sortierFolge;
            m_sortOrder = (m_sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
            this.dataGridView1.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = m_sortOrder;


            // Setting DataView.Sort reorders the rows, so the colours are reapplied after sorting
            // with the same threshold rule.
            if (m_DataGrid.RowCount > m_FarbschemaZeilenGrenzwert)
            {
                SchemaAnwenden();
            }
            else
            {
                SchemaAnwendenGesamt();
            }
        }

        /// <summary>
        /// Spalten mit Referenzwerten sind normalerweise in der Datenbank als Zahlen abgespeicht (Backlinks).
        /// Werden diese auf die Referenzwerte übersetzt (was hier einmalig passieren soll), so kann jeder
        /// Zahlenwert durch seinen Texterstzwert ersetzt werden, natürlich ohne doppelt nachzuschauen,
        /// das geht mit Dictionaries.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private Dictionary<object, string> ErzeugeZuordnungReferenzen(DataGridViewCellMouseEventArgs e)
        {
            // htAttributwerte sollen ganzzahlige Schlüssel (hier als object wegen unbekanntem Typ im Excel-Import) haben, der Name der Funktion ist der Wert
            Dictionary<object, string> htAttributwerte = new Dictionary<object, string>(this.dataGridView1.RowCount);
            // So wandert mit dem Schlüssel der Funktionsname zum neuen Datensatz. In dieser wird der Schlüssel durch den Texterstzwert ersetzt und anschließend filtern und sortieren. 

            // Zunächst wird das referenzwert-schlüssel-Dictionary aufgebaut, z.B.:
            // attributwert Funktion
            // 283_320309    5_6_5_Block_des_eigenständigen_Parkstreifens
            // 197_236863    5_5_1_Geh-_und_Radweg
            // 195_236651    5_4_1_Sonstige_Kommunalstraße___ohne_Erschließungsfunktion
            // 196_236655    5_5_1_Geh-_und_Radweg
            // 198_236867    5_6_1_Block_der_Fahrbahn
            // 199_236871    5_6_1_Block_der_Fahrbahn

            int zeileSpalte = e.ColumnIndex;
            for (int zeile = 0; zeile < this.dataGridView1.Rows.Count; zeile++)
            {
                DataGridViewCell zelle = this.dataGridView1.Rows[zeile].Cells[zeileSpalte];
                object key = zelle.Value; // Backlink im untersuchten Attribut, wenn Wert abrufbar ist 
                // An empty cell gives a null key, and Dictionary rejects null keys, so ContainsKey
                // throws for such a row.
                if (!htAttributwerte.ContainsKey(key))
                {
                    // Only the first occurrence of a key is kept; the formatted text is the
                    // display text the grid shows for the stored code.
                    htAttributwerte.Add(key, zelle.FormattedValue.ToString()); // aufsteigende fangen mit der Nummer / Ziffern an
                }
            }

            return htAttributwerte;
        }

        /// <summary>
        /// Liefert zum übergebenen String einen String, der die enthaltenen Zahlenblöcke auf 9-stellige Breite verlängert.
        /// z.B.: 
        /// 10_alte_Lübecker_Chaussee geht nach 9_Schulbushaltestelle und nicht nach 101_alte_Lübecker_Chaussee
        /// ist nicht eindeutig. Der Grund liegt aber auch an der alten Numerierung und sollte in der Datenbank behoben sein.
        /// </summary>
        /// <param name="wert"></param>
        /// <returns></returns>
        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Ausstehend>")]
        private string GibSortierbarenWert(string wert)
        {
            // Each digit run is padded to nine places so text comparison matches numeric order,
            // e.g. "9_Schul" becomes "000000009_Schul" and sorts before "000000010_alte". A run
            // longer than int can hold makes int.Parse throw.
            return System.Text.RegularExpressions.Regex.Replace(wert, @"\d+", treffer => treffer != null ? string.Format("{0:D9}", int.Parse(treffer.ToString())) : string.Empty);
        }

        /// <summary>
        /// Fragt Werte aus T_Allgemeine_Parameter ab. Wenn ein Parameter in der Tabelle nicht vorhanden ist,
        /// wird davon ausgegangen, dass ein Default-Wert zurückgegeben wird.
        /// </summary>
        /// <param name="ParaName">Das Tabellenfeld "Name" in T_Allgemeine_Parameter.</param>
        /// <param name="ParaWert">Das Tabellenfeld "Wert" in T_Allgemeine_Parameter.</param>
        /// <returns></returns>
        public bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg = false)
        {
            string SQL;

            // With m_fgSYVELIO set, a site-specific entry named ParaName + "_SYVELIO" is tried first; if
            // it is absent, the plain name is looked up.
            if (m_fgSYVELIO)
            {
                SQL = "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '" + ParaName.AlsTextFuerSql() + "_SYVELIO'";
                if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    // The reader is closed only on a successful read; on a miss it stays open when
                    // the plain query follows.
                    ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                    m_DBPara.Reader.Close();
                    return true;
                }
            }

            SQL = "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '" + ParaName.AlsTextFuerSql() + "'";
            // A failed query returns false at once without a message, even when fgFlrMdg is set.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                return false;
            }
            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }

            // The message is shown only when the caller asks for it; the return value is false
            // either way and ParaWert keeps its previous value.
            if (fgFlrMdg)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!"), ParaName));
            }

            return false;
        }
    }
}
