/*
 * Creates Oracle tables for lines and for IBE line and inspection records, with one line inspected
 * three times on one day and once on another and a second line inspected once. It then runs the
 * IBE data analysis on the selected data source. Protokolle finds this run's log files in the temp
 * folder by write time and by the random line number, and Dispose deletes them. One test expects a
 * log for the repeated inspections, and the other selects both data sources and expects a message
 * and no log.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "IBE Datenanalyse" über den Verteiler der Sonderfunktionen auf der Liste der Datenquellen: in der gewählten
    /// Datenquelle (Oracle-Ersatz auf dem lokalen PostgreSQL) werden Haltungen mit mehreren Inspektionen am selben Tag
    /// ermittelt und mit Datum und Anzahl ins Protokoll geschrieben; mit zwei gewählten Datenquellen wird gemeldet.
    /// </summary>
    public class IBEDatenAnalyseTests : QuataNiaTest
    {
        /// <summary>
        /// A random line number, "H" followed by eight hex digits, so that logs from other runs in
        /// the shared temp folder are not counted.
        /// </summary>
        private readonly string _haltung = "H" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Set one second before construction, so a log written in the same second still passes the
        /// write-time filter.
        /// </summary>
        private readonly DateTime _beginn = DateTime.Now.AddSeconds(-1);

        private syneVo.FormHaupt Anlegen()
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            OracleSql("CREATE TABLE T_RennoLix_Haltungen (NUMMER VARCHAR2(50))");
            // HG001 holds the line number, and inspection rows point at line rows through FK_HI =
            // PK_HG.
            OracleSql("CREATE TABLE T_IBE_M_HG (PK_HG NUMBER(10), HG001 VARCHAR2(50))");
            OracleSql("CREATE TABLE T_IBE_M_HI (PK_HI NUMBER(10), FK_HI NUMBER(10), HI104 DATE)");
            OracleSql("INSERT INTO T_RennoLix_Haltungen (NUMMER) VALUES ('" + _haltung + "')");
            OracleSql("INSERT INTO T_RennoLix_Haltungen (NUMMER) VALUES ('H-einmal')");
            OracleSql("INSERT INTO T_IBE_M_HG (PK_HG, HG001) VALUES (1, '" + _haltung + "')");
            OracleSql("INSERT INTO T_IBE_M_HG (PK_HG, HG001) VALUES (2, 'H-einmal')");
            foreach (string werte in new[] { "1, 1, '2024-03-01'", "2, 1, '2024-03-01'", "3, 1, '2024-03-01'", "4, 1, '2024-04-02'", "5, 2, '2024-03-01'" })
            {
                // Splitting on ", " yields key, line reference and the quoted date text, which is
                // passed to TO_DATE.
                string[] w = werte.Split(new[] { ", " }, StringSplitOptions.None);
                OracleSql("INSERT INTO T_IBE_M_HI (PK_HI, FK_HI, HI104) VALUES (" + w[0] + ", " + w[1] + ", TO_DATE(" + w[2] + ", 'YYYY-MM-DD'))");
            }
            ParameterDatenbank(OracleDatenquelle("IBE") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            Schreibmodus(form);
            return form;
        }

        /// <summary>
        /// Die Protokolle dieses Tests (an der eigenen Haltung erkannt) im Temp-Ordner.
        /// </summary>
        private string[] Protokolle()
        {
            // A log counts only if it was written since the test began and contains this test's
            // line number.
            return Directory.GetFiles(Path.GetTempPath(), "IBEDatenAnalyse_*.log").Where(f => File.GetLastWriteTime(f) >= _beginn && File.ReadAllText(f).Contains(_haltung)).ToArray();
        }

        public override void Dispose()
        {
            // Removes only this test's logs from the shared temp folder.
            foreach (string datei in Protokolle())
                File.Delete(datei);
            base.Dispose();
        }

        [Fact]
        public void MehrfacheInspektionenStehenImProtokoll()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Selects exactly the one data source that holds the IBE tables.
                Waehle(form, "Name", "IBE");

                Assert.True(Sonderfunktion(form, "IBE Datenanalyse"));

                Assert.Empty(Meldungen);
                string protokoll = File.ReadAllText(Protokolle().Single());
                // The expected entry is the line number, a tab, the day as dd.MM.yyyy and the
                // count 3.
                Assert.Contains(_haltung + "\t01.03.2024: 3", protokoll);
                // The day with a single inspection is not reported.
                Assert.DoesNotContain("02.04.2024", protokoll);
                // The line inspected only once does not appear.
                Assert.DoesNotContain("H-einmal", protokoll);
                form.Close();
            }
        }

        [Fact]
        public void ZweiDatenquellenWerdenGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Selecting all rows selects both IBE and Para.
                form.m_DataGrid.SelectAll();

                Assert.True(Sonderfunktion(form, "IBE Datenanalyse"));

                Assert.Equal(new[] { "Bitte wählen Sie genau eine Datenquelle!" }, Meldungen);
                // No log may be written.
                Assert.Empty(Protokolle());
                form.Close();
            }
        }
    }
}
