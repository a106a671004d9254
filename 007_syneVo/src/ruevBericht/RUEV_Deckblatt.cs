/*
 * Prints the cover sheet of an inspection report from one row of an OLE DB view and attaches
 * further reports (annexes) behind it. The constructor loads the cover row and three unfiltered
 * lookup views, then binds each control to a column of the cover row. EvaluateBinding handlers
 * copy the location, inspection date and inspection type into fields that are later passed to
 * every annex. During printing, BeforePrint handlers on several labels replace a count or overlong
 * text with a reference to an annex and call ErzeugeDetailBericht, which renders that annex into a
 * list sorted by annex number. After printing, the standard AfterPrint handler appends a back
 * page, optionally builds an image annex, and RUEV_Deckblatt_AfterPrint appends all annex pages in
 * annex-number order.
 */
#region Using directives
using DevExpress.XtraReports.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
#endregion

namespace ruevBericht
{
    public partial class RUEV_Deckblatt : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// When true, the standard AfterPrint handler tries to build the image annex.
        /// </summary>
        private bool _mitBildern;
        /// <summary>
        /// When true, the image query keeps only documents whose capture date equals the inspection
        /// date, or that have no capture date.
        /// </summary>
        private bool _datumBeachten;
        /// <summary>
        /// The connection and adapter are used for all four loads in the constructor; only
        /// CommandText changes between them.
        /// </summary>
        private OleDbConnection _verbindung;
        private OleDbDataAdapter _adapter;
        /// <summary>
        /// Holds the cover row for this inspection; it is both the report DataSource and the
        /// binding source of every control.
        /// </summary>
        private DataSet _dataSetDeckblatt;
        /// <summary>
        /// This view and the next two are loaded whole; annex reports receive them together with
        /// the inspection id from the report parameters.
        /// </summary>
        private DataSet _dataSetMassnahmen;
        private DataSet _dataSetAuffaelligkeiten;
        private DataSet _dataSetUntersuchungen;
        /// <summary>
        /// Bild entries filled by InitialisiereBilderBericht and handed to the image annex.
        /// </summary>
        private ArrayList _bilder;
        /// <summary>
        /// Annex title; it is inserted into the "Anlage {0}" reference text and passed to the annex
        /// report.
        /// </summary>
        private string _art = string.Empty;
        /// <summary>
        /// Original label text moved into the Befund or risk annex when it does not fit on the
        /// cover.
        /// </summary>
        private string _inhalt = string.Empty;
        /// <summary>
        /// Control name (or "Bilder") that picks the case in ErzeugeDetailBericht's switch, so it
        /// must be set before each call.
        /// </summary>
        private string _label = string.Empty;
        /// <summary>
        /// Annex number 1 to 6 and key in _detailBerichte; reset to 0 once the annex pages have
        /// been appended.
        /// </summary>
        private int _anlagenNr;
        /// <summary>
        /// Short date string taken from the inspection date binding and passed to annex headers.
        /// </summary>
        private string _inspektionsDatum = string.Empty;
        /// <summary>
        /// Text of whichever checked inspection-type box was evaluated last.
        /// </summary>
        private string _inspektionsArt = string.Empty;
        /// <summary>
        /// Lines of the location description, split on "\n"; four "-" entries when the column is
        /// empty.
        /// </summary>
        private string[] _lageBezeichner;
        /// <summary>
        /// Back page built at most once per print run; BeforePrint sets it to null so the next run
        /// rebuilds it.
        /// </summary>
        private RUEV_Deckblatt_Rueckseite _deckblattRueckseite;
        /// <summary>
        /// Keys are int annex numbers, so enumeration yields annexes in ascending number regardless
        /// of the order labels print; Add throws on a number already present, and BeforePrint
        /// clears the list so each run starts empty.
        /// </summary>
        private SortedList _detailBerichte;

