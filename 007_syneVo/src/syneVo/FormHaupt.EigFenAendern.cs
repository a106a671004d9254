/*
 * Loads table data into the DataSet behind the grid and can skip a reload when the same query was
 * already loaded. It also describes and shows the active filter, replaces placeholders in SQL
 * text, selects grid rows by key values and stores the column layout per user and table. Its
 * largest part writes edits made in the property window EigFen back to the database and the grid.
 * EigFen_PropertyValueChanged resolves the edited field from its label, validates it, writes it
 * with FeldUpdate under the current row's key, and then mirrors it into the grid cell and
 * m_DataGridZeile. Hierarchical fields go to EigFen_HierFeld_PropertyValueChanged instead, which
 * recomputes the choices of every lower level. DataGridSelektieren detaches the SelectionChanged
 * handler while it selects rows, then refills EigFen from the current row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using log4net;
using PropertyGridEx;
using cvBRIDETEC;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        #region DataSetFuellen

        /// <summary>
        /// Fills a table of _dataSetDataGridView through the adapter, unless caching applies and
        /// m_tabellenCache holds exactly the same sql for this table. On such a hit nothing is
        /// loaded, and the table from the earlier load stays in the DataSet. Only the main table,
        /// where feldName is empty, updates the StatusTabellenCache colour and text; field tables
        /// load silently.
        /// </summary>
        private void FuelleDataSetAusCacheWennAktiviert( DbDataAdapter adapter , string tabellenId , string feldName , string sql )
        {
            // Field tables get their own DataSet table, so table "Kunden" with field "Ort" becomes
            // "Kunden_Ort" and does not replace the main table.
            if( !string.IsNullOrEmpty( feldName ) )
                tabellenId = tabellenId + "_" + feldName;

            // Declared outside LadeDaten so the caller can read ElapsedMilliseconds after a load
            // and decide whether the table is worth caching.
            var stopwatch = new Stopwatch();

            void LadeDaten()
            {
                // The old table is removed first so Fill builds a fresh table and schema instead
                // of adding the new rows to the existing ones.
                if( _dataSetDataGridView.Tables.Contains( tabellenId ) )
                    _dataSetDataGridView.Tables.Remove( tabellenId );

                stopwatch.Start();
                // Fill returns the number of rows it added, which feeds the status text below.
                int anzahl = adapter.Fill( _dataSetDataGridView , tabellenId );
                stopwatch.Stop();

                if( _logger.IsDebugEnabled )
                    _logger.DebugFormat( "Adapter der Tabelle {0} in {1} geladen" , tabellenId , Allgemein.FormatiereDauer( stopwatch.ElapsedMilliseconds , false , false ) );

                if( string.IsNullOrEmpty( feldName ) )
                {
                    // Picks the singular or plural ending of "Datensatz": 1 row gives "Datensatz",
                    // 0 or 3 rows give "Datensätze".
                    string endung = anzahl == 1 ? "atz" : "ätze";
                    // When the language text contains "ENGLIS", the message goes through m_Dol.Ueb
                    // and the duration uses the English formatter; otherwise the German text is
                    // built directly.
                    if( Allgemein.NVL( m_Dol.AusSprache.ToString().ToUpper() , "DEUTSCH" ).Contains( "ENGLIS" ) )
                        StatusTabellenCache.Tag = string.Format( "{0} {1} {2}" , anzahl , m_Dol.Ueb( "UDV" , "Datens" + endung + " geladen in" ) , Allgemein.FormatiereDauer_englisch( stopwatch.ElapsedMilliseconds , false , false ) );
                    else
                        StatusTabellenCache.Tag = string.Format( "{0} Datens{1} geladen in {2}" , anzahl , endung , Allgemein.FormatiereDauer( stopwatch.ElapsedMilliseconds , false , false ) );
                }

                // Markierungsspalte ergänzen
                if( _tagManager.Aktiviert && !_dataSetDataGridView.Tables[ m_TabellenInfo.Id ].Columns.Contains( _tagManager.SpaltenName ) )
                    _dataSetDataGridView.Tables[ m_TabellenInfo.Id ].Columns.Add( _tagManager.SpaltenName , typeof( bool ) );

                // Markierte Datensätze setzen
                if( _tagManager.Aktiviert && _tagManager.HatTabelleMarker( m_TabellenInfo.Id ) )
                {
                    // The marker column and the marks always apply to the table m_TabellenInfo.Id,
                    // whichever tabellenId was just loaded. Each row whose key value has a marker
                    // gets true in the marker column.
                    DataTable tabelle      = _dataSetDataGridView.Tables[ m_TabellenInfo.Id ];
                    int       anzahlZeilen = tabelle.Rows.Count;
                    for( int index = 0 ; index < anzahlZeilen ; index++ )
                    {
                        DataRow zeile = tabelle.Rows[ index ];
                        if( _tagManager.HatDatensatzMarker( m_TabellenInfo.Id , zeile[ m_TabellenInfo.SchluesselFeld ] ) )
                        {
                            // AcceptChanges returns the row to Unchanged, so setting the
                            // display-only marker is not recorded as a pending edit in the
                            // DataSet.
                            zeile.BeginEdit();
                            zeile[ _tagManager.SpaltenName ] = true;
                            zeile.EndEdit();
                            zeile.AcceptChanges();
                        }
                    }
                }
            }

            // No caching: either it is switched off globally, or the form parameter "Tabelle
            // cachen > <id>" reads "nein". The table is then reloaded on every call and the status
            // turns green.
            if( !m_tabellenCachen || DiensteAllgemein.FormParaLesen( this , m_DBParaKunde , "Tabelle cachen > " + tabellenId.AlsTextFuerSql() , ( string ) null ) == "nein" )
            {
                LadeDaten();
                if( string.IsNullOrEmpty( feldName ) )
                    StatusTabellenCache.BackColor = Color.PaleGreen;
                return;
            }

            // Zwischenspeicher nur verwenden, wenn die Tabelle mit derselben Abfrage geladen wurde
            if( !m_tabellenCache.TryGetValue( tabellenId , out string gespeichertesSql ) || gespeichertesSql != sql )
            {
                // Cache miss, or the table was last loaded with different SQL. The SQL is
                // remembered only when the load took longer than
                // m_tabellenCacheMindestladezeitInMs. With a threshold of 2000 ms, a 3500 ms load
                // is cached, while an 800 ms load removes the entry so the next call reloads.
                LadeDaten();
                // Nur Tabellen mit langer Ladezeit zwischenspeichern
                if( stopwatch.ElapsedMilliseconds > m_tabellenCacheMindestladezeitInMs )
                    m_tabellenCache[ tabellenId ] = sql;
                else
                    m_tabellenCache.Remove( tabellenId );

                if( string.IsNullOrEmpty( feldName ) )
                    StatusTabellenCache.BackColor = Color.PaleGreen;
                return;
            }

            // Cache hit: Fill is skipped entirely, and a LightCoral status with a hint text
            // signals that the data came from the earlier load.
            if( string.IsNullOrEmpty( feldName ) )
            {
                StatusTabellenCache.BackColor = Color.LightCoral;
                StatusTabellenCache.Tag       = m_Dol.Ueb( "UDV" , "Tabelle aus Zwischenspeicher geladen.\nRechtsklick für Optionen" );
            }
        }

        #endregion DataSetFuellen

        #region Filter

        /// <summary>
        /// Builds a multi-line description of the current table's active filter for tooltips. It
        /// returns an empty string when no definition exists, the entry is null or the filter is
        /// inactive. The first line names a predefined filter if one is set, and each condition
        /// follows on its own line as "Field" operator "Value".
        /// </summary>
        private string GibFilterText()
        {
            string filterText = "";
            if( m_MapFilterDefinitionen.ContainsKey( m_TabellenInfo.Id ) )
            {
                var filterDefinition = ( FilterDefinition ) m_MapFilterDefinitionen[ m_TabellenInfo.Id ];
                if( filterDefinition != null && filterDefinition.m_aktiv )
                {
                    // FilterVordefInfo fills the name and definition through the ref parameters;
                    // only the name is shown here.
                    if( filterDefinition.m_FilterVordefId != "" )
                    {
                        string bezeichnung = "";
                        string definition  = "";
                        FilterVordefInfo( filterDefinition.m_FilterVordefId , ref bezeichnung , ref definition );
                        filterText = "vordefinierter Filter: " + bezeichnung;
                    }

                    foreach( FilterBedingung bedingung in filterDefinition.m_FilterBedingungen )
                    {
                        if( filterText != "" )
                            filterText += "\n";

                        // lange Werte kürzen
                        string wert = string.IsNullOrEmpty( bedingung.Wert ) || bedingung.WertBereinigt.Length < 50 ? bedingung.WertBereinigt : bedingung.WertBereinigt.Substring( 0 , 50 ) + "...";
                        filterText += string.Format( "\"{0}\" {1} \"{2}\"" , bedingung.FeldName , m_Dol.Ueb( "UDV" , bedingung.Operator ) , wert );
                    }

                    // Collapses each pair of adjacent double quotes into one, so a value that is
                    // itself quoted, such as "x" formatted as ""x"", is shown as "x".
                    filterText = filterText.Replace( "\"\"" , "\"" );
                }
            }

            return filterText;
        }

        /// <summary>
        /// Switches the filter buttons and the StatusFilter label between the active and inactive
        /// state. When active, the filter text is copied into both tooltips and into the label's
        /// Tag, and the label turns red. When inactive, the label is only hidden, so its colours
        /// are left as they are.
        /// </summary>
        private void SetzeFilterStatus( bool aktivieren , string filterText )
        {
            if( aktivieren )
            {
                bnFilterLoeschen.Enabled      = true;
                bnFilter.ToolTipText          = m_Dol.Ueb( "UDV" , "Datensätze filtern" ) + "\r\n\r\n" + m_Dol.Ueb( "UDV" , "aktiver Filter:" ) + "\r\n" + filterText;
                bnFilterLoeschen.ToolTipText  = m_Dol.Ueb( "UDV" , "Filter aufheben" ) + "\n\n" + m_Dol.Ueb( "UDV" , "aktiver Filter:" ) + "\n" + filterText;
                StatusFilter.Visible          = true;
                StatusFilter.Text             = m_Dol.Ueb( "UDV" , "Filter aktiv" );
                StatusFilter.AutoToolTip      = false;
                StatusFilter.Tag              = m_Dol.Ueb( "UDV" , "aktiver Filter:" ) + "\n" + filterText;
                StatusFilter.BackColor        = Color.Red;
                StatusFilter.ForeColor        = Color.GhostWhite;
                return;
            }

            bnFilterLoeschen.Enabled     = false;
            bnFilter.ToolTipText         = m_Dol.Ueb( "UDV" , "Datensätze filtern" );
            bnFilterLoeschen.ToolTipText = m_Dol.Ueb( "UDV" , "Filter aufheben" );
            StatusFilter.Visible         = false;
        }

        #endregion Filter

        #region PlatzhalterErsetzen

        /// <summary>
        /// Platzhalter: Anmeldename, Anwender, Bereich, Datum, ParameterKennwort
        /// </summary>
        public string PlatzhalterErsetzen( string SQLEin )
        {
            string SQLNeu = SQLEin;

            // Inserts the Windows user name with single quotes doubled but without surrounding
            // quotes, so the SQL text must supply them. The match ignores case, and \b stops
            // longer words such as "^AnmeldenameX" from matching.
            SQLNeu = Regex.Replace( SQLNeu , @"\^Anmeldename\b" , Environment.UserName.Replace( "'" , "''" ) , RegexOptions.IgnoreCase );

            // Optional quotes around the placeholder are consumed, and the value is re-quoted or
            // written as bare NULL when empty. For example, "x = '^Anwender'" becomes "x = NULL"
            // for an empty user. The match is case-sensitive, and ^Bereich below works the same
            // way.
            SQLNeu = Regex.Replace( SQLNeu , @"'?\^Anwender\b'?" , string.IsNullOrEmpty( m_Anwender.AlsTextFuerSql() ) ? "NULL" : $"'{m_Anwender.AlsTextFuerSql()}'" );
            SQLNeu = Regex.Replace( SQLNeu , @"'?\^Bereich\b'?" , string.IsNullOrEmpty( m_Bereich.AlsTextFuerSql() ) ? "NULL" : $"'{m_Bereich.AlsTextFuerSql()}'" );

            // Inserts today's date in the current culture's short date format, without quotes.
            SQLNeu = Regex.Replace( SQLNeu , @"\^Datum\b" , DateTime.Now.ToShortDateString() );
            // Only when the placeholder is present is the app setting "PasswortParameterMdb" read
            // from the configuration of Program.ProgPfad and decrypted with TripleDes. It then
            // replaces each case-sensitive occurrence.
            if ( SQLNeu.Contains( "^ParameterKennwort" ) )
            {
                var    pw      = StringVerschluesselung.TripleDes.Decrypt( ConfigurationManager.OpenExeConfiguration( Program.ProgPfad ).AppSettings.Settings[ "PasswortParameterMdb" ].Value );
                string neu     = SQLNeu.Replace( "^ParameterKennwort" , pw );
                SQLNeu = neu;
            }

            return SQLNeu;
        }

        #endregion PlatzhalterErsetzen

        #region DataGridSelektieren

        /// <summary>
        /// Selects the grid rows whose key column matches one of the key values in
        /// SchluesselWerteEin, separated by the Trenner pattern. It then positions the current cell
        /// and refills EigFen. It returns false after showing the message for any exception, and
        /// true otherwise.
        /// </summary>
        private bool DataGridSelektieren( string SchluesselWerteEin , bool fgNeuaufbauImmer )
        {
            // Schlüsselliste aufbereiten
            var Schluessel = new HashSet<string>();
            // Keys are trimmed, blanks are dropped and duplicates are removed. With Trenner ";",
            // the input "12; 7;;12" gives {"12","7"}.
            DevExpress.Utils.Extensions.HashSetExtensions.AddRange( Schluessel , Regex.Split( SchluesselWerteEin , Trenner ).Where( s => !string.IsNullOrWhiteSpace( s ) ).Select( s => s.Trim() ).Distinct() );

            try
            {
                FeldInfo schluesselfeldInfo = ( FeldInfo ) m_MapFeldInfo[ m_TabellenInfo.SchluesselFeld ];
                // This exception is caught below, so a missing key field definition ends up as a
                // message and a false return.
                if( schluesselfeldInfo == null ) throw new ArgumentNullException( "Feldinfo wurde nicht instantiiert. Stimmt die Definition des Schlüsselfelds?" );

                // The key column is found by header text; -1 means no row is selected, but the
                // current cell and EigFen are still updated.
                int idx_Schluesselfeld = -1;
                for( int index = 0 ; index < dataGridView1.Columns.Count ; index++ )
                {
                    if( dataGridView1.Columns[ index ].HeaderText == schluesselfeldInfo.Name )
                    {
                        idx_Schluesselfeld = index;
                        break;
                    }
                }
                int     anzahlDGVZeilen = 0;
                dataGridView1.SelectionChanged -= dataGridView1_SelectionChanged; //ereignis zwischenzeitlich deaktivieren

                //Noch alles deselektieren
                dataGridView1.ClearSelection();
                // true, falls es sich um eine Referenztabelle handelt
                bool referenz = !string.IsNullOrEmpty( schluesselfeldInfo.Referenz_SQL );
                if( idx_Schluesselfeld >= 0 && Schluessel.Count > 0 )
                {
                    if( _logger.IsDebugEnabled )
                        _logger.DebugFormat( "Selektiere Zeilen im DataGrid ({0} Schlüsselwert(e))" , Schluessel.Count );
                    var anzahlSelektierterZeilen = 0;
                    for( int index_Row = 0 ; index_Row < dataGridView1.RowCount ; index_Row++ )
                    {
                        // Reference tables compare the raw cell value, other tables the displayed
                        // text. Guid keys pass through Allgemein.SQLGuidListe, so the given keys
                        // must be in that same form to match.
                        string check = referenz ? dataGridView1.Rows[ index_Row ].Cells[ idx_Schluesselfeld ].Value.ToString() : dataGridView1.Rows[ index_Row ].Cells[ idx_Schluesselfeld ].FormattedValue.ToString();
                        if( schluesselfeldInfo.FeldTyp == "Guid" )
                        {
                            check = Allgemein.SQLGuidListe( check );
                        }
                        if( Schluessel.Contains( check.Trim() ) )
                        {
                            dataGridView1.Rows[ index_Row ].Selected = true;
                            anzahlDGVZeilen++;
                            anzahlSelektierterZeilen++;
                            // Stops scanning once every distinct key has been found; with two keys
                            // found in rows 3 and 10, the loop ends at row 10.
                            if( anzahlSelektierterZeilen == Schluessel.Count ) break;
                        }
                    }
                }

                //Aktuelle Zelle setzen
                DataGridAktuelleZelleSetzen();
                dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;

                if( dataGridView1.SelectedRows.Count == 0 )
                {
                    StatusZeilenSelektiert.Visible = false;
                }
                else
                {
                    StatusZeilenSelektiert.Text = dataGridView1.SelectedRows.Count == 1 ? m_Dol.Ueb( "UDV" , "1 Datensatz selektiert" ) : string.Format( m_Dol.Ueb( "UDV" , "{0} Datensätze selektiert" ) , dataGridView1.SelectedRows.Count );
                    StatusZeilenSelektiert.Visible = true;
                }

                // Clearing m_DgvZeileInEigFen before EigFen_Fuellen makes it take the chosen row.
                // It uses the current cell's row if there is one, otherwise the first row,
                // otherwise null for an empty grid.
                m_DgvZeileInEigFen    = null;
                m_DataGridWirdGefuellt = false;
                DataGridViewCell aktuelleZelle = dataGridView1.CurrentCell;
                if( aktuelleZelle != null )
                    EigFen_Fuellen( dataGridView1.Rows[ aktuelleZelle.RowIndex ] , fgNeuaufbauImmer );
                else if( dataGridView1.Rows.Count > 0 )
                    EigFen_Fuellen( dataGridView1.Rows[ 0 ] , fgNeuaufbauImmer );
                else
                    EigFen_Fuellen( null , fgNeuaufbauImmer );
            }
            catch( Exception ex )
            {
                dataGridView1.SelectionChanged -= dataGridView1_SelectionChanged;
                dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
                MeldungsFenster.Zeigen( ex );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scrolls the grid so the topmost selected row sits about mid-screen, makes the last entry
        /// of SelectedRows current, and then marks the previously selected rows again. It does
        /// nothing when no column is visible or no row is selected, because the first visible
        /// column is needed for every cell reference.
        /// </summary>
        private void DataGridAktuelleZelleSetzen()
        {
            if( _logger.IsDebugEnabled )
                _logger.Debug( "Positioniere markierte Zeile mittig im DataGrid und selektiere alle gewählten Einträge" );
            int colIndex = -1;

            foreach( DataGridViewColumn colStyle in dataGridView1.Columns )
            {
                if( !colStyle.Visible ) continue;
                colIndex = colStyle.Index;
                break;
            }

            if( colIndex < 0 ) return;

            DataGridViewSelectedRowCollection gridSelRows = dataGridView1.SelectedRows;
            DataGridViewRow                   gridLastSelectedRow;

            // "Last" means the last entry in the SelectedRows collection, which need not be the
            // row with the highest index.
            if( gridSelRows.Count > 0 )
                gridLastSelectedRow = gridSelRows[ gridSelRows.Count - 1 ];
            else if( dataGridView1.Rows.Count > 0 )
                gridLastSelectedRow = dataGridView1.Rows[ 0 ];
            else
                return;

            if( gridSelRows.Count == 0 ) return;

            // Mittig anzeigen
            var mid = dataGridView1.DisplayedRowCount( true );
            var topOfFirst = gridSelRows.Cast<DataGridViewRow>().OrderBy( row => row.Index ).First();
            // With 20 displayed rows and the topmost selected row at index 45, the first displayed
            // row becomes 35; index 4 gives -6, which is clamped to 0.
            int newFirststDisplayed = topOfFirst.Index - mid / 2;
            if( newFirststDisplayed < 0 ) newFirststDisplayed = 0;
            dataGridView1.FirstDisplayedCell = dataGridView1.Rows[ newFirststDisplayed ].Cells[ colIndex ];

            // Aktuelle Zeile setzen
            dataGridView1.CurrentCell = gridLastSelectedRow.Cells[ colIndex ];

            // SelectedRows markieren.
            foreach( DataGridViewRow row in gridSelRows )
            {
                row.Selected = true;
            }
        }

        #endregion DataGridSelektieren

        #region DataGridSpaltenSpeichern

        /// <summary>
        /// Replaces the stored layout of the current user and table. It deletes all existing rows,
        /// then inserts width, display index and visibility for each grid column. Error messages of
        /// m_DBParaKunde are off for the whole run and restored in finally, even on an early
        /// return. A failing statement stops the loop, leaving only the rows inserted so far.
        /// </summary>
        private void DataGridSpaltenSpeichern()
        {
            // Sicherstellen das die aktuell ausgewählte Anordnung gespeicher wird
            if( m_AktuelleSpaltenanordnung != null ) SpaltenanordnungAktualisieren( m_AktuelleSpaltenanordnung , m_AktuelleSpaltenanordnung.m_Name , true , true );

            m_DBParaKunde.FehlerMeldungAusgeben = false;
            var       Feldname = "";

            try
            {
                if( m_TabellenInfo == null )
                {
                    return;
                }
                string anmeldename = Environment.UserName.Replace( "'" , "''" );
                string tabellenId  = ( m_TabellenInfo.Id ?? "" ).Replace( "'" , "''" );
                // Tabellendefinition löschen
                string sql = $"DELETE FROM `T_Vwg_DataGrid_Spalten` WHERE Anmeldename = '{anmeldename}' AND TabellenId = '{tabellenId}'";
                if( !m_DBParaKunde.SQLAktion( sql ) )
                {
                    return;
                }
                // Neu anlegen
                foreach( DataGridViewColumn dataGridViewCol in dataGridView1.Columns )
                {
                    // In the base version, columns hidden only for that version are made visible
                    // in the grid before saving, so the stored layout records them as visible.
                    if( m_fgBasisVersion )
                    {
                        FeldNameAusAlias( dataGridViewCol.HeaderText , ref Feldname );
                        if( m_MapFeldInfo[ Feldname ] is FeldInfo feldinfo )
                        {
                            if( feldinfo.UnsichtbarBasisversion )
                            {
                                dataGridViewCol.Visible = true;
                            }
                        }
                    }
                    string feldAlias = ( dataGridViewCol.HeaderText ?? "" ).Replace( "'" , "''" );
                    // The bool Visible is written as True or False through its ToString form.
                    sql = $"INSERT INTO T_Vwg_DataGrid_Spalten ( Anmeldename, TabellenId, FeldAlias, Width, DisplayIndex, Visible ) VALUES( '{anmeldename}', '{tabellenId}', '{feldAlias}', {dataGridViewCol.Width}, {dataGridViewCol.DisplayIndex}, {dataGridViewCol.Visible} )";
                    if( !m_DBParaKunde.SQLAktion( sql ) )
                    {
                        return;
                    }
                }
            }
            finally
            {
                m_DBParaKunde.FehlerMeldungAusgeben = true;
            }
        }

        /// <summary>
        /// Returns the grid Index (not the DisplayIndex) of the column whose header equals the
        /// field's FeldInfo.Name. It returns -1 for an unknown field, a missing column or any
        /// exception.
        /// </summary>
        public int DataGridSpaltenIndex( string FeldNameEin )
        {
            // Spaltenindex des Feldes im Datagridview

            FeldInfo feldinfo = null;
            try
            {
                feldinfo = m_MapFeldInfo[ FeldNameEin ] as FeldInfo;
                if( feldinfo == null ) return - 1;

                foreach( DataGridViewColumn dataGridViewCol in dataGridView1.Columns )
                {
                    if( dataGridViewCol.HeaderText == feldinfo.Name ) return dataGridViewCol.Index;
                }
            }
            catch( Exception )
            {
                return - 1;
            }

            return - 1;
        }

        #endregion DataGridSpaltenSpeichern

        #region EigFen_Fuellen

        /// <summary>
        /// Sets the value shown in EigFen for the first property whose FeldInfo.Name equals
        /// FeldName. Boolean fields turn "true" or "false", in any case, into the texts for Ja or
        /// Nein, and other text is shown unchanged. Every property Tag is expected to be a
        /// FeldInfo.
        /// </summary>
        private void EigFen_FeldWertSetzen( string FeldName , string FeldWert )
        {
            // EigFen-Property aktualisieren
            foreach( CustomProperty container in EigFen.Item )
            {
                if( ( ( FeldInfo )container.Tag ).Name == FeldName )
                {
                    if( ( ( FeldInfo )container.Tag ).FeldTyp == "Boolean" )
                    {
                        if( FeldWert.Equals( "true" , StringComparison.OrdinalIgnoreCase ) )
                        {
                            FeldWert = m_Dol.Ueb( "UDV" , "Ja" );
                        }
                        else if( FeldWert.Equals( "false" , StringComparison.OrdinalIgnoreCase ) )
                        {
                            FeldWert = m_Dol.Ueb( "UDV" , "Nein" );
                        }
                    }
                    container.Value = FeldWert;
                    EigFen.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Änderung im Datensatzfenster
        /// </summary>
        private void EigFen_PropertyValueChanged( object sender , PropertyValueChangedEventArgs e )
        {
            var    Feldname      = "";
            string FeldWertLabel = "";

            // Byte arrays are shown as hex without dashes: {0x0A, 0xFF} gives "0A-FF" and then
            // "0AFF"; a null value gives an empty string.
            if( e.ChangedItem.PropertyDescriptor.PropertyType.Name == "Byte[]" )
            {
                // Die Expandierte Ansicht zeigt nur ByteValues => Formatieren, bevor weiter gemacht wird
                FeldWertLabel = BitConverter.ToString( EigFen.SelectedGridItem.Value as byte[] ?? new byte[ 0 ] );
                FeldWertLabel = FeldWertLabel.Replace( "-" , string.Empty );
            }
            else
            {
                FeldWertLabel = ( string )EigFen.SelectedGridItem.Value;
            }


            string labelName = String.Empty;
            // Maps the changed label to the FeldInfo.Name of the matching property, falling back
            // to the grid item's label when none matches.
            var eigFen = sender as PropertyGridEx.PropertyGridEx;
            if( eigFen != null )
                foreach( CustomProperty container in eigFen.Item )
                    if( container.Name == e.ChangedItem.Label )
                    {
                        if( container.Tag is FeldInfo fi )
                        {
                            labelName = fi.Name;
                            break;
                        }
                    }

            if( String.IsNullOrEmpty( labelName ) )
                labelName = EigFen.SelectedGridItem.Label;

            // The old value comes from m_DataGridZeile and becomes "" when null, so it can be
            // compared with the new text and restored on failure.
            FeldNameAusAlias( labelName , ref Feldname );
            FeldInfo FI      = ( FeldInfo )m_MapFeldInfo[ Feldname ];
            string   FeldWert = ( string )m_DataGridZeile[ FI.Name ];
            if( FeldWert == null ) FeldWert = "";

            // Nur wenn mindestens ein Datensatz im Datagrid vorhanden ist
            if( BaumStruktur.SelectedNode != null && !m_fgDatensatzNeu && dataGridView1.RowCount == 0 )
            {
                // Input with a tree node selected, no new record in progress and an empty grid is
                // refused, and the old value is put back.
                MeldungsFenster.Zeigen( m_Dol.Ueb( "UDV" , "bitte wählen Sie vor einer Eingabe \"Datensatz neu\"! " ) );
                EigFen_FeldWertSetzen( FI.Name , FeldWert );
                return;
            }

            // A stored date value longer than 10 characters, for example one with a time part, is
            // cut to its first 10 characters before comparison and rollback.
            if( FI.FeldTyp == "DateTime" && FeldWert.Length > 10 )
            {
                // Datum kürzen
                FeldWert = FeldWert.Substring( 0 , 10 );
            }
            else if( FI.FeldTyp == "Boolean" )
            {
                // Boolean-Werte normalisieren
                if( Regex.IsMatch( FeldWertLabel , @"ja|" + m_Dol.Ueb( "UDV" , "ja" ) , RegexOptions.IgnoreCase ) )
                {
                    // The patterns match anywhere in the text and ignore case, and "ja" is tested
                    // first; a match maps to "1", and "nein" maps to "0".
                    FeldWertLabel = "1";
                }
                else if( Regex.IsMatch( FeldWertLabel , @"nein|" + m_Dol.Ueb( "UDV" , "nein" ) , RegexOptions.IgnoreCase ) )
                {
                    FeldWertLabel = "0";
                }
            }
            else if( FI.HierName != "" )
            {
                // Hierarchische Eingabe
                EigFen_HierFeld_PropertyValueChanged( FI.HierName , labelName );
                // Hierarchical fields are handled entirely by the hierarchy method, without the
                // validation and update below.
                return;
            }

            // Feldvalidierung
            bool fgOk = FeldWertValidieren( labelName , FeldWertLabel );

            // UPDATE
            if( fgOk && !m_fgDatensatzNeu )
            {
                string Schluessel      = "";
                FeldInfo schluesselfeldInfo = ( FeldInfo )m_MapFeldInfo[ m_TabellenInfo.SchluesselFeld ];
                // The key value comes from the current row, is resolved through the reference SQL
                // for reference keys, and is brought into the SQL Guid list form for Guid keys.
                Schluessel = ( string )m_DataGridZeile[ schluesselfeldInfo.Name ];
                if( schluesselfeldInfo.Referenz_SQL != "" )
                {
                    // Referenziertes Feld
                    Schluessel = ReferenzFeldAufloesen( schluesselfeldInfo , Schluessel );
                }
                if( schluesselfeldInfo.FeldTyp == "Guid" )
                {
                    Schluessel = Allgemein.SQLGuidListe( Schluessel );
                }

                // An unchanged value ends the handler without writing to the database or touching
                // the grid.
                if( FeldWertLabel != FeldWert )
                {
                    fgOk = FeldUpdate( Feldname , FeldWertLabel , Schluessel , true , false , null );
                }
                else
                {
                    return;
                }
            }

            if( fgOk == false )
            {
                // Roll-Back
                EigFen_FeldWertSetzen( FI.Name , FeldWert );
                return;
            }

            // Anzeige DataGrid updaten
            if( !m_fgDatensatzNeu )
            {
                // Text to bool mapping for Boolean grid cells, matched without regard to case;
                // "-1" also counts as true.
                string[] possitiv = { "1", "-1" , "ja" , "wahr" , "yes" , "true" };
                string[] negativ = { "0", "nein" , "falsch" , "no" , "false" };
                foreach( DataGridViewCell cell in m_DgvZeileInEigFen.Cells )
                {
                    if( cell.OwningColumn.HeaderText == labelName )
                    {
                        // Reference fields show their resolved display value in the grid, with
                        // DBNull when it resolves to nothing.
                        if( FI.Referenz_SQL != "" )
                        {
                            // Referenziertes Feld
                            var aufgeloestereWert = ReferenzFeldAufloesen( FI , FeldWertLabel );

                            if( String.IsNullOrEmpty( aufgeloestereWert ) )
                            {
                                cell.Value = DBNull.Value;
                                break;
                            }
                            cell.Value = aufgeloestereWert;
                            break;
                        }
                        if( FeldWertLabel == "" )
                        {
                            cell.Value = DBNull.Value;
                            break;
                        }
                        if( FI.FeldTyp == "Boolean" && possitiv.Contains( FeldWertLabel, StringComparer.OrdinalIgnoreCase) )
                        {
                            cell.Value = true;
                            break;
                        }

                        if( FI.FeldTyp == "Boolean" && negativ.Contains( FeldWertLabel, StringComparer.OrdinalIgnoreCase) )
                        {
                            cell.Value = false;
                            break;
                        }

                        if( FI.FeldTyp == "Byte[]" )
                        {
                            cell.Value = Encoding.Unicode.GetBytes( FeldWertLabel );
                        }
                        else if( Allgemein.IstTypZahl( FI.FeldTyp ) && FI.Format.StartsWith( "N" ) )
                        {
                            // Number fields with an "N" format are reformatted with the grid
                            // column's format and written back into EigFen. In a culture that
                            // groups with ".", "1234" under N0 becomes "1.234". Spaces are removed
                            // before parsing and again before storing in the cell.
                            var format = m_DataGrid.Columns.Cast<DataGridViewColumn>().Where( spalte => spalte.HeaderText == FI.FeldAlias ).FirstOrDefault()?.DefaultCellStyle?.Format;
                            if( format != null )
                            {
                                string wert;
                                if( Allgemein.IstTypGanzZahl( FI.FeldTyp ) )
                                {
                                    wert = int.Parse( FeldWertLabel.Replace( " " , "" ) ).ToString( format );
                                }
                                else
                                {
                                    wert = decimal.Parse( FeldWertLabel.Replace( " " , "" ) ).ToString( format );
                                }

                                eigFen.Item.Cast<CustomProperty>().First( cp => cp.Name == FI.FeldAlias ).Value = wert;
                                FeldWertLabel = wert;
                            }

                            cell.Value = FeldWertLabel.Replace( " " , "" );
                        }
                        else
                        {
                            cell.Value = FeldWertLabel;
                        }
                        break;
                    }
                }
                // Keeps the row copy in step with the grid, so the next edit compares against the
                // new value.
                m_DataGridZeile[ labelName ] = FeldWertLabel;
            }
        }

        /// <summary>
        /// Bearbeiteung in den hierarchischen Feldern
        /// </summary>
        private void EigFen_HierFeld_PropertyValueChanged( string HierName , string FeldAliasEin )
        {
            CustomProperty customProperty  = new CustomProperty();
            bool           fgAutoRefresh = false;
            int            HierStufe     = 0;

            // Stufe & AutoRefresh bestimmen
            var mapFeldInfos = m_MapFeldInfo.Cast<DictionaryEntry>().Select( d => d.Value ).Cast<FeldInfo>();
            // Finds the level and AutoRefresh flag of the changed field by its alias; level 0
            // means the field is not part of a hierarchy, so nothing happens.
            foreach( var feldinfo in mapFeldInfos )
            {
                if( feldinfo.FeldAlias == FeldAliasEin )
                {
                    HierStufe     = feldinfo.HierStufe;
                    fgAutoRefresh = feldinfo.AutoRefresh;
                    break;
                }
            }

            if( HierStufe == 0 ) return;

            // Alle Objekte in der Hierarchie bestimmen
            bool   HierRefAufTabelle     = false;
            string HierRefAufTabelleSQL = "";
            var    mapFeldinfoInHierachie = new Dictionary<int , FeldInfo>();

            // Alle Hierarchieelemente einsammeln
            int i = 1;
            // Collects the fields of this hierarchy level by level from 1 until the first missing
            // level, taking the first field per level. Each field's current EigFen value is copied
            // into its FeldWert. A HierSQLRef on level 1 switches the later write to the
            // reference-table path.
            while( true )
            {
                // feldinfos mit demselben HierName und der aktuellen Hierarchiestufe
                var mapFeldInfosInSameHiername = m_MapFeldInfo.Cast<DictionaryEntry>().Select( d => d.Value ).Cast<FeldInfo>()
                    .Where( f => f.HierName == HierName && f.HierStufe == i ).ToArray();

                if( mapFeldInfosInSameHiername.Count() > 0  )
                {
                    FeldInfo feldinfo = mapFeldInfosInSameHiername.First();
                    if( i == 1 && feldinfo.HierSQLRef != "" )
                    {
                        HierRefAufTabelle     = true;
                        HierRefAufTabelleSQL = feldinfo.HierSQLRef;
                    }

                    // den aktuellen Wert der EigFen nachtragen
                    foreach( CustomProperty Container in EigFen.Item )
                    {
                        if( ( ( FeldInfo ) Container.Tag ).Name == feldinfo.FeldAlias )
                        {
                            feldinfo.FeldWert = ( string ) Container.Value;
                            break;
                        }
                    }

                    mapFeldinfoInHierachie[ i ] = feldinfo;
                }
                if( mapFeldInfosInSameHiername.Count() == 0 )
                {
                    // es wurden alle Hierarchiefelder abgearbeitet, also einfach rausspringen!
                    break;
                }
                i++;
            }

            string HierSQL = string.Empty;
            // die untergeordneten Felder abarbeiten
            for( i = HierStufe + 1 ; ; i++ )
            {
                // aktuell passenden FeldInfo-Wert holen
                if( !mapFeldinfoInHierachie.ContainsKey( i ) )
                    break;
                FeldInfo feldinfo = mapFeldinfoInHierachie[ i ];
                foreach( CustomProperty customProp in EigFen.Item )
                    if( ( ( FeldInfo ) customProp.Tag ).Name == feldinfo.FeldAlias )
                    {
                        customProperty = customProp;
                        break;
                    }

                // Elternelemente sammeln
                HierSQL = feldinfo.HierSQL;
                var elternElemente = new List<string>();
                // Parent values are gathered bottom-up and then reversed; for level 3, the list is
                // [level 1, level 2].
                for( int ii = i - 1 ; ii >= 1 ; ii-- )
                {
                    elternElemente.Add( mapFeldinfoInHierachie[ ii ].FeldWert.AlsTextFuerSql() );
                }
                elternElemente.Reverse();
                // und abfragen
                HierSQL = ErsetzePlatzhalterInHierarchieSql( HierSQL , elternElemente );

                var Werteliste = new ArrayList();
                // A failed query aborts before the refresh and before any database write.
                if( !m_DB.SQLAbfrage( HierSQL ) ) {
                    return;
                }

                DbDataReader dataReader = m_DB.Reader;
                while( dataReader.Read() )
                {
                    // The query must return a column named "Wert", and each row becomes one
                    // choice. The level's value is set to the first choice, or to "" when there
                    // are none.
                    Werteliste.Add( dataReader[ "Wert" ].ToString().Trim() );
                }
                m_DB.Reader.Close();

                foreach( object item in EigFen.Item )
                    if( ( ( FeldInfo ) ( (CustomProperty) item ).Tag ).Name == feldinfo.FeldAlias )
                    {
                        customProperty.Choices = new CustomChoices( Werteliste );
                        break;
                    }

                if( Werteliste.Count > 0 )
                {
                    customProperty.Value = Werteliste[ 0 ];
                }
                else
                {
                    customProperty.Value = "";
                }

                // Mapfeldinfo Listenwert updaten, nach Änderung einer Stufe in der Hierarchie müssen alle anderen Stufen
                // SQL neu ausgeführt werden
                feldinfo          = mapFeldinfoInHierachie[ i ];
                feldinfo.FeldWert = ( string ) customProperty.Value;
                mapFeldinfoInHierachie[ i ] = feldinfo;
            }

            EigFen.Refresh();

            // Only existing records are written; for a new record the recomputed values just stay
            // in EigFen.
            if( !m_fgDatensatzNeu )
            {
                var Schluessel = "";
                FeldInfo schluesselFeldInfo = ( FeldInfo ) m_MapFeldInfo[ m_TabellenInfo.SchluesselFeld ];
                Schluessel = ( string ) m_DataGridZeile[ schluesselFeldInfo.Name ];
                if( schluesselFeldInfo.Referenz_SQL != "" )
                {
                    // Referenziertes Feld
                    Schluessel = ReferenzFeldAufloesen( schluesselFeldInfo , Schluessel );
                }
                if( schluesselFeldInfo.FeldTyp == "Guid" )
                {
                    Schluessel = Allgemein.SQLGuidListe( Schluessel );
                }

                // Aktuelle Hierarchiefelder merken um die Änderungen im Datagrid nahezuführen
                m_MapHierStufen.Clear();
                foreach( var entry in mapFeldinfoInHierachie )
                {
                    i = entry.Key;
                    FeldInfo feldinfo = entry.Value;
                    m_MapHierStufen[ entry.Key ] = feldinfo.FeldWert;
                }

                // Hier SQL und/oder Hier Refernce auflösen das Datagrid anzupassen
                if( !HierRefAufTabelle )
                {
                    // HierSQL
                    i = 1;
                    while( true )
                    {
                        if( !mapFeldinfoInHierachie.ContainsKey( i ) )
                            break;
                        FeldInfo feldinfo = mapFeldinfoInHierachie[ i ];

                        if( !FeldUpdate( feldinfo.FeldName , feldinfo.FeldWert , Schluessel , true , false , null ) )
                            return;

                        if( m_DB.DatensaetzeBetroffen == 0 )
                        {
                            // Kein Datensatz gefunden, daher einen Neuen anlegen
                            if( Regex.IsMatch( m_TabellenInfo.SchluesselFeld_Typ , @"String|Object|Uri" , RegexOptions.IgnoreCase ) )
                            {
                                if( Schluessel != "" && Schluessel.Substring( 0 , 1 ) != "'" )
                                    Schluessel = "'" + Schluessel.Replace( "'" , "''" ) + "'";
                            }
                            else if( Regex.IsMatch( m_TabellenInfo.SchluesselFeld_Typ , @"Guid" , RegexOptions.IgnoreCase ) )
                            {
                                Schluessel = Allgemein.SQLGuidListe( Schluessel );
                            }

                            if( Regex.IsMatch( feldinfo.FeldTyp , @"String|Object|Uri" , RegexOptions.IgnoreCase ) )
                                feldinfo.FeldWert = "'" + ( feldinfo.FeldWert ?? "" ).Replace( "'" , "''" ) + "'";

                            string TabellenFeld = "";
                            FeldNameMitTrennerAusAlias( feldinfo.Name , ref TabellenFeld );

                            HierSQL = $"INSERT INTO {m_TabellenInfo.TabelleMitTrenner}" + "\n"
                                      + $"( {m_TabellenInfo.SchluesselFeldMitTrenner}, {TabellenFeld} )" + "\n"
                                      + $"VALUES( {Schluessel}, {feldinfo.FeldWert} )";

                            if( !m_DB.SQLAktion( HierSQL ) )
                                return;
                        }

                        i++;
                    }
                }
                else
                {
                    // HierSQLRef Auflösung
                    var list = new List<string>();

                    i = 1;
                    while( true )
                    {
                        if( !mapFeldinfoInHierachie.ContainsKey( i ) )
                            break;
                        FeldInfo feldinfo = mapFeldinfoInHierachie[ i ];
                        list.Add( feldinfo.FeldWert );
                        i++;
                    }

                    // With a reference table, all level values are passed in level order to
                    // FeldUpdateHierRef together with the level-1 HierSQLRef.
                    if( !FeldUpdateHierRef( HierRefAufTabelleSQL , list , Schluessel ) )
                        return;
                }

                // Änderung im Datagrid nachziehen
                i = 1;
                // Copies each level's value into the grid cell whose header equals the field
                // alias.
                while( true )
                {
                    if( !mapFeldinfoInHierachie.ContainsKey( i ) )
                        break;
                    FeldInfo feldinfo = mapFeldinfoInHierachie[ i ];
                    foreach( DataGridViewCell cell in m_DgvZeileInEigFen.Cells )
                    {
                        if( cell.OwningColumn.HeaderText == feldinfo.FeldAlias )
                        {
                            cell.Value = feldinfo.FeldWert;
                            break;
                        }
                    }

                    i++;
                }

                // autorefresh ausführen
                if( fgAutoRefresh && m_DB.DatensaetzeBetroffen > 0 ) this.BeginInvoke( new MethodInvoker( TabelleAsynchronNeuLaden ) );
            }
        }

        /// <summary>
        /// Returns the text to keep in the property. Multi-line fields open FormTextEditor, which
        /// is editable only in Modus.Schreiben, and the edited text is taken only when the dialog
        /// returns OK. Every other field returns its current value unchanged.
        /// </summary>
        private object EigFen_bnTexteditor_OnClick( object sender , EventArgs e )
        {
            CustomProperty customProperty = ( CustomProperty )( ( CustomProperty.CustomPropertyDescriptor )sender ).CustomProperty;
            var               feldname       = "";
            var               FeldAlias      = ( ( FeldInfo )customProperty.Tag ).Name;
            var               inhalt         = ( string )customProperty.Value;

            FeldNameAusAlias( FeldAlias , ref feldname );


            if( ( ( FeldInfo )m_MapFeldInfo[ feldname ] ).Steuerelement == "Eingabefeld_mehrzeilig" )
            {
                var dialog = new FormTextEditor();
                dialog.m_FormHaupt   = this;
                dialog.IstEditierbar  = m_ModusAktuell == Modus.Schreiben;
                dialog.TextInhalt     = inhalt;
                dialog.Text          = FeldAlias;
                if( dialog.ShowDialog() == DialogResult.OK )
                    inhalt = dialog.TextInhalt;
            }
            return inhalt;
        }

        #endregion EigFen_Fuellen
    }
}
