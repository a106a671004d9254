/*
 * Copies pending installer-portal documents for the chosen grid rows into the document management.
 * Ausfuehren maps the grid's table label to an id column, and ErmittleDokumenteZuAnlagennummer
 * loads the documents not yet taken over for each id. DokumentenInfo.DateiLokal then downloads
 * each document into the temp folder. The downloads are copied to their portal file names, passed
 * to FormDokuVwg.DokumenteHinzufuegen and then deleted. Only documents without download or import
 * failure get their takeover date set, which hides them from later queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using SYVELIO;
using syvaVio.LORBEVEL.InstallateurPortal;
using syneVo;
using DevExpress.Utils.Extensions;
using Microsoft.VisualBasic.FileIO;
using Oracle.ManagedDataAccess.Client;

namespace TelbeNia.Installateurportal
{
    /// <summary>
    /// One instance performs the import for the current grid rows of the given main form.
    /// </summary>
    public class DokumentenImport
    {
        private FormHaupt _formHaupt;

        #region DbCommands

        /// <summary>
        /// Combines three document sources for one feed-in id, labelled Allgemein, Messkonzept and
        /// Speicherschema. UNION drops identical rows, but a document reached through two branches
        /// stays twice because kategorie differs. Every branch returns only documents whose
        /// takeover date is still NULL.
        /// </summary>
        private const string _sqlAbfrageDokumenteEinspeiser =
        #region SqlDokumenteEinspeiser
        @"
SELECT
  'Allgemein' AS kategorie,
  doc.filename,
  doc.cokdocid,
  doc.url, 
  doc.id_gridregistration,
  doc.id_guid
FROM
  t_installateurportal_document doc JOIN t_strom_einspeisungen_komplett ek
                                    ON   doc.id_gridregistration = ek.id_gridregistration
WHERE
      ek.einspeisungs_id = :einspeisungs_id
  AND doc.datum_uebernahme_in_stammdaten IS NULL

UNION 

SELECT
  'Messkonzept' AS kategorie,
  doc.filename,
  doc.cokdocid,
  doc.url, 
  gr.id_guid AS id_gridregistration,
  doc.id_guid
FROM
  t_installateurportal_document doc JOIN t_installateurportal_meteringconcept mc
                                    ON   doc.id_guid = mc.id_imagedocument
                                    JOIN t_installateurportal_gridregistration gr
                                    ON   mc.id_guid = gr.id_meteringconcept
                                    JOIN t_strom_einspeisungen_komplett ek
                                    ON   gr.id_guid = ek.id_gridregistration
WHERE
      ek.einspeisungs_id = :einspeisungs_id
  AND doc.datum_uebernahme_in_stammdaten IS NULL

UNION 

SELECT
  'Speicherschema' AS kategorie,
  doc.filename,
  doc.cokdocid,
  doc.url, 
  gr.id_guid AS id_gridregistration,
  doc.id_guid
FROM
  t_installateurportal_document doc JOIN t_installateurportal_meteringconcept mc
                                    ON   doc.id_guid = mc.id_imagedocument
                                    JOIN t_installateurportal_gridregistration gr
                                    ON   mc.id_guid = gr.id_storageconcept
                                    JOIN t_strom_einspeisungen_komplett ek
                                    ON   gr.id_guid = ek.id_gridregistration
WHERE
      ek.einspeisungs_id = :einspeisungs_id
  AND doc.datum_uebernahme_in_stammdaten IS NULL ";
        #endregion

        /// <summary>
        /// The three consumer-device queries differ only in the joined device table; all take the
        /// device id as :id and return only the Allgemein category.
        /// </summary>
        private const string _sqlAbfrageDokumenteSonstigeVerbrauchsgeraete =
        #region SqlDokumenteSonstigeVerbrauchsgeraete
        @"
SELECT
  'Allgemein' AS kategorie,
  doc.filename,
  doc.cokdocid,
  doc.url, 
  doc.id_gridregistration,
  doc.id_guid
FROM
  t_installateurportal_document doc JOIN t_strom_verbrauchsgeraete_sonstige_geraete vg
                                    ON   doc.id_gridregistration = vg.id_gridregistration
WHERE
      doc.datum_uebernahme_in_stammdaten IS NULL 
  AND vg.id = :id ";
        #endregion

        private const string _sqlAbfrageDokumenteLadeeinrichtung =
        #region SqlDokumenteLadeeinrichtung
        @"
SELECT
  'Allgemein' AS kategorie,
  doc.filename,
  doc.cokdocid,
  doc.url, 
  doc.id_gridregistration,
  doc.id_guid
FROM
  t_installateurportal_document doc JOIN t_strom_verbrauchsgeraete_ladeeinrichtungen vg
                                    ON   doc.id_gridregistration = vg.id_gridregistration
WHERE
      doc.datum_uebernahme_in_stammdaten IS NULL 
  AND vg.id = :id ";
        #endregion

        private const string _sqlAbfrageDokumenteWaermepumpe =
        #region SqlDokumenteWaermepumpe
        @"
SELECT
  'Allgemein' AS kategorie,
  doc.filename,
  doc.cokdocid,
  doc.url, 
  doc.id_gridregistration,
  doc.id_guid
FROM
  t_installateurportal_document doc JOIN t_strom_verbrauchsgeraete_waermepumpen vg
                                    ON   doc.id_gridregistration = vg.id_gridregistration
WHERE
      doc.datum_uebernahme_in_stammdaten IS NULL 
  AND vg.id = :id ";
        #endregion

        /// <summary>
        /// Sets the takeover date for one document; because of the IS NULL condition, a second call
        /// for the same id_guid changes nothing and keeps the first date.
        /// </summary>
        private const string _sqlDokumenteUebernommenMarkieren =
        #region SqlDokumenteUebernommenMarkieren
        @"
UPDATE
  t_installateurportal_document
SET
  datum_uebernahme_in_stammdaten = SYSDATE
WHERE
      datum_uebernahme_in_stammdaten IS NULL
  AND id_guid = :id_guid ";
        #endregion
        #endregion

        public DokumentenImport(FormHaupt formHaupt)
        {
            _formHaupt = formHaupt;
        }

        /// <summary>
        /// Returns false only when the table label or the id column is unknown. Exceptions during
        /// the import are not caught here and leave the method after the finally block closes the
        /// wait form. Failed documents are skipped, and the result is still true.
        /// </summary>
        public bool Ausfuehren()
        {
            var aktuelleZeilen = new List<DataGridViewRow>();
            if (_formHaupt.m_DataGrid.SelectedRows.Count > 0)
            {
                aktuelleZeilen.AddRange(_formHaupt.m_DataGrid.SelectedRows.Cast<DataGridViewRow>());
            }
            else
            {
                aktuelleZeilen.AddRange(_formHaupt.m_DataGrid.Rows.Cast<DataGridViewRow>());
            }
            var tabelle = _formHaupt.m_TabellenInfo.Bezeichner;
            string spaltenName;
            // The label also selects the query in ErmittleDokumenteZuAnlagennummer, where every
            // label other than the three consumer devices falls to the feed-in query; only the
            // labels accepted here reach it.
            switch (tabelle)
            {
                case "Biomasse Anlage":
                case "Kraft-Wärme-Kopplung Anlage":
                case "Photovoltaik Anlage":
                case "Wasserkraft Anlage":
                case "Windkraft Anlage":
                    spaltenName = "Anlagennummer";
                    break;
                case "Ladeeinrichtung":
                case "Sonstiges Verbrauchsgerät":
                case "Wärmepumpe":
                    spaltenName = "Id";
                    break;
                default:
                    MeldungsFenster.Zeigen($"Unbekanntes Netzanmeldungsgerät '{tabelle}'!");
                    return false;
            }
            var idxSpaltenName = Sonderfunktionen.SpaltenIndex(_formHaupt, spaltenName, true);
            if (idxSpaltenName == -1)
            {
                MeldungsFenster.Zeigen($"Kann Spalte '{spaltenName}' nicht finden!");
                return false;
            }
            try
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
                _formHaupt.SplashScreenManager.ShowWaitForm();
                _formHaupt.SplashScreenManager.SetWaitFormCaption("Dokumentenübernahme aus Installateurportal");
                // One connection and one prepared UPDATE command serve all rows; only the :id_guid
                // value changes per document.
                using (var verbindung = _formHaupt.m_DB.m_DbFactory.CreateConnection())
                {
                    using (var commandDokumenteUebernommenMarkieren = verbindung.CreateCommand() as OracleCommand)
                    {
                        verbindung.ConnectionString = _formHaupt.m_DB.VerbindungsString;
                        verbindung.Open();

                        commandDokumenteUebernommenMarkieren.CommandText = _sqlDokumenteUebernommenMarkieren;
                        // BindByName makes the Oracle provider match the parameter by its name
                        // instead of by position.
                        commandDokumenteUebernommenMarkieren.BindByName = true;
                        var paramIdGuid = commandDokumenteUebernommenMarkieren.CreateParameter();
                        paramIdGuid.ParameterName = ":id_guid";
                        paramIdGuid.OracleDbType = OracleDbType.Varchar2;
                        commandDokumenteUebernommenMarkieren.Parameters.Add(paramIdGuid);

                        // A single document-management form instance receives the documents of all
                        // rows.
                        var dokumentenverwaltung = new FormDokuVwg(_formHaupt);
                        foreach (var zeile in aktuelleZeilen)
                        {
                            if (zeile.Index != -1)
                            {
                                var anlagenNr = zeile.Cells[idxSpaltenName].Value.ToString();
                                // The lookup opens its own connection, and on error it shows a
                                // message and returns the documents read so far.
                                var dokumente = new List<DokumentenInfo>(ErmittleDokumenteZuAnlagennummer(anlagenNr, tabelle));
                                if (dokumente.Count() != 0)
                                {
                                    // ErmittleDokumenteZuAnlagennummer closes the wait form when
                                    // it fails, so the form is reopened before continuing.
                                    if (!_formHaupt.SplashScreenManager.IsSplashFormVisible)
                                    {
                                        _formHaupt.SplashScreenManager.ShowWaitForm();
                                    }
                                    _formHaupt.SplashScreenManager.SetWaitFormDescription($"Importiere Dokumente für {tabelle} {anlagenNr}");
                                    var fehlerDokumente = new List<DokumentenInfo>();
                                    foreach (var dok in dokumente)
                                    {
                                        // Reading DateiLokal downloads the file on first access.
                                        // An empty result means the download failed, and that
                                        // document is left out of the import.
                                        if (String.IsNullOrEmpty(dok.DateiLokal))
                                        {
                                            fehlerDokumente.Add(dok);
                                        }
                                        else
                                        {
                                            // The temp file is named after cokdocid, so it is
                                            // copied next to itself under the portal file name,
                                            // and the document management receives that name.
                                            // Path.GetFileName keeps only the last part of the
                                            // portal name.
                                            var neuerName = Path.Combine(
                                                Path.GetDirectoryName(dok.DateiLokal),
                                                Path.GetFileName(dok.DateinameAusPortal));
                                            File.Copy(dok.DateiLokal, neuerName, overwrite: true);
                                        }
                                    }
                                    // Removal matches through DokumentenInfo.Equals, which ignores
                                    // Kategorie, so every entry describing the same document is
                                    // removed together.
                                    dokumente.Remove(fehlerDokumente.Contains);

                                    // Import path text, e.g. "[Wärmepumpe: 42]" for table
                                    // Wärmepumpe and id 42.
                                    var strImportPfad = $"[{tabelle}: {anlagenNr}]";
                                    // The path sequence and the category list come from the same
                                    // list in the same order, so each file is paired with its
                                    // category by position.
                                    dokumentenverwaltung.DokumenteHinzufuegen(
                                        dokumente.Select(d => Path.Combine(Path.GetDirectoryName(d.DateiLokal), Path.GetFileName(d.DateinameAusPortal))),
                                        dokumente.Select(d => d.Kategorie).ToList(),
                                        importPfad: strImportPfad,
                                        strQuelle: "Thüga Installateurportal");
                                    // This has to run before the files are deleted. Every
                                    // DateiLokal access checks that the temp file still exists and
                                    // would otherwise download it again.
                                    var fehlerhafteImporte = dokumente.Where(d =>
                                        dokumentenverwaltung.FehlerhafteDokumente.Contains(Path.Combine(Path.GetDirectoryName(d.DateiLokal), Path.GetFileName(d.DateinameAusPortal)))).ToList();
                                    // Hochgeladene Dokumente löschen
                                    dokumente.ForEach(d => {
                                        // Both the renamed copy and the downloaded temp file are
                                        // deleted for every remaining document, whether imported
                                        // or not; delete errors are ignored.
                                        var neuerName = Path.Combine(Path.GetDirectoryName(d.DateiLokal), Path.GetFileName(d.DateinameAusPortal));
                                        try
                                        {
                                            File.Delete(neuerName);
                                            File.Delete(d.DateiLokal);
                                        }
                                        catch
                                        {
                                            // Mache nichts
                                        }
                                    });

                                    // Documents the document management reported as failed are
                                    // dropped here, so their takeover date stays NULL and the next
                                    // run finds them again.
                                    dokumente.Remove(fehlerhafteImporte.Contains);

                                    dokumente.ForEach(d => {
                                        try
                                        {
                                            // A failed UPDATE is ignored; that document then also
                                            // stays pending for the next run.
                                            paramIdGuid.Value = d.IdGuid;
                                            commandDokumenteUebernommenMarkieren.ExecuteNonQuery();
                                        }
                                        catch
                                        {
                                            // Mache nichts
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
                return true;
            }
            finally
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
            }
        }

        /// <summary>
        /// Reads the pending documents for one id. The command text and parameter name are chosen
        /// from the device type, with the feed-in query as the default.
        /// </summary>
        private List<DokumentenInfo> ErmittleDokumenteZuAnlagennummer(string anlagenNummer, string netzanmeldungsGeraeteart)
        {
            var dokumenteInfoListe = new List<DokumentenInfo>();
            try
            {
                using (var verbindung = _formHaupt.m_DB.m_DbFactory.CreateConnection())
                {
                    using (var command = verbindung.CreateCommand() as OracleCommand)
                    {
                        verbindung.ConnectionString = _formHaupt.m_DB.VerbindungsString;
                        verbindung.Open();

                        var parameter = command.CreateParameter();
                        switch (netzanmeldungsGeraeteart)
                        {
                            case "Sonstiges Verbrauchsgerät":
                                command.CommandText = _sqlAbfrageDokumenteSonstigeVerbrauchsgeraete;
                                parameter.ParameterName = ":id";
                                break;
                            case "Ladeeinrichtung":
                                command.CommandText = _sqlAbfrageDokumenteLadeeinrichtung;
                                parameter.ParameterName = ":id";
                                break;
                            case "Wärmepumpe":
                                command.CommandText = _sqlAbfrageDokumenteWaermepumpe;
                                parameter.ParameterName = ":id";
                                break;
                            default:
                                command.CommandText = _sqlAbfrageDokumenteEinspeiser;
                                parameter.ParameterName = ":einspeisungs_id";
                                break;
                        }
                        // The id is bound as a string for every query, e.g. anlagenNr "42" taken
                        // from the grid cell text.
                        parameter.DbType = DbType.String;
                        parameter.Value = anlagenNummer;
                        command.BindByName = true;
                        command.Parameters.Add(parameter);
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var dokumenteInfo = new DokumentenInfo();
                                dokumenteInfo.Kategorie = reader.GetString(reader.GetOrdinal("kategorie"));
                                dokumenteInfo.IdGridregistration = reader.GetString(reader.GetOrdinal("id_gridregistration"));
                                int idxOrdinal = reader.GetOrdinal("filename");
                                // NULL file names become empty strings; kategorie and
                                // id_gridregistration are read without such a check.
                                dokumenteInfo.DateinameAusPortal = reader.IsDBNull(idxOrdinal) ? String.Empty : reader.GetString(idxOrdinal);
                                idxOrdinal = reader.GetOrdinal("cokdocid");
                                dokumenteInfo.OriginalDateinameAusPortal = reader.IsDBNull(idxOrdinal) ? String.Empty : reader.GetString(idxOrdinal);
                                idxOrdinal = reader.GetOrdinal("url");
                                // Rows without a URL are not added, because nothing could be
                                // downloaded for them.
                                if (!reader.IsDBNull(idxOrdinal))
                                {
                                    dokumenteInfo.Url = reader.GetString(idxOrdinal);
                                    dokumenteInfo.IdGuid = reader.GetString(reader.GetOrdinal("id_guid"));
                                    dokumenteInfoListe.Add(dokumenteInfo);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On error, the wait form is closed before the message is shown, and the partially
                // filled list is returned to the caller.
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
                MeldungsFenster.Zeigen(ex.Message);
            }

            return dokumenteInfoListe;
        }

        /// <summary>
        /// Describes one portal document and lazily provides a local downloaded copy of it.
        /// </summary>
        private class DokumentenInfo
        {
            public string DateinameAusPortal { get; set; }
            public string OriginalDateinameAusPortal { get; set; }
            public string Url { get; set; }
            public string Kategorie { get; set; }
            public string IdGridregistration { get; set; }
            public string IdGuid { get; set; }

            /// <summary>
            /// Path of the last download; it is empty after a failed download.
            /// </summary>
            private string _dateiLokal;
            public string DateiLokal
            {
                get
                {
                    return GibDateiLokal();
                }
            }

            /// <summary>
            /// The last download is reused only while the file exists and is longer than zero
            /// bytes; otherwise it is fetched again. Example: a download that produced an empty
            /// file is retried on the next DateiLokal access.
            /// </summary>
            private string GibDateiLokal()
            {
                #region Datei bereits gesucht und gefunden
                if (!String.IsNullOrWhiteSpace(_dateiLokal))
                {
                    FileInfo fileInfo = new FileInfo(_dateiLokal);
                    if (fileInfo.Exists && fileInfo.Length > 0)
                    {
                        return _dateiLokal;
                    }
                }
                #endregion
                #region Temporäre Datei herunterladen
                // The temp file name is the last part of cokdocid, placed in the user's temp
                // folder.
                _dateiLokal = Path.Combine(SpecialDirectories.Temp, Path.GetFileName(OriginalDateinameAusPortal));
                return LadeDatei();
                #endregion
            }

            /// <summary>
            /// Blocks until the HTTP stream is available through Result, then creates or overwrites
            /// the temp file and copies the stream into it. Any failure shows the message and
            /// returns an empty string, which callers treat as a missing file.
            /// </summary>
            private string LadeDatei()
            {
                try
                {
                    using (var httpClient = new HttpClient())
                    {
                        using (var downloadTask = httpClient.GetStreamAsync(Url))
                        {
                            using (FileStream outputStream = new FileStream(_dateiLokal, FileMode.Create))
                            {
                                downloadTask.Result.CopyTo(outputStream);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    _dateiLokal = string.Empty;
                    MeldungsFenster.Zeigen(exception.Message);
                }

                return _dateiLokal;
            }

            // Für List<T>.Contains()
            public override bool Equals(object obj)
            {
                // Equality covers the portal name, cokdocid, URL, grid registration and document
                // id, but not Kategorie or the local path, so the same document under two
                // categories counts as equal.
                var anderesObj = obj as DokumentenInfo;

                return anderesObj != null &&
                    DateinameAusPortal == anderesObj.DateinameAusPortal &&
                    OriginalDateinameAusPortal == anderesObj.OriginalDateinameAusPortal &&
                    Url == anderesObj.Url &&
                    IdGridregistration == anderesObj.IdGridregistration &&
                    IdGuid == anderesObj.IdGuid;
            }

            /// <summary>
            /// Combines the same five properties as Equals, so equal objects get equal hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = -696919606;
                hashCode = hashCode * -1521134295 + DateinameAusPortal.GetHashCode();
                hashCode = hashCode * -1521134295 + OriginalDateinameAusPortal.GetHashCode();
                hashCode = hashCode * -1521134295 + Url.GetHashCode();
                hashCode = hashCode * -1521134295 + IdGridregistration.GetHashCode();
                hashCode = hashCode * -1521134295 + IdGuid.GetHashCode();
                return hashCode;
            }
        }
    }
}
