// Ersatz für MigraDoc.DocumentObjectModel (Dokument, Abschnitt, Tabelle, Zeile, Zelle, Formate, Farben, Maße).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MigraDoc.DocumentObjectModel.Tables;

namespace MigraDoc.DocumentObjectModel
{
    /// <summary>Maß in Punkt (1/72 Zoll).</summary>
    public struct Unit
    {
        /// <summary>
        /// Only the point value is kept, so FromMillimeter(25) becomes 25 × 72 / 25.4 ≈ 70.87 and
        /// ToString prints it in pt. MigraDoc's Unit also remembers the unit it was given and
        /// prints the value in that unit.
        /// </summary>
        private readonly double m_Punkt;
        private Unit(double punkt) { m_Punkt = punkt; }
        public double Point => m_Punkt;
        public static Unit FromPoint(double punkt) => new Unit(punkt);
        public static Unit FromMillimeter(double mm) => new Unit(mm * 72 / 25.4);
        public static implicit operator Unit(double punkt) => new Unit(punkt);
        public static implicit operator double(Unit u) => u.m_Punkt;
        public override string ToString() => m_Punkt + "pt";
    }

    public struct Color
    {
        public Color(byte r, byte g, byte b) { R = r; G = g; B = b; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
    }

    public static class Colors
    {
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Green = new Color(0, 128, 0);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color DarkBlue = new Color(0, 0, 139);
        public static readonly Color Brown = new Color(165, 42, 42);
        public static readonly Color DarkGray = new Color(169, 169, 169);
        public static readonly Color LightGray = new Color(211, 211, 211);
        public static readonly Color Orange = new Color(255, 165, 0);
        public static readonly Color Yellow = new Color(255, 255, 0);
        public static readonly Color Violet = new Color(238, 130, 238);
    }

    public enum ParagraphAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>Schriftangaben; nicht gesetzte Werte erbt der Inhalt von Zeile, Spalte bzw. den Vorgaben.</summary>
    public class Font
    {
        internal string m_Name;
        internal double? m_Size;
        internal bool? m_Bold, m_Italic;
        internal Color? m_Color;
        public string Name { get => m_Name; set => m_Name = value; }
        public Unit Size { get => m_Size ?? 10; set => m_Size = value; }
        public bool Bold { get => m_Bold ?? false; set => m_Bold = value; }
        public bool Italic { get => m_Italic ?? false; set => m_Italic = value; }
        public Color Color { get => m_Color ?? Colors.Black; set => m_Color = value; }
        internal Font Kopie() => (Font)MemberwiseClone();
    }

    public class ParagraphFormat
    {
        internal ParagraphAlignment? m_Alignment;
        public ParagraphAlignment Alignment { get => m_Alignment ?? ParagraphAlignment.Left; set => m_Alignment = value; }
        public Font Font { get; private set; } = new Font();
        public Unit LeftIndent { get; set; }
        public bool KeepTogether { get; set; }
        internal ParagraphFormat Kopie()
        {
            var k = (ParagraphFormat)MemberwiseClone();
            k.Font = Font.Kopie();
            return k;
        }
    }

    public class Border
    {
        internal Unit? m_Width;
        internal Color? m_Color;
        public Unit Width { get => m_Width ?? 0; set => m_Width = value; }
        public Color Color { get => m_Color ?? Colors.Black; set => m_Color = value; }
        internal Border Kopie() => (Border)MemberwiseClone();
    }

    /// <summary>Ränder; Width und Color gelten für alle vier Seiten, die Seiten einzeln überschreiben sie.</summary>
    public class Borders
    {
        internal Unit? m_Width;
        internal Color? m_Color;
        public Unit Width { get => m_Width ?? 0; set => m_Width = value; }
        public Color Color { get => m_Color ?? Colors.Black; set => m_Color = value; }
        public Border Top { get; private set; } = new Border();
        public Border Bottom { get; private set; } = new Border();
        public Border Left { get; private set; } = new Border();
        public Border Right { get; private set; } = new Border();
        internal Borders Kopie()
        {
            var k = (Borders)MemberwiseClone();
            k.Top = Top.Kopie(); k.Bottom = Bottom.Kopie(); k.Left = Left.Kopie(); k.Right = Right.Kopie();
            return k;
        }
    }

    public abstract class DocumentObject
    {
        public object Tag { get; set; }
        /// <summary>
        /// This base Clone copies only the fields, so a cloned Section or Document shares its
        /// element list with the original. MigraDoc's Clone makes a deep copy. Only Table overrides
        /// it here.
        /// </summary>
        public virtual DocumentObject Clone() => (DocumentObject)MemberwiseClone();
    }

    public class Paragraph : DocumentObject
    {
        /// <summary>
        /// The paragraph here holds just one plain string. MigraDoc's Paragraph keeps its content
        /// as a collection of elements such as text and formatted text.
        /// </summary>
        public Paragraph(string text) { Text = text; }
        public string Text { get; set; }
    }

