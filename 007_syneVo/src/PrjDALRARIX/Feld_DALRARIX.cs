/*
 * Extends OracleFeld with a Word text-mark name and the number of times that mark occurs. Both
 * constructors pass the Oracle column name and the reference flag to the base class and then store
 * the two extra values. The longer constructor also hands on a decimal count and a group name.
 */
namespace PrjDALRARIX
{
    // technische Felddaten werden in Oraclezugewiesen
    public class Feld_DALRARIX : SYVELIO.Datenbankfunktionen.OracleFeld
    {
        private string _textmarkennameinword = "";
        private int    _textmarkenhäufigkeitinword = 1;

        /// <summary>
        /// Gewerksdaten_Gas calls this with an empty mark name and a count of 0 for fields that
        /// have no text-mark.
        /// </summary>
        public Feld_DALRARIX(
            string oraclefeldname, bool referenzfeldjanein, 
            string textmarkennameinword,int textmarkenhäufigkeitinword) : base(oraclefeldname, referenzfeldjanein)
        {
            this._textmarkennameinword = textmarkennameinword;
            this._textmarkenhäufigkeitinword = textmarkenhäufigkeitinword;
        }

        public Feld_DALRARIX(
            string oraclefeldname, bool referenzfeldjanein,
            string textmarkennameinword, int textmarkenhäufigkeitinword, int anzahlnks, string gruppenname) : base(oraclefeldname, referenzfeldjanein, anzahlnks, gruppenname)
        {
            this._textmarkennameinword = textmarkennameinword;
            this._textmarkenhäufigkeitinword = textmarkenhäufigkeitinword;
        }

        public string TextmarkennameInWord
        {
            get => _textmarkennameinword;
            set => _textmarkennameinword = value;
        }

        public int TextmarkenhäufigkeitInWord
        {
            get => _textmarkenhäufigkeitinword;
            set => _textmarkenhäufigkeitinword = value;
        }
    }
}
