/*
 * Runs the main window's startup: it connects to the parameter Access database, applies a
 * customer-specific title, branding and fonts, and makes sure the per-user settings database and
 * the document databases exist and are connected. Most decisions are read through GibParAllg from
 * the parameter connection in m_DBPara. Per-user layout values come from the settings connection
 * m_DBParaKunde via DiensteAllgemein.FormParaLesen. The order matters: the parameter connection
 * must exist before any setting is read, the settings database must be connected before position,
 * fonts and favourites are restored, and the start table read from the favourites is passed to the
 * table tree build. A failed connect or table-creation step ends loading early with a plain
 * return, which leaves the later parts of the form unconfigured.
 */
using ADOX;
using ADODB;
using SYVELIO;
using QuataNia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using syneVo.Properties;
using DevExpress.XtraEditors;
using DGVColumnSelector;
using Newtonsoft.Json;
using log4net;
using Newtonsoft.Json.Converters;
using cvBRIDETEC;

namespace syneVo
{
    public partial class FormHaupt : Form
    {
        #region Methoden

        #region Ereignismethoden

        private void FormHaupt_Load(object sender, EventArgs e)
        {
            if(_logger.IsDebugEnabled)
                _logger.Debug("In FormHaupt_Load()");
            // The paint handler is attached before anything else, so it is in place even when
            // loading stops early at one of the returns below.
            dataGridView1.CellPainting += DataGridView1_CellPainting;

            // m_DataGrid refers to the same control as dataGridView1; the row-header double-click
            // handler at the end of loading is attached through this field.
            m_DataGrid = (DataGridView)dataGridView1;
            #region Datagrid flackerfrei darstellen

            // DoubleBuffered is a protected member of Control, so it is looked up by reflection
            // with the Instance and NonPublic binding flags and then set on this grid instance.
            PropertyInfo propertyInfo =
                m_DataGrid.GetType().GetProperty("DoubleBuffered",
                    BindingFlags.Instance | BindingFlags.NonPublic);

            // In a terminal server session the grid is left without double buffering; everywhere
            // else it is switched on.
            if (!SystemInformation.TerminalServerSession) propertyInfo.SetValue(m_DataGrid, true, null);

            #endregion

            // Path.GetDirectoryName returns an empty string for a bare file name, which is then
            // anchored to the current working directory, so "cvUDV.mdb" becomes "<current
            // directory>\cvUDV.mdb". Every path derived later (settings database, document
            // folders) starts from this value.
            if (Path.GetDirectoryName(m_MDBParaPfad) == "") m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), m_MDBParaPfad);

            #region Verbindung zur Parameter-MDB herstellen

