// Ersatz für DevExpress.XtraEditors.Controls: Knöpfe, Listeneinträge und Aufzählungen der Eingabefelder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
        Close,
        Right,
        Left,
        Up,
        Down,
        Ellipsis,
        Plus,
        Minus,
        Redo,
        Undo,
        Combo,
        SpinUp,
        SpinDown,
        SpinRight,
        SpinLeft,
        OK,
        Delete,
        DropDown,
        Search,
        Clear,
        Separator
    }

    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }

    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        HotFlat,
        UltraFlat,
        Style3D,
        Office2003
    }

    public enum PopupBorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        Style3D
    }

    public enum ShowDropDown
    {
        Never,
        SingleClick,
        DoubleClick
    }

    public enum DefaultItemFocusMode
    {
        Default
    }

    /// <summary>Knopf eines Eingabefelds (Pfeil, Auslassungspunkte, ...).</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public EditorButton(ButtonPredefines kind, string caption) : this(kind)
        {
            Caption = caption;
        }

        /// <summary>
        /// This stub ignores appearance, superTip and enableImageTransparency, while DevExpress
        /// applies them to the button.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, SerializableAppearanceObject appearance,
            string toolTip, object tag, object superTip, bool enableImageTransparency)
            : this(kind, caption)
        {
            Width = width;
            Enabled = enabled;
            Visible = visible;
            IsLeft = isLeft;
            ImageOptions.Location = imageLocation;
            ImageOptions.Image = image;
            Shortcut = shortcut;
            ToolTip = toolTip;
            Tag = tag;
        }

        /// <summary>
        /// This stub also drops appearanceHovered, appearancePressed, appearanceDisabled and
        /// toolTipAnchor, which DevExpress applies to the button's states and tooltip.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, SerializableAppearanceObject appearance,
            SerializableAppearanceObject appearanceHovered, SerializableAppearanceObject appearancePressed,
            SerializableAppearanceObject appearanceDisabled, string toolTip, object tag, object superTip, ToolTipAnchor toolTipAnchor)
            : this(kind, caption, width, enabled, visible, isLeft, imageLocation, image, shortcut, appearance, toolTip, tag, superTip, true)
        {
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = string.Empty;
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsLeft { get; set; }
        public bool IsDefaultButton { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public KeyShortcut Shortcut { get; set; }
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public EditorButtonImageOptions ImageOptions { get; } = new EditorButtonImageOptions();
        public SerializableAppearanceObject Appearance { get; } = new SerializableAppearanceObject();
        public int Index { get; internal set; } = -1;
    }

    public class EditorButtonImageOptions
    {
        public Image Image { get; set; }
        public ImageLocation Location { get; set; }
    }

    public enum ToolTipAnchor
    {
        Default,
        Cursor,
        Object
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        public new void Add(EditorButton knopf)
        {
            // Index is fixed when the button is added and is not renumbered after Remove or after
            // Insert through the base List. In DevExpress, Index is the button's current position
            // in the collection.
            knopf.Index = Count;
            base.Add(knopf);
        }

        public new void AddRange(IEnumerable<EditorButton> knoepfe)
        {
            foreach (var knopf in knoepfe)
                Add(knopf);
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class ConvertEditValueEventArgs : EventArgs
    {
        public object Value { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value)
        {
            Value = value;
            AcceptValue = true;
        }

        public object Value { get; set; }
        public bool AcceptValue { get; set; }
    }

    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    /// <summary>Einträge einer Auswahlliste; jede Änderung wird an das Feld gemeldet.</summary>
    public class ComboBoxItemCollection : IList, IEnumerable<object>
    {
        private readonly List<object> _eintraege = new List<object>();
        private int _aktualisierung;

        internal event EventHandler Geaendert;

        public int Count => _eintraege.Count;
        public object SyncRoot => this;
        public bool IsSynchronized => false;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;

        public object this[int index]
        {
            get { return _eintraege[index]; }
            set { _eintraege[index] = value; Melden(); }
        }

        public int Add(object item)
        {
            _eintraege.Add(item);
            Melden();
            return _eintraege.Count - 1;
        }

        public void AddRange(object[] items)
        {
            _eintraege.AddRange(items);
            Melden();
        }

        public void AddRange(ICollection items)
        {
            foreach (var item in items)
                _eintraege.Add(item);
            Melden();
        }

        public void Insert(int index, object item)
        {
            _eintraege.Insert(index, item);
            Melden();
        }

        public void Remove(object item)
        {
            _eintraege.Remove(item);
            Melden();
        }

        public void RemoveAt(int index)
        {
            _eintraege.RemoveAt(index);
            Melden();
        }

        public void Clear()
        {
            _eintraege.Clear();
            Melden();
        }

        public bool Contains(object item) => _eintraege.Contains(item);
        public int IndexOf(object item) => _eintraege.IndexOf(item);
        public void CopyTo(Array array, int index) => ((ICollection)_eintraege).CopyTo(array, index);
        public IEnumerator<object> GetEnumerator() => _eintraege.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _eintraege.GetEnumerator();

        public void BeginUpdate() => _aktualisierung++;

        public void EndUpdate()
        {
            if (_aktualisierung > 0)
                _aktualisierung--;
            Melden();
        }

        private void Melden()
        {
            if (_aktualisierung == 0)
                Geaendert?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ListBoxItem
    {
        public ListBoxItem() { }

        public ListBoxItem(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public override string ToString() => Value?.ToString() ?? string.Empty;
    }

    /// <summary>Einträge einer Liste (Grundlage der Liste mit Häkchen).</summary>
    public class ListBoxItemCollection : IList
    {
        protected readonly List<object> Eintraege = new List<object>();
        private int _aktualisierung;

        internal event EventHandler Geaendert;

        public int Count => Eintraege.Count;
        public object SyncRoot => this;
        public bool IsSynchronized => false;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;

        public object this[int index]
        {
            get { return Eintraege[index]; }
            set { Eintraege[index] = Eintrag(value); Melden(); }
        }

        /// <summary>Wandelt einen hinzugefügten Wert in einen Eintrag der Liste.</summary>
        protected virtual object Eintrag(object wert) => wert;

        public int Add(object item)
        {
            Eintraege.Add(Eintrag(item));
            Melden();
            return Eintraege.Count - 1;
        }

        public void AddRange(object[] items)
        {
            foreach (var item in items)
                Eintraege.Add(Eintrag(item));
            Melden();
        }

        public void Insert(int index, object item)
        {
            Eintraege.Insert(index, Eintrag(item));
            Melden();
        }

        public virtual void Remove(object item)
        {
            Eintraege.Remove(item);
            Melden();
        }

        public void RemoveAt(int index)
        {
            Eintraege.RemoveAt(index);
            Melden();
        }

        public void Clear()
        {
            Eintraege.Clear();
            Melden();
        }

        public bool Contains(object item) => IndexOf(item) >= 0;
        public virtual int IndexOf(object item) => Eintraege.IndexOf(item);
        public void CopyTo(Array array, int index) => ((ICollection)Eintraege).CopyTo(array, index);
        IEnumerator IEnumerable.GetEnumerator() => Eintraege.GetEnumerator();

        public void BeginUpdate() => _aktualisierung++;

        public void EndUpdate()
        {
            if (_aktualisierung > 0)
                _aktualisierung--;
            Melden();
        }

        internal void Melden()
        {
            if (_aktualisierung == 0)
                Geaendert?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Eintrag einer Liste mit Häkchen.</summary>
    public class CheckedListBoxItem : ListBoxItem
    {
        public CheckedListBoxItem() { }

        public CheckedListBoxItem(object value) : base(value) { }

        public CheckedListBoxItem(object value, bool isChecked) : base(value)
        {
            CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked;
        }

        public CheckedListBoxItem(object value, CheckState checkState) : base(value)
        {
            CheckState = checkState;
        }

        public CheckedListBoxItem(object value, string description) : base(value)
        {
            Description = description;
        }

        public CheckedListBoxItem(object value, string description, CheckState checkState) : this(value, description)
        {
            CheckState = checkState;
        }

        public CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled) : this(value, description, checkState)
        {
            Enabled = enabled;
        }

        private CheckState _zustand;

        /// <summary>Die Liste, der eine Änderung des Häkchens gemeldet wird.</summary>
        internal ListBoxItemCollection Liste { get; set; }

        public string Description { get; set; }
        public bool Enabled { get; set; } = true;

        public CheckState CheckState
        {
            get { return _zustand; }
            set
            {
                if (_zustand == value)
                    return;
                _zustand = value;
                Liste?.Melden();
            }
        }

        public bool Checked
        {
            get { return CheckState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public override string ToString() => string.IsNullOrEmpty(Description) ? base.ToString() : Description;
    }

    public class CheckedListBoxItemCollection : ListBoxItemCollection, IEnumerable<CheckedListBoxItem>
    {
        public new CheckedListBoxItem this[int index]
        {
            get { return (CheckedListBoxItem)Eintraege[index]; }
            set { Eintraege[index] = Eintrag(value); Melden(); }
        }

        public CheckedListBoxItem this[object value]
        {
            get { return Liste.Find(e => Equals(e.Value, value)); }
        }

        private List<CheckedListBoxItem> Liste => Eintraege.ConvertAll(e => (CheckedListBoxItem)e);

        protected override object Eintrag(object wert)
        {
            var eintrag = wert as CheckedListBoxItem ?? new CheckedListBoxItem(wert);
            eintrag.Liste = this;
            return eintrag;
        }

        public int Add(object value, bool isChecked) => Add(new CheckedListBoxItem(value, isChecked));
        public int Add(object value, CheckState checkState) => Add(new CheckedListBoxItem(value, checkState));
        public int Add(object value, CheckState checkState, bool enabled) => Add(new CheckedListBoxItem(value, null, checkState, enabled));
        public int Add(object value, string description) => Add(new CheckedListBoxItem(value, description));
        public int Add(object value, string description, CheckState checkState, bool enabled) => Add(new CheckedListBoxItem(value, description, checkState, enabled));

        public void AddRange(CheckedListBoxItem[] items) => AddRange((object[])items);

        public override void Remove(object value)
        {
            var eintrag = value as CheckedListBoxItem ?? this[value];
            if (eintrag != null)
                base.Remove(eintrag);
        }

        public override int IndexOf(object value)
        {
            if (value is CheckedListBoxItem eintrag)
                return Eintraege.IndexOf(eintrag);
            return Liste.FindIndex(e => Equals(e.Value, value));
        }

        public new IEnumerator<CheckedListBoxItem> GetEnumerator() => Liste.GetEnumerator();
        IEnumerator<CheckedListBoxItem> IEnumerable<CheckedListBoxItem>.GetEnumerator() => Liste.GetEnumerator();

        /// <summary>Die Werte der angehakten Einträge.</summary>
        public List<object> GetCheckedValues()
        {
            return Liste.FindAll(e => e.CheckState == CheckState.Checked).ConvertAll(e => e.Value);
        }

        public void CheckAll() => AlleSetzen(CheckState.Checked);
        public void UncheckAll() => AlleSetzen(CheckState.Unchecked);

        private void AlleSetzen(CheckState zustand)
        {
            BeginUpdate();
            foreach (var eintrag in Liste)
                if (eintrag.Enabled)
                    eintrag.CheckState = zustand;
            EndUpdate();
        }
    }
}
