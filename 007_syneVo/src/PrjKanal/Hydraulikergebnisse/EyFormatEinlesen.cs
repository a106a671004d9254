/*
 * Imports hydraulic calculation results from a fixed-column text file the user picks and writes
 * them to an Oracle database in one transaction. Ausfuehren reads the whole file first. It routes
 * each EA line to the general header, each ES line to the Schacht list, and each EH 1 line
 * together with the line after it to the Haltung list, while a shared line counter feeds the skip
 * messages. Only after parsing succeeds does SchreibeEyHydraulikergebnisse open a connection,
 * insert the header row and then every Schacht and Haltung row under one newly generated id, and
 * commit. The main form supplies the connection string and the wait form, and it receives that id
 * afterwards; Dispose releases the Oracle objects kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using Oracle.ManagedDataAccess.Client;
using OracleParameter = Oracle.ManagedDataAccess.Client.OracleParameter;

namespace PrjKanal.Hydraulikergebnisse
{
    /// <summary>
    /// Eigelesen werden Hydraulikergebnisdaten aus dem ey-Dateiformat.
    /// </summary>
    public class EyFormatEinlesen : IDisposable
    {
        #region Felder

        /// <summary>
        /// Main form that supplies the database settings and the wait-form manager, and that is
        /// handed the new id after a successful write.
        /// </summary>
        private readonly FormHaupt _formHaupt;
        /// <summary>
        /// Chosen once in the constructor; every write opens a new connection from this string.
        /// </summary>
        private readonly string _verbindungsString;
        /// <summary>
        /// The connection, transaction and three commands are fields rather than locals so Dispose
        /// can release what the last write left; each write replaces them.
        /// </summary>
        private OracleConnection _verbindung;
        private OracleTransaction _transaktion;
        private OracleCommand _oracleCommandAllgemeines;
        private OracleCommand _oracleCommandSchaechte;
        private OracleCommand _oracleCommandHaltungen;
        /// <summary>
        /// New lists are created at the start of every Ausfuehren. Entries with a blank name are
        /// never added, so the counts shown after writing equal the rows inserted.
        /// </summary>
        private List<EySchachthydraulik> _schachtHydraulikErgebnisse;
        private List<EyHaltungshydraulik> _haltungsHydraulikErgebnisse;
        /// <summary>
        /// Holds the data of the last EA line read. It stays null when the file has no EA line, and
        /// SchreibeAllgemeines then throws when it reads it.
        /// </summary>
        private EyFormatAllgemeines _allgemeinesHydraulikErgebnisse;
        /// <summary>
        /// Set once the write path has shown its own error message, so that Ausfuehren does not
        /// show the same message a second time.
        /// </summary>
        private bool _fehlermeldungAngezeigt;
        /// <summary>
        /// Number of lines read so far, counting the second line of each Haltung pair too; used in
        /// the skip messages for blank names.
        /// </summary>
        private int _aktuelleZeile;
        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool _disposed;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Der Konstruktor instanziiert diese Klasse.
        /// </summary>
        /// <param name="formHaupt">formHaupt</param>
        public EyFormatEinlesen(
            FormHaupt formHaupt)
        {
            // A null or empty m_cvFachschale selects the main form's own database connection
            // string; any other value makes KanalHelfer build a string for the main form.
            _formHaupt = formHaupt;
            _verbindungsString = string.IsNullOrEmpty(_formHaupt.m_cvFachschale)
                ? _formHaupt.m_DB.VerbindungsString
                : KanalHelfer.GibDotNetVerbindungsString(_formHaupt);
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Die Methode führt die Dateiauswahl und den Import aus.
        /// </summary>
        public bool Ausfuehren()
        {
            // Returns false when the dialog is cancelled, no file name comes back, reading throws
            // or writing throws, and true only after the rows were committed and reported.
            var eyDatei = string.Empty;
            using (var dialog = new OpenFileDialog())
            {
                // The second filter entry lets files without the .ey extension be chosen as well.
                dialog.Filter = @"ey-Dateien|*.ey|Alle Dateien|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    eyDatei = dialog.FileName;
                }
                else
                {
                    return false;
                }
            }

            // Closes a wait form still open from earlier work before a new one is shown with this
            // import's caption.
            if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
            {
                _formHaupt.SplashScreenManager.CloseWaitForm();
            }

            _formHaupt.SplashScreenManager.ShowWaitForm();
            _formHaupt.SplashScreenManager.SetWaitFormCaption("Übernahme EY-Hydraulikberechnung");
            _formHaupt.SplashScreenManager.SetWaitFormDescription("Lese ey-Datei");

            // Fresh lists each run so that results from an earlier call are not written again.
            _schachtHydraulikErgebnisse = new List<EySchachthydraulik>();
            _haltungsHydraulikErgebnisse = new List<EyHaltungshydraulik>();

            try
            {
            // Any exception while reading ends in the catch below. This includes a Substring that
            // runs past the end of a line too short for its fields, and a mismatched record 2. The
            // wait form is closed, the message is shown and nothing reaches the database.
            using (var reader = new StreamReader(eyDatei))
            {
                while (!reader.EndOfStream)
                {
                    // EndOfStream was checked, so zeile is not null here; lines matching none of
                    // the prefixes below are ignored.
                    var zeile = reader.ReadLine();
                    _aktuelleZeile++;
                    // A line starting with EH but not with EH 1 matches no branch and is skipped;
                    // only EH 1 starts a Haltung pair.
                    if (zeile.StartsWith("EA"))
                    {
                        BearbeiteEyRecordAllgemeines(zeile);
                    }
                    else if (zeile.StartsWith("ES"))
                    {
                        BearbeiteEyRecordSchacht(_schachtHydraulikErgebnisse, zeile);
                    }
                    else if (zeile.StartsWith("EH 1"))
                    {
                        // The line after EH 1 is taken as record 2 whatever its prefix, so the
                        // prefix branches never see it. At end of file ReadLine returns null, and
                        // the empty check turns that into an exception that aborts the import.
                        var record2 = reader.ReadLine();
                        _aktuelleZeile++;
                        if (string.IsNullOrEmpty(record2))
                        {
                            throw new Exception("Record 2 von Haltungshydraulik nicht gefunden");
                        }

                        BearbeiteEyRecordHaltung(_haltungsHydraulikErgebnisse, zeile, record2);
                    }
                }
            }
            }
            catch (Exception ex)
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }

                // Shows the exception text, e.g. the record 2 message, and leaves the database
                // untouched because writing has not started.
                MeldungsFenster.Zeigen(ex.Message);
                return false;
            }

            // Writing starts only after the whole file parsed without an exception, so a read
            // error never leaves partial rows.
            try
            {
                SchreibeEyHydraulikergebnisse();
            }
            catch (Exception ex)
            {
                // When the write path already displayed the error and set the flag, only false is
                // returned here.
                if (!_fehlermeldungAngezeigt)
                {
                    if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                    {
                        _formHaupt.SplashScreenManager.CloseWaitForm();
                    }

                    MeldungsFenster.Zeigen(ex.Message);
                }

                return false;
            }

            return true;
        }

        #endregion

        #region Hilfsmethoden

        /// <summary>
        /// Die Methode schreibt die ey-Ergebnisdaten in die CyraRia-Datenbank.
        /// </summary>
        private void SchreibeEyHydraulikergebnisse()
        {
            // All three inserts share one transaction, so either all rows of a run are committed
            // or none are.
            _formHaupt.SplashScreenManager.SetWaitFormDescription("Schreibe Ergebnisse nach CyraRia");

            // Format N gives 32 hex digits without hyphens; the upper-cased result is the header
            // id and is repeated in every Schacht and Haltung row of this run.
            var idGuidHydraulikberechnungsergebnis = Guid.NewGuid().ToString("N").ToUpper();

            // The using block disposes the connection at its end, including when the rethrow below
            // leaves the block.
            using (_verbindung = new OracleConnection(_verbindungsString))
            {
                try
                {
                    _verbindung.Open();

                    // An exception in any of the three inserts skips the Commit below.
                    _transaktion = _verbindung.BeginTransaction();
                    try
                    {
                        _oracleCommandAllgemeines = new OracleCommand
                        {
                            Connection = _verbindung
                        };
                        // The header row is inserted before any Schacht or Haltung row that
                        // carries the same id.
                        SchreibeAllgemeines(idGuidHydraulikberechnungsergebnis);

                        _oracleCommandSchaechte = new OracleCommand
                        {
                            Connection = _verbindung
                        };
                        SchreibeSchaechte(idGuidHydraulikberechnungsergebnis);

                        _oracleCommandHaltungen = new OracleCommand
                        {
                            Connection = _verbindung
                        };
                        SchreibeHaltungen(idGuidHydraulikberechnungsergebnis);

                        // Reached only when every Schacht and Haltung row has been executed
                        // without an exception.
                        _transaktion.Commit();
                    }
                    finally
                    {
                        // The transaction is disposed whether or not Commit was reached.
                        _transaktion?.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    if ((_transaktion?.Connection != null)
                        && (_transaktion.Connection.State != System.Data.ConnectionState.Open))
                    {
                        _transaktion.Rollback();
                    }

                    if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                    {
                        _formHaupt.SplashScreenManager.CloseWaitForm();
                    }

                    // The message is shown here, and the flag tells Ausfuehren not to repeat it.
                    // The rethrow then makes Ausfuehren return false.
                    MeldungsFenster.Zeigen(ex.Message);
                    _fehlermeldungAngezeigt = true;
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so the wait form is closed before the
                    // summary message below.
                    if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                    {
                        _formHaupt.SplashScreenManager.CloseWaitForm();
                    }
                }

                // Reached only after Commit. Each list entry gets exactly one insert, so the list
                // sizes are the row counts, e.g. 40 Schächte and 55 Haltungen.
                MeldungsFenster.Zeigen(string.Format("{0} Schächte und {1} Haltungen geschrieben.",
                    _schachtHydraulikErgebnisse.Count, _haltungsHydraulikErgebnisse.Count));

                // Passes the id of the header row just committed to the main form, with true as
                // the second argument.
                _formHaupt.DataGridFuellen(idGuidHydraulikberechnungsergebnis, true);
            }
        }

        /// <summary>
        /// Die Methode schreibt allgemeine Ergebnisdaten in die CyraRia-Datenbank.
        /// </summary>
        /// <param name="idGuidBerechnungsergebnis">idGuidBerechnungsergebnis</param>
        private void SchreibeAllgemeines(string idGuidBerechnungsergebnis)
        {
            // Inserts one header row. Its id is the generated id, and its other values come from
            // the last EA line parsed.
            _oracleCommandAllgemeines.CommandText = @"
INSERT INTO t_si_hyd_berech 
(
  id_guid,
  datum,
  modell,
  durchgefuehrt_von,
  art_bemessungsregen,
  berechnungsverfahren,
  rechenlaufkennzeichnung
)
VALUES 
(
  :id_guid,
  :datum,
  :modell,
  :durchgefuehrt_von,
  :art_bemessungsregen,
  :berechnungsverfahren,
  :rechenlaufkennzeichnung
) ";

            // Values are added directly, so ODP.NET infers each parameter type from the .NET
            // value, e.g. DateTime for datum and string for modell.
            _oracleCommandAllgemeines.Parameters.Add(":id_guid", idGuidBerechnungsergebnis);
            _oracleCommandAllgemeines.Parameters.Add(":datum", _allgemeinesHydraulikErgebnisse.Berechnungsdatum);
            _oracleCommandAllgemeines.Parameters.Add(":modell", _allgemeinesHydraulikErgebnisse.Berechnungsmodell);
            _oracleCommandAllgemeines.Parameters.Add(":durchgefuehrt_von",
                _allgemeinesHydraulikErgebnisse.Ingenieurbuero);
            // Value is read without a check; BearbeiteEyRecordAllgemeines assigns both codes on
            // every call, with 0 when the column did not parse.
            _oracleCommandAllgemeines.Parameters.Add(":art_bemessungsregen",
                _allgemeinesHydraulikErgebnisse.ArtBemessungsregen.Value);
            _oracleCommandAllgemeines.Parameters.Add(":berechnungsverfahren",
                _allgemeinesHydraulikErgebnisse.Berechnungsverfahren.Value);
            // The parsed field is trimmed, so a column of only spaces ends up empty and is stored
            // as database NULL instead of an empty string.
            if (_allgemeinesHydraulikErgebnisse.Rechenlaufkennzeichnung != string.Empty)
            {
                _oracleCommandAllgemeines.Parameters.Add(":rechenlaufkennzeichnung",
                    _allgemeinesHydraulikErgebnisse.Rechenlaufkennzeichnung);
            }
            else
            {
                _oracleCommandAllgemeines.Parameters.Add(":rechenlaufkennzeichnung", DBNull.Value);
            }

            // BindByName makes ODP.NET match parameters by name; by default it binds them by
            // position.
            _oracleCommandAllgemeines.BindByName = true;
            _oracleCommandAllgemeines.ExecuteNonQuery();
        }

        /// <summary>
        /// Die Methode schreibt Schacht-Ergebnisdaten in die CyraRia-Datenbank.
        /// </summary>
        /// <param name="idGuidBerechnungsergebnis">idGuidBerechnungsergebnis</param>
        private void SchreibeSchaechte(string idGuidBerechnungsergebnis)
        {
            // Prepares the insert once with typed parameters; the loop below only swaps the values
            // and executes it again for each Schacht.
            _oracleCommandSchaechte.CommandText = @"
INSERT INTO t_si_hyd_berech_ergeb_schacht 
(
  schachtnummer,
  max_wasserstand,
  auslastungskennziffer,
  ueberstauhaeufigkeit,
  bemerkungen,
  id_berechnung
) 
VALUES 
(
  :schachtnummer,
  :max_wasserstand,
  :auslastungskennziffer,
  :ueberstauhaeufigkeit,
  :bemerkungen,
  :id_berechnung
) ";

            // Types are fixed here: names and remarks as Varchar2, levels and frequencies as
            // Single, codes as Int64.
            _oracleCommandSchaechte.Parameters.Add(":schachtnummer", OracleDbType.Varchar2);
            _oracleCommandSchaechte.Parameters.Add(":max_wasserstand", OracleDbType.Single);
            _oracleCommandSchaechte.Parameters.Add(":auslastungskennziffer", OracleDbType.Int64);
            _oracleCommandSchaechte.Parameters.Add(":ueberstauhaeufigkeit", OracleDbType.Single);
            _oracleCommandSchaechte.Parameters.Add(":bemerkungen", OracleDbType.Varchar2);
            // The run id is the same for every row, so its value is bound once outside the loop.
            _oracleCommandSchaechte.Parameters.Add(":id_berechnung", idGuidBerechnungsergebnis);

            _oracleCommandSchaechte.BindByName = true;

            // Counts from 1, so the wait form shows "Schacht 1 von 40" for the first of 40 rows.
            var encounter = 0;
            foreach (var schacht in _schachtHydraulikErgebnisse)
            {
                _formHaupt.SplashScreenManager.SetWaitFormDescription(string.Format(
                    "Schreibe Schacht {0} von {1} nach CyraRia", ++encounter, _schachtHydraulikErgebnisse.Count));
                _oracleCommandSchaechte.Parameters[":schachtnummer"].Value = schacht.Schachtbezeichnung;
                // Written without a null check because the parser always stores a number here, 0
                // when the column did not parse.
                _oracleCommandSchaechte.Parameters[":max_wasserstand"].Value = schacht.WasserstandMaximal;
                // An unset nullable is sent as DBNull so the column stays NULL. The (object) cast
                // gives both branches of the conditional a common type.
                _oracleCommandSchaechte.Parameters[":auslastungskennziffer"].Value =
                    schacht.Auslastungskennziffer.HasValue ? schacht.Auslastungskennziffer.GetValueOrDefault() : (object)DBNull.Value;
                _oracleCommandSchaechte.Parameters[":ueberstauhaeufigkeit"].Value =
                    schacht.Ueberstauhaeufigkeit.HasValue ? schacht.Ueberstauhaeufigkeit.GetValueOrDefault() : (object)DBNull.Value;
                _oracleCommandSchaechte.Parameters[":bemerkungen"].Value = schacht.Bemerkungen;

                _oracleCommandSchaechte.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Die Methode schreibt Haltungs-Ergebnisdaten in die CyraRia-Datenbank.
        /// </summary>
        /// <param name="idGuidBerechnungsergebnis">idGuidBerechnungsergebnis</param>
        private void SchreibeHaltungen(string idGuidBerechnungsergebnis)
        {
            // Same pattern as SchreibeSchaechte, but with 19 columns per row, all bound by name.
            _oracleCommandHaltungen.CommandText = @"
INSERT INTO t_si_hyd_berech_ergeb 
(
  id_berech, haltungsnummer, auslastung,
  max_durchfluss, max_gechwindigkeit,
  max_wsp_oben, max_wsp_unten,
  rauhigkeitsbeiwert, vollfuellungsleistung,
  vollfuellungsgeschwindigkeit, trockenwetterabfluss,
  trockenwettergeschwindigkeit, wasserstand_trocken_oben,
  wasserstand_trocken_unten, auslastungskennziffer,
  haltungsklasse_automatisch, haltungsklasse_manuell,
  regen_ueberstauhaeufigkeit, art_regen_ueberstauhaeufigkeit
) 
VALUES 
(
  :id_berech, :haltungsnummer, :auslastung,
  :max_durchfluss, :max_gechwindigkeit,
  :max_wsp_oben, :max_wsp_unten,
  :rauhigkeitsbeiwert, :vollfuellungsleistung,
  :vollfuellungsgeschwindigkeit, :trockenwetterabfluss,
  :trockenwettergeschwindigkeit, :wasserstand_trocken_oben,
  :wasserstand_trocken_unten, :auslastungskennziffer,
  :haltungsklasse_automatisch, :haltungsklasse_manuell,
  :regen_ueberstauhaeufigkeit, :art_regen_ueberstauhaeufigkeit
) ";

            // The run id is bound once; the other 18 parameters are only typed here and get their
            // values for each row.
            _oracleCommandHaltungen.Parameters.Add(":id_berech", idGuidBerechnungsergebnis);
            _oracleCommandHaltungen.Parameters.Add(":haltungsnummer", OracleDbType.Varchar2);
            _oracleCommandHaltungen.Parameters.Add(":auslastung", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":max_durchfluss", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":max_gechwindigkeit", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":max_wsp_oben", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":max_wsp_unten", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":rauhigkeitsbeiwert", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":vollfuellungsleistung", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":vollfuellungsgeschwindigkeit", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":trockenwetterabfluss", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":trockenwettergeschwindigkeit", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":wasserstand_trocken_oben", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":wasserstand_trocken_unten", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":auslastungskennziffer", OracleDbType.Int64);
            _oracleCommandHaltungen.Parameters.Add(":haltungsklasse_automatisch", OracleDbType.Int64);
            _oracleCommandHaltungen.Parameters.Add(":haltungsklasse_manuell", OracleDbType.Int64);
            _oracleCommandHaltungen.Parameters.Add(":regen_ueberstauhaeufigkeit", OracleDbType.Single);
            _oracleCommandHaltungen.Parameters.Add(":art_regen_ueberstauhaeufigkeit", OracleDbType.Int64);

            _oracleCommandHaltungen.BindByName = true;

            var encounter = 0;
            foreach (var haltung in _haltungsHydraulikErgebnisse)
            {
                _formHaupt.SplashScreenManager.SetWaitFormDescription(string.Format(
                    "Schreibe Haltung {0} von {1} nach CyraRia", ++encounter, _haltungsHydraulikErgebnisse.Count));

                _oracleCommandHaltungen.Parameters[":haltungsnummer"].Value = haltung.Haltungsbezeichnung;
                // Auslastungsgrad was already divided by 100 while parsing, so a file value of 85
                // arrives here as 0.85.
                _oracleCommandHaltungen.Parameters[":auslastung"].Value =
                    haltung.Auslastungsgrad.HasValue ? haltung.Auslastungsgrad.GetValueOrDefault() : (object)DBNull.Value;
                // Only the maximum flow is scaled, so a parsed 0.25 is written as 250;
                // Vollfuellungsleistung and Trockenwetterabfluss are written unscaled.
                const float factor = 1000;
                _oracleCommandHaltungen.Parameters[":max_durchfluss"].Value =
                    haltung.BerechneterAbflussMaximalInM3ProS.HasValue ? haltung.BerechneterAbflussMaximalInM3ProS.GetValueOrDefault() * factor : (object)DBNull.Value;
                // Here the nullable itself is assigned rather than GetValueOrDefault; a nullable
                // float that has a value boxes to a plain float, so the stored value is the same.
                _oracleCommandHaltungen.Parameters[":max_gechwindigkeit"].Value =
                    haltung.BerechneteGeschwindigkeitMaximalInMProS.HasValue ? haltung.BerechneteGeschwindigkeitMaximalInMProS : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":max_wsp_oben"].Value =
                    haltung.WasserstandObenMaximal.HasValue ? haltung.WasserstandObenMaximal : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":max_wsp_unten"].Value =
                    haltung.WasserstandUntenMaximal.HasValue ? haltung.WasserstandUntenMaximal : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":rauhigkeitsbeiwert"].Value =
                    haltung.Rauhigkeitsbeiwert.HasValue ? haltung.Rauhigkeitsbeiwert : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":vollfuellungsleistung"].Value =
                    haltung.VollfuellungsleistungInM3ProS.HasValue ? haltung.VollfuellungsleistungInM3ProS : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":vollfuellungsgeschwindigkeit"].Value =
                    haltung.VollfuellungsgeschwindigkeitInMProS.HasValue ? haltung.VollfuellungsgeschwindigkeitInMProS : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":trockenwetterabfluss"].Value =
                    haltung.TrockenwetterabflussInM3ProS.HasValue ? haltung.TrockenwetterabflussInM3ProS : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":trockenwettergeschwindigkeit"].Value =
                    haltung.TrockenwettergeschwindigkeitInMProS.HasValue ? haltung.TrockenwettergeschwindigkeitInMProS : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":wasserstand_trocken_oben"].Value =
                    haltung.WasserstandTrockenwetterOben.HasValue ? haltung.WasserstandTrockenwetterOben : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":wasserstand_trocken_unten"].Value =
                    haltung.WasserstandTrockenwetterUnten.HasValue ? haltung.WasserstandTrockenwetterUnten : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":auslastungskennziffer"].Value =
                    haltung.Auslastungskennziffer.HasValue ? haltung.Auslastungskennziffer.GetValueOrDefault() : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":haltungsklasse_automatisch"].Value =
                    haltung.HaltungsklasseAutomatisch.HasValue ? haltung.HaltungsklasseAutomatisch.GetValueOrDefault() : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":haltungsklasse_manuell"].Value =
                    haltung.HaltungsklasseManuell.HasValue ? haltung.HaltungsklasseManuell.GetValueOrDefault() : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":regen_ueberstauhaeufigkeit"].Value =
                    haltung.RegenUeberstauhaeufigkeit.HasValue ? haltung.RegenUeberstauhaeufigkeit.GetValueOrDefault() : (object)DBNull.Value;
                _oracleCommandHaltungen.Parameters[":art_regen_ueberstauhaeufigkeit"].Value =
                    haltung.ArtRegenUeberstauhaeufigkeit.HasValue ? haltung.ArtRegenUeberstauhaeufigkeit.GetValueOrDefault() : (object)DBNull.Value;

                // One execute per Haltung inside the open transaction; an exception stops the loop
                // and propagates to SchreibeEyHydraulikergebnisse.
                _oracleCommandHaltungen.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Die Methode liest die allgemeinen Ergebnisdaten aus dem ey-Record 1 ein.
        /// </summary>
        /// <param name="record1">record1</param>
        private void BearbeiteEyRecordAllgemeines(string record1)
        {
            // The guard returns without touching the header; each EA line that passes it replaces
            // the whole header object, so with several EA lines only the last one is written.
            if (string.IsNullOrEmpty(record1))
            {
                return;
            }

            _allgemeinesHydraulikErgebnisse = new EyFormatAllgemeines();

            // Characters 4 to 13 hold the date, parsed with German conventions such as
            // day.month.year. If parsing fails, datum keeps default(DateTime), which is
            // DateTime.MinValue, and that value is stored.
            DateTime.TryParse(record1.Substring(4, 10).Trim(), CultureInfo.GetCultureInfo("de-DE"),
                DateTimeStyles.None, out var datum);
            _allgemeinesHydraulikErgebnisse.Berechnungsdatum = datum;
            // The fields that follow are characters 14–23, 25–54 and 55–74; characters 24 and 75
            // are not read.
            _allgemeinesHydraulikErgebnisse.Berechnungsmodell = record1.Substring(14, 10).Trim();
            _allgemeinesHydraulikErgebnisse.Ingenieurbuero = record1.Substring(25, 30).Trim();
            _allgemeinesHydraulikErgebnisse.Rechenlaufkennzeichnung = record1.Substring(55, 20).Trim();
            // Characters 76 and 77 hold single-digit codes. A blank or a non-digit gives 0 because
            // TryParse sets its out value to 0 on failure. The line needs at least 78 characters,
            // or Substring throws and the import stops.
            int.TryParse(record1.Substring(76, 1).Trim(), out var artBemessungsregen);
            _allgemeinesHydraulikErgebnisse.ArtBemessungsregen = artBemessungsregen;
            int.TryParse(record1.Substring(77, 1).Trim(), out var berechnungsverfahren);
            _allgemeinesHydraulikErgebnisse.Berechnungsverfahren = berechnungsverfahren;
        }

        /// <summary>
        /// Die Methode liest Schacht-Ergebnisdaten aus dem ey-Record 1 in die Liste ein.
        /// </summary>
        /// <param name="schachtHydraulikErgebnisse">schachtHydraulikErgebnisse</param>
        /// <param name="record1">record1</param>
        private void BearbeiteEyRecordSchacht(List<EySchachthydraulik> schachtHydraulikErgebnisse, string record1)
        {
            if (string.IsNullOrEmpty(record1))
            {
                return;
            }

            var schachthydraulikErgebnis = new EySchachthydraulik();
            // Characters 4 to 13 hold the name. An all-blank name shows a message with the current
            // line number and skips the record without stopping the import.
            schachthydraulikErgebnis.Schachtbezeichnung = record1.Substring(4, 10).Trim();
            if (schachthydraulikErgebnis.Schachtbezeichnung == string.Empty)
            {
                MeldungsFenster.Zeigen(string.Format("Schachtbezeichnung in Zeile {0} leer - wird übergangen", _aktuelleZeile));
                return;
            }

            // The invariant culture takes a point as the decimal separator and, with
            // NumberStyles.Number, a comma as the thousands separator. Unlike the fields below, a
            // failed parse stores 0 rather than leaving the value unset.
            float.TryParse(record1.Substring(14, 8).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var wasserstandMaximal);
            schachthydraulikErgebnis.WasserstandMaximal = wasserstandMaximal;

            // Character 23 holds one digit, and character 22 is not read; this code and the
            // frequency below stay null when they do not parse, and later become NULL in the
            // database.
            if (int.TryParse(record1.Substring(23, 1).Trim(), out var auslastungskennziffer))
            {
                schachthydraulikErgebnis.Auslastungskennziffer = auslastungskennziffer;
            }

            if (float.TryParse(record1.Substring(25, 5).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var ueberstauhaeufigkeit))
            {
                schachthydraulikErgebnis.Ueberstauhaeufigkeit = ueberstauhaeufigkeit;
            }

            // The remark spans characters 30 to 79, so an ES line shorter than 80 characters makes
            // Substring throw and aborts the whole import.
            schachthydraulikErgebnis.Bemerkungen = record1.Substring(30, 50).Trim();

            schachtHydraulikErgebnisse.Add(schachthydraulikErgebnis);
        }

        /// <summary>
        /// Die Methode liest Haltungs-Ergebnisdaten aus den ey-Records 1 und 2 in die Liste ein.
        /// </summary>
        /// <param name="haltungsHydraulikErgebnisse">haltungsHydraulikErgebnisse</param>
        /// <param name="record1">record1</param>
        /// <param name="record2">record2</param>
        private void BearbeiteEyRecordHaltung(List<EyHaltungshydraulik> haltungsHydraulikErgebnisse, string record1, string record2)
        {
            if (string.IsNullOrEmpty(record1) || string.IsNullOrEmpty(record2))
            {
                return;
            }

            var haltungsHydraulikErgebnis = new EyHaltungshydraulik();

            // Both records carry the name at characters 4–13. When it is blank, the pair is
            // skipped with a message whose line number is that of record 2, since both lines were
            // already counted.
            haltungsHydraulikErgebnis.Haltungsbezeichnung = record1.Substring(4, 10).Trim();
            if (haltungsHydraulikErgebnis.Haltungsbezeichnung == string.Empty)
            {
                MeldungsFenster.Zeigen(string.Format("Haltungsbezeichnung in Zeile {0} leer - wird übergangen", _aktuelleZeile));
                return;
            }

            // Every numeric field of a Haltung is optional: a field that does not parse leaves its
            // property null, not 0, and it is later written as NULL.
            if (float.TryParse(record1.Substring(14, 8).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var rauhigkeitsbeiwert))
            {
                haltungsHydraulikErgebnis.Rauhigkeitsbeiwert = rauhigkeitsbeiwert;
            }

            if (float.TryParse(record1.Substring(22, 7).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var vollfuellungsleistungInM3ProS))
            {
                haltungsHydraulikErgebnis.VollfuellungsleistungInM3ProS = vollfuellungsleistungInM3ProS;
            }

            if (float.TryParse(record1.Substring(29, 5).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var vollfuellungsgeschwindigkeitInMProS))
            {
                haltungsHydraulikErgebnis.VollfuellungsgeschwindigkeitInMProS = vollfuellungsgeschwindigkeitInMProS;
            }

            if (float.TryParse(record1.Substring(34, 7).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var trockenwetterabflussInM3ProS))
            {
                haltungsHydraulikErgebnis.TrockenwetterabflussInM3ProS = trockenwetterabflussInM3ProS;
            }

            if (float.TryParse(record1.Substring(41, 5).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var trockenwettergeschwindigkeitInMProS))
            {
                haltungsHydraulikErgebnis.TrockenwettergeschwindigkeitInMProS = trockenwettergeschwindigkeitInMProS;
            }

            if (float.TryParse(record1.Substring(46, 8).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var trockenwetterWasserstandOben))
            {
                haltungsHydraulikErgebnis.WasserstandTrockenwetterOben = trockenwetterWasserstandOben;
            }

            if (float.TryParse(record1.Substring(55, 8).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var trockenwetterWasserstandUnten))
            {
                haltungsHydraulikErgebnis.WasserstandTrockenwetterUnten = trockenwetterWasserstandUnten;
            }

            // Characters 54, 63 and 71 lie between fields and are not read. The last field ends at
            // character 76, so record 1 needs at least 77 characters.
            if (float.TryParse(record1.Substring(64, 7).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var berechneterAbflussMaximalInM3ProS))
            {
                haltungsHydraulikErgebnis.BerechneterAbflussMaximalInM3ProS = berechneterAbflussMaximalInM3ProS;
            }

            if (float.TryParse(record1.Substring(72, 5).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var berechneteGeschwindigkeitMaximalInMProS))
            {
                haltungsHydraulikErgebnis.BerechneteGeschwindigkeitMaximalInMProS = berechneteGeschwindigkeitMaximalInMProS;
            }

            // A mismatching name throws instead of skipping. The whole read aborts with this
            // message, and the record 2 is not merged into the wrong Haltung.
            if (haltungsHydraulikErgebnis.Haltungsbezeichnung != record2.Substring(4, 10).Trim())
            {
                throw new Exception("Haltungsbezeichnung für Record 2 unterschiedlich von Record 1");
            }

            if (float.TryParse(record2.Substring(14, 8).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var wasserstandObenMaximal))
            {
                haltungsHydraulikErgebnis.WasserstandObenMaximal = wasserstandObenMaximal;
            }

            if (float.TryParse(record2.Substring(22, 8).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var wasserstandUntenMaximal))
            {
                haltungsHydraulikErgebnis.WasserstandUntenMaximal = wasserstandUntenMaximal;
            }

            // The file holds the value as a percentage; dividing by 100 turns e.g. 85 into 0.85.
            if (float.TryParse(record2.Substring(30, 5).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var auslastungsgrad))
            {
                haltungsHydraulikErgebnis.Auslastungsgrad = auslastungsgrad / 100f;
            }

            // Characters 35, 36 and 37 are three adjacent single-digit codes. A four-character
            // number at 38–41 and one more code at 42 follow, so record 2 needs at least 43
            // characters.
            if (int.TryParse(record2.Substring(35, 1).Trim(), out var auslastungskennziffer))
            {
                haltungsHydraulikErgebnis.Auslastungskennziffer = auslastungskennziffer;
            }

            if (int.TryParse(record2.Substring(36, 1).Trim(), out var haltungsklasseAutomatisch))
            {
                haltungsHydraulikErgebnis.HaltungsklasseAutomatisch = haltungsklasseAutomatisch;
            }

            if (int.TryParse(record2.Substring(37, 1).Trim(), out var haltungsklasseManuell))
            {
                haltungsHydraulikErgebnis.HaltungsklasseManuell = haltungsklasseManuell;
            }

            if (float.TryParse(record2.Substring(38, 4).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var regenUeberstauhaeufigkeit))
            {
                haltungsHydraulikErgebnis.RegenUeberstauhaeufigkeit = regenUeberstauhaeufigkeit;
            }

            if (int.TryParse(record2.Substring(42, 1).Trim(), out var artRegenUeberstauhaeufigkeit))
            {
                haltungsHydraulikErgebnis.ArtRegenUeberstauhaeufigkeit = artRegenUeberstauhaeufigkeit;
            }

            // Added only after both records parsed, so an exception above leaves the list without
            // this pair.
            haltungsHydraulikErgebnisse.Add(haltungsHydraulikErgebnis);
        }

        /// <summary>
        /// Called with true from Dispose, and only then are the Oracle objects released. Objects
        /// never created are null and are skipped, and _disposed turns later calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _transaktion?.Dispose();
                    _verbindung?.Dispose();
                    _oracleCommandAllgemeines?.Dispose();
                    _oracleCommandHaltungen?.Dispose();
                    _oracleCommandSchaechte?.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// After Dispose(true) has released everything, GC.SuppressFinalize tells the runtime that
        /// no finalizer needs to run for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
