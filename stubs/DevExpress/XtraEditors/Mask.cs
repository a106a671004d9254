// Ersatz für DevExpress.XtraEditors.Mask und DevExpress.Data.Mask: Eingabemasken der Textfelder. Eine numerische
// Maske lässt im Feld nur Ziffern, Vorzeichen und Dezimaltrennzeichen zu.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        DateTime,
        DateTimeAdvancingCaret,
        Numeric,
        RegEx,
        Regular,
        Simple,
        Custom
    }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = string.Empty;
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool IgnoreMaskBlank { get; set; } = true;
        public bool SaveLiteral { get; set; } = true;
        public bool ShowPlaceHolders { get; set; } = true;
        public bool BeepOnError { get; set; }
        public System.Globalization.CultureInfo Culture { get; set; }
    }

    /// <summary>Einstellungen der Maske als Schlüssel/Wert-Paare.</summary>
    public class MaskSettings
    {
        private readonly Dictionary<string, object> _werte = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler Geaendert;

        public void Set(string name, object value)
        {
            _werte[name] = value;
            Geaendert?.Invoke(this, EventArgs.Empty);
        }

        public object Get(string name)
        {
            object wert;
            return _werte.TryGetValue(name, out wert) ? wert : null;
        }

        public Type MaskManagerType => Get("MaskManagerType") as Type;
        public string MaskExpression => Get("mask") as string;

        internal bool IstNumerisch => MaskManagerType == typeof(DevExpress.Data.Mask.NumericMaskManager);

        public static class Numeric
        {
            public static MaskSettings Create(string mask)
            {
                var einstellungen = new MaskSettings();
                einstellungen.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
                einstellungen.Set("mask", mask);
                return einstellungen;
            }
        }
    }
}

namespace DevExpress.Data.Mask
{
    /// <summary>Kennzeichen einer numerischen Maske (MaskSettings.Set("MaskManagerType", typeof(NumericMaskManager))).</summary>
    public class NumericMaskManager
    {
    }

    /// <summary>
    /// Like the other mask manager classes here, this class has an empty body and serves only as a
    /// type marker. In DevExpress, the mask managers hold the logic that checks and formats input.
    /// </summary>
    public class DateTimeMaskManager
    {
    }

    public class RegularMaskManager
    {
    }
}
