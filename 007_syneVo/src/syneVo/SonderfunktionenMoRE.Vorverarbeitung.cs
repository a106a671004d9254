/*
 * Wires the main form's menu actions for preprocessing vector, raster and result data packages to
 * the MoRE.Vorverarbeitung.VV worker, plus helpers for scenario lookup, copy naming, variable
 * selection and CSV/XLSX export. Most actions follow one sequence: check the grid selection and
 * read the id_guid cell, create a VV for an application code ("v" vector, "r" raster, "e" result),
 * call Instanziiere with an id and a protocol name, run one VV operation, then report through
 * Beenden_MitMeldung_Logdatei. The protocol's Meldungsliste is passed into operations and handed
 * back through out parameters, and its last entry becomes the text shown to the user. The scenario
 * and export helpers use the main form's database (m_FormHaupt.m_DB), while VV actions use the
 * VV's own Dbpg and Mdb connections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;


namespace syneVo {
	public partial class SonderfunktionenMoRE : Sonderfunktionen {

       
        /// <summary>
        /// Runs the data translation for the given language and scharf flag. A failure is shown in
        /// a message window, while success is only written to the console.
        /// </summary>
        public bool MoRE_Uebersetzung_Daten(string sprache , int scharf)
        {
            var result = PRJ_MoRE_UebersetzungDaten.MoRE_UebersetzungDaten.Haupt(sprache, scharf);
            if (false == result)
            {
               
                MeldungsFenster.Zeigen("\nÜbersetzung nicht erfolgreich!!");
            }
            else
            {
                Console.WriteLine("\nÜbersetzung erfolgreich!!");
               
            }
            return true;
        }
    
      



        #region Vorverarbeitung

        #region Vektor

        #region Datenpaket

        /// <summary>
        /// Collects the first basic information about the one import file selected in the grid. If
        /// the GDAL check on the vector VV instance fails, it returns false before any analysis and
        /// shows no message of its own.
        /// </summary>
        public bool VV_Datenpaket_Erstanalyse_Vektor ()
        {
            //Erster Schritt der "Vorverarbeitung" ist die Erhebung von Basisinformationen zu dem zu analysierenden Datenpaket

            string id_guid;

            // The helper shows its own message and leaves id_guid empty when the selection is not
            // exactly one readable row, so returning here is enough.
            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Importdatei", out id_guid)) return false;

            Cursor.Current = Cursors.WaitCursor;


            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "v");
            if (!vorverarbeitung.GdalStatus) {
                return false;
            }
            return vorverarbeitung.Importdatei_Erstanalyse (id_guid);
        }

        /// <summary>
        /// Validates all vector geometries of the one selected layer and reports the validator's
        /// message text in both the success and failure dialogs.
        /// </summary>
        public bool VV_Layer_alleVektorgeometrien_validieren ()
        {
            string id_guidLayer;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Layer", out id_guidLayer)) return false;

            Cursor.Current = Cursors.WaitCursor;

            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "v");
            // Instanziiere gets an empty id here, because the layer id is passed to the validation
            // call directly rather than being bound to the instance.
            vorverarbeitung.Instanziiere ("", "GeometrieValidierungen");

            string meldung;
            var erg = vorverarbeitung.Vektor_DatenValidieren (id_guidLayer, out meldung);

            vorverarbeitung.Beenden_MitMeldung (erg, "\nValidierung nicht erfolgreich!!\r\n" + meldung, "\nValidierung erfolgreich!!\r\n" + meldung);
            return erg;
        }


        //Subsets erzeugen
        internal bool VV_ImportdateiErzeugeSubsets_Vektor ()
        {
            //Vektordatensatz einlesen
            string id_guidExportpaket;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Exportpaket", out id_guidExportpaket)) return false;

            //Parameter für air
            var tempVerbindungHelfer = new MoRE.Vorverarbeitung.VV (parAnwendung: "v");
            tempVerbindungHelfer.DatenquellenVerbinden ("UBA");
            // If the connection fails, each connection message is shown after a regex masks the
            // text between the last "Password" and the last semicolon. For example,
            // "Host=h;Password=x;Database=d" becomes "Host=h;password=***;Database=d". A message
            // with no match, for example one with line breaks, is shown unchanged.
            if (!tempVerbindungHelfer.Dbpg.Status) {
                List<string> tempMeldungen = new List<string> ();
                foreach (var tempMeldung in tempVerbindungHelfer.Dbpg.Meldungsliste) {
                    tempMeldungen.Add (Regex.Replace (tempMeldung.Meldung_Text, @"^(.+)Password.+;(.+)$", "$1password=***;$2"));
                }
                MeldungsFenster.Zeigen ("Fehler; Programm wird beendet\r\n" + string.Join ("\r\n", tempMeldungen));
                return false;
            }
            string sqlAllgParameter = @"SELECT * FROM T_Allgemeine_Parameter WHERE name LIKE 'Vorverarbeitung >%'";

            // Loads every general parameter whose name starts with "Vorverarbeitung >" into
            // AbfragenDict under "AllgParameter", keyed by the Name column. The next line looks up
            // the stored SQL template by its full name.
            tempVerbindungHelfer.Mdb.Abfrage ("AllgParameter", sqlAllgParameter, "Name");


            var sql = tempVerbindungHelfer.Mdb.AbfragenDict ["AllgParameter"] ["Vorverarbeitung > Scripte > Importdatenpaket > Vektor > Hole Datei-id_guid und Layername"] ["Wert"];
            // The template contains the placeholder PHIdGuid, which is replaced by the escaped
            // export package id before the query runs on the PostgreSQL connection.
            sql = sql.Replace ("PHIdGuid", id_guidExportpaket.AlsTextFuerSql ());
            tempVerbindungHelfer.Dbpg.Abfrage ("HoleDateiIdUndLayernamen", sql, "id_guid_imp");

            // Rows are keyed by id_guid_imp, so this lookup only works if the template returns a
            // row whose id_guid_imp equals the selected export package id. Otherwise the
            // dictionary indexer throws KeyNotFoundException.
            var layername = tempVerbindungHelfer.Dbpg.AbfragenDict ["HoleDateiIdUndLayernamen"] [id_guidExportpaket] ["layername"].ToString ();
            var id_link = tempVerbindungHelfer.Dbpg.AbfragenDict ["HoleDateiIdUndLayernamen"] [id_guidExportpaket] ["id_guid_datei"].ToString ();

            //air für Erzeugung der Subsets
            Cursor.Current = Cursors.WaitCursor;

            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "v");
            vorverarbeitung.Instanziiere (id_link, "ImportdateiErzeugeSubsets_Vektor");

            // The subset name gets five hex characters from the new GUID string. For
            // "3f2a9c1d-..." Substring(1, 5) gives "f2a9c", so the name is "Analysegebiete_f2a9c".
            var ergebnis = vorverarbeitung.ImportDateiV.ErzeugeSubsets ("Analysegebiete_" + System.Guid.NewGuid ().ToString ().Substring (1, 5), "shape", id_guidExportpaket, layername, id_link);

            if (!ergebnis) {
                // On failure, the dialog text includes the protocol file path, so the user can
                // open the detailed log.
                vorverarbeitung.Beenden_MitMeldung_Logdatei (ergebnis, "Fehler", "Fehler beim Erzeugen der Subsets von " + vorverarbeitung.ImportDateiV.Bezeichner + "\r\n" + vorverarbeitung.ImportDateiV.Prot.Protokolldatei, "");
                return false;
            }
            vorverarbeitung.Beenden_MitMeldung_Logdatei (ergebnis, "Erzeugen von Subsets", "", "Erzeugen der Subsets von " + vorverarbeitung.ImportDateiV.Bezeichner + " erfolgreich beendet");
            return true;
        }

        /// <summary>
        /// Deletes the substructure of the selected vector import file, as described by loeschdef.
        /// </summary>
        internal bool VV_LoescheUnterstruktur_ImportdateiVektor (string loeschdef)
        {
            string id_guidImport;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Importdatei", out id_guidImport)) return false;

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "v");
            // Instanziiere binds the import file and a "VorvLoeschProt" protocol. Its message list
            // is then passed to Löschen and replaced by the list it returns.
            vorverarbeitung.Instanziiere (id_guidImport, "VorvLoeschProt");
            var meldungen = vorverarbeitung.ImportDateiV.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.ImportDateiV.UDVUnterstruktur.Löschen (id_guidImport, vorverarbeitung._rasterodervektor, loeschdef, meldungen, out meldungen);

            // The last protocol entry is the text for both the success and failure dialogs. Last()
            // throws if Löschen returns an empty list.
            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "Löschen der Unterstruktur", meldungen.Last ().Meldung_Text, meldungen.Last ().Meldung_Text);
            return erg;
        }
        #endregion

        #endregion

        #region Raster

        #region Datenpaket

        /// <summary>
        /// Raster version of the first analysis. Unlike the vector version, it does not check
        /// GdalStatus before calling Importdatei_Erstanalyse.
        /// </summary>
        public bool VV_Datenpaket_Erstanalyse_Raster ()
        {
            string id_guid;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Importdatei", out id_guid)) return false;

            Cursor.Current = Cursors.WaitCursor;

            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            return vorverarbeitung.Importdatei_Erstanalyse (id_guid);
        }

        /// <summary>
        /// Names the dimension channels of the one selected raster import file. The cursor is reset
        /// to the default afterwards, and no dialog is shown here.
        /// </summary>
        internal bool VV_Datenpaket_DimensionsanalyseKanäle ()
        {
            string id_guid;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Importdatei", out id_guid)) return false;

            Cursor.Current = Cursors.WaitCursor;

            //Instanz intialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere (id_guid, "VorvProt_via_Program_MoRE");

            //Programm durchlaufen
            var erg = vorverarbeitung.ImportDateiR.DimensionskanäleBezeichnen ();

            Cursor.Current = Cursors.Default;
            return erg;
        }

        /// <summary>
        /// Creates raster subsets for the selected export package. The parent import file id
        /// (id_upper) is read first, then a new VV bound to that import file runs ErzeugeSubsets
        /// with the VV's server-side TIFF export path and local TIFF copy path.
        /// </summary>
        internal bool VV_ImportdateiErzeugeSubsets_Raster ()
        {
            string id_guidExportpaket;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Exportpaket", out id_guidExportpaket)) return false;



            //Parameter für air
            var tempVerbindungHelfer = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            tempVerbindungHelfer.DatenquellenVerbinden ("UBA");
            if (!tempVerbindungHelfer.Dbpg.Status) {
                List<string> tempMeldungen = new List<string> ();
                foreach (var tempMeldung in tempVerbindungHelfer.Dbpg.Meldungsliste) {
                    tempMeldungen.Add (Regex.Replace (tempMeldung.Meldung_Text, @"^(.+)Password.+;(.+)$", "$1password=***;$2"));
                }
                MeldungsFenster.Zeigen ("Fehler; Programm wird beendet\r\n" + string.Join ("\r\n", tempMeldungen));
                return false;
            }

            // The id is escaped with AlsTextFuerSql and quoted directly into the statement.
            string sql = "SELECT id_upper FROM vv_daten.t_importpakete WHERE id_guid = '" + id_guidExportpaket.AlsTextFuerSql () + "'";
            tempVerbindungHelfer.Dbpg.Abfrage ("HoleIdGuidDatei", sql, "id_upper");
            // Takes the first row of the result. First() throws if the export package has no row
            // in t_importpakete.
            var id_guidImport = tempVerbindungHelfer.Dbpg.AbfragenDict ["HoleIdGuidDatei"].First ().Value ["id_upper"].ToString ();
            // The lookup connection is closed here, because the subset work below runs on the
            // separate VV instance.
            tempVerbindungHelfer.Dbpg.VerbSchliessen ();

            //air für Erzeugung der Subsets
            Cursor.Current = Cursors.WaitCursor;
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere (id_guidImport, "ImportdateiErzeugeSubsets_Raster");

            // m_FunktionsId, the id of the current special function, is passed through to the
            // subset creation.
            var ergebnis = vorverarbeitung.ImportDateiR.ErzeugeSubsets (id_guidImport, id_guidExportpaket, m_FunktionsId, vorverarbeitung.TiffExportPfadAufPGServer, vorverarbeitung.TiffKopienPfadLokal);

            if (!ergebnis) {
                vorverarbeitung.Beenden_MitMeldung_Logdatei (false, "Fehler", "Fehler bei Erzeugung der Subsets; Programm wird beendet.\r\n\r\n" + vorverarbeitung.ImportDateiR.Prot.Protokolldatei, "");
                return false;
            }

            vorverarbeitung.Beenden_MitMeldung_Logdatei (ergebnis, "Erzeugung von Subsets", "", "Erzeugung von Subsets erfolgreich beendet");
            return true;
        }

        /// <summary>
        /// Raster counterpart of the vector substructure deletion. It works the same way but uses
        /// ImportDateiR and its protocol.
        /// </summary>
        internal bool VV_LoescheUnterstruktur_Raster (string loeschdef)
        {
            string id_guidImport;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Importdatei", out id_guidImport)) return false;

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere (id_guidImport, "VorvLoeschProt");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.ImportDateiR.UDVUnterstruktur.Löschen (id_guidImport, vorverarbeitung._rasterodervektor, loeschdef, meldungen, out meldungen);

            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "Löschen der Unterstruktur", meldungen.Last ().Meldung_Text, meldungen.Last ().Meldung_Text);
            return erg;
        }

        /// <summary>
        /// Deletes the packages derived from one selected raster import data package, using an
        /// Importpaket_Raster that shares the VV's Dbpg and Mdb connections.
        /// </summary>
        internal bool VV_ImportDatenpaketRaster_LoescheAbgeleiteteDatenpakete ()
        {
            string id_guid;

            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "ImportDatenpaketRaster", out id_guid)) return false;

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            // This overload of Instanziiere takes only a protocol name, because the package id is
            // set on the Importpaket_Raster object instead.
            vorverarbeitung.Instanziiere ("VorvLoeschProtRasterImpDatenpaketSub");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var impAddWMDatenpaket = new MoRE.Vorverarbeitung.VV.Raster_Importdatei.Importpaket_Raster (vorverarbeitung.Dbpg, vorverarbeitung.Mdb);
            impAddWMDatenpaket.id_guid_importpaket = id_guid;
            // On failure, an error event is added to the protocol and false is returned without
            // calling Beenden_MitMeldung_Logdatei. On success, the operation's own messages are
            // appended.
            if (!impAddWMDatenpaket.LöscheAbgeleiteteDatenpakete (out var meldungenImpAddWMDatenpaket)) {
                meldungen.Add (new Protokollierung.Ereignis (true, "Unterstruktur zu Importpaket " + id_guid + " konnte nicht gelöscht werden"));
                return false;
            }
            meldungen.AddRange (meldungenImpAddWMDatenpaket);
            return true;
        }

        /// <summary>
        /// Deletes all selected raster data packages in one call. The "n" argument lets
        /// Vorabpruefung accept any number of selected rows, and every selected row contributes its
        /// id_guid.
        /// </summary>
        internal bool VV_Loesche_DatenpaketeRaster ()
        {
            List<string> ids_datenpakete = new List<string> ();

            int ind_id_guid_datenpaket = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "n", "Datenpakete");
            if (ind_id_guid_datenpaket == -1) return false;

            foreach (DataGridViewRow zeile in m_FormHaupt.m_DataGrid.SelectedRows) {
                // Value.ToString() throws NullReferenceException for a row whose id cell is empty.
                string id_guid_datenpaket = zeile.Cells[ind_id_guid_datenpaket].Value.ToString ();
                ids_datenpakete.Add (id_guid_datenpaket);
            }

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere ("VorvLoeschProtRasterDatenpaket");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.Raster_Datenpakete_löschen (ids_datenpakete);

            // The operation returns its status together with its messages, and those messages are
            // appended to the protocol list before any report.
            meldungen.AddRange (erg.Meldungen);

            if (!erg.Status) {
                vorverarbeitung.Beenden_MitMeldung_Logdatei (false, "Löschen der Datenpakete" , erg.Meldungen.Last().Meldung_Text , "");
                return false;
            }

            vorverarbeitung.Beenden_MitMeldung_Logdatei (true, "Löschen der Datenpakete", "", erg.Meldungen.Last ().Meldung_Text);
            return false;
        }

        /// <summary>
        /// Rescaling/Maßstabtransformation für das aktuell ausgewählte Raster-Datenpaket durchführen.
        /// </summary>
        /// <returns></returns>
        internal bool VV_DatenpaketRaster_Rescaling ()
        {
            List<string> ids_guid_datenpaket = new List<string> ();

            // Exactly one package must be selected. Vorabpruefung returns -1 after handling a
            // wrong selection, otherwise the index of the id_guid column.
            int ind_id_guid_datenpaket = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "1", "Datenpaket");
            if (ind_id_guid_datenpaket == -1) return false;
            string ausgewaehltesDatenpaket_guid = m_FormHaupt.m_DataGrid.SelectedRows [0].Cells [ind_id_guid_datenpaket].Value.ToString ();

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere ("VorvRasterRescalingProt");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var ergebnis_id_guid = "Ergebnisraster_" + System.Guid.NewGuid ().ToString ().Substring (1, 5);

            // Raster_Rescaling receives the protocol list and returns an updated list through
            // meldungen. Its last entry is used as the dialog text.
            var erg = vorverarbeitung.Raster_Rescaling (ergebnis_id_guid, ausgewaehltesDatenpaket_guid, meldungen, out meldungen);

            string meldung = meldungen.Last ().Meldung_Text;

            vorverarbeitung.ImportDateiR.Prot.Meldungsliste.AddRange (meldungen);
            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "VorvRasterRescalingProt", meldung, meldung);
            return erg;
        }

        /// <summary>
        /// Rasterrechenoperation für im Protokoll aufgeführte Raster-Datenpakete im Eingangsjahrestupel durchführen, wenn 1 ausgewählt ist.
        /// </summary>
        /// <returns></returns>
        internal bool VV_Rasterrechner1Raster ()
        {
            List<string> ids_guid_datenpaket = new List<string> ();

            int ind_id_guid_datenpaket = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "1", "Datenpaket");
            if (ind_id_guid_datenpaket == -1) return false;
            string ausgewaehltesDatenpaket_guid = m_FormHaupt.m_DataGrid.SelectedRows [0].Cells [ind_id_guid_datenpaket].Value.ToString ();

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere ("VorvRasterverschneidungProt");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.Raster_Rechner_1_Raster (ausgewaehltesDatenpaket_guid, meldungen, out meldungen);

            string meldung = meldungen.Last ().Meldung_Text;

            vorverarbeitung.ImportDateiR.Prot.Meldungsliste.AddRange (meldungen);
            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "Rasterrechner 1 Raster", meldung, meldung);
            return erg;
        }

        /// <summary>
        /// Runs the raster calculator on two selected data packages. The first and last collected
        /// ids become the two operands, in the grid's SelectedRows order.
        /// </summary>
        internal bool vv_Rasterrechner2Raster ()
        {
            List<string> ids_guid_datenpaket = new List<string> ();

            int ind_id_guid_datenpaket = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "2", "Datenpaket");
            if (ind_id_guid_datenpaket == -1) return false;
            foreach (DataGridViewRow zeile in m_FormHaupt.m_DataGrid.SelectedRows) {
                string id_guid_datenpaket = zeile.Cells [ind_id_guid_datenpaket].Value.ToString ();
                ids_guid_datenpaket.Add (id_guid_datenpaket);
            }

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere ("VorvRasterverschneidungProt");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.Raster_Rechner_2_Raster (ids_guid_datenpaket.First (), ids_guid_datenpaket.Last (), meldungen, out meldungen);

            string meldung = meldungen.Last ().Meldung_Text;

            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "Rasterrechner 2 Raster", meldung, meldung);
            return erg;
        }

        /// <summary>
        /// Merges two selected raster data packages. Operand order comes from SelectedRows, as in
        /// the two-raster calculator.
        /// </summary>
        internal bool VV_Rastermergen2Raster ()
        {
            List<string> ids_guid_datenpaket = new List<string> ();

            int ind_id_guid_datenpaket = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "2", "Datenpaket");
            if (ind_id_guid_datenpaket == -1) return false;
            foreach (DataGridViewRow zeile in m_FormHaupt.m_DataGrid.SelectedRows) {
                string id_guid_datenpaket = zeile.Cells [ind_id_guid_datenpaket].Value.ToString ();
                ids_guid_datenpaket.Add (id_guid_datenpaket);
            }

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere ("VorvRastermergenProt");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;


            //Programm durchlaufen
            var erg = vorverarbeitung.RasterMergen_2_Raster (ids_guid_datenpaket.First (), ids_guid_datenpaket.Last (), meldungen, out meldungen);

            string meldung = meldungen.Last ().Meldung_Text;

            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "RasterMergen 2 Raster", meldung, meldung);
            return erg;
        }

        /// <summary>
        /// Intersects two selected data packages, vector with raster. The resulting polygons are
        /// named "Verschneidungspolygone_" plus five hex characters from a new GUID.
        /// </summary>
        internal bool VV_Vektor_Raster_Verschneidung ()
        {
            List<string> ids_guid_datenpaket = new List<string> ();

            int ind_id_guid_datenpaket = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "2", "Datenpaket");
            if (ind_id_guid_datenpaket == -1) return false;
            foreach (DataGridViewRow zeile in m_FormHaupt.m_DataGrid.SelectedRows) {
                string id_guid_datenpaket = zeile.Cells [ind_id_guid_datenpaket].Value.ToString ();
                ids_guid_datenpaket.Add (id_guid_datenpaket);
            }

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "r");
            vorverarbeitung.Instanziiere ("VorvRasterverschneidungProt");
            var meldungen = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;
            var meldungen1 = vorverarbeitung.ImportDateiR.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.Vektor_Raster_Verschneidung ("Verschneidungspolygone_" + System.Guid.NewGuid ().ToString ().Substring (1, 5), ids_guid_datenpaket, meldungen1, out meldungen);

            string meldung = meldungen.Last ().Meldung_Text;

            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "Vektor_Raster_Verschneidung_mit_Aggregierung", meldung, meldung);
            return erg;
        }
        #endregion
        #endregion
        #region Ergebnis

        /// <summary>
        /// Evaluates the formulas of the one selected result, using a VV created for application
        /// "e".
        /// </summary>
        internal bool VV_Ergebnis_Formelauswertung ()
        {
            string idGuidErgebnis = "";
            if (!VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "Ergebnis", out idGuidErgebnis))
                return false;

            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "e");
            vorverarbeitung.Instanziiere (parWerkzeug: "Formelauswertung");

            List<Protokollierung.Ereignis> meldungenErg = new List<Protokollierung.Ereignis> ();
            // Starts from a new, empty message list rather than the protocol list. The filled list
            // is then appended to the Dbpg message list so that it reaches the log file.
            var erg = vorverarbeitung.Ergebnis_Formelauswertung (idGuidErgebnis, meldungenErg, out meldungenErg);


            string meldung = meldungenErg.Last ().Meldung_Text;

            vorverarbeitung.Dbpg.Meldungsliste.AddRange (meldungenErg);
            vorverarbeitung.Beenden_MitMeldung_Logdatei (erg, "Ergebnis_Formelauswertung", meldung, meldung);
            return erg;
        }


        /// <summary>
        /// Deletes all selected results. This uses a vector VV instance and its ImportDateiV
        /// protocol, with the same status-and-messages pattern as the raster package deletion.
        /// </summary>
        internal bool VV_Loesche_Ergebnisse ()
        {
            List<string> ids_ergebnisse = new List<string> ();

            int ind_id_guid_ergebnis = Vorabpruefung (m_FormHaupt.m_DataGrid.SelectedRows, "id_guid", "n", "Ergebnisse");
            if (ind_id_guid_ergebnis == -1) return false;

            foreach (DataGridViewRow zeile in m_FormHaupt.m_DataGrid.SelectedRows) {
                string id_guid_ergebnis = zeile.Cells [ind_id_guid_ergebnis].Value.ToString ();
                ids_ergebnisse.Add (id_guid_ergebnis);
            }

            //Prozess initialisieren
            var vorverarbeitung = new MoRE.Vorverarbeitung.VV (parAnwendung: "v");
            vorverarbeitung.Instanziiere ("VorvErgebnisLoeschProt");
            var meldungen = vorverarbeitung.ImportDateiV.Prot.Meldungsliste;

            //Programm durchlaufen
            var erg = vorverarbeitung.Ergebnisse_Loeschen (ids_ergebnisse , meldungen);

            meldungen.AddRange (erg.Meldungen);

            if (!erg.Status) {
                vorverarbeitung.Beenden_MitMeldung_Logdatei (false, "Löschen der Ergebnisse", erg.Meldungen.Last().Meldung_Text, "");
                return false;
            }

            vorverarbeitung.Beenden_MitMeldung_Logdatei (true, "Löschen der Ergebnisse", "", erg.Meldungen.Last().Meldung_Text);
            return false;
        }
        #endregion
        #region Allgemeine Funktionen für die Vorverarbeitung


        /// <summary>
        /// Accepts exactly one selected row and returns its id through importdatei_ID. The out
        /// value is "" whenever the method returns false.
        /// </summary>
        private bool VV_Helfer_FormHauptWähleGenau1DateiOderExportpaket (DataGridViewSelectedRowCollection selectedRows, string NameIdSpalte, string ObjektBezeichnerPluralOderSingular, out string importdatei_ID)
        {
            var zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            importdatei_ID = "";

            // "1" requires a single selection, and ObjektBezeichnerPluralOderSingular names the
            // object in the message. A result of -1 means Vorabpruefung has already handled the
            // wrong selection.
            int column = Vorabpruefung (zeilen, NameIdSpalte, "1", ObjektBezeichnerPluralOderSingular);
            if (column == -1) return false;

            try {
                importdatei_ID = zeilen [0].Cells [column].Value.ToString ();
                return true;
            } catch (Exception ex) {
                MeldungsFenster.Zeigen ("Id der " + ObjektBezeichnerPluralOderSingular + " konnten nicht gelesen werden!\n\n" + ex);
                return false;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Loads one scenario by id from the main or KKM scenario table. It returns null if the
        /// query fails or no row matches.
        /// </summary>
        private Szenario GibSzenario(SYVELIO.DBFactory db, int idSzenario) {
			// Under SQLite, the dotted name is wrapped in double quotes so that it is read as one
			// table identifier. With KKM and SQLite, the table becomes
			// "kkm_szenarien.t_szenarien". Other DBMSs see schema.table.
			string geschuetzt = m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : String.Empty;
			string m1 = _istMethodeFuerKkm ? "kkm_" : String.Empty;
			string sql2 = String.Format
				( "\r\nSELECT " 
				+ "\r\n  name, " 
				+ "\r\n  bearbeiter, " 
				+ "\r\n  erstellt_am, " 
				+ "\r\n  bemerkungen, " 
				+ "\r\n  art, " 
				+ "\r\n  id_quelle " 
				+ "\r\nFROM " 
				+ "\r\n  {0}{1}szenarien.t_szenarien{2}" 
				+ "\r\nWHERE " 
				+ "\r\n  id = {3} " , new object[]{geschuetzt,m1,geschuetzt,idSzenario});
			if (!db.SQLAbfrage(sql2)) {
				return null;
			}
			// The using block disposes the reader on every return path, including when no row is
			// found.
			using (db.Reader) {
				if (db.Reader.Read()) {
					string m2 = db.Reader["name"].ToString();
					string m3 = db.Reader["bearbeiter"].ToString();
					// Ordinal reads depend on the SELECT column order: 2 is erstellt_am, 4 is art,
					// and 5 is id_quelle. A null creation date becomes the current time.
					DateTime m4 = db.Reader.IsDBNull(2) ? DateTime.Now : db.Reader.GetDateTime(2);
					string m5 = db.Reader["bemerkungen"].ToString();
					int art = db.Reader.GetInt32(4);
					// A null id_quelle is stored as Int32.MinValue, so callers must treat that
					// value as "no source".
					int m6 = db.Reader.IsDBNull(5) ? Int32.MinValue : db.Reader.GetInt32(5);
					return new Szenario {
						Name = m2,
						Bearbeiter = m3,
						ErstelltAm = m4,
						Bemerkungen = m5,
						Art = art,
						IdQuelle = m6
					};
				}
				return null;
			}
		}
		
		/// <summary>
		/// Finds a free name for a copy of a scenario. It tries the translated "Kopie von
		/// &lt;name&gt;" first, then "Kopie 1 von &lt;name&gt;", "Kopie 2 von &lt;name&gt;" and so
		/// on, until no row in t_szenarien has that name. It returns an empty string if any query
		/// fails.
		/// </summary>
		private String ErmittleNameNeuZuSzenario(SYVELIO.DBFactory db, String name) {
			string geschuetzt = m_FormHaupt.m_DBMS == DBMS.SQLite ? "\"" : String.Empty;
			string m1 = _istMethodeFuerKkm ? "kkm_" : String.Empty;
			String nameNeu = m_FormHaupt.m_Dol.Ueb("UDV", "Kopie von") + " " + name;
			String sql = "\r\nSELECT " 
				+ "\r\n  1" 
				+ "\r\nFROM " 
				+ "\r\n  " + geschuetzt + m1 + "szenarien.t_szenarien" + geschuetzt 
				+ "\r\nWHERE " 
				+ "\r\n  name = '" + nameNeu.AlsTextFuerSql() + "' ";
			if (!db.SQLAbfrage(sql)) {
				return string.Empty;
			}
			bool vorhandenerNamen = false;
			using (db.Reader) {
				if (db.Reader.HasRows) {
					vorhandenerNamen = true;
				}
				int counter = 1;
				while (vorhandenerNamen) {
					// The translated pattern still contains {0}, so it is formatted once to add
					// the scenario name and again to insert the counter. For example, counter 1
					// gives "Kopie 1 von Basis".
					nameNeu = String.Format("{0} {1}", m_FormHaupt.m_Dol.Ueb("Kopie {0} von"), name);
					nameNeu = String.Format(nameNeu, counter++);
					sql = "\r\nSELECT " 
						+ "\r\n  1" 
						+ "\r\nFROM " 
						+ "\r\n  " + geschuetzt + m1 + "szenarien.t_szenarien" + geschuetzt 
						+ "\r\nWHERE " 
						+ "\r\n  name = '" + nameNeu.AlsTextFuerSql() + "' ";
					if (!db.SQLAbfrage(sql)) {
						return string.Empty;
					}
					// Each check only tests HasRows, so the loop ends at the first name not found
					// in the table.
					vorhandenerNamen = db.Reader.HasRows;
				}
			}
			return nameNeu;
		}
		
		/// <summary>
		/// Reads (name, count) pairs from the given query, lets the user pick from them in a list
		/// dialog, and returns the picked names sorted with the default string comparer.
		/// </summary>
		private IOrderedEnumerable<String> GibVariablenZuRechenlauf (string sql, string titel) {
			Dictionary<String,Int64> varInfo = new Dictionary<String,Int64>();
			if (!m_FormHaupt.m_DB.SQLAbfrage(sql)) {
				return null;
			}
			while (m_FormHaupt.m_DB.Reader.Read()) {
				// The first column must be a string and the second an Int64. A repeated name makes
				// Dictionary.Add throw ArgumentException.
				varInfo.Add(m_FormHaupt.m_DB.Reader.GetString(0), m_FormHaupt.m_DB.Reader.GetInt64(1));
			}
			m_FormHaupt.m_DB.Reader.Close();
			// An empty result shows a translated notice and returns null, the same value as a
			// failed query, so callers cannot tell the two cases apart.
			if (varInfo.Count == 0) {
				MeldungsFenster.Zeigen(m_FormHaupt.m_Dol.Ueb("Rechenlauf oder Ergebnissatz enthält keine Ergebnisse"));
				return null;
			}
			List<String> auswahl = ZeigeAuswahlliste(varInfo, titel).ToList();
			return auswahl.OrderBy(e => e);
		}
		
		/// <summary>
		/// Writes the ExcelXMLSchreiber content either as CSV, at a path the user chooses, or as
		/// XLSX, at the existing file name with its extension changed.
		/// </summary>
		private bool ErzeugeXlsOderCsv(ExcelXMLSchreiben excelXmlSchreiber, bool alsCsv) {
			if (alsCsv) {
				using (SaveFileDialog saveFileDialog = new SaveFileDialog()) {
					saveFileDialog.RestoreDirectory = true;
					saveFileDialog.AddExtension = true;
					saveFileDialog.CheckPathExists = true;
					saveFileDialog.DefaultExt = ".csv";
					saveFileDialog.Filter = "Comma-separated values (*.csv)|*.csv|Alle Dateien (*.*)|*.*";
					// The dialog starts from the current file name without its extension, and
					// DefaultExt plus AddExtension add ".csv" back.
					saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(excelXmlSchreiber.EinDateiName);
					// Cancelling the dialog returns true, so the caller treats a cancelled save as
					// no error.
					if (saveFileDialog.ShowDialog() != DialogResult.OK) {
						return true;
					}
					excelXmlSchreiber.EinDateiName = saveFileDialog.FileName;
				}
				// The WarteMausZeiger instance lives for the using block that wraps the CSV write.
				using (new WarteMausZeiger(m_FormHaupt)) {
					return excelXmlSchreiber.ErzeugeCsv(true);
				}
			} else {
				// The XLSX path shows no dialog. For example, "Ergebnis.csv" becomes
				// "Ergebnis.xlsx" in the same folder.
				excelXmlSchreiber.EinDateiName = System.IO.Path.ChangeExtension(excelXmlSchreiber.EinDateiName, "xlsx");
				using (new WarteMausZeiger(m_FormHaupt)) {
					return excelXmlSchreiber.ErzeugeXlsx();
				}
			}
		}
	}
}