    public class Section : DocumentObject
    {
        internal readonly List<DocumentObject> Elemente = new List<DocumentObject>();

        public Table AddTable()
        {
            var t = new Table();
            Elemente.Add(t);
            return t;
        }

        public void Add(DocumentObject obj) { Elemente.Add(obj); }

        public Table LastTable => Elemente.OfType<Table>().LastOrDefault();
    }

    public class Document : DocumentObject
    {
        internal readonly List<Section> Abschnitte = new List<Section>();

        // Wer ein Dokument anlegt, misst und zeichnet gleich Text mit PDFsharp: dafür braucht es Schriften.
        static Document()
        {
            MigraDoc.Rendering.Schriften.Einrichten();
        }

        public string Comment { get; set; }

        public Section AddSection()
        {
            var s = new Section();
            Abschnitte.Add(s);
            return s;
        }

        public Section LastSection => Abschnitte.LastOrDefault();
    }
}

namespace MigraDoc.DocumentObjectModel.Tables
{
    public class Column : DocumentObject
    {
        internal Unit? m_Width;
        public Unit Width { get => m_Width ?? Unit.FromMillimeter(25); set => m_Width = value; }
        public ParagraphFormat Format { get; internal set; } = new ParagraphFormat();
    }

    public class Columns : IEnumerable<Column>
    {
        internal readonly List<Column> Liste = new List<Column>();
        public int Count => Liste.Count;
        public Column this[int index] => Liste[index];
        public IEnumerator<Column> GetEnumerator() => Liste.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Liste.GetEnumerator();
    }

    public class Cell : DocumentObject
    {
        internal List<Paragraph> Absaetze = new List<Paragraph>();
        public ParagraphFormat Format { get; internal set; } = new ParagraphFormat();
        public Borders Borders { get; internal set; } = new Borders();
        public int MergeRight { get; set; }

        public Paragraph AddParagraph(string text)
        {
            var p = new Paragraph(text);
            Absaetze.Add(p);
            return p;
        }

        internal Cell Kopie()
        {
            var k = (Cell)MemberwiseClone();
            k.Format = Format.Kopie();
            k.Borders = Borders.Kopie();
            k.Absaetze = new List<Paragraph>();
            foreach (var p in Absaetze)
                k.Absaetze.Add(new Paragraph(p.Text));
            return k;
        }
    }

    public class Cells : IEnumerable<Cell>
    {
        internal readonly List<Cell> Liste = new List<Cell>();
        public int Count => Liste.Count;
        public Cell this[int index] => Liste[index];
        public IEnumerator<Cell> GetEnumerator() => Liste.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Liste.GetEnumerator();
    }

    public class Row : DocumentObject
    {
        public ParagraphFormat Format { get; internal set; } = new ParagraphFormat();
        public Cells Cells { get; internal set; } = new Cells();
        public Cell this[int index] => Cells[index];

        internal Row Kopie()
        {
            var k = (Row)MemberwiseClone();
            k.Format = Format.Kopie();
            k.Cells = new Cells();
            foreach (var c in Cells)
                k.Cells.Liste.Add(c.Kopie());
            return k;
        }
    }

    public class Rows : IEnumerable<Row>
    {
        internal readonly List<Row> Liste = new List<Row>();
        public int Count => Liste.Count;
        public Row this[int index] => Liste[index];
        public void Clear() { Liste.Clear(); }
        public void RemoveObjectAt(int index) { Liste.RemoveAt(index); }
        public IEnumerator<Row> GetEnumerator() => Liste.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Liste.GetEnumerator();
    }

    public class Table : DocumentObject
    {
        public Columns Columns { get; private set; } = new Columns();
        public Rows Rows { get; private set; } = new Rows();
        public Borders Borders { get; private set; } = new Borders();
        public string Style { get; set; }

        public Column AddColumn()
        {
            var c = new Column();
            Columns.Liste.Add(c);
            foreach (var r in Rows)
                r.Cells.Liste.Add(new Cell());
            return c;
        }

        public Row AddRow()
        {
            var r = new Row();
            for (int i = 0; i < Columns.Count; i++)
                r.Cells.Liste.Add(new Cell());
            Rows.Liste.Add(r);
            return r;
        }

        public Cell this[int row, int column] => Rows[row].Cells[column];

        /// <summary>Tiefe Kopie mit Spalten, Zeilen und Zellen.</summary>
        public override DocumentObject Clone()
        {
            var k = (Table)MemberwiseClone();
            k.Borders = Borders.Kopie();
            k.Columns = new Columns();
            foreach (var c in Columns)
            {
                var ck = (Column)c.Clone();
                ck.Format = c.Format.Kopie();
                k.Columns.Liste.Add(ck);
            }
            k.Rows = new Rows();
            foreach (var r in Rows)
                k.Rows.Liste.Add(r.Kopie());
            return k;
        }
    }
}
