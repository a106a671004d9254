/*
 * Copies data between databases for one topic. Active tasks of three kinds (Vorbereitung, Import,
 * Nachbereitung) are read from an OleDb parameter database and handed, in that order, to three
 * MelleLor processors. The Import tasks run through the nested TabellenImporter, which reads each
 * source query row by row and inserts it into the target table. The processors are collected so
 * that commit or rollback is called once at the end and all of them are disposed together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;

using MelleLor;

namespace syneVo
{
    /// <summary>
    /// Der allgemeine Datenaustausch (Sonderfunktion "Allgemein: Datenaustausch starten"): die
    /// Aufgaben eines Themas aus der Datenaustausch-Parameterdatenbank (Parameter
    /// 'Datenaustausch allgemein > ParameterMdb') werden mit den MelleLor-Prozessoren bearbeitet,
    /// erst die Vorbereitungen, dann die Importe, dann die Nachbereitungen; alle Schreibzugriffe
    /// laufen in den Transaktionen der Prozessoren und werden am Ende gemeinsam abgeschlossen oder
    /// bei einem Fehler zurückgerollt.
    ///
    /// Die Aufgaben stehen in der Tabelle T_Datenaustausch_Aufgaben:
    ///   Id, ThemaId, LaufendeNummer, Art ('Vorbereitung' | 'Import' | 'Nachbereitung'),
    ///   DbProvider, VerbindungsString (Zieldatenbank der Aufgabe), AbfrageOderZiel (SQL der
    ///   Vor-/Nachbereitung bzw. Zieltabelle des Imports), QuellDbProvider, QuellVerbindungsString,
    ///   QuellAbfrage (nur Import), DarfFehlerWerfen, AusfuehrlicheFehlermeldungAusgeben, aktiv.
    /// </summary>
    public class DatenAustausch : IDisposable
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DatenAustausch));

        /// <summary>
        /// Topic whose tasks are read; it is the first positional parameter in LiesAufgaben.
        /// </summary>
        private readonly int m_ThemaId;
        private readonly string m_JetVerbindung;
        /// <summary>
        /// Controls the message boxes here and is passed to every processor as its output-window
        /// flag.
        /// </summary>
        private readonly bool m_Interaktiv;
        /// <summary>
        /// Every processor created by Bearbeite is collected here, even one that got no tasks, so
        /// Dispose reaches all of them.
        /// </summary>
        private readonly List<Prozessor> m_Prozessoren = new List<Prozessor>();

        /// <summary>
        /// Only stores the settings; no connection is opened until BearbeiteDatenaustausch runs.
        /// </summary>
        public DatenAustausch(int themaId, string jetVerbindung, bool interaktiv)
        {
            m_ThemaId = themaId;
            m_JetVerbindung = jetVerbindung;
            m_Interaktiv = interaktiv;
        }

        /// <summary>
        /// Eine Import-Aufgabe: die Zeilen der Quellabfrage werden in die Zieltabelle
        /// (AbfrageOderZiel) der Zielverbindung (DbProvider/VerbindungsString) eingefügt.
        /// </summary>
        public class ImportAufgabe : Aufgabe
        {
            public string QuellDbProvider { get; set; }
            public string QuellVerbindungsString { get; set; }
            public string QuellAbfrage { get; set; }
        }

        private class TabellenImporter : Importer
        {
            public TabellenImporter(bool ausgabefensterAnzeigen) : base(ausgabefensterAnzeigen) { }

            /// <summary>
            /// Builds one INSERT from the source reader's column names and runs it once per source
            /// row, inside the transaction kept for the target connection's ConnectionString.
            /// </summary>
            protected override void BearbeiteAufgabe(Aufgabe aufgabe)
            {
                var import = (ImportAufgabe)aufgabe;
                SchreibeMeldung($"Bearbeite Import {aufgabe.LaufendeNummer}: {aufgabe.AbfrageOderZiel}", Meldungstyp.Info);

                DbConnection ziel = GibDatenbankVerbindung(aufgabe, false);
                _transaktionen.TryGetValue(ziel.ConnectionString, out DbTransaction transaktion);
                // The placeholder style depends on the target connection type: OleDb and Odbc use
                // "?", Oracle types use ":p" plus an index, and all others use "@p" plus an index.
                string marke = ziel is OleDbConnection || ziel.GetType().Name.StartsWith("Odbc") ? "?" : (ziel.GetType().Name.StartsWith("Oracle") ? ":p" : "@p");

                long anzahl = 0;
                try
                {
                    using (DbConnection quelle = DbProviderFactories.GetFactory(import.QuellDbProvider).CreateConnection())
                    {
                        quelle.ConnectionString = import.QuellVerbindungsString;
                        quelle.Open();
                        using (DbCommand abfrage = quelle.CreateCommand())
                        {
                            abfrage.CommandText = import.QuellAbfrage;
                            using (DbDataReader reader = abfrage.ExecuteReader())
                            {
                                // Source column names are used unchanged as target column names,
                                // so the source query's aliases must match the columns of the
                                // target table.
                                string[] spalten = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                                // For three columns this gives "?, ?, ?" for OleDb, ":p0, :p1,
                                // :p2" for Oracle and "@p0, @p1, @p2" otherwise, e.g. INSERT INTO
                                // Ziel (A, B, C) VALUES (@p0, @p1, @p2).
                                string[] platzhalter = Enumerable.Range(0, spalten.Length).Select(i => marke == "?" ? "?" : marke + i).ToArray();
                                string sql = $"INSERT INTO {aufgabe.AbfrageOderZiel} ({string.Join(", ", spalten)}) VALUES ({string.Join(", ", platzhalter)})";

                                while (reader.Read())
                                {
                                    // A new command with fresh parameters is built for every row,
                                    // so values from one row are never carried over to the next.
                                    using (DbCommand einfuegen = ziel.CreateCommand())
                                    {
                                        einfuegen.CommandText = sql;
                                        einfuegen.Transaction = transaktion;
                                        for (int i = 0; i < spalten.Length; i++)
                                        {
                                            DbParameter p = einfuegen.CreateParameter();
                                            // With "?" the placeholders are positional, so the
                                            // names p0, p1 only label the parameters and the order
                                            // in which they are added is what counts.
                                            p.ParameterName = marke == "?" ? "p" + i : platzhalter[i];
                                            p.Value = reader.GetValue(i) ?? DBNull.Value;
                                            einfuegen.Parameters.Add(p);
                                        }
                                        einfuegen.ExecuteNonQuery();
                                        anzahl++;
                                    }
                                }
                            }
                        }
                    }
                    // Reports the count with singular or plural, e.g. "1 Datensatz eingefügt" or
                    // "5 Datensätze eingefügt".
                    SchreibeMeldung($"{anzahl} {(anzahl == 1 ? "Datensatz" : "Datensätze")} eingefügt", Meldungstyp.Info);
                }
                catch (Exception e)
                {
                    // When this flag is set, the failure is only reported as a warning and the
                    // method returns. Rows already inserted before the error are not removed here
                    // and stay in the open transaction.
                    if (aufgabe.DarfFehlerWerfen)
                    {
                        SchreibeMeldung($"Fehler beim Import {aufgabe.LaufendeNummer} - wird ignoriert: {e.Message}", Meldungstyp.Warnung);
                        return;
                    }
                    SchreibeMeldung($"Fehler beim Import {aufgabe.LaufendeNummer}: {e.Message}", Meldungstyp.Fehler);
                    if (aufgabe.AusfuehrlicheFehlermeldungAusgeben)
                        SchreibeMeldung($"Quellabfrage:\n{import.QuellAbfrage}", Meldungstyp.Info);
                    // Rethrows the original exception with its stack, after the source query has
                    // been shown if the task asks for detailed messages.
                    throw;
                }
            }
        }

        /// <summary>
        /// Opens its own short-lived connection for each call. OleDb binds "?" by position, so
        /// ThemaId must be added before Art. Ordering by Id after LaufendeNummer gives tasks with
        /// the same number a fixed order. A null LaufendeNummer becomes 0, and null flags become
        /// false. Other null text columns become empty strings through DBNull.ToString before Trim.
        /// </summary>
        private List<Aufgabe> LiesAufgaben(string art)
        {
            var liste = new List<Aufgabe>();
            using (var verbindung = new OleDbConnection(m_JetVerbindung))
            using (var cmd = verbindung.CreateCommand())
            {
                verbindung.Open();
                cmd.CommandText = "SELECT * FROM T_Datenaustausch_Aufgaben WHERE ThemaId = ? AND Art = ? AND aktiv <> 0 ORDER BY LaufendeNummer, Id";
                cmd.Parameters.AddWithValue("ThemaId", m_ThemaId);
                cmd.Parameters.AddWithValue("Art", art);
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // Only Import rows are read into an ImportAufgabe with source fields,
                        // which is what the cast in TabellenImporter relies on.
                        Aufgabe a = art == "Import"
                            ? new ImportAufgabe
                            {
                                QuellDbProvider = r["QuellDbProvider"].ToString().Trim(),
                                QuellVerbindungsString = r["QuellVerbindungsString"].ToString().Trim(),
                                QuellAbfrage = r["QuellAbfrage"].ToString().Trim(),
                            }
                            : new Aufgabe();
                        a.Id = Convert.ToInt32(r["Id"]);
                        a.LaufendeNummer = r["LaufendeNummer"] is DBNull ? 0 : Convert.ToInt32(r["LaufendeNummer"]);
                        a.DbProvider = r["DbProvider"].ToString().Trim();
                        a.VerbindungsString = r["VerbindungsString"].ToString().Trim();
                        a.AbfrageOderZiel = r["AbfrageOderZiel"].ToString().Trim();
                        a.DarfFehlerWerfen = !(r["DarfFehlerWerfen"] is DBNull) && Convert.ToBoolean(r["DarfFehlerWerfen"]);
                        a.AusfuehrlicheFehlermeldungAusgeben = !(r["AusfuehrlicheFehlermeldungAusgeben"] is DBNull) && Convert.ToBoolean(r["AusfuehrlicheFehlermeldungAusgeben"]);
                        liste.Add(a);
                    }
                }
            }
            return liste;
        }

        private void Bearbeite(Prozessor prozessor, List<Aufgabe> aufgaben)
        {
            // The processor is registered before the empty check, so it is disposed even when it
            // does no work.
            m_Prozessoren.Add(prozessor);
            if (aufgaben.Count == 0)
                return;
            foreach (Aufgabe a in aufgaben)
                prozessor.Aufgaben.Add(a);
            prozessor.BearbeiteAufgaben();
        }

        /// <summary>
        /// Bearbeitet alle aktiven Aufgaben des Themas; gibt false zurück, wenn etwas
        /// fehlgeschlagen ist (dann ist alles zurückgerollt).
        /// </summary>
        public bool BearbeiteDatenaustausch()
        {
            Prozessor erster = null;
            try
            {
                // All three lists are read before anything is processed, so a failure while
                // reading them happens before any write.
                List<Aufgabe> vor = LiesAufgaben("Vorbereitung");
                List<Aufgabe> import = LiesAufgaben("Import");
                List<Aufgabe> nach = LiesAufgaben("Nachbereitung");

                // With no active tasks, no processor is created and the run counts as successful.
                if (vor.Count + import.Count + nach.Count == 0)
                {
                    if (m_Interaktiv)
                        MessageBox.Show($"Für das Thema {m_ThemaId} sind keine aktiven Aufgaben eingetragen.", "Datenaustausch");
                    return true;
                }

                erster = new PraeUndPostProzessor(m_Interaktiv) { ProzessorArt = PraeUndPostProzessor.PraeUndPostProzessorArt.PraeProzessor };
                Bearbeite(erster, vor);
                Bearbeite(new TabellenImporter(m_Interaktiv), import);
                Bearbeite(new PraeUndPostProzessor(m_Interaktiv) { ProzessorArt = PraeUndPostProzessor.PraeUndPostProzessorArt.PostProzessor }, nach);

                // Commit is called only after all three phases have finished without an exception,
                // and it is called on the first processor only.
                erster.SchliesseTransaktionenAb();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Datenaustausch fehlgeschlagen", ex);
                // erster is still null if reading the tasks failed, and in that case there is
                // nothing to roll back.
                erster?.RolleTransaktionenZurueck();
                if (m_Interaktiv)
                    MessageBox.Show("Datenaustausch fehlgeschlagen: " + ex.Message, "Datenaustausch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Clearing the list makes a second Dispose call do nothing.
        /// </summary>
        public void Dispose()
        {
            foreach (Prozessor p in m_Prozessoren)
                p.Dispose();
            m_Prozessoren.Clear();
        }
    }
}
