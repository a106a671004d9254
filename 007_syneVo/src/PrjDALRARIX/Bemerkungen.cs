/*
 * Builds the remark text for offer documents, one StringBuilder per document/sheet code. Three SQL
 * templates (optional, free and obligatory remarks) come from MDB's "diverse Scripte" dictionary.
 * Each template is chosen by one of the project's remark-table IDs and restricted to the project
 * id given in angi. For each code, the three templates are joined with UNION, filtered on
 * ZUSATZFELD and run over the ORCL connection. The non-empty remark lines of every row are then
 * appended one after another.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Hausanschlussangebote;
using System;
using System.Data;
using System.Text;
using static SYVELIO.Allgemein;

namespace PrjDALRARIX
{
    public class Bemerkungen
    {
        private mdb _mdb;
        private Orcl _orcl;
        public Bemerkungen(Orcl _Orcl, mdb _MdB)
        {
            _orcl = _Orcl;
            _mdb = _MdB;
        }

        public mdb MDB { get=>_mdb;  }
        public Orcl ORCL { get=>_orcl;  }

        public StringBuilder[] LeseAngebotsBemerkungen( int[] KennzifferZuweisungDokumentUndBlatt,
            string Kunde, string oracle_Datenbank, Projekt projekt, int angi)
        {
            // The length goes through Int16 outside the try block, so an array longer than 32767
            // throws here instead of showing the error message.
            int ArrayLaenge = Convert.ToInt16(KennzifferZuweisungDokumentUndBlatt.GetLongLength(0));

            StringBuilder[] output = new StringBuilder[ArrayLaenge];

            string[] AbfrageAlleBemerkungenStrings = new string[ArrayLaenge];

            try
            {
                // Quotes are stripped from the ID property because the dictionary key is unquoted.
                // All three templates get the same project filter in place of the placeholder.
                string abfrageFreieBemerks = MDB.AbfragenDict["diverse Scripte"][projekt.ID_Bemerkungstabelle_frei_in_UDV.Replace("'", "")]["SQL"]
                .Replace("\\^MutterIdKlausel", " AND HA.ID_PROJEKT IN " + angi.ToString());

                string abfrageOptBems = MDB.AbfragenDict["diverse Scripte"][projekt.ID_Bemerkungstabelle_optional_in_UDV.Replace("'", "")]["SQL"]
                .Replace("\\^MutterIdKlausel", " AND HA.ID_PROJEKT IN " + angi.ToString());

                string abfrageObligs = MDB.AbfragenDict["diverse Scripte"][projekt.ID_Bemerkungstabelle_obligatorisch_in_UDV.Replace("'", "")]["SQL"]
                .Replace("\\^MutterIdKlausel", " AND HA.ID_PROJEKT IN " + angi.ToString());
                for (int i = 0; i < ArrayLaenge; i++)
                {
                    // The code is compared as a string literal; for example, code 3 adds " AND
                    // ZU.ZUSATZFELD = '3'". UNION also drops rows that are identical across the
                    // three remark sets.
                    AbfrageAlleBemerkungenStrings[i] = "SELECT * FROM " +
                        "(" + abfrageOptBems + " AND ZU.ZUSATZFELD = '" + (KennzifferZuweisungDokumentUndBlatt[i].ToString()) + "') \n"
                    + "UNION\n "
                    + "(" + abfrageFreieBemerks + " AND ZUSATZFELD = '" + (KennzifferZuweisungDokumentUndBlatt[i].ToString()) + "')\n"
                    + "UNION\n "
                    + "(" + abfrageObligs + " AND ZUSATZFELD = '" + (KennzifferZuweisungDokumentUndBlatt[i].ToString()) + "')";


                    output[i] = LeseBems_und_FuegeAlleBemerkungenHintereinander(AbfrageAlleBemerkungenStrings[i], oracle_Datenbank);



                }

            }
            catch (Exception ee)
            {
                // When an exception occurs, output is still returned, and entries for codes not
                // yet processed stay null.
                MeldungsFenster.Zeigen(
                    @"Fehler beim Einlesen der Bemerkungen. " + "\n\n" + ee);
            }



            return output;

        }
        /// <summary>
        /// Wraps the query in an outer SELECT, loads the rows into the Bemerks table and runs
        /// FuelleLueckentexte(4) on it. Only after that are the four remark columns read.
        /// </summary>
        public StringBuilder LeseBems_und_FuegeAlleBemerkungenHintereinander(string SQLAlleBemerk, string Kunde)
        {
            Tabellenklasse _t = new Tabellenklasse("Bemerkungen");

            AlleBemerkungen _alleBemerkungen = new AlleBemerkungen();
            _alleBemerkungen.Bemerks = _t.dbLeseTabelle("SELECT * FROM (" + SQLAlleBemerk + ") ", ORCL.connOra);

            _alleBemerkungen.FuelleLueckentexte(4);

            StringBuilder Bemerkungen = new StringBuilder("");

            foreach (DataRow Zeile in _alleBemerkungen.Bemerks.Rows)
            {


                Bemerkungen.AppendLine(Zeile["BEM_ZEILE1"].ToString());

                if (NVL(Zeile["BEM_ZEILE2"].ToString(), "") != "")
                {
                    Bemerkungen.AppendLine(Zeile["BEM_ZEILE2"].ToString());
                }
                if (NVL(Zeile["BEM_ZEILE3"].ToString(), "") != "")
                {
                    Bemerkungen.AppendLine(Zeile["BEM_ZEILE3"].ToString());
                }
                if (NVL(Zeile["BEM_ZEILE4"].ToString(), "") != "")
                {
                    Bemerkungen.AppendLine(Zeile["BEM_ZEILE4"].ToString());
                }
            }


            return Bemerkungen;
        }

    }
}
