/*
 * Holds an Excel cell address such as "C7" and moves it by rows or columns. Every operation splits
 * the text with regular expressions, taking the digits as the row and everything else as the
 * column, and the move methods overwrite the stored address. Column letters are converted to
 * numbers and back in bijective base 26, so "A" is 1 and "Z" is 26.
 */
using System;

namespace SYVELIO
{
    public class xlsZellnavi
    {
        private string _zelle;
        private string _spaltechar;
        private int _spaltenum;

        private int _dividend;
        private int _modulo;
        private string _columnName;

        public xlsZellnavi(string Zellposition) { _zelle = Zellposition; }
        /// <summary>
        /// The parameterless constructor leaves Zelle null, so it has to be set before the address
        /// is moved.
        /// </summary>
        public xlsZellnavi() { }
        //Index ist 1 basiert
        public string Zelle
        {
            get { return _zelle; }
            set { _zelle = value; }
        }
        /// <summary>
        /// Example: "C7" with anz 3 gives "C10". If the address has no digits, parsing throws, the
        /// error is shown, "" is returned and the stored address stays unchanged.
        /// </summary>
        public string gehexZeilenweiter(int anz)
        {
            try
            {
                _zelle = System.Text.RegularExpressions.Regex.Replace(_zelle, @"\d+", "") + (Convert.ToInt32(System.Text.RegularExpressions.Regex.Replace(_zelle, @"\D+", "")) + anz);
                return _zelle;
            }
            catch (Exception err)
            {
                MeldungsFenster.ZeigeFehler("Fehler bei gehexZeilenweiter(" + anz + ")", err);
                return "";
            }
        }
        public bool liegtsiehinterZelle(xlsZellnavi Vergleichszelle)
        {
            // Rows are ignored: "D5" against "B9" gives 4 - 2 = 2, so true; the same column gives
            // 0, which is also true.
            int VERS = deltazuZelle(Vergleichszelle);
            Console.WriteLine(" = " + VERS);
            if (VERS >= 0) { return true; }
            return false;
        }
        /// <summary>
        /// Column difference between this cell and Vergleichszelle. The column is read from the
        /// current Zelle; if it has no column letters, column "A" is assumed.
        /// </summary>
        public int deltazuZelle(xlsZellnavi Vergleichszelle)
        {
            string spalte = string.IsNullOrEmpty(_zelle) ? "" : Spalte;
            // Example: an empty address compared with "C1" gives 1 - 3 = -2.
            if (string.IsNullOrEmpty(spalte)) { return GetExcelColumnNumber("A") - GetExcelColumnNumber(Vergleichszelle.Spalte); }
            return GetExcelColumnNumber(spalte) - GetExcelColumnNumber(Vergleichszelle.Spalte);
        }
        /// <summary>
        /// Example: "C7" with anz 2 gives column 3 + 2 = 5, so "E7". A result of 0 or less has no
        /// letters, and the address then falls back to column "B"; for example, "A7" with -1 gives
        /// "B7".
        /// </summary>
        public string gehexSpaltenweiter(int anz)
        {
            _spaltechar = System.Text.RegularExpressions.Regex.Replace(Zelle, @"\d+", "");
            _spaltenum = GetExcelColumnNumber(_spaltechar);
            _spaltenum += anz;
            _spaltechar = GetExcelColumnName(_spaltenum);
            _zelle = _spaltechar + System.Text.RegularExpressions.Regex.Replace(_zelle, @"\D+", "");
            if (System.Text.RegularExpressions.Regex.Replace(_zelle, @"\d+", "") == "")
            { _zelle = "B" + System.Text.RegularExpressions.Regex.Replace(_zelle, @"\D+", ""); }
            return _zelle;
        }
        public void geheZuSpaltex(string spaltechar)
        {
            _zelle = spaltechar + System.Text.RegularExpressions.Regex.Replace(_zelle, @"\D+", "");
            if (System.Text.RegularExpressions.Regex.Replace(_zelle, @"\d+", "") == "")
            { _zelle = "B" + System.Text.RegularExpressions.Regex.Replace(_zelle, @"\D+", ""); }
        }
        public void geheZuZeilex(int zeile)
        {
            _zelle = System.Text.RegularExpressions.Regex.Replace(_zelle, @"\d+", "") + zeile.ToString();
        }
        /// <summary>
        /// Example: 28 gives the remainder 27 % 26 = 1, which is "B", then 27 / 26 = 1 gives "A",
        /// so the result is "AB"; zero or a negative number returns "". Uses the shared scratch
        /// fields.
        /// </summary>
        public string GetExcelColumnName(int columnNumber)
        {
            _dividend = columnNumber;
            _columnName = String.Empty;
            while (_dividend > 0)
            {
                _modulo = (_dividend - 1) % 26;
                _columnName = Convert.ToChar(65 + _modulo).ToString() + _columnName;
                _dividend = (_dividend - _modulo) / 26;
            }

            return _columnName;
        }
        /// <summary>
        /// Expects uppercase letters only, for example "AB" = 1·26 + 2 = 28; "" gives 0, and other
        /// characters are not checked.
        /// </summary>
        public int GetExcelColumnNumber(string name)
        {
            int num = 0;
            int mul = 1;
            for (int i = name.Length - 1; i >= 0; i--)
            {
                num += (name[i] - 'A' + 1) * mul;
                mul *= 26;
            }

            return num;
        }

        public int Zeile
        {
            get
            {
                try
                {
                    // Convert.ToInt16 caps rows at 32767; a larger row, an address without digits
                    // or a null address shows a message and returns 1.
                    return Convert.ToInt16(System.Text.RegularExpressions.Regex.Replace(this.Zelle, @"\D*", ""));
                }
                catch(Exception ex)
                {
                    MeldungsFenster.Zeigen("\n\n"+ex);
                    return 1;
                }
            }
        }
        public string Spalte
        {
            get
            {
                try
                {
                    // A null address throws, and after a message the property returns "A".
                    return System.Text.RegularExpressions.Regex.Replace(this.Zelle, @"\d*", "");
                }
                catch(Exception ex)
                {
                    MeldungsFenster.Zeigen("\n\n" + ex);
                    return "A";
                }
            }
        }

    }


}
