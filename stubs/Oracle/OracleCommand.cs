// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): OracleCommand schreibt das Oracle-SQL in die
// PostgreSQL-Form um (OracleSqlUmschreiber), bindet die Parameter wie ODP.NET (nach Position, mit BindByName nach
// Namen) und führt es über Npgsql aus. Gespeicherte Prozeduren (CommandType.StoredProcedure) werden als
// PostgreSQL-Prozedur (CALL) oder -Funktion (SELECT) gleichen Namens aufgerufen.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        private OracleConnection _verbindung;
        private OracleTransaction _transaktion;
        private readonly OracleParameterCollection _parameter = new OracleParameterCollection();
        private string _text = "";
        private NpgsqlCommand _laufend;

        public OracleCommand()
        {
        }

        public OracleCommand(string cmdText)
        {
            CommandText = cmdText;
        }

        public OracleCommand(string cmdText, OracleConnection conn)
        {
            CommandText = cmdText;
            Connection = conn;
        }

        public override string CommandText
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        /// <summary>Wie bei ODP.NET: ohne BindByName werden die Parameter der Reihe nach gebunden.</summary>
        public bool BindByName { get; set; }

        /// <summary>Bei Oracle die Größe des Lesepuffers in Byte; PostgreSQL liefert die Zeilen selbst.</summary>
        public long FetchSize { get; set; } = 131072;

        /// <summary>
        /// Only stored in this stub and never read by this class, unlike ODP.NET, where it sets how
        /// much LONG or LONG RAW data is fetched with each row.
        /// </summary>
        public int InitialLONGFetchSize { get; set; }

        public new OracleConnection Connection
        {
            get { return _verbindung; }
            set { _verbindung = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _verbindung; }
            set { _verbindung = (OracleConnection)value; }
        }

        public new OracleParameterCollection Parameters
        {
            get { return _parameter; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameter; }
        }

        public new OracleTransaction Transaction
        {
            get { return _transaktion; }
            set { _transaktion = value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaktion; }
            set { _transaktion = (OracleTransaction)value; }
        }

        public override void Cancel()
        {
            NpgsqlCommand c = _laufend;
            if (c != null)
            {
                c.Cancel();
            }
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OracleParameter();
        }

        public new OracleParameter CreateParameter()
        {
            return new OracleParameter();
        }

        public override int ExecuteNonQuery()
        {
            Ausfuehrung a = Vorbereiten();
            return a.Ausfuehren(() =>
            {
                if (a.Ausgaben.Count == 0)
                {
                    return a.Befehl.ExecuteNonQuery();
                }
                // Ausgabewerte (OUT-Parameter einer Prozedur) kommen als Ergebniszeile zurück.
                int betroffen;
                using (NpgsqlDataReader r = a.Befehl.ExecuteReader())
                {
                    if (r.Read())
                    {
                        for (int i = 0; i < a.Ausgaben.Count && i < r.FieldCount; i++)
                        {
                            a.Ausgaben[i].Value = Ausgabewert(a.Ausgaben[i], r.IsDBNull(i) ? DBNull.Value : r.GetValue(i));
                        }
                    }
                    while (r.NextResult())
                    {
                    }
                    betroffen = r.RecordsAffected;
                }
                return a.IstAufruf ? -1 : betroffen;
            });
        }

        public override object ExecuteScalar()
        {
            using (OracleDataReader r = ExecuteReader())
            {
                return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
            }
        }

        public new OracleDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            Ausfuehrung a = Vorbereiten();
            CommandBehavior pgVerhalten = behavior & ~CommandBehavior.CloseConnection & ~CommandBehavior.SingleRow & ~CommandBehavior.SingleResult;
            return a.Ausfuehren(() => new OracleDataReader(a.Befehl.ExecuteReader(pgVerhalten), _verbindung, behavior));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        /// <summary>Der PostgreSQL-Befehl mit dem umgeschriebenen SQL und den gebundenen Parametern.</summary>
        private Ausfuehrung Vorbereiten()
        {
            if (_verbindung == null)
            {
                throw new InvalidOperationException("Dem Befehl ist keine Verbindung zugeordnet.");
            }
            if (_verbindung.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
            }
            NpgsqlCommand befehl = _verbindung.Pg.CreateCommand();
            // A CommandTimeout of 0 leaves Npgsql's own default of 30 seconds in place, unlike
            // ODP.NET, where 0 means the command may run without any time limit.
            if (CommandTimeout > 0)
            {
                befehl.CommandTimeout = CommandTimeout;
            }
            // Wie bei ODP.NET läuft der Befehl in der offenen Transaktion der Verbindung.
            OracleTransaction t = _verbindung.LaufendeTransaktion;
            if (t != null && t.Pg != null && t.Pg.Connection != null)
            {
                befehl.Transaction = t.Pg;
            }
            else
            {
                t = null;
            }
            Ausfuehrung a = new Ausfuehrung { Befehl = befehl, Transaktion = t, Befehlsobjekt = this, DataSource = _verbindung.DataSource };
            if (CommandType == CommandType.StoredProcedure)
            {
                ProzedurAufruf(a);
            }
            else
            {
                Umgeschrieben u = OracleSqlUmschreiber.Umschreiben(_text);
                befehl.CommandText = u.Sql;
                Binden(a, u);
            }
            return a;
        }

        /// <summary>
        /// Ohne BindByName bekommt jede Stelle ":name" den nächsten Parameter der Liste (ODP.NET). Sind weniger
        /// Parameter da als Stellen, gehören sie wie bei PL/SQL-Blöcken zu den verschiedenen Namen der Reihe nach.
        /// </summary>
        private void Binden(Ausfuehrung a, Umgeschrieben u)
        {
            List<OracleParameter> liste = _parameter.Liste;
            List<string> verschiedene = new List<string>();
            foreach (string n in u.Platzhalter)
            {
                if (!verschiedene.Exists(v => string.Equals(v, n, StringComparison.OrdinalIgnoreCase)))
                {
                    verschiedene.Add(n);
                }
            }
            for (int i = 0; i < u.Platzhalter.Count; i++)
            {
                string name = u.Platzhalter[i];
                OracleParameter p;
                if (BindByName)
                {
                    int k = _parameter.IndexOf(name);
                    if (k < 0)
                    {
                        throw OracleException.Erzeugen(1008, "not all variables bound (:" + name + ")", a.DataSource);
                    }
                    p = liste[k];
                }
                else if (liste.Count >= u.Platzhalter.Count)
                {
                    p = liste[i];
                }
                else
                {
                    int k = verschiedene.FindIndex(v => string.Equals(v, name, StringComparison.OrdinalIgnoreCase));
                    if (k >= liste.Count)
                    {
                        throw OracleException.Erzeugen(1008, "not all variables bound (:" + name + ")", a.DataSource);
                    }
                    p = liste[k];
                }
                a.Befehl.Parameters.Add(PgParameter("p" + i, p));
            }
        }

        /// <summary>
        /// Prozedur: CALL name(...) mit NULL für die OUT-Parameter, die Zeile des Ergebnisses liefert die Ausgaben.
        /// Funktion: SELECT * FROM name(Eingaben) bzw. SELECT name(...) für einen ReturnValue-Parameter.
        /// </summary>
        private void ProzedurAufruf(Ausfuehrung a)
        {
            string name = OracleSqlUmschreiber.Name(_text.Trim());
            bool istProzedur = IstProzedur(a.Befehl.Connection, name);
            OracleParameter rueckgabe = null;
            StringBuilder args = new StringBuilder();
            int n = 0;
            foreach (OracleParameter p in _parameter.Liste)
            {
                if (p.Direction == ParameterDirection.ReturnValue)
                {
                    rueckgabe = p;
                    continue;
                }
                bool ausgabe = p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput;
                if (ausgabe)
                {
                    a.Ausgaben.Add(p);
                }
                if (p.Direction == ParameterDirection.Output && !istProzedur)
                {
                    continue;
                }
                if (args.Length > 0)
                {
                    args.Append(", ");
                }
                if (BindByName)
                {
                    args.Append(OracleSqlUmschreiber.Name(p.NameImSql)).Append(" => ");
                }
                if (p.Direction == ParameterDirection.Output)
                {
                    args.Append("NULL");
                }
                else
                {
                    string pn = "p" + n++;
                    args.Append("@").Append(pn);
                    a.Befehl.Parameters.Add(PgParameter(pn, p));
                }
            }
            if (istProzedur)
            {
                a.Befehl.CommandText = "CALL " + name + "(" + args + ")";
                a.IstAufruf = true;
            }
            else if (rueckgabe != null)
            {
                a.Befehl.CommandText = "SELECT " + name + "(" + args + ")";
                a.Ausgaben.Insert(0, rueckgabe);
            }
            else
            {
                a.Befehl.CommandText = "SELECT * FROM " + name + "(" + args + ")";
                a.IstAufruf = true;
            }
        }

        private static bool IstProzedur(NpgsqlConnection c, string name)
        {
            string schema = null;
            string eigenName = name;
            int punkt = name.LastIndexOf('.');
            if (punkt > 0)
            {
                schema = Gefaltet(name.Substring(0, punkt));
                eigenName = name.Substring(punkt + 1);
            }
            eigenName = Gefaltet(eigenName);
            using (NpgsqlCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "SELECT p.prokind = 'p' FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace " +
                                  "WHERE p.proname = @n AND (n.nspname = @s OR (@s IS NULL AND n.nspname = ANY (current_schemas(true)))) LIMIT 1";
                cmd.Parameters.AddWithValue("n", eigenName);
                cmd.Parameters.Add(new NpgsqlParameter("s", NpgsqlDbType.Text) { Value = (object)schema ?? DBNull.Value });
                object o = cmd.ExecuteScalar();
                return o is bool b && b;
            }
        }

        /// <summary>Ein Namensteil so, wie PostgreSQL ihn ablegt: ungequotet klein.</summary>
        private static string Gefaltet(string teil)
        {
            teil = teil.Trim();
            return teil.StartsWith("\"") ? teil.Trim('"') : teil.ToLowerInvariant();
        }

        /// <summary>
        /// Der Wert wie Oracle ihn nimmt: ein leerer Text ist NULL. Texte gehen ohne festen Typ an PostgreSQL, so dass
        /// der Server sie wie Oracle in den Typ der Spalte oder des Vergleichs wandelt.
        /// </summary>
        private static NpgsqlParameter PgParameter(string name, OracleParameter p)
        {
            NpgsqlParameter pg = new NpgsqlParameter { ParameterName = name };
            object wert = p.Value;
            if (wert == null || wert is string s && s.Length == 0)
            {
                wert = DBNull.Value;
            }
            else if (wert is OracleString os)
            {
                wert = os.IsNull ? (object)DBNull.Value : os.Value;
            }
            else if (wert is OracleDecimal od)
            {
                wert = od.IsNull ? (object)DBNull.Value : od.Value;
            }
            switch (p.OracleDbType)
            {
                case OracleDbType.Int16:
                case OracleDbType.Int32:
                case OracleDbType.Int64:
                case OracleDbType.Decimal:
                    pg.NpgsqlDbType = NpgsqlDbType.Numeric;
                    wert = Wandeln(wert, v => Convert.ToDecimal(v, CultureInfo.CurrentCulture));
                    break;
                case OracleDbType.Single:
                    pg.NpgsqlDbType = NpgsqlDbType.Real;
                    wert = Wandeln(wert, v => Convert.ToSingle(v, CultureInfo.CurrentCulture));
                    break;
                case OracleDbType.Double:
                    pg.NpgsqlDbType = NpgsqlDbType.Double;
                    wert = Wandeln(wert, v => Convert.ToDouble(v, CultureInfo.CurrentCulture));
                    break;
                case OracleDbType.Date:
                    pg.NpgsqlDbType = NpgsqlDbType.Timestamp;
                    wert = Wandeln(wert, v => Convert.ToDateTime(v, CultureInfo.CurrentCulture));
                    break;
                case OracleDbType.Blob:
                    pg.NpgsqlDbType = NpgsqlDbType.Bytea;
                    break;
                default:
                    // Varchar2, Clob: als Text unbestimmten Typs
                    pg.NpgsqlDbType = NpgsqlDbType.Unknown;
                    if (wert != DBNull.Value && !(wert is string))
                    {
                        wert = wert is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                                                  : Convert.ToString(wert, CultureInfo.CurrentCulture);
                    }
                    break;
            }
            pg.Value = wert;
            pg.Direction = ParameterDirection.Input;
            return pg;
        }

        private static object Wandeln(object wert, Func<object, object> wandler)
        {
            return wert == DBNull.Value ? wert : wandler(wert);
        }

        /// <summary>Ausgabewerte wie bei ODP.NET: Texte als OracleString, Zahlen als OracleDecimal.</summary>
        private static object Ausgabewert(OracleParameter p, object wert)
        {
            switch (p.OracleDbType)
            {
                case OracleDbType.Varchar2:
                    return wert == DBNull.Value ? OracleString.Null : new OracleString(Convert.ToString(wert, CultureInfo.CurrentCulture));
                case OracleDbType.Int16:
                case OracleDbType.Int32:
                case OracleDbType.Int64:
                case OracleDbType.Decimal:
                case OracleDbType.Single:
                case OracleDbType.Double:
                    return wert == DBNull.Value ? OracleDecimal.Null : new OracleDecimal(Convert.ToDecimal(wert, CultureInfo.InvariantCulture));
                // Other types, such as Date, come back as the plain .NET value in this stub,
                // whereas ODP.NET hands output parameters back as its own provider types, such as
                // OracleDate, by default.
                default:
                    return wert;
            }
        }

        internal void Beendet(NpgsqlCommand c)
        {
            if (_laufend == c)
            {
                _laufend = null;
            }
        }

        /// <summary>
        /// Ein Befehl in einer Transaktion läuft hinter einem Sicherungspunkt: schlägt er fehl, wird nur er
        /// zurückgenommen und die Transaktion bleibt wie bei Oracle nutzbar.
        /// </summary>
        private sealed class Ausfuehrung
        {
            public NpgsqlCommand Befehl;
            public OracleTransaction Transaktion;
            public OracleCommand Befehlsobjekt;
            public string DataSource;
            public bool IstAufruf;
            public readonly List<OracleParameter> Ausgaben = new List<OracleParameter>();

            public T Ausfuehren<T>(Func<T> aktion)
            {
                Befehlsobjekt._laufend = Befehl;
                bool sicherung = Transaktion != null;
                try
                {
                    if (sicherung)
                    {
                        Sql("SAVEPOINT oracle_anweisung");
                    }
                    T ergebnis = aktion();
                    if (sicherung)
                    {
                        Freigeben();
                    }
                    return ergebnis;
                }
                catch (Exception ex) when (ex is NpgsqlException || ex is InvalidOperationException && ex.InnerException is NpgsqlException)
                {
                    Zuruecknehmen();
                    throw OracleException.Aus(ex, DataSource);
                }
                finally
                {
                    Befehlsobjekt.Beendet(Befehl);
                }
            }

            public void Freigeben()
            {
                if (Transaktion != null && Befehl.Connection.State == ConnectionState.Open && Transaktion.Pg.Connection != null)
                {
                    Sql("RELEASE SAVEPOINT oracle_anweisung");
                }
            }

            public void Zuruecknehmen()
            {
                if (Transaktion != null && Befehl.Connection.State == ConnectionState.Open && Transaktion.Pg.Connection != null)
                {
                    try
                    {
                        Sql("ROLLBACK TO SAVEPOINT oracle_anweisung");
                        Sql("RELEASE SAVEPOINT oracle_anweisung");
                    }
                    catch (NpgsqlException)
                    {
                    }
                }
            }

            private void Sql(string sql)
            {
                using (NpgsqlCommand c = Befehl.Connection.CreateCommand())
                {
                    c.Transaction = Befehl.Transaction;
                    c.CommandText = sql;
                    c.ExecuteNonQuery();
                }
            }
        }
    }
}
