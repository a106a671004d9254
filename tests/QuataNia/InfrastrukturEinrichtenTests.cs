/*
 * Sets up an Oracle data source "TK", plus its ".NET" twin that the created tables read, in the
 * parameter database. The main window opens on the data source table, and the tests drive the
 * setup dialogs for copper, LWL and the empty-duct administration. The results are checked as
 * Oracle tables listed from PostgreSQL's information_schema, as UDV table, field, reference and
 * special-function counts, and as structure entries. Einrichtungsfenster opens a setup dialog and
 * fills in the structure code, and LWLEinrichten also enters the project "Netz" and presses OK.
 * LWLNetz and KupferNachLWL build on these helpers to prepare data for the route, splitter,
 * splice-export and copper-table tests. _parameter is set by Anlegen and read by Anzahl, so
 * Anlegen must run first.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Kupfer: Infrastruktur einrichten" über den Verteiler der Sonderfunktionen auf der UDV-Tabelle der Datenquellen
    /// (Oracle-Ersatz auf dem lokalen PostgreSQL): das Einrichtungsfenster legt für die gewählte Datenquelle die
    /// Oracle-Tabellen, die UDV-Tabellen mit Feldern, die Struktur unter dem Strukturcode und die Parameter an; ohne den
    /// Strom-Benutzer wird gemeldet und nichts angelegt. "LWL: Infrastruktur einrichten" legt ebenso Oracle-Tabellen und
    /// -Funktionen, Hauptprojekt, Auswahlfelder, Farbcodes, Reihenfolge und die UDV-Einträge an (ohne Hauptprojekt
    /// nichts), "Leerrohrverwaltung einrichten" die UDV-Tabellen, Sonderfunktionen, Referenzen und die Struktur (ohne
    /// Strom-Benutzer nichts). Ohne das Herstellerrecht (m_fgSYVELIO) wird das gemeldet; die Einrichtungen laufen ohne Log.
    /// Auf der eingerichteten LWL-Infrastruktur listet "LWL: kürzester Weg" die Strecke, "LWL: Splitter: Dienst auflegen" legt
    /// Splitterausgänge auf Steckplätze, und die IMS-Migrationen tragen die Unterdienste eines Multiplexdienstes ein.
    /// </summary>
    public class InfrastrukturEinrichtenTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the parameter database, set by Anlegen. Anzahl and the structure queries read
        /// from this file.
        /// </summary>
        private string _parameter;

        /// <summary>
        /// Einrichtungsfenster für die gewählte Oracle-Datenquelle "TK", Strukturcode 20 (oder strukturcode).
        /// </summary>
        private Form Einrichtungsfenster(syneVo.FormHaupt form, string titel, string strukturcode = "20")
        {
            // Write mode is entered before running, and each call opens a new setup dialog.
            Schreibmodus(form);
            // The function name is the first word of the title plus ": Infrastruktur einrichten".
            // For example, "Kupfer Infrastruktur einrichten" gives "Kupfer: Infrastruktur
            // einrichten".
            Assert.True(Sonderfunktion(form, titel.Substring(0, titel.IndexOf(' ')) + ": Infrastruktur einrichten"));
            // The dialog is still open when the dispatcher returns. Single() requires exactly one
            // open window with that title.
            Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Text == titel);
            // The last empty, editable text box takes the structure code. This depends on the
            // order of the controls in the dialog.
            Steuerelemente(fenster).OfType<TextBox>().Last(t => t.Text == "" && !t.ReadOnly).Text = strukturcode;
            return fenster;
        }

        /// <summary>
        /// "LWL: Infrastruktur einrichten" über seinen Dialog mit dem Projekt "Netz"; gibt den Dialog zurück.
        /// </summary>
        private Form LWLEinrichten(syneVo.FormHaupt form, string strukturcode = "20")
        {
            Form fenster = Einrichtungsfenster(form, "LWL Infrastruktur einrichten", strukturcode);
            // The first empty, editable text box takes the project name. The last one already
            // holds the structure code, so the two boxes cannot collide.
            Steuerelemente(fenster).OfType<TextBox>().First(t => t.Text == "" && !t.ReadOnly).Text = "Netz";
            Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            // The dialog is returned so the caller can check whether it closed after OK.
            return fenster;
        }

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // An existing table is created first. It must still be listed after any setup, and it
            // is the only table listed when nothing was created.
            OracleSql("CREATE TABLE T_VORHANDEN (ID NUMBER(10))");
            // Die eingerichteten UDV-Tabellen lesen die Datenquelle "<DB-Benutzer>.NET".
            ParameterDatenbank(OracleDatenquelle("TK") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('" + OracleBenutzer + ".NET', 'OraTest', 'ORCL', '" + OracleBenutzer + "', 'kennwort');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(_parameter, "Datenquellen");
            // The selected row of the data source table names the source that the setup works on.
            Waehle(form, "Name", "TK");
            return form;
        }

        private int Anzahl(string sql)
        {
            // Parses the single cell of a COUNT query against the parameter database; the query
            // must return exactly one row.
            return int.Parse(AccessZeilen(_parameter, sql).Single()[0]);
        }

        private string[] OracleTabellen()
        {
            // The tables live in a PostgreSQL schema named after the lower-cased user, and
            // information_schema lists the names in lower case. The expected lists are therefore
            // lower case.
            return OracleZeilen("SELECT table_name FROM information_schema.tables WHERE table_schema = '" + OracleBenutzer.ToLowerInvariant() + "' ORDER BY 1").Select(z => z[0]).ToArray();
        }

        [Fact]
        public void KupferInfrastrukturWirdEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = Einrichtungsfenster(form, "Kupfer Infrastruktur einrichten");
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                // Ohne das Herstellerrecht wird gemeldet, die Einrichtung läuft ohne Log weiter.
                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                // After a successful setup the dialog is closed.
                Assert.DoesNotContain(fenster, Application.OpenForms.Cast<Form>());
                // The full list is compared, so any extra or missing table fails the test. The
                // pre-existing t_vorhanden is included.
                Assert.Equal(new[] { "t_cu_auswahlfelder", "t_cu_dienste", "t_cu_dienste_fasern", "t_cu_dienste_untergeordnet", "t_cu_dienste_verfolgen", "t_cu_kabel", "t_cu_kabel_fasern",
                                     "t_cu_knoten", "t_cu_rangier_felder", "t_cu_rangier_steckplaetze", "t_cu_rangier_steckplatz_verb", "t_cu_vwg_farbcode", "t_cu_vwg_reihenfolge", "t_vorhanden" }, OracleTabellen());
                // Exact count of the rows filled into the ordering table by the setup.
                Assert.Equal(702, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_CU_VWG_REIHENFOLGE")));
                // Counts the UDV table entries created under the Kupfer prefix.
                Assert.Equal(31, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Kupfer > %'"));
                // At least the fibre subtable got field definitions.
                Assert.True(Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Felder WHERE TabellenId = 'Telekomm > Kupfer > Kabel > Fasern'") > 0);
                // The structure entries form a tree under code 20. Group nodes such as 20.40 have
                // no table, which shows as an empty last part.
                Assert.Equal(new[] { "20|Kupfer-Infrastruktur|", "20.10|Knoten|Telekomm > Kupfer > Knoten", "20.20|Kabel|Telekomm > Kupfer > Kabel", "20.30|Dienste|Telekomm > Kupfer > Dienste",
                                     "20.40|Verwaltung|", "20.40.10|Auswahlfelder|Telekomm > Kupfer > Auswahlfelder" },
                             AccessZeilen(_parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '20%' ORDER BY Struktur").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void OhneStromBenutzerWirdNichtsEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = Einrichtungsfenster(form, "Kupfer Infrastruktur einrichten");
                // The text box holding the database user is cleared. It is a required field marked
                // with *.
                Steuerelemente(fenster).OfType<TextBox>().First(t => t.Text == OracleBenutzer && !t.ReadOnly).Text = "";
                // Earlier messages are dropped so that only the validation message of this OK
                // press is checked.
                Meldungen.Clear();
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                // When validation fails the dialog stays open, and Oracle and the parameter tables
                // are left untouched.
                Assert.Contains(fenster, Application.OpenForms.Cast<Form>());
                Assert.Equal(new[] { "t_vorhanden" }, OracleTabellen());
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Kupfer > %'"));
                // The dialog is closed by hand here, because no successful OK closed it.
                fenster.Close();
                form.Close();
            }
        }

        /// <summary>
        /// Tabellen des Strom- und des Fachschalen-Benutzers (hier der Benutzer des Tests), die Kunden, Fördertatbestände und Kupfer-Kabel lesen.
        /// </summary>
        private void StromTabellen()
        {
            // Creates the tables of the power and domain-shell users that the LWL setup reads. The
            // LWL tests and KupferNachLWL call this before Anlegen.
            foreach (string t in new[] { "T_DESKRIPTOR (ENUM NUMBER(10), NAME VARCHAR2(50), WERT VARCHAR2(255))", "T_LAYER (LAYER_ID NUMBER(10), LAYERNAME VARCHAR2(255))",
                                         "T_ELEMENTE (ENUM NUMBER(10), TYP VARCHAR2(2), LAYER_ID NUMBER(10), PAR_T_01 VARCHAR2(50), PAR_D_01 VARCHAR2(50), PAR_D_02 NUMBER(10), PAR_D_03 NUMBER(10))",
                                         "T_RELATION (ENUM_MASTER NUMBER(10), ENUM_DETAIL NUMBER(10))", "T_LTGDEF (LBZ VARCHAR2(50), TYP VARCHAR2(50), QUERSCHNITT VARCHAR2(50), AUFBAU VARCHAR2(50))" })
                OracleSql("CREATE TABLE " + t);
        }

        [Fact]
        public void LWLInfrastrukturWirdEingerichtet()
        {
            StromTabellen();
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = LWLEinrichten(form);

                // Ohne das Herstellerrecht wird gemeldet, die Einrichtung läuft ohne Log weiter.
                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                Assert.DoesNotContain(fenster, Application.OpenForms.Cast<Form>());
                // Counts only tables with the t_lwl_ prefix; copper tables and pre-existing tables
                // are not counted.
                Assert.Equal(21, OracleTabellen().Count(t => t.StartsWith("t_lwl_")));
                // Checks that the database function created by the setup exists and returns the
                // expected value.
                Assert.Equal(2, System.Convert.ToInt32(OracleSql("SELECT LWL_FASER_INDEX(14) FROM DUAL")));
                // The project row gets the name typed into the dialog, "Netz".
                Assert.Equal("Netz", OracleSql("SELECT NAME FROM T_LWL_PROJEKTE"));
                Assert.Equal(702, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_LWL_VWG_REIHENFOLGE")));
                Assert.Equal(30, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > LWL > %'"));
                // Every created LWL table must have fields, so the number of distinct table ids in
                // the field list equals the table count.
                Assert.Equal(30, Anzahl("SELECT COUNT(*) FROM (SELECT DISTINCT TabellenId FROM T_Sachdaten_Felder WHERE TabellenId LIKE 'Telekomm > LWL > %')"));
                Assert.Equal(10, Anzahl("SELECT COUNT(*) FROM T_Untertabellen_Referenzen WHERE Id_Muttertabelle LIKE 'Telekomm > LWL > Netz > %'"));
                Assert.Equal(22, Anzahl("SELECT COUNT(*) FROM T_Vwg_Sonderfunktionen WHERE TabellenId LIKE 'Telekomm > LWL > %'"));
                // Jede Tabelle, auf die Sonderfunktionen, Untertabellen-Referenzen und Struktur zeigen, ist angelegt.
                Assert.Empty(AccessZeilen(_parameter, "SELECT TabellenId FROM T_Vwg_Sonderfunktionen WHERE TabellenId LIKE 'Telekomm > LWL%' " +
                                                      "UNION SELECT Id_Muttertabelle FROM T_Untertabellen_Referenzen WHERE Id_Muttertabelle LIKE 'Telekomm > LWL%' " +
                                                      "UNION SELECT Id_Untertabelle FROM T_Untertabellen_Referenzen WHERE Id_Untertabelle LIKE 'Telekomm > LWL%' " +
                                                      "UNION SELECT Tabelle FROM T_Tabellen_Struktur WHERE Tabelle LIKE 'Telekomm > LWL%' EXCEPT SELECT Id FROM T_Sachdaten_Tabellen"));
                // The LWL structure tree under 20. Group nodes 20.80 and 20.90 have no table, and
                // their children use three-level codes.
                Assert.Equal(new[] { "20|LWL-Infrastruktur|", "20.10|Projekte|Telekomm > LWL > Projekte", "20.20|Dienste|Telekomm > LWL > Netz > Dienste", "20.30|Kabel|Telekomm > LWL > Netz > Kabel",
                                     "20.40|Knoten|Telekomm > LWL > Netz > Knoten", "20.50|Strecken|Telekomm > LWL > Strecken", "20.80|Förderung|", "20.80.10|Anträge|Telekomm > LWL > Förderanträge",
                                     "20.80.20|Tatbestände|Telekomm > LWL > Fördertatbestände", "20.90|Verwaltung|", "20.90.10|Auswahlfelder|Telekomm > LWL > Auswahlfelder",
                                     "20.90.15|Farbcodes|Telekomm > LWL > Farbcodes", "20.90.20|Kunden|Telekomm > LWL > Kunden" },
                             AccessZeilen(_parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '20%' ORDER BY Struktur").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        /// <summary>
        /// Eingerichtetes LWL-Netz "Netz": Knoten 1–3 (Namen mit eigenem Zusatz), Kabel 1 (1–2) und 2 (2–3) mit je vier
        /// Fasern; im Knoten 1 ein Splitterfeld F1 mit vier Steckplätzen, in das der Splitter S1 (1x4) eingebaut ist.
        /// Hauptfenster auf den Knoten des Hauptprojekts.
        /// </summary>
        private syneVo.FormHaupt LWLNetz(string zusatz)
        {
            // The first window is used only for the setup and is closed before data is inserted.
            // The window returned at the end is a new one.
            using (syneVo.FormHaupt form = Anlegen())
            {
                LWLEinrichten(form);
                form.Close();
            }
            // The setup created exactly one project, and its GUID is used as ID_PROJEKT for every
            // node and cable.
            string p = OracleSql("SELECT ID_GUID FROM T_LWL_PROJEKTE").ToString();
            // zusatz is appended to the node names. This lets the route test pick its own export
            // out of older files in the temporary folder.
            OracleSql("INSERT INTO T_LWL_KNOTEN (ID_GUID, NUMMER, NAME, TYP, ID_PROJEKT) VALUES ('K1', 1, 'Zentrale " + zusatz + "', '1', '" + p + "'), " +
                      "('K2', 2, 'Schacht " + zusatz + "', '2', '" + p + "'), ('K3', 3, 'Kunde " + zusatz + "', '5', '" + p + "')");
            // Two cables, K1→K2 at 120 m and K2→K3 at 80 m, each with 4 fibres.
            OracleSql("INSERT INTO T_LWL_KABEL (ID_GUID, NUMMER, ID_KNOTEN_VON, ID_KNOTEN_NACH, LAENGE, ANZ_FASERN, ID_PROJEKT) VALUES ('C1', 1, 'K1', 'K2', 120, 4, '" + p + "'), ('C2', 2, 'K2', 'K3', 80, 4, '" + p + "')");
            // A cross join with the ordering numbers creates fibres up to ANZ_FASERN. For C1 that
            // gives ids C1-1 to C1-4 with numbers 1 to 4.
            OracleSql("INSERT INTO T_LWL_KABEL_FASERN (ID_GUID, NUMMER, ID_KABEL) SELECT k.ID_GUID || '-' || r.NUMMERN, r.NUMMERN, k.ID_GUID FROM T_LWL_KABEL k, T_LWL_VWG_REIHENFOLGE r WHERE r.NUMMERN <= k.ANZ_FASERN");
            OracleSql("INSERT INTO T_LWL_RANGIER_FELDER (ID_GUID, ID_KNOTEN, NAME, TYP, ANZ_STECKPLAETZE) VALUES ('F1', 'K1', 'Splitterfeld', '7', 4)");
            // Splitter S1 sits in node K1 and has 4 outputs. The next two statements create its
            // outputs and the field's slots with the same numbering.
            OracleSql("INSERT INTO T_LWL_SPLITTER (ID_GUID, ID_KNOTEN, NAME, ANZ_AUSGAENGE) VALUES ('S1', 'K1', 'S1', 4)");
            OracleSql("INSERT INTO T_LWL_SPLITTER_AUSGAENGE (ID_GUID, ID_SPLITTER, NUMMER) SELECT 'S1-' || NUMMERN, 'S1', NUMMERN FROM T_LWL_VWG_REIHENFOLGE WHERE NUMMERN <= 4");
            // Every slot of F1 points to splitter S1, so the splitter function can offer its
            // outputs for these slots.
            OracleSql("INSERT INTO T_LWL_RANGIER_STECKPLAETZE (ID_GUID, ID_RANGIER_FELD, NUMMER, ID_SPLITTER) SELECT 'F1-' || NUMMERN, 'F1', NUMMERN, 'S1' FROM T_LWL_VWG_REIHENFOLGE WHERE NUMMERN <= 4");
            return Hauptfenster(_parameter, "Telekomm > LWL > Netz > Knoten");
        }

        /// <summary>
        /// Wählt die Zeilen, deren Spalte mit der Überschrift spalte einen der Werte hat.
        /// </summary>
        private static void WaehleAlle(syneVo.FormHaupt form, string spalte, params string[] werte)
        {
            // The column is found by caption, and First() takes the leftmost column with that
            // caption.
            int index = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == spalte).Index;
            form.m_DataGrid.ClearSelection();
            // Every row is assigned a selection state: true only for the listed values, and never
            // for the new row.
            foreach (DataGridViewRow z in form.m_DataGrid.Rows)
                z.Selected = !z.IsNewRow && werte.Contains(System.Convert.ToString(z.Cells[index].Value));
        }

        [Fact]
        public void LWLKuerzesterWegListetDieStrecke()
        {
            // Eight hexadecimal characters from a new GUID make the node names unique to this run.
            string zusatz = System.Guid.NewGuid().ToString("N").Substring(0, 8);
            // Going back one second keeps an export file written in the same second as the start
            // from being filtered out.
            System.DateTime beginn = System.DateTime.Now.AddSeconds(-1);
            using (syneVo.FormHaupt form = LWLNetz(zusatz))
            {
                // Nodes 1 and 3 are the start and end of the route.
                WaehleAlle(form, "Nummer", "1", "3");
                DialogBedienen = d =>
                {
                    // The dialog asks how many fibres must be free. Both cables have 4 free
                    // fibres, so 2 leaves both of them usable.
                    Steuerelemente(d).OfType<TextBox>().Single(t => t.Name == "tbFreieFasern").Text = "2";
                    Steuerelemente(d).OfType<Button>().Single(b => b.Name == "bnOk").PerformClick();
                };

                Assert.True(Sonderfunktion(form, "LWL: kürzester Weg"));

                // die Ergebnisliste (3. SQL: Ergebnisse) als Excel-XML: nach den Spaltenüberschriften je Kabel der Strecke eine Zeile
                string liste = Directory.GetFiles(Path.Combine(Path.GetTempPath(), "cvUDV"), "LWL optimale Strecke*.xml")
                    .Where(d => File.GetLastWriteTime(d) >= beginn).Select(File.ReadAllText).Single(t => t.Contains(zusatz));
                // Takes the text of each ss:Data element. Cells with inner markup or no text give
                // an empty string.
                var zellen = System.Text.RegularExpressions.Regex.Matches(liste, "<ss:Data[^>]*>([^<]*)").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
                // The comparison starts at the header "lfde. Nr", skipping anything before it.
                // KABELTYP is empty because the cables were inserted without a type.
                Assert.Equal(new[] { "lfde. Nr", "von Knoten", "nach Knoten", "KABELNUMMER", "KABELTYP", "Kabellänge (m)", "Fasern frei", "Fasern gesamt", "Fasern belegt", "Fasern defekt", "Fasern verfügbar",
                                     "1", "1 - Zentrale " + zusatz, "2 - Schacht " + zusatz, "1", "", "120", "4", "4", "0", "0", "1,2,3,4",
                                     "2", "2 - Schacht " + zusatz, "3 - Kunde " + zusatz, "2", "", "80", "4", "4", "0", "0", "1,2,3,4" }, zellen.Skip(zellen.IndexOf("lfde. Nr")));
                // die Liste zeigt der Excel-Ersatz in einem eigenen Fenster
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) f.Close();
                form.Close();
            }
        }

        [Fact]
        public void LWLSplitterausgaengeAufSteckplaetzeLegen()
        {
            // The suffix "S" only tags the node names. This test does not filter export files.
            using (syneVo.FormHaupt form = LWLNetz("S"))
            {
                // die Steckplätze des Splitterfelds, wie sie der Objektbaum unter dem Knoten 1 öffnet
                Oeffnen(form, "Telekomm > LWL > Knoten > Splitter > Steckplätze", "F1");
                // Write mode is needed for the function to change slots.
                Schreibmodus(form);
                // Selects slots 1 and 2. The function is expected to place one splitter output on
                // each selected slot.
                WaehleAlle(form, "Steckplatz: Nummer", "1", "2");
                var ausgaenge = new System.Collections.Generic.List<string>();
                DialogBedienen = d =>
                {
                    // Records the outputs offered in the combo box before confirming, so all of
                    // them can be checked afterwards.
                    ausgaenge.AddRange(Steuerelemente(d).OfType<ComboBox>().Single(c => c.Name == "cbSplitterAusgang").Items.Cast<string>());
                    Steuerelemente(d).OfType<Button>().Single(b => b.Name == "bnOk").PerformClick();
                };

                Assert.True(Sonderfunktion(form, "LWL: Splitter: Dienst auflegen"));

                // All four outputs of S1 are offered, because none is in use yet.
                Assert.Equal(new[] { "1", "2", "3", "4" }, ausgaenge);
                Assert.Equal(new[] { "2 Ausgänge aufgelegt!" }, Meldungen);
                // Slots 1 and 2 get outputs S1-1 and S1-2 in ID_FASER_LINKS in order. Slots 3 and
                // 4 stay empty.
                Assert.Equal(new[] { "1|S1-1", "2|S1-2", "3|", "4|" },
                             OracleZeilen("SELECT NUMMER, ID_FASER_LINKS FROM T_LWL_RANGIER_STECKPLAETZE ORDER BY NUMMER").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void LWLSpleissExportZeigtDieKassettenfaser()
        {
            using (syneVo.FormHaupt form = LWLNetz("K"))
            {
                // Cassette 2, fibre 5 is set on slot 1 only.
                OracleSql("UPDATE T_LWL_RANGIER_STECKPLAETZE SET NR_KASSETTE = 2, NR_KASSETTE_FASER = 5 WHERE NUMMER = 1");
                // das SQL des Spleißmodul-Exports, wie der Export es für das Feld F1 einsetzt: Kassette und Kassettenfaser
                string sql = AccessZeilen(_parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'Excel-Export > Spleißmodule > SQL'").Single()[0];
                // The placeholder ^MutterId is replaced by the quoted field id 'F1'. Columns six
                // and seven of the result must contain the pair 2|5.
                Assert.Contains("2|5", OracleZeilen(sql.Replace("^MutterId", "'F1'")).Select(z => z[5] + "|" + z[6]));
                form.Close();
            }
        }

        [Fact]
        public void IMSMigrationenLegenDieUnterdiensteInDerEinrichtungAn()
        {
            // IMS-Knoten A und B mit je einem Kupfer- und LWL-Kabel; am Anschluss 3 von A liegen "MUX 1" und "Kunde X"
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN_BELEG (ID_KNOTEN NUMBER(10), BEZEICHNUNG VARCHAR2(255), ENDVERSCHLUSS VARCHAR2(50), ANSCHLUSSNR VARCHAR2(20), DIENST VARCHAR2(50))");
            // Port 3 of node A carries two services, "MUX 1" and "Kunde X". Node B carries a
            // single service.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES (1, 'A', 'E1', '3', 'MUX 1'), (1, 'A', 'E1', '3', 'Kunde X'), (2, 'B', 'E2', '1', 'D2')");
            // Both networks get the same nodes A and B, so each cable's VON and NACH resolve in
            // either network.
            foreach (string netz in new[] { "FERNMELDE", "LWL" })
            {
                OracleSql("CREATE TABLE T_IMS_" + netz + "_KNOTEN (ID NUMBER(10), BEZEICHNUNG VARCHAR2(255))");
                OracleSql("INSERT INTO T_IMS_" + netz + "_KNOTEN VALUES (1, 'A'), (2, 'B')");
            }
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KABEL (ID NUMBER(10), FERNMELDEKABEL VARCHAR2(255), VON VARCHAR2(255), NACH VARCHAR2(255), KABELTYP VARCHAR2(50), ANZAHL_DA NUMBER(5), LÄNGE_M NUMBER(10), EIGENTÜMER VARCHAR2(255))");
            // One copper cable A→B with 5 cores and 120 m; the owner is NULL.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KABEL VALUES (10, 'K1', 'A', 'B', 'A-2Y', 5, 120, NULL)");
            OracleSql("CREATE TABLE T_IMS_LWL_KABEL (ID NUMBER(10), LWLKABEL VARCHAR2(255), VON VARCHAR2(255), NACH VARCHAR2(255), KABELTYP VARCHAR2(50), LÄNGE_M NUMBER(10), EIGENTÜMER VARCHAR2(255))");
            OracleSql("INSERT INTO T_IMS_LWL_KABEL VALUES (20, 'L1', 'A', 'B', 'A-DQ', 120, NULL)");
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Copper is set up first because the copper migration writes into its tables.
                Steuerelemente(Einrichtungsfenster(form, "Kupfer Infrastruktur einrichten")).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                // die LWL-Migration legt alles im Projekt "Stadtwerke Mellenor" an; eigener Strukturcode, die Druck-Parameter hat Kupfer schon angelegt
                Form fenster = Einrichtungsfenster(form, "LWL Infrastruktur einrichten", "30");
                // The project name comes from the code.
                Steuerelemente(fenster).OfType<TextBox>().First(t => t.Text == "" && !t.ReadOnly).Text = "Stadtwerke Mellenor";
                // The print parameters are left out because the copper setup has already created
                // them.
                Steuerelemente(fenster).OfType<CheckBox>().Single(c => c.Text == "Druck Parameter anlegen").Checked = false;
                Meldungen.Clear();
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                // Setting up LWL after copper, under structure code 30, must produce no message at
                // all.
                Assert.Empty(Meldungen);

                Assert.True(Sonderfunktion(form, "IMS CU Migration"));
                Assert.True(Sonderfunktion(form, "IMS LWL Migration"));
                // Progress windows left open by the migrations are closed so that they do not
                // outlive the test.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Fortschritt").ToList())
                    f.Close();

                // Both migrations must record "MUX 1" as the parent service and "Kunde X" as its
                // subordinate service number 1.
                foreach (string t in new[] { "CU", "LWL" })
                    Assert.Equal(new[] { "MUX 1|1|Kunde X" }, OracleZeilen("SELECT d.NAME, u.NUMMER, u.NAME FROM T_" + t + "_DIENSTE_UNTERGEORDNET u JOIN T_" + t + "_DIENSTE d ON d.ID_GUID = u.ID_DIENST")
                                                                  .Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        /// <summary>
        /// Wie im Fehlerbericht: erst LWL (eigener Strukturcode), dann Kupfer (ohne die gleichen Druck-Parameter) auf
        /// derselben Datenquelle über ihre Dialoge eingerichtet; danach sind die Meldungen geleert.
        /// </summary>
        private syneVo.FormHaupt KupferNachLWL()
        {
            StromTabellen();
            // The form is not disposed here. Callers take it over through their using block.
            syneVo.FormHaupt form = Anlegen();
            // LWL is set up first, under structure code 30, so that copper can then use code 20 on
            // the same data source.
            LWLEinrichten(form, "30");
            Form fenster = Einrichtungsfenster(form, "Kupfer Infrastruktur einrichten");
            // The checkbox is matched by prefix, because the copper dialog's caption may go on
            // after "Druck Parameter".
            Steuerelemente(fenster).OfType<CheckBox>().Single(c => c.Text.StartsWith("Druck Parameter")).Checked = false;
            Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            // The permission message is the only message allowed; an empty list also passes.
            Assert.All(Meldungen, m => Assert.Equal("Sie haben keine Berechtigung diese Funktion auszuführen.", m));
            Meldungen.Clear();
            return form;
        }

        /// <summary>
        /// Öffnet die eingerichtete Tabelle id unter dem Mutterdatensatz mutterId, wie der Strukturbaum sie öffnet.
        /// </summary>
        private static void Oeffnen(syneVo.FormHaupt form, string id, string mutterId)
        {
            // The table info is read by ref into the form's own field, so the following grid fill
            // uses it.
            Assert.True(form.TabellenInfoLesen(id, ref form.m_TabellenInfo), id);
            // The parent key restricts the subtable to the rows of that parent record, as when it
            // is opened from the tree.
            form.m_TabellenInfo.MutterIdWert = mutterId;
            // Both calls are asserted with the id as message, so a failing table is named in the
            // output.
            Assert.True(form.DataGridFuellen("", false, false, true), id);
        }

        [Fact]
        public void KupferTabellenOeffnenNachLWL()
        {
            using (syneVo.FormHaupt form = KupferNachLWL())
            {
                // jede eingerichtete Kupfer-Tabelle hat Felder, und ihre Abfrage öffnet ohne fehlende Spalte, Funktion oder Tabelle (ORA-00904, ORA-00942)
                Assert.Empty(AccessZeilen(_parameter, "SELECT Id FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Kupfer%' EXCEPT SELECT TabellenId FROM T_Sachdaten_Felder"));
                foreach (string id in AccessZeilen(_parameter, "SELECT Id FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Kupfer%'").Select(z => z[0]))
                {
                    Assert.True(form.TabellenInfoLesen(id, ref form.m_TabellenInfo), id);
                    // Each copper table is opened in turn, and its query errors end up in
                    // Meldungen.
                    Assert.True(form.DataGridFuellen("", false, false, true), id);
                }
                Assert.DoesNotContain(Meldungen, m => m.Contains("ORA-00904") || m.Contains("ORA-00942"));
                form.Close();
            }
        }

        [Fact]
        public void KupferAdernFolgenDerAnzahlFasern()
        {
            using (syneVo.FormHaupt form = KupferNachLWL())
            {
                // das SQL vor dem Laden der Adern legt fehlende Adern bis zur Anzahl an und löscht die darüber
                OracleSql("INSERT INTO T_CU_DIENSTE (ID_GUID, NUMMER, NAME, ANZAHL_FASERN) VALUES ('D1', 1, 'Kunde A', 4)");
                // Opening the subtable runs the SQL that brings the cores of service D1 into line
                // with ANZAHL_FASERN, which is 4 here.
                Oeffnen(form, "Telekomm > Kupfer > Dienste > Fasern", "D1");
                Assert.Equal(new[] { "1", "2", "3", "4" }, OracleZeilen("SELECT NUMMER FROM T_CU_DIENSTE_FASERN ORDER BY NUMMER").Select(z => z[0]));
                // Lowering the count to 2 and reopening must delete cores 3 and 4.
                OracleSql("UPDATE T_CU_DIENSTE SET ANZAHL_FASERN = 2");
                Oeffnen(form, "Telekomm > Kupfer > Dienste > Fasern", "D1");
                Assert.Equal(new[] { "1", "2" }, OracleZeilen("SELECT NUMMER FROM T_CU_DIENSTE_FASERN ORDER BY NUMMER").Select(z => z[0]));
                // No message, so neither the adding nor the deleting of cores raised an error.
                Assert.Empty(Meldungen);
                form.Close();
            }
        }

        [Fact]
        public void KupferVerfolgungGegenDieKabelrichtungZeigtIhreRichtung()
        {
            using (syneVo.FormHaupt form = KupferNachLWL())
            {
                // Kabel 1 liegt von Knoten 1 nach Knoten 2, die Ader des Dienstes läuft es von 2 nach 1
                OracleSql("INSERT INTO T_CU_KNOTEN (ID_GUID, NUMMER, NAME) VALUES ('K1', 1, 'Zentrale'), ('K2', 2, 'Kunde')");
                // Cable C1 runs from K1 to K2 and has a single core, C1-1.
                OracleSql("INSERT INTO T_CU_KABEL (ID_GUID, NUMMER, ID_KNOTEN_VON, ID_KNOTEN_NACH, ANZ_FASERN) VALUES ('C1', 1, 'K1', 'K2', 1)");
                OracleSql("INSERT INTO T_CU_KABEL_FASERN (ID_GUID, NUMMER, ID_KABEL) VALUES ('C1-1', 1, 'C1')");
                OracleSql("INSERT INTO T_CU_DIENSTE (ID_GUID, NUMMER, NAME) VALUES ('D1', 1, 'Kunde A')");
                OracleSql("INSERT INTO T_CU_DIENSTE_FASERN (ID_GUID, NUMMER, ID_DIENST) VALUES ('DF1', 1, 'D1')");
                // Direction flag 0 marks this trace step as running against the cable direction.
                OracleSql("INSERT INTO T_CU_DIENSTE_VERFOLGEN (ID_KABEL_FASER, ID_DIENST_FASER, SCHRITT, VERLAUF_IN_KABELRICHTUNG) VALUES ('C1-1', 'DF1', 1, 0)");
                Oeffnen(form, "Telekomm > Kupfer > Dienste > Fasern > Kabelfasern", "DF1");

                // The grid's DataView has exactly one row, the single trace step.
                System.Data.DataRow schritt = ((System.Data.DataView)form.m_DataGrid.DataSource).Table.Rows.Cast<System.Data.DataRow>().Single();
                // Against the cable direction, from and to are swapped: node 2 becomes KNOTENVON
                // and node 1 becomes KNOTENNACH.
                Assert.Equal("2 - Kunde|1 - Zentrale", schritt["KNOTENVON"] + "|" + schritt["KNOTENNACH"]);
                form.Close();
            }
        }

        [Fact]
        public void KupferTrennleisteWirdUnterDemKnotenAngelegt()
        {
            using (syneVo.FormHaupt form = KupferNachLWL())
            {
                // The node only needs an id and a number, because the terminal strip is created
                // under K1.
                OracleSql("INSERT INTO T_CU_KNOTEN (ID_GUID, NUMMER) VALUES ('K1', 1)");
                Schreibmodus(form);
                Oeffnen(form, "Telekomm > Kupfer > Knoten > Trennleisten", "K1");
                // DN, Name und Anzahl der Klemmen im Eigenschaftsfenster, DO
                T Privat<T>(string name) => (T)typeof(syneVo.FormHaupt).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                // Sets the value of the property with the given display name in the property
                // window of the new record.
                void Setzen(string feld, string wert) => Privat<PropertyGridEx.PropertyGridEx>("EigFen").Item.Cast<PropertyGridEx.CustomProperty>().Single(p => p.Name == feld).Value = wert;
                // The new-record button is clicked before the properties are filled in, and the OK
                // button afterwards saves the record.
                Privat<ToolStripItem>("bnDatensatzNeu").PerformClick();
                Setzen("Name", "TL 1");
                Setzen("Anz steckplaetze", "10");
                Privat<ToolStripItem>("bnDatensatzOk").PerformClick();

                // die Zeile mit dem Leistentyp der Vorlage ('Reihenleiste') und ihre zehn Klemmen
                Assert.Empty(Meldungen);
                // The created row is of TYP 4 with the template's strip type, sits under K1 and
                // has 10 slots. The JOIN and GROUP BY count the slots per strip.
                Assert.Equal(new[] { "TL 1|4|Reihenleiste|K1|10" }, OracleZeilen("SELECT f.NAME, f.TYP, f.LEISTEN_TYP, f.ID_KNOTEN, COUNT(s.ID_GUID) FROM T_CU_RANGIER_FELDER f " +
                                                                                 "JOIN T_CU_RANGIER_STECKPLAETZE s ON s.ID_RANGIER_FELD = f.ID_GUID GROUP BY f.NAME, f.TYP, f.LEISTEN_TYP, f.ID_KNOTEN").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void LWLOhneHauptprojektWirdNichtsEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = Einrichtungsfenster(form, "LWL Infrastruktur einrichten");
                // Messages from opening the dialog are cleared. With no project name entered, only
                // the validation message may remain.
                Meldungen.Clear();
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                Assert.Contains(fenster, Application.OpenForms.Cast<Form>());
                // Without a project, nothing is created in Oracle apart from the pre-existing
                // table.
                Assert.Equal(new[] { "t_vorhanden" }, OracleTabellen());
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > LWL > %'"));
                // The dialog stays open after validation fails and is closed by hand.
                fenster.Close();
                form.Close();
            }
        }

        [Fact]
        public void LeerrohrverwaltungWirdEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // The empty-duct setup runs through a dialog that DialogBedienen serves. Write
                // mode is entered before the call.
                Schreibmodus(form);
                DialogBedienen = d =>
                {
                    // The last text box of the dialog takes structure code 20.
                    Steuerelemente(d).OfType<TextBox>().Last().Text = "20";
                    Steuerelemente(d).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };

                Assert.True(Sonderfunktion(form, "Leerrohrverwaltung einrichten"));

                // The permission message comes first, then the success message.
                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen.", "Die Leerrohrverwaltung wurde eingerichtet." }, Meldungen);
                // Counts of UDV tables, special functions and references created under the
                // Leerrohre prefix.
                Assert.Equal(24, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Leerrohre%'"));
                Assert.Equal(12, Anzahl("SELECT COUNT(*) FROM T_Vwg_Sonderfunktionen WHERE TabellenId LIKE 'Telekomm > Leerrohre%'"));
                Assert.Equal(6, Anzahl("SELECT COUNT(*) FROM T_Untertabellen_Referenzen WHERE Id_Muttertabelle LIKE 'Telekomm > Leerrohre%'"));
                // The structure tree under 20 has a group node 20.99 with no table of its own.
                Assert.Equal(new[] { "20|Leerrohrverwaltung|", "20.10|Leerrohre|Telekomm > Leerrohre", "20.20|MRV-Muffen|Telekomm > Leerrohre > MRV", "20.99|Verwaltung|",
                                     "20.99.10|Auswahlfelder|Telekomm > Leerrohre > Verwaltung > Auswahlfelder" },
                             AccessZeilen(_parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '20%' ORDER BY Struktur").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void LeerrohrverwaltungOhneStromBenutzerWirdNichtsEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);
                DialogBedienen = d =>
                {
                    // The first text box is cleared; in this dialog it is the required user field.
                    Steuerelemente(d).OfType<TextBox>().First().Text = "";
                    // Die erneute Abfrage wird abgebrochen.
                    DialogBedienen = d2 => Steuerelemente(d2).OfType<Button>().Single(b => b.Text == "Abbrechen").PerformClick();
                    Steuerelemente(d).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };

                // Cancelling makes the dispatcher report failure, and no empty-duct tables are
                // created.
                Assert.False(Sonderfunktion(form, "Leerrohrverwaltung einrichten"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen.", "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Leerrohre%'"));
                form.Close();
            }
        }
    }
}
