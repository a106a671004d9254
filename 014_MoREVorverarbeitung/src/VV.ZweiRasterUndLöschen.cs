/*
 * Combines two raster data packages into a new one, shows end-of-run messages, and deletes data
 * packages or results through SQL templates read from Mdb. Raster_Rechner_2_Raster reads both
 * packages' names, output paths, units and SRIDs with a preparatory query and asks the user for a
 * formula in a dialog. It then runs a templated script that fills the new package's raster table,
 * and records each derived artefact (raster table, TIFF table, TIFF file, geometry table) with
 * statistics, metadata and a method tag. RasterMergen_2_Raster shares the same preparation but
 * requires equal units instead of a formula. Query results live in Dbpg.AbfragenDict under fixed
 * keys such as "eingangsdateninfos" and are read back by GUID, and _ausgabepfad is set by both
 * raster methods for the protocol file and the TIFF target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using PRJ_MoRE_Vorverarbeitung;
using PRJ_MoRE_Vorverarbeitung.Forms;
using SYVELIO;
using OSGeo.OGR;
using OSGeo.OSR;
using static SYVELIO.Protokollierung;

namespace MoRE.Vorverarbeitung
{
    public partial class VV
    {
        #region Rasterberechnung aus 2 Rastern
        /// <summary>
        /// Returns false on any failed step, and true on success and also when the user cancels or
        /// leaves the formula empty; meldlisteretour is the same list object as meldlisterein, so
        /// callers see every event appended here in their own list.
        /// </summary>
        public bool Raster_Rechner_2_Raster(string id_guid_datenpaket1, string id_guid_datenpaket2, List<Ereignis> meldlisterein, out List<Ereignis> meldlisteretour)
        {
            meldlisteretour = meldlisterein;

            meldlisteretour.Add(new Ereignis("Ü1", "Raster_Rechner_2_Raster"));
            Allgemein.Tabelle_oder_Datei abfrageobjekt;
            // endtag, sitzungsmeldung and datenpartbezeichner label every protocol entry and
            // message written below, e.g. the raster table entry is tagged
            // "pg_RasterDatensatz_neuberechnet".
            string endtag = "neuberechnet";
            string sitzungsmeldung = "Neuberechnung aus 2 Rastern";
            string datenpartbezeichner = "Neuberechnung";

            // The default name gets five hex characters of a new GUID: Guid.ToString() gives the
            // hyphenated form, and Substring(1, 5) takes characters 1 to 5 of its first
            // eight-digit block, e.g. "3f2a9c1e-..." gives "f2a9c".
            string   neuer_bezeichner = "RasterBerechnetAus2Rastern" + Guid.NewGuid().ToString().Substring(1, 5);
            // The "Vorab" template is the preparatory query; both GUIDs are put into it with
            // single quotes doubled so they stay inside SQL string literals.
            string   sql              = Mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster > Rasterrechner 2 Raster > Vorab"]["Wert"];
            sql = sql.Replace("PH_ID_GUID_DATENPAKET1", id_guid_datenpaket1.Replace("'", "''"));
            sql = sql.Replace("PH_ID_GUID_DATENPAKET2", id_guid_datenpaket2.Replace("'", "''"));

            // Results are stored under "eingangsdateninfos" and keyed by the dp_id_guid column,
            // which is why the next lines index the rows by the package GUIDs; a GUID without a
            // row throws KeyNotFoundException there.
            if (!Dbpg.Abfrage("eingangsdateninfos",sql,"dp_id_guid"))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                return false;
            }

            string bezeichner1 = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket1]["dpname"];
            string bezeichner2 = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket2]["dpname"];

            // Package 1's output path and package 2's are combined through NVL; only an empty
            // result stops the run, and the value is reused for the protocol path and the TIFF
            // target.
            _ausgabepfad = SYVELIO.Allgemein.NVL(Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket1]["ausgabepfad"], Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket2]["ausgabepfad"]);
            if (_ausgabepfad == "")
            {
                MeldungsFenster.Zeigen("Keines der beiden Datenpakete hat einen gültigen Ausgabepfad.\r\nBitte tragen Sie bei mindestens einem der Datenpakete einen Pfad zur Speicherung der Tiffdateien und des Protokolls ein.");
                meldlisteretour.Add(new Ereignis(true, "Keines der beiden Datenpakete hat einen gültigen Ausgabepfad."));
                meldlisteretour.Add(new Ereignis(false, "Datenpaket 1: "+ bezeichner1+"\r\nDatenpaket 2: "+ bezeichner2));
                // Even on this early exit the protocol gets a file, here a bare name relative to
                // the working directory.
                _impdatr.Prot.Protokolldatei = new FileInfo("Protokoll_RasterRechner2R.txt");
                return false;
            }
            // TrimEnd avoids a doubled backslash, e.g. "D:\Out\" and "D:\Out" both give
            // "D:\Out\Protokoll_RasterRechner2R.txt".
            _impdatr.Prot.Protokolldatei = new FileInfo(_ausgabepfad.TrimEnd('\\') + @"\Protokoll_RasterRechner2R.txt");

            // Frage nach der Berechnungsformel 
            Application.EnableVisualStyles();
            // The dialog shows both package names and hands back the formula, an optional name and
            // a cancel flag; ShowDialog blocks until the user closes it.
            var fa = new VV_Raster_Rasterrechner_2_Raster();
            fa.rasterbezeichner1 = bezeichner1;
            fa.rasterbezeichner2 = bezeichner2;
            fa.ShowDialog();
            fa.Dispose();

            // Ergebnisart prüfen
            if (fa.Abbruch)
            {
                meldlisteretour.Add(new Ereignis(true, "Der Benutzer hat den Vorgang abgebrochen."));
                // Cancelling returns true, so the caller does not treat it as a failure, while the
                // reason is still logged as an event flagged true.
                return true;
            }
            string faktor = fa.formel;
            if (faktor == "")
            {
                meldlisteretour.Add(new Ereignis(true, "Es wurden keine Formel eingegeben.\r\nDer Vorgang wird beendet."));
                return true;
            }

            // A user-given name replaces the default but still gets the five-character GUID
            // suffix, e.g. "Summe" becomes "Summe_f2a9c".
            if (fa.Bezeichner != "") { neuer_bezeichner = fa.Bezeichner + "_" + Guid.NewGuid().ToString().Substring(1, 5); }

            // Koordinatensystem prüfen 
            int iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets = 0;

            try
            {
                // The SRID comparison only runs when the query returned exactly two rows; if both
                // GUIDs are the same, the keyed result has one row and the check is skipped. The
                // try turns a missing srid column into an error event.
                if (Dbpg.AbfragenDict["eingangsdateninfos"].Count().Equals(2) && // zwei eingangsdaten sind vorhanden
                    Dbpg.AbfragenDict["eingangsdateninfos"].First().Value["srid"] != Dbpg.AbfragenDict["eingangsdateninfos"].Last().Value["srid"]
                    )
                {
                    // The message carries the preparatory SQL so the compared rows can be looked
                    // up by hand.
                    meldlisteretour.Add(new Ereignis(true, "Die Koordinatensysteme der beiden Rastern stimmen nicht überein!\r\nVorgang wird abgebrochen!" + "\r\n" + sql));
                    return false;
                }

            }
            catch (Exception)
            {
                meldlisteretour.Add(new Ereignis(true, "Die Koordinatensysteme der beiden Rastern können nicht ermittelt werden mit\r\n" + sql));
                return false;
            }


            // The first row's SRID is used for both inputs and the new package, which holds
            // because the two SRIDs were just found equal.
            iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets = Convert.ToInt32(Dbpg.AbfragenDict["eingangsdateninfos"].First().Value["srid"]);

            // Erstellung Datenpaket für neuberechnetes Raster
            Raster_Datenpaket rasterdp_neu     = new Raster_Datenpaket(neuer_bezeichner, null, "", _dbpg, _mdb, iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets,true);
            Raster_Datenpaket rasterdp1        = new Raster_Datenpaket("Raster1", id_guid_datenpaket1, "", _dbpg, _mdb, iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets, false);
            Raster_Datenpaket rasterdp2        = new Raster_Datenpaket("Raster2", id_guid_datenpaket2, "", _dbpg, _mdb, iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets, false);

            // Zurueck: Einheiten von den Eingangsdaten
            rasterdp1.Einheit = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket1]["einheit"];
            rasterdp2.Einheit = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket2]["einheit"];
            // Einheit_original keeps both input units side by side, e.g. "m bzw s".
            rasterdp_neu.Einheit_original = rasterdp1.Einheit + " bzw " + rasterdp2.Einheit;

            // Einheitenberechnung Formel
            var formel_einheit = faktor;
            formel_einheit     = formel_einheit.Replace("WERT1", "["+rasterdp1.Einheit + "]");
            formel_einheit     = formel_einheit.Replace("WERT2", "["+rasterdp2.Einheit + "]");
            rasterdp_neu.Einheit                 = formel_einheit;

            // Datenberechnung Formel
            faktor = faktor.Replace("WERT1", "[rast1.val] ");
            faktor = faktor.Replace("WERT2", "[rast2.val] ");
            sql = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster > Rasterrechner 2 Raster"]["Wert"];
            // Formula quotes are doubled like the GUIDs; PHIdGuidNEU receives the GUID of the new
            // package's raster table entry.
            sql = sql.Replace("PHFormel", faktor.Replace("'", "''"));
            sql = sql.Replace("PHIdGuid1", id_guid_datenpaket1.Replace("'", "''"));
            sql = sql.Replace("PHIdGuid2", id_guid_datenpaket2.Replace("'", "''"));
            sql = sql.Replace("PHIdGuidNEU", rasterdp_neu.PGRasterTabelle.IdGuid);

            // The final SQL goes into the event list as a non-error entry so the protocol shows
            // what ran.
            meldlisteretour.Add(new Ereignis(false, sql));

            if (!_dbpg.ScriptAusführen(sql))
            {
                meldlisteretour.AddRange(_dbpg.Meldungsliste);
                meldlisteretour.Add(new Ereignis(true, "Funktion " + sitzungsmeldung + " nicht erfolgreich!!"));
                return false;
            }
            meldlisteretour.Add(new Ereignis(false, "Funktion " + sitzungsmeldung + " erfolgreich ausgeführt'"));

            // P R O T O K O L L I E R U N G ----------
            abfrageobjekt = new Allgemein.Tabelle_oder_Datei(
                datenpartbezeichner,
                sitzungsmeldung + " mit identischem Grid; Formel: " + faktor,
                rasterdp_neu.PGRasterTabelle.IdGuid,
                rasterdp_neu.Id_Guid,
                "pg_RasterDatensatz_" + endtag,
                "",
                rasterdp_neu.PGRasterTabelle.NameKomplett,
                rasterdp_neu.Index,
                rasterdp_neu.Einheit_original,
                rasterdp_neu.Einheit
                );

            // The entry built above describes the new raster table; its INSERT script registers
            // that table for the new package, and a failure message includes the script text.
            if (!Dbpg.ScriptAusführen(abfrageobjekt.get_INSERT_Script()))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new Ereignis(true, "Funktion " + sitzungsmeldung + " nicht erfolgreich; " + datenpartbezeichner + " wurde durchgeführt, Ergebnis konnte aber nicht gespeichert werden mittels\r\n " + abfrageobjekt.get_INSERT_Script()));
                return false;
            }

            // Dbpg.Status is echoed to the console between the following steps as a trace.
            Console.WriteLine(Dbpg.Status);

            // P o s t G I S - R a s t e r - T a b e l l e -------------------
            Allgemein.ErfolgUndMeldungen ergebnis = rasterdp_neu.PGRasterTabelle.Aktualisiere_RasterStatistik(Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            Console.WriteLine(Dbpg.Status);

            ergebnis = rasterdp_neu.PGRasterTabelle.Aktualisiere_RasterMetadaten(Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            Console.WriteLine(Dbpg.Status);

            // UDV 
            if (!Allgemein.t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(rasterdp_neu.Bezeichner, "r", rasterdp_neu.srid.ToString(),
                                                                                          Ausgabepfad, new List<string> { rasterdp_neu.Id_Guid },
                                                                                          new List<string> { id_guid_datenpaket1, id_guid_datenpaket2 }, _mdb, Dbpg, out List<Ereignis> meldlistretour))
            {
                // The helper creates the package record for the new raster ("r", its SRID, the
                // output path) and links it to the two input GUIDs; its own events are only added
                // when it fails.
                meldlisteretour.AddRange(meldlistretour);
                return false;
            }

            Console.WriteLine(Dbpg.Status);

            // Exportieren der Tiffdatei aus der Tabelle
            var tiffdateiVerschneidungsergebnis = new FileInfo(_tiffExportPfadAufPGServer + "VV_Verschneidungsergebnis.tiff");

            // The TIFF is first written under a fixed name in the export directory on the PostGIS
            // server, then DateiUmspeichern transfers the file of that name into _ausgabepfad.
            ergebnis = rasterdp_neu.PGTiffTabelle.Schreibe_r_nach_tiff_und_tiffdatei(rasterdp_neu.PGRasterTabelle, tiffdateiVerschneidungsergebnis);
            if (!ergebnis.Status)
            {
                meldlisteretour.AddRange(ergebnis.Meldungen);
                return false;
            }

            if (!Allgemein.DateiUmspeichern(_tiffExportPfadAufPGServer, _ausgabepfad, tiffdateiVerschneidungsergebnis.Name, out List<Ereignis> rueckmeldungen, true))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new Ereignis(true, "DateiUmspeichern nicht erfolgreich; "+ _tiffExportPfadAufPGServer + " nach "+ _ausgabepfad));
                return false;
            }

            // PostGIS - Tiffateien - Tabelle ---------------

            // UDV-Abfragen

            // 1. Im Datenpaket ist eine Datenübertragung aus Rastertabelle nach geometrie erfolgt
            abfrageobjekt = new Allgemein.Tabelle_oder_Datei(
                datenpartbezeichner,
               "Datenübertragung aus Rastertabelle",
                rasterdp_neu.PGTiffTabelle.IdGuid,
                rasterdp_neu.Id_Guid,
                "pg_tiffTabelle_" + endtag,
                "",
                rasterdp_neu.PGTiffTabelle.NameKomplett,
                rasterdp_neu.Index,
                rasterdp_neu.Einheit_original,
                rasterdp_neu.Einheit
                );
            // Registers the TIFF table under the tag pg_tiffTabelle_neuberechnet with the table's
            // own IdGuid and full name.
            if (!Dbpg.ScriptAusführen(abfrageobjekt.get_INSERT_Script()))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new Ereignis(true, "Funktion " + sitzungsmeldung + " nicht erfolgreich; " + datenpartbezeichner + " wurde durchgeführt, Tiffdatei konnte aber nicht gespeichert werden mittels\r\n " + abfrageobjekt.get_INSERT_Script()));
                return false;
            }

            // 3b.) Im Datenpaket ist die Exportierung nach Tiffdatei erfolgt
            abfrageobjekt = new Allgemein.Tabelle_oder_Datei(
                datenpartbezeichner,
               "Export nach Tiffdatei",
                System.Guid.NewGuid().ToString(),
                rasterdp_neu.Id_Guid,
                "Tiffdatei_" + endtag,
                rasterdp_neu.TiffDatei.NameDatei,
                "",
                rasterdp_neu.Index,
                rasterdp_neu.Einheit_original,
                rasterdp_neu.Einheit
                );
            // The TIFF file entry gets a freshly generated GUID and the file name with an empty
            // table name, unlike the table entries, which reuse their table's IdGuid.
            if (!Dbpg.ScriptAusführen(abfrageobjekt.get_INSERT_Script()))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                meldlisteretour.Add(new Ereignis(true, "Funktion " + sitzungsmeldung + " nicht erfolgreich; " + datenpartbezeichner + " wurde durchgeführt, Tiffdatei konnte aber nicht gespeichert werden mittels\r\n " + abfrageobjekt.get_INSERT_Script()));
                return false;
            }

            // Kopieren der Metadaten

            ergebnis = rasterdp_neu.PGRasterTabelle.KopiereMetadatenNach(rasterdp_neu.PGTiffTabelle, Mdb);
            // Metadata and statistics are copied from the raster table to each target in turn,
            // TIFF table then TIFF file; each failure returns false at once, with earlier copies
            // left as they are.
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            ergebnis = rasterdp_neu.PGRasterTabelle.KopiereStatistikNach(rasterdp_neu.PGTiffTabelle, Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            ergebnis = rasterdp_neu.PGRasterTabelle.KopiereMetadatenNach(rasterdp_neu.TiffDatei, Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            ergebnis = rasterdp_neu.PGRasterTabelle.KopiereStatistikNach(rasterdp_neu.TiffDatei, Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            // PostGIS - Geometrie - Tabelle (aus Tiffdatei) -------------

            // 3.) Im Datenpaket ist eine Datenübertragung aus Rastertabelle nach geometrie erfolgt
            abfrageobjekt = new Allgemein.Tabelle_oder_Datei(
                datenpartbezeichner,
               "Datenübertragung aus Rastertabelle",
               rasterdp_neu.PGGeometrieTabelle.IdGuid,
                rasterdp_neu.Id_Guid,
                "pg_geomTabelle_" + endtag,
                "",
                rasterdp_neu.PGGeometrieTabelle.NameKomplett,
                rasterdp_neu.Index,
                rasterdp_neu.Einheit_original,
                rasterdp_neu.Einheit
                );
            // set_tabellen_sql is called only for the geometry entry, before its INSERT script is
            // built.
            abfrageobjekt.set_tabellen_sql();
            if (!Dbpg.ScriptAusführen(abfrageobjekt.get_INSERT_Script()))
            {
                meldlisteretour.Add(new Ereignis(true, "pgGeom - Fehler beim Schreiben des Datenformats (" + datenpartbezeichner + ")"));
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                return false;
            }

            // Kopieren der Metadaten

            ergebnis = rasterdp_neu.PGRasterTabelle.KopiereMetadatenNach(rasterdp_neu.PGGeometrieTabelle, Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            ergebnis = rasterdp_neu.PGRasterTabelle.KopiereStatistikNach(rasterdp_neu.PGGeometrieTabelle, Mdb);
            meldlisteretour.AddRange(ergebnis.Meldungen);
            if (!ergebnis.Status) return false;

            //tagA, tagB, wertA, wertB, datenpaketId_Guid, bezeichner, beschreibung
            Allgemein.tag methode = Allgemein.TagErstellen(1, 10, "", System.Guid.NewGuid().ToString(), rasterdp_neu.Id_Guid, "Methode", "Berechnung");
            methode.sortierung = 1;
            methode.p2name = "Raster 1 und 2";
            methode.p2wert = rasterdp1.Bezeichner + " und " + rasterdp2.Bezeichner;
            methode.p3name = "Formel";
            methode.p3wert = faktor;

            // Tags in die t_datenpakettags- Tabelle einfügen
            methode.get_InsertScriptFuerDatenpaketTags();
            // The tag insert is the last step, and its result does not change the returned true.
            Dbpg.ScriptAusführen(methode.get_InsertScriptFuerDatenpaketTags());

            return true;

            #endregion
        }


        #region Raster 2 Raster mergen
        /// <summary>
        /// Runs the same preparation as Raster_Rechner_2_Raster (preparatory query, output path,
        /// protocol file, SRID check) without a dialog, refuses inputs whose units differ, and
        /// returns true only after its final ScriptAusführen call succeeds.
        /// </summary>
        public bool RasterMergen_2_Raster(string id_guid_datenpaket1, string id_guid_datenpaket2, List<Ereignis> meldlisterein, out List<Ereignis> meldlisteretour)
        {
            meldlisteretour = meldlisterein;

            meldlisteretour.Add(new Ereignis("Ü1", "Raster_Rechner_2_Raster"));
            Allgemein.Tabelle_oder_Datei abfrageobjekt;

            string endtag = "gemergt";
            string sitzungsmeldung = "Zusammengefügt aus 2 Rastern";
            string datenpartbezeichner = "Mergen";
            // Five GUID characters are appended as in Raster_Rechner_2_Raster, e.g.
            // "Zusammengefügt_2Rasterf2a9c", with no separator.
            string neuer_bezeichner = "Zusammengefügt_2Raster" + Guid.NewGuid().ToString().Substring(1, 5);
            string sql = Mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Raster > Rasterrechner 2 Raster > Vorab"]["Wert"];
            sql = sql.Replace("PH_ID_GUID_DATENPAKET1", id_guid_datenpaket1.Replace("'", "''"));
            sql = sql.Replace("PH_ID_GUID_DATENPAKET2", id_guid_datenpaket2.Replace("'", "''"));

            if (!Dbpg.Abfrage("eingangsdateninfos", sql, "dp_id_guid"))
            {
                meldlisteretour.AddRange(Dbpg.Meldungsliste);
                return false;
            }

            string bezeichner1 = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket1]["dpname"];
            string bezeichner2 = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket2]["dpname"];

            // Same output-path rule as above: only an empty NVL result stops the run.
            _ausgabepfad = SYVELIO.Allgemein.NVL(Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket1]["ausgabepfad"], Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket2]["ausgabepfad"]);
            if (_ausgabepfad == "")
            {
                MeldungsFenster.Zeigen("Keines der beiden Datenpakete hat einen gültigen Ausgabepfad.\r\nBitte tragen Sie bei mindestens einem der Datenpakete einen Pfad zur Speicherung der Tiffdateien und des Protokolls ein.");
                meldlisteretour.Add(new Ereignis(true, "Keines der beiden Datenpakete hat einen gültigen Ausgabepfad."));
                meldlisteretour.Add(new Ereignis(false, "Datenpaket 1: " + bezeichner1 + "\r\nDatenpaket 2: " + bezeichner2));
                _impdatr.Prot.Protokolldatei = new FileInfo("Protokoll_2RasterZusammengefuegt.txt");
                return false;
            }
            // The protocol file name differs from the formula method, so both kinds of run can log
            // into the same output directory.
            _impdatr.Prot.Protokolldatei = new FileInfo(_ausgabepfad.TrimEnd('\\') + @"\Protokoll_2RasterZusammengefuegt.txt");

            // Koordinatensystem prüfen
            int iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets = 0;

            try
            {
                // Same two-row SRID check as in Raster_Rechner_2_Raster; identical GUIDs yield one
                // row and skip it.
                if (Dbpg.AbfragenDict["eingangsdateninfos"].Count().Equals(2) && // zwei eingangsdaten sind vorhanden
                    Dbpg.AbfragenDict["eingangsdateninfos"].First().Value["srid"] != Dbpg.AbfragenDict["eingangsdateninfos"].Last().Value["srid"]
                    )
                {
                    meldlisteretour.Add(new Ereignis(true, "Die Koordinatensysteme der beiden Rastern stimmen nicht überein!\r\nVorgang wird abgebrochen!" + "\r\n" + sql));
                    return false;
                }

            }
            catch (Exception)
            {
                meldlisteretour.Add(new Ereignis(true, "Die Koordinatensysteme der beiden Rastern können nicht ermittelt werden mit\r\n" + sql));
                return false;
            }


            iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets = Convert.ToInt32(Dbpg.AbfragenDict["eingangsdateninfos"].First().Value["srid"]);

            // Erstellung Datenpaket für neuberechnetes Raster
            Raster_Datenpaket rasterdp_neu = new Raster_Datenpaket(neuer_bezeichner, null, "", _dbpg, _mdb, iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets, true);
            Raster_Datenpaket rasterdp1 = new Raster_Datenpaket("Raster1", id_guid_datenpaket1, "", _dbpg, _mdb, iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets, false);
            Raster_Datenpaket rasterdp2 = new Raster_Datenpaket("Raster2", id_guid_datenpaket2, "", _dbpg, _mdb, iSrid_des_ersten_Datenpakets_und_des_zweiten_Datenpakets_und_des_neuen_Datenpakets, false);

            // Zurueck: Einheiten von den Eingangsdaten
            rasterdp1.Einheit = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket1]["einheit"];
            rasterdp2.Einheit = Dbpg.AbfragenDict["eingangsdateninfos"][id_guid_datenpaket2]["einheit"];

            
            // Units are compared as plain strings, so "m" and "M" count as different; on a
            // mismatch both units are reported.
            if (rasterdp1.Einheit != rasterdp2.Einheit)
            {
                meldlisteretour.Add(new Ereignis(true, "Die beiden Raster haben nicht die selbe Einheit!\r\nEinheit Raster 1: "+ rasterdp1.Einheit + "\r\nEinheit Raster 2: "+ rasterdp2.Einheit));
                return false;
            }



            // The new package takes the common unit, and Einheit_original repeats it, e.g. "mm bzw
            // mm".
            rasterdp_neu.Einheit_original = rasterdp1.Einheit + " bzw " + rasterdp2.Einheit;
            rasterdp_neu.Einheit = rasterdp1.Einheit;

            string rasterdatenbank = "";

            if (!_dbpg.ScriptAusführen(rasterdatenbank))
            {
                meldlisteretour.AddRange(_dbpg.Meldungsliste);
                meldlisteretour.Add(new Ereignis(true, "Funktion " + sitzungsmeldung + " nicht erfolgreich!!"));
                return false;
            }
            meldlisteretour.Add(new Ereignis(false, "Funktion " + sitzungsmeldung + " erfolgreich ausgeführt'"));

            return true;
           }
        #endregion

        // formbezogene Methoden

        // Speicherung der Meldungen und der aufgetretenen Meldungen
        public void Beenden_MitMeldung(bool StatusRueck, string MeldungFehler, string MeldungErfolg)
        {

            // Shows the error or success text, closes the data sources, then writes the protocol
            // belonging to the current mode; a mode other than Raster, Vektor or Ergebnis writes
            // none.
            if (!StatusRueck)
            {
                MeldungsFenster.Zeigen(MeldungFehler);
            }
            else
            {
                MeldungsFenster.Zeigen(MeldungErfolg);
            }

            DatenquellenTrennen();
            if (get_Raster_oder_Vektor == "Raster")
            {
                ImportDateiR.Prot.Schreibe();
            }
            else if (get_Raster_oder_Vektor == "Vektor")
            {
                ImportDateiV.Prot.Schreibe();
            }
            else if(get_Raster_oder_Vektor == "Ergebnis")
            {
                _proto.Schreibe();
            }
            // The wait cursor is reset whatever the outcome.
            Cursor.Current = Cursors.Default;
        }

        // Speicherung der Meldungen und der aufgetretenen Meldungen
        // Verwendung der Logdateien
        public void Beenden_MitMeldung_Logdatei(bool StatusRueck, string Meldungsboxtitel, string MeldungFehler, string MeldungErfolg)
        {
            // The initial line break is always replaced by one of the two messages below.
            string Meldungstext = "\r\n";

            if (!StatusRueck)
            {
                Meldungstext = MeldungFehler;
            }
            else
            {
                Meldungstext = MeldungErfolg;
            }

            // logdatei stays null when the mode matches none of the three branches, and the dialog
            // then gets no file.
            FileInfo logdatei = null;
            DatenquellenTrennen();
            if (get_Raster_oder_Vektor == "Raster")
            {
                ImportDateiR.Prot.Schreibe();
                logdatei = ImportDateiR.Prot.Protokolldatei;
            }
            else if (get_Raster_oder_Vektor == "Vektor")
            {
                ImportDateiV.Prot.Schreibe();
                logdatei = ImportDateiV.Prot.Protokolldatei;
            }
            else if (get_Raster_oder_Vektor == "Ergebnis")
            {
                Console.WriteLine(_proto.Protokolldatei.FullName);

                // In Ergebnis mode the protocol file is overwritten with the text of each event in
                // Dbpg's message list instead of being written through _proto.Schreibe.
                System.IO.File.WriteAllLines(_proto.Protokolldatei.FullName, _dbpg.Meldungsliste.Select(ereignis => ereignis.Meldung_Text));

                logdatei = _proto.Protokolldatei;
            }
            Cursor.Current = Cursors.Default;


            Application.EnableVisualStyles();
            // The dialog shows the message together with the chosen protocol file; on failure the
            // title gets "Fehler! " in front.
            Form_MessageBoxLinkLogfile frmlogdatei = new Form_MessageBoxLinkLogfile();
            frmlogdatei.Logdatei = logdatei;
            frmlogdatei.Meldungstext = Meldungstext;

            if (!StatusRueck)
            {
                frmlogdatei.MeldungsboxTitel = "Fehler! " + Meldungsboxtitel;
            }
            else
            {
                frmlogdatei.MeldungsboxTitel = Meldungsboxtitel;
            }

            frmlogdatei.ShowDialog();
            frmlogdatei.Dispose();
        }
        #region LöschenDatenpakete
        /// <summary>
        /// Delegates to Löschen with the parameter key for data package deletion;
        /// "Raster-Datenpakete" only appears in the messages.
        /// </summary>
        public Allgemein.ErfolgUndMeldungen LöscheDatenpakete(List<string> id_guids_datenpakete, List<Ereignis> meldliste1)
        {
            string objektart = "Raster-Datenpakete";
            string sqlinAllgParameter = "Vorverarbeitung > Scripte > Datenpaket > löschen";

            var _erfolgundmeldungen = new Allgemein.ErfolgUndMeldungen();

            _erfolgundmeldungen = Löschen(objektart, sqlinAllgParameter, id_guids_datenpakete, "PHIdGuids");

            return _erfolgundmeldungen;
        }

        /// <summary>
        /// Shared by all deletion entry points: it inserts the quoted GUID list into a template
        /// from Mdb, runs it to obtain one delete statement per row in the loeschen column, and
        /// executes those statements together.
        /// </summary>
        private Allgemein.ErfolgUndMeldungen Löschen(string objektart, string sqlinAllgParameter, 
                                                            List<string> id_guids, string NamePlatzhalter)
        {
            var _erfolgundmeldungen = new Allgemein.ErfolgUndMeldungen();
            _erfolgundmeldungen.Meldungen.Add(new Ereignis("Ü1", "Löschen eines oder mehrerer "+objektart+" und ggf. der Datensätze in PostGIS (tiff, raster) und Löschung der UDV-Unterstruktur zum "+objektart));

            string sql = _mdb.AbfragenDict["AllgParameter"][sqlinAllgParameter]["Wert"];

            string dp_id_guids = "";
            foreach (var item in id_guids)
            {
                // Each GUID is quoted with inner quotes doubled and followed by a comma, e.g. [a,
                // b] gives "'a','b',", and the trailing comma is cut below; an empty list leaves
                // the string empty.
                dp_id_guids = dp_id_guids + "'" + item.Replace("'", "''") + "',";
            }
            if (dp_id_guids.Length > 0)
            {
                dp_id_guids = dp_id_guids.Remove(dp_id_guids.Length - 1, 1);
            }

            // NamePlatzhalter is used as a regular expression; "PHIdGuids" has no special
            // characters, so it matches literally, and every occurrence is replaced.
            sql = Regex.Replace(sql, NamePlatzhalter, dp_id_guids);

            _erfolgundmeldungen.Meldungen.Add(new Ereignis(false,sql));

            // Rows are keyed by the id column; the return value is not checked, and the
            // TryGetValue below decides by whether the key is present.
            Dbpg.Abfrage("LöschSQLs", sql, "id"); // Daten in des SQLs sind alle in einer Tabelle (AbfragenDict["LöschSQLs"][0-N])

            // Zugriff auf die Daten 
            Dictionary<string, Dictionary<string, string>>  sqlDictionary;
            List<string> loeschen = new List<string>();

            if (Dbpg.AbfragenDict.TryGetValue("LöschSQLs", out sqlDictionary))
            {
                foreach (var item in sqlDictionary.Values)
                {
                    loeschen.Add(item["loeschen"]);
                    _erfolgundmeldungen.Meldungen.Add(new Ereignis(item["loeschen"]));
                }

                // All statements go in as one list; in both branches Dbpg's messages are cleared
                // after use so they do not reappear in later calls.
                if (!Dbpg.ScripteAusführen(loeschen))
                {
                    _erfolgundmeldungen.Meldungen.Add(new Ereignis(true, "Fehler beim Löschen eines oder mehrerer "+objektart+" und/oder seiner Unterstruktur"));
                    _erfolgundmeldungen.Meldungen.AddRange(Dbpg.Meldungsliste);
                    Dbpg.Meldungsliste.Clear();
                }
                else 
                {
                    _erfolgundmeldungen.Meldungen.Add(new Ereignis(false, "Löschen eines oder mehrerer "+objektart+" und ihrer Unterstruktur erfolgreich"));
                    Dbpg.Meldungsliste.Clear();
                }

                Dbpg.AbfragenDict.Remove(Dbpg.AbfragenDict.Last().Key); // Daten wieder löschen
                return _erfolgundmeldungen;
            }
            else
            {
                // When nothing is stored under LöschSQLs, Status is set to false and the filled-in
                // SQL is reported.
                _erfolgundmeldungen.Status = false;
                _erfolgundmeldungen.Meldungen.Add(new Ereignis(true, "Fehler beim Löschen eines oder mehrere " + objektart + " - kein Datensatz gefunden mit \r\n" + sql));
                return _erfolgundmeldungen;
            }
        }
        #endregion

        #region Ergebnisse Loeschen
        /// <summary>
        /// Same deletion path as LöscheDatenpakete, with the template key for results.
        /// </summary>
        public Allgemein.ErfolgUndMeldungen Ergebnisse_Loeschen(List<string> id_guids_ergebnisse, List<Ereignis> meldliste1)
        {
            var _erfolgundmeldungen = Löschen("Ergebnisse",
                "Vorverarbeitung > Scripte > Ergebnisse > löschen", id_guids_ergebnisse, "PHIdGuids");

            return _erfolgundmeldungen;
        }
        #endregion

        /// <summary>
        /// Same deletion path with the "Datenpakete" template key, which differs from the
        /// "Datenpaket &gt; löschen" key used by LöscheDatenpakete.
        /// </summary>
        public Allgemein.ErfolgUndMeldungen Raster_Datenpakete_löschen(List<string> id_guids_datenpakete_die_gelöschtwerdensollen)
        {
            var _erfolgundmeldungen = Löschen("Datenpakete",
                "Vorverarbeitung > Scripte > Datenpakete > löschen", id_guids_datenpakete_die_gelöschtwerdensollen, "PHIdGuids");

                return _erfolgundmeldungen;
        }


    }
}
