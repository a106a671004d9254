// Ersatz für DevExpress.Utils, DevExpress.LookAndFeel und DevExpress.Skins: Hilfstypen der Steuerelemente
// (Darstellung, Formate, Tooltips, Aussehen), nur die aufgerufenen Member.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True = 0,
        False = 1,
        Default = 2
    }

    public enum HorzAlignment
    {
        Default,
        Near,
        Center,
        Far
    }

    public enum VertAlignment
    {
        Default,
        Top,
        Center,
        Bottom
    }

    public enum WordWrap
    {
        Default,
        Wrap,
        NoWrap
    }

    public enum Trimming
    {
        Default,
        None,
        Character,
        Word,
        EllipsisCharacter,
        EllipsisWord,
        EllipsisPath
    }

    public enum FormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }

    /// <summary>Punkt mit Gleitkommakoordinaten (Berichtseinheiten).</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public PointFloat(PointF punkt) : this(punkt.X, punkt.Y) { }

        public float X { get; set; }
        public float Y { get; set; }
        public bool IsEmpty => X == 0 && Y == 0;
        public static readonly PointFloat Empty = new PointFloat(0, 0);

        public PointF ToPointF() => new PointF(X, Y);
        public static implicit operator PointF(PointFloat punkt) => punkt.ToPointF();
        public override string ToString() => "{X=" + X + ",Y=" + Y + "}";
    }

    /// <summary>Format eines angezeigten Werts (Art und .NET-Formatstring).</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;
        public IFormatProvider Format { get; set; }

        public string GetDisplayText(object wert)
        {
            if (wert == null || wert == DBNull.Value)
                return string.Empty;
            // FormatType is ignored here, so a FormatString also applies when FormatType is None.
            // In DevExpress the format string only takes effect once FormatType is set.
            if (!string.IsNullOrEmpty(FormatString) && wert is IFormattable formatierbar)
            {
                // DevExpress-Formatstrings stehen oft als "{0:N2}"
                if (FormatString.Contains("{0"))
                    return string.Format(Format, FormatString, wert);
                return formatierbar.ToString(FormatString, Format);
            }
            return wert.ToString();
        }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImage { get; set; }
    }

    /// <summary>Aussehen eines Elements (Schrift, Farben, Textausrichtung).</summary>
    public class AppearanceObject
    {
        private Font _font;
        private Color _foreColor;
        private Color _backColor;

        public event EventHandler Changed;

        public Font Font
        {
            get { return _font ?? Control.DefaultFont; }
            set { _font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; Options.UseForeColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; Options.UseBackColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public Image Image { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        internal bool HatSchrift => _font != null;

        /// <summary>
        /// Only the font, the colours and BorderColor are copied. Options, TextOptions and Image
        /// stay as they were, unlike DevExpress, whose Assign also copies those settings.
        /// </summary>
        public void Assign(AppearanceObject quelle)
        {
            _font = quelle._font;
            _foreColor = quelle._foreColor;
            _backColor = quelle._backColor;
            BackColor2 = quelle.BackColor2;
            BorderColor = quelle.BorderColor;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class AppearanceObjectEx : AppearanceObject
    {
    }

    /// <summary>Tastenkürzel eines Knopfs.</summary>
    public class KeyShortcut
    {
        public KeyShortcut() : this(Keys.None) { }

        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }
        public static KeyShortcut Empty => new KeyShortcut();
    }

    public enum ToolTipType
    {
        Default,
        Standard,
        SuperTip,
        Flyout
    }

    public enum ToolTipIconType
    {
        None,
        Application,
        Asterisk,
        Error,
        Exclamation,
        Hand,
        Information,
        Question,
        Warning,
        WindLogo
    }

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public ToolTipIconType IconType { get; set; }
        public ToolTipType ToolTipType { get; set; }
    }

    /// <summary>Tooltips für Steuerelemente, über den ToolTip von WinForms.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip _tip = new ToolTip();

        public ToolTipController() { }

        public ToolTipController(IContainer container) : this()
        {
            container?.Add(this);
        }

        public static ToolTipController DefaultController { get; } = new ToolTipController();

        public bool AllowHtmlText { get; set; }
        public bool Rounded { get; set; }
        public bool ShowBeak { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceTitle { get; } = new AppearanceObject();

        public int InitialDelay { get => _tip.InitialDelay; set => _tip.InitialDelay = value; }
        public int AutoPopDelay { get => _tip.AutoPopDelay; set => _tip.AutoPopDelay = value; }
        public int ReshowDelay { get => _tip.ReshowDelay; set => _tip.ReshowDelay = value; }
        public bool Active { get => _tip.Active; set => _tip.Active = value; }
        public ToolTipIconType IconType { get; set; }

        public void SetToolTip(Control control, string text)
        {
            _tip.SetToolTip(control, text);
        }

        public string GetToolTip(Control control)
        {
            return _tip.GetToolTip(control);
        }

        /// <summary>
        /// The control argument is ignored in this stub. The title goes onto the one shared
        /// WinForms ToolTip and so shows for every control, unlike DevExpress, which keeps a title
        /// per control.
        /// </summary>
        public void SetTitle(Control control, string title)
        {
            _tip.ToolTipTitle = title;
        }

        /// <summary>
        /// In this stub the hint appears only when a form of the application is active, and it is
        /// placed relative to that form. With no active form nothing shows, while DevExpress shows
        /// the hint at the given screen point either way.
        /// </summary>
        public void ShowHint(string text, Point position)
        {
            var ziel = Form.ActiveForm;
            if (ziel != null)
                _tip.Show(text, ziel, ziel.PointToClient(position), _tip.AutoPopDelay > 0 ? _tip.AutoPopDelay : 5000);
        }

        public void ShowHint(string text, string title, Point position)
        {
            _tip.ToolTipTitle = title;
            ShowHint(text, position);
        }

        public void ShowHint(string text)
        {
            ShowHint(text, Cursor.Position);
        }

        public void HideHint()
        {
            var ziel = Form.ActiveForm;
            if (ziel != null)
                _tip.Hide(ziel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _tip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Führt die Aktion für jedes Element aus.</summary>
        public static void ForEach<T>(this IEnumerable<T> elemente, Action<T> aktion)
        {
            foreach (var element in elemente)
                aktion(element);
        }

        /// <summary>Entfernt alle Elemente, für die die Bedingung gilt.</summary>
        public static void Remove<T>(this ICollection<T> elemente, Func<T, bool> bedingung)
        {
            foreach (var element in elemente.Where(bedingung).ToList())
                elemente.Remove(element);
        }
    }

    public static class HashSetExtensions
    {
        public static void AddRange<T>(this HashSet<T> menge, IEnumerable<T> elemente)
        {
            foreach (var element in elemente)
                menge.Add(element);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle
    {
        Flat,
        UltraFlat,
        Style3D,
        Office2003,
        Skin
    }

    /// <summary>Aussehen (Skin) eines Steuerelements oder der Anwendung; hier nur gemerkt.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
        public string SkinName { get; set; } = "DevExpress Style";

        /// <summary>
        /// Only the name is stored and no control is repainted, whereas DevExpress switches the
        /// controls that use this look-and-feel to the named skin.
        /// </summary>
        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
        }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }

        public DefaultLookAndFeel(IContainer container) : this()
        {
            container?.Add(this);
        }

        public UserLookAndFeel LookAndFeel => UserLookAndFeel.Default;
    }
}

namespace DevExpress.Skins
{
    public class Skin
    {
        public Skin(string name)
        {
            SkinName = name;
        }

        public string SkinName { get; }
    }

    public class SkinContainer
    {
        public SkinContainer(string name)
        {
            SkinName = name;
        }

        public string SkinName { get; }
    }

    public class SkinContainerCollection : List<SkinContainer>
    {
        public SkinContainer this[string name] => Find(s => string.Equals(s.SkinName, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Verwaltung der Skins; hier gibt es nur den Standard.</summary>
    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();

        /// <summary>Die bekannten Skins (nur Namen; das Aussehen bleibt das von WinForms).</summary>
        public SkinContainerCollection Skins { get; } = new SkinContainerCollection
        {
            new SkinContainer("DevExpress Style"), new SkinContainer("Seven Classic"), new SkinContainer("Office 2019 Colorful"), new SkinContainer("Basic")
        };

        /// <summary>
        /// These are empty in this stub, so forms keep the normal WinForms frame; in DevExpress
        /// these calls turn on skinned form borders.
        /// </summary>
        public static void EnableFormSkins() { }
        public static void EnableFormSkinsIfNotVista() { }
        public static void EnableMdiFormSkins() { }
    }
}