        /// <summary>
        /// Main database, used by the adapter and by the anomaly query of the image annex.
        /// </summary>
        public string VerbindungsStringDB { get; set; }
        /// <summary>
        /// Database holding the t_dokumente table queried for image file names.
        /// </summary>
        public string VerbindungsStringDokumentenVerwaltung { get; set; }
        /// <summary>
        /// Folder that each stored file name is combined with to form the image path.
        /// </summary>
        public string OrdnerDokumentenVerwaltung { get; set; }
        /// <summary>
        /// Holds the text of the last query the constructor assigned.
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// Loads the data for one inspection (id_inspektion matches the cover view's id_guid) and
        /// binds the controls; if any load fails, the error is shown and the constructor returns
        /// before any binding is added.
        /// </summary>
        public RUEV_Deckblatt(string id_inspektion, string verbindungsStringDB, string verbindungsStringDokumentenVerwaltung, string ordnerDokumentenVerwaltung, bool mitBildern, bool datumBeachten)
        {
            // Must run first: the bindings below target controls created there.
            InitializeComponent();

            // These settings change the static default look-and-feel, so they affect the whole
            // application, not just this report.
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.LookAndFeel.UserLookAndFeel.Default.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = DevExpress.Skins.SkinManager.Default.Skins["Seven Classic"].SkinName;
            // Hides one print-preview command, selected by its numeric enum value.
            PrintingSystem.SetCommandVisibility((DevExpress.XtraPrinting.PrintingSystemCommand)2, DevExpress.XtraPrinting.CommandVisibility.None);

            try
            {
                _detailBerichte = new SortedList();

                _verbindung = new OleDbConnection();
                _adapter = new OleDbDataAdapter();
                _adapter.SelectCommand = new OleDbCommand();

                VerbindungsStringDB = verbindungsStringDB;
                VerbindungsStringDokumentenVerwaltung = verbindungsStringDokumentenVerwaltung;
                OrdnerDokumentenVerwaltung = ordnerDokumentenVerwaltung;
                _mitBildern = mitBildern;
                _datumBeachten = datumBeachten;

                // The "?" is a positional OLE DB placeholder, filled from parameter 0 added below.
                Sql = @"
SELECT 
  * 
FROM 
  v_bericht_inspektionen_deckblatt 
WHERE 
  id_guid = ? ";

                _verbindung.ConnectionString = VerbindungsStringDB;
                _adapter.SelectCommand.CommandText = Sql;
                _adapter.SelectCommand.Connection = _verbindung;

                // An unnamed parameter is enough because OLE DB binds by position, not name.
                _adapter.SelectCommand.Parameters.Add(new OleDbParameter());
                _adapter.SelectCommand.Parameters[0].Value = id_inspektion;

                _dataSetDeckblatt = new DataSet();
                // Fill opens and closes the connection itself when it is closed.
                _adapter.Fill(_dataSetDeckblatt);

                // The report produces one Detail band per row of this dataset's table.
                DataSource = _dataSetDeckblatt;

                // The remaining views are loaded without a filter; the annexes select the rows of
                // this inspection by its id.
                Sql = @"
SELECT 
  * 
FROM 
  v_bericht_massnahmen ";

                _adapter.SelectCommand.CommandText = Sql;
                _dataSetMassnahmen = new DataSet();
                _adapter.Fill(_dataSetMassnahmen);

                Sql = @"
SELECT 
  * 
FROM 
  v_bericht_auffaelligkeiten";

                _adapter.SelectCommand.CommandText = Sql;
                _dataSetAuffaelligkeiten = new DataSet();
                _adapter.Fill(_dataSetAuffaelligkeiten);

                Sql = @"
SELECT 
  * 
FROM 
  v_bericht_untersuchungen ";

                _adapter.SelectCommand.CommandText = Sql;
                _dataSetUntersuchungen = new DataSet();
                _adapter.Fill(_dataSetUntersuchungen);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            // Column names must exist in the cover view; count columns are bound as text and
            // turned into annex references by the BeforePrint handlers.
            lblLiegenschaftDaten.DataBindings.Add("Text", _dataSetDeckblatt, "bezeichnung");
            // The three type check boxes are bound here, and their EvaluateBinding handlers
            // compare the raw value with "1".
            cbInspektionsart_1.DataBindings.Add("CheckState", _dataSetDeckblatt, "begehung_1");
            cbInspektionsart_2.DataBindings.Add("CheckState", _dataSetDeckblatt, "begehung_2");
            cbInspektionsart_3.DataBindings.Add("CheckState", _dataSetDeckblatt, "begehung_3");
            lblUeberwachungVorausDaten.DataBindings.Add("Text", _dataSetDeckblatt, "inspektionsdatum_vorausgegangen");
            lblDatumBegehungDaten.DataBindings.Add("Text", _dataSetDeckblatt, "inspektionsdatum");
            lblUnterlagenDaten.DataBindings.Add("Text", _dataSetDeckblatt, "unterlagen");
            lblBearbeiterDaten.DataBindings.Add("Text", _dataSetDeckblatt, "pruefer");
            lblBeteiligteDaten.DataBindings.Add("Text", _dataSetDeckblatt, "beteiligte");
            cbGefaehrdung_1.DataBindings.Add("CheckState", _dataSetDeckblatt, "gefaehrdung_1");
            cbGefaehrdung_2.DataBindings.Add("CheckState", _dataSetDeckblatt, "gefaehrdung_2");
            cbGefaehrdung_3.DataBindings.Add("CheckState", _dataSetDeckblatt, "gefaehrdung_3");
            lblBefundDaten.DataBindings.Add("Text", _dataSetDeckblatt, "ergebnis_bericht");
            lblAuffaelligkeiten.DataBindings.Add("Text", _dataSetDeckblatt, "anzahl_auffaelligkeiten");
            lblKostenDaten.DataBindings.Add("Text", _dataSetDeckblatt, "kosten_geschaetzt");
            lblWeitereUntersuchungenDaten.DataBindings.Add("Text", _dataSetDeckblatt, "anzahl_untersuchungen");
            lblCbUntersuchung_1.DataBindings.Add("Text", _dataSetDeckblatt, "lblUntersuchung_1");
            lblCbUntersuchung_2.DataBindings.Add("Text", _dataSetDeckblatt, "lblUntersuchung_2");
            lblCbUntersuchung_3.DataBindings.Add("Text", _dataSetDeckblatt, "lblUntersuchung_3");
            cbUntersuchung_1.DataBindings.Add("CheckState", _dataSetDeckblatt, "untersuchung_1");
            cbUntersuchung_2.DataBindings.Add("CheckState", _dataSetDeckblatt, "untersuchung_2");
            cbUntersuchung_3.DataBindings.Add("CheckState", _dataSetDeckblatt, "untersuchung_3");
            lblMassnahmenDaten.DataBindings.Add("Text", _dataSetDeckblatt, "anzahl_massnahmen");
            // The caption label is bound as well, so the data replaces its designer text.
            lblTerminMassnahmen.DataBindings.Add("Text", _dataSetDeckblatt, "lbl_termin_massnahmen");
            lblTerminMassnahmenDaten.DataBindings.Add("Text", _dataSetDeckblatt, "termin_massnahmen");
            cbMassnahmen_1.DataBindings.Add("CheckState", _dataSetDeckblatt, "massnahme_1");
            cbMassnahmen_2.DataBindings.Add("CheckState", _dataSetDeckblatt, "massnahme_2");
            cbMassnahmen_3.DataBindings.Add("CheckState", _dataSetDeckblatt, "massnahme_3");
            lblZukuenftigeUeberwachungArtDaten.DataBindings.Add("Text", _dataSetDeckblatt, "ueberwach_art");
            lblZukuenftigeUeberwachungUmfangDaten.DataBindings.Add("Text", _dataSetDeckblatt, "ueberwach_umfang");
            lblZukuenftigeUeberwachungTurnusDaten.DataBindings.Add("Text", _dataSetDeckblatt, "ueberwach_turnus");
            cbRisikoeinschaetzung.DataBindings.Add("CheckState", _dataSetDeckblatt, "risiko");
            lblRisikoeinschaetzungDaten.DataBindings.Add("Text", _dataSetDeckblatt, "risiko_bericht");
        }

        /// <summary>
        /// Formats whole-number text as currency with no decimals in the current culture; for
        /// example "12500" becomes "12.500 €" under German culture, while text such as "12500.50"
        /// fails int.TryParse and is left unchanged.
        /// </summary>
        private void WaehrungsFeldFormatieren_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int zahl;

            if (int.TryParse(((XRLabel)sender).Text, out zahl))
            {
                ((XRLabel)sender).Text = string.Format("{0:C0}", zahl);
            }
        }

