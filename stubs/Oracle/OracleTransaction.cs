// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): OracleTransaction ist eine PostgreSQL-Transaktion (Npgsql).
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleTransaction : DbTransaction
    {
        private OracleConnection _verbindung;
        private readonly IsolationLevel _stufe;
        private bool _beendet;

        internal OracleTransaction(OracleConnection verbindung, NpgsqlTransaction pg, IsolationLevel stufe)
        {
            _verbindung = verbindung;
            Pg = pg;
            _stufe = stufe;
        }

        internal NpgsqlTransaction Pg { get; private set; }

        public new OracleConnection Connection
        {
            get { return _verbindung; }
        }

        protected override DbConnection DbConnection
        {
            get { return _verbindung; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return _stufe; }
        }

        public override void Commit()
        {
            Beenden(true);
        }

        /// <summary>Nach einem gescheiterten Commit ist die Transaktion schon zurückgenommen: dann bleibt Rollback ohne Wirkung.</summary>
        public override void Rollback()
        {
            if (_beendet)
            {
                return;
            }
            Beenden(false);
        }

        /// <summary>Setzt einen Sicherungspunkt, zu dem Rollback(name) zurückkehrt.</summary>
        public void Save(string savepointName)
        {
            Sicherungspunkt("SAVEPOINT ", savepointName);
        }

        /// <summary>Nimmt die Arbeit nach dem Sicherungspunkt zurück; die Transaktion bleibt offen.</summary>
        public void Rollback(string savepointName)
        {
            Sicherungspunkt("ROLLBACK TO SAVEPOINT ", savepointName);
        }

        private void Sicherungspunkt(string befehl, string name)
        {
            if (Pg == null || Pg.Connection == null)
            {
                throw new InvalidOperationException("Die Transaktion ist bereits beendet.");
            }
            using (NpgsqlCommand c = Pg.Connection.CreateCommand())
            {
                c.Transaction = Pg;
                c.CommandText = befehl + OracleSqlUmschreiber.Name(name);
                try
                {
                    c.ExecuteNonQuery();
                }
                catch (NpgsqlException ex)
                {
                    throw OracleException.Aus(ex, _verbindung.DataSource);
                }
            }
        }

        private void Beenden(bool festschreiben)
        {
            if (Pg == null || Pg.Connection == null)
            {
                throw new InvalidOperationException("Die Transaktion ist bereits beendet.");
            }
            try
            {
                if (festschreiben)
                {
                    Pg.Commit();
                }
                else
                {
                    Pg.Rollback();
                }
            }
            catch (NpgsqlException ex)
            {
                throw OracleException.Aus(ex, _verbindung.DataSource);
            }
            finally
            {
                _beendet = true;
                Abmelden();
            }
        }

        private void Abmelden()
        {
            if (_verbindung != null && _verbindung.LaufendeTransaktion == this)
            {
                _verbindung.LaufendeTransaktion = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Pg != null)
            {
                // Eine nicht festgeschriebene Transaktion wird wie bei Oracle zurückgenommen.
                if (Pg.Connection != null)
                {
                    try
                    {
                        Pg.Rollback();
                    }
                    catch (Exception)
                    {
                    }
                }
                Pg.Dispose();
                Abmelden();
            }
            base.Dispose(disposing);
        }
    }
}
