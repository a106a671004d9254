/*
 * Runs the app export. It reads the general parameters, optionally exports serial numbers and
 * determines the export areas. For each area it builds a temporary SQLite database of users,
 * objects, per-table field, condition, selection, hierarchy and form records, data and external
 * files, then copies it bare or zipped with the external files into the export directory. The
 * steps share state through fields of the partial AppExport class: switches such as
 * m_fgVerschluesseln and m_fgZIP, per-area lists and id counters, temporary and target paths, and
 * the outcome flags m_fgFehlerAufgetreten and m_fgWarnungenAufgetreten. Ausfuehren fixes the
 * order: setup failures end the run at once, while a failure inside an area is logged, raises the
 * error flag and moves on to the next area. Settings come from the general parameters and are
 * overridden per area by the area's own parameter list.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using Ionic.Zip;
using System.DirectoryServices;
using System.Security.Principal;

using PRJ_MoRE_Vorverarbeitung;
using log4net;

using PRJ_MoRE_UebersetzungDaten;

namespace syneVo
{
    public partial class AppExport : IDisposable
    {
        /// <summary>
        /// Returns false when setup fails (Init, general parameters, export areas, app users) or
        /// when ExportProtokollSchreiben fails. It returns true when there are no export areas.
        /// Otherwise it returns true exactly when no step set m_fgFehlerAufgetreten, so warnings
        /// never change the result. Every return path calls VerbindungenSchliessen first. Status,
        /// when given, receives the run time text instead of a message box.
        /// </summary>
        public bool Ausfuehren(TextBox Status)
        {
            // Measures the whole run; the elapsed time is only reported at the end when a progress
            // bar is attached.
            Stopwatch Stoppuhr = new Stopwatch();
            Stoppuhr.Start();

            // A failing Init closes the connections and returns before any log entry is written or
            // the log is closed.
            if (!Init())
            {
                VerbindungenSchliessen();
                return false;
            }

            if (!HoleAllgemeineParameter())
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Allgemeine Parameter konnten nicht ermittelt werden!"));

                if (m_Log != null)
                    m_Log.Schliessen();

                VerbindungenSchliessen();
                return false;
            }

            // The serial number export runs only when it is enabled and a file name is configured.
            // Failing to find its directory sets the error flag, so the run returns false even if
            // all areas succeed. A failed export of the numbers themselves is only logged and does
            // not affect the result.
            if ((m_fgSeriennummern) && (!String.IsNullOrWhiteSpace(m_SeriennummernDatei)))
            {
                if (!HoleSeriennummernPfad())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Seriennummernverzeichnis konnte nicht ermittelt werden!"));

                    m_fgFehlerAufgetreten = true;
                }
                else
                {

                    if (!SeriennummernExport())
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Seriennummern konnten nicht exportiert werden!"));
                    }
                }
            }


            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t----------");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- EXPORT -");

            // m_ParameterVersion is -1 when 'Parameter > Version' could not be parsed as an
            // integer; this counts as a warning, not an error.
            if (m_ParameterVersion == -1)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("  UDVVER:\t  {0}", "Parameterversion konnte nicht ermittelt werden!"));

                m_fgWarnungenAufgetreten = true;
            }
            else
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  UDVVER:\t  {0}", m_ParameterVersion.ToString()));
            }

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("  DBVER: \t  {0}", m_DBVersion));

            // Bereiche ermitteln
            if (!ExportBereicheErmitteln())
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Export-Tabellen ermitteln fehlgeschlagen!"));

                if (m_Log != null)
                    m_Log.Schliessen();

                VerbindungenSchliessen();
                return false;
            }

            // An empty area list is not an error: the log is closed and the run ends with true
            // before progress or app users are set up.
            if ((m_ExportBereiche != null) && (m_ExportBereiche.Count < 1))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                        String.Format("        \t  Keine Formulare vorhanden!"));

                if (m_Log != null)
                    m_Log.Schliessen();

                VerbindungenSchliessen();
                return true;
            }

            // The total matches the FortschrittSetzen calls below: one 'Initialisieren' per area,
            // five fixed stages per area (read data, write data, read external files, write
            // external files, copy database), one per table, plus one. Example: two areas with 3
            // and 4 tables give 2 + 10 + 1 + 7 = 20 steps.
            int Schritte = m_ExportBereiche.Count + 5 * m_ExportBereiche.Count + 1;
            foreach (ExportBereich EB in m_ExportBereiche)
            {
                Schritte += EB.m_Tabellen.Count;
            }
            FortschrittInit(Schritte);

            // App users are fetched once, before any area is processed; a failure here ends the
            // run with false.
            if (!AppBenutzerHolen())
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  App-Benutzer holen fehlgeschlagen!"));

                if (m_Log != null)
                    m_Log.Schliessen();

                VerbindungenSchliessen();
                return false;
            }

            // UDV Hierarchien gesamt initialisieren
            m_HierarchienGesamt = new List<UDVHierarchie>();

            // Export- und Tabellenbereiche starten
            foreach (ExportBereich EB in m_ExportBereiche)
            {
                FortschrittSetzen(EB.m_Name + ": Initialisieren.");

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                        String.Format("        \t----------"));

                // An area with an empty name is logged as '-GESAMT-'.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                        String.Format("        \t  Bereich: {0}", String.IsNullOrWhiteSpace(EB.m_Name) ? "-GESAMT-" : EB.m_Name));

                // Überspringen falls bei Betrachtung: Einzelnes Formular "Nicht ausspielen"
                if ((EB.m_fgNichtAusspielen) && (!m_fgBereichsexport))
                {
                    // Reached for areas flagged as not to be delivered, unless the run is an area
                    // export (m_fgBereichsexport), in which case that flag is ignored and the area
                    // is built normally.
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                            String.Format("        \t  Wird nicht ausgespielt!"));

                    // Nicht ausgespielt: Alte mögl. vorhandene Ausspielung löschen, falls vorhanden
                    try
                    {
                        // The name pattern cvUDV_Formular plus area name matches the target built
                        // further down. For area 'Baum' this removes cvUDV_FormularBaum.db3 and
                        // then cvUDV_FormularBaum.zip from the export directory. Any exception
                        // while deleting is only a warning.
                        String DB3_Alt_Pfad = Path.Combine(m_ExportPfad, String.Format("cvUDV_Formular{0}.db3", EB.m_Name));

                        if (File.Exists(DB3_Alt_Pfad))
                        {

                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                                    String.Format("        \t  Loesche Datei '{0}'", DB3_Alt_Pfad));

                            File.Delete(DB3_Alt_Pfad);
                        }

                        if (File.Exists(DB3_Alt_Pfad.Replace(".db3", ".zip")))
                        {

                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                                    String.Format("        \t  Loesche Datei '{0}'", DB3_Alt_Pfad.Replace(".db3", ".zip")));

                            File.Delete(DB3_Alt_Pfad.Replace(".db3", ".zip"));
                        }
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                                String.Format("        \t  Loeschen der alten Ausspielung fehlgeschlagen!"));

                        m_fgWarnungenAufgetreten = true;
                    }
                    // The area is skipped entirely: no lists are reset, no database is built and
                    // none of its progress steps are set.
                    continue;
                }

                // Benutzerliste könnte bei mehreren Sub-Formularen 2 mal angelegt werden
                m_BereichsBenutzer = new List<AppBenutzer>();

                // UDV Daten Liste initialisieren
                m_DatenListe = new List<UDVDaten>();

                // Externe Dateien Liste initialisieren
                m_ExterneDateien = new List<ExterneDatei>();
                // Holds the paths of this area's external files. A non-empty list later forces ZIP
                // output and supplies the files packed together with the database.
                m_ExterneDateienListe = new List<String>();

                // UDV Objekt-Hierarchien Liste initialisieren
                m_UDVObjektHierarchien = new List<UDVObjektHierarchie>();

                // Tmp Datensatz Id Nummer zurücksetzen
                m_UDVDatenId = 0;
                // Every temporary record id counter restarts at zero for each area, because each
                // area is written to its own output file.
                m_ExterneDateienId = 0;
                m_UDVObjekteId = 0;
                m_UDVFelderId = 0;
                m_UDVFeldbedingungenId = 0;
                m_UDVAuswahlfelderId = 0;
                m_UDVHierarchienId = 0;
                m_UDVFormulareId = 0;
                m_UDVBenutzerId = 0;

                // Tabellenexport initialisieren
                m_AktuellerTabellenExport = new TabellenExport(EB.m_Name);

                // Parameterwerte setzen
                if (!HoleAllgemeineParameter(EB))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  Bereichs-Parameter konnten nicht gesetzt werden!"));

                    m_fgWarnungenAufgetreten = true;
                }

                // Datenbank verschlüsseln?
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                        String.Format("        \t  Verschlüsseln: {0}", m_fgVerschluesseln ? "ja" : "nein"));

                // Purging old protocol rows and creating this area's protocol entry are optional
                // for the export, so failures only raise the warning flag. ProtokollAnlegen runs
                // before any ProtokollUpdate call of this area.
                if (!ProtokollLeeren())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  Protokolltabelle konnte nicht geleert werden!"));

                    m_fgWarnungenAufgetreten = true;
                }

                if (!ProtokollAnlegen())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  Export Protokoll konnte nicht angelegt werden!"));

                    m_fgWarnungenAufgetreten = true;
                }

                // An else-if chain follows: the first failing step is logged, recorded with
                // ProtokollUpdate and flags an error, and the remaining steps of this area are
                // skipped. An area without tables is reported as an error only after the tables,
                // parameters and app users have been written.
                if (!SQLiteTabellenAnlegen())
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQLite-Tabellen anlegen fehlgeschlagen!"));

                    ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "SQLite-Tabellen anlegen fehlgeschlagen!");

                    m_fgFehlerAufgetreten = true;
                }
                else if (!SchreibeUDVParameter(EB))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Allgemeine Parameter schreiben fehlgeschlagen!"));

                    ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Allgemeine Parameter schreiben fehlgeschlagen!");

                    m_fgFehlerAufgetreten = true;
                }
                else if (!SchreibeAppBenutzer(EB.m_Name))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  App-Benutzer schreiben fehlgeschlagen!"));

                    ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "App-Benutzer schreiben fehlgeschlagen!");

                    m_fgFehlerAufgetreten = true;
                }
                else if (EB.m_Tabellen.Count < 1)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Keine Export-Tabellen vorhanden!"));

                    ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Keine Export-Tabellen vorhanden!");

                    m_fgFehlerAufgetreten = true;
                }
                else if (!SchreibeUDVObjekte(EB.m_Name))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Schreiben der Tabelle UDVObjekte fehlgeschlagen!"));

                    ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVObjekte fehlgeschlagen!");

                    m_fgFehlerAufgetreten = true;
                }
                else
                {
                    // Failures in this loop are recorded only on the TabellenExport status, not
                    // via ProtokollUpdate, and they do not stop the loop. The next table is still
                    // processed and the data stages after the loop still run. Within one table the
                    // five writers run in order, and the first failure skips the rest for that
                    // table.
                    foreach (String T in EB.m_Tabellen)
                    {
                        FortschrittSetzen(EB.m_Name + ": " + T);

                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                                String.Format("        \t  Tabelle: {0}", T));

                        m_TabellenInfo = new AppTabellenInfo(); // Bei jeder Tabelle muss die info neu geholt werden, sons alte Werte möglich!.
                        // The writers below take no table argument, so m_TabellenInfo has to be
                        // filled for table T before they run.
                        UDVTabellenInfoLesen(T, ref m_TabellenInfo);
                        if (!SchreibeUDVFelder())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Schreiben der Tabelle UDVFelder fehlgeschlagen!"));

                            m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVFelder fehlgeschlagen!");

                            m_fgFehlerAufgetreten = true;
                        }
                        else if (!SchreibeUDVFeldbedingungen())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                    String.Format("      \t  Schreiben der Tabelle UDVFeldbedingungen fehlgeschlagen!"));

                            m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVFeldbedingungen fehlgeschlagen!");

                            m_fgFehlerAufgetreten = true;
                        }
                        else if (!SchreibeUDVAuswahlfelder())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                    String.Format("      \t  Schreiben der Tabelle UDVAuswahlfelder fehlgeschlagen!"));

                            m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVAuswahlfelder fehlgeschlagen!");

                            m_fgFehlerAufgetreten = true;
                        }
                        else if (!SchreibeUDVHierarchien())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Schreiben der Tabelle UDVHierarchien fehlgeschlagen!"));

                            m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVHierarchien fehlgeschlagen!");

                            m_fgFehlerAufgetreten = true;
                        }
                        else if (!SchreibeUDVFormulare())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Schreiben der Tabelle UDVFormulare fehlgeschlagen!"));

                            m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVFormulare fehlgeschlagen!");

                            m_fgFehlerAufgetreten = true;
                        }
                    }
                    // Data and external files are handled once per area, after all tables. Each
                    // stage runs only if the previous one succeeded.
                    FortschrittSetzen(EB.m_Name + ": Daten lesen.");

                    if (!UDVDatenLesen())
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Lesen der UDV Daten fehlgeschlagen!"));

                        ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Lesen der UDV Daten fehlgeschlagen!");

                        m_fgFehlerAufgetreten = true;
                    }
                    else
                    {
                        FortschrittSetzen(EB.m_Name + ": Daten schreiben.");

                        if (!SchreibeUDVDaten())
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Schreiben der Tabelle UDVDaten fehlgeschlagen!"));

                            ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle UDVDaten fehlgeschlagen!");

                            m_fgFehlerAufgetreten = true;
                        }
                        else
                        {
                            FortschrittSetzen(EB.m_Name + ": Externe Dateien lesen.");

                            if (!ExterneDateienLesen())
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Lesen der externen Dateien fehlgeschlagen!"));

                                ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Lesen der externen Dateien fehlgeschlagen!");

                                m_fgFehlerAufgetreten = true;
                            }
                            else
                            {
                                FortschrittSetzen(EB.m_Name + ": Externe Dateien schreiben.");

                                if (!SchreibeExterneDateien())
                                {
                                    if (m_Log != null)
                                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Schreiben der Tabelle ExterneDateien fehlgeschlagen!"));

                                    ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Schreiben der Tabelle ExterneDateien fehlgeschlagen!");

                                    m_fgFehlerAufgetreten = true;
                                }
                                else
                                {
                                    FortschrittSetzen(EB.m_Name + ": Datenbank kopieren.");

                                    // External files make ZIP output mandatory. m_fgZIP may also
                                    // already be true from the 'Immer ZIP erstellen' parameter.
                                    if (m_ExterneDateienListe.Count > 0)
                                    {
                                        m_fgZIP = true;
                                    }

                                    // When m_ExportPfad is blank, m_DB3Pfad keeps whatever value
                                    // it had before.
                                    if (!String.IsNullOrWhiteSpace(m_ExportPfad))
                                    {
                                        m_DB3Pfad = System.IO.Path.Combine(m_ExportPfad, "cvUDV_Formular.db3");
                                    }

                                    // ZIP Datei herstellen?
                                    if (m_fgZIP)
                                    {
                                        // Turns the target into a .zip path in the same directory,
                                        // e.g. ...\cvUDV_Formular.db3 becomes
                                        // ...\cvUDV_Formular.zip.
                                        FileInfo finfQuelle = new FileInfo(m_DB3Pfad);

                                        m_DB3Pfad = System.IO.Path.Combine(finfQuelle.DirectoryName, finfQuelle.Name.Replace(finfQuelle.Extension, "") + ".zip");

                                        FileInfo finfTmpQuelle = new FileInfo(m_TmpDB3Pfad);

                                        // The copy of the temporary database gets the fixed name
                                        // cvUDV_Formular.db3 in the temporary database's
                                        // directory. That file name is the entry name inside the
                                        // archive.
                                        m_TmpDB3PfadNeu = System.IO.Path.Combine(finfTmpQuelle.DirectoryName, "cvUDV_Formular.db3");

                                        FileInfo finfTmpQuelleNeu = new FileInfo(m_TmpDB3PfadNeu);

                                        // Datei für Zip-Vorgang kopieren, da neue GUID erfordarlich
                                        try
                                        {
                                            // File.Copy without overwrite throws if a file of that
                                            // name already exists there. The exception is logged,
                                            // the error flag set, and continue skips the rest of
                                            // this area, including the final protocol update.
                                            File.Copy(m_TmpDB3Pfad, m_TmpDB3PfadNeu);
                                        }
                                        catch (Exception exc)
                                        {
                                            if (m_Log != null)
                                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                                    String.Format("      \t  Datei konnte nicht kopiert werden! Ausnahme:\r\n\r\n{0}\r\n", exc.Message.ToString()));

                                            ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Datei konnte nicht kopiert werden!");

                                            m_fgFehlerAufgetreten = true;
                                            continue;
                                        }

                                        // The archive is written next to the copy as
                                        // cvUDV_Formular.zip.
                                        m_TmpZIPPfad = System.IO.Path.Combine(finfTmpQuelleNeu.DirectoryName, finfTmpQuelleNeu.Name.Replace(finfTmpQuelleNeu.Extension, "") + ".zip");

                                        // ZIP-Datei anlegen
                                        if (!ZIPArchivErstellen())
                                        {
                                            if (m_Log != null)
                                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                                    String.Format("      \t  ZIP Archiv erstellen fehlgeschlagen!"));

                                            ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "ZIP Archiv erstellen fehlgeschlagen!");

                                            m_fgFehlerAufgetreten = true;
                                            continue;
                                        }
                                    }

                                    // Application.DoEvents processes pending window messages so
                                    // the label can repaint while the export keeps running on the
                                    // UI thread.
                                    if (EinTabellenLabel != null)
                                    {
                                        EinTabellenLabel.Text = String.Format("kopieren von '{0}' nach '{1}'", m_TmpDB3Pfad, m_DB3Pfad);
                                        Application.DoEvents();
                                    }

                                    try
                                    {
                                        // Datenbank vor dem Kopieren, wenn möglich schließen
                                        if (m_SQLite != null)
                                            m_SQLite.Close();

                                        // The target name inserts the area name before the
                                        // extension. With m_DB3Pfad ...\cvUDV_Formular.zip and
                                        // area 'Baum', the file is ...\cvUDV_FormularBaum.zip, or
                                        // cvUDV_FormularBaum.db3 without ZIP. An existing target
                                        // is overwritten.
                                        FileInfo finfZiel = new FileInfo(m_DB3Pfad);

                                        String sZielDatei = System.IO.Path.Combine(finfZiel.DirectoryName,
                                                            finfZiel.Name.Replace(finfZiel.Extension, "") + EB.m_Name + (m_fgZIP ? ".zip" : ".db3"));

                                        if (m_fgZIP)
                                        {
                                            File.Copy(m_TmpZIPPfad, sZielDatei, true);
                                        }
                                        else
                                        {
                                            File.Copy(m_TmpDB3Pfad, sZielDatei, true);
                                        }

                                        // Temporäre Dateien löschen
                                        if (!String.IsNullOrWhiteSpace(m_TmpDB3Pfad))
                                        {
                                            // File.Delete raises no error for a missing file, so
                                            // these deletes can run even when no ZIP copy was made
                                            // in this area.
                                            File.Delete(m_TmpDB3Pfad);
                                        }

                                        if (!String.IsNullOrWhiteSpace(m_TmpDB3PfadNeu))
                                        {
                                            File.Delete(m_TmpDB3PfadNeu);
                                        }

                                        if (!String.IsNullOrWhiteSpace(m_TmpZIPPfad))
                                        {
                                            File.Delete(m_TmpZIPPfad);
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        // Any exception from closing, copying or deleting lands
                                        // here. It flags an error and skips this area's final
                                        // protocol update.
                                        if (m_Log != null)
                                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                                String.Format("      \t  Datei konnte nicht kopiert werden! Ausnahme:\r\n\r\n{0}\r\n", exc.Message.ToString()));

                                        ProtokollUpdate(SYVELIO.Log.Wichtigkeit.Fehler, "Datei konnte nicht kopiert werden!");

                                        m_fgFehlerAufgetreten = true;
                                        continue;
                                    }

                                    // Writes the final protocol state for the area; a failure is
                                    // only a warning.
                                    if (!ProtokollUpdate())
                                    {
                                        if (m_Log != null)
                                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format("        \t  Import Protokoll konnte nicht geschrieben werden!"));

                                        m_fgWarnungenAufgetreten = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // letzte Datenbank müsste jetzt frei sein
            m_SQLite.Dispose();

            Stoppuhr.Stop();

            // The progress bar is hidden only when one is attached. The run time below is also
            // reported only in that case.
            if (EinToolStripProgressBar != null)
                EinToolStripProgressBar.Visible = false;

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- EXPORT -");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t----------");

            if (m_Log != null)
                m_Log.Schliessen();

            if (EinToolStripProgressBar != null)
            {
                // Converts milliseconds to seconds with one decimal, e.g. 12345 ms gives 'Dauer:
                // 12.3 Sekunden' with the current culture's decimal separator. Without a Status
                // box, a message box appears only when m_Bereich is blank.
                String Laufzeit = String.Format("Dauer: {0:0.0} Sekunden", Stoppuhr.ElapsedMilliseconds / 1000.0);

                if (Status != null)
                {
                    Status.AppendText(Laufzeit + "\r\n\r\n");
                }
                else if (String.IsNullOrWhiteSpace(m_Bereich))
                {
                    MessageBox.Show(Laufzeit, "App Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            // Protokoll beim Parameter-Sekretariat schreiben, falls in Einstellungen aktiviert
            if (m_fgExportEintragen)
            {
                // 1.0.5111 Parameter-Sekretariat
                if (!ExportProtokollSchreiben())
                {
                    // A failed entry in the parameter protocol makes the run return false, and the
                    // log file is then not copied below.
                    VerbindungenSchliessen();
                    return false;
                }
            }

            // Log-Datei bei Fehlern oder Warnungen in das Exportverzeichnis kopieren
            if (m_fgFehlerAufgetreten || m_fgWarnungenAufgetreten)
            {
                // The log is copied only when errors or warnings occurred, after it was closed
                // above. The copy keeps the log's base name with extension .log in the export
                // directory, e.g. Export.txt becomes Export.log, and overwrites an earlier copy.
                if (!String.IsNullOrWhiteSpace(m_LogDatei) &&
                    File.Exists(m_LogDatei))
                {
                    FileInfo finfQuelle = new FileInfo(m_LogDatei);

                    String sZielPfad = System.IO.Path.Combine(
                                        m_ExportPfad,
                                        finfQuelle.Name.Replace(finfQuelle.Extension, "") +
                                        ".log");

                    File.Copy(m_LogDatei, sZielPfad, true);
                }
            }

            VerbindungenSchliessen();

            return (!m_fgFehlerAufgetreten);
        }

        /// <summary>
        /// Hinweise zu Nutzung von C#- Bibliothek Ionic.Zip
        /// https://dotnetzip.codeplex.com/
        /// </summary>
        /// <returns></returns>
        public bool ZIPArchivErstellen()
        {
            // Packs the temporary database copy m_TmpDB3PfadNeu and all files in
            // m_ExterneDateienListe into m_TmpZIPPfad, all at the archive root because the
            // directory argument is empty. Ausfuehren must set both paths before the call. Any
            // exception is logged with its message and every file that was to be packed, and the
            // method then returns false.
            try
            {
                // Datenbank gemeinsam mit externen Dateien Zippen
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    zip.AddFile(m_TmpDB3PfadNeu, "");

                    if (m_ExterneDateienListe.Count > 0)
                    {
                        zip.AddFiles(m_ExterneDateienListe, "");
                    }

                    // The archive is written only on Save; the using block disposes the ZipFile
                    // whether or not saving succeeds.
                    zip.Save(m_TmpZIPPfad);
                }
            }
            catch (Exception exc)
            {
                // Haben wir kein, nicht genügend oder defekten Speicherplatz?

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                        String.Format("      \t  Dateien konnten nicht gezippt werden! Ausnahme:\r\n\r\n{0}\r\n", exc.Message.ToString()));

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                        String.Format("      \t  Datei: '{0}'", m_TmpDB3PfadNeu));

                foreach (String sExterneDatei in m_ExterneDateienListe)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                            String.Format("      \t  Datei: '{0}'", sExterneDatei));
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Allgemeine Parameter ermitteln
        /// </summary>
        /// <returns></returns>
        public bool HoleAllgemeineParameter()
        {
            // Reads the global 'UDV Apps' settings into fields via GibParAllg. paramString is set
            // to the default before each lookup, and a boolean field changes only when GibParAllg
            // returns true. The method always returns true.
            String paramString = "0";

            // DB verschlüsseln ab Version 5023.0
            if (GibParAllg("UDV Apps > Allgemein > DB verschlüsseln", ref paramString, false))
            {
                // Only exactly '1' enables encryption; any other value found disables it.
                if (paramString == "1")
                {
                    m_fgVerschluesseln = true;
                }
                else
                {
                    m_fgVerschluesseln = false;
                }
            }

            // Benutzer und Parameter in DB Verschlüsseln ab Version 5023.0
            paramString = "1";
            // Whatever is read here, the assignment after this block sets the flag to true.
            if (GibParAllg("UDV Apps > Allgemein > Benutzer und Parameter verschlüsseln", ref paramString, false))
            {
                if (paramString == "0")
                {
                    m_fgBenutzerUndParameterVerschluesseln = false;
                }
                else
                {
                    m_fgBenutzerUndParameterVerschluesseln = true;
                }
            }

            // Benutzer und Parameter werden immer verschlüsselt
            m_fgBenutzerUndParameterVerschluesseln = true;

            // WGS84 Proj4 Parameter
            GibParAllg("UDV Apps > Proj4 > WGS84", ref m_proj4_wgs84, false);

            // Gauss-Krüger Proj4 Parameter
            GibParAllg("UDV Apps > Proj4 > GK", ref m_proj4_gk, false);

            // UTM Proj4 Parameter
            GibParAllg("UDV Apps > Proj4 > UTM", ref m_proj4_utm, false);

            // Anzahl Stellen Zone UTM Parameter UDV Apps 2.9.0 / 5077.0
            paramString = "2";
            // The number of UTM zone digits defaults to "2" in paramString and is converted with
            // IntAusString.
            if (GibParAllg("UDV Apps > Proj4 > UTM > Anzahl Stellen Zone", ref paramString, false))
            {
                m_AnzahlStellenUTMZoneEnthalten = IntAusString(paramString);
            }

            // Debug UDV Apps 2.6.0
            paramString = "0";
            if (GibParAllg("UDV Apps > Export > Debug", ref paramString, false))
            {
                // Accepts '1', 'JA' or 'TRUE' in any case with surrounding spaces, e.g. ' ja '.
                // Other values leave m_fgDebug unchanged rather than setting it to false.
                if ((paramString.ToUpper().Trim() == "1") ||
                    (paramString.ToUpper().Trim() == "JA") ||
                    (paramString.ToUpper().Trim() == "TRUE"))
                {
                    m_fgDebug = true;
                }
            }

            // Immer ZIP verwenden UDV Apps 2.7.0
            paramString = "0";
            // Same rule as for Debug. This can set m_fgZIP before any area is processed, and
            // external files can also set it later.
            if (GibParAllg("UDV Apps > Export > Immer ZIP erstellen", ref paramString, false))
            {
                if ((paramString.ToUpper().Trim() == "1") ||
                    (paramString.ToUpper().Trim() == "JA") ||
                    (paramString.ToUpper().Trim() == "TRUE"))
                {
                    m_fgZIP = true;
                }
            }

            // App Protokoll  UDV Apps 2.8.0
            paramString = "0";
            // Protocolling stays on only when this switch is accepted and both the data source and
            // the table name are non-blank; otherwise m_fgProtokoll is switched off again below.
            if (GibParAllg("UDV Apps > Protokoll > Aktiv", ref paramString, false))
            {
                if ((paramString.ToUpper().Trim() == "1") ||
                    (paramString.ToUpper().Trim() == "JA") ||
                    (paramString.ToUpper().Trim() == "TRUE"))
                {
                    m_fgProtokoll = true;
                }
            }

            if (m_fgProtokoll)
            {
                GibParAllg("UDV Apps > Protokoll > Datenquelle", ref m_ProtokollDatenquelle, false);

                GibParAllg("UDV Apps > Protokoll > Tabelle", ref m_ProtokollTabelle, false);

                String sProtokollTage = "0";
                GibParAllg("UDV Apps > Protokoll > Löschen nach (Tage)", ref sProtokollTage, false);
                // A non-numeric day count becomes 0, which ProtokollLeeren treats as no purge.
                if (!Int32.TryParse(sProtokollTage, out m_ProtokollTage))
                {
                    m_ProtokollTage = 0;
                }

                if (String.IsNullOrWhiteSpace(m_ProtokollDatenquelle))
                {
                    m_fgProtokoll = false;
                }

                if (String.IsNullOrWhiteSpace(m_ProtokollTabelle))
                {
                    m_fgProtokoll = false;
                }
            }

            // UDV Parameter Version ermitteln
            String sVersion = "0";
            GibParAllg("Parameter > Version", ref sVersion, false);
            // -1 marks an unparsable version; Ausfuehren logs it as a warning.
            if (!Int32.TryParse(sVersion, out m_ParameterVersion))
            {
                m_ParameterVersion = -1; // nicht ermittelbar
            }


            // UDV Apps 2.4.0 - Seriennummern
            String sAktiv = "0";
            GibParAllg("UDV Apps > Allgemein > Seriennummern > Aktiv", ref sAktiv, false);

            // Unlike the other switches, this one is explicitly set to false when the value is not
            // accepted.
            if ((sAktiv.ToUpper().Trim() == "1") ||
                (sAktiv.ToUpper().Trim() == "JA") ||
                (sAktiv.ToUpper().Trim() == "TRUE"))
            {
                m_fgSeriennummern = true;
            }
            else
            {
                m_fgSeriennummern = false;
            }


            // Dateiname für den Seriennummernexport holen
            GibParAllg("UDV Apps > Allgemein > Seriennummern > Datei", ref m_SeriennummernDatei, false);

            return true;
        }

        /// <summary>
        /// Allgemeine Parameter als innerhalb eines Bereichs ermitteln
        /// </summary>
        /// <returns></returns>
        public bool HoleAllgemeineParameter(ExportBereich Bereich)
        {
            // Repeats the global lookups for encryption, user and parameter encryption and the
            // Proj4 settings. Entries in Bereich.m_Parameter with exactly matching names then
            // override them. Because this runs for every area, a key GibParAllg finds is reset to
            // its global value for the next area, while a flag whose key is not found keeps the
            // previous area's value. Example: global 'DB verschlüsseln' '1' and an area entry '0'
            // disable encryption for this area only.
            String paramString = "0";

            // DB verschlüsseln ab Version 5023.0
            if (GibParAllg("UDV Apps > Allgemein > DB verschlüsseln", ref paramString, false))
            {
                if (paramString == "1")
                {
                    m_fgVerschluesseln = true;
                }
                else
                {
                    m_fgVerschluesseln = false;
                }
            }

            // Benutzer und Parameter in DB Verschlüsseln ab Version 5023.0
            paramString = "1";
            if (GibParAllg("UDV Apps > Allgemein > Benutzer und Parameter verschlüsseln", ref paramString, false))
            {
                if (paramString == "0")
                {
                    m_fgBenutzerUndParameterVerschluesseln = false;
                }
                else
                {
                    m_fgBenutzerUndParameterVerschluesseln = true;
                }
            }

            // Benutzer und Parameter werden immer verschlüsselt
            m_fgBenutzerUndParameterVerschluesseln = true;

            // WGS84 Proj4 Parameter
            GibParAllg("UDV Apps > Proj4 > WGS84", ref m_proj4_wgs84, false);

            // Gauss-Krüger Proj4 Parameter
            GibParAllg("UDV Apps > Proj4 > GK", ref m_proj4_gk, false);

            // UTM Proj4 Parameter
            GibParAllg("UDV Apps > Proj4 > UTM", ref m_proj4_utm, false);

            // Anzahl Stellen Zone UTM Parameter UDV Apps 2.9.0 / 5077.0
            paramString = "2";
            if (GibParAllg("UDV Apps > Proj4 > UTM > Anzahl Stellen Zone", ref paramString, false))
            {
                m_AnzahlStellenUTMZoneEnthalten = IntAusString(paramString);
            }

            // Parameter innerhalb der Bereiche ermitteln
            foreach (UDVParameter UDVPar in Bereich.m_Parameter)
            {
                // Names are compared exactly, and with duplicates the last matching entry wins. As
                // with the global value, only '1' turns encryption on.
                if (UDVPar.m_ParameterName == "UDV Apps > Allgemein > DB verschlüsseln")
                {
                    if (UDVPar.m_ParameterWert == "1")
                    {
                        m_fgVerschluesseln = true;
                    }
                    else
                    {
                        m_fgVerschluesseln = false;
                    }
                }

                if (UDVPar.m_ParameterName == "UDV Apps > Allgemein > Benutzer und Parameter verschlüsseln")
                {
                    if (UDVPar.m_ParameterWert == "0")
                    {
                        m_fgBenutzerUndParameterVerschluesseln = false;
                    }
                    else
                    {
                        m_fgBenutzerUndParameterVerschluesseln = true;
                    }
                }

                // WGS84 Proj4 Parameter
                if (UDVPar.m_ParameterName == "UDV Apps > Proj4 > WGS84")
                {
                    m_proj4_wgs84 = UDVPar.m_ParameterWert;
                }

                // Gauss-Krüger Proj4 Parameter
                if (UDVPar.m_ParameterName == "UDV Apps > Proj4 > GK")
                {
                    m_proj4_gk = UDVPar.m_ParameterWert;
                }

                // UTM Proj4 Parameter
                if (UDVPar.m_ParameterName == "UDV Apps > Proj4 > UTM")
                {
                    m_proj4_utm = UDVPar.m_ParameterWert;
                }

                if (UDVPar.m_ParameterName == "UDV Apps > Proj4 > UTM > Anzahl Stellen Zone")
                {
                    // The area's zone digit count is converted with IntAusString, like the global
                    // value.
                    m_AnzahlStellenUTMZoneEnthalten = IntAusString(UDVPar.m_ParameterWert);
                }
            }

            // Benutzer und Parameter werden immer verschlüsselt
            m_fgBenutzerUndParameterVerschluesseln = true;

            // Always true; debug, ZIP, protocol and serial number settings are not touched per
            // area.
            return true;
        }


        //////////////////////////////////////////////////////////////////////////////////////


        private bool ProtokollLeeren()
        {
            // Protokollieren in Datentabelle?
            if (!m_fgProtokoll)
            {
                // Protocolling is off, so there is nothing to purge, and this counts as success.
                return true;
            }

            // Grenze voreingestellt ?
            if (m_ProtokollTage < 1)
            {
                // A day count below 1, including the 0 set for unparsable input, disables purging
                // and counts as success.
                return true;
            }

            // Datenquelle und Tabelle angegeben
            if ((String.IsNullOrWhiteSpace(m_ProtokollDatenquelle)) ||
                (String.IsNullOrWhiteSpace(m_ProtokollTabelle)))
            {
                // Missing names report failure, which Ausfuehren turns into a warning.
                return false;
            }

            try
            {
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                            String.Format("        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {0}", m_ProtokollDatenquelle));

                    return false;
                }

                // The cutoff is now minus m_ProtokollTage days, written as day.month.four-digit
                // year. With 30 days, rows whose BEGINN lies before the start of the day thirty
                // days ago are removed.
                DateTime tag = DateTime.Now;
                tag = tag.AddDays(-1 * m_ProtokollTage);
                String sTag = tag.ToString("dd.MM.yyyy");

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information,
                           String.Format("        \t  Stichdatum fuer Protokoll leeren: {0}", sTag));

                // The TO_DATE mask DD.MM.YYYY must match the format string above. The statement
                // relies on the protocol data source supporting TO_DATE.
                String sSQL = String.Format("DELETE FROM {0} WHERE BEGINN < TO_DATE('{1}', 'DD.MM.YYYY')",
                                            m_ProtokollTabelle,
                                            sTag);

                if (!ProtokollSQLAusfuehren(sSQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                            String.Format("        \t  Protokoll leeren fehlgeschlagen: SQL: {0}", sSQL));

                    return false;
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged with its full text and reported as failure, which the
                // run counts as a warning.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                        String.Format("        \t  Protokoll leeren fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{0}\r\n", exc.ToString()));

                return false;
            }

            // Only a completed purge marks the current table export with an Information status;
            // the early returns above leave it unchanged.
            m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Information);

            return true;
        }
    }
}
