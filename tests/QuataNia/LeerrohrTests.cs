/*
 * Conduits form a tree in a SQLite table through ID_LEERROHR, which holds the parent's ID_GUID.
 * Anlegen creates that file and a parameter database pointing to it, opens 'Leerrohre' and selects
 * R1. Column names passed to Anlegen become extra TEXT columns filled only on R1. Each test runs
 * one function through Sonderfunktion and reads the outcome straight from the SQLite file via
 * Eigentuemer, whose spalten argument selects the expression to show.
 */
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Leerrohrverwaltung über den Verteiler der Sonderfunktionen: "Eigentümer vererben (nächste Ebene)" gibt den
    /// Eigentümer des gewählten Rohrs nach der Rückfrage an seine Unterrohre weiter, nicht an deren Unterrohre; im
    /// Lesemodus wird nichts geändert. "Alles vererben (gesamte Struktur)" gibt alle Merkmale ohne Rückfrage bis in die
    /// letzte Ebene weiter; mit zwei gewählten Rohren wird nichts vererbt.
    /// </summary>
    public class LeerrohrTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the SQLite file, set in Anlegen and read by Eigentuemer.
        /// </summary>
        private string _daten;

        /// <summary>
        /// Rohr R1 (Eigentümer Stadtwerke) mit den Unterrohren R1a und R1b; R1a hat das Unterrohr R1a1. R1 ist gewählt.
        /// </summary>
        private syneVo.FormHaupt Anlegen(params string[] merkmale)
        {
            _daten = System.IO.Path.Combine(Ordner, "tk.db3");
            // Each merkmal adds a TEXT column and an UPDATE that sets it on R1 only to its
            // lower-case name, e.g. DIMENSION becomes 'dimension'. The other rows keep NULL there.
            // R1b already starts with owner Telekom, so overwriting it is visible.
            Sql(_daten, "CREATE TABLE T_TK_LEERROHRE (ID_GUID TEXT PRIMARY KEY, ID_LEERROHR TEXT, NAME TEXT, EIGENTUEMER TEXT, MIETER TEXT" + string.Concat(merkmale.Select(m => ", " + m + " TEXT")) + "); " +
                        "INSERT INTO T_TK_LEERROHRE (ID_GUID, ID_LEERROHR, NAME, EIGENTUEMER, MIETER) VALUES ('R1', NULL, 'Rohr 1', 'Stadtwerke', NULL), ('R1a', 'R1', 'Rohr 1a', NULL, NULL), " +
                        "('R1b', 'R1', 'Rohr 1b', 'Telekom', NULL), ('R1a1', 'R1a', 'Rohr 1a1', NULL, NULL);" +
                        string.Concat(merkmale.Select(m => "UPDATE T_TK_LEERROHRE SET " + m + " = '" + m.ToLowerInvariant() + "' WHERE ID_GUID = 'R1';")));
            // The grid SQL lists only the five base columns, so extra Merkmale exist in the file
            // but not in the grid.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('TK', 'SQLite', '" + _daten + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Leerrohre', 'Leerrohre', 'Leerrohr', 'TK', 'T_TK_LEERROHRE', 'SELECT ID_GUID, ID_LEERROHR, NAME, EIGENTUEMER, MIETER FROM T_TK_LEERROHRE', 'ID_GUID', 'NAME', FALSE, '');\n" +
                Feld("Leerrohre", "ID_GUID", "String", 1, "Id Guid") + Feld("Leerrohre", "ID_LEERROHR", "String", 2, "Id Leerrohr") + Feld("Leerrohre", "NAME", "String", 3, "Name") +
                Feld("Leerrohre", "EIGENTUEMER", "String", 4, "Eigentümer") + Feld("Leerrohre", "MIETER", "String", 5, "Mieter") + Struktur("Leerrohre"));
            var form = Hauptfenster(parameter, "Leerrohre");
            // The row is found by its header 'Id Guid', the alias given through Feld.
            Waehle(form, "Id Guid", "R1");
            return form;
        }

        private string[] Eigentuemer(string spalten = "EIGENTUEMER")
        {
            // spalten is pasted into the SQL as an expression. IFNULL turns a NULL result into an
            // empty text, so R1a1 reads 'R1a1=' instead of being dropped. Sorting by ID_GUID gives
            // R1, R1a, R1a1, R1b.
            return Zeilen(_daten, "SELECT ID_GUID || '=' || IFNULL(" + spalten + ", '') FROM T_TK_LEERROHRE ORDER BY ID_GUID").Select(z => z[0]).ToArray();
        }

        [Fact]
        public void EigentuemerGehtAnDieNaechsteEbene()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);

                Assert.True(Sonderfunktion(form, "Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)"));

                // The count of 2 is the direct children R1a and R1b. The text ends with '?', so
                // the timer answers Yes.
                Assert.Equal(new[] { "Sie beabsichtigen bei 2 Datensätzen die Eigenschaft 'Eigentümer' auf den Wert 'Stadtwerke' zu vererben. Möchten Sie dies wirklich tun?" }, Meldungen);
                // R1b's Telekom is replaced, while the grandchild R1a1 keeps its empty owner.
                Assert.Equal(new[] { "R1=Stadtwerke", "R1a=Stadtwerke", "R1a1=", "R1b=Stadtwerke" }, Eigentuemer());
                form.Close();
            }
        }

        [Fact]
        public void ImLesemodusWirdNichtsVererbt()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // No Schreibmodus here. The call still returns true, and only the message appears.
                Assert.True(Sonderfunktion(form, "Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)"));

                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
                // Values exactly as set up in Anlegen.
                Assert.Equal(new[] { "R1=Stadtwerke", "R1a=", "R1a1=", "R1b=Telekom" }, Eigentuemer());
                form.Close();
            }
        }

        private static readonly string[] Merkmale = { "DIMENSION", "INNENDM", "AUSSENDM", "WANDSTAERKE", "MATERIAL", "HERSTELLER", "BAUJAHR" };
        /// <summary>
        /// EIGENTUEMER and MIETER are wrapped in IFNULL because NULL makes the whole chain NULL.
        /// The seven Merkmale are not wrapped, so a row still missing any of them reads as empty
        /// through the outer IFNULL in Eigentuemer.
        /// </summary>
        private const string AlleMerkmale = "DIMENSION || '/' || INNENDM || '/' || AUSSENDM || '/' || WANDSTAERKE || '/' || MATERIAL || '/' || HERSTELLER || '/' || BAUJAHR || '/' || IFNULL(EIGENTUEMER, '') || '/' || IFNULL(MIETER, '')";

        [Fact]
        public void AllesGehtAnDieGesamteStruktur()
        {
            using (syneVo.FormHaupt form = Anlegen(Merkmale))
            {
                Schreibmodus(form);

                // No confirmation is expected here, only the closing message.
                Assert.True(Sonderfunktion(form, "Leerrohrverwaltung: Alles vererben (gesamte Struktur)"));

                Assert.Equal(new[] { "Attribute vererbt." }, Meldungen);
                // All four rows, down to the grandchild R1a1, carry R1's values. MIETER stays
                // empty, and Telekom on R1b becomes Stadtwerke.
                Assert.Equal(new[] { "R1", "R1a", "R1a1", "R1b" }.Select(r => r + "=dimension/innendm/aussendm/wandstaerke/material/hersteller/baujahr/Stadtwerke/"), Eigentuemer(AlleMerkmale));
                form.Close();
            }
        }

        [Fact]
        public void AllesVererbenNurFuerGenauEinRohr()
        {
            using (syneVo.FormHaupt form = Anlegen(Merkmale))
            {
                Schreibmodus(form);
                // Adds the grid row at index 1 to the current selection, so two rows are selected.
                form.m_DataGrid.Rows[1].Selected = true;

                // False is expected together with the request to choose exactly one record.
                Assert.False(Sonderfunktion(form, "Leerrohrverwaltung: Alles vererben (nächste Ebene)"));

                Assert.Equal(new[] { "Bitte wählen Sie genau einen Datensatz!" }, Meldungen);
                // Only R1 still has 'dimension', so nothing was passed on.
                Assert.Equal(1, Eigentuemer("DIMENSION").Count(z => z.EndsWith("=dimension")));
                form.Close();
            }
        }
    }
}
