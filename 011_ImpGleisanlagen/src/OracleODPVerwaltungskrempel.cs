/*
 * Runs one SQL statement on the shared Orcl connection inside its own ReadCommitted transaction.
 * It commits on success; on failure it shows the given text with the exception and rolls back. It
 * returns whether the statement ran, and the command is disposed in every case.
 */
using System;
using static SYVELIO.Datenbankfunktionen;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using SYVELIO;

namespace ImpGleisanlagen
{
    public class OracleODPVerwaltungskrempel
    {
        public bool OracleODPFuehreKommandoAusUndRäumeAuf(Orcl ORCL, string SQLBefehl, string Fehlermeldungstext)
        {
            // führt einen SQL-Befehl in einer eigenen Transaktion aus und räumt danach auf
            var odpcommand = ORCL.connOra.CreateCommand();
            odpcommand.CommandText = SQLBefehl;
            // The transaction is begun before the try, so an error while beginning it reaches the
            // caller instead of the message.
            odpcommand.Transaction = ORCL.connOra.BeginTransaction(IsolationLevel.ReadCommitted);
            try
            {
                odpcommand.ExecuteNonQuery();
                odpcommand.Transaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(Fehlermeldungstext + "\n" + ex);
                odpcommand.Transaction.Rollback();
                return false;
            }
            finally
            {
                odpcommand.Dispose();
            }
        }
    }
}
