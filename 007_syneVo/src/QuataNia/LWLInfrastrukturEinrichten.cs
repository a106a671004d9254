/*
 * Drives a dialog that sets up the LWL infrastructure in an Oracle database. The OK button checks
 * four required text boxes, copies the inputs into fields and runs LWLEinrichten. It then closes
 * the database, the form and the log in that order, whether or not setup succeeded. Cancelling or
 * closing the window runs the same shutdown through Beenden. The setup helpers share the m_SQLs
 * list: each fills it with statements, from a getter or written inline, and SQLsAusfuehren then
 * runs what it holds. A failed step logs a critical entry and sets m_fgZeigeLog, which opens the
 * log file in Notepad once at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using QuataNia;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    public partial class LWLInfrastrukturEinrichten
    {
        #region Buttons
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty; nothing is copied or run until this check
            // passes.
            if (!PflichtFelderGefuellt())
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
                return;
            }

            // The using block disposes the WarteMausZeiger at its end, also when an exception
            // escapes one of the steps.
            using (WarteMausZeiger wmz = new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                m_DBBenutzerStrom = m_tbDBBenutzerStrom.Text;
                m_DBBenutzerFachschalenPara = m_tbDBBenutzerFachschalenPara.Text;
                m_Hauptprojekt = m_tbHauptprojekt.Text;
                m_DBTabellenPraefix = m_tbTabellenpraefix.Text;
                // Surrounding blanks are trimmed and exactly one trailing space is appended, so "
                // UDV " becomes "UDV " and an empty box yields a single space.
                m_UDVTabellenPraefix = m_tbUDVTabellenpraefix.Text.Trim() + " ";
                m_StrukturCode = m_tbStrukturCode.Text;

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("--- Beginne LWL-Infrastruktur Einrichtung ---"));

                // The closing steps below run even when setup fails; each failure only logs and
                // sets m_fgZeigeLog so the log is shown afterwards.
                if (!LWLEinrichten())
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Einrichten der LWL Infrastruktur ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                }
                if (!DBSchliessen())
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                }
                if (!FormSchliessen())
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                }

                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("--- Ende LWL-Infrastruktur Einrichtung ---"));

                // The log is closed before Notepad is started on its file path.
                if (m_Log != null)
                    m_Log.Schliessen();

                // The displayed flag keeps the log from opening twice.
                if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            Beenden();
        }
        /// <summary>
        /// Closing the window by any other route runs the same shutdown as cancelling, including
        /// closing the database and showing the log on error.
        /// </summary>
        private void FormLWLInfrastrukturEinrichten_Close(object sender, FormClosingEventArgs e)
        {
            // FormSchliessen clears this field before it closes the form, so a close started by OK
            // or Beenden finds null here and does not run the shutdown a second time.
            if (m_FormLWLInfrastrukturEinrichten != null)
                Beenden();
        }
        #endregion
        #region Funktionen

        /// <summary>
        /// Prüft, ob alle Eingabezeilen gefüllt sind
        /// </summary>
        /// <returns>Ja/Nein</returns>
        private Boolean PflichtFelderGefuellt()
        {
            // Only these four boxes are required; the table prefixes and the structure code may
            // stay empty.
            if (String.IsNullOrWhiteSpace(m_tbDBBenutzer.Text)
            || String.IsNullOrWhiteSpace(m_tbDBBenutzerStrom.Text)
            || String.IsNullOrWhiteSpace(m_tbDBBenutzerFachschalenPara.Text)
            || String.IsNullOrWhiteSpace(m_tbHauptprojekt.Text)
            )
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Schliessen des Folgeformes
        /// </summary>
        /// <returns></returns>
        private bool FormSchliessen()
        {
            try
            {
                // The window position is stored with m_FormHaupt.m_DBParaKunde before the form is
                // closed.
                DiensteAllgemein.FormPositionSchreiben(m_FormLWLInfrastrukturEinrichten, m_FormHaupt.m_DBParaKunde);
                var form = m_FormLWLInfrastrukturEinrichten;
                // The field is cleared before closing so the closing handler does not run the
                // shutdown again, and a later call fails inside the try and is logged instead
                // of closing a disposed form.
                m_FormLWLInfrastrukturEinrichten = null;
                form.Close();
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Datenbank schliessen
        /// </summary>
        /// <returns>Ja/Nein</returns>
        private Boolean DBSchliessen()
        {
            try
            {
                // A null connection counts as already closed and the method returns true.
                if (m_DB != null)
                {
                    m_DB.Schliessen();
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            // The field is cleared only after a successful close, so after an exception m_DB keeps
            // the connection and a later call tries again.
            m_DB = null;
            return true;
        }
        private void Beenden()
        {
            // Same order as the end of btnOK_Click: database, form, end marker, closing the log,
            // then Notepad if any step failed.
            if (!DBSchliessen())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;
            }
            if (!FormSchliessen())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("--- Ende LWL-Infrastruktur Einrichtung ---"));

            if (m_Log != null)
                m_Log.Schliessen();

            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }

        }
        private Boolean LegeORATabellenAn()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- ORACLE-Tabellen anlegen -"));

            // SQLsAusfuehren takes no arguments and runs the statements held in m_SQLs, so the
            // list must be assigned before the call.
            m_SQLs = HoleORATabellenSQL();
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- ORACLE-Tabellen erfolgreich angelegt."));

            return true;

        }

        private bool LegeORAFunktionenAn()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- ORACLE-Funktionen anlegen -"));

            // Reuses the shared list, emptying it so statements from an earlier step are not run
            // again.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            #region CU-Funktionen
            // string.Format gets no arguments here, so the SQL text must contain no braces, or it
            // throws FormatException. CU_DOPPELADERNUMMER maps a running number to pair and
            // member: 1 gives "1a", 2 gives "1b" and 3 gives "2a", because (NUMMER+1)/2 is whole
            // only for odd numbers.
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION                CU_DOPPELADERNUMMER
(
  NUMMER IN NUMBER
) RETURN VARCHAR2 AS
BEGIN
  RETURN floor((NUMMER + 1) / 2) || CASE WHEN((NUMMER + 1) / 2) - floor((NUMMER + 1) / 2) = 0 THEN 'a' ELSE 'b' END;
            END CU_DOPPELADERNUMMER;
            "));

            // Groups numbers in fours with the letters a to d. 1 gives "1a" because (1+3)/4 is
            // whole. 2 gives "1b" because (2+2)/4 minus floor(5/4) is 0. 3 gives "1c", 4 falls
            // through to "1d" and 5 starts "2a".
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION                CU_QUADADERNUMMER
(
  NUMMER IN NUMBER
) RETURN VARCHAR2 AS
BEGIN
  RETURN floor((NUMMER + 3) / 4) || CASE
                                  WHEN((NUMMER + 3) / 4) - floor((NUMMER + 3) / 4) = 0 THEN 'a'
                                  WHEN((NUMMER + 2) / 4) - floor((NUMMER + 3) / 4) = 0 THEN 'b'
                                  WHEN((NUMMER + 1) / 4) - floor((NUMMER + 3) / 4) = 0 THEN 'c'
                                  ELSE 'd'
                                END;
            END CU_QUADADERNUMMER;
            "));

            // Twelve fibres per bundle: fibres 1 to 12 give 1, 13 gives 2 and 25 gives 3.
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION LWL_BUENDEL_NUMMER 
(
  FASERNUMMER IN NUMBER  
) RETURN NUMBER AS 
BEGIN
  RETURN floor( (FASERNUMMER-1)/12 )+1;
END LWL_BUENDEL_NUMMER;
            "));
            #endregion

            #region Funktionen
            // Calls LWL_BUENDEL_NUMMER, which the earlier statement in this list creates. Fibre 13
            // gives 13 - 12*(2-1) = 1 and fibre 24 gives 12.
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION LWL_FASER_INDEX
(
  FASERNUMMER IN NUMBER  
) RETURN NUMBER AS 
BEGIN
  RETURN FASERNUMMER - 12*( LWL_Buendel_Nummer(FASERNUMMER) - 1 );
END LWL_FASER_INDEX;
            "));

            // Joins every row of the cursor with commas and closes the cursor. Rows A and B build
            // ",A,B", and LTRIM returns "A,B"; an empty cursor returns NULL. LTRIM strips every
            // leading comma, so leading NULL rows leave no trace.
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION            CONCAT_LIST (p_cursor IN  SYS_REFCURSOR)
  RETURN  VARCHAR2
IS
  l_return  VARCHAR2(32767); 
  l_temp    VARCHAR2(32767);
BEGIN
  LOOP
    FETCH p_cursor
    INTO  l_temp;
    EXIT WHEN p_cursor%NOTFOUND;
    l_return := l_return || ',' || l_temp;
  END LOOP;
  close p_cursor;
  RETURN LTRIM(l_return, ',');
END;  

            "));

            // Refers to LWL_RANGIERFELD_UNTEREINHEIT, which the next statement creates. Returns
            // the position within the sub-unit: slot 7 with 6 slots per unit gives 7 - 6*(2-1) =
            // 1. A NULL input yields NULL, since the CASE has no ELSE.
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION LWL_RANGIERFELD_UEINHEIT_IND
(
  STECKPLATZNR IN NUMBER,
  STECKPLAETZE_JE_UNTERHEIT IN NUMBER
) RETURN NUMBER AS 
BEGIN
  RETURN
   CASE
    WHEN STECKPLATZNR IS NOT NULL AND STECKPLAETZE_JE_UNTERHEIT IS NOT NULL 
     THEN  STECKPLATZNR - STECKPLAETZE_JE_UNTERHEIT*( LWL_RANGIERFELD_UNTEREINHEIT(STECKPLATZNR,STECKPLAETZE_JE_UNTERHEIT) - 1 )
   END;
END LWL_RANGIERFELD_UEINHEIT_IND;

            "));

            // Slot 7 with 6 slots per unit gives floor(6/6)+1 = 2, and slots 1 to 6 give 1. A NULL
            // input yields NULL.
            m_SQLs.Add(string.Format(@"
create or replace 
FUNCTION LWL_RANGIERFELD_UNTEREINHEIT
(
  STECKPLATZNR IN NUMBER,
  STECKPLAETZE_JE_UNTERHEIT IN NUMBER
) RETURN NUMBER AS 
BEGIN
  RETURN 
   CASE
    WHEN STECKPLATZNR IS NOT NULL AND STECKPLAETZE_JE_UNTERHEIT IS NOT NULL THEN floor( (STECKPLATZNR-1)/STECKPLAETZE_JE_UNTERHEIT )+1
   END;
END LWL_RANGIERFELD_UNTEREINHEIT;

            "));
            #endregion

            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- ORACLE-Funktionen erfolgreich angelegt."));

            return true;
        }
        private Boolean LegeHauptprojektAn()
        {
            // RAWTOHEX(SYS_GUID()) stores the key as a hex string. Single quotes in the name are
            // doubled for the SQL literal, so Nord'Ost becomes 'Nord''Ost', and a null name
            // inserts an empty string. With the prefix LWL_ the table is TLWL_PROJEKTE.
            string sSQLBefehl = string.Format(@"
INSERT INTO T{0}PROJEKTE (ID_GUID, NAME) VALUES(RAWTOHEX(SYS_GUID()), '{1}')
", m_DBTabellenPraefix, (m_Hauptprojekt ?? string.Empty).Replace("'", "''"));

            return SQLAusfuehren(sSQLBefehl);
        }
        private Boolean LegeAuswahlfelderAn()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- Auswahlfelder einfuegen -"));

            // Replaces the shared list with the getter's result rather than appending to it, so
            // only these statements run.
            m_SQLs = GibAuswahlfelder();
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- Auswahlfelder erfolgreich eingefuegt."));

            return true;
        }
        private Boolean LegeFarbcodeAn()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- Farbcodes einfuegen -"));

            // Same pattern as LegeAuswahlfelderAn: the list from GibVwgFarbcode replaces m_SQLs
            // before it runs.
            m_SQLs = GibVwgFarbcode();
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- Farbcodes erfolgreich eingefuegt."));

            return true;
        }
        private Boolean LegeReihenfolgeAn()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- Reihenfolge einfuegen -"));

            // The list from GibVwgReihenfolge replaces m_SQLs in the same way; a false result from
            // SQLsAusfuehren makes the step return false.
            m_SQLs = GibVwgReihenfolge();
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.KRITISCH, string.Format("Fehler beim Ausführen der SQLs!"));
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.WARNUNG, string.Format("- Reihenfolge erfolgreich eingefuegt."));

            return true;
        }


        #endregion
    }
}
