/*
 * Loads projects of one type (Angebote, Aufträge or Fertigstellung) for a date range into
 * Projektliste. dbHoleProjekte reads a base SQL text from a parameter table in the MDB and appends
 * a date filter for the type. It runs the result against Oracle, together with an offer-number
 * query and one key lookup for each MDB field that has reference SQL. It then builds one Projekt
 * per result row. All results pass through named dictionaries inside _mdb and _orcl, with keys
 * built from the type, and each Projekt is given those names to find its data. Schliessen closes
 * the Oracle connection on some error paths.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TELBENIA_Angebote_Statistiken
{
    /// <summary>
    /// Eine Projektart ist z.B. Hausanschlussangebot, Aufträge aber auch Baustellen
    /// </summary>
    public class Projekte
    {
        #region "Membervariable"
        /// <summary>
        /// Membervariable für die Datenbankabfragen der Projekte
        /// </summary>
        private SYVELIO.Datenbankfunktionen.mdb _mdb;
        /// <summary>
        /// Membervariable für die Datenbankabfragen der GIS-Datenbank (hier also Oracle)
        /// </summary>
        private Orcl _orcl;
        /// <summary>
        /// Projektliste enthält alle Projekte dieser Projektart
        /// </summary>
        private List<Hausanschlussangebote.Projekt> _projektliste;
        #endregion
        #region "Konstruktuor"
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="orcl"></param>
        /// <param name="mdbe"></param>
        public Projekte(Orcl orcl, mdb mdbe)
        {
            // The list starts empty, and dbHoleProjekte only appends to it, so repeated calls
            // collect the projects of every call.
            _projektliste = new List<Hausanschlussangebote.Projekt>();
            _mdb = mdbe;
            _orcl = orcl;
        }
        #endregion
        #region "Eigenschaften"
        /// <summary>
        /// Oracle-Objekt wieder zugänglich machen
        /// </summary>
        public Orcl Oracl
        {
            get { return _orcl; }
        }
        /// <summary>
        /// MdB-Objekt wieder zugänglich machen
        /// </summary>
        public mdb MdB
        {
            get { return _mdb; }
        }
        /// <summary>
        /// Projektliste wieder zugänglich machen
        /// </summary>
        public List<Hausanschlussangebote.Projekt> Projektliste
        {
            get { return _projektliste; }
            set { _projektliste = value; }
        }
        #endregion
        /// <summary>
        /// Holt die Projekte anhand der Excel-Exportaufgaben-Definitionen in der MDB
        /// </summary>
        /// <param name="Typ"></param>
        /// <param name="von"></param>
        /// <param name="bis"></param>
        /// <returns></returns>
        public bool dbHoleProjekte(string Typ, string von, string bis)
        {
            // An unknown Typ leaves the filter empty, and the base SQL then runs with no date or
            // offer-number restriction.
            string datumfilter = "";
            string Projektabfrage = "Angebote HA > Kontakte";
            switch (Typ)
            {
                case "Angebote":
                    // The dates become quoted literals after SqlText doubles any apostrophes. The
                    // NOT NULL condition drops contacts that have no offer number.
                    datumfilter = "\nWHERE kon.datum_angebot >= '" + SqlText(von) + "'\nand kon.datum_angebot <= '" + SqlText(bis) + "' and ANGEBOTSNUMMER is not null";
                    break;
                case "Aufträge":
                    datumfilter = "\nWHERE kon.DATUM_AUFTRAG >= '" + SqlText(von) + "'\nand kon.DATUM_AUFTRAG <= '" + SqlText(bis) + "' and ANGEBOTSNUMMER is not null";
                    break;
                case "Fertigstellung":
                    datumfilter = "\nWHERE kon.FERTIGSTELLUNG >= '" + SqlText(von) + "'\nand kon.FERTIGSTELLUNG <= '" + SqlText(bis) + "' and ANGEBOTSNUMMER is not null";
                    break;

            }
            Hausanschlussangebote.Projekt proj = null;
            Hausanschlussangebote.Projekt neuesprojekt;

            try
            {

                //SQL-Befehl für die Projektdatenbankabfrage holen
                if (!_mdb.Abfrage("Projekt > " + Typ, "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME = 'ExcelExport_HA > Angebot > SQL Projektinfos'", "Name"))
                {
                    Schliessen();
                    return false;
                }

                proj = new Hausanschlussangebote.Projekt(Oracl);
                //SQL-Abfrage für die projektbasierte Datenbankabfrage aufbauen
                proj.SQLbefehl = _mdb.AbfragenDict["Projekt > " + Typ]["ExcelExport_HA > Angebot > SQL Projektinfos"]["WERT"] + datumfilter;
            }
            catch (Exception ex)
            {
                // Any exception in the block, such as a missing dictionary key, is shown, and then
                // the method closes Oracle, resets the cursor and returns false.
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Einlesen der Projekte \n\n" + ex);

                Schliessen();

                Cursor.Current = Cursors.Default;
                return false;
            }
            neuesprojekt = null;
            //Projekte aus der Oracle-Datenbank holen
            if (!_orcl.Abfrage("Projekt > " + Typ, proj.SQLbefehl, "ID"))
            {
                SYVELIO.MeldungsFenster.Zeigen("Statistik kann nicht erstellt werden; Programm wird beendet!");
                return false;
            }
            // The return value is not checked here; each Projekt is given this query name through
            // AngebotsnummerAbfragenname.
            _orcl.Abfrage("Angebotsnummer > " + Typ, "SELECT ANGEBOTSNUMMER, ID FROM LORBEVEL_SACHINFO.T_ANGEBOTE_HA_GRUNDDATEN", "ID");
            // The field definitions are always read for the fixed table id in Projektabfrage,
            // whatever the Typ.
            _mdb.UDVFeldAbfrage("Felder zum Typ " + Typ, " TabellenId = '" + Projektabfrage + "'");
            foreach (OracleFeld item in _mdb.FeldAbfragen["Felder zum Typ " + Typ].Values)
            {
                if (SYVELIO.Allgemein.NVL(item.Referenz.SQL, "") != "")
                {
                    Console.WriteLine(item.OracleFeldname);
                    Console.WriteLine(item.Referenz.SQL);
                    _orcl.Abfrage("SchlüsselWert zu " + Typ + " > " + item.OracleFeldname, item.Referenz.SQL, "SCHLUESSEL");
                }
            }

            //Wird für die Gebietsbestimmung benötigt
            foreach (Dictionary<string, string> d in _orcl.AbfragenDict["Projekt > " + Typ].Values)
            {
                neuesprojekt = new Hausanschlussangebote.Projekt(_orcl);
                // Convert.ToInt32 throws a FormatException when the ID text is not a number.
                neuesprojekt.Id = Convert.ToInt32(d["ID"]);
                neuesprojekt.SQLbefehl = proj.SQLbefehl;
                neuesprojekt.ProjektAbfragenname = "Projekt > " + Typ;
                neuesprojekt.AngebotsnummerAbfragenname = "Angebotsnummer > " + Typ;
                neuesprojekt.dbVerschiebeProjektdaten();

                // The numeric area code is replaced by its looked-up WERT: a code of 7 selects the
                // lookup row keyed "7" and takes its WERT. This needs a reference query for
                // ID_GEBIET and a matching key, or a KeyNotFoundException is thrown, which is not
                // caught here.
                neuesprojekt.Gebietskennziffer = _orcl.AbfragenDict["SchlüsselWert zu " + Typ + " > ID_GEBIET"][neuesprojekt.Gebietskennziffer.ToString()]["WERT"];
                _projektliste.Add(neuesprojekt);
                _orcl.AbfragenDict.Remove("Angebotsnummer");
                _orcl.Abfragen.Remove("Angebotsnummer");

            }
            // Reached only after every Oracle row has been turned into a project.
            return true;
        }
        /// <summary>
        /// Maskiert Hochkommas in einem Text für ein SQL-Literal
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string SqlText(string text)
        {
            // Null passes through as null; otherwise each apostrophe is doubled, so "a'b" becomes
            // "a''b".
            return text == null ? null : text.Replace("'", "''");
        }
        /// <summary>
        /// Oracle-Verbindung schließen und Speicher freigeben
        /// </summary>
        internal void Schliessen()
        {
            // Any error while closing is swallowed, so callers on an error path still get to
            // return their false.
            try
            {
                _orcl.VerbSchliessen();
            }
            catch { }
        }
    }
}
