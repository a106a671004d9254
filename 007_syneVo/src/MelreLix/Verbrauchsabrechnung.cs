/*
 * Imports water consumption rows from an Excel sheet into T_WAS_VERBRAEUCHE and then re-links
 * W-ABNEHMER_ID descriptors to the imported connection objects. The user picks a file, which is
 * opened through an OLE DB provider and queried from Sheet1$. Each row is trimmed and escaped, its
 * house number is split and rejoined, and the result is inserted on the main database. Afterwards,
 * stale W-ABNEHMER_ID descriptors are deleted, and new ones are derived from W-HA descriptors
 * whose value matches a row's composed address id. All main-database changes share one
 * transaction, which the user commits or rolls back after seeing the row count.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace MelreLix
{
  class Verbrauchsabrechnung
  {
    private FormHaupt m_FormHaupt;

    public Verbrauchsabrechnung( FormHaupt FormHauptEin )
    {
      m_FormHaupt = FormHauptEin;
    }


    /// <summary>
    /// Verbräuche importieren
    /// </summary>
    public bool WasserVerbrauchAusExcelLesen()
    {
      #region Dateinamen holen
      string Dateiname;
      string Verbindung;

      OpenFileDialog Dialog = new OpenFileDialog();
      Dialog.AddExtension = true;
      Dialog.CheckFileExists = true;
      Dialog.DefaultExt = "xls";
      Dialog.Filter = "Excel-Dateien (*.xls,*.xlsx)|*.xls;*.xlsx";
      Dialog.Multiselect = false;
      Dialog.RestoreDirectory = true;
      if ( Dialog.ShowDialog() == DialogResult.OK )
      {
        Dateiname = Dialog.FileName;
      }
      else
      {
        return false;
      }
      #endregion Dateinamen holen

      #region Excel-Datei verbinden

      SYVELIO.DBFactory DBExcel = new SYVELIO.DBFactory();
      string Provider = "Provider=Microsoft.Jet.OLEDB.4.0";
      // Provider ends up holding whatever GibJetOleDbProvider writes to its out parameter.
      SYVELIO.OleDbDienste.GibJetOleDbProvider( out Provider );

      // The extension comparison is case-sensitive, so ".XLS" falls through to the rejection
      // branch.
      if ( Path.GetExtension( Dateiname ) == ".xls" )
      {
        Verbindung = string.Format( @"{0};Extended Properties=Excel 8.0;Persist Security Info=False;Data Source={1};User Id=admin", Provider, Dateiname );
      }

      else if ( Path.GetExtension( Dateiname ) == ".xlsx" )
      {
        // HDR=YES makes the first sheet row supply the column names that the SELECT below refers
        // to.
        Verbindung = string.Format(
          @"{0};Data Source={1};Extended Properties=""Excel 12.0 Xml;HDR=YES""",
          Provider, Dateiname );

      }

      else
      {
        MeldungsFenster.Zeigen( string.Format( "kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension( Dateiname ) ) );
        return false;
      }

      if ( !DBExcel.Verbinden( "System.Data.OleDb", Verbindung ) )
      {
        MeldungsFenster.Zeigen( string.Format( "kann '{0}' nicht öffnen", Dateiname ) );
        return false;
      }
      #endregion Excel-Datei verbinden

      #region SQL lesen
      // Backticks quote column names containing spaces or hyphens, and the aliases are the names
      // read from the reader below. ORDER BY 1 sorts the rows by Anschlussobjekt.
      string SQL =
@"
SELECT 
`Anschlussobjekt`,

`Ort`,
`Ortsteil`,
`Straße` as Strasse,
`Hausnummer`,

`Text zum Tariftyp` as Tariftyp,
`Verbr#MEH` as Verbrauch_MEH,
`Verbrauch-ab` as Verbrauch_ab,
`Verbrauch-bis` as Verbrauch_bis,
`Verbrauch-Wert pro Jahr` as Jahresverbrauch,

`GP_Name_aufbereitet` as GP_Name,
`GP_PLZ`,
`GP_Ort`,
`GP_Ortsteil`,
`GP_Strasse`,
`GP_HNr`

 FROM
 `Sheet1$`

 ORDER BY
  1
";

      // A failing query returns false before the main database is touched.
      if ( !DBExcel.SQLAbfrage( SQL ) )
      {
        return false;
      }
      #endregion SQL lesen

      #region Vorhandene Daten löschen

      syneVo.DBFactory DB = m_FormHaupt.m_DB;
      DB.TransaktionBeginnen();

      // Every existing consumption row is removed, so the table holds only this file's data.
      if ( !DB.SQLAktion( "DELETE FROM T_WAS_VERBRAEUCHE" ) )
      {
        return false;
      }
      #endregion vorhandene Daten löschen

      #region Datensätze einfügen
      int Anzahl = 0;

      using ( new WarteMausZeiger( m_FormHaupt ) )
      {
        while ( DBExcel.Reader.Read() )
        {
          // Placeholders {6} and {7} are unquoted because they receive either NULL or a
          // to_date(...) expression; all other values are quoted literals.
          SQL =
@"
INSERT INTO T_WAS_VERBRAEUCHE
(
    ANSCHLUSSOBJEKT,
    ORT,
    ORTSTEIL,
    STRASSE,
    HAUSNUMMER,

    TARIFTYP,
    VERBRAUCH_AB,
    VERBRAUCH_BIS,
    JAHRESVERBRAUCH,
    VERBRAUCH_MEH,
    
    GP_NAME,
    GP_PLZ,
    GP_ORT,
    GP_ORTSTEIL,
    GP_STRASSE,
    GP_HNR,

    ADRESS_ID
)
VALUES
(
  '{0}',

  '{1}',
  '{2}',
  '{3}',
  '{4}',

  '{5}',                            
  {6},
  {7},
  '{8}',
  '{9}',                         

  '{10}',                         
  '{11}',                         
  '{12}',                         
  '{13}',                         
  '{14}',                         
  '{15}',                         

  '{16}'
)";
          #region DBExcel-Daten holen
          // Every text field is trimmed and has its apostrophes doubled before it goes into the
          // template.
          string Anschlussobjekt = DBExcel.Reader["Anschlussobjekt"].ToString().Trim().Replace( "'", "''" );

          string Ort = DBExcel.Reader["Ort"].ToString().Trim().Replace( "'", "''" );
          string Ortsteil = DBExcel.Reader["Ortsteil"].ToString().Trim().Replace( "'", "''" );
          string Strasse = DBExcel.Reader["Strasse"].ToString().Trim().Replace( "'", "''" );
          string Hnr = DBExcel.Reader["Hausnummer"].ToString().Trim().Replace( "'", "''" );
          // Nummer
          string Nr = "";
          // ^\d* matches only at the start of the string, e.g. "12 a" gives Nr "12"; without
          // leading digits the match is empty and Nr stays "".
          foreach ( Match ZufallsPasswortMatch in Regex.Matches( Hnr, @"^\d*" ) )
          {
            string HNr = ZufallsPasswortMatch.ToString().Trim();
            if ( !string.IsNullOrEmpty( HNr ) )
            {
              Nr = HNr;
              break;
            }
          }
          // Buchstabe
          string Buchstabe = "";
          // This matches from the first non-digit to the end, e.g. "12 a" gives " a", which
          // becomes "a"; "A12" gives "a12" with an empty Nr.
          foreach ( Match ZufallsPasswortMatch in Regex.Matches( Hnr, @"[^\d].*" ) )
          {
            Buchstabe = ZufallsPasswortMatch.ToString().Trim().ToLower();
            break;
          }

          string Tariftyp = DBExcel.Reader["Tariftyp"].ToString().Trim().Replace( "'", "''" );
          string VBMEH = DBExcel.Reader["Verbrauch_MEH"].ToString().Trim().Replace( "'", "''" );

          // An empty cell (DBNull) becomes SQL NULL. Otherwise ToShortDateString follows the
          // current culture, so the text fits the 'DD.MM.YYYY' mask only when that culture writes
          // day, month and a four-digit year separated by dots.
          string VBAB = "NULL";
          object Werte = DBExcel.Reader["Verbrauch_ab"];
          if ( Werte != DBNull.Value )
          {
            VBAB = "to_date( '" + Convert.ToDateTime( Werte ).ToShortDateString() + "', 'DD.MM.YYYY' )";
          }

          string VBBIS = "NULL";
          Werte = DBExcel.Reader["Verbrauch_bis"];
          if ( Werte != DBNull.Value )
          {
            VBBIS = "to_date( '" + Convert.ToDateTime( Werte ).ToShortDateString() + "', 'DD.MM.YYYY' )";
          }

          string VBJAHR = DBExcel.Reader["Jahresverbrauch"].ToString().Trim().Replace( "'", "''" );

          string GPNAME = DBExcel.Reader["GP_Name"].ToString().Trim().Replace( "'", "''" );
          string GPPLZ = DBExcel.Reader["GP_PLZ"].ToString().Trim().Replace( "'", "''" );
          string GPORT = DBExcel.Reader["GP_Ort"].ToString().Trim().Replace( "'", "''" );
          string GPORTSTEIL = DBExcel.Reader["GP_Ortsteil"].ToString().Trim().Replace( "'", "''" );
          string GPSTRASSE = DBExcel.Reader["GP_Strasse"].ToString().Trim().Replace( "'", "''" );
          string GPHNR = DBExcel.Reader["GP_HNr"].ToString().Trim().Replace( "'", "''" );

          #endregion DBExcel-Daten holen

          // ADRESS_ID is built as Ort;Strasse;Nr+Buchstabe, e.g. "Ort;Hauptstraße;12a". The
          // descriptor insert below compares this key case-insensitively with W-HA values.
          SQL = string.Format( SQL,
              Anschlussobjekt,

              Ort,
              Ortsteil,
              Strasse,
              Nr + Buchstabe,

              Tariftyp,
              VBAB,
              VBBIS,
              VBJAHR,
              VBMEH,

              GPNAME,
              GPPLZ,
              GPORT,
              GPORTSTEIL,
              GPSTRASSE,
              GPHNR,

              Ort + ";" + Strasse + ";" + Nr + Buchstabe );

          // A failing insert rolls back everything, including the delete, and returns false.
          if ( !DB.SQLAktion( SQL ) )
          {
            DB.TransaktionAbbrechen();
            return false;
          }

          Anzahl++;
        }
      }
      #endregion Datensätze einfügen

      #region Alte Deskriptorwerte Löschen und neue Einfügen
      // Deletes W-ABNEHMER_ID descriptors whose value no longer appears as an Anschlussobjekt;
      // inside the same transaction it already sees the newly inserted rows.
      SQL =
@"
DELETE FROM MIVOTRA_GW.T_Deskriptor d
WHERE NAME = 'W-ABNEHMER_ID'
AND NOT EXISTS
(
  SELECT 'x'
  FROM
  MIVOTRA_SACHINFO.T_Was_Verbraeuche
  WHERE AnschlussObjekt = d.wert
)";

      if ( !DB.SQLAktion( SQL ) )
      {
        DB.TransaktionAbbrechen();
        return false;
      }


      // For each W-HA descriptor matching a row's ADRESS_ID, this adds a W-ABNEHMER_ID descriptor
      // with the same element number and extent, holding the Anschlussobjekt. Elements that
      // already carry one are skipped, and DISTINCT drops duplicate pairs.
      SQL =
@"
INSERT INTO MIVOTRA_GW.T_Deskriptor( ENum, Raster, XMin, YMin, XMax, YMax, Name, Wert )

SELECT distinct d.enum, d.raster, d.xmin, d.ymin, d.xmax, d.ymax, 'W-ABNEHMER_ID', AnschlussObjekt

FROM
MIVOTRA_GW.T_Deskriptor d,
MIVOTRA_Sachinfo.T_WAS_Verbraeuche v

WHERE
d.name = 'W-HA'
AND upper(d.Wert) = upper(v.adress_id )
AND NOT EXISTS
(
  SELECT 'x'
  FROM MIVOTRA_GW.T_Deskriptor
  WHERE Name = 'W-ABNEHMER_ID'
  AND ENum = d.ENum
)";

      if ( !DB.SQLAktion( SQL ) )
      {
        DB.TransaktionAbbrechen();
        return false;
      }

      #endregion  Alte Deskriptorwerte Löschen

      #region Nachfragen, ob ich die Änderungen verwenden soll

      // Yes commits and refreshes the grid, while No rolls back the delete, the inserts and the
      // descriptor changes. The method returns true in both cases.
      if ( MessageBox.Show(
        string.Format( "Sie beabsichtigen {0} Datensätze einzufügen\n\nMöchten Sie dies wirklich tun?", Anzahl ),
        "Wasser-Verbräuche einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
      {
        DB.TransaktionBeenden();
        m_FormHaupt.DataGridFuellen( string.Empty, true );
      }
      else
      {
        DB.TransaktionAbbrechen();
      }
      #endregion Nachfragen, ob ich die Änderungen verwenden soll

      return true;
    }
  }
}
