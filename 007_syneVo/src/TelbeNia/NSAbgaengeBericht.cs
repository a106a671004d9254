/*
 * Builds, for one low-voltage installation, the data behind a report of its outgoing feeders: a
 * station, the installation itself and a list of feeders, all read from the database. Each query
 * text comes from the general parameters, under keys formed as the parameter path plus a suffix,
 * and is run after "^Id" is replaced. Each Gib… method has to fill its SQL field before the
 * matching read method uses it. StationsIdHolen has to set m_StationsId before StationEinlesen
 * runs. Every step reports success as a bool, and most failures also show a message window.
 */
using System;
using System.Windows.Forms;
using SYVELIO;
using System.Text.RegularExpressions;
using syneVo;
using System.Collections.Generic;

namespace TelbeNia
{

    /// <summary>
    /// Klasse zum Erstellen eines Berichts über die NS-Abgänge
    /// </summary>
    public class NSAbgaengeBericht

    {
        #region "Private Felder"

        /// <summary>
        /// Output text box; it stays null when the two-argument constructor is used.
        /// </summary>
        private TextBox m_Ausgabe;
        /// <summary>
        /// Main form that gives access to the parameter lookup, the database connection, the data
        /// grid and m_Dol.
        /// </summary>
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Base path of the general parameters; each Gib… method appends a key such as " &gt; SQL
        /// Anlage" to it.
        /// </summary>
        private string m_AllgemeinerParameter;
        /// <summary>
        /// Station id read by StationsIdHolen and inserted into the station query by
        /// StationEinlesen.
        /// </summary>
        private string m_StationsId;
        /// <summary>
        /// Query text for the station id, with "^Id" as the placeholder for the installation id.
        /// </summary>
        private string m_SQLStationsId;
        /// <summary>
        /// Query text for the station data; neither constructor sets it, so GibStationSQL has to
        /// fill it before StationEinlesen calls Replace on it.
        /// </summary>
        private string m_SQLStation;
        /// <summary>
        /// Query text for the installation row, with "^Id" as the placeholder.
        /// </summary>
        private string m_SQLAnlage;
        /// <summary>
        /// Query text for the feeder rows, with "^Id" as the placeholder.
        /// </summary>
        private string m_SQLAbgaenge;
        /// <summary>
        /// Report template name; it starts at the constructor default and is passed by ref to
        /// GibParAllg in GibTemplateName.
        /// </summary>
        private string m_TemplateName;

        /// <summary>
        /// Die Station, welche im LORBEVEL ausgewählt wurde
        /// </summary>
        private StromStation m_Station;

        /// <summary>
        /// Die Anlage, welche im LORBEVEL ausgewählt wurde
        /// </summary>
        private NSAnlage m_Anlage;

        /// <summary>
        /// Die Abgänge der Anlage
        /// </summary>
        private List<NSAbgang> m_Abgaenge;

        #endregion

        /// <summary>
        /// liefert die Spaltennummer
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            // A null or empty column name gives -1 at once, and no message is shown.
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            // -1 means no match so far; it is also the value returned when no header matches.
            int i = -1;

            // The columns searched are those of m_FormHaupt.m_DataGrid.
            foreach (DataGridViewColumn item in m_FormHaupt.m_DataGrid.Columns)
            {
                // The header is tested as a case-insensitive regular expression made of the name
                // and the m_Dol.Ueb result for it, joined by "|". This is a search, not an exact
                // comparison, so "Nummer" also matches a header such as "Stationsnummer", and the
                // first matching column in collection order wins.
                if (Regex.IsMatch(item.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    i = item.Index;
                    break;
                }
            }

            // No header matched either alternative.
            if (i == -1)
            {
                // The message is optional, so callers that only probe for a column can stay
                // silent.
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }

            return i;
        }

        /// <summary>
        /// Holt den SQL aus den Allgemeienn Parametern
        /// </summary>
        private bool GibStationsIdSQL()
        {
            // For the path "Parameter > Bericht" the key looked up is "Parameter > Bericht > SQL
            // StationsId". On success the text arrives through the ref field.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL StationsId", ref m_SQLStationsId, false)) // Den SQL holen
            {
                // The message shows the full key after a blank line, so the user can find the
                // missing entry.
                MeldungsFenster.Zeigen(string.Format("Parameter für den SQL der StationsId nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL StationsId")); // Meldungsfenster
                return false;
            }

            return true;
        }

