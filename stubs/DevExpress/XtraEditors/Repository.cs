// Ersatz für DevExpress.XtraEditors.Repository: die Einstellungen ("Properties") der Eingabefelder.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Einstellungen eines Eingabefelds; Änderungen, die man sieht, gibt es an das Feld weiter.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool _readOnly;

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        /// <summary>
        /// Setters in this stub, such as ReadOnly or MaxLength, do not raise this event; only a
        /// derived class that calls OnPropertiesChanged does. In DevExpress, changing a property
        /// raises PropertiesChanged.
        /// </summary>
        public event EventHandler PropertiesChanged;

        public BaseEdit OwnerEdit { get; internal set; }
        public string Name { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();
        public string AccessibleDescription { get; set; }
        public string AccessibleName { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public string NullText { get; set; } = string.Empty;
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public Padding Padding { get; set; }
        public bool AutoHeight { get; set; } = true;
        public object Tag { get; set; }
        public DefaultBoolean AllowFocused { get; set; }
        public bool ExportMode { get; set; }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; OwnerEdit?.EinstellungenGeaendert(); }
        }

        public virtual void BeginInit() { }
        public virtual void EndInit() { OwnerEdit?.EinstellungenGeaendert(); }

        /// <summary>Meldet geänderte Einstellungen (PropertiesChanged).</summary>
        protected void OnPropertiesChanged()
        {
            PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// This method is empty in this stub, so changes made between BeginUpdate and EndUpdate are
        /// not held back. In DevExpress, BeginUpdate defers change notifications until the matching
        /// EndUpdate; here EndUpdate just notifies the owner edit again.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { OwnerEdit?.EinstellungenGeaendert(); }

        internal void MeldeWertGeaendert(object sender)
        {
            EditValueChanged?.Invoke(sender, EventArgs.Empty);
        }

        internal bool MeldeWertAendert(object sender, object alt, object neu)
        {
            if (EditValueChanging == null)
                return true;
            var e = new ChangingEventArgs(alt, neu);
            EditValueChanging(sender, e);
            return !e.Cancel;
        }

        internal string AnzeigeText(object wert, string text)
        {
            if (CustomDisplayText == null)
                return text;
            var e = new CustomDisplayTextEventArgs(wert, text);
            CustomDisplayText(OwnerEdit, e);
            return e.DisplayText;
        }

        public virtual string GetDisplayText(object editValue)
        {
            return DisplayFormat.GetDisplayText(editValue);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int _maxLength;
        private char _passwordChar;

        public MaskProperties Mask { get; } = new MaskProperties();
        public MaskSettings MaskSettings { get; } = new MaskSettings();
        public bool UseMaskAsDisplayFormat { get; set; }
        public CharacterCasing CharacterCasing { get; set; }
        public bool UseSystemPasswordChar { get; set; }
        public HorzAlignment NullValuePromptShowForEmptyValue { get; set; }
        public string NullValuePrompt { get; set; }
        public bool ValidateOnEnterKey { get; set; }

        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; OwnerEdit?.EinstellungenGeaendert(); }
        }

        public char PasswordChar
        {
            get { return _passwordChar; }
            set { _passwordChar = value; OwnerEdit?.EinstellungenGeaendert(); }
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Both;
        public bool WordWrap { get; set; } = true;
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles _textEditStyle;

        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        // wie bei DevExpress beginnt jedes Feld mit Knöpfen mit einem vorgegebenen Knopf
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection { new EditorButton() };

        public TextEditStyles TextEditStyle
        {
            get { return _textEditStyle; }
            set { _textEditStyle = value; OwnerEdit?.EinstellungenGeaendert(); }
        }

        /// <summary>
        /// ButtonPressed and ButtonClick are raised together here, one right after the other. In
        /// DevExpress, ButtonPressed comes when the mouse button goes down, and ButtonClick only
        /// after a full click.
        /// </summary>
        internal void MeldeKnopf(object sender, EditorButton knopf)
        {
            ButtonPressed?.Invoke(sender, new ButtonPressedEventArgs(knopf));
            ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(knopf));
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public event EventHandler Popup;
        public event CancelEventHandler QueryPopUp;
        public event CloseUpEventHandler CloseUp;
        public event EventHandler Closed;

        public bool PopupSizeable { get; set; } = true;
        public bool ShowPopupShadow { get; set; } = true;
        public Size PopupFormSize { get; set; }
        public Size PopupFormMinSize { get; set; }
        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;
        public PopupBorderStyles PopupBorderStyle { get; set; }
        public bool ShowClearButton { get; set; }

        internal bool MeldeAufklappen(object sender)
        {
            if (QueryPopUp != null)
            {
                var e = new CancelEventArgs();
                QueryPopUp(sender, e);
                if (e.Cancel)
                    return false;
            }
            Popup?.Invoke(sender, EventArgs.Empty);
            return true;
        }

        internal void MeldeZuklappen(object sender, object wert)
        {
            CloseUp?.Invoke(sender, new CloseUpEventArgs(wert));
            Closed?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        private int _dropDownRows = 7;

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool Sorted { get; set; }
        public bool AutoComplete { get; set; } = true;
        public bool CaseSensitiveSearch { get; set; }
        public bool ImmediatePopup { get; set; }
        public int DropDownItemHeight { get; set; }
        public bool HotTrackItems { get; set; } = true;

        public int DropDownRows
        {
            get { return _dropDownRows; }
            set { _dropDownRows = value; OwnerEdit?.EinstellungenGeaendert(); }
        }

        internal void MeldeAuswahl(object sender)
        {
            SelectedIndexChanged?.Invoke(sender, EventArgs.Empty);
            SelectedValueChanged?.Invoke(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// This class is empty in this stub, so the MRU settings of the DevExpress class, such as
    /// MaxItemCount, do not exist here.
    /// </summary>
    public class RepositoryItemMRUEdit : RepositoryItemComboBox
    {
    }

    /// <summary>
    /// This class is empty in this stub. DevExpress adds image items and SmallImages for the
    /// pictures beside each entry, but none of these exist here, and entries are plain combo box
    /// items.
    /// </summary>
    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
    }

    public class RepositoryItemFontEdit : RepositoryItemComboBox
    {
        public int RecentlyUsedItemCount { get; set; } = 5;
        public bool ShowOnlyRegularStyle { get; set; }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        private char _separatorChar = ',';
        private object _dataSource;
        private string _displayMember = string.Empty;
        private string _valueMember = string.Empty;

        public event ItemCheckEventHandler ItemCheck;

        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public int DropDownRows { get; set; } = 7;
        public bool SelectAllItemVisible { get; set; } = true;
        public string SelectAllItemCaption { get; set; } = "(Alle auswählen)";
        public bool AllowMultiSelect { get; set; }
        public bool ShowButtons { get; set; } = true;
        public bool SynchronizeEditValueWithCheckedItems { get; set; } = true;

        public char SeparatorChar
        {
            get { return _separatorChar; }
            set { _separatorChar = value; OwnerEdit?.EinstellungenGeaendert(); }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; AusDatenquelleFuellen(); }
        }

        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = value ?? string.Empty; AusDatenquelleFuellen(); }
        }

        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = value ?? string.Empty; AusDatenquelleFuellen(); }
        }

        /// <summary>Füllt die Einträge aus der Datenquelle (Wert aus ValueMember, Text aus DisplayMember).</summary>
        private void AusDatenquelleFuellen()
        {
            if (_dataSource == null)
                return;
            var liste = DevExpress.Data.DatenListe.Zeilen(_dataSource);
            Items.BeginUpdate();
            Items.Clear();
            foreach (var zeile in liste)
            {
                object wert = DevExpress.Data.DatenListe.Feld(zeile, _valueMember);
                object text = DevExpress.Data.DatenListe.Feld(zeile, _displayMember);
                Items.Add(new CheckedListBoxItem(wert, text?.ToString()));
            }
            Items.EndUpdate();
        }

        internal void MeldeHaken(object sender, ItemCheckEventArgs e)
        {
            ItemCheck?.Invoke(sender, e);
        }

        /// <summary>Der Text zu den angehakten Einträgen: Beschreibungen, mit Trennzeichen und Leerzeichen verbunden.</summary>
        public string GetCheckedItemsText()
        {
            var teile = new System.Collections.Generic.List<string>();
            foreach (var eintrag in Items)
                if (eintrag.CheckState == CheckState.Checked)
                    teile.Add(eintrag.ToString());
            return string.Join(_separatorChar + " ", teile);
        }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public bool ShowToday { get; set; } = true;
        public bool ShowWeekNumbers { get; set; }
        public bool HighlightHolidays { get; set; } = true;
        public bool ShowClear { get; set; } = true;
        public DateTime MinValue { get; set; } = DateTime.MinValue;
        public DateTime MaxValue { get; set; } = DateTime.MaxValue;
        public FormatInfo CalendarTimeProperties { get; } = new FormatInfo();
        public DefaultBoolean CalendarTimeEditing { get; set; }
        public DayOfWeek FirstDayOfWeek { get; set; } = DayOfWeek.Monday;
        public string NullDate { get; set; }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public bool TimeEditStyleTouch { get; set; }
        public TimeEditStyle TimeEditStyle { get; set; }
    }

    public enum TimeEditStyle
    {
        SpinButtons,
        TouchUI
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
    {
        public event OpenLinkEventHandler OpenLink;

        public bool SingleClick { get; set; } = true;
        public bool StartLinkOnClickingEmptySpace { get; set; } = true;
        public string Caption { get; set; }
        public Color LinkColor { get; set; } = Color.Blue;
        public Image Image { get; set; }

        internal bool MeldeLink(object sender, object link)
        {
            if (OpenLink == null)
                return false;
            var e = new OpenLinkEventArgs(link);
            OpenLink(sender, e);
            return e.Handled;
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get; set; } = string.Empty;
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public bool AllowGrayed { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
        public bool IsFloatValue { get; set; } = true;
    }

    /// <summary>
    /// This class is empty in this stub, so memo settings that the DevExpress class offers, such as
    /// ScrollBars and WordWrap, are missing here.
    /// </summary>
    public class RepositoryItemMemoExEdit : RepositoryItemPopupBase
    {
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        private object _dataSource;

        public event EventHandler DataSourceChanged;

        public string DisplayMember { get; set; } = string.Empty;
        public string ValueMember { get; set; } = string.Empty;

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; DataSourceChanged?.Invoke(this, EventArgs.Empty); OwnerEdit?.EinstellungenGeaendert(); }
        }
    }

    /// <summary>
    /// This class is empty in this stub, so the Columns collection that DevExpress uses to define
    /// the dropdown's columns is missing.
    /// </summary>
    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
        private DevExpress.XtraGrid.Views.Grid.GridView _popupView;

        public DevExpress.XtraGrid.Views.Grid.GridView PopupView
        {
            get { return _popupView ?? (_popupView = new DevExpress.XtraGrid.Views.Grid.GridView()); }
            set { _popupView = value; }
        }

        public DevExpress.XtraGrid.Views.Grid.GridView View => PopupView;
    }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEdit
    {
    }
}
