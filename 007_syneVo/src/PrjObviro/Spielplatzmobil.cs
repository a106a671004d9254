/*
 * Exports tree data from the main database into a new Access file chosen by the user, and imports
 * field data back from an Access file. The export first has syneVo.OleDbExport create the target
 * file with two listed tables. It then reads the tree numbers back from its `Bäume` table and
 * loads a mapping of damage field names to export labels from a parameter database that sits
 * beside m_MDBParaPfad. Next it creates the tables Schädigungen and Maßnahmen. For each tree it
 * takes the newest control from the main form's m_DB and writes one row per set damage field plus
 * one row per measure of that control. The import passes the chosen file, the same parameter
 * database and an Oracle connection string to BeldaVik.Import.ImportAusfuehren, then refreshes the
 * main grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PrjObviro
{
    /// <summary>
    /// Spielplatzmobil-Daten übertragen
    /// </summary>
    public class Spielplatzmobil
    {
        //
        //  field
        syneVo.FormHaupt m_FormHaupt;

        //
        // constructor
        public Spielplatzmobil(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        //
        // Text für ein SQL-Literal aufbereiten
        private static string SqlText(string wert)
        {
            // Doubles every single quote so the text can sit inside a '...' SQL literal, e.g.
            // Baum's becomes Baum''s; null stays null, which string interpolation writes as empty
            // text, giving ''.
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Bäume exportieren
        /// </summary>
        public bool Bäume_exportieren()
        {
            // Returns false when the save dialog is cancelled or any export, query or insert step
            // fails, and true after the closing message.
            string _sql;
            string _pfadMDB = "";

            //
            // Name der Datenbank berechnen
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.DefaultExt = "mdb";
            saveFileDialog1.Filter = "Access-Dateien (*.mdb)|*.mdb";
            // Default file name carries today's year, month and day, with month and day padded to
            // two digits by the 00 format.
            saveFileDialog1.FileName = String.Format("cvSpielplatzmobilExport_{0}-{1:00}-{2:00}.mdb", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                _pfadMDB = saveFileDialog1.FileName;
            }
            else
            {
                return false;
            }

            /*
             * Lege eine Liste an, in der die Ids der Bäume übergeben werden
             */
            List<int> _listIds = new List<int>();

            // The wait cursor covers the whole export and is restored when the using block is
            // disposed, early returns included.
            using( SYVELIO.WarteMausZeiger _mausZeiger = new SYVELIO.WarteMausZeiger(m_FormHaupt) )
            {
                //
                // Zieldatenbank erstellen
                using (syneVo.OleDbExport _oleDbExport = new syneVo.OleDbExport())
                {
                    _oleDbExport.EinMdbPfad = _pfadMDB;
                    _oleDbExport.EinParaPfad = m_FormHaupt.m_MDBParaPfad;
                    _oleDbExport.EinTabellen = new List<string>();
                    // These two tables are copied into the new file; Init must succeed before
                    // Exportieren, and the exporter is disposed before the file is opened again
                    // below.
                    _oleDbExport.EinTabellen.Add("Grünanlagen > Verwaltung > Bäume für Export Spielplatzmobil");
                    _oleDbExport.EinTabellen.Add("Grünanlagen > Verwaltung > Bäume > Maßnahmen");
                    _oleDbExport.InternaAusspielen = false;
                    _oleDbExport.TabellenNamenAusIdUebernehmen = false;
                    if (!_oleDbExport.Init()) return false;
                    if (!_oleDbExport.Exportieren()) return false;
                }

                // This connection to the freshly written file is read for the tree numbers and
                // later receives both CREATE TABLE statements and all inserts.
                string _connectStringMDB = String.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, _pfadMDB);
                SYVELIO.DB _db = new SYVELIO.DB();
                if (!_db.Verbinden(_connectStringMDB)) return false;


                //
                // Ermittele die Ids der Bäume
                if (_db.SQLAbfrage($@"SELECT Nummer 
                                                  FROM
                                                   `Bäume`
                                                  ORDER BY
                                                   1"))
                {
                    while (_db.Reader.Read())
                    {
                        // Nummer values arrive in ascending order and fix the order in which trees
                        // are processed below.
                        _listIds.Add(Convert.ToInt32(_db.Reader[0]));
                    }
                    _db.Reader.Close();
                }   //  if( _db.SQLAbfrage
                else
                {
                    return false;
                }

                //
                // Erstelle die Listen der Parameter der Schäden und der Lookup-Texte
                List<KeyValuePair<string, string>> listSchaeden = new List<KeyValuePair<string, string>>();

                // _pfadMDB is reused for the parameter database; the export file no longer needs
                // its path because _db is already connected.
                _pfadMDB = System.IO.Path.Combine( System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), "cvSpielplatzmobil_Paramter.mdb" );
                _connectStringMDB = String.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, _pfadMDB);
                SYVELIO.DB _dbPara = new SYVELIO.DB();
                if (!_dbPara.Verbinden(_connectStringMDB)) return false;

                if (_dbPara.SQLAbfrage($@"SELECT * 
                                                  FROM
                                                   T_Schaeden
                                                  WHERE
                                                   Schaden_Spielplatzmobil is not null
                                                   AND Oracle_Feldname is not null"))
                {
                    while (_dbPara.Reader.Read())
                    {
                        string _feldname = _dbPara.Reader["Oracle_Feldname"].ToString().Trim();
                        string _schaden = _dbPara.Reader["Schaden_Spielplatzmobil"].ToString().Trim();
                        // Each pair maps a column name of the control rows (Oracle_Feldname) to
                        // the damage label written to Schädigungen; only rows where both are set
                        // are read.
                        listSchaeden.Add(new KeyValuePair<string, string>(_feldname, _schaden));
                    }
                    _dbPara.Reader.Close();
                    _dbPara.Schliessen();
                }   //  if( _db.SQLAbfrage
                else
                {
                    return false;
                }


                //
                // Tabelle "Schädigungen" anlegen
                _sql = @"
    CREATE TABLE `Schädigungen` (
    `Baum_ID` INTEGER, 
    `Schaden` TEXT(255), 
    `Erfassungsdatum` datetime, 
    `Erfassungsfirma` TEXT(255), 
    `Erfassungsmitarbeiter` TEXT(255), 
    `Bemerkung` MEMO 
    )";
                // The table is created in the export file, after OleDbExport has finished, and
                // must exist before the per-tree inserts run.
                if (!_db.SQLAktion(_sql))
                    return false;

                //
                // Tabelle "Maßnahmen" anlegen
                _sql = @"
    CREATE TABLE `Maßnahmen` (
	    `Baum_ID` INTEGER, 
	    `LV_PosNr` TEXT(15), 
	    `Pflegemassnahme` MEMO, 
	    `Erfassungsdatum` datetime, 
	    `Erfassungsfirma` TEXT(255), 
	    `Erfassungsmitarbeiter` TEXT(255), 
	    `ZuErledigenBis` datetime, 
	    `Ausfuehrdatum` datetime, 
	    `Ausfuehrfirma` TEXT(30), 
	    `Pflegewiederholung` double, 
	    `PflegeEinzelkosten` double, 
	    `PflegeGesamtkosten` double, 
	    `M_Bemerkung` TEXT(255), 
	    `Beschreibung` TEXT(255), 
	    `Auswertung` bit, 
	    `Daten_Update` bit, 
	    `Vergabe`  TEXT(10), 
	    `Thematisch` INTEGER, 
	    `Export` bit, 
	    `Maßnahmen_abgleich` TEXT(20)

    )";
                if (!_db.SQLAktion(_sql))
                    return false;

                //
                // SQL-String für die Schädigungen erstellen
                string _sqlBase = @"
    SELECT 
     rk.*
    FROM
     T_GRUEN_BAEUME_REGELKONTROLLEN rk,
     T_GRUEN_BAEUME b
    WHERE
     rk.id_baum = b.id_guid
     AND rk.Kontrolldatum is not null
     AND b.nummer = ^BaumNr
    ORDER BY
     Kontrolldatum DESC";

                //
                // SQL-String für die Maßnahmen erstellen
                string _sqlBase2 = @"
    SELECT 
      mk.LV_POSNR,
      mk.PFLEGEMASSNAHME,
      mk.BESCHREIBUNG,

      m.ZUERLEDIGENBIS,
      m.AUSFUEHRDATUM,
      m.AUSFUEHRFIRMA,
      m.M_BEMERKUNG
  
    FROM 
     T_GRUEN_BAEUME_MASSNAHMEN m,
     T_GRUEN_VWG_BAEUME_MASSNAHMEN mk
 
    WHERE
     m.id_massnahme = mk.id
     AND ID_REGELKONTROLLE = '^Id_Kontrolle'
 
    ORDER BY 
     1";

                //
                // die einzelnen Bäume durchlaufen
                foreach (int _id in _listIds)
                {
                    //
                    // Sammle alle Schädigungen auf
                    _sql = _sqlBase.Replace("^BaumNr", _id.ToString());
                    // Queries the main database through the form's shared connection m_DB, once
                    // per tree.
                    if( !m_FormHaupt.m_DB.SQLAbfrage(_sql ))
                        return false;
                    // Only the first, newest control is used; a tree without any dated control
                    // gets no rows in either table.
                    if (m_FormHaupt.m_DB.Reader.Read())
                    {
                        string _idSchaden = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                        DateTime _dtSchaden = Convert.ToDateTime(m_FormHaupt.m_DB.Reader["Kontrolldatum"]);
                        string _kontrolleur = m_FormHaupt.m_DB.Reader["Kontrolleur"].ToString();
                        string _mitarbeiter, _firma;
                        // Kontrolleur is split at commas: exactly two parts give firm and
                        // employee, e.g. "A, B" gives firm "A" and employee "B"; any other count
                        // keeps the whole text as firm with an empty employee.
                        string[] _kontrolleurTok = System.Text.RegularExpressions.Regex.Split(_kontrolleur, ",");
                        if (_kontrolleurTok.Count() == 2)
                        {
                            _firma = _kontrolleurTok[0];
                            _mitarbeiter = _kontrolleurTok[1].Trim();
                        }
                        else
                        {
                            _firma = _kontrolleur;
                            _mitarbeiter = "";
                        }
                        foreach( KeyValuePair< string, string > _schaden in listSchaeden )
                        {
                            string _feldname = _schaden.Key;
                            // Every mapped field name must exist as a column of the control row,
                            // since the reader is indexed by it.
                            string _wert = m_FormHaupt.m_DB.Reader[_feldname].ToString();
                            // A damage counts as present when its column is neither empty (DBNull
                            // gives empty text) nor "0"; its row carries the control date as
                            // formatted by ToShortDateString.
                            if (!String.IsNullOrEmpty(_wert) && _wert != "0")
                            {
                                _sql = $@"INSERT INTO `Schädigungen` 
( Baum_ID, Schaden, Erfassungsdatum, Erfassungsfirma, Erfassungsmitarbeiter )
VALUES( {_id}, '{SqlText(_schaden.Value)}', CDATE('{_dtSchaden.ToShortDateString()}'), '{SqlText(_firma)}', '{SqlText(_mitarbeiter)}' )";
                                if (!_db.SQLAktion(_sql))
                                    return false;
                            }
                        }

                        //
                        // Maßnahmen in MDB übertragen
                        _sql = _sqlBase2.Replace("^Id_Kontrolle", SqlText(_idSchaden));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(_sql))
                            return false;
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            string _Lv_Posnr = m_FormHaupt.m_DB.Reader["LV_POSNR"].ToString().Trim();
                            string _Pflegemassnahme = m_FormHaupt.m_DB.Reader["PFLEGEMASSNAHME"].ToString().Trim();
                            string _Beschreibung = m_FormHaupt.m_DB.Reader["BESCHREIBUNG"].ToString().Trim();
                            string _zuErledigenBis = m_FormHaupt.m_DB.Reader["ZUERLEDIGENBIS"].ToString().Trim();
                            // An empty date becomes an unquoted NULL; otherwise the text from
                            // ToString is wrapped in CDATE for the Access insert.
                            _zuErledigenBis = String.IsNullOrEmpty(_zuErledigenBis) ? "NULL" : "CDATE( '" + _zuErledigenBis + "')";
                            string _ausfuehrDatum = m_FormHaupt.m_DB.Reader["AUSFUEHRDATUM"].ToString().Trim();
                            if (String.IsNullOrEmpty(_ausfuehrDatum))
                            {
                                _ausfuehrDatum = "NULL";
                            }
                            else
                            {
                                _ausfuehrDatum = "CDATE( '" + _ausfuehrDatum + "')";
                            }
                            string _ausfuehrFirma = m_FormHaupt.m_DB.Reader["AUSFUEHRFIRMA"].ToString().Trim();
                            string _mBemmerkung = m_FormHaupt.m_DB.Reader["M_BEMERKUNG"].ToString().Trim();
                            // Each measure row repeats the control's date, firm and employee as
                            // its Erfassung fields.
                            _sql = $@"INSERT INTO `Maßnahmen` 
( Baum_ID,   LV_PosNr, Pflegemassnahme, Erfassungsdatum, Erfassungsfirma, Erfassungsmitarbeiter, ZuErledigenBis, Ausfuehrdatum, Ausfuehrfirma, M_Bemerkung, Beschreibung )
VALUES( {_id}, '{SqlText(_Lv_Posnr)}',   '{SqlText(_Pflegemassnahme)}',            CDATE('{_dtSchaden.ToShortDateString()}'),    '{SqlText(_firma)}',           '{SqlText(_mitarbeiter)}',                 {_zuErledigenBis},           {_ausfuehrDatum},           '{SqlText(_ausfuehrFirma)}',         '{SqlText(_mBemmerkung)}',       '{SqlText(_Beschreibung)}'     )";
                            if (!_db.SQLAktion(_sql))
                                return false;
                        }
                        // Closing the reader lets the next tree's query run on m_DB.
                        m_FormHaupt.m_DB.Reader.Close();
                    }   //  if (m_FormHaupt.m_DB.Reader.Read())
                }   //  foreach( int _id in _listIds )
                _db.Schliessen();

            }   //  using( SYVELIO.WarteMausZeiger _mausZeiger

            // The count is the number of trees in `Bäume`, including those that received no rows.
            MessageBox.Show($@"{_listIds.Count()} Bäume exportiert!", "Mitteilung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            return true;
        }   //  public bool Bäume_exportieren()

        /// <summary>
        /// Runs the external import on a user-chosen Access file; returns false only when the
        /// dialog is cancelled, otherwise true after the grid refresh.
        /// </summary>
        public bool Daten_importieren()
        {
            string _pfadMDBEin = "";

            //
            // Name der Datenbank berechnen
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.AddExtension = true;
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.DefaultExt = "xls";
            openFileDialog1.Filter = "Access-Datenbank (*.mdb,*.accdb)|*.mdb;*.accdb";
            openFileDialog1.Multiselect = false;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.Title = "Wählen Sie die Access-Datenbank mit den Sachinformationen";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                _pfadMDBEin = openFileDialog1.FileName;
            }
            else
            {
                return false;

            }
            string _connectStringEin = String.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, _pfadMDBEin);

            // The same parameter database the export reads, located beside m_MDBParaPfad.
            string _paraPfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), "cvSpielplatzmobil_Paramter.mdb");
            string _connectStringPara = String.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, _paraPfad);
            string _orclConnectString = "Provider=OraOLEDB.Oracle.1;Password=<password>;Persist Security Info=True;User ID=<user>;Data Source=dbserver1p.example";
            // When m_fgSYVELIO is set, the data source in the Oracle string is switched to another
            // server name.
            if (m_FormHaupt.m_fgSYVELIO) _orclConnectString = _orclConnectString.Replace("dbserver1p.example", "dbserver.example");
            // The system temp folder is handed over as the folder for read-in points.
            string _pfadEingelesenePunkte = System.IO.Path.GetTempPath();
            bool _fgLoeschen = true;
            bool _fgNurSpielplatzmobil = false;
            bool _fgNurRMS = false;
            bool _fgOhneImport = false;
            bool _fgbSpMobUeb = false;
            bool _fgbRMSUeb = false;
            bool _fgbLoesch = false;
            using (SYVELIO.WarteMausZeiger _mausZeiger = new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                // Runs under the wait cursor with fixed option flags; the three ref flags are
                // filled by the import.
                BeldaVik.Import.ImportAusfuehren(m_FormHaupt.m_DB, 
                    _connectStringEin, 
                    _connectStringPara, 
                    _orclConnectString, 
                    _pfadEingelesenePunkte, 
                    _fgLoeschen, 
                    _fgNurSpielplatzmobil, 
                    _fgNurRMS, 
                    _fgOhneImport,
                    ref _fgbSpMobUeb, ref _fgbRMSUeb, ref _fgbLoesch);
            }

            // Reloads the main grid so that imported data becomes visible.
            m_FormHaupt.DataGridFuellen("", true);


            return true;

        }   //  public bool Daten_importieren()

    }   //  public class Spielplatzmobil
}
