/*
 * Builds a Word report of how the selected services run through the copper or fiber
 * infrastructure. Ausfuehren takes ID_GUID from each selected grid row and queries the service
 * header and its traced fiber steps, using table names built from a prefix parameter.
 * BerichtSchreiben then writes the .docx to the temp folder, and Ausfuehren opens it. Settings
 * come through Parameter under the general parameter path, and each run logs to its own file in
 * the temp folder. The two subclasses only fix the network.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using SYVELIO;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Bericht über den Verlauf der gewählten Dienste durch die Kupfer- bzw. LWL-Infrastruktur: je
    /// Dienst die Kopfdaten und, nach Schritten geordnet, die verfolgten Kabelfasern (Tabelle
    /// DIENSTE_VERFOLGEN) mit Kabel und Knoten, als Word-Dokument (optional auf einer Vorlage).
    /// Einstellungen unter dem allgemeinen Parameter, z. B. "TK > CU-Infrastruktur > Dienstverlauf > Bericht".
    /// </summary>
    public class InfrastrukturDienstverlaufBericht
    {
        /// <summary>
        /// The network chooses the default table prefix, the heading text and the file names.
        /// </summary>
        public enum Netz { CU, LWL }

        public enum Ebene { Dienst }

        private FormHaupt m_FormHaupt;
        private string m_Parameter;
        private Netz m_Netz;
        private Ebene m_Ebene;
        private Log m_Log;

        public InfrastrukturDienstverlaufBericht(FormHaupt FormHauptEin, string AllgemeinerParameter, Netz NetzEin, Ebene EbeneEin, Log.Stufe LogStufe)
        {
            m_FormHaupt = FormHauptEin;
            m_Parameter = AllgemeinerParameter;
            m_Netz = NetzEin;
            m_Ebene = EbeneEin;
            // The log file name carries the network and the construction time. Ausfuehren closes
            // the log on both its success and error paths.
            m_Log = new Log(Path.Combine(Path.GetTempPath(), string.Format("Dienstverlauf_{0}_{1:yyyy-MM-dd_HH-mm-ss}.log", m_Netz, DateTime.Now)), LogStufe);
        }

        private string Parameter(string Name, string Vorgabe)
        {
            string Wert = Vorgabe;
            // The path is the general parameter plus " > " plus Name, for example "… > Bericht >
            // Templatename". A missing or blank value gives the default; any other value is
            // trimmed.
            if (!m_FormHaupt.GibParAllg(m_Parameter + " > " + Name, ref Wert, false) || string.IsNullOrWhiteSpace(Wert))
                return Vorgabe;
            return Wert.Trim();
        }

        public bool Ausfuehren()
        {
            DataGridView dg = m_FormHaupt.m_DataGrid;
            if (dg.SelectedRows.Count < 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Dienst!");
                return false;
            }
            int Spalte = -1;
            // The column is found by its DataPropertyName, ignoring case, not by its header text.
            foreach (DataGridViewColumn c in dg.Columns)
            {
                if (string.Equals(c.DataPropertyName, "ID_GUID", StringComparison.OrdinalIgnoreCase))
                {
                    Spalte = c.Index;
                    break;
                }
            }
            if (Spalte == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'ID_GUID' des Dienstes nicht finden!");
                return false;
            }

            // The prefix is inserted between "T" and the table name, so the default gives
            // T_CU_DIENSTE or T_LWL_DIENSTE.
            string Praefix = Parameter("Tabellenpräfix", m_Netz == Netz.CU ? "_CU_" : "_LWL_");
            string Datei = Path.Combine(Path.GetTempPath(), string.Format("Dienstverlauf_{0}_{1:yyyy-MM-dd_HH-mm-ss}.docx", m_Netz, DateTime.Now));

            try
            {
                // The wait cursor and the database access are disposed even when a query throws.
                using (new WarteMausZeiger(m_FormHaupt))
                using (DatenbankZugriff DB = new DatenbankZugriff(m_FormHaupt.m_DB.Verbindung, m_FormHaupt.m_DBMS))
                {
                    List<KeyValuePair<DataRow, DataTable>> Dienste = new List<KeyValuePair<DataRow, DataTable>>();
                    foreach (DataGridViewRow row in dg.SelectedRows)
                    {
                        string Id = Convert.ToString(row.Cells[Spalte].Value);
                        // The id is passed as parameter @p0. Services that are not found are
                        // logged as warnings and skipped, so the report can list fewer services
                        // than were selected.
                        DataTable Dienst = DB.Abfrage(string.Format("SELECT NUMMER, NAME, BETREIBER, NUMMER_BETREIBER, VERTRAG_BEGINN, VERTRAG_ENDE, ANZAHL_FASERN FROM T{0}DIENSTE WHERE ID_GUID = @p0", Praefix), Id);
                        if (Dienst.Rows.Count == 0)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("Dienst {0} nicht gefunden", Id));
                            continue;
                        }
                        // Inner joins drop steps whose fiber or cable is missing. Left joins keep
                        // cables without nodes and leave those names empty. Rows are ordered by
                        // service fiber and then step.
                        DataTable Verlauf = DB.Abfrage(string.Format(@"
SELECT
  df.NUMMER AS DIENSTFASER, v.SCHRITT, k.NUMMER AS KABEL, kf.NUMMER AS KABELFASER, kv.NAME AS KNOTEN_VON, kn.NAME AS KNOTEN_NACH,
  v.VERLAUF_IN_KABELRICHTUNG, v.IST_ENDE
FROM
  T{0}DIENSTE_FASERN df
  INNER JOIN T{0}DIENSTE_VERFOLGEN v ON v.ID_DIENST_FASER = df.ID_GUID
  INNER JOIN T{0}KABEL_FASERN kf ON kf.ID_GUID = v.ID_KABEL_FASER
  INNER JOIN T{0}KABEL k ON k.ID_GUID = kf.ID_KABEL
  LEFT JOIN T{0}KNOTEN kv ON kv.ID_GUID = k.ID_KNOTEN_VON
  LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
WHERE
  df.ID_DIENST = @p0
ORDER BY
  df.NUMMER, v.SCHRITT", Praefix), Id);
                        Dienste.Add(new KeyValuePair<DataRow, DataTable>(Dienst.Rows[0], Verlauf));
                    }
                    // A document is written even when no service was found; it then holds only the
                    // heading.
                    BerichtSchreiben(Datei, Dienste);
                }
            }
            catch (Exception ex)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Fehler, ex.ToString());
                m_Log.Schliessen();
                // Any exception, including an int.Parse failure on a size parameter, ends here
                // with a message and false.
                MeldungsFenster.Zeigen(string.Format("Der Dienstverlaufbericht konnte nicht erstellt werden!\r\n\r\n{0}", ex.Message));
                return false;
            }
            m_Log.Schliessen();

            try
            {
                // Opening the file by path starts the associated application. If that fails, only
                // the file path is shown, and the report still counts as created.
                Process.Start(Datei);
            }
            catch (Exception)
            {
                MeldungsFenster.Zeigen(string.Format("Der Dienstverlaufbericht wurde erstellt:\r\n\r\n{0}", Datei));
            }
            return true;
        }

        private static Paragraph Absatz(string Text, int Groesse, bool fgFett)
        {
            RunProperties rp = new RunProperties();
            if (fgFett) rp.Append(new Bold());
            // Word sizes are in half-points, so a size of 11 writes Val "22". A size of 0 sets no
            // size and keeps the document's default.
            if (Groesse > 0) rp.Append(new FontSize { Val = (Groesse * 2).ToString() });
            // Preserve keeps leading and trailing spaces, such as the three-space separators in
            // the service line.
            return new Paragraph(new Run(rp, new Text(Text ?? "") { Space = SpaceProcessingModeValues.Preserve }));
        }

        private static TableCell Zelle(string Text, int Groesse, bool fgFett)
        {
            return new TableCell(Absatz(Text, Groesse, fgFett));
        }

        /// <summary>
        /// Schreibt die Dienste als Word-Dokument; mit "Templatename" wird die Vorlage kopiert und ergänzt.
        /// </summary>
        private void BerichtSchreiben(string Datei, List<KeyValuePair<DataRow, DataTable>> Dienste)
        {
            // Sizes are applied only when "Textgröße > Anpassen" is "1"; otherwise all sizes are
            // 0. A non-numeric size value makes int.Parse throw.
            bool fgAnpassen = Parameter("Textgröße > Anpassen", "0") == "1";
            int GroesseDienste = fgAnpassen ? int.Parse(Parameter("Textgröße > Dienste", "11")) : 0;
            int GroesseFasern = fgAnpassen ? int.Parse(Parameter("Textgröße > Kabelfasern", "10")) : 0;
            int GroesseUeberschrift = fgAnpassen ? int.Parse(Parameter("Textgröße > Kabelfasern Überschrift", "11")) : 0;

            string Vorlage = Parameter("Templatename", "");
            // A name that starts with a backslash or slash, or contains a colon, counts as
            // absolute. Any other name is resolved against the folder of the parameter database.
            if (Vorlage != "" && !Regex.IsMatch(Vorlage, @"^\\|:|^/"))
                Vorlage = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Vorlage);

            WordprocessingDocument Dok;
            // An existing template is copied over the output file and opened for editing, so the
            // report is appended after the template content. A template that does not exist falls
            // back to a blank document.
            if (Vorlage != "" && File.Exists(Vorlage))
            {
                File.Copy(Vorlage, Datei, true);
                Dok = WordprocessingDocument.Open(Datei, true);
            }
            else
            {
                Dok = WordprocessingDocument.Create(Datei, WordprocessingDocumentType.Document);
                Dok.AddMainDocumentPart().Document = new Document(new Body());
            }

            using (Dok)
            {
                Body Koerper = Dok.MainDocumentPart.Document.Body;
                Koerper.Append(Absatz(string.Format("Dienstverlauf ({0})", m_Netz == Netz.CU ? "Kupfer" : "LWL"), 14, true));

                foreach (KeyValuePair<DataRow, DataTable> d in Dienste)
                {
                    DataRow Dienst = d.Key;
                    Koerper.Append(Absatz(string.Format("Dienst {0}: {1}", Dienst["NUMMER"], Dienst["NAME"]), GroesseDienste, true));
                    // The date format applies only when the value is a DateTime. A DBNull value
                    // prints as empty text.
                    Koerper.Append(Absatz(string.Format("Betreiber: {0} {1}   Vertrag: {2:dd.MM.yyyy} - {3:dd.MM.yyyy}   Fasern: {4}",
                        Dienst["BETREIBER"], Dienst["NUMMER_BETREIBER"], Dienst["VERTRAG_BEGINN"], Dienst["VERTRAG_ENDE"], Dienst["ANZAHL_FASERN"]), GroesseDienste, false));

                    Table Tabelle = new Table(new TableProperties(new TableBorders(
                        new TopBorder { Val = BorderValues.Single, Size = 4 }, new BottomBorder { Val = BorderValues.Single, Size = 4 },
                        new LeftBorder { Val = BorderValues.Single, Size = 4 }, new RightBorder { Val = BorderValues.Single, Size = 4 },
                        new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 }, new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 })));
                    TableRow Kopf = new TableRow();
                    foreach (string s in new[] { "Dienstfaser", "Schritt", "Kabel", "Kabelfaser", "von Knoten", "nach Knoten", "Richtung", "Ende" })
                        Kopf.Append(Zelle(s, GroesseUeberschrift, true));
                    Tabelle.Append(Kopf);
                    foreach (DataRow v in d.Value.Rows)
                    {
                        // A null direction counts as along the cable. In that case the from and to
                        // nodes are shown as stored; otherwise they are swapped, so the columns
                        // follow the trace direction.
                        bool fgRichtung = v["VERLAUF_IN_KABELRICHTUNG"] == DBNull.Value || Convert.ToInt32(v["VERLAUF_IN_KABELRICHTUNG"]) != 0;
                        // A null end flag means the step is not an end.
                        bool fgEnde = v["IST_ENDE"] != DBNull.Value && Convert.ToInt32(v["IST_ENDE"]) != 0;
                        TableRow Zeile = new TableRow();
                        Zeile.Append(Zelle(Convert.ToString(v["DIENSTFASER"]), GroesseFasern, false));
                        Zeile.Append(Zelle(Convert.ToString(v["SCHRITT"]), GroesseFasern, false));
                        Zeile.Append(Zelle(Convert.ToString(v["KABEL"]), GroesseFasern, false));
                        Zeile.Append(Zelle(Convert.ToString(v["KABELFASER"]), GroesseFasern, false));
                        Zeile.Append(Zelle(Convert.ToString(fgRichtung ? v["KNOTEN_VON"] : v["KNOTEN_NACH"]), GroesseFasern, false));
                        Zeile.Append(Zelle(Convert.ToString(fgRichtung ? v["KNOTEN_NACH"] : v["KNOTEN_VON"]), GroesseFasern, false));
                        Zeile.Append(Zelle(fgRichtung ? "mit" : "gegen", GroesseFasern, false));
                        Zeile.Append(Zelle(fgEnde ? "x" : "", GroesseFasern, false));
                        Tabelle.Append(Zeile);
                    }
                    Koerper.Append(Tabelle);
                    // The table with its header row is still written when there are no steps, and
                    // the note follows below it.
                    if (d.Value.Rows.Count == 0)
                        Koerper.Append(Absatz("(kein Verlauf verfolgt)", GroesseFasern, false));
                    // An empty paragraph separates consecutive services.
                    Koerper.Append(Absatz("", 0, false));
                }
                // The document is saved before the using block disposes the package.
                Dok.MainDocumentPart.Document.Save();
            }
        }
    }

    /// <summary>
    /// Dienstverlaufbericht der Kupfer-Infrastruktur.
    /// </summary>
    public class CUInfrastrukturDienstverlaufBericht : InfrastrukturDienstverlaufBericht
    {
        /// <summary>
        /// Fixes the network to copper and the level to Dienst. Only the parameter path and log
        /// level are passed in.
        /// </summary>
        public CUInfrastrukturDienstverlaufBericht(FormHaupt FormHauptEin, string AllgemeinerParameter, Log.Stufe LogStufe)
            : base(FormHauptEin, AllgemeinerParameter, Netz.CU, Ebene.Dienst, LogStufe)
        {
        }
    }

    /// <summary>
    /// Dienstverlaufbericht der LWL-Infrastruktur.
    /// </summary>
    public class LWLInfrastrukturDienstverlaufBericht : InfrastrukturDienstverlaufBericht
    {
        /// <summary>
        /// Fixes the network to fiber and the level to Dienst. Only the parameter path and log
        /// level are passed in.
        /// </summary>
        public LWLInfrastrukturDienstverlaufBericht(FormHaupt FormHauptEin, string AllgemeinerParameter, Log.Stufe LogStufe)
            : base(FormHauptEin, AllgemeinerParameter, Netz.LWL, Ebene.Dienst, LogStufe)
        {
        }
    }
}
