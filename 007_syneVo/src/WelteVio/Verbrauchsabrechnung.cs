/*
 * Replaces the whole contents of T_STROM_VERBRAEUCHE with the rows of a user-chosen .xls or .xlsx
 * sheet. The workbook is read through its own OLE DB connection, and all writes go through the
 * main form's database inside one transaction. For each row the house number is split into digits
 * and suffix and the consumption becomes a dot-decimal literal. After a final update the user
 * decides whether to commit or roll back.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace WelteVio
{
    public class Verbrauchsabrechnung
    {
        //  Hauptformular-Variableneinstellung
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// The main form supplies the shared database connection and the grid that is refreshed
        /// after a committed import.
        /// </summary>
        public Verbrauchsabrechnung(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns false on a cancelled dialog, an unsupported extension, an unopenable file or any
        /// failed SQL step; returns true once the final question is answered, whether committed or
        /// not.
        /// </summary>
        public bool StromVerbrauchAusExcelLesen()
        {
            string Datei, SqlString, ConnStr;
            OpenFileDialog FDlg = new OpenFileDialog();
            FDlg.AddExtension = true;
            FDlg.CheckFileExists = true;
            FDlg.DefaultExt = "xls";
            FDlg.Filter = "Excel-Dateien (*.xls,*.xlsx)|*.xls;*.xlsx";
            FDlg.Multiselect = false;
            FDlg.RestoreDirectory = true;
            if (FDlg.ShowDialog() == DialogResult.OK)
                Datei = FDlg.FileName;
            else
                return false;
            SYVELIO.DBFactory Excel = new SYVELIO.DBFactory();
            if (Path.GetExtension(Datei) == ".xls")      //  xls-Datei (Excel 2003 oder vorher)
                ConnStr = string.Format( "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=Excel 8.0;Persist Security Info=False;Data Source={0};User Id=admin", Datei);
            else if (Path.GetExtension(Datei) == ".xlsx") // Excel ab 2007
                ConnStr = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0 Xml;HDR=YES\"", Datei);
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(Datei)));
                return false;
            }
            if (!Excel.Verbinden("System.Data.OleDb", ConnStr))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann '{0}' nicht öffnen", Datei));
                return false;
            }

            // The sheet must be named Tabelle1 with these headers in its first row, otherwise the
            // query fails before any database change.
            SqlString =
                    "SELECT \n" +
                    " `Ort`, `Straße`, `Hausnummer`, `Kunde`, `MeteringCode`, `Verbrauchsprofil`, `Verbrauch`" +
                    " FROM \n  `Tabelle1$`";
            if (!Excel.SQLAbfrage(SqlString))
                return false;

            syneVo.DBFactory DB = m_FormHaupt.m_DB;
            // Because delete and inserts share one transaction, the old rows stay unless the user
            // confirms at the end, and every failure below aborts it.
            DB.TransaktionBeginnen();
            if (!DB.SQLAktion("DELETE FROM T_STROM_VERBRAEUCHE"))
            {
                DB.TransaktionAbbrechen();
                return false;
            }
            int iDatensaetze = 0;
            // A fresh NumberFormatInfo uses "." as decimal separator, so the value becomes an SQL
            // numeric literal regardless of the user's culture.
            var nfi = new System.Globalization.NumberFormatInfo();
            using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                while (Excel.Reader.Read())
                {
                    string Ort = Excel.Reader["Ort"].ToString().Trim();
                    string Strasse = Excel.Reader["Straße"].ToString().Trim();
                    // Replace is case-sensitive, hence both spellings; "Hauptstr." becomes
                    // "Hauptstraße".
                    Strasse = Strasse.Replace("str.", "straße");
                    Strasse = Strasse.Replace("Str.", "Straße");
                    string HausNrAll = Excel.Reader["Hausnummer"].ToString().Trim();
                    // This text is inserted unquoted, so a house number without leading digits is
                    // stored as database NULL.
                    string Nr = "NULL";      // Andere Schreibweise beachten!!!---> Implizit auf DBNull gesetzt , "NULL";
                    // The anchored pattern yields one match, the leading digits: "12a" gives Nr
                    // "12", while "a12" gives an empty match and Nr stays NULL.
                    foreach (var v in System.Text.RegularExpressions.Regex.Matches(HausNrAll, @"^\d*"))     // ^\d*
                    {
                        string HausNr = v.ToString().Trim();    //  im Fall der Fälle String mit string.trim()
                        if (!string.IsNullOrEmpty(HausNr))
                        {
                            Nr = HausNr;
                            break;
                        }
                    }

                    string Zusatz = "";
                    // Takes everything from the first non-digit on, trimmed: "12 a" gives "a",
                    // "12" gives an empty suffix.
                    foreach (var v in System.Text.RegularExpressions.Regex.Matches(HausNrAll, @"[^\d].*"))      //  [^\d].*
                    {
                        Zusatz = v.ToString().Trim();   //  im Fall der Fälle String mit string.trim()
                        break;
                    }
                    string Kunde = Excel.Reader["Kunde"].ToString().Trim();
                    string MeteringCode = Excel.Reader["MeteringCode"].ToString().Trim();
                    string Verbrauchsprofil = Excel.Reader["Verbrauchsprofil"].ToString().Trim();
                    string VerbrauchRaw = Excel.Reader["Verbrauch"].ToString().Trim();
                    double VerbrauchTeil = 0;
                    // An empty or unparsable cell stores 0 instead of failing the row.
                    double.TryParse(VerbrauchRaw, out VerbrauchTeil);
                    // Single quotes in text values are doubled to survive inside the quoted
                    // literals; Nr needs no quoting since it holds only digits or NULL.
                    SqlString =
                        string.Format(
                            "INSERT INTO T_STROM_VERBRAEUCHE \n" +
                            "( METERINGCODE, STRASSE, NR,  ZUSATZ, ORT,   JAHRESVERBRAUCH, VERBRAUCHSPROFIL, KUNDE ) \n" +
                            "VALUES( '{0}',  '{1}',   {2}, '{3}',  '{4}', {5},             '{6}', '{7}' ) \n",
                            MeteringCode.Replace("'", "''"), Strasse.Replace("'", "''"), Nr, Zusatz.Replace("'", "''"), Ort.Replace("'", "''"),
                            Convert.ToString(VerbrauchTeil, nfi).Replace(",", "."),
                            Verbrauchsprofil.Replace("'", "''"), Kunde.Replace("'", "''"));
                    if (!DB.SQLAktion(SqlString))
                    {
                        DB.TransaktionAbbrechen();
                        return false;
                    }
                    ++iDatensaetze;
                }
            }
            // Runs once over all inserted rows, building ORT_ID such as "Hauptstraße | 12a" and
            // stamping the import time.
            SqlString =
                            "UPDATE T_STROM_VERBRAEUCHE \n" +
                            "SET ORT_ID = strasse || ' | ' || Nr || Zusatz, \n" +
                            "Datum_uebernahme = sysdate";
            if (!DB.SQLAktion(SqlString))
            {
                DB.TransaktionAbbrechen();
                return false;
            }

            // The transaction is still open here; Yes commits and reloads the main grid, No rolls
            // back to the previous rows.
            if (MessageBox.Show(string.Format("Sie beabsichtigen {0} Datensätze einzufügen\n\nMöchten Sie dies wirklich tun?", iDatensaetze),
                                "Stromverbräuche einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                DB.TransaktionBeenden();
                m_FormHaupt.DataGridFuellen(string.Empty, true);
            }
            else
                DB.TransaktionAbbrechen();

            return true;
        }   //  void StromVerbrauchAusExcelLesen()




    }
}
