/*
 * Runs stored check queries against the main database. Queries are read from
 * t_verwaltung_pruefungen. Each can be narrowed to the rows selected in the main grid by rewriting
 * a [^Klausel:...] marker in its text. The queries are then handed, with the connection string, to
 * FormPrjRÜVKontrollen, which is shown without blocking.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using syneVo;

namespace PrjRÜV
{
    public class Kontrollen
    {
        FormHaupt m_FormHaupt;
        public Kontrollen(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// InvalidOperationException signals an empty selection whose message was already shown, so
        /// it is ignored; other errors, such as a missing clause or a duplicate name, are
        /// displayed. The method returns true on every path.
        /// </summary>
        public bool KontrollenDurchfuehren(bool mitEinschraenkung, bool autoAusfuehren)
        {
            try
            {
                string sCon = m_FormHaupt.m_DB.VerbindungsString;
                FormPrjRÜVKontrollen kontrollForm = new FormPrjRÜVKontrollen();
                kontrollForm.ConnectionStringRuev = sCon;
                kontrollForm.Abfragen = this.KontrollenGibSQLs(mitEinschraenkung, autoAusfuehren);
                kontrollForm.Show();

            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
            }


            return true;
        }

        private Dictionary<string, string> KontrollenGibSQLs(bool mitEinschraenkung, bool autoAusfuehren)
        {
            using (OleDbConnection oleCon = new OleDbConnection(m_FormHaupt.m_DB.VerbindungsString))
            {
                using (OleDbCommand oleCmd = oleCon.CreateCommand())
                {

                    // The positional ? is filled from the single parameter below, so only checks
                    // whose auto_ausfuehren equals the flag are loaded.
                    string sql = @"
SELECT 
  bezeichner, 
  abfrage 
FROM 
  t_verwaltung_pruefungen 
WHERE 
  auto_ausfuehren = ? 
order by 
  bezeichner ";

                    oleCmd.CommandText = sql;

                    oleCmd.Parameters.AddWithValue("auto_ausfuehren", autoAusfuehren);

                    oleCon.Open();
                    using (OleDbDataReader orPruefungNamen = oleCmd.ExecuteReader())
                    {
                        Dictionary<string, string> Abfragen = new Dictionary<string, string>();
                        while (orPruefungNamen.Read())
                        {
                            string sBezeichner = orPruefungNamen["bezeichner"].ToString();
                            string sAbfrage = orPruefungNamen["abfrage"].ToString();

                            // A null result means the key column is not in the grid while
                            // restricting; that check is reported and left out. A duplicate
                            // bezeichner makes Add throw and ends the whole load.
                            sAbfrage = this.KontrollenGibIds(mitEinschraenkung, sAbfrage);
                            if (string.IsNullOrEmpty(sAbfrage))
                            {
                                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kann Abfrage '{0}' nicht ausführen", sBezeichner));
                            }
                            else
                            {
                              Abfragen.Add(sBezeichner, sAbfrage);
                            }
                        } // while (orPruefungNamen.Read())
                        return Abfragen;
                    } // using (OleDbDataReader orPruefungNamen = oleCmd.ExecuteReader())
                } // using (OleDbCommand oleCmd = oleCon.CreateCommand())
            } // using (OleDbConnection oleCon = new OleDbConnection())            
        }

        /// <summary>
        /// Clause syntax is [^Klausel:&lt;bedingung&gt;[&lt;column&gt;]&lt;suffix&gt;], with no [
        /// inside bedingung or suffix. Example: WHERE 1=1 [^Klausel: AND id IN ([Id])] with
        /// selected ids 4 and 7 becomes WHERE 1=1 AND id IN (4, 7); without restriction the whole
        /// marker is removed.
        /// </summary>
        private string KontrollenGibIds(bool mitEinschraenkung, string sql)
        {
            DataGridViewSelectedRowCollection auffaelligkeitsZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

            if (mitEinschraenkung && auffaelligkeitsZeilen.Count == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz aus");
                throw new InvalidOperationException();
            }


            string sFiedlName = string.Empty;
            Regex regKlausel = new Regex(@"\[\^Klausel:(?<bedingung>[^[]+)\[(?<spaltenname>\w+)\](?<bedingungSuffix>[^[]+)\]");
            // The doubled braces survive string.Format as the group references ${bedingung} and
            // ${bedingungSuffix} around the id list; the empty pattern simply deletes the marker.
            string sPattern = mitEinschraenkung ? @"${{bedingung}}{0}${{bedingungSuffix}}" : string.Empty;
            Match matchErgebnis = regKlausel.Match(sql);
            if (matchErgebnis.Success)
            {
                // Only the first clause's column decides which grid column supplies the ids, but
                // Replace rewrites every clause with the same list.
                sFiedlName = matchErgebnis.Groups["spaltenname"].Value;                
            }
            else
            {
                // A query without a clause is fine for an unrestricted run but an error when
                // restricting.
                if (mitEinschraenkung)
                {
                    throw new Exception(string.Format("Bitte überprüfen Sie die Klausel der Bedingung: \n{0}", sql));
                }
                return sql;
            }


            int iIdIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, sFiedlName, true);
            // Key-Spalte nicht im Grid sichtbar oder ganz ausgeblendet
            // entweder hinzufügen oder abfrage deaktivieren
            if (iIdIndex == -1)
            {
                return mitEinschraenkung ? null : regKlausel.Replace(sql, sPattern);
            }

            StringBuilder auffaelligkeitsIdForSql = new StringBuilder();
            foreach (DataGridViewRow zeile in auffaelligkeitsZeilen)
            {
                string wrapperAnfang = string.Empty;
                string wrapperEnde = string.Empty;

                // Guid values are wrapped in braces, strings in single quotes with inner quotes
                // doubled; other types such as numbers go in bare.
                switch (zeile.Cells[iIdIndex].ValueType.Name)
                {
                    case "Guid":
                        wrapperAnfang = "{";
                        wrapperEnde = "}";
                        break;
                    case "String":
                        wrapperAnfang = wrapperEnde = "'";
                        break;
                }
                auffaelligkeitsIdForSql.AppendFormat("{1}{0}{2}, ",
                                            zeile.Cells[iIdIndex].Value.ToString().Replace("'", "''"),
                                             wrapperAnfang,
                                             wrapperEnde);
            }

            // Drops the trailing comma and space after the last id.
            if (auffaelligkeitsIdForSql.Length > 0)
            {
                auffaelligkeitsIdForSql.Remove(auffaelligkeitsIdForSql.Length - 2, Math.Min(2, auffaelligkeitsIdForSql.Length));
            }

            return regKlausel.Replace(sql, string.Format(sPattern, auffaelligkeitsIdForSql.ToString()));
        }
    }
}
