/*
 * Loads the PDF output settings into fields of the partial PDFErzeugung class, and fills the
 * photo, signature and virtual fields of the current object from a document table. ParameterHolen
 * reads each setting in up to four layers: general parameters, table parameters, then general and
 * table parameters for the given origin. Each later non-blank value replaces the earlier one, so
 * the most specific source wins. SpezialfelderErmitteln queries T_Dokumente on the main or the
 * alternative document database, as m_fgDokuAlternativ selects, and writes file paths or labels
 * into each field's m_FeldWert. Both methods return false on a hard failure and write to m_Log
 * only when it is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Erstellung von PDF
    /// </summary>
    public partial class PDFErzeugung
    {
        /// <summary>
        /// Parameterdaten holen
        /// </summary>
        /// <returns></returns>
        private bool ParameterHolen(ObjektHerkunft herkunft)
        {
            // ParameterHolen fills the m_ PDF setting fields, applying the layers in a fixed order
            // so that later layers override earlier ones. Only the first template lookup can make
            // it return false; every later lookup either changes a field or leaves it as it was.
            // Parameterwert is reused as scratch space, and it is reset to "" before each lookup,
            // so a value left from the previous key cannot be taken for a result.
            string Parameterwert = "";

            // The general template parameter is the only required setting. Without it the method
            // stops before any other field is read, so callers must not use the other settings
            // after a false result.
            if (!GibParAllg("UDV Apps > PDF > Vorlage", ref Parameterwert))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FEHLER,
                        $"      \t  Parameter fuer Vorlagendatei nicht vorhanden!");
                }

                // On failure the flag is set, connections are closed and the log is opened before
                // returning false. Callers therefore only need to stop; the cleanup and the
                // user-visible log have already been handled here.
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // A template value that is not an existing path as given is treated as relative to the
            // folder of the parameter database. For example, "Vorlage.pdf" with m_MDBParaPfad
            // "C:\Par\para.mdb" becomes "C:\Par\Vorlage.pdf".
            if (!File.Exists(Parameterwert))
            {
                // FileInfo is used only to get the directory of the parameter database file, so
                // m_MDBParaPfad must be a file path and not a folder.
                FileInfo fMDBParaPfad = new FileInfo(m_MDBParaPfad);
                m_Vorlagendatei = Path.Combine(fMDBParaPfad.DirectoryName, Parameterwert);

                // Only if neither the value as given nor the combined path exists does the method
                // fail. m_Vorlagendatei then holds the combined path, and that path is logged.
                if (!File.Exists(m_Vorlagendatei))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.FEHLER,
                            $"      \t  Vorlagendatei nicht vorhanden! Datei: " + m_Vorlagendatei);
                    }

                    m_fgZeigeLog = true;
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }
            }
            else
            {
                // An absolute or working-directory-relative path that exists is taken unchanged.
                m_Vorlagendatei = Parameterwert;
            }

            // The lookup results for these text settings are not checked. Whatever the general
            // layer leaves in the field is the base value, and a non-blank table or origin value
            // may later replace it.
            GibParAllg("UDV Apps > PDF > Name", ref m_PDFName);
            GibParAllg("UDV Apps > PDF > Datumsfeld", ref m_Datumsfeld);
            GibParAllg("UDV Apps > PDF > Ordner", ref m_Ordner);
            GibParAllg("UDV Apps > PDF > Schriftart", ref m_Schriftart);

            // Numeric settings are read as strings and parsed with float.TryParse, which uses the
            // current culture's number format. With a German culture, "12,5" gives 12.5.
            string sSchriftGroesse = "";
            GibParAllg("UDV Apps > PDF > Schriftgröße", ref sSchriftGroesse);
            if (!float.TryParse(sSchriftGroesse, out m_SchriftGroesse))
            {
                // If parsing fails, including when the string stays empty, TryParse has already
                // written 0, so the default is assigned explicitly. An empty or unparsable font
                // size becomes 12.
                m_SchriftGroesse = 12;
            }

            string sGSchriftgroesse = "";
            GibParAllg("UDV Apps > PDF > Schriftgröße Gruppen", ref sGSchriftgroesse);
            if (!float.TryParse(sGSchriftgroesse, out m_SchriftGroesseGruppen))
            {
                // Group headings default to size 15 when the general parameter is missing or not a
                // number.
                m_SchriftGroesseGruppen = 15;
            }

            string sFSchriftgroesse = "";
            GibParAllg("UDV Apps > PDF > Schriftgröße Formularname", ref sFSchriftgroesse);
            if (!float.TryParse(sFSchriftgroesse, out m_SchriftGroesseFormularname))
            {
                // The form name also defaults to 15 when its general value cannot be parsed.
                m_SchriftGroesseFormularname = 15;
            }

            string sKopfSchriftgroesse = "";
            GibParAllg("UDV Apps > PDF > Schriftgröße Kopfdaten", ref sKopfSchriftgroesse);
            if (!float.TryParse(sKopfSchriftgroesse, out m_SchriftGroesseKopfdaten))
            {
                // The header data defaults to 15 in the same way.
                m_SchriftGroesseKopfdaten = 15;
            }

            string sZellenabstaende = "";
            GibParAllg("UDV Apps > PDF > Zellenabstände", ref sZellenabstaende);
            if (!float.TryParse(sZellenabstaende, out m_Zellenabstaende))
            {
                // Cell spacing defaults to 3 when no numeric general value is present.
                m_Zellenabstaende = 3;
            }

            string sBildweite = "";
            GibParAllg("UDV Apps > PDF > Maximale Breite Fotos", ref sBildweite);
            if (!float.TryParse(sBildweite, out m_MaxBildWeite))
            {
                // The maximum photo width defaults to 175, the same default as the signature width
                // below.
                m_MaxBildWeite = 175;
            }

            string sMinBildhoehe = "";
            GibParAllg("UDV Apps > PDF > Minimale Höhe Fotos", ref sMinBildhoehe);
            if (!float.TryParse(sMinBildhoehe, out m_MinBildHoehe))
            {
                // The minimum and maximum photo heights default to 0 when their general values
                // cannot be parsed.
                m_MinBildHoehe = 0;
            }

            string sBildhoehe = "";
            GibParAllg("UDV Apps > PDF > Maximale Höhe Fotos", ref sBildhoehe);
            if (!float.TryParse(sBildhoehe, out m_MaxBildHoehe))
            {
                m_MaxBildHoehe = 0;
            }

            string sMaximaleBreiteUnterschriften = "";
            GibParAllg("UDV Apps > PDF > Maximale Breite Unterschriften", ref sMaximaleBreiteUnterschriften);
            if (!float.TryParse(sMaximaleBreiteUnterschriften, out m_MaxUnterschriftenWeite))
            {
                // Signatures use the same defaults as photos: width 175 and heights 0.
                m_MaxUnterschriftenWeite = 175;
            }

            string sMinUnterschriftenHoehe = "";
            GibParAllg("UDV Apps > PDF > Minimale Höhe Unterschriften", ref sMinUnterschriftenHoehe);
            if (!float.TryParse(sMinUnterschriftenHoehe, out m_MinUnterschriftenHoehe))
            {
                m_MinUnterschriftenHoehe = 0;
            }


            string sMaxUnterschriftenHoehe = "";
            GibParAllg("UDV Apps > PDF > Maximale Höhe Unterschriften", ref sMaxUnterschriftenHoehe);
            if (!float.TryParse(sMaxUnterschriftenHoehe, out m_MaxUnterschriftenHoehe))
            {
                m_MaxUnterschriftenHoehe = 0;
            }

            // The format and colour strings are taken as they come, without any default here. An
            // empty result stays empty unless a later layer supplies a non-blank value.
            GibParAllg("UDV Apps > PDF > Format Kopfdaten", ref m_FormatKopfdaten);
            GibParAllg("UDV Apps > PDF > Format Gruppen", ref m_FormatGruppen);
            GibParAllg("UDV Apps > PDF > Format Formularname", ref m_FormatFormularname);
            GibParAllg("UDV Apps > PDF > Farbe Kopfdaten", ref m_FarbeKopfdaten);
            GibParAllg("UDV Apps > PDF > Farbe Gruppen", ref m_FarbeGruppen);
            GibParAllg("UDV Apps > PDF > Farbe Formularname", ref m_FarbeFormularname);
            GibParAllg("UDV Apps > PDF > Erweiterung bei personenbezogenen Daten", ref m_ErweiterungPersonenbezogen);
            // A blank suffix for personal data falls back to "(für Extern)". This setting,
            // together with both data-protection settings below, is read from the general layer
            // only; no table or origin layer overrides it.
            if (String.IsNullOrWhiteSpace(m_ErweiterungPersonenbezogen))
            {
                m_ErweiterungPersonenbezogen = "(für Extern)";
            }

            // Starting from "1" means data protection stays on if the lookup leaves the string
            // unchanged.
            string sDatenschutz = "1";
            GibParAllg("UDV Apps > PDF > Datenschutz aktiviert", ref sDatenschutz);
            // Only "0", "FALSE" or "NEIN" turn data protection off, compared without regard to
            // case through ToUpper; any other text, such as "no" or "aus", leaves it on. If the
            // lookup were to leave the string null, ToUpper would throw, but "0" is compared
            // first.
            if (sDatenschutz == "0" || sDatenschutz.ToUpper() == "FALSE" || sDatenschutz.ToUpper() == "NEIN")
            {
                m_fgDatenschutz = false;
            }
            else
            {
                m_fgDatenschutz = true;
            }

            GibParAllg("UDV Apps > PDF > Datenschutz Text", ref m_DatenschutzText);
            // A blank data-protection text is replaced by "*DATENSCHUTZ*".
            if (String.IsNullOrWhiteSpace(m_DatenschutzText))
            {
                m_DatenschutzText = "*DATENSCHUTZ*";
            }

            // The second layer starts here. Table parameters with the same keys override the
            // general ones, but only when the lookup succeeds and the value is not blank, so an
            // empty table entry never clears a general setting.
            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Vorlage", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                // Unlike the first layer, a template override that exists neither as given nor
                // next to the parameter database is ignored without an error, and the general
                // template remains in effect.
                if (File.Exists(Parameterwert))
                {
                    m_Vorlagendatei = Parameterwert;
                }
                else
                {
                    // The relative path is built in a local variable, so a missing file does not
                    // overwrite the template that is already valid.
                    FileInfo fMDBParaPfad = new FileInfo(m_MDBParaPfad);
                    string sVorlagendatei = Path.Combine(fMDBParaPfad.DirectoryName, Parameterwert);

                    if (File.Exists(sVorlagendatei))
                    {
                        m_Vorlagendatei = sVorlagendatei;
                    }
                }
            }

            // For text settings, only a non-blank table value replaces the general one.
            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Name", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_PDFName = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Datumsfeld", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_Datumsfeld = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Ordner", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_Ordner = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Schriftart", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_Schriftart = Parameterwert;
            }

            // From here on there are no defaults. A non-blank override replaces the general number
            // only through TryParse.
            sSchriftGroesse = "";
            if (GibParTab("UDV Apps > PDF > Schriftgröße", ref sSchriftGroesse) &&
                String.IsNullOrWhiteSpace(sSchriftGroesse) == false)
            {
                // The TryParse result is ignored and the field is written directly. A non-blank
                // value that is not a number therefore sets the size to 0 instead of keeping the
                // general value. For example, "gross" makes the font size 0.
                float.TryParse(sSchriftGroesse, out m_SchriftGroesse);
            }

            sGSchriftgroesse = "";
            if (GibParTab("UDV Apps > PDF > Schriftgröße Gruppen", ref sGSchriftgroesse) &&
                String.IsNullOrWhiteSpace(sGSchriftgroesse) == false)
            {
                float.TryParse(sGSchriftgroesse, out m_SchriftGroesseGruppen);
            }

            sFSchriftgroesse = "";
            if (GibParTab("UDV Apps > PDF > Schriftgröße Formularname", ref sFSchriftgroesse) &&
                String.IsNullOrWhiteSpace(sFSchriftgroesse) == false)
            {
                float.TryParse(sFSchriftgroesse, out m_SchriftGroesseFormularname);
            }

            sKopfSchriftgroesse = "";
            if (GibParTab("UDV Apps > PDF > Schriftgröße Kopfdaten", ref sKopfSchriftgroesse) &&
                String.IsNullOrWhiteSpace(sKopfSchriftgroesse) == false)
            {
                float.TryParse(sKopfSchriftgroesse, out m_SchriftGroesseKopfdaten);
            }

            sZellenabstaende = "";
            if (GibParTab("UDV Apps > PDF > Zellenabstände", ref sZellenabstaende) &&
                String.IsNullOrWhiteSpace(sZellenabstaende) == false)
            {
                float.TryParse(sZellenabstaende, out m_Zellenabstaende);
            }

            sBildweite = "";
            if (GibParTab("UDV Apps > PDF > Maximale Breite Fotos", ref sBildweite) &&
                String.IsNullOrWhiteSpace(sBildweite) == false)
            {
                float.TryParse(sBildweite, out m_MaxBildWeite);
            }

            sMinBildhoehe = "";
            if (GibParTab("UDV Apps > PDF > Minimale Höhe Fotos", ref sMinBildhoehe) &&
                String.IsNullOrWhiteSpace(sMinBildhoehe) == false)
            {
                float.TryParse(sMinBildhoehe, out m_MinBildHoehe);
            }

            sBildhoehe = "";
            if (GibParTab("UDV Apps > PDF > Maximale Höhe Fotos", ref sBildhoehe) &&
                String.IsNullOrWhiteSpace(sBildhoehe) == false)
            {
                float.TryParse(sBildhoehe, out m_MaxBildHoehe);
            }

            sMaximaleBreiteUnterschriften = "";
            if (GibParTab("UDV Apps > PDF > Maximale Breite Unterschriften", ref sMaximaleBreiteUnterschriften) &&
                String.IsNullOrWhiteSpace(sMaximaleBreiteUnterschriften) == false)
            {
                float.TryParse(sMaximaleBreiteUnterschriften, out m_MaxUnterschriftenWeite);
            }

            sMinUnterschriftenHoehe = "";
            if (GibParTab("UDV Apps > PDF > Minimale Höhe Unterschriften", ref sMinUnterschriftenHoehe) &&
                String.IsNullOrWhiteSpace(sMinUnterschriftenHoehe) == false)
            {
                float.TryParse(sMinUnterschriftenHoehe, out m_MinUnterschriftenHoehe);
            }

            sMaxUnterschriftenHoehe = "";
            if (GibParTab("UDV Apps > PDF > Maximale Höhe Unterschriften", ref sMaxUnterschriftenHoehe) &&
                String.IsNullOrWhiteSpace(sMaxUnterschriftenHoehe) == false)
            {
                float.TryParse(sMaxUnterschriftenHoehe, out m_MaxUnterschriftenHoehe);
            }

            // Format and colour overrides follow the same rule as the other text settings:
            // non-blank table values win.
            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Format Kopfdaten", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_FormatKopfdaten = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Format Gruppen", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_FormatGruppen = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Format Formularname", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_FormatFormularname = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Farbe Kopfdaten", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_FarbeKopfdaten = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Farbe Gruppen", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_FarbeGruppen = Parameterwert;
            }

            Parameterwert = "";
            if (GibParTab("UDV Apps > PDF > Farbe Formularname", ref Parameterwert) &&
                String.IsNullOrWhiteSpace(Parameterwert) == false)
            {
                m_FarbeFormularname = Parameterwert;
            }

            #region Herkunft > Installation

            // The third and fourth layers run only when an origin is given. They repeat the same
            // keys through the overloads that take herkunft, so values for that origin override
            // everything read so far.
            if (herkunft != null)
            {
                Parameterwert = "";
                // A general template for the origin is resolved like the table template: it is
                // tried as given, then tried next to the origin's parameter database, and skipped
                // without error if neither path exists.
                if (GibParAllg("UDV Apps > PDF > Vorlage", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    if (File.Exists(Parameterwert))
                    {
                        m_Vorlagendatei = Parameterwert;
                    }
                    else
                    {
                        // Relative templates for an origin are resolved against the folder of
                        // m_MDBParaHerkunftPfad, not the main parameter database. The same file
                        // name can therefore point to different templates for different origins.
                        FileInfo fMDBHerkunftParaPfad = new FileInfo(m_MDBParaHerkunftPfad);
                        string sVorlagendatei = Path.Combine(fMDBHerkunftParaPfad.DirectoryName, Parameterwert);

                        if (File.Exists(sVorlagendatei))
                        {
                            m_Vorlagendatei = sVorlagendatei;
                        }
                    }
                }

                // The origin's general values follow the same override rule as the table layer: a
                // non-blank value wins and a blank or missing value leaves the current one.
                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Name", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_PDFName = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Datumsfeld", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_Datumsfeld = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Ordner", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_Ordner = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Schriftart", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_Schriftart = Parameterwert;
                }

                sSchriftGroesse = "";
                if (GibParAllg("UDV Apps > PDF > Schriftgröße", ref sSchriftGroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sSchriftGroesse) == false)
                {
                    // As in the table layer, a non-blank but non-numeric origin value sets the
                    // field to 0.
                    float.TryParse(sSchriftGroesse, out m_SchriftGroesse);
                }

                sGSchriftgroesse = "";
                if (GibParAllg("UDV Apps > PDF > Schriftgröße Gruppen", ref sGSchriftgroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sGSchriftgroesse) == false)
                {
                    float.TryParse(sGSchriftgroesse, out m_SchriftGroesseGruppen);
                }

                sFSchriftgroesse = "";
                if (GibParAllg("UDV Apps > PDF > Schriftgröße Formularname", ref sFSchriftgroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sFSchriftgroesse) == false)
                {
                    float.TryParse(sFSchriftgroesse, out m_SchriftGroesseFormularname);
                }

                sKopfSchriftgroesse = "";
                if (GibParAllg("UDV Apps > PDF > Schriftgröße Kopfdaten", ref sKopfSchriftgroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sKopfSchriftgroesse) == false)
                {
                    float.TryParse(sKopfSchriftgroesse, out m_SchriftGroesseKopfdaten);
                }

                sZellenabstaende = "";
                if (GibParAllg("UDV Apps > PDF > Zellenabstände", ref sZellenabstaende, herkunft) &&
                    String.IsNullOrWhiteSpace(sZellenabstaende) == false)
                {
                    float.TryParse(sZellenabstaende, out m_Zellenabstaende);
                }

                sBildweite = "";
                if (GibParAllg("UDV Apps > PDF > Maximale Breite Fotos", ref sBildweite, herkunft) &&
                    String.IsNullOrWhiteSpace(sBildweite) == false)
                {
                    float.TryParse(sBildweite, out m_MaxBildWeite);
                }

                sMinBildhoehe = "";
                if (GibParAllg("UDV Apps > PDF > Minimale Höhe Fotos", ref sMinBildhoehe, herkunft) &&
                    String.IsNullOrWhiteSpace(sMinBildhoehe) == false)
                {
                    float.TryParse(sMinBildhoehe, out m_MinBildHoehe);
                }

                sBildhoehe = "";
                if (GibParAllg("UDV Apps > PDF > Maximale Höhe Fotos", ref sBildhoehe, herkunft) &&
                    String.IsNullOrWhiteSpace(sBildhoehe) == false)
                {
                    float.TryParse(sBildhoehe, out m_MaxBildHoehe);
                }

                sMaximaleBreiteUnterschriften = "";
                if (GibParAllg("UDV Apps > PDF > Maximale Breite Unterschriften", ref sMaximaleBreiteUnterschriften,
                        herkunft)
                    && String.IsNullOrWhiteSpace(sMaximaleBreiteUnterschriften) == false)
                {
                    float.TryParse(sMaximaleBreiteUnterschriften, out m_MaxUnterschriftenWeite);
                }

                sMinUnterschriftenHoehe = "";
                if (GibParAllg("UDV Apps > PDF > Minimale Höhe Unterschriften", ref sMinUnterschriftenHoehe, herkunft) &&
                    String.IsNullOrWhiteSpace(sMinUnterschriftenHoehe) == false)
                {
                    float.TryParse(sMinUnterschriftenHoehe, out m_MinUnterschriftenHoehe);
                }

                sMaxUnterschriftenHoehe = "";
                if (GibParAllg("UDV Apps > PDF > Maximale Höhe Unterschriften", ref sMaxUnterschriftenHoehe, herkunft) &&
                    String.IsNullOrWhiteSpace(sMaxUnterschriftenHoehe) == false)
                {
                    float.TryParse(sMaxUnterschriftenHoehe, out m_MaxUnterschriftenHoehe);
                }

                // Format and colour strings for the origin replace earlier values only when they
                // are not blank.
                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Format Kopfdaten", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FormatKopfdaten = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Format Gruppen", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FormatGruppen = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Format Formularname", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FormatFormularname = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Farbe Kopfdaten", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FarbeKopfdaten = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Farbe Gruppen", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FarbeGruppen = Parameterwert;
                }

                Parameterwert = "";
                if (GibParAllg("UDV Apps > PDF > Farbe Formularname", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FarbeFormularname = Parameterwert;
                }

                Parameterwert = "";

                // The fourth layer, the origin's table parameters, is applied last and therefore
                // has the final say on every setting it provides.
                if (GibParTab("UDV Apps > PDF > Vorlage", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    if (File.Exists(Parameterwert))
                    {
                        m_Vorlagendatei = Parameterwert;
                    }
                    else
                    {
                        // The origin's database folder is also the base here, matching the third
                        // layer.
                        FileInfo fMDBHerkunftParaPfad = new FileInfo(m_MDBParaHerkunftPfad);
                        string sVorlagendatei = Path.Combine(fMDBHerkunftParaPfad.DirectoryName, Parameterwert);

                        if (File.Exists(sVorlagendatei))
                        {
                            m_Vorlagendatei = sVorlagendatei;
                        }
                    }
                }

                // Text overrides in the last layer follow the same rule as before.
                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Name", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_PDFName = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Datumsfeld", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_Datumsfeld = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Ordner", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_Ordner = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Schriftart", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_Schriftart = Parameterwert;
                }

                sSchriftGroesse = "";
                // Numeric overrides in the last layer follow the same TryParse rule, including 0
                // for non-numeric text.
                if (GibParTab("UDV Apps > PDF > Schriftgröße", ref sSchriftGroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sSchriftGroesse) == false)
                {
                    float.TryParse(sSchriftGroesse, out m_SchriftGroesse);
                }

                sGSchriftgroesse = "";
                if (GibParTab("UDV Apps > PDF > Schriftgröße Gruppen", ref sGSchriftgroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sGSchriftgroesse) == false)
                {
                    float.TryParse(sGSchriftgroesse, out m_SchriftGroesseGruppen);
                }

                sFSchriftgroesse = "";
                if (GibParTab("UDV Apps > PDF > Schriftgröße Formularname", ref sFSchriftgroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sFSchriftgroesse) == false)
                {
                    float.TryParse(sFSchriftgroesse, out m_SchriftGroesseFormularname);
                }

                sKopfSchriftgroesse = "";
                if (GibParTab("UDV Apps > PDF > Schriftgröße Kopfdaten", ref sKopfSchriftgroesse, herkunft) &&
                    String.IsNullOrWhiteSpace(sKopfSchriftgroesse) == false)
                {
                    float.TryParse(sKopfSchriftgroesse, out m_SchriftGroesseKopfdaten);
                }

                sZellenabstaende = "";
                if (GibParTab("UDV Apps > PDF > Zellenabstände", ref sZellenabstaende, herkunft) &&
                    String.IsNullOrWhiteSpace(sZellenabstaende) == false)
                {
                    float.TryParse(sZellenabstaende, out m_Zellenabstaende);
                }

                sBildweite = "";
                if (GibParTab("UDV Apps > PDF > Maximale Breite Fotos", ref sBildweite, herkunft) &&
                    String.IsNullOrWhiteSpace(sBildweite) == false)
                {
                    float.TryParse(sBildweite, out m_MaxBildWeite);
                }

                sMinBildhoehe = "";
                if (GibParTab("UDV Apps > PDF > Minimale Höhe Fotos", ref sMinBildhoehe, herkunft) &&
                    String.IsNullOrWhiteSpace(sMinBildhoehe) == false)
                {
                    float.TryParse(sMinBildhoehe, out m_MinBildHoehe);
                }

                sBildhoehe = "";
                if (GibParTab("UDV Apps > PDF > Maximale Höhe Fotos", ref sBildhoehe, herkunft) &&
                    String.IsNullOrWhiteSpace(sBildhoehe) == false)
                {
                    float.TryParse(sBildhoehe, out m_MaxBildHoehe);
                }

                sMaximaleBreiteUnterschriften = "";
                if (GibParTab("UDV Apps > PDF > Maximale Breite Unterschriften", ref sMaximaleBreiteUnterschriften,
                        herkunft) &&
                    String.IsNullOrWhiteSpace(sMaximaleBreiteUnterschriften) == false)
                {
                    float.TryParse(sMaximaleBreiteUnterschriften, out m_MaxUnterschriftenWeite);
                }

                sMinUnterschriftenHoehe = "";
                if (GibParTab("UDV Apps > PDF > Minimale Höhe Unterschriften", ref sMinUnterschriftenHoehe,
                        herkunft) &&
                    String.IsNullOrWhiteSpace(sMinUnterschriftenHoehe) == false)
                {
                    float.TryParse(sMinUnterschriftenHoehe, out m_MinUnterschriftenHoehe);
                }

                sMaxUnterschriftenHoehe = "";
                if (GibParTab("UDV Apps > PDF > Maximale Höhe Unterschriften", ref sMaxUnterschriftenHoehe,
                        herkunft) &&
                    String.IsNullOrWhiteSpace(sMaxUnterschriftenHoehe) == false)
                {
                    float.TryParse(sMaxUnterschriftenHoehe, out m_MaxUnterschriftenHoehe);
                }

                Parameterwert = "";
                // Format and colour overrides in the last layer come last, after all earlier
                // layers.
                if (GibParTab("UDV Apps > PDF > Format Kopfdaten", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FormatKopfdaten = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Format Gruppen", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FormatGruppen = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Format Formularname", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FormatFormularname = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Farbe Kopfdaten", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FarbeKopfdaten = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Farbe Gruppen", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FarbeGruppen = Parameterwert;
                }

                Parameterwert = "";
                if (GibParTab("UDV Apps > PDF > Farbe Formularname", ref Parameterwert, herkunft) &&
                    String.IsNullOrWhiteSpace(Parameterwert) == false)
                {
                    m_FarbeFormularname = Parameterwert;
                }
            }

            #endregion

            // The resolved template path is logged at protocol level. It shows which of the four
            // layers won for the template.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.PRODOKOLL,
                    $"        \t  Vorlagendatei: '{m_Vorlagendatei}'");
            }

            // True is returned even when optional lookups failed; those settings simply keep their
            // defaults or earlier values.
            return true;
        }

        /// <summary>
        /// Maskiert einfache Hochkommas für SQL-Textliterale
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL string literal.
            // For example, O'Neil becomes O''Neil. Null is passed through as null, and string
            // interpolation then inserts it as an empty string.
            return wert?.Replace("'", "''");
        }

        /// <summary>
        /// Texte von Spezialfeldern ermitteln (Dokumente oder Virtuelle Felder)
        /// </summary>
        private bool SpezialfelderErmitteln(string Id, ObjektHerkunft herkunft)
        {

            // The first pass runs only when the document import configuration loads. It is
            // expected to fill m_UDVObjekt.m_DokuVorlagen, which this pass reads. If loading
            // fails, this pass is skipped, but the second pass below still runs.
            if (HoleDokuImportkonfiguration() == true)
            {
                // Each field of the object is checked. Only photo, photo-and-sketch, signature and
                // virtual fields are looked up; all other kinds are left untouched.
                foreach (UDVFeld uFeld in m_UDVObjekt.m_Felder)
                {
                    if (uFeld.m_FeldArt == "Fotofeld" || uFeld.m_FeldArt == "FotofeldOhneMediathek" ||
                        uFeld.m_FeldArt == "FotoUndSkizze" || uFeld.m_FeldArt == "Unterschriftfeld")
                    {
                        foreach (DokuVorlage dVorlage in m_UDVObjekt.m_DokuVorlagen)
                        {
                            // A template applies to a field when its column name, trimmed and
                            // upper-cased, equals the field name wrapped as "^NAME$". For example,
                            // field "Foto1" matches the column name "^foto1$" but not
                            // "^FOTO1$_alt".
                            if (dVorlage.m_Spaltenname.ToUpper().Trim() == "^" + uFeld.m_FeldName.ToUpper() + "$")
                            {
                                // Looks up documents whose key equals the object Id and whose file
                                // name starts with the template's prefix. The LIKE pattern is
                                // prefix plus "%", so the prefix "F1_" matches "F1_001.jpg".
                                string sSQL = $"SELECT * FROM T_Dokumente WHERE UDVSchluesselWert = '{SqlText(Id)}' AND DateiName LIKE '{SqlText(dVorlage.m_DateiPraefix)}%'";

                                // m_fgDokuAlternativ selects the main or the alternative document
                                // database for every query, reader access and close in this
                                // method. Both branches must stay in step.
                                if (m_fgDokuAlternativ == false ? m_DBDoku.SQLAbfrage(sSQL) == false : m_DBDokuAlternativ.SQLAbfrage(sSQL) == false)
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.FEHLER,
                                         $"      \t   SQL fehlerhaft! SQL:\r\n\r\n{sSQL}\r\n");
                                    }

                                    // The reader of the chosen database is closed before returning
                                    // false, so the connection is not left with an open reader.
                                    if (m_fgDokuAlternativ == false)
                                    {
                                        m_DBDoku.Reader.Close();
                                    }
                                    else
                                    {
                                        m_DBDokuAlternativ.Reader.Close();
                                    }

                                    return false;
                                }

                                // Only the first row returned is used. When several documents
                                // share the prefix, the result depends on the order in which the
                                // database returns them.
                                if (m_fgDokuAlternativ == false ? m_DBDoku.Reader.HasRows : m_DBDokuAlternativ.Reader.HasRows)
                                {
                                    if (m_fgDokuAlternativ == false ? m_DBDoku.Reader.Read() : m_DBDokuAlternativ.Reader.Read())
                                    {
                                        // The stored file name is trimmed, because padded values
                                        // would otherwise fail the existence checks.
                                        string Dateiname =
                                            m_fgDokuAlternativ == false
                                                ? m_DBDoku.Reader["DateiName"].ToString().Trim()
                                                : m_DBDokuAlternativ.Reader["DateiName"].ToString().Trim();
                                        string Dateipfad = "";

                                        // A stored name that does not exist as given is treated as
                                        // relative to the document folder. That is the origin's
                                        // folder when an origin is given, otherwise the main
                                        // folder.
                                        if (File.Exists(Dateiname) == false)
                                        {
                                            if (herkunft == null)
                                            {
                                                Dateipfad = Path.Combine(m_DokuVwgOrdner, Dateiname);
                                            }
                                            else
                                            {
                                                Dateipfad = Path.Combine(m_DokuVwgHerkunftOrdner, Dateiname);
                                            }
                                        }
                                        else
                                        {
                                            Dateipfad = Dateiname;
                                        }

                                        // If the file is still not found, a warning is logged and
                                        // m_FeldWert is left as it was, so the field keeps its
                                        // previous value.
                                        if (File.Exists(Dateipfad) == false)
                                        {
                                            if (m_Log != null)
                                            {
                                                m_Log.Eintrag(Log.Wichtigkeit.WARNUNG,
                                                    $"        \t  Dokudatei nicht gefunden! Dateiname: " + Dateiname);
                                            }
                                        }
                                        else
                                        {
                                            // The field value becomes the resolved path, either as
                                            // stored or combined with the folder.
                                            uFeld.m_FeldWert = Dateipfad;
                                        }
                                    }
                                }

                                // The reader is closed after each template match, because the next
                                // field's query reuses the same database object.
                                if (m_fgDokuAlternativ == false)
                                {
                                    m_DBDoku.Reader.Close();
                                }
                                else
                                {
                                    m_DBDokuAlternativ.Reader.Close();
                                }

                                // Only the first matching template is used per field; any further
                                // matches are skipped.
                                break;
                            }
                        }
                    }
                    else if (uFeld.m_FeldArt == "Virtuell")
                    {
                        // Virtual fields take a document's label instead of a file path.
                        foreach (DokuVorlage dVorlage in m_UDVObjekt.m_DokuVorlagen)
                        {
                            // Matching for virtual fields uses Contains on the template
                            // description, not equality on the column name. A description such as
                            // "Text ^NOTIZ$ intern" therefore matches the field "Notiz".
                            if (dVorlage.m_Bezeichnung.ToUpper().Contains("^" + uFeld.m_FeldName.ToUpper() + "$"))
                            {
                                // The query is the same as for photo fields: documents with the
                                // object Id and the template's file-name prefix.
                                string sSQL = $"SELECT * FROM T_Dokumente WHERE UDVSchluesselWert = '{SqlText(Id)}' AND DateiName LIKE '{SqlText(dVorlage.m_DateiPraefix)}%'";

                                if (m_fgDokuAlternativ == false ? m_DBDoku.SQLAbfrage(sSQL) == false : m_DBDokuAlternativ.SQLAbfrage(sSQL) == false)
                                {
                                    if (m_Log != null)
                                    {
                                        m_Log.Eintrag(Log.Wichtigkeit.FEHLER,
                                         $"      \t   SQL fehlerhaft! SQL:\r\n\r\n{sSQL}\r\n");
                                    }

                                    if (m_fgDokuAlternativ == false)
                                    {
                                        m_DBDoku.Reader.Close();
                                    }
                                    else
                                    {
                                        m_DBDokuAlternativ.Reader.Close();
                                    }
                                    return false;
                                }

                                if (m_fgDokuAlternativ == false ? m_DBDoku.Reader.HasRows : m_DBDokuAlternativ.Reader.HasRows)
                                {
                                    if (m_fgDokuAlternativ == false ? m_DBDoku.Reader.Read() : m_DBDokuAlternativ.Reader.Read())
                                    {
                                        // The Bezeichnung column of the first matching row is
                                        // trimmed and stored directly, without any file check.
                                        string Bezeichnung = m_fgDokuAlternativ == false ? m_DBDoku.Reader["Bezeichnung"].ToString().Trim() : m_DBDokuAlternativ.Reader["Bezeichnung"].ToString().Trim();

                                        uFeld.m_FeldWert = Bezeichnung;
                                    }
                                }
                                // The reader is closed before leaving the template loop, just as
                                // in the photo branch.
                                if (m_fgDokuAlternativ == false)
                                {
                                    m_DBDoku.Reader.Close();
                                }
                                else
                                {
                                    m_DBDokuAlternativ.Reader.Close();
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // The second pass always runs, whether or not the first pass did. It handles the same
            // photo and signature kinds, but it looks up documents that belong to a related
            // object.
            foreach (UDVFeld uFeld in m_UDVObjekt.m_Felder)
            {
                if (uFeld.m_FeldArt == "Fotofeld" || uFeld.m_FeldArt == "FotofeldOhneMediathek" ||
                        uFeld.m_FeldArt == "FotoUndSkizze" || uFeld.m_FeldArt == "Unterschriftfeld")
                {
                    // This pass needs both a non-blank field value and a non-blank assignment
                    // (m_Zuordnung). The field's current value, which the first pass may have just
                    // set, is used as the document key.
                    if (string.IsNullOrWhiteSpace(uFeld.m_FeldWert) == false && string.IsNullOrWhiteSpace(uFeld.m_Zuordnung) == false)
                    {
                        // Each field gets a new template list, so templates from one assignment
                        // are not mixed into another.
                        List<DokuVorlage> dVorlagenListe = new List<DokuVorlage>();
                        // Templates are loaded per field from the configuration named by
                        // m_Zuordnung. If loading fails, the field is skipped and the remaining
                        // fields are still processed.
                        if (HoleExterneDokuImportkonfiguration(ref dVorlagenListe, uFeld.m_Zuordnung))
                        {
                            foreach (DokuVorlage dVorlage in dVorlagenListe)
                            { 
                                // Template matching uses the same "^NAME$" equality on the column
                                // name as the first pass.
                                if (dVorlage.m_Spaltenname.ToUpper().Trim() == "^" + uFeld.m_FeldName.ToUpper() + "$")
                                {
                                    // The key here is the field value, not the object Id. For
                                    // example, a field holding "4711" finds documents stored under
                                    // key 4711 whose file name starts with the template prefix.
                                    string sSQL = $"SELECT * FROM T_Dokumente WHERE UDVSchluesselWert = '{SqlText(uFeld.m_FeldWert)}' AND DateiName LIKE '{SqlText(dVorlage.m_DateiPraefix)}%'";

                                    // As in the first pass, a failed query closes the reader and
                                    // ends the whole method with false, leaving the remaining
                                    // fields unprocessed.
                                    if (m_fgDokuAlternativ == false ? m_DBDoku.SQLAbfrage(sSQL) == false : m_DBDokuAlternativ.SQLAbfrage(sSQL) == false)
                                    {
                                        if (m_Log != null)
                                        {
                                            m_Log.Eintrag(Log.Wichtigkeit.FEHLER,
                                             $"      \t   SQL fehlerhaft! SQL:\r\n\r\n{sSQL}\r\n");
                                        }

                                        if (m_fgDokuAlternativ == false)
                                        {
                                            m_DBDoku.Reader.Close();
                                        }
                                        else
                                        {
                                            m_DBDokuAlternativ.Reader.Close();
                                        }

                                        return false;
                                    }

                                    // Only the first returned row is used, as in the first pass.
                                    if (m_fgDokuAlternativ == false ? m_DBDoku.Reader.HasRows : m_DBDokuAlternativ.Reader.HasRows)
                                    {
                                        if (m_fgDokuAlternativ == false ? m_DBDoku.Reader.Read() : m_DBDokuAlternativ.Reader.Read())
                                        {
                                            string Dateiname =
                                                m_fgDokuAlternativ == false
                                                    ? m_DBDoku.Reader["DateiName"].ToString().Trim()
                                                    : m_DBDokuAlternativ.Reader["DateiName"].ToString().Trim();
                                            string Dateipfad = "";

                                            // Path resolution is the same as in the first pass:
                                            // the name as stored, else combined with the document
                                            // folder that the origin selects.
                                            if (File.Exists(Dateiname) == false)
                                            {
                                                if (herkunft == null)
                                                {
                                                    Dateipfad = Path.Combine(m_DokuVwgOrdner, Dateiname);
                                                }
                                                else
                                                {
                                                    Dateipfad = Path.Combine(m_DokuVwgHerkunftOrdner, Dateiname);
                                                }
                                            }
                                            else
                                            {
                                                Dateipfad = Dateiname;
                                            }

                                            // If the file is missing, a warning is logged and the
                                            // field keeps its current value, which here is the key
                                            // used for the query.
                                            if (File.Exists(Dateipfad) == false)
                                            {
                                                if (m_Log != null)
                                                {
                                                    m_Log.Eintrag(Log.Wichtigkeit.WARNUNG,
                                                        $"        \t  Dokudatei nicht gefunden! Dateiname: " + Dateiname);
                                                }
                                            }
                                            else
                                            {
                                                // On success the key in the field value is replaced
                                                // by the document's file path.
                                                uFeld.m_FeldWert = Dateipfad;
                                            }
                                        }
                                    }

                                    // The reader is closed so the next field's query can run on
                                    // the same database object.
                                    if (m_fgDokuAlternativ == false)
                                    {
                                        m_DBDoku.Reader.Close();
                                    }
                                    else
                                    {
                                        m_DBDokuAlternativ.Reader.Close();
                                    }

                                    // The first matching template ends the search for this field.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // True means that no query failed. It does not mean that any field was found or
            // changed.
            return true;
        }
    }
}
