// Ersatz für DevExpress.XtraEditors: Eingabefelder als dünne Hüllen um die WinForms-Steuerelemente (TextBox,
// ComboBox, DateTimePicker, CheckedListBox). Wert (EditValue), Text und Einträge verhalten sich wie vom Aufrufer
// erwartet; Aussehen-Einstellungen werden nur gemerkt.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Editors here wrap ordinary WinForms controls and keep a value of their own next to what
    /// those controls show. BaseEdit stores EditValue and pushes it into the inner control through
    /// WertSetzen and WertAnzeigen, while typing in the inner control flows back through
    /// InnenTextGeaendert and TextAlsWert. The _setzt flag stops these two directions from feeding
    /// each other in a loop. Subclasses choose the inner control in their constructor or
    /// ErzeugeInnen, map values to and from it, and apply their settings in EinstellungenGeaendert.
    /// Many library features are only stored here and not carried out, as the comments below note.
    /// </summary>
    public enum ImageLocation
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

    public class OpenLinkEventArgs : EventArgs
    {
        public OpenLinkEventArgs(object editValue)
        {
            EditValue = editValue;
        }

        public object EditValue { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);

    /// <summary>Grundlage aller Eingabefelder: ein Panel mit einem inneren WinForms-Steuerelement.</summary>
    [DefaultEvent("EditValueChanged")]
    public class BaseEdit : Control
    {
        private RepositoryItem _properties;
        private object _editValue;
        private bool _setzt;

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event ConvertEditValueEventHandler ParseEditValue;
        public event ConvertEditValueEventHandler FormatEditValue;
        public event CustomDisplayTextEventHandler CustomDisplayText;

        public BaseEdit()
        {
            SetStyle(ControlStyles.ContainerControl, true);
            Size = new Size(100, 20);
        }

        /// <summary>Das innere Steuerelement, das Text und Eingabe trägt.</summary>
        protected internal Control Innen { get; private set; }

        protected void InnenSetzen(Control innen)
        {
            if (Innen != null)
            {
                Controls.Remove(Innen);
                Innen.Dispose();
            }
            Innen = innen;
            innen.Dock = DockStyle.Fill;
            innen.TextChanged += (s, e) => InnenTextGeaendert();
            innen.KeyDown += (s, e) => OnKeyDown(e);
            innen.KeyUp += (s, e) => OnKeyUp(e);
            innen.KeyPress += (s, e) => OnKeyPress(e);
            innen.Click += (s, e) => OnClick(e);
            innen.DoubleClick += (s, e) => OnDoubleClick(e);
            innen.MouseDown += (s, e) => OnMouseDown(e);
            innen.MouseUp += (s, e) => OnMouseUp(e);
            innen.GotFocus += (s, e) => OnGotFocus(e);
            innen.Enabled = Enabled;
            innen.Font = Font;
            Controls.Add(innen);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItem Properties
        {
            get
            {
                if (_properties == null)
                {
                    _properties = CreateRepositoryItem();
                    _properties.OwnerEdit = this;
                }
                return _properties;
            }
        }

        protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();

        public virtual string EditorTypeName => GetType().Name;
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipIconType ToolTipIconType { get; set; }
        public ToolTipController ToolTipController { get; set; }
        public object OldEditValue { get; private set; }
        public bool IsModified { get; set; }
        public bool InplaceType { get; set; }
        public bool EnterMoveNextControl { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel => Properties.LookAndFeel;
        public bool ReadOnly { get => Properties.ReadOnly; set => Properties.ReadOnly = value; }
        public BorderStyles BorderStyle { get => Properties.BorderStyle; set => Properties.BorderStyle = value; }
        public AppearanceObject StyleController { get; set; }
        public bool IsEditorActive => ContainsFocus;

        /// <summary>Der Wert des Felds; bei Textfeldern der Text.</summary>
        [Bindable(true)]
        public virtual object EditValue
        {
            get { return _editValue; }
            set { WertSetzen(value, true); }
        }

        /// <summary>Setzt den Wert, meldet EditValueChanging/EditValueChanged und zeigt ihn im inneren Steuerelement.</summary>
        protected bool WertSetzen(object wert, bool anzeigen)
        {
            if (Equals(_editValue, wert))
                return true;
            if (!Properties.MeldeWertAendert(this, _editValue, wert))
                return false;
            if (EditValueChanging != null)
            {
                var e = new ChangingEventArgs(_editValue, wert);
                EditValueChanging(this, e);
                if (e.Cancel)
                    return false;
                wert = e.NewValue;
            }
            OldEditValue = _editValue;
            _editValue = wert;
            if (anzeigen && !_setzt)
            {
                _setzt = true;
                try { WertAnzeigen(); }
                finally { _setzt = false; }
            }
            IsModified = true;
            OnEditValueChanged();
            return true;
        }

        protected virtual void OnEditValueChanged()
        {
            Properties.MeldeWertGeaendert(this);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Zeigt EditValue im inneren Steuerelement.</summary>
        protected virtual void WertAnzeigen()
        {
            if (Innen != null)
                Innen.Text = AnzeigeText(EditValue);
        }

        /// <summary>Text eines Werts nach DisplayFormat und CustomDisplayText.</summary>
        protected string AnzeigeText(object wert)
        {
            if (FormatEditValue != null)
            {
                var f = new ConvertEditValueEventArgs { Value = wert };
                FormatEditValue(this, f);
                if (f.Handled)
                    wert = f.Value;
            }
            string text = Properties.GetDisplayText(wert);
            if (CustomDisplayText != null)
            {
                var e = new CustomDisplayTextEventArgs(wert, text);
                CustomDisplayText(this, e);
                text = e.DisplayText;
            }
            return Properties.AnzeigeText(wert, text);
        }

        /// <summary>Der Text im inneren Steuerelement hat sich durch Eingabe geändert.</summary>
        protected virtual void InnenTextGeaendert()
        {
            if (_setzt)
                return;
            _setzt = true;
            try
            {
                object wert = TextAlsWert(Innen.Text);
                if (ParseEditValue != null)
                {
                    var e = new ConvertEditValueEventArgs { Value = wert };
                    ParseEditValue(this, e);
                    if (e.Handled)
                        wert = e.Value;
                }
                WertSetzen(wert, false);
            }
            finally
            {
                _setzt = false;
            }
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>Der Wert zu einem eingegebenen Text.</summary>
        protected virtual object TextAlsWert(string text) => text;

        public override string Text
        {
            get { return Innen != null ? Innen.Text : base.Text; }
            set
            {
                if (Innen != null)
                    Innen.Text = value;
                else
                    base.Text = value;
            }
        }

        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                if (Innen != null)
                    Innen.Font = value;
            }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                if (Innen != null)
                    Innen.BackColor = value;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Innen != null)
                Innen.Enabled = Enabled;
            base.OnEnabledChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Innen != null && !Innen.Focused)
                Innen.Focus();
        }

        /// <summary>Die Einstellungen haben sich geändert: im inneren Steuerelement nachziehen.</summary>
        protected internal virtual void EinstellungenGeaendert() { }

        public virtual void SelectAll() { }
        public virtual void Reset() { EditValue = null; }
        /// <summary>
        /// This always returns true and raises no validation events, whereas the library's
        /// DoValidate validates the current value and can return false.
        /// </summary>
        public bool DoValidate() => true;
        public void SendKey(Keys key) { }
        /// <summary>
        /// This does nothing in this stub; the library displays the editor's tooltip.
        /// </summary>
        public void ShowToolTip() { }
        public virtual void RefreshEditValue() { WertAnzeigen(); }

        public virtual void BeginInit() { Properties.BeginInit(); }
        public virtual void EndInit() { Properties.EndInit(); }
    }

    /// <summary>Textfeld über einer TextBox.</summary>
    public class TextEdit : BaseEdit
    {
        public TextEdit()
        {
            InnenSetzen(ErzeugeInnen());
        }

        protected virtual Control ErzeugeInnen()
        {
            var box = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            box.KeyPress += MaskePruefen;
            return box;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        protected TextBox TextBox => Innen as TextBox;

        public int SelectionStart
        {
            get { return TextBox?.SelectionStart ?? 0; }
            set { if (TextBox != null) TextBox.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return TextBox?.SelectionLength ?? 0; }
            set { if (TextBox != null) TextBox.SelectionLength = value; }
        }

        public string SelectedText
        {
            get { return TextBox?.SelectedText ?? string.Empty; }
            set { if (TextBox != null) TextBox.SelectedText = value; }
        }

        public override void SelectAll() => TextBox?.SelectAll();
        public void Select(int start, int length) => TextBox?.Select(start, length);
        public void DeselectAll() => TextBox?.DeselectAll();
        public void Copy() => TextBox?.Copy();
        public void Paste() => TextBox?.Paste();
        public void Cut() => TextBox?.Cut();
        public void Undo() => TextBox?.Undo();
        public void ScrollToCaret() => TextBox?.ScrollToCaret();

        protected internal override void EinstellungenGeaendert()
        {
            if (TextBox != null)
            {
                TextBox.ReadOnly = Properties.ReadOnly;
                TextBox.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
                TextBox.PasswordChar = Properties.PasswordChar;
                TextBox.CharacterCasing = Properties.CharacterCasing;
            }
        }

        /// <summary>Eine numerische Maske lässt nur Ziffern, Vorzeichen und Dezimaltrennzeichen zu.</summary>
        private void MaskePruefen(object sender, KeyPressEventArgs e)
        {
            bool numerisch = Properties.MaskSettings.IstNumerisch || Properties.Mask.MaskType == DevExpress.XtraEditors.Mask.MaskType.Numeric;
            if (!numerisch || char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
                return;
            var zahlen = CultureInfo.CurrentCulture.NumberFormat;
            string zeichen = e.KeyChar.ToString();
            if (zeichen == zahlen.NumberDecimalSeparator || zeichen == zahlen.NegativeSign)
                return;
            e.Handled = true;
        }

        protected override object TextAlsWert(string text) => text;
    }

    public class MemoEdit : TextEdit
    {
        protected override Control ErzeugeInnen()
        {
            return new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        public string[] Lines
        {
            get { return TextBox?.Lines ?? new string[0]; }
            set { if (TextBox != null) TextBox.Lines = value; }
        }
    }

    /// <summary>Textfeld mit Knöpfen; ein Klick auf das Feld meldet ButtonClick mit dem ersten Knopf.</summary>
    public class ButtonEdit : TextEdit
    {
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        /// <summary>Meldet den Druck auf einen Knopf des Felds.</summary>
        public void PerformClick(EditorButton button)
        {
            ButtonPressed?.Invoke(this, new ButtonPressedEventArgs(button));
            ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
            Properties.MeldeKnopf(this, button);
        }

        protected internal override void EinstellungenGeaendert()
        {
            base.EinstellungenGeaendert();
            if (TextBox != null && Properties.TextEditStyle != TextEditStyles.Standard)
                TextBox.ReadOnly = true;
        }
    }

    /// <summary>Feld mit aufklappender Auswahl.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        public event EventHandler Popup;
        public event CancelEventHandler QueryPopUp;
        public event CloseUpEventHandler CloseUp;
        public event EventHandler Closed;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPopupBase();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

        public bool IsPopupOpen { get; protected set; }

        /// <summary>Meldet das Aufklappen (QueryPopUp darf es verhindern, dann Popup).</summary>
        protected bool AufklappenMelden()
        {
            if (QueryPopUp != null)
            {
                var e = new CancelEventArgs();
                QueryPopUp(this, e);
                if (e.Cancel)
                    return false;
            }
            if (!Properties.MeldeAufklappen(this))
                return false;
            IsPopupOpen = true;
            Popup?.Invoke(this, EventArgs.Empty);
            return true;
        }

        protected void ZuklappenMelden()
        {
            if (!IsPopupOpen)
                return;
            IsPopupOpen = false;
            CloseUp?.Invoke(this, new CloseUpEventArgs(EditValue));
            Properties.MeldeZuklappen(this, EditValue);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        private Form _popupForm;

        /// <summary>Das Fenster der aufklappenden Auswahl, beim ersten Aufruf erzeugt (die Auswahl selbst zeigt das innere Steuerelement).</summary>
        protected internal virtual Form GetPopupForm()
        {
            if (_popupForm == null || _popupForm.IsDisposed)
                _popupForm = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual };
            return _popupForm;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _popupForm?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// In the base class this only raises QueryPopUp and Popup and sets IsPopupOpen; no window
        /// opens, unlike the library, where a dropdown appears. ComboBoxEdit, CheckedComboBoxEdit
        /// and LookUpEditBase override it to open a real list.
        /// </summary>
        public virtual void ShowPopup() { AufklappenMelden(); }
        public virtual void ClosePopup() { ZuklappenMelden(); }
        public virtual void CancelPopup() { ZuklappenMelden(); }
    }

    /// <summary>Auswahlfeld über einer ComboBox; die Einträge stehen in Properties.Items.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public ComboBoxEdit()
        {
            Properties.Items.Geaendert += (s, e) => EintraegeUebernehmen();
        }

        protected override Control ErzeugeInnen()
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, MaxDropDownItems = 7, IntegralHeight = false };
            combo.SelectedIndexChanged += (s, e) => AuswahlGeaendert();
            // ohne Texteingabe (HideTextEditor/DisableTextEditor): Tippen ändert nichts, ein Klick klappt die Liste auf
            combo.KeyPress += (s, e) => { if (OhneTexteingabe) e.Handled = true; };
            combo.MouseDown += (s, e) => { if (OhneTexteingabe && !combo.DroppedDown) combo.DroppedDown = true; };
            combo.DropDown += (s, e) => AufklappenMelden();
            combo.DropDownClosed += (s, e) => ZuklappenMelden();
            return combo;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        protected ComboBox ComboBox => (ComboBox)Innen;

        private bool OhneTexteingabe => Properties.TextEditStyle != TextEditStyles.Standard;

        private void EintraegeUebernehmen()
        {
            string text = Text;
            ComboBox.BeginUpdate();
            ComboBox.Items.Clear();
            ComboBox.Items.AddRange(Properties.Items.ToArray());
            ComboBox.EndUpdate();
            ComboBox.Text = text;
        }

        private void AuswahlGeaendert()
        {
            object eintrag = ComboBox.SelectedItem;
            if (eintrag != null)
                WertSetzen(eintrag, false);
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
            SelectedValueChanged?.Invoke(this, e);
            Properties.MeldeAuswahl(this);
        }

        protected override void WertAnzeigen()
        {
            // die innere Liste kann sortiert sein: den Eintrag dort suchen
            int index = EditValue == null ? -1 : ComboBox.Items.IndexOf(EditValue);
            if (index < 0 && EditValue != null)
                index = ComboBox.Items.IndexOf(EditValue.ToString());
            if (index >= 0)
                ComboBox.SelectedIndex = index;
            else
            {
                ComboBox.SelectedIndex = -1;
                ComboBox.Text = AnzeigeText(EditValue);
            }
        }

        protected override object TextAlsWert(string text)
        {
            // ein Eintrag der Liste bleibt der Eintrag selbst
            if (ComboBox.SelectedItem != null && ComboBox.SelectedItem.ToString() == text)
                return ComboBox.SelectedItem;
            return text;
        }

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }

        public object SelectedItem
        {
            get { return SelectedIndex >= 0 ? EditValue : null; }
            set { EditValue = value; }
        }

        protected internal override void EinstellungenGeaendert()
        {
            ComboBox.MaxDropDownItems = Math.Max(1, Math.Min(100, Properties.DropDownRows));
            ComboBox.Sorted = Properties.Sorted;
            ComboBox.Enabled = Enabled && !Properties.ReadOnly;
            if (Properties.AppearanceDropDown.HatSchrift)
                ComboBox.Font = Properties.AppearanceDropDown.Font;
            WertAnzeigen();
        }

        public override void ShowPopup() => ComboBox.DroppedDown = true;
        public override void ClosePopup() => ComboBox.DroppedDown = false;
        public override void SelectAll() => ComboBox.SelectAll();
    }

    public class MRUEdit : ComboBoxEdit
    {
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
    }

    /// <summary>Auswahl einer Schriftart: die installierten Schriften als Einträge.</summary>
    public class FontEdit : ComboBoxEdit
    {
        public FontEdit()
        {
            Properties.Items.BeginUpdate();
            foreach (var familie in FontFamily.Families)
                Properties.Items.Add(familie.Name);
            Properties.Items.EndUpdate();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemFontEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemFontEdit Properties => (RepositoryItemFontEdit)base.Properties;
    }

    /// <summary>Mehrfachauswahl: eine Liste mit Häkchen klappt unter dem Feld auf, der Text nennt die angehakten Einträge.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        private ToolStripDropDown _klappe;
        private CheckedListBox _liste;

        public event ItemCheckEventHandler ItemCheck;

        public CheckedComboBoxEdit()
        {
            Properties.Items.Geaendert += (s, e) => TextAusHaken();
            TextBox.ReadOnly = true;
            TextBox.Click += (s, e) => ShowPopup();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckedComboBoxEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;

        /// <summary>Text und Wert aus den angehakten Einträgen.</summary>
        private void TextAusHaken()
        {
            WertSetzen(Properties.GetCheckedItemsText(), true);
        }

        /// <summary>Setzt die Häkchen nach einem Text/Wert mit Trennzeichen.</summary>
        protected override void WertAnzeigen()
        {
            base.WertAnzeigen();
        }

        public override object EditValue
        {
            get { return base.EditValue; }
            set { SetEditValue(value); }
        }

        /// <summary>Hakt die Einträge an, deren Wert im übergebenen Text (mit Trennzeichen) steht.</summary>
        public void SetEditValue(object value)
        {
            string text = value?.ToString() ?? string.Empty;
            var teile = text.Split(Properties.SeparatorChar).Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
            Properties.Items.BeginUpdate();
            foreach (var eintrag in Properties.Items)
            {
                string wert = eintrag.Value?.ToString() ?? string.Empty;
                eintrag.CheckState = teile.Contains(wert) || teile.Contains(eintrag.ToString()) ? CheckState.Checked : CheckState.Unchecked;
            }
            Properties.Items.EndUpdate();
            WertSetzen(Properties.Items.Count > 0 ? Properties.GetCheckedItemsText() : text, true);
        }

        public override string Text
        {
            get { return base.Text; }
            set { SetEditValue(value); }
        }

        public void CheckAll() => Properties.Items.CheckAll();
        public void UncheckAll() => Properties.Items.UncheckAll();
        public void RefreshEditValue(bool nachHaken) => TextAusHaken();

        public override void ShowPopup()
        {
            if (!AufklappenMelden())
                return;
            _liste = new CheckedListBox { CheckOnClick = true, BorderStyle = System.Windows.Forms.BorderStyle.None, IntegralHeight = false };
            foreach (var eintrag in Properties.Items)
                _liste.Items.Add(eintrag, eintrag.CheckState);
            _liste.ItemCheck += (s, e) =>
            {
                var eintrag = Properties.Items[e.Index];
                eintrag.CheckState = e.NewValue;
                ItemCheck?.Invoke(this, e);
                Properties.MeldeHaken(this, e);
                BeginInvoke((Action)TextAusHaken);
            };
            int zeilen = Math.Max(1, Math.Min(Properties.DropDownRows, Properties.Items.Count));
            _liste.Size = new Size(Math.Max(Width, 120), zeilen * _liste.ItemHeight + 4);
            var host = new ToolStripControlHost(_liste) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = _liste.Size };
            _klappe = new ToolStripDropDown { Padding = Padding.Empty };
            _klappe.Items.Add(host);
            _klappe.Closed += (s, e) => ZuklappenMelden();
            _klappe.Show(this, new Point(0, Height));
        }

        public override void ClosePopup()
        {
            _klappe?.Close();
        }
    }

    /// <summary>Datumsfeld über einem DateTimePicker; leer bedeutet EditValue null.</summary>
    public class DateEdit : PopupBaseEdit
    {
        protected override Control ErzeugeInnen()
        {
            var picker = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = false };
            picker.ValueChanged += (s, e) => WertSetzen(picker.Value, false);
            return picker;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemDateEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        protected DateTimePicker Picker => (DateTimePicker)Innen;

        public DateTime DateTime
        {
            get { return EditValue is DateTime d ? d : DateTime.MinValue; }
            set { EditValue = value; }
        }

        protected override void WertAnzeigen()
        {
            DateTime? datum = null;
            if (EditValue is DateTime d)
                datum = d;
            else if (EditValue != null && EditValue != DBNull.Value && DateTime.TryParse(EditValue.ToString(), out DateTime gelesen))
                datum = gelesen;
            // When EditValue is null, DBNull or out of the picker's range, nothing is assigned.
            // The picker keeps showing its last date. The library's DateEdit would show an empty
            // field or its null text instead.
            if (datum.HasValue && datum.Value >= Picker.MinDate && datum.Value <= Picker.MaxDate)
                Picker.Value = datum.Value;
        }

        protected override void InnenTextGeaendert() { }

        public override string Text
        {
            get { return EditValue == null || EditValue == DBNull.Value ? string.Empty : AnzeigeText(EditValue is DateTime d ? d.ToShortDateString() : EditValue); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    EditValue = null;
                else if (DateTime.TryParse(value, out DateTime datum))
                    EditValue = datum;
            }
        }

        protected internal override void EinstellungenGeaendert()
        {
            Picker.Enabled = Enabled && !Properties.ReadOnly;
            if (!string.IsNullOrEmpty(Properties.DisplayFormat.FormatString))
            {
                Picker.Format = DateTimePickerFormat.Custom;
                Picker.CustomFormat = Properties.DisplayFormat.FormatString;
            }
        }
    }

    /// <summary>Uhrzeitfeld über einem DateTimePicker mit Zeitformat.</summary>
    public class TimeEdit : BaseEdit
    {
        public TimeEdit()
        {
            var picker = new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true };
            picker.ValueChanged += (s, e) => WertSetzen(picker.Value, false);
            InnenSetzen(picker);
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTimeEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemTimeEdit Properties => (RepositoryItemTimeEdit)base.Properties;

        protected DateTimePicker Picker => (DateTimePicker)Innen;

        public DateTime Time
        {
            get { return EditValue is DateTime d ? d : DateTime.MinValue; }
            set { EditValue = value; }
        }

        protected override void WertAnzeigen()
        {
            if (EditValue is DateTime d && d >= Picker.MinDate && d <= Picker.MaxDate)
                Picker.Value = d;
            else if (EditValue is TimeSpan t)
                Picker.Value = DateTime.Today + t;
        }

        protected override void InnenTextGeaendert() { }

        public override string Text
        {
            get { return EditValue == null ? string.Empty : AnzeigeText(EditValue is DateTime d ? d.ToLongTimeString() : EditValue); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    EditValue = null;
                else if (DateTime.TryParse(value, out DateTime zeit))
                    EditValue = zeit;
            }
        }
    }

    /// <summary>Textfeld für einen Link; ein Klick (oder Doppelklick ohne SingleClick) öffnet ihn.</summary>
    public class HyperLinkEdit : ButtonEdit
    {
        public event OpenLinkEventHandler OpenLink;

        public HyperLinkEdit()
        {
            TextBox.ForeColor = Color.Blue;
            TextBox.Font = new Font(TextBox.Font, FontStyle.Underline);
            TextBox.Click += (s, e) => { if (Properties.SingleClick) ShowBrowser(); };
            TextBox.DoubleClick += (s, e) => { if (!Properties.SingleClick) ShowBrowser(); };
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemHyperLinkEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemHyperLinkEdit Properties => (RepositoryItemHyperLinkEdit)base.Properties;

        /// <summary>Öffnet den Link (meldet zuerst OpenLink).</summary>
        public void ShowBrowser()
        {
            string link = Text;
            if (string.IsNullOrWhiteSpace(link))
                return;
            var e = new OpenLinkEventArgs(link);
            OpenLink?.Invoke(this, e);
            if (e.Handled || Properties.MeldeLink(this, e.EditValue))
                return;
            try
            {
                System.Diagnostics.Process.Start(e.EditValue?.ToString() ?? link);
            }
            catch (Exception)
            {
                // ohne zugeordnetes Programm bleibt es beim Text
            }
        }
    }

    public class CheckEdit : BaseEdit
    {
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;

        public CheckEdit()
        {
            var box = new CheckBox();
            box.CheckStateChanged += (s, e) =>
            {
                WertSetzen(box.CheckState == CheckState.Indeterminate ? Properties.ValueGrayed : box.Checked ? Properties.ValueChecked : Properties.ValueUnchecked, false);
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                CheckStateChanged?.Invoke(this, EventArgs.Empty);
            };
            InnenSetzen(box);
            base.EditValue = false;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        private CheckBox Box => (CheckBox)Innen;

        public bool Checked
        {
            get { return Box.Checked; }
            set { Box.Checked = value; }
        }

        public CheckState CheckState
        {
            get { return Box.CheckState; }
            set { Box.CheckState = value; }
        }

        protected override void WertAnzeigen()
        {
            // Only checked or unchecked is shown here. An EditValue equal to ValueGrayed unchecks
            // the box rather than showing the indeterminate state the library's CheckEdit uses
            // when AllowGrayed is set.
            Box.Checked = Equals(EditValue, Properties.ValueChecked);
        }

        protected override void InnenTextGeaendert() { }

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; Properties.Caption = value; }
        }

        protected internal override void EinstellungenGeaendert()
        {
            if (!string.IsNullOrEmpty(Properties.Caption))
                Box.Text = Properties.Caption;
            Box.ThreeState = Properties.AllowGrayed;
        }
    }

    public class SpinEdit : BaseEdit
    {
        public SpinEdit()
        {
            var zahl = new NumericUpDown { Minimum = decimal.MinValue, Maximum = decimal.MaxValue, DecimalPlaces = 2 };
            zahl.ValueChanged += (s, e) => WertSetzen(zahl.Value, false);
            InnenSetzen(zahl);
            base.EditValue = 0m;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSpinEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        public decimal Value
        {
            get { return Convert.ToDecimal(EditValue ?? 0m); }
            set { EditValue = value; }
        }

        protected override void WertAnzeigen()
        {
            ((NumericUpDown)Innen).Value = Convert.ToDecimal(EditValue ?? 0m);
        }

        protected override void InnenTextGeaendert() { }
    }

    /// <summary>Auswahl aus einer Datenquelle (DataSource/DisplayMember/ValueMember).</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        private bool _fuellt;

        protected override Control ErzeugeInnen()
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.ListItems };
            combo.DropDown += (s, e) => AufklappenMelden();
            combo.DropDownClosed += (s, e) => ZuklappenMelden();
            combo.SelectionChangeCommitted += (s, e) => EintragGewaehlt(combo.SelectedIndex);
            return combo;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEditBase();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemLookUpEditBase Properties => (RepositoryItemLookUpEditBase)base.Properties;

        protected ComboBox ComboBox => (ComboBox)Innen;

        /// <summary>Der Eintrag der Datenquelle mit dem Index wurde gewählt.</summary>
        protected virtual void EintragGewaehlt(int index)
        {
            var zeilen = DevExpress.Data.DatenListe.Zeilen(Properties.DataSource);
            if (index < 0 || index >= zeilen.Count)
                return;
            WertSetzen(DevExpress.Data.DatenListe.Feld(zeilen[index], Properties.ValueMember), false);
        }

        public object GetSelectedDataRow()
        {
            var zeilen = DevExpress.Data.DatenListe.Zeilen(Properties.DataSource);
            int index = ComboBox.SelectedIndex;
            return index >= 0 && index < zeilen.Count ? zeilen[index] : null;
        }

        protected internal override void EinstellungenGeaendert()
        {
            if (_fuellt)
                return;
            _fuellt = true;
            try
            {
                var zeilen = DevExpress.Data.DatenListe.Zeilen(Properties.DataSource);
                ComboBox.BeginUpdate();
                ComboBox.Items.Clear();
                foreach (var zeile in zeilen)
                    ComboBox.Items.Add(DevExpress.Data.DatenListe.Feld(zeile, Properties.DisplayMember)?.ToString() ?? string.Empty);
                ComboBox.EndUpdate();
                WertAnzeigen();
            }
            finally
            {
                _fuellt = false;
            }
        }

        protected override void WertAnzeigen()
        {
            var zeilen = DevExpress.Data.DatenListe.Zeilen(Properties.DataSource);
            for (int i = 0; i < zeilen.Count; i++)
            {
                if (Equals(DevExpress.Data.DatenListe.Feld(zeilen[i], Properties.ValueMember), EditValue))
                {
                    ComboBox.SelectedIndex = i;
                    return;
                }
            }
            ComboBox.SelectedIndex = -1;
            ComboBox.Text = EditValue == null ? Properties.NullText : AnzeigeText(EditValue);
        }

        protected override void InnenTextGeaendert() { OnTextChanged(EventArgs.Empty); }

        public override void ShowPopup() => ComboBox.DroppedDown = true;
        public override void ClosePopup() => ComboBox.DroppedDown = false;
    }

    public class LookUpEdit : LookUpEditBase
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;
    }

    /// <summary>Auswahl aus einer Tabelle; die Wahl eines Eintrags meldet der Ansicht (PopupView) RowClick.</summary>
    public class GridLookUpEdit : LookUpEditBase
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemGridLookUpEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)base.Properties;

        /// <summary>
        /// The choice comes from a plain ComboBox of display texts, not from a grid. PopupView is
        /// only given the data source and told which row index was picked.
        /// </summary>
        protected override void EintragGewaehlt(int index)
        {
            Properties.PopupView.DataSource = Properties.DataSource;
            base.EintragGewaehlt(index);
            Properties.PopupView.ZeileGeklickt(index);
        }

        protected internal override void EinstellungenGeaendert()
        {
            Properties.PopupView.DataSource = Properties.DataSource;
            base.EinstellungenGeaendert();
        }
    }

    public class SearchLookUpEdit : GridLookUpEdit
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSearchLookUpEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSearchLookUpEdit Properties => (RepositoryItemSearchLookUpEdit)base.Properties;
    }

    /// <summary>Beschriftung über einem Label.</summary>
    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public LabelAutoSizeMode AutoSizeMode { get; set; } = LabelAutoSizeMode.Default;
        /// <summary>
        /// This is stored only; the text is drawn as plain Label text, whereas the library renders
        /// HTML-style tags when this is set.
        /// </summary>
        public bool AllowHtmlString { get; set; }
        public LabelLineOrientation LineOrientation { get; set; }
        public bool LineVisible { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public ToolTipController ToolTipController { get; set; }
        public string ToolTip { get; set; }
    }

    public enum LabelAutoSizeMode
    {
        Default,
        None,
        Horizontal,
        Vertical
    }

    public enum LabelLineOrientation
    {
        Default,
        Horizontal,
        Vertical
    }

    /// <summary>Trennlinie.</summary>
    public class SeparatorControl : Control, System.ComponentModel.ISupportInitialize
    {
        public SeparatorControl()
        {
            Size = new Size(200, 20);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Orientation LineOrientation { get; set; } = Orientation.Horizontal;
        public Color LineColor { get; set; } = SystemColors.ControlDark;
        public int LineThickness { get; set; } = 1;
        public bool AutoSizeMode { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var stift = new Pen(LineColor, Math.Max(1, LineThickness)))
            {
                if (LineOrientation == Orientation.Horizontal)
                    e.Graphics.DrawLine(stift, Padding.Left, Height / 2, Width - Padding.Right, Height / 2);
                else
                    e.Graphics.DrawLine(stift, Width / 2, Padding.Top, Width / 2, Height - Padding.Bottom);
            }
        }
    }

    public class SimpleButton : Button
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        /// <summary>
        /// The value is stored but never used to place the button image, unlike the library's
        /// SimpleButton.
        /// </summary>
        public ImageLocation ImageLocation { get; set; }
        public string ToolTip { get; set; }
    }

    public class PanelControl : Panel
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
    }

    public class GroupControl : GroupBox
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
    }

    public class XtraForm : Form
    {
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class XtraUserControl : UserControl
    {
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>Meldungsfenster: zeigt eine MessageBox.</summary>
    public static class XtraMessageBox
    {
        /// <summary>
        /// Neither setting has any effect here, and every Show overload opens a standard
        /// MessageBox, whereas the library's own dialog honours both.
        /// </summary>
        public static bool AllowHtmlText { get; set; }
        public static bool SmartTextWrap { get; set; }

        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }
}
