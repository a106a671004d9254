/*
 * Writes a PDF report of the distributor selected in the grid and its Leisten, and can hand the
 * file on to the document import. Ausfuehren takes the Id from the single selected row and loads
 * the settings it needs. It then reads m_Verteiler and m_Leisten, and BerichtSchreiben draws them
 * as text lines into a temp file named after the template and the Id. Success lines go to
 * m_Ausgabe when it is set; otherwise the final message box shows the path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace QuataNia
{
    /// <summary>
    /// Erstellt den Bericht des gewählten Verteilers als PDF (Eigenschaften des Verteilers und seine
    /// Leisten) und legt ihn bei gesetztem Parameter "Dokumentenimport" in der Dokumentenverwaltung ab.
    /// </summary>
    public partial class VerteilerBericht
    {
        /// <summary>
        /// Returns false at the first failing stage: selection, settings, reading, writing or
        /// import.
        /// </summary>
        public bool Ausfuehren()
        {
            // der Konstruktor hat ohne Parameterpfad abgebrochen
            if (m_FormHaupt == null)
                return false;

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Verteiler!");
                return false;
            }
            int IndexId = SpaltenIndex(m_FormHaupt.m_DataGrid, "Id", true);
            if (IndexId == -1)
                return false;
            // Convert.ToString turns an empty cell into "", so a null cell value gives an empty
            // Id.
            m_VerteilerId = Convert.ToString(m_FormHaupt.m_DataGrid.SelectedRows[0].Cells[IndexId].Value).Trim();

            // Stops at the first getter that fails; together they fill the template name and the
            // import flag used below.
            if (!GibVerteilerSQL() || !GibLeistenSQL() || !GibTemplateName() || !GibDokuImport())
                return false;

            string DateiPfad;
            using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                if (!VerteilerEinlesen(m_VerteilerId))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Der Verteiler '{0}' konnte nicht eingelesen werden!", m_VerteilerId));
                    return false;
                }
                if (!LeistenEinlesen(m_VerteilerId))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Leisten des Verteilers '{0}' konnten nicht eingelesen werden!", m_VerteilerId));
                    return false;
                }

                // Splitting on invalid file-name characters and joining with "_" replaces each run
                // of them, e.g. Id "A/1" gives "<Template>_A_1.pdf".
                DateiPfad = Path.Combine(Path.GetTempPath(), string.Format("{0}_{1}.pdf", m_TemplateName, string.Join("_", m_VerteilerId.Split(Path.GetInvalidFileNameChars()))));
                try
                {
                    BerichtSchreiben(DateiPfad);
                }
                catch (Exception ex)
                {
                    // Shows the full exception text, including the stack trace.
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Der Bericht konnte nicht erstellt werden!\r\nAusnahme:\r\n{0}", ex.ToString()));
                    return false;
                }
                if (m_Ausgabe != null)
                    m_Ausgabe.AppendText(string.Format("Bericht erstellt: {0}\r\n", DateiPfad));
            }

            // The import runs only for "1", or for "ja" or "true" in any letter case; any other
            // value skips it.
            if (m_fgDokuImport == "1" || m_fgDokuImport.Equals("ja", StringComparison.OrdinalIgnoreCase) || m_fgDokuImport.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                // Passed by ref so DokumentenImport can change the path; the changed path is what
                // gets reported next.
                if (!DokumentenImport(ref DateiPfad))
                    return false;
                if (m_Ausgabe != null)
                    m_Ausgabe.AppendText(string.Format("Bericht abgelegt: {0}\r\n", DateiPfad));
            }

            if (m_Ausgabe == null)
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der Bericht wurde erstellt:\r\n\r\n{0}", DateiPfad));
            return true;
        }

        /// <summary>
        /// Schreibt Titel (Templatename), die gefüllten Eigenschaften des Verteilers und eine Zeile je
        /// Leiste in die PDF-Datei.
        /// </summary>
        private void BerichtSchreiben(string DateiPfad)
        {
            // An existing font resolver is kept; only when none is set is the fallback resolver
            // installed for the "Arial" fonts below.
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();

            List<string> Verteilerwerte = new List<string>();
            for (int i = 1; i <= 20; i++)
            {
                // Reads the fields m_Eigenschaft1 to m_Eigenschaft20 by reflection and drops blank
                // values; if a field is missing, GetField returns null and the call throws, which
                // Ausfuehren catches.
                string w = (string)typeof(Verteiler).GetField("m_Eigenschaft" + i).GetValue(m_Verteiler);
                if (!string.IsNullOrWhiteSpace(w))
                    Verteilerwerte.Add(w);
            }

            using (PdfDocument Dokument = new PdfDocument())
            {
                XFont Titel = new XFont("Arial", 14, XFontStyleEx.Bold);
                XFont Text = new XFont("Arial", 9, XFontStyleEx.Regular);
                PdfPage Seite = null;
                XGraphics g = null;
                double y = 0;

                // Disposes the previous page's graphics before adding a page, and restarts y at
                // the 40 pt top margin.
                Action NeueSeite = () =>
                {
                    if (g != null) g.Dispose();
                    Seite = Dokument.AddPage();
                    g = XGraphics.FromPdfPage(Seite);
                    y = 40;
                };
                Action<string, XFont> Zeile = (s, f) =>
                {
                    // The first call creates page 1; after that a line moves to a new page once y
                    // passes the page height minus 40, e.g. beyond 802 on an 842 pt page.
                    if (g == null || y > Seite.Height.Point - 40) NeueSeite();
                    g.DrawString(s, f, XBrushes.Black, new XPoint(40, y));
                    // Advances by font size plus 5: 19 pt after a title line and 14 pt after a
                    // text line.
                    y += f.Size + 5;
                };

                Zeile(m_TemplateName, Titel);
                // All distributor values are drawn as one line joined by "  |  ", without
                // wrapping.
                Zeile(string.Join("  |  ", Verteilerwerte), Text);
                y += 10;
                Zeile(string.Format("Leisten: {0}", m_Leisten.Count), Titel);
                foreach (Leiste l in m_Leisten)
                {
                    List<string> Werte = new List<string>();
                    for (int i = 1; i <= 10; i++)
                    {
                        // Each Leiste contributes its non-blank fields m_Eigenschaft1 to
                        // m_Eigenschaft10 as one line.
                        string w = (string)typeof(Leiste).GetField("m_Eigenschaft" + i).GetValue(l);
                        if (!string.IsNullOrWhiteSpace(w))
                            Werte.Add(w);
                    }
                    Zeile(string.Join("  |  ", Werte), Text);
                }
                // The last page's graphics are disposed before saving.
                if (g != null) g.Dispose();
                Dokument.Save(DateiPfad);
            }
        }
    }
}
