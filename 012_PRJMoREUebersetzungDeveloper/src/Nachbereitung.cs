/*
 * Reworks the English Name column of T_Vwg_Filter. Empty English names are first filled with the
 * German ones, then each listed German term inside them is replaced by its translation from
 * context Systemtabellen. All statements go through one database handle opened for Kunde, which is
 * closed at the end before true is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows;

using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

using static SYVELIO.Datenbankfunktionen;

using SYVELIO;



namespace PRJ_MoRE_Uebersetzung_Developer
{
    public class Nachbereitung
    {
        /// <summary>
        /// Nachträgliche Änderungen, die sich bei der Neuerstellung aus der Übersetzung ergeben haben.
        /// </summary>
        /// <param name="Kunde"></param>
        /// <returns></returns>
        public bool Nachbereitung_Main(string Kunde)
        {
            mdb mdb_udv = new mdb(Kunde);


            #region Liste: Felder aus T_Vwg_Filter o_Default_Stoffe
            List<string> liste = new List<string>(){ "Name"};
            #endregion

            #region Dölmetscherinstanz anlegen und Initialisieren:
            Dolmetscher d = new Dolmetscher();
            // The translator reads from the same database file this handle is connected to, for
            // English.
            d.Init(mdb_udv.connUDV.DataSource.ToString(),Dolmetscher.Sprache.Englisch);
            #endregion


            foreach (string Feldname in liste)
            {
                // Rows whose Name_eng is null get the German Name copied in, so the replace pass
                // below has text to work on; rows that already have an English value are left
                // alone.
                mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}_eng] = [{1}] WHERE [{1}_eng] IS NULL", "T_Vwg_Filter", Feldname));


                #region Ersetze WB-Varianten durch Altlasten-Varianten
                // Replace works on substrings, so longer terms stand ahead of shorter ones they
                // contain: Gewässerfrachten before Gewässerfracht, Phenole before Phenol,
                // Stoffgruppe before Stoff. With Stoff first, the start of Stoffgruppe would be
                // rewritten and the longer term would no longer match.
                List<string> ErsetzListe = new List<string>(){"Industrielle Direkteinleiter"
, "Atmosphärische Deposition"
, "Gesamt-Phosphor"
, "ohne Stoffgruppe"
, "nicht deklarierte Variablen"
, "nur Rechenläufe mit Ergebnissen"
, "Phthalate (DEHP)"
, "Quell- und gleichzeitig Mündungsgebiete"
, "_gesamt"
, "Alle"
, "Altbergbau"
, "Analyse"
, "Bilanzgröße"
, "Binnenschifffahrt"
, "Blei"
, "Cadmium"
, "Chrom"
, "Deutschland"
, "Dränagen"
, "Einträge"
, "Einwohner"
, "Erosion"
, "Flächen"
, "Gewässerfrachten"
, "Gewässerfracht"
, "Grundwasser"
, "Kanalisationssysteme"
, "Kläranlagen"
, "Kupfer"
, "Maßnahmeneffizienz"
, "Mündungsgebiete"
, "Neuimplementierung"
, "N-Gesamt"
, "Nickel"
, "Oberflächenabfluss"
, "PAK"
, "Pfadbezug"
, "Pflanzenschutzmittel"
, "Phenole"
, "Phenol"
, "Phosphor"
, "Phthalate"
, "Projekt"
, "Prüfung"
, "Quecksilber"
, "Quellgebiete"
, "Schwermetalle"
, "Stickstoff"
, "Stoffgruppe"
, "Variablenname"
, "Wasserbilanz"
, "Zink"
, "Stoff"};
                #endregion

                foreach (string fn in ErsetzListe)
                {
                    // Double quotes in the translation are doubled to escape them inside the SQL
                    // literal. A term with no translation (the translator gives an empty string
                    // when its query fails) is replaced by itself and so stays in the name.
                    mdb_udv.AbfrageOhneErgebnis(string.Format(@"UPDATE {0} SET [{1}_eng] = Replace([{1}_eng],""{2}"",""{3}"") WHERE [{1}_eng] IS NOT NULL", "T_Vwg_Filter", Feldname, fn,Haupt.Ueb(d, "Systemtabellen", fn).Replace("\"", "\"\"")));
                }
            }




            // Closes the handle opened at the start of the method.
            mdb_udv.VerbSchliessen();

            return true;
        }

        public void Kennzeichne(OleDbConnection connUDV)
        {
        }
    }
}
