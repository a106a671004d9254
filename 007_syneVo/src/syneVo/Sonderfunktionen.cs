/*
 * Runs the special function whose label was chosen in the main form. Ausfuehren compares that
 * label with a fixed set of texts and then does one of two things: it builds a helper object
 * around the main form and calls it, or it runs one of the private routines here that work on the
 * rows selected in the main form's grid. Those routines share the FormHaupt reference stored by
 * the constructor and find their columns through SpaltenIndex. Static helpers refresh Oracle
 * materialized views and gather optimizer statistics; each switches the form's data source for the
 * call and switches back in a finally block. The constructor must run before Ausfuehren, because
 * m_FormHaupt is read even before the switch is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SYVELIO;
using MelleLor;

using System.Xml.Schema;

using Microsoft.VisualBasic.FileIO;
using QuataNia;
using System.Collections;
using PRJ_MoRE_Vorverarbeitung;
using PRJ_MoRE_UebersetzungDaten;

namespace syneVo
{
    /// <summary>
    /// Holds the main form and the function label given at construction. Subclasses can reach the
    /// same protected fields and the helpers SpaltenIndex and Vorabpruefung. An instance serves one
    /// label: Ausfuehren branches on m_FunktionsId alone, so running a different function means
    /// creating a new instance.
    /// </summary>
    public class Sonderfunktionen
    {

        /// <summary>
        /// This is the main form. Its grid (m_DataGrid), the selection, the table info and the
        /// database connections are what the routines here read. It stays null when the protected
        /// parameterless constructor was used; a subclass must then assign it before SpaltenIndex,
        /// Vorabpruefung or Ausfuehren run.
        /// </summary>
        protected FormHaupt m_FormHaupt = null;
        /// <summary>
        /// Label of the function to run. Ausfuehren compares it in full and case-sensitively with
        /// its case labels. A text that differs in spelling, spacing or umlauts therefore ends in
        /// the default branch, which reports that the function is not handled.
        /// </summary>
        protected string m_FunktionsId = null;
        /// <summary>
        /// Progress bar and label from the caller. In this class they are read only when
        /// SonderfunktionenMoRE is built in Ausfuehren. The SQLite export takes its progress
        /// controls from the form itself instead.
        /// </summary>
        protected ToolStripProgressBar m_ToolStripProgressBa;
        protected ToolStripLabel m_ToolStripLabel;

        /// <summary>
        /// Returns the index of the first column in m_FormHaupt.m_DataGrid whose header equals
        /// SpaltenName, or equals the text m_Dol.Ueb returns for it under "UDV", ignoring case. The
        /// result is -1 when the name is null or empty or when no header matches. With fgFlrMdg
        /// set, a failed lookup also shows a message naming the column.
        /// </summary>
        protected int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            int iSpalte = -1;

            // An empty or null name returns -1 at once, with no message even when fgFlrMdg is set.
            // The caller then has to report the problem itself.
            if(string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            // Spaltenindex der Spalte ermitteln, deren Id "SpaltenName" gleich ist.
            string SpaltenNameUe = m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName);
            // Both alternatives are anchored at start and end, so a header must equal one of the
            // two names completely. For SpaltenName "id", the headers "Id" and "ID" match, while
            // "Kunden-Id" does not.
            string RegExPattern = @"^" + SpaltenName + "$|^" + SpaltenNameUe + "$";
            foreach (DataGridViewColumn Spalte in m_FormHaupt.m_DataGrid.Columns)
            {
                // The search stops at the first hit. If one header matches the raw name and
                // another matches the Ueb text, the column with the lower index wins.
                if (Regex.IsMatch(Spalte.HeaderText, RegExPattern, RegexOptions.IgnoreCase))
                {
                    iSpalte = Spalte.Index;
                    break;
                }
            }

            if (iSpalte == -1)
            {
                // The message uses the Ueb text of the column name, not the raw SpaltenName. The
                // wording the user sees can therefore differ from the id the caller passed.
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }
            else
            {
                return iSpalte;
            }
        }

        /// <summary>
        /// Überprüft eine ausgewählte Zeile einer DataGrid auf Anzahl Zeilen, Einzigartigkeit und Inhalt.
        /// </summary>
        /// <param name="Zeilen">Zeilen, die zu überprüfen sind</param>
        /// <param name="NameIdSpalte">ID der Spalte in der ID-Werte (zB 'd_kunden.id') steht</param>
        /// <param name="AnzahlZeilen">Wieviel Zeilen müssen mindestens ausgewählt sein</param>
        /// <param name="ObjektbezeichnerPluralOderSingular">Bspw "Abstraktion"/"Abstraktion"</param>
        /// <returns>index der 'Id'-Spalte</returns>
        protected int Vorabpruefung(DataGridViewSelectedRowCollection Zeilen, string NameIdSpalte, string AnzahlZeilen, string ObjektbezeichnerPluralOderSingular)
        {
            // AnzahlZeilen is a row count given as text. "n" means at least one row; any other
            // value must be a number that the selection size equals exactly. For "2" with three
            // rows selected, the user is asked for exactly 2 rows and -1 comes back.
            if (AnzahlZeilen == "n")
            {
                if (Zeilen.Count == 0)
                {
                    MeldungsFenster.Zeigen("keine " + ObjektbezeichnerPluralOderSingular + " ausgewählt!");
                    return -1;
                }
            }
            else
            {
                // Convert.ToInt16 throws a FormatException for text that is neither "n" nor a
                // number. It throws an OverflowException for numbers outside -32768 to 32767.
                // Neither exception is caught here.
                if (Zeilen.Count != Convert.ToInt16(AnzahlZeilen))
                {
                    MeldungsFenster.Zeigen("Bitte wählen Sie genau " + AnzahlZeilen + " " + ObjektbezeichnerPluralOderSingular + "!");
                    return -1;
                }
            }
            // The id column is looked up only after the count check has passed. Callers use the
            // returned index to read ids out of Zeilen. A result of -1 from any branch means a
            // message has been shown and nothing should be processed.
            int iIdSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, NameIdSpalte, true);
            if (iIdSpalte == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte '" + NameIdSpalte + "' nicht finden!");
                return -1;
            }
            return iIdSpalte;
        }

        /// <summary>
        /// Builds a command line for an external mail program from the ids in the selected rows,
        /// runs it in a hidden window and waits for it to finish. After showing a message, it
        /// returns false if reading an id fails or the process cannot be started. Otherwise it
        /// returns true once the process has exited, whatever its exit code.
        /// </summary>
        private bool AutoMails_VerschickeBenutzerausgelösteEMail(string ThemanameAUST_EMAIL_AUFGABEN,
         DataGridViewSelectedRowCollection DataGridAuswahl, int iSpalteId, string Objektbzeichner, string BezeichnerSachinfo)
        {
            // The arguments are built in this order: /A with the topic name in single quotes
            // inside double quotes, then /TSel, then /I with a parenthesised list of quoted ids.
            // For two rows whose ids come out of AlsTextFuerSql as A and B, the /I part ends up as
            // /I "('A','B')".
            string sArgs = "/A \"'" + ThemanameAUST_EMAIL_AUFGABEN + "'\" /TSel /I \"(";

            foreach (DataGridViewRow DgvZeile in DataGridAuswahl)
            {
                // If an id cell is null or cannot be read, the whole run stops. The message lists
                // the argument text built so far, so the user sees which ids were read before the
                // failure.
                try
                {
                    // Liste der Ids des ausgewählten Themas wird ergänzt:
                    sArgs += "'" + DgvZeile.Cells[iSpalteId].Value.ToString().AlsTextFuerSql() + "',";
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen("Fehler beim Lesen der " + Objektbzeichner + "-Ids.\r\n" +
                      "Diese IDs wurden gelesen:\r\n" + sArgs.ToString() + "\r\n" +
                      "Versand der Mails wird abgebrochen.\n" + e?.ToString());
                    return false;
                }
            }

            // Removes the comma after the last id. If no rows were selected, the text ends in "("
            // instead; nothing is removed and the list becomes "()".
            sArgs = Regex.Replace(sArgs, ",$", "");
            sArgs += ")\"";

            // "Sachinformationen über etwas"
            sArgs += " /KSI \"" + BezeichnerSachinfo + "\"";

            // LOG-Verzeichnis
            sArgs += " /V \"" + Directory.GetCurrentDirectory() + "\\..\"";

            ProcessStartInfo stStartInfo = new ProcessStartInfo();
            // The log folder and the executable are both found relative to the current working
            // directory, not the assembly. /V points one level up; the program lies three levels
            // up and then in System\bin\cvUDV. Changing the working directory before this call
            // changes where both are looked for.
            stStartInfo.FileName = Directory.GetCurrentDirectory() + "\\..\\..\\..\\System\\bin\\cvUDV\\PRJ_alle_EMailVersand.exe";
            stStartInfo.Arguments = sArgs;
            stStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                using (Process stProc = Process.Start(stStartInfo))
                {
                    // Blocks the calling thread until the external program exits. The using then
                    // disposes the Process object only; the mail program has already ended by that
                    // point.
                    stProc.WaitForExit();
                }
                Cursor.Current = Cursors.Default;
                return true;
            }
            catch (Exception e)
            {
                // The message includes the full path that was tried. This makes a wrong working
                // directory easy to spot from the text alone.
                MeldungsFenster.Zeigen("Fehler beim Aufruf des Mailprogramms\r\n" +
                  "Suchpfad: " + stStartInfo.FileName +
                  "\r\n--------\r\n" + e?.ToString() +
                  "\r\nFehler wurden protokolliert im Ordner cvUDV\\Protokolle\\AutoMail");
                return false;
            }

        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="frmHaupt">Referenz auf das FormHaupt Objekt zum Zugriff auf das Formular (m_DataGrid und m_ Controls)</param>
        /// <param name="FunktionsId">Identifiziert durch einen String die Funktion, die ausgeführt werden soll</param>
        public Sonderfunktionen(FormHaupt frmHaupt, string FunktionsId,
          ToolStripProgressBar ProgBar, ToolStripLabel ProgLabel)
        {
            // Stores the four arguments without checking them. Nothing is loaded or validated
            // until Ausfuehren runs, so an unknown FunktionsId is reported only then.
            m_FormHaupt = frmHaupt;
            m_FunktionsId = FunktionsId;
            m_ToolStripProgressBa = ProgBar;
            m_ToolStripLabel = ProgLabel;
        }

        /// <summary>
        /// Can only be called by subclasses, since it is protected. All four fields stay null, so
        /// the subclass has to assign at least m_FormHaupt before any helper of this class is used.
        /// </summary>
        protected Sonderfunktionen()
        {
        }

        /// <summary>
        /// Hauptroutine, die bei Ausführung der Funktion im cvUDV angesprungen wird
        /// </summary>
        public bool Ausfuehren()
        {
            // Wraps the whole dispatch in a WarteMausZeiger scope. The using disposes it on every
            // return from inside the switch and also when a handler throws.
            using (new WarteMausZeiger(m_FormHaupt))
            {
                // Built before the switch for every label, including labels that never reach a
                // MoRE case, so its constructor runs for unrelated functions as well. All "MoRE:
                // ..." labels then call methods on this single instance.
                SonderfunktionenMoRE MoREFunktion = new SonderfunktionenMoRE(m_FormHaupt, m_FunktionsId,
                  m_ToolStripProgressBa, m_ToolStripLabel);
                // Where a handler returns a bool, that value is passed back. Cases that call a
                // method and then return true report true no matter what that call did. In those
                // branches, true only means the branch was reached.
                switch (m_FunktionsId)
                {
                    // The "(ohne Ausgabe)" variant differs only in passing false for interaktiv to
                    // StarteDatenaustausch.
                    case "Allgemein: Datenaustausch starten":
                        return StarteDatenaustausch(true);
                    case "Allgemein: Datenaustausch starten (ohne Ausgabe)":
                        return StarteDatenaustausch(false);
                    // The four letters in each label are the four flags of
                    // TabellenNachSQLiteExportieren, in order: spaltenNamenAufloesen,
                    // referenzenAufloesen, internaAusspielen, tabellenNamenAusIdUebernehmen. "(t,
                    // t, f, t)" therefore resolves names and references and takes table names from
                    // the id column. No label here sets the third flag.
                    case "SQLite-Export (f, f, f, f)":
                        return TabellenNachSQLiteExportieren(false, false, false, false);
                    case "SQLite-Export (t, f, f, f)":
                        return TabellenNachSQLiteExportieren(true, false, false, false);
                    case "SQLite-Export (f, t, f, f)":
                        return TabellenNachSQLiteExportieren(false, true, false, false);
                    case "SQLite-Export (f, f, f, t)":
                        return TabellenNachSQLiteExportieren(false, false, false, true);
                    case "SQLite-Export (t, t, f, f)":
                        return TabellenNachSQLiteExportieren(true, true, false, false);
                    case "SQLite-Export (t, t, f, t)":
                        return TabellenNachSQLiteExportieren(true, true, false, true);
                    case "Ausgewählte Dokumente kopieren":
                        return AusgewaehlteDokumenteKopieren();
                    case "Strom-Verteiler: Bericht erstellen":
                        return new VerteilerBericht(m_FormHaupt, "Strom-Verteiler > Bericht erstellen").Ausfuehren();
                    case "Strom-Power-Factory: Prüfung":
                        return new PowerFactoryDatenpruefung(m_FormHaupt).Ausfuehren();
                    case "EDM Zählpunkte einlesen":
                        return new EDMZaehlpunkteLesen(m_FormHaupt).Ausfuehren();
                    case "Bild zuordnen":
                        PrjObviro.Bilder bilder = new PrjObviro.Bilder(m_FormHaupt);
                        bilder.BildAufnehmen();
                        return true;
                    // Each BezeichnerFunktionen case builds a new helper on the form and calls one
                    // operation on it. The instance is not kept, so no state carries over from one
                    // run to the next.
                    case "Dokumente: Struktur ermitteln":
                        BezeichnerFunktionen bz1 = new BezeichnerFunktionen(m_FormHaupt);
                        bz1.TabellenstrukturErmitteln(false);
                        return true;
                    case "Dokumente: Ermitteln":
                        BezeichnerFunktionen bz2 = new BezeichnerFunktionen(m_FormHaupt);
                        bz2.TabellendokumenteErmitteln();
                        return true;
                    case "Dokumente: Nicht referenzierte Dokumente ermitteln":
                        BezeichnerFunktionen bz3 = new BezeichnerFunktionen(m_FormHaupt);
                        bz3.NichtReferenzierteDokumenteErmitteln();
                        return true;
                    case "Dokumente: Fehlende Dateien ermitteln":
                        BezeichnerFunktionen bz4 = new BezeichnerFunktionen(m_FormHaupt);
                        bz4.FehlendeDokumentdateienErmitteln();
                        return true;
                    case "Bezeichner: Ermitteln":
                        BezeichnerFunktionen bz5 = new BezeichnerFunktionen(m_FormHaupt);
                        bz5.TabellenBezeichnerpfadeErmitteln();
                        return true;
                    case "Bezeichner: Ändern":
                        BezeichnerFunktionen bz6 = new BezeichnerFunktionen(m_FormHaupt);
                        bz6.TabellenbezeichnerAendern();
                        return true;
                    case "Bezeichner: Wert ersetzen":
                        BezeichnerFunktionen bz7 = new BezeichnerFunktionen(m_FormHaupt);
                        bz7.BezeichnerwertAendern();
                        return true;
                    case "Deskriptor: Wert ersetzen":
                        BezeichnerFunktionen bz8 = new BezeichnerFunktionen(m_FormHaupt);
                        bz8.DeskriptorwertAendern();
                        return true;
                    case "Dokumentenimport":
                        DokumentenImport dio = new DokumentenImport(m_FormHaupt);
                        dio.Ausfuehren();
                        return true;
                    case "Dokumente buchen":
                        DokumenteBuchen dok = new DokumenteBuchen(m_FormHaupt);
                        dok.AusfuehrenDokumenteBuchen();
                        return true;
                    case "Dokumentenfunktionen ausführen":
                        DokumenteManuell dm = new DokumenteManuell(m_FormHaupt);
                        dm.Ausfuehren("");
                        return true;
                    case "Dokumentenfunktionen: Dokumente löschen":
                        DokumenteManuell dmLoeschen = new DokumenteManuell(m_FormHaupt);
                        dmLoeschen.Ausfuehren("LÖSCHEN");
                        return true;
                    case "DokuVwg: Tabellen erzeugen":
                        Dokumentenverwaltungsfunktionen dokuverw = new Dokumentenverwaltungsfunktionen(m_FormHaupt);
                        dokuverw.TabellenErzeugenAusfuehren();
                        return true;
                    case "DokuVwg: Daten migrieren":
                        Dokumentenverwaltungsfunktionen dokuverwm = new Dokumentenverwaltungsfunktionen(m_FormHaupt);
                        dokuverwm.DatenMigrierenAusfuehren();
                        return true;
                    case "Datensatz umbuchen":
                        DatensatzUmbuchen dsumb = new DatensatzUmbuchen(m_FormHaupt);
                        dsumb.Ausfuehren();
                        return true;
                    case "UDV Felder: Konfiguration":
                        UDVFelderKonfig fk = new UDVFelderKonfig(m_FormHaupt);
                        fk.Ausfuehren();
                        return true;
                    // Every Historisierung label builds its own object and calls one method on it.
                    // These cases return true whatever the called method did.
                    case "UDV: Historisierung: Installation":
                        Historisierung hi = new Historisierung(m_FormHaupt);
                        hi.OracleTabellenInstallieren();
                        return true;
                    case "UDV: Historisierung: Archiv":
                        Historisierung ha = new Historisierung(m_FormHaupt);
                        ha.ZeigeArchiv();
                        return true;
                    case "UDV: Historisierung: Schnappschüsse":
                        Historisierung hs = new Historisierung(m_FormHaupt);
                        hs.ZeigeSchnappschuesse();
                        return true;
                    case "UDV: Historisierung: Historie":
                        Historisierung hh = new Historisierung(m_FormHaupt);
                        hh.ZeigeHistorie();
                        return true;
                    case "UDV: Historisierung: Alle Änderungen":
                        Historisierung ha2 = new Historisierung(m_FormHaupt);
                        ha2.ZeigeAlleAenderungen();
                        return true;
                    case "UDV: Historisierung: Datensätze initialisieren":
                        Historisierung hd = new Historisierung(m_FormHaupt);
                        hd.InitialisiereDatensaetze();
                        return true;
                    case "UDV: Historisierung: Datensatzschnappschuss erstellen":
                        Historisierung hdh = new Historisierung(m_FormHaupt);
                        hdh.DatensatzSchnappschussErstellen();
                        return true;
                    case "UDV: Historisierung: Schnappschuesse erstellen":
                        Historisierung hsh = new Historisierung(m_FormHaupt);
                        hsh.SchnappschuesseErstellen();
                        return true;
                    case "UDV: Bezeichnerpfade umbuchen":
                        BezeichnerpfadeUmbuchen bub = new BezeichnerpfadeUmbuchen(m_FormHaupt);
                        bub.Ausfuehren();
                        return true;
                    case "Instandhaltung: Einrichtung":
                        Instandhaltung IH = new Instandhaltung(m_FormHaupt);
                        IH.TabellenUndViewsInstallieren();
                        return true;
                    case "Instandhaltung: Objektstruktur":
                        Instandhaltung IHO = new Instandhaltung(m_FormHaupt);
                        IHO.InstandhaltungsgliederungInstallieren();
                        return true;
                    // The two Intervalle variants differ only in how the object is built. The
                    // plain one receives just the parameter database path; the "(mit Meldung)" one
                    // also receives the form.
                    case "Instandhaltung: Intervalle":
                        Instandhaltung ih = new Instandhaltung(m_FormHaupt.m_MDBParaPfad);
                        ih.IntervalleSetzen();
                        return true;
                    case "Instandhaltung: Intervalle (mit Meldung)":
                        Instandhaltung ihmm = new Instandhaltung(m_FormHaupt, m_FormHaupt.m_MDBParaPfad);
                        ihmm.IntervalleSetzen();
                        return true;
                    case "UDV Apps: Formulare exportieren":
                        UDVAppExport dn = new UDVAppExport(m_FormHaupt);
                        return dn.Ausfuehren();
                    case "UDV Apps: Bereiche exportieren":
                        UDVAppExportBereich ndn = new UDVAppExportBereich(m_FormHaupt);
                        return ndn.Ausfuehren();
                    case "UDV Apps: Formulare importieren":
                        UDVAppImport kd = new UDVAppImport(m_FormHaupt);
                        return kd.Ausfuehren();
                    case "UDV Apps: Serverskripte anlegen":
                        UDVAppSkripteAnlegen ld = new UDVAppSkripteAnlegen(m_FormHaupt);
                        return ld.Ausfuehren();
                    // In both password cases, Ausfuehren on the helper acts as a gate. If it
                    // returns false, nothing is changed and false is returned. Only after true is
                    // the password changed or reset, and that result is returned.
                    case "UDV Apps: Passwort ändern":
                        UDVAppBenutzerPasswort bp = new UDVAppBenutzerPasswort(m_FormHaupt);
                        if (!bp.Ausfuehren())
                        {
                            return false;
                        }
                        else
                        {
                            return bp.PasswortAendern();
                        }
                    case "UDV Apps: Passwort zurücksetzen":
                        UDVAppBenutzerPasswort bpr = new UDVAppBenutzerPasswort(m_FormHaupt);
                        if (!bpr.Ausfuehren())
                        {
                            return false;
                        }
                        else
                        {
                            return bpr.PasswortZuruecksetzen();
                        }
                    case "UDV Apps: Protokolltabelle anlegen":
                        UDVAppProtokollTabelleInstallieren ins = new UDVAppProtokollTabelleInstallieren(m_FormHaupt);
                        return ins.Ausfuehren();
                    case "UDV Apps: Datenbank entschlüsseln":
                        DatenbankEntschluesseln dpw = new DatenbankEntschluesseln(m_FormHaupt);
                        return dpw.Ausfuehren();
                    case "UDV Apps: PDF erzeugen":
                        UDVAppBerichtErstellen erpdf = new UDVAppBerichtErstellen(m_FormHaupt);
                        return erpdf.Ausfuehren();
                    case "UDV Apps: Feldbedingungen eintragen":
                        UDVAppFeldbedingung felbed = new UDVAppFeldbedingung(m_FormHaupt);
                        return felbed.Ausfuehren();
                    case "Referenzdokumente: Neue Version hinterlegen":
                        ReferenzDokumente rd = new ReferenzDokumente(m_FormHaupt, "Verwaltung > UDV > Referenzdokumente");
                        return rd.DokumentHinterlegen();
                    case "Referenzdokumente: Dokument referenzieren":
                        ReferenzDokumente rdr = new ReferenzDokumente(m_FormHaupt, "Verwaltung > UDV > Referenzdokumente");
                        return rdr.DokumentReferenzieren();
                    case "Ausspielung":
                        Ausspielung au = new Ausspielung(m_FormHaupt);
                        return au.AusspielungStarten();
                    case "Ausspielung: Konfiguration":
                        Ausspielung au2 = new Ausspielung(m_FormHaupt);
                        return au2.KonfigurationAusspielen();
                    case "Ausspielung: Benutzer zuordnen":
                        Ausspielung ausF = new Ausspielung(m_FormHaupt);
                        return ausF.ThemenBenutzerZuordnen(false);
                    case "Ausspielung: Benutzer zuordnen (auf Thema)":
                        Ausspielung ausF2 = new Ausspielung(m_FormHaupt);
                        return ausF2.ThemenBenutzerZuordnen(true);
                    case "Abgleich Kunde":
                        AbgleichKunde au3 = new AbgleichKunde(m_FormHaupt);
                        return au3.ManuellAusfuehren();
                    // The Ixvolia and Dradavel labels run the same SchachtDokuImport class with
                    // the same argument. The two labels behave identically.
                    case "Ixvolia: Skizzen Import":
                        SchachtDokuImport su = new SchachtDokuImport(m_FormHaupt);
                        return su.Ausfuehren();
                    case "Dradavel: Schachtdoku Import":
                        SchachtDokuImport sdi = new SchachtDokuImport(m_FormHaupt);
                        return sdi.Ausfuehren();
                    case "Kupfer: Infrastruktur einrichten":
                        KupferInfrastrukturEinrichten kie = new KupferInfrastrukturEinrichten(m_FormHaupt);
                        return kie.Ausfuehren();
                    case "LWL: Infrastruktur einrichten":
                        LWLInfrastrukturEinrichten lie = new LWLInfrastrukturEinrichten(m_FormHaupt);
                        return lie.Ausfuehren();
                    case "LWL: kürzester Weg":
                        return new PrjLWL.OptimalerPfad(m_FormHaupt, PrjLWL.OptimalerPfad.TKNetz.LWL).Ausfuehren();
                    case "LWL: Dienste verfolgen":
                        return new PrjLWL.DiensteVerfolgen(m_FormHaupt).Ausfuehren(PrjLWL.DiensteVerfolgen.TKNetz.LWL);
                    case "Kupfer: Dienste verfolgen":
                        return new PrjLWL.DiensteVerfolgen(m_FormHaupt).Ausfuehren(PrjLWL.DiensteVerfolgen.TKNetz.Kupfer);
                    case "LWL: Strecken berechnen":
                        return new PrjLWL.StreckenBerechnen(m_FormHaupt).Ausfuehren();
                    case "LWL: Steckplätze verbinden":
                        return new PrjLWL.TKNetz(m_FormHaupt).Steckplaetze_Verbinden(PrjLWL.TKNetz.Netzart.LWL);
                    case "Kupfer: Steckplätze verbinden":
                        return new PrjLWL.TKNetz(m_FormHaupt).Steckplaetze_Verbinden(PrjLWL.TKNetz.Netzart.Kupfer);
                    case "LWL: Steckplatz-Verbindung lösen":
                        return new PrjLWL.TKNetz(m_FormHaupt).Steckplatz_Verbindung_Loesen(PrjLWL.TKNetz.Netzart.LWL);
                    case "Kupfer: Steckplatz-Verbindung lösen":
                        return new PrjLWL.TKNetz(m_FormHaupt).Steckplatz_Verbindung_Loesen(PrjLWL.TKNetz.Netzart.Kupfer);
                    // The PrjLWL cases pick the network with enum arguments: Netzart LWL or Kupfer
                    // selects the cable type, and Anschluss links or rechts selects the side.
                    // Labels that contain "rechts" pass rechts; all the others pass links.
                    case "LWL: Anschluss Kabel an Rangiereinheit":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabel_Rangiereinheit_Anschluss(PrjLWL.TKNetz.Netzart.LWL, PrjLWL.TKNetz.Anschluss.links);
                    case "LWL: Anschluss Kabel an Rangiereinheit rechts":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabel_Rangiereinheit_Anschluss(PrjLWL.TKNetz.Netzart.LWL, PrjLWL.TKNetz.Anschluss.rechts);
                    case "Kupfer: Anschluss Kabel an Klemmleiste":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabel_Rangiereinheit_Anschluss(PrjLWL.TKNetz.Netzart.Kupfer, PrjLWL.TKNetz.Anschluss.links);
                    case "Kupfer: Anschluss Kabel an Klemmleiste rechts":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabel_Rangiereinheit_Anschluss(PrjLWL.TKNetz.Netzart.Kupfer, PrjLWL.TKNetz.Anschluss.rechts);
                    case "LWL: Anschluss Kabelfaser von Steckplatz lösen":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabelfaser_Steckplatz_Loesen(PrjLWL.TKNetz.Netzart.LWL, PrjLWL.TKNetz.Anschluss.links);
                    case "LWL: Anschluss Kabelfaser von Steckplatz lösen rechts":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabelfaser_Steckplatz_Loesen(PrjLWL.TKNetz.Netzart.LWL, PrjLWL.TKNetz.Anschluss.rechts);
                    case "Kupfer: Anschluss Kabelader von Klemme lösen":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabelfaser_Steckplatz_Loesen(PrjLWL.TKNetz.Netzart.Kupfer, PrjLWL.TKNetz.Anschluss.links);
                    case "Kupfer: Anschluss Kabelader von Klemme rechts lösen":
                        return new PrjLWL.TKNetz(m_FormHaupt).Kabelfaser_Steckplatz_Loesen(PrjLWL.TKNetz.Netzart.Kupfer, PrjLWL.TKNetz.Anschluss.rechts);
                    case "LWL: Splitter: Dienst auflegen":
                        return new PrjLWL.TKNetz(m_FormHaupt).Splitter_Ausgang_Auflegen();
                    case "CalvaRia Patchfeld Excel Export":
                        return new PrjCalvaRia.LWLPatchExcelExport(m_FormHaupt).Ausfuehren();
                    case "CalvaRia Spleißmodul Excel Export":
                        return new PrjCalvaRia.LWLSpleissExcelExport(m_FormHaupt).Ausfuehren();
                    case "CalvaRia Klemmleiste Excel Export":
                        return new PrjCalvaRia.CUKlemmExcelExport(m_FormHaupt).Ausfuehren();
                    case "Leerrohrverwaltung einrichten":
                        LeerrohrverwaltungEinrichten lve = new LeerrohrverwaltungEinrichten(m_FormHaupt);
                        return lve.Ausfuehren();
                    // Eigentümer and Mieter are inherited by the same class, called with two
                    // texts. The last bool is false for "(nächste Ebene)" and true for "(gesamte
                    // Struktur)". The "Alles vererben" labels pass the same flag to
                    // AlleLeerrohrEigenschaftVererben.
                    case "Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)":
                        LeerrohrEigenschaftVererben ee = new LeerrohrEigenschaftVererben(m_FormHaupt, "Eigentümer", "EIGENTUEMER", false);
                        return ee.Ausfuehren();
                    case "Leerrohrverwaltung: Eigentümer vererben (gesamte Struktur)":
                        LeerrohrEigenschaftVererben ee2 = new LeerrohrEigenschaftVererben(m_FormHaupt, "Eigentümer", "EIGENTUEMER", true);
                        return ee2.Ausfuehren();
                    case "Leerrohrverwaltung: Mieter vererben (nächste Ebene)":
                        LeerrohrEigenschaftVererben em = new LeerrohrEigenschaftVererben(m_FormHaupt, "Mieter", "MIETER", false);
                        return em.Ausfuehren();
                    case "Leerrohrverwaltung: Mieter vererben (gesamte Struktur)":
                        LeerrohrEigenschaftVererben em2 = new LeerrohrEigenschaftVererben(m_FormHaupt, "Mieter", "MIETER", true);
                        return em2.Ausfuehren();
                    case "Leerrohrverwaltung: Alles vererben (nächste Ebene)":
                        AlleLeerrohrEigenschaftVererben aee = new AlleLeerrohrEigenschaftVererben(m_FormHaupt, false);
                        return aee.Ausfuehren();
                    case "Leerrohrverwaltung: Alles vererben (gesamte Struktur)":
                        AlleLeerrohrEigenschaftVererben aee2 = new AlleLeerrohrEigenschaftVererben(m_FormHaupt, true);
                        return aee2.Ausfuehren();
                    case "UDV: Tabellendefinition kopieren":
                        TabellendefinitionKopieren td = new TabellendefinitionKopieren(m_FormHaupt);
                        return td.Ausfuehren();
                    case "UDV: Struktur anpassen":
                        Strukturfunktionen sf = new Strukturfunktionen(m_FormHaupt, Strukturfunktionen.Funktion.StrukturAnpassen);
                        return sf.Ausfuehren();
                    case "UDV: Code ändern":
                        Strukturfunktionen dcd = new Strukturfunktionen(m_FormHaupt, Strukturfunktionen.Funktion.CodeAendern);
                        return dcd.Ausfuehren();
                    case "UDV: DB Rechte setzen":
                        DBRechteSetzen drs = new DBRechteSetzen(m_FormHaupt);
                        return drs.Ausfuehren();
                    // After the automatic rights run, the table is reloaded through
                    // cmTabelleNeuLaden with null sender and arguments, whether the run succeeded
                    // or not. The result of the rights run is what comes back.
                    case "UDV: DB Rechte automatisch setzen":
                        DBRechteAutomatisch dra = new DBRechteAutomatisch(m_FormHaupt.m_MDBParaPfad);
                        bool ok = dra.Ausfuehren();
                        m_FormHaupt.cmTabelleNeuLaden(null, null);
                        return ok;
                    case "IMS CU Migration":
                        IMS_CU_MigrationsFunktionen imsmfct = new IMS_CU_MigrationsFunktionen(m_FormHaupt);
                        return imsmfct.MigrationDurchfuehren();
                    case "IMS CU Migration: Prüfung":
                        IMS_CU_MigrationsFunktionen imsmpfct = new IMS_CU_MigrationsFunktionen(m_FormHaupt);
                        return imsmpfct.PruefungDurchfuehern();
                    case "IMS CU Migration: Verzweigungen finden":
                        IMS_CU_MigrationsFunktionen imsmvfct = new IMS_CU_MigrationsFunktionen(m_FormHaupt);
                        return imsmvfct.VerzweigungenErmitteln();
                    case "IMS CU Migration: Zweifelhafte Anschlüsse finden":
                        IMS_CU_MigrationsFunktionen imszafct = new IMS_CU_MigrationsFunktionen(m_FormHaupt);
                        return imszafct.ZweifelhafteAnschluesseErmitteln();
                    case "IMS CU Migration: Zweifelhafte Faseranzahl bei Diensten finden":
                        IMS_CU_MigrationsFunktionen imszdfct = new IMS_CU_MigrationsFunktionen(m_FormHaupt);
                        return imszdfct.ZweifelhafteDiensteFasernzahlErmitteln();
                    case "IMS LWL Migration":
                        IMS_LWL_MigrationsFunktionen imslmfct = new IMS_LWL_MigrationsFunktionen(m_FormHaupt);
                        return imslmfct.MigrationDurchfuehren();
                    case "IMS LWL Migration: Prüfung":
                        IMS_LWL_MigrationsFunktionen imslpfct = new IMS_LWL_MigrationsFunktionen(m_FormHaupt);
                        return imslpfct.PruefungDurchfuehern();
                    case "IMS LWL Migration: Verzweigungen finden":
                        IMS_LWL_MigrationsFunktionen imslvfct = new IMS_LWL_MigrationsFunktionen(m_FormHaupt);
                        return imslvfct.VerzweigungenErmitteln();
                    case "IMS LWL Migration: Zweifelhafte Anschlüsse finden":
                        IMS_LWL_MigrationsFunktionen imslzafct = new IMS_LWL_MigrationsFunktionen(m_FormHaupt);
                        return imslzafct.ZweifelhafteAnschluesseErmitteln();
                    case "IMS LWL Migration: Zweifelhafte Faseranzahl bei Diensten finden":
                        IMS_LWL_MigrationsFunktionen imslzdfct = new IMS_LWL_MigrationsFunktionen(m_FormHaupt);
                        return imslzdfct.ZweifelhafteDiensteFasernzahlErmitteln();
                    case "CU-Infrastruktur: Dienstverlaufbericht":
                        CUInfrastrukturDienstverlaufBericht cudb = new CUInfrastrukturDienstverlaufBericht(m_FormHaupt,
                          "TK > CU-Infrastruktur > Dienstverlauf > Bericht", Log.Stufe.Normal);
                        cudb.Ausfuehren();
                        return true;
                    case "LWL-Infrastruktur: Dienstverlaufbericht":
                        LWLInfrastrukturDienstverlaufBericht lwlib = new LWLInfrastrukturDienstverlaufBericht(m_FormHaupt,
                          "TK > LWL-Infrastruktur > Dienstverlauf > Bericht", Log.Stufe.Normal);
                        lwlib.Ausfuehren();
                        return true;
                    case "CU-Infrastruktur: Dienstverlaufbericht (Neu)":
                        // The new-style reports select the network (CU or LWL) and the level by
                        // enum. Both labels below use the Dienst level and the normal log level.
                        InfrastrukturDienstverlaufBericht cudbneu = new InfrastrukturDienstverlaufBericht(m_FormHaupt,
                          "TK > CU-Infrastruktur > Dienstverlauf > Bericht",
                          InfrastrukturDienstverlaufBericht.Netz.CU, InfrastrukturDienstverlaufBericht.Ebene.Dienst, Log.Stufe.Normal);
                        cudbneu.Ausfuehren();
                        return true;
                    case "LWL-Infrastruktur: Dienstverlaufbericht (Neu)":
                        InfrastrukturDienstverlaufBericht lwlibneu = new InfrastrukturDienstverlaufBericht(m_FormHaupt,
                          "TK > LWL-Infrastruktur > Dienstverlauf > Bericht",
                          InfrastrukturDienstverlaufBericht.Netz.LWL, InfrastrukturDienstverlaufBericht.Ebene.Dienst, Log.Stufe.Normal);
                        lwlibneu.Ausfuehren();
                        return true;
                    case "Access Export nach Oracle":
                        AccessExportNachOracle acco = new AccessExportNachOracle(m_FormHaupt);
                        acco.Ausfuehren();
                        return true;
                    case "IBE Datenanalyse":
                        IBEDatenAnalyse ib = new IBEDatenAnalyse(m_FormHaupt);
                        ib.Ausfuehren();
                        return true;
                    case "Ordner verschluesseln":
                        DateiVerschluesselung dvs = new DateiVerschluesselung(m_FormHaupt);
                        dvs.OrdnerVerschluesseln(false);
                        return true;
                    case "Ordnerstruktur verschluesseln":
                        DateiVerschluesselung dvsm = new DateiVerschluesselung(m_FormHaupt);
                        dvsm.OrdnerVerschluesseln(true);
                        return true;
                    case "UDV: Sichten aktualisieren":
                        QuataNia.SichtenManuell sma = new QuataNia.SichtenManuell(m_FormHaupt);
                        return sma.Ausfuehren();
                    case "UDV: Materialisierte Sichten eintragen":
                        return VersucheMaterialisierteSichtenEinzutragen();
                    case "UDV: ZIP erstellen":
                        ZIPErstellen zis = new ZIPErstellen(m_FormHaupt);
                        return zis.Ausfuehren();
                    case "Allgemeiner Hausanschluss Dokumenten Import":
                        AllgemeinerHADokuImport ahda = new AllgemeinerHADokuImport(m_FormHaupt);
                        return ahda.Ausfuehren();
                    case "AksRechteVwg: Rechtegruppe kopieren":
                        RechteVwg agrko = new RechteVwg(m_FormHaupt);
                        return agrko.RechtegruppeKopieren();
                    case "AksRechteVwg: Rechtegruppe löschen":
                        RechteVwg agrlo = new RechteVwg(m_FormHaupt);
                        return agrlo.RechtegruppeLoeschen();
                    case "AksRechteVwg: Passwort zurücksetzen":
                        RechteVwg agpwzu = new RechteVwg(m_FormHaupt);
                        return agpwzu.NeuesBenutzerPasswort();
                    case "AksRechteVwg: Sachdaten einbinden":
                        RechteVwg agsdsa = new RechteVwg(m_FormHaupt);
                        return agsdsa.SachdatenSichtenAnlegen();
                    case "AksRechteVwg: Sachdaten entfernen":
                        RechteVwg agsdse = new RechteVwg(m_FormHaupt);
                        return agsdse.SachdatenSichtenLoeschen();
                    case "AksRechteVwg: Themenstruktur einbinden":
                        RechteVwg agtbsa = new RechteVwg(m_FormHaupt);
                        return agtbsa.ThemenSichtAnlegen();
                    case "AksRechteVwg: Themenstruktur entfernen":
                        RechteVwg agtbse = new RechteVwg(m_FormHaupt);
                        return agtbse.ThemenSichtLoeschen();
                    case "AksRechteVwg: Sichten einbinden":
                        RechteVwg agsisa = new RechteVwg(m_FormHaupt);
                        return agsisa.SichtenSichtAnlegen();
                    case "AksRechteVwg: Sichten entfernen":
                        RechteVwg agsise = new RechteVwg(m_FormHaupt);
                        return agsise.SichtenSichtLoeschen();
                    case "AksRechteVwg: Projektparameter einkopieren":
                        RechteVwg agppeink = new RechteVwg(m_FormHaupt);
                        return agppeink.ProjektParameterEinkopieren();
                    case "AksRechteVwg: Allgemeine Parameter einkopieren":
                        RechteVwg agapeink = new RechteVwg(m_FormHaupt);
                        return agapeink.AllgemeineParameterEinkopieren();
                    case "AksRechteVwg: Globale Rechte einkopieren":
                        RechteVwg agrieink = new RechteVwg(m_FormHaupt);
                        return agrieink.GlobaleRechteEinkopieren();
                    case "AksRechteVwg: Sichten einkopieren":
                        RechteVwg agsieink = new RechteVwg(m_FormHaupt);
                        return agsieink.SichtenEinkopieren(false);
                    case "AksRechteVwg: Sichten einkopieren (komplett)":
                        RechteVwg agsieinkkompl = new RechteVwg(m_FormHaupt);
                        return agsieinkkompl.SichtenEinkopieren(true);
                    case "AksRechteVwg: Sichten übernehmen":
                        RechteVwg agsiue = new RechteVwg(m_FormHaupt);
                        return agsiue.SichtenUebernehmen();
                    case "AksRechteVwg: Sichten migrieren":
                        RechteVwg agsimi = new RechteVwg(m_FormHaupt);
                        return agsimi.SichtenMigrieren();
                    case "AksRechteVwg: Sicht loeschen":
                        RechteVwg agsiloe = new RechteVwg(m_FormHaupt);
                        return agsiloe.SichtLoeschen();
                    case "AksRechteVwg: Benutzer zuordnen (Projekt)":
                        RechteVwg agbenz = new RechteVwg(m_FormHaupt);
                        return agbenz.BenutzerAnpassen(true, false, false);
                    case "AksRechteVwg: Benutzer zuordnen":
                        RechteVwg agbenz2 = new RechteVwg(m_FormHaupt);
                        return agbenz2.BenutzerAnpassen(false, false, false);
                    case "AksRechteVwg: Einzelnen Benutzer zuordnen":
                        RechteVwg agbenz3 = new RechteVwg(m_FormHaupt);
                        return agbenz3.BenutzerAnpassen(false, true, false);
                    case "AksRechteVwg: Benutzer aktualisieren":
                        RechteVwg agbenz4 = new RechteVwg(m_FormHaupt);
                        return agbenz4.BenutzerAnpassen(false, true, true);
                    case "AksRechteVwg: Benutzer importieren":
                        RechteVwg agbenz5 = new RechteVwg(m_FormHaupt);
                        return agbenz5.BenutzerImportieren();
                    case "AksRechteVwg: Projekt-Verknüpfungen anpassen":
                        RechteVwg agpva = new RechteVwg(m_FormHaupt);
                        return agpva.ProjektVerknuepfungenAnpassen();
                    case "AksRechteVwg: Passwoerter verschluesseln (komplett)":
                        RechteVwg agpvko = new RechteVwg(m_FormHaupt);
                        return agpvko.PasswoerterVerschluesseln(true);
                    case "AksRechteVwg: Projekte komplett loeschen":
                        RechteVwg agpko = new RechteVwg(m_FormHaupt);
                        return agpko.ProjekteLoeschen();
                    case "AksRechteVwg: Projekte exportieren":
                        RechteVwg agpe = new RechteVwg(m_FormHaupt);
                        return agpe.ProjekteExportieren();
                    case "AksRechteVwg: Projekte importieren":
                        RechteVwg agpi = new RechteVwg(m_FormHaupt);
                        return agpi.ProjekteImportieren();
                    // The remaining labels map onto SonderfunktionenMoRE calls. A "(KKM)" in the
                    // label passes true for the KKM parameter of overloads that have one; labels
                    // without it use the overload without that argument or pass false.
                    case "MoRE: Frachtberechnung ausführen":
                        return MoREFunktion.FrachtberechnungAusfuehren();
                    case "MoRE: Rechenkern ausführen":
                        return MoREFunktion.RechenkernAusfuehren();
                    case "MoRE: Rechenkern Bilanzzeitraum ausführen":
                        return MoREFunktion.RechenkernBilanzzeitraumAusfuehren();
                    case "MoRE: Rechenstapel kopieren":
                        return MoREFunktion.RechenstapelKopieren();
                    case "MoRE: Rechenstapel kopieren (KKM)":
                        return MoREFunktion.RechenstapelKopieren(true);
                    case "MoRE: Rechenweg kopieren":
                        return MoREFunktion.RechenwegKopieren();
                    case "MoRE: Rechenweg kopieren (KKM)":
                        return MoREFunktion.RechenwegKopieren(true);
                    case "MoRE: Szenario kopieren":
                        return MoREFunktion.SzenarioKopieren();
                    case "MoRE: Szenario kopieren (KKM)":
                        return MoREFunktion.SzenarioKopieren(true);
                    case "MoRE: Eingangsdaten importieren":
                        return MoREFunktion.EingangsdatenImportieren();
                    case "MoRE: Ergebnisse vergleichen":
                        return MoREFunktion.ErgebnisVergleichAusfuehren(false);
                    case "MoRE: Ergebnisse vergleichen (incl. 2005)":
                        return MoREFunktion.ErgebnisVergleichAusfuehren(true);
                    case "MoRE: Ergebnisse vergleichen (KKM)":
                        return MoREFunktion.ErgebnisVergleichAusfuehren(false, true);
                    // Both renumbering labels lead to the same SchritteNeuNummerieren call.
                    case "MoRE: Rechenstapel neu nummerieren":
                    case "MoRE: Rechenwege neu nummerieren":
                        return MoREFunktion.SchritteNeuNummerieren();
                    case "MoRE: Rechenwege komplett neu nummerieren":
                        return MoREFunktion.SchritteKomplettNeuNummerieren();
                    case "MoRE: Rechenwege komplett neu nummerieren (KKM)":
                        return MoREFunktion.SchritteKomplettNeuNummerieren(true);
                    // ErgebnisseNachExcelSchreiben takes four flags in label order: nur
                    // Endergebnisse, jahresweise, KKM, and csv instead of Excel. "jahresweise als
                    // csv (KKM - nur Endergebnisse)" is therefore (true, true, true, true), and
                    // the plain Excel export of all steps is (false, false, false, false).
                    case "MoRE: Tabelle nach Excel ausgeben (nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, false, false, false);
                    case "MoRE: Tabelle als csv ausgeben (nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, false, false, true);
                    case "MoRE: Tabelle nach Excel ausgeben (alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, false, false, false);
                    case "MoRE: Tabelle als csv ausgeben (alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, false, false, true);
                    case "MoRE: Tabelle jahresweise nach Excel ausgeben (nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, true, false, false);
                    case "MoRE: Tabelle jahresweise als csv ausgeben (nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, true, false, true);
                    case "MoRE: Tabelle jahresweise nach Excel ausgeben (alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, true, false, false);
                    case "MoRE: Tabelle jahresweise als csv ausgeben (alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, true, false, true);
                    case "MoRE: Tabelle nach Excel ausgeben (KKM - nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, false, true, false);
                    case "MoRE: Tabelle als csv ausgeben (KKM - nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, false, true, true);
                    case "MoRE: Tabelle nach Excel ausgeben (KKM - alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, false, true, false);
                    case "MoRE: Tabelle als csv ausgeben (KKM - alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, false, true, true);
                    case "MoRE: Tabelle jahresweise nach Excel ausgeben (KKM - nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, true, true, false);
                    case "MoRE: Tabelle jahresweise als csv ausgeben (KKM - nur Endergebnisse)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(true, true, true, true);
                    case "MoRE: Tabelle jahresweise nach Excel ausgeben (KKM - alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, true, true, false);
                    case "MoRE: Tabelle jahresweise als csv ausgeben (KKM - alle Rechenschritte)":
                        return MoREFunktion.ErgebnisseNachExcelSchreiben(false, true, true, true);
                    // AusfuehrlichesProtokollNachExcelSchreiben takes jahresweise, KKM and csv, in
                    // that order. The csv label "(KKM - jahresweise)" therefore gives (true, true,
                    // true).
                    case "MoRE: ausführliches Protokoll nach Excel ausgeben":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(false, false, false);
                    case "MoRE: ausführliches Protokoll als csv ausgeben":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(false, false, true);
                    case "MoRE: ausführliches Protokoll nach Excel ausgeben (jahresweise)":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(true, false, false);
                    case "MoRE: ausführliches Protokoll als csv ausgeben (jahresweise)":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(true, false, true);
                    case "MoRE: ausführliches Protokoll nach Excel ausgeben (KKM)":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(false, true, false);
                    case "MoRE: ausführliches Protokoll als csv ausgeben (KKM)":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(false, true, true);
                    case "MoRE: ausführliches Protokoll nach Excel ausgeben (KKM - jahresweise)":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(true, true, false);
                    case "MoRE: ausführliches Protokoll als csv ausgeben (KKM - jahresweise)":
                        return MoREFunktion.AusfuehrlichesProtokollNachExcelSchreiben(true, true, true);
                    case "MoRE: Eingangsdaten nach Variable löschen":
                        return MoREFunktion.EingangsdatenNachVariableLoeschen();
                    case "MoRE: Eingangsdaten nach Variable löschen (KKM)":
                        return MoREFunktion.EingangsdatenNachVariableLoeschen(true);
                    case "MoRE: Eingangsdaten exportieren":
                        return MoREFunktion.EingangsdatenVariablenExportieren(false);
                    case "MoRE: Eingangsdaten als csv exportieren":
                        return MoREFunktion.EingangsdatenVariablenExportieren(true);
                    // The text argument selects what is exported: "Kante" for segments and
                    // "Knoten" for nodes. For the measurement exports, "Abflussmessung" and
                    // "Gütemessung" do the same.
                    case "MoRE: Gewässersegmente als csv exportieren":
                        return MoREFunktion.GewaesserSegmenteOderKantenExportieren("Kante");
                    case "MoRE: Gewässerknoten als csv exportieren":
                        return MoREFunktion.GewaesserSegmenteOderKantenExportieren("Knoten");
                    case "MoRE: Abflussmessungen als csv exportieren":
                        return MoREFunktion.AbflussmessungenExportieren("Abflussmessung");
                    case "MoRE: Gütemessungen als csv exportieren":
                        return MoREFunktion.AbflussmessungenExportieren("Gütemessung");
                    case "MoRE: Abflussbaum rechnen":
                        return MoREFunktion.AbflussbaumRechnen();
                    case "MoRE: Ergebnisse kopieren in Ergebnissatz":
                        return MoREFunktion.ErgebnisseKopieren();
                    case "MoRE: Ergebnisse kopieren in Ergebnissatz (KKM)":
                        return MoREFunktion.ErgebnisseKopieren(true);
                    // In ErgebnissatzExportieren, csv is the first flag and KKM the second. "als
                    // csv exportieren (KKM)" is therefore (true, true), and "exportieren (KKM)" is
                    // (false, true).
                    case "MoRE: Ergebnissatz exportieren":
                        return MoREFunktion.ErgebnissatzExportieren(false, false);
                    case "MoRE: Ergebnissatz als csv exportieren":
                        return MoREFunktion.ErgebnissatzExportieren(true, false);
                    case "MoRE: Ergebnissatz exportieren (KKM)":
                        return MoREFunktion.ErgebnissatzExportieren(false, true);
                    case "MoRE: Ergebnissatz als csv exportieren (KKM)":
                        return MoREFunktion.ErgebnissatzExportieren(true, true);
                    case "MoRE: Planungseinheiten Ergebnisse berechnen":
                        return MoREFunktion.PlanungseinheitenErgebnisseBerechnen();
                    case "MoRE: Planungseinheiten Ergebnisse ausgeben":
                        return MoREFunktion.PlanungseinheitenErgebnisseAusgeben(false);
                    case "MoRE: Planungseinheiten Ergebnisse als csv ausgeben":
                        return MoREFunktion.PlanungseinheitenErgebnisseAusgeben(true);
                    // In ErgebnissatzVariablenExportieren, KKM is the first flag and csv the
                    // second. This is the reverse of ErgebnissatzExportieren just above, so
                    // copying a case between the two needs the arguments swapped.
                    case "MoRE: Variablen aus Ergebnissatz exportieren":
                        return MoREFunktion.ErgebnissatzVariablenExportieren(false, false);
                    case "MoRE: Variablen aus Ergebnissatz als csv exportieren":
                        return MoREFunktion.ErgebnissatzVariablenExportieren(false, true);
                    case "MoRE: Variablen aus Ergebnissatz exportieren (KKM)":
                        return MoREFunktion.ErgebnissatzVariablenExportieren(true, false);
                    case "MoRE: Variablen aus Ergebnissatz als csv exportieren (KKM)":
                        return MoREFunktion.ErgebnissatzVariablenExportieren(true, true);
                    case "MoRE: bilanzzeitraumbezogene Ergebnisse exportieren":
                        return MoREFunktion.ErgebnisseEndgueltigExportieren(false, false);
                    case "MoRE: bilanzzeitraumbezogene Ergebnisse als csv exportieren":
                        return MoREFunktion.ErgebnisseEndgueltigExportieren(false, true);
                    case "MoRE: jahresbezogene Ergebnisse exportieren":
                        return MoREFunktion.ErgebnisseEndgueltigExportieren(false, false);
                    case "MoRE: jahresbezogene Ergebnisse als csv exportieren":
                        return MoREFunktion.ErgebnisseEndgueltigExportieren(false, true);
                    case "MoRE: jahresbezogene Ergebnisse exportieren (KKM)":
                        return MoREFunktion.ErgebnisseEndgueltigExportieren(true, false);
                    case "MoRE: jahresbezogene Ergebnisse als csv exportieren (KKM)":
                        return MoREFunktion.ErgebnisseEndgueltigExportieren(true, true);
                    case "MoRE: Emissionen nach Bilanzzeitraum":
                        return MoREFunktion.EmissionenNachBilanzzeitraumNachExcel(false);
                    case "MoRE: Emissionen nach Bilanzzeitraum als csv":
                        return MoREFunktion.EmissionenNachBilanzzeitraumNachExcel(true);
                    case "MoRE: SQLite-Export":
                        return MoREFunktion.MoRE_SQLite_Export(false);
                    case "MoRE: SQLite-Export (alle Flächen und Segmente)":
                        return MoREFunktion.MoRE_SQLite_Export(true);
                    // The first argument is the language suffix, "_eng" or "_de". The second is 1
                    // for the translation labels and 0 for the "Fehlerprüfung" labels that only
                    // check beforehand.
                    case "MoRE: Übersetzung ins Englische":
                        return MoREFunktion.MoRE_Uebersetzung_Daten("_eng", 1);
                    case "MoRE: Fehlerprüfung vor Übersetzung ins Englische":
                        return MoREFunktion.MoRE_Uebersetzung_Daten("_eng", 0);
                    case "MoRE: Fehlerprüfung vor Übersetzung ins Deutsche":
                        return MoREFunktion.MoRE_Uebersetzung_Daten("_de", 0);
                    case "MoRE: Übersetzung ins Deutsche":
                        return MoREFunktion.MoRE_Uebersetzung_Daten("_de", 1);
                    case "MoRE: KKM: Abflussbaum rechnen":
                        return MoREFunktion.KKMAbflussbaumRechnen();
                    case "MoRE: KKM: Oberlieger nach Kanten rechnen":
                        return MoREFunktion.KKMOberliegerAusKanten();
                    case "MoRE: KKM: Oberlieger nach Knoten rechnen":
                        return MoREFunktion.KKMOberliegerAusKnoten();
                    case "MoRE: KKM: Rechenkern ausführen":
                        return MoREFunktion.KKMRechenkernAusfuehren();
                    case "MoRE: VV: Vektor: Importdatei: Erstanalyse":
                        return MoREFunktion.VV_Datenpaket_Erstanalyse_Vektor();
                    case "MoRE: VV: Vektorgeometrien validieren":
                        return MoREFunktion.VV_Layer_alleVektorgeometrien_validieren();
                    case "MoRE: VV: Vektor: Erzeuge Subset aus geograf. Bereich und Feldbereich":
                        return MoREFunktion.VV_ImportdateiErzeugeSubsets_Vektor();
                    // "gesamt" removes the whole structure below the import file, while
                    // "geometriedaten" removes only the geodata. The raster labels further down
                    // pass the same two texts.
                    case "MoRE: VV: Vektor: Zurücksetzen Importdatei: Gesamte Unterstruktur löschen":
                        return MoREFunktion.VV_LoescheUnterstruktur_ImportdateiVektor("gesamt");
                    case "MoRE: VV: Vektor: Zurücksetzen Importdatei: Nur Geodaten löschen":
                        return MoREFunktion.VV_LoescheUnterstruktur_ImportdateiVektor("geometriedaten");
                    case "MoRE: VV: Raster: Importdatei: Erstanalyse":
                        return MoREFunktion.VV_Datenpaket_Erstanalyse_Raster();
                    case "MoRE: VV: Raster: Kanalbezeichnung":
                        return MoREFunktion.VV_Datenpaket_DimensionsanalyseKanäle();
                    case "MoRE: VV: Raster: Zurücksetzen Importdatei: Gesamte Unterstruktur löschen":
                        return MoREFunktion.VV_LoescheUnterstruktur_Raster("gesamt");
                    case "MoRE: VV: Raster: Zurücksetzen Importdatei: Nur Geodaten löschen":
                        return MoREFunktion.VV_LoescheUnterstruktur_Raster("geometriedaten");
                    case "MoRE: VV: Raster: Importdatenpaket: abgeleitete Datenpakete löschen":
                        return MoREFunktion.VV_ImportDatenpaketRaster_LoescheAbgeleiteteDatenpakete();
                    case "MoRE: VV: Raster: Erzeuge Subsets aus geograf. Bereich, Zeitbereich und Variablenbereich":
                        return MoREFunktion.VV_ImportdateiErzeugeSubsets_Raster();
                    case "MoRE: VV: Raster: Datenpaket: Rasterrechner2Raster":
                        return MoREFunktion.vv_Rasterrechner2Raster();
                    case "MoRE: VV: Raster: Datenpaket: Rasterrechner1Raster":
                        return MoREFunktion.VV_Rasterrechner1Raster();
                    case "MoRE: VV: Raster: Datenpaket: Rescaling":
                        return MoREFunktion.VV_DatenpaketRaster_Rescaling();
                    case "MoRE: VV: Raster: Datenpaket: Rastermergen2Raster":
                        return MoREFunktion.VV_Rastermergen2Raster();
                    case "MoRE: VV: Datenpakete: Datenpakete und Unterstruktur löschen":
                        return MoREFunktion.VV_Loesche_DatenpaketeRaster();
                    case "MoRE: VV: Vektor/Raster: Datenpakete: Verschneidung":
                        return MoREFunktion.VV_Vektor_Raster_Verschneidung();
                    case "MoRE: VV: Ergebnisse: Formel auswerten, Ergebnisse berechnen":
                        return MoREFunktion.VV_Ergebnis_Formelauswertung();
                    case "MoRE: VV: Ergebnisse: Ergebnisse löschen":
                        return MoREFunktion.VV_Loesche_Ergebnisse();
                    // An unmatched label is reported with the UDV text template, filled with the
                    // raw label, and returns false. This is the only branch that returns false
                    // without calling any handler.
                    default:
                        MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "Funktion: '{0}' wird nicht behandelt!"),
                          m_FunktionsId));
                        return false;
                }
            }
        }
        // statische Methode, die die SpaltenIndex ermittelt
        public static int SpaltenIndex(FormHaupt FormHauptEin, string SpaltenName, bool fgFlrMdg)
        {
            // Static twin of the instance SpaltenIndex, for callers that have a FormHaupt but no
            // Sonderfunktionen. It uses the same anchored, case-insensitive match against the raw
            // name or its Ueb text, on FormHauptEin.m_DataGrid. It has the same -1 cases and the
            // same optional message.
            int iSpalte = -1;

            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            // Spaltenindex der Spalte ermitteln, deren Id "SpaltenName" gleich ist.
            string RegExPattern = $"^{SpaltenName}$|^{FormHauptEin.m_Dol.Ueb("UDV", SpaltenName)}$";
            foreach (DataGridViewColumn Spalte in FormHauptEin.m_DataGrid.Columns)
            {
                if (Regex.IsMatch(Spalte.HeaderText, RegExPattern, RegexOptions.IgnoreCase))
                {
                    iSpalte = Spalte.Index;
                    break;
                }
            }

            // The -1 result is the same whether the name was empty or not found. Only the
            // not-found case can show a message.
            if (iSpalte == -1)
            {
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(string.Format(FormHauptEin.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"),
                      FormHauptEin.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }
            else
            {
                return iSpalte;
            }
        }

        /// <summary>
        /// SQLite-Export der ausgewählten Tabellen in eine Datei "Sonderexport_*.db3" neben der Parameter-Datenbank
        /// </summary>
        /// <param name="spaltenNamenAufloesen">wenn true, werden auch die Referenzen in den Aufbereitungsdaten aufgelöst und die Spaltennamen entsprechend den Ids umbenannt</param>
        /// <param name="referenzenAufloesen">wenn true, dann werden die Inhalte von "d_foo.id" in Aufbereitungsdaten von "bar" nach "foo.bar" abgebildet</param>
        /// <param name="internaAusspielen">wenn true, dann werden auch Tabellen, Views, Funktionen und Benutzer ausgespielt</param>
        /// <param name="tabellenNamenAusIdUebernehmen">wenn true, dann nehmen die IMS-Grafiktabellen ihren Namen aus der id-Spalte</param>
        /// <returns>Erfolg des Exports</returns>
        private bool TabellenNachSQLiteExportieren(bool spaltenNamenAufloesen, bool referenzenAufloesen, bool internaAusspielen, bool tabellenNamenAusIdUebernehmen)
        {
            // Runs only on the grid showing "Verwaltung > UDV > Tabellen" with at least one row
            // selected. In every other case, and when no "Id" header exists, it returns false
            // without a message.
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count < 1)
            {
                return false;
            }

            if (m_FormHaupt.m_TabellenInfo.Id != "Verwaltung > UDV > Tabellen")
            {
                return false;
            }
            List<string> TabellenIds = new List<string>();

            // Den Index der Spalte in der die ausgewählten Tabellen-Ids stehen müssen
            int idxIdSpalte = -1;
            // Looks for a header that is exactly "Id", compared case-sensitively and without the
            // Ueb lookup, unlike SpaltenIndex. A header shown as "ID" or as some other text is not
            // found.
            foreach (DataGridViewColumn dgvSpalte in m_FormHaupt.m_DataGrid.Columns)
            {
                if (dgvSpalte.HeaderText == "Id")
                {
                    idxIdSpalte = dgvSpalte.Index;
                    break;
                }
            }
            if (idxIdSpalte == -1)
            {
                return false;
            }

            foreach (DataGridViewRow row in m_FormHaupt.m_DataGrid.SelectedRows)
            {
                string TabRow = row.Cells[idxIdSpalte].Value.ToString();
                TabellenIds.Add(TabRow);
            }

            using (SQLiteExport sqle = new SQLiteExport())
            {
                sqle.EinParaPfad = m_FormHaupt.m_MDBParaPfad;
                // The target file sits next to the parameter database, with the prefix
                // "Sonderexport_" and the extension ".db3". For a parameter path
                // D:\daten\para.mdb, the export is written to D:\daten\Sonderexport_para.db3.
                sqle.EinDB3Pfad = Path.Combine(Path.GetDirectoryName(sqle.EinParaPfad),
                  Path.ChangeExtension("Sonderexport_" + Path.GetFileName(sqle.EinParaPfad), ".db3"));
                // Progress goes to the form's own pbSQLite bar and lbProgressBar label, not to the
                // controls stored in this instance.
                sqle.EinToolStripProgressBar = m_FormHaupt.pbSQLite;
                sqle.EinToolStripLabel = m_FormHaupt.lbProgressBar;
                sqle.EinTabellen = TabellenIds;
                sqle.SpaltenNamenAufloesen = spaltenNamenAufloesen;
                sqle.ReferenzenAufloesen = referenzenAufloesen;
                sqle.InternaAusspielen = internaAusspielen;
                sqle.TabellenNamenAusIdUebernehmen = tabellenNamenAusIdUebernehmen;
                // Init must succeed before Exportieren. A failed Init returns false without
                // exporting, and the using disposes the exporter on every path.
                if (!sqle.Init())
                {
                    return false;
                }
                return sqle.Exportieren();
            }
        }

        /// <summary>
        /// Kopiert die Dateien, die in den ausgewählten Dataset-Zeilen referenziert werden in einen zu wählenden Ordner.
        /// </summary>
        /// <returns>Erfolg der Aktion</returns>
        private bool AusgewaehlteDokumenteKopieren()
        {
            // Copies the file named in each selected row from the document folder into a folder
            // the user chooses. Each copy is named after the row's BezeichnerPfad. The steps run
            // in this order: check the selection, find both columns, settle the source folder, ask
            // for the target, then copy row by row. Cancelling any dialog before the copy loop
            // returns false with nothing copied.
            var AusgewaehlteZeilen = m_FormHaupt.m_DataGrid.SelectedRows;

            if (AusgewaehlteZeilen.Count == 0)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }
            // Both columns are found through SpaltenIndex, so the headers may also carry the Ueb
            // text of "Dateiname" or "BezeichnerPfad".
            int iSpalteDateiname = SpaltenIndex(m_FormHaupt.m_DataGrid, "Dateiname", true);
            if (iSpalteDateiname == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'Dateiname' nicht finden!");
                return false;
            }
            int iSpalteBezeichnerPfad = SpaltenIndex(m_FormHaupt.m_DataGrid, "BezeichnerPfad", true);
            if (iSpalteBezeichnerPfad == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'BezeichnerPfad' nicht finden!");
                return false;
            }

            // Quell-Ordner (Dokumenten-Verwaltungspfad) ermitteln
            string quellPfad = string.Empty;

            // The source is the form's m_DokuVwgOrdner. The user is asked to choose a folder only
            // when that value is null or empty. Declining either the question or the folder dialog
            // ends the method with false.
            if (string.IsNullOrEmpty(m_FormHaupt.m_DokuVwgOrdner))
            {
                if (MessageBox.Show("Konnte Verzeichnis der Dokumentenverwaltung nicht ermitteln.\r\n" +
                  "Möchten Sie es händisch auswählen?", "cvUDV",
                  MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return false;
                }

                // Grundverzeichnis auswählen
                using (FolderBrowserDialog FolderBrowser = new FolderBrowserDialog())
                {
                    FolderBrowser.Description = "Dokumentenverzeichnis wählen";
                    // The new-folder button is hidden because the source has to be an existing
                    // document folder. The target dialog below does allow creating a folder.
                    FolderBrowser.ShowNewFolderButton = false;
                    if (FolderBrowser.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    quellPfad = FolderBrowser.SelectedPath;
                }
            }
            else
            {
                quellPfad = m_FormHaupt.m_DokuVwgOrdner;
            }

            // Ziel-Ordner ermitteln
            string zielPfad = string.Empty;
            using (FolderBrowserDialog FolderBrowser = new FolderBrowserDialog())
            {
                FolderBrowser.Description = "Zielverzeichnis wählen";
                FolderBrowser.ShowNewFolderButton = true;
                if (FolderBrowser.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                zielPfad = FolderBrowser.SelectedPath;
            }

            int NoOfFilesCopied = 0;

            // These are the characters this system forbids in file names. They are stripped from
            // the BezeichnerPfad text, which becomes part of each target name.
            char[] Invalid = Path.GetInvalidFileNameChars();

            for (int idx = 0; idx < AusgewaehlteZeilen.Count; idx++)
            {
                // Ermitteln von Dateiname und Sachinfo
                string FileName = Convert.ToString(AusgewaehlteZeilen[idx].Cells[iSpalteDateiname].Value);
                string SachInfo = Convert.ToString(AusgewaehlteZeilen[idx].Cells[iSpalteBezeichnerPfad].Value);

                //Remove characters, that may not be allowed in a folder name
                for (int i = 0; i < SachInfo.Length; i++)
                {
                    for (int j = 0; j < Invalid.Length; j++)
                    {
                        if (SachInfo[i] == Invalid[j])
                        {
                            // After a removal, i is stepped back so the character that moved into
                            // position i is checked as well. For "Netz > Trafo 1", the '>' is
                            // dropped, giving "Netz  Trafo 1" with two spaces.
                            SachInfo = SachInfo.Remove(i, 1);
                            i--;
                            break;
                        }
                    }
                }

                var FullFileName = Path.Combine(quellPfad, FileName);
                // The target name is "UDV_" + cleaned BezeichnerPfad + "_" + Dateiname. With the
                // example above and "plan.pdf", the copy is "UDV_Netz  Trafo 1_plan.pdf". Rows
                // with the same path and file name map to the same target.
                var TargetName = Path.Combine(zielPfad, "UDV_" + SachInfo + "_" + FileName);

                // Start des Kopiervorgangs; ggfs. Hinweismeldung falls Dokument im Dokumentenverwaltungsordner nicht vorhanden.
                if (System.IO.File.Exists(FullFileName))
                {
                    try
                    {
                        // FileSystem.CopyFile with UIOption.AllDialogs shows the shell's progress
                        // and error dialogs, including the question asked when the target already
                        // exists. A cancellation in those dialogs surfaces as an exception and
                        // lands in the catch below.
                        FileSystem.CopyFile(FullFileName, TargetName, UIOption.AllDialogs);
                        ++NoOfFilesCopied;
                    }
                    catch (Exception e)
                    {
                        // On a failure the user decides what happens. Abort ends the run with
                        // false, and files already copied stay where they are. Retry makes exactly
                        // one more attempt, Ignore moves on to the next row, and any other result
                        // also ends with false.
                        DialogResult dlgResult = MessageBox.Show(e.Message, "cvUDV", MessageBoxButtons.AbortRetryIgnore);
                        if (dlgResult == DialogResult.Abort)
                        {
                            return false;
                        }
                        else if (dlgResult == DialogResult.Retry)
                        {
                            try
                            {
                                FileSystem.CopyFile(FullFileName, TargetName, UIOption.AllDialogs);
                                ++NoOfFilesCopied;
                            }
                            catch (Exception)
                            {
                                // If the retry fails as well, the message of the first failure is
                                // shown. OK continues with the next row; Cancel returns false.
                                if (MessageBox.Show(e.Message, "cvUDV", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                continue;
                            }
                        }
                        else if (dlgResult == DialogResult.Ignore)
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // A file missing from the source folder is skipped without a message. It still
                    // counts toward the total in the summary.
                    continue;
                }
            }
            // Compares the number of copied files with the number of selected rows, adding "en"
            // unless exactly one file was copied. 0 of 3 gives "0 von 3 Dateien kopiert", and 1 of
            // 3 gives "1 von 3 Datei kopiert". Reaching this point returns true even when nothing
            // was copied.
            MessageBox.Show(string.Format("{0} von {1} Datei{2} kopiert",
              NoOfFilesCopied, AusgewaehlteZeilen.Count, NoOfFilesCopied != 1 ? "en" : ""));
            return true;
        }

        /// <summary>
        /// Aktualisiert die angegebenen Materialisierten Sichten mit eigener Transaktion innerhalb der DB-Verbindung des FormHaupt.
        /// Aktualisiert nur, wenn nicht bereits als compile_state = 'VALID' und staleness = 'FRESH' markiert.
        /// Die Sichten werden entweder aus dem allgemeinen Parameter gelesen oder zusammen mit ihrer Datenquelle übergeben.
        /// </summary>
        /// <param name="nameAllgemeineParameter">Name des allgemeinen Parameters mit der kommagetrennten Auflistung der Sichten</param>
        /// <param name="mvsUndDatenquellen">Paare aus Materialisierter Sicht und Datenquelle</param>
        /// <param name="interaktiv">wenn true, werden Meldungen angezeigt</param>
        /// <returns>true, wenn alle Aktualisierungen erfolgreich waren</returns>
        public static bool AktualisiereMaterialisierteSichten(FormHaupt formHaupt, string nameAllgemeineParameter, IEnumerable<ValueTuple<string, string>> mvsUndDatenquellen = null, bool interaktiv = true)
        {
            // Collects one message per view that could not be brought to VALID and FRESH. The
            // HashSet drops identical texts, so a view listed twice with the same problem is
            // reported once.
            HashSet<string> meldungen = new HashSet<string>();

            // gespeicherte Auflistung von MV verwenden
            if (!string.IsNullOrEmpty(nameAllgemeineParameter))
            {
                // A non-empty parameter name takes precedence, and the tuple list is then never
                // iterated. The list only matters in one case: if it is non-null, an empty
                // parameter text does not cause the early false. The loop then runs over nothing
                // and the result is true.
                string mvStr = string.Empty;
                formHaupt.GibParAllg(nameAllgemeineParameter, ref mvStr, false);

                if (string.IsNullOrEmpty(mvStr) &&
                    mvsUndDatenquellen == null)
                {
                    return false;
                }

                // Each comma-separated entry is trimmed and upper-cased, and empty entries between
                // commas are dropped. So " mv_foo, MV_Bar ," yields MV_FOO and MV_BAR. Upper case
                // matters because the name is later compared literally with mview_name in
                // user_mviews.
                foreach (string mvsBereinigt in mvStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim().ToUpper().AlsTextFuerSql()))
                {
                    // Progress text goes to the splash form only if one is already visible. This
                    // method never opens the splash form, but it closes it at the end.
                    if (formHaupt.SplashScreenManager.IsSplashFormVisible)
                    {
                        formHaupt.SplashScreenManager.SetWaitFormDescription(string.Format("Aktualisiere {0}", mvsBereinigt));
                    }
                    string einzelMeldung = AktualisiereMaterialisierteSicht(formHaupt, mvsBereinigt, string.Empty);
                    if (!string.IsNullOrEmpty(einzelMeldung))
                    {
                        meldungen.Add(einzelMeldung);
                    }
                }
            }
            else // manuell übergebene MV verwenden
            {
                // Manually passed pairs are used as given. Item1 is upper-cased only for the
                // splash text, not for the lookup, so it must already match the stored mview_name.
                // Item2 names the data source to connect to for that view.
                foreach (var mvDatenquelle in mvsUndDatenquellen)
                {
                    if (formHaupt.SplashScreenManager.IsSplashFormVisible)
                    {
                        formHaupt.SplashScreenManager.SetWaitFormDescription(string.Format("Aktualisiere {0}", mvDatenquelle.Item1.ToUpper()));
                    }
                    string einzelMeldung = AktualisiereMaterialisierteSicht(formHaupt, mvDatenquelle.Item1, mvDatenquelle.Item2);
                    if (!string.IsNullOrEmpty(einzelMeldung))
                    {
                        meldungen.Add(einzelMeldung);
                    }
                }
            }

            if (formHaupt.SplashScreenManager.IsSplashFormVisible)
            {
                formHaupt.SplashScreenManager.CloseWaitForm();
            }

            if (meldungen.Count > 0)
            {
                string meldungGesamt = "Folgende Probleme gab es beim Aktualisieren der Materialisierten Sichten:\n";
                // The messages are joined with a newline plus two spaces. The first one follows
                // the header line directly; every later one appears on its own indented line.
                meldungGesamt += string.Join("\n  ", meldungen.ToArray());

                // With interaktiv false, both the problem window and the success box are
                // suppressed. The return value is then the only report.
                if (interaktiv)
                {
                    MeldungsFenster.Zeigen(meldungGesamt);
                }

                return false;
            }

            if (interaktiv)
            {
                MessageBox.Show("Aktualisierung erfolgreich", "Materialisierte Sichten", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return true;
        }

        /// <summary>
        /// Brings one materialized view to VALID and FRESH and returns the remaining problems as
        /// text, or an empty string when there are none. If datenquelle is given, the form connects
        /// to it first and reconnects to its previous source in the finally block, even after an
        /// early return or an exception. Null and empty both keep the current connection.
        /// </summary>
        private static string AktualisiereMaterialisierteSicht(FormHaupt formHaupt, string materialisierteSicht, string datenquelle = null)
        {
            string datenquelleOriginal = string.Empty;
            string meldung = string.Empty;

            if (!string.IsNullOrEmpty(datenquelle))
            {
                // The previous source is restored only if its name was non-empty when captured
                // here.
                datenquelleOriginal = formHaupt.DatenQuellenName;
                formHaupt.DatenQuelleVerbinden(datenquelle);
            }

            try
            {
                // Materialisierung gültig? Falls nicht, dann kompilieren und ggf. aktualisieren
                materialisierteSicht = materialisierteSicht.AlsTextFuerSql();
                // Reads compile state and staleness from the current user's user_mviews for the
                // name as passed. If no row matches, both flags stay false and no statement runs;
                // the empty message then counts as success.
                string abfrageFehlendeOderUngueltigeMaterialisierungen = @"
SELECT 
  compile_state,
  staleness
FROM 
  user_mviews 
WHERE 
  mview_name = '" + materialisierteSicht + "'";
                // A failing query is returned as text rather than thrown, so the caller collects
                // it like any other problem.
                if (!formHaupt.m_DB.SQLAbfrage(abfrageFehlendeOderUngueltigeMaterialisierungen))
                {
                    return "Fehler beim Abfragen der Tabelle \"user_mviews\"";
                }

                bool invalid = false;
                bool stale = false;
                // The using disposes the object taken from m_DB.Reader once its single row has
                // been read. This happens before the ALTER and refresh statements run on the same
                // connection.
                using (var reader = formHaupt.m_DB.Reader)
                {
                    if (formHaupt.m_DB.Reader.Read())
                    {
                        invalid = (formHaupt.m_DB.Reader.GetString(0) != "VALID");
                        stale = (formHaupt.m_DB.Reader.GetString(1) != "FRESH");
                    }
                }
                // A view not in state VALID is recompiled before any refresh. The refresh below
                // then runs against the compiled definition.
                if (invalid)
                {
                    formHaupt.m_DB.SQLAktion("ALTER MATERIALIZED VIEW " + materialisierteSicht + " COMPILE ");
                }
                if (stale)
                {
                    // dbms_snapshot.REFRESH with method 'C' asks Oracle for a complete refresh of
                    // the named view.
                    formHaupt.m_DB.SQLAktion("BEGIN dbms_snapshot.REFRESH('" + materialisierteSicht + "', 'C'); END; ");
                }
                string meldungJeMaterialisierte = string.Empty;
                // The state is read again only when something was done. The message then lists
                // what is still wrong; a view still INVALID and STALE after the attempt yields two
                // lines, the second indented by two spaces.
                if (invalid | stale)
                {
                    formHaupt.m_DB.SQLAbfrage(abfrageFehlendeOderUngueltigeMaterialisierungen);
                    using (var reader = formHaupt.m_DB.Reader)
                    {
                        if (formHaupt.m_DB.Reader.Read())
                        {
                            string compileState = formHaupt.m_DB.Reader.GetString(0);
                            if (compileState != "VALID")
                            {
                                meldungJeMaterialisierte = materialisierteSicht + ": COMPILE_STATE ist \"" + compileState + "\" anstatt \"VALID\"";
                            }
                            string staleness = formHaupt.m_DB.Reader.GetString(1);
                            if (staleness != "FRESH")
                            {
                                if (!string.IsNullOrEmpty(meldungJeMaterialisierte))
                                {
                                    meldungJeMaterialisierte += "\n  ";
                                }
                                meldungJeMaterialisierte += materialisierteSicht + ": STALENESS ist \"" + staleness + "\" anstatt \"FRESH\"";
                            }
                        }
                    }
                }

                meldung = meldungJeMaterialisierte;
            }
            finally
            {
                if (!string.IsNullOrEmpty(datenquelleOriginal))
                {
                    formHaupt.DatenQuelleVerbinden(datenquelleOriginal);
                }
            }
            return meldung;
        }

        /// <summary>
        /// Für die selektierten Tabellen wird "mv_abhängigkeiten" aktualisiert, indem eine evtl in der
        /// Abfrage genutzte Materialisierte Sicht nachgetragen wird
        /// </summary>
        /// <returns>Erfolg</returns>
        private bool VersucheMaterialisierteSichtenEinzutragen()
        {
            // With nothing selected, the user is told so, yet true comes back. A grid other than
            // the tables overview returns false without a message.
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count == 0)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz aus.");
                return true;
            }

            if (m_FormHaupt.m_TabellenInfo.Id != "Verwaltung > UDV > Tabellen")
            {
                return false;
            }

            HashSet<string> tabellenIds = new HashSet<string>();
            // Den Index der Spalte in der die ausgewählten Tabellen-Ids stehen müssen
            int idxIdSpalte = -1;
            // The "Id" header is found by exact, case-sensitive comparison, the same way as in the
            // SQLite export.
            foreach (DataGridViewColumn dgvSpalte in m_FormHaupt.m_DataGrid.Columns)
            {
                if (dgvSpalte.HeaderText == "Id")
                {
                    idxIdSpalte = dgvSpalte.Index;
                    break;
                }
            }
            if (idxIdSpalte == -1)
            {
                return false;
            }

            // The ids are kept in a HashSet, so several rows with the same table id still lead to
            // one update per table.
            foreach (DataGridViewRow row in m_FormHaupt.m_DataGrid.SelectedRows)
            {
                string TabRow = row.Cells[idxIdSpalte].Value.ToString();
                tabellenIds.Add(TabRow);
            }

            // Reads id and SQL for every row of t_sachdaten_tabellen from the parameter database.
            // Filtering by the selected ids happens in the loop, not in the query.
            string abfrage = @"
SELECT 
  id, 
  [sql]
FROM 
  t_sachdaten_tabellen ";

            // hier darf die Parameter-DB mit der nachfolgenden Reader-Abfrage nicht durch eine andere Abfrage (zB Update) gestört werden
            List<string> aktualisierungen = new List<string>();
            m_FormHaupt.m_DBPara.SQLAbfrage(abfrage);
            using (var abfrageReader = m_FormHaupt.m_DBPara.Reader)
            {
                // Matches names that start with "mv_" at the start of a word, case-insensitively.
                // "from MV_Foo f" yields "MV_Foo", while "xmv_a" and "_mv_a" do not match, because
                // a word character comes before "mv_".
                Regex rxMV_Name = new Regex(@"\bmv_\w+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                while (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    string id = m_FormHaupt.m_DBPara.Reader.GetString(0);
                    if (tabellenIds.Contains(id))
                    {
                        string sql = m_FormHaupt.m_DBPara.Reader.GetString(1);
                        // Tables whose SQL contains no mv_ name get no update, so any earlier
                        // mv_abhaengigkeiten value stays as it was.
                        if (rxMV_Name.IsMatch(sql))
                        {
                            // soll: mv_abhaengigkeiten = 'mv_foo, mv_bar'

                            // Materialisierte Sichten aus SQL extrahieren (zB mv_foo, mv_bar)
                            MatchCollection mvNamen = rxMV_Name.Matches(sql);
                            string mvAbhaengigkeiten = string.Empty;
                            foreach (Match mvName in mvNamen)
                            {
                                // Skips a name that is already in the list. The check is
                                // case-sensitive and matches whole words: "mv_foo" is not mistaken
                                // for part of "mv_foobar", but "MV_FOO" and "mv_foo" are both
                                // kept. SQL that mentions mv_foo, mv_bar and mv_foo again gives
                                // "mv_foo, mv_bar".
                                if (Regex.IsMatch(mvAbhaengigkeiten, @"\b" + mvName.Value + @"\b"))
                                {
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(mvAbhaengigkeiten))
                                {
                                    mvAbhaengigkeiten += ", ";
                                }
                                mvAbhaengigkeiten += mvName.Value;
                            }
                            abfrage = @"
UPDATE 
  t_sachdaten_tabellen
SET 
  mv_abhaengigkeiten = '" + mvAbhaengigkeiten.AlsTextFuerSql() + @"'
WHERE 
  id = '" + id.AlsTextFuerSql() + @"' ";
                            aktualisierungen.Add(abfrage);
                        }
                    }
                }

            }
            // Runs the collected updates once the reader has been disposed, one statement per
            // table in reading order. Their results are not checked, and true is returned.
            foreach (string aktualisierung in aktualisierungen)
            {
                m_FormHaupt.m_DBPara.SQLAktion(aktualisierung);
            }
            return true;
        }

        /// <summary>
        /// Sammelt den Planwert des Optimizers für die Tabellen ein, so dass der Oracle SQL Engine
        /// für angefragte SQL-Statements einen Ausführungsplan analog Planwert erzeugt.
        /// Sinnvoll bei erstmaliger Beschreibung oder Materialisierung einer groesseren Tabelle
        /// </summary>
        public static void SammleSchemaStatistiken(FormHaupt formHaupt, string schema, int estimatePercent = 100, string datenquelle = null)
        {
            // Follows the same connect, run, reconnect pattern as
            // AktualisiereMaterialisierteSicht: a given datenquelle is used for the call, and the
            // previous source is restored in finally. The call passes the schema as owner name and
            // estimatePercent as the sample percentage, so the default of 100 gives
            // GATHER_SCHEMA_STATS('<schema>', 100).
            string datenquelleOriginal = string.Empty;
            if (!string.IsNullOrEmpty(datenquelle))
            {
                datenquelleOriginal = formHaupt.DatenQuellenName;
                formHaupt.DatenQuelleVerbinden(datenquelle);
            }

            try
            {
                // estimatePercent is written into the statement as a plain integer with no range
                // check. A null schema is printed as an empty text inside the quotes, because
                // string.Format renders null as empty.
                formHaupt.m_DB.SQLAktion(string.Format("BEGIN dbms_stats.GATHER_SCHEMA_STATS('{0}', {1}); END; ",
                  schema?.AlsTextFuerSql(), estimatePercent));
            }
            finally
            {
                if (!string.IsNullOrEmpty(datenquelleOriginal))
                {
                    formHaupt.DatenQuelleVerbinden(datenquelleOriginal);
                }
            }
        }

        /// <summary>
        /// Sammelt den Planwert des Optimizers für die Tabelle ein, so dass der Oracle SQL Engine
        /// für angefragte SQL-Statements einen Ausführungsplan analog Planwert erzeugt.
        /// Sinnvoll bei erstmaliger Beschreibung oder Materialisierung einer groesseren Tabelle
        /// </summary>
        public static void SammleTabellenStatistiken(FormHaupt formHaupt, string schema, string tabelle, int estimatePercent = 100, string datenquelle = null)
        {
            // The table variant passes owner, table name, NULL as the partition name, and
            // estimatePercent as the fourth argument of GATHER_TABLE_STATS. Schema and table go
            // through AlsTextFuerSql, and a null value is printed as an empty text inside the
            // quotes.
            string datenquelleOriginal = string.Empty;
            if (!string.IsNullOrEmpty(datenquelle))
            {
                datenquelleOriginal = formHaupt.DatenQuellenName;
                formHaupt.DatenQuelleVerbinden(datenquelle);
            }

            try
            {
                formHaupt.m_DB.SQLAktion(string.Format("BEGIN dbms_stats.GATHER_TABLE_STATS('{0}', '{1}', NULL, {2}); END; ",
                  schema?.AlsTextFuerSql(), tabelle?.AlsTextFuerSql(), estimatePercent));
            }
            finally
            {
                if (!string.IsNullOrEmpty(datenquelleOriginal))
                {
                    formHaupt.DatenQuelleVerbinden(datenquelleOriginal);
                }
            }
        }

        /// <summary>
        /// Startet den Datenaustausch für den markierten Datensatz über die in den allgemeinen Parametern
        /// hinterlegte Parametrierungs-Datenbank.
        /// </summary>
        /// <param name="interaktiv"> Mit Interaction?</param>
        /// <returns>Erfolg</returns>
        private bool StarteDatenaustausch(bool interaktiv)
        {
            // Starts the exchange for exactly one selected row. Its "id" cell is found through
            // SpaltenIndex, so the match ignores case and also accepts the Ueb text. The value
            // must parse as an Int32: "42" works, while "42a" stops the method with a message.
            var zeilen = m_FormHaupt.m_DataGrid.SelectedRows;

            if (zeilen.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            // SpaltenIndex was called with the message flag set, so a missing column has already
            // been reported and the method simply returns.
            int iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, "id", true);
            if (iSpalteId == -1)
            {
                return false;
            }

            if (!Int32.TryParse(zeilen[0].Cells[iSpalteId].Value.ToString(), out var iId))
            {
                MeldungsFenster.Zeigen("Konnte ID des Themas nicht ermitteln");
                return false;
            }

            string sParameterDb = string.Empty;
            // The path of the parameter database comes from the general parameter "Datenaustausch
            // allgemein > ParameterMdb". A false result and an empty path both stop the run with
            // the same message.
            if (!m_FormHaupt.GibParAllg("Datenaustausch allgemein > ParameterMdb", ref sParameterDb, true) || string.IsNullOrEmpty(sParameterDb))
            {
                MeldungsFenster.Zeigen("Konnte Pfad zur Parametrierungs-Datenbank nicht ermitteln");
                return false;
            }

            if (!OleDbDienste.GibJetOleDbProvider(out var jetProvider))
            {
                MeldungsFenster.Zeigen("Konnte Jet-Provider nicht ermitteln");
                return false;
            }

            // The connection string is the Jet provider text followed by Persist Security
            // Info=False and the path. For D:\para.mdb it ends in ";Persist Security
            // Info=False;Data Source=D:\para.mdb".
            var connectionString = jetProvider + ";Persist Security Info=False;Data Source=" + sParameterDb;
            using (var sut = new DatenAustausch(iId, connectionString, interaktiv))
            {
                // The exchange object is disposed right after BearbeiteDatenaustausch. Its outcome
                // is not inspected, so true comes back whenever the exchange ran without throwing.
                sut.BearbeiteDatenaustausch();
            }
            // Refills the grid with the id of the processed row before returning. The grid is
            // refreshed even when the exchange changed nothing.
            m_FormHaupt.DataGridFuellen(iId.ToString(), true);
            return true;
        }
    }
}
