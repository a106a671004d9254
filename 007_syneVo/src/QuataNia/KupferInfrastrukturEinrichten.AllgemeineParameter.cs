/*
 * Assembles the INSERT statements that seed the settings table T_Allgemeine_Parameter, each row
 * carrying a Name, a Wert and a Bemerkungen text. Some values are plain flags, sizes or a path for
 * the Klemmleisten export and the Dienstverlauf report. The others are complete query texts stored
 * as the Wert. Only those query texts go through string.Format with the field m_DBTabellenPraefix,
 * so every table they name becomes T plus the prefix plus the table name, while the target table
 * T_Allgemeine_Parameter is never prefixed. Nothing is executed here: the single method only
 * builds strings and returns them in a fixed order.
 */
using System.Collections.Generic;

namespace QuataNia
{
    public partial class KupferInfrastrukturEinrichten
    {
        /// <summary>
        /// Returns a new list of 20 entries on every call, in this order: five Klemmleisten export
        /// settings, the Doppelader key list, the Klemmleisten query, the two Dienste verfolgen
        /// queries, eight Dienstverlauf report settings and three report queries. Each entry is
        /// exactly one INSERT, and none ends with a semicolon. The entries differ in surrounding
        /// whitespace because only the first five are trimmed. m_DBTabellenPraefix is read anew on
        /// each call, so whatever prefix it holds at that moment appears in all six formatted query
        /// texts.
        /// </summary>
        private List<string> GibUDVAllgemeineParameter()
        {
            // Filled strictly in the order of the Add calls, with nothing sorted or de-duplicated,
            // so moving an Add moves that statement within the returned list.
            List<string> parameterListe = new List<string>();

            // Excel-Export Klemmleisten: einfache Parameter
            string grundParameter =
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > Dienst','0','Gibt an ob Felder mit gleichem Dienst zusammengefügt werden sollen');\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > Kabelnummern','1','Gibt an ob Felder mit gleichen Kabelnummern zusammengefügt werden sollen');\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > Kabeltypen','1','Gibt an ob Felder mit gleichen Kabeltypen zusammengefügt werden sollen');\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > Pfad','Exporte\\Klemmleisten','Pfad in welchem die Exportdateien gespeichert werden sollen');\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > Ziel','0','Gibt an ob Felder mit gleichem Ziel zusammengefügt werden sollen');\r\n";

            // Each of the five INSERTs above ends in a semicolon followed by CR LF, so Split(';')
            // yields six pieces. Five are statements, each still starting with CR LF and now
            // without its semicolon. The last piece holds only the closing CR LF. The split is
            // only correct while no Name, Wert or Bemerkungen in this block contains a semicolon
            // of its own; one more semicolon would cut its statement into two invalid fragments.
            foreach (string statement in grundParameter.Split(';'))
            {
                // Skips the trailing CR LF piece left after the last semicolon; without this check
                // an empty sixth statement would reach the list.
                if (!string.IsNullOrWhiteSpace(statement))
                {
                    // Trim strips the leading CR LF, so these five entries begin directly with
                    // INSERT. It touches only outer whitespace: the Pfad value keeps its single
                    // backslash, written as a doubled backslash in the C# literal, and the quotes
                    // inside each statement stay as they are.
                    parameterListe.Add(statement.Trim());
                }
            }

            // Added outside grundParameter because its value '2;3' and its remark both contain
            // semicolons. Run through the split above, this INSERT would fall into three
            // fragments, none of them a valid statement. The value holds key values separated by
            // ';'. The Klemmleisten query further down names the keys '2' and '3' literally in its
            // CASE branches, so changing this default leaves that query unchanged.
            string sqlDoppelader = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > Schlüssel-Doppelader','2;3','Alle Schlüsselwerte durch ; getrennt, für die die Doppelader Nummerierung gilt.')\r\n";
            // Added untrimmed, so this entry keeps its leading and trailing CR LF; the same holds
            // for every entry added after it.
            parameterListe.Add(sqlDoppelader);

