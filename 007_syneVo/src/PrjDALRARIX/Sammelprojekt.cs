/*
 * Creates a collective project by passing the list of object IDs to a PL/SQL package procedure.
 * The IDs go in as one anonymous block run inside an Oracle transaction. On success a message is
 * shown and the transaction commits. On failure it rolls back, shows a hint about missing contact
 * persons or location data, and returns false. Either way, both connections are closed and the
 * transaction is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using System.IO;
using static SYVELIO.Datenbankfunktionen;
using Hausanschlussangebote;

namespace PrjDALRARIX
{
    public class Sammelprojekt
    {
        public bool ErstelleSammelprojekt(string oracle_Datenbank, List<string> ObjektIds)
        {
            bool result = true;

            string vstring = "LORBEVEL";

            //Altes SQL-File löschen
            try
            {
                // Errors while deleting the temporary file are ignored, so a missing file does not
                // stop the run.
                File.Delete(Path.GetTempPath() + "\\DALRARIX_Sammelprojekte.txt");
            }
            catch
            {

            }


            OracleTransaction _txAktualisiereDB;
            mdb _mDBPrj = new mdb(vstring);
            // oracle_Datenbank is the name whose connection string is looked up; the transaction
            // is opened on that connection.
            string _sachinfodb = _mDBPrj.HoleVerbindungsstring(oracle_Datenbank);
            Orcl _orclAkt = new Orcl(_sachinfodb);
            _txAktualisiereDB = _orclAkt.connOra.BeginTransaction();

            OracleCommand _Update = _orclAkt.connOra.CreateCommand();
            _Update.Transaction = _txAktualisiereDB;
            xlsZellnavi _xlsnavi = new xlsZellnavi();
            Adresse_Angebote_neu _address = new Adresse_Angebote_neu();

            StringBuilder script = new StringBuilder();
            int counter = 0;
            // Builds a PL/SQL array with indexes counting from 0. For example, IDs "A1" and "O'B"
            // become dasisteinArray(0) := 'A1' and dasisteinArray(1) := 'O''B'. Quotes are
            // doubled, and a null ID becomes ''.
            script.Append(" declare\n  dasisteinArray PKG_DALRARIX_ARRAYS.StringArray;\n  begin\n");

            foreach (string strinID in ObjektIds)
            {
                script.Append("  \tdasisteinArray(" + counter.ToString() + ") := '" + (strinID ?? "").Replace("'", "''") + "';\n");
                counter++;
            }

            script.Append("     PKG_DALRARIX_ARRAYS.PIP_DALRARIX_ERSTELLE_SAMMELPROJEKT (dasisteinArray);\n\tend;");
            _Update.CommandText = script.ToString();
            try
            {
                // Any exception from the block leads to a rollback, so no partial project from
                // this call is committed.
                _Update.ExecuteNonQuery();
            }
            catch
            {
                MeldungsFenster.Zeigen(@"Fehler!
 Erstellen des Sammelprojekts wird abgebrochen.
Sind bei 
 - mindestens EINEM der ausgewählten Flurstücke eine Kontaktpersonen 
und
 - bei ALLEN Flurstücken die Lageangaben (Gemeinde, Gemarkung, Flst)

vollständig eingegeben?

Falls nicht, bitte nachholen!

@SYVELIO: ist das Package PKG_DALRARIX_ARRAYS funktionsfähig?");
                _txAktualisiereDB.Rollback();
                _orclAkt.VerbSchliessen();
                _mDBPrj.VerbSchliessen();
                _txAktualisiereDB.Dispose();
                return false;
            }

            // The success message is shown before the commit, and result is true whenever this
            // point is reached.
            MeldungsFenster.Zeigen("Neues Sammelprojekt wurde angelegt!");

            //Wenn es klappte ein Commit
            _txAktualisiereDB.Commit();


            _orclAkt.VerbSchliessen();
            _mDBPrj.VerbSchliessen();
            _txAktualisiereDB.Dispose();

            return result;
        }

    }
}
