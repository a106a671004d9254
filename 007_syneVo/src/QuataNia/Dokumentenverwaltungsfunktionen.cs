using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Dokumentenverwaltung in einer Datenquelle ("DokuVwg > Datenquelle"): die Tabelle T_Dokumente
    /// anlegen und die Einträge aus der Access-Dokumentenverwaltung ("DokuVwg > MdbPfad") übernehmen.
    /// </summary>
    public class Dokumentenverwaltungsfunktionen
    {
        private FormHaupt m_FormHaupt;

        /// <summary>
        /// Die Spalten von T_Dokumente mit ihrem Typ (Text, Zahl, Datum).
        /// </summary>
        private static readonly string[,] Spalten =
        {
            { "DokuId", "Zahl" }, { "Ordner", "Text" }, { "Bezeichnung", "Text" }, { "DateiName", "Text" }, { "ErstelltAm", "Datum" },
            { "ErfasstAm", "Datum" }, { "ErfasstVon", "Text" }, { "Bemerkung", "Text" }, { "DateiPfadOri", "Text" }, { "UDVVerweis", "Text" },
            { "UDVSchluesselFeld", "Text" }, { "UDVSchluesselWert", "Text" }, { "ObjektBezeichner", "Text" }, { "UDVTabId", "Text" },
            { "UDVBezeichnerPfad", "Text" }, { "Aufnahmedatum", "Datum" }
        };

        public Dokumentenverwaltungsfunktionen(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        private bool DatenquellePruefen()
        {
            if (!m_FormHaupt.m_fgDokuAlternativ || string.IsNullOrWhiteSpace(m_FormHaupt.m_DokuVwgDatenquelle))
            {
                MeldungsFenster.Zeigen("Es ist keine Datenquelle für die Dokumentenverwaltung verbunden (Parameter 'DokuVwg > Datenquelle')!");
                return false;
            }
            return true;
        }

        private bool TabelleVorhanden()
        {
            syneVo.DBFactory db = m_FormHaupt.m_DBDokuAlternativ;
            db.FehlerMeldungAusgeben = false;
            bool fgVorhanden = db.SQLAbfrage("SELECT COUNT(*) FROM T_Dokumente");
            if (fgVorhanden)
                db.Reader.Close();
            db.FehlerMeldungAusgeben = true;
            return fgVorhanden;
        }

        /// <summary>
        /// Die Anweisung zum Anlegen von T_Dokumente im DBMS der Datenquelle.
        /// </summary>
        internal static string GibCreateTableSQL(DBMS Dbms)
        {
            List<string> Felder = new List<string>();
            for (int i = 0; i < Spalten.GetLength(0); i++)
            {
                string Typ;
                if (Spalten[i, 1] == "Zahl")
                    Typ = Dbms == DBMS.Oracle ? "NUMBER" : "BIGINT";
                else if (Spalten[i, 1] == "Datum")
                    Typ = Dbms == DBMS.Oracle ? "DATE" : Dbms == DBMS.SQLServer ? "DATETIME" : "TIMESTAMP";
                else
                    Typ = Dbms == DBMS.Oracle ? "VARCHAR2(4000)" : "VARCHAR(4000)";
                Felder.Add(Spalten[i, 0] + " " + Typ + (i == 0 ? " PRIMARY KEY" : ""));
            }
            return string.Format("CREATE TABLE T_Dokumente ({0})", string.Join(", ", Felder));
        }

        public bool TabellenErzeugenAusfuehren()
        {
            if (!DatenquellePruefen())
                return false;
            if (TabelleVorhanden())
            {
                MeldungsFenster.Zeigen(string.Format("Die Tabelle T_Dokumente ist in der Datenquelle '{0}' bereits vorhanden.", m_FormHaupt.m_DokuVwgDatenquelle));
                return true;
            }
            if (!m_FormHaupt.m_DBDokuAlternativ.SQLAktion(GibCreateTableSQL(m_FormHaupt.m_DBMSDoku)))
                return false;
            MeldungsFenster.Zeigen(string.Format("Die Tabelle T_Dokumente wurde in der Datenquelle '{0}' angelegt.", m_FormHaupt.m_DokuVwgDatenquelle));
            return true;
        }

        /// <summary>
        /// Übernimmt alle Einträge der Access-Dokumentenverwaltung, deren DokuId in der Datenquelle noch
        /// fehlt, in einer Transaktion.
        /// </summary>
        public bool DatenMigrierenAusfuehren()
        {
            if (!DatenquellePruefen())
                return false;
            if (!TabelleVorhanden())
            {
                MeldungsFenster.Zeigen("Die Tabelle T_Dokumente fehlt in der Datenquelle. Bitte zuerst 'DokuVwg: Tabellen erzeugen' ausführen!");
                return false;
            }

            string Mdb = m_FormHaupt.m_DokuVwgMdb;
            if (string.IsNullOrWhiteSpace(Mdb))
                m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref Mdb, false);
            if (!string.IsNullOrWhiteSpace(Mdb) && !Regex.IsMatch(Mdb, @"^\\|:"))
                Mdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Mdb));
            if (string.IsNullOrWhiteSpace(Mdb) || !File.Exists(Mdb))
            {
                MeldungsFenster.Zeigen(string.Format("Die Access-Dokumentenverwaltung wurde nicht gefunden: '{0}' (Parameter 'DokuVwg > MdbPfad')", Mdb));
                return false;
            }

            int Anzahl = 0;
            try
            {
                using (new WarteMausZeiger(m_FormHaupt))
                {
                    DataTable Quelle = new DataTable();
                    using (OleDbConnection mdb = new OleDbConnection(Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Mdb)))
                    {
                        mdb.Open();
                        using (OleDbCommand cmd = new OleDbCommand("SELECT * FROM T_Dokumente", mdb))
                        using (OleDbDataReader r = cmd.ExecuteReader())
                            Quelle.Load(r);
                    }

                    using (DatenbankZugriff Ziel = new DatenbankZugriff(m_FormHaupt))
                    {
                        HashSet<string> Vorhanden = new HashSet<string>();
                        foreach (DataRow row in Ziel.Abfrage("SELECT DokuId FROM T_Dokumente").Rows)
                            Vorhanden.Add(Convert.ToString(row[0]));

                        List<string> Namen = new List<string>();
                        List<string> Platzhalter = new List<string>();
                        for (int i = 0; i < Spalten.GetLength(0); i++)
                        {
                            Namen.Add(Spalten[i, 0]);
                            Platzhalter.Add("@p" + i);
                        }
                        string Insert = string.Format("INSERT INTO T_Dokumente ({0}) VALUES ({1})", string.Join(", ", Namen), string.Join(", ", Platzhalter));

                        Ziel.TransaktionBeginnen();
                        foreach (DataRow row in Quelle.Rows)
                        {
                            if (Vorhanden.Contains(Convert.ToString(row["DokuId"])))
                                continue;
                            object[] Werte = new object[Spalten.GetLength(0)];
                            for (int i = 0; i < Werte.Length; i++)
                                Werte[i] = Quelle.Columns.Contains(Spalten[i, 0]) ? row[Spalten[i, 0]] : null;
                            Ziel.Ausfuehren(Insert, Werte);
                            Anzahl++;
                        }
                        Ziel.TransaktionBeenden();
                    }
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(string.Format("Die Dokumente konnten nicht übernommen werden!\r\n\r\n{0}", ex.Message));
                return false;
            }

            MeldungsFenster.Zeigen(string.Format("{0} Dokument(e) in die Datenquelle '{1}' übernommen.", Anzahl, m_FormHaupt.m_DokuVwgDatenquelle));
            return true;
        }
    }
}
