// Ersatz für DevExpress.Export.Xl: Dokument, Tabellenblatt, Zeile, Spalte und Zelle. Jede fertige Zeile wird an das
// Dokument gegeben, das sie in die xlsx-Mappe (ClosedXML) oder als csv-Zeile in den Stream schreibt.
using System;
using System.Collections.Generic;
using System.IO;

namespace DevExpress.Export.Xl
{
    internal class XlDokumentOptionen : IXlDocumentOptions
    {
        public XlDocumentFormat DocumentFormat { get; set; }
        public int MaxColumnCount { get; set; }
        public int MaxRowCount { get; set; }
    }

    /// <summary>Gemeinsamer Teil der Dokumente: Blätter anlegen, fertige Zeilen weitergeben.</summary>
    internal abstract class XlDokument : IXlDocument
    {
        protected readonly Stream Stream;
        private readonly List<XlBlatt> _blaetter = new List<XlBlatt>();
        private bool _geschlossen;

        protected XlDokument(Stream stream, XlDokumentOptionen optionen)
        {
            Stream = stream;
            Options = optionen;
        }

        public XlDocumentProperties Properties { get; } = new XlDocumentProperties { Created = DateTime.Now };
        public IXlDocumentOptions Options { get; }

        public IXlSheet CreateSheet()
        {
            var blatt = new XlBlatt(this, "Sheet" + (_blaetter.Count + 1));
            _blaetter.Add(blatt);
            BlattAngelegt(blatt);
            return blatt;
        }

        protected virtual void BlattAngelegt(XlBlatt blatt) { }
        internal virtual void SpalteFertig(XlBlatt blatt, XlSpalte spalte) { }
        internal abstract void ZeileFertig(XlBlatt blatt, XlZeile zeile);
        internal virtual void BlattFertig(XlBlatt blatt) { }
        protected abstract void Schliessen();

        public void Dispose()
        {
            if (_geschlossen)
                return;
            _geschlossen = true;
            foreach (var blatt in _blaetter)
                blatt.Dispose();
            Schliessen();
        }
    }

    internal class XlBlatt : IXlSheet
    {
        private readonly XlDokument _dokument;
        private readonly List<XlSpalte> _spalten = new List<XlSpalte>();
        private XlZeile _offeneZeile;
        private int _naechsteZeile;
        private bool _fertig;

        internal XlBlatt(XlDokument dokument, string name)
        {
            _dokument = dokument;
            Name = name;
        }

        public string Name { get; set; }
        public XlCellPosition SplitPosition { get; set; }
        internal IList<XlSpalte> Spalten => _spalten;

        /// <summary>Beliebige Daten des Dokuments zu diesem Blatt (z. B. das ClosedXML-Blatt).</summary>
        internal object Ziel { get; set; }

        public IXlRow CreateRow()
        {
            ZeileAbschliessen();
            _offeneZeile = new XlZeile(this, _naechsteZeile++);
            return _offeneZeile;
        }

        public IXlColumn CreateColumn()
        {
            var spalte = new XlSpalte(this, _spalten.Count);
            _spalten.Add(spalte);
            return spalte;
        }

        public void SkipRows(int count)
        {
            ZeileAbschliessen();
            _naechsteZeile += count;
        }

        internal XlCellFormatting SpaltenFormat(int spalte)
        {
            return spalte < _spalten.Count ? _spalten[spalte].Formatting : null;
        }

        internal void SpalteAbschliessen(XlSpalte spalte)
        {
            _dokument.SpalteFertig(this, spalte);
        }

        internal void ZeileAbschliessen(XlZeile zeile)
        {
            if (zeile == _offeneZeile)
                ZeileAbschliessen();
        }

        private void ZeileAbschliessen()
        {
            if (_offeneZeile == null)
                return;
            var zeile = _offeneZeile;
            _offeneZeile = null;
            _dokument.ZeileFertig(this, zeile);
        }

        public void Dispose()
        {
            if (_fertig)
                return;
            ZeileAbschliessen();
            _fertig = true;
            _dokument.BlattFertig(this);
        }
    }

    internal class XlSpalte : IXlColumn
    {
        private readonly XlBlatt _blatt;
        private bool _fertig;

        internal XlSpalte(XlBlatt blatt, int index)
        {
            _blatt = blatt;
            ColumnIndex = index;
        }

        public int ColumnIndex { get; }
        public XlCellFormatting Formatting { get; set; }
        public float WidthInPixels { get; set; }

        public void Dispose()
        {
            if (_fertig)
                return;
            _fertig = true;
            _blatt.SpalteAbschliessen(this);
        }
    }

    internal class XlZeile : IXlRow
    {
        private readonly XlBlatt _blatt;
        private int _naechsteSpalte;

        internal XlZeile(XlBlatt blatt, int index)
        {
            _blatt = blatt;
            RowIndex = index;
        }

        public int RowIndex { get; }
        internal XlCellFormatting Formatting { get; private set; }
        internal List<XlZelle> Zellen { get; } = new List<XlZelle>();
        internal XlBlatt Blatt => _blatt;

        public IXlCell CreateCell()
        {
            var zelle = new XlZelle(this, _naechsteSpalte++);
            Zellen.Add(zelle);
            return zelle;
        }

        public void SkipCells(int count)
        {
            _naechsteSpalte += count;
        }

        public void ApplyFormatting(XlCellFormatting formatting)
        {
            Formatting = XlCellFormatting.Verbinden(Formatting, formatting);
        }

        /// <summary>Spalten-, Zeilen- und Zellformat übereinander.</summary>
        internal XlCellFormatting WirksamesFormat(XlZelle zelle)
        {
            var format = XlCellFormatting.Verbinden(_blatt.SpaltenFormat(zelle.ColumnIndex), Formatting);
            format = XlCellFormatting.Verbinden(format, zelle.EigenesFormat);
            if (zelle.Schrift != null)
            {
                format = format == null ? new XlCellFormatting() : format.Kopie();
                format.Font = zelle.Schrift;
            }
            return format;
        }

        public void Dispose()
        {
            _blatt.ZeileAbschliessen(this);
        }
    }

    internal class XlZelle : IXlCell
    {
        private readonly XlZeile _zeile;
        private XlCellFormatting _formatting;

        internal XlZelle(XlZeile zeile, int spalte)
        {
            _zeile = zeile;
            ColumnIndex = spalte;
        }

        public int RowIndex => _zeile.RowIndex;
        public int ColumnIndex { get; }
        public XlVariantValue Value { get; set; }
        internal XlFont Schrift { get; private set; }
        internal XlCellFormatting EigenesFormat => _formatting;

        /// <summary>Das eigene Format der Zelle; beim ersten Lesen eine Kopie des Zeilenformats, die man ändern kann.</summary>
        public XlCellFormatting Formatting
        {
            get
            {
                if (_formatting == null)
                {
                    var geerbt = XlCellFormatting.Verbinden(_zeile.Blatt.SpaltenFormat(ColumnIndex), _zeile.Formatting);
                    _formatting = geerbt == null ? new XlCellFormatting() : geerbt.Kopie();
                }
                if (_formatting.Alignment == null)
                    _formatting.Alignment = new XlCellAlignment();
                return _formatting;
            }
            set { _formatting = value; }
        }

        public void ApplyFormatting(XlCellFormatting formatting)
        {
            _formatting = XlCellFormatting.Verbinden(_formatting, formatting);
        }

        public void ApplyFormatting(XlFont font)
        {
            Schrift = font;
        }

        public void Dispose() { }
    }
}
