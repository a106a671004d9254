/*
 * Dialog for saving, loading and deleting named configurations that pair a master table id with
 * detail table ids and their window positions. Load takes the database handles and translator from
 * the main form, lists the stored names in the combo box and selects the first one, which fills
 * the lists through the selection handler. When no configuration is stored, or a name is not
 * found, the lists show the main form's current master table and its linked instances instead.
 * Saving writes one master row and one detail row per still-running instance inside a single
 * transaction. Laden closes the dialog with OK, and the caller then reads
 * AusgewaehlteKonfiguration.
 */
using SYVELIO;
using DevExpress.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Windows.Forms;

namespace syneVo {
  public partial class FormVerknuepfteUdvInstanzen : Form {
    /// <summary>
    /// This is the raw combo text, so it can be a typed name that is not in the list.
    /// </summary>
    public string AusgewaehlteKonfiguration { get { return cmbAufgabenname.Text; } }

    /// <summary>
    /// Source of the database handles, the translator, the current table info and the map of linked
    /// instances.
    /// </summary>
    private FormHaupt _formHaupt;
    /// <summary>
    /// Set in Load rather than in the constructor, so every handler that queries the database
    /// relies on Load having run first.
    /// </summary>
    private DB              m_DBPara;
    private Dolmetscher     m_Dol;

    public FormVerknuepfteUdvInstanzen( FormHaupt formHaupt ) {
      InitializeComponent();
      _formHaupt = formHaupt;
      Font = _formHaupt.Font;
    }

