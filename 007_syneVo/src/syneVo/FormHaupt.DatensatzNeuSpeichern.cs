/*
 * Saves the entries of the property grid as a new row and also serves several other handlers of
 * the main form. The save handler reads the table's columns and walks the grid entries in order.
 * For each entry it resolves display text to a stored key through reference SQL or hierarchical
 * SQL, formats the value for the active DBMS, and appends matching column and value lists. It then
 * runs the INSERT, the extra hierarchical statements, post-processing and checks in one
 * transaction on m_DB, and history in a second transaction on m_DBHist. Afterwards it refreshes
 * the tree and the grid. Other handlers log statements for certain tables to text files, run
 * special functions subject to a run interval, export the current row to Excel, blink a label, and
 * confirm closing while Excel exports are running.
 */
namespace syneVo
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Drawing;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Linq;
    using cvBRIDETEC;

    /// <summary>
    /// Zeigt die Hauptbildschirmmaske des UDev
    /// </summary>
    public partial class FormHaupt : Form
    {
        /// <summary>
        /// Eingabe in der Eigenschaftenliste abschließen und als neuen Datensatz speichern.
        /// </summary>
        /// <param name="sender">Button für neuen Datensatz</param>
        /// <param name="e">Ereignis für einen Click auf diesen Button</param>
        private void bnDatensatzOk_Click(object sender, EventArgs e)
        {
            // Verbindung zur Datenquelle des Datensatzes holen
            DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle);

            // sqlFelder and sqlWerte grow in parallel, comma-separated, one entry per kept field,
            // so the i-th column in the INSERT always pairs with the i-th value.
            string sqlInsert = "", sqlFelder = "",
                sqlWerte = "", feldName = "", feldWert = "",
                feldTyp = "", feldNameAndererDatensatz = "",
                hierSql = "", feldNameMitTrenner = "";
            // The key column name comes from the field map; each grid entry's resolved column name
            // is compared with it to recognise the key entry.
            string schluesselFeldName = ((FeldInfo)m_MapFeldInfo[m_TabellenInfo.SchluesselFeld]).FeldName;
            string schluesselWert = "";
            // Tells the block after the loop whether a key entry reached the INSERT; it stays
            // false for a Guid key, so the key is generated and appended there.
            bool fgSchluesselEingegeben = false;
            // Set only when the key field itself is resolved through reference SQL; when non-empty
            // it is used instead of schluesselWert for post-processing and history.
            string schluesselWertReferenz = "";

            // Texts that make a Boolean field true; they are compared with the lower-cased input,
            // so "1", "-1", "true" and "ja" give 1 and anything else gives 0.
            string[] trueValues = new[] {"ja", m_Dol.Ueb("UDV", "ja"), "Ja", m_Dol.Ueb("UDV", "Ja"), "true", "1", "-1"};

            // Alle Spalten der Tabelle in ein Set hängen, damit sie nicht immer wieder neu abgefragt werden müssen
            HashSet<string> tabellenSpalten = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // If the column list cannot be read, the method ends before any connection state or
            // transaction is touched.
            List<SYVELIO.DBFeldInfo> tabellenFelder = m_DB.Felder(m_TabellenInfo.TabelleMitTrenner);
            if (tabellenFelder == null)
                return;
            // The set ignores case, so a grid field whose name differs from the column only in
            // case still counts as a column.
            foreach (SYVELIO.DBFeldInfo info in tabellenFelder)
                tabellenSpalten.Add(info.Name);

            // Used only for history, which is written after the INSERT succeeds and only when
            // history is enabled for the table.
            List<FeldWertHist> felderMitWerten = new List<FeldWertHist>();  // Liste der Feldwerte, daraus wird der Datensatz in der Historie aufgebaut

            // When this returns false, the key typed into the grid is copied into
            // m_TabellenInfo.SchluesselWert further down.
            Boolean fgSchluesselGesetzt = this.SetzeTabellenSchluesselWert();
            // Stays empty unless a hierarchical reference SQL is split, so the loop over the parts
            // after the first one, run after the INSERT, then does nothing. It holds the parts of
            // the last such SQL handled.
            String[] sqlTeile = new string[0];
            // Alle Einträge aus der Eigenschaftenliste durchgehen
            foreach (PropertyGridEx.CustomProperty prop in EigFen.Item)
            {
                FeldInfo fi = prop.Tag as FeldInfo;  // Das FeldInfo-Objekt steht immer im Tag des Eintrags der Eigenschaftenliste
                feldName = fi.Name;
                feldNameAndererDatensatz = "";
                // Turns the grid name into the column name used for every comparison below. The
                // next call builds the delimited form that goes into the INSERT column list.
                FeldNameAusAlias(fi.Name, ref feldNameAndererDatensatz);
                feldNameMitTrenner = "";
                FeldNameMitTrennerAusAlias(fi.Name, ref feldNameMitTrenner);
                String s_CONTENT = string.Empty;
                if (prop.Type == typeof(byte[]))// wenn als Typ byte[] vorliegt, die Bytes in ihre hexadezimale Entsprechung (ohne Bindestriche) umwandeln
                    s_CONTENT = BitConverter.ToString((byte[])prop.Value).Replace("-", string.Empty);
                else
                    s_CONTENT = prop.Value.ToString().Trim();

                feldWert = s_CONTENT;
                // Key entry: its display value becomes schluesselWert before any reference lookup
                // can replace feldWert.
                if (feldNameAndererDatensatz == schluesselFeldName)
                {
                    schluesselWert = feldWert;
                    if (this.m_TabellenInfo.SchluesselFeld_Typ == "Guid") // Sonderfall Guid als Schlüssel: neuen Schlüssel erzeugen
                    {
                        // The grid value is discarded. The continue keeps the key out of the
                        // loop's column list, and the block after the loop appends it and assigns
                        // schluesselWert again.
                        schluesselWert = SYVELIO.Allgemein.SQLGuidListe(Guid.NewGuid().ToString());
                        fgSchluesselEingegeben = false;
                        continue;
                    }
                    if (fgSchluesselGesetzt == false)
                    {
                        this.m_TabellenInfo.SchluesselWert = schluesselWert;
                    }
                    fgSchluesselEingegeben = true;
                }
                else if (m_fgUdvMobil) // Sonderfall MobilUDV - nicht editierbare bzw. unsichtbare Felder überspringen
                {
                    // Only non-key entries are skipped in mobile mode, because this branch sits in
                    // the else of the key check.
                    if (fi.editierbar == false || fi.sichtbar == false)
                        continue;
                }

                // The mother-id column is never taken from the grid; it is appended once after the
                // loop from m_TabellenInfo.MutterIdWert.
                if (feldNameAndererDatensatz == this.m_TabellenInfo.MutterIdFeld)
                {
                    continue;
                }

                // An entry goes on only if it is a real column or has hierarchical SQL, whose
                // column name comes from that query's result schema.
                if (tabellenSpalten.Contains(feldNameAndererDatensatz) || !string.IsNullOrEmpty(fi.HierSQLRef))
                {
                    // The reference query must return the columns Schluessel and Wert. The first
                    // row whose Wert equals the typed text supplies the stored value; for example,
                    // typed "Nord" with a row Wert "Nord" and Schluessel "4" turns feldWert into
                    // "4".
                    if (fi.Referenz_SQL != "")
                    {
                        // Anzeigewert über das Referenz-SQL in den Schlüssel auflösen
                        string sql = this.AuswahlSqlErsetzeId(fi.Referenz_SQL, fi.IdKlausel, fi.Referenz_MutterIdKlausel);
                        // The main data source is remembered so it can be reconnected after a
                        // query against a different source.
                        String sq = m_TabellenInfo.DatenQuelle;
                        if (!string.IsNullOrWhiteSpace(fi.AbweichendeDatenquelle))
                        {
                            DatenQuelleVerbinden(fi.AbweichendeDatenquelle);
                        }
                        sql = PlatzhalterErsetzen(sql);
                        // A failed lookup ends the whole save; no transaction has begun yet, so
                        // nothing has been written.
                        if (!m_DB.SQLAbfrage(sql))
                        {
                            return;
                        }
                        DbDataReader temp = m_DB.Reader;
                        bool treffer = false;
                        while (temp.Read())
                        {
                            string klartext = temp["Schluessel"].ToString().Trim();
                            if (temp["Wert"].ToString().Trim() == feldWert)
                            {
                                feldWert = klartext;
                                if (feldNameAndererDatensatz == schluesselFeldName)
                                {
                                    schluesselWertReferenz = feldWert;
                                }
                                treffer = true;
                                break;
                            }
                        }
                        // The reader is closed before the connection is switched back and before
                        // m_DB is used again for later fields.
                        temp.Close();

                        if (!String.IsNullOrWhiteSpace(fi.AbweichendeDatenquelle))
                        {
                            DatenQuelleVerbinden(sq);
                        }

                        // When an editable field has no match, a message is shown and the value is
                        // emptied. An empty value is never added to the INSERT, so that column is
                        // left out; non-editable fields keep their display text.
                        if (treffer == false && fi.editierbar == true)
                        {
                            if (String.IsNullOrEmpty(feldWert))
                                SYVELIO.MeldungsFenster.Zeigen(String.Format(m_Dol.Ueb(@"Für das Feld '{0}' ist für eine leere Eingabe kein Schlüssel definiert"), feldName));
                            else
                                SYVELIO.MeldungsFenster.Zeigen(String.Format(m_Dol.Ueb(@"Für das Feld '{0}' ist für den Wert '{1}' kein Schlüssel definiert"), feldName, feldWert));
                            feldWert = "";
                        }
                    }
                    if (fi.HierSQLRef != "")
                    {
                        // Only the level-1 entry of a hierarchy produces a column value. Entries
                        // for other levels are skipped here, because their grid values only fill
                        // the placeholders below.
                        if (fi.HierStufe != 1)
                        {
                            continue;
                        }
                        // Rebuilt for each hierarchy: it maps each level number of hierarchy
                        // fi.HierName in this table to the current grid value of the field
                        // configured for that level.
                        this.m_MapHierStufen.Clear();
                        hierSql = "" +
                            @"
SELECT 
  stufe, 
  feldname 
FROM 
  t_sachdaten_felder_hierarchie 
WHERE 
      name = '" + fi.HierName + @"' 
  AND tabellenid = '" + this.m_TabellenInfo.Id + "' ";
                        if (m_DBPara.SQLAbfrage(hierSql) == false)
                            return;
                        while (m_DBPara.Reader.Read())
                        {
                            short iKey = Convert.ToInt16(m_DBPara.Reader["Stufe"]);
                            string feld = m_DBPara.Reader["FeldName"].ToString().Trim();
                            // The configured field name must exist in m_MapFeldInfo. Its grid
                            // entry is then found by a linear search over all entries by FeldInfo
                            // name.
                            FeldInfo fiH = (FeldInfo)this.m_MapFeldInfo[feld];
                            foreach (PropertyGridEx.CustomProperty propHier in EigFen.Item)
                            {
                                if (((FeldInfo)propHier.Tag).Name == fiH.Name)
                                {
                                    m_MapHierStufen[iKey] = propHier.Value.ToString().Trim();
                                    break;
                                }
                            }
                        }
                        m_DBPara.Reader.Close();
                        // definierten SQL-Teil der Hierarchie ausführen
                        try
                        {
                            hierSql = fi.HierSQLRef;
                            // The level values are passed in ascending level order, whatever order
                            // the query returned them in.
                            hierSql = ErsetzePlatzhalterInHierarchieSql(hierSql, m_MapHierStufen.OrderBy(k => k.Key).Select(kvp => kvp.Value));
                            // A line holding only '#' separates statements. The first part is the
                            // query that yields the value, and the rest run after the INSERT
                            // inside the same transaction; for example, "SELECT ...\n#\nUPDATE
                            // ..." yields two parts.
                            sqlTeile = Regex.Split(hierSql, @"^\s*#\s*$", RegexOptions.Multiline);
                            hierSql = sqlTeile[0];
                            if (!m_DB.SQLAbfrage(hierSql))
                                return;
                            // The result schema decides both the INSERT column and fi.FeldTyp; for
                            // example, System.Int32 becomes Int32, which selects the formatting
                            // below. With several columns, the last one wins.
                            using (DataTable tempHier = m_DB.Reader.GetSchemaTable())
                            {
                                foreach (DataRow temp2 in tempHier.Rows)
                                {
                                    feldNameAndererDatensatz = temp2["ColumnName"].ToString();
                                    feldNameMitTrenner = FeldNameMitTrenner(feldNameAndererDatensatz);
                                    feldTyp = temp2["DataType"].ToString();
                                    fi.FeldTyp = feldTyp.Replace("System.", "");
                                }
                            }

                            // The value is taken from the first column of the result. Zero rows
                            // give an empty value, so the column is left out, and more than one
                            // row aborts the save.
                            long iCount = 0;
                            while (m_DB.Reader.Read())
                            {
                                feldWert = m_DB.Reader[0].ToString().Trim();
                                iCount++;
                            }
                            m_DB.Reader.Close();
                            if (iCount == 0)
                            {
                                feldWert = "";
                            }
                            else if (iCount > 1)
                            {
                                SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", @"hierarchisches Referenz_SQL darf nicht mehr als einen Wert liefern!"));
                                return;
                            }
                        }
                        catch (Exception err)
                        {
                            // Any exception in the hierarchy step aborts the save before the
                            // transaction begins.
                            SYVELIO.MeldungsFenster.Zeigen(err);
                            return;
                        }
                    }
                    // Validation uses the grid name and the resolved value; a failure stops the
                    // save before anything is written.
                    if (!FeldWertValidieren(feldName, feldWert))
                    {
                        return;
                    }

                    // The history entry keeps the resolved but unquoted value and the real column
                    // name.
                    FeldWertHist feldWertHist = new FeldWertHist();
                    feldWertHist.m_FeldName = feldNameAndererDatensatz;
                    feldWertHist.m_FeldWert = feldWert;
                    feldWertHist.m_FeldTyp = fi.FeldTyp;

                    // Prüfen, ob dieses Feld bereits in der Liste für die Historie steht
                    bool skippen = false;
                    // A column already in the history list is not added a second time, so the
                    // first occurrence is kept.
                    foreach (FeldWertHist ruckSackElement in felderMitWerten)
                    {
                        if (ruckSackElement.m_FeldName == feldNameAndererDatensatz)
                        {
                            if (System.String.IsNullOrWhiteSpace(feldWertHist.m_FeldWert))
                            {
                                feldWertHist.m_FeldWert = feldWert;
                            }
                            skippen = true;
                            break;
                        }
                    }
                    if (!skippen)
                        felderMitWerten.Add(feldWertHist);

                    // Feldwerte entsprechend dem Datentyp der Felder aufbereiten
                    if (feldWert != "")
                    {
                        // The formatted value becomes a literal in the INSERT text, so each type
                        // gets the literal syntax the active DBMS expects. Types not listed are
                        // inserted as they are.
                        switch (fi.FeldTyp)
                        {
                            case "String":
                            case "Object":
                            case "Uri":
                                // Text values are passed through AlsTextFuerSql and wrapped in
                                // single quotes.
                                feldWert = "'" + SYVELIO.Erweiterungen.AlsTextFuerSql(feldWert) + "'";
                                break;
                            case "Guid":
                                feldWert = SYVELIO.Allgemein.SQLGuidListe(feldWert);
                                break;
                            case "Boolean":
                                // For example, "Ja" becomes "ja", which matches, so the value is
                                // 1, while "nein" gives 0. Postgres receives the quoted form '1'
                                // or '0'.
                                if (trueValues.Contains(feldWert.ToLower()))
                                {
                                    feldWert = "1";
                                }
                                else
                                {
                                    feldWert = "0";
                                }
                                if (m_DBMS == DBMS.Postgres)
                                {
                                    feldWert = "'" + feldWert + "'";
                                }
                                break;
                            // Jet gets CDATE, SQLite a parsed value, SQL Server CONVERT, and every
                            // other DBMS to_date with the pattern DD.MM.YYYY.
                            case "DateTime":
                                if (m_DBMS == DBMS.Jet)
                                {
                                    feldWert = @"CDATE('" + SYVELIO.Erweiterungen.AlsTextFuerSql(feldWert) + "')";
                                }
                                else if (m_DBMS == DBMS.SQLite)
                                {
                                    DateTime lDate = SYVELIO.DatumsHelfer.GibDatum(feldWert);
                                    // GibDatum returning default(DateTime) is treated as a parse
                                    // failure and ends the save.
                                    if (lDate == default(DateTime))
                                    {
                                        SYVELIO.MeldungsFenster.Zeigen(String.Format(m_Dol.Ueb("UDV", @"Konnte {0} nicht als Datum interpretieren"), feldWert));
                                        return;
                                    }

                                    // The "u" pattern gives "yyyy-MM-dd HH:mm:ss" with a trailing
                                    // Z, which is trimmed off.
                                    feldWert = String.Format("'{0}'", lDate.ToString("u").TrimEnd(new char[]{'Z'}));
                                }
                                else if (m_DBMS == DBMS.SQLServer)
                                {
                                    feldWert = @"CONVERT(DATETIME,'" + SYVELIO.Erweiterungen.AlsTextFuerSql(feldWert) + "')";
                                }
                                else
                                {
                                    feldWert = "to_date( '" + SYVELIO.Erweiterungen.AlsTextFuerSql(feldWert) + "', 'DD.MM.YYYY')";
                                }
                                break;
                            case "Double":
                            case "Single":
                            case "Decimal":
                                // A decimal comma becomes a point; for example, "3,5" becomes 3.5.
                                feldWert = feldWert.Replace(",", ".");
                                break;
                            case "Byte[]":
                                // The value is the hex text built from byte[] above. SQLite gets
                                // an x'…' literal and other DBMS the '\X…' form.
                                feldWert = (m_DBMS == DBMS.SQLite) 
                                    ? 
                                    "x'" + feldWert.Replace("-", string.Empty) + "'" 
                                    : 
                                    "'\\X" + feldWert.Replace("-", string.Empty) + "'";
                                break;
                        }
                        // Column and value are appended together, which keeps the two lists
                        // aligned.
                        if (sqlFelder != "") sqlFelder += ", ";
                        sqlFelder += feldNameMitTrenner;
                        if (sqlWerte != "") sqlWerte += ", ";
                        sqlWerte += feldWert;
                    }
                }
            }

            // The mother id is added only when it is set and the table really has that column. Jet
            // quotes the column name with backticks and other DBMS with double quotes.
            if (m_TabellenInfo.MutterId != "" && tabellenSpalten.Contains(m_TabellenInfo.MutterIdFeld))
            {
                if (sqlFelder != "") sqlFelder += ", ";
                if (m_DBMS == DBMS.Jet)
                {
                    sqlFelder += ("`" + m_TabellenInfo.MutterIdFeld + "`");
                }
                else
                {
                    sqlFelder += ("\"" + m_TabellenInfo.MutterIdFeld + "\"");
                }
                if (sqlWerte != "") sqlWerte += ", ";
                // The type name is matched by a case-insensitive regex, so a name such as
                // "System.String" also counts as text.
                if (Regex.IsMatch(this.m_TabellenInfo.MutterIdFeld_Typ, @"String|Object|Uri", RegexOptions.IgnoreCase))
                {
                    sqlWerte += "'" + SYVELIO.Erweiterungen.AlsTextFuerSql(this.m_TabellenInfo.MutterIdWert) + "'";
                }
                else if (Regex.IsMatch(this.m_TabellenInfo.MutterIdFeld_Typ, @"Guid", RegexOptions.IgnoreCase))
                {
                    sqlWerte += SYVELIO.Allgemein.SQLGuidListe(this.m_TabellenInfo.MutterIdWert);
                }
                else
                {
                    sqlWerte += this.m_TabellenInfo.MutterIdWert;
                }
            }

            // falls kein Wert als Schlüssel eingegeben wurde, bei Guid-Schlüsseln einen erzeugen, sofern das Schlüsselfeld noch nicht im SQL steht
            if (!fgSchluesselEingegeben && this.m_TabellenInfo.SchluesselFeld_Typ == "Guid" && sqlFelder.Split(',').Contains(this.m_TabellenInfo.SchluesselFeldMitTrenner) == false)
            {
                if (sqlFelder != "") sqlFelder += ", ";
                sqlFelder += this.m_TabellenInfo.SchluesselFeldMitTrenner;
                if (sqlWerte != "") sqlWerte += ", ";
                schluesselWert = SYVELIO.Allgemein.SQLGuidListe(Guid.NewGuid().ToString());
                sqlWerte += schluesselWert;
            }
            sqlInsert = String.Format(
"INSERT INTO {0}\n( {1} )\nVALUES( {2} )",
this.m_TabellenInfo.TabelleMitTrenner, sqlFelder, sqlWerte);

            // The INSERT, the extra hierarchical statements, post-processing and checks share one
            // transaction; any failure rolls all of them back.
            m_DB.TransaktionBeginnen();

            if (m_DB.SQLAktion(sqlInsert) == false)
            {
                m_DB.TransaktionAbbrechen();
                return;
            }
            // A statement is logged only after it succeeds.
            UDV_Auditing(sqlInsert, this.m_TabellenInfo);

            // weitere, per '#' abgetrennte Anweisungen des hierarchischen Referenz-SQL ausführen
            foreach (string weiteresSql in sqlTeile.Skip(1))
            {
                if (m_DB.SQLAktion(weiteresSql) == false)
                {
                    m_DB.TransaktionAbbrechen();
                    return;
                }
                UDV_Auditing(weiteresSql, this.m_TabellenInfo);
            }

            // Post-processing receives the key resolved through reference SQL if there is one,
            // otherwise the typed or generated key.
            if (!DatensatzNeuNachbereiten(string.IsNullOrEmpty(schluesselWertReferenz) ? schluesselWert : schluesselWertReferenz))
            {
                m_DB.TransaktionAbbrechen();
                return;
            }

            // The check runs inside the open transaction, so returning false undoes the INSERT.
            if (!SachdatenPruefen(DBAktion.Insert, schluesselWert, false, null))
            {
                m_DB.TransaktionAbbrechen();
                return;
            }

            String s_DS_HISTO_UUID = "";
            // History uses its own connection and transaction. It writes one statement per
            // collected field, all under one transaction id, and m_NrTransaktionHist counts them.
            // On any failure both transactions are rolled back.
            if (this.m_TabellenInfo.Historisierung_aktiv == true)
            {
                // Guid.ToString() without a format has hyphens and no braces, so removing them
                // leaves 32 upper-case hex characters.
                this.m_IdTransaktionHist = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                s_DS_HISTO_UUID = m_IdTransaktionHist;
                m_DBHist.TransaktionBeginnen();
                foreach (FeldWertHist feldWertHist in felderMitWerten)
                {
                    // Incremented before each statement is built, so the first field gets number
                    // 1; reset to 0 when the history block ends or fails.
                    this.m_NrTransaktionHist++;
                    String HistoSql = this.GibHistorisierungsSQL(
                        this.m_TabellenInfo.DatenQuelle,
                        this.m_TabellenInfo.Tabelle, this.m_TabellenInfo.Id, feldWertHist.m_FeldName, "", feldWertHist.m_FeldWert, feldWertHist.m_FeldTyp,
                        String.IsNullOrEmpty(schluesselWertReferenz) ? schluesselWert : schluesselWertReferenz, "", "Einfügen", "manuell");

                    if (string.IsNullOrWhiteSpace(HistoSql))
                    {
                        this.m_DBHist.TransaktionAbbrechen();
                        this.m_DB.TransaktionAbbrechen();
                        SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", @"Historisierungs SQL fehlerhaft!"));
                        return;
                    }

                    // Stays set to the record key while the history statements run and is cleared
                    // at the end or on failure.
                    this.m_SchluesselFeldWertHist = String.IsNullOrEmpty(schluesselWertReferenz) ? schluesselWert : schluesselWertReferenz;

                    if (!this.m_DBHist.SQLAktion(HistoSql))
                    {
                        this.m_SchluesselFeldWertHist = "";
                        this.m_IdTransaktionHist = "";
                        this.m_NrTransaktionHist = 0;

                        this.m_DBHist.TransaktionAbbrechen();
                        this.m_DB.TransaktionAbbrechen();

                        SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", @"Historisierung fehlgeschlagen!"));

                        return;
                    }
                }

                // History is committed before the main transaction, which is committed only after
                // the special functions run.
                m_DBHist.TransaktionBeenden();

                if (!String.IsNullOrWhiteSpace(this.m_TabellenInfo.SonderfunktionenNachHistorisierung))
                {
                    SonderfunktionenAusfuehren(m_TabellenInfo.SonderfunktionenNachHistorisierung);
                }

                this.m_SchluesselFeldWertHist = "";
                this.m_IdTransaktionHist = "";
                this.m_NrTransaktionHist = 0;
            }

            // Commits the INSERT and all statements in the same transaction.
            m_DB.TransaktionBeenden();

            // Ist ein Ordner in der Baumstruktur ausgewählt, diesen neu aufklappen
            TreeNode tmp = BaumStruktur.SelectedNode;
            if (tmp != null)
            {
                // The node's Tag is expected to hold a BaumStrukturKnotenInfo. Expanding a folder
                // node re-runs the expand handler so its children are reloaded.
                if ((tmp.Tag as BaumStrukturKnotenInfo).Art == BaumStrukturKnotenInfo.eArt.Ordner)
                {
                    tmp.Expand();
                    BaumStruktur_AfterExpand(null, new TreeViewEventArgs(tmp));
                    BaumStruktur.Refresh();
                }
            }

            // Leaves new-record mode. The table's cache entry is dropped so the grid reloads from
            // the database and positions on the new key.
            this.DatensatzNeuEinstellen(false);
            m_tabellenCache.Remove(m_TabellenInfo.Id);
            this.DataGridFuellen(schluesselWert, true);

            // The current row is selected before the post-insert functions run.
            if (string.IsNullOrWhiteSpace(this.m_TabellenInfo.FunktionNachDatensatzNeu) == false)
            {
                DatensatzMarkieren();
                SonderfunktionenAusfuehren(m_TabellenInfo.FunktionNachDatensatzNeu);
            }

            // Labels every history row of this transaction with the table label and the record
            // label. This uses its own history transaction, after the grid has been refilled.
            if (!string.IsNullOrWhiteSpace(s_DS_HISTO_UUID))
            {
                String ut = string.Format("UPDATE {0} SET BEZEICHNER_DATENSATZ = '{1}' WHERE ID_TRANSAKTION = '{2}'",
                    m_TabellenInfo.Tabelle_Historisierung,
                    SYVELIO.Erweiterungen.AlsTextFuerSql(this.m_TabellenInfo.Bezeichner + ": " + this.m_TabellenInfo.BezeichnerWert),
                    s_DS_HISTO_UUID);

                m_DBHist.TransaktionBeginnen();
                if (!m_DBHist.SQLAktion(ut))
                {
                    m_DBHist.TransaktionAbbrechen();
                    SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", @"Historisierung fehlgeschlagen!"));
                    return;
                }
                m_DBHist.TransaktionBeenden();
            }
        }

        /// <summary>
        /// Appends the statement and a line with GO to a per-day file under Protokolle in the
        /// current directory, named Year_Month_Day without leading zeros. Only the rights table id
        /// and ids starting with "Systemhaus" are logged, and write errors are ignored so logging
        /// never stops a save.
        /// </summary>
        private void UDV_Auditing(String sQL, TabellenInfo tabinf)
        {
            // Protokollierung bestimmter Tabellen in Textdateien
            if(tabinf.Id == "Verwaltung > UDV > Rechte")
            {
                try
                {
                    File.AppendAllText(
                        Directory.GetCurrentDirectory() + "\\Protokolle\\T_Vwg_Rechte\\" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + "T_Vwg_Rechte.txt",
                        sQL + Environment.NewLine + " GO " + Environment.NewLine
                        );
                }
                catch { }
            }
            else if (tabinf.Id.StartsWith("Systemhaus"))
            {
                try
                {
                    File.AppendAllText(
                        Directory.GetCurrentDirectory() + "\\Protokolle\\Systemhaus\\" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + "Systemhaus_Aufgaben.txt",
                        sQL + Environment.NewLine + " GO " + Environment.NewLine
                        );
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs a semicolon-separated list of functions in order, each trimmed and gated by its run
        /// interval. The first failure shows a message, returns false and skips the rest; otherwise
        /// the result is true.
        /// </summary>
        public bool SonderfunktionenAusfuehren(string funktionen)
        {
            foreach (string funktion in funktionen.Split(';').Select(f => f.Trim()))
            {
                bool fgWiederAusfuehren = this.SonderfunktionVorLadenDerTabelleWiederAusfuehren(funktion);
                if (fgWiederAusfuehren)
                {
                    // The run time is stored before the function runs, under the same key the
                    // interval check reads, so a failed run also counts as the last run.
                    if (m_DBParaKunde.Verbindung.State == System.Data.ConnectionState.Open)
                        DiensteAllgemein.FormParaSchreiben(this, m_DBParaKunde, $@"Letzte Laufzeit SonderfunktionVorLadenDerTabelle ""{m_TabellenInfo.Id} - {funktion}""", DateTime.Now.ToString(), null);
                    Sonderfunktionen sf = new Sonderfunktionen(this, funktion, this.pbSQLite, this.lbProgressBar);
                    if (!sf.Ausfuehren())
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Fehler beim Ausführen der Funktion: " + funktion);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Prüft anhand der letzten Laufzeit und des eingestellten Intervalls, ob die Sonderfunktion erneut ausgeführt werden soll.
        /// </summary>
        /// <param name="sonderfunktion"></param>
        private bool SonderfunktionVorLadenDerTabelleWiederAusfuehren(string sonderfunktion)
        {
            // Without an open parameter connection, or without a stored time that parses, the
            // function always runs.
            if (this.m_DBParaKunde.Verbindung.State != System.Data.ConnectionState.Open)
                return true;
            string letzteLaufzeit = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, $@"Letzte Laufzeit SonderfunktionVorLadenDerTabelle ""{m_TabellenInfo?.Id} - {sonderfunktion}""", null);
            if (!DateTime.TryParse(letzteLaufzeit, out var letzterLauf))
                return true;
            // "Einmalig nach Programmstart" runs only when today's date is later than the date of
            // the last run, so at most once per day. "Stündlich" runs once more than an hour has
            // passed: with a last run at 10:00 it gives false at 10:59 and true at 11:01. Every
            // other setting always runs.
            switch (m_TabellenInfo.SonderfunktionenVorLadenDerTabelleIntervall)
            {
                case "Einmalig nach Programmstart":
                    return DateTime.Now.Date > letzterLauf.Date;
                case "Stündlich":
                    return DateTime.Now > letzterLauf.AddHours(1);
                case "Jedes mal":
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Ruft die Standardfunktion auf, sollte für die aktive Tabelle eine definiert worden sein.
        /// </summary>
        /// <param name="sender">DataGrid-Objekt</param>
        /// <param name="e">Event vom Click auf eine Zelle</param>
        private void Standardsonderfunktion(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The default function runs on every call, with no interval check; a failure only
            // shows a message.
            String fr = m_TabellenInfo.Standardsonderfunktion;
            if (!string.IsNullOrWhiteSpace(fr))
            {
                Sonderfunktionen SF = new Sonderfunktionen(this, fr, this.pbSQLite, this.lbProgressBar);
                if (!SF.Ausfuehren())
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Ausführen der Funktion: " + fr);
                }
            }
        }

        private bool DatensatzMarkieren()
        {
            // Selects the row of the current cell and returns false when no cell is current.
            if (this.m_DataGrid.CurrentCell == null)
                return false;
            this.m_DataGrid.Rows[m_DataGrid.CurrentCell.RowIndex].Selected = true;
            return true;
        }

        private void bnDatensatzVerwerfen_Click(object sender, EventArgs e)
        {
            // The remembered row is taken and the field is cleared before the property grid is
            // refilled from that row.
            DatensatzNeuEinstellen(false);
            DataGridViewRow t = this.m_DgvZeileInEigFen;
            m_DgvZeileInEigFen = null;
            EigFen_Fuellen(t, false);
        }

        /// <summary>
        /// Schreibt den aktuellen Datensatz in ein neues Excel-Arbeitsblatt
        /// </summary>
        /// <param name="sender">Excel-Button</param>
        /// <param name="e">Ereignis Click</param>
        private void bnExcelEigFen_Click(object sender, EventArgs e)
        {
            // iZI is the next sheet row. dgvGroup records which groups already have a header row.
            int iZI = 1;
            String sCont = "";
            String sTabN = "";
            Dictionary<String, int> dgvGroup = new Dictionary<String, int>();

            // Wenn gar kein Datensatz ausgewählt ist, wird Excel gar nicht erst geöffnet
            if (m_DgvZeileInEigFen == null)
                return;

            // The sheet title comes from the selected tree node, or else from the first root node;
            // with no nodes there is no export.
            TreeNode node = this.BaumStruktur.SelectedNode;
            if (node != null)
                sTabN = node.Text;
            else if (this.BaumStruktur.Nodes.Count > 0)
                sTabN = this.BaumStruktur.Nodes[0].Text;
            else
                return;

            // Über das Standardprogramm für xls prüfen, ob Excel installiert ist
            Boolean fgExcelIns = false;

            // Excel counts as installed when the file name of the default program for xls contains
            // "excel", in any case.
            if (Regex.IsMatch(Path.GetFileName(SYVELIO.Datei.GibStandardProgramm("xls", false, false)), "excel", RegexOptions.IgnoreCase))
                    fgExcelIns = true;

            if (fgExcelIns == false)
            {
                SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb(@"MS Excel nicht installiert!"), @"UDV");
                return;
            }
            try
            {
                Excel.Application appExcel = new Excel.Application();

                appExcel.Workbooks.Add(Excel.XlSheetType.xlWorksheet);

                Excel._Worksheet pWSheet = appExcel.ActiveSheet as Excel._Worksheet;
                pWSheet.Name = SYVELIO.Excel.TabNameZulaessig(sTabN);

                pWSheet.Cells[iZI, 1] = sTabN;
                Excel.Range exr =
                    pWSheet.Range[SYVELIO.Excel.ZellenName(iZI, 1), SYVELIO.Excel.ZellenName(iZI, 1)];
                exr.HorizontalAlignment = Excel.Constants.xlLeft;
                exr.Interior.ColorIndex = 41;
                exr.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
                exr.Font.ColorIndex = 2;
                exr.Font.Name = "Arial";
                exr.Font.Size = 20;
                exr.Font.Bold = true;

                // The title is in row 1 and row 2 stays empty, so fields start at row 3.
                iZI += 2;
                // hole für den Datensatz das Tabellenschema
                string strSql = string.Format("SELECT FeldGruppe, FeldName FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' AND sichtbar = true ORDER BY FeldGruppe, FeldIndex, FeldName", this.m_TabellenInfo.Id);
                if (this.m_fgBasisVersion)
                    strSql = string.Format("SELECT FeldGruppe, FeldName FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' AND sichtbar = true AND NOT UnsichtbarBasisversion = true ORDER BY FeldGruppe, FeldIndex, FeldName", this.m_TabellenInfo.Id);

                if (!m_DBPara.SQLAbfrage(strSql))
                    return;

                var temp = m_DBPara.Reader;
                while (temp.Read())
                {
                    String s_FeldGruppe = temp["FeldGruppe"].ToString().Trim();
                    String s_FeldName = temp["FeldName"].ToString().Trim();
                    FeldInfo feld = (FeldInfo)this.m_MapFeldInfo[s_FeldName];
                    // The value is read from the shown grid row by field name, and a missing value
                    // becomes an empty cell.
                    sCont = (String)this.m_DataGridZeile[feld.Name];
                    if (sCont == null) sCont = "";

                    if (feld.FeldTyp == "Boolean")
                    {
                        // The patterns are not anchored, so any text containing "1", such as "10",
                        // shows as Ja. Text matching neither pattern shows empty.
                        if (Regex.IsMatch(sCont, @"true|1|-1", RegexOptions.IgnoreCase))
                            sCont = m_Dol.Ueb("UDV", "Ja");
                        else if (Regex.IsMatch(sCont, @"false|0", RegexOptions.IgnoreCase))
                            sCont = m_Dol.Ueb("UDV", "Nein");
                        else
                            sCont = "";
                    }
                    else if (feld.FeldTyp == "DateTime" &&
                        sCont.Length > 10)
                        sCont = sCont.Substring(0, 10);

                    // The first time a group appears, one row is skipped and a bold header is
                    // written. For example, at iZI 3 the header goes to row 4, the field to row 5,
                    // and the next row is 6.
                    if (!dgvGroup.ContainsKey(s_FeldGruppe))
                    {
                        dgvGroup.Add(s_FeldGruppe, iZI);

                        iZI++;
                        pWSheet.Cells[iZI, 1] = s_FeldGruppe;
                        exr = pWSheet.Range[SYVELIO.Excel.ZellenName(iZI, 1), SYVELIO.Excel.ZellenName(iZI, 1)];
                        exr.HorizontalAlignment = Excel.Constants.xlLeft;
                        exr.Font.Name = "Arial";
                        exr.Font.Size = 14;
                        exr.Font.Bold = true;

                        iZI++;
                    }
                    // Column A holds the field name, B its value and C the description in small
                    // italics.
                    pWSheet.Cells[iZI, 1] = feld.Name;
                    pWSheet.Cells[iZI, 2] = sCont;
                    exr = pWSheet.Range[SYVELIO.Excel.ZellenName(iZI, 1), SYVELIO.Excel.ZellenName(iZI, 2)];
                    exr.HorizontalAlignment = Excel.Constants.xlLeft;
                    exr.Font.Name = "Arial";
                    exr.Font.Size = 12;

                    pWSheet.Cells[iZI, 3] = feld.FeldBeschreibung;
                    exr = pWSheet.Range[SYVELIO.Excel.ZellenName(iZI, 3), SYVELIO.Excel.ZellenName(iZI, 3)];
                    exr.HorizontalAlignment = Excel.Constants.xlLeft;
                    exr.Font.Name = "Arial";
                    exr.Font.Size = 9;
                    exr.Font.Italic = true;

                    iZI++;
                }
                temp.Close();

                // Columns and rows are auto-fitted over A1 to column C of the last row. Excel is
                // then shown and left open to the user.
                exr = pWSheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(iZI, 3)];
                exr.Columns.AutoFit();
                exr.Rows.AutoFit();

                appExcel.Visible = true;
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
            }
        }

        /// <summary>
        /// Lässt die Beschriftung der Eigenschaftenliste blinken, solange ein neuer Datensatz angelegt werden kann
        /// </summary>
        /// <param name="sender">Timer</param>
        /// <param name="e">Timer-Ereignis</param>
        [System.Diagnostics.DebuggerStepThrough]
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The label toggles between black and blue only while the new-record button is
            // enabled; otherwise it keeps its current colour.
            if (this.bnDatensatzNeu.Enabled == true)
            {
                if (this.labelEigFen.ForeColor == Color.Black)
                    this.labelEigFen.ForeColor = Color.Blue;
                else
                    this.labelEigFen.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Event: User hat UDV geschlossen. UDV beenden.
        /// </summary>
        /// <param name="sender">Hauptmaske für die UDV</param>
        /// <param name="e">Form-Closing</param>
        private void FormHaupt_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With no Excel exports running, the form closes at once. Otherwise the user must
            // confirm, and answering No cancels the close.
            if (m_AnzahlExcelExports < 1)
            {
                this.UDVSchliessen(e.CloseReason);
            }
            else
            {
                DialogResult r = MessageBox.Show("Es werden noch Excel-Exporte ausgeführt. Wenn Sie die UDV jetzt beenden werden diese Exporte abgebrochen!\r\n\r\nSind Sie sicher, dass Sie die UDV beenden möchten?",
                    @"Excel einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (r == DialogResult.Yes)
                    this.UDVSchliessen(e.CloseReason);
                else
                    e.Cancel = true;
            }
        }
    }
}
