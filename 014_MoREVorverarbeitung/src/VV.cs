/*
 * Prepares and runs the preprocessing of an import data package, which is either raster or vector
 * depending on the mode string given to the constructor. The constructor adds two GDAL directories
 * beside the executing assembly to the process PATH. One of the Instanziiere overloads then opens
 * the mdb and PostgreSQL connections, loads all "Vorverarbeitung >" general parameters into a
 * keyed dictionary and creates the matching import-file object. Later steps, such as first
 * analysis, function admissibility and vector/raster intersection, take SQL templates from those
 * parameters, fill their placeholders, run them on PostgreSQL and log results to the import
 * object's protocol. DatenquellenTrennen closes what DatenquellenVerbinden opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SYVELIO.Datenbankfunktionen;
using System.IO;
using SYVELIO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;


namespace MoRE.Vorverarbeitung
{
    public partial class VV
    {
        // da _dbpg wegen Verbleib in MoRE_Tools in private-Feld bleiben... Property "Dbpg".
        private SYVELIO.Datenbankfunktionen.postgres _dbpg;     
        // Gilt für Vektor- und Rasterimportdaten
        internal SYVELIO.Datenbankfunktionen.mdb _mdb;

        // Rasterspezifisches
        private Raster_Importdatei _impdatr;

        // Vektorspezifisches
        private Vektor_Importdatei _impdatv;

        /// <summary>
        /// Stores the mode that Importdatei_Erstanalyse and Prüfen_IstFunktionZulässig compare
        /// against "r" and "v". A constructor cannot report failure by return value, so a missing
        /// GDAL directory only shows a message and leaves GdalStatus false with PATH unchanged.
        /// Callers have to check GdalStatus before using GDAL.
        /// </summary>
        public VV(string parAnwendung)
        {
            _rasterodervektor = parAnwendung;
            // Ausführbare Programmdateien für Vorverarbeitung an die Path-Variable anhängen (für Hydro nötig)
            Assembly assemb = Assembly.GetExecutingAssembly();
            // Location is the full path of the assembly file, so the GDAL folders are found
            // relative to the program binaries, whatever the current working directory is.
            string assembpfad = Path.GetDirectoryName(assemb.Location);
            
            // Both directories must exist. If either is missing, nothing is appended, so a partly
            // present installation never reaches PATH.
            string pfadgdal = assembpfad + "\\release-1911-x64-gdal-2-4-2-mapserver-7-4-0\\bin\\gdal\\csharp";
            string pfadgdal2 = assembpfad + "\\release-1911-x64-gdal-2-4-2-mapserver-7-4-0\\bin";
            if (!Directory.Exists(pfadgdal) || !Directory.Exists(pfadgdal2))
            {
                SYVELIO.MeldungsFenster.Zeigen("Die Pfade zu den für die Vorverarbeitung benötigten externen gdal-Funktionen sind nicht verfügbar!\r\n\r\n" +
                              "Es fehlt das Verzeichnis\r\n\r\n" + pfadgdal + "\r\n\r\n" +
                              "und/oder das Verzeichnis\r\n\r\n" + pfadgdal2 + "\r\n\r\n" +
                              "Der Vorgang wird abgebrochen.");
                GdalStatus = false;
                return;
            }
            // Appending at the end means entries already on PATH are searched first for equally
            // named files. The change applies to this process and to the processes it starts.
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ";" + pfadgdal + ";" + pfadgdal2);
            GdalStatus = true;
        }

        /// <summary>
        /// Null until Instanziiere runs with get_Raster_oder_Vektor equal to "Raster".
        /// Prüfen_IstFunktionZulässig reads ID_Guid from it.
        /// </summary>
        public Raster_Importdatei ImportDateiR
        {
            get
            {
                return _impdatr;
            }

            set
            {
                _impdatr = value;
            }
        }

        /// <summary>
        /// Null until Instanziiere runs with get_Raster_oder_Vektor equal to "Vektor".
        /// Vektor_Raster_Verschneidung logs into its protocol.
        /// </summary>
        public Vektor_Importdatei ImportDateiV
        {
            get
            {
                return _impdatv;
            }

            set
            {
                _impdatv = value;
            }
        }

        /// <summary>
        ///  Zugriff auf die ueber DatenqullenVerbinden eröffneten Objekte, die nach dort auch freigegeben werden müssen!
        /// </summary>
        public SYVELIO.Datenbankfunktionen.postgres Dbpg
        {
            get
            {
                return _dbpg;
            }
        }

        /// <summary>
        /// Null before DatenquellenVerbinden; Instanziiere calls DatenquellenVerbinden as its first
        /// step.
        /// </summary>
        public SYVELIO.Datenbankfunktionen.mdb Mdb
        {
            get
            {
                return _mdb;
            }
        }

        /// <summary>
        /// Ausgabepfad wird über Instanziiere gesetzt.
        /// Bei Rasterimportdaten wird der Pfad auf dem Server im Modell AllgParameter definiert.
        /// </summary>
        private string _ausgabepfad = "";
        /// <summary>
        /// Instanziiere copies this from the import object's Ausgabepfad and returns false if that
        /// directory does not exist.
        /// </summary>
        public string Ausgabepfad { get { return _ausgabepfad; } internal set { _ausgabepfad = value; } }

        /// <summary>
        /// diese Property im Programm, das mit der Rasterimportdatei vorverarbeitet, verwendet für Kopien
        /// </summary>
        public string TiffKopienPfadLokal
        {
            // Returns the same field as Ausgabepfad, so local TIFF copies land in the checked
            // output directory.
            get
            {
                return _ausgabepfad;
            }
        }

        /// <summary>
        /// diese Property im Programm, das mit der Rasterimportdatei vorverarbeitet, über die die Pfade für den pgServer (Zielpfad und archiv) definiert wird
        /// </summary>
        private string _tiffExportPfadAufPGServer = "";
        /// <summary>
        /// Filled only in the raster branches of Instanziiere, from the parameter whose name
        /// includes Allgemein.COSoderDALVIVAN.
        /// </summary>
        public string TiffExportPfadAufPGServer { get { return _tiffExportPfadAufPGServer; } internal set { _tiffExportPfadAufPGServer = value; } }
        #region Unterprogramme

        /// <summary>
        /// The mdb connection has to be opened first, because the PostgreSQL connection string is
        /// read from it under the key "postgres". The PostgreSQL log pgprot.txt goes into the
        /// current working directory.
        /// </summary>
        public void DatenquellenVerbinden(string Kunde)
        {     //“============================== Schritt 0 Verbindung zu Daten

            _mdb = new mdb(Kunde);
            string pgConString = _mdb.HoleVerbindungsstring("postgres");
            _dbpg = new postgres(pgConString, Directory.GetCurrentDirectory() + @"\pgprot.txt");
        }

        /// <summary>
        /// Needs DatenquellenVerbinden to have run; otherwise _mdb and _dbpg are null and the calls
        /// throw.
        /// </summary>
        public void DatenquellenTrennen()
        {
            _mdb.connUDV.Close();
            _mdb.connUDV.Dispose();
            _dbpg.VerbSchliessen();
        }

        #region "Datenimport"

        // Prüfung ob bereits ein Importdatensatz bearbeitet wurde.
        public Boolean Importdatei_Erstanalyse(string Importdatei_ID)
        {
            // Caption passed to every Beenden_MitMeldung_Logdatei call in this method.
            string erstanalyseausfsteller = "Erstanalyse Datenpaket";
            // Connects, loads parameters and creates the import object. "VorvErstAnalyseProt"
            // becomes the protocol file name in the output directory.
            Boolean erfolg = Instanziiere(Importdatei_ID, "VorvErstAnalyseProt");
            if (!erfolg)
            {
                Beenden_MitMeldung_Logdatei(erfolg, erstanalyseausfsteller, "Fehler bei Instanziierung; Programm wird beendet" + _proto.Protokolldatei, "");
                return erfolg;
            }
            string erstanalysevorhanden = "";
            // The return value says whether the check could run; the out value "ja" means rows
            // already exist below this file.
            erfolg = Prüfen_WurdeErstanalyseSchonDurchgeführt(Importdatei_ID, out erstanalysevorhanden);
            if (!erfolg)
            {
                Beenden_MitMeldung_Logdatei(erfolg, erstanalyseausfsteller, "Fehler bei der Ermittlung des Vorhandenseins der Erstanalyse; Programm wird beendet\r\n" + _proto.Protokolldatei.FullName, "");
                return erfolg;
            }
            else if (erstanalysevorhanden == "ja")
            {
                // Ends with a success flag but an explanatory text, so an already analysed package
                // is reported without being read again.
                Beenden_MitMeldung_Logdatei(erfolg, erstanalyseausfsteller, "", "Es gibt bereits Datensätze in der Unterstruktur dieser Datei.\r\n\r\nDie Erstanalyse wurde offensichtlich bereits durchgeführt.\r\n\r\nFür eine erneute Erstanalyse löschen Sie bitte zuerst die komplette Unterstruktur.");
                return erfolg;
            }
            // Only "r" and "v" read metadata; any other mode counts as a read failure.
            switch (_rasterodervektor)
            {
                case "r":
                    erfolg = _impdatr.LesenMetadatenUndVariablen();
                    break;
                case "v":
                    erfolg = _impdatv.LesenMetadatenUndVariablen(Importdatei_ID);
                    break;
                default:
                    erfolg = false;
                    break;
            }
            if (!erfolg)
            {
                Beenden_MitMeldung_Logdatei(erfolg, erstanalyseausfsteller, "Fehler beim Einlesen der Daten; Programm wird beendet.", "");
                return erfolg;
            }

            // The raster branch assigns the measured quantities and then passes both the failure
            // text and the success text to Beenden_MitMeldung_Logdatei together with the result
            // flag.
            switch (_rasterodervektor)
            {
                case "r":
                    erfolg = _impdatr.LesenUndZuweisenMessgroessen(Importdatei_ID);
                    Beenden_MitMeldung_Logdatei(erfolg, erstanalyseausfsteller, "Fehler beim Einlesen der Daten; Programm wird beendet\r\n" + _impdatr.Prot.Protokolldatei.FullName, "Erstanalyse der Daten erfolgreich ausgeführt.\r\nBitte drücken Sie F5 zur Aktualisierung.");
                    return erfolg;
                case "v":
                    return false;
            }

            return false;
        }
        /// <summary>
        /// Aufruf aus VH; Instanziierung; liest nur die Daten aus (noch keine Schreibfunktionen)
        /// </summary>
        /// <param name="id_guid_datei"></param>
        /// <param name="Protokolldateiname"></param>
        /// <returns></returns>
        public bool Instanziiere(string id_guid_datei, string Protokolldateiname)
        {
            //“============================== Schritt 0 Verbindung zu Daten...
            DatenquellenVerbinden("ZENTERIX");
            // Only parameters whose Name starts with "Vorverarbeitung >" are loaded, keyed by
            // Name. Later code therefore looks values up by full name, e.g.
            // AbfragenDict["AllgParameter"]["Vorverarbeitung > Tiff > ..."]["Wert"].
            string sql = "SELECT * FROM T_Allgemeine_Parameter WHERE name LIKE 'Vorverarbeitung >%'";

            if (!_mdb.Abfrage("AllgParameter", sql, "Name"))
            {
                SYVELIO.MeldungsFenster.Zeigen("Konnte Verbindung mit " + _mdb.udvmdbDatei + " nicht herstellen");
                return false;
            }
            // get_Raster_oder_Vektor picks the branch. "Ergebnis" only sets a protocol file in the
            // Protokolle subfolder of the working directory, and any other value returns false.
            switch (get_Raster_oder_Vektor)
            {
                case "Raster":
                    _impdatr = new Raster_Importdatei(_mdb, _dbpg);
                    // Reads the file record for id_guid_datei, which supplies the Ausgabepfad
                    // checked below.
                    _impdatr.LesenImportdateiAttributeAusUDV_RasterUndVektor(id_guid_datei);
                    try
                    {
                        // The parameter name includes Allgemein.COSoderDALVIVAN, so each variant needs
                        // its own Zielpfad entry; a missing key throws and is reported here.
                        _tiffExportPfadAufPGServer = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Tiff > Zielpfad Dateien " + Allgemein.COSoderDALVIVAN + " > pgServer"]["Wert"];
                    }
                    catch (Exception ex)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Zielpfad für die Ausgabe der Tiffdateien auf dem pg-Server wurde nicht gefunden - Definition in AllgParameter fehlt!\r\n(Fehler bitte bei SYVELIO melden)\r\n" + ex);
                        return false;
                    }
                    // The output path comes from the file record, not from the parameters, and has
                    // to exist before the protocol file is placed in it.
                    _ausgabepfad = _impdatr.Ausgabepfad;
                    if (!Directory.Exists(_ausgabepfad))
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Der Ausgabepfad\r\n\r\n\"" + _ausgabepfad + "\"\r\n\r\nexistiert nicht.\r\nBitte geben Sie einen gültigen Pfad an.");
                        return false;
                    }
                    // A trailing separator in the output path is removed before joining,
                    // e.g. "C:\out\" + "\" + "prot.txt" gives "C:\out\prot.txt".
                    _impdatr.Prot.Protokolldatei = new FileInfo(_ausgabepfad.TrimEnd('\\') + "\\" + Protokolldateiname + ".txt");
                    _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Instanziierung von Datei\r\n" + Protokolldateiname + "\r\nwurde ausgeführt"));
                    // Returns the protocol status, so errors logged while reading the attributes
                    // make instantiation fail even when the path checks pass.
                    return _impdatr.Prot.Status;
                case "Vektor":
                    // Unlike raster, the vector branch needs no pgServer target path.
                    _impdatv = new Vektor_Importdatei(_mdb, _dbpg);
                    _impdatv.LesenImportdateiAttributeAusUDV_RasterUndVektor(id_guid_datei);
                    _ausgabepfad = _impdatv.Ausgabepfad;
                    if (!Directory.Exists(_ausgabepfad))
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Der Ausgabepfad\r\n" + _ausgabepfad + "\r\nexistiert nicht.\r\nBitte geben Sie einen gültigen Pfad an.");
                        return false;
                    }
                    _impdatv.Prot.Protokolldatei = new FileInfo(_ausgabepfad.TrimEnd('\\') + "\\" + Protokolldateiname + ".txt");
                    _impdatv.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Instanziierung von Datei\r\n" + Protokolldateiname + "\r\nwurde ausgeführt"));
                    return _impdatv.Prot.Status;
                case "Ergebnis":
                    // The protocol path is relative to the working directory, not to an output
                    // path, because no file record is read here.
                    _proto.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + @"\Protokolle\" + Protokolldateiname + ".txt");
                    return _proto.Status;
            }
            return false;
        }

        /// <summary>
        /// Variant without a file id: it creates the import object and loads parameters but reads
        /// no file attributes and checks no output path. The result of the parameter query is not
        /// checked here; a missing raster parameter only surfaces in the lookup below.
        /// </summary>
        public bool Instanziiere(string parWerkzeug)
        {
            //“============================== Schritt 0 Verbindung zu Daten...
            DatenquellenVerbinden("ZENTERIX");
            string sql = "SELECT * FROM T_Allgemeine_Parameter WHERE name LIKE 'Vorverarbeitung >%'";

            _mdb.Abfrage("AllgParameter", sql, "Name");
            switch (get_Raster_oder_Vektor)
            {
                case "Raster":
                    _impdatr = new Raster_Importdatei(_mdb, _dbpg);
                    try
                    {
                        _tiffExportPfadAufPGServer = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Tiff > Zielpfad Dateien " + Allgemein.COSoderDALVIVAN + " > pgServer"]["Wert"];
                    }
                    catch (Exception ex)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Zielpfad für die Ausgabe der Tiffdateien auf dem pg-Server wurde nicht gefunden - Definition in AllgParameter fehlt!\r\n(Fehler bitte bei SYVELIO melden)\r\n" + ex);
                        return false;
                    }
                    return true;
                case "Vektor":
                    _impdatv = new Vektor_Importdatei(_mdb, _dbpg);
                    return true;
                // parWerkzeug names the protocol file, e.g. "Export" gives Protokolle\Export.txt
                // under the working directory.
                case "Ergebnis":
                    _proto.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + @"\Protokolle\" + parWerkzeug + ".txt");
                    return _proto.Status;
            }
            return false;
        }

        /// <summary>
        /// The parameter name embeds get_Raster_oder_Vektor, e.g. "... Erstanalyse Raster bereits
        /// ausgeführt". Its value is an SQL template with the placeholder PH01 for the file id.
        /// </summary>
        private bool Prüfen_WurdeErstanalyseSchonDurchgeführt(string Importdatei_ID, out string jaodernein)
        {
            string s = "";
            string sql = "";
            try
            {
                s = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Importdatenpaket > Erstanalyse " + get_Raster_oder_Vektor + " bereits ausgeführt"]["Wert"];
            }
            catch
            {
                // A missing parameter makes the dictionary lookup throw. The mdb messages are
                // moved into the PostgreSQL message list, and the result is false with "nein".
                Dbpg.Meldungsliste.AddRange(_mdb.Meldungsliste);
                jaodernein = "nein";
                return false;
            }

            // PH01 is replaced with the id after passing it through SqlText, before the template
            // runs on PostgreSQL.
            sql = s.Replace("PH01", SqlText(Importdatei_ID));
            if (!_dbpg.Abfrage("LeerWennErstanalyseFehlt", sql, "id_datei"))
            {
                Dbpg.Meldungsliste.AddRange(Dbpg.Meldungsliste);
                jaodernein = "nein";
                return true;
            }
            else if (_dbpg.AbfragenDict["LeerWennErstanalyseFehlt"].Count() > 0)
            {
                // Any returned row counts as an existing substructure. The row contents are not
                // inspected, only the count.
                Dbpg.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Es gibt bereits Datensätze in der Unterstruktur dieser Datei.\r\nDie Erstanalyse wurde offensichtlich bereits durchgeführt.\r\n" +
                        "Für eine erneute Erstanalyse löschen Sie bitte zuerst die komplette Unterstruktur.", false, true, 1));
                jaodernein = "ja";
                return true;
            }
            // An empty result means no first analysis has been done yet, so the caller may
            // continue.
            jaodernein = "nein";
            return true;
        }

        /// <summary>
        /// Returns true only when every required check of the function exists among the file's
        /// actual checks and none of those has janein "0". Failures are written to the raster
        /// protocol.
        /// </summary>
        public Boolean Prüfen_IstFunktionZulässig(string m_FunktionsId)
        {
            // soll holds the required checks of the function and istcheckliste the actual checks
            // of the current file, both keyed by id_check.
            Dictionary<string, Check> soll = new Dictionary<string, Check>();
            Dictionary<string, Check>istcheckliste = new Dictionary<string, Check>();
            // Only raster packages are supported; "v" ends in the else branch, which returns
            // false.
            if (_rasterodervektor == "r")
            {
                // Id of the T_Sachdaten_Tabellen row that holds the SQL template and the mother-id
                // clause for the raster checks.
                string sql = "Vorverarbeitung > Importdateien > Raster > Checks";
                if (!_mdb.Abfrage("Rasterchecktabelle", "SELECT Id, [SQL], SQL_MutterIdKlausel FROM T_Sachdaten_Tabellen WHERE Id = '" + sql + "'", "Id"))
                {
                    _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Einlesen der Daten für Funktion PrüfeFunktionsZulässigkeit " + _mdb.Meldungsliste.Last(), false, true, 1));
                    return false;
                }
                // sql für Liste IST-Checksummen aus Datenbank
                string sqlcheckistaufpg = _mdb.AbfragenDict["Rasterchecktabelle"].First().Value["SQL"];
                // ^MutterIdKlausel must be replaced before ^MutterId, because ^MutterId is a
                // prefix of it. In the reverse order the longer placeholder would be partly
                // overwritten by the quoted id.
                sqlcheckistaufpg = sqlcheckistaufpg.Replace("^MutterIdKlausel", _mdb.AbfragenDict["Rasterchecktabelle"].First().Value["SQL_MutterIdKlausel"]);
                // Requires an ImportDateiR instantiated with a file id, because its ID_Guid
                // restricts the checks to this file.
                sqlcheckistaufpg = sqlcheckistaufpg.Replace("^MutterId", "'" + SqlText(ImportDateiR.ID_Guid) + "'");

                if (!Dbpg.Abfrage("Checkliste_Ist", sqlcheckistaufpg, "id_check"))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Achtung, es gibt entweder keine Prüfkriterien zu dieser Funktion oder es gab einen Fehler bei der Abfrage." +
                                              "\r\nMeldung:\r\n" + Dbpg.Meldungsliste.Last());
                    return false;
                }
                // Dictionary.Add throws on a repeated id_check, so the query must return each
                // check once.
                foreach (Dictionary<string,string> r in Dbpg.AbfragenDict["Checkliste_Ist"].Values)
                    istcheckliste.Add(r["id_check"], new Check(r["id_check"], r["titel"], r["janein"]));
            }
            else
            {
                string m = "Fehler beim Einlesen der Daten für Funktion PrüfeFunktionsZulässigkeit " + "Raster- oder Vektoreigenschaft des Datensatzes nicht festgelegt!";
                SYVELIO.MeldungsFenster.Zeigen(m);
                if (_impdatr != null)
                    _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, m, false, true, 1));
                return false;
            }
            // Schnittmenge soll-ist-Check berechnen
            if (_rasterodervektor == "r" || _rasterodervektor == "v")
            {
                // Loads the template that lists the conditions of a function. Its ^MutterIdKlausel
                // is replaced by a filter on f.name.
                string sql = "Vorverarbeitung > Verwaltung > Funktionen > Bedingungen";
                if (!_mdb.Abfrage("Pflichtchecks", "SELECT Id, [SQL], SQL_MutterIdKlausel FROM T_Sachdaten_Tabellen WHERE Id = '" + sql + "'", "Id"))
                {
                    _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Einlesen der Bedingungen für Funktion PrüfeFunktionsZulässigkeit " + _mdb.Meldungsliste.Last(), false, true, 1));
                    return false;
                }
                // sql für Liste SOLL-Checksummen aus Datenbank
                string sqlchecksolllokal = _mdb.AbfragenDict["Pflichtchecks"].First().Value["SQL"].Replace("^MutterIdKlausel", " AND f.name = '" + SqlText(m_FunktionsId) + "' ");

                // The required checks carry only their id; the empty title and "1" are
                // placeholders, and only the id is compared.
                if (!Dbpg.Abfrage("Checkliste_Soll", sqlchecksolllokal, "id_check"))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Achtung, es wurden keine Prüfkriterien zu dieser Funktion gefunden oder es gab einen Fehler bei der Abfrage." +
                                              "\r\nMeldung:\r\n" + Dbpg.Meldungsliste.Last());
                    return false;
                }
                foreach (Dictionary<string, string> r in Dbpg.AbfragenDict["Checkliste_Soll"].Values)
                    soll.Add(r["id_check"], new Check(r["id_check"], "", "1"));
            }
            //Abstraktion erfolgt. Die wirkliche Prüfung ist folgender Code.
            List<string> checksnichterfüllt = new List<string>();
            
            // Example: required {A, B}, actual {A: "0"}. A is found but not fulfilled, so its
            // title is listed. B is missing and listed by id, and the method returns false.
            foreach (Check c in soll.Values)
            {
                if (istcheckliste.ContainsKey(c.id))
                {
                    Check isteintrag = istcheckliste[c.id];
                    Console.WriteLine("gefunden: Check " + c.name);
                    // Only the exact value "0" counts as not fulfilled. Any other janein value,
                    // including an empty one, passes.
                    if (isteintrag.erfüllt == "0")
                    {
                        Console.WriteLine("nicht erfüllt! " + isteintrag.name);
                        checksnichterfüllt.Add(isteintrag.name);
                    }
                }
                else
                {
                    Console.WriteLine("fehlt! " + c.id);
                    checksnichterfüllt.Add(c.id);
                }
            }
            if (checksnichterfüllt.Count() > 0)
            {
                // The PostgreSQL messages come first, then a header at level 0, one line per
                // failed check at level 2, and a closing hint at level 0.
                _impdatr.Prot.Meldungsliste.AddRange(_dbpg.Meldungsliste);
                // Kriterien werden in die Protokolldatei geschoben
                _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Folgende Vorbedingungen zum Ausführen der Funktion\r\n" + m_FunktionsId + "\r\nsind nicht erfüllt:", false, true, 0));
                foreach (string s in checksnichterfüllt)
                {
                    _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, " - " + s + " -> NEIN" + "\r\n", false, true, 2));
                }
                _impdatr.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Prüfen Sie bitte die Einträge in der Tabelle Importdatenpaket > Checks", false, true, 0));
                return false;
            }
            return true;
        }

        #endregion Datenimport
        #region Vektor

        /// <summary>
        /// meldlisteretour is assigned the same list object as meldlisterein, so every message
        /// added here also appears in the caller's list. It requires an earlier Instanziiere,
        /// because the SQL templates are read from the loaded AllgParameter.
        /// </summary>
        public bool Vektor_Raster_Verschneidung(string bezeichner_eindeutig, List<string> iD_Guids_Datenpakete, List<SYVELIO.Protokollierung.Ereignis> meldlisterein, out List<SYVELIO.Protokollierung.Ereignis> meldlisteretour)
        {
            meldlisteretour = meldlisterein;

            #region Start Ü
            // Logged before any query, so the caller's list shows the start even when a later step
            // fails.
            meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis("Ü1", "Vektor/Raster-Verschneidung wird gestartet..."));
            #endregion
            #region Vorbereitende Abfragen und SQL-Templates

            // String für IN-Klausel in MoRE-Großschreibung
            string idpaareinfachinklausel = "'" + SqlText(iD_Guids_Datenpakete.First()) + "','" + SqlText(iD_Guids_Datenpakete.Last()) + "'";
            // Abfrage der zwei Datenpaare
            string sqlTemplateAbfrageVerschneidung = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster/Vektor > Verschneidung mit Aggregierung > Daten einlesen"]["Wert"];
            // Only the first and last ids of the list go into the IN clause; with one element both
            // are the same id, and an empty list makes First throw.
            sqlTemplateAbfrageVerschneidung = Regex.Replace(sqlTemplateAbfrageVerschneidung, "PH_IDUPPERS", idpaareinfachinklausel);
            if (!_dbpg.Abfrage("Verschneidungsdatensätze", sqlTemplateAbfrageVerschneidung, "id_guid"))
            {
                _impdatv.Prot.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Featurevalidierung wurde nicht ausgeführt - es konnten keine ungültigen Geometrien ermittelt werden", false, true, 1));
                _impdatv.Prot.Status = true;
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true, "Verschneidung konnte nicht ausgeführt werden - Datensätze nicht lesbar."));
                return false;
            }
            // Einzelwerte festlegen, Vektordatensatz
            Dictionary<string,string> zeilevektor;
            string name_vektor;
            string tab_vektor;
            string sql_vektor;
            try
            {
                // Picks the first row marked "v". If there is no such row, First throws and the
                // catch reports that no vector package was selected.
                zeilevektor = _dbpg.AbfragenDict["Verschneidungsdatensätze"].Where(x => x.Value["rasterodervektor"] == "v").First().Value;
                
            }
            catch (Exception)
            {
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true, "Es wurde kein Vektordatensatz ausgewählt."));
                return false;
            }
            // Einzelwerte festlegen, Vektordatensatz
            string id_upper = zeilevektor["id_upper"];
            name_vektor = zeilevektor["name"];
            tab_vektor = zeilevektor["tabelle"];
            sql_vektor = "SELECT * FROM " + tab_vektor;

            Dictionary<string, string> zeileraster;
            string id_upper_raster;
            string id_guid_raster;
            string name_raster;
            string tab_raster;
            string einheit_raster;
            string sql_raster;
            try
            {
                // Same selection for the row marked "r". The order of the two ids in the list does
                // not matter, because rows are chosen by their flag.
                zeileraster = _dbpg.AbfragenDict["Verschneidungsdatensätze"].Where(x => x.Value["rasterodervektor"] == "r").First().Value;

            }
            catch (Exception)
            {
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true, "Es wurde kein Rasterdatensatz ausgewählt."));
                return false;
            }
            // Einzelwerte festlegen, Rasterdatensatz
            id_upper_raster = zeileraster["id_upper"];
            id_guid_raster = zeileraster["id_guid"];
            name_raster = zeileraster["name"];
            tab_raster = zeileraster["tabelle"];
            einheit_raster = zeileraster["einheit"];
            sql_raster = "SELECT r FROM " + tab_raster + " WHERE id_guid = '" + SqlText(id_guid_raster) + "'";


            #endregion
            // Tabelleneintrag in die Vorverarbeitungsupperstrucutere erzeugen
            List<string> scripteausführen = new List<string>();
            // New id of the header record. The same value replaces PH_ID_UPPER in the intersection
            // script, so the generated rows point to this header.
            string id_upper_verschneiderg = Guid.NewGuid().ToString();

            // dp1 is always the vector package and dp2 the raster package. Date and time come from
            // the database server through now(), and the raster's original unit is kept.
            scripteausführen.Add("INSERT INTO vv_daten.t_verschneiderg (id_guid, id_guid_dp1, id_guid_dp2, name_dp1, name_dp2, erstelldatum, erstelluhrzeit, einheit_raster_original) VALUES ('" +
                id_upper_verschneiderg + "', '" + SqlText(id_upper) + "','" + SqlText(id_upper_raster) + "','" + SqlText(name_vektor) + "','" + SqlText(name_raster) + "', now(), now()::time, '" + SqlText(einheit_raster) + "')");

            string sqlTemplate = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster/Vektor > Verschneidung mit Aggregierung > verschneiden"]["Wert"];
            // The PH_LIMIT placeholder is replaced by an empty string before the template is
            // filled.
            sqlTemplate = Regex.Replace(sqlTemplate, "PH_LIMIT", "");
            sqlTemplate = sqlTemplate.Replace("PH_ID_UPPER", id_upper_verschneiderg);
            sqlTemplate = sqlTemplate.Replace("PH_IDGUID_RASTER", SqlText(id_guid_raster));
            sqlTemplate = Regex.Replace(sqlTemplate, "PH_VEKTORTABELLE", tab_vektor);

            scripteausführen.Add(sqlTemplate);

            // Both statements go to ScripteAusführen in one list, the header insert first and the
            // intersection second, since the intersection refers to the header id.
            if (!Dbpg.ScripteAusführen(scripteausführen))
            {
                meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(true, "3915 - Fehler Ausführen von Scripte (zB " + sqlTemplate.Last()));
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                return false;
            }
            // The success message tells the user to continue the value calculation under
            // Ergebnisse/Ergebnisdatensatz/Formel.
            meldlisteretour.Add(new SYVELIO.Protokollierung.Ereignis(false, "Vektor/Raster-Verschneidung erfolgreich beendet.\r\nZur erweiterten Werteberechnung gehen Sie bitte in den Bereich " + "'Ergebnisse/Ergebnisdatensatz/Formel'"));
            return true;
        }

        #endregion





        #endregion Unterprogramme
    }
}
