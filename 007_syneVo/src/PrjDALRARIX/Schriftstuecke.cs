/*
 * Reads one row of template settings from the Oracle table T_DALRARIX_BASIS_VORLAGEN and turns it
 * into a list of source and target file pairs for the Word documents to produce.
 * dbHoleSchriftstuecke must run first: it builds the lookup from the order type, project kind and
 * billing values, fills the template and copy-count properties from the first matching row, and
 * then calls InitialisiereVorlagen. InitialisiereVorlagen reads those properties and, depending on
 * the document type, fills _vorlagenvonnach. Each entry pairs a template in a relative template
 * folder with a target in the user's temp folder. VorlagenVonNach hands the list out only after
 * that initialisation and ends the process otherwise.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Microsoft.Office.Interop.Word;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrjDALRARIX
{
    public class Schriftstuecke
    {

        private Orcl _orcl;

        /// <summary>
        /// Set to true only inside InitialisiereVorlagen; VorlagenVonNach checks it before
        /// returning the list.
        /// </summary>
        private bool _wurdeInitialisiert;

        /// <summary>
        /// Relative folders, set in InitialisiereVorlagen, that resolve against the process's
        /// current directory when each FileInfo is created.
        /// </summary>
        private String _vorlagenpfad_angebote, _vorlagenpfad_arbeitsaufträge;

        private String _ang_straßeodergemarkung = "";

        private String _ang_straßeodergemarkungtext = "";

        /// <summary>
        /// Each entry is a two-element array: index 0 is the template to read, index 1 is the file
        /// to write in the temp folder.
        /// </summary>
        private List<FileInfo[]> _vorlagenvonnach;

        public Schriftstuecke(Orcl Orcl)
        {
            _orcl = Orcl;
        }

        public Orcl Oracl
        {
            get { return _orcl; }
        }



        public String AB_AnschrLeitungsart { get; set; }

        /// <summary>
        /// Empty until dbHoleSchriftstuecke fills it with either the Gemarkung or the street and
        /// house number.
        /// </summary>
        public String Ang_StraßeOderGemarkung
        {
            get { return _ang_straßeodergemarkung; }
            set { _ang_straßeodergemarkung = value; }
        }

        /// <summary>
        /// Holds the matching label, "Gemarkung" or "Straße", for the value in
        /// Ang_StraßeOderGemarkung.
        /// </summary>
        public String Ang_StraßeOderGemarkungText
        {
            get { return _ang_straßeodergemarkungtext; }
            set { _ang_straßeodergemarkungtext = value; }
        }

        public FileInfo NameVorlageAnschreibenWeiterleitung { get; set; }

        public FileInfo NameVorlageAnschreibenWeiterleitung_Auftragsbestätigung { get; set; }

        public FileInfo NameVorlageAnschreiben { get; set; }

        public FileInfo NameVorlageAngebot { get; set; }

        public FileInfo AngebotSpeichernAls { get; set; }  // Vorlagenname und temp dateipfad

        public FileInfo NameAuftragsbestätigung { get; set; }  // Vorlagenname und temp dateipfad

        public FileInfo NameVorlageArbeitsauftagHA { get; set; }

        public int AnzahlKopienArbeitsaufträgeHA { get; set; }

        public FileInfo NameVorlageArbeitsauftagIB { get; set; }

        public int AnzahlKopienArbeitsaufträgeIB { get; set; }

        public SchriftstueckVorlagennameUndAnzahlkopien AngebotskopieFuerDALRARIX { get; set; }

        public SchriftstueckVorlagennameUndAnzahlkopien AngebotskopieFuerDALRARIX_EBT { get; set; }

        /// <summary>
        /// A call before InitialisiereVorlagen shows a message and ends the process with exit code
        /// 0, so callers never get an uninitialised list.
        /// </summary>
        public List<FileInfo[]> VorlagenVonNach
        {
            get
            {
                if (_wurdeInitialisiert)
                {
                    return _vorlagenvonnach;
                }
                else
                {
                    MeldungsFenster.Zeigen("Namen der Vorlagendateien wurden noch nicht initialisert.\nProgramm wird beendet.");
                    Environment.Exit(0);
                    // Not reached at runtime because Environment.Exit does not return, but every
                    // code path must return a value.
                    return _vorlagenvonnach;
                }
            }
        }

        /// <summary>
        /// Returns false when a forwarding template cannot be read, including when no row matches;
        /// otherwise it sets all template properties and builds the file list through
        /// InitialisiereVorlagen. The angebotsid and oracle_Datenbank parameters are not read here.
        /// </summary>
        public bool dbHoleSchriftstuecke(string oracle_Datenbank, int angebotsid, int dokumententyp, GewerkGas gewgas, Projekt projekt,
                                        OracleConnection connOra, OleDbConnection connUDV)
        {

            // A new GUID makes each call's offer file name unique; the path is relative, so it
            // resolves against the current directory.
            AngebotSpeichernAls = new FileInfo("DALRARIX_Angebot_" + Guid.NewGuid().ToString() + ".docx");

            // Values are embedded as SQL string literals, with quotes doubled by SqlText;
            // Auftragsart uses the dereferenced value and Weiterberechnung the original one.
            string dbScript =
        "SELECT * FROM T_DALRARIX_BASIS_VORLAGEN" +
        " WHERE  AUFTRAGSART = '" + SqlText(gewgas.GewerksdatenGas.Gewerksdatenliste["Auftragsart"].Wert_dereferenziert) + "'" +
        " AND EINZELODERSAMMELPROJEKT = '" + SqlText(projekt.EinzelOderSammelprojekt) + "'" +
        " AND WEITERBERECHNUNG = '" + SqlText(gewgas.GewerksdatenGas.Gewerksdatenliste["Weiterberechnung"].Wert_original) + "'";

            bool Tab = _orcl.Abfrage("Vorlagen", dbScript, "ID");          // alle Datensätze aus Oracle holen (eigentlich nur einer beschrieben)

            Tabellenklasse klasseBasisVorl = new Tabellenklasse("T_DALRARIX_BASIS_VORLAGEN");

            klasseBasisVorl.Script = "SELECT * FROM " + klasseBasisVorl.Name +
            " WHERE  AUFTRAGSART = '" + SqlText(gewgas.GewerksdatenGas.Gewerksdatenliste["Auftragsart"].Wert_dereferenziert) + "'" +
            " AND EINZELODERSAMMELPROJEKT = '" + SqlText(projekt.EinzelOderSammelprojekt) + "'" +
            " AND WEITERBERECHNUNG = '" + SqlText(gewgas.GewerksdatenGas.Gewerksdatenliste["Weiterberechnung"].Wert_original) + "'";


            // Only the first row, zeileVorlagen[0], is used below; further matching rows are
            // ignored.
            DataRow[] zeileVorlagen = klasseBasisVorl.dbLeseTabelle(klasseBasisVorl.Script.ToString(), connOra).Select();

            try
            {
                // If no row matches, the exception is swallowed here and AB_AnschrLeitungsart
                // keeps its earlier value, which is null on a new instance.
                AB_AnschrLeitungsart = zeileVorlagen[0]["LT_ANSCHREIBEN_AUFTRAGSART"].ToString();
            }
            catch
            {
            }

            // Only "F" selects the Gemarkung; any other value uses street and house number joined
            // by a space, e.g. "Weg" and "12" give "Weg 12".
            if (projekt.FlstOderGebäude == "F")
            {
                _ang_straßeodergemarkungtext = "Gemarkung";
                _ang_straßeodergemarkung = projekt.Gemarkung_Flst;
            }
            else
            {
                _ang_straßeodergemarkungtext = "Straße";
                _ang_straßeodergemarkung = projekt.Strasse + " " + projekt.HNr;
            }

            #region Vorlagennamen aus dem Vorlagenkatalog entnehmen


            #region Anschreiben Weiterleitung

            // Any exception, such as no matching row or a missing column, shows the message and
            // returns false to the caller.
            try
            {
                NameVorlageAnschreibenWeiterleitung = BedingtesErstellenDerDateiInfo(zeileVorlagen[0], "VORLAGE_WEITERLEITUNG_AN_BH");
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen("für diese Auftragsart gibt es noch keine Vorlage für das Anschreiben Weiterleitung!" +
                    "\nProgramm wird beendet.\n------\n" + e);
                return false;
            }

            try
            {
                NameVorlageAnschreibenWeiterleitung_Auftragsbestätigung = BedingtesErstellenDerDateiInfo(zeileVorlagen[0], "VORLAGE_WEITERL_AUFTRBEST_BH");
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen("für diese Auftragsart gibt es noch keine Vorlage für das Anschreiben Weiterleitung!" +
                    "\nProgramm wird beendet.\n------\n" + e);
                return false;
            }




            #endregion


            // These three are not wrapped in try, so they may be null when their fields hold no
            // template, and InitialisiereVorlagen later needs some of them to be set.
            NameVorlageAnschreiben = BedingtesErstellenDerDateiInfo(zeileVorlagen[0], "VORLAGE_ANSCHREIBEN");
            NameVorlageAngebot = BedingtesErstellenDerDateiInfo(zeileVorlagen[0], "VORLAGE_AUFTRAG_KUNDE");
            NameAuftragsbestätigung = BedingtesErstellenDerDateiInfo(zeileVorlagen[0], "VORLAGE_AUFTRAGSBESTAETIGUNG");

            #region Anzahlkopien für das AB heraussuchen

            AngebotskopieFuerDALRARIX_EBT = new SchriftstueckVorlagennameUndAnzahlkopien();
            AngebotskopieFuerDALRARIX_EBT.Anzahlkopien = Anzahlkopien(zeileVorlagen[0], "AUFTRAGSKOPIE_FUER_EB");

            AngebotskopieFuerDALRARIX = new SchriftstueckVorlagennameUndAnzahlkopien();
            AngebotskopieFuerDALRARIX.Anzahlkopien = Anzahlkopien(zeileVorlagen[0], "AUFTRAGSKOPIE_FUER_DALRARIX");

            #endregion

            #region Dateinamen für Arbeitsaufträge

            // These properties are assigned only when the field is filled, so on a reused instance
            // an earlier template name survives an empty field.
            if (Allgemein.NVL(zeileVorlagen[0]["ARBEITSAUFTRAG_HA"].ToString(), "xxx") != "xxx")
            {
                NameVorlageArbeitsauftagHA = new FileInfo(zeileVorlagen[0]["ARBEITSAUFTRAG_HA"].ToString());
            }

            if (Allgemein.NVL(zeileVorlagen[0]["ARBEITSAUFTRAG_IB"].ToString(), "xxx") != "xxx")
            {
                NameVorlageArbeitsauftagIB = new FileInfo(zeileVorlagen[0]["ARBEITSAUFTRAG_IB"].ToString());

                // The IB copy count is read only when an IB template exists; a non-numeric value
                // makes Convert.ToInt16 throw.
                AnzahlKopienArbeitsaufträgeIB = Convert.ToInt16(Allgemein.NVL(zeileVorlagen[0]["ARBEITSAUFTRAG_IB_KOPIEN"].ToString(), "0"));
            }

            #endregion

            #region Dateinamen auf das weiterspeichern "mappen" und Pfad auf Temp richten

            // Passes this instance, so the properties set above are the ones InitialisiereVorlagen
            // reads.
            InitialisiereVorlagen(this, dokumententyp, gewgas);

            #endregion

            #endregion

            return true;//Bis hierher alles okay
        }

        public String TempPfad { get { return Path.GetTempPath(); } }

        public List<FileInfo[]> Vorlagenvonnach
        {
            get { return _vorlagenvonnach; }
        }

        /// <summary>
        /// Clears and refills _vorlagenvonnach on every call. Type 1 gives cover letter and offer,
        /// type 2 work orders, type 3 the order confirmation with an optional forwarding letter,
        /// and type 4 the order confirmation plus work orders.
        /// </summary>
        public void InitialisiereVorlagen(Schriftstuecke schriftstParas, int dokumententyp, GewerkGas gewgas)//Initialisiert die Angebotsvorlagen. je nach bedarf auch für die Auftragsbestätigung und die Arbeitsaufträge
        {
            if (TempPfad != null)
            {
                _wurdeInitialisiert = true;
                _vorlagenpfad_angebote = "..\\..\\..\\Projekte\\LORBEVEL\\cvUDV\\Vorlagen\\DALRARIX_Waermeatlas\\DALRARIX_Angebot\\";
                _vorlagenpfad_arbeitsaufträge = "..\\..\\..\\Projekte\\LORBEVEL\\cvUDV\\Vorlagen\\DALRARIX_Waermeatlas\\DALRARIX_Arbeitsaufträge\\";
                _vorlagenvonnach = new List<FileInfo[]>();

                // A cover letter is added only for types other than 2, 3 and 4.
                if (dokumententyp != 3 && dokumententyp != 2 && dokumententyp != 4)
                {
                    // A forwarding letter replaces the plain cover letter when the correspondence
                    // partner differs from the contract partner and a forwarding template exists;
                    // otherwise NameVorlageAnschreiben must not be null.
                    if (gewgas.GewerksdatenGas.Gewerksdatenliste["Schriftverkehr"].Wert_original != gewgas.GewerksdatenGas.Gewerksdatenliste["Vertragspartner"].Wert_original && schriftstParas.NameVorlageAnschreibenWeiterleitung != null)
                    {
                        _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_angebote + NameVorlageAnschreibenWeiterleitung.Name), new FileInfo(TempPfad + NameVorlageAnschreibenWeiterleitung.Name) });
                    }
                    else
                    {
                        _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_angebote + NameVorlageAnschreiben.Name), new FileInfo(TempPfad + NameVorlageAnschreiben.Name) });
                    }
                }

                if (dokumententyp == 3) // Auftragsbestätigung
                {
                    if (gewgas.GewerksdatenGas.Gewerksdatenliste["Schriftverkehr"].Wert_original != gewgas.GewerksdatenGas.Gewerksdatenliste["Vertragspartner"].Wert_original && schriftstParas.NameVorlageAnschreibenWeiterleitung != null && schriftstParas.NameVorlageAnschreibenWeiterleitung_Auftragsbestätigung != null)
                    {
                        // Runs only when both the plain forwarding template and
                        // VORLAGE_WEITERL_AUFTRBEST_BH have been filled.
                        _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_angebote + NameVorlageAnschreibenWeiterleitung_Auftragsbestätigung.Name),
                                                                  new FileInfo(TempPfad + NameVorlageAnschreibenWeiterleitung_Auftragsbestätigung.Name) });
                    }
                }

                // The offer is added only for type 1, together with any enabled copies.
                if (schriftstParas.NameVorlageAngebot != null && dokumententyp == 1)
                {
                    FuegeKopienZuSchriftstueckHinzu(schriftstParas, new FileInfo(_vorlagenpfad_angebote + Regex.Replace(NameVorlageAngebot.Name, "\\.docx", ".docx")),
                                                         new FileInfo(TempPfad + Regex.Replace(NameVorlageAngebot.Name, "\\.docx", ".docx")));
                }

                if (dokumententyp == 3 || dokumententyp == 4)
                {
                    // The target gets the suffix "_DALRARIX", e.g. "AB.docx" becomes "AB_DALRARIX.docx" in
                    // the temp folder. NameAuftragsbestätigung must not be null here.
                    _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_angebote + NameAuftragsbestätigung.Name),
                        new FileInfo(TempPfad + Regex.Replace(NameAuftragsbestätigung.Name,"\\.docx", "_DALRARIX.docx")) });
                }

                // Types 2 and 4 add work orders from the separate work order folder.
                if (dokumententyp == 2 || dokumententyp == 4)
                {
                    if (schriftstParas.NameVorlageArbeitsauftagHA != null)
                    {
                        // The same work order template is produced twice, once with the suffix
                        // "_DALRARIX" and once with "_Fremdfirma".
                        _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_arbeitsaufträge + NameVorlageArbeitsauftagHA.Name), new FileInfo(TempPfad + Regex.Replace(NameVorlageArbeitsauftagHA.Name, "\\.docx", "_DALRARIX.docx")) });
                        _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_arbeitsaufträge + NameVorlageArbeitsauftagHA.Name), new FileInfo(TempPfad + Regex.Replace(NameVorlageArbeitsauftagHA.Name, "\\.docx", "_Fremdfirma.docx")) });
                    }

                    if (schriftstParas.NameVorlageArbeitsauftagIB != null)
                    {
                        // One pair per copy with a numbered target: a count of 2 for "IB.docx"
                        // gives "IB_1.docx" and "IB_2.docx"; a count of 0 adds none.
                        for (int i = 1; i <= AnzahlKopienArbeitsaufträgeIB; i++)
                        {
                            _vorlagenvonnach.Add(new FileInfo[] { new FileInfo(_vorlagenpfad_arbeitsaufträge + Regex.Replace(NameVorlageArbeitsauftagIB.Name, "\\.docx", ".docx")), new FileInfo(TempPfad + Regex.Replace(NameVorlageArbeitsauftagIB.Name, "\\.docx", "_" + i + ".docx")) });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the offer pair first, then one pair each for the DALRARIX and EBT copies when enabled.
        /// AngebotskopieFuerDALRARIX and AngebotskopieFuerDALRARIX_EBT must be set beforehand, or this
        /// throws.
        /// </summary>
        private void FuegeKopienZuSchriftstueckHinzu(Schriftstuecke schriftstparas, FileInfo vonwelcherDatei, FileInfo nachwelcherDatei)
        {
            // The original pair goes first, so later pairs for copies follow it in the list.
            _vorlagenvonnach.Add(new FileInfo[] { vonwelcherDatei, nachwelcherDatei });

            // Only a value of exactly 1 adds a DALRARIX copy; 0, 2 or higher add none.
            if (schriftstparas.AngebotskopieFuerDALRARIX.Anzahlkopien == 1)
            {
                // Removes the extension so a suffix can be inserted, e.g. "Angebot.docx" becomes
                // "Angebot_Kopie_DALRARIX.docx" next to the template.
                String k = Regex.Replace(vonwelcherDatei.FullName, vonwelcherDatei.Extension, "");
                FileInfo dateiKopie = new FileInfo(k + "_Kopie_DALRARIX" + vonwelcherDatei.Extension);

                // Writes a real copy into the template folder, overwriting any earlier copy, so
                // the pair's source file exists on disk.
                File.Copy(vonwelcherDatei.FullName, dateiKopie.FullName, true);

                _vorlagenvonnach.Add(new FileInfo[] { dateiKopie, new FileInfo(Regex.Replace(nachwelcherDatei.FullName, nachwelcherDatei.Extension, "") + "_Kopie_DALRARIX" + nachwelcherDatei.Extension) });
            }

            if (schriftstparas.AngebotskopieFuerDALRARIX_EBT.Anzahlkopien == 1)
            {
                String k = Regex.Replace(vonwelcherDatei.FullName, vonwelcherDatei.Extension, "");
                FileInfo dateiKopie = new FileInfo(k + "_Kopie_EBT" + vonwelcherDatei.Extension);

                File.Copy(vonwelcherDatei.FullName, dateiKopie.FullName, true);

                _vorlagenvonnach.Add(new FileInfo[] { dateiKopie, new FileInfo(Regex.Replace(nachwelcherDatei.FullName, nachwelcherDatei.Extension, "") + "_Kopie_EBT" + nachwelcherDatei.Extension) });
            }
        }

        /// <summary>
        /// Returns null when the field's NVL result is "xxx", so callers test for null instead of
        /// an empty name; an unknown column name makes the DataRow indexer throw.
        /// </summary>
        private FileInfo BedingtesErstellenDerDateiInfo(DataRow zeile, String VorlagenfeldnameInOracle)
        {
            FileInfo rückgabe = null;
            if (Allgemein.NVL(zeile[VorlagenfeldnameInOracle].ToString(), "xxx") != "xxx")
            {
                rückgabe = new FileInfo(zeile[VorlagenfeldnameInOracle].ToString());
            }

            return rückgabe;
        }

        private int Anzahlkopien(DataRow zeile, String JaNeinFeldnameInOracle)
        {
            // NVL with "0" means an empty field counts as no copies; non-numeric text throws and
            // values above 32767 overflow Int16.
            return Convert.ToInt16(Allgemein.NVL(zeile[JaNeinFeldnameInOracle].ToString(), "0"));
        }

        private static String SqlText(object wert)
        {
            // Doubles each single quote so the value stays inside an SQL string literal, e.g.
            // "a'b" becomes "a''b"; null becomes an empty string.
            return Convert.ToString(wert).Replace("'", "''");
        }
    }
}
