/*
 * Provides three preprocessing tools: checking vector geometries for validity, rescaling a raster,
 * and computing a new raster from one source raster with a formula. Each tool takes an SQL
 * template from `_mdb.AbfragenDict["AllgParameter"]` and puts a GUID in its placeholder. It runs
 * the query through `_dbpg.Abfrage` under a named key and then reads the rows back from
 * `AbfragenDict` under that same key. Vector validation queues all SQL in `_impdatv.Scripte` and
 * runs the batch once at the end. Both raster tools read parameters from a modal form, build a new
 * `Raster_Datenpaket`, hand the computation to the source package, then register the result
 * package and insert a method tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;

namespace MoRE.Vorverarbeitung {
  public partial class VV{

    #region Methoden
    #region Allgemein und globale Werkzeuge
    /// <summary>
    /// Returns true when the query fails or finds no invalid geometry; otherwise it returns
    /// `_impdatv.Dbpg.Status` after the queued scripts have run. `meldretour` always receives a
    /// short summary for the caller.
    /// </summary>
    public bool Vektor_DatenValidieren(string id_guid_layer, out string meldretour) {
      _impdatv.Tagliste.Clear();
      _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("Ü1", "Prüfung von Vektorgeometrien auf Gültigkeit:\r\nPrüfung wird gestartet..."));

      Allgemein.tag t;
      string id = ""; int anzahlungültig = 0; int anzahlnunerfolgreichvalidiert = 0;
      // The template's `PH01` placeholder is replaced by the layer GUID; the rows come back keyed
      // by the `id_guid` column, so each key below is a geometry id.
      string sqlabfrage = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Vektorgeometrien > ST_IsValid"]["Wert"];
      sqlabfrage = Regex.Replace(sqlabfrage, @"PH01", id_guid_layer);

      // A failed query is treated as "nothing to validate": the protocol status is set to true and
      // the method reports success without running any script.
      if (!_dbpg.Abfrage("Validitätenabfrage", sqlabfrage, "id_guid")){
        _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Featurevalidierung wurde nicht ausgeführt - es konnten keine ungültigen Geometrien ermittelt werden:\r\nKein ungültiger Datensatz zum Layer " + id_guid_layer + " zurückgegeben!", false, true, 1));
        _impdatv.Prot.Status = true;
        meldretour = "Featurevalidierung wurde nicht ausgeführt - es konnten keine ungültigen Geometrien ermittelt werden.";
        return true;
      }

      // Used as a flag that becomes 1 if any row's `istvalide_vorher` equals "FALSE" ignoring
      // case; for rows "true", "False" it ends as 1.
      int objektezursammen = 0;
      foreach (string datensatzi in _dbpg.AbfragenDict["Validitätenabfrage"].Keys) {
        string gültigheit = _dbpg.AbfragenDict["Validitätenabfrage"][datensatzi]["istvalide_vorher"];
        if (gültigheit.ToUpper() == "FALSE") { objektezursammen = 1; }
      }

      // With no invalid row, the method returns before anything is queued or executed.
      if (objektezursammen == 0) {
        _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("In der Auswahl gab es keine ungültigen Geoemtrien.\r\nVorgang wurde beendet."));
        meldretour = "(In der Auswahl gab es keine ungültigen Geoemtrien.)";
        return true;
      }
      // The total counts every returned row, and it becomes the "von" figure of the summary; with
      // 3 rows of which 2 have `geom_validierung_möglich` TRUE, the summary reads "2 von 3".
      anzahlungültig = _dbpg.AbfragenDict["Validitätenabfrage"].Keys.Count();

      foreach (string datensatz in _dbpg.AbfragenDict["Validitätenabfrage"].Keys) {
        // Each row gets a fresh GUID as its tag id, while the row key (`datensatz`) is the object
        // the tag refers to.
        id = System.Guid.NewGuid().ToString();
        string grund = _dbpg.AbfragenDict["Validitätenabfrage"][datensatz]["istvalide_vorher_grund"];
        _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("Geometrie :\r\n   " + _dbpg.AbfragenDict["Validitätenabfrage"][datensatz]["id_guid"]));
        _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("Gund Ungültigkeit:\r\n   " + grund));

        // The insert script is queued before the update scripts for the same tag, so the batch
        // creates the tag row before it changes that row.
        t = Allgemein.TagErstellen(4, 8, "string", id, datensatz, "Geometrie-Validierung", "");
        _impdatv.Scripte.Add(t.get_InsertScriptFuerDatenpaketTags());
        // `SpaltenUpdateWert` is cleared before each set, so every update script carries only the
        // columns listed right after it.
        t.SpaltenUpdateWert.Clear();
        t.SpaltenUpdateWert.Add("p2name", "Ungültigkeit festgestellt");
        t.SpaltenUpdateWert.Add("p2wert", grund);
        t.SpaltenUpdateWert.Add("p3name", "Gültigkeit herstellt");
        t.SpaltenUpdateWert.Add("p3wert", DateTime.Now.ToString());
        t.SpaltenUpdateWert.Add("sortierung", "1");
        _impdatv.Scripte.Add(t.get_UpdateScriptFuerDatenpaketTags());

        string valid_herstellbar = _dbpg.AbfragenDict["Validitätenabfrage"][datensatz]["geom_validierung_möglich"];
        // Only rows whose `geom_validierung_möglich` is "TRUE" in any case count as validated. For
        // them the tag's p3 entry is rewritten, the `geom valid` tag of object type 6 is set to
        // 'ja', and the geometry is replaced with the PostGIS `ST_MakeValid` result.
        if (valid_herstellbar.ToUpper() == "TRUE") {
          anzahlnunerfolgreichvalidiert = anzahlnunerfolgreichvalidiert + 1;
          _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("Validierung ist möglich!"));
          t.SpaltenUpdateWert.Clear();
          t.SpaltenUpdateWert.Add("p3name", "Gültigkeit herstellt");
          t.SpaltenUpdateWert.Add("p3wert", DateTime.Now.ToString());
          t.SpaltenUpdateWert.Add("sortierung", "1");
          _impdatv.Scripte.Add(t.get_UpdateScriptFuerDatenpaketTags());
          _impdatv.Scripte.Add("UPDATE vv_daten.t_datenpakete_tags SET p2wert = 'ja' WHERE p2name = 'geom valid' AND objekttyp = '6' AND id_guid = '" + datensatz + "'");
          _impdatv.Scripte.Add("UPDATE vv_daten.tt_vektor_geom SET geom = ST_MakeValid(geom) WHERE id_guid = '" + datensatz + "'");
        }else {
          _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("Validierung ist nicht möglich!"));
          t.SpaltenUpdateWert.Clear();
          t.SpaltenUpdateWert.Add("p3name", "Gültigkeit konnte nicht hergestellt werden!");
          t.SpaltenUpdateWert.Add("p3wert", DateTime.Now.ToString());
          t.SpaltenUpdateWert.Add("sortierung", "1");
          _impdatv.Scripte.Add(t.get_UpdateScriptFuerDatenpaketTags());
        }
      }
      // The whole queue runs in one call; its database messages are copied into the protocol
      // before the summary is added.
      _impdatv.Dbpg.ScripteAusführen(_impdatv.Scripte);

      _impdatv.Prot.Meldungsliste.AddRange(_impdatv.Dbpg.Meldungsliste);
      _impdatv.Prot.Meldungsliste.Add(new Protokollierung.Ereignis("Ü2", anzahlnunerfolgreichvalidiert.ToString() + " von " + anzahlungültig.ToString() + " ungültigen Features wurden erfolgreich validiert.\r\nSiehe Untertabelle Features / Filter \"Geometrie > nachträglich validiert\""));
      meldretour = anzahlnunerfolgreichvalidiert.ToString() + " von " + anzahlungültig.ToString() + " ungültigen Features wurden erfolgreich validiert.\r\n\r\nSiehe auch Untertabelle \"Elemente\" zum Layer,\r\nFilter \"Geometrie nachträglich validiert\"";
      return _impdatv.Dbpg.Status;
    }
    /// <summary>
    /// Returns false on a failed query, a missing output path, a failed rescale or a failed
    /// registration. Returns true on cancel, on empty or unreadable input, or on success. All
    /// messages go into `meldlisteretour`.
    /// </summary>
    public bool Raster_Rescaling(string v, string id_guid_datenpaketquelle, List<Protokollierung.Ereignis> meldliste1, out List<Protokollierung.Ereignis> meldlisteretour) {
      meldlisteretour = new List<Protokollierung.Ereignis>();
      meldlisteretour.Add(new Protokollierung.Ereignis("Ü1", "Raster_Rescaling"));
      PRJ_MoRE_Vorverarbeitung.Forms.VV_Raster_Rescaling vVraster_Rescaling = new PRJ_MoRE_Vorverarbeitung.Forms.VV_Raster_Rescaling();
      // A five-character piece of a new GUID taken from index 1; a GUID starting "a1b2c3d4" gives
      // "1b2c3". It is the suffix for the default result name and for both TIFF file names.
      string idguidfürprozesszwichenschritt = Guid.NewGuid().ToString().Substring(1, 5);
      string datenpaketbezeichnungergebnis = "RasterRescaleErgebnis_" + idguidfürprozesszwichenschritt;
      if (vVraster_Rescaling.Bezeichner != "") { datenpaketbezeichnungergebnis = vVraster_Rescaling.Bezeichner + "_" + idguidfürprozesszwichenschritt; }
      // The source package starts with SRID 0; its real SRID, scales and units are filled in from
      // the query below.
      Raster_Datenpaket rasterquelle = new Raster_Datenpaket("RasterQuelle", id_guid_datenpaketquelle, "", _dbpg, _mdb, 0,false);
      meldlisteretour = new List<Protokollierung.Ereignis>();

      // `PHIdGuid` is replaced by the source package id; only the first returned row is read
      // afterwards via `First()`.
      string sql = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Hole Endergebnis-pgRaster zu Datenpaket"]["Wert"];
      sql = sql.Replace("PHIdGuid", id_guid_datenpaketquelle);
      if (!_dbpg.Abfrage("letzterpgRasterDatenformatZuDatenpaket", sql, "id_guid")) {
        meldlisteretour.AddRange(Dbpg.Meldungsliste);
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Hole Endergebnis-pgRaster zu Datenpaket nicht erfolgreich!!"));
        return false;
      }
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "Hole Endergebnis-pgRaster zu Datenpaket erfolgreich ausgeführt'"));
      // `NVL` turns a missing path into "", so both null and empty abort with false.
      _ausgabepfad = SYVELIO.Allgemein.NVL(Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["ausgabepfad"], "");
      if (_ausgabepfad == "") {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Das Datenpaket hat keinen gültigen Ausgabepfad.\r\nBitte tragen Sie beim Datenpakete einen Pfad zur Speicherung von Tiffdateien und des Protokolls ein."));
        _impdatr.Prot.Protokolldatei = new FileInfo("Protokoll_RasterNeuskaliert.txt");
        return false;
      }
      // `TrimEnd('\\')` keeps the separator single: "X:\Ausgabe\" and "X:\Ausgabe" both yield
      // "X:\Ausgabe\Protokoll_RasterNeuskaliert.txt".
      _impdatr.Prot.Protokolldatei = new FileInfo(_ausgabepfad.TrimEnd('\\') + @"\Protokoll_RasterNeuskaliert.txt");
      rasterquelle.Bezeichner = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["name"];
      rasterquelle.PGRasterTabelle.IdGuid = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["id_guid"];
      rasterquelle.PGRasterTabelle.SRID = Convert.ToInt32(Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["srid"]);
      rasterquelle.Datenverzeichnis = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["ausgabepfad"];
      rasterquelle.Einheit = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["einheit"];
      rasterquelle.Einheit_original = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["einheit_original"];
      rasterquelle.ScaleXY.Rechts = Convert.ToDouble(Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["meta_scalex"]);
      rasterquelle.ScaleXY.Hoch = Convert.ToDouble(Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["meta_scaley"]);

      System.Windows.Forms.Application.UseWaitCursor = false;
      System.Windows.Forms.Application.EnableVisualStyles();
      // The current resolution is shown rounded to four decimals, e.g. 0.123456 becomes 0.1235
      // (written with the culture's decimal sign).
      vVraster_Rescaling.aufloesung_rechts = Convert.ToString(Math.Round(rasterquelle.ScaleXY.Rechts, 4));
      vVraster_Rescaling.aufloesung_hoch = Convert.ToString(Math.Round(rasterquelle.ScaleXY.Hoch, 4));
      vVraster_Rescaling.Bezeichner = rasterquelle.Bezeichner;
      // `ShowDialog` blocks until the form closes; the entered values are read from the form's
      // properties afterwards.
      vVraster_Rescaling.ShowDialog();
      vVraster_Rescaling.Dispose();
      // A cancel counts as a normal end, so the method returns true.
      if (vVraster_Rescaling.Abbruch == true) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Der Benutzer hat den Vorgang abgebrochen."));
        return true;
      }

      // Commas become dots so both decimal styles reach `Rescale` in the same form, e.g. "0,5"
      // becomes "0.5".
      string neueAufloesungRechts = vVraster_Rescaling.aufloesung_rechts.Replace(",", ".");
      string neueAufloesungHoch = vVraster_Rescaling.aufloesung_hoch.Replace(",", ".");
      string methode = vVraster_Rescaling.methode;
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "y: neue Auflösung: " + neueAufloesungHoch));
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "x: neue Auflösung: " + neueAufloesungRechts));
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "Interpolationsmethode: " + methode));

      // Missing input ends the run as a non-error, with true.
      if (((neueAufloesungHoch == "") || (neueAufloesungRechts == "")) || (methode == "")) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Es wurden nicht alle Felder ausgefüllt.\r\nDer Vorgang wird beendet."));
        return true;
      }
      // Every digit, comma, dot and pipe is stripped; any remaining character marks the input
      // unreadable. "0.5" passes and "0.5m" fails.
      string werterege = @"[\d|,|.]";
      if ((Regex.Replace(neueAufloesungHoch, werterege, "") != "") || (Regex.Replace(neueAufloesungRechts, werterege, "") != "")) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Es wurden keine lesbaren Auflösungen eingegeben.\r\nDer Vorgang wird beendet."));
        return true;
      }

      string prozessname = "RasterNeuskaliert";
      // A non-empty name from the form replaces the result name completely, without the GUID
      // suffix.
      if (vVraster_Rescaling.Bezeichner != "") { datenpaketbezeichnungergebnis = vVraster_Rescaling.Bezeichner; }
      string id_guid_datenpaketergebnis = Guid.NewGuid().ToString();
      // The result package takes over the source SRID and is created with the final flag true,
      // unlike the source package.
      Raster_Datenpaket rasterrescaleoutput = new Raster_Datenpaket(datenpaketbezeichnungergebnis, id_guid_datenpaketergebnis, "", _dbpg, _mdb, rasterquelle.PGRasterTabelle.SRID,true);
      rasterrescaleoutput.Einheit = "";
      rasterrescaleoutput.Einheit_original = rasterquelle.Einheit;
      rasterrescaleoutput.Index = 1;
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "SRID Eingangsdaten: " + rasterquelle.PGRasterTabelle.SRID));
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "Einheit Eingangsdaten: " + rasterrescaleoutput.Einheit_original));
      // The server export path and the local copy share the name, e.g.
      // "RasterNeuskaliert_1b2c3.tiff".
      FileInfo fiexport = new FileInfo(TiffExportPfadAufPGServer + prozessname + "_" + idguidfürprozesszwichenschritt + ".tiff");
      FileInfo fikopieauflokalemlaufwerk = new FileInfo(TiffKopienPfadLokal + prozessname + "_" + idguidfürprozesszwichenschritt + ".tiff");
      // The source is linked to the result id before `Rescale` runs.
      rasterquelle.Id_Upper = rasterrescaleoutput.Id_Guid;

      // The file array holds the server export and then the local copy twice. On failure, the
      // source package's database messages are passed back.
      if (rasterquelle.Rescale(rasterrescaleoutput, methode, neueAufloesungRechts, neueAufloesungHoch, new FileInfo[3] { fiexport, fikopieauflokalemlaufwerk, fikopieauflokalemlaufwerk })==false) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Fehler bei Funktion Raster_1_Raster_NeuSkalieren"));
        meldlisteretour.AddRange(rasterquelle.Dbpg.Meldungsliste);
        return false;
      } 

      // Eintragung in die Datenpakettabelle
      List<Protokollierung.Ereignis> meldungsliste2 = new List<Protokollierung.Ereignis>();
      //!!!!!!!!! ACHTUNG: beim Post-Rescaling-Datenpaket muss die Srid aus dem PreDatenpaket entnommen werden (hier im Objekt "Dateneigenschaften" innerhalb de Raster-Datenpaket-Objektes)
      Allgemein.tag t;
      // Registers the result as a new package of type "r" and links it to the source as its
      // predecessor; on failure the helper's messages are added before returning false.
      if (Allgemein.t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(rasterrescaleoutput.Bezeichner, "r", rasterrescaleoutput.srid.ToString(), Ausgabepfad, new List<string>() { rasterrescaleoutput.Id_Guid }, new List<string>() { rasterquelle.Id_Guid }, _mdb, Dbpg, out meldungsliste2) != true) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "2453 - Fehler bei t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung/Layer"));
        meldlisteretour.AddRange(meldungsliste2);
        return false;
      } else {
        // The method tag records the interpolation method and both new resolutions. Its insert
        // script runs directly, not through a queue.
        t = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), rasterrescaleoutput.Id_Guid, "Methode", "Neuberechnung aus 1 Raster");
        t.sortierung = 1;
        t.p2name = "Rescaling-Methode"; t.p2wert = methode;
        t.p3name = "neue Auflösung x bzw y"; t.p3wert = neueAufloesungRechts + " bzw " + neueAufloesungHoch;
        t.get_InsertScriptFuerDatenpaketTags();
        Dbpg.ScriptAusführen(t.get_InsertScriptFuerDatenpaketTags());
        meldlisteretour.Add(new Protokollierung.Ereignis(false, "Rescaling erfolgreich beendet"));
        return true;
      }
    }
    /// <summary>
    /// Unlike rescaling, the formula form is shown before any database query. A cancel or an empty
    /// formula returns true, while database or computation failures return false.
    /// </summary>
    public bool Raster_Rechner_1_Raster(string id_guid_datenpaketquelle, List<Protokollierung.Ereignis> meldlisterein, out List<Protokollierung.Ereignis> meldlisteretour) {
      meldlisteretour = new List<Protokollierung.Ereignis>();
      meldlisteretour.Add(new Protokollierung.Ereignis("Ü1", "Raster_Rechner_1_Raster"));
      System.Windows.Forms.Application.UseWaitCursor = false;
      System.Windows.Forms.Application.EnableVisualStyles();
      PRJ_MoRE_Vorverarbeitung.Forms.VV_Raster_Rasterrechner_1_Raster vVraster_Rasterrechner_1_Raster = new PRJ_MoRE_Vorverarbeitung.Forms.VV_Raster_Rasterrechner_1_Raster();
      vVraster_Rasterrechner_1_Raster.ShowDialog();
      vVraster_Rasterrechner_1_Raster.Dispose();
      if (vVraster_Rasterrechner_1_Raster.Abbruch == true) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Der Benutzer hat den Vorgang abgebrochen."));
        return true;
      }

      string formel = vVraster_Rasterrechner_1_Raster.formel;
      // `NVL` makes a null formula count as empty as well.
      if (SYVELIO.Allgemein.NVL(formel, "") == "") {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Es wurde keine Formel eingegeben.\r\nDer Vorgang wird beendet."));
        return true;
      }

      // Here a name taken from the form also keeps a GUID suffix, so e.g. "Hang" becomes
      // "Hang_1b2c3".
      string datenpaketbezeichnungergebnis = "RasterrechnerErgebnis_" + Guid.NewGuid().ToString().Substring(1,5);
      if (vVraster_Rasterrechner_1_Raster.Bezeichner != "") { datenpaketbezeichnungergebnis = vVraster_Rasterrechner_1_Raster.Bezeichner+"_"+Guid.NewGuid().ToString().Substring(1,5); }
      Raster_Datenpaket rasterquelle = new Raster_Datenpaket("RasterQuelle", id_guid_datenpaketquelle, "", _dbpg, _mdb, 0,false);

      // Same source lookup as in rescaling; the first row supplies the output path and the source
      // properties.
      string sql = _mdb.AbfragenDict["AllgParameter"]["Vorverarbeitung > Scripte > Datenpaket > Hole Endergebnis-pgRaster zu Datenpaket"]["Wert"];
      sql = sql.Replace("PHIdGuid", id_guid_datenpaketquelle);
      if (!_dbpg.Abfrage("letzterpgRasterDatenformatZuDatenpaket", sql, "id_guid")) {
        meldlisteretour.AddRange(Dbpg.Meldungsliste);
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Hole Endergebnis-pgRaster zu Datenpaket nicht erfolgreich!!"));
        return false;
      }
      meldlisteretour.Add(new Protokollierung.Ereignis(false, "Hole Endergebnis-pgRaster zu Datenpaket erfolgreich ausgeführt'"));
      _ausgabepfad = SYVELIO.Allgemein.NVL(Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["ausgabepfad"], "");
      if (_ausgabepfad == "") {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Das Datenpaket hat keinen gültigen Ausgabepfad.\r\nBitte tragen Sie beim Datenpakete einen Pfad zur Speicherung von Tiffdateien und des Protokolls ein."));
        _impdatr.Prot.Protokolldatei = new FileInfo("Protokoll_RasterRechner1R.txt");
        return false;
      }
      _impdatr.Prot.Protokolldatei = new FileInfo(_ausgabepfad.TrimEnd('\\') + @"\Protokoll_RasterRechner1R.txt");
      // Only the table id, SRID and units are copied from the row; scales are not read for this
      // tool.
      rasterquelle.PGRasterTabelle.IdGuid = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["id_guid"];
      rasterquelle.PGRasterTabelle.SRID =Convert.ToInt32(  Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["srid"]);
      rasterquelle.Einheit = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["einheit"];
      rasterquelle.Einheit_original = Dbpg.AbfragenDict["letzterpgRasterDatenformatZuDatenpaket"].First().Value["einheit_original"];

      string id_guid_datenpaketergebnis = Guid.NewGuid().ToString();
      // The result package inherits the source SRID, and its original unit is set to the source's
      // unit.
      Raster_Datenpaket rasteroutput = new Raster_Datenpaket(datenpaketbezeichnungergebnis, id_guid_datenpaketergebnis, "", _dbpg, _mdb, rasterquelle.PGRasterTabelle.SRID, true);
      rasteroutput.Einheit = "";
      rasteroutput.Einheit_original = rasterquelle.Einheit;
      // Both files use the fixed name "Raster1Neuberechnet.tiff", with no per-run suffix.
      FileInfo fiexport = new FileInfo(TiffExportPfadAufPGServer + "Raster1Neuberechnet.tiff");
      FileInfo fikopieauflokalemlaufwerk = new FileInfo(TiffKopienPfadLokal + "Raster1Neuberechnet.tiff");

      List<Protokollierung.Ereignis> meldungsliste2;
      // `meldlisteretour` is passed in as the input list, while messages from the computation come
      // back in `meldungsliste2`.
      if (rasterquelle.Raster_Rechner_1_Raster(rasteroutput.Id_Guid, rasteroutput, "neuberechnetes Raster", formel, meldlisteretour, out meldungsliste2, new FileInfo[3] { fiexport, fikopieauflokalemlaufwerk, fikopieauflokalemlaufwerk })==false) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "Fehler bei Funktion Raster_1_Raster_neuberechnen"));
        meldlisteretour.AddRange(meldungsliste2);
        return false;
      }

      // Eintragung in die Datenpakettabelle
      //!!!!!!!!! ACHTUNG: beim Post-Rescaling-Datenpaket muss die Srid aus dem PreDatenpaket entnommen werden (hier im Objekt "Dateneigenschaften" innerhalb de Raster-Datenpaket-Objektes)
      Allgemein.tag t;
      // `meldungsliste2` is reused as the out list of the registration, so it then holds only the
      // registration messages.
      if (Allgemein.t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung(rasteroutput.Bezeichner, "r", rasteroutput.srid.ToString(), Ausgabepfad, new List<string>() { rasteroutput.Id_Guid }, new List<string>() { rasterquelle.Id_Guid }, _mdb, Dbpg, out meldungsliste2) != true) {
        meldlisteretour.Add(new Protokollierung.Ereignis(true, "2453 - Fehler bei t_datenpakete_neuerDS_und_t_datenpakete_abfolge_neueVerknüpfung/Layer"));
        meldlisteretour.AddRange(meldungsliste2);
        return false;
      } else {
        // The method tag records the source's `Datenvariablenname` as predecessor and the formula
        // as entered.
        t = Allgemein.TagErstellen(1, 10, "", Guid.NewGuid().ToString(), rasteroutput.Id_Guid, "Methode", "Neuberechnung aus 1 Raster");
        t.sortierung = 1;
        t.p2name = "Vorgänger"; t.p2wert = rasterquelle.Datenvariablenname;
        t.p3name = "Formel"; t.p3wert = formel;
        t.get_InsertScriptFuerDatenpaketTags();
        Dbpg.ScriptAusführen(t.get_InsertScriptFuerDatenpaketTags());
        return true;
      }
    }
    #endregion
    #endregion
  }
}
