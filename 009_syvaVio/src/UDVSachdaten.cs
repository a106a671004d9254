using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SYVELIO;

namespace syvaVio
{
    /// <summary>
    /// Klasse zur Verwaltung der Sachdaten, die in UDV-Sachdatentabellen gespeichert sind.            <BR></BR>
    /// Hier werden nur Zugriffe mit SQLite unterstützt.                                                <BR></BR>
    /// Diese Klasse enthält:                                                                           <BR></BR>
    /// Die Methode Ausgeben(RechteGruppe) zur Ausgabe der Sachdaten-Spalten von einer Tabelle.         <BR></BR>
    /// Die Eigenschaften EinSQLitePfad, EinUDVTabId, EinUDVMutterIdWert, AusStatus und AusDataTable.   <BR></BR>
    /// </summary>
    public class UDVSachdaten : IDisposable
    {
        /// <summary>
        /// Each instance owns one SQLite connection, opened read-only by Ausgeben and released in
        /// Schliessen when the instance is disposed or finalized.
        /// </summary>
        DBSQLite m_DBSQLite = new DBSQLite();

        //Eigenschaften 
        /// <summary>
        /// Pfad zur SQLite-Datei, in der die Sachdaten liegen
        /// muss beim Aufruf der Methode belegt sein     <BR></BR>
        /// </summary>
        public string EinSQLitePfad { get; set; }
        /// <summary>
        /// TabellenId der Sachdaten in der SQLite-Datei
        /// muss beim Aufruf der Methode belegt sein     <BR></BR>
        /// </summary>
        public string EinUDVTabId { get; set; }
        /// <summary>
        /// Wert des Mutterschlüssels zur TabellenId der Sachdaten in der SQLite-Datei
        /// muss beim Aufruf der Methode belegt sein     <BR></BR>
        /// </summary>
        public string EinUDVMutterIdWert { get; set; }

        /// <summary>
        /// ok, wenn die Methode erfolgreich ist
        /// ansonsten Fehlerbeschreibung
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// enthält die gelesenen Zeilen der Sachdaten
        /// </summary>
        public DataTable AusDataTable { get; set; }
        /// <summary>
        /// Sachdaten von der Tabelle mit der ID "EinUDVTabId" und dem Mutterschlüssel "EinUDVMutterIdWert" in die DataTable "AusDataTable" einlesen
        /// </summary>
        /// 
        /// <param name="RechteGruppeEin">
        /// Name der RechteGruppe, für die sichtbare Felder bestimmt werden sollen
        /// maximal 50 Zeichen
        /// </param>
        /// <returns>
        /// true:
        /// - Sachdaten zum Argument "EinUDVTabId" gelesen und in die DataTable "AusDataTable" geschrieben
        /// false:
        /// - Fehler beim Lesen der Sachdaten (Details in AusStatus)
        /// </returns>
        public Boolean Ausgeben(String RechteGruppeEin)
        {
            // Every call starts from "ok", so a message from an earlier call does not remain; each
            // failure path overwrites it with its own text.
            AusStatus = "ok";
            m_DBSQLite.FehlerMeldungAusgeben = false;
            Boolean ok;
            String SQL = null;

            // SQLite-Datei öffnen ======================================================
            string SQLiteConString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
            m_DBSQLite.FehlerMeldungAusgeben = false;
            ok = m_DBSQLite.Verbinden(SQLiteConString);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            //Liste mit regulären Ausdrücken für zu maskierende Felder erstellen
            List<String> AlaseAusblenden = new List<String>();
            // The group name and table id go into the query as string literals, so single quotes
            // are doubled first: O'Neil becomes 'O''Neil'. A null value is treated as an empty
            // string.
            SQL = String.Format(
                @"SELECT 
                                 fga.FeldGruppenMuster

                                FROM
                                 [_UDV:T_Vwg_AKS_Rechte_Gruppen] rg,
                                 [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] fga

                                WHERE
                                 rg.id = fga.id_Rechtegruppe
                                 AND rg.GruppenName = '{0}'
                                 AND fga.TabellenId = '{1}'",
                                (RechteGruppeEin ?? "").Replace("'", "''"), (EinUDVTabId ?? "").Replace("'", "''"));
            // A failed pattern query is not an error here: the list stays empty and no field group
            // is hidden.
            ok = m_DBSQLite.SQLAbfrage(SQL);
            if (ok)
            {
                while (m_DBSQLite.Reader.Read())
                {
                    String FeldGruppeMuster = m_DBSQLite.Reader[0].ToString();
                    AlaseAusblenden.Add(FeldGruppeMuster);
                }
                m_DBSQLite.Reader.Close();
            }

            //zur Darstellen der Sachdaten-Tabelle alle sichtbaren Felder der Tabelle ermitteln
            SQL = String.Format(
@"SELECT 
 FeldGruppe,
 FeldIndex, 
 CASE 
  WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName 
  ELSE FeldAlias 
 END FeldAlias 
FROM 
 [_UDV:T_Sachdaten_Felder] 
WHERE 
 TabellenId = '{0}' 
 and sichtbar = 1 
ORDER BY 
 1, 2",
                                (EinUDVTabId ?? "").Replace("'", "''"));
            // Rows come sorted by FeldGruppe and then FeldIndex, so the column order of the result
            // follows group and index. The alias is used where one is set, otherwise the field
            // name.
            ok = m_DBSQLite.SQLAbfrage(SQL);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }


