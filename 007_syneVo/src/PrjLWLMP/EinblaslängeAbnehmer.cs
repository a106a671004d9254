/*
 * Computes a blowing-in length for each consumer selected in the main form's grid and stores it in
 * a result table. Ausfuehren calls Init, which loads three SQL texts from general parameters and
 * prepares five reusable commands, and then runs AbnehmerBerechnen once per selected row's ENUM.
 * AbnehmerBerechnen deletes the old result and reads the consumer's microduct. Unless the duct's
 * end symbol takes the shortcut, it adds to the duct length the part of one or two MRV point
 * sequences measured at a sleeve position. ErgebnisSchreiben then inserts the total. Point
 * sequences are cached per MRV number for the lifetime of the instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using syneVo;
using SYVELIO;

namespace PrjLWLMP
{
    public class EinblaslängeAbnehmer
    {
        /// <summary>
        /// Supplies the database connection, the parameter lookup, the grid and the customer string
        /// m_Kunde that several branches depend on.
        /// </summary>
        FormHaupt m_FormHaupt;
        /// <summary>
        /// Cache of point sequences keyed by MRV number. It is never cleared, so entries survive
        /// repeated Ausfuehren calls; reads that fail are not stored.
        /// </summary>
        Dictionary<string, Punktfolge> m_MRVPunktfolgeMap = new Dictionary<string, Punktfolge>();

        public EinblaslängeAbnehmer(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Holds the first row returned by the microduct query for one consumer.
        /// </summary>
        class MikrorohrInfo
        {
            public string Nummer;                 // Nummer des Mikrorohrs
            public double Len;                    // Mikrorohrlänge
            public Komplex ZMuffe = new Komplex();// Koordinaten der Endmuffe/Taktstation 
            public string SymbolMuffe = "";       // Symbolnamen Mikrorohranschluss
            /// <summary>
            /// Defaults to 1, so the final multiplication leaves the length unchanged unless the
            /// customer branch reads a count.
            /// </summary>
            public int MR_Anzahl = 1;             // Anzahl Mikrorohre am Anschluss
        }

        private string m_ParSQLMikrorohrAusAbnehmer;
        private string m_ParSQLMRV_Punktfolge;
        private string m_ParSQLUnterMRV_Verbindungsmuffe;

        /// <summary>
        /// Created in Init and reused, with only parameter values changing per call, so Init must
        /// run before any of the calculation methods.
        /// </summary>
        private DbCommand m_CmdMikrorohrAusAbnehmer;
        private DbCommand m_CmdMRV_Punktfolge;
        private DbCommand m_CmdMRVUnter_Muffe;
        private DbCommand m_CmdErgebnisseLoeschen;
        private DbCommand m_CmdErgebnisseSchreiben;

        /// <summary>
        /// Counts consumers that reach ErgebnisSchreiben, including those whose length was not
        /// written. It is only incremented, so a second Ausfuehren on the same instance reports a
        /// running total.
        /// </summary>
        private int m_nAbnehmerBerechnet;

        /// <summary>
        /// Returns false as soon as one of the three parameter lookups fails, before any command is
        /// created. Parameter names are given without the colon that the SQL bind variables carry.
        /// </summary>
        private bool Init()
        {
            if (!m_FormHaupt.GibParAllg("LWLMP > Einblaslänge Abnehmer > 1. SQL: Mikrorohr aus Abnehmer ermitteln", ref m_ParSQLMikrorohrAusAbnehmer, true))
            {
                return false;
            }
            if (!m_FormHaupt.GibParAllg("LWLMP > Einblaslänge Abnehmer > 2. SQL: MRV Punktfolge", ref m_ParSQLMRV_Punktfolge, true))
            {
                return false;
            }
            if (!m_FormHaupt.GibParAllg("LWLMP > Einblaslänge Abnehmer > 3. SQL: UnterMRV Verbindungsmuffe", ref m_ParSQLUnterMRV_Verbindungsmuffe, true))
            {
                return false;
            }

            m_CmdMikrorohrAusAbnehmer = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdMikrorohrAusAbnehmer.CommandText = m_ParSQLMikrorohrAusAbnehmer;
            DbParameter Par = m_CmdMikrorohrAusAbnehmer.CreateParameter();
            Par.ParameterName = "ENUM_ABNEHMER";
            Par.DbType = System.Data.DbType.Int32;
            m_CmdMikrorohrAusAbnehmer.Parameters.Add(Par);

            m_CmdMRV_Punktfolge = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdMRV_Punktfolge.CommandText = m_ParSQLMRV_Punktfolge;
            Par = m_CmdMRV_Punktfolge.CreateParameter();
            Par.ParameterName = "MRV_NUMMER";
            Par.DbType = System.Data.DbType.String;
            m_CmdMRV_Punktfolge.Parameters.Add(Par);

            m_CmdMRVUnter_Muffe = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdMRVUnter_Muffe.CommandText = m_ParSQLUnterMRV_Verbindungsmuffe;
            Par = m_CmdMRVUnter_Muffe.CreateParameter();
            Par.ParameterName = "MRV_NUMMER";
            Par.DbType = System.Data.DbType.String;
            m_CmdMRVUnter_Muffe.Parameters.Add(Par);

            m_CmdErgebnisseLoeschen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            // The customer string chooses the result table, and the insert below makes the same
            // choice, so delete and insert always address the same table.
            if (m_FormHaupt.m_Kunde != "Stadtwerke Mellenor")
                m_CmdErgebnisseLoeschen.CommandText = "DELETE FROM T_LWLMP_ABNEHMER_EINBLASLEN WHERE ENUM_ABNEHMER = :ENUM_ABNEHMER";
            else
                m_CmdErgebnisseLoeschen.CommandText = "DELETE FROM T_SI_ABNEHMER_EINBLASLEN WHERE ENUM_ABNEHMER = :ENUM_ABNEHMER";
            Par = m_CmdErgebnisseLoeschen.CreateParameter();
            Par.ParameterName = "ENUM_ABNEHMER";
            Par.DbType = System.Data.DbType.Int32;
            m_CmdErgebnisseLoeschen.Parameters.Add(Par);

            // DATUM is filled by sysdate in the database, so only the consumer number and the
            // length are bound.
            m_CmdErgebnisseSchreiben = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            if (m_FormHaupt.m_Kunde != "Stadtwerke Mellenor")
                m_CmdErgebnisseSchreiben.CommandText = "INSERT INTO T_LWLMP_ABNEHMER_EINBLASLEN\r\n" +
                                                       "            (ENUM_ABNEHMER, LAENGE, DATUM)\r\n" +
                                                       "            VALUES( :ENUM_ABNEHMER, :LAENGE, sysdate)";
            else
                m_CmdErgebnisseSchreiben.CommandText = "INSERT INTO T_SI_ABNEHMER_EINBLASLEN\r\n" +
                                                       "            (ENUM_ABNEHMER, LAENGE, DATUM)\r\n" +
                                                       "            VALUES( :ENUM_ABNEHMER, :LAENGE, sysdate)";
            Par = m_CmdErgebnisseSchreiben.CreateParameter();
            Par.ParameterName = "ENUM_ABNEHMER";
            Par.DbType = System.Data.DbType.Int32;
            m_CmdErgebnisseSchreiben.Parameters.Add(Par);
            Par = m_CmdErgebnisseSchreiben.CreateParameter();
            Par.ParameterName = "LAENGE";
            Par.DbType = System.Data.DbType.Double;
            m_CmdErgebnisseSchreiben.Parameters.Add(Par);
            return true;
        }

        // lese-/erzeuge Punktfolge eines MRV - Mikrorohrverbindung aus Tabelle MRV_PUNKTFOLGE
        private Punktfolge MRV_Punktfolge(string MRVNummerEin)
        {
            // A cache hit returns the stored instance, which can be an empty sequence if the query
            // found no rows.
            if (m_MRVPunktfolgeMap.ContainsKey(MRVNummerEin))
            {
                return m_MRVPunktfolgeMap[MRVNummerEin];
            }
            Punktfolge Punktfolge = new Punktfolge();
            m_CmdMRV_Punktfolge.Parameters["MRV_NUMMER"].Value = MRVNummerEin;
            try
            {
                DbDataReader DR = m_CmdMRV_Punktfolge.ExecuteReader();
                while (DR.Read())
                {
                    // The first two columns are read by position as X and Y, and points are added
                    // in the order the configured query returns its rows.
                    Punktfolge.Hinzu(new Komplex(Convert.ToDouble(DR[0]), Convert.ToDouble(DR[1])));
                }
                DR.Close();
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                // The null result is not cached, so a later call for the same MRV queries again.
                return null;
            }
            m_MRVPunktfolgeMap[MRVNummerEin] = Punktfolge;  // Ergebnis speichern
            return Punktfolge;
        }

        // lese Muffe am Ende der unteren MRV falls vorhanden
        // per Ergebnisrückgabe Info ob vorhanden
        private bool UnterMRV_Muffe(string MRVNummerEin, out Komplex ZMuffeAus)
        {
            // Assigned first so the out value is defined even when false is returned.
            ZMuffeAus = new Komplex();
            m_CmdMRVUnter_Muffe.Parameters["MRV_NUMMER"].Value = MRVNummerEin;
            try
            {
                DbDataReader DR = m_CmdMRVUnter_Muffe.ExecuteReader();
                if (DR.Read())
                {
                    // Only the first row is used, with the coordinates read by the column names XA
                    // and YA.
                    ZMuffeAus = new Komplex(Convert.ToDouble(DR["XA"]), Convert.ToDouble(DR["YA"]));
                    DR.Close();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }
            return true;
        }

        // berechne für einen Abnehmer die Einblaslänge
        // dazu betrachte obere und untere MRV
        private bool AbnehmerBerechnen(string ENumAbnehmerEin)
        {
            double Laenge = 0;

            // An empty ENUM is rejected before any database access.
            if (ENumAbnehmerEin == "")
            {
                return false;
            }
            // The old result is deleted before anything is computed, so every later failure leaves
            // the consumer with no stored length.
            m_CmdErgebnisseLoeschen.Parameters["ENUM_ABNEHMER"].Value = ENumAbnehmerEin;
            try
            {
                m_CmdErgebnisseLoeschen.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }

            double AnteilVorMuffeBisEndeElement, AnteilVorMuffePosition;    // Länge Mikrorohr

            MikrorohrInfo MR = new MikrorohrInfo();
            m_CmdMikrorohrAusAbnehmer.Parameters["ENUM_ABNEHMER"].Value = Convert.ToInt32(ENumAbnehmerEin);
            try
            {
                DbDataReader DR = m_CmdMikrorohrAusAbnehmer.ExecuteReader();
                if (DR.Read())
                {
                    MR.Nummer = DR[0].ToString();
                    MR.Len = Convert.ToDouble(DR[1]);
                    MR.ZMuffe = new Komplex(Convert.ToDouble(DR[2]), Convert.ToDouble(DR[3]));
                    // Columns 4 and 5 are read only for this customer, and for other customers the
                    // query needs just four columns.
                    if (m_FormHaupt.m_Kunde == "Stadtwerke Mellenor")
                    {
                        MR.SymbolMuffe = DR[4].ToString();
                        MR.MR_Anzahl = Convert.ToInt32(DR[5]);
                    }
                    DR.Close();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }
            // The duct length starts the total, and MRV parts are added to it below.
            Laenge += MR.Len;

            // Connections ending at a POP, distributor or shaft need no route lengths, so only the
            // duct length times the duct count is stored. SymbolMuffe stays empty for every other
            // customer, so this shortcut only applies to "Stadtwerke Mellenor".
            if (Regex.IsMatch(MR.SymbolMuffe, @"^CVSYM_LWLMP_POP|^CVSYM_LWLMP_VERTEILER|^CVSYM_LWLMP_SCHACHT", RegexOptions.IgnoreCase))
            {
                // wenn Mikrorohr direkt am Abnehmer / POP / Schacht / Aufsplittung endet, dann Einblaslänge gleich Re und fertig
                return ErgebnisSchreiben(Convert.ToInt32(ENumAbnehmerEin), Laenge * MR.MR_Anzahl);
            }

            // By default the main MRV is measured at the duct's own sleeve; a sleeve found on the
            // lower MRV replaces it.
            Komplex ZMRV_End = MR.ZMuffe;

            // Example: "12.3a.7" splits into three parts, giving MRVNummer "12.3a", which ends in
            // a lowercase letter and so takes the two-MRV branch.
            string[] Struct = MR.Nummer.Split('.');                    // geteilte Mikrorohrnummer in Array
            string MRVNummer;
            if (Struct.Length == 3)
            {
                MRVNummer = Struct[0] + "." + Struct[1];
            }
            else
            {
                // Any other number of dot-separated parts ends the calculation with no result
                // written.
                return false;
            }
            // Last-MileMRV endet mit Muffe 'a' so dass der letzte Buchstabe der Nummer ein 'a' ist.
            //   außerdem endet die MRV auch nicht in einem KVz
            if (Regex.IsMatch(MRVNummer, @"[a-z]$"))
            {
                // wenn 'a' am Ende, dann existiert eine zweite MRV
                Punktfolge PF2 = MRV_Punktfolge(MRVNummer);
                if (PF2 == null)
                {
                    return false;
                }
                // When Station reports no position, this MRV adds nothing and the total stays as
                // it was.
                if (PF2.Station(MR.ZMuffe, out AnteilVorMuffeBisEndeElement, out AnteilVorMuffePosition))
                {
                    Laenge += AnteilVorMuffeBisEndeElement;
                }

                // prüfe, ob es Muffen in der übergeordneteten MRV gibt
                Komplex ZMuffeUnter;
                // If the lower MRV has a sleeve, the upper MRV is measured at that sleeve instead
                // of at the duct's sleeve.
                if (UnterMRV_Muffe(MRVNummer, out ZMuffeUnter))
                {
                    ZMRV_End = ZMuffeUnter;
                }
                // aktuelle MRV zum Weitersuchen der Übergeordneten benötigt
                MRVNummer = MRVNummer.Substring(0, MRVNummer.Length - 1);
            }

            // Continuing the example: the trailing letter is removed, so "12.3" is read. With a
            // duct length of 40, a lower part of 25 and an upper part of 60, the total is 125,
            // which is multiplied by MR_Anzahl = 1 and stored as 125.
            Punktfolge PF = MRV_Punktfolge(MRVNummer);
            if (PF == null)
            {
                return false;
            }
            if (PF.Station(ZMRV_End, out AnteilVorMuffeBisEndeElement, out AnteilVorMuffePosition))
            {
                Laenge += AnteilVorMuffeBisEndeElement;
            }
            if (!ErgebnisSchreiben(Convert.ToInt32(ENumAbnehmerEin), Laenge * MR.MR_Anzahl))
            {
                return false;
            }
            return true;
        }

        private bool ErgebnisSchreiben(int ENumAbnehmerEin, double EinblasLängeEin)
        {
            // A length of zero or less inserts no row but still counts as computed.
            if (EinblasLängeEin > 0)
            {
                m_CmdErgebnisseSchreiben.Parameters["ENUM_ABNEHMER"].Value = ENumAbnehmerEin;
                m_CmdErgebnisseSchreiben.Parameters["LAENGE"].Value = EinblasLängeEin;
                try
                {
                    m_CmdErgebnisseSchreiben.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }
            m_nAbnehmerBerechnet++;
            return true;
        }


        /// <summary>
        /// Entry point: prepares the commands, validates the selection, computes every selected
        /// consumer, reloads the grid and reports the count and duration.
        /// </summary>
        public bool Ausfuehren()
        {
            if (!Init())
            {
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Abnehmer gewählt!");
                return false;
            }

            // lese ENUM aus Infotabelle
            string Spaltenname = "ENUM";
            // -1 means the ENUM column was not found in the grid.
            int SpIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, Spaltenname, true);
            if (SpIndex == -1)
            {
                MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", Spaltenname));
                return false;
            }

            Stopwatch Stopwatch = new Stopwatch();
            Stopwatch.Start();
            using (WarteMausZeiger Maus = new WarteMausZeiger(m_FormHaupt))
            {
                // The result of AbnehmerBerechnen is ignored, so failures show only through shown
                // messages and a lower count.
                foreach (DataGridViewRow Row in m_FormHaupt.m_DataGrid.SelectedRows)
                {
                    string ENUM = Row.Cells[SpIndex].Value.ToString();
                    AbnehmerBerechnen(ENUM);
                }

                // The reload runs inside the using block, so the wait cursor stays up until the
                // grid is refilled, and the measured time includes it.
                m_FormHaupt.DataGridFuellen("", true); // lade die Tabelle neu
            }

            // Example: 2350 ms gives 2350 / 1000.0 = 2.35, shown with one decimal, and the count
            // is formatted with thousands separators.
            MessageBox.Show(string.Format("Abnehmer: {0:N0}\n\nDauer: {1:0.0} Sekunden", m_nAbnehmerBerechnet, (Stopwatch.ElapsedMilliseconds/1000.0)), "Berechnung Einblaslängen", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
    }
}