        /// <summary>
        /// Reformats any parseable date or date-time text as a short date, dropping the time part;
        /// text that does not parse is left as it is.
        /// </summary>
        private void DatumsFeldFormatieren_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DateTime datum;

            if (DateTime.TryParse(((XRLabel)sender).Text, out datum))
            {
                ((XRLabel)sender).Text = string.Format("{0:d}", datum);
            }
        }

        /// <summary>
        /// Measures how tall the label's text wraps within the label's width and returns a factor
        /// converting the measured unit back into report units: 100 for inches to hundredths of an
        /// inch, otherwise 10 for millimetres to tenths.
        /// </summary>
        private void GibTextAusdehnung(object sender, out int faktor, out SizeF size)
        {
            // A Graphics from the zero window handle is used only for measuring and is disposed
            // right after.
            using (var gfx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                if (ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch)
                {
                    gfx.PageUnit = System.Drawing.GraphicsUnit.Inch;
                    faktor = 100;
                }
                else
                {
                    gfx.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                    faktor = 10;
                }

                // The width is divided by faktor and truncated to int; with this report's tenths
                // of a millimetre, a width of 1745 becomes 174, and callers multiply the returned
                // height by faktor before comparing it with Height.
                size = gfx.MeasureString(((XRLabel)sender).Text, (Font)((XRLabel)sender).Font, (int)((XRLabel)sender).WidthF / faktor);
            }
        }

        /// <summary>
        /// Builds and renders the annex selected by _label from the shared fields, and stores it
        /// under its annex number for RUEV_Deckblatt_AfterPrint.
        /// </summary>
        private void ErzeugeDetailBericht()
        {
            XtraReport detailBericht = null;

            // All annexes share a single AfterPrint subscription, and RUEV_Deckblatt_AfterPrint
            // removes it when it runs. Handlers added while AfterPrint is being
            // raised only take effect from the next raise.
            AfterPrint -= new EventHandler(RUEV_Deckblatt_AfterPrint);
            // Removing with a new delegate works because delegates compare equal when target and
            // method match.
            AfterPrint += new EventHandler(RUEV_Deckblatt_AfterPrint);

            try
            {
                // Each case pairs a caller's control name with an annex report type and the number
                // that fixes its place among the annexes.
                switch (_label)
                {
                    case "lblBefundDaten":
                        detailBericht = new RUEV_Befund(_lageBezeichner, _inspektionsDatum, _inspektionsArt, _art, _inhalt);
                        _anlagenNr = 1;
                        break;
                    case "lblRisikoeinschaetzungDaten":
                        detailBericht = new RUEV_Risikobericht(_lageBezeichner, _inspektionsDatum, _inspektionsArt, _art, _inhalt);
                        _anlagenNr = 2;
                        break;
                    case "lblWeitereUntersuchungenDaten":
                        // The id comes from the report parameter "id_inspektion" and selects this
                        // inspection's rows from the unfiltered dataset.
                        detailBericht = new RUEV_Untersuchungen(_lageBezeichner, _inspektionsDatum, _inspektionsArt, _art, _dataSetUntersuchungen, Parameters["id_inspektion"].Value.ToString());
                        _anlagenNr = 3;
                        break;
                    case "lblAuffaelligkeiten":
                        detailBericht = new RUEV_Auffaelligkeiten(_lageBezeichner, _inspektionsDatum, _inspektionsArt, _art, _dataSetAuffaelligkeiten, Parameters["id_inspektion"].Value.ToString());
                        _anlagenNr = 4;
                        break;
                    case "Bilder":
                        detailBericht = new RUEV_Bilder(_lageBezeichner, _inspektionsDatum, _inspektionsArt, _art, _bilder);
                        _anlagenNr = 5;
                        break;
                    case "lblMassnahmenDaten":
                        detailBericht = new RUEV_Massnahmen(_lageBezeichner, _inspektionsDatum, _inspektionsArt, _art, _dataSetMassnahmen, Parameters["id_inspektion"].Value.ToString());
                        _anlagenNr = 6;
                        break;
                }

                // Rendering now lets the AfterPrint handler simply copy the finished pages.
                detailBericht.CreateDocument();
                _detailBerichte.Add(_anlagenNr, detailBericht); // der Sortierung wegen
            }
            catch (Exception ex)
            {
                // The original error is kept as the inner exception and propagates out of the
                // print handler that called this method.
                throw new Exception("Fehler beim Anlegen eines Detailberichts", ex);
            }
        }

        /// <summary>
        /// Collects the existing image files of every anomaly of this inspection; returns true only
        /// if at least one was found, and false after showing the message on any error.
        /// </summary>
        private bool InitialisiereBilderBericht()
        {
            _bilder = new ArrayList();
            // Extensions are compared after ToLower, so ".JPG" matches.
            List<string> bildDateiTypen = new List<string> { ".bmp", ".jpg", ".jpeg", ".gif", ".tif", ".tiff", ".png" };

            try
            {
                // A value that is not a Guid makes new Guid throw below, which is caught and
                // reported.
                string id_inspektion = Parameters["id_inspektion"].Value.ToString();

                // {0} receives the date filter only when _datumBeachten is set; its IIF keeps
                // documents without a capture date.
                string sqlBilder = string.Format(@"
SELECT 
  dateiname, 
  aufnahmedatum 
FROM 
  t_dokumente 
WHERE 
      UDVBezeichnerPfad = @udvbezeichnerpfad 
{0} 
ORDER BY 
  aufnahmedatum ", (_datumBeachten ? @"
  AND IIF(aufnahmedatum IS NOT NULL, 
          DATEVALUE(aufnahmedatum) = @inspektionsdatum, 
          1 = 1) " : string.Empty));

                // Anomalies come from the main database and documents from the document database,
                // so each needs its own connection; both are opened before any command runs.
                using (OleDbConnection verbindung = new OleDbConnection(VerbindungsStringDB))
                {
                    using (OleDbConnection verbindungDokVerw = new OleDbConnection(VerbindungsStringDokumentenVerwaltung))
                    {
                        using (OleDbCommand commandBilder = verbindungDokVerw.CreateCommand())
                        {
                            using (OleDbCommand command = verbindung.CreateCommand())
                            {
                                verbindung.Open();
                                verbindungDokVerw.Open();

                                commandBilder.CommandText = sqlBilder;

                                // OLE DB binds these by position, so they are added in the order
                                // the placeholders appear in the text.
                                commandBilder.Parameters.Add(new OleDbParameter("udvbezeichnerpfad", OleDbType.VarChar));
                                commandBilder.Parameters.Add(new OleDbParameter("inspektionsdatum", OleDbType.Date));

                                // Builds, per anomaly, a path string that must equal
                                // t_dokumente.UDVBezeichnerPfad exactly for documents to match,
                                // plus two captions; titelLage falls back from "ort; lage" to ort,
                                // to lage, to "ohne Lagebeschreibung".
                                command.CommandText = @"
SELECT 
  '[Liegenschaft: '  & l.pin & '] > ' &
  '[Gebäude: '       & g.sap_nummer & '] > ' &
  '[Gebäudeteil: '   & gt.nummer & '] > ' &
  '[Auffälligkeit: ' & a.nummer & ']' AS udvbezeichnerpfad, 
  ta.katalog & ', ' & ta.baustoff & ', ' & ta.art & ', ' & ta.detail & ', ' & ta.lage AS titelArt,
  'Auffälligkeit ' & IIF(a.nummer IS NOT NULL, 
                         a.nummer, 
                         '') & ' - ' & IIF(a.ort IS NOT NULL AND a.lage IS NOT NULL, 
                                           a.ort & '; ' & a.lage, 
                                           (IIF(a.ort IS NOT NULL, 
                                                a.ort, 
                                                (IIF(a.lage IS NOT NULL, 
                                                     a.lage, 
                                                     'ohne Lagebeschreibung'))))) AS titelLage, 
  v.inspektionsdatum 
FROM 
  v_bericht_auffaelligkeiten v, 
  t_auffaelligkeiten a, 
  t_typ_auffaelligkeit ta, 
  t_gebaeude g, 
  t_gebaeudeteil gt, 
  t_liegenschaften l 
WHERE 
      v.id_auffaelligkeit = a.id_guid 
  AND a.id_typ_auffaelligkeit = ta.id_guid 
  AND a.id_gebaeudeteil = gt.id_guid 
  AND gt.id_gebaeude = g.id_guid 
  AND g.id_liegenschaft = l.id_guid 
  AND v.id_inspektion = @id_inspektion 
ORDER BY 
  a.nummer ";

                                command.Parameters.Add(new OleDbParameter("id_inspektion", OleDbType.Guid));
                                command.Parameters["id_inspektion"].Value = new Guid(id_inspektion);
                                // This reader stays open while commandBilder runs, which works
                                // because that command uses the other connection.
                                OleDbDataReader readerAuffaelligkeiten = command.ExecuteReader();

                                while (readerAuffaelligkeiten.Read())
                                {
                                    // Captions are read per anomaly and attached to each of its
                                    // images.
                                    string titelLage = readerAuffaelligkeiten["titelLage"].ToString();
                                    string titelArt = readerAuffaelligkeiten["titelArt"].ToString();
                                    string udvbezeichnerpfad = readerAuffaelligkeiten["udvbezeichnerpfad"].ToString();
                                    string inspektionsDatum = readerAuffaelligkeiten["inspektionsdatum"].ToString();

                                    commandBilder.Parameters["udvbezeichnerpfad"].Value = udvbezeichnerpfad;
                                    // An unparseable inspection date sends DBNull; with the date
                                    // filter, comparing with NULL is never true, so only undated
                                    // documents match.
                                    DateTime inspektonsdatum = DateTime.MinValue;
                                    if (DateTime.TryParse(inspektionsDatum, out inspektonsdatum))
                                    {
                                        commandBilder.Parameters["inspektionsdatum"].Value = inspektonsdatum;
                                    }
                                    else
                                    {
                                        commandBilder.Parameters["inspektionsdatum"].Value = DBNull.Value;
                                    }

                                    // Closed at the end of each loop pass so commandBilder can run
                                    // again on the same connection for the next anomaly.
                                    OleDbDataReader readerBilder = commandBilder.ExecuteReader();

                                    while (readerBilder.Read())
                                    {
                                        string pfad = readerBilder["dateiname"].ToString();
                                        // File names are stored relative to the document folder.
                                        pfad = Path.Combine(OrdnerDokumentenVerwaltung, pfad);

                                        DateTime aufnahmedatum = DateTime.MinValue;
                                        // On a failed parse TryParse leaves DateTime.MinValue.
                                        DateTime.TryParse(readerBilder["aufnahmedatum"].ToString(), out aufnahmedatum);

                                        // Files with other extensions or that no longer exist are
                                        // skipped without notice.
                                        if (bildDateiTypen.Contains(Path.GetExtension(pfad).ToLower()) && File.Exists(pfad))
                                        {
                                            _bilder.Add(new Bild(pfad, titelLage, titelArt, aufnahmedatum));
                                        }
                                    }
                                    readerBilder.Close();
                                }
                                readerAuffaelligkeiten.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }

            return _bilder.Count != 0;
        }

        /// <summary>
        /// Remembers the inspection date for annex headers; a DBNull value turns into an empty
        /// string, fails to parse and leaves the previous value.
        /// </summary>
        private void lblDatumBegehungDaten_EvaluateBinding(object sender, DevExpress.XtraReports.UI.BindingEventArgs e)
        {
            DateTime datum;

            if (DateTime.TryParse(e.Value.ToString(), out datum))
            {
                _inspektionsDatum = datum.ToShortDateString();
            }
        }

        /// <summary>
        /// Splits the location text into the lines the annexes show; "A\nB\nC" gives three entries.
        /// </summary>
        private void lblLiegenschaftDaten_EvaluateBinding(object sender, DevExpress.XtraReports.UI.BindingEventArgs e)
        {
            string lageBezeichner = e.Value.ToString();

            if (string.IsNullOrEmpty(lageBezeichner)) // eigentlich unmöglich
            {
                _lageBezeichner = new string[] { "-", "-", "-", "-" };
                return;
            }

            _lageBezeichner = lageBezeichner.Split(new[] { "\n" }, StringSplitOptions.None); // Zeilenumbruch im Labelfeld!
        }

        /// <summary>
        /// The three type handlers overwrite the same field when their column is "1"; with none
        /// checked the field keeps its earlier value.
        /// </summary>
        private void cbInspektionsart_1_EvaluateBinding(object sender, DevExpress.XtraReports.UI.BindingEventArgs e)
        {
            if (e.Value.ToString() == "1")
            {
                _inspektionsArt = "Begehung (5.1 RÜV)";
            }
        }

        private void cbInspektionsart_2_EvaluateBinding(object sender, DevExpress.XtraReports.UI.BindingEventArgs e)
        {
            if (e.Value.ToString() == "1")
            {
                _inspektionsArt = "handnahe Untersuchung (5.2 RÜV)";
            }
        }

        private void cbInspektionsart_3_EvaluateBinding(object sender, DevExpress.XtraReports.UI.BindingEventArgs e)
        {
            if (e.Value.ToString() == "1")
            {
                _inspektionsArt = "weitergehende Untersuchung (5.3 RÜV)";
            }
        }

        /// <summary>
        /// Resets per-run state so that regenerating the document builds the annexes and back page
        /// again instead of adding them twice.
        /// </summary>
        private void RUEV_Deckblatt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_detailBerichte != null)
            {
                _detailBerichte.Clear();
            }

            if (_deckblattRueckseite != null)
            {
                _deckblattRueckseite = null;
            }
        }

        /// <summary>
        /// Appends each annex's rendered pages in ascending annex number and turns off continuous
        /// page numbering.
        /// </summary>
        private void RUEV_Deckblatt_AfterPrint(object sender, EventArgs e)
        {
            foreach (DictionaryEntry de in _detailBerichte)
            {
                Pages.AddRange(((XtraReport)de.Value).Pages);
                PrintingSystem.ContinuousPageNumbering = false;
            }

            _anlagenNr = 0;
            // Unsubscribing lets the next print run subscribe afresh through ErzeugeDetailBericht.
            AfterPrint -= new EventHandler(RUEV_Deckblatt_AfterPrint);
        }

        /// <summary>
        /// Subscribed in InitializeComponent, so it runs on every print and before any
        /// RUEV_Deckblatt_AfterPrint added during that run; the back page therefore comes before
        /// the annexes.
        /// </summary>
        private void RUEV_Deckblatt_AfterPrint_Standard(object sender, EventArgs e)
        {
            if (_deckblattRueckseite == null)
            {
                _deckblattRueckseite = new RUEV_Deckblatt_Rueckseite();
                _deckblattRueckseite.CreateDocument();
                Pages.AddRange(_deckblattRueckseite.Pages);
                PrintingSystem.ContinuousPageNumbering = false;
            }

            if (_mitBildern)
            {
                // Both fields select the image case in ErzeugeDetailBericht and name the annex.
                _art = "Bilder";
                _label = "Bilder";

                bool berichtMitBildern = InitialisiereBilderBericht();

                if (berichtMitBildern)
                {
                    // This runs inside AfterPrint, because RUEV_Deckblatt_AfterPrint_Standard is
                    // subscribed in InitializeComponent. Its pages are appended by a
                    // RUEV_Deckblatt_AfterPrint call that is already in the invocation list
                    // captured for this raise, or directly below when no other annex exists.
                    bool andereAnlagen = _detailBerichte.Count != 0;
                    ErzeugeDetailBericht();
                    if (!andereAnlagen)
                    {
                        RUEV_Deckblatt_AfterPrint(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the finding text to annex 1 when it is taller than the label; for example a Height
        /// of 440 against a measured 52 mm × 10 = 520 triggers the annex.
        /// </summary>
        private void lblBefundDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int faktor;
            SizeF size;

            GibTextAusdehnung(sender, out faktor, out size);

            if (((XRLabel)sender).Height < (size.Height * faktor))
            {
                _label = ((XRLabel)sender).Name;
                _art = "Befund";
                _inhalt = lblBefundDaten.Text;
                // The label then shows only a reference built from _art.
                lblBefundDaten.Text = string.Format("Befund siehe: \"Anlage {0}\"", _art);

                ErzeugeDetailBericht();
            }
        }

        /// <summary>
        /// An empty, non-numeric or zero count prints "keine" and builds no annex; otherwise a
        /// count of 1 gives "1 Maßnahme", 3 gives "3 Maßnahmen".
        /// </summary>
        private void lblMassnahmenDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int anzahl = 0;

            if (!int.TryParse(((XRLabel)sender).Text, out anzahl) || anzahl == 0)
            {
                ((XRLabel)sender).Text = "keine";
                return;
            }

            _label = ((XRLabel)sender).Name;
            _art = "Maßnahmen";

            ((XRLabel)sender).Text = string.Format("{0} Maßnahme{1} siehe: \"Anlage {2}\"",
                anzahl, (anzahl > 1 ? "n" : string.Empty), _art);

            ErzeugeDetailBericht();
        }

        /// <summary>
        /// Same pattern for anomalies (annex 4), but the plural is added for any count other than
        /// 1, e.g. "2 Auffälligkeiten".
        /// </summary>
        private void lblAuffaelligkeiten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int anzahl = 0;

            if (!int.TryParse(((XRLabel)sender).Text, out anzahl) || anzahl == 0)
            {
                ((XRLabel)sender).Text = "keine Auffälligkeiten festgestellt";
                return;
            }

            _label = ((XRLabel)sender).Name;
            _art = "Auffälligkeiten";

            ((XRLabel)sender).Text = string.Format("{0} Auffälligkeit{1} siehe: \"Anlage {2}\"",
                anzahl, (anzahl != 1 ? "en" : string.Empty), _art);

            ErzeugeDetailBericht();
        }

        /// <summary>
        /// Same pattern for further investigations (annex 3): 1 gives "1 weitere Untersuchung", 2
        /// gives "2 weitere Untersuchungen".
        /// </summary>
        private void lblWeitereUntersuchungenDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int anzahl = 0;

            if (!int.TryParse(((XRLabel)sender).Text, out anzahl) || anzahl == 0)
            {
                ((XRLabel)sender).Text = "keine";
                return;
            }

            _label = ((XRLabel)sender).Name;
            _art = "weitere Untersuchungen";

            ((XRLabel)sender).Text = string.Format("{0} weitere Untersuchung{1} siehe: \"Anlage {2}\"", 
                anzahl, (anzahl > 1 ? "en" : string.Empty), _art);

            ErzeugeDetailBericht();
        }

        /// <summary>
        /// Moves the risk text to annex 2 when it is taller than the label, using the same
        /// measurement as the finding.
        /// </summary>
        private void lblRisikoeinschaetzungDaten_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int faktor;
            SizeF size;

            GibTextAusdehnung(sender, out faktor, out size);

            if (((XRLabel)sender).Height < (size.Height * faktor))
            {
                _label = ((XRLabel)sender).Name;
                _art = "Risikoeinschätzung";
                _inhalt = lblRisikoeinschaetzungDaten.Text;
                ((XRLabel)sender).Text = string.Format("Details zur Risikoeinschätzung siehe:\n\"Anlage {0}\"", _art);

                ErzeugeDetailBericht();
            }
        }

        /// <summary>
        /// Wraps the bound interval text, e.g. "12" becomes "alle 12 Monate"; empty text stays
        /// empty, and the text is not checked to be numeric.
        /// </summary>
        private void lblZukuenftigeUeberwachungTurnus_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(((XRLabel)sender).Text)) // eigentlich unmöglich
            {
                return;
            }

            ((XRLabel)sender).Text = string.Format("alle {0} Monate", ((XRLabel)sender).Text);
        }
    }
}
