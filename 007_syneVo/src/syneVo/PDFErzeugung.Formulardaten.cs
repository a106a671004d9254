/*
 * Writes an object's form fields into the Word document as a title and a series of two-column
 * tables. FormulardatenEinfuegen filters the fields and splits them into one header-data table
 * plus one table per field group. Each table is built by TabelleEinfuegen through m_WordRange,
 * m_WordTabelle and m_WordDokument. Processing stops at the first table that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SYVELIO.Log;

namespace syneVo
{
    public partial class PDFErzeugung
    {
        /// <summary>
        /// Schreibt die Felder des Objekts (m_UDVObjekt.m_Felder) in das Dokument: den Formularnamen, die Kopfdaten und je
        /// Feldgruppe eine Tabelle mit Gruppenüberschrift und den Zeilen Feldname | Wert. Felder mit personenbezogenen
        /// Daten kommen nur in die Fassung mit personenbezogenen Daten; ausgeblendete Felder gar nicht.
        /// </summary>
        private bool FormulardatenEinfuegen(bool fgPersonenbezogeneDaten)
        {
            // With no object or no field list, only an error is logged and nothing is written to
            // the document.
            if (m_UDVObjekt == null || m_UDVObjekt.m_Felder == null)
            {
                if (m_Log != null) m_Log.Eintrag(Wichtigkeit.Fehler, "      \t  Keine Formulardaten vorhanden!");
                return false;
            }

            // Formularname
            string formularName = !string.IsNullOrWhiteSpace(m_TabellenInfo.App_FormularName_PDF) ? m_TabellenInfo.App_FormularName_PDF : m_TabellenInfo.App_FormularName;
            // The PDF-specific form name wins over the general one, and whitespace-only counts as
            // missing. If both are empty, no title paragraph is written.
            if (!string.IsNullOrWhiteSpace(formularName))
            {
                m_WordRange.Text = formularName;
                m_WordRange.Font.Size = m_SchriftGroesseFormularname;
                m_WordRange.Font.Bold = 1;
                AbsatzEinfuegen();
            }

            // Hidden fields are always dropped. Personal fields are kept only for the
            // personal-data version: with fgPersonenbezogeneDaten false, a field with
            // m_PersonenbezogeneDaten true is filtered out here.
            List<UDVFeld> felder = m_UDVObjekt.m_Felder
                .Where(f => !f.m_Ausblenden && (fgPersonenbezogeneDaten || !f.m_PersonenbezogeneDaten))
                .ToList();

            // Kopfdaten, dann die Gruppen in der Reihenfolge ihres ersten Feldes
            List<UDVFeld> kopfdaten = felder.Where(f => f.m_FeldArt == "Kopfdaten").ToList();
            // Header data becomes one table without a heading row, in its own font size, and is
            // written before any group.
            if (kopfdaten.Count > 0 && !TabelleEinfuegen(null, kopfdaten, m_SchriftGroesseKopfdaten))
            {
                return false;
            }
            // GroupBy keeps groups in the order their first field appears. A null group becomes
            // "", which GruppenName returns unchanged, so that table gets no heading row.
            foreach (var gruppe in felder.Where(f => f.m_FeldArt != "Kopfdaten").GroupBy(f => f.m_FeldGruppe ?? ""))
            {
                if (!TabelleEinfuegen(GruppenName(gruppe.Key), gruppe.ToList(), m_SchriftGroesse))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gruppennamen wie "01-Allgemein" ohne die Sortiernummer
        /// </summary>
        private static string GruppenName(string gruppe)
        {
            // Example: "01-Allgemein" has '-' at index 2 and "01" is all digits, so the result is
            // "Allgemein". "-Allgemein" (index 0) and "A1-Allgemein" (not all digits) stay
            // unchanged.
            int trenner = gruppe.IndexOf('-');
            return trenner > 0 && gruppe.Substring(0, trenner).All(char.IsDigit) ? gruppe.Substring(trenner + 1) : gruppe;
        }

        /// <summary>
        /// Tabelle mit optionaler Überschriftzeile (schwarz, weiße fette Schrift) und einer Zeile je Feld: Name | Wert
        /// </summary>
        private bool TabelleEinfuegen(string ueberschrift, List<UDVFeld> felder, float schriftGroesse)
        {
            // kopf shifts every field row down by one when a heading row exists.
            int kopf = string.IsNullOrEmpty(ueberschrift) ? 0 : 1;
            // One row per field plus the optional heading row, always two columns.
            m_WordTabelle = m_WordDokument.Tables.Add(m_WordRange, felder.Count + kopf, 2, ref m_objMissing, ref m_objMissing);
            TblFormat_ISingle075pt_ASingle225pt(m_WordTabelle);
            TblFormat_VCenter(m_WordTabelle);
            TblFormat_TextGroesse(m_WordTabelle, schriftGroesse);

            // The heading text goes only into the first cell, but both cells get the black
            // background and white bold font so the whole row looks like a bar.
            if (kopf == 1)
            {
                m_WordTabelle.Rows[1].Cells[1].Range.Text = ueberschrift;
                for (int spalte = 1; spalte <= 2; spalte++)
                {
                    m_WordTabelle.Rows[1].Cells[spalte].Range.Shading.BackgroundPatternColor = Microsoft.Office.Interop.Word.WdColor.wdColorBlack;
                    m_WordTabelle.Rows[1].Cells[spalte].Range.Font.Color = Microsoft.Office.Interop.Word.WdColor.wdColorWhite;
                    m_WordTabelle.Rows[1].Cells[spalte].Range.Font.Bold = 1;
                    m_WordTabelle.Rows[1].Cells[spalte].Range.Font.Size = m_SchriftGroesseGruppen;
                }
            }

            for (int i = 0; i < felder.Count; i++)
            {
                UDVFeld feld = felder[i];
                // Word rows are 1-based. With a heading, the first field (i = 0) lands in row 2;
                // without one, in row 1.
                var zeile = m_WordTabelle.Rows[i + 1 + kopf];
                // The label falls back from alias to field name to empty text.
                zeile.Cells[1].Range.Text = feld.m_FeldAlias ?? feld.m_FeldName ?? "";
                zeile.Cells[2].Range.Text = feld.m_FeldWert ?? "";
                // Per-field label formatting overrides the table defaults only when set. "fett" is
                // matched case-insensitively anywhere in the format text.
                if (feld.m_UeberschriftGroesse > 0) zeile.Cells[1].Range.Font.Size = feld.m_UeberschriftGroesse;
                if (!string.IsNullOrWhiteSpace(feld.m_UeberschriftFormat) && feld.m_UeberschriftFormat.ToLower().Contains("fett")) zeile.Cells[1].Range.Font.Bold = 1;
                if (!string.IsNullOrWhiteSpace(feld.m_UeberschriftFarbe)) zeile.Cells[1].Range.Font.Color = FarbeAusString(feld.m_UeberschriftFarbe);
            }

            // The table's success is the result of the closing paragraph insertion.
            return AbsatzEinfuegen();
        }
    }
}