        /// <summary>
        /// Holt den SQL aus den Allgemeienn Parametern
        /// </summary>
        private bool GibStationSQL()
        {
            // Sets m_SQLStation, which neither constructor initialises, so StationEinlesen relies
            // on this call having succeeded first.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Station", ref m_SQLStation, false)) // Den SQL holen
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den SQL der Station nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Station")); // Meldungsfenster
                return false;
            }

            return true;
        }

        /// <summary>
        /// Holt den SQL aus den Allgemeienn Parametern
        /// </summary>
        private bool GibAnlageSQL()
        {
            // Same pattern with the key suffix " > SQL Anlage"; the result goes into m_SQLAnlage.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Anlage", ref m_SQLAnlage, false)) // Den SQL holen
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den SQL der Anlage nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Anlage")); // Meldungsfenster
                return false;
            }

            return true;
        }

        /// <summary>
        /// Holt den SQL aus den Allgemeienn Parametern
        /// </summary>
        private bool GibAbgaengeSQL()
        {
            // Same pattern with the key suffix " > SQL Abgänge"; the result goes into
            // m_SQLAbgaenge.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Abgänge", ref m_SQLAbgaenge, false)) // Den SQL holen
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den SQL der Abgänge nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Abgänge")); // Meldungsfenster
                return false;
            }

            return true;
        }

        /// <summary>
        /// Holt den Templatenamen aus den Allgemeinen Parametern
        /// </summary>
        private bool GibTemplateName()
        {
            // The constructor default sits in m_TemplateName when it is passed by ref here, so
            // whether it stays depends on what GibParAllg writes back.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Templatename", ref m_TemplateName, false)) // Den Templatename holen
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den Templatenamen SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > Templatename")); // Meldungsfenster
                return false;
            }

            return true;
        }

        /// <summary>
        /// Die StationsId aus der Datenbank holen
        /// </summary>
        private bool StationsIdHolen(string AnlagenId)
        {
            string SQL = @"
SELECT
ID_STATION
FROM
T_STROM_STAT_NSANLAGEN
WHERE
ID = ^Id
";
            // Every "^Id" in the configured query is replaced by the installation id as plain
            // text. For example, with id 42, "ID = ^Id" becomes "ID = 42".
            SQL = m_SQLStationsId.Replace("^Id", AnlagenId);

            // The connection and its Reader belong to the main form and are shared by all read
            // methods, so each read closes the reader before the next query.
            var DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(SQL))
            {
                return false;
            }

            // Only the first row is used; any further rows are ignored.
            if (DB.Reader.Read())
            {
                // The configured query must return a column named ID_STATION. A database null
                // becomes an empty string through ToString.
                m_StationsId = DB.Reader["ID_STATION"].ToString();
                DB.Reader.Close();
            }
            else
            {
                // No row means the installation id matched nothing, and m_StationsId keeps its
                // earlier value.
                MeldungsFenster.Zeigen("kann StationsId nicht einlesen!");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Die Daten der Station aus der Datenbank holen
        /// </summary>
        private bool StationEinlesen()
        {
            string SQL = @"
SELECT
NUMMER,
NAME
FROM
T_STROM_STAT_STATIONEN
WHERE
ID = ^Id
";
            // Uses the id from StationsIdHolen, so that call has to come first.
            SQL = m_SQLStation.Replace("^Id", m_StationsId);

            var DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(SQL))
            {
                return false;
            }

            // The first row gives NUMMER and NAME; the configured query must return columns with
            // exactly these names.
            if (DB.Reader.Read())
            {
                string Nummer = DB.Reader["NUMMER"].ToString();
                string Bezeichnung = DB.Reader["NAME"].ToString();

                // Any earlier station is dropped and replaced, so each instance holds only the
                // last station read.
                if (m_Station != null)
                {
                    m_Station = null;
                }
                // Number and name are kept as strings, as read from the reader.
                m_Station = new StromStation(Nummer, Bezeichnung);
                DB.Reader.Close();
            }
            else
            {
                MeldungsFenster.Zeigen("kann Stationsdaten nicht einlesen!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Die Daten der Anlage aus der Datenbank holen
        /// </summary>
        private bool AnlageEinlesen(string AnlagenId)
        {
            string SQL = $@"
SELECT 
  a.NUMMER, 
  a.BEZEICHNUNG, 
  a.NENNSTROM, 
  a.wandleranschluss, 
  a.wandleranschlusswert, 
  (
    SELECT 
      verhaeltnis 
    FROM 
      t_strom_stat_uebersetzverhaelt v 
    WHERE 
      a.wandleranschlusswert = v.anzeigewert 
  ) AS wandlerfaktor, 
  (
    SELECT 
      MAX(datum) 
    FROM 
      t_strom_nsanlage_lastmessungen l 
    WHERE 
      a.id = l.id_anlage 
  ) AS datum_letzte_lastmessung, 
  (
    SELECT 
      lm.ablesung 
    FROM 
      t_strom_nsanlage_lastmessungen lm JOIN ( 
                                              SELECT 
                                                id_anlage, 
                                                MAX(datum) AS datum 
                                              FROM 
                                                t_strom_nsanlage_lastmessungen 
                                              GROUP BY 
                                                id_anlage 
                                             ) lm2 
                                        ON   lm.id_anlage = lm2.id_anlage 
                                             AND lm.datum = lm2.datum 
    WHERE 
      a.id = lm.id_anlage 
  ) AS letzte_lastmessung, 
  (
    SELECT 
      COUNT(*) 
    FROM 
      t_strom_nsanlage_lastmessungen lm 
    WHERE 
      a.id = lm.id_anlage 
  ) AS anzahl_lastmessungen, 
  (
    SELECT 
      MAX(datum) 
    FROM 
      t_strom_schleppzeigermessungen s 
    WHERE 
      a.id_station = s.id_station 
  ) AS datum_schleppzeigermessungen, 
  (
    SELECT 
      sum(ablesung) 
    FROM 
      t_strom_schleppzeigermessungen s1 JOIN (
                                              SELECT 
                                                id_station, 
                                                MAX(datum) AS datum 
                                              FROM 
                                                t_strom_schleppzeigermessungen 
                                              GROUP BY 
                                                id_station 
                                             ) s2 
                                        ON   s1.id_station = s2.id_station 
                                             AND s1.datum = s2.datum 
    WHERE 
      a.id_station = s1.id_station 
  ) AS summe_schleppzeigermessungen,
  (SELECT WERT FROM T_STROM_AUSWAHLFELDER WHERE THEMA = 'Strom > JaNein' AND SCHLUESSEL = a.Trennlasche) as Trennlasche,
  (SELECT WERT FROM T_STROM_AUSWAHLFELDER WHERE THEMA = 'Strom > JaNein' AND SCHLUESSEL = TO_CHAR(a.RUECKLEISTUNGSRELAIS)) as RUECKLEISTUNGSRELAIS,
  a.HERSTELLER,
  a.Typ, 
  a.INBETRIEBNAHME,
  a.EIGENTUEMER, 
  a.BEMERKUNG, 
  'Anlage ' || a.NUMMER as Bezeichner_Lang,
  (SELECT WERT FROM T_STROM_AUSWAHLFELDER WHERE THEMA = 'Strom > JaNein' AND SCHLUESSEL = a.STRASSEN_BEL_AUFSCHALTPKT) as STRASSEN_BEL_AUFSCHALTPKT,
  a.HELLIGKEITSZONE, 
  a.ID, 
  a.ID_STATION, 
  (
    SELECT count(*)
    FROM
    T_STROM_STAT_NSABGAENGE
    WHERE ID_NSANLAGE = a.Id
  ) as nAbgaenge
FROM 
  T_STROM_STAT_NSANLAGEN a, 
  T_STROM_STAT_STATIONEN s 
WHERE 
  A.ID_STATION = s.ID 
  AND a.ID = {AnlagenId}
ORDER BY 
  a.NUMMER
";

            // Same textual substitution as for the station id, here on the query from
            // GibAnlageSQL.
            SQL = m_SQLAnlage.Replace("^Id", AnlagenId);

            var DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(SQL))
            {
                return false;
            }

            // A single row is expected; the configured query must return all sixteen columns read
            // below under these names.
            if (DB.Reader.Read())
            {
                // Every field is converted with ToString, so database nulls become empty strings
                // and numbers keep the form the reader's ToString gives them.
                string Nummer = DB.Reader["NUMMER"].ToString();
                string Bezeichnung = DB.Reader["BEZEICHNUNG"].ToString();
                string Nennstrom = DB.Reader["NENNSTROM"].ToString();
                string Wandleranschluss = DB.Reader["wandleranschluss"].ToString();
                string Wandleranschlusswert = DB.Reader["wandleranschlusswert"].ToString();
                // Column names are matched as the configured query spells them, such as
                // "wandlerfaktor" and "nAbgaenge".
                string Wandlerfaktor = DB.Reader["wandlerfaktor"].ToString();
                string Trennlasche = DB.Reader["Trennlasche"].ToString();
                string Rueckleistungsrelais = DB.Reader["RUECKLEISTUNGSRELAIS"].ToString();
                string Hersteller = DB.Reader["HERSTELLER"].ToString();
                string Typ = DB.Reader["Typ"].ToString();
                string StrassenBel = DB.Reader["STRASSEN_BEL_AUFSCHALTPKT"].ToString();
                string Helligkeitszone = DB.Reader["HELLIGKEITSZONE"].ToString();
                string Eigentuemer = DB.Reader["EIGENTUEMER"].ToString();
                string Inbetriebnahme = DB.Reader["INBETRIEBNAHME"].ToString();
                // The feeder count is kept as text, the same way as every other field.
                string AnzahlAbgaenge = DB.Reader["nAbgaenge"].ToString();
                string Bemerkung = DB.Reader["BEMERKUNG"].ToString();

                if (m_Anlage != null)
                {
                    m_Anlage = null;
                }
                // The argument order must follow the NSAnlage constructor's parameter order,
                // because all sixteen arguments are strings and a swap would compile.
                m_Anlage = new NSAnlage(Nummer, Bezeichnung, Nennstrom, Wandleranschluss, Wandleranschlusswert, Wandlerfaktor, Trennlasche, Rueckleistungsrelais, Hersteller, Typ, StrassenBel, Helligkeitszone, Eigentuemer, Inbetriebnahme, AnzahlAbgaenge, Bemerkung);
                // The reader is closed only after a row was found.
                DB.Reader.Close();
            }
            else
            {
                MeldungsFenster.Zeigen("kann Anlage nicht einlesen!");
                return false;
            }

            return true;

        }

        /// <summary>
        /// Die Daten aller Abgänge der Anlage aus der Datenbank holen
        /// </summary>
        private bool AbgaengeEinlesen(string AnlagenId)
        {
            string SQL = $@"
/* Wird fuer die Vorauswahl benoetigt, damit nicht alle Stationen geladen werden, sondern nur die der entsprechenden NS-Anlage */
With V_StationsID as (
SELECT DISTINCT
stat.ID,
stat.NUMMER
FROM
LORBEVEL_Sachinfo.T_STROM_STAT_STATIONEN stat,
LORBEVEL_Sachinfo.T_STROM_STAT_NSANLAGEN anl,
LORBEVEL_Sachinfo.T_STROM_STAT_NSABGAENGE nsa
WHERE
  anl.ID_STATION = stat.ID
  AND nsa.ID_NSANLAGE = anl.ID
  AND anl.ID = {AnlagenId}
),

/* Enthaelt alle Umspannstaionen (Mit der Vorauswahl nur die der Muttertabelle) */
V_Stationen as (
SELECT
stationen_elemente.enum as enum_station,
stationen_sachsatz.schluessel_wert as nummer_station,
stationen_info.name as name_station,
stationen_info.ID as id_station
FROM
LORBEVEL_Strom.T_ELEMENTE stationen_elemente,
LORBEVEL_Strom.T_Sachsatz stationen_sachsatz,
LORBEVEL_Sachinfo.T_Strom_Stat_Stationen stationen_info
WHERE
stationen_elemente.Typ = 'SY'
AND stationen_elemente.par_d_05 = 1
AND stationen_sachsatz.Tabelle = 'T_STATION'
AND stationen_elemente.enum = stationen_sachsatz.enum
AND stationen_sachsatz.schluessel_wert = TO_CHAR(stationen_info.nummer)
/* Hier wird die Vorauswahl getroffen */
AND stationen_info.nummer IN (SELECT NUMMER FROM V_StationsID)
ORDER BY
to_number( regexp_substr( stationen_sachsatz.schluessel_wert, '\d+' ) )
),

/* Enthaelt alle Leitungen die eine Niederspannungssammelschiene (NS-Anlagen) darstellen */
V_Anlagen as (
SELECT
anlagen_elemente.enum as enum_anlage,
anlagen_leitung.lbz as lbz_anlage,
anlagen_leitung.querschnitt as querschnitt_anlage
FROM
LORBEVEL_Strom.T_ELEMENTE anlagen_elemente,
LORBEVEL_Strom.T_LtgDef anlagen_leitung
WHERE
anlagen_elemente.Typ = 'LT'
AND anlagen_elemente.par_t_01 = 'NK'
AND anlagen_elemente.par_d_01 = anlagen_leitung.lbz
AND anlagen_leitung.querschnitt LIKE 'Sammelschiene%'
),

/* Enthaelt alle Umspannstationen mit den dazugehoerigen Niederspannungssammelschienen (NS-Anlagen) */
V_Stationsanlagen as (
SELECT
station_zu_anlagen.enum_master as enum_station,
stationen.nummer_station,
stationen.name_station,
stationen.id_station,
station_zu_anlagen.enum_detail as enum_anlage,
row_number() over(partition by station_zu_anlagen.enum_master order by station_zu_anlagen.enum_detail) as nummer_anlage,
anlagen_elemente.typ,
anlagen.querschnitt_anlage
FROM
V_Stationen stationen
LEFT JOIN LORBEVEL_Strom.T_Relation station_zu_anlagen ON station_zu_anlagen.enum_master = stationen.enum_station
LEFT JOIN LORBEVEL_Strom.T_Elemente anlagen_elemente ON anlagen_elemente.enum = station_zu_anlagen.enum_detail
LEFT JOIN V_Anlagen anlagen ON anlagen.enum_anlage = station_zu_anlagen.enum_detail
WHERE
anlagen.querschnitt_anlage IS NOT NULL
ORDER BY
station_zu_anlagen.enum_detail
),

/* Zusaetzlich zu den Stationen mit ihren NS-Sammelschienen (Anlagen) enthaelt diese Sicht noch die Informationen ueber die
   Anschluesse und die daran angeschlossenen Sicherungen / Leitungen an den Sammelschienen */
V_Gesamt as (
SELECT DISTINCT
stat_anlagen.enum_station,
stat_anlagen.nummer_station,
stat_anlagen.name_station,
stat_anlagen.id_station,
anschluss.enum_master as enum_anlage,
stat_anlagen.nummer_anlage,
anlagen_sachinfo.id as id_anlage,
anschluss.enum_detail as enum_anschluss,
e.Typ as anschluss_typ,
d.WERT as anschluss_nr,
Schalter.SchalterTyp,
Schalter.SchalterMaxWert,
CASE 
  WHEN regexp_like(Schalter.Blockname, '_AUF_') THEN 'ja'
  ELSE NULL
END Trennstelle,
CASE 
  WHEN Schalter.ENum_Schalter is not null THEN Schalter.ENum_Schalter
  ELSE 0
END ENum_Schalter,
Schalter.Blockname,
Schalter.LtgTyp,
Schalter.LtgAufbau,
Schalter.LtgQuerschnitt, 
Schalter.LtgBaujahr,
DeskFarbCode.Wert as LtgFarbCode,
DeskZiel.Wert as Ziel_erfasst,
e.xa as xa_anschluss,
e.ya as ya_anschluss
FROM
V_Stationsanlagen stat_anlagen
LEFT JOIN LORBEVEL_Strom.T_Relation anschluss ON anschluss.enum_master = stat_anlagen.enum_anlage
LEFT JOIN LORBEVEL_Strom.T_Elemente e ON e.enum = anschluss.enum_detail
LEFT JOIN LORBEVEL_Strom.T_Deskriptor DeskFarbCode ON DeskFarbCode.Name = 'Farbcode' AND DeskFarbCode.ENum = e.enum
LEFT JOIN LORBEVEL_Strom.T_Deskriptor DeskZiel ON DeskZiel.Name = 'Ziel_erfasst' AND DeskZiel.ENum = e.enum
LEFT JOIN LORBEVEL_Strom.T_Deskriptor d ON d.Name = 'S_ANSCHLUSS_NUMMER' AND d.enum = anschluss.enum_detail
LEFT JOIN LORBEVEL_Strom.T_Relation leitung ON leitung.enum_detail = anschluss.enum_detail AND leitung.enum_master <> anschluss.enum_master
LEFT JOIN LORBEVEL_Sachinfo.T_STROM_STAT_NSANLAGEN anlagen_sachinfo ON anlagen_sachinfo.ID_STATION = stat_anlagen.id_station AND anlagen_sachinfo.NUMMER = TO_NUMBER(stat_anlagen.nummer_anlage)
LEFT JOIN
(
  SELECT 
  rr1.enum_detail as ENum_Anschluss, 
  e3.enum as ENum_Schalter, 
  e3.par_t_01 as BlockName,
  DeskTyp.Wert as SchalterTyp,
  DeskMaxWert.Wert as SchalterMaxWert,
  Ltg.LtgTyp,
  Ltg.LtgAufbau,
  Ltg.LtgQuerschnitt, 
  Ltg.LtgBaujahr
  FROM
  LORBEVEL_Strom.T_Relation rr1,
  LORBEVEL_Strom.T_Relation rr2,
  LORBEVEL_Strom.T_Relation rr3, 
  LORBEVEL_Strom.T_Elemente e3
  LEFT JOIN LORBEVEL_Strom.T_Deskriptor DeskTyp ON DeskTyp.Name = 'SchalterTyp' AND DeskTyp.ENum = e3.enum
  LEFT JOIN LORBEVEL_Strom.T_Deskriptor DeskMaxWert ON DeskMaxWert.Name = 'SchalterMaxWert' AND DeskMaxWert.ENum = e3.enum
  LEFT JOIN
  ( 
    SELECT
    rrr1.enum_master as ENumSchalter, ld.Typ as LtgTyp, ld.Aufbau as LtgAufbau, ld.Querschnitt as LtgQuerschnitt, e4.par_d_02 as LtgBaujahr
    FROM
    LORBEVEL_Strom.T_Relation rrr1, LORBEVEL_Strom.T_Relation rrr2, LORBEVEL_Strom.T_Elemente e4, LORBEVEL_Strom.T_LtgDef ld
    WHERE
    rrr1.enum_detail = rrr2.enum_detail
    AND rrr2.enum_master = e4.enum
    AND e4.Typ = 'LT'
    AND e4.par_d_03 > .3
    AND e4.par_d_01 = ld.LBZ
  ) Ltg ON LTG.ENumSchalter = e3.enum
  WHERE
  rr1.enum_master = rr2.enum_master
  AND rr2.enum_detail = rr3.enum_detail
  AND rr3.enum_master = e3.enum
  AND e3.Typ = 'SY'
  AND e3.par_t_01 LIKE '%SCHALTER%'
) Schalter ON Schalter.ENum_Anschluss = anschluss.enum_detail
WHERE
d.WERT IS NOT NULL
ORDER BY
to_number( regexp_substr( stat_anlagen.nummer_station, '\d+' ) ),
to_number( regexp_substr( stat_anlagen.nummer_anlage, '\d+' ) ),
to_number( regexp_substr( d.WERT, '\d+' ) ),
ENum_Schalter NULLS FIRST
)

SELECT
  TO_CHAR(nsa.NUMMER) AS NUMMER,
  nsa.BEZEICHNUNG, 
  nsa.GROESSE,
  TO_NUMBER(nsa.ABSICHERUNG) AS ABSICHERUNG, 
  nsa.WANDLERWERT,
  nsa.EIGENTUEMER, 
  nsa.BEMERKUNG,
  a.LtgTyp,
  a.LtgAufbau,
  a.LtgQuerschnitt, 
  a.LtgBaujahr,
  a.Ziel_erfasst,
  a.LtgFarbCode,
  a.enum_anschluss,
  a.xa_anschluss,
  a.ya_anschluss,
  a.nummer_station,
  nsa.ID_NSANLAGE, 
  nsa.ID 
FROM 
  T_STROM_STAT_NSABGAENGE nsa
  LEFT JOIN V_Gesamt a ON a.id_anlage = nsa.ID_NSANLAGE AND a.anschluss_nr = nsa.NUMMER
WHERE 
  1 = 1 
  AND nsa.ID_NSANLAGE = {AnlagenId}
ORDER BY 
  TO_NUMBER(REGEXP_SUBSTR( NUMMER, '\d+' )), NUMMER asc
";

            // The configured feeder query gets the installation id in place of every "^Id".
            SQL = m_SQLAbgaenge.Replace("^Id", AnlagenId);

            // The list is replaced before the query runs, so a failed query leaves m_Abgaenge as
            // an empty list, not the feeders of the previous installation.
            if (m_Abgaenge != null)
            {
                m_Abgaenge = null;
            }
            m_Abgaenge = new List<NSAbgang>();

            var DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(SQL))
            {
                return false;
            }

            // One NSAbgang is created per row, in the row order of the query. Zero rows give an
            // empty list and still return true.
            while (DB.Reader.Read())
            {
                string Nummer = DB.Reader["NUMMER"].ToString();
                string Bezeichnung = DB.Reader["BEZEICHNUNG"].ToString();
                string LtgFarbCode = DB.Reader["LtgFarbCode"].ToString();
                string Groesse = DB.Reader["GROESSE"].ToString();
                string Absicherung = DB.Reader["ABSICHERUNG"].ToString();
                string Messeinrichtung = DB.Reader["WANDLERWERT"].ToString();
                // Type and construction are joined with one space, so "A" and "B" give "A B", and
                // two empty values give a single space.
                string Leitung = DB.Reader["LtgTyp"].ToString() + " " + DB.Reader["LtgAufbau"].ToString();
                string LtgQuerschnitt = DB.Reader["LtgQuerschnitt"].ToString();
                // WANDLERWERT is passed as the measuring-device value, and the eight arguments
                // follow the NSAbgang parameter order.
                m_Abgaenge.Add(new NSAbgang(Nummer, Bezeichnung, LtgFarbCode, Leitung, LtgQuerschnitt, Groesse, Absicherung, Messeinrichtung));
            }
            // Closed after the loop, because the reader is shared with the other read methods.
            DB.Reader.Close();

            return true;

        }
        
        /// <summary>
        /// Der Konstruktor
        /// </summary>
        /// <param name="FormHaupt"></param>
        /// <param name="AllgemeinerParameter"></param>
        public NSAbgaengeBericht(FormHaupt FormHaupt, string AllgemeinerParameter)
        {
            // A path made only of whitespace counts as missing. In that case a message is shown
            // and the constructor returns with every field left at its default.
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!"));
                return;
            }

            // Stores the path that every parameter key is built from.
            m_AllgemeinerParameter = AllgemeinerParameter;
            m_FormHaupt = FormHaupt;
            // This constructor creates no output text box.
            m_Ausgabe = null;
            m_Abgaenge = new List<NSAbgang>();
            m_SQLStationsId = "";
            m_SQLAnlage = "";
            m_SQLAbgaenge = "";
            // Default template name, kept unless GibTemplateName writes another one.
            m_TemplateName = "Strom-Stationen-NS-Abgänge";
        }

        /// <summary>
        /// Der Konstruktor
        /// </summary>
        /// <param name="FormHaupt"></param>
        /// <param name="AllgemeinerParameter"></param>
        /// <param name="Ausgabe"></param>
        public NSAbgaengeBericht(FormHaupt FormHaupt, string AllgemeinerParameter, TextBox Ausgabe)
        {
            // Same check as in the other constructor: a blank path stops construction after the
            // message.
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!"));
                return;
            }

            m_AllgemeinerParameter = AllgemeinerParameter;
            // The text box is only stored here; no method shown writes to it.
            m_Ausgabe = Ausgabe;
            m_FormHaupt = FormHaupt;
            m_Abgaenge = new List<NSAbgang>();
            m_SQLStationsId = "";
            m_SQLAnlage = "";
            m_SQLAbgaenge = "";
            // Both constructors set the same default template name.
            m_TemplateName = "Strom-Stationen-NS-Abgänge";
        }
    }
}
