/*
 * Builds the seed rows for a selection-value table as a list of separate SQL INSERT statements,
 * one per row. Each row holds a THEMA group, a SCHLUESSEL key within that group, a display WERT
 * and a fixed ID_GUID. The schema and table name come from the class fields m_DBBenutzer and
 * m_DBTabellenPraefix, so those must be set before GibAuswahlfelder is called. The method only
 * returns text and runs nothing against a database.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using log4net;


namespace QuataNia
{
    public partial class KupferInfrastrukturEinrichten
    {
        //==========================================================================================

        private List<string> GibAuswahlfelder()
        {
            List<string> strReturn = new List<string>();
            // Placeholder {0} becomes m_DBBenutzer as the schema qualifier, and {1} is put between
            // "T" and "AUSWAHLFELDER" to form the table name; for example, prefix "KU" yields
            // TKUAUSWAHLFELDER. Any literal brace added to a value would break string.Format. A
            // semicolon inside a value would split that statement in two, because the split below
            // is purely textual.
            string SQL = string.Format(@"
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Dienst > Betreiber','1','-Dummy-',null,'2F9FD410C7374841B58C60F329AC3836');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','1','Ortsnetzstation',null,'8D12F012CB9B4107BA9E278AE21C2ED8');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','2','Schaltstation',null,'FE20AD75D94C4775B058650C241333F2');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','3','Verteilstation',null,'6B7F78CB5F3644F594F5750E55BE0F82');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','4','Kabelverteiler',null,'3A026784040745318EED312846451B0B');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','5','Kundenstation',null,'E3C323EF79974C198B7B8D5DA6940A29');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','6','Muffe',null,'5715AE8E79644556AB92A2AA493A7BD0');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','7','Gasstation',null,'D81F14F53AE1416CA3BB20B8EE7ECC7F');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','8','Hochbehälter',null,'F34A3AE693C942778492EBD739A1B0D1');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','9','Pumpwerk',null,'6EE26998496C47D5A0AE73E3A59CCE53');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','10','Schieberschacht',null,'2992957D902E4F44B70B837B3B4E7495');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Knoten > Typ','11','Schaltschrank',null,'04DBCC170DDB4A7683DAB03746E1AC4C');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Allgemein > JaNein','9',null,null,'8956DDEA71564F99AC0F871031ACCFAA');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Allgemein > JaNein','1','Ja',null,'0D59418FC59846C9B96D58EA35645663');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Allgemein > JaNein','0','Nein',null,'EF04A17D86F34452B432554FC94BD4BE');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','1','Reihenklemme',null,'2D6A48012A4D4DE39454CFEC0C559072');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','2','LSA+ Leiste',null,'3D6A480ABA4D4DE39454CFEC0C559073');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','3','Endverschluss',null,'74D0BBA371E5460AA0AD4DD7A735EBE6');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','4','Trennleiste',null,'82FDBA7D39DF494692EDF05830D9369A');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','5','Steckkarte',null,'41D83C70736D46F9820ED3F2802FA985');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','6','Muffe',null,'512377F5C7A0488BBA8AC00C2563E516');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','7','Zwischenleiste',null,'0108C32758C644E19A80762E698F9A65');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','8','aktives Gerät',null,'EE4FA491428D49F29B3F246ACFD3270A');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Rangierfeld > Typ','9','Splitter',null,'BD5B9A72F53A48069D3B33E48C9069E0');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Leisten > Typ','1','Reihenleiste',null,'9200053D38E9444C90CB51EC2AA55B78');
Insert into {0}.T{1}AUSWAHLFELDER (THEMA,SCHLUESSEL,WERT,BEMERKUNG,ID_GUID) values ('Leisten > Typ','2','LSA+ Leiste',null,'9BD49FBF6D084B4DA1A551F5DB4E7937');
", m_DBBenutzer, m_DBTabellenPraefix);
            // Splitting on ';' gives one piece per INSERT, plus a last piece holding only the
            // newline after the final statement. For 27 statements, that makes 28 pieces.
            foreach (string S in SQL.Split(';'))
            {
                // This drops the whitespace-only remainder after the last semicolon and any empty
                // piece between two adjacent semicolons, so callers never receive a blank command.
                if (string.IsNullOrWhiteSpace(S) == false)
                {
                    // Trimming removes the line break that each statement carries from the
                    // verbatim string; the terminating semicolon was already consumed by Split.
                    strReturn.Add(S.Trim());
                }
            }
            // Statements come back in their textual order without semicolons, so the caller can
            // run each one as a single command.
            return strReturn;
        }
    }
}
