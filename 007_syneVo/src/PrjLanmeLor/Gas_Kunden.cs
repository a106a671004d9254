/*
 * Maintains the table T_GAS_KUNDEN for the main form. One method replaces its rows with customers
 * read from a semicolon-separated CSV file. The other fills their HOEHE_DGM column: it transforms
 * each customer coordinate with six parameters, rounds the result to a 5-unit grid point and looks
 * that point up in LanmeLor_GW.T_DGM. Both run their SQL through the main form's shared database
 * object and refresh the form's grid when they finish.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PrjLanmeLor
{
    public class Gas_Kunden
    {
        /// <summary>
        /// Supplies the database object, the general parameters and the grid refresh used by both
        /// public methods.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Gas_Kunden(syneVo.FormHaupt FormHauptEin)
        {

            m_FormHaupt = FormHauptEin;
        }


        #region Interface

        /// <summary>
        /// CSV-Liste der Gaskunden importieren
        /// </summary>
        public bool CSV_Liste_importieren()
        {
            string sDateiSchwarzMap;
            string sSQL;

            //CSV-Datei auswählen
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.AddExtension = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.DefaultExt = "csv";
            openFileDialog.Filter = "CSV-Dateien (*.csv)|*.csv";
            openFileDialog.Multiselect = false;
            openFileDialog.FileName = "Gas-Kunden";
            openFileDialog.RestoreDirectory = true;
            // Cancelling the dialog returns false and leaves the table untouched.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                sDateiSchwarzMap = openFileDialog.FileName;
            }
            else
            {
                return false;
            }

            //einlesen
            List<CKunde> ltKunden = new List<CKunde>();
            try
            {
                // Encoding.Default reads the file in the system's ANSI code page.
                StreamReader sr = new StreamReader(sDateiSchwarzMap, Encoding.Default);
                int iLänge = 0;
                string sZeile = "";
                while (!sr.EndOfStream)
                {
                    sZeile = sr.ReadLine();
                    iLänge++;

                    #region Datenzeile
                    // The first line is treated as a header and skipped.
                    if (iLänge != 1)
                    {
                        // Each row needs at least six fields. A shorter row throws
                        // IndexOutOfRangeException, which the catch below shows to the user, and
                        // nothing is written to the table.
                        string[] saWerte = System.Text.RegularExpressions.Regex.Split(sZeile, ";");

                        CKunde aktKunde = new CKunde();
                        aktKunde.ID = saWerte[0];
                        // The replacement is case-sensitive, e.g. "Hauptstr." becomes
                        // "Hauptstraße" and "Alte Str." becomes "Alte Straße". ID and PLZ are
                        // stored without trimming.
                        aktKunde.STRASSE = saWerte[1].Trim().Replace("str.", "straße").Replace("Str.", "Straße");
                        aktKunde.HAUSNUMMER = saWerte[2].Trim();
                        aktKunde.HAUSNUMMERZUSATZ = saWerte[3].Trim();
                        aktKunde.PLZ = saWerte[4];
                        aktKunde.ORT = saWerte[5].Trim();
                        // Any place name starting with Roth, in any letter case, is stored as just
                        // "Roth", e.g. "ROTH-Süd" becomes "Roth".
                        if (System.Text.RegularExpressions.Regex.IsMatch(aktKunde.ORT, "^Roth", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        {
                            aktKunde.ORT = "Roth";
                        }

                        ltKunden.Add(aktKunde);
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
                return false;
            }

            #region in Datenbank schreiben
            //Liste in T_Gas_Kunden schreiben
            syneVo.DBFactory aktDB = m_FormHaupt.m_DB;
            // The table is emptied and refilled in one transaction. A failed insert rolls the
            // delete back.
            aktDB.TransaktionBeginnen();
            if (!aktDB.SQLAktion("DELETE FROM T_GAS_KUNDEN")) { aktDB.TransaktionAbbrechen(); return false; }
            sSQL = @"
INSERT INTO t_gas_kunden 
(
    id,
    strasse,
    hausnummer,
    hausnummer_zusatz,
    plz,
    ort
)
VALUES
(
'{0}',
'{1}',
'{2}',
'{3}',
'{4}',
'{5}'
)
";
            int iAnzahl = 0;
            foreach (CKunde aktKunde in ltKunden)
            {
                // Single quotes are doubled so that a value such as "Am Bach'l" stays inside its
                // SQL literal.
                string sSQL2 = string.Format(sSQL, aktKunde.ID.Replace("'", "''"), aktKunde.STRASSE.Replace("'", "''"),
                        aktKunde.HAUSNUMMER.Replace("'", "''"), aktKunde.HAUSNUMMERZUSATZ.Replace("'", "''"), aktKunde.PLZ.Replace("'", "''"), aktKunde.ORT.Replace("'", "''"));
                if (!aktDB.SQLAktion(sSQL2)) { aktDB.TransaktionAbbrechen(); return false; }
                iAnzahl++;
            }
            // If the commit fails, the method returns false without refreshing the grid or
            // reporting a count.
            if (!aktDB.TransaktionBeenden()) return false;
            #endregion

            // wieder im Formular anzeigen
            m_FormHaupt.DataGridFuellen(string.Empty, true);

            MessageBox.Show(string.Format("{0} Kunden inportiert", iAnzahl), "Import Gas-Kunden", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }

        /// <summary>
        /// Höhe aus DGM übertragen
        /// </summary>
        public bool Höhen_Aus_DGM_berechnen()
        {
            string sSQL;

            //Parameter für die Transformation ins Kartesische holen
            // 3451725.450;5991127.387;4465925.450;1137675.940;47.2408918;388.260
            string sPar = "";
            if (!m_FormHaupt.GibParAllg("Transformation > UTM > GK", ref sPar, true)) return false;
            string[] sWerte = sPar.Split(new char[] { ',' });
            if (sWerte.Length != 6) return false;
            var dbl_Werte = new System.Collections.Generic.List<double>();
            for (int i = 0; i < 6; i++)
            {
                dbl_Werte.Add(Convert.ToDouble(sWerte[i]));
            }
            SYVELIO.Komplex PLokUKR = new SYVELIO.Komplex(dbl_Werte[0], dbl_Werte[1]);
            SYVELIO.Komplex PLokGK = new SYVELIO.Komplex(dbl_Werte[2], dbl_Werte[3]);
            // The sixth value is turned into radians by dividing by 200 and multiplying by π, so
            // 100 becomes π/2; the fifth value is passed as the magnitude.
            SYVELIO.Komplex ELok = SYVELIO.Komplex.Polar(dbl_Werte[4], dbl_Werte[5] / 200.0 * Math.PI);

            //DGM-Höhen aus LanmeLor_GW.T_DGM ermitteln
            syneVo.DBFactory aktDB = m_FormHaupt.m_DB;
            string sSQLKoord = "";

            // This stored query must return id, x and y as its first three columns.
            if (!m_FormHaupt.GibParAllg("Gas > Kunden > Höhen > SQL Koordinaten", ref sSQLKoord, true)) return false;

            // bestehende Werte in T_GAS_KUNDEN löschen
            sSQL = "UPDATE T_GAS_KUNDEN SET HOEHE_DGM = NULL";
            // Clearing first means a customer with no grid match, or a height of 0, ends up with
            // NULL.
            if (!aktDB.SQLAktion(sSQL)) return false;


            // Koordinaten auslesen
            if (!aktDB.SQLAbfrage(sSQLKoord)) return false;
            double HöheAus = 0;
            int iAnzahl = 0;
            var ltAbnehmer = new List<CAbnehmer>();
            // All points are read into a list, and the reader is closed before any lookup, because
            // HöheAusDGM runs its own query through the same aktDB.Reader.
            while (aktDB.Reader.Read())
            {
                CAbnehmer aktAb = new CAbnehmer();
                aktAb.Id = aktDB.Reader[0].ToString();
                var xx = Convert.ToDouble(aktDB.Reader[1]);
                var yy = Convert.ToDouble(aktDB.Reader[2]);
                SYVELIO.Komplex ZielKart = new SYVELIO.Komplex(xx, yy);

                // Each point is shifted by the first coordinate pair, multiplied by the polar
                // value and shifted by the second pair.
                aktAb.P_GK = (ZielKart - PLokUKR) * ELok + PLokGK;
                ltAbnehmer.Add(aktAb);
            }

            aktDB.Reader.Close();

            foreach (var item in ltAbnehmer)
            {
                // aus DGM-Tabelle die Höhe holen
                if (!HöheAusDGM(item.P_GK, out HöheAus)) return false;

                if (HöheAus > 0D)
                {
                    // in T_GAS_KUNDEN schreiben
                    sSQL = string.Format(CultureInfo.InvariantCulture, "UPDATE T_GAS_KUNDEN SET HOEHE_DGM = {0} WHERE Id = '{1}'", HöheAus, item.Id.Replace("'", "''"));
                    // No transaction wraps these updates, so a failure returns false while the
                    // heights already written stay in the table.
                    if (!aktDB.SQLAktion(sSQL)) return false;
                    iAnzahl++;
                }
            }

            // wieder im Formular anzeigen
            m_FormHaupt.DataGridFuellen(string.Empty, true);

            MessageBox.Show(string.Format("{0} Höhen berechnet", iAnzahl), 
                "Höhen der Gas-Kunden", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }


        #endregion


        #region private Methoden

        /// <summary>
        /// Ermitteln der Höhe am Punkt PEin im DGM
        /// </summary>
        private bool HöheAusDGM(SYVELIO.Komplex PEin, out double HöheAus)
        {
            HöheAus = 0;

            //auf Rasterkreuzung runden
            double x = Math.Floor(PEin.X / 5);
            // Each coordinate is rounded to the nearest multiple of 5, with halves going up, e.g.
            // 12.4 gives 10 and 12.5 gives 15.
            if (PEin.X / 5 - x >= 0.5)
            {
                x = x + 1;
            }
            x = x * 5;
            double y = Math.Floor(PEin.Y / 5);
            if (PEin.Y / 5 - y >= 0.5)
            {
                y = y + 1;
            }
            y = y * 5;

            // The grid Id is the two rounded values written one after the other, e.g. x 100 and y
            // 205 give '100205'.
            string sSQL = string.Format(
                @"
SELECT
 Hoehe
FROM
 LanmeLor_GW.T_DGM
WHERE
 Id = '{0}{1}'
", x, y);

            // z.B. "SELECT Hoehe FROM T_DGM WHERE Id = '32652115460'"

            syneVo.DBFactory aktDB = m_FormHaupt.m_DB;

            if (!aktDB.SQLAbfrage(sSQL)) return false;
            // A missing row still returns true with HöheAus at 0, so false only means that the
            // query itself failed.
            if (aktDB.Reader.Read())
            {
                HöheAus = Convert.ToDouble(aktDB.Reader[0]);
                aktDB.Reader.Close();
                return true;
            }
            else
            {
                // keine Höhe im DGM gefunden
                aktDB.Reader.Close();
                return true;
            }
        }

        #endregion


        #region Klassen

        /// <summary>
        /// Holds one CSV data row after trimming and normalisation, ready to be inserted.
        /// </summary>
        private class CKunde
        {
            public string ID;
            public string STRASSE;
            public string HAUSNUMMER;
            public string HAUSNUMMERZUSATZ;
            public string PLZ;
            public string ORT;

            public CKunde() { }
        }

        /// <summary>
        /// Objekt für Abnehmer
        /// </summary>
        private class CAbnehmer
        {
            /// <summary>
            /// Used in the WHERE clause of the height update, while P_GK holds the transformed
            /// point that is looked up in the grid.
            /// </summary>
            public string Id;
            public SYVELIO.Komplex P_GK = new SYVELIO.Komplex();

            /// <summary>
            /// Konstruktor
            /// </summary>
            public CAbnehmer() { }
        }


        #endregion
    }

}
