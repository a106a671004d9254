/*
 * Creates one report document per sewer-pipe inspection and merges the resulting PDFs. Login data
 * and script texts come from a local cvUDV.mdb file; layout sets, table columns, header attributes
 * and condition records come from an Oracle database. DatenLeserStarten is the entry point and
 * must run first, because it fills _verbindungsstring, which every read method needs through
 * ErsetzeUserInVerbstring. Each read method sets _objektart, resets the inherited event list and
 * status with Zurücksetzen, and reports success through _status. The caller then passes that
 * result to Abbruchprüfung, which copies messages into the run log and shows an abort message on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using syvaVio.HaltungsbestandsProtokolle;

namespace PrjKanal.Haltungsbestandsprotokolle;

/// <summary>
/// Derives from the logging base class, so the read methods can report through its _status,
/// _ereignisliste and Meldungsliste members.
/// </summary>
public class Haltungsbestandsprotokolle_Oracle : SYVELIO.Protokollierung
{
    /// <summary>
    /// Oracle connection string with the tokens ^Anmeldename and ^Kennwort still in it;
    /// DatenLeserStarten sets it, and ErsetzeUserInVerbstring fills in the login for each
    /// connection.
    /// </summary>
    internal string _verbindungsstring;
    /// <summary>
    /// The selection dialog is kept in a field, so the chosen parameter set name and the cancel
    /// flag can be read after ShowDialog returns.
    /// </summary>
    public FormPrjKanalHBPParaAuswahl FormParAuswahl;
    /// <summary>
    /// Label for the object kind currently being read; Zurücksetzen and
    /// PrüfeAnzahlEingelesenerObjekte put it into their log texts, so it must be set before they
    /// run.
    /// </summary>
    internal string _objektart { get; set; }

    /// <summary>
    /// Returns false when the dialog is cancelled, when no inspection ID is collected, or when a
    /// read fails. Once the per-inspection loop is reached it returns true, even if single
    /// documents reported a failed status or the PDF merge threw. With "HL" each entry is a line
    /// number; any other value treats the entries as inspection IDs.
    /// </summary>
    public bool DatenLeserStarten(List<string> ID_GUIDS_oder_NUMMERN, string Haltung_oder_Inspektion, List<string> OptionalTestInfoText)
    {
        // Haltungsbestandsprotokolle, wo
        // - ID_GUIDS_oder_NUMMERN:     das Liste der ID-GUIDs der Inspektionen oder Haltungsnummern, für welche
        //                              Protokolle erzeugt werden sollen
        // - Haltung_oder_Inspektion:   steuert die Einzellisteninterpretation von "ID_GUIDS_oder_NUMMERN"
        // - Parameter:                 In der Datenbank gehalten
        // - OptionalTestInfoText:      ein freier, von der aufrufenden Programmstelle vorgebbarer / ergänzbarer
        //                              String, der als Zusatzinformation ins PDF-Dokument übergeben wird (z.B. zur
        //                              Markierung von Testdurchläufen oder für Datenbank-bezogene Modifikationen in einer
        //                              konkreten Daten)
        
        string prjordnername_klein = Directory.GetParent(Directory.GetCurrentDirectory()).Name;
        // The wait cursor stays on through the database reads; every early return resets it to
        // Default, except the one for an empty ID list.
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
        // The path is relative to the working directory. For example, with the working directory
        // C:\a\Proj\bin, the parent name is "Proj" and the path resolves to
        // C:\a\Proj\cvUDV\Protokolle\Haltungsbestandsprotokolle\.
        string protodir = @"..\..\" + prjordnername_klein + @"\cvUDV\Protokolle\Haltungsbestandsprotokolle\";
        // CreateDirectory does nothing if the folder already exists, so repeated runs are fine.
        Directory.CreateDirectory(protodir);
        SYVELIO.Protokollierung Gesamtprotokoll = new();
        // A new GUID in the file name gives every run its own log file, so earlier logs are never
        // overwritten.
        Gesamtprotokoll.Protokolldatei = new FileInfo(protodir + @"Protokoll_HBG_" + Guid.NewGuid().ToString() + @".txt");
        // The local database is expected in the working directory itself, not in the folder two
        // levels up used for the reports.
        SYVELIO.Datenbankfunktionen.mdb db = new(new FileInfo(Directory.GetCurrentDirectory() + @"\cvUDV.mdb"));
        string suffix = "";
        // The suffix is only chosen when the environment check returns true and the project folder
        // name contains none of the three excluded names; the first is compared case-sensitively,
        // the other two after upper-casing.
        if (SYVELIO.Allgemein.SindWirBeiSYVELIO() && !prjordnername_klein.Contains("Obviro") && !prjordnername_klein.ToUpper().Contains("MELLALIO") && !prjordnername_klein.ToUpper().Contains("CYTALIX"))
        {
            suffix = "_SYVELIO";    // bei uns kann man in den Verbindungen bestimmte User annehmen
        }
        // With the suffix the LIKE pattern ends in ".NET_SYVELIO", otherwise in ".NET". First()
        // takes an arbitrary matching source if several match, and throws if none matches.
        db.Abfrage("OracleUser_RennoLix", @"SELECT * FROM T_Daten_Quellen WHERE UCASE(Name) LIKE '%RENNOLIX.NET" + suffix + @"'", "Name");
        // Login name and password come from the first matching data source row; the same row's
        // Name is used for the connection lookup below.
        string user = db.AbfragenDict["OracleUser_RennoLix"].First().Value["Anmeldename"];
        string pwd = db.AbfragenDict["OracleUser_RennoLix"].First().Value["Kennwort"];
        // Everything from ".NET" onward is stripped from the source name, so for example
        // "X.RENNOLIX.NET_SYVELIO" becomes "X.RENNOLIX" before the connection string is looked
        // up.
        _verbindungsstring = db.HoleVerbindungsstring(Regex.Replace(db.AbfragenDict["OracleUser_RennoLix"].First().Value["Name"], @"\.NET(.*)", ""));
        // Loads every script row whose Id starts with this prefix, keyed by Id. Four exact Ids are
        // looked up later: the set list, "Spalten", "SoFu > aktuelleInspektionen" and "SoFu >
        // InspektionenHaltungenLeitungen", plus "Kopfattribute".
        db.Abfrage("HBPScripte", "SELECT * FROM T_Sachdaten_Tabellen WHERE Id LIKE 'RennoLix > Verwaltung > Haltungsbestandsprotokolle%'", "Id");
        db.Abfrage("HBPScript_Zustände", "SELECT * FROM T_Allgemeine_Parameter WHERE Name = 'RennoLix > Haltungsbestandsprotokolle > Zustände'", "Name");

        // der Haltungsbestandsprotokollhalter für den gewählten Parametersatz
        Haltungsbestandsprotokoll HBP = new();


        //.....................................................
        // Einlesen und Wählen des Layoutparametersatzes
        Dictionary<string, Haltungsbestandsprotokoll.Parametersatz> ParaSätze = ParasLesen_ParaSatz(db.AbfragenDict["HBPScripte"]["RennoLix > Verwaltung > Haltungsbestandsprotokolle"]["SQL"], user, pwd);
        // Abbruchprüfung only logs and shows the message; the return after it is what actually
        // stops the run.
        Abbruchprüfung(Gesamtprotokoll, Meldungsliste, Status); if (!Status) { Cursor.Current = Cursors.Default; return false; }
        Cursor.Current = Cursors.Default;
        // Visual styles are enabled before the form is created, so its controls are drawn with
        // them.
        Application.EnableVisualStyles();
        FormParAuswahl = new FormPrjKanalHBPParaAuswahl();
        FormParAuswahl.ParametersätzeZurAuswahl = ParaSätze;
        FormParAuswahl.ShowDialog();
        // On cancel the dialog is disposed and no report is made; on the normal path
        // FormParAuswahl stays referenced by the field.
        if (FormParAuswahl.Abbruch) {
            Cursor.Current = Cursors.Default;
            FormParAuswahl.Dispose();
            return false;
        }

        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        HBP.ParameterSatz = ParaSätze[FormParAuswahl.gewaehlterParaSatz];
        //.....................................................

        int OutputIndex = 1;
        // alle Inspektions-IDs sammeln
        List<string> Insp_ID_GUIDS = new();
        // Collects inspection IDs first, so the column parameters below are read only once and
        // only if there is at least one inspection.
        foreach (string ID_GUIDS_oder_NUMMER in ID_GUIDS_oder_NUMMERN)
        {
            if (Haltung_oder_Inspektion == "HL")       // steuert die Einlesung der Inspektionen, wo denn eine Haltungsnummer angegeben wurde
            {           
                // A null result from a failed read is turned into an empty list, so a line number
                // with no readable inspection adds nothing and the loop goes on with the next
                // number.
                foreach (HaltungUndInspektion singleHalungUndInsp in Datenlesen_InspektionsIDsAusHaltungenOderLeitungen(db.AbfragenDict["HBPScripte"]["RennoLix > Verwaltung > Haltungsbestandsprotokolle > SoFu > aktuelleInspektionen"]["SQL"], user, pwd, ID_GUIDS_oder_NUMMER) ?? new List<HaltungUndInspektion>())
                {
                    Insp_ID_GUIDS.Add(singleHalungUndInsp.ID_GUID_INSPEKTION);
                }
                
                // die zu ID_GUIDS_oder_NUMMER haltungsbestandsprotokolle-fähigen Meldungen übernehmen
                try
                {
                    // Any exception from AddRange is swallowed, so the messages of this lookup are
                    // copied when possible and never stop the loop.
                    Gesamtprotokoll.Meldungsliste.AddRange(Meldungsliste);
                }
                catch
                {
                }
                // Status reflects the lookup just done, which is false both on query failure and
                // on zero rows; the user gets a notice per line number, but processing continues.
                if (!Status) SYVELIO.MeldungsFenster.Zeigen("Fehlende aktuelle Inspektion(en) zu Haltung/Leitung " + ID_GUIDS_oder_NUMMER + "\r\n\r\n" + "Es wird kein Protokoll zu dieser Haltung/Leitung erstellt.");
            }
            else
            {
                Insp_ID_GUIDS.Add(ID_GUIDS_oder_NUMMER);
            }
        }
        // Nothing to report, for example when every given line number had no current inspection.
        if (Insp_ID_GUIDS.Count == 0)
        {
            return false;
        }
        // Empties the list the caller passed in, so the caller sees it empty after this point.
        ID_GUIDS_oder_NUMMERN.Clear();

        //.....................................................
        // Einlesen der Protokoll-Spaltenparameter
        ParasLesen_Protokollspalten(db.AbfragenDict["HBPScripte"]["RennoLix > Verwaltung > Haltungsbestandsprotokolle > Spalten"]["SQL"], user, pwd, HBP.ParameterSatz);
        // ParasLesen_Protokollspalten never sets a failing status itself, so an empty result is
        // caught by the count check below instead.
        Abbruchprüfung(Gesamtprotokoll, Meldungsliste, Status); if (!Status) { Cursor.Current = Cursors.Default; return false; }
        if (HBP.ParameterSatz.SpaltenDict.Count == 0) 
        { 
            // An error entry is added so that Abbruchprüfung, called with false, has a last
            // message to show and write to the log.
            Meldungsliste.Add(new(true, "Für den Parametersatz" + "\r\n" +            
                HBP.ParameterSatz.NAME + "\r\n" + 
                "wurden keine Spalten für die Protokolltabelle angegeben!" + "\r\n" +
                "Bitte Parametrierung überprüfen!", true, true, 1));
            Abbruchprüfung(Gesamtprotokoll, Meldungsliste, false); 
            db.VerbSchliessen(); Cursor.Current = Cursors.Default; 
            return false;
        }

        //.....................................................
        List<Haltungsbestandsprotokoll.Ausgabedokument> OutputAktuell = new();

        
        //.....................................................
        // nacheinzelne aktuelle Inspektionen halten
        foreach (string inspID in Insp_ID_GUIDS)
        {
            // Each inspection gets its own report holder, but all of them share the one chosen
            // parameter set object, so the per-inspection reads below overwrite its header
            // attribute dictionary each time.
            Haltungsbestandsprotokoll ThisHBG = new();
            ThisHBG.ParameterSatz = HBP.ParameterSatz;
            string INSP_ID = inspID;
            HaltungUndInspektion thisHaltungUndInsp = new(inspID);

            // Daten der Inspektion einlesen
            string OracleScript = Regex.Replace(db.AbfragenDict["HBPScripte"]["RennoLix > Verwaltung > Haltungsbestandsprotokolle > SoFu > InspektionenHaltungenLeitungen"]["SQL"], @"PH_ID_GUID_INSPEKTION", m => SqlTextLiteral(inspID));
            OracleScript = OracleScript + " AND i.ID_GUID = '" + inspID.Replace("'", "''") + "'";
            _ereignisliste.Add(new(false, "Script Datenlesen_InspektionUndHaltung" + "\r\n" + OracleScript + "\r\n", false, true, 2));
            
            // A fresh Oracle connection is opened per inspection with the stored connection string
            // and closed once its row has been copied.
            SYVELIO.Datenbankfunktionen.Orcl conn = new SYVELIO.Datenbankfunktionen.Orcl(_verbindungsstring);
            conn.Abfrage("Inspektionen", OracleScript, "ID_GUID");
            Abbruchprüfung(Gesamtprotokoll, Meldungsliste, conn.Status); 
            if (!conn.Status) { Cursor.Current = Cursors.Default; return false; }
            // Rows of the result are keyed by the ID_GUID column named in the Abfrage call, so the
            // inspection's own row is looked up by its ID.
            thisHaltungUndInsp.Datenzuweisen_HaltUndInsp(conn.AbfragenDict["Inspektionen"][INSP_ID], INSP_ID);
            conn.VerbSchliessen();
            
            // *******
            // der frei belegbare Infotext für die PDF-Dokumente. Standardmäßig ist hier nichts drin, 
            // also die Redundanz, um die 1. Zeile, die ja standardisiert die Metadaten ent hält bereits
            // zu beschreiben
            string erstaunlicheFrage = "";
            // Picks the info text at the same position as this ID in the collected list; IndexOf
            // finds the first occurrence, so duplicate IDs get the same text. For example, IDs [A,
            // B] with texts ["t1"] give A "t1"; for B, First throws on no match, the catch
            // swallows it and B keeps "".
            try
            {
                erstaunlicheFrage = OptionalTestInfoText.
                    Where((s, i) => i == Insp_ID_GUIDS.IndexOf(inspID)).
                    Select(s => s).
                    First().
                    ToString();
            }
            catch { }
            thisHaltungUndInsp.OptionalTestInfoText = erstaunlicheFrage;
            // *******

            // für jede HBG die Kopfparameter einlesen
            ParasLesen_KopfAttribute(db.AbfragenDict["HBPScripte"]["RennoLix > Verwaltung > Haltungsbestandsprotokolle > Kopfattribute"]["SQL"], user, pwd, ThisHBG.ParameterSatz);
            Abbruchprüfung(Gesamtprotokoll, Meldungsliste, Status); if (!Status) { Cursor.Current = Cursors.Default; return false; }
            thisHaltungUndInsp.ParasZuweisen_KopfAttribute(ThisHBG.ParameterSatz);
            Abbruchprüfung(Gesamtprotokoll, Meldungsliste, Status); if (!Status) { Cursor.Current = Cursors.Default; return false; }
                        
            // für jede Inspektion die Zustände einlesen und zuweisen
            thisHaltungUndInsp.Zustände = Datenlesen_Zustände(db.AbfragenDict["HBPScript_Zustände"]["RennoLix > Haltungsbestandsprotokolle > Zustände"]["Wert"], user, pwd, thisHaltungUndInsp, ThisHBG.ParameterSatz);
            Abbruchprüfung(Gesamtprotokoll, Meldungsliste, Status); if (!Status) { Cursor.Current = Cursors.Default; return false; }

           

            //.....................................................
            // .....> und hier wird die Haltungsbestandsgrafik gebaut <....................
            db.VerbSchliessen();
            // OutputIndex numbers the documents 1, 2, 3 in inspection order within this run.
            OutputAktuell.Add(ThisHBG.Schreiben(thisHaltungUndInsp, protodir, OutputIndex));

            // The document's own messages are added and its external status checked; a failure
            // shows a message, but the loop goes on with the next inspection.
            Abbruchprüfung(Gesamtprotokoll, ThisHBG.Meldungsliste, OutputAktuell.Last().Status_Extern);
            // A null list makes AddRange throw, which Abbruchprüfung swallows, so this call only
            // checks the internal status.
            Abbruchprüfung(Gesamtprotokoll, null, OutputAktuell.Last().Status);
            OutputIndex++;

        }
        List<SYVELIO.Protokollierung.Ereignis> pdfProtoListe = new();

        try
        {
            // The out list receives the merge messages; any exception here is discarded, which
            // also skips writing the run log.
            Haltungsbestandsprotokoll.PdfsConcattenUndAnzeigen(OutputAktuell, true, out pdfProtoListe); // gibt die Liste der generierten Ausgabedateien zurück und öffnet die PDFs
            Gesamtprotokoll.Meldungsliste.AddRange(pdfProtoListe);
            Gesamtprotokoll.Schreibe();
        }
        catch { }

        Cursor.Current = Cursors.Default;
        return true;
    }

    /// <summary>
    /// Returns all parameter sets keyed by NAME; a duplicate NAME makes Dictionary.Add throw. A
    /// query failure ends the whole process with Environment.Exit(0) after the message box.
    /// </summary>
    public Dictionary<string, Haltungsbestandsprotokoll.Parametersatz> ParasLesen_ParaSatz(string SQLScript, string user, string pwd)
    {
        _objektart = "Parametersatz Grafik";
        // Zurücksetzen already sets _status to true, so the next line only repeats it.
        Zurücksetzen();
        _status = true;
        int eingelesen = 0;
        Dictionary<string, Haltungsbestandsprotokoll.Parametersatz> ParSaetze = new();
        Haltungsbestandsprotokoll.Parametersatz parsatz;

        using (SYVELIO.DBFactory DBFac = new SYVELIO.DBFactory())
        {
            DBFac.FehlerMeldungAusgeben = true;
            // The user and password from the local database are put into the connection string
            // tokens, so _verbindungsstring must already be set.
            DBFac.Verbinden("Oracle.ManagedDataAccess.Client", ErsetzeUserInVerbstring(user, pwd));

            if (!DBFac.SQLAbfrage(SQLScript))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler!" + "\r\n" + @"Programm wird beendet!");
                DBFac.Schliessen();
                Environment.Exit(0);
            }
            while (DBFac.Reader.Read())
            {
                parsatz = new();
                parsatz.NAME = DBFac.Reader["NAME"].ToString();
                _ereignisliste.Add(new(false, "NAME " + parsatz.NAME, false, true, 2));
                parsatz.ID_GUID = DBFac.Reader["ID_GUID"].ToString();
                _ereignisliste.Add(new(false, "ID_GUID " + parsatz.ID_GUID, false, true, 2));
                // Convert.ToInt16 throws for DBNull or out-of-range values, so every numeric
                // layout column must be filled with a value fitting a 16-bit integer.
                parsatz.SEITENRAND_LINKS_PX = Convert.ToInt16(DBFac.Reader["SEITENRAND_LINKS_PX"]);
                parsatz.SEITENRAND_RECHTS_PX = Convert.ToInt16(DBFac.Reader["SEITENRAND_RECHTS_PX"]);
                parsatz.SEITENRAND_OBEN_PX = Convert.ToInt16(DBFac.Reader["SEITENRAND_OBEN_PX"]);
                parsatz.SEITENRAND_UNTEN_PX = Convert.ToInt16(DBFac.Reader["SEITENRAND_UNTEN_PX"]);
                parsatz.SEITE_TEXT_STIL = DBFac.Reader["SEITE_TEXT_STIL"].ToString();
                parsatz.KOPF_TEXTHOEHE = Convert.ToDouble(DBFac.Reader["KOPF_TEXTHOEHE"]);
                // This column is converted from its text form, so an empty value throws a
                // FormatException instead of an InvalidCastException.
                parsatz.KOPF_ABSTAND_DAVOR_PX = Convert.ToInt16(DBFac.Reader["KOPF_ABSTAND_DAVOR_PX"].ToString());
                parsatz.GRAFIK_TEXTHOEHE = Convert.ToDouble(DBFac.Reader["GRAFIK_TEXTHOEHE"]);
                parsatz.GRAFIK_TEXT_INHALT = DBFac.Reader["GRAFIK_TEXT_INHALT"].ToString();
                parsatz.GRAFIK_TEXT_UEBERSCHRIFTEN = DBFac.Reader["GRAFIK_TEXT_UEBERSCHRIFTEN"].ToString();
                parsatz.FUSSZEILE_TEXT_INHALT = DBFac.Reader["FUSSZEILE_TEXT_INHALT"].ToString();
                // The column STATION_DEZIMALSTELLEN is read into the property
                // STATION_NACHKOMMASTELLEN.
                parsatz.STATION_NACHKOMMASTELLEN = Convert.ToInt16(DBFac.Reader["STATION_DEZIMALSTELLEN"]);

                parsatz.BEMERKUNGEN = DBFac.Reader["BEMERKUNGEN"].ToString();
                eingelesen++;
                ParSaetze.Add(parsatz.NAME, parsatz);
            }
        }
        // Zero sets leave _status false; the caller sees that through the Status passed to
        // Abbruchprüfung and stops.
        PrüfeAnzahlEingelesenerObjekte(eingelesen);
        return ParSaetze;
    }
    /// <summary>
    /// Fills the given set's column dictionary, keyed by column heading, from rows that belong to
    /// that set. A query failure ends the process; zero rows return normally and leave the
    /// dictionary empty.
    /// </summary>
    public void ParasLesen_Protokollspalten(string OracleScript, string user, string pwd, Haltungsbestandsprotokoll.Parametersatz HBPParameter)
    {
        _status = true;
        _objektart = "Tabellenspalten";
        Zurücksetzen();
        

        // The ^MutterIdKlausel token in the script is replaced by a filter on the set's ID_GUID,
        // with its quotes doubled. For example, ID x'y gives AND ID_PARA IN ('x''y').
        OracleScript = OracleScript.Replace("^MutterIdKlausel", @"AND ID_PARA IN ('" + SqlTextLiteral(HBPParameter.ID_GUID) + @"')");        
        // Clearing first lets a set be re-read without duplicate-key failures from earlier
        // headings.
        HBPParameter.SpaltenDict.Clear();
        HaltungUndInspektion.Spalte parspalte;
        using (SYVELIO.DBFactory DBFac = new SYVELIO.DBFactory())
        {
            DBFac.FehlerMeldungAusgeben = true;
            DBFac.Verbinden("Oracle.ManagedDataAccess.Client", ErsetzeUserInVerbstring(user, pwd));

            if (!DBFac.SQLAbfrage(OracleScript))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Lesen der HZ-Codeliste!");
                DBFac.Schliessen();
                Environment.Exit(0);
            }
            while (DBFac.Reader.Read())
            {
                parspalte = new();
                parspalte.SPALTE_UEBERSCHRIFT = DBFac.Reader["SPALTE_UEBERSCHRIFT"].ToString();
                parspalte.REIHENFOLGE = Convert.ToInt16(DBFac.Reader["REIHENFOLGE"].ToString());
                parspalte.SPALTE_INHALT1 = DBFac.Reader["SPALTE_INHALT1"].ToString();
                parspalte.SPALTE_INHALT2 = DBFac.Reader["SPALTE_INHALT2"].ToString();
                parspalte.SPALTE_INHALT3 = DBFac.Reader["SPALTE_INHALT3"].ToString();
                parspalte.SPALTE_INHALT4 = DBFac.Reader["SPALTE_INHALT4"].ToString();
                parspalte.SPALTE_INHALT5 = DBFac.Reader["SPALTE_INHALT5"].ToString();
                parspalte.SPALTE_INHALT6 = DBFac.Reader["SPALTE_INHALT6"].ToString();

                // Two rows with the same heading make Add throw, since the heading is the key.
                HBPParameter.SpaltenDict.Add(DBFac.Reader["SPALTE_UEBERSCHRIFT"].ToString(), parspalte);
            }
        }
    }
    /// <summary>
    /// Clears and refills the set's header attribute dictionary, keyed by attribute ID_GUID. It
    /// returns false on query failure or zero rows; error display is off, so a failure is only
    /// logged.
    /// </summary>
    public bool ParasLesen_KopfAttribute(string OracleScript, string user, string pwd, Haltungsbestandsprotokoll.Parametersatz HBGParameter)
    {
        HBGParameter.KopfattributeDict.Clear();
        _objektart = "Attribut_Kopf ";
        Zurücksetzen();

        OracleScript = OracleScript.Replace("^MutterIdKlausel", @"AND ID_PARA IN ('" + SqlTextLiteral(HBGParameter.ID_GUID) + @"')");        
        Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut par = new();
        List<Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut> KopfAttribute = new();
        int x = 0;
        using (SYVELIO.DBFactory DBFac = new SYVELIO.DBFactory())
        {
            // With FehlerMeldungAusgeben off, a query failure is left to the logging and the false
            // result below instead of a message box.
            DBFac.FehlerMeldungAusgeben = false;
            DBFac.Verbinden("Oracle.ManagedDataAccess.Client", ErsetzeUserInVerbstring(user, pwd));

            if (!DBFac.SQLAbfrage(OracleScript))
            {
                _status = false;
                _ereignisliste.Add(new(true, "Die Attribute für den Dokumenten-Kopf konnten nicht aus der Datenbank gelesen werden!!" + "\r\n", true, true, 1));
                // Returning inside the using block still disposes DBFac, so the connection is
                // released on this path too.
                return false;
            }
            while (DBFac.Reader.Read())
            {
                par = new();
                par.FELDALIAS = DBFac.Reader["FELDALIAS"].ToString();
                par.FELDNAME = DBFac.Reader["FELDNAME"].ToString();
                par.ID_GUID = DBFac.Reader["ID_GUID"].ToString();
                par.ID_PARA = DBFac.Reader["ID_PARA"].ToString();
                par.AUSGABE_IN_HBP_JANEIN = Convert.ToInt16(DBFac.Reader["AUSGABE_IN_HBP_JANEIN"].ToString());
                // An empty REIHENFOLGE becomes null instead of failing the conversion;
                // AUSGABE_IN_HBP_JANEIN on the line above has no such check and must hold a
                // number.
                par.REIHENFOLGE = DBFac.Reader["REIHENFOLGE"].ToString() == "" ? null : Convert.ToInt16(DBFac.Reader["REIHENFOLGE"]);
                KopfAttribute.Add(par);
                HBGParameter.KopfattributeDict.Add(par.ID_GUID, par);
                x++;
            }
        }
        // The result equals the _status just set, so the caller may check either.
        return PrüfeAnzahlEingelesenerObjekte(x);
    }
    /// <summary>
    /// This returns one entry per inspection row for the given line number. It returns null on a
    /// query error or exception; the caller treats a null as an empty list.
    /// </summary>
    public List<HaltungUndInspektion> Datenlesen_InspektionsIDsAusHaltungenOderLeitungen(string OracleScript, string user, string pwd, string nummer_Haltung_oder_Leitung)
    {
        _objektart = "Inspektions-IDs aus Haltung(en) oder Leitung(en)";
        Zurücksetzen();
        // The given number is compared as text with quotes doubled; a null number yields the
        // filter h.NUMMER = ''.
        OracleScript = OracleScript + " AND h.NUMMER = '" + nummer_Haltung_oder_Leitung?.Replace("'", "''") + "'";
        _ereignisliste.Add(new(false, "Script Datenlesen_InspektionsIDsAusHaltungenOderLeitungen" + "\r\n" + OracleScript + "\r\n", false, true, 2));

        List<HaltungUndInspektion> ganzeInspInsp = new();
        int x = 0;
        try
        {
            using SYVELIO.DBFactory DBFac = new();
            DBFac.FehlerMeldungAusgeben = false;
            DBFac.Verbinden("Oracle.ManagedDataAccess.Client", ErsetzeUserInVerbstring(user, pwd));

            if (!DBFac.SQLAbfrage(OracleScript))
            {
                // Only the failing script text is logged here, without a message box.
                _ereignisliste.Add(new(true, OracleScript, false, false, 1));
                _status = false;
                return null;
            }
            HaltungUndInspektion insp = new(nummer_Haltung_oder_Leitung);
            // Each row gives a new object carrying the line number and the row's ID_GUID as
            // inspection ID.
            while (DBFac.Reader.Read())
            {
                insp = new(nummer_Haltung_oder_Leitung);
                insp.ID_GUID_INSPEKTION = DBFac.Reader["ID_GUID"].ToString();
                x++;
                ganzeInspInsp.Add(insp);
            }
        }        
        catch (Exception ex)
        {
            _ereignisliste.Add(new(true, "Fehler bei Datenlesen_Inspektions-IDs aus Haltung(en) oder Leitung(en)" + "\r\n" + ex + "\r\n", true, true, 1));
            _status = false;
            return null;
        }
        // An empty result returns an empty list but sets _status false, which the caller reports
        // as a missing current inspection.
        _status = PrüfeAnzahlEingelesenerObjekte(x);

        return ganzeInspInsp;
    }
    /// <summary>
    /// Reads one inspection with its line data into a generic attribute dictionary keyed by column
    /// name. It returns null on query failure or exception (including duplicate column names), and
    /// otherwise the object built from the last row read.
    /// </summary>
    public HaltungUndInspektion Datenlesen_HaltUndInsp(string OracleScript, string user, string pwd, string id_guid_Insp_oder_Haltung)
    {
        _objektart = "Inspektion mit Haltung";
        Zurücksetzen();
        // Quote-doubled ID inserted through an evaluator, so "$" in the value stays literal, the
        // same as in DatenLeserStarten.
        OracleScript = Regex.Replace(OracleScript, @"PH_ID_GUID_INSPEKTION", m => SqlTextLiteral(id_guid_Insp_oder_Haltung));
        OracleScript = OracleScript + " AND i.ID_GUID = '" + id_guid_Insp_oder_Haltung.Replace("'", "''") + "'";
        _ereignisliste.Add(new(false, "Script Datenlesen_InspektionUndHaltung" + "\r\n" + OracleScript + "\r\n", false, true, 2));

        // If no row is returned, this object with an empty attribute dictionary is returned, while
        // _status ends up false.
        HaltungUndInspektion insp = new(id_guid_Insp_oder_Haltung);
        insp.Attribute = new();
        int x = 0;
        Haltungsbestandsprotokoll.Ausgabedokument.Seite.Kopf.KopfAttribut thisAttribut = null;
        try
        {
            using SYVELIO.DBFactory DBFac = new();
            DBFac.FehlerMeldungAusgeben = false;
            DBFac.Verbinden("Oracle.ManagedDataAccess.Client", ErsetzeUserInVerbstring(user, pwd));
            if (!DBFac.SQLAbfrage(OracleScript))
            {
                _ereignisliste.Add(new(true, OracleScript, false, false, 1));
                _status = false;
                return null;
            }
            while (DBFac.Reader.Read())
            {
                // Column names come from the reader itself, so every selected column becomes an
                // attribute without a fixed list here.
                List<string> ColNames = Enumerable.Range(0, DBFac.Reader.FieldCount).Select(DBFac.Reader.GetName).ToList();
                insp = new(id_guid_Insp_oder_Haltung);
                foreach (string a in ColNames)
                {
                    thisAttribut = new();
                    thisAttribut.FELDNAME = a.ToString();
                    thisAttribut.WERT = DBFac.Reader[a.ToString()].ToString();
                    insp.Attribute.Add(thisAttribut.FELDNAME, thisAttribut);
                }
                insp.AttributeKürzen(49);   //begrenzt die Länge der Anzahl an Werten pro Protokollzelle (takt * Zellenbreite > anzahl_Zeichen) --> einfach eines weglassen!
                insp.FelderBelegen();

                x++; 
            }
        }
        catch (Exception ex)
        {
            _ereignisliste.Add(new(true, "Fehler bei Datenlesen_Inspektion" + "\r\n" + ex + "\r\n", true, true, 1));
            _status = false;
            return null;
        }
        _status = PrüfeAnzahlEingelesenerObjekte(x);

        return insp;
    }
    /// <summary>
    /// Returns the condition records of one inspection, keyed by record ID_GUID. On query failure
    /// it returns the empty dictionary with _status false; zero rows are not counted, so an empty
    /// result still leaves _status true.
    /// </summary>
    public Dictionary<string, HaltungUndInspektion.Zustand> Datenlesen_Zustände(string OracleScript, string user, string pwd, HaltungUndInspektion insp, Haltungsbestandsprotokoll.Parametersatz ps)
    {
        _objektart = "Zustand ";
        Zurücksetzen();
        // The two placeholders take the inspection ID and the parameter set name, each
        // quote-doubled and inserted literally through an evaluator.
        OracleScript = Regex.Replace(OracleScript, "PH_ID_GUID_INSPEKTION", m => SqlTextLiteral(insp.ID_GUID_INSPEKTION));
        OracleScript = Regex.Replace(OracleScript, "PH_NAME_PARASATZ", m => SqlTextLiteral(ps.NAME));
        
        Dictionary<string, HaltungUndInspektion.Zustand> zustände = new();        
        HaltungUndInspektion.Zustand zustand = new();
        using (SYVELIO.DBFactory DBFac = new())
        {
            DBFac.FehlerMeldungAusgeben = false;
            DBFac.Verbinden("Oracle.ManagedDataAccess.Client", ErsetzeUserInVerbstring(user, pwd));

            if (!DBFac.SQLAbfrage(OracleScript))
            {
                _status = false;
                // This failure goes to Meldungsliste, not to _ereignisliste like the other read
                // methods use.
                Meldungsliste.Add(new(true, OracleScript, false, false, 1));
                return zustände;
            }

            while (DBFac.Reader.Read())
            {
                zustand = new();
                zustand.DARSTELLUNG_TEXTFARBE = DBFac.Reader["TEXT_FARBE"].ToString();
                zustand.DARSTELLUNG_ZUSTAND_ANZEIGEN = DBFac.Reader["DARSTELLEN"].ToString();
                zustand.ID_HALTUNGSINSPEKTION = DBFac.Reader["ID_HALTUNGSINSPEKTION"].ToString();
                zustand.ID_GUID = DBFac.Reader["ID_GUID"].ToString();
                zustand.KODE_GESAMT = DBFac.Reader["KODE_GESAMT"].ToString();
                zustand.POSITION_VON_BIS = DBFac.Reader["POSITION_VON_BIS"].ToString();
                zustand.HAUPTKODE_TEXT = DBFac.Reader["HAUPTKODE_TEXT"].ToString();
                zustand.HZ999_BEMERKUNG = DBFac.Reader["HZ999_BEMERKUNG"].ToString();
                zustand.HZ998_DOKUMENT = DBFac.Reader["HZ998_DOKUMENT"].ToString();
                zustand.HZ997_PLATZHALTERKAMERASPEZKEN = DBFac.Reader["HZ997_PLATZHALTERKAMERASPEZKEN"].ToString();
                zustand.HZ906_FOTONUMMER = DBFac.Reader["HZ906_FOTONUMMER"].ToString();
                zustand.HZ908_INSPEKTIONSRICHTUNG = DBFac.Reader["HZ908_INSPEKTIONSRICHTUNG"].ToString();
                zustand.HZ905_FOTOSPEICHERMEDIUM = DBFac.Reader["HZ905_FOTOSPEICHERMEDIUM"].ToString();
                zustand.HZ904_VERFAHRENSANIERUNG = DBFac.Reader["HZ904_VERFAHRENSANIERUNG"].ToString();
                zustand.HZ903_GRUNDABBRUCH = DBFac.Reader["HZ903_GRUNDABBRUCH"].ToString();
                zustand.HZ902_STRECKENSCHADEN_LFDNR = DBFac.Reader["HZ902_STRECKENSCHADEN_LFDNR"].ToString();
                zustand.HZ901_QUANTIFIZIERUNG2_TEXT = DBFac.Reader["HZ901_QUANTIFIZIERUNG2_TEXT"].ToString();
                zustand.HZ900_QUANTIFIZIERUNG1_TEXT = DBFac.Reader["HZ900_QUANTIFIZIERUNG1_TEXT"].ToString();
                zustand.HZ208_ZUSTANDSKLASSEBETRIEBSSI = DBFac.Reader["HZ208_ZUSTANDSKLASSEBETRIEBSSI"].ToString();
                zustand.HZ207_ZUSTANDSKLASSESTANDSICH = DBFac.Reader["HZ207_ZUSTANDSKLASSESTANDSICH"].ToString();
                zustand.HZ206_ZUSTANDSKLASSEDICHTHEIT = DBFac.Reader["HZ206_ZUSTANDSKLASSEDICHTHEIT"].ToString();
                zustand.HZ205_KLASSIFIZIERER = DBFac.Reader["HZ205_KLASSIFIZIERER"].ToString();
                zustand.HZ204_DATUMDERKLASSIFIZIERUNG = DBFac.Reader["HZ204_DATUMDERKLASSIFIZIERUNG"].ToString();
                zustand.HZ203_MELDER = DBFac.Reader["HZ203_MELDER"].ToString();
                zustand.HZ202_DATUM_DER_MELDUNG = DBFac.Reader["HZ202_DATUM_DER_MELDUNG"].ToString();
                zustand.HZ201_MELDUNG = DBFac.Reader["HZ201_MELDUNG"].ToString();
                zustand.HZ017_STANDARDISIERTEANMERKUNG = DBFac.Reader["HZ017_STANDARDISIERTEANMERKUNG"].ToString();
                zustand.HZ016_PUNKTUELLE_REPARATUR = DBFac.Reader["HZ016_PUNKTUELLE_REPARATUR"].ToString();
                zustand.HZ015_CHARAKTERISIERUNG2 = DBFac.Reader["HZ015_CHARAKTERISIERUNG2"].ToString();
                zustand.HZ014_CHARAKTERISIERUNG1 = DBFac.Reader["HZ014_CHARAKTERISIERUNG1"].ToString();
                zustand.CHARAKTERISIERUNG1_TEXT = DBFac.Reader["CHARAKTERISIERUNG1_TEXT"].ToString();
                zustand.CHARAKTERISIERUNG2_TEXT = DBFac.Reader["CHARAKTERISIERUNG2_TEXT"].ToString();
                zustand.HZ012_AUSKLEIDUNG = DBFac.Reader["HZ012_AUSKLEIDUNG"].ToString();
                zustand.HZ011_VERBINDUNG = DBFac.Reader["HZ011_VERBINDUNG"].ToString();
                zustand.HZ010_LANGTEXT = DBFac.Reader["HZ010_LANGTEXT"].ToString();
                zustand.HZ009_BILDNAME = DBFac.Reader["HZ009_BILDNAME"].ToString();
                zustand.TIMECODE = DBFac.Reader["TIMECODE"].ToString();
                zustand.HZ007_POSITION_NACH = DBFac.Reader["HZ007_POSITION_NACH"].ToString();
                zustand.HZ006_POSITION_VON = DBFac.Reader["HZ006_POSITION_VON"].ToString();
                zustand.HZ005_STRECKENSCHADEN = DBFac.Reader["HZ005_STRECKENSCHADEN"].ToString();
                zustand.HZ005_STRECKENSCHADEN_SCHL = DBFac.Reader["HZ005_STRECKENSCHADEN_SCHL"].ToString();
                zustand.HZ004_QUANTIFIZIERUNG2 = DBFac.Reader["HZ004_QUANTIFIZIERUNG2"].ToString();
                zustand.HZ003_QUANTIFIZIERUNG1 = DBFac.Reader["HZ003_QUANTIFIZIERUNG1"].ToString();
                zustand.HZ002_KODE = DBFac.Reader["HZ002_KODE"].ToString();
                zustand.QUANTIFIZIERUNG1_TEXT = DBFac.Reader["QUANTIFIZIERUNG1_TEXT"].ToString();
                zustand.QUANTIFIZIERUNG2_TEXT = DBFac.Reader["QUANTIFIZIERUNG2_TEXT"].ToString();
                zustand.ATV = DBFac.Reader["ATV"].ToString();
                zustand.ISYBAU = DBFac.Reader["ISYBAU"].ToString();
                zustand.DWA = DBFac.Reader["DWA"].ToString();
                // The station is parsed with the current culture; an empty or unparsable value
                // falls back to 0 instead of failing the record.
                try
                {
                    zustand.HZ001_STATION = Convert.ToDouble(DBFac.Reader["HZ001_STATION"].ToString());
                }
                catch (Exception)
                {
                    zustand.HZ001_STATION = 0;
                }
                zustand.HZ002_KODE = DBFac.Reader["HZ002_KODE"].ToString();

                // A repeated ID_GUID makes Add throw; that is not caught here and goes up to the
                // caller.
                zustände.Add(zustand.ID_GUID, zustand);
            }
        }
        return zustände;
    }

    /// <summary>
    /// Makes a value fit for use inside a single-quoted SQL text: null becomes empty and each ' is
    /// doubled. For example, a'b gives a''b.
    /// </summary>
    private static string SqlTextLiteral(string wert)
    {
        return (wert ?? "").Replace("'", "''");
    }
    /// <summary>
    /// Fills the login tokens in the stored connection string; if _verbindungsstring is still null,
    /// the Replace call throws a NullReferenceException.
    /// </summary>
    private string ErsetzeUserInVerbstring(string user, string pwd)
    {
        return _verbindungsstring.Replace("^Anmeldename", user).Replace("^Kennwort", pwd); 
    }
    /// <summary>
    /// Sets _status from the row count (any count above zero passes) and logs success or an error,
    /// using _objektart in the text.
    /// </summary>
    private bool PrüfeAnzahlEingelesenerObjekte(int z)
    {
        if (z > 0)
        {
            _status = true;
            _ereignisliste.Add(new(false, "-> " + _objektart + " erfolgreich eingelesen " + "\r\n", false, true, 1));
        }
        else
        {
            _status = false; 
            _ereignisliste.Add(new(true, "keine " + _objektart + " eingelesen!!", true, true, 1));
        }
        return _status;
    }
    /// <summary>
    /// Clears the events of the previous read, so each read starts its own list; _objektart must
    /// already be set, because the start entry includes it.
    /// </summary>
    private void Zurücksetzen()
    {
        _status = true;
        _ereignisliste.Clear();
        _ereignisliste.Add(new(false, "\r\n" + "Datenlesen " + _objektart + " wird gestartet" + "\r\n", false, true, 1));
    }
    /// <summary>
    /// Copies the given messages into the run log, with a null list skipped through the swallowed
    /// exception. On failure it shows the last run-log message with the log path and writes the
    /// log. It never stops anything itself, so the caller must return afterwards.
    /// </summary>
    private static void Abbruchprüfung(SYVELIO.Protokollierung gesamtprotokoll, List<Ereignis> meldungsliste, bool status)
    {
        // die Meldungsliste wird dem Gesamtprotokoll angefügt
        try
        {
            gesamtprotokoll.Meldungsliste.AddRange(meldungsliste);
        }
        catch { }

        if (!status)
        {
            // Last() throws if the run log has no messages yet, so callers add an error entry
            // before passing false.
            SYVELIO.MeldungsFenster.Zeigen("Abbruch" + "\r\n" + "-----------" + "\r\n" + gesamtprotokoll.Meldungsliste.Last().Meldung_Text + "\r\n" + "-----------" + "\r\n" + "Protokoll siehe " + "\r\n" + gesamtprotokoll.Protokolldatei.FullName);
            gesamtprotokoll.Schreibe();
        }
    }
}
