using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Diese Klasse kapselt eine Datenbankenkopplung
    /// </summary>
    public class DBFactory : SYVELIO.DBFactory
    {
        /// <summary>
        /// True for the mobile database; only then are statements written to the change log.
        /// </summary>
        private bool m_fgUdvMobil;

        public DBFactory()
        {
            m_fgUdvMobil = false;
        }

        public DBFactory( bool fgUdvMobil)
        {
            m_fgUdvMobil = fgUdvMobil;
        }

        /// <summary>
        /// Wird verwendet, um SQL-Befehle am DBServer auszuführen
        /// Als angehängter Effekt werden Fehlermeldungen ausgegeben
        /// </summary>
        /// <param name="SQL">die SQL-Abfrage, welche auszuführen ist</param>
        public bool SQLAktion( string SQL )
        {
            // A non-mobile connection uses the base implementation and writes no log.
            if ( !m_fgUdvMobil )
                return base.SQLAktion( SQL );

            // A mobile connection logs by default and ignores no error type.
            return SQLAktion( SQL, FehlerArten.keine_, true );
        }

        /// <summary>
        /// Wird verwendet, um SQL-Befehle am DBServer auszuführen.
        /// Als angehängter Effekt werden Fehlermeldungen ausgegeben
        /// </summary>
        /// <param name="SQL">die SQL-Abfrage, welche auszuführen ist</param>
        /// <param name="fgProtokoll">schaltet die protokollierung an (true) oder aus (false)</param>
        public bool SQLAktion( string SQL, bool fgProtokoll )
        {
            // On a non-mobile connection with logging requested, the own path is used, but logging
            // still needs the mobile flag.
            if ( !m_fgUdvMobil && !fgProtokoll )
            {
                return base.SQLAktion( SQL );
            }

            return SQLAktion( SQL, FehlerArten.keine_, fgProtokoll );
        }

        /// <summary>
        /// Wird verwendet, um SQL-Befehle am DBServer auszuführen
        /// als angehängter Effekt werden Fehlermeldungen ausgegeben
        /// </summary>
        /// <param name="SQL">die SQL-Abfrage, welche auszuführen ist</param>
        /// <param name="fehlerArtZuIgnorieren">Fehler zuignorieren bei diesem statement</param>
        /// <param name="fgProtokoll">schaltet die protokollierung an (true) oder aus (false)</param>
        public bool SQLAktion( string SQL, FehlerArten fehlerArtZuIgnorieren, bool fgProtokoll )
        {
            string Ausgabe;

            try
            {
                using ( DbCommand Cmd = m_Verbindung.CreateCommand() )
                {
                    Cmd.CommandText = SQL;
                    Cmd.Transaction = m_Transaktion;

                    // The affected-row count is kept before logging because the log entry records
                    // it.
                    m_DSBetroffen = Cmd.ExecuteNonQuery();

                    // Both operands are bool, so & yields the same result as &&.
                    if ( m_fgUdvMobil & fgProtokoll )
                    {
                        ProtokollSchreiben( Cmd, SQL );
                    }
                }
            }
            catch (Exception ex)
            {
                // On the mobile database a duplicate-key error counts as success, with no rollback
                // and no message.
                if ( m_fgUdvMobil && Regex.IsMatch( ex.Message, "ORA-00001", RegexOptions.IgnoreCase) )
                { // ORA-00001 -- doppelter Indexeintrag -- hier nicht anzeigen
                    return true;
                }

                // DS-Syncro 15-08-14: Hier knallen die DS-Updates aus dem DS-Sync
                // aufgrund von doppelten Keys (z.B. Update auf BerEinOptAngaben
                // aus der Datenbank obwohl dieser DS auf dem Clienten schon vorhanden ist)
                if ( IstFehlerZuIgnorieren( ex.Message, fehlerArtZuIgnorieren) )
                {
                    // An ignored error type also returns true and leaves the transaction as it is.
                    return true;
                }

                // Transaktion zurücksetzen
                TransaktionZuruecksetzen();

                // The message is shown in a dialog or left in AusStatus, depending on m_fgFlrMdg.
                Ausgabe = string.Format( "Fehler bei SQL-Aktion: {0}\n\n{1}", ex.Message, SQL );
                if ( m_fgFlrMdg ) MeldungsFenster.Zeigen( Ausgabe );
                else AusStatus = Ausgabe;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Variant that logs every mobile statement, ignores no error type and returns the
        /// exception to the caller.
        /// </summary>
        public bool SQLAktion( string SQL, ref Exception ex )
        {
            string Ausgabe;

            try
            {
                using ( DbCommand Cmd = m_Verbindung.CreateCommand() )
                {
                    Cmd.CommandText = SQL;
                    Cmd.Transaction = m_Transaktion;

                    m_DSBetroffen = Cmd.ExecuteNonQuery();

                    if ( m_fgUdvMobil )
                    {
                        ProtokollSchreiben( Cmd, SQL );
                    }
                }
            }
            catch ( Exception e )
            {
                // Transaktion zurücksetzen
                TransaktionZuruecksetzen();

                Ausgabe = string.Format( "Fehler bei SQL-Aktion: {0}\n\n{1}",e.Message, SQL );
                if ( m_fgFlrMdg ) MeldungsFenster.Zeigen( Ausgabe );
                else AusStatus = Ausgabe;
                // The exception is passed out only on failure; on success ex keeps its incoming
                // value.
                ex = e;
                return false;
            }

            return true;
        }


        /// <summary>
        /// SQL-Befehle mit Protokoll in MSP-DB schreiben
        /// </summary>
        /// <param name="CmdEin"></param>
        /// <param name="SQLEin"></param>
        /// <returns>OK</returns>
        private bool ProtokollSchreiben( DbCommand CmdEin, string SQLEin )
        {
            string SQL;
            string Tabellenname = "";

            // nur in der mobilen Datenbank protokollieren
            if ( !Regex.IsMatch( VerbindungsString, @"cvUdv_Mobil.db3", RegexOptions.IgnoreCase ) ) return true;

            // bestimmte Löschungen, Schreibungen nicht protkollieren
            if ( Regex.IsMatch( SQLEin, @"^\s*(INSERT\s+INTO|UPDATE|DELETE\s+FROM)\s*(T_Vwg_Info|T_Vwg_Protokoll)", RegexOptions.IgnoreCase ) ) return true;
            // Only INSERT, UPDATE and DELETE are logged; log and info tables are excluded above so
            // logging does not log itself.
            if ( !Regex.IsMatch( SQLEin, @"^\s*(INSERT\s+INTO|UPDATE|DELETE\s+FROM)", RegexOptions.IgnoreCase ) ) return true;


            // Tabellenname is always empty here. Quotes in the statement are doubled so it fits
            // inside the string literal.
            SQL = string.Format( "INSERT INTO T_Vwg_Protokoll \n" +
                                 "( id_guid, zeit, tabelle, sql, datensaetze_betroffen ) \n" +
                                 "SELECT '{0}', datetime( 'now' ), '{1}', '{2}', {3}",
                Guid.NewGuid().ToString(),
                Tabellenname,
                SQLEin.Replace( "'", "''" ),
                m_DSBetroffen );

            try
            {
                // The executed command is reused, so the log insert runs in the same transaction
                // as the logged statement.
                CmdEin.CommandText = SQL;
                CmdEin.Transaction = m_Transaktion;
                CmdEin.ExecuteNonQuery();
            }
            catch ( Exception ex )
            {
                // A log failure shows the exception and returns false, but the logged statement
                // has already run.
                MeldungsFenster.Zeigen( ex );
                return false;
            }

            return true;
        }
    }
}