            if(_logger.IsDebugEnabled) 
                _logger.DebugFormat("Verbinde mit {0}...", m_MDBParaPfad);
            // Verbindung is reused throughout the method for several databases; here it holds the
            // parameter database string, and the reconnect after the special functions below
            // depends on it still holding that string (or the temp copy's).
            var Verbindung = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, m_MDBParaPfad);

            // Every GibParAllg call in this method reads through m_DBPara, so nothing below can
            // work without this connection.
            m_DBPara = new DB();

            var Ergebnis = m_DBPara.Verbinden(Verbindung);

            if (_logger.IsDebugEnabled)
                _logger.DebugFormat("...mit {0} verbunden", m_MDBParaPfad);


            // A failed connect ends loading at once, and the form keeps only the settings made so
            // far.
            if (!Ergebnis) return;

            #endregion

            bnAccessOeffnen.ToolTipText = string.Format("{0}\n\"{1}\"", m_Dol.Ueb("UDV", "Parameter-Datenbank öffnen:"), m_MDBParaPfad);

            #region Wird Stadtwerke Braletia verwendet

            // Default caption and header image; the customer name, the branding cases and the
            // developer marker below may replace or extend them.
            Text = m_Dol.Ueb("UDV", "CyraRia-Sachdatenverwaltung");
            PanelOben.BackgroundImage = Resources.kopfzeile_sachdatenverwaltung;

            m_Kunde = "";
            // The Ergebnis of this read decides whether the caption becomes the customer name
            // further down; the special-customer branch only replaces it with a connect result,
            // which is true whenever that branch gets that far.
            Ergebnis = GibParAllg("Kunde > Name", ref m_Kunde, false);

            // Auf Stadtwerke Braletia Version prüfen
            if (m_Kunde == "Stadtwerke Braletia" && !m_fgSYVELIO)
            {
                var swrTempMdbPfad = Path.Combine(Path.GetTempPath(),
                    m_Kunde + "_" + Path.GetFileName(m_MDBParaPfad));

                try
                {
                    // Overwrite is allowed, so an older copy is replaced; a failed copy is ignored
                    // and the connect below decides whether loading goes on.
                    File.Copy(m_MDBParaPfad, swrTempMdbPfad, true);
                }
                catch
                {
                }

                // Verbindung zur Parameter-MDB herstellen
                Verbindung = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, swrTempMdbPfad);

                m_DBPara = new DB();

                // Verbindung now points at the temp copy, and the reconnect after the special
                // functions uses that string.
                Ergebnis = m_DBPara.Verbinden(Verbindung);

                if (!Ergebnis) return;
            }

            // With the customer parameter read as "X", the window caption becomes "X" in place of
            // the default caption.
            if (Ergebnis) Text = m_Kunde;

            #endregion

            #region Sonderfunktionen ausführen

            // Sonderfunktionen ausführen
            var Sonderfunktionen = "";
            // The special functions run only when a text is configured and no Fachschale name is
            // set (m_cvFachschale is empty).
            GibParAllg("Allgemein > Sonderfunktionen beim Starten der UDV", ref Sonderfunktionen, false);

            if (!string.IsNullOrEmpty(Sonderfunktionen) && m_cvFachschale == "")
            {
                // On failure the configured text is shown in the message, and loading carries on
                // with the existing connection.
                if (!SonderfunktionenAusfuehren(Sonderfunktionen))
                {
                    MeldungsFenster.Zeigen(@"Sonderfunktionen beim Starten der UDV konnten nicht ausgeführt werden!

Sonderfunktionen: " + Sonderfunktionen);
                }
                else
                {
                    // Verbindung zur Parameter-MDB neu herstellen, falls Importvorgang Verbindung getrennt hat
                    m_DBPara.Schliessen();
                    // The same m_DBPara object is reconnected with the parameter string still held
                    // in Verbindung; a failure ends loading.
                    Ergebnis = m_DBPara.Verbinden(Verbindung);
                    if (!Ergebnis) return;
                }
            }
            #endregion

            #region cvUDV_Kunde.mdb suchen und evtl. Standardvorgaben setzen

            if(_logger.IsDebugEnabled)
                _logger.Debug("Überprüfe, ob cvUDV_Kunde.mdb vorhanden ist");
            // Prüfen, ob Kundenmdb vorhanden ist
            var cvUdv_KundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), "cvUDV_Kunde.mdb");

            var cvUdv_KundeDb = new DB();

            // cvUDV_Kunde.mdb is expected in the same folder as the parameter database. When it is
            // missing it is created with a single T_Allgemeine_Parameter table keyed by Name, and
            // a connection is opened only to check the new file, with the DB object's own error
            // output switched off so the message here is the only one.
            if (!File.Exists(cvUdv_KundePfad))
            {
                if(_logger.IsDebugEnabled)
                    _logger.Debug("cvUDV_Kunde.mdb ist nicht vorhanden");
                // Abfrage auf T_Allgemeine Parameter
                var _SQL = @"
CREATE TABLE `T_Allgemeine_Parameter`
(
    `Name` VarChar(255) PRIMARY KEY, 
    `Wert` LongText, 
    `Bemerkungen` LongText
)";

                // Datenbank mit der Abfrage als mybe erzeugen
                if (MdbErstellen(cvUdv_KundePfad, _SQL))
                {
                    // Verbindung zur Parameter-MDB herstellen
                    Verbindung = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, cvUdv_KundePfad);
                    cvUdv_KundeDb.FehlerMeldungAusgeben = false;
                    if (!cvUdv_KundeDb.Verbinden(Verbindung))
                    {
                        // Dann machen wir halt weiter wie bisher...
                        MeldungsFenster.Zeigen("Verbindung zu cvUDV_Kunde.mdb fehlgeschlagen!");
                        cvUdv_KundePfad = "";
                    }
                    cvUdv_KundeDb.FehlerMeldungAusgeben = true;
                }
                else
                {
                    // Dann machen wir halt weiter wie bisher...
                    MeldungsFenster.Zeigen("Anlegen von cvUDV_Kunde.mdb fehlgeschlagen!");
                    cvUdv_KundePfad = "";
                }

                // Schliessen is called whether or not a connect was attempted or succeeded; the
                // new database is only opened again by later code.
                cvUdv_KundeDb?.Schliessen();
            }
            else
            {
                if(_logger.IsDebugEnabled)
                    _logger.Debug("cvUDV_Kunde.mdb ist bereits vorhanden");
            }

            #endregion

            #region Logo verwenden

            // Logo verwenden
            var swKunde = m_Kunde;
            // The branding key swKunde is MoRE when the running executable is named cvUDV_MoRE.exe
            // (compared case-insensitively); otherwise it follows the customer name.
            if (Assembly.GetExecutingAssembly().Location.EndsWith("cvUDV_MoRE.exe", StringComparison.OrdinalIgnoreCase))
            {
                swKunde = "MoRE";
            }
            else
            {
                // This is a substring match, not an equality test. Any customer name containing
                // "Obviro" gets the Obviro branding.
                if (Regex.IsMatch(m_Kunde, "Obviro"))
                {
                    swKunde = "Obviro";
                }
            }

            var swLogoVerwenden = string.Empty;
            Ergebnis = GibParAllg("Kunde > Logo verwenden", ref swLogoVerwenden, false);
            // The MoRE key always enters the branding block. Every other customer needs "Kunde >
            // Logo verwenden" to parse with bool.TryParse as true, so "True" works but "ja" or "1"
            // count as no logo.
            if (swKunde == "MoRE" || (Ergebnis && bool.TryParse(swLogoVerwenden, out var parsedLogoVerwenden) && parsedLogoVerwenden))
            {
                var logoPath = string.Empty;
                Ergebnis = GibParAllg("Kunde > Logopfad", ref logoPath, false);
                // A configured logo file that exists is loaded first. Each case below sets a
                // built-in logo only while pbLogos.Image is still null, so a custom logo wins over
                // every built-in one.
                if (Ergebnis && !string.IsNullOrEmpty(logoPath) && File.Exists(logoPath))
                {
                    pbLogos.Image = Image.FromFile(logoPath);
                }

                // The case labels are compared with swKunde, which equals the customer name except
                // for the two derived keys; a customer without a case keeps only the custom logo,
                // if any.
                switch (swKunde)
                {
                    case "MoRE":
                        var alternativeName = string.Empty;
                        // For MoRE, a non-empty "Kunde MoRE > Alternativ" becomes the whole
                        // caption; otherwise a translated fixed prefix is followed by the customer
                        // name. The handbook button is shown and the SQLite export button hidden.
                        Ergebnis = GibParAllg("Kunde MoRE > Alternativ", ref alternativeName, false);
                        if (Ergebnis && !string.IsNullOrEmpty(alternativeName))
                        {
                            Text = alternativeName;
                        }
                        else
                        {
                            Text = m_Dol.Ueb("UDV", "Dalmetro Institut für Technologie und Pelvito    ―    ") + m_Kunde;
                        }
                        PanelOben.BackgroundImage = Resources.kopfzeile_more;
                        if (pbLogos.Image == null)
                        {
                            pbLogos.Image = Resources.kopfzeile_logo_kit_uba_neu_klein;
                        }
                        Icon = Resources.KIT_LOGO_16;
                        bnHandbuch.Visible = true;
                        bnSQLiteExport.Visible = false;
                        break;
                    case "Staatliches Hochbauamt Vallanex":
                        // For this customer only the caption and header change, and only when
                        // m_Projekt contains one of the two project markers (case-insensitive, RÜV
                        // tested first); with neither marker the defaults stay.
                        if (Regex.IsMatch(m_Projekt, "RÜV", RegexOptions.IgnoreCase))
                        {
                            Text = m_Dol.Ueb("UDV", "RÜV - digitale Sachdatenverwaltung");
                            PanelOben.BackgroundImage = Resources.kopfzeile_sachdatenverwaltung_ruev;
                        }
                        else if (Regex.IsMatch(m_Projekt, "Rückbau-DIG", RegexOptions.IgnoreCase))
                        {
                            Text = m_Dol.Ueb("UDV", "Rückbau - digitale Sachdatenverwaltung");
                            PanelOben.BackgroundImage = Resources.kopfzeile_rueckbau_DIG;
                        }
                        break;
                    case "Obviro":
                        if (pbLogos.Image == null)
                        {
                            pbLogos.Image = Resources.kopfzeile_obviro_logo;
                        }
                        break;
                    case "Stadtwerke Belribex":
                        if (pbLogos.Image == null)
                        {
                            pbLogos.Image = Resources.kopfzeile_dalnoren_logo;
                        }
                        break;
                    case "Stadtwerke Mellenor":
                        if (pbLogos.Image == null)
                        {
                            pbLogos.Image = Resources.kopfzeile_lorbevel_logo;
                        }
                        break;
                    case "Stadtwerke Sysalin":
                        if (pbLogos.Image == null)
                        {
                            pbLogos.Image = Resources.kopfzeile_mivotra_logo;
                        }
                        break;
                }
            }

            #endregion

            #region Entwicklerversion

            var fgEntwicklerversion = string.Empty;
            Ergebnis = GibParAllg("Entwicklerversion", ref fgEntwicklerversion, false);

            // ToUpper lets "ja" and "Ja" match as well, but values such as "true" or "1" do not
            // switch on the developer marker and the red background.
            if (Ergebnis && fgEntwicklerversion.ToUpper() == "JA")
            {
                Text += " - !!! ENTWICKLERVERSION - NICHT FÜR DEN AUSTAUSCH !!!";
                BackColor = Color.Red;
            }

            #endregion

            #region "UDV Tabellenposition merken"

            var fgTabellenPositionMerken = "0";
            Ergebnis = GibParAllg("UDV Tabellenposition merken", ref fgTabellenPositionMerken, false);
            // Trimmed and upper-cased, the values 1, JA and TRUE turn the flag on, so " true "
            // counts; anything else turns it off, including the preset "0" if the read leaves it
            // unchanged.
            if (fgTabellenPositionMerken.ToUpper().Trim() == "1" || fgTabellenPositionMerken.ToUpper().Trim() == "JA" || fgTabellenPositionMerken.ToUpper().Trim() == "TRUE")
            {
                m_fgTabellenPositionMerken = true;
            }
            else
            {
                m_fgTabellenPositionMerken = false;
            }

            #endregion

            #region Kunden Datenbank suchen
            // alle Dateinamenszeichen entfernen, welche für Windowsordner unzulässig sind
            var kunde = m_Kunde;
            // Each invalid character found is replaced everywhere in the string at once, and since
            // '_' is valid, later positions are already clean: "A/B:C" becomes "A_B_C". The result
            // is used as a folder name.
            for (var i = 0; i < kunde.Length; ++i)
            {
                if (Path.GetInvalidFileNameChars().Contains(kunde[i]))
                {
                    kunde = kunde.Replace(kunde[i], '_');
                }
            }

            // Überprüfe, ob Kunden mdb vorhanden ist
            var KundenMdbPfad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SYVELIO Systemhaus", kunde
                , $"{Path.GetFileNameWithoutExtension(m_MDBParaPfad)}_KundenEinstellungen.mdb");
            // The per-user settings database lives under the roaming application-data folder, in a
            // fixed vendor folder and a subfolder per cleaned customer name, and is named after
            // the parameter database: for "C:\UDV\cvUDV.mdb" and customer "A/B" it is
            // "...\A_B\cvUDV_KundenEinstellungen.mdb".
            if(_logger.IsDebugEnabled)
                _logger.DebugFormat("Überprüfe, ob {0} vorhanden", KundenMdbPfad);

            // A template settings database next to the parameter database is looked for only when
            // the folder itself is new; an existing folder without the file goes straight to
            // creating a fresh database below.
            if (!Directory.Exists(Path.GetDirectoryName(KundenMdbPfad)))
            {
                if(_logger.IsDebugEnabled)
                    _logger.DebugFormat("Verzeichnis {0} ist nicht vorhanden - wird angelegt", Path.GetDirectoryName(KundenMdbPfad));
                Directory.CreateDirectory(Path.GetDirectoryName(KundenMdbPfad));

                // wenn vorhanden, cvUDV_KundenEinstellungen aus dem UDV Install Ordner kopieren
                var swrSrc = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad),
                    $"{Path.GetFileNameWithoutExtension(m_MDBParaPfad)}_KundenEinstellungen.mdb");

                if (File.Exists(swrSrc))
                {
                    // File.Copy without overwrite targets the folder that was just created. The
                    // copy is opened once for DatenbankBereinigen and closed, and the File.Exists
                    // test below then finds it and takes the plain connect branch.
                    File.Copy(swrSrc, KundenMdbPfad);

                    Verbindung = $"{m_JetProvider};Data Source={KundenMdbPfad};Persist Security Info=False";
                    m_DBParaKunde = new DB();
                    if (m_DBParaKunde.Verbinden(Verbindung))
                    {
                        DiensteAllgemein.DatenbankBereinigen(m_DBParaKunde);
                    }
                    m_DBParaKunde.Schliessen();
                }
            }

            // A missing file is built from scratch: the database itself, its tables from a
            // configured script, and the grid column settings moved over from the parameter
            // database.
            if (!File.Exists(KundenMdbPfad))
            {
                if(_logger.IsDebugEnabled)
                _logger.DebugFormat("Datei {0} ist nicht vorhanden - wird angelegt", KundenMdbPfad);
                // Datenbank mit der Abfrage als mybe erzeugen

                // Anlegen der Datenbank über die COM-Library ADOX2.8 (ADOX.CatalogClass), falls nicht funktionstüchtig fügen wir eine Leere .mdb irgendwo herbei...
                try
                {
                    // ADOX creates the Access database, with Engine Type=5 selecting the Jet 4
                    // file format. The catalog's connection is closed and released so the file is
                    // not held open when m_DBParaKunde connects. If ADOX fails in any way, an
                    // empty database embedded in the resources is written to the path instead.
                    Catalog catalog = new CatalogClass();
                    catalog.Create($"{m_JetProvider};Data Source={KundenMdbPfad};Jet OLEDB:Engine Type=5");
                    (catalog.ActiveConnection as Connection)?.Close();
                    catalog.ActiveConnection = null;
                }
                catch
                {
                    // FileMode.OpenOrCreate opens any file left by the failed ADOX attempt and
                    // writes the resource from its start.
                    using (var inStream = new MemoryStream(Resources.cvUdvKundenEinstellungenMdb))
                    using (var outStream = File.Open(KundenMdbPfad, FileMode.OpenOrCreate))
                    {
                        inStream.CopyTo(outStream);
                    }
                }

                if(_logger.IsDebugEnabled)
                    _logger.DebugFormat("Verbinden uns mit {0}", KundenMdbPfad);
                // Verbindung zur KundenEinstellungen-MDB herstellen
                Verbindung = $"{m_JetProvider};Data Source={KundenMdbPfad};Persist Security Info=False";

                m_DBParaKunde = new DB();

                Ergebnis = m_DBParaKunde.Verbinden(Verbindung);

                // Any failure from here to the end of this branch ends loading.
                if (!Ergebnis) return;

                if(_logger.IsDebugEnabled)
                    _logger.DebugFormat("Verbindung mit {0} hergestellt", KundenMdbPfad);

                // Tabellen in der Kunden MDB anlegen
                if(_logger.IsDebugEnabled)
                    _logger.DebugFormat("Erzeuge Tabellen in {0}", KundenMdbPfad);

                var SQL = "";
                // The table script comes from the parameter database and holds several statements
                // separated by '#'. Each piece is trimmed and run in order, and the first failing
                // statement ends loading after a message and a log entry.
                Ergebnis = GibParAllg("Kunde > Einstellungen > MdbErstellen", ref SQL, true);
                if (!Ergebnis) return;

                // Getrennte SQL-Strings in neuer Gliederung
                var TSQLs = SQL.Split('#');
                foreach (var t in TSQLs)
                {
                    Ergebnis = m_DBParaKunde.SQLAktion(t.Trim(), FehlerArten.Meldung | FehlerArten.Protokoll);
                    if (!Ergebnis) return;
                }

                // Datagridspalten in die KundenMdb übernehmen
                var _SQL = "SELECT * FROM T_Vwg_DataGrid_Spalten";
                // Error output is switched off so that a parameter database without
                // T_Vwg_DataGrid_Spalten skips the transfer without a message.
                m_DBPara.FehlerMeldungAusgeben = false;
                Ergebnis = m_DBPara.SQLAbfrage(_SQL);
                if (Ergebnis)
                {
                    // A new NumberFormatInfo uses '.' as the decimal separator, so a width stored
                    // as text such as "12.5" is read as 12.5 whatever the user's locale.
                    NumberFormatInfo DigitsOnly = new NumberFormatInfo();
                    while (m_DBPara.Reader.Read())
                    {
                        var AnmeldeName = m_DBPara.Reader["AnmeldeName"].ToString().Trim();
                        var TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
                        var FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
                        var Width = Convert.ToDouble(m_DBPara.Reader["Width"], DigitsOnly);
                        var DisplayIndex = Convert.ToInt32(m_DBPara.Reader["DisplayIndex"]);
                        var Visible = Convert.ToBoolean(m_DBPara.Reader["Visible"]);

                        // Visible is written into the SQL as the Access literal true or false.
                        var SichtbarJaNein = "true";
                        if (!Visible) SichtbarJaNein = "false";

                        // Width is put into the SQL with the invariant culture, so 12.5 is always
                        // written with '.' as the decimal separator.
                        _SQL = $"INSERT INTO T_Vwg_DataGrid_Spalten (\tAnmeldeName, TabellenId, FeldAlias, Width, DisplayIndex, Visible ) VALUES( '{AnmeldeName.AlsTextFuerSql()}', '{TabellenId.AlsTextFuerSql()}', '{FeldAlias.AlsTextFuerSql()}', {Width.ToString(CultureInfo.InvariantCulture)}, {DisplayIndex}, {SichtbarJaNein} ) ";

                        // A failed insert ends loading before the source table is dropped, so the
                        // rows stay in the parameter database.
                        Ergebnis = m_DBParaKunde.SQLAktion(_SQL);
                        if (!Ergebnis) return;
                    }

                    m_DBPara.Reader.Close();

                    // After all rows have been copied, the table is dropped from the parameter
                    // database, so the transfer happens only once; the result of the drop is not
                    // used.
                    _SQL = "DROP TABLE T_Vwg_DataGrid_Spalten";
                    Ergebnis = m_DBPara.SQLAktion(_SQL);
                }
            }
            else
            {
                if(_logger.IsDebugEnabled)
                    _logger.DebugFormat("Datei {0} vorhanden", KundenMdbPfad);

                // An existing settings database, including one just copied from the template, is
                // only connected; a failure ends loading.
                Verbindung = $"{m_JetProvider};Data Source={KundenMdbPfad};Persist Security Info=False";

                m_DBParaKunde = new DB();

                Ergebnis = m_DBParaKunde.Verbinden(Verbindung);
                if (!Ergebnis) return;
            }

            #endregion
            #region Tabellen in der Kundendatenbank überprüfen und ggf. erstellen

            // m_MDBParaKundePfad is set only here, once a connection to the settings database
            // exists.
            m_MDBParaKundePfad = KundenMdbPfad;

            m_DBParaKunde.FehlerMeldungAusgeben = false;
            // A query with WHERE 1 = 2 returns no rows but fails when the table is missing, so its
            // result tells whether the table exists; error output is off so that this check shows
            // no message. Older settings databases get the table here.
            var SQL2 = "SELECT * FROM T_Vwg_DataGrid_Spaltenanordnungen WHERE 1 = 2";
            if (!m_DBParaKunde.SQLAbfrage(SQL2))
            {
                // Tabelle existiert nicht in der KundenMdb --> anlegen
                var _SQL = 
@"
CREATE TABLE T_Vwg_DataGrid_Spaltenanordnungen
(
    AnmeldeName        TEXT(255),
    TabellenId         TEXT(255),
    Spaltenanordnung   TEXT(255),
    FeldAlias          TEXT(255),
    Width              DOUBLE,
    DisplayIndex       LONG,
    Visible            BIT
)
";
                // The unique index over user, table, arrangement and alias is added only after the
                // table was created. A failing index is only logged, while a failing table
                // creation is shown to the user.
                if (m_DBParaKunde.SQLAktion(_SQL, FehlerArten.Meldung))
                {
                    _SQL = "CREATE UNIQUE INDEX I_FeldAlias ON T_Vwg_DataGrid_Spaltenanordnungen ( AnmeldeName, TabellenId, Spaltenanordnung, FeldAlias )";
                    m_DBParaKunde.SQLAktion(_SQL, FehlerArten.Protokoll);
                }
            }

            SQL2 = "SELECT * FROM T_Vwg_DataGrid_Tabellenkonfiguration WHERE 1 = 2";
            // Same check and creation for the table configuration, with a unique index over user
            // and table.
            if (!m_DBParaKunde.SQLAbfrage(SQL2))
            {
                // Tabelle existiert nicht in der KundenMdb --> anlegen
                var _SQL = @"
CREATE TABLE T_Vwg_DataGrid_Tabellenkonfiguration
(
    AnmeldeName        TEXT(255),
    TabellenId         TEXT(255),
    Startanordnung     TEXT(255)
)
";
                if (m_DBParaKunde.SQLAktion(_SQL, FehlerArten.Meldung))
                {
                    _SQL = "CREATE UNIQUE INDEX I_TabellenId ON T_Vwg_DataGrid_Tabellenkonfiguration ( AnmeldeName, TabellenId )";
                    m_DBParaKunde.SQLAktion(_SQL, FehlerArten.Protokoll);
                }
            }
            m_DBParaKunde.FehlerMeldungAusgeben = true;
            #endregion

            #region "Lage, Favoriten, Spalten etc." wieder herstellen

            if(_logger.IsDebugEnabled)
                _logger.Debug("Stelle allgemeine Einstellungen wieder her (Lage, Favoriten, Spalten etc.)");

            #region Prüfung, ob Spaltenanordnungen aktiviert werden sollen
            // Prüfung, ob Spaltenanordnungen aktiviert werden sollen
            var Spaltenanordnungen = "0";
            // The flag is on only when the read succeeds and the trimmed, upper-cased value is 1,
            // JA or TRUE; a failed read turns it off.
            if (GibParAllg("Kunde > Einstellungen > Spaltenanordnungen aktivieren", ref Spaltenanordnungen, false))
            {
                if (Spaltenanordnungen.ToUpper().Trim() == "1" || Spaltenanordnungen.ToUpper().Trim() == "JA" || Spaltenanordnungen.ToUpper().Trim() == "TRUE")
                {
                    m_fgSpaltenVwgAktivieren = true;
                }
                else
                {
                    m_fgSpaltenVwgAktivieren = false;
                }
            }
            else
            {
                m_fgSpaltenVwgAktivieren = false;
            }
            #endregion

            // Without an explicit position in m_LageInfo, the position stored for this form in the
            // settings database is restored.
            if(string.IsNullOrEmpty(m_LageInfo))
                DiensteAllgemein.FormPositionLesen(this, m_DBParaKunde);
            else
            {
                // The expected format is exactly five comma-separated fields: left, top, width and
                // height as integers, and then "True" or "False" for maximised. An example is
                // "1,0,800,600,False".
                var positionsInfos = m_LageInfo.Split(',');

                int links = 0;
                int oben = 0;
                int breite = 0;
                int hoehe = 0;
                bool istMaximiert = false;

                var gueltig = true;
                // The loop stops at the first field that fails to parse, and a sixth or later
                // field makes the value invalid. Fewer than five fields are caught by the length
                // check after the loop: "10,20,800" parses three integers, has length 3 and falls
                // back to the stored position. bool.TryParse accepts "true" and "FALSE" in any
                // letter case.
                for (int i = 0; i < positionsInfos.Length; i++)
                {
                    if (!gueltig) break;
                    switch (i)
                    {
                        case 0:
                            gueltig = int.TryParse(positionsInfos[i], out links);
                            continue;
                        case 1:
                            gueltig = int.TryParse(positionsInfos[i], out oben);
                            continue;
                        case 2:
                            gueltig = int.TryParse(positionsInfos[i], out breite);
                            continue;
                        case 3:
                            gueltig = int.TryParse(positionsInfos[i], out hoehe);
                            continue;
                        case 4:
                            gueltig = bool.TryParse(positionsInfos[i], out istMaximiert);
                            continue;
                        default:
                            gueltig = false;
                            continue;
                    }
                }

                if(positionsInfos.Length != 5) gueltig = false;

                if (gueltig)
                {
                    // Only a fully valid five-field value is handed to SetzeFensterposition in
                    // place of the stored position.
                    SYVELIO.FensterHelfer.SetzeFensterposition(links, oben, breite, hoehe, istMaximiert, 0);
                }
                else
                {
                    DiensteAllgemein.FormPositionLesen(this, m_DBParaKunde);
                }
            }
            #endregion

            #region Basisschrift und deren Größen in den Hauptfenstern und Eigenschaftsfenstern setzen

            // Layout is suspended while the fonts of several controls change, and it is resumed
            // once afterwards with an immediate layout pass.
            SuspendLayout();

            var zeichenkettenWert = string.Empty;
            GibParAllg("Kunde > Einstellungen > Standardfont", ref zeichenkettenWert, false);
            // The base font name comes from the parameter database, with a fixed sans-serif family
            // when nothing is set. It is used for every area that has no font name of its own.
            if (string.IsNullOrEmpty(zeichenkettenWert))
            {
                zeichenkettenWert = "Microsoft Sans Serif";
            }

            var standardFontSize = 0.0f;
            var standardFontSizeWert = string.Empty;
            GibParAllg("Kunde > Einstellungen > Standardfontgröße", ref standardFontSizeWert, false);
            // A comma decimal separator is turned into '.', and the text is parsed with the
            // invariant culture, so "8,5" gives 8.5 under any locale.
            if (!float.TryParse(standardFontSizeWert.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out standardFontSize))
            {
                // 8.25 is the base size when the parameter is missing or cannot be parsed.
                standardFontSize = 8.25f;
            }

            // Schriftgröße für Tabulatortexte einstellen
            var zeichenkettenListeValue = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde,
                "Barrierefreiheit > Fontgröße Baum Tabellen", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);

            // Each area follows one pattern: a per-user size from the settings database (keyed by
            // the logged-in user, or null when nobody is logged in) replaces the base size only
            // when it parses and differs from it; otherwise value falls back to the base size. A
            // per-user font name, or the base name, is then combined with that size. Example: base
            // 8.25 and stored "10" give size 10; stored "8.25" or "abc" give 8.25. These per-user
            // sizes are parsed with the current culture, unlike the base size.
            float value;
            if (float.TryParse(zeichenkettenListeValue, out value) && value != standardFontSize)
            {
                // This font is replaced right after by the final assignment with the chosen font
                // name; only the size in value carries over.
                BaumTabellen.Font = new Font(zeichenkettenWert, value);
            }
            else
            {
                value = standardFontSize;
            }

            var zeichenkettenListe = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Font Baum Tabellen", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (string.IsNullOrEmpty(zeichenkettenListe))
            {
                zeichenkettenListe = zeichenkettenWert;
            }

            BaumTabellen.Font = new Font(zeichenkettenListe, value);

            // Schriftgröße für Datagrid einstellen
            zeichenkettenListeValue = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Fontgröße Datagrid", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);

            if (float.TryParse(zeichenkettenListeValue, out value) && value != standardFontSize)
            {
                // The row height changes only when a custom grid size is set: the height of a
                // sample alphabet in the new font, truncated, plus 9 pixels, so a measured 15.7
                // gives rows 24 pixels high. The measurement uses the base font name, before the
                // per-user name is applied.
                dataGridView1.DefaultCellStyle.Font = new Font(zeichenkettenWert, value);

                SizeF gemesseneGroesse = dataGridView1.CreateGraphics().MeasureString(
                    "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz",
                    dataGridView1.DefaultCellStyle.Font);

                dataGridView1.RowTemplate.Height =
                    (int)gemesseneGroesse.Height + 9;
            }
            else
            {
                value = standardFontSize;
            }

            zeichenkettenListe = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Font Datagrid", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (string.IsNullOrEmpty(zeichenkettenListe))
            {
                zeichenkettenListe = zeichenkettenWert;
            }

            dataGridView1.DefaultCellStyle.Font = new Font(zeichenkettenListe, value);

            // Schriftgröße für Tabellenüberschriften einstellen
            dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(zeichenkettenWert, standardFontSize, FontStyle.Bold);

            // Column headers are always bold; they start at the base font and size and then follow
            // the same per-user size and name rules.
            zeichenkettenListeValue = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Fontgröße Tabellenüberschrift", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (float.TryParse(zeichenkettenListeValue, out value) && value != standardFontSize)
            {
                dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(zeichenkettenWert, value, FontStyle.Bold);
            }
            else
            {
                value = standardFontSize;
            }

            zeichenkettenListe = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Font Tabellenüberschrift", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (string.IsNullOrEmpty(zeichenkettenListe))
            {
                zeichenkettenListe = zeichenkettenWert;
            }

            dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(zeichenkettenListe, value, FontStyle.Bold);

            // Schriftgröße für Eigenschaftsliste einstellen
            zeichenkettenListeValue = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Fontgröße Eigenschaftsfenster", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (float.TryParse(zeichenkettenListeValue, out value) && value != standardFontSize)
            {
                EigFen.Font = new Font(zeichenkettenWert, value);
            }
            else
            {
                value = standardFontSize;
            }

            zeichenkettenListe = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Font Eigenschaftsfenster", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (string.IsNullOrEmpty(zeichenkettenListe))
            {
                zeichenkettenListe = zeichenkettenWert;
            }

            EigFen.Font = new Font(zeichenkettenListe, value);

            // Schriftgröße für Strukturbaum einstellen
            zeichenkettenListeValue = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Fontgröße Strukturbaum", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (float.TryParse(zeichenkettenListeValue, out value) && value != standardFontSize)
            {
                BaumStruktur.Font = new Font(zeichenkettenWert, value);
            }
            else
            {
                value = standardFontSize;
            }

            zeichenkettenListe = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Font Strukturbaum", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (string.IsNullOrEmpty(zeichenkettenListe))
            {
                zeichenkettenListe = zeichenkettenWert;
            }

            BaumStruktur.Font = new Font(zeichenkettenListe, value);

            //Schriftgröße der FensterForm einstellen

            // Die Formschrift muß immer gesondert eingestellt werden, denn im entgegengesetzten Falle (Gesamte Form soll kleiner erscheinen als standard) gibt es noch ein ganz komischen Effekt bei NET...
            // was hier noch gewünscht werden könnte ist eine Kombination aus Fontgrößen, so dass innerhalb einer Form auch bestimmte Bereiche kleiner oder größer sein könnten...

            zeichenkettenListeValue = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde,
                "Barrierefreiheit > Fontgröße Form", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            // With a custom form size, every ContextMenuStrip among the form's direct controls
            // gets the base font name at that size. The menus keep that font, while the form font
            // is reset with the per-user name below.
            if (float.TryParse(zeichenkettenListeValue, out value) && value != standardFontSize)
            {
                Font = new Font(zeichenkettenWert, value);
                foreach (var contextMenuStrip in Controls.OfType<ContextMenuStrip>())
                {
                    contextMenuStrip.Font = Font;
                }
            }
            else
            {
                value = standardFontSize;
            }
            zeichenkettenListe = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "Barrierefreiheit > Font Form", string.IsNullOrEmpty(m_AngemeldeterAnwender) ? null : m_AngemeldeterAnwender);
            if (string.IsNullOrEmpty(zeichenkettenListe))
            {
                zeichenkettenListe = zeichenkettenWert;
            }

            Font = new Font(zeichenkettenListe, value);

            ResumeLayout(true);

            #endregion

            #region Layouts der Tabellensplitter einstellen

            // Splitter positions are stored as text; an empty string leaves the designer position.
            // A stored value must be a whole number within the Int16 range, otherwise
            // Convert.ToInt16 throws.
            var SpliterWert = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "splitContainer1.SplitterDistance");
            if (SpliterWert != "")
            {
                splitContainer1.SplitterPosition = Convert.ToInt16(SpliterWert);
            }

            SpliterWert = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "splitContainer2.SplitterDistance");
            if (SpliterWert != "")
            {
                splitContainer2.SplitterPosition = Convert.ToInt16(SpliterWert);
            }

            SpliterWert = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "splitContainer3.SplitterDistance");
            if (SpliterWert != "")
            {
                splitContainer3.SplitterPosition = Convert.ToInt16(SpliterWert);
            }

            SpliterWert = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, "splitContainerFavoriten.SplitterDistance");
            if (SpliterWert != "")
            {
                splitContainerFavoriten.SplitterPosition = Convert.ToInt16(SpliterWert);
            }

            var Schema = m_DBPara.Verbindung.GetSchema("Tables");

            // The linked-instances configuration button is enabled only when the parameter
            // database's table list contains exactly "t_verknuepfte_tabellen_konstellationen";
            // Contains compares strings case-sensitively, so the name must be reported in that
            // casing.
            bnKonfigurationsmanagerVerknuepfteUdvInstanzen.Enabled = Schema.AsEnumerable().Select(dr => dr.Field<string>("TABLE_NAME"))
                .Contains("t_verknuepfte_tabellen_konstellationen");
            bnKonfigurationsmanagerVerknuepfteUdvInstanzen.ToolTipText =
                m_Dol.Ueb("UDV", "vordefinierte Konfigurationen verknüpfter UDV-Instanzen");

            #endregion

            #region Favoriten
            // A reader left from an earlier query on the parameter connection, such as the column
            // transfer, is closed first.
            if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
            // Error messages are switched back on, undoing the false set during the grid column
            // transfer if that branch ran.
            m_DBPara.FehlerMeldungAusgeben = true;

            // Messages are switched off for the same WHERE 1 = 2 existence check, now on the
            // favourites table.
            m_DBParaKunde.FehlerMeldungAusgeben = false;
            // Test, ob Tabelle vorhanden
            SQL2 = @"