    private void FormVerknuepfteUdvInstanzen_Load( object sender, EventArgs e ) {
      // Restores the position saved by FormClosing, using the main form's customer database.
      DiensteAllgemein.FormPositionLesen( this, _formHaupt.m_DBParaKunde );

      toolTip1.SetToolTip( bnLaden, "Lädt die eingestellte Konfiguration und schließt den Dialog" );
      toolTip1.SetToolTip( bnSpeichern, "Speichert die eingestellte Konfiguration" );
      toolTip1.SetToolTip( bnLoeschen, "Löscht die ausgewählte Konfiguration" );

      m_Dol = _formHaupt.m_Dol;
      Text = m_Dol.Ueb( "UDV", Text );
      m_DBPara = _formHaupt.m_DBPara;

      LadeGespeicherteKonfigurationen();

      // Setting the index raises SelectedValueChanged, which is wired to
      // cmbAufgabenname_SelectedIndexChanged and fills both lists for the first name.
      if( cmbAufgabenname.Items.Count > 0 ) {
        cmbAufgabenname.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Names arrive sorted by the query. If the query fails, the method returns before the
    /// fallback, so the lists stay empty.
    /// </summary>
    private void LadeGespeicherteKonfigurationen() {
      string sql = @"
SELECT
  name
FROM
  t_verknuepfte_tabellen_konstellationen
ORDER BY 
  name ";

      if( !m_DBPara.SQLAbfrage( sql ) ) {
        return;
      }

      // The reader is disposed before the next query on m_DBPara opens a new one.
      using( OleDbDataReader reader = m_DBPara.Reader ) {
        while( reader.Read() ) {
          var name = reader.GetString( 0 );
          cmbAufgabenname.Items.Add( name );
        }
      }
      if( cmbAufgabenname.Items.Count == 0 ) {
          BefuelleSteuerelementeAusStatusMaster();      // falls keine Konstellation vorhanden ist, dann wird aus Statusfenster gefüllt
      }
    }

    /// <summary>
    /// Shows the live state: the master list gets the main form's current table id and the detail
    /// list gets the keys of AbhaengigeUdvInstanzen. Only Save is enabled here. When the map is
    /// null, the lists and buttons are left as they were.
    /// </summary>
    private void BefuelleSteuerelementeAusStatusMaster() {
      if( _formHaupt.AbhaengigeUdvInstanzen == null ) {
        return;
      }
        listBoxMastertabelle.Items.Clear();
        listBoxMastertabelle.Items.Add( _formHaupt.m_TabellenInfo.Id );

        listViewDetailtabellen.Items.Clear();
        _formHaupt.AbhaengigeUdvInstanzen.Keys.ForEach( item => {
        listViewDetailtabellen.Items.Add( item );
      } );

      bnSpeichern.Enabled = true;
    }

    /// <summary>
    /// Also called from Leave, so a name typed by hand is looked up as well.
    /// </summary>
    private void cmbAufgabenname_SelectedIndexChanged( object sender, EventArgs e ) {
      var konfigName = ((ComboBox)sender).Text;

      if( string.IsNullOrEmpty( konfigName ) ) {
        return;
      }

      string sql = @"
SELECT
  id_mastertabelle, 
  id
FROM
  t_verknuepfte_tabellen_konstellationen
WHERE
  name = '" + konfigName.AlsTextFuerSql() + @"' ";

      if( !m_DBPara.SQLAbfrage( sql ) ) {
        return;
      }

      int idKonste = 0;
      using( OleDbDataReader reader = m_DBPara.Reader ) {
        listBoxMastertabelle.Items.Clear();
        // Only the first matching row is read. With no match, idKonste stays 0.
        if( reader.Read() ) {
          listBoxMastertabelle.Items.Add( reader.GetString( 0 ) );
          idKonste = reader.GetInt32( 1 );
        }
      }
        // For a typed name such as "Neu" that is not in the list, all three buttons are disabled.
        // The fallback below then re-enables Save, so a new configuration can be stored under that
        // name.
        bnLoeschen.Enabled = bnLaden.Enabled = bnSpeichern.Enabled = cmbAufgabenname.Items.Contains( konfigName );

        // Ids created by bnSpeichern_Click start at 1, so 0 here means that no row matched the
        // name.
        if( idKonste == 0 ) {
            BefuelleSteuerelementeAusStatusMaster();        // falls gar kein Eintrag gefunden wird, dann wird vom Statusfenster gefüllt
            return;
        }

      var sqlDetail = $@"
SELECT
  id_detailtabelle
FROM
  t_verknuepfte_tabellen_konstellationen_detailtabellen
WHERE
  id_konstellation = {idKonste} ";

      if( !m_DBPara.SQLAbfrage( sqlDetail ) ) {
        return;
      }

      using( OleDbDataReader reader = m_DBPara.Reader ) {
        // The detail list is cleared only after the detail query succeeds.
        listViewDetailtabellen.Items.Clear();
        while( reader.Read() ) {
          listViewDetailtabellen.Items.Add( reader.GetString( 0 ) );
        }
      }

    }

    private void cmbAufgabenname_Leave( object sender, EventArgs e ) {
      cmbAufgabenname_SelectedIndexChanged( sender, e );
    }

    private void bnSpeichern_Click( object sender, EventArgs e ) {
      // A null or empty instance map counts as nothing to save.
      if((_formHaupt.AbhaengigeUdvInstanzen?.Count ?? 0) == 0 ) {
        MessageBox.Show( "Keine verknüpften UDV-Instanzen gefunden.\nNichts zu speichern." );
        return;
      }

      // int.MinValue marks that no row has this name yet. Below it chooses between the update path
      // and the insert path.
      int idConfiguration = int.MinValue;
      string sqlGetId = @"
SELECT
  id
FROM
  t_verknuepfte_tabellen_konstellationen
WHERE
  name = '" + cmbAufgabenname.Text.AlsTextFuerSql() + @"' ";

      if( !m_DBPara.SQLAbfrage( sqlGetId ) ) {
        return;        
      }
      using( OleDbDataReader reader = m_DBPara.Reader ) {
        // Answering No returns before the transaction starts, so nothing has been written yet.
        if( reader.HasRows ) {
          if( MessageBox.Show( $@"Möchten Sie die vorhandene Konfiguration ""{cmbAufgabenname.Text}"" überschreiben?", "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No ) {
            return;
          }

          reader.Read();
          idConfiguration = reader.GetInt32( 0 );
        }
      }

      var posMasterFenster = FensterHelfer.ErmittleFensterposition( Process.GetCurrentProcess().Id );

      // A default RECT ends the save without a message.
      if( posMasterFenster == default (FensterHelfer.RECT) ) {
        return;
      }

      // Stored as -1 when maximized and 0 otherwise. The variable is reused for each detail window
      // below.
      int isMaximized = FensterHelfer.IstFensterMaximiert( Process.GetCurrentProcess().Id ) ? -1 : 0;

      // The transaction starts only after every read-only check, so the early returns above never
      // leave it open.
      if( !m_DBPara.TransaktionBeginnen() ) {
        return;
      }

      // Overwriting updates the master row in place and deletes its detail rows, which are then
      // inserted again under the same id within the transaction.
      if( idConfiguration != int.MinValue ) {
        string sqldelMaster = $@"
UPDATE
  t_verknuepfte_tabellen_konstellationen
SET
  id_mastertabelle = '{_formHaupt.m_TabellenInfo.Id.AlsTextFuerSql()}',
  mastertabelle_fenster_x = {posMasterFenster.Left},
  mastertabelle_fenster_y = {posMasterFenster.Top},
  mastertabelle_fenster_breite = {posMasterFenster.Right - posMasterFenster.Left},
  mastertabelle_fenster_hoehe = {posMasterFenster.Bottom - posMasterFenster.Top},
  mastertabelle_fenster_maximiert = {isMaximized}
WHERE
  id = {idConfiguration} ";

        if( !m_DBPara.SQLAktion( sqldelMaster ) ) {
          m_DBPara.TransaktionAbbrechen();
          return;
        }

        sqldelMaster = $@"
DELETE FROM
  t_verknuepfte_tabellen_konstellationen_detailtabellen
WHERE
  id_konstellation = {idConfiguration} ";

        if( !m_DBPara.SQLAktion( sqldelMaster ) ) {
          m_DBPara.TransaktionAbbrechen();
          return;
        }
      }

      // For a new name, the id is computed in SQL as the highest id plus 1, or 1 when the table is
      // empty. For example, existing ids 1, 2 and 5 give 6. Because the select is an aggregate, it
      // yields exactly one row.
      var idMaster = idConfiguration == int.MinValue ? "IIF(MAX(id) IS NULL, 0, MAX(id)) + 1" : idConfiguration.ToString();
      string sqlMasterAdd = $@"
INSERT INTO t_verknuepfte_tabellen_konstellationen
( id, name, id_mastertabelle, mastertabelle_fenster_x, mastertabelle_fenster_y, 
  mastertabelle_fenster_breite, mastertabelle_fenster_hoehe, mastertabelle_fenster_maximiert )
SELECT DISTINCT
  {idMaster},
  '{cmbAufgabenname.Text.AlsTextFuerSql()}',
  '{_formHaupt.m_TabellenInfo.Id.AlsTextFuerSql()}',
  {posMasterFenster.Left},
  {posMasterFenster.Top},
  {posMasterFenster.Right - posMasterFenster.Left},
  {posMasterFenster.Bottom - posMasterFenster.Top},
  {isMaximized}
FROM
  t_verknuepfte_tabellen_konstellationen ";

      // The insert runs only for new names; an existing row was already updated in place above.
      if( idConfiguration == int.MinValue && !m_DBPara.SQLAktion( sqlMasterAdd ) ) {
        m_DBPara.TransaktionAbbrechen();
        return;
      }

      // The name is queried again to read the id that SQL generated for the new row.
      if( idConfiguration == int.MinValue ) {
        if( !m_DBPara.SQLAbfrage( sqlGetId ) ) {
          return;
        }
        using( OleDbDataReader reader = m_DBPara.Reader ) {
          reader.Read();
          idConfiguration = reader.GetInt32( 0 );
        }
      }

      // The doubled braces become plain {0} to {5} in the interpolated string; string.Format fills
      // them for each instance below. Each detail row id is computed the same way as the master
      // id.
      string sqlDetailAdd = $@"
INSERT INTO t_verknuepfte_tabellen_konstellationen_detailtabellen
( id, id_konstellation, id_detailtabelle, detailtabelle_fenster_x, detailtabelle_fenster_y, 
  detailtabelle_fenster_breite, detailtabelle_fenster_hoehe, detailtabelle_fenster_maximiert )
SELECT DISTINCT
  IIF(MAX(id) IS NULL, 0, MAX(id)) + 1,
  {idConfiguration},
  '{{0}}',
  {{1}},
  {{2}},
  {{3}},
  {{4}},
  {{5}}
FROM
  t_verknuepfte_tabellen_konstellationen_detailtabellen ";

      // Each entry maps a detail table id to a process id. Its window geometry is read through
      // that process; an instance whose process has ended is left out.
      foreach( var instanz in _formHaupt.AbhaengigeUdvInstanzen ) {
        var tabellenid = instanz.Key;
        Process prozess;
        try {
          prozess = Process.GetProcessById( instanz.Value );
        } catch( ArgumentException ) {
          continue;
        }
        // The Process handle is disposed after its window geometry has been read.
        using( prozess ) {
          var posDetailFenster = FensterHelfer.ErmittleFensterposition( prozess.Id );

          int left = posDetailFenster.Left;
          int top = posDetailFenster.Top;
          int width = posDetailFenster.Right - posDetailFenster.Left;
          int height = posDetailFenster.Bottom - posDetailFenster.Top;
          isMaximized = FensterHelfer.IstFensterMaximiert( prozess.Id ) ? -1 : 0;
          if( !m_DBPara.SQLAktion( string.Format( sqlDetailAdd, tabellenid.AlsTextFuerSql(), left, top, width, height, isMaximized ) ) ) {
            m_DBPara.TransaktionAbbrechen();
            return;
          }
        }
      }

      // After the commit, a newly saved name is added to the combo so later selections find it.
      m_DBPara.TransaktionBeenden();

      if( !cmbAufgabenname.Items.Contains( cmbAufgabenname.Text ) ) {
        cmbAufgabenname.Items.Add( cmbAufgabenname.Text );
      }
      MessageBox.Show( "Konfiguration gespeichert." );
    }

    private void bnLoeschen_Click( object sender, EventArgs e ) {
      if( MessageBox.Show( $@"Möchten Sie die Konfiguration ""{cmbAufgabenname.Text}"" löschen?", "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No ) {
        return;
      }

      // The name is kept here because removing the item and reselecting below changes the combo
      // text that the final message needs.
      var konfigName = cmbAufgabenname.Text;

      // Detail rows go first because their subquery finds the ids through the master rows, which
      // must still exist at that point.
      string sqlDetail = @"
DELETE FROM
  t_verknuepfte_tabellen_konstellationen_detailtabellen
WHERE
  id_konstellation IN ( SELECT id FROM t_verknuepfte_tabellen_konstellationen WHERE name = '" + cmbAufgabenname.Text.AlsTextFuerSql() + @"' ) ";

      m_DBPara.SQLAktion( sqlDetail );

      string sql = @"
DELETE FROM
  t_verknuepfte_tabellen_konstellationen
WHERE
  name = '" + cmbAufgabenname.Text.AlsTextFuerSql() + @"' ";

      m_DBPara.SQLAktion( sql );

      if( cmbAufgabenname.Items.Contains( cmbAufgabenname.Text ) ) {
        cmbAufgabenname.Items.Remove( cmbAufgabenname.Text );
      }

      // Selecting the first remaining name reloads the lists through the selection handler.
      if( cmbAufgabenname.Items.Count > 0 ) {
        cmbAufgabenname.SelectedIndex = 0;
      }

      MessageBox.Show( $@"Konfiguration ""{ konfigName }"" gelöscht." );
    }

    /// <summary>
    /// The designer gives this button DialogResult OK, so closing here returns OK to the caller.
    /// </summary>
    private void bnLaden_Click( object sender, EventArgs e ) {
      Close();
    }

    private void FormVerknuepfteUdvInstanzen_FormClosing( object sender, System.Windows.Forms.FormClosingEventArgs e ) {
      // bnAbbrechen, the form's CancelButton, sets Cancel, so closing through it does not store
      // the window position.
      if( DialogResult == DialogResult.Cancel ) {
        return;
      }
      DiensteAllgemein.FormPositionSchreiben( this, _formHaupt.m_DBParaKunde );
    }
  }
}
