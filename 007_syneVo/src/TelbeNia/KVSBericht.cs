/*
 * Loads one distribution cabinet record and its list of rows from the database into memory for a
 * report, with messages shown to the user whenever something cannot be found. The SQL text and the
 * template name come from general parameters stored under a path given to the constructor.
 * GibVerteilerSQL and GibLeistenSQL must run before VerteilerEinlesen and LeistenEinlesen, because
 * those two substitute the cabinet id into the fetched SQL. Every database read goes through the
 * main form's shared DB object and its single Reader.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;

//For the ClosedXML Object
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using SYVELIO;


namespace TelbeNia
{
    public class KVSBericht
    {
        /// <summary>
        /// Output text box, which stays null when the two-argument constructor is used.
        /// </summary>
        TextBox m_Ausgabe;
        syneVo.FormHaupt m_FormHaupt;
        string m_AllgemeinerParameter;
        string m_SQLVerteiler;
        string m_SQLLeisten;
        string m_TemplateName;
        
        Verteiler m_Verteiler;
        List<Leiste> m_Leisten;

        /// <summary>
        /// Shows a message and returns early if the parameter path is blank, which leaves every
        /// field at its default, m_Leisten included at null. A null path throws at Trim.
        /// </summary>
        public KVSBericht(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter)
        {
            if (string.IsNullOrEmpty( AllgemeinerParameter.Trim() ) )
            {
                MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!"));
                return;
            }
            m_AllgemeinerParameter = AllgemeinerParameter;
            m_FormHaupt            = FormHaupt;
            m_Ausgabe              = null;
            
            m_Leisten = new List<Leiste>();

            m_SQLVerteiler = "";
            m_SQLLeisten   = "";
            // Default template name, used until GibTemplateName reads the stored value.
            m_TemplateName = "Strom-Verteiler";

        }

        public KVSBericht(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter, TextBox Ausgabe)
        {
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                MeldungsFenster.Zeigen(string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!"));
                return;
            }
            m_AllgemeinerParameter = AllgemeinerParameter;
            m_Ausgabe              = Ausgabe;
            m_FormHaupt            = FormHaupt;
            
            m_Leisten = new List<Leiste>();

            m_SQLVerteiler = "";
            m_SQLLeisten   = "";
            m_TemplateName = "Strom-Verteiler";

        }


        /// <summary>
        /// Searches the main form's grid, not dgv, and returns the first column whose header
        /// matches either the given name or its translation, ignoring case. The pattern is not
        /// anchored, so "Nummer" also matches a header such as "Leisten-Nummer". An empty name
        /// returns -1 without a message, and a missing column shows a message only when fgFlrMdg is
        /// true.
        /// </summary>
        int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            if (string.IsNullOrEmpty(SpaltenName)) { return -1; }

            int Spaltenindex = -1;
            foreach (DataGridViewColumn c in m_FormHaupt.m_DataGrid.Columns)
            {
                if (Regex.IsMatch(c.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    Spaltenindex = c.Index;
                    break;
                }
            }
            if (Spaltenindex == -1)
            {
                if (fgFlrMdg) { MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName))); }
                return -1;
            }
            return Spaltenindex;
        }

        bool GibVerteilerSQL()
        {
            // Looks up the parameter path plus " > SQL Verteiler" and writes the value into
            // m_SQLVerteiler through ref. For example, "Parameter > Bericht" becomes "Parameter >
            // Bericht > SQL Verteiler".
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Verteiler", ref m_SQLVerteiler, false))
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den Verteiler SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",m_AllgemeinerParameter + " > SQL Verteiler") );
                return false;
            };
            return true;
        }
        bool GibLeistenSQL()
        {
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Leisten", ref m_SQLLeisten, false))
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den Leisten SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > SQL Leisten"));
                return false;
            };
            return true;
        }
        bool GibTemplateName()
        {
            // Same lookup pattern as the two SQL getters, but the result replaces the default
            // template name.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Templatename", ref m_TemplateName, false))
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den Templatenamen SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > Templatename"));
                return false;
            };
            return true;
        }



        /// <summary>
        /// Replaces every "^Id" in the cabinet SQL with the id after doubling single quotes, so
        /// "A'1" is inserted as "A''1". A null id is inserted as an empty string.
        /// </summary>
        bool VerteilerEinlesen(string VerteilerId)
        {
            // ReplaceStandard durchführen
            string SQL = m_SQLVerteiler.Replace("^Id", (VerteilerId ?? "").Replace("'", "''"));

            syneVo.DBFactory DB = m_FormHaupt.m_DB;
            if (!DB.SQLAbfrage(SQL)) { return false; }

            // Only the first returned row is used, and any further rows are ignored.
            if (DB.Reader.Read())
            {   
                // Die Werte aus dem Datenbankreader lesen
                string pNUMMER                    = DB.Reader["NUMMER"].ToString();
                string pBEZEICHNUNG               = DB.Reader["BEZEICHNUNG"].ToString();
                string pNETZBEZIRK                = DB.Reader["NETZBEZIRK"].ToString(); ;
                string pHERSTELLER                = DB.Reader["HERSTELLER"].ToString(); ;
                string pBAUJAHR                   = DB.Reader["BAUJAHR"].ToString(); ;
                string pBAUART                    = DB.Reader["BAUART"].ToString(); ;
                string pERDUNG                    = DB.Reader["ERDUNG"].ToString(); ;
                string pOEFFNUNG_BAUANSCHLUSS     = DB.Reader["OEFFNUNG_BAUANSCHLUSS"].ToString(); ;
                string pHERSTELLER_LEISTEN        = DB.Reader["HERSTELLER_LEISTEN"].ToString(); ;
                string pANZAHL_ANSCHLUESSE_BELEGT = DB.Reader["ANZAHL_ANSCHLUESSE_BELEGT"].ToString(); ;
                string pANZAHL_ANSCHLUESSE_FREI   = DB.Reader["ANZAHL_ANSCHLUESSE_FREI"].ToString(); ;
                string pLASTSCHALTLEISTEN         = DB.Reader["LASTSCHALTLEISTEN"].ToString(); ;
                string pSTRASSENBELEUCHTUNG       = DB.Reader["STRASSENBELEUCHTUNG"].ToString(); ;
                string pBEMERKUNG                 = DB.Reader["BEMERKUNG"].ToString();

                if (m_Verteiler != null) { m_Verteiler = null; }
                // The constructor arguments are positional, and HERSTELLER_LEISTEN is passed
                // fifth, ahead of BAUJAHR, which differs from the order in which the columns are
                // read.
                m_Verteiler = new Verteiler(pNUMMER, pBEZEICHNUNG, pNETZBEZIRK, pHERSTELLER, pHERSTELLER_LEISTEN, pBAUJAHR, pBAUART, pERDUNG, pOEFFNUNG_BAUANSCHLUSS, pANZAHL_ANSCHLUESSE_BELEGT, pANZAHL_ANSCHLUESSE_FREI, pLASTSCHALTLEISTEN, pSTRASSENBELEUCHTUNG, pBEMERKUNG);
                DB.Reader.Close();
            }
            else
            {
                MeldungsFenster.Zeigen("kann Verteiler nicht einlesen!");
                return false;
            }           

            return true;
        }

        bool LeistenEinlesen(string VerteilerId)
        {
            // ReplaceStandard durchführen
            string SQL = m_SQLLeisten.Replace("^Id", (VerteilerId ?? "").Replace("'", "''"));

            // The list is replaced before the query runs, so a failed query leaves an empty list
            // rather than the rows from the previous cabinet.
            if (m_Leisten != null) { m_Leisten = null; }
            m_Leisten = new List<Leiste>();

            syneVo.DBFactory DB = m_FormHaupt.m_DB;
            if (!DB.SQLAbfrage(SQL)) { return false; }

            // Each result row becomes one Leiste, kept in query order. Zero rows still return true
            // with an empty list.
            while (DB.Reader.Read())
            {
                // Die Werte aus dem Datenbankreader lesen
                string pNUMMER       = DB.Reader["NUMMER"].ToString();
                string pBEZEICHNUNG  = DB.Reader["BEZEICHNUNG"].ToString();
                string pFARBCODE     = DB.Reader["FARBCODE"].ToString();
                string pSICHERUNG_TYP= DB.Reader["SICHERUNG_TYP"].ToString();
                string pAUSLOESEWERT = DB.Reader["AUSLOESEWERT"].ToString();
                string pBZUSTAND_IST = DB.Reader["BZUSTAND_IST"].ToString();
                // Cable type and build are joined with a space, so "NYY" and "J" become "NYY J".
                // If both values are empty, the result is a single space.
                string pLtgArt       =  DB.Reader["LtgTyp"].ToString() + " " + DB.Reader["LtgAufbau"].ToString();
                string pLtgQ         = DB.Reader["LtgQuerschnitt"].ToString();

                m_Leisten.Add ( new Leiste(pNUMMER, pBEZEICHNUNG, pFARBCODE, pLtgArt, pLtgQ, pSICHERUNG_TYP, pAUSLOESEWERT, pBZUSTAND_IST) );
            }
            DB.Reader.Close();
            return true;
        }
    }
}
