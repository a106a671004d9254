/*
 * Keeps numbered scenarios of changed attribute values in a SQLite file and compares them with
 * base values read from a second database opened through OLE DB. Every public method resets
 * AusStatus to "ok" and calls Init first. Init connects both databases once, creates the SQLite
 * tables when the file is new, and caches column metadata and choice lists in two dictionaries
 * that the lookups and checks later depend on. Objects come in as a PowerFactory_ENum and are
 * resolved to a DGS table and id through cvOnline_Ids. Failures return false, null or 0, with the
 * reason left in AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;
using SYVELIO.FdoDienste;


namespace syvaVio.PowerFactory
{
	public class Szenarien : IDisposable
	{
		#region Inner Classes

		/// <summary>
		/// One row of _cvSzenarien. Nummer is the key that every scenario query filters on; the
		/// GUID primary key is created on insert and is not held here.
		/// </summary>
		public class SzenarioInfo
		{
			/// <summary>
			/// Must be greater than zero for SzenarioErstellenOderAktualisieren to accept it.
			/// </summary>
			public int Nummer;
			public String Beschreibung;
			public String erstellt_von;
			/// <summary>
			/// Only year, month and day are written; the time of day is dropped when the row is
			/// stored.
			/// </summary>
			public DateTime erstellt_am;
		}

		/// <summary>
		/// Result of resolving a PowerFactory_ENum through cvOnline_Ids; when no row matches, the
		/// defaults ("" and -1) remain.
		/// </summary>
		public class DGSObjektInfo
		{
			public int DGS_Id;
			public String DGS_Tabelle = "";
			public String cvObjektBezeichner = "";
			public int PowerFactory_ENum = -1;
		}

		/// <summary>
		/// One visible row of cvOnline_Metadaten as loaded by Init, grouped under Tabelle_Name in
		/// m_MetadatenMap.
		/// </summary>
		public class AttributMetadatum
		{
			/// <summary>
			/// Key in m_MetadatenMap; for rows from a Typ% table, Init rewrites it to the element
			/// table name so they are grouped with that table's own columns.
			/// </summary>
			public string Tabelle_Name = "";
			/// <summary>
			/// Table the value is actually read from: equal to Tabelle_Name for direct columns, the
			/// original Typ% name for columns reached through typ_id.
			/// </summary>
			public string Tabelle_Ori = "";
			public string Spalte_Name = "";
			public string Spalte_Typ = "";
			public int    Spalte_Groesse;
			public string Spalte_Alias = "";
			public int    Spalte_Index;
			/// <summary>
			/// Stays false when the column is NULL; SzenarioWertSetzen refuses to store values for
			/// such attributes.
			/// </summary>
			public bool   editierbar;
			public string Einheit_DGS;
			public string Einheit_CyraRia = "";
			/// <summary>
			/// Defaults to 1 here, but Init sets it to 0 whenever the column is empty, so a loaded
			/// metadatum without a factor has 0, not 1.
			/// </summary>
			public double Einheit_Umrechenfaktor = 1;
			/// <summary>
			/// Name of a list in m_MetadatenAuswahlMap; "" means the attribute has free input.
			/// </summary>
			public string Auswahl        = "";
			/// <summary>
			/// SQL condition that is placed after "SELECT 1 WHERE"; ^W and '^W' mark where the
			/// entered value goes.
			/// </summary>
			public string Validierung    = "";
			public string Beschreibung   = "";

			/// <summary>
			/// ObjektAttributeAusgeben replaces this with the list stored in m_MetadatenAuswahlMap,
			/// so every metadatum with the same Auswahl then holds the same list instance.
			/// </summary>
			public List<MetadatenAuswahl> AuswahlListe = new List<MetadatenAuswahl>();
		}

		/// <summary>
		/// Schluessel is the value stored in the DGS, Wert the display text; base values are
		/// translated from Schluessel to Wert, and scenario input is matched against Wert.
		/// </summary>
		public class MetadatenAuswahl
		{
			public string Schluessel = "";
			public string Wert = "";
		}

		/// <summary>
		/// One attribute of one object as shown for editing: Wert_Bestand comes from the DGS
		/// (translated through the choice list when there is one), Wert_Szenario from the scenario,
		/// or "" when the scenario has no value.
		/// </summary>
		public class ObjektAttribut
		{
			public AttributMetadatum Metadatum;
			public string Spalte = "";
			public string Spalten_Alias = "";
			public string Wert_Bestand = "";
			public string Wert_Szenario = "";
		}
		/// <summary>
		/// One row of _cvSzenarienMassnahmen, enriched with the matching metadatum (null if none)
		/// and with fields from cvOnline_Ids (defaults if that lookup finds no row).
		/// </summary>
		public class SzenarioMassnahme
		{
			public AttributMetadatum Metadatum;
			public int PowerFactory_ENum;
			public string DGS_Tabelle = "";
			/// <summary>
			/// Held as text here, while DGSObjektInfo holds the same id as an int.
			/// </summary>
			public string DGS_Id = "";
			public string Spalte = "";
			public string Wert_Szenario = "";
			public string Wert_Bestand = "";
			public String cvObjektBezeichner = "";
			/// <summary>
			/// Geometry text from cvOnline_Ids; GrafikErzeugen picks the feature class by whether
			/// it contains "POINT".
			/// </summary>
			public String WKT = "";
		}

        public class Lastfall
        {
            public string Name;
            public double Lastfaktor = 1;
        }

        public class FarbDefinition
        {
            public int Nummer;
            public String Titel;
            public double WertVon;
            public double WertBis;
            public String Farbe;
            public String Beschreibung;
        }

        public class ErgebnisVariable
        {
            public String tablename;
            public String resultname;
            public String unit;
            public String description;
            public String SYVELIO_Beschreibung;
            public string SYVELIO_PowerFactory_Objekt;
            public int SYVELIO_SortierIndex;
        }

        /// <summary>
        /// InsertDataRow carries a whole row to insert; the other fields describe a single
        /// attribute update by table, id, attribute name, value and value type.
        /// </summary>
        public class APIAufruf
        {
            public string Funktion;
            public string PowerFactory_TabellenName;
            public string PowerFactory_Id;
            public string UpdateAttributName;
            public string UpdateAttributWert;

            public eDatenTyp UpdateAttributWertTyp;

            public DataRow InsertDataRow;
        }

        public class MassnahmenInfo
        {
            public string Tabelle;
            public string PowerFactory_Id;
            public string Spalte;
            public string Wert_Szenario;
        }

        #endregion
        #region Instanzvariablen

        /// <summary>
        /// Set only at the very end of a successful Init, so a failed Init is repeated in full,
        /// connections included, on the next call.
        /// </summary>
        private bool m_fgInit = false;

        /// <summary>
        /// Either "ok" or the message of the last failure; each public method overwrites it at
        /// entry.
        /// </summary>
        public string AusStatus { get; set; }

        public string m_DGS_Mdb_Pfad;
        public string m_Szenarien_Db3_Pfad;

		private FdoDienste.FdoProvider m_FdoProvider = FdoDienste.FdoProvider.SQLite;

		/// <summary>
		/// Base data connection; Init connects it with a Jet OLE DB string, and its Reader is used
		/// as an OleDbDataReader.
		/// </summary>
		private DB         m_DbDGS       = new DB();
		/// <summary>
		/// Scenario store; its rows are read while m_DbDGS runs inner lookups, so each connection
		/// keeps its own open Reader.
		/// </summary>
		private DBSQLite   m_DbSzenarien = new DBSQLite();


        /// <summary>
        /// Filled once by Init: Tabelle_Name to that table's visible columns, in Spalte_Index
        /// order.
        /// </summary>
        private Dictionary<String, List<AttributMetadatum>>             m_MetadatenMap        = new Dictionary<String, List<AttributMetadatum>>();
        /// <summary>
        /// Filled once by Init: choice list name to its entries, ordered by display text Wert.
        /// </summary>
        private Dictionary<String, List<MetadatenAuswahl>> m_MetadatenAuswahlMap = new Dictionary<String, List<MetadatenAuswahl>>();


        #endregion

        /// <summary>
        /// Only stores the two paths; nothing is opened until the first public method calls Init.
        /// </summary>
        public Szenarien(String DGSMdbPfadEin, String SzenarienDb3PfadEin)
		{

            m_DGS_Mdb_Pfad       = DGSMdbPfadEin;
            m_Szenarien_Db3_Pfad = SzenarienDb3PfadEin;

            AusStatus = "ok";
		}

        /// <summary>
        /// Returns every scenario, highest number first, or null with AusStatus set when Init or
        /// the query fails.
        /// </summary>
        public List<SzenarioInfo> SzenarienAusgeben()
        {
            AusStatus = "ok";

            if (!Init())
            {
                return null;
            }

            var szenarioInfoListeAus = new List<SzenarioInfo>();

            var SzenarienSQL = @"
SELECT
 Nummer,
 Beschreibung,
 erstellt_von,
 erstellt_am
FROM
 _cvSzenarien
ORDER BY
 Nummer desc
";

            if (!m_DbSzenarien.SQLAbfrage(SzenarienSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return null;
            }

            while (m_DbSzenarien.Reader.Read())
            {
                var szenarioInfo = new SzenarioInfo();
          
                szenarioInfo.Nummer         = Convert.ToInt32( m_DbSzenarien.Reader["Nummer"] );
                szenarioInfo.Beschreibung   = m_DbSzenarien.Reader["Beschreibung"].ToString();
                szenarioInfo.erstellt_von   = m_DbSzenarien.Reader["erstellt_von"].ToString();
                // A NULL erstellt_am makes Convert.ToDateTime throw instead of producing a value.
                szenarioInfo.erstellt_am    = Convert.ToDateTime(m_DbSzenarien.Reader["erstellt_am"]);

                szenarioInfoListeAus.Add(szenarioInfo);
            }
            m_DbSzenarien.Reader.Close();

            return szenarioInfoListeAus;
        }

        /// <summary>
        /// Inserts the scenario when no row has its Nummer, otherwise updates description, author
        /// and date of that row; Nummer itself is never changed.
        /// </summary>
        public bool SzenarioErstellenOderAktualisieren(SzenarioInfo SzenarioEin)
        {
            AusStatus = "ok";

            if (!Init())
            {
                return false;
            }

            // Zero and negative numbers are rejected before any SQL runs.
            if (SzenarioEin.Nummer <= 0)
            {
                AusStatus = "Szenario besitzt keine gültige Nummer!";
                return false;
            }
 
            bool fgExistiert = false;
            string SzenarioPruefungSQL = string.Format(
@"
SELECT
 1
FROM
 _cvSzenarien
WHERE
 Nummer = {0}
",
SzenarioEin.Nummer);
            if (!m_DbSzenarien.SQLAbfrage(SzenarioPruefungSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }
            // A returned row means the number is taken, so the update branch is used.
            if (m_DbSzenarien.Reader.Read())
            {
                fgExistiert = true;
                m_DbSzenarien.Reader.Close();
            }


            string BearbeitungsSQL;

            if (!fgExistiert)
            {
                // A new GUID becomes Pk; the date is written zero-padded, so month 3 and day 7
                // become "-03-07" after the year.
                BearbeitungsSQL = string.Format(
@"
	INSERT INTO _cvSzenarien
	( Pk, Nummer, Beschreibung, erstellt_von, erstellt_am )
	VALUES( '{0}', {1}, '{2}', '{3}', '{4}-{5:00}-{6:00}' )
	",
Guid.NewGuid().ToString(),
SzenarioEin.Nummer,
SQLWert(SzenarioEin.Beschreibung),
SQLWert(SzenarioEin.erstellt_von),
SzenarioEin.erstellt_am.Year,
SzenarioEin.erstellt_am.Month,
SzenarioEin.erstellt_am.Day
);
            }
            else
            {
                // The existing Pk is kept, so measures that point to this scenario through
                // id_szenario stay attached.
                BearbeitungsSQL = string.Format(
@"
	UPDATE _cvSzenarien
	SET
     Beschreibung = '{0}',
     erstellt_von = '{1}',
     erstellt_am = '{2}-{3:00}-{4:00}'
    WHERE
     Nummer = {5}
	",
SQLWert(SzenarioEin.Beschreibung),
SQLWert(SzenarioEin.erstellt_von),
SzenarioEin.erstellt_am.Year,
SzenarioEin.erstellt_am.Month,
SzenarioEin.erstellt_am.Day,
SzenarioEin.Nummer
);
            }


            if (!m_DbSzenarien.SQLAktion(BearbeitungsSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }
         
           
            return true;
        }

        /// <summary>
        /// Resolves the ENum to a DGS object, reads the base value of every visible column of its
        /// table, adds the scenario value where one exists, and returns everything keyed by column
        /// alias, sorted by that key.
        /// </summary>
        public SortedDictionary<String, ObjektAttribut> ObjektAttributeAusgeben(int SzenarioNummerEin, string PowerFactory_ENum_Ein, out DGSObjektInfo DGSObjektInfoAus)
        {
            AusStatus = "ok";

            DGSObjektInfoAus = new DGSObjektInfo();

            if (!Init())
            {
                return null;
            }


            // Only the part before the first '.' is parsed, so "1234.5" gives 1234; a non-numeric
            // part makes Convert.ToInt32 throw.
            var PowerFactory_ENum = Convert.ToInt32( PowerFactory_ENum_Ein.Split('.')[0] );


            // ---------------------------------------------------------------------------------------
            // Zu aktualisierendes Objekt in der DGS ermitteln
            // ---------------------------------------------------------------------------------------
            var AttributListeAus = new SortedDictionary<String, ObjektAttribut>();

            DGSObjektInfo objektInfo;
            if( !DGSAttributInfoErmitteln(PowerFactory_ENum, out objektInfo) )
            {
                return null;
            }

            DGSObjektInfoAus = objektInfo;


            // Tables without visible metadata cannot be edited, so null is returned instead of an
            // empty dictionary.
            if ( !m_MetadatenMap.ContainsKey(objektInfo.DGS_Tabelle) )
            {
                AusStatus = "Objekt besitzt keine editierbaren Eigenschaften";
                return null;
            }


            var MetadatenListe = m_MetadatenMap[objektInfo.DGS_Tabelle];

            if (MetadatenListe == null || MetadatenListe.Count == 0)
            {
                AusStatus = "Objekt besitzt keine editierbaren Eigenschaften";
                return null;
            }

            // Erst mal Szenariomaßnahmen in MAP
            var SzenarioMassnahmenMap = new Dictionary<String, String>();

            // Rows with NULL or blank Wert_Szenario are left out, so only real scenario values
            // show up in Wert_Szenario.
            String SzenarioMassnahmenSQL = string.Format(
@"
SELECT 
 sm.Attribut,
 sm.Wert_Szenario

FROM 
 _cvSzenarienMassnahmen sm
 JOIN _cvSzenarien s
  ON s.pk = sm.id_szenario
  
WHERE
 s.Nummer = '{0}'
 AND DGS_Id = '{1}'
 AND sm.Wert_Szenario is not null
 AND trim(sm.Wert_Szenario) <> ''
",
SzenarioNummerEin,
objektInfo.DGS_Id);

            if (!m_DbSzenarien.SQLAbfrage(SzenarioMassnahmenSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return null;
            }


            while (m_DbSzenarien.Reader.Read())
            {
                var Spalte      = m_DbSzenarien.Reader["Attribut"].ToString();
                var WertSzenario = m_DbSzenarien.Reader["Wert_Szenario"].ToString();

                // SzenarioWertSetzen deletes before inserting, which keeps one row per scenario,
                // object and attribute; a second row for the same attribute would make Add throw.
                SzenarioMassnahmenMap.Add (Spalte, WertSzenario);
            }
            m_DbSzenarien.Reader.Close();



            // ---------------------------------------------------------------------------------------
            // für alle Metadaten der Klasse die PowerFactory-Attributwerte lesen
            // ---------------------------------------------------------------------------------------

            foreach (var metadatum in MetadatenListe)
            {
                var objektAttribut           = new ObjektAttribut();
            
                objektAttribut.Metadatum      = metadatum;
                objektAttribut.Spalte         = metadatum.Spalte_Name;
                objektAttribut.Spalten_Alias  = metadatum.Spalte_Alias;

                String DGSObjektinfoSQL;
                // Equal names mean the column belongs to the object's own table and one query is
                // enough.
                if (metadatum.Tabelle_Name == metadatum.Tabelle_Ori)
                {
                    DGSObjektinfoSQL = string.Format(
@"SELECT {0} as Wert
FROM {1}
WHERE CSTR(Id)='{2}'",
metadatum.Spalte_Name,
metadatum.Tabelle_Ori,
objektInfo.DGS_Id);
                }
                else // es handelt sich um eine typ_id Referenz, also eine Abfrage mehr notwendig
                {
                    // For a type column, the object's typ_id is read from the element table first,
                    // then the column is read from the Typ table row with that id; e.g. a TypFuse
                    // column is filed under RelFuse and read from TypFuse.
                    DGSObjektinfoSQL = string.Format(
@"SELECT typ_id
FROM {0}
WHERE CSTR(Id)='{1}'",
metadatum.Tabelle_Name,
objektInfo.DGS_Id);



                    if (!m_DbDGS.SQLAbfrage(DGSObjektinfoSQL))
                    {
                        AusStatus = m_DbDGS.AusStatus;
                        return null;
                    }

                    int typ_id;
                    if (m_DbDGS.Reader.Read())
                    {
                        typ_id = Convert.ToInt32(m_DbDGS.Reader[0]);
                        m_DbDGS.Reader.Close();
                    }
                    else
                    {
                        AusStatus = string.Format( "typ_id in Tabelle: {0} und Id: {1} gefunden", objektInfo.DGS_Tabelle, objektInfo.DGS_Id);
                        return null;
                    }

                    DGSObjektinfoSQL = string.Format(
@"SELECT {0} as Wert
FROM {1}
WHERE CSTR(Id)='{2}'",
metadatum.Spalte_Name,
metadatum.Tabelle_Ori,
typ_id);
                }






                if (!m_DbDGS.SQLAbfrage(DGSObjektinfoSQL))
                {
                    AusStatus = m_DbDGS.AusStatus;
                    return null;
                }

                // A NULL value becomes "" through ToString; a missing row aborts the whole result
                // with null.
                if (m_DbDGS.Reader.Read())
                {
                    objektAttribut.Wert_Bestand = m_DbDGS.Reader["Wert"].ToString();
                    m_DbDGS.Reader.Close();
                }
                else
                {
                    AusStatus = string.Format("kein Wert für Tabelle: {0} und Spalte {1} gefunden", objektInfo.DGS_Tabelle, metadatum.Spalte_Name);
                    return null;
                }
                
                // The stored key is replaced by its display text; if no entry has that key, the
                // raw value stays.
                if (metadatum.Auswahl != "" && m_MetadatenAuswahlMap.ContainsKey(metadatum.Auswahl))
                {
                    objektAttribut.Metadatum.AuswahlListe = m_MetadatenAuswahlMap[metadatum.Auswahl];

                    foreach (var metadatenAuswahl in objektAttribut.Metadatum.AuswahlListe)
                    {
                        if ( metadatenAuswahl.Schluessel == objektAttribut.Wert_Bestand  )
                        {
                            objektAttribut.Wert_Bestand = metadatenAuswahl.Wert;
                            break;
                        }
                    }
                }

                if (SzenarioMassnahmenMap.ContainsKey(metadatum.Spalte_Name))
                {
                    objektAttribut.Wert_Szenario = SzenarioMassnahmenMap[metadatum.Spalte_Name];
                }


                // Keyed by alias, so two columns of one table with the same alias make Add throw.
                AttributListeAus.Add(objektAttribut.Spalten_Alias, objektAttribut);
            }

            return AttributListeAus;
        }

        /// <summary>
        /// Lists every measure of a scenario ordered by DGS table and id, with metadata and the
        /// cvOnline_Ids fields filled in where found.
        /// </summary>
        public bool  SzenarienMassnahmenAusgeben(int SzenarioNummerEin, out List<SzenarioMassnahme> MassnahmenListeAus)
        {
            AusStatus = "ok";

            MassnahmenListeAus = new List<SzenarioMassnahme>();
       
            if (!Init())
            {
                return false;
            }


            var MassnahmenSQL = string.Format(
@"
SELECT 
 sm.DGS_Tabelle, 
 sm.DGS_Id,
 sm.Attribut,
 sm.Wert_Szenario,
 sm.Wert_Bestand

FROM
 [_cvSzenarien] s
  JOIN [_cvSzenarienMassnahmen] sm
   ON sm.id_szenario = s.pk
   
WHERE
 s.Nummer = {0}
 
ORDER BY
 1, 2
",
SzenarioNummerEin);

            if (!m_DbSzenarien.SQLAbfrage(MassnahmenSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;    
            }

            while (m_DbSzenarien.Reader.Read())
            {
                var massnahme = new SzenarioMassnahme();
                massnahme.DGS_Tabelle   = m_DbSzenarien.Reader[0].ToString();
                massnahme.DGS_Id        = m_DbSzenarien.Reader[1].ToString();
                massnahme.Spalte        = m_DbSzenarien.Reader[2].ToString();
                massnahme.Wert_Szenario = m_DbSzenarien.Reader[3].ToString();
                massnahme.Wert_Bestand  = m_DbSzenarien.Reader[4].ToString();

                // Metadatum stays null when the table or column has no visible metadata;
                // GrafikErzeugen then falls back to the raw column name.
                if ( m_MetadatenMap.ContainsKey( massnahme.DGS_Tabelle) )
                {
                    foreach (var metadatum in m_MetadatenMap[massnahme.DGS_Tabelle])
                    {
                        if (metadatum.Spalte_Name == massnahme.Spalte)
                        {
                            massnahme.Metadatum = metadatum;
                            break;
                        }
                    }
                }

                // nochmal abfragen für CSV-Export
                MassnahmenSQL = string.Format
(
@"
SELECT 
 `cvObjektBezeichner`
,`PowerFactory_ENum`
,`WKT`

FROM
 `cvOnline_Ids`

WHERE
 DGS_Id = {0}
",
massnahme.DGS_Id
);

                // This lookup runs on m_DbDGS while the outer loop is still reading m_DbSzenarien,
                // which is why the two are kept apart.
                if (!m_DbDGS.SQLAbfrage(MassnahmenSQL))
                {
                    AusStatus = m_DbDGS.AusStatus;
                    return false;
                }
                // Without a matching row, cvObjektBezeichner and WKT stay "" and PowerFactory_ENum
                // stays 0.
                if (m_DbDGS.Reader.Read())
                {
                    massnahme.cvObjektBezeichner = m_DbDGS.Reader[0].ToString();
                    massnahme.PowerFactory_ENum  = Convert.ToInt32 ( m_DbDGS.Reader[1] );
                    massnahme.WKT = m_DbDGS.Reader[2].ToString();

                    m_DbDGS.Reader.Close();
                }

                MassnahmenListeAus.Add(massnahme);
            }
            m_DbSzenarien.Reader.Close();


            return true;
        }


        /// <summary>
        /// Checks the input against metadata, validation and choice list, then replaces the
        /// scenario's row for this object and column; empty input, or input equal to the base
        /// value, only removes it.
        /// </summary>
        public bool  SzenarioWertSetzen(int SzenarioNummerEin, string PowerFactory_ENum_Ein, String SpalteEin, String WertSzenarioEin, String WertBestandEin)
        {
            AusStatus = "ok";

            if (!Init())
            {
                return false;
            }


            // Same parsing as in ObjektAttributeAusgeben: the text before the first '.' must be an
            // integer.
            var PowerFactory_ENum = Convert.ToInt32( PowerFactory_ENum_Ein.Split('.')[0] );


            // ---------------------------------------------------------------------------------------
            // ggf ändern Wert
            // ---------------------------------------------------------------------------------------
            WertSzenarioEin = WertSzenarioEin.Trim();
            // Both values are trimmed before any comparison, so " 10 " and "10" count as equal.
            WertBestandEin = WertBestandEin.Trim();

            String ZukünftigerWert = WertSzenarioEin;


            String SzenarioMassnahmenSQL;



            // ---------------------------------------------------------------------------------------
            // Zu aktualisierendes Objekt in der DGS ermitteln
            // ---------------------------------------------------------------------------------------
            DGSObjektInfo objektInfo;
            if (!DGSAttributInfoErmitteln(PowerFactory_ENum, out objektInfo))
            {
                return false;
            }

            if (!m_MetadatenMap.ContainsKey(objektInfo.DGS_Tabelle))
            {
                AusStatus = "Objekt besitzt keine editierbaren Eigenschaften";
                return false;
            }

            // -----------------------------------------
            // Metadaten und Prüfungen
            // -----------------------------------------
            AttributMetadatum metadatum = null;

            // The column must be one of the visible columns of the object's table; its name is
            // compared exactly, case included.
            foreach (var metadatumTest in m_MetadatenMap[objektInfo.DGS_Tabelle])
            {
                if (metadatumTest.Spalte_Name == SpalteEin)
                {
                    metadatum = metadatumTest;
                    break;
                }
            }


            if (metadatum == null)
            {
                AusStatus = string.Format("keine Metadaten für Spalte: {0} gefunden", SpalteEin);
                return false;
            }


            if (!metadatum.editierbar)
            {
                AusStatus = "Attribut ist nicht editierbar";
                return false;
            }


            // The check runs only when a non-empty base value was passed in.
            if (metadatum.Validierung != "" && WertBestandEin.Trim() != "")
            {
                // ^W is the input as a parameter: a quoted '^W' as text, a bare ^W as a number
                // where the input is one, else as text.
                SzenarioMassnahmenSQL = string.Format("SELECT 1 WHERE {0}", metadatum.Validierung.Replace("'^W'", "@WText").Replace("^W", "@W"));

                // Quoted '^W' is replaced first; otherwise the inner ^W would become '@W', a text
                // literal. For example "^W > 0" becomes "SELECT 1 WHERE @W > 0": input "12"
                // returns a row and passes, "-3" returns none and is rejected.
                long WertGanzzahl;
                double WertZahl;
                // @W is typed from the input: "12" is bound as long 12, "1.5" as double 1.5
                // (invariant culture), "1,5" as the text itself, because the Float style does not
                // accept the comma.
                if (!m_DbSzenarien.SQLAbfrage(SzenarioMassnahmenSQL, new System.Data.SQLite.SQLiteParameter("@WText", (object)WertSzenarioEin), new System.Data.SQLite.SQLiteParameter("@W", long.TryParse(WertSzenarioEin, out WertGanzzahl) ? (object)WertGanzzahl
                    : double.TryParse(WertSzenarioEin, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out WertZahl) ? (object)WertZahl : WertSzenarioEin)))
                {
                    AusStatus = m_DbSzenarien.AusStatus;
                    return false;
                }

                // No row means the condition was false for this input.
                if ( ! m_DbSzenarien.Reader.Read())
                {
                    AusStatus = string.Format("eingegebener Wert: {0} unzulässig für Spalte: {1}", WertSzenarioEin, metadatum.Spalte_Alias);
                    return false;
                }
                m_DbSzenarien.Reader.Close();
            }


            // With a choice list, the input must equal one entry's display text Wert, and that
            // text is what gets stored; this check also runs only with a non-empty base value.
            if (metadatum.Auswahl != "" && WertBestandEin != "")
            {
                var Gefunden = false;

                if ( m_MetadatenAuswahlMap.ContainsKey(metadatum.Auswahl) )
                {
                    foreach (var metadatenAuswahl in m_MetadatenAuswahlMap[metadatum.Auswahl])
                    {
                        if (   metadatenAuswahl.Wert == WertSzenarioEin )
                        {
                            ZukünftigerWert = metadatenAuswahl.Wert;
                            Gefunden = true;
                            break;
                        }
                    }
                }

                if ( ! Gefunden )
                {
                    AusStatus = string.Format("eingegebener Wert: {0} nicht in Auswahl: {1} vorhanden", WertSzenarioEin, metadatum.Auswahl);
                    return false;
                }
            }



            // Szenario-Massnahmen aufräumen
            // ---------------------------------------------
            SzenarioMassnahmenSQL = string.Format
(
@"
DELETE FROM
 _cvSzenarienMassnahmen
WHERE
 Id_Szenario = ( SELECT pk FROM _cvSzenarien WHERE Nummer = {0} )
 AND DGS_Id = '{1}'
 AND Attribut = '{2}'
",
SzenarioNummerEin,
objektInfo.DGS_Id,
SQLWert(SpalteEin)
);

            // The old row is deleted before the empty and unchanged checks, so entering "" or the
            // base value (base "10", input "10") clears the measure and returns true.
            if (!m_DbSzenarien.SQLAktion(SzenarioMassnahmenSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }


            // Nicht schreiben, wenn Eingabe leer oder Eingabewert bereits in der DGS vorhanden ist
            if ( WertSzenarioEin == "" || WertSzenarioEin == WertBestandEin )
            {
                return true;
            }


            // schreibe Szenario-Massnahmen
            // ---------------------------------------------
            SzenarioMassnahmenSQL = string.Format
(
@"
INSERT INTO _cvSzenarienMassnahmen
( Pk, Id_Szenario, DGS_Tabelle, DGS_Id, Attribut, Wert_Szenario, Wert_Bestand )
SELECT
 '{0}', pk, '{1}', '{2}', '{3}', '{4}', '{5}'
FROM 
 _cvSzenarien 
WHERE 
 Nummer = {6} 
",
Guid.NewGuid().ToString(),
SQLWert(objektInfo.DGS_Tabelle),
objektInfo.DGS_Id,
SQLWert(SpalteEin),
SQLWert(ZukünftigerWert),
SQLWert(WertBestandEin),
SzenarioNummerEin
);

            // The insert selects pk from _cvSzenarien, so when no scenario has this number it
            // inserts nothing.
            if ( !m_DbSzenarien.SQLAktion(SzenarioMassnahmenSQL) )
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }


            return true;
        }

        /// <summary>
        /// Deletes a scenario and all its measures inside one transaction.
        /// </summary>
        public bool SzenarioLöschen(int SzenarioNummerEin)
        {
            AusStatus = "ok";

            if (!Init())
            {
                return false;
            }

            m_DbSzenarien.TransaktionBeginnen();

            var sqlMapAus = new List<String>();

            // Maßnahmen löschen
            var SzenarioLöschenSQL = string.Format(
@"
DELETE FROM _cvSzenarienMassnahmen
WHERE 
 Id_Szenario = ( SELECT pk FROM _cvSzenarien WHERE Nummer = {0} )
",
SzenarioNummerEin);

            // Measures go first: they find the scenario through a subquery on its pk, which would
            // match nothing once the scenario row is gone.
            sqlMapAus.Add(SzenarioLöschenSQL);



            // Szenario löschen
            SzenarioLöschenSQL = string.Format
(
@"
DELETE FROM _cvSzenarien
WHERE Nummer = {0}
",
SzenarioNummerEin
);

            sqlMapAus.Add(SzenarioLöschenSQL);


          

            foreach( var sql in sqlMapAus )
            {
                if (!m_DbSzenarien.SQLAktion(sql))
                {
                    AusStatus = m_DbSzenarien.AusStatus;
                    return false;
                }
            }

            m_DbSzenarien.TransaktionBeenden();

            return true;
        }


        /// <summary>
        /// Removes every attribute change of one object from the given scenario.
        /// </summary>
        public bool SzenarioMassnahmeLöschen(int SzenarioNummerEin, String DGS_Id_Ein)
        {
            AusStatus = "ok";

            if (!Init())
            {
                return false;
            }

            var SzenarioLöschenSQL = string.Format(
@"
DELETE FROM _cvSzenarienMassnahmen
WHERE 
 DGS_Id = '{0}' 
 AND Id_Szenario = ( SELECT pk FROM _cvSzenarien WHERE Nummer = {1} )
",
SQLWert(DGS_Id_Ein),
SzenarioNummerEin);

            if (!m_DbSzenarien.SQLAktion(SzenarioLöschenSQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Proposes the next free scenario number; NummerAus stays 1 when Init or the query fails.
        /// </summary>
        public bool SzenarioNächsteNummer(out int NummerAus)
        {
            AusStatus = "ok";

            NummerAus = 1;
            
            if (!Init())
            {
                return false;
            }


            // max+1 of an empty table is NULL, so coalesce gives 1; with numbers 2 and 7 present
            // the result is 8.
            var SQL = @"
SELECT coalesce( max(Nummer)+1, 1) as Nummer FROM _cvSzenarien
";
            if (!m_DbSzenarien.SQLAbfrage(SQL))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }

            m_DbSzenarien.Reader.Read();
            NummerAus = Convert.ToInt32(m_DbSzenarien.Reader[0]);
            m_DbSzenarien.Reader.Close();

            return true;
        }

        /// <summary>
        /// Writes one geometry per changed object of a scenario into a new file through FdoDienste
        /// and returns the feature classes used.
        /// </summary>
        public bool GrafikErzeugen(int SzenarioNummerEin, string ZielSQLitePfadEin, out List<string> FeatureKlassenAus)
        {
            AusStatus = "ok";

            FeatureKlassenAus = new List<string>();
            var FeatureKlassenSet = new HashSet<String>();

            if (!Init())
            {
                return false;
            }


            // ---------------------------------------------------------------------------------------
            // Maßnahmen sammeln
            // ---------------------------------------------------------------------------------------
            List<SzenarioMassnahme> massnahmen;
            if( !SzenarienMassnahmenAusgeben(SzenarioNummerEin, out massnahmen))
            {
                return true;
            }



            // -----------------------------------------
            // Werte für Tooltips in MAP aufbauen
            // -----------------------------------------
            var ObjektTitelMap   = new Dictionary<String, String>();
            // One tooltip per DGS_Id: the first measure writes "Objekt: name" and its line, later
            // measures of the same object append lines, e.g. "Objekt: X\nLaenge: 12 (Bestand:
            // 10)\nTyp: B (Bestand: A)".
            var ObjektTooltipMap = new Dictionary<String, String>();
            
            foreach( var massnahme in massnahmen )
            {
                // erstmal Titel zur DGS_Id merken
                if (!ObjektTitelMap.ContainsKey(massnahme.DGS_Id))
                {
                    ObjektTitelMap[massnahme.DGS_Id] = massnahme.WKT;
                }

                // nun Tooltip-Zeile hinzufügen
                if (!ObjektTooltipMap.ContainsKey(massnahme.DGS_Id))
                {
                    // The alias is used when metadata was found, the raw column name otherwise.
                    ObjektTooltipMap[massnahme.DGS_Id] = string.Format("Objekt: {0}\n{1}: {2} (Bestand: {3})",
                        massnahme.cvObjektBezeichner, 
                        massnahme.Metadatum != null ? massnahme.Metadatum.Spalte_Alias : massnahme.Spalte,
                        massnahme.Wert_Szenario,
                        massnahme.Wert_Bestand);
                }
                else
                {
                    String NeuKey = ObjektTooltipMap[massnahme.DGS_Id];
                    NeuKey += string.Format("\n{0}: {1} (Bestand: {2})",
                        massnahme.Metadatum != null ? massnahme.Metadatum.Spalte_Alias : massnahme.Spalte,
                        massnahme.Wert_Szenario,
                        massnahme.Wert_Bestand);

                    ObjektTooltipMap.Remove (massnahme.DGS_Id);
                    ObjektTooltipMap[massnahme.DGS_Id] = NeuKey;
                }
            }



            // ---------------------------------------------------------------------------------------
            // Wegschreiben in FDO
            // ---------------------------------------------------------------------------------------
            var ResultSpeicherSet = new HashSet<int>();               // abgespeicherte ENUMs merken


            // The using block disposes FdoDienste on every path, including the early returns.
            using (FdoDienste fdoDienste = new FdoDienste(m_FdoProvider))
            {
                // Zieldatei anlegen
                if (!fdoDienste.SDFErzeugen(ZielSQLitePfadEin))
                {
                    AusStatus = fdoDienste.AusStatus;
                    return false;
                }


                foreach (var massnahme in massnahmen)
                {
                    if(ResultSpeicherSet.Contains(massnahme.PowerFactory_ENum))
                    {
                        continue;
                    }
                    // -----------------------------------------
                    // FDO-Eigenschaften vorbereiten
                    // -----------------------------------------
                    FdoProp fdoProp = new FdoProp();

                    fdoProp.ENum            = massnahme.PowerFactory_ENum.ToString();
                    fdoProp.Thema           = massnahme.cvObjektBezeichner;
                    fdoProp.Tooltip         = ObjektTooltipMap[massnahme.DGS_Id];
                    fdoProp.ObjektBezeichner = massnahme.DGS_Id;


                    // Match is case-sensitive and anywhere in the text, so "MULTIPOINT(...)" also
                    // becomes Symbol, while "LINESTRING(...)" becomes Polylinie.
                    string FeatureKlasse = Regex.IsMatch(massnahme.WKT, "POINT")  ? "Symbol" : "Polylinie";
                    FeatureKlassenSet.Add(FeatureKlasse);


                    if (!fdoDienste.SchreibeGeometrie(FeatureKlasse, massnahme.WKT, fdoProp))
                    {
                        AusStatus = fdoDienste.AusStatus;
                        return false;
                    }

                    ResultSpeicherSet.Add(massnahme.PowerFactory_ENum);
                }
            }
            


            // Ergebnis
            foreach (var FeatureKlasse in FeatureKlassenSet)
            {
                FeatureKlassenAus.Add(FeatureKlasse);
            }
            return true;
        }

        /// <summary>
        /// Returns the smallest ENum stored for a DGS table; 0 stands for no rows as well as for a
        /// failure, so AusStatus tells the two apart.
        /// </summary>
        public int Kleinste_PowerFactory_ENum_Ausgeben(String DGS_Tabelle_Ein)
        {
            AusStatus = "ok";

            if (!Init())
            {
                return 0;
            }

            string sql = string.Format(
@"
SELECT
 min(PowerFactory_ENum) as PowerFactory_ENum
FROM
 cvOnline_Ids
WHERE
 DGS_Tabelle = '{0}'
",
SQLWert(DGS_Tabelle_Ein));

            if (!m_DbDGS.SQLAbfrage(sql))
            {
                AusStatus = m_DbDGS.AusStatus;
                return 0;
            }


            m_DbDGS.Reader.Read();
            // min over no rows gives NULL, which is turned into 0 here.
            var minPowerFactory_ENum = m_DbDGS.Reader[0] == DBNull.Value ? 0 : Convert.ToInt32( m_DbDGS.Reader[0] );
            m_DbDGS.Reader.Close();

            return minPowerFactory_ENum;
        }

        // ------------------------------------------------------------------------------
        // Initialisierung
        // ------------------------------------------------------------------------------
        private bool Init()
        {
            // After one success all later calls return at once and reuse the connections and both
            // caches.
            if ( m_fgInit)
            {
                return true;
            }

            // --------------------------------------------------------------
            // Datenbankverbindung DGS herstellen
            // --------------------------------------------------------------
            string ProviderName;
            OleDbDienste.GibJetOleDbProvider( out ProviderName);
          
            var ConnectionString = String.Format ( @"{0};User ID=Admin;OLE DB Services=-2;Data Source={1}", ProviderName, m_DGS_Mdb_Pfad);

            m_DbDGS.FehlerMeldungAusgeben = false;
            if( !m_DbDGS.Verbinden(ConnectionString) )
            {
                AusStatus = m_DbDGS.AusStatus;
                return false;
            }

            
            // --------------------------------------------------------------
            // Datenbankverbindung Szenarien.db3 herstellen
            // --------------------------------------------------------------
            var ErzeugeDb3ModellStrukturen = false;
            // Checked before connecting: with FailIfMissing=false the connection creates the file,
            // so afterwards it would always exist.
            if( !File.Exists(m_Szenarien_Db3_Pfad) )
            {
                ErzeugeDb3ModellStrukturen = true;
            }

            ConnectionString = String.Format(@"Data Source={0};FailIfMissing=false", m_Szenarien_Db3_Pfad);

            m_DbSzenarien.FehlerMeldungAusgeben = false;
            if (!m_DbSzenarien.Verbinden(ConnectionString))
            {
                AusStatus = m_DbSzenarien.AusStatus;
                return false;
            }


            if ( ErzeugeDb3ModellStrukturen )
            {
                // The schema script is kept as a parameter in the DGS database; it is split on ';'
                // and each part is run separately, so no statement may contain ';' in any other
                // role.
                String SQLModellAnlegen = @"
SELECT
 Wert
FROM
 cvOnline_AllgemeinePara
WHERE
 Thema = 'Szenarien > SQLite-Datenbank anlegen';

";

                if (!m_DbDGS.SQLAbfrage(SQLModellAnlegen))
                {
                    AusStatus = m_DbDGS.AusStatus;
                    return false;
                }

                string[] ModellAnlegenSplit;
                if (m_DbDGS.Reader.Read())
                {
                    string ModellAnlegen = m_DbDGS.Reader[0].ToString();
                    m_DbDGS.Reader.Close();

                    ModellAnlegenSplit = ModellAnlegen.Split(';');
                }
                else
                {
                    // Without the script a new SQLite file cannot get its tables, so Init stops
                    // and stays uninitialised.
                    AusStatus = "Thema: 'Szenarien > SQLite-Datenbank anlegen' nicht in 'cvOnline_AllgemeinePara' gefunden!";
                    return false;
                }

                foreach( var SQLModellAnlegen2 in ModellAnlegenSplit)
                {
                    if (!m_DbSzenarien.SQLAktion(SQLModellAnlegen2))
                    {
                        AusStatus = m_DbSzenarien.AusStatus;
                        return false;
                    }
                }

            }


            // --------------------------------------------------------------
            // Metadatensätze einlesen
            // --------------------------------------------------------------
            string SQL = @"

SELECT `Tabelle_Name`
        ,Tabelle_Ori
		,`Spalte_Name`
		,`Spalte_Typ`
		,`Spalte_Groesse`
		,`Spalte_Alias`
		,`editierbar`
		,`Einheit_DGS`
		,`Einheit_CyraRia`
		,`Einheit_Umrechenfaktor`
		,`Auswahl`
		,`Validierung`
		,`Beschreibung`
		,`ID`
FROM
(

	SELECT `Tabelle_Name`
	        ,`Tabelle_Name` as Tabelle_Ori
			,`Spalte_Name`
			,`Spalte_Typ`
			,`Spalte_Groesse`
			,`Spalte_Alias`
			,`Spalte_Index`	
			,`editierbar`
			,`Einheit_DGS`
			,`Einheit_CyraRia`
			,`Einheit_Umrechenfaktor`
			,`Auswahl`
			,`Validierung`
			,`Beschreibung`
			,`ID`
	
		FROM
		`cvOnline_Metadaten`
		WHERE
		 sichtbar = true 
		 and Tabelle_Name NOT LIKE ( 'Typ%')
		 
	UNION ALL
	

	SELECT IIF(Tabelle_Name = 'TypFuse', 'Rel', 'Elm')  & right(`Tabelle_Name`, len(`Tabelle_Name`)-3)
	        ,`Tabelle_Name` as Tabelle_Ori
			,`Spalte_Name`
			,`Spalte_Typ`
			,`Spalte_Groesse`
			,`Spalte_Alias`
			,`Spalte_Index`	
			,`editierbar`
			,`Einheit_DGS`
			,`Einheit_CyraRia`
			,`Einheit_Umrechenfaktor`
			,`Auswahl`
			,`Validierung`
			,`Beschreibung`
			,`ID`
	
		FROM
		`cvOnline_Metadaten`
		WHERE
		 sichtbar = true 
		 and Tabelle_Name LIKE ( 'Typ%')	
		 
)
		 
		 
		ORDER BY
		`Tabelle_Name`,
		`Spalte_Index`

";


            // Only visible rows are read; Typ% rows are renamed to their element table in the
            // query (TypFuse to Rel…, all others to Elm…), and the ordering by Tabelle_Name and
            // Spalte_Index lets the loop below group rows by table in one pass.
            if (!m_DbDGS.SQLAbfrage( SQL.Trim()))
            {
                AusStatus = m_DbDGS.AusStatus;
                return false;
            }

            OleDbDataReader Rdr = m_DbDGS.Reader;
        
            string MetadatenSchlüssel = "";
            var MetadatenListe = new List<AttributMetadatum>();

            while (Rdr.Read())
            {
                AttributMetadatum metadatum = new AttributMetadatum();

                metadatum.Tabelle_Name     = Rdr[0].ToString();
                metadatum.Tabelle_Ori      = Rdr[1].ToString();
                metadatum.Spalte_Name      = Rdr[2].ToString();
                metadatum.Spalte_Typ       = Rdr[3].ToString();
                metadatum.Spalte_Groesse   = Convert.ToInt32 (Rdr[4]);
                metadatum.Spalte_Alias     = Rdr[5].ToString();

                // An empty alias falls back to the column name, so every entry has a key usable by
                // ObjektAttributeAusgeben.
                if (metadatum.Spalte_Alias == "")
                {
                    metadatum.Spalte_Alias = metadatum.Spalte_Name;
                }

                if (Rdr[6] != DBNull.Value)
                {
                    metadatum.editierbar        = Convert.ToBoolean( Rdr[6] );
                }

                metadatum.Einheit_DGS          = Rdr[7].ToString();
                metadatum.Einheit_CyraRia      = Rdr[8].ToString();

                // An empty target unit falls back to the DGS unit.
                if (metadatum.Einheit_CyraRia == "")
                {
                    metadatum.Einheit_CyraRia = metadatum.Einheit_DGS;
                }

                // An empty factor yields 0, replacing the class default of 1.
                if ( Rdr[9].ToString() != "" )
                {
                    metadatum.Einheit_Umrechenfaktor = Convert.ToDouble(Rdr[9]);
                }
                else
                {
                    metadatum.Einheit_Umrechenfaktor = 0;
                }

                metadatum.Auswahl        = Rdr[10].ToString();
                metadatum.Validierung    = Rdr[11].ToString(); 

              
                // A change of table name stores the finished group: rows A, A, B store A with two
                // entries when B arrives; the last group is stored after the loop. This relies on
                // the ORDER BY keeping each table's rows together.
                if (metadatum.Tabelle_Name != MetadatenSchlüssel && MetadatenListe.Count > 0 )
                {
                    m_MetadatenMap[ MetadatenSchlüssel] = MetadatenListe;
                    MetadatenListe = new List<AttributMetadatum>();
                }

                MetadatenListe.Add(metadatum);
                MetadatenSchlüssel = metadatum.Tabelle_Name;
            }
            Rdr.Close();

            if (MetadatenListe.Count > 0)
            {
                m_MetadatenMap[MetadatenSchlüssel] = MetadatenListe;
                MetadatenListe = new List<AttributMetadatum>();
            }


            // ---------------------------------------------------
            // Metadatenauswahlwerte einlesen
            // ---------------------------------------------------
            SQL = @"
SELECT
 `Name`
 ,`Schluessel`
 ,`Wert`

FROM
 `cvOnline_Metadaten_Auswahl`
	
ORDER BY
 Name,
 Wert
";

            if (!m_DbDGS.SQLAbfrage(SQL))
            {
                AusStatus = m_DbDGS.AusStatus;
                return false;
            }

            Rdr = m_DbDGS.Reader;

            string MetadatenAuswahlSchlüssel = "";
            var MetadatenAuswahlListe = new List<MetadatenAuswahl>();

            while (Rdr.Read())
            {
                var auswahl = new MetadatenAuswahl();

                var Name = Rdr[0].ToString();
                auswahl.Schluessel = Rdr[1].ToString();
                auswahl.Wert       = Rdr[2].ToString();

                // Same single-pass grouping as for the metadata, keyed by list Name; the ORDER BY
                // on Name keeps each list together and sorts its entries by Wert.
                if (Name != MetadatenAuswahlSchlüssel && MetadatenAuswahlListe.Count > 0)
                {
                    m_MetadatenAuswahlMap[MetadatenAuswahlSchlüssel] = MetadatenAuswahlListe;
                    MetadatenAuswahlListe = new List<MetadatenAuswahl>();
                }

                MetadatenAuswahlListe.Add(auswahl);
                MetadatenAuswahlSchlüssel = Name;
            }
            Rdr.Close();


            if (MetadatenAuswahlListe.Count > 0)
            {
                m_MetadatenAuswahlMap[MetadatenAuswahlSchlüssel] = MetadatenAuswahlListe;
                MetadatenAuswahlListe = new List<MetadatenAuswahl>();
            }



            // Von nun an ist die Initialisierung abgeschlossen
            m_fgInit = true;
            return true;
        }


        /// <summary>
        /// Looks up table, id, label and ENum for one ENum in cvOnline_Ids; if several rows match,
        /// only the first is used.
        /// </summary>
        private bool DGSAttributInfoErmitteln(int PowerFactory_ENum_Ein, out DGSObjektInfo DGSInfoAus)
        {
            DGSInfoAus = new DGSObjektInfo();


            // ---------------------------------------------------------------------------------------
            // zu aktualisierendes Objekt in der DGS ermitteln
            // ---------------------------------------------------------------------------------------
            String DGSObjektinfoSQL = string.Format
(
@"
SELECT 
 DGS_Tabelle,
 DGS_Id,
 cvObjektBezeichner,
 PowerFactory_ENum
FROM
  cvOnline_Ids
WHERE
 PowerFactory_ENum = {0}
",
PowerFactory_ENum_Ein
);

            if (!m_DbDGS.SQLAbfrage(DGSObjektinfoSQL))
            {
                AusStatus = m_DbDGS.AusStatus;
                return false;
            }

            if (m_DbDGS.Reader.Read())
            {
                DGSInfoAus.DGS_Tabelle         = m_DbDGS.Reader[0].ToString();
                // DGS_Id must be numeric here; a non-numeric value makes Convert.ToInt32 throw.
                DGSInfoAus.DGS_Id              = Convert.ToInt32( m_DbDGS.Reader[1]);
                DGSInfoAus.cvObjektBezeichner  = m_DbDGS.Reader[2].ToString();
                DGSInfoAus.PowerFactory_ENum   = Convert.ToInt32(m_DbDGS.Reader[3]);

                m_DbDGS.Reader.Close();
            }
            else
            {
                AusStatus = "kein PowerFactory-Objekt gewählt";
                return false;
            }

            return true;

        }


        /// <summary>
        /// Doubles single quotes so the value fits between quotes in the built SQL: "it's" becomes
        /// "it''s". A null stays null and string.Format renders it as empty text, which gives ''.
        /// </summary>
        private static string SQLWert(string WertEin)
        {
            return WertEin == null ? null : WertEin.Replace("'", "''");
        }


        /// <summary>
        /// Disposes the scenario connection and forces a garbage collection; any exception is
        /// swallowed, so neither Dispose nor the finalizer throws.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if (m_DbSzenarien != null)
                {
                    m_DbSzenarien.Dispose();
                }
                System.GC.Collect();
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            Schliessen();
        }

        /// <summary>
        /// The finalizer goes through the same path as Dispose.
        /// </summary>
        ~Szenarien()
        {
            Dispose();
        }


    }
}
