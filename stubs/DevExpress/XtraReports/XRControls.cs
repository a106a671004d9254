// Ersatz für die Elemente der DevExpress-Berichte (DevExpress.XtraReports.UI): Beschriftungen, Tabellen, Bilder,
// Linien, Seitennummern, Rahmen, Kästchen. Sie halten, was der Berichtscode setzt; die Erzeugung legt sie nach
// Position und Größe auf die Seiten.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public enum ReportUnit
    {
        HundredthsOfAnInch,
        HundredthsOfInch = HundredthsOfAnInch,
        TenthsOfAMillimeter,
        Pixels
    }

    [Flags]
    public enum VerticalAnchorStyles
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Both = 3
    }

    [Flags]
    public enum HorizontalAnchorStyles
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = 3
    }

    public enum LineDirection
    {
        Horizontal,
        Vertical,
        Slant,
        BackSlant
    }

    public enum XRColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }

    public enum ValueSuppressType
    {
        Leave,
        Suppress,
        SuppressAndShrink,
        MergeByValue,
        MergeByTag
    }

    public enum ProcessNullValuesMode
    {
        Leave,
        Suppress,
        SuppressAndShrink
    }

    /// <summary>Skriptnamen der Ereignisse (hier nur gemerkt; Ereignisse laufen über die .NET-Ereignisse).</summary>
    public class XRControlScripts
    {
        public string OnBeforePrint { get; set; }
        public string OnAfterPrint { get; set; }
        public string OnPrintOnPage { get; set; }
        public string OnEvaluateBinding { get; set; }
        public string OnSizeChanged { get; set; }
        public string OnTextChanged { get; set; }
    }

    public class BindingEventArgs : EventArgs
    {
        public BindingEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public XRBinding Binding { get; internal set; }
    }

    public delegate void BindingEventHandler(object sender, BindingEventArgs e);

    public class PrintOnPageEventArgs : CancelEventArgs
    {
        public PrintOnPageEventArgs(int pageIndex, int pageCount)
        {
            PageIndex = pageIndex;
            PageCount = pageCount;
        }

        public int PageIndex { get; }
        public int PageCount { get; }
    }

    public delegate void PrintOnPageEventHandler(object sender, PrintOnPageEventArgs e);

    public delegate void BeforePrintEventHandler(object sender, CancelEventArgs e);

    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(string propName, object oldValue, object newValue)
        {
            PropName = propName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string PropName { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);

    /// <summary>Welche eigenen Werte eines Elements vor denen seines Stils gelten.</summary>
    public class StylePriority
    {
        public bool UseFont { get; set; } = true;
        public bool UseForeColor { get; set; } = true;
        public bool UseBackColor { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UseBorderColor { get; set; } = true;
        public bool UseBorderWidth { get; set; } = true;
        public bool UseBorderDashStyle { get; set; } = true;
        public bool UsePadding { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
    }

    /// <summary>Bindung einer Eigenschaft an ein Datenfeld (DataBindings.Add("Text", quelle, "feld", "{0:d}")).</summary>
    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember ?? string.Empty;
        }

        public XRBinding(string propertyName, object dataSource, string dataMember, string formatString) : this(propertyName, dataSource, dataMember)
        {
            FormatString = formatString;
        }

        public string PropertyName { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string FormatString { get; set; }
        public XRControl Control { get; internal set; }
    }

    public class XRBindingCollection : List<XRBinding>
    {
        private readonly XRControl _eigentuemer;

        internal XRBindingCollection(XRControl eigentuemer)
        {
            _eigentuemer = eigentuemer;
        }

        public XRBinding this[string propertyName] => Find(b => string.Equals(b.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase));

        public new void Add(XRBinding binding)
        {
            RemoveAll(b => string.Equals(b.PropertyName, binding.PropertyName, StringComparison.OrdinalIgnoreCase));
            binding.Control = _eigentuemer;
            base.Add(binding);
        }

        public XRBinding Add(string propertyName, object dataSource, string dataMember)
        {
            var binding = new XRBinding(propertyName, dataSource, dataMember);
            Add(binding);
            return binding;
        }

        public XRBinding Add(string propertyName, object dataSource, string dataMember, string formatString)
        {
            var binding = new XRBinding(propertyName, dataSource, dataMember, formatString);
            Add(binding);
            return binding;
        }
    }

    /// <summary>Ausdruck für eine Eigenschaft, ausgewertet beim Ereignis (meist "BeforePrint").</summary>
    public class ExpressionBinding
    {
        public ExpressionBinding() { }

        public ExpressionBinding(string propertyName, string expression) : this("BeforePrint", propertyName, expression) { }

        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            EventName = eventName;
            PropertyName = propertyName;
            Expression = expression;
        }

        public string EventName { get; set; } = "BeforePrint";
        public string PropertyName { get; set; }
        public string Expression { get; set; }
    }

    public class ExpressionBindingCollection : List<ExpressionBinding>
    {
    }

    /// <summary>Stil eines Elements (Schrift, Farben, Rahmen, Abstand, Ausrichtung).</summary>
    public class XRControlStyle : Component
    {
        public XRControlStyle() { }

        public XRControlStyle(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public DXFont Font { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public BorderSide? BordersWert { get; private set; }
        public float? BorderWidthWert { get; private set; }
        public PaddingInfo? PaddingWert { get; private set; }
        public TextAlignment? TextAlignmentWert { get; private set; }
        public BorderDashStyle BorderDashStyle { get; set; }
        public StylePriority StyleUsing { get; } = new StylePriority();

        public BorderSide Borders { get => BordersWert ?? BorderSide.None; set => BordersWert = value; }
        public float BorderWidth { get => BorderWidthWert ?? 1; set => BorderWidthWert = value; }
        public PaddingInfo Padding { get => PaddingWert ?? PaddingInfo.Empty; set => PaddingWert = value; }
        public TextAlignment TextAlignment { get => TextAlignmentWert ?? TextAlignment.TopLeft; set => TextAlignmentWert = value; }
    }

    public class XRControlStyleSheet : List<XRControlStyle>
    {
        public XRControlStyle this[string name] => Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Formatierung, die eine Regel anwendet, wenn ihre Bedingung zutrifft.</summary>
    public class Formatting
    {
        public DXFont Font { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public BorderSide? BordersWert { get; private set; }
        public BorderSide Borders { get => BordersWert ?? BorderSide.None; set => BordersWert = value; }
        public float? BorderWidthWert { get; private set; }
        public float BorderWidth { get => BorderWidthWert ?? 1; set => BorderWidthWert = value; }
        public DefaultBoolean Visible { get; set; } = DefaultBoolean.Default;
        public TextAlignment? TextAlignmentWert { get; private set; }
        public TextAlignment TextAlignment { get => TextAlignmentWert ?? TextAlignment.TopLeft; set => TextAlignmentWert = value; }
        public PaddingInfo? PaddingWert { get; private set; }
        public PaddingInfo Padding { get => PaddingWert ?? PaddingInfo.Empty; set => PaddingWert = value; }
    }

    public class FormattingRule : Component
    {
        public string Name { get; set; }
        public string Condition { get; set; } = string.Empty;
        public string DataMember { get; set; } = string.Empty;
        public object DataSource { get; set; }
        public Formatting Formatting { get; } = new Formatting();
    }

    public class FormattingRuleCollection : List<FormattingRule>
    {
    }

    public class FormattingRuleSheet : List<FormattingRule>
    {
    }

    /// <summary>Berechnetes Feld: ein Ausdruck, der in Bindungen und Ausdrücken wie ein Datenfeld gilt.</summary>
    public class CalculatedField : Component
    {
        public CalculatedField() { }

        public CalculatedField(object dataSource, string dataMember)
        {
            DataSource = dataSource;
            DataMember = dataMember;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Expression { get; set; } = string.Empty;
        public string DataMember { get; set; } = string.Empty;
        public object DataSource { get; set; }
        public FieldType FieldType { get; set; }
    }

    public enum FieldType
    {
        None,
        String,
        DateTime,
        TimeSpan,
        Byte,
        Int16,
        Int32,
        Float,
        Double,
        Decimal,
        Boolean,
        Guid
    }

    public class CalculatedFieldCollection : List<CalculatedField>
    {
        public CalculatedField this[string name] => Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Elemente eines Containers (Band, Rahmen, Tabelle).</summary>
    public class XRControlCollection : IEnumerable<XRControl>
    {
        private readonly List<XRControl> _elemente = new List<XRControl>();
        private readonly XRControl _eigentuemer;

        internal XRControlCollection(XRControl eigentuemer)
        {
            _eigentuemer = eigentuemer;
        }

        public int Count => _elemente.Count;
        public XRControl this[int index] => _elemente[index];
        public XRControl this[string name] => _elemente.Find(e => e.Name == name);

        public int Add(XRControl control)
        {
            control.Parent?.Controls.Remove(control);
            control.Parent = _eigentuemer;
            _elemente.Add(control);
            return _elemente.Count - 1;
        }

        public void AddRange(XRControl[] controls)
        {
            foreach (var control in controls)
                Add(control);
        }

        public void Insert(int index, XRControl control)
        {
            control.Parent = _eigentuemer;
            _elemente.Insert(index, control);
        }

        public void Remove(XRControl control)
        {
            if (_elemente.Remove(control))
                control.Parent = null;
        }

        public void RemoveAt(int index) => Remove(_elemente[index]);
        public void Clear()
        {
            foreach (var e in _elemente)
                e.Parent = null;
            _elemente.Clear();
        }

        public bool Contains(XRControl control) => _elemente.Contains(control);
        public int IndexOf(XRControl control) => _elemente.IndexOf(control);
        public IEnumerator<XRControl> GetEnumerator() => _elemente.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _elemente.GetEnumerator();
    }

    /// <summary>Grundlage aller Berichtselemente: Lage und Größe in Berichtseinheiten, Aussehen (von oben geerbt),
    /// Bindungen und Ereignisse.</summary>
    [ToolboxItem(false)]
    public class XRControl : Component, ISupportInitialize
    {
        private DXFont _font;
        private Color? _foreColor;
        private Color? _backColor;
        private Color? _borderColor;
        private BorderSide? _borders;
        private float? _borderWidth;
        private PaddingInfo? _padding;
        private TextAlignment? _textAlignment;
        private float? _dpi;
        private PointFloat _location;
        private SizeF _size = new SizeF(100, 23);
        private string _text = string.Empty;

        public event BeforePrintEventHandler BeforePrint;
        public event EventHandler AfterPrint;
        public event PrintOnPageEventHandler PrintOnPage;
        public event BindingEventHandler EvaluateBinding;
        public event ChangeEventHandler SizeChanged;
        public event ChangeEventHandler LocationChanged;
        public event EventHandler TextChanged;

        public XRControl()
        {
            Controls = new XRControlCollection(this);
            DataBindings = new XRBindingCollection(this);
        }

        public string Name { get; set; }
        public object Tag { get; set; }
        public XRControl Parent { get; internal set; }
        public XRControlCollection Controls { get; }
        public XRBindingCollection DataBindings { get; }
        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();
        public FormattingRuleCollection FormattingRules { get; } = new FormattingRuleCollection();
        public StylePriority StylePriority { get; } = new StylePriority();
        public string StyleName { get; set; } = string.Empty;
        public string EvenStyleName { get; set; } = string.Empty;
        public string OddStyleName { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool KeepTogether { get; set; }
        public bool Multiline { get; set; }
        public bool WordWrap { get; set; } = true;
        public bool AutoWidth { get; set; }
        public VerticalAnchorStyles AnchorVertical { get; set; }
        public HorizontalAnchorStyles AnchorHorizontal { get; set; }
        public BorderDashStyle BorderDashStyle { get; set; }
        public ValueSuppressType ProcessDuplicatesMode { get; set; }
        public ValueSuppressType ProcessNullValues { get; set; }
        public string TextFormatString { get; set; } = string.Empty;
        public string NullValueText { get; set; } = string.Empty;
        public string NavigateUrl { get; set; } = string.Empty;
        public string Bookmark { get; set; } = string.Empty;
        public string Target { get; set; } = string.Empty;
        public int TextTrimming { get; set; }

        public virtual string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Auflösung der Maße (Einheiten je Zoll); ohne eigenen Wert die des Berichts.</summary>
        public virtual float Dpi
        {
            get { return _dpi ?? Parent?.Dpi ?? 100f; }
            set { _dpi = value; }
        }

        public PointFloat LocationFloat
        {
            get { return _location; }
            set
            {
                var alt = _location;
                _location = value;
                LocationChanged?.Invoke(this, new ChangeEventArgs("Location", alt, value));
            }
        }

        public virtual SizeF SizeF
        {
            get { return _size; }
            set
            {
                var alt = _size;
                _size = value;
                SizeChanged?.Invoke(this, new ChangeEventArgs("Size", alt, value));
            }
        }

        public PointF LocationF { get => _location.ToPointF(); set => LocationFloat = new PointFloat(value); }
        public XRControlScripts Scripts { get; } = new XRControlScripts();
        public float LeftF { get => _location.X; set => LocationFloat = new PointFloat(value, _location.Y); }
        public float TopF { get => _location.Y; set => LocationFloat = new PointFloat(_location.X, value); }
        public float WidthF { get => SizeF.Width; set => SizeF = new SizeF(value, SizeF.Height); }
        public virtual float HeightF { get => SizeF.Height; set => SizeF = new SizeF(SizeF.Width, value); }
        public float RightF => LeftF + WidthF;
        public float BottomF => TopF + HeightF;

        public RectangleF BoundsF
        {
            get { return new RectangleF(LeftF, TopF, WidthF, HeightF); }
            set { LocationFloat = new PointFloat(value.X, value.Y); SizeF = value.Size; }
        }

        public Point Location { get => new Point((int)LeftF, (int)TopF); set => LocationFloat = new PointFloat(value.X, value.Y); }
        public Size Size { get => new Size((int)WidthF, (int)HeightF); set => SizeF = new SizeF(value.Width, value.Height); }
        public int Left { get => (int)LeftF; set => LeftF = value; }
        public int Top { get => (int)TopF; set => TopF = value; }
        public int Width { get => (int)WidthF; set => WidthF = value; }
        public int Height { get => (int)HeightF; set => HeightF = value; }
        public Rectangle Bounds { get => Rectangle.Round(BoundsF); set => BoundsF = value; }

        public DXFont Font { get => _font ?? Parent?.Font ?? new DXFont("Times New Roman", 9.75f); set => _font = value; }
        public Color ForeColor { get => _foreColor ?? Parent?.ForeColor ?? Color.Black; set => _foreColor = value; }
        public Color BackColor { get => _backColor ?? Parent?.BackColor ?? Color.Transparent; set => _backColor = value; }
        public Color BorderColor { get => _borderColor ?? Parent?.BorderColor ?? Color.Black; set => _borderColor = value; }
        public BorderSide Borders { get => _borders ?? Parent?.Borders ?? BorderSide.None; set => _borders = value; }
        public float BorderWidth { get => _borderWidth ?? Parent?.BorderWidth ?? 1f; set => _borderWidth = value; }
        public PaddingInfo Padding { get => _padding ?? Parent?.Padding ?? new PaddingInfo(0, 0, 0, 0, Dpi); set => _padding = value; }
        public TextAlignment TextAlignment { get => _textAlignment ?? Parent?.TextAlignment ?? TextAlignment.TopLeft; set => _textAlignment = value; }

        internal bool EigeneSchrift => _font != null;
        internal bool EigeneForeColor => _foreColor.HasValue;
        internal bool EigeneBackColor => _backColor.HasValue;
        internal bool EigeneBorders => _borders.HasValue;
        internal bool EigeneBorderColor => _borderColor.HasValue;
        internal bool EigenePadding => _padding.HasValue;
        internal bool EigeneAusrichtung => _textAlignment.HasValue;

        /// <summary>Der Bericht, zu dem das Element gehört.</summary>
        public XtraReport RootReport
        {
            get
            {
                XRControl e = this;
                while (e.Parent != null)
                    e = e.Parent;
                return e as XtraReport;
            }
        }

        public XtraReport Report => RootReport;

        public Band Band
        {
            get
            {
                XRControl e = Parent;
                while (e != null && !(e is Band))
                    e = e.Parent;
                return e as Band;
            }
        }

        /// <summary>Sucht ein Element nach Namen unter diesem (mit deep auch in Unterelementen).</summary>
        public XRControl FindControl(string name, bool ignoreCase)
        {
            foreach (var kind in Controls)
            {
                if (string.Equals(kind.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return kind;
                var tiefer = kind.FindControl(name, ignoreCase);
                if (tiefer != null)
                    return tiefer;
            }
            return null;
        }

        public virtual void BeginInit() { }
        public virtual void EndInit() { }

        internal bool MeldeVorDruck()
        {
            if (BeforePrint == null)
                return true;
            var e = new CancelEventArgs();
            BeforePrint(this, e);
            return !e.Cancel;
        }

        internal void MeldeNachDruck() => AfterPrint?.Invoke(this, EventArgs.Empty);

        internal bool HatPrintOnPage => PrintOnPage != null;

        internal bool MeldeAufSeite(int seite, int seiten)
        {
            if (PrintOnPage == null)
                return true;
            var e = new PrintOnPageEventArgs(seite, seiten);
            PrintOnPage(this, e);
            return !e.Cancel;
        }

        internal object MeldeBindung(XRBinding binding, object wert)
        {
            if (EvaluateBinding == null)
                return wert;
            var e = new BindingEventArgs(wert) { Binding = binding };
            EvaluateBinding(this, e);
            return e.Value;
        }

        public void ApplyFormattingRules() { }
    }

    public class XRLabel : XRControl
    {
        public XRLabel()
        {
            CanGrow = true;
        }

        /// <summary>Drehung des Texts in Grad (gegen den Uhrzeigersinn).</summary>
        public float Angle { get; set; }
    }

    /// <summary>Seitennummer, Seitenzahl oder Datum; der Text wird beim Schreiben der Seite gebildet.</summary>
    public class XRPageInfo : XRLabel
    {
        public PageInfo PageInfo { get; set; } = PageInfo.NumberOfTotal;

        /// <summary>Format mit {0} (Nummer bzw. Wert) und {1} (Seitenzahl).</summary>
        public string Format
        {
            get { return TextFormatString; }
            set { TextFormatString = value; }
        }
    }

    public class XRCheckBox : XRControl
    {
        public bool Checked
        {
            get { return CheckState == System.Windows.Forms.CheckState.Checked; }
            set { CheckState = value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked; }
        }

        public System.Windows.Forms.CheckState CheckState { get; set; }
    }

    /// <summary>Bild: aus Image, ImageSource oder einer Datei (ImageUrl).</summary>
    public class XRPictureBox : XRControl
    {
        private DevExpress.XtraPrinting.Drawing.ImageSource _quelle;

        public ImageSizeMode Sizing { get; set; }
        public string ImageUrl { get; set; } = string.Empty;
        public ImageAlignment ImageAlignment { get; set; }
        public bool UseImageResolution { get; set; }

        public DevExpress.XtraPrinting.Drawing.ImageSource ImageSource
        {
            get { return _quelle; }
            set { _quelle = value; }
        }

        public Image Image
        {
            get { return _quelle?.Image; }
            set { _quelle = value == null ? null : new DevExpress.XtraPrinting.Drawing.ImageSource(value); }
        }

        /// <summary>Das zu zeichnende Bild (Image oder die Datei aus ImageUrl).</summary>
        internal Image Bild()
        {
            // Only ImageUrl as a path to a local file that exists is read here, and a file that
            // fails to load gives null; DevExpress also accepts a web address in ImageUrl.
            if (_quelle?.Image != null)
                return _quelle.Image;
            if (!string.IsNullOrEmpty(ImageUrl) && System.IO.File.Exists(ImageUrl))
            {
                try { return DevExpress.XtraPrinting.Drawing.ImageSource.FromFile(ImageUrl).Image; }
                catch (Exception) { return null; }
            }
            return null;
        }
    }

    public enum ImageAlignment
    {
        Default,
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public class XRLine : XRControl
    {
        public LineDirection LineDirection { get; set; }
        public float LineWidth { get; set; } = 1;
        public System.Drawing.Drawing2D.DashStyle LineStyle { get; set; }
    }

    /// <summary>Rahmen um andere Elemente.</summary>
    public class XRPanel : XRControl
    {
        public XRPanel()
        {
            CanGrow = true;
        }
    }

    /// <summary>Seitenumbruch an seiner Stelle im Band.</summary>
    public class XRPageBreak : XRControl
    {
    }

    /// <summary>Formatierter Text; ausgegeben wird der reine Text.</summary>
    public class XRRichText : XRControl
    {
        private string _rtf = string.Empty;

        public string Rtf
        {
            get { return _rtf; }
            set
            {
                _rtf = value ?? string.Empty;
                // Text keeps only the plain text taken from the RTF, while Rtf keeps the markup
                // unchanged; the DevExpress control renders the RTF formatting, which this stub
                // drops.
                base.Text = RtfText.ReinerText(_rtf);
            }
        }

        /// <summary>RTF-Text, wie ihn der Designer speichert.</summary>
        public string SerializableRtfString
        {
            get { return Rtf; }
            set { Rtf = value; }
        }

    }

    /// <summary>Holt den reinen Text aus RTF (Steuerwörter und Gruppen für Schriften/Farben/Stile fallen weg).</summary>
    internal static class RtfText
    {
        /// <summary>
        /// Input that does not start with {\rtf comes back unchanged. A stack holds the skip flag
        /// of each enclosing group, so that a skipped group ends at its closing brace. The groups
        /// skipped are the font, color and style tables, info, pict, header, footer and any \*
        /// destination. \par and \line become newlines and \tab becomes a tab. A \' hex escape is
        /// read in code page 1252. Other control words, with their number and one trailing space,
        /// are dropped. Example: {\rtf1{\fonttbl{\f0 Arial;}}\f0 Hallo\par Welt} gives
        /// "Hallo\nWelt".
        /// </summary>
        public static string ReinerText(string rtf)
        {
            if (string.IsNullOrEmpty(rtf) || !rtf.TrimStart().StartsWith("{\\rtf"))
                return rtf ?? string.Empty;
            var text = new System.Text.StringBuilder();
            var ueberspringen = new Stack<bool>();
            bool aktuellUeberspringen = false;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    ueberspringen.Push(aktuellUeberspringen);
                    continue;
                }
                if (c == '}')
                {
                    aktuellUeberspringen = ueberspringen.Count > 0 && ueberspringen.Pop();
                    continue;
                }
                if (c == '\\')
                {
                    if (i + 1 < rtf.Length && (rtf[i + 1] == '\\' || rtf[i + 1] == '{' || rtf[i + 1] == '}'))
                    {
                        if (!aktuellUeberspringen) text.Append(rtf[i + 1]);
                        i++;
                        continue;
                    }
                    if (i + 1 < rtf.Length && rtf[i + 1] == '\'')
                    {
                        if (i + 3 < rtf.Length && !aktuellUeberspringen)
                            text.Append((char)System.Text.Encoding.GetEncoding(1252).GetString(new[] { Convert.ToByte(rtf.Substring(i + 2, 2), 16) })[0]);
                        i += 3;
                        continue;
                    }
                    int start = i + 1;
                    int j = start;
                    while (j < rtf.Length && char.IsLetter(rtf[j])) j++;
                    string wort = rtf.Substring(start, j - start);
                    while (j < rtf.Length && (char.IsDigit(rtf[j]) || rtf[j] == '-')) j++;
                    if (j < rtf.Length && rtf[j] == ' ') j++;
                    i = j - 1;
                    if (wort == "par" || wort == "line")
                    {
                        if (!aktuellUeberspringen) text.Append('\n');
                    }
                    else if (wort == "tab")
                    {
                        if (!aktuellUeberspringen) text.Append('\t');
                    }
                    else if (wort == "fonttbl" || wort == "colortbl" || wort == "stylesheet" || wort == "info" || wort == "pict" || wort == "header" || wort == "footer")
                    {
                        aktuellUeberspringen = true;
                    }
                    else if (wort.Length == 0 && start < rtf.Length && rtf[start] == '*')
                    {
                        aktuellUeberspringen = true;
                        i = start;
                    }
                    continue;
                }
                if (c == '\r' || c == '\n')
                    continue;
                if (!aktuellUeberspringen)
                    text.Append(c);
            }
            return text.ToString().Trim('\n');
        }
    }

    /// <summary>Tabelle: Zeilen mit Zellen; Zellbreiten nach Weight.</summary>
    public class XRTable : XRControl
    {
        public XRTable()
        {
            Rows = new XRTableRowCollection(this);
        }

        public XRTableRowCollection Rows { get; }

        public override void BeginInit() { }
        public override void EndInit() { }
    }

    public class XRTableRowCollection : IEnumerable<XRTableRow>
    {
        private readonly XRTable _tabelle;

        internal XRTableRowCollection(XRTable tabelle)
        {
            _tabelle = tabelle;
        }

        public int Count => _tabelle.Controls.Count;
        public XRTableRow this[int index] => (XRTableRow)_tabelle.Controls[index];
        public XRTableRow FirstRow => Count > 0 ? this[0] : null;
        public XRTableRow LastRow => Count > 0 ? this[Count - 1] : null;
        public int Add(XRTableRow row) => _tabelle.Controls.Add(row);
        public void AddRange(XRTableRow[] rows) => _tabelle.Controls.AddRange(rows);
        public void Insert(int index, XRTableRow row) => _tabelle.Controls.Insert(index, row);
        public void Remove(XRTableRow row) => _tabelle.Controls.Remove(row);
        public int IndexOf(XRTableRow row) => _tabelle.Controls.IndexOf(row);
        public IEnumerator<XRTableRow> GetEnumerator() => _tabelle.Controls.Cast<XRTableRow>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class XRTableRow : XRControl
    {
        public XRTableRow()
        {
            Cells = new XRTableCellCollection(this);
        }

        public XRTableCellCollection Cells { get; }
        public double Weight { get; set; } = 1;
        public XRTable Table => Parent as XRTable;
        public int Index => Table?.Rows.IndexOf(this) ?? -1;
    }

    public class XRTableCellCollection : IEnumerable<XRTableCell>
    {
        private readonly XRTableRow _zeile;

        internal XRTableCellCollection(XRTableRow zeile)
        {
            _zeile = zeile;
        }

        public int Count => _zeile.Controls.Count;
        public XRTableCell this[int index] => (XRTableCell)_zeile.Controls[index];
        public XRTableCell this[string name] => (XRTableCell)_zeile.Controls[name];
        public int Add(XRTableCell cell) => _zeile.Controls.Add(cell);
        public void AddRange(XRTableCell[] cells) => _zeile.Controls.AddRange(cells);
        public void Insert(int index, XRTableCell cell) => _zeile.Controls.Insert(index, cell);
        public void Remove(XRTableCell cell) => _zeile.Controls.Remove(cell);
        public int IndexOf(XRTableCell cell) => _zeile.Controls.IndexOf(cell);
        public IEnumerator<XRTableCell> GetEnumerator() => _zeile.Controls.Cast<XRTableCell>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class XRTableCell : XRLabel
    {
        public double Weight { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
        public XRTableRow Row => Parent as XRTableRow;
    }
}
