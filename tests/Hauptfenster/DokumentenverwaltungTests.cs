/*
 * Exercises the main window's document management, backed either by an Access file or by an
 * Oracle-replacement data source. Most tests build cvDokuVwg.mdb from the schema script and start
 * the program with parameters pointing at it. They open a FormDokuVwg through a toolbar button and
 * reach its private ListView through Liste. Wert then reads the stored rows straight from the
 * Access file, so _dokuVwg must be set before it is called. Dispose removes the per-instance
 * Oracle schema when the program used the data source.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Dokumentenverwaltung des Hauptfensters auf der ausgelieferten cvDokuVwg.mdb (aus cvDokuVwg.sql, "DokuVwg > MdbPfad"
    /// relativ zur Parameterdatenbank): der Start prüft ihre Parameterversion ohne Meldung und ohne Update, das Fenster des
    /// Datensatzes (bnDokuVwg) nimmt ein Dokument auf; der Knopf der Tabellendokumente (bnTabellenDokumente) zeigt die
    /// Dokumente der Tabelle ("[Tabelle: Orte]", Verweise auf Dateien der Referenz-Dokumentenverwaltung), der des
    /// Datensatzes die des Datensatzes; ein Doppelklick übergibt das Dokument dem Dateiöffner des Desktops
    /// (stubs/XdgOpen im PATH) ohne Fehlermeldung. Mit der Dokumentenverwaltung in einer Datenquelle ("DokuVwg >
    /// Datenquelle", Oracle-Ersatz, eigener Benutzer) nimmt "Hinzufügen..." des Fensters ein Dokument dort auf.
    /// </summary>
    public class DokumentenverwaltungTests : Hauptfenster
    {
        /// <summary>
        /// Path of the Access file that Wert reads. Each test that calls Wert sets it first.
        /// </summary>
        private string _dokuVwg;
        /// <summary>
        /// A fresh user name per test instance, so schemas never collide. It is "T_HF_" plus the
        /// first ten hex digits of a GUID in upper case, 15 characters in all.
        /// </summary>
        private readonly string _oracle = "T_HF_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();

        /// <summary>
        /// A schema exists to drop only when the program used the alternative data source. The null
        /// check covers tests where Form was never set.
        /// </summary>
        public override void Dispose()
        {
            // das Schema des Oracle-Benutzers über die Verbindung des Programms löschen
            if (Form != null && Form.m_fgDokuAlternativ)
                Form.m_DBDokuAlternativ.SQLAktion("DROP SCHEMA " + _oracle + " CASCADE");
            base.Dispose();
        }

        /// <summary>
        /// The file is written before Starten because the start checks its parameter version.
        /// eintraege is appended to the schema script to seed T_Dokumente.
        /// </summary>
        private void DokuVwgStarten(string eintraege = "")
        {
            _dokuVwg = Path.Combine(Ordner, "Parameter", "cvDokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg, SchemaSkript("cvDokuVwg.sql") + eintraege);
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', 'cvDokuVwg.mdb');\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', 'Dokumente');\n");
        }

        /// <summary>
        /// Opens its own connection per call and returns the first result row, with every field run
        /// through Convert.ToString. A yes/no field therefore reads as "False". Returns null when
        /// the query yields no row.
        /// </summary>
        private string[] Wert(string sql)
        {
            using (var verbindung = new global::JetOleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + _dokuVwg))
            {
                verbindung.Open();
                using (var befehl = new global::JetOleDb.OleDbCommand(sql, verbindung))
                using (var leser = befehl.ExecuteReader())
                    return leser.Read() ? Enumerable.Range(0, leser.FieldCount).Select(i => Convert.ToString(leser[i])).ToArray() : null;
            }
        }

        /// <summary>
        /// The click creates the window, which is then fetched from a private field of the main
        /// form. The field name differs per button, e.g. m_FormDoku or m_FormReferenzDoku.
        /// </summary>
        private ListView Liste(string knopf, string fenster)
        {
            Klick(knopf);
            return Privat<ListView>(Privat<syneVo.FormDokuVwg>(Form, fenster), "liste");
        }

        [Fact]
        public void AusgelieferteDokumentenverwaltungNimmtDokumenteAuf()
        {
            DokuVwgStarten();
            Assert.Empty(Meldungen);
            Assert.Equal(new[] { "4", "Version der Dokumentenverwaltung (FormHaupt.ParameterVersionDokuVwgPruefen)" },
                         Wert("SELECT ParaWert, Bemerkung FROM T_Parameter_Allgemein WHERE ParaName = 'Parameter > Version'"));

            string datei = Path.Combine(Ordner, "plan.pdf");
            File.WriteAllText(datei, "Plan");
            ListView liste = Liste("bnDokuVwg", "m_FormDoku");
            var fenster = (syneVo.FormDokuVwg)liste.FindForm();
            // Called directly with the path instead of going through a file dialog. The list is
            // then rebuilt with DokumenteAnzeigen before it is checked.
            fenster.DokumenteHinzufuegen(new[] { datei }, null);
            fenster.DokumenteAnzeigen();

            Assert.Empty(fenster.FehlerhafteDokumente);
            Assert.Equal(new[] { "plan" }, liste.Items.Cast<ListViewItem>().Select(e => e.Text));
            // The stored row ties the file to table Orte and to the current record, which is the
            // first grid row, Aachen. It is marked as not encrypted.
            Assert.Equal(new[] { "plan.pdf", "Orte", "[Ort: Aachen]", "False" }, Wert("SELECT DateiName, UDVTabId, UDVBezeichnerPfad, verschluesselt FROM T_Dokumente"));
            // The file itself is copied into the folder named by 'DokuVwg > OrdnerDokumente',
            // below the parameter folder.
            Assert.True(File.Exists(Path.Combine(Ordner, "Parameter", "Dokumente", "plan.pdf")));
            fenster.Close();
        }

        [Fact]
        public void AusgewaehlteDokumenteKopierenAuchOhneBezeichnerpfad()
        {
            // Tabelle der Dokumente (Dateiname, BezeichnerPfad); die gewählte Zeile hat keinen Bezeichnerpfad (NULL)
            _dokuVwg = Path.Combine(Ordner, "Parameter", "cvDokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg, SchemaSkript("cvDokuVwg.sql"));
            // The document exists only in the documents folder, and its row in the data source has
            // a NULL bezeichnerpfad.
            Directory.CreateDirectory(Path.Combine(Ordner, "Parameter", "Dokumente"));
            File.WriteAllText(Path.Combine(Ordner, "Parameter", "Dokumente", "plan.pdf"), "Plan");
            string ziel = Path.Combine(Ordner, "Ziel");
            Directory.CreateDirectory(ziel);
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', 'cvDokuVwg.mdb');\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', 'Dokumente');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Dokumente', 'Dokumente', 'Dokument', 'OrteQuelle', 'dokumente', 'SELECT id, dateiname, bezeichnerpfad FROM dokumente', 'id', 'dateiname', FALSE, '');\n" +
                    Feld("Dokumente", "id", "Int64", 1, "Nummer") + Feld("Dokumente", "dateiname", "String", 2, "Dateiname") + Feld("Dokumente", "bezeichnerpfad", "String", 3, "BezeichnerPfad") +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Dokumente', 'Dokumente');\n",
                    "CREATE TABLE dokumente (id INTEGER PRIMARY KEY, dateiname TEXT, bezeichnerpfad TEXT); INSERT INTO dokumente VALUES (1, 'plan.pdf', NULL);",
                    "Dokumente");
            // The special function copies the selected documents, so the single row is selected
            // before it runs.
            Form.m_DataGrid.Rows[0].Selected = true;
            Ordnerwahl(ziel);

            Assert.True(new syneVo.Sonderfunktionen(Form, "Ausgewählte Dokumente kopieren", Form.pbSQLite, Form.lbProgressBar).Ausfuehren());
            // The copy gets the prefix UDV__, so plan.pdf becomes UDV__plan.pdf.
            Assert.True(File.Exists(Path.Combine(ziel, "UDV__plan.pdf")));
        }

        [Fact]
        public void DatenquelleNimmtDokumenteAuf()
        {
            // The connection string's placeholders ^Datenquelle, ^Anmeldename and ^Kennwort take
            // the values of data source 'Doku'. The program therefore logs on as the per-instance
            // user _oracle.
            Starten("INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('Ora', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                    "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('Doku', 'Ora', 'ORCL', '" + _oracle + "', 'kennwort');\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > Datenquelle', 'Doku');\n");
            // The tables must exist in the data source before a document can be added. The message
            // this step produces is the last one expected below.
            Assert.True(new syneVo.Sonderfunktionen(Form, "DokuVwg: Tabellen erzeugen", Form.pbSQLite, Form.lbProgressBar).Ausfuehren());
            string datei = Path.Combine(Ordner, "plan.pdf");
            File.WriteAllText(datei, "Plan");
            ListView liste = Liste("bnDokuVwg", "m_FormDoku");
            Dateiwahl(datei);
            Schaltflaeche(liste.FindForm(), "Hinzufügen...");

            // keine Meldung nach der des Anlegens (der Start meldet die noch fehlenden Tabellen)
            Assert.Equal("In der Datenquelle 'Doku' angelegt: T_Dokumente, T_Parameter_Allgemein", Meldungen.Last());
            Assert.Equal(new[] { "plan" }, liste.Items.Cast<ListViewItem>().Select(e => e.Text));
            liste.FindForm().Close();
        }

        [Fact]
        public void TabellenknopfZeigtDieDokumenteDerTabelle()
        {
            // One document belongs to record Aachen, the other to the whole table. The table
            // document's file name carries the Referenzdokument: prefix.
            DokuVwgStarten("INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVBezeichnerPfad) VALUES ('Foto', 'foto.jpg', '[Ort: Aachen]');\n" +
                           "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVBezeichnerPfad) VALUES ('Anleitung', 'Referenzdokument:anleitung.pdf', '[Tabelle: Orte]');\n");

            ListView datensatz = Liste("bnDokuVwg", "m_FormDoku");
            ListView tabelle = Liste("bnTabellenDokumente", "m_FormReferenzDoku");

            Assert.Equal(new[] { "Foto" }, datensatz.Items.Cast<ListViewItem>().Select(e => e.Text));
            Assert.Equal(new[] { "Anleitung" }, tabelle.Items.Cast<ListViewItem>().Select(e => e.Text));
            // The Tag holds the resolved path, with the prefix replaced by the Dokumente folder of
            // the reference document management. Referenzdokument:anleitung.pdf thus becomes
            // .../Dokumentenverwaltung/Referenzdokumente/Dokumente/anleitung.pdf.
            Assert.Equal(Path.Combine(Ordner, "Dokumentenverwaltung", "Referenzdokumente", "Dokumente", "anleitung.pdf"), tabelle.Items[0].Tag);
            datensatz.FindForm().Close();
            tabelle.FindForm().Close();
        }

        [Fact]
        public void ReferenzDokumentenverwaltungInVersion2KommtAufVersion4()
        {
            // Referenz-Dokumentenverwaltung neben dem Ordner der Parameterdatenbank, in Version 2 (ohne "verschluesselt")
            _dokuVwg = Path.Combine(Ordner, "Dokumentenverwaltung", "Referenzdokumente", "cvReferenzDokuVwg.mdb");
            Directory.CreateDirectory(Path.GetDirectoryName(_dokuVwg));
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255));\n" +
                "CREATE TABLE T_Parameter_Allgemein (ParaName TEXT(255) PRIMARY KEY, ParaWert MEMO, Bemerkung MEMO);\n" +
                "CREATE TABLE T_Parameter_Feldnamen (ID COUNTER PRIMARY KEY, FeldName TEXT(255), FeldBeschreibung TEXT(255), editierbar BIT, sichtbar BIT);\n" +
                "INSERT INTO T_Parameter_Allgemein (ParaName, ParaWert, Bemerkung) VALUES ('Parameter > Version', '2', '');\n" +
                "INSERT INTO T_Parameter_Allgemein (ParaName, ParaWert, Bemerkung) VALUES ('DataGrid > SQL', '', '');\n");
            Starten();
            Assert.Empty(Meldungen);

            // ein Schritt bis Version 4: der nächste Start fügt die Spalte nicht noch einmal hinzu
            Assert.Equal(new[] { "4" }, Wert("SELECT ParaWert FROM T_Parameter_Allgemein WHERE ParaName = 'Parameter > Version'"));
            // The version-2 script leaves T_Parameter_Feldnamen empty. The first row read here is
            // therefore the one the upgrade added for the new column.
            Assert.Equal(new[] { "verschluesselt" }, Wert("SELECT FeldName FROM T_Parameter_Feldnamen"));
        }

        [Fact]
        public void DoppelklickOeffnetDasDokument()
        {
            DokuVwgStarten("INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVBezeichnerPfad) VALUES ('Foto', 'foto.jpg', '[Ort: Aachen]');\n");
            ListView liste = Liste("bnDokuVwg", "m_FormDoku");

            liste.Items[0].Selected = true;
            // OnDoubleClick is protected on Control, so it is invoked through reflection to raise
            // the list's DoubleClick as a user would. The item is selected first so that there is
            // a document to open.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(liste, new object[] { EventArgs.Empty });
            // Pending window messages are processed so that any error message from opening is
            // recorded before Meldungen is checked.
            Application.DoEvents();

            Assert.Empty(Meldungen);
            liste.FindForm().Close();
        }
    }
}
