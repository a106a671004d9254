using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Abgleich Kunde" über den Verteiler der Sonderfunktionen (gewählter Abgleich aus T_Vwg_Abgleich_Kunde): die in
    /// cvUDV.mdb fehlenden Zeilen der Kunden-Datenbank cvUDV_Kunde.mdb werden übernommen und der Stand wird eingetragen;
    /// ein nicht aktiver Abgleich ändert nichts und wird als Warnung vermerkt. Beide Dateien sucht der Abgleich im
    /// Arbeitsordner des Programms (den SYVELIO.DBFactory beim ersten Verbinden festhält); der Test legt sie dort an und
    /// räumt sie wieder weg. Das Log öffnet das Programm mit notepad.exe: hier ein Skript im PATH, das nichts tut.
    /// </summary>
    public class AbgleichKundeTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoAbgleich_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _meldungsFaenger = new Timer { Interval = 100 };
        private readonly string _pfad = Environment.GetEnvironmentVariable("PATH");
        private readonly string _udv = Path.Combine(Environment.CurrentDirectory, "cvUDV.mdb");
        private readonly string _kunde = Path.Combine(Environment.CurrentDirectory, "cvUDV_Kunde.mdb");

        public AbgleichKundeTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            Directory.CreateDirectory(Path.Combine(_ordner, "bin"));
            string notepad = Path.Combine(_ordner, "bin", "notepad.exe");
            File.WriteAllText(notepad, "#!/bin/sh\nexit 0\n");
            Process.Start("chmod", "+x " + notepad).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Path.Combine(_ordner, "bin") + Path.PathSeparator + _pfad);
            Assert.False(File.Exists(_udv) || File.Exists(_kunde), "cvUDV.mdb im Arbeitsordner vorhanden");

            _meldungsFaenger.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text == null) continue;
                    _meldungen.Add((string)text.GetValue(f));
                    f.Close();
                }
            };
            _meldungsFaenger.Start();
        }

        public void Dispose()
        {
            _meldungsFaenger.Dispose();
            File.Delete(_udv);
            File.Delete(_kunde);
            Environment.SetEnvironmentVariable("PATH", _pfad);
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        private static string SchemaSkript()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        private static string Feld(string feld, string alias, int index)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('Abgleiche', '{0}', 'String', '01-Allgemein', {2}, '{1}', 0, 0, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", feld, alias, index);
        }

        private static List<string> Kontakte(string mdb)
        {
            var namen = new List<string>();
            using (var c = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb))
            {
                c.Open();
                using (var cmd = new OleDbCommand("SELECT NAME FROM T_KONTAKTE ORDER BY NR", c))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        namen.Add(r.GetString(0));
            }
            return namen;
        }

        private static string Stand(string parameter)
        {
            using (var c = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + parameter))
            {
                c.Open();
                using (var cmd = new OleDbCommand("SELECT STATUS FROM T_Vwg_Abgleich_Kunde", c))
                    return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// cvUDV.mdb mit Kontakt 1, cvUDV_Kunde.mdb mit den Kontakten 1 und 2; ein Abgleich Kunde → SYVELIO über NR
        /// (Thema "Test", damit ihn der Start nicht von selbst ausführt). Hauptfenster auf der Tabelle der Abgleiche
        /// im Schreibmodus, der Abgleich gewählt.
        /// </summary>
        private syneVo.FormHaupt Hauptfenster(bool aktiv, out string parameter)
        {
            const string Kontakte = "CREATE TABLE T_KONTAKTE (NR LONG PRIMARY KEY, NAME TEXT(50));\nINSERT INTO T_KONTAKTE VALUES (1, 'Ada');\n";
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_udv, Kontakte);
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_kunde, Kontakte + "INSERT INTO T_KONTAKTE VALUES (2, 'Bert');\n");

            parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Vwg_Abgleich_Kunde (ID_GUID, THEMA, TABELLE, FELDER, RICHTUNG, VOLLSTAENDIG, AKTIV) VALUES ('{4E1D0C3A}', 'Test', 'T_KONTAKTE', 'NR', 'Kunde->SYVELIO', FALSE, " + (aktiv ? "TRUE" : "FALSE") + ");\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Abgleiche', 'Abgleiche', 'Abgleich', 'Para', 'T_Vwg_Abgleich_Kunde', 'SELECT ID_GUID, TABELLE, STATUS FROM T_Vwg_Abgleich_Kunde', 'ID_GUID', 'TABELLE', FALSE, '');\n" +
                Feld("ID_GUID", "Id", 1) + Feld("TABELLE", "Tabelle", 2) + Feld("STATUS", "Stand", 3) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Verwaltung', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Abgleiche', 'Abgleiche');\n");

            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Abgleiche", "", "", "", "\"" + parameter + "\"");
            form.Show();
            Fenster.Geladen(form, "Abgleiche");
            _meldungen.Clear();
            typeof(syneVo.FormHaupt).GetMethod("SetzeModus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { syneVo.Modus.Schreiben });
            form.m_DataGrid.ClearSelection();
            form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => !z.IsNewRow).Selected = true;
            return form;
        }

        private static void Abgleichen(syneVo.FormHaupt form)
        {
            Assert.True(new syneVo.Sonderfunktionen(form, "Abgleich Kunde", form.pbSQLite, form.lbProgressBar).Ausfuehren());
        }

        [Fact]
        public void FehlendeZeilenDerKundenDatenbankWerdenUebernommen()
        {
            using (syneVo.FormHaupt form = Hauptfenster(true, out string parameter))
            {
                Abgleichen(form);

                Assert.Equal(new[] { "Tabellenabgleich durchgeführt." }, _meldungen);
                Assert.Equal(new[] { "Ada", "Bert" }, Kontakte(_udv));
                Assert.Equal("OK", Stand(parameter));
                form.Close();
            }
        }

        [Fact]
        public void NichtAktiverAbgleichAendertNichts()
        {
            using (syneVo.FormHaupt form = Hauptfenster(false, out string parameter))
            {
                Abgleichen(form);

                Assert.Equal(new[] { "Ada" }, Kontakte(_udv));
                Assert.Equal("Warnung", Stand(parameter));
                form.Close();
            }
        }
    }
}
