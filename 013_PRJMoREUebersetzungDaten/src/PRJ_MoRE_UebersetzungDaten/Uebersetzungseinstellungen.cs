/*
 * Holds the settings shared by all steps of a translation run and the Datensatz record for one
 * column value to check or translate. Datensatz also builds the UPDATE statement that uebersetze
 * runs for it.
 */
using Npgsql;
using NpgsqlTypes;
using SYVELIO;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Runtime.CompilerServices;
using static SYVELIO.Datenbankfunktionen;
using Uebersetzung_Dokumentation;

namespace PRJ_MoRE_UebersetzungDaten


{
    public class Uebersetzungseinstellungen
    {
        /// <summary>
        /// Language codes such as _de or _eng: sprache_von is read from the database, and
        /// sprache_nach comes from the caller of Haupt.
        /// </summary>
        public string sprache_von { get; set; }
        public string sprache_nach { get; set; }
        public string sprache_nach_lang { get; set; }

        /// <summary>
        /// 1 allows the translation to run; other values limit a run to checks and reports.
        /// </summary>
        public int scharf { get; set; }
        public bool IgnoriereWarnliste { get; set; } // Falls vor dem ersten Übersetzungs-Button Warnungen angezeigt werden, wird dann nachgefragt
        


        /// <summary>
        /// Codes other than the four listed leave sprache_nach_lang unchanged, which is null unless
        /// set earlier.
        /// </summary>
        public void setze_Sprache_nach_lang()   // UDV übergibt Kürzel und wird von hier in längere Sprachbezeichnung umgewandelt 
        {
            switch (this.sprache_nach)
            {
                case "_de":
                    this.sprache_nach_lang = "deutsch";
                    break;
                case "_eng":
                    this.sprache_nach_lang = "englisch";
                    break;
                case "_fr":
                    this.sprache_nach_lang = "französisch";
                    break;
                case "_es":
                    this.sprache_nach_lang = "spanisch";
                    break;
            }
        }
    }

    public class Datensatz
    {
        
        public string Fehler_Warn_Fall { get; set; }
        public int LfdNr { get; set; }
        public string tabelle { get; set; }
        public string spalte { get; set; }
        public string ars { get; set; }
        public string ss1 { get; set; }
        public string ss2 { get; set; }

        /// <summary>
        /// Built from the raw fields; e.g. tabelle s.t, spalte name, ss1 Haus and ss2 house give
        /// UPDATE s.t SET name = 'house' WHERE name = 'Haus';. Quotes in ss1 and ss2 must already
        /// be doubled, as TabelleZuDatensatzliste does.
        /// </summary>
        public string Übersetzungsscript
        {
            get { return "UPDATE " + tabelle + " SET " + spalte + " = '" + ss2 + "' WHERE " + spalte + " = '" + ss1 + "';"; }
        }
    }
}
