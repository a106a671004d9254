/*
 * Builds the insert statements that seed two lookup tables: selection values grouped by topic and
 * key (operator, node types, yes/no, patch field types, fiber connections, funding categories) and
 * a fiber color-code table. Each method fills a verbatim SQL script with the schema user and table
 * prefix through string.Format. It then cuts the script at semicolons, drops blank pieces and
 * returns the trimmed statements in script order for a caller to run one by one. Both methods read
 * only instance fields: m_DBBenutzer and m_DBTabellenPraefix, plus m_Hauptprojekt for the
 * selection values. These must be set before either method is called.
 */
using System;
using System.Collections.Generic;

namespace QuataNia {
    public partial class LWLInfrastrukturEinrichten {
        /// <summary>
        /// Returns 34 insert statements for the selection-field table: 1 operator row, 7 node
        /// types, 3 yes/no rows, 8 patch field types, 3 fiber connection kinds and 12 funding
        /// categories. Within each topic the SCHLUESSEL column holds the key as text, and keys need
        /// not be contiguous, for example patch field types skip 8.
        /// </summary>
        private List<string> GibAuswahlfelder () {
            List<string> InsertV01List = new List<string> ();

            // Doubling single quotes keeps the project text valid inside the SQL literal '{2}': a
            // value A'B becomes 'A''B'. When m_Hauptprojekt is null, Betreiber stays null and
            // string.Format writes it as empty text, so the operator row gets WERT ''.
            string Betreiber = m_Hauptprojekt == null ? null : m_Hauptprojekt.Replace ("'", "''");

            // The placeholders are {0} the schema user, {1} the table prefix and {2} the operator
            // text, so the table name is T followed by the prefix. With prefix X the target is
            // user.TXAUSWAHLFELDER. The operator row is the only one whose ID_GUID is created by
            // the database through RAWTOHEX(SYS_GUID()), and all other rows carry fixed IDs. No
            // value, the operator text included, may contain a semicolon, because the split below
            // cuts at every one. Any literal brace added to this verbatim string must be doubled
            // for string.Format.
            string SQL = string.Format (
@"
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Dienst > Betreiber','1','{2}',null,RAWTOHEX(SYS_GUID()));
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','1','POP',null,'8D12F012CB9B4107BA9E278AE21C2ED8');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','2','Schacht',null,'FE20AD75D94C4775B058650C241333F2');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','3','Verteiler',null,'6B7F78CB5F3644F594F5750E55BE0F82');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','4','Muffe',null,'3A026784040745318EED312846451B0B');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','5','Kunde',null,'E3C323EF79974C198B7B8D5DA6940A29');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','6','Station',null,'94C2949832734417B80FC5BFCDEB9274');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','7','DSLAM',null,'6F2B7DDD99334B8988BFF0D4BA683775');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Allgemein > JaNein','9',null,null,'8956DDEA71564F99AC0F871031ACCFAA');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Allgemein > JaNein','1','Ja',null,'0D59418FC59846C9B96D58EA35645663');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Allgemein > JaNein','0','Nein',null,'EF04A17D86F34452B432554FC94BD4BE');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','1','Patchfeld',null,'2D6A48012A4D4DE39454CFEC0C559072');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','2','Spleißmodul',null,'311FEA345CD34BD6ACFC1A978717E6AE');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','3','Steckkarte',null,'2018497B53564BFDAA75D1B9685EC6F4');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','4','aktives Gerät',null,'EE4FA491428D49F29B3F246ACFD3270A');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','5','DSLAM',null,'6F21B32DFEEF4FEB8138A8EB85F96C1A');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','6','Switch',null,'43721A34AA3048AEB29BAB54193CFC3F');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','7','Splitter',null,'BD5B9A72F53A48069D3B33E48C9069E0');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','9','Durchschleifung',null,'1BBB114EA6324674A208AEC5A63C75FE');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Faser > Verbindung','0','offen',null,'29A474B6DFD44163B3FDF8C362B2DA73');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Faser > Verbindung','1','Spleißung',null,'473FCD83A7804EE4823E7810248DE837');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Faser > Verbindung','2','Durchschleifung',null,'2841F9F9877543B580E18A0239405B44');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','1','Kabelschutzrohr - versiegelte Fläche',null,'DA9B60A6FF7B44E29F4F36DF643CD2B2');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','2','Kabelschutzrohr - nicht versiegelte Fläche',null,'620B6A7CEF6F4799A6BF9392AB805E1A');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','3','Rohr mit Glasfaser - versiegelte Fläche',null,'3C442077CE1D443D90BF3A48DA5EC4F8');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','4','Rohr mit Glasfaser - unversiegelte Fläche',null,'DD3CE061542E4FA2825CF124CC320CC1');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','5','Microtrenching',null,'42A34D15A73E4A34AD6E6F6DBCF9BEF8');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','6','Kupfer/Glasfaser in bestehendes Rohr',null,'6ACA502F14C547CAB3D2297D5E45CF00');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','7','Schwierige Geologie',null,'9894C9CB17994117A657F7EFCB76EB01');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','8','Kabelschutzrohr - Mitverlegung',null,'E690EFA9DB49451687137BF957DDFD9B');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','9','Rohr mit Glasfaser - Mitverlegung',null,'ECE0CBC2CE5D4278AC3D5E2C191C2213');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','10','Gepachtete Kabelschutzrohre / Glasfaserkabel',null,'F5D7067FD3B143F7BA5984EB6696921C');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','11','Verlegung im Bereich von Schulen',null,'330943B8FE4D4C5B96E90FFFADCF3F6C');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Fördertatbestand > Kategorie','12','Verlegung im Bereich von Gewerbegebieten',null,'64E9BA934346473B89DC699350D78CDA');

