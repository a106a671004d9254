/*
 * Splits a collective project into one single project per selected object. It reads the selected
 * link rows and copies the collective project's row once per object, marked 'E' and given a new id
 * and number. Each object's link is moved to its copy, and the contract-partner and correspondence
 * person rows are copied onto each object. Two private builders turn a table's column list into
 * INSERT ... SELECT templates, and the main loop fills in their placeholders for each object. All
 * statements are collected first, written to temp protocol files and then run in two transactions,
 * while Vorabpruefung separately checks how many rows a caller selected.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using System.Data;
using PrjDALRARIX;

namespace PrjDALRARIX
{
    public class Sammelprojektzerlegung      
    {
        /// <summary>
        /// Both connections are created anew at the start of ZerlegeSammelprojekt and closed on
        /// each of its return paths; the private INSERT builders use _orcl, so they can only run
        /// after that method has opened it.
        /// </summary>
        private SYVELIO.Datenbankfunktionen.mdb _mdb;
        private SYVELIO.Datenbankfunktionen.Orcl _orcl;

        /// <summary>
        /// Returns true once both transactions are committed, and false after a message when the
        /// first row belongs to no collective project or when a transaction fails; kombiids holds
        /// comma-separated ID_KOMBI values.
        /// </summary>
        public bool ZerlegeSammelprojekt(string Oracle_Datenbank, StringBuilder kombiids)
        {
            string mdb_Datenbank = "LORBEVEL";
            string _abfrage = ""; string _abfrage2 = "";

            // Any exception from this delete is swallowed, so the split goes on even when the file
            // cannot be removed.
            try { System.IO.File.Delete(System.IO.Path.GetTempPath() + @"\DALRARIX_Kleinprojektesammlung.txt"); } catch { }

            _mdb = new SYVELIO.Datenbankfunktionen.mdb(mdb_Datenbank);
            _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring(Oracle_Datenbank));

            List<string> kopien_INSERT = new List<string>();
            List<string> kopienmitid_INSERT = new List<string>();
            List<string> kopienmitOLD_ID_UPDATE = new List<string>();

            List<string> FSG_UPDATE = new List<string>();

            // The helper's result is split, trimmed and filtered to entries that parse as long, so
            // only numbers reach the IN list; e.g. "12, 15,x,18," becomes "12,15,18".
            string kombiids_liste = String.Join(",", Convert.ToString(SYVELIO.Allgemein.String_KnipseDasLetzteKommaAb(Convert.ToString(kombiids)))
                .Split(',')
                .Select(id => id.Trim())
                .Where(id => long.TryParse(id, out long _)));

            SYVELIO.Datenbankfunktionen.Tabellenklasse Objekte = new SYVELIO.Datenbankfunktionen.Tabellenklasse("Objekte");
            Objekte.dbLeseTabelle("SELECT * FROM T_DALRARIX_HA_FLSTUGEB_PROJEKTE WHERE ID_KOMBI IN (" + kombiids_liste + ")", _orcl.connOra);

            Projekt Projekt = new Projekt(_orcl, _mdb);
            // The collective project is read from the first selected row only; the other rows'
            // ID_PROJEKT values are not compared with it.
            Projekt.Id = Convert.ToInt32(Objekte.Tabelle.Rows[0]["ID_PROJEKT"]); 
            if (Projekt.Id == 0 /* 0 bedeutet: Kein Sammelprojekt ausgewählt */)
            {
                MeldungsFenster.Zeigen("Diese Objekte gehören nicht zu einem Sammelprojekt; Vorgang wird abgebrochen");
                _mdb.VerbSchliessen(); _orcl.VerbSchliessen();
                return false;
            }
            Objekte.SchreibeAlleZeilenAusgewählterSpalten(new List<string> { "ID_KOMBI", "ID_PROJEKT", "ID_FLSTOGEB" });





            // Each Abfrage result is stored in _orcl.AbfragenDict under its caption and keyed by
            // the ID_PROJEKT column, which is why the max queries below also select Projekt.Id AS
            // ID_PROJEKT; NVL turns a missing partner or correspondence id into -10.
            _orcl.Abfrage("Vertragspartner+Schriftverkehr",
                    $"SELECT NVL(ID_VERTRAGSPARTNER,-10) AS ID_VERTRAGSPARTNER, NVL(ID_SCHRIFTVERKEHR,-10) AS ID_SCHRIFTVERKEHR, ID_PROJEKT FROM T_DALRARIX_HA_HAUSANSCHLUESSE WHERE ID_PROJEKT = {Projekt.Id}", "ID_PROJEKT");


            _orcl.Abfrage("Max. Projekt-Id",
                $"SELECT MAX(ID_PROJEKT) AS MAX_ID_PROJEKT, {Projekt.Id} AS ID_PROJEKT FROM T_DALRARIX_HA_HAUSANSCHLUESSE", "ID_PROJEKT"); // Abfrage gibt dict mit Werten und spalten des assoziativen Arrays zurück
            _orcl.Abfrage("Max. Kombi-Id",
                $"SELECT MAX(ID_KOMBI) AS MAX_KOMBI, {Projekt.Id} AS ID_PROJEKT FROM T_DALRARIX_HA_FLSTUGEB_PROJEKTE", "ID_PROJEKT"); // Abfrage gibt dict mit Werten und spalten des assoziativen Arrays zurück
            // Only numbers made entirely of digits that start with the current year count; the
            // regex strips the year, and NVL yields 1 when there is none, e.g. an existing
            // year+"0017" gives 17.
            _orcl.Abfrage("Max. Projektnummer",
                $@"SELECT  NVL(MAX(REGEXP_REPLACE(PROJEKTNUMMER, '^'||EXTRACT(YEAR FROM SYSDATE)||'(\d+)$','\1')), 1) AS MAX_PNR,
 {Projekt.Id} AS ID_PROJEKT 
 FROM
  T_DALRARIX_HA_HAUSANSCHLUESSE
 WHERE
  PROJEKTNUMMER LIKE EXTRACT(YEAR FROM SYSDATE)||'%'
  AND
  REGEXP_LIKE(PROJEKTNUMMER, '^\d+$')", "ID_PROJEKT"); // Abfrage gibt dict mit Werten und spalten des assoziativen Arrays zurück
            _orcl.Abfrage("Max. PersonenId",
                $"SELECT MAX(ID) AS MAX_PERSO, {Projekt.Id} AS ID_PROJEKT FROM T_DALRARIX_HA_PERSONEN", "ID_PROJEKT");


            string VB_id = _orcl.AbfragenDict["Vertragspartner+Schriftverkehr"][Projekt.Id.ToString()]["ID_VERTRAGSPARTNER"];
            string SV_id = _orcl.AbfragenDict["Vertragspartner+Schriftverkehr"][Projekt.Id.ToString()]["ID_SCHRIFTVERKEHR"];
            int maxprojektid = Convert.ToInt32 (_orcl.AbfragenDict["Max. Projekt-Id"][Projekt.Id.ToString()]["MAX_ID_PROJEKT"]);
            int maxkombiid = Convert.ToInt32(_orcl.AbfragenDict["Max. Kombi-Id"][Projekt.Id.ToString()]["MAX_KOMBI"]);
            int maxprojektnummerid = Convert.ToInt32(_orcl.AbfragenDict["Max. Projektnummer"][Projekt.Id.ToString()]["MAX_PNR"]);
            int maxpersonenid = Convert.ToInt32(_orcl.AbfragenDict["Max. PersonenId"][Projekt.Id.ToString()]["MAX_PERSO"]);
            // Templates are built once, and only their placeholders change per object.
            string T_DALRARIX_HA_HAUSANSCHLUESSE_INSERT = INSERT_T_DALRARIX_HA_HAUSANSCHLUESSE(Projekt.Id);
            // The two person templates copy the row of the contract partner and the row of the
            // correspondence id respectively.
            string T_DALRARIX_HA_PERSONEN_INSERT = INSERT_T_DALRARIX_HA_PERSONEN(VB_id);
            string T_DALRARIX_HA_PERSONEN2_INSERT = INSERT_T_DALRARIX_HA_PERSONEN(SV_id);

            StringBuilder repeat_sb = new StringBuilder("");
            // counter numbers the objects from 1 and offsets every new id; after the loop it is
            // one more than the number of objects, which the cleanup after a failed second
            // transaction relies on.
            int counter = 1;

            // This short protocol is opened in append mode, so it grows over runs, while the full
            // protocol below is overwritten each time.
            StreamWriter Finalsummary = new StreamWriter(System.IO.Path.GetTempPath() + @"\PRJ_DALRARIX_ZerlegeSammelprojekt_KURZ_PROTOKOLL.txt", true);
            foreach (System.Data.DataRow row in Objekte.Tabelle.Rows)
            {
                // T_DALRARIX_HA_HAUSANSCHLUESSE
                _abfrage = T_DALRARIX_HA_HAUSANSCHLUESSE_INSERT.Replace("xxxPROJEKTID_NEUxxx", (maxprojektid + counter).ToString());
                // Year plus padded text concatenates as strings: with a maximum of 17 and counter
                // 2 the copy gets the current year followed by "0019".
                _abfrage = _abfrage.Replace("xxxPROJEKTNUMMERxxx", (DateTime.Now.Year + (maxprojektnummerid + counter).ToString().PadLeft(4,'0')));
                kopien_INSERT.Add(_abfrage);

                // These lines repeat the values just put into the statements so the short protocol
                // shows which ids each object received.
                Finalsummary.WriteLine(counter + ". Projektkopie anlegen (1 pro Objekt)");
                Finalsummary.WriteLine("PROJEKTID_NEU > " + (maxprojektid + counter));
                Finalsummary.WriteLine("PROJEKTNUMMER_NEU > " + (DateTime.Now.Year + (maxprojektnummerid + counter).ToString().PadLeft(4, '0')));

                // Hausanschlüsse verknüpfen
                kopienmitid_INSERT.Add($"INSERT INTO T_DALRARIX_HA_FLSTUGEB_PROJEKTE (ID_PROJEKT, ID_FLSTOGEB, ID_KOMBI, GEAENDERT_DATUM)  VALUES ({maxprojektid + counter}, {row["ID_FLSTOGEB"]}, {maxkombiid + counter}, SYSDATE )"); 
                Finalsummary.WriteLine(counter + ". Projektkopie anlegen (1 pro Objekt)");
                Finalsummary.WriteLine("PROJEKTID_NEU > " + (maxprojektid + counter));
                Finalsummary.WriteLine("OBJEKT_ID > " + row["ID_FLSTOGEB"]);
                Finalsummary.WriteLine("KOMBI_ID > " + (maxkombiid + counter));

                // Verknüpfung löschen
                kopienmitOLD_ID_UPDATE.Add($"DELETE FROM T_DALRARIX_HA_FLSTUGEB_PROJEKTE WHERE ID_KOMBI = {row["ID_KOMBI"]}");

                //T_DALRARIX_HA_PERSONEN
                _abfrage = T_DALRARIX_HA_PERSONEN_INSERT.Replace("xxxID_FLSTOGEBxxx", row["ID_FLSTOGEB"].ToString());
                // Each object gets two consecutive person ids, the odd offset for the contract
                // partner and the even one for correspondence: with maxpersonenid 500, object 1
                // gets 501 and 502 and object 2 gets 503 and 504.
                _abfrage=_abfrage.Replace("xxxID_PERSONxxx", (maxpersonenid + counter * 2 - 1).ToString());
                FSG_UPDATE.Add(_abfrage);

                _abfrage2 = T_DALRARIX_HA_PERSONEN2_INSERT.Replace("xxxID_FLSTOGEBxxx", row["ID_FLSTOGEB"].ToString());
                _abfrage2 = _abfrage2.Replace("xxxID_PERSONxxx", (maxpersonenid + counter * 2).ToString());
                FSG_UPDATE.Add(_abfrage2);

                counter++;

                repeat_sb.Clear();

            }
            Finalsummary.Close();

            // zu jedem Objekt Projektkopien + Projektnummer 

            using (StreamWriter writer = new StreamWriter(System.IO.Path.GetTempPath() + @"\PRJ_DALRARIX_ZerlegeSammelprojekt_PROTOKOLL.txt", false))
            {
            // The full protocol lists the statements group by group in the order they are executed
            // below, each terminated by a semicolon.
            writer.WriteLine("--Projektkopien anlegen (1 pro Objekt)");
            foreach (string skript in kopien_INSERT)
                {
                    writer.Write(skript);
                    writer.WriteLine(";");
                }

            // zu jedem Objekt über Kombitabelle mit Sammelprojekt verbinden, alte verknüpfung löschen
            writer.WriteLine("");
            writer.WriteLine("--Verknüpfung Projektkopien <-> Objekte anlegen (1 pro Objekt)");
            foreach (string sql in kopienmitid_INSERT)
                {
                    writer.Write(sql);
                    writer.WriteLine(";");
                }
            writer.WriteLine("");
            writer.WriteLine("--Verknüpfung Sammelprojekt <-> Objekte löschen ");
            foreach (string sql in kopienmitOLD_ID_UPDATE)
                {
                    writer.Write(sql);
                    writer.WriteLine(";");
                }

            // FSG Vertragspartner, Schriftverkehr 
            writer.WriteLine("");
            writer.WriteLine("--Verknüpfung Projektkopien <-> Vertragspartner und Schriftverkehr anlegen ");
            foreach (string sql in FSG_UPDATE)
                {
                    writer.Write(sql);
                    writer.WriteLine(";");
                }
            writer.WriteLine("");

            }
            // End using StreamWriter 

            //ab hier wird                        gestartet 
            //==============================================

            Oracle.ManagedDataAccess.Client.OracleTransaction transaction1 = _orcl.connOra.BeginTransaction();
            // One command object serves both transactions; after a failure its CommandText is the
            // statement that threw, which the error message shows.
            Oracle.ManagedDataAccess.Client.OracleCommand cmd1 = _orcl.connOra.CreateCommand();
            cmd1.Transaction = transaction1;

            // If any project copy fails, the rollback removes all copies of this run and nothing
            // else has been changed yet.
            try
            {
                foreach(string kopien in kopien_INSERT)
                {
                    cmd1.CommandText = kopien;
                    cmd1.ExecuteNonQuery();
                }
                transaction1.Commit();
            }
            catch (Exception ex)
            {
                transaction1.Rollback();
                MeldungsFenster.Zeigen("Projektkopien konnten nicht angelegt werden; Fehler bei SQL\n\n " + cmd1.CommandText + " \n----------------------\n" + ex);
                _mdb.VerbSchliessen(); _orcl.VerbSchliessen();
                return false;
            }

            // The second transaction inserts each new link before deleting the old one and then
            // adds the person copies; a failure rolls back all three groups together.
            Oracle.ManagedDataAccess.Client.OracleTransaction transaction2 = _orcl.connOra.BeginTransaction();
            cmd1.Transaction = transaction2;

            try
            {
                // verbinden löschen
                foreach (string row in kopienmitid_INSERT)
                {
                    cmd1.CommandText = row;
                    cmd1.ExecuteNonQuery();
                }
                foreach (string row in kopienmitOLD_ID_UPDATE)
                {
                    cmd1.CommandText = row;
                    cmd1.ExecuteNonQuery();
                }
                // Fsg, Vp, sv inserten
                foreach (string row in FSG_UPDATE)
                {
                    cmd1.CommandText = row;
                    cmd1.ExecuteNonQuery();
                }

                transaction2.Commit();
                
            }
            catch (Exception ex)
            {
                transaction2.Rollback();
                
                MeldungsFenster.Zeigen("Zerlegung konnte nicht ausgeführt werden; Fehler bei SQL\n\n " + cmd1.CommandText + " \n----------------------\n" + ex);

                // The project copies were already committed in the first transaction, so they are
                // removed here by id range; e.g. three objects over maxprojektid 100 leave counter
                // at 4, so ids 101 to 103 marked 'E' are deleted.
                _orcl.ScriptAusführen("DELETE FROM T_DALRARIX_HA_HAUSANSCHLUESSE WHERE ID_PROJEKT BETWEEN " + (maxprojektid + 1) + " AND " + (maxprojektid + counter - 1) + " AND EINZELODERSAMMELPROJEKT = 'E'");
                _mdb.VerbSchliessen(); _orcl.VerbSchliessen();
                return false;
            }


            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();
            return true;
        }

        private string INSERT_T_DALRARIX_HA_HAUSANSCHLUESSE(int sammelprojektid)
        {
            // The table name is stored with single quotes so that Name can be placed into the
            // WHERE clause below as a string literal.
            SYVELIO.Datenbankfunktionen.Tabellenklasse T_DALRARIX_HA_HAUSANSCHLUESSE = new SYVELIO.Datenbankfunktionen.Tabellenklasse("'T_DALRARIX_HA_HAUSANSCHLUESSE'");
            // ORDER BY COLUMN_ID is required because the generated INSERT has no column list, so
            // the SELECT list must follow the table's column order.
            T_DALRARIX_HA_HAUSANSCHLUESSE.dbLeseTabelle($"SELECT COLUMN_NAME FROM DBA_TAB_COLUMNS WHERE TABLE_NAME = {T_DALRARIX_HA_HAUSANSCHLUESSE.Name} ORDER BY COLUMN_ID ", _orcl.connOra);
            
            StringBuilder sqlinsert_sb = new StringBuilder("");
            // Each column is either copied as it is or replaced by a placeholder or constant, and
            // each is followed by a comma and a line break.
            sqlinsert_sb.Append("INSERT INTO T_DALRARIX_HA_HAUSANSCHLUESSE \r\n SELECT \r\n");

            foreach (System.Data.DataRow row in T_DALRARIX_HA_HAUSANSCHLUESSE.Tabelle.Rows)
            {
                switch (Convert.ToString(row["COLUMN_NAME"]))
                {
                    case "ID_PROJEKT":
                        sqlinsert_sb.Append("xxxPROJEKTID_NEUxxx AS  ID_PROJEKT,\r\n");
                        break;
                    case "PROJEKTNUMMER":
                        sqlinsert_sb.Append("xxxPROJEKTNUMMERxxx AS PROJEKTNUMMER,\r\n");
                        break;
                    // Copies are marked as single projects ('E'), while the source row is selected
                    // below by its 'S' mark.
                    case "EINZELODERSAMMELPROJEKT":
                        sqlinsert_sb.Append("'E' AS EINZELODERSAMMELPROJEKT,\r\n");
                        break;
                    default :
                        sqlinsert_sb.Append(Convert.ToString(row["COLUMN_NAME"]) + ",\r\n");
                        break;
                }
            }

            // The comma after the last column is cut off before FROM is appended; the source row
            // is the collective project with the given id.
            return Convert.ToString(SYVELIO.Allgemein.String_KnipseDasLetzteKommaAb(Convert.ToString(sqlinsert_sb)) + "\n FROM T_DALRARIX_HA_HAUSANSCHLUESSE\r\nWHERE \r\n EINZELODERSAMMELPROJEKT = 'S' AND ID_PROJEKT = " + sammelprojektid.ToString());
        }

       
        private string INSERT_T_DALRARIX_HA_PERSONEN(string personenid)
        {
            StringBuilder sqlinsert_sb = new StringBuilder("");
            sqlinsert_sb.Append("INSERT INTO T_DALRARIX_HA_PERSONEN \r\n SELECT \r\n");

            SYVELIO.Datenbankfunktionen.Tabellenklasse Tugeb = new SYVELIO.Datenbankfunktionen.Tabellenklasse(personenid);
            // The same column-order rule applies as for the project table; ID and ID_FLSTOGEB
            // become placeholders filled per object.
            Tugeb.dbLeseTabelle(@"SELECT COLUMN_NAME FROM DBA_TAB_COLUMNS WHERE TABLE_NAME = 'T_DALRARIX_HA_PERSONEN' ORDER BY COLUMN_ID", _orcl.connOra);

            foreach (System.Data.DataRow row in Tugeb.Tabelle.Rows)
            {
                switch (Convert.ToString(row["COLUMN_NAME"]))
                {
                    case "ID_FLSTOGEB":
                        sqlinsert_sb.Append("xxxID_FLSTOGEBxxx AS ID_FLSTOGEB,\r\n");
                        break;
                    case "ID":
                        sqlinsert_sb.Append("xxxID_PERSONxxx AS ID,\r\n");
                        break;
                    default:
                        sqlinsert_sb.Append(Convert.ToString(row["COLUMN_NAME"]) + ",\r\n");
                        break;
                }
            }

            // personenid is appended as SQL text; with the -10 fallback from the NVL query, only
            // rows whose ID is -10 are copied.
            return Convert.ToString(SYVELIO.Allgemein.String_KnipseDasLetzteKommaAb(Convert.ToString(sqlinsert_sb)) + "\n FROM T_DALRARIX_HA_PERSONEN\r\nWHERE \r\n ID = " + personenid);
        }

        /// <summary>
        /// Returns 0 when the selection count fits and -1 after showing a message otherwise;
        /// AnzahlZeilen "n" accepts any count above zero, any other value must match exactly, e.g.
        /// "1" with two selected rows gives -1.
        /// </summary>
        public int Vorabpruefung(List<string> Zeilen, string NameIdSpalte, string AnzahlZeilen, string ObjektbezeichnerPluralOderSingular)
        {
            if (AnzahlZeilen == "n")
            {
                if (Zeilen.Count == 0) { MeldungsFenster.Zeigen("keine " + ObjektbezeichnerPluralOderSingular + " ausgewählt!"); return -1 ; } // ermöglicht ordentlichen Umgang mit z.B. der Flurstückssuche: hier muss nicht zwingend ein Flst markiert werden. Erst, wenn ein Flst markiert wird, muss es auch korrekt sein 
            }
            else
            {
                // Any AnzahlZeilen other than "n" goes through Convert.ToInt16, so it must be
                // numeric text within the Int16 range.
                if (Zeilen.Count != Convert.ToInt16(AnzahlZeilen))
                {
                    MeldungsFenster.Zeigen("Bitte wählen Sie genau " + AnzahlZeilen + " " + ObjektbezeichnerPluralOderSingular + "!"); return -1;
                }
            }
            return 0;
        }


    }
}
