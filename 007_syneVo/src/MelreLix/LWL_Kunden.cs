/*
 * Lets the user pick a semicolon-separated CSV file, reads every line after the header into CKunde
 * records, and replaces the whole content of T_LWL_KUNDEN with them. The file is parsed completely
 * before the table is touched, so a read or parse error leaves the table unchanged. The delete and
 * all inserts run in one transaction: each value is escaped by SQLText and placed into an INSERT
 * template, and the first failing statement rolls everything back. After a successful commit, the
 * main form's grid is refilled and the number of imported rows is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace MelreLix
{
  public class LWL_Kunden
  {
    private FormHaupt m_FormHaupt;

    /// <summary>
    /// The main form supplies the shared database connection (m_DB) and the grid refresh used after
    /// the import.
    /// </summary>
    public LWL_Kunden( FormHaupt FormHauptEin )
    {
      m_FormHaupt = FormHauptEin;
    }

    #region Kunden in CSV importieren
    /// 
    /// <summary>
    /// CSV-Liste importieren
    /// </summary>
    /// 
    public bool CSV_Liste_importieren()
    {
      string Dateiname;
      string SQL;
      
      OpenFileDialog Dialog = new OpenFileDialog();
      Dialog.AddExtension = true;
      Dialog.CheckFileExists = true;
      Dialog.DefaultExt = "csv";
      Dialog.Filter = "CSV-Dateien (*.csv)|*.csv";
      Dialog.Multiselect = false;
      Dialog.FileName = "LWL_Kunden";
      Dialog.RestoreDirectory = true;
      // Cancelling the dialog returns false before anything is read or deleted.
      if ( Dialog.ShowDialog() == DialogResult.OK )
      {
        Dateiname = Dialog.FileName;
      }
      else
      {
        return false;
      }

      // einlesen der Datei
      List<CKunde> Kunden = new List<CKunde>();
      try
      {
        StreamReader Quelle = new StreamReader( Dateiname, Encoding.Default );

        int LesenAb = 0;
        string DateiZeile = "";

        while ( !Quelle.EndOfStream )
        {
          DateiZeile = Quelle.ReadLine();
          LesenAb++;
          // The first line is the header row and is skipped; the counter is used only for this
          // check.
          if ( LesenAb == 1 ) continue;
          // A line with fewer than ten fields throws at the column access below, which aborts the
          // whole import through the catch block.
          string[] cols = Regex.Split( DateiZeile, ";" );

          CKunde Kunde = new CKunde();
          Kunde.Anschluss_aktiv_seit = cols[0];
          Kunde.MIVOTRA_Nr = cols[1];
          Kunde.Vorname = cols[2];
          Kunde.Nachname = cols[3];
          Kunde.Firma = cols[4];
          Kunde.Straße = cols[5].Trim();
          // Normalizes house numbers, e.g. " 12 A'" becomes "12a": apostrophes and spaces are
          // removed, then the result is lowercased.
          Kunde.Hausnummer = cols[6].Replace("'", "").Replace(" ", "").Trim().ToLower();
          Kunde.PLZ = cols[7];
          Kunde.Stadt = cols[8].Trim();
          if(Kunde.Stadt == "")
          {
            Kunde.Stadt = "Musterstadt";
          }
          Kunde.Inbetriebnahme_erledigt_am = cols[9];
          Kunden.Add( Kunde );
        }
      }
      catch ( Exception ex )
      {
        MeldungsFenster.Zeigen( ex.Message );
        return false;
      }

      // Vorhandene Daten löschen
      syneVo.DBFactory DB = m_FormHaupt.m_DB;
      // Because the delete and the inserts share this transaction, any failure keeps the previous
      // rows.
      DB.TransaktionBeginnen();
      if ( !DB.SQLAktion( "DELETE FROM T_LWL_KUNDEN" ) )
      {
        DB.TransaktionAbbrechen();
        return false;
      }

      SQL =
      @"
INSERT INTO t_lwl_kunden
(
    anschluss_aktiv_seit,
    mivotra_nr,
    vorname,
    nachname,
    firma,
    strasse,
    hausnummer,
    plz,
    stadt,
    inbetriebnahme_am
)
VALUES
(
'{0}',
'{1}',
'{2}',
'{3}',
'{4}',
'{5}',
'{6}',
'{7}',
'{8}',
'{9}'
)
";

      int Anzahl = 0;
      foreach ( CKunde Ausgabe in Kunden )
      {
        // Dateiname is reused here to hold the formatted statement. The template wraps every value
        // in quotes, so SQLText must double any apostrophes inside it.
        Dateiname = string.Format( SQL,
              SQLText( Ausgabe.Anschluss_aktiv_seit ),
              SQLText( Ausgabe.MIVOTRA_Nr ),
              SQLText( Ausgabe.Vorname ),
              SQLText( Ausgabe.Nachname ),
              SQLText( Ausgabe.Firma ),
              SQLText( Ausgabe.Straße ),
              SQLText( Ausgabe.Hausnummer ),
              SQLText( Ausgabe.PLZ ),
              SQLText( Ausgabe.Stadt ),
              SQLText( Ausgabe.Inbetriebnahme_erledigt_am ) );
        if ( !DB.SQLAktion( Dateiname ) )
        {
          DB.TransaktionAbbrechen();
          return false;
        }
        Anzahl++;
      }

      // If the commit fails, the method returns false without refreshing the grid or reporting a
      // count.
      if ( !DB.TransaktionBeenden() )
      {
        return false;
      }

      // Datatabelle aktualisieren
      m_FormHaupt.DataGridFuellen( string.Empty, true );

      MessageBox.Show( string.Format( "{0} Kunden inportiert", Anzahl ), "Import LWL-Kunden", MessageBoxButtons.OK, MessageBoxIcon.Information );

      // Ok
      return true;

    } // CSV_Liste_importieren

    /// <summary>
    /// Text für ein SQL-Literal maskieren
    /// </summary>
    private static string SQLText( string Wert )
    {
      // Doubles single quotes, e.g. O'Neil becomes O''Neil, so the value stays inside its '{n}'
      // literal; null becomes an empty string.
      return Wert == null ? "" : Wert.Replace( "'", "''" );
    }
    
    #region private CKunde - Container
    /// <summary>
    /// Holds one CSV row as raw strings, with the fields filled in from columns 0 to 9.
    /// </summary>
    private class CKunde
    {
      public string Anschluss_aktiv_seit;
      public string MIVOTRA_Nr;
      public string Vorname;
      public string Nachname;
      public string Firma;
      public string Straße;
      public string Hausnummer;
      public string PLZ;
      public string Stadt;
      public string Inbetriebnahme_erledigt_am;
    } // CKunde
    #endregion private CKunde - Container

    #endregion Kunden in CSV importieren
  }
}
