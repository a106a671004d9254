// Ersatz für CarlosAg.ExcelXmlWriter: Arbeitsmappe, Stile, Blätter, Zeilen und Zellen, die als Excel-XML
// (SpreadsheetML 2003, urn:schemas-microsoft-com:office:spreadsheet) gespeichert werden.
// Nur die Mitglieder, die 001_SYVELIO (ExcelXMLSchreiben) aufruft.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace CarlosAg.ExcelXmlWriter
{
    public enum DataType { NotSet, String, Number, DateTime, Boolean, Error }

    public enum StyleHorizontalAlignment { Automatic, Left, Center, Right, Fill, Justify, CenterAcrossSelection, Distributed, JustifyDistributed }

    public enum StyleVerticalAlignment { Automatic, Top, Bottom, Center, Justify, Distributed, JustifyDistributed }

    public enum StyleInteriorPattern { NotSet, None, Solid, Gray75, Gray50, Gray25, Gray125, Gray0625, HorzStripe, VertStripe, ReverseDiagStripe, DiagStripe, DiagCross, ThickDiagCross, ThinHorzStripe, ThinVertStripe, ThinReverseDiagStripe, ThinDiagStripe, ThinHorzCross, ThinDiagCross }

    public enum StylePosition { NotSet, Left, Top, Right, Bottom, DiagonalLeft, DiagonalRight }

    public enum LineStyleOption { NotSet, None, Continuous, Dash, Dot, DashDot, DashDotDot, SlantDashDot, Double }

    internal static class Ss
    {
        public const string Namensraum = "urn:schemas-microsoft-com:office:spreadsheet";
        public const string Office = "urn:schemas-microsoft-com:office:office";
        public const string ExcelNs = "urn:schemas-microsoft-com:office:excel";
        public const string Html = "http://www.w3.org/TR/REC-html40";

        public static void Attribut(XmlWriter w, string name, string wert)
        {
            w.WriteAttributeString("ss", name, Namensraum, wert);
        }

        public static string Zahl(double wert)
        {
            return wert.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class DocumentProperties
    {
        public string Author { get; set; }
        public DateTime Created { get; set; } = DateTime.MinValue;
        public string Version { get; set; }

        internal void Schreibe(XmlWriter w)
        {
            w.WriteStartElement("DocumentProperties", Ss.Office);
            if (!string.IsNullOrEmpty(Author))
                w.WriteElementString("Author", Ss.Office, Author);
            if (Created != DateTime.MinValue)
                w.WriteElementString("Created", Ss.Office, Created.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Version))
                w.WriteElementString("Version", Ss.Office, Version);
            w.WriteEndElement();
        }
    }

    public class ExcelWorkbook
    {
        public bool ProtectWindows { get; set; }
        public bool ProtectStructure { get; set; }

        internal void Schreibe(XmlWriter w)
        {
            w.WriteStartElement("ExcelWorkbook", Ss.ExcelNs);
            w.WriteElementString("ProtectStructure", Ss.ExcelNs, ProtectStructure ? "True" : "False");
            w.WriteElementString("ProtectWindows", Ss.ExcelNs, ProtectWindows ? "True" : "False");
            w.WriteEndElement();
        }
    }

    public class WorksheetStyleFont
    {
        public string FontName { get; set; }
        public int Size { get; set; }
        public string Color { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }

        internal void Schreibe(XmlWriter w)
        {
            w.WriteStartElement("Font", Ss.Namensraum);
            if (!string.IsNullOrEmpty(FontName)) Ss.Attribut(w, "FontName", FontName);
            if (Size > 0) Ss.Attribut(w, "Size", Size.ToString(CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Color)) Ss.Attribut(w, "Color", Color);
            if (Bold) Ss.Attribut(w, "Bold", "1");
            if (Italic) Ss.Attribut(w, "Italic", "1");
            w.WriteEndElement();
        }
    }

    public class WorksheetStyleAlignment
    {
        public StyleHorizontalAlignment Horizontal { get; set; }
        public StyleVerticalAlignment Vertical { get; set; }
        public int Rotate { get; set; }
        public bool WrapText { get; set; }

        internal void Schreibe(XmlWriter w)
        {
            w.WriteStartElement("Alignment", Ss.Namensraum);
            if (Horizontal != StyleHorizontalAlignment.Automatic) Ss.Attribut(w, "Horizontal", Horizontal.ToString());
            if (Vertical != StyleVerticalAlignment.Automatic) Ss.Attribut(w, "Vertical", Vertical.ToString());
            if (Rotate != 0) Ss.Attribut(w, "Rotate", Rotate.ToString(CultureInfo.InvariantCulture));
            if (WrapText) Ss.Attribut(w, "WrapText", "1");
            w.WriteEndElement();
        }
    }

    public class WorksheetStyleInterior
    {
        public string Color { get; set; }
        public StyleInteriorPattern Pattern { get; set; }

        internal void Schreibe(XmlWriter w)
        {
            if (string.IsNullOrEmpty(Color) && Pattern == StyleInteriorPattern.NotSet)
                return;
            w.WriteStartElement("Interior", Ss.Namensraum);
            if (!string.IsNullOrEmpty(Color)) Ss.Attribut(w, "Color", Color);
            if (Pattern != StyleInteriorPattern.NotSet) Ss.Attribut(w, "Pattern", Pattern.ToString());
            w.WriteEndElement();
        }
    }

    public class WorksheetStyleBorder
    {
        public StylePosition Position { get; set; }
        public LineStyleOption LineStyle { get; set; }
        public int Weight { get; set; }
    }

    public class WorksheetStyleBorderCollection : List<WorksheetStyleBorder>
    {
        public WorksheetStyleBorder Add(StylePosition position, LineStyleOption lineStyle, int weight)
        {
            var rand = new WorksheetStyleBorder { Position = position, LineStyle = lineStyle, Weight = weight };
            Add(rand);
            return rand;
        }

        internal void Schreibe(XmlWriter w)
        {
            if (Count == 0)
                return;
            w.WriteStartElement("Borders", Ss.Namensraum);
            foreach (var rand in this)
            {
                w.WriteStartElement("Border", Ss.Namensraum);
                Ss.Attribut(w, "Position", rand.Position.ToString());
                if (rand.LineStyle != LineStyleOption.NotSet) Ss.Attribut(w, "LineStyle", rand.LineStyle.ToString());
                if (rand.Weight != 0) Ss.Attribut(w, "Weight", rand.Weight.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public class WorksheetStyle
    {
        public WorksheetStyle(string id)
        {
            ID = id;
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string NumberFormat { get; set; }
        public WorksheetStyleFont Font { get; } = new WorksheetStyleFont();
        public WorksheetStyleAlignment Alignment { get; } = new WorksheetStyleAlignment();
        public WorksheetStyleInterior Interior { get; } = new WorksheetStyleInterior();
        public WorksheetStyleBorderCollection Borders { get; } = new WorksheetStyleBorderCollection();

        internal void Schreibe(XmlWriter w)
        {
            w.WriteStartElement("Style", Ss.Namensraum);
            // Ein Stil namens "Normal" ist der Vorgabestil der Mappe und trägt dann die ID "Default".
            Ss.Attribut(w, "ID", Name == "Normal" ? "Default" : ID);
            if (!string.IsNullOrEmpty(Name)) Ss.Attribut(w, "Name", Name);
            Alignment.Schreibe(w);
            Borders.Schreibe(w);
            Font.Schreibe(w);
            Interior.Schreibe(w);
            if (!string.IsNullOrEmpty(NumberFormat))
            {
                w.WriteStartElement("NumberFormat", Ss.Namensraum);
                Ss.Attribut(w, "Format", NumberFormat);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public class WorksheetStyleCollection : List<WorksheetStyle>
    {
        public WorksheetStyle Add(string id)
        {
            var stil = new WorksheetStyle(id);
            Add(stil);
            return stil;
        }

        /// <summary>ID, unter der ein Stil im Dokument steht ("Default" für den Stil "Normal").</summary>
        internal string GibId(string id)
        {
            foreach (var stil in this)
                if (stil.ID == id && stil.Name == "Normal")
                    return "Default";
            return id;
        }
    }

    /// <summary>
    /// The library's cell also has Formula and MergeAcross, but this cell has no formulas or merged
    /// cells.
    /// </summary>
    public class WorksheetCell
    {
        public WorksheetCell()
        {
        }

        public WorksheetCell(string text)
        {
            Data.Text = text;
            Data.Type = DataType.String;
        }

        public WorksheetCell(string text, string styleID)
            : this(text)
        {
            StyleID = styleID;
        }

        public WorksheetCell(string text, DataType type)
        {
            Data.Text = text;
            Data.Type = type;
        }

        public WorksheetCell(string text, DataType type, string styleID)
            : this(text, type)
        {
            StyleID = styleID;
        }

        public WorksheetCellData Data { get; } = new WorksheetCellData();
        public string StyleID { get; set; }

        internal void Schreibe(XmlWriter w, WorksheetStyleCollection stile)
        {
            w.WriteStartElement("Cell", Ss.Namensraum);
            if (!string.IsNullOrEmpty(StyleID)) Ss.Attribut(w, "StyleID", stile.GibId(StyleID));
            if (Data.Text != null)
            {
                w.WriteStartElement("Data", Ss.Namensraum);
                Ss.Attribut(w, "Type", Data.Type == DataType.NotSet ? "String" : Data.Type.ToString());
                w.WriteString(Data.Text);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public class WorksheetCellData
    {
        public string Text { get; set; }
        public DataType Type { get; set; }
    }

    public class WorksheetCellCollection : List<WorksheetCell>
    {
        public new WorksheetCell Add(WorksheetCell zelle)
        {
            base.Add(zelle);
            return zelle;
        }

        public WorksheetCell Add(string text)
        {
            return Add(new WorksheetCell(text));
        }

        public WorksheetCell Add(string text, DataType type, string styleID)
        {
            return Add(new WorksheetCell(text, type, styleID));
        }
    }

    public class WorksheetRow
    {
        public WorksheetCellCollection Cells { get; } = new WorksheetCellCollection();
        public int Height { get; set; }
    }

    public class WorksheetRowCollection : List<WorksheetRow>
    {
        public WorksheetRow Add()
        {
            var zeile = new WorksheetRow();
            base.Add(zeile);
            return zeile;
        }

        public new WorksheetRow Add(WorksheetRow zeile)
        {
            base.Add(zeile);
            return zeile;
        }
    }

    public class WorksheetColumn
    {
        public bool AutoFitWidth { get; set; }
        public int Width { get; set; }
    }

    public class WorksheetColumnCollection : List<WorksheetColumn>
    {
        public new WorksheetColumn Add(WorksheetColumn spalte)
        {
            base.Add(spalte);
            return spalte;
        }
    }

    public class WorksheetTable
    {
        public WorksheetRowCollection Rows { get; } = new WorksheetRowCollection();
        public WorksheetColumnCollection Columns { get; } = new WorksheetColumnCollection();
    }

    public class WorksheetOptions
    {
        public bool Selected { get; set; }
        public bool FreezePanes { get; set; }
        public int SplitHorizontal { get; set; }
        public int TopRowBottomPane { get; set; }
        public int ActivePane { get; set; } = -1;

        internal void Schreibe(XmlWriter w)
        {
            w.WriteStartElement("WorksheetOptions", Ss.ExcelNs);
            if (Selected) w.WriteElementString("Selected", Ss.ExcelNs, "");
            if (FreezePanes) w.WriteElementString("FreezePanes", Ss.ExcelNs, "");
            if (FreezePanes || SplitHorizontal > 0) w.WriteElementString("FrozenNoSplit", Ss.ExcelNs, "");
            if (SplitHorizontal > 0) w.WriteElementString("SplitHorizontal", Ss.ExcelNs, SplitHorizontal.ToString(CultureInfo.InvariantCulture));
            if (TopRowBottomPane > 0) w.WriteElementString("TopRowBottomPane", Ss.ExcelNs, TopRowBottomPane.ToString(CultureInfo.InvariantCulture));
            if (ActivePane >= 0) w.WriteElementString("ActivePane", Ss.ExcelNs, ActivePane.ToString(CultureInfo.InvariantCulture));
            w.WriteEndElement();
        }
    }

    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public WorksheetTable Table { get; } = new WorksheetTable();
        public WorksheetOptions Options { get; } = new WorksheetOptions();

        internal void Schreibe(XmlWriter w, WorksheetStyleCollection stile)
        {
            w.WriteStartElement("Worksheet", Ss.Namensraum);
            Ss.Attribut(w, "Name", Name);
            w.WriteStartElement("Table", Ss.Namensraum);
            foreach (var spalte in Table.Columns)
            {
                w.WriteStartElement("Column", Ss.Namensraum);
                if (spalte.AutoFitWidth) Ss.Attribut(w, "AutoFitWidth", "1");
                if (spalte.Width > 0) Ss.Attribut(w, "Width", spalte.Width.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
            foreach (var zeile in Table.Rows)
            {
                w.WriteStartElement("Row", Ss.Namensraum);
                if (zeile.Height > 0) Ss.Attribut(w, "Height", zeile.Height.ToString(CultureInfo.InvariantCulture));
                foreach (var zelle in zeile.Cells)
                    zelle.Schreibe(w, stile);
                w.WriteEndElement();
            }
            w.WriteEndElement();
            Options.Schreibe(w);
            w.WriteEndElement();
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            var blatt = new Worksheet(name);
            Add(blatt);
            return blatt;
        }
    }

    public class Workbook
    {
        public DocumentProperties Properties { get; } = new DocumentProperties();
        public ExcelWorkbook ExcelWorkbook { get; } = new ExcelWorkbook();
        public WorksheetStyleCollection Styles { get; } = new WorksheetStyleCollection();
        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public void Save(string filename)
        {
            using (var stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                Save(stream);
        }

        public void Save(Stream stream)
        {
            var einstellungen = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (var w = XmlWriter.Create(stream, einstellungen))
            {
                w.WriteStartDocument();
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("Workbook", Ss.Namensraum);
                w.WriteAttributeString("xmlns", "o", null, Ss.Office);
                w.WriteAttributeString("xmlns", "x", null, Ss.ExcelNs);
                w.WriteAttributeString("xmlns", "ss", null, Ss.Namensraum);
                w.WriteAttributeString("xmlns", "html", null, Ss.Html);
                Properties.Schreibe(w);
                ExcelWorkbook.Schreibe(w);
                w.WriteStartElement("Styles", Ss.Namensraum);
                foreach (var stil in Styles)
                    stil.Schreibe(w);
                w.WriteEndElement();
                foreach (var blatt in Worksheets)
                    blatt.Schreibe(w, Styles);
                w.WriteEndElement();
                w.WriteEndDocument();
            }
        }
    }
}
