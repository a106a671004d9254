using System;
using System.Collections.Generic;
using System.Data.Common;
using SYVELIO;

namespace syvaVio
{
    /// <summary>
    /// Reads element numbers from an Oracle database through DBFactory and builds test records for
    /// technical locations from them.
    /// </summary>
    public class OracleTest
    {
        public string AusStatus { get; set; }
        
        /// <summary>
        /// All fields are strings. The trailing comments give the column types, but the lengths are
        /// not checked here.
        /// </summary>
        public struct TechnischerPlatz
        {
            /// <summary>
            /// Technischer Platz; Primärschlüssel in Datenbank.
            /// </summary>
            public string TPLNR;            // nvarchar(30)

            /// <summary>
            /// Technischer Platz Bezeichnung, Bezeichnung
            /// </summary>
            public string TPLNR_TEXT;       // nvarchar(80)

            /// <summary>
            /// eindeutige GIS eigene ID
            /// </summary>
            public string GIS_ID;           // nvarchar(40)

            /// <summary>
            /// Zählpunktbezeichnung Zählerplatz
            /// </summary>
            public string METERING_LOCATION;// nvarchar(20)

            /// <summary>
            /// Änderungskennzeichen, beim letzten Import hinzugefügter GIS-Platz: N
            /// Pseudofeld: real TPLNR_GIS entspricht GIS_ID.
            /// </summary>
            public string CHANGE_INDICATOR; // nvarchar(9)

            /// <summary>
            /// Straße Feldname im Tabulator:Eigentümerseite
            /// </summary>
            public string STREET;           // nvarchar(35)

            /// <summary>
            /// Hausnummer Geokodierung
            /// </summary>
            public string HOUSE_NUM;        // nvarchar(5)

            /// <summary>
            /// Postleitzahl
            /// </summary>
            public string POST_CODE;        // nvarchar(5)

            /// <summary>
            /// Gemeinde von Zählerplatz
            /// </summary>
            public string COMMUNITY;        // nvarchar(10)

            /// <summary>
            /// Clusterbezeichnung AUP_AREA
            /// </summary>
            public string AREA;             // nvarchar(20)

            /// <summary>
            /// Feld: Richtung-Erde
            /// </summary>
            public string FIELD_SECTION;    // nvarchar(20)

            /// <summary>
            /// y-Wert
            /// </summary>
            public string NORTHING;         // nvarchar(20)

            /// <summary>
            /// x-Wert
            /// </summary>
            public string EASTING;          // nvarchar(30)

            /// <summary>
            /// Herstelldatum Erdkabel
            /// </summary>
            public string YEAR_OF_MANUFACTURE; // nvarchar(20)

            /// <summary>
            /// Hersteller
            /// </summary>
            public string MANUFACTURE;      // nvarchar(150)
        };

        /// <summary>
        /// Kontakt zu einem Ziel aufnehmen: Anmeldung, Abfrage, Abmeldung
        /// </summary>
        /// <param name="DataSourceEin">Adresse des Ziels.</param>
        /// <returns>true wenn erfolgreich, sonst false (AusStatus enthält Infos).</returns>
        public bool Ausgeben(string DataSourceEin, 
                out List<TechnischerPlatz> tpAus)
        {
            string Provider = "Oracle.ManagedDataAccess.Client"; // von Nuget

            // The ^ placeholders are replaced literally below. Validate Connection makes the
            // provider check a pooled connection when it is opened.
            string Par1 = "Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort;Validate Connection=True";
            string Adresse = DataSourceEin;
            string Anmeldename = "GIS_LESER";
            string Kennwort = "<PASSWORD>";

            // Assigned before any database access, so the out list is always valid. It is empty
            // when the connection or query fails.
            tpAus = new List<TechnischerPlatz>();

            using (DBFactory ODBC = new DBFactory())
            {
                ODBC.FehlerMeldungAusgeben = false;

                string Par;
                Par = Par1.Replace("^Datenquelle", Adresse).Replace("^Anmeldename", Anmeldename).Replace("^Kennwort", Kennwort);
                if ( ODBC.Verbinden(Provider, Par) )
                {
                    string SQL;
                    SQL = @"
SELECT 
  ENum
FROM 
 T_Elemente
WHERE
 rownum < 10000";
                    if (ODBC.SQLAbfrage(SQL))
                    {
                        while (ODBC.Reader.Read())

                        {
                            // alle Objektfelder mit Testwerten belegen
                            string ENum = ODBC.Reader[0].ToString();
                            TechnischerPlatz tp = new TechnischerPlatz();
                            tp.MANUFACTURE = "manufacture " + ENum;
                            tp.AREA = "area " + ENum;
                            tp.CHANGE_INDICATOR = "change indicator " + ENum;
                            tp.COMMUNITY = "community " + ENum;
                            tp.EASTING = "easting " + ENum;
                            tp.FIELD_SECTION = "field section " + ENum;
                            tp.GIS_ID = "GIS Id " + ENum;
                            tp.HOUSE_NUM = "house num " + ENum;
                            tp.METERING_LOCATION = "metering location " + ENum;
                            tp.NORTHING = "northing " + ENum;
                            tp.POST_CODE = "post code " + ENum;
                            tp.STREET = "street " + ENum;
                            tp.TPLNR = "TPLNR " + ENum;
                            tp.TPLNR_TEXT = "TPLNR_TEXT " + ENum;
                            tp.YEAR_OF_MANUFACTURE = "year of manufacture "+ENum;
                            tpAus.Add(tp);
                        }
                        ODBC.Reader.Close();
                    }
                    else
                    {
                        AusStatus = ODBC.AusStatus; return false;
                    }
                }
                else
                {
                    AusStatus = ODBC.AusStatus; return false;
                }
            }
            // "ok" is set only on success; otherwise AusStatus carries the DBFactory message.
            AusStatus = "ok";
            return true;
        }
    }
}