            //Felder (nicht die Gruppen) filtern
            StringBuilder builder = new StringBuilder();
            while (m_DBSQLite.Reader.Read())
            {
                String FeldGruppe = m_DBSQLite.Reader[0].ToString();

                bool aliasAusblenden = false;
                // Each pattern is a case-insensitive regular expression that is not anchored, so
                // "adr" hides both "Adresse" and "Lieferadresse". One match is enough to hide the
                // field. A pattern that is not valid regex syntax throws here, before the try
                // block.
                foreach (String regulargex in AlaseAusblenden)
                {
                    if (Regex.IsMatch(FeldGruppe, regulargex, RegexOptions.IgnoreCase))
                    {
                        aliasAusblenden = true;
                        break;
                    }
                }
                if (!aliasAusblenden)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(", ");
                    }
                    // Column 2 is the alias, so the result columns carry the alias names. They are
                    // quoted as identifiers.
                    builder.Append(
                        SQLiteName(m_DBSQLite.Reader[2].ToString().Trim()));
                }
            }
            m_DBSQLite.Reader.Close();
            // If every field is hidden or none is visible, Felder is empty. The data query then
            // cannot run, and the catch block returns false.
            String Felder = builder.ToString();

            //Mutterschlüssel-Feld und -Wert und Bezeichner-Feld ermitteln
            String MutterIdFeld = "";
            String BezeichnerFeld = "";
            String BezeichnerFeld_Typ = "";
            SQL = String.Format(@"SELECT MutterIdFeld FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", (EinUDVTabId ?? "").Replace("'", "''"));
            ok = m_DBSQLite.SQLAbfrage(SQL);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            if (m_DBSQLite.Reader.Read())
            {
                MutterIdFeld = m_DBSQLite.Reader[0].ToString();
                m_DBSQLite.Reader.Close();
            }
            SQL = String.Format(@"SELECT FeldAlias, FeldTyp FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}' ", (EinUDVTabId ?? "").Replace("'", "''"), MutterIdFeld.Replace("'", "''"));
            ok = m_DBSQLite.SQLAbfrage(SQL);
            if (!ok)
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }
            if (m_DBSQLite.Reader.Read())
            {
                BezeichnerFeld = m_DBSQLite.Reader[0].ToString();
                BezeichnerFeld_Typ = m_DBSQLite.Reader[1].ToString();
                m_DBSQLite.Reader.Close();
            }
            // If the mother key field has no alias, or has no row in the field table, the raw
            // field name is used in the WHERE clause.
            if (BezeichnerFeld == "")
            {
                BezeichnerFeld = MutterIdFeld;
            }
            // Unless the field type contains "String" or "Guid", the value is bound as a number so
            // the comparison is numeric. "0042" becomes 42L and "3.5" becomes 3.5. "3,5" fails
            // both parses under the invariant culture and stays text.
            object MutterIdParameter = EinUDVMutterIdWert ?? "";
            // The match is case-sensitive and unanchored. An empty type, which happens when no
            // field row was found, takes the numeric path.
            if (!Regex.IsMatch(BezeichnerFeld_Typ, @"String|Guid"))
            {
                long ganzzahl;
                double zahl;
                if (Int64.TryParse(EinUDVMutterIdWert, NumberStyles.Integer, CultureInfo.InvariantCulture, out ganzzahl))
                {
                    MutterIdParameter = ganzzahl;
                }
                else if (Double.TryParse(EinUDVMutterIdWert, NumberStyles.Float, CultureInfo.InvariantCulture, out zahl))
                {
                    MutterIdParameter = zahl;
                }
            }


            //Daten ermitteln
            SQL = String.Format(
@"SELECT {0}
FROM 
 {1}
WHERE 
 {2} = @MutterIdWert
ORDER BY 
 [_UDVSortierindex]",
Felder,
                                SQLiteName(EinUDVTabId),
                                SQLiteName(BezeichnerFeld));

            try
            {
                //Data Adapter erstellen
                SQLiteCommand cmdSQLite = new SQLiteCommand(SQL, m_DBSQLite.Verbindung);
                // The key value is bound as a parameter. Only identifiers are placed into the SQL
                // text, each quoted by SQLiteName.
                cmdSQLite.Parameters.AddWithValue("@MutterIdWert", MutterIdParameter);
                SQLiteDataAdapter daSQLite = new SQLiteDataAdapter(cmdSQLite);
                DataSet ds = new DataSet();

                //DataTable dem Data Set hinzufügen
                daSQLite.Fill(ds, "UDVSachdaten");
                // The result table is named "UDVSachdaten", and its columns are named after the
                // selected aliases.
                AusDataTable = ds.Tables["UDVSachdaten"];

                //Adapter schließen
                daSQLite.Dispose();
                cmdSQLite.Dispose();

                GC.Collect();

                return true;
            }
            catch (Exception ex)
            {
                // The stack trace follows the message after a blank line.
                AusStatus = ex.Message + "\n\n" + ex.StackTrace;
                return false;
            }

        }
        /// <summary>
        /// Quotes a name as an SQLite identifier and doubles any inner double quotes. my"tab
        /// becomes "my""tab", and null becomes "".
        /// </summary>
        private static String SQLiteName(String name)
        {
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }
        /// <summary>
        /// Exceptions from closing are swallowed, so neither Dispose nor the finalizer ever throws.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DBSQLite != null)
                    m_DBSQLite.Dispose();
            }
            catch (Exception)
            {
            }
        }
        public void Dispose()
        {
            Schliessen();
        }
        /// <summary>
        /// The finalizer runs the same cleanup, so an instance that is never disposed releases its
        /// connection when it is collected.
        /// </summary>
        ~UDVSachdaten()
        {
            Dispose();
        }

    }   //class

}   //namespace
