/*
 * Lets the user pick a target patch field and a slot in it, returning both to the caller. On load,
 * it lists the other patch fields of the same node as the source field, which is given by
 * EinRangiereinheitId. Each change of field selection re-queries that field's slots, along with
 * any connections they already have. On OK, closing checks that both a field and a slot are
 * chosen, then fills the Aus* properties. The caller must set EinFormHaupt, EinRangiereinheitId
 * and EinTKNetz before showing the form, because the queries read them.
 */
using SYVELIO;
using PrjLWL;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace syneVo
{
	public partial class FormPrjLWLSteckplatzVerbinden : Form
	{
		/// <summary>
		/// Raw rf.Name of the chosen field, looked up from the displayed title through
		/// m_RangierfeldMap; stays null when the combo text is not a known title.
		/// </summary>
		public string AusRangierEinheitName { get; set; }
		public string AusSteckplatzNr { get; set; }
		public bool AusNurFreieSteckplätze { get; set; }
		/// <summary>
		/// Parallel to cbSteckplatz.Items: entry i holds the slot number behind display row i. It
		/// is rebuilt on every field change, so the indices stay aligned.
		/// </summary>
		public List<string> AusSteckplatzNummern { get; set; }

    /// <summary>
    /// Only its m_DB connection is used, in both Load and the field-change handler, so it must be
    /// assigned before the form loads.
    /// </summary>
    public FormHaupt EinFormHaupt { get; set; }
    /// <summary>
    /// Guid of the source field; both queries use it to find its node, and the Load query also
    /// excludes this field itself.
    /// </summary>
    public string EinRangiereinheitId { get; set; }
    /// <summary>
    /// Selects the table set: Kupfer uses the _CU_ tables, every other value uses _LWL_;
    /// Metallkabel additionally filters field types in Load.
    /// </summary>
    public TKNetz.Netzart EinTKNetz { get; set; }
    public string EinSteckplatzArt { get; set; }
    /// <summary>
    /// Together with a non-blank EinSteckplatzArt, selects the concat_list query variant in the
    /// field-change handler.
    /// </summary>
    public bool fgEinArtVorhanden { get; set; }

    /// <summary>
    /// Maps each displayed title such as "Name (Typ)" back to the bare field name the slot query
    /// needs.
    /// </summary>
    private Dictionary<string, string> m_RangierfeldMap = new Dictionary<string, string>();

    /// <summary>
    /// Both values are stored before InitializeComponent, and they are only read later, when the
    /// field selection changes.
    /// </summary>
    public FormPrjLWLSteckplatzVerbinden( string SteckplatzArt, bool fgArtVorhanden )
		{
      EinSteckplatzArt = SteckplatzArt;
      fgEinArtVorhanden = fgArtVorhanden;
      InitializeComponent();
    }

    /// <summary>
    /// Doubles single quotes so values can be placed inside quoted SQL literals, e.g. ab'c becomes
    /// ab''c; null passes through and string.Format renders it as empty.
    /// </summary>
    private static string SqlText( string wert )
    {
      return wert == null ? null : wert.Replace( "'", "''" );
    }

    /// <summary>
    /// Fills the field combo; if the query fails it returns with the combo empty, so OK then stops
    /// with the field message.
    /// </summary>
    private void FormPrjLWLRangiereinheitVerbinden_Load(object sender, EventArgs e)
    {
      // {2} is the table prefix, {0} the source field guid, and {1} an optional extra filter that
      // is added only for Metallkabel; results are ordered by type text, then name.
      string cmd = string.Format(
      "SELECT\r\n" +
      " rf.Name,\r\n" +
      " rf.Name || ' (' || awTyp.Wert || ')' as Bezeichner \r\n" +
      "FROM\r\n" +
      " T{2}Rangier_Felder rf\r\n " +
      "  JOIN T{2}AuswahlFelder awTyp\r\n" +
      "   ON awTyp.Thema = 'Rangierfeld > Typ'\r\n" +
      "    AND awTyp.Schluessel = rf.Typ\r\n" +
      "WHERE\r\n" +
      " rf.id_knoten =\r\n" +
      " (\r\n" +
      "    SELECT id_knoten\r\n" +
      "    FROM T{2}Rangier_Felder\r\n" +
      "    WHERE id_guid = '{0}'\r\n" +
      " )\r\n" +
      " AND rf.id_guid <> '{0}'\r\n" +
      " {1}\r\n" +
      "ORDER BY\r\n" +
      "  awTyp.Wert,\r\n" +
      "  rf.Name",
      SqlText( EinRangiereinheitId ),
      ( EinTKNetz == TKNetz.Netzart.Metallkabel ? "AND rf.Typ NOT IN( '2', '10' )" : "" ),
      ( EinTKNetz == TKNetz.Netzart.Kupfer ? "_CU_" : "_LWL_"));
      DBFactory dbFactory = EinFormHaupt.m_DB;

      if ( !dbFactory.SQLAbfrage( cmd ) )
        return;
      int zeilenAnzahl = 0;
      string ersterWert = "";

      // Anhängeliste erzeugen
      while ( dbFactory.Reader.Read() )
      {
        zeilenAnzahl++;

        string rangierfeldName   = dbFactory.Reader[0].ToString();
        string rangierfeldTitle = dbFactory.Reader[1].ToString();

        cbRangierheitZiel.Items.Add( rangierfeldTitle );
        // Items and map are keyed by title: a duplicate title adds a second combo item but
        // overwrites the single map entry.
        m_RangierfeldMap[rangierfeldTitle] = rangierfeldName;
        if ( zeilenAnzahl == 1 )
          ersterWert = rangierfeldTitle;
      }
      dbFactory.Reader.Close();

      // Setting Text on a DropDownList combo selects the matching item, which raises
      // SelectedValueChanged and loads the slots of the first field.
      if (ersterWert != "")
        cbRangierheitZiel.Text = ersterWert;
    }

    private void FormPrjLWLRangiereinheitVerbinden_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Cancel skips all checks so Abbrechen or Escape always closes the dialog.
      if ( DialogResult == DialogResult.Cancel )
        return;

      AusRangierEinheitName = m_RangierfeldMap.ContainsKey( cbRangierheitZiel.Text ) ? m_RangierfeldMap[cbRangierheitZiel.Text] : null;
      if ( String.IsNullOrEmpty( AusRangierEinheitName ) )
      {
        MeldungsFenster.Zeigen("Wählen Sie eine Rangiereinheit!");
        // Cancelling the close keeps the dialog open so the user can correct the choice.
        e.Cancel      = true;
        return;
      }

      // The display text is taken first only to check that a slot is chosen; the value finally
      // returned comes from AusSteckplatzNummern.
      AusSteckplatzNr = cbSteckplatz.Text;
      if ( String.IsNullOrEmpty( AusSteckplatzNr ) )
      {
        MeldungsFenster.Zeigen("Wählen Sie einen Steckplatz!");
        e.Cancel      = true;
        return;
      }
      // The pattern allows zero digits, so Success is true for any text; "12 - (Verbindung: X:3)"
      // yields "12", while text without leading digits yields "".
      Regex titleRegEx = new Regex(@"^\d*");
      var steckplatzNummer = titleRegEx.Match(AusSteckplatzNr);
      if ( steckplatzNummer.Success)
        AusSteckplatzNr = steckplatzNummer.Value;

      // After this, AusSteckplatzNr is replaced by the list entry at the selected index, so the
      // returned number comes from the NUMMER column, not from the display text.
      AusNurFreieSteckplätze = cbNurFreieSteckplätze.Checked;

      //Die Routine soll mit der Steckplatz-Nummer laufen, (die geliefert wird bei der Zuordnung.
      AusSteckplatzNr = AusSteckplatzNummern[cbSteckplatz.SelectedIndex];
    }

    /// <summary>
    /// Reloads the slot list for the field now shown in cbRangierheitZiel, rebuilding the combo
    /// items and the parallel number list together.
    /// </summary>
    private void cbRangierheitZiel_SelectedValueChanged(object sender, EventArgs e)
    {
      // A fresh list replaces the old one, so indices match the combo items, which are cleared
      // below.
      AusSteckplatzNummern = new List<string>();
      string gewähltesRangierFeld   = cbRangierheitZiel.Text;
      // Throws if the text is not a map key; the DropDownList style limits the text to items added
      // in Load, which all have entries.
      string rangierfeldName         = m_RangierfeldMap[gewähltesRangierFeld];

      // Anhängeliste erzeugen
      cbSteckplatz.Items.Clear();

      string cmd;
      // With a slot type given and flagged present, the concat_list variant is used; otherwise
      // LISTAGG builds the connection text. Both return the display text and NUMMER.
      if ( !string.IsNullOrWhiteSpace(EinSteckplatzArt) && fgEinArtVorhanden)
        cmd = string.Format(
          "WITH V_Temp AS\r\n" +
          "(\r\n" +
          "   SELECT \r\n" +
          "    sp.NUMMER,\r\n" +
          "    sp.NAME,\r\n" +
          "    sp.ID_GUID,\r\n" +
          "    sp.ART,\r\n" +
          "    concat_list\r\n" +
          "    ( CURSOR\r\n" +
          "      ( \r\n" +
          "        SELECT\r\n" +
          "         rfZiel.Name || ':' || CASE WHEN rsZiel.Name IS NOT NULL THEN rsZiel.Name ELSE TO_CHAR(rsZiel.Nummer) END\r\n" +
          "  \r\n" +
          "        FROM\r\n" +
          "         T_LWL_RANGIER_STECKPLATZ_VERB v\r\n" +
          "          -- korrespondierender Steckplatz\r\n" +
          "          LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rsZiel\r\n" +
          "           ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
          "          LEFT JOIN T_LWL_RANGIER_FELDER rfZiel\r\n" +
          "           ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
          "           \r\n" +
          "        WHERE\r\n" +
          "         v.ID_RANGIER_STECKPLATZ_VON = sp.id_guid\r\n" +
          "         \r\n" +
          "        ORDER BY\r\n" +
          "         rfZiel.Name, rsZiel.Nummer\r\n" +
          "       )\r\n" +
          "     ) as Verbindungen  \r\n" +
          "  \r\n" +
          "  FROM\r\n" +
          "   T_LWL_RANGIER_STECKPLAETZE sp\r\n" +
          "    JOIN T_LWL_RANGIER_FELDER rf\r\n" +
          "     ON rf.id_guid = sp.id_rangier_feld\r\n" +
          "  \r\n" +
          "  WHERE \r\n" +
          "    rf.id_knoten = ( SELECT id_knoten FROM T_LWL_RANGIER_FELDER WHERE id_guid = '{0}' )\r\n" +
          "    AND rf.name = '{1}'\r\n" +
          "    \r\n" +
          "   /* wir erlauben das Verbinden von aktiven und passiven Steckplätzen */ \r\n" +
          "   /* AND (sp.ART IS NULL OR sp.ART = {2}) */\r\n" +
          ")\r\n" +
          "\r\n" +
          "SELECT\r\n" +
          " CASE\r\n" +
          "  WHEN Verbindungen is null THEN CASE WHEN Name IS NULL THEN to_char( Nummer ) ELSE Name END\r\n" +
          "  ELSE CASE WHEN Name IS NOT NULL THEN Name ELSE to_char( Nummer ) END || ' - ' || '(Verbindung: ' || Verbindungen || ')'\r\n" +
          " END Wert,\r\n" +
          " NUMMER\r\n" +
          " \r\n" +
          "FROM\r\n" +
          " V_Temp\r\n" +
          "\r\n" +
          "ORDER BY\r\n" +
          "  Nummer\r\n",
          SqlText( EinRangiereinheitId ),
          SqlText( rangierfeldName ),
          EinSteckplatzArt
        );
      else
        cmd = string.Format(
          "WITH\r\n" +
          "V_Verbindungen as\r\n" +
          "(\r\n" +
          "        SELECT\r\n" +
          "         sp.id_guid as Steckplatz_Id, \r\n" +
          "         \r\n" +
          "         REGEXP_REPLACE(LISTAGG(rfZiel.Name || ':' || CASE WHEN rsZiel.Name IS NOT NULL THEN rsZiel.Name ELSE TO_CHAR(rsZiel.Nummer) END, ',') WITHIN GROUP (ORDER BY rfZiel.Name || ':' || CASE WHEN rsZiel.Name IS NOT NULL THEN rsZiel.Name ELSE TO_CHAR(rsZiel.Nummer) END), \r\n" +
          "                                                     '([^,]*)(,\\1)+($|,)',                         \r\n" +
          "                                                     '\\1\\3' ) AS Verbindungen \r\n" +
          "\r\n" +
          "         \r\n" +
          "  \r\n" +
          "        FROM\r\n" +
          "         T_LWL_RANGIER_STECKPLATZ_VERB v\r\n" +
          "          -- korrespondierender Steckplatz\r\n" +
          "          LEFT JOIN T_LWL_RANGIER_STECKPLAETZE rsZiel\r\n" +
          "           ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
          "          LEFT JOIN T_LWL_RANGIER_FELDER rfZiel\r\n" +
          "           ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
          "           \r\n" +
          "         JOIN T_LWL_RANGIER_STECKPLAETZE sp\r\n" +
          "          ON v.ID_RANGIER_STECKPLATZ_VON = sp.id_guid\r\n" +
          "    \r\n" +
          "        JOIN T_LWL_RANGIER_FELDER rf\r\n" +
          "         ON rf.id_guid = sp.id_rangier_feld\r\n" +
          "          AND rf.id_knoten = ( SELECT id_knoten FROM T_LWL_RANGIER_FELDER WHERE id_guid = '{0}' )\r\n" +
          "          AND rf.name = '{1}'           \r\n" +
          "          \r\n" +
          "          \r\n" +
          "      GROUP BY\r\n" +
          "       sp.id_guid\r\n" +
          " ),   \r\n" +
          "  \r\n" +
          "V_Temp AS\r\n" +
          "(\r\n" +
          "   SELECT \r\n" +
          "    sp.NUMMER,\r\n" +
          "    sp.NAME,\r\n" +
          "    sp.ID_GUID,\r\n" +
          "    verb.Verbindungen\r\n" +
          "  \r\n" +
          "  FROM\r\n" +
          "   T_LWL_RANGIER_STECKPLAETZE sp\r\n" +
          "    JOIN T_LWL_RANGIER_FELDER rf\r\n" +
          "     ON rf.id_guid = sp.id_rangier_feld\r\n" +
          "     \r\n" +
          "    LEFT JOIN V_Verbindungen verb\r\n" +
          "     ON verb.Steckplatz_Id = sp.id_guid\r\n" +
          "  \r\n" +
          "  WHERE \r\n" +
          "    rf.id_knoten = ( SELECT id_knoten FROM T_LWL_RANGIER_FELDER WHERE id_guid = '{0}' )\r\n" +
          "    AND rf.name = '{1}'\r\n" +
          ")\r\n" +
          "\r\n" +
          "SELECT\r\n" +
          " CASE\r\n" +
          "  WHEN Verbindungen is null THEN CASE WHEN Name IS NULL THEN to_char( Nummer ) ELSE Name END\r\n" +
          "  ELSE CASE WHEN Name IS NOT NULL THEN Name ELSE to_char( Nummer ) END || ' - ' || '(Verbindung: ' || Verbindungen || ')'\r\n" +
          " END Wert,\r\n" +
          " NUMMER\r\n" +
          " \r\n" +
          "FROM\r\n" +
          " V_Temp\r\n" +
          "  \r\n" +
          "ORDER BY\r\n" +
          "  Nummer\r\n",
          SqlText( EinRangiereinheitId ),
          SqlText( rangierfeldName )
        );
      // For copper, this query replaces whichever LWL query was built above and uses the _CU_
      // tables. It shows each number together with CU_DoppelAderNummer of it and orders by the
      // plain number. LISTAGG sorts the targets, and REGEXP_REPLACE then collapses adjacent
      // repeats, e.g. "A1,A1,B2" becomes "A1,B2".
      if ( EinTKNetz == TKNetz.Netzart.Kupfer)
      {
        cmd = string.Format(
          "\r\n" +
          "WITH\r\n" +
          "V_Verbindungen as\r\n" +
          "(\r\n" +
          "        SELECT\r\n" +
          "         sp.id_guid as Steckplatz_Id, \r\n" +
          "         \r\n" +
          "         REGEXP_REPLACE(LISTAGG(rfZiel.Name || rsZiel.Nummer || ' (' || CU_DoppelAderNummer(rsZiel.Nummer) || ')', ',') WITHIN GROUP (ORDER BY rfZiel.Name || rsZiel.Nummer || ' (' || CU_DoppelAderNummer(rsZiel.Nummer) || ')'), \r\n" +
          "                                                     '([^,]*)(,\\1)+($|,)',                         \r\n" +
          "                                                     '\\1\\3' ) AS Verbindungen \r\n" +
          "\r\n" +
          "         \r\n" +
          "  \r\n" +
          "        FROM\r\n" +
          "         T_CU_RANGIER_STECKPLATZ_VERB v\r\n" +
          "          -- korrespondierender Steckplatz\r\n" +
          "          LEFT JOIN T_CU_RANGIER_STECKPLAETZE rsZiel\r\n" +
          "           ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
          "          LEFT JOIN T_CU_RANGIER_FELDER rfZiel\r\n" +
          "           ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
          "           \r\n" +
          "         JOIN T_CU_RANGIER_STECKPLAETZE sp\r\n" +
          "          ON v.ID_RANGIER_STECKPLATZ_VON = sp.id_guid\r\n" +
          "    \r\n" +
          "        JOIN T_CU_RANGIER_FELDER rf\r\n" +
          "         ON rf.id_guid = sp.id_rangier_feld\r\n" +
          "          AND rf.id_knoten = ( SELECT id_knoten FROM T_CU_RANGIER_FELDER WHERE id_guid = '{0}' )\r\n" +
          "          AND rf.name = '{1}'           \r\n" +
          "          \r\n" +
          "          \r\n" +
          "      GROUP BY\r\n" +
          "       sp.id_guid\r\n" +
          "),\r\n" +
          " \r\n" +
          "V_Temp AS\r\n" +
          "(\r\n" +
          "   SELECT \r\n" +
          "    sp.NUMMER || ' (' || CU_DoppelAderNummer(sp.Nummer) || ')' as Nummer,\r\n" +
          "    sp.Nummer as NummerKurz,\r\n" +
          "    sp.NAME,\r\n" +
          "    sp.ID_GUID,\r\n" +
          "    verb.Verbindungen  \r\n" +
          "  \r\n" +
          "  FROM\r\n" +
          "   T_CU_RANGIER_STECKPLAETZE sp\r\n" +
          "    JOIN T_CU_RANGIER_FELDER rf\r\n" +
          "     ON rf.id_guid = sp.id_rangier_feld\r\n" +
          "     \r\n" +
          "    LEFT JOIN V_Verbindungen verb\r\n" +
          "     ON verb.Steckplatz_Id = sp.id_guid     \r\n" +
          "  \r\n" +
          "  WHERE \r\n" +
          "    rf.id_knoten = ( SELECT id_knoten FROM T_CU_RANGIER_FELDER WHERE id_guid = '{0}' )\r\n" +
          "    AND rf.name = '{1}'\r\n" +
          ")\r\n" +
          "\r\n" +
          "SELECT\r\n" +
          " CASE\r\n" +
          "  WHEN Verbindungen is null THEN to_char( Nummer )\r\n" +
          "  ELSE Nummer || ' - ' || 'Verbindung: ' || Verbindungen\r\n" +
          " END Wert,\r\n" +
          " NummerKurz\r\n" +
          " \r\n" +
          "FROM\r\n" +
          " V_Temp\r\n" +
          "  \r\n" +
          "ORDER BY\r\n" +
          "  NummerKurz",
          SqlText( EinRangiereinheitId ),
          SqlText( rangierfeldName )
        );
      }
      // On query failure the handler returns with the combo and number list already emptied, so OK
      // then stops with the slot message.
      DBFactory dbFactory = EinFormHaupt.m_DB;
      if ( !dbFactory.SQLAbfrage( cmd ) )
        return;
      int zeilenAnzahl = 0;
      string ersterWert = "";

      // Anhängeliste erzeugen
      while ( dbFactory.Reader.Read() )
      {
        zeilenAnzahl++;
        // Column 0 is the display text: the name or number, followed by the connection list when
        // connections exist.
        string steckplatzNr    = dbFactory.Reader[0].ToString();
        // Column 1 is the plain slot number; it is kept by row index in AusSteckplatzNummern for
        // the closing handler.
        string steckplatzNummer = dbFactory.Reader[1].ToString();

        cbSteckplatz.Items.Add( steckplatzNr );
        AusSteckplatzNummern.Add( steckplatzNummer );
        if ( zeilenAnzahl == 1 )
          ersterWert = steckplatzNr;
      }
      dbFactory.Reader.Close();

      // Preselects the first slot; with no rows the combo stays empty and closing with OK asks for
      // a slot.
      if (ersterWert != "")
        cbSteckplatz.Text = ersterWert;
    }
  }
}
