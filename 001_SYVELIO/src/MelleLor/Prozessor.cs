/*
 * Abstract base for classes that work through a set of database tasks while sharing static state
 * across all instances: a log buffer, an optional output window, a map from connections to the
 * tasks they serve, and a map of transactions keyed by connection string. A subclass fills
 * Aufgaben, then BearbeiteAufgaben builds the connections once per instance and calls the abstract
 * BearbeiteAufgabe for each task in sorted order. GibDatenbankVerbindung hands out connections and
 * begins a transaction whenever it opens a closed shared connection whose string has none yet.
 * SchliesseTransaktionenAb or RolleTransaktionenZurueck end those transactions, and Dispose
 * releases the shared state. Every message goes to the log and the console, and also to a colored
 * output window when one is shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows.Forms;

namespace MelleLor
{
    public abstract class Prozessor : IDisposable
    {
        /// <summary>
        /// The static fields are shared by every subclass instance, so connections, transactions
        /// and the log span the whole exchange rather than one processor.
        /// </summary>
        protected static AusgabefensterDatenaustausch _ausgabefenster;
        protected static StringBuilder _log;
        /// <summary>
        /// Each key is a connection, and its list holds the tasks served by it;
        /// GibDatenbankVerbindung finds a task's connection by searching these lists.
        /// </summary>
        protected static Dictionary<DbConnection, List<Aufgabe>> _verbindungen;
        /// <summary>
        /// Keyed by connection string, so there is at most one transaction per distinct string;
        /// commit and rollback walk all entries.
        /// </summary>
        protected static Dictionary<string, DbTransaction> _transaktionen;
        protected static int _anzahlInstanzen; // Zur Nachverfolgung, wie viele Importer, praeprozessoren und Postprozessoren instanziiert worden sind (one-way)
        /// <summary>
        /// This is a per-instance guard, but the dictionary it fills is static, so each new
        /// instance adds its tasks to the same shared map.
        /// </summary>
        protected bool _verbindungenErzeugt;   // Verbindungen zum Server werden in der RAM-DB gespeichert, jede Verbindung wird nur einmal aufgebaut
        private bool _disposed = false;

        protected enum Meldungstyp { Fehler, Warnung, Info };

        /// <summary>
        /// Gibt die Aufgaben dieses Prozessors als bequem sortierte Liste zurück
        /// </summary>
        public SortedSet<Aufgabe> Aufgaben { get; set; }

        /// <summary>
        /// Gibt die aktuelle Aufgabe zurück, sobald block 'BearbeiteAufgabe' aufgerufen wird
        /// </summary>
        protected Aufgabe AktuelleAufgabe { get; private set; }

        /// <summary>
        /// Bestimmt, ob es sinnvoll ist, ein Ausgabefenster für Meldungen zu haben
        /// </summary>
        public bool AusgabefensterAnzeigen { get; set; }

        /// <summary>
        /// Reading this before any instance has been constructed throws, because _log is only
        /// created by the first constructor call.
        /// </summary>
        public static string Log
        {
            get { return _log.ToString(); }
        }

        public Prozessor() : this(true)
        { }



        protected Prozessor(bool ausgabefensterAnzeigen)
        {
            // The count rises here and falls only in Dispose(true); when it reaches 1, the log is
            // reset and the start message is written.
            _anzahlInstanzen++;
            Aufgaben = new SortedSet<Aufgabe>();
            AusgabefensterAnzeigen = ausgabefensterAnzeigen;

            // Bei der ersten Ausführung:
            if (_anzahlInstanzen == 1)
            {
                // Ausgabefenster erzeugen
                if (AusgabefensterAnzeigen)
                {
                    _ausgabefenster = new AusgabefensterDatenaustausch();
                    _ausgabefenster.Show();
                }

                // Initialisieren, sofern das noch nicht passiert ist
                _log = new StringBuilder();

                // The D format writes the long date form of the current culture.
                string meldung = $"*** {DateTime.Now:D} Starte Datenaustausch ***";
                if (!String.IsNullOrEmpty(meldung))
                {
                    SchreibeMeldung(meldung, Meldungstyp.Info);
                }
            }

            // Ausgabefenster nachträglich erzeugen, falls ein früherer Prozessor keines hatte
            if (AusgabefensterAnzeigen && (_ausgabefenster == null || _ausgabefenster.IsDisposed))
            {
                // A later instance may want a window when the first did not, or the user may have
                // closed the earlier one, which leaves it disposed.
                _ausgabefenster = new AusgabefensterDatenaustausch();
                _ausgabefenster.Show();
            }
        }


        public void BearbeiteAufgaben()
        {
            // Erzeuge Verbindungen zu allen Datenbanken, auf die zugegriffen werden soll
            ErzeugeVerbindungen();

            // SortedSet yields tasks in the order defined by Aufgabe's comparison, not in
            // insertion order.
            foreach (Aufgabe aufgabe in Aufgaben)
            {
                // Set before the call so that subclass code can read the current task through
                // AktuelleAufgabe.
                AktuelleAufgabe = aufgabe;
                BearbeiteAufgabe(aufgabe);
            }

            // Only an Importer or a PraeUndPostProzessor with a known ProzessorArt writes a
            // closing message; any other subclass ends silently.
            if (this is Importer)
            {
                SchreibeMeldung("Datenaustausch beendet", Meldungstyp.Info);
            }
            else if (this is PraeUndPostProzessor)
            {
                switch (((PraeUndPostProzessor)this).ProzessorArt)
                {
                    case PraeUndPostProzessor.PraeUndPostProzessorArt.PraeProzessor:
                        SchreibeMeldung("Vorbereitungen beendet", Meldungstyp.Info);
                        break;

                    case PraeUndPostProzessor.PraeUndPostProzessorArt.PostProzessor:
                        SchreibeMeldung("Nachbereitungen beendet", Meldungstyp.Info);
                        break;

                    default:
                        break;
                }
            }
        }



        protected bool EnthaeltCommandDdl(string commandText)
        {
            // Matches CREATE, DROP, TRUNCATE or ALTER TABLE, in any case, as a whole word followed
            // by whitespace. For example, "drop table x" matches, while "CREATED_AT" and "ALTER
            // VIEW v" do not.
            return Regex.IsMatch(commandText, @"\b(CREATE|DROP|TRUNCATE|ALTER TABLE)\s", RegexOptions.IgnoreCase);
        }

        protected void ErzeugeVerbindungen()
        {
            if (_verbindungenErzeugt)
            {
                return;
            }

            if (_verbindungen == null)
            {
                _verbindungen = new Dictionary<DbConnection, List<Aufgabe>>();
            }

            // The flag is set before the loop, so if creation fails partway, later calls on this
            // instance do not retry.
            _verbindungenErzeugt = true;

            // Distinct on an anonymous type compares both properties by value, so each provider
            // and string pair produces one candidate connection.
            var distinkte = Aufgaben.Select(a => new { DbProvider = a.DbProvider, VerbindungsString = a.VerbindungsString }).Distinct();

            if (distinkte == null)
            {
                throw new Exception("Aufgaben sind leer");
            }

            try
            {
                foreach (var provVerb in distinkte)
                {
                    // nicht mit _providerFactoryM arbeiten, muss bereits in Aufgabe vorliegen
                    DbProviderFactory factory = DbProviderFactories.GetFactory(provVerb.DbProvider);
                    DbConnection verbindung = factory.CreateConnection();
                    verbindung.ConnectionString = provVerb.VerbindungsString;

                    // An existing key is reused when it has the same runtime type and
                    // SindParameterGleich accepts it. Tasks whose strings are not identical can
                    // therefore share one connection.
                    DbConnection vorhandeneVerbindung = _verbindungen.Keys.FirstOrDefault(k =>
                        k.GetType() == verbindung.GetType() && Verbindungsparameter.SindParameterGleich(verbindung, k));

                    // bekannte Verbindung
                    if (vorhandeneVerbindung != null)
                    {
                        var vorhandeneAufgaben = _verbindungen[vorhandeneVerbindung];
                        // Adds matching tasks whose Id is not yet listed, so a second instance
                        // with overlapping tasks does not create duplicates.
                        vorhandeneAufgaben.AddRange(Aufgaben.Where(a => a.DbProvider == provVerb.DbProvider && Verbindungsparameter.SindParameterGleich(verbindung, a.VerbindungsString) && !vorhandeneAufgaben.Any(va => va.Id == a.Id)));
                        // The candidate was never opened and is not stored, so it is discarded
                        // here.
                        verbindung.Dispose();; // unnötige verbindung dispose
                    }
                    else // unbekannte Verbindung
                    {
                        _verbindungen.Add(verbindung, Aufgaben.Where(a => a.DbProvider == provVerb.DbProvider && Verbindungsparameter.SindParameterGleich(verbindung, a.VerbindungsString)).ToList());
                    }
                }
            }
            catch(Exception ex)
            { 
                // Errors are logged and shown, not rethrown. Pairs after the failing one get no
                // connection, which later makes GibDatenbankVerbindung throw for their tasks.
                SchreibeMeldung(ex.Message, Meldungstyp.Fehler);

                if (AusgabefensterAnzeigen)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Gibt die Datenbankverbindung für die übergebene Aufgabe zurück
        /// </summary>
        protected DbConnection GibDatenbankVerbindung(Aufgabe aufgabe, bool erzwingeNeueVerbindung)
        {
            DbConnection verbindung;

            // A forced connection is opened at once and never stored in _verbindungen, so the
            // caller owns it. Because it is already open, no transaction is begun for it below.
            if (erzwingeNeueVerbindung)
            {
                verbindung = DbProviderFactories.GetFactory(aufgabe.DbProvider).CreateConnection();
                verbindung.ConnectionString = aufgabe.VerbindungsString;
                verbindung.Open();
            }
            else
            {
                // Uses Aufgabe's equality through Contains and takes the first connection whose
                // list holds the task; _verbindungen must already exist, so ErzeugeVerbindungen
                // has to run first.
                verbindung = _verbindungen.Where(v => v.Value.Contains(aufgabe))
                                          ?.Select(v => v.Key)
                                          ?.FirstOrDefault();
            }
            
            if (verbindung == null)
            {
                throw new Exception(String.Format("Keine Verbindung zu Aufgabe {0} gefunden.", aufgabe.LaufendeNummer));
            }

            // Transactions begin only when a closed shared connection is opened here. A connection
            // that is already open, or whose string already has an entry, gets no new transaction.
            if (verbindung.State != ConnectionState.Open)
            {
                verbindung.Open();

                if (_transaktionen == null)
                {
                    _transaktionen = new Dictionary<string, DbTransaction>();
                }

                if (!_transaktionen.ContainsKey(verbindung.ConnectionString))
                {
                    DbTransaction transaktion = verbindung.BeginTransaction();
                    _transaktionen.Add(verbindung.ConnectionString, transaktion);
                }
            }

            return verbindung;
        }



        public void SchliesseTransaktionenAb()
        {
            if (_transaktionen == null)
            {
                return;
            }

            // Each transaction is committed on its own; a failure is reported and the loop
            // continues with the rest. Entries stay in the dictionary until Dispose.
            foreach (DbTransaction transaktion in _transaktionen.Values)
            {                
                try
                {
                    if (transaktion != null)
                    {
                        transaktion.Commit();
                    }
                }
                catch (Exception ex)
                {
                    SchreibeMeldung(ex.Message, Meldungstyp.Fehler);

                    if (AusgabefensterAnzeigen)
                    {
                        MessageBox.Show("Konnte Transaktion nicht abschließen: " + ex.Message);
                    }
                }
            }

            // This message is written even when one or more commits failed.
            SchreibeMeldung("Transaktionen abgeschlossen", Meldungstyp.Info);
        }

        public void RolleTransaktionenZurueck()
        {
            if (_transaktionen == null)
            {
                return;
            }

            foreach (DbTransaction transaktion in _transaktionen.Values)
            {
                try
                {
                    // A transaction whose Connection is null or not open is skipped without any
                    // message.
                    if (transaktion?.Connection?.State == ConnectionState.Open)
                    {
                        transaktion.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    SchreibeMeldung(ex.Message, Meldungstyp.Fehler);

                    if (AusgabefensterAnzeigen)
                    {
                        MessageBox.Show("Konnte Transaktion nicht zurückrollen: " + ex.Message);
                    }
                }
            }
        }



        protected void SchreibeMeldung(string meldung, Meldungstyp meldungstyp)
        {
            // Schreibe Meldung über den Fortschritt in das Ausgabefenster und in das Log
            switch (meldungstyp)
            {
                case Meldungstyp.Fehler:
                    SchreibeFehler(meldung);
                    break;
                case Meldungstyp.Warnung:
                    SchreibeWarnung(meldung);
                    break;
                case Meldungstyp.Info:
                    SchreibeInfo(meldung);
                    break;
            }

            // Ausgabefenster updaten
            if (AusgabefensterAnzeigen)
            {
                // Refresh repaints the window immediately, so progress is visible while long work
                // runs on the same thread.
                _ausgabefenster.Refresh();
            }
        }

        private void SchreibeFehler(string meldung)
        {
            // Gives lines such as "14:03:07.4    [FEHLER ]: text"; the labels are padded to equal
            // width so the message columns line up.
            string meldungModifiziert = $"{DateTime.Now:HH:mm:ss.f}    [FEHLER ]: {meldung}";
            SchreibeTextInAusgabe(meldungModifiziert, System.Drawing.Color.IndianRed);
        }

        private void SchreibeWarnung(string meldung)
        {
            string meldungModifiziert = $"{DateTime.Now:HH:mm:ss.f}    [WARNUNG]: {meldung}";
            SchreibeTextInAusgabe(meldungModifiziert, System.Drawing.Color.Orange);
        }

        private void SchreibeInfo(string meldung)
        {
            string meldungModifiziert = $"{DateTime.Now:HH:mm:ss.f}    [INFO   ]: {meldung}";
            SchreibeTextInAusgabe(meldungModifiziert, System.Drawing.Color.Black);
        }

        private void SchreibeTextInAusgabe(string text, System.Drawing.Color farbe)
        {
            _log.AppendLine(text); 
            // Switches on Color.Name, so only the named colors IndianRed and Orange map to red and
            // dark yellow; all others, Black included, print black.
            switch(farbe.Name)
            {
                case "IndianRed":
                    System.Console.ForegroundColor = ConsoleColor.Red;
                    break;
                case "Orange":
                    System.Console.ForegroundColor = ConsoleColor.DarkYellow;
                    break;
                default:
                    System.Console.ForegroundColor = ConsoleColor.Black;
                    break;
            }
            System.Console.WriteLine(text);

            if (!AusgabefensterAnzeigen)
            {
                return;
            }

            // The length is taken before appending so the selection covers just the new text. With
            // 120 characters present and a 40-character text, characters 120 to 159 are colored
            // and the newline is not.
            int textlaenge = _ausgabefenster.Ausgabebereich.TextLength;

            _ausgabefenster.Ausgabebereich.AppendText(text);
            _ausgabefenster.Ausgabebereich.AppendText("\n");

            _ausgabefenster.Ausgabebereich.Select(textlaenge, text.Length);
            _ausgabefenster.Ausgabebereich.SelectionColor = farbe;
            _ausgabefenster.Ausgabebereich.DeselectAll();

            _ausgabefenster.Ausgabebereich.ScrollToCaret();
        }

        /// <summary>
        /// Called once per task by BearbeiteAufgaben, after AktuelleAufgabe has been set to the
        /// same task.
        /// </summary>
        protected abstract void BearbeiteAufgabe(Aufgabe aufgabe);

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Because this state is static, disposing any one instance disposes the
                    // transactions and connections of every instance.
                    if (_transaktionen != null)
                    {
                        foreach (var transaktion in _transaktionen)
                        {
                            try
                            {
                                transaktion.Value?.Dispose();
                            }
                            catch { }
                        }

                        // Resetting to null lets a later GibDatenbankVerbindung or
                        // ErzeugeVerbindungen call create a fresh dictionary.
                        _transaktionen = null;
                    }

                    if (_verbindungen != null)
                    {
                        foreach (var verbindung in _verbindungen)
                        {
                            try
                            {
                                verbindung.Key?.Dispose(); // Schließt die Verbindung
                            }
                            catch { }
                        }

                        _verbindungen = null;
                    }

                    // The instance count only drops on the disposing path; once it returns to
                    // zero, the next constructor starts a new log.
                    _anzahlInstanzen--;
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
