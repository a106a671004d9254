/*
 * Creates a per-language copy of the German database and switches selected text and SQL columns to
 * their English counterparts. The German file is copied to MDB_Englisch and the translator's Init
 * status is checked. Then, for seven tables, each listed field is overwritten with the value of
 * its _eng partner column wherever that partner is not null. Only Englisch is accepted as
 * language; anything else, a failed copy or an Init status other than ok ends the method with
 * false.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;

using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

using static SYVELIO.Datenbankfunktionen;

using SYVELIO;


namespace PRJ_MoRE_Uebersetzung_Developer
{
    public class UebersetzungDeveloper
    {
        public bool UebersetzeDeveloper(string sprache, string Kunde, FileInfo MDB_Deutsch, FileInfo MDB_Englisch )
        {

            // Vorbereitungen
            SYVELIO.Dolmetscher d = new SYVELIO.Dolmetscher();
            string Init = "";

            // Erstelle Kopie der deutschen Datenbank für die jeweilige Sprache.
            d.Init(MDB_Deutsch.FullName, Dolmetscher.Sprache.Englisch);
            try
            {
                // File.Delete does not throw when the target is missing, and deleting first is
                // needed because File.Copy without an overwrite flag fails on an existing target;
                // a locked target or missing folder lands in the catch.
                System.IO.File.Delete(MDB_Englisch.FullName);
                System.IO.File.Copy(MDB_Deutsch.FullName, MDB_Englisch.FullName);
            }
            catch (Exception)
            {
                SYVELIO.MeldungsFenster.Zeigen("Erstellen der DB-Kopie " + MDB_Englisch + " nicht möglich");
                return false;
            }


            mdb mdb_udvde = new mdb(Kunde);
            // Every UPDATE below runs through this handle, opened for Kunde plus
            // _Englisch_Arbeits_mdb.
            mdb mdb_udv = new mdb(Kunde + "_Englisch_Arbeits_mdb");

            // Vorbereitungen
            if (sprache == "Englisch")
            {
                // Init returns a status string, and anything other than ok stops the run; this
                // check comes after the copy, so a stopped run still leaves the copied file
                // behind.
                Init = d.Init(MDB_Deutsch.FullName, SYVELIO.Dolmetscher.Sprache.Englisch);
                MeldungsFenster.Zeigen("Init: " + MDB_Deutsch.FullName + ",\n\nSprache: " + SYVELIO.Dolmetscher.Sprache.Englisch + "\n\nMeldung: \n\n" + Init);
                if (Init != "ok")
                {
                    SYVELIO.MeldungsFenster.Zeigen("Übersetzung kann nicht ausgeführt werden!");
                    return false;
                }
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Sprache falsch gesetzt!?");
                return false;
            }

            String Tabelle = "T_Tabellen_Struktur";
            List<string> Feld = new List<string>() { "Titel" };
            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                // Swaps a column to English: a row with Titel Gewässer and Titel_eng Waters ends
                // with Titel Waters, while a row whose Titel_eng is null keeps its German text;
                // repeating the statement changes nothing further.
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }
            
            Tabelle = "T_Sachdaten_Tabellen";
            // SQL columns are swapped the same way, so stored queries take their _eng text
            // wherever one is present.
            Feld = new List<string>() { "Titel", "Bezeichner", "Bezeichner_MZ", "SQL", "SQL_Alternativ", "SQL_Neu", "SQL_Neu_Alternativ", "SQL_Neu_Nachbereitung", "SQL_Neu_Nachbereitung_Alternativ", "SQLVorLadenDerTabelle" };

            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }

            Tabelle = "T_Sachdaten_Felder";
            Feld = new List<string>() { "FeldGruppe", "FeldAlias", "FeldBeschreibung", "Valid_Meldung", "Referenz_SQL", "Referenz_SQL_Alternativ", "Auswahl_SQL", "Auswahl_SQL_Alternativ" };

            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }


            Tabelle = "T_Vwg_Sonderfunktionen";
            Feld = new List<string>() { "Beschreibung", "Pfad" };
            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }

            Tabelle = "T_Vwg_Filter";
            // Name_eng here is the column Nachbereitung_Main fills and rewrites term by term.
            Feld = new List<string>() { "Name", "SQL", "SQL_Alternativ" };

            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }

            Tabelle = "T_Sachdaten_Felder_Hierarchie";
            Feld = new List<string>() { "SQL_Auswahl", "SQL_Auswahl_Alternativ", "SQL_Referenz", "SQL_Referenz_Alternativ" };

            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }

            Tabelle = "T_Sachdaten_Pruefungen";
            Feld = new List<string>() { "Meldung", "SQL", "SQL_Alternativ" };

            Console.WriteLine("Tabelle {0} wird übersetzt", Tabelle);
            foreach (string fn in Feld)
            {
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}] = [{1}_eng] WHERE [{1}_eng] IS NOT NULL", Tabelle, fn));
            }


            // Both handles are closed once all seven tables are done.
            mdb_udvde.VerbSchliessen();
            mdb_udv.VerbSchliessen();

            return true;
        }
    }
}
