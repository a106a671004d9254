/*
 * Collects the ID values of the rows selected in the main grid and hands them to ReportHelfer,
 * which writes one PDF per id. Ausfuehren returns false if the ID column is not found, if no row
 * is selected or if any step throws.
 */
using System;
using System.IO;
using System.Linq;
using syneVo;
using PRJ_CALVARIA_Verteilerbericht;

namespace PrjCalvaRia
{
    public class VerteilerBerichtExport
    {

        private FormHaupt _formHaupt;

        public VerteilerBerichtExport(FormHaupt formHaupt)
        {
            this._formHaupt = formHaupt;
        }

        public bool Ausfuehren()
        {

            var idSpaltenIndex = Sonderfunktionen.SpaltenIndex(_formHaupt, "ID", true);

            // A result of -1 stops the method here without a message of its own.
            if (idSpaltenIndex == -1)
                return false;

            var selektierteCount = _formHaupt.m_DataGrid.SelectedRows.Count;

            if (selektierteCount == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte markieren Sie mindestens einen Datensatz");
                return false;
            }

            try
            {
                // Default folder relative to the current directory; the ref parameter lets the
                // stored setting replace it.
                var exportVerzeichnis = Path.Combine(Environment.CurrentDirectory, "..\\Dokumentenverwaltung\\Export Verteilerberichte");
                _formHaupt.GibParAllg("Verteiler > Exportverzeichnis pdfs", ref exportVerzeichnis, false);
                if (!Directory.Exists(exportVerzeichnis))
                {
                    Directory.CreateDirectory(exportVerzeichnis);
                }

                var selectedVerteilerIds = new string[selektierteCount];

                for (var i = 0; i < selektierteCount; i++)
                {
                    // A null cell value gives null here, and such entries are dropped before the
                    // export along with empty strings.
                    selectedVerteilerIds[i] = _formHaupt.m_DataGrid.SelectedRows[i].Cells[idSpaltenIndex].Value?.ToString();
                }

                var reportHelfer = new ReportHelfer(_formHaupt.m_DB.m_DbFactory, _formHaupt.m_DB.VerbindungsString)
                {
                    ExportVerzeichnis = exportVerzeichnis
                };

                reportHelfer.ExportiereGewaehlteVerteilerAlsPdf(selectedVerteilerIds.Where(id => !string.IsNullOrEmpty(id)).ToArray());
                return true;

            }
            catch (Exception ex)
            {
                // Errors from ErzeugeDataSet have already been shown there, so they appear twice.
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }
        }
    }
}
