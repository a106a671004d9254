/*
 * Reads each year's point-source input records into a cache keyed by source id, merges one
 * source's records with the model constants into the current variable set, writes protocol and
 * result rows, and derives the area order and the drainage tree for a run.
 * EingangsDatenPQJahrLesen fills m_EingangsDatenZuPunktquellen, and EingangsDatenPQLesen then
 * reads one source from it into m_alleVariablen. ErgebnisseSchreiben writes each result row at
 * once, except in PostgreSQL year runs, where it buffers rows in a pipe-delimited temp stream or
 * an in-memory list. PostgresBulkCopy imports that buffer, so it has to run after the last
 * ErgebnisseSchreiben call. EzgOberliegerErmitteln widens EinEinzugsgebiete to every area that
 * drains into it, reorders the areas by the drainage tree, and fills m_Einzugsgebiete and
 * m_OberliegerZuUnterliegern. ErzeugeAbflussbaum then loads the tree entries above those areas
 * into m_Abflussbaum, keyed by step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.Common;
using SYVELIO;
using System.Text;
using System.Data;
using Npgsql;
using System.IO;
using System.Globalization;
using System.Threading;
using log4net;

namespace MoRE.Rechenkern
{
    /// <summary>
    /// Implementiert den MoRE-Kern-Rechenlauf und das Dokumentieren der Rechenschritte
    /// </summary>
    public partial class Rechenkern : IDisposable
    {
        /// <summary>
        /// Alle Eingangsdatensätze eines Jahres einlesen
        /// </summary>
        /// <param name="Jahr"></param>
        /// <returns></returns>
        private bool EingangsDatenPQJahrLesen(int Jahr)
        {
            if (m_logDebugEnabled)
            {
                m_logger.Debug("In EingangsDatenPQJahrLesen()");
            }

            int iEingangsPunktquelle;
            // Starts at -1 so that the first row read always opens a new list, as long as no
            // source id is -1.
            int iEingangsPunktquelleVorher = -1;
            string strSQL = "";
            // The loop relies on the rows arriving grouped by id_punktquelle. Each change of id
            // creates a fresh list and stores it under that id, so a second, separate run of rows
            // for the same id would replace the first list in the dictionary.
            List<EingangsDatum> eingangsDatenListe = null;                      

            Dictionary<string, double> PQVariantenwerte = null;

            // Änderung: Für Parameterstudien gibt man einen Szenarionamen an und erzeugt die entsprechenden Eingangsdaten auf dem Client
            if ( this.EinSzenarioName != "" )
            {
                // Methode EingangsDatenVariantenPQJahrLesen füllt m_PunktquellenVariantenwerte
                if (!EingangsDatenVariantenPQJahrLesen(Jahr))
                {
                    // A failed variant read stops the year read. When EinSzenarioName is empty,
                    // m_PunktquellenVariantenwerte is not consulted below.
                    return false;
                }
            }

            // nicht vorher zwischenspeichern, da viel zu viele Daten (Achtung: EinSzenarioName)
            this.m_EingangsDatenZuPunktquellen.Clear();           
            
            // There are two query forms. Below 1800 areas, or on SQLite, the prepared command text
            // gets the comma-separated area list from m_Einzugsgebiete. Otherwise
            // m_SQLEingangsDatenPQJahr is used, which takes no area list.
            if (this.EinEinzugsgebiete.Count < 1800 || m_DBMS == DBMS.SQLite)
            {
                m_CmdEingangsDatenPQJahrLesen.Parameters["jahr"].Value = Jahr;
                // The placeholders are replaced textually, and every occurrence is replaced. For
                // example, Jahr 2015 turns each ":jahr" into "2015".
                strSQL = m_CmdEingangsDatenPQJahrLesen.CommandText.Replace(":jahr", Jahr.ToString());
                strSQL = strSQL.Replace(":flaechen_ids", this.m_Einzugsgebiete);
                
                // Änderung: Für Parameterstudien setzt man id_variante auf 1 fest, denn es darf keine Datensätze geben die nicht durch EingangsDatenVariantenPQJahrLesen abgedeckt wurden
                strSQL = strSQL.Replace(":id_variante", "1");
            }
            else
            {
                // Bei sehr vielen Flächen Abfrage ohne Flächenliste
                strSQL = this.m_SQLEingangsDatenPQJahr.Replace(":jahr", Jahr.ToString());

                // Änderung: Für Parameterstudien setzt man id_variante auf 1 fest, denn es darf keine Datensätze geben die nicht durch EingangsDatenVariantenPQJahrLesen abgedeckt wurden
                strSQL = strSQL.Replace(":id_variante", "1");
            }
            
            // On a failed query, the database layer's status text is passed on through AusStatus.
            if (!m_DB.SQLAbfrage(strSQL))
            {                
                AusStatus = m_DB.AusStatus;
                return false;
            }

            while (m_DB.Reader.Read())
            {
                iEingangsPunktquelle = Convert.ToInt32(m_DB.Reader["id_punktquelle"]);                
                if (iEingangsPunktquelle != iEingangsPunktquelleVorher)
                {
                    eingangsDatenListe = new List<EingangsDatum>(1000);
                    m_EingangsDatenZuPunktquellen[iEingangsPunktquelle] = eingangsDatenListe;
                    iEingangsPunktquelleVorher = iEingangsPunktquelle;

                    // The variant overrides are looked up once per source, when its group of rows
                    // starts. A null PQVariantenwerte means the database values stay unchanged for
                    // that source.
                    if (this.EinSzenarioName != "" && m_PunktquellenVariantenwerte.ContainsKey(iEingangsPunktquelle))
                    {
                        PQVariantenwerte = m_PunktquellenVariantenwerte[iEingangsPunktquelle];
                    }
                    else
                    {
                        PQVariantenwerte = null;
                    }
                }
                var eingangsDatum = new EingangsDatum();
                eingangsDatum.Variablenname = m_DB.Reader["Name"].ToString();
                eingangsDatum.Variablenwert = Convert.ToDouble(m_DB.Reader["Wert"]);
                // füge Varianten-Werte hinzu; wird für Parameterstudien gebraucht
                if ( PQVariantenwerte?.ContainsKey( eingangsDatum.Variablenname ) == true )
                {
                    eingangsDatum.Variablenwert = PQVariantenwerte[ eingangsDatum.Variablenname ];
                    eingangsDatum.IstVariante = true;
                }
                eingangsDatenListe.Add(eingangsDatum);
            } // while

            m_DB.Reader.Close();            

            return true;
        } // bool EingangsDatenPQJahrLesen(int Jahr)

        /// <summary>
        /// Die Eingangsdaten einer Punktquelle lesen
        /// Modellkonstante für alle Jahre gleich
        /// </summary>
        /// <param name="Jahr"></param>
        /// <param name="PQId"></param>
        /// <returns></returns>
        private bool EingangsDatenPQLesen(int Jahr, int PQId)
        {
            if (m_logDebugEnabled)
            {
                m_logger.Debug("In EingangsDatenPQLesen()");
            }

            // Both collections are cleared first, so that no value of the previously read source
            // remains.
            m_alleVariablen.Clear();
            m_VariantenInEingangsdaten.Clear();

            List<EingangsDatum> eingangsDatenListe;

            // A source with no records in the year cache gets an empty list, so it still receives
            // the model constants.
            if( !m_EingangsDatenZuPunktquellen.TryGetValue(PQId, out eingangsDatenListe) )
            {
                eingangsDatenListe = new List<EingangsDatum>();
            }

            // The model constants come after the source's own records. If a name occurs in both,
            // the indexer assignment below lets the model constant's value win, because later
            // entries overwrite earlier ones.
            eingangsDatenListe.AddRange(m_EingangsDatenModellkonstanten);            
            foreach ( EingangsDatum eingangsDatum in eingangsDatenListe )
            {
                m_alleVariablen[eingangsDatum.Variablenname] = eingangsDatum.Variablenwert;
                if (eingangsDatum.IstVariante)
                {
                    // The Contains check keeps each variant name only once, even if it appears in
                    // several records.
                    if (!m_VariantenInEingangsdaten.Contains(eingangsDatum.Variablenname))
                    {
                        m_VariantenInEingangsdaten.Add(eingangsDatum.Variablenname);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Variablen mit Werten im Protokoll ablegen
        /// </summary>
        /// <returns></returns>
        private bool ProtokollSchreiben()
        {
            // m_nFormeln is counted on every call, including when the detailed protocol is off and
            // nothing is written.
            this.m_nFormeln++;
            if (!EinProtokollAusfuehrlich)
            {
                return true;
            }

            // An empty Status means that no message has been recorded for this formula yet. It
            // becomes "ok" so that the check below can decide whether to replace the text or
            // append to it.
            if (this.m_Protokoll.Status.Length == 0)
            {
                this.m_Protokoll.Status.Append("ok");
            }

            // Nur für ausführlichen Rechenlauf, schneller
            string strErg;
            // A non-empty result variable that is missing from m_VariablenNamen counts as an
            // error. If Status is still "ok", the error text replaces it. If Status already holds
            // a message, the error is appended on a new line, so the earlier message is kept.
            if ((this.m_Protokoll.ErgebnisVariable != string.Empty) && !m_VariablenNamen.ContainsKey(this.m_Protokoll.ErgebnisVariable))
            {
                strErg = string.Format( EinDol.Ueb("UDV", "Fehler: Ergebnisvariable: {0} nicht in den Metadaten deklariert"), this.m_Protokoll.ErgebnisVariable);
                m_nFehler++;
                if (this.m_Protokoll.Status.ToString() == "ok")
                {
                    this.m_Protokoll.Status.Clear();
                    this.m_Protokoll.Status.Append(strErg);
                }
                else
                {
                    this.m_Protokoll.Status.AppendFormat("\n{0}", strErg);
                }
            }
            
            this.m_CmdProtokollSchreiben.Parameters["rechenstapel"].Value = this.EinRechenstapel;
            this.m_CmdProtokollSchreiben.Parameters["id_rechenlauf"].Value = this.m_RechenlaufId;
            // The post-increment stores the current step and advances the counter for the next
            // protocol row.
            this.m_CmdProtokollSchreiben.Parameters["schritt"].Value = this.m_ProtokollSchritt++;
            this.m_CmdProtokollSchreiben.Parameters["flaechen_id"].Value = this.m_Protokoll.FlaechenId;
            // A point-source id of 0 or less is stored as NULL.
            if (this.m_Protokoll.PunktQuellenId > 0)
            {
                this.m_CmdProtokollSchreiben.Parameters["punktquellen_id"].Value = this.m_Protokoll.PunktQuellenId;
            }
            else
            {
                this.m_CmdProtokollSchreiben.Parameters["punktquellen_id"].Value = DBNull.Value;
            }

            // A balance-period run stores bilanz_zeitraum with a NULL year, and a year run does
            // the reverse. ErgebnisseSchreiben follows the same rule.
            if (m_fgBilanzzeitraum)
            {
                this.m_CmdProtokollSchreiben.Parameters["bilanz_zeitraum"].Value = this.m_Protokoll.Bilanzzeitraum;
                this.m_CmdProtokollSchreiben.Parameters["jahr"].Value = DBNull.Value;
            }
            else
            {
                this.m_CmdProtokollSchreiben.Parameters["jahr"].Value = this.m_Protokoll.Jahr;
                this.m_CmdProtokollSchreiben.Parameters["bilanz_zeitraum"].Value = DBNull.Value;
            }

            // Objektgeneratoren des Rechenwegs
            this.m_CmdProtokollSchreiben.Parameters["rechenweg_thema"].Value = this.m_Protokoll.RechenwegThema;
            this.m_CmdProtokollSchreiben.Parameters["rechenweg_variante"].Value = this.m_Protokoll.RechenwegVariante;
            this.m_CmdProtokollSchreiben.Parameters["rechenweg_stoffgruppe"].Value = this.m_Protokoll.RechenwegStoffgruppe;
            
            // Protokollbereich Formel
            this.m_CmdProtokollSchreiben.Parameters["formel_id"].Value = this.m_Protokoll.FormelId;
            this.m_CmdProtokollSchreiben.Parameters["formel_name"].Value = this.m_Protokoll.FormelName;
            this.m_CmdProtokollSchreiben.Parameters["formel_variante"].Value = this.m_Protokoll.FormelVariante;
            this.m_CmdProtokollSchreiben.Parameters["formel_inhalt"].Value = this.m_Protokoll.FormelInhaltFormatiert;
            // A null or empty substance is stored as NULL rather than as an empty string.
            if (string.IsNullOrEmpty(this.m_Protokoll.FormelStoff))
            {
                this.m_CmdProtokollSchreiben.Parameters["formel_stoff"].Value = DBNull.Value;
            }
            else
            {
                this.m_CmdProtokollSchreiben.Parameters["formel_stoff"].Value = this.m_Protokoll.FormelStoff;
            }
            this.m_CmdProtokollSchreiben.Parameters["formel_variablen"].Value = this.m_Protokoll.FormelVariablen.ToString();
            this.m_CmdProtokollSchreiben.Parameters["ergebnis_variable"].Value = this.m_Protokoll.ErgebnisVariable;
            this.m_CmdProtokollSchreiben.Parameters["ergebnis_wert"].Value = this.m_Protokoll.ErgebnisWert;
            this.m_CmdProtokollSchreiben.Parameters["status"].Value = this.m_Protokoll.Status.ToString();
            // The value that m_VariablenNamen holds for the result variable is written as its
            // unit. Variables not found there get NULL.
            if (m_VariablenNamen.ContainsKey(this.m_Protokoll.ErgebnisVariable))
            {
                this.m_CmdProtokollSchreiben.Parameters["ergebnis_variable_einheit"].Value = m_VariablenNamen[this.m_Protokoll.ErgebnisVariable];
            }
            else
            {
                this.m_CmdProtokollSchreiben.Parameters["ergebnis_variable_einheit"].Value = DBNull.Value;
            }

            // Verbindungsfehler abfangen und als Status zurückgeben
            try
            {
                // The connection is opened only if it is not already open, so one open connection
                // serves repeated calls.
                if (m_CmdProtokollSchreiben.Connection.State != ConnectionState.Open)
                {
                    m_CmdProtokollSchreiben.Connection.Open();
                }
                m_CmdProtokollSchreiben.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // On failure, Status is not cleared, so the next call finds it non-empty and
                // appends its own messages to it.
                this.AusStatus = e.Message + " " + e.StackTrace;
                return false;
            }
            // Clearing Status after a successful write lets the next formula start empty, which
            // the top of this method turns into "ok".
            this.m_Protokoll.Status.Clear();

            return true;
        }

        /// <summary>
        /// DB-Tabelle ergebnisse.t_rechenlauf_ergebnisse mit dem aktuellen Ergebnis aus dem Protokoll aktualisieren
        /// </summary>
        /// <returns></returns>
        private bool ErgebnisseSchreiben()
        {                        
            // While m_fgGWTransfer is set, the first pass (m_iDurchlauf == 1) writes no results.
            if ((m_fgGWTransfer && (m_iDurchlauf == 1)))
            {
                return true;
            }

            // Only year runs are filtered, and only variables that have metadata. Example:
            // category "Endergebnis" passes, "FINAL_x" passes because the comparison ignores case,
            // and any other category passes only when ErgebnisSchreiben is true. Variables without
            // metadata are always written.
            if (!m_fgBilanzzeitraum && m_MetadatenZuVariablen.ContainsKey(m_Protokoll.ErgebnisVariable))
            {
                // Bei jahresbezogenem Rechenlauf nicht alle Variablen ablegen. Kategorie muss mit "Enderg" oder "final" beginnen oder 
                // Flag ergebnis_schreiben muss true sein
                VariablenMetadatum m = m_MetadatenZuVariablen[m_Protokoll.ErgebnisVariable];
                if( !(m.Kategorie.StartsWith("Enderg", StringComparison.OrdinalIgnoreCase) || 
                      m.Kategorie.StartsWith("final", StringComparison.OrdinalIgnoreCase) || 
                      m.ErgebnisSchreiben) )
                {
                    return true;
                }                
            }

            // Für PostgreSQL: Ergebnisse für den späteren Bulk Copy zwischenspeichern
            if ((this.m_DBMS == DBMS.Postgres) && !m_fgBilanzzeitraum)
            {
                if (this.m_ErgebStream != null && this.m_TextBulkCopyVerwenden)
                {
                    // Each line holds eleven '|'-separated fields in the column order of the COPY
                    // statement in PostgresBulkCopy: run id, area id, year, name, value,
                    // description, category, unit, variable id, bilanz_zeitraum, point-source id.
                    // "_NULL_" is the NULL marker that the COPY statement declares.
                    StringBuilder strMsg = new StringBuilder(150);
                    try
                    {
                        strMsg.Append(this.m_RechenlaufId);
                        strMsg.Append('|');
                        strMsg.Append(this.m_Protokoll.FlaechenId);
                        strMsg.Append('|');
                        strMsg.Append(this.m_Protokoll.Jahr);
                        strMsg.Append('|');
                        strMsg.Append(this.m_Protokoll.ErgebnisVariable);
                        strMsg.Append('|');
                        // The invariant culture always writes '.' as the decimal separator, e.g.
                        // 0.25 and not "0,25", which is what COPY expects for a numeric column.
                        strMsg.Append(this.m_Protokoll.ErgebnisWert.ToString(NumberFormatInfo.InvariantInfo));
                        strMsg.Append('|');

                        // ab hier m_MetadatenZuVariablen-Daten
                        if( m_MetadatenZuVariablen.ContainsKey( this.m_Protokoll.ErgebnisVariable ) )
                        {
                            VariablenMetadatum atts = m_MetadatenZuVariablen[ this.m_Protokoll.ErgebnisVariable ];
                            strMsg.Append( atts.Beschreibung );
                            strMsg.Append( '|' );
                            strMsg.Append( atts.Kategorie );
                            strMsg.Append( '|' );
                            strMsg.Append( atts.Einheit );
                            strMsg.Append( '|' );
                            strMsg.Append( atts.VariablenId );
                            strMsg.Append( '|' );
                        }
                        else
                        {
                            strMsg.Append( "_NULL_" );
                            strMsg.Append( '|' );
                            strMsg.Append( "_NULL_" );
                            strMsg.Append( '|' );
                            strMsg.Append( "_NULL_" );
                            strMsg.Append( '|' );
                            strMsg.Append( "_NULL_" );
                            strMsg.Append( '|' );
                        }

                        // bilanz_zeitraum
                        strMsg.Append("_NULL_");
                        strMsg.Append('|');
                        // bilanz_zeitraum is always NULL in this branch, because it runs only for
                        // year runs. The point-source id, the last field, is NULL when it is 0 or
                        // less.
                        if (this.m_Protokoll.PunktQuellenId > 0)
                        {
                            strMsg.Append(this.m_Protokoll.PunktQuellenId);
                        }
                        else
                        {
                            strMsg.Append("_NULL_");
                        }
                        strMsg.Append(Environment.NewLine);
                        // Encoding.GetBytes does not emit the byte order mark, so each line adds
                        // only its own UTF-8 bytes to the stream.
                        var czMsg = new UTF8Encoding(true).GetBytes(strMsg.ToString());
                        this.m_ErgebStream.Write(czMsg, 0, czMsg.Length);
                    }
                    catch (Exception e)
                    {
                        AusStatus = e.Message + "\n\n" + e.StackTrace;
                        return false;
                    }
                }
                else if (!m_TextBulkCopyVerwenden)
                {
                    if (m_rechenlaufErgebnisse == null)
                    {                        
                        // The progress bar maximum only sets the initial capacity, and the list
                        // grows beyond it as needed.
                        m_rechenlaufErgebnisse = new List<RechenlaufErgebnis>(EinProgressBar.Maximum + 1);
                    }

                    var erg = new RechenlaufErgebnis();
                    erg.Id_rechenlauf = this.m_RechenlaufId;
                    erg.Flaechen_id = this.m_Protokoll.FlaechenId;
                    erg.Jahr = this.m_Protokoll.Jahr;
                    erg.Var_name = this.m_Protokoll.ErgebnisVariable;
                    erg.Var_wert = this.m_Protokoll.ErgebnisWert;
                    VariablenMetadatum atts;
                    if ( this.m_MetadatenZuVariablen.TryGetValue( this.m_Protokoll.ErgebnisVariable, out atts ) )
                    {
                        erg.Beschreibung = atts.Beschreibung;
                        erg.Kategorie = atts.Kategorie;
                        erg.Einheit = atts.Einheit;
                        erg.Id_var = atts.VariablenId;
                    }
                    if (this.m_Protokoll.PunktQuellenId > 0)
                    {
                        erg.Punktquellen_id = this.m_Protokoll.PunktQuellenId;
                    }
                    m_rechenlaufErgebnisse.Add(erg);
                }
                return true;
            }

            // Every other case (other database systems, or balance-period runs) writes the row
            // immediately through m_CmdErgebnisse on the current connection.
            if (!this.DBVerbinden())
            {
                return false;
            }
            this.m_CmdErgebnisse.Connection = this.m_DB.Verbindung;

            // Bei SQLite wird die Id selbst hochgezählt
            if (m_DBMS == DBMS.SQLite)
            {
                // On SQLite the id comes from a member counter that is incremented before use, so
                // the first row of a run gets the starting value plus one.
                this.m_CmdErgebnisse.Parameters["id"].Value = ++this.m_id_rechenlauf_ergebnisse;
            }

            this.m_CmdErgebnisse.Parameters["id_rechenlauf"].Value = this.m_RechenlaufId;
            this.m_CmdErgebnisse.Parameters["flaechen_id"].Value = this.m_Protokoll.FlaechenId;
            if (this.m_Protokoll.PunktQuellenId > 0)
            {
                this.m_CmdErgebnisse.Parameters["punktquellen_id"].Value = this.m_Protokoll.PunktQuellenId;
            }
            else
            {
                this.m_CmdErgebnisse.Parameters["punktquellen_id"].Value = DBNull.Value;
            }

            if (m_fgBilanzzeitraum)
            {
                this.m_CmdErgebnisse.Parameters["bilanz_zeitraum"].Value = this.m_Protokoll.Bilanzzeitraum;
                this.m_CmdErgebnisse.Parameters["jahr"].Value = DBNull.Value;
            }
            else
            {
                this.m_CmdErgebnisse.Parameters["jahr"].Value = this.m_Protokoll.Jahr;
                this.m_CmdErgebnisse.Parameters["bilanz_zeitraum"].Value = DBNull.Value;
            }
            this.m_CmdErgebnisse.Parameters["var_name"].Value = this.m_Protokoll.ErgebnisVariable;
            this.m_CmdErgebnisse.Parameters["var_wert"].Value = this.m_Protokoll.ErgebnisWert;
                        
            // Without metadata the four metadata parameters are set to NULL.
            if (m_MetadatenZuVariablen.ContainsKey(this.m_Protokoll.ErgebnisVariable))
            {
                VariablenMetadatum atts = m_MetadatenZuVariablen[this.m_Protokoll.ErgebnisVariable];
                this.m_CmdErgebnisse.Parameters["beschreibung"].Value = atts.Beschreibung;
                this.m_CmdErgebnisse.Parameters["kategorie"].Value = atts.Kategorie;
                this.m_CmdErgebnisse.Parameters["einheit"].Value = atts.Einheit;
                this.m_CmdErgebnisse.Parameters["id_var"].Value = atts.VariablenId;                
            }
            else
            {
                this.m_CmdErgebnisse.Parameters["beschreibung"].Value = DBNull.Value;
                this.m_CmdErgebnisse.Parameters["kategorie"].Value = DBNull.Value;
                this.m_CmdErgebnisse.Parameters["einheit"].Value = DBNull.Value;
                this.m_CmdErgebnisse.Parameters["id_var"].Value = DBNull.Value;
            }
                        
            try
            {
                this.m_CmdErgebnisse.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                this.AusStatus = e.Message + " " + e.StackTrace;
                return false;
            }            
        }

        /// <summary>
        /// Zwischengespeicherte Ergebnisse per Bulk Copy nach PostgreSQL schreiben.
        /// Nur für PostgreSQL benutzen, da DbCommand hier bei sehr vielen Werten zu langsam ist
        /// </summary>
        /// <returns></returns>
        private bool PostgresBulkCopy()
        {
            if (m_logDebugEnabled)
            {
                m_logger.Debug("In PostgresBulkCopy()");
            }

            // Ohne Text-Bulk-Copy: Import der gesammelten Ergebnisliste
            if (!this.m_TextBulkCopyVerwenden)
            {
                // List mode imports the collected m_rechenlaufErgebnisse through a new connection
                // built from the same connection string.
                try
                {
                    using (PostgresBulkCopy pgBcy = new PostgresBulkCopy())
                    {
                        pgBcy.Verbindung = new NpgsqlConnection(this.m_DB.VerbindungsString);
                        pgBcy.Daten = this.m_rechenlaufErgebnisse;
                        pgBcy.Import();
                        return true;
                    }                    
                }
                catch (Exception e)
                {
                    AusStatus = "Konnte Ergebnisse nicht schreiben\n" + e.Message + " " + e.StackTrace;
                    return false;
                }
            }

            // Text mode has work only for PostgreSQL year runs with an open temp stream. Every
            // other case returns true without writing anything.
            if ((m_DBMS != DBMS.Postgres) || m_fgBilanzzeitraum || this.m_ErgebStream == null)
            {
                return true;
            }
                        
            using (NpgsqlConnection npConn = new NpgsqlConnection(this.m_DB.VerbindungsString))
            {
                using (NpgsqlCommand npCmdTmp = npConn.CreateCommand())
                {
                    npConn.Open();
                    // The column list, the '|' delimiter and the '_NULL_' marker must match the
                    // line layout written in ErgebnisseSchreiben. Otherwise COPY assigns fields to
                    // the wrong columns or rejects the lines.
                    string strIntoCreate = @"
COPY ergebnisse.t_rechenlauf_ergebnisse 
( id_rechenlauf, flaechen_id, jahr, var_name, var_wert, 
  beschreibung, kategorie, einheit, id_var, bilanz_zeitraum, punktquellen_id ) 
FROM STDIN 
DELIMITER '|' 
NULL '_NULL_' "; // postgres 10 erfordert single quotes

                    npCmdTmp.CommandText = strIntoCreate;

                    // Closing the stream flushes the temp file, so the reader sees every line.
                    // After this, the stream cannot take further lines.
                    this.m_ErgebStream.Close(); // explizit flushen

                    // The temp file is copied line by line into the COPY writer. Disposing the
                    // writer ends the COPY.
                    using (StreamReader ergStreamReader = new StreamReader(this.m_ErgebTmpPfad))
                    {
                        // Die COPY-Methode ist wesentlich schneller als einzelne Inserts
                        using (TextWriter txtWritTmp = npConn.BeginTextImport(strIntoCreate))
                        {
                            // Timeout für COPY aus dem App-Config-Eintrag PostgresBulkCopyTimeoutInSekunden, sonst 600 Sekunden
                            int timeOut = 600;
                            // The timeout defaults to 600 seconds. It also falls back to 600 when
                            // the config entry cannot be parsed as an integer or is 0 or below,
                            // and any exception raised while reading the entry is ignored.
                            // Example: "120" gives 120 seconds, and below that a ReadTimeout of
                            // 120000 milliseconds.
                            try
                            {
                                if (!int.TryParse(Erweiterungen.LiesAppConfigEintrag("PostgresBulkCopyTimeoutInSekunden", System.Reflection.Assembly.GetExecutingAssembly().GetType()), out timeOut) || timeOut <= 0)
                                {
                                    timeOut = 600;
                                }
                            }
                            catch { }
                            // Npgsql 4.1 kennt für den COPY-Datenstrom keinen eigenen Timeout (dann gilt der der Verbindung).
                            var copyStream = (NpgsqlRawCopyStream)((StreamWriter)txtWritTmp).BaseStream;
                            // The timeout is set only when the stream reports that it supports
                            // one, and seconds are converted to milliseconds.
                            if (copyStream.CanTimeout) copyStream.ReadTimeout = timeOut * 1000;
                            while (!ergStreamReader.EndOfStream)
                            {
                                txtWritTmp.WriteLine(ergStreamReader.ReadLine());
                            }
                        }
                    }
                                        
                    // A temp file that cannot be deleted is left in place, and the import still
                    // counts as successful.
                    try { File.Delete(this.m_ErgebTmpPfad); }
                    catch { }

                    return true;
                }
            }                                          
        }

        /// <summary>
        /// Zur Ermittlung der Flächen mit Beachtung der Oberlieger
        /// Liefert String in m_Einzugsgebiete mit Trennzeichen ","
        /// </summary>
        /// <returns></returns>
        private bool EzgOberliegerErmitteln()
        {
            if (m_logDebugEnabled)
            {
                m_logger.Debug("In EzgOberliegerErmitteln()");
            }

            // jede verwendete Fläche merken um einen Datensatz nicht mehrmals zu berücksichtigen
            HashSet<int> EzgMap = new HashSet<int>();
            // Flächen, deren Oberlieger als nächstes gesucht werden
            HashSet<int> EzgMapTmp = new HashSet<int>();

            string strSQL;
            // nur Ids Unterlieger
            string strUnterlieger = string.Join(",", this.EinEinzugsgebiete);

            // Arbeitsspeicher füllen
            this.EinEinzugsgebiete.ForEach((f) => EzgMap.Add((int)f));
            this.EinEinzugsgebiete.ForEach((f) => EzgMapTmp.Add((int)f));

            // Each round finds the areas whose id_unterlieger or id_split points into the
            // frontier, and the new ones form the next frontier. Example: start {10}. Round 1
            // finds 11 and 12 pointing to 10, so the frontier is {11,12}. Round 2 finds 13
            // pointing to 12, so the frontier is {13}. Round 3 finds nothing, and EzgMap is
            // {10,11,12,13}. Because known areas are skipped, cyclic references still end the
            // loop.
            while (true)
            {
                // An empty frontier, for example from an empty EinEinzugsgebiete, leaves the loop
                // before any query is sent.
                strUnterlieger = string.Join(",", EzgMapTmp);
                                                
                // Flächen, die direkt auf id_unterlieger oder id_split verweisen
                if (string.IsNullOrEmpty(strUnterlieger))
                {
                    break;
                }
                else
                {
                    EzgMapTmp.Clear();
                    // Obere Flächen
                    strSQL = $@"
SELECT
  id, 
  id_unterlieger, 
  id_split
FROM
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}
WHERE
  id_unterlieger IN ( {strUnterlieger} )

UNION

SELECT
  id, 
  id_unterlieger, 
  id_split
FROM
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}
WHERE
  id_split IN ( {strUnterlieger} )
";
                }

                if (!m_DB.SQLAbfrage(strSQL))
                {
                    this.AusStatus = m_DB.AusStatus;
                    return false;
                }
                int iUnterlieger;
                while (m_DB.Reader.Read())
                {
                    // Column 0 is the id of the area that points into the frontier. It is added
                    // only when it has not been seen before.
                    iUnterlieger = Convert.ToInt32(m_DB.Reader[0]);
                    if (!EzgMap.Contains(iUnterlieger))
                    {
                        EzgMap.Add(iUnterlieger);

                        if (!EzgMapTmp.Contains(iUnterlieger))
                        {
                            EzgMapTmp.Add(iUnterlieger);
                        }
                    }
                }
                m_DB.Reader.Close();
                if (EzgMapTmp.Count == 0)
                {
                    break;
                }
            }

            // korrekte Reihenfolge
            var gezaehlt = new HashSet<int>();
            // The list is rebuilt in tree order and restricted to EzgMap. An area in EzgMap that
            // appears in no t_abfluss_baum row therefore drops out. On SQLite, the dotted table
            // name is wrapped in double quotes so it is read as one identifier.
            EinEinzugsgebiete.Clear();
            strSQL = $@"
SELECT 
  id_von, 
  id_nach
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_abfluss_baum{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}
ORDER BY 
  schritt DESC ";
            if (!m_DB.SQLAbfrage(strSQL))
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // Without any tree rows, the user sees a message and the method fails, because no
            // order can be derived.
            if (!m_DB.Reader.HasRows)
            {
                MeldungsFenster.Zeigen(EinDol.Ueb( "Bitte überprüfen Sie, ob der Abflussbaum berechnet wurde" ));
                return false;
            }

            int idVon;
            int idNach;

            // The rows come in descending step order. In each row, id_nach is taken before id_von,
            // and each id only once. Example: row (schritt 2: 12→10) gives [10,12], and row
            // (schritt 1: 13→12) then adds only 13, giving [10,12,13], which the reversal below
            // turns into [13,12,10].
            while (m_DB.Reader.Read())
            {
                idVon = Convert.ToInt32(m_DB.Reader[0]);
                // A NULL id_nach becomes 0, and the > 0 test then skips it.
                idNach = 0;
                if (m_DB.Reader[1] != DBNull.Value)
                {
                    idNach = Convert.ToInt32(m_DB.Reader[1]);
                }
                if ((idNach > 0) && EzgMap.Contains(idNach) && !gezaehlt.Contains(idNach))
                {
                    gezaehlt.Add(idNach);
                    EinEinzugsgebiete.Add(idNach);
                }

                if (EzgMap.Contains(idVon) && !gezaehlt.Contains(idVon))
                {
                    gezaehlt.Add(idVon);
                    EinEinzugsgebiete.Add(idVon);
                }
            }
            m_DB.Reader.Close();
            
            // Jetzt ist Reihenfolge von unten nach oben
            EinEinzugsgebiete.Reverse();

            // m_Einzugsgebiete als String aufbauen, der in die SQL-Abfragen eingebettet wird
            this.m_Einzugsgebiete = "";
            // Builds the comma list used for ":flaechen_ids" in EingangsDatenPQJahrLesen. For
            // [13,12,10], the result is "13,12,10".
            foreach (long iEzg in EinEinzugsgebiete)
            {
                if (m_Einzugsgebiete != "")
                {
                    m_Einzugsgebiete += ",";
                }
                m_Einzugsgebiete += iEzg.ToString();                                                
            };                                                             

            // Returns one row per link from a lower area to an upper area. split_modus is 0 for an
            // id_unterlieger link without id_split, 1 for an id_unterlieger link on an area that
            // also has id_split, and 2 for the id_split link itself. UNION drops identical rows.
            strSQL = $@"
SELECT 
  id_unterlieger AS unten, 
  id AS oben,
  CASE
    WHEN id_split IS NULL THEN 0
    ELSE 1
  END AS split_modus  
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}
WHERE
  id_unterlieger IS NOT NULL 

UNION

SELECT 
  id_split AS unten,
  id AS oben,
  2 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}
WHERE
  id_split IS NOT NULL ";
            if (!m_DB.SQLAbfrage(strSQL))
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // fill membervariable
            while (m_DB.Reader.Read())
            {
                var oberliegerInfo = new OberliegerInfo();
                int unterliegerId = Convert.ToInt32( m_DB.Reader[ 0 ] );

                // Only links whose lower area is in EzgMap are kept, grouped into one list per
                // lower area. The dictionary is not cleared here, so a repeated call adds to the
                // lists it already holds.
                if (EzgMap.Contains( unterliegerId))
                {
                    oberliegerInfo.IdOberlieger = Convert.ToInt32( m_DB.Reader[ 1 ] );
                    oberliegerInfo.Splitmodus = Convert.ToInt32( m_DB.Reader[ 2 ] );

                    if ( !m_OberliegerZuUnterliegern.ContainsKey( unterliegerId ) )
                    {
                        var oberLst = new List<OberliegerInfo>();
                        oberLst.Add( oberliegerInfo );
                        m_OberliegerZuUnterliegern[ unterliegerId ] = oberLst;
                    }
                    else
                    {
                        m_OberliegerZuUnterliegern[ unterliegerId ].Add( oberliegerInfo );
                    }
                }
            }
            m_DB.Reader.Close();

            return true;
        } // EzgOberliegerErmitteln


        /// <summary>
        /// Füllt m_Abflussbaum mit allen Einträgen des Abflussbaums oberhalb der EinEinzugsgebiete,
        /// sortiert nach dem 'schritt'-Attribut des Abflussbaums
        /// </summary>
        private void ErzeugeAbflussbaum()
        {
            // Variable initialisieren
            m_Abflussbaum = new SortedList<int, AbflussBaum>();
            string strSQL;

            // The recursive query starts with the tree entries that end in one of
            // EinEinzugsgebiete. It then adds every entry whose id_nach is the id_von of an entry
            // already found. UNION discards repeated rows, which lets the recursion end.
            strSQL = $@"
WITH RECURSIVE baum AS 
( 
  SELECT 
    id_von AS von, 
    id_nach AS nach, 
    schritt, 
    split_modus
  FROM 
    {(m_DBMS == DBMS.Postgres ? string.Empty : "\"")}ergebnisse.t_abfluss_baum{(m_DBMS == DBMS.Postgres ? string.Empty : "\"")} 
  WHERE 
    id_nach IN ( {string.Join(",", this.EinEinzugsgebiete)} ) 
 
  UNION 
 
  SELECT 
    f.id_von, 
    f.id_nach, 
    f.schritt,
    f.split_modus
  FROM 
    baum t JOIN {(m_DBMS == DBMS.Postgres ? string.Empty : "\"")}ergebnisse.t_abfluss_baum{(m_DBMS == DBMS.Postgres ? string.Empty : "\"")} f 
           ON   t.von = f.id_nach 
) 
 
SELECT 
  von, 
  nach, 
  split_modus, 
  schritt
FROM 
  baum 
ORDER BY 
  schritt ";

            // On a failed query, the method returns with m_Abflussbaum empty and sets no status
            // text.
            if (!this.m_DB.SQLAbfrage(strSQL))
            {
                return;
            }

            try
            {
                // abfB only holds the values being read. A new object is stored for each row, so
                // the entries never share one instance.
                var abfB = new AbflussBaum();
                while (this.m_DB.Reader.Read())
                {
                    abfB.IdVon = this.m_DB.Reader.GetInt32(0);
                    abfB.IdNach = this.m_DB.Reader.GetInt32(1);
                    
                    abfB.Splitmodus = this.m_DB.Reader.GetInt32(2);
                    var schritt = this.m_DB.Reader.GetInt32(3);
                    // SortedList.Add throws ArgumentException on a duplicate key. Two entries with
                    // the same schritt therefore abort the read, and the exception propagates to
                    // the caller.
                    this.m_Abflussbaum.Add(schritt, new AbflussBaum { IdVon = abfB.IdVon, IdNach = abfB.IdNach, Splitmodus = abfB.Splitmodus });
                }
            }
            finally
            {
                // The finally block closes the reader even when a read or Add throws.
                this.m_DB.Reader.Close();
            }
        }
    } // class
} // namespace