", m_DBBenutzer, m_DBTabellenPraefix, Betreiber);

            // Splitting at each semicolon leaves each statement without its terminator and leaves
            // one extra piece after the last semicolon that holds only line breaks.
            string[] Statements = SQL.Split (';');
            foreach (string Statement in Statements) {
                // Skipping whitespace-only pieces removes that trailing fragment and would also
                // drop any empty statement produced by two adjacent semicolons.
                if(!string.IsNullOrWhiteSpace (Statement)) {
                    // Trim strips the line breaks and indentation the verbatim string carries
                    // before each Insert.
                    InsertV01List.Add (Statement.Trim ());
                }
            }
            // The list keeps the order of the script, so the operator row comes first and the last
            // funding category last.
            return InsertV01List;
        }

        /// <summary>
        /// Returns 24 insert statements for the color-code table, all under FARBCODE 'DIN' with
        /// FASERNUMMER 1 to 24. Numbers 13 to 24 carry a second color '/schwarz'. For most of them
        /// the first color matches number n minus 12, such as 13 rot/schwarz after 1 rot, but 22
        /// uses natur and 24 uses pink. Every row has a fixed ID_GUID, and ID_GUID is the first
        /// listed column here, unlike the selection-field script.
        /// </summary>
        private List<string> GibVwgFarbcode () {
            List<string> InsertV01List = new List<string> ();

            // Only {0}, the schema user, and {1}, the table prefix, are filled, so the target
            // table is user.T plus prefix plus VWG_FARBCODE. FASERNUMMER values are written as
            // unquoted numbers, while all other columns are text literals or null.
            string SQL = string.Format (
@"
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('70755F7DAAA4490680AA2BFBB30A0D11','DIN',1,'rot',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('6C773E63834A40849A27D0F9B8BB3D19','DIN',2,'grün',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('4B08AC5A131C4AD4996A4E692582FCF7','DIN',3,'blau',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('57D4248C54DC4D5CA2214CC2A12A129E','DIN',4,'gelb',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('CD394C28C45649DE9DB84381576EBC85','DIN',5,'weiss',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('2074F8444DA645B2B7C3E957F10765AD','DIN',6,'grau',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('CB1E9106E43F4BEB9183CEDE4ACD6BCE','DIN',7,'braun',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('9E473FDF621B4FADA27194D80A34DD93','DIN',8,'violett',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('C90E00BBF73D4559B909B5247D356CBC','DIN',9,'türkis',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('9A2565193FEC4A9D86DBC7F5667BF06E','DIN',10,'schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('2C7E87D18AF347BAA0B613AAF084DA8F','DIN',11,'orange',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('1B17F8AC39344BFB90F75B6260CD38DD','DIN',12,'rosa',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('DB49AD7B670948D0A6B5F6793904A314','DIN',13,'rot/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('8293B279AD9B402BAD15CBFE68479361','DIN',14,'grün/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('A8AF92D3D1C44F409EBD5E58504BB64A','DIN',15,'blau/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('BE40E4CB33CA4D489709227F3EBD2033','DIN',16,'gelb/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('A9AFB88FB612477CBE53E6DAB5378416','DIN',17,'weiß/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('8F54810FA3674482B3E9EE9684BC1161','DIN',18,'grau/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('018E782D68D0474990625A73B76B489C','DIN',19,'braun/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('56A3633BC1104C64AB30F53A15F33720','DIN',20,'violett/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('5D8E414ECA9E4C83A3937171776FFBD7','DIN',21,'türkis/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('1F23EE5D644E47A5B9283F96205287A3','DIN',22,'natur/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('E718F46C2E6F4D1A9BB17342ED11F57F','DIN',23,'orange/schwarz',null);
Insert into {0}.T{1}VWG_FARBCODE (ID_GUID,FARBCODE,FASERNUMMER,FARBE,BEMERKUNG) values ('0576459028514DB5B20DB6297D98706A','DIN',24,'pink/schwarz',null);

", m_DBBenutzer, m_DBTabellenPraefix);

            // This repeats the split used for the selection fields, so any change to how scripts
            // are cut into statements must be made in both methods.
            string[] Statements = SQL.Split (';');
            foreach (string Statement in Statements) {
                // The whitespace test again discards the fragment after the final semicolon.
                if (!string.IsNullOrWhiteSpace (Statement)) {
                    InsertV01List.Add (Statement.Trim ());
                }
            }
            // The order matches the fiber numbers, from 1 up to 24.
            return InsertV01List;
        }
    }
}