SELECT
  *
FROM
  t_vwg_favoriten
WHERE
  1 = 2";

            if (!m_DBParaKunde.SQLAbfrage(SQL2))
            {
                // Tabelle existiert nicht- anlegen
                const string _SQL = @"
CREATE TABLE t_vwg_favoriten
(
  anmeldename TEXT(255),
  favoriten MEMO,
  starttabelle TEXT(255)
) ";
                // A failed creation is shown but does not stop loading.
                m_DBParaKunde.SQLAktion(_SQL, FehlerArten.Meldung);
            }

            //Im Zuge von 3.10.0419 wurde die Spalte Starttabelle hinzugefügt, ältere Datenbanken erhalten also eine neue Spalte
            m_DBParaKunde.Schliessen();
            // The connection is closed while the column is added to the favourites table and
            // reopened afterwards with the parameterless Verbinden.
            Allgemein.FuegeSpalteZuTabelleHinzu(m_DBParaKunde.Verbindung, "t_vwg_favoriten", "starttabelle TEXT(255)"
                );
            m_DBParaKunde.Verbinden();

            m_DBParaKunde.FehlerMeldungAusgeben = true;


            // Favoriten in Einstellungsdatenbank holen
            SQL2 = $@"
SELECT
  favoriten,
  starttabelle