            // Excel-Export Klemmleisten: SQL
            string sqlKlemmleisten = string.Format(
                "\r\n" +
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Klemmleisten > SQL','WITH V_KNOTEN_LINKS AS (\r\n" +
                "SELECT\r\n" +
                "s.ID_FASER_LINKS AS ID_FASER,\r\n" +
                "s.ID_RANGIER_FELD AS ID_RANGIER_FELD,\r\n" +
                "r.ID_KNOTEN,\r\n" +
                "kn.NAME AS KNOTEN_NAME_ALT,\r\n" +
                "kn.NUMMER,\r\n" +
                "TRIM(CASE WHEN kn.NAME IS NOT NULL THEN kn.NAME ELSE NULL END || CASE WHEN a.WERT IS NOT NULL THEN '' ('' || a.WERT || '')'' ELSE NULL END) AS KNOTEN_NAME,\r\n" +
                "TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.NAME END) AS KNOTEN_NAME_ADDRESSE\r\n" +
                "FROM\r\n" +
                "T{0}RANGIER_STECKPLAETZE s\r\n" +
                "LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD\r\n" +
                "LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS\r\n" +
                "LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL\r\n" +
                "LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON\r\n" +
                "LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''\r\n" +
                "WHERE\r\n" +
                "r.ID_KNOTEN <> kn.ID_GUID\r\n" +
                "\r\n" +
                "UNION\r\n" +
                "\r\n" +
                "SELECT\r\n" +
                "s.ID_FASER_LINKS AS ID_FASER,\r\n" +
                "s.ID_RANGIER_FELD AS ID_RANGIER_FELD,\r\n" +
                "r.ID_KNOTEN,\r\n" +
                "kn.NAME AS KNOTEN_NAME_ALT,\r\n" +
                "kn.NUMMER,\r\n" +
                "TRIM(CASE WHEN kn.NAME IS NOT NULL THEN kn.NAME ELSE NULL END || CASE WHEN a.WERT IS NOT NULL THEN '' ('' || a.WERT || '')'' ELSE NULL END) AS KNOTEN_NAME,\r\n" +
                "TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.NAME END) AS KNOTEN_NAME_ADDRESSE\r\n" +
                "FROM\r\n" +
                "T{0}RANGIER_STECKPLAETZE s\r\n" +
                "LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD\r\n" +
                "LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS\r\n" +
                "LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL\r\n" +
                "LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH\r\n" +
                "LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''\r\n" +
                "WHERE\r\n" +
                "r.ID_KNOTEN <> kn.ID_GUID\r\n" +
                "),\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "V_KNOTEN_RECHTS AS (\r\n" +
                "SELECT\r\n" +
                "s.ID_FASER_RECHTS AS ID_FASER,\r\n" +
                "s.ID_RANGIER_FELD AS ID_RANGIER_FELD,\r\n" +
                "r.ID_KNOTEN,\r\n" +
                "kn.NAME AS KNOTEN_NAME_ALT,\r\n" +
                "kn.NUMMER,\r\n" +
                "TRIM(CASE WHEN kn.NAME IS NOT NULL THEN kn.NAME ELSE NULL END || CASE WHEN a.WERT IS NOT NULL THEN '' ('' || a.WERT || '')'' ELSE NULL END) AS KNOTEN_NAME,\r\n" +
                "TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.NAME END) AS KNOTEN_NAME_ADDRESSE\r\n" +
                "FROM\r\n" +
                "T{0}RANGIER_STECKPLAETZE s\r\n" +
                "LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD\r\n" +
                "LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS\r\n" +
                "LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL\r\n" +
                "LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON\r\n" +
                "LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''\r\n" +
                "WHERE\r\n" +
                "r.ID_KNOTEN <> kn.ID_GUID\r\n" +
                "\r\n" +
                "UNION\r\n" +
                "\r\n" +
                "SELECT\r\n" +
                "s.ID_FASER_RECHTS AS ID_FASER,\r\n" +
                "s.ID_RANGIER_FELD AS ID_RANGIER_FELD,\r\n" +
                "r.ID_KNOTEN,\r\n" +
                "kn.NAME AS KNOTEN_NAME_ALT,\r\n" +
                "kn.NUMMER,\r\n" +
                "TRIM(CASE WHEN kn.NAME IS NOT NULL THEN kn.NAME ELSE NULL END || CASE WHEN a.WERT IS NOT NULL THEN '' ('' || a.WERT || '')'' ELSE NULL END) AS KNOTEN_NAME,\r\n" +
                "TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.NAME END) AS KNOTEN_NAME_ADDRESSE\r\n" +
                "FROM\r\n" +
                "T{0}RANGIER_STECKPLAETZE s\r\n" +
                "LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD\r\n" +
                "LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS\r\n" +
                "LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL\r\n" +
                "LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH\r\n" +
                "LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''\r\n" +
                "WHERE\r\n" +
                "r.ID_KNOTEN <> kn.ID_GUID\r\n" +
                "),\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "V_KNOTEN_BEZ AS (\r\n" +
                "SELECT\r\n" +
                "  TRIM(k.NUMMER || CASE WHEN k.NAME IS NOT NULL THEN '' - '' || k.NAME ELSE NULL END || CASE WHEN a.WERT IS NOT NULL THEN '' ('' || a.WERT || '')'' ELSE NULL END) AS KNOTEN_BEZEICHNUNG,\r\n" +
                "  TRIM(CASE WHEN k.STRASSE IS NOT NULL THEN '' '' || k.STRASSE ELSE NULL END || CASE WHEN k.HAUSNUMMER IS NOT NULL THEN '' '' || k.HAUSNUMMER ELSE NULL END) AS KNOTEN_ORT,\r\n" +
                "  f.ID_GUID\r\n" +
                "FROM\r\n" +
                "  T{0}RANGIER_FELDER f\r\n" +
                "  LEFT JOIN T{0}KNOTEN k ON k.ID_GUID = f.ID_KNOTEN\r\n" +
                "  LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = k.TYP AND a.THEMA = ''Knoten > Typ''\r\n" +
                "),\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "V_Schirm AS (\r\n" +
                "SELECT\r\n" +
                "  k.ID_GUID as Schluessel,\r\n" +
                "  k.NUMMER || '' (''|| knVon.Name || '' - '' || knNach.Name || '')'' as Wert,\r\n" +
                "  k.Nummer as Nummer\r\n" +
                "\r\n" +
                "FROM\r\n" +
                " T{0}KABEL k\r\n" +
                "  LEFT JOIN T{0}Knoten knVon\r\n" +
                "   ON knVON.id_guid = k.ID_KNOTEN_VON \r\n" +
                "  LEFT JOIN T{0}Knoten knNach\r\n" +
                "   ON knNach.id_guid = ID_KNOTEN_Nach  \r\n" +
                ")\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "SELECT \r\n" +
                "  (SELECT NUMMER || CASE WHEN KNOTEN_NAME IS NOT NULL THEN '' - '' || KNOTEN_NAME ELSE NULL END FROM V_KNOTEN_LINKS WHERE ID_FASER = rs.ID_FASER_LINKS AND ID_RANGIER_FELD = rs.ID_RANGIER_FELD) AS ANSCHLUSS_FASERN_LINKS,\r\n" +
                "  \r\n" +
                "  rfQuelle.Name AS Von_Leiste,\r\n" +
                "  \r\n" +
                "  CASE\r\n" +
                "   WHEN rfQuelle.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsQuelle.Nummer)\r\n" +
                "   ELSE to_char(rsQuelle.NUMMER) || \r\n" +
                "    CASE WHEN rsQuelle.Name IS NOT NULL\r\n" +
                "    THEN '' ('' || rsQuelle.Name || '')''\r\n" +
                "   END\r\n" +
                "  END AS Von_Klemme,\r\n" +
                "  \r\n" +
                "  -- Typ des Anschlusses: Dienst oder Kabel\r\n" +
                "  TRIM(\r\n" +
                "  CASE\r\n" +
                "   WHEN k.nummer IS NOT NULL THEN ''Kabel ''\r\n" +
                "   WHEN d.Nummer IS NOT NULL THEN ''Dienst ''\r\n" +
                "   ELSE NULL\r\n" +
                "  END\r\n" +
                "  ||\r\n" +
                "  -- Nummer des Anschlusses: DienstNr oder KabelNr\r\n" +
                "  CASE\r\n" +
                "   WHEN k.nummer IS NOT NULL THEN to_char( k.Nummer ) || CASE WHEN k.NAME IS NOT NULL THEN '' ('' || k.NAME || '')'' ELSE NULL END\r\n" +
                "   WHEN d.Nummer IS NOT NULL THEN\r\n" +
                "    ( CASE \r\n" +
                "      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name\r\n" +
                "      ELSE NULL\r\n" +
                "     END\r\n" +
                "    ) \r\n" +
                "   ELSE NULL\r\n" +
                "  END\r\n" +
                "  ) AS Anschluss,   \r\n" +
                "  \r\n" +
                "  -- Fasernummer des Anschlusses\r\n" +
                "  CASE\r\n" +
                "   WHEN k.nummer IS NOT NULL THEN f.Nummer\r\n" +
                "   WHEN d.Nummer IS NOT NULL THEN df.Nummer\r\n" +
                "   ELSE NULL\r\n" +
                "  END Anschluss_Faser,   \r\n" +
                "  \r\n" +
                "  /*\r\n" +
                "  -- Fasernummer des Anschlusses\r\n" +
                "  CASE\r\n" +
                "   WHEN k.nummer IS NOT NULL THEN CU_DoppelAderNummer(f.Nummer)\r\n" +
                "   WHEN d.Nummer IS NOT NULL THEN CU_DoppelAderNummer(df.Nummer)\r\n" +
                "   ELSE NULL\r\n" +
                "  END Anschluss_Faser_Doppelader, \r\n" +
                "  */\r\n" +
                "  \r\n" +
                "  TRIM(\r\n" +
                "  CASE\r\n" +
                "   WHEN ed.Nummer IS NULL THEN NULL \r\n" +
                "   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer || '' ('' || CU_DoppelAderNummer(edf.Nummer) || '')''\r\n" +
                "  END ||\r\n" +
                "  CASE WHEN rs.id_kabel_schirm IS NOT NULL THEN\r\n" +
                "    '' Schirm: '' || (SELECT vs.WERT FROM V_Schirm vs WHERE vs.Schluessel = rs.id_kabel_schirm)\r\n" +
                "  ELSE NULL END\r\n" +
                "  )\r\n" +
                "  AS Dienst,\r\n" +
                "  \r\n" +
                "  rs.NUMMER AS KLEMME_NUMMER,\r\n" +
                "\r\n" +
                "  -- Nummer ab\r\n" +
                "  CU_DoppelAderNummer(rs.Nummer)as KLEMME_NUMMER_DOPPELADER,\r\n" +
                "\r\n" +
                "  concat_list\r\n" +
                "  ( CURSOR\r\n" +
                "    ( \r\n" +
                "      SELECT\r\n" +
                "       CASE\r\n" +
                "        WHEN\r\n" +
                "         rfZiel.Typ in ( ''2'', ''3'' )\r\n" +
                "        THEN\r\n" +
                "         CU_DoppelAderNummer(rsZiel.Nummer)\r\n" +
                "        ELSE\r\n" +
                "         to_char(rsZiel.Nummer)  || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END\r\n" +
                "       END \r\n" +
                "\r\n" +
                "      FROM\r\n" +
                "       T{0}RANGIER_STECKPLATZ_VERB v\r\n" +
                "        -- korrespondierender Steckplatz\r\n" +
                "        LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "        LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "         ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "         \r\n" +
                "      WHERE\r\n" +
                "       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid\r\n" +
                "       AND v.Ist_Bruecke = ''1''\r\n" +
                "       \r\n" +
                "      ORDER BY\r\n" +
                "       rfZiel.Name, rsZiel.Nummer\r\n" +
                "     )\r\n" +
                "   ) as Bruecken_Steckplaetze,\r\n" +
                "\r\n" +
                "    /*\r\n" +
                "  concat_list\r\n" +
                "  ( CURSOR\r\n" +
                "    ( \r\n" +
                "      SELECT\r\n" +
                "       rfZiel.Name || '':'' ||\r\n" +
                "        CASE\r\n" +
                "         WHEN\r\n" +
                "          rfZiel.Typ in ( ''2'', ''3'' )\r\n" +
                "         THEN\r\n" +
                "          CU_DoppelAderNummer(rsZiel.Nummer)\r\n" +
                "         ELSE\r\n" +
                "          to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END\r\n" +
                "         END \r\n" +
                "\r\n" +
                "      FROM\r\n" +
                "       T{0}RANGIER_STECKPLATZ_VERB v\r\n" +
                "        -- korrespondierender Steckplatz\r\n" +
                "        LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "        LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "         ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "         \r\n" +
                "      WHERE\r\n" +
                "       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid\r\n" +
                "       AND v.Ist_Bruecke = ''0''\r\n" +
                "       \r\n" +
                "      ORDER BY\r\n" +
                "       rfZiel.Name, rsZiel.Nummer\r\n" +
                "     )\r\n" +
                "   ) as Verb_Steckplaetze,\r\n" +
                "   */\r\n" +
                "   \r\n" +
                "   concat_list\r\n" +
                "  ( CURSOR\r\n" +
                "    ( \r\n" +
                "      SELECT\r\n" +
                "       rfZiel.Name\r\n" +
                "      FROM\r\n" +
                "       T{0}RANGIER_STECKPLATZ_VERB v\r\n" +
                "        -- korrespondierender Steckplatz\r\n" +
                "        LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "        LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "         ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "         \r\n" +
                "      WHERE\r\n" +
                "       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid\r\n" +
                "       AND v.Ist_Bruecke = ''0''\r\n" +
                "       \r\n" +
                "      ORDER BY\r\n" +
                "       rfZiel.Name, rsZiel.Nummer\r\n" +
                "     )\r\n" +
                "   ) as Verb_Leiste,\r\n" +
                "   \r\n" +
                "  concat_list\r\n" +
                "  ( CURSOR\r\n" +
                "    ( \r\n" +
                "      SELECT\r\n" +
                "       CASE\r\n" +
                "        WHEN\r\n" +
                "         rfZiel.Typ IN (''2'', ''3'')\r\n" +
                "        THEN\r\n" +
                "         CU_DoppelAderNummer(rsZiel.Nummer)\r\n" +
                "        ELSE\r\n" +
                "         to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END\r\n" +
                "       END\r\n" +
                "      FROM\r\n" +
                "       T{0}RANGIER_STECKPLATZ_VERB v\r\n" +
                "        -- korrespondierender Steckplatz\r\n" +
                "        LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "        LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "         ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "         \r\n" +
                "      WHERE\r\n" +
                "       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid\r\n" +
                "       AND v.Ist_Bruecke = ''0''\r\n" +
                "       \r\n" +
                "      ORDER BY\r\n" +
                "       rfZiel.Name, rsZiel.Nummer\r\n" +
                "     )\r\n" +
                "   ) as Verb_Klemme,\r\n" +
                "\r\n" +
                "  (SELECT b.KNOTEN_BEZEICHNUNG FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_BEZEICHNUNG,\r\n" +
                "  (SELECT b.KNOTEN_ORT FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_ORT,\r\n" +
                "  rf.NAME AS MODUL_NAME,\r\n" +
                "  rf.TYP,\r\n" +
                "  a.WERT\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rs\r\n" +
                "  JOIN T{0}RANGIER_FELDER rf\r\n" +
                "    ON rf.id_guid = rs.id_rangier_feld\r\n" +
                "\r\n" +
                " \r\n" +
                "  -- falls Anschluss ein Kabel ist\r\n" +
                "  LEFT JOIN T{0}KABEL_FASERN f\r\n" +
                "   ON f.id_guid = rs.id_faser_links\r\n" +
                "  LEFT JOIN T{0}KABEL k\r\n" +
                "   ON k.id_guid = f.id_kabel\r\n" +
                "  LEFT JOIN T{0}KNOTEN knt\r\n" +
                "   ON knt.ID_GUID = k.ID_KNOTEN_VON\r\n" +
                "   \r\n" +
                "   \r\n" +
                "  -- falls Anschluss ein Dienst ist\r\n" +
                "  LEFT JOIN T{0}DIENSTE_FASERN df\r\n" +
                "   ON df.id_guid = rs.id_faser_links\r\n" +
                "  LEFT JOIN T{0}DIENSTE d\r\n" +
                "   ON d.id_guid = df.id_dienst\r\n" +
                "   \r\n" +
                "     /* Rangierfeld auf Gegenseite */ \r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLAETZE rsQuelle\r\n" +
                "   ON (rsQuelle.id_faser_links = f.id_guid  OR  rsQuelle.id_faser_rechts  = f.id_guid )\r\n" +
                "    AND rsQuelle.id_guid <> rs.id_guid \r\n" +
                "  LEFT JOIN T{0}RANGIER_FELDER rfQuelle\r\n" +
                "   ON rfQuelle.id_guid = rsQuelle.id_rangier_feld\r\n" +
                "  LEFT JOIN T{0}KNOTEN knQuelle\r\n" +
                "   ON knQuelle.id_guid = rfQuelle.id_knoten\r\n" +
                "\r\n" +
                "   \r\n" +
                "  /* \r\n" +
                "  -- korrespondierender Steckplatz\r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "   ON rsZiel.id_guid = rs.id_rangier_steckplatz\r\n" +
                "  LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "   ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "   \r\n" +
                "  \r\n" +
                "  -- Anschluss am korrespondierenden Steckplatz\r\n" +
                "  LEFT JOIN T{0}KABEL_FASERN kfZiel\r\n" +
                "   ON kfZiel.id_guid = rsZiel.id_faser\r\n" +
                "  LEFT JOIN T{0}KABEL kZiel\r\n" +
                "   ON kZiel.id_guid = kfZiel.id_kabel\r\n" +
                "  */ \r\n" +
                "   \r\n" +
                "  -- Ergebnisse\r\n" +
                "  LEFT JOIN T{0}DIENSTE_VERFOLGEN dv\r\n" +
                "   ON dv.id_kabel_faser = f.id_guid\r\n" +
                "  LEFT JOIN T{0}DIENSTE_FASERN edf\r\n" +
                "   ON edf.id_guid = dv.id_dienst_faser\r\n" +
                "  LEFT JOIN T{0}DIENSTE ed\r\n" +
                "   ON ed.id_guid = edf.id_dienst\r\n" +
                "  LEFT JOIN T{0}AUSWAHLFELDER a\r\n" +
                "   ON a.SCHLUESSEL = rf.TYP AND a.THEMA = ''Rangierfeld > Typ''\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "   \r\n" +
                "WHERE\r\n" +
                " 1 = 1\r\n" +
                " AND rs.ID_RANGIER_FELD in ( ^MutterId )\r\n" +
                " \r\n" +
                "ORDER BY\r\n" +
                " rs.NUMMER','SQL für die Sonderfunktion zum Export der Klemmleisten Verbindungen')\r\n",
                m_DBTabellenPraefix);
            // The stored Klemmleisten query returns one row per slot of the Rangierfelder whose
            // ids replace ^MutterId, ordered by rs.NUMMER. ^MutterId stands unquoted inside IN (
            // ), so the substituted text must bring any quotes itself. Per slot it shows the cable
            // or service fiber on its left, with the cable taking precedence when both match.
            // Von_Leiste and Von_Klemme show the other slot holding the same cable fiber, and the
            // traced service plus shield come from DIENSTE_VERFOLGEN and V_Schirm. Bridged and
            // plain connections are split by Ist_Bruecke '1' and '0'.
            parameterListe.Add(sqlKlemmleisten);

            // Dienste verfolgen: 1. SQL
            string sqlDiensteVerfolgen = string.Format(
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Kupfer > Dienste verfolgen > 1. SQL: Dienste','/* Reihenleisten */\r\n" +
                "SELECT \r\n" +
                " df.id_guid as id_dienst_faser,\r\n" +
                " rsziel.id_faser_links as id_kabel_faser,\r\n" +
                " rsziel.id_guid as id_steckplatz\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rs\r\n" +
                "   \r\n" +
                "  -- Anschluss ist ein Dienst\r\n" +
                "  JOIN T{0}DIENSTE_FASERN df\r\n" +
                "   ON df.id_guid = rs.id_faser_links\r\n" +
                "  JOIN T{0}DIENSTE d\r\n" +
                "   ON d.id_guid = df.id_dienst  \r\n" +
                "\r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLATZ_VERB verb\r\n" +
                "   ON verb.ID_RANGIER_STECKPLATZ_VON = rs.id_guid\r\n" +
                "\r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "   ON rsZiel.id_guid = verb.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "  \r\n" +
                "  LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "   ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "\r\n" +
                "WHERE\r\n" +
                "  rsziel.id_faser_links is not null\r\n" +
                "  \r\n" +
                "  \r\n" +
                "UNION\r\n" +
                "\r\n" +
                "/* Reihenleisten mit Zwischenleisten*/\r\n" +
                "SELECT \r\n" +
                " df.id_guid as id_dienst_faser,\r\n" +
                " rsziel.id_faser_links as id_kabel_faser,\r\n" +
                " rsziel.id_guid as id_steckplatz\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rs\r\n" +
                "   \r\n" +
                "  -- Anschluss ist ein Dienst\r\n" +
                "  JOIN T{0}DIENSTE_FASERN df\r\n" +
                "   ON df.id_guid = rs.id_faser_links\r\n" +
                "  JOIN T{0}DIENSTE d\r\n" +
                "   ON d.id_guid = df.id_dienst  \r\n" +
                "\r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLATZ_VERB verb1\r\n" +
                "   ON verb1.ID_RANGIER_STECKPLATZ_VON = rs.id_guid\r\n" +
                "   \r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLATZ_VERB verb2\r\n" +
                "   ON verb2.ID_RANGIER_STECKPLATZ_VON = verb1.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "\r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel\r\n" +
                "   ON rsZiel.id_guid = verb2.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "  \r\n" +
                "  LEFT JOIN T{0}RANGIER_FELDER rfZiel\r\n" +
                "   ON rfZiel.id_guid = rsZiel.id_rangier_feld\r\n" +
                "\r\n" +
                "WHERE\r\n" +
                "  rsziel.id_faser_links is not null\r\n" +
                "  \r\n" +
                "  \r\n" +
                "UNION\r\n" +
                "\r\n" +
                "\r\n" +
                "/* Trennleisten und Muffen: Anschluss links */\r\n" +
                "SELECT \r\n" +
                " df.id_guid as id_dienst_faser,\r\n" +
                " rs.id_faser_rechts as id_kabel_faser,\r\n" +
                " rs.id_guid as id_steckplatz\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rs\r\n" +
                "   \r\n" +
                "  -- Anschluss ist ein Dienst\r\n" +
                "  JOIN T{0}DIENSTE_FASERN df\r\n" +
                "   ON df.id_guid = rs.id_faser_links\r\n" +
                "  JOIN T{0}DIENSTE d\r\n" +
                "   ON d.id_guid = df.id_dienst  \r\n" +
                "\r\n" +
                "\r\n" +
                "WHERE\r\n" +
                "  rs.id_faser_rechts is not null\r\n" +
                "  \r\n" +
                "  \r\n" +
                "  \r\n" +
                "UNION\r\n" +
                "\r\n" +
                "\r\n" +
                "/* Trennleisten und Muffen: Anschluss rechts */\r\n" +
                "SELECT \r\n" +
                " df.id_guid as id_dienst_faser,\r\n" +
                " rs.id_faser_links as id_kabel_faser,\r\n" +
                " rs.id_guid as id_steckplatz\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rs\r\n" +
                "   \r\n" +
                "  -- Anschluss ist ein Dienst\r\n" +
                "  JOIN T{0}DIENSTE_FASERN df\r\n" +
                "   ON df.id_guid = rs.id_faser_rechts\r\n" +
                "  JOIN T{0}DIENSTE d\r\n" +
                "   ON d.id_guid = df.id_dienst  \r\n" +
                "\r\n" +
                "\r\n" +
                "WHERE\r\n" +
                "  rs.id_faser_links is not null  \r\n" +
                "\r\n" +
                "\r\n" +
                "  \r\n" +
                "UNION\r\n" +
                "\r\n" +
                "\r\n" +
                "/* Steckkarte zwischen 2 Patchfeldern */\r\n" +
                "\r\n" +
                "SELECT \r\n" +
                " df.id_guid as id_dienst_faser,\r\n" +
                " rsVerbindung.id_faser_links as id_kabel_faser,\r\n" +
                " rsVerbindung.id_guid as id_steckplatz\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rsAnschluss\r\n" +
                " \r\n" +
                "  -- Anschluss ist ein Dienst\r\n" +
                "  JOIN T{0}DIENSTE_FASERN df\r\n" +
                "   ON df.id_guid = rsAnschluss.id_faser_links\r\n" +
                "  JOIN T{0}DIENSTE d\r\n" +
                "   ON d.id_guid = df.id_dienst  \r\n" +
                "  \r\n" +
                "  /* Verbindungen des Steckplatzes des Patchfeldes */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB verb\r\n" +
                "   ON verb.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid\r\n" +
                "   \r\n" +
                "  /* Verbindungen vom Patchfeld zur Steckkarte */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_PF_SK\r\n" +
                "   ON Verb_PF_SK.ID_RANGIER_STECKPLATZ_VON = verb.ID_RANGIER_STECKPLATZ_NACH \r\n" +
                "   \r\n" +
                "   /* Verbindungen innerhalb Steckkarte */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_SK_SK\r\n" +
                "   ON Verb_SK_SK.ID_RANGIER_STECKPLATZ_VON = Verb_PF_SK.ID_RANGIER_STECKPLATZ_NACH    \r\n" +
                "   \r\n" +
                "  /* Steckplatz des Zielpatchfeldes */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung\r\n" +
                "   ON rsVerbindung.id_guid = Verb_SK_SK.ID_RANGIER_STECKPLATZ_NACH   \r\n" +
                " \r\n" +
                " \r\n" +
                "WHERE\r\n" +
                " rsVerbindung.id_faser_links is not null','liefert id_dienst_faser und id_kabel_faser = angeschlossenes Kabel')\r\n",
                m_DBTabellenPraefix);
            // The first Dienste verfolgen query takes no placeholder or bind variable and returns
            // id_dienst_faser, id_kabel_faser and id_steckplatz. Each row pairs a service fiber
            // with the cable fiber reached from its slot. Its UNION covers five layouts: a
            // connection one hop away, two hops through an intermediate strip, the cable on the
            // right of the same slot when the service sits on the left, the mirror case, and three
            // hops across a plug-in card between two patch fields. UNION also drops rows several
            // layouts produce alike. In the first two branches the WHERE discards rows where the
            // LEFT JOINs found no target slot.
            parameterListe.Add(sqlDiensteVerfolgen);

            // Dienste verfolgen: 2. SQL
            string sqlFaserVerfolgen = string.Format(
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Kupfer > Dienste verfolgen > 2. SQL: Faser verfolgen','/* Reihenleisten */\r\n" +
                "SELECT \r\n" +
                " rsVerbindung.id_faser_links as id_kabel_faser\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rsAnschluss\r\n" +
                "  \r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB verb\r\n" +
                "   ON verb.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid\r\n" +
                "   \r\n" +
                "  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung\r\n" +
                "   ON rsVerbindung.id_guid = verb.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "\r\n" +
                "  -- muss Kabel und kein Dienst sein\r\n" +
                "  JOIN T{0}KABEL_FASERN kf\r\n" +
                "   ON kf.id_guid = rsVerbindung.id_faser_links\r\n" +
                " \r\n" +
                "WHERE\r\n" +
                " rsAnschluss.id_faser_links = :id_kabel_faser\r\n" +
                " and rsVerbindung.id_faser_links is not null\r\n" +
                "\r\n" +
                "UNION\r\n" +
                "\r\n" +
                "/* Trennleisten und Muffen */\r\n" +
                "\r\n" +
                "SELECT\r\n" +
                " id_faser_rechts\r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE \r\n" +
                "WHERE\r\n" +
                " id_faser_links = :id_kabel_faser\r\n" +
                " AND id_faser_rechts is not null\r\n" +
                "\r\n" +
                "\r\n" +
                "UNION\r\n" +
                "\r\n" +
                "SELECT\r\n" +
                " id_faser_links\r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE \r\n" +
                "WHERE\r\n" +
                " id_faser_rechts = :id_kabel_faser\r\n" +
                " AND id_faser_links is not null\r\n" +
                "\r\n" +
                "\r\n" +
                "UNION\r\n" +
                "\r\n" +
                "\r\n" +
                "/* Steckkarte zwischen 2 Patchfeldern */\r\n" +
                "\r\n" +
                "SELECT \r\n" +
                " rsVerbindung.id_faser_links as id_kabel_faser\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rsAnschluss\r\n" +
                "  \r\n" +
                "  /* Verbindungen des Steckplatzes des Patchfeldes */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB verb\r\n" +
                "   ON verb.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid\r\n" +
                "   \r\n" +
                "  /* Verbindungen vom Patchfeld zur Steckkarte */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_PF_SK\r\n" +
                "   ON Verb_PF_SK.ID_RANGIER_STECKPLATZ_VON = verb.ID_RANGIER_STECKPLATZ_NACH \r\n" +
                "   \r\n" +
                "   /* Verbindungen innerhalb Steckkarte */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_SK_SK\r\n" +
                "   ON Verb_SK_SK.ID_RANGIER_STECKPLATZ_VON = Verb_PF_SK.ID_RANGIER_STECKPLATZ_NACH    \r\n" +
                "   \r\n" +
                "  /* Steckplatz des Zielpatchfeldes */\r\n" +
                "  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung\r\n" +
                "   ON rsVerbindung.id_guid = Verb_SK_SK.ID_RANGIER_STECKPLATZ_NACH   \r\n" +
                "   \r\n" +
                "  -- muss Kabel und kein Dienst sein\r\n" +
                "  JOIN T{0}KABEL_FASERN kf\r\n" +
                "   ON kf.id_guid = rsVerbindung.id_faser_links    \r\n" +
                "  \r\n" +
                "\r\n" +
                " \r\n" +
                "WHERE\r\n" +
                " rsAnschluss.id_faser_links = :id_kabel_faser\r\n" +
                " and rsVerbindung.id_faser_links is not null\r\n" +
                " \r\n" +
                " \r\n" +
                " UNION\r\n" +
                " \r\n" +
                " /* Zwischenleisten */\r\n" +
                "SELECT \r\n" +
                " rsVerbindung.id_faser_links as id_kabel_faser\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                " T{0}RANGIER_STECKPLAETZE rsAnschluss\r\n" +
                "  \r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB verb1\r\n" +
                "   ON verb1.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid\r\n" +
                "   \r\n" +
                "  JOIN T{0}RANGIER_STECKPLATZ_VERB verb2\r\n" +
                "   ON verb2.ID_RANGIER_STECKPLATZ_VON = verb1.ID_RANGIER_STECKPLATZ_NACH \r\n" +
                "   \r\n" +
                "  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung\r\n" +
                "   ON rsVerbindung.id_guid = verb2.ID_RANGIER_STECKPLATZ_NACH\r\n" +
                "\r\n" +
                "  -- muss Kabel und kein Dienst sein\r\n" +
                "  JOIN T{0}KABEL_FASERN kf\r\n" +
                "   ON kf.id_guid = rsVerbindung.id_faser_links\r\n" +
                " \r\n" +
                "WHERE\r\n" +
                " rsAnschluss.id_faser_links = :id_kabel_faser\r\n" +
                " and rsVerbindung.id_faser_links is not null','liefert zu id_kabel_faser das Id der über die Rangiereinheit angeschlossenen Faser')\r\n",
                m_DBTabellenPraefix);
            // The second query binds :id_kabel_faser in each of its five branches and returns the
            // fibers wired to that fiber. It follows one, two or three slot connections from a
            // slot holding it on the left, or takes the opposite side of a slot holding it on
            // either side. Only the connection branches join KABEL_FASERN, limiting their results
            // to cable fibers. Every branch returns a single column, and UNION takes the name
            // id_kabel_faser from the first branch, so the id_faser_rechts and id_faser_links
            // branches appear under that name too.
            parameterListe.Add(sqlFaserVerfolgen);

            // Dienstverlauf-Bericht: Einstellungen
            string sqlTemplatename = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Templatename','','Name der Wordvorlage (optional).')\r\n";
            // From here to the last setting, the INSERTs are plain literals that do not pass
            // through string.Format, so they carry no prefix. The query texts are formatted, which
            // is why any brace in them other than {0} would have to be doubled, or string.Format
            // throws a FormatException. The template name's Wert is an empty literal, so this
            // setting is seeded without a value.
            parameterListe.Add(sqlTemplatename);

            // Flags and sizes are stored as quoted text such as '1', '0' or '11', never as
            // numbers; this flag starts at '1'.
            string sqlWordSchliessen = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Word schliessen','1','Gibt an ob der Word-Prozess nach dem Berichterstellen beendet werden soll.')\r\n";
            parameterListe.Add(sqlWordSchliessen);

            // Starts at '0'. The size and spacing settings after it are seeded regardless of this
            // flag, because every Add here runs unconditionally.
            string sqlTextgroesseAnpassen = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Textgröße > Anpassen','0','Gibt an ob die Textgröße beim Erstellen des Berichtes manuell angepasst werden soll.')\r\n";
            parameterListe.Add(sqlTextgroesseAnpassen);

            // Size values in this block are '11' for Dienste, '10' for the Kabelfasern body and
            // '11' for its heading.
            string sqlTextgroesseDienste = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Textgröße > Dienste','11','Word Textgröße für den Bereich Dienste.')\r\n";
            parameterListe.Add(sqlTextgroesseDienste);

            string sqlTextgroesseKabelfasern = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Textgröße > Kabelfasern','10','Word Textgröße für den Bereich Kabelfasern.')\r\n";
            parameterListe.Add(sqlTextgroesseKabelfasern);

            // Its Name differs from the Kabelfasern size key only in the trailing word
            // Überschrift, so renaming one of them must keep the two keys distinct.
            string sqlTextgroesseKabelfasernUeberschrift = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Textgröße > Kabelfasern Überschrift','11','Word Überschriftengröße für den Bereich Kabelfasern.')\r\n";
            parameterListe.Add(sqlTextgroesseKabelfasernUeberschrift);

            // The two spacing settings sit under the Textgröße branch of the Name path and start
            // at '1' for klein and '10' for normal.
            string sqlTabellenabstandKlein = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Textgröße > Tabellenabstand klein','1','Word Textgröße für den Tabellenabstand (klein).')\r\n";
            parameterListe.Add(sqlTabellenabstandKlein);

            string sqlTabellenabstandNormal = "\r\nINSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > Textgröße > Tabellenabstand normal','10','Word Textgröße für den Tabellenabstand (normal).')\r\n";
            // Last plain setting; the three entries that follow are report queries, again
            // formatted with m_DBTabellenPraefix.
            parameterListe.Add(sqlTabellenabstandNormal);

            // Dienstverlauf-Bericht: SQL Dienstdaten
            string sqlDienstdaten = string.Format(
                "\r\n" +
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > SQL Dienstdaten','\r\n" +
                "\r\n" +
                "WITH V_AnfangsKnoten AS\r\n" +
                "(\r\n" +
                " SELECT DISTINCT\r\n" +
                "  REGEXP_REPLACE((LISTAGG(kn.nummer || ''-'' || kn.name, '', '') WITHIN GROUP (ORDER BY kn.nummer || ''-'' || kn.name)), ''([^,]*)(,\\1)+($|,)'', ''\\1\\3'') as AnfangsKnoten,\r\n" +
                "  df.id_dienst\r\n" +
                " FROM \r\n" +
                "  T{0}DIENSTE_FASERN df,\r\n" +
                "  T{0}RANGIER_STECKPLAETZE rs,\r\n" +
                "  T{0}RANGIER_FELDER rf,\r\n" +
                "  T{0}KNOTEN kn\r\n" +
                " WHERE\r\n" +
                "  rs.id_faser_links = df.id_guid\r\n" +
                "  AND rf.id_guid = rs.id_rangier_feld\r\n" +
                "  AND rf.id_knoten = kn.id_guid\r\n" +
                " GROUP BY\r\n" +
                "  df.id_dienst\r\n" +
                "),\r\n" +
                "\r\n" +
                "V_EndKnoten AS\r\n" +
                "(\r\n" +
                " SELECT DISTINCT\r\n" +
                "  REGEXP_REPLACE((LISTAGG(kn.nummer || ''-'' || kn.name, '', '') WITHIN GROUP (ORDER BY kn.nummer || ''-'' || kn.name)), ''([^,]*)(,\\1)+($|,)'', ''\\1\\3'') as EndKnoten,\r\n" +
                "  df.id_dienst\r\n" +
                " FROM \r\n" +
                "  T{0}DIENSTE_VERFOLGEN dv\r\n" +
                "  LEFT JOIN t{0}dienste_fasern df ON df.ID_GUID = dv.id_dienst_faser,\r\n" +
                "  T{0}KABEL k,\r\n" +
                "  T{0}KABEL_FASERN kf,\r\n" +
                "  T{0}Knoten kn\r\n" +
                " WHERE\r\n" +
                "  dv.id_kabel_faser = kf.id_guid\r\n" +
                "  AND kf.id_kabel = k.id_guid\r\n" +
                "  AND k.id_knoten_nach = kn.id_guid\r\n" +
                "  AND dv.ist_ende = 1\r\n" +
                " GROUP BY\r\n" +
                "  df.id_dienst\r\n" +
                ")\r\n" +
                "\r\n" +
                "\r\n" +
                "SELECT DISTINCT\r\n" +
                "  d.NUMMER,\r\n" +
                "  d.NAME,\r\n" +
                "  d.NUMMER_BETREIBER,\r\n" +
                "  d.ANZAHL_FASERN,\r\n" +
                "  d.VERTRAG_BEGINN,\r\n" +
                "  d.VERTRAG_ENDE,\r\n" +
                "  d.BETREIBER,\r\n" +
                "  ak.ANFANGSKNOTEN,\r\n" +
                "  ek.ENDKNOTEN,\r\n" +
                "  d.BEMERKUNGEN,\r\n" +
                "  d.ID_GUID\r\n" +
                "  \r\n" +
                "FROM\r\n" +
                "  T{0}DIENSTE d\r\n" +
                "  LEFT JOIN V_AnfangsKnoten ak on ak.id_dienst = d.ID_GUID\r\n" +
                "  LEFT JOIN V_EndKnoten ek ON ek.id_dienst = d.ID_GUID\r\n" +
                "\r\n" +
                "WHERE\r\n" +
                "  d.ID_GUID IN (''^IdDienst'')\r\n" +
                "\r\n" +
                "ORDER BY \r\n" +
                "  1', '')\r\n" +
                "\r\n",
                m_DBTabellenPraefix);
            // The Dienstdaten query returns the master data of the services whose ids replace
            // ^IdDienst, ordered by its first column, NUMMER. As with every quote inside a stored
            // query, ''^IdDienst'' in C# is stored as '^IdDienst', already quoted, unlike the bare
            // ^MutterId. Start nodes belong to patch fields whose slots hold a service fiber on
            // the left. End nodes are the NACH nodes of cables at trace steps with ist_ende = 1.
            // Both lists are built per service with LISTAGG and passed through REGEXP_REPLACE.
            // LEFT JOINs keep services that have neither list.
            parameterListe.Add(sqlDienstdaten);

            // Dienstverlauf-Bericht: SQL Dienstfaserdaten
            string sqlDienstfaserdaten = string.Format(
                "\r\n" +
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > SQL Dienstfaserdaten','\r\n" +
                "\r\n" +
                "SELECT \r\n" +
                "  f.Nummer || '' ('' || CU_DoppelAderNummer(f.Nummer) || '')'' as NUMMER, \r\n" +
                "  aw.Wert as RE_TYP,\r\n" +
                "  rf.name as RE_NAME,\r\n" +
                "  rs.nummer  || '' ('' || CU_DoppelAderNummer(rs.Nummer) || '')'' as RS_NUMMER,\r\n" +
                "  \r\n" +
                "   concat_list( CURSOR\r\n" +
                "                (\r\n" +
                "                  SELECT \r\n" +
                "                    DISTINCT kn.nummer || ''-'' || kn.name\r\n" +
                "\r\n" +
                "                  FROM \r\n" +
                "                    T{0}DIENSTE_VERFOLGEN dv,\r\n" +
                "                    T{0}KABEL k,\r\n" +
                "                    T{0}KABEL_FASERN kf,\r\n" +
                "                    T{0}Knoten kn\r\n" +
                "                  \r\n" +
                "                  WHERE\r\n" +
                "                   dv.id_dienst_faser = f.id_guid\r\n" +
                "                   AND dv.id_kabel_faser = kf.id_guid\r\n" +
                "                   AND kf.id_kabel = k.id_guid\r\n" +
                "                   AND k.id_knoten_nach = kn.id_guid\r\n" +
                "                   AND dv.ist_ende = 1\r\n" +
                "                   \r\n" +
                "                   ORDER BY\r\n" +
                "                    1\r\n" +
                "                 )\r\n" +
                "               ) as KNOTEN_ZIEL,  \r\n" +
                "\r\n" +
                "   f.BEMERKUNGEN,\r\n" +
                "   f.ID_DIENST,\r\n" +
                "   f.ID_GUID\r\n" +
                "\r\n" +
                "FROM\r\n" +
                "  T{0}Dienste_Fasern f\r\n" +
                "  LEFT JOIN T{0}RANGIER_STECKPLAETZE rs ON rs.id_faser_links = f.id_guid\r\n" +
                "  LEFT JOIN T{0}RANGIER_FELDER rf ON rf.id_guid = rs.id_rangier_feld\r\n" +
                "  LEFT JOIN T{0}Auswahlfelder aw ON aw.Schluessel = rf.typ AND aw.Thema = ''Rangierfeld > Typ''\r\n" +
                "  \r\n" +
                "WHERE\r\n" +
                "  f.ID_Guid IN (''^IdDienstfaser'')\r\n" +
                "\r\n" +
                "ORDER BY \r\n" +
                "  f.Nummer', '')\r\n" +
                "\r\n",
                m_DBTabellenPraefix);
            // The Dienstfaserdaten query returns rows for the service fibers whose ids replace
            // ^IdDienstfaser, ordered by f.Nummer. Each row carries the slot holding the fiber on
            // its left, that slot's Rangierfeld name and type text, and in KNOTEN_ZIEL the
            // distinct end nodes of its trace with ist_ende = 1, gathered through concat_list.
            // Fiber and slot numbers appear as the number followed by the CU_DoppelAderNummer
            // result in brackets. Because the slot joins are LEFT JOINs, a fiber in no slot still
            // appears with empty slot columns, while a fiber in several slots yields several rows.
            parameterListe.Add(sqlDienstfaserdaten);

            // Dienstverlauf-Bericht: SQL Kabelfaserdaten
            string sqlKabelfaserdaten = string.Format(
                "\r\n" +
                "\r\n" +
                "INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('TK > CU-Infrastruktur > Dienstverlauf > Bericht > SQL Kabelfaserdaten','\r\n" +
                "\r\n" +
                "SELECT DISTINCT\r\n" +
                "  dv.SCHRITT,\r\n" +
                "  k.Nummer as KABELNR, \r\n" +
                "  k.Name as KABELNAME,\r\n" +
                "  kf.Nummer || '' ('' || CU_DoppelAderNummer(kf.Nummer) || '')'' as FASERNR,\r\n" +
                "  kv.nummer || '' - '' || kv.name as KNOTENVON,\r\n" +
                "  rfv.Name as RANGIERFELDVON,\r\n" +
                "  skv.Nummer || '' ('' || CU_DoppelAderNummer(skv.Nummer) || '')'' as ANSCHLUSSNRVON,\r\n" +
                "  kn.nummer || '' - '' || kn.name  as KNOTENNACH,\r\n" +
                "  rfn.Name as RANGIERFELDNACH,\r\n" +
                "  skn.Nummer || '' ('' || CU_DoppelAderNummer(skn.Nummer) || '')'' as ANSCHLUSSNRNACH,\r\n" +
                "  k.Typ as KABELTYP, \r\n" +
                "  k.Laenge as KABELLEN,\r\n" +
                "  k.Anz_Fasern as KABELFASERN,\r\n" +
                "  df.id_guid as ID_DIENST_FASER\r\n" +
                "\r\n" +
                "FROM \r\n" +
                "  T{0}DIENSTE_VERFOLGEN dv,\r\n" +
                "  T{0}DIENSTE d,\r\n" +
                "  T{0}DIENSTE_Fasern df,\r\n" +
                "  \r\n" +
                "  T{0}Kabel k,\r\n" +
                "  T{0}Kabel_Fasern kf,\r\n" +
                "  \r\n" +
                "  T{0}Knoten kv,\r\n" +
                "  T{0}RANGIER_STECKPLAETZE skv,\r\n" +
                "  T{0}RANGIER_FELDER rfv,\r\n" +
                "  \r\n" +
                "  T{0}Knoten kn,\r\n" +
                "  T{0}RANGIER_STECKPLAETZE skn,\r\n" +
                "  T{0}RANGIER_FELDER rfn\r\n" +
                "\r\n" +
                "WHERE\r\n" +
                " dv.id_dienst_faser = df.id_guid\r\n" +
                " AND df.id_dienst = d.id_guid\r\n" +
                " AND dv.id_kabel_faser = kf.id_guid\r\n" +
                " AND kf.id_kabel = k.id_guid\r\n" +
                " AND k.id_knoten_von = kv.id_guid\r\n" +
                " AND k.id_knoten_nach = kn.id_guid\r\n" +
                " AND skv.id_faser_links = dv.id_kabel_faser\r\n" +
                " AND skn.id_faser_links = dv.id_kabel_faser\r\n" +
                " AND rfv.id_guid = skv.id_rangier_feld\r\n" +
                " AND rfn.id_guid = skn.id_rangier_feld\r\n" +
                " AND df.id_guid IN ( ''^IdDienstfaser'' ) \r\n" +
                "\r\n" +
                "ORDER BY \r\n" +
                " 1, 2, 3', '')\r\n" +
                "\r\n",
                m_DBTabellenPraefix);
            // The Kabelfaserdaten query lists, for the service fibers named by ^IdDienstfaser,
            // each traced cable fiber from DIENSTE_VERFOLGEN. Each row shows its step, cable,
            // fiber, the VON and NACH nodes and, for each end, a patch field and slot holding that
            // fiber on its left. All tables are joined by comma and WHERE, so these are inner
            // joins: a step lacking any cable, node or slot row drops out instead of showing empty
            // columns. DISTINCT removes repeated rows, and ORDER BY 1, 2, 3 sorts by SCHRITT, then
            // KABELNR, then KABELNAME.
            parameterListe.Add(sqlKabelfaserdaten);

            // Returns the list itself and keeps no reference to it, so each call's result is
            // independent of any other call.
            return parameterListe;
        }
    }
}
