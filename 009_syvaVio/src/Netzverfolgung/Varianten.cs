/*
 * Reads sector data from a SQLite UDV database, keeps each user's switch-state variants in a
 * separate SQLite file in the same directory, and marks switchable fittings in SDF files through
 * FDO. SchaltbareEinbauteileZeichnen works out the sector code with SpartenInfoAusgeben and
 * collects the matching symbol numbers. It copies those Symbol features into a result SDF with
 * SDFSchreiben, then sets their Thema through SDFPropertyAktualisieren in four groups, the last
 * two read from the variants table attached as "var". ZustandEinbauteilAendern moves one symbol's
 * Thema between the four theme strings and adds or removes its row in T_Varianten. The shared
 * SQLite connections m_DbSIR3S and m_DBVarianten are released by Dispose, errors are reported
 * through AusStatus, and SqlText doubles single quotes in every text value placed in SQL.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using MelleLor;

using SYVELIO.FdoDienste;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;
using OSGeo.FDO;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Commands.Feature;
using System.Text.RegularExpressions;
using SYVELIO;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections;

using OSGeo.FDO.Expression;
using System.Text;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Connections.Capabilities;
using StringVerschluesselung;
namespace syvaVio.Netzverfolgung
{
    public class Varianten : IDisposable
    {
        /// <summary>
        /// Each FdoDienste created here receives this provider; it supplies the provider name for
        /// every FDO connection and the schema name for the bulk copy.
        /// </summary>
        FdoDienste.FdoProvider   m_FdoProvider;
        /// <summary>
        /// Connection to the UDV database used by SchaltbareEinbauteileZeichnen, which opens it
        /// only while its state is Closed and so reuses an open connection.
        /// </summary>
        private DBSQLite m_DbSIR3S = new DBSQLite();
        /// <summary>
        /// Writable connection to the variants file; VarianteLoeschen disposes and replaces it on
        /// every call, and Schliessen disposes it.
        /// </summary>
        private DBSQLite m_DBVarianten = new DBSQLite();

        /// <summary>
        /// The status starts as "ok"; a method overwrites it with error text whenever it returns
        /// false or null.
        /// </summary>
        public Varianten( FdoDienste.FdoProvider FdoProviderEin = default(FdoDienste.FdoProvider) )
        {
            m_FdoProvider = FdoProviderEin;

            AusStatus = "ok";
        }

        #region Properties

        /// <summary>
        /// Bounding window of the Symbol geometries last copied by SDFSchreiben, built from the
        /// minimum and maximum corner of each feature's envelope.
        /// </summary>
        public PunktMinMax      AusFenster { get; set; }
        /// <summary>
        /// Holds the last error text, often the exception message followed by its stack trace, or
        /// the status passed on from a DBSQLite connection.
        /// </summary>
        public string           AusStatus { get; set; }

        /// <summary>
        /// Themes actually written by the last SchaltbareEinbauteileZeichnen call; a theme appears
        /// only if at least one element received it, and a later pass can list the same theme
        /// again.
        /// </summary>
        public List<string>     AusThemen { get; set; }
        #endregion

        #region Subklassen
        /// <summary>
        /// One detected sector: Sparte is the code placed into the network-logic table names,
        /// Gewerk the trade name that callers match against, and SDFName is "&lt;customer
        /// prefix&gt;_&lt;Sparte&gt;.SDF".
        /// </summary>
        public class SpartenInfo
        {
            public string Sparte;
            public string Gewerk;
            public string SDFName;

            public SpartenInfo() { }
        }
        /// <summary>
        /// One stored variant of a user; SDFName stays null when no detected sector has the same
        /// Gewerk.
        /// </summary>
        public class VariantenInfo
        {
            public string Name;
            public string Gewerk;
            public string SDFName;

            public VariantenInfo() { }
        }
        #endregion

        #region public Methods



        /// <summary>
        /// Ermittelt die Spartenkürzel sowie SDF-Namen für vorhandene Netzlogikelemente
        /// </summary>
        /// <param name="EinSQLiteUDVPfad">UDV-Pfad</param>
        /// <returns>Liste mit Spartenkürzeln und SDF-Namen</returns>
        public List<SpartenInfo> SpartenInfoAusgeben(string EinSQLiteUDVPfad)
        {
            string sqlString = "";
            List<SpartenInfo> liste = new List<SpartenInfo>();

            using (DBSQLite ddDBSQLite = new DBSQLite())
            {
                // FailIfMissing makes Verbinden fail on a missing file instead of creating an
                // empty database, and Read Only keeps the UDV file unchanged.
                string cs = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLiteUDVPfad);

                ddDBSQLite.FehlerMeldungAusgeben = false;

                if (!ddDBSQLite.Verbinden(cs))
                {
                    AusStatus = ddDBSQLite.AusStatus;
                    return null;
                }
                // Counting and ordering by count descending puts the most frequent SDF name first,
                // so the customer prefix below comes from the majority of the data tables.
                sqlString = "SELECT dalsarex_sdfname, count(*)\r\n" +
                            "FROM [_UDV:T_Sachdaten_Tabellen]\r\n" +
                            "WHERE dalsarex_sdfname is not null\r\n" +
                            "GROUP BY 1\r\n" +
                            "ORDER BY 2 desc";
                if (!ddDBSQLite.SQLAbfrage(sqlString))
                {
                    AusStatus = ddDBSQLite.AusStatus;
                    return null;
                }

                // ermittle Kundenkürzel
                string kundenKuerzel;
                // Only the first row is read. The prefix is the text before the first underscore,
                // so "ABC_STROM.SDF" gives "ABC", and a name without an underscore is used whole.
                if (ddDBSQLite.Reader.Read())
                {
                    kundenKuerzel = Regex.Split(ddDBSQLite.Reader["DALSAREX_SDFNAME"].ToString(), "_")[0];
                    ddDBSQLite.Reader.Close();
                }
                else
                {
                    // Without any named data table there is no prefix to build SDF names from, so
                    // the method returns null rather than an empty list.
                    AusStatus = "kann Kundenkürzel nicht ermitteln";
                    return null;
                }

                // Entries follow the order of the table names. Each matching table adds its own
                // entries, so two tables of one sector add repeated entries.
                foreach (string kn in ddDBSQLite.Tabellen)
                {
                    if (Regex.IsMatch(kn, @"^Netzlogik >") && Regex.IsMatch(kn, @"Elemente$"))
                    {
                        // A GW table stands for both gas and water, so it adds two entries with
                        // the same Sparte "GW" and the same SDF name, differing only in Gewerk.
                        if (Regex.IsMatch(kn, @"_GW_", RegexOptions.IgnoreCase))
                        {
                            SpartenInfo gas = new SpartenInfo();
                            gas.Sparte = "GW";
                            gas.Gewerk = "Gas";
                            gas.SDFName = kundenKuerzel + "_" + gas.Sparte + ".SDF";
                            liste.Add(gas);

                            SpartenInfo wasser = new SpartenInfo();
                            wasser.Sparte = "GW";
                            wasser.Gewerk = "Wasser";
                            wasser.SDFName = kundenKuerzel + "_" + wasser.Sparte + ".SDF";
                            liste.Add(wasser);
                        }
                        else if (Regex.IsMatch(kn, @"_STROM_PLANUNG_", RegexOptions.IgnoreCase))
                        {
                            // nicht behandeln
                        }
                        else if (Regex.IsMatch(kn, @"_STROM_", RegexOptions.IgnoreCase))
                        {
                            SpartenInfo strom = new SpartenInfo();
                            strom.Sparte = "STROM";
                            strom.Gewerk = "Strom";
                            strom.SDFName = kundenKuerzel + "_" + strom.Sparte + ".SDF";
                            liste.Add(strom);
                        }
                        else if (Regex.IsMatch(kn, @"_FW_", RegexOptions.IgnoreCase))
                        {
                            SpartenInfo strom = new SpartenInfo();
                            strom.Sparte = "FW";
                            strom.Gewerk = "Fernwärme";
                            strom.SDFName = kundenKuerzel + "_" + strom.Sparte + ".SDF";
                            liste.Add(strom);
                        }
                        else
                        {
                            // Fallback that derives the sector from the table name. For example,
                            // "Netzlogik > T_Abwasser_Elemente" gives Gewerk "Abwasser", Sparte
                            // "ABWASSER" and SDF name "ABC_ABWASSER.SDF".
                            SpartenInfo sparte = new SpartenInfo();
                            sparte.Gewerk = kn.Replace("Netzlogik > T_", "").Replace("_Elemente", "");
                            sparte.Sparte = sparte.Gewerk.ToUpper(); 
                            sparte.SDFName = kundenKuerzel + "_" + sparte.Sparte + ".SDF";
                            liste.Add(sparte);
                        }
                    }
                }
            }
            // The result is null only on the failures above; it is empty when no table name
            // matches the network-logic pattern.
            return liste;
        }

        /// <summary>
        /// Ermittelt die Varianten eines Anwenders
        /// </summary>
        /// <param name="EinSQLiteUDVPfad">UDV-Pfad</param>
        /// <param name="EinAnwender">Name des Anwenders</param>
        /// <returns>Liste aller Varianten eines Anwenders für die vorhandenen Gewerke.</returns>
        public List<VariantenInfo> VariantenInfoAusgeben(string EinSQLiteUDVPfad, string EinAnwender)
        {
            string sqlString = "";
            List<VariantenInfo> liste = new List<VariantenInfo>();

            // The variants file is expected beside the UDV file. If it is missing, no variant was
            // ever stored, and the method returns an empty list rather than null.
            string pfadDBVarianten= Path.Combine(Path.GetDirectoryName(EinSQLiteUDVPfad), "syneVoNetzVerfolgungVarianten.db3");
            if (!File.Exists(pfadDBVarianten))
            {
                return liste;
            }
            // The sector list is needed only to attach SDF names, but its failure still makes the
            // whole call return null.
            List<SpartenInfo> gewerke = SpartenInfoAusgeben(EinSQLiteUDVPfad);
            if (gewerke == null)
            {
                return null;
            }

            DBSQLite ddDBSQLite = new DBSQLite();

            string cs = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", pfadDBVarianten);

            ddDBSQLite.FehlerMeldungAusgeben = false;

            if (!ddDBSQLite.Verbinden(cs))
            {
                AusStatus = ddDBSQLite.AusStatus;
                return null;
            }
            // T_Varianten holds one row per changed element, so DISTINCT reduces the result to one
            // entry per Gewerk and variant name, sorted by Gewerk and then by Name.
            sqlString = string.Format( "SELECT \n"+
                                       " distinct Gewerk, Name \n"+
                                       "FROM  \n"+
                                       " T_Varianten \n"+
                                       "WHERE  \n"+
                                       " Anwender = '{0}' \n"+
                                       "ORDER BY \n"+
                                       " 1, 2", SqlText(EinAnwender));
            if ( !ddDBSQLite.SQLAbfrage( sqlString ))
            {
                AusStatus = ddDBSQLite.AusStatus;
                return null;
            }

            while (ddDBSQLite.Reader.Read())
            {
                VariantenInfo f = new VariantenInfo();

                f.Name = ddDBSQLite.Reader["Name"].ToString();
                f.Gewerk = ddDBSQLite.Reader["Gewerk"].ToString();

                // The comparison ignores case and the first equal Gewerk wins; "Gas" and "Wasser"
                // both receive the GW SDF name.
                foreach (var v in gewerke)
                {
                    if (v.Gewerk.ToUpper() == f.Gewerk.ToUpper())
                    {
                        f.SDFName = v.SDFName;
                        break;
                    }
                }

                liste.Add(f);
            }
            ddDBSQLite.Reader.Close();

            ddDBSQLite.Schliessen();

            return liste;
        }

        /// <summary>
        /// Löscht eine Varianten eines Anwenders
        /// </summary>
        /// <param name="EinSQLiteUDVPfad">UDV-Pfad</param>
        /// <param name="EinAnwender">Name des Anwenders</param>
        /// <param name="EinGewerk">Gewerk</param>
        /// <param name="EinVariantenName">Name der Variante</param>
        /// <returns>true wenn löschen erfolgreich</returns>
        public bool VarianteLoeschen(string EinSQLiteUDVPfad, string EinAnwender, string EinGewerk, string EinVariantenName)
        {
            string sqlString = "";

            string pfadDBVarianten = Path.Combine(Path.GetDirectoryName(EinSQLiteUDVPfad), "syneVoNetzVerfolgungVarianten.db3");
            if (!File.Exists(pfadDBVarianten))
            {
                // A missing variants file means there is nothing to delete, and the call counts
                // this as success.
                return true;
            }
            // The shared connection is replaced so that each delete runs on a fresh connection.
            // This one is writable, without Read Only, and uses the WAL journal mode.
            m_DBVarianten.Dispose();
            m_DBVarianten = new DBSQLite();

            string cs = String.Format("Data Source={0};Journal Mode=WAL", pfadDBVarianten );

            m_DBVarianten.FehlerMeldungAusgeben = false;

            if (!m_DBVarianten.Verbinden(cs))
            {
                AusStatus = m_DBVarianten.AusStatus;
                return false;
            }
            // The delete removes the element rows of the variant for this user and trade. The
            // method returns true even when no row matched.
            sqlString = string.Format("DELETE FROM  \n" +
                                      " T_Varianten \n" +
                                      "WHERE  \n" +
                                      " Anwender = '{0}' \n" +
                                      " AND Gewerk = '{1}' \n" +
                                      " AND Name = '{2}'", SqlText(EinAnwender), SqlText(EinGewerk), SqlText(EinVariantenName));
            if (!m_DBVarianten.SQLAbfrage(sqlString))
            {
                AusStatus = m_DBVarianten.AusStatus;
                var fi = new FileInfo(pfadDBVarianten);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Schaltbare Einbauteile für den Anwender zeichnen
        /// </summary>
        /// <param name="EinSQLiteUDVPfad">UDV-Pfad</param>
        /// <param name="EinSDFLesenPfad">Pfad der SDF, aus der gelesen wird</param>
        /// <param name="EinSDFErgebnis">Name der SDF in der die Themen geschrieben werden</param>
        /// <param name="EinGewerk">Name des Gewerks (strom, wasser, gas, fernwaerme)</param>
        /// <param name="EinVariantenName">Name der variante, aus der Zustandsänderung von Einbauteilen stammmen</param>
        /// <param name="EinVariantenAnwender">Name des Anwenders, aus dessen Variante die Zustandsänderung von Einbauteilen stammmen</param>
        /// <returns>true wenn erfolgreich</returns>
        public bool SchaltbareEinbauteileZeichnen(string EinSQLiteUDVPfad, 
                                                  string EinSDFLesenPfad,
                                                  string EinSDFErgebnis, 
                                                  string EinGewerk, 
                                                  string EinVariantenName,
                                                  string EinVariantenAnwender)
        {
            // AusThemen is reset first, so after a failed call it lists only the themes written
            // before the failure.
            AusThemen = new List<string>();
            string sqlString;

/*
 * 1) Anfangszustand der Einbauteile bestimmen
 * 
 *    a) Anschlussleitung-Spannungstrichter bestimmen
 *    b) Einbauteile des Netzes bestimmen, die im aktuellen Zustand zu Anschlussleitung/Spannungstrichter aufweisen
 * 
 * 2) im aktuellen Zustand verschaltete Einbauteile anzeigen
 * 
 * 3) In Einbauteillisten innerhalb der Variante suchen, deren "Fließen-Eigenschaft" sich gewechselt hat
 *    Im Aktuellen Zustand diese EInbauteile als "zu" kennzeichnen
*/
            string sparte = ""; 
            
            // The sector code stays "" when no Gewerk matches; the table names built below then
            // become "[Netzlogik > T__Elemente]".
            List<SpartenInfo> gewerk = SpartenInfoAusgeben(EinSQLiteUDVPfad);
            if (gewerk == null)
            {
                return false;
            }
            foreach (var v in gewerk)
            {
                // The sector's Gewerk is used as a regex pattern against the caller's name,
                // case-insensitive, and the first match wins; "ä" also matches "ae", so
                // "fernwaerme" finds Fernwärme. Gas and Wasser both resolve to Sparte GW, so they
                // share the GW tables.
                if (Regex.IsMatch(EinGewerk, v.Gewerk.Replace("ä", "(ä|ae)"), RegexOptions.IgnoreCase))
                {
                    sparte = v.Sparte;
                    break;
                }
            }

            // Verbinden is skipped when the connection is already open, which keeps a connection
            // from an earlier call in use.
            if (m_DbSIR3S.Verbindung.State == System.Data.ConnectionState.Closed)
            {
                string cs = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLiteUDVPfad);

                m_DbSIR3S.FehlerMeldungAusgeben = false;

                if (!m_DbSIR3S.Verbinden(cs))
                {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
            }

           
            string anschlussLeitung = "";
            // Reads the "Anschlussleitungen" parameter for the trade, a pattern for the
            // Leitungstyp of connection lines. The value stays "" when no row exists.
            sqlString = string.Format( "SELECT \n" +
                                       " Wert \n" +
                                       "FROM \n" +
                                       " [Netzlogik > T_Parameter] \n" +
                                       "WHERE \n" +
                                       " upper(Gewerk) = '{0}' \n" +
                                       " AND Name = '{1}'", SqlText(EinGewerk.ToUpper()), "Anschlussleitungen");
            if ( !m_DbSIR3S.SQLAbfrage( sqlString ))
            {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            
            if (m_DbSIR3S.Reader.Read())
            {
                anschlussLeitung = m_DbSIR3S.Reader["Wert"].ToString();
                m_DbSIR3S.Reader.Close();
            }

            StringBuilder feld = new StringBuilder();
            // The query is written for the Strom tables, and the Replace below swaps in the sector
            // code. For example, Sparte "GW" reads "[Netzlogik > T_GW_Elemente]". Only symbol
            // elements (Typ 'SY') whose block is 'auf' or 'zu' for this trade are selected.
            sqlString = string.Format( "SELECT \n" +
                                       "e.enum, sp.Zustand, sp.Leitungstyp \n" +
                                       "FROM \n" +
                                       " [Netzlogik > T_Strom_Elemente] e, \n" +
                                       " [Netzlogik > T_Strom_SymbolPara] sp \n" +
                                       "WHERE \n" +
                                       " e.Typ = 'SY' \n" +
                                       " AND e.T1 = sp.BlockName \n" +
                                       " AND Zustand in ( 'auf', 'zu' ) \n" +
                                       " AND Gewerk = '{0}'", SqlText(EinGewerk.ToUpper()));
            sqlString = sqlString.Replace("_Strom_", "_" + sparte + "_");
            if ( !m_DbSIR3S.SQLAbfrage( sqlString ))
            {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }

            while (m_DbSIR3S.Reader.Read())
            {
                int eNum = Convert.ToInt32(m_DbSIR3S.Reader["ENum"]);
                // A symbol is kept when its Leitungstyp does not match the connection-line
                // pattern, or always for Strom. An empty pattern matches every Leitungstyp, so
                // without the parameter no non-Strom symbol is kept.
                if (!Regex.IsMatch(m_DbSIR3S.Reader["Leitungstyp"].ToString(), anschlussLeitung, RegexOptions.IgnoreCase) || 
                    Regex.IsMatch( EinGewerk, "Strom", RegexOptions.IgnoreCase ))
                {
                    if (feld.Length != 0)
                    {
                        feld.Append(",");
                    }

                    // Builds a list of quoted numbers; for example, elements 12 and 40 give
                    // "'12','40'", which is later placed inside "ENum in (...)".
                    feld.Append("'" + eNum.ToString() + "'");
                }
            }
            m_DbSIR3S.Reader.Close();


            // The result SDF is rebuilt from the source SDF, so it holds only the symbols
            // collected above before any themes are set.
            if (!SDFSchreiben(EinSDFLesenPfad, EinSDFErgebnis, feld.ToString()))
            {
                return false;
            }
            
            // Two passes for the current states. The valve state that means flowing is "auf", but
            // for Strom it is "zu", a closed switch. For example, a gas valve in state "auf" gets
            // "Schaltzustand unverändert > fließt".
            for (int lpTyp=0;lpTyp < 2; lpTyp++)
            {
                string thema;
                string zustandIst;

                if ( lpTyp == 0 )
                {
                    thema = "Schaltzustand unverändert > fließt";
                    zustandIst = "auf";
                    if (Regex.IsMatch(EinGewerk, "Strom", RegexOptions.IgnoreCase))
                    {
                        zustandIst = "zu";
                    }
                }
                else
                {
                    thema = "Schaltzustand unverändert > fließt nicht";
                    zustandIst = "zu";
                    if (Regex.IsMatch(EinGewerk, "Strom", RegexOptions.IgnoreCase))
                    {
                        zustandIst = "auf";
                    }
                }

                feld = new StringBuilder();

                // This query filters neither by trade nor by line type, but the update below
                // changes only features that exist in the result SDF.
                sqlString = string.Format( "SELECT \n"+
                                           " e.enum \n"+
                                           "FROM \n"+
                                           " [Netzlogik > T_Strom_Elemente] e, \n"+
                                           " [Netzlogik > T_Strom_SymbolPara] sp \n"+
                                           "WHERE \n"+
                                           " e.Typ = 'SY' \n"+
                                           " AND e.T1 = sp.BlockName \n"+
                                           " AND Zustand = '{0}'", zustandIst);
                sqlString = sqlString.Replace("_Strom_", "_" + sparte + "_");
                if (!m_DbSIR3S.SQLAbfrage(sqlString))
                {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }

                while (m_DbSIR3S.Reader.Read())
                {
                    int eNum = Convert.ToInt32(m_DbSIR3S.Reader["ENum"]);
                    if (feld.Length != 0)
                    {
                        feld.Append(",");
                    }
                    feld.Append("'" + eNum.ToString() + "'");
                    
                }
                m_DbSIR3S.Reader.Close();

                // An empty list skips the update, so the theme is not added to AusThemen.
                if (feld.Length > 0)
                {
                    SDFPropertyAktualisieren(EinSDFErgebnis, "Thema", "ENum in (" + feld.ToString() + ")", thema);
                    AusThemen.Add(thema);
                }
            }



            // Zustandsänderungen über Varianten bestimmen

            string pfadHlp = Path.Combine(Path.GetDirectoryName(EinSQLiteUDVPfad), "syneVoNetzVerfolgungVarianten.db3");
            // Variant changes are applied only when the variants file exists; otherwise the
            // unchanged themes remain final.
            if (File.Exists(pfadHlp))
            {
                // Detaching first clears an attachment left by an earlier call, which would make
                // the attach fail. Its result is ignored because usually nothing is attached.
                m_DbSIR3S.SQLAktion("detach database var");
                sqlString = string.Format("attach database \"{0}\" as var", pfadHlp);
                if (!m_DbSIR3S.SQLAktion(sqlString))
                {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
                int fliesst = 0; ;
                // Pass 0 picks elements that a variant marks as flowing (fliesst 1) while their
                // current block state is not the flowing one; pass 1 does the reverse. For
                // example, gas, fliesst 1 and Zustand "zu" gives "Schaltzustand verändert >
                // fließt".
                for (int lpTyp = 0; lpTyp < 2; lpTyp++)
                {
                    string thema;
                    string zustandIst;

                    if (lpTyp == 0)
                    {
                        thema = "Schaltzustand verändert > fließt";
                        fliesst = 1;
                        zustandIst = "auf";
                        if (Regex.IsMatch(EinGewerk, "Strom", RegexOptions.IgnoreCase))
                        {
                            zustandIst = "zu";
                        }
                    }
                    else
                    {
                        thema = "Schaltzustand verändert > fließt nicht";
                        fliesst = 0;
                        zustandIst = "zu";
                        if (Regex.IsMatch(EinGewerk, "Strom", RegexOptions.IgnoreCase))
                        {
                            zustandIst = "auf";
                        }
                    }

                    feld = new StringBuilder();

                    // The variant is selected by user, trade and name, and its elements are joined
                    // to their current block state, so only elements whose variant state differs
                    // from the current state are returned.
                    sqlString = string.Format("SELECT \n" +
                                               " v.ENum, v.fliesst, sp.Zustand \n" +
                                               "FROM  \n" +
                                               " var.T_Varianten v, \n" +
                                               " [Netzlogik > T_Strom_Elemente] e, \n" +
                                               " [Netzlogik > T_Strom_SymbolPara] sp \n" +
                                               "WHERE \n" +
                                               " v.Anwender = '{0}' \n" +
                                               " AND v.Gewerk = '{1}' \n" +
                                               " AND v.Name = '{2}' \n" +
                                               " AND v.ENum = e.enum \n" +
                                               " AND e.T1 = sp.BlockName \n" +
                                               " AND v.fliesst = {3} \n" +
                                               " AND sp.Zustand <> '{4}'", 
                                              SqlText(EinVariantenAnwender), 
                                              SqlText(EinGewerk),
                                              SqlText(EinVariantenName),
                                              fliesst,
                                              zustandIst);
                    sqlString = sqlString.Replace("_Strom_", "_" + sparte + "_");
                    if ( !m_DbSIR3S.SQLAbfrage( sqlString ))
                    {
                        AusStatus = m_DbSIR3S.AusStatus;
                        return false;
                    }

                    while (m_DbSIR3S.Reader.Read())
                    {
                        int eNum = Convert.ToInt32(m_DbSIR3S.Reader["ENum"]);
                        if (feld.Length != 0)
                        {
                            feld.Append(",");
                        }
                        feld.Append("'" + eNum.ToString() + "'");
                    }
                    m_DbSIR3S.Reader.Close();

                    
                    if (feld.Length > 0)
                    {
                        // These updates run after the unchanged themes, so they overwrite them,
                        // and changed elements end with the "verändert" theme and a tooltip.
                        SDFPropertyAktualisieren(EinSDFErgebnis, "Thema", "ENum in (" + feld.ToString() + ")", thema);
                        AusThemen.Add(thema);
                        SDFPropertyAktualisieren(EinSDFErgebnis, "TooltipDyn", "ENum in (" + feld.ToString() + ")", "Schaltzustand in Variante geändert");
                    }
                }
                // Detaching releases the variants file before the UDV connection is closed and
                // disposed below.
                m_DbSIR3S.SQLAktion("detach database var");
            }
            m_DbSIR3S.Schliessen();
            m_DbSIR3S.Dispose();

            return true;
        }

        /// <summary>
        /// Zustand Einbauteil ändern
        /// </summary>
        /// <param name="EinSQLiteUDVPfad">UDV-Pfad</param>
        /// <param name="EinSDFVariantenPfad">Pfad der SDF, die als Variante verwendet wird</param>
        /// <param name="EinENumFeld">ENum.Feld der Einbauteile, deren Schaltzustand geändert werden soll.</param>
        /// <param name="EinGewerk">Name des Gewerks (strom, wasser, gas, fernwaerme</param>
        /// <param name="EinVariantenName">Name der Variante</param>
        /// <param name="EinVariantenAnwender">Name des Anwenders, der die Variante erstellt hat.</param>
        /// <returns>true wenn erfolgreich</returns>
        public bool ZustandEinbauteilAendern( string EinSQLiteUDVPfad,
                                              string EinSDFVariantenPfad,
                                              List<string> EinENumFeld,
                                              string EinGewerk,
                                              string EinVariantenName, 
                                              string EinVariantenAnwender)
        {
            // A null list fails, and an empty list succeeds without any change. The loop stops at
            // the first failing element, and elements already changed stay changed.
            if ( EinENumFeld == null ) { return false; }
            foreach ( string v in EinENumFeld )
            {
                if (!ZustandEinbauteilAendern( EinSQLiteUDVPfad,
                                               EinSDFVariantenPfad,
                                               v,
                                               EinGewerk,
                                               EinVariantenName,
                                               EinVariantenAnwender))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Toggles one symbol: it reads its current Thema from the variant SDF, writes the opposite
        /// theme back, and records in T_Varianten only the elements whose state differs from the
        /// current state.
        /// </summary>
        private bool ZustandEinbauteilAendern(  string      EinSQLiteUDVPfad, 
                                                string      EinSDFVariantenPfad, 
                                                string      EinENum, 
                                                string      EinGewerk, 
                                                string      EinVariantenName, 
                                                string      EinVariantenAnwender)
        {
            // A value of -1 means no row is inserted, which is the case when an element returns to
            // its unchanged state.
            int    fliesst = -1;
            string sqlString;
            
            string nodedString = "";
            string thema = "";
            string tooltipDyn = "";

            IConnection connection = null;
            try
            {
                IConnectionManager connManager = FeatureAccessManager.GetConnectionManager();

                FdoDienste fd = new FdoDienste(m_FdoProvider);
                connection = connManager.CreateConnection(fd.GibProviderName());
                // The symbol is only read here, so the connection is opened read-only.
                // SDFPropertyAktualisieren opens the file again, writable, for the update.
                string connString_AUS = string.Format("File={0};ReadOnly=TRUE", EinSDFVariantenPfad);
                connection.ConnectionString = connString_AUS;
                connection.Open();

                ISelect selectCmd = (ISelect)connection.CreateCommand(CommandType.CommandType_Select);
                selectCmd.SetFeatureClassName("CyraRia:Symbol");
                // ENum is compared as quoted text, the same form that the update filter below
                // uses.
                selectCmd.SetFilter(string.Format( "ENum = '{0}'", SqlText(EinENum)));

                IFeatureReader reader = selectCmd.Execute();
                // When no feature matches, nodedString stays "" and the transition below fails
                // with an error naming the empty theme.
                if (reader != null)
                {
                    if (reader.ReadNext())
                    {
                        nodedString = reader.GetString("Thema");
                    }
                    reader.Close();
                    reader.Dispose();
                }

                connection.Close();
            }
            catch (Exception e)
            {
                AusStatus = e.Message + "\n" + e.StackTrace;

                if (connection != null)
                {
                    connection.Close();
                }

                return false;
            }
            
            // Transitions: unchanged and flowing becomes changed and not flowing with fliesst 0;
            // unchanged and not flowing becomes changed and flowing with fliesst 1. A changed
            // state returns to the opposite unchanged theme with an empty tooltip and no new row.
            if (nodedString == "Schaltzustand unverändert > fließt")
            {
                thema = "Schaltzustand verändert > fließt nicht";
                tooltipDyn = "Schaltzustand in Variante geändert";
                fliesst = 0;
            }
            else if (nodedString == "Schaltzustand unverändert > fließt nicht")
            {
                thema = "Schaltzustand verändert > fließt";
                tooltipDyn = "Schaltzustand in Variante geändert";
                fliesst = 1;
            }
            else if (nodedString == "Schaltzustand verändert > fließt")
            {
                thema = "Schaltzustand unverändert > fließt nicht";
                tooltipDyn = "";
            }
            else if (nodedString == "Schaltzustand verändert > fließt nicht") 
            {
                thema = "Schaltzustand unverändert > fließt";
                tooltipDyn = "";
            }
            else
            {
                AusStatus = string.Format("kann Schaltzustand nicht aus Thema: '{0}' ermitteln", nodedString);
                return false;
            }            
            string filter = string.Format("ENum = '{0}'", SqlText(EinENum));

            // The update counts are not checked; an FDO failure shows up only in AusStatus while
            // the method goes on to update the table.
            SDFPropertyAktualisieren(EinSDFVariantenPfad, "Thema", filter, thema);
            SDFPropertyAktualisieren(EinSDFVariantenPfad, "TooltipDyn", filter, tooltipDyn);
/*
 * Hilfstabelle anlegen
 */
            bool pfadHlpNeuAngelegt = false;            
            string pfadHlp = Path.Combine(Path.GetDirectoryName(EinSQLiteUDVPfad), "syneVoNetzVerfolgungVarianten.db3");
            // Without FailIfMissing the connection below creates the file, so the table and its
            // index must then be created in the same transaction.
            if (!File.Exists(pfadHlp))
            {
                pfadHlpNeuAngelegt = true;
            }
            bool loeschen = false;
            // Up to ten attempts; an attempt is repeated only when the DELETE fails. Before the
            // retry the file's read-only flag is cleared if set, and the connection is closed.
            for (int lp = 0; lp < 10; lp++)
            {
                DBSQLite dd = new DBSQLite();

                string cs = String.Format("Data Source={0};Journal Mode=WAL", pfadHlp);

                dd.FehlerMeldungAusgeben = false;
                if (!dd.Verbinden(cs))
                {
                    AusStatus = dd.AusStatus;
                    return false;
                }

                // The transaction lets the delete and the insert take effect together when
                // TransaktionBeenden runs.
                dd.TransaktionBeginnen();

                if (pfadHlpNeuAngelegt)
                {
                    sqlString = @"CREATE TABLE t_varianten
                        (
                          Name Text,
                          Anwender Text,
                          Gewerk Text,
                          ENum integer,
                          fliesst integer
                        )";
                    if ( !dd.SQLAktion( sqlString ))
                    {
                        AusStatus = dd.AusStatus;
                        return false;
                    }

                    // The unique index on Name, Anwender, Gewerk and ENum allows one row per
                    // element and variant, which is why any old row is deleted before the insert.
                    sqlString = "CREATE UNIQUE INDEX i_varianten_pk on t_varianten( Name, Anwender, Gewerk, ENum )";

                    if ( !dd.SQLAktion( sqlString ))
                    {
                        AusStatus = dd.AusStatus;
                        return false;
                    }
                }
/*
 * Wenn bereits ein Eintrag vorhanden ist, diesen löschen
 */
                sqlString = string.Format( "DELETE FROM T_Varianten \n"+
                                           "WHERE \n"+
                                           " Anwender = '{0}' \n"+
                                           " AND Gewerk = '{1}' \n" +
                                           " AND Name = '{2}' \n" +
                                           " AND ENum = '{3}'", SqlText(EinVariantenAnwender), SqlText(EinGewerk), SqlText(EinVariantenName), SqlText(EinENum));
                if (!dd.SQLAktion( sqlString ))
                {
                    AusStatus = dd.AusStatus;
                    // Any failure to read or clear the read-only flag is swallowed, so that the
                    // next attempt can still run.
                    try
                    {
                        FileInfo fiHilf = new FileInfo(pfadHlp);
                        if (fiHilf.IsReadOnly)
                        {
                            AusStatus += "\n\ntatsächlich schreibgeschützt";
                            fiHilf.IsReadOnly = false;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    dd.Schliessen();
                }
                else
                {
                    loeschen = true;
                    // A row is stored only for a move into a changed state; returning to an
                    // unchanged state just leaves the old row deleted.
                    if (fliesst >= 0)
                    {
                        sqlString = string.Format( "INSERT INTO T_Varianten \n"+
                                                   "(Anwender, Gewerk, Name, ENum, fliesst) \n"+
                                                   "VALUES( '{0}','{1}','{2}','{3}',{4} )", 
                                                    SqlText(EinVariantenAnwender), SqlText(EinGewerk), SqlText(EinVariantenName), SqlText(EinENum), fliesst);
                        if (!dd.SQLAktion(sqlString))
                        {
                            AusStatus = dd.AusStatus;
                            return false;
                        }
                    }
                    dd.TransaktionBeenden();
                    dd.Schliessen();

                    // loeschen was set just above, so the loop ends after the first attempt whose
                    // delete succeeds.
                    if (loeschen)
                    {
                        break;
                    }
                }
            }

            // This is reached only when all ten attempts failed at the DELETE.
            if ( !loeschen )
            {
                AusStatus = "Fehler beim Löschen aus T_Varianten";
                return false;
            }


            return true;
        }

        #endregion

        #region private Methods



        /// <summary>
        /// Schreibt eine Spannunstrichter-SDF
        /// </summary>
        /// <param name="EinSDFLesen">Pfad der Ausgangs-SDF</param>
        /// <param name="EinSDFErgebnis">Pfad der SDF, in der die Elemente gezeichnet werden</param>
        /// <param name="EinENumListe">Liste der ENums der zu kopierenden Elemente</param>
        /// <returns>true wenn erfolgreich</returns>        
        private bool SDFSchreiben(string EinSDFLesen, string EinSDFErgebnis, string EinENumListe)
        {
            string sqlString;
            // The default true means a fresh SDF must be created. It becomes false when the old
            // file could not be deleted and was emptied instead, so the file is then reused.
            bool schreibgeschuetzt = true;
            try
            {
                if (File.Exists(EinSDFErgebnis))
                {
                    try
                    {
                        // When the delete throws, for example because the file is still open, the
                        // fallback connects to the file and removes every feature of each feature
                        // class.
                        File.Delete(EinSDFErgebnis);
                    }
                    catch (Exception)
                    {
                        FdoDienste fd = new FdoDienste(m_FdoProvider);
                        if (!fd.VerbindungHerstellen( EinSDFErgebnis, false ))
                        {
                            AusStatus = string.Format("kann {0} nicht löschen", EinSDFErgebnis);
                            return false;
                        }

                        List<string> featureKlassen = fd.FeatureKlassenErmitteln();
                        foreach (string kl in featureKlassen)
                        {                        

                            try
                            {
                                // Features löschen           
                                IDelete deleteCommand = (IDelete)fd.m_Connection.CreateCommand(CommandType.CommandType_Delete);
                                // The delete has no filter set, so it removes all features of the
                                // class.
                                deleteCommand.SetFeatureClassName("CyraRia:" + kl );                                
                                deleteCommand.Execute();

                            }
                            catch (Exception e)
                            {
                                AusStatus = e.Message + "\n" + e.StackTrace;
                                return false;
                            }                        
                        }

                        fd.VerbindungSchliessen();
                        schreibgeschuetzt = false;
                    }
                }
                
            }
            catch (Exception e)
            {
                AusStatus = String.Format("kann {0} nicht löschen!\n\n{1}", EinSDFErgebnis, e.Message);
                return false;
            }
            

            try
            { 
                IConnectionManager connManager = FeatureAccessManager.GetConnectionManager();

                FdoDienste fd = new FdoDienste( m_FdoProvider );

                // A new file is created only when the old one was deleted or never existed; an
                // emptied file keeps its schema for the copy.
                if ( schreibgeschuetzt )
                {
                    if (!fd.SDFErzeugen(EinSDFErgebnis))
                    {
                        AusStatus = fd.AusStatus;
                        return false;
                    }
                    fd.VerbindungSchliessen();
                }

                // Up to 10000 features are written per transaction; the Options value is passed on
                // as it stands.
                BulkCopy bulkCopy = new BulkCopy();
                bulkCopy.TransactionSize = 10000;
                bulkCopy.Options = 4;

                IConnection connectionSrc = connManager.CreateConnection(fd.GibProviderName());
                IConnection connectionDest = connManager.CreateConnection(fd.GibProviderName());
                // The source is opened read-only and the target writable, both with the same
                // provider.
                sqlString = string.Format("File={0};ReadOnly=TRUE", EinSDFLesen);
                connectionSrc.ConnectionString = sqlString;
                connectionSrc.Open();


                sqlString = string.Format("File={0};ReadOnly=FALSE", EinSDFErgebnis);
                connectionDest.ConnectionString = sqlString;
                connectionDest.Open();

                IConnectionCapabilities connectionCap = connectionDest.ConnectionCapabilities;
                bool lpSchreibe = connectionCap.SupportsTransactions();

/*
 * Kopieraufträge zusammenstellen
 */
                bulkCopy.SourceConnection = connectionSrc;
                bulkCopy.TargetConnection = connectionDest;


                MappingSchemaCollection   mappingSchemas  = bulkCopy.MappingSchemas;
                MappingSchema ms = new MappingSchema();
                // Source and target use the same schema name, and the class mapping copies Symbol
                // into Symbol with the ENum filter, so only the listed elements are copied.
                ms.SourceSchemaName = fd.GibSchemaName();
                ms.TargetSchemaName = fd.GibSchemaName();
                mappingSchemas.Add( ms );

                sqlString = string.Format("ENum in ( {0} )", EinENumListe );
                MappingClassCollection classMappings = ms.MappingClasses;

                MappingClass classMapping = new MappingClass();
                classMapping.SourceClassName = "Symbol";
                classMapping.TargetClassName = "Symbol";                
                classMapping.Filter = Filter.Parse( sqlString );


                classMappings.Add(classMapping);

/*
 * Kopieren
 */
                bulkCopy.Execute();
                lpSchreibe = connectionCap.SupportsTransactions();

/*
 * Ausgabe
 */

                connectionSrc.Close();
                connectionDest.Close();
/*
 * Erweiterungsfenster bestimmen
 */
                AusFenster     = new PunktMinMax();

                // The target is reopened read-only to read back every copied Symbol. Each geometry
                // adds its envelope's lower-left and upper-right corners to the window.
                sqlString = string.Format("File={0};ReadOnly=TRUE", EinSDFErgebnis);
                connectionDest.ConnectionString = sqlString;
                connectionDest.Open();
                Komplex k;
                FgfGeometryFactory geometryFactory = new FgfGeometryFactory();

                ISelect selectCmd = (ISelect)connectionDest.CreateCommand(CommandType.CommandType_Select);
                string sqlStringName = string.Format("CyraRia:{0}", "Symbol");
                selectCmd.SetFeatureClassName(sqlStringName);

                IFeatureReader reader = selectCmd.Execute();
                if (reader != null)
                {
                    while (reader.ReadNext())
                    {
                        byte[] fgf = reader.GetGeometry("Geometrie");
                        IGeometry g = geometryFactory.CreateGeometryFromFgf(fgf);

                        k = new Komplex(g.Envelope.MinX, g.Envelope.MinY);
                        AusFenster.NeuerPunkt(k);
                        k = new Komplex(g.Envelope.MaxX, g.Envelope.MaxY);
                        AusFenster.NeuerPunkt(k);
                    }
                }
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
         
                connectionDest.Close();
            }
            catch (Exception e)
            {
                // Any failure in the copy or the window read ends the method with the exception
                // message and stack trace in AusStatus.
                AusStatus = e.Message + "\n" + e.StackTrace;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Aktualisiert die Property einer Feature-Klasse
        /// </summary>
        /// <param name="SDFPfad">Pfad der SDF-Datei</param>
        /// <param name="PropName">Name des zu verändernden Feldes</param>
        /// <param name="Filter">Update-Filter</param>
        /// <param name="WertNeu">neuer Wert</param>
        /// <returns>Anzahl Datensätze</returns>
        private int SDFPropertyAktualisieren( string SDFPfad, string PropName, string Filter, string WertNeu )
        {
            // Opens the SDF writable and sets one property, as a string value, on every Symbol
            // feature matching the FDO filter. It returns the number of updated features, or 0 on
            // an exception.
            IConnection conn = null;
            PropertyValue pv = new PropertyValue();
            try
            {
                IConnectionManager connManager = FeatureAccessManager.GetConnectionManager();


                FdoDienste fd = new FdoDienste(m_FdoProvider);
                conn = connManager.CreateConnection( fd.GibProviderName() );
                string sqlString = string.Format("File={0}", SDFPfad);
                conn.ConnectionString = sqlString;
                conn.Open();

                IUpdate updateCommand = (IUpdate)conn.CreateCommand(CommandType.CommandType_Update);
                updateCommand.SetFeatureClassName("CyraRia:Symbol");
                updateCommand.SetFilter( Filter );
                PropertyValueCollection updates = updateCommand.PropertyValues;

                DataValue stringValue = new DataValue(WertNeu);
                pv.SetName( PropName );
                pv.Value = stringValue;
                updates.Add(pv);
                int NumUpdated = updateCommand.Execute();

                

                // The connection is closed only if it is still open, so a close is not tried on a
                // connection that never opened.
                if (conn != null && conn.ConnectionState == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }

                return NumUpdated;
            }
            catch (Exception e)
            {
                AusStatus = e.Message + "\n" + e.StackTrace;
                if (conn != null && conn.ConnectionState == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
                // Callers cannot tell a failure from zero matches by the return value; only
                // AusStatus shows the exception.
                return 0; 
            }
        }

        /// <summary>
        /// Maskiert Hochkommas in einem Wert, der in eine Abfrage eingefügt wird
        /// </summary>
        /// <param name="Wert">einzufügender Wert</param>
        /// <returns>maskierter Wert</returns>
        private static string SqlText( string Wert )
        {
            // Null is passed on, and string.Format then inserts an empty text, e.g. Anwender = ''.
            // Other values have each quote doubled, so "d'Ort" becomes "d''Ort".
            if (Wert == null)
            {
                return null;
            }
            return Wert.Replace("'", "''");
        }

        /// <summary>
        /// Disposes both shared connections and swallows any exception, so disposal never throws to
        /// the caller or the finalizer.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DbSIR3S != null)
                {
                    m_DbSIR3S.Dispose();
                }
                if (m_DBVarianten != null)
                {
                    m_DBVarianten.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region IDisposable members

        public void Dispose()
        {
            Schliessen();
        }

        /// <summary>
        /// The finalizer also calls Dispose, so the connections are released even when a caller
        /// never disposes the object.
        /// </summary>
        ~Varianten()
        {
            Dispose();
        }

        #endregion IDisposable members
    }
}
