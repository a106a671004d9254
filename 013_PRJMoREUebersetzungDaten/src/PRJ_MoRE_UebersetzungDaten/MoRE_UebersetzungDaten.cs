/*
 * Checks and then translates the text content of a PostgreSQL customer schema from its current
 * language into a requested one. Haupt picks the customer from the working directory and opens
 * connections through mdb and postgres. It reads the current language, runs ten check queries and
 * sorts their rows into error, warning and translation records via TabelleZuDatensatzliste. Error
 * and warning records are deduplicated and written to Excel, and translation only runs when there
 * are no errors, scharfgeschaltet is 1 and any warnings are confirmed. uebersetze then disables
 * the schema's triggers, runs one UPDATE per translation record plus the language-marker update,
 * and enables the same triggers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using SYVELIO;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Threading;
using System.Runtime.CompilerServices;
using static SYVELIO.Datenbankfunktionen;
using Uebersetzung_Dokumentation;

namespace PRJ_MoRE_UebersetzungDaten
{
    public static class MoRE_UebersetzungDaten
    {
        /// <summary>
        /// Returns false only on early aborts: unknown directory, refused ZENTERIX run, failed
        /// connection or query, or source equal to target language. Every path that reaches the end
        /// returns true, whether or not the translation ran or succeeded. sprachenach is a code
        /// such as _de; scharfgeschaltet 1 allows translating, while other values limit the run to
        /// checks and Excel reports.
        /// </summary>
        public static bool Haupt(string sprachenach, int scharfgeschaltet)
        {
            // Übersetzung der Datenbank mittels SQL-Script in entspr. andere Sprache 
            string argprojekt = System.Text.RegularExpressions.Regex.Match(Environment.CurrentDirectory.ToUpper(), @"(ZENTERIX$|JALRANOR$|WELVENOR$|UBAENGL$)").ToString() ?? ""; // Liste um Kunden mit "Sonderübersetzung" zu erweitern
            // Only ZENTERIX maps to a different schema name; pgkunde is used solely to fill the
            // placeholder in the trigger query inside uebersetze.
            string pgkunde = argprojekt == "ZENTERIX" ? "dalvivan_stoffstrommodell" : argprojekt;

            // ZENTERIX may be checked but not translated: with scharfgeschaltet 1 the run stops
            // before any connection is opened.
            if (argprojekt == "ZENTERIX" && scharfgeschaltet == 1)
            {
                MeldungsFenster.Zeigen("Achtung, das ZENTERIX-Datenbankschema dalvivan-stoffstrommodell soll übersetzt werden!\r\nDies ist aktuell nicht vorgesehen!");
                return false;
            }
            if (argprojekt == "")
            {
                MeldungsFenster.Zeigen("Für diese Datenbank ist noch keine Übersetzung vorgesehen - bitte von SYVELIO freischalten lassen!\r\n(Ausführungsverzeichnis ist " + Environment.CurrentDirectory.ToUpper() + ")");
                return false;
            }

            // mdb is built from the project name and supplies both the postgres connection string
            // and, later in uebersetze, the trigger query from T_Allgemeine_Parameter.
            var StatusMDb = new mdb(argprojekt);

            var StatusPrg = new Uebersetzungseinstellungen();
            Application.EnableVisualStyles();

            InfoBox_WarnFehlerliste infoBoxVorbereitung = new InfoBox_WarnFehlerliste();
            infoBoxVorbereitung.UseWaitCursor = true;
            infoBoxVorbereitung.Visible = true;
            // dmmy_sender and dmmy_e only fill the event-handler-shaped parameters of
            // InfoText_aktualisieren; they carry no data.
            var dmmy_sender = new object();
            var dmmy_e = new EventArgs();
            StatusPrg.sprache_nach = sprachenach;
            StatusPrg.scharf = scharfgeschaltet;
            // Must run after sprache_nach is set, because it derives sprache_nach_lang from that
            // code.
            StatusPrg.setze_Sprache_nach_lang();
            
            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Datenbankverbindung wird hergestellt");
            string vkp = StatusMDb.HoleVerbindungsstring("postgres");
            var pgUDV = new postgres(vkp, "MoRE_ÜbersetzungDaten.txt");

            // The postgres wrapper reports a failed connection through text in Ausstatus, which is
            // checked here instead of catching an exception.
            if (pgUDV.Ausstatus.Contains("FEHLER"))
            {
                MeldungsFenster.Zeigen("gescheiterter postgres-Verbindungsversuch\n... Abbruch ...\n");
                return false;
            }
           
            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Datenbankverbindung erfolgreich hergestellt");
            // bestimmung der von- Sprache:
            
            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Aktuelle Sprache wird ermittelt");
            // The result is stored in AbfragenDict under AktuelleSprache, keyed by the
            // AKTUELLE_SPRACHE value; Status becomes false on failure.
            pgUDV.Abfrage("AktuelleSprache", "SELECT DISTINCT AKTUELLE_SPRACHE FROM UEBERSETZUNG.T_AKTUELLE_SPRACHE", "AKTUELLE_SPRACHE");
            if (!pgUDV.Status)
            {
                BeendenUndAufräumenMitMeldung(infoBoxVorbereitung, pgUDV.AbschlussmeldungenBeiAbbruch(), pgUDV, StatusMDb);
                return false;
            } 

            // Takes the first row's first column. An empty T_AKTUELLE_SPRACHE makes First throw,
            // and with several distinct rows only the first is used. The code, e.g. _de, later
            // selects the column sprache_de in every check row.
            StatusPrg.sprache_von = pgUDV.AbfragenDict["AktuelleSprache"].First().Value.Values.First();

            // Nothing to translate, so the run closes everything with an empty message.
            if (StatusPrg.sprache_von == StatusPrg.sprache_nach)
            {
                BeendenUndAufräumenMitMeldung(infoBoxVorbereitung, "", pgUDV, StatusMDb);
                return false;
            }

            string sprache_von_groß = "";
            // Used only for the progress text; codes other than _de and _eng leave it empty.
            switch (StatusPrg.sprache_von)
            {
                case "_de":
                    sprache_von_groß = "deutsch";
                    break;
                case "_eng":
                    sprache_von_groß = "englisch";
                    break;

            }

            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Aktuelle Sprache ist " + sprache_von_groß);

            // The loop below reads SuF[0] to SuF[9], so this set must provide at least ten
            // entries. Each entry carries a query in Script and a case label in
            // Fallunterscheidungen.
            var FehlerIgnorierliste = new FehlerWarnScripte(StatusPrg, 9);
            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Daten werden blockweise eingelesen .... bitte warten.");
            
            // Each result is stored as Liste_0 to Liste_9, keyed by ID. A failed query aborts the
            // run only when one of its messages mentions NamePrimärschlüsselspalte; other failures
            // do not stop the loop.
            for (int i = 0; i <= 9; i++)
            {
                pgUDV.Abfrage("Liste_" + i, FehlerIgnorierliste.SuF[i].Script, "ID");
            
                if (pgUDV.Status == false)
                {
                    foreach (var eintrag in pgUDV.Meldungsliste)
                    {
                        if (eintrag.Meldung_Text.Contains("NamePrimärschlüsselspalte"))
                        {
                            //Beenden wenn Datensätze nicht korrekt abgearbeitet worden sind
                            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Fehler beim Einlesen der Liste 'Liste_" + i);
                            pgUDV.Meldungsliste.Clear();
                            // The collected messages are replaced by one event naming the list and
                            // its script, so the abort dialog shows just this error.
                            pgUDV.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler beim Einlesen der Liste 'Liste_" + i + "\r\n mit Schlüsselspalte \r\n   ID\r\n und Script \r\n  " + FehlerIgnorierliste.SuF[i].Script, true, true, 1));
                            BeendenUndAufräumenMitMeldung(infoBoxVorbereitung, pgUDV.AbschlussmeldungenBeiAbbruch(), pgUDV, StatusMDb);
                            return false;
                        }
                    }
                } 
            }
            // Three buckets filled from the stored results: translation records, errors and
            // warnings.
            var Sprachtabelle = new List<Datensatz>();

            var Fehlerliste = new List<Datensatz>();
            var Warnliste = new List<Datensatz>();
            #region Daten_einlesen
            // Every stored result is visited, including AktuelleSprache, which matches none of the
            // branches. Lists 1, 3, 6 and 8 become errors, lists 2, 4, 5 and 7 warnings, and list
            // 9 the translation records; Liste_0 goes into none of them.
            foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, string>>> Abfrage in pgUDV.AbfragenDict)
            {
                if (Abfrage.Key.Contains("Liste_1") || Abfrage.Key.Contains("Liste_3") || Abfrage.Key.Contains("Liste_6") || Abfrage.Key.Contains("Liste_8"))
                {
                    // "^Liste_(\d+)$" liefert die Nummer der Liste, z. B. Liste_1 wird zu 1
                    Fehlerliste.AddRange(TabelleZuDatensatzliste(Abfrage, StatusPrg, "Fehler > " + FehlerIgnorierliste.SuF[Convert.ToInt32(Regex.Replace(Abfrage.Key, "^Liste_(\\d+)$", "$1"))].Fallunterscheidungen));
                }
                if (Abfrage.Key.Contains("Liste_2") || Abfrage.Key.Contains("Liste_4") || Abfrage.Key.Contains("Liste_5") || Abfrage.Key.Contains("Liste_7"))
                {
                    Warnliste.AddRange(TabelleZuDatensatzliste(Abfrage, StatusPrg, "Warnung > " + FehlerIgnorierliste.SuF[Convert.ToInt32(Regex.Replace(Abfrage.Key, "^Liste_(\\d+)$", "$1"))].Fallunterscheidungen));
                    
                }
                if (Abfrage.Key.Contains("Liste_9"))
                {
                    // Translation records carry the fixed label Übersetzung and are not
                    // deduplicated.
                    Sprachtabelle.AddRange(TabelleZuDatensatzliste(Abfrage, StatusPrg, "Übersetzung"));
                }
            }
            #endregion

            // Duplikate entfernen
            var Warnliste_redu = Warnliste.GroupBy(c => new { c.tabelle, c.spalte, c.ars, c.ss1, c.ss2, c.LfdNr, c.Fehler_Warn_Fall}).Select(grp => grp.First());
            // Records equal in all seven key fields collapse to the first one seen. Rows from
            // different lists stay apart whenever their Fehler_Warn_Fall labels differ. E.g. the
            // same table, column and texts reported twice by Liste_2 yields one warning.
            var Fehlerliste_redu = Fehlerliste.GroupBy(c => new { c.tabelle, c.spalte, c.ars, c.ss1, c.ss2, c.LfdNr, c.Fehler_Warn_Fall}).Select(grp => grp.First());

            // The grouped sequences are copied into lists so that Count and the Excel writer work
            // on a fixed set.
            List<Datensatz> Warnliste2 = new List<Datensatz>();
            List<Datensatz> Fehlerliste2 = new List<Datensatz>();

            foreach (var o in Warnliste_redu)
            {
                Warnliste2.Add(o);
            }
            foreach (var o in Fehlerliste_redu)
            {
                Fehlerliste2.Add(o);
            }

            #region Excel- und InfoBox-Verarbeitung Start

            infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Daten wurden blockweise eingelesen .... bitte warten.");

            Thread.Sleep(200);
            // Any error blocks translation regardless of scharf; only the wording of the notice
            // depends on it.
            if (Fehlerliste2.Count() > 0)
            {
                if (StatusPrg.scharf == 1)
                {
                    MeldungsFenster.Zeigen("Übersetzung von " + StatusPrg.sprache_von + " nach " + StatusPrg.sprache_nach + " kann NICHT ausgeführt werden!\n(Fehlerliste wird ausgegeben, enthält " + Fehlerliste2.Count() + " Datensätze)");
                    Console.WriteLine("Übersetzung von " + StatusPrg.sprache_von + " nach " + StatusPrg.sprache_nach + " kann NICHT ausgeführt werden!\n(Fehlerliste wird ausgegeben, enthält " + Fehlerliste2.Count() + " Datensätze)");
                }
                else
                {
                    MeldungsFenster.Zeigen("Übersetzung wird NICHT ausgeführt.\nFehlerliste wird ausgegeben, enthält " + Fehlerliste2.Count() + " Datensätze");
                    Console.WriteLine("Übersetzung wird NICHT ausgeführt.\nFehlerliste wird ausgegeben, enthält " + Fehlerliste2.Count() + " Datensätze");
                }
                        
                infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e,"Fehlermeldungen werden geschrieben .... bitte warten!");
                
                // Each export uses its own xlsVorgaenge. xlsLegeExcelVorlageAn creates the file
                // from the named template, and its Exceldateiname is then passed to the writer.
                var xlk = new xlsVorgaenge();
                xlk.xlk = xlk.xlsLegeExcelVorlageAn(StatusPrg, "Fehler");
                xlk.SchreibeListeNachExcel(StatusPrg, Fehlerliste2, 1, xlk.xlk.Exceldateiname);

                infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e,"Schreiben der Fehlermeldungen beendet!");
            }
            else
            {
            }
            #region WarnungenAlt
            // Warnings are exported whenever present, also when errors have already blocked the
            // run.
            if (Warnliste2.Count() > 0)
            {
                MeldungsFenster.Zeigen("Es wurden Warnmeldungen gefunden.\nWarnliste wird ausgegeben, enthält "+Warnliste2.Count()+" Datensätze.Falls vorherige Warnliste noch geöffnet ist, bitte schliessen.");
                    
                infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e,"Warnmeldungen werden geschrieben .... bitte warten!");
                
                var xlk = new xlsVorgaenge();
                xlk.xlk = xlk.xlsLegeExcelVorlageAn(StatusPrg, "Warn");
                xlk.SchreibeListeNachExcel(StatusPrg, Warnliste2, 1, xlk.xlk.Exceldateiname);

                infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e,"Schreiben der Warnmeldungen beendet!");
                infoBoxVorbereitung.TopMost = false;
            }
            else
            {
            }
            #endregion
            // hier wird abgebrochen wenn eine Fehlerliste existiert ... 

            if (Fehlerliste2.Count() == 0)
            {
                // Reset first; it becomes true only when there are no warnings or when the user
                // confirms translating despite them.
                StatusPrg.IgnoriereWarnliste = false;
                // With scharf other than 1, the checks and exports are all that happens.
                if (StatusPrg.scharf == 1)
                {
                    if (Warnliste2.Count() == 0)
                    {
                        MeldungsFenster.Zeigen("Keine Fehler- und Warnmeldungen.\nÜbersetzung wird gestartet");
                        StatusPrg.IgnoriereWarnliste = true;
                    }
                    else if (Warnliste2.Count() > 0)
                    {
                        // ShowDialog blocks until the dialog closes, and its uebersetzen_ja_nein
                        // answer decides whether to proceed.
                        UebersetzenTrotzWarnungen frmueberUDO = new UebersetzenTrotzWarnungen();
                        frmueberUDO.AnzahlDerWarnungen = Warnliste2.Count();
                        frmueberUDO.ShowDialog();
                        frmueberUDO.TopMost = true; 
                        StatusPrg.IgnoriereWarnliste = frmueberUDO.uebersetzen_ja_nein;
                    }
                    else { }

                    // The translation only starts when scharf is 1 and there are no warnings or
                    // the warnings were accepted.
                    if (StatusPrg.scharf == 1 && StatusPrg.IgnoriereWarnliste)
                    {
                        infoBoxVorbereitung.TopMost = true;
                        infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "!!! Trigger werden deaktiviert !!!");
                        infoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "!!! Übersetzung beginnt !!!");

                        // Hauptaufruf
                        bool UebersetzungErfolgreich = uebersetze(Sprachtabelle, StatusPrg, pgUDV, infoBoxVorbereitung, pgkunde, StatusMDb);

                        // uebersetze calls Schreibe on its own paths. On success this branch adds
                        // one more event and calls Schreibe again; the failure branch adds its
                        // event and shows the message.
                        if (UebersetzungErfolgreich)
                        {
                            infoBoxVorbereitung.Close();
                            infoBoxVorbereitung.Dispose();
                            pgUDV.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Übersetzung erfolgreich ausgeführt", false, true, 1));
                            pgUDV.Schreibe();
                            MeldungsFenster.Zeigen("Übersetzung wurde durchgeführt.\n" +
                                                   "Programm ist beendet.\n" +
                                                   "\n" +
                                                   "Bitte verwenden Sie ab sofort die UDV-Verknüpfung in der neuen Sprache.");
                        }
                        else
                        {
                            infoBoxVorbereitung.Close();
                            infoBoxVorbereitung.Dispose();
                            pgUDV.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Übersetzung konnte wegen Fehler nicht durchgeführt werden.\n" +
                                                                                  "Programm ist beendet.", false, true, 1));
                            MeldungsFenster.Zeigen("Übersetzung konnte wegen Fehler (siehe letzter Eintrag in Protokolldatei) \n" +
                                                       "nicht durchgeführt werden.\n" +
                                                       "Programm ist beendet.");
                        }

                    }
                    else
                    {
                        // The user declined in the warning dialog, so the run is logged and ends
                        // without changes.
                        infoBoxVorbereitung.Close();
                        infoBoxVorbereitung.Dispose();
                        pgUDV.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Programm ohne Übersetzung beendet.", false, true, 1));
                        pgUDV.Schreibe();
                        MeldungsFenster.Zeigen("Programm ohne Übersetzung beendet.");
                    }
                }
                else
                {
                    infoBoxVorbereitung.Close();
                    infoBoxVorbereitung.Dispose();
                    MeldungsFenster.Zeigen("Programm ohne Übersetzung beendet.");
                }
            }
            else
            {
                // Error case: the log is written and the run ends without translating.
                infoBoxVorbereitung.Close();
                infoBoxVorbereitung.Dispose();
                pgUDV.Schreibe();
                MeldungsFenster.Zeigen("Programm ohne Übersetzung beendet.");
            }
            // Datenanbindung beenden
            pgUDV.VerbSchliessen();
            // Both connections are closed on every path that reaches this point. Aborts after the
            // connection exists close them in BeendenUndAufräumenMitMeldung instead.
            StatusMDb.VerbSchliessen();
            return true;

            #endregion Excel- und InfoBox-Verarbeitung Ende
        }

        /// <summary>
        /// Shared exit for aborts once the postgres connection exists. It closes and disposes the
        /// info box, shows abbruchmeldung (possibly empty) and closes both connections. The caller
        /// still returns false itself.
        /// </summary>
        private static void BeendenUndAufräumenMitMeldung(InfoBox_WarnFehlerliste infoBoxVorbereitung, string abbruchmeldung, postgres pgres, mdb mdb)
        {
            infoBoxVorbereitung.Close();
            infoBoxVorbereitung.Dispose();

            MeldungsFenster.Zeigen(abbruchmeldung);

            pgres.VerbSchliessen();
            mdb.VerbSchliessen();
        }

        /// <summary>
        /// Turns one stored query result into Datensatz records labelled with FehlerOderWarnung.
        /// Each row needs the columns tabelle, spalte, ars and sprache plus each language code;
        /// e.g. translating _de to _eng reads sprache_de and sprache_eng. A missing column throws
        /// KeyNotFoundException.
        /// </summary>
        private static List<Datensatz> TabelleZuDatensatzliste(KeyValuePair<string, Dictionary<string, Dictionary<string, string>>> Abfrage, Uebersetzungseinstellungen uepar, string FehlerOderWarnung)
        {
            var Liste = new List<Datensatz>();
            Datensatz addieren;
            Console.WriteLine(Abfrage.Key + ": tabelle: " + Abfrage.Key);

            // The row's ID key is not copied; LfdNr keeps its default value.
            foreach (Dictionary<string, string> zeile in Abfrage.Value.Values)
            {
                addieren = new Datensatz();

                addieren.tabelle = zeile["tabelle"];
                addieren.spalte = zeile["spalte"];
                addieren.ars = zeile["ars"];
                addieren.ss1 = zeile["sprache" + uepar.sprache_von];
                addieren.ss2 = zeile["sprache" + uepar.sprache_nach];

                // ars, ss1 and ss2 go through txtErsetzeEinzelnesHochkommaMitDoppeltem before
                // Übersetzungsscript places ss1 and ss2 inside SQL string literals.
                addieren.ars = Uebersetzung_Dokumentation.txtVorgaenge.txtErsetzeEinzelnesHochkommaMitDoppeltem(addieren.ars);
                addieren.ss1 = Uebersetzung_Dokumentation.txtVorgaenge.txtErsetzeEinzelnesHochkommaMitDoppeltem(addieren.ss1);
                addieren.ss2 = Uebersetzung_Dokumentation.txtVorgaenge.txtErsetzeEinzelnesHochkommaMitDoppeltem(addieren.ss2);

                addieren.Fehler_Warn_Fall = FehlerOderWarnung;

                Liste.Add(addieren);

            }

            return Liste;
        }

        /// <summary>
        /// Applies the translation records in a fixed order. First the trigger list is fetched and
        /// every listed trigger disabled. Then all UPDATEs and the language-marker update run, and
        /// finally the same triggers are enabled again. Returns false if the trigger SQL cannot be
        /// read, the trigger query fails or finds nothing, disabling fails, the updates fail, or
        /// re-enabling fails; in the last case the updates already stand.
        /// </summary>
        public static bool uebersetze(List<Datensatz> Sprachtabelle, Uebersetzungseinstellungen uepar, postgres postgress, InfoBox_WarnFehlerliste InfoBoxVorbereitung, string pgKunde, mdb MDB)
        {
            var dmmy_sender = new object();
            var dmmy_e = new EventArgs();
            string triggerAbfrage = "";
            InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Trigger werden deaktiviert...");


            List<String> triggerlist = new List<String>();
            // Keyed by Name, so the value is read as AbfragenDict[Trigger][Übersetzung >
            // Trigger][Wert]. A missing parameter row shows up as an exception in the try block
            // below.
            MDB.Abfrage("Trigger", "SELECT Wert, Name From T_Allgemeine_Parameter WHERE Name = 'Übersetzung > Trigger'", "Name");

            try
            {
                triggerAbfrage = MDB.AbfragenDict["Trigger"]["Übersetzung > Trigger"]["Wert"];
                // The stored SQL contains the placeholder HIERDENDATENBANKNAMENERSETZEN, which is
                // replaced by the lower-cased pgKunde; e.g. WELVENOR becomes welvenor.
                triggerAbfrage = System.Text.RegularExpressions.Regex.Replace(triggerAbfrage, @"HIERDENDATENBANKNAMENERSETZEN", pgKunde.ToLower());
            
            }

            catch (Exception ex)
            {
                postgress.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Lesen des Trigger-SQLs aus T_Allgemeine_Parameter gescheitert!\r\n(Fehler 01)\r\n" + ex, true, true, 1));
                InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Übersetzung der Datenbank NICHT erfolgreich (Trigger wurden nicht gelesen)!!");
                postgress.Schreibe();
                return false; 
            }

            // Triggerliste einlesen und Trigger deaktivieren

            postgress.Abfrage("Triggerattribute", triggerAbfrage, "trigger_name");
            // Results are keyed by trigger_name, and each row must also supply schema and tabelle
            // for the ALTER statements.
            if (!postgress.Status)
            {
                MeldungsFenster.Zeigen(postgress.AbschlussmeldungenBeiAbbruch());
                postgress.Schreibe();
                postgress.connPostgres.Close();
                return false;
            }

            foreach (Dictionary<string, string> Eintrag in postgress.AbfragenDict["Triggerattribute"].Values)
            {
                // E.g. schema s, table t and trigger tr give ALTER TABLE s.t disable TRIGGER tr;
                triggerlist.Add("ALTER TABLE " + Eintrag["schema"] + "." + Eintrag["tabelle"] + " disable TRIGGER " + Eintrag["trigger_name"] + ";");
            }

            // Finding no trigger at all counts as an error and stops before anything is changed.
            if (postgress.AbfragenDict["Triggerattribute"].Values.Count() == 0)
            {
                postgress.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Programm-Abbruch!\r\n" +
                                                                          "Es wurden keine Trigger gefunden mit Befehl \r\n" +
                                                                          triggerAbfrage, true, true, 1)); 
                MeldungsFenster.Zeigen(postgress.AbschlussmeldungenBeiAbbruch());
                postgress.connPostgres.Close(); 
                return false;
            }

            // ScripteAusführen runs the statements in list order and signals failure through
            // Status.
            postgress.ScripteAusführen(triggerlist);

            if (!postgress.Status)
            {
                // Meldungsliste.Last() is read before the new event is added, so the message
                // appends the most recent existing entry.
                postgress.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler während der deaktivierung der Trigger" +
                                                                 "\n" +
                                                                 "Programmabbruch" +
                                                                 "\n" +
                                                                 "\n" +
                                                                 postgress.connPostgres.Database + "\r\n" +
                                                                 postgress.Meldungsliste.Last(),
                        true, true, 2));
                InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Übersetzung der Datenbank NICHT erfolgreich!!");
                postgress.Schreibe();
                return false;
            }
                
            InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Datenbank wird übersetzt...");
            List<String> scriptlist = new List<String>();
            // One UPDATE per translation record, in Sprachtabelle order.
            foreach (var zeile in Sprachtabelle)
            {
                scriptlist.Add(zeile.Übersetzungsscript);
            }
            // Appended last, after all text updates, so the next run reads sprache_nach as the
            // current language. Single quotes in the code are doubled for the SQL literal.
            scriptlist.Add("UPDATE UEBERSETZUNG.T_AKTUELLE_SPRACHE SET AKTUELLE_SPRACHE = '" + (uepar.sprache_nach ?? "").Replace("'", "''") + "'");

            // Built from the same trigger rows before the updates run, so the failure path below
            // can enable exactly the triggers that were disabled.
            List<String> triggerenablelist = new List<String>();
            foreach (var Eintrag in postgress.AbfragenDict["Triggerattribute"].Values)
            {
                triggerenablelist.Add("ALTER TABLE " + Eintrag["schema"] + "." + Eintrag["tabelle"] + " enable TRIGGER " + Eintrag["trigger_name"] + ";"); 
            }

            postgress.ScripteAusführen(scriptlist);
            if (!postgress.Status )
            {
                postgress.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler während der deaktivierung der Trigger" +
                                                                 "\n" +
                                                                 "Programmabbruch" +
                                                                 "\n" +
                                                                 "\n" +
                                                                 postgress.connPostgres.Database + "\r\n" +
                                                                 postgress.Meldungsliste.Last(),
                        true, true, 2));
                InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Übersetzung der Datenbank NICHT erfolgreich!!");
                // The connection is reopened through MDB before the triggers are enabled again;
                // the method returns false regardless of how that step ends.
                postgress.VerbWiederöffnen(MDB);
                postgress.ScripteAusführen(triggerenablelist);
                postgress.Schreibe();
                return false;
            }

            
                
            #region Trigger_wieder_einkompilieren (Ist auch mit leerer Liste ausführbar)

            InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e, "Trigger werden wieder aktiviert...");
            postgress.ScripteAusführen(triggerenablelist);

            // The text updates are already applied here, so false from this branch means the data
            // has changed while triggers may still be disabled.
            if (!postgress.Status )
            {
                postgress.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehlerwährend der aktivierung der Trigger" +
                                                                 "\n" +
                                                                 "Bisherige Änderungen können nicht rückgängig gemacht werden!" +
                                                                 "\n" +
                                                                 "\n" +
                                                                 postgress.connPostgres.Database + "\r\n" +
                                                                 postgress.Meldungsliste.Last(),
                        true, true, 2));
                InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e,"Übersetzung der Datenbank erfolgreich, Trigger sind aber nicht wieder aktiviert worden!!");
                postgress.Schreibe();
                return false;
            }

            postgress.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Übersetzung der Datenbank erfolgreich ausgeführt.", false, true, 2));
            InfoBoxVorbereitung.InfoText_aktualisieren(dmmy_sender, dmmy_e,"Übersetzung der Datenbank erfolgreich ausgeführt.");
            postgress.Schreibe();
            return true;
            #endregion

        }
    }
}
