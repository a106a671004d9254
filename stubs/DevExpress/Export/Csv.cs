// Ersatz für DevExpress.XtraExport.Csv: schreibt die Zeilen der Export.Xl-API als csv-Text (Trennzeichen,
// Kodierung und Präambel nach den Optionen) in den Stream.
using System.IO;
using System.Text;
using DevExpress.Export.Xl;

namespace DevExpress.XtraExport.Csv
{
    public class CsvDataAwareExporterOptions
    {
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public bool WritePreamble { get; set; }
        public char ValueSeparator { get; set; } = ',';
        public string NewlineAfterLastRow { get; set; }
    }

    public class CsvDataAwareExporter : IXlExporter
    {
        public CsvDataAwareExporterOptions Options { get; } = new CsvDataAwareExporterOptions();

        public IXlDocument CreateDocument(Stream stream)
        {
            return new CsvDokument(stream, Options);
        }
    }

    internal class CsvDokument : XlDokument
    {
        private readonly CsvDataAwareExporterOptions _optionen;
        private bool _praeambelGeschrieben;
        private int _geschriebeneZeilen;

        internal CsvDokument(Stream stream, CsvDataAwareExporterOptions optionen)
            : base(stream, new XlDokumentOptionen { DocumentFormat = XlDocumentFormat.Csv, MaxRowCount = int.MaxValue, MaxColumnCount = int.MaxValue })
        {
            _optionen = optionen;
        }

        internal override void ZeileFertig(XlBlatt blatt, XlZeile zeile)
        {
            var text = new StringBuilder();
            // übersprungene Zeilen sind Leerzeilen
            while (_geschriebeneZeilen < zeile.RowIndex)
            {
                text.Append("\r\n");
                _geschriebeneZeilen++;
            }
            int spalte = 0;
            foreach (var zelle in zeile.Zellen)
            {
                while (spalte < zelle.ColumnIndex)
                {
                    if (spalte > 0)
                        text.Append(_optionen.ValueSeparator);
                    spalte++;
                }
                if (spalte > 0)
                    text.Append(_optionen.ValueSeparator);
                text.Append(Feld(zelle.Value.ToString()));
                spalte++;
            }
            text.Append("\r\n");
            _geschriebeneZeilen++;
            Schreiben(text.ToString());
        }

        internal override void BlattFertig(XlBlatt blatt)
        {
            _geschriebeneZeilen = 0;
        }

        private string Feld(string wert)
        {
            if (wert.IndexOf(_optionen.ValueSeparator) >= 0 || wert.IndexOf('"') >= 0 || wert.IndexOf('\r') >= 0 || wert.IndexOf('\n') >= 0)
                return "\"" + wert.Replace("\"", "\"\"") + "\"";
            return wert;
        }

        private void Schreiben(string text)
        {
            var kodierung = _optionen.Encoding ?? Encoding.UTF8;
            if (!_praeambelGeschrieben)
            {
                _praeambelGeschrieben = true;
                if (_optionen.WritePreamble)
                {
                    var praeambel = kodierung.GetPreamble();
                    Stream.Write(praeambel, 0, praeambel.Length);
                }
            }
            var bytes = kodierung.GetBytes(text);
            Stream.Write(bytes, 0, bytes.Length);
        }

        protected override void Schliessen()
        {
            Stream.Flush();
        }
    }
}
