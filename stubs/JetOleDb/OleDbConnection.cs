// Ersatz für System.Data.OleDb.OleDbConnection mit dem Jet/ACE-Provider (Access-Datenbank-Engine):
// die Datei aus "Data Source=" ist hier eine SQLite-Datei; ein Datenbankkennwort wird nicht ausgewertet.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace JetOleDb
{
    /// <summary>
    /// Checks that a provider is given and that it is a Jet provider, then opens the Data Source
    /// file as a SQLite database without pooling, or through JetExcel when Extended Properties
    /// mention Excel. Commands reach the SQLite connection through Innen and check its state with
    /// PruefeOffen. They also attach other files under aliases from AnhangAlias and Einbinden, and
    /// register their readers so that LeserPuffern can buffer them when a table is locked. Only one
    /// unfinished transaction is allowed at a time. Close forgets the attachments and the current
    /// transaction.
    /// </summary>
    public sealed class OleDbConnection : DbConnection, ICloneable
    {
        private string m_VerbindungsString = string.Empty;
        private SQLiteConnection m_Innen;
        private readonly Dictionary<string, string> m_Anhaenge = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal OleDbTransaction m_Transaktion;
        private bool m_Excel;
        private readonly List<WeakReference> m_Leser = new List<WeakReference>();

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SQLiteConnection Innen { get { return m_Innen; } }

        public override string ConnectionString
        {
            get { return m_VerbindungsString; }
            set
            {
                if (State == ConnectionState.Open) throw new InvalidOperationException("Die ConnectionString-Eigenschaft kann bei geöffneter Verbindung nicht geändert werden.");
                m_VerbindungsString = value ?? string.Empty;
            }
        }

        public override string Database { get { return string.Empty; } }

        public override string DataSource
        {
            get
            {
                var b = new OleDbConnectionStringBuilder(m_VerbindungsString);
                return b.DataSource;
            }
        }

        public string Provider
        {
            get
            {
                var b = new OleDbConnectionStringBuilder(m_VerbindungsString);
                return b.Provider;
            }
        }

        public override string ServerVersion
        {
            get
            {
                if (State != ConnectionState.Open) throw new InvalidOperationException("Ungültiger Vorgang. Die Verbindung ist geschlossen.");
                // This returns the same fixed version string whatever the provider or file, while
                // the real class asks the provider for its version.
                return "04.00.0000";
            }
        }

        /// <summary>
        /// This is fixed at 15 here; the real class reads Connect Timeout from the connection
        /// string and uses 15 only when it is absent.
        /// </summary>
        public override int ConnectionTimeout { get { return 15; } }

        public override ConnectionState State
        {
            get { return m_Innen == null ? ConnectionState.Closed : m_Innen.State; }
        }

        /// <summary>Pfad der Datenbankdatei, wie ihn das Dateisystem hier braucht (\ → /, Groß-/Kleinschreibung wie vorhanden).</summary>
        internal static string DateiPfad(string pfad)
        {
            if (string.IsNullOrEmpty(pfad)) return pfad;
            pfad = pfad.Trim().Trim('"');
            if (Path.DirectorySeparatorChar == '/') pfad = pfad.Replace('\\', '/');
            try { pfad = Path.GetFullPath(pfad); } catch { }
            if (File.Exists(pfad) || Path.DirectorySeparatorChar != '/') return pfad;
            // Unter Windows ist die Groß-/Kleinschreibung der Pfade gleichgültig: vorhandene Einträge suchen.
            string[] teile = pfad.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string akt = "/";
            foreach (var t in teile)
            {
                string naechst = Path.Combine(akt, t);
                if (!File.Exists(naechst) && !Directory.Exists(naechst) && Directory.Exists(akt))
                {
                    var treffer = Directory.EnumerateFileSystemEntries(akt).FirstOrDefault(e => string.Equals(Path.GetFileName(e), t, StringComparison.OrdinalIgnoreCase));
                    if (treffer != null) naechst = treffer;
                }
                akt = naechst;
            }
            return akt;
        }

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("Die Verbindung wurde nicht geschlossen. Der aktuelle Status der Verbindung ist 'Geöffnet'.");
            var b = new OleDbConnectionStringBuilder(m_VerbindungsString);
            if (string.IsNullOrEmpty(b.Provider))
            {
                throw new ArgumentException("Es wurde kein OLE DB-Provider angegeben. Der OleDbConnection-Verbindungszeichenfolge muss ein Providername hinzugefügt werden, z.B. 'Provider=SQLOLEDB;'.");
            }
            if (!OleDbEnumerator.IstJetProvider(b.Provider))
            {
                throw new InvalidOperationException(string.Format("Der '{0}'-Provider ist nicht auf dem lokalen Computer registriert.", b.Provider));
            }
            string pfad = DateiPfad(b.DataSource);
            string erweitert = b.ContainsKey("Extended Properties") ? Convert.ToString(b["Extended Properties"]) : string.Empty;
            if (erweitert.IndexOf("Excel", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                m_Innen = JetExcel.Oeffnen(pfad, erweitert);
                m_Excel = true;
                m_Innen.StateChange += InnenStatus;
                JetFunktionen.Anmelden(m_Innen);
                OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
                return;
            }
            if (string.IsNullOrEmpty(pfad) || !File.Exists(pfad))
            {
                throw OleDbException.Erzeuge(JetFehler.DateiFehlt(b.DataSource), JetFehler.E_FAIL);
            }
            JetDatei.PruefeFormat(pfad);
            m_Excel = false;
            m_Innen = new SQLiteConnection(SQLiteVerbindungsString(pfad));
            try
            {
                m_Innen.Open();
            }
            catch (SQLiteException ex)
            {
                m_Innen.Dispose();
                m_Innen = null;
                throw OleDbException.AusSQLite(ex, null, pfad);
            }
            JetFunktionen.Anmelden(m_Innen);
            // Jet schreibt jede Änderung in die Datei selbst (das Programm kopiert .mdb-Dateien mit File.Copy): nach jedem Commit zurückschreiben
            using (var cmd = m_Innen.CreateCommand()) { cmd.CommandText = "PRAGMA wal_autocheckpoint = 1"; cmd.ExecuteNonQuery(); }
            m_Innen.StateChange += InnenStatus;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        internal static string SQLiteVerbindungsString(string pfad)
        {
            var sb = new SQLiteConnectionStringBuilder();
            sb.DataSource = pfad;
            sb.FailIfMissing = true;
            sb.BinaryGUID = false;
            sb.Pooling = false;
            sb.DefaultTimeout = 30;
            sb.BusyTimeout = 10000;
            // Jet lässt mehrere Verbindungen gleichzeitig lesen und schreiben; bei SQLite leistet das der WAL-Modus.
            sb.JournalMode = SQLiteJournalModeEnum.Wal;
            return sb.ConnectionString;
        }

        private void InnenStatus(object sender, StateChangeEventArgs e)
        {
        }

        public override void Close()
        {
            if (m_Innen == null) return;
            var innen = m_Innen;
            m_Innen = null;
            m_Anhaenge.Clear();
            m_Transaktion = null;
            innen.StateChange -= InnenStatus;
            innen.Close();
            innen.Dispose();
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("Der Jet-Provider unterstützt ChangeDatabase nicht.");
        }

        public new OleDbTransaction BeginTransaction()
        {
            return (OleDbTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return (OleDbTransaction)BeginDbTransaction(isolationLevel);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            PruefeOffen("BeginTransaction");
            if (m_Transaktion != null && !m_Transaktion.Beendet)
            {
                throw new InvalidOperationException("OleDbConnection unterstützt keine parallelen Transaktionen.");
            }
            m_Transaktion = new OleDbTransaction(this, m_Innen.BeginTransaction(), isolationLevel);
            return m_Transaktion;
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand(string.Empty, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        internal void PruefeOffen(string methode)
        {
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException(string.Format("{0} erfordert eine geöffnete und verfügbare Connection. Der aktuelle Status der Verbindung ist Geschlossen.", methode));
            }
        }

        /// <summary>Alias für eine andere Datenbankdatei ("IN 'x.mdb'"); dieselbe Datei bekommt denselben Alias.</summary>
        internal string AnhangAlias(string pfad)
        {
            string voll = DateiPfad(pfad);
            foreach (var kv in m_Anhaenge) if (string.Equals(kv.Value, voll, StringComparison.OrdinalIgnoreCase)) return kv.Key;
            return "jet_db" + (m_Anhaenge.Count + 1);
        }

        /// <summary>Bindet die Dateien einer Anweisung ein, die noch nicht eingebunden sind.</summary>
        internal void Einbinden(Dictionary<string, string> anhaenge)
        {
            foreach (var kv in anhaenge)
            {
                if (m_Anhaenge.ContainsKey(kv.Key)) continue;
                string voll = DateiPfad(kv.Value);
                if (!File.Exists(voll)) throw OleDbException.Erzeuge(JetFehler.DateiFehlt(kv.Value), JetFehler.E_FAIL);
                JetDatei.PruefeFormat(voll);
                using (var cmd = m_Innen.CreateCommand())
                {
                    cmd.CommandText = "ATTACH DATABASE @pfad AS " + kv.Key;
                    cmd.Parameters.AddWithValue("@pfad", voll);
                    cmd.ExecuteNonQuery();
                }
                m_Anhaenge[kv.Key] = voll;
            }
        }

        internal void LeserMerken(OleDbDataReader r)
        {
            m_Leser.RemoveAll(w => !(w.Target is OleDbDataReader x) || !x.IstOffen);
            m_Leser.Add(new WeakReference(r));
        }

        /// <summary>Offene Leser puffern, damit SQLite die Tabelle ändern/löschen kann; false, wenn keiner offen war.</summary>
        internal bool LeserPuffern()
        {
            bool einer = false;
            foreach (var w in m_Leser)
            {
                if (w.Target is OleDbDataReader r && r.IstOffen) { r.Puffern(); einer = true; }
            }
            m_Leser.Clear();
            return einer;
        }

        #region Schema

        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            PruefeOffen("GetOleDbSchemaTable");
            if (schema == OleDbSchemaGuid.Tables) return JetSchema.Tabellen(m_Innen, restrictions, m_Excel);
            if (schema == OleDbSchemaGuid.Columns) return JetSchema.Spalten(m_Innen, restrictions);
            if (schema == OleDbSchemaGuid.Procedures) return JetSchema.Prozeduren();
            if (schema == OleDbSchemaGuid.Indexes) return JetSchema.Indizes(m_Innen, restrictions);
            // Only these four schema GUIDs are served; any other throws ArgumentException here,
            // while the real class passes the request on to the provider.
            throw new ArgumentException("Der angeforderte Schemasatz wird vom Jet-Ersatz nicht geliefert.");
        }

        public override DataTable GetSchema()
        {
            return GetSchema("MetaDataCollections");
        }

        public override DataTable GetSchema(string collectionName)
        {
            return GetSchema(collectionName, null);
        }

        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            PruefeOffen("GetSchema");
            object[] r = restrictionValues == null ? null : restrictionValues.Cast<object>().ToArray();
            switch ((collectionName ?? string.Empty).ToUpperInvariant())
            {
                case "TABLES": return JetSchema.Tabellen(m_Innen, r, m_Excel);
                case "COLUMNS": return JetSchema.Spalten(m_Innen, r);
                case "PROCEDURES": return JetSchema.Prozeduren();
                case "INDEXES": return JetSchema.Indizes(m_Innen, r);
                // Only the four collections served above are listed, where the real class lists
                // many more.
                case "METADATACOLLECTIONS":
                    var t = new DataTable("MetaDataCollections");
                    t.Columns.Add("CollectionName", typeof(string));
                    t.Columns.Add("NumberOfRestrictions", typeof(int));
                    t.Columns.Add("NumberOfIdentifierParts", typeof(int));
                    t.Rows.Add("Tables", 4, 3);
                    t.Rows.Add("Columns", 4, 4);
                    t.Rows.Add("Procedures", 4, 3);
                    t.Rows.Add("Indexes", 5, 4);
                    return t;
                default:
                    throw new ArgumentException(string.Format("Die angeforderte Auflistung ({0}) ist nicht definiert.", collectionName));
            }
        }

        #endregion

        public object Clone()
        {
            return new OleDbConnection(m_VerbindungsString);
        }

        /// <summary>
        /// This is empty here; the real ResetState asks the provider for the connection's state and
        /// updates State.
        /// </summary>
        public void ResetState()
        {
        }

        /// <summary>
        /// This is empty here; the SQLite connection string turns pooling off, so there is no pool
        /// to release.
        /// </summary>
        public static void ReleaseObjectPool()
        {
        }
    }
}
