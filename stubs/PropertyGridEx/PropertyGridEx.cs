// Ersatz für PropertyGridEx (PropertyGrid mit einer Liste frei definierter Eigenschaften): PropertyGridEx, CustomProperty,
// CustomPropertyCollection, CustomChoices, UICustomEventEditor. Die Eigenschaften werden dem WinForms-PropertyGrid über einen
// ICustomTypeDescriptor gezeigt; Auswahllisten über einen TypeConverter, Schaltflächen über einen UITypeEditor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PropertyGridEx
{
    /// <summary>
    /// PropertyGrid, das die Eigenschaften aus Item zeigt, sobald ShowCustomProperties gesetzt wird
    /// </summary>
    public class PropertyGridEx : PropertyGrid
    {
        private readonly CustomPropertyCollection _item = new CustomPropertyCollection();
        private bool _showCustomProperties;

        // Die Werkzeugleiste des Originals hat vor den Einträgen des Programms fünf eigene Einträge (das Programm entfernt
        // den fünften über seine Position); Monos PropertyGrid hat vier: ein Trenner steht für den fünften. Die Schaltfläche
        // "Eigenschaftsseiten" zeigt das Original nicht (das Programm legt sein Suchfeld gleich hinter seine Einträge), Monos
        // stets gesperrte wird ausgeblendet. Mono baut die Leiste bei jedem Wechsel des angezeigten Objekts neu auf und
        // verliert dabei die Einträge des Programms: sie werden danach wieder angehängt.
        private readonly List<ToolStripItem> _eintraegeDesProgramms = new List<ToolStripItem>();
        private readonly ToolStripSeparator _fuenfterEintrag = new ToolStripSeparator { Name = "PropertyGridExTrenner" };
        private bool _fuenfterEintragEntfernt;

        public PropertyGridEx()
        {
            ToolStrip leiste = ToolStrip;
            if (leiste == null) return;
            if (leiste.Items.Count == 4)
            {
                leiste.Items[3].Visible = false;
                leiste.Items.Add(_fuenfterEintrag);
            }
            // Das Original legt seine Leiste selbst oben hin, auch wenn das Programm sie auf DockStyle.None setzt; Monos
            // PropertyGrid ordnet nur über Dock an, ohne es lägen die Eigenschaftszeilen über der Leiste
            leiste.DockChanged += (s, e) => leiste.Dock = DockStyle.Top;
            leiste.ItemAdded += (s, e) =>
            {
                if (e.Item != _fuenfterEintrag && !e.Item.GetType().Name.StartsWith("PropertyToolBar") && !_eintraegeDesProgramms.Contains(e.Item))
                    _eintraegeDesProgramms.Add(e.Item);
            };
            leiste.ItemRemoved += (s, e) =>
            {
                if (e.Item == _fuenfterEintrag) _fuenfterEintragEntfernt = true;
                _eintraegeDesProgramms.Remove(e.Item);
            };
        }

        private void LeisteWiederherstellen()
        {
            ToolStrip leiste = ToolStrip;
            if (leiste == null) return;
            if (!_fuenfterEintragEntfernt && !leiste.Items.Contains(_fuenfterEintrag) && leiste.Items.Count == 4)
                leiste.Items.Add(_fuenfterEintrag);
            foreach (ToolStripItem eintrag in _eintraegeDesProgramms.ToList())
            {
                if (!leiste.Items.Contains(eintrag) && !eintrag.IsDisposed) leiste.Items.Add(eintrag);
            }
        }

        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            base.OnSelectedObjectsChanged(e);
            LeisteWiederherstellen();
            // Das Original (unter .NET) meldet den beim Füllen gewählten ersten Eintrag über SelectedGridItemChanged; Mono
            // wählt ihn still
            if (SelectedGridItem != null) OnSelectedGridItemChanged(new SelectedGridItemChangedEventArgs(null, SelectedGridItem));
        }

        // Mono baut das Raster bei Refresh neu auf, auch wenn ein modaler Dialog (Editor "...") das Fenster sperrt, und wählt
        // dann den ersten Eintrag; .NET behält den gewählten, dessen Wert das Programm nach dem Editor liest
        public override void Refresh()
        {
            GridItem vorher = SelectedGridItem;
            base.Refresh();
            if (vorher == null || SelectedGridItem == null || SelectedGridItem.Label == vorher.Label) return;
            GridItem wurzel = SelectedGridItem;
            while (wurzel.Parent != null) wurzel = wurzel.Parent;
            IEnumerable<GridItem> Alle(GridItem g) => g.GridItems.Cast<GridItem>().SelectMany(k => new[] { k }.Concat(Alle(k)));
            GridItem gleich = Alle(wurzel).FirstOrDefault(g => g.Label == vorher.Label && g.Parent?.Label == vorher.Parent?.Label);
            if (gleich != null) SelectedGridItem = gleich;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomPropertyCollection Item
        {
            get { return _item; }
        }

        /// <summary>
        /// true: die Eigenschaften aus Item werden angezeigt (bei jedem Setzen neu aufgebaut)
        /// </summary>
        public bool ShowCustomProperties
        {
            get { return _showCustomProperties; }
            set
            {
                _showCustomProperties = value;
                if (value)
                {
                    SelectedObject = new CustomPropertyCollectionDescriptor(_item);
                    LeisteWiederherstellen();
                }
            }
        }

        /// <summary>
        /// Überschrift und Text des Beschreibungsbereichs (unter Mono eigene Beschriftungen, das Raster zeichnet die
        /// Beschreibung selbst)
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Label DocCommentTitle { get; } = new Label();

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Label DocCommentDescription { get; } = new Label();

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Image DocCommentImage { get; set; }

        /// <summary>
        /// Die Werkzeugleiste des PropertyGrid
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip ToolStrip
        {
            get { return Controls.OfType<ToolStrip>().FirstOrDefault(); }
        }
    }

    public class CustomPropertyCollection : CollectionBase
    {
        public CustomProperty this[int index]
        {
            get { return (CustomProperty)List[index]; }
            set { List[index] = value; }
        }

        public int Add(CustomProperty property)
        {
            return List.Add(property);
        }

        public void Remove(CustomProperty property)
        {
            List.Remove(property);
        }
    }

    /// <summary>
    /// Auswahlliste einer Eigenschaft
    /// </summary>
    public class CustomChoices : ArrayList
    {
        public CustomChoices(ICollection werte) : base(werte)
        {
        }
    }

    /// <summary>
    /// Eine frei definierte Eigenschaft
    /// </summary>
    public class CustomProperty
    {
        public string Name { get; set; } = "";
        public object Value { get; set; }
        public string Category { get; set; } = "";
        public string Description { get; set; } = "";
        public bool IsReadOnly { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public CustomChoices Choices { get; set; }
        /// <summary>
        /// Schaltfläche "..." der Eigenschaft; der Rückgabewert wird der neue Wert
        /// </summary>
        public UICustomEventEditor.OnClick OnClick { get; set; }

        /// <summary>
        /// Typ des Wertes (string, falls kein Wert gesetzt ist)
        /// </summary>
        public Type Type
        {
            get { return Value != null ? Value.GetType() : typeof(string); }
        }

        /// <summary>
        /// PropertyDescriptor einer CustomProperty (wird den OnClick-Handlern als sender übergeben)
        /// </summary>
        public class CustomPropertyDescriptor : PropertyDescriptor
        {
            private readonly CustomProperty _property;

            public CustomPropertyDescriptor(CustomProperty property, Attribute[] attribute) : base(property.Name, attribute)
            {
                _property = property;
            }

            public object CustomProperty
            {
                get { return _property; }
            }

            public override Type ComponentType { get { return typeof(CustomProperty); } }
            public override bool IsReadOnly { get { return _property.IsReadOnly; } }
            public override Type PropertyType { get { return _property.Type; } }
            public override string Category { get { return _property.Category; } }
            public override string Description { get { return _property.Description; } }
            public override string DisplayName { get { return _property.Name; } }
            public override bool IsBrowsable { get { return _property.Visible; } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return _property.Value; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }

            public override void SetValue(object component, object value)
            {
                _property.Value = value;
                OnValueChanged(component, EventArgs.Empty);
            }

            public override TypeConverter Converter
            {
                get { return _property.Choices != null ? new AuswahlConverter(_property.Choices) : base.Converter; }
            }

            public override object GetEditor(Type editorBaseType)
            {
                if (editorBaseType == typeof(UITypeEditor) && _property.OnClick != null && !_property.IsReadOnly)
                    return new UICustomEventEditor();
                return base.GetEditor(editorBaseType);
            }
        }

        /// <summary>
        /// Auswahlliste als Standardwerte (freie Eingabe bleibt möglich)
        /// </summary>
        private class AuswahlConverter : StringConverter
        {
            private readonly CustomChoices _choices;

            public AuswahlConverter(CustomChoices choices)
            {
                _choices = choices;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return false; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(_choices); }
        }
    }

    /// <summary>
    /// Editor mit Schaltfläche "...", der den OnClick-Handler der Eigenschaft aufruft
    /// </summary>
    public class UICustomEventEditor : UITypeEditor
    {
        public delegate object OnClick(object sender, EventArgs e);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var descriptor = context?.PropertyDescriptor as CustomProperty.CustomPropertyDescriptor;
            var property = descriptor?.CustomProperty as CustomProperty;
            if (property?.OnClick == null) return value;
            return property.OnClick(descriptor, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Stellt die Eigenschaften der Sammlung dem PropertyGrid als Eigenschaften eines Objekts dar
    /// </summary>
    internal class CustomPropertyCollectionDescriptor : ICustomTypeDescriptor
    {
        private readonly CustomPropertyCollection _sammlung;

        public CustomPropertyCollectionDescriptor(CustomPropertyCollection sammlung)
        {
            _sammlung = sammlung;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(_sammlung.Cast<CustomProperty>().Where(p => p.Visible).Select(p => (PropertyDescriptor)new CustomProperty.CustomPropertyDescriptor(p, null)).ToArray());
        }

        public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
        public AttributeCollection GetAttributes() { return AttributeCollection.Empty; }
        public string GetClassName() { return null; }
        public string GetComponentName() { return null; }
        public TypeConverter GetConverter() { return new TypeConverter(); }
        public EventDescriptor GetDefaultEvent() { return null; }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return null; }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