FROM
  t_vwg_favoriten
WHERE
  anmeldename = '{(string.IsNullOrEmpty(m_AngemeldeterAnwender) ? Environment.UserName : m_AngemeldeterAnwender).AlsTextFuerSql()}' ";

            // Favourites are stored per login name: the logged-in user, or the Windows user name
            // when none is set. Only the first matching row is read.
            var starttabelle = string.Empty;
            Ergebnis = m_DBParaKunde.SQLAbfrage(SQL2);
            if (Ergebnis)
            {
                // The using block disposes the settings connection's Reader once the favourites
                // row has been read.
                using (var reader = m_DBParaKunde.Reader)
                {
                    var PersDat = string.Empty;

                    if (reader.Read())
                    {
                        PersDat = reader[0].ToString();
                        // A NULL start table leaves starttabelle empty, so no favourite is marked
                        // and the tree build below gets an empty name.
                        if (!reader.IsDBNull(1))
                        {
                            starttabelle = reader.GetString(1);
                        }
                    }


                    if (!string.IsNullOrEmpty(PersDat))
                    {
                        DeSerialisiereFavoriten(PersDat);

                        // After deserialising, the first root node of the favourites tree is
                        // expanded.
                        treeViewFavoriten.Nodes[0].Expand();
                    }
                }

                if (!string.IsNullOrEmpty(starttabelle))
                {
                    //erarbeite Liste der Tabellenknoten nach fester Tabelle

                    var tabellenknotenStarttabelle = GibAlleUnterknoten(treeViewFavoriten.Nodes).Skip(1);

                    foreach (var tabellenknoten in tabellenknotenStarttabelle)
                    {
                        if (tabellenknoten.Tag is BaumKnotenInfo info && info.Tabelle == starttabelle)
                        {
                            tabellenknoten.ImageIndex = 2;
                        }
                    }
                }
            }

            contextMenuStripFavoritenFavoritenUmbenennenTsmi.Text = m_Dol.Ueb("UDV", "Tabelle umbenennen");
            contextMenuStripFavoritenAlsStarttabelleTsmi.Text = m_Dol.Ueb("UDV", "Als Starttabelle setzen");
            contextMenuStripFavoritenNichtMehrAlsStarttabelleTsmi.Text = m_Dol.Ueb("UDV", "Nicht mehr als Starttabelle setzen");
            contextMenuStripFavoritenTabelleEntfernenTmsi.Text = m_Dol.Ueb("UDV", "Aus Favoriten entfernen");

            #endregion

            #region Dokuvwg Mdb-Pfad und Ordner

            // Pfad zur Doku-Vwg Mdb-Pfad und Ordner
            Ergebnis = GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false);
            Ergebnis = GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false);
            m_fgDokuAlternativ = false;
            // A non-blank "DokuVwg > Datenquelle" switches document management to the alternative
            // data source; otherwise the Access database from "DokuVwg > MdbPfad" is used.
            Ergebnis = GibParAllg("DokuVwg > Datenquelle", ref m_DokuVwgDatenquelle, false);
            if (!string.IsNullOrWhiteSpace(m_DokuVwgDatenquelle))
            {
                m_fgDokuAlternativ = true;
            }
            #endregion

            #region Verbindung zur Dokumentenverwaltung
            // Verbindung zur Dokumentenverwaltung
            if(_logger.IsDebugEnabled)
                _logger.Debug("Verbinde mit Dokumentenverwaltung");

            // Prüfen, ob Orderpfad absolut ist
            if (!Regex.IsMatch(m_DokuVwgOrdner, "^\\\\|:"))
                m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));

            if (!m_fgDokuAlternativ)
            {
                if (m_DokuVwgMdb != "")
                {
                    // The pattern treats a path as absolute when it starts with a backslash or
                    // contains a colon anywhere; any other path is resolved against the parameter
                    // database's folder, as the document folder is above. With the parameter
                    // database in "C:\UDV", "..\Doku" becomes "C:\Doku", and an empty folder
                    // setting becomes "C:\UDV" itself.
                    if (!Regex.IsMatch(m_DokuVwgMdb, "^\\\\|:"))
                        m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));

                    Verbindung = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, m_DokuVwgMdb);

                    // m_DBDoku is connected only when a path is set. A failed connect clears
                    // m_DokuVwgMdb, and an empty path leaves Ergebnis false; in both cases the
                    // document button is disabled below.
                    Ergebnis = m_DBDoku.Verbinden(Verbindung);

                    if (!Ergebnis)
                    {
                        if(_logger.IsDebugEnabled)
                            _logger.DebugFormat("Konnte mich nicht mit Dokumentenverwaltung verbinden: {0}", m_DokuVwgMdb);
                        m_DokuVwgMdb = "";
                    }
                    else
                    {
                        if(_logger.IsDebugEnabled)
                            _logger.Debug("Mit Dokumentenverwaltung verbunden");
                    }
                }
                else
                {
                    Ergebnis = false;
                }
            }
            else
            {
                var TabellenName = "";
                var DatenbankKuerzel = "";
                var DatenquelleVerbunden = "";
                // For the alternative source, DatenQuelleVerbinden fills m_DBDokuAlternativ and
                // m_DBMSDoku; the table name and abbreviation it hands back are not used here. On
                // failure the data source name is cleared.
                Ergebnis = DatenQuelleVerbinden(m_DokuVwgDatenquelle, ref m_DBDokuAlternativ, ref m_DBMSDoku, ref DatenquelleVerbunden, ref TabellenName, ref DatenbankKuerzel);
                if (!Ergebnis)
                {
                    if(_logger.IsDebugEnabled)
                        _logger.DebugFormat("Konnte mich nicht mit Dokumentenverwaltung verbinden. Datenquelle: {0}", m_DokuVwgDatenquelle);
                    m_DokuVwgDatenquelle = "";
                }
                else
                {
                    if(_logger.IsDebugEnabled)
                        _logger.Debug("Mit Dokumentenverwaltung verbunden");
                }
            }

            if (!Ergebnis)
            {
                // Button nicht aktivieren, falls keine Verbindung gelang
                foreach (var itemToolStrip in EigFen.ToolStrip.Items)
                {
                    // The document button is found by name among the property window's toolbar
                    // items and disabled; with a working connection, the document database's
                    // version parameters are checked instead.
                    if (((ToolStripItem)itemToolStrip).Name == "bnDokuVwg")
                    {
                        ((ToolStripItem)itemToolStrip).Enabled = false;
                    }
                }
            }
            else
            {
                // Versionsparameter in Dokuvwg prüfen und ggf. alles hinzufügen
                ParameterVersionDokuVwgPruefen();
            }
            #endregion

            #region ReferenzdokuVwg verknüpfen

            // Pfad zur doku-Vwg Mdb-Pfad und Ordner
            Ergebnis = GibParAllg("ReferenzDokuVwg > MdbPfad", ref m_ReferenzDokuVwgMdb, false);
            Ergebnis = GibParAllg("ReferenzDokuVwg > OrdnerDokumente", ref m_ReferenzDokuVwgOrdner, false);

            // Verbindung zur Dokumentenverwaltung
            if (m_ReferenzDokuVwgMdb != "")
            {
                // A configured reference database and its document folder are resolved with the
                // same absolute-path test as above, then connected with messages off; a failed
                // connect clears the path.
                if (!Regex.IsMatch(m_ReferenzDokuVwgMdb, "^\\\\|:"))
                    m_ReferenzDokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_ReferenzDokuVwgMdb));

                // Prüfen, ob Orderpfad absolut ist
                if (!Regex.IsMatch(m_ReferenzDokuVwgOrdner, "^\\\\|:"))
                    m_ReferenzDokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_ReferenzDokuVwgOrdner));

                Verbindung = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, m_ReferenzDokuVwgMdb);
                m_DBReferenzDoku.FehlerMeldungAusgeben = false;

                Ergebnis = m_DBReferenzDoku.Verbinden(Verbindung);
                m_DBReferenzDoku.FehlerMeldungAusgeben = true;

                if (!Ergebnis)
                {
                    // Datenbank nicht vorhanden
                    m_ReferenzDokuVwgMdb = "";
                }
            }
            else
            {
                // ReferenzDokuVwg im Ordner \\Programm\UDV\Dokumentenverwaltung suchen

                // DirectoryInfo holen
                var newdir = new FileInfo(m_MDBParaPfad);

                // Without a configured path, a default location is built in the parent of the
                // parameter database's folder, creating each folder as needed: for
                // "C:\Prog\UDV\cvUDV.mdb" the database is
                // "C:\Prog\Dokumentenverwaltung\Referenzdokumente\cvReferenzDokuVwg.mdb" and
                // documents go to "...\Referenzdokumente\Dokumente".
                var ordner = Path.Combine(newdir.Directory.Parent.FullName, "Dokumentenverwaltung");
                if (!Directory.Exists(ordner))
                {
                    Directory.CreateDirectory(ordner);
                }

                var UnterOrdner = Path.Combine(ordner, "Referenzdokumente");
                if (!Directory.Exists(UnterOrdner))
                {
                    Directory.CreateDirectory(UnterOrdner);
                }

                var UnterUnterOrdner = Path.Combine(UnterOrdner, "Dokumente");
                if (!Directory.Exists(UnterUnterOrdner))
                {
                    Directory.CreateDirectory(UnterUnterOrdner);
                }

                m_ReferenzDokuVwgMdb = Path.Combine(UnterOrdner, "cvReferenzDokuVwg.mdb");
                m_ReferenzDokuVwgOrdner = UnterUnterOrdner;


                // A missing reference database is created from the script below, whose statements,
                // including the seed rows for parameters and field names, are separated by '#'.
                if (!File.Exists(m_ReferenzDokuVwgMdb))
                {
                    // Datenbank mit der Abfrage als mybe erzeugen
                    const string _SQL = @"
CREATE TABLE `T_Dokumente` (
    `DokuId` Long NOT NULL IDENTITY(1,1), 
    `Ordner` VarChar(255) WITH COMP, 
    `Bezeichnung` VarChar(255) WITH COMP, 
    `DateiName` VarChar(255) WITH COMP, 
    `ErstelltAm` DateTime, 
    `ErfasstAm` DateTime, 
    `ErfasstVon` VarChar(255) WITH COMP, 
    `Bemerkung` VarChar(255) WITH COMP, 
    `DateiPfadOri` VarChar(255) WITH COMP, 
    `UDVVerweis` VarChar(255) WITH COMP, 
    `UDVTabId` VarChar(255) WITH COMP, 
    `UDVSchluesselFeld` VarChar(255) WITH COMP, 
    `UDVSchluesselWert` VarChar(255) WITH COMP, 
    `ObjektBezeichner` VarChar(255) WITH COMP, 
    `UDVBezeichnerPfad` LongText, 
    `Aufnahmedatum` DateTime
)
#
CREATE INDEX `I_DateiName`
    ON `T_Dokumente` (`DateiName`)
#
CREATE INDEX `I_UDVBezeichnerPfad`
    ON `T_Dokumente` (`UDVBezeichnerPfad`)
#
CREATE TABLE `T_Parameter_Allgemein` (
    `ParaName` VarChar(255) PRIMARY KEY, 
    `ParaWert` LongText, 
    `Bemerkung` LongText
)
#
CREATE TABLE `T_Parameter_DataGrid_Spalten` (
    `AnmeldeName` VarChar(255), 
    `TabellenId` VarChar(255), 
    `FeldAlias` VarChar(255), 
    `Width` Double, 
    `DisplayIndex` Long, 
    `Visible` Bit NOT NULL
)
#
CREATE INDEX `AnmeldeName`
    ON `T_Parameter_DataGrid_Spalten` (`AnmeldeName`)
#
CREATE TABLE `T_Parameter_Feldnamen` (
    `ID` Long NOT NULL IDENTITY(1,1) PRIMARY KEY, 
    `FeldName` VarChar(255) WITH COMP, 
    `FeldBeschreibung` VarChar(255) WITH COMP, 
    `editierbar` Bit NOT NULL DEFAULT 0, 
    `sichtbar` Bit NOT NULL DEFAULT 0
)
#
CREATE UNIQUE INDEX `FeldName`
    ON `T_Parameter_Feldnamen` (`FeldName`)
#
INSERT INTO `T_Parameter_Allgemein` (`ParaName`,`ParaWert`,`Bemerkung`) VALUES ('~DataGrid > SQL','SELECT 
  DateiName,
  Ordner,
  Bezeichnung,
  ErstelltAm, 
  ErfasstAm,
  ErfasstVon,
  Bemerkung,
  DokuId,
  DateiPfadOri
FROM 
  `T_Dokumente`
WHERE
  UDVBezeichnerPfad = ''^UDVBezeichnerPfad''
ORDER BY 
  Ordner asc, 
  ErstelltAm desc, 
  DokuId asc','^UDVBezeichnerPfad = Platzhalter')
#
INSERT INTO `T_Parameter_Allgemein` (`ParaName`,`ParaWert`,`Bemerkung`) VALUES ('DataGrid > SQL','SELECT 
  DokuId,
  Ordner,
  Bezeichnung,
  Aufnahmedatum, 
  ErstelltAm, 
  ErfasstAm,
  ErfasstVon,
  Bemerkung,
  DateiName,
  DateiPfadOri
FROM 
  `T_Dokumente`
WHERE
  UDVBezeichnerPfad = ''^UDVBezeichnerPfad''
ORDER BY 
  Ordner asc, 
  Aufnahmedatum desc, 
  ErstelltAm desc, 
  DokuId asc',NULL)
#
INSERT INTO `T_Parameter_Allgemein` (`ParaName`,`ParaWert`,`Bemerkung`) VALUES ('DokuHinzu > DateiFilter','Alle Dateien (*.*)|*.*|Bilder (*.bmp, *.gif,  *.jpeg, *.jpg, *.png, *.tif, *.wmf)|*.bmp;*.gif;*.jpeg;*.jpg;*.png;*.tif;*.wmf|PDF (*.pdf)|*pdf|DWF (*.dwf)|*dwf|Videos (*.avi, *.mpg, *.wmv)|*.avi;*.mpg;*.wmv|Musik (*.wma)|*.wma|Excel-Dateien (*.xls, *.xlsx)|*.xls;*.xlsx','Filter beim DateiÖffnen')#
INSERT INTO `T_Parameter_Allgemein` (`ParaName`,`ParaWert`,`Bemerkung`) VALUES ('Dokumente > Extensionen','bmp,gif,jpeg,jpg,png,tif,wmf,pdf,dwf,avi,mpg,wmv,wma,xls,xlsx','zulässige Extensionen')#
INSERT INTO `T_Parameter_Allgemein` (`ParaName`,`ParaWert`,`Bemerkung`) VALUES ('Dokumente > Originale > löschen','ja','ja oder nein: Originale nach dem Einfügen löschen')#
INSERT INTO `T_Parameter_Allgemein` (`ParaName`,`ParaWert`,`Bemerkung`) VALUES ('Parameter > Version','3','27.04.2012 09:49:52')
#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (1,'DateiName','Dateiname in der Dokumentenverwaltung',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (2,'Ordner','Ordnerstruktur',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (3,'Bezeichnung','Bezeichnung des Dokuments',1,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (4,'ErstelltAm','Datum der Erzeugung des Dokuments',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (5,'ErfasstAm','Datum der Erfassung des Dokuments',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (6,'ErfasstVon','Name des Erfassers',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (7,'Bemerkung','Bemerkung',1,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (8,'DokuId','eindeutige Kennung des Dokuments',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (9,'DateiPfadOri','Dateipfad des Originals',0,0)#
INSERT INTO `T_Parameter_Feldnamen` (`ID`,`FeldName`,`FeldBeschreibung`,`editierbar`,`sichtbar`) VALUES (10,'Aufnahmedatum','Aufnahmedatum des Bilds',0,0)
";
                    // Whether creation worked is decided by the File.Exists test that follows, not
                    // by the return value here.
                    MdbErstellen(m_ReferenzDokuVwgMdb, _SQL);
                }

                // Verbindung zur doku-Vwg-MDB herstellen, der eben erzeugten wie einer schon vorhandenen
                // (sonst prüft ParameterVersionReferenzDokuVwgPruefen unten ohne Verbindung)
                if (File.Exists(m_ReferenzDokuVwgMdb))
                {
                    // In this default case the connection string is built directly from
                    // m_JetProvider, not through GibVerbindungsStringParameterMdb as in the
                    // configured case.
                    Verbindung = $"{m_JetProvider};Data Source={m_ReferenzDokuVwgMdb};Persist Security Info=False";

                    m_DBReferenzDoku.FehlerMeldungAusgeben = false;

                    Ergebnis = m_DBReferenzDoku.Verbinden(Verbindung);
                    m_DBReferenzDoku.FehlerMeldungAusgeben = true;

                    // Only a failed connect clears the path, which hides the button further down.
                    if (!Ergebnis) m_ReferenzDokuVwgMdb = "";
                }
                else
                {
                    m_ReferenzDokuVwgMdb = "";
                }
            }

            // An empty reference path, left by any failure above, disables the reference documents
            // button; otherwise the reference database's version parameters are checked.
            if (m_ReferenzDokuVwgMdb == "")
            {
                // ReferenzDokumentenverwaltung erst gar nicht anzeigen
                bnTabellenDokumente.Enabled = false;
            }
            else
            {
                // Versionsparameter in ReferenzDokuVwg prüfen und ggf. alles hinzufügen
                ParameterVersionReferenzDokuVwgPruefen();
            }
            #endregion

            if(_logger.IsDebugEnabled)
                _logger.Debug("Prüfe Stand der Parameter-Versionen");
            #region Versionsprüfung

            // Versionsparameter in cvUDV prüfen und ggf. alles hinzufügen
            Ergebnis = ParameterVersionProgrammPruefen();

            // Versionsparameter in cvUDV_Kunde prüfen und ggf. alles hinzufügen
            if (!ParameterVersionKundePruefen())
            {
                // A failed update of the customer database is only reported, and loading
                // continues.
                MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Die Kunden MDB konnte nicht aktualisiert werden!"));
            }
            #endregion

            // Tags
            var TagVerwenden = string.Empty;
            GibParAllg("Marker verwenden", ref TagVerwenden, false);
            // ToUpper without Trim means "ja", "True" and "1" switch markers on, while " ja" with
            // a leading space does not.
            _tagManager.Aktiviert = TagVerwenden.ToUpper().In("JA", "TRUE", "1");

            var TagSpaltenname = string.Empty;
            GibParAllg("Marker Spaltenname", ref TagSpaltenname, false);
            // The marker column name keeps its existing value unless a non-empty name is
            // configured.
            if (!string.IsNullOrEmpty(TagSpaltenname))
            {
                _tagManager.SpaltenName = TagSpaltenname;
            }

            // The two marker buttons and their separator follow the activation flag.
            btnTagsAktivieren.Visible = _tagManager.Aktiviert;
            btnTagsUebernehmen.Visible = _tagManager.Aktiviert;
            toolStripSeparatorTags.Visible = _tagManager.Aktiviert;

            #region Tabellencache parametrieren
            var TabellenCacheVerwenden = string.Empty;
            GibParAllg("Tabellencache verwenden", ref TabellenCacheVerwenden, false);
            m_tabellenCachen = TabellenCacheVerwenden.ToUpper().In("JA", "TRUE", "1");

            if (m_tabellenCachen)
            {
                var _tabellenCacheMindestladedauer = string.Empty;
                // The minimum loading time is read only when the cache is on and the value parses
                // as an integer; otherwise m_tabellenCacheMindestladezeitInMs keeps its current
                // value.
                if (GibParAllg("Tabellencache Mindestladedauer", ref _tabellenCacheMindestladedauer, false) && int.TryParse(_tabellenCacheMindestladedauer, out var mindestLadedauer))
                {
                    m_tabellenCacheMindestladezeitInMs = mindestLadedauer;
                }
            }

            StatusTabellenCache.Visible = m_tabellenCachen;
            #endregion

            #region Datagrid und Schaltflächen einrichten

            // The item at index 4 of the property window's toolbar is removed; RemoveAt throws if
            // the toolbar holds fewer than five items at this point.
            EigFen.ToolStrip.Items.RemoveAt(4);

            dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(235, 240, 255);

            // Spaltenauswahl für das Datagrid
            var spaltenAuswahl = new DataGridViewColumnSelector(dataGridView1);
            // The column selector is attached to the grid and given both context menus, the one
            // for the table body and the one for the column headers.
            spaltenAuswahl.MaxHeight = 200;
            spaltenAuswahl.Width = 200;
            spaltenAuswahl.m_ContextMenuTabelle = contextMenuDataGrid;
            spaltenAuswahl.m_ContextMenuKopfzeile = contextMenuSpaltenueberschrift;

            // The record buttons of the property window are wired up only here, so after an early
            // return above they do not react.
            bnDatensatzNeu.Click += bnDatensatzNeu_Click;
            bnDatensatzOk.Click += bnDatensatzOk_Click;
            bnDatensatzVerwerfen.Click += bnDatensatzVerwerfen_Click;
            bnExcelEigFen.Click += bnExcelEigFen_Click;
            bnDokuVwg.Click += bnDokuVwg_Click;

            #endregion

            #region Tabellenbaum aufbauen

            if(_logger.IsDebugEnabled)
                _logger.Debug("Vor BaumTabellenAufbauen()");
            // The start table from the favourites, empty when none is set, is passed to the tree
            // build.
            Ergebnis = BaumTabellenAufbauen(starttabelle);
            if(_logger.IsDebugEnabled)
                _logger.Debug("BaumTabellenAufbauen() beendet");

            #endregion

            #region Fachschale und mobile UDV

            // The Fachschale status item shows the Fachschale name, and it is hidden when no name
            // is set.
            if (m_cvFachschale != "")
            {
                Fachschale.Visible = true;
                Fachschale.Text = m_cvFachschale;
            }
            else
            {
                Fachschale.Visible = false;
            }

            if (m_fgUdvMobil)
            {
                StatusMobil.Visible = true;
                btnUdvMobilRückExportieren.Visible = true;
                btnUdvMobilTextGrössen.Visible = true;

                // In the mobile variant, sizes from the user settings replace the fonts chosen
                // above for the table tree, grid, property window and structure tree, each only
                // when greater than zero and each with a fixed sans-serif font; the mobile timer
                // then starts.
                if (Properties.Settings.Default.MobileUDV_Textgroesse_Themenbaum > 0f)
                {
                    BaumTabellen.Font = new Font("Microsoft Sans Serif", Properties.Settings.Default.MobileUDV_Textgroesse_Themenbaum);
                }
                if (Properties.Settings.Default.MobileUDV_Textgroesse_Tabelle > 0f)
                {
                    dataGridView1.Font = new Font("Microsoft Sans Serif", Properties.Settings.Default.MobileUDV_Textgroesse_Tabelle);
                }
                if (Properties.Settings.Default.MobileUDV_Textgroesse_EigFen > 0f)
                {
                    EigFen.Font = new Font("Microsoft Sans Serif", Properties.Settings.Default.MobileUDV_Textgroesse_EigFen);
                }
                if (Properties.Settings.Default.MobileUDV_Textgroesse_Strukturbaum > 0f)
                {
                    BaumStruktur.Font = new Font("Microsoft Sans Serif", Properties.Settings.Default.MobileUDV_Textgroesse_Strukturbaum);
                }

                ResumeLayout(true);
                timerUdvMobil.Start();
            }
            else
            {
                StatusMobil.Visible = false;
                btnUdvMobilRückExportieren.Visible = false;
            }

            // For projects whose name contains RÜV or Rückbau-DIG (case-insensitive), the version
            // status item is shown and SetzeVersion gets Basis or Voll according to
            // m_fgBasisVersion.
            if (Regex.IsMatch(m_Projekt, "RÜV|Rückbau-DIG", RegexOptions.IgnoreCase))
            {
                StatusBasisVersion.Visible = true;
                if (m_fgBasisVersion)
                {
                    SetzeVersion(Version.Basis);
                }
                else
                {
                    SetzeVersion(Version.Voll);
                }
            }
            else
            {
                StatusBasisVersion.Visible = false;
            }

            #endregion

            #region Rechteverwaltung

            if (m_fgAKSRechteVwg)
            {
                // The rights checks run against the "Rechte" data source. The previous data source
                // from m_TabellenInfo is remembered and reconnected at the end, whether or not the
                // switch worked.
                var bisherigeDatenQuelle = m_TabellenInfo.DatenQuelle;
                if (DatenQuelleVerbinden("Rechte"))
                {
                    var rechteVwg = new RechteVwg(this);

                    // Fehlerhafte Sichten bereinigen
                    var fgBereinigt = false;
                    // Faulty views are cleaned only after BereinigungenDurchfuehren has succeeded;
                    // when it fails, loading is aborted and the window closes.
                    if (rechteVwg.FehlerhafteSichtenVorhanden())
                    {
                        if (!BereinigungenDurchfuehren(rechteVwg))
                        {
                            MeldungsFenster.Zeigen("Bereinigung kann nicht durchgeführt werden! Der Vorgang wird abgebrochen.");
                            m_DBPara?.Schliessen();
                            // Close from inside Load does not stop this method, so it returns
                            // right after closing has been requested.
                            UDVSchliessen(CloseReason.None);
                            Close();
                            return;
                        }
                        else
                        {
                            fgBereinigt = true;
                        }
                    }

                    if (fgBereinigt && !rechteVwg.SichtenFehlerBereinigen())
                    {
                        MeldungsFenster.Zeigen("Fehlerhafte Sichten konnten nicht bereinigt werden!");
                    }

                    // Projektverknüpfungen prüfen
                    var fgVerknuepfungenFehlen = false;
                    // PruefeVerknuepfungen answers "JA" when projects lack links and "FEHLER" when
                    // the check itself failed; any other answer counts as nothing missing.
                    var pruefErgebnis = rechteVwg.PruefeVerknuepfungen();
                    if (pruefErgebnis == "JA")
                    {
                        fgVerknuepfungenFehlen = true;
                    }
                    else if (pruefErgebnis == "FEHLER")
                    {
                        MeldungsFenster.Zeigen("Projektverknüpfungen konnten nicht ermittelt werden!");
                    }

                    var fgPfadeAnpassen = false;
                    // Paths are adjusted only when links are missing and the user answers Yes.
                    // BereinigungenDurchfuehren runs first unless it already ran for the views,
                    // and its failure again aborts loading.
                    if (fgVerknuepfungenFehlen && MessageBox.Show("Es existieren Projekte mit fehlenden Verknüpfungen zu externen Datenbanken!\r\n\r\nMöchten Sie die Pfade global anpassen?", "Projekt-Verknüpfungen", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        if (!fgBereinigt)
                        {
                            if (!BereinigungenDurchfuehren(rechteVwg))
                            {
                                MeldungsFenster.Zeigen("Bereinigung kann nicht durchgeführt werden! Der Vorgang wird abgebrochen.");
                                m_DBPara?.Schliessen();
                                UDVSchliessen(CloseReason.None);
                                Close();
                                return;
                            }
                            else
                            {
                                fgPfadeAnpassen = true;
                            }
                        }
                        else
                        {
                            fgPfadeAnpassen = true;
                        }
                    }

                    if (fgPfadeAnpassen && !rechteVwg.PfadeAnpassen(null))
                    {
                        MeldungsFenster.Zeigen("Pfade konnten nicht global angepasst weredn!");
                    }

                    // Once connected, theme and global-rights reconciliation always run, each with
                    // its own failure message.
                    if (!rechteVwg.ThemenAbgleichen())
                    {
                        MeldungsFenster.Zeigen("Themen konnten nicht abgeglichen werden!");
                    }

                    if (!rechteVwg.GlobaleRechteAbgleichen())
                    {
                        MeldungsFenster.Zeigen("Die globalen Rechte konnten nicht abgeglichen werden!");
                    }
                }
                else
                {
                    MeldungsFenster.Zeigen("Es war keine Verbindung zur Datenquelle \"Rechte\" möglich! Die Verknüpfungen zu den externen Datenquellen konnten nicht abgeglichen werden!");
                }

                DatenQuelleVerbinden(bisherigeDatenQuelle);
            }

            #endregion

            #region DB-Rechte setzen

            var dbRechteAusfuehren = "0";
            GibParAllg("DB Rechte > Ausführen > Bei UDV Start", ref dbRechteAusfuehren, false);
            // With "Bei UDV Start" set to 1, JA or TRUE, all database rights are set on every
            // start; otherwise the one-time setting is checked, which runs the same step and then
            // calls SetzeParameterZurueck.
            if (dbRechteAusfuehren.ToUpper().Trim() == "1" || dbRechteAusfuehren.ToUpper().Trim() == "JA" || dbRechteAusfuehren.ToUpper().Trim() == "TRUE")
            {
                if(_logger.IsDebugEnabled)
                    _logger.Debug("Setze DB-Rechte");
                new DBRechteAlleSetzen(m_MDBParaPfad).Ausfuehren();
            }
            else
            {
                var dbRechteEinmalig = "0";
                GibParAllg("DB Rechte > Ausführen > Bei UDV Start (einmalig)", ref dbRechteEinmalig, false);
                if (dbRechteEinmalig.ToUpper().Trim() == "1" || dbRechteEinmalig.ToUpper().Trim() == "JA" || dbRechteEinmalig.ToUpper().Trim() == "TRUE")
                {
                    if(_logger.IsDebugEnabled)
                        _logger.Debug("Setze DB-Rechte");
                    var dbRechte = new DBRechteAlleSetzen(m_MDBParaPfad);
                    dbRechte.Ausfuehren();
                    dbRechte.SetzeParameterZurueck();
                }
            }

            #endregion

            try
            {
                // From here on, assemblies that .NET cannot find are resolved through the UDV
                // folder. Code that loaded before this point does not benefit from it.
                // Program.Main meldet den Handler schon beim Start an: nicht doppelt eintragen
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyAusUDVOrdnerLaden;
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyAusUDVOrdnerLaden;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
            }

            #region Referenzdokumente abgleichen

            // Reference document links are reconciled only when m_fgSYVELIO is not set and the
            // parameter database holds at least one link.
            if (!m_fgSYVELIO && AnzahlRefVerknuepfungen() > 0)
            {
                var abgleichAktiv = "0";
                GibParAllg("ReferenzDokuVwg > Abgleich > Aktiv", ref abgleichAktiv, false);
                // The "Abgleich > Aktiv" parameter is set to "1" for the length of the run and
                // back to "0" afterwards, and the run is skipped while it already reads 1, TRUE or
                // JA.
                if (abgleichAktiv.ToUpper().Trim() != "1" && abgleichAktiv.ToUpper().Trim() != "TRUE" && abgleichAktiv.ToUpper().Trim() != "JA")
                {
                    SetzeRefDokAbgleichParameter("1");

                    var refDokSqls = new List<string>();
                    foreach (var verknuepfung in HoleRefDokVerknuepfungen())
                    {
                        // A link with no document entry and action "Einfügen" is inserted, an
                        // existing entry with action "Löschen" is deleted, and every other
                        // combination is left alone. Example: a "Löschen" link for a file with no
                        // matching row adds no statement.
                        if (!RefDokVerknuepfungVorhanden(verknuepfung))
                        {
                            if (verknuepfung.m_Aktion == "Einfügen")
                            {
                                refDokSqls.Add($"INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad) VALUES('{verknuepfung.m_DateiName.AlsTextFuerSql()}', '{verknuepfung.m_UDVBezeichnerPfad.AlsTextFuerSql()}')");
                            }
                        }
                        else if (verknuepfung.m_Aktion == "Löschen")
                        {
                            refDokSqls.Add($"DELETE FROM T_Dokumente WHERE DateiName = '{verknuepfung.m_DateiName.AlsTextFuerSql()}' AND UDVBezeichnerPfad = '{verknuepfung.m_UDVBezeichnerPfad.AlsTextFuerSql()}'");
                        }
                    }

                    // The statements go to whichever document connection is active, the
                    // alternative data source or the Access database; the link table in the
                    // parameter database is emptied only when SQLsAusfuehren reports success.
                    var refDokAusgefuehrt = m_fgDokuAlternativ
                        ? SQLsAusfuehren(m_DBDokuAlternativ, refDokSqls)
                        : SQLsAusfuehren(m_DBDoku, refDokSqls);
                    if (refDokAusgefuehrt)
                    {
                        SQLAusfuehren(m_DBPara, "DELETE FROM T_Vwg_Referenzdokumente_Verknuepfungen");
                    }

                    SetzeRefDokAbgleichParameter("0");
                }
            }

            #endregion

            // The row-header double click is hooked only now, after grid, tree and tables have
            // been set up.
            m_DataGrid.RowHeaderMouseDoubleClick += Standardsonderfunktion;

            #region Farbschema parametrieren

            var farbschemaMaxZeilen = "5000";
            GibParAllg("Farbschema > Maximale Zeilen", ref farbschemaMaxZeilen, false);
            // int.TryParse writes 0 into the field when parsing fails, so the default is assigned
            // again: "abc" gives 5000 rows here and 1000 for the scroll timer below.
            if (!int.TryParse(farbschemaMaxZeilen, out m_FarbschemaZeilenGrenzwert))
            {
                m_FarbschemaZeilenGrenzwert = 5000;
            }

            var farbschemaScrollTimer = "1000";
            GibParAllg("Farbschema > Scroll Timer", ref farbschemaScrollTimer, false);
            if (!int.TryParse(farbschemaScrollTimer, out m_ScrollTimerZeit))
            {
                m_ScrollTimerZeit = 1000;
            }

            #endregion

            m_DateiVerschluesselung = new DateiVerschluesselung(this);

            // A failure to fetch the data sources is reported but does not stop loading.
            if (!HoleAlleDatenquellen())
            {
                MeldungsFenster.Zeigen("Datenquellen konnten nicht geholt werden!");
            }

            #region Abgleich Kunde

            var abgleichKundeAktiv = "1";
            GibParAllg("Abgleich Kunde > Aktiv", ref abgleichKundeAktiv, false);
            // The value is compared as it stands, without ToUpper or Trim: "1", "TRUE" and "JA"
            // run the reconciliation, while "true" or "ja" do not. The preset "1" applies if the
            // read leaves it unchanged.
            if (abgleichKundeAktiv == "1" || abgleichKundeAktiv == "TRUE" || abgleichKundeAktiv == "JA")
            {
                if (!new AbgleichKunde(this).AutomatischAusfuehren())
                {
                    MeldungsFenster.Zeigen("Tabellenabgleich konnte nicht durchgeführt werden!");
                }
            }

            #endregion

            toolTipController1.SetToolTip(splitContainerBaumtabellen, m_Dol.Ueb("UDV", "Trenner klicken zum Ausblenden des Suchbereichs"));

            // Popup der Suche im Tabellenbaum vorab erzeugen
            typeof(PopupBaseEdit).GetMethod("GetPopupForm", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sleSucheInTabellenbaum, null);

            // The update check runs only when the application settings entry parses as true, and
            // it runs as a thread-pool task, so Load finishes without waiting for it and
            // exceptions inside the task do not reach this method.
            if (bool.TryParse(AssemblyHelfer.LiesAppSettingsEintrag("Auf Updates prüfen", typeof(FormHaupt)), out var aufUpdatesPruefen) && aufUpdatesPruefen)
            {
                Task.Run(() =>
                {
                    LanlaNix.UpdaterProzess.StarteUpdateChecker();
                });
            }

            if(_logger.IsDebugEnabled)
                _logger.Debug("Ende FormHaupt_Load()");
        }
        #endregion
        #endregion
    }
}
