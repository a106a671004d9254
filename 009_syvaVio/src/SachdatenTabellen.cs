/*
 * Reads attribute tables from a SQLite database opened read-only at EinSQLiteUDVPfad.
 * TabellenAusgeben maps ENums grouped by SDF layer to the tables that hold them.
 * BerichtNamenAusgeben lists the reports stored for one table id. BerichtDatenAusgeben runs a
 * stored report or a default query for a list of ENums and returns the rows as a DataTable. All
 * three share the DBSQLite field m_DbSIR3S and open a fresh connection on it; the private helpers
 * query through whichever connection is open. Input strings placed into SQL literals or names are
 * escaped by SqlText, SqlName or SqlZahlOderText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using SYVELIO;

namespace syvaVio
{

	public class SachdatenTabellen: IDisposable
    {
        #region Variablen

        private DBSQLite m_DbSIR3S = new DBSQLite();

        #endregion


        #region Eingabe Properties

        public string EinSQLiteUDVPfad { get; set; }

        #endregion

            
        #region Ausgabe Properties

        public string AusStatus { get; set; }

        #endregion

        
        #region Funktionen

        /// <summary>
        /// Doubles single quotes for use inside a '...' literal: O'x becomes O''x. Null stays null,
        /// which concatenation then turns into an empty string.
        /// </summary>
        private static string SqlText(string wert)
        {
            return wert?.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets for use inside a [ ] identifier: a]b becomes a]]b.
        /// </summary>
        private static string SqlName(string wert)
        {
            return wert?.Replace("]", "]]");
        }

        /// <summary>
        /// Whole numbers stay bare and everything else is quoted: "-42" stays -42, while "4.5" and
        /// O'x become '4.5' and 'O''x', and null gives ''. The anchor \z rejects a trailing newline
        /// that $ would let through.
        /// </summary>
        private static string SqlZahlOderText(string wert)
        {
            if (wert != null && Regex.IsMatch(wert, @"^-?[0-9]+\z"))
                return wert;
            return "'" + SqlText(wert) + "'";
        }

		/// <summary>
		/// Groups ENumListeEin by key (the SDF layer name) and asks _CyraRia:T_Elemente which TabId
		/// holds each group. For each distinct TabId/SDFName row it adds the TabId and that layer's
		/// quoted ENum list to TabIdAus. For example, ("A","5.1"), ("A","7") and ("B","9") give A →
		/// '5', '7' and B → '9'.
		/// </summary>
		public bool TabellenAusgeben(List<KeyValuePair<string, string>> ENumListeEin, List<KeyValuePair<string, string>> TabIdAus)
		{
			AusStatus = "ok";

            m_DbSIR3S.FehlerMeldungAusgeben = false;

			string sqlString;
			// FailIfMissing makes the connect fail for a nonexistent file instead of creating an
			// empty database.
			string connectionString = $"Data Source={EinSQLiteUDVPfad};FailIfMissing=true;Read Only=True";

            m_DbSIR3S.FehlerMeldungAusgeben = false;
			if (!m_DbSIR3S.Verbinden(connectionString))
            {
				AusStatus = m_DbSIR3S.AusStatus;
				return false;
			}

            Dictionary<string, StringBuilder> _dctENums = new Dictionary<string, StringBuilder>();

            StringBuilder sb = new StringBuilder();
            foreach (var kvp in ENumListeEin)
            {
                // Only the text before the first dot is kept: "123.4" yields "123", and a value
                // without a dot is kept whole.
                string ENum = Regex.Split(kvp.Value, @"\.")[0];
                // The first ENum of a key starts its list and later ones are appended after a
                // comma, so each key ends up with one IN list.
                if (!_dctENums.ContainsKey(kvp.Key))
                {
                    sb = new StringBuilder();
                    sb.Append("'" + SqlText(ENum) + "'");
                    _dctENums[kvp.Key] = sb;
                }
                else
                {
                    _dctENums[kvp.Key].Append(", '" + SqlText(ENum) + "'");
                }
            }

            sb = new StringBuilder();
            foreach (var kvp in _dctENums)
            {
                if (sb.Length != 0)
                    sb.Append("\n\nUNION\n\n");
                // The query has one SELECT per layer, joined by UNION; the outer DISTINCT removes
                // repeated TabId/SDFName pairs, and ORDER BY 1 sorts them by TabId.
                sb.Append($"SELECT TabId, SDFName FROM [_CyraRia:T_Elemente] WHERE SDFName = '{SqlText(kvp.Key)}' AND ENum IN ( {kvp.Value} )\n");
            }

            sqlString = $"SELECT DISTINCT TabId, SDFName \nFROM ( {sb.ToString()} ) \nORDER BY 1";

			if (!m_DbSIR3S.SQLAbfrage(sqlString))
            {
				AusStatus = m_DbSIR3S.AusStatus;
				return false;
			}

			while (m_DbSIR3S.Reader.Read())
            {
				string sTabelle = m_DbSIR3S.Reader[0].ToString();
				string sSdfLayer = m_DbSIR3S.Reader[1].ToString();

                // The row's SDFName picks its layer's ENum list, so a table found in two layers is
                // added twice, each time with that layer's list.
                TabIdAus.Add(new KeyValuePair<string, string>(sTabelle, _dctENums[sSdfLayer].ToString()));
			}

			m_DbSIR3S.Reader.Close();
           
            // The DBSQLite object is disposed but stays in the field; the other two public methods
            // assign a new one before querying.
            m_DbSIR3S.Dispose();
            return true;
		}



		/// <summary>
		/// BerichteAus is created before any return, so even on false it holds at least
		/// "&lt;Standard-Bericht&gt;". The stored report names for TabellenIdEin follow it, sorted
		/// by name.
		/// </summary>
		public bool BerichtNamenAusgeben(string TabellenIdEin, out List<string> BerichteAus)
		{
			AusStatus = "ok";

            BerichteAus = new List<string>();
            // Standard-Einträge
            BerichteAus.Add($"<Standard-Bericht>");

            // A new DBSQLite replaces the field, since TabellenAusgeben may already have disposed
            // the previous one.
            m_DbSIR3S = new DBSQLite();
			string connectionString = $"Data Source={EinSQLiteUDVPfad};FailIfMissing=true;Read Only=True";

            m_DbSIR3S.FehlerMeldungAusgeben = false;
            if (!m_DbSIR3S.Verbinden(connectionString))
            {
                AusStatus = m_DbSIR3S.AusStatus;
				return false;
			}


            m_DbSIR3S.FehlerMeldungAusgeben = false;
            List<KeyValuePair<string, string>> _lResult = new List<KeyValuePair<string, string>>();
            string sqlString = $@"SELECT Name, SQL
                                          FROM [_UDV:T_Vwg_AKS_Berichte]
                                          WHERE TabellenId = '{SqlText(TabellenIdEin)}'
                                          ORDER BY 1";
            if (!m_DbSIR3S.SQLAbfrage(sqlString))
            {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }

            // Alle Definitionene in Liste laden
            // Weil sonst Probleme mit DataReader!
            while (m_DbSIR3S.Reader.Read())
            {
                string _sName = m_DbSIR3S.Reader["Name"].ToString();
                sqlString = m_DbSIR3S.Reader["SQL"].ToString();

                _lResult.Add(new KeyValuePair<string, string>(_sName, sqlString));
            }

            m_DbSIR3S.Reader.Close();

            // Liste iterrieren
            foreach(KeyValuePair<string, string> _entry in _lResult)
            {
                // Suchstring ermitteln um zu schauen ob ENums verwendet werden
                // Es muessen hier zufaellige ENums eingesetzt werden, da die Liste
                // der ENums nachher erst ermittelt wird und sie sonst leer waere
                sqlString = _entry.Value.Replace("^ENumListe", "0");

                BerichteAus.Add(_entry.Key);

                m_DbSIR3S.Reader.Close();
            }


            return true;
        }


		/// <summary>
		/// Builds the ENum list and chooses the SQL: either the stored report BerichtNameEin with
		/// ^ENumListe replaced, or, for "&lt;Standard-Bericht&gt;", a SELECT * on table
		/// TabellenIdEin filtered on its ENum field or fields. DataTableAus stays null on every
		/// path that returns false.
		/// </summary>
		public bool BerichtDatenAusgeben(string TabellenIdEin, string BerichtNameEin, List<KeyValuePair<string,string>> ENumListeEin, out DataTable DataTableAus)
		{
			AusStatus = "ok";
            DataTableAus = null;

		    m_DbSIR3S.Dispose();
		    m_DbSIR3S = new DBSQLite();
            string connectionString = $"Data Source={EinSQLiteUDVPfad};FailIfMissing=true;Read Only=True";

            m_DbSIR3S.FehlerMeldungAusgeben = false;
            if (!m_DbSIR3S.Verbinden(connectionString))
            {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }


            //
            // ENumStr zusammenbauen
            //
            m_DbSIR3S.FehlerMeldungAusgeben = false;
            string sqlString;
            StringBuilder _sbENumStr = new StringBuilder();
            foreach (KeyValuePair<string, string> FeldEin in ENumListeEin)
            {
                string _sENum = Regex.Split(FeldEin.Value, @"\.")[0];
                if (_sbENumStr.Length != 0)
                    _sbENumStr.Append(", ");
                // Entries "12.0", "x.1" and "7" produce the list 12, 'x', 7.
                _sbENumStr.Append(SqlZahlOderText(_sENum));
            }


            if (BerichtNameEin != "<Standard-Bericht>")
            {
                sqlString = $@"SELECT SQL
	                                          FROM [_UDV:T_Vwg_AKS_Berichte]
	                                          WHERE TabellenId = '{SqlText(TabellenIdEin)}' AND Name = '{SqlText(BerichtNameEin)}'
	                                          ORDER BY 1";
                if (!m_DbSIR3S.SQLAbfrage(sqlString))
                {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }

                // Datensatz gefunden
                if (m_DbSIR3S.Reader.Read())
                {
                    // Every occurrence of ^ENumListe is replaced, so a stored "... IN
                    // (^ENumListe)" becomes "... IN (12, 'x')".
                    sqlString = m_DbSIR3S.Reader["SQL"].ToString().Replace("^ENumListe", _sbENumStr.ToString());

                    m_DbSIR3S.Reader.Close();
                }
                else
                {
                    // No report of that name exists for the table; false is returned while
                    // AusStatus is still "ok".
                    return false;
                }
            }
            else
            {
                // Each lookup returns the field's alias (or its name when no alias is set), ""
                // when FeldInfo finds no entry, or null after a query failure or exception.
                string _sENumFeldname = this.ENumFeldErmitteln(TabellenIdEin);
                string _sENumFeldname2 = this.ENumFeld2Ermitteln(TabellenIdEin);
                // When the second field is null or empty, only one field is filtered; otherwise a
                // row matches if either field is in the list.
                if (string.IsNullOrEmpty(_sENumFeldname2))
                    sqlString = $"SELECT * FROM [{SqlName(TabellenIdEin)}] \nWHERE [{SqlName(_sENumFeldname)}] IN ( {_sbENumStr}) \nORDER BY [_UDVSortierIndex]";
                else 
                    sqlString = $"SELECT * FROM [{SqlName(TabellenIdEin)}] \nWHERE [{SqlName(_sENumFeldname)}] IN ( {_sbENumStr}) \nOR [{SqlName(_sENumFeldname2)}] IN ( {_sbENumStr}) \nORDER BY [_UDVSortierIndex]";
            }

            try
            {
                SQLiteDataAdapter da = new SQLiteDataAdapter(sqlString, m_DbSIR3S.Verbindung);

                DataSet _dataSet = new DataSet();
                da.Fill(_dataSet, "UDVSachdaten");
                DataTableAus = _dataSet.Tables["UDVSachdaten"];

                da.Dispose();

                GC.Collect();
            }
            catch (Exception e)
            {
                AusStatus = e.Message + "\n\n" + e.StackTrace;
                return false;
            }
            return true;
        }

        /// <summary>
        /// private string ENumFeldErmitteln(string TabId)
        /// </summary>
        private string ENumFeldErmitteln(string TabId)
        {
            // Reads DALSAREX_ENumFeld for TabId from _UDV:T_Sachdaten_Tabellen and resolves it
            // through FeldInfo. If no row matches, the name stays "" and FeldInfo is asked about
            // an empty field name.
            string _FeldName = "";
            string _FeldAlias = "";
            string _FeldTyp = "";
            try
            {
                string sSQL = string.Format("SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SqlText(TabId));

                if (!m_DbSIR3S.SQLAbfrage(sSQL))
                    return null;

                SQLiteDataReader Reader = m_DbSIR3S.Reader;
                if (Reader.Read())
                {
                    _FeldName = Reader["DALSAREX_ENumFeld"].ToString().Trim();
                }
                Reader.Close();

                if (!this.FeldInfo(TabId, _FeldName, ref _FeldAlias, ref _FeldTyp))
                    return "";

                _FeldName = _FeldAlias;
            }
            catch (Exception _e)
            {
                MeldungsFenster.Zeigen(_e);
                // The exception is shown in a message window and then reported to the caller as
                // null.
                return null;
            }
            return _FeldName;
        }

        /// <summary>
        /// private string ENumFeld2Ermitteln(string TabId)
        /// </summary>
        private string ENumFeld2Ermitteln(string TabId)
        {
            // Same lookup as ENumFeldErmitteln, but for the column DALSAREX_ENum2Feld.
            string _FeldName = "";
            string _FeldAlias = "";
            string _FeldTyp = "";
            try
            {
                string sSQL = string.Format("SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SqlText(TabId));

                if (!m_DbSIR3S.SQLAbfrage(sSQL))
                    return null;

                SQLiteDataReader Reader = m_DbSIR3S.Reader;
                if (Reader.Read())
                {
                    _FeldName = Reader["DALSAREX_ENum2Feld"].ToString().Trim();
                }
                Reader.Close();

                if (!this.FeldInfo(TabId, _FeldName, ref _FeldAlias, ref _FeldTyp))
                    return "";

                _FeldName = _FeldAlias;
            }
            catch (Exception _e)
            {
                MeldungsFenster.Zeigen(_e);
                return null;
            }
            return _FeldName;
        }

        /// <summary>
        /// void FeldInfo(string TabId, string FeldName, ref string FeldAlias, ref string FeldTyp)
        /// </summary>
        private bool FeldInfo(string TabId, string FeldName, ref string FeldAlias, ref string FeldTyp)
        {
            string SQLAbfrage;

            // The CASE falls back to FeldName when FeldAlias is null or only blanks: FeldName
            // "ENR" with alias " " yields "ENR".
            SQLAbfrage = string.Format("SELECT CASE " +
                                 " WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName " +
                                 " ELSE FeldAlias END FeldAlias, FeldTyp" +
                                 " FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}'", SqlText(TabId), SqlText(FeldName));
            
            if (!m_DbSIR3S.SQLAbfrage(SQLAbfrage))
            {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }

            // Only the first matching row is read; on false the ref values keep what the caller
            // passed in.
            if (m_DbSIR3S.Reader.Read())
            {
                FeldAlias = m_DbSIR3S.Reader["FeldAlias"].ToString().Trim();
                FeldTyp = m_DbSIR3S.Reader["FeldTyp"].ToString().Trim();
                m_DbSIR3S.Reader.Close();
                return true;
            }

            return false;
        }
        #endregion


        #region IDisposable-Implementierung

        /// <summary>
        /// Runs from the finalizer through Dispose as well, so any error is swallowed.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DbSIR3S != null) m_DbSIR3S.Dispose();
            }
            catch (Exception) { }
        }


        public void Dispose()
        {
            Schliessen();
        }

		~SachdatenTabellen()
        {
            Dispose();
        }
        #endregion

    }
}
