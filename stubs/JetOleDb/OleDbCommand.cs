// Ersatz für System.Data.OleDb.OleDbCommand (Access-Datenbank-Engine): setzt das Jet-SQL um (JetSql) und führt es
// auf der SQLite-Verbindung aus; Parameter werden wie bei Jet nach ihrer Reihenfolge gebunden.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace JetOleDb
{
    /// <summary>
    /// Runs Jet SQL on the SQLite connection behind OleDbConnection: Umsetzen translates the text,
    /// turning TableDirect and StoredProcedure into a select of the named object. Vorbereiten
    /// attaches any other database files the statement names. InnerBefehl builds each SQLite
    /// command with this command's transaction, or else the connection's, and binds the parameters
    /// by position. A translated statement may expand into several SQLite statements, and only the
    /// one at Haupt takes parameters and supplies the row count or the reader. SELECT … INTO
    /// becomes CREATE TABLE from the query's column types followed by INSERT. ExecuteNonQuery
    /// retries once after buffering open readers when SQLite reports a locked table.
    /// </summary>
    public sealed class OleDbCommand : DbCommand, ICloneable
    {
        private string m_Text = string.Empty;
        private OleDbConnection m_Verbindung;
        private OleDbTransaction m_Transaktion;
        private readonly OleDbParameterCollection m_Parameter = new OleDbParameterCollection();
        private int m_Zeitlimit = 30;
        private CommandType m_Art = CommandType.Text;
        private SQLiteCommand m_Aktiv;

        public OleDbCommand() { }

        public OleDbCommand(string cmdText) { m_Text = cmdText ?? string.Empty; }

        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText) { m_Verbindung = connection; }

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction) : this(cmdText, connection) { m_Transaktion = transaction; }

        public override string CommandText { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        public override int CommandTimeout { get { return m_Zeitlimit; } set { m_Zeitlimit = value; } }

        public override CommandType CommandType { get { return m_Art; } set { m_Art = value; } }

        /// <summary>
        /// This defaults to false here, whereas the real OleDbCommand reports true until it is set.
        /// </summary>
        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new OleDbConnection Connection { get { return m_Verbindung; } set { m_Verbindung = value; } }

        protected override DbConnection DbConnection { get { return m_Verbindung; } set { m_Verbindung = (OleDbConnection)value; } }

        public new OleDbParameterCollection Parameters { get { return m_Parameter; } }

        protected override DbParameterCollection DbParameterCollection { get { return m_Parameter; } }

        public new OleDbTransaction Transaction { get { return m_Transaktion; } set { m_Transaktion = value; } }

        protected override DbTransaction DbTransaction { get { return m_Transaktion; } set { m_Transaktion = (OleDbTransaction)value; } }

        public override void Cancel()
        {
            var c = m_Aktiv;
            if (c != null) c.Cancel();
        }

        public new OleDbParameter CreateParameter() { return new OleDbParameter(); }

        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        /// <summary>
        /// This does nothing here, while the real class has the provider prepare the command.
        /// </summary>
        public override void Prepare() { }

        public void ResetCommandTimeout() { m_Zeitlimit = 30; }

        public object Clone()
        {
            var c = new OleDbCommand(m_Text, m_Verbindung, m_Transaktion) { CommandType = m_Art, CommandTimeout = m_Zeitlimit };
            foreach (OleDbParameter p in m_Parameter) c.Parameters.Add((OleDbParameter)p.Clone());
            return c;
        }

        /// <summary>Umgesetzte Anweisung; bei CommandType.TableDirect/StoredProcedure wie Jet: Tabelle bzw. gespeicherte Abfrage.</summary>
        private JetAnweisung Umsetzen()
        {
            if (m_Verbindung == null) throw new InvalidOperationException("ExecuteReader: Die Connection-Eigenschaft wurde nicht initialisiert.");
            m_Verbindung.PruefeOffen("Execute");
            if (string.IsNullOrWhiteSpace(m_Text)) throw new InvalidOperationException("ExecuteReader: Die CommandText-Eigenschaft wurde nicht initialisiert.");
            string sql = m_Text;
            if (m_Art == CommandType.TableDirect) sql = "SELECT * FROM [" + m_Text.Trim('[', ']') + "]";
            else if (m_Art == CommandType.StoredProcedure) sql = "SELECT * FROM [" + m_Text.Trim('[', ']') + "]";
            return JetSql.Umsetzen(sql, m_Verbindung.AnhangAlias);
        }

        private SQLiteCommand InnerBefehl(string sql, JetAnweisung anw, bool mitParametern)
        {
            var c = m_Verbindung.Innen.CreateCommand();
            c.CommandText = sql;
            c.CommandTimeout = m_Zeitlimit;
            var t = m_Transaktion ?? m_Verbindung.m_Transaktion;
            if (t != null && !t.Beendet && t.Innen != null) c.Transaction = t.Innen;
            if (mitParametern)
            {
                if (anw.ParameterAnzahl > 0 && m_Parameter.Count < anw.ParameterAnzahl)
                {
                    throw OleDbException.Erzeuge(JetFehler.Meldung("no such column: ?", SQLiteErrorCode.Error, anw, null, out int hr), hr);
                }
                int n = 0;
                foreach (OleDbParameter p in m_Parameter)
                {
                    if (p.Direction == ParameterDirection.ReturnValue) continue;
                    if (n >= anw.ParameterAnzahl) break;
                    var sp = new SQLiteParameter();
                    sp.Value = p.SQLiteWert();
                    c.Parameters.Add(sp);
                    n++;
                }
            }
            return c;
        }

        private void Vorbereiten(JetAnweisung anw)
        {
            JetAbfragen.Vorbereiten(m_Verbindung, anw);
            if (anw.Anhaenge.Count > 0) m_Verbindung.Einbinden(anw.Anhaenge);
        }

        /// <summary>SELECT … INTO ziel: Tabelle mit den Spaltentypen der Abfrage anlegen und füllen.</summary>
        private int SelectInto(JetAnweisung anw)
        {
            var spalten = new StringBuilder();
            using (var c = InnerBefehl(anw.SelectIntoAbfrage, anw, true))
            using (var r = c.ExecuteReader(CommandBehavior.SchemaOnly))
            {
                var namen = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < r.FieldCount; i++)
                {
                    string name = r.GetName(i);
                    if (!namen.Add(name)) continue;
                    string typ = r.GetDataTypeName(i);
                    if (string.IsNullOrEmpty(typ) || typ == "Object") typ = "";
                    if (spalten.Length > 0) spalten.Append(", ");
                    spalten.Append('[').Append(name.Replace("]", "]]")).Append("] ").Append(typ);
                    string t = typ.ToUpperInvariant();
                    if (t.Contains("TEXT") || t.Contains("CHAR") || t == "GUID") spalten.Append(" COLLATE NOCASE");
                }
            }
            using (var c = InnerBefehl("CREATE TABLE " + anw.SelectIntoZiel + " (" + spalten + ")", anw, false))
            {
                c.ExecuteNonQuery();
            }
            using (var c = InnerBefehl("INSERT INTO " + anw.SelectIntoZiel + " " + anw.SelectIntoAbfrage, anw, true))
            {
                return c.ExecuteNonQuery();
            }
        }

        public override int ExecuteNonQuery()
        {
            var anw = Umsetzen();
            try
            {
                return Ausfuehren(anw);
            }
            catch (SQLiteException ex) when (ex.ResultCode == SQLiteErrorCode.Locked && m_Verbindung.LeserPuffern())
            {
                // "database table is locked": eine offene Abfrage hielt die Tabelle; nach dem Puffern noch einmal
                try { return Ausfuehren(anw); }
                catch (SQLiteException ex2) { throw OleDbException.AusSQLite(ex2, anw, m_Verbindung.DataSource); }
            }
            catch (SQLiteException ex)
            {
                throw OleDbException.AusSQLite(ex, anw, m_Verbindung.DataSource);
            }
        }

        private int Ausfuehren(JetAnweisung anw)
        {
            {
                Vorbereiten(anw);
                if (anw.SelectIntoZiel != null) return SelectInto(anw);
                int erg = 0;
                for (int i = 0; i < anw.Anweisungen.Count; i++)
                {
                    using (var c = InnerBefehl(anw.Anweisungen[i], anw, i == anw.Haupt))
                    {
                        m_Aktiv = c;
                        int n = c.ExecuteNonQuery();
                        if (i == anw.Haupt) erg = n;
                    }
                }
                // DDL betrifft keine Datensätze
                if (anw.Verb == "CREATE" || anw.Verb == "ALTER" || anw.Verb == "DROP") erg = 0;
                m_Aktiv = null;
                return erg;
            }
        }

        public new OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            var anw = Umsetzen();
            try
            {
                Vorbereiten(anw);
                if (anw.SelectIntoZiel != null)
                {
                    int n = SelectInto(anw);
                    return new OleDbDataReader(null, null, n, behavior, m_Verbindung);
                }
                for (int i = 0; i < anw.Haupt; i++)
                {
                    using (var c = InnerBefehl(anw.Anweisungen[i], anw, false)) c.ExecuteNonQuery();
                }
                if (anw.Anweisungen.Count == 0)
                {
                    return new OleDbDataReader(null, null, 0, behavior, m_Verbindung);
                }
                var cmd = InnerBefehl(anw.Anweisungen[anw.Haupt], anw, true);
                m_Aktiv = cmd;
                SQLiteDataReader r = cmd.ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
                for (int i = anw.Haupt + 1; i < anw.Anweisungen.Count; i++)
                {
                    using (var c = InnerBefehl(anw.Anweisungen[i], anw, false)) c.ExecuteNonQuery();
                }
                var leser = new OleDbDataReader(r, cmd, -1, behavior, m_Verbindung);
                m_Verbindung.LeserMerken(leser);
                return leser;
            }
            catch (SQLiteException ex)
            {
                throw OleDbException.AusSQLite(ex, anw, m_Verbindung.DataSource);
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public override object ExecuteScalar()
        {
            using (var r = ExecuteReader(CommandBehavior.Default))
            {
                if (r.Read() && r.FieldCount > 0) return r.GetValue(0);
                return null;
            }
        }
    }
}
